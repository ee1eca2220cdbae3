/*
 * Serves the RFID module's command requests, where each Process_ method validates request
 * parameters through CheckIllegalParam and get_para_value and returns a JSON string from
 * make_json_data whose "response" code is "0" on success. Hardware exchanges go through
 * BytesSendRecv and BytesSendRecv2: they write a preset frame from BytesSend to the serial port
 * and, for GET commands, check an 8-byte reply and copy its four payload bytes into the shared
 * BytesRecv buffer. GetDump and GetDumpSpecial format and decode that buffer, so each caller must
 * use it before the next exchange overwrites it. Process_087getmoduleinfo reads back registers,
 * compares them with g_NowSetting and builds an [OK]/[NG] report. ExecAccessXOnce configures an
 * access run when needed, resets counters and raises the reading flags, then returns at once or
 * waits for the first cycle to be acknowledged.
 */
using System;

namespace MineZa
{
    public partial class RsClass
    {
        //RFIDリーダーのアクセス系コマンドリスト
        //------------------------------------------------
        public string Process_062setgpo()
        {
            // Every return path overwrites this with a complete JSON reply, so the empty start
            // value is never returned.
            string response = "";
            // A non-empty result is returned as "parameter" with code 9994 before any output is
            // touched.
            if (CheckIllegalParam() != "")
            {
                response = make_json_data(
                    "response", "9994",
                    "message", "unknown_parameter",
                    "parameter", CheckIllegalParam());
                return response;
            }

            // With six ports only gpo1 is read; gpo2 is not looked at in this branch, and gpo1 is
            // mandatory.
            if (g_max_port_num == 6)
            {
                if (get_para_value("gpo1").Length == 0)
                {
                    Log_WriteLine("★★★ ERROR: Process_062setgpo() missing parameter");
                    response = make_json_data(
                        "response", "0621",
                        "message", "invalid_parameter_ERROR_in_noparams");
                     return response;
                }
                // mask marks which outputs to change and wdat carries their levels, bit 0 for gpo1
                // and bit 1 for gpo2; for example gpo1="1" gives mask=1, wdat=1 and gpo1="0" gives
                // mask=1, wdat=0.
                int mask = 0;
                int wdat = 0;
                if (get_para_value("gpo1") == "1")
                {
                    mask += 0x1;
                    wdat += 0x1;
                }
                else if (get_para_value("gpo1") == "0")
                {
                    mask += 0x1;
                }
                else
                {
                    // Any gpo1 value other than "1" or "0", including an empty one here, is
                    // rejected with code 0622.
                    response = make_json_data(
                        "response", "0622",
                        "message", "invalid_parameter_ERROR_in_gpo1");
                    return response;
                }
                Set_a7GPO(mask, wdat);
            }
            else
            {
                // In this branch either output may be omitted, but at least one of them must be
                // given.
                if (get_para_value("gpo1").Length == 0 &&
                    get_para_value("gpo2").Length == 0)
                {
                    Log_WriteLine("★★★ ERROR: Process_062setgpo() missing parameter");
                    response = make_json_data(
                        "response", "0621",
                        "message", "invalid_parameter_ERROR_in_noparams");
                     return response;
                }
                int mask = 0;
                int wdat = 0;
                // An omitted output leaves its mask bit clear, so it is not driven; for example
                // gpo1="0" and gpo2="1" give mask=3 and wdat=2.
                if (get_para_value("gpo1") == "1")
                {
                    mask += 0x1;
                    wdat += 0x1;
                }
                else if (get_para_value("gpo1") == "0")
                {
                    mask += 0x1;
                }
                else if (get_para_value("gpo1") != "")
                {
                    // Only a present but invalid value is an error here; an empty gpo1 is passed
                    // over, unlike in the six-port branch.
                    response = make_json_data(
                        "response", "0622",
                        "message", "invalid_parameter_ERROR_in_gpo1");
                    return response;
                }
                if (get_para_value("gpo2") == "1")
                {
                    mask += 0x2;
                    wdat += 0x2;
                }
                else if (get_para_value("gpo2") == "0")
                {
                    mask += 0x2;
                }
                else if (get_para_value("gpo2") != "")
                {
                    response = make_json_data(
                        "response", "0622",
                        "message", "invalid_parameter_ERROR_in_gpo2");
                    return response;
                }
                // Both outputs go out in one call, so gpo1 and gpo2 change together from the same
                // mask and data pair.
                Set_a7GPO(mask, wdat);
            }

            response = make_json_data(
                "response", "0",
                "message", "setgpo_success");
            return response;
        }

