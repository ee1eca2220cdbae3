/*
 * Holds the shared state of the Form1 window as static fields, together with a ListView subclass
 * that is always double-buffered and three plain record classes for tag data. Every field declared
 * for Form1 here is static, so one value is shared by all Form1 instances and by static methods,
 * and lasts for the life of the process. Field initializers run once when the type is initialized,
 * so the tag lists exist, empty, before any code touches them. Four separate lock objects are
 * declared, each for its own area. The record classes only store what is assigned to them, with no
 * checks.
 */
using System;




using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;

using MineZa;


namespace Example
{
	public partial class Form1 : System.Windows.Forms.Form
	{
        private static Int32 g_CONNECT_ERROR = 0;
        /// <summary>
        /// In a 32-bit process, reads and writes of a 64-bit field are not guaranteed to be atomic,
        /// so an Int64 value like this one needs a lock if more than one thread uses it.
        /// </summary>
        private static Int64 g_in_out_playing_TickCount = 0;
        private static Int32 g_demo_wav_play_flg = 0;
        // バージョン
        private static string g_VERSION = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        /// <summary>
        /// Public and initialized to an empty string rather than null, so string operations on it
        /// work before anything assigns it.
        /// </summary>
        public static string G_TESTID = "";
        /// <summary>
        /// A static reference is the only way static code can reach a form instance. It is null
        /// until assigned, and while it is set it keeps that form reachable.
        /// </summary>
        private static Form1 g_form1;   // CSV記録(static)からEPCﾛｸﾞ表示へ
        // デバッグ用
        public static int g_debug = 0;
        public static int g_gpio_polling = 0;   			// GPIO変化時、GetGPIのポーリング制御用
		public static int g_xml_debug_flg = 0;
        // ポート設定
        public static int g_ant1_use = 0;
        public static int g_ant2_use = 0;
        public static int g_ant3_use = 0;
        public static int g_ant4_use = 0;
        public static int g_ant5_use = 0;
        public static int g_ant6_use = 0;
        // モードタイプ設定
        public static string g_model_name = "RFIDリーダ";
        /// <summary>
        /// The type string and the title-bar text are two separate fields with nothing linking
        /// them, so changing one leaves the other as it was.
        /// </summary>
        private static string g_model_type = "specified_low_power_radio_station";  // 特定小電力
        private static string g_model_type_mode = "（特定小電力モード）";  // タイトルバーにmodeを表示
        // 出力設定 
		private	static	int		g_max_powerlevel		= 300;	// 30.0[dBm]
		private	static	int		g_min_powerlevel		= 40;	// 4.0[dBm] 
		/// <summary>
		/// Starts at 0, which is below the g_min_powerlevel value of 40, so a value read before
		/// assignment is not within the two limits.
		/// </summary>
		private	static	int		g_level_tenth_dbm		= 0;	// 1/10dBm step 
        /// <summary>
        /// Matches the six g_antN_use switches and the six g_dwelltimeN values declared here.
        /// Changing the port count means adding or removing those fields at the same time.
        /// </summary>
        public static int g_max_port_num = 6;
        // パラメータ設定
		private static int g_channel_index					= 0;	// channel_index from 0 to 15
        private static int g_session = 0;
        private static int g_modeindex = 0;
        private static int g_tag_population = 0;
        private static int g_ms_loop_cycle = 243;
        private static int g_total_sec_host                 = 0;
        private static Int64 g_50sec_cnt_starttime          = 0;
        private static int g_total_cnt = 0;
        public static int g_filter_rssi = 0;
        private static int g_sleep_rate = 0;
        private static int g_dwelltime = 0;
        private static int g_dwelltime_separate_flg = 0;
        private static int g_dwelltime1 = 0;
        private static int g_dwelltime2 = 0;
        private static int g_dwelltime3 = 0;
        private static int g_dwelltime4 = 0;
        private static int g_dwelltime5 = 0;
        private static int g_dwelltime6 = 0;
		/// <summary>
		/// The second filter set has only a flag and a string. Its memory bank and start bit are
		/// not held apart from the first set's.
		/// </summary>
		private static	int		    g_epc_filter_flg 		= 0;
		private static	int		    g_epc_filter_memorybank = 0;		//	'0':RFU 	'1':EPC 	'2':TID 	'3':USER 
		private static	int		    g_epc_filter_start_bit	= 0;
		private static	string		g_epc_filter_string		= "";
		private static	int		    g_epc_filter_flg2 		= 0;
		private static	string		g_epc_filter_string2	= "";
        // 本体ビルトインのIPアドレス
        private static string g_ip_address = "";
        public static string g_ip_address_llrp_connected = "";
        // 制約条件（読取総数、読取時間）
        private static int g_max_read_sec                   = 0;    // 何秒間読み取りを行うか？
        private static int g_max_read_counter               = 0;    // 最大読取数 

