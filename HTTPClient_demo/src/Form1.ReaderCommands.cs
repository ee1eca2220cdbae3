/*
 * Sends control commands to an RFID reader and keeps a shared tag list up to date. Each command
 * either issues an HTTP GET through http_get, where any nonzero result counts as failure, or, when
 * g_UseLlrp_flg is set, calls the matching LlrpClient operation; the command logs the outcome and
 * returns a bool. Reported reads enter the static taglist through update_taglist_from_getlist, and
 * g_taglist_Count is raised alongside every append. g_Access_0r1e2t3u4i names the memory bank
 * currently being read, and it decides which TAGLIST field receives each read's Data. Under LLRP,
 * setAntennaIndividualAll adds the RoSpec that startInventory enables and starts, and
 * stopInventory deletes it again, so the calls must come in that order.
 */
using System;
using System.Windows.Forms;

using System.Net;   //for WebRequest
using System.Net.Sockets;

namespace Example	//HTTP API サンプルプログラム
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Creates the list entries for an EPC that taglist does not yet hold. In per-antenna view
        /// it adds one entry per antenna port, giving Cnt 1 only to the port that read the tag and
        /// 0 to the others, so a later read from any port finds an existing entry. For example,
        /// with 4 ports and Antenna 3 it adds four entries with Cnt 0, 0, 1, 0. Read mode 3 always
        /// splits into ports 1 and 2, whatever the port count. A per-antenna view with a port count
        /// other than 2, 4 or 6 falls through to a single entry.
        /// </summary>
        private static void add_1tag(String Epc, int Rssi, int Phase, int Antenna, int Channel, String Data, int MBank)
        {
            if ((g_listview_per_ant == 1 && g_max_port_num == 2) || (g_read_mode_0inv_1mem == 3))
            {
                add_1tag_sub(Epc, Rssi, Phase, 1, Channel, Data, ((Antenna == 1) ? 1 : 0), MBank);
                add_1tag_sub(Epc, Rssi, Phase, 2, Channel, Data, ((Antenna == 2) ? 1 : 0), MBank);
            }
            else if (g_listview_per_ant == 1 && g_max_port_num == 4)
            {
                add_1tag_sub(Epc, Rssi, Phase, 1, Channel, Data, ((Antenna == 1) ? 1 : 0), MBank);
                add_1tag_sub(Epc, Rssi, Phase, 2, Channel, Data, ((Antenna == 2) ? 1 : 0), MBank);
                add_1tag_sub(Epc, Rssi, Phase, 3, Channel, Data, ((Antenna == 3) ? 1 : 0), MBank);
                add_1tag_sub(Epc, Rssi, Phase, 4, Channel, Data, ((Antenna == 4) ? 1 : 0), MBank);
            }
            else if (g_listview_per_ant == 1 && g_max_port_num == 6)
            {
                add_1tag_sub(Epc, Rssi, Phase, 1, Channel, Data, ((Antenna == 1) ? 1 : 0), MBank);
                add_1tag_sub(Epc, Rssi, Phase, 2, Channel, Data, ((Antenna == 2) ? 1 : 0), MBank);
                add_1tag_sub(Epc, Rssi, Phase, 3, Channel, Data, ((Antenna == 3) ? 1 : 0), MBank);
                add_1tag_sub(Epc, Rssi, Phase, 4, Channel, Data, ((Antenna == 4) ? 1 : 0), MBank);
                add_1tag_sub(Epc, Rssi, Phase, 5, Channel, Data, ((Antenna == 5) ? 1 : 0), MBank);
                add_1tag_sub(Epc, Rssi, Phase, 6, Channel, Data, ((Antenna == 6) ? 1 : 0), MBank);
            }
            else
            {
                // In the single-entry case the entry keeps the reporting antenna and starts with a
                // count of 1.
                add_1tag_sub(Epc, Rssi, Phase, Antenna, Channel, Data, 1, MBank);
            }
        }
        //add_1tag=========================================================================
        private static void add_1tag_sub(String Epc, int Rssi, int Phase, int Antenna, int Channel, String Data, int Cnt, int MBank)
        {
            // Builds one TAGLIST entry with empty text fields and a fresh ARRAY_SIZE array, then
            // appends it. g_taglist_Count is raised at the same time because
            // update_taglist_from_getlist searches only up to that count.
            TAGLIST T0 = new TAGLIST();

            //こことリストに追加
            T0.Epc = Epc;
            // MaxCnt and Cnt start equal, and update_1tag raises both by one for each later read.
            T0.MaxCnt = Cnt;
            T0.Cnt = Cnt;
            T0.Rssi = Rssi;
            T0.Phase = Phase;
            T0.Seen = 0;
            T0.UnSeen = 0;
            // listViewID starts at -1, a value that no list view row index takes.
            T0.listViewID = -1;
            T0.RegFilter = 0;
            T0.UserMemory = "";
            T0.TID = "";
            T0.APassword = "";
            T0.KPassword = "";
            T0.Comment = "";
            T0.Antenna = Antenna;
            T0.Channel = Channel;
            T0.Array = new int[ARRAY_SIZE];
            T0.Status = 0;
            T0.ArrayText = "";

            // Data is filed by the bank held in g_Access_0r1e2t3u4i: 3 goes to user memory, 2 to
            // TID, 1 (EPC-bank data) to Comment, and 0 to the reserved bank. Mode 4 or an empty
            // Data stores nothing.
            if (Data != "" && g_Access_0r1e2t3u4i == 3)
            {    //指定バンク読み出し ユーザメモリ
                T0.UserMemory = Data;
            }
            else if (Data != "" && g_Access_0r1e2t3u4i == 2)
            {    //指定バンク読み出し TID
                T0.TID = Data;
            }
            else if (Data != "" && g_Access_0r1e2t3u4i == 1)
            {    //指定バンク読み出し Comment
                T0.Comment = Data;
            }
            else if (Data != "" && g_Access_0r1e2t3u4i == 0)
            {    //指定バンク読み出し 予約バンク
                // Reserved-bank data is split by length. With 16 characters, such as
                // AAAAAAAABBBBBBBB, the first 8 go to KPassword and the last 8 to APassword. With
                // 8 characters only KPassword is filled, and a READ_ERROR reply marks both fields.
                // Any other length leaves both empty.
                if (Data.Length == 16)
                {
                    T0.KPassword = Data.Substring(0, 8);
                    T0.APassword = Data.Substring(8, 8);
                }
                else if (Data.Length == 8)
                {
                    T0.KPassword = Data.Substring(0, 8);
                }
                else if (Data.StartsWith("READ_ERROR"))
                {
                    T0.KPassword = "READ_ERROR";
                    T0.APassword = "READ_ERROR";
                }
            }


            taglist.Add(T0);
            g_taglist_Count++;
        }


        /// <summary>
        /// Formats a temperature held in hundredths of a degree as a decimal with two fraction
        /// digits. The sign is written first and the value made positive before dividing, so the
        /// fraction never carries its own minus sign. For example, -105 gives "-1.05", 2345 gives
        /// "23.45", and -5 gives "-0.05", where integer division alone would have dropped the sign.
        /// </summary>
        private static String display_temp(int temp)
        {
            String Strings;

            Strings = "";
            if (temp < 0)
            {
                Strings = Strings + "-";
                temp = temp * (-1);
            }
            Strings = Strings + (temp / 100).ToString(); //int型の整数部を作る
            Strings = Strings + ".";
            // The D2 format keeps the leading zero, so 7 hundredths prints as .07 rather than .7.
            Strings = Strings + String.Format("{0:D2}", temp % 100);
            return Strings;
        }

        /// <summary>
        /// Appends one comma-separated line to sensor_taglist.log in the application base
        /// directory, encoded as Shift_JIS. The line holds the local timestamp, the EPC and the
        /// scaled sensor values. Temperature and humidity are in hundredths and pressure in tenths,
        /// so humid 4567 prints 45.67 and pres 10132 prints 1013.2. Illuminance is written
        /// unchanged.
        /// </summary>
        private static void add_sensor_tag_log(String str_Epc, int temp, int humid, int pres, int ill)
        {
            System.IO.StreamWriter sw;

            String str;
            str = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") +
                  "," + str_Epc +
                  "," + display_temp(temp) +
                  "," + humid / 100 + "." + String.Format("{0:D2}", (humid % 100)) +
                  "," + pres / 10 + "." + (pres % 10) +
                  "," + ill;

            //ログファイル openappend
            String strPath = System.AppDomain.CurrentDomain.BaseDirectory + "sensor_taglist.log";
            // Passing true for append creates the file if it is missing and writes at its end. The
            // writer is opened and closed on every call.
            sw = new System.IO.StreamWriter(strPath, true, System.Text.Encoding.GetEncoding("shift_jis"));

            //ログファイル write Line
            sw.WriteLine(str);

            //ログファイル write close
            sw.Close();
        }


        //update_1tag*******************************************************************
        private static void update_1tag(int ID_found, String Epc, int Rssi, int Phase, int Antenna, int Channel, String Data, int MBank)
        {
            // Both counters grow by one per read, while RSSI, phase, antenna and channel are
            // replaced by the latest read. Seen and UnSeen are not touched here. When the view is
            // not per antenna, the entry's Antenna therefore follows the last port that saw the
            // tag.
            taglist[ID_found].MaxCnt = taglist[ID_found].MaxCnt + 1;
            taglist[ID_found].Cnt = taglist[ID_found].Cnt + 1;
            taglist[ID_found].Rssi = Rssi;
            taglist[ID_found].Phase = Phase;
            taglist[ID_found].Antenna = Antenna;
            taglist[ID_found].Channel = Channel;
            // Uses the same bank routing as add_1tag_sub, but on an existing entry. An empty Data
            // keeps whatever an earlier read stored.
            if (Data != "" && g_Access_0r1e2t3u4i == 3)
            {    //指定バンク読み出し ユーザメモリ
                taglist[ID_found].UserMemory = Data;
            }
            else if (Data != "" && g_Access_0r1e2t3u4i == 2)
            {    //指定バンク読み出し TID
                taglist[ID_found].TID = Data;
            }
            else if (Data != "" && g_Access_0r1e2t3u4i == 1)
            {    //指定バンク読み出し Comment
                taglist[ID_found].Comment = Data;
            }
            else if (Data != "" && g_Access_0r1e2t3u4i == 0)
            {    //指定バンク読み出し 予約バンク
                // A reserved-bank reply of any other length leaves the earlier passwords in place.
                if (Data.Length == 16)
                {
                    taglist[ID_found].KPassword = Data.Substring(0, 8);
                    taglist[ID_found].APassword = Data.Substring(8, 8);
                }
                else if (Data.Length == 8)
                {
                    taglist[ID_found].KPassword = Data.Substring(0, 8);
                }
                else if (Data.StartsWith("READ_ERROR"))
                {
                    taglist[ID_found].KPassword = "READ_ERROR";
                    taglist[ID_found].APassword = "READ_ERROR";
                }
            }
        }
        //update_list
        public static void update_taglist_from_getlist(String Epc, int Rssi, int Phase, int Antenna, int Channel, String Data, int MBank)
        {
            // Takes one reported read. It logs only in debug mode, then either updates the first
            // matching entry or creates new entries.
            if (g_debug == 1)
                Log_WriteLine("update_taglist_from_getlist()... Epc=" + Epc + " Data=" + Data);

            int found = -1;
            int i;
            // Searches the first g_taglist_Count entries in order. A match needs the same EPC and,
            // in per-antenna view, the same antenna. With g_listview_per_ant 0 the antenna is
            // ignored, so only one entry per EPC is kept.
            for (i = 0; i < g_taglist_Count; i++)
            {
                if (taglist[i].Epc == Epc && (taglist[i].Antenna == Antenna || g_listview_per_ant == 0))
                {
                    found = i;
                    break;
                }
            }

            // On no match, add_1tag appends one or more entries, so g_taglist_Count - 1 is the
            // last one added. In per-antenna view that is the highest port's entry, not
            // necessarily the reporting antenna's.
            if (found == -1)
            {
                add_1tag(Epc, Rssi, Phase, Antenna, Channel, Data, MBank);
                found = g_taglist_Count - 1;
            }
            else
            {
                update_1tag(found, Epc, Rssi, Phase, Antenna, Channel, Data, MBank);
            }
        }


        //***********************************************************************
        //*reset
        //***********************************************************************
        private bool resetModule()
        {
            // Resets the module over HTTP, or restores factory defaults over LLRP.
            // g_resetModule_ErrMsg is cleared first so that callers see only this call's message.
            Log_WriteLine("resetModule()... ");
            g_resetModule_ErrMsg = "";
            if (!g_UseLlrp_flg)
            {
                int i = http_get("/reader/module/004reset");
                if (i != 0)
                {
                    // Response code 9997 sets a user message asking for the embedded application
                    // setting to be disabled. Any other nonzero code fails with an empty message.
                    if (i == 9997) g_resetModule_ErrMsg = "組込アプリケーションの設定を無効に設定してください。";
                    goto ERROR_END;
                }
            }
            else
            {
                if (!LlrpClient.resetToFactoryDefault())
                    goto ERROR_END;
            }

            Log_WriteLine("SUCCESS: resetModule()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: resetModule()");
            return false;
        }

        private bool setGpiEnable()
        {
            // Only LLRP needs a GPI configuration step; over HTTP this succeeds without contacting
            // the reader.
            Log_WriteLine("setGpiEnable()... ");
            if (g_UseLlrp_flg)
                return LlrpClient.setReaderConfigGpiConfig();
            else
                return true;
        }

        private bool setAntennaCommon()
        {
            // Sends the settings shared by all antennas: session, tag population, channel index
            // and mode index.
            Log_WriteLine("setAntennaCommon()... ");
            if (!g_UseLlrp_flg)
            {
                // A dwell time of 10 or more means a fixed dwell time, so auto dwell is turned
                // off. Below 10, auto dwell is turned on, and setAntennaIndividual then leaves out
                // the dwelltime parameter to match.
                if (g_dwelltime >= 10)
                {
                    if (http_get("/reader/antenna/common/006setconfig?session=" + g_session + "&population=" + g_tag_population + "&channelindex=" + g_channel_index + "&modeindex=" + g_modeindex + "&auto_dwelltime=0") != 0)
                        goto ERROR_END;
                }
                else
                {
                    if (http_get("/reader/antenna/common/006setconfig?session=" + g_session + "&population=" + g_tag_population + "&channelindex=" + g_channel_index + "&modeindex=" + g_modeindex + "&auto_dwelltime=1") != 0)
                        goto ERROR_END;
                }
            }
            else
            {
                // Under LLRP a channel index of 0 is replaced by 1 in both the global and the
                // channel combo box, so the change lasts for later calls and shows on screen. The
                // LLRP call also carries the power level.
                if (g_channel_index == 0)
                {
                    g_channel_index = 1;
                    SetPanel_cmbChannel.SelectedIndex = 1;
                }
                if (!LlrpClient.setReaderConfigCommon(g_session, g_tag_population, g_channel_index, g_modeindex, g_level_tenth_dbm))
                    goto ERROR_END;
            }
            Log_WriteLine("SUCCESS: setAntennaCommon()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: setAntennaCommon()");
            return false;
        }


        private bool setAntennaIndividualAll()
        {
            // Configures ports 1 to g_max_port_num in order and stops at the first failure,
            // leaving the later ports unconfigured.
            int ant;
            for (ant = 1; ant <= g_max_port_num; ant++)
            {
                if (!setAntennaIndividual(ant))
                    goto ERROR_END;
            }
            // Under LLRP the RoSpec is deleted and added again after the antenna settings, so the
            // new spec reflects them. startInventory needs this RoSpec to exist.
            if (g_UseLlrp_flg)
            {
                if (!LlrpClient.deleteRoSpec())
                    goto ERROR_END;
                if (!LlrpClient.addRoSpec())
                    goto ERROR_END;
            }
            Log_WriteLine("SUCCESS: setAntennaIndividualAll()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: setAntennaIndividualAll()");
            return false;
        }
        private bool setAntennaIndividual_onlyEnabled()
        {
            // Walks ports 1 to 6 regardless of g_max_port_num and configures only ports whose use
            // flag is 1. Unlike setAntennaIndividualAll, it does not rebuild the LLRP RoSpec.
            int ant;
            int ant_use;
            for (ant = 1; ant <= 6; ant++)
            {
                ant_use = 0;
                if (ant == 1) ant_use = g_ant1_use;
                if (ant == 2) ant_use = g_ant2_use;
                if (ant == 3) ant_use = g_ant3_use;
                if (ant == 4) ant_use = g_ant4_use;
                if (ant == 5) ant_use = g_ant5_use;
                if (ant == 6) ant_use = g_ant6_use;
                if (ant_use == 1)
                {
                    if (!setAntennaIndividual(ant))
                        goto ERROR_END;
                }
            }
            Log_WriteLine("SUCCESS: setAntennaIndividual_onlyEnabled()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: setAntennaIndividual_onlyEnabled()");
            return false;
        }
        private bool setAntennaIndividual(int ant)
        {
            Log_WriteLine("setAntennaIndividual()... ant=" + ant);
            // Picks the use flag for the port. A port outside 1 to 6 keeps 0 and is sent as
            // disabled.
            int ant_use = 0;
            if (ant == 1) ant_use = g_ant1_use;
            if (ant == 2) ant_use = g_ant2_use;
            if (ant == 3) ant_use = g_ant3_use;
            if (ant == 4) ant_use = g_ant4_use;
            if (ant == 5) ant_use = g_ant5_use;
            if (ant == 6) ant_use = g_ant6_use;

            if (!g_UseLlrp_flg)
            {
                if (g_dwelltime >= 10)
                {
                    // With g_dwelltime_separate_flg set, each port uses its own g_dwelltime1 to
                    // g_dwelltime6 instead of the shared value. A port outside 1 to 6 matches no
                    // branch, sends nothing and still returns true.
                    if (g_dwelltime_separate_flg == 0)
                    {
                        if (http_get("/reader/antenna/" + ant + "/008setconfig?antennastatus=" + ant_use + "&powerlevel=" + g_level_tenth_dbm + "&dwelltime=" + g_dwelltime + "&sensibility=" + g_filter_rssi) != 0)
                            goto ERROR_END;
                    }
                    else
                    {
                        if (ant == 1)
                            if (http_get("/reader/antenna/" + ant + "/008setconfig?antennastatus=" + ant_use + "&powerlevel=" + g_level_tenth_dbm + "&dwelltime=" + g_dwelltime1 + "&sensibility=" + g_filter_rssi) != 0) goto ERROR_END;
                        if (ant == 2)
                            if (http_get("/reader/antenna/" + ant + "/008setconfig?antennastatus=" + ant_use + "&powerlevel=" + g_level_tenth_dbm + "&dwelltime=" + g_dwelltime2 + "&sensibility=" + g_filter_rssi) != 0) goto ERROR_END;
                        if (ant == 3)
                            if (http_get("/reader/antenna/" + ant + "/008setconfig?antennastatus=" + ant_use + "&powerlevel=" + g_level_tenth_dbm + "&dwelltime=" + g_dwelltime3 + "&sensibility=" + g_filter_rssi) != 0) goto ERROR_END;
                        if (ant == 4)
                            if (http_get("/reader/antenna/" + ant + "/008setconfig?antennastatus=" + ant_use + "&powerlevel=" + g_level_tenth_dbm + "&dwelltime=" + g_dwelltime4 + "&sensibility=" + g_filter_rssi) != 0) goto ERROR_END;
                        if (ant == 5)
                            if (http_get("/reader/antenna/" + ant + "/008setconfig?antennastatus=" + ant_use + "&powerlevel=" + g_level_tenth_dbm + "&dwelltime=" + g_dwelltime5 + "&sensibility=" + g_filter_rssi) != 0) goto ERROR_END;
                        if (ant == 6)
                            if (http_get("/reader/antenna/" + ant + "/008setconfig?antennastatus=" + ant_use + "&powerlevel=" + g_level_tenth_dbm + "&dwelltime=" + g_dwelltime6 + "&sensibility=" + g_filter_rssi) != 0) goto ERROR_END;
                    }
                }
                else
                {
                    // Auto dwell was selected in setAntennaCommon, so no dwelltime is sent.
                    if (http_get("/reader/antenna/" + ant + "/008setconfig?antennastatus=" + ant_use + "&powerlevel=" + g_level_tenth_dbm + "&sensibility=" + g_filter_rssi) != 0)
                        goto ERROR_END;
                }
            }
            else
            {
                // Under LLRP only enabled ports are configured; a disabled port sends nothing and
                // counts as success.
                if (ant_use == 1)
                {
                    if (!LlrpClient.setReaderConfigIndividual(ant, g_channel_index, g_level_tenth_dbm))
                        goto ERROR_END;
                }
            }
            Log_WriteLine("SUCCESS: setAntennaIndividual()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: setAntennaIndividual()");
            return false;
        }
        //***********************************************************************
        //*filterセット
        //***********************************************************************
        private bool setEpcFilter(int EnFlg, string Epc, int chan1to3, int mb, int start, int masklen_bit)
        {
            // chan1to3 selects the filter slot, mb the memory bank, start the first bit and
            // masklen_bit the mask length. EnFlg switches the filter on or off.
            Log_WriteLine("setEpcFilter()... EnFlg=" + EnFlg + " Epc=" + Epc + " chan1to3=" + chan1to3 + " mb=" + mb + " start=" + start + " masklen_bit=" + masklen_bit);

            if (!g_UseLlrp_flg)
            {
                // An empty Epc is sent as the mask 00, so the f_mask parameter is never empty.
                if (http_get("/reader/antenna/common/filter/" + chan1to3 + "/010setconfig?&filterstatus=" + EnFlg + "&f_memorybank=" + mb + "&f_start_bit=" + start + "&f_mask=" + ((Epc == "") ? "00" : Epc) + "&f_masklen_bit=" + masklen_bit) != 0)
                    goto ERROR_END;
            }
            else
            {
                // Over LLRP only slot 1 reaches the reader, and only EnFlg and Epc are used. Other
                // slots are logged as skipped and still return true.
                if (chan1to3 == 1)
                {
                    if (!LlrpClient.setReaderConfigFilter(EnFlg, Epc))
                        goto ERROR_END;
                }
                else
                {
                    Log_WriteLine("Skip setEpcFilter() （未実装項目）");
                }
            }

            Log_WriteLine("SUCCESS: setEpcFilter()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: setEpcFilter()");
            return false;
        }
        //setEpcFilter_default
        private bool setEpcFilter(int EnFlg, string Epc, int chan1to3, int mb, int start)
        {
            // Derives the mask length from the hex string at 4 bits per character, so "3000" gives
            // 16 bits. Epc must not be null here because its Length is read.
            return setEpcFilter(EnFlg, Epc, chan1to3, mb, start, (Epc.Length * 4));
        }


        //***********************************************************************
        //*setinvconfig
        //***********************************************************************
        private bool set_inv_config(int mode0or1)
        {
            // Sends the stop timer, stop counter, sleep rate, power-save timer and trigger for
            // inventory. get_chanid_flg is 1 in both requests.
            Log_WriteLine("set_inv_config()... mode=" + mode0or1);
            if (!g_UseLlrp_flg)
            {
                int max_read_sec;
                // A 2-port reader with g_max_read_sec 0 gets a 60-second stop timer; in every
                // other case the configured value is sent unchanged.
                if (g_max_port_num == 2 && g_max_read_sec == 0)
                {
                    max_read_sec = 60;
                }
                else
                {
                    max_read_sec = g_max_read_sec;
                }

                if (mode0or1 == 0)
                {
                    if (http_get("/reader/inventory/012setconfig?stop_timer=" + max_read_sec + "&stop_counter=" + g_max_read_counter + "&get_chanid_flg=1&sleep_rate=" + g_sleep_rate + "&psave_timer=" + g_psave_timer + "&trigger=" + g_trigger) != 0)
                        goto ERROR_END;
                }
                else
                {
                    // Any mode0or1 other than 0 forces trigger 0 in place of g_trigger.
                    if (http_get("/reader/inventory/012setconfig?stop_timer=" + max_read_sec + "&stop_counter=" + g_max_read_counter + "&get_chanid_flg=1&sleep_rate=" + g_sleep_rate + "&psave_timer=" + g_psave_timer + "&trigger=0") != 0)
                        goto ERROR_END;
                }
            }
            else
            {
                // LLRP has no equivalent for these timer, counter and sleep settings, so this
                // branch only logs and reports success.
                Log_WriteLine("Skip set_inv_config() （未実装項目）timer counter sleep_rateの設定機能がLLRPにない");
            }

            Log_WriteLine("SUCCESS: set_inv_config()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: set_inv_config()");
            return false;
        }

        //***********************************************************************
        //*startInventory
        //***********************************************************************
        private bool startInventory(int continue_flg)
        {
            // continue_flg is passed only in the HTTP request; the LLRP branch does not use it.
            Log_WriteLine("startInventory()... for inventory continue=" + continue_flg);
            if (g_UseLlrp_flg)
            {
                // The RoSpec must be enabled before it is started. Both calls need the RoSpec
                // added by setAntennaIndividualAll, because stopInventory deletes it.
                if (!LlrpClient.enableRoSpec())
                    goto ERROR_END;

                if (!LlrpClient.startRoSpec())
                    goto ERROR_END;
            }
            else
            {
                if (http_get("/reader/inventory/013start?continue=" + continue_flg) != 0)
                    goto ERROR_END;
            }
            Log_WriteLine("SUCCESS: startInventory()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: startInventory()");
            return false;
        }

        //***********************************************************************
        //*stopInventory
        //***********************************************************************
        private bool stopInventory()
        {
            Log_WriteLine("stopInventory()... for inventory");
            if (!g_UseLlrp_flg)
            {
                if (http_get("/reader/inventory/016stop") != 0)
                    goto ERROR_END;
            }
            else
            {
                // Stops the RoSpec, then deletes it, then deletes the AccessSpec; the first
                // failure skips the remaining steps. Afterwards both specs must be added again
                // before the next LLRP inventory or memory read.
                if (!LlrpClient.stopRoSpec())
                    goto ERROR_END;
                if (!LlrpClient.deleteRoSpec())
                    goto ERROR_END;
                if (!LlrpClient.deleteAccessSpec())
                    goto ERROR_END;
            }
            Log_WriteLine("SUCCESS: stopInventory()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: stopInventory()");
            return false;
        }

        //***********************************************************************
        //*serial_close
        //***********************************************************************
        private bool serialClose()
        {
            // The close request is sent only on a serial connection; otherwise this logs and
            // returns false without sending anything.
            Log_WriteLine("serialClose()...");
            if (g_UseSerial_flg)
            {
                int response_code = http_get("/reader/module/099serial_close");
                if (response_code == 0)
                {
                    Log_WriteLine("SUCCESS: serialClose()");
                    return true;
                }
                else
                {
                    Log_WriteLine("ERROR: serialClose() response_code=" + response_code);
                    return false;
                }
            }
            else
            {
                Log_WriteLine("serialClose()... cannot close serial via http.");
                return false;
            }
        }
        //***********************************************************************
        //*getGpiBulk
        //***********************************************************************
        private bool getGpiBulk(ref int val1, ref int val2, ref int val3, ref int val4, ref int val5, ref int val6)
        {
            // Fills val1 to val6 with the six GPI levels, each 0, 1 or -1.
            Log_WriteLine("getGpiBulk()...");
            if (!g_UseLlrp_flg)
            {
                String str = "";
                // Looks up the keys gpi1 to gpi6 in the reply with json_get. Any value other than
                // the strings "0" and "1", including a missing key, becomes -1.
                if (http_get("/reader/module/061getgpi", ref str) == 0)
                {
                    int i;
                    for (i = 1; i <= 6; i++)
                    {
                        String StrValue = json_get(str, "gpi" + i);
                        int Value = -1;
                        if (StrValue == "0") Value = 0;
                        if (StrValue == "1") Value = 1;
                        switch (i)
                        {
                            case 1: val1 = Value; break;
                            case 2: val2 = Value; break;
                            case 3: val3 = Value; break;
                            case 4: val4 = Value; break;
                            case 5: val5 = Value; break;
                            case 6: val6 = Value; break;
                        }
                    }
                    goto SUCCESS;
                }
            }
            else
            {
                // The LLRP call's result is not checked, so this branch always reports success
                // with whatever values the call left.
                LlrpClient.getReaderConfigGpiState(ref val1, ref val2, ref val3, ref val4, ref val5, ref val6);
                goto SUCCESS;
            }
            // Reached only when the HTTP request failed; the error path then sets all six outputs
            // to -1.
            goto ERROR_END;

        SUCCESS:
            Log_WriteLine("SUCCESS: getGpiBulk() " + val1 + " " + val2 + " " + val3 + " " + val4 + " " + val5 + " " + val6);
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: getGpiBulk()");
            val1 = -1;
            val2 = -1;
            val3 = -1;
            val4 = -1;
            val5 = -1;
            val6 = -1;
            return false;
        }
        //***********************************************************************
        //*setGpoBulk
        //***********************************************************************
        private bool setGpoBulk(int val1, int val2, int val3, int val4, int val5, int val6)
        {
            // Only the values 0 and 1 are sent; any other value leaves that output out of the
            // request.
            Log_WriteLine("setGpoBulk()..." + val1 + " " + val2 + " " + val3 + " " + val4 + " " + val5 + " " + val6);
            if (!g_UseLlrp_flg)
            {
                //パラメタ組立
                String Query = "/reader/module/062setgpo?";
                int i;
                for (i = 1; i <= 6; i++)
                {
                    switch (i)
                    {
                        case 1: if (val1 == 0 || val1 == 1) { Query = Query + "gpo1=" + val1 + "&"; } break;
                        case 2: if (val2 == 0 || val2 == 1) { Query = Query + "gpo2=" + val2 + "&"; } break;
                        case 3: if (val3 == 0 || val3 == 1) { Query = Query + "gpo3=" + val3 + "&"; } break;
                        case 4: if (val4 == 0 || val4 == 1) { Query = Query + "gpo4=" + val4 + "&"; } break;
                        case 5: if (val5 == 0 || val5 == 1) { Query = Query + "gpo5=" + val5 + "&"; } break;
                        case 6: if (val6 == 0 || val6 == 1) { Query = Query + "gpo6=" + val6 + "&"; } break;
                    }
                }
                // If no value was 0 or 1, returns false without sending a request and without
                // writing the ERROR log line.
                if (Query == "/reader/module/062setgpo?") return false;
                // Drops the trailing ampersand. For example, values (1, -1, 0, -1, -1, -1) produce
                // /reader/module/062setgpo?gpo1=1&gpo3=0.
                Query = Query.Substring(0, Query.Length - 1);

                if (http_get(Query) == 0)
                {
                    goto SUCCESS;
                }
            }
            else
            {
                // Under LLRP all six values are passed through without the 0/1 check, and the
                // result is not checked.
                LlrpClient.setReaderConfigGpoData(val1, val2, val3, val4, val5, val6);
                goto SUCCESS;
            }
            goto ERROR_END;

        SUCCESS:
            Log_WriteLine("SUCCESS: setGpoBulk()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: setGpoBulk()");
            return false;
        }

        //***********************************************************************
        //*getList
        //***********************************************************************
        private string getList()
        {
            // Returns g_inventory_status_message, which is cleared before the request so that text
            // from an earlier call is not returned. The same field is returned after a failure.
            Log_WriteLine("getList()... ");
            if (!g_UseLlrp_flg)
            {
                g_inventory_status_message = "";
                // Read mode 1 fetches the access-read list; every other mode fetches the inventory
                // list.
                if (g_read_mode_0inv_1mem == 1)
                {
                    if (http_get("/reader/access/read/024getlist") != 0)
                        goto ERROR_END;
                }
                else
                {
                    if (http_get("/reader/inventory/014getlist") != 0)
                        goto ERROR_END;
                }
            }
            else
            {
                // Under LLRP no request is sent and an empty string is returned.
                g_inventory_status_message = "";
            }
            Log_WriteLine("SUCCESS: getList() " + g_inventory_status_message);
            return g_inventory_status_message;

        ERROR_END:
            Log_WriteLine("ERROR: getList()");
            return g_inventory_status_message;
        }

        //g_Access_0r1e2t3u4i切換
        private static int change_g_Access_0r1e2t3u4i()
        {
            // Picks the next bank to read by stepping down 3, 2, 1, 0 and wrapping back to 3,
            // skipping any bank whose configured byte count is 0. When all counts are 0 it returns
            // 4, the inventory-only mode, without entering the loop. For example, from 3 with usr
            // 8, tid 0, epc 0 and rsv 4, it skips 2 and 1 and returns 0. Starting from 4, the
            // first candidate is 3. The loop ends only when it reaches a bank with a nonzero
            // count.
            int i = g_Access_0r1e2t3u4i;
            if (g_usr_bytes + g_tid_bytes + g_rsv_bytes + g_epc_bytes == 0)
            {
                i = 4;
                return i;
            }
            while (true)
            {
                i = i - 1;
                if (i < 0) i = 3;
                switch (i)
                {
                    case 0: if (g_rsv_bytes != 0) return i; break;
                    case 1: if (g_epc_bytes != 0) return i; break;
                    case 2: if (g_tid_bytes != 0) return i; break;
                    case 3: if (g_usr_bytes != 0) return i; break;
                    default: break;
                }
            }
        }

        //***********************************************************************
        //*1秒に1回以下の頻度でこれを呼び出して、リーダの指定バンク読み出し設定を、rsv,tid,userメモリを切り替える
        //***********************************************************************
        private bool setMemoryReadConfig_change()
        {
            // The bank switches only when g_UpdateListView_loop_cnt is a multiple of 6, including
            // 0. Called at most once a second, this keeps each bank for six calls.
            int new_g_Access_0r1e2t3u4i = g_Access_0r1e2t3u4i;
            int MBank = -1;
            int readWord = 0;

            if ((g_UpdateListView_loop_cnt % 6) == 0)
            {
                new_g_Access_0r1e2t3u4i = change_g_Access_0r1e2t3u4i();
                Log_WriteLine("setMemoryReadConfig_change()... change g_Access_0r1e2t3u4i from " + g_Access_0r1e2t3u4i + " to " + new_g_Access_0r1e2t3u4i);
                // readWord is the byte count halved because reads are counted in 16-bit words. For
                // example, 12 TID bytes read 6 words, and an odd count such as 5 is cut to 2.
                // g_read_target_label receives the text for the new target.
                switch (new_g_Access_0r1e2t3u4i)
                {
                    case 0: MBank = 0x00; readWord = g_rsv_bytes / 2; g_read_target_label = "（ﾊﾟｽﾜｰﾄﾞ " + g_rsv_bytes.ToString() + "ﾊﾞｲﾄ ﾘｰﾄﾞ実行）"; break;      //指定バンク読み出し 予約バンク
                    case 1: MBank = 0x01; readWord = g_epc_bytes / 2; g_read_target_label = "（EPC " + g_epc_bytes.ToString() + "ﾊﾞｲﾄ ﾘｰﾄﾞ実行）"; break;      //指定バンク読み出し epc
                    case 2: MBank = 0x02; readWord = g_tid_bytes / 2; g_read_target_label = "（TID  " + g_tid_bytes.ToString() + "ﾊﾞｲﾄ ﾘｰﾄﾞ実行）"; break;      //指定バンク読み出し tid
                    case 3: MBank = 0x03; readWord = g_usr_bytes / 2; g_read_target_label = "（ﾕｰｻﾞﾒﾓﾘ  " + g_usr_bytes.ToString() + "ﾊﾞｲﾄ ﾘｰﾄﾞ実行）"; break;      //指定バンク読み出し user_memory
                    // Mode 4 means plain inventory. Under LLRP the AccessSpec is deleted; in
                    // either case the mode is stored and no read configuration is sent.
                    default: new_g_Access_0r1e2t3u4i = 4; g_read_target_label = "（ｲﾝﾍﾞﾝﾄﾘ実行）";      //メモリリードの設定を解除
                        {
                            if (g_UseLlrp_flg)
                            {
                                LlrpClient.deleteAccessSpec();
                            }
                            g_Access_0r1e2t3u4i = new_g_Access_0r1e2t3u4i;
                            goto SUCCESS;
                        }
                }
                // g_Access_0r1e2t3u4i changes only after the new bank is accepted. If this fails,
                // incoming Data keeps being filed under the old bank.
                if (!setMemoryReadConfig_1time(MBank, 0, readWord))
                {
                    Log_WriteLine("ERROR: setMemoryReadConfig_change()");
                    return false;
                }
                g_Access_0r1e2t3u4i = new_g_Access_0r1e2t3u4i;
            }
            else
            {
                Log_WriteLine("setMemoryReadConfig_change()... no change g_Access_0r1e2t3u4i=" + g_Access_0r1e2t3u4i);
            }
        SUCCESS:
            Log_WriteLine("SUCCESS: setMemoryReadConfig_change()");
            return true;
        }
        //***********************************************************************
        //*setMemoryReadConfig_1time
        //***********************************************************************
        private bool setMemoryReadConfig_1time(int MBank, int startWord, int readWord)
        {
            // Sets the bank, start word and word count that each read returns, together with the
            // access password.
            Log_WriteLine("setMemoryReadConfig_1time()...");
            if (!g_UseLlrp_flg)
            {
                if (http_get("/reader/access/read/022setconfig?r_memorybank=" + MBank + "&r_start_word=" + startWord + "&r_readlen_word=" + readWord + "&r_access_password=" + g_access_password) != 0)
                    goto ERROR_END;
            }
            else
            {
                // Under LLRP the old AccessSpec is deleted before the new one is added and
                // enabled. The second EPC filter string is applied only when g_epc_filter_flg2 is
                // 1.
                if (!LlrpClient.deleteAccessSpec())
                    goto ERROR_END;

                if (!LlrpClient.addAccessSpec(2, MBank, startWord, readWord, g_access_password, (g_epc_filter_flg2 == 1) ? g_epc_filter_string2 : "", ""))
                    goto ERROR_END;

                if (!LlrpClient.enableAccessSpec())
                    goto ERROR_END;
            }
            Log_WriteLine("SUCCESS: setMemoryReadConfig_1time()");
            return true;

        ERROR_END:
            Log_WriteLine("ERROR: setMemoryReadConfig_1time()");
            return false;
        }

        //change_listView1_column_header
        private void change_listView1_column_header(int i)
        {
            // Rebuilds the columns through Invoke so the work runs on the UI thread. i follows the
            // g_Access_0r1e2t3u4i numbering: 0 shows the password columns, 1 EPC and Comment, 2
            // TID, 3 user memory, and 4 all four.
            this.Invoke(new MethodInvoker(delegate()
            {
                listView1.Columns.Clear();
                listView1.Columns.Add("Antenna", 120);
                if (i == 0)
                {
                    listView1.Columns.Add("kill", 100);
                    listView1.Columns.Add("access", 100);
                }
                else if (i == 1)
                {
                    // Widths scale with the byte count at two hex characters per byte and 11 or 10
                    // pixels per character. For example, 8 EPC bytes give 8*2*11 = 176 pixels.
                    listView1.Columns.Add("EPC", g_epc_bytes * 2 * 11);
                    listView1.Columns.Add("Comment", g_epc_bytes * 2 * 10);
                }
                else if (i == 2)
                {
                    listView1.Columns.Add("TID", g_tid_bytes * 2 * 11);
                }
                else if (i == 3)
                {
                    listView1.Columns.Add("UserMemory", g_usr_bytes * 2 * 10);
                }
                else if (i == 4)
                {
                    listView1.Columns.Add("EPC", 100);
                    listView1.Columns.Add("Comment", 70);
                    listView1.Columns.Add("TID", 220);
                    listView1.Columns.Add("UserMemory", 150);
                }
                listView1.Columns.Add("RSSI", 66);
                listView1.Columns.Add("Phase", 51);
                listView1.Columns.Add("Seen", 50);
                if (SetPanel_chkado.Checked == true)
                {
                    listView1.Columns.Add("UnSeen", 60);
                }
                if (SetPanel_chkChannel.Checked == true)
                {
                    listView1.Columns.Add("Channel", 61);
                }
                else
                {
                    // The Channel column is always added, at width 0 when hidden, so the column
                    // after it keeps its position whether or not channels are shown.
                    listView1.Columns.Add("Channel", 0);     //内部パラメタ用のコラム 非表示にする
                }

                //通過状態
                listView1.Columns.Add("", 0);
            }
           ));
        }


        //*startInventory_1time=============================================================
        private bool startInventory_1time(int async)
        {
            // continue is 0 only on the first loop pass (g_UpdateListView_loop_cnt 0) and 1
            // afterwards. This command is sent over HTTP in every mode, with no LLRP branch.
            int continue_flg = (g_UpdateListView_loop_cnt == 0) ? 0 : 1;

            Log_WriteLine("startInventory_1time()... async=" + async + " continue=" + continue_flg);
            int response_code = http_get("/reader/inventory/017start_1time?async=" + async + "&continue=" + continue_flg);
            if (response_code == 0)
            {
                Log_WriteLine("SUCCESS: startInventory_1time()");
                return true;
            }
            else
            {
                Log_WriteLine("ERROR: startInventory_1time() response_code=" + response_code);
                return false;
            }
        }
        //*status==================================================================
        private string getInvStatusTime()
        {
            // Over HTTP this returns g_inventory_status_message, cleared before the status request
            // so that text from an earlier call is not returned. Under LLRP it returns an empty
            // string.
            if (!g_UseLlrp_flg)
            {
                Log_WriteLine("getInvStatusTime()... ");
                g_inventory_status_message = "";
                int response_code = http_get("/reader/inventory/015status");
                Log_WriteLine("getInvStatusTime() g_inventory_status_message=" + g_inventory_status_message);
                return g_inventory_status_message;
            }
            else
            {
                return "";      //LLRPではサポートしていない機能
            }
        }

        //*startMemoryRead_1time=============================================================
        private bool startMemoryRead_1time(int async)
        {
            if (!g_UseLlrp_flg)
            {
                // continue is 0 for the first two loop passes (count 0 or 1) and whenever
                // g_readstatus is 0; otherwise it is 1.
                int continue_flg = (g_UpdateListView_loop_cnt <= 1) ? 0 : 1;
                if (g_readstatus == 0) continue_flg = 0;

                Log_WriteLine("startMemoryRead_1time()... async=" + async + " continue=" + continue_flg);
                int response_code = http_get("/reader/access/read/027start_1time?async=" + async + "&continue=" + continue_flg);
                if (response_code == 0)
                {
                    Log_WriteLine("SUCCESS: startMemoryRead_1time()");
                    return true;
                }
                else
                {
                    Log_WriteLine("ERROR: startMemoryRead_1time() response_code=" + response_code);
                    return false;
                }
            }
            else      //LLRPではサポートされていないが、指定バンクリードの目的は達成できる
            {
                // Under LLRP the one-shot read is done by running an inventory for 600 ms, during
                // which the enabled AccessSpec does the reads, and then stopping it. stopInventory
                // also deletes the RoSpec and AccessSpec.
                Log_WriteLine("startMemoryRead_1time()... startInventory()");
                if (!startInventory(0))      //continue==0を使用する
                    return false;
                System.Threading.Thread.Sleep(600);
                Log_WriteLine("startMemoryRead_1time()... stopInventory()");
                if (!stopInventory())
                    return false;
                else
                    return true;
            }
        }
    }
}
