/*
 * Builds and sends antenna-port, channel and filter commands for the reader and answers get/set
 * config requests with JSON. Each command is written into a prepared entry of BytesSend, with the
 * value at byte 4 (and byte 5 when it needs two bytes), and then sent with BytesSendRecv.
 * Port-level writes always select the port with SetAntennaportSelector first. Bank switching
 * (Change_next_ant, Change_next_bank, Set_antenna_bank_num) turns ports on or off according to
 * g_NowSetting.antstat, and on 6-port readers it also switches a GPIO line. Several caches
 * (channel, port status, selector, GPIO) hold the last value sent, so a repeated request sends no
 * command.
 */
using System.IO.Pipes;
using System.IO.Ports;
using System.Runtime.Serialization.Json;

namespace MineZa
{
    public partial class RsClass
    {
        /// <summary>
        /// Accepts only channel 1..13 and maps it to a zero-based selector, for example channel 1
        /// sends selector 0 and channel 13 sends selector 12. Returns false only for an
        /// out-of-range channel; the replies of the two commands it sends are not checked here.
        /// </summary>
        private bool SetChannelindex_sub(int channel, int enable_flg)
        {
            if (channel < 1 || channel > 13)
            {
                Log_WriteLine("★★★ ERROR: SetChannelindex_sub() channel=" + channel);
                return false;
            }

            // The cache is indexed directly by the 1-based channel, so it must hold index 13. A
            // repeated call with the same flag sends nothing and still returns true.
            if (g_channelindex_status_cache[channel] == enable_flg) {
                if (g_LOG_DEBUG) Log_WriteLine("SetChannelindex()... channel=" + channel + " enable_flg=" + enable_flg + " (skip setting because value is the same)");
                return true;
            }

            if (g_LOG_DEBUG) Log_WriteLine("SetChannelindex()... channel=" + channel + " enable_flg=" + enable_flg);


            //SET channel_selector
            uint uch = (uint)(channel - 1);
            // The selector is sent before the enable flag, so the flag write always follows the
            // selection made for this channel.
            this.BytesSend[(int)enm.SET_WRITEREGISTER_CH_SELECTOR][4] = (byte)uch;                            // SET channel_selector
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET channel_selector=" + uch, SER_REQ);
            BytesSendRecv(enm.SET_WRITEREGISTER_CH_SELECTOR);

            //SET channel_enable_flg
            this.BytesSend[(int)enm.SET_READREGISTER_CH_ENABLE][4] = (byte)enable_flg;                    // SET channel_enable_flg
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET channel_enable_flg=" + enable_flg, SER_REQ);
            BytesSendRecv(enm.SET_READREGISTER_CH_ENABLE);

            // Updated only after both commands have been sent. The early returns above leave the
            // cache unchanged.
            g_channelindex_status_cache[channel] = enable_flg;

            return true;
        }

        /// <summary>
        /// Toggles between the two grouped banks. Bank 11 is chosen only when the current bank is
        /// 10 and port 5 or 6 is enabled. Any other state, including bank 11, a single-port bank or
        /// -1, goes to 10. Example: bank 10 with antstat[4]=0 and antstat[5]=0 stays on bank 10,
        /// and the ports are re-applied.
        /// </summary>
        private void Change_next_bank()
        {
            if (g_antbank_0to11 == 10 && (g_NowSetting.antstat[4] == 1 || g_NowSetting.antstat[5] == 1))
            {
                Set_antenna_bank_num(11);
            }
            else
            {
                Set_antenna_bank_num(10);
            }
        }
        private int Change_next_ant()
        {
            // Tries the six offsets 1..6 from the current bank, wrapping modulo 6, so the current
            // port itself is tried last. Example: current 2 with ports 0 and 4 enabled checks 3
            // (off), then 4 (on), and returns 4. From -1 the order is 0..5. From 10 it is
            // 5,0,1,2,3,4, and from 11 it is 0..5.
            for(int i=1; i<=6; i++)
            {
                int next_ant_index = (g_antbank_0to11 +i)%6;
                if (g_NowSetting.antstat[next_ant_index] == 1)
                {
                    if (g_LOG_INFO) Log_WriteLine("Change_next_ant()... from " + g_antbank_0to11 + " to " + next_ant_index);
                    Set_antenna_bank_num(next_ant_index);

                    return next_ant_index;      // return ant_index0to5
                }
            }

            if (g_LOG_INFO) Log_WriteLine("Change_next_ant()... from " + g_antbank_0to11 + " to -1(none)");
            // No port is enabled in the setting, so every port is switched off and -1 is reported
            // to the caller.
            Set_antenna_bank_num(-1);
            return -1;      // Set_antenna_bank_num(-1) == enabled_ant_num is 0.
        }


