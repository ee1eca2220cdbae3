/*
 * Wraps one LLRP reader connection, held in static state, and offers one blocking method per
 * reader request: connecting, reader configuration (antennas, GPIO, filters, keepalive), the
 * ROSpec and AccessSpec lifecycles, and capability lookup. Every request method takes
 * g_LlrpTrans_Lock and first lets checkConnect reopen the link if an earlier request failed. It
 * then stamps the message with the next MSG_ID and sends it with a fixed timeout. A bad status, an
 * error message or a timeout becomes a false result plus one more count in g_ConnectErrorCnt.
 * Reader-initiated traffic arrives through the two handlers registered in readerOpen: OnKeepAlive
 * answers keepalives and records when they arrive, which monitorKeepAlive compares with the
 * current tick, and OnReportEvent passes tag reports on to Form1. An inventory needs addRoSpec,
 * enableRoSpec and startRoSpec in that order, and access operations also need addAccessSpec and
 * enableAccessSpec bound to the same ROSpec ID.
 */
using System;
using System.Threading;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace Example
{
    /// <summary>
    /// All state is static, so the class acts as one process-wide client for one reader at a time.
    /// It reads and writes Form1 fields (connected address, model name, antenna flags, port count,
    /// read status, access results) that the form also uses, so those fields are shared between the
    /// UI and the LLRP handlers.
    /// </summary>
    public class LlrpClient
    {
        private const int ARRAY_SIZE = 40;
        /// <summary>
        /// addRoSpec registers the ROSpec under this ID, and enableRoSpec, startRoSpec, stopRoSpec
        /// and addAccessSpec all address it by the same value. Changing it here therefore moves all
        /// of them together. deleteRoSpec does not use it.
        /// </summary>
        private static UInt32 ROSPECID    = 123;
        /// <summary>
        /// The ID of the only AccessSpec this class builds. addAccessSpec creates it and
        /// enableAccessSpec enables it by this number, while deleteAccessSpec deletes by 0 instead
        /// of by this value.
        /// </summary>
        private static UInt32 ACCESSSPECID = 1001;
        /// <summary>
        /// Serves both as the connect timeout passed to Open in readerOpen and as the wait for each
        /// response. resetToFactoryDefault waits twice as long, 2 x 2000 = 4000 ms.
        /// </summary>
        private static int LLRP_TIMEOUT_MS = 2000;

        /// <summary>
        /// readerOpen replaces this with a fresh instance on every connect, and every request
        /// method reads the field at call time. Handlers subscribed on an earlier instance stay
        /// attached to that earlier object, not to the new one.
        /// </summary>
        private static LLRPClient reader = new LLRPClient();

        /// <summary>
        /// A message ID counter shared by every outgoing request and every keepalive ACK. It is
        /// post-incremented while g_LlrpTrans_Lock is held, so messages get 100, 101, 102 and so on
        /// without two exchanges taking the same value. As a UInt32 in C#'s default unchecked
        /// context, it wraps to 0 after its maximum.
        /// </summary>
        private static UInt32 MSG_ID = 100;

        /// <summary>
        /// The code only compares this with 1. Any other value turns off the SEND_XML, RESP_XML and
        /// REPORT_XML log lines, which print each message object through string concatenation.
        /// </summary>
        private static int xml_debug_flg = 0;	    // XMLデバッグログ出力フラグ。


        /// <summary>
        /// Copies the debug flag from the form. readerOpen copies it again after each successful
        /// connect, so a change on the form takes effect on the next connect or the next call here.
        /// </summary>
        public static void initLlrpClient()
        {
            xml_debug_flg = Form1.g_xml_debug_flg;
        }


        /// <summary>
        /// Serializes OnReportEvent calls only. It is kept separate from g_LlrpTrans_Lock, so
        /// tag-report handling neither waits for a pending request/response exchange nor blocks
        /// one.
        /// </summary>
        static object g_OnReportEvent_Lock = new object();
        /// <summary>
        /// Guards every request/response exchange and MSG_ID. C# lock is re-entrant for the thread
        /// that holds it, and two nested paths depend on this. The first is checkConnect -&gt;
        /// readerOpen -&gt; setReaderConfigKeepAlive, and the second is monitorKeepAlive -&gt;
        /// getRoSpec. Both take this lock again while already holding it.
        /// </summary>
        static object g_LlrpTrans_Lock = new object();

        /// <summary>
        /// Counts failures since the last reconnect. Any value above zero makes the next request's
        /// checkConnect close and reopen the connection. Every failed request raises it, and
        /// monitorKeepAlive raises it from 0 to 1 when keepalives stop arriving.
        /// </summary>
        static int g_ConnectErrorCnt = 0;
        /// <summary>
        /// The tick of the last keepalive received. A value of 0 means none has arrived since the
        /// last close, and in that case monitorKeepAlive skips its timeout test.
        /// </summary>
        static long g_OnKeepAlive_lasttime = 0;


        // ログに接頭辞を付けて表示する
        private static void Log_WriteLine(string msg)
        {
            Form1.Log_WriteLine("Llrp: " + msg );
        }

        // connect to the Llrp-reader and define delegate callback function OnReportEven().
        public static bool readerOpen( string ip_address )
        {
            // すでにOPENしているものと、同じip_addressなら、KeepAliveだけ実行して終了
            if (reader.IsConnected) {
                // The stored address is the string as it was passed in, port suffix included, so
                // an address with ':5084' and the same address without it count as different. That
                // difference forces a close and a full reopen.
                if (ip_address == Form1.g_ip_address_llrp_connected) {
                    Log_WriteLine("readerOpen() same ip_address (keep) new_ip=" + ip_address.ToString());
                    // Reuses the live connection when reapplying the keepalive spec succeeds. If
                    // that fails, the connection is closed and the full open path below runs on a
                    // new client.
                    if (setReaderConfigKeepAlive()) return true;
                    readerClose();
                } else {
                    Log_WriteLine("readerOpen() different ip_address (close) new_ip=" + ip_address.ToString() + " old_ip=" + Form1.g_ip_address_llrp_connected);
                    readerClose();
                }
            }
            // 接続して、Delegate設定して、KeepAlive設定して、終了
            ENUM_ConnectionAttemptStatusType status;

            // 5084 is the registered LLRP port. The suffix is stripped only for the Open call; the
            // unstripped string is what gets stored as the connected address at the end.
            string ip_address2 = ip_address.Replace(":5084", "");
            Log_WriteLine("readerOpen() executing... ip_address=" + ip_address2);

            // A new client object is made for each open, and its message timeout is set before
            // Open so that replies during setup already use it.
            reader = new LLRPClient();
            reader.SetMessageTimeOut(LLRP_TIMEOUT_MS);

            try
            {
                // A non-Success status and any exception from Open both end in false without
                // touching g_ConnectErrorCnt. The previous connected address also stays recorded,
                // because it is only overwritten on success.
                reader.Open(ip_address2, LLRP_TIMEOUT_MS, out status);
                if (status != ENUM_ConnectionAttemptStatusType.Success)
                {
                    Log_WriteLine("ERROR: readerOpen() result=" + status.ToString());
                    return false;
                }
            }

            catch
            {
                Log_WriteLine("ERROR: readerOpen() Exception occured.");
                return false;
            }

            Log_WriteLine("readerOpen() register callback function to OnReportEvent()...");
            // Handlers are attached only after a successful Open and only to this new instance, so
            // each connection gets one subscription of each handler.
            reader.OnRoAccessReportReceived += new delegateRoAccessReport(OnReportEvent);
            reader.OnKeepAlive += new delegateKeepAlive( OnKeepAlive );

            // The result is ignored, so readerOpen still reports success if the reader rejects the
            // keepalive spec. That rejection does raise g_ConnectErrorCnt, and the next request's
            // checkConnect then reconnects.
            setReaderConfigKeepAlive();

            xml_debug_flg = Form1.g_xml_debug_flg;

            Log_WriteLine("SUCCESS: readerOpen()");
            // Set only on success. checkConnect reconnects to this value, and readerOpen compares
            // against it to recognise a repeat open of the same reader.
            Form1.g_ip_address_llrp_connected = ip_address;
            return true;
        }


        // reader.CloseConnection
        public static bool readerClose()
        {
            Log_WriteLine("reader.CLOSE_CONNECTION() executing...");
            // The result of Close is only logged; the method returns true whatever it was.
            bool status = reader.Close();
            Log_WriteLine("reader.Close() ret=" + status);
            // Clearing the keepalive time stops monitorKeepAlive from reporting a timeout for a
            // connection that was closed on purpose, until the next keepalive arrives on a new
            // connection.
            g_OnKeepAlive_lasttime = 0;
            return true;
        }


        // サーバーエラーが発生した場合に、readerCloseとreadrOpenをする。
        private static bool checkConnect()
        {
            // Reconnects only when a failure has been counted and an address has been recorded.
            // Without an address there is nothing to reopen, so it returns true and the request
            // goes ahead on the current client.
            if (g_ConnectErrorCnt > 0 &&
                Form1.g_ip_address_llrp_connected != "")
            {
                Log_WriteLine("checkConnect() readerClose and readerOpen...");
                // Closes only if the client still reports a connection; after a drop, IsConnected
                // may already be false, and readerOpen is then called directly.
                if (reader.IsConnected) {
                    readerClose();
                }
                // Cleared before readerOpen because readerOpen calls setReaderConfigKeepAlive,
                // which calls checkConnect again. With the counter already at zero, that nested
                // call returns at once instead of reopening in a loop. If the reopen fails, the
                // request that follows fails too and raises the counter again.
                g_ConnectErrorCnt = 0;
                bool ret = readerOpen(Form1.g_ip_address_llrp_connected);
                Log_WriteLine("checkConnect() finished. ret=" + ret);
                return ret;
            }
            return true;
        }


        /// <summary>
        /// Asks the reader for its GPI port states and writes 1 (High) or 0 (any other state) into
        /// val1..val6 by port number. Only ports whose Config flag is true are written. Ports
        /// numbered outside 1 to 6 and ports missing from the reply leave the caller's values as
        /// they were, so callers need to preset them.
        /// </summary>
        public static bool getReaderConfigGpiState( ref int val1, ref int val2, ref int val3, ref int val4, ref int val5, ref int val6 )
        {
            lock(g_LlrpTrans_Lock) {
                // Every request method ignores the result of checkConnect. The request is sent
                // either way, and if the link is still down, its own failure path raises the
                // counter.
                checkConnect();

                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("getReaderConfigGpiState() executing...");

                MSG_GET_READER_CONFIG m = new MSG_GET_READER_CONFIG();
                // Post-increment gives this message the current counter value and moves the
                // counter on; for example, this request gets 100 and the next one 101.
                m.MSG_ID = MSG_ID++;
                m.RequestedData = ENUM_GetReaderConfigRequestedData.GPIPortCurrentState;
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + m);
                // Blocks for up to LLRP_TIMEOUT_MS. A null response means the reader either
                // answered with an error message (LLRP_ERROR set) or sent nothing in time (both
                // null), and the else branch below tells these two cases apart.
                MSG_GET_READER_CONFIG_RESPONSE response = reader.GET_READER_CONFIG(m, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + response);

                if (response != null)
                {
                    // A reply with a non-success status also counts as a connection error, so even
                    // a rejected request makes the next request close and reopen the connection.
                    if (response.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: getReaderConfigGpiState() " + response.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }

                    if (response.GPIPortCurrentState != null && response.GPIPortCurrentState.Length > 0) {
                        for (int ii = 0;ii<response.GPIPortCurrentState.Length;ii++) {
                            int num = response.GPIPortCurrentState[ii].GPIPortNum;
                            if (response.GPIPortCurrentState[ii].Config) {
                                // For example, port 3 reported High with Config true sets val3 =
                                // 1, and port 3 Low sets val3 = 0. A port with Config false is
                                // skipped whatever its state.
                                int val = response.GPIPortCurrentState[ii].State == ENUM_GPIPortState.High ? 1 : 0;
                                switch (num) {
                                    case 1 : val1 = val; break;
                                    case 2 : val2 = val; break;
                                    case 3 : val3 = val; break;
                                    case 4 : val4 = val; break;
                                    case 5 : val5 = val; break;
                                    case 6 : val6 = val; break;
                                }
                            }
                        }
                    }

                } else {
                    // Both null-response cases raise the counter and return false; they differ
                    // only in the log text, which shows the reader's error message or the word
                    // Timeout.
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: getReaderConfigGpiState() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: getReaderConfigGpiState() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: getReaderConfigGpiState()");
                return true;
            }
        }



        /// <summary>
        /// Asks the reader to restore its factory settings through SET_READER_CONFIG. It waits
        /// twice the usual timeout, 4000 ms, for the reply, and any failure counts toward a
        /// reconnect like the other requests.
        /// </summary>
        public static bool resetToFactoryDefault()
        {
            lock(g_LlrpTrans_Lock) {
                checkConnect();

                MSG_SET_READER_CONFIG  m = new MSG_SET_READER_CONFIG();
                m.ResetToFactoryDefault = true;
                m.MSG_ID = MSG_ID++;

                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("resetToFactoryDefault() executing...");
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + m);
                MSG_SET_READER_CONFIG_RESPONSE response = reader.SET_READER_CONFIG(m, out LLRP_ERROR, LLRP_TIMEOUT_MS * 2);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + response);

                if (response != null)
                {
                    if (response.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: resetToFactoryDefault() " + response.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }

                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: resetToFactoryDefault() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: resetToFactoryDefault() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: resetToFactoryDefault()");
                return true;
            }
        }


        /// <param name="ant1to6">アンテナ番号。1～6</param>
        /// <param name="channelindex">アンテナ毎の送信周波数番号。1～50</param>
        /// <param name="level_tenth_dbm">アンテナ毎の送信ゲイン。</param>
        public static bool setReaderConfigIndividual(int ant1to6, int channelindex, int level_tenth_dbm )
        {
            // Configures one antenna: ant1to6 becomes the AntennaID, channelindex becomes the RF
            // channel, and level_tenth_dbm becomes a TransmitPower value. Only one
            // AntennaConfiguration is sent, and HopTableID is always 0 here, so only the channel
            // index and power change from call to call.
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("setReaderConfigIndividual(a c l) executing..." + ant1to6 + " " + channelindex  + " " + level_tenth_dbm);

                MSG_SET_READER_CONFIG m_configReader = new MSG_SET_READER_CONFIG();
                m_configReader.MSG_ID = MSG_ID++;
                m_configReader.AntennaConfiguration = new PARAM_AntennaConfiguration[ 1 ];
                m_configReader.AntennaConfiguration[0] = new PARAM_AntennaConfiguration();

                m_configReader.AntennaConfiguration[ 0 ].AntennaID = (UInt16) ant1to6;
                m_configReader.AntennaConfiguration[ 0 ].RFTransmitter = new PARAM_RFTransmitter();
                m_configReader.AntennaConfiguration[ 0 ].RFTransmitter.ChannelIndex = (UInt16) channelindex;
                m_configReader.AntennaConfiguration[ 0 ].RFTransmitter.HopTableID = 0;
                // Power is derived with integer arithmetic in two bands split at 100. For example,
                // 300 gives 300*4/10-39 = 120-39 = 81, and 305 gives 1220/10-39 = 83 because the
                // division truncates. An input of 40 takes the other branch, 82+40/2 = 102. LLRP
                // defines TransmitPower as an index into the reader's transmit power table.
                if (level_tenth_dbm >= 100) {
                    m_configReader.AntennaConfiguration[0].RFTransmitter.TransmitPower = (UInt16)(level_tenth_dbm * 4 / 10 - 39);
                } else {
                    m_configReader.AntennaConfiguration[0].RFTransmitter.TransmitPower = (UInt16)(82 + (level_tenth_dbm / 2));
                }
                m_configReader.ResetToFactoryDefault = false;

                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + m_configReader);
                // Same exchange and error handling as the other set methods; a null reply with no
                // error message is reported as a timeout.
                MSG_SET_READER_CONFIG_RESPONSE configResponse = reader.SET_READER_CONFIG(m_configReader, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + configResponse);

                if (configResponse != null)
                {
                    if (configResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: setReaderConfigIndividual() " + configResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: setReaderConfigIndividual() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: setReaderConfigIndividual() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: setReaderConfigIndividual()");
                return true;
            }
        }

        
        /// <summary>
        /// Sends the settings shared by all antennas: C1G2 mode, session, tag population, channel
        /// and power under AntennaID 0, plus the report spec that decides what each tag report
        /// carries. When Form1.g_model_name is 'nec', the antenna part is left out and only the
        /// report spec is sent, and the inventory command built below is then discarded. Power uses
        /// the same two-band conversion as setReaderConfigIndividual.
        /// </summary>
        public static bool setReaderConfigCommon(int session, int population, int channelindex, int modeindex, int level_tenth_dbm )
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("setReaderConfigCommon(s p c m l) executing..." + session + " " + population + " " + channelindex + " " + modeindex + " " + level_tenth_dbm );

                MSG_SET_READER_CONFIG m_configReader = new MSG_SET_READER_CONFIG();
                m_configReader.MSG_ID = MSG_ID++;
                // The 'nec' test is repeated on every line that touches AntennaConfiguration. For
                // that model the array is never created, so any access to it would throw
                // NullReferenceException.
                if (Form1.g_model_name != "nec") m_configReader.AntennaConfiguration = new PARAM_AntennaConfiguration[1];
                if (Form1.g_model_name != "nec") m_configReader.AntennaConfiguration[0] = new PARAM_AntennaConfiguration();

                if (Form1.g_model_name != "nec") m_configReader.AntennaConfiguration[0].AirProtocolInventoryCommandSettings = new UNION_AirProtocolInventoryCommandSettings();
                PARAM_C1G2InventoryCommand c1g2 = new PARAM_C1G2InventoryCommand();
                c1g2.C1G2RFControl = new PARAM_C1G2RFControl();
                c1g2.C1G2RFControl.ModeIndex = (UInt16) modeindex;
                c1g2.C1G2RFControl.Tari = 0;

                c1g2.C1G2SingulationControl = new PARAM_C1G2SingulationControl();
                // Session is packed into two bits, so only values 0 to 3 fit; population and mode
                // index are cast straight to UInt16.
                c1g2.C1G2SingulationControl.Session = new TwoBits( (UInt16) session);
                c1g2.C1G2SingulationControl.TagPopulation = (UInt16) population;
                c1g2.C1G2SingulationControl.TagTransitTime = 0;

                c1g2.TagInventoryStateAware = false;
                if (Form1.g_model_name != "nec") m_configReader.AntennaConfiguration[0].AirProtocolInventoryCommandSettings.Add(c1g2);
                // In LLRP, AntennaID 0 applies this configuration to every antenna, unlike
                // setReaderConfigIndividual, which targets one antenna.
                if (Form1.g_model_name != "nec") m_configReader.AntennaConfiguration[0].AntennaID = 0;

                if (Form1.g_model_name != "nec") m_configReader.AntennaConfiguration[0].RFTransmitter = new PARAM_RFTransmitter();

                if (Form1.g_model_name != "nec") m_configReader.AntennaConfiguration[0].RFTransmitter.ChannelIndex = (UInt16) channelindex;
                if (Form1.g_model_name != "nec") m_configReader.AntennaConfiguration[0].RFTransmitter.HopTableID = 0;
                if (Form1.g_model_name != "nec") {
                    if ( level_tenth_dbm >= 100 ) {
                        m_configReader.AntennaConfiguration[0].RFTransmitter.TransmitPower = (UInt16)(level_tenth_dbm * 4 / 10 - 39);
                    } else {
                        m_configReader.AntennaConfiguration[0].RFTransmitter.TransmitPower = (UInt16)(82 + (level_tenth_dbm / 2));
                    }
                }

                m_configReader.ResetToFactoryDefault = false;

                m_configReader.ROReportSpec = new PARAM_ROReportSpec();
                // With N = 1 and this trigger, the reader reports as each tag is seen and again at
                // the end of the ROSpec, so OnReportEvent runs per tag rather than per batch.
                m_configReader.ROReportSpec.ROReportTrigger = ENUM_ROReportTriggerType.Upon_N_Tags_Or_End_Of_ROSpec;
                m_configReader.ROReportSpec.N = 1; // report every tag found

                m_configReader.ROReportSpec.TagReportContentSelector = new PARAM_TagReportContentSelector();
                m_configReader.ROReportSpec.TagReportContentSelector.EnableAccessSpecID = false;
                // The enabled fields include what OnReportEvent reads: antenna ID, channel index
                // and peak RSSI. If one of them is turned off, that parameter is absent from the
                // report, and OnReportEvent then uses 0 for it.
                m_configReader.ROReportSpec.TagReportContentSelector.EnableAntennaID = true;
                m_configReader.ROReportSpec.TagReportContentSelector.EnableChannelIndex = true;	// 周波数も、必要になった。
                m_configReader.ROReportSpec.TagReportContentSelector.EnableFirstSeenTimestamp = true;	// 時刻もほしくなった
                m_configReader.ROReportSpec.TagReportContentSelector.EnableInventoryParameterSpecID = false;
                m_configReader.ROReportSpec.TagReportContentSelector.EnableLastSeenTimestamp = false;
                m_configReader.ROReportSpec.TagReportContentSelector.EnablePeakRSSI = true;


                m_configReader.ROReportSpec.TagReportContentSelector.EnableROSpecID = false;
                m_configReader.ROReportSpec.TagReportContentSelector.EnableSpecIndex = false;
                m_configReader.ROReportSpec.TagReportContentSelector.EnableTagSeenCount = false;



                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + m_configReader);
                MSG_SET_READER_CONFIG_RESPONSE configResponse = reader.SET_READER_CONFIG(m_configReader, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + configResponse);

                if (configResponse != null)
                {
                    if (configResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: setReaderConfigCommon() " + configResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: setReaderConfigCommon() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: setReaderConfigCommon() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: setReaderConfigCommon()");
                return true;
            }
        }


        /// <summary>
        /// Marks GPI ports 1 through Form1.g_max_port_num as configured (Config = true), and ports
        /// above that number are not mentioned. getReaderConfigGpiState reads only ports whose
        /// Config flag is true, so this call comes before any useful state read.
        /// </summary>
        public static bool setReaderConfigGpiConfig( )
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("setReaderConfigGpiConfig() executing...");

                MSG_SET_READER_CONFIG m_configReader = new MSG_SET_READER_CONFIG();
                m_configReader.MSG_ID = MSG_ID++;
                m_configReader.GPIPortCurrentState = new PARAM_GPIPortCurrentState[ Form1.g_max_port_num ];
                for ( int i = 0; i < Form1.g_max_port_num; i++ ) {
                    m_configReader.GPIPortCurrentState[i] = new PARAM_GPIPortCurrentState();
                    // Port numbers are 1-based: array index 0 carries port 1, and index
                    // g_max_port_num-1 carries the last port.
                    m_configReader.GPIPortCurrentState[i].GPIPortNum = (UInt16)(i+1);   // GPIポート１
                    m_configReader.GPIPortCurrentState[i].Config = true;
                }
                m_configReader.ResetToFactoryDefault = false;
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + m_configReader);
                MSG_SET_READER_CONFIG_RESPONSE configResponse = reader.SET_READER_CONFIG(m_configReader, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + configResponse);

                if (configResponse != null)
                {
                    if (configResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: setReaderConfigGpiConfig() " + configResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: setReaderConfigGpiConfig() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: setReaderConfigGpiConfig() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: setReaderConfigGpiConfig()");
                return true;
            }
        }



        /// <summary>
        /// Writes output ports 1 through Form1.g_max_port_num in one message, taking val1..val6 by
        /// position. Only exactly 1 drives a port true; 0, 2 or -1 all send false. With
        /// g_max_port_num 4, val5 and val6 are ignored. With a value above 6, the extra ports fall
        /// through the switch and are sent as false.
        /// </summary>
        public static bool setReaderConfigGpoData( int val1, int val2, int val3, int val4, int val5, int val6 )
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("setReaderConfigGpoData() executing...");

                MSG_SET_READER_CONFIG m_configReader = new MSG_SET_READER_CONFIG();
                m_configReader.MSG_ID = MSG_ID++;
                m_configReader.GPOWriteData = new PARAM_GPOWriteData[ Form1.g_max_port_num ];
                for ( int i = 0; i < Form1.g_max_port_num; i++ ) {
                    int val = 0;
                    switch (i) {
                        case 0 : val = val1; break;
                        case 1 : val = val2; break;
                        case 2 : val = val3; break;
                        case 3 : val = val4; break;
                        case 4 : val = val5; break;
                        case 5 : val = val6; break;
                    }
                    m_configReader.GPOWriteData[i] = new PARAM_GPOWriteData();
                    m_configReader.GPOWriteData[i].GPOPortNumber = (UInt16)(i+1);   // GPOポート１
                    m_configReader.GPOWriteData[i].GPOData = val == 1 ? true : false;
                }
                m_configReader.ResetToFactoryDefault = false;
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + m_configReader);
                MSG_SET_READER_CONFIG_RESPONSE configResponse = reader.SET_READER_CONFIG(m_configReader, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + configResponse);

                if (configResponse != null)
                {
                    if (configResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: setReaderConfigGpoData() " + configResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: setReaderConfigGpoData() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: setReaderConfigGpoData() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: setReaderConfigGpoData()");
                return true;
            }
        }



        /// <summary>
        /// Sets the C1G2 inventory filter for all antennas (AntennaID 0). With EnFlg 1, the mask
        /// selects tags whose EPC, read from bit 32 of the EPC bank, begins with the hex digits in
        /// Epc. Any other EnFlg still sends exactly one filter entry, with pointer 0 and a mask
        /// built from an empty hex string, so both branches carry a filter in the message.
        /// </summary>
        public static bool setReaderConfigFilter(int EnFlg, string Epc )
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("setReaderConfigFilter() executing... EnFlg=" + EnFlg + " Epc=" + Epc );


                // filterの段数が増えることはないと考えたから、if-else-if-elseで固定。
                // ここを if-elseif-elseif-elseif とすると、
                // 現在ONになっているFilterが、Filter設定変更でOFFにならなくなる。
                MSG_SET_READER_CONFIG  m_configReader = new MSG_SET_READER_CONFIG();
                m_configReader.MSG_ID = MSG_ID++;
                m_configReader.AntennaConfiguration = new PARAM_AntennaConfiguration[ 1 ];
                m_configReader.AntennaConfiguration[0] = new PARAM_AntennaConfiguration();
                m_configReader.AntennaConfiguration[0].AirProtocolInventoryCommandSettings = new UNION_AirProtocolInventoryCommandSettings();
                PARAM_C1G2InventoryCommand c1g2 = new PARAM_C1G2InventoryCommand();
                if (EnFlg == 1) {
                    c1g2.C1G2Filter = new PARAM_C1G2Filter[1];
                    c1g2.C1G2Filter[ 0 ] = new PARAM_C1G2Filter();
                    c1g2.C1G2Filter[ 0 ].C1G2TagInventoryMask = new PARAM_C1G2TagInventoryMask();
                    // MB 1 is the EPC memory bank in C1G2. Pointer 32 skips the 16-bit CRC and the
                    // 16-bit PC word that come before the EPC, so the mask is compared with the
                    // EPC itself.
                    c1g2.C1G2Filter[ 0 ].C1G2TagInventoryMask.MB = new TwoBits( 1 );
                    c1g2.C1G2Filter[ 0 ].C1G2TagInventoryMask.Pointer = 32;
                    // FromHexString turns each hex digit into 4 bits, so an 8-digit Epc such as
                    // 'ABCD1234' gives a 32-bit mask matched from the first EPC bit.
                    c1g2.C1G2Filter[ 0 ].C1G2TagInventoryMask.TagMask = LLRPBitArray.FromHexString( Epc );
                } else {
                    c1g2.C1G2Filter = new PARAM_C1G2Filter[1];
                    c1g2.C1G2Filter[0] = new PARAM_C1G2Filter();
                    c1g2.C1G2Filter[0].C1G2TagInventoryMask = new PARAM_C1G2TagInventoryMask();
                    c1g2.C1G2Filter[0].C1G2TagInventoryMask.MB = new TwoBits(1);
                    c1g2.C1G2Filter[0].C1G2TagInventoryMask.Pointer = 0;
                    c1g2.C1G2Filter[0].C1G2TagInventoryMask.TagMask = LLRPBitArray.FromHexString("");
                }
                c1g2.TagInventoryStateAware = false;
                m_configReader.AntennaConfiguration[0].AirProtocolInventoryCommandSettings.Add( c1g2 );
                m_configReader.AntennaConfiguration[0].AntennaID = 0;
                m_configReader.ResetToFactoryDefault = false;
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + m_configReader);
                MSG_SET_READER_CONFIG_RESPONSE configResponse = reader.SET_READER_CONFIG(m_configReader, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + configResponse);

                if (configResponse != null)
                {
                    if (configResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: setReaderConfigFilter() " + configResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: setReaderConfigFilter() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: setReaderConfigFilter() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: setReaderConfigFilter()");
                return true;
            }
        }


        /// <summary>
        /// Asks the reader to send a KEEPALIVE every 10000 ms. OnKeepAlive records each arrival,
        /// and monitorKeepAlive flags the link after more than 15000 ms without one. That leaves a
        /// margin of 5000 ms, half a period, before a late keepalive counts as a failure.
        /// </summary>
        public static bool setReaderConfigKeepAlive()
        {
            lock( g_LlrpTrans_Lock ) {
                // When readerOpen is called from checkConnect, the counter has already been
                // cleared, so this nested check returns at once.
                checkConnect();

                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("setReaderConfigKeepAlive executing...");
                MSG_SET_READER_CONFIG m_configReader = new MSG_SET_READER_CONFIG();

                m_configReader.MSG_ID = MSG_ID++;

                m_configReader.KeepaliveSpec = new PARAM_KeepaliveSpec();
                m_configReader.KeepaliveSpec.KeepaliveTriggerType = ENUM_KeepaliveTriggerType.Periodic;
                m_configReader.KeepaliveSpec.PeriodicTriggerValue = 10000;
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + m_configReader);
                MSG_SET_READER_CONFIG_RESPONSE configResponse = reader.SET_READER_CONFIG(m_configReader, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + configResponse);

                if (configResponse != null)
                {
                    if (configResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: setReaderConfigKeepAlive() " + configResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: setReaderConfigKeepAlive() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: setReaderConfigKeepAlive() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: setReaderConfigKeepAlive()");
                return true;
            }
        }


        /// <summary>
        /// Registers ROSpec ROSPECID in the Disabled state with null start and stop triggers. It
        /// therefore runs only between an explicit startRoSpec and stopRoSpec, and enableRoSpec
        /// must come first. Its single AISpec inventories C1G2 tags on the antennas whose
        /// Form1.g_antN_use flag is 1.
        /// </summary>
        public static bool addRoSpec()
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("addRoSpec() executing...");
                MSG_ADD_ROSPEC add_ROSpec = new MSG_ADD_ROSPEC();
                add_ROSpec.MSG_ID = MSG_ID++;

                add_ROSpec.ROSpec = new PARAM_ROSpec();
                add_ROSpec.ROSpec.CurrentState = ENUM_ROSpecState.Disabled;
                add_ROSpec.ROSpec.Priority = 0;
                add_ROSpec.ROSpec.ROSpecID = ROSPECID;

                // Set-up the boundary start and end conditions of the ROSpec
                add_ROSpec.ROSpec.ROBoundarySpec = new PARAM_ROBoundarySpec();
                add_ROSpec.ROSpec.ROBoundarySpec.ROSpecStartTrigger = new PARAM_ROSpecStartTrigger();
                // A Null start trigger means the reader will not start this ROSpec on its own;
                // START_ROSPEC starts it. A Null stop trigger means it runs until STOP_ROSPEC.
                add_ROSpec.ROSpec.ROBoundarySpec.ROSpecStartTrigger.ROSpecStartTriggerType = ENUM_ROSpecStartTriggerType.Null;

                add_ROSpec.ROSpec.ROBoundarySpec.ROSpecStopTrigger = new PARAM_ROSpecStopTrigger();
                add_ROSpec.ROSpec.ROBoundarySpec.ROSpecStopTrigger.ROSpecStopTriggerType = ENUM_ROSpecStopTriggerType.Null;

                // Create an array parameter as usual 
                add_ROSpec.ROSpec.SpecParameter = new UNION_SpecParameter();

                PARAM_AISpec paramAISpec = new PARAM_AISpec();
                paramAISpec.AntennaIDs = new UInt16Array();

                // Antenna IDs are added in ascending order, one for each flag equal to exactly 1;
                // if no flag is 1, the list stays empty.
                if (Form1.g_ant1_use == 1) paramAISpec.AntennaIDs.Add(1);
                if (Form1.g_ant2_use == 1) paramAISpec.AntennaIDs.Add(2);
                if (Form1.g_ant3_use == 1) paramAISpec.AntennaIDs.Add(3);
                if (Form1.g_ant4_use == 1) paramAISpec.AntennaIDs.Add(4);
                if (Form1.g_ant5_use == 1) paramAISpec.AntennaIDs.Add(5);
                if (Form1.g_ant6_use == 1) paramAISpec.AntennaIDs.Add(6);

                paramAISpec.AISpecStopTrigger = new PARAM_AISpecStopTrigger();
                // With a Null AISpec stop trigger, the inventory keeps cycling for as long as the
                // ROSpec itself is running.
                paramAISpec.AISpecStopTrigger.AISpecStopTriggerType = ENUM_AISpecStopTriggerType.Null;

                paramAISpec.InventoryParameterSpec = new PARAM_InventoryParameterSpec[ 1 ];
                paramAISpec.InventoryParameterSpec[ 0 ] = new PARAM_InventoryParameterSpec();
                // A fixed inventory parameter ID. It appears in reports only when
                // EnableInventoryParameterSpecID is set, and setReaderConfigCommon leaves that
                // false.
                paramAISpec.InventoryParameterSpec[ 0 ].InventoryParameterSpecID = 1234;
                paramAISpec.InventoryParameterSpec[ 0 ].ProtocolID = ENUM_AirProtocols.EPCGlobalClass1Gen2;

                add_ROSpec.ROSpec.SpecParameter.Add(paramAISpec);

                // Call the funcion in our library to execute the command
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + add_ROSpec);
                // The reply only confirms that the ROSpec was stored; it still sits in the
                // Disabled state after a successful call.
                MSG_ADD_ROSPEC_RESPONSE addResponse = reader.ADD_ROSPEC(add_ROSpec, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + addResponse);

                if (addResponse != null)
                {
                    if (addResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: addRoSpec() " + addResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: addRoSpec() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: addRoSpec() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: addRoSpec()");
                return true;
            }
        }


        /// <summary>
        /// Deletes with ROSpecID 0, which LLRP defines as all ROSpecs on the reader, so it also
        /// removes ROSpecs not created by addRoSpec and, with them, any AccessSpec bound to them.
        /// </summary>
        public static bool deleteRoSpec()
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                Log_WriteLine("deleteRoSpec() executing...");
                MSG_DELETE_ROSPEC delROSpec = new MSG_DELETE_ROSPEC();

                delROSpec.MSG_ID = MSG_ID++;

                delROSpec.ROSpecID = 0;
                Log_WriteLine("deleteRoSpec() executing...");
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + delROSpec);
                MSG_DELETE_ROSPEC_RESPONSE delResponse = reader.DELETE_ROSPEC(delROSpec, out MSG_ERROR_MESSAGE LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + delResponse);

                if (delResponse != null)
                {
                    if (delResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: deleteRoSpec() " + delResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: deleteRoSpec() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: deleteRoSpec() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: deleteRoSpec()");
                return true;
            }
        }



        /// <summary>
        /// Moves ROSPECID from Disabled to Inactive so that startRoSpec can run it; it must follow
        /// addRoSpec on the same connection.
        /// </summary>
        public static bool enableRoSpec()
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                MSG_ERROR_MESSAGE LLRP_ERROR;
                MSG_ENABLE_ROSPEC enableRosSpec = new MSG_ENABLE_ROSPEC();
                enableRosSpec.MSG_ID = MSG_ID++;
                enableRosSpec.ROSpecID = ROSPECID;

                Log_WriteLine("enableRoSpec() executing...");
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + enableRosSpec);
                // If the ROSpec was never added, for example after a reconnect or deleteRoSpec,
                // the reader answers with an error status, and that counts toward a reconnect like
                // any other failure.
                MSG_ENABLE_ROSPEC_RESPONSE enableResponse = reader.ENABLE_ROSPEC(enableRosSpec, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + enableResponse);

                if (enableResponse != null)
                {
                    if (enableResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: enableRoSpec() " + enableResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: enableRoSpec() " + LLRP_ERROR);
                        Log_WriteLine(LLRP_ERROR.ToString());
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: enableRoSpec() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: enableRoSpec()");
                return true;
            }
        }


        // ReaderのMode設定によって、StartRoSpecの戻り値が異なる。
        // ・ReaderExerciser使用時・・・StartRoSpecの戻り値は、MSG_START_ROSPEC_RESPONSE型（通知-Startのみで、完了-End通知がない）。
        // ・Xml使用時（Org.LLRP.LTK.LLRPV1.dllファイルのデフォルト値）・・・StartRoSpecの戻り値は、MSG_NOTIFICATION(通知-StartイベントとEndイベント通知がくる)
        // とのこと。
        public static bool startRoSpec()
        {
            // Starts ROSPECID. Success means only that the reader accepted the request; tags found
            // afterwards arrive through OnReportEvent, not through this return value.
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                MSG_START_ROSPEC startROSpec = new MSG_START_ROSPEC();
                startROSpec.MSG_ID = MSG_ID++;
                startROSpec.ROSpecID = ROSPECID;

                Log_WriteLine("startRoSpec() executing...");
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + startROSpec);
                MSG_START_ROSPEC_RESPONSE startResponse = reader.START_ROSPEC(startROSpec, out MSG_ERROR_MESSAGE LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + startResponse);

                if (startResponse != null)
                {
                    if (startResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: startRoSpec() " + startResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: startRoSpec() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: startRoSpec() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: startRoSpec()");
                return true;
            }
        }




        /// <summary>
        /// Stops ROSPECID. Unlike every other request here, a timeout (no response and no error
        /// message) is logged and returned as success without raising g_ConnectErrorCnt, so a slow
        /// stop does not cause a reconnect.
        /// </summary>
        public static bool stopRoSpec()
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                MSG_STOP_ROSPEC stopROSpec = new MSG_STOP_ROSPEC();
                stopROSpec.MSG_ID = MSG_ID++;
                stopROSpec.ROSpecID = ROSPECID;

                Log_WriteLine("stopRoSpec() executing...");
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + stopROSpec);
                MSG_STOP_ROSPEC_RESPONSE stopResponse = reader.STOP_ROSPEC(stopROSpec, out MSG_ERROR_MESSAGE LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + stopResponse);

                if (stopResponse != null)
                {
                    if (stopResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: stopRoSpec() " + stopResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: stopRoSpec() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("SUCCESS: stopRoSpec() (ignoring Timeout Error.)");
                        return true;
                    }     
                }
                Log_WriteLine("SUCCESS: stopRoSpec()");
                return true;
            }
        }

        /// <summary>
        /// Reads the ROSpecs from the reader and sets status to 'started' when the first one is
        /// Active, and otherwise leaves it 'stopped'. status is set to 'stopped' before anything is
        /// sent, so it reads 'stopped' after a false return as well. monitorKeepAlive calls this
        /// while already holding g_LlrpTrans_Lock.
        /// </summary>
        public static bool getRoSpec(ref string status)
        {
            lock( g_LlrpTrans_Lock ) {
            checkConnect();
                status = "stopped";
                MSG_GET_ROSPECS getRoSpec = new MSG_GET_ROSPECS();
                getRoSpec.MSG_ID = MSG_ID++;
                Log_WriteLine("getRoSpec() executing...");
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + getRoSpec);
                MSG_GET_ROSPECS_RESPONSE getResponse = reader.GET_ROSPECS(getRoSpec, out MSG_ERROR_MESSAGE LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + getResponse);

                if (getResponse != null) {
                    if (getResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: getRoSpec() " + getResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }

                    // Only index 0 of the returned ROSpecs is examined; any other ROSpec on the
                    // reader does not affect status.
                    if (getResponse.ROSpec != null && getResponse.ROSpec[0].CurrentState == ENUM_ROSpecState.Active ) status = "started";
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: getRoSpec() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: getRoSpec() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: getRoSpec() status=" + status);
                return true;
            }
        }


        /// <summary>
        /// Returns a model name derived from the reader's capabilities, or an empty string if the
        /// request fails. The result is 'nec' when no general capabilities are present or the
        /// manufacturer number matches neither value checked below. It is 'speedway' for the first
        /// value, and for the second it is the middle word of the firmware string. 'nec' is also
        /// the value setReaderConfigCommon tests Form1.g_model_name against.
        /// </summary>
        public static string getReaderCapabilities()
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();

                string ret = "nec";
                Log_WriteLine("getReaderCapabilities() executing...");
                MSG_GET_READER_CAPABILITIES m = new MSG_GET_READER_CAPABILITIES();
                m.MSG_ID = MSG_ID++;

                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + m);
                MSG_GET_READER_CAPABILITIES_RESPONSE response = reader.GET_READER_CAPABILITIES(m, out MSG_ERROR_MESSAGE LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + response);

                if (response != null) {
                    if (response.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: getReaderCapabilities() " + response.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return "";
                    }

                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: getReaderCapabilities() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return "";
                    } else {
                        Log_WriteLine("ERROR: getReaderCapabilities() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return "";
                    }
                }
                Log_WriteLine("SUCCESS: getReaderCapabilities()");

                if (response.GeneralDeviceCapabilities != null) {
                    UInt32 DeviceManufacturerName = response.GeneralDeviceCapabilities.DeviceManufacturerName;
                    Log_WriteLine("DeviceManufacturerName=" + DeviceManufacturerName);
                    if (DeviceManufacturerName == 25882) {
                        ret = "speedway";
                    } else if (DeviceManufacturerName == 3158) {
                        string ReaderFirmwareVersion = response.GeneralDeviceCapabilities.ReaderFirmwareVersion;
                        Log_WriteLine("ReaderFirmwareVersion=" + ReaderFirmwareVersion);
                        // The firmware string is split on single spaces, and only a result of
                        // exactly three words is used. For example, 'X Y Z' yields 'Y', while 'X
                        // Y' or 'X Y Z W' leave ret as 'nec'.
                        string[] sTemp = ReaderFirmwareVersion.Split( ' ' );
                        if ( sTemp.Length == 3 ) ret = sTemp[1];
                    }
                }
                Log_WriteLine("SUCCESS: getReaderCapabilities() model_name=" + ret);
                return ret;

            }
        }


        /// <param name="Type2r3w4k5l">2:read,3:write,4:kill,5(Set Lock permission)</param>
        /// <param name="MBank">バンク. 0:予約、1:EPC、2:TID、3:USER, 9(LockDataField)</param>
        /// <param name="startWord_or_Priv">開始ワード。Lock時はLockの種類。</param>
        /// <param name="rwWord">読み込み/書き込みワード数</param>
        /// <param name="access_or_kill_pass">アクセスパスワード or キルパスワード</param>
        /// <param name="filter_str">読み込みEPCのヘキサ文字列。未設定なら全て。</param>
        /// <param name="writeWord">書き込みデータ列16進文字列のワード数はrwWordに等しい。</param>
        public static bool addAccessSpec(int Type2r3w4k5l, int MBank, int startWord_or_Priv, int rwWord, UInt32 access_or_kill_pass, string filter_str, string writeWord)
        {
            // Builds one AccessSpec, ACCESSSPECID bound to ROSPECID, that targets tags whose EPC
            // begins with filter_str and carries one operation chosen by Type2r3w4k5l: 2 read, 3
            // write, 4 kill, 5 lock. Any other type adds no operation. The AccessSpec is added
            // Disabled, so enableAccessSpec must follow, and its results come back inside the tag
            // reports handled by OnReportEvent.
            lock( g_LlrpTrans_Lock ) {
                checkConnect();


                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("addAccessSpec executing... Type2r3w4k5l=" + Type2r3w4k5l);

                MSG_ADD_ACCESSSPEC add_AccessSpec = new MSG_ADD_ACCESSSPEC();
                add_AccessSpec.MSG_ID = MSG_ID++;
                add_AccessSpec.AccessSpec = new PARAM_AccessSpec();
                add_AccessSpec.AccessSpec.AccessSpecID = ACCESSSPECID;	// ユニークなIDで、16bit以下のint32値
                add_AccessSpec.AccessSpec.AntennaID = 0;
                add_AccessSpec.AccessSpec.ProtocolID = ENUM_AirProtocols.EPCGlobalClass1Gen2;
                add_AccessSpec.AccessSpec.CurrentState = ENUM_AccessSpecState.Disabled;
                // Test ID '205x' binds the AccessSpec to ROSPECID - 1 = 122, an ID that addRoSpec
                // never creates.
                if (Form1.G_TESTID == "205x") {
                    add_AccessSpec.AccessSpec.ROSpecID = ROSPECID - 1;      // 不正なROSPECIDを使う。
                } else {
                    add_AccessSpec.AccessSpec.ROSpecID = ROSPECID;          // RoSpecで使ったROSPECIDを使う。
                }

                add_AccessSpec.AccessSpec.AccessSpecStopTrigger = new PARAM_AccessSpecStopTrigger();
                if (Form1.G_TESTID == "206x") {
                    // handleに関連して、N=5再生時に、1件目はAccessSpecが有効で、2件目以降はAccessSpec実行しないための設定。
                    add_AccessSpec.AccessSpec.AccessSpecStopTrigger.AccessSpecStopTrigger = ENUM_AccessSpecStopTriggerType.Operation_Count;
                    // An Operation_Count trigger with value 1 ends the AccessSpec after its first
                    // operation. Every other test ID uses a Null trigger, so the AccessSpec stays
                    // active until it is deleted.
                    add_AccessSpec.AccessSpec.AccessSpecStopTrigger.OperationCountValue = 1;
                } else {
                    add_AccessSpec.AccessSpec.AccessSpecStopTrigger.AccessSpecStopTrigger = ENUM_AccessSpecStopTriggerType.Null;
                    add_AccessSpec.AccessSpec.AccessSpecStopTrigger.OperationCountValue = 0;
                }

                add_AccessSpec.AccessSpec.AccessCommand = new PARAM_AccessCommand();
                add_AccessSpec.AccessSpec.AccessCommand.AirProtocolTagSpec = new UNION_AirProtocolTagSpec();
                PARAM_C1G2TagSpec c1g2TagSpec = new PARAM_C1G2TagSpec();
                c1g2TagSpec.C1G2TargetTag = new PARAM_C1G2TargetTag[1];
                c1g2TagSpec.C1G2TargetTag[0] = new PARAM_C1G2TargetTag();
                // Match true selects tags whose masked memory equals TagData. MB 1 with pointer 32
                // starts the comparison at the first EPC bit, after the CRC and PC words.
                c1g2TagSpec.C1G2TargetTag[0].Match = true;
                c1g2TagSpec.C1G2TargetTag[0].MB = new TwoBits(1);
                c1g2TagSpec.C1G2TargetTag[0].Pointer = 32;
                c1g2TagSpec.C1G2TargetTag[0].TagData = LLRPBitArray.FromHexString( filter_str );
                // The mask has one '1' per data bit, so every bit of filter_str must match. For
                // example, 'ABCD' gives 16 bits of TagData and the mask 1111111111111111.
                c1g2TagSpec.C1G2TargetTag[0].TagMask = LLRPBitArray.FromBinString( getTagMask( filter_str ) );

                add_AccessSpec.AccessSpec.AccessCommand.AirProtocolTagSpec.Add( c1g2TagSpec );

                switch( Type2r3w4k5l ) {
                    case 2:	// Read
                        add_AccessSpec.AccessSpec.AccessCommand.AccessCommandOpSpec = new UNION_AccessCommandOpSpec();
                        PARAM_C1G2Read c1g2Read = new PARAM_C1G2Read();
                        c1g2Read.AccessPassword = access_or_kill_pass;
                        c1g2Read.MB = new TwoBits((UInt16)MBank);
                        c1g2Read.WordPointer = (UInt16)startWord_or_Priv;
                        c1g2Read.WordCount = (UInt16)rwWord;
                        // OnReportEvent reads OpSpecID back from the result. Setting it to the
                        // bank number means a TID read (MBank 2) comes back with OpSpecID 2, so
                        // the caller can tell which bank a result came from.
                        c1g2Read.OpSpecID = (UInt16)MBank;
                        add_AccessSpec.AccessSpec.AccessCommand.AccessCommandOpSpec.Add( c1g2Read );
                        break;
                    case 3:	// Write
                        add_AccessSpec.AccessSpec.AccessCommand.AccessCommandOpSpec = new UNION_AccessCommandOpSpec();
                        PARAM_C1G2Write c1g2Write = new PARAM_C1G2Write();
                        c1g2Write.AccessPassword = access_or_kill_pass;
                        c1g2Write.MB = new TwoBits((UInt16)MBank);
                        c1g2Write.WordPointer = (UInt16)startWord_or_Priv;
                        // The words to write come from writeWord. Each 4 hex digits make one
                        // 16-bit word, so '12345678' writes two words starting at WordPointer in
                        // bank MBank.
                        c1g2Write.WriteData = UInt16Array.FromHexString( writeWord );
                        c1g2Write.OpSpecID = (UInt16)MBank;
                        add_AccessSpec.AccessSpec.AccessCommand.AccessCommandOpSpec.Add( c1g2Write );
                        break;
                    case 4:	// Kill
                        add_AccessSpec.AccessSpec.AccessCommand.AccessCommandOpSpec = new UNION_AccessCommandOpSpec();
                        PARAM_C1G2Kill c1g2Kill = new PARAM_C1G2Kill();
                        // A kill uses only the kill password; MBank here supplies just the
                        // OpSpecID that comes back in the report.
                        c1g2Kill.KillPassword = access_or_kill_pass;
                        c1g2Kill.OpSpecID = (UInt16)MBank;
                        add_AccessSpec.AccessSpec.AccessCommand.AccessCommandOpSpec.Add( c1g2Kill );
                        break;
                    case 5:	// Set Lock Permission
                        add_AccessSpec.AccessSpec.AccessCommand.AccessCommandOpSpec = new UNION_AccessCommandOpSpec();
                        PARAM_C1G2Lock c1g2Lock = new PARAM_C1G2Lock();
                        c1g2Lock.AccessPassword = access_or_kill_pass;
                        c1g2Lock.OpSpecID = (UInt16)MBank;
                        c1g2Lock.C1G2LockPayload = new PARAM_C1G2LockPayload[1];
                        PARAM_C1G2LockPayload lockPayload = new PARAM_C1G2LockPayload();
                        // For a lock, MBank and startWord_or_Priv are cast straight to the LTK
                        // enums for data field and privilege, so their numbers must follow those
                        // enums' numbering.
                        lockPayload.DataField = (ENUM_C1G2LockDataField)(MBank);
                        lockPayload.Privilege = (ENUM_C1G2LockPrivilege)(startWord_or_Priv);
                        c1g2Lock.C1G2LockPayload[0] = lockPayload;
                        add_AccessSpec.AccessSpec.AccessCommand.AccessCommandOpSpec.Add( c1g2Lock );
                        break;
                }

                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + add_AccessSpec);
                // On success the AccessSpec exists on the reader but does nothing until
                // enableAccessSpec is called and ROSPECID is running.
                MSG_ADD_ACCESSSPEC_RESPONSE addResponse = reader.ADD_ACCESSSPEC(add_AccessSpec, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + addResponse);

                if (addResponse != null) {
                    if (addResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: addAccessSpec " + addResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: addAccessSpec " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: addAccessSpec Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: addAccessSpec");
                return true;
            }
        }

        /// <summary>
        /// Builds a binary mask with four '1' characters for each input character, matching
        /// FromHexString's 4 bits per hex digit. For example, 'ABCD' gives sixteen ones. Characters
        /// are not checked, so any string of length n yields 4n ones.
        /// </summary>
        private static string getTagMask(string str)
        {
            string ret = "";
            for (int ii=0;ii<str.Length;ii++) {		// hex_str.Length = 文字数x４bit
                ret += "1111";
            }
            return ret;
        }



        /// <summary>
        /// Enables ACCESSSPECID. From then on, the AccessSpec's operation is attempted on matching
        /// tags seen while its ROSpec is active.
        /// </summary>
        public static bool enableAccessSpec()
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();
                MSG_ERROR_MESSAGE LLRP_ERROR;
                Log_WriteLine("enableAccessSpec() executing...");

                MSG_ENABLE_ACCESSSPEC enableAccessSpec = new MSG_ENABLE_ACCESSSPEC();
                enableAccessSpec.MSG_ID = MSG_ID++;
                enableAccessSpec.AccessSpecID = ACCESSSPECID;
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + enableAccessSpec);
                // If addAccessSpec failed or the AccessSpec was deleted, the reader answers with
                // an error status here, and that counts toward a reconnect.
                MSG_ENABLE_ACCESSSPEC_RESPONSE enableResponse = reader.ENABLE_ACCESSSPEC(enableAccessSpec, out LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + enableResponse);

                if (enableResponse != null)
                {
                    if (enableResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: enableAccessSpec() " + enableResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: enableAccessSpec() " + LLRP_ERROR);
                        Log_WriteLine(LLRP_ERROR.ToString());
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: enableAccessSpec() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: enableAccessSpec()");
                return true;
            }
        }

        /// <summary>
        /// Deletes with AccessSpecID 0, which LLRP defines as all AccessSpecs on the reader, not
        /// only ACCESSSPECID.
        /// </summary>
        public static bool deleteAccessSpec()
        {
            lock( g_LlrpTrans_Lock ) {
                checkConnect();
                MSG_DELETE_ACCESSSPEC delAccessSpec = new MSG_DELETE_ACCESSSPEC();
                delAccessSpec.MSG_ID = MSG_ID++;

                delAccessSpec.AccessSpecID = 0;
                Log_WriteLine("deleteAccessSpec() executing...");
                if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + delAccessSpec);
                MSG_DELETE_ACCESSSPEC_RESPONSE delResponse = reader.DELETE_ACCESSSPEC(delAccessSpec, out MSG_ERROR_MESSAGE LLRP_ERROR, LLRP_TIMEOUT_MS);
                if (xml_debug_flg == 1) Log_WriteLine("RESP_XML=" + delResponse);

                if (delResponse != null)
                {
                    if (delResponse.LLRPStatus.StatusCode != ENUM_StatusCode.M_Success) {
                        Log_WriteLine("ERROR: deleteAccessSpec() " + delResponse.LLRPStatus.StatusCode);
                        g_ConnectErrorCnt++;
                        return false;
                    }
                } else {
                    if (LLRP_ERROR != null) {
                        Log_WriteLine("ERROR: deleteAccessSpec() " + LLRP_ERROR);
                        g_ConnectErrorCnt++;
                        return false;
                    } else {
                        Log_WriteLine("ERROR: deleteAccessSpec() Timeout Error.");
                        g_ConnectErrorCnt++;
                        return false;
                    }     
                }
                Log_WriteLine("SUCCESS: deleteAccessSpec()");
                return true;
            }
        }

        /// <summary>
        /// A watchdog step. It flags the connection as failed when no keepalive has arrived for
        /// over 15000 ms. It then queries the ROSpec state and clears Form1.g_readstatus when the
        /// reader reports stopped while the form still has reading on. Because getRoSpec begins
        /// with checkConnect, a timeout flagged here leads to a close and reopen within this same
        /// call.
        /// </summary>
        public static void monitorKeepAlive()
        {
            long tick = Form1.GetTickCount();

            // A lasttime of 0 skips the test, so no timeout is raised before a connection's first
            // keepalive or after readerClose. For example, if CalcTickSpan returns 16000 ms, that
            // exceeds 15000 and the counter goes from 0 to 1.
            if (g_OnKeepAlive_lasttime != 0 &&
                Form1.CalcTickSpan(tick, g_OnKeepAlive_lasttime) > 15 * 1000) {	// onTimerで監視するから1倍あれば十分だ。

                if (g_ConnectErrorCnt == 0) {	// 以前に失敗していなければ失敗とする。
                    g_ConnectErrorCnt++;	// 15sec間、ReceivedMessageHandler()が来ないと、
                                            // onTimer()でreadrCloseとreadrOpenが動く。
                    Log_WriteLine("ERROR: monitorKeepAlive() g_OnKeepAlive_lasttime > 15000 ");
                }

            }
            string status;

            // GetRoSpecを実行して、ステータスがstoppedだが、リーダーONなら、リーダーをOFFにする。
            lock ( g_LlrpTrans_Lock ) {
                status = "";
                // The outer lock keeps the state query and the g_readstatus update together, and
                // getRoSpec takes the same lock again, which the re-entrant C# lock allows.
                if (getRoSpec( ref status ))  {
                    // Only the 1-to-0 direction is corrected; an Active ROSpec with g_readstatus 0
                    // is left alone, and a failed getRoSpec changes nothing.
                    if (status == "stopped" && Form1.g_readstatus == 1) {
                        Log_WriteLine("ERROR: monitorKeepAlive() changed g_readstatus from 1 to 0.");
                        Form1.g_readstatus = 0;
                    }
                }
            }
        }




        // Reader からの KeepAlive を受けて ACK を返す。
        private static void OnKeepAlive(MSG_KEEPALIVE msg)
        {
            // Any exception, including one from KEEPALIVE_ACK on a broken connection, is caught
            // and logged, so it does not propagate out of the handler.
            try {

                lock(g_LlrpTrans_Lock) {
                    Log_WriteLine("OnKeepAlive() start... ");
                    // The arrival time is recorded before the ACK is sent, so the keepalive counts
                    // as received even if the ACK fails; the ACK's error output is not checked.
                    g_OnKeepAlive_lasttime = Form1.GetTickCount();
                    MSG_KEEPALIVE_ACK ack = new MSG_KEEPALIVE_ACK();
                    // The ACK takes its ID from the same counter as the requests. That is why this
                    // runs under g_LlrpTrans_Lock and waits for any request in progress to finish.
                    ack.MSG_ID = MSG_ID++;
                    if (xml_debug_flg == 1) Log_WriteLine("SEND_XML=" + ack);
                    reader.KEEPALIVE_ACK(ack, out MSG_ERROR_MESSAGE error, LLRP_TIMEOUT_MS);
                    Log_WriteLine("OnKeepAlive() end");
                }
            }
            catch {
                Log_WriteLine("OnKeepAlive() Excection Error.");
            }
        }

        // You need to add this function as an OnReportEvent delegate to receive the tag report from the Reader.
        private static void OnReportEvent(MSG_RO_ACCESS_REPORT msg)
        {

            // Each report can carry several tags, and reports are handled one at a time under
            // their own lock. For each entry with an EPC, it formats the EPC with hyphens and
            // reads antenna, channel and RSSI (0 when absent). It then takes one of two paths on
            // Form1.g_readstatus. 1 means inventory: the tag is logged to CSV and the tag list is
            // updated. Any other value means an access run: the single OpSpec result is recorded
            // in Form1's shared access fields.
            lock( g_OnReportEvent_Lock ) {
                // 1msg中に、複数のEpcIDが含まれていたので、メソッド内で繰り返します。
                if (msg == null || msg.TagReportData == null) {
                    Log_WriteLine("OnReportEvent() msg==null");
                    return;
                }
                Log_WriteLine("OnReportEvent() start... " + Form1.g_readstatus + " msg.TagReportData.Count=" + msg.TagReportData.Length);
                if (xml_debug_flg == 1) Log_WriteLine("REPORT_XML=" + msg);

                for (int ii = 0; ii < msg.TagReportData.Length; ii++)
                {
                    // Entries without any EPC parameter are skipped entirely, and only the first
                    // EPC parameter of each entry is used.
                    if (msg.TagReportData[ii].EPCParameter.Count > 0)
                    {
                        int ant = 0;
                        int ch = 0;
                        int rssi = 0;

                        string Epc;
                        // A 96-bit EPC and a variable-length EPCData both end up as a hex string;
                        // addHaifun2HexString then groups it into 4-digit blocks.
                        if ( msg.TagReportData[ii].EPCParameter[0].GetType() == typeof(PARAM_EPC_96) ) {
                            Epc = addHaifun2HexString( ((PARAM_EPC_96)msg.TagReportData[ii].EPCParameter[0]).EPC.ToHexString() );
                        } else {
                            Epc = addHaifun2HexString( ((PARAM_EPCData)msg.TagReportData[ii].EPCParameter[0]).EPC.ToHexString() );
                        }

                        if (msg.TagReportData[ii].AntennaID != null) ant = msg.TagReportData[ii].AntennaID.AntennaID;
                        if (msg.TagReportData[ii].ChannelIndex != null) ch = msg.TagReportData[ii].ChannelIndex.ChannelIndex;
                        // PeakRSSI is multiplied by 10 in integer arithmetic, so -62 becomes -620
                        // before it is passed to the tag list.
                        if (msg.TagReportData[ii].PeakRSSI != null) rssi = msg.TagReportData[ii].PeakRSSI.PeakRSSI * 10;
                        if (Form1.g_readstatus == 1) {
                            int read_OpSpecID = 0;
                            string read_data = "";
                            // A result is decoded only when exactly one OpSpec result is attached
                            // and it is a read result. With none, several, or another type,
                            // read_data stays empty and read_OpSpecID stays 0, but the tag is
                            // still recorded.
                            if (msg.TagReportData[ii].AccessCommandOpSpecResult != null) {
                                if (msg.TagReportData[ii].AccessCommandOpSpecResult.Count == 1) {
                                    if (msg.TagReportData[ii].AccessCommandOpSpecResult[0].GetType() == typeof(PARAM_C1G2ReadOpSpecResult)) {
                                        PARAM_C1G2ReadOpSpecResult readResult = (PARAM_C1G2ReadOpSpecResult)msg.TagReportData[ii].AccessCommandOpSpecResult[0];
                                        read_OpSpecID = readResult.OpSpecID;
                                        if (readResult.Result == ENUM_C1G2ReadResultType.Success) {
                                            read_data = readResult.ReadData.ToHexWordString().Replace(" ", "");	// スペース区切り１ワードを、スペースなしの連続に替える
                                            Log_WriteLine("OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " read_data=" + read_data + " read_OpSpecID=" + read_OpSpecID);
                                        } else {
                                            // On a failed read, the name of the result enum
                                            // replaces the data, so the failure reason is what
                                            // gets passed on as read_data.
                                            read_data = readResult.Result.ToString();
                                            Log_WriteLine("ERROR: OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " read_Result=" + readResult.Result.ToString());
                                        }
                                    }
                                }
                            }
                            // The tag is recorded whether or not an access result was present or
                            // succeeded.
                            Form1.Csv_WriteLine_static(Epc, ant );
                            Form1.update_taglist_from_getlist(Epc, rssi, 0, ant, ch, read_data, read_OpSpecID);
                        } else {
                            // Access path: nothing goes to the CSV or the tag list here, and only
                            // Form1.g_accessData and g_access_1success_flg change. With several
                            // tags in one report, they end up holding the values from the last tag
                            // handled. This method only ever sets g_access_1success_flg to 1,
                            // never back to 0.
                            int Kbank_OpSpecID = 0;
                            string access_data = "";
                            if (msg.TagReportData[ii].AccessCommandOpSpecResult != null) {
                                if (msg.TagReportData[ii].AccessCommandOpSpecResult.Count == 1) {
                                    if (msg.TagReportData[ii].AccessCommandOpSpecResult[0].GetType() == typeof(PARAM_C1G2ReadOpSpecResult)) {
                                        PARAM_C1G2ReadOpSpecResult readResult = (PARAM_C1G2ReadOpSpecResult)msg.TagReportData[ii].AccessCommandOpSpecResult[0];
                                        Kbank_OpSpecID = readResult.OpSpecID;
                                        if (readResult.Result == ENUM_C1G2ReadResultType.Success) {
                                            access_data = readResult.ReadData.ToHexWordString().Replace(" ", "");	// スペース区切り１ワードを、スペースなしの連続に替える
                                            Log_WriteLine("OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " access_data=" + access_data + " OpSpecID=" + Kbank_OpSpecID);
                                            Form1.g_access_1success_flg = 1;
                                        } else {
                                            access_data = readResult.Result.ToString();
                                            Log_WriteLine("ERROR: OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " read_Result=" + readResult.Result.ToString());
                                        }
                                        // For reads, g_accessData gets either the hex data or the
                                        // failure name. For write, kill and lock results, success
                                        // leaves access_data empty, and only a failure puts the
                                        // result name there.
                                        Form1.g_accessData = access_data;
                                    } else if (msg.TagReportData[ii].AccessCommandOpSpecResult[0].GetType() == typeof(PARAM_C1G2WriteOpSpecResult)) {
                                        PARAM_C1G2WriteOpSpecResult writeResult = (PARAM_C1G2WriteOpSpecResult)msg.TagReportData[ii].AccessCommandOpSpecResult[0];
                                        Kbank_OpSpecID = writeResult.OpSpecID;
                                        if (writeResult.Result == ENUM_C1G2WriteResultType.Success) {
                                            Log_WriteLine("OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " write_success. OpSpecID=" + Kbank_OpSpecID);
                                            Form1.g_access_1success_flg = 1;
                                        } else {
                                            access_data = writeResult.Result.ToString();
                                            Log_WriteLine("ERROR: OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " write_Result=" + writeResult.Result.ToString());
                                        }
                                        Form1.g_accessData = access_data;
                                    } else if (msg.TagReportData[ii].AccessCommandOpSpecResult[0].GetType() == typeof(PARAM_C1G2KillOpSpecResult)) {
                                        PARAM_C1G2KillOpSpecResult killResult = (PARAM_C1G2KillOpSpecResult)msg.TagReportData[ii].AccessCommandOpSpecResult[0];
                                        Kbank_OpSpecID = killResult.OpSpecID;
                                        if (killResult.Result == ENUM_C1G2KillResultType.Success) {
                                            Log_WriteLine("OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " kill_success. OpSpecID=" + Kbank_OpSpecID);
                                            Form1.g_access_1success_flg = 1;
                                        } else {
                                            access_data = killResult.Result.ToString();
                                            Log_WriteLine("ERROR: OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " kill_Result=" + killResult.Result.ToString());
                                        }
                                        Form1.g_accessData = access_data;
                                    } else if (msg.TagReportData[ii].AccessCommandOpSpecResult[0].GetType() == typeof(PARAM_C1G2LockOpSpecResult)) {
                                        PARAM_C1G2LockOpSpecResult lockResult = (PARAM_C1G2LockOpSpecResult)msg.TagReportData[ii].AccessCommandOpSpecResult[0];
                                        Kbank_OpSpecID = lockResult.OpSpecID;
                                        if (lockResult.Result == ENUM_C1G2LockResultType.Success) {
                                            Log_WriteLine("OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " lockp_success. OpSpecID=" + Kbank_OpSpecID);
                                            Form1.g_access_1success_flg = 1;
                                        } else {
                                            access_data = lockResult.Result.ToString();
                                            Log_WriteLine("ERROR: OnReportEvent() " + Form1.g_readstatus + " Epc=" + Epc + " lockp_Result=" + lockResult.Result.ToString());
                                        }
                                        Form1.g_accessData = access_data;
                                    }
                                }
                            }
                        }
                    }
                }

                Log_WriteLine("OnReportEvent() end");
            }
        }

        // Epc 文字列を4文字毎にハイフンで区切る。
        private static string addHaifun2HexString( string before_str )
        {
            // Splits a hex EPC into groups of four separated by '-': '30001234ABCD' becomes
            // '3000-1234-ABCD'. Strings that are not hex, empty, of odd length, or whose length is
            // not a multiple of 4 are returned unchanged. For example, '300012' passes the hex
            // check because 6 is even, but it fails the multiple-of-4 test and is logged.
            string after_str = "";
            if (!checkHexStr(before_str)) return before_str;
            if (before_str.Length % 4 != 0) {
                Log_WriteLine("addHaifun2HexString() Length NG=" + before_str.Length );
                return before_str;
            }
            for (int i=0;i<before_str.Length / 4; i++ ) {
                // after_str is empty only before the first group is appended, which keeps a hyphen
                // from appearing in front of the first group.
                if (after_str == "") {
                    after_str += before_str.Substring(i * 4, 4);
                } else {
                    after_str = after_str + "-" + before_str.Substring(i * 4, 4);
                }

            }
            return after_str;
        }


        // hex文字列かどうか判定する
        private static bool checkHexStr(string hex_str)
        {
            // Empty strings fail here, and so do strings with an odd number of characters.
            // Uri.IsHexDigit then accepts only 0-9, a-f and A-F, so for example 'ABCG' fails on
            // its last character.
            if (hex_str.Length == 0) return false;
            if (hex_str.Length % 2 == 1) return false;			// 2文字毎に分かれないなら、asciiじゃない
            foreach (char c in hex_str) {
                if(!Uri.IsHexDigit(c))
                    return false;
            }
            return true;
        }
    }
}
