using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CheckStock.Tests
{
    // The site members read the hand-made pages under tests/pages through the stand-in.
    public class ToolNetworkTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs every time, but Site.Start
        /// returns at once after the first call and one server serves the whole run.
        /// </summary>
        public ToolNetworkTests() { Site.Start(); }

        [Fact]
        public void yahooHistoryIsNewestFirstAndTheCurrentPricesGoOnTop()
        {
            StockItem si = new StockItem();
            si.sCode = "7203";
            // The page has the rows out of order and a split row; pages 2 and 3 are missing.
            List<StockHist> h = Tool.yahooHistory(si, new DateTime(2024, 5, 10), Tool.MarketStatus.Open, 3);
            Assert.Equal(new[] { "20240510", "20240509", "20240507" }, h.ConvertAll(sh => sh.date));
            Assert.Equal(new[] { 3400, 3460, 3390, 3450, 21000000 }, new[] { h[0].start, h[0].high, h[0].low, h[0].end, h[0].performStocks });
            // Only the oldest of the three rows is expected to lack a previous close, and it keeps
            // 0.
            Assert.Equal(new[] { 3410, 3300, 0 }, h.ConvertAll(sh => sh.yestLast));
            // Fetching with MarketStatus.Open sets this flag on the item.
            Assert.True(si._gotHistDuringMarketOpen);

            si.curPrice = 3500; si.startPrice = 3460; si.highPrice = 3520; si.lowPrice = 3440; si.performStocks = 9000000;
            // The current prices on the item become a new top row for a day not yet in the
            // history, so the count grows from 3 to 4; its yestLast of 3450 is the close of the
            // row that was on top before.
            Tool.historyWithCurrentUpdate(si, ref h, new DateTime(2024, 5, 13, 8, 50, 0), Tool.MarketStatus.Open);
            Assert.Equal(4, h.Count);
            Assert.Equal(new[] { 3460, 3520, 3440, 3500, 3450 }, new[] { h[0].start, h[0].high, h[0].low, h[0].end, h[0].yestLast });
            si.curPrice = 3530;
            // A second update for the same day replaces the top row rather than adding one, so the
            // count stays 4; the price of 3530 is above the stored high of 3520, so both end and
            // high become 3530.
            Tool.historyWithCurrentUpdate(si, ref h, new DateTime(2024, 5, 13, 8, 50, 0), Tool.MarketStatus.Close);
            Assert.Equal(4, h.Count);
            Assert.Equal(new[] { 3530, 3530 }, new[] { h[0].end, h[0].high });
        }

        [Fact]
        public void eachQuoteMemberReadsItsPageAndFailsWithoutOne()
        {
            // cur starts at -1 so that the success check cannot pass on an untouched value.
            int cur = -1, last = 0, start = 0, high = 0, low = 0, volume = 0;
            Assert.True(Tool.getRealTimePriceFromYahoo("7203", ref cur, ref last, ref start, ref high, ref low, ref volume));
            Assert.Equal(new[] { 3450, 3410, 3400, 3460, 3390, 21000000 }, new[] { cur, last, start, high, low, volume });
            Assert.False(Tool.getRealTimePriceFromYahoo("9999", ref cur, ref last, ref start, ref high, ref low, ref volume));
            // The failed lookup is expected to reset cur to 0 rather than leave the 3450 from the
            // call before.
            Assert.Equal(0, cur);

            string sType = "", kehaiBuy = "", kehaiSell = "";
            double dCur = 0, dLast = 0, dStart = 0, dHigh = 0, dLow = 0, sellPrice = 0, sellStocks = 0, buyPrice = 0, buyStocks = 0;
            int sUnit = 0;
            Assert.True(Tool.getRealTimePriceFromMatsui_("7203", "TESTCODE", ref sType, ref dCur, ref dLast, ref dStart, ref dHigh, ref dLow, ref volume, ref sUnit,
                ref sellPrice, ref sellStocks, ref buyPrice, ref buyStocks, ref kehaiBuy, ref kehaiSell));
            Assert.Equal("貸借", sType);
            Assert.Equal(new[] { 3450.0, 3410, 3400, 3460, 3390 }, new[] { dCur, dLast, dStart, dHigh, dLow });
            // volume is shared with the first call and is overwritten here with the same figure.
            Assert.Equal(new[] { 21000000, 100 }, new[] { volume, sUnit });
            // Sizes come back in thousands; only the bid carries the special-quote mark.
            Assert.Equal(new[] { 3455.0, 12, 3450, 250 }, new[] { sellPrice, sellStocks, buyPrice, buyStocks });
            Assert.Equal(new[] { "", "特" }, new[] { kehaiSell, kehaiBuy });
            Assert.False(Tool.getRealTimePriceFromMatsui_("7203", "WRONGCODE", ref sType, ref dCur, ref dLast, ref dStart, ref dHigh, ref dLow, ref volume, ref sUnit,
                ref sellPrice, ref sellStocks, ref buyPrice, ref buyStocks, ref kehaiBuy, ref kehaiSell));
        }

        [Fact]
        public void trustDataMarksTheStocksWithGyakuhibuAndFillsTheHistoryWithTheSokuho()
        {
            // inTempFolder gives the test its own current directory, so the files written under
            // data/ start from an empty folder.
            ToolOfflineTests.inTempFolder(dir =>
            {
                // data/ is created first because the members keep their copies of the pages there,
                // as the File.Exists checks show.
                Directory.CreateDirectory("data");
                // After this call data/jsf-gyakuhibu.html exists, and gyakuhibu answers from it.
                Tool.readTrustDataWhenRequired(false, null);
                Assert.True(File.Exists("data/jsf-gyakuhibu.html"));
                // The second argument picks the form: false gives only the mark ●, and true gives
                // the fee text with its date and day count.
                Assert.Equal("●", Tool.gyakuhibu("7203", false));
                Assert.Contains("逆日歩0.05円(5/10,3日)", Tool.gyakuhibu("7203", true));
                // 6758 is listed with a fee of 0, 9984 not at all.
                Assert.Equal("", Tool.gyakuhibu("6758", false));
                Assert.Equal("", Tool.gyakuhibu("9984", true));

                // The prompt report of 5/13 comes on top of the three JSF rows, newest first.
                StockItem si = new StockItem();
                si.sCode = "7203";
                // Saves the page for the code as data/jsf-7203.html and fills the trust slots;
                // four dates are filled here, so the fifth stays empty.
                Tool.updateTrustHistoryFromNishokin(si, "TESTCODE");
                Assert.True(File.Exists("data/jsf-7203.html"));
                Assert.Equal(new[] { "2024/05/13", "2024/05/10", "2024/05/09", "2024/05/08", "" },
                    new[] { si.trustSellDate, si.trustSellDate2, si.trustSellDate3, si.trustSellDate4, si.trustSellDate5 });
                Assert.Equal(new[] { 1500000.0, 1400000, 1300000 }, new[] { si.trustBuy1, si.trustBuy2, si.trustBuy3 });
                Assert.Equal(new[] { 900000.0, 850000, 800000 }, new[] { si.trustSell1, si.trustSell2, si.trustSell3 });
                // rentalPrice3 is expected to be empty even though its slot has a date and
                // balances.
                Assert.Equal(new[] { "0.10", "0.05", "" }, new[] { si.rentalPrice1, si.rentalPrice2, si.rentalPrice3 });
            });
        }

        [Fact]
        public void getStopDataCountsTheStoredStopDays()
        {
            ToolOfflineTests.inTempFolder(dir =>
            {
                Directory.CreateDirectory("data");
                // Four records, one per line as date,code,H or L: 7203 has two H and one L, and
                // 6758 has one H.
                File.WriteAllText("data/stophist.csv", "20240508,7203,H\r\n20240509,7203,H\r\n20240510,7203,L\r\n20240510,6758,H\r\n");
                DateTime last = DateTime.MinValue;
                // last receives the latest date found among the rows.
                Tool.loadStopData(ref last);
                Assert.Equal(new DateTime(2024, 5, 10), last);

                // low starts at -1 so the test can see it overwritten with 1.
                int high = 0, low = -1;
                // For 7203 the two H lines count as S高 and the single L as S安; the 6758 record is
                // not counted.
                Assert.Equal(" S高2回 S安1回", Tool.getStopData("7203", ref high, ref low));
                Assert.Equal(new[] { 2, 1 }, new[] { high, low });
                high = -1;
                // For a code with no record the text is empty and high keeps the -1 it was given,
                // so nothing is written to the counts.
                Assert.Equal("", Tool.getStopData("9984", ref high, ref low));
                Assert.Equal(-1, high);
            });
        }
    }
}
