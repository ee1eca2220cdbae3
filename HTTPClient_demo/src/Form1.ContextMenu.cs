/*
 * Recolors the tag list by how many passes each tag has gone unseen, and handles the row context
 * menu: copying rows to the clipboard as tab-separated text, and opening the EPC, user memory,
 * password, lock and kill panels for one tag. A left or right click on a row while not reading
 * stores that row in g_listView1_selected_item and its No value minus one in
 * g_listView1_selected_item_ID, and the single-tag actions read the target EPC through that index.
 * Read and write requests do no tag I/O here: they show ReadPanel over the panel in use and leave
 * the EPC and data in the g_contextMenu3_* to g_contextMenu6_* fields with a flag set true. Only
 * the lock verify button calls memory_read and memory_write directly.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;    //スレッドクラスを使用する為に取り込み
using System.IO;           //StreamReader、StreamWriterを使用可能にする
using System.Drawing;      //Fontクラスを使用する為に取り込み
using System.Windows.Forms;

namespace Example {
  public partial class Form1 : System.Windows.Forms.Form {
    /// <summary>
    /// Each call ages every tag by one pass: UnSeen is clamped and then raised by one, and it sets
    /// how far the row's BackColor fades from white toward a mode-specific tint. ForeColor steps
    /// through three colors for UnSeen 0, 1 and 2 and becomes black at 3.
    /// </summary>
    private void update_listview1_BackColor()
    {
      // The call counter only feeds the modulo checks below, which thin out redraws on long lists.
      g_update_listview1_BackColor_cnt++;

      // タグリストの件数が多い時は一部の更新をスキップする
      bool LatestUpdate = true;
      // Example: with 200 tags only calls whose counter is divisible by 3 set colors, in modes 0
      // and 2 and in the last branch. UnSeen still rises on skipped calls, so colors jump several
      // steps at a time. Mode 3 ignores LatestUpdate and recolors on every call.
      if (g_taglist_Count >= 300) {
        if ((g_update_listview1_BackColor_cnt % 4) != 0) LatestUpdate = false;
      }
      else if (g_taglist_Count >= 150) {
        if ((g_update_listview1_BackColor_cnt % 3) != 0) LatestUpdate = false;
      }
      else if (g_taglist_Count >= 75) {
        if ((g_update_listview1_BackColor_cnt % 2) != 0) LatestUpdate = false;
      }

      // The row count is read once so that a taglist entry pointing past the end of the list, or
      // holding a negative listViewID, is skipped rather than indexed.
      int listViewCount = listView1.Items.Count;
      // BeginUpdate and EndUpdate batch all the color changes into one redraw.
      listView1.BeginUpdate();
      for (int i = 0; i < g_taglist_Count; i++) {
        int listViewID = taglist[i].listViewID;
        // Maps an odd row to the even row before it, so rows 4 and 5 both look at row 4. Only the
        // mode 3 branch uses this, to test whether the pair's first column starts with 退室.
        int listViewID_RSSI = (listViewID % 2) == 1 ? (listViewID - 1) : listViewID;
        if ((listViewID >= 0) && (listViewID < listViewCount)) {
          Color clr;
          if (g_read_mode_0inv_1mem == 3) {
            if (listView1.Items[listViewID_RSSI].SubItems[0].Text.StartsWith("退室")) {
              // Clamping at 20 keeps every channel within 0..255. At 20 this branch gives
              // (195,15,15), a red tint; the else branch gives (15,195,15), a green tint.
              if (taglist[i].UnSeen > 20) taglist[i].UnSeen = 20;
              clr = Color.FromArgb( 255 - (taglist[i].UnSeen *3)
                                  , 255 - (taglist[i].UnSeen *12)
                                  , 255 - (taglist[i].UnSeen *12) );
              listView1.Items[listViewID].BackColor = clr;
              if (taglist[i].UnSeen == 0) listView1.Items[listViewID].ForeColor = Color.FromArgb(255,0,128);
              if (taglist[i].UnSeen == 1) listView1.Items[listViewID].ForeColor = Color.FromArgb(255,0,64);
              if (taglist[i].UnSeen == 2) listView1.Items[listViewID].ForeColor = Color.FromArgb(192,0,0);
              if (taglist[i].UnSeen == 3) listView1.Items[listViewID].ForeColor = Color.Black;
              if (taglist[i].UnSeen < 20) taglist[i].UnSeen += 1;
            } else {
              if (taglist[i].UnSeen > 20) taglist[i].UnSeen = 20;
              clr = Color.FromArgb( 255 - (taglist[i].UnSeen *12)
                                  , 255 - (taglist[i].UnSeen *3)
                                  , 255 - (taglist[i].UnSeen *12) );
              listView1.Items[listViewID].BackColor = clr;
              if (taglist[i].UnSeen == 0) listView1.Items[listViewID].ForeColor = Color.FromArgb(128,255,0);
              if (taglist[i].UnSeen == 1) listView1.Items[listViewID].ForeColor = Color.FromArgb(64,255,0);
              if (taglist[i].UnSeen == 2) listView1.Items[listViewID].ForeColor = Color.FromArgb(0,192,0);
              if (taglist[i].UnSeen == 3) listView1.Items[listViewID].ForeColor = Color.Black;
              if (taglist[i].UnSeen < 20) taglist[i].UnSeen += 1;
            }
          } else if ( (g_read_mode_0inv_1mem == 0) || (g_read_mode_0inv_1mem == 2) ) {
            if (taglist[i].UnSeen > 20) taglist[i].UnSeen = 20;
            // Blue tint: UnSeen 20 gives (15,135,255). The clamp above keeps the green channel
            // non-negative.
            clr = Color.FromArgb( 255 - (taglist[i].UnSeen *12)
                                , 255 - (taglist[i].UnSeen *6)
                                , 255 );
            if (LatestUpdate) listView1.Items[listViewID].BackColor = clr;
            if (LatestUpdate && taglist[i].UnSeen == 0) listView1.Items[listViewID].ForeColor = Color.FromArgb(0,128,255);
            if (LatestUpdate && taglist[i].UnSeen == 1) listView1.Items[listViewID].ForeColor = Color.FromArgb(0,64,255);
            if (LatestUpdate && taglist[i].UnSeen == 2) listView1.Items[listViewID].ForeColor = Color.FromArgb(0,0,192);
            if (LatestUpdate && taglist[i].UnSeen == 3) listView1.Items[listViewID].ForeColor = Color.Black;
            if (taglist[i].UnSeen < 20) taglist[i].UnSeen += 1;
          } else {
            // This branch has no clamp to 20 and caps UnSeen at ARRAY_SIZE instead. At UnSeen 20
            // the color is (135,195,255), and the channels stay in range only while UnSeen is 42
            // or less.
            clr = Color.FromArgb( 255 - (taglist[i].UnSeen *6)
                                , 255 - (taglist[i].UnSeen *3)
                                , 255 );
            if (LatestUpdate) listView1.Items[listViewID].BackColor = clr;
            if (LatestUpdate && taglist[i].UnSeen == 0) listView1.Items[listViewID].ForeColor = Color.FromArgb(0,128,255);
            if (LatestUpdate && taglist[i].UnSeen == 1) listView1.Items[listViewID].ForeColor = Color.FromArgb(0,64,255);
            if (LatestUpdate && taglist[i].UnSeen == 2) listView1.Items[listViewID].ForeColor = Color.FromArgb(0,0,192);
            if (LatestUpdate && taglist[i].UnSeen == 3) listView1.Items[listViewID].ForeColor = Color.Black;
            if (taglist[i].UnSeen < ARRAY_SIZE) taglist[i].UnSeen += 1;
          }
        }
      }
      listView1.EndUpdate();
    }

    private void SetPanel_lvlUpButton_Click(object sender, System.EventArgs e) {
      // Two guarded +5 steps raise the level by up to 10 tenths of a dBm without passing
      // g_max_powerlevel. Example: max 300 and level 295 give 300 after the first step, and the
      // second is skipped.
      if (g_level_tenth_dbm < g_max_powerlevel) g_level_tenth_dbm = g_level_tenth_dbm + 5;
      if (g_level_tenth_dbm < g_max_powerlevel) g_level_tenth_dbm = g_level_tenth_dbm + 5;
      // The level combo is ordered from the maximum downward in steps of 5. Example: max 300 and
      // level 280 select index 4.
      SetPanel_cmbLevel.SelectedIndex = (g_max_powerlevel - g_level_tenth_dbm)/5;
      // While reading, the new level is pushed to the enabled antennas at once. Otherwise it only
      // changes the stored setting.
      if (g_readstatus == 1) setAntennaIndividual_onlyEnabled();
    }

    private void SetPanel_lvlDnButton_Click(object sender, System.EventArgs e) {
      // Mirror of the up button: up to two 5-tenth steps down, each step checked against
      // g_min_powerlevel.
      if (g_level_tenth_dbm > g_min_powerlevel) g_level_tenth_dbm = g_level_tenth_dbm - 5;
      if (g_level_tenth_dbm > g_min_powerlevel) g_level_tenth_dbm = g_level_tenth_dbm - 5;
      SetPanel_cmbLevel.SelectedIndex = (g_max_powerlevel - g_level_tenth_dbm)/5;
      if (g_readstatus == 1) setAntennaIndividual_onlyEnabled();
    }

    //タグリストのテーブルをクリックすると呼ばれる
    private void listView1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e){
        // During a read the click only clears the selection, so no menu opens. In mode 3 a click
        // when not reading does nothing.
        if (g_readstatus == 1) {
          if (listView1.SelectedItems.Count == 0) return;
          ListViewItem SelectedItems = new ListViewItem();
          SelectedItems = listView1.SelectedItems[0];
          SelectedItems.Selected = false;
        } else if (g_read_mode_0inv_1mem != 3) {

          //左クリックか右クリックの場合
          if (((e.Button & MouseButtons.Left) == MouseButtons.Left) || ((e.Button & MouseButtons.Right) == MouseButtons.Right)) { 
            Point p = System.Windows.Forms.Cursor.Position;
            // The menu is shown before the selection is checked. With no selected row the earlier
            // g_listView1_selected_item and ID stay in place.
            contextMenu.Show(p);
            if (listView1.SelectedItems.Count == 0) return;
            g_listView1_selected_item = listView1.SelectedItems[0];
            g_listView1_selected_item.Selected = false;
            g_listView1_selected_item.ForeColor = System.Drawing.SystemColors.HotTrack;
            Font objFont = g_listView1_selected_item.Font;
            // Bold and HotTrack mark the target row while the menu is open; contextMenu_Closed
            // reverts them.
            g_listView1_selected_item.Font = new Font( objFont, FontStyle.Bold );
            // The No column is 1-based, so No 1 becomes index 0. The menu actions use this value
            // as a listView1 row index, and int.Parse throws if the column is not an integer.
            g_listView1_selected_item_ID = int.Parse(g_listView1_selected_item.SubItems[0].Text) -1;
          }
        }
    }

    private void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
      // Resets whichever item was stored last to black regular text, undoing the highlight from
      // listView1_MouseClick.
      g_listView1_selected_item.ForeColor = System.Drawing.Color.Black;
      Font objFont = g_listView1_selected_item.Font;
      g_listView1_selected_item.Font = new Font( objFont, FontStyle.Regular );
    }

    private void contextMenu1_one_epc_copy_Click( object sender, System.EventArgs e )
    {
      //クリップボードにコピーする文章（クリックボード文）をリセットする
      g_clipboardText = "";

      //クリックボード文を作成する。
      make_clickboardText(g_listView1_selected_item_ID); 

      //スレッドにクリックボード文をクリップボードにコピーさせる
      Thread cbt = new Thread(new ThreadStart(one_epc_copy_Click));
      // Clipboard.SetText needs an STA thread, hence the dedicated thread. Join blocks this
      // handler until the copy and the message call in one_epc_copy_Click return.
      cbt.SetApartmentState(ApartmentState.STA);
      cbt.Start();
      cbt.Join();
      //クリックボードコピー完成
    }
    // one_epc_copy_Click用のスレッド
    private void one_epc_copy_Click()
    {
      // Runs on the STA thread started by contextMenu1_one_epc_copy_Click and copies the text that
      // make_clickboardText built before the thread started.
      System.Windows.Forms.Clipboard.SetText(g_clipboardText);
      MessageBox_Show_And_Log("選択したタグに関する情報をタブ区切り形式でクリップボードにコピーしました。\r\n" +
                               "メモ帳やエクセルなどのアプリケーションで貼り付けをして利用してください。");
    }

    private void contextMenu2_all_epc_copy_Click( object sender, System.EventArgs e )
    {
      // The text must be emptied first, because make_clickboardText writes the header only when
      // g_clipboardText is empty.
      g_clipboardText = "";
      for (int i=0; i < listView1.Items.Count ; i++) {
        make_clickboardText(i); 
      }
      //全ての情報が揃ったので、スレッドにCtrl+Cさせてみる。
      Thread cbt = new Thread(new ThreadStart(all_epc_copy_Click));
      // Same STA thread and Join pattern as the single-row copy, applied to all_epc_copy_Click.
      cbt.SetApartmentState(ApartmentState.STA);
      cbt.Start();
      cbt.Join();
      //クリックボードコピー完成
    }

    /// <summary>
    /// Appends one tab-separated line for list row i to g_clipboardText, preceded by a header line
    /// when the text is still empty. Rows with no matching taglist entry add nothing after the
    /// header. The column set follows g_read_mode_0inv_1mem at the moment of the call.
    /// </summary>
    private void make_clickboardText(int i) {   // このメソッドにはListViewの操作させたくない
      if (g_read_mode_0inv_1mem == 1) {         // ユーザメモリリードモード
        // Mode 1 puts user memory as text and as hyphenated hex, plus the TID vendor and TID hex,
        // which come from taglist; the other columns are copied from list subitems.
        if (g_clipboardText == "") g_clipboardText = "No\tEPC\tﾘｰﾄﾞ数\tRSSI\tﾕｰｻﾞﾒﾓﾘ(文字列)\tﾕｰｻﾞﾒﾓﾘ(16進数)\tTID(ベンダ情報)\tTID(16進数)\tｱｸｾｽﾊﾟｽﾜｰﾄﾞ\tｷﾙﾊﾟｽﾜｰﾄﾞ\tEPC(ﾍｯﾀﾞ付)\r\n";
        int taglistID = get_taglistID(i);
        if (taglistID >= 0) {
          g_clipboardText = g_clipboardText
            + listView1.Items[i].SubItems[ 0].Text + "\t"   // No
            + listView1.Items[i].SubItems[ 1].Text + "\t"   // EPC
            + listView1.Items[i].SubItems[ 2].Text + "\t"   // リード数
            + listView1.Items[i].SubItems[ 4].Text + "\t"   // RSSI
            + convertHexString2String(taglist[taglistID].UserMemory)       + "\t"   // ユーザメモリ(文字列)
            + addHaifun2HexString(taglist[taglistID].UserMemory)            + "\t"   // ユーザメモリ(16進文字列)
            + getVendorID(taglist[taglistID].TID) + "\t"          // VendorID
            + addHaifun2HexString(taglist[taglistID].TID)         + "\t"          // TID
            + listView1.Items[i].SubItems[10].Text + "\t"   // AP
            + listView1.Items[i].SubItems[11].Text + "\t"   // KP
            + listView1.Items[i].SubItems[12].Text + "\r\n";// EPC+Header
        }
      } else {            // インベントリ,マージンテストリードモード
        if (g_clipboardText == "") {    //初回作成だけこの見出しを使う。
          g_clipboardText = "No\tEPC\tﾘｰﾄﾞ数\tRSSI\tｱﾝﾃﾅID\tﾁｬﾈﾙID\t";  //項目列の見出し作成完了
          if ((g_read_mode_0inv_1mem == 0) || (g_read_mode_0inv_1mem == 3)) {         // インベントリリードモード
            g_clipboardText = g_clipboardText + "ﾘｰﾄﾞ数履歴\r\n";  
          } else if (g_read_mode_0inv_1mem == 2)  {           // マージンテストリードモード
            // Margin-test headers come from g_MarginTest_Text, with each space widened to four
            // tabs.
            g_clipboardText = g_clipboardText + g_MarginTest_Text.Replace(" ","\t\t\t\t") + "\r\n";
          }
        }
        int taglistID = get_taglistID(i);
        if (taglistID >= 0) {
          g_clipboardText = g_clipboardText
            + listView1.Items[i].SubItems[ 0].Text + "\t"   // No
            + listView1.Items[i].SubItems[ 1].Text + "\t"   // EPC
            + listView1.Items[i].SubItems[ 2].Text + "\t"   // リード数
            + listView1.Items[i].SubItems[ 4].Text + "\t"   // RSSI
            + listView1.Items[i].SubItems[ 6].Text + "\t"   // ANTENNA_ID
            + listView1.Items[i].SubItems[ 7].Text + "\t" ; // CHANNEL_INDEX
          
          // Expands the per-tag history string into one cell per character. Spaces are dropped,
          // '.' becomes 0, digits stay as they are and A to G become 10 to 16. Example: "..3A"
          // gives "0\t0\t3\t10\t".
          string ArrayText = "";
          string ArrayA = taglist[taglistID].ArrayText.Replace(" ","");
          // A history longer than ARRAY_SIZE after removing spaces leaves the history cells empty,
          // so only the line break is appended. A character outside the switch still adds an empty
          // cell and its tab.
          if (ArrayA.Length <= ARRAY_SIZE) {
            for (int Array_i = 0; Array_i < ArrayA.Length;Array_i++) {
              string Array_1b = ArrayA.Substring(Array_i,1);
              string Array_string = "";
              switch (Array_1b) {
                case "." :
                  Array_string = "0";
                  break;
                case "1" :
                  Array_string = "1";
                  break;
                case "2" :
                  Array_string = "2";
                  break;
                case "3" :
                  Array_string = "3";
                  break;
                case "4" :
                  Array_string = "4";
                  break;
                case "5" :
                  Array_string = "5";
                  break;
                case "6" :
                  Array_string = "6";
                  break;
                case "7" :
                  Array_string = "7";
                  break;
                case "8" :
                  Array_string = "8";
                  break;
                case "9" :
                  Array_string = "9";
                  break;
                case "A" :
                  Array_string = "10";
                  break;
                case "B" :
                  Array_string = "11";
                  break;
                case "C" :
                  Array_string = "12";
                  break;
                case "D" :
                  Array_string = "13";
                  break;
                case "E" :
                  Array_string = "14";
                  break;
                case "F" :
                  Array_string = "15";
                  break;
                case "G" :
                  Array_string = "16";
                  break;
              }
              ArrayText = ArrayText + Array_string + "\t";
            }
          }
          g_clipboardText = g_clipboardText + ArrayText + "\r\n";
        }
      }
    }

    // listViewのIDから taglistのIDを求める
    private int get_taglistID(int listView1ID) {
      // Linear search, returning the first taglist entry whose listViewID equals the row index, or
      // -1 when none does.
      for (int i = 0; i < g_taglist_Count; i++) {
        if (taglist[i].listViewID == listView1ID) return i;
      }
      return -1;       //見つからない場合
    }

    // スレッド用
    private void all_epc_copy_Click()
    {
      // STA thread body for the copy-all action, using the text that
      // contextMenu2_all_epc_copy_Click assembled beforehand.
      System.Windows.Forms.Clipboard.SetText(g_clipboardText);
      MessageBox_Show_And_Log("タグリストに表示されている全てのタグの情報をタブ区切り形式でクリップボードにコピーしました。\r\n" +
                               "メモ帳やエクセルなどのアプリケーションで貼り付けをして利用してください。"); 
    }

    private void contextMenu3_epc_change_Click(object sender, System.EventArgs e) {
      string selected_epc = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
      // The byte length counts hex characters with hyphens removed. Example: "3000-1234-ABCD" has
      // 12 characters, giving 6 bytes.
      int epclen = selected_epc.Replace("-","").Length / 2;
      // ReadPanel takes EpcPanel's size and place so that it covers that panel while the read is
      // pending. Start, stop, settings, GPIO and trigger stay disabled until a close handler
      // re-enables them.
      ReadPanel.Size = EpcPanel.Size;
      ReadPanel.Location = EpcPanel.Location;
      ReadPanel.Visible = true;
      g_ReadPanel_Visible_flg = true;
      ReadPanel_ContinueButton.Visible = false;
      g_ReadPanel_Continue_flg = false;
      cmb_GPIO.Enabled = false;
      cmb_Trigger.Enabled = false;
      startButton.Enabled = false;
      stopButton.Enabled = false;
      SetPanel.Enabled = false;
      EpcPanel_lblTitle.Text = "EPC書換  －  対象EPC：" + selected_epc + "\n(EPC長：" + epclen + "バイト)";
      ReadPanel_lblTitle.Text = selected_epc + " メモリ読取中...";
      ReadPanel_lblResut.Text = "";
      ReadPanel.BringToFront();      ReadPanel.Refresh();
      g_contextMenu3_read_EPC = selected_epc;
      // No read happens here: the EPC and the flag are handed off for the tag read to pick up.
      g_contextMenu3_read_flg = true;
    }

    private void contextMenu4_usermemory_change_Click(object sender, System.EventArgs e) {
      // Invoke runs usermemory_read on the form's UI thread, since it touches many controls.
      this.Invoke( (MethodInvoker)(() =>{
        usermemory_read();
      }));
    }

    private void usermemory_read() {
      // Resets UserPanel to the read step. The OK button is labeled for reading, the hex and text
      // boxes are emptied, and the panel is disabled under ReadPanel until the read is handled.
      string selected_epc = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
      UserPanel_lblTitle.Text = "ﾕｰｻﾞﾒﾓﾘ書換  －  対象EPC：" + selected_epc;
      ReadPanel_lblTitle.Text =  selected_epc + " メモリ読取中...";
      ReadPanel_lblResut.Text = "";
      Log_WriteLine(UserPanel_lblTitle.Text);
      UserPanel_cmbBytes.Items.Clear();
      UserPanel_BoxHex.Text = "";
      UserPanel_BoxStr.Text = "";
      UserPanel_RadioHex.Checked = true;
      UserPanel_OkButton.Text = "ﾕｰｻﾞﾒﾓﾘ読込";
      UserPanel.Enabled = false;
      ReadPanel.Size = UserPanel.Size;
      ReadPanel.Location = UserPanel.Location;
      ReadPanel.Visible = true;
      g_ReadPanel_Visible_flg = true;
      ReadPanel_ContinueButton.Visible = false;
      g_ReadPanel_Continue_flg = false;
      ReadPanel.BringToFront();      ReadPanel.Refresh();
      cmb_GPIO.Enabled = false;
      cmb_Trigger.Enabled = false;
      startButton.Enabled = false;
      stopButton.Enabled = false;
      SetPanel.Enabled = false;
      // Fills the size combo with 4, 8, 16, 32 and 64 bytes and selects the entry equal to
      // g_usr_bytes. If g_usr_bytes is none of these, this loop selects nothing.
      int usr_bytes_i = 0x4;
      for (int i=0; i < 5; i++) {
        UserPanel_cmbBytes.Items.Add(usr_bytes_i);
        if (usr_bytes_i == g_usr_bytes) UserPanel_cmbBytes.SelectedIndex = i;
        usr_bytes_i *= 2;
      }

      // UserPanel_OkButton_Click 参照
      // タグからユーザ情報を読み込み
      g_contextMenu4_read_EPC = selected_epc;
      // The read itself is left to whatever handles this flag, with g_contextMenu4_read_EPC naming
      // the target tag.
      g_contextMenu4_read_flg = true;
    }

    /// <summary>
    /// Builds exactly g_usr_bytes*2 hex characters from either the hex box or the text box, then
    /// shows ReadPanel and queues the write through g_contextMenu4_write_DATA and its flag.
    /// </summary>
    private void usermemory_write(){
      Log_WriteLine("usermemory_write() ユーザメモリ書換 start");
      string selected_epc = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;

      // バイト数に合わせて文字数を調整する
      string writeDATA = "";
      if (UserPanel_RadioHex.Checked) {
        writeDATA = UserPanel_BoxHex.Text;
        // Requires exactly two uppercase hex digits per byte, with nothing else in the box.
        // Example: g_usr_bytes 4 builds ^[0-9A-F]{8}$, so "0A1B2C3D" passes and "0a1b2c3d" fails.
        if (!Regex.IsMatch(writeDATA, "^[0-9A-F]{" + (g_usr_bytes * 2) + "}$", RegexOptions.ECMAScript)) {
          MessageBox_Show_And_Log("入力に誤りがあります。");
          return;
        }
        Log_WriteLine("usermemory_write(16進数) ユーザメモリ書換() writeDATA=" + writeDATA);
      } else {
        // The ASCII encoder turns any non-ASCII character into '?' (63). Bytes past g_usr_bytes
        // are dropped, and missing bytes are padded with "00". Hex from Convert.ToString is
        // lowercase; example: "az" with 4 bytes gives "617a0000".
        byte[] bArr = System.Text.Encoding.ASCII.GetBytes(UserPanel_BoxStr.Text);
        for (int i=0;i<(g_usr_bytes);i++) {
          if (i < bArr.Length) {
            if (bArr[i] == 63) { // ?
              // For a '?' the same byte position in the hex box decides the output. A
              // non-printable byte there (0x1F or below, or 0x7F or above) is kept as it is, so
              // bytes that the text view cannot show survive the edit; otherwise 3f is written.
              int convInt = System.Convert.ToInt32(UserPanel_BoxHex.Text.Substring(i*2,2),16);
              if ( (convInt <= 0x1F) || (convInt >= 0x7F) ) {  // 非表示文字 0x1F以下 または 0x7F以上
                writeDATA = writeDATA + UserPanel_BoxHex.Text.Substring(i*2,2);
              } else {
                writeDATA = writeDATA + System.Convert.ToString(bArr[i], 16);
              }
            } else if (bArr[i] <= 0xF) {
              // Pads single-digit values, so tab (9) becomes "09" and every byte stays two
              // characters.
              writeDATA = writeDATA + "0" + System.Convert.ToString(bArr[i], 16);
            } else {
              writeDATA = writeDATA + System.Convert.ToString(bArr[i], 16);
            }
          } else {
            writeDATA = writeDATA + "00";
          }
        }
        Log_WriteLine("usermemory_write(文字列) ユーザメモリ書換() writeDATA=" + writeDATA);
      }

      // タグの対応するユーザメモリ情報を更新
      UserPanel.Enabled = false;
      // Unlike the read step, the write step shows ReadPanel_ContinueButton enabled and leaves
      // ReadPanel's size as it was.
      ReadPanel.Location = UserPanel.Location;
      ReadPanel.Visible = true;
      g_ReadPanel_Visible_flg = true;
      ReadPanel_ContinueButton.Enabled = true;
      ReadPanel_ContinueButton.Visible = true;
      g_ReadPanel_Continue_flg = false;
      ReadPanel_lblTitle.Text =  g_contextMenu4_read_EPC + " メモリ書込中...";
      ReadPanel_lblResut.Text = "";
      ReadPanel.BringToFront();      ReadPanel.Refresh();

      // UserPanel_OkButton_Click 参照
      // タグにユーザ情報を書き込む
      g_contextMenu4_write_DATA = writeDATA;
      // The label uses g_contextMenu4_read_EPC from the read step, not selected_epc. The write
      // itself is done wherever g_contextMenu4_write_flg is handled.
      g_contextMenu4_write_flg = true;
    }

    private void contextMenu5_pass_change_Click(object sender, System.EventArgs e) {
      // Marshals pass_read onto the UI thread, like the user memory entry.
      this.Invoke( (MethodInvoker)(() =>{
        pass_read();
      }));
    }

    // contextMenu5_pass_change_Click がこの関数を起動します。
    private void pass_read() {
      // Puts PassPanel in its read step. Both password boxes are cleared and the OK button gets
      // the read label that PassPanel_OkButton_Click tests for.
      string selected_epc = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
      PassPanel_lblTitle.Text = "パスワード書換  －  対象EPC：" + selected_epc;
      ReadPanel_lblTitle.Text =  selected_epc + " メモリ読取中...";
      ReadPanel_lblResut.Text = "";
      Log_WriteLine(PassPanel_lblTitle.Text);
      PassPanel_textAccess.Text = "";
      PassPanel_textKill.Text = "";
      PassPanel_OkButton.Text = "パスワード読込";
      PassPanel.Enabled = false;
      ReadPanel.Size = PassPanel.Size;     // ReadPanel="設定中"パネル
      ReadPanel.Location = PassPanel.Location;
      ReadPanel.Visible = true;      g_ReadPanel_Visible_flg = true;
      ReadPanel_ContinueButton.Visible = false;      g_ReadPanel_Continue_flg = false;
      ReadPanel.BringToFront();      ReadPanel.Refresh();
      cmb_GPIO.Enabled = false;
      cmb_Trigger.Enabled = false;
      startButton.Enabled = false;
      stopButton.Enabled = false;
      SetPanel.Enabled = false;
      PassPanel.Refresh();

      // PassPanel_OkButton_Click 参照
      g_contextMenu5_read_EPC = selected_epc;
      // The read is handed off through g_contextMenu5_read_EPC and this flag.
      g_contextMenu5_read_flg = true;
    }

    private void PassPanel_CloseButton_Click(object sender, EventArgs e){
      // Restores the controls that pass_read and the other panels disabled, GPIO and trigger
      // included.
      PassPanel.Visible = false;
      startButton.Enabled = true;
      stopButton.Enabled = true;
      SetPanel.Enabled = true;
      cmb_GPIO.Enabled = true;
      cmb_Trigger.Enabled = true;
    }

    private void OthersPanel_CloseButton_Click(object sender, EventArgs e){
      // Re-enables start, stop and settings only. cmb_GPIO and cmb_Trigger are left as they are.
      OthersPanel.Visible = false;
      startButton.Enabled = true;
      stopButton.Enabled = true;
      SetPanel.Enabled = true;
    }

    private void DirPanel_CloseButton_Click(object sender, EventArgs e){
      DirPanel.Visible = false;
    }

    private void CsvPanel_CloseButton_Click(object sender, EventArgs e){
      CsvPanel.Visible = false;
    }

    private void PassPanel_OkButton_Click(object sender, EventArgs e){
      // The button text selects the step. The read label set by pass_read triggers another read,
      // and any other text goes to pass_write.
      if (PassPanel_OkButton.Text.Equals("パスワード読込")) {
        pass_read();
      } else {
        pass_write();
      }
    }

    // パスワード書換をログから検索するボタン
    private void PassPanel_LogButton_Click(object sender, EventArgs e){
      // Reads access.log from the working directory as Shift_JIS text.
      string logText = System.IO.File.ReadAllText(@"access.log",System.Text.Encoding.GetEncoding("shift_jis"));
      string epcStr = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
      // Splitting on '\n' leaves any '\r' on each line, so matched lines keep CRLF endings. A line
      // matches when the EPC text appears anywhere in it.
      string[] sArr = logText.Split('\n');
      string ret = "";
      int cnt = 0;
      for (int i = 0; i < sArr.Length; i++) {
        if (sArr[i].IndexOf(epcStr) >= 0) {
          ret = ret + sArr[i] + "\n";
          cnt++;
        }
      }
      ret = epcStr + "の書換ログ（" +cnt+ "行）：\r\n" + ret;
      // The matches go to a fixed file next to access.log, headed by the EPC and the match count,
      // and Notepad opens it.
      System.IO.File.WriteAllText(@"access.log.searched_result",ret,System.Text.Encoding.GetEncoding("shift_jis"));
      // notepadで表示
      System.Diagnostics.Process.Start("notepad.exe","access.log.searched_result");
    }

    // LockPanel_OkButton の「●検証」ボタン
    // ロックがかかっているかを検証する
    private void LockPanel_VerifyButton_Click(object sender, EventArgs e){
      // 検証後に正しいアクセスパスワードに戻すため保存
      UInt32 g_access_password_original = g_access_password;
      // Enlarges the panel to show the picture box while verifying. The end of the handler shrinks
      // it back whether or not the user confirmed.
      LockPanel.Size = new Size(546,483);
      LockPanel_pictureBox.Size = new Size(546,483);
      LockPanel_pictureBox.Visible = true;
      // outputには検証結果を入れる
      string output = "";
      string epc = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
      // Combo indices 0 and 1 both map to bank 0, and index n above 0 maps to n-1. Example: index
      // 3 gives bank 2. The dialog shows display_LockName of the raw index.
      int cbMbIndex = LockPanel_cmbMB.SelectedIndex;
      //コンボボックスの要素を分かりやすい値 UserMemory 0 の受け付けは無し
      int mbIndex = (cbMbIndex == 0) ? 0 : cbMbIndex -1; 
      DialogResult dialogResult = MessageBox.Show(
        "タグに適切にロックが設定されているかどうかを検証します。\r\n" + 
        "対象EPC："+ epc + "\r\n" + 
        "メモリ種別："+ display_LockName(cbMbIndex) + "\r\n" +
        "検証方法：画面に表示されているアクティビティ図を参照してください。" 
        ,"確認", MessageBoxButtons.YesNo , MessageBoxIcon.Warning , MessageBoxDefaultButton.Button2);
      // Button2 makes No the default. Only Yes runs the checks, and a suppress setting of 2 or
      // more is lowered to 1 and not restored afterwards.
      if (dialogResult == DialogResult.Yes){
        // 保証書下書込を防止
        if (SetPanel_cmbSuppress.SelectedIndex >= 2) SetPanel_cmbSuppress.SelectedIndex = 1;

        string rbuff = "";
        // ロックアンロックを試す（強制的にパスワード0でアクセス。元がパスワード0だったら成功だ。）
        bool memRead = memory_read(mbIndex,1,1,ref rbuff, epc);
        // The read uses the current g_access_password. Only the write-back that follows is
        // attempted with the password forced to 0.
        if (memRead) {
          // タグに設定されているオリジナルのユーザメモリを読み込んだ。
          g_access_password = 0;
          // 元の読み出した値でタグに書き込んでみる
          string wbuff = "";
          // Writing the value just read leaves the memory unchanged. Success with password 0 means
          // this bank is not write-protected by a nonzero password (result ②).
          bool memWrite = memory_write(mbIndex,1, rbuff,ref wbuff, epc);
          if (memWrite) {
            output = "②：ロックが設定されていないか、またはロックが設定されていてもアクセスパスワードが0のままです。\r\n書込成功";
          } else {
            // ロックあっけどアクセスパスワードが0以外ならエラーになる。
            g_access_password = g_access_password_original; // テキストボックスの中のアクセスパスワードに戻す

            // タグからアクセスパスワードを読み取れた場合はその値を使う
            string rbuff2 = "";
            // Bank 0 is read again with arguments 2 and 2, and the result is parsed as a hex
            // UInt32. When that read succeeds, this tag value replaces the textbox password for
            // the next attempt.
            bool memRead2 = memory_read(0,2,2,ref rbuff2, epc);
            if (memRead2) {
              g_access_password = UInt32.Parse(rbuff2,System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            // A zero password cannot prove the lock, so a zero value, whether read from the tag or
            // taken from the textbox, stops with result ③.
            if (memRead2 && g_access_password == 0) {
              output = "③：読取ったアクセスパスワードが0のため検証を中止します。";
            } else if (g_access_password == 0) {
              output = "③：テキストボックスに入力されている照合用アクセスパスワードが0のため検証を中止します。";
            } else {
              // オリジナルのユーザメモリの値での書込を試す
              string wbuffo = "";
              // The original data is written back with the nonzero password. Success means the
              // lock needs that password; failure is reported as ④ with the write's message.
              bool memWriteOriginal = memory_write(mbIndex,1, rbuff, ref wbuffo , epc);
              if (memWriteOriginal) {
                output =  "適切にロックが設定されています（ロックが設定されていて、かつアクセスパスワードが0以外に設定されています）";
              } else {
                output =  "④：書込失敗（"+wbuffo+"）";
              }
            }
          } // ②memWrite
        } else { // 最初に読込中、エラーが出た
          output =  "①：読取失敗（"+rbuff+"）";
        } // ①memRead

        MessageBox_Show_And_Log("ロック状態の検証結果："+output);
      }

      //ロックアンロックを試して書き込み出来た場合元に戻しておく
      g_access_password = g_access_password_original; // テキストボックスの中のアクセスパスワードに戻す
      // Runs on both Yes and No. The password assignment above it restores the password that was
      // saved at entry.
      LockPanel.Size = new Size(570,200);
      LockPanel_pictureBox.Size = new Size(5,5);
      LockPanel_pictureBox.Visible = false;
    }

    private void pass_write() {
      Log_WriteLine("pass_write() パスワード書換 start");
      string selected_epc = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;

      // Both passwords must be exactly 8 uppercase hex digits, which is 32 bits each. The first
      // failing check returns before any panel changes.
      if (!Regex.IsMatch(PassPanel_textAccess.Text, "^[0-9A-F]{8}$", RegexOptions.ECMAScript)) {
        MessageBox_Show_And_Log("入力に誤りがあります。");
        return;
      }

      if (!Regex.IsMatch(PassPanel_textKill.Text, "^[0-9A-F]{8}$", RegexOptions.ECMAScript)) {
        MessageBox_Show_And_Log("入力に誤りがあります。");
        return;
      }

      // タグ情報を更新する
      PassPanel.Enabled = false;
      // The write step shows ReadPanel_ContinueButton and keeps ReadPanel's size from the read
      // step.
      ReadPanel.Location = PassPanel.Location;
      ReadPanel.Visible = true;
      g_ReadPanel_Visible_flg = true;
      ReadPanel_ContinueButton.Enabled = true;
      ReadPanel_ContinueButton.Visible = true;
      g_ReadPanel_Continue_flg = false;
      ReadPanel_lblTitle.Text =  g_contextMenu5_read_EPC + " メモリ書込中...";
      ReadPanel_lblResut.Text = "";
      ReadPanel.BringToFront();      ReadPanel.Refresh();

      // PassPanel_OkButton_Click 参照
      g_contextMenu5_write_DATA = PassPanel_textKill.Text + PassPanel_textAccess.Text;
      // The data is 16 hex characters, kill password first and then access password; example: kill
      // 11112222 and access 33334444 give 1111222233334444.
      g_contextMenu5_write_flg = true;
    }

    private void contextMenu6_lock_change_Click(object sender, System.EventArgs e) {
      this.Invoke( (MethodInvoker)(() =>{
        // Only shows LockPanel titled with the target EPC and disables start, stop and settings.
        // The change itself waits for LockPanel_OkButton_Click.
        string selected_epc = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
        LockPanel_lblTitle.Text = "ロック状態書換  －  対象EPC：" + selected_epc;
        LockPanel.Visible = true;
        startButton.Enabled = false;      stopButton.Enabled = false;      SetPanel.Enabled = false;
        LockPanel.Refresh();
        LockPanel.Enabled = true;
      }));
    }

    private void contextMenu7_kill_change_Click(object sender, System.EventArgs e) {
      this.Invoke( (MethodInvoker)(() =>{
        // Shows KillPanel for the selected tag. The panel is disabled around its Refresh and
        // enabled again afterwards.
        string selected_epc = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
        KillPanel_lblTitle.Text = "キルの実行  －  対象EPC：" + selected_epc;
        KillPanel.Visible = true;
        KillPanel.Enabled = false;
        startButton.Enabled = false;        stopButton.Enabled = false;        SetPanel.Enabled = false;
        KillPanel.Refresh();
        KillPanel.Enabled = true;
      }));
    }

    // LockPanelの更新「●更新」ボタンを押した時
    private void LockPanel_OkButton_Click(object sender, EventArgs e){
      // Sends the raw combo indices, with no bank mapping. The verify handler, by contrast, maps
      // index n above 0 to n-1.
      string epcStr = listView1.Items[g_listView1_selected_item_ID].SubItems[1].Text;
      int cmbMB_No = LockPanel_cmbMB.SelectedIndex;
      int cmbAc_No = LockPanel_cmbAction.SelectedIndex;
      DialogResult dialogResult =
      MessageBox.Show("ロック状態の書換をしてよろしいでしょうか？\r\n対象EPC："+epcStr+"\r\nメモリ種別："+display_LockName(cmbMB_No)+"\r\nアクション："+display_LockAction(cmbAc_No),"確認"
                      , MessageBoxButtons.YesNo
                      , MessageBoxIcon.Warning
                      , MessageBoxDefaultButton.Button2);

      if (dialogResult == DialogResult.Yes){
        // 基礎書きの確認
        if (cmbAc_No >= 2) {
          // Action indices 2 and above are the permanent choices that the dialog text describes,
          // so they need a second Yes. Any other answer returns with nothing changed.
          dialogResult =
          MessageBox.Show("パーマロックまたはパーマアンロックに書換をすると、以降このメモリ種別のロック状態の書換はできなくなります。本当によろしいでしょうか？（最終確認）\r\n対象EPC："+epcStr+"\r\nメモリ種別："+display_LockName(cmbMB_No)+"\r\nアクション："+display_LockAction(cmbAc_No),"確認"
                      , MessageBoxButtons.YesNo
                      , MessageBoxIcon.Warning
                      , MessageBoxDefaultButton.Button2);
          if (dialogResult != DialogResult.Yes) {
            return;
          }
        }

        // タグ情報を更新する
        LockPanel.Enabled = false;
        // ReadPanel covers LockPanel with its Continue button shown while the request is pending.
        ReadPanel.Size = LockPanel.Size;     // ReadPanel="設定中"パネル
        ReadPanel.Location = LockPanel.Location;
        ReadPanel.Visible = true;      g_ReadPanel_Visible_flg = true;
        ReadPanel_ContinueButton.Enabled = true;
        ReadPanel_ContinueButton.Visible = true;
        g_ReadPanel_Continue_flg = false;
        ReadPanel_lblTitle.Text = epcStr+ " メモリ書込中...";
        ReadPanel_lblResut.Text = "";
        ReadPanel.BringToFront();    ReadPanel.Refresh();

        g_contextMenu6_read_EPC = epcStr;
        g_contextMenu6_write_Name = cmbMB_No;
        g_contextMenu6_write_Action = cmbAc_No;
        // The EPC, bank index and action are stored before the flag is set, so the handler of
        // g_contextMenu6_write_flg sees a complete request.
        g_contextMenu6_write_flg = true;
      }
    }
  }
}
