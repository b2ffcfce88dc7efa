using System.Text;
using Xunit;

namespace CheckStock.Tests
{
    public class ToolHttpTests
    {
        public ToolHttpTests() { Site.Start(); }

        [Fact]
        public void httpGetDecodesWithTheGivenEncodingAndGivesNullForAMissingPage()
        {
            // Each page must decode with the encoding passed in; a page that does not exist gives
            // null rather than throwing.
            Assert.Contains("仕手株研究所", Tool.httpGet("http://winlife.main.jp/sitekabu.html", Encoding.GetEncoding("Shift_JIS")));
            Assert.Contains("トヨタ自動車", Tool.httpGet("https://kabutan.jp/stock/?code=7203", Encoding.UTF8, 3));
            Assert.Null(Tool.httpGet("https://kabutan.jp/stock/?code=9999", Encoding.UTF8));
        }
    }
}
