// Stand-in for an LLRP reader's tags (used by stubs/LlrpReader, which stands in for the
// LLRP reader the program talks to): own code, an in-memory Gen2 tag read from the tag file.
// Tag file line: EPC TID USER ACCESS_PWD KILL_PWD ANTENNA RSSI  (hex; "-" = empty; '#' comment)
using System;
using System.Collections.Generic;
using System.Globalization;
using Org.LLRP.LTK.LLRPV1;
using Org.LLRP.LTK.LLRPV1.DataType;

namespace LlrpReader
{
    class Tag
    {
        // Banks: 0 reserved (kill pwd, access pwd), 1 EPC (CRC, PC, EPC), 2 TID, 3 USER.
        public UInt16[][] Banks = new UInt16[4][];
        public int Antenna;
        public int Rssi;
        public bool Killed;
        // Lock fields 0 kill pwd, 1 access pwd, 2 EPC, 3 TID, 4 USER.
        public bool[] Locked = new bool[5];
        public bool[] Perma = new bool[5];

        public static Tag Parse(string line)
        {
            string[] f = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            Tag t = new Tag();
            UInt16[] epc = Words(f[0]);
            uint access = f.Length > 3 ? ParseHex(f[3]) : 0;
            uint kill = f.Length > 4 ? ParseHex(f[4]) : 0;
            t.Banks[0] = new UInt16[] { (UInt16)(kill >> 16), (UInt16)kill, (UInt16)(access >> 16), (UInt16)access };
            t.Banks[1] = new UInt16[2 + Math.Max(epc.Length, 8)];
            Array.Copy(epc, 0, t.Banks[1], 2, epc.Length);
            t.Banks[2] = Words(f.Length > 1 ? f[1] : "");
            t.Banks[3] = Words(f.Length > 2 ? f[2] : "");
            t.Banks[1][1] = (UInt16)((epc.Length << 11) | (t.Banks[3].Length > 0 ? 0x0400 : 0));
            t.UpdateCrc();
            t.Antenna = f.Length > 5 ? int.Parse(f[5]) : 1;
            // Each tag has one fixed antenna and RSSI, taken from the tag file or defaulting to
            // antenna 1 and -60, whereas a real tag can be seen on any antenna at a signal
            // strength that varies from read to read.
            t.Rssi = f.Length > 6 ? int.Parse(f[6]) : -60;
            // Every tag here gets a locked and permalocked TID field, so writes and lock changes
            // to bank 2 always fail, whereas on real tags this depends on the chip.
            t.Locked[3] = t.Perma[3] = true;     // TID is factory permalocked
            return t;
        }

        static uint ParseHex(string s)
        {
            return s == "-" ? 0 : uint.Parse(s, NumberStyles.HexNumber);
        }

        static UInt16[] Words(string hex)
        {
            if (hex == "-") hex = "";
            while (hex.Length % 4 != 0) hex += "0";
            UInt16[] w = new UInt16[hex.Length / 4];
            for (int i = 0; i < w.Length; i++)
            {
                w[i] = UInt16.Parse(hex.Substring(i * 4, 4), NumberStyles.HexNumber);
            }
            return w;
        }

        public uint AccessPassword
        {
            get { return ((uint)Banks[0][2] << 16) | Banks[0][3]; }
        }

        public uint KillPassword
        {
            get { return ((uint)Banks[0][0] << 16) | Banks[0][1]; }
        }

        // EPC words as the PC length field gives them.
        public UInt16[] Epc
        {
            get
            {
                int n = Math.Min(Banks[1][1] >> 11, Banks[1].Length - 2);
                UInt16[] w = new UInt16[n];
                Array.Copy(Banks[1], 2, w, 0, n);
                return w;
            }
        }

        // Stored CRC: CRC-16 (poly 0x1021, preset 0xFFFF, inverted) over PC and EPC.
        public void UpdateCrc()
        {
            int crc = 0xFFFF;
            int words = 1 + Math.Min(Banks[1][1] >> 11, Banks[1].Length - 2);
            for (int i = 1; i <= words; i++)
            {
                for (int b = 15; b >= 0; b--)
                {
                    bool bit = ((Banks[1][i] >> b) & 1) == 1;
                    bool top = (crc & 0x8000) != 0;
                    crc = (crc << 1) & 0xFFFF;
                    if (bit != top) crc ^= 0x1021;
                }
            }
            Banks[1][0] = (UInt16)(~crc & 0xFFFF);
        }

