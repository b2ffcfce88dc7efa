/*
 * Tests the Tool members that need no network: text parsing, price bands, the market calendar and
 * clock, history statistics, binary save and load, the buy-command file, and the technique checks
 * with their back-test records. Histories are built with bar, newest row first, and trend builds a
 * twelve-day series whose direction decides whether the techniques fire. Tests that write files
 * run inside inTempFolder, which the network tests also use. Each file lands in a new folder, and
 * the current directory is restored afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CheckStock;
using Xunit;

namespace CheckStock.Tests
{
    public class ToolOfflineTests
    {
        /// <summary>
        /// Note the argument order start, end, high, low; ps fills performStocks.
        /// </summary>
        static StockHist bar(string date, int start, int end, int high, int low, int yestLast, int ps)
        {
            StockHist sh = new StockHist();
            sh.date = date; sh.start = start; sh.end = end; sh.high = high; sh.low = low; sh.yestLast = yestLast; sh.performStocks = ps;
            return sh;
        }

        // Runs body in a fresh temp folder as the current directory, then restores it.
        internal static void inTempFolder(Action<string> body)
        {
            string old = Directory.GetCurrentDirectory();
            // The "N" format gives the GUID as 32 hex digits without dashes, so each call gets a
            // new folder name.
            string dir = Path.Combine(Path.GetTempPath(), "cs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Directory.SetCurrentDirectory(dir);
                body(dir);
            }
            finally
            {
                // This runs in finally so that a failed assertion inside body does not leave later
                // tests working in the temp folder.
                Directory.SetCurrentDirectory(old);
            }
        }

        [Fact]
        public void parseAndSkipChainOnTheEndMarkAndLeaveTextOnAMiss()
        {
            // The end marker stays at the head, so it can start the next parse.
            string text = "<li>2013年4月26日</li>";
            string year = "", month = "", day = "";
            Assert.True(Tool.parseText(ref text, "<li>", "年", ref year));
            Assert.True(Tool.parseText(ref text, "年", "月", ref month));
            Assert.True(Tool.parseText(ref text, "月", "日", ref day));
            Assert.Equal(new[] { "2013", "4", "26" }, new[] { year, month, day });
            // After three calls only the last end marker and the text after it remain.
            Assert.Equal("日</li>", text);

            string head = "";
            string rate = "12.5%up";
            // With an empty start marker the value runs from the beginning of the text up to the
            // first %.
            Assert.True(Tool.parseText(ref rate, "", "%", ref head));
            Assert.Equal("12.5", head);

            string cells = "<td a>1</td><td b>2</td><td c>3</td>";
            // Each two-marker skip drops everything through the first td> after <td, which here is
            // a cell's closing tag, so two calls remove the first two cells.
            Assert.True(Tool.skipText(ref cells, "<td", "td>"));
            Assert.True(Tool.skipText(ref cells, "<td", "td>"));
            string third = "";
            // The value starts right after <td, so the attribute text " c>" stays in it.
            Assert.True(Tool.parseText(ref cells, "<td", "</td>", ref third));
            Assert.Equal(" c>3", third);
            // The one-marker skip removes the marker itself, whereas parseText leaves its end
            // marker in place.
            Assert.True(Tool.skipText(ref cells, "</td>"));
            Assert.Equal("", cells);

            string page = "<li>2013年";
            string value = "";
            // On any miss the text and the out value stay untouched: a missing end marker, a
            // missing start marker, and both skip forms.
            Assert.False(Tool.parseText(ref page, "<li>", "月", ref value));
            Assert.False(Tool.parseText(ref page, "<ul>", "年", ref value));
            Assert.False(Tool.skipText(ref page, "<ul>"));
            Assert.False(Tool.skipText(ref page, "<li>", "月"));
            Assert.Equal("<li>2013年", page);
            Assert.Equal("", value);
        }

        [Fact]
        public void priceLimitWidthAndTickChangeAtTheirBandEdges()
        {
            // Each pair is a price and its expected limit width, with pairs placed on both sides
            // of each band edge, e.g. 99 gives 30 and 100 gives 50.
            int[,] widths = { { 99, 30 }, { 100, 50 }, { 499, 80 }, { 500, 100 }, { 999, 150 }, { 1000, 300 }, { 1499, 300 },
                { 1500, 400 }, { 2999, 500 }, { 3000, 700 }, { 9999, 1500 }, { 10000, 3000 }, { 69999, 10000 }, { 100000, 30000 } };
            for (int i = 0; i < widths.GetLength(0); i++)
                Assert.Equal(widths[i, 1], Tool.getPriceWidth(widths[i, 0]));

            // Pairs of price and expected tick: 3000 still gives 1 and 3001 gives 5, and 5000
            // gives 5 while 5001 gives 10, so each band includes its upper bound.
            double[,] ticks = { { 999, 1 }, { 3000, 1 }, { 3001, 5 }, { 5000, 5 }, { 5001, 10 }, { 30000, 10 }, { 30001, 50 },
                { 50001, 100 }, { 300001, 500 }, { 500001, 1000 } };
            for (int i = 0; i < ticks.GetLength(0); i++)
                Assert.Equal((int)ticks[i, 1], Tool.getPricehStep(ticks[i, 0]));
            // getYobine is expected to give 5.0 for 3001, the same tick getPricehStep gives.
            Assert.Equal(5.0, Tool.getYobine(3001));
        }

        [Fact]
        public void marketDaysSkipWeekendsHolidaysAndYearEnd()
        {
            Assert.True(Tool.isMarketOpenDay(new DateTime(2024, 1, 5)));
            // Stepping back from a Sunday lands on the Friday before.
            Assert.Equal(new DateTime(2024, 1, 5), Tool.openDayFrom(new DateTime(2024, 1, 7), -1));
            // Saturday, Sunday, then Coming of Age Day (second Monday).
            Assert.Equal(new DateTime(2024, 1, 9), Tool.openDayFrom(new DateTime(2024, 1, 6), 1));
            // From the last day of the year, the next open day passes both the new-year closing
            // days and the weekend that follows them.
            Assert.Equal(new DateTime(2025, 1, 6), Tool.openDayFrom(new DateTime(2024, 12, 31), 1));
            Assert.False(Tool.isMarketOpenDay(new DateTime(2025, 2, 24)));   // substitute for Sunday 2/23
            Assert.False(Tool.isMarketOpenDay(new DateTime(2025, 3, 20)));   // vernal equinox
            Assert.False(Tool.isMarketOpenDay(new DateTime(2026, 9, 22)));   // between two holidays
            Assert.True(Tool.isMarketOpenDay(new DateTime(2025, 5, 7)));

            // The parameterless members work from today.
            DateTime d1 = DateTime.MinValue, d2 = DateTime.MinValue, d3 = DateTime.MinValue;
            // marketOpenDay fills d1 with today at midnight, d2 with today or the open day before
            // it, and d3 with the next open day after today, as the checks below spell out.
            Tool.marketOpenDay(ref d1, ref d2, ref d3);
            Assert.Equal(d1.Date, d1);
            Assert.Equal(d2, Tool.openDayFrom(d1, -1));
            Assert.Equal(d3, Tool.openDayFrom(d1.AddDays(1), 1));
            // openDayFrom returns its start day unchanged when that day is open, so d2 equals d1
            // exactly on open days.
            Assert.Equal(d1 == d2, Tool.isMarketOpenDay(d1));
            // marketOpenDayBefore(2) is the second open day before today; each step goes back one
            // calendar day and then to the nearest open day at or before it.
            Assert.Equal(Tool.openDayFrom(Tool.openDayFrom(d1.AddDays(-1), -1).AddDays(-1), -1), Tool.marketOpenDayBefore(2));
        }

        [Fact]
        public void marketStatusFollowsTheTimeOfDay()
        {
            // The session opens exactly at 9:00:00, so one second earlier is still BeforeOpen.
            Assert.Equal(Tool.MarketStatus.BeforeOpen, Tool.getMarketStatus(new DateTime(2024, 3, 4, 8, 59, 59)));
            Assert.Equal(Tool.MarketStatus.Open, Tool.getMarketStatus(new DateTime(2024, 3, 4, 9, 0, 0)));
            Assert.Equal(Tool.MarketStatus.Open, Tool.getMarketStatus(new DateTime(2024, 3, 4, 12, 0, 0)));
            // 15:00 already counts as Close.
            Assert.Equal(Tool.MarketStatus.Close, Tool.getMarketStatus(new DateTime(2024, 3, 4, 15, 0, 0)));
            // A Saturday is Holiday whatever the time.
            Assert.Equal(Tool.MarketStatus.Holiday, Tool.getMarketStatus(new DateTime(2024, 3, 2, 10, 0, 0)));
        }

        [Fact]
        public void statisticsOfAShortHistory()
        {
            // Four rows, newest first; with days = 3 the three newest rows form the window, and
            // the fourth row enters only the whole-history figures.
            List<StockHist> h = new List<StockHist> {
                bar("20130426", 102, 110, 115, 100, 100, 1000),
                bar("20130425", 95, 100, 105, 95, 100, 3000),
                bar("20130424", 97, 90, 98, 85, 100, 2000),
                bar("20130423", 100, 100, 120, 90, 100, 2000) };

            int days = 3, avePs = 0, sigmaPs = 0, yestPs = 0, nAll = 0;
            double high = 0, low = 0, avePrice = 0, sigmaPrice = 0, aveAll = 0, highAll = 0, lowAll = 0;
            Tool.calcHistStat(h, "1234", "x", ref days, ref avePs, ref sigmaPs, ref high, ref low, ref avePrice, ref sigmaPrice,
                ref yestPs, ref nAll, ref aveAll, ref highAll, ref lowAll);
            // Over the three newest rows ps is 1000, 3000 and 2000, giving a mean of 2000 and a
            // population sigma of sqrt(2000000/3) ≈ 816.5, kept as 816; yestPs is the newest row's
            // 1000.
            Assert.Equal(new[] { 3, 2000, 816, 1000, 4 }, new[] { days, avePs, sigmaPs, yestPs, nAll });
            // The closes 110, 100 and 90 average 100, and highAll of 120 comes from the fourth
            // row, outside the window.
            Assert.Equal(new[] { 115.0, 85, 100, 100, 120, 85 }, new[] { high, low, avePrice, aveAll, highAll, lowAll });
            // Deviations of +10, 0 and -10 give sigma = sqrt(200/3) ≈ 8.165.
            Assert.Equal(8.165, sigmaPrice, 3);
            days = 25;
            Tool.calcHistStat(h, "1234", "x", ref days, ref avePs, ref sigmaPs, ref high, ref low, ref avePrice, ref sigmaPrice,
                ref yestPs, ref nAll, ref aveAll, ref highAll, ref lowAll);
            // Asking for more days than the history holds cuts days down to the 4 rows available.
            Assert.Equal(4, days);
            Assert.Equal(2000, avePs);

            int max = int.MinValue, min = int.MaxValue;
            // The range covers the rows at index 1 through 3: highs 105, 98 and 120 and lows 95,
            // 85 and 90 give 120 and 85.
            Assert.True(Tool.getMaxAndMin(h, 1, 3, ref max, ref min));
            Assert.Equal(new[] { 120, 85 }, new[] { max, min });
            // A range past the end of the list returns false, and so does a null list.
            Assert.False(Tool.getMaxAndMin(h, 0, 25, ref max, ref min));
            Assert.False(Tool.getMaxAndMin(null, 0, 25, ref max, ref min));

            double ave = 0, sigma = 0;
            // The closes of rows 1 and 2, 100 and 90, average 95; sigma is passed for both spread
            // outputs, so only the average is checked.
            Tool.getAveAndSigma(h, 1, 2, ref ave, ref sigma, ref sigma);
            Assert.Equal(95, ave);

            // The date is given with slashes although rows store digits only; from that row the
            // two rows with 3000 and 2000 average 2500, while four rows run past the end and an
            // unknown date both give -1.
            Assert.Equal(2500, Tool.getAvePerformedStocksFromeDate(h, "2013/04/25", 2));
            Assert.Equal(-1, Tool.getAvePerformedStocksFromeDate(h, "2013/04/25", 4));
            Assert.Equal(-1, Tool.getAvePerformedStocksFromeDate(h, "2013/04/01", 1));

            // Loan balance 600 on a 3000-share day is 20%; down 100 since the last point is -3%.
            int tech = 0;
            string s = Tool.makeTrustSellString("2013/04/25", 600, "2013/04/18", 700, h, ref tech);
            // tech is set to 1 for this case.
            Assert.Equal(1, tech);
            // The tags are stripped before the comparison, so only the text is checked.
            Assert.Equal("20%(-3%)", System.Text.RegularExpressions.Regex.Replace(s, "<.*?>", ""));
            // A date that is not in the history gives an empty string.
            Assert.Equal("", Tool.makeTrustSellString("2013/04/01", 600, "", 0, h, ref tech));

            double rate;
            Tool.getVolatilityHist(h, 0, out rate);
            // With every previous close at 100, the four day ranges of high minus low come to 15,
            // 10, 13 and 30, which average 17.
            Assert.Equal((15 + 10 + 13 + 30) / 4.0, rate, 6);
            Tool.geGuGdForDefinedDays(h, 0, 2, 0, out rate);
            Assert.Equal(0.02, rate, 6);
            Tool.geGuGdForDefinedDays(h, 0, 3, 1, out rate);
            Assert.Equal(-0.08, rate, 6);
        }

        [Fact]
        public void tablesSavedToBinaryFileLoadBack()
        {
            inTempFolder(dir =>
            {
                Directory.CreateDirectory("data");
                StockItem si = new StockItem();
                si.sCode = "7203";
                si.myMemo = "05日FS材料";
                StockRate sr = new StockRate();
                sr.price = 1234;
                si.past.Add(sr);
                Hashtable items = new Hashtable { { si.sCode, si } };
                BackTest bt = new BackTest();
                bt.key = "スイング高";
                bt.winBESE = 3;
                Hashtable tests = new Hashtable { { bt.key, bt } };
                // Each Hashtable goes to its own file, and loading it back must keep the nested
                // content, including the StockRate held in past.
                Tool.SaveToBinaryFile(items, "data/data.bin");
                Tool.SaveToBinaryFile(tests, "data/backtest.bin");

                StockItem back = (StockItem)((Hashtable)Tool.LoadFromBinaryFile("data/data.bin"))["7203"];
                Assert.Equal("05日FS材料", back.myMemo);
                Assert.Equal(1234, ((StockRate)back.past[0]).price);
                Assert.Equal(3, ((BackTest)((Hashtable)Tool.LoadFromBinaryFile("data/backtest.bin"))["スイング高"]).winBESE);
            });
        }

        [Fact]
        public void buyCommandsAreWrittenOneALineAndExtracted()
        {
            inTempFolder(dir =>
            {
                Directory.CreateDirectory("ab");
                // Commands arrive joined by "/" and each piece becomes its own line; a trailing
                // "/" adds no empty line, and the second call adds to the same file.
                Tool.writeBuyCommandFile("ab", "9424,日本通信,1,DB/9201,ＪＡＬ,1,DB/");
                Tool.writeBuyCommandFile("ab", "6869,ｼｽﾒｯｸｽ,8,CS,1500");
                // The file is read as Shift_JIS, and no buycmd.lck is left behind once the writes
                // end.
                Assert.Equal(new[] { "9424,日本通信,1,DB", "9201,ＪＡＬ,1,DB", "6869,ｼｽﾒｯｸｽ,8,CS,1500" },
                    File.ReadAllLines("ab/buycmd.txt", Encoding.GetEncoding("shift_jis")));
                Assert.False(File.Exists("ab/buycmd.lck"));

                // The one-argument form uses the working folder.
                Tool.writeBuyCommandFile("1234,X,7,DB/");
                // After extraction no buycmd.txt remains, and buycmd.bak holds the line that was
                // written.
                Tool.extractBuyCommandFromFile();
                Assert.False(File.Exists("buycmd.txt"));
                Assert.Equal(new[] { "1234,X,7,DB" }, File.ReadAllLines("buycmd.bak", Encoding.GetEncoding("shift_jis")));
            });
        }

        // Twelve wide-range bullish days (12% a day); rising makes each newer day higher.
        static List<StockHist> trend(bool rising)
        {
            List<StockHist> h = new List<StockHist>();
            for (int k = 0; k < 12; k++)
            {
                // With rising, k = 0 (the newest row) gets the largest base, 1110, and k = 11 gets
                // 1000; each bar opens at b+10 and closes at b+100, a body of 90 within a range of
                // 120.
                int b = 1000 + (rising ? 11 - k : k) * 10;
                h.Add(bar("201304" + (30 - k).ToString("00"), b + 10, b + 100, b + 120, b, 1000, 5000));
            }
            return h;
        }

        [Fact]
        public void checkTechniqueFiresOnARisingWildTrendAndRecordsItsBackTest()
        {
            List<string> fired = new List<string>();
            string msg = "";
            // With the newest day at index 0, three techniques fire in the order listed, and the
            // message includes the last of them.
            Assert.True(Tool.checkTechnique("1234,x", trend(true), 0, ref msg, null, fired, 10, 10, 3, 15));
            Assert.Equal(new[] { "陽線デイトレ高", "激動デイトレ高", "スイング高" }, fired);
            Assert.Contains("スイング高", msg);

            fired.Clear();
            // The falling series, the same bars with the order of the days reversed, fires nothing
            // and returns false.
            Assert.False(Tool.checkTechnique("1234,x", trend(false), 0, ref msg, null, fired, 10, 10, 3, 15));
            Assert.Empty(fired);

            // On day 1 the next day opens below the close (a loss) and closes above it (a win).
            Hashtable ht = new Hashtable();
            // Index 1 evaluates the day before the newest, and the non-null Hashtable collects one
            // BackTest per technique, keyed by the technique's name.
            Assert.True(Tool.checkTechnique("1234,x", trend(true), 1, ref msg, ht, fired, 10, 10, 3, 15));
            BackTest bt = (BackTest)ht["激動デイトレ高"];
            // One trade: a loss on the next open (winBESS 0, loseBESS 1) and a win on the next
            // close (winBESE 1), with winBES3 and loseBES3 both 0.
            Assert.Equal(new[] { 1, 0, 1, 1, 0 }, new[] { bt.nTotal, bt.winBESS, bt.loseBESS, bt.winBESE, bt.winBES3 + bt.loseBES3 });
            // The result text counts the close outcome: 1 win and 0 losses, a 100% rate.
            Assert.Contains("勝率100%(1勝0敗)", Tool.getBackTestItemResult(ht, "激動デイトレ高"));
        }
    }
}