        /// <summary>
        /// Bank -1 disables all ports, bank 10 covers ports 1-4, bank 11 covers ports 5-6, and
        /// banks 0..5 cover a single port. Within the chosen group, each port whose antstat is 1 is
        /// enabled, and every other port is disabled. Returns how many ports were enabled. A value
        /// matching no branch sends nothing and returns 0, but it is still stored in
        /// g_antbank_0to11. Bank -1 does not touch the GPIO line.
        /// </summary>
        private int Set_antenna_bank_num(int bank)
        {
            int enabled_ant_num = 0;

            if (bank == -1)         //  all  DISABLE
            {
                g_antbank_0to11 = bank;
                SetAntennastatusDisable(0);     //  1
                SetAntennastatusDisable(1);     //  2
                SetAntennastatusDisable(2);     //  3
                SetAntennastatusDisable(3);     //  4
                SetAntennastatusDisable(4);     //  5
                SetAntennastatusDisable(5);     //  6
            }
            else if (bank == 10)  //  ant1234
            {
                // Each Enable/Disable call is skipped by g_antstat_cache when the port is already
                // in that state, so re-applying the same bank costs few commands.
                if (g_NowSetting.antstat[0] == 1)               //  1
                {
                    SetAntennastatusEnable(0);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(0);
                }
                if (g_NowSetting.antstat[1] == 1)               //  2
                {
                    SetAntennastatusEnable(1);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(1);
                }
                if (g_NowSetting.antstat[2] == 1)               //  3
                {
                    SetAntennastatusEnable(2);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(2);
                }
                if (g_NowSetting.antstat[3] == 1)               //  4
                {
                    SetAntennastatusEnable(3);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(3);
                }
                // Ports 5 and 6 belong to the other group, so they are forced off whatever their
                // setting is.
                SetAntennastatusDisable(4);                     //  5
                SetAntennastatusDisable(5);                     //  6
                // GPIO status 0 is used by bank 10 and single banks 0..3. Status 1 is used by bank
                // 11 and single banks 4 and 5.
                Set_antenna_bank_gpio_status(0);
            }
            else if (bank == 11)  //  ant56
            {
                // Mirror of bank 10: ports 1-4 are forced off, and only ports 5 and 6 follow the
                // setting.
                SetAntennastatusDisable(0);                    //  1
                SetAntennastatusDisable(1);                    //  2
                SetAntennastatusDisable(2);                    //  3
                SetAntennastatusDisable(3);                    //  4
                if (g_NowSetting.antstat[4] == 1)              //  5
                {
                    SetAntennastatusEnable(4);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(4);
                }
                if (g_NowSetting.antstat[5] == 1)              //  6
                {
                    SetAntennastatusEnable(5);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(5);
                }
                Set_antenna_bank_gpio_status(1);
            }
            else if (bank == 0)
            {
                // Single-port banks enable only their own port (if its setting is 1) and disable
                // the other five.
                if (g_NowSetting.antstat[0] == 1)               //  1
                {
                    SetAntennastatusEnable(0);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(0);
                }
                SetAntennastatusDisable(1);                     //  2
                SetAntennastatusDisable(2);                     //  3
                SetAntennastatusDisable(3);                     //  4
                SetAntennastatusDisable(4);                     //  5
                SetAntennastatusDisable(5);                     //  6
                Set_antenna_bank_gpio_status(0);
            }
            else if (bank == 1)
            {
                SetAntennastatusDisable(0);                     //  1
                if (g_NowSetting.antstat[1] == 1)               //  2
                {
                    SetAntennastatusEnable(1);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(1);
                }
                SetAntennastatusDisable(2);                     //  3
                SetAntennastatusDisable(3);                     //  4
                SetAntennastatusDisable(4);                     //  5
                SetAntennastatusDisable(5);                     //  6
                Set_antenna_bank_gpio_status(0);
            }
            else if (bank == 2)
            {
                SetAntennastatusDisable(0);                     //  1
                SetAntennastatusDisable(1);                     //  2
                if (g_NowSetting.antstat[2] == 1)               //  3
                {
                    SetAntennastatusEnable(2);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(2);
                }
                SetAntennastatusDisable(3);                     //  4
                SetAntennastatusDisable(4);                     //  5
                SetAntennastatusDisable(5);                     //  6
                Set_antenna_bank_gpio_status(0);
            }
            else if (bank ==3)
            {
                SetAntennastatusDisable(0);                     //  1
                SetAntennastatusDisable(1);                     //  2
                SetAntennastatusDisable(2);                     //  3
                if (g_NowSetting.antstat[3] == 1)               //  4
                {
                    SetAntennastatusEnable(3);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(3);
                }
                SetAntennastatusDisable(4);                     //  5
                SetAntennastatusDisable(5);                     //  6
                Set_antenna_bank_gpio_status(0);
            }
            else if (bank == 4)
            {
                SetAntennastatusDisable(0);                     //  1
                SetAntennastatusDisable(1);                     //  2
                SetAntennastatusDisable(2);                     //  3
                SetAntennastatusDisable(3);                     //  4
                if (g_NowSetting.antstat[4] == 1)               //  5
                {
                    SetAntennastatusEnable(4);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(4);
                }
                SetAntennastatusDisable(5);                     //  6
                // Ports 5 and 6 are on the second GPIO group, like bank 11.
                Set_antenna_bank_gpio_status(1);
            }
            else if (bank == 5)
            {
                SetAntennastatusDisable(0);                     //  1
                SetAntennastatusDisable(1);                     //  2
                SetAntennastatusDisable(2);                     //  3
                SetAntennastatusDisable(3);                     //  4
                SetAntennastatusDisable(4);                     //  5
                if (g_NowSetting.antstat[5] == 1)               //  6
                {
                    SetAntennastatusEnable(5);
                    enabled_ant_num++;
                }
                else
                {
                    SetAntennastatusDisable(5);
                }
                Set_antenna_bank_gpio_status(1);
            }

            // Switching to -1 is logged only at debug level; the other banks are logged at info
            // level.
            if (bank != -1)
            {
                if (g_LOG_INFO) Log_WriteLine("Set_antenna_bank_num() success. from " + g_antbank_0to11 + " to " + bank + ". enabled_ant_num==" + enabled_ant_num);
            }
            else
            {
                if (g_LOG_DEBUG) Log_WriteLine("Set_antenna_bank_num() success. from " + g_antbank_0to11 + " to " + bank + ". enabled_ant_num==" + enabled_ant_num);
            }


            // Stored after logging, so the log line can still show the previous bank as "from".
            g_antbank_0to11 = bank;

            // Is 0 for bank -1 and also when every port in the chosen group is off in the setting.
            return enabled_ant_num;
        }
        /// <summary>
        /// Sends a GPO command only when g_max_port_num is 6. Set_a7GPO(8, 8) or Set_a7GPO(8, 0) is
        /// chosen from the status, and g_OLD_6PORT_FLG inverts the choice. Example: status 0 sends
        /// 8 when the flag is 1 and sends 0 when it is 0.
        /// </summary>
        private void Set_antenna_bank_gpio_status(int gpio_status)
        {
            if (g_max_port_num == 6) {          // RU2000Plus only

                // Skips the command when the requested status matches the last one stored.
                if (g_antenna_bank_gpio_status_cache == gpio_status)
                {
                    if (g_LOG_INFO) Log_WriteLine("Set_antenna_bank_gpio_status() set=" + gpio_status + " Skip set because value is the same.");
                    g_antenna_bank_gpio_status_cache = gpio_status;
                    return;
                }

                if (gpio_status == 0)
                {
                    if (g_OLD_6PORT_FLG == 1)
                    {
                        Set_a7GPO(8, 8);
                    }else{
                        Set_a7GPO(8, 0);
                    }
                }
                else
                {
                    if (g_OLD_6PORT_FLG == 1)
                    {
                        Set_a7GPO(8, 0);
                    }
                    else
                    {
                        Set_a7GPO(8, 8);
                    }
                }
                if (g_LOG_INFO) Log_WriteLine("Set_antenna_bank_gpio_status() success. set=" + gpio_status);
            }
            // Updated on every reader, even when no GPO command was sent, so
            // Get_antenna_bank_gpio_port reports the last requested status.
            g_antenna_bank_gpio_status_cache = gpio_status;

        }
        /// <summary>
        /// Returns the cached GPIO status, not a value read back from the device.
        /// </summary>
        private int Get_antenna_bank_gpio_port()
        {
            return g_antenna_bank_gpio_status_cache;   //"-1"(none) or "0" or "1"
        }
        /// <summary>
        /// Unknown query parameters return 9994, and a port number above g_max_port_num returns
        /// 9991. Otherwise the four stored values of port ant_id1to6-1 are returned, with status,
        /// power, sensibility and dwell time as strings.
        /// </summary>
        private string Process_007getconfig(int ant_id1to6)
        {
            string ret_data;

            string invalid_p_name = this.CheckIllegalParam();
            if (invalid_p_name != "")
            {
                ret_data = make_json_data("response", "9994", "message", "unknown_parameter", "parameter", invalid_p_name);
                return ret_data;
            }

            // Example: on a 4-port reader, antenna 5 is rejected here with 9991.
            if (ant_id1to6 > g_max_port_num)
            {
                ret_data = make_json_data("response", "9991", "message", "invalid_request", "url", g_http_recv_url.ToString());
                return ret_data;
            }

            ret_data = make_json_data("response", "0", "message", "antenna_"+ ant_id1to6+ "_getconfig_success",
                                                             "antennastatus", g_NowSetting.antstat[ant_id1to6-1].ToString(),
                                                             "powerlevel", g_NowSetting.powerlevel[ant_id1to6-1].ToString(),
                                                             "sensibility", g_NowSetting.sensibility[ant_id1to6-1].ToString(),
                                                             "dwelltime",  g_NowSetting.dwelltime[ant_id1to6-1].ToString());
            return ret_data;
        }
        /// <summary>
        /// Uses the same parameter and port checks as the get handler. It maps the setter's result
        /// 0/1/other to response codes 0, 0081 and 0082.
        /// </summary>
        private string Process_008setconfig(int ant_id1to6)
        {
            string ret_data;

            string invalid_p_name = this.CheckIllegalParam();
            if (invalid_p_name != "")
            {
                ret_data = make_json_data("response", "9994", "message", "unknown_parameter", "parameter", invalid_p_name);
                return ret_data;
            }

            if (ant_id1to6 > g_max_port_num)
            {
                ret_data = make_json_data("response", "9991", "message", "invalid_request", "url", g_http_recv_url.ToString());
                return ret_data;
            }

            int stat = SetAntennastatusPowerlevelDwelltime(ant_id1to6);
            if (stat == 0)
            {
                ret_data = make_json_data("response", "0", "message", "antenna_"+ ant_id1to6+ "_setconfig_success");
            }
            else if(stat == 1)
            {
                // g_invalid_p_name holds the name recorded during validation, such as "noparams"
                // or "powerlevel" set in the setter below.
                ret_data = make_json_data("response", "0081", "message", "invalid_parameter_ERROR_in_" + g_invalid_p_name);
            }
            else
            {
                ret_data = make_json_data("response", "0082", "message", "antenna_" + ant_id1to6 + "_setconfig_ERROR");
            }

            return ret_data;
        }

