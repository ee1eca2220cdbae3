using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    // A serial line to the module stand-in: a pty in a fresh temp folder, wired by socat to
    // stubs/RfidModule (stubs/line.sh). Whatever opens Port needs LD_PRELOAD=stubs/bin/ptyshim.so (test.sh sets it).
    public sealed class ModuleLine : IDisposable
    {
        readonly int pid;

        public string Dir { get; }
        public string Port { get; }

        public static string RepoRoot { get; } = FindRepoRoot();

        static string FindRepoRoot()
        {
            string dll = new Uri(typeof(ModuleLine).Assembly.CodeBase).LocalPath; // not Location: xunit may shadow-copy
            var dir = new DirectoryInfo(Path.GetDirectoryName(dll));
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "stubs", "line.sh"))) dir = dir.Parent;
            if (dir == null) throw new InvalidOperationException("no stubs/line.sh above " + dll);
            return dir.FullName;
        }

        readonly bool ownDir;

        // dir: the folder for the pty (a program's working folder); default a fresh temp folder, removed on Dispose
        public ModuleLine(string name = "LINE", string tagFile = null, string dir = null)
        {
            ownDir = dir == null;
            // A random name, so that lines running side by side never share a folder or pty.
            Dir = dir ?? Path.Combine(Path.GetTempPath(), "moduleline-" + Guid.NewGuid().ToString("N").Substring(0, 12));
            Directory.CreateDirectory(Dir);
            string tags = Path.Combine(Dir, "tags.txt");
            // File.Copy does not overwrite, so a caller's dir must not already hold tags.txt.
            File.Copy(tagFile ?? Path.Combine(RepoRoot, "stubs", "tags.txt"), tags);
            Port = Path.Combine(Dir, name);

            var psi = new ProcessStartInfo("bash") { UseShellExecute = false, RedirectStandardOutput = true };
            psi.Arguments = string.Join(" ", Quote(Path.Combine(RepoRoot, "stubs", "line.sh")), Quote(name), Quote(Dir), Quote(tags));
            using (var p = Process.Start(psi))
            {
                // Read to the end before WaitForExit, so a full stdout pipe cannot block both
                // processes.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // line.sh prints only the pid that Dispose kills; any other output counts as a
                // failure.
                if (p.ExitCode != 0 || !int.TryParse(output.Trim(), out pid))
                    throw new InvalidOperationException("stubs/line.sh failed (" + p.ExitCode + "): " + output + Log(name));
            }
            // The pty exists; wait until the module behind it has loaded its tags and reads commands.
            for (var sw = Stopwatch.StartNew(); !Log(name).Contains("ready:"); Thread.Sleep(50))
                if (sw.ElapsedMilliseconds > 30000) throw new TimeoutException("module stand-in not ready: " + Log(name));
        }

        /// <summary>
        /// Bash single quotes: each ' becomes '\'' (close, escaped quote, reopen), e.g. it's →
        /// 'it'\''s'.
        /// </summary>
        static string Quote(string s) => "'" + s.Replace("'", "'\\''") + "'";

        string Log(string name)
        {
            // The log may not exist yet, or may be in use while being written; either case reads
            // as empty.
            try { return File.ReadAllText(Path.Combine(Dir, name + ".log")); }
            catch (IOException) { return ""; }
        }

        public void Dispose()
        {
            try
            {
                using (var kill = Process.Start(new ProcessStartInfo("kill", pid.ToString()) { UseShellExecute = false }))
                    kill.WaitForExit();
                // Wait up to 40 × 50 ms = 2 s for the process to go before its folder is deleted.
                for (int i = 0; i < 40 && Alive(); i++) Thread.Sleep(50);
            }
            finally
            {
                // Only a folder this line created is removed; a caller's dir is left in place.
                if (ownDir) try { Directory.Delete(Dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        bool Alive()
        {
            // GetProcessById throws ArgumentException when no process has this id.
            try { return !Process.GetProcessById(pid).HasExited; }
            catch (ArgumentException) { return false; }
        }
    }
}