        //************************
        // 自装OEMデータ_GetOEMData
        //************************
        private string Process_084getoemdata()
        {
            // The reply carries the read value in "data" as a decimal string.
            string response = "";
            if (CheckIllegalParam() != "")
            {
                response = make_json_data(
                    "response", "9994",
                    "message", "unknown_parameter",
                    "parameter", CheckIllegalParam());
                return response;
            }
            string w_address = get_para_value("address");
            int address = -1;
            int.TryParse(w_address, out address);
            // The address must be given and fall between 0 and 65535 inclusive; anything else
            // returns code 0841 without touching the module.
            if (w_address.Length == 0 ||
                address < 0 || address > 65535)
            {
                Log_WriteLine("★★★ ERROR: Process_084getoemdata() invalid parameter");
                response = make_json_data(
                    "response", "0841",
                    "message", "invalid_parameter_ERROR_in_address");
                return response;
            }
            // The int from GetOEMData is sent back as is, with no further range check.
            int result = GetOEMData(address);
            response = make_json_data(
                "response", "0",
                "message", "module_getoemdata_success",
                "data", result.ToString());
            return response;
        }

        //************************
        // 自装OEMデータ_SetOEMData
        //************************
        private string Process_085setoemdata()
        {
            string response = "";
            if (CheckIllegalParam() != "")
            {
                response = make_json_data(
                    "response", "9994",
                    "message", "unknown_parameter",
                    "parameter", CheckIllegalParam());
                return response;
            }
            string w_address = get_para_value("address");
            int address = -1;
            int.TryParse(w_address, out address);
            // The same address rule as the read command applies, but failures here report code
            // 0851.
            if (w_address.Length == 0 ||
                address < 0 || address > 65535)
            {
                Log_WriteLine("★★★ ERROR: Process_085setoemdata() invalid parameter");
                response = make_json_data(
                    "response", "0851",
                    "message", "invalid_parameter_ERROR_in_address");
                return response;
            }
            string w_data = get_para_value("data");
            int data = -1;
            int.TryParse(w_data, out data);
            // The data value must be non-empty and lie between 0 and 16776960 inclusive.
            if (w_data.Length == 0 ||
                data < 0 || data > 16776960)
            {
                Log_WriteLine("★★★ ERROR: Process_085setoemdata() invalid parameter");
                response = make_json_data(
                    "response", "0851",
                    "message", "invalid_parameter_ERROR_in_data");
                return response;
            }
            // The write also needs a "secret" parameter equal to "WARNING", compared exactly and
            // case-sensitively; all three checks share code 0851 and differ only in the message.
            string w_secret = get_para_value("secret");
            if (w_secret != "WARNING")
            {
                Log_WriteLine("★★★ ERROR: Process_085setoemdata() invalid parameter");
                response = make_json_data(
                    "response", "0851",
                    "message", "invalid_parameter_ERROR_in_secret");
                return response;
            }
            // SetOEMData is reached only after address, data and secret have all passed.
            SetOEMData(address, data);
            response = make_json_data(
                "response", "0",
                "message", "module_setoemdata_success");
            return response;
        }

        //チップが対応していればダンプする。
        private string GetDump(enm BS_num)
        {
            // An empty string signals that the exchange failed, and GetDumpSpecial tests for
            // exactly that.
            String response = "";
            if (BytesSendRecv2(BS_num))
            {

                // The enum name is left-aligned in 30 columns, followed by the four reply bytes in
                // lowercase hex; for example, reply bytes 1,0,0,0 give ":01-00-00-00  " after the
                // padded name.
                response = String.Format("{0,-30}", BS_num.ToString()) +
                    String.Format(":{0:x2}-{1:x2}-{2:x2}-{3:x2}", BytesRecv[0], BytesRecv[1], BytesRecv[2], BytesRecv[3]) + "  ";
            }
            else
                return response;    // 応答が無ければ説明も付けない（呼び出し元は空で失敗を知る）
            // Only the five listed commands get an explanatory note; every other command returns
            // just the name and bytes.
            switch (BS_num)
            {
                //5バイト目がs0=0x03 s1,2,3=0x00の場合のみ
                case enm.GET_CURRENTSINGULATION_5TOGGLE:
                    response += "(5バイト目 s0=0x03 s1,2,3=0x00)";
                    break;

                //5バイト目がs0=0x80 s1=0xa0 s2=0xc0 s3=0xa0 6バイト目がsf0=0x01,sf1=0x01,sf2=0x01,sf3=0x01のいずれか
                case enm.GET_QUERYTAGGROUP:
                    response += "(5バイト目 s0=0x80 s1=0xa0 s2=0xc0 s3=0xa0)\r\n                            (6バイト目 いずれかのfilterstatusが1以上なら0x01)";

                    break;

                //5バイト目がs0,1,2=0x00 s3=0x10の場合のみ
                case enm.GET_IMPINJEXTENSIONS:
                    response += "(5バイト目 s0,1,2=0x00 s3=0x10)";
                    break;

                //5バイト目の下位4ビットがQ値
                case enm.GET_CURRENTSINGULATION_3QVALUE:
                    // The note lists the slot count 2^Q for each Q, capped at 1024 from Q=10
                    // upward.
                    response += "(5バイト目 下位4ビットがQ値(0-15))\r\n                            (0:1 1:2 2:4 3:8 4:16 5:32 6:64 7:128 8:256 9:512 10以上:1024)";

                    break;

                //フィルター
                //disable=0x00
                //en(match)_1st=0x09
                //en(match)_2nd/3rd=0x29
                //en(unmatch)_1st=0x49
                //en(unmatch)_2nd/3rd=0x59
                case enm.GET_TAGSELECT_STATUS:
                    response += "(5バイト目 disable=0x00 en(match)_1st=0x09 en(match)_2nd/3rd=0x29 en(unmatch)_1st=0x49 en(unmatch)_2nd/3rd=0x59)";
                    break;
            }
            return response;
        }

