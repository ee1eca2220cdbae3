/*
 * Pushes a whole tag-reader configuration to the device over its serial link and answers the
 * common get/set configuration requests. load_default_setting drives each block (common, six
 * antennas, three filters, access read/write/kill/lock) the same way. It stages name/value pairs
 * in g_NewSeting_p_name/g_NewSeting_p_value, resets the matching g_NowSetting fields, and calls
 * the block's setter. Setters compare requested values against g_NowSetting, send only what
 * differs, and write the new values back. Device I/O fills byte 4 (sometimes 5) of a prebuilt
 * frame in BytesSend and exchanges it with BytesSendRecv, often followed by a separate exec frame.
 * g_set_counter counts setting changes.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.IO.Ports;
using System.Security.Cryptography;

namespace MineZa
{
    public partial class RsClass
    {
        /// <summary>
        /// Reapplies the full configuration under g_load_default_setting_lockObject and returns
        /// false at the first failed block. With int_recovery == 1 it replays the values already in
        /// g_NowSetting. With any other value it takes defaults from load_default_sub. Only
        /// int_recovery == 0 also bumps g_set_counter by 100.
        /// </summary>
        public bool load_default_setting(int int_recovery)
        {
            lock (g_load_default_setting_lockObject)
            {
                int _i;
                int _ant_id1to6;
                int _k;
                int _ret;
                int _cnt;

                _cnt = g_set_counter;
                // While this flag is true, set_counter_plus ignores the per-change increments that
                // the setters below make. It is cleared both at the success exit and in
                // load_default_setting_NG.
                g_load_default_setting_exec_flg = true;
                if (g_LOG_INFO) Log_WriteLine("load_default_setting(" + int_recovery + ")... ");

                // If the link check fails, the port is reopened only when it exists and is closed.
                // A null port or an already-open port that still fails the check ends the load at
                // once.
                if (CheckConnect(0) == false)
                {
                    g_load_default_setting_exec_flg = true;
                    if ((port != null) && (port.IsOpen == false))
                    {
                        SerialOpen();
                        if (CheckConnect(0) == false) { return load_default_setting_NG(int_recovery); }
                    }
                    else { return load_default_setting_NG(int_recovery); }
                }

                // GPIO direction and outputs are configured first, chosen by g_max_port_num.
                init_a7GPIO();

                SetPhysicalPortNumber();

                // Marks all 20 channel status cache entries as unknown (-1).
                for (_i = 0; _i < 20; _i++)
                {
                    g_channelindex_status_cache[_i] = -1;
                }

                // common setconfig
                clear_NewSeting_p_name_and_p_value();
                // Slot 0 stays unused and names start at 1. Each ternary reads g_NowSetting before
                // the next line resets it, so recovery captures the old value. The reset to -1
                // guarantees the setter's "value is the same" check fails, so every item is
                // actually sent even if the device already holds it.
                g_NewSeting_p_name[1] = "session"; g_NewSeting_p_value[1] = (int_recovery == 1) ? g_NowSetting.session.ToString() : load_default_sub("session");
                g_NowSetting.session = -1;
                g_NewSeting_p_name[2] = "population"; g_NewSeting_p_value[2] = (int_recovery == 1) ? g_NowSetting.population.ToString() : load_default_sub("population");
                g_NowSetting.population = -1;
                g_NewSeting_p_name[3] = "channelindex"; g_NewSeting_p_value[3] = (int_recovery == 1) ? g_NowSetting.channelindex.ToString() : load_default_sub("channelindex");
                g_NowSetting.channelindex = -1;
                g_NewSeting_p_name[4] = "modeindex"; g_NewSeting_p_value[4] = (int_recovery == 1) ? g_NowSetting.modeindex.ToString() : load_default_sub("modeindex");
                g_NowSetting.modeindex = -1;
                g_NewSeting_p_name[5] = "auto_dwelltime"; g_NewSeting_p_value[5] = (int_recovery == 1) ? g_NowSetting.auto_dwelltime.ToString() : load_default_sub("auto_dwelltime");
                g_NowSetting.auto_dwelltime = -1;
                // Because g_NowSetting.session was just set to -1, the following
                // SetSessionPopulationChannelindex always calls SetSessionPopulation again, this
                // time with the restored session and population.
                if (int_recovery == 1) SetSessionPopulation(1, 32, READING_TYPE_INV);      //復元時対処。GUIデフォルトがS1になっていたものを対処
                // Returns 0 on success, 1 on a rejected parameter and 2 on a device failure. Any
                // nonzero value aborts the load. SetSessionPopulation reads
                // g_NowSetting.filterstatus at this point, and those fields still hold their
                // earlier values because filters are staged below.
                _ret = SetSessionPopulationChannelindex();
                if (_ret != 0) { return load_default_setting_NG(int_recovery); }

                // antenna setconfig
                clear_NewSeting_p_name_and_p_value();
                // Antenna ids passed to the device setter are 1..6, while SetAntennastatusDisable
                // takes the 0-based index. antstat is reset to 0 and sensibility to 1 rather than
                // -1. The three power-save counters are zeroed for every antenna.
                for (_i = 0; _i < 6; _i++)
                {
                    g_antstat_cache[_i] = -1;
                    _ant_id1to6 = _i + 1;
                    g_NewSeting_p_name[1] = "antennastatus";
                    g_NewSeting_p_value[1] = (int_recovery == 1) ? g_NowSetting.antstat[_i].ToString() : load_default_sub_array("antennastatus", _i + 1);
                    g_NowSetting.antstat[_i] = 0;
                    g_NewSeting_p_name[2] = "powerlevel";
                    g_NewSeting_p_value[2] = (int_recovery == 1) ? g_NowSetting.powerlevel[_i].ToString() : load_default_sub_array("powerlevel", _i + 1);
                    g_NowSetting.powerlevel[_i] = -1;
                    g_NewSeting_p_name[3] = "dwelltime";
                    g_NewSeting_p_value[3] = (int_recovery == 1) ? g_NowSetting.dwelltime[_i].ToString() : load_default_sub_array("dwelltime", _i + 1);
                    g_NowSetting.dwelltime[_i] = -1;
                    g_NewSeting_p_name[4] = "sensibility";
                    g_NewSeting_p_value[4] = (int_recovery == 1) ? g_NowSetting.sensibility[_i].ToString() : load_default_sub_array("sensibility", _i + 1);
                    g_NowSetting.sensibility[_i] = 1;
                    g_NowSetting.psavestatus[_i] = 0;
                    g_NowSetting.psavelastreadtime[_i] = 0;
                    g_NowSetting.psavereadcnt[_i] = 0;
                    _ret = SetAntennastatusPowerlevelDwelltime(_ant_id1to6);
                    if (_ret != 0) { return load_default_setting_NG(int_recovery); }
                    SetAntennastatusDisable(_i);
                }

                // common filter
                clear_NewSeting_p_name_and_p_value();
                // Three filters, numbered 1..3 for SetCommonFilter. Each field is read for the
                // staged value before it is reset, as in the common block.
                for (_i = 0; _i < 3; _i++)
                {
                    g_NewSeting_p_name[1] = "filterstatus";
                    g_NewSeting_p_value[1] = (int_recovery == 1) ? g_NowSetting.filterstatus[_i].ToString() : load_default_sub_array("filterstatus", _i + 1);
                    g_NowSetting.filterstatus[_i] = -1;
                    g_NewSeting_p_name[2] = "f_memorybank";
                    g_NewSeting_p_value[2] = (int_recovery == 1) ? g_NowSetting.f_memorybank[_i].ToString() : load_default_sub_array("f_memorybank", _i + 1);
                    g_NowSetting.f_memorybank[_i] = -1;
                    g_NewSeting_p_name[3] = "f_start_bit";
                    g_NewSeting_p_value[3] = (int_recovery == 1) ? g_NowSetting.f_start_bit[_i].ToString() : load_default_sub_array("f_start_bit", _i + 1);
                    g_NowSetting.f_start_bit[_i] = -1;
                    g_NewSeting_p_name[4] = "f_mask";
                    g_NewSeting_p_value[4] = (int_recovery == 1) ? g_NowSetting.f_mask[_i].ToString() : load_default_sub_array("f_mask", _i + 1);
                    g_NowSetting.f_mask[_i] = "";
                    g_NewSeting_p_name[5] = "f_masklen_bit";
                    g_NewSeting_p_value[5] = (int_recovery == 1) ? g_NowSetting.f_masklen_bit[_i].ToString() : load_default_sub_array("f_masklen_bit", _i + 1);
                    g_NowSetting.f_masklen_bit[_i] = -1;
                    _ret = SetCommonFilter(_i + 1);
                    if (_ret != 0) { return load_default_setting_NG(int_recovery); }
                }

                // access read
                clear_NewSeting_p_name_and_p_value();
                // Access blocks stage from slot 2, and slot 1 is left empty after
                // clear_NewSeting_p_name_and_p_value.
                g_NewSeting_p_name[2] = "r_memorybank";
                g_NewSeting_p_value[2] = (int_recovery == 1) ? g_NowSetting.r_memorybank.ToString() : load_default_sub("r_memorybank");
                g_NowSetting.r_memorybank = -1;
                g_NewSeting_p_name[3] = "r_start_word";
                g_NewSeting_p_value[3] = (int_recovery == 1) ? g_NowSetting.r_start_word.ToString() : load_default_sub("r_start_word");
                g_NowSetting.r_start_word = -1;
                g_NewSeting_p_name[4] = "r_readlen_word";
                g_NewSeting_p_value[4] = (int_recovery == 1) ? g_NowSetting.r_readlen_word.ToString() : load_default_sub("r_readlen_word");
                g_NowSetting.r_readlen_word = -1;
                g_NewSeting_p_name[5] = "r_access_password";
                g_NewSeting_p_value[5] = (int_recovery == 1) ? g_NowSetting.r_access_password.ToString() : load_default_sub("r_access_password");
                // Passwords are reset to 99999 instead of -1.
                g_NowSetting.r_access_password = 99999;
                _ret = SetAccessRead();
                if (_ret != 0) { return load_default_setting_NG(int_recovery); }

                // access write
                clear_NewSeting_p_name_and_p_value();
                g_NewSeting_p_name[2] = "w_memorybank";
                g_NewSeting_p_value[2] = (int_recovery == 1) ? g_NowSetting.w_memorybank.ToString() : load_default_sub("w_memorybank");
                g_NowSetting.w_memorybank = -1;
                g_NewSeting_p_name[3] = "w_start_word";
                g_NewSeting_p_value[3] = (int_recovery == 1) ? g_NowSetting.w_start_word.ToString() : load_default_sub("w_start_word");
                g_NowSetting.w_start_word = -1;
                g_NewSeting_p_name[4] = "w_writedata";
                g_NewSeting_p_value[4] = (int_recovery == 1) ? g_NowSetting.w_writedata.ToString() : load_default_sub("w_writedata");
                g_NowSetting.w_writedata = "";
                g_NewSeting_p_name[5] = "w_writelen_word";
                g_NewSeting_p_value[5] = (int_recovery == 1) ? g_NowSetting.w_writelen_word.ToString() : load_default_sub("w_writelen_word");
                g_NowSetting.w_writelen_word = -1;
                g_NewSeting_p_name[6] = "w_access_password";
                g_NewSeting_p_value[6] = (int_recovery == 1) ? g_NowSetting.w_access_password.ToString() : load_default_sub("w_access_password");
                g_NowSetting.w_access_password = 99999;
                _ret = SetAccessWrite();
                if (_ret != 0) { return load_default_setting_NG(int_recovery); }

                // access kill
                clear_NewSeting_p_name_and_p_value();
                g_NewSeting_p_name[2] = "k_access_password";
                // Kill passwords default to the literal "0" rather than a load_default_sub entry.
                g_NewSeting_p_value[2] = (int_recovery == 1) ? g_NowSetting.k_access_password.ToString() : "0";
                g_NowSetting.k_access_password = 99999;
                g_NewSeting_p_name[3] = "k_kill_password";
                g_NewSeting_p_value[3] = (int_recovery == 1) ? g_NowSetting.k_kill_password.ToString() : "0";
                g_NowSetting.k_kill_password = 99999;
                _ret = SetAccessKill();
                if (_ret != 0) { return load_default_setting_NG(int_recovery); }

                // access lock
                clear_NewSeting_p_name_and_p_value();
                g_NewSeting_p_name[2] = "l_access_password";
                g_NewSeting_p_value[2] = (int_recovery == 1) ? g_NowSetting.l_access_password.ToString() : "0";
                g_NowSetting.l_access_password = 99999;
                g_NewSeting_p_name[3] = "l_memory_kill";
                // Lock fields are already strings, so they are staged without ToString. The
                // default "no_change" is a literal.
                g_NewSeting_p_value[3] = (int_recovery == 1) ? g_NowSetting.l_memory_kill : "no_change";
                g_NowSetting.l_memory_kill = "";
                g_NewSeting_p_name[4] = "l_memory_access";
                g_NewSeting_p_value[4] = (int_recovery == 1) ? g_NowSetting.l_memory_access : "no_change";
                g_NowSetting.l_memory_access = "";
                g_NewSeting_p_name[5] = "l_memory_epc";
                g_NewSeting_p_value[5] = (int_recovery == 1) ? g_NowSetting.l_memory_epc : "no_change";
                g_NowSetting.l_memory_epc = "";
                g_NewSeting_p_name[6] = "l_memory_tid";
                g_NewSeting_p_value[6] = (int_recovery == 1) ? g_NowSetting.l_memory_tid : "no_change";
                g_NowSetting.l_memory_tid = "";
                g_NewSeting_p_name[7] = "l_memory_user";
                g_NewSeting_p_value[7] = (int_recovery == 1) ? g_NowSetting.l_memory_user : "no_change";
                g_NowSetting.l_memory_user = "";
                _ret = SetAccessLock();
                if (_ret != 0) { return load_default_setting_NG(int_recovery); }

                // Output flags, timers and trigger settings are reloaded only outside recovery.
                // The inventory runtime state (tag list indices, reading and stop flags, error
                // counters, timestamps) is reset only here too, so a recovery keeps it as it was.
                if (int_recovery != 1)  // 復元時以外
                {
                    g_NowSetting.get_id_flg = load_default_sub_int("get_id_flg");
                    g_NowSetting.get_rssi_flg = load_default_sub_int("get_rssi_flg");
                    g_NowSetting.get_phase_flg = load_default_sub_int("get_phase_flg");
                    g_NowSetting.get_antid_flg = load_default_sub_int("get_antid_flg");
                    g_NowSetting.get_chanid_flg = load_default_sub_int("get_chanid_flg");
                    g_NowSetting.get_seentime_flg = load_default_sub_int("get_seentime_flg");
                    g_NowSetting.stop_timer = load_default_sub_int("stop_timer");
                    g_NowSetting.stop_counter = load_default_sub_int("stop_counter");
                    g_NowSetting.sleep_rate = load_default_sub_int("sleep_rate");
                    g_NowSetting.psave_timer = load_default_sub_int("psave_timer");
                    g_NowSetting.trigger = load_default_sub_int("trigger");
                    g_NowSetting.trigger_action = load_default_sub_int("trigger_action");
                    g_NowSetting.trigger_stop_delay = load_default_sub_int("trigger_stop_delay");
                    g_InvAccess_reading_type = READING_TYPE_INV;
                    g_InvAccess_error_cnt = 0;
                    g_InvAccess_last_error_code = "0";
                    g_InvAccess_stop_reason_0n1t2c = 0;
                    g_InvAccess_reading_starttime = 0;
                    g_InvAccess_reading_trigger_stoptime = 0;
                    g_InvAccess_reading_endtime = 0;
                    g_TagList_first = 0;
                    g_TagList_last = 0;
                    g_InvAccess_reading_flg = false;
                    g_InvAccess_readcycle_cnt = 0;
                    g_InvAccess_stop_ack_flg = 0;
                    g_InvAccess_start1time_flg = false;
                    g_InvAccess_start1time_start_cnt = 0;
                    g_InvAccess_skip_set_flg = false;
                }

                // Forces the antenna bank GPIO status to be treated as unknown on next use.
                g_antenna_bank_gpio_status_cache = -1;

                // Empties the staging arrays so no later request sees leftover pairs.
                clear_NewSeting_p_name_and_p_value();
                if (g_LOG_INFO) Log_WriteLine("load_default_setting(" + int_recovery + ") success.");
                g_load_default_setting_exec_flg = false;
                // This runs after the exec flag is cleared at 217. If the two lines were swapped,
                // set_counter_plus would ignore the +100.
                if (int_recovery == 0) set_counter_plus(100);
                return true;
            }
        }


        /// <summary>
        /// Shared failure exit that clears staging and the exec flag. Fields already reset to -1,
        /// 99999 or "" keep those markers, so a later call treats them as changed and resends them.
        /// </summary>
        private bool load_default_setting_NG(int int_recovery)
        {
            clear_NewSeting_p_name_and_p_value();
            g_load_default_setting_exec_flg = false;
            Log_WriteLine("★★★ ERROR: load_default_setting(" + int_recovery + ") failed.");
            return false;
        }


        /// <summary>
        /// Adds val to g_set_counter except while load_default_setting is running. For example, a
        /// setconfig that changes both session and population adds 2.
        /// </summary>
        private void set_counter_plus(int val)
        {
            if (g_load_default_setting_exec_flg == false)
            {
                g_set_counter += val;
                if (g_LOG_INFO) Log_WriteLine("set_counter_plus() cnt=" + g_set_counter);
            }
        }


        /// <summary>
        /// With 6 ports the output mask is 13 (bits 8, 4 and 1). The value is 13 normally, or 5
        /// when g_OLD_6PORT_FLG == 1, which drives the bit of weight 8 low. Other port counts use
        /// mask 3 and value 3.
        /// </summary>
        private void init_a7GPIO()
        {
            init_a7GPIO_dir();
            if (g_max_port_num == 6) 
            {
                if (g_OLD_6PORT_FLG == 1)
                {
                    Set_a7GPO(13, 5);
                }
                else
                {
                    Set_a7GPO(13, 13);
                }
            }
            else
            {
                Set_a7GPO(3, 3);
            }
        }


        /// <summary>
        /// Writes the direction byte into byte 4 of the SET_GPIO_CFG frame, sends it, then sends
        /// SETW_GPIO_CFG_EXEC to apply it. The value 13 or 3 matches the output mask used by
        /// init_a7GPIO.
        /// </summary>
        private void init_a7GPIO_dir()
        {
            if (g_max_port_num == 6)
            {
                BytesSend[(int)enm.SET_GPIO_CFG][4] = 13;
            }
            else
            {
                BytesSend[(int)enm.SET_GPIO_CFG][4] = 3;
            }
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET_GPIO_CFG val=" + BytesSend[(int)enm.SET_GPIO_CFG][4], SER_REQ);
            BytesSendRecv(enm.SET_GPIO_CFG);

            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SETW_GPIO_CFG_EXEC", SER_REQ);
            BytesSendRecv(enm.SETW_GPIO_CFG_EXEC);
        }


        /// <summary>
        /// Output is a three-frame sequence: mask, then value, then the execute frame. The value
        /// only takes effect on the last exchange, so the order must be kept.
        /// </summary>
        private void Set_a7GPO(int mask, int val)
        {
            BytesSend[(int)enm.SET_GPIO_OUTMSK][4] = (byte)mask;
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET_GPIO_OUTMSK mask=" + mask, SER_REQ);
            BytesSendRecv(enm.SET_GPIO_OUTMSK);

            BytesSend[(int)enm.SET_GPIO_OUTVAL][4] = (byte)val;
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET_GPIO_OUTVAL val=" + val, SER_REQ);
            BytesSendRecv(enm.SET_GPIO_OUTVAL);

            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SETW_GPIO_OUT_EXEC", SER_REQ);
            BytesSendRecv(enm.SETW_GPIO_OUT_EXEC);

            if (g_LOG_INFO) Log_WriteLine("Set_a7GPO() success. mask=" + mask + " val=" + val);
        }


        /// <summary>
        /// Reads inputs selected by mask. The result field is preset to -1, so if the exchange does
        /// not replace it, -1 is logged as an error and returned to the caller.
        /// </summary>
        private int Get_a7GPI(int mask)
        {
            int _ret;

            BytesSend[(int)enm.SET_GPIO_INMSK][4] = (byte)mask;
            g_SETW_GPIO_IN_EXEC_result = -1;

            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET_GPIO_INMSK mask=" + mask, SER_REQ);
            BytesSendRecv(enm.SET_GPIO_INMSK);

            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SETW_GPIO_IN_EXEC", SER_REQ);
            BytesSendRecv(enm.SETW_GPIO_IN_EXEC);
            
            _ret = g_SETW_GPIO_IN_EXEC_result;

            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- GET a7GPI value=" + _ret);
            if (_ret == -1) Log_WriteLine("★★★ ERROR: Get_a7GPI() invalid value=" + _ret);
            if (g_LOG_DEBUG) Log_WriteLine("Get_a7GPI() success. mask=" + mask + " val=" + _ret);

            return _ret;
        }


        /// <summary>
        /// CheckIllegalParam returns the name of an unexpected parameter, or "" when there is none,
        /// which yields response 9994. Otherwise it reports the common settings from g_NowSetting.
        /// These read -1 after a load that failed midway.
        /// </summary>
        private string Process_005getconfig()
        {
            string _str;
            string _ret;

            _ret = CheckIllegalParam();
            if (_ret != "")
            {
                _str = make_json_data("response", "9994", "message", "unknown_parameter", "parameter", _ret);
                return _str;
            }
            _str = make_json_data("response", "0", "message", "antenna_common_getconfig_success",
                "session", g_NowSetting.session.ToString(), "population", g_NowSetting.population.ToString(),
                "channelindex", g_NowSetting.channelindex.ToString(), "modeindex", g_NowSetting.modeindex.ToString(),
                "auto_dwelltime", g_NowSetting.auto_dwelltime.ToString());

            return _str;
        }


        /// <summary>
        /// Maps SetSessionPopulationChannelindex results to responses. 0 gives "0", 1 gives "0061"
        /// naming g_invalid_p_name, and any other value gives "0062".
        /// </summary>
        private string Process_006setconfig()
        {
            string _str;
            string _ret;
            int _stat;

            _ret = CheckIllegalParam();
            if (_ret != "")
            {
                _str = make_json_data("response", "9994", "message", "unknown_parameter", "parameter", _ret);
                return _str;
            }

            _stat = SetSessionPopulationChannelindex();
            if (_stat == 0)
            {
                _str = make_json_data("response", "0", "message", "antenna_common_setconfig_success");
            }
            else if (_stat == 1)
            {
                _str = make_json_data("response", "0061", "message", "invalid_parameter_ERROR_in_" + g_invalid_p_name);
            }
            else
            {
                _str = make_json_data("response", "0062", "message", "antenna_common_setconfig_ERROR");
            }

            return _str;
        }


        /// <summary>
        /// At least one of the five parameters must be present, otherwise g_invalid_p_name becomes
        /// "noparams" and 1 is returned. Every value is range-checked before anything is sent, so
        /// one bad parameter leaves the device untouched. Ranges are session 0–3, population
        /// 0–65535, channelindex 0–13, modeindex 0–3 and auto_dwelltime 0–1. The current
        /// g_NowSetting value is passed as the last argument of each conversion.
        /// </summary>
        private int SetSessionPopulationChannelindex()
        {
            int _int_session;
            int _int_population;
            int _int_channelindex;
            int _int_modeindex;
            int _int_auto_dwelltime;

            if ((get_para_value("session").Length == 0) && (get_para_value("population").Length == 0) &&
                (get_para_value("channelindex").Length == 0) && (get_para_value("modeindex").Length == 0) &&
                (get_para_value("auto_dwelltime").Length == 0))
            {
                Log_WriteLine("★★★ ERROR: SetSessionPopulationChannelindex() missing parameter");
                g_invalid_p_name = "noparams";
                return 1;
            }

            // session
            _int_session = 0;
            if (convert_para_value_str2int("session", 0, 3, ref _int_session, g_NowSetting.session) == false)
            {
                return 1;
            }

            // population
            _int_population = 0;
            if (convert_para_value_str2int("population", 0, 65535, ref _int_population, g_NowSetting.population) == false)
            {
                return 1;
            }

            // channelindex
            _int_channelindex = 0;
            if (convert_para_value_str2int("channelindex", 0, 13, ref _int_channelindex, g_NowSetting.channelindex) == false)
            {
                return 1;
            }

            // modeindex
            _int_modeindex = 0;
            if (convert_para_value_str2int("modeindex", 0, 3, ref _int_modeindex, g_NowSetting.modeindex) == false)
            {
                return 1;
            }

            // auto_dwelltime
            _int_auto_dwelltime = 0;
            if (convert_para_value_str2int("auto_dwelltime", 0, 1, ref _int_auto_dwelltime, g_NowSetting.auto_dwelltime) == false)
            {
                return 1;
            }

            // Set SetCurrentSingulationControlパラメータ
            if ((_int_session != g_NowSetting.session) || (_int_population != g_NowSetting.population))
            {
                if (_int_session != g_NowSetting.session) set_counter_plus(1);
                if (_int_population != g_NowSetting.population) set_counter_plus(1);
                // This uses g_InvAccess_reading_type, so whether dynamic or fixed Q is chosen
                // depends on the current reading type, not on a parameter.
                if (SetSessionPopulation(_int_session, _int_population, g_InvAccess_reading_type) == false)
                {
                    // A return of 2 skips the write-back at the end. If session was already sent
                    // and channel then fails, g_NowSetting still holds the old session.
                    return 2;
                }
            }
            else
            {
                if (g_LOG_DEBUG) Log_WriteLine("SetSessionPopulationChannelindex() Skip g_NowSetting session and population because value is the same.");
            }

            // Set Channelindex
            if (_int_channelindex != g_NowSetting.channelindex)
            {
                set_counter_plus(1);
                if (SetChannelindex(_int_channelindex) == false)
                {
                    return 2;
                }
            }
            else
            {
                if (g_LOG_DEBUG) Log_WriteLine("SetSessionPopulationChannelindex() Skip g_NowSetting channelindex because value is the same.");
            }

            // Set Modeindex
            if (_int_modeindex != g_NowSetting.modeindex)
            {
                set_counter_plus(1);
                if (SetModeindex(_int_modeindex) == false)
                {
                    return 2;
                }
            }
            else
            {
                if (g_LOG_DEBUG) Log_WriteLine("SetSessionPopulationChannelindex() Skip g_NowSetting modeindex because value is the same.");
            }

            // auto dwell time
            if (_int_auto_dwelltime != g_NowSetting.auto_dwelltime)
            {
                set_counter_plus(1);
                if (_int_auto_dwelltime == 1) g_auto_dwelltime_calc_flg = true;
            }
            else
            {
                if (g_LOG_DEBUG) Log_WriteLine("SetSessionPopulationChannelindex() Skip g_NowSetting auto_dwelltime because value is the same.");
            }

            // g_NowSetting is updated only after every device step has succeeded.
            g_NowSetting.session = _int_session;
            g_NowSetting.population = _int_population;
            g_NowSetting.channelindex = _int_channelindex;
            g_NowSetting.modeindex = _int_modeindex;
            g_NowSetting.auto_dwelltime = _int_auto_dwelltime;
            return 0;
        }


        /// <summary>
        /// Programs singulation and query settings for a session and population, and always returns
        /// true. Session 3 turns on the extension flag 16 (0x10) and all other sessions send 0.
        /// Dynamic Q (alg 1, bank 1, retry 0, toggle 0) is used only when session &gt; 0 and
        /// inv_type is READING_TYPE_INV. Everything else uses fixed Q (alg 0, bank 0, retry 1),
        /// with toggle 3 for session 0 and 2 otherwise. For example, session 2 with population 32
        /// under INV gives dynamic Q, start Q 5 and query byte 0xc0.
        /// </summary>
        private bool SetSessionPopulation(int int_session, int int_population, int inv_type)
        {
            int _query_session;
            int _query_filter;

            // TagFocus設定
            if (int_session == 3)
            {
                BytesSend[(int)enm.SET_IMPINJEXTENSIONS][4] = 16;      //TagFocus on
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET TagFocus on(S3) 0x10", SER_REQ);
            }
            else
            {
                BytesSend[(int)enm.SET_IMPINJEXTENSIONS][4] = 0;      //TagFocus off
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET TagFocus off(S0,1,2) 0x00", SER_REQ);
            }
            BytesSendRecv(enm.SET_IMPINJEXTENSIONS);

            // DynamicQ設定
            if ((int_session > 0) && (inv_type == READING_TYPE_INV))
            {
                if (g_LOG_INFO) Log_WriteLine("SetSessionPopulation() DYNAMIC session>0 and inv_type=INV");
                BytesSend[(int)enm.SET_CURRENTSINGULATION_1ALG][4] = 1;    //dyn_alg
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET DYNAMIC(dyn_alg) 0x01", SER_REQ);
                BytesSendRecv(enm.SET_CURRENTSINGULATION_1ALG);
                BytesSend[(int)enm.SET_CURRENTSINGULATION_2BANK][4] = 1;    //bank1
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET DYNAMIC(bank1) 0x01", SER_REQ);
                BytesSendRecv(enm.SET_CURRENTSINGULATION_2BANK);
                BytesSend[(int)enm.SET_CURRENTSINGULATION_3QVALUE][4] = (byte)decide_qvalue_from_population(int_population);
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET DYNAMIC(startq) " + decide_qvalue_from_population(int_population), SER_REQ);
                BytesSendRecv(enm.SET_CURRENTSINGULATION_3QVALUE);
                BytesSend[(int)enm.SET_CURRENTSINGULATION_4RETRY][4] = 0;    //retry 0
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET DYNAMIC(retry:0) ", SER_REQ);
                BytesSendRecv(enm.SET_CURRENTSINGULATION_4RETRY);
                BytesSend[(int)enm.SET_CURRENTSINGULATION_5TOGGLE][4] = 0;    //repeatuntilnotags off
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET DYNAMIC(toggle_target off)(S1,2,3) 0x00 (repeatUntilNoTags off)", SER_REQ);
                BytesSendRecv(enm.SET_CURRENTSINGULATION_5TOGGLE);
            }
            // FixQ設定
            else
            {
                if (g_LOG_INFO) Log_WriteLine("SetSessionPopulation() FIX session=0 or inv_type!=INV");
                BytesSend[(int)enm.SET_CURRENTSINGULATION_1ALG][4] = 0;    //fix_alg
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET FIX(fix_alg) 0x00", SER_REQ);
                BytesSendRecv(enm.SET_CURRENTSINGULATION_1ALG);
                BytesSend[(int)enm.SET_CURRENTSINGULATION_2BANK][4] = 0;    //bank0
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET FIX(bank0) 0x00", SER_REQ);
                BytesSendRecv(enm.SET_CURRENTSINGULATION_2BANK);
                BytesSend[(int)enm.SET_CURRENTSINGULATION_3QVALUE][4] = (byte)decide_qvalue_from_population(int_population);
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET FIX(startq) " + decide_qvalue_from_population(int_population), SER_REQ);
                BytesSendRecv(enm.SET_CURRENTSINGULATION_3QVALUE);
                BytesSend[(int)enm.SET_CURRENTSINGULATION_4RETRY][4] = 1;    //retry 1
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET FIX(retry:1) ", SER_REQ);
                BytesSendRecv(enm.SET_CURRENTSINGULATION_4RETRY);
                if (int_session == 0)
                {
                    BytesSend[(int)enm.SET_CURRENTSINGULATION_5TOGGLE][4] = 3;    //s0 toggletarget on,repeatuntilnotags on
                    if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET FIX(toggle_target on)(S0) 0x03 (repeatUntilNoTags on)", SER_REQ);
                }
                else
                {
                    BytesSend[(int)enm.SET_CURRENTSINGULATION_5TOGGLE][4] = 2;    //s1,2,3 toggletarget off,repeatuntilnotags on
                    if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET FIX(toggle_target off)(S1,2,3) 0x02 (repeatUntilNoTags on)", SER_REQ);
                }
                BytesSendRecv(enm.SET_CURRENTSINGULATION_5TOGGLE);
            }

            // Query設定
            _query_session = 0;
            _query_filter = 0;
            // Session 3 shares 0xa0 with session 1, and a session outside 0–3 leaves the byte at
            // 0.
            if (int_session == 0) _query_session = 0x80;
            if (int_session == 1) _query_session = 0xa0;
            if (int_session == 2) _query_session = 0xc0;
            if (int_session == 3) _query_session = 0xa0;
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET session=" + int_session + "(s0=0x80 s1=0xa0 s2=0xc0 s3=0xa0))", SER_REQ);
            // The query filter bit is 1 when any of the three filters has a status of 1 or more.
            // It reads g_NowSetting, so it reflects filters already applied and not ones staged
            // later.
            if ((g_NowSetting.filterstatus[0] >= 1) || (g_NowSetting.filterstatus[1] >= 1) || (g_NowSetting.filterstatus[2] >= 1))
            {
                _query_filter = 0x01;
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET filterstatus=0x01", SER_REQ);
            }
            else
            {
                _query_filter = 0x00;
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET filterstatus=0x00", SER_REQ);
            }

            BytesSend[(int)enm.SET_QUERYTAGGROUP][4] = (byte)_query_session;
            BytesSend[(int)enm.SET_QUERYTAGGROUP][5] = (byte)_query_filter;
            BytesSendRecv(enm.SET_QUERYTAGGROUP);

            if (g_LOG_INFO) Log_WriteLine("SetSessionPopulation() success. session=" + int_session + " population=" + int_population + " inv_type=" + inv_type);

            return true;
        }


        /// <summary>
        /// Maps an expected tag population to a start Q by thresholds. For example, 1→0, 2→1, 32→5,
        /// 100→6, 101→7 and 800→9. Values from 801 to 65535 give 10. A value above 65535 or a
        /// negative one matches no branch and returns 0.
        /// </summary>
        private int decide_qvalue_from_population(int pop)
        {
            int _i;

            _i = 0;
            if (pop <= 1) _i = 0;
            else if (pop <= 2) _i = 1;
            else if (pop <= 6) _i = 2;
            else if (pop <= 15) _i = 3;
            else if (pop <= 30) _i = 4;
            else if (pop <= 50) _i = 5;
            else if (pop <= 100) _i = 6;
            else if (pop <= 200) _i = 7;
            else if (pop <= 400) _i = 8;
            else if (pop <= 800) _i = 9;
            else if (pop <= 65535) _i = 10;
            return _i;
        }


        /// <summary>
        /// Sends the profile selector and then the update frame that applies it, and always returns
        /// true.
        /// </summary>
        private bool SetModeindex(int modeindex)
        {
            // modeindex設定
            BytesSend[(int)enm.SET_PROFILE_SELECTOR][4] = (byte)modeindex;
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET profile_selector id=" + modeindex, SER_REQ);
            BytesSendRecv(enm.SET_PROFILE_SELECTOR);

            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET profile_update id=" + modeindex, SER_REQ);
            BytesSendRecv(enm.SETW_PROFILE_UPDATE);

            if (g_LOG_INFO) Log_WriteLine("SetModeindex() success. modeindex=" + modeindex);

            return true;
        }


        /// <summary>
        /// Enables or disables each of the 13 channels one by one through SetChannelindex_sub,
        /// stopping at the first failure. Channels handled before a failure keep their new state.
        /// When channelindex is 0 and g_model_type matches none of the three names, nothing is sent
        /// and true is returned.
        /// </summary>
        private bool SetChannelindex(int channelindex)
        {
            int _i;

            if (channelindex == 0)
            {
                // channelindex=0 の場合は全Channel許可する
                for (_i = 1; _i <= 13; _i++)
                {
                    // For channelindex 0 the enabled range depends on the model: licensed enables
                    // 1–4, registered enables 1–6, specified enables all 13, and the rest are
                    // disabled.
                    if (g_model_type == "licensed")
                    {
                        int _tmp_status;
                        if (_i <= 4) _tmp_status = 1; else _tmp_status = 0;
                        if (SetChannelindex_sub(_i, _tmp_status) == false) return false;
                    }
                    if (g_model_type == "registered")
                    {
                        int _tmp_status;
                        if (_i <= 6) _tmp_status = 1; else _tmp_status = 0;
                        if (SetChannelindex_sub(_i, _tmp_status) == false) return false;
                    }
                    if (g_model_type == "specified")
                    {
                        if (SetChannelindex_sub(_i, 1) == false) return false;
                    }
                }
            }
            else
            {
                // These limits are checked before any channel is sent, so a rejected index changes
                // nothing. For example, registered with channelindex 7 returns false at once.
                if (g_model_type == "licensed") if (channelindex > 4) return false;
                if (g_model_type == "registered") if (channelindex > 6) return false;

                // specified channelindex and disable other ch
                for (_i = 1; _i <= 13; _i++)
                {
                    if (_i == channelindex)
                    {
                        if (SetChannelindex_sub(_i, 1) == false) return false;
                    }
                    else
                    {
                        if (SetChannelindex_sub(_i, 0) == false) return false;
                    }
                }
            }

            if (g_LOG_INFO) Log_WriteLine("SetChannelindex() success. channelindex=" + channelindex);

            return true;
        }
    }
}