        public bool Bit(int bank, int bitIndex)
        {
            int w = bitIndex / 16;
            if (bitIndex < 0 || w >= Banks[bank].Length) return false;
            return ((Banks[bank][w] >> (15 - bitIndex % 16)) & 1) == 1;
        }

        public int BankBits(int bank)
        {
            return Banks[bank].Length * 16;
        }

        // Lock field a word of a bank belongs to.
        static int FieldOf(int bank, int word)
        {
            if (bank == 0) return word < 2 ? 0 : 1;
            return bank + 1;
        }

        // Secured when the tag has no access password or the right one was given.
        bool Secured(uint password)
        {
            return AccessPassword == 0 || password == AccessPassword;
        }

        bool WrongPassword(uint password)
        {
            return password != 0 && password != AccessPassword;
        }

        public ENUM_C1G2ReadResultType Read(int bank, int pointer, int count, uint password, List<UInt16> data)
        {
            if (WrongPassword(password)) return ENUM_C1G2ReadResultType.Incorrect_Password_Error;
            if (count == 0) count = Banks[bank].Length - pointer;
            if (count <= 0 || pointer + count > Banks[bank].Length) return ENUM_C1G2ReadResultType.Memory_Overrun_Error;
            for (int i = pointer; i < pointer + count; i++)
            {
                int f = FieldOf(bank, i);
                if (bank == 0 && Locked[f] && (Perma[f] || !Secured(password))) return ENUM_C1G2ReadResultType.Memory_Locked_Error;
                data.Add(Banks[bank][i]);
            }
            return ENUM_C1G2ReadResultType.Success;
        }

        public ENUM_C1G2WriteResultType Write(int bank, int pointer, UInt16Array words, uint password)
        {
            if (WrongPassword(password)) return ENUM_C1G2WriteResultType.Incorrect_Password_Error;
            if (pointer + words.Count > Banks[bank].Length) return ENUM_C1G2WriteResultType.Tag_Memory_Overrun_Error;
            for (int i = pointer; i < pointer + words.Count; i++)
            {
                int f = FieldOf(bank, i);
                if (Locked[f] && (Perma[f] || !Secured(password))) return ENUM_C1G2WriteResultType.Tag_Memory_Locked_Error;
            }
            for (int i = 0; i < words.Count; i++)
            {
                Banks[bank][pointer + i] = words[i];
            }
            if (bank == 1) UpdateCrc();
            return ENUM_C1G2WriteResultType.Success;
        }

        public ENUM_C1G2KillResultType Kill(uint password)
        {
            if (KillPassword == 0) return ENUM_C1G2KillResultType.Zero_Kill_Password_Error;
            if (password != KillPassword) return ENUM_C1G2KillResultType.Incorrect_Password_Error;
            Killed = true;
            return ENUM_C1G2KillResultType.Success;
        }

        public ENUM_C1G2LockResultType Lock(PARAM_C1G2LockPayload[] payloads, uint password)
        {
            if (WrongPassword(password)) return ENUM_C1G2LockResultType.Incorrect_Password_Error;
            if (!Secured(password)) return ENUM_C1G2LockResultType.Nonspecific_Tag_Error;
            foreach (PARAM_C1G2LockPayload p in payloads)
            {
                int f = (int)p.DataField;
                if (f < 0 || f > 4) return ENUM_C1G2LockResultType.Nonspecific_Tag_Error;
                bool lockBit = p.Privilege == ENUM_C1G2LockPrivilege.Read_Write || p.Privilege == ENUM_C1G2LockPrivilege.Perma_Lock;
                if (Perma[f] && Locked[f] != lockBit) return ENUM_C1G2LockResultType.Tag_Memory_Locked_Error;
            }
            foreach (PARAM_C1G2LockPayload p in payloads)
            {
                int f = (int)p.DataField;
                Locked[f] = p.Privilege == ENUM_C1G2LockPrivilege.Read_Write || p.Privilege == ENUM_C1G2LockPrivilege.Perma_Lock;
                Perma[f] = Perma[f] || p.Privilege == ENUM_C1G2LockPrivilege.Perma_Lock || p.Privilege == ENUM_C1G2LockPrivilege.Perma_Unlock;
            }
            return ENUM_C1G2LockResultType.Success;
        }
    }
}
