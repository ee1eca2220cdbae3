/*
 * Parses the RFID reader's serial replies and runs the reading worker loop. BytesSendRecv_SETW
 * reads a reply into the shared buf and checks its 4-byte header against the BytesSend templates.
 * For an inventory command it hands over to BytesSendRecv_SETW_INV, which walks buf packet by
 * packet, using g_buf_stt as the cursor and g_buf_end as the fill level, and dispatches each
 * packet to the inventory, access or end handler. The inventory handler leaves RSSI, phase,
 * antenna, channel, EPC and CRC result in fields that the access handler reads afterwards.
 * ExecInventoryThread is a polling loop that applies GPI and periodic triggers, picks an antenna
 * or bank, and calls ExecInventoryThread_sub within a dwell-time budget. It stops reading on
 * counter, timer or one-shot conditions.
 */
using System;
using System.Threading;

namespace MineZa
{
    public partial class RsClass
    {
        /// <summary>
        /// Reads a command reply into buf from offset 0 and checks it. The first 4 bytes must equal
        /// the RECV_CMD_BEGIN template. The required length then depends on g_BytesSend_num: 16
        /// bytes plus a packet walk for inventory, 44 for GPIO input, 48 for OEM read and 32
        /// otherwise. Returns true on success; each failure is logged and returns false without
        /// throwing.
        /// </summary>
        private bool BytesSendRecv_SETW()
        {
            // Both buffer indices are reset, so every offset below counts from the start of this
            // reply. Each length check re-reads g_buf_end after BytesRecv_Th_Read to see how many
            // bytes have arrived.
            g_buf_stt = 0;
            g_buf_end = 0;
            // Eight bytes cover the 4-byte header compared next, before the rest of the reply is
            // requested.
            int recv = BytesRecv_Th_Read(8); //RS232C
            if (BytesSend[(int)enm.RECV_CMD_BEGIN][0] == buf[0] && BytesSend[(int)enm.RECV_CMD_BEGIN][1] == buf[1] && BytesSend[(int)enm.RECV_CMD_BEGIN][2] == buf[2] && BytesSend[(int)enm.RECV_CMD_BEGIN][3] == buf[3])
            {
                if (g_BytesSend_num == (int)enm.SETW_INVENTORY_EXEC)
                {
                    // Only the shortfall is requested. The check below uses "<", so any extra
                    // bytes already received stay in buf for the packet walk.
                    if (g_buf_end < 16) recv = BytesRecv_Th_Read(16 - g_buf_end); //RS232C
                    if (g_buf_end < 16)
                    {
                        Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW() Reads=" + g_buf_end + " wants=16");
                        goto RETURN_FALSE;
                    }
                    else
                    {
                        // The bytes after offset 16 are a stream of packets, and the walk's result
                        // decides the whole call.
                        if (BytesSendRecv_SETW_INV()) 
                            goto RETURN_TRUE;
                        else 
                            goto RETURN_FALSE;
                    }
                }
                else if (g_BytesSend_num == (int)enm.SETW_GPIO_IN_EXEC)
                {
                    if (g_buf_end < 44) recv = BytesRecv_Th_Read(44 - g_buf_end); //RS232C
                    // Unlike the inventory case, this needs exactly 44 bytes, so a reply with
                    // extra bytes also fails.
                    if (g_buf_end != 44)
                    {
                        Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW() Reads=" + g_buf_end + " wants=44");
                        goto RETURN_FALSE;
                    }
                    else
                    {
                        // Bytes 18 and 19 must match a fixed pair before byte 24 is stored.
                        // Otherwise g_SETW_GPIO_IN_EXEC_result keeps its previous value.
                        if (buf[18] == 0x06 && buf[19] == 0x30)
                        {
                            g_SETW_GPIO_IN_EXEC_result = buf[24];
                            goto RETURN_TRUE;
                        }
                        else
                        {
                            Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW() GPIO_IN_EXEC");
                            goto RETURN_FALSE;
                        }
                    }
                }
                else if (g_BytesSend_num == (int)enm.SETW_OEM_READ)
                {
                    if (g_buf_end < 48) recv = BytesRecv_Th_Read(48 - g_buf_end); //RS232C
                    if (g_buf_end != 48)
                    {
                        Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW() Reads=" + g_buf_end + " wants=48");
                        goto RETURN_FALSE;
                    }
                    else
                    {
                        if (buf[18] == 0x07 && buf[19] == 0x30)
                        {
                            // Three little-endian bytes form the result. Example: buf[28]=0x10,
                            // buf[29]=0x02, buf[30]=0x00 gives 16 + 2*256 = 528.
                            g_SETW_OEM_READ_result = buf[28] + buf[29] * 256 + buf[30] * 256 * 256;
                            if (g_LOG_INFO) Log_WriteLine("BytesSendRecv_SETW() SETW_OEM_READ=" + g_SETW_OEM_READ_result);
                            goto RETURN_TRUE;
                        }
                        else
                        {
                            // The logged value is the previous result, because the field is not
                            // updated on this path.
                            Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW() SETW_OEM_READ=" + g_SETW_OEM_READ_result);
                            goto RETURN_FALSE;
                        }
                    }
                }
                else
                {
                    // Every other command only needs a 32-byte reply; its contents are not
                    // inspected.
                    if (g_buf_end < 32) recv = BytesRecv_Th_Read(32 - g_buf_end); //RS232C
                    if (g_buf_end != 32)
                    {
                        Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW() Reads=" + g_buf_end + " wants=32");
                        goto RETURN_FALSE;
                    }
                    else
                    {
                        goto RETURN_TRUE;
                    }
                }
            }
            else
            {
                // On a header mismatch the four received bytes are logged as decimal numbers.
                Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW() Reads=" + g_buf_end + " buf[0-3]=" + buf[0] + "," + buf[1] + "," + buf[2] + "," + buf[3]);
                goto RETURN_FALSE;
            }
            RETURN_TRUE:
            if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv_SETW() success.");
            return true;
            RETURN_FALSE:
            return false;
        }