        // EPC容易表示設定
        private static int g_easy_level                     = 0;
        // usr,tid,rsv,epsのバイトサイズ
        private static int g_usr_bytes                      = 4;
        private static int g_tid_bytes                      = 4;
        private static int g_rsv_bytes                      = 4;
        private static int g_epc_bytes                      = 4;

        private static string g_app_title                   = "";
        // タグリストのバッファ
        public static List<SENSOR_TAGLIST> sensor_taglist = new List<SENSOR_TAGLIST>();
        /// <summary>
        /// List&lt;T&gt; does not support being modified by several threads at once. Any thread
        /// that adds to or removes from these shared lists while another reads them needs to hold a
        /// common lock.
        /// </summary>
        public static List<TAGLIST> taglist = new List<TAGLIST>();
        /// <summary>
        /// A separate counter is not tied to taglist.Count, so it stays correct only if every
        /// change to the list also updates it.
        /// </summary>
        public static int g_taglist_Count = 0;
        private static List<LISTVIEW1_BUF>  listView1_buf   = new List<LISTVIEW1_BUF>();
        /// <summary>
        /// Like g_taglist_Count, this count is kept apart from listView1_buf.Count and can drift
        /// from it if the two are not updated together.
        /// </summary>
        private static int                  g_listView1_buf_Count = 0;

        private static int g_update_thread_exit_flg         = 0;
        public static int g_readstatus                      = 0;
        /// <summary>
        /// lock works on object identity. If this field were reassigned while a thread holds the
        /// lock, a second thread would lock the new object and both would run at once.
        /// </summary>
        private static object g_lockObject                  = new object();

        public static int g_access_1success_flg             = 0;
        public static string g_accessData                   = "";
        // 現在選択されている選択行
        private static int g_listView1_selected_item_ID     = 0;
        // クリップボードコピー用データ
        private static string g_clipboardText               = "";

        // 読取（同期／MEMORY TRANSFER）制御（1：MEMORY TRANSFER 0：通常モード）
        private static int g_read_mode_0inv_1mem            = 0;
        private static int g_UpdateListView_loop_cnt        = 0;

        /// <summary>
        /// In C#'s default unchecked context, incrementing a uint past uint.MaxValue wraps it to 0
        /// instead of throwing.
        /// </summary>
        private static uint g_update_listview1_BackColor_cnt = 0;  // 排他処理不要 
		public	static	 int    g_Access_0r1e2t3u4i			= 0;
        private static int g_listView1_expand_flg           = 0;
        private static string g_read_target_label           = "";
        
        /// <summary>
        /// The two passwords use different forms: this one is a uint that starts at 0, while the
        /// next is a string that starts empty.
        /// </summary>
        private static uint g_access_password = 0;
        private static string g_kill_password = "";

        private static int g_resetModule_exec_flg           = 0;
        private static int g_lastGetListCnt = 0;
        private static bool g_stopButton_stop_req_flg = false;

        private static string g_inventory_status_message    = "";
        private static string g_inventory_readtime_sec      = "";
        /// <summary>
        /// These are two independent booleans rather than one choice, so nothing in these
        /// declarations stops both from being true at once.
        /// </summary>
        private static bool g_UseSerial_flg                 = false;// 通信設定画面のシリアル通信オプションを選択しているなら true
        private static bool g_UseLlrp_flg                   = false;// "LLRPインターフェース" を選択しているなら true

        private static string g_write_Epc_2nd_word = "3000";

        // C#ライブラリ内の WaitOneInvOperationEnd_HttpGet() のロック
        private static object g_http_get_lockObject         = new object();

        // Copy_taglist_to_listView1_buf()系のロック
        private static object g_copy_taglist_lockObject     = new object();

        private static int g_stop_timer_restart             = 0;
        private static bool g_stopped_by_timer_flg          = false;
        private static int g_psave_timer                    = 0;
        /// <summary>
        /// Another 64-bit shared value, covered by the same atomicity rule as
        /// g_in_out_playing_TickCount.
        /// </summary>
        private static Int64 g_last_ping_success_msec       = 0;    // ping成功時のmsec
        private static int g_trigger                        = 0;
        private static int g_max_gpi_port_num               = -1;    // LLRPモジュールで未定義時

        // デモ環境用のセンシングタグ
        private static int g_sensor_tag_demo = 0;
        // アンテナごとのタグリスト表示
        private static int g_listview_per_ant = 0;
        // マージンテスト
        private static bool g_ReadPanel_Visible_flg = false;
        private static string g_ReadCntHistory_Text = "";
        private static string g_MarginTest_Text = "";
        /// <summary>
        /// The start value of 200 lies between g_min_powerlevel (40) and the power maximum of 300.
        /// Stepping up by g_MarginTest_step_tenthdBm (5) from 200 reaches 300 after (300 − 200) / 5
        /// = 20 steps.
        /// </summary>
        private static int g_MarginTest_start_tenthdBm = 200;
        private static int g_MarginTest_step_tenthdBm = 5;

