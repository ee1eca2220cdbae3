/*
 * Validates reader settings taken from request parameters, stores them in the shared g_NowSetting
 * record, and, when an inventory-plus-access run of the matching kind is active, pushes them to
 * the device at once. Each public-facing Set* method follows the same sequence: parse and
 * range-check every parameter, fail with 1 and g_invalid_p_name set on the first bad one, count
 * each field whose value differs, then overwrite g_NowSetting. The *_sub helpers read only
 * g_NowSetting, fill payload bytes from offset 4 of the matching BytesSend buffer and call
 * BytesSendRecv once per buffer. SetInventory can also start or stop the run through
 * Process_0x3start and Process_0x6stop, depending on the trigger.
 */
using System;
using System.Net.Sockets;
using System.IO.Ports;
using Microsoft.Win32;
using System.Collections;
using System.Collections.Generic;
using System.Net;               // IPAddress

namespace MineZa
{
    public partial class RsClass
    {
        // --------------------------------------------------------------------------------
        // Inventory設定
        // out  ...rc                           int     0:正常         1:異常()
        // --------------------------------------------------------------------------------
        private Int32 SetInventory()
        {
            // Locals hold the parsed values so g_NowSetting is left unchanged until every check
            // below has passed.
            int i_get_id_flg = 0;
            int i_get_rssi_flg = 0;
            int i_get_phase_flg = 0;
            int i_get_antid_flg = 0;
            int i_get_chanid_flg = 0;
            int i_get_seentime_flg = 0;
            int i_stop_timer = 0;
            int i_stop_counter = 0;
            int i_sleep_rate = 0;
            int i_psave_timer = 0;
            int i_trigger = 0;
            int i_trigger_action = 0;
            int i_trigger_stop_delay = 0;

            
            // Each call gets the parameter name, an inclusive allowed range and the current stored
            // value; on a false result the method returns 1 at once, so later parameters are not
            // looked at and nothing has been stored yet.
            if (convert_para_value_str2int("get_id_flg", 0, 1, ref i_get_id_flg, g_NowSetting.get_id_flg) == false) return 1;
            if (convert_para_value_str2int("get_rssi_flg", 0, 1, ref i_get_rssi_flg, g_NowSetting.get_rssi_flg) == false) return 1;
            if (convert_para_value_str2int("get_phase_flg", 0, 1, ref i_get_phase_flg, g_NowSetting.get_phase_flg) == false) return 1;
            if (convert_para_value_str2int("get_antid_flg", 0, 1, ref i_get_antid_flg, g_NowSetting.get_antid_flg) == false) return 1;
            if (convert_para_value_str2int("get_chanid_flg", 0, 1, ref i_get_chanid_flg, g_NowSetting.get_chanid_flg) == false) return 1;
            if (convert_para_value_str2int("get_seentime_flg", 0, 1, ref i_get_seentime_flg, g_NowSetting.get_seentime_flg) == false) return 1;
            if (convert_para_value_str2int("stop_timer", 0, 60, ref i_stop_timer, g_NowSetting.stop_timer) == false) return 1;
            if (convert_para_value_str2int("stop_counter", 0, 250, ref i_stop_counter, g_NowSetting.stop_counter) == false) return 1;
            if (convert_para_value_str2int("sleep_rate", 1, 200, ref i_sleep_rate, g_NowSetting.sleep_rate) == false) return 1;
            if (convert_para_value_str2int("psave_timer", 0, 60, ref i_psave_timer, g_NowSetting.psave_timer) == false) return 1;
            // The 0..92 range only bounds the value; the switch below narrows it to the listed
            // codes, so a value such as 14 gets past this call but is rejected there.
            if (convert_para_value_str2int("trigger", 0, 92, ref i_trigger, g_NowSetting.trigger) == false) return 1;
            if (convert_para_value_str2int("trigger_action", 0, 2, ref i_trigger_action, g_NowSetting.trigger_action) == false) return 1;
            if (convert_para_value_str2int("trigger_stop_delay", 0, 9, ref i_trigger_stop_delay, g_NowSetting.trigger_stop_delay) == false) return 1;

            // Only the listed trigger codes are accepted; any other in-range value, for example 14
            // or 90, sets g_invalid_p_name to "trigger" and fails with 1 before any setting is
            // stored.
            switch (i_trigger)
            {
                case 0:         // Immediate
                case 10:        // OR Trigger Start
                case 11:        // OR Trigger Start Delay 100ms
                case 12:        // OR Trigger Start Delay 200ms
                case 13:        // OR Trigger Start Delay 500ms
                case 20:        // OR Trigger Stop
                case 21:        // OR Trigger Stop Delay 100ms
                case 22:        // OR Trigger Stop Delay 200ms
                case 23:        // OR Trigger Stop Delay 500ms
                case 30:        // NOR Trigger Start
                case 31:        // NOT-OR Trigger Start Delay 100ms
                case 32:        // NOR Trigger Start Delay 200ms
                case 33:        // NOR Trigger Start Delay 500ms
                case 40:        // NOR Trigger Stop
                case 41:        // NOT-OR Trigger Stop Delay 100ms
                case 42:        // NOR Trigger Stop Delay 200ms
                case 43:        // NOR Trigger Stop Delay 500ms
                case 50:        // AND Trigger Start
                case 51:        // AND Trigger Start Delay 100ms
                case 52:        // AND Trigger Start Delay 200ms
                case 53:        // AND Trigger Start Delay 500ms
                case 60:        // AND Trigger Stop
                case 61:        // AND Trigger Stop Delay 100ms
                case 62:        // AND Trigger Stop Delay 200ms
                case 63:        // AND Trigger Stop Delay 500ms
                case 91:        // ONCE
                case 92:        // Repetition of ONCE
                    break;
                default:
                    g_invalid_p_name = "trigger";
                    return 1;
            }

            // A stop_timer of 0 is refused only when g_max_port_num is 2; with any other port
            // count 0 is allowed through.
            if (i_stop_timer == 0 && g_max_port_num == 2)
            {
                g_invalid_p_name = "stop_timer";
                return 1;
            }

            // Comparisons must run before the assignments below, because once g_NowSetting is
            // overwritten no difference could be seen; set_counter_plus is called once for each
            // field whose new value differs, so resending identical values calls it zero times.
            if (g_NowSetting.get_id_flg != i_get_id_flg) set_counter_plus(1);
            if (g_NowSetting.get_rssi_flg != i_get_rssi_flg) set_counter_plus(1);
            if (g_NowSetting.get_phase_flg != i_get_phase_flg) set_counter_plus(1);
            if (g_NowSetting.get_antid_flg != i_get_antid_flg) set_counter_plus(1);
            if (g_NowSetting.get_chanid_flg != i_get_chanid_flg) set_counter_plus(1);
            if (g_NowSetting.get_seentime_flg != i_get_seentime_flg) set_counter_plus(1);
            if (g_NowSetting.stop_timer != i_stop_timer) set_counter_plus(1);
            if (g_NowSetting.stop_counter != i_stop_counter) set_counter_plus(1);
            if (g_NowSetting.sleep_rate != i_sleep_rate) set_counter_plus(1);
            if (g_NowSetting.psave_timer != i_psave_timer) set_counter_plus(1);
            // Recorded separately because a trigger change decides below whether the running
            // inventory must be stopped.
            bool iFlgTriggerChanged = false;
            if (g_NowSetting.trigger != i_trigger) { set_counter_plus(1); iFlgTriggerChanged = true; }
            if (g_NowSetting.trigger_action != i_trigger_action) set_counter_plus(1);
            if (g_NowSetting.trigger_stop_delay != i_trigger_stop_delay) set_counter_plus(1);
            // Reached only after every check has passed, so the stored settings are updated all
            // together or not at all.
            g_NowSetting.get_id_flg = i_get_id_flg;
            g_NowSetting.get_rssi_flg = i_get_rssi_flg;
            g_NowSetting.get_phase_flg = i_get_phase_flg;
            g_NowSetting.get_antid_flg = i_get_antid_flg;
            g_NowSetting.get_chanid_flg = i_get_chanid_flg;
            g_NowSetting.get_seentime_flg = i_get_seentime_flg;
            g_NowSetting.stop_timer = i_stop_timer;
            g_NowSetting.stop_counter = i_stop_counter;
            g_NowSetting.sleep_rate = i_sleep_rate;
            g_NowSetting.psave_timer = i_psave_timer;
            g_NowSetting.trigger = i_trigger;
            g_NowSetting.trigger_action = i_trigger_action;
            g_NowSetting.trigger_stop_delay = i_trigger_stop_delay;


            // inventory開始
            if (g_NowSetting.trigger == 91 || g_NowSetting.trigger == 92)
            {
                // Codes 91 and 92 start a run here, but only when no run is already marked active
                // through g_InvAccess_reading_flg; with a run active, the new values are stored
                // but no start is issued.
                if (!g_InvAccess_reading_flg)
                {
                    // trigger_action was limited to 0..2 above, so one of these three cases always
                    // matches and picks the start code passed to Process_0x3start.
                    switch (g_NowSetting.trigger_action)
                    {
                        case 0:
                            Process_0x3start(0x71);    // Inventory
                            break;
                        case 1:
                            Process_0x3start(0x7b);    // Inventory + Access
                            break;
                        case 2:
                            Process_0x3start(0x85);    // Inventory + Access(KILL)
                            break;
                    }
                }
            }
            else
            {
                // 他のProcess_0x3startを実行させるためにはInventoryを停止させる必要がある
                if (iFlgTriggerChanged)         // 時間のかかる処理のため、必要なときだけ実行する
                    Process_0x6stop(0x74);         // Inventory + Access停止
            }


            // Success is 0 even when neither the start nor the stop branch sent anything.
            return 0;
        }

