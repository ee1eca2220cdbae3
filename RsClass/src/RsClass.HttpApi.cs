/*
 * Implements the HTTP-style API of an RFID reader module driven over a serial port. InitHttpApi
 * opens the port, reads RsClass.ini, loads module defaults and starts the inventory thread.
 * ProcessHttpApi then maps each /reader/... URL to a handler and returns a JSON string. Both
 * methods hold g_ProcessHttpApi_lockObject, so init, close and requests run one at a time. Setters
 * check URL parameters against ranges and the current g_NowSetting values, then push the result to
 * the module by patching BytesSend command templates and exchanging them through BytesSendRecv.
 * GetTickCount and CalcTickSpan supply a 64-bit millisecond clock that keeps counting when
 * Environment.TickCount wraps.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace MineZa
{
    public partial class RsClass
    {
        private const int READING_TYPE_NXP_KILL = 63;      // NXP Kill (63-65)

        /// <summary>
        /// Parameter names and values for the current request, MAX_NEWSETTING slots each. Every
        /// slot is reset to an empty string at the start of each ProcessHttpApi call.
        /// </summary>
        private string[] g_NewSeting_p_name = Enumerable.Repeat("", MAX_NEWSETTING).ToArray();
        private string[] g_NewSeting_p_value = Enumerable.Repeat("", MAX_NEWSETTING).ToArray();
        private int[] g_antstat_cache = { -1, -1, -1, -1, -1, -1 };
        private int[] g_channelindex_status_cache = new int[20];

        // 0<op><verb> の op=1～5 のURLとsetconfigのパラメータ
        private static readonly string[] HTTP_API_OP = { "", "inventory", "access/read", "access/write", "access/kill", "access/lock" };
        /// <summary>
        /// Verb names for indexes 1 to 8. Index 0 is empty, as in HTTP_API_OP, so each digit in the
        /// URL equals the array index.
        /// </summary>
        private static readonly string[] HTTP_API_VERB = { "", "getconfig", "setconfig", "start", "getlist", "status", "stop", "start_1time", "clearlist" };
        /// <summary>
        /// Accepted setconfig parameter names, one row per op index (1 inventory to 5 access/lock).
        /// A row is chosen by id / 10 when the verb is setconfig.
        /// </summary>
        private static readonly string[][] HTTP_API_SETCONFIG_PARAM = {
            new string[] { },
            new string[] { "get_id_flg", "get_rssi_flg", "get_phase_flg", "get_antid_flg", "get_chanid_flg", "get_seentime_flg", "stop_timer", "stop_counter", "sleep_rate", "psave_timer", "trigger", "trigger_action", "trigger_stop_delay" },
            new string[] { "r_memorybank", "r_start_word", "r_readlen_word", "r_access_password" },
            new string[] { "w_memorybank", "w_start_word", "w_writedata", "w_writelen_word", "w_access_password" },
            new string[] { "k_access_password", "k_kill_password" },
            new string[] { "l_access_password", "l_memory_kill", "l_memory_access", "l_memory_epc", "l_memory_tid", "l_memory_user" },
        };

        // --------------------------------------------------------------------------------
        // シリアルポートを開いてモジュールを初期化し、Inventoryスレッドを起動する
        // --------------------------------------------------------------------------------
        public bool InitHttpApi(string serial_device)
        {
            // Uses the same lock as ProcessHttpApi, so no request runs while the port and threads
            // are being set up.
            lock (g_ProcessHttpApi_lockObject)
            {
                // A repeat call for the device that is already connected returns at once. Any
                // other device, or a retry after a failure, goes through the full setup.
                if (g_InitHttpApi_success_flg && g_serial_device_connected == serial_device) return true;

                // Cleared first, so a failure below leaves later requests answered with
                // module_not_initialized.
                g_InitHttpApi_success_flg = false;
                g_serial_device = serial_device;
                // A missing or unreadable RsClass.ini is treated as empty text and does not stop
                // the init.
                try { g_RsClass_ini = System.IO.File.ReadAllText(g_BaseDir + "RsClass.ini"); }
                catch { g_RsClass_ini = ""; }
                g_bps = read_ini_int("RsClass", "bps", 9600, 230400, 115200);
                g_model_name = read_ini_str("RsClass", "model_name", "RWHL2006_r_v7");
                g_model_type = read_ini_str("RsClass", "model_type", "licensed");
                g_max_port_num = read_ini_int("RsClass", "max_port_num", 1, 6, 6);
                g_min_powerlevel = read_ini_int("RsClass", "min_powerlevel", 40, 300, 100);
                g_max_powerlevel = read_ini_int("RsClass", "max_powerlevel", 40, 300, 300);

                while (g_TagList.Count < g_MAX_TagList_double) g_TagList.Add(new TAGLIST());

                // Because of short-circuit evaluation, load_default_setting(0) runs only after the
                // port has opened.
                if (!SerialOpen() || !load_default_setting(0))
                {
                    Log_WriteLine("★★★ ERROR: InitHttpApi() failed. serial_device=" + serial_device);
                    return false;
                }

                // Reset here because the 099serial_close branch leaves this flag true when it
                // stops the inventory thread.
                g_Thread_exit_flg = false;
                // A thread that is still alive is kept, so the thread is never started twice.
                if (g_exec_inventory_thread == null || !g_exec_inventory_thread.IsAlive)
                {
                    g_exec_inventory_thread = new Thread(ExecInventoryThread);
                    g_exec_inventory_thread.IsBackground = true;
                    g_exec_inventory_thread.Start();
                }
                // The GPI thread is started only when g_Windows_flg is false.
                if (!g_Windows_flg && (g_get_gpi_pi_thread == null || !g_get_gpi_pi_thread.IsAlive))
                {
                    g_get_gpi_pi_thread = new Thread(GetGpiPeriodicallyPiThread);     // /tmp/server/gpiがあればGPIはそこから読む
                    g_get_gpi_pi_thread.IsBackground = true;
                    g_get_gpi_pi_thread.Start();
                }
                // Recorded only after every step has succeeded. The early return above compares
                // against this value.
                g_serial_device_connected = serial_device;
                g_InitHttpApi_success_flg = true;
                if (g_LOG_INFO) Log_WriteLine("InitHttpApi() success. serial_device=" + serial_device);
                return true;
            }
        }

        // --------------------------------------------------------------------------------
        // /reader/... のURLを処理して、応答(JSON)をresultに返す
        // --------------------------------------------------------------------------------
        public void ProcessHttpApi(string url, ref string result)
        {
            // Every request is serialized on the same lock as InitHttpApi. The shared
            // g_http_recv_url and g_NewSeting_* state belongs to one request only while the lock
            // is held.
            lock (g_ProcessHttpApi_lockObject)
            {
                g_http_recv_url = replace_invalid_url(url);
                // Must run before the parameter names are gathered below. It empties
                // g_NewSeting_p_name, which CheckIllegalParam compares URL parameters against, so
                // no names from the previous request carry over.
                clear_NewSeting_p_name_and_p_value();

                // アンテナ番号・フィルタ番号は # に置き換えて照合する
                string path = g_http_recv_url.Split('?')[0];
                // Takes the first single-digit path segment as the antenna or filter number. num
                // is 0 when there is no such segment.
                Match num_match = Regex.Match(path, "/([0-9])/");
                int num = num_match.Success ? int.Parse(num_match.Groups[1].Value) : 0;
                // For example, /reader/antenna/2/008setconfig becomes
                // /reader/antenna/#/008setconfig with num 2. A two-digit segment such as /12/ is
                // left as it is, so the path matches no case and gets invalid_request.
                path = Regex.Replace(path, "/[0-9]/", "/#/");

                // id stores op*10+verb for the generic 0<op><verb> URLs and stays 0 for all other
                // URLs. For example, /reader/access/read/022setconfig matches op 2 and verb 2,
                // which gives id 22.
                int id = 0;
                string[] para = { };
                for (int op = 1; op < HTTP_API_OP.Length; op++)
                {
                    for (int verb = 1; verb < HTTP_API_VERB.Length; verb++)
                    {
                        if (path == "/reader/" + HTTP_API_OP[op] + "/0" + op + verb + HTTP_API_VERB[verb]) id = op * 10 + verb;
                    }
                }
                // The last digit of id is the verb, and it decides which URL parameters are
                // collected. getconfig, status, stop and clearlist collect none.
                switch (id % 10)
                {
                    case 2: para = HTTP_API_SETCONFIG_PARAM[id / 10]; break;
                    case 3: para = new string[] { "continue" }; break;
                    case 4: para = new string[] { "format" }; break;
                    case 7: para = new string[] { "async", "continue" }; break;
                }
                // Parameter lists for the fixed paths outside the 0<op><verb> scheme, matched
                // after the digit has been replaced by #.
                switch (path)
                {
                    case "/reader/antenna/common/006setconfig": para = new string[] { "session", "population", "channelindex", "modeindex", "auto_dwelltime" }; break;
                    case "/reader/antenna/#/008setconfig": para = new string[] { "antennastatus", "powerlevel", "dwelltime", "sensibility" }; break;
                    case "/reader/antenna/common/filter/#/010setconfig": para = new string[] { "filterstatus", "f_memorybank", "f_start_bit", "f_mask", "f_masklen_bit" }; break;
                    case "/reader/module/062setgpo": para = new string[] { "gpo1", "gpo2" }; break;
                    case "/reader/module/065getanycommand":
                    case "/reader/module/066setanycommand": para = new string[] { "command" }; break;
                    case "/reader/module/084getoemdata": para = new string[] { "address" }; break;
                    case "/reader/module/085setoemdata": para = new string[] { "address", "data", "secret" }; break;
                }
                // Runs for every request, including requests rejected just below because the
                // module is not initialized.
                foreach (string p_name in para) get_param_from_url(p_name);

                if (!g_InitHttpApi_success_flg)
                {
                    result = make_json_data("response", "9992", "message", "module_not_initialized");
                    return;
                }

                // Returned for an antenna number outside 1 to 6, a filter number outside 1 to 3,
                // or any unmatched path. It echoes g_http_recv_url.
                string invalid_request = make_json_data("response", "9991", "message", "invalid_request", "url", g_http_recv_url);
                if (path.Contains("/antenna/#/") && (num < 1 || num > 6)) { result = invalid_request; return; }
                if (path.Contains("/filter/#/") && (num < 1 || num > 3)) { result = invalid_request; return; }

                // Every generic 0<op><verb> URL is handled by ProcessHttpApi_0x. The switch below
                // covers only the fixed paths.
                if (id > 0)
                {
                    result = ProcessHttpApi_0x(id);
                    return;
                }

                switch (path)
                {
                    // No parameter names are collected for these three paths, so
                    // g_NewSeting_p_name is all empty and any named URL parameter yields 9994.
                    case "/reader/module/003status":
                    case "/reader/module/004reset":
                    case "/reader/module/099serial_close":
                        result = CheckIllegalParam();
                        if (result != "")
                            result = make_json_data("response", "9994", "message", "unknown_parameter", "parameter", result);
                        else if (path == "/reader/module/003status")
                            result = make_json_data("response", "0", "message", "module_status_success",
                                "model_name", g_model_name, "model_type", g_model_type, "max_port_num", g_max_port_num.ToString(),
                                "min_powerlevel", g_min_powerlevel.ToString(), "max_powerlevel", g_max_powerlevel.ToString(),
                                "cpu_temperature", g_cpu_temperature.ToString());
                        else if (path == "/reader/module/004reset")
                        {
                            // Inventory is stopped before the defaults are reloaded. The reply is
                            // 0041 if load_default_setting(0) fails.
                            Process_0x6stop(116);
                            result = load_default_setting(0) ? make_json_data("response", "0", "message", "module_reset_success")
                                                             : make_json_data("response", "0041", "message", "module_reset_ERROR");
                        }
                        else
                        {
                            // Signals the inventory thread to exit and waits up to 5 seconds for
                            // it before the port is closed.
                            g_Thread_exit_flg = true;
                            g_InvAccess_reading_flg = false;
                            if (g_exec_inventory_thread != null) g_exec_inventory_thread.Join(5000);
                            port.Close();
                            // Clearing both values makes later requests answer 9992. It also makes
                            // the next InitHttpApi reopen the port, even for the same device.
                            g_InitHttpApi_success_flg = false;
                            g_serial_device_connected = "";
                            result = make_json_data("response", "0", "message", "serial_close_success");
                        }
                        break;
                    case "/reader/antenna/common/005getconfig": result = Process_005getconfig(); break;
                    case "/reader/antenna/common/006setconfig": result = Process_006setconfig(); break;
                    case "/reader/antenna/#/007getconfig": result = Process_007getconfig(num); break;
                    case "/reader/antenna/#/008setconfig": result = Process_008setconfig(num); break;
                    case "/reader/antenna/common/filter/#/009getconfig": result = Process_009getconfig(num); break;
                    case "/reader/antenna/common/filter/#/010setconfig": result = Process_010setconfig(num); break;
                    case "/reader/module/061getgpi": result = Process_061getgpi(); break;
                    case "/reader/module/062setgpo": result = Process_062setgpo(); break;
                    case "/reader/module/065getanycommand": result = Process_065getanycommand(); break;
                    case "/reader/module/066setanycommand": result = Process_066setanycommand(); break;
                    case "/reader/module/084getoemdata": result = Process_084getoemdata(); break;
                    case "/reader/module/085setoemdata": result = Process_085setoemdata(); break;
                    case "/reader/module/087getmoduleinfo": result = Process_087getmoduleinfo(); break;
                    default: result = invalid_request; break;
                }
            }
        }

        /// <summary>
        /// Every verb except setconfig is passed on by the last digit of id. setconfig (verb 2) is
        /// first checked for unknown parameters and then applied by the Set* method for that op.
        /// </summary>
        private string ProcessHttpApi_0x(int id)
        {
            switch (id % 10)
            {
                case 1: return Process_0x1getconfig(id);
                case 3: return Process_0x3start(id);
                case 4: return Process_0x4getlist(id, false);
                case 5: return Process_0x5status(id);
                case 6: return Process_0x6stop(id);
                case 7: return Process_0x7start_1time(id, false);
                case 8: return Process_0x8clearlist(id);
            }

            string para = CheckIllegalParam();
            if (para != "") return make_json_data("response", "9994", "message", "unknown_parameter", "parameter", para);

            int ret = 1;
            switch (id)
            {
                case 12: ret = SetInventory(); break;
                case 22: ret = SetAccessRead(); break;
                case 32: ret = SetAccessWrite(); break;
                case 42: ret = SetAccessKill(); break;
                case 52: ret = SetAccessLock(); break;
            }
            // The error code is 0, then id, then 1. For example, a failed access/read setconfig
            // (id 22) returns 0221, with g_invalid_p_name named in the message.
            if (ret != 0) return make_json_data("response", "0" + id + "1", "message", "invalid_parameter_ERROR_in_" + g_invalid_p_name);
            // For example, access/read becomes access_read_setconfig_success.
            return make_json_data("response", "0", "message", HTTP_API_OP[id / 10].Replace('/', '_') + "_setconfig_success");
        }

        // x1getconfig (11,21,31,41,51) : SETTINGの値を返す
        private string Process_0x1getconfig(int id)
        {
            // No parameters are collected for getconfig, so any named parameter in the URL is
            // rejected as unknown.
            string para = CheckIllegalParam();
            if (para != "") return make_json_data("response", "9994", "message", "unknown_parameter", "parameter", para);

            // For example, id 21 gives access_read_getconfig_success.
            string message = HTTP_API_OP[id / 10].Replace('/', '_') + "_getconfig_success";
            switch (id)
            {
                case 11:
                    return make_json_data("response", "0", "message", message,
                        "get_id_flg", g_NowSetting.get_id_flg.ToString(), "get_rssi_flg", g_NowSetting.get_rssi_flg.ToString(),
                        "get_phase_flg", g_NowSetting.get_phase_flg.ToString(), "get_antid_flg", g_NowSetting.get_antid_flg.ToString(),
                        "get_chanid_flg", g_NowSetting.get_chanid_flg.ToString(), "get_seentime_flg", g_NowSetting.get_seentime_flg.ToString(),
                        "stop_timer", g_NowSetting.stop_timer.ToString(), "stop_counter", g_NowSetting.stop_counter.ToString(),
                        "sleep_rate", g_NowSetting.sleep_rate.ToString(), "psave_timer", g_NowSetting.psave_timer.ToString(),
                        "trigger", g_NowSetting.trigger.ToString(), "trigger_action", g_NowSetting.trigger_action.ToString(),
                        "trigger_stop_delay", g_NowSetting.trigger_stop_delay.ToString());
                case 21:
                    return make_json_data("response", "0", "message", message,
                        "r_memorybank", g_NowSetting.r_memorybank.ToString(), "r_start_word", g_NowSetting.r_start_word.ToString(),
                        "r_readlen_word", g_NowSetting.r_readlen_word.ToString(), "r_access_password", replace_password(g_NowSetting.r_access_password.ToString()));
                case 31:
                    return make_json_data("response", "0", "message", message,
                        "w_memorybank", g_NowSetting.w_memorybank.ToString(), "w_start_word", g_NowSetting.w_start_word.ToString(),
                        "w_writedata", g_NowSetting.w_writedata, "w_writelen_word", g_NowSetting.w_writelen_word.ToString(),
                        "w_access_password", replace_password(g_NowSetting.w_access_password.ToString()));
                case 41:
                    return make_json_data("response", "0", "message", message,
                        "k_access_password", replace_password(g_NowSetting.k_access_password.ToString()),
                        "k_kill_password", replace_password(g_NowSetting.k_kill_password.ToString()));
                // Covers id 51 (access/lock), the only getconfig id not listed above.
                default:
                    return make_json_data("response", "0", "message", message,
                        "l_access_password", replace_password(g_NowSetting.l_access_password.ToString()),
                        "l_memory_kill", g_NowSetting.l_memory_kill, "l_memory_access", g_NowSetting.l_memory_access,
                        "l_memory_epc", g_NowSetting.l_memory_epc, "l_memory_tid", g_NowSetting.l_memory_tid,
                        "l_memory_user", g_NowSetting.l_memory_user);
            }
        }

        // 現在のURLのパラメータのうち、受け付けていない最初のパラメータ名（なければ""）
        private string CheckIllegalParam()
        {
            // A URL without a query string has no parameters to reject.
            if (g_http_recv_url.IndexOf('?') == -1) return "";
            foreach (string para in g_http_recv_url.Substring(g_http_recv_url.IndexOf('?') + 1).Split('&'))
            {
                // Each &-separated item is judged by the text before its first =, so "flag" and
                // "flag=1" give the same name. Empty items, such as those from a doubled &, are
                // skipped.
                string p_name = para.Split('=')[0];
                // Only the first unaccepted name in URL order is returned.
                if (para.Length > 0 && Array.IndexOf(g_NewSeting_p_name, p_name) == -1) return p_name;
            }
            return "";
        }

        private void clear_NewSeting_p_name_and_p_value()
        {
            for (int ci = 0; ci < MAX_NEWSETTING; ci++)
            {
                g_NewSeting_p_name[ci] = "";
                g_NewSeting_p_value[ci] = "";
            }
        }

        // パラメータがなければp_default、あれば範囲チェックして返す。NGならg_invalid_p_nameに名前を設定
        private bool convert_para_value_str2int(string p_name, int p_min, int p_max, ref int p_value, int p_default)
        {
            string str = get_para_value(p_name);
            int value;
            // An absent or empty value takes p_default and succeeds with no range check.
            if (str.Length == 0)
            {
                p_value = p_default;
                return true;
            }
            // For example, filterstatus=3 against the range 0 to 2, or a non-numeric value, is
            // logged and its name is stored in g_invalid_p_name for the caller's error reply.
            // p_value is left unchanged.
            if (!int.TryParse(str, out value) || value < p_min || value > p_max)
            {
                Log_WriteLine("★★★ ERROR: convert_para_value_str2int() invalid " + p_name + "=" + str);
                g_invalid_p_name = p_name;
                return false;
            }
            p_value = value;
            return true;
        }

        /// <summary>
        /// Same rules as convert_para_value_str2int, for uint values such as the passwords that
        /// SETTING keeps as uint.
        /// </summary>
        private bool convert_para_value_str2uint(string p_name, uint p_min, uint p_max, ref uint p_value, uint p_default)
        {
            string str = get_para_value(p_name);
            uint value;
            if (str.Length == 0)
            {
                p_value = p_default;
                return true;
            }
            if (!uint.TryParse(str, out value) || value < p_min || value > p_max)
            {
                Log_WriteLine("★★★ ERROR: convert_para_value_str2uint() invalid " + p_name + "=" + str);
                g_invalid_p_name = p_name;
                return false;
            }
            p_value = value;
            return true;
        }

        // 工場出荷時の設定値
        private string load_default_sub(string p_name)
        {
            // Defaults are strings, so one table serves both text and numeric settings. Any name
            // not listed defaults to 0.
            switch (p_name)
            {
                case "population": return "32";
                // Comes from max_powerlevel as read from RsClass.ini in InitHttpApi.
                case "powerlevel": return g_max_powerlevel.ToString();
                case "dwelltime": return "200";
                case "sensibility": return "-99";
                case "f_memorybank": return "1";
                case "f_start_bit": return "32";
                case "f_mask": return "";
                case "r_memorybank":
                case "w_memorybank": return "3";
                case "r_readlen_word":
                case "w_writelen_word":
                case "get_rssi_flg":
                case "get_antid_flg":
                case "get_chanid_flg":
                case "sleep_rate": return "1";
                case "w_writedata": return "0000";
                default: return "0";
            }
        }

        private string load_default_sub_array(string p_name, int index1to6)
        {
            // Only antenna 1 is enabled by default. Antennas 2 to 6 get 0.
            if (p_name == "antennastatus") return (index1to6 == 1) ? "1" : "0";
            return load_default_sub(p_name);
        }

        private int load_default_sub_int(string p_name)
        {
            // Only for names with numeric defaults. int.Parse throws on the empty default of
            // f_mask.
            return int.Parse(load_default_sub(p_name));
        }

        // --------------------------------------------------------------------------------
        // フィルタ設定  return 0:success, 1:Invalid parameter, 2: Set command error
        // --------------------------------------------------------------------------------
        private int SetCommonFilter(int chan1to3)
        {
            // At least one of the five filter parameters is required. A request with none fails
            // with g_invalid_p_name set to noparams.
            if (get_para_value("filterstatus").Length == 0 && get_para_value("f_memorybank").Length == 0 &&
                get_para_value("f_start_bit").Length == 0 && get_para_value("f_mask").Length == 0 &&
                get_para_value("f_masklen_bit").Length == 0)
            {
                Log_WriteLine("★★★ ERROR: SetCommonFilter() missing parameter");
                g_invalid_p_name = "noparams";
                return 1;
            }

            int filterstatus = 0;
            int f_memorybank = 0;
            int f_start_bit = 0;
            int f_masklen_bit = 0;
            // Each omitted parameter keeps the filter's current value from g_NowSetting, so a
            // request can change a single field.
            if (convert_para_value_str2int("filterstatus", 0, 2, ref filterstatus, g_NowSetting.filterstatus[chan1to3 - 1]) == false) return 1;
            if (convert_para_value_str2int("f_memorybank", 0, 3, ref f_memorybank, g_NowSetting.f_memorybank[chan1to3 - 1]) == false) return 1;
            if (convert_para_value_str2int("f_start_bit", 0, 255, ref f_start_bit, g_NowSetting.f_start_bit[chan1to3 - 1]) == false) return 1;
            // A supplied mask is converted to upper case. The current mask is kept exactly as
            // stored.
            string f_mask = (get_para_value("f_mask").Length == 0) ? g_NowSetting.f_mask[chan1to3 - 1] : get_para_value("f_mask").ToUpper();
            // The mask must be hex with an even length of at most 64 characters (32 bytes),
            // because FromHexString later splits it into bytes.
            if (f_mask.Length % 2 != 0 || f_mask.Length > 64 || !Regex.IsMatch(f_mask, "^[0-9A-F]*$"))
            {
                Log_WriteLine("★★★ ERROR: SetCommonFilter() invalid f_mask=" + f_mask);
                g_invalid_p_name = "f_mask";
                return 1;
            }
            // Checked after f_mask because its upper bound depends on the mask. A 4-character mask
            // such as 3000 allows at most 16 bits, and a 64-character mask is capped at 255.
            if (convert_para_value_str2int("f_masklen_bit", 0, Math.Min(f_mask.Length * 4, 255), ref f_masklen_bit, g_NowSetting.f_masklen_bit[chan1to3 - 1]) == false) return 1;   // マスク長レジスタは1バイト

            // set_counter_plus is called only when this filter's status actually changes.
            if (filterstatus != g_NowSetting.filterstatus[chan1to3 - 1]) set_counter_plus(1);
            // All five values are stored first, because the loop below rebuilds all three filters
            // from g_NowSetting.
            g_NowSetting.filterstatus[chan1to3 - 1] = filterstatus;
            g_NowSetting.f_memorybank[chan1to3 - 1] = f_memorybank;
            g_NowSetting.f_start_bit[chan1to3 - 1] = f_start_bit;
            g_NowSetting.f_mask[chan1to3 - 1] = f_mask;
            g_NowSetting.f_masklen_bit[chan1to3 - 1] = f_masklen_bit;

            // 有効なフィルタのうち最初のものだけ 1st の値になるので、3つとも設定し直す
            int selection_state = 0;
            // selection_state counts active filters in index order. The first active filter gets
            // 0x09 (status 1) or 0x49 (status 2), later ones get 0x29 or 0x59, and inactive ones
            // get 0. For example, filterstatus {0,1,2} sends 0, 0x09 and 0x59.
            for (int i = 0; i < 3; i++)
            {
                int status = 0;
                if (g_NowSetting.filterstatus[i] > 0)
                {
                    selection_state++;
                    if (g_NowSetting.filterstatus[i] == 1) status = (selection_state == 1) ? 0x09 : 0x29;
                    else status = (selection_state == 1) ? 0x49 : 0x59;
                }
                // The BytesSend templates are patched in place at byte 4 with this filter's values
                // and sent in order. Any failed exchange aborts with 2.
                BytesSend[(int)enm.SET_TAGSELECT_SELECTOR][4] = (byte)i;
                BytesSend[(int)enm.SET_TAGSELECT_STATUS][4] = (byte)status;
                BytesSend[(int)enm.SET_TAGSELECT_MEMORYBANK][4] = (byte)g_NowSetting.f_memorybank[i];
                BytesSend[(int)enm.SET_TAGSELECT_STARTBIT][4] = (byte)g_NowSetting.f_start_bit[i];
                BytesSend[(int)enm.SET_TAGSELECT_MASKLENBIT][4] = (byte)g_NowSetting.f_masklen_bit[i];
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET tagselect filter=" + i + " status=" + status + " mask=" + g_NowSetting.f_mask[i], SER_REQ);
                if (!BytesSendRecv(enm.SET_TAGSELECT_SELECTOR) || !BytesSendRecv(enm.SET_TAGSELECT_STATUS) ||
                    !BytesSendRecv(enm.SET_TAGSELECT_MEMORYBANK) || !BytesSendRecv(enm.SET_TAGSELECT_STARTBIT) ||
                    !BytesSendRecv(enm.SET_TAGSELECT_MASKLENBIT)) return 2;

                // The mask is sent four bytes per command, with byte 2 set to 5+j and the last
                // chunk padded with zeros. For example, a 6-byte mask sends bytes 0-3 with j=0,
                // then bytes 4-5 plus two zeros with j=1. An empty mask sends no mask data.
                byte[] mask = FromHexString(g_NowSetting.f_mask[i]);
                for (int j = 0; j * 4 < mask.Length; j++)
                {
                    BytesSend[(int)enm.SET_TAGSELECT_MASKDATA][2] = (byte)(5 + j);
                    for (int k = 0; k < 4; k++) BytesSend[(int)enm.SET_TAGSELECT_MASKDATA][4 + k] = (byte)((j * 4 + k < mask.Length) ? mask[j * 4 + k] : 0);
                    if (!BytesSendRecv(enm.SET_TAGSELECT_MASKDATA)) return 2;
                }
            }

            // Query設定(フィルタ有無)に反映させる
            g_InvAccess_skip_set_flg = false;
            // Session and population are applied again with the current reading type after the
            // filters change, and g_InvAccess_skip_set_flg is cleared just before.
            SetSessionPopulation(g_NowSetting.session, g_NowSetting.population, g_InvAccess_reading_type);

            if (g_LOG_INFO) Log_WriteLine("SetCommonFilter() success. chan1to3=" + chan1to3 + " filterstatus=" + filterstatus + " f_memorybank=" + f_memorybank +
                                          " f_start_bit=" + f_start_bit + " f_mask=" + f_mask + " f_masklen_bit=" + f_masklen_bit);
            return 0;
        }

        // --------------------------------------------------------------------------------
        // モジュールの応答確認  int_mode 0:ソフトリセットしてから確認  1:確認のみ
        // --------------------------------------------------------------------------------
        public bool CheckConnect(int int_mode)
        {
            // Without an open port nothing is sent and the check fails.
            if (port == null || !port.IsOpen) return false;
            if (int_mode == 0)
            {
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- GET_SOFTRESET_UART", SER_REQ);
                if (!BytesSendRecv(enm.GET_SOFTRESET_UART))
                {
                    Log_WriteLine("★★★ ERROR: CheckConnect() soft reset failed.");
                    return false;
                }
            }
            // The result comes from GetOEMAddressDummy, which runs after SetOEMAddressDummy.
            SetOEMAddressDummy();
            return GetOEMAddressDummy();
        }

        // 通信エラーなどで設定が食い違った可能性があれば、SETTINGの内容をモジュールに設定し直す
        private void CheckSettingInconsistency()
        {
            // The connection probe runs only when the flag is false. Either condition clears the
            // flag and reloads the defaults with mode 1.
            if (g_CheckSettingInconsistency_flg || !CheckConnect(1))
            {
                Log_WriteLine("CheckSettingInconsistency() recovery.");
                g_CheckSettingInconsistency_flg = false;
                load_default_setting(1);
            }
        }

        private bool ExecInventoryOnce(int async, int continue_flg)
        {
            // Inventory is the READING_TYPE_INV case of ExecAccessXOnce.
            return ExecAccessXOnce(async, READING_TYPE_INV, continue_flg);
        }

        public bool SerialOpen()
        {
            try
            {
                // An already open port is closed first, so a new device or baud rate takes effect.
                if (port != null && port.IsOpen) port.Close();
                // The port uses 8 data bits, no parity and one stop bit at g_bps, and reads and
                // writes time out after 2 seconds. Any exception during setup is logged and
                // returns false.
                port = new SerialPort(g_serial_device, g_bps, Parity.None, 8, StopBits.One);
                port.ReadTimeout = 2000;
                port.WriteTimeout = 2000;
                port.Open();
                if (g_LOG_INFO) Log_WriteLine("SerialOpen() success. " + g_serial_device + " bps=" + g_bps);
                return true;
            }
            catch (Exception e)
            {
                Log_WriteLine("★★★ ERROR: SerialOpen() " + g_serial_device + " " + e.Message);
                return false;
            }
        }

        // 50ms単位の待ち回数の上限 (有効なアンテナを一巡する時間＋余裕)
        private int MaxSleepCnt()
        {
            int msec = 0;
            for (int i = 0; i < g_max_port_num; i++)
            {
                // Each enabled antenna adds its dwell time stretched by sleep_rate percent. Only
                // the first g_max_port_num antennas are counted.
                if (g_NowSetting.antstat[i] == 1) msec += g_NowSetting.dwelltime[i] * (100 + g_NowSetting.sleep_rate) / 100;
            }
            // 23 counts are a fixed margin. For example, two enabled antennas with dwelltime 200
            // and sleep_rate 1 give 202 ms each, 404 ms in total; 404/50 = 8, so the result is 31.
            return 23 + msec / 50;
        }

        /// <summary>
        /// Environment.TickCount is a 32-bit millisecond count that wraps from int.MaxValue to
        /// int.MinValue. This method turns it into a 64-bit value that keeps rising across wraps.
        /// </summary>
        public long GetTickCount()
        {
            int n32_now_tick;
            long n64_overflow_ms;

            // The lock keeps the last-seen tick and the wrap count consistent when several threads
            // call this method.
            lock (g_GetTickCount_lockObject)
            {
                n32_now_tick = System.Environment.TickCount + g_GetTickCount_OFFSET_FOR_TEST;

                // A decrease counts as one wrap, and each wrap adds 2^32. For example, 2147483647
                // followed by -2147483648 sets the count to 1, giving -2147483648 + 4294967296 =
                // 2147483648, one more than before.
                if (n32_now_tick < g_GetTickCount_lasttime)//Over fllow occur.
                {
                    g_GetTickCount_overflow_times++;
                    Log_WriteLine("GetTickCount() OVERFLOW_TIMES changed to " + g_GetTickCount_overflow_times);
                }
                g_GetTickCount_lasttime = n32_now_tick;

                n64_overflow_ms = (long)n32_now_tick + 4294967296 * g_GetTickCount_overflow_times;
                // The result is negative only while the tick count is negative before any wrap has
                // been seen.
                if (n64_overflow_ms < 0) Log_WriteLine("★★★ ERROR: GetTickCount() ret<0. ret=" + n64_overflow_ms);
                return n64_overflow_ms;
            }
        }

        /// <summary>
        /// Returns after minus before in milliseconds, clamped to the int range. Negative spans are
        /// returned as they are.
        /// </summary>
        public int CalcTickSpan(long after, long before)
        {
            int ret = 0;
            long diff64 = after - before;
            if (diff64 >= 0) //Positive.
            {
                if (diff64 > 2147483647) { Log_WriteLine("★★★ ERROR: CalcTickSpan() diff>int.MaxValue. after=" + after + " before=" + before); ret = 2147483647; }
                else
                {
                    ret = (int)diff64;
                    // Spans over 1,000,000 ms are logged but returned unchanged.
                    if (ret > 1000000)
                    { Log_WriteLine("CalcTickSpan() span=" + ret + " a=" + after + " b=" + before); }
                }
                return ret;
            }
            else  //Negative. Normally behavior is the error. But can't deny the possibility of disagreement between stamp timing.
            {
                if (diff64 < -2147483648) { Log_WriteLine("★★★ ERROR: CalcTickSpan() diff<int.MinValue. after=" + after + " before=" + before); ret = -2147483648; }
                else
                {
                    ret = (int)diff64;
                    if (ret < -1000000)
                    { Log_WriteLine("CalcTickSpan() span=" + ret + " a=" + after + " b=" + before); }
                }
                return ret;
            }
        }
    }
}