        /// <summary>
        /// Runs GetDump, stores its line in response_sub with a two-digit uppercase hex index
        /// prefix unless i is -1, and decodes the first value_bytes reply bytes little-endian into
        /// value. If there is no reply, response_sub stays empty and value keeps whatever the
        /// caller put in, usually -1.
        /// </summary>
        private void GetDumpSpecial(enm BS_num, ref string response_sub, int i, ref int value, int value_bytes)
        {
            response_sub = "";
            String return_value = GetDump(BS_num);
            if (return_value != "")
            {
                if (i == -1)
                {
                    response_sub += return_value;
                }
                else
                {
                    response_sub += String.Format("{0:X2} ", i) + return_value;
                }
                if (value_bytes == 1) value = (int)BytesRecv[0];
                // Little-endian: bytes 0x2C, 0x01 with value_bytes=2 give 0x2C + 0x01*256 = 300. A
                // value_bytes outside 1 to 4 leaves value untouched.
                if (value_bytes == 2) value = (int)BytesRecv[0] + (int)BytesRecv[1] * 256;
                if (value_bytes == 3) value = (int)BytesRecv[0] + (int)BytesRecv[1] * 256 + (int)BytesRecv[2] * 256 * 256;
                if (value_bytes == 4) value = (int)BytesRecv[0] + (int)BytesRecv[1] * 256 + (int)BytesRecv[2] * 256 * 256 + (int)BytesRecv[3] * 256 * 256 * 256;
            }

        }

        /// <summary>
        /// Unsigned overload for mask data: the same flow as the int version, but the first reply
        /// byte is the most significant.
        /// </summary>
        private void GetDumpSpecial(enm BS_num, ref string response_sub, int i, ref uint value, int value_bytes)
        {
            response_sub = "";
            String return_value = GetDump(BS_num);
            if (return_value != "")
            {

                if (i == -1)
                {
                    response_sub += return_value;
                }
                else
                {
                    response_sub += String.Format("{0:X2} ", i) + return_value;
                }
                if (value_bytes == 1) value = BytesRecv[0];
                // Big-endian: bytes 0x12,0x34,0x56,0x78 with value_bytes=4 give 0x12345678, so a
                // later hex print reproduces the bytes in the order received.
                if (value_bytes == 2) value = (uint)BytesRecv[0] * 256 + (uint)BytesRecv[1];
                if (value_bytes == 3) value = (uint)BytesRecv[0] * 256 * 256 + (uint)BytesRecv[1] * 256 + (uint)BytesRecv[2];
                if (value_bytes == 4) value = (uint)BytesRecv[0] * 256 * 256 * 256 + (uint)BytesRecv[1] * 256 * 256 + (uint)BytesRecv[2] * 256 + (uint)BytesRecv[3];

            }

        }

        /// <summary>
        /// Appends one report line with an [OK] or [NG] prefix; NG lines also get a star marker so
        /// they stand out in the text.
        /// </summary>
        private void add_OKorNG(ref string response, string response_sub, bool flg)
        {
            if (flg)
                response += "[OK] " + response_sub + "\r\n";
            else
                response += "[NG] " + response_sub + " ★★★ \r\n";
        }

