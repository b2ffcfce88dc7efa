/*
 * Scrapes a stock's page on kabutan into a StockItem and builds HTML report text from it.
 * getBasicsFromKabutan finds values either in tables whose header row is followed by a value row,
 * or in label–value cells. It converts them with toNumber, ratioCell and okuYen and appends a
 * DayInfo to the item's history. The createReport overloads add chart images and, in the fullest
 * mode, a disclosure and news list to the caller's report string. The string overload first
 * resolves a code and fetches the basics.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace CheckStock
{
    public static partial class Tool
    {
        // "56兆2,345億円"や"123.4億円"を億円で。数字が無ければ-1
        static double okuYen(string s)
        {
            if (!Regex.IsMatch(s, "[0-9]")) return -1;
            // Only the first 兆 splits the text. For example, "56兆2,345億円" gives 56 × 10000 plus
            // the 2,345 that follows.
            int i = s.IndexOf("兆");
            return i < 0 ? toNumber(s) : toNumber(s.Substring(0, i)) * 10000 + toNumber(s.Substring(i + 1));
        }
        // 見出しの行(<th>PER</th><th>PBR</th>…)の次の行の、同じ列の値。無ければ""
        static string columnCell(List<List<string>> rows, string label)
        {
            // The first header row containing the label wins, and its cell is paired with the cell
            // at the same index one row below. With fewer than two rows, the loop does not run and
            // "" is returned.
            for (int r = 0; r + 1 < rows.Count; r++)
            {
                int i = rows[r].IndexOf(label);
                // A value row shorter than the header row is skipped rather than indexed out of
                // range.
                if (0 <= i && i < rows[r + 1].Count) return rows[r + 1][i];
            }
            return "";
        }

        /// <summary>
        /// 株探の個別銘柄ページ https://kabutan.jp/stock/?code=CODE (utf-8、基本情報のタブ)を読む。読む所は
        /// 見出し &lt;h2&gt;&lt;span&gt;CODE&lt;/span&gt;銘柄名&lt;/h2&gt;、&lt;span class="market"&gt;市場&lt;/span&gt;、
        /// 現在値 &lt;span class="kabuka"&gt;、決算発表予定日の &lt;div id="kessan_happyoubi"&gt;…&lt;/div&gt;(そのまま
        /// closingDateHtmlへ)、見出し行と値の行の表(PER、PBR、利回り、信用倍率と、移動平均乖離率の25日、75日、200日)、
        /// &lt;th&gt;ラベル&lt;/th&gt;&lt;td&gt;値&lt;/td&gt;の表(業種、前日終値、始値、高値、安値、出来高、約定回数、
        /// 単元株数、時価総額、信用買残、信用売残、URL(会社のHP)、概要)。無い値はそのまま(乖離率はdouble.MinValue、
        /// 単元株数は0)。ページが読めなければ時価総額を-1にする。読めたらその日の情報をdayInfoHistに足す。
        /// </summary>
        public static void getBasicsFromKabutan(string code, ref StockItem si, Form1 f)
        {
            // The code is stored before fetching, so even a failed item carries its code for
            // createReport.
            si.sCode = code;
            string html = httpGet("https://kabutan.jp/stock/?code=" + code, Encoding.UTF8);
            string text = html, name = "";
            // The heading containing the code is the test that the page loaded. Without it,
            // nothing else is parsed and no history entry is added.
            if (!parseText(ref text, "<h2><span>" + code + "</span>", "</h2>", ref name))
            {
                si.marketCap = -1;
                printStatus(f, "株探の銘柄ページが取得できませんでした：" + code);
                return;
            }
            si.sName = name.Trim();
            // parseText advances text past what it finds, so text is reset to the whole page
            // before each independent search.
            text = html;
            parseText(ref text, "<span class=\"market\">", "<", ref si.market);
            text = html;
            string fragment = "";
            if (parseText(ref text, "<div id=\"kessan_happyoubi\">", "</div>", ref fragment))
            {
                // 決算日順(tsClosingDate)は先頭のタグの「M/D発表」を、メモの決算日(Form1.Charts.cs)は「日&nbsp;日付</div>」を読む
                Match d = Regex.Match(fragment, "20[0-9][0-9]/([0-9]+)/([0-9]+)");
                // The leading zeros of month and day are dropped. For example, 2024/05/08 becomes
                // "5/8発表". With no date, only the original fragment is kept.
                si.closingDateHtml = (d.Success ? "<span>" + int.Parse(d.Groups[1].Value) + "/" + int.Parse(d.Groups[2].Value) + "発表</span>" : "")
                    + "<div id=\"kessan_happyoubi\">" + fragment + "</div>";
            }
            text = html;
            string price = "";
            // If the price span is missing, curPrice keeps its previous value.
            if (parseText(ref text, "<span class=\"kabuka\">", "<", ref price)) si.curPrice = (int)toNumber(price);

            List<List<string>> rows = tableRows(html);
            si.per = toNumber(columnCell(rows, "PER"));
            si.pbr = toNumber(columnCell(rows, "PBR"));
            si.yieldRate = toNumber(columnCell(rows, "利回り"));
            si.trustRate = toNumber(columnCell(rows, "信用倍率"));
            si.kairi25 = ratioCell(columnCell(rows, "25日"));
            si.kairi75 = ratioCell(columnCell(rows, "75日"));
            si.kairi200 = ratioCell(columnCell(rows, "200日"));
            si.bizType = labelCell(rows, "業種");
            si.lastPrice = (int)toNumber(labelCell(rows, "前日終値"));
            si.startPrice = (int)toNumber(labelCell(rows, "始値"));
            si.highPrice = (int)toNumber(labelCell(rows, "高値"));
            si.lowPrice = (int)toNumber(labelCell(rows, "安値"));
            si.performStocks = (int)toNumber(labelCell(rows, "出来高"));
            si.performTimes = (int)toNumber(labelCell(rows, "約定回数"));
            si.sUnit = (int)toNumber(labelCell(rows, "単元株数"));
            si.marketCap = okuYen(labelCell(rows, "時価総額"));
            si.creditBuy = (int)toNumber(labelCell(rows, "信用買残"));
            si.creditSell = (int)toNumber(labelCell(rows, "信用売残"));
            si.url = labelCell(rows, "URL");
            si.desc = labelCell(rows, "概要");

            DayInfo di = new DayInfo();
            di.dt = DateTime.Now;
            di.performStocks = si.performStocks;
            di.creditBuy = si.creditBuy;
            di.creditSell = si.creditSell;
            // The trust figures are copied only when a trust sell date is recorded.
            if (si.trustSellDate != "")
            {
                di.trustBuy = si.trustBuy1;
                di.trustSell = si.trustSell1;
                di.rentalPrice = si.rentalPrice1;
            }
            HibiInfo hi;
            // hibiTable is read under hibiLock, the lock that guards it.
            lock (hibiLock)
            {
                if (hibiTable.TryGetValue(code, out hi)) di.hibiReason = hi.reason;
            }
            // A new list is created only on the first fetch; later fetches keep adding to the same
            // history, one entry per call.
            if (si.dayInfoHist == null) si.dayInfoHist = new List<DayInfo>();
            si.dayInfoHist.Add(di);
        }

        // Yahooのチャート画像の期間。nullは一目均衡表付きの日足(株価ドラゴン)
        static readonly string[] ReportChartTerms = { "1d", "6m", null, "5d", "2y" };

        /// <summary>
        /// 銘柄の詳細レポートをreportに足す。detailModeは急騰急落レポートの選択肢「３チャート」(1)と
        /// 「５チャート＋ニュース情報（遅い）」(2)。ニュース情報は決算発表日の部分と、株探の銘柄ニュース
        /// https://kabutan.jp/stock/news?code=CODE (utf-8)の一覧の、開示と決算の行を--【開示情報】--に、他を
        /// --【ニュース】--に並べたもの。一覧の行は &lt;time&gt;24/05/08&amp;nbsp;13:25&lt;/time&gt;、
        /// &lt;div class="newslist_ctg …"&gt;区分&lt;/div&gt;、&lt;a href="…"&gt;題&lt;/a&gt;。fがfalseなら(呼び出し側に
        /// 銘柄の見出しが無い)銘柄名と株探へのリンクの見出しを先に付ける。
        /// </summary>
        public static void createReport(string sCode, string myCode, StockItem si, List<StockHist> h, bool f, int detailMode, ref string report, Form1 form)
        {
            if (!f) report += "<a href=https://kabutan.jp/stock/?code=" + sCode + " target=_blank>" + sCode + " " + si.sName + "</a> " + si.market + "\r\n";
            // Mode 2 draws all five terms. Any other mode draws the first three: 1d, 6m and the
            // chart with the ichimoku overlay.
            for (int i = 0; i < (detailMode == 2 ? 5 : 3); i++)
            {
                // A null term selects the wider overlay chart. Every other term builds an image
                // URL from the code and that term.
                report += ReportChartTerms[i] == null ? "<img src=\"http://www.kabudragon.com/chart/s=" + sCode + "/volb=1/ichimoku=1/e=000000.png\" width=480>"
                    : "<img src=\"http://chart.yahoo.co.jp/?code=" + sCode + ".T&tm=" + ReportChartTerms[i] + "\" width=280>";
            }
            report += "\r\n";
            if (detailMode != 2) return;

            string html = httpGet("https://kabutan.jp/stock/news?code=" + sCode, Encoding.UTF8);
            // A failed fetch is reported, but the section headings below are still written, with
            // empty lists.
            if (html == null) printStatus(form, "株探の銘柄ニュースが取得できませんでした：" + sCode);
            string disclosure = "", news = "";
            foreach (Match m in Regex.Matches(html ?? "", "<time[^>]*>(.*?)</time>.*?newslist_ctg[^>]*>(.*?)</div>.*?<a href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline))
            {
                string ctg = m.Groups[2].Value.Trim(), url = m.Groups[3].Value;
                // Relative links are made absolute. Tags and &nbsp; are stripped from the title,
                // so each news item becomes one line: time, then a linked 【category】 title.
                string line = m.Groups[1].Value.Trim() + "<a href=\"" + (url.StartsWith("/") ? "https://kabutan.jp" + url : url) + "\" target=_blank> 【" + ctg + "】"
                    + Regex.Replace(m.Groups[4].Value, "<[^>]*>", "").Replace("&nbsp;", " ").Trim() + "</a>\r\n";
                // Only the 開示 and 決算 categories count as disclosures; every other category goes
                // under news.
                if (ctg == "開示" || ctg == "決算") disclosure += line;
                else news += line;
            }
            if (si.closingDateHtml != "") report += si.closingDateHtml + "\r\n";
            report += "--【開示情報】--\r\n" + disclosure + "--【ニュース】--\r\n" + news;
        }

        /// <summary>
        /// codeOrUrlの銘柄(コードか、QCODE=7203/T のようにコードを含む松井証券の銘柄レポートのURL)の基本データを
        /// 株探から取り、そのレポートをreportに足して、取ったStockItemを返す。
        /// </summary>
        public static StockItem createReport(string codeOrUrl, string myCode, bool f, int detailMode, ref string report, Form1 form)
        {
            // Takes a four-character code that starts with a digit, either as the whole string or
            // after "=" up to an optional "/T" and a following "&" or the end. For example,
            // "…QCODE=7203/T&…" gives 7203. If nothing matches, the whole input is used as the
            // code.
            Match m = Regex.Match(codeOrUrl, "(?:^|=)([0-9][0-9A-Z]{3})(?:/T)?(?:&|$)");
            StockItem si = new StockItem();
            getBasicsFromKabutan(m.Success ? m.Groups[1].Value : codeOrUrl, ref si, form);
            // The report is built even when the fetch failed; callers can tell by the returned
            // item's marketCap of -1.
            createReport(si.sCode, myCode, si, null, f, detailMode, ref report, form);
            return si;
        }

        /// <summary>
        /// レポートウインドウ(FormMsg)の設定のサイトへのリンクを一行に。URLの%CODE%、%NAME%(URLエンコード)、
        /// %MKT%はFormMsg.setUrlと同じに置き換える。市場は渡されないので%MKT%は"t"(ＪＱ以外)。URLの無いものは飛ばし、
        /// 一つも無ければ""。
        /// </summary>
        public static string allLinksOfReportWin(string sCode, string sName, Form1 form)
        {
            string links = "";
            for (int i = 1; i <= 15; i++)
            {
                // Reads the public text boxes tbTitle1–tbTitle15 and tbUrl1–tbUrl15 of the report
                // window by name, so those fields must exist with exactly these names.
                string title = ((System.Windows.Forms.TextBox)typeof(FormMsg).GetField("tbTitle" + i).GetValue(form.FrmSummary)).Text;
                string url = ((System.Windows.Forms.TextBox)typeof(FormMsg).GetField("tbUrl" + i).GetValue(form.FrmSummary)).Text.Trim();
                if (url == "") continue;
                // The market placeholder is always replaced with "t", since no market is passed
                // in.
                url = url.Replace("%CODE%", sCode).Replace("%NAME%", HttpUtility.UrlEncode(sName)).Replace("%MKT%", "t");
                links += "  <a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\" target=_blank>" + title + "</a>";
            }
            // Every link is preceded by two spaces, and the first two are cut. For example, links
            // A and B give "A  B" followed by CRLF.
            return links == "" ? "" : links.Substring(2) + "\r\n";
        }
    }
}
