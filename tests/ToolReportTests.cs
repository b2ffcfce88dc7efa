using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace CheckStock.Tests
{
    // The kabutan stock page and news list are hand-made pages under tests/pages/kabutan.jp.
    public class ToolReportTests
    {
        public ToolReportTests() { Site.Start(); }

        [Fact]
        public void getBasicsFromKabutanFillsTheStockFromItsPageAndMarksAMissingPage()
        {
            StockItem si = new StockItem();
            // The item is passed by ref and filled in place; the third argument is null here.
            Tool.getBasicsFromKabutan("7203", ref si, null);
            Assert.Equal(new[] { "7203", "トヨタ自動車", "東証Ｐ", "輸送用機器", "https://global.toyota/jp/", "世界首位の自動車メーカー。" },
                new[] { si.sCode, si.sName, si.market, si.bizType, si.url, si.desc });
            // 200日 is "－" on the page (too new a stock): it stays unknown.
            Assert.Equal(new[] { 10.5, 1.2, 2.81, 5.33, 562345, -3.4, 5.6, double.MinValue },
                new[] { si.per, si.pbr, si.yieldRate, si.trustRate, si.marketCap, si.kairi25, si.kairi75, si.kairi200 });
            Assert.Equal(new[] { 3450, 3410, 3400, 3460, 3390, 21000000, 45678, 100, 6500000, 1220000 },
                new[] { si.curPrice, si.lastPrice, si.startPrice, si.highPrice, si.lowPrice, si.performStocks, si.performTimes, si.sUnit, si.creditBuy, si.creditSell });
            Assert.Equal("<span>5/8発表</span><div id=\"kessan_happyoubi\">決算発表予定日&nbsp;2024/05/08</div>", si.closingDateHtml);
            // A successful fetch is expected to add exactly one dayInfoHist entry carrying the
            // day's volume and creditBuy.
            Assert.Equal(new[] { 21000000, 6500000 }, new[] { Assert.Single(si.dayInfoHist).performStocks, si.dayInfoHist[0].creditBuy });

            StockItem none = new StockItem();
            // For a code with no page only sCode is set, and the rest keeps its unknown markers:
            // -1, double.MinValue, 0 and an empty dayInfoHist.
            Tool.getBasicsFromKabutan("9999", ref none, null);
            Assert.Equal("9999", none.sCode);
            Assert.Equal(new[] { -1, double.MinValue }, new[] { none.marketCap, none.kairi200 });
            Assert.Equal(0, none.sUnit);
            Assert.Empty(none.dayInfoHist);
        }

        [Fact]
        public void createReportFetchesTheStockAndAddsChartsAndInTheFullModeTheNews()
        {
            string report = "前\r\n";
            // Because report already holds a heading, the new text is appended after it; the full
            // mode (true) yields five <img tags, against three in the simple call below.
            StockItem si = Tool.createReport("7203", "", true, 2, ref report, null);
            Assert.Equal("トヨタ自動車", si.sName);
            Assert.StartsWith("前\r\n<img", report);
            Assert.Equal(5, Regex.Matches(report, "<img").Count);
            // After the closing-date HTML come the disclosure block and then the news block, each
            // line a date and time followed by a link that opens a new window.
            Assert.Contains("決算発表予定日&nbsp;2024/05/08</div>\r\n--【開示情報】--\r\n24/05/08&nbsp;13:25<a href=\"https://www.release.tdnet.info/inbs/140120240508500000.pdf\" target=_blank> 【開示】2024年3月期 決算短信</a>\r\n"
                + "--【ニュース】--\r\n24/05/08&nbsp;15:40<a href=\"https://kabutan.jp/news/marketnews/?b=n202405080001\" target=_blank> 【材料】トヨタ、今期増益見通し</a>\r\n", report);

            // A Matsui report URL names the stock by QCODE; without a heading from the caller the report has its own.
            string simple = "";
            Tool.createReport("http://qweb8.qhit.net/matsui/TESTCODE/qzweb/quote.cgi?F=template/tp_kabu_kakaku&QCODE=7203/T", "TESTCODE", false, 1, ref simple, null);
            // With an empty report, the simple mode starts with a linked code and name followed by
            // the market, and it has no disclosure section.
            Assert.StartsWith("<a href=https://kabutan.jp/stock/?code=7203 target=_blank>7203 トヨタ自動車</a> 東証Ｐ\r\n<img", simple);
            Assert.Equal(3, Regex.Matches(simple, "<img").Count);
            Assert.DoesNotContain("開示情報", simple);
        }

        [Fact]
        public void theDetailLineLinksTheReportWindowSitesAndTheReportShowsDisclosuresDuringTheSession()
        {
            App.workFolder();
            Form1 f = App.start("/share");
            // Clears all fifteen URL boxes so that only the two templates set below appear in the
            // detail line.
            for (int i = 1; i <= 15; i++) App.get<System.Windows.Forms.TextBox>(f.FrmSummary, "tbUrl" + i).Text = "";
            f.FrmSummary.tbTitle1.Text = "板";
            // The expected line shows %CODE% as 7203, %MKT% as t and %NAME% URL-encoded, with &
            // escaped as &amp;.
            f.FrmSummary.tbUrl1.Text = "http://x.example/?c=%CODE%.%MKT%&n=%NAME%";
            f.FrmSummary.tbTitle3.Text = "掲示板";
            f.FrmSummary.tbUrl3.Text = "http://y.example/%CODE%";
            // With no item the detail fetches the basics itself.
            string detail = (string)App.call(f, "detailStockInfo", "7203", null, null, false);
            // The market cap of 562345 from the page appears with 億.
            Assert.Contains("562345億", detail);
            // Links follow the box order, 板 then 掲示板, joined by two spaces; empty boxes add
            // nothing.
            Assert.Contains("\r\n<a href=\"http://x.example/?c=7203.t&amp;n=" + HttpUtility.UrlEncode("トヨタ自動車") + "\" target=_blank>板</a>"
                + "  <a href=\"http://y.example/7203\" target=_blank>掲示板</a>\r\n", detail);

            // The 13:25 disclosure falls in the afternoon session.
            string report = "";
            Tool.createReport("7203", "", true, 2, ref report, f);
            // isKessanBatyu0Qor1Q is expected to answer true for the report built with the form
            // passed in.
            Assert.True((bool)App.call(f, "isKessanBatyu0Qor1Q", report));
            f.Close();
            App.pump();
        }
    }
}