        /// <summary>
        /// Needs at least one of the four parameters. Each value is range-checked, with the port's
        /// current stored value passed along to the converter. Hardware commands are sent only for
        /// power and dwell time, and only when they change. The four new values are stored in
        /// g_NowSetting only when nothing failed.
        /// </summary>
        private int SetAntennastatusPowerlevelDwelltime(int ant_id1to6)        // return 0:success, 1:Invalid parameter, 2: Set command error
        {
            // 同じコマンド発行し続けると、3000回/秒の速度制限に引っかかるので、値を前回保持しておく

            if (get_para_value("antennastatus").Length == 0 &&
                get_para_value("powerlevel").Length == 0 &&
                get_para_value("dwelltime").Length == 0 &&
                get_para_value("sensibility").Length == 0)
            {
                Log_WriteLine("★★★ ERROR: SetAntennastatusPowerlevelDwelltime() missing parameter");
                g_invalid_p_name = "noparams";
                return 1;
            }

            //----------------------------------------------------------------------- antennastatus
            int    antennastatus_int = 0;
            // antennastatus must be 0 or 1.
            if (convert_para_value_str2int("antennastatus", 0, 1, ref antennastatus_int, g_NowSetting.antstat[ant_id1to6-1]) == false) return 1;


            //----------------------------------------------------------------------- powerlevel
            int powerlevel_int = 0;
            // The parse range is 40..300 (tenths of dBm, per the SetPowerlevel log), and it is
            // then narrowed to the reader's g_min_powerlevel..g_max_powerlevel. Example: 250
            // passes the first check but is still rejected if g_max_powerlevel is lower.
            if (convert_para_value_str2int("powerlevel", 4 * 10, 300, ref powerlevel_int, g_NowSetting.powerlevel[ant_id1to6-1]) == false) return 1;
            if (powerlevel_int < g_min_powerlevel || powerlevel_int > g_max_powerlevel)
            {
                g_invalid_p_name = "powerlevel";
                Log_WriteLine("★★★ ERROR: SetAntennastatusPowerlevelDwelltime() powerlevel min-under-or-max-over error");
                return 1;
            }

            //----------------------------------------------------------------------- sensibility
            int sensibility_int = 0;
            // sensibility must be -99..0.
            if (convert_para_value_str2int("sensibility", -99, 0, ref sensibility_int, g_NowSetting.sensibility[ant_id1to6-1]) == false) return 1;

            //----------------------------------------------------------------------- dwelltime
            int dwelltime_int = 0;
            // dwelltime must be 10..300 (ms, per the SetDwelltime log).
            if (convert_para_value_str2int("dwelltime", 10, 300, ref dwelltime_int, g_NowSetting.dwelltime[ant_id1to6-1]) == false) return 1;

            // A status change sends no command here. The new antstat takes effect when the bank
            // code reads g_NowSetting.antstat later. With auto_dwelltime on, the change also
            // raises the recalculation flag.
            if (antennastatus_int != g_NowSetting.antstat[ant_id1to6-1])
            {
                set_counter_plus(1);
                if (g_NowSetting.auto_dwelltime == 1) g_auto_dwelltime_calc_flg = true;
            }

            if (powerlevel_int != g_NowSetting.powerlevel[ant_id1to6-1]) {
                set_counter_plus(1);
                // A false result ends the call with 2 before any value is stored.
                if (SetPowerlevel(ant_id1to6-1, powerlevel_int) == false) return 2;
            }
            else
            {
                if (g_LOG_DEBUG) Log_WriteLine("SetAntennastatusPowerlevelDwelltime() Skip SetPowerlevel() because value is the same.");
            }

            if (dwelltime_int != g_NowSetting.dwelltime[ant_id1to6-1])
            {
                set_counter_plus(1);
                // If this fails, the power command above may already have been sent even though
                // g_NowSetting is left unchanged.
                if (SetDwelltime(ant_id1to6-1, dwelltime_int) == false) return 2;
            }
            else
            {
                if (g_LOG_DEBUG) Log_WriteLine("SetAntennastatusPowerlevelDwelltime() Skip SetDwelltime() because value is the same.");
            }

            // Sensibility is only counted and stored; this file sends no command for it.
            if (sensibility_int != g_NowSetting.sensibility[ant_id1to6-1])
            {
                set_counter_plus(1);
            }

            // Stored last, so the change checks above compare against the old values.
            g_NowSetting.antstat[ant_id1to6-1] = antennastatus_int;
            g_NowSetting.powerlevel[ant_id1to6-1] = powerlevel_int;
            g_NowSetting.sensibility[ant_id1to6-1] = sensibility_int;
            g_NowSetting.dwelltime[ant_id1to6-1] = dwelltime_int;


            return 0;   //success
        }

