/*
 * Request handlers that start, poll, list, clear and stop tag reading, and that pass raw commands
 * to the module or read GPI inputs; each returns a JSON or plain-text reply. A request id holds
 * the reading type in its tens digit and the operation in its units digit: 13 starts inventory, 24
 * lists access_read results and 56 stops access_lock. Starting and stopping only change
 * g_InvAccess_reading_flg. Stopping then polls g_InvAccess_stop_ack_flg for an acknowledgment.
 * Tags sit in g_TagList at positions given by the counters g_TagList_first and g_TagList_last,
 * wrapped at g_MAX_TagList_double. Listing or clearing moves g_TagList_first up to g_TagList_last,
 * so each tag is reported once.
 */
using System;

namespace MineZa
{
	public partial class RsClass
	{
		/// <summary>
		/// Starts continuous reading of the type in id (13, 23, 33, 43 or 53). On success the reply
		/// is built before the settings are pushed, and g_InvAccess_reading_flg is set last.
		/// </summary>
		private string Process_0x3start( int id )
		{
			if( g_LOG_DEBUG )		Log_WriteLine("Process_0x3start()... id=" + id);

			string return_str = "";
			string return_str_2 = "";

			// An id above 100 comes from an internal call and skips the unknown-parameter check.
			// For example, 113 becomes 13.
			if( id > 100 )
			{
				id -= 100;	// Process_0x3start() start_1time から呼ばれる場合
			}
			else
			{
				string para = CheckIllegalParam();
				if( para != "" )
				{
					return_str_2 = make_json_data( new string[] { "response" , "9994" , "message" , "unknown_parameter" , "parameter" , para } );
					return return_str_2;
				}
			}

			// An id outside the five types leaves return_str empty, so messages then begin with
			// "_start_".
			switch( id )
			{
				case READING_TYPE_INV 	: return_str = "inventory" ; break ; //13
				case READING_TYPE_READ 	: return_str = "access_read" ; break ; //23
				case READING_TYPE_WRITE : return_str = "access_write" ; break ; //33
				case READING_TYPE_KILL 	: return_str = "access_kill" ; break ; //43
				case READING_TYPE_LOCK 	: return_str = "access_lock" ; break ; //53
			}

			int start_continue_flg = 0;
			// continue accepts only "1" or "0", and an absent value counts as 0. Any other value
			// returns code "0"+id+"1"; for id 13 that is "0131".
			if( get_para_value("continue").Length > 0 )
			{
				if( get_para_value("continue") == "1" )
				{
					start_continue_flg = 1;
				}
				else if( get_para_value("continue") == "0" )
				{
				}
				else
				{
					return_str_2 = make_json_data( new string[] { "response" , "0" + id + "1" , "message" , "invalid_parameter_ERROR_in_continue" } );
					return return_str_2;
				}
			}


			// The module must answer before any reading state changes. If it does not answer, the
			// error reply leaves the flags, counters and tag list untouched.
			if( ! CheckConnect( 1 ) )
			{
				return_str_2 = make_json_data( new string[] { "response" , "0" + id + "1" , "message" , return_str + "_start_ERROR_module_no_response" } );
				if( g_LOG_DEBUG )		Log_WriteLine("Process_0x3start() id=" + id + " start_ERROR_module_no_response");
				return return_str_2;
			}
			CheckSettingInconsistency() ;		// SGの内容を、取得してSETTINGに設定する。

			// A start while reading is already running still reports success, but the message
			// names the type that is running.
			if( g_InvAccess_reading_flg )		// すでに開始している場合
			{
				string nowrun_str = "";
				switch( g_InvAccess_reading_type )
				{
					case READING_TYPE_INV : nowrun_str = "inventory" ; break ;
					case READING_TYPE_READ : nowrun_str = "access_read" ; break ;
					case READING_TYPE_WRITE : nowrun_str = "access_write" ; break ;
					case READING_TYPE_KILL : nowrun_str = "access_kill" ; break ;
					case READING_TYPE_LOCK : nowrun_str = "access_lock" ; break ;
				}

				return_str_2 = make_json_data( new string[] { "response" , "0" , "message" , return_str + "_start_success_already_started_" + nowrun_str } );
				// When a different type is running, it is stopped first. The flag is cleared, then
				// the code polls every 50 ms, up to MaxSleepCnt() times, for
				// g_InvAccess_stop_ack_flg to become 1, before the new type's settings are sent
				// below.
				if( g_InvAccess_reading_type != id )		// 従来、これがあり、次のことを実施していた
				{
					g_InvAccess_stop_ack_flg = 0;
					update_reading_endtime();
					g_InvAccess_reading_flg = false;
					for( int i=0 ; i < MaxSleepCnt() ; i++)
					{
						System.Threading.Thread.Sleep(50);
						if(g_InvAccess_stop_ack_flg == 1)
						{
							break;
						}
					}
				}
			}
			else			// 初めて開始する場合
			{
				// A fresh start, or a continue with no earlier start time, empties the list by
				// resetting both counters. continue=1 after an earlier run keeps the tags not yet
				// reported.
				if( start_continue_flg == 0  || g_InvAccess_reading_starttime == 0 )
				{
					g_TagList_first = 0;
					g_TagList_last = 0;
				}

				return_str_2 = make_json_data( new string[] { "response" , "0" , "message" , return_str + "_start_success" } );
			}
			

			// Settings reach the module when the type changes or on the first start. After this
			// g_InvAccess_skip_set_flg stays true, so repeated starts of the same type skip these
			// writes.
			if( (g_InvAccess_reading_type!=id) || (!g_InvAccess_skip_set_flg) )			// 継続動作でない場合、または番号が異なる場合は、SETを実施。継続動作でも初回はSGからSETに設定値を反映ー＞ハマる原因に
			{
				g_InvAccess_skip_set_flg = true;
				// The type is stored before SetSessionPopulation, which receives it as an
				// argument.
				g_InvAccess_reading_type = id;
				SetSessionPopulation( g_NowSetting.session , g_NowSetting.population , g_InvAccess_reading_type );	// SGの内容をモジュールに反映：CheckSettingInconsistency() では反映済み
				if( id == READING_TYPE_READ		)  SetAccessRead_sub();		// SGの内容をモジュールに反映：CheckSettingInconsistency() では反映済み
				if( id == READING_TYPE_WRITE	)  SetAccessWrite_sub();		// SGの内容をモジュールに反映：CheckSettingInconsistency() では反映済み
				if( id == READING_TYPE_KILL		)  SetAccessKill_sub();		// SGの内容をモジュールに反映：CheckSettingInconsistency() では反映済み
				if( id == READING_TYPE_LOCK		)  SetAccessLock_sub();		// SGの内容をモジュールに反映：CheckSettingInconsistency() では反映済み
			}

			// Timing restarts unless an earlier run is being continued. The end time is set equal
			// to the start time, so the elapsed time reads 0 until update_reading_endtime moves
			// it.
			if( start_continue_flg == 0 || g_InvAccess_reading_starttime == 0 )
			{
				g_InvAccess_reading_starttime = GetTickCount();
				g_InvAccess_reading_endtime = GetTickCount();
				g_InvAccess_reading_trigger_stoptime = 0;
			}
			// Cycle and error counters reset only on a non-continued start that was not already
			// running. A repeated start of a running reading keeps them, because its reply
			// contains start_success_already_started.
			if( (start_continue_flg == 0  &&  return_str_2.IndexOf("start_success_already_started") == -1) ||  g_InvAccess_reading_starttime == 0 )
			{
				g_InvAccess_readcycle_cnt = 0;
				g_InvAccess_error_cnt = 0;
				g_InvAccess_last_error_code = "0";
				g_InvAccess_stop_reason_0n1t2c = 0;		// 0:no stop, 1:by stop timer, 2:by stop count
				for( int i=0 ; i<6 ; i++ )  g_NowSetting.psavereadcnt[i] = 1;
			}

			// Raised only after the settings and counters are prepared. When a different type was
			// stopped above, this raises the flag again for the new type.
			g_InvAccess_reading_flg = true;

			if( g_LOG_DEBUG )		Log_WriteLine("Process_0x3start() id=" + id + " end. response=" + return_str_2 );
			return return_str_2;
		}
		// ---------------------------------------------------------------------------
		private string Process_0x4getlist( int id , bool array_flg )
		{
			// Returns the tags not yet reported and marks them as reported. The reply format comes
			// from the request parameters, and array_flg selects the JSON layout.
			string return_str = "";
			string para = CheckIllegalParam();
			if( para != "" )
			{
				return_str = make_json_data( new string[] { "response" , "9994" , "message" , "unknown_parameter" , "parameter" , para } );
				return return_str;
			}

			// format=text gives newline-separated values. Any other or absent value gives JSON.
			if( get_para_value("format") == "text" )
			{
				return_str = make_text_data_inventoryList( id );
			}
			else
			{
				return_str = make_json_data_inventoryList( id , array_flg ) ;
			}
			return return_str;
		}


