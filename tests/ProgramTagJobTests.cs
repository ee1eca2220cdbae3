/*
 * Runs each context-menu tag job on a program that has already listed the reader's tags and has
 * one row chosen. Listed starts the program, inventories until each tag has been read at least
 * twice, stops, and selects the row of the given EPC through g_listView1_selected_item_ID. A job's
 * click starts a read step, and its OK button starts a write step. WaitPanel and WaitDone wait for
 * the job's g_contextMenuN read or write flag to become false. Results are checked in the panels,
 * the message list and the last line of access.log.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests
{
    // HTTP mode: the tag jobs of the list's context menu on the tags of stubs/tags.txt, run by the program's list
    // thread (UpdateListViewThread_sub_sleep) through memory_read/memory_write/lock_write/kill_exec, each checked
    // by reading the tag again (the harness answers Yes to the lock and kill panels' questions).
    public class ProgramTagJobTests
    {
        /// <summary>
        /// Tag3 is the tag with the non-zero passwords 12345678 and 87654321, so the password, lock
        /// and kill jobs use it.
        /// </summary>
        const string Tag1 = "3008-33B2-DDD9-0140-0000-0001", Tag3 = "3008-33B2-DDD9-0140-0000-0003";

        // the program after an inventory, with the row of epc clicked
        static ProgramUnderTest Listed(string epc)
        {
            var program = new ProgramUnderTest("ip_address=127.0.0.1");
            Inventory(program, 3);
            // FindIndex gives -1 if no row holds the EPC.
            program.Set("g_listView1_selected_item_ID", Array.FindIndex(program.Rows("listView1"), r => r[1] == epc));
            return program;
        }

        static string[] Inventory(ProgramUnderTest program, int tags)
        {
            program.Call("startButton_Click", null, EventArgs.Empty);
            // Waits until exactly the given number of rows have a read count (column 2) of at
            // least 2. After a kill, callers ask for 2 instead of 3.
            Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Count(r => int.Parse(r[2]) >= 2) == tags));
            program.Call("stopButton_Click", null, EventArgs.Empty);
            Assert.True(ProgramUnderTest.WaitFor(() => (int)program.Get("g_readstatus") == 0));
            return program.Rows("listView1").Select(r => r[1]).ToArray();
        }

        static void WaitDone(ProgramUnderTest program, string flag)
        {
            Assert.True(ProgramUnderTest.WaitFor(() => !(bool)program.Get(flag)));
        }

        // the job's read step ends with its edit panel shown and enabled
        static void WaitPanel(ProgramUnderTest program, string panel, string flag)
        {
            // The read flag must be cleared and the panel both enabled and visible. ReadPanel must
            // also be hidden, so the read step left no result panel open.
            Assert.True(ProgramUnderTest.WaitFor(() => !(bool)program.Get(flag) && (bool)program.Get(panel + ".Enabled") && (bool)program.Get(panel + ".Visible")));
            Assert.False((bool)program.Get("ReadPanel.Visible"));
        }

        static string LastAccess(ProgramUnderTest program)
        {
            // access.log ends with a newline, so TrimEnd drops it before the last line, the job's
            // own entry, is taken.
            return program.ReadLog("access.log").TrimEnd().Split('\n').Last();
        }

        // a password typed into a panel's box, as the box's LostFocus takes it
        static void Password(ProgramUnderTest program, string box, string password)
        {
            program.Set(box + ".Text", password);
            // The kill box has its own LostFocus handler, and every other password box goes
            // through EpcPanel_TextPass_LostFocus.
            program.Call(box == "KillPanel_TextKill" ? "KillPanel_TextKill_LostFocus" : "EpcPanel_TextPass_LostFocus", program.Get(box), EventArgs.Empty);
        }

        [Fact]
        public void CopyPutsTheRowsIntoTheClipboardText()
        {
            using (new HttpReaderProcess())
            using (var program = Listed(Tag3))
            {
                program.Call("contextMenu1_one_epc_copy_Click", null, EventArgs.Empty);
                string[] one = ((string)program.Get("g_clipboardText")).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal("No\tEPC\tﾘｰﾄﾞ数\tRSSI\tｱﾝﾃﾅID\tﾁｬﾈﾙID\tﾘｰﾄﾞ数履歴", one[0]);
                Assert.Equal(2, one.Length);
                // A row holds the number padded with two spaces, the EPC, the read count, RSSI
                // -58, antenna 1, the channel, then one or more tab-ended history counts.
                Assert.Matches("^[0-9]+  \t" + Tag3 + "\t[0-9]+\t-58\t1\t[0-9]+\t([0-9]+\t)+$", one[1]);
                program.Call("contextMenu2_all_epc_copy_Click", null, EventArgs.Empty);
                // Copying all gives the header plus the three listed rows. Each copy shows its own
                // message, two in all.
                Assert.Equal(4, ((string)program.Get("g_clipboardText")).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Length);
                Assert.Equal(2, program.Messages.Count(m => m.Contains("クリップボードにコピーしました")));
            }
        }

        [Fact]
        public void EpcWriteShowsTheEpcReadAndTheNextInventoryListsTheNewOne()
        {
            using (new HttpReaderProcess())
            using (var program = Listed(Tag1))
            {
                program.Call("contextMenu3_epc_change_Click", null, EventArgs.Empty);
                WaitPanel(program, "EpcPanel", "g_contextMenu3_read_flg");
                // The read step splits the EPC into six groups of four hex digits, one per box.
                Assert.Equal(Tag1.Split('-'), Enumerable.Range(1, 6).Select(i => (string)program.Get("EpcPanel_Box" + i + ".Text")));

                program.Set("EpcPanel_Box6.Text", "00G9");
                program.Call("EpcPanel_OkButton_Click", null, EventArgs.Empty);
                // 00G9 holds the non-hex G, so OK only shows the message and the write flag never
                // turns true.
                Assert.Contains("EPCの入力に誤りがあります。00G9", program.Messages);
                Assert.False((bool)program.Get("g_contextMenu3_write_flg"));

                program.Set("EpcPanel_Box6.Text", "0009");
                program.Call("EpcPanel_OkButton_Click", null, EventArgs.Empty);
                WaitDone(program, "g_contextMenu3_write_flg");
                // The write goes to bank 1 from word 1, as 3000 followed by the new EPC's 12
                // bytes, whose last group is now 0009.
                Assert.Contains("[WRITE] Epc=" + Tag1 + " MBank=1(EPC ) startWord=1 writeData=0x3000300833B2DDD9014000000009", LastAccess(program));
                // The next inventory must list the new EPC and no longer the old one.
                string[] epcs = Inventory(program, 3);
                Assert.Contains("3008-33B2-DDD9-0140-0000-0009", epcs);
                Assert.DoesNotContain(Tag1, epcs);
            }
        }

        [Fact]
        public void UserMemoryWriteAsHexAndAsTextIsReadBack()
        {
            using (new HttpReaderProcess())
            using (var program = Listed(Tag1))
            {
                program.Call("contextMenu4_usermemory_change_Click", null, EventArgs.Empty);
                WaitPanel(program, "UserPanel", "g_contextMenu4_read_flg");
                // The tag's first user bytes are 01 23 45 67. The text box shows 23, 45 and 67 as
                // #, E and g, and 01 as ?.
                Assert.Equal("01234567", program.Get("UserPanel_BoxHex.Text"));
                Assert.Equal(8, program.Get("UserPanel_BoxHex.MaxLength"));              // the 4 bytes can be typed in hex
                Assert.Equal("?#Eg", program.Get("UserPanel_BoxStr.Text"));

                program.Set("UserPanel_BoxHex.Text", "CAFE0001");
                program.Call("UserPanel_OkButton_Click", null, EventArgs.Empty);
                WaitDone(program, "g_contextMenu4_write_flg");
                program.Call("contextMenu4_usermemory_change_Click", null, EventArgs.Empty);
                WaitPanel(program, "UserPanel", "g_contextMenu4_read_flg");
                Assert.Equal("CAFE0001", program.Get("UserPanel_BoxHex.Text"));

                // In text mode AB becomes bytes 41 42 and the rest of the 4 bytes become 00, as
                // the read-back 41420000 shows.
                program.Set("UserPanel_RadioStr.Checked", true);
                program.Set("UserPanel_BoxStr.Text", "AB");
                program.Call("UserPanel_OkButton_Click", null, EventArgs.Empty);
                WaitDone(program, "g_contextMenu4_write_flg");
                program.Call("contextMenu4_usermemory_change_Click", null, EventArgs.Empty);
                WaitPanel(program, "UserPanel", "g_contextMenu4_read_flg");
                Assert.Equal("41420000", program.Get("UserPanel_BoxHex.Text"));
                Assert.Equal("AB", program.Get("UserPanel_BoxStr.Text"));
            }
        }

        [Fact]
        public void PasswordWriteShowsBothPasswordsAndChangesThem()
        {
            using (new HttpReaderProcess())
            using (var program = Listed(Tag3))
            {
                program.Call("contextMenu5_pass_change_Click", null, EventArgs.Empty);
                WaitPanel(program, "PassPanel", "g_contextMenu5_read_flg");
                // The read step fills both boxes, and reopening the panel after the write reads
                // the new values back.
                Assert.Equal("12345678", program.Get("PassPanel_textAccess.Text"));
                Assert.Equal("87654321", program.Get("PassPanel_textKill.Text"));

                program.Set("PassPanel_textAccess.Text", "0000ABCD");
                program.Set("PassPanel_textKill.Text", "0000DCBA");
                program.Call("PassPanel_OkButton_Click", null, EventArgs.Empty);
                WaitDone(program, "g_contextMenu5_write_flg");
                program.Call("contextMenu5_pass_change_Click", null, EventArgs.Empty);
                WaitPanel(program, "PassPanel", "g_contextMenu5_read_flg");
                Assert.Equal("0000ABCD", program.Get("PassPanel_textAccess.Text"));
                Assert.Equal("0000DCBA", program.Get("PassPanel_textKill.Text"));
                program.Call("PassPanel_CloseButton_Click", null, EventArgs.Empty);
                Assert.True((bool)program.Get("cmb_Trigger.Enabled"));
            }
        }

        [Fact]
        public void LockWithTheAccessPasswordThenVerifyTellsLockFromPermalock()
        {
            using (new HttpReaderProcess())
            using (var program = Listed(Tag3))
            {
                program.Call("contextMenu6_lock_change_Click", null, EventArgs.Empty);
                program.Set("LockPanel_cmbMB.SelectedIndex", 4);                                    // ユーザメモリ
                program.Set("LockPanel_cmbAction.SelectedIndex", 1);                                // ロック
                // 11111111 is not Tag3's access password, so the lock fails and ReadPanel shows
                // LOCK_ERROR_0004_Invalid_password.
                Password(program, "LockPanel_TextPass", "11111111");
                program.Call("LockPanel_OkButton_Click", null, EventArgs.Empty);                   // retried until the ReadPanel is closed
                Assert.True(ProgramUnderTest.WaitFor(() => (string)program.Get("ReadPanel_lblResut.Text") == "LOCK_ERROR_0004_Invalid_password"));
                program.Call("ReadPanel_CloseButton_Click", null, EventArgs.Empty);
                // The job ends only once ReadPanel is closed. The log line masks the password as
                // ********.
                WaitDone(program, "g_contextMenu6_write_flg");
                Assert.Contains("[LOCK ] Epc=" + Tag3 + " Type=ユーザメモリ       Action=ロック           access_pass=******** lockResult=LOCK_ERROR", LastAccess(program));

                Password(program, "LockPanel_TextPass", "12345678");
                program.Call("LockPanel_OkButton_Click", null, EventArgs.Empty);
                WaitDone(program, "g_contextMenu6_write_flg");
                Assert.EndsWith("lockResult=LOCK_SUCCESS", LastAccess(program));
                // LockPanel stays enabled after a successful lock, so Verify runs on the same
                // panel.
                Assert.True((bool)program.Get("LockPanel.Enabled"));
                program.Call("LockPanel_VerifyButton_Click", null, EventArgs.Empty);               // a write without the password fails, with it it works
                // access.log holds the WRITE_ERROR_0104 of the write made without the password,
                // and the message reports the lock as properly set.
                Assert.Contains("WRITE_ERROR_0104", program.ReadLog("access.log"));
                Assert.Contains("ロック状態の検証結果：適切にロックが設定されています（ロックが設定されていて、かつアクセスパスワードが0以外に設定されています）", program.Messages);

                program.Set("LockPanel_cmbAction.SelectedIndex", 3);                                // パーマロック
                program.Call("LockPanel_OkButton_Click", null, EventArgs.Empty);
                WaitDone(program, "g_contextMenu6_write_flg");
                Assert.Contains("Action=パーマロック     access_pass=******** lockResult=LOCK_SUCCESS", LastAccess(program));
                program.Call("LockPanel_VerifyButton_Click", null, EventArgs.Empty);               // now not even with the password
                // After a permalock, step ④ of the check, the write made with the password, also
                // fails with WRITE_ERROR_0104.
                Assert.Contains(program.Messages, m => m.StartsWith("ロック状態の検証結果：④：書込失敗（WRITE_ERROR_0104"));
            }
        }

        [Fact]
        public void KillWithAWrongPasswordShowsTheErrorWithTheKillPasswordTheTagIsGone()
        {
            using (new HttpReaderProcess())
            using (var program = Listed(Tag3))
            {
                program.Call("contextMenu7_kill_change_Click", null, EventArgs.Empty);
                // 11111111 is not Tag3's kill password, so the kill is refused and ReadPanel shows
                // the error.
                Password(program, "KillPanel_TextKill", "11111111");
                program.Call("KillPanel_OkButton_Click", null, EventArgs.Empty);                   // retried until the ReadPanel is closed
                Assert.True(ProgramUnderTest.WaitFor(() => (string)program.Get("ReadPanel_lblResut.Text") == "KILL_ERROR_0004_Invalid_password"));
                program.Call("ReadPanel_CloseButton_Click", null, EventArgs.Empty);
                WaitDone(program, "g_contextMenu7_write_flg");
                Assert.Contains("[KILL ] Epc=" + Tag3 + " killResult=KILL_ERROR_0004_Invalid_password", LastAccess(program));

                Password(program, "KillPanel_TextKill", "87654321");
                program.Call("KillPanel_OkButton_Click", null, EventArgs.Empty);
                WaitDone(program, "g_contextMenu7_write_flg");
                Assert.EndsWith("killResult=KILL_SUCCESS", LastAccess(program));
                // A read of six EPC-bank words from word 2 now returns false and logs NO_RESPONSE,
                // and the next inventory finds only two tags.
                Assert.False((bool)program.Call("memory_read", 1, 2, 6, "", Tag3));                 // the tag no longer answers
                Assert.EndsWith("readResult=NO_RESPONSE", LastAccess(program));
                Assert.DoesNotContain(Tag3, Inventory(program, 2));
            }
        }

        static bool CloseNotepad()
        {
            // Looks through /proc for every process whose command line contains notepad.exe.
            var shown = System.IO.Directory.GetDirectories("/proc").Where(d => System.IO.File.Exists(d + "/cmdline")
                && System.IO.File.ReadAllText(d + "/cmdline").Contains("notepad.exe")).ToList();
            // Each match is killed so no window stays open. The result is true only once one was
            // found, so WaitFor polls until the viewer has started.
            foreach (var d in shown) System.Diagnostics.Process.GetProcessById(int.Parse(System.IO.Path.GetFileName(d))).Kill();
            return shown.Count > 0;
        }

        [Fact]
        public void LogButtonKeepsTheAccessLinesOfTheTag()
        {
            using (new HttpReaderProcess())
            using (var program = Listed(Tag3))
            {
                // One read per tag gives access.log a line for each, and the search must keep only
                // Tag3's.
                program.Call("memory_read", 3, 0, 2, "", Tag1);
                program.Call("memory_read", 3, 0, 2, "", Tag3);
                program.Call("PassPanel_LogButton_Click", null, EventArgs.Empty);
                Assert.True(ProgramUnderTest.WaitFor(CloseNotepad));                               // shown with notepad.exe
                // The file is split on \n while its lines end in CRLF, so the header keeps its \r.
                string[] result = program.ReadLog("access.log.searched_result").TrimEnd().Split('\n');
                Assert.Equal(Tag3 + "の書換ログ（1行）：\r", result[0]);
                Assert.Contains("[READ ] Epc=" + Tag3 + " MBank=3(USER) startWord=0 readWord=2", result[1]);
                // Two lines remain: the header and Tag3's read, with nothing of Tag1.
                Assert.Equal(2, result.Length);
            }
        }
    }
}