        //--------------------------------------------------------------------- Sub  (SetAntennastatus)

        private void SetAntennastatusEnable(int ant_id0to5)
        {
            // A nonzero read count means tags were read since the last check. The last-read time
            // is then moved to now and the count is cleared, which ends any power-save state
            // below.
            if (g_NowSetting.psavereadcnt[ant_id0to5] != 0)
            {
                g_NowSetting.psavelastreadtime[ant_id0to5] = GetTickCount();
                g_NowSetting.psavereadcnt[ant_id0to5] = 0;
            }

            int psave = 0;
            // Power save applies only when psave_timer is nonzero and at least psave_timer*1000
            // ticks have passed since the last read. Example: a timer of 5 with 6000 ticks elapsed
            // gives psave 1.
            if (g_NowSetting.psave_timer == 0 || CalcTickSpan(GetTickCount(), g_NowSetting.psavelastreadtime[ant_id0to5]) < g_NowSetting.psave_timer * 1000) psave = 0;
            else psave = 1;

            // Leaving power save restores the port's configured dwell time once, and psavestatus
            // goes back to 0.
            if (psave == 0 && g_NowSetting.psavestatus[ant_id0to5] != 0)
            {
                g_NowSetting.psavestatus[ant_id0to5] = psave;
                SetDwelltime(ant_id0to5, g_NowSetting.dwelltime[ant_id0to5]);
            }

            // While in power save, each call alternates the dwell time. Status 0 or 2 sets status
            // 1 with a dwell of 50, and status 1 sets status 2 with a dwell of 1. Example
            // sequence: 50, 1, 50, 1. These dwell commands are sent even when the enable command
            // below is skipped.
            if (psave == 1)
            {
                int dwelltime = 50;
                if (g_NowSetting.psavestatus[ant_id0to5] == 1)
                {
                    dwelltime = 1;
                    g_NowSetting.psavestatus[ant_id0to5] = 2;
                }
                else
                {
                    g_NowSetting.psavestatus[ant_id0to5] = 1;
                }
                SetDwelltime(ant_id0to5, dwelltime);
            }

            // The enable command is skipped when the cache already shows the port enabled.
            if (g_antstat_cache[ant_id0to5] == 1)
            {
                if (g_LOG_DEBUG) Log_WriteLine("SetAntennastatusEnable() ant_id0to5=" + ant_id0to5 + " Skip Set bacause value is the same.");
                return;
            }

            SetAntennaportSelector(ant_id0to5);
            // Enable
            this.BytesSend[(int)enm.SET_ANTENNAPORT_STATUS][4] = 0x01;                               // antenna_status   Enable
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET antenna port status = 0x01", SER_REQ);
            this.BytesSendRecv(enm.SET_ANTENNAPORT_STATUS);

            g_antstat_cache[ant_id0to5] = 01;
        }
        private void SetAntennastatusDisable(int ant_id0to5)
        {
            // Unlike enabling, disabling has no power-save handling and only acts when the cached
            // state is not 0.
            if (g_antstat_cache[ant_id0to5] == 0)
            {
                if (g_LOG_DEBUG) Log_WriteLine("SetAntennastatusDisable() ant_id0to5=" + ant_id0to5 + " Skip Set bacause value is the same.");
                return;
            }

            SetAntennaportSelector(ant_id0to5);
            // Disable
            this.BytesSend[(int)enm.SET_ANTENNAPORT_STATUS][4] = 0x00;                               // antenna_status   Disable
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET antenna port status = 0x00", SER_REQ);
            this.BytesSendRecv(enm.SET_ANTENNAPORT_STATUS);

            g_antstat_cache[ant_id0to5] = 0;
        }


