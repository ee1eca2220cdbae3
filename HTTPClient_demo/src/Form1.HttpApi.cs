/*
 * Connects the form to an RFID reader over a serial link, plain HTTP or LLRP, and turns the
 * reader's replies into form state and UI changes. connect_reader picks the transport from
 * g_UseSerial_flg and g_UseLlrp_flg. check_reader_status then learns the model, antenna port count
 * and power range, either from an LLRP capabilities query or from the 003status reply that
 * http_get parses. http_get serialises every request behind g_http_get_lockObject, sends it
 * through RsClass or ProcessHttpApi, reads fields from the line-based reply with json_get, and
 * walks tag-list replies entry by entry into sensor, CSV and tag-list updates. change_trigger
 * rebuilds the trigger choices whenever the usable GPI count changes, and the EPC filter helpers
 * normalise and check the hex filter string kept in the ini.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

using System.IO;
using System.Threading;
using System.Text;
using System.Reflection;

using MineZa;
using System.Linq;
namespace Example
{
	public partial class Form1 : Form
	{

		/// <summary>
		/// Rebuilds cmb_Trigger only when the usable GPI count differs from g_max_gpi_port_num, so
		/// calling it after every status check costs nothing when nothing changed.
		/// </summary>
		void change_trigger()
		{
			// トリガ設定のアンテナポート数を変える
			// 使用可能なGPIポート数が変わると、アンテナポート数も変わる
			// メモリに展開している変数とConfigファイルも同期させる     g_trigger == ini["INVENTORY","trigger"]

			int max_gpi = 0;
			// LLRP leaves max_gpi at 0, so only the manual entry is listed; a serial reader
			// reporting 6 antenna ports gets 1 GPI and any other serial reader gets 2.
			if (g_UseLlrp_flg) {
				// LLRPでは使用可能GPIポートは0のまま
			}
			else {
				// RS.HTTP
				if (g_UseSerial_flg) {
					// シリアル
					if (g_max_port_num==6) max_gpi = 1;
					else max_gpi = 2;
				} else {
					// ネットワーク
					max_gpi = 6;
				}
			}

			if (g_max_gpi_port_num!=max_gpi) {
				Log_WriteLine("change_trigger() g_trigger=" + g_trigger + " max_gpi=" + max_gpi + " BAK=" + g_max_gpi_port_num);
				// Storing the new count first makes later calls with the same port count skip the
				// rebuild.
				g_max_gpi_port_num = max_gpi;

				// トリガをクリアする
				cmb_Trigger.Items.Clear();
				// Index 0 is always the manual start/stop entry, which is also the fallback
				// selection for unknown trigger codes.
				cmb_Trigger.Items.Add("開始:手動（終了:手動）");

				// Each GPI port adds four entries in a fixed order, so port p occupies indices
				// 4p-3 to 4p; for example GPI2 yields indices 5 to 8.
				for(int i=1; i<=max_gpi; i++) {
					cmb_Trigger.Items.Add("開始:GPI" + i + " Low （終了:GPI"+i+" High）");
					cmb_Trigger.Items.Add("開始:GPI" + i + " High（終了:GPI"+i+" Low）");
					cmb_Trigger.Items.Add("開始:GPI" + i + " Low （終了:トリガなし）");
					cmb_Trigger.Items.Add("開始:GPI" + i + " High（終了:トリガなし）");
				}

				// The two periodic entries come after all GPI entries, so their indices depend on
				// the port count: 5 and 6 with one GPI, 9 and 10 with two, 25 and 26 with six.
				if (g_UseLlrp_flg==false) cmb_Trigger.Items.Add("周期動作（読取:休止=1:1）");						// 2019/03/14
				if (g_UseLlrp_flg==false) cmb_Trigger.Items.Add("周期動作（読取:休止=1:2）");						// 2019/03/14

				// g_trigger==$ini["INVENTORY","trigger"] の値と項目数をあわせる
				try {
					// Trigger codes are tens digit = GPI port, units digit = variant 0..3, so code
					// 21 maps to 4*(2-1)+1+1 = index 6; 91 and 92 are the periodic modes. No
					// branch matches a count of 0, so the LLRP case leaves the selection
					// untouched.
					if (g_max_gpi_port_num==1) {
						if      (g_trigger== 0) cmb_Trigger.SelectedIndex = 0;
						else if (g_trigger==10) cmb_Trigger.SelectedIndex = 1;
						else if (g_trigger==11) cmb_Trigger.SelectedIndex = 2;
						else if (g_trigger==12) cmb_Trigger.SelectedIndex = 3;
						else if (g_trigger==13) cmb_Trigger.SelectedIndex = 4;
						else if (g_trigger==91) cmb_Trigger.SelectedIndex = 5;		// 周期動作：ポート1
						else if (g_trigger==92) cmb_Trigger.SelectedIndex = 6;		// 周期動作：ポート2
						else cmb_Trigger.SelectedIndex = 0;
					}
					else if (g_max_gpi_port_num==2) {
						if      (g_trigger== 0) cmb_Trigger.SelectedIndex = 0;
						else if (g_trigger==10) cmb_Trigger.SelectedIndex = 1;
						else if (g_trigger==11) cmb_Trigger.SelectedIndex = 2;
						else if (g_trigger==12) cmb_Trigger.SelectedIndex = 3;
						else if (g_trigger==13) cmb_Trigger.SelectedIndex = 4;
						else if (g_trigger==20) cmb_Trigger.SelectedIndex = 5;
						else if (g_trigger==21) cmb_Trigger.SelectedIndex = 6;
						else if (g_trigger==22) cmb_Trigger.SelectedIndex = 7;
						else if (g_trigger==23) cmb_Trigger.SelectedIndex = 8;
						else if (g_trigger==91) cmb_Trigger.SelectedIndex = 9;		// 周期動作：ポート1
						else if (g_trigger==92) cmb_Trigger.SelectedIndex = 10;		// 周期動作：ポート2
						else cmb_Trigger.SelectedIndex = 0;
					}
					else if (g_max_gpi_port_num==6) {
						if      (g_trigger== 0) cmb_Trigger.SelectedIndex = 0;
						else if (g_trigger==10) cmb_Trigger.SelectedIndex = 1;
						else if (g_trigger==11) cmb_Trigger.SelectedIndex = 2;
						else if (g_trigger==12) cmb_Trigger.SelectedIndex = 3;
						else if (g_trigger==13) cmb_Trigger.SelectedIndex = 4;
						else if (g_trigger==20) cmb_Trigger.SelectedIndex = 5;
						else if (g_trigger==21) cmb_Trigger.SelectedIndex = 6;
						else if (g_trigger==22) cmb_Trigger.SelectedIndex = 7;
						else if (g_trigger==23) cmb_Trigger.SelectedIndex = 8;
						else if (g_trigger==30) cmb_Trigger.SelectedIndex = 9;
						else if (g_trigger==31) cmb_Trigger.SelectedIndex = 10;
						else if (g_trigger==32) cmb_Trigger.SelectedIndex = 11;
						else if (g_trigger==33) cmb_Trigger.SelectedIndex = 12;
						else if (g_trigger==40) cmb_Trigger.SelectedIndex = 13;
						else if (g_trigger==41) cmb_Trigger.SelectedIndex = 14;
						else if (g_trigger==42) cmb_Trigger.SelectedIndex = 15;
						else if (g_trigger==43) cmb_Trigger.SelectedIndex = 16;
						else if (g_trigger==50) cmb_Trigger.SelectedIndex = 17;
						else if (g_trigger==51) cmb_Trigger.SelectedIndex = 18;
						else if (g_trigger==52) cmb_Trigger.SelectedIndex = 19;
						else if (g_trigger==53) cmb_Trigger.SelectedIndex = 20;
						else if (g_trigger==60) cmb_Trigger.SelectedIndex = 21;
						else if (g_trigger==61) cmb_Trigger.SelectedIndex = 22;
						else if (g_trigger==62) cmb_Trigger.SelectedIndex = 23;
						else if (g_trigger==63) cmb_Trigger.SelectedIndex = 24;
						else if (g_trigger==91) cmb_Trigger.SelectedIndex = 25;		// 周期動作：ポート1
						else if (g_trigger==92) cmb_Trigger.SelectedIndex = 26;		// 周期動作：ポート2
						else cmb_Trigger.SelectedIndex = 0;
					}
				} catch {
					// Setting SelectedIndex outside the item range throws, and this recovery falls
					// back to manual triggering and writes that back to the ini so memory and file
					// stay in step.
					cmb_Trigger.SelectedIndex = 0;
					g_trigger = 0;
					ini["INVENTORY","trigger"] = "0";
					Log_WriteLine("change_trigger() g_trigger="+g_trigger);
				}
			}
		}
		
		void SetPanel_cmbUsr_SelectedIndex()
		{
			// Maps the user-memory byte count to the combo position: 4, 8, 16, 32 and 64 bytes
			// take indices 1 to 5, and any other value, 0 included, selects index 0.
			switch (g_usr_bytes)
			{
				case 4:		SetPanel_cmbUsr.SelectedIndex = 1;		break;
				case 8:		SetPanel_cmbUsr.SelectedIndex = 2;		break;
				case 16:	SetPanel_cmbUsr.SelectedIndex = 3;		break;
				case 32:	SetPanel_cmbUsr.SelectedIndex = 4;		break;
				case 64:	SetPanel_cmbUsr.SelectedIndex = 5;		break;
				default:	SetPanel_cmbUsr.SelectedIndex = 0;		break;
			}
		}

		void Load_epc_filter_setting()
		{
			// Loads the filter flag, hex string, memory bank (0..3, default 1) and start bit
			// (0..255, default 32) from the INVENTORY section.
			g_epc_filter_flg			= read_ini("INVENTORY", "epc_filter_flg"		,0,1,0);					// epc_filter_flg
			g_epc_filter_string			= read_ini("INVENTORY", "epc_filter_string");								// epc_filter_string
			g_epc_filter_memorybank		= read_ini("INVENTORY", "epc_filter_memorybank"	,0,3,1);					// epc_filter_memorybank
			g_epc_filter_start_bit		= read_ini("INVENTORY", "epc_filter_start_bit"	,0,255,32);					// epc_filter_start_bit

			// フィルタ文言
			if ((g_epc_filter_memorybank!=1) || (g_epc_filter_start_bit!=32)){		// EPCフィルタ以外を使用中
				// Only a non-default bank or start bit moves the sub label and replaces the filter
				// caption; bank 1 at bit 32 keeps the designer text.
				SetPanel_lblFilter_sub.Location = new System.Drawing.Point(198, 426);

				switch(g_epc_filter_memorybank) {
					case 0:		SetPanel_lblFilter.Text = "RSVフィルタ startbit=" + g_epc_filter_start_bit;		break;
					case 1:		SetPanel_lblFilter.Text = "EPCフィルタ startbit=" + g_epc_filter_start_bit;		break;
					case 2:		SetPanel_lblFilter.Text = "TIDフィルタ startbit=" + g_epc_filter_start_bit;		break;
					case 3:		SetPanel_lblFilter.Text = "USRフィルタ startbit=" + g_epc_filter_start_bit;		break;
				}
			}

			// The check runs before the text box is filled because it rewrites g_epc_filter_string
			// without hyphens or spaces on success and clears the flag on any failure.
			check_epc_filter_string(g_epc_filter_string);
			SetPanel_textFilter.Text = add_haifun_to_hex_string(g_epc_filter_string);
			// The status text reflects the flag after validation, so an invalid stored string
			// shows as disabled even if the ini flag was 1.
			SetPanel_lblFilter_sub.Text = ((g_epc_filter_flg==1) ? "(現在有効)" : "(現在無効)");
		}

		void Form1_FormClosed(object sender, FormClosedEventArgs e)
		{

		}

		void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{

			// The whole shutdown sequence runs only when g_CONNECT_ERROR is not 4.
			if (g_CONNECT_ERROR!=4) {		// 接続できなかったときは何もしない。

				// A continuous sensor-tag read in demo mode 1 cancels the close through e.Cancel,
				// so the user must stop reading first.
				if (g_sensor_tag_demo==1 && g_readstatus==1) {
					// センサータグ連続読取中は中断するまで閉じさせない。
					MessageBox_Show_And_Log("読取停止ボタンを押してから終了してください。");
					e.Cancel = true;
				} else {
					// Stops a running inventory before the module reset so the reader is not left
					// reading.
					if (g_readstatus==1) {
						stopInventory();
					}
					g_readstatus=0;
					// Raising the exit flag before resetModule lets the update thread end its
					// loop; the two 500 ms sleeps then hold the closing handler for one second in
					// total.
					g_update_thread_exit_flg = 1;
					resetModule();
					Thread.Sleep(500);
					Thread.Sleep(500);
				}
			}
		}

		// -------------------------------------------------------------------------
		//
		// EPCフィルタ文言にハイフンを入れる
		//
		// -------------------------------------------------------------------------
		string add_haifun_to_hex_string(string epc)
		{
			// -------------------------------------------------------------------------
			//
			// 「----」の4つ毎にハイフンを入れる  （2019/05/31）
			//
			// -------------------------------------------------------------------------

			string epc2="";

			// Copies one character at a time and inserts a hyphen after every fourth, except after
			// the last, so "0123456789AB" becomes "0123-4567-89AB" and an 8-character string
			// becomes "0123-4567".
			for(int i=0;i<epc.Length;i++){
				epc2 += epc.Substring(i,1);
				if (i%4==3 && i < epc.Length-1) epc2 += "-";
			}
			return epc2;
		}

		// -------------------------------------------------------------------------
		//
		// EPCフィルタ文言チェック
		//
		// -------------------------------------------------------------------------

		bool check_epc_filter_string(string epc)
		{
			// hyphen ,space 削除
			while(epc.IndexOf("-") >= 0) epc = epc.Replace("-","");
			while(epc.IndexOf(" ") >= 0) epc = epc.Replace(" ","");

			// 空文字列も正常
			if (epc.Length==0) {
				// An empty filter is accepted as valid but switches filtering off and stores the
				// empty string.
				g_epc_filter_string = "";
				g_epc_filter_flg = 0;
				return true;
			}
			
			// 2文字以上24文字以下で偶数バイト
			if ((epc.Length%2) != 0 || epc.Length > 24 || epc.Length < 2) {
				// The length must be even and 2..24 hex digits, that is 1 to 12 whole bytes; "ABC"
				// fails as odd and a 26-digit string fails as too long.
				Log_WriteLine("    g_epc_filter_string 長さエラー： 文字列の長さが2から24バイトの偶数バイトではない。g_epc_filter_flgを0にします。");
				g_epc_filter_flg = 0;
			    return false;
			}

			// 16進数文字列であること
    		foreach(char s in epc){
				// Uri.IsHexDigit accepts 0-9, a-f and A-F, so letter case is kept as typed.
				if(Uri.IsHexDigit(s)==false){
					Log_WriteLine("    g_epc_filter_string 文字エラー： 文字列が16進数文字列ではない。g_epc_filter_flgを0にします。");
					g_epc_filter_flg = 0;
					return false;
				}
			}

			// Only a fully valid string is written back, stripped of hyphens and spaces, and only
			// this path turns filtering on.
			g_epc_filter_string = epc;
			g_epc_filter_flg = 1;
			return true;
		}

		// -------------------------------------------------------------------------
		//
		// アクセスデータ検査
		//
		// -------------------------------------------------------------------------

		static bool check_access_data(string data)
		{
			// Access data must be whole 16-bit words: a non-empty multiple of 4 hex digits, so
			// "12345678" passes and "123456" fails; unlike the EPC check, hyphens are not removed
			// first.
			if ((data.Length%4) != 0 || data.Length < 4) {
				Log_WriteLine("    check_access_data() 長さエラー");
			    return false;
			}

			foreach(char s in data){
				if(Uri.IsHexDigit(s)==false){
					Log_WriteLine("    check_access_data() 文字エラー");
					return false;
				}
			}
			return true;
		}

		// -------------------------------------------------------------------------
		//
		// RsClass[] 更新
		//
		// -------------------------------------------------------------------------
		int update_rsclass_port(string port)
		{
			// Gives each serial port name a fixed slot in RsClass_Port across the 10 entries: the
			// first empty slot is claimed for a new name, or the slot already holding that name is
			// reused.
			for(int i=0; i<10; i++) {

				// 空き番号を見つけた番号を付与
				if (RsClass_Port[i]=="") {
					// The slot is claimed here, so later connections to the same port name get the
					// same RsClass index.
					RsClass_Port[i] = port;
					return i;
				}

				// もともと使っていた番号を返す
				if (RsClass_Port[i]==port) {
					return i;
				}
			}
			// 配列の範囲外なので異常終了させる
			return -1;
		}

		// -------------------------------------------------------------------------
		//
		// endpoint 有効性確認
		//
		// -------------------------------------------------------------------------

		bool connect_reader()
		{
			// In serial mode g_ip_address holds the port name passed to update_rsclass_port and
			// InitHttpApi, not a network address.
			Log_WriteLine("connect_reader()... ");

			if (g_UseSerial_flg) {
				RsClass_No = update_rsclass_port(g_ip_address);		// RsClass_No を取得する。
				// -1 means all 10 slots hold other port names.
				if (RsClass_No==-1) return connect_reader_error();

				Log_WriteLine("connect_reader() RsClass_No="+RsClass_No + " g_ip_address="+g_ip_address);

				if (!RsClass[RsClass_No].InitHttpApi(g_ip_address)) {		//	この中で g_UseSerial_flg も設定されている。
					return connect_reader_error();
				}
			}
			else if (g_UseLlrp_flg==false) {
				// 1回目はNGになることがある。
				if (ping(g_ip_address)==false) {
					// A second ping is sent before giving up, so one lost reply does not fail the
					// connection.
					if (ping(g_ip_address)==false) {
						return connect_reader_error();
					}
				}
			} else {
				// The LLRP path opens the session here and does no ping.
				if (LlrpClient.readerOpen(g_ip_address)== false) {
					return connect_reader_error();
				}
			}

			// Every failure path returns through connect_reader_error, so reaching this line means
			// the chosen transport answered.
			Log_WriteLine("SUCCESS: connect_reader() g_ip_address="+g_ip_address);
			return true;
		}

		bool connect_reader_error()
		{
			// Logs the failed address and returns false, so callers can return this call directly.
			Log_WriteLine("ERROR: connect_reader() FAILED. g_ip_address="+g_ip_address);
			return false;
		}

		// -------------------------------------------------------------------------
		//
		// ping
		//
		// -------------------------------------------------------------------------
		bool ping(string ip)
		{
			try{
				using Ping pingSender = new Ping ();
				// Send blocks for at most 1250 ms; any exception, such as an unresolvable host, is
				// turned into false by the catch.
				PingReply reply = pingSender.Send(ip, 1250);		// pingの最大待ち時間は1250msecなので。1秒ではダメ。
				return (reply.Status == IPStatus.Success);
			}catch{
				return false;
			}
		}

		// -------------------------------------------------------------------------
		//
		// モジュールステータス確認
		//
		// -------------------------------------------------------------------------

		bool check_reader_status()
		{
			// Both HTTP and serial readers are checked through the 003status request, whose reply
			// http_get itself uses to update model, ports, power range and triggers; only LLRP
			// sets them here.
			Log_WriteLine("check_reader_status()... ");
			
			if (g_UseLlrp_flg==false) {
				// A response code other than 0, including the 9999 made for transport or parse
				// failures, counts as failure.
				if (http_get("/reader/module/003status") != 0) {
					return check_reader_status_error();
				}
			} else {

				string model_name = LlrpClient.getReaderCapabilities();

				// The model table is applied only when the reported name changes; change_trigger
				// still runs every time.
				if (model_name != g_model_name) {
					Log_WriteLine("check_reader_status() g_model_name set from "+g_model_name+" to "+model_name);
					g_model_name = model_name;


					// Each model name sets its type, antenna port count and power limits; the _g_
					// and _r_ names of the same model share one branch by falling through.
					switch(g_model_name) {
						case "speedway_4"		: g_model_type="licensed"	; g_max_port_num= 4; g_min_powerlevel=100; g_max_powerlevel=300; break;
						case "RWHL2006_g_v7"	:															// (C) DEMO
						case "RWHL2006_r_v7"	: g_model_type="licensed"	; g_max_port_num= 6; g_min_powerlevel=100; g_max_powerlevel=300; break;
						case "RWRL2006_g_v7"	:															// (R) DEMO
						case "RWRL2006_r_v7"	: g_model_type="registered"	; g_max_port_num= 6; g_min_powerlevel=100; g_max_powerlevel=300; break;
						case "RWLL2006_g_v7"	:															// (S) DEMO
						case "RWLL2006_r_v7"	: g_model_type="specified"	; g_max_port_num= 6; g_min_powerlevel=110; g_max_powerlevel=240; break;
						
						case "RWHU1002_g_v7"	:															// (C) DEMO
						case "RWHU1002_r_v7"	: g_model_type="licensed"	; g_max_port_num= 2; g_min_powerlevel=100; g_max_powerlevel=300; break;
						case "RWRU1002_g_v7"	:															// (R) DEMO
						case "RWRU1002_r_v7"	: g_model_type="registered"	; g_max_port_num= 2; g_min_powerlevel=100; g_max_powerlevel=300; break;
						case "RWLU1002_g_v7"	:															// (S) DEMO
						case "RWLU1002_r_v7"	: g_model_type="specified"	; g_max_port_num= 2; g_min_powerlevel=110; g_max_powerlevel=240; break;
						
						// 固定4ch
						case "nec"				: g_model_type="licensed"	; g_max_port_num= 4; g_min_powerlevel=100; g_max_powerlevel=300; break;
						
						// An unrecognised name falls back to the two-port specified settings with
						// a 110..240 power range.
						default:
							g_model_type="specified";		// エラー時は２ポート指定
							g_max_port_num= 2; g_min_powerlevel=110; g_max_powerlevel=240;
							break;
					}
					// Button states, window titles, port controls and power range are refreshed in
					// this order after the globals are set, so each refresh sees the new values.
					change_specified_mode(); // ボタン有効無効
					lblTitle.Text = g_model_name + g_app_title;
					this.Text = g_model_name + g_app_title + g_VERSION + g_model_type_mode;
					change_max_port_num();

					change_min_max_powerlevel();
				}

				change_trigger();	// トリガ設定のアンテナポート数
			}
			
			Log_WriteLine("SUCCESS: check_reader_status()");
			return true;
		}

		bool check_reader_status_error()
		{
			Log_WriteLine("ERROR: check_reader_status() FAILED.");
			return false;
		}


		// -------------------------------------------------------------------------
		//
		// HTTP通信
		//
		// -------------------------------------------------------------------------

		// -------------------------------------------------------------------------
		//
		//	HTTP API
		//

		// -------------------------------------------------------------------------

		string ProcessHttpApi(string ip, int port, string url, string user, string pass)
		{

			string http_result = "";
			int time_out = 2000;		// 2秒タイムアウト

			try
			{
				// タイムアウト付きでインスタンスを作成する
				using WebClientWithTimeout wct = new WebClientWithTimeout();
				
				// タイムアウトのミリ秒を設定する
				wct.Timeout = time_out;

				// プロキシはシステム設定を反映させない
				wct.Proxy = null;

				// BASIC認証が必要なら設定する
				if( user != "" ) wct.Credentials = new NetworkCredential(user, pass);

				// ダウンロードの例外はtry-catch文で取る
				using Stream  st = wct.OpenRead("http://"+ip+":"+port+url);
				
				// バイナリコンテンツをテキストで読み取る
				using StreamReader sr = new StreamReader(st, Encoding.GetEncoding("us-ascii"));

				// 読み取った内容を取得する
				http_result = sr.ReadToEnd().ToString();

				sr.Close();
				st.Close();
				
				// WebClientインスタンスを破棄する
				wct.Dispose();
			}
			catch
			{
				// json_get reads "response" from this text as 9999, which http_get treats as an
				// unexpected reply.
				http_result = "{\r\n\"response\":\"9999\"\r\n\"message\":\"exception_occured\"\r\n}";
			}

			return (http_result);
		}

		// -------------------------------------------------------------------------
		//
		//	HTTP API 2 - TCP
		//

		// -------------------------------------------------------------------------

		string ProcessHttpApi2(string ip, int port, string url, string user, string pass)
		{

			// Sends a hand-built HTTP/1.0 GET over a TcpClient, so the returned text includes the
			// status line and headers, not just the body.
			string http_result = "";
			int time_out = 2000;		// 2秒タイムアウト

			try
			{
				// Initialize the TCP client
				using TcpClient tcpClient = new TcpClient();
				tcpClient.SendTimeout = time_out;
				tcpClient.ReceiveTimeout = time_out;
				// The reply is read once into this 30000-byte buffer, and only the bytes that
				// single Read delivered are returned.
				byte[] data = new byte[30000];

				IAsyncResult ar = tcpClient.BeginConnect(ip, port, null, null);
				// BeginConnect with a 2 second wait bounds the connect time, which the send and
				// receive timeouts above do not cover.
				bool success = ar.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2));

				if(success)
				{
					Log_WriteLine("ProcessHttpApi2() success");
				}
				else
				{
					Log_WriteLine("ProcessHttpApi2() failure");
					tcpClient.Close();
					http_result = "{\r\n\"response\":\"9999\"\r\n\"message\":\"exception_occured\"\r\n}";
					return (http_result);
				}
				
				// Recieve the response
				NetworkStream stream = tcpClient.GetStream();

				// Basic認証の文字列を付加する
				if( user != "" ){
					// Basic authentication is the base64 of "user:pass" in ASCII, placed in an
					// Authorization header.
					string basic = Convert.ToBase64String(Encoding.GetEncoding("us-ascii").GetBytes(user + ":" + pass));

					// Convert the string to bytes to be transmittable
					byte[] write_byte_array = Encoding.ASCII.GetBytes("GET " + url + " HTTP/1.0\r\nAuthorization: Basic "+basic+"\r\nHost: "+ip+":"+port+"\r\n\r\n");

					// Writing data to the stream
					stream.Write(write_byte_array,0,write_byte_array.Length);

				}else{

					// Convert the string to bytes to be transmittable
					byte[] write_byte_array = Encoding.ASCII.GetBytes("GET " + url + " HTTP/1.0\r\nHost: "+ip+":"+port+"\r\n\r\n");

					// Writing data to the stream
					stream.Write(write_byte_array,0,write_byte_array.Length);

				}
				stream.Flush();

				// Read the response
				int length = stream.Read(data, 0, data.Length);
				// Decodes exactly the bytes received; a zero-length read gives an empty string.
				http_result = System.Text.Encoding.ASCII.GetString(data, 0, length);
				tcpClient.Close();
			}
			catch
			{
				// Same fallback reply as ProcessHttpApi, so callers see 9999 whichever transport
				// failed.
				http_result = "{\r\n\"response\":\"9999\"\r\n\"message\":\"exception_occured\"\r\n}";
			}
			return (http_result);
		}

		// -------------------------------------------------------------------------
		//
		//	HTTP GET
		//
		// -------------------------------------------------------------------------

		int http_get(string url) {
			// Overload for callers that need only the response code; the reply text goes into a
			// local that is thrown away.
			string http_null = "";
			return http_get(url , ref http_null);
		}
		/// <summary>
		/// Returns the reader's numeric "response" field, or 9999 when the request fails or that
		/// field cannot be parsed; http_result receives the raw reply and, for known URLs, globals
		/// and UI are updated from it.
		/// </summary>
		int http_get(string url, ref string http_result)
		{
			
			//		1スレッドのみの動作とするためにロック
			bool lockTaken = false;
			try {
				// Monitor.Enter with the lockTaken flag lets the finally block release the lock
				// only if it was really taken, on every return path including the early ones.
				Monitor.Enter(g_http_get_lockObject, ref lockTaken);

				int response_code=9999;	// 9999 = 想定外の response

				Log_WriteLine("http_get()... url="+url);

				if (g_UseSerial_flg) {

					// Without a valid serial slot nothing is sent and 9999 is returned.
					if (RsClass_No==-1) return http_get_end(response_code);
					RsClass[RsClass_No].ProcessHttpApi(url, ref http_result);
					
				} else {
					try{
						// 前回pingが成功してから1秒以上経っていたらpingを打つ
						int span = RsClass[0].CalcTickSpan(RsClass[0].GetTickCount() , g_last_ping_success_msec);
						// Pings only if at least 1000 ms have passed since the last successful
						// ping, so frequent requests do not each pay for a ping.
						if (span >= 1000) {
							if (ping(g_ip_address)) {
								g_last_ping_success_msec=RsClass[0].GetTickCount();
							}else{
								// This reply has no "response" key; the early return gives 9999
								// without touching the tag list.
								http_result = "{\r\n\"exception\":\"ping_error_to_" + g_ip_address + "\"\r\n}";
								Log_WriteLine("ERROR: http_get() exception=" + http_result);
								return http_get_end(response_code);
							}
						}

						// ProcessHttpApi2 は処理時間がかかる。
						http_result = ProcessHttpApi(g_ip_address , 8888 , url , "User" , "Pass");

					} catch (Exception e) {
						http_result = "{\r\n\"exception\":\"" + e.Message + "\"\r\n}";
						Log_WriteLine("ERROR: http_get() exception=" + http_result);
					}
				}

				// Replies longer than 100 characters are cut in the log unless g_debug is 1.
				if (g_debug==1 || http_result.Length<=100) {
					Log_WriteLine("http_get() http_result="+http_result);
				} else {
					Log_WriteLine("http_get() http_result="+http_result.Substring(0,100)+"(省略)");
				}

				// 応答コード取得
				if(int.TryParse(json_get(http_result , "response") , out response_code)==false) {		// intに変換して response_code に代入する。変換失敗したときは false を返す。
					// A reply without a parsable response ends here, so none of the URL-specific
					// processing below runs.
					response_code=9999;
					return http_get_end(response_code);
				}


				// A successful 003status reply carries the reader's model data, which is applied
				// here so the UI follows the connected reader.
				if (url.IndexOf("/reader/module/003status")>= 0 && response_code==0) {
				
					// HTTPクライアントデモの独自機能 RF温度取得成功
					int tmp0 = -99;
					// The tooltip shows the temperature and the time it was read; it is left
					// unchanged when the field is missing or not numeric.
					if(int.TryParse(json_get(http_result , "cpu_temperature") , out tmp0)){		// intに変換して tmp0 に代入する。変換失敗したときは false を返す。
						toolTip1.SetToolTip(pictureBox1, "RF温度："+tmp0+"℃ （取得日時："+System.DateTime.Now.ToString("yy/MM/dd HH:mm:ss")+"）");
						Log_WriteLine("RF温度："+tmp0+"℃");
					}

					string newModelName = json_get(http_result, "model_name");
					string newModelType = json_get(http_result, "model_type");
					// Titles and button states are refreshed only when the model name or type
					// changed.
					if (g_model_name != newModelName || g_model_type != newModelType) {
						g_model_name = newModelName;
						g_model_type = newModelType;

						change_specified_mode(); // ボタン有効無効

						lblTitle.Text = g_model_name + g_app_title;
						this.Text = g_model_name + g_app_title + g_VERSION + g_model_type_mode;
					}


					// ---------------------------------------------------------
					//
					// アンテナポート数によるボタン表示変更
					//
					// ---------------------------------------------------------

					int max_port_num = 0;
					// A missing or non-numeric field leaves max_port_num at 0, which then counts
					// as a change and is applied.
					int.TryParse(json_get(http_result, "max_port_num"), out max_port_num);		// max_port_num取得
					if (g_max_port_num != max_port_num) {
						g_max_port_num = max_port_num;
						change_max_port_num();
					}

					// ---------------------------------------------------------
					//
					// アンテナポート数による出力設定変更
					//
					// ---------------------------------------------------------

					int new_min_powerlevel = 0;
					int.TryParse(json_get(http_result, "min_powerlevel"), out new_min_powerlevel);		// min_powerlevel取得

					int new_max_powerlevel = 0;
					int.TryParse(json_get(http_result, "max_powerlevel"), out new_max_powerlevel);		// max_powerlevel取得

					// Both limits are replaced together and change_min_max_powerlevel runs once,
					// even if only one limit changed.
					if (g_min_powerlevel != new_min_powerlevel || g_max_powerlevel != new_max_powerlevel) {
						g_min_powerlevel = new_min_powerlevel ;
						g_max_powerlevel = new_max_powerlevel ;
						change_min_max_powerlevel();
					}

					// Runs on every successful status check; change_trigger itself rebuilds only
					// when the GPI count changed.
					change_trigger();
				}
				
				if (url.IndexOf("/reader/inventory/015status") >= 0) {
					// The 015status message and read time are kept as raw strings for other code
					// to show.
					g_inventory_status_message = json_get(http_result , "message");
					g_inventory_readtime_sec = json_get(http_result , "readtime_sec");
				}

				if (url.IndexOf("/reader/inventory/014getlist") >= 0 || url.IndexOf("/reader/access/read/024getlist") >= 0) {
					g_inventory_status_message = json_get(http_result , "status");
				}

				// Tag-list replies and all single-shot start commands share this loop; each list
				// entry uses keys x001Epc, x001Rssi and so on, numbered from 1 to count.
				if (url.IndexOf("/reader/inventory/014getlist") >= 0 || url.IndexOf("/reader/access/read/024getlist") >= 0 || url.IndexOf("/reader/access/read/027start_1time") >= 0 ||url.IndexOf("/reader/inventory/017start_1time") >= 0 || url.IndexOf("/reader/access/write/037start_1time") >= 0   || url.IndexOf("/reader/access/kill/047start_1time") >= 0  || url.IndexOf("/reader/access/lock/057start_1time") >= 0 ) {
					// 読み取った件数
					string count = json_get(http_result , "count");
					if (g_debug==1) Log_WriteLine("http_get() count=" + count);

					if (int.TryParse(count , out g_lastGetListCnt)==false) return http_get_end(response_code);		// 件数を g_lastGetListCnt に代入する。変換失敗したときは false を返す。
					// More than 300 entries returns at once with no entry processed, keeping the
					// count within the upload buffer size.
					if (g_lastGetListCnt > 300) return http_get_end(response_code);	// upload_data[i]は300以下なので。

					// Each keyed lookup starts from the end of the previous match, so entries are
					// read in reply order and each search skips what was already read.
					int re_search_start=0;	// 探索済みの位置
					for(int i=1; i<=g_lastGetListCnt; i++) {
						// D3 pads the index to three digits, so entry 7 uses keys such as
						// "x007Epc".
						string str_i = "x" + string.Format("{0:D3}" , i);		// %03d
						string new_epc = json_get(http_result , str_i+"Epc" , ref re_search_start);	Log_WriteLine("str_i="+str_i + " Epc="+new_epc);
						// Missing RSSI, antenna or channel values become "0" before parsing, so
						// absent fields yield 0, never a parse failure.
						string str_rssi = json_get(http_result , str_i+"Rssi" , ref re_search_start);		if (str_rssi == "") str_rssi = "0";
						int new_rssi=0;		int.TryParse(str_rssi , out new_rssi);
						string str_ant_id = json_get(http_result , str_i+"AntId" , ref re_search_start);		if (str_ant_id == "") str_ant_id = "0";
						int new_antenna_port=0;		int.TryParse(str_ant_id , out new_antenna_port);
						string str_chan_id = json_get(http_result , str_i+"ChanId" , ref re_search_start);	if (str_chan_id == "") str_chan_id = "0";
						int new_frequency_channel=0;	int.TryParse(str_chan_id , out new_frequency_channel);

						// 2019/06/21 SENSOR_TAG成功フラグ
						bool access_success=false;

						string AccessData="";
						// Plain inventory lists carry no access data; for access URLs the value is
						// read and also kept in g_accessData for other code.
						if (url.IndexOf("/reader/inventory/014getlist") < 0) {
							AccessData = json_get(http_result , str_i+"AccessData" , ref re_search_start);

							// A read result "READ_SUCCESS_1234ABCD" becomes "1234ABCD" and marks
							// the access as successful.
							if (AccessData.StartsWith("READ_SUCCESS_")) {	// 読取データから「READ_SUCCESS_」の文字列を削除する。
								AccessData = AccessData.Replace("READ_SUCCESS_","");
								access_success = true;
							}

							// 読取データ　g_accessData に保持
							g_accessData = AccessData;
						}

						// センサータグ温度情報表示
						if (g_sensor_tag_demo==1 && AccessData.Length == 32 && g_Access_0r1e2t3u4i==3) {

							// Demo mode 1 decodes the first six of the 8 words as signed 16-bit
							// values; temperature, humidity and pressure are in tenths, so 0x00FD
							// = 253 is shown as "25.3".
							int temp = System.Convert.ToInt16(AccessData.Substring(0,4),16);
							int humid = System.Convert.ToInt16(AccessData.Substring(4,4),16);
							int pres = System.Convert.ToInt16(AccessData.Substring(8,4),16);
							int _x = System.Convert.ToInt16(AccessData.Substring(12,4),16);
							int _y = System.Convert.ToInt16(AccessData.Substring(16,4),16);
							int _z = System.Convert.ToInt16(AccessData.Substring(20,4),16);

							string label_text = "温度:" + temp/10+"."+temp%10 +"c 湿度:"+humid/10+"."+humid%10 + "% 気圧:"+pres/10+"."+pres%10+"hPa " + 
								"x=" + _x + " " +
								"y=" + _y + " " +
								"z=" + _z;

							Log_WriteLine("http_get() label_text="+label_text);

							// BeginInvoke queues the label update on the UI thread and does not
							// wait for it.
							this.BeginInvoke((MethodInvoker)delegate{
								this.SensorTag_label.Text = label_text;
							});
						}

						// センサータグ温度情報表示
						if (g_sensor_tag_demo==2 && AccessData.Length == 32 && g_Access_0r1e2t3u4i==3) {

							int temp = System.Convert.ToInt16(AccessData.Substring(0,4),16);
							int humid = System.Convert.ToInt16(AccessData.Substring(4,4),16);
							int pres = System.Convert.ToInt16(AccessData.Substring(8,4),16);
							int Ill = System.Convert.ToInt16(AccessData.Substring(12,4),16);

							// In demo mode 2 humidity is in hundredths, so 4567 is shown as
							// "45.67", and the illuminance word is shown unscaled in lux.
							string label_text = "温度:" + display_temp(temp) +"c 湿度:"+humid/100 +"."+string.Format("{0:D2}", humid%100) + "% 気圧:"+pres/10+"."+pres%10+"hPa 照度=" +Ill + "lux";

							Log_WriteLine("http_get() label_text="+label_text);



							// 一覧に保存する。


							// 登録されているか？
							int cnt2=0;
							// Looks up the EPC in sensor_taglist; a known tag is logged again only
							// when one of its four values changed, and its stored values are then
							// replaced.
							for(int i2=0; i2<sensor_taglist.Count; i2++) {
							
								if(sensor_taglist[i2].Epc==new_epc) {
									// 値に変化があるとき
									if (sensor_taglist[i2].temp != temp || sensor_taglist[i2].humid != humid || sensor_taglist[i2].pres != pres || sensor_taglist[i2].ill != Ill) {		// 2019/02/27 typo
										add_sensor_tag_log(new_epc, temp , humid , pres , Ill);
										sensor_taglist[i2].temp = temp;
										sensor_taglist[i2].humid = humid;
										sensor_taglist[i2].pres = pres;
										sensor_taglist[i2].ill = Ill;
									}
									cnt2++;
								}
							}

							// An EPC not yet listed is added and logged at once, so the count
							// label counts distinct tags.
							if (cnt2==0) {
								SENSOR_TAGLIST tmp_taglist = new SENSOR_TAGLIST();
								tmp_taglist.Epc = new_epc;
								tmp_taglist.temp = temp;
								tmp_taglist.humid = humid;
								tmp_taglist.pres = pres;
								tmp_taglist.ill = Ill;
								sensor_taglist.Add(tmp_taglist);
								add_sensor_tag_log(new_epc, temp , humid , pres , Ill);		// 内部でログボタンのチェック

							}

							this.BeginInvoke((MethodInvoker)delegate{
								this.SensorTag_label.Text = label_text;
								this.SensorTag_lblCount.Text = "" + sensor_taglist.Count + "枚計測済";
							});
						}

						// 読取成功したときのみ処理する。(2019/06/21)
						if (g_epc_filter_string2 == new_epc.Replace("-","") && 			(url.IndexOf("/reader/access/read/027start_1time") >= 0) && access_success==true) {
								// The success flag is set only when this entry's EPC, with hyphens
								// removed, equals g_epc_filter_string2 and the result matches the
								// operation in the URL; it is never cleared here.
								g_access_1success_flg = 1;
						}
						if (g_epc_filter_string2 == new_epc.Replace("-","") && 		(url.IndexOf("/reader/access/write/037start_1time") >= 0) 	&& AccessData=="WRITE_SUCCESS") {
								g_access_1success_flg = 1;
						}
						if (g_epc_filter_string2 == new_epc.Replace("-","") && 		(url.IndexOf("/reader/access/kill/047start_1time") >= 0) 	&& AccessData=="KILL_SUCCESS") {
								g_access_1success_flg = 1;
						}
						if (g_epc_filter_string2 == new_epc.Replace("-","") && 		(url.IndexOf("/reader/access/lock/057start_1time") >= 0) 	&& AccessData=="LOCK_SUCCESS") {
								g_access_1success_flg = 1;
						}


						// ---------------------------------------------------------
						//
						// 読取ログファイル出力
						//
						// ---------------------------------------------------------

						Csv_WriteLine(new_epc, new_antenna_port);

						// ---------------------------------------------------------
						//
						// 通常リスト処理
						//
						// ---------------------------------------------------------

						// tagdata_listに追加する。探索する。
						if (g_readstatus == 1) update_taglist_from_getlist(new_epc, new_rssi , 0 , new_antenna_port , new_frequency_channel , AccessData , g_Access_0r1e2t3u4i);

					} // for(int i=1; i<=g_lastGetListCnt; i++)
				}

				// All exits go through http_get_end so every response code is logged the same way.
				return http_get_end(response_code);

			}finally{
				//例外が発生してもスレッドが抜けるときに呼ばれる処理
				if (lockTaken) Monitor.Exit(g_http_get_lockObject);
			}
		}

		/// <summary>
		/// Logs the final response code and passes it through unchanged.
		/// </summary>
		int http_get_end(int response_code)
		{
			Log_WriteLine("http_get()... response_code=" + response_code);
			return response_code;
		}

		// -------------------------------------------------------------------------
		//
		//	JSON united
		//
		// -------------------------------------------------------------------------
		string json_get(string json , string search)
		{
			// 最初の "search" を探す
			int w1 = json.IndexOf("\"" + search + "\"");
			// Expects one "key":value pair per CRLF-terminated line with one trailing character
			// before the CRLF; for a line "response":"0",, cutting that character gives
			// "response":"0", skipping 8+3 characters leaves "0", and removing quotes gives 0.
			if (w1 == -1) return "";

			// 指定文字列 以降のレスポンスデータを抜き出して新規変数に格納する。
			string w2 = json.Substring(w1);
			// 行の終わりを探す
			int w3 = w2.IndexOf("\r\n");
			// A key on the last line with no CRLF after it yields an empty string, just like a
			// missing key.
			if (w3 == -1) return "";

			// 行分を抜き出す
			string w4 = w2.Substring(0, w3-1);
			// "response" と : と 猫目 の分を削除する
			string w5 = w4.Substring(search.Length+3);
			// 念のため猫目 を削除する
			string w6 = w5.Replace("\"" , "");

			return w6;
		}

		/// <summary>
		/// Same extraction as the other overload, but searches from pos and afterwards moves pos to
		/// the CRLF ending the matched line; pos is left unchanged when the key is not found.
		/// </summary>
		string json_get(string json , string search , ref int pos)
		{
			// 最初の "search" を探す
			int w1 = json.Substring(pos).IndexOf("\"" + search + "\"");
			if (w1 == -1) return "";

			// 指定文字列 以降のレスポンスデータを抜き出して新規変数に格納する。
			string w2 = json.Substring(pos + w1);
			// 行の終わりを探す
			int w3 = w2.IndexOf("\r\n");
			if (w3 == -1) return "";

			// 行分を抜き出す
			string w4 = w2.Substring(0, w3-1);
			// "response" と : と 猫目 の分を削除する
			string w5 = w4.Substring(search.Length+3);
			// 念のため猫目 を削除する
			string w6 = w5.Replace("\"" , "");

			// 次回の探索位置を記録しておく
			pos = pos + w1 + w3;

			return w6;
		}

	}

}
