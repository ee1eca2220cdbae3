/*
 * A partial Windows Forms window that declares Win32 imports, message constants and the form's
 * control fields, and adds a millisecond clock that keeps counting past the 32-bit wrap of
 * Environment.TickCount. The constructor builds the controls and then makes the instance reachable
 * through g_form1. GetTickCount extends each 32-bit tick reading to a 64-bit value by counting
 * wraps in static state shared under a lock. CalcTickSpan takes two such stamps, as after and
 * before, and returns their signed difference as an int, clamped to the int range and logged when
 * it is unusually large.
 */
using System;
using System.Windows.Forms;
using System.Media;
using System.Runtime.InteropServices;
using System.Threading;
using IO = System.IO;

using MineZa;

namespace Example
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            // Controls are built first, so anything that reaches the form through g_form1 finds
            // its fields already set.
            InitializeComponent();
            // Stores this instance in a static field, so static members and other code can reach
            // the single form.
            g_form1 = this;
        }

        //***********************************************************
        //    DLL Import
        //***********************************************************
        #region DLL Import
            [DllImport("User32.dll", EntryPoint = "SendMessage")]
            static extern Int32 SendMessageGetTextLength(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);
            /// <summary>
            /// Overload that passes lParam as a marshalled string, for messages whose lParam is
            /// text.
            /// </summary>
            [DllImport("User32.dll", EntryPoint = "SendMessage")]
            public static extern int SendMessage(IntPtr hWnd, int uMsg, int wParam, string lParam);
            /// <summary>
            /// Overload that passes both wParam and lParam as plain integers, for messages that
            /// take numeric arguments.
            /// </summary>
            [DllImport("User32.dll", EntryPoint = "SendMessage")]
            public static extern int SendMessage(IntPtr hWnd, int uMsg, int wParam, int lParam);
            /// <summary>
            /// Sends all mouse input to the given window until ReleaseCapture is called.
            /// </summary>
            [DllImport("User32.dll")]
            public static extern bool SetCapture(IntPtr hWnd);
            [DllImport("user32.dll")]
            public static extern bool ReleaseCapture();
        #endregion

        //***********************************************************
        //    Constant
        //***********************************************************
        #region Constant
        private const int WM_SYSCOMMAND = 0x0112;
        /// <summary>
        /// Standard Win32 values for WM_SYSCOMMAND, the SC_MOVE and SC_SIZE system commands and the
        /// HTCAPTION hit-test code, in the form used as SendMessage arguments.
        /// </summary>
        private const int SC_MOVE       = 0xF010;
        private const int SC_SIZE       = 0xF000;
        private const int HTCAPTION     = 0x0002;

        /// <summary>
        /// Private constant kept at 40.
        /// </summary>
        private const int ARRAY_SIZE = 40;
        #endregion

        //***********************************************************
        //    Form Object
        //***********************************************************
        #region Form Object
            System.Threading.Mutex g_lock_Mutex = null;
            static int[] g_cnt_per_sec_subCnt;
            static int[] g_cnt_per_sec_subSpan;
            BufferedListView listView1;
            ColumnHeader No;
            ColumnHeader EPC;
            ColumnHeader ReadCnt;
            ColumnHeader ReadCntBar;
            ColumnHeader rssi;
            ColumnHeader rssiBar;
            ColumnHeader Comment;
            ColumnHeader UserMemory;
            ColumnHeader TID;
            ColumnHeader APassword;
            ColumnHeader KPassword;
            ColumnHeader Antenna;
            ColumnHeader Channel;
            Button startButton;
            Button expandButton;
            Button SetPanel_lvlUpButton;
            Button SetPanel_lvlDnButton;
            /// <summary>
            /// These static writers start as null, so every write through them needs a prior
            /// assignment or a null check.
            /// </summary>
            static IO.TextWriter g_stream_log_sync = null; 
            static IO.TextWriter g_stream_csv_sync = null;
            /// <summary>
            /// Static, so one IniFile is built with a null argument when the type initializes and
            /// is shared by every Form1 instance.
            /// </summary>
            static IniFile ini = new IniFile(null);
            PictureBox pictureBox1;
            Label lblTitle;
            Button stopButton;
            Button stopTriggerButton;
            Label lblTotalSeconds;
            Label lblTotalReadsTxt;
            Label lblActiveReads;
            /// <summary>
            /// All three players start as null, so none can play until an instance is assigned.
            /// </summary>
            SoundPlayer g_demo_wav = null;
            SoundPlayer g_in_wav = null; 
            SoundPlayer g_out_wav = null;
            Label lblCommand;
            /// <summary>
            /// Both stamps are set when the form is constructed, so their difference is about zero
            /// until code updates them.
            /// </summary>
            DateTime g_start_datetime = DateTime.Now;
            DateTime g_end_datetime = DateTime.Now;
            
            /// <summary>
            /// Starts as an empty item rather than null, so code that reads it before any selection
            /// gets an item with no text instead of a null reference.
            /// </summary>
            ListViewItem g_listView1_selected_item= new ListViewItem();
            
        

            Label SetPanel_lblFilter; //Condition
            TextBox SetPanel_TextIpAddress;
            Label SetPanel_lblLevel;
            ComboBox SetPanel_cmbLevel;
            Label SetPanel_lblIpAddress;
            Label SetPanel_lblIpAddress2;
            Label SetPanel_lblChannel;
            Label SetPanel_lblAntenna;
            CheckBox SetPanel_chkAnt1;
            CheckBox SetPanel_chkAnt2;
            CheckBox SetPanel_chkAnt3;
            CheckBox SetPanel_chkAnt4;
            CheckBox SetPanel_chkAnt5;
            CheckBox SetPanel_chkAnt6;
            CheckBox SetPanel_chkPsave;
            CheckBox SetPanel_chkado;
            CheckBox SetPanel_chkChannel;
            GroupBox SetPanel;
            ComboBox SetPanel_cmbCycle;
            Label SetPanel_lblCycle;
            ComboBox SetPanel_cmbSuppress;
            Label SetPanel_lblSuppress;
            Label SetPanel_lblReadMode;
            ComboBox SetPanel_cmbReadMode;
            ComboBox SetPanel_cmbReadSec;
            Label SetPanel_lblReadSec;
            RadioButton SetPanel_RadioInv;
            RadioButton SetPanel_RadioMem;
            RadioButton UserPanel_RadioStr;
            RadioButton UserPanel_RadioHex;
            Panel ReadPanel;
            Panel EpcPanel;
            Panel CmdPanel;
            Panel UserPanel;
            Label EpcPanel_haifun5;
            Label EpcPanel_haifun4;
            Label EpcPanel_haifun3;
            Label EpcPanel_haifun2;
            Label EpcPanel_haifun1;
            Button ReadPanel_CloseButton;
            Button ReadPanel_ContinueButton;
            Button EpcPanel_CloseButton;
            Button CmdPanel_Btn1;
            Button CmdPanel_Btn2;
            Button CmdPanel_Btn3;
            Button CmdPanel_Btn4;
            Button CmdPanel_Btn5;
            Button CmdPanel_Btn6;
            Button CmdPanel_Btn7;
            Button CmdPanel_Btn8;
            Button CmdPanel_Btn9;
            TextBox CmdPanel_ResultBox;
            TextBox CmdPanel_Box1;
            TextBox CmdPanel_Box2;
            TextBox CmdPanel_Box3;
            TextBox CmdPanel_Box4;
            TextBox CmdPanel_Box5;
            TextBox CmdPanel_Box6;
            TextBox CmdPanel_Box7;
            TextBox CmdPanel_Box8;
            TextBox CmdPanel_Box9;
            Button EpcPanel_OkButton;
            Button UserPanel_CloseButton;
            Button UserPanel_OkButton;
            TextBox UserPanel_BoxStr;
            TextBox UserPanel_BoxHex;
            TextBox EpcPanel_Box6;
            TextBox EpcPanel_Box5;
            TextBox EpcPanel_Box4;
            TextBox EpcPanel_Box3;
            TextBox EpcPanel_Box2;
            TextBox EpcPanel_Box1;
            Label EpcPanel_lblAfterChange;
            Label UserPanel_lblMemory;
            Label ReadPanel_lblTitle;
            Label ReadPanel_lblResut;
            Label ReadPanel_lblCount;
            Label ReadPanel_lblSuccessCount;
            Label EpcPanel_lblTitle;
            Label UserPanel_lblTitle;
            Label UserPanel_lblBytes;
            ComboBox UserPanel_cmbBytes;
            ToolTip toolTip1;
            ContextMenuStrip contextMenu;
            ToolStripMenuItem contextMenu1_one_epc_copy;
            ToolStripMenuItem contextMenu2_all_epc_copy;
            ToolStripMenuItem contextMenu3_epc_change;
            ToolStripMenuItem contextMenu4_usermemory_change;
            ToolStripMenuItem contextMenu5_pass_change;
            ToolStripMenuItem contextMenu6_lock_change;
            ToolStripMenuItem contextMenu7_kill_change;
            ComboBox SetPanel_cmbChannel;
            Label EpcPanel_CautionLabel;
            TextBox SetPanel_textFilter;
            Label SetPanel_lblFilter_sub;
            Button SetPanel_btnFilter;
            Label EpcPanel_lblPass;
            TextBox EpcPanel_TextPass;
            TextBox UserPanel_TextPass;
            Label UserPanel_lblPass;
            Label lblTest;

            ComboBox cmb_GPIO;
            ComboBox cmb_Trigger;
            Label lbl_GPIO;
            Label lbl_GPIO2;
            Label lbl_Trigger;

            Panel PassPanel;
            Label PassPanel_lblKill;
            Label PassPanel_lblPass;
            TextBox PassPanel_TextPass;
            Label PassPanel_lblTitle;
            Button PassPanel_CloseButton;
            Button PassPanel_OkButton;
            TextBox PassPanel_textKill;
            TextBox PassPanel_textAccess;
            Label PassPanel_lblAccess;

            Panel LockPanel;
            ComboBox LockPanel_cmbAction;
            ComboBox LockPanel_cmbMB;
            Label LockPanel_lblAction;
            Label LockPanel_lblPass;
            TextBox LockPanel_TextPass;
            Label LockPanel_lblTitle;
            Button LockPanel_CloseButton;
            Button LockPanel_OkButton;
            Label LockPanel_lblMB;
            Button PassPanel_LogButton;
            Button LockPanel_LogButton;
            Button EpcPanel_LogButton;
            Button UserPanel_LogButton;

            Button LockPanel_VerifyButton;
            PictureBox LockPanel_pictureBox;

            Panel KillPanel;
            Label KillPanel_lblKill;
            TextBox KillPanel_TextKill;
            Button KillPanel_LogButton;
            Label KillPanel_lblPass;
            TextBox KillPanel_TextPass;
            Label KillPanel_lblTitle;
            Button KillPanel_CloseButton;
            Button KillPanel_OkButton;

            Panel SensorTag_panel;
            Label SensorTag_label;
            Label SensorTag_lblCount;
            Panel panel1;

            Button SetPanel_btnOthers;
            Button SetPanel_btnDir;
            Button SetPanel_btnCsv;
            RadioButton SetPanel_RadioMargin;

            ComboBox SetPanel_cmbUsr;
            ComboBox SetPanel_cmbTid;
            ComboBox SetPanel_cmbRsv;
            ComboBox SetPanel_cmbEpc;
            CheckBox OthersPanel_chk_listview_per_ant;

            Label OthersPanel_lblTitle;
            Label DirPanel_lblTitle;
            Button OthersPanel_CloseButton;
            Button DirPanel_CloseButton;
            Button CsvPanel_CloseButton;

            Label OthersPanel_lblSens;
            Label OthersPanel_lblDwel;
            Label OthersPanel_lblRead;
            Label OthersPanel_lblPopu;
            Label SetPanel_lblPass;
            TextBox OthersPanel_TextSens;
            TextBox OthersPanel_TextDwel;
            TextBox OthersPanel_TextPopu;
            TextBox SetPanel_TextPass;
            TextBox CsvPanel_TextCsv;

            Label OthersPanel_lblMargin;
            Label OthersPanel_lblMarginStart;
            Panel OthersPanel;
            Panel DirPanel;
            Panel CsvPanel;
            ComboBox OthersPanel_cmbMarginStep;
            ComboBox DirPanel_cmbX;
            ComboBox OthersPanel_cmbMarginStart;
            Label OthersPanel_lblMarginStep;
            RadioButton SetPanel_RadioDirection;

            PictureBox pictureBox2;
            Label DirPanel_lblX;
            Label DirPanel_lblS;
            ComboBox DirPanel_cmbS;
            ComboBox DirPanel_cmbZ;
            Label DirPanel_lblZ;
            ComboBox DirPanel_cmbT;
            ComboBox DirPanel_cmbY;
            Label DirPanel_lblT;
            Label DirPanel_lblY;
            Label DirPanel_lblDefault;

            Button OthersPanel_btnBpsChange;
            Panel SerialPanel;
            Button SerialPanel_CloseButton;
            Label SerialPanel_lblTitle;
            Label SerialPanel_ModuleSpeed;
            Label SerialPanel_ApiSpeed;
            Button SerialPanel_Module_115200;
            Button SerialPanel_Module_19200;
            Button SerialPanel_Api_115200;
            Button SerialPanel_Api_19200;
            Label SerialPanel_lblCaution;
            ComboBox SetPanel_cmbIp;
        #endregion

        //***********************************************************
        //
        //***********************************************************
        #region Variable
            MineZa.RsClass[] RsClass = new MineZa.RsClass[10];
            int RsClass_No = 0;
            string[] RsClass_Port = new string[10];
            /// <summary>
            /// Standard Windows Forms component container. It stays null unless designer code
            /// creates it.
            /// </summary>
            private System.ComponentModel.IContainer components = null;
        #endregion

        //***********************************************************
        //    GetTickCount()
        //***********************************************************
        #region GetTickCount()
            public static long GetTickCount()
            {
                // Raw signed 32-bit tick reading, and its 64-bit value after the counted wraps are
                // added.
                int    n32_now_tick;
                long n64_overflow_ms;

                // The check-and-update of the shared last reading and wrap count must be atomic.
                // If two threads raced, one wrap could be counted twice or the last reading could
                // move backwards.
                lock (g_GetTickCount_lockObject)
                {
                    // Environment.TickCount counts milliseconds and wraps from int.MaxValue to
                    // int.MinValue about every 24.9 days.
                    n32_now_tick = System.Environment.TickCount; //All processing in the Application are based on here.

                    // A reading below the previous one can only mean the counter wrapped. For
                    // example, going from 2147483647 to -2147483648 counts one wrap. A wrap is
                    // noticed only if some call sees the drop, so the method has to be called at
                    // least once per wrap period.
                    if (n32_now_tick < g_GetTickCount_lasttime)//Over fllow occur.
                    {
                        g_GetTickCount_overflow_times ++;
                        Log_WriteLine("GetTickCount() OVERFLOW_TIMES changed to " + g_GetTickCount_overflow_times);
                    }
                    // Stored after the comparison, so the next call compares against this reading.
                    g_GetTickCount_lasttime = n32_now_tick;

                    // Each counted wrap adds 2^32. After one wrap, a reading of -2147483648
                    // becomes -2147483648 + 4294967296 = 2147483648, which follows on from the
                    // last value 2147483647. The later rise from -1 to 0 is not a drop, so it
                    // needs no correction.
                    n64_overflow_ms  = (long)n32_now_tick + 4294967296 * g_GetTickCount_overflow_times;
                    // A negative reading taken before any wrap has been counted gives a negative
                    // sum. Such a result is logged but still returned.
                    if (n64_overflow_ms < 0) Log_WriteLine("★★★ ERROR: GetTickCount() ret<0. ret=" + n64_overflow_ms);
                    return n64_overflow_ms;
                }
            }
            /// <summary>
            /// Returns after minus before in milliseconds as an int. For example, after=5000 and
            /// before=3000 returns 2000.
            /// </summary>
            public static int CalcTickSpan(long after, long before)
            {
                int ret= 0;
                // The subtraction is done in 64 bits, so the difference of two extended stamps
                // cannot overflow before the range check.
                long diff64= after - before ;
                if (diff64 >= 0) //Positive.
                {
                    // A difference above int.MaxValue, such as 3000000000, is clamped to
                    // 2147483647 and logged instead of being truncated.
                    if (diff64 > 2147483647) { Log_WriteLine("★★★ ERROR: CalcTickSpan() diff>int.MaxValue. after=" + after + " before=" + before); ret= 2147483647;}
                    else{
                        ret= (int)diff64;
                        // Spans over 1,000,000 ms, about 16.7 minutes, are still returned but are
                        // logged as well.
                        if (ret > 1000000)
                            {Log_WriteLine("CalcTickSpan() span=" + ret + " a=" + after + " b=" + before);}
                        }
                        return ret;
                }
                else  //Negative. Normally behavior is the error. But can't deny the possibility of disagreement between stamp timing.
                {
                    // Negative spans keep their sign, and values below int.MinValue are clamped to
                    // -2147483648 and logged.
                    if (diff64 < -2147483648) { Log_WriteLine("★★★ ERROR: CalcTickSpan() diff<int.MinValue. after=" + after + " before=" + before); ret= -2147483648;}
                    else{
                        ret= (int)diff64;
                        // Negative spans beyond -1,000,000 ms are logged and returned unchanged.
                        if (ret < -1000000)
                            {Log_WriteLine("CalcTickSpan() span=" + ret + " a=" + after + " b=" + before);}
                        }
                        return ret;
                }
            }
            #endregion
    }
}
