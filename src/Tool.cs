/*
 * Static helpers for a stock-watching program. They cut values out of fetched page text, compute
 * Tokyo exchange price limits and tick sizes, and decide trading days and market state from a
 * built-in calendar. They also summarize daily history lists in which index 0 is the newest day.
 * checkTechnique scans one history entry for short-term signals and, when given a Hashtable,
 * passes each hit to recordBackTest, whose per-label BackTest counters getBackTestResult later
 * turns into text. Buy orders reach another program through buycmd.txt, which is appended under a
 * buycmd.lck marker and taken away by renaming it to buycmd.bak.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32;

namespace CheckStock
{
    public static partial class Tool
    {
        /// <summary>
        /// Produced by getMarketStatus: Holiday for any non-trading day regardless of time,
        /// otherwise chosen by time of day.
        /// </summary>
        public enum MarketStatus { Open, BeforeOpen, Close, Holiday }
        // 強調タグ：優良(水色)、注意(黄色)、警告(桃色)
        public const string GoodStartTag = "<span style=\"background-color: #00FFFF\"><b>", GoodEndTag = "</b></span>",
            NoticeStartTag = "<span style=\"background-color: #FFFF00\"><b>", NoticeEndTag = "</b></span>",
            AlertStartTag = "<span style=\"background-color: #FFA0A0\"><b>", AlertEndTag = "</b></span>";

        /// <summary>
        /// value gets the text between startMark ("" is the head) and the next endMark, and text
        /// keeps the rest from endMark on. Without a match both stay as they are.
        /// </summary>
        public static bool parseText(ref string text, string startMark, string endMark, ref string value)
        {
            // 読めなかったページ(null)は空の本文として扱う。呼び出し側は空で「落ちている」と判断する
            if (text == null) text = "";
            // An ordinal search compares exact characters; an empty startMark matches at 0, so
            // value then starts at the head of text.
            int s = text.IndexOf(startMark, StringComparison.Ordinal);
            if (s < 0) return false;
            s += startMark.Length;
            // The end is searched only after startMark, so an endMark contained in startMark is
            // not found inside it. An empty endMark matches at once, giving value "" and leaving
            // text just past startMark, which is how skipText's default advances.
            int e = text.IndexOf(endMark, s, StringComparison.Ordinal);
            if (e < 0) return false;
            value = text.Substring(s, e - s);
            // text keeps endMark itself. Example: "a<b>x</b>y" with "<b>" and "</b>" gives value
            // "x" and text "</b>y".
            text = text.Substring(e);
            return true;
        }
        // startMarkの後へ進む。endMarkがあればさらにその手前まで進む
        public static bool skipText(ref string text, string startMark, string endMark = "")
        {
            // The parsed value is discarded; only the moved text and the result matter.
            string skipped = "";
            return parseText(ref text, startMark, endMark, ref skipped);
        }

        // 東証の制限値幅（基準値段未満の区分）。1000円以上は桁ごとに同じ並び
        public static int getPriceWidth(int basePrice)
        {
            // Below 1000 yen each range is listed; from 1000 up the same six steps repeat per
            // decade.
            if (basePrice < 100) return 30;
            if (basePrice < 200) return 50;
            if (basePrice < 500) return 80;
            if (basePrice < 700) return 100;
            if (basePrice < 1000) return 150;
            // unit is long so unit*3/2 and unit*10 cannot overflow, and the loop always returns
            // because the 1e9 decade's last bound exceeds any int. Example: 2500 returns 500 in
            // the 1000 decade; 12000 fails every 1000-decade test and returns 3000 in the 10000
            // decade.
            for (long unit = 1000; ; unit *= 10)
            {
                if (basePrice < unit * 3 / 2) return (int)(unit * 3 / 10);
                if (basePrice < unit * 2) return (int)(unit * 4 / 10);
                if (basePrice < unit * 3) return (int)(unit / 2);
                if (basePrice < unit * 5) return (int)(unit * 7 / 10);
                if (basePrice < unit * 7) return (int)unit;
                if (basePrice < unit * 10) return (int)(unit * 3 / 2);
            }
        }
        // 呼値（一般銘柄）：3000円以下1円、5000円以下5円、3万円以下10円…と桁ごとに繰り返す
        public static int getPricehStep(double price)
        {
            int step = 1;
            // Each decade has tick step up to limit, step*5 up to limit*5/3, then moves on with
            // ten times both. Example: 4000 returns 5, 20000 returns 10 (loop stops at limit
            // 30000), 40000 returns 50, and exactly 3000 returns 1.
            for (double limit = 3000; limit < price; limit *= 10, step *= 10)
            {
                if (price <= limit * 5 / 3) return step * 5;
            }
            return step;
        }
        public static double getYobine(int price)
        {
            return getPricehStep(price);
        }

        // ファイルの先頭にtextを足す（無ければ作る）
        public static void addFileToTop(string path, string text)
        {
            // The whole file is read and rewritten, so cost grows with the file's size.
            string old = File.Exists(path) ? File.ReadAllText(path) : "";
            File.WriteAllText(path, text + old, Encoding.UTF8);
        }

        // 例："1234 (+34, +2.83%)"
        public static string curPriceAndDiff(double cur, double basePrice)
        {
            double diff = cur - basePrice;
            // A zero base gives rate 0 instead of dividing by zero.
            double rate = basePrice == 0 ? 0 : diff * 100 / basePrice;
            // Format sections give "+", "-" or plain 0. Example: 1234 against 1200 gives "1234
            // (+34, +2.83%)".
            return cur + " (" + diff.ToString("+0.#;-0.#;0") + ", " + rate.ToString("+0.##;-0.##;0") + "%)";
        }

        /// <summary>
        /// The signal's heading and, when backtested, its win count and average profit for each
        /// buy/sell timing (E = close, S = next open, 3 = close three days later).
        /// </summary>
        public static string getBackTestItemResult(Hashtable backTestHt, string label)
        {
            string ret = "【ｼｸﾞ】" + label + "\r\n";
            // A missing table or a label never backtested both give the not-run line.
            BackTest bt = backTestHt == null ? null : (BackTest)backTestHt[label];
            if (bt == null) return ret + "  バックテスト未実施\r\n";
            ret += "  バックテスト：" + bt.nTotal + "回\r\n";
            // Each line takes the win, loss and summed-rate counters of one timing from the same
            // BackTest.
            ret += backTestLine("終値買→翌始値売", bt.winBESS, bt.loseBESS, bt.sumRateBESS);
            ret += backTestLine("終値買→翌終値売", bt.winBESE, bt.loseBESE, bt.sumRateBESE);
            ret += backTestLine("翌始値買→翌終値売", bt.winBSSE, bt.loseBSSE, bt.sumRateBSSE);
            ret += backTestLine("終値買→3日後終値売", bt.winBES3, bt.loseBES3, bt.sumRateBES3);
            ret += backTestLine("翌始値買→3日後終値売", bt.winBSS3, bt.loseBSS3, bt.sumRateBSS3);
            return ret;
        }
        static string backTestLine(string title, int win, int lose, double sumRate)
        {
            int n = win + lose;
            // The three-day timings can have fewer trades than nTotal, or none, because
            // recordBackTest skips them near the newest entries.
            if (n == 0) return "  " + title + "：－\r\n";
            // Example: 3 wins, 1 loss, sumRate 2.4 gives "勝率75%(3勝1敗) 平均+0.6%".
            return "  " + title + "：勝率" + (win * 100.0 / n).ToString("0.#") + "%(" + win + "勝" + lose + "敗) 平均" + (sumRate / n).ToString("+0.##;-0.##;0") + "%\r\n";
        }
        public static string getBackTestResult(Hashtable backTestHt)
        {
            List<string> keys = new List<string>();
            foreach (string key in backTestHt.Keys) keys.Add(key);
            // Hashtable enumeration order is unspecified, so keys are sorted to keep the report
            // order stable.
            keys.Sort(StringComparer.Ordinal);
            string ret = "";
            foreach (string key in keys) ret += getBackTestItemResult(backTestHt, key);
            return ret;
        }

        // 1日のボラティリティ(高値-安値、前日終値比%)
        static double volatility(StockHist sh)
        {
            // Example: high 1050, low 1000, previous close 1000 gives 5.0; a non-positive previous
            // close gives 0.
            return sh.yestLast <= 0 ? 0 : (sh.high - sh.low) * 100.0 / sh.yestLast;
        }
        // 場中の騰落(始値→終値)の合計。mode 0は前日終値比、1は制限値幅比(呼び出し側が100倍して%で出す)
        public static void getDaytradeRateForDefinedDays(List<StockHist> h, int start, int days, int mode, out double rate)
        {
            rate = 0;
            // The loop walks from start towards older entries and stops at the list end, so a null
            // list or short history adds less.
            for (int i = start; h != null && i < start + days && i < h.Count; i++)
            {
                if (h[i].yestLast <= 0) continue;
                // Mode 1 measures the move against the daily limit width. Example: open 1000,
                // close 1030, previous close 1000 gives 0.03 in mode 0 and 30/300 = 0.1 in mode 1.
                double width = mode == 0 ? h[i].yestLast : getPriceWidth(h[i].yestLast);
                rate += (h[i].end - h[i].start) / width;
            }
        }
        // 窓開け(前日終値→始値の比)の合計。mode 0は上窓だけ、1は下窓だけ(負の値)。呼び出し側が100倍して%で出す
        public static void geGuGdForDefinedDays(List<StockHist> h, int start, int days, int mode, out double rate)
        {
            rate = 0;
            for (int i = start; h != null && i < start + days && i < h.Count; i++)
            {
                if (h[i].yestLast <= 0) continue;
                // Example: previous close 1000, open 1020 gives 0.02, counted only in mode 0;
                // other modes add nothing.
                double gap = (h[i].start - h[i].yestLast) / (double)h[i].yestLast;
                if ((mode == 0 && 0 < gap) || (mode == 1 && gap < 0)) rate += gap;
            }
        }
        // ボラティリティの5日平均（5日無ければある分）
        public static void getVolatilityHist(List<StockHist> h, int start, out double v)
        {
            v = 0;
            int n = 0;
            // n counts only the entries actually present, up to five.
            for (int i = start; h != null && i < start + 5 && i < h.Count; i++, n++) v += volatility(h[i]);
            // With no entries v stays 0.
            if (0 < n) v /= n;
        }

        static string dateKey(string date)
        {
            // Removing separators lets "2013/04/26", "2013-04-26" and "20130426" compare equal.
            return date.Replace("/", "").Replace("-", "");
        }
        // "2013/04/26" → "4/26"
        public static string getDayStrFromDateStr(string date)
        {
            DateTime d;
            // Text that is not a yyyyMMdd date after stripping is returned unchanged.
            if (!DateTime.TryParseExact(dateKey(date), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return date;
            return d.Month + "/" + d.Day;
        }

        /// <summary>
        /// Appends "code,name,kind,type[,price]" records, separated by "/", one a line to
        /// buycmd.txt in path (the working folder when empty) for the order program. buycmd.lck
        /// stands while the file is written.
        /// </summary>
        public static void writeBuyCommandFile(string path, string commands)
        {
            // Path.Combine with an empty path yields the bare file name, which resolves in the
            // working folder.
            string lck = Path.Combine(path, "buycmd.lck");
            // The marker exists before buycmd.txt is opened, so the reading side can see that
            // writing is under way.
            File.WriteAllText(lck, "");
            try
            {
                // The file is opened for appending in Shift_JIS, so earlier unread commands are
                // kept.
                using (StreamWriter sw = new StreamWriter(Path.Combine(path, "buycmd.txt"), true, Encoding.GetEncoding("shift_jis")))
                {
                    // Empty or blank pieces, as in "a//b" or a trailing "/", are skipped.
                    foreach (string cmd in commands.Split('/'))
                    {
                        if (cmd.Trim() != "") sw.WriteLine(cmd.Trim());
                    }
                }
            }
            finally
            {
                // finally removes the marker even when writing throws.
                File.Delete(lck);
            }
        }
        public static void writeBuyCommandFile(string commands)
        {
            writeBuyCommandFile("", commands);
        }
        // 発注側と同じく、溜まったコマンドをbuycmd.txtからbuycmd.bakへ取り出す
        public static void extractBuyCommandFromFile()
        {
            if (!File.Exists("buycmd.txt")) return;
            // File.Move fails when the target exists, so the previous backup is deleted first;
            // Delete does nothing when there is none.
            File.Delete("buycmd.bak");
            // After the rename, new commands go into a fresh buycmd.txt.
            File.Move("buycmd.txt", "buycmd.bak");
        }

        // 経過時間の表示。detailなら一つ下の単位まで
        public static string timeBefore(TimeSpan span, bool detail = false)
        {
            // A negative span is shown as 0 minutes.
            if (span < TimeSpan.Zero) span = TimeSpan.Zero;
            // Example: 1 day 5 hours gives "1日5時間前" with detail and "1日前" without.
            if (1 <= span.TotalDays) return span.Days + "日" + (detail ? span.Hours + "時間" : "") + "前";
            if (1 <= span.TotalHours) return span.Hours + "時間" + (detail ? span.Minutes + "分" : "") + "前";
            // Under an hour only minutes are shown, even with detail, so under a minute reads
            // "0分前".
            return span.Minutes + "分前";
        }

        // メモは空白区切りの記事なので一件一行にし、widthより長い行は折り返す
        public static string replaceSpaceToReturn(string text, int width)
        {
            List<string> lines = new List<string>();
            foreach (string word in text.Split(' '))
            {
                string w = word;
                // Example: width 4 turns "abcdefghij" into "abcd", "efgh", "ij".
                for (; width < w.Length; w = w.Substring(width)) lines.Add(w.Substring(0, width));
                // Empty words from repeated spaces produce no line.
                if (w != "") lines.Add(w);
            }
            return string.Join("\r\n", lines);
        }

        // 東証の立会時間。昼休みも取引中(Open)とする
        static readonly TimeSpan MarketOpenTime = new TimeSpan(9, 0, 0), MarketCloseTime = new TimeSpan(15, 0, 0);

        /// <summary>
        /// A Tokyo exchange trading day: not a weekend, not 12/31 to 1/3, not a national holiday.
        /// </summary>
        internal static bool isMarketOpenDay(DateTime d)
        {
            if (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday) return false;
            // Year-end and New Year closing days.
            if ((d.Month == 12 && d.Day == 31) || (d.Month == 1 && d.Day <= 3)) return false;
            if (isNationalHoliday(d)) return false;
            // 国民の休日（祝日に挟まれた日）
            if (isNationalHoliday(d.AddDays(-1)) && isNationalHoliday(d.AddDays(1))) return false;
            // 振替休日（日曜の祝日から続く祝日の翌日）
            for (DateTime p = d.AddDays(-1); isNationalHoliday(p); p = p.AddDays(-1))
            {
                if (p.DayOfWeek == DayOfWeek.Sunday) return false;
            }
            return true;
        }
        // 国民の祝日（春分・秋分は1980～2099年の近似式）
        static bool isNationalHoliday(DateTime d)
        {
            int y = d.Year, day = d.Day;
            // Non-zero only on Mondays and gives which Monday of the month it is. Example: Monday
            // 1/8 is the 2nd.
            int nthMonday = d.DayOfWeek == DayOfWeek.Monday ? (day - 1) / 7 + 1 : 0;
            // Leap-year correction for the equinox formulas.
            int equinoxShift = (y - 1980) / 4;
            switch (d.Month)
            {
                case 1: return day == 1 || nthMonday == 2;
                case 2: return day == 11 || (day == 23 && 2020 <= y);
                // Example 2024: 20.8431 + 0.242194*44 = 31.4996, truncated to 31, minus 11 gives
                // March 20.
                case 3: return day == (int)(20.8431 + 0.242194 * (y - 1980)) - equinoxShift;
                case 4: return day == 29;
                case 5: return 3 <= day && day <= 5;
                case 7: return nthMonday == 3;
                case 8: return day == 11;
                // Example 2024: 23.2488 + 10.6565 = 33.9053, 33 minus 11 gives September 22.
                case 9: return nthMonday == 3 || day == (int)(23.2488 + 0.242194 * (y - 1980)) - equinoxShift;
                case 10: return nthMonday == 2;
                case 11: return day == 3 || day == 23;
                // The December 23 holiday ends after 2018 and the February 23 one starts in 2020.
                case 12: return day == 23 && y <= 2018;
            }
            // Months with no case, such as June, have no holiday.
            return false;
        }
        // dから開場日までstep日ずつ動かす（dが開場日ならd）
        internal static DateTime openDayFrom(DateTime d, int step)
        {
            while (!isMarketOpenDay(d)) d = d.AddDays(step);
            // The sign of step chooses the direction; a zero step would never leave a closed day.
            return d;
        }
        // d1:今日、d2:今日が開場日なら今日、違えば直前の開場日、d3:翌開場日（いずれも0時）
        public static void marketOpenDay(ref DateTime d1, ref DateTime d2, ref DateTime d3)
        {
            d1 = DateTime.Today;
            // Example: on a Saturday, d2 is the Friday and d3 the following Monday if that is a
            // trading day.
            d2 = openDayFrom(d1, -1);
            d3 = openDayFrom(d1.AddDays(1), 1);
        }
        // days開場日前の日付（0時）
        public static DateTime marketOpenDayBefore(int days)
        {
            DateTime d = DateTime.Today;
            // Each round steps back at least one day before finding a trading day. Example: on
            // Monday, days 1 gives the previous Friday; days 0 gives today even when closed.
            for (int i = 0; i < days; i++) d = openDayFrom(d.AddDays(-1), -1);
            return d;
        }
        public static void setMarketOpenTime()
        {
            // 立会時間は固定(MarketOpenTime～MarketCloseTime)なので、日ごとに設定し直すものはない
        }
        public static MarketStatus getMarketStatus()
        {
            return getMarketStatus(DateTime.Now);
        }
        internal static MarketStatus getMarketStatus(DateTime now)
        {
            if (!isMarketOpenDay(now)) return MarketStatus.Holiday;
            // The lunch break counts as Open, and exactly 15:00 is already Close.
            if (now.TimeOfDay < MarketOpenTime) return MarketStatus.BeforeOpen;
            if (now.TimeOfDay < MarketCloseTime) return MarketStatus.Open;
            return MarketStatus.Close;
        }

        public static void SaveToBinaryFile(object obj, string path)
        {
            // FileMode.Create creates the file or truncates an existing one.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                // Every object in the graph must be serializable or Serialize throws.
                new BinaryFormatter().Serialize(fs, obj);
            }
        }
        public static object LoadFromBinaryFile(string path)
        {
            // A missing file throws; the caller casts the returned object.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return new BinaryFormatter().Deserialize(fs);
            }
        }

        // "05日FS…"のように最終開場日の日付で始まる記事を行末まで強調する
        public static string emphasisNewsDate(string text, int day)
        {
            // (?m) lets ^ match at each line start. The lookbehind requires line start, whitespace
            // or a comma before the two-digit day, and $0 wraps the whole match. Example: day 5
            // highlights "05日…" to the end of that line.
            return Regex.Replace(text, "(?m)(?<=^|[\\s,])" + day.ToString("00") + "日[^\r\n]*", GoodStartTag + "$0" + GoodEndTag);
        }

        /// <summary>
        /// Statistics of the newest days entries (all when days is 0 or less; from yesterday when
        /// the first entry is today's): volume mean and sigma, high, low, close mean and sigma,
        /// yesterday's volume; then count, close mean, high and low of the whole history. days
        /// gets the count used. Without entries nothing is set.
        /// </summary>
        public static void calcHistStat(List<StockHist> h, string sCode, string sName, ref int days, ref int avePs, ref int sigmaPs,
                        ref double high, ref double low, ref double avePrice, ref double sigmaPrice, ref int yestPs, ref int nAll,
                        ref double aveAll, ref double highAll, ref double lowAll)
        {
            if (h == null) return;
            // The newest entry is skipped only when its date is exactly today's yyyyMMdd text.
            int from = (0 < h.Count && h[0].date == DateTime.Now.ToString("yyyyMMdd")) ? 1 : 0;
            // Example: 30 entries including today and days 20 give n = min(20, 29) = 20, using
            // entries 1..20; days 0 uses all 29.
            int n = Math.Min(days <= 0 ? h.Count : days, h.Count - from);
            // With nothing to use, every ref value keeps the caller's value.
            if (n <= 0) return;
            double sumPs = 0, sumPs2 = 0, sumPrice = 0, sumPrice2 = 0;
            high = double.MinValue;
            low = double.MaxValue;
            for (int i = from; i < from + n; i++)
            {
                sumPs += h[i].performStocks;
                // Multiplying as double keeps large volumes from overflowing int.
                sumPs2 += (double)h[i].performStocks * h[i].performStocks;
                sumPrice += h[i].end;
                sumPrice2 += (double)h[i].end * h[i].end;
                high = Math.Max(high, h[i].high);
                low = Math.Min(low, h[i].low);
            }
            days = n;
            avePs = (int)(sumPs / n);
            // Variance is the mean of squares minus the squared mean, clamped at 0 because
            // rounding can push it slightly negative.
            sigmaPs = (int)Math.Sqrt(Math.Max(0, sumPs2 / n - (sumPs / n) * (sumPs / n)));
            avePrice = sumPrice / n;
            sigmaPrice = Math.Sqrt(Math.Max(0, sumPrice2 / n - avePrice * avePrice));
            // The first entry used: yesterday when today's entry was skipped, otherwise the
            // newest.
            yestPs = h[from].performStocks;

            double sumAll = 0;
            highAll = double.MinValue;
            lowAll = double.MaxValue;
            // The whole-history figures include today's entry and ignore days.
            foreach (StockHist sh in h)
            {
                sumAll += sh.end;
                highAll = Math.Max(highAll, sh.high);
                lowAll = Math.Min(lowAll, sh.low);
            }
            nAll = h.Count;
            aveAll = sumAll / h.Count;
        }

        // 貸借倍率(買残÷売残)
        public static string makeSellBuyMagString(string date, double buy, double sell, ref double mag)
        {
            // With no sell balance mag keeps its previous value. Example: buy 300, sell 200 gives
            // "1.50".
            if (sell == 0) return "－";
            mag = buy / sell;
            return mag.ToString("0.00");
        }
        /// <summary>
        /// Form1.makeTrustSellString_Old with the previous point's date: the loan balance as a
        /// percentage of that day's volume, and its change since pastDate (none without one).
        /// </summary>
        public static string makeTrustSellString(string date, double cur, string pastDate, double past, List<StockHist> h, ref int techFound)
        {
            // Without a previous point the change is taken as 0.
            double diff = pastDate == "" ? 0 : cur - past;

            StockHist sh = findStockHist(h, date);
            if (sh == null)
                return "";
            if (sh.performStocks == 0)
                return "出来高が0";

            // The int cast truncates toward zero. Example: balance 30000, change -4000, volume
            // 150000 gives 20 and -2 (from -2.67), shown yellow and pink with techFound 1.
            int subPercent = (int)(cur * 100 / sh.performStocks);
            int sub5SessionPercent = (int)(diff * 100 / sh.performStocks);

            // 残高率15%以上を黄色、変化±2%以上を桃色(減)・水色(増)
            int thr1 = 15;
            int thr2 = 2;
            string open1 = "", close1 = "", open2 = "", close2 = "";
            if (thr1 <= subPercent)
            {
                open1 = NoticeStartTag;
                close1 = NoticeEndTag;
            }
            if (sub5SessionPercent <= -thr2)
            {
                open2 = AlertStartTag;
                close2 = AlertEndTag;
            }
            else if (thr2 <= sub5SessionPercent)
            {
                open2 = GoodStartTag;
                close2 = GoodEndTag;
            }

            // 0 means no signal, 1 a high balance that fell and 2 a high balance that rose.
            techFound = 0;
            if (thr1 <= subPercent && sub5SessionPercent <= -thr2)
                techFound = 1;
            else if (thr1 <= subPercent && thr2 <= sub5SessionPercent)
                techFound = 2;
            return open1 + subPercent + "%" + close1 + "(" + open2 + sub5SessionPercent.ToString("+0;-0;0") + "%" + close2 + ")";
        }

        // h[start]から新しい順count件の高値の最高と安値の最安。件数が足りなければfalse
        public static bool getMaxAndMin(List<StockHist> h, int start, int count, ref int max, ref int min)
        {
            // max and min are only widened from the caller's values, so the caller must seed them.
            if (h == null || count <= 0 || h.Count < start + count) return false;
            for (int i = start; i < start + count; i++)
            {
                max = Math.Max(max, h[i].high);
                min = Math.Min(min, h[i].low);
            }
            return true;
        }
        // h[start]からcount件(ある分)の終値の平均と標準偏差。thirdは使われていないので触らない
        public static void getAveAndSigma(List<StockHist> h, int start, int count, ref double ave, ref double sigma, ref double third)
        {
            double sum = 0, sum2 = 0;
            int n = 0;
            for (int i = start; h != null && i < start + count && i < h.Count; i++, n++)
            {
                sum += h[i].end;
                sum2 += (double)h[i].end * h[i].end;
            }
            // Without entries ave and sigma keep the caller's values.
            if (n == 0) return;
            ave = sum / n;
            sigma = Math.Sqrt(Math.Max(0, sum2 / n - ave * ave));
        }

        public static int countString(string text, string word)
        {
            int count = 0;
            // An empty word would match at every index and never end the loop.
            if (word == "") return 0;
            // Matches do not overlap, because each search resumes after the previous match.
            // Example: "aaaa" and "aa" count 2.
            for (int i = text.IndexOf(word, StringComparison.Ordinal); 0 <= i; i = text.IndexOf(word, i + word.Length, StringComparison.Ordinal))
                count++;
            return count;
        }

        static double midPrice(StockHist sh)
        {
            return (sh.high + sh.low) / 2.0;
        }
        // i日の高値安値の平均が二又は三日前より高い
        static bool midRising(List<StockHist> h, int i)
        {
            // h is newest first, so i+2 and i+3 are older days; too short a history gives false.
            return i + 3 < h.Count && (midPrice(h[i + 2]) < midPrice(h[i]) || midPrice(h[i + 3]) < midPrice(h[i]));
        }
        static int countDays(List<StockHist> h, int i, int days, Predicate<StockHist> cond)
        {
            int n = 0;
            // Callers must ensure i+days is within the list; checkTechnique checks counts before
            // each call.
            for (int j = i; j < i + days; j++) if (cond(h[j])) n++;
            return n;
        }
        /// <summary>
        /// Detects on h[index] the short-term signals of the settings panel (陽線デイトレ, 激動デイトレ,
        /// スイング), each suffixed 高 when the day closed at or above the day before, else 安.
        /// With a table, a fired signal also records how buying at that close or the next open
        /// would have ended (needs index 1 or more, the newer entries).
        /// </summary>
        public static bool checkTechnique(string label, List<StockHist> h, int index, ref string msg, Hashtable backTestHt,
                        List<string> fired, int yosenDaytrL, int gekiDaytrL, int swingL, int swingH)
        {
            // Every signal needs five entries from index; the two day-trade signals need ten.
            if (h == null || h.Count < index + 5) return false;
            int i = index;
            List<string> found = new List<string>();
            if (i + 10 <= h.Count)
            {
                // At least 9 of the 10 days h[i]..h[i+9] must reach the yosenDaytrL volatility.
                bool wild = countDays(h, i, 10, sh => yosenDaytrL <= volatility(sh)) >= 9;
                // It also needs 7 of those 10 days closing above the open, a rising previous day
                // with a rising mid price, and a rising signal day.
                if (wild && countDays(h, i, 10, sh => sh.start < sh.end) >= 7
                    && h[i + 1].start < h[i + 1].end && midRising(h, i + 1) && h[i].start < h[i].end)
                    found.Add("陽線デイトレ");
                if (countDays(h, i, 10, sh => gekiDaytrL <= volatility(sh)) >= 9 && midRising(h, i))
                    found.Add("激動デイトレ");
            }
            // All five days must lie within swingL..swingH and close above the open; the
            // five-entry check keeps midRising(h, i+1) in range.
            if (countDays(h, i, 5, sh => swingL <= volatility(sh) && volatility(sh) <= swingH && sh.start < sh.end) == 5
                && midRising(h, i + 1))
                found.Add("スイング");
            if (found.Count == 0) return false;

            // h[i+1] is the previous day. Example: closes 1000 then 1000 give 高.
            string suffix = h[i + 1].end <= h[i].end ? "高" : "安";
            // msg is reset only when a signal fired; otherwise the caller's text stays.
            msg = "";
            foreach (string f in found)
            {
                fired.Add(f + suffix);
                msg += (msg == "" ? "" : "、") + f + suffix;
                // Outcomes read h[i-1], the following day, so the newest entry cannot be
                // backtested.
                if (backTestHt != null && 1 <= i) recordBackTest(backTestHt, f + suffix, h, i);
            }
            return true;
        }
        static void recordBackTest(Hashtable backTestHt, string key, List<StockHist> h, int i)
        {
            // Counters are created on first use and keyed by the signal name with its suffix.
            BackTest bt = (BackTest)backTestHt[key];
            if (bt == null)
            {
                bt = new BackTest();
                bt.key = key;
                backTestHt[key] = bt;
            }
            bt.nTotal++;
            // Buying at the signal day's close or at the next day's open.
            double buyEnd = h[i].end, nextStart = h[i - 1].start;
            addTrade(buyEnd, nextStart, ref bt.winBESS, ref bt.loseBESS, ref bt.sumRateBESS);
            addTrade(buyEnd, h[i - 1].end, ref bt.winBESE, ref bt.loseBESE, ref bt.sumRateBESE);
            addTrade(nextStart, h[i - 1].end, ref bt.winBSSE, ref bt.loseBSSE, ref bt.sumRateBSSE);
            // The three-day timings need h[i-3], so for i of 1 or 2 only nTotal and the next-day
            // timings grow.
            if (i < 3) return;
            addTrade(buyEnd, h[i - 3].end, ref bt.winBES3, ref bt.loseBES3, ref bt.sumRateBES3);
            addTrade(nextStart, h[i - 3].end, ref bt.winBSS3, ref bt.loseBSS3, ref bt.sumRateBSS3);
        }
        static void addTrade(double buy, double sell, ref int win, ref int lose, ref double sumRate)
        {
            // A non-positive buy price is not counted as a trade.
            if (buy <= 0) return;
            double rate = (sell - buy) * 100 / buy;
            // A zero change counts as a loss. Example: buy 1000, sell 1010 adds 1.0 and a win.
            if (0 < rate) win++; else lose++;
            sumRate += rate;
        }

        // 他のプロセスが持ったまま終了した(Abandoned)場合も所有できている
        public static bool mutexWaitOne(ref Mutex m)
        {
            try
            {
                // Waits up to 5 seconds; false means the mutex was not acquired.
                return m.WaitOne(5000);
            }
            catch (AbandonedMutexException)
            {
                // This exception is thrown after the wait has acquired the mutex, so the caller
                // owns it.
                return true;
            }
        }

        // dateの日から古い方へdays日の平均出来高。データが足りなければ-1
        public static int getAvePerformedStocksFromeDate(List<StockHist> h, string date, int days)
        {
            StockHist sh = findStockHist(h, date);
            // A missing date or a non-positive days gives -1.
            if (sh == null || days <= 0) return -1;
            int from = h.IndexOf(sh);
            // Example: the date at index 2 with days 5 needs at least 7 entries and averages
            // entries 2..6.
            if (h.Count < from + days) return -1;
            long sum = 0;
            // Summing in long keeps large volumes from overflowing.
            for (int i = from; i < from + days; i++) sum += h[i].performStocks;
            return (int)(sum / days);
        }
        // "2013/04/26"も"20130426"も同じ日として探す
        public static StockHist findStockHist(List<StockHist> h, string date)
        {
            if (h == null) return null;
            string key = dateKey(date);
            // Entries with no date are skipped, and the first match in list order is returned.
            return h.Find(sh => sh.date != null && dateKey(sh.date) == key);
        }

        // 全角英数字だけを半角にする（／などの記号はそのまま）
        public static string abc123ToHankaku(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                bool zen = ('Ａ' <= c && c <= 'Ｚ') || ('ａ' <= c && c <= 'ｚ') || ('０' <= c && c <= '９');
                // Full-width letters and digits sit 0xFEE0 above their ASCII forms. Example: 'Ａ'
                // becomes 'A'.
                sb.Append(zen ? (char)(c - 0xFEE0) : c);
            }
            return sb.ToString();
        }

        // WebBrowserコントロールをIE11モードで表示させる（Windowsだけ。Monoには該当のエンジンがない）
        public static void setWBCtrlToV11()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
            {
                // The value is set under the current user and named by the running executable, so
                // renaming the program drops the setting.
                key.SetValue(Process.GetCurrentProcess().ProcessName + ".exe", 11001, RegistryValueKind.DWord);
            }
        }
    }
}