        /// <summary>
        /// Walks the packets after the 16-byte reply header. It stops at the first packet that is
        /// neither an inventory nor an access response, which is handled as the end packet. Each
        /// handler moves g_buf_stt past the packet it consumed, so the loop always looks at the
        /// next header. g_pa_transmit_flg is held true for the whole walk and cleared on both
        /// exits.
        /// </summary>
        private bool BytesSendRecv_SETW_INV()
        {
            g_buf_stt = 16;
            g_pa_transmit_flg = true;
            while (true)
            {
                // A 16-byte packet header is needed at the cursor before the packet's type and
                // length can be read; only the missing part is requested.
                if (g_buf_end - g_buf_stt < 16) BytesRecv_Th_Read(16 - (g_buf_end - g_buf_stt)); //RS232C
                if (g_buf_end - g_buf_stt < 16)
                {
                    Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV() g_buf_end must be 32 at least: " + g_buf_end);
                    goto RETURN_FALSE;
                }
                else if (BytesSend[(int)enm.RECV_INVENTORY_RESPONSE][0] == buf[g_buf_stt + 0] && BytesSend[(int)enm.RECV_INVENTORY_RESPONSE][2] == buf[g_buf_stt + 2] && BytesSend[(int)enm.RECV_INVENTORY_RESPONSE][3] == buf[g_buf_stt + 3])
                {
                    // Header bytes 0, 2 and 3 are matched against the template, and byte 1 is
                    // skipped because the handlers read it as the packet's flags. A false return
                    // from a handler means a short read and aborts the walk.
                    if (BytesSendRecv_SETW_INV_process_inventory())
                    {
                    }
                    else
                    {
                        goto RETURN_FALSE;
                    }
                }
                else if (BytesSend[(int)enm.RECV_ACCESS_RESPONSE][0] == buf[g_buf_stt + 0] && BytesSend[(int)enm.RECV_ACCESS_RESPONSE][2] == buf[g_buf_stt + 2] && BytesSend[(int)enm.RECV_ACCESS_RESPONSE][3] == buf[g_buf_stt + 3])
                {
                    if (BytesSendRecv_SETW_INV_process_access())
                    {
                    }
                    else
                    {
                        goto RETURN_FALSE;
                    }
                }
                else
                {
                    // Any unrecognised header goes to the end handler, which returns false if it
                    // is not an end packet either, so the walk ends in every case.
                    if (BytesSendRecv_SETW_INV_process_end()) 
                        goto RETURN_TRUE;
                    else 
                        goto RETURN_FALSE;
                }
            }
            RETURN_TRUE:
            g_pa_transmit_flg = false;
            return true;
            RETURN_FALSE:
            g_pa_transmit_flg = false;
            return false;
        }

