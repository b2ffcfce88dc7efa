using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace CheckStock
{
    public static partial class Tool
    {
        public enum MarketStatus { Open, BeforeOpen, Close, Holiday }
        public const string GoodStartTag = "<font color=blue>", GoodEndTag = "</font>", NoticeStartTag = "<font color=green>", NoticeEndTag = "</font>", AlertStartTag = "<font color=red>", AlertEndTag = "</font>";
        public static bool parseText(ref string text, string startMark, string endMark, ref string value) { throw new NotImplementedException(); }
        public static bool skipText(ref string text, string startMark, string endMark = "") { throw new NotImplementedException(); }
        public static int getPriceWidth(int basePrice) { throw new NotImplementedException(); }
        public static int getPricehStep(double price) { throw new NotImplementedException(); }
        public static double getYobine(int price) { throw new NotImplementedException(); }
        public static void addFileToTop(string path, string text) { throw new NotImplementedException(); }
        public static string curPriceAndDiff(double cur, double basePrice) { throw new NotImplementedException(); }
        public static string getBackTestItemResult(Hashtable backTestHt, string label) { throw new NotImplementedException(); }
        public static string getBackTestResult(Hashtable backTestHt) { throw new NotImplementedException(); }
        public static void getDaytradeRateForDefinedDays(List<StockHist> h, int start, int days, int mode, out double rate) { throw new NotImplementedException(); }
        public static void geGuGdForDefinedDays(List<StockHist> h, int start, int days, int mode, out double rate) { throw new NotImplementedException(); }
        public static void getVolatilityHist(List<StockHist> h, int start, out double v) { throw new NotImplementedException(); }
        public static string getDayStrFromDateStr(string date) { throw new NotImplementedException(); }
        public static void writeBuyCommandFile(string path, string commands) { throw new NotImplementedException(); }
        public static void writeBuyCommandFile(string commands) { throw new NotImplementedException(); }
        public static void extractBuyCommandFromFile() { throw new NotImplementedException(); }
        public static string timeBefore(TimeSpan span, bool detail = false) { throw new NotImplementedException(); }
        public static string replaceSpaceToReturn(string text, int width) { throw new NotImplementedException(); }
        public static void marketOpenDay(ref DateTime d1, ref DateTime d2, ref DateTime d3) { throw new NotImplementedException(); }
        public static DateTime marketOpenDayBefore(int days) { throw new NotImplementedException(); }
        public static void setMarketOpenTime() { throw new NotImplementedException(); }
        public static MarketStatus getMarketStatus() { throw new NotImplementedException(); }
        public static void SaveToBinaryFile(object obj, string path) { throw new NotImplementedException(); }
        public static object LoadFromBinaryFile(string path) { throw new NotImplementedException(); }
        public static string emphasisNewsDate(string text, int day) { throw new NotImplementedException(); }
        public static void calcHistStat(List<StockHist> h, string sCode, string sName, ref int days, ref int avePs, ref int sigmaPs,
                        ref double high, ref double low, ref double avePrice, ref double sigmaPrice, ref int yestPs, ref int nAll,
                        ref double aveAll, ref double highAll, ref double lowAll) { throw new NotImplementedException(); }
        public static string makeSellBuyMagString(string date, double buy, double sell, ref double mag) { throw new NotImplementedException(); }
        public static string makeTrustSellString(string date, double cur, string pastDate, double past, List<StockHist> h, ref int techFound) { throw new NotImplementedException(); }
        public static bool getMaxAndMin(List<StockHist> h, int start, int count, ref int max, ref int min) { throw new NotImplementedException(); }
        public static void getAveAndSigma(List<StockHist> h, int start, int count, ref double ave, ref double sigma, ref double third) { throw new NotImplementedException(); }
        public static int countString(string text, string word) { throw new NotImplementedException(); }
        public static bool checkTechnique(string label, List<StockHist> h, int index, ref string msg, Hashtable backTestHt,
                        List<string> fired, int yosenDaytrL, int gekiDaytrL, int swingL, int swingH) { throw new NotImplementedException(); }
        public static bool mutexWaitOne(ref Mutex m) { throw new NotImplementedException(); }
        public static int getAvePerformedStocksFromeDate(List<StockHist> h, string date, int days) { throw new NotImplementedException(); }
        public static StockHist findStockHist(List<StockHist> h, string date) { throw new NotImplementedException(); }
        public static string abc123ToHankaku(string s) { throw new NotImplementedException(); }
        public static void setWBCtrlToV11() { throw new NotImplementedException(); }
    }
}
