// Stand-in for the UHF RFID module (Impinj Indy register interface): command handling and packets.
// Own code, written from the callers in RsClass/ (MineZa.RsClass); byte layouts as its parsers
// read them (RsClass.InventoryPackets.cs BytesSendRecv_SETW*, RsClass.ModuleCommands.cs BytesSendRecv2).
//
// Host -> module: 8 bytes [0] 00 read / 01 write / 40 UART control, [1] 00, [2..3] register LE,
// [4..7] value LE. Register 0xF000 (HST_CMD) starts a command, answered by a packet stream
// (begin packet, packets, end packet). Nothing else is ever sent, so every reply has exactly
// the length the library reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace RfidModule
{
    public class Module
    {
        public const int CMD_OEM_WRITE = 0x02, CMD_OEM_READ = 0x03, CMD_GPIO_IN = 0x0C, CMD_GPIO_OUT = 0x0D,
            CMD_GPIO_CFG = 0x0E, CMD_INVENTORY = 0x0F, CMD_READ = 0x10, CMD_WRITE = 0x11, CMD_LOCK = 0x12,
            CMD_KILL = 0x13, CMD_PROFILE = 0x19;

        const int REG_OEM_ADDR = 0x0500, REG_OEM_DATA = 0x0501, REG_GPIO_INMSK = 0x0600, REG_GPIO_OUTMSK = 0x0601,
            REG_GPIO_OUTVAL = 0x0602, REG_ANT_SEL = 0x0701, REG_ANT_STATUS = 0x0702, REG_ANT_PHYPORT = 0x0704,
            REG_ANT_DWELL = 0x0705, REG_SEL_CFG = 0x0801, REG_SEL_BANK = 0x0802, REG_SEL_PTR = 0x0803,
            REG_SEL_LEN = 0x0804, REG_SEL_MASK = 0x0805, REG_QUERY_CFG = 0x0900, REG_INV_CFG = 0x0901,
            REG_ACC_BANK = 0x0A02, REG_ACC_PTR = 0x0A03, REG_ACC_CNT = 0x0A04, REG_ACC_LOCK = 0x0A05,
            REG_ACC_PWD = 0x0A06, REG_KILL_PWD = 0x0A07, REG_WRDAT = 0x0A09, REG_ACTIVE_PROFILE = 0x0B5F,
            REG_PROFILE = 0x0B60, REG_CHAN_ENABLE = 0x0C02, REG_HST_CMD = 0xF000;

        public readonly Registers R = new Registers();
        readonly List<Tag> tags;
        readonly string stateDir;
        readonly Stream output;
        readonly Action<int, string> log;
        readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        readonly Dictionary<uint, uint> oem = new Dictionary<uint, uint> { { 164, 0 } }; // 164: bps, 0 = 115200
        public int DwellMaxMs = 300;
        uint gpo;
        int lastGpi = -1, roundNo, chanTurn;

        public Module(List<Tag> tags, string stateDir, Stream output, Action<int, string> log)
        {
            this.tags = tags;
            this.stateDir = stateDir;
            this.output = output;
            this.log = log;
            WriteGpo();
        }

        void Send(byte[] b)
        {
            if (b.Length == 0) return;
            output.Write(b, 0, b.Length);
            output.Flush();
            log(2, "  -> " + BitConverter.ToString(b).Replace("-", " "));
        }

        static byte[] Le(uint v) => BitConverter.GetBytes(v); // little-endian on every Mono host here
        uint Ms => (uint)clock.ElapsedMilliseconds;

        public void Handle(byte[] c)
        {
            int reg = c[2] | (c[3] << 8);
            uint val = BitConverter.ToUInt32(c, 4);
            switch (c[0])
            {
                case 0x01:
                    if (reg == REG_HST_CMD) { R.Set(reg, val); Exec(val); return; }
                    R.Set(reg, val);
                    int sel = Registers.SelectorOf(reg);
                    log(reg == REG_GPIO_INMSK ? 2 : 1, $"SET 0x{reg:X4} = 0x{val:X8}" + (sel < 0 ? "" : $" [0x{sel:X4}={R.Get(sel)}]"));
                    return;
                case 0x00:
                    uint v = R.Get(reg);
                    Send(new byte[] { c[0], c[1], c[2], c[3] }.Concat(Le(v)).ToArray());
                    log(1, $"GET 0x{reg:X4} -> 0x{v:X8}");
                    return;
                case 0x40:
                    // UART control: 40 nn answered 40 nn BF ~nn BF ~nn BF ~nn (40 02 = soft reset -> 40 02 BF FD BF FD BF FD)
                    byte k = (byte)(0xFF - c[1]);
                    Send(new byte[] { 0x40, c[1], 0xBF, k, 0xBF, k, 0xBF, k });
                    log(1, c[1] == 0x02 ? "soft reset (40 02)" : $"UART control 40 {c[1]:X2} (unknown, answered like a reset)");
                    return;
                default:
                    log(0, "unknown command " + BitConverter.ToString(c).Replace("-", " ") + " (no reply)");
                    return;
            }
        }

        // ---------------------------------------------------------------- HST_CMD
        void Exec(uint code)
        {
            switch (code)
            {
                case CMD_INVENTORY: case CMD_READ: case CMD_WRITE: case CMD_LOCK: case CMD_KILL:
                    TagRound((int)code);
                    return;
                case CMD_GPIO_IN:
                    {
                        int inputs = ReadGpi();
                        uint mask = R.Get(REG_GPIO_INMSK);
                        int v = mask != 0 ? (int)(inputs & mask) : inputs;
                        Send(Begin(code).Concat(new byte[] { 1, 0, 0x06, 0x30, 1, 0, 0, 0, (byte)v, 0, 0, 0 }).Concat(End(0)).ToArray());
                        log(v != lastGpi ? 1 : 2, $"CMD 0x0C GPIO in: inputs 0x{inputs:X2} mask 0x{mask:X2} -> 0x{v:X2}");
                        lastGpi = v;
                        return;
                    }
                case CMD_GPIO_OUT:
                    {
                        uint mask = R.Get(REG_GPIO_OUTMSK) & 0xFF, v = R.Get(REG_GPIO_OUTVAL) & 0xFF;
                        gpo = (gpo & ~mask) | (v & mask);
                        WriteGpo();
                        Send(Begin(code).Concat(End(0)).ToArray());
                        log(1, $"CMD 0x0D GPIO out: mask 0x{mask:X2} value 0x{v:X2} -> outputs 0x{gpo:X2}");
                        return;
                    }
                case CMD_GPIO_CFG:
                    Send(Begin(code).Concat(End(0)).ToArray());
                    log(1, $"CMD 0x0E GPIO config 0x{R.Get(0x0603):X2}");
                    return;
                case CMD_PROFILE:
                    R.Set(REG_ACTIVE_PROFILE, R.Get(REG_PROFILE));
                    Send(Begin(code).Concat(End(0)).ToArray());
                    log(1, $"CMD 0x19 profile update -> {R.Get(REG_PROFILE)}");
                    return;
                case CMD_OEM_WRITE:
                    {
                        uint a = R.Get(REG_OEM_ADDR) & 0xFFFF, d = R.Get(REG_OEM_DATA) & 0xFFFFFF;
                        oem[a] = d;
                        Send(Begin(code).Concat(End(0)).ToArray());
                        log(1, $"CMD 0x02 OEM write [{a}] = {d}");
                        return;
                    }
                case CMD_OEM_READ:
                    {
                        uint a = R.Get(REG_OEM_ADDR) & 0xFFFF;
                        oem.TryGetValue(a, out uint d);
                        Send(Begin(code).Concat(new byte[] { 1, 0, 0x07, 0x30, 2, 0, 0, 0 }).Concat(Le(a)).Concat(Le(d)).Concat(End(0)).ToArray());
                        log(1, $"CMD 0x03 OEM read [{a}] -> {d}");
                        return;
                    }
                default:
                    Send(Begin(code).Concat(End(0)).ToArray());
                    log(0, $"CMD 0x{code:X2} unknown: answered begin + end only");
                    return;
            }
        }

        byte[] Begin(uint code) => new byte[] { 1, 0, 0, 0, 2, 0, 0, 0 }.Concat(Le(code)).Concat(Le(Ms)).ToArray();
        byte[] End(uint status) => new byte[] { 1, 0, 1, 0, 2, 0, 0, 0 }.Concat(Le(Ms)).Concat(Le(status)).ToArray();

        // ---------------------------------------------------------------- inventory and access
        void TagRound(int code)
        {
            roundNo++;
            Send(Begin((uint)code));
            uint invCfg = R.Get(REG_INV_CFG);
            int limit = (int)((invCfg >> 6) & 0xFF); // match_rep: stop after that many tags (0 = no limit)
            bool[] part = Participants();
            int reported = 0;
            var seen = new List<string>();
            for (uint ant = 0; ant < 16 && (limit == 0 || reported < limit); ant++)
            {
                if ((R.GetAt(REG_ANT_STATUS, ant) & 1) == 0) continue;
                int phys = (int)(R.GetAt(REG_ANT_PHYPORT, ant) & 3);
                int antNo = phys + 1 + ((gpo & 8) != 0 ? 4 : 0); // GPO bit 3 switches ports 1,2 to antennas 5,6
                int chan = NextChannel();
                var pkts = new MemoryStream();
                foreach (Tag t in tags)
                {
                    if (t.Killed || t.Antenna != antNo || !part[t.Index]) continue;
                    if (limit > 0 && reported >= limit) break;
                    byte[] inv = InventoryPacket(t, phys, chan);
                    pkts.Write(inv, 0, inv.Length);
                    string what = t.EpcHex;
                    if (code != CMD_INVENTORY)
                    {
                        string result;
                        byte[] acc = AccessPacket(code, t, out result);
                        pkts.Write(acc, 0, acc.Length);
                        what += " " + result;
                    }
                    seen.Add(what);
                    reported++;
                }
                Send(pkts.ToArray());
                // All matching tags on this antenna are written at once before this sleep. The
                // sleep itself is capped at DwellMaxMs (300 ms unless changed), whereas a real
                // reader keeps inventorying on the antenna during its dwell time.
                int dwell = (int)Math.Min(R.GetAt(REG_ANT_DWELL, ant) & 0xFFFF, (uint)Math.Max(0, DwellMaxMs));
                if (dwell > 0) Thread.Sleep(dwell);
            }
            Send(End(0));
            string name = code == CMD_INVENTORY ? "inventory" : code == CMD_READ ? "read" : code == CMD_WRITE ? "write" : code == CMD_LOCK ? "lock" : "kill";
            log(1, $"CMD 0x{code:X2} {name}: ants {EnabledAntennas()} gpo 0x{gpo:X2}: {reported} tag(s)" + (seen.Count > 0 ? ": " + string.Join(", ", seen) : ""));
        }

        string EnabledAntennas()
        {
            var l = new List<string>();
            for (uint a = 0; a < 16; a++)
                if ((R.GetAt(REG_ANT_STATUS, a) & 1) != 0) l.Add($"{a}(port {R.GetAt(REG_ANT_PHYPORT, a) & 3})");
            return l.Count == 0 ? "none" : string.Join(" ", l);
        }

        int NextChannel()
        {
            var en = new List<int>();
            for (uint ch = 0; ch < 64; ch++)
                if (R.Has(REG_CHAN_ENABLE, ch) && (R.GetAt(REG_CHAN_ENABLE, ch) & 1) != 0) en.Add((int)ch);
            if (en.Count == 0) return 0;
            return en[chanTurn++ % en.Count];
        }

        // Inventory packet, type 0x0005: [16..17] RSSI (signed 16-bit, 0.1 dBm), [18] phase,
        // [19] port<<6 | channel, [20..] PC, EPC, CRC-16 (high byte first), pad; flags bits 7..6 = pad.
        byte[] InventoryPacket(Tag t, int phys, int chan)
        {
            byte[] pcEpc = t.PcEpc();
            ushort crc = Tag.Crc16(pcEpc);
            int body = 12 + pcEpc.Length + 2;
            int pad = (4 - body % 4) % 4;
            var p = new byte[8 + body + pad];
            p[0] = 1; p[1] = (byte)(pad << 6); p[2] = 5; p[3] = 0;
            p[4] = (byte)((body + pad) / 4); p[5] = (byte)((body + pad) / 4 >> 8);
            Array.Copy(Le(Ms), 0, p, 8, 4);
            // RSSI is not measured: it is the tag's configured RssiDbm in tenths of a dBm, clamped
            // to -99.9..-0.1 dBm and sent as a 16-bit two's complement value. For example, -55.34
            // dBm gives -553, which is sent as 65536 - 553 = 64983 (0xFDD7), low byte first. A
            // real reader reports the signal strength it receives.
            int rssi = (int)Math.Round(t.RssiDbm * 10);
            rssi = Math.Max(-999, Math.Min(-1, rssi));
            ushort rv = (ushort)(65536 + rssi);
            p[16] = (byte)rv; p[17] = (byte)(rv >> 8);
            // The phase byte is made up from the tag index, physical port and round number, so it
            // shifts from round to round but can be repeated exactly. A real reader reports a
            // phase it measures from the tag's reply.
            p[18] = (byte)((t.Index * 37 + phys * 11 + roundNo * 3) & 0x7F);
            p[19] = (byte)((phys << 6) | (chan & 0x3F));
            Array.Copy(pcEpc, 0, p, 20, pcEpc.Length);
            p[20 + pcEpc.Length] = (byte)(crc >> 8);
            p[21 + pcEpc.Length] = (byte)crc;
            return p;
        }

        // Access packet, type 0x0006: [12] command, [13] tag error, [14..15] protocol error,
        // data from [20]; flags bit 0 = error, bit 1 = tag error (code at [13]), bits 7..6 = pad.
        byte[] AccessPacket(int code, Tag t, out string result)
        {
            int tagErr = -1, protErr = -1;
            byte[] data = new byte[0];
            Access(code, t, ref tagErr, ref protErr, ref data);
            int pad = (4 - data.Length % 4) % 4;
            int len = 3 + (data.Length + pad) / 4;
            var p = new byte[8 + len * 4];
            byte flags = 0;
            if (tagErr >= 0) { flags = 0x03; p[13] = (byte)tagErr; }
            else if (protErr >= 0) { flags = 0x01; p[14] = (byte)protErr; p[15] = (byte)(protErr >> 8); }
            p[0] = 1; p[1] = (byte)(flags | (pad << 6)); p[2] = 6; p[3] = 0;
            p[4] = (byte)len; p[5] = (byte)(len >> 8);
            Array.Copy(Le(Ms), 0, p, 8, 4);
            p[12] = (byte)(0xC2 + (code == CMD_READ ? 0 : code == CMD_WRITE ? 1 : code == CMD_KILL ? 2 : 3));
            Array.Copy(data, 0, p, 20, data.Length);
            result = tagErr >= 0 ? $"tag error 0x{tagErr:X2}" : protErr >= 0 ? $"protocol error 0x{protErr:X2}"
                : code == CMD_READ ? "read " + BitConverter.ToString(data).Replace("-", "") : "ok";
            return p;
        }

        static int LockField(int bank, int word) => bank == 0 ? (word < 2 ? Tag.LockKill : Tag.LockAccess) : bank + 1;

        void Access(int code, Tag t, ref int tagErr, ref int protErr, ref byte[] data)
        {
            uint pwd = R.Get(REG_ACC_PWD);
            bool secured = true;
            if (t.AccessPwd != 0)
            {
                if (pwd == 0) secured = false;                   // open state: no Access command sent
                else if (pwd != t.AccessPwd) { protErr = 0x04; return; } // invalid password
            }
            int bank = (int)(R.Get(REG_ACC_BANK) & 3);
            int ptr = (int)(R.Get(REG_ACC_PTR) & 0xFFFF);
            int cnt = (int)(R.Get(REG_ACC_CNT) & 0xFF);
            switch (code)
            {
                case CMD_READ:
                    {
                        ushort[] mem = t.Bank(bank);
                        if (cnt == 0) cnt = mem.Length - ptr;            // 0 = up to the end of the bank
                        if (cnt <= 0 || ptr + cnt > mem.Length) { tagErr = 0x03; return; } // memory overrun
                        for (int w = ptr; w < ptr + cnt; w++)
                        {
                            int l = bank == 0 ? t.Lock[LockField(0, w)] : 0;
                            if (l == 3 || (l == 2 && !secured)) { tagErr = 0x04; return; } // locked
                        }
                        data = new byte[cnt * 2];
                        for (int i = 0; i < cnt; i++) { data[2 * i] = (byte)(mem[ptr + i] >> 8); data[2 * i + 1] = (byte)mem[ptr + i]; }
                        return;
                    }
                case CMD_WRITE:
                    {
                        if (cnt == 0) { protErr = 0x07; return; }       // command format error
                        int size = t.Bank(bank).Length;
                        var words = new List<KeyValuePair<int, ushort>>();
                        for (int k = 0; k < cnt; k++)
                        {
                            uint v = R.GetAt(REG_WRDAT + k % 16, (uint)(k / 16)); // bits 15..0 data, 31..16 offset
                            int w = ptr + (int)(v >> 16);
                            if (w >= size) { tagErr = 0x03; return; }
                            int l = t.Lock[LockField(bank, w)];
                            if (l == 3 || (l == 2 && !secured)) { tagErr = 0x04; return; }
                            if (bank == 1 && w == 1 && 2 + (((ushort)v) >> 11) > size) { tagErr = 0x03; return; }
                            words.Add(new KeyValuePair<int, ushort>(w, (ushort)v));
                        }
                        foreach (var kv in words) t.WriteWord(bank, kv.Key, kv.Value);
                        return;
                    }
                case CMD_LOCK:
                    {
                        if (!secured) { protErr = 0x04; return; }
                        uint cfg = R.Get(REG_ACC_LOCK);
                        var next = new int[5];
                        for (int f = 0; f < 5; f++)
                        {
                            int mask = (int)((cfg >> (18 - 2 * f)) & 3), act = (int)((cfg >> (8 - 2 * f)) & 3);
                            next[f] = (t.Lock[f] & ~mask) | (act & mask);
                            if ((t.Lock[f] & 1) != 0 && next[f] != t.Lock[f]) { tagErr = 0x04; return; } // permalocked
                        }
                        t.Lock = next;
                        return;
                    }
                case CMD_KILL:
                    {
                        uint kpwd = R.Get(REG_KILL_PWD);
                        if (kpwd == 0 || t.KillPwd == 0) { protErr = 0x05; return; } // zero kill password
                        if (kpwd != t.KillPwd) { protErr = 0x04; return; }
                        t.Killed = true;
                        return;
                    }
            }
        }

        // Tag select (registers 0x0800..0x080C), applied when HST_INV_CFG bit 14 is set; then
        // HST_QUERY_CFG bits 8..7 pick all / ~SL / SL and bits 6..4 session and target.
        bool[] Participants()
        {
            var res = new bool[tags.Count];
            uint invCfg = R.Get(REG_INV_CFG), q = R.Get(REG_QUERY_CFG);
            if ((invCfg & 0x4000) == 0) { for (int i = 0; i < res.Length; i++) res[i] = true; return res; }
            int sel = (int)((q >> 7) & 3), session = (int)((q >> 5) & 3);
            bool wantA = ((q >> 4) & 1) == 0;
            foreach (Tag t in tags)
            {
                bool sl = false;
                bool[] flagA = { true, true, true, true };
                for (uint d = 0; d < 8; d++)
                {
                    uint cfg = R.GetAt(REG_SEL_CFG, d);
                    if ((cfg & 1) == 0) continue;
                    int target = (int)((cfg >> 1) & 7), action = (int)((cfg >> 4) & 7);
                    bool m = Matches(t, d);
                    bool cur = target == 4 ? sl : target < 4 ? flagA[target] : false;
                    bool nv = ApplyAction(action, m, cur);
                    if (target == 4) sl = nv; else if (target < 4) flagA[target] = nv;
                }
                res[t.Index] = (sel == 2 ? !sl : sel == 3 ? sl : true) && flagA[session] == wantA;
            }
            return res;
        }

        // Gen2 Select actions (assert = SL set / inventoried A).
        static bool ApplyAction(int action, bool match, bool cur)
        {
            switch (action)
            {
                case 0: return match;
                case 1: return match ? true : cur;
                case 2: return match ? cur : false;
                case 3: return match ? !cur : cur;
                case 4: return !match;
                case 5: return match ? false : cur;
                case 6: return match ? cur : true;
                default: return match ? cur : !cur;
            }
        }

        bool Matches(Tag t, uint d)
        {
            int bank = (int)(R.GetAt(REG_SEL_BANK, d) & 3);
            int ptr = (int)R.GetAt(REG_SEL_PTR, d);
            int len = (int)(R.GetAt(REG_SEL_LEN, d) & 0xFF);
            if (bank == 0) return false;
            try
            {
                for (int i = 0; i < len; i++)
                {
                    uint word = R.GetAt(REG_SEL_MASK + i / 32, d);
                    int mbyte = (int)(word >> (8 * ((i / 8) % 4))) & 0xFF;
                    bool mbit = ((mbyte >> (7 - i % 8)) & 1) != 0;
                    if (t.Bit(bank, ptr + i) != mbit) return false;
                }
            }
            catch (IndexOutOfRangeException) { return false; }
            return true;
        }

        // ---------------------------------------------------------------- GPIO files
        // gpi.txt: "GPI1 GPI2" as 0/1 (e.g. "1 0"), or a raw input byte "0x0C". GPI1 drives bits 1 and 2
        // (GPI1 of the 6-port and of the other models), GPI2 bit 3; the read is masked by 0x0600.
        int ReadGpi()
        {
            string path = Path.Combine(stateDir, "gpi.txt");
            try
            {
                if (!File.Exists(path)) return 0;
                string s = File.ReadAllText(path).Trim();
                if (s.Length == 0) return 0;
                if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) return Convert.ToInt32(s.Substring(2).Split()[0], 16) & 0xFF;
                string[] f = s.Split(new[] { ' ', '\t', '\r', '\n', ',' }, StringSplitOptions.RemoveEmptyEntries);
                int v = 0;
                if (f.Length > 0 && f[0] == "1") v |= 0x06;
                if (f.Length > 1 && f[1] == "1") v |= 0x08;
                return v;
            }
            catch (Exception e)
            {
                log(0, "cannot read " + path + ": " + e.Message);
                return 0;
            }
        }

        // gpo.txt: "GPO1 GPO2 GPO3 GPO4" as 0/1 = output bits 0..3 (bit 3 = antenna 5/6 bank on 6-port models).
        void WriteGpo()
        {
            string path = Path.Combine(stateDir, "gpo.txt");
            try
            {
                string tmp = path + ".tmp";
                File.WriteAllText(tmp, $"{gpo & 1} {(gpo >> 1) & 1} {(gpo >> 2) & 1} {(gpo >> 3) & 1}\n");
                if (File.Exists(path)) File.Replace(tmp, path, null); else File.Move(tmp, path);
            }
            catch (Exception e)
            {
                log(0, "cannot write " + path + ": " + e.Message);
            }
        }
    }
}
