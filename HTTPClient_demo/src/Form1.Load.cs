/*
 * Runs the main form's startup and the helpers that rebuild device-dependent lists. Form1_Load
 * claims a named mutex so only one instance runs, opens the log and CSV writers, reads the ini
 * file into the shared g_ fields, fills and selects the combo boxes, starts three background
 * threads and then tries to reach the reader. The helpers clamp a stored value into the range the
 * current limits allow before selecting it, so each SelectedIndex stays inside the list they just
 * built. change_min_max_powerlevel ends by calling change_MarginTest_settings, so both power lists
 * are rebuilt from the same g_min_powerlevel and g_max_powerlevel.
 */
using MineZa;

using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Example
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Order matters here: the log writer is opened before the first Log_WriteLine, settings
		/// are read before the controls that show them are filled, and the antenna checkboxes are
		/// set from the ini before change_max_port_num unchecks ports the reader lacks. Reader
		/// connection failures only show a warning, and loading goes on either way.
		/// </summary>
		private void Form1_Load(object sender, EventArgs e)
		{
			//PC用フォームサイズ固定
			this.MinimumSize = this.Size;

			// Fills all ten RsClass slots with a new object and an empty port string, so indices 0
			// to 9 all hold a value.
			int i;
			for (i = 0; i < 10; i++)
			{
				RsClass[i] = new MineZa.RsClass();
				RsClass_Port[i] = "";
			}
			lblTest.Text = G_TESTID;

			// The mutex is kept in a field so it stays owned while the app runs; WaitOne with a
			// zero timeout returns false at once when another process already holds the same name.
			g_lock_Mutex = new Mutex(false, "app6749");
			if( g_lock_Mutex.WaitOne( 0, false ) == false )
			{
				MessageBox.Show("アプリケーションは既に起動しています。");
				// On a second instance the error code is set to 4 and the form closes before the
				// log and CSV files are opened, so the running instance's files are not truncated.
				g_CONNECT_ERROR = 4;
				Close();
				return;
			}

			// ログファイルパス
			String exeName = System.AppDomain.CurrentDomain.FriendlyName;
			// FriendlyName is cut at its first dot, e.g. "Demo.exe" gives "Demo", and that stem
			// names the .log, .csv and .ini files below.
			exeName = exeName.Substring(0, exeName.IndexOf("."));
			String logFileName = System.AppDomain.CurrentDomain.BaseDirectory + Path.GetFileNameWithoutExtension(exeName) + ".log";
			// The log is overwritten on each start (append false), written in Shift-JIS and
			// flushed on every write; the Synchronized wrapper lets the background threads and the
			// UI thread share one writer.
			StreamWriter sw = new StreamWriter(logFileName, false, Encoding.GetEncoding("shift_jis"));
			sw.AutoFlush = true;
			g_stream_log_sync = TextWriter.Synchronized(sw);

			// Demo用iniファイル
			ini = new IniFile("./" + exeName + ".ini");

			g_app_title = read_ini("OTHERS", "app_title");
			lblTitle.Text = g_model_name + g_app_title;

			change_g_VERSION_to_datetime();
			this.Text = g_model_name + g_app_title + g_VERSION;

			// Stored in tenths of a dBm, so 200 is shown as 20.0 dBm; change_min_max_powerlevel
			// later clamps it to the reader's range.
			g_level_tenth_dbm = read_ini( "RF","level_tenth_dbm", 0, 300, 200 );
			g_channel_index = read_ini( "RF","channel_index", 0, 13, 0 );
			// Each sound player is created only when its wav file exists; otherwise that field is
			// left as it was.
			if (System.IO.File.Exists("HTTPClient_demo.wav")) g_demo_wav = new System.Media.SoundPlayer("HTTPClient_demo.wav");
			if (System.IO.File.Exists("dir_in.wav")) g_in_wav = new System.Media.SoundPlayer("dir_in.wav");
			if (System.IO.File.Exists("dir_out.wav")) g_out_wav = new System.Media.SoundPlayer("dir_out.wav");

			Log_WriteLine("------------------------------------------------------------");
			Log_WriteLine(this.Text);
			Log_WriteLine("------------------------------------------------------------");

			g_debug = read_ini( "OTHERS", "debug", 0, 1, 0 );
			g_gpio_polling = read_ini("OTHERS", "gpio_polling", 0, 8, 0);
			g_xml_debug_flg = read_ini("OTHERS", "xml_debug_flg", 0, 1, 0);

			// The address string picks the transport: a "COM" prefix sets the serial flag and a
			// ":5084" suffix sets the LLRP flag.
			g_ip_address = read_ini( "OTHERS","ip_address" );

			// RJ9はドライバで処理する COM3とCOM4は実際は１つのコネクタのポート番号
			g_UseSerial_flg = g_ip_address.StartsWith("COM") ? true : false;

			// LLRP通信処理 通常はHTTP(g_UseLlrp_flg=0)、g_ip_addressの5084ポート番
            // 号がありの場合にはLLRP（g_UseLlrp_flg=1)を使う。
			g_UseLlrp_flg = g_ip_address.EndsWith(":5084") ? true : false;

			g_ant1_use = read_ini( "RF","ant1_use",  0, 1, 1 );		// 0:disable, 1:enable
			g_ant2_use = read_ini( "RF","ant2_use",  0, 1, 0 );		// 0:disable, 1:enable
			g_ant3_use = read_ini( "RF","ant3_use",  0, 1, 0 );		// 0:disable, 1:enable
			g_ant4_use = read_ini( "RF","ant4_use",  0, 1, 0 );		// 0:disable, 1:enable
			g_ant5_use = read_ini( "RF","ant5_use",  0, 1, 0 );		// 0:disable, 1:enable
			g_ant6_use = read_ini( "RF","ant6_use",  0, 1, 0 );		// 0:disable, 1:enable
			g_session = read_ini( "INVENTORY","session", 0, 3, 0 );
			g_modeindex = read_ini( "INVENTORY","modeindex",  0, 1, 1 );
			g_tag_population = read_ini( "INVENTORY","tag_population", 0, 512, 32 );
			g_filter_rssi = read_ini( "INVENTORY","filter_rssi", -99, 0, -99 );
			g_max_read_sec = read_ini( "INVENTORY","max_read_sec", 0, 60, 0 );
			g_psave_timer = read_ini( "INVENTORY","psave_timer", 0, 60, 0 );
			// A nonzero power-save timer ticks the power-save checkbox; zero leaves the checkbox
			// unchanged.
			if (g_psave_timer > 0) SetPanel_chkPsave.Checked = true;
			g_max_read_counter = read_ini( "INVENTORY","max_read_counter", 0, 60, 0 );
			g_sleep_rate = read_ini( "INVENTORY","sleep_rate", 0, 200, 20 );
			g_dwelltime = read_ini("INVENTORY", "dwelltime", 0, 300, 0);
			g_dwelltime1 = read_ini("INVENTORY", "dwelltime1", 0, 300, 0);
			g_dwelltime2 = read_ini("INVENTORY", "dwelltime2", 0, 300, 0);
			g_dwelltime3 = read_ini("INVENTORY", "dwelltime3", 0, 300, 0);
			g_dwelltime4 = read_ini("INVENTORY", "dwelltime4", 0, 300, 0);
			g_dwelltime5 = read_ini("INVENTORY", "dwelltime5", 0, 300, 0);
			g_dwelltime6 = read_ini("INVENTORY", "dwelltime6", 0, 300, 0);
			// Any nonzero per-antenna dwell time switches to separate dwell mode: the common value
			// is forced to 300, its text box is locked, and every per-antenna value below 10 is
			// raised to 10, including antennas left at 0. Example: dwelltime2 = 50 with the rest 0
			// gives 10, 50, 10, 10, 10, 10.
			if (g_dwelltime1 > 0 || g_dwelltime2 > 0 || g_dwelltime3 > 0 || g_dwelltime4 > 0
				|| g_dwelltime5 > 0 || g_dwelltime6 > 0)
			{
				g_dwelltime = 300;  // 0は「RF状態維持」にあたるのでその値を避ける
				g_dwelltime_separate_flg = 1;
				// 個別のアンテナのドエルタイム設定が有効な場合にはドエルタイム覧に値を入力できないようにする。
				OthersPanel_TextDwel.Enabled = false;
				if (g_dwelltime1 < 10) g_dwelltime1 = 10;
				if (g_dwelltime2 < 10) g_dwelltime2 = 10;
				if (g_dwelltime3 < 10) g_dwelltime3 = 10;
				if (g_dwelltime4 < 10) g_dwelltime4 = 10;
				if (g_dwelltime5 < 10) g_dwelltime5 = 10;
				if (g_dwelltime6 < 10) g_dwelltime6 = 10;
			}

			g_trigger = read_ini("INVENTORY", "trigger", 0, 99, 0);

			// EPCフィルター設定が0でなければ、inventory()内でINVENTORY_CONFIGカスタムパラメータを設定する。
			Load_epc_filter_setting();

			g_easy_level = read_ini("OTHERS", "easy_level", 0, 2, 0);
			g_usr_bytes = read_ini("OTHERS", "usr_bytes", 0, 64, 4);
			g_tid_bytes = read_ini("OTHERS", "tid_bytes", 0, 12, 4);
			g_rsv_bytes = read_ini("OTHERS", "rsv_bytes", 0, 8, 4);
			g_epc_bytes = read_ini("OTHERS", "epc_bytes", 0, 16, 4);

			// Values 0 to 3 select inventory, memory read, margin test and direction test; the
			// radio-button block further down maps the same values.
			g_read_mode_0inv_1mem = read_ini("OTHERS", "read_mode_0inv_1mem", 0, 3, 0);

			g_stop_timer_restart = read_ini("OTHERS", "stop_timer_restart", 0, 1, 0);
			g_sensor_tag_demo = read_ini("OTHERS", "sensor_tag_demo", 0, 2, 0);
			SensorTag_panel.Visible = (g_sensor_tag_demo > 0);
			g_listview_per_ant = read_ini("OTHERS", "listview_per_ant", 0, 1, 0);

			// Dashes are stripped, so a grouped value such as "1234-ABCD" becomes "1234ABCD"
			// before it is shown and parsed.
			String pass_str = read_ini("OTHERS", "access_password");
			pass_str = pass_str.Replace("-", "");

			g_MarginTest_start_tenthdBm = read_ini("OTHERS", "MarginTest_start_tenthdBm", 0, 300, 100);
			g_MarginTest_step_tenthdBm = read_ini("OTHERS", "MarginTest_step_tenthdBm", 0, 30, 10);

			g_enable_direction_test = read_ini("OTHERS", "enable_direction_test", 0, 1, 0);
			g_enable_bps_change = read_ini("OTHERS", "enable_bps_change", 0, 1, 0);
			g_no_delete_csv_file = read_ini("OTHERS", "no_delete_csv_file", 0, 1, 0);

			//csv file path
			String csvFileName = System.AppDomain.CurrentDomain.BaseDirectory + Path.GetFileNameWithoutExtension(exeName) + ".csv";
			// The CSV file is appended to when no_delete_csv_file is 1 and truncated otherwise;
			// like the log it uses Shift-JIS, AutoFlush and a synchronized wrapper.
			StreamWriter cswr = new StreamWriter(csvFileName, g_no_delete_csv_file == 1 ? true : false, Encoding.GetEncoding("shift_jis"));
			cswr.AutoFlush = true;
			g_stream_csv_sync = TextWriter.Synchronized(cswr);

			// Standard3のように機器自体が３００ｍｗである可能性の無い機種の場合にはg_enable_bps_change=0で古いiniファイルを更新していない場合には設定しない
			if (g_enable_bps_change == 1)
			{
				OthersPanel_btnBpsChange.Visible = true;
			}

			// X, Y, S and T index the 21-entry quarter-second lists built below. Z counts quarter
			// seconds, but its list has one entry per whole second, so Z is divided by 4 when
			// selected.
			g_X_param = read_ini("OTHERS", "X_param", 0, 20, 2);
			g_Y_param = read_ini("OTHERS", "Y_param", 0, 20, 3);
			g_Z_param = read_ini("OTHERS", "Z_param", 0, 60*4, 12);
			g_S_param = read_ini("OTHERS", "S_param", 0, 20, 1);
			g_T_param = read_ini("OTHERS", "T_param", 0, 20, 2);

			// 方向確認は無効
			if (g_enable_direction_test == 0)
			{
				SetPanel_btnDir.Visible = false;
				SetPanel_RadioDirection.Visible = false;
			}

			g_ReadCntHistory_Text = UserMemory.Text;

			// All six password boxes get the dashless string before the empty-to-"0" substitution,
			// so an empty setting leaves them blank.
			EpcPanel_TextPass.Text = pass_str;
			UserPanel_TextPass.Text = pass_str;
			SetPanel_TextPass.Text = pass_str;
			PassPanel_TextPass.Text = pass_str;
			LockPanel_TextPass.Text = pass_str;
			KillPanel_TextPass.Text = pass_str;

			if (pass_str == "")
				pass_str = "0";

			// Example: "1234ABCD" parses to 0x1234ABCD; an empty setting parses "0" and also
			// yields 0.
			uint.TryParse(pass_str, System.Globalization.NumberStyles.AllowHexSpecifier, null, out g_access_password);	// 16進8桁でなければ 0

			// The kill password is taken as text from its box, not from the ini, and is not parsed
			// here.
			g_kill_password = KillPanel_TextKill.Text;

			SetPanel_TextIpAddress.Text = g_ip_address;
			if (g_ant1_use == 1) SetPanel_chkAnt1.Checked = true;
			if (g_ant2_use == 1) SetPanel_chkAnt2.Checked = true;
			if (g_ant3_use == 1) SetPanel_chkAnt3.Checked = true;
			if (g_ant4_use == 1) SetPanel_chkAnt4.Checked = true;
			if (g_ant5_use == 1) SetPanel_chkAnt5.Checked = true;
			if (g_ant6_use == 1) SetPanel_chkAnt6.Checked = true;

			// The box shows g_dwelltime after the separate-dwell override, so in that mode it
			// displays 300 while disabled.
			OthersPanel_TextDwel.Text = g_dwelltime.ToString();
			OthersPanel_TextPopu.Text = g_tag_population.ToString();
			OthersPanel_TextSens.Text = g_filter_rssi.ToString();

			OthersPanel_chk_listview_per_ant.Checked = (g_listview_per_ant==1) ? true : false;
			
			// change_max_port_num runs after the antenna checkboxes are ticked from the ini so it
			// can untick ports beyond g_max_port_num; the next two calls clamp the channel and
			// power indices before their lists are selected.
			change_max_port_num();
			change_specified_mode();
			change_min_max_powerlevel();

			SetPanel_cmbSuppress.Items.Add("無効(Session0)");
			SetPanel_cmbSuppress.Items.Add("有効(Session1)");
			SetPanel_cmbSuppress.Items.Add("有効(Session2)");
			SetPanel_cmbSuppress.Items.Add("有効(TagFocus)");
			// The index follows g_session directly: 0 to 3 select Session0, Session1, Session2 and
			// TagFocus.
			SetPanel_cmbSuppress.SelectedIndex = g_session;

			// With auto-restart on, every timed entry gets a " *" marker and a tooltip explains
			// it; the first, disabled entry never gets the marker.
			String stop_timer_restart_str = g_stop_timer_restart == 1 ? " *" : ""; 
			SetPanel_cmbReadSec.Items.Add("無効");
			SetPanel_cmbReadSec.Items.Add("1秒" + stop_timer_restart_str);
			SetPanel_cmbReadSec.Items.Add("5秒" + stop_timer_restart_str);
			SetPanel_cmbReadSec.Items.Add("10秒" + stop_timer_restart_str);
			SetPanel_cmbReadSec.Items.Add("20秒" + stop_timer_restart_str);
			SetPanel_cmbReadSec.Items.Add("30秒" + stop_timer_restart_str);
			SetPanel_cmbReadSec.Items.Add("60秒" + stop_timer_restart_str);
			if (g_stop_timer_restart == 1)
			{
				toolTip1.SetToolTip(SetPanel_cmbReadSec, "* が付いている場合は自動終了後、オートリスタートが始まります。");
			}

			// The cycle entries, like the read-seconds entries, stand for 0, 1, 5, 10, 20, 30 and
			// 60 in that order. The if-chains below map the ini value to an index and fall back to
			// 0 for any other number, so max_read_counter 15 selects the disabled entry.
			SetPanel_cmbCycle.Items.Add("無効");
			SetPanel_cmbCycle.Items.Add("1回");
			SetPanel_cmbCycle.Items.Add("5回");
			SetPanel_cmbCycle.Items.Add("10回");
			SetPanel_cmbCycle.Items.Add("20回");
			SetPanel_cmbCycle.Items.Add("30回");			
			SetPanel_cmbCycle.Items.Add("60回");

			SetPanel_cmbUsr.Items.Add("ﾕｰｻﾞﾒﾓﾘ 無効");
			SetPanel_cmbUsr.Items.Add("ﾕｰｻﾞﾒﾓﾘ 4ﾊﾞｲﾄ");
			SetPanel_cmbUsr.Items.Add("ﾕｰｻﾞﾒﾓﾘ 8ﾊﾞｲﾄ");
			SetPanel_cmbUsr.Items.Add("ﾕｰｻﾞﾒﾓﾘ 16ﾊﾞｲﾄ");
			SetPanel_cmbUsr.Items.Add("ﾕｰｻﾞﾒﾓﾘ 32ﾊﾞｲﾄ");
			SetPanel_cmbUsr.Items.Add("ﾕｰｻﾞﾒﾓﾘ 64ﾊﾞｲﾄ");
			// User-memory selection is left to SetPanel_cmbUsr_SelectedIndex, while the TID,
			// reserved and EPC lists switch inline.
			SetPanel_cmbUsr_SelectedIndex();

			SetPanel_cmbTid.Items.Add("TID 無効");
			SetPanel_cmbTid.Items.Add("TID 4ﾊﾞｲﾄ");
			SetPanel_cmbTid.Items.Add("TID 12ﾊﾞｲﾄ");
			// Each of these three switches knows only two sizes (TID 4/12, reserved 4/8, EPC
			// 4/16); any other value, including 0, selects index 0.
			switch (g_tid_bytes)
			{
				case  4: SetPanel_cmbTid.SelectedIndex = 1; break;
				case 12: SetPanel_cmbTid.SelectedIndex = 2; break;
				default: SetPanel_cmbTid.SelectedIndex = 0; break;
			}

			SetPanel_cmbRsv.Items.Add("ﾊﾟｽﾜｰﾄﾞ 無効");
			SetPanel_cmbRsv.Items.Add("ﾊﾟｽﾜｰﾄﾞ 4ﾊﾞｲﾄ");
			SetPanel_cmbRsv.Items.Add("ﾊﾟｽﾜｰﾄﾞ 8ﾊﾞｲﾄ");
			switch (g_rsv_bytes)
			{
				case 4: SetPanel_cmbRsv.SelectedIndex = 1; break;
				case 8: SetPanel_cmbRsv.SelectedIndex = 2; break;
				default: SetPanel_cmbRsv.SelectedIndex = 0; break;
			}

			SetPanel_cmbEpc.Items.Add("EPC 無効");
			SetPanel_cmbEpc.Items.Add("EPC 4ﾊﾞｲﾄ");
			SetPanel_cmbEpc.Items.Add("EPC 16ﾊﾞｲﾄ");
			switch (g_epc_bytes)
			{
				case 4: SetPanel_cmbEpc.SelectedIndex = 1; break;
				case 16: SetPanel_cmbEpc.SelectedIndex = 2; break;
				default: SetPanel_cmbEpc.SelectedIndex = 0; break;
			}

			if (g_max_read_sec == 1) SetPanel_cmbReadSec.SelectedIndex = 1;
			else if (g_max_read_sec == 5) SetPanel_cmbReadSec.SelectedIndex = 2;
			else if (g_max_read_sec == 10) SetPanel_cmbReadSec.SelectedIndex = 3;
			else if (g_max_read_sec == 20) SetPanel_cmbReadSec.SelectedIndex = 4;
			else if (g_max_read_sec == 30) SetPanel_cmbReadSec.SelectedIndex = 5;
			else if (g_max_read_sec == 60) SetPanel_cmbReadSec.SelectedIndex = 6;
			else SetPanel_cmbReadSec.SelectedIndex = 0;

			SetPanel_cmbReadMode.Items.Add("ﾓｰﾄﾞ0(Slow)");
			SetPanel_cmbReadMode.Items.Add("ﾓｰﾄﾞ1(Miller4)");
			// Mode 0 selects the slow entry; every other value selects Miller4 at index 1.
			switch (g_modeindex)
			{
				case 0: SetPanel_cmbReadMode.SelectedIndex = 0; break;
				default: SetPanel_cmbReadMode.SelectedIndex = 1; break;
			}

			if (g_max_read_counter == 1) SetPanel_cmbCycle.SelectedIndex = 1;
			else if (g_max_read_counter == 5) SetPanel_cmbCycle.SelectedIndex = 2;
			else if (g_max_read_counter == 10) SetPanel_cmbCycle.SelectedIndex = 3;
			else if (g_max_read_counter == 20) SetPanel_cmbCycle.SelectedIndex = 4;
			else if (g_max_read_counter == 30) SetPanel_cmbCycle.SelectedIndex = 5;
			else if (g_max_read_counter == 60) SetPanel_cmbCycle.SelectedIndex = 6;
			else SetPanel_cmbCycle.SelectedIndex = 0;

			// Builds 21 entries of 0 to 20 ticks at 25 ms each. Example: i = 13 gives msec 325,
			// shown as "3.25秒(13目盛)"; i = 3 gives "0.75秒(3目盛)" because D2 pads the remainder. The
			// index equals the tick count, so the X, Y, S and T params select directly.
			for (i = 0; i <= 20; i += 1)
			{
				int msec = i * 25;
				DirPanel_cmbX.Items.Add((msec / 100).ToString() + "." + String.Format("{0:D2}", msec % 100) + "秒(" + i + "目盛)");
				DirPanel_cmbY.Items.Add((msec / 100).ToString() + "." + String.Format("{0:D2}", msec % 100) + "秒(" + i + "目盛)");
				DirPanel_cmbS.Items.Add((msec / 100).ToString() + "." + String.Format("{0:D2}", msec % 100) + "秒(" + i + "目盛)");
				DirPanel_cmbT.Items.Add((msec / 100).ToString() + "." + String.Format("{0:D2}", msec % 100) + "秒(" + i + "目盛)");
			}

			// i steps from 0 to 240 by 4, giving 61 entries "00秒" to "60秒", and the entry at index
			// n is n seconds.
			for (i = 0; i <= (60*4); i += 4)
			{
				DirPanel_cmbZ.Items.Add(String.Format("{0:D2}", i/4) + "秒");
			}
			
			DirPanel_cmbX.SelectedIndex = g_X_param;
			DirPanel_cmbY.SelectedIndex = g_Y_param;
			DirPanel_cmbS.SelectedIndex = g_S_param;
			DirPanel_cmbT.SelectedIndex = g_T_param;
			// Integer division drops the remainder, so Z_param 12 and 14 both select index 3,
			// "03秒".
			DirPanel_cmbZ.SelectedIndex = g_Z_param / 4;

			// Values outside 0 to 3 tick no radio button and call no enable helper.
			if (g_read_mode_0inv_1mem == 0)
			{
				SetPanel_RadioInv.Checked = true;
				SetPanel_RadioInv_enable();
			}
			else if (g_read_mode_0inv_1mem == 1)
			{
				SetPanel_RadioMem.Checked = true;
				SetPanel_RadioMem_enable();
			}
			else if (g_read_mode_0inv_1mem == 2)
			{
				SetPanel_RadioMargin.Checked = true;
				SetPanel_RadioMargin_enable();
			}
			else if (g_read_mode_0inv_1mem == 3)
			{
				SetPanel_RadioDirection.Checked = true;
				SetPanel_RadioDirection_enable();
			}

			//カスタムコマンドの初期設定値読込み
			CmdPanel_Box1.Text = ini["command", "cmd01"];
			CmdPanel_Box2.Text = ini["command", "cmd02"];
			CmdPanel_Box3.Text = ini["command", "cmd03"];
			CmdPanel_Box4.Text = ini["command", "cmd04"];
			CmdPanel_Box5.Text = ini["command", "cmd05"];
			CmdPanel_Box6.Text = ini["command", "cmd06"];
			CmdPanel_Box7.Text = ini["command", "cmd07"];
			CmdPanel_Box8.Text = ini["command", "cmd08"];
			CmdPanel_Box9.Text = ini["command", "cmd09"];

			LockPanel.Location = new Point(327, 200);
			LockPanel_cmbMB.SelectedIndex = 0;
			LockPanel_cmbAction.SelectedIndex = 0;

			// The lock image is read from the resource named Example.lock_verify.png embedded in
			// this assembly.
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			Bitmap image = new Bitmap(myAssembly.GetManifestResourceStream("Example.lock_verify.png"));
			LockPanel_pictureBox.Image = image;

			cmb_GPIO.SelectedIndex = g_gpio_polling;
			
			// All three workers are background threads, so they do not keep the process alive
			// after the form closes; they start before the reader connection attempt below.
			Thread UpdateListView = new Thread(new ThreadStart(UpdateListViewThread));
			UpdateListView.IsBackground = true;
			UpdateListView.Start();

			Thread gpioThread = new Thread(new ThreadStart(GpioThread));
			gpioThread.IsBackground = true;
			gpioThread.Start();

			Thread backColorThread = new Thread(new ThreadStart(UpdateBackColorThread));
			backColorThread.IsBackground = true;
			backColorThread.Start();

			change_sndButton_stopButton_status();

			g_cnt_per_sec_subCnt = new int[3];
			g_cnt_per_sec_subSpan = new int[3];

			// check_reader_status runs only after connect_reader succeeds; each failure shows a
			// warning naming the address from the text box.
			if (connect_reader() == false)
			{
				MessageBox.Show("警告：" + SetPanel_TextIpAddress.Text + "への接続確認に失敗しました。", "");
			
			}
			else
			{
				if (check_reader_status() == false)
					MessageBox.Show("警告：" + SetPanel_TextIpAddress.Text + "の情報取得に失敗しました。", "");
			}

			// LLRP client setup, trigger and GPI setup run whether or not the reader answered.
			LlrpClient.initLlrpClient();

			change_trigger();
			setGpiEnable();

		}

		/// <summary>
		/// Rewrites g_VERSION from dotted form into " ver.&lt;major&gt;
		/// &lt;a&gt;/&lt;b&gt;/&lt;c&gt;". Example: "105.1234.567" gives ver[0] "1.05", ver[1] "34"
		/// (the last two of four), ver[2] "0567", so the result is " ver.1.05 34/05/67". If the
		/// second and third parts do not end up with two and four characters, g_VERSION is left
		/// unchanged.
		/// </summary>
		private void change_g_VERSION_to_datetime()
		{
			String[] ver = g_VERSION.Split('.');

			// One to three digits become a two-decimal number: "105" gives "1.05", "42" gives
			// "0.42", "7" gives "0.07"; other lengths are kept as they are.
			if (ver[0].Length == 3) ver[0] = ver[0].Substring(0, 1) + "." + ver[0].Substring(1, 2);
			else if (ver[0].Length == 2) ver[0] = "0." + ver[0];
			else if (ver[0].Length == 1) ver[0] = "0.0" + ver[0];

			if (ver[1].Length == 4) ver[1] = ver[1].Substring(2, 2);
			if (ver[2].Length == 3) ver[2] = "0" + ver[2];

			if (ver[1].Length == 2 && ver[2].Length == 4)
				g_VERSION = " ver." + ver[0] + " " + ver[1] + "/" + ver[2].Substring(0, 2) + "/" + ver[2].Substring(2, 2);
		}

		/// <summary>
		/// Picks the channel list by the g_model_type prefix: "specified" gives 13 channels,
		/// "registered" 6 and anything else 4, each after an index-0 all-channels entry.
		/// g_channel_index is capped at the last channel so SelectedIndex is in range; e.g. 9 on
		/// the last branch becomes 4. The chosen mode label is stored and logged.
		/// </summary>
		private void change_specified_mode()
		{
			if (g_model_type.StartsWith("specified"))
			{
				g_model_type_mode = "（特定小電力無線局モード）";
				if (g_channel_index > 13) g_channel_index = 13;
				SetPanel_cmbChannel.Items.Clear();
				SetPanel_cmbChannel.Items.Add("全ﾁｬﾈﾙを使用(0)");
				SetPanel_cmbChannel.Items.Add("916.8MHz(ﾁｬﾈﾙ1)");
				SetPanel_cmbChannel.Items.Add("918.0MHz(ﾁｬﾈﾙ2)");
				SetPanel_cmbChannel.Items.Add("919.2MHz(ﾁｬﾈﾙ3)");
				SetPanel_cmbChannel.Items.Add("920.4MHz(ﾁｬﾈﾙ4)");
				SetPanel_cmbChannel.Items.Add("920.6MHz(ﾁｬﾈﾙ5)");
				SetPanel_cmbChannel.Items.Add("920.8MHz(ﾁｬﾈﾙ6)");
				SetPanel_cmbChannel.Items.Add("921.0MHz(ﾁｬﾈﾙ7)");
				SetPanel_cmbChannel.Items.Add("921.2MHz(ﾁｬﾈﾙ8)");
				SetPanel_cmbChannel.Items.Add("921.4MHz(ﾁｬﾈﾙ9)");
				SetPanel_cmbChannel.Items.Add("921.6MHz(ﾁｬﾈﾙ10)");
				SetPanel_cmbChannel.Items.Add("921.8MHz(ﾁｬﾈﾙ11)");
				SetPanel_cmbChannel.Items.Add("922.0MHz(ﾁｬﾈﾙ12)");
				SetPanel_cmbChannel.Items.Add("922.2MHz(ﾁｬﾈﾙ13)");
				SetPanel_cmbChannel.SelectedIndex = g_channel_index;
			}
			else if (g_model_type.StartsWith("registered"))
			{
				g_model_type_mode = "（登録局モード）";
				if (g_channel_index > 6) g_channel_index = 6;
				SetPanel_cmbChannel.Items.Clear();
				SetPanel_cmbChannel.Items.Add("全ﾁｬﾈﾙを使用(0)");
				SetPanel_cmbChannel.Items.Add("916.8MHz(ﾁｬﾈﾙ1)");
				SetPanel_cmbChannel.Items.Add("918.0MHz(ﾁｬﾈﾙ2)");
				SetPanel_cmbChannel.Items.Add("919.2MHz(ﾁｬﾈﾙ3)");
				SetPanel_cmbChannel.Items.Add("920.4MHz(ﾁｬﾈﾙ4)");
				SetPanel_cmbChannel.Items.Add("920.6MHz(ﾁｬﾈﾙ5)");
				SetPanel_cmbChannel.Items.Add("920.8MHz(ﾁｬﾈﾙ6)");
				SetPanel_cmbChannel.SelectedIndex = g_channel_index;
			}
			else
			{
				g_model_type_mode = "（免許局モード）";
				if (g_channel_index > 4) g_channel_index = 4;
				SetPanel_cmbChannel.Items.Clear();
				SetPanel_cmbChannel.Items.Add("全ﾁｬﾈﾙを使用(0)");
				SetPanel_cmbChannel.Items.Add("916.8MHz(ﾁｬﾈﾙ1)");
				SetPanel_cmbChannel.Items.Add("918.0MHz(ﾁｬﾈﾙ2)");
				SetPanel_cmbChannel.Items.Add("919.2MHz(ﾁｬﾈﾙ3)");
				SetPanel_cmbChannel.Items.Add("920.4MHz(ﾁｬﾈﾙ4)");
				SetPanel_cmbChannel.SelectedIndex = g_channel_index;
			}
			Log_WriteLine("change_specified_mode() g_model_type_mode=" + g_model_type_mode);
		}

		/// <summary>
		/// Enables the first g_max_port_num antenna checkboxes and disables and unchecks the rest;
		/// e.g. 3 ports leaves 1 to 3 enabled and clears 4 to 6. Enabled boxes keep their checks,
		/// and values outside 1 to 6 match no branch. In direction mode (read mode 3) all six are
		/// then disabled, with their checks kept.
		/// </summary>
		private void change_max_port_num()
		{
			Log_WriteLine("change_max_port_num() g_max_port_num=" + g_max_port_num);

			if (g_max_port_num == 1)
			{
				SetPanel_chkAnt6.Enabled = false;
				SetPanel_chkAnt5.Enabled = false;
				SetPanel_chkAnt4.Enabled = false;
				SetPanel_chkAnt3.Enabled = false;
				SetPanel_chkAnt2.Enabled = false;
				SetPanel_chkAnt1.Enabled = true;
				SetPanel_chkAnt6.Checked = false;
				SetPanel_chkAnt5.Checked = false;
				SetPanel_chkAnt4.Checked = false;
				SetPanel_chkAnt3.Checked = false;
				SetPanel_chkAnt2.Checked = false;
			}
			if (g_max_port_num == 2)
			{
				SetPanel_chkAnt6.Enabled = false;
				SetPanel_chkAnt5.Enabled = false;
				SetPanel_chkAnt4.Enabled = false;
				SetPanel_chkAnt3.Enabled = false;
				SetPanel_chkAnt2.Enabled = true;
				SetPanel_chkAnt1.Enabled = true;
				SetPanel_chkAnt6.Checked = false;
				SetPanel_chkAnt5.Checked = false;
				SetPanel_chkAnt4.Checked = false;
				SetPanel_chkAnt3.Checked = false;
			}
			if (g_max_port_num == 3)
			{
				SetPanel_chkAnt6.Enabled = false;
				SetPanel_chkAnt5.Enabled = false;
				SetPanel_chkAnt4.Enabled = false;
				SetPanel_chkAnt3.Enabled = true;
				SetPanel_chkAnt2.Enabled = true;
				SetPanel_chkAnt1.Enabled = true;
				SetPanel_chkAnt6.Checked = false;
				SetPanel_chkAnt5.Checked = false;
				SetPanel_chkAnt4.Checked = false;
			}
			if (g_max_port_num == 4)
			{
				SetPanel_chkAnt6.Enabled = false;
				SetPanel_chkAnt5.Enabled = false;
				SetPanel_chkAnt4.Enabled = true;
				SetPanel_chkAnt3.Enabled = true;
				SetPanel_chkAnt2.Enabled = true;
				SetPanel_chkAnt1.Enabled = true;
				SetPanel_chkAnt6.Checked = false;
				SetPanel_chkAnt5.Checked = false;
			}
			if (g_max_port_num == 5)
			{
				SetPanel_chkAnt6.Enabled = false;
				SetPanel_chkAnt5.Enabled = true;
				SetPanel_chkAnt4.Enabled = true;
				SetPanel_chkAnt3.Enabled = true;
				SetPanel_chkAnt2.Enabled = true;
				SetPanel_chkAnt1.Enabled = true;
				SetPanel_chkAnt6.Checked = false;
			}
			if (g_max_port_num == 6)
			{
				SetPanel_chkAnt6.Enabled = true;
				SetPanel_chkAnt5.Enabled = true;
				SetPanel_chkAnt4.Enabled = true;
				SetPanel_chkAnt3.Enabled = true;
				SetPanel_chkAnt2.Enabled = true;
				SetPanel_chkAnt1.Enabled = true;
			}

			// 方向確認モードではアンテナ選択不可
			if (g_read_mode_0inv_1mem == 3)
			{
				SetPanel_chkAnt6.Enabled = false;
				SetPanel_chkAnt5.Enabled = false;
				SetPanel_chkAnt4.Enabled = false;
				SetPanel_chkAnt3.Enabled = false;
				SetPanel_chkAnt2.Enabled = false;
				SetPanel_chkAnt1.Enabled = false;
			}
		}

		/// <summary>
		/// Clamps g_level_tenth_dbm into [min, max], then lists max down to min in steps of 5
		/// tenths. Example: max 300 and min 100 give 41 entries from "30.0 dBm" to "10.0 dBm";
		/// level 255 shows as "25.5 dBm" and selects (300 - 255) / 5 = 9. A level off the 5-step
		/// grid, such as 203, selects index 19, the 20.5 dBm entry.
		/// </summary>
		private void change_min_max_powerlevel()
		{
			Log_WriteLine("change_min_max_powerlevel() g_min_powerlevel=" + g_min_powerlevel + " g_max_powerlevel=" + g_max_powerlevel);

			if (g_level_tenth_dbm > g_max_powerlevel) g_level_tenth_dbm = g_max_powerlevel;
			if (g_level_tenth_dbm < g_min_powerlevel) g_level_tenth_dbm = g_min_powerlevel;

			SetPanel_cmbLevel.Items.Clear();
			for (int level = g_max_powerlevel; level >= g_min_powerlevel; level -= 5)
			{
				SetPanel_cmbLevel.Items.Add((level / 10).ToString() + "." + (level % 10).ToString() + " dBm");
			}
			SetPanel_cmbLevel.SelectedIndex = (g_max_powerlevel - g_level_tenth_dbm) / 5;

			change_MarginTest_settings();
		}

		/// <summary>
		/// Applies the same clamp and list to the margin-test start level. The step switch maps 3,
		/// 5, 10, 15 and 20 to indices 0 to 4; any other step is reset to 10 at index 2.
		/// </summary>
		private void change_MarginTest_settings()
		{
			if (g_MarginTest_start_tenthdBm > g_max_powerlevel) g_MarginTest_start_tenthdBm = g_max_powerlevel;
			if (g_MarginTest_start_tenthdBm < g_min_powerlevel) g_MarginTest_start_tenthdBm = g_min_powerlevel;

			OthersPanel_cmbMarginStart.Items.Clear();
			for (int level = g_max_powerlevel; level >= g_min_powerlevel; level -= 5)
			{
				OthersPanel_cmbMarginStart.Items.Add((level / 10).ToString() + "." + (level % 10).ToString() + " dBm");
			}
			OthersPanel_cmbMarginStart.SelectedIndex = (g_max_powerlevel - g_MarginTest_start_tenthdBm) / 5;

			switch (g_MarginTest_step_tenthdBm)
			{
				case 3: OthersPanel_cmbMarginStep.SelectedIndex = 0; break;
				case 5: OthersPanel_cmbMarginStep.SelectedIndex = 1; break;
				case 10: OthersPanel_cmbMarginStep.SelectedIndex = 2; break;
				case 15: OthersPanel_cmbMarginStep.SelectedIndex = 3; break;
				case 20: OthersPanel_cmbMarginStep.SelectedIndex = 4; break;
				default:
					OthersPanel_cmbMarginStep.SelectedIndex = 2;
					g_MarginTest_step_tenthdBm = 10;
					break;
			}
		}
	}
}