        // --------------------------------------------------------------------------------
        // Access Read設定
        // out  ...rc                           int     0:正常         1:異常()
        // --------------------------------------------------------------------------------
        private Int32 SetAccessRead()
        {
            // Read parameters are parsed into locals first, as in SetInventory, so a failure
            // leaves g_NowSetting untouched.
            int i_r_memorybank = 0;
            int i_r_start_word = 0;
            int i_r_readlen_word = 0;
            uint i_r_access_password = 0;

            // Memory bank 0..3 and a start word up to 0xffff fit in the one and two payload bytes
            // used by SetAccessRead_sub; a length up to 250 fits one byte.
            if (convert_para_value_str2int("r_memorybank", 0, 3, ref i_r_memorybank, g_NowSetting.r_memorybank) == false) return 1;
            if (convert_para_value_str2int("r_start_word", 0, 0xffff, ref i_r_start_word, g_NowSetting.r_start_word) == false) return 1;
            if (convert_para_value_str2int("r_readlen_word", 0, 250, ref i_r_readlen_word, g_NowSetting.r_readlen_word) == false) return 1;
            // The password uses the unsigned parser so the full 32-bit range, 0x00000000 through
            // 0xffffffff, can be stored.
            if (convert_para_value_str2uint("r_access_password", 0x00000000, 0xffffffff, ref i_r_access_password, g_NowSetting.r_access_password) == false) return 1;

            // Each differing read field triggers one set_counter_plus call before the stored
            // values are replaced.
            if (g_NowSetting.r_memorybank != i_r_memorybank) set_counter_plus(1);
            if (g_NowSetting.r_start_word != i_r_start_word) set_counter_plus(1);
            if (g_NowSetting.r_readlen_word != i_r_readlen_word) set_counter_plus(1);
            if (g_NowSetting.r_access_password != i_r_access_password) set_counter_plus(1);
            g_NowSetting.r_memorybank = i_r_memorybank;
            g_NowSetting.r_start_word = i_r_start_word;
            g_NowSetting.r_readlen_word = i_r_readlen_word;
            g_NowSetting.r_access_password = i_r_access_password;

            // Inventory + Accessで反映させるための設定をする。設定お待ち中の場合は発行しない
            g_InvAccess_skip_set_flg = false;

            // Settings go to the device right away only when an active run is a read run;
            // otherwise they stay in g_NowSetting and the assignment above leaves
            // g_InvAccess_skip_set_flg false.
            if (g_InvAccess_reading_flg && g_InvAccess_reading_type == READING_TYPE_READ)
                SetAccessRead_sub();

            return 0;
        }
        /// <summary>
        /// Sends the stored read settings in four separate transactions, memory bank, start word,
        /// length and then access password, and has no path that returns false.
        /// </summary>
        private bool SetAccessRead_sub()
        {
            // Access MemoryBank設定
            BytesSend[(int)enm.SET_ACCESS_MEMORYBANK][4 + 0] = (byte)(g_NowSetting.r_memorybank);
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access MemoryBank Rsv(0) Epc(1) TID(2) Usr(3) =" + g_NowSetting.r_memorybank, SER_REQ);
            BytesSendRecv(enm.SET_ACCESS_MEMORYBANK);

            // Access start word(offset word)設定
            BytesSend[(int)enm.SET_ACCESS_START_WORD][4 + 0] = (byte)((g_NowSetting.r_start_word % 256));
            // The start word is stored low byte first: 0x1234 gives 0x34 at offset 4 and 0x12 at
            // offset 5.
            BytesSend[(int)enm.SET_ACCESS_START_WORD][4 + 1] = (byte)((g_NowSetting.r_start_word / 256));
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access start word(offset word) =" + g_NowSetting.r_start_word, SER_REQ);
            BytesSendRecv(enm.SET_ACCESS_START_WORD);

            // Access Read data length in word設定
            BytesSend[(int)enm.SET_ACCESS_RWLEN_WORD][4 + 0] = (byte)((g_NowSetting.r_readlen_word));
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access data length in word =" + g_NowSetting.r_readlen_word, SER_REQ);
            BytesSendRecv(enm.SET_ACCESS_RWLEN_WORD);

            // Access Password設定
            string stemp;
            // The password becomes eight hex digits, zero-padded, so the four two-digit slices
            // below are always present; ibbb is the most significant byte and i the least.
            stemp = String.Format("{0:X8}", g_NowSetting.r_access_password);
            int ibbb = Int32.Parse(stemp.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            int ibb = Int32.Parse(stemp.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            int ib = Int32.Parse(stemp.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            int i = Int32.Parse(stemp.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            // Bytes are written least significant first: 0x11223344 gives 44 33 22 11 at offsets 4
            // to 7.
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 0] = (byte)((i));
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 1] = (byte)((ib));
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 2] = (byte)((ibb));
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 3] = (byte)((ibbb));
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access password =********", SER_REQ);
            BytesSendRecv(enm.SET_ACCESS_PASSWORD);

            if (g_LOG_INFO) Log_WriteLine("SetAccessRead_sub() success. " +
                    "r_memorybank=" + g_NowSetting.r_memorybank +
                    " r_start_word=" + g_NowSetting.r_start_word +
                    " r_readlen_word=" + g_NowSetting.r_readlen_word +
                    " r_access_password=********");

            // Returns true on every path.
            return true;
        }