        /// <summary>
        /// Parses one inventory packet at g_buf_stt and leaves its results in fields that a
        /// following access packet reads. Only a short read returns false. A flagged CRC error, a
        /// word-count mismatch, a mode-3 format mismatch or a buffer overrun skips the packet but
        /// still returns true, so the walk continues.
        /// </summary>
        private bool BytesSendRecv_SETW_INV_process_inventory()
        {
            if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv_SETW_INV_process_inventory()...");
            byte flags = buf[g_buf_stt + 1];
            // Bytes 4-5 hold the packet length, little-endian, counted in 4-byte units.
            Int16 inventoryPktLen = (Int16)((buf[g_buf_stt + 4 + 1] << 8) + buf[g_buf_stt + 4 + 0]);
            // EPC length in 16-bit words: the body after the first three units, minus the byte
            // count in the top two flag bits, minus four bytes. Example: length 7 and flags 0x00
            // give ((7-3)*4 - 0 - 4)/2 = 6 words.
            EpcWordLen = (Int16)((((inventoryPktLen - 3) * 4 - (flags >> 6) - 4) / 2));
            // The whole packet is an 8-byte prefix plus length*4 bytes, so length 7 gives 36
            // bytes. g_buf_stt advances by this amount at the end.
            int want_len = 8 + inventoryPktLen * 4;
            if (g_buf_end - g_buf_stt < want_len) BytesRecv_Th_Read(want_len - (g_buf_end - g_buf_stt)); //RS232C
            if (g_buf_end - g_buf_stt < want_len)
            {
                Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV_process_inventory() (g_buf_end-g_buf_stt) must be want_len at least: " + (g_buf_end - g_buf_stt) + " " + want_len);
                goto RETURN_FALSE;
            }
            // An odd flags byte (bit 0 set) is logged as a CRC error. clearlist_onError is called
            // and the packet is skipped.
            if (flags % 2 == 1)
            {
                Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV_process_inventory() [1] invalid_CRC occured. packetFlags=" + flags + "(clearlist)");
                clearlist_onError();
                goto CONTINUE_AS_IS;
            }
            // The top five bits of byte 20 give a second EPC word count, e.g. 0x30 gives 6. If the
            // two counts differ, the list is cleared and the packet is skipped.
            Int16 EpcWordLenCompare = (Int16)(buf[g_buf_stt + 20] >> 3);
            if (EpcWordLen != EpcWordLenCompare)
            {
                Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV_process_inventory() [1] EpcWordLen=" + EpcWordLen + " EpcWordLenCompare=" + EpcWordLenCompare + "(clearlist)");
                clearlist_onError();
                goto CONTINUE_AS_IS;
            }
            // In mode index 3, byte 20 must be a multiple of 4 and byte 21 must be zero; otherwise
            // the packet is skipped without calling clearlist_onError.
            if (g_NowSetting.modeindex == 3)
            {
                byte Epc3rdByte = buf[g_buf_stt + 20];
                if (Epc3rdByte % 4 != 0)
                {
                    Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV_process_inventory() [1] Epc3rdByte=" + Epc3rdByte + "(clearlist)");
                    goto CONTINUE_AS_IS;
                }
                byte Epc4thByte = buf[g_buf_stt + 21];
                if (Epc4thByte != 0)
                {
                    Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV_process_inventory() [1] Epc4thByte=" + Epc4thByte + "(clearlist)");
                    goto CONTINUE_AS_IS;
                }
            }

            // When CalcRssi returns zero for bytes 16-17, an estimate from byte 12 is used
            // instead.
            Rssi = CalcRssi(buf[g_buf_stt + 16 + 0], buf[g_buf_stt + 16 + 1]);
            if (Rssi == 0)
            {
                Rssi = estimate_rssi(buf[g_buf_stt + 12]);
            }
            Phase = buf[g_buf_stt + 16 + 2];
            // Byte 19 splits into the antenna (top two bits) and the channel (low six bits), both
            // made 1-based. Example: 0x85 gives AntId 3 and ChanId 6.
            AntId = Convert.ToUInt16(buf[g_buf_stt + 16 + 3] >> 6) + 1;
            ChanId = Convert.ToUInt16(buf[g_buf_stt + 16 + 3] % 64) + 1;
            // EpcStr stays "ERR" if the packet is skipped for an overrun below.
            EpcStr = "ERR";
            // This is the index of the last EPC byte minus g_buf_end. The two CRC bytes follow
            // that byte, so the value must be at most -3 for them to lie inside the received data.
            // Example: g_buf_stt 16, 6 words and g_buf_end 52 give 49 - 52 = -3, which passes.
            int buffer_overrun_bytes = g_buf_stt + 16 + 6 + (EpcWordLen - 1) * 2 + 1 - g_buf_end;
            if (buffer_overrun_bytes > -3)
            {
                Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV_process_inventory() [1] Buffer overrun. buffer_overrun_bytes=" + buffer_overrun_bytes);
                goto CONTINUE_AS_IS;
            }
            // sb is a shared StringBuilder, so it is cleared before reuse.
            sb.Clear();
            // Each EPC word is written as 4 hex digits, and the words are joined by hyphens, e.g.
            // "3000-1A2B-…".
            for (int i = 0; i < EpcWordLen; i++)
            {
                if (i > 0)
                {
                    sb.AppendFormat("-{0:X2}{1:X2}", buf[g_buf_stt + 16 + 6 + i * 2], buf[g_buf_stt + 16 + 6 + i * 2 + 1]);
                }
                else
                {
                    sb.AppendFormat("{0:X2}{1:X2}", buf[g_buf_stt + 16 + 6 + i * 2], buf[g_buf_stt + 16 + 6 + i * 2 + 1]);
                }
            }
            EpcStr = sb.ToString();

            // The CRC covers the 2-byte word at offsets 20-21 followed by the EPC. The expected
            // CRC is the two bytes right after the EPC.
            string CrcDataStr = string.Format("{0:X2}{1:X2}-", buf[g_buf_stt + 16 + 4], buf[g_buf_stt + 16 + 5]) + EpcStr;
            string CrcStr = string.Format("{0:X2}{1:X2}", buf[g_buf_stt + 16 + 6 + EpcWordLen * 2], buf[g_buf_stt + 16 + 6 + EpcWordLen * 2 + 1]);
            EpcStr_check_result = check_crc16(CrcDataStr, CrcStr);

            // Cleared so the access handler can tell whether AddTagList accepted this tag. It
            // treats g_AddTag still being false after AddTagList as the tag having been filtered
            // out.
            g_AddTag = false;
            // Only plain inventory adds the tag here. In read, write, kill or lock mode the add
            // happens in the access handler, and a failed CRC means the tag is not added at all.
            if (g_InvAccess_reading_type == READING_TYPE_INV && EpcStr_check_result)
                AddTagList(Rssi, Phase, AntId, ChanId, EpcWordLen, EpcStr);

            // Parsed and skipped packets alike move the cursor by the full packet length.
            CONTINUE_AS_IS:
            g_buf_stt = g_buf_stt + want_len;
            if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv_SETW_INV_process_inventory() end");
            return true;
            RETURN_FALSE:
            return false;
        }

