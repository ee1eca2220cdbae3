/*
 * Handles the settings panel beside the tag list. The read-mode radio buttons store a mode number
 * (0 to 3), save it to the ini and, while reading is active, re-lay the list columns and start or
 * stop inventory. Other handlers toggle the panel, offer serial port names in place of the
 * address, and show the Others, Dir and CSV panels. The serial speed screen reads and writes the
 * API speed in RsClass.ini and reads or sets the RF module speed over http_get; each change is
 * confirmed first, then the screen is redrawn.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using MineZa;
using System.IO.Ports;

namespace Example
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Column layout for inventory mode: the user-memory column is 415 wide and shows the
        /// read-count history text, and TID, password and comment widths are set to 0.
        /// </summary>
        private void SetPanel_RadioInv_enable()
        {
            No.Text = "No";
            No.Width = 51;
            Channel.Text = "ﾁｬﾈﾙID";
            Channel.Width = 80;
            rssiBar.Width = 80;
            UserMemory.Text = g_ReadCntHistory_Text;
            UserMemory.Width = 415;
            TID.Width = 0;
            APassword.Width = 0;
            KPassword.Width = 0;
            Comment.Width = 0;
            rssi.Width = 80;
            Antenna.Text = "ｱﾝﾃﾅID";
            Antenna.Width = 80;
            change_max_port_num();
        }

        /// <summary>
        /// Column layout for memory mode: every data column gets a nonzero width, so TID, both
        /// passwords and the comment are all visible beside user memory.
        /// </summary>
        private void SetPanel_RadioMem_enable()
        {
            No.Text = "No";
            No.Width = 51;
            Channel.Text = "ﾁｬﾈﾙID";
            Channel.Width = 80;
            rssiBar.Width = 80;
            UserMemory.Text = "ﾕｰｻﾞﾒﾓﾘ";
            UserMemory.Width = 160;
            TID.Width = 160;
            APassword.Width = 105;
            KPassword.Width = 100;
            Comment.Width = 150;
            rssi.Width = 80;
            Antenna.Text = "ｱﾝﾃﾅID";
            Antenna.Width = 80;
            change_max_port_num();
        }

        /// <summary>
        /// Column layout for margin test: the channel column is set to width 0 and user memory
        /// widens to 500.
        /// </summary>
        private void SetPanel_RadioMargin_enable()
        {
            No.Text = "No";
            No.Width = 51;
            Channel.Text = "ﾁｬﾈﾙID";
            Channel.Width = 0;
            rssiBar.Width = 80;
            // Must run before the next lines, which copy g_MarginTest_Text into the header.
            change_MarginTest_Text();
            UserMemory.Text = g_MarginTest_Text;
            UserMemory.Width = 500;
            TID.Width = 0;
            APassword.Width = 0;
            KPassword.Width = 0;
            Comment.Width = 0;
            rssi.Width = 80;
            Antenna.Text = "ｱﾝﾃﾅID";
            Antenna.Width = 80;
            // Both combos are reset to their first entry each time this layout is applied.
            SetPanel_cmbReadSec.SelectedIndex = 0;
            SetPanel_cmbCycle.SelectedIndex = 0;
            change_max_port_num();
        }

        /// <summary>
        /// Column layout for direction mode: the No header becomes a status column 120 wide, the
        /// channel header shows the antenna order text, and both RSSI columns get width 0.
        /// </summary>
        private void SetPanel_RadioDirection_enable()
        {
            No.Text = "状態";
            No.Width = 120;
            Channel.Text = "[1C|1B|1A][2A|2B|2C]";
            Channel.Width = 200;
            rssiBar.Width = 0;
            UserMemory.Text = g_ReadCntHistory_Text;
            UserMemory.Width = 415;
            TID.Width = 0;
            APassword.Width = 0;
            KPassword.Width = 0;
            Comment.Width = 0;
            rssi.Width = 0;
            Antenna.Text = "ｱﾝﾃﾅ";
            Antenna.Width = 60;
            change_max_port_num();
        }

        ////////////////////////////////
        private void SetPanel_Radio_CheckedChanged(object sender, EventArgs e)
        {
            // Whichever radio is checked when the handler runs decides the mode. Columns are
            // re-laid only while g_readstatus is 1, but the mode number is stored every time.
            if (SetPanel_RadioInv.Checked)
            {
                if (g_readstatus == 1)
                {
                    SetPanel_RadioInv_enable();
                }
                g_read_mode_0inv_1mem = 0;
                g_read_target_label = "（ｲﾝﾍﾞﾝﾄﾘ実行）";
                // Inventory mode also sets the access selector to 4 and the target label.
                g_Access_0r1e2t3u4i = 4;
                 // Without LLRP, inventory is started again; with LLRP, the access spec is deleted
                 // instead.
                 if ((g_readstatus == 1) && (g_UseLlrp_flg == false)) startInventory(1);
                if ((g_readstatus == 1) && (g_UseLlrp_flg == true )) LlrpClient.deleteAccessSpec();
            }
            else if (SetPanel_RadioMem.Checked)
            {
                if (g_readstatus == 1)
                {
                    SetPanel_RadioMem_enable();
                }
                g_read_mode_0inv_1mem = 1;
                // Memory mode stops inventory only on the non-LLRP path; margin and direction
                // modes leave inventory untouched.
                if ((g_readstatus == 1) && (g_UseLlrp_flg == false)) stopInventory();
            }
            else if (SetPanel_RadioMargin.Checked)
            {
                if (g_readstatus == 1)
                {
                    SetPanel_RadioMargin_enable();
                }
                g_read_mode_0inv_1mem = 2;
            }
            else if (SetPanel_RadioDirection.Checked)
            {
                if (g_readstatus == 1)
                {
                    SetPanel_RadioDirection_enable();
                }
                g_read_mode_0inv_1mem = 3;
            }
            // Runs even if no radio is checked, in which case the previous mode number is written
            // again.
            ini["OTHERS", "read_mode_0inv_1mem"] = "" + g_read_mode_0inv_1mem;
            Log_WriteLine("SetPanel_Radio_CheckedChanged() g_read_mode_0inv_1mem: " + g_read_mode_0inv_1mem);
        }

        ////////////////////////////////
        private void expandButton_Click(object sender, EventArgs e)
        {
            // Flag 0 means the panel is shown. Collapsing hides SetPanel and widens the list from
            // 861 to 1231; the button moves by the same 370, from 881 to 1251.
            if (g_listView1_expand_flg == 0)
            {
                expandButton.Text = "《";
                expandButton.Location = new Point(1251, 350);
                listView1.Size = new Size(1231, 546);
                SetPanel.Visible = false;
                g_listView1_expand_flg = 1;
            }
            else
            {
                SetPanel.Visible = true;
                expandButton.Text = "》";
                expandButton.Location = new Point(881, 350);
                listView1.Size = new Size(861, 546);
                g_listView1_expand_flg = 0;
            }
        }

        void SetPanel_TextIpAddress_DoubleClick(object sender, EventArgs e)
        {
            // The list is rebuilt on each double-click: the current address is entry 0, then one
            // entry per serial port name.
            var ComPort = SerialPort.GetPortNames();
            SetPanel_cmbIp.Items.Clear();
            SetPanel_cmbIp.Items.Add(SetPanel_TextIpAddress.Text);
            // Selecting entry 0 here also raises SelectedIndexChanged, which ignores index 0, so
            // opening the list changes nothing.
            SetPanel_cmbIp.SelectedIndex = 0;
            for (var i = 0; i < ComPort.Length; ++i)
            {
                SetPanel_cmbIp.Items.Add(ComPort[i]);
            }
            SetPanel_cmbIp.BringToFront();
            SetPanel_cmbIp.Visible = true;
        }
        private void SetPanel_cmbIp_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing any other entry copies it into the address box, hides the list and runs the
            // address lost-focus routine.
            if(SetPanel_cmbIp.SelectedIndex != 0)
            {
                SetPanel_TextIpAddress.Text = SetPanel_cmbIp.Text;
                SetPanel_cmbIp.Visible = false;
                SetPanel_TextIpAddress_LostFocus_sub();
            }
        }

        private void SetPanel_btnOthers_Click(object sender, EventArgs e)
        {
            OthersPanel.Visible = true;
            // Start, stop and the whole settings panel are disabled while the Others panel is
            // open.
            startButton.Enabled = false;
            stopButton.Enabled = false;
            SetPanel.Enabled = false;
        }
        private void SetPanel_btnDir_Click(object sender, EventArgs e)
        {
            DirPanel.Visible = true;
        }

        private void SetPanel_btnCsv_Click(object sender, EventArgs e)
        {
            CsvPanel_TextCsv.Text = "";
            CsvPanel.Visible = true;
        }

        void OthersPanel_btnBpsChange_Click(object sender, EventArgs e)
        {
            OthersPanel_btnBpsChange_Click_sub();   // サブルーチン
        }

        void OthersPanel_btnBpsChange_Click_sub()      // サブルーチン
        {
            // Does nothing unless serial mode is in use. The panel's close and speed-change
            // buttons are disabled while the speed screen is shown.
            if (g_UseSerial_flg == true)
            {
                SerialPanel.Visible = true;
                OthersPanel_CloseButton.Enabled = false;
                OthersPanel_btnBpsChange.Enabled = false;

                // The API speed comes from RsClass.ini, must lie between 9600 and 230400, and
                // falls back to 115200.
                int bps = read_ini_int("RsClass", "bps", 9600, 230400, 115200);
                SerialPanel_ApiSpeed.Text = "シリアルAPIの通信速度(bps)：" + bps;

                string ModuleSpeed = "取得失敗";
                string strVal = "";
                // If the request returns nonzero, the failure text stays in the label. A returned
                // "0" is shown as 115200, matching change_module_bps(0) below.
                int ret = http_get("/reader/module/084getoemdata?address=164", ref strVal);
                if (ret == 0)
                {
                    string data = json_get(strVal, "data");
                    if (data == "0") { ModuleSpeed = "115200"; }
                    else { ModuleSpeed = data; }
                }
                SerialPanel_ModuleSpeed.Text = "RFモジュールの通信速度(bps)：" + ModuleSpeed;
            }
        }

        /// <summary>
        /// The section name is the file name: section "RsClass" reads RsClass.ini. The first line
        /// starting with "key=" wins. Any exception, such as a missing file or a non-numeric value,
        /// returns the default.
        /// </summary>
        public int read_ini_int(string p_section, string p_key, int p_min, int p_max, int p_default)
        {
            try
            {

                var all_text = File.ReadAllText(p_section + ".ini");
                // Splitting on '\n' can leave a trailing '\r' on the value; Int32.Parse accepts
                // trailing white space, so "19200\r" still parses.
                var lines = all_text.Split('\n');
                String value_str = "";
                for (var i = 0; i < lines.Length; i++)
                {
                    if (lines[i].StartsWith(p_key + "="))
                    {
                        value_str = lines[i].Substring((p_key + "=").Length);
                        break;
                    }
                }

                // An empty value counts as missing. Example: "bps=500" with range 9600..230400
                // logs a range error and returns the default.
                if (value_str != "")
                {
                    var value = Int32.Parse(value_str);
                    if (value < p_min || p_max < value)
                    {
                        Log_WriteLine("★★★ ERROR: read_ini_int() " + p_key + "'s value is out of range: " + value_str);
                        return p_default;
                    }
                    Log_WriteLine("read_ini_int() success. " + p_section + " " + p_key + "=" + value);
                    return value;
                }

                Log_WriteLine("read_ini_int() " + p_key + " doesn't exist. use default: " + p_default);
                return p_default;
            }
            catch
            {
                Log_WriteLine("read_ini_int() " + p_key + " file not found:" + p_section + ".ini use default: " + p_default);
                return p_default;
            }
        }

        /// <summary>
        /// Rewrites the file named after the section. Every line starting with "key=" is replaced;
        /// if none matches, the pair is appended. Returns false on any exception.
        /// </summary>
        private bool write_ini_str(string p_section, string p_key, string p_value)
        {
            try
            {
                string all_text = "";
                if (File.Exists((p_section + ".ini")))
                {
                    all_text = File.ReadAllText(p_section + ".ini", System.Text.Encoding.UTF8);
                }
                // A missing file gives an empty string, which splits into one empty line, so
                // new_all becomes "" and the pair is written with no leading newline.
                var lines = all_text.Split('\n');
                var already = false;

                for (var i = 0; i < lines.Length; i++)
                {
                    if (lines[i].StartsWith(p_key + "="))
                    {
                        // Example: "bps=9600\nx=1" with value 19200 becomes "bps=19200\nx=1". The
                        // prefix includes '=', so a key "bpsx" is not matched.
                        lines[i] = p_key + "=" + p_value;
                        already = true;
                    }
                }
                var new_all = string.Join("\n", lines);
                if (already == false)   // まだ p_key がなかった。
                {
                    if (new_all == "")
                    {
                        new_all = new_all + p_key + "=" + p_value;
                    }
                    else
                    {
                        new_all = new_all + "\n" + p_key + "=" + p_value;
                    }
                }

                File.WriteAllText(p_section + ".ini", new_all);
                Log_WriteLine("write_ini_str() OK: " + p_key + "=" + p_value);
                return true;
            }
            catch (Exception e)
            {
                Log_WriteLine("★★★ ERROR: write_ini_str() " + p_key + "=" + p_value + " ex=" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true only when http_get returns 0. A bps of 0 is what the 115200 button sends.
        /// </summary>
        private bool change_module_bps(int bps)
        {
            int ret = http_get("/reader/module/085setoemdata?address=164&data=" + bps + "&secret=WARNING");

            if (ret == 0)
            {
                return true;
            }

            return false;
        }

        void SerialPanel_Api_19200_Click(object sender, EventArgs e)
        {
            // The confirmation defaults to No (Button2). On Yes the ini is written and the screen
            // reloads it, so the new value shows at once, while the message asks for a restart.
            DialogResult dialog = MessageBox.Show("シリアルAPIの通信速度の設定を 19200 bpsに変更します。", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

            if (dialog == DialogResult.Yes)
            {
                if (write_ini_str("RsClass", "bps", "19200"))
                {
                    MessageBox_Show_And_Log("設定を変更しました。変更を有効にするにはアプリケーションを再起動してください。");
                    OthersPanel_btnBpsChange_Click_sub();   // サブルーチン
                }
                else
                {
                    MessageBox_Show_And_Log("設定に失敗しました。");
                }
            }
        }

        void SerialPanel_Api_115200_Click(object sender, EventArgs e)
        {
            DialogResult dialog = MessageBox.Show("シリアルAPIの通信速度の設定を 115200 bpsに変更します。", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

            if (dialog == DialogResult.Yes)
            {
                // Same flow as the 19200 handler, writing 115200 to RsClass.ini.
                if (write_ini_str("RsClass", "bps", "115200"))
                {
                    MessageBox_Show_And_Log("設定を変更しました。変更を有効にするにはアプリケーションを再起動してください。");
                    OthersPanel_btnBpsChange_Click_sub();   // サブルーチン
                }
                else
                {
                    MessageBox_Show_And_Log("設定に失敗しました。");
                }
            }
        }

        void SerialPanel_Module_19200_Click(object sender, EventArgs e)
        {
            // Sends 19200 to the module. On success the screen queries the module again, and the
            // message asks for the module to be power-cycled.
            DialogResult dialog = MessageBox.Show("RFモジュールの通信速度の設定を 19200 bpsに変更します。", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

            if (dialog == DialogResult.Yes)
            {
                if (change_module_bps(19200))
                {
                    MessageBox_Show_And_Log("設定を変更しました。変更を有効にするにはRFモジュールの電源を入れなおしてください。");
                    OthersPanel_btnBpsChange_Click_sub();   // サブルーチン
                }
                else
                {
                    MessageBox_Show_And_Log("設定に失敗しました。");
                }
            }
        }

        void SerialPanel_Module_115200_Click(object sender, EventArgs e)
        {
            DialogResult dialog = MessageBox.Show("RFモジュールの通信速度の設定を 115200 bpsに変更します。", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

            if (dialog == DialogResult.Yes)
            {
                // Sends 0 rather than 115200; the read side shows a stored "0" as 115200.
                if (change_module_bps(0))
                {
                    MessageBox_Show_And_Log("設定を変更しました。変更を有効にするにはRFモジュールの電源を入れなおしてください。");
                    OthersPanel_btnBpsChange_Click_sub();   // サブルーチン
                }
                else
                {
                    MessageBox_Show_And_Log("設定に失敗しました。");
                }
            }
        }
        //////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 使用している資源をすべて解放します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer's components are disposed only on explicit disposal; the base class is
            // disposed on both paths.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
