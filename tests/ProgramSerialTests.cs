/*
 * Drives the program in serial mode over the COM3 line by calling its form handlers by name and
 * reading its fields and controls back. Start and Stop wrap the button handlers. Stop also waits
 * until g_readstatus falls to 0, so a test never starts again while a read is still running. SetIp
 * types into the address box and runs its LostFocus step, which is how the tests switch to HTTP
 * and back to serial.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // Serial mode: ip_address=COM3, the line COM3 in the program's folder, RsClass inside the program.
    public class ProgramSerialTests
    {
        const string Tag1 = "3008-33B2-DDD9-0140-0000-0001";

        static void Start(ProgramUnderTest program) { program.Call("startButton_Click", null, EventArgs.Empty); }
        static void Stop(ProgramUnderTest program)
        {
            program.Call("stopButton_Click", null, EventArgs.Empty);
            Assert.True(ProgramUnderTest.WaitFor(() => (int)program.Get("g_readstatus") == 0));
        }
        static bool Listed(ProgramUnderTest program, int count) { return program.Rows("listView1").Length == count; }

        static void SetIp(ProgramUnderTest program, string ip)
        {
            program.Set("SetPanel_TextIpAddress.Text", ip);
            program.Call("SetPanel_TextIpAddress_LostFocus_sub");
        }

        [Fact]
        public void ReadsTagsOverTheLineAndReconnectsAfterTheIpBoxWasSwitchedAway()
        {
            using (var program = new ProgramUnderTest("ip_address=COM3"))
            {
                Assert.Empty(program.Messages);
                Assert.StartsWith("RWHL2006_r_v7", (string)program.Get("Text"));
                // 7 = 1 manual entry + 4 for the single GPI + 2 cyclic. The six-GPI HTTP reader in
                // the settings tests lists 27.
                Assert.Equal(7, program.Get("cmb_Trigger.Items.Count"));     // manual, 4 for the one GPI of a 6-port model, 2 cyclic
                Start(program);
                Assert.True(ProgramUnderTest.WaitFor(() => Listed(program, 3)));
                Stop(program);

                SetIp(program, "127.0.0.1");
                Assert.Contains("099serial_close() response_code=0", program.ReadLog("HTTPClient_demo.log"));
                SetIp(program, "COM3");
                program.Set("SetPanel_RadioMem.Checked", true);
                Start(program);
                // With memory reading chosen, column 8 of Tag1's row holds its user memory grouped
                // as (0123-4567), so the reconnected line must do more than an inventory.
                Assert.True(ProgramUnderTest.WaitFor(() => program.Rows("listView1").Any(r => r[1] == Tag1 && r[8].Contains("(0123-4567)"))));
                Stop(program);
            }
        }

        [Fact]
        public void UserMemoryWriteReachesTheTagOverTheLine()
        {
            using (var program = new ProgramUnderTest("ip_address=COM3"))
            {
                // Writes two words to bank 3 at word 0 and reads the same two back. Both calls
                // return true on success, and the read leaves its hex in g_accessData.
                Assert.True((bool)program.Call("memory_write", 3, 0, "CAFE0001", "", Tag1));
                Assert.True((bool)program.Call("memory_read", 3, 0, 2, "", Tag1));
                Assert.Equal("CAFE0001", program.Get("g_accessData"));
            }
        }

        [Fact]
        public void BpsPanelShowsAndChangesTheModuleAndApiSpeeds()
        {
            using (var program = new ProgramUnderTest("ip_address=COM3", "enable_bps_change=1"))
            {
                program.Call("OthersPanel_btnBpsChange_Click_sub");
                Assert.EndsWith("：115200", (string)program.Get("SerialPanel_ApiSpeed.Text"));
                Assert.EndsWith("：115200", (string)program.Get("SerialPanel_ModuleSpeed.Text"));

                program.Call("SerialPanel_Module_19200_Click", null, EventArgs.Empty);
                Assert.EndsWith("：19200", (string)program.Get("SerialPanel_ModuleSpeed.Text"));    // read back from the module
                program.Call("SerialPanel_Api_19200_Click", null, EventArgs.Empty);
                Assert.EndsWith("：19200", (string)program.Get("SerialPanel_ApiSpeed.Text"));
                // The API speed is kept in RsClass.ini in the program's folder, so it outlives the
                // reconnect below.
                Assert.Contains("bps=19200", File.ReadAllText(Path.Combine(program.Dir, "RsClass.ini")));

                SetIp(program, "127.0.0.1");
                SetIp(program, "COM3");
                Start(program);                                                                     // InitHttpApi again
                Assert.True(ProgramUnderTest.WaitFor(() => Listed(program, 3)));
                // Switching away and back, then starting, sets the line up again, and the API
                // speed is still 19200.
                Assert.Equal(19200, program.Get("RsClass.0.g_bps"));
            }
        }
    }
}
