/*
 * Sends commands to an RF module over a serial link, and fills HTTP status pages from its
 * settings; all of this lives in one partial class whose instance fields are shared by every part.
 * Each command is an 8-byte template row in BytesSend, picked by an enm value. The OEM helpers
 * write parameter bytes into a row and call BytesSendRecv, then read the reply from BytesRecv or
 * g_SETW_OEM_READ_result. Log lines go out as UDP syslog datagrams on Linux, or to a text writer
 * on Windows. URL parameters are parsed into the g_NewSeting name/value slots and echoed back by
 * make_json_data, and the status pages turn getconfig JSON into aligned preformatted text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MineZa
{
    public partial class RsClass
    {
        /// <summary>
        /// Command identifiers. Each value, cast to int, is used as the row index into BytesSend,
        /// so a value must keep matching the position of its template row in that table.
        /// </summary>
        public enum enm : uint
        {
            GET_MACVERSION = 0x0,
            SET_IMPINJEXTENSIONS = 0x1,
            SET_CURRENTSINGULATION_1ALG = 0x2,
            SET_CURRENTSINGULATION_2BANK = 0x3,
            SET_CURRENTSINGULATION_3QVALUE = 0x4,
            SET_CURRENTSINGULATION_4RETRY = 0x5,
            SET_CURRENTSINGULATION_5TOGGLE = 0x6,
            SET_QUERYTAGGROUP = 0x7,
            SET_WRITEREGISTER_CH_SELECTOR = 0x8,
            GET_READREGISTER_CH_ENABLE = 0x9,
            SET_READREGISTER_CH_ENABLE = 0xa,
            SET_ANTENNAPORT_SELECTOR = 0xb,
            GET_ANTENNAPORT_STATUS = 0xc,
            GET_ANTENNAPORT_PHYPORT = 0xd,
            GET_ANTENNAPORT_DWELLTIME = 0xe,
            GET_ANTENNAPORT_POWER = 0xf,
            SET_ANTENNAPORT_STATUS = 0x10,
            SET_ANTENNAPORT_PHYPORT = 0x11,
            SET_ANTENNAPORT_DWELLTIME = 0x12,
            SET_ANTENNAPORT_POWER = 0x13,
            SET_TAGSELECT_SELECTOR = 0x14,
            SET_TAGSELECT_STATUS = 0x15,
            SET_TAGSELECT_MEMORYBANK = 0x16,
            SET_TAGSELECT_STARTBIT = 0x17,
            SET_TAGSELECT_MASKLENBIT = 0x18,
            SET_TAGSELECT_MASKDATA = 0x19,
            SET_INVENTORY_CONFIG = 0x1A,
            SET_INVENTORY_EPC_MATCH_CONFIG = 0x1B,
            SETW_INVENTORY_EXEC = 0x1C,
            RECV_INVENTORY_RESPONSE = 0x1D,
            RECV_CMD_BEGIN = 0x1E,
            RECV_CMD_END = 0x1F,
            RECV_ACCESS_RESPONSE = 0x20,
            SET_ACCESS_MEMORYBANK = 0x21,
            SET_ACCESS_START_WORD = 0x22,
            SET_ACCESS_RWLEN_WORD = 0x23,
            SET_ACCESS_LOCK = 0x24,
            SET_ACCESS_PASSWORD = 0x25,
            SET_KILL_PASSWORD = 0x26,
            SET_WRITEDATA_SELECTOR = 0x27,
            SET_WRITEDATA = 0x28,
            SET_GPIO_CFG = 0x29,
            SET_GPIO_OUTMSK = 0x2a,
            SET_GPIO_OUTVAL = 0x2b,
            SET_GPIO_INMSK = 0x2c,
            SETW_GPIO_CFG_EXEC = 0x2d,
            SETW_GPIO_OUT_EXEC = 0x2e,
            SET_ANY_COMMAND = 0x2f,
            GET_ANY_COMMAND = 0x30,
            SET_PROFILE_SELECTOR = 0x31,
            SETW_PROFILE_UPDATE = 0x32,
            GET_ACTIVE_PROFILE = 0x33,
            GET_TAGSELECT_SELECTOR = 0x34,
            GET_TAGSELECT_STATUS = 0x35,
            GET_TAGSELECT_MEMORYBANK = 0x36,
            GET_TAGSELECT_STARTBIT = 0x37,
            GET_TAGSELECT_MASKLENBIT = 0x38,
            GET_TAGSELECT_MASKDATA = 0x39,
            GET_SOFTRESET_UART = 0x3a,
            /// <summary>
            /// This name and SET_READWRITE_CH_SELECTOR1 on the next line both equal 0x3b, so they
            /// select the same BytesSend row and the same bytes.
            /// </summary>
            GET_SOFTRESET_UART_RESPONSE = 0x3b,
            SET_READWRITE_CH_SELECTOR1 = 0x3b,
            SETW_GPIO_IN_EXEC = 0x3c,
            GET_TEMP_SENSOR = 0x3d,
            SET_OEM_ADDRESS = 0x3e,
            SET_OEM_DATA = 0x3f,
            SETW_OEM_WRITE = 0x40,
            SETW_OEM_READ = 0x41,
            GET_OEM_ADDRESS = 0x42,
            GET_CURRENTSINGULATION_5TOGGLE = 0x43,
            GET_QUERYTAGGROUP = 0x44,
            GET_IMPINJEXTENSIONS = 0x45,
            GET_CURRENTSINGULATION_3QVALUE = 0x46,
            GET_CURRENT_PROFILE = 0x47,
            GET_WRITEREGISTER_CH_SELECTOR = 0x48,
            GET_ANTENNAPORT_SELECTOR = 0x49,
        }

        /// <summary>
        /// Version string read from the executing assembly's metadata when the object is created.
        /// </summary>
        public string g_VERSION = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        /// <summary>
        /// Log target on Windows. Log_WriteLine writes only while this is non-null, so Windows
        /// logging stays silent until a writer is assigned.
        /// </summary>
        System.IO.TextWriter g_stream_syslog_sync = null;

        private bool g_LOG_DEBUG = false;
        private bool g_LOG_INFO = false;

        public bool g_Windows_flg = false;
        /// <summary>
        /// Also chooses the syslog timestamp. When false, Syslog_Send sends the fixed text "Jan 1
        /// 01:01:01" instead of the current time.
        /// </summary>
        private bool g_serial_close_enable = false;
        /// <summary>
        /// On Linux, everything after the first 8 characters becomes the syslog tag; for example
        /// "/dev/ttyUSB0" gives "tty USB0".
        /// </summary>
        public string g_serial_device = "";
        public string g_serial_device_connected = "";
        /// <summary>
        /// -2 suppresses all logging. Otherwise the leveled Log_WriteLine prints only messages
        /// whose level is at most this value.
        /// </summary>
        public int g_debug = 0;
        public int g_bps = 115200;
        public int g_tickcount = 0;
        /// <summary>
        /// A value of 1 puts a full "yy/MM/dd HH:mm:ss.fff" prefix on log lines; any other value
        /// gives only the milliseconds.
        /// </summary>
        private int g_syslog_timestamp = 0;
        public string g_model_name = "";
        public string g_model_type = "";
        public int g_max_port_num = 0;
        public int g_min_powerlevel = 0;
        public int g_max_powerlevel = 0;
        public bool g_pa_transmit_flg = false;
        public bool g_tag_read_flg = false;
        /// <summary>
        /// Syslog destination. Datagrams always go to UDP port 514 at this address, which is
        /// loopback unless it is changed.
        /// </summary>
        private string g_syslog_srv_ip = "127.0.0.1";
        private int g_OLD_6PORT_FLG = 0;
        private int g_GPO_RFnRST = 0;

        public bool g_InvAccess_reading_flg = false;
        long g_InvAccess_reading_starttime = 0;
        long g_InvAccess_reading_endtime = 0;
        long g_InvAccess_reading_trigger_stoptime = 0;
        int g_InvAccess_reading_type = READING_TYPE_INV;
        uint g_InvAccess_readcycle_cnt = 0;
        int g_InvAccess_stop_ack_flg = 0;
        bool g_InvAccess_start1time_flg = false;
        uint g_InvAccess_start1time_start_cnt = 0;
        uint g_InvAccess_error_cnt = 0;
        string g_InvAccess_last_error_code = "0";
        bool g_InvAccess_skip_set_flg = false;
        public int g_InvAccess_stop_reason_0n1t2c = 0;
        public bool g_Thread_exit_flg = false;

        int g_antbank_0to11 = -1;
        int g_antenna_bank_gpio_status_cache = -1;

        public int g_TagList_first = 0;
        public int g_TagList_last = 0;
        public int g_TagList_access = 0;
        public List<TAGLIST> g_TagList = new List<TAGLIST>();

        SETTING g_NowSetting = new SETTING();

        public string g_invalid_p_name = "";

        DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        int g_antennaport_selector_cache = -1;

        public string g_http_recv_url = "";

        StringBuilder g_http_send_sb = new StringBuilder(1000);
        StringBuilder g_serial_recv_sb = new StringBuilder(1000);
        /// <summary>
        /// Shared builder reused by make_json_data; it is accessed only under
        /// g_make_json_data_lockObject.
        /// </summary>
        StringBuilder g_make_json_sb = new StringBuilder(1000);

        System.IO.Ports.SerialPort port = null;
        int g_buf_stt = 0;
        int MAX_BUF_LEN = 100000;
        Byte[] buf = new Byte[100000];
        int g_buf_end = 0;

        bool g_AddTagList_cancel_flg = false;

        /// <summary>
        /// One UdpClient is reused for every syslog datagram instead of creating one per message.
        /// </summary>
        System.Net.Sockets.UdpClient g_udp_cli = new System.Net.Sockets.UdpClient();
        object g_ProcessHttpApi_lockObject = new object();
        public object g_BytesSendRecv_lockObject = new object();
        /// <summary>
        /// Serializes make_json_data, because concurrent callers would otherwise clear and append
        /// to the same g_make_json_sb.
        /// </summary>
        public object g_make_json_data_lockObject = new object();
        public object g_load_default_setting_lockObject = new object();
        public object g_getmodule_lockObject = new object();
        public object g_GetTickCount_lockObject = new object();
        int g_InitHttpApi_PHASE_flg = 0;
        /// <summary>
        /// Reply bytes of the last exchange. GetOEMAddressDummy reads a little-endian 16-bit word
        /// from [0] (low) and [1] (high).
        /// </summary>
        Byte[] BytesRecv = new Byte[4];
        int g_BytesSend_num = 0;

        System.Threading.Thread g_exec_inventory_thread = null;
        System.Threading.Thread g_get_gpi_pi_thread = null;
        int g_SETW_GPIO_IN_EXEC_result = 0;
        /// <summary>
        /// Result of an OEM read, with -1 meaning no value. GetOEMData resets it to -1 before each
        /// read and returns whatever it holds afterwards.
        /// </summary>
        int g_SETW_OEM_READ_result = -1;

        int g_GetTickCount_overflow_times = 0;
        int g_GetTickCount_OFFSET_FOR_TEST = 0;
        int g_GetTickCount_lasttime = 0;

        long g_get_temp_sensor_lasttime = 0;
        long g_get_gpi_lasttime = 0;
        public int g_cpu_temperature = -99;
        public int g_rf_temperature = -99;
        /// <summary>
        /// When 1, the module is driven directly over serial; the status page builders then skip
        /// every getconfig query and show a notice instead.
        /// </summary>
        public int g_serial_enable = 1;

        long g_gpi1_tick = 0;
        long g_gpi2_tick = 0;
        int g_gpi1_now = 0;
        int g_gpi2_now = 0;

        public int g_GPI_KEEP_MSEC = 0;
        bool g_CheckSettingInconsistency_flg = false;

        public bool g_InitHttpApi_success_flg = false;

        int[] g_gpi_hystr = { -1, -1, -1, -1, -1, -1, -1 };
        int[] g_gpi_hystr_BAK = { -1, -1, -1, -1, -1, -1, -1 };

        /// <summary>
        /// Address written by SetOEMAddressDummy and expected back by GetOEMAddressDummy. The pair
        /// checks that the link round-trips a value.
        /// </summary>
        int g_dummy_address = 0;
        public int g_set_counter = 0;
        bool g_load_default_setting_exec_flg = false;
        int g_MACERROR_NUM = 0;
        bool g_AddTag = false;

        bool g_auto_dwelltime_calc_flg = false;

        StringBuilder sb = new StringBuilder();

        int Rssi = 0; 
        int Phase = 0;
        int AntId = 0; 
        int ChanId = 0;
        Int16 EpcWordLen = 0;
        string EpcStr = "ERR";
        bool EpcStr_check_result = false;

        public string g_RsClass_ini = "";
        public string g_BaseDir = System.AppDomain.CurrentDomain.BaseDirectory;

        string g_get_gpi_prev = "";

        /// <summary>
        /// CRC calculator set up with the CRC library's standard CRC-16/GENIBUS parameters.
        /// </summary>
        public CRC.Crc crc = new CRC.Crc(CRC.CrcStdParams.StandartParameters[CRC.CrcAlgorithms.Crc16Genibus]);


        /// <summary>
        /// Command templates, 8 bytes per row, indexed by (int)enm. The rows are mutable: the OEM
        /// methods overwrite bytes 4 to 6 in place. The written bytes stay in the row until the
        /// next write, so every later send of that command reuses them.
        /// </summary>
        byte[][] BytesSend = {
            new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 },
            new byte[] { 1, 0, 3, 2, 0, 0, 0, 0 },
            new byte[] { 1, 0, 1, 9,     0, 0, 0, 0 },
            new byte[] { 1, 0, 2, 9,     1, 0, 0, 0 },
            new byte[] { 1, 0, 3, 9,   244,  64, 0, 0 },
            new byte[] { 1, 0, 4, 9,     1, 0, 0, 0 },
            new byte[] { 1, 0, 5, 9,     1, 0, 0, 0 },
            new byte[] { 1, 0, 0, 9,   128, 0, 0, 0 },
            new byte[] { 1, 0, 1, 12, 0, 0, 0, 0 },
            new byte[] { 0, 0, 2, 12, 0, 0, 0, 0 },
            new byte[] { 1, 0, 2, 12, 0, 0, 0, 0 },
            new byte[] { 1, 0, 1, 7, 0, 0, 0, 0 },
            new byte[] { 0, 0, 2, 7, 0, 0, 0, 0 },
            new byte[] { 0, 0, 4, 7, 0, 0, 0, 0 },
            new byte[] { 0, 0, 5, 7, 0, 0, 0, 0 },
            new byte[] { 0, 0, 6, 7, 0, 0, 0, 0 },
            new byte[] { 1, 0, 2, 7, 0, 0, 0, 0 },
            new byte[] { 1, 0, 4, 7, 0, 0, 0, 0 },
            new byte[] { 1, 0, 5, 7, 0, 0, 0, 0 },
            new byte[] { 1, 0, 6, 7, 0, 0, 0, 0 },
            new byte[] { 1, 0, 0, 8, 0, 0, 0, 0 },
            new byte[] { 1, 0, 1, 8, 0, 0, 0, 0 },
            new byte[] { 1, 0, 2, 8, 3, 0, 0, 0 },
            new byte[] { 1, 0, 3, 8, 32, 0, 0, 0 },
            new byte[] { 1, 0, 4, 8, 16, 0, 0, 0 },
            new byte[] { 1, 0, 5, 8, 0, 0, 0, 0 },
            new byte[] { 1, 0, 1, 9, 0, 0, 0, 0 },
            new byte[] { 1, 0, 17, 9, 0, 0, 0, 0 },
            new byte[] { 1, 0, 0, 240, 15, 0, 0, 0 },
            new byte[] { 1, 18, 5, 0, 0, 7, 0, 0 },
            new byte[] { 1, 0, 0, 0, 0, 7, 0, 0 },
            new byte[] { 1, 0, 1, 0, 2, 0, 0, 0 },
            new byte[] { 1, 18, 6, 0, 0, 7, 0, 0 },
            new byte[] { 1, 0, 2, 10, 0, 0, 0, 0 },
            new byte[] { 1, 0, 3, 10, 0, 0, 0, 0 },
            new byte[] { 1, 0, 4, 10, 0, 0, 0, 0 },
            new byte[] { 1, 0, 5, 10, 0, 0, 0, 0 },
            new byte[] { 1, 0, 6, 10, 0, 0, 0, 0 },
            new byte[] { 1, 0, 7, 10, 0, 0, 0, 0 },
            new byte[] { 1, 0, 8, 10, 0, 0, 0, 0 },
            new byte[] { 1, 0, 9, 10, 0, 0, 0, 0 },
            new byte[] { 1, 0, 3, 6, 0, 0, 0, 0 },
            new byte[] { 1, 0, 1, 6, 0, 0, 0, 0 },
            new byte[] { 1, 0, 2, 6, 0, 0, 0, 0 },
            new byte[] { 1, 0, 0, 6, 0, 0, 0, 0 },
            new byte[] { 1, 0, 0, 240, 14, 0, 0, 0 },
            new byte[] { 1, 0, 0, 240, 13, 0, 0, 0 },
            new byte[] { 1, 0, 0, 0, 0, 0, 0, 0 },
            new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 },
            new byte[] { 1, 0, 96, 11, 1, 0, 0, 0 },
            new byte[] { 1, 0, 0, 240, 25, 0, 0, 0 },
            new byte[] { 0, 0, 95, 11, 0, 0, 0, 0 },
            new byte[] { 0, 0, 0, 8, 0, 0, 0, 0 },
            new byte[] { 0, 0, 1, 8, 0, 0, 0, 0 },
            new byte[] { 0, 0, 2, 8, 3, 0, 0, 0 },
            new byte[] { 0, 0, 3, 8, 32, 0, 0, 0 },
            new byte[] { 0, 0, 4, 8, 16, 0, 0, 0 },
            new byte[] { 0, 0, 5, 8, 0, 0, 0, 0 },
            new byte[] { 64, 2, 0, 0, 0, 0, 0, 0 },
            new byte[] { 64, 2, 191, 253, 191, 253, 191, 253 },
            new byte[] { 1, 0, 0, 240, 12, 0, 0, 0 },
            new byte[] { 0, 0, 6, 11, 0, 0, 0, 0 },
            new byte[] { 1, 0, 0, 5, 0, 0, 0, 0 },
            new byte[] { 1, 0, 1, 5, 0, 0, 0, 0 },
            new byte[] { 1, 0, 0, 240, 2, 0, 0, 0 },
            new byte[] { 1, 0, 0, 240, 3, 0, 0, 0 },
            new byte[] { 0, 0, 0, 5, 0, 0, 0, 0 },
            new byte[] { 0, 0, 5, 9, 0, 0, 0, 0 },
            new byte[] { 0, 0, 0, 9, 0, 0, 0, 0 },
            new byte[] { 0, 0, 3, 2, 0, 0, 0, 0 },
            new byte[] { 0, 0, 3, 9,   244,  64, 0, 0 },
            new byte[] { 0, 0, 96, 11, 0, 0, 0, 0 },
            new byte[] { 0, 0, 1, 12, 0, 0, 0, 0 },
            new byte[] { 0, 0, 1, 7, 0, 0, 0, 0 }
        };

        /// <summary>
        /// Does nothing; all state comes from the field initializers above.
        /// </summary>
        public RsClass()
        {

        }

        public void Log_WriteLine(string msg, string msg2)
        {
            // Silent mode. Nothing is formatted or sent.
            if (g_debug == -2)
            { //　何もログを吐き出さないモード
                return;
            }

            // Seven spaces stand in for an empty tag so the message column stays aligned with
            // tagged lines.
            if (msg2.Length == 0){
                msg2 = "       ";
            }

            string msg3;

            if (g_syslog_timestamp == 1)
            {
                // CRLF inside the message becomes a space so one call always produces a single log
                // line.
                msg3 = System.DateTime.Now.ToString("yy/MM/dd HH:mm:ss.fff ") + msg2 + " " + msg.Replace("\r\n", " ");
            }
            else
            {
                msg3 = System.DateTime.Now.ToString(".fff   ") + msg2 + " " + msg.Replace("\r\n", " ");
            }

            string num;
            if (g_Windows_flg == false)
            { // Linux時はsyslogに出力する
                // Devices with 8 or fewer characters get the tag "XXXX" so that Substring(8)
                // cannot go out of range.
                num = ((g_serial_device.Length >= 9) ? g_serial_device.Substring(8) : "XXXX");
                Syslog_Send(msg3, "tty " + num);

            }
            else
            {
                if(g_stream_syslog_sync != null)
                {
                    g_stream_syslog_sync.WriteLine(msg3);
                }
            }
        }

        /// <summary>
        /// Leveled variant of Log_WriteLine. For example, with g_debug = 1, a call with debug_flg =
        /// 2 is dropped and one with debug_flg = 0 or 1 is logged.
        /// </summary>
        public void Log_WriteLine(string msg, string msg2, int debug_flg)
        {
            if (g_debug == -2)
            { //　何もログを吐き出さないモード
                return;
            }

            // Higher levels are more verbose and are dropped when they exceed g_debug; the empty
            // branch is intended.
            if (debug_flg > g_debug)
            { // デバッグレベルより大きいログは出力しない。
            }
            else
            {
                Log_WriteLine(msg, msg2);
            }
        }

        /// <summary>
        /// Builds a BSD-style syslog datagram "&lt;PRI&gt;TIMESTAMP TAG MESSAGE" and sends it over
        /// UDP. The send is fire-and-forget: no reply is read.
        /// </summary>
        void Syslog_Send(string message, string title)
        {

            const int facility = 3; // システムデーモン
            const int severity = 5; // 通知、正常だが注意が必要な状態
            // PRI = facility * 8 + severity = 3 * 8 + 5 = 29, so every datagram starts with
            // "<29>".
            const int priority = facility * 8 + severity;
            string strFormat = "<{0}>{1} {2} {3}"; // priority,timestamp,hostname,messageの順番で連結
            string datagram;

            byte[] dgram;

            object[] objVals = new object[] { priority,
                                              g_serial_close_enable?
                                              System.DateTime.Now.ToString("MMM dd HH:mm:ss"):
                                              "Jan 1 01:01:01",
                                              title,
                                              message};

            datagram = String.Format(strFormat, objVals);
            // UTF-8 keeps the Japanese text in messages intact on the wire.
            dgram = System.Text.Encoding.UTF8.GetBytes(datagram);

            g_udp_cli.Send(dgram, dgram.Length, g_syslog_srv_ip, 514);

        }


        /// <summary>
        /// Builds a flat JSON object from alternating key and value arguments, followed by the
        /// stored URL parameters. For example, ("response","0") yields "{\r\n\"response\":\"0\""
        /// plus make_json_data_sub() plus "\r\n}". Keys and values are inserted without escaping.
        /// </summary>
        public String make_json_data(params String[] str)
        {

            // An empty list or an odd count, which would leave a key without a value, returns an
            // empty string instead of malformed JSON.
            if (str.Length == 0 || str.Length % 2 == 1)
            {
                return "";
            }

            lock (g_make_json_data_lockObject)
            {
                g_make_json_sb.Clear();

                g_make_json_sb.Append("{\r\n");

                for (int ci = 0; ci < str.Length; ci = ci + 2)
                {
                    if (ci == 0)
                    {
                        // The first pair gets no separator; each later pair is preceded by
                        // RsClass.COMMA.
                        g_make_json_sb.Append("\"").Append(str[ci]).Append("\":\"").Append(str[ci + 1]).Append("\"");
                    }
                    else
                    {
                        g_make_json_sb.Append(RsClass.COMMA).Append("\"").Append(str[ci]).Append("\":\"").Append(str[ci + 1]).Append("\"");
                    }
                }

                // URL parameters collected by get_param_from_url are appended after the caller's
                // pairs, so a response echoes the settings it received.
                g_make_json_sb.Append(make_json_data_sub()).Append("\r\n}");

                return g_make_json_sb.ToString();
            }
        }

        /// <summary>
        /// Concatenates every g_NewSeting slot whose name and value are both non-empty, each as
        /// ",\r\n\"name\":\"value\"". Returns an empty string when no slot is filled.
        /// </summary>
        private string make_json_data_sub()
        {
            string strResult_tmp = "";
            for (int ci = 0; ci < MAX_NEWSETTING; ci++)
            {
                if (g_NewSeting_p_name[ci] != "" && g_NewSeting_p_value[ci] != "")
                {
                    strResult_tmp = strResult_tmp + ",\r\n\"" + g_NewSeting_p_name[ci] + "\":\"" + g_NewSeting_p_value[ci] + "\"";
                }
            }
            return strResult_tmp;
        }

        /// <summary>
        /// Masks a password for logging: the first character is kept and every later one becomes
        /// '_'. For example, "secret" becomes "s_____", and an empty input returns an empty string.
        /// </summary>
        private String replace_password(String pass)
        {
            string result_tmp = "";

            for (int ci = 0; ci < pass.Length; ci++)
            {
                if (ci == 0)
                {
                    result_tmp = result_tmp + pass[ci];
                }
                else
                {
                    result_tmp = result_tmp + "_";
                }
            }
            return result_tmp;
        }

        /// <summary>
        /// Returns the URL with every character outside ASCII letters, digits and "-_/?&amp;=."
        /// replaced by '_', one for one, so the length is unchanged. For example, "a b%c" becomes
        /// "a_b_c".
        /// </summary>
        private String replace_invalid_url(string url)
        {
            string url_tmp = "";
            for (int ci = 0; ci < url.Length; ci++)
            {
                if (
                    url[ci] == '-' ||
                    url[ci] == '_' ||
                    url[ci] == '/' ||
                    url[ci] == '?' ||
                    url[ci] == '&' ||
                    url[ci] == '=' ||
                    url[ci] == '.' ||
                    (url[ci] >= '0' && url[ci] <= '9') ||
                    (url[ci] >= 'A' && url[ci] <= 'Z') ||
                    (url[ci] >= 'a' && url[ci] <= 'z')) { }
                else
                {
                    url_tmp = url_tmp + "_";
                    continue;
                }
                url_tmp = url_tmp + url[ci];
            }
            return url_tmp;
        }


        /// <summary>
        /// Same filter as replace_invalid_url without "/?&amp;=", so a value cannot bring in path
        /// or query separators. For example, "x=1&amp;y" becomes "x_1_y".
        /// </summary>
        public String replace_invalid_value(string value)
        {
            string value_tmp = "";
            for (int ci = 0; ci < value.Length; ci++)
            {
                if (
                    value[ci] == '-' ||
                    value[ci] == '_' ||
                    value[ci] == '.' ||
                    (value[ci] >= '0' && value[ci] <= '9') ||
                    (value[ci] >= 'A' && value[ci] <= 'Z') ||
                    (value[ci] >= 'a' && value[ci] <= 'z')) { }
                else
                {
                    value_tmp = value_tmp + "_";
                    continue;
                }
                value_tmp = value_tmp + value[ci];
            }
            return value_tmp;
        }

        /// <summary>
        /// Extracts one query parameter from g_http_recv_url and stores it in the first free
        /// g_NewSeting slot. For example, with "/x?ant=1&amp;power=30", the call ("power") finds
        /// "power=" after '&amp;' and stores power = "30". Values are taken as they are, without
        /// URL decoding.
        /// </summary>
        public void get_param_from_url(string p_name)
        {
            string p_name_tmp = p_name + "=";

            if (g_http_recv_url.IndexOf('?') == -1)
            { // "?"がないケース "GET / HTTP/1.1" またはサポート外URL
                return;
            }

            // The search starts at the first '?', so text in the path can never match a parameter
            // name.
            string url_tmp = g_http_recv_url.Substring(g_http_recv_url.IndexOf('?'));
            string p_value = "";

            // url_tmp starts with '?', so a real match is always at index 1 or later; the test ">
            // 0" is equivalent to "found".
            if (url_tmp.IndexOf(p_name_tmp) > 0)
            { // p_nameを含む

                // Only the first occurrence is examined. If it is preceded by neither '?' nor '&',
                // it is the tail of a longer name (for example "xpower=" when asking for "power"),
                // and the method returns without storing anything.
                if (url_tmp.Substring(url_tmp.IndexOf(p_name_tmp) - 1, 1) != "?" &&
                    url_tmp.Substring(url_tmp.IndexOf(p_name_tmp) - 1, 1) != "&")
                { // 直前の文字が?でも&でないケース "xxxp_name=dec10&..."
                    return;
                }
                string url_tmp2 = url_tmp.Substring(url_tmp.IndexOf(p_name_tmp) + p_name_tmp.Length);

                // With no following '&', the value runs to the end of the string.
                if (url_tmp2.IndexOf('&') == -1)
                {
                    p_value = url_tmp2; // 最後のパラメータ
                }
                else
                {
                    p_value = url_tmp2.Substring(0, url_tmp2.IndexOf('&'));
                }

                if (g_LOG_INFO)
                {
                    Log_WriteLine("get_param_from_url() " + p_name + "=" + p_value);
                }
                // A slot counts as free only when both its name and value are empty. When every
                // slot is taken, the parameter is dropped silently. Calling twice with the same
                // name fills two slots, and get_para_value returns the first.
                for (int ci = 0; ci < MAX_NEWSETTING; ci++)
                {
                    if (g_NewSeting_p_name[ci].Length == 0 && g_NewSeting_p_value[ci].Length == 0)
                    {
                        g_NewSeting_p_name[ci] = p_name;
                        g_NewSeting_p_value[ci] = p_value;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Linear lookup by exact name. An absent parameter and one with an empty value both return
        /// "", so callers cannot tell them apart.
        /// </summary>
        public string get_para_value(string p_name)
        {

            for (int ci = 0; ci < MAX_NEWSETTING; ci++)
            {
                if (g_NewSeting_p_name[ci] == p_name)
                {
                    return g_NewSeting_p_value[ci];
                }
            }

            return "";
        }

        /// <summary>
        /// Fills the placeholders of a status page with the module's configuration. Each
        /// placeholder is replaced by that query's JSON formatted through Process_index4_html_sub,
        /// by a notice when serial control is active, or by "" when the query does not report
        /// response 0.
        /// </summary>
        public void Process_index4_html(ref string http_response)
        {
            // The getconfig calls below must not see URL parameters from an earlier request, so
            // both the URL and the parameter slots are cleared first.
            g_http_recv_url = "";                    // 前回のAPI要求のURL・パラメータを引き継がない
            clear_NewSeting_p_name_and_p_value();

            if (g_LOG_INFO)
            {
                Log_WriteLine("Process_index4_html()...");
            }
            string tmp = "";
            // The notice says the value is unknown because the serial port controls the RF module
            // directly.
            string initial_cannot_call = (g_serial_enable == 1 ? "不明（シリアルポートでRFモジュールを直接制御）" : "");

            // In serial mode tmp stays "", so json_get returns "" rather than "0" and the notice
            // is used.
            tmp = (g_serial_enable == 1 ? "" : Process_005getconfig());
            http_response = http_response.Replace("$005getconfig",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            if (g_LOG_INFO)
            {
                Log_WriteLine("Process_index4_html() 007getconfig");
            }

            tmp = (g_serial_enable == 1 ? "" : Process_007getconfig(1));
            http_response = http_response.Replace("$007getconfig_1",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            tmp = (g_serial_enable == 1 ? "" : Process_007getconfig(2));
            http_response = http_response.Replace("$007getconfig_2",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            tmp = (g_serial_enable == 1 ? "" : Process_007getconfig(3));
            http_response = http_response.Replace("$007getconfig_3",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            tmp = (g_serial_enable == 1 ? "" : Process_007getconfig(4));
            http_response = http_response.Replace("$007getconfig_4",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );
            tmp = (g_serial_enable == 1 ? "" : Process_007getconfig(5));
            http_response = http_response.Replace("$007getconfig_5",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );
            tmp = (g_serial_enable == 1 ? "" : Process_007getconfig(6));
            http_response = http_response.Replace("$007getconfig_6",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            if (g_LOG_INFO)
            {
                Log_WriteLine("Process_index4_html() 009getconfig");
            }

            tmp = (g_serial_enable == 1 ? "" : Process_009getconfig(1));
            http_response = http_response.Replace("$009getconfig_1",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );
            tmp = (g_serial_enable == 1 ? "" : Process_009getconfig(2));
            http_response = http_response.Replace("$009getconfig_2",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );
            tmp = (g_serial_enable == 1 ? "" : Process_009getconfig(3));
            http_response = http_response.Replace("$009getconfig_3",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            if (g_LOG_INFO)
            {
                Log_WriteLine("Process_index4_html() success.");
            }
        }

        /// <summary>
        /// Same pattern as Process_index4_html for the second status page, using the 0x1getconfig
        /// and 0x5status queries.
        /// </summary>
        public void Process_index5_html(ref string http_response)
        {
            g_http_recv_url = "";                    // 前回のAPI要求のURL・パラメータを引き継がない
            clear_NewSeting_p_name_and_p_value();
            if (g_LOG_INFO)
            {
                Log_WriteLine("Process_index5_html()...");
            }
            string tmp = "";
            string initial_cannot_call = (g_serial_enable == 1 ? "不明（シリアルポートでRFモジュールを直接制御）" : "");

            tmp = (g_serial_enable == 1 ? "" : Process_0x1getconfig(11));
            http_response = http_response.Replace("$011getconfig",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            tmp = (g_serial_enable == 1 ? "" : Process_0x5status(15));
            // The prefixed "dummy" line shifts this output down by one line, so the fixed
            // three-line skip in Process_index4_html_sub drops one fewer line of this output.
            http_response = http_response.Replace("$015status",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub("dummy\r\n" + tmp) : initial_cannot_call)
                            );

            tmp = (g_serial_enable == 1 ? "" : Process_0x1getconfig(21));
            http_response = http_response.Replace("$021getconfig",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            tmp = (g_serial_enable == 1 ? "" : Process_0x1getconfig(31));
            http_response = http_response.Replace("$031getconfig",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            tmp = (g_serial_enable == 1 ? "" : Process_0x1getconfig(41));
            http_response = http_response.Replace("$041getconfig",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            tmp = (g_serial_enable == 1 ? "" : Process_0x1getconfig(51));
            http_response = http_response.Replace("$051getconfig",
                                (json_get(tmp, "response") == "0" ? Process_index4_html_sub(tmp) : initial_cannot_call)
                            );

            if (g_LOG_INFO)
            {
                Log_WriteLine("Process_index5_html() success.");
            }
        }

        public string Process_index4_html_sub(string tmp)
        {
            string str_output = "";

            tmp = tmp.Replace("\r", "");
            tmp = tmp.Replace(",", "");
            tmp = tmp.Replace("\"", "");
            tmp = tmp.Replace(":", ": ");

            String[] lines = tmp.Split('\n');

            for (int ci = 0; ci < lines.Length; ci++)
            {
                if (ci == 0 || ci == 1 || ci == 2 || ci == lines.Length - 1)
                {
                    continue;
                }
                else
                {
                    string spaceStr = ":";

                    // Keys longer than 17 characters get no padding. Every colon in the line is
                    // padded, including colons inside a value.
                    for (int cj = 0; cj < 17 - lines[ci].IndexOf(":"); cj++)
                    {
                        spaceStr = spaceStr + " ";
                    }

                    if (str_output == "")
                        str_output = lines[ci].Replace(":", spaceStr);
                    else
                        str_output = str_output + "\r\n" + lines[ci].Replace(":", spaceStr);
                }
            }
            return "<pre>" + str_output + "</pre>";

        }

        /// <summary>
        /// Returns the value on the line where the first occurrence of the text search begins.
        /// Example: for "response":"0",\r\n the match starts at r, the text up to CRLF minus its
        /// last character is "response":"0"" and skipping 8 + 3 characters leaves 0". Removing the
        /// quotes then gives "0".
        /// </summary>
        public string json_get(string json, string search)
        {
            int str_index;
            // This is a plain substring search, so it also matches the text inside a longer key or
            // a value; the first match in the string wins.
            str_index = json.IndexOf(search);

            if (str_index == -1)
            {
                return "";
            }
            else
            {
                string strJson = json.Substring(str_index);
                int str_end = strJson.IndexOf("\r\n");

                // A match with no CRLF after it, such as on the final line, returns "".
                if (str_end == -1)
                {
                    return "";
                }
                else
                {
                    return strJson.Substring(0, str_end - 1).Substring(search.Length + 3).Replace("\"", "");
                }
            }
        }
        /// <summary>
        /// Reads the OEM address register back and compares it with g_dummy_address. Call it after
        /// SetOEMAddressDummy to confirm that a write and a read both went through. A failed
        /// exchange is logged as a timeout, and both failure cases return false.
        /// </summary>
        public bool GetOEMAddressDummy()
        {
            if (g_LOG_DEBUG)
            {
                Log_WriteLine("----------------------------------------------- GET_OEM_ADDRESS", SER_REQ);
            }

            if (BytesSendRecv(enm.GET_OEM_ADDRESS))
            {
                // Little-endian: low byte first. For example, bytes 0x34, 0x12 give 0x1234 = 4660.
                int address = BytesRecv[1] * 256 + BytesRecv[0];

                if (g_LOG_DEBUG)
                {
                    Log_WriteLine("----------------------------------------------- GET_OEM_ADDRESS address=" + address, SER_REQ);
                }
                if (address == g_dummy_address)
                {
                    if (g_LOG_INFO)
                    {
                        Log_WriteLine("GetOEMAddressDummy() success. address=" + address);
                    }
                    return true;
                }
                else
                {
                    Log_WriteLine("★★★ ERROR: GetOEMAddressDummy() address is not " + g_dummy_address + " (" + address + ")");
                    return false;
                }
            }

            //ERROR
            Log_WriteLine("★★★ ERROR: GetOEMAddressDummy() timeout");
            return false;
        }
        /// <summary>
        /// Reads one OEM word. It sets the address (low byte in row byte 4, high in 5, so 4660
        /// becomes 0x34, 0x12) and then runs SETW_OEM_READ. The return value is whatever
        /// g_SETW_OEM_READ_result holds afterwards; it is -1 when the address step fails or when
        /// nothing updated the result.
        /// </summary>
        public int GetOEMData(int address)
        {
            // The reset is needed so that a value from an earlier read cannot be returned when
            // this read fails.
            g_SETW_OEM_READ_result = -1;
            BytesSend[(int)enm.SET_OEM_ADDRESS][4] = (Byte)(address % 256);
            BytesSend[(int)enm.SET_OEM_ADDRESS][5] = (Byte)(address / 256);

            if (g_LOG_DEBUG)
            {
                Log_WriteLine("----------------------------------------------- SET_OEM_ADDRESS address = " + address, SER_REQ);
            }

            if (!BytesSendRecv(enm.SET_OEM_ADDRESS))
            {
                Log_WriteLine("★★★ ERROR: GetOEMData() SET_OEM_ADDRESS address=" + address);
                return g_SETW_OEM_READ_result;
            }

            if (g_LOG_DEBUG)
            {
                Log_WriteLine("----------------------------------------------- SETW_OEM_READ", SER_REQ);
            }
            // The read's own return value is not checked; success is judged only by
            // g_SETW_OEM_READ_result.
            BytesSendRecv(enm.SETW_OEM_READ);

            if (g_LOG_INFO)
            {
                Log_WriteLine("GetOEMData() address=" + address + " val=" + g_SETW_OEM_READ_result + "(-1 means failure)");
            }
            return g_SETW_OEM_READ_result;
        }
        /// <summary>
        /// Writes a tick-derived value to the OEM address register as a marker that
        /// GetOEMAddressDummy reads back to confirm it.
        /// </summary>
        public void SetOEMAddressDummy()
        {
            // The value is reduced modulo 65535 so that it fits in the two address bytes written
            // below.
            g_dummy_address = (int)(GetTickCount() % 65535);

            BytesSend[(int)enm.SET_OEM_ADDRESS][4] = (Byte)(g_dummy_address % 256);
            BytesSend[(int)enm.SET_OEM_ADDRESS][5] = (Byte)(g_dummy_address / 256);

            if (g_LOG_DEBUG)
            {
                Log_WriteLine("----------------------------------------------- SET_OEM_ADDRESS address = " + g_dummy_address, SER_REQ);
            }

            BytesSendRecv(enm.SET_OEM_ADDRESS);

            if (g_LOG_INFO)
            {
                Log_WriteLine("SetOEMAddressDummy() success. address=" + g_dummy_address);
            }
        }

        /// <summary>
        /// Writes one OEM word in three steps that must run in order: set the address, load the
        /// data, then SETW_OEM_WRITE. When the address step fails, the method stops before sending
        /// any data.
        /// </summary>
        public void SetOEMData(int address, int data)
        {
            BytesSend[(int)enm.SET_OEM_ADDRESS][4] = (Byte)(address % 256);
            BytesSend[(int)enm.SET_OEM_ADDRESS][5] = (Byte)(address / 256);

            if (g_LOG_DEBUG)
            {
                Log_WriteLine("----------------------------------------------- SET_OEM_ADDRESS address = " + address, SER_REQ);
            }

            if (!BytesSendRecv(enm.SET_OEM_ADDRESS))
            {
                Log_WriteLine("★★★ ERROR: SetOEMData() SET_OEM_ADDRESS address=" + address);
                return;
            }

            string datastr;
            // Six hex digits give three bytes, sent least significant first. For example, 0x0A0B0C
            // gives bytes 0x0C, 0x0B and 0x0A in row bytes 4, 5 and 6. The split assumes data lies
            // in 0 to 0xFFFFFF.
            datastr = string.Format("{0:X6}", data);

            BytesSend[(int)enm.SET_OEM_DATA][4] = Convert.ToByte(datastr.Substring(4, 2), 16);
            BytesSend[(int)enm.SET_OEM_DATA][5] = Convert.ToByte(datastr.Substring(2, 2), 16);
            BytesSend[(int)enm.SET_OEM_DATA][6] = Convert.ToByte(datastr.Substring(0, 2), 16);

            if (g_LOG_DEBUG)
            {
                Log_WriteLine("----------------------------------------------- SET_OEM_DATA data = " + data, SER_REQ);
            }
            BytesSendRecv(enm.SET_OEM_DATA);

            if (g_LOG_DEBUG)
            {
                Log_WriteLine("----------------------------------------------- SETW_OEM_WRITE", SER_REQ);
            }
            BytesSendRecv(enm.SETW_OEM_WRITE);

            if (g_LOG_INFO)
            {
                Log_WriteLine("SetOEMData() success. address=" + address + " data=" + data);
            }

        }
    }
}