        /// <summary>
        /// Removes the hyphens, hex-decodes the data, hashes it with crc, and compares the last two
        /// of the eight result bytes, as upper-case hex, with CrcStr. A result of any other length
        /// is logged and counts as a mismatch.
        /// </summary>
        private bool check_crc16(string EpcStr, string CrcStr)
        {
            EpcStr = EpcStr.Replace("-", "");
            byte[] result = crc.ComputeHash(FromHexString(EpcStr));
            if (result.Length != 8)
            {
                Log_WriteLine("★★★ ERROR: check_crc16() result.Length=" + result.Length);
                return false;
            }
            string result_str = String.Format("{0:X2}{1:X2}", result[6], result[7]);
            if (CrcStr == result_str)
                return true;
            Log_WriteLine("★★★ ERROR: check_crc16() in=" + EpcStr + " result=" + BitConverter.ToString(result) + " crc=" + CrcStr);
            return false;
        }

        /// <summary>
        /// Returns the last length characters of target, or "" when target is shorter, e.g.
        /// ("ABCDEF", 2) gives "EF".
        /// </summary>
        private string SubstringRight(string target, int length)
        {
            if (target.Length - length >= 0)
            {
                return target.Substring(target.Length - length, length);
            }

            return "";
        }

        /// <summary>
        /// Converts pairs of hex digits to bytes, e.g. "30A1" gives {0x30, 0xA1}. The integer
        /// division drops an odd trailing character, and a non-hex pair makes Convert.ToByte throw
        /// a FormatException.
        /// </summary>
        private byte[] FromHexString(string str)
        {
            int BLEC = str.Length / 2;
            byte[] dt = new byte[BLEC];

            int BC = 0;
            for (int k = 0; k < BLEC; k++)
            {
                dt[k] = Convert.ToByte(str.Substring(BC, 2), 16);
                BC += 2;
            }
            return dt;
        }

