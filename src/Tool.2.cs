using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace CheckStock
{
    public static partial class Tool
    {
        /// <summary>
        /// 環境変数CHECKSTOCK_SITEにスタンドイン(stubs/sitestub.py)のアドレスがあれば、サイトのURLを
        /// そこへ向ける。ホスト、パス、クエリはそのまま残す。
        /// 例: http://127.0.0.1:8800 なら https://kabutan.jp/stock/?code=7203 は
        /// http://127.0.0.1:8800/kabutan.jp/stock/?code=7203 になる。
        /// </summary>
        public static string siteUrl(string url)
        {
            string site = Environment.GetEnvironmentVariable("CHECKSTOCK_SITE");
            if (string.IsNullOrEmpty(site)) return url;
            int i = url.IndexOf("://");
            if (i < 0 || !url.StartsWith("http")) return url;
            return site.TrimEnd('/') + "/" + url.Substring(i + 3);
        }

        /// <summary>
        /// URLの中身をバイト列で得る。404等の失敗はnull。ワーカースレッドからも呼ばれる。
        /// </summary>
        static byte[] httpGetBytes(string url, int timeoutSec)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(siteUrl(url));
                req.UserAgent = "Mozilla/5.0 (Windows NT 10.0; Trident/7.0; rv:11.0) like Gecko";
                req.Timeout = timeoutSec * 1000;
                req.ReadWriteTimeout = timeoutSec * 1000;
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                using (Stream st = res.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    st.CopyTo(ms);
                    return ms.ToArray();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// ページを指定のエンコーディングで読む。失敗(404エラー等)や空の応答はnull。
        /// </summary>
        public static string httpGet(string url, Encoding enc)
        {
            return httpGet(url, enc, 30);
        }

        /// <summary>
        /// nはタイムアウト秒。ページ送りで404まで読む所で早く諦める為に使う。
        /// </summary>
        public static string httpGet(string url, Encoding enc, int n)
        {
            byte[] bs = httpGetBytes(url, n);
            if (bs == null || bs.Length == 0) return null;
            return enc.GetString(bs);
        }

        /// <summary>
        /// アクセス過多のページ(busyMessageを含む)なら時間を置いて読み直す。それでも駄目ならnull。
        /// </summary>
        public static string httpGetErrorRecovery(string url, Encoding enc, string busyMessage)
        {
            for (int i = 0; i < 3; i++)
            {
                if (0 < i) Thread.Sleep(3000);
                string html = httpGet(url, enc);
                if (html == null) return null;
                if (html.IndexOf(busyMessage) < 0) return html;
            }
            return null;
        }

        /// <summary>
        /// URLの内容をそのままファイルに保存する。
        /// </summary>
        public static bool saveNetFile(string url, string localPath)
        {
            byte[] bs = httpGetBytes(url, 30);
            if (bs == null) return false;
            try
            {
                File.WriteAllBytes(localPath, bs);
                return true;
            }
            catch
            {
                return false;
            }
        }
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
        public static void readTrustDataWhenRequired(bool b, Form1 f) { throw new NotImplementedException(); }
        public static void getStopHistory(int days, bool b, Form1 f) { throw new NotImplementedException(); }
        public static void readStockRatioAndOnedaySell(Form1 f) { throw new NotImplementedException(); }
    }
}