		/// <summary>
		/// Writes each tag not yet reported as one value per line, in fixed order: id+1, Epc, Rssi,
		/// Phase, AntId, ChanId, SeenTime, AccessData. Each optional value appears only when its
		/// get_*_flg is 1.
		/// </summary>
		private string make_text_data_inventoryList( int id )
		{
			int loop_first = g_TagList_first ;
			int loop_last = g_TagList_last ;
			int count = 0 ;
			// At most g_MAX_TagList tags are sent and the older ones are skipped. For example,
			// first=100 and last=450 give 350 > 300, so loop_first becomes 150 and tags 150 to 449
			// are sent.
			if( loop_last - loop_first > g_MAX_TagList )
			{
				count = g_MAX_TagList ;
				loop_first = loop_last - g_MAX_TagList ;
				if( g_LOG_INFO )		Log_WriteLine("make_inventoryList() TagList_first=" + loop_first + " TagList_last=" + loop_last + " count="+ count + "(MAX reached)") ;
			}
			else
			{
				count = loop_last - loop_first ;
				if( g_LOG_INFO)		Log_WriteLine("make_inventoryList() TagList_first=" + loop_first + " TagList_last=" + loop_last + " count="+ count) ;
			}

			// g_http_send_sb is a shared buffer, cleared here and reused for every list reply.
			g_http_send_sb.Clear();

			for( int i = loop_first ; i < loop_last ; i ++  )
			{
				// The counters do not wrap, but the index does. Counter 605 reads slot 5 when
				// g_MAX_TagList_double is 600.
				int idx = i % g_MAX_TagList_double ;
				if( g_NowSetting.get_id_flg == 1 )
				{
					// The stored id is zero-based and is reported one-based.
					g_http_send_sb.Append(g_TagList[idx].id+1);
					g_http_send_sb.Append("\n");
				}
				g_http_send_sb.Append(g_TagList[idx].Epc);
				g_http_send_sb.Append("\n");
				if( g_NowSetting.get_rssi_flg == 1 )
				{
					g_http_send_sb.Append(g_TagList[idx].Rssi.ToString());
					g_http_send_sb.Append("\n");
				}
				if( g_NowSetting.get_phase_flg == 1 )
				{
					g_http_send_sb.Append(g_TagList[idx].Phase.ToString());
					g_http_send_sb.Append("\n");
				}
				if( g_NowSetting.get_antid_flg == 1 )
				{
					g_http_send_sb.Append(g_TagList[idx].AntId.ToString());
					g_http_send_sb.Append("\n");
				}
				if( g_NowSetting.get_chanid_flg == 1 )
				{
					g_http_send_sb.Append(g_TagList[idx].ChanId.ToString());
					g_http_send_sb.Append("\n");
				}
				if( g_NowSetting.get_seentime_flg == 1 )
				{
					g_http_send_sb.Append(g_TagList[idx].SeenTime.ToString());
					g_http_send_sb.Append("\n");
				}
				// This check uses the current reading type rather than id, so AccessData is
				// written for every type except inventory.
				if( g_InvAccess_reading_type != READING_TYPE_INV )	// 20191015 txtだけ変な動作をしていたことに対応
				{
					g_http_send_sb.Append(g_TagList[idx].AccessData);
					g_http_send_sb.Append("\n");
				}
			}
			// All listed tags count as reported, including those skipped by the cap.
			g_TagList_first = loop_last;

			return g_http_send_sb.ToString();
		}