        /// <summary>
        /// Handles one access-result packet that follows an inventory packet. If either of the low
        /// two flag bits is set, it builds g_InvAccess_last_error_code and records an error on the
        /// tag entry; otherwise it reads the data bytes and stores a success string. Both paths
        /// first make sure the tag from the preceding inventory packet is in the list, and drop the
        /// result if it was filtered. Only a short read on the success path returns false.
        /// </summary>
        private bool BytesSendRecv_SETW_INV_process_access()
        {
            if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv_SETW_INV_process_access()...");
            byte flags = buf[g_buf_stt + 1];
            byte AccessPacket_Flags = buf[g_buf_stt + 1];
            Int16 AccessPacket_Length = (Int16)((buf[g_buf_stt + 4 + 1] << 8) + buf[g_buf_stt + 4 + 0]);
            string AccessPacket_FlagsStr = String.Format("AccessPacket Flag = 0x{0:X2}", flags);
            if (0 != (flags & 0x03))
            {
                // If any of flag bits 1-3 is also set, the code comes from byte 13 with prefix
                // "01"; e.g. 0x04 gives "0104" followed by its description text. A code with no
                // listed case keeps only the four hex digits.
                if (0 != (flags & 0x0E))
                {
                    g_InvAccess_error_cnt++;
                    g_InvAccess_last_error_code = string.Format("01{0:X2}", buf[g_buf_stt + 13]);
                    if (buf[g_buf_stt + 13] == 0x00) g_InvAccess_last_error_code += "_General_error_catch-all_for_errors_not_covered_by_codes";
                    else if (buf[g_buf_stt + 13] == 0x03) g_InvAccess_last_error_code += "_Specified_memory_location_does_not_exist_of_the_PC_value_is_not_supported_by_the_tag";
                    else if (buf[g_buf_stt + 13] == 0x04) g_InvAccess_last_error_code += "_Specified_memory_location_is_locked_and_or_permalocked_and_is_not_writeable";
                    else if (buf[g_buf_stt + 13] == 0x0B) g_InvAccess_last_error_code += "_Tag_has_insufficient_power_to_perform_the_memory_write";
                    else if (buf[g_buf_stt + 13] == 0x0F) g_InvAccess_last_error_code += "_Tag_does_not_support_error-specific_codes";
                    AccessPacket_FlagsStr = AccessPacket_FlagsStr + ", Error = " + g_InvAccess_last_error_code;
                }
                else
                {
                    g_InvAccess_error_cnt++;
                    // Otherwise the code comes from byte 14 with prefix "00", e.g. 0x03 gives
                    // "0003_No_tag_reply".
                    g_InvAccess_last_error_code = string.Format("00{0:X2}", buf[g_buf_stt + 14]);
                    if (buf[g_buf_stt + 14] == 0x01) g_InvAccess_last_error_code += "_Handle_mismatch";
                    else if (buf[g_buf_stt + 14] == 0x02) g_InvAccess_last_error_code += "_CRC_error_on_tag_response";
                    else if (buf[g_buf_stt + 14] == 0x03) g_InvAccess_last_error_code += "_No_tag_reply";
                    else if (buf[g_buf_stt + 14] == 0x04) g_InvAccess_last_error_code += "_Invalid_password";
                    else if (buf[g_buf_stt + 14] == 0x05) g_InvAccess_last_error_code += "_Zero_kill_password";
                    else if (buf[g_buf_stt + 14] == 0x06) g_InvAccess_last_error_code += "_Tag_lost";
                    else if (buf[g_buf_stt + 14] == 0x07) g_InvAccess_last_error_code += "_Command_format_error";
                    else if (buf[g_buf_stt + 14] == 0x08) g_InvAccess_last_error_code += "_Read_count_invalid";
                    else if (buf[g_buf_stt + 14] == 0x09) g_InvAccess_last_error_code += "_Out_of_retries";
                    AccessPacket_FlagsStr = AccessPacket_FlagsStr + ", Error = " + g_InvAccess_last_error_code;
                }
                if (g_LOG_INFO) Log_WriteLine("BytesSendRecv_SETW_INV_process_access() WARNING: Received Packet has some error. " + AccessPacket_FlagsStr);
                // If the inventory packet did not add the tag (non-INV modes) and its CRC passed,
                // the tag is added now. If g_AddTag is still false afterwards, the tag was
                // filtered and this result is dropped.
                if (!g_AddTag && EpcStr_check_result)
                    AddTagList(Rssi, Phase, AntId, ChanId, EpcWordLen, EpcStr);
                if (!g_AddTag)
                {
                    if (g_LOG_INFO) Log_WriteLine("BytesSendRecv_SETW_INV_process_access() AddTag filtered out.");
                    goto CONTINUE_AS_IS;
                }
                // The result goes to g_TagList[g_TagList_access]. If the entry already holds a
                // success string for this operation, it is kept and the later error is only logged
                // at debug level.
                switch (g_InvAccess_reading_type)
                {
                    case READING_TYPE_INV:
                        break;
                    case READING_TYPE_READ: //ReadSuccess
                        if (g_TagList[g_TagList_access].AccessData.StartsWith("READ_SUCCESS"))
                        {
                            if (g_LOG_DEBUG) Log_WriteLine("                    READ_ERROR_AFTER_SUCCESS_" + g_InvAccess_last_error_code);
                        }
                        else
                            g_TagList[g_TagList_access].AccessData = "READ_ERROR_" + g_InvAccess_last_error_code;
                        break;
                    case READING_TYPE_WRITE: //WriteSuccess
                        if (g_TagList[g_TagList_access].AccessData.StartsWith("WRITE_SUCCESS"))
                        {
                            if (g_LOG_DEBUG) Log_WriteLine("                    WRITE_ERROR_AFTER_SUCCESS_" + g_InvAccess_last_error_code);
                        }
                        else
                            g_TagList[g_TagList_access].AccessData = "WRITE_ERROR_" + g_InvAccess_last_error_code;
                        break;
                    case READING_TYPE_KILL: //KillSuccess
                        if (g_TagList[g_TagList_access].AccessData.StartsWith("KILL_SUCCESS"))
                        {
                            if (g_LOG_DEBUG) Log_WriteLine("                    KILL_ERROR_AFTER_SUCCESS_" + g_InvAccess_last_error_code);
                        }
                        else
                            g_TagList[g_TagList_access].AccessData = "KILL_ERROR_" + g_InvAccess_last_error_code;
                        break;
                    case READING_TYPE_LOCK: //LockSuccess
                        if (g_TagList[g_TagList_access].AccessData.StartsWith("LOCK_SUCCESS"))
                        {
                            if (g_LOG_DEBUG) Log_WriteLine("                    LOCK_ERROR_AFTER_SUCCESS_" + g_InvAccess_last_error_code);
                        }
                        else
                            g_TagList[g_TagList_access].AccessData = "LOCK_ERROR_" + g_InvAccess_last_error_code;
                        break;
                }
            }
            else
            {
                // The success path needs the whole packet, 8 + length*4 bytes from the cursor,
                // before it reads the data.
                if (g_buf_end - g_buf_stt < 8 + (AccessPacket_Length) * 4)
                    BytesRecv_Th_Read(8 + (AccessPacket_Length) * 4 - (g_buf_end - g_buf_stt)); //RS232C
                if (g_buf_end - g_buf_stt < 8 + (AccessPacket_Length) * 4)
                {
                    Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV_process_access() (g_buf_end-g_buf_stt) must be (8+packetLength*4) at least: " + (g_buf_end - g_buf_stt) + " " + (8 + (AccessPacket_Length) * 4));
                    goto RETURN_FALSE;
                }
                string AccessPacket2_Data = "";
                sb.Clear();
                // The data byte count is the body after the first three units minus the byte count
                // in the top two flag bits. Length 5 with flags 0x00 gives 8 bytes, read from
                // offset 20 as 16 hex digits.
                Int16 AccessPacket2_Length = (Int16)((AccessPacket_Length - 3) * 4 - (AccessPacket_Flags >> 6));
                for (int i = 0; i < AccessPacket2_Length; i++)
                {
                    sb.AppendFormat("{0:X2}", buf[g_buf_stt + 16 + 4 + i]);
                }
                AccessPacket2_Data = sb.ToString();
                if (!g_AddTag && EpcStr_check_result)
                    AddTagList(Rssi, Phase, AntId, ChanId, EpcWordLen, EpcStr);
                if (!g_AddTag)
                {
                    if (g_LOG_INFO) Log_WriteLine("BytesSendRecv_SETW_INV_process_access() AddTag filtered out.");
                    goto CONTINUE_AS_IS;
                }

                // A success overwrites any earlier error text on the entry. Only READ stores the
                // data itself.
                switch (g_InvAccess_reading_type)
                {
                    case READING_TYPE_INV:
                        break;
                    case READING_TYPE_READ: //ReadSuccess
                        if (g_LOG_INFO) Log_WriteLine("                    (ReadSuccess Data=" + AccessPacket2_Data + ")");
                        g_TagList[g_TagList_access].AccessData = "READ_SUCCESS_" + AccessPacket2_Data;
                        break;
                    case READING_TYPE_WRITE: //WriteSuccess
                        if (g_LOG_INFO) Log_WriteLine("                    (WriteSuccess)");
                        g_TagList[g_TagList_access].AccessData = "WRITE_SUCCESS";
                        break;
                    case READING_TYPE_KILL: //KillSuccess
                        if (g_LOG_INFO) Log_WriteLine("                    (KillSuccess)");
                        g_TagList[g_TagList_access].AccessData = "KILL_SUCCESS";
                        break;
                    case READING_TYPE_LOCK: //LockSuccess
                        if (g_LOG_INFO) Log_WriteLine("                    (LockSuccess)");
                        g_TagList[g_TagList_access].AccessData = "LOCK_SUCCESS";
                        break;
                }
            }

            // Both paths, filtered results included, move the cursor past the full packet.
            CONTINUE_AS_IS:
            g_buf_stt = g_buf_stt + 8 + (AccessPacket_Length) * 4;
            if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv_SETW_INV_process_access() end");
            return true;
            RETURN_FALSE:
            return false;
        }