        //RFIDリーダーのアクセス系コマンドリスト
        //------------------------------------------------
        private string Process_087getmoduleinfo()
        {
            // Holds the same lock that BytesSendRecv takes for the whole check, so other module
            // exchanges wait until the selectors are restored at the end; the inner calls use
            // BytesSendRecv2 directly under this lock.
            lock (g_getmodule_lockObject)
            {

                string response = "";
                string response_sub = "";
                //------------------------------------
                int chan_selector = -1;
                // Saves the channel, antenna and filter selector registers, because the loops
                // below overwrite them and the end of the method writes these values back.
                GetDumpSpecial(enm.GET_WRITEREGISTER_CH_SELECTOR, ref response_sub, -1, ref chan_selector, 1);
                int ant_selector = -1;
                GetDumpSpecial(enm.GET_ANTENNAPORT_SELECTOR, ref response_sub, -1, ref ant_selector, 1);
                int filter_selector = -1;
                GetDumpSpecial(enm.GET_TAGSELECT_SELECTOR, ref response_sub, -1, ref filter_selector, 1);
                // Only the decoded values are printed here; the dump lines from these three reads
                // are dropped.
                response += "chan_selector:" + chan_selector +
                            " ant_selector:" + ant_selector +
                            " filter_selector:" + filter_selector + "\r\n";

                //------------------------------------
                int est_session = -1;

                // est_session is inferred from three registers read in turn, and a later match
                // overrides an earlier one: a positive toggle means 0, query group 0xa0 means 1,
                // 0xc0 means 2, and extension 0x10 means 3.
                int toggle_dir = -1;
                GetDumpSpecial(enm.GET_CURRENTSINGULATION_5TOGGLE, ref response_sub, -1, ref toggle_dir, 1);
                // The toggle register is expected to be 3 for session 0 and 0 for any other
                // session.
                if (toggle_dir > 0) est_session = 0;
                // setting_val;session == declared_val
                if (g_NowSetting.session == 0 && toggle_dir == 3 ||
                    g_NowSetting.session > 0 && toggle_dir == 0)
                    add_OKorNG(ref response, response_sub, true);
                else
                    add_OKorNG(ref response, response_sub, false);

                int query_tag_group = -1;
                // Sessions 0, 1, 2 and 3 expect groups 0x80, 0xa0, 0xc0 and 0xa0; session 3 shares
                // 0xa0 with session 1 and is told apart only by the extension register.
                GetDumpSpecial(enm.GET_QUERYTAGGROUP, ref response_sub, -1, ref query_tag_group, 1);
                if (query_tag_group == 0xa0) est_session = 1;
                if (query_tag_group == 0xc0) est_session = 2;
                // setting_val;session == declared_val
                if (g_NowSetting.session == 0 && query_tag_group == 0x80 ||
                    g_NowSetting.session == 1 && query_tag_group == 0xa0 ||
                    g_NowSetting.session == 2 && query_tag_group == 0xc0 ||
                    g_NowSetting.session == 3 && query_tag_group == 0xa0)
                    add_OKorNG(ref response, response_sub, true);
                else
                    add_OKorNG(ref response, response_sub, false);

                int impinj_extensions = -1;
                // Extension 0x10 is expected only for session 3 and 0x00 for sessions below 3; for
                // example, toggle 0 with group 0xa0 and extension 0x10 makes est_session 3.
                GetDumpSpecial(enm.GET_IMPINJEXTENSIONS, ref response_sub, -1, ref impinj_extensions, 1);
                if (0x10 == impinj_extensions) est_session = 3;
                // setting_val;session == declared_val
                if (g_NowSetting.session < 3 && impinj_extensions == 0x00 ||
                    g_NowSetting.session == 3 && impinj_extensions == 0x10)
                    add_OKorNG(ref response, response_sub, true);
                else
                    add_OKorNG(ref response, response_sub, false);

                // If no register matched, for example toggle 0, group 0x80 and extension 0,
                // est_session stays -1 and this line is NG.
                response_sub = "api_session:" + g_NowSetting.session +
                            " est_session:" + est_session;
                if (g_NowSetting.session == est_session)
                    add_OKorNG(ref response, response_sub, true);
                else
                    add_OKorNG(ref response, response_sub, false);

                int est_min = -1;
                int est_max = -1;
                int qvalue = -1;
                // This read's dump line is not appended, because response_sub is overwritten with
                // the population estimate just after it.
                GetDumpSpecial(enm.GET_CURRENTSINGULATION_3QVALUE, ref response_sub, -1, ref qvalue, 1);
                // When the read fails, qvalue is -1, no range is set, and est_min and est_max stay
                // -1, so any non-negative population is reported NG.
                decide_population_from_qvalue(qvalue, ref est_min, ref est_max);
                response_sub = "api_pop:" + g_NowSetting.population +
                            " est_min_pop:" + est_min +
                            " est_max_pop:" + est_max;
                if (g_NowSetting.population >= est_min &&
                    g_NowSetting.population <= est_max)
                    add_OKorNG(ref response, response_sub, true);
                else
                    add_OKorNG(ref response, response_sub, false);

                // The number of channels checked depends on g_model_type; an unrecognised type
                // gives 0, the loop is skipped, and the estimate below becomes 0.
                int e_chan_max = 0;
                if (g_model_type == "licensed") e_chan_max = 4;
                if (g_model_type == "registered") e_chan_max = 6;
                if (g_model_type == "specified") e_chan_max = 13;
                int[] e_chan = new int[e_chan_max];

                // For each channel, writes its index into byte 4 of the selector frame, sends it,
                // and then reads that channel's enable flag. channelindex 0 expects every channel
                // enabled; channelindex n expects only channel n-1 enabled.
                for (int i = 0; i < e_chan_max; i++)
                {
                    int chan_enable = -1;
                    BytesSend[(int)enm.SET_WRITEREGISTER_CH_SELECTOR][4] = (byte)i;
                    BytesSendRecv2(enm.SET_WRITEREGISTER_CH_SELECTOR);
                    GetDumpSpecial(enm.GET_READREGISTER_CH_ENABLE, ref response_sub, i, ref chan_enable, 1);
                    if (g_NowSetting.channelindex == 0 && chan_enable == 0x1 ||
                        g_NowSetting.channelindex > 0 && i == g_NowSetting.channelindex - 1 && chan_enable == 0x1 ||
                        g_NowSetting.channelindex > 0 && i != g_NowSetting.channelindex - 1 && chan_enable == 0x0)
                        add_OKorNG(ref response, response_sub, true);
                    else
                        add_OKorNG(ref response, response_sub, false);
                    e_chan[i] = chan_enable;
                }
                // Counts enabled channels: all enabled gives estimate 0, exactly one gives its
                // 1-based index, and any other count gives -1; for example, with six channels and
                // only index 2 enabled the estimate is 3.
                int e_chan_c = 0;
                int e_chan_i = -1;
                for (int i = 0; i < e_chan_max; i++)
                {
                    if (e_chan[i] == 1)
                    {
                        e_chan_c++;
                        e_chan_i = i;
                    }
                }
                int e_chan_n = -1;
                if (e_chan_c == e_chan_max) e_chan_n = 0;
                else if (e_chan_c == 1) e_chan_n = e_chan_i + 1;

                response_sub = "api_chan:" + g_NowSetting.channelindex +
                            " est_chan:" + e_chan_n;
                if (g_NowSetting.channelindex == e_chan_n)
                    add_OKorNG(ref response, response_sub, true);
                else
                    add_OKorNG(ref response, response_sub, false);

                int profile_index = -1;
                // The current profile byte is compared directly with modeindex, and a summary line
                // follows the dump line.
                GetDumpSpecial(enm.GET_CURRENT_PROFILE, ref response_sub, -1, ref profile_index, 1);
                add_OKorNG(ref response, response_sub, (g_NowSetting.modeindex == profile_index) ? true : false);

                response += "     api_mode:" + g_NowSetting.modeindex +
                            " est_mode:" + profile_index + "\r\n";

                // Selects each antenna port in turn and reads status (1 byte), then power and
                // dwell time (2 bytes little-endian each). The antstat, powerlevel and dwelltime
                // arrays must hold at least g_max_port_num entries.
                for (int i = 0; i < g_max_port_num; i++)
                {
                    int est_status = -1;
                    int est_power = -1;
                    int est_dwell = -1;
                    BytesSend[(int)enm.SET_ANTENNAPORT_SELECTOR][4] = (byte)i;
                    BytesSendRecv2(enm.SET_ANTENNAPORT_SELECTOR);

                    GetDumpSpecial(enm.GET_ANTENNAPORT_STATUS, ref response_sub, i, ref est_status, 1);
                    add_OKorNG(ref response, response_sub, (g_NowSetting.antstat[i] == est_status) ? true : false);

                    GetDumpSpecial(enm.GET_ANTENNAPORT_POWER, ref response_sub, i, ref est_power, 2);
                    add_OKorNG(ref response, response_sub, (g_NowSetting.powerlevel[i] == est_power) ? true : false);

                    GetDumpSpecial(enm.GET_ANTENNAPORT_DWELLTIME, ref response_sub, i, ref est_dwell, 2);
                    add_OKorNG(ref response, response_sub, (g_NowSetting.dwelltime[i] == est_dwell) ? true : false);

                    response += "     ant" + (i + 1) +
                                ":api_status:" + g_NowSetting.antstat[i] +
                                ",api_power:" + g_NowSetting.powerlevel[i] +
                                ",api_dwell:" + g_NowSetting.dwelltime[i] + "\r\n";
                    response += "     ant" + (i + 1) +
                                ":est_status:" + est_status +
                                ",est_power:" + est_power +
                                ",est_dwell:" + est_dwell + "\r\n";
                }

                // Checks three filter slots; selection_state counts enabled slots in slot order,
                // so the first enabled slot expects 0x09 (match) or 0x49 (unmatch) and later ones
                // 0x29 or 0x59.
                int selection_state = 0;
                for (int i = 0; i < 3; i++)
                {
                    int est_status = -1;
                    int est_bank = -1;
                    int est_start = -1;
                    int est_len = -1;
                    BytesSend[(int)enm.SET_TAGSELECT_SELECTOR][4] = (byte)i;
                    BytesSendRecv2(enm.SET_TAGSELECT_SELECTOR);

                    GetDumpSpecial(enm.GET_TAGSELECT_STATUS, ref response_sub, i, ref est_status, 1);
                    // A disabled slot (status 0) is OK only if the configured filterstatus is also
                    // 0.
                    if (est_status == 0) add_OKorNG(ref response, response_sub, (g_NowSetting.filterstatus[i] == est_status) ? true : false);
                    if (est_status > 0)
                    {
                        selection_state++;
                        // For example, with slot 0 disabled and slot 1 enabled as match, slot 1 is
                        // the first enabled slot and must read 0x09.
                        int status_matched = selection_state == 1 ? 0x09 : 0x29;
                        int status_unmatched = selection_state == 1 ? 0x49 : 0x59;
                        // FILTER status MATCHED==1 UNM ATCHED==2
                        add_OKorNG(ref response, response_sub,
                             (g_NowSetting.filterstatus[i] == 1 && est_status == status_matched) ||
                             (g_NowSetting.filterstatus[i] == 2 && est_status == status_unmatched) ? true : false);
                        // When the register agrees, est_status is replaced by the configured code
                        // 1 or 2 so the printed est line matches the setting's codes; otherwise it
                        // becomes -1.
                        if ((g_NowSetting.filterstatus[i] == 1 && est_status == status_matched) ||
                             (g_NowSetting.filterstatus[i] == 2 && est_status == status_unmatched))
                            est_status = g_NowSetting.filterstatus[i];
                        else
                            est_status = -1;
                    }
                    // Memory bank, start bit and mask length are each one byte and compared
                    // directly with the configured values.
                    GetDumpSpecial(enm.GET_TAGSELECT_MEMORYBANK, ref response_sub, i, ref est_bank, 1);
                    add_OKorNG(ref response, response_sub, (g_NowSetting.f_memorybank[i] == est_bank) ? true : false);

                    GetDumpSpecial(enm.GET_TAGSELECT_STARTBIT, ref response_sub, i, ref est_start, 1);
                    add_OKorNG(ref response, response_sub, (g_NowSetting.f_start_bit[i] == est_start) ? true : false);

                    GetDumpSpecial(enm.GET_TAGSELECT_MASKLENBIT, ref response_sub, i, ref est_len, 1);
                    add_OKorNG(ref response, response_sub, (g_NowSetting.f_masklen_bit[i] == est_len) ? true : false);

                    response += "     filter" + (i + 1) +
                                ":api_status:" + g_NowSetting.filterstatus[i] +
                                ",api_bank:" + g_NowSetting.f_memorybank[i] +
                                ",api_start:" + g_NowSetting.f_start_bit[i] +
                                ",api_len:" + g_NowSetting.f_masklen_bit[i] + "\r\n";
                    response += "     filter" + (i + 1) +
                                ":est_status:" + est_status +
                                ",est_bank:" + est_bank +
                                ",est_start:" + est_start +
                                ",est_len:" + est_len + "\r\n";

                    {
                        // f_mask is a hex string with two characters per byte. It is read back in
                        // 32-bit words, and the last word carries the remainder; for example, 6
                        // bytes give 2 blocks of 4 and 2 bytes, while 8 bytes give 3 blocks, the
                        // last one empty and skipped.
                        int bytes = g_NowSetting.f_mask[i].Length / 2;
                        int blocks = bytes / 4 + 1;

                        response += "     filter" + (i + 1) +
                                    ":api_data: bytes=" + bytes + " " + g_NowSetting.f_mask[i] + "\r\n";

                        int cur_bytes = 0;
                        String str = "";

                        for (int j = 0; j < blocks; j++)
                        {
                            uint mask_data = 0;
                            int block = j == blocks - 1 ? bytes % 4 : 4; // 32bit = 4bytes
                            if (block > 0)
                            {
                                cur_bytes += block;
                                // Byte 2 of the mask-data request selects word 5+j. The big-endian
                                // overload and zero-padded hex of 2*block digits rebuild the mask
                                // in uppercase byte order.
                                BytesSend[(int)enm.GET_TAGSELECT_MASKDATA][2] = (byte)(5 + j);
                                GetDumpSpecial(enm.GET_TAGSELECT_MASKDATA, ref response_sub, j, ref mask_data, block);
                                if (block == 1) str += String.Format("{0:X2}", mask_data);
                                if (block == 2) str += String.Format("{0:X4}", mask_data);
                                if (block == 3) str += String.Format("{0:X6}", mask_data);
                                if (block == 4) str += String.Format("{0:X8}", mask_data);
                            }
                        }
                        response_sub = "filter" + (i + 1) +
                                    ":est_data: bytes=" + cur_bytes + " " + str + "\r\n";
                        // The check needs equal byte counts and exact string equality, so it
                        // matches only when f_mask is written in uppercase hex.
                        add_OKorNG(ref response, response_sub,
                            bytes == cur_bytes && g_NowSetting.f_mask[i] == str ? true : false);
                    }
                }

                // Writes back the selectors saved at the start, then reads them again and prints
                // them so the report shows the module's final selector state.
                BytesSend[(int)enm.SET_WRITEREGISTER_CH_SELECTOR][4] = (byte)chan_selector;
                BytesSendRecv2(enm.SET_WRITEREGISTER_CH_SELECTOR);
                BytesSend[(int)enm.SET_ANTENNAPORT_SELECTOR][4] = (byte)ant_selector;
                BytesSendRecv2(enm.SET_ANTENNAPORT_SELECTOR);
                BytesSend[(int)enm.SET_TAGSELECT_SELECTOR][4] = (byte)filter_selector;
                BytesSendRecv2(enm.SET_TAGSELECT_SELECTOR);
                GetDumpSpecial(enm.GET_WRITEREGISTER_CH_SELECTOR, ref response_sub, -1, ref chan_selector, 1);
                GetDumpSpecial(enm.GET_ANTENNAPORT_SELECTOR, ref response_sub, -1, ref ant_selector, 1);
                GetDumpSpecial(enm.GET_TAGSELECT_SELECTOR, ref response_sub, -1, ref filter_selector, 1);
                response += "chan_selector:" + chan_selector +
                            " ant_selector:" + ant_selector +
                            " filter_selector:" + filter_selector + "\r\n";

                return response;
            }
        }

