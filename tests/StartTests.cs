/*
 * Starts the form with /share in a fresh working folder and checks its title, its seven tabs and
 * the first-use message. It then closes the form and starts it again in the same folder to see
 * whether the close saved data for the next start.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CheckStock.Tests
{
    public class StartTests
    {
        [Fact]
        public void shareStartShowsTitleAndTabsAndCloseSavesForTheNextStart()
        {
            App.workFolder();
            Form1 f = App.start("/share");
            Assert.Contains("V6.00.02", f.Text);
            Assert.Contains("試用", f.Text);
            Assert.Equal(7, App.get<TabControl>(f, "tabControl1").TabPages.Count);
            Assert.Contains(App.Messages, m => m.Contains("初めての利用です"));
            f.Close();
            App.pump();
            Assert.True(File.Exists("data/CheckStock.xml"));
            Assert.True(File.Exists("data/data.bin"));
            Assert.DoesNotContain("Exception", File.ReadAllText("report/log.txt"));

            // The second start reads what the close wrote, so IsFirstUse is false and the
            // first-use message does not appear.
            f = App.start("/share");
            Assert.False(App.get<bool>(f, "IsFirstUse"));
            Assert.DoesNotContain(App.Messages, m => m.Contains("初めての利用です"));
            f.Close();
            App.pump();
        }
    }
}
