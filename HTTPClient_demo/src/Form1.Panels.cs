/*
 * Event handlers and helpers of the main form that validate panel input, apply reader settings and
 * run text commands. Most settings handlers map a control's value to a number, write it to the
 * `ini` store through its two-key indexer, copy it into a `g_` field and log it. Several of them
 * then re-send antenna settings, but only while `g_readstatus` is 1. The EPC write button does not
 * write the tag itself: it validates the new value, shows `ReadPanel` and leaves the new EPC and a
 * flag in `g_contextMenu3_write_EPC` and `g_contextMenu3_write_flg`. The command panel sends each
 * semicolon-separated entry through `http_get` and appends every reply to `command.log`, while the
 * hex helpers check, group and decode hex strings.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Linq;

namespace Example
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs when the population box loses focus and accepts only integers from 0 to 65535. On a
        /// parse failure or an out-of-range value it shows a message and puts back the current
        /// `g_tag_population`, so neither the ini nor the field changes. For example, "70000"
        /// parses but fails the range check, while "abc" fails the parse.
        /// </summary>
        private void OthersPanel_TextPopu_LostFocus(object sender, EventArgs e)
        {
            int cnt = 0;
            if (!Int32.TryParse(OthersPanel_TextPopu.Text, out cnt))
            {
                MessageBox_Show_And_Log("タグポピュレーションの入力に誤りがあります。" + OthersPanel_TextPopu.Text);
                OthersPanel_TextPopu.Text = g_tag_population.ToString();
                return;
            }

            if (cnt < 0 || cnt > 65535)
            {
                MessageBox_Show_And_Log("タグポピュレーションの入力に誤りがあります。" + OthersPanel_TextPopu.Text);
                OthersPanel_TextPopu.Text = g_tag_population.ToString();
                return;
            }
            
            // The ini value is written before the field, and both end up holding the same number.
            ini["INVENTORY", "tag_population"] = cnt.ToString();
            g_tag_population = cnt;
            Log_WriteLine("タグポピュレーション変更：" + cnt);
        }
        /// <summary>
        /// Shared LostFocus handler for six password boxes, where the sender's Name chooses which
        /// box to read. If the sender matches none of the six, the password stays "00000000", which
        /// passes the format check below.
        /// </summary>
        private void EpcPanel_TextPass_LostFocus(object sender, EventArgs e)
        {
            String password = "00000000";
            if( ((TextBox) sender).Name == "EpcPanel_TextPass" ) password = EpcPanel_TextPass.Text;
            if( ((TextBox) sender).Name == "UserPanel_TextPass" ) password = UserPanel_TextPass.Text;
            if( ((TextBox) sender).Name == "SetPanel_TextPass" ) password = SetPanel_TextPass.Text;
            if( ((TextBox) sender).Name == "PassPanel_TextPass" ) password = PassPanel_TextPass.Text;
            if( ((TextBox) sender).Name == "LockPanel_TextPass" ) password = LockPanel_TextPass.Text;
            if( ((TextBox) sender).Name == "KillPanel_TextPass" ) password = KillPanel_TextPass.Text;

            // check format
            if (!Regex.IsMatch(password, @"^[0-9A-F]{8}$", RegexOptions.ECMAScript))
            {
                MessageBox_Show_And_Log("照合用アクセスパスワードの入力に誤りがあります。アクセスパスワードが分からない場合は 00000000 を入力してください。" + password);
                // Only the box that lost focus is restored, and it gets the stored ini value with
                // its dash removed, because the value is stored as "XXXX-XXXX".
                if( ((TextBox) sender).Name == "EpcPanel_TextPass" ) EpcPanel_TextPass.Text  = read_ini("OTHERS", "access_password").Replace("-", "");
                if( ((TextBox) sender).Name == "UserPanel_TextPass" ) UserPanel_TextPass.Text  = read_ini("OTHERS", "access_password").Replace("-", "");
                if( ((TextBox) sender).Name == "SetPanel_TextPass" ) SetPanel_TextPass.Text  = read_ini("OTHERS", "access_password").Replace("-", "");
                if( ((TextBox) sender).Name == "PassPanel_TextPass" ) PassPanel_TextPass.Text  = read_ini("OTHERS", "access_password").Replace("-", "");
                if( ((TextBox) sender).Name == "LockPanel_TextPass" ) LockPanel_TextPass.Text  = read_ini("OTHERS", "access_password").Replace("-", "");
                if( ((TextBox) sender).Name == "KillPanel_TextPass" ) KillPanel_TextPass.Text  = read_ini("OTHERS", "access_password").Replace("-", "");
                return;
            }

            // A dash goes after the fourth digit, so "1234ABCD" is stored as "1234-ABCD" and
            // `g_access_password` becomes 0x1234ABCD.
            ini["OTHERS", "access_password"] = password.Substring(0,4) + "-" + password.Substring(4,4);
            g_access_password = Convert.ToUInt32(password, 16);
            // All six boxes are synced so that every panel shows the one password that was just
            // saved.
            EpcPanel_TextPass.Text = password;
            UserPanel_TextPass.Text = password;
            SetPanel_TextPass.Text = password;
            PassPanel_TextPass.Text = password;
            LockPanel_TextPass.Text = password;
            KillPanel_TextPass.Text = password;
            Log_WriteLine("照合用アクセスパスワード変更：" + password);
        }
        /// <summary>
        /// Uses the same eight-uppercase-hex-digit rule as the access password, and bad input is
        /// replaced by the current `g_kill_password`. This handler keeps the value only in the
        /// field and writes nothing to the ini.
        /// </summary>
        private void KillPanel_TextKill_LostFocus(object sender, EventArgs e)
        {
            String kill = KillPanel_TextKill.Text;

            // check format
            if (!Regex.IsMatch(kill, @"^[0-9A-F]{8}$", RegexOptions.ECMAScript))
            {
                MessageBox_Show_And_Log("照合用キルパスワードの入力に誤りがあります。キルパスワードが分からない場合は パスワードの書換で確認してください。" + kill);
                KillPanel_TextKill.Text = g_kill_password;
                return;
            }
            // "00000000" is still accepted and stored; it only produces an extra message first.
            if (kill == "00000000")
            {
                MessageBox_Show_And_Log("照合用キルパスワードが 00000000 の場合はキルを実行しても処理がされません。");
            }

            g_kill_password = kill;
            Log_WriteLine("照合用キルパスワード変更：" + kill);
        }
        private void SetPanel_cmbLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each step down the list lowers the level by 5 tenths of a dBm from
            // `g_max_powerlevel`. With a maximum of 300, index 2 gives 300 - 10 = 290.
            g_level_tenth_dbm = g_max_powerlevel - (SetPanel_cmbLevel.SelectedIndex * 5);
            ini["RF", "level_tenth_dbm"] = g_level_tenth_dbm.ToString();
            Log_WriteLine("出力レベル変更：" + g_level_tenth_dbm + "tenth dBm");
            // New settings are pushed to the reader at once only while `g_readstatus` is 1;
            // otherwise only the ini and the field change.
            if (g_readstatus == 1) setAntennaIndividual_onlyEnabled();
        }
        private void SetPanel_cmbSuppress_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list index itself is stored as the session number, with no mapping.
            ini["INVENTORY", "session"] = SetPanel_cmbSuppress.SelectedIndex.ToString();
            g_session = SetPanel_cmbSuppress.SelectedIndex;
            Log_WriteLine("タグ応答抑制変更：" + g_session);
            if (g_readstatus == 1) setAntennaCommon();
        }
        private void SetPanel_cmbChannel_SelectedIndexChanged(object sender, EventArgs e)
        {
            ini["RF", "channel_index"] = SetPanel_cmbChannel.SelectedIndex.ToString();
            g_channel_index = SetPanel_cmbChannel.SelectedIndex;
            Log_WriteLine("チャネル変更：" + g_channel_index);
            if (g_readstatus == 1) setAntennaCommon();
        }
        private void SetPanel_cmbUsr_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps index 0..5 to 0, 4, 8, 16, 32 or 64 bytes. Any other index, such as -1 with no
            // selection, leaves `g_usr_bytes` as it was, but that value is still written to the
            // ini.
            if (SetPanel_cmbUsr.SelectedIndex == 1) g_usr_bytes = 4;
            if (SetPanel_cmbUsr.SelectedIndex == 2) g_usr_bytes = 8;
            if (SetPanel_cmbUsr.SelectedIndex == 3) g_usr_bytes = 16;
            if (SetPanel_cmbUsr.SelectedIndex == 4) g_usr_bytes = 32;
            if (SetPanel_cmbUsr.SelectedIndex == 5) g_usr_bytes = 64;
            if (SetPanel_cmbUsr.SelectedIndex == 0) g_usr_bytes = 0;
            ini["OTHERS", "usr_bytes"] = g_usr_bytes.ToString();
        }
        private void SetPanel_cmbTid_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps index 0..2 to 0, 4 or 12 bytes, and any other index keeps the previous value.
            if (SetPanel_cmbTid.SelectedIndex == 1) g_tid_bytes = 4;
            if (SetPanel_cmbTid.SelectedIndex == 2) g_tid_bytes = 12;
            if (SetPanel_cmbTid.SelectedIndex == 0) g_tid_bytes = 0;
            ini["OTHERS", "tid_bytes"] = g_tid_bytes.ToString();
        }
        private void SetPanel_cmbRsv_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps index 0..2 to 0, 4 or 8 bytes, and any other index keeps the previous value.
            if (SetPanel_cmbRsv.SelectedIndex == 1) g_rsv_bytes = 4;
            if (SetPanel_cmbRsv.SelectedIndex == 2) g_rsv_bytes = 8;
            if (SetPanel_cmbRsv.SelectedIndex == 0) g_rsv_bytes = 0;
            ini["OTHERS", "rsv_bytes"] = g_rsv_bytes.ToString();
        }
        private void SetPanel_cmbEpc_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps index 0..2 to 0, 4 or 16 bytes, and any other index keeps the previous value.
            if (SetPanel_cmbEpc.SelectedIndex == 1) g_epc_bytes = 4;
            if (SetPanel_cmbEpc.SelectedIndex == 2) g_epc_bytes = 16;
            if (SetPanel_cmbEpc.SelectedIndex == 0) g_epc_bytes = 0;
            ini["OTHERS", "epc_bytes"] = g_epc_bytes.ToString();
        }
        private void cmb_GPIO_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indexes 0..8 map to the same number; any other index leaves `g_gpio_polling`
            // unchanged before it is saved.
            if (cmb_GPIO.SelectedIndex == 1) g_gpio_polling = 1;
            if (cmb_GPIO.SelectedIndex == 2) g_gpio_polling = 2;
            if (cmb_GPIO.SelectedIndex == 3) g_gpio_polling = 3;
            if (cmb_GPIO.SelectedIndex == 4) g_gpio_polling = 4;
            if (cmb_GPIO.SelectedIndex == 5) g_gpio_polling = 5;
            if (cmb_GPIO.SelectedIndex == 6) g_gpio_polling = 6;
            if (cmb_GPIO.SelectedIndex == 7) g_gpio_polling = 7;
            if (cmb_GPIO.SelectedIndex == 8) g_gpio_polling = 8;
            if (cmb_GPIO.SelectedIndex == 0) g_gpio_polling = 0;
            ini["OTHERS", "gpio_polling"] = g_gpio_polling.ToString();
        }

        /// <summary>
        /// Which index-to-code table applies depends on `g_max_gpi_port_num` (1, 2 or 6). Each
        /// table starts 0, 10..13 and ends 91, 92, so the same index can mean different codes:
        /// index 5 gives 20 with two ports but 91 with one. For any other port count `g_trigger`
        /// keeps its previous value.
        /// </summary>
        private void cmb_Trigger_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (g_max_gpi_port_num == 1)
            {
                if (cmb_Trigger.SelectedIndex == 0) g_trigger = 0;
                if (cmb_Trigger.SelectedIndex == 1) g_trigger = 10;
                if (cmb_Trigger.SelectedIndex == 2) g_trigger = 11;
                if (cmb_Trigger.SelectedIndex == 3) g_trigger = 12;
                if (cmb_Trigger.SelectedIndex == 4) g_trigger = 13;
                if (cmb_Trigger.SelectedIndex == 5) g_trigger = 91;
                if (cmb_Trigger.SelectedIndex == 6) g_trigger = 92;
            }
            else if (g_max_gpi_port_num == 2)
            {
                if (cmb_Trigger.SelectedIndex == 0) g_trigger = 0;
                if (cmb_Trigger.SelectedIndex == 1) g_trigger = 10;
                if (cmb_Trigger.SelectedIndex == 2) g_trigger = 11;
                if (cmb_Trigger.SelectedIndex == 3) g_trigger = 12;
                if (cmb_Trigger.SelectedIndex == 4) g_trigger = 13;
                if (cmb_Trigger.SelectedIndex == 5) g_trigger = 20;
                if (cmb_Trigger.SelectedIndex == 6) g_trigger = 21;
                if (cmb_Trigger.SelectedIndex == 7) g_trigger = 22;
                if (cmb_Trigger.SelectedIndex == 8) g_trigger = 23;
                if (cmb_Trigger.SelectedIndex == 9) g_trigger = 91;
                if (cmb_Trigger.SelectedIndex == 10) g_trigger = 92;
            }
            else if (g_max_gpi_port_num == 6)
            {
                if (cmb_Trigger.SelectedIndex == 0) g_trigger = 0;
                if (cmb_Trigger.SelectedIndex == 1) g_trigger = 10;
                if (cmb_Trigger.SelectedIndex == 2) g_trigger = 11;
                if (cmb_Trigger.SelectedIndex == 3) g_trigger = 12;
                if (cmb_Trigger.SelectedIndex == 4) g_trigger = 13;
                if (cmb_Trigger.SelectedIndex == 5) g_trigger = 20;
                if (cmb_Trigger.SelectedIndex == 6) g_trigger = 21;
                if (cmb_Trigger.SelectedIndex == 7) g_trigger = 22;
                if (cmb_Trigger.SelectedIndex == 8) g_trigger = 23;
                if (cmb_Trigger.SelectedIndex == 9) g_trigger = 30;
                if (cmb_Trigger.SelectedIndex == 10) g_trigger = 31;
                if (cmb_Trigger.SelectedIndex == 11) g_trigger = 32;
                if (cmb_Trigger.SelectedIndex == 12) g_trigger = 33;
                if (cmb_Trigger.SelectedIndex == 13) g_trigger = 40;
                if (cmb_Trigger.SelectedIndex == 14) g_trigger = 41;
                if (cmb_Trigger.SelectedIndex == 15) g_trigger = 42;
                if (cmb_Trigger.SelectedIndex == 16) g_trigger = 43;
                if (cmb_Trigger.SelectedIndex == 17) g_trigger = 50;
                if (cmb_Trigger.SelectedIndex == 18) g_trigger = 51;
                if (cmb_Trigger.SelectedIndex == 19) g_trigger = 52;
                if (cmb_Trigger.SelectedIndex == 20) g_trigger = 53;
                if (cmb_Trigger.SelectedIndex == 21) g_trigger = 60;
                if (cmb_Trigger.SelectedIndex == 22) g_trigger = 61;
                if (cmb_Trigger.SelectedIndex == 23) g_trigger = 62;
                if (cmb_Trigger.SelectedIndex == 24) g_trigger = 63;
                if (cmb_Trigger.SelectedIndex == 25) g_trigger = 91;
                if (cmb_Trigger.SelectedIndex == 26) g_trigger = 92;
            }
            ini["INVENTORY", "trigger"] = g_trigger.ToString();
            // A nonzero trigger clears `g_resetModule_exec_flg` and connects with
            // `ConnectRFIDReader(0)`. On success, the trigger box and the context menu are locked
            // and the stop-trigger button is shown.
            if (g_trigger > 0)
            {
                g_resetModule_exec_flg = 0;
                if( ConnectRFIDReader(0) )
                {
                    MessageBox_Show_And_Log("トリガ設定に成功しました。各種設定を行なうにはトリガ設定を手動に戻してください。");
                    change_sndButton_stopButton_status();
                    stopTriggerButton.Visible = true;
                    SetPanel_RadioInv.Checked = true;
                    cmb_Trigger.Enabled = false;
                    contextMenu.Enabled = false;
                }
                else
                {
                    MessageBox_Show_And_Log("トリガ設定に失敗しました。接続を確認して再度設定をしてください。");
                    // On failure the trigger goes back to 0 in both the field and the ini.
                    // Changing `SelectedIndex` from a nonzero value to 0 raises this handler
                    // again, which then runs the zero-trigger branch below.
                    g_trigger = 0;
                    ini["INVENTORY", "trigger"] = g_trigger.ToString();
                    cmb_Trigger.SelectedIndex = 0;
                    stopTriggerButton.Visible = false;
                    cmb_Trigger.Enabled = true;
                }
                // `g_readstatus` is cleared after the trigger attempt, whatever its result.
                g_readstatus = 0;
            }
            else
            {
                // Trigger 0 calls `set_inv_config(0)`, resets the read status and re-enables the
                // controls locked in the nonzero branch.
                set_inv_config(0);
                g_readstatus = 0;
                change_sndButton_stopButton_status();
                contextMenu.Enabled = true;
                stopTriggerButton.Visible = false;
                cmb_Trigger.Enabled = true;
            }

        }

        /// <summary>
        /// Reads the current EPC from column 1 of the row at `g_listView1_selected_item_ID`. The
        /// new EPC is the six boxes joined with dashes, for example
        /// "3000-1111-2222-3333-4444-5555". Both values are logged before validation.
        /// </summary>
        private void EpcPanel_OkButton_Click(object sender, EventArgs e)
        {
            Log_WriteLine("EpcPanel_OkButton_Click() start");

            String before = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
            Log_WriteLine("beforeEPC: " + before );
            
            String after = EpcPanel_Box1.Text + "-" + EpcPanel_Box2.Text + "-" + EpcPanel_Box3.Text
                     + "-" + EpcPanel_Box4.Text + "-" + EpcPanel_Box5.Text + "-" + EpcPanel_Box6.Text;
            Log_WriteLine("afterEPC:  " + after );
            
            // Check input
            if (!Regex.IsMatch(EpcPanel_Box1.Text, @"^[0-9A-F]{4}$", RegexOptions.ECMAScript))
            {
                MessageBox_Show_And_Log("EPCの入力に誤りがあります。" + EpcPanel_Box1.Text);
                return;
            }
            if (!Regex.IsMatch(EpcPanel_Box2.Text, @"^[0-9A-F]{4}$", RegexOptions.ECMAScript))
            {
                MessageBox_Show_And_Log("EPCの入力に誤りがあります。" + EpcPanel_Box2.Text);
                return;
            }
            if (!Regex.IsMatch(EpcPanel_Box3.Text, @"^[0-9A-F]{4}$", RegexOptions.ECMAScript))
            {
                MessageBox_Show_And_Log("EPCの入力に誤りがあります。" + EpcPanel_Box3.Text);
                return;
            }
            if (!Regex.IsMatch(EpcPanel_Box4.Text, @"^[0-9A-F]{4}$", RegexOptions.ECMAScript))
            {
                MessageBox_Show_And_Log("EPCの入力に誤りがあります。" + EpcPanel_Box4.Text);
                return;
            }
            if (!Regex.IsMatch(EpcPanel_Box5.Text, @"^[0-9A-F]{4}$", RegexOptions.ECMAScript))
            {
                MessageBox_Show_And_Log("EPCの入力に誤りがあります。" + EpcPanel_Box5.Text);
                return;
            }
            if (!Regex.IsMatch(EpcPanel_Box6.Text, @"^[0-9A-F]{4}$", RegexOptions.ECMAScript))
            {
                MessageBox_Show_And_Log("EPCの入力に誤りがあります。" + EpcPanel_Box6.Text);
                return;
            }

            // check same epc
            for( int i = 0; i < listView1.Items.Count; i++)
            {
                if (listView1.Items[i].SubItems[1].Text == after && after != before)
                {
                    MessageBox_Show_And_Log("変更後のEPCがリストに存在します。存在しないEPCを入力してください。");
                    return;
                }
            }

            // No tag write happens here. `EpcPanel` is disabled and `ReadPanel` is shown in its
            // place with the continue button enabled, and the target EPC and write flag are left
            // set. `g_ReadPanel_Continue_flg` stays false until the continue button is pressed.
            EpcPanel.Enabled = false;
            ReadPanel.Location = EpcPanel.Location;
            ReadPanel.Visible = true;
            g_ReadPanel_Visible_flg = true;
            ReadPanel_ContinueButton.Enabled = true;
            ReadPanel_ContinueButton.Visible = true;
            g_ReadPanel_Continue_flg = false;
            ReadPanel_lblTitle.Text = g_contextMenu3_read_EPC + " メモリ書込中...";
            ReadPanel_lblResut.Text = "";
            ReadPanel.BringToFront();
            ReadPanel.Refresh();
            g_contextMenu3_write_EPC = after;
            g_contextMenu3_write_flg = true;
        }

        /// <summary>
        /// Builds two lowercase hex characters from the string length. The first is `epc.Length /
        /// 8`, and the second is "8" when the length is not a multiple of 8, otherwise "0". Length
        /// 24 gives "30", length 28 gives "38", and lengths of 128 or more match no case, so only
        /// the second character is returned.
        /// </summary>
        private String calc_epc_3rd_bytes( String epc )
        {
            String str3 = "";

            switch( epc.Length/8 )
            {
                case 0: str3 = "0"; break;
                case 1: str3 = "1"; break;
                case 2: str3 = "2"; break;
                case 3: str3 = "3"; break;
                case 4: str3 = "4"; break;
                case 5: str3 = "5"; break;
                case 6: str3 = "6"; break;
                case 7: str3 = "7"; break;
                case 8: str3 = "8"; break;
                case 9: str3 = "9"; break;
                case 10: str3 = "a"; break;
                case 11: str3 = "b"; break;
                case 12: str3 = "c"; break;
                case 13: str3 = "d"; break;
                case 14: str3 = "e"; break;
                case 15: str3 = "f"; break;
            }
            if (epc.Length%8 != 0)
            {
                str3 += "8";
            }
            else
            {
                str3 += "0";
            }

            return str3;
        }

        /// <summary>
        /// Delegates to `EpcPanel_CloseButton_Click_sub`, which holds the close logic.
        /// </summary>
        private void EpcPanel_CloseButton_Click(object sender, EventArgs e)
        {
            EpcPanel_CloseButton_Click_sub();
        }

        /// <summary>
        /// Disabling the button means one press sets `g_ReadPanel_Continue_flg`, the flag that
        /// `EpcPanel_OkButton_Click` cleared, exactly once per showing.
        /// </summary>
        private void ReadPanel_ContinueButton_Click(object sender, EventArgs e)
        {
            ReadPanel_ContinueButton.Enabled = false;
            g_ReadPanel_Continue_flg = true;
        }

        /// <summary>
        /// Hides the panel and clears `g_ReadPanel_Visible_flg`, so the flag keeps matching the
        /// panel's visibility.
        /// </summary>
        private void ReadPanel_CloseButton_Click(object sender, EventArgs e)
        {
            ReadPanel.Visible = false;
            g_ReadPanel_Visible_flg = false;
        }

        /// <summary>
        /// Hides the EPC panel and re-enables the start/stop buttons, the settings panel and both
        /// combo boxes.
        /// </summary>
        private void EpcPanel_CloseButton_Click_sub()
        {
            EpcPanel.Visible = false;
            startButton.Enabled = true;
            stopButton.Enabled = true;
            SetPanel.Enabled = true;
            cmb_GPIO.Enabled = true;
            cmb_Trigger.Enabled = true;
        }

        /// <summary>
        /// The byte count is 2^(index+2), so index 0 gives 4 and index 3 gives 32. The hex box
        /// needs two characters per byte, so its limit is twice the string box's limit. The
        /// settings combo is then synced and the OK button is put back into read mode.
        /// </summary>
        private void UserPanel_cmbBytes_SelectedIndexChanged(object sender, EventArgs e)
        {

            g_usr_bytes = (int)Math.Pow(2, (UserPanel_cmbBytes.SelectedIndex + 2));
            ini["OTHERS", "usr_bytes"] = g_usr_bytes.ToString();
            UserPanel_BoxHex.MaxLength = g_usr_bytes * 2;     // 入力欄をバイト数に合わせる
            UserPanel_BoxStr.MaxLength = g_usr_bytes;
            SetPanel_cmbUsr_SelectedIndex();
            UserPanel_OkButton.Text = "ﾕｰｻﾞﾒﾓﾘ読込";

        }

        /// <summary>
        /// The button caption works as the mode switch: the read caption runs `usermemory_read`,
        /// and any other caption runs `usermemory_write`.
        /// </summary>
        private void UserPanel_OkButton_Click(object sender, EventArgs e)
        {
            if (UserPanel_OkButton.Text == "ﾕｰｻﾞﾒﾓﾘ読込")
            {
                usermemory_read();
            }
            else
            {
                usermemory_write();
            }
        }
        /// <summary>
        /// Pressing Enter ('\r') in one of the nine command boxes runs that box's text under the
        /// ini key cmd01..cmd09. Other keys pass through untouched.
        /// </summary>
        private void CmdPanel_BoxX_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                if (((TextBox) sender).Name == "CmdPanel_Box1" ) CmdExec("cmd01", CmdPanel_Box1.Text);
                if (((TextBox) sender).Name == "CmdPanel_Box2" ) CmdExec("cmd02", CmdPanel_Box2.Text);
                if (((TextBox) sender).Name == "CmdPanel_Box3" ) CmdExec("cmd03", CmdPanel_Box3.Text);
                if (((TextBox) sender).Name == "CmdPanel_Box4" ) CmdExec("cmd04", CmdPanel_Box4.Text);
                if (((TextBox) sender).Name == "CmdPanel_Box5" ) CmdExec("cmd05", CmdPanel_Box5.Text);
                if (((TextBox) sender).Name == "CmdPanel_Box6" ) CmdExec("cmd06", CmdPanel_Box6.Text);
                if (((TextBox) sender).Name == "CmdPanel_Box7" ) CmdExec("cmd07", CmdPanel_Box7.Text);
                if (((TextBox) sender).Name == "CmdPanel_Box8" ) CmdExec("cmd08", CmdPanel_Box8.Text);
                if (((TextBox) sender).Name == "CmdPanel_Box9" ) CmdExec("cmd09", CmdPanel_Box9.Text);
            }
        }
        private void lblCommand_Click(object sender, EventArgs e)
        {
            // Toggles the command panel between shown and hidden.
            CmdPanel.Visible = (CmdPanel.Visible == false) ? true : false;
        }

        /// <summary>
        /// Beeps, then runs the same box-to-key mapping as pressing Enter, chosen by the button's
        /// Name.
        /// </summary>
        private void CmdPanel_BtnX_Click(object sender, EventArgs e)
        {
            System.Media.SystemSounds.Beep.Play();
            if (((Button) sender).Name == "CmdPanel_Btn1") CmdExec("cmd01", CmdPanel_Box1.Text);
            if (((Button) sender).Name == "CmdPanel_Btn2") CmdExec("cmd02", CmdPanel_Box2.Text);
            if (((Button) sender).Name == "CmdPanel_Btn3") CmdExec("cmd03", CmdPanel_Box3.Text);
            if (((Button) sender).Name == "CmdPanel_Btn4") CmdExec("cmd04", CmdPanel_Box4.Text);
            if (((Button) sender).Name == "CmdPanel_Btn5") CmdExec("cmd05", CmdPanel_Box5.Text);
            if (((Button) sender).Name == "CmdPanel_Btn6") CmdExec("cmd06", CmdPanel_Box6.Text);
            if (((Button) sender).Name == "CmdPanel_Btn7") CmdExec("cmd07", CmdPanel_Box7.Text);
            if (((Button) sender).Name == "CmdPanel_Btn8") CmdExec("cmd08", CmdPanel_Box8.Text);
            if (((Button) sender).Name == "CmdPanel_Btn9") CmdExec("cmd09", CmdPanel_Box9.Text);
        }
        /// <summary>
        /// Saves the whole command text to the ini under [command] before anything is sent. It then
        /// splits the text on ';' and sends each part through `http_get`, so a trailing ';' adds an
        /// empty third part in "a;b;". The result box is cleared first, then each reply is appended
        /// as it arrives.
        /// </summary>
        private void CmdExec(String cmdname, String cmdtxt)
        {
            ini["command", cmdname] = cmdtxt;
            String[] cmd = cmdtxt.Split(';');
            CmdPanel_ResultBox.Text = "";
            String str_filename;
            System.IO.StreamWriter sw;

            for (int i = 0; i < cmd.Count(); i++)
            {
                String res = "";
                http_get(cmd[i], ref res);
                String str_log = "-------------------------------------------------------------\r\n" 
                    + cmd[i] + "\r\n" 
                    + "-------------------------------------------------------------\r\n" 
                    + res + "\r\n";
                CmdPanel_ResultBox.Text += str_log;
                // `command.log` sits in the application base directory and is opened in append
                // mode with shift_jis. It is reopened and closed for every part, and each entry is
                // preceded by a "yy/MM/dd HH:mm:ss.fff" timestamp.
                str_filename = AppDomain.CurrentDomain.BaseDirectory + "command.log";
                sw = new System.IO.StreamWriter(str_filename, true, System.Text.Encoding.GetEncoding("shift_jis"));
                sw.WriteLine( System.DateTime.Now.ToString("yy/MM/dd HH:mm:ss.fff"));
                sw.WriteLine(str_log);
                sw.Close();
            }
        }

        /// <summary>
        /// Returns the input unchanged if `checkHexStr` rejects it (empty, odd length or non-hex)
        /// or if its length is not a multiple of 4. Otherwise it puts a dash between each group of
        /// four, so "ABCD1234" becomes "ABCD-1234". Lowercase digits are kept as they are.
        /// </summary>
        public String addHaifun2HexString( String before_str )
        {
            String after_str = "";
            if (!checkHexStr(before_str)) return before_str;

            if (before_str.Length % 4 != 0)
            {
                Log_WriteLine("addHaifun2HexString() Length NG=" + before_str.Length);
                return before_str;
            }

            for (int i = 0; i < before_str.Length / 4; i++)
            {
                if (after_str == "")
                {
                    after_str += before_str.Substring(i * 4, 4);
                }
                else
                {
                    after_str += "-" + before_str.Substring(i * 4, 4);
                }
            }
            return after_str;
        }

        /// <summary>
        /// Returns "" for input that is not valid hex. Otherwise it drops trailing "00" pairs and
        /// turns each remaining byte into an ASCII character.
        /// </summary>
        String convertHexString2String(String before_str)
        {
            Log_WriteLine("convertHexString2String(): before_str=" + before_str);
            if( !checkHexStr(before_str) ) return "";

            String after_str = "";

            while (true)
            {
                if (before_str.Length < 2)
                {
                    break;
                }
                if (before_str.Substring(before_str.Length - 2, 2) == "00")
                {
                    before_str = before_str.Substring(0, before_str.Length - 2);
                }
                else
                {
                    break;
                }
            }
            // `checkHexStr` guarantees an even length and removing pairs keeps it even, so this
            // branch is always taken. All-zero input such as "0000" shrinks to "" and returns "".
            if (before_str.Length % 2 == 0)
            {
                for (int i = 0; i < before_str.Length / 2; i++)
                {
                    int icode = System.Convert.ToInt32(before_str.Substring(i * 2, 2), 16);
                    // Bytes below 0x20 or from 0x7F up become '?' (0x3F), so "41420A00" decodes to
                    // "AB?".
                    if (icode < 0x20 || icode >= 0x7f) icode = 0x3f;
                    char code = System.Convert.ToChar(icode);
                    after_str += code.ToString();
                }
            }
            return after_str;
        }

        /// <summary>
        /// Returns "" for invalid hex or input shorter than 8 characters. Characters 3–4 are read
        /// as a hex number; a value of 1 or more is looked up in the [vendor] section by its
        /// decimal text.
        /// </summary>
        private String getVendorID(String tmp_tid)
        {
            if (!checkHexStr(tmp_tid)) return "";

            // getVendorID
            String vendorStr = "";
            if (tmp_tid.Length >= 8)
            {
                int tid3 = System.Convert.ToInt32(tmp_tid.Substring(3, 2), 16);
                if( tid3 >= 1 )
                    {
                    vendorStr = ini["vendor", tid3.ToString()];
                    // For the value 1, a nonempty entry in a second section, keyed by characters
                    // 5–7, replaces the first lookup. For "E2801105", characters 3–4 are "01",
                    // giving 1, and the second key is "105".
                    if (tid3 == 1 && ini["vendor_impinj", tmp_tid.Substring(5,3)] != "")
                    {
                        vendorStr = ini["vendor_impinj", tmp_tid.Substring(5, 3)];
                    }
                }
            }
            return vendorStr;
        }

        /// <summary>
        /// Rejects empty strings, odd lengths and any character that is not a hex digit.
        /// `Uri.IsHexDigit` accepts both upper and lower case, so this check is looser than the
        /// uppercase-only password and EPC patterns.
        /// </summary>
        private bool checkHexStr(String hex_str)
        {
            if (hex_str.Length==0) return false;
            if (hex_str.Length % 2 == 1) return false;

            foreach (char c in hex_str)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Hides the user-memory panel and re-enables the same controls as closing the EPC panel.
        /// </summary>
        private void UserPanel_CloseButton_Click(object sender, EventArgs e)
        {
            UserPanel.Visible = false;
            startButton.Enabled = true;
            stopButton.Enabled = true;
            SetPanel.Enabled = true;
            cmb_GPIO.Enabled = true;
            cmb_Trigger.Enabled = true;
        }
        /// <summary>
        /// Focusing the hex box selects the hex radio button, and the string box below does the
        /// same for its own radio button.
        /// </summary>
        private void UserPanel_BoxHex_Enter(object sender, EventArgs e)
        {
            UserPanel_RadioHex.Checked = true;
        }

        private void UserPanel_BoxStr_Enter(object sender, EventArgs e)
        {
            UserPanel_RadioStr.Checked = true;
        }

    }
}
