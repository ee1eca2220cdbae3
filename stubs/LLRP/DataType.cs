// Stand-in for the LLRP Toolkit (Org.LLRP.LTK.LLRPV1.DataType): own code written from
// its callers (HTTPClient_demo/src/LlrpClient.cs and stubs/LlrpReader), not the toolkit.
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace Org.LLRP.LTK.LLRPV1.DataType
{
    // A string of bits (tag masks, EPCs). In XML it is hex when the length allows, else "b:0101...".
    public class LLRPBitArray
    {
        private List<bool> bits = new List<bool>();

        public int Count
        {
            get { return bits.Count; }
        }

        public bool this[int index]
        {
            get { return bits[index]; }
            set { bits[index] = value; }
        }

        public void Add(bool bit)
        {
            bits.Add(bit);
        }

        public static LLRPBitArray FromHexString(string str)
        {
            LLRPBitArray a = new LLRPBitArray();
            foreach (char c in str.Replace(" ", ""))
            {
                int v = Convert.ToInt32(c.ToString(), 16);
                for (int i = 3; i >= 0; i--)
                {
                    a.Add(((v >> i) & 1) == 1);
                }
            }
            return a;
        }

        public static LLRPBitArray FromBinString(string str)
        {
            LLRPBitArray a = new LLRPBitArray();
            foreach (char c in str)
            {
                if (c == '0' || c == '1')
                {
                    a.Add(c == '1');
                }
            }
            return a;
        }

        public string ToHexString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < bits.Count; i += 4)
            {
                int v = 0;
                for (int j = 0; j < 4; j++)
                {
                    v = (v << 1) | (i + j < bits.Count && bits[i + j] ? 1 : 0);
                }
                sb.Append(v.ToString("X"));
            }
            return sb.ToString();
        }

        public string ToBinString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (bool b in bits)
            {
                sb.Append(b ? '1' : '0');
            }
            return sb.ToString();
        }

        [XmlText]
        public string XmlValue
        {
            get { return bits.Count % 4 == 0 ? ToHexString() : "b:" + ToBinString(); }
            set { bits = (value.StartsWith("b:") ? FromBinString(value.Substring(2)) : FromHexString(value)).bits; }
        }

        public override string ToString()
        {
            return XmlValue;
        }
    }

    // An array of 16-bit words (antenna lists, tag memory). In XML: hex words separated by spaces.
    public class UInt16Array
    {
        private List<UInt16> words = new List<UInt16>();

        public int Count
        {
            get { return words.Count; }
        }

        public UInt16 this[int index]
        {
            get { return words[index]; }
            set { words[index] = value; }
        }

        public void Add(UInt16 word)
        {
            words.Add(word);
        }

        public bool Contains(UInt16 word)
        {
            return words.Contains(word);
        }

        // "11112222" and "1111 2222" both give two words.
        public static UInt16Array FromHexString(string str)
        {
            UInt16Array a = new UInt16Array();
            foreach (string token in str.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                for (int i = 0; i < token.Length; i += 4)
                {
                    a.Add(Convert.ToUInt16(token.Substring(i, Math.Min(4, token.Length - i)), 16));
                }
            }
            return a;
        }

        public string ToHexWordString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (UInt16 w in words)
            {
                if (sb.Length > 0) sb.Append(' ');
                sb.Append(w.ToString("X4"));
            }
            return sb.ToString();
        }

        [XmlText]
        public string XmlValue
        {
            get { return ToHexWordString(); }
            set { words = FromHexString(value).words; }
        }

        public override string ToString()
        {
            return ToHexWordString();
        }
    }

    // A two-bit field (memory bank, session).
    public class TwoBits
    {
        private UInt16 value;

        public TwoBits()
        {
        }

        public TwoBits(UInt16 val)
        {
            value = (UInt16)(val & 3);
        }

        public int ToInt()
        {
            return value;
        }

        [XmlText]
        public string XmlValue
        {
            get { return value.ToString(); }
            set { this.value = (UInt16)(UInt16.Parse(value) & 3); }
        }

        public override string ToString()
        {
            return XmlValue;
        }
    }
}