        /// <summary>
        /// Maps a Q value to the tag-population range it was chosen for; the ranges run
        /// contiguously from 0 to 65535. For example, qv=4 gives 16 to 30, and a negative qv leaves
        /// min and max unchanged.
        /// </summary>
        private void decide_population_from_qvalue(int qv, ref int min, ref int max)
        {
            if (qv == 0) { min = 0; max = 1; }
            if (qv == 1) { min = 2; max = 2; }
            if (qv == 2) { min = 3; max = 6; }
            if (qv == 3) { min = 7; max = 15; }
            if (qv == 4) { min = 16; max = 30; }
            if (qv == 5) { min = 31; max = 50; }
            if (qv == 6) { min = 51; max = 100; }
            if (qv == 7) { min = 101; max = 200; }
            if (qv == 8) { min = 201; max = 400; }
            if (qv == 9) { min = 401; max = 800; }
            if (qv >= 10) { min = 801; max = 65535; }
        }

        private bool ExecAccessXOnce(int async, int reading_type, int continue_flg)
        {
            // Setup is skipped when the reading type is unchanged and the skip flag is set; the
            // first call, or any call after the flag is cleared or the type changes, reapplies
            // session and population plus the matching access setup.
            if (g_InvAccess_reading_type != reading_type || !g_InvAccess_skip_set_flg)
            {
                // Setting the flag first means later calls with the same reading type skip this
                // setup.
                g_InvAccess_skip_set_flg = true;

                g_InvAccess_reading_type = reading_type;
                SetSessionPopulation(g_NowSetting.session, g_NowSetting.population, g_InvAccess_reading_type);
                if (reading_type == READING_TYPE_READ) SetAccessRead_sub();
                if (reading_type == READING_TYPE_WRITE) SetAccessWrite_sub();
                if (reading_type == READING_TYPE_KILL) SetAccessKill_sub();
                if (reading_type == READING_TYPE_LOCK) SetAccessLock_sub();

            }
            //常時モードでタグがヒットした場合は、計測を再始動する。
            if (continue_flg == 0 || g_InvAccess_reading_starttime == 0)
            {
                // Counters, tag list indices and timing restart for a new run, or in continuous
                // mode when no start time has been recorded yet.
                g_TagList_first = 0;
                g_TagList_last = 0;

                g_InvAccess_readcycle_cnt = 0;
                g_InvAccess_reading_starttime = GetTickCount();
                g_InvAccess_reading_endtime = GetTickCount();
                g_InvAccess_reading_trigger_stoptime = 0;
                g_InvAccess_error_cnt = 0;
                g_InvAccess_last_error_code = "0";
                g_InvAccess_stop_reason_0n1t2c = 0;

                // Six psavereadcnt entries are reset to 1 whenever a run restarts.
                for (int j = 0; j < 6; j++)
                    g_NowSetting.psavereadcnt[j] = 1;
            }

            //カウンタ停止、もしくはタイマ停止していなければスレッド起動
            if (!check_counter_to_stop() && !check_timer_to_stop())
            {
                //スレッド起動
                g_InvAccess_start1time_flg = true;
                // Records the cycle count at start, paired with g_InvAccess_start1time_flg, which
                // this method waits to see cleared.
                g_InvAccess_start1time_start_cnt = g_InvAccess_readcycle_cnt;

                g_InvAccess_reading_flg = true;
                // With async==1 the reading flag is left raised and the method returns at once.
                if (async == 1)
                {
                    if (g_LOG_INFO)
                        Log_WriteLine("ExecAccessXOnce() success. async=" + async +
                                              " id=" + reading_type + " continue_flg=" + continue_flg);
                    return true;

                }
                // Synchronous mode polls every 50 ms, up to MaxSleepCnt() times, and leaves the
                // loop as soon as the start flag is cleared.
                for (int j = 0; j < MaxSleepCnt(); j++)
                {
                    System.Threading.Thread.Sleep(50);
                    // スリープ中にTask終了している場合があるので、g_InvAccess_start1time_flgを確認してループを抜ける
                    if (g_InvAccess_start1time_flg == false)
                    {
                        break;
                    }
                }
                // If the flag was never cleared, the method logs, records the end time, lowers
                // both flags and returns false.
                if (g_InvAccess_start1time_flg == true)
                {
                    Log_WriteLine("★★★ ERROR: ExecAccessXOnce() reading_cnt can't count up.");
                    update_reading_endtime();
                    g_InvAccess_reading_flg = false;
                    g_InvAccess_start1time_flg = false;
                    return false;
                }

            }
            // Reached after a completed synchronous wait, or when a counter or timer stop
            // condition already held so nothing was started; both paths lower the flags and return
            // true.
            update_reading_endtime();
            g_InvAccess_reading_flg = false;
            g_InvAccess_start1time_flg = false;
            if (g_LOG_INFO)
                Log_WriteLine("ExecAccessXOnce() success. async=" + async +
                                              " id=" + reading_type + " continue_flg=" + continue_flg);
            return true;
        }

