// Stand-in for the UHF RFID module (Impinj Indy register interface) that MineZa.RsClass drives
// over a serial port. Own code, written from the library's callers in RsClass/.
// It speaks on stdin/stdout (binary); socat gives it a pty (stubs/line.sh):
//   socat pty,link=COM3,raw,echo=0 EXEC:"mono RfidModule.exe tags.txt"
// usage: RfidModule.exe [TAGFILE [STATEDIR]]   TAGFILE default tags.txt, STATEDIR default the
//   working folder; STATEDIR holds gpi.txt (read at each GPIO-in) and gpo.txt (written at each GPIO-out).
// env: RFIDMODULE_LOG 0 quiet / 1 one line per command (default) / 2 also reply bytes, on stderr;
//      RFIDMODULE_DWELL_MAX_MS: an inventory/access command lasts each enabled antenna's dwell
//      time, at most this many ms (default 300; 0 answers at once).
using System;
using System.IO;

namespace RfidModule
{
    public static class Program
    {
        static int level = 1;

        static void Log(int lvl, string msg)
        {
            if (lvl > level) return;
            Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " RfidModule: " + msg);
        }

        public static int Main(string[] args)
        {
            if (int.TryParse(Environment.GetEnvironmentVariable("RFIDMODULE_LOG"), out int l)) level = l;
            string tagFile = args.Length > 0 ? args[0] : "tags.txt";
            string stateDir = args.Length > 1 ? args[1] : Environment.CurrentDirectory;
            System.Collections.Generic.List<Tag> tags;
            try
            {
                tags = Tag.Load(tagFile);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("RfidModule: cannot load tag file " + tagFile + ": " + e.Message);
                return 2;
            }

            Stream stdin = Console.OpenStandardInput();
            Stream stdout = Console.OpenStandardOutput();
            var module = new Module(tags, stateDir, stdout, Log);
            if (int.TryParse(Environment.GetEnvironmentVariable("RFIDMODULE_DWELL_MAX_MS"), out int dm)) module.DwellMaxMs = dm;
            Log(0, $"ready: {tags.Count} tag(s) from {tagFile}, state in {stateDir}");
            foreach (Tag t in tags) Log(1, $"  tag {t.Index}: EPC {t.EpcHex} antenna {t.Antenna} rssi {t.RssiDbm}");

            var cmd = new byte[8];
            while (true)
            {
                int got = 0;
                while (got < 8)
                {
                    int n = stdin.Read(cmd, got, 8 - got);
                    if (n <= 0)
                    {
                        Log(0, "end of input, exiting");
                        return 0;
                    }
                    got += n;
                }
                try
                {
                    module.Handle(cmd);
                }
                catch (IOException e)
                {
                    Log(0, "output closed (" + e.Message + "), exiting");
                    return 0;
                }
                catch (Exception e)
                {
                    Log(0, "error on " + BitConverter.ToString(cmd) + ": " + e);
                }
            }
        }
    }
}