		// ---------------------------------------------------------------------------
		private string make_json_data_inventoryList( int id , bool array_flg )
		{
			// Builds the JSON list reply: header fields, then one entry per tag not yet reported,
			// then a timestamp. Tags are written either as numbered flat keys or as an "array" of
			// objects.
			int loop_first = g_TagList_first ;
			int loop_last = g_TagList_last ;
			int count = 0 ;
			int overflow = 0 ;
			string start_str = "" ;

			// Units digit 4 selects the getlist message and 7 the start_1time message. Any other
			// id leaves the prefix empty, so the message is just "_success".
			switch( id )
			{
				case 14 : start_str = "inventory_getlist" ; break ; //READING_TYPE_INV
				case 24 : start_str = "access_read_getlist" ; break ; //READING_TYPE_READ
				case 34 : start_str = "access_write_getlist" ; break ; //READING_TYPE_WRITE
				case 44 : start_str = "access_kill_getlist" ; break ; //READING_TYPE_KILL
				case 54 : start_str = "access_lock_getlist" ; break ; //READING_TYPE_LOCK
				case 17 : start_str = "inventory_start_1time" ; break ; //READING_TYPE_INV
				case 27 : start_str = "access_read_start_1time" ; break ; //READING_TYPE_READ
				case 37 : start_str = "access_write_start_1time" ; break ; //READING_TYPE_WRITE
				case 47 : start_str = "access_kill_start_1time" ; break ; //READING_TYPE_KILL
				case 57 : start_str = "access_lock_start_1time" ; break ; //READING_TYPE_LOCK
			}

			// Same cap as the text list, and overflow is also set to 1 to show that tags were
			// skipped.
			if( loop_last - loop_first > g_MAX_TagList )
			{
				count = g_MAX_TagList ;
				overflow = 1 ;
				loop_first = loop_last - g_MAX_TagList ;
				if( g_LOG_INFO )		Log_WriteLine("make_inventoryList() TagList_first=" + loop_first + " TagList_last=" + loop_last + " count="+ count + "(MAX reached)") ;
			}
			else
			{
				count = loop_last - loop_first ;
				if( g_LOG_INFO)		Log_WriteLine("make_inventoryList() TagList_first=" + loop_first + " TagList_last=" + loop_last + " count="+ count) ;
			}

			g_http_send_sb.Clear();

			g_http_send_sb.Append("{\r\n");
			g_http_send_sb.Append("\"response\":\"" + 0 + "\",\r\n");
			g_http_send_sb.Append("\"message\":\""+ start_str + "_success\",\r\n");
			g_http_send_sb.Append("\"status\":\""+ get_status_msg() + "\",\r\n");
			g_http_send_sb.Append("\"count\":\""+ count + "\",\r\n");
			g_http_send_sb.Append("\"overflow\":\""+ overflow + "\",\r\n");
			g_http_send_sb.Append("\"set_counter\":\""+ g_set_counter + "\"");
			// The comma after set_counter is added only when tags follow, so an empty list still
			// closes as valid JSON.
			if( loop_first < loop_last ) g_http_send_sb.Append(COMMA);

			// Flat mode prefixes the keys of each tag with its position. The second tag gives
			// "x002Epc".
			if( array_flg == false )
			{
				for( int i = loop_first ; i < loop_last ; i ++  )
				{
					int idx = i % g_MAX_TagList_double ;
					// {0:000} pads the position to three digits, so 1 becomes 001. The 300-tag cap
					// keeps positions within three digits.
					string item_cnt = string.Format( "{0:000}" , (i - loop_first + 1) ) ;
					if( g_NowSetting.get_id_flg == 1 )
					{
						g_http_send_sb.Append("\"x" + item_cnt + "id\":\"" + (g_TagList[idx].id+1));
						g_http_send_sb.Append("\",\r\n\"x" + item_cnt + "Epc\":\"" + g_TagList[idx].Epc);
					}
					else
					{
						g_http_send_sb.Append("\"x" + item_cnt + "Epc\":\"" + g_TagList[idx].Epc);
					}
					if( g_NowSetting.get_rssi_flg == 1 )	g_http_send_sb.Append("\",\r\n\"x" + item_cnt + "Rssi\":\"" + g_TagList[idx].Rssi);
					if( g_NowSetting.get_phase_flg == 1 )	g_http_send_sb.Append("\",\r\n\"x" + item_cnt + "Phase\":\"" + g_TagList[idx].Phase);
					if( g_NowSetting.get_antid_flg == 1 )	g_http_send_sb.Append("\",\r\n\"x" + item_cnt + "AntId\":\"" + g_TagList[idx].AntId);
					if( g_NowSetting.get_chanid_flg == 1 )	g_http_send_sb.Append("\",\r\n\"x" + item_cnt + "ChanId\":\"" + g_TagList[idx].ChanId);
					if( g_NowSetting.get_seentime_flg == 1 )
					{
						g_http_send_sb.Append("\",\r\n\"x" + item_cnt + "SeenTime\":\"" + g_TagList[idx].SeenTime);
						// Unixtime(dn) = s65 POSIX時刻(dh) * 10-6 + 0xAFAA80 [ s ]
					}
					// This check uses id: AccessData is left out for the inventory ids 14 and 17.
					if( id != 14 && id != 17 )		// 20191015 txtだけ変な動作をしていたことに対応
						g_http_send_sb.Append("\",\r\n\"x" + item_cnt + "AccessData\":\"" + g_TagList[idx].AccessData);
					g_http_send_sb.Append("\"");
					// The last tag gets no comma, because utc_timestamp_now brings its own leading
					// comma.
					if( i != loop_last - 1 )	g_http_send_sb.Append(COMMA);
				}
			}
			else
			{
				// The "array" key and its opening bracket appear only when at least one tag
				// exists. Otherwise the reply has no array.
				if( loop_first < loop_last )
				{
					g_http_send_sb.Append("\"array\":\r\n");
					g_http_send_sb.Append("[\r\n");
				}

				for( int i = loop_first ; i < loop_last ; i ++  )
				{
					int idx = i % g_MAX_TagList_double ;
					g_http_send_sb.Append("{\r\n");
					// In array mode the keys have no prefix, because each tag is its own object.
					string item_cnt = "" ;
					if( g_NowSetting.get_id_flg == 1 )
					{
						g_http_send_sb.Append("\"" + item_cnt + "id\":\"" + (g_TagList[idx].id+1));
						g_http_send_sb.Append("\",\r\n\"" + item_cnt + "Epc\":\"" + g_TagList[idx].Epc);
					}
					else
					{
						g_http_send_sb.Append("\"" + item_cnt + "Epc\":\"" + g_TagList[idx].Epc);
					}
					if( g_NowSetting.get_rssi_flg == 1 )	g_http_send_sb.Append("\",\r\n\"" + item_cnt + "Rssi\":\"" + g_TagList[idx].Rssi);
					if( g_NowSetting.get_phase_flg == 1 )	g_http_send_sb.Append("\",\r\n\"" + item_cnt + "Phase\":\"" + g_TagList[idx].Phase);
					if( g_NowSetting.get_antid_flg == 1 )	g_http_send_sb.Append("\",\r\n\"" + item_cnt + "AntId\":\"" + g_TagList[idx].AntId);
					if( g_NowSetting.get_chanid_flg == 1 )	g_http_send_sb.Append("\",\r\n\"" + item_cnt + "ChanId\":\"" + g_TagList[idx].ChanId);
					if( g_NowSetting.get_seentime_flg == 1 )
					{
						g_http_send_sb.Append("\",\r\n\"" + item_cnt + "SeenTime\":\"" + g_TagList[idx].SeenTime);
					}
					if( id != 14 && id != 17 )		// 20191015 txtだけ変な動作をしていたことに対応
						g_http_send_sb.Append("\",\r\n\"" + item_cnt + "AccessData\":\"" + g_TagList[idx].AccessData);
					g_http_send_sb.Append("\"");
					g_http_send_sb.Append("\r\n");
					// The last object also closes the array, so that bracket is written only when
					// the loop runs.
					if( i != loop_last-1 )
					{
						g_http_send_sb.Append("},\r\n");
					}
					else
					{
						g_http_send_sb.Append("}\r\n");
						g_http_send_sb.Append("]");
					}
				}
			}
			g_http_send_sb.Append(",\r\n\"utc_timestamp_now\":\"").Append(GetUnixTime().ToString()).Append("\"");
			g_http_send_sb.Append("\r\n}");
			// As with the text list, every listed or skipped tag now counts as reported.
			g_TagList_first = loop_last;
			return g_http_send_sb.ToString();
		}





