// Stand-in for the third-party CRC library (crccsharp), which no registry here serves.
// Only what MineZa.RsClass calls: Crc(CrcParams), ComputeHash(byte[]) and
// CrcStdParams.StandartParameters[CrcAlgorithms.Crc16Genibus].
// ComputeHash returns the CRC as 8 bytes, big-endian (a 16-bit CRC lands in bytes 6..7).
using System.Collections.Generic;

namespace CRC
{
    public enum CrcAlgorithms { Crc16Genibus }

    public class CrcParams
    {
        public int Width;
        public ulong Poly, Init, XorOut;

        public CrcParams(int width, ulong poly, ulong init, ulong xorOut)
        {
            Width = width; Poly = poly; Init = init; XorOut = xorOut;
        }
    }

    public static class CrcStdParams
    {
        // CRC-16/GENIBUS: poly 0x1021, init 0xFFFF, not reflected, xorout 0xFFFF
        public static readonly Dictionary<CrcAlgorithms, CrcParams> StandartParameters = new Dictionary<CrcAlgorithms, CrcParams>
        {
            { CrcAlgorithms.Crc16Genibus, new CrcParams(16, 0x1021, 0xFFFF, 0xFFFF) },
        };
    }

    public class Crc
    {
        private readonly CrcParams p;

        public Crc(CrcParams param) { p = param; }

        public byte[] ComputeHash(byte[] data)
        {
            ulong top = 1UL << (p.Width - 1), mask = (top << 1) - 1, reg = p.Init;
            foreach (byte b in data)
            {
                reg ^= (ulong)b << (p.Width - 8);
                for (int i = 0; i < 8; i++)
                    reg = ((reg & top) != 0 ? (reg << 1) ^ p.Poly : reg << 1) & mask;
            }
            reg ^= p.XorOut;
            byte[] result = new byte[8];
            for (int i = 0; i < 8; i++) result[7 - i] = (byte)(reg >> (8 * i));
            return result;
        }
    }
}
