// Stand-in for the LLRP reader (RWHL2006 model, manufacturer 3158) that the program's
// LlrpClient talks to: own code written from HTTPClient_demo/src/LlrpClient.cs.
// Usage: mono LlrpReader.exe TAGFILE [PORT]   (listens on 127.0.0.1:PORT, default 5084)
// GPI inputs come from gpi.txt beside TAGFILE, reread at every request: "0 0 0 0 0 0" (ports 1..6).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace LlrpReader
{
    class AccessEntry
    {
        public PARAM_AccessSpec Spec;
        public int Count;
    }

    static class Program
    {
        const int Ports = 6;
        const int ReportMs = 200;
        const int MaxTransmitPower = 131;    // 1..81 = 10.0..30.0 dBm, 82..131 = 0..9.9 dBm
        const int MaxChannel = 50;

        static readonly object Sync = new object();
        static string tagPath;
        static string gpiPath;
        static DateTime tagStamp;
        static List<Tag> tags = new List<Tag>();

        static List<PARAM_ROSpec> roSpecs = new List<PARAM_ROSpec>();
        static List<AccessEntry> accessSpecs = new List<AccessEntry>();
        static UInt16[] channel = new UInt16[Ports + 1];
        static PARAM_C1G2Filter[] filter;
        static PARAM_ROReportSpec reportSpec;
        static PARAM_KeepaliveSpec keepalive;
        static bool[] gpiConfig = new bool[Ports + 1];
        static bool[] gpo = new bool[Ports + 1];

        static NetworkStream client;
        static readonly object sendLock = new object();
        static UInt32 readerMsgId = 1;
        static DateTime roStarted, lastReport, lastKeepalive;

        static int Main(string[] args)
        {
            tagPath = Path.GetFullPath(args.Length > 0 ? args[0] : "tags.txt");
            gpiPath = Path.Combine(Path.GetDirectoryName(tagPath), "gpi.txt");
            int port = args.Length > 1 ? int.Parse(args[1]) : 5084;
            FactoryReset();
            LoadTagsIfChanged();

            // It listens on the loopback address only. Unlike a reader on a network, it accepts
            // clients from the same machine only.
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("LlrpReader: listening on 127.0.0.1:" + port + ", " + tags.Count + " tags from " + tagPath);
            new Thread(Ticker) { IsBackground = true }.Start();
            while (true)
            {
                TcpClient c = listener.AcceptTcpClient();
                new Thread(() => Serve(c)) { IsBackground = true }.Start();
            }
        }

        // ---- connection ----

        static void Serve(TcpClient c)
        {
            c.NoDelay = true;
            NetworkStream s = c.GetStream();
            lock (Sync)
            {
                bool busy = client != null;
                MSG_READER_EVENT_NOTIFICATION ev = new MSG_READER_EVENT_NOTIFICATION();
                ev.MSG_ID = readerMsgId++;
                ev.ReaderEventNotificationData = new PARAM_ReaderEventNotificationData();
                ev.ReaderEventNotificationData.ConnectionAttemptEvent = new PARAM_ConnectionAttemptEvent();
                ev.ReaderEventNotificationData.ConnectionAttemptEvent.Status = busy
                    ? ENUM_ConnectionAttemptStatusType.Failed_A_Client_Initiated_Connection_Already_Exists
                    : ENUM_ConnectionAttemptStatusType.Success;
                Send(s, ev);
                if (busy)
                {
                    Console.WriteLine("LlrpReader: refused a second connection");
                    c.Close();
                    return;
                }
                client = s;
                lastKeepalive = DateTime.Now;
            }
            Console.WriteLine("LlrpReader: client connected");
            try
            {
                while (true)
                {
                    Message m = Message.ReadFrom(s);
                    if (m == null) break;
                    Message r;
                    lock (Sync)
                    {
                        try
                        {
                            r = Handle(m);
                        }
                        catch (Exception e)
                        {
                            MSG_ERROR_MESSAGE err = new MSG_ERROR_MESSAGE();
                            err.LLRPStatus = Status(ENUM_StatusCode.M_ParameterError, e.Message);
                            r = err;
                        }
                    }
                    if (r != null)
                    {
                        r.MSG_ID = m.MSG_ID;
                        Send(s, r);
                    }
                    if (m is MSG_CLOSE_CONNECTION) break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("LlrpReader: connection error: " + e.Message);
            }
            lock (Sync)
            {
                if (client == s) client = null;
            }
            c.Close();
            Console.WriteLine("LlrpReader: client disconnected");
        }

        static void Send(NetworkStream s, Message m)
        {
            try
            {
                lock (sendLock)
                {
                    Message.WriteTo(s, m);
                }
            }
            catch (Exception)
            {
                lock (Sync)
                {
                    if (client == s) client = null;
                }
            }
        }

        static void SendToClient(Message m)
        {
            m.MSG_ID = readerMsgId++;
            if (client != null) Send(client, m);
        }

        static PARAM_LLRPStatus Status(ENUM_StatusCode code, string text)
        {
            PARAM_LLRPStatus s = new PARAM_LLRPStatus();
            s.StatusCode = code;
            s.ErrorDescription = text;
            if (code != ENUM_StatusCode.M_Success) Console.WriteLine("LlrpReader: " + code + " " + text);
            return s;
        }

        static PARAM_LLRPStatus Ok()
        {
            return Status(ENUM_StatusCode.M_Success, "");
        }

        // ---- requests (called under Sync) ----

        static Message Handle(Message m)
        {
            if (m is MSG_KEEPALIVE_ACK)
            {
                Console.WriteLine("LlrpReader: keepalive acknowledged");
                return null;
            }
            if (m is MSG_CLOSE_CONNECTION) return Response<MSG_CLOSE_CONNECTION_RESPONSE>(Ok());
            if (m is MSG_GET_READER_CAPABILITIES)
            {
                // The response always holds just the general device capabilities, whatever data
                // the request asks for. LLRP readers also report LLRP, regulatory and air-protocol
                // capabilities, and this stub never sends them.
                MSG_GET_READER_CAPABILITIES_RESPONSE r = Response<MSG_GET_READER_CAPABILITIES_RESPONSE>(Ok());
                r.GeneralDeviceCapabilities = new PARAM_GeneralDeviceCapabilities();
                r.GeneralDeviceCapabilities.DeviceManufacturerName = 3158;
                r.GeneralDeviceCapabilities.ModelName = 2006;
                r.GeneralDeviceCapabilities.ReaderFirmwareVersion = "7.0.0 RWHL2006_r_v7 LlrpReader-stub";
                r.GeneralDeviceCapabilities.MaxNumberOfAntennaSupported = Ports;
                return r;
            }
            if (m is MSG_GET_READER_CONFIG) return GetConfig((MSG_GET_READER_CONFIG)m);
            if (m is MSG_SET_READER_CONFIG) return Response<MSG_SET_READER_CONFIG_RESPONSE>(SetConfig((MSG_SET_READER_CONFIG)m));
            if (m is MSG_ADD_ROSPEC) return Response<MSG_ADD_ROSPEC_RESPONSE>(AddRoSpec(((MSG_ADD_ROSPEC)m).ROSpec));
            if (m is MSG_DELETE_ROSPEC) return Response<MSG_DELETE_ROSPEC_RESPONSE>(RoSpecState(((MSG_DELETE_ROSPEC)m).ROSpecID, null));
            // Enabling only moves a Disabled ROSpec to Inactive, and its start trigger is never
            // read. In LLRP, an ROSpec with an Immediate start trigger begins as soon as it is
            // enabled. Here inventory begins only after START_ROSPEC.
            if (m is MSG_ENABLE_ROSPEC) return Response<MSG_ENABLE_ROSPEC_RESPONSE>(RoSpecState(((MSG_ENABLE_ROSPEC)m).ROSpecID, ENUM_ROSpecState.Disabled));
            if (m is MSG_START_ROSPEC) return Response<MSG_START_ROSPEC_RESPONSE>(StartRoSpec(((MSG_START_ROSPEC)m).ROSpecID));
            if (m is MSG_STOP_ROSPEC)
            {
                UInt32 id = ((MSG_STOP_ROSPEC)m).ROSpecID;
                return Response<MSG_STOP_ROSPEC_RESPONSE>(id == 0 ? Status(ENUM_StatusCode.M_FieldError, "ROSpecID 0") : RoSpecState(id, ENUM_ROSpecState.Active));
            }
            if (m is MSG_GET_ROSPECS)
            {
                MSG_GET_ROSPECS_RESPONSE r = Response<MSG_GET_ROSPECS_RESPONSE>(Ok());
                r.ROSpec = roSpecs.Count > 0 ? roSpecs.ToArray() : null;
                return r;
            }
            if (m is MSG_ADD_ACCESSSPEC) return Response<MSG_ADD_ACCESSSPEC_RESPONSE>(AddAccessSpec(((MSG_ADD_ACCESSSPEC)m).AccessSpec));
            if (m is MSG_ENABLE_ACCESSSPEC) return Response<MSG_ENABLE_ACCESSSPEC_RESPONSE>(AccessSpecState(((MSG_ENABLE_ACCESSSPEC)m).AccessSpecID, true));
            if (m is MSG_DELETE_ACCESSSPEC) return Response<MSG_DELETE_ACCESSSPEC_RESPONSE>(AccessSpecState(((MSG_DELETE_ACCESSSPEC)m).AccessSpecID, false));
            // Any message not matched above gets an unsupported-message error. This includes
            // DISABLE_ROSPEC, DISABLE_ACCESSSPEC and GET_ACCESSSPECS, which LLRP defines.
            MSG_ERROR_MESSAGE err = new MSG_ERROR_MESSAGE();
            err.LLRPStatus = Status(ENUM_StatusCode.M_UnsupportedMessage, m.GetType().Name + " is not supported");
            return err;
        }

        // Every response message carries its LLRPStatus in a field of that name.
        static T Response<T>(PARAM_LLRPStatus status) where T : Message, new()
        {
            T r = new T();
            typeof(T).GetField("LLRPStatus").SetValue(r, status);
            return r;
        }

        // ROSpecs (id 0 = all) in state 'from' become Inactive (enable: from Disabled, stop: from
        // Active); from null deletes them.
        static PARAM_LLRPStatus RoSpecState(UInt32 id, ENUM_ROSpecState? from)
        {
            List<PARAM_ROSpec> found = FindRoSpecs(id);
            if (found.Count == 0 && id != 0) return Status(ENUM_StatusCode.M_FieldError, "no ROSpec " + id);
            foreach (PARAM_ROSpec ro in found)
            {
                if (from == null) roSpecs.Remove(ro);
                else if (ro.CurrentState == from) ro.CurrentState = ENUM_ROSpecState.Inactive;
            }
            return Ok();
        }

        static PARAM_LLRPStatus AccessSpecState(UInt32 id, bool enable)
        {
            List<AccessEntry> found = FindAccessSpecs(id);
            if (found.Count == 0 && id != 0) return Status(ENUM_StatusCode.M_FieldError, "no AccessSpec " + id);
            foreach (AccessEntry a in found)
            {
                if (enable) a.Spec.CurrentState = ENUM_AccessSpecState.Active;
                else accessSpecs.Remove(a);
            }
            return Ok();
        }

        static List<PARAM_ROSpec> FindRoSpecs(UInt32 id)
        {
            return roSpecs.FindAll(ro => id == 0 || ro.ROSpecID == id);
        }

        static List<AccessEntry> FindAccessSpecs(UInt32 id)
        {
            return accessSpecs.FindAll(a => id == 0 || a.Spec.AccessSpecID == id);
        }

        static void FactoryReset()
        {
            roSpecs.Clear();
            accessSpecs.Clear();
            for (int i = 0; i <= Ports; i++)
            {
                channel[i] = 1;
                gpiConfig[i] = false;
                gpo[i] = false;
            }
            filter = null;
            keepalive = null;
            reportSpec = new PARAM_ROReportSpec();
            reportSpec.ROReportTrigger = ENUM_ROReportTriggerType.Upon_N_Tags_Or_End_Of_ROSpec;
            reportSpec.N = 0;
            reportSpec.TagReportContentSelector = new PARAM_TagReportContentSelector();
            reportSpec.TagReportContentSelector.EnableAntennaID = true;
            reportSpec.TagReportContentSelector.EnableChannelIndex = true;
            reportSpec.TagReportContentSelector.EnablePeakRSSI = true;
        }

        /// <summary>
        /// Only the GPI and GPO sections are ever filled, and always for all six ports. A request
        /// for All or for any other section returns no antenna, report or keepalive settings. The
        /// antenna and port numbers an LLRP request can name are not looked at.
        /// </summary>
        static MSG_GET_READER_CONFIG_RESPONSE GetConfig(MSG_GET_READER_CONFIG m)
        {
            MSG_GET_READER_CONFIG_RESPONSE r = Response<MSG_GET_READER_CONFIG_RESPONSE>(Ok());
            bool all = m.RequestedData == ENUM_GetReaderConfigRequestedData.All;
            if (all || m.RequestedData == ENUM_GetReaderConfigRequestedData.GPIPortCurrentState)
            {
                bool[] gpi = ReadGpi();
                r.GPIPortCurrentState = new PARAM_GPIPortCurrentState[Ports];
                for (int i = 1; i <= Ports; i++)
                {
                    PARAM_GPIPortCurrentState g = new PARAM_GPIPortCurrentState();
                    g.GPIPortNum = (UInt16)i;
                    g.Config = gpiConfig[i];
                    g.State = !gpiConfig[i] ? ENUM_GPIPortState.Unknown : gpi[i] ? ENUM_GPIPortState.High : ENUM_GPIPortState.Low;
                    r.GPIPortCurrentState[i - 1] = g;
                }
            }
            if (all || m.RequestedData == ENUM_GetReaderConfigRequestedData.GPOWriteData)
            {
                r.GPOWriteData = new PARAM_GPOWriteData[Ports];
                for (int i = 1; i <= Ports; i++)
                {
                    r.GPOWriteData[i - 1] = new PARAM_GPOWriteData();
                    r.GPOWriteData[i - 1].GPOPortNumber = (UInt16)i;
                    r.GPOWriteData[i - 1].GPOData = gpo[i];
                }
            }
            return r;
        }

        static bool[] ReadGpi()
        {
            bool[] v = new bool[Ports + 1];
            if (!File.Exists(gpiPath)) return v;
            string[] f = File.ReadAllText(gpiPath).Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < f.Length && i < Ports; i++)
            {
                v[i + 1] = f[i] == "1";
            }
            return v;
        }

        // Checks everything first, so that a refused message changes nothing.
        static PARAM_LLRPStatus SetConfig(MSG_SET_READER_CONFIG m)
        {
            if (m.AntennaConfiguration != null)
            {
                foreach (PARAM_AntennaConfiguration a in m.AntennaConfiguration)
                {
                    if (a == null || a.AntennaID > Ports) return Status(ENUM_StatusCode.A_OutOfRange, "AntennaID");
                    if (a.RFTransmitter != null && (a.RFTransmitter.TransmitPower < 1 || a.RFTransmitter.TransmitPower > MaxTransmitPower)) return Status(ENUM_StatusCode.A_OutOfRange, "TransmitPower " + a.RFTransmitter.TransmitPower);
                    if (a.RFTransmitter != null && a.RFTransmitter.ChannelIndex > MaxChannel) return Status(ENUM_StatusCode.A_OutOfRange, "ChannelIndex " + a.RFTransmitter.ChannelIndex);
                }
            }
            if (m.GPIPortCurrentState != null)
            {
                foreach (PARAM_GPIPortCurrentState g in m.GPIPortCurrentState)
                {
                    if (g == null || g.GPIPortNum < 1 || g.GPIPortNum > Ports) return Status(ENUM_StatusCode.A_OutOfRange, "GPIPortNum");
                }
            }
            if (m.GPOWriteData != null)
            {
                foreach (PARAM_GPOWriteData g in m.GPOWriteData)
                {
                    if (g == null || g.GPOPortNumber < 1 || g.GPOPortNumber > Ports) return Status(ENUM_StatusCode.A_OutOfRange, "GPOPortNumber");
                }
            }

            if (m.ResetToFactoryDefault) FactoryReset();
            if (m.AntennaConfiguration != null)
            {
                foreach (PARAM_AntennaConfiguration a in m.AntennaConfiguration)
                {
                    // Of the antenna settings, only ChannelIndex and the C1G2 filter are kept.
                    // TransmitPower is range-checked above but never stored, and HopTableID is
                    // ignored, so neither changes which tags are seen or what is reported.
                    for (int i = 1; i <= Ports && a.RFTransmitter != null; i++)
                    {
                        if (a.AntennaID == 0 || a.AntennaID == i) channel[i] = Math.Max((UInt16)1, a.RFTransmitter.ChannelIndex);
                    }
                    if (a.AirProtocolInventoryCommandSettings != null)
                    {
                        foreach (Parameter p in a.AirProtocolInventoryCommandSettings)
                        {
                            if (p is PARAM_C1G2InventoryCommand) filter = ((PARAM_C1G2InventoryCommand)p).C1G2Filter;
                        }
                    }
                }
            }
            if (m.ROReportSpec != null) reportSpec = m.ROReportSpec;
            if (m.KeepaliveSpec != null)
            {
                keepalive = m.KeepaliveSpec;
                lastKeepalive = DateTime.Now;
            }
            if (m.GPIPortCurrentState != null)
            {
                foreach (PARAM_GPIPortCurrentState g in m.GPIPortCurrentState) gpiConfig[g.GPIPortNum] = g.Config;
            }
            if (m.GPOWriteData != null)
            {
                foreach (PARAM_GPOWriteData g in m.GPOWriteData) gpo[g.GPOPortNumber] = g.GPOData;
                string s = "";
                for (int i = 1; i <= Ports; i++) s += (gpo[i] ? "1" : "0") + " ";
                Console.WriteLine("LlrpReader: GPO " + s.Trim());
            }
            return Ok();
        }

        static PARAM_LLRPStatus AddRoSpec(PARAM_ROSpec ro)
        {
            if (ro == null) return Status(ENUM_StatusCode.M_MissingParameter, "ROSpec");
            if (ro.ROSpecID == 0) return Status(ENUM_StatusCode.M_FieldError, "ROSpecID 0 is reserved");
            if (FindRoSpecs(ro.ROSpecID).Count > 0) return Status(ENUM_StatusCode.M_FieldError, "ROSpec " + ro.ROSpecID + " exists");
            if (ro.CurrentState != ENUM_ROSpecState.Disabled) return Status(ENUM_StatusCode.M_FieldError, "CurrentState must be Disabled");
            if (ro.ROBoundarySpec == null) return Status(ENUM_StatusCode.M_MissingParameter, "ROBoundarySpec");
            bool aiSpec = false;
            if (ro.SpecParameter != null)
            {
                foreach (Parameter p in ro.SpecParameter)
                {
                    PARAM_AISpec ai = p as PARAM_AISpec;
                    if (ai == null) continue;
                    if (ai.AntennaIDs == null) return Status(ENUM_StatusCode.M_MissingParameter, "AntennaIDs");
                    for (int i = 0; i < ai.AntennaIDs.Count; i++)
                    {
                        if (ai.AntennaIDs[i] > Ports) return Status(ENUM_StatusCode.A_OutOfRange, "AntennaID " + ai.AntennaIDs[i]);
                    }
                    aiSpec = true;
                }
            }
            if (!aiSpec) return Status(ENUM_StatusCode.M_MissingParameter, "AISpec");
            roSpecs.Add(ro);
            return Ok();
        }

        static PARAM_LLRPStatus StartRoSpec(UInt32 id)
        {
            PARAM_ROSpec ro = roSpecs.Find(x => x.ROSpecID == id);
            if (id == 0 || ro == null) return Status(ENUM_StatusCode.M_FieldError, "no ROSpec " + id);
            if (ro.CurrentState == ENUM_ROSpecState.Disabled) return Status(ENUM_StatusCode.M_FieldError, "ROSpec " + id + " is not enabled");
            if (ro.CurrentState == ENUM_ROSpecState.Active) return Ok();
            foreach (PARAM_ROSpec other in roSpecs)
            {
                if (other.CurrentState == ENUM_ROSpecState.Active) other.CurrentState = ENUM_ROSpecState.Inactive;
            }
            ro.CurrentState = ENUM_ROSpecState.Active;
            roStarted = DateTime.Now;
            lastReport = DateTime.MinValue;    // first report on the next tick
            return Ok();
        }

        static PARAM_LLRPStatus AddAccessSpec(PARAM_AccessSpec a)
        {
            if (a == null) return Status(ENUM_StatusCode.M_MissingParameter, "AccessSpec");
            if (a.AccessSpecID == 0) return Status(ENUM_StatusCode.M_FieldError, "AccessSpecID 0 is reserved");
            if (FindAccessSpecs(a.AccessSpecID).Count > 0) return Status(ENUM_StatusCode.M_FieldError, "AccessSpec " + a.AccessSpecID + " exists");
            if (a.CurrentState != ENUM_AccessSpecState.Disabled) return Status(ENUM_StatusCode.M_FieldError, "CurrentState must be Disabled");
            if (a.ROSpecID != 0 && FindRoSpecs(a.ROSpecID).Count == 0) return Status(ENUM_StatusCode.M_FieldError, "no ROSpec " + a.ROSpecID);
            if (a.AntennaID > Ports) return Status(ENUM_StatusCode.A_OutOfRange, "AntennaID " + a.AntennaID);
            if (a.ProtocolID != ENUM_AirProtocols.EPCGlobalClass1Gen2) return Status(ENUM_StatusCode.A_Invalid, "ProtocolID");
            if (a.AccessCommand == null || a.AccessCommand.AirProtocolTagSpec == null || a.AccessCommand.AirProtocolTagSpec.Count == 0) return Status(ENUM_StatusCode.M_MissingParameter, "C1G2TagSpec");
            if (a.AccessCommand.AccessCommandOpSpec == null || a.AccessCommand.AccessCommandOpSpec.Count == 0) return Status(ENUM_StatusCode.M_MissingParameter, "OpSpec");
            foreach (Parameter op in a.AccessCommand.AccessCommandOpSpec)
            {
                bool known = (op is PARAM_C1G2Read && ((PARAM_C1G2Read)op).MB != null) || (op is PARAM_C1G2Write && ((PARAM_C1G2Write)op).MB != null)
                    || op is PARAM_C1G2Kill || op is PARAM_C1G2Lock;
                if (!known) return Status(ENUM_StatusCode.M_UnexpectedParameter, "OpSpec " + op.GetType().Name);
            }
            AccessEntry e = new AccessEntry();
            e.Spec = a;
            accessSpecs.Add(e);
            return Ok();
        }

        // ---- inventory ----

        static void Ticker()
        {
            while (true)
            {
                Thread.Sleep(20);
                lock (Sync)
                {
                    DateTime now = DateTime.Now;
                    if (client != null && keepalive != null && keepalive.KeepaliveTriggerType == ENUM_KeepaliveTriggerType.Periodic
                        && keepalive.PeriodicTriggerValue > 0 && (now - lastKeepalive).TotalMilliseconds >= keepalive.PeriodicTriggerValue)
                    {
                        lastKeepalive = now;
                        SendToClient(new MSG_KEEPALIVE());
                    }
                    PARAM_ROSpec ro = roSpecs.Find(x => x.CurrentState == ENUM_ROSpecState.Active);
                    if (ro == null) continue;
                    PARAM_ROSpecStopTrigger stop = ro.ROBoundarySpec.ROSpecStopTrigger;
                    if (stop != null && stop.ROSpecStopTriggerType == ENUM_ROSpecStopTriggerType.Duration
                        && (now - roStarted).TotalMilliseconds >= stop.DurationTriggerValue)
                    {
                        ro.CurrentState = ENUM_ROSpecState.Inactive;
                        continue;
                    }
                    if ((now - lastReport).TotalMilliseconds >= ReportMs && client != null)
                    {
                        lastReport = now;
                        try
                        {
                            Inventory(ro);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("LlrpReader: inventory error: " + e.Message);
                        }
                    }
                }
            }
        }

        static void LoadTagsIfChanged()
        {
            if (!File.Exists(tagPath)) return;
            DateTime stamp = File.GetLastWriteTimeUtc(tagPath);
            if (stamp == tagStamp) return;
            tagStamp = stamp;
            List<Tag> list = new List<Tag>();
            foreach (string raw in File.ReadAllLines(tagPath))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                try
                {
                    list.Add(Tag.Parse(line));
                }
                catch (Exception)
                {
                    Console.WriteLine("LlrpReader: bad tag line: " + line);
                }
            }
            tags = list;
        }

        /// <summary>
        /// Tags come from the tag file, reread when its write time changes, not from the air.
        /// AISpec stop triggers and the inventory command's session, population and state-aware
        /// settings have no effect on which tags are seen.
        /// </summary>
        static void Inventory(PARAM_ROSpec ro)
        {
            LoadTagsIfChanged();
            List<UInt16> antennas = new List<UInt16>();
            foreach (Parameter p in ro.SpecParameter)
            {
                PARAM_AISpec ai = p as PARAM_AISpec;
                if (ai == null) continue;
                for (int i = 0; i < ai.AntennaIDs.Count; i++) antennas.Add(ai.AntennaIDs[i]);
            }
            List<PARAM_TagReportData> seen = new List<PARAM_TagReportData>();
            foreach (Tag t in tags)
            {
                if (t.Killed || t.Antenna < 1 || t.Antenna > Ports) continue;
                if (!antennas.Contains(0) && !antennas.Contains((UInt16)t.Antenna)) continue;
                if (!PassesFilter(t)) continue;
                PARAM_TagReportData d = Report(t);
                RunAccess(ro, t, d);
                seen.Add(d);
            }
            // LLRP holds reports until the ROSpec ends when the trigger is
            // Upon_N_Tags_Or_End_Of_ROSpec with N of 0, and sends none unasked when the trigger is
            // None. Here, every 200 ms pass sends all the tags it saw. A positive N only splits a
            // pass: for example, 5 tags with N of 2 go out as messages of 2, 2 and 1.
            int n = reportSpec.ROReportTrigger != ENUM_ROReportTriggerType.None && reportSpec.N > 0 ? reportSpec.N : Math.Max(1, seen.Count);
            for (int i = 0; i < seen.Count; i += n)
            {
                MSG_RO_ACCESS_REPORT rep = new MSG_RO_ACCESS_REPORT();
                rep.TagReportData = seen.GetRange(i, Math.Min(n, seen.Count - i)).ToArray();
                SendToClient(rep);
            }
        }

        static bool PassesFilter(Tag t)
        {
            if (filter == null) return true;
            foreach (PARAM_C1G2Filter f in filter)
            {
                PARAM_C1G2TagInventoryMask mask = f.C1G2TagInventoryMask;
                if (mask == null || mask.TagMask == null) continue;
                int bank = mask.MB.ToInt();
                for (int i = 0; i < mask.TagMask.Count; i++)
                {
                    if (mask.Pointer + i >= t.BankBits(bank) || t.Bit(bank, mask.Pointer + i) != mask.TagMask[i]) return false;
                }
            }
            return true;
        }

        static PARAM_TagReportData Report(Tag t)
        {
            PARAM_TagReportData d = new PARAM_TagReportData();
            LLRPBitArray epc = LLRPBitArray.FromHexString(Hex(t.Epc));
            if (epc.Count == 96)
            {
                PARAM_EPC_96 e = new PARAM_EPC_96();
                e.EPC = epc;
                d.EPCParameter.Add(e);
            }
            else
            {
                PARAM_EPCData e = new PARAM_EPCData();
                e.EPC = epc;
                d.EPCParameter.Add(e);
            }
            // Of the content selector, only antenna ID, channel index and peak RSSI are honoured,
            // and all three are sent when the selector is null. ROSpec ID, timestamps, seen count
            // and the other enabled fields are never added, although LLRP readers include them
            // when enabled.
            PARAM_TagReportContentSelector sel = reportSpec.TagReportContentSelector;
            if (sel == null || sel.EnableAntennaID)
            {
                d.AntennaID = new PARAM_AntennaID();
                d.AntennaID.AntennaID = (UInt16)t.Antenna;
            }
            if (sel == null || sel.EnableChannelIndex)
            {
                d.ChannelIndex = new PARAM_ChannelIndex();
                d.ChannelIndex.ChannelIndex = channel[t.Antenna];
            }
            if (sel == null || sel.EnablePeakRSSI)
            {
                d.PeakRSSI = new PARAM_PeakRSSI();
                d.PeakRSSI.PeakRSSI = (sbyte)Math.Max(-128, Math.Min(127, t.Rssi));
            }
            return d;
        }

        // ---- access ----

        static bool TagSpecMatches(PARAM_AccessSpec a, Tag t)
        {
            foreach (Parameter p in a.AccessCommand.AirProtocolTagSpec)
            {
                PARAM_C1G2TagSpec spec = p as PARAM_C1G2TagSpec;
                if (spec == null || spec.C1G2TargetTag == null) continue;
                foreach (PARAM_C1G2TargetTag target in spec.C1G2TargetTag)
                {
                    int bank = target.MB.ToInt();
                    bool equal = true;
                    for (int i = 0; target.TagMask != null && i < target.TagMask.Count; i++)
                    {
                        if (!target.TagMask[i]) continue;
                        bool want = target.TagData != null && i < target.TagData.Count && target.TagData[i];
                        if (target.Pointer + i >= t.BankBits(bank) || t.Bit(bank, target.Pointer + i) != want)
                        {
                            equal = false;
                            break;
                        }
                    }
                    if (equal != target.Match) return false;
                }
            }
            return true;
        }

        // The first enabled AccessSpec that fits runs its OpSpecs on the tag; results go in its report.
        static void RunAccess(PARAM_ROSpec ro, Tag t, PARAM_TagReportData d)
        {
            foreach (AccessEntry e in accessSpecs)
            {
                PARAM_AccessSpec a = e.Spec;
                if (a.CurrentState != ENUM_AccessSpecState.Active) continue;
                if (a.ROSpecID != 0 && a.ROSpecID != ro.ROSpecID) continue;
                if (a.AntennaID != 0 && a.AntennaID != t.Antenna) continue;
                if (!TagSpecMatches(a, t)) continue;

                d.AccessCommandOpSpecResult = new UNION_AccessCommandOpSpecResult();
                foreach (Parameter op in a.AccessCommand.AccessCommandOpSpec)
                {
                    bool ok;
                    d.AccessCommandOpSpecResult.Add(RunOp(op, t, out ok));
                    if (!ok) break;
                }
                e.Count++;
                PARAM_AccessSpecStopTrigger stop = a.AccessSpecStopTrigger;
                if (stop != null && stop.AccessSpecStopTrigger == ENUM_AccessSpecStopTriggerType.Operation_Count && e.Count >= stop.OperationCountValue)
                {
                    accessSpecs.Remove(e);
                }
                return;
            }
        }

        static Parameter RunOp(Parameter op, Tag t, out bool ok)
        {
            if (op is PARAM_C1G2Read)
            {
                PARAM_C1G2Read o = (PARAM_C1G2Read)op;
                PARAM_C1G2ReadOpSpecResult r = new PARAM_C1G2ReadOpSpecResult();
                r.OpSpecID = o.OpSpecID;
                List<UInt16> data = new List<UInt16>();
                r.Result = t.Read(o.MB.ToInt(), o.WordPointer, o.WordCount, o.AccessPassword, data);
                if (r.Result == ENUM_C1G2ReadResultType.Success)
                {
                    foreach (UInt16 w in data) r.ReadData.Add(w);
                }
                ok = r.Result == ENUM_C1G2ReadResultType.Success;
                Console.WriteLine("LlrpReader: read bank " + o.MB.ToInt() + " of " + Hex(t.Epc) + ": " + r.Result + " " + r.ReadData);
                return r;
            }
            if (op is PARAM_C1G2Write)
            {
                PARAM_C1G2Write o = (PARAM_C1G2Write)op;
                PARAM_C1G2WriteOpSpecResult r = new PARAM_C1G2WriteOpSpecResult();
                r.OpSpecID = o.OpSpecID;
                string before = Hex(t.Epc);
                r.Result = t.Write(o.MB.ToInt(), o.WordPointer, o.WriteData ?? new UInt16Array(), o.AccessPassword);
                ok = r.Result == ENUM_C1G2WriteResultType.Success;
                r.NumWordsWritten = ok ? (UInt16)o.WriteData.Count : (UInt16)0;
                Console.WriteLine("LlrpReader: write bank " + o.MB.ToInt() + " of " + before + ": " + r.Result);
                return r;
            }
            if (op is PARAM_C1G2Kill)
            {
                PARAM_C1G2Kill o = (PARAM_C1G2Kill)op;
                PARAM_C1G2KillOpSpecResult r = new PARAM_C1G2KillOpSpecResult();
                r.OpSpecID = o.OpSpecID;
                r.Result = t.Kill(o.KillPassword);
                ok = r.Result == ENUM_C1G2KillResultType.Success;
                Console.WriteLine("LlrpReader: kill " + Hex(t.Epc) + ": " + r.Result);
                return r;
            }
            PARAM_C1G2Lock l = (PARAM_C1G2Lock)op;
            PARAM_C1G2LockOpSpecResult lr = new PARAM_C1G2LockOpSpecResult();
            lr.OpSpecID = l.OpSpecID;
            lr.Result = t.Lock(l.C1G2LockPayload ?? new PARAM_C1G2LockPayload[0], l.AccessPassword);
            ok = lr.Result == ENUM_C1G2LockResultType.Success;
            Console.WriteLine("LlrpReader: lock " + Hex(t.Epc) + ": " + lr.Result);
            return lr;
        }

        static string Hex(UInt16[] words)
        {
            string s = "";
            foreach (UInt16 w in words) s += w.ToString("X4");
            return s;
        }
    }
}