        /// <summary>
        /// Takes the module lock before the exchange, logs any wait of at least 1 ms, and delegates
        /// to BytesSendRecv2. Using lockWasTaken means the finally block releases the lock only if
        /// it was acquired.
        /// </summary>
        private bool BytesSendRecv(enm BS_num)
        {
            Int64 tmp_start = GetTickCount();
            Boolean lockWasTaken = false;
            try
            {
                System.Threading.Monitor.Enter(g_getmodule_lockObject, ref lockWasTaken);
                int wait_msec = CalcTickSpan(GetTickCount(), tmp_start);
                if (wait_msec >= 1) if (g_LOG_INFO) Log_WriteLine("BytesSendRecv() Wait for lock() wait_msec=" + wait_msec);
                return BytesSendRecv2(BS_num);
            }
            finally
            {
                if (lockWasTaken) System.Threading.Monitor.Exit(g_getmodule_lockObject);
            }
        }

        /// <summary>
        /// The exchange itself is serialised by a second lock, taken after the module lock when
        /// called through BytesSendRecv; Process_087getmoduleinfo already holds the module lock and
        /// calls this method directly.
        /// </summary>
        private bool BytesSendRecv2(enm BS_num)
        {
            if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv2() Wait for lock()");
            Boolean lockWasTaken = false;
            try
            {
                System.Threading.Monitor.Enter(g_BytesSendRecv_lockObject, ref lockWasTaken);

                if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv2()...");

                // g_BytesSend_num picks the frame whose first four bytes the reply must echo; for
                // GET_SOFTRESET_UART that is the SET_READWRITE_CH_SELECTOR1 frame, even though
                // BS_num's own frame is the one written.
                if (BS_num == enm.GET_SOFTRESET_UART) g_BytesSend_num = (int)enm.SET_READWRITE_CH_SELECTOR1; else g_BytesSend_num = (int)BS_num;

                try
                {
                    g_AddTagList_cancel_flg = false;
                    if (g_LOG_DEBUG) Log_WriteLine("■■■ BytesSend: " +
                            System.BitConverter.ToString(BytesSend[(int)BS_num]).Replace("-", " "), SER_REQ);
                    // A write exception sets g_CheckSettingInconsistency_flg and returns false
                    // without reading.
                    port.Write(BytesSend[(int)BS_num], 0, BytesSend[(int)BS_num].Length);
                }
                catch
                {
                    Log_WriteLine("★★★ ERROR: BytesSendRecv2() port.Write() failed. Exception");
                    g_CheckSettingInconsistency_flg = true;
                    return false;
                }

                //----
                //SETのときは受信を行わない

                //----
                //GETのときはリードをキャンセルして受信してから返す。

                switch (BS_num.ToString().Substring(0, 4))
                {
                    // The first four characters of the enum name choose handling: "SET_" reads
                    // nothing, "GET_" reads a reply, "SETW" goes to BytesSendRecv_SETW, and any
                    // other prefix fails and sets the inconsistency flag.
                    case "SET_":
                        break;
                    case "GET_":
                        // Buffer indices are cleared so BytesRecv_Th_Read fills buf from the
                        // start. Success needs exactly 8 bytes whose first four equal the header
                        // of the reference frame.
                        g_buf_stt = 0;
                        g_buf_end = 0;
                        BytesRecv_Th_Read(8);
                        if (g_buf_end == 8 &&
                            BytesSend[g_BytesSend_num][0] == buf[0] &&
                            BytesSend[g_BytesSend_num][1] == buf[1] &&
                            BytesSend[g_BytesSend_num][2] == buf[2] &&
                            BytesSend[g_BytesSend_num][3] == buf[3])
                        {
                            // Only on a matching reply are bytes 4 to 7 copied into BytesRecv; on
                            // failure BytesRecv keeps its previous contents.
                            BytesRecv[0] = buf[4];
                            BytesRecv[1] = buf[5];
                            BytesRecv[2] = buf[6];
                            BytesRecv[3] = buf[7];
                            if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv2() GET success.");
                            break;
                        }
                        else
                        {
                            // A short read or header mismatch logs the byte count read and sets
                            // the inconsistency flag.
                            Log_WriteLine("★★★ ERROR: BytesSendRecv2() port.Read() failed. (GET) Reads=" + g_buf_end);
                            g_CheckSettingInconsistency_flg = true;
                            return false;
                        }
                    case "SETW":
                        if (!BytesSendRecv_SETW())
                        {
                            g_CheckSettingInconsistency_flg = true;
                            return false;
                        }
                        break;
                    default:
                        g_CheckSettingInconsistency_flg = true;
                        return false;
                }


                //----
                //GETのときは受信をキャンセルが成功していたことが確認できた場合にだけ、trueを返すが、
                //SETのときは受信を行わないので、trueを返す。
                return true;
            }
            finally
            {
                // Releases only the exchange lock; the module lock, if held, belongs to the
                // caller.
                if (lockWasTaken) System.Threading.Monitor.Exit(g_BytesSendRecv_lockObject);
            }
        }

    }
}