        /// <summary>
        /// Splits the value into a low byte (byte 4) and a high byte (byte 5). Example: 300 gives
        /// 44 and 1. Returns true once the command has been sent.
        /// </summary>
        private bool SetPowerlevel(int ant_id0to5, int powerlevel)
        {
            SetAntennaportSelector(ant_id0to5);

            this.BytesSend[(int)enm.SET_ANTENNAPORT_POWER][4] = (byte)(powerlevel % 256);                 // PowerLevel
            this.BytesSend[(int)enm.SET_ANTENNAPORT_POWER][5] = (byte)(powerlevel / 256);                 // PowerLevel
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET powerlevel(tenth dBm) =" + powerlevel, SER_REQ);
            this.BytesSendRecv(enm.SET_ANTENNAPORT_POWER);

            if (g_LOG_INFO) Log_WriteLine("SetPowerlevel() success. ant_id0to5=" + ant_id0to5 + " powerlevel=" + powerlevel);
            return true;
        }

        /// <summary>
        /// Uses the same low/high byte split as power. Example: 50 gives 50 and 0, and the
        /// power-save dwell of 1 gives 1 and 0.
        /// </summary>
        private bool SetDwelltime(int ant_id0to5, int dwelltime)
        {
            SetAntennaportSelector(ant_id0to5);

            this.BytesSend[(int)enm.SET_ANTENNAPORT_DWELLTIME][4] = (byte)(dwelltime % 256);                   // dwelltime
            this.BytesSend[(int)enm.SET_ANTENNAPORT_DWELLTIME][5] = (byte)(dwelltime / 256);                   // dwelltime
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET dwelltime(ms) =" + dwelltime, SER_REQ);
            this.BytesSendRecv(enm.SET_ANTENNAPORT_DWELLTIME);

            if (g_LOG_INFO) Log_WriteLine("SetDwelltime() success. ant_id0to5=" + ant_id0to5 + " dwelltime=" + dwelltime);
            return true;
        }

