/*
 * Runs the program in HTTP mode against HttpReader and checks, through ProgramUnderTest's Get,
 * Set, Call and Rows, the inventory list, the CSV file and panel, the automatic stop rules,
 * memory-read mode, the power-stepping margin test, the direction test and the expand button. Each
 * test except the expand one starts its own reader and program and disposes both when it ends.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // HTTP mode: the program reads the tags of stubs/tags.txt from HttpReader into its list.
    public class ProgramHttpInventoryTests
    {
        /// <summary>
        /// EPCs in the hyphenated four-digit form the list shows. The assertions sort rows by EPC,
        /// so this order matches the RSSI order -52, -61, -58.
        /// </summary>
        static readonly string[] Antenna1Epcs = { "3008-33B2-DDD9-0140-0000-0001", "3008-33B2-DDD9-0140-0000-0002", "3008-33B2-DDD9-0140-0000-0003" };

        static void Start(ProgramUnderTest program) { program.Call("startButton_Click", null, EventArgs.Empty); }
        /// <summary>
        /// Here g_readstatus 0 is taken as stopped; the LLRP tests take 1 as reading.
        /// </summary>
        static bool Stopped(ProgramUnderTest program) { return (int)program.Get("g_readstatus") == 0; }
        /// <summary>
        /// Splits on both CR and LF and drops empty entries, so the panel text compares line by
        /// line with File.ReadAllLines.
        /// </summary>
        public static string[] CsvPanelLines(ProgramUnderTest program) { return ((string)program.Get("CsvPanel_TextCsv.Text")).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries); }

        [Fact]
        public void InventoryListsTheTagsWithCountsAndClosingResetsTheModule()
        {
            using (var reader = new HttpReaderProcess())
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1"))
            {
                Assert.Empty(program.Messages);
                Assert.StartsWith("RWHL2006_r_v7", (string)program.Get("Text"));              // model name from 003status
                Assert.Contains("RF温度：", program.ReadLog("HTTPClient_demo.log"));                    // the tooltip's text
                program.Call("SetPanel_btnCsv_Click", null, EventArgs.Empty);                          // EPCﾛｸﾞ表示
                Start(program);
                // Waits for exactly three rows with every count column at 3 or more, so the checks
                // after it see a settled list, not the first sightings.
                Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Length == 3 && program.Rows("listView1").All(r => int.Parse(r[2]) >= 3)));
                string[][] rows = program.Rows("listView1");
                Assert.Equal(Antenna1Epcs, rows.Select(r => r[1]).OrderBy(e => e));
                Assert.Equal(new[] { "-52", "-61", "-58" }, rows.OrderBy(r => r[1]).Select(r => r[4]));   // RSSI of tags.txt
                Assert.All(rows, r => Assert.Equal("1", r[6]));                                           // antenna
                Assert.Equal("合計リスト数：3", program.Get("lblTotalReadsTxt.Text"));
                // Calls http_get directly on a getlist URL that has an extra parameter and expects
                // the integer 9994 back.
                Assert.Equal(9994, program.Call("http_get", "/reader/inventory/014getlist?x=1"));     // an error reply is not a list

                program.Call("stopButton_Click", null, EventArgs.Empty);
                Assert.True(ProgramUnderTest.WaitFor(() => Stopped(program)));
                // At least nine lines are required, matching three tags each counted at least
                // three times before the stop.
                string[] csv = File.ReadAllLines(Path.Combine(program.Dir, "HTTPClient_demo.csv"));
                Assert.True(csv.Length >= 9);
                // Every antenna 1 EPC must appear on some CSV line followed by the antenna number
                // 1.
                Assert.All(Antenna1Epcs, epc => Assert.Contains(csv, line => line.Contains("," + epc + ",1")));
                Assert.True(ProgramUnderTest.WaitFor(() => CsvPanelLines(program).SequenceEqual(csv)));     // the panel shows each CSV line
                program.Call("SetPanel_btnCsv_Click", null, EventArgs.Empty);                          // opened again: empty
                Assert.Empty(CsvPanelLines(program));

                // Reading is started again just before Close, so it is closing while reading that
                // must log both the module reset and the inventory stop.
                Start(program);
                program.Close();
                Assert.Contains("SUCCESS: resetModule()", program.ReadLog("HTTPClient_demo.log"));
                Assert.Contains("inventory_stop_success", program.ReadLog("HTTPClient_demo.log"));
            }
        }

        [Fact]
        public void ReadingStopsByItselfAfterTheCycleCountAndAfterTheReadSeconds()
        {
            using (var reader = new HttpReaderProcess())
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1", "max_read_counter=5"))
            {
                Start(program);
                // max_read_counter=5 must end the first run by itself, with the total reads label
                // reaching 5.
                Assert.True(ProgramUnderTest.WaitFor(() => Stopped(program) && ((string)program.Get("lblTotalSeconds.Text")).Contains("合計リード数：5")));

                // The second run has the cycle box at index 0 and the read-seconds box at index 1,
                // so only the stop timer can end it, and it must do so within 10 seconds.
                program.Set("SetPanel_cmbCycle.SelectedIndex", 0);
                program.Set("SetPanel_cmbReadSec.SelectedIndex", 1);        // 1秒
                Start(program);
                Assert.True(ProgramUnderTest.WaitFor(() => Stopped(program), 10000));
                Assert.Contains("stopped_by_stop_timer", program.ReadLog("HTTPClient_demo.log"));
            }
        }

        [Fact]
        public void MemoryReadModeFillsTheUserAndTidColumns()
        {
            using (var reader = new HttpReaderProcess())
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1", "read_mode_0inv_1mem=1", "tid_bytes=12"))
            {
                Start(program);
                // With tid_bytes=12, the TID column r[9] must show six 16-bit words (12 bytes / 2)
                // for the first tag, and the user column r[8] must hold its data in parentheses.
                Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Any(r => r[1] == Antenna1Epcs[0] && r[9].Contains("E280-1160-2000-60A1-B2C3-0001"))));
                Assert.Contains("(0123-4567)", program.Rows("listView1").First(r => r[1] == Antenna1Epcs[0])[8]);

                // Once all four bank boxes are at index 0, the program must switch
                // g_Access_0r1e2t3u4i to 4 by itself, with no restart.
                foreach (string bank in new[] { "Usr", "Tid", "Rsv", "Epc" }) program.Set("SetPanel_cmb" + bank + ".SelectedIndex", 0);   // no bank left to read
                Assert.True(ProgramUnderTest.WaitFor(() => (int)program.Get("g_Access_0r1e2t3u4i") == 4));                              // plain inventory
            }
        }

        [Fact]
        public void MarginTestStepsThePowerAndCountsPerLevel()
        {
            using (var reader = new HttpReaderProcess())
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1", "read_mode_0inv_1mem=2", "MarginTest_start_tenthdBm=100", "MarginTest_step_tenthdBm=10"))
            {
                Start(program);
                // The longest wait in this class: the power steps must run out and reading must
                // stop within 60 seconds.
                Assert.True(ProgramUnderTest.WaitFor(() => Stopped(program), 60000));
                // Levels are in tenths of a dBm. A start of 100 gives 10.0, and each step of 10
                // adds 1.0, so the list begins 10.0, 11.0, 12.0. The third level, 120, is the
                // powerlevel in the logged setconfig URL.
                Assert.StartsWith("10.0 11.0 12.0", (string)program.Get("UserMemory.Text"));
                // Every row's column 8 must begin with the same three groups, in step with the
                // three levels shown first.
                Assert.All(program.Rows("listView1"), r => Assert.StartsWith("1111 1111 1111", r[8]));
                Assert.Contains("http_get()... url=/reader/antenna/1/008setconfig?antennastatus=1&powerlevel=120", program.ReadLog("HTTPClient_demo.log"));
            }
        }

        [Fact]
        public void DirectionTestTellsEntryFromExitByAntenna()
        {
            using (var reader = new HttpReaderProcess())
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1", "enable_direction_test=1", "read_mode_0inv_1mem=3"))
            {
                Start(program);
                // Eight rows, more than the three tags on antenna 1, show that both antennas are
                // read in this mode.
                Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Length == 8));
                string[][] rows = program.Rows("listView1");
                // Only the prefix of the first column is compared; which word it must start with
                // depends on the antenna that saw the tag.
                Assert.StartsWith("退室", rows.First(r => r[1] == Antenna1Epcs[0])[0]);                   // read by antenna 1 only
                Assert.StartsWith("入室", rows.First(r => r[1] == "E200-3412-0000-0000-0000-4444")[0]);   // read by antenna 2 only
            }
        }

        [Fact]
        public void ExpandButtonWidensAndNarrowsTheList()
        {
            // No reader is started; widening and narrowing need no connection.
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1"))
            {
                int width = (int)program.Get("listView1.Width");
                program.Call("expandButton_Click", null, EventArgs.Empty);
                Assert.True((int)program.Get("listView1.Width") > width);
                Assert.False((bool)program.Get("SetPanel.Visible"));
                // The expanded width is kept so that the second click can be checked to narrow
                // from it and to show the settings panel again.
                int expanded = (int)program.Get("listView1.Width");
                program.Call("expandButton_Click", null, EventArgs.Empty);
                Assert.True((int)program.Get("listView1.Width") < expanded);
                Assert.True((bool)program.Get("SetPanel.Visible"));
            }
        }
    }
}