        private static int g_readstatus_stopped_cnt = 0;
        // 指向性調整用コマンド
        private static int g_X_param = 0;
        private static int g_Y_param = 0;
        private static int g_Z_param = 0;
        private static int g_S_param = 0;
        private static int g_T_param = 0;
        // 指向性テストボタンの表示
        private static int g_enable_direction_test = 0;
        // BPS変更可能にする
        private static int g_enable_bps_change = 0;
        // csvファイルを削除しない
        private static int g_no_delete_csv_file = 0;

        // EPC書込用パラメータ
        private static bool g_contextMenu3_read_flg = false;
        private static bool g_contextMenu3_write_flg = false;
        private static string g_contextMenu3_read_EPC = "";
        private static string g_contextMenu3_write_EPC = "";
        // USER書込用パラメータ
        private static bool g_contextMenu4_read_flg = false;
        private static bool g_contextMenu4_write_flg = false;
        private static string g_contextMenu4_read_EPC = "";
        private static string g_contextMenu4_write_DATA = "";
        private static string g_contextMenu4_buf = "";
        private static bool g_ReadPanel_Continue_flg = false;
        // PASSWORD書込用パラメータ
        private static bool g_contextMenu5_read_flg = false;
        private static bool g_contextMenu5_write_flg = false;
        private static string g_contextMenu5_read_EPC = "";
        private static string g_contextMenu5_write_DATA = "";
        // LOCK書込用パラメータ
        private static bool g_contextMenu6_write_flg = false;
        private static string g_contextMenu6_read_EPC = "";
        /// <summary>
        /// Both start at -1 rather than 0, so an unset choice can be told apart from a zero value.
        /// </summary>
        private static int g_contextMenu6_write_Name = -1;
        private static int g_contextMenu6_write_Action = -1;
        // KILL書込用パラメータ
        private static bool g_contextMenu7_write_flg = false;
        private static string g_contextMenu7_read_EPC = "";
        // GetTickCount変換用
        private static object g_GetTickCount_lockObject = new object();
        /// <summary>
        /// Both start at 0. g_GetTickCount_lockObject, declared with them, is a different object
        /// from the other three locks, so holding it never blocks code that locks only on one of
        /// those.
        /// </summary>
        private static int g_GetTickCount_overflow_times = 0;
        private static int g_GetTickCount_lasttime = 0;



        private static string g_resetModule_ErrMsg = "";   // reset時のエラー情報
        // ダブルバッファリングを常に有効にした ListView
        class BufferedListView : ListView
        {
            /// <summary>
            /// DoubleBuffered is a protected Control property. Returning true makes the list paint
            /// into an off-screen buffer before showing it, which reduces flicker when rows change
            /// often.
            /// </summary>
            protected override bool DoubleBuffered
            {
                get { return true; }
                // The setter discards its value, so any attempt to turn buffering off has no
                // effect, and the getter keeps returning true.
                set { }
            }
        }

    }//class Form1

}//namespace Example

/// <summary>
/// A plain holder of one EPC string and four int readings. Its properties pass values straight
/// through, with no range checks or conversion.
/// </summary>
public class SENSOR_TAGLIST
{
    private string m_epc;
    private int m_temp;
    private int m_humid;
    private int m_pres;
    private int m_ill;
    /// <summary>
    /// Not initialized, so it is null until assigned. The int readings default to 0, which can't be
    /// told apart from a real reading of 0.
    /// </summary>
    public string Epc
    {
        get{return m_epc;}
        set{m_epc = value;}
    }
    public int temp
    {
        get {return m_temp;}
        set {m_temp = value;}
    }
    public int humid
    {
        get {return m_humid;}
        set {m_humid = value;}
    }
    public int pres
    {
        get { return m_pres; }
        set { m_pres = value; }
    }
    public int ill
    {
        get { return m_ill; }
        set { m_ill = value; }
    }
}

