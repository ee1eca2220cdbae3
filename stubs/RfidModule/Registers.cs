// Stand-in for the UHF RFID module (Impinj Indy register interface): its register file.
// Own code, written from the callers in RsClass/ (MineZa.RsClass).
// Registers behind a selector register are kept per selector value, so a read after
// setting the selector returns what was written for that selector.
using System.Collections.Generic;

namespace RfidModule
{
    public class Registers
    {
        // selector register, first and last register it banks
        static readonly int[,] Banked =
        {
            { 0x0701, 0x0702, 0x070F }, // antenna port: status, phys port, dwell, power
            { 0x0800, 0x0801, 0x080F }, // tag select descriptor: cfg, bank, bit ptr, bit len, mask 0x0805..0x080C
            { 0x0902, 0x0903, 0x0908 }, // inventory algorithm: Q, retry, toggle
            { 0x0A08, 0x0A09, 0x0A18 }, // write data: 16 words per selector value
            { 0x0C01, 0x0C02, 0x0C0F }, // frequency channel: enable, ...
        };

        readonly Dictionary<long, uint> map = new Dictionary<long, uint>();

        public static int SelectorOf(int reg)
        {
            for (int i = 0; i < Banked.GetLength(0); i++)
                if (reg >= Banked[i, 1] && reg <= Banked[i, 2]) return Banked[i, 0];
            return -1;
        }

        static uint Default(int reg, uint sel)
        {
            switch (reg)
            {
                case 0x0000: return 0x00020603;           // MAC firmware version
                case 0x0702: return sel == 0 ? 1u : 0u;   // antenna 0 enabled
                case 0x0704: return sel % 4;              // physical port
                case 0x0705: return 200;                  // dwell ms
                case 0x0706: return 300;                  // power 30.0 dBm
                case 0x0B06: return 30;                   // ambient temperature, deg C
                default: return 0;
            }
        }

        static long Key(int reg, uint sel) => ((long)reg << 32) | sel;

        // Read as the host sees it now (banked registers through their selector's current value).
        public uint Get(int reg)
        {
            int s = SelectorOf(reg);
            return GetAt(reg, s < 0 ? 0 : Get(s));
        }

        public uint GetAt(int reg, uint sel)
        {
            if (SelectorOf(reg) < 0) sel = 0;
            return map.TryGetValue(Key(reg, sel), out uint v) ? v : Default(reg, sel);
        }

        public void Set(int reg, uint value)
        {
            int s = SelectorOf(reg);
            map[Key(reg, s < 0 ? 0 : Get(s))] = value;
        }

        // Selector values that have a value for reg (for enumerating antennas/channels).
        public bool Has(int reg, uint sel) => map.ContainsKey(Key(reg, sel));
    }
}
