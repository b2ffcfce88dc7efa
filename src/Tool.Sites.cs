/*
 * Downloads stock pages over HTTP and scrapes them with regular expressions into price histories,
 * current quotes, weekly margin balances, lending-fee data, stop-limit counts and shareholder
 * ratios. It writes the results onto the caller's objects or into static tables, each guarded by
 * its own lock object. Every network read goes through httpGetBytes, which routes the URL through
 * siteUrl and turns any failure into null. Downstream parsers see a null page as a page with no
 * rows. Table pages are flattened by tableRows into cell text, then read by column position or,
 * through labelCell, by the label cell before a value. Some pages and lists are cached as files
 * under data/, and the daily-announced and holder tables are built aside and swapped in whole.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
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
            // The variable is read on every call, so changing it takes effect on the next fetch
            // without restarting.
            string site = Environment.GetEnvironmentVariable("CHECKSTOCK_SITE");
            if (string.IsNullOrEmpty(site)) return url;
            // Only URLs that start with "http" and contain "://" are rewritten; anything else,
            // such as a relative path, passes through unchanged.
            int i = url.IndexOf("://");
            if (i < 0 || !url.StartsWith("http")) return url;
            // Trailing slashes on the base are trimmed so the joined URL has exactly one slash
            // before the original host.
            return site.TrimEnd('/') + "/" + url.Substring(i + 3);
        }

        /// <summary>
        /// URLの中身をバイト列で得る。404等の失敗はnull。ワーカースレッドからも呼ばれる。
        /// </summary>
        static byte[] httpGetBytes(string url, int timeoutSec)
        {
            try
            {
                // siteUrl is applied here, so page reads and saved files both follow the redirect.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(siteUrl(url));
                req.UserAgent = "Mozilla/5.0 (Windows NT 10.0; Trident/7.0; rv:11.0) like Gecko";
                // The same limit, in milliseconds, covers waiting for the response and each read
                // of the body; for example, 5 seconds becomes 5000.
                req.Timeout = timeoutSec * 1000;
                req.ReadWriteTimeout = timeoutSec * 1000;
                // GetResponse throws a WebException for non-success statuses such as 404, which
                // lands in the catch and becomes null, as do timeouts and network errors.
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                using (Stream st = res.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    // The whole body is buffered in memory before returning, so callers get either
                    // complete bytes or null.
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
            // 30 seconds is the default limit for ordinary page reads.
            return httpGet(url, enc, 30);
        }

        /// <summary>
        /// nはタイムアウト秒。ページ送りで404まで読む所で早く諦める為に使う。
        /// </summary>
        public static string httpGet(string url, Encoding enc, int n)
        {
            byte[] bs = httpGetBytes(url, n);
            // A zero-length body is reported as null, the same as a failed fetch, so parsers get
            // either text or null.
            if (bs == null || bs.Length == 0) return null;
            return enc.GetString(bs);
        }

        /// <summary>
        /// アクセス過多のページ(busyMessageを含む)なら時間を置いて読み直す。それでも駄目ならnull。
        /// </summary>
        public static string httpGetErrorRecovery(string url, Encoding enc, string busyMessage)
        {
            // At most three fetches, with 3-second pauses only before the second and third, so the
            // worst case sleeps 6 seconds.
            for (int i = 0; i < 3; i++)
            {
                if (0 < i) Thread.Sleep(3000);
                string html = httpGet(url, enc);
                // A failed fetch is not retried; only a page containing the busy text is fetched
                // again.
                if (html == null) return null;
                if (html.IndexOf(busyMessage) < 0) return html;
            }
            // Reached when the page still contained the busy text on the third try.
            return null;
        }

        /// <summary>
        /// URLの内容をそのままファイルに保存する。
        /// </summary>
        public static bool saveNetFile(string url, string localPath)
        {
            // Unlike httpGet, a zero-length body is not rejected here and produces an empty file.
            byte[] bs = httpGetBytes(url, 30);
            if (bs == null) return false;
            try
            {
                // Overwrites any existing file; I/O errors such as a missing data folder return
                // false instead of throwing.
                File.WriteAllBytes(localPath, bs);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Pages and cache files in Shift_JIS are decoded and written through this one helper, so a
        /// cached copy decodes the same way as a fresh download.
        /// </summary>
        static Encoding sjis()
        {
            return Encoding.GetEncoding("Shift_JIS");
        }
        // Form1の状態表示。Formが無ければ(テスト)何もしない
        static void printStatus(Form1 f, string s)
        {
            if (f != null) f.printStatus(s);
        }
        static bool isCode(string s)
        {
            // Exactly four characters: a digit, then three digits or uppercase letters, as in
            // "7203". Surrounding spaces fail the match, which is why callers trim first.
            return Regex.IsMatch(s, "^[0-9][0-9A-Z]{3}$");
        }
        // "1,234"や"1,234株"の数。読めなければ0
        static double toNumber(string s)
        {
            double d;
            // Takes the first number-like run anywhere in the text, so "特 1,234" gives 1234, and
            // "-" or null gives 0. Commas are dropped and the invariant culture makes "." the
            // decimal point.
            Match m = Regex.Match(s ?? "", "-?[0-9][0-9,]*(\\.[0-9]+)?");
            return m.Success && double.TryParse(m.Value.Replace(",", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }
        // "2013年4月24日"や"2013/4/24"を fmt ("yyyyMMdd"等) にする。日付でなければnull
        static string dateCell(string s, string fmt)
        {
            DateTime d;
            // The whole cell must be the date, with either 年/月/日 or slashes as separators;
            // "2013年4月24日" yields the groups 2013, 4 and 24.
            Match m = Regex.Match(s, "^(\\d{4})(?:年|/)(\\d{1,2})(?:月|/)(\\d{1,2})日?$");
            // Rebuilds the date as "2013/4/24" and parses it with "yyyy/M/d", which also rejects
            // impossible days such as 2013/2/30.
            if (!m.Success || !DateTime.TryParseExact(m.Groups[1].Value + "/" + m.Groups[2].Value + "/" + m.Groups[3].Value, "yyyy/M/d", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return null;
            // With "yyyyMMdd" the example becomes "20130424"; these zero-padded, fixed-width
            // strings sort correctly with CompareOrdinal, which the sorts and comparisons below
            // rely on.
            return d.ToString(fmt, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The text of each cell (tags removed) of each table row that has &lt;td&gt; or &lt;th&gt; cells.
        /// </summary>
        static List<List<string>> tableRows(string html)
        {
            List<List<string>> rows = new List<List<string>>();
            // The match is non-greedy with Singleline, so each row ends at the next </tr> even
            // across line breaks; null html gives an empty list.
            foreach (Match tr in Regex.Matches(html ?? "", "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            {
                List<string> cells = new List<string>();
                foreach (Match td in Regex.Matches(tr.Groups[1].Value, "<t[dh][^>]*>(.*?)</t[dh]>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                    cells.Add(Regex.Replace(td.Groups[1].Value, "<[^>]*>", "").Replace("&nbsp;", " ").Trim());
                // Rows without cells are dropped, so r[0] exists in every returned row.
                if (0 < cells.Count) rows.Add(cells);
            }
            return rows;
        }
        // <th>ラベル</th><td>値</td>の並びの値。無ければ""
        static string labelCell(List<List<string>> rows, string label)
        {
            // Scans rows in page order, left to right, and returns the cell right after the first
            // exact label match. A label in a row's last cell is never matched.
            foreach (List<string> r in rows)
            {
                for (int i = 0; i + 1 < r.Count; i++)
                {
                    if (r[i] == label) return r[i + 1];
                }
            }
            // Returns "" rather than null, so callers can pass the result straight to toNumber or
            // compare it without a null check.
            return "";
        }

        // Yahoo!ファイナンスの時系列ページのURL(期間はfrom～to)
        static string yahooHistoryUrl(string path, string code, DateTime from, DateTime to)
        {
            // Month and day are not zero-padded; for example, April 5 gives sm=4&sd=5. ".T" is
            // appended to the code.
            return "http://info.finance.yahoo.co.jp/history/" + path + "?code=" + code + ".T&sy=" + from.Year + "&sm=" + from.Month + "&sd=" + from.Day
                + "&ey=" + to.Year + "&em=" + to.Month + "&ed=" + to.Day;
        }

        /// <summary>
        /// Yahoo!ファイナンスの時系列 http://info.finance.yahoo.co.jp/history/?code=CODE.T&amp;sy=…&amp;ed=…&amp;tm=d&amp;p=N
        /// (1ページ20日分)をdtの日までnページ読む。行は 日付(2013年4月24日)、始値、高値、安値、終値、出来高、
        /// 調整後終値で、分割などの行は飛ばす。新しい順で返し、取れなければ空。yestLastは一つ古い行の終値。
        /// </summary>
        public static List<StockHist> yahooHistory(StockItem si, DateTime dt, MarketStatus ms, int n = 3)
        {
            List<StockHist> h = new List<StockHist>();
            // The range starts 31 days back per page, so n=3 asks for 93 days before dt; the page
            // number is appended inside the loop.
            string url = yahooHistoryUrl("", si.sCode, dt.AddDays(-31 * n), dt) + "&tm=d&p=";
            for (int p = 1; p <= n; p++)
            {
                int before = h.Count;
                // A failed page gives null html, which tableRows turns into no rows; that ends the
                // loop below.
                foreach (List<string> r in tableRows(httpGet(url + p, Encoding.UTF8)))
                {
                    string date = dateCell(r[0], "yyyyMMdd");
                    // Header rows and split or notice rows fail the date parse or have too few
                    // cells, so they are skipped.
                    if (date == null || r.Count < 6) continue;
                    StockHist sh = new StockHist();
                    sh.date = date;
                    // Values are truncated to int, so any fractional price loses its decimals.
                    sh.start = (int)toNumber(r[1]);
                    sh.high = (int)toNumber(r[2]);
                    sh.low = (int)toNumber(r[3]);
                    sh.end = (int)toNumber(r[4]);
                    sh.performStocks = (int)toNumber(r[5]);
                    h.Add(sh);
                }
                // Paging stops as soon as a page adds nothing, which avoids requesting pages past
                // the last one.
                if (h.Count == before) break;
            }
            // Sorts newest first by the yyyyMMdd string.
            h.Sort((a, b) => string.CompareOrdinal(b.date, a.date));
            // Each row's previous close is the close of the next older row; yestLast of the oldest
            // row is not set here.
            for (int i = 0; i + 1 < h.Count; i++) h[i].yestLast = h[i + 1].end;
            // Records that this history was taken while trading was open.
            if (ms == MarketStatus.Open) si._gotHistDuringMarketOpen = true;
            return h;
        }

        /// <summary>
        /// 現在の株価を含めた履歴にする。hが無ければYahooから取り、場中と引け後はsiの四本値と出来高を
        /// lastUsedの日の行として先頭に入れる(その日の行が既にあれば置き換える)。
        /// </summary>
        public static void historyWithCurrentUpdate(StockItem si, ref List<StockHist> h, DateTime lastUsed, MarketStatus status)
        {
            // With no history yet, three pages ending now are fetched; h is a ref, so the caller
            // keeps the list.
            if (h == null) h = yahooHistory(si, DateTime.Now, status, 3);
            // The top row is touched only during or after trading, and only when the current price
            // is positive.
            if ((status != MarketStatus.Open && status != MarketStatus.Close) || si.curPrice <= 0) return;
            string day = lastUsed.ToString("yyyyMMdd");
            StockHist sh = 0 < h.Count ? h[0] : null;
            // If the newest row is already later than lastUsed (for example "20130425" against
            // "20130424"), the quote is older than the history and nothing changes.
            if (sh != null && 0 < string.CompareOrdinal(sh.date, day)) return;
            // For the same day, that row's prices are overwritten; for older or empty history, a
            // new top row is inserted for the day.
            if (sh == null || sh.date != day)
            {
                sh = new StockHist();
                sh.date = day;
                // The previous close comes from the newest stored row, or from the quote's last
                // price when the history is empty.
                sh.yestLast = 0 < h.Count ? h[0].end : si.lastPrice;
                h.Insert(0, sh);
            }
            sh.end = si.curPrice;
            // A missing open (0) falls back to the current price.
            sh.start = 0 < si.startPrice ? si.startPrice : si.curPrice;
            sh.high = Math.Max(si.highPrice, si.curPrice);
            // The low ignores a zero lowPrice: low 0 with a current price of 1230 gives 1230,
            // while low 1200 with 1230 keeps 1200.
            sh.low = 0 < si.lowPrice ? Math.Min(si.lowPrice, si.curPrice) : si.curPrice;
            sh.performStocks = si.performStocks;
        }

        /// <summary>
        /// Yahoo!ファイナンスの信用残時系列 http://info.finance.yahoo.co.jp/history/margin/?code=CODE.T&amp;sy=…&amp;ed=…
        /// (週ごと)から、dtまでで最も新しい週の売残高と買残高(株)。行は 日付、売残高、前週比、買残高、前週比、
        /// 貸借倍率。取れなければそのまま。
        /// </summary>
        public static void yahooCreditHistory(StockItem si, DateTime dt, ref int sell, ref int buy)
        {
            // newest starts empty, so the first dated row passes the check below; last is dt as
            // yyyyMMdd.
            string newest = "", last = dt.ToString("yyyyMMdd");
            // Requests five weeks of weekly rows ending at dt.
            foreach (List<string> r in tableRows(httpGet(yahooHistoryUrl("margin/", si.sCode, dt.AddDays(-35), dt), Encoding.UTF8)))
            {
                string date = dateCell(r[0], "yyyyMMdd");
                // A row is kept only if its date is not after dt and is later than any row kept so
                // far, so the result is the newest week whatever the row order.
                if (date == null || r.Count < 4 || 0 < string.CompareOrdinal(date, last) || string.CompareOrdinal(date, newest) <= 0) continue;
                newest = date;
                // Sell balance is in column 1 and buy balance in column 3; column 2 is the
                // week-on-week change.
                sell = (int)toNumber(r[1]);
                buy = (int)toNumber(r[3]);
            }
        }

        // Yahooの詳細情報の値：<strong>1,230</strong>…<dt class="title">前日終値
        static double yahooDetail(string html, string label)
        {
            int i = html.IndexOf("<dt class=\"title\">" + label, StringComparison.Ordinal);
            // The value sits before its label, so the search runs backwards from the label to the
            // nearest <strong>.
            int s = i < 0 ? -1 : html.LastIndexOf("<strong>", i, StringComparison.Ordinal);
            int e = s < 0 ? -1 : html.IndexOf("</strong>", s, StringComparison.Ordinal);
            // 8 is the length of "<strong>"; if any marker is missing, the result is 0.
            return e < 0 ? 0 : toNumber(html.Substring(s + 8, e - s - 8));
        }
        /// <summary>
        /// Yahoo!ファイナンスの銘柄ページ http://stocks.finance.yahoo.co.jp/stocks/detail/?code=CODE の現在値
        /// (class="stoksPrice"のセル)と詳細情報(前日終値、始値、高値、安値、出来高)。現在値が無ければfalseでcurは0。
        /// 価格更新のワーカースレッドから同時に呼ばれるので、共有のものは使わない。
        /// </summary>
        public static bool getRealTimePriceFromYahoo(string code, ref int cur, ref int last, ref int start, ref int high, ref int low, ref int volume)
        {
            string html = httpGet("http://stocks.finance.yahoo.co.jp/stocks/detail/?code=" + code, Encoding.UTF8);
            string price = "";
            // cur is zeroed first, so a false return from any path leaves it at 0.
            cur = 0;
            // html is passed by ref to these helpers, so the detail lookups below search the html
            // as these calls leave it.
            if (!skipText(ref html, "stoksPrice", ">") || !parseText(ref html, ">", "<", ref price)) return false;
            cur = (int)toNumber(price);
            last = (int)yahooDetail(html, "前日終値");
            start = (int)yahooDetail(html, "始値");
            high = (int)yahooDetail(html, "高値");
            low = (int)yahooDetail(html, "安値");
            volume = (int)yahooDetail(html, "出来高");
            // A page that parses but shows no positive price returns false, while the other values
            // are still written.
            return 0 < cur;
        }

        // 気配値のセル。特別気配・連続約定気配なら"特 1,234"、"連 1,234"のように印が前に付く
        static double kehai(string cell, ref string mark)
        {
            // Only the first character is kept as the mark; toNumber skips the prefix and still
            // finds the number.
            mark = cell.StartsWith("特") || cell.StartsWith("連") ? cell.Substring(0, 1) : "";
            return toNumber(cell);
        }
        /// <summary>
        /// 松井証券(QUICK)の株価ページ http://qweb8.qhit.net/matsui/MYCODE/qzweb/quote.cgi?F=template/tp_kabu_kakaku&amp;QCODE=CODE/T
        /// (Shift_JIS)を読む。&lt;th&gt;ラベル&lt;/th&gt;&lt;td&gt;値&lt;/td&gt;の並びで、ラベルは 現在値、前日終値、始値、高値、安値、
        /// 出来高、売買単位、信用区分(貸借/信用/空)、売気配・買気配と売気配株数・買気配株数(株。千株にして返す)。
        /// 現在値の欄が無ければ(Myコード違い等)false。ワーカースレッドから同時に呼ばれる。
        /// </summary>
        public static bool getRealTimePriceFromMatsui_(string code, string matsuiMyCode, ref string sType, ref double cur, ref double last, ref double start, ref double high, ref double low, ref int volume, ref int sUnit, ref double sellPrice, ref double sellStocks, ref double buyPrice, ref double buyStocks, ref string kehaiBuy, ref string kehaiSell)
        {
            // A failed fetch gives no rows, so the current-price check below fails.
            List<List<string>> rows = tableRows(httpGet("http://qweb8.qhit.net/matsui/" + matsuiMyCode + "/qzweb/quote.cgi?F=template/tp_kabu_kakaku&QCODE=" + code + "/T", sjis()));
            string curCell = labelCell(rows, "現在値");
            // When the current price is missing, none of the ref arguments are written.
            if (curCell == "") return false;
            // The raw cell text is returned, for example 貸借.
            sType = labelCell(rows, "信用区分");
            cur = toNumber(curCell);
            last = toNumber(labelCell(rows, "前日終値"));
            start = toNumber(labelCell(rows, "始値"));
            high = toNumber(labelCell(rows, "高値"));
            low = toNumber(labelCell(rows, "安値"));
            volume = (int)toNumber(labelCell(rows, "出来高"));
            sUnit = (int)toNumber(labelCell(rows, "売買単位"));
            // Label matching is exact, so 売気配 does not pick up the 売気配株数 cell.
            sellPrice = kehai(labelCell(rows, "売気配"), ref kehaiSell);
            // Share counts become thousands; for example, 12,000 shares gives 12.
            sellStocks = toNumber(labelCell(rows, "売気配株数")) / 1000;
            buyPrice = kehai(labelCell(rows, "買気配"), ref kehaiBuy);
            buyStocks = toNumber(labelCell(rows, "買気配株数")) / 1000;
            return true;
        }

        // 銘柄コード→TrustData(逆日歩と日証金の残高6回分)。UIスレッドとワーカーの両方から引かれる
        static readonly object trustLock = new object();
        /// <summary>
        /// Entries are created and filled under trustLock in this file, and the same TrustData
        /// objects are shared by every caller.
        /// </summary>
        static readonly Dictionary<string, TrustData> trustTable = new Dictionary<string, TrustData>();
        /// <summary>
        /// Set once the lending-fee list has been parsed; later calls then skip re-reading the
        /// cached file.
        /// </summary>
        static bool trustRead = false;
        /// <summary>
        /// Cache of the lending-fee list; per-code balance pages are cached as data/jsf-CODE.html.
        /// </summary>
        const string JsfRentalFile = "data/jsf-gyakuhibu.html";
        // 6回分の項目名。TrustDataは1～6、StockItemの最新の申込日だけ番号なしのtrustSellDate
        static readonly string[] TrustPoint = { "trustSellDate", "trustBuy", "trustSell", "rentalPrice" };

        /// <summary>
        /// Gets or creates the entry, so the result is never null; callers here hold trustLock
        /// while calling it.
        /// </summary>
        static TrustData trustDataOf(string code)
        {
            TrustData td;
            if (!trustTable.TryGetValue(code, out td))
            {
                td = new TrustData();
                td.sCode = code;
                trustTable[code] = td;
            }
            return td;
        }
        /// <summary>
        /// Builds the field name from the item name plus the slot number, as in trustBuy3; on
        /// StockItem, slot 1 of trustSellDate maps to the unnumbered trustSellDate.
        /// </summary>
        static FieldInfo trustField(object o, string name, int i)
        {
            return o.GetType().GetField(o is StockItem && name == "trustSellDate" && i == 1 ? name : name + i);
        }
        // i回目(1が最新)を {申込日, 融資残, 貸株残, 逆日歩} にする
        static void setTrustPoint(TrustData td, int i, object[] v)
        {
            // v is in TrustPoint order: date string, financing balance, lending balance, fee text.
            // The boxed types must match the field types, or SetValue throws.
            for (int k = 0; k < TrustPoint.Length; k++) trustField(td, TrustPoint[k], i).SetValue(td, v[k]);
        }
        static object[] trustPoint(TrustData td, int i)
        {
            // Reads slot i's four values in the same order, ready to pass to setTrustPoint for
            // another slot.
            return Array.ConvertAll(TrustPoint, name => trustField(td, name, i).GetValue(td));
        }
        // 品貸料のセル。無い("-"や0)なら""
        static string rentalText(string cell)
        {
            // Returns the cell text unchanged when it holds a positive number; "0.05" stays, while
            // "-" or "0.00" becomes "".
            return 0 < toNumber(cell) ? cell : "";
        }

        /// <summary>
        /// 日証金の銘柄別貸借取引残高 http://www.jsf.co.jp/de/stock/data.php?target=balance&amp;div=%93%8C%8F%D8&amp;code=CODE
        /// (設定のリンク「貸借」と同じページ、Shift_JIS)の新しい方から6回分をTrustDataとsiに入れる。ページは
        /// data/jsf-CODE.htmlに取っておく(毎朝消される)。行は 申込日(2013/04/26)、融資新規、融資返済、融資残高、
        /// 貸株新規、貸株返済、貸株残高、差引残高、品貸料率。Myコードがあれば松井の日証金速報も足す。
        /// </summary>
        public static void updateTrustHistoryFromNishokin(StockItem si, string matsuiMyCode)
        {
            string file = "data/jsf-" + si.sCode + ".html";
            // A cached page is preferred; the site is fetched only when the file is absent.
            string html = File.Exists(file) ? File.ReadAllText(file, sjis()) : httpGet("http://www.jsf.co.jp/de/stock/data.php?target=balance&div=%93%8C%8F%D8&code=" + si.sCode, sjis());
            if (html == null) return;
            // Only fresh downloads are cached; a failed fetch returns above and creates no file.
            if (!File.Exists(file)) File.WriteAllText(file, html, sjis());
            // A data row needs all nine columns and a valid slash date in the first cell.
            List<List<string>> rows = tableRows(html).FindAll(r => 9 <= r.Count && dateCell(r[0], "yyyy/MM/dd") != null);
            // Sorts newest first by yyyyMMdd; r[0] is parsed again for each comparison.
            rows.Sort((a, b) => string.CompareOrdinal(dateCell(b[0], "yyyyMMdd"), dateCell(a[0], "yyyyMMdd")));
            lock (trustLock)
            {
                TrustData td = trustDataOf(si.sCode);
                // All six slots are written; slots beyond the available rows are cleared with "",
                // 0.0, 0.0 and "", so values from an earlier call cannot remain.
                for (int i = 0; i < 6; i++)
                {
                    // Columns 3, 6 and 8 hold the financing balance, the lending balance and the
                    // fee rate.
                    setTrustPoint(td, i + 1, i < rows.Count
                        ? new object[] { dateCell(rows[i][0], "yyyy/MM/dd"), toNumber(rows[i][3]), toNumber(rows[i][6]), rentalText(rows[i][8]) }
                        : new object[] { "", 0.0, 0.0, "" });
                }
            }
            // Called between the two locked sections; it takes trustLock itself, so its network
            // fetch runs without holding the lock.
            if (matsuiMyCode != "") setNishokinSokuhoToTrustData(matsuiMyCode, si.sCode);
            lock (trustLock)
            {
                TrustData td = trustDataOf(si.sCode);
                // Copies the six slots, including any newer slot just added by the quick report,
                // from the shared entry onto the item.
                for (int i = 1; i <= 6; i++)
                {
                    foreach (string name in TrustPoint) trustField(si, name, i).SetValue(si, trustField(td, name, i).GetValue(td));
                }
            }
        }

        /// <summary>
        /// 松井証券(QUICK)の日証金速報 http://qweb8.qhit.net/matsui/MYCODE/qzweb/quote.cgi?F=template/tp_kabu_nisshokin&amp;QCODE=CODE/T
        /// (テンプレート名は株価ページtp_kabu_kakakuに倣った)を、TrustDataの最新の回として足す。最新より新しい日なら
        /// 古い方へ一つずらす。ページは&lt;th&gt;ラベル&lt;/th&gt;&lt;td&gt;値&lt;/td&gt;の並びで 申込日、融資残高、貸株残高、品貸料率。
        /// </summary>
        public static void setNishokinSokuhoToTrustData(string matsuiMyCode, string code)
        {
            // A failed fetch yields no rows, so the date below is null and the method returns.
            List<List<string>> rows = tableRows(httpGet("http://qweb8.qhit.net/matsui/" + matsuiMyCode + "/qzweb/quote.cgi?F=template/tp_kabu_nisshokin&QCODE=" + code + "/T", sjis()));
            string date = dateCell(labelCell(rows, "申込日"), "yyyy/MM/dd");
            if (date == null) return;
            lock (trustLock)
            {
                TrustData td = trustDataOf(code);
                // Both dates are yyyy/MM/dd, so ordinal order matches date order.
                int cmp = string.CompareOrdinal(date, td.trustSellDate1);
                // A report older than the newest slot is ignored.
                if (cmp < 0) return;
                // For a newer date, slots 5→6 down to 1→2 are shifted, dropping the oldest, before
                // slot 1 is overwritten; for the same date, only slot 1 is overwritten. For
                // example, newest 2013/04/25 with a report for 2013/04/26 shifts once.
                for (int i = 6; 0 < cmp && 1 < i; i--) setTrustPoint(td, i, trustPoint(td, i - 1));
                setTrustPoint(td, 1, new object[] { date, toNumber(labelCell(rows, "融資残高")), toNumber(labelCell(rows, "貸株残高")), rentalText(labelCell(rows, "品貸料率")) });
            }
        }

        /// <summary>
        /// 日証金の品貸料率(逆日歩)一覧 http://www.jsf.co.jp/de/stock/data.php?target=pcsl (Shift_JIS、URLは
        /// 銘柄別残高のページと同じ形とした)を読み、逆日歩のある銘柄をTrustDataに入れる。ページはdata/jsf-gyakuhibu.html
        /// に取っておき(毎朝消される)、それがあって読んであれば何もしない。bは読み直し。
        /// 行は 適用日(2013/04/26)、コード、銘柄名、品貸料率(円)、品貸日数。
        /// </summary>
        public static void readTrustDataWhenRequired(bool b, Form1 f)
        {
            // Passing b forces a download even when the cache file exists.
            bool cached = File.Exists(JsfRentalFile) && !b;
            // Nothing is done when the cache exists and has already been parsed in this process.
            if (cached && trustRead) return;
            string html = cached ? File.ReadAllText(JsfRentalFile, sjis()) : httpGet("http://www.jsf.co.jp/de/stock/data.php?target=pcsl", sjis());
            if (html == null)
            {
                printStatus(f, "日証金の逆日歩一覧が取得できませんでした。");
                return;
            }
            // Only a fresh download overwrites the cache.
            if (!cached) File.WriteAllText(JsfRentalFile, html, sjis());
            int n = 0;
            lock (trustLock)
            {
                // Clears the list fields on every known entry first, so a code that has dropped
                // off the list loses its mark.
                foreach (TrustData td in trustTable.Values) td.sRentalPrice = td.sDate = td.sDays = "";
                foreach (List<string> r in tableRows(html))
                {
                    // Keeps only rows with a valid code in column 1 and a positive fee in column
                    // 3; header rows fail these checks.
                    if (r.Count < 5 || !isCode(r[1]) || rentalText(r[3]) == "") continue;
                    TrustData td = trustDataOf(r[1]);
                    td.sDate = r[0];
                    td.sRentalPrice = r[3];
                    td.sDays = r[4];
                    // Counts rows, so a code listed twice counts twice while its entry keeps the
                    // later row.
                    n++;
                }
                // Marked as read only after a successful parse.
                trustRead = true;
            }
            printStatus(f, "日証金 逆日歩銘柄：" + n + "件");
        }

        /// <summary>
        /// 逆日歩のある銘柄の印。falseは銘柄の前に付ける"●"、trueは後ろに付ける品貸料、適用日、日数と日々公表。
        /// 無ければ""。
        /// </summary>
        public static string gyakuhibu(string sCode, bool detail)
        {
            TrustData td;
            HibiInfo hi;
            // Each table is looked up under its own lock; the objects found are then read after
            // the locks are released.
            lock (trustLock) trustTable.TryGetValue(sCode, out td);
            lock (hibiLock) hibiTable.TryGetValue(sCode, out hi);
            bool has = td != null && td.sRentalPrice != "";
            if (!detail) return has ? "●" : "";
            // For example, fee "0.05" and days "2" give " ●逆日歩0.05円(…,2日)", followed by the
            // daily-announcement reason when the code is listed there.
            return (has ? " ●逆日歩" + td.sRentalPrice + "円(" + getDayStrFromDateStr(td.sDate) + "," + td.sDays + "日)" : "") + (hi != null ? " " + hi.reason : "");
        }

        static readonly object hibiLock = new object();
        /// <summary>
        /// Replaced whole by readHibiKohyo rather than edited, so a lookup sees either the old list
        /// or the new one.
        /// </summary>
        static Dictionary<string, HibiInfo> hibiTable = new Dictionary<string, HibiInfo>();
        /// <summary>
        /// 東証の日々公表銘柄 http://www.jpx.co.jp/markets/equities/margin-daily/ をHibiInfoの表にする。
        /// 読み方はForm1.readHibiOpenと同じ：「日々公表銘柄」の表の 銘柄名(a-left)、コード、指定日(a-center)。
        /// </summary>
        public static void readHibiKohyo()
        {
            string html = httpGet("http://www.jpx.co.jp/markets/equities/margin-daily/", Encoding.UTF8);
            string section = "", date = "";
            // Narrows to the text between the heading span and the end of its table; if the
            // heading is missing, the old table is kept.
            if (!parseText(ref html, "<span>日々公表銘柄</span>", "</table>", ref section)) return;
            Dictionary<string, HibiInfo> t = new Dictionary<string, HibiInfo>();
            HibiInfo hi = new HibiInfo();
            // Each record is three consecutive captures: the name after "a-left\">", then the code
            // and the date after the next two "a-center\">" markers. The loop ends at the first
            // incomplete record.
            while (parseText(ref section, "a-left\">", "<", ref hi.sName) && parseText(ref section, "a-center\">", "<", ref hi.sCode)
                && parseText(ref section, "a-center\">", "<", ref date))
            {
                hi.reason = "日々公表(" + date + ")";
                t[hi.sCode] = hi;
                // A fresh object is created per row because the dictionary holds references, and
                // the next captures would otherwise overwrite this entry.
                hi = new HibiInfo();
            }
            // The new table is swapped in under the lock.
            lock (hibiLock) hibiTable = t;
        }

        // ストップ高安の履歴。一行 "yyyyMMdd,コード,H(高)かL(安)"
        const string StopFile = "data/stophist.csv";
        static readonly object stopLock = new object();
        /// <summary>
        /// Null until the first load; it is rebuilt from the file on each load.
        /// </summary>
        static Dictionary<string, int[]> stopCount; // コード→{ストップ高の日数, ストップ安の日数}

        /// <summary>
        /// 保存したストップ高安の履歴を読み直し、lastStoredDateに最も新しい日を入れる(無ければそのまま)。
        /// </summary>
        public static void loadStopData(ref DateTime lastStoredDate)
        {
            lock (stopLock)
            {
                // A new dictionary is created on each load, so counts never double up across
                // reloads.
                stopCount = new Dictionary<string, int[]>();
                DateTime last = DateTime.MinValue, d;
                // A missing file gives empty counts and leaves lastStoredDate unchanged.
                foreach (string line in File.Exists(StopFile) ? File.ReadAllLines(StopFile) : new string[0])
                {
                    string[] a = line.Split(',');
                    // Lines with fewer than three fields or an unparsable date are skipped.
                    if (a.Length < 3 || !DateTime.TryParseExact(a[0], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) continue;
                    if (!stopCount.ContainsKey(a[1])) stopCount[a[1]] = new int[2];
                    // Any mark other than "H" counts as a low, and duplicate lines count twice.
                    stopCount[a[1]][a[2] == "H" ? 0 : 1]++;
                    if (last < d) last = d;
                }
                if (last != DateTime.MinValue) lastStoredDate = last;
            }
        }
        /// <summary>
        /// Returns the report text only; the counts are discarded.
        /// </summary>
        public static string getStopData(string code)
        {
            int high = 0, low = 0;
            return getStopData(code, ref high, ref low);
        }
        /// <summary>
        /// 保存した履歴でのストップ高の日数(nStopHigh)とストップ安の日数(other)、報告に足す" S高n回 S安m回"。
        /// 履歴に無い銘柄は""で、数はそのまま。
        /// </summary>
        public static string getStopData(string code, ref int nStopHigh, ref int other)
        {
            int[] n;
            lock (stopLock)
            {
                DateTime d = DateTime.MinValue;
                // Loads the file on first use; Monitor locks are reentrant, so loadStopData can
                // take stopLock again here.
                if (stopCount == null) loadStopData(ref d);
                if (!stopCount.TryGetValue(code, out n)) return "";
            }
            nStopHigh = n[0];
            other = n[1];
            // {3,0} gives " S高3回"; the low count is shown only when it is positive.
            return " S高" + n[0] + "回" + (0 < n[1] ? " S安" + n[1] + "回" : "");
        }
        // 一覧の<!-- ストップ高銘柄ここから -->～ここまでの銘柄コード(FLG=0&SC=コード")を一行ずつ足す
        static void stopLines(string html, string kind, string mark, DateTime d, StringBuilder sb)
        {
            string section = "", code = "";
            // Only the block between the start and end markers for this kind is scanned; each code
            // is taken up to the closing quote.
            if (!parseText(ref html, "<!-- ストップ" + kind + "銘柄ここから -->", "<!-- ストップ" + kind + "銘柄ここまで -->", ref section)) return;
            while (parseText(ref section, "FLG=0&SC=", "\"", ref code)) sb.Append(d.ToString("yyyyMMdd") + "," + code + "," + mark + "\r\n");
        }
        /// <summary>
        /// 今日までdays日の開場日のうち保存した日より新しい日の、ストップ高安の一覧を Traders Web
        /// http://www.traders.co.jp/domestic_stocks/domestic_market/stop_price/stop_price.asp?date=yyyyMMdd
        /// (Form1.readTradersStopが読む当日のページに日付を付けたもの)から読み、履歴に足す。bがfalseなら取り直す。
        /// </summary>
        public static void getStopHistory(int days, bool b, Form1 f)
        {
            DateTime last = DateTime.MinValue;
            // Without b, the history file is deleted so every day in the window is fetched again;
            // File.Delete does not throw when the file is absent.
            if (!b) File.Delete(StopFile);
            // last becomes the newest stored day, or stays MinValue when there is none.
            loadStopData(ref last);
            StringBuilder sb = new StringBuilder();
            // The window is days calendar days ending today; days = 5 runs from four days ago
            // through today.
            for (DateTime d = DateTime.Today.AddDays(1 - days); d <= DateTime.Today; d = d.AddDays(1))
            {
                // Days already stored and non-trading days make no request.
                if (d <= last || !isMarketOpenDay(d)) continue;
                printStatus(f, "ストップ高安の履歴を取得します：" + d.ToString("yyyy/MM/dd"));
                string html = httpGet("http://www.traders.co.jp/domestic_stocks/domestic_market/stop_price/stop_price.asp?date=" + d.ToString("yyyyMMdd"), sjis());
                stopLines(html, "高", "H", d, sb);
                stopLines(html, "安", "L", d, sb);
            }
            // Appends only the new lines; if no day was fetched, an empty string is appended.
            File.AppendAllText(StopFile, sb.ToString());
            // Reloads so the counts include the newly added days.
            loadStopData(ref last);
        }

        // 銘柄コード→株主の比率と一日信用(readStockRatioAndOnedaySellが作り直す)
        static readonly object holderLock = new object();
        /// <summary>
        /// Swapped in whole under holderLock by readStockRatioAndOnedaySell.
        /// </summary>
        static Dictionary<string, StockHolder> holderTable = new Dictionary<string, StockHolder>();
        static double ratioCell(string s)
        {
            // A cell with no digit, such as an empty one, becomes double.MinValue; readers treat
            // any negative value as unknown.
            return Regex.IsMatch(s, "[0-9]") ? toNumber(s) : double.MinValue;
        }
        /// <summary>
        /// 株主の比率(非公開機能 data/stockratio.csv、Shift_JIS、一行 "コード,銘柄名,信用区分(貸借/信用),発行済株数,
        /// 浮動株比率,特定株比率,外国人比率,投信比率,年金比率"、比率は%で空は不明)と、松井証券の一日信用の売り銘柄
        /// http://www.matsui.co.jp/service/d_margin/d_margin_list.csv (一行 "コード,銘柄名,区分"。data/d_margin_list.csv
        /// に取っておき、毎朝消される)を株主の表に読む。
        /// </summary>
        public static void readStockRatioAndOnedaySell(Form1 f)
        {
            Dictionary<string, StockHolder> t = new Dictionary<string, StockHolder>();
            string ratioFile = "data/stockratio.csv", marginFile = "data/d_margin_list.csv";
            // A missing ratio file gives no ratio rows, but the one-day list below is still read.
            foreach (string line in File.Exists(ratioFile) ? File.ReadAllLines(ratioFile, sjis()) : new string[0])
            {
                string[] a = line.Split(',');
                // A line needs all nine columns and a valid code.
                if (a.Length < 9 || !isCode(a[0].Trim())) continue;
                StockHolder sh = new StockHolder();
                sh.sCode = a[0].Trim();
                sh.sName = a[1].Trim();
                sh.sType = a[2].Trim();
                // An unknown share count is stored as long.MinValue; readers test for a count
                // above zero.
                sh.nStocks = Regex.IsMatch(a[3], "[0-9]") ? (long)toNumber(a[3]) : long.MinValue;
                sh.floatRatio = ratioCell(a[4]);
                sh.specificRatio = ratioCell(a[5]);
                sh.foreignRatio = ratioCell(a[6]);
                sh.trustRatio = ratioCell(a[7]);
                sh.pensionRatio = ratioCell(a[8]);
                t[sh.sCode] = sh;
            }
            // The list is downloaded only when no cached copy exists; a failure is reported, and
            // reading continues with whatever file exists.
            if (!File.Exists(marginFile) && !saveNetFile("http://www.matsui.co.jp/service/d_margin/d_margin_list.csv", marginFile))
                printStatus(f, "松井証券 一日信用の売り銘柄が取得できませんでした。");
            // nRatio is taken before one-day rows can add entries, so it counts ratio lines only.
            int nRatio = t.Count, n = 0;
            foreach (string line in File.Exists(marginFile) ? File.ReadAllLines(marginFile, sjis()) : new string[0])
            {
                string[] a = line.Split(',');
                StockHolder sh;
                if (a.Length < 2 || !isCode(a[0].Trim())) continue;
                // A code found only in the one-day list gets a new entry with no ratios.
                if (!t.TryGetValue(a[0].Trim(), out sh))
                {
                    sh = new StockHolder();
                    sh.sCode = a[0].Trim();
                    sh.sName = a[1].Trim();
                    t[sh.sCode] = sh;
                }
                sh.isOneDaySell = true;
                n++;
            }
            // The finished table replaces the old one in a single assignment under the lock.
            lock (holderLock) holderTable = t;
            printStatus(f, "株主比率：" + nRatio + "件、一日信用売り：" + n + "件");
        }

        // 無い(コードでない文字も)ならnull
        public static StockHolder getStockHolderNew(string code)
        {
            StockHolder sh;
            // Returns null when the code is not in the table.
            lock (holderLock) holderTable.TryGetValue(code, out sh);
            return sh;
        }
        // 旧い呼び名。同じ表を引く
        public static StockHolder getStockHolderOld(string code)
        {
            return getStockHolderNew(code);
        }

        public static double getZandakaByNonSpecNStock(StockItem si)
        {
            return getZandakaByNonSpecNStock(si.sCode, si.creditBuy, si.creditSell);
        }
        /// <summary>
        /// 買残-売残の、非特定株数(発行済×(1-特定株比率))に対する%。株数が分からなければ0。
        /// </summary>
        public static double getZandakaByNonSpecNStock(string sCode, int creditBuy, int creditSell)
        {
            StockHolder sh = getStockHolderNew(sCode);
            // An unknown (long.MinValue) or zero share count gives 0.
            if (sh == null || sh.nStocks <= 0) return 0;
            // An unknown specific ratio (double.MinValue) is clamped to 0. Example: 100,000,000
            // shares at 40% specific leaves 60,000,000.
            double nonSpec = sh.nStocks * (1 - Math.Max(0, sh.specificRatio) / 100);
            // Continuing the example, buy 1,200,000 and sell 300,000 give 900,000 × 100 /
            // 60,000,000 = 1.5.
            return nonSpec <= 0 ? 0 : (creditBuy - creditSell) * 100.0 / nonSpec;
        }
        // 買残-売残の、浮動株数(発行済×浮動株比率)に対する%。分からなければ0
        public static double getZandakaByFloatNStock(StockItem si)
        {
            StockHolder sh = getStockHolderNew(si.sCode);
            if (sh == null || sh.nStocks <= 0 || sh.floatRatio <= 0) return 0;
            // For example, 100,000,000 shares at 30% floating gives 30,000,000, so a balance of
            // 900,000 gives 3.0.
            return (si.creditBuy - si.creditSell) * 100.0 / (sh.nStocks * sh.floatRatio / 100);
        }

        static string ratioStr(string label, double ratio)
        {
            // A negative (unknown) ratio produces nothing; 12.34 gives " 浮動株12.3%".
            return 0 <= ratio ? " " + label + ratio.ToString("0.#") + "%" : "";
        }
        /// <summary>
        /// 銘柄詳細の最後の一行：信用区分(貸借、一日信用売り)と株主の比率、発行済株数。何も無ければ""。
        /// </summary>
        public static string getDebtCreditAndStockRatio(string code, string sType)
        {
            StockHolder sh = getStockHolderNew(code);
            // 貸借 status can come from the quote's type or from the holder table.
            string ret = 0 <= sType.IndexOf("貸") || (sh != null && 0 <= sh.sType.IndexOf("貸")) ? " 貸借銘柄" : "";
            if (sh != null)
            {
                ret += (sh.isOneDaySell ? " 一日信用売り可" : "") + ratioStr("浮動株", sh.floatRatio) + ratioStr("特定株", sh.specificRatio)
                    + ratioStr("外国人", sh.foreignRatio) + ratioStr("投信", sh.trustRatio) + ratioStr("年金", sh.pensionRatio)
                    + (0 < sh.nStocks ? " 発行済" + (sh.nStocks / 1e6).ToString("0.#") + "百万株" : "");
            }
            // A trailing CRLF is added only when there is text, so callers can append the result
            // without leaving a blank line.
            return ret == "" ? "" : ret + "\r\n";
        }

        // 決算日のhtml(株探の銘柄ページの一部)を詳細表示用に文字だけにする
        public static void getClosingDateHtml(ref string closingDateHtml)
        {
            // Tags become spaces, then each run of whitespace collapses to one space; leading and
            // trailing spaces remain.
            closingDateHtml = Regex.Replace(Regex.Replace(closingDateHtml ?? "", "<[^>]*>", " ").Replace("&nbsp;", " "), "\\s+", " ");
        }

        // レポート用の日足チャート画像の表(detailStockInfoと同じ画像)
        public static string getChartTable(string code)
        {
            // The code is inserted unescaped into both image URLs, displayed side by side at
            // widths 280 and 480.
            return "<table><tr><td><img src=\"http://chart.yahoo.co.jp/?code=" + code + ".T&tm=6m\" width=280></td>"
                + "<td><img src=\"http://www.kabudragon.com/chart/s=" + code + "/volb=1/ichimoku=1/e=000000.png\" width=480></td></tr></table>\r\n";
        }
    }
}
