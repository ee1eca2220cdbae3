/*
 * Starts the program with preset ini keys and no reader. It checks that the window shows those
 * values and the missing-reader warning. It also checks that closing the form ends its three
 * background threads, each of which logs an end line to HTTPClient_demo.log.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class ProgramStartTests
    {
        [Fact]
        public void WindowHoldsTheIniSettingsWarnsWithoutReaderAndClosingEndsItsThreads()
        {
            using (var program = new ProgramUnderTest("ip_address=127.0.0.1", "level_tenth_dbm=150", "ant2_use=1", "session=2", "max_read_sec=10", "Y_param"))
            {
                Assert.Contains("警告：127.0.0.1の情報取得に失敗しました。", program.Messages);
                Assert.Contains("HTTPClient_demo", (string)program.Get("Text"));
                // level_tenth_dbm=150 is shown in tenths as 15.0 dBm, and session=2 becomes index
                // 2 of the suppress list.
                Assert.Equal("15.0 dBm", program.Get("SetPanel_cmbLevel.Text"));
                Assert.True((bool)program.Get("SetPanel_chkAnt2.Checked"));
                Assert.False((bool)program.Get("SetPanel_chkAnt3.Checked"));
                Assert.Equal(2, program.Get("SetPanel_cmbSuppress.SelectedIndex"));
                Assert.Equal(3, program.Get("SetPanel_cmbReadSec.SelectedIndex"));      // 10秒
                Assert.Equal("127.0.0.1", program.Get("SetPanel_TextIpAddress.Text"));
                Assert.Contains("Y_param=3", File.ReadAllText(program.IniPath));          // missing key: default written back

                program.Close();
                // The threads can end after Close returns, so the log is polled until all three
                // end lines are present.
                Assert.True(ProgramUnderTest.WaitFor(() =>
                {
                    string log = program.ReadLog("HTTPClient_demo.log");
                    return log.Contains("UpdateListViewThread() スレッド終了") && log.Contains("GpioThread() スレッド終了") && log.Contains("UpdateBackColorThread() スレッド終了");
                }, 10000));
            }
        }
    }
}
