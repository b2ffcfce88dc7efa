/*
 * Builds the text and HTML for the form's stock reports and mails. This includes a per-stock
 * detail block with price, volume and credit figures and screening highlights, a scrape of
 * timely-disclosure list pages that remembers the newest URL already reported, a market news
 * scrape, and a limit-up watcher that logs quotes to CSV and queues buy commands. doEveryMin is
 * the per-minute driver: it runs the disclosure and news reports, then picks pre-open or intraday
 * quote checks by time window, market state and the mode controls. Limit-up timing lives on each
 * StockToku item, so the watcher needs repeated calls with the same item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Web;
using Microsoft.VisualBasic;

namespace CheckStock
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns a multi-line text/HTML summary for one stock and reports through isSign whether
        /// the stock passed every screening check below. Any check that fails clears isSign and
        /// drops that value's highlight. When sItem or sHist is null, it is fetched here, and a
        /// newly created item is handed back through the ref.
        /// </summary>
        string detailStockInfo(string sCode, ref StockItem sItem, List<StockHist> sHist
            , bool doAddChartWhenMarketOpen, ref bool isSign, ref int ave25PsUnit)
        {
            // Reset first so the caller reads zero whenever the stock's unit size is not positive.
            ave25PsUnit = 0;

            if (sItem == null)
            {
                sItem = new StockItem();
                sItem.sCode = sCode;
                Tool.getBasicsFromKabutan(sCode, ref sItem, this);
            }

            string mcPre = "";
            string mcSuf = "";
            // Colour-codes the market cap by band. For example, 80 falls in the second band and
            // 250 falls in the 200 to 300 band, which gets no highlight. Outside WelnovoOnly the
            // prefix and suffix stay empty.
            if (WelnovoOnly)
            {
                if (sItem.marketCap <= 50)
                {
                    mcPre = "<span style=\"background-color: #0040FF\"><b><font color=white>";
                    mcSuf = "</font></b></span>";
                }
                else if (sItem.marketCap <= 100)
                {
                    mcPre = "<span style=\"background-color: #00FFFF\"><b>";
                    mcSuf = "</b></span>";
                }
                else if (sItem.marketCap <= 200)
                {
                    mcPre = "<span style=\"background-color: #D0FFFF\"><b>";
                    mcSuf = "</b></span>";
                }
                else if (sItem.marketCap <= 300)
                {
                    mcPre = "";
                    mcSuf = "";
                }
                else if (sItem.marketCap <= 1000)
                {
                    mcPre = "<span style=\"background-color: #FFFF00\"><b>";
                    mcSuf = "</b></span>";
                }
                else
                {
                    mcPre = "<span style=\"background-color: #FFA0A0\"><b>";
                    mcSuf = "</b></span>";
                }
            }

            string www = "";
            // The home-page link is added only for a non-empty URL, and the URL is
            // attribute-encoded because it comes from scraped data.
            if (sItem.url != null && 0 < sItem.url.Length)
            {
                www = " <a href=\"" + HttpUtility.HtmlAttributeEncode(sItem.url) + "\" target=_blank>ＨＰ</a>";
            }
            string wwwCheck = "<a href=http://hpchecker.jp/company/" + sItem.sCode + "/ target=_info>HP更新</a>";

            string textream = "<a href=http://textream.yahoo.co.jp/rd/finance/" + sItem.sCode + " target=_info>textream</a>";
            string yahoo = "<a href=http://stocks.finance.yahoo.co.jp/stocks/detail/?code=" + sItem.sCode + " target=_blank>Yahoo</a>";
            string kabutanN = "<a href=http://kabutan.jp/stock/news?code=" + sItem.sCode + " target=_blank>株探N</a>";
            string nikkei = "<a href=http://www.nikkei.com/markets/company/index.aspx?scode=" + sItem.sCode + " target=_blank>日経</a>";
            string shikiho = "<a href=https://shikiho.jp/tk/stock/info/" + sItem.sCode + " target=_blank>四季報</a>";
            string taiho = "<a href=http://www.stpedia-ma.com/taiho/index.php?cmd=search&cpname=" + sItem.sCode + " target=_blank>大量保有</a>";
            string yuho = "<a href=http://www.kabupro.jp/yuho/" + sItem.sCode + ".htm target=_blank>有報</a>";
            string karauri = "<a href=http://karauri.net/" + sItem.sCode + "/ target=_blank>空売り</a>";
            string gmail = "<a href=https://mail.google.com/mail/u/0/#search/" + sItem.sCode + " target=_blank>Gmail</a>";
            // The search query joins code and name with OR and is URL-encoded as a whole, so a
            // name with spaces or symbols stays a single parameter value.
            string hateb = "<a href=https://twitter.com/search?f=tweets&q="
                                        + HttpUtility.UrlEncode(sItem.sCode + " OR " + sItem.sName + " lang:ja")
                                        + " target=_blank>Twitter</a>";

            string scd = sItem.closingDateHtml;
            // The closing-date HTML is passed by ref, so getClosingDateHtml can rewrite the copy
            // taken from the item before it is trimmed.
            Tool.getClosingDateHtml(ref scd);
            scd = scd.Trim();

            if (sHist == null)
            {
                // The trailing comment gives the allowed range of day counts. Only a short history
                // is fetched when none was supplied.
                int histDays = 3; //1-34
                sHist = Tool.yahooHistory(sItem, DateTime.Now, Tool.MarketStatus.Holiday, histDays);
            }

            int STD_SPAN = 25;
            int ave25PsStocks = 0;
            int histVolume = 0;
            double priceH = 0;
            double ave25TradingValue = 0;
            double ave25Price = 0;
            double ave25TradingvalueStocks = 0;
            int ave25Volume = 0;
            int yWk5Kabuka = 0;
            double ave25RecentPrice = 0;
            double yWk5 = 0;
            double priceL = 0;
            // calcHistStat fills every statistic below through refs and may also change STD_SPAN,
            // which is later printed as the averaging span in the labels.
            Tool.calcHistStat(sHist, sItem.sCode, sItem.sName,
                   ref STD_SPAN, ref ave25PsStocks, ref histVolume, ref priceH, ref ave25TradingValue, ref ave25Price
                   , ref ave25TradingvalueStocks, ref ave25Volume, ref yWk5Kabuka, ref ave25RecentPrice, ref yWk5, ref priceL);

            // Volumes are shown in thousands, and integer division truncates, so 12,345 shares
            // print as 12.
            int ave25PsStocks1000 = ave25PsStocks / 1000;
            int ave25Volume1000 = ave25Volume / 1000;
            int curVol1000 = sItem.performStocks / 1000;
            int lastPrcRate = 0;
            // Each price rate is a percentage of the span average, guarded so a zero average
            // leaves 0. For example, a last price of 1200 against an average of 1000 gives 120.
            if (ave25Price != 0)
            {
                lastPrcRate = (int)((sItem.lastPrice) * 100 / ave25Price);
            }
            int priceHRate = 0;
            if (ave25Price != 0)
            {
                priceHRate = (int)(priceH * 100 / ave25Price);
            }
            int curPrc = 0;
            if (ave25Price != 0)
            {
                curPrc = (int)((sItem.curPrice) * 100 / ave25Price);
            }
            // By the output labels, ave25Volume is the previous day's volume and ave25PsStocks is
            // the span average volume. So this is yesterday's volume as a percent of the average,
            // and the next ratio does the same for today's volume.
            int ave25PsUnitRatio = 0;
            if (ave25PsStocks != 0)
            {
                ave25PsUnitRatio = ave25Volume * 100 / ave25PsStocks;
            }
            int uriVolUnitRatio = 0;
            if (ave25PsStocks != 0)
            {
                uriVolUnitRatio = sItem.performStocks * 100 / ave25PsStocks;
            }
            if (0 < sItem.sUnit)
            {
                ave25PsUnit = ave25PsStocks / sItem.sUnit;
            }

            // isSign starts true and each of the four checks below can only clear it. The stock
            // passes only when none of them fails.
            isSign = true;
            string pricpre1 = "";
            string pricpre11 = "";
            // First check: the last close must be at most 1.55 times the span average price.
            if (sItem.lastPrice <= (int)(ave25Price * 1.55))
            {
                pricpre1 = "<span style=\"background-color: #00FFFF\"><b>";
                pricpre11 = "</b></span>";
            }
            else
            {
                isSign = false;
            }

            string pricpre2 = "";
            string pricpre22 = "";
            // Second check: the span high must be within 1.2 times the current price, and the span
            // low must be above half of it.
            if (priceH / sItem.curPrice <= 1.2 && 0.5 < priceL / sItem.curPrice)
            {
                pricpre2 = "<span style=\"background-color: #00FFFF\"><b>";
                pricpre22 = "</b></span>";
            }
            else
            {
                isSign = false;
            }

            double stctRate = 0;
            double uriUnit = 0;
            // Holder data is optional. Negative ratios or share counts are left as 0, and a zero
            // share count skips the credit check entirely.
            StockHolder sh = Tool.getStockHolderNew(sItem.sCode);
            if (sh != null)
            {
                if (0 <= sh.specificRatio)
                {
                    stctRate = sh.specificRatio;
                }
                if (0 <= sh.nStocks)
                {
                    // Shares outstanding are converted to millions, so 10,000,000 shares give 10.
                    uriUnit = sh.nStocks / 1000000.0;
                }
            }

            string credit = "<span style=\"background-color: #00FFFF\"><b>";
            string credit2 = "</b></span>";
            double margin = 0;
            // Third check: net margin buying per float share. For example, with 10 million shares
            // and 60% held by specific holders the float is 4, and a net of 600 thousand shares
            // gives 600 / 4 = 150. That is within 155 and keeps the highlight.
            if (0 < uriUnit)
            {
                if (stctRate < 100)
                {
                    double kabusu = uriUnit * (1 - (stctRate / 100));
                    margin = (double)(sItem.creditBuy - sItem.creditSell) / 1000 / kabusu;
                    if (155 < margin)
                    {
                        credit = "";
                        credit2 = "";
                        isSign = false;
                    }
                }
            }

            string a25avg1 = "<span style=\"background-color: #00FFFF\"><b>";
            string a25avg2 = "</b></span>";
            // Fourth check: the span average must be at least 90% of the recent average price.
            if (100 * ave25Price / ave25RecentPrice < 90) // a25avg < 90日平均%
            {
                a25avg1 = "";
                a25avg2 = "";
                isSign = false;
            }

            // The layout is three text lines: the price line, the volume and credit line, and the
            // link line. The report-window links and the debt and holder ratios follow, then the
            // charts.
            string detail =
            "  " + mcPre + sItem.marketCap + "億" + mcSuf
             + " "
             + yWk5Kabuka + "安値：" + priceL + " "
             + a25avg1 + STD_SPAN + "平均：" + (int)(ave25Price) + "" + a25avg2
             + " "
             + STD_SPAN + "高値：" + priceH + "(" + priceHRate + "%) 前日終値：" + sItem.lastPrice + pricpre1 + "(" + lastPrcRate + "%)" + pricpre11
             + " 現値：" + sItem.curPrice + pricpre2 + "(" + curPrc + "%)" + pricpre22
             + " PER：" + sItem.per + "  PBR：" + sItem.pbr + "\r\n "
             + STD_SPAN + "平均出来：" + ave25PsStocks1000 + "千 前日出来" + ave25Volume1000 + "千(" + ave25PsUnitRatio + "%) 現出来" + curVol1000 + "千(" + uriVolUnitRatio + "%)"
             + " 売残：" + (sItem.creditSell / 1000) + "千 買残" + sItem.creditBuy / 1000 + "千"
             + " 信用倍率：" + sItem.trustRate
             + " 買残/非特定株率：" + credit + margin.ToString("0.#") + credit2 + "\r\n"
              + www + "  " + wwwCheck + "  " + textream + "  " + yahoo
              + "  " + kabutanN + "  " + nikkei
              + "  " + shikiho + "  " + taiho + "  " + yuho + "  " + karauri + "  " + gmail + "  " + hateb
              + "  " + scd + "\r\n"
              + Tool.allLinksOfReportWin(sCode, sItem.sName, this)
              + Tool.getDebtCreditAndStockRatio(sItem.sCode, sItem.sType);

            // Chart images are appended only during market hours when the caller asks for them.
            // The refresh value changes every second, so each call yields a new image URL.
            if (IsMarketOpen && doAddChartWhenMarketOpen)
            {
                string refresh = DateTime.Now.ToString("HHmmss");
                detail += "<img src=\"http://chart.yahoo.co.jp/?code=" + sItem.sCode + ".T&tm=1d&refresh=" + refresh + "\" width=280>";
                detail += "<img src=\"http://www.kabudragon.com/chart/s=" + sItem.sCode + "/volb=1/ichimoku=1/e=000000.png\" width=480>\r\n";
            }
            else
            {
                detail += "\r\n";
            }
            return detail;
        }

        /// <summary>
        /// Scans one disclosure list page for new entries. Each qualifying entry is appended as an
        /// HTML line to msg. latestTekijiKaijiUrl is set to the first qualifying entry's link. The
        /// return value counts entries seen before the previously stored URL, or is -1 once that
        /// URL is reached. That -1 is how reportTekijiKaiji knows to stop paging.
        /// </summary>
        int tekijiKaijiDocumentParse(string htmlText, ref string msg, string oldlatestTekijiKaijiUrl, ref string latestTekijiKaijiUrl)
        {
            int tekijiCt = 0;

            // Drops everything before the main list table, so the row loop below starts inside it.
            Tool.skipText(ref htmlText, "id=\"main-list-table", "");

            // Stays true until a latest URL has been recorded, so only the first qualifying entry
            // on the page becomes the new latest.
            bool existLatestTekijiKaijiUrl = true;
            string code = "";
            string codem1 = "";
            for (; ; )
            {
                string lidText = "";
                if (Tool.parseText(ref htmlText, "<tr>", "</tr>", ref lidText) == false) break;
                string listText = lidText;
                string time = "";
                // A row without a time cell ends the scan, which also skips non-entry rows at the
                // end of the table.
                if (Tool.parseText(ref listText, "kjTime\" noWrap>", "<", ref time) == false) break;
                time = time.Trim();

                code = "";
                Tool.parseText(ref listText, "kjCode\" noWrap>", "<", ref code);
                code = code.Trim();

                // Only five-character codes whose fifth character is 0 are kept, trimmed to four
                // characters. Other codes are skipped without being counted.
                if (code.Substring(4, 1) == "0")
                {
                    code = code.Substring(0, 4);

                    string name = "";
                    Tool.parseText(ref listText, "kjName\" noWrap>", "<", ref name);
                    name = name.Trim();

                    string hRef = "";
                    Tool.parseText(ref listText, "a href=\"", "\"", ref hRef);
                    hRef = "https://www.release.tdnet.info/inbs/" + hRef;

                    // Reaching the URL stored on the last run means the rest of the page was
                    // already reported. If no newer qualifying entry was found first, the old URL
                    // is kept as the latest so it is not lost.
                    if (hRef == oldlatestTekijiKaijiUrl)
                    {
                        tekijiCt = -1; //すでに読み取り済み
                        if (existLatestTekijiKaijiUrl == false)
                        {
                            break;
                        }
                        else
                        {
                            existLatestTekijiKaijiUrl = false;
                            latestTekijiKaijiUrl = hRef;
                            break;
                        }
                    }

                    // The count is incremented before the title and market filters, so excluded
                    // entries still count as new and keep the caller paging.
                    tekijiCt++;

                    string kaijiTitle = "";
                    Tool.parseText(ref listText, "_blank\">", "<", ref kaijiTitle);
                    kaijiTitle = kaijiTitle.Trim();

                    // Exclusion words come from the text box, split on spaces, with full-width
                    // spaces treated as half-width. Empty tokens from double spaces are ignored
                    // below.
                    string[] kaijiTitleExcludes = tbTekijiExclude.Text.Replace("　", " ").Split(' ');

                    bool hitTitleExclude = false;
                    foreach (string excl in kaijiTitleExcludes)
                    {
                        if (excl != "" && 0 <= kaijiTitle.IndexOf(excl)) hitTitleExclude = true;
                    }
                    if (hitTitleExclude) continue;

                    string tosho = "";
                    Tool.parseText(ref listText, "left\">", "<", ref tosho);
                    tosho = tosho.Trim();
                    // Entries whose market cell lacks 東 are skipped and cannot become the stored
                    // latest URL.
                    if (tosho.IndexOf("東") < 0) continue;
                    {
                        if (existLatestTekijiKaijiUrl)
                        {
                            existLatestTekijiKaijiUrl = false;
                            latestTekijiKaijiUrl = hRef;
                        }

                        if (codem1 == "") codem1 = code;

                        // Name, link and title are HTML-decoded and then re-encoded, so entities
                        // already escaped on the page are not escaped twice.
                        msg += time + "【" + code + "】" + HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(name))
                            + " <a href=\"" + HttpUtility.HtmlAttributeEncode(HttpUtility.HtmlDecode(hRef)) + "\" target=_blank>"
                            + HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(kaijiTitle)) + "</a>\r\n";
                    }
                }
            }

            return tekijiCt;
        }

        /// <summary>
        /// Fetches the market news page, and if the parser produced anything, prepends it as a
        /// preformatted block to the shared news file and refreshes the news browser.
        /// </summary>
        public void reportKabutanNews()
        {
            string todayNewsItem = "";

            string URL = "http://kabutan.jp/news/marketnews/";
            string kabutanData = Tool.httpGet(URL, Encoding.GetEncoding("utf-8"));
            // A failed fetch returns null and leaves the item empty, so nothing is written.
            if (kabutanData != null)
            {
                kabutanNewsDocumentParse(URL, kabutanData, ref todayNewsItem);
            }

            if (todayNewsItem != "")
            {
                todayNewsItem = "<pre>==========================================\r\n"
                            + todayNewsItem + "</pre>\r\n";

                Tool.addFileToTop(@"report/news.html", todayNewsItem);

                //受信画面を更新
                wbNews.Refresh();
            }
        }

        /// <summary>
        /// Reports today's new timely disclosures across up to 10 list pages. It returns true,
        /// after prepending them to the news file, optionally mailing them and playing the sound,
        /// when at least one entry was collected. The wait form is hidden in either case.
        /// </summary>
        bool reportTekijiKaiji()
        {
            string tekijiMail = "";

            string sYmd = (DateTime.Now.Month) + "/" + DateTime.Now.Day + " " + DateTime.Now.Hour + ":" + DateTime.Now.Minute.ToString("00");

            // The previously stored URL is captured before the loop, because page 1 overwrites
            // Cfg.latestTekijiKaijiUrl. Every later page must still compare against the old value.
            string latestTekijiKaijiUrl1 = Cfg.latestTekijiKaijiUrl;
            string sYmdUs = DateTime.Now.ToString("yyyyMMdd");
            for (int jPage = 1; jPage <= 10; jPage++)
            {
                // Page names carry a three-digit page number and today's date, for example page 2
                // is I_list_002_ followed by the date.
                string urlTDnet = "https://www.release.tdnet.info/inbs/I_list_" + jPage.ToString("000") + "_" + sYmdUs + ".html";
                string tdData = Tool.httpGet(urlTDnet, Encoding.GetEncoding("utf-8"), 5);
                if (tdData == null) break;

                string latestTekijiKaijiUrl2 = "";
                int tekijiCt = tekijiKaijiDocumentParse(tdData, ref tekijiMail, latestTekijiKaijiUrl1, ref latestTekijiKaijiUrl2);
                // Only page 1 holds the newest entries, so only its result is stored. If page 1
                // yields no qualifying entry, the stored URL becomes the empty string.
                if (jPage == 1) Cfg.latestTekijiKaijiUrl = latestTekijiKaijiUrl2 ;
                // Paging stops on a failed fetch, a page with no entries counted, or a page where
                // the old URL was reached (-1).
                if (tekijiCt <= 0) break;
            }

            bool playTekijiWav = true;

            if (tekijiMail != "")
            {
                tekijiMail = "<pre>==========================================\r\n"
                            + "☆☆適時開示情報閲覧サービス\r\n"
                            + tekijiMail
                            + "</pre>\r\n";

                Tool.addFileToTop(@"report/news.html", tekijiMail);

                //受信画面を更新
                wbNews.Refresh();

                if (ckbxTekijiMail.Checked) sendHtmlMail("☆☆適時開示情報配信＠" + sYmd, tekijiMail, null);

                //新着適時開示がある場合は、音を鳴らす。
                ucTekijiWav.playSound();
            }
            else
            {
                playTekijiWav = false;
            }

            FrmWaitHide();

            return playTekijiWav;
        }

        /// <summary>
        /// Called repeatedly for the same item. Each call appends one quote row to a per-day,
        /// per-stock CSV, and tracks how long the buy quote has sat at the daily limit. Once per
        /// limit-up episode, when the hold conditions are met, it appends buy commands to
        /// stockCommandForAB and mails the details.
        /// </summary>
        void addAutoBuyTrackingAndMail(StockToku item, List<StockHist> sHist, ref string stockCommandForAB)
        {
            //log txt作成
            string ymdUs = DateTime.Now.ToString("yyyyMMdd");
            string ymd = DateTime.Now.ToString("H:mm");
            string fileName = @"report/" + ymdUs + "-" + item.sCode + "-" + item.sName + ".csv";
            string writeLine = "";

            // The header row is written only when the file is first created, and the file is
            // written in Shift_JIS.
            if (!File.Exists(fileName))
            {
                writeLine = "時間,現値,始値,高値,安値,出来高,25日平均出来高,買気配値,売株数千,買株数千\r\n";
            }
            StreamWriter sw = new StreamWriter(fileName, true, Encoding.GetEncoding("Shift_JIS"));
            writeLine += ymd
                + "," + item.curPrice
                + "," + item.startPrice
                + "," + item.highPrice
                + "," + item.lowPrice
                + "," + item.performStocks
                + "," + item.ave25PerformStocks
                + "," + item.buyPrice
                + "," + item.sellStocks
                + "," + item.buyStocks
                ;
            sw.WriteLine(writeLine);
            sw.Close();

            //出来高比
            double todRec = 0;
            // The volume multiple stays 0 when there is no 25-day average.
            if (item.ave25PerformStocks != 0) todRec = ((double)item.performStocks / (double)item.ave25PerformStocks);

            int volKabuM = item.performStocks / 1000;
            int aveVolKabuM = item.ave25PerformStocks / 1000;

            if (0 < item.sUnit)
            {
                // Buy and sell quote sizes are in thousands of shares, so this is their difference
                // in trading units. For example, 500 bought, 100 sold and a unit of 100 give 4000.
                // The item keeps the largest value seen since the last reset.
                int stockA_B = (int)((item.buyStocks - item.sellStocks) * 1000.0 / item.sUnit);
                item.diffTokuUnits = Math.Max(item.diffTokuUnits, stockA_B);
            }
            // The buy quote's gain over yesterday's close, as a percent of the daily price width.
            // Exactly 100 means the quote sits at the limit-up price, and every check below relies
            // on that value.
            int okPriceMinusYest = (int)(100 * ((double)item.buyPrice - item.yestPrice) / Tool.getPriceWidth((int)item.yestPrice));

            //スト高検出
            if (item.lastReachStop != DateTime.MinValue)
            {
                // The required hold time in minutes depends on the item's AB type. Type 2 uses the
                // second setting, and any other type uses the first.
                double hatsukiTime = HaritsukiTime1;
                if (item.haritsukiABType == 2)
                {
                    hatsukiTime = HaritsukiTime2;
                }

                // The morning cut-off is 11 o'clock plus 28 minus the hold time, never below
                // 11:00. A hold time of 5 gives 11:23.
                int basedMin = Math.Max(30 - (int)hatsukiTime - 2, 0);

                TimeSpan tmSpn    = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 11, basedMin, 0) - item.lastReachStop;
                TimeSpan tmSpnHg1 = item.lastReachStop - new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 12, 30, 0);
                TimeSpan tmSpn1330to50 = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 13, 50, 0) - item.lastReachStop;
                TimeSpan tmSpanHatsuki = (DateTime.Now - item.lastReachStop);
                // The alert needs the hold time to have passed since the limit was reached and the
                // time now to be before 13:50. It also needs the limit reached before the morning
                // cut-off or after 12:30, the limit still held, no mail yet in this episode, and a
                // peak quote difference above 1000 units.
                bool altLimitMinutesConditionSatisfied = ((hatsukiTime < tmSpanHatsuki.TotalMinutes) && 0 < tmSpn1330to50.TotalMinutes);
                if (altLimitMinutesConditionSatisfied && okPriceMinusYest == 100 && item.didHagareMail != true
                      && (0 < tmSpn.TotalSeconds || 0 < tmSpnHg1.TotalSeconds) //前場寄り直近逃しｏｒ、前引けより後は鬼通知
                      && 1000 < item.diffTokuUnits
                    )
                {
                    StockItem sItem = null;
                    string subj = "【Ｓ高】" + hatsukiTime + "分継続、最大差1000単位：" + item.sCode + "-" + item.sName;
                    
                    int w = Tool.getPriceWidth((int)item.yestPrice);
                    // Suggested limit prices at 95, 85 and 65 percent of the width above
                    // yesterday's close, each paired with its remaining profit margin. With
                    // yesterday at 1000 and a width of 300, the 95% row gives 1285 and 14.
                    int okPrice95 = (int)(item.yestPrice + ((95.0 * w) / 100));
                    int yrPrice95 = 5 * w / 100 - 1;
                    int okPrice85 = (int)(item.yestPrice + ((85.0 * w) / 100));
                    int yrPrice85 = 15 * w / 100 - 1;
                    int okPrice65 = (int)(item.yestPrice + ((65.0 * w) / 100));
                    int yrPrice65 = 35 * w / 100 - 1;

                    int antiPrice = 0;
                    int antiYryPrice = 0;
                    // When the day's low is under the 95% price, an order two above the low is
                    // suggested. With a low of 1200 this gives 1202, and a margin of 1000 + 300 -
                    // 1202 - 3 = 95.
                    if (okPrice95 > item.lowPrice)
                    {
                        antiPrice = (int)item.lowPrice + 2; //安値が95%指値より下なら安値基準の指値を置く
                        antiYryPrice = (int)item.yestPrice + w - antiPrice - 1 - 2;
                    }
                    // Set before mailing so the alert fires only once until a new limit-up resets
                    // the flag.
                    item.didHagareMail = true;

                    string bdyHg = "";
                    // The AB type selects which three command entries are queued, each as code,
                    // name, slot and order kind, separated by /.
                    if (item.haritsukiABType == 1)
                    {
                        //AB②④⑤買い
                        stockCommandForAB += item.sCode + "," + item.sName + ",2,CB/";
                        stockCommandForAB += item.sCode + "," + item.sName + ",4,DB/";
                        stockCommandForAB += item.sCode + "," + item.sName + ",5,DB/";
                        bdyHg = "AB②④⑤ ";
                        subj = bdyHg + subj;
                    }
                    else if (item.haritsukiABType == 2)
                    {
                        //AB③④⑤買い
                        stockCommandForAB += item.sCode + "," + item.sName + ",3,CB/";
                        stockCommandForAB += item.sCode + "," + item.sName + ",4,DB/";
                        stockCommandForAB += item.sCode + "," + item.sName + ",5,DB/";
                        bdyHg = "AB③④⑤ ";
                        subj = bdyHg + subj;
                    }

                    bdyHg += item.sCode + "-" + item.sName + " ＳＴＯＰ高で張り付いてから" + hatsukiTime + "分が経過しました。\r\n"
                                + "売気配=" + item.sellStocks + "千株 買気配" + item.buyStocks + "千株 最大気配差" + item.diffTokuUnits + "単位\r\n"
                                + " 始値=" + item.startPrice + " 高値=" + item.highPrice + " 安値=" + item.lowPrice + "\r\n"
                                + "25日平均=" + aveVolKabuM + "千,現在=" + volKabuM + "千,倍率=" + todRec.ToString("0.#") + "倍\r\n"
                                + "指値 値幅95%=" + okPrice95 + ",利確=" + yrPrice95 + "\r\n"
                                + "指値 値幅85%=" + okPrice85 + ",利確=" + yrPrice85 + "\r\n"
                                + "指値 値幅65%=" + okPrice65 + ",利確=" + yrPrice65 + "\r\n"
                                + "指値 安値=" + antiPrice + ",利確=" + antiYryPrice + "\r\n"
                                ;

                    // A null sItem makes detailStockInfo fetch the stock's basics itself.
                    bdyHg += detailStockInfo(item.sCode, ref sItem, sHist, true);
                    bdyHg = "<pre>" + bdyHg + "</pre>";
                    sendHtmlMail(subj + "＠" + DatetimeForMail, bdyHg, null);
                }
            }

            //スト高到達検出
            if (item.lastReachStop == DateTime.MinValue && okPriceMinusYest == 100)
            {
                printStatus(PrintMode.Nml, item.sCode + "," + item.sName + "：株価がＳ高になりました。addAutoBuyTrackingAndMail");

                item.lastReachStop = DateTime.Now;
                //最大気配差をリセットする
                item.diffTokuUnits = 0;
                //ハガレメールフラグをリセットする
                item.didHagareMail = false;
            }
            // Leaving the limit clears the timer and the peak difference but not the mail flag. A
            // later return to the limit clears the flag anyway.
            if (okPriceMinusYest < 100 && item.lastReachStop != DateTime.MinValue)
            {
                item.lastReachStop = DateTime.MinValue;
                item.diffTokuUnits = 0;
                printStatus(PrintMode.Nml, item.sCode + "," + item.sName + "：株価がＳ高を下回ったので最新Ｓ高時間をリセットしました。");
            }

            // Seeds the last seen volume on the first call, so the first comparison does not count
            // as a change.
            if (item.lastPerformStocksForStopMonitor == 0)
            {
                item.lastPerformStocksForStopMonitor = item.performStocks;
            }
            // Any change in volume restarts the hold timer and the peak difference. This includes
            // the call that just reached the limit, if volume also moved.
            if (item.performStocks != item.lastPerformStocksForStopMonitor)
            {
                item.lastPerformStocksForStopMonitor = item.performStocks;
                item.lastReachStop = DateTime.MinValue;
                item.diffTokuUnits = 0;
                printStatus(PrintMode.Nml, item.sCode + "," + item.sName + "：出来高が変化したので最新Ｓ高時間をリセットしました。");
            }
        }

        /// <summary>
        /// Per-minute driver. It always runs the disclosure and news reports first, then picks the
        /// quote checks for the current time window.
        /// </summary>
        public void doEveryMin()
        {
            reportTekijiKaiji();

            reportKabutanNews();

            // 寄付前
            DateTime dtZeroHourB844fr = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 8, 29, 0);
            // The 8:29 start is shared by both pre-open windows, which end at 8:44:10 and 8:59:10.
            // The shorter window lies inside the longer one, so it only sets the extra
            // DidCheckYorimae844 flag.
            TimeSpan tmSpnB844beg = DateTime.Now - dtZeroHourB844fr;
            TimeSpan tmSpnB844left = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 8, 44, 10) - DateTime.Now;

            // マーケットが閉まっている時も動かすため、時刻でチェック
            bool isTime844midYorimae = MarketStatus == Tool.MarketStatus.BeforeOpen
                && 0 < tmSpnB844beg.TotalSeconds && 0 < tmSpnB844left.TotalSeconds;

            // 寄付前
            TimeSpan tmSpnB859left = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 8, 59, 10) - DateTime.Now;

            // マーケットが閉まっている時も動かすため、時刻でチェック
            bool isTime849midYorimae = MarketStatus == Tool.MarketStatus.BeforeOpen
                && 0 < tmSpnB844beg.TotalSeconds && 0 < tmSpnB859left.TotalSeconds;

            //お昼の寄り付き気配＜毎分表示
            DateTime dtZeroHourOfToday = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 12, 1, 0);
            TimeSpan tmSpnFromZeroHour = DateTime.Now - dtZeroHourOfToday;
            TimeSpan tmSpnToEnd = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 12, 29, 10) - DateTime.Now;
            // The noon window, 12:01 to 12:29:10, applies only while the market status is Open.
            bool isTime12Yorimae = MarketStatus == Tool.MarketStatus.Open
                && 0 < tmSpnFromZeroHour.TotalSeconds && 0 < tmSpnToEnd.TotalSeconds; // マーケットが閉まっている時も動かすため、時刻でチェック

            //朝の寄り付き、昼の寄り付きはリアルに気配を吹き出しておく
            if ((isTime849midYorimae || isTime12Yorimae)
                && ckbxTokuOnlyMode.Checked)
            {
                // The news for the watched stocks is read only once, guarded by
                // DidReadKabutanMorningNews, and that flag is not cleared here.
                if (!DidReadKabutanMorningNews)
                {
                    getNewsForToku();

                    DidReadKabutanMorningNews = true;
                }

                // Mode index 0 runs the buy-side checks, and any other index runs the sell-side
                // checks.
                if (cbbxTokuMode.SelectedIndex == 0)
                {
                    kehaiCheckYorimae();
                    reportTokuStocks(true, false);
                }
                else
                {
                    sellKehaiCheckYorimae();
                    reportSellTokuStocks(true, false);
                }
                DidCheckYorimae = true;
                if (isTime844midYorimae) DidCheckYorimae844 = true;
            }

            // Intraday checks run whenever the market is closed, or in the watched-only mode
            // outside the noon window. With the market closed they run even after a pre-open check
            // in the same call. The second report argument is true only when the market is closed.
            if (!IsMarketOpen || (!isTime12Yorimae && ckbxTokuOnlyMode.Checked))
            {
                if (cbbxTokuMode.SelectedIndex == 0)
                {
                    kehaiCheckZaraba(0, 500);
                    if (!IsMarketOpen)
                    {
                        reportTokuStocks(false, true);
                    }
                    else
                    {
                        reportTokuStocks(false, false);
                    }
                }
                else
                {
                    sellKehaiCheckZaraba(0, 500);
                    if (!IsMarketOpen)
                    {
                        reportSellTokuStocks(false, true);
                    }
                    else
                    {
                        reportSellTokuStocks(false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Shorter overload for callers that do not need the two extra messages.
        /// </summary>
        public int isGoodStock(StockItem sItem
            , int growth, double oneMonthPcnt
            , ref string msg1, ref string msgH1, ref string msg2, ref string msgH2)
        {
            string anKb = "";
            // The same local is passed for both extra refs, so both outputs end up in one variable
            // and are discarded.
            return isGoodStock(sItem, growth, oneMonthPcnt, ref msg1, ref msgH1, ref msg2, ref msgH2, ref anKb, ref anKb);
        }
    }
}
