/*
 * Drives the program in LLRP mode against LlrpReader on port 5084. LlrpReaderProcess runs the
 * reader under mono in a fresh temp folder with a copy of stubs/tags.txt and collects its stdout
 * lines, which the tests match for GPO, keepalive and connection events. The tests cover the title
 * and limits taken from the capabilities, inventory with CSV output, memory reads, write, lock and
 * kill, GPIO polling, keepalives and a reader restart, an antenna added while reading, an absent
 * reader, and reconnecting after an error status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // The LLRP reader stand-in (stubs/LlrpReader on 127.0.0.1:5084) on a copy of stubs/tags.txt; gpi.txt beside it
    // sets its inputs, Output holds what it printed (GPO changes, access results, connections).
    public sealed class LlrpReaderProcess : IDisposable
    {
        /// <summary>
        /// A new folder per instance keeps one test's gpi.txt and tag copy away from every other
        /// test.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "llrp_" + Guid.NewGuid().ToString("N"));
        readonly Process reader;
        readonly List<string> output = new List<string>();

        public LlrpReaderProcess()
        {
            Directory.CreateDirectory(Dir);
            File.Copy(Path.Combine(ModuleLine.RepoRoot, "stubs", "tags.txt"), Path.Combine(Dir, "tags.txt"));
            string exe = Path.Combine(ModuleLine.RepoRoot, "stubs", "LlrpReader", "bin", "Debug", "net48", "LlrpReader.exe");
            reader = new Process { StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + Path.Combine(Dir, "tags.txt") + "\"") { UseShellExecute = false, RedirectStandardOutput = true } };
            // OutputDataReceived runs on another thread, so adding lines and taking the Output
            // snapshot share one lock. A null Data marks the end of the stream and is dropped.
            reader.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
            reader.Start();
            reader.BeginOutputReadLine();
            // The reader counts as ready once any stdout line contains "listening"; after 30
            // seconds without one, the constructor throws.
            if (!ProgramUnderTest.WaitFor(() => Output.Any(l => l.Contains("listening")), 30000)) throw new TimeoutException("LlrpReader does not listen on 5084");
        }

        /// <summary>
        /// Returns a copy, so callers can enumerate it while more lines keep arriving.
        /// </summary>
        public string[] Output { get { lock (output) return output.ToArray(); } }

        public void Dispose()
        {
            if (!reader.HasExited) reader.Kill();
            reader.WaitForExit();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    // LLRP mode (ip_address=IP:5084): the program through LlrpClient.cs and stubs/LLRP against LlrpReader.
    public class ProgramLlrpTests
    {
        const string Llrp = "ip_address=127.0.0.1:5084";
        /// <summary>
        /// Epc1 to Epc3 are the antenna 1 tags. Sorting the rows by EPC puts them in this order,
        /// which matches the RSSI order asserted below.
        /// </summary>
        const string Epc1 = "3008-33B2-DDD9-0140-0000-0001", Epc2 = "3008-33B2-DDD9-0140-0000-0002", Epc3 = "3008-33B2-DDD9-0140-0000-0003";
        const string Epc4 = "E200-3412-0000-0000-0000-4444";      // the tag on antenna 2

        static void Start(ProgramUnderTest program) { program.Call("startButton_Click", null, EventArgs.Empty); }
        /// <summary>
        /// Here g_readstatus 1 means reading; the HTTP tests test 0 for stopped.
        /// </summary>
        static bool Reading(ProgramUnderTest program) { return (int)program.Get("g_readstatus") == 1; }
        static string[] Epcs(ProgramUnderTest program) { return program.Rows("listView1").Select(r => r[1]).OrderBy(e => e).ToArray(); }

        [Fact]
        public void ConnectingTakesModelTitlePortCountAndPowerLimitsFromTheCapabilities()
        {
            using (var reader = new LlrpReaderProcess())
            using (var program = new ProgramUnderTest(Llrp))
            {
                Assert.Empty(program.Messages);
                // Only the address is configured, so the title, the port count of 6 and the power
                // limits 100 and 300 must all come from what the reader reports on connecting.
                Assert.StartsWith("RWHL2006_r_v7", (string)program.Get("Text"));           // firmware "x RWHL2006_r_v7 y" of manufacturer 3158
                Assert.EndsWith("（免許局モード）", (string)program.Get("Text"));
                Assert.Equal(6, program.Get("g_max_port_num"));
                Assert.Equal(100, program.Get("g_min_powerlevel"));
                Assert.Equal(300, program.Get("g_max_powerlevel"));
            }
        }

        [Fact]
        public void InventoryListsTheTagsWithAntennaChannelRssiAndWritesCsvLines()
        {
            using (var reader = new LlrpReaderProcess())
            using (var program = new ProgramUnderTest(Llrp, "channel_index=3"))
            {
                program.Call("SetPanel_btnCsv_Click", null, EventArgs.Empty);                          // EPCﾛｸﾞ表示
                Start(program);
                Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Length == 3 && program.Rows("listView1").All(r => int.Parse(r[2]) >= 3)));
                string[][] rows = program.Rows("listView1").OrderBy(r => r[1]).ToArray();
                Assert.Equal(new[] { Epc1, Epc2, Epc3 }, rows.Select(r => r[1]));
                Assert.Equal(new[] { "-52", "-61", "-58" }, rows.Select(r => r[4]));        // PeakRSSI of tags.txt
                Assert.All(rows, r => Assert.Equal("1", r[6]));                           // antenna
                Assert.All(rows, r => Assert.Equal("3", r[7]));                           // channel of the antenna configuration

                program.Call("stopButton_Click", null, EventArgs.Empty);
                // Stopping counts as complete only when reading is off and the log shows
                // deleteAccessSpec succeeded; the CSV is read after both.
                Assert.True(ProgramUnderTest.WaitFor(() => !Reading(program) && program.ReadLog("HTTPClient_demo.log").Contains("SUCCESS: deleteAccessSpec()")));
                string[] csv = File.ReadAllLines(Path.Combine(program.Dir, "HTTPClient_demo.csv"));
                // Each EPC must end at least three CSV lines, with antenna 1 after it, matching
                // the count of 3 waited for above.
                Assert.All(new[] { Epc1, Epc2, Epc3 }, epc => Assert.True(csv.Count(line => line.EndsWith("," + epc + ",1")) >= 3));
                Assert.True(ProgramUnderTest.WaitFor(() => ProgramHttpInventoryTests.CsvPanelLines(program).SequenceEqual(File.ReadAllLines(Path.Combine(program.Dir, "HTTPClient_demo.csv")))));
            }
        }

        [Fact]
        public void MemoryReadModeFillsTheUserAndTidColumnsFromTheAccessSpecReads()
        {
            using (var reader = new LlrpReaderProcess())
            using (var program = new ProgramUnderTest(Llrp, "read_mode_0inv_1mem=1", "tid_bytes=12"))
            {
                Start(program);
                Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Any(r => r[1] == Epc1 && r[9].Contains("E280-1160-2000-60A1-B2C3-0001"))));
                Assert.Contains("(0123-4567)", program.Rows("listView1").First(r => r[1] == Epc1)[8]);
            }
        }

        [Fact]
        public void WriteLockAndKillActOnTheTagAndShowInReadsAndTheNextInventory()
        {
            using (var reader = new LlrpReaderProcess())
            using (var program = new ProgramUnderTest(Llrp))
            {
                // The second argument to memory_write is 1 for bank 1 and 0 for the other banks.
                // This matches EPC-bank data that begins at word 1, the PC word, because word 0
                // holds the CRC computed from PC and EPC. An empty string and the target EPC come
                // after the data.
                Func<int, string, string, bool> write = (bank, data, epc) => (bool)program.Call("memory_write", bank, bank == 1 ? 1 : 0, data, "", epc);
                // Field 4 is the user field in Tag's lock order; the calls below use action 1 to
                // lock and action 2 to perma-unlock.
                Func<int, string, bool> lockUser = (action, epc) => (bool)program.Call("lock_write", 4, action, "", epc);

                Assert.True(write(3, "BEEF0001", Epc1));                                   // user memory
                Assert.True((bool)program.Call("memory_read", 3, 0, 2, "", Epc1));
                Assert.Equal("BEEF0001", program.Get("g_accessData"));
                // PC 0x3000 gives (0x3000 >> 11) & 0x1F = 6 EPC words, and the 24 hex digits after
                // it are exactly six words. The new EPC ends in 00AA, which the final inventory
                // must list.
                Assert.True(write(1, "3000" + "300833B2DDD90140000000AA", Epc2));          // PC word and a new EPC

                // The lock needs tag 3's access password. The password is cleared right after, so
                // the next write is tried without it.
                program.Set("g_access_password", 0x12345678u);                             // tag 3's access password
                Assert.True(lockUser(1, Epc3));                                            // lock
                program.Set("g_access_password", 0u);
                // A write to the locked user memory without the password must fail and leave the
                // error name in g_accessData.
                Assert.False(write(3, "0000", Epc3));
                Assert.Equal("Tag_Memory_Locked_Error", program.Get("g_accessData"));
                program.Set("g_access_password", 0x12345678u);
                Assert.True(lockUser(2, Epc3));                                            // perma-unlock: writable from now on
                program.Set("g_access_password", 0u);
                Assert.True(write(3, "0000", Epc3));

                // g_kill_password is set as a hex string, while g_access_password is set as a
                // uint.
                program.Set("g_kill_password", "87654321");
                Assert.True((bool)program.Call("kill_exec", "", Epc3));
                // Only the prefix of the log line is checked; the value of killResult is not
                // compared.
                Assert.Contains("[KILL ] Epc=" + Epc3 + " killResult=", program.ReadLog("access.log"));

                // The next inventory must settle on two EPCs: the killed tag 3 is gone and tag 2
                // shows its new EPC. Waiting for counts of 3 keeps a brief sighting from passing.
                Start(program);
                Assert.True(ProgramUnderTest.WaitFor(() => Epcs(program).Length == 2 && program.Rows("listView1").All(r => int.Parse(r[2]) >= 3)));
                Assert.Equal(new[] { Epc1, "3008-33B2-DDD9-0140-0000-00AA" }, Epcs(program));
            }
        }

        [Fact]
        public void GpioPollingShowsTheInputsAndWritesThemToTheOutputs()
        {
            using (var reader = new LlrpReaderProcess())
            using (var program = new ProgramUnderTest(Llrp))
            {
                // gpi.txt in the reader's folder sets six inputs. Mode index 2 must copy them to
                // the outputs, seen as the reader's GPO line, and log them as filled and empty
                // boxes in the same order.
                File.WriteAllText(Path.Combine(reader.Dir, "gpi.txt"), "1 0 1 0 0 1");
                program.Set("cmb_GPIO.SelectedIndex", 2);                                   // GPI読取後GPO出力
                Assert.True(ProgramUnderTest.WaitFor(() => reader.Output.Contains("LlrpReader: GPO 1 0 1 0 0 1")));
                Assert.Contains("changed gpio_box=1:■  2:□  3:■  4:□  5:□  6:■", program.ReadLog("HTTPClient_demo.log"));
            }
        }

        [Fact]
        public void KeepalivesAreAcknowledgedAndAStoppedRoSpecStopsTheReading()
        {
            // Not in a using block, because the variable is replaced by a new reader partway
            // through; finally disposes whichever instance it holds last.
            var reader = new LlrpReaderProcess();
            try
            {
                using (var program = new ProgramUnderTest(Llrp))
                {
                    // A keepalive must be acknowledged within 15 seconds, before any reading
                    // starts.
                    Assert.True(ProgramUnderTest.WaitFor(() => reader.Output.Contains("LlrpReader: keepalive acknowledged"), 15000));
                    Start(program);
                    Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Length == 3));

                    // After the reader process is replaced, the program must reconnect and set
                    // g_readstatus back to 0 by itself, as both log lines below show.
                    reader.Dispose();                                // the reader restarts: its ROSpec is gone
                    reader = new LlrpReaderProcess();
                    Assert.True(ProgramUnderTest.WaitFor(() => !Reading(program)));
                    string log = program.ReadLog("HTTPClient_demo.log");
                    Assert.Contains("checkConnect() finished. ret=True", log);
                    Assert.Contains("monitorKeepAlive() changed g_readstatus from 1 to 0.", log);
                }
            }
            finally { reader.Dispose(); }
        }

        [Fact]
        public void AnAntennaTickedWhileReadingIsAddedToTheRoSpec()
        {
            using (var reader = new LlrpReaderProcess())
            using (var program = new ProgramUnderTest(Llrp))
            {
                Start(program);
                Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Length == 3));
                // Ticking antenna 2 while reading must bring Epc4 into the list with 2 in the
                // antenna column, without a stop and restart.
                program.Set("SetPanel_chkAnt2.Checked", true);
                Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Any(r => r[1] == Epc4 && r[6] == "2")));
            }
        }

        [Fact]
        public void AReaderNotListeningFailsTheConnectionAndTheProgramSaysSo()
        {
            // No LlrpReaderProcess is started, so nothing listens on 5084: the warning must appear
            // at start-up, and pressing start must fail with a connection message and leave
            // reading off.
            using (var program = new ProgramUnderTest(Llrp))
            {
                Assert.Contains("警告：127.0.0.1:5084への接続確認に失敗しました。", program.Messages);
                Assert.Contains("Llrp: ERROR: readerOpen() result=", program.ReadLog("HTTPClient_demo.log"));
                Start(program);
                Assert.True(ProgramUnderTest.WaitFor(() => program.Messages.Any(m => m.Contains("リーダ接続エラー(check_connect)"))));
                Assert.False(Reading(program));
            }
        }

        [Fact]
        public void ANonSuccessStatusCountsAnErrorAndTheNextCallReconnects()
        {
            using (var reader = new LlrpReaderProcess())
            using (var program = new ProgramUnderTest(Llrp))
            {
                // The error status from the reader must come back as false and produce an
                // M_FieldError line in the log.
                Assert.False((bool)program.Call("startInventory", 0));                     // ENABLE_ROSPEC of a ROSpec never added
                Assert.Contains("Llrp: ERROR: enableRoSpec() M_FieldError", program.ReadLog("HTTPClient_demo.log"));
                // getGpiBulk takes six int arguments. After the error, this next call must
                // reconnect, which shows as a second "client connected" line from the reader.
                int gpi = 0;
                program.Call("getGpiBulk", gpi, gpi, gpi, gpi, gpi, gpi);
                Assert.Contains("checkConnect() finished. ret=True", program.ReadLog("HTTPClient_demo.log"));
                Assert.Equal(2, reader.Output.Count(l => l == "LlrpReader: client connected"));
            }
        }
    }
}
