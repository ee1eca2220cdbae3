using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;

namespace Tests
{
    // The network reader stand-in (stubs/HttpReader on 127.0.0.1:8888) on a line of its own to the module stand-in.
    public sealed class HttpReaderProcess : IDisposable
    {
        public readonly ModuleLine Line;
        readonly Process reader;

        public HttpReaderProcess(string tagFile = null)
        {
            Line = new ModuleLine("READER", tagFile);
            string exe = Path.Combine(ModuleLine.RepoRoot, "stubs", "HttpReader", "bin", "Debug", "net48", "HttpReader.exe");
            reader = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + Line.Port + "\"") { UseShellExecute = false });
            // If nothing listens within 30 seconds, the constructor throws, so no test body runs
            // without a reader.
            if (!ProgramUnderTest.WaitFor(Listening, 30000)) throw new TimeoutException("HttpReader does not listen on 8888");
        }

        static bool Listening()
        {
            try { using (new TcpClient("127.0.0.1", 8888)) return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>
        /// The file name follows the line name READER that the constructor passes to ModuleLine.
        /// </summary>
        public string ModuleLog { get { return File.ReadAllText(Path.Combine(Line.Dir, "READER.log")); } }

        public void Dispose()
        {
            if (!reader.HasExited) reader.Kill();
            reader.WaitForExit();
            Line.Dispose();
        }
    }
}