        private bool SetPhysicalPortNumber()
        {
            // Clearing the cache forces the first selector write in the loop to be sent.
            g_antennaport_selector_cache = -1;  // re-set

            // Sends physical port i % 4 for each port. Ports 0..3 get 0..3, and ports 4 and 5 get
            // 0 and 1 again; the bank code pairs ports 4 and 5 with GPIO status 1.
            for (int i = 0; i < g_max_port_num; i++)
            {
                SetAntennaportSelector(i);
                this.BytesSend[(int)enm.SET_ANTENNAPORT_PHYPORT][4] = (byte)(i % 4);				// physical_port_number
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET physical port number=" + (i % 4), SER_REQ);
                this.BytesSendRecv(enm.SET_ANTENNAPORT_PHYPORT);
            }
            return true;
        }

        private bool SetAntennaportSelector(int ant_id0to5)
        {
            // Every port-level write in this file calls this first, so consecutive writes to the
            // same port send the selector only once.
            if (g_antennaport_selector_cache == ant_id0to5)
            {
                if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- Skip Set antenna port selector =" + ant_id0to5 + " bacause value is the same.");
                return true;
            }

            this.BytesSend[(int)enm.SET_ANTENNAPORT_SELECTOR][4] = (byte)ant_id0to5;
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET antenna port selector =" + ant_id0to5, SER_REQ);
            this.BytesSendRecv(enm.SET_ANTENNAPORT_SELECTOR);

            // Updated after the send; SetPhysicalPortNumber resets it to -1 to force a resend.
            g_antennaport_selector_cache = ant_id0to5;

            return true;
        }

