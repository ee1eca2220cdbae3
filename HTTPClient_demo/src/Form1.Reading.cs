/*
 * Drives single tag accesses (memory read, memory write and lock) and the continuous reading cycle
 * of an RFID reader, over either HTTP GET requests or an LLRP client, chosen by g_UseLlrp_flg.
 * Each access first narrows the reader to one tag through EPC filter channel 2. It then reconnects
 * and reconfigures the reader with ConnectRFIDReader, sends a config request and then a one-shot
 * start, and reads the outcome from the shared g_access_1success_flg and g_accessData. Finally it
 * clears the filter and appends a line to access.log. Reading is started from the start button,
 * while background loops poll the tag list, pace each cycle, run pending context-menu accesses and
 * drive or poll GPIO lines, all sharing state through g_ fields rather than return values.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Timers;
using System.Media;
using Microsoft.Win32;
using System.Threading;

using MineZa;

namespace Example
{
    /// <summary>
    /// Base form.
    /// </summary>
    /// 
    public partial class Form1 : System.Windows.Forms.Form
    {

        /// <summary>
        /// 
        /// </summary>
        private bool memory_read(
                                int MBank,
                                int startWord,
                                int readWord,
                                ref string readResult,
                                string Epc
                                ) {

            // Clears the shared result buffer first so a reply left over from an earlier access
            // cannot be reported as this read's data.
            g_accessData = "";

            bool readResult_flg = false;

            // Hyphens are stripped so the filter holds bare hex; for example "3000-AB12" becomes
            // "3000AB12". ConnectRFIDReader then applies channel 2, restricting the access to this
            // one EPC.
            g_epc_filter_flg2 = 1;   //読取用epcフィルタ　チャンネル2
            g_epc_filter_string2 = Epc.Replace("-", "");

            // Mode 1 is passed on to set_inv_config during connection, while the start button uses
            // 0. The return value is not used; the outcome is read from g_CONNECT_ERROR below.
            ConnectRFIDReader(1);

            // Reset before the access so that only a success reported during this access sets it
            // to 1. The return values of the config and start calls below do not decide the
            // result.
            g_access_1success_flg = 0;
            if (g_CONNECT_ERROR == 0) {
                // The config must be sent before the start, because the start runs whatever access
                // was last configured.
                setMemoryReadConfig_1time(MBank, startWord, readWord);
                startMemoryRead_1time(0);

                if (g_access_1success_flg == 1) {
                    readResult_flg = true;
                    readResult = g_accessData;
                }
                else {
                    readResult = g_accessData;
                    // An empty buffer without the success flag is returned and logged as
                    // NO_RESPONSE. If the connection failed, readResult keeps whatever value the
                    // caller passed in.
                    if (readResult == "") readResult = "NO_RESPONSE";
                }
            }

            // The in-memory filter flag is cleared so that a later ConnectRFIDReader does not
            // reapply this EPC restriction.
            g_epc_filter_flg2 = 0;

            StreamWriter sw;
            // Appends to access.log in the application's base directory, encoded as Shift_JIS. A
            // writer is opened and closed on each call.
            string sPath = AppDomain.CurrentDomain.BaseDirectory + "access.log";
            sw = new StreamWriter(sPath, true, Encoding.GetEncoding("shift_jis"));
            // The access password is written out only when it is zero, as eight hex digits; any
            // other value is masked with asterisks.
            sw.WriteLine(DateTime.Now.ToString("yy/MM/dd HH:mm:ss.fff ") +
                         "[READ ] Epc=" + Epc +
                         " MBank=" + MBank + display_MBank(MBank) +
                         " startWord=" + startWord +
                         " readWord=" + readWord +
                         " access_pass=" + (g_access_password == 0 ? display_access_pass(g_access_password) : "********") +
                         " readResult=" + readResult
                         );
            sw.Close();

            return readResult_flg;
        }



        /// <summary>
        /// 
        /// </summary>
        private string display_access_pass(uint access_password) {

            // Converts to lowercase hex, left-pads with zeros to eight digits and uppercases. For
            // example 0x1A2B gives "1a2b", then "00001a2b", then "00001A2B". A value already eight
            // digits long is not padded.
            string display_access_pass_return_string = Convert.ToString(access_password, 16);   //2*4byte パスワード（32bit)
            for (int i = display_access_pass_return_string.Length; i < (8 - 0x00); i++) {
                display_access_pass_return_string = "0" + display_access_pass_return_string;
            }
            return display_access_pass_return_string.ToUpper();
        }




        /// <summary>
        /// メモリライト設定 HTTP/GET 1回分。
        /// 成功ならtrue
        /// </summary>
        private bool setMemoryWriteConfig_1time(
                                                int MBank,
                                                int startWord,
                                                string Data
                                                ) {

            #region   // Log_WriteLine

            Log_WriteLine("setMemoryWriteConfig_1time()...");

            #endregion


            // HTTP path: a single GET carries every write setting, and any nonzero return from
            // http_get is a failure.
            if (g_UseLlrp_flg == false) {

                // w_writelen_word is the hex string length divided by four, since four hex digits
                // make one 16-bit word: "12345678" gives 2. Integer division truncates, so 6
                // characters give 1. The password is sent as a decimal number.
                int ret = http_get(
                                "/reader/access/write/032setconfig?" +
                                "w_memorybank=" + MBank +
                                "&w_start_word=" + startWord +
                                "&w_writedata=" + Data +
                                "&w_writelen_word=" + Data.Length / 4 +
                                "&w_access_password=" + g_access_password
                                );
                if (ret != 0) {
                    goto ERR;
                }

            }
            // LLRP path: the existing access spec is deleted before a new one is added and then
            // enabled. All three calls must succeed, and any failure jumps to ERR.
            if (g_UseLlrp_flg == true) {

                if (LlrpClient.deleteAccessSpec() == false) {
                    goto ERR;
                }

                // The write uses access spec type 3. The match EPC is the channel 2 filter string
                // only while that filter is on; otherwise it is empty.
                if (LlrpClient.addAccessSpec(
                    3,        //m_AccessSpecType
                    MBank,       //m_mem_bank
                    startWord,    //m_mem_address
                    Data.Length / 4, //m_mem_length
                    g_access_password,
                    g_epc_filter_flg2 == 1 ? g_epc_filter_string2 : "", //m_match_epc
                    Data       //fm_write_data         
                    ) == false) {
                    goto ERR;
                }

                if (LlrpClient.enableAccessSpec() == false) {
                    goto ERR;
                }

            }
            Log_WriteLine("SUCCESS: setMemoryWriteConfig_1time()");
            return true;

            // Both protocol paths share this failure exit, which logs the error and returns false.
            ERR:
            Log_WriteLine("ERROR: setMemoryWriteConfig_1time()");
            return false;
        }




        /// <summary>
        /// メモリライト開始 HTTP/GET 1回分。
        /// 成功ならtrue
        /// </summary>
        private bool startMemoryWrite_1time() {

            // Over HTTP one GET asks the reader to run the configured write once; a response code
            // of 0 means success.
            if (g_UseLlrp_flg == false) {

                #region   // Log_WriteLine

                Log_WriteLine("startMemoryWrite_1time()... for inventory");

                #endregion

                int ret;
                ret = http_get("/reader/access/write/037start_1time");
                if (ret == 0) {
                    Log_WriteLine("SUCCESS: startMemoryWrite_1time()");
                    return true;
                }
                else {
                    Log_WriteLine("ERROR: startMemoryWrite_1time() response_code=" + ret);
                    return false;
                }

            }
            if (g_UseLlrp_flg == true) {

                #region   // Log_WriteLine

                Log_WriteLine("startMemoryWrite_1time()... startInventory()");

                #endregion

                // Over LLRP the enabled access spec acts on tags seen during inventory, so
                // inventory is started, left running for 600 ms and then stopped. A failed start
                // returns false before the wait.
                if (startInventory(0) == false) return false;
                System.Threading.Thread.Sleep(600);
                Log_WriteLine("startMemoryWrite_1time()... stopInventory()");

                if (stopInventory() == false) return false;

                return true;
            }
            return true;
        }




        /// <summary>
        /// 
        /// </summary>
        private bool memory_write(
                                  int MBank,
                                  int startWord,
                                  string writeData,
                                  ref string writeResult,
                                  string Epc
                                  ) {

            // Follows the same sequence as memory_read. The data also has its hyphens removed, so
            // "1234-5678" is sent as "12345678", which is two words.
            g_accessData = "";
            writeData = writeData.Replace("-", "");

            bool writeResult_flg = false;

            g_epc_filter_flg2 = 1;   //読取用epcフィルタ　チャンネル2
            g_epc_filter_string2 = Epc.Replace("-", "");

            ConnectRFIDReader(1);

            // Success is judged by g_access_1success_flg, reset here, and not by the boolean
            // results of the config and start calls.
            g_access_1success_flg = 0;
            if (g_CONNECT_ERROR == 0) {
                setMemoryWriteConfig_1time(MBank, startWord, writeData);
                startMemoryWrite_1time();

                if (g_access_1success_flg == 1) {
                    writeResult_flg = true;
                    writeResult = g_accessData;
                }
                else {
                    writeResult = g_accessData;
                    if (writeResult == "") writeResult = "NO_RESPONSE";
                }
            }

            g_epc_filter_flg2 = 0;

            StreamWriter sw;
            string sPath = AppDomain.CurrentDomain.BaseDirectory + "access.log";
            sw = new StreamWriter(sPath, true, Encoding.GetEncoding("shift_jis"));
            // The data is logged with a 0x prefix after hyphen removal, so the log shows exactly
            // the string that was sent.
            sw.WriteLine(DateTime.Now.ToString("yy/MM/dd HH:mm:ss.fff ") +
                         "[WRITE] Epc=" + Epc +
                         " MBank=" + MBank + display_MBank(MBank) +
                         " startWord=" + startWord +
                         " writeData=0x" + writeData +
                         " access_pass=" + (g_access_password == 0 ? display_access_pass(g_access_password) : "********") +
                         " writeResult=" + writeResult
                         );
            sw.Close();

            return writeResult_flg;
        }




        /// <summary>
        /// 
        /// </summary>
        private string display_MBank(int MBank) {

            // Labels are padded to the same width so log columns line up; banks outside 0 to 3 get
            // a blank label.
            switch (MBank) {
                case 0x00:
                    return "(PASS)";
                case 0x01:
                    return "(EPC )";
                case 0x02:
                    return "(TID )";
                case 0x03:
                    return "(USER)";
                default:
                    return "(    )";
            }
        }




        /// <summary>
        /// 
        /// </summary>
        private bool lock_write(
                               int Name_0k1a2e3t4u,
                               int Action_0u1l2pu3pl,
                               ref string lockResult,
                               string Epc
                               ) {

            // A lock follows the same filter, connect, config, start and log sequence as
            // memory_read. The two integer codes select the memory area and the lock action.
            g_accessData = "";

            bool lockResult_flg = false;

            g_epc_filter_flg2 = 1;   //読取用epcフィルタ　チャンネル2
            g_epc_filter_string2 = Epc.Replace("-", "");

            ConnectRFIDReader(1);

            g_access_1success_flg = 0;
            if (g_CONNECT_ERROR == 0) {
                setMemoryLockConfig_1time(Name_0k1a2e3t4u, Action_0u1l2pu3pl);
                startMemoryLock_1time();

                if (g_access_1success_flg == 1) {
                    lockResult_flg = true;
                    lockResult = g_accessData;
                }
                else {
                    lockResult = g_accessData;
                    if (lockResult == "") lockResult = "NO_RESPONSE";
                }
            }

            g_epc_filter_flg2 = 0;

            StreamWriter sw;
            string sPath = AppDomain.CurrentDomain.BaseDirectory + "access.log";
            sw = new StreamWriter(sPath, true, Encoding.GetEncoding("shift_jis"));
            // Type and Action are logged as text labels from display_LockName and
            // display_LockAction, which return ERROR for codes outside their ranges.
            sw.WriteLine(DateTime.Now.ToString("yy/MM/dd HH:mm:ss.fff ") +
                         "[LOCK ] Epc=" + Epc +
                         " Type=" + display_LockName(Name_0k1a2e3t4u) +
                         " Action=" + display_LockAction(Action_0u1l2pu3pl) +
                         " access_pass=" + (g_access_password == 0 ? display_access_pass(g_access_password) : "********") +
                         " lockResult=" + lockResult
                         );
            sw.Close();

            return lockResult_flg;
        }




        /// <summary>
        /// 
        /// </summary>
        private string display_LockName(int Name_0k1a2e3t4u) {

            // Codes 0 to 4 give fixed-width labels for kill password, access password, EPC, TID
            // and user memory, so the log stays aligned; any other code gives ERROR.
            switch (Name_0k1a2e3t4u) {
                case 0x00:
                    return "キルパスワード    ";
                case 0x01:
                    return "アクセスパスワード";
                case 0x02:
                    return "EPC               ";
                case 0x03:
                    return "TID               ";
                case 0x04:
                    return "ユーザメモリ      ";
                default:
                    return "ERROR";
            }
        }






        /// <summary>
        /// 
        /// </summary>
        private string display_LockAction(int Action_0u1l2pu3pl) {

            // Codes 0 to 3 give equal-width labels for unlock, lock, permanent unlock and
            // permanent lock; any other code gives ERROR.
            switch (Action_0u1l2pu3pl) {
                case 0x00:
                    return "アンロック      ";
                case 0x01:
                    return "ロック          ";
                case 0x02:
                    return "パーマアンロック";
                case 0x03:
                    return "パーマロック    ";
                default:
                    return "ERROR";
            }
        }




        /// <summary>
        /// 
        /// </summary>
        private int display_LockPayloadPrivilege(int Action_0u1l2pu3pl) {

            // Maps the lock action code to the privilege value handed to the LLRP lock spec: 0
            // gives 3, 1 gives 0, 2 gives 2 and 3 gives 1. Unknown codes fall back to 3, the same
            // as code 0.
            switch (Action_0u1l2pu3pl) {
                case 0x00:
                    return 0x03;
                case 0x01:
                    return 0x00;
                case 0x02:
                    return 0x02;
                case 0x03:
                    return 0x01;
                default:
                    return 0x03;
            }
        }



        /// <summary>
        /// ロック設定 HTTP/GET 1回分。
        /// 成功ならtrue
        /// </summary>
        private bool setMemoryLockConfig_1time(
                                               int Name_0k1a2e3t4u,
                                               int Action_0u1l2pu3pl
                                               ) {

            #region   // Log_WriteLine

            Log_WriteLine("setMemoryLockConfig_1time()...");

            #endregion

            if (g_UseLlrp_flg == false) {

                // Codes outside the listed cases leave the parameter name or the action string
                // empty.
                string Name = "";
                switch (Name_0k1a2e3t4u) {
                    case 0x00: Name = "l_memory_kill"; break;
                    case 0x01: Name = "l_memory_access"; break;
                    case 0x02: Name = "l_memory_epc"; break;
                    case 0x03: Name = "l_memory_tid"; break;
                    case 0x04: Name = "l_memory_user"; break;
                }
                string Action = "";
                switch (Action_0u1l2pu3pl) {
                    case 0x00: Action = "unlock"; break;
                    case 0x01: Action = "lock"; break;
                    case 0x02: Action = "perma_unlock"; break;
                    case 0x03: Action = "perma_lock"; break;
                }

                // For example, Name code 2 with Action code 1 and a zero password builds
                // "/reader/access/lock/052setconfig?l_memory_epc=lock&l_access_password=0".
                int ret = http_get(
                                "/reader/access/lock/052setconfig?" +
                                Name + "=" + Action +
                                "&l_access_password=" + g_access_password
                                );

                if (ret != 0) {
                    goto ERR;
                }

            }
            if (g_UseLlrp_flg == true) {

                if (LlrpClient.deleteAccessSpec() == false) {
                    goto ERR;
                }

                // The lock reuses the generic access spec call with type 5. The Name code goes in
                // the memory-bank field and the privilege from display_LockPayloadPrivilege goes
                // in the address field; the length is zero and the write data is empty.
                if (LlrpClient.addAccessSpec(
                    5,        //m_AccessSpecType
                    Name_0k1a2e3t4u, //m_mem_bank
                    display_LockPayloadPrivilege(Action_0u1l2pu3pl),    //m_mem_address
                    0x00,     //m_mem_length
                    g_access_password,
                    g_epc_filter_flg2 == 1 ? g_epc_filter_string2 : "", //m_match_epc
                    ""        //fm_write_data         
                    ) == false) {
                    goto ERR;
                }

                if (LlrpClient.enableAccessSpec() == false) {
                    goto ERR;
                }

            }

            Log_WriteLine("SUCCESS: setMemoryLockConfig_1time()");
            return true;

            ERR:
            Log_WriteLine("ERROR: setMemoryLockConfig_1time()");
            return false;
        }




        /// <summary>
        /// ロック開始 HTTP/GET 1回分。
        /// 成功ならtrue
        /// </summary>
        private bool startMemoryLock_1time() {

            // Mirrors startMemoryWrite_1time. Over HTTP it sends a one-shot GET; over LLRP it runs
            // a 600 ms start/stop inventory window so the enabled lock spec can run.
            if (g_UseLlrp_flg == false) {

                #region   // Log_WriteLine

                Log_WriteLine("startMemoryLock_1time()... for inventory");

                #endregion

                int ret;
                ret = http_get("/reader/access/lock/057start_1time");
                if (ret == 0) {
                    Log_WriteLine("SUCCESS: startMemoryLock_1time()");
                    return true;
                }
                else {
                    Log_WriteLine("ERROR: startMemoryLock_1time() response_code=" + ret);
                    return false;
                }

            }
            if (g_UseLlrp_flg == true) {

                #region   // Log_WriteLine

                Log_WriteLine("startMemoryWrite_1time()... startInventory()");

                #endregion

                if (startInventory(0) == false) return false;
                System.Threading.Thread.Sleep(600);
                Log_WriteLine("startMemoryWrite_1time()... stopInventory()");

                if (stopInventory() == false) return false;

                return true;
            }
            return true;
        }






        /// <summary>
        /// リーダ接続。失敗ならtrueは返さない
        /// </summary>
        private bool ConnectRFIDReader(int mode0or1) {

            Log_WriteLine("ConnectRFIDReader() 開始 mode=" + mode0or1 +
                                                " g_UseSerial_flg=" + g_UseSerial_flg +
                                                " g_UseLlrp_flg=" + g_UseLlrp_flg
                        );

            // g_CONNECT_ERROR is the value callers actually check: 0 on success, 2 when the
            // connection itself fails, and 1 when any configuration step fails.
            g_CONNECT_ERROR = 0;
            string errmsg = "";

            if (connect_reader() == false) {
                g_CONNECT_ERROR = 2;
                errmsg = "リーダ接続エラー(check_connect)";
            }

            else {

                // If the status check fails after a good connection, the reader is reconnected
                // once and checked again. Only a failure of that second connect aborts.
                if (check_reader_status() == false) {
                    //マニュアルを見たら2回目が必要っぽいからここに持ってきました。

                    if (connect_reader() == false) {
                        g_CONNECT_ERROR = 2;
                        errmsg = "リーダ接続エラー(check_connect)";
                        goto ERR;
                    }
                    check_reader_status();
                }


                // The module reset runs only while g_resetModule_exec_flg is 0. After the first
                // success the flag stays 1, so later connections skip the reset.
                if (g_resetModule_exec_flg == 0) {
                    if (resetModule() == false) {
                        g_CONNECT_ERROR = 1;
                        errmsg = "設定エラー(reset)";
                        goto ERR;
                    }
                    g_resetModule_exec_flg = 1;
                }

                //リセット(-800)のマネ
                if (setGpiEnable() == false) {
                    g_CONNECT_ERROR = 1;
                    errmsg = "設定エラー(setGpiEnable)";
                }

                //リセット(-800)のマネ
                else if (setAntennaCommon() == false) {
                    g_CONNECT_ERROR = 1;
                    errmsg = "設定エラー(setAntennaCommon)";
                }

                else if (setAntennaIndividualAll() == false) {
                    g_CONNECT_ERROR = 1;
                    errmsg = "設定エラー(setAntennaIndividual)";
                }


                else if (setEpcFilter(g_epc_filter_flg, g_epc_filter_string, 1, g_epc_filter_memorybank, g_epc_filter_start_bit) == false) {
                    g_CONNECT_ERROR = 1;
                    errmsg = "設定エラー(setEpcFilter) chan1";
                }

                else {

                    // Over HTTP, channel 2 is always sent, so a cleared g_epc_filter_flg2 also
                    // switches the reader's channel 2 off. Over LLRP it is sent only while the
                    // access filter is on.
                    if (g_UseLlrp_flg == false) {
                        if (setEpcFilter(g_epc_filter_flg2, g_epc_filter_string2, 2, 0x01, 0x20) == false) {
                            g_CONNECT_ERROR = 1;
                            errmsg = "設定エラー(setEpcFilter) chan2";
                            goto ERR;
                        }
                    }
                    if (g_UseLlrp_flg == true) {
                        if (g_epc_filter_flg2 == 1) {
                            if (setEpcFilter(g_epc_filter_flg2, g_epc_filter_string2, 2, 0x01, 0x20) == false) {
                                g_CONNECT_ERROR = 1;
                                errmsg = "設定エラー(setEpcFilter) chan2";
                                goto ERR;
                            }
                        }
                    }


                    // Channel 3 is disabled when no access filter is set. Otherwise it is enabled
                    // at bank 1, offset 0x10, with a value that calc_epc_3rd_bytes derives from
                    // the channel 2 EPC, and an extra argument of 5.
                    if (g_epc_filter_flg2 == 0) {
                        if (setEpcFilter(0, "", 3, 0x01, 0x10) == false) {
                            g_CONNECT_ERROR = 1;
                            errmsg = "設定エラー(setEpcFilter) chan3";
                            goto ERR;
                        }
                    }
                    else {
                        if (setEpcFilter(1
                                    , calc_epc_3rd_bytes(g_epc_filter_string2)
                                    , 3, 0x01, 0x10, 5) == false) {
                            g_CONNECT_ERROR = 1;
                            errmsg = "設定エラー(setEpcFilter) chan3";
                            goto ERR;
                        }

                    }

                    // This is the only path that returns true; every other path, including the
                    // non-goto failures above, falls through to ERR.
                    if (set_inv_config(mode0or1) == false) {
                        g_CONNECT_ERROR = 1;
                        errmsg = "設定エラー(set_inv_config)";
                    }
                    else {
                        return true;
                    }
                }
            }


            // Each failure shows a message box, which is also logged, holding the failed step's
            // text with g_resetModule_ErrMsg appended.
            ERR:
            MessageBox_Show_And_Log("エラーが発生しました（" + errmsg + "）。" + g_resetModule_ErrMsg);
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        private void startButton_Click(object sender, System.EventArgs e) {
            Log_WriteLine("読取開始ボタン startButton_Click()");

            startButton_Click_sub();
        }




        /// <summary>
        /// 
        /// </summary>
        private void startButton_Click_sub() {

            Log_WriteLine("startButton_Click_sub() 読取開始：出力レベル：" + g_level_tenth_dbm + "tenth dBm");

            //　読み込み中・・・の場合は、明示的にストップボタン　
            if (g_readstatus == 1) {

                // When reading is already under way, pressing start again re-issues startInventory
                // without reconnecting or clearing the list. Over LLRP this always happens; over
                // HTTP it happens only in modes 0 and 3.
                if (g_UseLlrp_flg == true) {
                    startInventory(0);
                    goto RET;
                }

                if (g_read_mode_0inv_1mem == 0 || g_read_mode_0inv_1mem == 3) {
                    startInventory(0);
                }
                goto RET;
            }

            // A fresh start clears the access filter so that the connection below reads every tag.
            g_epc_filter_flg2 = 0;   //読取用epcフィルタ　チャンネル2

            //1st 最低感度 000　の場合は、明示的にセッション変更　
            if (g_read_mode_0inv_1mem == 2 && g_session >= 1) {
                // Mode 2 forces session 0 and sets the suppress combo to match.
                g_session = 0;
                SetPanel_cmbSuppress.SelectedIndex = 0;



            }

            if (g_read_mode_0inv_1mem == 3) {
                // Mode 3 resets the suppress combo, enables only antennas 1 and 2 and turns on
                // per-antenna listing before the reader is connected.
                SetPanel_cmbSuppress.SelectedIndex = 0;

                SetPanel_chkAnt1.Checked = true;
                SetPanel_chkAnt2.Checked = true;
                SetPanel_chkAnt3.Checked = false;
                SetPanel_chkAnt4.Checked = false;
                SetPanel_chkAnt5.Checked = false;
                SetPanel_chkAnt6.Checked = false;

                OthersPanel_chk_listview_per_ant.Checked = true;
            }

            // Connects with mode 0. Nothing below runs unless both the connection and the
            // configuration succeeded.
            ConnectRFIDReader(0);  //リーダと通信コネクト
            if (g_CONNECT_ERROR == 0) {

                if (g_UseLlrp_flg == true) {
                    if (g_read_mode_0inv_1mem == 2) {  //推奨RSSIテスト
                        // Over LLRP, mode 2 starts from the margin test's start level, and the
                        // enabled antennas' settings are re-sent.
                        g_level_tenth_dbm = g_MarginTest_start_tenthdBm;
                        setAntennaIndividual_onlyEnabled(); //xml res reset
                    }
                    startInventory(0);
                    // Over LLRP the read-time and cycle combos stay disabled during reading, and
                    // the jump to CHG_ST skips re-enabling them.
                    SetPanel_cmbReadSec.Enabled = false;  //g_max_read_secがリセット対象なので。
                    SetPanel_cmbCycle.Enabled = false;    // g_ms_loop_cycleがリセット対象なので

                    goto CHG_ST;
                }

                // Over HTTP only modes 0 and 3 start continuous inventory here. Modes 1 and 2
                // start one-shot runs from UpdateListViewThread_sub_read on each cycle.
                if (g_read_mode_0inv_1mem == 0 || g_read_mode_0inv_1mem == 3) {
                    startInventory(0);
                }

                SetPanel_cmbReadSec.Enabled = true;
                SetPanel_cmbCycle.Enabled = true;

                CHG_ST:
                get_ready_for_inventory();

                // The reading status is set only after the list and counters are reset; then the
                // controls are locked and the selected item is cleared.
                g_readstatus = 1;
                change_sndButton_stopButton_status();
                g_listView1_selected_item_ID = 0;
            }
            RET:;
        }





        /// <summary>
        /// 
        /// </summary>
        private void get_ready_for_inventory() {

            // Empties the view, its buffer, both tag lists and every counter so a new run starts
            // from zero. The method touches controls, so background threads reach it through
            // Invoke.
            listView1.Items.Clear();
            listView1_buf.Clear();
            g_listView1_buf_Count = 0;
            lblTotalReadsTxt.Text = "合計リスト数：0";
            lblActiveReads.Text = "(アクティブ：0)";
            lblTotalSeconds.Text = "( 経過秒数： 0秒 )　合計リード数：0　リード数/秒：0";

            taglist.Clear();
            sensor_taglist.Clear();

            g_taglist_Count = 0;

            g_start_datetime = DateTime.Now;
            g_end_datetime = DateTime.Now;


            //imp_matrics_level_searchのための配列追加(2017.7.31)
            for (int i = 0; i < 3; i++) {
                // Clears the three per-second sub-counters and their spans.
                g_cnt_per_sec_subCnt[i] = 0;
                g_cnt_per_sec_subSpan[i] = 0;
            }

            g_read_target_label = "（ｲﾝﾍﾞﾝﾄﾘ実行）";

            g_stopped_by_timer_flg = false;
            g_demo_wav_play_flg = 0;

            g_UpdateListView_loop_cnt = 0;

            // Access mode 4 makes memory-read mode start plain one-shot inventories instead of
            // memory reads in UpdateListViewThread_sub_read.
            g_Access_0r1e2t3u4i = 4;

            // The 50-second inventory restart in UpdateListViewThread_sub_read is timed from this
            // tick.
            g_50sec_cnt_starttime = RsClass[0].GetTickCount();
        }







        /// <summary>
        /// 
        /// </summary>
        private void stopButton_Click(object sender, System.EventArgs e) {
            Log_WriteLine("読取終了ボタン stopButton_Click()");

            // Only flags and button fonts change here; this handler sends no reader command.
            g_stopButton_stop_req_flg = true;
            g_readstatus = 0;

            startButton.Font = new System.Drawing.Font("メイリオ", 11F, System.Drawing.FontStyle.Regular);
            stopButton.Font = new System.Drawing.Font("メイリオ", 11F, System.Drawing.FontStyle.Bold);
        }




        /// <summary>
        /// 
        /// </summary>
        private void stopTriggerButton_Click(object sender, System.EventArgs e) {
            Log_WriteLine("トリガ設定を手動に戻すボタン stopButton_Click()");

            // Index 0 returns the trigger to manual. Changing SelectedIndex raises the combo's
            // change event.
            cmb_Trigger.SelectedIndex = 0;//propertychanged
        }






        /// <summary>
        /// 
        /// </summary>
        private void change_sndButton_stopButton_status() {
            //メニュー等、変更できるものはこの関数で管理する。

            Log_WriteLine("status: g_readstatus=" + g_readstatus +
                               " g_CONNECT_ERROR=" + g_CONNECT_ERROR
                     );

            // Controls are locked only while reading with a good connection. A failed connection
            // falls into the else branch and restores them.
            if (g_readstatus == 1 && g_CONNECT_ERROR == 0) {

                //フォント
                startButton.Font = new System.Drawing.Font("メイリオ", 11F, System.Drawing.FontStyle.Bold);
                stopButton.Font = new System.Drawing.Font("メイリオ", 11F, System.Drawing.FontStyle.Regular);

                //エディットボックス
                SetPanel_TextIpAddress.Enabled = false;

                //各種ボタン
                SetPanel_btnOthers.Enabled = false;

                // In mode 3 the direction button stays usable during reading.
                if (g_read_mode_0inv_1mem != 3)
                    SetPanel_btnDir.Enabled = false;

                cmb_GPIO.Enabled = false;

                // Calls the setup for the current mode's panel, then disables all four mode radios
                // so the mode cannot change during a run.
                if (g_read_mode_0inv_1mem == 0) {
                    SetPanel_RadioInv_enable();
                }
                else if (g_read_mode_0inv_1mem == 1) {
                    SetPanel_RadioMem_enable();
                }
                else if (g_read_mode_0inv_1mem == 2) {
                    SetPanel_RadioMargin_enable();
                }
                else if (g_read_mode_0inv_1mem == 3) {
                    SetPanel_RadioDirection_enable();
                }

                SetPanel_RadioInv.Enabled = false;
                SetPanel_RadioMem.Enabled = false;
                SetPanel_RadioMargin.Enabled = false;
                SetPanel_RadioDirection.Enabled = false;

            }


            else {

                //フォント
                startButton.Font = new System.Drawing.Font("メイリオ", 11F, System.Drawing.FontStyle.Regular);
                stopButton.Font = new System.Drawing.Font("メイリオ", 11F, System.Drawing.FontStyle.Bold);

                //エディットボックス
                SetPanel_TextIpAddress.Enabled = true;

                //表示
                for (int i = 0; i < listView1.Items.Count; i++) {
                    // Tag rows are set back to black text once reading is not active.
                    listView1.Items[i].ForeColor = Color.Black;
                }

                //各種ボタン
                SetPanel_btnOthers.Enabled = true;
                SetPanel_btnDir.Enabled = true;
                cmb_GPIO.Enabled = true;
                SetPanel_RadioInv.Enabled = true;
                SetPanel_RadioMem.Enabled = true;
                SetPanel_RadioMargin.Enabled = true;
                SetPanel_RadioDirection.Enabled = true;


            }


            // A nonzero g_trigger overrides both branches above. The settings panel, both buttons
            // and the GPIO combo are disabled while a trigger is set.
            if (g_trigger == 0) {
                SetPanel.Enabled = true;
                startButton.Enabled = true;
                stopButton.Enabled = true;
            }
            else {
                SetPanel.Enabled = false;
                startButton.Enabled = false;
                stopButton.Enabled = false;
                cmb_GPIO.Enabled = false;

            }
        }






        /// <summary>
        /// issue#21240
        /// </summary>
        private void GpioThread() {

            Log_WriteLine("GpioThread()...");

            // Holds the last fixed output pattern sent in modes 5 to 8 so that each pattern is
            // sent only once. It is updated only after setGpoBulk succeeds, so a failed write is
            // retried on the next pass after a 2 s pause.
            int last_setGpoBulk_pattern = 0;

            int gpi1 = -1;
            int gpi2 = -1;
            int gpi3 = -1;
            int gpi4 = -1;
            int gpi5 = -1;
            int gpi6 = -1;
            string gpio_box = "";
            string gpio_box2 = "";
            // True while the gate output is on in modes 3 and 4, so the output is written only
            // when tags appear or disappear.
            bool gate_gpo_flg = false;

            // Last ticks of the LLRP keep-alive check and of the HTTP status request.
            long time_watch = 0;
            long time_watch2 = 0;

            while (true) {

                // The loop runs until g_update_thread_exit_flg becomes 1, which is checked once
                // per pass.
                if (g_update_thread_exit_flg == 1) {
                    Log_WriteLine("GpioThread() スレッド終了1");
                    return;
                }

                // Modes 5 to 8 set the first two outputs to a fixed pair: 5 gives 1,1, 6 gives
                // 1,0, 7 gives 0,1 and 8 gives 0,0, with -1 passed for the rest. Once the pattern
                // is sent, later passes fall through to the final branch, which clears the label
                // and waits.
                if (g_gpio_polling == 5 && last_setGpoBulk_pattern != g_gpio_polling) {

                    if (setGpoBulk(1, 1, -1, -1, -1, -1)) {
                        last_setGpoBulk_pattern = 5;
                    }
                    else {
                        System.Threading.Thread.Sleep(2000);
                    }
                }
                else if (g_gpio_polling == 6 && last_setGpoBulk_pattern != g_gpio_polling) {

                    if (setGpoBulk(1, 0, -1, -1, -1, -1)) {
                        last_setGpoBulk_pattern = 6;
                    }
                    else {
                        System.Threading.Thread.Sleep(2000);
                    }

                }

                else if (g_gpio_polling == 7 && last_setGpoBulk_pattern != g_gpio_polling) {

                    if (setGpoBulk(0, 1, -1, -1, -1, -1)) {
                        last_setGpoBulk_pattern = 7;
                    }
                    else {
                        System.Threading.Thread.Sleep(2000);
                    }
                }
                else if (g_gpio_polling == 8 && last_setGpoBulk_pattern != g_gpio_polling) {

                    if (setGpoBulk(0, 0, -1, -1, -1, -1)) {
                        last_setGpoBulk_pattern = 8;
                    }
                    else {
                        System.Threading.Thread.Sleep(2000);
                    }

                }

                else if (g_gpio_polling == 3 || g_gpio_polling == 4) {

                    // Modes 3 and 4 drive output 1 from whether the last list had tags while
                    // reading: mode 3 sets it to 1 while tags are listed and to 0 otherwise, and
                    // mode 4 does the reverse. gate_gpo_flg changes even when the write fails.
                    if (g_lastGetListCnt > 0 && g_readstatus == 1) {  //g_readstatus = 0,　startボタン押下後は一覧が残る.

                        if (gate_gpo_flg == false) {
                            if (setGpoBulk((g_gpio_polling == 3) ? 1 : 0, -1, -1, -1, -1, -1) == false) {
                                System.Threading.Thread.Sleep(2000);
                            }

                        }
                        gate_gpo_flg = true;
                    }
                    else {
                        if (gate_gpo_flg == true) {
                            if (setGpoBulk((g_gpio_polling == 3) ? 0 : 1, -1, -1, -1, -1, -1) == false) {
                                System.Threading.Thread.Sleep(2000);
                            }

                        }
                        gate_gpo_flg = false;
                    }

                    // Gate modes poll every 100 ms.
                    System.Threading.Thread.Sleep(100);
                }
                else {

                    // Mode 1 shows the six inputs, and mode 2 also copies them to the outputs.
                    // Inputs reading other than 0 or 1 are left out of the text; for example
                    // gpi1=1, gpi2=0 and the rest -1 give "1:■  2:□  ".
                    gpio_box = "";
                    if (g_gpio_polling == 1 ||
                        g_gpio_polling == 2
                        ) {

                        if (getGpiBulk(
                                            ref gpi1, ref gpi2, ref gpi3, ref gpi4, ref gpi5, ref gpi6)) {


                            string s = "";
                            if (gpi1 == 0 || gpi1 == 1) s += (gpi1 == 1) ? "1:■  " : "1:□  ";
                            if (gpi2 == 0 || gpi2 == 1) s += (gpi2 == 1) ? "2:■  " : "2:□  ";
                            if (gpi3 == 0 || gpi3 == 1) s += (gpi3 == 1) ? "3:■  " : "3:□  ";
                            if (gpi4 == 0 || gpi4 == 1) s += (gpi4 == 1) ? "4:■  " : "4:□  ";
                            if (gpi5 == 0 || gpi5 == 1) s += (gpi5 == 1) ? "5:■  " : "5:□  ";
                            if (gpi6 == 0 || gpi6 == 1) s += (gpi6 == 1) ? "6:■  " : "6:□  ";
                            gpio_box = s;
                        }
                        else {
                            System.Threading.Thread.Sleep(2000);
                        }

                        // Outputs are written only when the rendered text changes. Because
                        // gpio_box is cleared on each pass, a failed read also counts as a change,
                        // and the last values read are then mirrored.
                        if (gpio_box2 != gpio_box) {
                            Log_WriteLine("GpioThread() changed gpio_box=" + gpio_box);
                            if (g_gpio_polling == 2) {
                                if (setGpoBulk(gpi1, gpi2, gpi3, gpi4, gpi5, gpi6) == false) {
                                    System.Threading.Thread.Sleep(2000);
                                }
                            }
                        }

                    }
                    else {
                        System.Threading.Thread.Sleep(2000);
                    }


                    // The label is set on the UI thread. Any exception from Invoke, for example
                    // once the form's handle is gone, is swallowed so the loop keeps running.
                    try {
                        this.Invoke(new MethodInvoker(delegate () {
                            lbl_GPIO2.Text = gpio_box;
                        }));

                    }
                    catch {

                    }
                    gpio_box2 = gpio_box;
                    System.Threading.Thread.Sleep(300);
                }
                // Both timers run after every branch above. Over LLRP a keep-alive check runs once
                // more than 4000 ms have passed since the last one; over HTTP a status request is
                // sent every 30000 ms.
                if (g_UseLlrp_flg == true) {
                    long time_watch3 = RsClass[0].GetTickCount();
                    if (RsClass[0].CalcTickSpan(time_watch3, time_watch) > 4000) {  //issues 21641 その３
                        Log_WriteLine("GpioThread() exec monitorKeepAlive.");
                        LlrpClient.monitorKeepAlive();
                        time_watch = time_watch3;
                    }
                }
                if (g_UseLlrp_flg == false) {
                    long time_watch3 = RsClass[0].GetTickCount();
                    if (RsClass[0].CalcTickSpan(time_watch3, time_watch2) > 30000) {
                        Log_WriteLine("GpioThread() exec get_rf_temp");
                        http_get("/reader/module/003status");
                        time_watch2 = time_watch3;
                    }
                }
            }
        }





        /// <summary>
        /// Runs at most one pending context-menu access per call, in fixed priority order from menu
        /// 3 read down to menu 7 write, and then handles reading started by a trigger.
        /// </summary>
        private void UpdateListViewThread_sub_sleep() {

            if (g_contextMenu3_read_flg == true) {
                AccessExecThread_contextMenu3_read();
            }

            else if (g_contextMenu3_write_flg == true) {
                AccessExecThread_contextMenu3_write();
            }

            else if (g_contextMenu4_read_flg == true) {
                AccessExecThread_contextMenu4_read();
            }

            else if (g_contextMenu4_write_flg == true) {
                AccessExecThread_contextMenu4_write();
            }
            else if (g_contextMenu5_read_flg == true) {
                AccessExecThread_contextMenu5_read();
            }

            else if (g_contextMenu5_write_flg == true) {
                AccessExecThread_contextMenu5_write();
            }

            else if (g_contextMenu6_write_flg == true) {
                AccessExecThread_contextMenu6_write();
            }

            else if (g_contextMenu7_write_flg == true) {
                AccessExecThread_contextMenu7_write();
            }

            // With a trigger set, over HTTP in mode 0, a status starting with "started" sets the
            // run state, and the list and controls are reset on the UI thread.
            if (g_trigger > 0) {
                //g_UseLlrp_flg == falseで、実行中のみトリガで、一覧保存しない

                if (g_UseLlrp_flg == false) {
                    String s = getInvStatusTime();
                    if (g_read_mode_0inv_1mem == 0 && s.StartsWith("started")) {
                        g_readstatus = 1;
                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            get_ready_for_inventory();
                            change_sndButton_stopButton_status();
                        }));
                    }
                }
            }
        }




        /// <summary>
        /// One reading cycle: fetches and processes the tag list according to
        /// g_read_mode_0inv_1mem, refreshes the view, then sleeps so that the cycle lasts about
        /// g_ms_loop_cycle ms.
        /// </summary>
        private void UpdateListViewThread_sub_read() {

            Log_WriteLine("UpdateListViewThread_sub_read()... loop_cnt=" + g_UpdateListView_loop_cnt);

            // Tick at the start of the cycle, used both for the LLRP loop exits and for the
            // closing sleep.
            long start_time = RsClass[0].GetTickCount();

            update_TotalSeconds();

            //読取処理。
            string l = "";

            // A zero timer is treated as unset and is started now.
            if (g_50sec_cnt_starttime == 0) g_50sec_cnt_starttime = RsClass[0].GetTickCount();

            if ((g_read_mode_0inv_1mem == 0) ||
                (g_read_mode_0inv_1mem == 3) // direction
                ) {

                l = getList();
                // Over HTTP the list reply also carries the run state. A timer stop also sets
                // g_stopped_by_timer_flg, and any reply starting with "stopped" ends reading.
                if (g_UseLlrp_flg == false) {
                    if (l.StartsWith("stopped_by_stop_timer")) {
                        Log_WriteLine("UpdateListViewThread_sub_read() g_readstatus=0 stopped_by_stop_timer");
                        g_stopped_by_timer_flg = true;
                        g_readstatus = 0;
                    }
                    else if (l.StartsWith("stopped_by_stop_counter")) {
                        Log_WriteLine("UpdateListViewThread_sub_read() g_readstatus=0 stopped_by_stop_counter");
                        g_readstatus = 0;
                    }
                    else if (l.StartsWith("stopped")) {
                        Log_WriteLine("UpdateListViewThread_sub_read() g_readstatus=0 stopped_by_trigger?");
                        g_readstatus = 0;
                    }
                    else if (l.StartsWith("stopped") || l == "") {
                        g_readstatus_stopped_cnt += 1;
                        if (g_readstatus_stopped_cnt > 5) {
                            Log_WriteLine("★★★ ERROR: UpdateListViewThread_sub_read() g_readstatus=0 stopped_by_ERRORx5");
                            g_readstatus = 0;
                        }
                    }
                    else {
                        g_readstatus_stopped_cnt = 0;
                    }
                }

                // With two ports and no read-time limit, inventory is restarted over HTTP every 50
                // s. The timer is reset under both protocols.
                if (RsClass[0].CalcTickSpan(RsClass[0].GetTickCount(), g_50sec_cnt_starttime) >= 50000) {
                    if (g_max_port_num == 2 && g_max_read_sec == 0) {
                        if (g_UseLlrp_flg == false) startInventory(0);
                        g_50sec_cnt_starttime = RsClass[0].GetTickCount();
                    }
                }
            }



            // Memory-read mode applies any changed read config. Over HTTP it then starts one run:
            // a memory read, or a plain inventory when g_Access_0r1e2t3u4i is 4.
            if (g_read_mode_0inv_1mem == 1) {  //1mem

                setMemoryReadConfig_change();
                if (g_UseLlrp_flg == false) {
                    if (g_Access_0r1e2t3u4i != 4) {
                        startMemoryRead_1time(1);
                    }
                    else {
                        startInventory_1time(1);
                    }
                }

                // Polls the list every 50 ms until a reply starts with "stopped". Over LLRP the
                // loop also ends once g_ms_loop_cycle ms have passed since the cycle started; over
                // HTTP only a stopped reply ends it.
                while (true) {

                    System.Threading.Thread.Sleep(50);

                    l = getList();
                    if (l.StartsWith("stopped_by_stop_timer")) {
                        g_stopped_by_timer_flg = true;
                        g_readstatus = 0;
                        break;
                    }
                    else if (l.StartsWith("stopped_by_stop_counter")) {
                        g_readstatus = 0;
                        break;
                    }
                    else if (l.StartsWith("stopped")) {
                        break;   //リストは更新したかったのでbreak
                    }

                    if (g_UseLlrp_flg == true) {
                        if (!(RsClass[0].CalcTickSpan(RsClass[0].GetTickCount(), start_time) < g_ms_loop_cycle)) {
                            break;
                        }
                    }
                }
            }

            // Margin test: every fourth cycle raises the power by one step. With start 100 and
            // step 10, cycles 0 to 3 use 100, cycles 4 to 7 use 110 and cycle 9 uses 120. The test
            // ends when the cycle count reaches ARRAY_SIZE, or when the next level would exceed
            // g_max_powerlevel, in which case the previous level is kept.
            if (g_read_mode_0inv_1mem == 2) {  //margin test

                bool MarginTest_END = false;

                if (g_UpdateListView_loop_cnt >= ARRAY_SIZE) {
                    MarginTest_END = true;
                }
                else {

                    if (g_UpdateListView_loop_cnt % 4 == 0) {
                        int save_level_tenth_dbm = g_level_tenth_dbm;

                        g_level_tenth_dbm = g_MarginTest_start_tenthdBm + (g_UpdateListView_loop_cnt / 4) * g_MarginTest_step_tenthdBm;
                        if (g_level_tenth_dbm > g_max_powerlevel) {
                            g_level_tenth_dbm = save_level_tenth_dbm;  //cmb_Levelには旧設定を反映しておく

                            MarginTest_END = true; //level_dbmは変更しないでおく
                            goto CHK_END;
                        }

                        //listViewは追加になってるのでクリアしてない。

                        this.Invoke(new MethodInvoker(delegate ()
                        {
                            // The combo index is computed as (max - level) / 5; for example max
                            // 300 and level 120 give 36.
                            SetPanel_cmbLevel.SelectedIndex = (g_max_powerlevel - g_level_tenth_dbm) / 5;
                        }));

                        // Antenna settings are re-sent after each level change.
                        setAntennaIndividual_onlyEnabled(); //xml res reset
                    }

                    if (g_UseLlrp_flg == false) {
                        startInventory_1time(1);
                    }

                    while (true) {
                        // Uses the same polling as memory-read mode, but every 25 ms.
                        System.Threading.Thread.Sleep(25);

                        l = getList();
                        if (l.StartsWith("stopped_by_stop_timer")) {
                            g_stopped_by_timer_flg = true;
                            g_readstatus = 0;
                            break;
                        }
                        else if (l.StartsWith("stopped_by_stop_counter")) {
                            g_readstatus = 0;
                            break;
                        }
                        else if (l.StartsWith("stopped")) {
                            break;   //リストは更新したかったのでbreak
                        }

                        if (g_UseLlrp_flg == true) {
                            if (!(RsClass[0].CalcTickSpan(RsClass[0].GetTickCount(), start_time) < g_ms_loop_cycle)) {
                                break;
                            }
                        }
                    }
                }

                CHK_END:;
                // Ending the test stops reading; over LLRP the stop request flag is also set.
                if (MarginTest_END) {
                    Log_WriteLine("UpdateListViewThread_sub_read() MarginTest END");
                    g_readstatus = 0;
                    if (g_UseLlrp_flg == true) {
                        g_stopButton_stop_req_flg = true;
                    }
                }
            }


            // The view is refreshed in every mode after the list has been processed.
            update_listview1_text();

            // The sleep pads the cycle to g_ms_loop_cycle. With a 500 ms cycle and 320 ms spent it
            // sleeps 180 ms; with 600 ms spent it sleeps 0 rather than a negative time.
            int ms_proc_inv = RsClass[0].CalcTickSpan(RsClass[0].GetTickCount(), start_time);
            Log_WriteLine("UpdateListViewThread_sub_read() getList()... ms=" + ms_proc_inv);

            int ms_sleep_diff = g_ms_loop_cycle - ms_proc_inv;
            if (ms_sleep_diff < 0) ms_sleep_diff = 0;
            Log_WriteLine("UpdateListViewThread_sub_read() Sleep()...   ms=" + ms_sleep_diff);
            System.Threading.Thread.Sleep(ms_sleep_diff);

            // The read-sound check runs once per cycle, after the sleep.
            sound_play_if_read();

        }
    }
}
