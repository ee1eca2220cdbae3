// Stand-in for the UHF RFID module (Impinj Indy register interface): the tags in its field.
// Own code, written from the callers in RsClass/ (MineZa.RsClass).
// Tag file (stubs/tags.txt, shared with stubs/LlrpReader): one tag per line,
//   EPC TID USER ACCESS_PWD KILL_PWD ANTENNA RSSI
// hex strings (EPC/TID/USER a whole number of 16-bit words, '-' for none), ANTENNA 1-based,
// RSSI in dBm; '#' starts a comment line. The tags live in memory: writes, kills and locks are not saved.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace RfidModule
{
    public class Tag
    {
        // Lock fields in Gen2 lock-payload order; each holds 2 bits (pwd-write/read-lock, permalock).
        public const int LockKill = 0, LockAccess = 1, LockEpc = 2, LockTid = 3, LockUser = 4;

        public int Index;
        public ushort[] EpcBank;   // word 0 StoredCRC (always recomputed), word 1 PC, words 2.. EPC
        public ushort[] Tid;
        public ushort[] User;
        public uint AccessPwd, KillPwd;
        public int Antenna;
        public double RssiDbm;
        public bool Killed;
        public int[] Lock = new int[5];

        static readonly CRC.Crc crc = new CRC.Crc(CRC.CrcStdParams.StandartParameters[CRC.CrcAlgorithms.Crc16Genibus]);

        public int EpcWords => Math.Min((EpcBank[1] >> 11) & 0x1F, EpcBank.Length - 2);

        public string EpcHex
        {
            get
            {
                var s = new System.Text.StringBuilder();
                for (int i = 0; i < EpcWords; i++) s.Append(EpcBank[2 + i].ToString("X4"));
                return s.ToString();
            }
        }

        // PC + EPC as backscattered, big-endian.
        public byte[] PcEpc()
        {
            int n = EpcWords;
            var b = new byte[2 + 2 * n];
            for (int i = 0; i <= n; i++)
            {
                b[2 * i] = (byte)(EpcBank[1 + i] >> 8);
                b[2 * i + 1] = (byte)EpcBank[1 + i];
            }
            return b;
        }

        public static ushort Crc16(byte[] data)
        {
            byte[] r = crc.ComputeHash(data);
            return (ushort)((r[6] << 8) | r[7]);
        }

        // Words of a memory bank as the tag holds them (0 reserved, 1 EPC, 2 TID, 3 user).
        public ushort[] Bank(int bank)
        {
            switch (bank)
            {
                case 0:
                    return new[] { (ushort)(KillPwd >> 16), (ushort)KillPwd, (ushort)(AccessPwd >> 16), (ushort)AccessPwd };
                case 1:
                    var e = (ushort[])EpcBank.Clone();
                    e[0] = Crc16(PcEpc());
                    return e;
                case 2: return Tid;
                default: return User;
            }
        }

        public void WriteWord(int bank, int word, ushort value)
        {
            switch (bank)
            {
                // Any word from 3 up changes the low access-password word in this stub; a Gen2
                // tag's reserved bank has only words 0 to 3 and refuses a write past them.
                case 0:
                    if (word == 0) KillPwd = (KillPwd & 0xFFFF) | ((uint)value << 16);
                    else if (word == 1) KillPwd = (KillPwd & 0xFFFF0000) | value;
                    else if (word == 2) AccessPwd = (AccessPwd & 0xFFFF) | ((uint)value << 16);
                    else AccessPwd = (AccessPwd & 0xFFFF0000) | value;
                    break;
                case 1:
                    if (word > 0) EpcBank[word] = value; // word 0, the StoredCRC, follows PC+EPC
                    break;
                case 2: Tid[word] = value; break;
                default: User[word] = value; break;
            }
        }

        // Bits of a bank for select masks, MSB of word 0 first.
        public bool Bit(int bank, int bitIndex)
        {
            ushort[] m = Bank(bank);
            int w = bitIndex / 16;
            if (bitIndex < 0 || w >= m.Length) throw new IndexOutOfRangeException();
            return ((m[w] >> (15 - bitIndex % 16)) & 1) != 0;
        }

        public static ushort[] HexWords(string hex, string what, int line)
        {
            if (hex == "-") return new ushort[0];
            if (hex.Length % 4 != 0) throw new FormatException($"line {line}: {what} '{hex}' is not a whole number of 16-bit words");
            var w = new ushort[hex.Length / 4];
            for (int i = 0; i < w.Length; i++)
                w[i] = ushort.Parse(hex.Substring(4 * i, 4), NumberStyles.HexNumber);
            return w;
        }

        public static List<Tag> Load(string path)
        {
            var tags = new List<Tag>();
            int lineNo = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                lineNo++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Missing trailing fields default as in stubs/LlrpReader: no TID/user, passwords 0, antenna 1, -60 dBm.
                ushort[] epc = HexWords(f[0], "EPC", lineNo);
                if (epc.Length > 31) throw new FormatException($"line {lineNo}: EPC longer than 31 words");
                var t = new Tag
                {
                    Index = tags.Count,
                    Tid = HexWords(f.Length > 1 ? f[1] : "-", "TID", lineNo),
                    User = HexWords(f.Length > 2 ? f[2] : "-", "USER", lineNo),
                    AccessPwd = f.Length > 3 && f[3] != "-" ? uint.Parse(f[3], NumberStyles.HexNumber) : 0,
                    KillPwd = f.Length > 4 && f[4] != "-" ? uint.Parse(f[4], NumberStyles.HexNumber) : 0,
                    Antenna = f.Length > 5 ? int.Parse(f[5], CultureInfo.InvariantCulture) : 1,
                    RssiDbm = f.Length > 6 ? double.Parse(f[6], CultureInfo.InvariantCulture) : -60,
                };
                // EPC memory of a 128-bit tag (or bigger if the EPC is): room to lengthen the EPC.
                // PC: EPC length, UMI bit (0x0400) when the tag has user memory.
                t.EpcBank = new ushort[2 + Math.Max(8, epc.Length)];
                t.EpcBank[1] = (ushort)((epc.Length << 11) | (t.User.Length > 0 ? 0x0400 : 0));
                Array.Copy(epc, 0, t.EpcBank, 2, epc.Length);
                t.Lock[LockTid] = 3; // TID permalocked, as on real tags
                tags.Add(t);
            }
            return tags;
        }
    }
}