        //----------------------------------------------------------------------------------------  ７. アンテナ共通フィルター設定情報／取得
        private string Process_009getconfig(int chan1to3)
        {
            // Only unknown parameters are rejected here. The filter values of chan1to3-1 are
            // returned, and f_mask is already stored as a string.
            string ret_data;

            string invalid_p_name = this.CheckIllegalParam();
            if (invalid_p_name != "")
            {
                ret_data = make_json_data("response", "9994", "message", "unknown_parameter", "parameter", invalid_p_name);
                return ret_data;
            }

            ret_data = make_json_data("response", "0", "message", "antenna_common_filter_" + chan1to3 + "_getconfig_success",
                                                              "filterstatus", g_NowSetting.filterstatus[chan1to3-1].ToString(),
                                                              "f_memorybank", g_NowSetting.f_memorybank[chan1to3-1].ToString(),
                                                              "f_start_bit", g_NowSetting.f_start_bit[chan1to3-1].ToString(),
                                                              "f_mask", g_NowSetting.f_mask[chan1to3-1],
                                                              "f_masklen_bit", g_NowSetting.f_masklen_bit[chan1to3-1].ToString());
            return ret_data;
        }

        //--------------------------------------------------------------------------- ８. アンテナ共通フィルター設定情報／設定
        private string Process_010setconfig(int chan1to3)
        {
            // Applies the filter through SetCommonFilter. Its result 0/1/other is mapped to
            // response codes 0, 0101 and 0102, and code 0101 names the parameter held in
            // g_invalid_p_name.
            string ret_data;

            string invalid_p_name = this.CheckIllegalParam();
            if (invalid_p_name != "")
            {
                ret_data = make_json_data("response", "9994", "message", "unknown_parameter", "parameter", invalid_p_name);
                return ret_data;
            }

            int stat = SetCommonFilter(chan1to3);
            if (stat == 0)
            {
                ret_data = make_json_data("response", "0", "message", "antenna_common_filter_"+ chan1to3+ "_setconfig_success");
            }
            else if (stat == 1)
            {
                ret_data = make_json_data("response", "0101", "message", "invalid_parameter_ERROR_in_" + g_invalid_p_name);
            }
            else
            {
                ret_data = make_json_data("response", "0102", "message", "antenna_common_filter_" + chan1to3 + "_setconfig_ERROR");
            }

            return ret_data;
        }

    }
}