        /// <summary>
        /// Treats the packet at the cursor as the end of the response. An exact 4-byte match with
        /// RECV_CMD_END is a normal end. A match on bytes 0, 2 and 3 only is an end whose byte 1 is
        /// logged as a MAC access error code, except in mode index 3. Both cases call
        /// check_MACERROR and return true; anything else clears the tag list and returns false.
        /// </summary>
        private bool BytesSendRecv_SETW_INV_process_end()
        {
            if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv_SETW_INV_process_end()...");
            if (BytesSend[(int)enm.RECV_CMD_END][0] == buf[g_buf_stt + 0] && BytesSend[(int)enm.RECV_CMD_END][1] == buf[g_buf_stt + 1] && BytesSend[(int)enm.RECV_CMD_END][2] == buf[g_buf_stt + 2] && BytesSend[(int)enm.RECV_CMD_END][3] == buf[g_buf_stt + 3])
            {
                if (g_LOG_DEBUG) Log_WriteLine("BytesSendRecv_SETW_INV_process_end() success.");
                check_MACERROR();
            }
            else if (BytesSend[(int)enm.RECV_CMD_END][0] == buf[g_buf_stt + 0] && BytesSend[(int)enm.RECV_CMD_END][2] == buf[g_buf_stt + 2] && BytesSend[(int)enm.RECV_CMD_END][3] == buf[g_buf_stt + 3])
            {
                if (g_NowSetting.modeindex != 3)
                    Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV_process_end() with Mac_Access_Error_Code:" + buf[g_buf_stt + 1]);
                check_MACERROR();
            }
            else
            {
                Log_WriteLine("★★★ ERROR: BytesSendRecv_SETW_INV_process_end() Unknown message(2)."+string.Format("{0:X2}{1:X2}{2:X2}{3:X2}",buf[g_buf_stt + 0], buf[g_buf_stt + 1], buf[g_buf_stt + 2], buf[g_buf_stt + 3]) + "(clearlist)");
                clearlist_onError();
                // Logs the first four of the last 16 received bytes. g_buf_end is at least 32
                // here, because the walk starts at 16 and reads a 16-byte header before calling
                // this handler.
                Log_WriteLine("★★★ ERROR: buf[g_buf_end-16] buf[g_buf_end-15] buf[g_buf_end-14] buf[g_buf_end-13]=" + string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", buf[g_buf_end - 16], buf[g_buf_end - 15], buf[g_buf_end - 14], buf[g_buf_end - 13]));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns trigger settings into start and stop actions on each polling pass. Triggers 91 and
        /// 92 start reading whenever it is not running. Otherwise trigger = i*10 + k ties GPI i
        /// (1-6) to a mode k. Modes 0 and 2 start when g_gpi_hystr[i] changes from 1 to 0, and
        /// modes 1 and 3 start when it changes from 0 to 1. Modes 0 and 1 also record a stop time
        /// on the opposite change.
        /// </summary>
        private void exec_trigger_action()
        {
            if (g_NowSetting.trigger == 91 || g_NowSetting.trigger == 92)
            {
                if (!g_InvAccess_reading_flg)
                {
                    // trigger_action 0, 1 and 2 each pick the argument passed to Process_0x3start;
                    // any other value starts nothing.
                    switch (g_NowSetting.trigger_action)
                    {
                        case 0:
                            Process_0x3start(113);
                            break;
                        case 1:
                            Process_0x3start(123);
                            break;
                        case 2:
                            Process_0x3start(133);
                            break;
                    }
                }
            }
            else if (g_NowSetting.trigger > 0)
            {
                for (int i = 1; i <= 6; i++)
                {
                    // Example: trigger 32 watches GPI 3, starts on a change from 1 to 0, and has
                    // no stop condition.
                    if (g_NowSetting.trigger == i * 10 + 0 || g_NowSetting.trigger == i * 10 + 2) //RisingEdge
                    {
                        if (g_gpi_hystr[i] == 0 && g_gpi_hystr_BAK[i] == 1)
                        {
                            if (g_LOG_INFO) Log_WriteLine("exec_trigger_action() start g_gpi_hystr[i]=" + g_gpi_hystr[i] + " BAK=" + g_gpi_hystr_BAK[i]);
                            switch (g_NowSetting.trigger_action)
                            {
                                case 0:
                                    Process_0x3start(113);
                                    break;
                                case 1:
                                    Process_0x3start(123);
                                    break;
                                case 2:
                                    Process_0x3start(133);
                                    break;
                            }
                        }
                    }
                    if (g_NowSetting.trigger == i * 10 + 0) //HasReflection_StopOnFallingEdge
                    {
                        if (g_gpi_hystr[i] == 1 && g_gpi_hystr_BAK[i] == 0)
                        {
                            if (g_InvAccess_reading_flg)
                            {
                                if (g_LOG_INFO) Log_WriteLine("exec_trigger_action() stop  g_gpi_hystr[i]=" + g_gpi_hystr[i] + " BAK=" + g_gpi_hystr_BAK[i]);
                                // Reading is not stopped here; only the stop tick is recorded in
                                // g_InvAccess_reading_trigger_stoptime.
                                g_InvAccess_reading_trigger_stoptime = GetTickCount();
                            }
                        }
                    }

                    if (g_NowSetting.trigger == i * 10 + 1 || g_NowSetting.trigger == i * 10 + 3) //FallingEdge
                    {
                        if (g_gpi_hystr[i] == 1 && g_gpi_hystr_BAK[i] == 0)
                        {
                            if (g_LOG_INFO) Log_WriteLine("exec_trigger_action() start g_gpi_hystr[i]=" + g_gpi_hystr[i] + " BAK=" + g_gpi_hystr_BAK[i]);
                            switch (g_NowSetting.trigger_action)
                            {
                                case 0:
                                    Process_0x3start(113);
                                    break;
                                case 1:
                                    Process_0x3start(123);
                                    break;
                                case 2:
                                    Process_0x3start(133);
                                    break;
                            }
                        }
                    }
                    if (g_NowSetting.trigger == i * 10 + 1) //HasNoReflection_StopOnRisingEdge
                    {
                        if (g_gpi_hystr[i] == 0 && g_gpi_hystr_BAK[i] == 1)
                        {
                            if (g_InvAccess_reading_flg)
                            {
                                if (g_LOG_INFO) Log_WriteLine("exec_trigger_action() stop  g_gpi_hystr[i]=" + g_gpi_hystr[i] + " BAK=" + g_gpi_hystr_BAK[i]);
                                g_InvAccess_reading_trigger_stoptime = GetTickCount();
                            }
                        }
                    }
                }
            }
            // Saving the values after all checks makes each edge test on the next pass compare
            // against this pass, so each change acts only once.
            for (int i = 1; i <= 6; i++)
                g_gpi_hystr_BAK[i] = g_gpi_hystr[i];
        }

        /// <summary>
        /// Gates reading by cycle count for periodic triggers: 91 reads on every second cycle, 92
        /// on every third, and any other trigger always. With 92, counts 0, 1, 2 and 3 give true,
        /// false, false, true.
        /// </summary>
        private bool periodic_read_isready()
        {
            if (g_NowSetting.trigger == 91)
            {
                if (g_InvAccess_readcycle_cnt % 2 == 0)
                    return true;
                else
                    return false;
            }
            else if (g_NowSetting.trigger == 92)
            {
                if (g_InvAccess_readcycle_cnt % 3 == 0)
                    return true;
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Decides whether this pass switches antenna banks instead of stepping antennas. As a side
        /// effect it first runs set_auto_dwelltime once when g_auto_dwelltime_calc_flg is set. It
        /// returns true only in plain inventory with a non-periodic trigger, when the six antstat
        /// values sum to at least 3 and the dwell time of both banks is at most 400.
        /// </summary>
        private bool is_bank_changed()
        {
            if(g_auto_dwelltime_calc_flg)
            {
                set_auto_dwelltime();
                g_auto_dwelltime_calc_flg = false;
            }
            if (g_InvAccess_reading_type == READING_TYPE_INV && g_NowSetting.trigger != 91 && g_NowSetting.trigger != 92)
            {
                if (g_NowSetting.antstat[0] + g_NowSetting.antstat[1] + g_NowSetting.antstat[2] + g_NowSetting.antstat[3] + g_NowSetting.antstat[4] + g_NowSetting.antstat[5] >= 3)
                {
                    if (calc_dwelltime_per_bank(0) <= 400 && calc_dwelltime_per_bank(1) <= 400)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Worker loop for reading, which runs until g_Thread_exit_flg is set. While
        /// g_load_default_setting_exec_flg is clear, each inner pass handles triggers, does one
        /// bank or antenna step, counts the cycle, checks the stop conditions and then sleeps to
        /// pace the pass. While the flag is set, the thread only waits in 250 ms steps.
        /// </summary>
        private void ExecInventoryThread()
        {
            if (g_LOG_INFO) Log_WriteLine("ExecInventoryThread() start...");
            while (!g_Thread_exit_flg)
            {
                while (!g_load_default_setting_exec_flg)
                {
                    // The pass start time is used both for the dwell-time budget below and for the
                    // pacing sleep at the end.
                    long start_time = GetTickCount();
                    if (g_Thread_exit_flg)
                    {
                        if (g_LOG_INFO) Log_WriteLine("ExecInventoryThread() end by g_Thread_exit_flg");
                        // Leaves the inner loop; the outer condition then ends the thread.
                        break;
                    }

                    exec_trigger_action();

                    if (g_InvAccess_reading_flg)
                    {
                        // In bank mode each pass does one bank change and a single
                        // ExecInventoryThread_sub call, with no dwell-time loop.
                        if (is_bank_changed())
                        {
                            Change_next_bank();
                            if (g_LOG_INFO) Log_WriteLine("ExecInventoryThread() [BANK_CHANGE] cycle_cnt=" + g_InvAccess_readcycle_cnt + " bank=" + g_antbank_0to11 + " (enable)");
                            ExecInventoryThread_sub();
                        }
                        else
                        {
                            // With periodic triggers the antenna only advances on passes that will
                            // read.
                            if (periodic_read_isready())
                                Change_next_ant();
                            string cmdstr = "";
                            switch (g_InvAccess_reading_type)
                            {
                                case READING_TYPE_INV:
                                    cmdstr = "Inv ";
                                    break;
                                case READING_TYPE_READ:
                                    cmdstr = "Read ";
                                    break;
                                case READING_TYPE_WRITE:
                                    cmdstr = "Write ";
                                    break;
                                case READING_TYPE_KILL:
                                    cmdstr = "Kill ";
                                    break;
                                case READING_TYPE_LOCK:
                                    cmdstr = "Lock ";
                                    break;
                            }
                            // -1 means no antenna is enabled. Nothing is read, and the pass only
                            // counts a cycle.
                            int enable_ant = g_antbank_0to11;
                            int TickCountSpan = 0;
                            if (enable_ant != -1)
                            {
                                if (g_LOG_INFO) Log_WriteLine("ExecInventoryThread() " + cmdstr + " cycle_cnt=" + g_InvAccess_readcycle_cnt + " ant=" + enable_ant + " (enable)");
                                if (periodic_read_isready())
                                {
                                    if (g_NowSetting.trigger >= 91) if (g_LOG_INFO) Log_WriteLine("periodic_read_isready() true(EXEC)");
                                    // Calls ExecInventoryThread_sub repeatedly until one of these
                                    // happens: it fails, the counter limit is reached, the mode is
                                    // plain inventory (one call per pass), or the elapsed time
                                    // passes a share of this antenna's dwell time. That share is
                                    // 75% normally and 10% when psavestatus is non-zero; a dwell
                                    // time of 200 gives 150 or 20.
                                    while (true)
                                    {
                                        if (!ExecInventoryThread_sub())
                                            break;

                                        if (check_counter_to_stop())
                                            break;
                                        if (g_InvAccess_reading_type == READING_TYPE_INV)
                                            break;
                                        TickCountSpan = CalcTickSpan(GetTickCount(), start_time);
                                        if (g_NowSetting.psavestatus[enable_ant] == 0)
                                        {
                                            if (TickCountSpan > g_NowSetting.dwelltime[enable_ant] * 0.75)
                                                break;
                                        }
                                        else
                                        {
                                            if (TickCountSpan > g_NowSetting.dwelltime[enable_ant] * 0.10)
                                                break;
                                        }
                                        Thread.Sleep(3);
                                    }
                                }
                                else
                                {
                                    if (g_NowSetting.trigger >= 91) if (g_LOG_INFO) Log_WriteLine("periodic_read_isready() false(NO_EXEC)");
                                    // A skipped periodic pass still waits one full dwell time of
                                    // the current antenna before the cycle is counted.
                                    Thread.Sleep(g_NowSetting.dwelltime[enable_ant]);
                                }
                            }
                            else
                            {
                                if (g_LOG_INFO) Log_WriteLine("ExecInventoryThread() " + cmdstr + " cycle_cnt=" + g_InvAccess_readcycle_cnt + " all ant disabled");
                            }
                        }
                        // Counted on every reading pass, skipped periodic ones included, and
                        // periodic_read_isready uses this count for its modulo.
                        g_InvAccess_readcycle_cnt++;
                        if (check_counter_to_stop() || check_timer_to_stop() || check_1time_stop())
                        {
                            // Periodic triggers keep reading after a stop condition. Only other
                            // triggers record the end time and clear the reading flag.
                            if (g_NowSetting.trigger != 91 && g_NowSetting.trigger != 92)
                            {
                                update_reading_endtime();
                                g_InvAccess_reading_flg = false;
                            }
                        }
                    }

                    // While not reading, each pass sets the antenna bank to -1, sets
                    // g_InvAccess_stop_ack_flg to 1 and clears a pending one-shot start flag.
                    if (!g_InvAccess_reading_flg)
                    {
                        Set_antenna_bank_num(-1);
                        g_InvAccess_stop_ack_flg = 1;
                        if (g_InvAccess_start1time_flg && !g_InvAccess_reading_flg)
                        {
                            g_InvAccess_start1time_flg = false;
                        }
                    }

                    // Paces the pass relative to start_time.
                    sleep_by_sleep_rate(start_time);
                }
                if (g_LOG_INFO) Log_WriteLine("ExecInventoryThread() g_load_default_setting_exec_flg==true. Wait a minute.");
                // Polls the settings-load flag every 250 ms until it clears.
                Thread.Sleep(250);
            }
        }
    }
}