/// <summary>
/// A mutable per-tag record. Its strings start null and its ints start 0, and no property checks or
/// converts the value it receives.
/// </summary>
public class TAGLIST
{
    private string m_Epc;
    private string m_UserMemory;
    private string m_TID;
    private string m_APassword;
    private string m_KPassword;
    private string m_Comment;
    private string m_ArrayText;
    private string m_LastEvent;
    private int m_MaxCnt;
    private int m_Cnt;
    private int m_Rssi;
    private int m_Phase;
    private int m_Seen;
    private int m_UnSeen;
    private int m_listViewID;
    private int m_RegFilter;
    private int m_Antenna;
    private int m_Channel;
    private int m_Status;
    private int m_StatusKeepCnt;
    private int[] m_Array;
    public string Epc
    {
        get { return m_Epc; }
        set { m_Epc = value; }
    }
    public string UserMemory
    {
        get { return m_UserMemory; }
        set { m_UserMemory = value; }
    }
    public string TID
    {
        get { return m_TID; }
        set { m_TID = value; }
    }
    public string APassword
    {
        get { return m_APassword; }
        set { m_APassword = value; }
    }
    public string KPassword
    {
        get { return m_KPassword; }
        set { m_KPassword = value; }
    }
    public string Comment
    {
        get { return m_Comment; }
        set { m_Comment = value; }
    }
    public string ArrayText
    {
        get { return m_ArrayText; }
        set { m_ArrayText = value; }
    }
    public string LastEvent
    {
        get { return m_LastEvent; }
        set { m_LastEvent = value; }
    }
    public int MaxCnt
    {
        get { return m_MaxCnt; }
        set { m_MaxCnt = value; }
    }
    public int Cnt
    {
        get { return m_Cnt; }
        set { m_Cnt = value; }
    }
    public int Rssi
    {
        get { return m_Rssi; }
        set { m_Rssi = value; }
    }
    public int Phase
    {
        get { return m_Phase; }
        set { m_Phase = value; }
    }
    public int Seen
    {
        get { return m_Seen; }
        set { m_Seen = value; }
    }
    public int UnSeen
    {
        get { return m_UnSeen; }
        set { m_UnSeen = value; }
    }
    public int listViewID
    {
        get { return m_listViewID; }
        set { m_listViewID = value; }
    }
    public int RegFilter
    {
        get { return m_RegFilter; }
        set { m_RegFilter = value; }
    }
    public int Antenna
    {
        get { return m_Antenna; }
        set { m_Antenna = value; }
    }
    public int Channel
    {
        get { return m_Channel; }
        set { m_Channel = value; }
    }
    public int Status
    {
        get { return m_Status; }
        set { m_Status = value; }
    }
    public int StatusKeepCnt
    {
        get { return m_StatusKeepCnt; }
        set { m_StatusKeepCnt = value; }
    }
    /// <summary>
    /// Returns the stored array reference itself, so a caller that changes elements of the returned
    /// array changes this record's data. It is null until an array is assigned.
    /// </summary>
    public int[] Array
    {
        get { return m_Array; }
        set { m_Array = value; }
    }
}

/// <summary>
/// A record in which nearly every value, counts and RSSI included, is kept as text. UnSeen is its
/// only int.
/// </summary>
public class LISTVIEW1_BUF
{
    private string m_No;
    private string m_EPC;
    private string m_ReadCnt;
    private string m_ReadCntBar;
    private string m_rssi;
    private string m_rssiBar;
    private string m_Comment;
    private string m_UserMemory;
    private string m_TID;
    private string m_APassword;
    private string m_KPassword;
    private string m_Antenna;
    private string m_Channel;
    private string m_LastEvent;
    private int m_UnSeen;
    public string No
    {
        get { return m_No; }
        set { m_No = value; }
    }
    public string EPC
    {
        get { return m_EPC; }
        set { m_EPC = value; }
    }
    public string ReadCnt
    {
        get { return m_ReadCnt; }
        set { m_ReadCnt = value; }
    }
    public string ReadCntBar
    {
        get { return m_ReadCntBar; }
        set { m_ReadCntBar = value; }
    }
    public string rssi
    {
        get { return m_rssi; }
        set { m_rssi = value; }
    }
    public string rssiBar
    {
        get { return m_rssiBar; }
        set { m_rssiBar = value; }
    }
    public string Comment
    {
        get { return m_Comment; }
        set { m_Comment = value; }
    }
    public string UserMemory
    {
        get { return m_UserMemory; }
        set { m_UserMemory = value; }
    }
    public string TID
    {
        get { return m_TID; }
        set { m_TID = value; }
    }
    public string APassword
    {
        get { return m_APassword; }
        set { m_APassword = value; }
    }
    public string KPassword
    {
        get { return m_KPassword; }
        set { m_KPassword = value; }
    }
    /// <summary>
    /// Antenna and Channel are strings here but ints in TAGLIST, so any numeric comparison on this
    /// record needs parsing first.
    /// </summary>
    public string Antenna
    {
        get { return m_Antenna; }
        set { m_Antenna = value; }
    }
    public string Channel
    {
        get { return m_Channel; }
        set { m_Channel = value; }
    }
    public string LastEvent
    {
        get { return m_LastEvent; }
        set { m_LastEvent = value; }
    }
    /// <summary>
    /// The only numeric member of the record, so it can be compared directly without parsing.
    /// </summary>
    public int UnSeen
    {
        get { return m_UnSeen; }
        set { m_UnSeen = value; }
    }
}
