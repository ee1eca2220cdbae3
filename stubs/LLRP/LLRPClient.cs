// Stand-in for the LLRP Toolkit (Org.LLRP.LTK.LLRPV1.LLRPClient): own code written from
// its caller (HTTPClient_demo/src/LlrpClient.cs), not the toolkit.
// One TCP connection to the reader (stubs/LlrpReader); a socket thread completes the
// requests by MSG_ID, and a separate event thread raises the report and keepalive events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Org.LLRP.LTK.LLRPV1
{
    public delegate void delegateRoAccessReport(MSG_RO_ACCESS_REPORT msg);
    public delegate void delegateKeepAlive(MSG_KEEPALIVE msg);

    public class LLRPClient
    {
        public const int DefaultPort = 5084;

        public event delegateRoAccessReport OnRoAccessReportReceived;
        public event delegateKeepAlive OnKeepAlive;

        private class Waiter
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public Message Response;
        }

        private TcpClient tcp;
        private NetworkStream stream;
        private readonly object sendLock = new object();
        private readonly Dictionary<UInt32, Waiter> waiters = new Dictionary<UInt32, Waiter>();
        private readonly Queue<Message> events = new Queue<Message>();
        private readonly ManualResetEvent connectionEvent = new ManualResetEvent(false);
        private ENUM_ConnectionAttemptStatusType connectionStatus = ENUM_ConnectionAttemptStatusType.Failed_Reason_Other_Than_A_Connection_Already_Exists;
        private volatile bool connected;
        private volatile object session;    // one object per connection; its threads end when it changes
        private int messageTimeout = 10000;
        private UInt32 closeMsgId = 0xFFFF0000;

        public bool IsConnected
        {
            get { return connected; }
        }

        public void SetMessageTimeOut(int timeout)
        {
            messageTimeout = timeout;
        }

        // host is "name" or "name:port" (port 5084 when absent).
        public bool Open(string host, int timeout, out ENUM_ConnectionAttemptStatusType status)
        {
            status = ENUM_ConnectionAttemptStatusType.Failed_Reason_Other_Than_A_Connection_Already_Exists;
            if (connected) Close();

            int port = DefaultPort;
            int colon = host.LastIndexOf(':');
            if (colon > 0 && host.IndexOf(':') == colon)
            {
                port = int.Parse(host.Substring(colon + 1));
                host = host.Substring(0, colon);
            }

            tcp = new TcpClient();
            try
            {
                IAsyncResult ar = tcp.BeginConnect(host, port, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(timeout) || !tcp.Connected)
                {
                    tcp.Close();
                    return false;
                }
                tcp.EndConnect(ar);
                tcp.NoDelay = true;
                stream = tcp.GetStream();
            }
            catch (Exception)
            {
                tcp.Close();
                return false;
            }

            object mine = new object();
            session = mine;
            connected = true;
            connectionEvent.Reset();
            new Thread(() => ReceiveLoop(mine)) { IsBackground = true, Name = "LLRP receive" }.Start();
            new Thread(() => EventLoop(mine)) { IsBackground = true, Name = "LLRP events" }.Start();

            if (!connectionEvent.WaitOne(timeout) || connectionStatus != ENUM_ConnectionAttemptStatusType.Success)
            {
                status = connectionStatus;
                Shutdown();
                return false;
            }
            status = ENUM_ConnectionAttemptStatusType.Success;
            return true;
        }

        // Sends CLOSE_CONNECTION, waits for its answer and closes the socket.
        public bool Close()
        {
            if (!connected)
            {
                Shutdown();
                return false;
            }
            MSG_CLOSE_CONNECTION m = new MSG_CLOSE_CONNECTION();
            m.MSG_ID = closeMsgId++;
            MSG_CLOSE_CONNECTION_RESPONSE r = Request(m, messageTimeout) as MSG_CLOSE_CONNECTION_RESPONSE;
            Shutdown();
            return r != null && r.LLRPStatus != null && r.LLRPStatus.StatusCode == ENUM_StatusCode.M_Success;
        }

        public MSG_GET_READER_CAPABILITIES_RESPONSE GET_READER_CAPABILITIES(MSG_GET_READER_CAPABILITIES msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_GET_READER_CAPABILITIES_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_GET_READER_CONFIG_RESPONSE GET_READER_CONFIG(MSG_GET_READER_CONFIG msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_GET_READER_CONFIG_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_SET_READER_CONFIG_RESPONSE SET_READER_CONFIG(MSG_SET_READER_CONFIG msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_SET_READER_CONFIG_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_ADD_ROSPEC_RESPONSE ADD_ROSPEC(MSG_ADD_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_ADD_ROSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_DELETE_ROSPEC_RESPONSE DELETE_ROSPEC(MSG_DELETE_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_DELETE_ROSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_ENABLE_ROSPEC_RESPONSE ENABLE_ROSPEC(MSG_ENABLE_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_ENABLE_ROSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_START_ROSPEC_RESPONSE START_ROSPEC(MSG_START_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_START_ROSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_STOP_ROSPEC_RESPONSE STOP_ROSPEC(MSG_STOP_ROSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_STOP_ROSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_GET_ROSPECS_RESPONSE GET_ROSPECS(MSG_GET_ROSPECS msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_GET_ROSPECS_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_ADD_ACCESSSPEC_RESPONSE ADD_ACCESSSPEC(MSG_ADD_ACCESSSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_ADD_ACCESSSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_ENABLE_ACCESSSPEC_RESPONSE ENABLE_ACCESSSPEC(MSG_ENABLE_ACCESSSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_ENABLE_ACCESSSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        public MSG_DELETE_ACCESSSPEC_RESPONSE DELETE_ACCESSSPEC(MSG_DELETE_ACCESSSPEC msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            return Transact<MSG_DELETE_ACCESSSPEC_RESPONSE>(msg, out msg_err, time_out);
        }

        // KEEPALIVE_ACK has no answer: it is only sent.
        public void KEEPALIVE_ACK(MSG_KEEPALIVE_ACK msg, out MSG_ERROR_MESSAGE msg_err, int time_out)
        {
            msg_err = null;
            Send(msg);
        }

        private T Transact<T>(Message msg, out MSG_ERROR_MESSAGE msg_err, int time_out) where T : Message
        {
            Message r = Request(msg, time_out > 0 ? time_out : messageTimeout);
            msg_err = r as MSG_ERROR_MESSAGE;
            return r as T;
        }

        // Sends msg and waits for the message that carries the same MSG_ID; null on timeout.
        private Message Request(Message msg, int timeout)
        {
            if (!connected) return null;
            Waiter w = new Waiter();
            lock (waiters)
            {
                waiters[msg.MSG_ID] = w;
            }
            try
            {
                if (!Send(msg)) return null;
                w.Done.WaitOne(timeout);
                return w.Response;
            }
            finally
            {
                lock (waiters)
                {
                    if (waiters.ContainsKey(msg.MSG_ID) && waiters[msg.MSG_ID] == w) waiters.Remove(msg.MSG_ID);
                }
            }
        }

        private bool Send(Message msg)
        {
            try
            {
                lock (sendLock)
                {
                    Message.WriteTo(stream, msg);
                }
                return true;
            }
            catch (Exception)
            {
                connected = false;
                return false;
            }
        }

        /// <summary>
        /// Every frame is parsed by Message.ReadFrom in this stub's XML format, so a reader that
        /// sends standard binary LLRP messages is not understood. The first header bytes of such a
        /// message are read as a length of tens of megabytes, so ReadFrom throws. The loop then
        /// ends as if the connection had dropped, and a pending Open returns false.
        /// </summary>
        private void ReceiveLoop(object mine)
        {
            NetworkStream s = stream;
            try
            {
                while (true)
                {
                    Message m = Message.ReadFrom(s);
                    if (m == null) break;
                    Dispatch(m);
                }
            }
            catch (Exception)
            {
            }
            if (session != mine) return;
            connected = false;
            connectionEvent.Set();
            lock (waiters)
            {
                foreach (Waiter w in waiters.Values) w.Done.Set();
            }
        }

        private void Dispatch(Message m)
        {
            if (m is MSG_READER_EVENT_NOTIFICATION)
            {
                PARAM_ReaderEventNotificationData d = ((MSG_READER_EVENT_NOTIFICATION)m).ReaderEventNotificationData;
                if (d != null && d.ConnectionAttemptEvent != null)
                {
                    connectionStatus = d.ConnectionAttemptEvent.Status;
                    connectionEvent.Set();
                }
                return;
            }
            if (m is MSG_RO_ACCESS_REPORT || m is MSG_KEEPALIVE)
            {
                lock (events)
                {
                    events.Enqueue(m);
                    Monitor.Pulse(events);
                }
                return;
            }
            lock (waiters)
            {
                Waiter w;
                if (waiters.TryGetValue(m.MSG_ID, out w))
                {
                    w.Response = m;
                    w.Done.Set();
                }
            }
        }

        private void EventLoop(object mine)
        {
            while (true)
            {
                Message m;
                lock (events)
                {
                    while (events.Count == 0 && session == mine) Monitor.Wait(events);
                    if (session != mine) return;
                    m = events.Dequeue();
                }
                try
                {
                    if (m is MSG_RO_ACCESS_REPORT)
                    {
                        delegateRoAccessReport h = OnRoAccessReportReceived;
                        if (h != null) h((MSG_RO_ACCESS_REPORT)m);
                    }
                    else
                    {
                        delegateKeepAlive h = OnKeepAlive;
                        if (h != null) h((MSG_KEEPALIVE)m);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void Shutdown()
        {
            connected = false;
            lock (events)
            {
                session = null;
                events.Clear();
                Monitor.PulseAll(events);
            }
            try
            {
                if (tcp != null) tcp.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
