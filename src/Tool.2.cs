using System;
using System.Collections.Generic;
using System.Text;

namespace CheckStock
{
    public static partial class Tool
    {
        public static string httpGet(string url, Encoding enc) { throw new NotImplementedException(); }
        public static string httpGet(string url, Encoding enc, int n) { throw new NotImplementedException(); }
        public static string httpGetErrorRecovery(string url, Encoding enc, string busyMessage) { throw new NotImplementedException(); }
        public static bool saveNetFile(string url, string localPath) { throw new NotImplementedException(); }
        public static List<StockHist> yahooHistory(StockItem si, DateTime dt, MarketStatus ms, int n = 3) { throw new NotImplementedException(); }
        public static void historyWithCurrentUpdate(StockItem si, ref List<StockHist> h, DateTime lastUsed, MarketStatus status) { throw new NotImplementedException(); }
        public static void yahooCreditHistory(StockItem si, DateTime dt, ref int sell, ref int buy) { throw new NotImplementedException(); }
        public static bool getRealTimePriceFromYahoo(string code, ref int cur, ref int last, ref int start, ref int high, ref int low, ref int volume) { throw new NotImplementedException(); }
        public static bool getRealTimePriceFromMatsui_(string code, string matsuiMyCode, ref string sType, ref double cur, ref double last, ref double start, ref double high, ref double low, ref int volume, ref int sUnit, ref double sellPrice, ref double sellStocks, ref double buyPrice, ref double buyStocks, ref string kehaiBuy, ref string kehaiSell) { throw new NotImplementedException(); }
        public static void updateTrustHistoryFromNishokin(StockItem si, string matsuiMyCode) { throw new NotImplementedException(); }
        public static void setNishokinSokuhoToTrustData(string matsuiMyCode, string code) { throw new NotImplementedException(); }
        public static string gyakuhibu(string sCode, bool detail) { throw new NotImplementedException(); }
        public static void readHibiKohyo() { throw new NotImplementedException(); }
        public static void loadStopData(ref DateTime lastStoredDate) { throw new NotImplementedException(); }
        public static string getStopData(string code) { throw new NotImplementedException(); }
        public static string getStopData(string code, ref int nStopHigh, ref int other) { throw new NotImplementedException(); }
        public static StockHolder getStockHolderNew(string code) { throw new NotImplementedException(); }
        public static StockHolder getStockHolderOld(string code) { throw new NotImplementedException(); }
        public static double getZandakaByNonSpecNStock(StockItem si) { throw new NotImplementedException(); }
        public static double getZandakaByNonSpecNStock(string sCode, int creditBuy, int creditSell) { throw new NotImplementedException(); }
        public static double getZandakaByFloatNStock(StockItem si) { throw new NotImplementedException(); }
        public static string getDebtCreditAndStockRatio(string code, string sType) { throw new NotImplementedException(); }
        public static void getClosingDateHtml(ref string closingDateHtml) { throw new NotImplementedException(); }
        public static string getChartTable(string code) { throw new NotImplementedException(); }
    }
}
