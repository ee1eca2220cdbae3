/*
 * Runs the periodic housekeeping and the command steps around the reader's inventory loop. It
 * polls ambient and CPU temperature, reads GPI inputs and sizes the sleep between cycles from
 * dwell times. It also builds the inventory configuration and execution commands, decides stop
 * conditions, gathers serial bytes into the shared buffer, converts signal strength, stores tags
 * in a ring list and reads ini values. All state is held in shared g_ fields and in the BytesSend
 * and buf arrays. sleep_by_sleep_rate drives the temperature and GPI polls after each normal
 * cycle. After a cycle of 1000 ms or more it instead sets a flag that the next
 * ExecInventoryThread_sub consumes before sending commands.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Threading;

namespace MineZa
{
    public partial class RsClass
    {

        /// <summary>
        /// Rate-limited to one run per 20 seconds, and only after the HTTP API has initialised.
        /// Each run reads ambient temperature over serial when on Windows or when the serial
        /// setting is 0. On non-Windows hosts it also reads CPU temperature.
        /// </summary>
        void get_temp_sensor_periodically()
        {
            // On the first call the timestamp is backdated by 20000 ms, so the elapsed-time check
            // below passes and the first eligible call reads at once.
            if (g_get_temp_sensor_lasttime == 0) g_get_temp_sensor_lasttime = GetTickCount() - 20000;

            if (!g_InitHttpApi_success_flg) return;
            if (CalcTickSpan(GetTickCount(), g_get_temp_sensor_lasttime) < 20000) return;

            // The condition reduces to g_Windows_flg or g_serial_enable being 0, since the second
            // operand is only reached when g_Windows_flg is false.
            if (g_Windows_flg || (!g_Windows_flg && g_serial_enable == 0))
            {
                if (port != null && port.IsOpen)
                {
                    if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- GET ambient temp sensor", SER_REQ);
                    // Byte 2 of the stored request is rewritten on every run before sending, so
                    // the request always goes out with this value.
                    BytesSend[(int)enm.GET_TEMP_SENSOR][2] = 6;
                    if (BytesSendRecv(enm.GET_TEMP_SENSOR))
                    {
                        if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- GET ambient temp sensor value=" + (sbyte)BytesRecv[0], SER_RES);
                        // The first response byte is read as signed, so values above 127 become
                        // negative; for example 0xFB gives -5.
                        g_rf_temperature = (sbyte)BytesRecv[0];
                        if (g_LOG_INFO) Log_WriteLine("get_temp_sensor_periodically() success. rf_temp=" + g_rf_temperature);
                    }
                    else
                    {
                        Log_WriteLine("★★★ ERROR: GET_TEMP_SENSOR(ambient)");
                    }
                }
            }

            // On non-Windows hosts the CPU reading is also mirrored to
            // /tmp/server/cpu_temperature, but only when that directory already exists.
            if (!g_Windows_flg)
            {
                g_cpu_temperature = get_cpu_temperature();
                if (g_LOG_INFO) Log_WriteLine("get_temp_sensor_periodically() success. cpu_temp=" + g_cpu_temperature);

                if (!g_Windows_flg)
                if (System.IO.Directory.Exists("/tmp/server/"))
                {
                    System.IO.File.WriteAllText("/tmp/server/cpu_temperature", g_cpu_temperature.ToString());
                }
            }
            // The timestamp is refreshed even when the serial exchange failed or was skipped, so a
            // failed read is retried only after another 20 seconds.
            g_get_temp_sensor_lasttime = GetTickCount();
        }
        /// <summary>
        /// Returns whole degrees Celsius from the thermal zone file, which holds millidegrees; for
        /// example "45123" gives 45. Returns -99 when the file is missing or its text does not
        /// parse. int.TryParse with default styles tolerates the trailing newline such files
        /// usually end with.
        /// </summary>
        int get_cpu_temperature()
        {
            int temp_C = -99;

            if (!System.IO.File.Exists("/sys/class/thermal/thermal_zone0/temp")) return temp_C;

            string temp_str = System.IO.File.ReadAllText("/sys/class/thermal/thermal_zone0/temp");
            if (Int32.TryParse(temp_str, out int temp_mC))
            {
                // Integer division truncates toward zero, so 45999 gives 45 and -500 gives 0.
                temp_C = temp_mC / 1000;
            }
            return temp_C;
        }
        /// <summary>
        /// Passes the given tick first and the current tick second, the reverse of the (now,
        /// earlier) order used elsewhere in these methods.
        /// </summary>
        int calc_span(long tick)
        {
            return CalcTickSpan(tick, GetTickCount());
        }


        /// <summary>
        /// Background loop that polls /tmp/server/gpi every 100 ms until g_Thread_exit_flg is set.
        /// It stands idle until HTTP API initialisation succeeds. It fills g_gpi_hystr[1..6] from
        /// the first six characters of the file.
        /// </summary>
        void GetGpiPeriodicallyPiThread()
        {
            if (g_LOG_INFO) Log_WriteLine("GetGpiPeriodicallyPiThread() start...");

            // Size 7 so indices 1 to 6 map straight to GPI numbers; index 0 is unused. gpi_ck is a
            // per-input countdown that suspends reads after a change.
            int[] gpi_ck = new int[7];
            int[] gpi_prev = new int[7];
            int[] gpi_curr = new int[7];

            while (!g_Thread_exit_flg)
            {
                if (!g_InitHttpApi_success_flg)
                {
                    System.Threading.Thread.Sleep(100);
                    continue;
                }

                if (System.IO.File.Exists("/tmp/server/gpi"))
                {
                    int get_gpi_cnt = 0;
                    if (!g_Windows_flg)
                    {
                        string gpi_str = "";
                        if (System.IO.File.Exists("/tmp/server/gpi"))
                        {
                            gpi_str = System.IO.File.ReadAllText("/tmp/server/gpi");

                            // Only file content of exactly 13 characters is accepted; other
                            // lengths leave every value unchanged and log nothing.
                            if (gpi_str.Length == 13)
                            {
                                for (int i = 1; i <= 6; i++)
                                {
                                    // After a change an input is skipped for four polls, about 400
                                    // ms, so the new value stays in g_gpi_hystr through brief
                                    // bounces. For example, with a change at poll n the countdown
                                    // runs 4, 3, 2, 1 and the next read happens at poll n+5.
                                    if (gpi_ck[i] == 0)
                                    {
                                        // A character of '1' gives 1, and any other character
                                        // gives 0.
                                        gpi_curr[i] = (gpi_str.Substring(i - 1, 1) == "1" ? 1 : 0);

                                        // g_gpi_hystr is written on every unsuspended read, not
                                        // only when the value changes.
                                        g_gpi_hystr[i] = gpi_curr[i];

                                        if (gpi_prev[i] != gpi_curr[i])
                                        {
                                            gpi_ck[i] = 4 ;
                                            gpi_prev[i] = gpi_curr[i];
                                        }
                                    }
                                    else
                                    {
                                        gpi_ck[i]--;
                                    }
                                }
                                get_gpi_cnt = 6;
                            }
                        }
                    }

                    // A state string that differs from the last one logged goes to the info log,
                    // and repeats go to the debug log only. g_get_gpi_prev is shared with
                    // get_gpi_periodically, so the two paths compare against each other's last
                    // line.
                    if (get_gpi_cnt > 0 && g_LOG_INFO)
                    {
                        string log = "";
                        switch (get_gpi_cnt)
                        {
                            case 6: log = "gpi1=" + g_gpi_hystr[1] + " gpi2=" + g_gpi_hystr[2] + " gpi3=" + g_gpi_hystr[3] + " gpi4=" + g_gpi_hystr[4] + " gpi5=" + g_gpi_hystr[5] + " gpi6=" + g_gpi_hystr[6]; break;
                        }
                        if (g_get_gpi_prev != log)
                        {
                            if (g_LOG_INFO) Log_WriteLine("GetGpiPeriodicallyPiThread() " + log);
                            g_get_gpi_prev = log;
                        }
                        else
                        {
                            if (g_LOG_DEBUG) Log_WriteLine("GetGpiPeriodicallyPiThread() " + log);
                        }
                    }
                }
                System.Threading.Thread.Sleep(100);
            }
            if (g_LOG_INFO) Log_WriteLine("GetGpiPeriodicallyPiThread() end.");
        }


        /// <summary>
        /// Serial-based GPI polling, used only when /tmp/server/gpi is absent, run at most every 50
        /// ms. It returns 0 on the early exits; otherwise it returns the milliseconds this call
        /// spent, measured from the tick taken before the poll.
        /// </summary>
        int get_gpi_periodically() //0 or span
        {
            if (!g_InitHttpApi_success_flg) return 0;

            // When the file exists the thread loop above owns the GPI values, so this path leaves
            // them alone.
            if (System.IO.File.Exists("/tmp/server/gpi")) return 0;

            int get_gpi_cnt = 0;
            // Backdating by 50 ms makes the first call poll at once. The hold ticks start at now,
            // which counts as already expired.
            if (g_get_gpi_lasttime == 0) g_get_gpi_lasttime = GetTickCount() - 50;
            if (g_gpi1_tick == 0) g_gpi1_tick = GetTickCount();
            if (g_gpi2_tick == 0) g_gpi2_tick = GetTickCount();


            long gpi_current_time = GetTickCount();
            if (CalcTickSpan(gpi_current_time, g_get_gpi_lasttime) >= 50)
            {
                // The two alternatives reduce to the port existing and being open, whatever the
                // platform.
                if (g_Windows_flg && port != null && port.IsOpen
                    || !g_Windows_flg  && port != null && port.IsOpen
                )
                {
                    // The six-port model reads a single input. g_gpi1_tick is a hold deadline:
                    // while CalcTickSpan(deadline, now) is positive, the deadline is still ahead
                    // and g_gpi_hystr[1] is frozen. When the raw sample differs from the previous
                    // one after the deadline has passed, the new value is written and then held
                    // for g_GPI_KEEP_MSEC.
                    if (g_max_port_num == 6)
                    {
                        int gpi_val = Get_a7GPI(2);
                        //2or3
                        int curr = ((gpi_val < 2) ? 0 : 1);
                        //get from port
                        if (!(CalcTickSpan(g_gpi1_tick, GetTickCount()) > 0)) g_gpi_hystr[1] = curr;
                        // Starts a new hold only when the raw value changed and no hold is
                        // running; changes during a hold do not extend it.
                        if (g_gpi1_now != curr)
                            if (CalcTickSpan(g_gpi1_tick, GetTickCount()) <= 0)
                            {
                                g_gpi1_tick = GetTickCount() + g_GPI_KEEP_MSEC;
                            }
                        g_gpi1_now = curr;

                        get_gpi_cnt = 1;
                    }
                    else
                    {
                        // Other models pack both inputs in one value: 8 or more sets gpi2, and
                        // what remains after removing 8, if 4 or more, sets gpi1. For example 13
                        // gives gpi2=1 and gpi1=1, 6 gives gpi2=0 and gpi1=1, and 3 gives both 0.
                        int gpi_val = Get_a7GPI(12);
                        int curr = ((gpi_val < 8) ? 0 : 1);

                        //get from port
                        if (!(CalcTickSpan(g_gpi2_tick, GetTickCount()) > 0)) g_gpi_hystr[2] = curr;
                        if (g_gpi2_now != curr)
                            if (CalcTickSpan(g_gpi2_tick, GetTickCount()) <= 0)
                            {
                                g_gpi2_tick = GetTickCount() + g_GPI_KEEP_MSEC;
                            }
                        g_gpi2_now = curr;

                        // Removes bit 3 so the next test looks at bit 2 alone, for values below
                        // 16.
                        if (gpi_val >= 8) gpi_val = gpi_val - 8;

                        if (gpi_val < 4) gpi_val = 0; else gpi_val = 1;
                        curr = gpi_val;
                        //get from port
                        if (!(CalcTickSpan(g_gpi1_tick, GetTickCount()) > 0)) g_gpi_hystr[1] = curr;
                        if (g_gpi1_now != curr)
                            if (CalcTickSpan(g_gpi1_tick, GetTickCount()) <= 0)
                            {
                                g_gpi1_tick = GetTickCount() + g_GPI_KEEP_MSEC;
                            }
                        g_gpi1_now = curr;

                        get_gpi_cnt = 2;
                    }
                }
                // The poll time advances whenever the 50 ms window elapsed, even if the port was
                // closed and nothing was read.
                g_get_gpi_lasttime = gpi_current_time;
            }
            // get_gpi_cnt records how many inputs were read this call, which picks the shape of
            // the log line.
            if (get_gpi_cnt > 0 && g_LOG_INFO)
            {
                string log = "";
                switch (get_gpi_cnt)
                {
                    case 1: log = "gpi1=" + g_gpi_hystr[1]; break;
                    case 2: log = "gpi1=" + g_gpi_hystr[1] + " gpi2=" + g_gpi_hystr[2]; break;
                }
                if (g_get_gpi_prev != log)
                {
                    if (g_LOG_INFO) Log_WriteLine("get_gpi_periodically() " + log);
                    g_get_gpi_prev = log;
                }
                else
                {
                    if (g_LOG_DEBUG) Log_WriteLine("get_gpi_periodically() " + log);
                }
            }
            //return span
            return CalcTickSpan(GetTickCount(), gpi_current_time);
        }


        /// <summary>
        /// Sums the dwell times of the enabled ports in a bank: bank 0 covers ports 1 to 4 and any
        /// other bank covers ports 5 and 6. antstat works as a 0/1 multiplier. For example antstat
        /// {1,0,1,1} with dwelltime {100,100,75,60} gives 100+75+60 = 235.
        /// </summary>
        int calc_dwelltime_per_bank(int bank)
        {
            int dwelltime_per_bank = 0;
            if (bank == 0)
            {
                dwelltime_per_bank =
                      g_NowSetting.antstat[0] * g_NowSetting.dwelltime[0]
                    + g_NowSetting.antstat[1] * g_NowSetting.dwelltime[1]
                    + g_NowSetting.antstat[2] * g_NowSetting.dwelltime[2]
                    + g_NowSetting.antstat[3] * g_NowSetting.dwelltime[3];
            }
            else
            {
                dwelltime_per_bank =
                      g_NowSetting.antstat[4] * g_NowSetting.dwelltime[4]
                    + g_NowSetting.antstat[5] * g_NowSetting.dwelltime[5];
            }
            if (g_LOG_DEBUG) Log_WriteLine("calc_dwelltime_per_bank() ret=" + dwelltime_per_bank);
            return dwelltime_per_bank;
        }
        /// <summary>
        /// Splits a fixed budget by the number of enabled ports among the first g_max_port_num. It
        /// writes the same value to every one of those ports, enabled or not, clears their
        /// psavestatus and pushes each value with SetDwelltime. With no port enabled nothing
        /// changes.
        /// </summary>
        void set_auto_dwelltime()
        {
            int dwelltime = 0;
            int ant_enable_num = 0;
            for (int i = 0; i < g_max_port_num; i++)
            {
                // antstat values are added as counts, so the total matches the number of enabled
                // ports only when each value is 0 or 1.
                ant_enable_num += g_NowSetting.antstat[i];
            }
            if (ant_enable_num > 0)
            {
                // For example three enabled ports give 75 ms each. A count above six matches no
                // case and leaves dwelltime at 0.
                switch (ant_enable_num)
                {
                    case 1: dwelltime = 200; break;
                    case 2: dwelltime = 100; break;
                    case 3: dwelltime = 75; break;
                    case 4: dwelltime = 60; break;
                    case 5: dwelltime = 50; break;
                    case 6: dwelltime = 50; break;
                }
                if (g_LOG_INFO) Log_WriteLine("set_auto_dwelltime() setting dwelltime=" + dwelltime);

                for (int i = 0; i < g_max_port_num; i++)
                {
                    g_NowSetting.dwelltime[i] = dwelltime;
                    g_NowSetting.psavestatus[i] = 0;
                    SetDwelltime(i, dwelltime);
                }
            }
        }

        /// <summary>
        /// Builds SET_INVENTORY_CONFIG from the current settings, sends it, then sends
        /// SETW_INVENTORY_EXEC with an operation byte picked from the reading type. It returns
        /// false when g_MACERROR_NUM is nonzero after both exchanges. The counter is zeroed first,
        /// so a value from an earlier exchange cannot fail this call.
        /// </summary>
        bool ExecInventoryThread_sub()
        {
            g_MACERROR_NUM = 0;

            int  inv_config_flag = 0;
            int filter_config_flag = 0;

            // The consistency check runs at most once per request. The flag is raised by a slow
            // cycle in sleep_by_sleep_rate and by clearlist_onError.
            if (g_CheckSettingInconsistency_flg)
            {
                CheckSettingInconsistency();
                g_CheckSettingInconsistency_flg = false; //exec once
            }

            // Byte 4 is reset each call to 0 for session 0 and to 1 for any other session, before
            // the stop-count bits are added.
            if (g_NowSetting.session == 0)
            {
                BytesSend[(int)enm.SET_INVENTORY_CONFIG][4] = (byte)0;
            }
            else
            {
                BytesSend[(int)enm.SET_INVENTORY_CONFIG][4] = (byte)1;
                inv_config_flag = 1;
            }
            // Byte 5 gets 64 when any of the first three filters is on, and 0 otherwise.
            if (g_NowSetting.filterstatus[0] >= 1 || g_NowSetting.filterstatus[1] >= 1 || g_NowSetting.filterstatus[2] >= 1)
            {
                BytesSend[(int)enm.SET_INVENTORY_CONFIG][5] = (byte)(64+0);/*fixed flg  MB=00*/
                filter_config_flag = 1;
            }
            else
            {
                BytesSend[(int)enm.SET_INVENTORY_CONFIG][5] = (byte)0; /*fixed flg  MB=00*/
            }
            /* INVENTORY_EXEC StopCondition_stop_count Setting */
            int stopcnt = (g_NowSetting.stop_counter - g_TagList_last);

            // Triggers 91 and 92 send no stop count, matching their exemption in
            // check_counter_to_stop and AddTagList.
            if (g_NowSetting.trigger == 91 || g_NowSetting.trigger == 92) stopcnt = 0;

            // stopcnt is the number of tags still allowed. Its low two bits go into the top two
            // bits of byte 4 and the rest is added to byte 5. For example a limit of 10 with 3
            // already listed gives 7: byte 4 gains 3*64 = 192 and byte 5 gains 1. Byte arithmetic
            // wraps modulo 256.
            if (stopcnt > 0)
            {
                BytesSend[(int)enm.SET_INVENTORY_CONFIG][4] += (byte)((stopcnt % 4) * 64);
                BytesSend[(int)enm.SET_INVENTORY_CONFIG][5] += ((byte)(stopcnt / 4));
            }
            else
            {
                stopcnt = 0;
            }
            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SET_INVENTORY_CONFIG (FIX:0 DYN:1)=" + inv_config_flag + " (filterON:1 OFF:0)=" + filter_config_flag + " stop_cnt=" + stopcnt, SER_REQ);
            BytesSendRecv(enm.SET_INVENTORY_CONFIG);

            if (g_LOG_DEBUG) Log_WriteLine("----------------------------------------------- SETW_INVENTORY_EXEC", SER_REQ);
            // A reading type not listed leaves byte 4 as the previous call set it. NXP kill sends
            // the same value as lock.
            switch (g_InvAccess_reading_type)
            {
                case READING_TYPE_INV: BytesSend[(int)enm.SETW_INVENTORY_EXEC][4] = (byte)15; break;
                case READING_TYPE_READ: BytesSend[(int)enm.SETW_INVENTORY_EXEC][4] = (byte)16; break;
                case READING_TYPE_WRITE: BytesSend[(int)enm.SETW_INVENTORY_EXEC][4] = (byte)17; break;
                case READING_TYPE_LOCK: BytesSend[(int)enm.SETW_INVENTORY_EXEC][4] = (byte)18; break;
                case READING_TYPE_KILL: BytesSend[(int)enm.SETW_INVENTORY_EXEC][4] = (byte)19; break;
                case READING_TYPE_NXP_KILL: BytesSend[(int)enm.SETW_INVENTORY_EXEC][4] = (byte)18; break;
            }
            BytesSendRecv(enm.SETW_INVENTORY_EXEC);

            if (g_MACERROR_NUM > 0) return false;
            return true;

        }//ExecInventoryThread_sub

        /// <summary>
        /// Returns true once the start-once run has completed at least one read cycle per enabled
        /// port. For example, with 3 ports enabled and a start count of 10, a cycle count of 13
        /// gives true. Only antstat values of exactly 1 are counted.
        /// </summary>
        bool check_1time_stop()
        {
            int ant_enabled_num = 0;
            for (int antid = 1; antid <= g_max_port_num; antid++)
            {
                if (g_NowSetting.antstat[antid - 1] == 1) ant_enabled_num++;
            }
            // With no port enabled the difference is compared against 0, so the method returns
            // true as soon as the flag is set.
            if (g_InvAccess_start1time_flg == true //start1time step started, so it's desided to stop
                && g_InvAccess_readcycle_cnt - g_InvAccess_start1time_start_cnt >= ant_enabled_num)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Stops when the tag list has reached stop_counter, unless the trigger is 91 or 92, and
        /// records reason 2.
        /// </summary>
        bool check_counter_to_stop()
        {
            if (g_NowSetting.stop_counter > 0
                    && g_TagList_last >= g_NowSetting.stop_counter)
            {
                if (g_NowSetting.trigger != 91 && g_NowSetting.trigger != 92)
                {
                    g_InvAccess_stop_reason_0n1t2c = 2;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Checks two deadlines, each converted from seconds to milliseconds. Total reading time
        /// reaching stop_timer records reason 1. Time since g_InvAccess_reading_trigger_stoptime
        /// reaching trigger_stop_delay records reason 3. For example stop_timer 5 stops once 5000
        /// ms have passed since g_InvAccess_reading_starttime.
        /// </summary>
        bool check_timer_to_stop()
        {
            if (g_NowSetting.stop_timer > 0)
            {
                // The end time is refreshed before each comparison, so the check measures up to
                // this call.
                update_reading_endtime();
                if (CalcTickSpan(g_InvAccess_reading_endtime, g_InvAccess_reading_starttime) >= g_NowSetting.stop_timer * 1000 - 0)
                {
                    g_InvAccess_stop_reason_0n1t2c = 1;
                    return true;
                }
            }
            if (g_InvAccess_reading_trigger_stoptime != 0)
            {
                update_reading_endtime();
                if (CalcTickSpan(g_InvAccess_reading_endtime, g_InvAccess_reading_trigger_stoptime) >= g_NowSetting.trigger_stop_delay * 1000)
                {
                    g_InvAccess_stop_reason_0n1t2c = 3;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pads each cycle to a target length measured from ms_begin_time. When not reading, or
        /// when no bank is selected, the target is 50 ms. Otherwise it is the port's dwell time
        /// (indices 0 to 9) or the bank sum (10 and 11), plus sleep_rate percent of it. For example
        /// dwell 100, rate 50 and 80 ms already spent give 100+50-80 = 70 ms of sleep.
        /// </summary>
        void sleep_by_sleep_rate(long ms_begin_time)
        {
            int reading_time = CalcTickSpan(GetTickCount(), ms_begin_time);
            int sleep_ms = 0;
            int sleep_rate = g_NowSetting.sleep_rate;

            int dwelltime = 0;
            if (!g_InvAccess_reading_flg)
            {
                //mottai nai 50ms slep or less
                sleep_ms = 50 - reading_time;
            }
            else
            {
                if (g_antbank_0to11 != -1)
                {
                    if (g_antbank_0to11 < 10)
                    {
                        dwelltime = g_NowSetting.dwelltime[g_antbank_0to11];
                    }
                    else
                    {
                        if (g_antbank_0to11 == 10) dwelltime = calc_dwelltime_per_bank(0);
                        if (g_antbank_0to11 == 11) dwelltime = calc_dwelltime_per_bank(1);
                    }
                    sleep_ms = dwelltime + ((dwelltime * sleep_rate) / 100) - reading_time;
                }
                else
                {
                    //mottai nai 50ms slep or less 
                    sleep_ms = 50 - reading_time;
                }
            }
            // A cycle that already exceeded its target does not sleep.
            if (sleep_ms < 0) sleep_ms = 0;

            if (g_LOG_INFO)
            {
                if (g_InvAccess_reading_flg)
                    Log_WriteLine("sleep_by_sleep_rate()... ant0to11=" + g_antbank_0to11 + " inv=true  reading_time=" + reading_time + " dwelltime=" + dwelltime + " sleeptime=" + sleep_ms + " trigger=" + g_NowSetting.trigger);
                else
                {
                    // Idle cycles are logged at info level only when they took 30 ms or more, to
                    // keep the log short.
                    if (reading_time >= 30 || g_LOG_DEBUG)
                        Log_WriteLine("sleep_by_sleep_rate()... ant0to11=" + g_antbank_0to11 + " inv=false reading_time=" + reading_time + " sleeptime=" + sleep_ms + " start1time?");
                }
            }
            if (sleep_ms > 0) System.Threading.Thread.Sleep(sleep_ms);

            // A cycle of a second or more skips the temperature and GPI polls. It requests a
            // settings consistency check before the next inventory command instead.
            if (reading_time >= 1000)
                g_CheckSettingInconsistency_flg = true;//exec once
            else
            {
                get_temp_sensor_periodically();//periodical
                get_gpi_periodically();//periodical
            }
        }

        /// <summary>
        /// Appends serial bytes to buf from g_buf_end onward until at least wanted_len arrive,
        /// moving g_buf_end with each read. It loops because a stream read may return fewer bytes
        /// than requested. On an exception it sets g_AddTagList_cancel_flg and returns the count
        /// gathered so far, which may fall short of wanted_len.
        /// </summary>
        int BytesRecv_Th_Read(int wanted_len)
        {
            if (g_LOG_DEBUG) Log_WriteLine("BytesRecv_Th_Read()... wanted_len=" + wanted_len);
            int rd_len = 0, rd_now = 0;
            do
            {
                try
                {
                    if (g_LOG_DEBUG) Log_WriteLine("BytesRecv_Th_Read() Read Start");
                    rd_now = port.BaseStream.Read(buf, g_buf_end, MAX_BUF_LEN - g_buf_end);
                    if (g_LOG_DEBUG) Log_WriteLine("BytesRecv_Th_Read() Read End");
                }
                catch
                {
                    Log_WriteLine("★★★ ERROR: BytesRecv_Th_Read() Exception Timeouted or Errored.");
                    g_AddTagList_cancel_flg = true;
                    return rd_len;
                }
                rd_len += rd_now;
                g_buf_end += rd_now;
            } while (rd_len < wanted_len);
            g_serial_recv_sb.Clear();
            // A hex dump of the received bytes is built only when g_debug is 1; g_debug 0 logs
            // just the counts.
            if (g_debug == 0)
            {
                if (g_LOG_INFO) Log_WriteLine("□ BytesRecv_Th_Read() read="+rd_len+" wanted="+wanted_len, SER_RES);
            }
            else
            if (g_debug == 1)
            {
                for (int i = 0; i < rd_len; i++)
                    g_serial_recv_sb.AppendFormat("{0:X2} ", buf[g_buf_end - rd_len + i]);
                if (g_LOG_DEBUG) Log_WriteLine("□□□ BytesRecv_Th_Read() " + g_serial_recv_sb.ToString() + " (len=" + rd_len + ")", SER_RES);
            }
            return rd_len;
        }
        /// <summary>
        /// Discards entries not yet consumed by moving the first index up to the last one. It
        /// blocks further tag adds through the cancel flag and schedules a settings consistency
        /// check.
        /// </summary>
        void clearlist_onError()
        {
            g_AddTagList_cancel_flg = true;
            g_TagList_first = g_TagList_last;
            g_CheckSettingInconsistency_flg = true;
        }
        /// <summary>
        /// Reads a little-endian 16-bit error code at offsets 12 and 13 from g_buf_stt; both bytes
        /// zero clear the count. For example bytes 09 03 give 0x0309, which is logged with an
        /// antenna hint.
        /// </summary>
        void check_MACERROR()
        {
            if (buf[g_buf_stt + 12] == 0 && buf[g_buf_stt + 13] == 0)
                g_MACERROR_NUM = 0;
            else
            {
                g_MACERROR_NUM = buf[g_buf_stt + 13] * 256 + buf[g_buf_stt + 12];
                if (buf[g_buf_stt + 12] == 9 && buf[g_buf_stt + 13] == 3)
                {
                    if (g_LOG_INFO) Log_WriteLine("check_MACERROR() 0x" + string.Format("{0:X4}", g_MACERROR_NUM) + " occured. Antenna disconnected?");
                }
                else
                {
                if(g_LOG_INFO)    Log_WriteLine("check_MACERROR() 0x" + string.Format("{0:X4}", g_MACERROR_NUM) + " occured.");
                }
            }
        }
        /// <summary>
        /// Maps a raw byte in 23 to 139 onto a value scaled by 10, subtracting a stepped correction
        /// from b1 - 123. For example 23 gives (23-123+1)*10 = -990, 100 gives (100-123-11)*10 =
        /// -340, and 139 gives -10. Bytes outside the range return 0.
        /// </summary>
        int estimate_rssi(byte b1)
        {
            int dba = 0;
            int rssi = 0;
            if (b1 < 23 || b1 > 139) return 0; //<-123-0dBm 140=<-123+0dBm 0=own
            {
                if (b1 >= 23 && b1 <= 52) //123-123+0dBm
                {
                    rssi = -1;
                }
                else if (b1 >= 53 && b1 <= 59) //123+1dBm
                {
                    rssi = 0;
                }
                else if (b1 >= 60 && b1 <= 65) //123+2dBm
                {
                    rssi = 1;
                }
                else if (b1 >= 66 && b1 <= 68) //123+3dBm
                {
                    rssi = 2;
                }
                else if (b1 >= 69 && b1 <= 71) //123+4dBm
                {
                    rssi = 3;
                }
                else if (b1 >= 72 && b1 <= 74) //123+5dBm
                {
                    rssi = 4;
                }
                else if (b1 >= 75 && b1 <= 77) //123+6dBm
                {
                    rssi = 5;
                }
                else if (b1 >= 78 && b1 <= 80) //123+7dBm
                {
                    rssi = 6;
                }
                else if (b1 >= 81 && b1 <= 83) //123+8dBm
                {
                    rssi = 7;
                }
                else if (b1 >= 84 && b1 <= 86) //123+9dBm
                {
                    rssi = 8;
                }
                else if (b1 >= 87 && b1 <= 89) //123+10dBm
                {
                    rssi = 9;
                }
                else if (b1 >= 90 && b1 <= 95) //123+11dBm
                {
                    rssi = 10;
                }
                else if (b1 >= 96 && b1 <= 102) //123+12dBm
                {
                    rssi = 11;
                }
                else if (b1 >= 103 && b1 <= 108) //123+13dBm
                {
                    rssi = 12;
                }
                else if (b1 >= 109 && b1 <= 114) //123+14dBm
                {
                    rssi = 13;
                }
                else if (b1 >= 115 && b1 <= 120) //123+15dBm
                {
                    rssi = 14;
                }
                else if (b1 >= 121 && b1 <= 125) //123+16dBm
                {
                    rssi = 15;
                }
                else if (b1 >= 126 && b1 <= 131) //123+17dBm
                {
                    rssi = 16;
                }
                else if (b1 >= 132 && b1 <= 139) //123+18dBm
                {
                    rssi = 17;
                }

                dba = b1 - 123 - rssi; //0to18
                return dba * 10;	   //-99to+9dBm

            }
        }
        /// <summary>
        /// Treats b2:b1 as an unsigned little-endian 16-bit value and subtracts 65536, giving
        /// -65535 to -1. For example b1=0x38 and b2=0xFF give 65336-65536 = -200. A zero pair,
        /// which would give -65536, returns 0 instead.
        /// </summary>
        int CalcRssi(byte b1, byte b2)
        {
            int rssi = (b2 * 256) + b1 - 65536;
            if (rssi == -65536) rssi = 0;
            return rssi;
        }
        //callback
        void AddTagList(int Rssi, int Phase, int AntId, int ChanId, int EpcWordLen, string EpcStr)
        {
            // Set before any validation, so rejected tags still mark that a tag was read.
            g_tag_read_flg = true;

            if (EpcStr == "ERR")
            {
                Log_WriteLine("★★★ ERROR: AddTagList() EpcStr is not inventoried:" + EpcStr);
                return;
            }
            // Each 16-bit word is four hex characters once dashes are removed; for example 24
            // characters must match EpcWordLen 6.
            if (EpcWordLen != (EpcStr.Replace("-", "").Length) / 4)
            {
                Log_WriteLine("★★★ ERROR: AddTagList() EpcStr.Length is wrong:" + EpcWordLen + " " + (EpcStr.Replace("-", "").Length) / 4);
                return;
            }
            // Only signal values from -999 to 0 pass, which is the range CalcRssi gives for usable
            // readings.
            if (Rssi >= 1 || Rssi <= -1000)
            {
                Log_WriteLine("★★★ ERROR: AddTagList() Rssi is out of range:" + Rssi);
                return;
            }
            // When the bank GPIO reports 1, ports from the second bank are renumbered by 4, so 1
            // and 2 become 5 and 6.
            if (Get_antenna_bank_gpio_port() == 1) AntId += 4;


            if (AntId < 1 || AntId > 6)
            {
                Log_WriteLine("★★★ ERROR: AddTagList() AntId is out of range(1..6) " + AntId);
                return;
            }

            //excluding less rssi when every inventory
            if (g_InvAccess_reading_type == READING_TYPE_INV
                || g_InvAccess_reading_type == READING_TYPE_READ)
            {
                // Applies only to inventory and read. A tag is dropped unless its value is above
                // sensibility*10-10; for example sensibility -60 sets the cut at -610, so -620 is
                // dropped and -600 kept.
                if (g_NowSetting.sensibility[AntId - 1] * 10 - 10 >= Rssi)
                {
                    if (g_LOG_INFO) Log_WriteLine("AddTagList() AddCancel sensibility filtered. Rssi=" + Rssi);
                    return;
                }
            }
            if (g_AddTagList_cancel_flg)
            {
                if (g_LOG_INFO) Log_WriteLine("AddTagList() AddCancel g_AddTagList_cancel_flg detected. EPC=" + EpcStr);
                return;
            }

            // Stops adding once stop_counter entries exist, with the same 91/92 trigger exemption
            // as check_counter_to_stop.
            if (g_NowSetting.stop_counter > 0
                && g_TagList_last >= g_NowSetting.stop_counter
                && (   g_InvAccess_reading_type == READING_TYPE_INV
                    || g_InvAccess_reading_type == READING_TYPE_READ)
            )
            {
                if (g_NowSetting.trigger != 91 && g_NowSetting.trigger != 92)
                {
                    if (g_LOG_INFO) Log_WriteLine("AddTagList() AddCancel g_TagList_last >= stop_counter(" + g_NowSetting.stop_counter + ")");
                    return;
                }
            }

            // Counts the read for its port even though the ring slot below may overwrite an older
            // entry.
            g_NowSetting.psavereadcnt[AntId - 1]++;
            // Circular list: the slot is the running count modulo g_MAX_TagList_double, while id
            // keeps the absolute count for consumers.
            g_TagList_access = g_TagList_last % g_MAX_TagList_double;
            g_TagList[g_TagList_access].id = g_TagList_last;
            g_TagList[g_TagList_access].Epc = EpcStr;
            g_TagList[g_TagList_access].Rssi = Rssi;
            g_TagList[g_TagList_access].Phase = Phase;
            g_TagList[g_TagList_access].AntId = AntId;
            g_TagList[g_TagList_access].ChanId = ChanId;
            g_TagList[g_TagList_access].SeenTime = GetUnixTime();
            g_TagList[g_TagList_access].AccessData = "";
            // Incremented after the slot is filled, so the ID logged below is the 1-based count of
            // added tags.
            g_TagList_last++;

            g_AddTag = true;

            if (g_debug == 0) Log_WriteLine(String.Format("☆ AddTagList() ADD ID={0:d4} EPC={1}", g_TagList_last, EpcStr));
            if (g_LOG_DEBUG) Log_WriteLine(String.Format("☆ AddTagList() ADD ID={0:d4} Rssi={1:d3} Pha={2:d3} Ant={3:d1} Chan={4:d1} EpcWordLen={5:d2} EPC={6}", g_TagList_last, Rssi, Phase, AntId, ChanId, EpcWordLen, EpcStr));

        }//AddTagList

        /// <summary>
        /// Integer division by 8; for example 48 gives 6.
        /// </summary>
        int CalcEpcLen(byte b1)
        {
            return b1 / 8;
        }


        /// <summary>
        /// DateTime ticks are 100 ns, so dividing the tick difference by 10 gives microseconds
        /// since UNIX_EPOCH.
        /// </summary>
        public long GetUnixTime()
        {
            return (System.DateTime.UtcNow.Ticks - UNIX_EPOCH.Ticks) / 10;
        }
        /// <summary>
        /// Accepts only an even-length run of hex digits whose length lies between min_len and
        /// max_len; anything else logs an error and returns p_default. For example "A1B" fails on
        /// odd length. A missing key yields p_default from read_ini_str, which is checked the same
        /// way and returned either way.
        /// </summary>
        public string read_ini_hex(string p_section, string p_key, int min_len, int max_len, string p_default)
        {
            string value = read_ini_str(p_section, p_key, p_default);
            if (value.Length % 2 == 1 || value.Length < min_len || value.Length > max_len)
            {
                Log_WriteLine("★★★ ERROR: read_ini_hex() section:" + p_section + " invalid value=" + value);
                return p_default;
            }
            foreach (var c in value)
            {
                if (!Uri.IsHexDigit(c))
                {
                    Log_WriteLine("★★★ ERROR: read_ini_hex() section:" + p_section + " invalid value=" + value);
                    return p_default;
                }
            }
            return value;
        }
        /// <summary>
        /// Section "RsClass" is read from the preloaded g_RsClass_ini text, while other sections
        /// come from g_BaseDir + section + ".ini". The first line starting with "key=" wins, and
        /// section headers are not interpreted. An empty value counts as missing, and any exception
        /// while reading returns p_default.
        /// </summary>
        public string read_ini_str(string p_section, string p_key, string p_default)
        {
            string text;
            try
            {
                if (p_section == "RsClass")
                    text = g_RsClass_ini;
                else
                    text = System.IO.File.ReadAllText(g_BaseDir + p_section + ".ini");
                string[] lines = text.Split('\n');
                string value = "";
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].StartsWith(p_key + "="))
                    {
                        // Trailing CR is trimmed so files with CRLF line ends give clean values.
                        value = lines[i].Substring((p_key + "=").Length).TrimEnd('\r');
                        break;
                    }
                }
                if (value != "")
                {
                    if (g_LOG_INFO) Log_WriteLine("read_ini_str() success. " + p_section + " " + p_key + "=" + value);
                    return value;
                }
                if (g_LOG_INFO) Log_WriteLine("read_ini_str() " + p_key + " doesn't exist. use default: " + p_default);
                return p_default;
            }
            catch
            {
                if (g_LOG_INFO) Log_WriteLine("read_ini_str() " + p_key + " file not found:" + p_section + ".ini use default: " + p_default);
                return p_default;
            }

        }
        /// <summary>
        /// Same lookup as read_ini_str, but the value must parse as an unsigned integer within
        /// p_min to p_max; otherwise it logs an error and returns p_default. For example with a
        /// range of 1 to 10 the value 12 returns the default. A trailing CR is not trimmed here,
        /// but uint.TryParse accepts trailing whitespace.
        /// </summary>
        public UInt32 read_ini_uint(string p_section, string p_key, UInt32 p_min, UInt32 p_max, UInt32 p_default)
        {
            try
            {
                string text;
                if(p_section=="RsClass")
                    text = g_RsClass_ini;
                else
                    text = System.IO.File.ReadAllText(g_BaseDir + p_section + ".ini");
                string[] lines = text.Split('\n');
                string value="";
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].StartsWith(p_key + "="))
                    {
                        value = lines[i].Substring((p_key + "=").Length);
                        break;
                    }
                }
                if (value != "")
                {
                    uint ret;
                    if (!uint.TryParse(value, out ret) || ret < p_min || ret > p_max)
                    {
                        Log_WriteLine("★★★ ERROR: read_ini_uint() " + p_key + "'s value is out of range: " + value);
                        return p_default;
                    }
                    if (g_LOG_INFO) Log_WriteLine("read_ini_uint() success. " + p_section + " " + p_key + "=" + ret);
                    return ret;
                }
                if (g_LOG_INFO) Log_WriteLine("read_ini_uint() " + p_key + " doesn't exist. use default: " + p_default);
                return p_default;
             }catch
            {
                if (g_LOG_INFO) Log_WriteLine("read_ini_uint() " + p_key + " file not found:" + p_section + ".ini use default: " + p_default);
                return p_default;
            }

         }
        /// <summary>
        /// Signed version of read_ini_uint with the same lookup, range check and fallback to
        /// p_default on a missing key, bad value or read failure.
        /// </summary>
        public int read_ini_int(string p_section, string p_key, int p_min, int p_max, int p_default)
        {
            try
            {
                string text;
                if (p_section == "RsClass")
                    text = g_RsClass_ini;
                else
                    text = System.IO.File.ReadAllText(g_BaseDir + p_section + ".ini");
                string[] lines = text.Split('\n');
                string value = "";

                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].StartsWith(p_key + "="))
                    {
                        value = lines[i].Substring((p_key + "=").Length);
                        break;
                    }
                }
                if (value != "")
                {

                    int ret;
                    if (!int.TryParse(value, out ret) || ret < p_min || ret > p_max)
                    {
                        Log_WriteLine("★★★ ERROR: read_ini_int() " + p_key + "'s value is out of range: " + value);
                        return p_default;
                    }
                    if (g_LOG_INFO) Log_WriteLine("read_ini_int() success. " + p_section + " " + p_key + "=" + ret);
                    return ret;
                }
                if (g_LOG_INFO) Log_WriteLine("read_ini_int() " + p_key + " doesn't exist. use default: " + p_default);
                return p_default;

            }
            catch
            {
                if (g_LOG_INFO) Log_WriteLine("read_ini_int() " + p_key + " file not found:" + p_section + ".ini use default: " + p_default);
                return p_default;
            }
        }
        /// <summary>
        /// A g_debug value of -2 silences every message sent through this overload. Others are
        /// forwarded with a blank padding tag in place of the direction tag.
        /// </summary>
        public void Log_WriteLine(string msg)
        {
            if (g_debug == -2) return;
            Log_WriteLine(msg, "       ");
        }
    }//class
}//namespace
