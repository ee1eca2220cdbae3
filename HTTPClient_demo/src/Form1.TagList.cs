/*
 * Builds the tag table shown in listView1 and drives the RFID kill command. Each taglist entry is
 * copied into the listView1_buf row cache by copy_taglist2listView1_buf, and
 * copy_listView1_buf2listView1 then pushes that cache into the ListView. In read mode 3, rows come
 * in pairs, one per antenna counter, and a status state machine on the even row decides entry or
 * exit from the dot patterns in both rows' ArrayText, tuned by the X, Y, S, T and Z parameters set
 * through the DirPanel combo boxes. A kill is confirmed and staged by the Kill panel's OK button,
 * and kill_exec then sends the configuration and start step over HTTP or LLRP and appends the
 * outcome to access.log. The remaining handlers let panels be dragged, set margin-test power
 * levels, and load ini values, replacing invalid ones with defaults.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Globalization;
using System.Text;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Media;
using Example;
using Example.Properties;
using MineZa;

namespace Example
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Stages a kill for the selected row, taking the EPC from the row's second column. It asks
        /// for confirmation twice, and both dialogs default to No. Nothing is sent to the reader
        /// here: on the second Yes it only overlays ReadPanel and leaves the EPC and a pending flag
        /// in shared fields.
        /// </summary>
        private void KillPanel_OkButton_Click(object sender, EventArgs e)
        {
            // g_listView1_selected_item_ID must index an existing ListView row, or Items[] throws.
            string epcStr = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
            // The first dialog says the tag's kill password must already be non-zero and must be
            // typed into the panel's text box.
            DialogResult dr = MessageBox.Show(
            "キルを実行するには以下の設定が必要です。\r\n" +
            "(1)タグのキルパスワードを0以外に設定して（必須）、かつ右のテキストボックスにその値を入力する。\r\n" +
            "キルを実行してよろしいでしょうか？\r\n" +
            "対象EPC：" + epcStr,
            "確認",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Warning,
            MessageBoxDefaultButton.Button2);
            if (dr == DialogResult.Yes) {
                dr = MessageBox.Show(
                    "キルを実行すると、以降このタグは使用不可能になります。本当によろしいでしょうか？（最終確認）\r\n" +
                    "対象EPC：" + epcStr,
                    "確認",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2);
                // Any answer other than Yes, including closing the dialog, abandons the kill.
                if (dr != DialogResult.Yes) {
                    return;
                }
                // ReadPanel takes KillPanel's exact size and position, so it covers the kill panel
                // while the write status is shown.
                KillPanel.Enabled = false;
                ReadPanel.Size = KillPanel.Size;
                ReadPanel.Location = KillPanel.Location;
                ReadPanel.Visible = true; //入力欄パネルを表示させる。
                g_ReadPanel_Visible_flg = true; //入力欄パネルを表示中
                ReadPanel_ContinueButton.Enabled = true;
                ReadPanel_ContinueButton.Visible = true;
                // The continue flag starts false, so the staged operation waits for ReadPanel's
                // continue button.
                g_ReadPanel_Continue_flg = false;
                ReadPanel_lblTitle.Text = epcStr + " メモリ書込中...";
                ReadPanel_lblResut.Text = "";
                ReadPanel.BringToFront();
                ReadPanel.Refresh();
                // These two fields carry the target EPC and the pending write request to the code
                // that performs the access.
                g_contextMenu7_read_EPC = epcStr;
                g_contextMenu7_write_flg = true;
            }
        }

        /// <summary>
        /// Kills one tag by EPC and returns true only when the access is reported successful.
        /// killResult receives the reader's access data, or "NO_RESPONSE" when that data is empty.
        /// If the connection fails, killResult keeps the caller's value and the result is false.
        /// </summary>
        private bool kill_exec(ref string killResult, string Epc)
        {
            // Cleared first so a reply from an earlier access cannot be read as this tag's result.
            g_accessData = "";
            bool bRet = false;
            g_epc_filter_flg2 = 1;
            // The filter needs bare hex digits, so hyphens are removed, e.g. "3000-1234" becomes
            // "30001234".
            g_epc_filter_string2 = Epc.Replace("-", "");
            ConnectRFIDReader(1);
            // The success flag is reset before the kill runs, so only a success reported during
            // this call counts.
            g_access_1success_flg = 0;
            if (g_CONNECT_ERROR == 0) {
                // The return values of the two steps are not checked; the outcome is read only
                // from g_access_1success_flg and g_accessData.
                setKillConfig_1time();
                startKill_1time();
                if (g_access_1success_flg == 1) {
                    bRet = true;
                    killResult = g_accessData;
                }
                else {
                    killResult = g_accessData;
                    if (killResult == "")
                        killResult = "NO_RESPONSE";
                }
            }
            // The EPC filter is switched off again so later inventories are not limited to this
            // tag.
            g_epc_filter_flg2 = 0;
            StreamWriter sw = null;
            // Each kill appends one Shift_JIS line to access.log in the application base
            // directory, with a millisecond timestamp.
            string path = AppDomain.CurrentDomain.BaseDirectory + "access.log";
            sw = new StreamWriter(path, true, Encoding.GetEncoding("shift_jis"));
            sw.WriteLine(DateTime.Now.ToString("yy/MM/dd HH:mm:ss.fff ") + "[KILL ] Epc=" + Epc + " killResult=" + killResult);
            sw.Close();
            return bRet;
        }
        //g_epc_filter_flg2、g_epc_filter_string2、g_kill_password、g_access_password をセットして呼び出す。
        private bool setKillConfig_1time()
        {
            // Sends the kill settings for the next single access. The HTTP path succeeds when
            // http_get returns 0, and the LLRP path succeeds only if all three AccessSpec calls
            // succeed.
            Log_WriteLine("setKillConfig_1time()...");
            // g_kill_password is read as hex, e.g. "0000ABCD" gives 43981. An empty or non-hex
            // string throws FormatException, and more than 8 hex digits throws OverflowException.
            UInt32 i_kill_password = UInt32.Parse(g_kill_password, System.Globalization.NumberStyles.AllowHexSpecifier);
            bool bOk;
            if (!g_UseLlrp_flg) {
                // The kill password is sent as the parsed decimal number, while the access
                // password is passed as its raw string.
                bOk = http_get("/reader/access/kill/042setconfig"
                            + "?k_kill_password=" + i_kill_password
                            + "&k_access_password=" + g_access_password) == 0;
            }
            else {
                // The old AccessSpec is deleted before the new one is added and enabled. && stops
                // at the first failing call, so later steps are skipped. The EPC filter is applied
                // only when g_epc_filter_flg2 is 1.
                bOk = LlrpClient.deleteAccessSpec()
                    && LlrpClient.addAccessSpec(4, 0, 0, 0
                        , i_kill_password, g_epc_filter_flg2 == 1 ? g_epc_filter_string2 : "", "")
                    && LlrpClient.enableAccessSpec();
            }
            if (!bOk) {
                Log_WriteLine("ERROR: setKillConfig_1time()");
                return false;
            }
            Log_WriteLine("SUCCESS: setKillConfig_1time()");
            return true;
        }

        /// <summary>
        /// Runs the staged kill once. Over HTTP it makes a single start request, where response
        /// code 0 means success. Over LLRP it runs a short inventory so that the enabled AccessSpec
        /// can act on tags singulated during it.
        /// </summary>
        private bool startKill_1time()
        {
            if (!g_UseLlrp_flg) {
                Log_WriteLine("startKill_1time()... for inventory");
                int response_code = http_get("/reader/access/kill/047start_1time");
                if (response_code == 0) {
                    Log_WriteLine("SUCCESS: startKill_1time()");
                    return true;
                }
                else {
                    Log_WriteLine("ERROR: startKill_1time() response_code=" + response_code);
                    return false;
                }
            }
            else {
                Log_WriteLine("startKill_1time()... startInventory()");
                if (!startInventory(0))
                    return false;
                // Inventory stays open for 600 ms before it is stopped, which is the only window
                // the kill has on the LLRP path.
                Thread.Sleep(600);
                Log_WriteLine("startKill_1time()... stopInventory()");
                if (!stopInventory())
                    return false;
                return true;
            }
        }


        /// <summary>
        /// Hides the Lock panel and re-enables the start and stop buttons and SetPanel.
        /// </summary>
        private void LockPanel_CloseButton_Click(object sender, EventArgs e)
        {
            LockPanel.Visible = false;
            startButton.Enabled = true;
            stopButton.Enabled = true;
            SetPanel.Enabled = true;
        }

        /// <summary>
        /// Hides the Kill panel and re-enables the same controls as the Lock panel's close button.
        /// </summary>
        private void KillPanel_CloseButton_Click(object sender, EventArgs e)
        {
            KillPanel.Visible = false;
            startButton.Enabled = true;
            stopButton.Enabled = true;
            SetPanel.Enabled = true;
        }

        /// <summary>
        /// Hides the serial panel and gives control back to the Others panel's close and
        /// baud-change buttons.
        /// </summary>
        private void SerialPanel_CloseButton_Click(object sender, EventArgs e)
        {
            SerialPanel.Visible = false;
            OthersPanel_CloseButton.Enabled = true;
            OthersPanel_btnBpsChange.Enabled = true;
        }

        /// <summary>
        /// Counts '.' characters, e.g. "..x." gives 3. An empty string gives 0, and a null string
        /// throws in foreach.
        /// </summary>
        private int count_dot(string str)
        {
            int num = 0;
            foreach (char c in str) {
                if (c == '.')
                    num ++;
            }
            return num;
        }

        /// <summary>
        /// Merges taglist[i] into listView1_buf, updating a matching row or appending a new one.
        /// Entries whose listViewID is below -1 are skipped. In read mode 3, an odd i also advances
        /// the status of its paired even entry i-1.
        /// </summary>
        private void copy_taglist2listView1_buf(int i)
        {
            int j = -1;
            Log_WriteLine_taglist(i);
            // The cached listViewID is trusted only if it is in range and its row still holds the
            // same EPC; the antenna is not compared on this path.
            if (taglist[i].listViewID >= -1) { //未処理のタグ
                //前回以前処理済のタグをリストビューにセットしていた個所へのポインタがセットされてたら、
                if (taglist[i].listViewID >= 0 && taglist[i].listViewID < g_listView1_buf_Count) {
                    if (taglist[i].Epc == listView1_buf[taglist[i].listViewID].EPC) {
                        j = taglist[i].listViewID;
                    }
                }
                //ポインタで未確認なら総当りで検索
                if (j == -1) {
                    // The fallback search matches EPC and antenna, or EPC alone when
                    // g_listview_per_ant is 0, so one EPC read on two antennas can get two rows.
                    for (int n = 0; n < g_listView1_buf_Count; n++) {
                        if (taglist[i].Epc == listView1_buf[n].EPC
                                        && (taglist[i].Antenna.ToString() == listView1_buf[n].Antenna
                                        || g_listview_per_ant == 0)) {
                            j = n;
                            break;
                        }
                    }
                }
                if (j != -1) {          // found
                    // In mode 3, entries pair up: even index ii keeps the status, and odd index i
                    // is the partner row. Each check looks at the last N characters of both
                    // ArrayText strings, where N is the parameter in use. A "zeroCnt" is the
                    // number of non-dot characters among those N, e.g. N=4 with tail "..x." gives
                    // 1. Each parameter must not exceed ARRAY_SIZE, or Substring throws.
                    if (g_read_mode_0inv_1mem == 3) {
                        if ((i % 2) == 1) { //奇数行
                            int ii = i - 1;
                            int prevStatus = taglist[ii].Status;
                            switch (taglist[ii].Status) {
#region "        case 13(退室(新規))："
                            // Status 13 (exit, new) settles once both rows' last Z characters are
                            // all dots. It then moves to 12 if X is above zero, else to 11.
                            case 13:
                                int parami = g_Z_param; //(予備)パラメータⅩ
                                int paramj = g_Z_param; //(予備)パラメータｘ
                                string text11w = taglist[ii].ArrayText.Substring(ARRAY_SIZE - parami, parami);
                                int zeroCnt11w = parami - count_dot(text11w);
                                string text11x = taglist[ii + 1].ArrayText.Substring(ARRAY_SIZE - paramj, paramj);
                                int zeroCnt11x = paramj - count_dot(text11x);
                                if (zeroCnt11w == 0 && zeroCnt11x == 0) {//各アルゴリズムでTRUE。
                                    if (g_X_param > 0)
                                        taglist[ii].Status = 12; //入退にパラメータＸが1以上なら
                                    else
                                        taglist[ii].Status = 11; //入退にパラメータＸが0なら
                                }
                                break;
#endregion
#region "        case 12(退室(ｱｲﾄﾞﾙ))："
                            // Status 12 (exit, idle) moves to 11 when the first row has at least S
                            // non-dot characters in its last X and the second row has none.
                            case 12:
                                int paramx = g_X_param; //パラメータｘ
                                string text12x = taglist[ii].ArrayText.Substring(ARRAY_SIZE - paramx, paramx);
                                int zeroCnt12x = paramx - count_dot(text12x);
                                string text12s = taglist[ii + 1].ArrayText.Substring(ARRAY_SIZE - paramx, paramx);
                                int zeroCnt12s = paramx - count_dot(text12s);
                                if (zeroCnt12x >= g_S_param && zeroCnt12s == 0) {//入室消失カウンタ<st11st12>の値がパラメータｓの値以上ならTRUE
                                    taglist[ii].Status = 11;                     //各アルゴリズムでTRUE。必ず退室(入室可)へ
                                }
                                break;
#endregion
#region "        case 11(退室(入室可))："
                            // Status 11 (exit, entry allowed) detects an entry when the first
                            // row's last Y characters are all dots and the second row has at least
                            // T non-dots. The next status is 23 if Z > 0, else 22 if X > 0, else
                            // 21.
                            case 11:
                                int paramy = g_Y_param; //パラメータｙ
                                string text11y = taglist[ii].ArrayText.Substring(ARRAY_SIZE - paramy, paramy);
                                int zeroCnt11y = paramy - count_dot(text11y);
                                string text11t = taglist[ii + 1].ArrayText.Substring(ARRAY_SIZE - paramy, paramy);
                                int zeroCnt11t = paramy - count_dot(text11t);
                                if (zeroCnt11y == 0 && zeroCnt11t >= g_T_param) { //各アルゴリズムでTRUE。
                                    // The entry sound and the last-entry time are recorded only
                                    // when a sound is loaded; the status still changes without
                                    // one.
                                    if (g_in_wav != null) {
                                        g_in_wav.Play();
                                        g_in_out_playing_TickCount = GetTickCount();
                                        taglist[ii].LastEvent = "最終入室時刻 " + DateTime.Now.ToString("HH:mm:ss");
                                    }
                                    if (g_Z_param > 0) {
                                        taglist[ii].Status = 23; //入退にパラメータＺが1以上なら
                                    }
                                    else {
                                        if (g_X_param > 0)
                                            taglist[ii].Status = 22; //入退にパラメータＸが1以上なら
                                        else
                                            taglist[ii].Status = 21; //入退にパラメータＸが0なら
                                    }
                                }
                                break;
#endregion
#region "        case 23(入室(新規))："
                            // Status 23 (entry, new) mirrors 13: both rows' last Z characters must
                            // be all dots before it moves to 22 or 21.
                            case 23:
                                int paramz = g_Z_param; //(予備)パラメータＺ
                                int paramw = g_Z_param; //(予備)パラメータｗ
                                string text23z = taglist[ii].ArrayText.Substring(ARRAY_SIZE - paramz, paramz);
                                int zeroCnt23z = paramz - count_dot(text23z);
                                string text23w = taglist[ii + 1].ArrayText.Substring(ARRAY_SIZE - paramw, paramw);
                                int zeroCnt23w = paramw - count_dot(text23w);
                                if (zeroCnt23z == 0 && zeroCnt23w == 0) {//各アルゴリズムでTRUE。
                                    if (g_X_param > 0)
                                        taglist[ii].Status = 22; //入退にパラメータＸが1以上なら
                                    else
                                        taglist[ii].Status = 21; //入退にパラメータＸが0なら
                                }
                                break;
#endregion
#region "        case 22(入室(ｱｲﾄﾞﾙ))："
                            // Status 22 (entry, idle) mirrors 12 with the rows swapped: the first
                            // row must be all dots and the second must have at least S non-dots.
                            case 22:
                                int paramx2 = g_X_param; //パラメータｘ
                                string text22x = taglist[ii].ArrayText.Substring(ARRAY_SIZE - paramx2, paramx2);
                                int zeroCnt22x = paramx2 - count_dot(text22x);
                                string text22s = taglist[ii + 1].ArrayText.Substring(ARRAY_SIZE - paramx2, paramx2);
                                int zeroCnt22s = paramx2 - count_dot(text22s);
                                if (zeroCnt22x == 0 && zeroCnt22s >= g_S_param) { //入室消失カウンタ<st21st22>の値がパラメータｓの値以上ならTRUE
                                    taglist[ii].Status = 21; //各アルゴリズムでTRUE。必ず入室(退室可)へ
                                }
                                break;
#endregion
#region "        case 21(入室(退室可))："
                            // Status 21 (entry, exit allowed) detects an exit, the mirror of case
                            // 11. It plays the exit sound and goes to 13, 12 or 11 by the same Z
                            // and X priority.
                            case 21:
                                int paramy2 = g_Y_param; //パラメータｙ
                                string text21y = taglist[ii].ArrayText.Substring(ARRAY_SIZE - paramy2, paramy2);
                                int zeroCnt21y = paramy2 - count_dot(text21y);
                                string text21t = taglist[ii + 1].ArrayText.Substring(ARRAY_SIZE - paramy2, paramy2);
                                int zeroCnt21t = paramy2 - count_dot(text21t);
                                if (zeroCnt21y >= g_T_param && zeroCnt21t == 0) { //各アルゴリズムでTRUE。
                                    if (g_out_wav != null) {
                                        g_out_wav.Play();
                                        g_in_out_playing_TickCount = GetTickCount();
                                        taglist[ii].LastEvent = "最終退室時刻 " + DateTime.Now.ToString("HH:mm:ss");
                                    }
                                    if (g_Z_param > 0) {
                                        taglist[ii].Status = 13;
                                    }
                                    else {
                                        if (g_X_param > 0)
                                            taglist[ii].Status = 12; //入退にパラメータＸが1以上なら
                                        else
                                            taglist[ii].Status = 11; //入退にパラメータＸが0なら
                                    }
                                }
                                break;
#endregion
                            }
                            // StatusKeepCnt counts consecutive passes without a status change and
                            // drops to 0 on any change.
                            if (prevStatus == taglist[ii].Status) {
                                taglist[ii].StatusKeepCnt += 1;
                            }
                            else {
                                taglist[ii].StatusKeepCnt = 0;
                            }
                            // The status text goes to row j-1, the even row paired with this odd
                            // row, since that row's No column shows the state.
                            listView1_buf[j - 1].No = getMSG_fromST(taglist[ii].Status); //対応する偶数行に入退状態を代入
                        }
                    }
                    listView1_buf[j].ReadCnt = taglist[i].MaxCnt.ToString();
                    listView1_buf[j].ReadCntBar = make_strReadCntBar(taglist[i].Cnt);
                    // Integer division truncates toward zero, e.g. -453 shows as -45.
                    listView1_buf[j].rssi = (taglist[i].Rssi / 10).ToString();//ＡＢＳ値変換
                    listView1_buf[j].rssiBar = make_strRssiBar(taglist[i].Cnt, taglist[i].Rssi);
                    if (taglist[i].Comment.Length >= 4)
                        listView1_buf[j].Comment = addHaifun2HexString(taglist[i].Comment);
                    // Modes 0, 2 and 3 show the raw ArrayText. Other modes decode UserMemory and
                    // add its hyphenated hex, and an empty UserMemory clears the cell.
                    if (g_read_mode_0inv_1mem == 0 || g_read_mode_0inv_1mem == 2 || g_read_mode_0inv_1mem == 3) {
                        listView1_buf[j].UserMemory = taglist[i].ArrayText;
                    }
                    else {
                        if (taglist[i].UserMemory.Length >= 4)
                            listView1_buf[j].UserMemory = convertHexString2String(taglist[i].UserMemory) + "(" + addHaifun2HexString(taglist[i].UserMemory) + ")";
                        if (taglist[i].UserMemory.Length == 0)
                            listView1_buf[j].UserMemory = "";
                    }
                    if (taglist[i].TID.Length >= 4)
                        listView1_buf[j].TID = getVendorID(taglist[i].TID) + "(" + addHaifun2HexString(taglist[i].TID) + ")";
                    listView1_buf[j].APassword = addHaifun2HexString(taglist[i].APassword);
                    listView1_buf[j].KPassword = addHaifun2HexString(taglist[i].KPassword);
                    listView1_buf[j].Antenna = taglist[i].Antenna.ToString();
                    if (g_read_mode_0inv_1mem == 3) {
                        string keepCnt;
                        // The dwell shown is StatusKeepCnt / 4 in two digits, e.g. 37 gives "09";
                        // 400 or more is capped at "99".
                        if (taglist[i].StatusKeepCnt < 400)
                            keepCnt = String.Format("{0:D2}", taglist[i].StatusKeepCnt / 4);
                        else
                            keepCnt = "99";
                        // The Channel cell becomes a six-slot strip with the dwell in the current
                        // status's slot. The left group shows 13, 12 and 11, and the right group
                        // shows 21, 22 and 23 from its right end inward.
                        switch (taglist[i].Status) {
                        case 13:
                            listView1_buf[j].Channel = "[" + keepCnt + "|  |  ][  |  |  ]";
                            break;
                        case 12:
                            listView1_buf[j].Channel = "[  |" + keepCnt + "|  ][  |  |  ]";
                            break;
                        case 11:
                            listView1_buf[j].Channel = "[  |  |" + keepCnt + "][  |  |  ]";
                            break;
                        case 23:
                            listView1_buf[j].Channel = "[  |  |  ][  |  |" + keepCnt + "]";
                            break;
                        case 22:
                            listView1_buf[j].Channel = "[  |  |  ][  |" + keepCnt + "|  ]";
                            break;
                        case 21:
                            listView1_buf[j].Channel = "[  |  |  ][" + keepCnt + "|  |  ]";
                            break;
                        }
                        listView1_buf[j].LastEvent = taglist[i].LastEvent;
                    }
                    else {
                        listView1_buf[j].Channel = taglist[i].Channel.ToString();
                    }

                    listView1_buf[j].UnSeen = taglist[i].UnSeen;
                    // The row index is cached so the next pass can skip the linear search.
                    taglist[i].listViewID = j;
                }
                else {
                    LISTVIEW1_BUF buf = new LISTVIEW1_BUF();
#region "    入退状態をセット"
                    // The starting status is set only for a mode-3 even entry still at status 0.
                    // It compares the entry's count with its partner's, so taglist[i + 1] must
                    // exist. When the first counter is higher the tag starts on the exit side,
                    // otherwise on the entry side.
                    if (g_read_mode_0inv_1mem == 3) { //入退対応
                        if (taglist[i].Status == 0 && (i % 2) == 0) { //初期状態かつ偶数行（入退の仕事をする必要あり）
                            if (taglist[i].Cnt > taglist[i + 1].Cnt) {    //アンテナ第1カウンタ > アンテナ第2カウンタ
                                if (g_X_param > 0)
                                    taglist[i].Status = 12;  //入退にパラメータＸが1以上なら 退室(ｱｲﾄﾞﾙ)
                                else
                                    taglist[i].Status = 11;  //入退にパラメータＸが0なら 退室(入室可)
                            }
                            else {                                          //アンテナ第2カウンタ >= アンテナ第1カウンタ
                                if (g_X_param > 0)
                                    taglist[i].Status = 22;  //入退にパラメータＸが1以上なら 入室(ｱｲﾄﾞﾙ)
                                else
                                    taglist[i].Status = 21;  //入退にパラメータＸが0なら 入室(退室可)
                            }
                            buf.No = getMSG_fromST(taglist[i].Status);
                        }
                    }
                    else {
                        // Outside mode 3, No is the 1-based row number plus two spaces, e.g. the
                        // fourth row gets "4  ".
                        buf.No = (g_listView1_buf_Count + 1).ToString() + "  ";
                    }
#endregion
                    buf.EPC = taglist[i].Epc;
                    buf.ReadCnt = taglist[i].MaxCnt.ToString();
                    buf.ReadCntBar = make_strReadCntBar(taglist[i].Cnt);
                    buf.rssi = (taglist[i].Rssi / 10).ToString();//ＡＢＳ値変換
                    buf.rssiBar = make_strRssiBar(taglist[i].Cnt, taglist[i].Rssi);
                    if (taglist[i].Comment.Length >= 4)
                        buf.Comment = addHaifun2HexString(taglist[i].Comment);
                    if (g_read_mode_0inv_1mem == 0 || g_read_mode_0inv_1mem == 2 || g_read_mode_0inv_1mem == 3) {
                        buf.UserMemory = taglist[i].ArrayText;
                    }
                    else {
                        if (taglist[i].UserMemory.Length >= 4)
                            buf.UserMemory = convertHexString2String(taglist[i].UserMemory) + "(" + addHaifun2HexString(taglist[i].UserMemory) + ")";
                    }
                    if (taglist[i].TID.Length >= 4)
                        buf.TID = getVendorID(taglist[i].TID) + "(" + addHaifun2HexString(taglist[i].TID) + ")";

                    buf.APassword = addHaifun2HexString(taglist[i].APassword);
                    buf.KPassword = addHaifun2HexString(taglist[i].KPassword);
                    buf.Antenna = taglist[i].Antenna.ToString();
                    buf.Channel = taglist[i].Channel.ToString();
                    buf.UnSeen = 0;
                    // Appending and incrementing the count together keeps g_listView1_buf_Count
                    // equal to listView1_buf's row count. listViewID then points at the new last
                    // row.
                    listView1_buf.Add(buf);
                    g_listView1_buf_Count++;
                    taglist[i].listViewID = g_listView1_buf_Count - 1;

                }
            }
        }
        //入退状態をセット
        private string getMSG_fromST(int ST)
        {
            // Maps a status to its label: 11, 12 and 13 are exit states, and 21, 22 and 23 are
            // entry states. 0 and any other value give an empty string.
            const string IN = "退室(入室可)";
            const string IN2 = "退室(ｱｲﾄﾞﾙ)";
            const string IN3 = "退室(新規)";
            const string OUT = "入室(退室可)";
            const string OUT2 = "入室(ｱｲﾄﾞﾙ)";
            const string OUT3 = "入室(新規)";
            switch (ST) {
            case 11:
                return IN;
            case 12:
                return IN2;
            case 13:
                return IN3;
            case 21:
                return OUT;
            case 22:
                return OUT2;
            case 23:
                return OUT3;
            default:
                return "";
            }

        }

        // taglist -> listView1_buf の後に g_listView1_buf_Count==listView1.Items.Count
        private void copy_listView1_buf2listView1()
        {
            // Rows beyond the ListView's current count are added, and existing rows are updated in
            // place by index. This relies on listView1_buf and listView1 keeping the same row
            // order. BeginUpdate and EndUpdate hold repainting until the whole pass is done.
            int cnt = listView1.Items.Count; //listView1にあるデータの行数。
            listView1.BeginUpdate();
            for (int i = 0; i < g_listView1_buf_Count; i++) {
                if (cnt < i + 1) { //（listView1_bufの行数＞listView1の行数だった場合、listView1の行を追加し）        // need to ADD
                    // A mode-3 odd row is added with No, EPC, RSSI and the tag-detail columns
                    // blank, so it reads as a second line of the row above. Every row has 13
                    // columns, matching the SubItems indexes used below.
                    if (g_read_mode_0inv_1mem == 3 && (i % 2) == 1) { //奇数行
                        string[] strs_minus = { "", "", listView1_buf[i].ReadCnt, listView1_buf[i].ReadCntBar, "", "", listView1_buf[i].Antenna
                                                ,"" ,listView1_buf[i].UserMemory, "", "", "", ""};
                        listView1.Items.Add(new ListViewItem(strs_minus));
                        cnt++;
                    }
                    else {
                        string[] strs_plus = { listView1_buf[i].No, listView1_buf[i].EPC, listView1_buf[i].ReadCnt, listView1_buf[i].ReadCntBar
                                                ,listView1_buf[i].rssi, listView1_buf[i].rssiBar, listView1_buf[i].Antenna
                                                ,listView1_buf[i].Channel, listView1_buf[i].UserMemory, listView1_buf[i].TID, listView1_buf[i].APassword
                                                ,listView1_buf[i].KPassword, listView1_buf[i].Comment };
                        listView1.Items.Add(new ListViewItem(strs_plus));
                        cnt++;
                    }
                }
                else { //それ以外では listView1_buf[i] のデータを listView1 へ代入し直す。    // NEED TO UPDATE
                    if (g_read_mode_0inv_1mem == 3) { //入退
                        if ((i % 2) == 1) { //奇数行
                            // An odd row's second column shows the last entry or exit time held by
                            // the even row above it.
                            listView1.Items[i].SubItems[1].Text = listView1_buf[i - 1].LastEvent; //前の行の最終入退時刻を反映
                            listView1.Items[i].SubItems[2].Text = listView1_buf[i].ReadCnt;
                            listView1.Items[i].SubItems[3].Text = listView1_buf[i].ReadCntBar;
                            listView1.Items[i].SubItems[8].Text = listView1_buf[i].UserMemory;
                        }
                        else {            //偶数行
                            listView1.Items[i].SubItems[0].Text = listView1_buf[i].No;
                            listView1.Items[i].SubItems[2].Text = listView1_buf[i].ReadCnt;
                            listView1.Items[i].SubItems[3].Text = listView1_buf[i].ReadCntBar;
                            listView1.Items[i].SubItems[6].Text = listView1_buf[i].Antenna;
                            listView1.Items[i].SubItems[7].Text = listView1_buf[i].Channel;
                            listView1.Items[i].SubItems[8].Text = listView1_buf[i].UserMemory;
                        }
                    }
                    else if (g_read_mode_0inv_1mem == 0 || g_read_mode_0inv_1mem == 2) {
                        //g_read_mode_0inv_1mem == 0 ... UserMemory = No
                        //g_read_mode_0inv_1mem == 2 ... MarginTest
                        listView1.Items[i].SubItems[2].Text = listView1_buf[i].ReadCnt;
                        listView1.Items[i].SubItems[3].Text = listView1_buf[i].ReadCntBar;
                        listView1.Items[i].SubItems[4].Text = listView1_buf[i].rssi;
                        listView1.Items[i].SubItems[5].Text = listView1_buf[i].rssiBar;
                        listView1.Items[i].SubItems[6].Text = listView1_buf[i].Antenna;
                        listView1.Items[i].SubItems[7].Text = listView1_buf[i].Channel;
                        listView1.Items[i].SubItems[8].Text = listView1_buf[i].UserMemory;
                    }
                    else {
                        listView1.Items[i].SubItems[2].Text = listView1_buf[i].ReadCnt;
                        listView1.Items[i].SubItems[3].Text = listView1_buf[i].ReadCntBar;
                        listView1.Items[i].SubItems[4].Text = listView1_buf[i].rssi;
                        listView1.Items[i].SubItems[5].Text = listView1_buf[i].rssiBar;
                        listView1.Items[i].SubItems[6].Text = listView1_buf[i].Antenna;
                        listView1.Items[i].SubItems[7].Text = listView1_buf[i].Channel;
                        listView1.Items[i].SubItems[8].Text = listView1_buf[i].UserMemory;
                        listView1.Items[i].SubItems[9].Text = listView1_buf[i].TID;
                        listView1.Items[i].SubItems[10].Text = listView1_buf[i].APassword;
                        listView1.Items[i].SubItems[11].Text = listView1_buf[i].KPassword;
                        listView1.Items[i].SubItems[12].Text = listView1_buf[i].Comment;
                    }
                }
            }
            listView1.EndUpdate();
        }

        //読取回数
        private string make_strReadCntBar(int Cnt)
        {
            // Gives one bar per read, from 1 to 5 and capped at 5, padded to five characters so
            // the column stays aligned. A count of 0 or less gives an empty string.
            string temp = "";
            if (Cnt >= 5) {
                temp = "▮▮▮▮▮";
            }
            else if (Cnt >= 4) {
                temp = "▮▮▮▮ ";
            }
            else if (Cnt >= 3) {
                temp = "▮▮▮  ";
            }
            else if (Cnt >= 2) {
                temp = "▮▮   ";
            }
            else if (Cnt >= 1) {
                temp = "▮    ";
            }

            return temp;
        }
        //電波状態
        private string make_strRssiBar(int Cnt, int Rssi)
        {
            // Gives nothing when the tag was not read or Rssi is 0. Otherwise each 100 steps below
            // -400 removes a bar, with strict comparisons, e.g. -400 gives four bars and -453 also
            // gives four.
            string temp = "";
            if (Cnt >= 1 && Rssi != 0) {
                if (Rssi > -400) {
                    temp = "▮▮▮▮▮";
                }
                else if (Rssi > -500) {
                    temp = "▮▮▮▮ ";
                }
                else if (Rssi > -600) {
                    temp = "▮▮▮  ";
                }
                else if (Rssi > -700) {
                    temp = "▮▮   ";
                }
                else {
                    temp = "▮    ";
                }
            }
            return temp;
        }

        /// <summary>
        /// Logs one line per taglist entry with a 1-based, zero-padded index. Rssi is negated for
        /// display, e.g. -453 prints as 453.
        /// </summary>
        private void Log_WriteLine_taglist(int i)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("☆taglist No.").Append((i + 1).ToString("000"))
                                .Append(" Epc=").Append(taglist[i].Epc)
                                .Append(" MaxCnt=").Append(taglist[i].MaxCnt.ToString("000"))
                                .Append(" Cnt=").Append(taglist[i].Cnt.ToString("00"))
                                .Append(" Rssi=").Append((taglist[i].Rssi * -1).ToString("000"))
                                .Append(" UnSeen=").Append(taglist[i].UnSeen.ToString("00"))
                                .Append(" listViewID=").Append(taglist[i].listViewID.ToString("00"))
                                .Append(" Comment=").Append(taglist[i].Comment);
            Log_WriteLine(sb.ToString());
        }

        private void EpcPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Capture is taken and released at once, then WM_SYSCOMMAND with SC_MOVE plus
            // HTCAPTION starts a window move, so dragging the panel body moves the panel. The
            // other panel MouseDown handlers use the same sequence.
            SetCapture(EpcPanel.Handle);   //コントロールがマウスイベントを受け取ったらキャプチャさせて場合によってはそれ以外に流さない。
            ReleaseCapture();
            SendMessage(EpcPanel.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        private void CmdPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // The Command panel uses the same capture, release and move sequence.
            SetCapture(CmdPanel.Handle);
            ReleaseCapture();
            SendMessage(CmdPanel.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);//コントロールが送られてきたらメインフォーム内でドラッグするように動くようにしている。
        }

        private void UserPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // The User panel uses the same drag sequence.
            SetCapture(UserPanel.Handle);
            ReleaseCapture();
            SendMessage(UserPanel.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        private void PassPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // The Password panel uses the same drag sequence.
            SetCapture(PassPanel.Handle);
            ReleaseCapture();
            SendMessage(PassPanel.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        private void LockPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // The Lock panel uses the same drag sequence.
            SetCapture(LockPanel.Handle);
            ReleaseCapture();
            SendMessage(LockPanel.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        // [プロパティウインドウ] での マウスのドラッグ操作に対応する(ドラッグされたらドラッグされたオブジェクトと同じように動かす)    
        private void KillPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // The Kill panel uses the same drag sequence.
            SetCapture(KillPanel.Handle);
            ReleaseCapture();
            SendMessage(KillPanel.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        private void OthersPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // The Others panel uses the same drag sequence.
            SetCapture(OthersPanel.Handle);
            ReleaseCapture();
            SendMessage(OthersPanel.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        private void DirPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // The direction panel uses the same drag sequence.
            SetCapture(DirPanel.Handle);
            ReleaseCapture();
            SendMessage(DirPanel.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        private void CsvPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // The CSV panel uses the same drag sequence.
            SetCapture(CsvPanel.Handle);
            ReleaseCapture();
            SendMessage(CsvPanel.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        // [プロパティウインドウ] でのリストボックス選択肢に対応する
        // Ｘのポップアップ
        #region "DirPanel_cmbX_SelectedIndexChanged Ｘのポップアップ"            
        private void DirPanel_cmbX_SelectedIndexChanged(object sender, EventArgs e)
        {
            // X is the selected index itself, and it is saved to the ini at once. The diagram
            // depends on both X and Z, so it is chosen again here and in the Z handler.
            g_X_param = DirPanel_cmbX.SelectedIndex;
            ini["OTHERS", "X_param"] = g_X_param.ToString();
            // X>0なら pictureBox2.Image = direction
            // X=0,Z>0なら pictureBox2.Image = direction2
            // X=0,Z=0なら pictureBox2.Image = direction3
            if (g_X_param > 0) {
                pictureBox2.Image = global::Example.Properties.Resources.direction;
            }
            else {
                //X==0,Z>0なら pictureBox2.Image = direction2
                if (g_Z_param > 0) {
                    pictureBox2.Image = global::Example.Properties.Resources.direction2;
                }
                else {                       // ＸＺ共に０の時
                    pictureBox2.Image = global::Example.Properties.Resources.direction3;
                }
            }
        }
        #endregion
        // Ｙのポップアップ
        #region        "DirPanel_cmbY_SelectedIndexChanged Ｙのポップアップ"            
        private void DirPanel_cmbY_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Y sets how many trailing characters the exit/entry-allowed states inspect, and it is
            // saved to the ini.
            g_Y_param = DirPanel_cmbY.SelectedIndex;
            ini["OTHERS", "Y_param"] = g_Y_param.ToString();
        }
        #endregion
        // Ｓのポップアップ
        #region "DirPanel_cmbS_SelectedIndexChanged Ｓのポップアップ"            
        private void DirPanel_cmbS_SelectedIndexChanged(object sender, EventArgs e)
        {
            // S is the minimum non-dot count that moves an idle state on.
            g_S_param = DirPanel_cmbS.SelectedIndex;
            ini["OTHERS", "S_param"] = g_S_param.ToString();
        }
        #endregion
        // Ｔのポップアップ
        #region "DirPanel_cmbT_SelectedIndexChanged Ｔのポップアップ"
        private void DirPanel_cmbT_SelectedIndexChanged(object sender, EventArgs e)
        {
            // T is the minimum non-dot count that detects an entry or exit.
            g_T_param = DirPanel_cmbT.SelectedIndex;
            ini["OTHERS", "T_param"] = g_T_param.ToString();
        }
        #endregion
        // Ｚのポップアップ
        #region "DirPanel_cmbZ_SelectedIndexChanged Ｚのポップアップ"            
        private void DirPanel_cmbZ_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Z is four times the selected index, e.g. index 2 gives 8, so a non-zero Z steps by 4
            // characters.
            g_Z_param = DirPanel_cmbZ.SelectedIndex * 4;
            ini["OTHERS", "Z_param"] = g_Z_param.ToString();
            // X>0なら pictureBox2.Image = direction
            // X=0,Z>0なら pictureBox2.Image = direction2
            // X=0,Z=0なら pictureBox2.Image = direction3
            if (g_X_param > 0) {
                pictureBox2.Image = global::Example.Properties.Resources.direction;
            }
            else {
                //X==0,Z>0なら pictureBox2.Image = direction2
                if (g_Z_param > 0) {
                    pictureBox2.Image = global::Example.Properties.Resources.direction2;
                }
                else {                       // ＸＺ共に０の時
                    pictureBox2.Image = global::Example.Properties.Resources.direction3;
                }
            }
        }
        #endregion




        // 画面厳密テスト
        #region "OthersPanel_cmbMarginStart_SelectedIndexChanged 画面厳密テストStart"            
        private void OthersPanel_cmbMarginStart_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The start level counts down from g_max_powerlevel in steps of 5, e.g. max 300 and
            // index 4 give 280.
            g_MarginTest_start_tenthdBm = g_max_powerlevel - OthersPanel_cmbMarginStart.SelectedIndex * 5;
            ini["OTHERS", "MarginTest_start_tenthdBm"] = g_MarginTest_start_tenthdBm.ToString();
            Log_WriteLine("g_MarginTest_start_tenthdBm：" + g_MarginTest_start_tenthdBm);
            if (g_read_mode_0inv_1mem == 2)
                change_MarginTest_Text();
        }
        private void OthersPanel_cmbMarginStep_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indexes 0 to 4 map to steps of 3, 5, 10, 15 and 20. Any other index keeps the
            // previous step but still saves it.
            switch (OthersPanel_cmbMarginStep.SelectedIndex) {
            case 0:
                g_MarginTest_step_tenthdBm = 3;
                break;
            case 1:
                g_MarginTest_step_tenthdBm = 5;
                break;
            case 2:
                g_MarginTest_step_tenthdBm = 10;
                break;
            case 3:
                g_MarginTest_step_tenthdBm = 15;
                break;
            case 4:
                g_MarginTest_step_tenthdBm = 20;
                break;
            }
            ini["OTHERS", "MarginTest_step_tenthdBm"] = g_MarginTest_step_tenthdBm.ToString();
            Log_WriteLine("g_MarginTest_step_tenthdBm：" + g_MarginTest_step_tenthdBm);
            // The level list is rebuilt only while read mode 2 is active.
            if (g_read_mode_0inv_1mem == 2)
                change_MarginTest_Text();
        }
        private void change_MarginTest_Text()
        {
            // Lists up to ten levels from the start value upward by the step, dropping any above
            // g_max_powerlevel. Each level is shown in tenths, e.g. start 280, step 5 and max 300
            // give "28.0 28.5 29.0 29.5 30.0 ".
            g_MarginTest_Text = "";
            for (int i = 0; i < 10; i++) {
                int pw = g_MarginTest_start_tenthdBm + g_MarginTest_step_tenthdBm * i;
                if (pw <= g_max_powerlevel) {
                    g_MarginTest_Text += String.Format("{0:D2}", pw / 10) + "." + pw % 10 + " ";
                }
            }
            UserMemory.Text = g_MarginTest_Text;
        }
        #endregion




        // ini file is invalid -> set default value -> write to ini file.
        private int read_ini(string p_section, string p_key, int p_min, int p_max, int p_default)
        {
            // Checks the value in order: present, integer, within p_min..p_max, then the key's
            // allowed set. On the first failure it logs, writes p_default back to the ini and
            // returns p_default, so a bad entry is repaired.
            string val_str = ini[p_section, p_key];
            // Value does not exist
            if (val_str == "") {
                Log_WriteLine("read_ini() ERROR: " + p_key + " does not exist.");
                ini[p_section, p_key] = p_default.ToString();
                return p_default;
            }
            // Value is not integer
            int val_int;
            try {
                val_int = Int32.Parse(val_str);
            } catch (Exception) {
                Log_WriteLine("read_ini() ERROR: " + p_key + " has invalid value:" + val_str + "(not integer)");
                ini[p_section, p_key] = p_default.ToString();
                return p_default;
            }
            // Value is out of range
            if (val_int < p_min || val_int > p_max) {
                Log_WriteLine("read_ini() ERROR: " + p_key + " has invalid value:" + val_str + "(min:" + p_min + ", max:" + p_max + ") Use default:" + p_default);
                ini[p_section, p_key] = p_default.ToString();
                return p_default;
            }
            // Enum Values
            if (p_key == "g_usr_bytes") {
                // g_usr_bytes must be a power of two from 2 to 128, so e.g. 24 passes the range
                // check and still falls back to the default.
                if (val_int != 2 && val_int != 4 && val_int != 8 && val_int != 16
                    && val_int != 32 && val_int != 64 && val_int != 128) {
                    Log_WriteLine("read_ini() ERROR: " + p_key + " has invalid value:" + val_str + " Use default:" + p_default);
                    ini[p_section, p_key] = p_default.ToString();
                    return p_default;
                }
            }
            if (p_key == "read_mode") {
                // read_mode accepts only 0, 1, 2, 3, 5 and 1000, whatever range the caller gives.
                if (val_int != 0 && val_int != 1 && val_int != 2 && val_int != 3
                    && val_int != 5 && val_int != 1000) {
                    Log_WriteLine("read_ini() ERROR: " + p_key + " has invalid value:" + val_str + " Use default:" + p_default);
                    ini[p_section, p_key] = p_default.ToString();
                    return p_default;
                }
            }
            // Check OK
            Log_WriteLine("read_ini() OK: " + p_key + "=" + val_str);
            return val_int;
        }
        // no check -> use the value of ini file.
        private string read_ini(string p_section, string p_key)
        {
            // Returns the raw ini string unchecked, so missing keys come back as whatever the ini
            // indexer returns, and logs it.
            string val = ini[p_section, p_key];
            Log_WriteLine("read_ini()   : " + p_key + "=" + val);
            return val;
        }
    }
}
