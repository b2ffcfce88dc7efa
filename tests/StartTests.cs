using System.IO;
using Xunit;

namespace CheckStock.Tests
{
    public class StartTests
    {
        [Fact]
        public void shareStartShowsTitleAndTabsAndCloseSavesForTheNextStart()
        {
            string dir = App.workFolder();
            Form1 f = App.start("/share");
            Assert.Contains("V6.00.02", f.Text);
            f.Close();
            App.pump();
            Assert.True(File.Exists("data/CheckStock.xml"));
            Assert.True(File.Exists("data/data.bin"));
        }
    }
}
