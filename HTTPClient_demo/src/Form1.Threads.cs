/*
 * Runs the form's background work for a tag-reader demo and the settings handlers around it. A
 * list-refresh loop polls the shared g_readstatus flag: while reading it calls the read step, and
 * after a stop it refreshes the list three more times, re-enables the buttons and may restart
 * reading. Worker loops repeat one tag write, lock, kill or read command while the result panel is
 * shown, and count successes and failures. They report each pass to the UI thread through Invoke.
 * update_listview1_text folds per-tag counts into the list buffer and a read rate. The settings
 * handlers save each change to the ini file and, when reading is active, send it to the reader
 * again.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.Diagnostics;

using System.IO;			// File.AppendAllText()用
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Media;
using System.Reflection;



namespace Example
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Loops until g_update_thread_exit_flg is 1, doing one read step or sleep step per pass.
        /// after_readstop_loop_cnt sets how many refresh passes follow a stop. Any exception is
        /// logged and the loop carries on, so one failed pass does not end the thread.
        /// </summary>
        private void UpdateListViewThread()
        {
            // Starting at 4 keeps the post-stop block below, which needs a value of 3 or less,
            // inactive until a reading pass resets the counter to 0.
            int after_readstop_loop_cnt = 4;		// 4=つまり機能なし

            while (true)
            {
                try
                {
                    if (g_update_thread_exit_flg == 1)
                    {
                        Log_WriteLine("UpdateListViewThread() スレッド終了1");
                        break;
                    }

                    if (g_readstatus == 1)
                    {
                        // Resetting on every reading pass means that, once reading stops, exactly
                        // three refresh passes follow. The counter goes 0→1→2→3, and the next pass
                        // moves it to 4 and skips the block.
                        after_readstop_loop_cnt = 0;

                        UpdateListViewThread_sub_read();
                    }
                    else
                    {
                        UpdateListViewThread_sub_sleep();
                    }

                    // g_UpdateListView_loop_cnt advances during reading and for the passes just
                    // after a stop. update_listview1_text uses it as the index into the history
                    // ring and the 3-slot rate window, and to decide when to skip display updates.
                    if (after_readstop_loop_cnt <= 3)
                        g_UpdateListView_loop_cnt++;


                    // 停止ボタンによる停止要求
                    if (g_stopButton_stop_req_flg)
                    {
                        // 停止
                        stopInventory();

                        // Cleared only after stopInventory returns, so one button press leads to
                        // one stop call.
                        g_stopButton_stop_req_flg = false;		// クリア
                    }

                    // 停止中
                    if (g_readstatus == 0)
                    {
                        // The counter stops growing at 4, so it cannot overflow however long
                        // reading stays stopped.
                        if (after_readstop_loop_cnt <= 3)
                            after_readstop_loop_cnt++;

                        // 停止直後の数回はリストを更新する
                        if (after_readstop_loop_cnt <= 3)
                        {
                            Log_WriteLine("UpdateListViewThread()... after_readstop_loop_cnt=" + after_readstop_loop_cnt);
                            // Waits one loop cycle before fetching, which gives a slow reader time
                            // to deliver its last results before the list is built.
                            Thread.Sleep(g_ms_loop_cycle);      // 低速読取対応
                            string ret = getList();

                            update_listview1_text();


                            // 画面表示
                            string lblTotalSeconds_text;
                            lblTotalSeconds_text = "";
                            // Divides only when the elapsed seconds are positive, so a run under
                            // one second shows a rate of 0. The division is on integers, so 1250
                            // reads in 60 s shows 20.
                            if (g_total_sec_host > 0)
                            {
                                lblTotalSeconds_text += "( 経過秒数： " + g_total_sec_host + "秒 )" +
                                                    "　合計リード数：" + g_total_cnt +
                                                    "　合計リード数/秒：" + (g_total_cnt / g_total_sec_host);
                            }
                            else
                            {
                                lblTotalSeconds_text += "( 経過秒数： " + g_total_sec_host + "秒 )" +
                                                    "　合計リード数：" + g_total_cnt +
                                                    "　合計リード数/秒：0";
                            }

                            Log_WriteLine(lblTotalSeconds_text);

                            // Invoke blocks until the UI thread has set the label; the label can
                            // only be touched on the thread that owns the form.
                            this.Invoke(new MethodInvoker(delegate
                            {
                                this.lblTotalSeconds.Text = lblTotalSeconds_text;
                            }));

                            //ボタンの制御
                            if (after_readstop_loop_cnt == 3)
                            {
                                // Runs only on the third post-stop pass, so the buttons switch
                                // state after the final list refresh.
                                this.Invoke(new MethodInvoker(delegate
                                {
                                    change_sndButton_stopButton_status();
                                    // Restarts when a timer ended the run and the restart setting
                                    // is 1. It also restarts on a timer stop when g_max_port_num
                                    // is 2 and there is no time limit (g_max_read_sec 0).
                                    if ((g_stopped_by_timer_flg && g_stop_timer_restart == 1) ||
                                        (g_stopped_by_timer_flg && g_max_port_num == 2 && g_max_read_sec == 0))
                                    {
                                        Log_WriteLine("UpdateListViewThread() auto_restart !!!!!");
                                        startButton_Click_sub();
                                    }
                                }));
                            }
                        }
                        // A 100 ms pause on every stopped pass keeps the idle loop from spinning.
                        Thread.Sleep(100);
                    }
                }
                catch (Exception ex)
                {
                    // Both the message and the stack trace go to the log, because the loop
                    // otherwise hides the failure and keeps running.
                    Log_WriteLine("UpdateListViewThread: " + ex.Message);
                    Log_WriteLine("UpdateListViewThread: " + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Repeats the extra-data write until it succeeds, or keeps repeating when the continue
        /// option is on. It stops early when g_ReadPanel_Visible_flg turns false. Each attempt
        /// updates ReadPanel with the running counts. At the end it clears the run flag and
        /// re-enables EpcPanel.
        /// </summary>
        private void AccessExecThread_contextMenu3_write()
        {
            string text = "";
            bool write_ret = false;
            int cnt = 0;
            int error_cnt = 0;
            int success_cnt = 0;

            // g_ReadPanel_Visible_flg acts as the cancel switch: clearing it ends the loop before
            // the next attempt. If it is already false, no write is sent at all.
            while (g_ReadPanel_Visible_flg)
            {
                // The check sits at the top, so the first pass always writes. After a success the
                // loop ends only when the continue option is off; with it on, writes keep going
                // until the panel closes.
                if (write_ret)
                {
                    // 継続オプションオフならば終了
                    if (g_ReadPanel_Continue_flg == false)
                        break;
                }

                cnt++;

                // The data written is g_write_Epc_2nd_word followed by the new EPC. The target tag
                // is chosen by g_contextMenu3_read_EPC, and text receives the result message shown
                // on the panel.
                write_ret = memory_write(
                    1,
                    1,
                    g_write_Epc_2nd_word + g_contextMenu3_write_EPC,
                    ref text,
                    g_contextMenu3_read_EPC
                    );

                // A "NO_RESPONSE" failure counts as neither success nor error, yet cnt still
                // includes it. For example, 5 attempts with 1 success, 2 NO_RESPONSE and 2 other
                // failures show 成功回数1, 失敗回数2, 回数5.
                if(write_ret)
                    success_cnt++;
                else if(text != "NO_RESPONSE")
                    error_cnt++;

                try
                {
                    // Invoke waits for the UI thread, so the labels show this attempt before the
                    // next one starts.
                    this.Invoke(new MethodInvoker(delegate
                    {
                        ReadPanel_lblTitle.Text = "追加書込み： " + g_contextMenu3_write_EPC;

                        ReadPanel_lblCount.Text = "追加書込み回数：" + cnt + "";

                        ReadPanel_lblResut.Text = text;

                        ReadPanel_lblSuccessCount.Text = "成功回数：" + success_cnt + "　失敗回数：" + error_cnt;
                    }));
                }
                catch
                {
                    // If the form can no longer run the update, the method returns at once and
                    // skips the end-of-run steps below.
                    return;
                }

            }

            // Set only on a normal loop exit, which marks this write run as finished.
            g_contextMenu3_write_flg = false;

            this.Invoke(new MethodInvoker(delegate
            {
                Log_WriteLine("「追加書込み」動作終了");

                ReadPanel_lblTitle.Text = "「追加書込み」動作終了";
                EpcPanel.Enabled = true;
            }));
        }
        /// <summary>
        /// Same retry and count pattern as the extra-data write, here writing
        /// g_contextMenu4_write_DATA through memory_write with arguments 3 and 0. It ends by
        /// re-enabling UserPanel.
        /// </summary>
        private void AccessExecThread_contextMenu4_write()
        {
            string text = "";
            bool write_ret = false;
            int cnt = 0;
            int error_cnt = 0;
            int success_cnt = 0;

            while (g_ReadPanel_Visible_flg)
            {
                if (write_ret)
                {
                    // 継続オプションオフならば終了
                    if (g_ReadPanel_Continue_flg == false)
                        break;
                }

                cnt++;

                write_ret = memory_write(
                    3,
                    0,
                    g_contextMenu4_write_DATA,
                    ref text,
                    g_contextMenu4_read_EPC
                );

                if(write_ret)
                    success_cnt++;
                else if (text != "NO_RESPONSE")
                    error_cnt++;

                try
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        g_contextMenu4_buf = "";
                        // Shows the hex data in groups of four characters for display. For
                        // example, "12345678AB" has length 10, so num is 2 and the text becomes
                        // "1234 5678 ". Characters past the last full group of four are not shown.
                        int num = g_contextMenu4_write_DATA.Length / 4;
                        for (int j = 0; j < num; j++)
                        {
                            g_contextMenu4_buf = g_contextMenu4_buf + g_contextMenu4_write_DATA.Substring(j * 4, 4) + " ";
                        }

                        ReadPanel_lblTitle.Text = "ユーザメモリ書込み： " + g_contextMenu4_buf;

                        ReadPanel_lblCount.Text = "ユーザメモリ書込み回数：" + cnt + "";

                        ReadPanel_lblResut.Text = text;

                        ReadPanel_lblSuccessCount.Text = "成功回数：" + success_cnt + "　失敗回数：" + error_cnt;
                    }));
                }
                catch
                {
                    return;
                }

            }

            g_contextMenu4_write_flg = false;

            this.Invoke(new MethodInvoker(delegate
            {
                Log_WriteLine("「ユーザメモリ書込み」動作終了");

                ReadPanel_lblTitle.Text = "「ユーザメモリ書込み」動作終了";
                UserPanel.Enabled = true;
            }));
        }
        /// <summary>
        /// Same retry pattern, writing g_contextMenu5_write_DATA through memory_write with
        /// arguments 0 and 0. It ends by re-enabling PassPanel.
        /// </summary>
        private void AccessExecThread_contextMenu5_write()
        {
            string text = "";
            bool write_ret = false;
            int cnt = 0;
            int error_cnt = 0;
            int success_cnt = 0;

            while (g_ReadPanel_Visible_flg)
            {
                if (write_ret)
                {
                    // 継続オプション
                    if (g_ReadPanel_Continue_flg == false)
                        break;
                }

                cnt++;

                write_ret = memory_write(
                    0,
                    0,
                    g_contextMenu5_write_DATA,
                    ref text,
                    g_contextMenu5_read_EPC
                );

                if(write_ret)
                    success_cnt++;
                else if (text != "NO_RESPONSE")
                    error_cnt++;

                try
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        ReadPanel_lblTitle.Text = "タグ保護パスワード書込み： " + g_contextMenu5_write_DATA;

                        ReadPanel_lblCount.Text = "タグ保護パスワード書込み回数：" + cnt + "";

                        ReadPanel_lblResut.Text = text;

                        ReadPanel_lblSuccessCount.Text = "成功回数：" + success_cnt + "　失敗回数：" + error_cnt;
                    }));
                }
                catch
                {
                    return;
                }

            }

            g_contextMenu5_write_flg = false;

            this.Invoke(new MethodInvoker(delegate
            {
                Log_WriteLine("「タグ保護パスワード書込み」動作終了");

                ReadPanel_lblTitle.Text = "「タグ保護パスワード書込み」動作終了";
                PassPanel.Enabled = true;
            }));
        }
        /// <summary>
        /// Same retry pattern, but each attempt sends lock_write with the chosen name and action
        /// pair. It ends by re-enabling LockPanel.
        /// </summary>
        private void AccessExecThread_contextMenu6_write()
        {
            string text = "";
            bool write_ret = false;
            int cnt = 0;
            int error_cnt = 0;
            int success_cnt = 0;
            while (g_ReadPanel_Visible_flg)
            {
                if (write_ret)
                {
                    // 継続オプション
                    if (g_ReadPanel_Continue_flg == false)
                        break;
                }

                cnt++;

                write_ret = lock_write(g_contextMenu6_write_Name, g_contextMenu6_write_Action, ref text, g_contextMenu6_read_EPC);

                if(write_ret)
                    success_cnt++;
                else if (text != "NO_RESPONSE")
                    error_cnt++;

                try
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        ReadPanel_lblTitle.Text = "ロック： " + g_contextMenu6_write_Name + " -> " + g_contextMenu6_write_Action;

                        ReadPanel_lblCount.Text = "ロック回数：" + cnt + "";

                        ReadPanel_lblResut.Text = text;

                        ReadPanel_lblSuccessCount.Text = "成功回数：" + success_cnt + "　失敗回数：" + error_cnt;
                    }));
                }
                catch
                {
                    return;
                }

            }

            g_contextMenu6_write_flg = false;

            this.Invoke(new MethodInvoker(delegate
            {
                Log_WriteLine("「ロック」動作終了");

                ReadPanel_lblTitle.Text = "「ロック」動作終了";
                LockPanel.Enabled = true;
            }));
        }

        /// <summary>
        /// Same retry pattern, sending kill_exec to the tag picked by g_contextMenu7_read_EPC. It
        /// ends by re-enabling KillPanel.
        /// </summary>
        private void AccessExecThread_contextMenu7_write()
        {
            string text = "";
            bool write_ret = false;
            int cnt = 0;
            int error_cnt = 0;
            int success_cnt = 0;

            while (g_ReadPanel_Visible_flg)
            {
                if (write_ret)
                {
                    // 継続オプション
                    if (g_ReadPanel_Continue_flg == false)
                        break;
                }

                cnt++;

                write_ret = kill_exec(ref text, g_contextMenu7_read_EPC);

                if(write_ret)
                    success_cnt++;
                else if (text != "NO_RESPONSE")
                    error_cnt++;

                try
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        ReadPanel_lblTitle.Text = "Killコマンド送信： " + g_contextMenu7_read_EPC;

                        ReadPanel_lblCount.Text = "Killコマンド送信回数：" + cnt + "";

                        ReadPanel_lblResut.Text = text;

                        ReadPanel_lblSuccessCount.Text = "成功回数：" + success_cnt + "　失敗回数：" + error_cnt;
                    }));
                }
                catch
                {
                    return;
                }

            }

            g_contextMenu7_write_flg = false;

            this.Invoke(new MethodInvoker(delegate
            {
                Log_WriteLine("「Killコマンド送信」動作終了");

                ReadPanel_lblTitle.Text = "「Killコマンド送信」動作終了";
                KillPanel.Enabled = true;
            }));
        }

        /// <summary>
        /// Retries memory_read(1, 1, 7, …) until the first success, with no continue option. It
        /// then hides ReadPanel and, on the UI thread, splits the result into the six EPC boxes and
        /// returns to EpcPanel.
        /// </summary>
        private void AccessExecThread_contextMenu3_read()
        {
            string text = "";
            bool read_success = false;
            int cnt = 0;
            int error_cnt = 0;
            int success_cnt = 0;

            while (g_ReadPanel_Visible_flg)
            {
                // Unlike the write loops, a success always ends the loop; failures retry until the
                // panel closes.
                if (read_success)
                {
                    break;
                }
                cnt++;

                read_success = memory_read(
                    1,
                    1,
                    7,
                    ref text,
                    g_contextMenu3_read_EPC
                    );

                if(read_success)
                    success_cnt++;
                else if(text != "NO_RESPONSE")
                    error_cnt++;

                try
                {
                    this.Invoke(new MethodInvoker(delegate
                    {
                        ReadPanel_lblTitle.Text = "追加部読出し： " + g_contextMenu3_read_EPC;

                        ReadPanel_lblCount.Text = "追加部読出し回数：" + cnt + "";

                        ReadPanel_lblResut.Text = text;

                        ReadPanel_lblSuccessCount.Text = "成功回数：" + success_cnt + "　失敗回数：" + error_cnt;
                    }));
                }
                catch
                {
                    return;
                }


            }

            g_contextMenu3_read_flg = false;

            this.Invoke(new MethodInvoker(delegate
            {
                Log_WriteLine("「追加部読出し」動作終了");

                ReadPanel_lblTitle.Text = "「追加部読出し」動作終了";

                // 読出し終了でEPC書換パネルに戻る。読出したEPC(PCの次の6ワード)を入力欄に表示する
                ReadPanel.Visible = false;
                // Clearing the flag here keeps it in step with the panel just hidden.
                g_ReadPanel_Visible_flg = false;
                if (read_success)
                {
                    // Skips the first 4 hex characters and puts the next 24 into six boxes of 4.
                    // For example, "3000" followed by "AAAABBBBCCCCDDDDEEEEFFFF" fills the boxes
                    // AAAA through FFFF. Substring throws if a successful read returns fewer than
                    // 28 characters.
                    EpcPanel_Box1.Text = text.Substring(4, 4);
                    EpcPanel_Box2.Text = text.Substring(8, 4);
                    EpcPanel_Box3.Text = text.Substring(12, 4);
                    EpcPanel_Box4.Text = text.Substring(16, 4);
                    EpcPanel_Box5.Text = text.Substring(20, 4);
                    EpcPanel_Box6.Text = text.Substring(24, 4);
                }
                EpcPanel.Enabled = true;
                EpcPanel.Visible = true;
                EpcPanel.BringToFront();
            }));

        }

        /// <summary>
        /// Retries a read of user memory until the first success, then hands the result to
        /// UserPanel for editing.
        /// </summary>
        private void AccessExecThread_contextMenu4_read()
        {
            string text = "";
            bool read_success = false;
            int cnt = 0;
            int error_cnt = 0;
            int success_cnt = 0;

            while (g_ReadPanel_Visible_flg)
            {
                if (read_success)
                {
                    break;
                }
                cnt++;

                // The third argument is g_usr_bytes / 2 in integer division, so 64 bytes requests
                // 32, and an odd byte count rounds down.
                read_success = memory_read(
                    3,
                    0,
                    g_usr_bytes / 2,
                    ref text,
                    g_contextMenu4_read_EPC
                    );

                if(read_success)
                    success_cnt++;
                else if(text != "NO_RESPONSE")
                    error_cnt++;

                try
                {
                    
                    this.Invoke(new MethodInvoker(delegate
                    {
                        ReadPanel_lblTitle.Text = "ユーザメモリ読出し： " + g_contextMenu4_read_EPC;

                        ReadPanel_lblCount.Text = "メモリ読出し回数：" + cnt + "";

                        ReadPanel_lblResut.Text = text;

                        ReadPanel_lblSuccessCount.Text = "成功回数：" + success_cnt + "　失敗回数：" + error_cnt;
                    }));
                }
                catch
                {
                    return;
                }
            }

            g_contextMenu4_read_flg = false;

            this.Invoke(new MethodInvoker(delegate
            {
                Log_WriteLine("「ユーザメモリ読出し」動作終了");

                ReadPanel_lblTitle.Text = "「ユーザメモリ読出し」動作終了";

                // 読出し終了でユーザメモリ書換パネルに戻る。読出せたら表示し、OKボタンを書込にする (UserPanel_OkButton_Click 参照)
                ReadPanel.Visible = false;
                g_ReadPanel_Visible_flg = false;
                if (read_success)
                {
                    // The hex result is shown as is and also turned to text by
                    // convertHexString2String. Relabelling the OK button makes the next press
                    // write instead of read.
                    UserPanel_BoxHex.Text = text;
                    UserPanel_BoxStr.Text = convertHexString2String(text);
                    UserPanel_OkButton.Text = "ﾕｰｻﾞﾒﾓﾘ書換";
                }
                UserPanel.Enabled = true;
                UserPanel.Visible = true;
                UserPanel.BringToFront();
            }));

        }
        /// <summary>
        /// Retries memory_read(0, 0, 4, …) until the first success, then splits the result into the
        /// two password fields on PassPanel.
        /// </summary>
        private void AccessExecThread_contextMenu5_read()
        {
            string text = "";
            bool read_success = false;
            int cnt = 0;
            int error_cnt = 0;
            int success_cnt = 0;

            while (g_ReadPanel_Visible_flg)
            {
                if (read_success)
                {
                    break;
                }
                cnt++;

                read_success = memory_read(
                    0,
                    0,
                    4,
                    ref text,
                    g_contextMenu5_read_EPC
                    );

                if(read_success)
                    success_cnt++;
                else if(text != "NO_RESPONSE")
                    error_cnt++;

                try
                {
                    
                    this.Invoke(new MethodInvoker(delegate
                    {
                        ReadPanel_lblTitle.Text = "タグ保護パスワード読出し： " + g_contextMenu5_read_EPC;

                        ReadPanel_lblCount.Text = "タグ保護パスワード読出し回数：" + cnt + "";

                        ReadPanel_lblResut.Text = text;

                        ReadPanel_lblSuccessCount.Text = "成功回数：" + success_cnt + "　失敗回数：" + error_cnt;
                    }));
                }
                catch
                {
                    return;
                }
            }

            g_contextMenu5_read_flg = false;

            this.Invoke(new MethodInvoker(delegate
            {
                Log_WriteLine("「タグ保護パスワード読出し」動作終了");

                ReadPanel_lblTitle.Text = "「タグ保護パスワード読出し」動作終了";

                // 読出し終了でパスワード書換パネルに戻る。読出せたら表示し、OKボタンを書込にする (PassPanel_OkButton_Click 参照)
                ReadPanel.Visible = false;
                g_ReadPanel_Visible_flg = false;
                if (read_success)
                {
                    // The first 8 characters go to the kill field and the next 8 to the access
                    // field, so a successful result needs at least 16 characters.
                    PassPanel_textKill.Text = text.Substring(0, 8);
                    PassPanel_textAccess.Text = text.Substring(8, 8);
                    PassPanel_OkButton.Text = "パスワード書換";
                }
                PassPanel.Enabled = true;
                PassPanel.Visible = true;
                PassPanel.BringToFront();
            }));

        }

        /// <summary>
        /// Stores the end time and the whole elapsed seconds since g_start_datetime. The cast
        /// truncates, so 59.9 s becomes 59.
        /// </summary>
        void update_TotalSeconds()
        {
            g_end_datetime = DateTime.Now;
            TimeSpan ts = g_end_datetime - g_start_datetime;

            g_total_sec_host = (int)ts.TotalSeconds;  // 経過秒数 = 終了時刻−開始時刻
        }
        /// <summary>
        /// Plays the demo sound at most once per flag set by update_listview1_text, and only while
        /// reading. The first call records a start tick, and nothing plays until 1500 ms have
        /// passed since then.
        /// </summary>
        void sound_play_if_read()
        {
            // A value of 0 means no tick is recorded yet, so only the first call sets it.
            if (g_in_out_playing_TickCount == 0)
                g_in_out_playing_TickCount = GetTickCount();            // 起動後のリード時間測定用
            if (g_readstatus == 1)
            {
                // Play()という音を出す。めちゃくちゃ重い！ 捕捉する度に行うと他の処理がブロックぎみ
                if (g_demo_wav_play_flg >= 1)
                {
                    Log_WriteLine("sound_play_if_read() Play()");

                    if (g_demo_wav != null)
                    {
                        // 最初の1.5秒は鳴らさない
                        if(CalcTickSpan(GetTickCount(), g_in_out_playing_TickCount) >= 1500)
                        {
                            g_demo_wav.Play();		// ★ これが重い
                        }
                    }

                    // Cleared even when playback was skipped, so a skipped sound is not played
                    // later; the next tag read sets the flag again.
                    g_demo_wav_play_flg = 0;
                }
            }
        }

        /// <summary>
        /// Every 75 ms while reading, queues update_listview1_BackColor on the UI thread.
        /// BeginInvoke does not wait, so this loop is never held up by the UI. It exits on the same
        /// flag as the list thread.
        /// </summary>
        private void UpdateBackColorThread()
        {
            while (true)
            {
                if (g_update_thread_exit_flg == 1)
                {
                    Log_WriteLine("UpdateBackColorThread() スレッド終了");
                    break;
                }

                if (g_readstatus == 1)
                {
                    this.BeginInvoke(new MethodInvoker(delegate {
                        update_listview1_BackColor();
                 }));
                }
                Thread.Sleep(75);
            }
        }

        ////////////////////////////////////////////////////////////////
        // <summary>
        // タグリストを集計し、ListViewのバッファと表示を更新します。
        // </summary>
        private void update_listview1_text()
        {
            // For each tag, it updates the seen count and history text, copies the tag into the
            // list buffer under lock, and clears its per-period count. It then computes a rate
            // averaged over three periods and posts the display update, skipping some passes when
            // the list is long.
            int ActiveCnt = 0;  //リードされたタグ数
            int Total_taglist_Cnt = 0;
            int cnt_per_sec = 0;
            string lblTotalSeconds_text_x = "";

            Log_WriteLine("update_listview1_text() BEGIN taglist.Count=" + g_taglist_Count);

            // Rebuilt from every tag's MaxCnt on each call rather than added to.
            g_total_cnt = 0;

            for (int i = 0; i < g_taglist_Count; i++)
            {
                // A Cnt above 0 means the tag was read since the last pass.
                if (taglist[i].Cnt > 0)
                {
                    // Seen counts consecutive passes with reads and stops at 255; a pass with no
                    // reads resets it to 0.
                    if (taglist[i].Seen < 255)
                        taglist[i].Seen += 1;
                    taglist[i].UnSeen = 0;
                }
                else
                {
                    taglist[i].Seen = 0;
                }

                // 直近のリード回数履歴を文字列化
                if (g_readstatus == 1 && (g_read_mode_0inv_1mem == 0 || g_read_mode_0inv_1mem == 3))
                {
                    // Stores this pass's count in a ring of ARRAY_SIZE slots, then renders the
                    // newest ARRAY_SIZE slots oldest first. Zero, or a slot before the first pass
                    // (j < 0), shows '.', counts above 15 show 'G', and others show one hex digit.
                    // For example, counts 0, 3, 20, 12 render as ".3GC".
                    taglist[i].Array[g_UpdateListView_loop_cnt % ARRAY_SIZE] = taglist[i].Cnt;
                    StringBuilder sb = new StringBuilder();
                    for (int j = g_UpdateListView_loop_cnt - ARRAY_SIZE + 1; j <= g_UpdateListView_loop_cnt; j++)
                    {
                        if (j < 0 || taglist[i].Array[j % ARRAY_SIZE] == 0)
                            sb.Append(".");
                        else if (taglist[i].Array[j % ARRAY_SIZE] > 15)
                            sb.Append("G");
                        else
                            sb.Append(string.Format("{0:X1}", taglist[i].Array[j % ARRAY_SIZE]));
                    }
                    taglist[i].ArrayText = sb.ToString();
                    Log_WriteLine("update_listview1_text() Array=" + taglist[i].ArrayText);
                }

                // 先頭からのリード回数履歴を4件区切りで文字列化
                if (g_readstatus == 1 && g_read_mode_0inv_1mem == 2 && g_UpdateListView_loop_cnt < ARRAY_SIZE)
                {
                    // In mode 2 only the first ARRAY_SIZE passes are recorded, from the start,
                    // with a space every four characters. For example, at loop count 5 with counts
                    // 1, 0, 2, 0, 16, 4 the text is "1.2. G4".
                    taglist[i].Array[g_UpdateListView_loop_cnt % ARRAY_SIZE] = taglist[i].Cnt;
                    StringBuilder sb = new StringBuilder();
                    for (int j = 0; j <= g_UpdateListView_loop_cnt; j++)
                    {
                        if (j % 4 == 0 && j != 0)
                            sb.Append(" ");
                        if (taglist[i].Array[j % ARRAY_SIZE] == 0)
                            sb.Append(".");
                        else if (taglist[i].Array[j % ARRAY_SIZE] > 15)
                            sb.Append("G");
                        else
                            sb.Append(string.Format("{0:X1}", taglist[i].Array[j % ARRAY_SIZE]));
                    }
                    taglist[i].ArrayText = sb.ToString();
                    Log_WriteLine("update_listview1_text() loop_cnt=" + g_UpdateListView_loop_cnt + " Array=" + taglist[i].ArrayText);
                }

                // Shares g_copy_taglist_lockObject with the UI-side copy below, so a tag entry is
                // never copied out while it is being written into the buffer.
                lock (g_copy_taglist_lockObject) copy_taglist2listView1_buf(i);

                g_total_cnt += taglist[i].MaxCnt;
                // Total_taglist_Cnt sums only this period's reads, for the rate. g_total_cnt sums
                // each tag's MaxCnt for the running total.
                Total_taglist_Cnt += taglist[i].Cnt;

                if (taglist[i].Cnt >= 1)
                {
                    ActiveCnt++;
                    // Any tag read in this period sets the flag that sound_play_if_read consumes.
                    g_demo_wav_play_flg = 1;
                }
                // Reset after use, so the next pass counts only new reads.
                taglist[i].Cnt = 0;
            }

            // A 3-slot window keyed by loop count modulo 3 holds each period's reads and length in
            // ms. The rate is the total reads × 1000 / the total ms. For example, 30, 45 and 15
            // reads over 500 ms each give 90 × 1000 / 1500 = 60 per second.
            g_cnt_per_sec_subCnt[g_UpdateListView_loop_cnt % 3] = Total_taglist_Cnt;
            g_cnt_per_sec_subSpan[g_UpdateListView_loop_cnt % 3] = g_ms_loop_cycle;

            Log_WriteLine("update_listview1_text() Total_taglist_Cnt=" + Total_taglist_Cnt + " timespan=" + g_ms_loop_cycle);
            // Guards the division while no period has a length yet.
            if (g_cnt_per_sec_subSpan[0] + g_cnt_per_sec_subSpan[1] + g_cnt_per_sec_subSpan[2] > 0)
            {
                cnt_per_sec = (g_cnt_per_sec_subCnt[0] + g_cnt_per_sec_subCnt[1] + g_cnt_per_sec_subCnt[2]) * 1000
                                / (g_cnt_per_sec_subSpan[0] + g_cnt_per_sec_subSpan[1] + g_cnt_per_sec_subSpan[2]);       // 平均する
            }
            else
            {
                cnt_per_sec = 0;
            }

            // With 300 or more tags the display updates on every 8th pass, with 150 or more every
            // 4th, and with 75 or more every 2nd. For example, 200 tags at loop count 6 gives 6 %
            // 4 = 2, so the method returns. The tag data above is still updated on every pass.
            if (g_taglist_Count >= 300)
            {
                if ((g_UpdateListView_loop_cnt % 8) != 0) return;
            }
            else if (g_taglist_Count >= 150)
            {
                if ((g_UpdateListView_loop_cnt % 4) != 0) return;
            }
            else if (g_taglist_Count >= 75)
            {
                if ((g_UpdateListView_loop_cnt % 2) != 0) return;
            }

            lblTotalSeconds_text_x = "( 経過秒数： " + g_total_sec_host + "秒 )　合計リード数：" + g_total_cnt + "　リード数/秒：" + cnt_per_sec;
            // BeginInvokeで高速化
            this.BeginInvoke(new MethodInvoker(delegate {
                lock (g_copy_taglist_lockObject) copy_listView1_buf2listView1();
                lblTotalReadsTxt.Text = "合計リスト数：" + g_listView1_buf_Count;
                lblActiveReads.Text = "(アクティブ：" + ActiveCnt + ")";
                lblTotalSeconds.Text = lblTotalSeconds_text_x;
            }));
        }

        ////////////////////////////////////////////////////////////////
        // <summary>
        // CSV記録
        // </summary>
        // <param name="msg">記録データ</param>
        // <param name="ant">アンテナ番号</param>
        public void Csv_WriteLine(
            string msg,
            int ant
        )
        {
            // Writes the line to the CSV file and the on-screen log first. Then, if the CSV panel
            // is showing, it pins the panel to 512 × 355 just above panel1 and 5 px in from the
            // form's right edge.
            Csv_WriteLine_static(msg, ant);     // CSVとEPCﾛｸﾞ表示への記録

            if(CsvPanel.Visible){
                this.BeginInvoke(new MethodInvoker(delegate
                {
                    CsvPanel.Width = 512;
                    CsvPanel.Height = 355;

                    CsvPanel.Left = this.Width - CsvPanel.Width - 5;
                    CsvPanel.Top = panel1.Top - CsvPanel.Height - 5;
                }));
            }
        }

        public static void Csv_WriteLine_static(
            string msg,
            int ant
        )
        {
            string format = "";

            // Each row is a millisecond timestamp, then the message, then the antenna number,
            // separated by commas.
            format = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + "," + msg + "," + ant;

            g_stream_csv_sync.WriteLine(format);
            // Flushing after every row keeps the file up to date while reading runs.
            g_stream_csv_sync.Flush();

            if(g_form1.CsvPanel.Visible){
                // Goes through g_form1 because this static method has no form instance, and queues
                // the UI append so the caller does not wait.
                g_form1.BeginInvoke(new MethodInvoker(delegate
                {
                    g_form1.CsvPanel_TextCsv.AppendText(format + "\r\n");
                }));
            }
        }

        ////////////////////////////////////////////////////////////////
        // <summary>
        // ログ記録
        // </summary>
        // <param name="msg">ログデータ</param>
        public static void Log_WriteLine(string msg)
        {
            // The log line starts with a two-digit-year timestamp and the " [1] " tag.
            string format = DateTime.Now.ToString("yy/MM/dd HH:mm:ss.fff") + " [1] " + msg;


            g_stream_log_sync.WriteLine(format);
        }

        private static void MessageBox_Show_And_Log(string msg)
        {
            // Logged before showing the message, because MessageBox.Show blocks until the user
            // closes it.
            Log_WriteLine(msg);
            MessageBox.Show(msg);
        }

        /// <summary>
        /// Maps the selection to a time limit in seconds: 0→0 (no limit), 1→1, 2→5, 3→10, 4→20,
        /// 5→30, 6→60. Any other index keeps the previous value. The result is saved to the ini
        /// file and, while reading, sent again through set_inv_config(0).
        /// </summary>
        private void SetPanel_cmbReadSec_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (SetPanel_cmbReadSec.SelectedIndex == 0)
            {
                g_max_read_sec = 0;
            }

            if (SetPanel_cmbReadSec.SelectedIndex == 1)
                g_max_read_sec = 1;
            if (SetPanel_cmbReadSec.SelectedIndex == 2)
                g_max_read_sec = 5;
            if (SetPanel_cmbReadSec.SelectedIndex == 3)
                g_max_read_sec = 10;
            if (SetPanel_cmbReadSec.SelectedIndex == 4)
                g_max_read_sec = 20;
            if (SetPanel_cmbReadSec.SelectedIndex == 5)
                g_max_read_sec = 30;
            if (SetPanel_cmbReadSec.SelectedIndex == 6)
                g_max_read_sec = 60;

            ini["INVENTORY", "max_read_sec"] = g_max_read_sec.ToString();

            Log_WriteLine("読取時間制限：" + g_max_read_sec + "秒(0=無制限)");

            if (g_readstatus == 1)
                set_inv_config(0);
        }

        private void SetPanel_cmbReadMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is stored and saved as is, then applied through setAntennaCommon
            // only while reading.
            g_modeindex = SetPanel_cmbReadMode.SelectedIndex;   // modeindex
            ini["INVENTORY", "modeindex"] = g_modeindex.ToString();

            Log_WriteLine("変調方式変更：" + g_modeindex);

            if (g_readstatus == 1)
                setAntennaCommon();
        }

        /// <summary>
        /// Only saves the per-antenna display choice and sets the flag; nothing is sent to the
        /// reader.
        /// </summary>
        private void OthersPanel_chk_listview_per_ant_CheckStateChanged(object sender, EventArgs e)
        {

            if (OthersPanel_chk_listview_per_ant.Checked)
            {
                ini["OTHERS", "listview_per_ant"] = "1";
                g_listview_per_ant = 1;
            }
            else
            {
                ini["OTHERS", "listview_per_ant"] = "0";
                g_listview_per_ant = 0;
            }

            Log_WriteLine("リストビューの表示：g_listview_per_ant=" + g_listview_per_ant);
        }

        /// <summary>
        /// Saves the antenna 1 on/off state. While reading, the non-LLRP path calls
        /// setAntennaIndividual(1), and the LLRP path rebuilds the RoSpec.
        /// </summary>
        private void SetPanel_chkAnt1_CheckStateChanged(object sender, EventArgs e)
        {

            if (SetPanel_chkAnt1.Checked)
            {
                ini["RF", "ant1_use"] = "1";
                g_ant1_use = 1;
            }
            else
            {
                ini["RF", "ant1_use"] = "0";
                g_ant1_use = 0;
            }

            Log_WriteLine("使用アンテナ変更：g_ant1_use=" + g_ant1_use);

            if (g_readstatus == 1)
            {
                if(!g_UseLlrp_flg)
                    setAntennaIndividual(1);        // []Sessionと従来コマンド
                else
                {
                    // []Sessionと従来コマンド 20191016:: RoSpecの変更は再度RoSpec追加等の必要あり
                    LlrpClient.deleteRoSpec();
                    LlrpClient.addRoSpec();
                    LlrpClient.enableRoSpec();
                    LlrpClient.startRoSpec();
                }
            }
        }

        /// <summary>
        /// Same as the antenna 1 handler, for antenna 2.
        /// </summary>
        private void SetPanel_chkAnt2_CheckStateChanged(object sender, EventArgs e)
        {
            if (SetPanel_chkAnt2.Checked)
            {
                ini["RF", "ant2_use"] = "1";
                g_ant2_use = 1;
            }
            else
            {
                ini["RF", "ant2_use"] = "0";
                g_ant2_use = 0;
            }

            Log_WriteLine("使用アンテナ変更：g_ant2_use=" + g_ant2_use);


            if (g_readstatus == 1)
            {
                if(!g_UseLlrp_flg)
                    setAntennaIndividual(2);        // []Sessionと従来コマンド
                else
                {
                    // []Sessionと従来コマンド 20191016:: RoSpecの変更は再度RoSpec追加等の必要あり
                    LlrpClient.deleteRoSpec();
                    LlrpClient.addRoSpec();
                    LlrpClient.enableRoSpec();
                    LlrpClient.startRoSpec();
                }
            }
        }

        /// <summary>
        /// Same as the antenna 1 handler, for antenna 3.
        /// </summary>
        private void SetPanel_chkAnt3_CheckStateChanged(object sender, EventArgs e)
        {

            if (SetPanel_chkAnt3.Checked)
            {
                ini["RF", "ant3_use"] = "1";
                g_ant3_use = 1;
            }
            else
            {
                ini["RF", "ant3_use"] = "0";
                g_ant3_use = 0;
            }

            Log_WriteLine("使用アンテナ変更：g_ant3_use=" + g_ant3_use);
            Log_WriteLine("使用アンテナ変更：g_ant2_use=" + g_ant2_use);

            if (g_readstatus == 1)
            {
                if(!g_UseLlrp_flg)
                    setAntennaIndividual(3);        // []Sessionと従来コマンド
                else
                {
                    // []Sessionと従来コマンド 20191016:: RoSpecの変更は再度RoSpec追加等の必要あり
                    LlrpClient.deleteRoSpec();
                    LlrpClient.addRoSpec();
                    LlrpClient.enableRoSpec();
                    LlrpClient.startRoSpec();
                }
            }
        }

        /// <summary>
        /// Same as the antenna 1 handler, for antenna 4.
        /// </summary>
        private void SetPanel_chkAnt4_CheckStateChanged(object sender, EventArgs e)
        {

            if (SetPanel_chkAnt4.Checked)
            {
                ini["RF", "ant4_use"] = "1";
                g_ant4_use = 1;
            }
            else
            {
                ini["RF", "ant4_use"] = "0";
                g_ant4_use = 0;
            }

            Log_WriteLine("使用アンテナ変更：g_ant4_use=" + g_ant4_use);

            if (g_readstatus == 1)
            {
                if(!g_UseLlrp_flg)
                    setAntennaIndividual(4);        // []Sessionと従来コマンド
                else
                {
                    // []Sessionと従来コマンド 20191016:: RoSpecの変更は再度RoSpec追加等の必要あり
                    LlrpClient.deleteRoSpec();
                    LlrpClient.addRoSpec();
                    LlrpClient.enableRoSpec();
                    LlrpClient.startRoSpec();
                }
            }
        }

        /// <summary>
        /// Same as the antenna 1 handler, for antenna 5.
        /// </summary>
        private void SetPanel_chkAnt5_CheckStateChanged(object sender, EventArgs e)
        {

            if (SetPanel_chkAnt5.Checked)
            {
                ini["RF", "ant5_use"] = "1";
                g_ant5_use = 1;
            }
            else
            {
                ini["RF", "ant5_use"] = "0";
                g_ant5_use = 0;
            }

            Log_WriteLine("使用アンテナ変更：g_ant5_use=" + g_ant5_use);

            if (g_readstatus == 1)
            {
                if(!g_UseLlrp_flg)
                    setAntennaIndividual(5);        // []Sessionと従来コマンド
                else
                {
                    // []Sessionと従来コマンド 20191016:: RoSpecの変更は再度RoSpec追加等の必要あり
                    LlrpClient.deleteRoSpec();
                    LlrpClient.addRoSpec();
                    LlrpClient.enableRoSpec();
                    LlrpClient.startRoSpec();
                }
            }
        }

        /// <summary>
        /// Same as the antenna 1 handler, for antenna 6.
        /// </summary>
        private void SetPanel_chkAnt6_CheckStateChanged(object sender, EventArgs e)
        {

            if (SetPanel_chkAnt6.Checked)
            {
                ini["RF", "ant6_use"] = "1";
                g_ant6_use = 1;
            }
            else
            {
                ini["RF", "ant6_use"] = "0";
                g_ant6_use = 0;
            }

            Log_WriteLine("使用アンテナ変更：g_ant6_use=" + g_ant6_use);

            if (g_readstatus == 1)
            {
                if(!g_UseLlrp_flg)
                    setAntennaIndividual(6);        // []Sessionと従来コマンド
                else
                {
                    // []Sessionと従来コマンド 20191016:: RoSpecの変更は再度RoSpec追加等の必要あり
                    LlrpClient.deleteRoSpec();
                    LlrpClient.addRoSpec();
                    LlrpClient.enableRoSpec();
                    LlrpClient.startRoSpec();
                }
            }
        }

        /// <summary>
        /// Sets the power-save timer to 10 when checked and 0 when not, and saves it. While reading
        /// it is sent again only on the non-LLRP path.
        /// </summary>
        private void SetPanel_chkPsave_CheckStateChanged(object sender, EventArgs e)
        {

            if (SetPanel_chkPsave.Checked)
            {
                ini["INVENTORY", "psave_timer"] = "10";
                g_psave_timer = 10;
            }
            else
            {
                ini["INVENTORY", "psave_timer"] = "0";
                g_psave_timer = 0;
            }

            if (g_readstatus == 1)
            {
                if(!g_UseLlrp_flg)
                    set_inv_config(0);        // []Sessionと従来コマンド
            }
        }

        /// <summary>
        /// Same index mapping as the time-limit combo (0→0 no limit, then 1, 5, 10, 20, 30, 60),
        /// applied to the automatic stop count.
        /// </summary>
        private void SetPanel_cmbCycle_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (SetPanel_cmbCycle.SelectedIndex == 0)
                g_max_read_counter = 0;
            if (SetPanel_cmbCycle.SelectedIndex == 1)
                g_max_read_counter = 1;
            if (SetPanel_cmbCycle.SelectedIndex == 2)
                g_max_read_counter = 5;
            if (SetPanel_cmbCycle.SelectedIndex == 3)
                g_max_read_counter = 10;
            if (SetPanel_cmbCycle.SelectedIndex == 4)
                g_max_read_counter = 20;
            if (SetPanel_cmbCycle.SelectedIndex == 5)
                g_max_read_counter = 30;
            if (SetPanel_cmbCycle.SelectedIndex == 6)
                g_max_read_counter = 60;

            ini["INVENTORY", "max_read_counter"] = g_max_read_counter.ToString();

            Log_WriteLine("自動終了(ﾘｰﾄﾞ数)：" + g_max_read_counter + "回(0=無制限)");

            if (g_readstatus == 1)
                set_inv_config(0);

        }

        private void SetPanel_TextIpAddress_LostFocus(object sender, EventArgs e)
        {
            SetPanel_TextIpAddress_LostFocus_sub();
        }

        /// <summary>
        /// Saves the address, then reads it back from the ini file, so g_ip_address holds whatever
        /// the ini stores.
        /// </summary>
        private void SetPanel_TextIpAddress_LostFocus_sub()
        {
            string oldval = g_ip_address;

            ini["OTHERS", "ip_address"] = SetPanel_TextIpAddress.Text;
            g_ip_address = ini["OTHERS", "ip_address"];

            // On a real change, g_resetModule_exec_flg is cleared. If serial was in use, the close
            // request goes out before the flags below are recomputed, so g_UseSerial_flg still
            // reflects the old address.
            if (oldval != g_ip_address)
            {
                g_resetModule_exec_flg = 0;

                // 099のCOMポートのcloseも忘れずに
                if (g_UseSerial_flg)
                {
                    int ret = http_get("/reader/module/099serial_close");
                    Log_WriteLine("SetPanel_TextIpAddress_LostFocus() 099serial_close() response_code=" + ret);
                }
            }

            // An address starting with "COM" selects serial mode, and one ending in ":5084"
            // selects the LLRP path. The two flags are set independently.
            if (g_ip_address.StartsWith("COM"))
                g_UseSerial_flg = true;
            else
                g_UseSerial_flg = false;

            if (g_ip_address.EndsWith(":5084"))
                g_UseLlrp_flg = true;
            else
                g_UseLlrp_flg = false;

            Log_WriteLine("IPアドレス変更：" + g_ip_address);
        }

        private void SetPanel_textFilter_LostFocus(object sender, EventArgs e)
        {
            SetPanel_btnFilter_Click_sub();
        }

        private void SetPanel_btnFilter_Click(object sender, EventArgs e)
        {
            SetPanel_btnFilter_Click_sub();
        }

        /// <summary>
        /// Both the text-box focus loss and the button call this. It runs under g_lockObject, so
        /// filter changes do not overlap with other code holding that lock.
        /// </summary>
        private void SetPanel_btnFilter_Click_sub()
        {
            string filter_string;

            lock (g_lockObject)
            {
                filter_string = SetPanel_textFilter.Text;
                if(check_epc_filter_string(filter_string))
                {
                    // The box is rewritten from g_epc_filter_string, so the text shown, saved and
                    // sent to setEpcFilter is what check_epc_filter_string left in the globals.
                    SetPanel_textFilter.Text = add_haifun_to_hex_string(g_epc_filter_string);

                    SetPanel_lblFilter_sub.Text = g_epc_filter_flg==1 ? "(現在有効)" : "(現在無効)";
                    ini["INVENTORY", "epc_filter_flg"] = g_epc_filter_flg.ToString();
                    ini["INVENTORY", "epc_filter_string"] = g_epc_filter_string;

                    setEpcFilter(g_epc_filter_flg, g_epc_filter_string, 1, g_epc_filter_memorybank, g_epc_filter_start_bit);
                }
                else
                {
                    MessageBox_Show_And_Log("EPCフィルタの入力に誤りがあります。");

                    // On invalid input, the stored filter settings are loaded again to replace the
                    // rejected text.
                    Load_epc_filter_setting();
                }
            }

        }

        /// <summary>
        /// Accepts whole numbers from -99 to 0. A non-number or an out-of-range value shows a
        /// message and puts back the previous value. An accepted value is only stored and saved,
        /// not sent to the reader.
        /// </summary>
        private void OthersPanel_TextSens_LostFocus(object sender, EventArgs e)
        {
            int sens = 0;
            if (int.TryParse(OthersPanel_TextSens.Text, out sens) != true)
            {
                MessageBox_Show_And_Log("受信感度の入力に誤りがあります。" + OthersPanel_TextSens.Text);
                OthersPanel_TextSens.Text = g_filter_rssi.ToString();
                return;
            }
            if (sens < -99 || sens > 0)
            {
                MessageBox_Show_And_Log("受信感度の入力に誤りがあります。" + OthersPanel_TextSens.Text);
                OthersPanel_TextSens.Text = g_filter_rssi.ToString();
                return;
            }

            // 送信しない
            ini["INVENTORY", "filter_rssi"] = sens.ToString();
            g_filter_rssi = sens;

            Log_WriteLine("受信感度変更：" + sens);
        }

        /// <summary>
        /// Accepts 0 or a value from 10 to 300. For example, 5 and 301 are rejected and 0 and 10
        /// are accepted. A rejected entry puts back the previous value, and an accepted one is
        /// stored and saved.
        /// </summary>
        private void OthersPanel_TextDwel_LostFocus(object sender, EventArgs e)
        {
            int tDwell = 0;
            if (int.TryParse(OthersPanel_TextDwel.Text, out tDwell) != true)
            {
                MessageBox_Show_And_Log("アンテナ送信時間の入力に誤りがあります。" + OthersPanel_TextDwel.Text);
                OthersPanel_TextDwel.Text = g_dwelltime.ToString();
                return;
            }
            if (tDwell < 0 || tDwell > 300 || (tDwell > 0 && tDwell < 10))
            {
                MessageBox_Show_And_Log("アンテナ送信時間の入力に誤りがあります。" + OthersPanel_TextDwel.Text);
                OthersPanel_TextDwel.Text = g_dwelltime.ToString();
                return;
            }

            ini["INVENTORY", "dwelltime"] = tDwell.ToString();
            g_dwelltime = tDwell;

            Log_WriteLine("アンテナ送信時間変更：" + tDwell);
        }


        // ###################################################################################

    }
}