        // --------------------------------------------------------------------------------
        // Access Write設定
        // out  ...rc                           int     0:正常         1:異常()
        // --------------------------------------------------------------------------------
        private Int32 SetAccessWrite()
        {
            // Write settings are collected in locals so a failed check leaves all stored write
            // fields unchanged.
            int i_w_memorybank = 0;
            int i_w_start_word = 0;
            string s_w_writedata;
            int i_w_writelen_word = 0;
            uint i_w_access_password = 0;

            if (convert_para_value_str2int("w_memorybank", 0, 3, ref i_w_memorybank, g_NowSetting.w_memorybank) == false) return 1;
            if (convert_para_value_str2int("w_start_word", 0, 0xffff, ref i_w_start_word, g_NowSetting.w_start_word) == false) return 1;

            // An empty w_writedata parameter keeps the stored data; that stored string is then
            // still checked against w_writelen_word below.
            s_w_writedata = get_para_value("w_writedata");
            if (get_para_value("w_writedata").Length == 0)
            {
                s_w_writedata = g_NowSetting.w_writedata;
            }
            else
            {
                // New data must be 4 to 256 characters and a multiple of 4, that is whole 16-bit
                // words written as four hex digits each; "ABCD1234" passes, while "ABC" or "ABCDE"
                // fail.
                if ((s_w_writedata.Length % 4 != 0) || (s_w_writedata.Length < 4) || (s_w_writedata.Length > 256))  // 256文字までにする
                {
                    Log_WriteLine("★★★ ERROR: SetAccessWrite() invalid w_writedata=" + s_w_writedata);
                    g_invalid_p_name = "w_writedata";
                    return 1;
                }
                // Every character must be a hex digit in either case, so the Substring and
                // uint.Parse calls in SetAccessWrite_sub get valid pairs.
                foreach (char c in s_w_writedata)
                {
                    if (!System.Uri.IsHexDigit(c))
                    {
                        Log_WriteLine("★★★ ERROR: SetAccessWrite() invalid w_writedata=" + s_w_writedata);
                        g_invalid_p_name = "w_writedata";
                        return 1;
                    }
                }
            }

            // The length in words is limited to 0..32, so at most 128 hex characters are ever sent
            // even though 256 may be stored.
            if (convert_para_value_str2int("w_writelen_word", 0, 32, ref i_w_writelen_word, g_NowSetting.w_writelen_word) == false) return 1;

            // write_dataよりwritelen_wordが大きい場合はエラーとする
            if (s_w_writedata.Length < i_w_writelen_word * 4)
            {
                Log_WriteLine("★★★ ERROR: SetAccessWrite() w_writedata.Length(" + s_w_writedata.Length + ") < w_writelen_word*4(" + i_w_writelen_word * 4 + ")");
                g_invalid_p_name = "w_writelen_word";
                return 1;
            }

            // Parsed last, after the data checks, so a bad password still fails with nothing
            // stored.
            if (convert_para_value_str2uint("w_access_password", 0x00000000, 0xffffffff, ref i_w_access_password, g_NowSetting.w_access_password) == false) return 1;

            if (g_NowSetting.w_memorybank != i_w_memorybank) set_counter_plus(1);
            if (g_NowSetting.w_start_word != i_w_start_word) set_counter_plus(1);
            // Plain string inequality, so only a different text, including one differing in letter
            // case only, counts as a change.
            if (g_NowSetting.w_writedata != s_w_writedata) set_counter_plus(1);
            if (g_NowSetting.w_writelen_word != i_w_writelen_word) set_counter_plus(1);
            if (g_NowSetting.w_access_password != i_w_access_password) set_counter_plus(1);
            g_NowSetting.w_memorybank = i_w_memorybank;
            g_NowSetting.w_start_word = i_w_start_word;
            g_NowSetting.w_writedata = s_w_writedata;
            g_NowSetting.w_writelen_word = i_w_writelen_word;
            g_NowSetting.w_access_password = i_w_access_password;

            // Inventory + Accessで反映させるための設定をする。設定お待ち中の場合は発行しない
            g_InvAccess_skip_set_flg = false;

            // Pushed immediately only when the active run is a write run; other runs keep using
            // their own settings.
            if (g_InvAccess_reading_flg && g_InvAccess_reading_type == READING_TYPE_WRITE)
                SetAccessWrite_sub();

            return 0;
        }
        /// <summary>
        /// Sends bank, start word, length and password like SetAccessRead_sub, then the write data
        /// word by word, each word using two transactions: a selector followed by the data.
        /// </summary>
        private bool SetAccessWrite_sub()
        {
            // Access MemoryBank設定
            BytesSend[(int)enm.SET_ACCESS_MEMORYBANK][4 + 0] = (byte)(g_NowSetting.w_memorybank);
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access MemoryBank Rsv(0) Epc(1) TID(2) Usr(3) =" + g_NowSetting.w_memorybank, SER_REQ);
            BytesSendRecv(enm.SET_ACCESS_MEMORYBANK);

            // Access start word(offset word)設定
            BytesSend[(int)enm.SET_ACCESS_START_WORD][4 + 0] = (byte)((g_NowSetting.w_start_word % 256));
            BytesSend[(int)enm.SET_ACCESS_START_WORD][4 + 1] = (byte)((g_NowSetting.w_start_word / 256));
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access start word(offset word) =" + g_NowSetting.w_start_word, SER_REQ);
            BytesSendRecv(enm.SET_ACCESS_START_WORD);

            // Access Write data length in word設定
            BytesSend[(int)enm.SET_ACCESS_RWLEN_WORD][4 + 0] = (byte)((g_NowSetting.w_writelen_word));
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access data length in word =" + g_NowSetting.w_writelen_word, SER_REQ);
            BytesSendRecv(enm.SET_ACCESS_RWLEN_WORD);

            // Access Password設定
            string stemp;
            // Same eight-digit split as for reads, with the least significant byte placed at
            // offset 4.
            stemp = String.Format("{0:X8}", g_NowSetting.w_access_password);
            int ibbb = Int32.Parse(stemp.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            int ibb = Int32.Parse(stemp.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            int ib = Int32.Parse(stemp.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            int i = Int32.Parse(stemp.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            // Offsets 4 to 7 receive the password from least to most significant byte.
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 0] = (byte)((i));
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 1] = (byte)((ib));
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 2] = (byte)((ibb));
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 3] = (byte)((ibbb));
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access password =********", SER_REQ);
            BytesSendRecv(enm.SET_ACCESS_PASSWORD);

            // write data設定
            if (g_NowSetting.w_writedata.Length >= 4)
            {
                string sstemp;
                sstemp = "";

                // ii counts data bytes, two per word; the 0x80 limit allows 64 words, and with
                // w_writelen_word at most 32 the break below ends the loop by byte 64.
                for (int ii = 0; ii < 0x80; ii++)
                {
                    // Even ii is a word's high byte, odd ii its low byte; iiDiv32 selects a block
                    // of 16 words and iiMod32Div2 is the word's place inside that block.
                    int iiMod2 = ii % 2;                        // 0(H) or 1(L)
                    int iiMod32Div2 = (ii % 0x20) / 2;        // 0x00 - 0x0f
                    int iiDiv32 = ii / 0x20;                 // 0 - 3

                    // The loop stops on the high byte of the first word past w_writelen_word, so a
                    // length of 0 sends no data at all and a length of 2 stops at ii 4.
                    if (iiMod2 == 0 && (g_NowSetting.w_writelen_word * 2) <= ii)
                    {
                        // データ途中なので穴埋めしない
                        break;
                    }

                    // Byte ii is the hex pair starting at character ii*2: with "ABCD1234", ii 0 is
                    // "AB", ii 1 "CD", ii 2 "12", ii 3 "34".
                    if (ii < g_NowSetting.w_writelen_word * 2)
                    {
                        sstemp = sstemp + g_NowSetting.w_writedata.Substring(ii * 2, 2) + " ";

                        // The high byte (even ii) goes to offset 5 and the low byte to offset 4,
                        // so each word is placed low byte first, like the start word.
                        BytesSend[(int)enm.SET_WRITEDATA][4 + (1 - iiMod2)] = (byte)uint.Parse(g_NowSetting.w_writedata.Substring(ii * 2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    }
                    else
                    {
                        // データ不足なので穴埋めする
                        sstemp = sstemp + "oo " ;

                        BytesSend[(int)enm.SET_WRITEDATA][4 + (1 - iiMod2)] = 0;
                    }

                    // Low側で送信する
                    if (iiMod2 == 1)
                    {
                        // The selector transaction is sent before each word's data transaction, so
                        // the device receives the block number first.
                        BytesSend[(int)enm.SET_WRITEDATA_SELECTOR][4 + 0] = (byte)(iiDiv32);
                        BytesSendRecv(enm.SET_WRITEDATA_SELECTOR); 
                        // For ii 1, word 0, this gives selector 0, byte 2 = 9 and byte 6 = 0; for
                        // ii 35, word 17, selector 1, byte 2 = 10 and byte 6 = 17.
                        BytesSend[(int)enm.SET_WRITEDATA][0 + 2] = (byte)(9 + iiMod32Div2);
                        // Byte 6 holds the absolute word number 0..63, while byte 2 only repeats
                        // every 16 words.
                        BytesSend[(int)enm.SET_WRITEDATA][0 + 6] = (byte)(ii / 2);     // write data word offset

                        if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET writedata sel=" + iiDiv32 + " bank=" + iiMod32Div2 + " data=" + sstemp, SER_REQ);
                        // sstemp only builds the debug log text for this word and is cleared after
                        // each send.
                        BytesSendRecv(enm.SET_WRITEDATA);
                        sstemp = "";
                    }

                }

            }


            if (g_LOG_INFO) Log_WriteLine("SetAccessWrite_sub() success. " +
                                        "w_memorybank=" + g_NowSetting.w_memorybank +
                                        " w_start_word=" + g_NowSetting.w_start_word +
                                        " w_writelen_word=" + g_NowSetting.w_writelen_word +
                                        " w_access_password=********");

            return true;
        }

        // --------------------------------------------------------------------------------
        // Access Kill設定
        // out  ...rc                           int     0:正常         1:異常()
        // --------------------------------------------------------------------------------
        private Int32 SetAccessKill()
        {
            // Both kill-related passwords are parsed into locals first, so a bad second one leaves
            // both stored values unchanged.
            uint i_k_access_password = 0;
            uint i_k_kill_password = 0;

            // The unsigned parser allows the full 32-bit range for each password.
            if (convert_para_value_str2uint("k_access_password", 0x00000000, 0xffffffff, ref i_k_access_password, g_NowSetting.k_access_password) == false) return 1;
            if (convert_para_value_str2uint("k_kill_password", 0x00000000, 0xffffffff, ref i_k_kill_password, g_NowSetting.k_kill_password) == false) return 1;

            // One set_counter_plus call per password that differs from the stored one.
            if (g_NowSetting.k_access_password != i_k_access_password) set_counter_plus(1);
            if (g_NowSetting.k_kill_password != i_k_kill_password) set_counter_plus(1);
            g_NowSetting.k_access_password = i_k_access_password;
            g_NowSetting.k_kill_password = i_k_kill_password;

            // Inventory + Accessで反映させるための設定をする。設定お待ち中の場合は発行しない
            g_InvAccess_skip_set_flg = false;

            // Sent at once only during an active kill run; otherwise the values wait in
            // g_NowSetting.
            if (g_InvAccess_reading_flg && g_InvAccess_reading_type == READING_TYPE_KILL)
                SetAccessKill_sub();

            return 0;
        }
        /// <summary>
        /// Sends the access password and then the kill password, each as four bytes least
        /// significant first, and has no path that returns false.
        /// </summary>
        private bool SetAccessKill_sub()
        {

            // Access Password設定
            string stemp;
            // Eight zero-padded hex digits give four slices; ibbb is the most significant byte.
            stemp = String.Format("{0:X8}", g_NowSetting.k_access_password);
            int ibbb = Int32.Parse(stemp.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            int ibb = Int32.Parse(stemp.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            int ib = Int32.Parse(stemp.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            int i = Int32.Parse(stemp.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 0] = (byte)((i));
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 1] = (byte)((ib));
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 2] = (byte)((ibb));
            BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 3] = (byte)((ibbb));
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access password =********", SER_REQ);
            BytesSendRecv(enm.SET_ACCESS_PASSWORD);

            // Kill Password設定
            stemp = String.Format("{0:X8}", g_NowSetting.k_kill_password);
            // The same four variables are reused for the kill password; the access password bytes
            // were already copied into their own buffer and sent above.
            ibbb = Int32.Parse(stemp.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            ibb = Int32.Parse(stemp.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            ib = Int32.Parse(stemp.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            i = Int32.Parse(stemp.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            // 0x11223344 gives 44 33 22 11 at offsets 4 to 7 of the kill-password buffer.
            BytesSend[(int)enm.SET_KILL_PASSWORD][4 + 0] = (byte)((i));
            BytesSend[(int)enm.SET_KILL_PASSWORD][4 + 1] = (byte)((ib));
            BytesSend[(int)enm.SET_KILL_PASSWORD][4 + 2] = (byte)((ibb));
            BytesSend[(int)enm.SET_KILL_PASSWORD][4 + 3] = (byte)((ibbb));
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET kill password =********", SER_REQ);
            BytesSendRecv(enm.SET_KILL_PASSWORD);

            if (g_LOG_INFO) Log_WriteLine("SetAccessKill_sub() success. " +
                        "k_access_password=********" +
                        " k_kill_password=********");

            return true;
        }

        // --------------------------------------------------------------------------------
        // Access Lock設定
        // out  ...rc                           int     0:正常         1:異常()
        // --------------------------------------------------------------------------------
        private Int32 SetAccessLock()
        {
            // Lock settings are collected in locals; the password and all five memory actions must
            // pass before any is stored.
            uint i_l_access_password = 0;
            string s_l_memory_kill;
            string s_l_memory_access;
            string s_l_memory_epc;
            string s_l_memory_tid;
            string s_l_memory_user;

            // The lock access password accepts any 32-bit value.
            if (convert_para_value_str2uint("l_access_password", 0x00000000, 0xffffffff, ref i_l_access_password, g_NowSetting.l_access_password) == false) return 1;


            // Each of the five memory areas follows the same rule: an empty parameter keeps the
            // stored action, and anything else must match one of five exact, case-sensitive words.
            s_l_memory_kill = get_para_value("l_memory_kill");
            if (s_l_memory_kill.Length == 0)
            {
                s_l_memory_kill = g_NowSetting.l_memory_kill;
            }
            else
            {
                // "Lock" or "LOCK" do not match here and fail with g_invalid_p_name set to
                // "l_memory_kill".
                if (s_l_memory_kill == "no_change" || 
                    s_l_memory_kill == "unlock" || 
                    s_l_memory_kill == "lock" ||
                    s_l_memory_kill == "perma_unlock" || 
                    s_l_memory_kill == "perma_lock")
                {
                    // OK
                }
                else
                {
                    Log_WriteLine("★★★ ERROR: SetAccessLock() invalid l_memory_kill=" + s_l_memory_kill);
                    g_invalid_p_name = "l_memory_kill";
                    return 1;
                }
            }


            // Same rule for the access-password area.
            s_l_memory_access = get_para_value("l_memory_access");
            if (s_l_memory_access.Length == 0)
            {
                s_l_memory_access = g_NowSetting.l_memory_access;
            }
            else
            {
                if (s_l_memory_access == "no_change" ||
                    s_l_memory_access == "unlock" ||
                    s_l_memory_access == "lock" ||
                    s_l_memory_access == "perma_unlock" ||
                    s_l_memory_access == "perma_lock")
                {
                    // OK
                }
                else
                {
                    Log_WriteLine("★★★ ERROR: SetAccessLock() invalid l_memory_access=" + s_l_memory_access);
                    g_invalid_p_name = "l_memory_access";
                    return 1;
                }
            }


            // Same rule for the EPC area.
            s_l_memory_epc = get_para_value("l_memory_epc");
            if (s_l_memory_epc.Length == 0)
            {
                s_l_memory_epc = g_NowSetting.l_memory_epc;
            }
            else
            {
                if (s_l_memory_epc == "no_change" ||
                    s_l_memory_epc == "unlock" ||
                    s_l_memory_epc == "lock" ||
                    s_l_memory_epc == "perma_unlock" ||
                    s_l_memory_epc == "perma_lock")
                {
                    // OK
                }
                else
                {
                    Log_WriteLine("★★★ ERROR: SetAccessLock() invalid l_memory_epc=" + s_l_memory_epc);
                    g_invalid_p_name = "l_memory_epc";
                    return 1;
                }
            }


            // Same rule for the TID area.
            s_l_memory_tid = get_para_value("l_memory_tid");
            if (s_l_memory_tid.Length == 0)
            {
                s_l_memory_tid = g_NowSetting.l_memory_tid;
            }
            else
            {
                if (s_l_memory_tid == "no_change" ||
                    s_l_memory_tid == "unlock" ||
                    s_l_memory_tid == "lock" ||
                    s_l_memory_tid == "perma_unlock" ||
                    s_l_memory_tid == "perma_lock")
                {
                    // OK
                }
                else
                {
                    Log_WriteLine("★★★ ERROR: SetAccessLock() invalid l_memory_tid=" + s_l_memory_tid);
                    g_invalid_p_name = "l_memory_tid";
                    return 1;
                }
            }


            // Same rule for the user area.
            s_l_memory_user = get_para_value("l_memory_user");
            if (s_l_memory_user.Length == 0)
            {
                s_l_memory_user = g_NowSetting.l_memory_user;
            }
            else
            {
                if (s_l_memory_user == "no_change" ||
                    s_l_memory_user == "unlock" ||
                    s_l_memory_user == "lock" ||
                    s_l_memory_user == "perma_unlock" ||
                    s_l_memory_user == "perma_lock")
                {
                    // OK
                }
                else
                {
                    Log_WriteLine("★★★ ERROR: SetAccessLock() invalid l_memory_user=" + s_l_memory_user);
                    g_invalid_p_name = "l_memory_user";
                    return 1;
                }
            }

            // String comparisons are case-sensitive and exact; each differing field adds one
            // set_counter_plus call.
            if (g_NowSetting.l_access_password != i_l_access_password) set_counter_plus(1);
            if (g_NowSetting.l_memory_kill != s_l_memory_kill) set_counter_plus(1);
            if (g_NowSetting.l_memory_access != s_l_memory_access) set_counter_plus(1);
            if (g_NowSetting.l_memory_epc != s_l_memory_epc) set_counter_plus(1);
            if (g_NowSetting.l_memory_tid != s_l_memory_tid) set_counter_plus(1);
            if (g_NowSetting.l_memory_user != s_l_memory_user) set_counter_plus(1);

            g_NowSetting.l_access_password = i_l_access_password;
            g_NowSetting.l_memory_kill = s_l_memory_kill;
            g_NowSetting.l_memory_access = s_l_memory_access;
            g_NowSetting.l_memory_epc = s_l_memory_epc;
            g_NowSetting.l_memory_tid = s_l_memory_tid;
            g_NowSetting.l_memory_user = s_l_memory_user;

            // Inventory + Accessで反映させるための設定をする。設定お待ち中の場合は発行しない
            g_InvAccess_skip_set_flg = false;

            // Sent right away only during an active lock run.
            if (g_InvAccess_reading_flg && g_InvAccess_reading_type == READING_TYPE_LOCK)
                SetAccessLock_sub();


            return 0;
        }
        /// <summary>
        /// Builds a 32-bit lock value from the five stored actions, sends it, then sends the access
        /// password, and has no path that returns false.
        /// </summary>
        private bool SetAccessLock_sub()
        {
           
                // Four zero bytes give a 32-bit BitArray with every bit false, so bits 0 to 11
                // stay false.
                byte[] ar_memory_mask = new byte[4];
                BitArray ba_memory_mask = new BitArray(ar_memory_mask);
                int start_pos;

                // Memory Kill
                start_pos = 12;
                // Each area uses two mask bits at start_pos and start_pos+1, set only when its
                // action is something other than "no_change", and two action bits ten places
                // higher; areas start at 12, 14, 16, 18 and 20, so the mask bits fill 12..21 and
                // the action bits fill 22..31.
                if (g_NowSetting.l_memory_kill == "no_change")
                {
                    ba_memory_mask[start_pos + 0] = false;
                    ba_memory_mask[start_pos + 1] = false;
                }
                else
                {
                    ba_memory_mask[start_pos + 0] = true;
                    ba_memory_mask[start_pos + 1] = true;

                    // Action bit pairs (start_pos+10, start_pos+11) are: unlock false,false;
                    // perma_unlock false,true; lock true,false; perma_lock true,true.
                    if (g_NowSetting.l_memory_kill == "unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_kill == "perma_unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = true;
                    }
                    if (g_NowSetting.l_memory_kill == "lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_kill == "perma_lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = true;
                    }
                }

                // Memory Access
                start_pos = 14;
                // Access area: mask bits 14 and 15, action bits 24 and 25.
                if (g_NowSetting.l_memory_access == "no_change")
                {
                    ba_memory_mask[start_pos + 0] = false;
                    ba_memory_mask[start_pos + 1] = false;
                }
                else
                {
                    ba_memory_mask[start_pos + 0] = true;
                    ba_memory_mask[start_pos + 1] = true;

                    if (g_NowSetting.l_memory_access == "unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_access == "perma_unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = true;
                    }
                    if (g_NowSetting.l_memory_access == "lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_access == "perma_lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = true;
                    }
                }

                // Memory Epc
                start_pos = 16;
                // EPC area: mask bits 16 and 17, action bits 26 and 27.
                if (g_NowSetting.l_memory_epc == "no_change")
                {
                    ba_memory_mask[start_pos + 0] = false;
                    ba_memory_mask[start_pos + 1] = false;
                }
                else
                {
                    ba_memory_mask[start_pos + 0] = true;
                    ba_memory_mask[start_pos + 1] = true;

                    if (g_NowSetting.l_memory_epc == "unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_epc == "perma_unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = true;
                    }
                    if (g_NowSetting.l_memory_epc == "lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_epc == "perma_lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = true;
                    }
                }

                // Memory Tid
                start_pos = 18;
                // TID area: mask bits 18 and 19, action bits 28 and 29.
                if (g_NowSetting.l_memory_tid == "no_change")
                {
                    ba_memory_mask[start_pos + 0] = false;
                    ba_memory_mask[start_pos + 1] = false;
                }
                else
                {
                    ba_memory_mask[start_pos + 0] = true;
                    ba_memory_mask[start_pos + 1] = true;

                    if (g_NowSetting.l_memory_tid == "unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_tid == "perma_unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = true;
                    }
                    if (g_NowSetting.l_memory_tid == "lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_tid == "perma_lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = true;
                    }
                }

                // Memory User
                start_pos = 20;
                // User area: mask bits 20 and 21, action bits 30 and 31.
                if (g_NowSetting.l_memory_user == "no_change")
                {
                    ba_memory_mask[start_pos + 0] = false;
                    ba_memory_mask[start_pos + 1] = false;
                }
                else
                {
                    ba_memory_mask[start_pos + 0] = true;
                    ba_memory_mask[start_pos + 1] = true;

                    if (g_NowSetting.l_memory_user == "unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_user == "perma_unlock")
                    {
                        ba_memory_mask[start_pos + 10] = false;
                        ba_memory_mask[start_pos + 11] = true;
                    }
                    if (g_NowSetting.l_memory_user == "lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = false;
                    }
                    if (g_NowSetting.l_memory_user == "perma_lock")
                    {
                        ba_memory_mask[start_pos + 10] = true;
                        ba_memory_mask[start_pos + 11] = true;
                    }

                }



                // Reversing the bit order makes index 0 of ba_memory_mask the top bit (31) of the
                // value and index 31 its lowest bit.
                int array_count = ar_memory_mask.Length * 8;
                BitArray btArr = new BitArray(array_count);
                for (int j = 0; j < array_count; j++)
                {
                    // Index j moves to 31-j, so kill mask bit 12 lands at bit 19 and kill action
                    // bit 22 lands at bit 9.
                    btArr.Set(array_count - j - 1, ba_memory_mask[j]);
                }
                byte[] strLockBytes = new byte[4];
                // CopyTo packs bits 0..7 into byte 0, least significant bit first, so the value
                // comes out low byte first; with kill set to "perma_lock" and the rest
                // "no_change", the value 0x000C0300 gives bytes 00 03 0C 00.
                btArr.CopyTo(strLockBytes, 0);
                // Hyphenated hex of the same bytes, such as "00-03-0C-00", used only in the debug
                // log line.
                String strLockBits = BitConverter.ToString(strLockBytes);

                // Access Lock設定
                BytesSend[(int)enm.SET_ACCESS_LOCK][4 + 0] = strLockBytes[0];
                // Byte 3 and the upper half of byte 2 are always zero, since only ba_memory_mask
                // bits 12..31 can ever be set.
                BytesSend[(int)enm.SET_ACCESS_LOCK][4 + 1] = strLockBytes[1];
                BytesSend[(int)enm.SET_ACCESS_LOCK][4 + 2] = strLockBytes[2];
                BytesSend[(int)enm.SET_ACCESS_LOCK][4 + 3] = strLockBytes[3];
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access lock =********(" + strLockBits + ")", SER_REQ);
                BytesSendRecv(enm.SET_ACCESS_LOCK);

                // Access Password設定
                string stemp;
                // The lock password is sent after the lock value, split into four bytes in the
                // same way as the other passwords.
                stemp = String.Format("{0:X8}", g_NowSetting.l_access_password);
                int ibbb = Int32.Parse(stemp.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                int ibb = Int32.Parse(stemp.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                int ib = Int32.Parse(stemp.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                int i = Int32.Parse(stemp.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                // 0x11223344 gives 44 33 22 11 at offsets 4 to 7.
                BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 0] = (byte)((i));
                BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 1] = (byte)((ib));
                BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 2] = (byte)((ibb));
                BytesSend[(int)enm.SET_ACCESS_PASSWORD][4 + 3] = (byte)((ibbb));
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET access password =********", SER_REQ);
                BytesSendRecv(enm.SET_ACCESS_PASSWORD);

                if (g_LOG_INFO) Log_WriteLine("SetAccessLock_sub() success. " +
                            "l_memory_kill=" + g_NowSetting.l_memory_kill +
                            " l_memory_access=" + g_NowSetting.l_memory_access +
                            " l_memory_epc=" + g_NowSetting.l_memory_epc +
                            " l_memory_tid=" + g_NowSetting.l_memory_tid +
                            " l_memory_user=" + g_NowSetting.l_memory_user +
                            " l_access_password=********");
            
            // Returns true on every path.
            return true;
        }
    }
}
