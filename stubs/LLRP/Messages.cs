// Stand-in for the LLRP Toolkit (Org.LLRP.LTK.LLRPV1 messages): own code written from
// its callers (HTTPClient_demo/src/LlrpClient.cs and stubs/LlrpReader), not the toolkit.
// A message travels as XML (XmlSerializer, root element = class name) behind a 4-byte
// big-endian length; ToString() gives the same XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Org.LLRP.LTK.LLRPV1
{
    public abstract class Message
    {
        public UInt32 MSG_ID;

        private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

        private static XmlSerializer SerializerFor(Type t)
        {
            lock (serializers)
            {
                XmlSerializer s;
                if (!serializers.TryGetValue(t, out s))
                {
                    s = new XmlSerializer(t);
                    serializers[t] = s;
                }
                return s;
            }
        }

        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            using (XmlWriter w = XmlWriter.Create(sb, settings))
            {
                SerializerFor(GetType()).Serialize(w, this, ns);
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            try
            {
                return ToXml();
            }
            catch (Exception e)
            {
                return GetType().Name + " MSG_ID=" + MSG_ID + " (" + e.Message + ")";
            }
        }

        // Writes one frame: length (4 bytes, big-endian) then the UTF-8 XML.
        public static void WriteTo(Stream stream, Message msg)
        {
            // Unlike LLRP and its toolkit, this stub frames each message as a 4-byte length
            // followed by XML. LLRP sends binary messages behind a 10-byte header of reserved
            // bits, version, message type, total length and MSG_ID. This stub can therefore only
            // talk to a peer that uses the same XML framing.
            byte[] body = Encoding.UTF8.GetBytes(msg.ToXml());
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            Array.Copy(body, 0, frame, 4, body.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        // Reads one frame; null when the stream ends.
        public static Message ReadFrom(Stream stream)
        {
            byte[] head = ReadExactly(stream, 4);
            if (head == null) return null;
            int len = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            if (len <= 0 || len > 16 * 1024 * 1024) throw new IOException("bad frame length " + len);
            byte[] body = ReadExactly(stream, len);
            if (body == null) return null;
            string xml = Encoding.UTF8.GetString(body);
            using (XmlReader r = XmlReader.Create(new StringReader(xml)))
            {
                r.MoveToContent();
                Type t = typeof(Message).Assembly.GetType(typeof(Message).Namespace + "." + r.LocalName);
                if (t == null || !t.IsSubclassOf(typeof(Message))) throw new IOException("unknown message " + r.LocalName);
                return (Message)SerializerFor(t).Deserialize(r);
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buf = new byte[count];
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buf, done, count - done);
                if (n <= 0) return null;
                done += n;
            }
            return buf;
        }
    }

    // ---- connection ----

    public class MSG_READER_EVENT_NOTIFICATION : Message
    {
        public PARAM_ReaderEventNotificationData ReaderEventNotificationData;
    }

    public class MSG_CLOSE_CONNECTION : Message { }

    public class MSG_CLOSE_CONNECTION_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    public class MSG_ERROR_MESSAGE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    public class MSG_KEEPALIVE : Message { }

    public class MSG_KEEPALIVE_ACK : Message { }

    // ---- capabilities and configuration ----

    public class MSG_GET_READER_CAPABILITIES : Message { }

    public class MSG_GET_READER_CAPABILITIES_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
        public PARAM_GeneralDeviceCapabilities GeneralDeviceCapabilities;
    }

    /// <summary>
    /// LLRP also gives this request AntennaID, GPIPortNum and GPOPortNum fields, but the stub
    /// carries RequestedData only.
    /// </summary>
    public class MSG_GET_READER_CONFIG : Message
    {
        public ENUM_GetReaderConfigRequestedData RequestedData;
    }

    public class MSG_GET_READER_CONFIG_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
        public PARAM_GPIPortCurrentState[] GPIPortCurrentState;
        public PARAM_GPOWriteData[] GPOWriteData;
    }

    /// <summary>
    /// Only some of the parameters LLRP allows in this message are present.
    /// ReaderEventNotificationSpec, AntennaProperties, AccessReportSpec and EventsAndReports cannot
    /// be sent through this stub.
    /// </summary>
    public class MSG_SET_READER_CONFIG : Message
    {
        public bool ResetToFactoryDefault;
        public PARAM_AntennaConfiguration[] AntennaConfiguration;
        public PARAM_ROReportSpec ROReportSpec;
        public PARAM_KeepaliveSpec KeepaliveSpec;
        public PARAM_GPOWriteData[] GPOWriteData;
        public PARAM_GPIPortCurrentState[] GPIPortCurrentState;
    }

    public class MSG_SET_READER_CONFIG_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    // ---- ROSpec ----

    public class MSG_ADD_ROSPEC : Message
    {
        public PARAM_ROSpec ROSpec;
    }

    public class MSG_ADD_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    public class MSG_DELETE_ROSPEC : Message
    {
        public UInt32 ROSpecID;
    }

    public class MSG_DELETE_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    public class MSG_ENABLE_ROSPEC : Message
    {
        public UInt32 ROSpecID;
    }

    public class MSG_ENABLE_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    public class MSG_START_ROSPEC : Message
    {
        public UInt32 ROSpecID;
    }

    public class MSG_START_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    public class MSG_STOP_ROSPEC : Message
    {
        public UInt32 ROSpecID;
    }

    public class MSG_STOP_ROSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    public class MSG_GET_ROSPECS : Message { }

    public class MSG_GET_ROSPECS_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
        public PARAM_ROSpec[] ROSpec;
    }

    // ---- AccessSpec ----

    public class MSG_ADD_ACCESSSPEC : Message
    {
        public PARAM_AccessSpec AccessSpec;
    }

    public class MSG_ADD_ACCESSSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    public class MSG_ENABLE_ACCESSSPEC : Message
    {
        public UInt32 AccessSpecID;
    }

    public class MSG_ENABLE_ACCESSSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    public class MSG_DELETE_ACCESSSPEC : Message
    {
        public UInt32 AccessSpecID;
    }

    public class MSG_DELETE_ACCESSSPEC_RESPONSE : Message
    {
        public PARAM_LLRPStatus LLRPStatus;
    }

    // ---- reports ----

    public class MSG_RO_ACCESS_REPORT : Message
    {
        public PARAM_TagReportData[] TagReportData;
    }
}