		// ---------------------------------------------------------------------------
		private string Process_0x5status( int id )
		{
			// Reports the state without using up the list: the status message, elapsed seconds,
			// pending count capped at g_MAX_TagList with an overflow flag, and error statistics.
			string return_str = "";
			int loop_first = g_TagList_first ;
			int loop_last = g_TagList_last ;
			int count = 0 ;
			int overflow = 0 ;
			if( loop_last - loop_first > g_MAX_TagList )
			{
				count = g_MAX_TagList ;
				overflow = 1 ;
			}
			else
			{
				count = loop_last - loop_first ;
			}

			string para = CheckIllegalParam();
			if( para != "" )
			{
				return_str = make_json_data( new string[] { "response" , "9994" , "message" , "unknown_parameter" , "parameter" , para } );
				return return_str;
			}

			// The end time moves forward only while reading, so readtime_sec grows during a run
			// and stays fixed after stop.
			update_reading_endtime() ;

			// count_total is g_TagList_last, which also counts tags already listed or cleared
			// since the last fresh start.
			return_str = make_json_data( new string[] { "response" , "0" , "message" , get_status_msg() , "readtime_sec" , ( CalcTickSpan( g_InvAccess_reading_endtime , g_InvAccess_reading_starttime ) / 1000 ).ToString() , "count" , count.ToString() , "count_total" , g_TagList_last.ToString() , "overflow" , overflow.ToString() , "error_count" , g_InvAccess_error_cnt.ToString() , "last_error_code" , g_InvAccess_last_error_code } );

			return return_str;
		}

