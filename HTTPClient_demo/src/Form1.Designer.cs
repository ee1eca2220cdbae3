using System;
using System.Drawing;
using System.Windows.Forms;

namespace Example
{
    public partial class Form1 : Form
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.listView1 = new BufferedListView();
            this.No = new ColumnHeader();
            this.EPC = new ColumnHeader();
            this.ReadCnt = new ColumnHeader();
            this.ReadCntBar = new ColumnHeader();
            this.rssi = new ColumnHeader();
            this.rssiBar = new ColumnHeader();
            this.Antenna = new ColumnHeader();
            this.Channel = new ColumnHeader();
            this.UserMemory = new ColumnHeader();
            this.TID = new ColumnHeader();
            this.APassword = new ColumnHeader();
            this.KPassword = new ColumnHeader();
            this.Comment = new ColumnHeader();
            this.startButton = new Button();
            this.stopButton = new Button();
            this.stopTriggerButton = new Button();
            this.expandButton = new Button();
            this.SetPanel_lvlUpButton = new Button();
            this.SetPanel_lvlDnButton = new Button();
            this.pictureBox1 = new PictureBox();
            this.lblTitle = new Label();
            this.lblTotalSeconds = new Label();
            this.lblTotalReadsTxt = new Label();
            this.lblActiveReads = new Label();
            this.SetPanel_lblFilter = new Label();
            this.SetPanel_TextIpAddress = new TextBox();
            this.SetPanel_lblLevel = new Label();
            this.SetPanel_cmbLevel = new ComboBox();
            this.SetPanel_lblIpAddress = new Label();
            this.SetPanel_lblIpAddress2 = new Label();
            this.SetPanel_lblChannel = new Label();
            this.SetPanel_lblAntenna = new Label();
            this.SetPanel_chkAnt1 = new CheckBox();
            this.SetPanel_chkAnt2 = new CheckBox();
            this.SetPanel_chkAnt3 = new CheckBox();
            this.SetPanel_chkAnt4 = new CheckBox();
            this.SetPanel_chkAnt5 = new CheckBox();
            this.SetPanel_chkAnt6 = new CheckBox();
            this.SetPanel_chkPsave = new CheckBox();
            this.SetPanel_chkado = new CheckBox();
            this.SetPanel_chkChannel = new CheckBox();
            this.SetPanel = new GroupBox();
            this.SetPanel_RadioDirection = new RadioButton();
            this.SetPanel_RadioMargin = new RadioButton();
            this.SetPanel_btnOthers = new Button();
            this.SetPanel_btnDir = new Button();
            this.SetPanel_btnCsv = new Button();
            this.SetPanel_cmbIp = new ComboBox();
            this.SetPanel_lblFilter_sub = new Label();
            this.SetPanel_btnFilter = new Button();
            this.SetPanel_textFilter = new TextBox();
            this.SetPanel_cmbChannel = new ComboBox();
            this.SetPanel_cmbCycle = new ComboBox();
            this.SetPanel_lblCycle = new Label();
            this.SetPanel_cmbSuppress = new ComboBox();
            this.SetPanel_lblSuppress = new Label();
            this.SetPanel_lblReadMode = new Label();
            this.SetPanel_cmbReadMode = new ComboBox();
            this.SetPanel_cmbReadSec = new ComboBox();
            this.SetPanel_lblReadSec = new Label();
            this.SetPanel_RadioInv = new RadioButton();
            this.SetPanel_RadioMem = new RadioButton();
            this.UserPanel_RadioStr = new RadioButton();
            this.UserPanel_RadioHex = new RadioButton();
            this.EpcPanel = new Panel();
            this.EpcPanel_LogButton = new Button();
            this.EpcPanel_CautionLabel = new Label();
            this.EpcPanel_lblPass = new Label();
            this.EpcPanel_TextPass = new TextBox();
            this.EpcPanel_haifun5 = new Label();
            this.EpcPanel_haifun4 = new Label();
            this.EpcPanel_haifun3 = new Label();
            this.EpcPanel_haifun2 = new Label();
            this.EpcPanel_haifun1 = new Label();
            this.EpcPanel_CloseButton = new Button();
            this.EpcPanel_OkButton = new Button();
            this.EpcPanel_Box6 = new TextBox();
            this.EpcPanel_Box5 = new TextBox();
            this.EpcPanel_Box4 = new TextBox();
            this.EpcPanel_Box3 = new TextBox();
            this.EpcPanel_Box2 = new TextBox();
            this.EpcPanel_Box1 = new TextBox();
            this.EpcPanel_lblAfterChange = new Label();
            this.EpcPanel_lblTitle = new Label();
            this.ReadPanel = new Panel();
            this.ReadPanel_CloseButton = new Button();
            this.ReadPanel_ContinueButton = new Button();
            this.ReadPanel_lblTitle = new Label();
            this.ReadPanel_lblResut = new Label();
            this.ReadPanel_lblCount = new Label();
            this.ReadPanel_lblSuccessCount = new Label();
            this.CmdPanel = new Panel();
            this.CmdPanel_Btn1 = new Button();
            this.CmdPanel_Btn2 = new Button();
            this.CmdPanel_Btn3 = new Button();
            this.CmdPanel_Btn4 = new Button();
            this.CmdPanel_Btn5 = new Button();
            this.CmdPanel_Btn6 = new Button();
            this.CmdPanel_Btn7 = new Button();
            this.CmdPanel_Btn8 = new Button();
            this.CmdPanel_Btn9 = new Button();
            this.CmdPanel_ResultBox = new TextBox();
            this.CmdPanel_Box1 = new TextBox();
            this.CmdPanel_Box2 = new TextBox();
            this.CmdPanel_Box3 = new TextBox();
            this.CmdPanel_Box4 = new TextBox();
            this.CmdPanel_Box5 = new TextBox();
            this.CmdPanel_Box6 = new TextBox();
            this.CmdPanel_Box7 = new TextBox();
            this.CmdPanel_Box8 = new TextBox();
            this.CmdPanel_Box9 = new TextBox();
            this.UserPanel = new Panel();
            this.UserPanel_LogButton = new Button();
            this.UserPanel_TextPass = new TextBox();
            this.UserPanel_lblPass = new Label();
            this.UserPanel_BoxStr = new TextBox();
            this.UserPanel_BoxHex = new TextBox();
            this.UserPanel_lblTitle = new Label();
            this.UserPanel_lblBytes = new Label();
            this.UserPanel_lblMemory = new Label();
            this.UserPanel_cmbBytes = new ComboBox();
            this.UserPanel_CloseButton = new Button();
            this.UserPanel_OkButton = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.lblCommand = new Label();
            this.lbl_GPIO = new Label();
            this.PassPanel_lblPass = new Label();
            this.LockPanel_lblPass = new Label();
            this.KillPanel_lblPass = new Label();
            this.KillPanel_lblKill = new Label();
            this.OthersPanel_chk_listview_per_ant = new CheckBox();
            this.OthersPanel_lblSens = new Label();
            this.OthersPanel_lblDwel = new Label();
            this.OthersPanel_lblPopu = new Label();
            this.DirPanel_lblX = new Label();
            this.DirPanel_lblS = new Label();
            this.DirPanel_lblT = new Label();
            this.DirPanel_lblY = new Label();
            this.DirPanel_lblZ = new Label();
            this.lblTest = new Label();
            this.contextMenu = new ContextMenuStrip(this.components);
            this.contextMenu1_one_epc_copy = new ToolStripMenuItem();
            this.contextMenu2_all_epc_copy = new ToolStripMenuItem();
            this.contextMenu3_epc_change = new ToolStripMenuItem();
            this.contextMenu4_usermemory_change = new ToolStripMenuItem();
            this.contextMenu5_pass_change = new ToolStripMenuItem();
            this.contextMenu6_lock_change = new ToolStripMenuItem();
            this.contextMenu7_kill_change = new ToolStripMenuItem();
            this.lbl_GPIO2 = new Label();
            this.lbl_Trigger = new Label();
            this.cmb_GPIO = new ComboBox();
            this.cmb_Trigger = new ComboBox();
            this.PassPanel = new Panel();
            this.PassPanel_LogButton = new Button();
            this.PassPanel_lblKill = new Label();
            this.PassPanel_TextPass = new TextBox();
            this.PassPanel_lblTitle = new Label();
            this.PassPanel_CloseButton = new Button();
            this.PassPanel_OkButton = new Button();
            this.PassPanel_textKill = new TextBox();
            this.PassPanel_textAccess = new TextBox();
            this.PassPanel_lblAccess = new Label();
            this.LockPanel = new Panel();
            this.LockPanel_pictureBox = new PictureBox();
            this.LockPanel_LogButton = new Button();
            this.LockPanel_VerifyButton = new Button();
            this.LockPanel_cmbAction = new ComboBox();
            this.LockPanel_cmbMB = new ComboBox();
            this.LockPanel_lblAction = new Label();
            this.LockPanel_TextPass = new TextBox();
            this.LockPanel_lblTitle = new Label();
            this.LockPanel_CloseButton = new Button();
            this.LockPanel_OkButton = new Button();
            this.LockPanel_lblMB = new Label();
            this.KillPanel = new Panel();
            this.KillPanel_TextKill = new TextBox();
            this.KillPanel_LogButton = new Button();
            this.KillPanel_TextPass = new TextBox();
            this.KillPanel_lblTitle = new Label();
            this.KillPanel_CloseButton = new Button();
            this.KillPanel_OkButton = new Button();
            this.SensorTag_panel = new Panel();
            this.SensorTag_label = new Label();
            this.SensorTag_lblCount = new Label();
            this.panel1 = new Panel();
            this.SetPanel_cmbUsr = new ComboBox();
            this.SetPanel_cmbTid = new ComboBox();
            this.SetPanel_cmbRsv = new ComboBox();
            this.SetPanel_cmbEpc = new ComboBox();
            this.OthersPanel_lblTitle = new Label();
            this.DirPanel_lblTitle = new Label();
            this.OthersPanel_CloseButton = new Button();
            this.DirPanel_CloseButton = new Button();
            this.CsvPanel_CloseButton = new Button();
            this.CsvPanel_TextCsv = new TextBox();
            this.OthersPanel_lblRead = new Label();
            this.SetPanel_lblPass = new Label();
            this.OthersPanel_TextSens = new TextBox();
            this.OthersPanel_TextDwel = new TextBox();
            this.OthersPanel_TextPopu = new TextBox();
            this.SetPanel_TextPass = new TextBox();
            this.OthersPanel_lblMargin = new Label();
            this.OthersPanel_lblMarginStart = new Label();
            this.OthersPanel = new Panel();
            this.SerialPanel = new Panel();
            this.SerialPanel_lblCaution = new Label();
            this.SerialPanel_Module_115200 = new Button();
            this.SerialPanel_Module_19200 = new Button();
            this.SerialPanel_Api_115200 = new Button();
            this.SerialPanel_Api_19200 = new Button();
            this.SerialPanel_ModuleSpeed = new Label();
            this.SerialPanel_ApiSpeed = new Label();
            this.SerialPanel_CloseButton = new Button();
            this.SerialPanel_lblTitle = new Label();
            this.OthersPanel_btnBpsChange = new Button();
            this.OthersPanel_cmbMarginStep = new ComboBox();
            this.OthersPanel_cmbMarginStart = new ComboBox();
            this.OthersPanel_lblMarginStep = new Label();
            this.DirPanel = new Panel();
            this.CsvPanel = new Panel();
            this.DirPanel_lblDefault = new Label();
            this.DirPanel_cmbZ = new ComboBox();
            this.DirPanel_cmbT = new ComboBox();
            this.DirPanel_cmbY = new ComboBox();
            this.DirPanel_cmbS = new ComboBox();
            this.pictureBox2 = new PictureBox();
            this.DirPanel_cmbX = new ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SetPanel.SuspendLayout();
            this.EpcPanel.SuspendLayout();
            this.ReadPanel.SuspendLayout();
            this.CmdPanel.SuspendLayout();
            this.UserPanel.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.PassPanel.SuspendLayout();
            this.LockPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LockPanel_pictureBox)).BeginInit();
            this.KillPanel.SuspendLayout();
            this.SensorTag_panel.SuspendLayout();
            this.OthersPanel.SuspendLayout();
            this.SerialPanel.SuspendLayout();
            this.DirPanel.SuspendLayout();
            this.CsvPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new ColumnHeader[] {
                this.No, this.EPC, this.ReadCnt, this.ReadCntBar, this.rssi, this.rssiBar, this.Antenna,
                this.Channel, this.UserMemory, this.TID, this.APassword, this.KPassword, this.Comment});
            this.listView1.Font = new Font("Consolas", 12.22642F);
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new Point(21, 108);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(861, 546);
            this.listView1.TabIndex = 0;
            this.toolTip1.SetToolTip(this.listView1, "タグリスト\r\nEPC\u3000 \u3000：タグのIDです。\r\nリード数：読取開始から現在までのタグの読取数の合計です。\r\nRSSI\u3000\u3000：タグから最近受信した信号の電力レベルです(dBm)。\r\nｱﾝﾃﾅID\u3000：タグからの応答があったアンテナのIDです(1-6)。\r\nﾁｬﾈﾙID\u3000：タグからの応答があった時に使用していた周波数チャネルのIDです(1-13)。\r\n");
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.listView1.MouseClick += new MouseEventHandler(this.listView1_MouseClick);
            // 
            // columns
            // 
            this.No.Text = "No";
            this.No.Width = 51;
            this.EPC.Text = "EPC";
            this.EPC.Width = 290;
            this.ReadCnt.Text = "リード数";
            this.ReadCnt.TextAlign = HorizontalAlignment.Right;
            this.ReadCnt.Width = 80;
            this.ReadCntBar.Text = "";
            this.ReadCntBar.Width = 80;
            this.rssi.Text = "RSSI";
            this.rssi.TextAlign = HorizontalAlignment.Right;
            this.rssi.Width = 70;
            this.rssiBar.Text = "";
            this.rssiBar.Width = 80;
            this.Antenna.Text = "ｱﾝﾃﾅID";
            this.Antenna.Width = 80;
            this.Channel.Text = "ﾁｬﾈﾙID";
            this.Channel.Width = 80;
            this.UserMemory.Text = "ﾘｰﾄﾞ数履歴(約10秒 1目盛約250ﾐﾘ秒)";
            this.UserMemory.Width = 160;
            this.TID.Text = "TID";
            this.TID.Width = 160;
            this.APassword.Text = "ｱｸｾｽﾊﾟｽﾜｰﾄﾞ";
            this.APassword.Width = 105;
            this.KPassword.Text = "ｷﾙﾊﾟｽﾜｰﾄﾞ";
            this.KPassword.Width = 100;
            this.Comment.Text = "EPC(ﾍｯﾀﾞ付)";
            this.Comment.Width = 150;
            // 
            // startButton
            // 
            this.startButton.Font = new Font("メイリオ", 11.07692F);
            this.startButton.ImeMode = ImeMode.NoControl;
            this.startButton.Location = new Point(21, 59);
            this.startButton.Name = "startButton";
            this.startButton.Size = new Size(112, 36);
            this.startButton.TabIndex = 1;
            this.startButton.Text = "読取開始";
            this.toolTip1.SetToolTip(this.startButton, "タグの読取を開始します。読取結果はタグリストに表示されます。");
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new EventHandler(this.startButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.Font = new Font("メイリオ", 11.07692F, FontStyle.Bold);
            this.stopButton.ImeMode = ImeMode.NoControl;
            this.stopButton.Location = new Point(157, 59);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new Size(112, 36);
            this.stopButton.TabIndex = 33;
            this.stopButton.Text = "読取終了";
            this.toolTip1.SetToolTip(this.stopButton, "タグの読取を終了します。");
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new EventHandler(this.stopButton_Click);
            // 
            // stopTriggerButton
            // 
            this.stopTriggerButton.Font = new Font("メイリオ", 11.07692F, FontStyle.Bold);
            this.stopTriggerButton.ImeMode = ImeMode.NoControl;
            this.stopTriggerButton.Location = new Point(21, 59);
            this.stopTriggerButton.Name = "stopTriggerButton";
            this.stopTriggerButton.Size = new Size(250, 36);
            this.stopTriggerButton.TabIndex = 33;
            this.stopTriggerButton.Text = "トリガ設定を手動に戻す";
            this.toolTip1.SetToolTip(this.stopTriggerButton, "トリガを手動以外に設定している時は手動で読取開始、終了ができません。");
            this.stopTriggerButton.UseVisualStyleBackColor = true;
            this.stopTriggerButton.Visible = false;
            this.stopTriggerButton.Click += new EventHandler(this.stopTriggerButton_Click);
            // 
            // expandButton
            // 
            this.expandButton.Font = new Font("メイリオ", 11.07692F);
            this.expandButton.ImeMode = ImeMode.NoControl;
            this.expandButton.Location = new Point(881, 350);
            this.expandButton.Name = "expandButton";
            this.expandButton.Size = new Size(26, 80);
            this.expandButton.TabIndex = 1;
            this.expandButton.Text = "》";
            this.toolTip1.SetToolTip(this.expandButton, "タグリストの表示領域を拡大／縮小します。");
            this.expandButton.UseVisualStyleBackColor = true;
            this.expandButton.Click += new EventHandler(this.expandButton_Click);
            // 
            // SetPanel_lvlUpButton
            // 
            this.SetPanel_lvlUpButton.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lvlUpButton.ImeMode = ImeMode.NoControl;
            this.SetPanel_lvlUpButton.Location = new Point(103, 77);
            this.SetPanel_lvlUpButton.Name = "SetPanel_lvlUpButton";
            this.SetPanel_lvlUpButton.Size = new Size(36, 36);
            this.SetPanel_lvlUpButton.TabIndex = 101;
            this.SetPanel_lvlUpButton.Text = "▲";
            this.toolTip1.SetToolTip(this.SetPanel_lvlUpButton, "出力レベルを上げます。");
            this.SetPanel_lvlUpButton.UseVisualStyleBackColor = true;
            this.SetPanel_lvlUpButton.Click += new EventHandler(this.SetPanel_lvlUpButton_Click);
            // 
            // SetPanel_lvlDnButton
            // 
            this.SetPanel_lvlDnButton.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lvlDnButton.ImeMode = ImeMode.NoControl;
            this.SetPanel_lvlDnButton.Location = new Point(151, 77);
            this.SetPanel_lvlDnButton.Name = "SetPanel_lvlDnButton";
            this.SetPanel_lvlDnButton.Size = new Size(36, 36);
            this.SetPanel_lvlDnButton.TabIndex = 201;
            this.SetPanel_lvlDnButton.Text = "▼";
            this.toolTip1.SetToolTip(this.SetPanel_lvlDnButton, "出力レベルを下げます。");
            this.SetPanel_lvlDnButton.UseVisualStyleBackColor = true;
            this.SetPanel_lvlDnButton.Click += new EventHandler(this.SetPanel_lvlDnButton_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.ImeMode = ImeMode.NoControl;
            this.pictureBox1.Location = new Point(2, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(172, 38);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("メイリオ", 18F, FontStyle.Bold);
            this.lblTitle.ImeMode = ImeMode.NoControl;
            this.lblTitle.Location = new Point(179, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(0, 36);
            this.lblTitle.TabIndex = 32;
            // 
            // lblTotalSeconds
            // 
            this.lblTotalSeconds.AutoSize = true;
            this.lblTotalSeconds.Font = new Font("メイリオ", 11.07692F);
            this.lblTotalSeconds.ImeMode = ImeMode.NoControl;
            this.lblTotalSeconds.Location = new Point(279, 64);
            this.lblTotalSeconds.Name = "lblTotalSeconds";
            this.lblTotalSeconds.Size = new Size(138, 23);
            this.lblTotalSeconds.TabIndex = 34;
            this.lblTotalSeconds.Text = "( 経過秒数： 0秒 )";
            this.toolTip1.SetToolTip(this.lblTotalSeconds, "経過秒数：読取開始からの経過時間です。\r\n合計リード数：全タグリストのリード数の合計です。\r\n合計リード数/秒：合計リード数を経過秒数で割った値です(読取終了時のみ表示)。\r\nリード数/秒：最近の読取周期における読取レートです(読取開始中のみ表示)。");
            // 
            // lblTotalReadsTxt
            // 
            this.lblTotalReadsTxt.AutoSize = true;
            this.lblTotalReadsTxt.Font = new Font("メイリオ", 18F, FontStyle.Bold);
            this.lblTotalReadsTxt.ImeMode = ImeMode.NoControl;
            this.lblTotalReadsTxt.Location = new Point(965, 12);
            this.lblTotalReadsTxt.Name = "lblTotalReadsTxt";
            this.lblTotalReadsTxt.Size = new Size(199, 36);
            this.lblTotalReadsTxt.TabIndex = 35;
            this.lblTotalReadsTxt.Text = "合計リスト数：0";
            this.toolTip1.SetToolTip(this.lblTotalReadsTxt, "合計リスト数：読取開始から読み取ったタグリストのリスト行数です。");
            // 
            // lblActiveReads
            // 
            this.lblActiveReads.AutoSize = true;
            this.lblActiveReads.Font = new Font("メイリオ", 10F);
            this.lblActiveReads.ImeMode = ImeMode.NoControl;
            this.lblActiveReads.Location = new Point(1010, 45);
            this.lblActiveReads.Name = "lblActiveReads";
            this.lblActiveReads.Size = new Size(115, 21);
            this.lblActiveReads.TabIndex = 36;
            this.lblActiveReads.Text = "(アクティブ：0)";
            this.toolTip1.SetToolTip(this.lblActiveReads, "アクティブ：最近の読取周期で応答があったタグの数です。");
            // 
            // SetPanel_lblFilter
            // 
            this.SetPanel_lblFilter.AutoSize = true;
            this.SetPanel_lblFilter.Font = new Font("メイリオ", 11F);
            this.SetPanel_lblFilter.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblFilter.Location = new Point(17, 395);
            this.SetPanel_lblFilter.Name = "SetPanel_lblFilter";
            this.SetPanel_lblFilter.Size = new Size(98, 23);
            this.SetPanel_lblFilter.TabIndex = 36;
            this.SetPanel_lblFilter.Text = "EPCフィルタ";
            this.toolTip1.SetToolTip(this.SetPanel_lblFilter, "読取対象となるタグのEPCによりフィルタをかけてタグを制限します。\r\n 16進数(2バイト毎にハイフン付加)を指定します。（入力例：3005-00af-33） \r\n前方一致です。フィルタを指定しない場合は未入力にします。");
            // 
            // SetPanel_TextIpAddress
            // 
            this.SetPanel_TextIpAddress.CharacterCasing = CharacterCasing.Upper;
            this.SetPanel_TextIpAddress.Font = new Font("Consolas", 12.22642F);
            this.SetPanel_TextIpAddress.ImeMode = ImeMode.Disable;
            this.SetPanel_TextIpAddress.Location = new Point(148, 34);
            this.SetPanel_TextIpAddress.MaxLength = 20;
            this.SetPanel_TextIpAddress.Name = "SetPanel_TextIpAddress";
            this.SetPanel_TextIpAddress.Size = new Size(148, 27);
            this.SetPanel_TextIpAddress.TabIndex = 100;
            this.SetPanel_TextIpAddress.DoubleClick += new EventHandler(this.SetPanel_TextIpAddress_DoubleClick);
            this.SetPanel_TextIpAddress.LostFocus += new EventHandler(this.SetPanel_TextIpAddress_LostFocus);
            // 
            // SetPanel_lblLevel
            // 
            this.SetPanel_lblLevel.AutoSize = true;
            this.SetPanel_lblLevel.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lblLevel.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblLevel.Location = new Point(17, 84);
            this.SetPanel_lblLevel.Name = "SetPanel_lblLevel";
            this.SetPanel_lblLevel.Size = new Size(85, 23);
            this.SetPanel_lblLevel.TabIndex = 6;
            this.SetPanel_lblLevel.Text = "出力レベル";
            this.toolTip1.SetToolTip(this.SetPanel_lblLevel, "RFIDリーダが送信する電波の出力レベルです。機種により送信できるレベル範囲が異なります。");
            // 
            // SetPanel_cmbLevel
            // 
            this.SetPanel_cmbLevel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbLevel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbLevel.Font = new Font("メイリオ", 11F);
            this.SetPanel_cmbLevel.FormattingEnabled = true;
            this.SetPanel_cmbLevel.Location = new Point(201, 78);
            this.SetPanel_cmbLevel.Margin = new Padding(0);
            this.SetPanel_cmbLevel.Name = "SetPanel_cmbLevel";
            this.SetPanel_cmbLevel.Size = new Size(95, 31);
            this.SetPanel_cmbLevel.TabIndex = 9;
            this.SetPanel_cmbLevel.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbLevel_SelectedIndexChanged);
            // 
            // SetPanel_lblIpAddress
            // 
            this.SetPanel_lblIpAddress.AutoSize = true;
            this.SetPanel_lblIpAddress.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lblIpAddress.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblIpAddress.Location = new Point(17, 29);
            this.SetPanel_lblIpAddress.Name = "SetPanel_lblIpAddress";
            this.SetPanel_lblIpAddress.Size = new Size(130, 23);
            this.SetPanel_lblIpAddress.TabIndex = 14;
            this.SetPanel_lblIpAddress.Text = "IPアドレスまたは";
            // 
            // SetPanel_lblIpAddress2
            // 
            this.SetPanel_lblIpAddress2.AutoSize = true;
            this.SetPanel_lblIpAddress2.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lblIpAddress2.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblIpAddress2.Location = new Point(17, 49);
            this.SetPanel_lblIpAddress2.Name = "SetPanel_lblIpAddress2";
            this.SetPanel_lblIpAddress2.Size = new Size(88, 23);
            this.SetPanel_lblIpAddress2.TabIndex = 14;
            this.SetPanel_lblIpAddress2.Text = "COMポート";
            this.toolTip1.SetToolTip(this.SetPanel_lblIpAddress2, "HTTP APIで接続をする場合はRFIDリーダが使用するIPアドレスを入力します。（入力例：192.168.200.100）\r\nシリアル接続をする場合はRFIDリーダが接続しているCOMポート番号を入力します。(入力例：COM17)\r\nテキストボックスをダブルクリックすると選択可能なCOMポートをリストから選択できます。\r\nLLRPで接続する場合は IPアドレス:5084を入力します。（入力例：192.168.200.100:5084）\r\n注意：LLRPで接続すると 省電力,自動終了,トリガなどの機能が制限されます。");
            // 
            // SetPanel_lblChannel
            // 
            this.SetPanel_lblChannel.AutoSize = true;
            this.SetPanel_lblChannel.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lblChannel.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblChannel.Location = new Point(17, 189);
            this.SetPanel_lblChannel.Name = "SetPanel_lblChannel";
            this.SetPanel_lblChannel.Size = new Size(115, 23);
            this.SetPanel_lblChannel.TabIndex = 17;
            this.SetPanel_lblChannel.Text = "周波数チャネル";
            this.toolTip1.SetToolTip(this.SetPanel_lblChannel, "RFIDリーダが送信する電波が使用する周波数です。0を選択すると使用できる全チャネルを順番に使用します。機種により使用できるチャネルは異なります。\r\n LLRPでは0は選択できません。");
            // 
            // SetPanel_lblAntenna
            // 
            this.SetPanel_lblAntenna.AutoSize = true;
            this.SetPanel_lblAntenna.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lblAntenna.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblAntenna.Location = new Point(17, 127);
            this.SetPanel_lblAntenna.Name = "SetPanel_lblAntenna";
            this.SetPanel_lblAntenna.Size = new Size(115, 23);
            this.SetPanel_lblAntenna.TabIndex = 17;
            this.SetPanel_lblAntenna.Text = "アンテナポート";
            this.toolTip1.SetToolTip(this.SetPanel_lblAntenna, "RFIDリーダが使用するアンテナポートです。複数同時選択することで順番に使用します。機種により使用できるアンテナは異なります。");
            // 
            // SetPanel_chkAnt1
            // 
            this.SetPanel_chkAnt1.AutoSize = true;
            this.SetPanel_chkAnt1.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_chkAnt1.Location = new Point(148, 124);
            this.SetPanel_chkAnt1.Name = "SetPanel_chkAnt1";
            this.SetPanel_chkAnt1.Size = new Size(38, 27);
            this.SetPanel_chkAnt1.TabIndex = 20;
            this.SetPanel_chkAnt1.Text = "1";
            this.SetPanel_chkAnt1.UseVisualStyleBackColor = true;
            this.SetPanel_chkAnt1.CheckedChanged += new EventHandler(this.SetPanel_chkAnt1_CheckStateChanged);
            // 
            // SetPanel_chkAnt2
            // 
            this.SetPanel_chkAnt2.AutoSize = true;
            this.SetPanel_chkAnt2.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_chkAnt2.Location = new Point(188, 124);
            this.SetPanel_chkAnt2.Name = "SetPanel_chkAnt2";
            this.SetPanel_chkAnt2.Size = new Size(38, 27);
            this.SetPanel_chkAnt2.TabIndex = 20;
            this.SetPanel_chkAnt2.Text = "2";
            this.SetPanel_chkAnt2.UseVisualStyleBackColor = true;
            this.SetPanel_chkAnt2.CheckedChanged += new EventHandler(this.SetPanel_chkAnt2_CheckStateChanged);
            // 
            // SetPanel_chkAnt3
            // 
            this.SetPanel_chkAnt3.AutoSize = true;
            this.SetPanel_chkAnt3.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_chkAnt3.Location = new Point(228, 124);
            this.SetPanel_chkAnt3.Name = "SetPanel_chkAnt3";
            this.SetPanel_chkAnt3.Size = new Size(38, 27);
            this.SetPanel_chkAnt3.TabIndex = 20;
            this.SetPanel_chkAnt3.Text = "3";
            this.SetPanel_chkAnt3.UseVisualStyleBackColor = true;
            this.SetPanel_chkAnt3.CheckedChanged += new EventHandler(this.SetPanel_chkAnt3_CheckStateChanged);
            // 
            // SetPanel_chkAnt4
            // 
            this.SetPanel_chkAnt4.AutoSize = true;
            this.SetPanel_chkAnt4.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_chkAnt4.Location = new Point(268, 124);
            this.SetPanel_chkAnt4.Name = "SetPanel_chkAnt4";
            this.SetPanel_chkAnt4.Size = new Size(38, 27);
            this.SetPanel_chkAnt4.TabIndex = 20;
            this.SetPanel_chkAnt4.Text = "4";
            this.SetPanel_chkAnt4.UseVisualStyleBackColor = true;
            this.SetPanel_chkAnt4.CheckedChanged += new EventHandler(this.SetPanel_chkAnt4_CheckStateChanged);
            // 
            // SetPanel_chkAnt5
            // 
            this.SetPanel_chkAnt5.AutoSize = true;
            this.SetPanel_chkAnt5.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_chkAnt5.Location = new Point(148, 150);
            this.SetPanel_chkAnt5.Name = "SetPanel_chkAnt5";
            this.SetPanel_chkAnt5.Size = new Size(38, 27);
            this.SetPanel_chkAnt5.TabIndex = 20;
            this.SetPanel_chkAnt5.Text = "5";
            this.SetPanel_chkAnt5.UseVisualStyleBackColor = true;
            this.SetPanel_chkAnt5.CheckedChanged += new EventHandler(this.SetPanel_chkAnt5_CheckStateChanged);
            // 
            // SetPanel_chkAnt6
            // 
            this.SetPanel_chkAnt6.AutoSize = true;
            this.SetPanel_chkAnt6.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_chkAnt6.Location = new Point(188, 150);
            this.SetPanel_chkAnt6.Name = "SetPanel_chkAnt6";
            this.SetPanel_chkAnt6.Size = new Size(38, 27);
            this.SetPanel_chkAnt6.TabIndex = 20;
            this.SetPanel_chkAnt6.Text = "6";
            this.SetPanel_chkAnt6.UseVisualStyleBackColor = true;
            this.SetPanel_chkAnt6.CheckedChanged += new EventHandler(this.SetPanel_chkAnt6_CheckStateChanged);
            // 
            // SetPanel_chkPsave
            // 
            this.SetPanel_chkPsave.AutoSize = true;
            this.SetPanel_chkPsave.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_chkPsave.Location = new Point(228, 150);
            this.SetPanel_chkPsave.Name = "SetPanel_chkPsave";
            this.SetPanel_chkPsave.Size = new Size(74, 27);
            this.SetPanel_chkPsave.TabIndex = 20;
            this.SetPanel_chkPsave.Text = "省電力";
            this.toolTip1.SetToolTip(this.SetPanel_chkPsave, "省電力を有効にすると、応答がない状態で読取を続けた時に自動的に送信時間を短くします。LLRPでは機能しません。");
            this.SetPanel_chkPsave.UseVisualStyleBackColor = true;
            this.SetPanel_chkPsave.CheckedChanged += new EventHandler(this.SetPanel_chkPsave_CheckStateChanged);
            // 
            // SetPanel_chkado
            // 
            this.SetPanel_chkado.Name = "SetPanel_chkado";
            this.SetPanel_chkado.Visible = false;
            // 
            // SetPanel_chkChannel
            // 
            this.SetPanel_chkChannel.Name = "SetPanel_chkChannel";
            this.SetPanel_chkChannel.Visible = false;
            // 
            // SetPanel
            // 
            this.SetPanel.Controls.Add(this.SetPanel_RadioDirection);
            this.SetPanel.Controls.Add(this.SetPanel_RadioMargin);
            this.SetPanel.Controls.Add(this.SetPanel_btnOthers);
            this.SetPanel.Controls.Add(this.SetPanel_btnDir);
            this.SetPanel.Controls.Add(this.SetPanel_btnCsv);
            this.SetPanel.Controls.Add(this.SetPanel_cmbIp);
            this.SetPanel.Controls.Add(this.SetPanel_lblFilter_sub);
            this.SetPanel.Controls.Add(this.SetPanel_btnFilter);
            this.SetPanel.Controls.Add(this.SetPanel_textFilter);
            this.SetPanel.Controls.Add(this.SetPanel_cmbChannel);
            this.SetPanel.Controls.Add(this.SetPanel_cmbCycle);
            this.SetPanel.Controls.Add(this.SetPanel_lblCycle);
            this.SetPanel.Controls.Add(this.SetPanel_cmbSuppress);
            this.SetPanel.Controls.Add(this.SetPanel_lblSuppress);
            this.SetPanel.Controls.Add(this.SetPanel_lblChannel);
            this.SetPanel.Controls.Add(this.SetPanel_lblAntenna);
            this.SetPanel.Controls.Add(this.SetPanel_chkAnt1);
            this.SetPanel.Controls.Add(this.SetPanel_chkAnt2);
            this.SetPanel.Controls.Add(this.SetPanel_chkAnt3);
            this.SetPanel.Controls.Add(this.SetPanel_chkAnt4);
            this.SetPanel.Controls.Add(this.SetPanel_chkAnt5);
            this.SetPanel.Controls.Add(this.SetPanel_chkAnt6);
            this.SetPanel.Controls.Add(this.SetPanel_chkPsave);
            this.SetPanel.Controls.Add(this.SetPanel_chkado);
            this.SetPanel.Controls.Add(this.SetPanel_chkChannel);
            this.SetPanel.Controls.Add(this.SetPanel_lblIpAddress);
            this.SetPanel.Controls.Add(this.SetPanel_lblIpAddress2);
            this.SetPanel.Controls.Add(this.SetPanel_lblReadMode);
            this.SetPanel.Controls.Add(this.SetPanel_cmbReadMode);
            this.SetPanel.Controls.Add(this.SetPanel_cmbReadSec);
            this.SetPanel.Controls.Add(this.SetPanel_cmbLevel);
            this.SetPanel.Controls.Add(this.SetPanel_lblReadSec);
            this.SetPanel.Controls.Add(this.SetPanel_lblLevel);
            this.SetPanel.Controls.Add(this.SetPanel_TextIpAddress);
            this.SetPanel.Controls.Add(this.SetPanel_lvlUpButton);
            this.SetPanel.Controls.Add(this.SetPanel_lvlDnButton);
            this.SetPanel.Controls.Add(this.SetPanel_RadioInv);
            this.SetPanel.Controls.Add(this.SetPanel_RadioMem);
            this.SetPanel.Controls.Add(this.SetPanel_lblFilter);
            this.SetPanel.Font = new Font("メイリオ", 11F);
            this.SetPanel.Location = new Point(928, 65);
            this.SetPanel.Name = "SetPanel";
            this.SetPanel.Size = new Size(324, 629);
            this.SetPanel.TabIndex = 37;
            this.SetPanel.TabStop = false;
            this.SetPanel.Text = "設定";
            // 
            // SetPanel_RadioDirection
            // 
            this.SetPanel_RadioDirection.AutoSize = true;
            this.SetPanel_RadioDirection.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_RadioDirection.ImeMode = ImeMode.NoControl;
            this.SetPanel_RadioDirection.Location = new Point(17, 555);
            this.SetPanel_RadioDirection.Name = "SetPanel_RadioDirection";
            this.SetPanel_RadioDirection.Size = new Size(306, 27);
            this.SetPanel_RadioDirection.TabIndex = 622;
            this.SetPanel_RadioDirection.TabStop = true;
            this.SetPanel_RadioDirection.Text = "読取開始で入退室テスト(α版)を実行する";
            this.toolTip1.SetToolTip(this.SetPanel_RadioDirection, "読取開始で入退室を判定し、結果を画面上に表示します。\r\n この機能はテスト段階のものであり、動作が安定しない場合があります。");
            this.SetPanel_RadioDirection.UseVisualStyleBackColor = true;
            this.SetPanel_RadioDirection.CheckedChanged += new EventHandler(this.SetPanel_Radio_CheckedChanged);
            // 
            // SetPanel_RadioMargin
            // 
            this.SetPanel_RadioMargin.AutoSize = true;
            this.SetPanel_RadioMargin.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_RadioMargin.ImeMode = ImeMode.NoControl;
            this.SetPanel_RadioMargin.Location = new Point(17, 523);
            this.SetPanel_RadioMargin.Name = "SetPanel_RadioMargin";
            this.SetPanel_RadioMargin.Size = new Size(298, 27);
            this.SetPanel_RadioMargin.TabIndex = 621;
            this.SetPanel_RadioMargin.TabStop = true;
            this.SetPanel_RadioMargin.Text = "読取開始でレベル変動テストを実行する";
            this.toolTip1.SetToolTip(this.SetPanel_RadioMargin, "読取開始で出力レベルを徐々に上げていき、読取結果の変化を画面上に表示します。");
            this.SetPanel_RadioMargin.UseVisualStyleBackColor = true;
            this.SetPanel_RadioMargin.CheckedChanged += new EventHandler(this.SetPanel_Radio_CheckedChanged);
            // 
            // SetPanel_btnOthers
            // 
            this.SetPanel_btnOthers.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.SetPanel_btnOthers.ImeMode = ImeMode.NoControl;
            this.SetPanel_btnOthers.Location = new Point(215, 598);
            this.SetPanel_btnOthers.Name = "SetPanel_btnOthers";
            this.SetPanel_btnOthers.Size = new Size(90, 24);
            this.SetPanel_btnOthers.TabIndex = 620;
            this.SetPanel_btnOthers.Text = "詳細設定";
            this.SetPanel_btnOthers.UseVisualStyleBackColor = true;
            this.SetPanel_btnOthers.Click += new EventHandler(this.SetPanel_btnOthers_Click);
            // 
            // SetPanel_btnDir
            // 
            this.SetPanel_btnDir.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.SetPanel_btnDir.ImeMode = ImeMode.NoControl;
            this.SetPanel_btnDir.Location = new Point(115, 598);
            this.SetPanel_btnDir.Name = "SetPanel_btnDir";
            this.SetPanel_btnDir.Size = new Size(90, 24);
            this.SetPanel_btnDir.TabIndex = 620;
            this.SetPanel_btnDir.Text = "入退室ﾃｽﾄ設定";
            this.SetPanel_btnDir.UseVisualStyleBackColor = true;
            this.SetPanel_btnDir.Click += new EventHandler(this.SetPanel_btnDir_Click);
            // 
            // SetPanel_btnCsv
            // 
            this.SetPanel_btnCsv.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.SetPanel_btnCsv.ImeMode = ImeMode.NoControl;
            this.SetPanel_btnCsv.Location = new Point(15, 598);
            this.SetPanel_btnCsv.Name = "SetPanel_btnCsv";
            this.SetPanel_btnCsv.Size = new Size(90, 24);
            this.SetPanel_btnCsv.TabIndex = 620;
            this.SetPanel_btnCsv.Text = "EPCﾛｸﾞ表示";
            this.SetPanel_btnCsv.UseVisualStyleBackColor = true;
            this.SetPanel_btnCsv.Click += new EventHandler(this.SetPanel_btnCsv_Click);
            this.toolTip1.SetToolTip(this.SetPanel_btnCsv, "読取開始中に読み取ったタグのEPCを時系列に表示します。★注意：speedway(LLRP)で取得したEPCは表示されません。");
            // 
            // SetPanel_cmbIp
            // 
            this.SetPanel_cmbIp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbIp.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbIp.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_cmbIp.FormattingEnabled = true;
            this.SetPanel_cmbIp.Location = new Point(148, 34);
            this.SetPanel_cmbIp.Margin = new Padding(0);
            this.SetPanel_cmbIp.Name = "SetPanel_cmbIp";
            this.SetPanel_cmbIp.Size = new Size(148, 31);
            this.SetPanel_cmbIp.TabIndex = 619;
            this.SetPanel_cmbIp.Visible = false;
            this.SetPanel_cmbIp.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbIp_SelectedIndexChanged);
            // 
            // SetPanel_lblFilter_sub
            // 
            this.SetPanel_lblFilter_sub.AutoSize = true;
            this.SetPanel_lblFilter_sub.Font = new Font("メイリオ", 9F);
            this.SetPanel_lblFilter_sub.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblFilter_sub.Location = new Point(121, 398);
            this.SetPanel_lblFilter_sub.Name = "SetPanel_lblFilter_sub";
            this.SetPanel_lblFilter_sub.Size = new Size(0, 18);
            this.SetPanel_lblFilter_sub.TabIndex = 404;
            // 
            // SetPanel_btnFilter
            // 
            this.SetPanel_btnFilter.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_btnFilter.ImeMode = ImeMode.NoControl;
            this.SetPanel_btnFilter.Location = new Point(252, 415);
            this.SetPanel_btnFilter.Name = "SetPanel_btnFilter";
            this.SetPanel_btnFilter.Size = new Size(44, 36);
            this.SetPanel_btnFilter.TabIndex = 403;
            this.SetPanel_btnFilter.Text = "set";
            this.toolTip1.SetToolTip(this.SetPanel_btnFilter, "フィルタを設定します。");
            this.SetPanel_btnFilter.UseVisualStyleBackColor = true;
            this.SetPanel_btnFilter.Click += new EventHandler(this.SetPanel_btnFilter_Click);
            // 
            // SetPanel_textFilter
            // 
            this.SetPanel_textFilter.CharacterCasing = CharacterCasing.Upper;
            this.SetPanel_textFilter.Font = new Font("Consolas", 12.22642F);
            this.SetPanel_textFilter.ImeMode = ImeMode.Disable;
            this.SetPanel_textFilter.Location = new Point(21, 420);
            this.SetPanel_textFilter.MaxLength = 29;
            this.SetPanel_textFilter.Name = "SetPanel_textFilter";
            this.SetPanel_textFilter.Size = new Size(225, 27);
            this.SetPanel_textFilter.TabIndex = 402;
            this.SetPanel_textFilter.LostFocus += new EventHandler(this.SetPanel_textFilter_LostFocus);
            // 
            // SetPanel_cmbChannel
            // 
            this.SetPanel_cmbChannel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbChannel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbChannel.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_cmbChannel.FormattingEnabled = true;
            this.SetPanel_cmbChannel.Location = new Point(137, 186);
            this.SetPanel_cmbChannel.Margin = new Padding(0);
            this.SetPanel_cmbChannel.Name = "SetPanel_cmbChannel";
            this.SetPanel_cmbChannel.Size = new Size(160, 31);
            this.SetPanel_cmbChannel.TabIndex = 401;
            this.SetPanel_cmbChannel.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbChannel_SelectedIndexChanged);
            // 
            // SetPanel_cmbCycle
            // 
            this.SetPanel_cmbCycle.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbCycle.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbCycle.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_cmbCycle.FormattingEnabled = true;
            this.SetPanel_cmbCycle.Location = new Point(196, 356);
            this.SetPanel_cmbCycle.Margin = new Padding(0);
            this.SetPanel_cmbCycle.Name = "SetPanel_cmbCycle";
            this.SetPanel_cmbCycle.Size = new Size(100, 31);
            this.SetPanel_cmbCycle.TabIndex = 21;
            this.SetPanel_cmbCycle.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbCycle_SelectedIndexChanged);
            // 
            // SetPanel_lblCycle
            // 
            this.SetPanel_lblCycle.AutoSize = true;
            this.SetPanel_lblCycle.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lblCycle.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblCycle.Location = new Point(17, 359);
            this.SetPanel_lblCycle.Name = "SetPanel_lblCycle";
            this.SetPanel_lblCycle.Size = new Size(131, 23);
            this.SetPanel_lblCycle.TabIndex = 20;
            this.SetPanel_lblCycle.Text = "自動終了(ﾘｰﾄﾞ数)";
            this.toolTip1.SetToolTip(this.SetPanel_lblCycle, "読取開始をしてから一定のリード数を満たすと自動的に終了します。\r\n（同時に多数のタグをリードする場合、指定数を超過する場合があります）LLRPではこの設定は無効になります。");
            // 
            // SetPanel_cmbSuppress
            // 
            this.SetPanel_cmbSuppress.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbSuppress.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbSuppress.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_cmbSuppress.FormattingEnabled = true;
            this.SetPanel_cmbSuppress.Location = new Point(156, 229);
            this.SetPanel_cmbSuppress.Margin = new Padding(0);
            this.SetPanel_cmbSuppress.Name = "SetPanel_cmbSuppress";
            this.SetPanel_cmbSuppress.Size = new Size(140, 31);
            this.SetPanel_cmbSuppress.TabIndex = 19;
            this.SetPanel_cmbSuppress.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbSuppress_SelectedIndexChanged);
            // 
            // SetPanel_lblSuppress
            // 
            this.SetPanel_lblSuppress.AutoSize = true;
            this.SetPanel_lblSuppress.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lblSuppress.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblSuppress.Location = new Point(17, 232);
            this.SetPanel_lblSuppress.Name = "SetPanel_lblSuppress";
            this.SetPanel_lblSuppress.Size = new Size(100, 23);
            this.SetPanel_lblSuppress.TabIndex = 18;
            this.SetPanel_lblSuppress.Text = "タグ応答抑制";
            this.toolTip1.SetToolTip(this.SetPanel_lblSuppress, "Session0にすると、タグは可能なかぎり応答を返します。\r\nSession1にすると、タグは応答を数秒に一度に抑制します。\r\nSession2またはTagFocusにすると、タグは応答を一度のみ返します（RFIDリーダがタグに電力を供給している間抑制します）。");
            // 
            // SetPanel_lblReadMode
            // 
            this.SetPanel_lblReadMode.AutoSize = true;
            this.SetPanel_lblReadMode.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lblReadMode.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblReadMode.Location = new Point(17, 275);
            this.SetPanel_lblReadMode.Name = "SetPanel_lblReadMode";
            this.SetPanel_lblReadMode.Size = new Size(70, 23);
            this.SetPanel_lblReadMode.TabIndex = 12;
            this.SetPanel_lblReadMode.Text = "変調方式";
            this.toolTip1.SetToolTip(this.SetPanel_lblReadMode, "変調方式のプロファイルをモード0-1から指定します。");
            // 
            // SetPanel_cmbReadMode
            // 
            this.SetPanel_cmbReadMode.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbReadMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbReadMode.Font = new Font("メイリオ", 11F);
            this.SetPanel_cmbReadMode.FormattingEnabled = true;
            this.SetPanel_cmbReadMode.Location = new Point(156, 272);
            this.SetPanel_cmbReadMode.Margin = new Padding(0);
            this.SetPanel_cmbReadMode.Name = "SetPanel_cmbReadMode";
            this.SetPanel_cmbReadMode.Size = new Size(140, 31);
            this.SetPanel_cmbReadMode.TabIndex = 11;
            this.SetPanel_cmbReadMode.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbReadMode_SelectedIndexChanged);
            // 
            // SetPanel_cmbReadSec
            // 
            this.SetPanel_cmbReadSec.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbReadSec.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbReadSec.Font = new Font("メイリオ", 11F);
            this.SetPanel_cmbReadSec.FormattingEnabled = true;
            this.SetPanel_cmbReadSec.Location = new Point(196, 314);
            this.SetPanel_cmbReadSec.Margin = new Padding(0);
            this.SetPanel_cmbReadSec.Name = "SetPanel_cmbReadSec";
            this.SetPanel_cmbReadSec.Size = new Size(100, 31);
            this.SetPanel_cmbReadSec.TabIndex = 10;
            this.SetPanel_cmbReadSec.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbReadSec_SelectedIndexChanged);
            // 
            // SetPanel_lblReadSec
            // 
            this.SetPanel_lblReadSec.AutoSize = true;
            this.SetPanel_lblReadSec.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_lblReadSec.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblReadSec.Location = new Point(17, 317);
            this.SetPanel_lblReadSec.Name = "SetPanel_lblReadSec";
            this.SetPanel_lblReadSec.Size = new Size(114, 23);
            this.SetPanel_lblReadSec.TabIndex = 106;
            this.SetPanel_lblReadSec.Text = "自動終了(時間)";
            this.toolTip1.SetToolTip(this.SetPanel_lblReadSec, "読取開始をしてから一定時間を経過すると自動的に終了します。\r\n（メモリリード時または多数のアンテナを有効にすると1サイクルの処理時間がかかるため、指定した時間を超過する場合があります）\r\n LLRPではこの設定は無効になります。");
            // 
            // SetPanel_RadioInv
            // 
            this.SetPanel_RadioInv.AutoSize = true;
            this.SetPanel_RadioInv.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_RadioInv.ImeMode = ImeMode.NoControl;
            this.SetPanel_RadioInv.Location = new Point(17, 459);
            this.SetPanel_RadioInv.Name = "SetPanel_RadioInv";
            this.SetPanel_RadioInv.Size = new Size(268, 27);
            this.SetPanel_RadioInv.TabIndex = 400;
            this.SetPanel_RadioInv.TabStop = true;
            this.SetPanel_RadioInv.Text = "読取開始でインベントリを実行する";
            this.toolTip1.SetToolTip(this.SetPanel_RadioInv, "読取開始中はインベントリコマンドを実行して、タグのEPCのみを読取ります。");
            this.SetPanel_RadioInv.UseVisualStyleBackColor = true;
            this.SetPanel_RadioInv.CheckedChanged += new EventHandler(this.SetPanel_Radio_CheckedChanged);
            // 
            // SetPanel_RadioMem
            // 
            this.SetPanel_RadioMem.AutoSize = true;
            this.SetPanel_RadioMem.Font = new Font("メイリオ", 11.07692F);
            this.SetPanel_RadioMem.ImeMode = ImeMode.NoControl;
            this.SetPanel_RadioMem.Location = new Point(17, 491);
            this.SetPanel_RadioMem.Name = "SetPanel_RadioMem";
            this.SetPanel_RadioMem.Size = new Size(283, 27);
            this.SetPanel_RadioMem.TabIndex = 400;
            this.SetPanel_RadioMem.TabStop = true;
            this.SetPanel_RadioMem.Text = "読取開始でタグの各種メモリを読取る";
            this.toolTip1.SetToolTip(this.SetPanel_RadioMem, "読取開始中はアクセスマンド(リード)を実行して、タグに搭載されている各種メモリ（ユーザメモリ、TID、パスワード、EPC）を読取ります。");
            this.SetPanel_RadioMem.UseVisualStyleBackColor = true;
            this.SetPanel_RadioMem.CheckedChanged += new EventHandler(this.SetPanel_Radio_CheckedChanged);
            // 
            // UserPanel_RadioStr
            // 
            this.UserPanel_RadioStr.AutoSize = true;
            this.UserPanel_RadioStr.Font = new Font("メイリオ", 8F);
            this.UserPanel_RadioStr.ImeMode = ImeMode.NoControl;
            this.UserPanel_RadioStr.Location = new Point(40, 200);
            this.UserPanel_RadioStr.Name = "UserPanel_RadioStr";
            this.UserPanel_RadioStr.Size = new Size(69, 21);
            this.UserPanel_RadioStr.TabIndex = 200;
            this.UserPanel_RadioStr.TabStop = true;
            this.UserPanel_RadioStr.Text = "(文字列)";
            this.UserPanel_RadioStr.UseVisualStyleBackColor = true;
            // 
            // UserPanel_RadioHex
            // 
            this.UserPanel_RadioHex.AutoSize = true;
            this.UserPanel_RadioHex.Font = new Font("メイリオ", 8F);
            this.UserPanel_RadioHex.ImeMode = ImeMode.NoControl;
            this.UserPanel_RadioHex.Location = new Point(40, 162);
            this.UserPanel_RadioHex.Name = "UserPanel_RadioHex";
            this.UserPanel_RadioHex.Size = new Size(72, 21);
            this.UserPanel_RadioHex.TabIndex = 300;
            this.UserPanel_RadioHex.TabStop = true;
            this.UserPanel_RadioHex.Text = "(16進数)";
            this.UserPanel_RadioHex.UseVisualStyleBackColor = true;
            // 
            // EpcPanel
            // 
            this.EpcPanel.BorderStyle = BorderStyle.FixedSingle;
            this.EpcPanel.Controls.Add(this.EpcPanel_LogButton);
            this.EpcPanel.Controls.Add(this.EpcPanel_CautionLabel);
            this.EpcPanel.Controls.Add(this.EpcPanel_lblPass);
            this.EpcPanel.Controls.Add(this.EpcPanel_TextPass);
            this.EpcPanel.Controls.Add(this.EpcPanel_haifun5);
            this.EpcPanel.Controls.Add(this.EpcPanel_haifun4);
            this.EpcPanel.Controls.Add(this.EpcPanel_haifun3);
            this.EpcPanel.Controls.Add(this.EpcPanel_haifun2);
            this.EpcPanel.Controls.Add(this.EpcPanel_haifun1);
            this.EpcPanel.Controls.Add(this.EpcPanel_CloseButton);
            this.EpcPanel.Controls.Add(this.EpcPanel_OkButton);
            this.EpcPanel.Controls.Add(this.EpcPanel_Box6);
            this.EpcPanel.Controls.Add(this.EpcPanel_Box5);
            this.EpcPanel.Controls.Add(this.EpcPanel_Box4);
            this.EpcPanel.Controls.Add(this.EpcPanel_Box3);
            this.EpcPanel.Controls.Add(this.EpcPanel_Box2);
            this.EpcPanel.Controls.Add(this.EpcPanel_Box1);
            this.EpcPanel.Controls.Add(this.EpcPanel_lblAfterChange);
            this.EpcPanel.Controls.Add(this.EpcPanel_lblTitle);
            this.EpcPanel.Location = new Point(26, 240);
            this.EpcPanel.Name = "EpcPanel";
            this.EpcPanel.Size = new Size(570, 200);
            this.EpcPanel.TabIndex = 138;
            this.EpcPanel.Visible = false;
            this.EpcPanel.MouseDown += new MouseEventHandler(this.EpcPanel_MouseDown);
            // 
            // EpcPanel_LogButton
            // 
            this.EpcPanel_LogButton.Font = new Font("メイリオ", 11.07692F);
            this.EpcPanel_LogButton.ImeMode = ImeMode.NoControl;
            this.EpcPanel_LogButton.Location = new Point(24, 145);
            this.EpcPanel_LogButton.Name = "EpcPanel_LogButton";
            this.EpcPanel_LogButton.Size = new Size(65, 28);
            this.EpcPanel_LogButton.TabIndex = 127;
            this.EpcPanel_LogButton.Text = "ログ";
            this.EpcPanel_LogButton.UseVisualStyleBackColor = true;
            this.EpcPanel_LogButton.Click += new EventHandler(this.PassPanel_LogButton_Click);
            // 
            // EpcPanel_CautionLabel
            // 
            this.EpcPanel_CautionLabel.AutoSize = true;
            this.EpcPanel_CautionLabel.Font = new Font("メイリオ", 11.07692F);
            this.EpcPanel_CautionLabel.ImeMode = ImeMode.NoControl;
            this.EpcPanel_CautionLabel.Location = new Point(130, 172);
            this.EpcPanel_CautionLabel.Name = "EpcPanel_CautionLabel";
            this.EpcPanel_CautionLabel.Size = new Size(0, 23);
            this.EpcPanel_CautionLabel.TabIndex = 122;
            // 
            // EpcPanel_lblPass
            // 
            this.EpcPanel_lblPass.AutoSize = true;
            this.EpcPanel_lblPass.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.EpcPanel_lblPass.ImeMode = ImeMode.NoControl;
            this.EpcPanel_lblPass.Location = new Point(375, 151);
            this.EpcPanel_lblPass.Name = "EpcPanel_lblPass";
            this.EpcPanel_lblPass.Size = new Size(107, 17);
            this.EpcPanel_lblPass.TabIndex = 124;
            this.EpcPanel_lblPass.Text = "照合用ｱｸｾｽﾊﾟｽﾜｰﾄﾞ";
            this.toolTip1.SetToolTip(this.EpcPanel_lblPass, "メモリがロックされている場合 タグに設定されているアクセスパスワードの入力が必要です。\n入力は16進数でハイフンはつけません。\n（ロックされていない場合は 00000000 を入力してください）");
            // 
            // EpcPanel_TextPass
            // 
            this.EpcPanel_TextPass.CharacterCasing = CharacterCasing.Upper;
            this.EpcPanel_TextPass.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.EpcPanel_TextPass.ImeMode = ImeMode.Disable;
            this.EpcPanel_TextPass.Location = new Point(486, 150);
            this.EpcPanel_TextPass.MaxLength = 8;
            this.EpcPanel_TextPass.Name = "EpcPanel_TextPass";
            this.EpcPanel_TextPass.Size = new Size(69, 20);
            this.EpcPanel_TextPass.TabIndex = 123;
            this.EpcPanel_TextPass.LostFocus += new EventHandler(this.EpcPanel_TextPass_LostFocus);
            // 
            // EpcPanel_haifun5
            // 
            this.EpcPanel_haifun5.ImeMode = ImeMode.NoControl;
            this.EpcPanel_haifun5.Location = new Point(409, 91);
            this.EpcPanel_haifun5.Name = "EpcPanel_haifun5";
            this.EpcPanel_haifun5.Size = new Size(8, 12);
            this.EpcPanel_haifun5.TabIndex = 28;
            this.EpcPanel_haifun5.Text = "-";
            // 
            // EpcPanel_haifun4
            // 
            this.EpcPanel_haifun4.ImeMode = ImeMode.NoControl;
            this.EpcPanel_haifun4.Location = new Point(340, 91);
            this.EpcPanel_haifun4.Name = "EpcPanel_haifun4";
            this.EpcPanel_haifun4.Size = new Size(8, 12);
            this.EpcPanel_haifun4.TabIndex = 27;
            this.EpcPanel_haifun4.Text = "-";
            // 
            // EpcPanel_haifun3
            // 
            this.EpcPanel_haifun3.ImeMode = ImeMode.NoControl;
            this.EpcPanel_haifun3.Location = new Point(272, 91);
            this.EpcPanel_haifun3.Name = "EpcPanel_haifun3";
            this.EpcPanel_haifun3.Size = new Size(8, 12);
            this.EpcPanel_haifun3.TabIndex = 26;
            this.EpcPanel_haifun3.Text = "-";
            // 
            // EpcPanel_haifun2
            // 
            this.EpcPanel_haifun2.ImeMode = ImeMode.NoControl;
            this.EpcPanel_haifun2.Location = new Point(203, 91);
            this.EpcPanel_haifun2.Name = "EpcPanel_haifun2";
            this.EpcPanel_haifun2.Size = new Size(8, 12);
            this.EpcPanel_haifun2.TabIndex = 25;
            this.EpcPanel_haifun2.Text = "-";
            // 
            // EpcPanel_haifun1
            // 
            this.EpcPanel_haifun1.ImeMode = ImeMode.NoControl;
            this.EpcPanel_haifun1.Location = new Point(135, 91);
            this.EpcPanel_haifun1.Name = "EpcPanel_haifun1";
            this.EpcPanel_haifun1.Size = new Size(8, 12);
            this.EpcPanel_haifun1.TabIndex = 24;
            this.EpcPanel_haifun1.Text = "-";
            // 
            // EpcPanel_CloseButton
            // 
            this.EpcPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.EpcPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.EpcPanel_CloseButton.Location = new Point(515, 10);
            this.EpcPanel_CloseButton.Name = "EpcPanel_CloseButton";
            this.EpcPanel_CloseButton.Size = new Size(40, 34);
            this.EpcPanel_CloseButton.TabIndex = 23;
            this.EpcPanel_CloseButton.Text = "×";
            this.EpcPanel_CloseButton.UseVisualStyleBackColor = true;
            this.EpcPanel_CloseButton.Click += new EventHandler(this.EpcPanel_CloseButton_Click);
            // 
            // EpcPanel_OkButton
            // 
            this.EpcPanel_OkButton.Font = new Font("メイリオ", 11.07692F);
            this.EpcPanel_OkButton.ImeMode = ImeMode.NoControl;
            this.EpcPanel_OkButton.Location = new Point(220, 145);
            this.EpcPanel_OkButton.Name = "EpcPanel_OkButton";
            this.EpcPanel_OkButton.Size = new Size(112, 28);
            this.EpcPanel_OkButton.TabIndex = 22;
            this.EpcPanel_OkButton.Text = "EPC書換";
            this.EpcPanel_OkButton.UseVisualStyleBackColor = true;
            this.EpcPanel_OkButton.Click += new EventHandler(this.EpcPanel_OkButton_Click);
            // 
            // EpcPanel_Box6
            // 
            this.EpcPanel_Box6.CharacterCasing = CharacterCasing.Upper;
            this.EpcPanel_Box6.Font = new Font("Consolas", 12.22642F);
            this.EpcPanel_Box6.ImeMode = ImeMode.Disable;
            this.EpcPanel_Box6.Location = new Point(421, 86);
            this.EpcPanel_Box6.MaxLength = 4;
            this.EpcPanel_Box6.Name = "EpcPanel_Box6";
            this.EpcPanel_Box6.Size = new Size(54, 27);
            this.EpcPanel_Box6.TabIndex = 121;
            // 
            // EpcPanel_Box5
            // 
            this.EpcPanel_Box5.CharacterCasing = CharacterCasing.Upper;
            this.EpcPanel_Box5.Font = new Font("Consolas", 12.22642F);
            this.EpcPanel_Box5.ImeMode = ImeMode.Disable;
            this.EpcPanel_Box5.Location = new Point(352, 86);
            this.EpcPanel_Box5.MaxLength = 4;
            this.EpcPanel_Box5.Name = "EpcPanel_Box5";
            this.EpcPanel_Box5.Size = new Size(54, 27);
            this.EpcPanel_Box5.TabIndex = 120;
            // 
            // EpcPanel_Box4
            // 
            this.EpcPanel_Box4.CharacterCasing = CharacterCasing.Upper;
            this.EpcPanel_Box4.Font = new Font("Consolas", 12.22642F);
            this.EpcPanel_Box4.ImeMode = ImeMode.Disable;
            this.EpcPanel_Box4.Location = new Point(284, 86);
            this.EpcPanel_Box4.MaxLength = 4;
            this.EpcPanel_Box4.Name = "EpcPanel_Box4";
            this.EpcPanel_Box4.Size = new Size(54, 27);
            this.EpcPanel_Box4.TabIndex = 119;
            // 
            // EpcPanel_Box3
            // 
            this.EpcPanel_Box3.CharacterCasing = CharacterCasing.Upper;
            this.EpcPanel_Box3.Font = new Font("Consolas", 12.22642F);
            this.EpcPanel_Box3.ImeMode = ImeMode.Disable;
            this.EpcPanel_Box3.Location = new Point(215, 86);
            this.EpcPanel_Box3.MaxLength = 4;
            this.EpcPanel_Box3.Name = "EpcPanel_Box3";
            this.EpcPanel_Box3.Size = new Size(54, 27);
            this.EpcPanel_Box3.TabIndex = 118;
            // 
            // EpcPanel_Box2
            // 
            this.EpcPanel_Box2.CharacterCasing = CharacterCasing.Upper;
            this.EpcPanel_Box2.Font = new Font("Consolas", 12.22642F);
            this.EpcPanel_Box2.ImeMode = ImeMode.Disable;
            this.EpcPanel_Box2.Location = new Point(147, 86);
            this.EpcPanel_Box2.MaxLength = 4;
            this.EpcPanel_Box2.Name = "EpcPanel_Box2";
            this.EpcPanel_Box2.Size = new Size(54, 27);
            this.EpcPanel_Box2.TabIndex = 117;
            // 
            // EpcPanel_Box1
            // 
            this.EpcPanel_Box1.CharacterCasing = CharacterCasing.Upper;
            this.EpcPanel_Box1.Font = new Font("Consolas", 12.22642F);
            this.EpcPanel_Box1.ImeMode = ImeMode.Disable;
            this.EpcPanel_Box1.Location = new Point(78, 86);
            this.EpcPanel_Box1.MaxLength = 4;
            this.EpcPanel_Box1.Name = "EpcPanel_Box1";
            this.EpcPanel_Box1.Size = new Size(54, 27);
            this.EpcPanel_Box1.TabIndex = 16;
            // 
            // EpcPanel_lblAfterChange
            // 
            this.EpcPanel_lblAfterChange.AutoSize = true;
            this.EpcPanel_lblAfterChange.Font = new Font("メイリオ", 11.07692F);
            this.EpcPanel_lblAfterChange.ImeMode = ImeMode.NoControl;
            this.EpcPanel_lblAfterChange.Location = new Point(77, 60);
            this.EpcPanel_lblAfterChange.Name = "EpcPanel_lblAfterChange";
            this.EpcPanel_lblAfterChange.Size = new Size(113, 23);
            this.EpcPanel_lblAfterChange.TabIndex = 115;
            this.EpcPanel_lblAfterChange.Text = "変更後のEPC：";
            // 
            // EpcPanel_lblTitle
            // 
            this.EpcPanel_lblTitle.AutoSize = true;
            this.EpcPanel_lblTitle.Font = new Font("メイリオ", 11.07692F);
            this.EpcPanel_lblTitle.ImeMode = ImeMode.NoControl;
            this.EpcPanel_lblTitle.Location = new Point(20, 17);
            this.EpcPanel_lblTitle.Name = "EpcPanel_lblTitle";
            this.EpcPanel_lblTitle.Size = new Size(0, 23);
            this.EpcPanel_lblTitle.TabIndex = 114;
            this.EpcPanel_lblTitle.MouseDown += new MouseEventHandler(this.EpcPanel_MouseDown);
            // 
            // ReadPanel
            // 
            this.ReadPanel.BorderStyle = BorderStyle.FixedSingle;
            this.ReadPanel.Controls.Add(this.ReadPanel_CloseButton);
            this.ReadPanel.Controls.Add(this.ReadPanel_ContinueButton);
            this.ReadPanel.Controls.Add(this.ReadPanel_lblTitle);
            this.ReadPanel.Controls.Add(this.ReadPanel_lblResut);
            this.ReadPanel.Controls.Add(this.ReadPanel_lblCount);
            this.ReadPanel.Controls.Add(this.ReadPanel_lblSuccessCount);
            this.ReadPanel.Location = new Point(26, 240);
            this.ReadPanel.Name = "ReadPanel";
            this.ReadPanel.Size = new Size(570, 200);
            this.ReadPanel.TabIndex = 138;
            this.ReadPanel.Visible = false;
            // 
            // ReadPanel_CloseButton
            // 
            this.ReadPanel_CloseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ReadPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.ReadPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.ReadPanel_CloseButton.Location = new Point(515, 10);
            this.ReadPanel_CloseButton.Name = "ReadPanel_CloseButton";
            this.ReadPanel_CloseButton.Size = new Size(40, 34);
            this.ReadPanel_CloseButton.TabIndex = 23;
            this.ReadPanel_CloseButton.Text = "×";
            this.ReadPanel_CloseButton.UseVisualStyleBackColor = true;
            this.ReadPanel_CloseButton.Click += new EventHandler(this.ReadPanel_CloseButton_Click);
            // 
            // ReadPanel_ContinueButton
            // 
            this.ReadPanel_ContinueButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ReadPanel_ContinueButton.Font = new Font("メイリオ", 11.07692F);
            this.ReadPanel_ContinueButton.ImeMode = ImeMode.NoControl;
            this.ReadPanel_ContinueButton.Location = new Point(400, 10);
            this.ReadPanel_ContinueButton.Name = "ReadPanel_ContinueButton";
            this.ReadPanel_ContinueButton.Size = new Size(90, 34);
            this.ReadPanel_ContinueButton.TabIndex = 23;
            this.ReadPanel_ContinueButton.Text = "連続書込";
            this.ReadPanel_ContinueButton.UseVisualStyleBackColor = true;
            this.ReadPanel_ContinueButton.Visible = false;
            this.ReadPanel_ContinueButton.Click += new EventHandler(this.ReadPanel_ContinueButton_Click);
            // 
            // ReadPanel_lblTitle
            // 
            this.ReadPanel_lblTitle.AutoSize = true;
            this.ReadPanel_lblTitle.Font = new Font("メイリオ", 11.07692F);
            this.ReadPanel_lblTitle.ImeMode = ImeMode.NoControl;
            this.ReadPanel_lblTitle.Location = new Point(20, 17);
            this.ReadPanel_lblTitle.Name = "ReadPanel_lblTitle";
            this.ReadPanel_lblTitle.Size = new Size(0, 23);
            this.ReadPanel_lblTitle.TabIndex = 114;
            // 
            // ReadPanel_lblResut
            // 
            this.ReadPanel_lblResut.Font = new Font("メイリオ", 11.07692F);
            this.ReadPanel_lblResut.ImeMode = ImeMode.NoControl;
            this.ReadPanel_lblResut.Location = new Point(50, 75);
            this.ReadPanel_lblResut.Name = "ReadPanel_lblResut";
            this.ReadPanel_lblResut.Size = new Size(450, 150);
            this.ReadPanel_lblResut.TabIndex = 114;
            // 
            // ReadPanel_lblCount
            // 
            this.ReadPanel_lblCount.AutoSize = true;
            this.ReadPanel_lblCount.Font = new Font("メイリオ", 11.07692F);
            this.ReadPanel_lblCount.Location = new Point(20, 47);
            this.ReadPanel_lblCount.Name = "ReadPanel_lblCount";
            // 
            // ReadPanel_lblSuccessCount
            // 
            this.ReadPanel_lblSuccessCount.AutoSize = true;
            this.ReadPanel_lblSuccessCount.Font = new Font("メイリオ", 11.07692F);
            this.ReadPanel_lblSuccessCount.Location = new Point(250, 47);
            this.ReadPanel_lblSuccessCount.Name = "ReadPanel_lblSuccessCount";
            // 
            // CmdPanel
            // 
            this.CmdPanel.BorderStyle = BorderStyle.FixedSingle;
            this.CmdPanel.Controls.Add(this.CmdPanel_Btn1);
            this.CmdPanel.Controls.Add(this.CmdPanel_Btn2);
            this.CmdPanel.Controls.Add(this.CmdPanel_Btn3);
            this.CmdPanel.Controls.Add(this.CmdPanel_Btn4);
            this.CmdPanel.Controls.Add(this.CmdPanel_Btn5);
            this.CmdPanel.Controls.Add(this.CmdPanel_Btn6);
            this.CmdPanel.Controls.Add(this.CmdPanel_Btn7);
            this.CmdPanel.Controls.Add(this.CmdPanel_Btn8);
            this.CmdPanel.Controls.Add(this.CmdPanel_Btn9);
            this.CmdPanel.Controls.Add(this.CmdPanel_ResultBox);
            this.CmdPanel.Controls.Add(this.CmdPanel_Box1);
            this.CmdPanel.Controls.Add(this.CmdPanel_Box2);
            this.CmdPanel.Controls.Add(this.CmdPanel_Box3);
            this.CmdPanel.Controls.Add(this.CmdPanel_Box4);
            this.CmdPanel.Controls.Add(this.CmdPanel_Box5);
            this.CmdPanel.Controls.Add(this.CmdPanel_Box6);
            this.CmdPanel.Controls.Add(this.CmdPanel_Box7);
            this.CmdPanel.Controls.Add(this.CmdPanel_Box8);
            this.CmdPanel.Controls.Add(this.CmdPanel_Box9);
            this.CmdPanel.Location = new Point(20, 2);
            this.CmdPanel.Name = "CmdPanel";
            this.CmdPanel.Size = new Size(860, 836);
            this.CmdPanel.TabIndex = 138;
            this.CmdPanel.Visible = false;
            this.CmdPanel.MouseDown += new MouseEventHandler(this.CmdPanel_MouseDown);
            // 
            // CmdPanel_Btn1
            // 
            this.CmdPanel_Btn1.Font = new Font("メイリオ", 11.07692F);
            this.CmdPanel_Btn1.ImeMode = ImeMode.NoControl;
            this.CmdPanel_Btn1.Location = new Point(750, 10);
            this.CmdPanel_Btn1.Name = "CmdPanel_Btn1";
            this.CmdPanel_Btn1.Size = new Size(40, 34);
            this.CmdPanel_Btn1.TabIndex = 23;
            this.CmdPanel_Btn1.Text = "set";
            this.CmdPanel_Btn1.UseVisualStyleBackColor = true;
            this.CmdPanel_Btn1.Click += new EventHandler(this.CmdPanel_BtnX_Click);
            // 
            // CmdPanel_Btn2
            // 
            this.CmdPanel_Btn2.Font = new Font("メイリオ", 11.07692F);
            this.CmdPanel_Btn2.ImeMode = ImeMode.NoControl;
            this.CmdPanel_Btn2.Location = new Point(750, 60);
            this.CmdPanel_Btn2.Name = "CmdPanel_Btn2";
            this.CmdPanel_Btn2.Size = new Size(40, 34);
            this.CmdPanel_Btn2.TabIndex = 23;
            this.CmdPanel_Btn2.Text = "set";
            this.CmdPanel_Btn2.UseVisualStyleBackColor = true;
            this.CmdPanel_Btn2.Click += new EventHandler(this.CmdPanel_BtnX_Click);
            // 
            // CmdPanel_Btn3
            // 
            this.CmdPanel_Btn3.Font = new Font("メイリオ", 11.07692F);
            this.CmdPanel_Btn3.ImeMode = ImeMode.NoControl;
            this.CmdPanel_Btn3.Location = new Point(750, 110);
            this.CmdPanel_Btn3.Name = "CmdPanel_Btn3";
            this.CmdPanel_Btn3.Size = new Size(40, 34);
            this.CmdPanel_Btn3.TabIndex = 23;
            this.CmdPanel_Btn3.Text = "set";
            this.CmdPanel_Btn3.UseVisualStyleBackColor = true;
            this.CmdPanel_Btn3.Click += new EventHandler(this.CmdPanel_BtnX_Click);
            // 
            // CmdPanel_Btn4
            // 
            this.CmdPanel_Btn4.Font = new Font("メイリオ", 11.07692F);
            this.CmdPanel_Btn4.ImeMode = ImeMode.NoControl;
            this.CmdPanel_Btn4.Location = new Point(750, 160);
            this.CmdPanel_Btn4.Name = "CmdPanel_Btn4";
            this.CmdPanel_Btn4.Size = new Size(40, 34);
            this.CmdPanel_Btn4.TabIndex = 23;
            this.CmdPanel_Btn4.Text = "set";
            this.CmdPanel_Btn4.UseVisualStyleBackColor = true;
            this.CmdPanel_Btn4.Click += new EventHandler(this.CmdPanel_BtnX_Click);
            // 
            // CmdPanel_Btn5
            // 
            this.CmdPanel_Btn5.Font = new Font("メイリオ", 11.07692F);
            this.CmdPanel_Btn5.ImeMode = ImeMode.NoControl;
            this.CmdPanel_Btn5.Location = new Point(750, 210);
            this.CmdPanel_Btn5.Name = "CmdPanel_Btn5";
            this.CmdPanel_Btn5.Size = new Size(40, 34);
            this.CmdPanel_Btn5.TabIndex = 23;
            this.CmdPanel_Btn5.Text = "set";
            this.CmdPanel_Btn5.UseVisualStyleBackColor = true;
            this.CmdPanel_Btn5.Click += new EventHandler(this.CmdPanel_BtnX_Click);
            // 
            // CmdPanel_Btn6
            // 
            this.CmdPanel_Btn6.Font = new Font("メイリオ", 11.07692F);
            this.CmdPanel_Btn6.ImeMode = ImeMode.NoControl;
            this.CmdPanel_Btn6.Location = new Point(750, 260);
            this.CmdPanel_Btn6.Name = "CmdPanel_Btn6";
            this.CmdPanel_Btn6.Size = new Size(40, 34);
            this.CmdPanel_Btn6.TabIndex = 23;
            this.CmdPanel_Btn6.Text = "set";
            this.CmdPanel_Btn6.UseVisualStyleBackColor = true;
            this.CmdPanel_Btn6.Click += new EventHandler(this.CmdPanel_BtnX_Click);
            // 
            // CmdPanel_Btn7
            // 
            this.CmdPanel_Btn7.Font = new Font("メイリオ", 11.07692F);
            this.CmdPanel_Btn7.ImeMode = ImeMode.NoControl;
            this.CmdPanel_Btn7.Location = new Point(750, 310);
            this.CmdPanel_Btn7.Name = "CmdPanel_Btn7";
            this.CmdPanel_Btn7.Size = new Size(40, 34);
            this.CmdPanel_Btn7.TabIndex = 23;
            this.CmdPanel_Btn7.Text = "set";
            this.CmdPanel_Btn7.UseVisualStyleBackColor = true;
            this.CmdPanel_Btn7.Click += new EventHandler(this.CmdPanel_BtnX_Click);
            // 
            // CmdPanel_Btn8
            // 
            this.CmdPanel_Btn8.Font = new Font("メイリオ", 11.07692F);
            this.CmdPanel_Btn8.ImeMode = ImeMode.NoControl;
            this.CmdPanel_Btn8.Location = new Point(750, 360);
            this.CmdPanel_Btn8.Name = "CmdPanel_Btn8";
            this.CmdPanel_Btn8.Size = new Size(40, 34);
            this.CmdPanel_Btn8.TabIndex = 23;
            this.CmdPanel_Btn8.Text = "set";
            this.CmdPanel_Btn8.UseVisualStyleBackColor = true;
            this.CmdPanel_Btn8.Click += new EventHandler(this.CmdPanel_BtnX_Click);
            // 
            // CmdPanel_Btn9
            // 
            this.CmdPanel_Btn9.Font = new Font("メイリオ", 11.07692F);
            this.CmdPanel_Btn9.ImeMode = ImeMode.NoControl;
            this.CmdPanel_Btn9.Location = new Point(750, 410);
            this.CmdPanel_Btn9.Name = "CmdPanel_Btn9";
            this.CmdPanel_Btn9.Size = new Size(40, 34);
            this.CmdPanel_Btn9.TabIndex = 23;
            this.CmdPanel_Btn9.Text = "set";
            this.CmdPanel_Btn9.UseVisualStyleBackColor = true;
            this.CmdPanel_Btn9.Click += new EventHandler(this.CmdPanel_BtnX_Click);
            // 
            // CmdPanel_ResultBox
            // 
            this.CmdPanel_ResultBox.Font = new Font("Consolas", 10F);
            this.CmdPanel_ResultBox.ImeMode = ImeMode.Disable;
            this.CmdPanel_ResultBox.Location = new Point(15, 460);
            this.CmdPanel_ResultBox.Multiline = true;
            this.CmdPanel_ResultBox.Name = "CmdPanel_ResultBox";
            this.CmdPanel_ResultBox.ScrollBars = ScrollBars.Vertical;
            this.CmdPanel_ResultBox.Size = new Size(830, 358);
            this.CmdPanel_ResultBox.TabIndex = 16;
            // 
            // CmdPanel_Box1
            // 
            this.CmdPanel_Box1.Font = new Font("Consolas", 8F);
            this.CmdPanel_Box1.ImeMode = ImeMode.Disable;
            this.CmdPanel_Box1.Location = new Point(15, 17);
            this.CmdPanel_Box1.Name = "CmdPanel_Box1";
            this.CmdPanel_Box1.Size = new Size(725, 20);
            this.CmdPanel_Box1.TabIndex = 16;
            this.CmdPanel_Box1.KeyPress += new KeyPressEventHandler(this.CmdPanel_BoxX_KeyPress);
            // 
            // CmdPanel_Box2
            // 
            this.CmdPanel_Box2.Font = new Font("Consolas", 8F);
            this.CmdPanel_Box2.ImeMode = ImeMode.Disable;
            this.CmdPanel_Box2.Location = new Point(15, 67);
            this.CmdPanel_Box2.Name = "CmdPanel_Box2";
            this.CmdPanel_Box2.Size = new Size(725, 20);
            this.CmdPanel_Box2.TabIndex = 16;
            this.CmdPanel_Box2.KeyPress += new KeyPressEventHandler(this.CmdPanel_BoxX_KeyPress);
            // 
            // CmdPanel_Box3
            // 
            this.CmdPanel_Box3.Font = new Font("Consolas", 8F);
            this.CmdPanel_Box3.ImeMode = ImeMode.Disable;
            this.CmdPanel_Box3.Location = new Point(15, 117);
            this.CmdPanel_Box3.Name = "CmdPanel_Box3";
            this.CmdPanel_Box3.Size = new Size(725, 20);
            this.CmdPanel_Box3.TabIndex = 16;
            this.CmdPanel_Box3.KeyPress += new KeyPressEventHandler(this.CmdPanel_BoxX_KeyPress);
            // 
            // CmdPanel_Box4
            // 
            this.CmdPanel_Box4.Font = new Font("Consolas", 8F);
            this.CmdPanel_Box4.ImeMode = ImeMode.Disable;
            this.CmdPanel_Box4.Location = new Point(15, 167);
            this.CmdPanel_Box4.Name = "CmdPanel_Box4";
            this.CmdPanel_Box4.Size = new Size(725, 20);
            this.CmdPanel_Box4.TabIndex = 16;
            this.CmdPanel_Box4.KeyPress += new KeyPressEventHandler(this.CmdPanel_BoxX_KeyPress);
            // 
            // CmdPanel_Box5
            // 
            this.CmdPanel_Box5.Font = new Font("Consolas", 8F);
            this.CmdPanel_Box5.ImeMode = ImeMode.Disable;
            this.CmdPanel_Box5.Location = new Point(15, 217);
            this.CmdPanel_Box5.Name = "CmdPanel_Box5";
            this.CmdPanel_Box5.Size = new Size(725, 20);
            this.CmdPanel_Box5.TabIndex = 16;
            this.CmdPanel_Box5.KeyPress += new KeyPressEventHandler(this.CmdPanel_BoxX_KeyPress);
            // 
            // CmdPanel_Box6
            // 
            this.CmdPanel_Box6.Font = new Font("Consolas", 8F);
            this.CmdPanel_Box6.ImeMode = ImeMode.Disable;
            this.CmdPanel_Box6.Location = new Point(15, 267);
            this.CmdPanel_Box6.Name = "CmdPanel_Box6";
            this.CmdPanel_Box6.Size = new Size(725, 20);
            this.CmdPanel_Box6.TabIndex = 16;
            this.CmdPanel_Box6.KeyPress += new KeyPressEventHandler(this.CmdPanel_BoxX_KeyPress);
            // 
            // CmdPanel_Box7
            // 
            this.CmdPanel_Box7.Font = new Font("Consolas", 8F);
            this.CmdPanel_Box7.ImeMode = ImeMode.Disable;
            this.CmdPanel_Box7.Location = new Point(15, 317);
            this.CmdPanel_Box7.Name = "CmdPanel_Box7";
            this.CmdPanel_Box7.Size = new Size(725, 20);
            this.CmdPanel_Box7.TabIndex = 16;
            this.CmdPanel_Box7.KeyPress += new KeyPressEventHandler(this.CmdPanel_BoxX_KeyPress);
            // 
            // CmdPanel_Box8
            // 
            this.CmdPanel_Box8.Font = new Font("Consolas", 8F);
            this.CmdPanel_Box8.ImeMode = ImeMode.Disable;
            this.CmdPanel_Box8.Location = new Point(15, 367);
            this.CmdPanel_Box8.Name = "CmdPanel_Box8";
            this.CmdPanel_Box8.Size = new Size(725, 20);
            this.CmdPanel_Box8.TabIndex = 16;
            this.CmdPanel_Box8.KeyPress += new KeyPressEventHandler(this.CmdPanel_BoxX_KeyPress);
            // 
            // CmdPanel_Box9
            // 
            this.CmdPanel_Box9.Font = new Font("Consolas", 8F);
            this.CmdPanel_Box9.ImeMode = ImeMode.Disable;
            this.CmdPanel_Box9.Location = new Point(15, 417);
            this.CmdPanel_Box9.Name = "CmdPanel_Box9";
            this.CmdPanel_Box9.Size = new Size(725, 20);
            this.CmdPanel_Box9.TabIndex = 16;
            this.CmdPanel_Box9.KeyPress += new KeyPressEventHandler(this.CmdPanel_BoxX_KeyPress);
            // 
            // UserPanel
            // 
            this.UserPanel.BorderStyle = BorderStyle.FixedSingle;
            this.UserPanel.Controls.Add(this.UserPanel_LogButton);
            this.UserPanel.Controls.Add(this.UserPanel_TextPass);
            this.UserPanel.Controls.Add(this.UserPanel_lblPass);
            this.UserPanel.Controls.Add(this.UserPanel_BoxStr);
            this.UserPanel.Controls.Add(this.UserPanel_BoxHex);
            this.UserPanel.Controls.Add(this.UserPanel_lblTitle);
            this.UserPanel.Controls.Add(this.UserPanel_lblBytes);
            this.UserPanel.Controls.Add(this.UserPanel_lblMemory);
            this.UserPanel.Controls.Add(this.UserPanel_cmbBytes);
            this.UserPanel.Controls.Add(this.UserPanel_CloseButton);
            this.UserPanel.Controls.Add(this.UserPanel_OkButton);
            this.UserPanel.Controls.Add(this.UserPanel_RadioStr);
            this.UserPanel.Controls.Add(this.UserPanel_RadioHex);
            this.UserPanel.Location = new Point(26, 250);
            this.UserPanel.Name = "UserPanel";
            this.UserPanel.Size = new Size(750, 317);
            this.UserPanel.TabIndex = 238;
            this.UserPanel.Visible = false;
            this.UserPanel.MouseDown += new MouseEventHandler(this.UserPanel_MouseDown);
            // 
            // UserPanel_LogButton
            // 
            this.UserPanel_LogButton.Font = new Font("メイリオ", 11.07692F);
            this.UserPanel_LogButton.ImeMode = ImeMode.NoControl;
            this.UserPanel_LogButton.Location = new Point(24, 255);
            this.UserPanel_LogButton.Name = "UserPanel_LogButton";
            this.UserPanel_LogButton.Size = new Size(65, 28);
            this.UserPanel_LogButton.TabIndex = 127;
            this.UserPanel_LogButton.Text = "ログ";
            this.UserPanel_LogButton.UseVisualStyleBackColor = true;
            this.UserPanel_LogButton.Click += new EventHandler(this.PassPanel_LogButton_Click);
            // 
            // UserPanel_TextPass
            // 
            this.UserPanel_TextPass.CharacterCasing = CharacterCasing.Upper;
            this.UserPanel_TextPass.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.UserPanel_TextPass.ImeMode = ImeMode.Disable;
            this.UserPanel_TextPass.Location = new Point(669, 260);
            this.UserPanel_TextPass.MaxLength = 8;
            this.UserPanel_TextPass.Name = "UserPanel_TextPass";
            this.UserPanel_TextPass.Size = new Size(69, 20);
            this.UserPanel_TextPass.TabIndex = 616;
            this.UserPanel_TextPass.LostFocus += new EventHandler(this.EpcPanel_TextPass_LostFocus);
            // 
            // UserPanel_lblPass
            // 
            this.UserPanel_lblPass.AutoSize = true;
            this.UserPanel_lblPass.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.UserPanel_lblPass.ImeMode = ImeMode.NoControl;
            this.UserPanel_lblPass.Location = new Point(559, 261);
            this.UserPanel_lblPass.Name = "UserPanel_lblPass";
            this.UserPanel_lblPass.Size = new Size(107, 17);
            this.UserPanel_lblPass.TabIndex = 615;
            this.UserPanel_lblPass.Text = "照合用ｱｸｾｽﾊﾟｽﾜｰﾄﾞ";
            this.toolTip1.SetToolTip(this.UserPanel_lblPass, "メモリがロックされている場合 タグに設定されているアクセスパスワードの入力が必要です。\n入力は16進数でハイフンはつけません。\n（ロックされていない場合は 00000000 を入力してください）");
            // 
            // UserPanel_BoxStr
            // 
            this.UserPanel_BoxStr.Font = new Font("Consolas", 12.22642F);
            this.UserPanel_BoxStr.ImeMode = ImeMode.Disable;
            this.UserPanel_BoxStr.Location = new Point(107, 198);
            this.UserPanel_BoxStr.MaxLength = 4;
            this.UserPanel_BoxStr.Name = "UserPanel_BoxStr";
            this.UserPanel_BoxStr.Size = new Size(600, 27);
            this.UserPanel_BoxStr.TabIndex = 116;
            this.UserPanel_BoxStr.Enter += new EventHandler(this.UserPanel_BoxStr_Enter);
            // 
            // UserPanel_BoxHex
            // 
            this.UserPanel_BoxHex.CharacterCasing = CharacterCasing.Upper;
            this.UserPanel_BoxHex.Font = new Font("Consolas", 10F);
            this.UserPanel_BoxHex.ImeMode = ImeMode.Disable;
            this.UserPanel_BoxHex.Location = new Point(107, 161);
            this.UserPanel_BoxHex.MaxLength = 4;
            this.UserPanel_BoxHex.Name = "UserPanel_BoxHex";
            this.UserPanel_BoxHex.Size = new Size(600, 23);
            this.UserPanel_BoxHex.TabIndex = 216;
            this.UserPanel_BoxHex.Enter += new EventHandler(this.UserPanel_BoxHex_Enter);
            // 
            // UserPanel_lblTitle
            // 
            this.UserPanel_lblTitle.AutoSize = true;
            this.UserPanel_lblTitle.Font = new Font("メイリオ", 11.07692F);
            this.UserPanel_lblTitle.ImeMode = ImeMode.NoControl;
            this.UserPanel_lblTitle.Location = new Point(20, 17);
            this.UserPanel_lblTitle.Name = "UserPanel_lblTitle";
            this.UserPanel_lblTitle.Size = new Size(0, 23);
            this.UserPanel_lblTitle.TabIndex = 514;
            this.UserPanel_lblTitle.MouseDown += new MouseEventHandler(this.UserPanel_MouseDown);
            // 
            // UserPanel_lblBytes
            // 
            this.UserPanel_lblBytes.AutoSize = true;
            this.UserPanel_lblBytes.Font = new Font("メイリオ", 11.07692F);
            this.UserPanel_lblBytes.ImeMode = ImeMode.NoControl;
            this.UserPanel_lblBytes.Location = new Point(107, 60);
            this.UserPanel_lblBytes.Name = "UserPanel_lblBytes";
            this.UserPanel_lblBytes.Size = new Size(190, 23);
            this.UserPanel_lblBytes.TabIndex = 614;
            this.UserPanel_lblBytes.Text = "ユーザメモリのバイト数：";
            // 
            // UserPanel_lblMemory
            // 
            this.UserPanel_lblMemory.AutoSize = true;
            this.UserPanel_lblMemory.Font = new Font("メイリオ", 11.07692F);
            this.UserPanel_lblMemory.ImeMode = ImeMode.NoControl;
            this.UserPanel_lblMemory.Location = new Point(107, 135);
            this.UserPanel_lblMemory.Name = "UserPanel_lblMemory";
            this.UserPanel_lblMemory.Size = new Size(175, 23);
            this.UserPanel_lblMemory.TabIndex = 215;
            this.UserPanel_lblMemory.Text = "変更後のユーザメモリ：";
            // 
            // UserPanel_cmbBytes
            // 
            this.UserPanel_cmbBytes.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.UserPanel_cmbBytes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.UserPanel_cmbBytes.Font = new Font("Consolas", 12.22642F);
            this.UserPanel_cmbBytes.FormattingEnabled = true;
            this.UserPanel_cmbBytes.Location = new Point(320, 58);
            this.UserPanel_cmbBytes.Margin = new Padding(0);
            this.UserPanel_cmbBytes.Name = "UserPanel_cmbBytes";
            this.UserPanel_cmbBytes.Size = new Size(100, 27);
            this.UserPanel_cmbBytes.TabIndex = 414;
            this.UserPanel_cmbBytes.SelectedIndexChanged += new EventHandler(this.UserPanel_cmbBytes_SelectedIndexChanged);
            // 
            // UserPanel_CloseButton
            // 
            this.UserPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.UserPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.UserPanel_CloseButton.Location = new Point(692, 10);
            this.UserPanel_CloseButton.Name = "UserPanel_CloseButton";
            this.UserPanel_CloseButton.Size = new Size(40, 34);
            this.UserPanel_CloseButton.TabIndex = 123;
            this.UserPanel_CloseButton.Text = "×";
            this.UserPanel_CloseButton.UseVisualStyleBackColor = true;
            this.UserPanel_CloseButton.Click += new EventHandler(this.UserPanel_CloseButton_Click);
            // 
            // UserPanel_OkButton
            // 
            this.UserPanel_OkButton.Font = new Font("メイリオ", 11.07692F);
            this.UserPanel_OkButton.ImeMode = ImeMode.NoControl;
            this.UserPanel_OkButton.Location = new Point(320, 255);
            this.UserPanel_OkButton.Name = "UserPanel_OkButton";
            this.UserPanel_OkButton.Size = new Size(112, 28);
            this.UserPanel_OkButton.TabIndex = 122;
            this.UserPanel_OkButton.Text = "ﾕｰｻﾞﾒﾓﾘ読取";
            this.UserPanel_OkButton.UseVisualStyleBackColor = true;
            this.UserPanel_OkButton.Click += new EventHandler(this.UserPanel_OkButton_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 30000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // lblCommand
            // 
            this.lblCommand.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblCommand.ImeMode = ImeMode.NoControl;
            this.lblCommand.Location = new Point(1, 655);
            this.lblCommand.Name = "lblCommand";
            this.lblCommand.Size = new Size(24, 32);
            this.lblCommand.TabIndex = 239;
            this.toolTip1.SetToolTip(this.lblCommand, "任意のAPIコマンドを入力して実行します。");
            this.lblCommand.DoubleClick += new EventHandler(this.lblCommand_Click);
            // 
            // lbl_GPIO
            // 
            this.lbl_GPIO.AutoSize = true;
            this.lbl_GPIO.Font = new Font("メイリオ", 11.07692F);
            this.lbl_GPIO.ImeMode = ImeMode.NoControl;
            this.lbl_GPIO.Location = new Point(30, 668);
            this.lbl_GPIO.Name = "lbl_GPIO";
            this.lbl_GPIO.Size = new Size(122, 23);
            this.lbl_GPIO.TabIndex = 242;
            this.lbl_GPIO.Text = "GPIOポーリング";
            this.toolTip1.SetToolTip(this.lbl_GPIO, "GPI読取を選択すると、定期的にGPI情報を画面上に表示します（High=■ Low=□）。\r\nGPI読取後GPO出力を選択すると、定期的にGPI情報を画面上に表示して同じ番号のGPOに出力します。\r\n(読取開始時の画面更新負荷が高い時はGPI情報が更新されない場合があります)");
            // 
            // PassPanel_lblPass
            // 
            this.PassPanel_lblPass.AutoSize = true;
            this.PassPanel_lblPass.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.PassPanel_lblPass.ImeMode = ImeMode.NoControl;
            this.PassPanel_lblPass.Location = new Point(375, 151);
            this.PassPanel_lblPass.Name = "PassPanel_lblPass";
            this.PassPanel_lblPass.Size = new Size(107, 17);
            this.PassPanel_lblPass.TabIndex = 124;
            this.PassPanel_lblPass.Text = "照合用ｱｸｾｽﾊﾟｽﾜｰﾄﾞ";
            this.toolTip1.SetToolTip(this.PassPanel_lblPass, "メモリがロックされている場合 タグに設定されているアクセスパスワードの入力が必要です。\n入力は16進数でハイフンはつけません。\n（ロックされていない場合は 00000000 を入力してください）");
            // 
            // LockPanel_lblPass
            // 
            this.LockPanel_lblPass.AutoSize = true;
            this.LockPanel_lblPass.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.LockPanel_lblPass.ImeMode = ImeMode.NoControl;
            this.LockPanel_lblPass.Location = new Point(375, 152);
            this.LockPanel_lblPass.Name = "LockPanel_lblPass";
            this.LockPanel_lblPass.Size = new Size(107, 17);
            this.LockPanel_lblPass.TabIndex = 124;
            this.LockPanel_lblPass.Text = "照合用ｱｸｾｽﾊﾟｽﾜｰﾄﾞ";
            this.toolTip1.SetToolTip(this.LockPanel_lblPass, "メモリがロックされている場合 タグに設定されているアクセスパスワードの入力が必要です。\n入力は16進数でハイフンはつけません。\n（ロックされていない場合は 00000000 を入力してください）");
            // 
            // KillPanel_lblPass
            // 
            this.KillPanel_lblPass.AutoSize = true;
            this.KillPanel_lblPass.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.KillPanel_lblPass.ImeMode = ImeMode.NoControl;
            this.KillPanel_lblPass.Location = new Point(375, 104);
            this.KillPanel_lblPass.Name = "KillPanel_lblPass";
            this.KillPanel_lblPass.Size = new Size(107, 17);
            this.KillPanel_lblPass.TabIndex = 124;
            this.KillPanel_lblPass.Text = "照合用ｱｸｾｽﾊﾟｽﾜｰﾄﾞ";
            this.toolTip1.SetToolTip(this.KillPanel_lblPass, "メモリがロックされている場合 タグに設定されているアクセスパスワードの入力が必要です。\n入力は16進数でハイフンはつけません。\n（ロックされていない場合は 00000000 を入力してください）");
            this.KillPanel_lblPass.Visible = false;
            // 
            // KillPanel_lblKill
            // 
            this.KillPanel_lblKill.AutoSize = true;
            this.KillPanel_lblKill.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.KillPanel_lblKill.ImeMode = ImeMode.NoControl;
            this.KillPanel_lblKill.Location = new Point(375, 104);
            this.KillPanel_lblKill.Name = "KillPanel_lblKill";
            this.KillPanel_lblKill.Size = new Size(95, 17);
            this.KillPanel_lblKill.TabIndex = 128;
            this.KillPanel_lblKill.Text = "照合用ｷﾙﾊﾟｽﾜｰﾄﾞ";
            this.toolTip1.SetToolTip(this.KillPanel_lblKill, "キルを実行する場合 タグに設定されているキルパスワードの入力が必要です。\n入力は16進数でハイフンはつけません。");
            // 
            // OthersPanel_chk_listview_per_ant
            // 
            this.OthersPanel_chk_listview_per_ant.AutoSize = true;
            this.OthersPanel_chk_listview_per_ant.Font = new Font("メイリオ", 11.07692F);
            this.OthersPanel_chk_listview_per_ant.Location = new Point(55, 161);
            this.OthersPanel_chk_listview_per_ant.Name = "OthersPanel_chk_listview_per_ant";
            this.OthersPanel_chk_listview_per_ant.Size = new Size(299, 27);
            this.OthersPanel_chk_listview_per_ant.TabIndex = 20;
            this.OthersPanel_chk_listview_per_ant.Text = "タグリストの表示をアンテナ毎に分ける";
            this.toolTip1.SetToolTip(this.OthersPanel_chk_listview_per_ant, "チェックを無効にするとタグリストはEPC毎に1行となります。チェックを有効にするとタグリストはEPCおよびアンテナ毎に1行になります。");
            this.OthersPanel_chk_listview_per_ant.UseVisualStyleBackColor = true;
            this.OthersPanel_chk_listview_per_ant.CheckedChanged += new EventHandler(this.OthersPanel_chk_listview_per_ant_CheckStateChanged);
            // 
            // OthersPanel_lblSens
            // 
            this.OthersPanel_lblSens.AutoSize = true;
            this.OthersPanel_lblSens.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.OthersPanel_lblSens.ImeMode = ImeMode.NoControl;
            this.OthersPanel_lblSens.Location = new Point(50, 131);
            this.OthersPanel_lblSens.Name = "OthersPanel_lblSens";
            this.OthersPanel_lblSens.Size = new Size(237, 23);
            this.OthersPanel_lblSens.TabIndex = 617;
            this.OthersPanel_lblSens.Text = "RSSIフィルタ(dBm)(-10～-99) ";
            this.toolTip1.SetToolTip(this.OthersPanel_lblSens, "タグの応答に含まれるRSSIを参照して読取結果をフィルタリングします。\r\nタグに書き込む操作（メモリライト、ロック、キル）の実行時はこの設定は機能しません。");
            // 
            // OthersPanel_lblDwel
            // 
            this.OthersPanel_lblDwel.AutoSize = true;
            this.OthersPanel_lblDwel.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.OthersPanel_lblDwel.ImeMode = ImeMode.NoControl;
            this.OthersPanel_lblDwel.Location = new Point(50, 101);
            this.OthersPanel_lblDwel.Name = "OthersPanel_lblDwel";
            this.OthersPanel_lblDwel.Size = new Size(477, 23);
            this.OthersPanel_lblDwel.TabIndex = 617;
            this.OthersPanel_lblDwel.Text = "アンテナ送信時間(ms)(0,10～300)          \u3000\u3000\u3000       (0:自動制御) ";
            this.toolTip1.SetToolTip(this.OthersPanel_lblDwel, "インベントリ実行時のアンテナ1ポートあたりの電波送出時間を指定します。\r\n 通常は0を指定してください（有効アンテナ数に応じて 50ms～200ms に自動設定します）。\r\n 10ms～49msを設定すると読取性能が悪化または全く読取ができなくなります。\r\nメモリリード、ライト、ロック、キル実行時はこの時間指定は機能しません。");
            // 
            // OthersPanel_lblPopu
            // 
            this.OthersPanel_lblPopu.AutoSize = true;
            this.OthersPanel_lblPopu.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.OthersPanel_lblPopu.ImeMode = ImeMode.NoControl;
            this.OthersPanel_lblPopu.Location = new Point(50, 71);
            this.OthersPanel_lblPopu.Name = "OthersPanel_lblPopu";
            this.OthersPanel_lblPopu.Size = new Size(259, 23);
            this.OthersPanel_lblPopu.TabIndex = 617;
            this.OthersPanel_lblPopu.Text = "タグポピュレーション（0～65535）";
            this.toolTip1.SetToolTip(this.OthersPanel_lblPopu, "読取範囲内に存在すると思われるタグの数を指定します。8～32が推奨設定範囲です。\r\nこの値を短くすると応答時間が早くなりますが応答の衝突頻度が増えます。");
            // 
            // DirPanel_lblX
            // 
            this.DirPanel_lblX.AutoSize = true;
            this.DirPanel_lblX.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.DirPanel_lblX.ImeMode = ImeMode.NoControl;
            this.DirPanel_lblX.Location = new Point(968, 83);
            this.DirPanel_lblX.Name = "DirPanel_lblX";
            this.DirPanel_lblX.Size = new Size(35, 23);
            this.DirPanel_lblX.TabIndex = 618;
            this.DirPanel_lblX.Text = "X：";
            this.toolTip1.SetToolTip(this.DirPanel_lblX, "読取範囲内に存在すると思われるタグの数を指定します。8～32が推奨設定範囲です。\r\nこの値を短くすると応答時間が早くなりますが応答の衝突頻度が増えます。");
            // 
            // DirPanel_lblS
            // 
            this.DirPanel_lblS.AutoSize = true;
            this.DirPanel_lblS.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.DirPanel_lblS.ImeMode = ImeMode.NoControl;
            this.DirPanel_lblS.Location = new Point(968, 123);
            this.DirPanel_lblS.Name = "DirPanel_lblS";
            this.DirPanel_lblS.Size = new Size(35, 23);
            this.DirPanel_lblS.TabIndex = 626;
            this.DirPanel_lblS.Text = "S：";
            this.toolTip1.SetToolTip(this.DirPanel_lblS, "読取範囲内に存在すると思われるタグの数を指定します。8～32が推奨設定範囲です。\r\nこの値を短くすると応答時間が早くなりますが応答の衝突頻度が増えます。");
            // 
            // DirPanel_lblT
            // 
            this.DirPanel_lblT.AutoSize = true;
            this.DirPanel_lblT.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.DirPanel_lblT.ImeMode = ImeMode.NoControl;
            this.DirPanel_lblT.Location = new Point(968, 203);
            this.DirPanel_lblT.Name = "DirPanel_lblT";
            this.DirPanel_lblT.Size = new Size(35, 23);
            this.DirPanel_lblT.TabIndex = 629;
            this.DirPanel_lblT.Text = "T：";
            this.toolTip1.SetToolTip(this.DirPanel_lblT, "読取範囲内に存在すると思われるタグの数を指定します。8～32が推奨設定範囲です。\r\nこの値を短くすると応答時間が早くなりますが応答の衝突頻度が増えます。");
            // 
            // DirPanel_lblY
            // 
            this.DirPanel_lblY.AutoSize = true;
            this.DirPanel_lblY.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.DirPanel_lblY.ImeMode = ImeMode.NoControl;
            this.DirPanel_lblY.Location = new Point(968, 163);
            this.DirPanel_lblY.Name = "DirPanel_lblY";
            this.DirPanel_lblY.Size = new Size(34, 23);
            this.DirPanel_lblY.TabIndex = 628;
            this.DirPanel_lblY.Text = "Y：";
            this.toolTip1.SetToolTip(this.DirPanel_lblY, "読取範囲内に存在すると思われるタグの数を指定します。8～32が推奨設定範囲です。\r\nこの値を短くすると応答時間が早くなりますが応答の衝突頻度が増えます。");
            // 
            // DirPanel_lblZ
            // 
            this.DirPanel_lblZ.AutoSize = true;
            this.DirPanel_lblZ.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.DirPanel_lblZ.ImeMode = ImeMode.NoControl;
            this.DirPanel_lblZ.Location = new Point(968, 244);
            this.DirPanel_lblZ.Name = "DirPanel_lblZ";
            this.DirPanel_lblZ.Size = new Size(35, 23);
            this.DirPanel_lblZ.TabIndex = 632;
            this.DirPanel_lblZ.Text = "Z：";
            this.toolTip1.SetToolTip(this.DirPanel_lblZ, "読取範囲内に存在すると思われるタグの数を指定します。8～32が推奨設定範囲です。\r\nこの値を短くすると応答時間が早くなりますが応答の衝突頻度が増えます。");
            // 
            // lblTest
            // 
            this.lblTest.AutoSize = true;
            this.lblTest.Font = new Font("メイリオ", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblTest.ImeMode = ImeMode.NoControl;
            this.lblTest.Location = new Point(848, 669);
            this.lblTest.Name = "lblTest";
            this.lblTest.Size = new Size(30, 17);
            this.lblTest.TabIndex = 241;
            this.lblTest.Text = "\u3000\u3000";
            // 
            // contextMenu
            // 
            this.contextMenu.Font = new Font("メイリオ", 11.07692F);
            this.contextMenu.Items.AddRange(new ToolStripItem[] {
                this.contextMenu1_one_epc_copy,
                this.contextMenu2_all_epc_copy,
                this.contextMenu3_epc_change,
                this.contextMenu4_usermemory_change,
                this.contextMenu5_pass_change,
                this.contextMenu6_lock_change,
                this.contextMenu7_kill_change});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new Size(321, 200);
            this.contextMenu.Closed += new ToolStripDropDownClosedEventHandler(this.contextMenu_Closed);
            // 
            // contextMenu1_one_epc_copy
            // 
            this.contextMenu1_one_epc_copy.Name = "contextMenu1_one_epc_copy";
            this.contextMenu1_one_epc_copy.Size = new Size(320, 28);
            this.contextMenu1_one_epc_copy.Text = "選択したタグの情報をコピー";
            this.contextMenu1_one_epc_copy.Click += new EventHandler(this.contextMenu1_one_epc_copy_Click);
            // 
            // contextMenu2_all_epc_copy
            // 
            this.contextMenu2_all_epc_copy.Name = "contextMenu2_all_epc_copy";
            this.contextMenu2_all_epc_copy.Size = new Size(320, 28);
            this.contextMenu2_all_epc_copy.Text = "全てのタグの情報をコピー";
            this.contextMenu2_all_epc_copy.Click += new EventHandler(this.contextMenu2_all_epc_copy_Click);
            // 
            // contextMenu3_epc_change
            // 
            this.contextMenu3_epc_change.Name = "contextMenu3_epc_change";
            this.contextMenu3_epc_change.Size = new Size(320, 28);
            this.contextMenu3_epc_change.Text = "選択したタグのEPCを書換";
            this.contextMenu3_epc_change.Click += new EventHandler(this.contextMenu3_epc_change_Click);
            // 
            // contextMenu4_usermemory_change
            // 
            this.contextMenu4_usermemory_change.Name = "contextMenu4_usermemory_change";
            this.contextMenu4_usermemory_change.Size = new Size(320, 28);
            this.contextMenu4_usermemory_change.Text = "選択したタグのユーザメモリを書換";
            this.contextMenu4_usermemory_change.Click += new EventHandler(this.contextMenu4_usermemory_change_Click);
            // 
            // contextMenu5_pass_change
            // 
            this.contextMenu5_pass_change.Name = "contextMenu5_pass_change";
            this.contextMenu5_pass_change.Size = new Size(320, 28);
            this.contextMenu5_pass_change.Text = "選択したタグのパスワードを書換";
            this.contextMenu5_pass_change.Click += new EventHandler(this.contextMenu5_pass_change_Click);
            // 
            // contextMenu6_lock_change
            // 
            this.contextMenu6_lock_change.Name = "contextMenu6_lock_change";
            this.contextMenu6_lock_change.Size = new Size(320, 28);
            this.contextMenu6_lock_change.Text = "選択したタグのロック状態を書換";
            this.contextMenu6_lock_change.Click += new EventHandler(this.contextMenu6_lock_change_Click);
            // 
            // contextMenu7_kill_change
            // 
            this.contextMenu7_kill_change.Name = "contextMenu7_kill_change";
            this.contextMenu7_kill_change.Size = new Size(320, 28);
            this.contextMenu7_kill_change.Text = "選択したタグのキルを実行";
            this.contextMenu7_kill_change.Click += new EventHandler(this.contextMenu7_kill_change_Click);
            // 
            // lbl_GPIO2
            // 
            this.lbl_GPIO2.AutoSize = true;
            this.lbl_GPIO2.Font = new Font("メイリオ", 11.07692F);
            this.lbl_GPIO2.ImeMode = ImeMode.NoControl;
            this.lbl_GPIO2.Location = new Point(315, 668);
            this.lbl_GPIO2.Name = "lbl_GPIO2";
            this.lbl_GPIO2.Size = new Size(0, 23);
            this.lbl_GPIO2.TabIndex = 242;
            // 
            // lbl_Trigger
            // 
            this.lbl_Trigger.AutoSize = true;
            this.lbl_Trigger.Font = new Font("メイリオ", 11.07692F);
            this.lbl_Trigger.ImeMode = ImeMode.NoControl;
            this.lbl_Trigger.Location = new Point(560, 668);
            this.lbl_Trigger.Name = "lbl_Trigger";
            this.lbl_Trigger.Size = new Size(55, 23);
            this.lbl_Trigger.TabIndex = 242;
            this.lbl_Trigger.Text = "トリガ";
            // 
            // cmb_GPIO
            // 
            this.cmb_GPIO.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_GPIO.Font = new Font("メイリオ", 10F);
            this.cmb_GPIO.FormattingEnabled = true;
            this.cmb_GPIO.Items.AddRange(new object[] {
                "ポーリングなし",
                "GPI読取",
                "GPI読取後GPO出力",
                "ﾀｸﾞﾘｰﾄﾞ時GPO1 H出力",
                "ﾀｸﾞﾘｰﾄﾞ時GPO1 L出力",
                "GPO出力 1:H 2:H",
                "GPO出力 1:H 2:L",
                "GPO出力 1:L 2:H",
                "GPO出力 1:L 2:L"});
            this.cmb_GPIO.Location = new Point(156, 666);
            this.cmb_GPIO.Margin = new Padding(0);
            this.cmb_GPIO.Name = "cmb_GPIO";
            this.cmb_GPIO.Size = new Size(160, 28);
            this.cmb_GPIO.TabIndex = 242;
            this.cmb_GPIO.SelectedIndexChanged += new EventHandler(this.cmb_GPIO_SelectedIndexChanged);
            // 
            // cmb_Trigger
            // 
            this.cmb_Trigger.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_Trigger.Font = new Font("メイリオ", 10F);
            this.cmb_Trigger.FormattingEnabled = true;
            this.cmb_Trigger.Location = new Point(625, 666);
            this.cmb_Trigger.Margin = new Padding(0);
            this.cmb_Trigger.Name = "cmb_Trigger";
            this.cmb_Trigger.Size = new Size(250, 28);
            this.cmb_Trigger.TabIndex = 242;
            this.cmb_Trigger.SelectedIndexChanged += new EventHandler(this.cmb_Trigger_SelectedIndexChanged);
            // 
            // PassPanel
            // 
            this.PassPanel.BorderStyle = BorderStyle.FixedSingle;
            this.PassPanel.Controls.Add(this.PassPanel_LogButton);
            this.PassPanel.Controls.Add(this.PassPanel_lblKill);
            this.PassPanel.Controls.Add(this.PassPanel_lblPass);
            this.PassPanel.Controls.Add(this.PassPanel_TextPass);
            this.PassPanel.Controls.Add(this.PassPanel_lblTitle);
            this.PassPanel.Controls.Add(this.PassPanel_CloseButton);
            this.PassPanel.Controls.Add(this.PassPanel_OkButton);
            this.PassPanel.Controls.Add(this.PassPanel_textKill);
            this.PassPanel.Controls.Add(this.PassPanel_textAccess);
            this.PassPanel.Controls.Add(this.PassPanel_lblAccess);
            this.PassPanel.Location = new Point(327, 279);
            this.PassPanel.Name = "PassPanel";
            this.PassPanel.Size = new Size(570, 200);
            this.PassPanel.TabIndex = 243;
            this.PassPanel.Visible = false;
            this.PassPanel.MouseDown += new MouseEventHandler(this.PassPanel_MouseDown);
            // 
            // PassPanel_LogButton
            // 
            this.PassPanel_LogButton.Font = new Font("メイリオ", 11.07692F);
            this.PassPanel_LogButton.ImeMode = ImeMode.NoControl;
            this.PassPanel_LogButton.Location = new Point(24, 145);
            this.PassPanel_LogButton.Name = "PassPanel_LogButton";
            this.PassPanel_LogButton.Size = new Size(65, 28);
            this.PassPanel_LogButton.TabIndex = 126;
            this.PassPanel_LogButton.Text = "ログ";
            this.PassPanel_LogButton.UseVisualStyleBackColor = true;
            this.PassPanel_LogButton.Click += new EventHandler(this.PassPanel_LogButton_Click);
            // 
            // PassPanel_lblKill
            // 
            this.PassPanel_lblKill.AutoSize = true;
            this.PassPanel_lblKill.Font = new Font("メイリオ", 11.07692F);
            this.PassPanel_lblKill.ImeMode = ImeMode.NoControl;
            this.PassPanel_lblKill.Location = new Point(301, 60);
            this.PassPanel_lblKill.Name = "PassPanel_lblKill";
            this.PassPanel_lblKill.Size = new Size(115, 23);
            this.PassPanel_lblKill.TabIndex = 125;
            this.PassPanel_lblKill.Text = "キルパスワード";
            // 
            // PassPanel_TextPass
            // 
            this.PassPanel_TextPass.CharacterCasing = CharacterCasing.Upper;
            this.PassPanel_TextPass.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.PassPanel_TextPass.ImeMode = ImeMode.Disable;
            this.PassPanel_TextPass.Location = new Point(486, 150);
            this.PassPanel_TextPass.MaxLength = 8;
            this.PassPanel_TextPass.Name = "PassPanel_TextPass";
            this.PassPanel_TextPass.Size = new Size(69, 20);
            this.PassPanel_TextPass.TabIndex = 123;
            this.PassPanel_TextPass.LostFocus += new EventHandler(this.EpcPanel_TextPass_LostFocus);
            // 
            // PassPanel_lblTitle
            // 
            this.PassPanel_lblTitle.AutoSize = true;
            this.PassPanel_lblTitle.Font = new Font("メイリオ", 11.07692F);
            this.PassPanel_lblTitle.ImeMode = ImeMode.NoControl;
            this.PassPanel_lblTitle.Location = new Point(20, 17);
            this.PassPanel_lblTitle.Name = "PassPanel_lblTitle";
            this.PassPanel_lblTitle.Size = new Size(0, 23);
            this.PassPanel_lblTitle.TabIndex = 122;
            // 
            // PassPanel_CloseButton
            // 
            this.PassPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.PassPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.PassPanel_CloseButton.Location = new Point(515, 10);
            this.PassPanel_CloseButton.Name = "PassPanel_CloseButton";
            this.PassPanel_CloseButton.Size = new Size(40, 34);
            this.PassPanel_CloseButton.TabIndex = 23;
            this.PassPanel_CloseButton.Text = "×";
            this.PassPanel_CloseButton.UseVisualStyleBackColor = true;
            this.PassPanel_CloseButton.Click += new EventHandler(this.PassPanel_CloseButton_Click);
            // 
            // PassPanel_OkButton
            // 
            this.PassPanel_OkButton.Font = new Font("メイリオ", 11.07692F);
            this.PassPanel_OkButton.ImeMode = ImeMode.NoControl;
            this.PassPanel_OkButton.Location = new Point(201, 145);
            this.PassPanel_OkButton.Name = "PassPanel_OkButton";
            this.PassPanel_OkButton.Size = new Size(145, 28);
            this.PassPanel_OkButton.TabIndex = 22;
            this.PassPanel_OkButton.Text = "パスワード書換";
            this.PassPanel_OkButton.UseVisualStyleBackColor = true;
            this.PassPanel_OkButton.Click += new EventHandler(this.PassPanel_OkButton_Click);
            // 
            // PassPanel_textKill
            // 
            this.PassPanel_textKill.CharacterCasing = CharacterCasing.Upper;
            this.PassPanel_textKill.Font = new Font("Consolas", 12.22642F);
            this.PassPanel_textKill.ImeMode = ImeMode.Disable;
            this.PassPanel_textKill.Location = new Point(297, 86);
            this.PassPanel_textKill.MaxLength = 8;
            this.PassPanel_textKill.Name = "PassPanel_textKill";
            this.PassPanel_textKill.Size = new Size(126, 27);
            this.PassPanel_textKill.TabIndex = 117;
            // 
            // PassPanel_textAccess
            // 
            this.PassPanel_textAccess.CharacterCasing = CharacterCasing.Upper;
            this.PassPanel_textAccess.Font = new Font("Consolas", 12.22642F);
            this.PassPanel_textAccess.ImeMode = ImeMode.Disable;
            this.PassPanel_textAccess.Location = new Point(120, 86);
            this.PassPanel_textAccess.MaxLength = 8;
            this.PassPanel_textAccess.Name = "PassPanel_textAccess";
            this.PassPanel_textAccess.Size = new Size(128, 27);
            this.PassPanel_textAccess.TabIndex = 16;
            // 
            // PassPanel_lblAccess
            // 
            this.PassPanel_lblAccess.AutoSize = true;
            this.PassPanel_lblAccess.Font = new Font("メイリオ", 11.07692F);
            this.PassPanel_lblAccess.ImeMode = ImeMode.NoControl;
            this.PassPanel_lblAccess.Location = new Point(122, 60);
            this.PassPanel_lblAccess.Name = "PassPanel_lblAccess";
            this.PassPanel_lblAccess.Size = new Size(145, 23);
            this.PassPanel_lblAccess.TabIndex = 115;
            this.PassPanel_lblAccess.Text = "アクセスパスワード";
            // 
            // LockPanel
            // 
            this.LockPanel.BorderStyle = BorderStyle.FixedSingle;
            this.LockPanel.Controls.Add(this.LockPanel_pictureBox);
            this.LockPanel.Controls.Add(this.LockPanel_LogButton);
            this.LockPanel.Controls.Add(this.LockPanel_VerifyButton);
            this.LockPanel.Controls.Add(this.LockPanel_cmbAction);
            this.LockPanel.Controls.Add(this.LockPanel_cmbMB);
            this.LockPanel.Controls.Add(this.LockPanel_lblAction);
            this.LockPanel.Controls.Add(this.LockPanel_lblPass);
            this.LockPanel.Controls.Add(this.LockPanel_TextPass);
            this.LockPanel.Controls.Add(this.LockPanel_lblTitle);
            this.LockPanel.Controls.Add(this.LockPanel_CloseButton);
            this.LockPanel.Controls.Add(this.LockPanel_OkButton);
            this.LockPanel.Controls.Add(this.LockPanel_lblMB);
            this.LockPanel.Location = new Point(327, 10);
            this.LockPanel.Name = "LockPanel";
            this.LockPanel.Size = new Size(570, 200);
            this.LockPanel.TabIndex = 244;
            this.LockPanel.Visible = false;
            this.LockPanel.MouseDown += new MouseEventHandler(this.LockPanel_MouseDown);
            // 
            // LockPanel_pictureBox
            // 
            this.LockPanel_pictureBox.Location = new Point(0, 0);
            this.LockPanel_pictureBox.Name = "LockPanel_pictureBox";
            this.LockPanel_pictureBox.Size = new Size(5, 5);
            this.LockPanel_pictureBox.TabIndex = 129;
            this.LockPanel_pictureBox.TabStop = false;
            this.LockPanel_pictureBox.Visible = false;
            // 
            // LockPanel_LogButton
            // 
            this.LockPanel_LogButton.Font = new Font("メイリオ", 11.07692F);
            this.LockPanel_LogButton.ImeMode = ImeMode.NoControl;
            this.LockPanel_LogButton.Location = new Point(24, 147);
            this.LockPanel_LogButton.Name = "LockPanel_LogButton";
            this.LockPanel_LogButton.Size = new Size(65, 28);
            this.LockPanel_LogButton.TabIndex = 128;
            this.LockPanel_LogButton.Text = "ログ";
            this.LockPanel_LogButton.UseVisualStyleBackColor = true;
            this.LockPanel_LogButton.Click += new EventHandler(this.PassPanel_LogButton_Click);
            // 
            // LockPanel_VerifyButton
            // 
            this.LockPanel_VerifyButton.Font = new Font("メイリオ", 11.07692F);
            this.LockPanel_VerifyButton.ImeMode = ImeMode.NoControl;
            this.LockPanel_VerifyButton.Location = new Point(100, 147);
            this.LockPanel_VerifyButton.Name = "LockPanel_VerifyButton";
            this.LockPanel_VerifyButton.Size = new Size(65, 28);
            this.LockPanel_VerifyButton.TabIndex = 128;
            this.LockPanel_VerifyButton.Text = "検証";
            this.LockPanel_VerifyButton.UseVisualStyleBackColor = true;
            this.LockPanel_VerifyButton.Click += new EventHandler(this.LockPanel_VerifyButton_Click);
            // 
            // LockPanel_cmbAction
            // 
            this.LockPanel_cmbAction.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.LockPanel_cmbAction.DropDownStyle = ComboBoxStyle.DropDownList;
            this.LockPanel_cmbAction.Font = new Font("メイリオ", 11F);
            this.LockPanel_cmbAction.FormattingEnabled = true;
            this.LockPanel_cmbAction.Items.AddRange(new object[] {
                "アンロック",
                "ロック",
                "パーマアンロック",
                "パーマロック"});
            this.LockPanel_cmbAction.Location = new Point(297, 87);
            this.LockPanel_cmbAction.Margin = new Padding(0);
            this.LockPanel_cmbAction.Name = "LockPanel_cmbAction";
            this.LockPanel_cmbAction.Size = new Size(160, 31);
            this.LockPanel_cmbAction.TabIndex = 127;
            // 
            // LockPanel_cmbMB
            // 
            this.LockPanel_cmbMB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.LockPanel_cmbMB.DropDownStyle = ComboBoxStyle.DropDownList;
            this.LockPanel_cmbMB.Font = new Font("メイリオ", 11F);
            this.LockPanel_cmbMB.FormattingEnabled = true;
            this.LockPanel_cmbMB.Items.AddRange(new object[] {
                "キルパスワード",
                "アクセスパスワード",
                "EPC",
                "TID",
                "ユーザメモリ"});
            this.LockPanel_cmbMB.Location = new Point(120, 87);
            this.LockPanel_cmbMB.Margin = new Padding(0);
            this.LockPanel_cmbMB.Name = "LockPanel_cmbMB";
            this.LockPanel_cmbMB.Size = new Size(159, 31);
            this.LockPanel_cmbMB.TabIndex = 126;
            // 
            // LockPanel_lblAction
            // 
            this.LockPanel_lblAction.AutoSize = true;
            this.LockPanel_lblAction.Font = new Font("メイリオ", 11.07692F);
            this.LockPanel_lblAction.ImeMode = ImeMode.NoControl;
            this.LockPanel_lblAction.Location = new Point(301, 60);
            this.LockPanel_lblAction.Name = "LockPanel_lblAction";
            this.LockPanel_lblAction.Size = new Size(85, 23);
            this.LockPanel_lblAction.TabIndex = 125;
            this.LockPanel_lblAction.Text = "アクション";
            // 
            // LockPanel_TextPass
            // 
            this.LockPanel_TextPass.CharacterCasing = CharacterCasing.Upper;
            this.LockPanel_TextPass.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LockPanel_TextPass.ImeMode = ImeMode.Disable;
            this.LockPanel_TextPass.Location = new Point(486, 151);
            this.LockPanel_TextPass.MaxLength = 8;
            this.LockPanel_TextPass.Name = "LockPanel_TextPass";
            this.LockPanel_TextPass.Size = new Size(69, 20);
            this.LockPanel_TextPass.TabIndex = 123;
            this.LockPanel_TextPass.LostFocus += new EventHandler(this.EpcPanel_TextPass_LostFocus);
            // 
            // LockPanel_lblTitle
            // 
            this.LockPanel_lblTitle.AutoSize = true;
            this.LockPanel_lblTitle.Font = new Font("メイリオ", 11.07692F);
            this.LockPanel_lblTitle.ImeMode = ImeMode.NoControl;
            this.LockPanel_lblTitle.Location = new Point(20, 17);
            this.LockPanel_lblTitle.Name = "LockPanel_lblTitle";
            this.LockPanel_lblTitle.Size = new Size(0, 23);
            this.LockPanel_lblTitle.TabIndex = 122;
            // 
            // LockPanel_CloseButton
            // 
            this.LockPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.LockPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.LockPanel_CloseButton.Location = new Point(515, 10);
            this.LockPanel_CloseButton.Name = "LockPanel_CloseButton";
            this.LockPanel_CloseButton.Size = new Size(40, 34);
            this.LockPanel_CloseButton.TabIndex = 23;
            this.LockPanel_CloseButton.Text = "×";
            this.LockPanel_CloseButton.UseVisualStyleBackColor = true;
            this.LockPanel_CloseButton.Click += new EventHandler(this.LockPanel_CloseButton_Click);
            // 
            // LockPanel_OkButton
            // 
            this.LockPanel_OkButton.Font = new Font("メイリオ", 11.07692F);
            this.LockPanel_OkButton.ImeMode = ImeMode.NoControl;
            this.LockPanel_OkButton.Location = new Point(201, 145);
            this.LockPanel_OkButton.Name = "LockPanel_OkButton";
            this.LockPanel_OkButton.Size = new Size(145, 28);
            this.LockPanel_OkButton.TabIndex = 22;
            this.LockPanel_OkButton.Text = "ロック状態書換";
            this.LockPanel_OkButton.UseVisualStyleBackColor = true;
            this.LockPanel_OkButton.Click += new EventHandler(this.LockPanel_OkButton_Click);
            // 
            // LockPanel_lblMB
            // 
            this.LockPanel_lblMB.AutoSize = true;
            this.LockPanel_lblMB.Font = new Font("メイリオ", 11.07692F);
            this.LockPanel_lblMB.ImeMode = ImeMode.NoControl;
            this.LockPanel_lblMB.Location = new Point(122, 60);
            this.LockPanel_lblMB.Name = "LockPanel_lblMB";
            this.LockPanel_lblMB.Size = new Size(85, 23);
            this.LockPanel_lblMB.TabIndex = 115;
            this.LockPanel_lblMB.Text = "メモリ種別";
            // 
            // KillPanel
            // 
            this.KillPanel.BorderStyle = BorderStyle.FixedSingle;
            this.KillPanel.Controls.Add(this.KillPanel_lblKill);
            this.KillPanel.Controls.Add(this.KillPanel_TextKill);
            this.KillPanel.Controls.Add(this.KillPanel_LogButton);
            this.KillPanel.Controls.Add(this.KillPanel_lblPass);
            this.KillPanel.Controls.Add(this.KillPanel_TextPass);
            this.KillPanel.Controls.Add(this.KillPanel_lblTitle);
            this.KillPanel.Controls.Add(this.KillPanel_CloseButton);
            this.KillPanel.Controls.Add(this.KillPanel_OkButton);
            this.KillPanel.Location = new Point(335, 287);
            this.KillPanel.Name = "KillPanel";
            this.KillPanel.Size = new Size(570, 143);
            this.KillPanel.TabIndex = 245;
            this.KillPanel.Visible = false;
            this.KillPanel.MouseDown += new MouseEventHandler(this.KillPanel_MouseDown);
            // 
            // KillPanel_TextKill
            // 
            this.KillPanel_TextKill.CharacterCasing = CharacterCasing.Upper;
            this.KillPanel_TextKill.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.KillPanel_TextKill.ImeMode = ImeMode.Disable;
            this.KillPanel_TextKill.Location = new Point(486, 103);
            this.KillPanel_TextKill.MaxLength = 8;
            this.KillPanel_TextKill.Name = "KillPanel_TextKill";
            this.KillPanel_TextKill.Size = new Size(69, 20);
            this.KillPanel_TextKill.TabIndex = 127;
            this.KillPanel_TextKill.Text = "00000001";
            this.KillPanel_TextKill.LostFocus += new EventHandler(this.KillPanel_TextKill_LostFocus);
            // 
            // KillPanel_LogButton
            // 
            this.KillPanel_LogButton.Font = new Font("メイリオ", 11.07692F);
            this.KillPanel_LogButton.ImeMode = ImeMode.NoControl;
            this.KillPanel_LogButton.Location = new Point(24, 82);
            this.KillPanel_LogButton.Name = "KillPanel_LogButton";
            this.KillPanel_LogButton.Size = new Size(65, 28);
            this.KillPanel_LogButton.TabIndex = 126;
            this.KillPanel_LogButton.Text = "ログ";
            this.KillPanel_LogButton.UseVisualStyleBackColor = true;
            this.KillPanel_LogButton.Click += new EventHandler(this.PassPanel_LogButton_Click);
            // 
            // KillPanel_TextPass
            // 
            this.KillPanel_TextPass.CharacterCasing = CharacterCasing.Upper;
            this.KillPanel_TextPass.Font = new Font("Consolas", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.KillPanel_TextPass.ImeMode = ImeMode.Disable;
            this.KillPanel_TextPass.Location = new Point(486, 103);
            this.KillPanel_TextPass.MaxLength = 8;
            this.KillPanel_TextPass.Name = "KillPanel_TextPass";
            this.KillPanel_TextPass.Size = new Size(69, 20);
            this.KillPanel_TextPass.TabIndex = 123;
            this.KillPanel_TextPass.Visible = false;
            this.KillPanel_TextPass.LostFocus += new EventHandler(this.EpcPanel_TextPass_LostFocus);
            // 
            // KillPanel_lblTitle
            // 
            this.KillPanel_lblTitle.AutoSize = true;
            this.KillPanel_lblTitle.Font = new Font("メイリオ", 11.07692F);
            this.KillPanel_lblTitle.ImeMode = ImeMode.NoControl;
            this.KillPanel_lblTitle.Location = new Point(20, 17);
            this.KillPanel_lblTitle.Name = "KillPanel_lblTitle";
            this.KillPanel_lblTitle.Size = new Size(0, 23);
            this.KillPanel_lblTitle.TabIndex = 122;
            // 
            // KillPanel_CloseButton
            // 
            this.KillPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.KillPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.KillPanel_CloseButton.Location = new Point(515, 10);
            this.KillPanel_CloseButton.Name = "KillPanel_CloseButton";
            this.KillPanel_CloseButton.Size = new Size(40, 34);
            this.KillPanel_CloseButton.TabIndex = 23;
            this.KillPanel_CloseButton.Text = "×";
            this.KillPanel_CloseButton.UseVisualStyleBackColor = true;
            this.KillPanel_CloseButton.Click += new EventHandler(this.KillPanel_CloseButton_Click);
            // 
            // KillPanel_OkButton
            // 
            this.KillPanel_OkButton.Font = new Font("メイリオ", 11.07692F);
            this.KillPanel_OkButton.ImeMode = ImeMode.NoControl;
            this.KillPanel_OkButton.Location = new Point(201, 82);
            this.KillPanel_OkButton.Name = "KillPanel_OkButton";
            this.KillPanel_OkButton.Size = new Size(145, 28);
            this.KillPanel_OkButton.TabIndex = 22;
            this.KillPanel_OkButton.Text = "キルの実行";
            this.KillPanel_OkButton.UseVisualStyleBackColor = true;
            this.KillPanel_OkButton.Click += new EventHandler(this.KillPanel_OkButton_Click);
            // 
            // SensorTag_panel
            // 
            this.SensorTag_panel.BorderStyle = BorderStyle.FixedSingle;
            this.SensorTag_panel.Controls.Add(this.SensorTag_label);
            this.SensorTag_panel.Controls.Add(this.SensorTag_lblCount);
            this.SensorTag_panel.Location = new Point(112, 273);
            this.SensorTag_panel.Name = "SensorTag_panel";
            this.SensorTag_panel.Size = new Size(899, 100);
            this.SensorTag_panel.TabIndex = 0;
            this.SensorTag_panel.Visible = false;
            // 
            // SensorTag_label
            // 
            this.SensorTag_label.AutoSize = true;
            this.SensorTag_label.Font = new Font("メイリオ", 20F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            this.SensorTag_label.ImeMode = ImeMode.NoControl;
            this.SensorTag_label.Location = new Point(16, 26);
            this.SensorTag_label.Name = "SensorTag_label";
            this.SensorTag_label.Size = new Size(0, 41);
            this.SensorTag_label.TabIndex = 36;
            // 
            // SensorTag_lblCount
            // 
            this.SensorTag_lblCount.AutoSize = true;
            this.SensorTag_lblCount.Font = new Font("メイリオ", 11.07692F);
            this.SensorTag_lblCount.Location = new Point(16, 70);
            this.SensorTag_lblCount.Name = "SensorTag_lblCount";
            // 
            // SetPanel_cmbUsr
            // 
            this.SetPanel_cmbUsr.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbUsr.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbUsr.Font = new Font("メイリオ", 10F);
            this.SetPanel_cmbUsr.FormattingEnabled = true;
            this.SetPanel_cmbUsr.Location = new Point(71, 275);
            this.SetPanel_cmbUsr.Margin = new Padding(0);
            this.SetPanel_cmbUsr.Name = "SetPanel_cmbUsr";
            this.SetPanel_cmbUsr.Size = new Size(130, 28);
            this.SetPanel_cmbUsr.TabIndex = 405;
            this.SetPanel_cmbUsr.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbUsr_SelectedIndexChanged);
            // 
            // SetPanel_cmbTid
            // 
            this.SetPanel_cmbTid.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbTid.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbTid.Font = new Font("メイリオ", 10F);
            this.SetPanel_cmbTid.FormattingEnabled = true;
            this.SetPanel_cmbTid.Location = new Point(205, 275);
            this.SetPanel_cmbTid.Margin = new Padding(0);
            this.SetPanel_cmbTid.Name = "SetPanel_cmbTid";
            this.SetPanel_cmbTid.Size = new Size(130, 28);
            this.SetPanel_cmbTid.TabIndex = 406;
            this.SetPanel_cmbTid.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbTid_SelectedIndexChanged);
            // 
            // SetPanel_cmbRsv
            // 
            this.SetPanel_cmbRsv.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbRsv.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbRsv.Font = new Font("メイリオ", 10F);
            this.SetPanel_cmbRsv.FormattingEnabled = true;
            this.SetPanel_cmbRsv.Location = new Point(71, 308);
            this.SetPanel_cmbRsv.Margin = new Padding(0);
            this.SetPanel_cmbRsv.Name = "SetPanel_cmbRsv";
            this.SetPanel_cmbRsv.Size = new Size(130, 28);
            this.SetPanel_cmbRsv.TabIndex = 407;
            this.SetPanel_cmbRsv.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbRsv_SelectedIndexChanged);
            // 
            // SetPanel_cmbEpc
            // 
            this.SetPanel_cmbEpc.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.SetPanel_cmbEpc.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SetPanel_cmbEpc.Font = new Font("メイリオ", 10F);
            this.SetPanel_cmbEpc.FormattingEnabled = true;
            this.SetPanel_cmbEpc.Location = new Point(205, 308);
            this.SetPanel_cmbEpc.Margin = new Padding(0);
            this.SetPanel_cmbEpc.Name = "SetPanel_cmbEpc";
            this.SetPanel_cmbEpc.Size = new Size(130, 28);
            this.SetPanel_cmbEpc.TabIndex = 408;
            this.SetPanel_cmbEpc.SelectedIndexChanged += new EventHandler(this.SetPanel_cmbEpc_SelectedIndexChanged);
            // 
            // OthersPanel_lblTitle
            // 
            this.OthersPanel_lblTitle.AutoSize = true;
            this.OthersPanel_lblTitle.Font = new Font("メイリオ", 11.07692F);
            this.OthersPanel_lblTitle.ImeMode = ImeMode.NoControl;
            this.OthersPanel_lblTitle.Location = new Point(245, 17);
            this.OthersPanel_lblTitle.Name = "OthersPanel_lblTitle";
            this.OthersPanel_lblTitle.Size = new Size(70, 23);
            this.OthersPanel_lblTitle.TabIndex = 122;
            this.OthersPanel_lblTitle.Text = "詳細設定";
            // 
            // DirPanel_lblTitle
            // 
            this.DirPanel_lblTitle.AutoSize = true;
            this.DirPanel_lblTitle.Font = new Font("メイリオ", 11.07692F);
            this.DirPanel_lblTitle.ImeMode = ImeMode.NoControl;
            this.DirPanel_lblTitle.Location = new Point(494, 15);
            this.DirPanel_lblTitle.Name = "DirPanel_lblTitle";
            this.DirPanel_lblTitle.Size = new Size(130, 23);
            this.DirPanel_lblTitle.TabIndex = 122;
            this.DirPanel_lblTitle.Text = "入退室テスト設定";
            // 
            // OthersPanel_CloseButton
            // 
            this.OthersPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.OthersPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.OthersPanel_CloseButton.Location = new Point(515, 10);
            this.OthersPanel_CloseButton.Name = "OthersPanel_CloseButton";
            this.OthersPanel_CloseButton.Size = new Size(40, 34);
            this.OthersPanel_CloseButton.TabIndex = 23;
            this.OthersPanel_CloseButton.Text = "×";
            this.OthersPanel_CloseButton.UseVisualStyleBackColor = true;
            this.OthersPanel_CloseButton.Click += new EventHandler(this.OthersPanel_CloseButton_Click);
            // 
            // DirPanel_CloseButton
            // 
            this.DirPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.DirPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.DirPanel_CloseButton.Location = new Point(1115, 10);
            this.DirPanel_CloseButton.Name = "DirPanel_CloseButton";
            this.DirPanel_CloseButton.Size = new Size(40, 34);
            this.DirPanel_CloseButton.TabIndex = 23;
            this.DirPanel_CloseButton.Text = "×";
            this.DirPanel_CloseButton.UseVisualStyleBackColor = true;
            this.DirPanel_CloseButton.Click += new EventHandler(this.DirPanel_CloseButton_Click);
            // 
            // CsvPanel_CloseButton
            // 
            this.CsvPanel_CloseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.CsvPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.CsvPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.CsvPanel_CloseButton.Location = new Point(545, 10);
            this.CsvPanel_CloseButton.Name = "CsvPanel_CloseButton";
            this.CsvPanel_CloseButton.Size = new Size(40, 34);
            this.CsvPanel_CloseButton.TabIndex = 23;
            this.CsvPanel_CloseButton.Text = "×";
            this.CsvPanel_CloseButton.UseVisualStyleBackColor = true;
            this.CsvPanel_CloseButton.Click += new EventHandler(this.CsvPanel_CloseButton_Click);
            // 
            // OthersPanel_lblRead
            // 
            this.OthersPanel_lblRead.AutoSize = true;
            this.OthersPanel_lblRead.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.OthersPanel_lblRead.ImeMode = ImeMode.NoControl;
            this.OthersPanel_lblRead.Location = new Point(50, 209);
            this.OthersPanel_lblRead.Name = "OthersPanel_lblRead";
            this.OthersPanel_lblRead.Size = new Size(145, 23);
            this.OthersPanel_lblRead.TabIndex = 617;
            this.OthersPanel_lblRead.Text = "各種メモリ読取設定";
            // 
            // SetPanel_lblPass
            // 
            this.SetPanel_lblPass.AutoSize = true;
            this.SetPanel_lblPass.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.SetPanel_lblPass.ImeMode = ImeMode.NoControl;
            this.SetPanel_lblPass.Location = new Point(67, 240);
            this.SetPanel_lblPass.Name = "SetPanel_lblPass";
            this.SetPanel_lblPass.Size = new Size(190, 23);
            this.SetPanel_lblPass.TabIndex = 617;
            this.SetPanel_lblPass.Text = "照合用アクセスパスワード";
            // 
            // OthersPanel_TextSens
            // 
            this.OthersPanel_TextSens.CharacterCasing = CharacterCasing.Upper;
            this.OthersPanel_TextSens.Font = new Font("Consolas", 12.22642F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OthersPanel_TextSens.ImeMode = ImeMode.Disable;
            this.OthersPanel_TextSens.Location = new Point(310, 131);
            this.OthersPanel_TextSens.MaxLength = 8;
            this.OthersPanel_TextSens.Name = "OthersPanel_TextSens";
            this.OthersPanel_TextSens.Size = new Size(100, 27);
            this.OthersPanel_TextSens.TabIndex = 618;
            this.OthersPanel_TextSens.LostFocus += new EventHandler(this.OthersPanel_TextSens_LostFocus);
            // 
            // OthersPanel_TextDwel
            // 
            this.OthersPanel_TextDwel.CharacterCasing = CharacterCasing.Upper;
            this.OthersPanel_TextDwel.Font = new Font("Consolas", 12.22642F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OthersPanel_TextDwel.ImeMode = ImeMode.Disable;
            this.OthersPanel_TextDwel.Location = new Point(310, 101);
            this.OthersPanel_TextDwel.MaxLength = 8;
            this.OthersPanel_TextDwel.Name = "OthersPanel_TextDwel";
            this.OthersPanel_TextDwel.Size = new Size(100, 27);
            this.OthersPanel_TextDwel.TabIndex = 618;
            this.OthersPanel_TextDwel.LostFocus += new EventHandler(this.OthersPanel_TextDwel_LostFocus);
            // 
            // OthersPanel_TextPopu
            // 
            this.OthersPanel_TextPopu.CharacterCasing = CharacterCasing.Upper;
            this.OthersPanel_TextPopu.Font = new Font("Consolas", 12.22642F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.OthersPanel_TextPopu.ImeMode = ImeMode.Disable;
            this.OthersPanel_TextPopu.Location = new Point(310, 71);
            this.OthersPanel_TextPopu.MaxLength = 8;
            this.OthersPanel_TextPopu.Name = "OthersPanel_TextPopu";
            this.OthersPanel_TextPopu.Size = new Size(100, 27);
            this.OthersPanel_TextPopu.TabIndex = 618;
            this.OthersPanel_TextPopu.LostFocus += new EventHandler(this.OthersPanel_TextPopu_LostFocus);
            // 
            // SetPanel_TextPass
            // 
            this.SetPanel_TextPass.CharacterCasing = CharacterCasing.Upper;
            this.SetPanel_TextPass.Font = new Font("Consolas", 12.22642F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.SetPanel_TextPass.ImeMode = ImeMode.Disable;
            this.SetPanel_TextPass.Location = new Point(310, 240);
            this.SetPanel_TextPass.MaxLength = 8;
            this.SetPanel_TextPass.Name = "SetPanel_TextPass";
            this.SetPanel_TextPass.Size = new Size(100, 27);
            this.SetPanel_TextPass.TabIndex = 618;
            this.SetPanel_TextPass.LostFocus += new EventHandler(this.EpcPanel_TextPass_LostFocus);
            // 
            // CsvPanel_TextCsv
            // 
            this.CsvPanel_TextCsv.Font = new Font("ＭＳ ゴシック", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.CsvPanel_TextCsv.Location = new Point(25, 25);
            this.CsvPanel_TextCsv.Multiline = true;
            this.CsvPanel_TextCsv.Name = "CsvPanel_TextCsv";
            this.CsvPanel_TextCsv.ScrollBars = ScrollBars.Both;
            this.CsvPanel_TextCsv.Size = new Size(500, 550);
            this.CsvPanel_TextCsv.TabIndex = 15;
            this.CsvPanel_TextCsv.WordWrap = false;
            // 
            // OthersPanel_lblMargin
            // 
            this.OthersPanel_lblMargin.AutoSize = true;
            this.OthersPanel_lblMargin.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.OthersPanel_lblMargin.ImeMode = ImeMode.NoControl;
            this.OthersPanel_lblMargin.Location = new Point(50, 369);
            this.OthersPanel_lblMargin.Name = "OthersPanel_lblMargin";
            this.OthersPanel_lblMargin.Size = new Size(420, 23);
            this.OthersPanel_lblMargin.TabIndex = 619;
            this.OthersPanel_lblMargin.Text = "レベル変動テスト設定  ※テスト回数は10回 (1回あたり1秒)";
            // 
            // OthersPanel_lblMarginStart
            // 
            this.OthersPanel_lblMarginStart.AutoSize = true;
            this.OthersPanel_lblMarginStart.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.OthersPanel_lblMarginStart.ImeMode = ImeMode.NoControl;
            this.OthersPanel_lblMarginStart.Location = new Point(66, 401);
            this.OthersPanel_lblMarginStart.Name = "OthersPanel_lblMarginStart";
            this.OthersPanel_lblMarginStart.Size = new Size(162, 23);
            this.OthersPanel_lblMarginStart.TabIndex = 620;
            this.OthersPanel_lblMarginStart.Text = "開始出力レベル(dBm)";
            // 
            // OthersPanel
            // 
            this.OthersPanel.BorderStyle = BorderStyle.FixedSingle;
            this.OthersPanel.Controls.Add(this.SerialPanel);
            this.OthersPanel.Controls.Add(this.OthersPanel_btnBpsChange);
            this.OthersPanel.Controls.Add(this.OthersPanel_cmbMarginStep);
            this.OthersPanel.Controls.Add(this.OthersPanel_cmbMarginStart);
            this.OthersPanel.Controls.Add(this.OthersPanel_lblMarginStep);
            this.OthersPanel.Controls.Add(this.OthersPanel_lblMarginStart);
            this.OthersPanel.Controls.Add(this.OthersPanel_lblMargin);
            this.OthersPanel.Controls.Add(this.SetPanel_TextPass);
            this.OthersPanel.Controls.Add(this.CsvPanel_TextCsv);
            this.OthersPanel.Controls.Add(this.OthersPanel_TextPopu);
            this.OthersPanel.Controls.Add(this.OthersPanel_TextDwel);
            this.OthersPanel.Controls.Add(this.OthersPanel_TextSens);
            this.OthersPanel.Controls.Add(this.SetPanel_lblPass);
            this.OthersPanel.Controls.Add(this.OthersPanel_lblPopu);
            this.OthersPanel.Controls.Add(this.OthersPanel_lblRead);
            this.OthersPanel.Controls.Add(this.OthersPanel_lblDwel);
            this.OthersPanel.Controls.Add(this.OthersPanel_lblSens);
            this.OthersPanel.Controls.Add(this.OthersPanel_CloseButton);
            this.OthersPanel.Controls.Add(this.OthersPanel_lblTitle);
            this.OthersPanel.Controls.Add(this.OthersPanel_chk_listview_per_ant);
            this.OthersPanel.Controls.Add(this.SetPanel_cmbEpc);
            this.OthersPanel.Controls.Add(this.SetPanel_cmbRsv);
            this.OthersPanel.Controls.Add(this.SetPanel_cmbTid);
            this.OthersPanel.Controls.Add(this.SetPanel_cmbUsr);
            this.OthersPanel.Location = new Point(327, 29);
            this.OthersPanel.Name = "OthersPanel";
            this.OthersPanel.Size = new Size(570, 655);
            this.OthersPanel.TabIndex = 244;
            this.OthersPanel.Visible = false;
            this.OthersPanel.MouseDown += new MouseEventHandler(this.OthersPanel_MouseDown);
            // 
            // SerialPanel
            // 
            this.SerialPanel.BorderStyle = BorderStyle.FixedSingle;
            this.SerialPanel.Controls.Add(this.SerialPanel_lblCaution);
            this.SerialPanel.Controls.Add(this.SerialPanel_Module_115200);
            this.SerialPanel.Controls.Add(this.SerialPanel_Module_19200);
            this.SerialPanel.Controls.Add(this.SerialPanel_Api_115200);
            this.SerialPanel.Controls.Add(this.SerialPanel_Api_19200);
            this.SerialPanel.Controls.Add(this.SerialPanel_ModuleSpeed);
            this.SerialPanel.Controls.Add(this.SerialPanel_ApiSpeed);
            this.SerialPanel.Controls.Add(this.SerialPanel_CloseButton);
            this.SerialPanel.Controls.Add(this.SerialPanel_lblTitle);
            this.SerialPanel.Location = new Point(71, 123);
            this.SerialPanel.Name = "SerialPanel";
            this.SerialPanel.Size = new Size(419, 352);
            this.SerialPanel.TabIndex = 627;
            this.SerialPanel.Visible = false;
            // 
            // SerialPanel_lblCaution
            // 
            this.SerialPanel_lblCaution.Font = new Font("メイリオ", 11.07692F);
            this.SerialPanel_lblCaution.ImeMode = ImeMode.NoControl;
            this.SerialPanel_lblCaution.Location = new Point(20, 284);
            this.SerialPanel_lblCaution.Name = "SerialPanel_lblCaution";
            this.SerialPanel_lblCaution.Size = new Size(377, 47);
            this.SerialPanel_lblCaution.TabIndex = 631;
            this.SerialPanel_lblCaution.Text = "注意：RFモジュールの通信速度を変更した後にシリアルAPIの通信速度を変更してください。";
            // 
            // SerialPanel_Module_115200
            // 
            this.SerialPanel_Module_115200.Font = new Font("メイリオ", 11.07692F);
            this.SerialPanel_Module_115200.ImeMode = ImeMode.NoControl;
            this.SerialPanel_Module_115200.Location = new Point(231, 108);
            this.SerialPanel_Module_115200.Name = "SerialPanel_Module_115200";
            this.SerialPanel_Module_115200.Size = new Size(141, 34);
            this.SerialPanel_Module_115200.TabIndex = 630;
            this.SerialPanel_Module_115200.Text = "115200に変更";
            this.SerialPanel_Module_115200.UseVisualStyleBackColor = true;
            this.SerialPanel_Module_115200.Click += new EventHandler(this.SerialPanel_Module_115200_Click);
            // 
            // SerialPanel_Module_19200
            // 
            this.SerialPanel_Module_19200.Font = new Font("メイリオ", 11.07692F);
            this.SerialPanel_Module_19200.ImeMode = ImeMode.NoControl;
            this.SerialPanel_Module_19200.Location = new Point(66, 108);
            this.SerialPanel_Module_19200.Name = "SerialPanel_Module_19200";
            this.SerialPanel_Module_19200.Size = new Size(141, 34);
            this.SerialPanel_Module_19200.TabIndex = 629;
            this.SerialPanel_Module_19200.Text = "19200に変更";
            this.SerialPanel_Module_19200.UseVisualStyleBackColor = true;
            this.SerialPanel_Module_19200.Click += new EventHandler(this.SerialPanel_Module_19200_Click);
            // 
            // SerialPanel_Api_115200
            // 
            this.SerialPanel_Api_115200.Font = new Font("メイリオ", 11.07692F);
            this.SerialPanel_Api_115200.ImeMode = ImeMode.NoControl;
            this.SerialPanel_Api_115200.Location = new Point(231, 207);
            this.SerialPanel_Api_115200.Name = "SerialPanel_Api_115200";
            this.SerialPanel_Api_115200.Size = new Size(141, 34);
            this.SerialPanel_Api_115200.TabIndex = 628;
            this.SerialPanel_Api_115200.Text = "115200に変更";
            this.SerialPanel_Api_115200.UseVisualStyleBackColor = true;
            this.SerialPanel_Api_115200.Click += new EventHandler(this.SerialPanel_Api_115200_Click);
            // 
            // SerialPanel_Api_19200
            // 
            this.SerialPanel_Api_19200.Font = new Font("メイリオ", 11.07692F);
            this.SerialPanel_Api_19200.ImeMode = ImeMode.NoControl;
            this.SerialPanel_Api_19200.Location = new Point(66, 207);
            this.SerialPanel_Api_19200.Name = "SerialPanel_Api_19200";
            this.SerialPanel_Api_19200.Size = new Size(141, 34);
            this.SerialPanel_Api_19200.TabIndex = 627;
            this.SerialPanel_Api_19200.Text = "19200に変更";
            this.SerialPanel_Api_19200.UseVisualStyleBackColor = true;
            this.SerialPanel_Api_19200.Click += new EventHandler(this.SerialPanel_Api_19200_Click);
            // 
            // SerialPanel_ModuleSpeed
            // 
            this.SerialPanel_ModuleSpeed.AutoSize = true;
            this.SerialPanel_ModuleSpeed.Font = new Font("メイリオ", 11.07692F);
            this.SerialPanel_ModuleSpeed.ImeMode = ImeMode.NoControl;
            this.SerialPanel_ModuleSpeed.Location = new Point(20, 80);
            this.SerialPanel_ModuleSpeed.Name = "SerialPanel_ModuleSpeed";
            this.SerialPanel_ModuleSpeed.Size = new Size(194, 23);
            this.SerialPanel_ModuleSpeed.TabIndex = 126;
            this.SerialPanel_ModuleSpeed.Text = "RFモジュールの通信速度：";
            // 
            // SerialPanel_ApiSpeed
            // 
            this.SerialPanel_ApiSpeed.AutoSize = true;
            this.SerialPanel_ApiSpeed.Font = new Font("メイリオ", 11.07692F);
            this.SerialPanel_ApiSpeed.ImeMode = ImeMode.NoControl;
            this.SerialPanel_ApiSpeed.Location = new Point(22, 174);
            this.SerialPanel_ApiSpeed.Name = "SerialPanel_ApiSpeed";
            this.SerialPanel_ApiSpeed.Size = new Size(185, 23);
            this.SerialPanel_ApiSpeed.TabIndex = 125;
            this.SerialPanel_ApiSpeed.Text = "シリアルAPIの通信速度：";
            // 
            // SerialPanel_CloseButton
            // 
            this.SerialPanel_CloseButton.Font = new Font("メイリオ", 11.07692F);
            this.SerialPanel_CloseButton.ImeMode = ImeMode.NoControl;
            this.SerialPanel_CloseButton.Location = new Point(357, 16);
            this.SerialPanel_CloseButton.Name = "SerialPanel_CloseButton";
            this.SerialPanel_CloseButton.Size = new Size(40, 34);
            this.SerialPanel_CloseButton.TabIndex = 124;
            this.SerialPanel_CloseButton.Text = "×";
            this.SerialPanel_CloseButton.UseVisualStyleBackColor = true;
            this.SerialPanel_CloseButton.Click += new EventHandler(this.SerialPanel_CloseButton_Click);
            // 
            // SerialPanel_lblTitle
            // 
            this.SerialPanel_lblTitle.AutoSize = true;
            this.SerialPanel_lblTitle.Font = new Font("メイリオ", 11.07692F);
            this.SerialPanel_lblTitle.ImeMode = ImeMode.NoControl;
            this.SerialPanel_lblTitle.Location = new Point(105, 22);
            this.SerialPanel_lblTitle.Name = "SerialPanel_lblTitle";
            this.SerialPanel_lblTitle.Size = new Size(190, 23);
            this.SerialPanel_lblTitle.TabIndex = 123;
            this.SerialPanel_lblTitle.Text = "シリアルボーレートの設定";
            // 
            // OthersPanel_btnBpsChange
            // 
            this.OthersPanel_btnBpsChange.Font = new Font("メイリオ", 11.07692F);
            this.OthersPanel_btnBpsChange.ImeMode = ImeMode.NoControl;
            this.OthersPanel_btnBpsChange.Location = new Point(386, 603);
            this.OthersPanel_btnBpsChange.Name = "OthersPanel_btnBpsChange";
            this.OthersPanel_btnBpsChange.Size = new Size(166, 34);
            this.OthersPanel_btnBpsChange.TabIndex = 626;
            this.OthersPanel_btnBpsChange.Text = "ｼﾘｱﾙﾎﾞｰﾚｰﾄの変更";
            this.OthersPanel_btnBpsChange.UseVisualStyleBackColor = true;
            this.OthersPanel_btnBpsChange.Visible = false;
            this.OthersPanel_btnBpsChange.Click += new EventHandler(this.OthersPanel_btnBpsChange_Click);
            // 
            // OthersPanel_cmbMarginStep
            // 
            this.OthersPanel_cmbMarginStep.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.OthersPanel_cmbMarginStep.DropDownStyle = ComboBoxStyle.DropDownList;
            this.OthersPanel_cmbMarginStep.Font = new Font("メイリオ", 11F);
            this.OthersPanel_cmbMarginStep.FormattingEnabled = true;
            this.OthersPanel_cmbMarginStep.Items.AddRange(new object[] {
                "0.3",
                "0.5",
                "1.0",
                "1.5",
                "2.0"});
            this.OthersPanel_cmbMarginStep.Location = new Point(315, 432);
            this.OthersPanel_cmbMarginStep.Margin = new Padding(0);
            this.OthersPanel_cmbMarginStep.Name = "OthersPanel_cmbMarginStep";
            this.OthersPanel_cmbMarginStep.Size = new Size(95, 31);
            this.OthersPanel_cmbMarginStep.TabIndex = 625;
            this.OthersPanel_cmbMarginStep.SelectedIndexChanged += new EventHandler(this.OthersPanel_cmbMarginStep_SelectedIndexChanged);
            // 
            // OthersPanel_cmbMarginStart
            // 
            this.OthersPanel_cmbMarginStart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.OthersPanel_cmbMarginStart.DropDownStyle = ComboBoxStyle.DropDownList;
            this.OthersPanel_cmbMarginStart.Font = new Font("メイリオ", 11F);
            this.OthersPanel_cmbMarginStart.FormattingEnabled = true;
            this.OthersPanel_cmbMarginStart.Location = new Point(315, 398);
            this.OthersPanel_cmbMarginStart.Margin = new Padding(0);
            this.OthersPanel_cmbMarginStart.Name = "OthersPanel_cmbMarginStart";
            this.OthersPanel_cmbMarginStart.Size = new Size(95, 31);
            this.OthersPanel_cmbMarginStart.TabIndex = 624;
            this.OthersPanel_cmbMarginStart.SelectedIndexChanged += new EventHandler(this.OthersPanel_cmbMarginStart_SelectedIndexChanged);
            // 
            // OthersPanel_lblMarginStep
            // 
            this.OthersPanel_lblMarginStep.AutoSize = true;
            this.OthersPanel_lblMarginStep.Font = new Font("メイリオ", 11.07692F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.OthersPanel_lblMarginStep.ImeMode = ImeMode.NoControl;
            this.OthersPanel_lblMarginStep.Location = new Point(67, 432);
            this.OthersPanel_lblMarginStep.Name = "OthersPanel_lblMarginStep";
            this.OthersPanel_lblMarginStep.Size = new Size(178, 23);
            this.OthersPanel_lblMarginStep.TabIndex = 622;
            this.OthersPanel_lblMarginStep.Text = "出力レベルステップ(dB)";
            // 
            // DirPanel
            // 
            this.DirPanel.BorderStyle = BorderStyle.FixedSingle;
            this.DirPanel.Controls.Add(this.DirPanel_lblDefault);
            this.DirPanel.Controls.Add(this.DirPanel_cmbZ);
            this.DirPanel.Controls.Add(this.DirPanel_lblZ);
            this.DirPanel.Controls.Add(this.DirPanel_cmbT);
            this.DirPanel.Controls.Add(this.DirPanel_cmbY);
            this.DirPanel.Controls.Add(this.DirPanel_lblT);
            this.DirPanel.Controls.Add(this.DirPanel_lblY);
            this.DirPanel.Controls.Add(this.DirPanel_lblS);
            this.DirPanel.Controls.Add(this.DirPanel_cmbS);
            this.DirPanel.Controls.Add(this.DirPanel_lblX);
            this.DirPanel.Controls.Add(this.pictureBox2);
            this.DirPanel.Controls.Add(this.DirPanel_lblTitle);
            this.DirPanel.Controls.Add(this.DirPanel_CloseButton);
            this.DirPanel.Controls.Add(this.DirPanel_cmbX);
            this.DirPanel.Location = new Point(57, 329);
            this.DirPanel.Name = "DirPanel";
            this.DirPanel.Size = new Size(1170, 380);
            this.DirPanel.TabIndex = 244;
            this.DirPanel.Visible = false;
            this.DirPanel.MouseDown += new MouseEventHandler(this.DirPanel_MouseDown);
            // 
            // CsvPanel
            // 
            this.CsvPanel.BorderStyle = BorderStyle.FixedSingle;
            this.CsvPanel.Controls.Add(this.CsvPanel_CloseButton);
            this.CsvPanel.Controls.Add(this.CsvPanel_TextCsv);
            this.CsvPanel.Location = new Point(557, 57);
            this.CsvPanel.Name = "CsvPanel";
            this.CsvPanel.Size = new Size(600, 600);
            this.CsvPanel.TabIndex = 244;
            this.CsvPanel.Visible = false;
            this.CsvPanel.MouseDown += new MouseEventHandler(this.CsvPanel_MouseDown);
            // 
            // DirPanel_lblDefault
            // 
            this.DirPanel_lblDefault.AutoSize = true;
            this.DirPanel_lblDefault.Font = new Font("メイリオ", 11.07692F);
            this.DirPanel_lblDefault.ImeMode = ImeMode.NoControl;
            this.DirPanel_lblDefault.Location = new Point(634, 340);
            this.DirPanel_lblDefault.Name = "DirPanel_lblDefault";
            this.DirPanel_lblDefault.Size = new Size(471, 23);
            this.DirPanel_lblDefault.TabIndex = 634;
            this.DirPanel_lblDefault.Text = "デフォルト設定：X=0.5秒 S=0.25秒 Y=0.75秒 T=0.50秒 Z=03秒";
            // 
            // DirPanel_cmbZ
            // 
            this.DirPanel_cmbZ.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.DirPanel_cmbZ.DropDownStyle = ComboBoxStyle.DropDownList;
            this.DirPanel_cmbZ.Font = new Font("メイリオ", 11F);
            this.DirPanel_cmbZ.FormattingEnabled = true;
            this.DirPanel_cmbZ.Location = new Point(1007, 241);
            this.DirPanel_cmbZ.Margin = new Padding(0);
            this.DirPanel_cmbZ.Name = "DirPanel_cmbZ";
            this.DirPanel_cmbZ.Size = new Size(130, 31);
            this.DirPanel_cmbZ.TabIndex = 633;
            this.DirPanel_cmbZ.SelectedIndexChanged += new EventHandler(this.DirPanel_cmbZ_SelectedIndexChanged);
            // 
            // DirPanel_cmbT
            // 
            this.DirPanel_cmbT.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.DirPanel_cmbT.DropDownStyle = ComboBoxStyle.DropDownList;
            this.DirPanel_cmbT.Font = new Font("メイリオ", 11F);
            this.DirPanel_cmbT.FormattingEnabled = true;
            this.DirPanel_cmbT.Location = new Point(1007, 200);
            this.DirPanel_cmbT.Margin = new Padding(0);
            this.DirPanel_cmbT.Name = "DirPanel_cmbT";
            this.DirPanel_cmbT.Size = new Size(130, 31);
            this.DirPanel_cmbT.TabIndex = 631;
            this.DirPanel_cmbT.SelectedIndexChanged += new EventHandler(this.DirPanel_cmbT_SelectedIndexChanged);
            // 
            // DirPanel_cmbY
            // 
            this.DirPanel_cmbY.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.DirPanel_cmbY.DropDownStyle = ComboBoxStyle.DropDownList;
            this.DirPanel_cmbY.Font = new Font("メイリオ", 11F);
            this.DirPanel_cmbY.FormattingEnabled = true;
            this.DirPanel_cmbY.Location = new Point(1007, 160);
            this.DirPanel_cmbY.Margin = new Padding(0);
            this.DirPanel_cmbY.Name = "DirPanel_cmbY";
            this.DirPanel_cmbY.Size = new Size(130, 31);
            this.DirPanel_cmbY.TabIndex = 630;
            this.DirPanel_cmbY.SelectedIndexChanged += new EventHandler(this.DirPanel_cmbY_SelectedIndexChanged);
            // 
            // DirPanel_cmbS
            // 
            this.DirPanel_cmbS.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.DirPanel_cmbS.DropDownStyle = ComboBoxStyle.DropDownList;
            this.DirPanel_cmbS.Font = new Font("メイリオ", 11F);
            this.DirPanel_cmbS.FormattingEnabled = true;
            this.DirPanel_cmbS.Location = new Point(1007, 120);
            this.DirPanel_cmbS.Margin = new Padding(0);
            this.DirPanel_cmbS.Name = "DirPanel_cmbS";
            this.DirPanel_cmbS.Size = new Size(130, 31);
            this.DirPanel_cmbS.TabIndex = 627;
            this.DirPanel_cmbS.SelectedIndexChanged += new EventHandler(this.DirPanel_cmbS_SelectedIndexChanged);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::Example.Properties.Resources.direction2;
            this.pictureBox2.Location = new Point(14, 50);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(949, 298);
            this.pictureBox2.TabIndex = 123;
            this.pictureBox2.TabStop = false;
            // 
            // DirPanel_cmbX
            // 
            this.DirPanel_cmbX.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.DirPanel_cmbX.DropDownStyle = ComboBoxStyle.DropDownList;
            this.DirPanel_cmbX.Font = new Font("メイリオ", 11F);
            this.DirPanel_cmbX.FormattingEnabled = true;
            this.DirPanel_cmbX.Location = new Point(1007, 80);
            this.DirPanel_cmbX.Margin = new Padding(0);
            this.DirPanel_cmbX.Name = "DirPanel_cmbX";
            this.DirPanel_cmbX.Size = new Size(130, 31);
            this.DirPanel_cmbX.TabIndex = 625;
            this.DirPanel_cmbX.SelectedIndexChanged += new EventHandler(this.DirPanel_cmbX_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Location = new Point(0, 660);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(1280, 50);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new Size(1280, 710);
            this.Controls.Add(this.OthersPanel);
            this.Controls.Add(this.DirPanel);
            this.Controls.Add(this.CsvPanel);
            this.Controls.Add(this.SensorTag_panel);
            this.Controls.Add(this.KillPanel);
            this.Controls.Add(this.LockPanel);
            this.Controls.Add(this.PassPanel);
            this.Controls.Add(this.lblTest);
            this.Controls.Add(this.ReadPanel);
            this.Controls.Add(this.EpcPanel);
            this.Controls.Add(this.UserPanel);
            this.Controls.Add(this.CmdPanel);
            this.Controls.Add(this.SetPanel);
            this.Controls.Add(this.lblActiveReads);
            this.Controls.Add(this.lblTotalReadsTxt);
            this.Controls.Add(this.lblTotalSeconds);
            this.Controls.Add(this.stopTriggerButton);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.expandButton);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.lblCommand);
            this.Controls.Add(this.cmb_GPIO);
            this.Controls.Add(this.cmb_Trigger);
            this.Controls.Add(this.lbl_GPIO);
            this.Controls.Add(this.lbl_GPIO2);
            this.Controls.Add(this.lbl_Trigger);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "R2000搭載RFIDリーダライタ デモソフトウェア";
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.SetPanel.ResumeLayout(false);
            this.SetPanel.PerformLayout();
            this.EpcPanel.ResumeLayout(false);
            this.EpcPanel.PerformLayout();
            this.ReadPanel.ResumeLayout(false);
            this.ReadPanel.PerformLayout();
            this.CmdPanel.ResumeLayout(false);
            this.CmdPanel.PerformLayout();
            this.UserPanel.ResumeLayout(false);
            this.UserPanel.PerformLayout();
            this.contextMenu.ResumeLayout(false);
            this.PassPanel.ResumeLayout(false);
            this.PassPanel.PerformLayout();
            this.LockPanel.ResumeLayout(false);
            this.LockPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LockPanel_pictureBox)).EndInit();
            this.KillPanel.ResumeLayout(false);
            this.KillPanel.PerformLayout();
            this.SensorTag_panel.ResumeLayout(false);
            this.SensorTag_panel.PerformLayout();
            this.OthersPanel.ResumeLayout(false);
            this.OthersPanel.PerformLayout();
            this.SerialPanel.ResumeLayout(false);
            this.SerialPanel.PerformLayout();
            this.DirPanel.ResumeLayout(false);
            this.DirPanel.PerformLayout();
            this.CsvPanel.ResumeLayout(false);
            this.CsvPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
