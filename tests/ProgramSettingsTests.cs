/*
 * Exercises the program in HTTP mode against a local HttpReaderProcess. Values typed into the
 * panels must reach the ini file and, once reading starts, the reader itself. Ini reads a key
 * back, and Ask runs reader URLs through the program's own command box 9. LostFocus types into a
 * box and fires its handler, while Gpi and Gpo drive and read the reader's GPIO through files in
 * its line folder. The rejected-settings test creates no reader, so its trigger request gets no
 * answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    // HTTP mode: the settings and Others panels, the command panel, GPIO, triggers and the sensor-tag display,
    // run through Form1's handlers against HttpReader.
    public class ProgramSettingsTests
    {
        /// <summary>
        /// Reads the ini as Shift-JIS and takes the text after key= on that key's own line,
        /// dropping a trailing \r. A missing key gives "", the same as an empty value, because an
        /// unmatched group's Value is empty.
        /// </summary>
        static string Ini(ProgramUnderTest program, string key)
        {
            string ini = File.ReadAllText(program.IniPath, Encoding.GetEncoding("shift_jis"));
            return Regex.Match(ini, "^" + key + "=(.*?)\r?$", RegexOptions.Multiline).Groups[1].Value;
        }

        // the reader's answers, asked by the program itself (command panel, box 9)
        static string Ask(ProgramUnderTest program, string urls)
        {
            // Runs the semicolon-separated URLs from command box 9 through CmdExec and returns the
            // result box, which holds every reply in turn.
            program.Call("CmdExec", "cmd09", urls);
            return (string)program.Get("CmdPanel_ResultBox.Text");
        }

        static void LostFocus(ProgramUnderTest program, string box, string text, string handler)
        {
            program.Set(box + ".Text", text);
            program.Call(handler, program.Get(box), EventArgs.Empty);
        }

        static string Gpo(HttpReaderProcess reader)
        {
            // Only the first space-separated field, GPO1, is compared. An IOException, such as a
            // missing file, gives "", so WaitFor just polls again.
            try { return File.ReadAllText(Path.Combine(reader.Line.Dir, "gpo.txt")).Split(' ')[0]; }
            catch (IOException) { return ""; }
        }

        /// <summary>
        /// Writes the input levels as one line, GPI1 first, into the same folder that gpo.txt is
        /// read from.
        /// </summary>
        static void Gpi(HttpReaderProcess reader, string inputs) { File.WriteAllText(Path.Combine(reader.Line.Dir, "gpi.txt"), inputs + "\n"); }
        static bool Reading(ProgramUnderTest program) { return (int)program.Get("g_readstatus") == 1; }

        [Fact]
        public void SettingsAreSavedAndReachTheReaderWhenReadingStarts()
        {
            using (var reader = new HttpReaderProcess())
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1"))
            {
                // The ini stores the level in tenths of a dBm, so 19.0 dBm is saved as 190 and
                // later answered by the reader as powerlevel 190.
                program.Call("SetPanel_lvlDnButton_Click", null, EventArgs.Empty);                 // 20.0 -> 19.0 dBm
                program.Set("SetPanel_chkAnt2.Checked", true);
                program.Set("SetPanel_cmbChannel.SelectedIndex", 3);
                program.Set("SetPanel_cmbSuppress.SelectedIndex", 1);
                program.Set("SetPanel_cmbReadMode.SelectedIndex", 0);
                program.Set("SetPanel_cmbReadSec.SelectedIndex", 3);                                 // 10 s
                program.Set("SetPanel_cmbCycle.SelectedIndex", 3);                                   // 10 reads
                program.Set("SetPanel_chkPsave.Checked", true);
                // The hyphenated filter is saved without hyphens, as 300833B2, and the button also
                // sets epc_filter_flg to 1.
                program.Set("SetPanel_textFilter.Text", "3008-33B2");
                program.Call("SetPanel_btnFilter_Click", null, EventArgs.Empty);
                LostFocus(program, "OthersPanel_TextPopu", "100", "OthersPanel_TextPopu_LostFocus");
                LostFocus(program, "OthersPanel_TextDwel", "150", "OthersPanel_TextDwel_LostFocus");
                LostFocus(program, "OthersPanel_TextSens", "-70", "OthersPanel_TextSens_LostFocus");
                // Typed as 1234ABCD but saved as 1234-ABCD. The same handler also fills
                // EpcPanel_TextPass, as checked below.
                LostFocus(program, "SetPanel_TextPass", "1234ABCD", "EpcPanel_TextPass_LostFocus");
                program.Set("OthersPanel_chk_listview_per_ant.Checked", true);
                program.Set("SetPanel_cmbUsr.SelectedIndex", 3);
                program.Set("SetPanel_cmbTid.SelectedIndex", 2);
                program.Set("SetPanel_cmbRsv.SelectedIndex", 2);
                program.Set("SetPanel_cmbEpc.SelectedIndex", 1);

                string[] saved = { "level_tenth_dbm=190", "ant2_use=1", "channel_index=3", "session=1", "modeindex=0", "max_read_sec=10",
                    "max_read_counter=10", "psave_timer=10", "epc_filter_flg=1", "epc_filter_string=300833B2", "tag_population=100",
                    "dwelltime=150", "filter_rssi=-70", "access_password=1234-ABCD", "listview_per_ant=1", "usr_bytes=16",
                    "tid_bytes=12", "rsv_bytes=8", "epc_bytes=4" };
                // Compares key=value pairs rather than bare values, so a failure names the key
                // whose saved value differs.
                Assert.Equal(saved, saved.Select(kv => kv.Split('=')[0] + "=" + Ini(program, kv.Split('=')[0])));
                Assert.Equal("3008-33B2", program.Get("SetPanel_textFilter.Text"));
                Assert.Equal("1234ABCD", program.Get("EpcPanel_TextPass.Text"));                      // every password box follows

                program.Call("startButton_Click", null, EventArgs.Empty);
                // 18 = 3 tags x 6 antennas, because listview_per_ant lists each tag once per
                // antenna. The wait also needs reading to have stopped without the stop button.
                Assert.True(ProgramUnderTest.WaitFor(() => !Reading(program) && program.Rows("listView1").Length == 18));
                // the filter leaves the 3 tags of antenna 1, each listed once per antenna of the 6-port reader
                Assert.Equal("111111222222333333", string.Concat(program.Rows("listView1").Select(r => r[1].Last())));
                // Column 6 is the antenna: the first tag's six rows run through antennas 1 to 6.
                Assert.Equal("123456", string.Concat(program.Rows("listView1").Take(6).Select(r => r[6])));

                // Each getconfig reply must carry the values set above. This proves the settings
                // were sent to the reader when reading started, not only saved.
                string answers = Ask(program, "/reader/antenna/1/007getconfig;/reader/antenna/2/007getconfig;/reader/antenna/common/005getconfig;" +
                    "/reader/inventory/011getconfig;/reader/antenna/common/filter/1/009getconfig");
                foreach (string answer in new[] { "\"antennastatus\":\"1\",\r\n\"powerlevel\":\"190\",\r\n\"sensibility\":\"-70\",\r\n\"dwelltime\":\"150\"",
                    "\"session\":\"1\",\r\n\"population\":\"100\",\r\n\"channelindex\":\"3\",\r\n\"modeindex\":\"0\"",
                    "\"stop_timer\":\"10\",\r\n\"stop_counter\":\"10\"", "\"psave_timer\":\"10\"", "\"filterstatus\":\"1\"", "\"f_mask\":\"300833B2\"" })
                    Assert.Contains(answer, answers);
                Assert.Equal(2, Regex.Matches(answers, "\"antennastatus\":\"1\"").Count);              // antennas 1 and 2 on

                // A double-click swaps the address box for a list, starting with the current
                // address.
                program.Call("SetPanel_TextIpAddress_DoubleClick", null, EventArgs.Empty);          // the box's list: itself, then the serial ports
                Assert.True((bool)program.Get("SetPanel_cmbIp.Visible"));
                Assert.Equal("127.0.0.1", program.Get("SetPanel_cmbIp.Text"));
                LostFocus(program, "SetPanel_TextIpAddress", "COM3", "SetPanel_TextIpAddress_LostFocus");
                Assert.Equal("COM3", Ini(program, "ip_address"));
                // Typing a COM name into the address box saves it and switches the program to
                // serial mode.
                Assert.True((bool)program.Get("g_UseSerial_flg"));
            }
        }

        [Fact]
        public void RejectedSettingsShowTheirMessageAndKeepTheOldValue()
        {
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1"))
            {
                // Each row holds the box, the text typed, the LostFocus handler, the expected
                // message, the ini key, and the value that key must keep, which is the one the
                // program started with.
                var cases = new[] {
                    new[] { "OthersPanel_TextPopu", "ABC", "OthersPanel_TextPopu_LostFocus", "タグポピュレーションの入力に誤りがあります。ABC", "tag_population", "32" },
                    new[] { "OthersPanel_TextPopu", "65536", "OthersPanel_TextPopu_LostFocus", "タグポピュレーションの入力に誤りがあります。65536", "tag_population", "32" },
                    new[] { "OthersPanel_TextDwel", "5", "OthersPanel_TextDwel_LostFocus", "アンテナ送信時間の入力に誤りがあります。5", "dwelltime", "200" },
                    new[] { "OthersPanel_TextDwel", "301", "OthersPanel_TextDwel_LostFocus", "アンテナ送信時間の入力に誤りがあります。301", "dwelltime", "200" },
                    new[] { "OthersPanel_TextSens", "1", "OthersPanel_TextSens_LostFocus", "受信感度の入力に誤りがあります。1", "filter_rssi", "-99" },
                    new[] { "SetPanel_TextPass", "1234ABCG", "EpcPanel_TextPass_LostFocus", "照合用アクセスパスワードの入力に誤りがあります。アクセスパスワードが分からない場合は 00000000 を入力してください。1234ABCG", "access_password", "0000-0000" },
                    new[] { "SetPanel_textFilter", "3008-33B", "SetPanel_textFilter_LostFocus", "EPCフィルタの入力に誤りがあります。", "epc_filter_string", "" },
                    new[] { "SetPanel_textFilter", "3008-XY", "SetPanel_textFilter_LostFocus", "EPCフィルタの入力に誤りがあります。", "epc_filter_string", "" },
                };
                foreach (string[] c in cases)
                {
                    string before = (string)program.Get(c[0] + ".Text");
                    LostFocus(program, c[0], c[1], c[2]);
                    // The message may appear after the handler returns, so the test waits for the
                    // exact text. c[3] is passed so a failure names its case.
                    Assert.True(ProgramUnderTest.WaitFor(() => program.Messages.Contains(c[3]), 3000), c[3]);
                    Assert.Equal(before, program.Get(c[0] + ".Text"));
                    Assert.Equal(c[5], Ini(program, c[4]));
                }
                // Neither filter was accepted, so filtering stays off and the label shows (現在無効).
                Assert.Equal("0", Ini(program, "epc_filter_flg"));
                Assert.Equal("(現在無効)", program.Get("SetPanel_lblFilter_sub.Text"));

                // No reader answers here, so the trigger cannot be set. The program shows its
                // failure message, returns to index 0, writes trigger=0 and keeps the context menu
                // enabled.
                program.Set("cmb_Trigger.SelectedIndex", 1);                                          // no reader answers: back to manual
                Assert.Contains("トリガ設定に失敗しました。接続を確認して再度設定をしてください。", program.Messages);
                Assert.Equal(new object[] { 0, "0", true }, new[] { program.Get("cmb_Trigger.SelectedIndex"), Ini(program, "trigger"), program.Get("contextMenu.Enabled") });
            }
        }

        [Fact]
        public void CommandPanelRunsEachCommandShowsSavesAndLogsTheReplies()
        {
            using (var reader = new HttpReaderProcess())
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1"))
            {
                // lblCommand_Click toggles the command panel: this call shows it and the one at
                // the end hides it.
                program.Call("lblCommand_Click", null, EventArgs.Empty);                             // double-click on the hidden label
                Assert.True((bool)program.Get("CmdPanel.Visible"));
                Assert.Equal("/reader/inventory/011getconfig", program.Get("CmdPanel_Box2.Text"));   // boxes from [command]
                program.Set("CmdPanel_Box4.Text", "/reader/module/003status;/reader/antenna/common/005getconfig");
                // The clicked button is passed as sender. Btn4 runs Box4's URLs, one request for
                // each semicolon-separated part.
                program.Call("CmdPanel_BtnX_Click", program.Get("CmdPanel_Btn4"), EventArgs.Empty);

                string result = (string)program.Get("CmdPanel_ResultBox.Text");
                // Each reply appears under its URL between lines of dashes, followed by the
                // reader's JSON with one field per line.
                Assert.Matches("^-+\r\n/reader/module/003status\r\n-+\r\n\\{\r\n\"response\":\"0\"[^}]*\"model_name\":\"RWHL2006_r_v7\"[^}]*\\}\r\n" +
                    "-+\r\n/reader/antenna/common/005getconfig\r\n-+\r\n\\{\r\n\"response\":\"0\",\r\n\"message\":\"antenna_common_getconfig_success\"", result);
                Assert.Equal("/reader/module/003status;/reader/antenna/common/005getconfig", Ini(program, "cmd04"));
                // command.log is Shift-JIS with CRLF line ends, so the URL is looked for followed
                // by \r\n.
                string log = File.ReadAllText(Path.Combine(program.Dir, "command.log"), Encoding.GetEncoding("shift_jis"));
                Assert.Contains("/reader/module/003status\r\n", log);
                Assert.Contains("antenna_common_getconfig_success", log);

                program.Call("lblCommand_Click", null, EventArgs.Empty);
                Assert.False((bool)program.Get("CmdPanel.Visible"));
            }
        }

        [Fact]
        public void GpioShowsTheInputsMirrorsThemAndDrivesTheOutputs()
        {
            using (var reader = new HttpReaderProcess())
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1"))
            {
                // Index 1 polls the inputs into lbl_GPIO2, showing ■ for GPI1 high and □ for low.
                // The index is saved as gpio_polling.
                program.Set("cmb_GPIO.SelectedIndex", 1);                                             // GPI読取
                Gpi(reader, "1 0");
                Assert.True(ProgramUnderTest.WaitFor(() => (string)program.Get("lbl_GPIO2.Text") == "1:■  "));
                Gpi(reader, "0 0");
                Assert.True(ProgramUnderTest.WaitFor(() => (string)program.Get("lbl_GPIO2.Text") == "1:□  "));
                Assert.Equal("1", Ini(program, "gpio_polling"));

                // Index 2 copies GPI1 to GPO1, so the output follows the input both up and down.
                program.Set("cmb_GPIO.SelectedIndex", 2);                                             // GPI読取後GPO出力
                Gpi(reader, "1 0");
                Assert.True(ProgramUnderTest.WaitFor(() => (string)program.Get("lbl_GPIO2.Text") == "1:■  " && Gpo(reader) == "1"));
                Gpi(reader, "0 0");
                Assert.True(ProgramUnderTest.WaitFor(() => Gpo(reader) == "0"));

                program.Set("cmb_GPIO.SelectedIndex", 4);                                             // GPO1 off while tags are read
                program.Call("startButton_Click", null, EventArgs.Empty);                            // (its module reset sets GPO1 on)
                // Three rows shown while GPO1 reads 0 prove the output was off during reading,
                // even though the reset had set it on.
                Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Length == 3 && Gpo(reader) == "0"));
                program.Call("stopButton_Click", null, EventArgs.Empty);
                Assert.True(ProgramUnderTest.WaitFor(() => Gpo(reader) == "1"));

                program.Set("cmb_GPIO.SelectedIndex", 5);                                             // fixed patterns: GPO1 H, then L
                Assert.True(ProgramUnderTest.WaitFor(() => Gpo(reader) == "1"));
                program.Set("cmb_GPIO.SelectedIndex", 8);
                Assert.True(ProgramUnderTest.WaitFor(() => Gpo(reader) == "0"));
                Assert.Equal("8", Ini(program, "gpio_polling"));
            }
        }

        [Fact]
        public void TriggersStartAndStopReadingOnTheInputAndCanBeSetBackToManual()
        {
            using (var reader = new HttpReaderProcess())
            {
                // GPI1 is high before the program starts, so the trigger chosen below, which stops
                // on high, begins idle.
                Gpi(reader, "1 0");
                using (var program = new ProgramUnderTest("ip_address=127.0.0.1"))
                {
                    Assert.Equal(27, program.Get("cmb_Trigger.Items.Count"));                          // manual, 4 per GPI1..6, 2 cyclic
                    program.Set("cmb_Trigger.SelectedIndex", 1);                                      // start GPI1 Low, stop GPI1 High
                    Assert.Contains("トリガ設定に成功しました。各種設定を行なうにはトリガ設定を手動に戻してください。", program.Messages);
                    // The choice is stored as 10. Manual control is then hidden: startButton is
                    // disabled and stopTriggerButton is shown.
                    Assert.Equal("10", Ini(program, "trigger"));
                    Assert.True((bool)program.Get("stopTriggerButton.Visible"));
                    Assert.False((bool)program.Get("startButton.Enabled"));

                    // Pulling GPI1 low starts reading all three tags. Raising it again stops
                    // reading, and the program logs stopped_by_trigger.
                    Gpi(reader, "0 0");
                    Assert.True(ProgramUnderTest.WaitFor(() => Reading(program) && program.Rows("listView1").Length == 3));
                    Gpi(reader, "1 0");
                    Assert.True(ProgramUnderTest.WaitFor(() => !Reading(program)));
                    Assert.Contains("stopped_by_trigger", program.ReadLog("HTTPClient_demo.log"));

                    // Stopping the trigger returns it to manual, writes 0 to the ini and
                    // re-enables startButton.
                    program.Call("stopTriggerButton_Click", null, EventArgs.Empty);
                    Assert.Equal("0", Ini(program, "trigger"));
                    Assert.False((bool)program.Get("stopTriggerButton.Visible"));
                    Assert.True((bool)program.Get("startButton.Enabled"));

                    // Index 25 is stored as 91 and starts reading at once, with no input change.
                    program.Set("cmb_Trigger.SelectedIndex", 25);                                     // cyclic, read:rest = 1:1
                    Assert.Equal("91", Ini(program, "trigger"));
                    Assert.True(ProgramUnderTest.WaitFor(() => Reading(program)));
                    program.Call("stopTriggerButton_Click", null, EventArgs.Empty);
                    // Reading is checked only after getInvStatusTime reports a status beginning
                    // with stopped.
                    Assert.True(ProgramUnderTest.WaitFor(() => ((string)program.Call("getInvStatusTime")).StartsWith("stopped")));
                    Assert.False(Reading(program));
                }
            }
        }

        [Fact]
        public void SensorTagShowsItsWordsAndLogsEachChange()
        {
            // A per-run temporary tag list is passed to the reader and deleted in finally.
            string tags = Path.Combine(Path.GetTempPath(), "sensor_tags_" + Guid.NewGuid().ToString("N") + ".txt");
            // user words: temperature 0.01 C, humidity 0.01 %, pressure 0.1 hPa, illuminance lux
            File.WriteAllText(tags, "300833B2DDD9014000000051 E2801160200060A1B2C30051 09601770279701F40000000000000000 00000000 00000000 1 -50\n");
            try
            {
                using (var reader = new HttpReaderProcess(tags))
                using (var program = new ProgramUnderTest("ip_address=127.0.0.1", "sensor_tag_demo=2", "read_mode_0inv_1mem=1",
                    "usr_bytes=16", "tid_bytes=0", "rsv_bytes=0", "epc_bytes=0"))
                {
                    Assert.True((bool)program.Get("SensorTag_panel.Visible"));
                    program.Call("startButton_Click", null, EventArgs.Empty);
                    Assert.True(ProgramUnderTest.WaitFor(() => (string)program.Get("SensorTag_label.Text") == "温度:24.00c 湿度:60.00% 気圧:1013.5hPa 照度=500lux"));
                    Assert.Equal("1枚計測済", program.Get("SensorTag_lblCount.Text"));

                    // the tag's temperature word changes while it is read (written from the UI thread, as the command panel does)
                    foreach (string[] change in new[] { new[] { "0A28", "26.00" }, new[] { "FF9C", "-1.00" }, new[] { "0960", "24.00" } })
                    {
                        // Two requests make one write. 032setconfig sets bank 3, word 0, one word
                        // of data and password 0, and 037start_1time with async=0 runs it. Each
                        // returns 0, sent through the program's own http_get while reading
                        // continues.
                        Assert.Equal(0, program.Call("http_get", "/reader/access/write/032setconfig?w_memorybank=3&w_start_word=0&w_writedata=" + change[0] + "&w_writelen_word=1&w_access_password=0"));
                        Assert.Equal(0, program.Call("http_get", "/reader/access/write/037start_1time?async=0"));
                        // Each new word shows in the label while reading goes on: 0A28 = 2600 ->
                        // 26.00, FF9C as a signed word = -100 -> -1.00, and 0960 back to 24.00.
                        Assert.True(ProgramUnderTest.WaitFor(() => ((string)program.Get("SensorTag_label.Text")).StartsWith("温度:" + change[1] + "c ")), change[1]);
                    }
                    program.Call("stopButton_Click", null, EventArgs.Empty);
                    Assert.True(ProgramUnderTest.WaitFor(() => !Reading(program)));

                    // There is one log line per temperature, four in all counting the first
                    // reading. Substring(19) drops the 19-character timestamp, leaving the EPC and
                    // the four values.
                    string[] log = File.ReadAllLines(Path.Combine(program.Dir, "sensor_taglist.log"));
                    Assert.Equal(new[] { "24.00", "26.00", "-1.00", "24.00" }.Select(t => ",3008-33B2-DDD9-0140-0000-0051," + t + ",60.00,1013.5,500"),
                        log.Select(line => line.Substring(19)));                                      // after "yyyy/MM/dd HH:mm:ss"
                }
            }
            finally { File.Delete(tags); }
        }
    }
}