		// ---------------------------------------------------------------------------
		private string get_status_msg()
		{
			// While reading, the message is started_<type>. Once stopped, the message comes from
			// g_InvAccess_stop_reason_0n1t2c, where 3 means a trigger. A value not matched by the
			// switch gives an empty message.
			string mesg = ""; 
			if( g_InvAccess_reading_flg )
			{
				switch( g_InvAccess_reading_type )
				{
					case READING_TYPE_INV : mesg = "started_inventory" ; break;
					case READING_TYPE_READ : mesg = "started_access_read" ; break;
					case READING_TYPE_WRITE : mesg = "started_access_write" ; break;
					case READING_TYPE_KILL : mesg = "started_access_kill" ; break;
					case READING_TYPE_LOCK : mesg = "started_access_lock" ; break;
				}
			}
			else
			{
				switch( g_InvAccess_stop_reason_0n1t2c )
				{
					case 0 : mesg = "stopped" ; break;
					case 1 : mesg = "stopped_by_stop_timer" ; break;
					case 2 : mesg = "stopped_by_stop_counter" ; break;
					case 3 : mesg = "stopped_by_trigger" ; break;
				}
			}
			return mesg;
		}

		// ---------------------------------------------------------------------------
		private void update_reading_endtime()
		{
			// g_InvAccess_stop_ack_flg=0 としてから、readerDemoのInv処理ルーチンのTimeoutは、5秒程度あり。
			// 従って、g_InvAccess_reading_endtime をreading処理中で更新すると、時刻取得できず、
			// g_InvAccess_reading_flgに反映されなくなる。（このために、現状はための、50msec*23回待機としているが）
			// g_InvAccess_reading_endtimeは、readingでの特定の処理の時にのみ、更新する（RX_lastbyteタイミング＝通常は常時）
			if( g_InvAccess_reading_flg )		// 測定中なら
			{
				// The stop paths call this before clearing the flag, so the end time marks the
				// moment reading was stopped.
				g_InvAccess_reading_endtime = GetTickCount();
			}
			// Read中のstop-flgセット処理は、その他のパラメータ読みだしが必要なので、big-loop上で実施。
		}

