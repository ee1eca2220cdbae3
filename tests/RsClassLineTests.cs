/*
 * Calls the library's HTTP API handler directly, on a serial line to the module, and checks its
 * answers against the tag table and the side files in the line's folder. ReaderOnLine opens one
 * RsClass per test class as an xunit class fixture and turns answers into key/value dictionaries.
 * TagRow parses the tag table, which gives the expected EPCs, memory and passwords. Tests of a
 * class share one reader, so each constructor first brings it to a known state. Tag writes, kills
 * and locks last for the rest of their class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using MineZa;
using Xunit;

namespace Tests
{
    // One RsClass opened (InitHttpApi) on a line to the module stand-in, used as the network reader uses it.
    public sealed class ReaderOnLine : IDisposable
    {
        public readonly ModuleLine Line = new ModuleLine();
        /// <summary>
        /// Serial mode off also makes the status pages fill in their values, as a test below
        /// checks.
        /// </summary>
        public readonly RsClass Rs = new RsClass { g_serial_enable = 0 };   // the reader drives the module itself
        /// <summary>
        /// Kept rather than thrown, so each test fails with the port named.
        /// </summary>
        public readonly bool Opened;
        public readonly List<TagRow> Tags;

        public ReaderOnLine() { Opened = Rs.InitHttpApi(Line.Port); Tags = TagRow.Load(Path.Combine(Line.Dir, "tags.txt")); }

        /// <summary>
        /// ProcessHttpApi writes its answer into result by ref; its return value is not used.
        /// </summary>
        public string Raw(string url) { string result = ""; Rs.ProcessHttpApi(url, ref result); return result; }

        // The answer's "key":"value" pairs.
        public Dictionary<string, string> Api(string url) => Regex.Matches(Raw(url), "\"([^\"]+)\":\"([^\"]*)\"").Cast<Match>()
            .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => g.Last().Groups[2].Value);

        /// <summary>
        /// The message lists every pair of the answer, so a refused request shows its code and
        /// message in the test output.
        /// </summary>
        public Dictionary<string, string> Ok(string url)
        {
            var d = Api(url);
            if (!d.TryGetValue("response", out string code) || code != "0")
                throw new Xunit.Sdk.XunitException(url + " answered " + string.Join(", ", d.Select(kv => kv.Key + "=" + kv.Value)));
            return d;
        }

        // The tag list of a getlist/start_1time answer: one dictionary per tag (Epc without dashes, Rssi, AntId, ...).
        public List<Dictionary<string, string>> List(string url)
        {
            // Keys look like "x001Epc": "x" and a three-digit index, then the field. Trace: with
            // count "2", x001Epc and x001Rssi become the first dictionary {Epc, Rssi} and x002...
            // the second. Only Epc values lose their dashes, and count "0" gives an empty list.
            var d = Ok(url);
            return Enumerable.Range(1, int.Parse(d["count"])).Select(i => d.Where(kv => kv.Key.StartsWith("x" + i.ToString("000")))
                .ToDictionary(kv => kv.Key.Substring(4), kv => kv.Key.EndsWith("Epc") ? kv.Value.Replace("-", "") : kv.Value)).ToList();
        }

        /// <summary>
        /// Checks both the code and the message naming the refused parameter; an answer without
        /// these keys throws.
        /// </summary>
        public void Refused(string url, string code, string name)
        {
            var d = Api(url);
            Assert.Equal(new[] { code, "invalid_parameter_ERROR_in_" + name }, new[] { d["response"], d["message"] });
        }

        /// <summary>
        /// Filter 1 on the EPC bank from bit 32, past the CRC and PC words that Gen2 puts first.
        /// The mask length is hex digits × 4, so 24 digits give 96 bits.
        /// </summary>
        public void Select(TagRow tag) => Ok("/reader/antenna/common/filter/1/010setconfig?filterstatus=1&f_memorybank=1&f_start_bit=32&f_mask=" + tag.Epc + "&f_masklen_bit=" + tag.Epc.Length * 4);
        /// <summary>
        /// Turns filter 1 off so that every tag answers again.
        /// </summary>
        public void SelectAll() => Ok("/reader/antenna/common/filter/1/010setconfig?filterstatus=0");
        public IEnumerable<string> Antenna1Epcs => Tags.Where(t => t.Antenna == 1).Select(t => t.Epc);

        /// <summary>
        /// The line is disposed even if the close request throws.
        /// </summary>
        public void Dispose() { try { if (Opened) Raw("/reader/module/099serial_close"); } finally { Line.Dispose(); } }
    }

    // A line of stubs/tags.txt: EPC TID USER ACCESS_PWD KILL_PWD ANTENNA RSSI.
    public sealed class TagRow
    {
        public string Epc, Tid, User;
        public uint AccessPwd, KillPwd;
        public int Antenna, RssiDbm;

        /// <summary>
        /// Blank lines and lines starting with "#" are skipped, and fields are split on spaces or
        /// tabs. The passwords are hex, so "0000FFFF" gives 65535. A line with fewer than seven
        /// fields throws.
        /// </summary>
        public static List<TagRow> Load(string path) => File.ReadAllLines(path)
            .Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))
            .Select(l => l.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            .Select(f => new TagRow
            {
                Epc = f[0], Tid = f[1], User = f[2], AccessPwd = Convert.ToUInt32(f[3], 16), KillPwd = Convert.ToUInt32(f[4], 16),
                Antenna = int.Parse(f[5]), RssiDbm = int.Parse(f[6]),
            }).ToList();
    }

    // The HTTP API jobs that leave the tags as they are: one line and one RsClass for the class; each test starts from 004reset.
    public class RsClassLineTests : IClassFixture<ReaderOnLine>
    {
        readonly ReaderOnLine r;

        /// <summary>
        /// Runs before every test, while the reader is shared by the whole class.
        /// </summary>
        public RsClassLineTests(ReaderOnLine reader)
        {
            r = reader;
            Assert.True(r.Opened, "InitHttpApi failed on " + r.Line.Port);
            // Resets settings left by an earlier test; Ok fails the test if the reset is refused.
            r.Ok("/reader/module/004reset");
        }

        [Fact]
        public void StatusAnswersTheModelAndResetRestoresTheDefaults()
        {
            var s = r.Ok("/reader/module/003status");
            Assert.Equal(new[] { "RWHL2006_r_v7", "licensed", "6", "100", "300" },
                new[] { s["model_name"], s["model_type"], s["max_port_num"], s["min_powerlevel"], s["max_powerlevel"] });

            // Every setting here differs from its default, so the reset has something to restore.
            r.Ok("/reader/antenna/common/006setconfig?population=5");
            r.Ok("/reader/antenna/1/008setconfig?powerlevel=150");
            r.Ok("/reader/inventory/013start");
            Assert.Equal("module_reset_success", r.Ok("/reader/module/004reset")["message"]);
            Assert.Equal("stopped", r.Ok("/reader/inventory/015status")["message"]);   // reset stops a running inventory
            Assert.Equal("32", r.Ok("/reader/antenna/common/005getconfig")["population"]);
            Assert.Equal("300", r.Ok("/reader/antenna/1/007getconfig")["powerlevel"]);
            Assert.Matches(@"ant1:est_status:\d,est_power:300,", r.Raw("/reader/module/087getmoduleinfo"));   // the module holds it too
        }

        [Fact]
        public void AntennaSettingsReadBackReachTheModuleAndOutOfRangeIsRefused()
        {
            // second is the second line of the table, other the first tag on antenna 2.
            TagRow second = r.Tags[1], other = r.Tags.First(t => t.Antenna == 2);
            r.Ok("/reader/antenna/common/006setconfig?session=1&population=4&channelindex=3&modeindex=1&auto_dwelltime=0");
            var c = r.Ok("/reader/antenna/common/005getconfig");
            // Read back in the order they were sent.
            Assert.Equal(new[] { "1", "4", "3", "1", "0" }, new[] { c["session"], c["population"], c["channelindex"], c["modeindex"], c["auto_dwelltime"] });
            r.Ok("/reader/antenna/2/008setconfig?antennastatus=1&powerlevel=250&dwelltime=100&sensibility=-70");
            var a = r.Ok("/reader/antenna/2/007getconfig");
            Assert.Equal(new[] { "1", "250", "100", "-70" }, new[] { a["antennastatus"], a["powerlevel"], a["dwelltime"], a["sensibility"] });
            r.Ok("/reader/antenna/common/filter/2/010setconfig?filterstatus=1&f_memorybank=1&f_start_bit=32&f_mask=" + second.Epc + "&f_masklen_bit=96");
            var f = r.Ok("/reader/antenna/common/filter/2/009getconfig");
            Assert.Equal(new[] { "1", "1", "32", second.Epc, "96" }, new[] { f["filterstatus"], f["f_memorybank"], f["f_start_bit"], f["f_mask"], f["f_masklen_bit"] });

            string info = r.Raw("/reader/module/087getmoduleinfo");   // read back from the module's registers
            Assert.Contains("[OK] api_session:1 est_session:1", info);
            Assert.Contains("[OK] api_chan:3 est_chan:3", info);
            Assert.Contains("api_mode:1 est_mode:1", info);
            Assert.Matches(@"ant2:est_status:\d,est_power:250,est_dwell:100", info);
            // 12 bytes is the 96-bit mask.
            Assert.Contains("[OK] filter2:est_data: bytes=12 " + second.Epc, info);
            Assert.Equal(new[] { second.Epc }, r.List("/reader/inventory/017start_1time").Select(e => e["Epc"]));   // the filter selects
            r.Ok("/reader/antenna/common/filter/2/010setconfig?filterstatus=0");
            var seen = r.List("/reader/inventory/017start_1time");   // antenna 2 is on: its tag too
            // Compared sorted, so the order in which the two antennas answer does not matter.
            Assert.Equal(r.Antenna1Epcs.Concat(new[] { other.Epc }).OrderBy(x => x), seen.Select(e => e["Epc"]).OrderBy(x => x));
            Assert.Equal("2", seen.Single(e => e["Epc"] == other.Epc)["AntId"]);

            // Each refusal code starts with the three-digit job number, 006 here.
            r.Refused("/reader/antenna/common/006setconfig?session=4", "0061", "session");
            r.Refused("/reader/antenna/2/008setconfig?powerlevel=99", "0081", "powerlevel");   // within 40..300, under the model's minimum
            r.Refused("/reader/antenna/common/filter/2/010setconfig?f_mask=ABC", "0101", "f_mask");
            r.Refused("/reader/antenna/common/filter/2/010setconfig?f_masklen_bit=97", "0101", "f_masklen_bit");   // longer than the mask
            Assert.Equal("1", r.Ok("/reader/antenna/common/005getconfig")["session"]);   // a refused value changes nothing
            Assert.Equal("250", r.Ok("/reader/antenna/2/007getconfig")["powerlevel"]);
            Assert.Equal("96", r.Ok("/reader/antenna/common/filter/2/009getconfig")["f_masklen_bit"]);
        }

        [Fact]
        public void InventoryListsTheTagFileTagsWithTheFieldsAsked()
        {
            // A fixed channel makes ChanId checkable below.
            r.Ok("/reader/antenna/common/006setconfig?channelindex=3");
            r.Ok("/reader/inventory/012setconfig?get_rssi_flg=1&get_antid_flg=1&get_chanid_flg=1&get_phase_flg=0");
            var g = r.Ok("/reader/inventory/011getconfig");
            Assert.Equal(new[] { "1", "1", "1", "0" }, new[] { g["get_rssi_flg"], g["get_antid_flg"], g["get_chanid_flg"], g["get_phase_flg"] });

            var list = r.List("/reader/inventory/017start_1time");
            var want = r.Tags.Where(t => t.Antenna == 1).ToList();
            // Same order as the tag file.
            Assert.Equal(want.Select(t => t.Epc), list.Select(e => e["Epc"]));
            Assert.Equal(want.Select(t => (t.RssiDbm * 10).ToString()), list.Select(e => e["Rssi"]));   // 0.1 dBm
            Assert.All(list, e => Assert.Equal(new[] { "1", "3" }, new[] { e["AntId"], e["ChanId"] }));
            // get_phase_flg=0 leaves the Phase field out entirely.
            Assert.All(list, e => Assert.False(e.ContainsKey("Phase")));
            // Setting only one flag leaves the other flags as they were.
            r.Ok("/reader/inventory/012setconfig?get_rssi_flg=0");
            Assert.All(r.List("/reader/inventory/017start_1time"), e => Assert.False(e.ContainsKey("Rssi")));

            r.Ok("/reader/inventory/013start");
            Assert.Equal("started_inventory", r.Ok("/reader/inventory/015status")["message"]);
            // count_total grows while the inventory runs; WaitFor polls the status until it
            // reaches 6.
            Assert.True(ProgramUnderTest.WaitFor(() => int.Parse(r.Ok("/reader/inventory/015status")["count_total"]) >= 6), "no second round");
            Assert.Equal("inventory_stop_success", r.Ok("/reader/inventory/016stop")["message"]);
            Assert.Equal("stopped", r.Ok("/reader/inventory/015status")["message"]);
            var rounds = r.List("/reader/inventory/014getlist");
            Assert.True(rounds.Count >= 6);
            // getlist keeps an entry per read, so the repeated reads collapse to the antenna-1
            // EPCs.
            Assert.Equal(want.Select(t => t.Epc).OrderBy(x => x), rounds.Select(e => e["Epc"]).Distinct().OrderBy(x => x));

            r.Ok("/reader/inventory/013start");
            Assert.True(ProgramUnderTest.WaitFor(() => r.Ok("/reader/inventory/015status")["count"] != "0"));
            r.Ok("/reader/inventory/016stop");
            // clearlist empties the list, but count_total still counts the reads made before.
            Assert.Equal("inventory_clearlist_success", r.Ok("/reader/inventory/018clearlist")["message"]);
            Assert.Equal("0", r.Ok("/reader/inventory/014getlist")["count"]);
            Assert.NotEqual("0", r.Ok("/reader/inventory/015status")["count_total"]);
        }

        [Fact]
        public void InventoryStopsByItsStopTimerAndStopCounter()
        {
            // Any message other than started_inventory means the inventory ended.
            Func<bool> stopped = () => r.Ok("/reader/inventory/015status")["message"] != "started_inventory";
            // A stop timer of 1, which 015status then reports as readtime_sec "1".
            r.Ok("/reader/inventory/012setconfig?stop_timer=1");
            r.Ok("/reader/inventory/013start");
            Assert.True(ProgramUnderTest.WaitFor(stopped), "stop_timer=1 did not stop the inventory");
            var s = r.Ok("/reader/inventory/015status");
            Assert.Equal(new[] { "stopped_by_stop_timer", "1" }, new[] { s["message"], s["readtime_sec"] });

            // stop_timer=0 turns the timer off, so only the counter can stop this run.
            r.Ok("/reader/inventory/012setconfig?stop_timer=0&stop_counter=2");
            r.Ok("/reader/inventory/013start");
            Assert.True(ProgramUnderTest.WaitFor(stopped), "stop_counter=2 did not stop the inventory");
            s = r.Ok("/reader/inventory/015status");
            Assert.Equal(new[] { "stopped_by_stop_counter", "2" }, new[] { s["message"], s["count_total"] });
            Assert.Equal(2, r.List("/reader/inventory/014getlist").Count);
        }

        [Fact]
        public void ReadAnswersTheTagsMemoryAndAWrongPasswordFails()
        {
            var want = r.Tags.Where(t => t.Antenna == 1).ToList();
            // User bank (3), 8 words from word 0, with no access password.
            r.Ok("/reader/access/read/022setconfig?r_memorybank=3&r_start_word=0&r_readlen_word=8&r_access_password=0");
            var list = r.List("/reader/access/read/027start_1time");
            Assert.Equal(want.Select(t => t.Epc), list.Select(e => e["Epc"]));
            // AccessData is the result text followed by the memory as hex.
            Assert.Equal(want.Select(t => "READ_SUCCESS_" + t.User), list.Select(e => e["AccessData"]));

            r.Ok("/reader/access/read/022setconfig?r_memorybank=2&r_readlen_word=6");   // TID, continuously
            r.Ok("/reader/access/read/023start");
            Assert.True(ProgramUnderTest.WaitFor(() => int.Parse(r.Ok("/reader/access/read/025status")["count"]) >= 3));
            r.Ok("/reader/access/read/026stop");
            list = r.List("/reader/access/read/024getlist");
            // Each entry is matched to its tag by EPC, since a continuous read repeats tags in no
            // fixed order.
            Assert.All(list, e => Assert.Equal("READ_SUCCESS_" + want.Single(t => t.Epc == e["Epc"]).Tid, e["AccessData"]));

            TagRow locked = want.First(t => t.AccessPwd != 0);
            // XOR 1 flips the lowest bit, so 0x12345678 becomes 0x12345679: wrong by one bit. The
            // password goes out as a decimal number.
            r.Ok("/reader/access/read/022setconfig?r_access_password=" + (locked.AccessPwd ^ 1));
            list = r.List("/reader/access/read/027start_1time");
            Assert.Equal("READ_ERROR_0004_Invalid_password", list.Single(e => e["Epc"] == locked.Epc)["AccessData"]);
            var s = r.Ok("/reader/access/read/025status");
            // Failed reads show up in the status's error count and last error code.
            Assert.NotEqual("0", s["error_count"]);
            Assert.Equal("0004_Invalid_password", s["last_error_code"]);
            // With the right password the same tag reads again.
            r.Ok("/reader/access/read/022setconfig?r_access_password=" + locked.AccessPwd);
            Assert.Equal("READ_SUCCESS_" + locked.Tid, r.List("/reader/access/read/027start_1time").Single(e => e["Epc"] == locked.Epc)["AccessData"]);
        }

        [Fact]
        public void GpiFollowsTheInputsAndSetGpoDrivesTheOutputs()
        {
            string gpi = Path.Combine(r.Line.Dir, "gpi.txt"), gpo = Path.Combine(r.Line.Dir, "gpo.txt");
            foreach (string level in new[] { "1", "0" })
            {
                File.WriteAllText(gpi, level + " 0\n");   // GPI1 GPI2
                // The new level reaches the answer some time after the file is written, so the
                // test waits for it.
                Assert.True(ProgramUnderTest.WaitFor(() => r.Ok("/reader/module/061getgpi")["gpi1"] == level), "gpi1 never became " + level);
                Assert.Equal("setgpo_success", r.Ok("/reader/module/062setgpo?gpo1=" + level)["message"]);
                Assert.Equal(level, File.ReadAllText(gpo).Split(' ')[0]);   // GPO1 GPO2 GPO3 GPO4
            }
            // 2 is not a level; the output keeps the 0 written by the last round of the loop.
            r.Refused("/reader/module/062setgpo?gpo1=2", "0622", "gpo1");
            Assert.Equal("0", File.ReadAllText(gpo).Split(' ')[0]);
        }

        [Fact]
        public void GpiComesFromTheServerFileWhileItExists()     // a reader whose inputs the firmware writes to /tmp/server/gpi
        {
            // A folder that existed before is kept, and only one the test made is removed.
            bool ownDir = !Directory.Exists("/tmp/server");
            Directory.CreateDirectory("/tmp/server");
            try
            {
                foreach (string level in new[] { "1", "0" })
                {
                    // "1" becomes "1000000000000": GPI1 set and the other characters 0.
                    File.WriteAllText("/tmp/server/gpi", level.PadRight(13, '0'));   // GPI1-6 first, 13 characters
                    Assert.True(ProgramUnderTest.WaitFor(() => r.Ok("/reader/module/061getgpi")["gpi1"] == level), "gpi1 never became " + level);
                }
            }
            finally
            {
                // Removing the file hands the inputs back to the module.
                File.Delete("/tmp/server/gpi");
                if (ownDir) Directory.Delete("/tmp/server", true);
            }
            File.WriteAllText(Path.Combine(r.Line.Dir, "gpi.txt"), "1 0\n");   // the module's inputs again
            Assert.True(ProgramUnderTest.WaitFor(() => r.Ok("/reader/module/061getgpi")["gpi1"] == "1"));
        }

        [Fact]
        public void RawCommandsAndOemDataReachTheModuleRegisters()
        {
            r.Ok("/reader/module/066setanycommand?command=01-00-01-0F-78-56-34-12");   // register 0x0F01, unused by the library
            // The get answers the four data bytes that the set wrote.
            Assert.Equal("78-56-34-12", r.Ok("/reader/module/065getanycommand?command=00-00-01-0F")["getvalue"]);
            // A command one byte short of the get above is refused.
            Assert.Equal("getanycommand_ERROR_in_command", r.Api("/reader/module/065getanycommand?command=00-00-01")["message"]);

            Assert.Equal("0", r.Ok("/reader/module/084getoemdata?address=164")["data"]);   // bps: 0 = 115200
            // The secret must match exactly: the lower-case one below is refused and leaves the
            // value as it was.
            Assert.Equal("module_setoemdata_success", r.Ok("/reader/module/085setoemdata?address=164&data=3&secret=WARNING")["message"]);
            Assert.Equal("3", r.Ok("/reader/module/084getoemdata?address=164")["data"]);
            Assert.Equal("invalid_parameter_ERROR_in_secret", r.Api("/reader/module/085setoemdata?address=164&data=5&secret=warning")["message"]);
            Assert.Equal("3", r.Ok("/reader/module/084getoemdata?address=164")["data"]);
            // Puts the value back to 0.
            r.Ok("/reader/module/085setoemdata?address=164&data=0&secret=WARNING");

            // The module info answer has one CRLF-ended line per item.
            string[] info = r.Raw("/reader/module/087getmoduleinfo").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Matches("^chan_selector:\\d+ ant_selector:\\d+ filter_selector:2$", info[0]);   // 004reset sets filters 1..3 last
            Assert.Equal(info[0], info.Last());   // it puts back the selectors it moved
        }

        [Fact]
        public void StatusPagesFillTheirMarkersFromTheSettingsOnlyWhenTheReaderDrivesTheModule()
        {
            // Markers with "$": four for page 4 and six for page 5, separated by "|" so each part
            // can be checked.
            const string page4 = "$005getconfig|$007getconfig_1|$007getconfig_6|$009getconfig_3", page5 = "$011getconfig|$015status|$021getconfig|$031getconfig|$041getconfig|$051getconfig";
            // Antenna 6 at 180, so its marker, the third part, must show 180 rather than the
            // default.
            r.Ok("/reader/antenna/6/008setconfig?powerlevel=180");
            r.Ok("/reader/module/003status");
            string p4 = page4, p5 = page5;
            r.Rs.Process_index4_html(ref p4);
            r.Rs.Process_index5_html(ref p5);
            // Every marker was replaced.
            Assert.DoesNotContain("$", p4 + p5);
            string[] parts = p4.Split('|');
            // Defaults after the constructor's reset.
            Assert.Matches(@"^<pre>session:\s+0\r\npopulation:\s+32\r\n", parts[0]);
            Assert.Matches(@"\r\npowerlevel:\s+180\r\n", parts[2]);
            Assert.Matches(@"<pre>filterstatus:\s+0\r\n", parts[3]);
            Assert.Matches(@"<pre>get_id_flg:\s+0\r\n[^|]*</pre>\|<pre>message:\s+stopped\r\n", p5);
            // One <pre> block per page-5 marker.
            Assert.Equal(6, Regex.Matches(p5, "<pre>").Count);

            r.Rs.g_serial_enable = 1;   // the module is driven over the serial port from outside: nothing to show
            try
            {
                string serial = page4;
                r.Rs.Process_index4_html(ref serial);
                // The same fixed text is put in for each of the four markers.
                Assert.Equal(string.Join("|", Enumerable.Repeat("不明（シリアルポートでRFモジュールを直接制御）", 4)), serial);
            }
            finally { r.Rs.g_serial_enable = 0; }

            // the fill must not re-check the previous API request's parameters: after a refused request (9994)
            // the page stays the same
            r.Api("/reader/module/003status?bogus=1");
            string after = page4;
            r.Rs.Process_index4_html(ref after);
            Assert.Equal(p4, after);
        }

        [Fact]
        public void UnknownUrlsParametersAndValuesAreRefused()
        {
            // An unknown job, antenna 7 when max_port_num is 6, and filter 4: each is answered
            // 9991 with the URL echoed.
            foreach (string url in new[] { "/reader/module/098nothing", "/reader/antenna/7/007getconfig", "/reader/antenna/common/filter/4/009getconfig" })
            {
                var u = r.Api(url);
                Assert.Equal(new[] { "9991", "invalid_request", url }, new[] { u["response"], u["message"], u["url"] });
            }
            // A misspelled parameter is answered 9994 and named; stop_timer=5 in the same request
            // is not applied.
            var d = r.Api("/reader/inventory/012setconfig?stop_timer=5&stop_timr=1");
            Assert.Equal(new[] { "9994", "unknown_parameter", "stop_timr" }, new[] { d["response"], d["message"], d["parameter"] });
            Assert.Equal("0", r.Ok("/reader/inventory/011getconfig")["stop_timer"]);   // nothing of a refused request is taken
            Assert.Equal("9994", r.Api("/reader/module/003status?verbose=1")["response"]);

            // The refusal leaves the inventory stopped.
            r.Refused("/reader/inventory/013start?continue=2", "0131", "continue");
            Assert.Equal("stopped", r.Ok("/reader/inventory/015status")["message"]);
        }
    }

    // Write, kill and lock change the stand-in's tags: a line of their own. Each test addresses one tag by filter 1.
    public class RsClassTagChangeTests : IClassFixture<ReaderOnLine>
    {
        readonly ReaderOnLine r;

        public RsClassTagChangeTests(ReaderOnLine reader)
        {
            r = reader;
            Assert.True(r.Opened, "InitHttpApi failed on " + r.Line.Port);
            // Each test reads 8 user words with no password, as ReadUser needs. No reset runs
            // here, so tag changes and filter 1 carry over to later tests.
            r.Ok("/reader/access/read/022setconfig?r_memorybank=3&r_start_word=0&r_readlen_word=8&r_access_password=0");
        }

        string ReadUser(TagRow tag) => r.List("/reader/access/read/027start_1time").Single(e => e["Epc"] == tag.Epc)["AccessData"];

        [Fact]
        public void WriteChangesTheAddressedTagOnly()
        {
            TagRow target = r.Tags[1], bystander = r.Tags[0];
            r.Select(target);
            // 4 words are 16 hex digits.
            r.Ok("/reader/access/write/032setconfig?w_memorybank=3&w_start_word=0&w_writedata=AAAABBBBCCCCDDDD&w_writelen_word=4&w_access_password=0");
            Assert.Equal("AAAABBBBCCCCDDDD", r.Ok("/reader/access/write/031getconfig")["w_writedata"]);
            var list = r.List("/reader/access/write/037start_1time");
            Assert.Equal(target.Epc, list.Single()["Epc"]);
            Assert.Equal("WRITE_SUCCESS", list.Single()["AccessData"]);
            // Only the first 16 hex digits of the user memory change; the rest stays as in the tag
            // file.
            Assert.Equal("READ_SUCCESS_AAAABBBBCCCCDDDD" + target.User.Substring(16), ReadUser(target));
            // The filter still selects the target, so it is turned off to reach the bystander.
            r.SelectAll();
            Assert.Equal("READ_SUCCESS_" + bystander.User, ReadUser(bystander));
        }

        [Fact]
        public void KilledTagNoLongerAnswers()
        {
            TagRow target = r.Tags.First(t => t.Antenna == 1 && t.KillPwd != 0);
            r.Select(target);
            // The passwords go out as decimal numbers.
            r.Ok("/reader/access/kill/042setconfig?k_access_password=" + target.AccessPwd + "&k_kill_password=" + target.KillPwd);
            Assert.Equal("KILL_SUCCESS", r.List("/reader/access/kill/047start_1time").Single(e => e["Epc"] == target.Epc)["AccessData"]);
            r.SelectAll();
            // The killed tag is gone, and the others keep the tag-file order.
            Assert.Equal(r.Antenna1Epcs.Where(e => e != target.Epc), r.List("/reader/inventory/017start_1time").Select(e => e["Epc"]));
        }

        [Fact]
        public void PermalockedMemoryRefusesWrites()
        {
            TagRow target = r.Tags[0];
            r.Select(target);
            // Only user memory is permalocked; every other bank is unchanged.
            r.Ok("/reader/access/lock/052setconfig?l_access_password=0&l_memory_kill=no_change&l_memory_access=no_change&l_memory_epc=no_change&l_memory_tid=no_change&l_memory_user=perma_lock");
            Assert.Equal("perma_lock", r.Ok("/reader/access/lock/051getconfig")["l_memory_user"]);
            Assert.Equal("LOCK_SUCCESS", r.List("/reader/access/lock/057start_1time").Single()["AccessData"]);
            r.Ok("/reader/access/write/032setconfig?w_memorybank=3&w_start_word=0&w_writedata=1234&w_writelen_word=1&w_access_password=0");
            // The one-word write to the locked bank fails.
            Assert.StartsWith("WRITE_ERROR_0104_", r.List("/reader/access/write/037start_1time").Single()["AccessData"]);   // memory locked
            // User memory still matches the tag file.
            Assert.Equal("READ_SUCCESS_" + target.User, ReadUser(target));
        }
    }

    // 099serial_close ends the line's use: a line of its own.
    public class RsClassSerialCloseTests : IClassFixture<ReaderOnLine>
    {
        readonly ReaderOnLine r;

        /// <summary>
        /// Neither a reset nor any setting runs here, since the test closes the line.
        /// </summary>
        public RsClassSerialCloseTests(ReaderOnLine reader) => r = reader;

        [Fact]
        public void SerialCloseThenInitAgainWorks()
        {
            Assert.True(r.Opened, "InitHttpApi failed on " + r.Line.Port);
            Assert.Equal("serial_close_success", r.Ok("/reader/module/099serial_close")["message"]);
            // After the close, every request answers 9992.
            Assert.Equal("9992", r.Api("/reader/module/003status")["response"]);
            File.WriteAllText(Path.Combine(r.Line.Dir, "RsClass.ini"), "model_name=RWLL2006_r_v7\r\nbps=115200\r\n");   // saved on Windows
            // InitHttpApi reads RsClass.ini from this folder, so 003status then reports the model
            // name written there.
            r.Rs.g_BaseDir = r.Line.Dir + "/";
            Assert.True(r.Rs.InitHttpApi(r.Line.Port));
            Assert.Equal("RWLL2006_r_v7", r.Ok("/reader/module/003status")["model_name"]);
            Assert.Equal(r.Antenna1Epcs, r.List("/reader/inventory/017start_1time").Select(e => e["Epc"]));   // port and inventory thread work again
        }
    }
}