		// ---------------------------------------------------------------------------
		private string Process_0x6stop( int id )
		{
			// Stops any reading in progress. The id (16, 26, 36, 46, 56, or +100 from internal
			// calls) only chooses the message text and need not match the running type.
			string return_str = "";
			string return_str_2 = "";
			if( id > 100 )
			{
				id -= 100;	// Process_0x6stop() stop_1time から呼ばれる場合
			}
			else
			{
				string para = CheckIllegalParam();
				if( para != "" )
				{
					return_str_2 = make_json_data( new string[] { "response" , "9994" , "message" , "unknown_parameter" , "parameter" , para } );
					return return_str_2;
				}
			}

			switch( id )
			{
				case 16 : return_str = "inventory" ; break ;	//READING_TYPE_INV
				case 26 : return_str = "access_read" ; break ;	//READING_TYPE_READ
				case 36 : return_str = "access_write" ; break ;	//READING_TYPE_WRITE
				case 46 : return_str = "access_kill" ; break ;	//READING_TYPE_KILL
				case 56 : return_str = "access_lock" ; break ;	//READING_TYPE_LOCK
			}

			// Clears the flag, then polls every 50 ms, up to MaxSleepCnt() times, for the
			// acknowledgment. Success is reported whether or not it arrives.
			if( g_InvAccess_reading_flg )		// 開始していた場合
			{
				g_InvAccess_stop_ack_flg = 0;
				update_reading_endtime();
				g_InvAccess_reading_flg = false;
				for( int i=0 ; i < MaxSleepCnt() ; i++)
				{
					System.Threading.Thread.Sleep(50);
					if(g_InvAccess_stop_ack_flg == 1)
					{
						break;
					}
				}
				return_str_2 = make_json_data( new string[] { "response" , "0" , "message" , return_str + "_stop_success" } );
			}
			else		// すでに開始していない場合
			{
				return_str_2 = make_json_data( new string[] { "response" , "0" , "message" , return_str + "_stop_success_already_stopped" } );
			}
			return return_str_2;
		}

		// ---------------------------------------------------------------------------
		private string Process_0x7start_1time( int id , bool array_flg )
		{
			// Runs one read of the type in id (17, 27, 37, 47 or 57) after stopping any continuous
			// reading. Without async it returns the resulting tag list.
			string return_str = "";
			string return_str_2 = "";

			string para = CheckIllegalParam();
			if( para != "" )
			{
				return_str_2 = make_json_data( new string[] { "response" , "9994" , "message" , "unknown_parameter" , "parameter" , para } );
				return return_str_2;
			}

			switch( id )
			{
				case 17 : return_str = "inventory" ; break ;	// READING_TYPE_INV
				case 27 : return_str = "access_read" ; break ;	// READING_TYPE_READ
				case 37 : return_str = "access_write" ; break ;	// READING_TYPE_WRITE
				case 47 : return_str = "access_kill" ; break ;	// READING_TYPE_KILL
				case 57 : return_str = "access_lock" ; break ;	// READING_TYPE_LOCK
			}

			// async follows the same rule as continue: "1" or "0" only, otherwise code "0"+id+"1",
			// such as "0171".
			int async_flg = 0;
			if( get_para_value("async").Length > 0 )
			{
				if( get_para_value("async") == "1" )
				{
					async_flg = 1;
				}
				else if( get_para_value("async") == "0" )
				{
				}
				else
				{
					return_str_2 = make_json_data( new string[] { "response" , "0" + id + "1" , "message" , "invalid_parameter_ERROR_in_async" } );
					return return_str_2;
				}
			}

			int start_continue_flg = 0;
			if( get_para_value("continue").Length > 0 )
			{
				if( get_para_value("continue") == "1" )
				{
					start_continue_flg = 1;
				}
				else if( get_para_value("continue") == "0" )
				{
				}
				else
				{
					return_str_2 = make_json_data( new string[] { "response" , "0" + id + "1" , "message" , "invalid_parameter_ERROR_in_continue" } );
					return return_str_2;
				}
			}


			// Continuous reading is stopped with the same wait as in the stop handler before the
			// single read runs.
			if( g_InvAccess_reading_flg )
			{
				g_InvAccess_stop_ack_flg = 0;
				update_reading_endtime();
				g_InvAccess_reading_flg = false;
				for( int i=0 ; i < MaxSleepCnt() ; i++)
				{
					System.Threading.Thread.Sleep(50);
					if(g_InvAccess_stop_ack_flg == 1)
					{
						break;
					}
				}
			}

			bool ret = false ;
			switch( id )
			{
				case 17 : ret = ExecInventoryOnce(	async_flg , start_continue_flg ) ; break;
				case 27 : ret = ExecAccessXOnce(	async_flg , READING_TYPE_READ , start_continue_flg) ; break;
				case 37 : ret = ExecAccessXOnce(	async_flg , READING_TYPE_WRITE , start_continue_flg) ; break;
				case 47 : ret = ExecAccessXOnce(	async_flg , READING_TYPE_KILL , start_continue_flg) ; break;
				case 57 : ret = ExecAccessXOnce(	async_flg , READING_TYPE_LOCK , start_continue_flg) ; break;
			}

			// With async=1 the reply is immediate and the result of the run is not checked.
			if( async_flg == 1 )
			{
				return_str_2 = make_json_data( new string[] { "response" , "0" , "message" , return_str + "_start_1time_success" } );
				return return_str_2;
			}
			else
			{
				if( ret )
				{
					// The 17 to 57 id is passed on, so the list reply carries the start_1time
					// message and leaves out AccessData for inventory.
					return_str_2 = make_json_data_inventoryList( id , array_flg );
				}
				else
				{
					return_str_2 = make_json_data( new string[] { "response" , "0" + id + "1" , "message" , return_str + "_start_1time_ERROR" } );
					return return_str_2;
				}
			}
			return return_str_2;
		}


		// ---------------------------------------------------------------------------
		private string Process_0x8clearlist( int id )
		{
			string return_str = "";
			string return_str_2 = "";

			string para = CheckIllegalParam();
			if( para != "" )
			{
				return_str_2 = make_json_data( new string[] { "response" , "9994" , "message" , "unknown_parameter" , "parameter" , para } );
				return return_str_2;
			}

			switch( id )
			{
				case 18 : return_str = "inventory" ; break ;	//READING_TYPE_INV
				case 28 : return_str = "access_read" ; break ;	//READING_TYPE_READ
				case 38 : return_str = "access_write" ; break ;	//READING_TYPE_WRITE
				case 48 : return_str = "access_kill" ; break ;	//READING_TYPE_KILL
				case 58 : return_str = "access_lock" ; break ;	//READING_TYPE_LOCK
			}

			// Clearing only marks every pending tag as reported. The buffer entries and
			// count_total stay as they were.
			g_TagList_first = g_TagList_last ;
			return_str_2 = make_json_data( new string[] { "response" , "0" , "message" , return_str + "_clearlist_success" } );
			return return_str_2;
		}

		// ---------------------------------------------------------------------------
		private string Process_065getanycommand()
		{
			string return_str = "";
			string para = CheckIllegalParam();
			if( para != "" )
			{
				return_str = make_json_data( new string[] { "response" , "9994" , "message" , "unknown_parameter" , "parameter" , para } );
				return return_str;
			}

			bool parse_ok = false ;
			string get_command = get_para_value("command") ;
			// The command must be exactly four hex byte pairs separated by dashes, such as
			// "0A-1B-2C-3D". Positions 2, 5 and 8 must be '-', and every other character a hex
			// digit.
			if( get_command.Length == 11 )
			{
				parse_ok = true;
				int idx = 0 ;
				foreach( char c in get_command )
				{
					if( idx==2 || idx==5 || idx==8 )
					{
						if( c != '-' ) { parse_ok = false; break; }
					}
					else
					{
						if( ! Uri.IsHexDigit(c) ) { parse_ok = false; break; }
					}
					idx ++ ;
				}
			}

			if( parse_ok )
			{
				// Each pair is written into the send template for GET_ANY_COMMAND, at substring
				// offsets 0, 3, 6 and 9.
				BytesSend[(int)enm.GET_ANY_COMMAND][0] = Convert.ToByte( get_command.Substring( 0 , 2 ) , 16 ) ;
				BytesSend[(int)enm.GET_ANY_COMMAND][1] = Convert.ToByte( get_command.Substring( 3 , 2 ) , 16 ) ;
				BytesSend[(int)enm.GET_ANY_COMMAND][2] = Convert.ToByte( get_command.Substring( 6 , 2 ) , 16 ) ;
				BytesSend[(int)enm.GET_ANY_COMMAND][3] = Convert.ToByte( get_command.Substring( 9 , 2 ) , 16 ) ;
				if( g_LOG_DEBUG )		Log_WriteLine("----------------------------------------------- Process_065getanycommand command=" + get_command , SER_REQ);
				if( BytesSendRecv(enm.GET_ANY_COMMAND) )
				{
					// BitConverter.ToString renders the received bytes as dash-separated uppercase
					// hex, such as "01-AB".
					string ret_str = BitConverter.ToString( BytesRecv ) ;
					if( g_LOG_DEBUG )		Log_WriteLine("----------------------------------------------- Process_065getanycommand response=" + ret_str , SER_RES);
					return_str = make_json_data( new string[] { "response" , "0" , "message" , "getanycommand_success" , "getvalue" , ret_str } );
				}
				else
				{
					Log_WriteLine("★★★ ERROR: Process_065getanycommand() timeout");
					// Code 0651 is returned both for a timeout and for a badly formed command.
					// Only the message tells them apart.
					return_str = make_json_data( new string[] { "response" , "0651" , "message" , "getanycommand_ERROR_timeout" } );
				}
			}
			else
			{
				return_str = make_json_data( new string[] { "response" , "0651" , "message" , "getanycommand_ERROR_in_command" } );
			}
			return return_str;
		}

		// ---------------------------------------------------------------------------
		private string Process_066setanycommand()
		{
			string return_str = "";
			string para = CheckIllegalParam();
			if( para != "" )
			{
				return_str = make_json_data( new string[] { "response" , "9994" , "message" , "unknown_parameter" , "parameter" , para } );
				return return_str;
			}

			bool parse_ok = false ;
			string get_command = get_para_value("command") ;
			// The set form takes eight byte pairs in 23 characters, with dashes at positions 2, 5,
			// 8, 11, 14, 17 and 20.
			if( get_command.Length == 23 )
			{
				parse_ok = true;
				int idx = 0 ;
				foreach( char c in get_command )
				{
					if( idx==2 || idx==5 || idx==8 || idx==11 || idx==14 || idx==17 || idx==20 )
					{
						if( c != '-' ) { parse_ok = false; break; }
					}
					else
					{
						if( ! Uri.IsHexDigit(c) ) { parse_ok = false; break; }
					}
					idx ++ ;
				}
			}

			if( parse_ok )
			{
				// The pair at offset 3*n becomes byte n of the send template for SET_ANY_COMMAND.
				BytesSend[(int)enm.SET_ANY_COMMAND][0] = Convert.ToByte( get_command.Substring( 0 , 2 ) , 16 ) ;
				BytesSend[(int)enm.SET_ANY_COMMAND][1] = Convert.ToByte( get_command.Substring( 3 , 2 ) , 16 ) ;
				BytesSend[(int)enm.SET_ANY_COMMAND][2] = Convert.ToByte( get_command.Substring( 6 , 2 ) , 16 ) ;
				BytesSend[(int)enm.SET_ANY_COMMAND][3] = Convert.ToByte( get_command.Substring( 9 , 2 ) , 16 ) ;
				BytesSend[(int)enm.SET_ANY_COMMAND][4] = Convert.ToByte( get_command.Substring( 12 , 2 ) , 16 ) ;
				BytesSend[(int)enm.SET_ANY_COMMAND][5] = Convert.ToByte( get_command.Substring( 15 , 2 ) , 16 ) ;
				BytesSend[(int)enm.SET_ANY_COMMAND][6] = Convert.ToByte( get_command.Substring( 18 , 2 ) , 16 ) ;
				BytesSend[(int)enm.SET_ANY_COMMAND][7] = Convert.ToByte( get_command.Substring( 21 , 2 ) , 16 ) ;
				if( BytesSendRecv(enm.SET_ANY_COMMAND) )
				{
					// The command is logged only after the module answers, so failed sends go to
					// the error log line instead.
					if( g_LOG_DEBUG )		Log_WriteLine("----------------------------------------------- Process_066setanycommand command=" + get_command , SER_REQ);
					return_str = make_json_data( new string[] { "response" , "0" , "message" , "setanycommand_success" } );
				}
				else
				{
					Log_WriteLine("★★★ ERROR: Process_066setanycommand() timeout");
					return_str = make_json_data( new string[] { "response" , "0661" , "message" , "setanycommand_ERROR_timeout" } );
				}
			}
			else
			{
				return_str = make_json_data( new string[] { "response" , "0661" , "message" , "setanycommand_ERROR_in_command" } );
			}
			return return_str;
		}

		// ---------------------------------------------------------------------------
		public string Process_061getgpi()
		{

			string return_str ;
			string para = CheckIllegalParam();
			if( para != "" )
			{
				return_str = make_json_data( new string[] { "response" , "9994" , "message" , "unknown_parameter" , "parameter" , para } );
				return return_str;
			}

			// Waits up to 10 × 100 ms for g_gpi_hystr[1] to change from -1. After that it reports
			// whatever value is there, which may still be -1.
			for( int i=0 ; i<10 ; i++)
			{
				if( g_gpi_hystr[1] == -1 )
				{
					System.Threading.Thread.Sleep(100);
				}
				else
				{
					break;
				}
			}
			// When g_max_port_num is 6, only gpi1 is reported. Any other port count adds gpi2.
			if( g_max_port_num == 6 )
			{
				return_str = make_json_data( new string[] { "response" , "0" , "message" , "getgpi_success" , "gpi1" , g_gpi_hystr[1].ToString() } );
			}
			else
			{
				return_str = make_json_data( new string[] { "response" , "0" , "message" , "getgpi_success" , "gpi1" , g_gpi_hystr[1].ToString() , "gpi2" , g_gpi_hystr[2].ToString() } );
			}
			return return_str ;
		}
//----------------------------------------------------------------
	}
}
