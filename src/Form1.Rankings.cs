/*
 * Collects watch-list candidates from ranking and stock-news pages into the shared ItemHt table,
 * and records what was found. getMatsui fetches brokerage ranking pages in a fixed order and
 * passes each page to matsuiDocumentParse. getOsorubeki fetches list pages tagged "Ts" and "Ch"
 * and has readSokuho turn each list entry into an updateHashTable call with a running rank;
 * readSokuhoSummary builds a code-list fingerprint kept in OldSummryStr, so an unchanged list can
 * be skipped. Both fetchers add one count line per page to the caller's logText through ref.
 * readBBS collects comment bodies from a thread page, and updateWithComment prepends a remark to a
 * stock's memo.
 */
using System;
using System.IO;
using System.Media;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace CheckStock
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Fetches the Matsui ranking pages for risers, day-trading suitability and fallers, two
        /// pages of 20 ranks each, parses every page into the watch table and appends one count
        /// line per page to logText. When WelnovoOnly is set, the riser pages are fetched per
        /// market instead of once for all markets.
        /// </summary>
        private void getMatsui(string beforeOrAfter, bool isRegStockRate, ref string logText)
        {
            bool isDebug = false;
            string dstr = null;
            if (isDebug)
            {
                StockItem tp = (StockItem)ItemHt["0000"];
                debugNumber = tp.past.Count;

                Encoding enc = Encoding.GetEncoding("shift_jis");
                StreamReader debugSr = new StreamReader("log/" + debugNumber + "_0.html", enc);
                dstr = debugSr.ReadToEnd();
                debugSr.Close();
            }

            // Both bounds are built from today's date, so the blocked window moves with the clock.
            // For example, at 12:00 ts is +31 minutes and tsLastAM is +31 minutes, so the method
            // returns. At 11:28 ts is negative and the fetch goes ahead. Because both tests use
            // <=, the exact moments 11:29:00 and 12:31:00 are inside the blocked window.
            DateTime firstAM = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 11, 29, 00);
            DateTime lastAM = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 31, 00);
            TimeSpan ts = DateTime.Now - firstAM;
            TimeSpan tsLastAM = lastAM - DateTime.Now;
            if (0 <= ts.TotalMinutes && 0 <= tsLastAM.TotalMinutes) // 11時29分～12時31分はダメ
            {
                return;
            }

            // url is reused for every request below. It is rebuilt each time from
            // getRealMatsuiMyCode(), so each page request reads that value again.
            string url = "";
            // WelnovoOnly chooses between two page sets. Both sets end with the same two
            // all-market faller pages.
            if (this.WelnovoOnly == false)
            {
                /////////////////////
                //// 値上がり率
                /////////////////////
                url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F01&REFINDEX=-DYRP&KEY1=T&TARGET96=DYRP&GO_BEFORE=&BEFORE=0"; // 値上がり率ランキング
                // One htmlText variable is shared by every page in this branch. Each assignment
                // replaces the previous page's text before it is parsed.
                string htmlText;
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                // A null result from Tool.httpGet is the only failure signal checked here. A page
                // that downloads but holds no rows still goes to matsuiDocumentParse and is logged
                // with whatever count it returns.
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング１～２０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    // A failed page does not end the method. The error box is shown and the code
                    // box is cleared, then the next request in the sequence still runs, so a bad
                    // code can produce this message once per page.
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                // This URL matches the previous one except for BEFORE=20, which asks for the next
                // block of 20 ranks. That is why the log line says 21 to 40.
                url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F01&REFINDEX=-DYRP&KEY1=T&TARGET96=DYRP&GO_BEFORE=&BEFORE=20"; // 値上がり率ランキング
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    // The count comes from matsuiDocumentParse for this page only. It is not a
                    // running total, so each log line reports just its own page.
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング２１～４０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                /////////////////////
                //// デイトレ適性
                /////////////////////
                if (beforeOrAfter == "午前")
                {
                    // When beforeOrAfter is exactly "午前", the rank_09 template is used; any other
                    // value, including null, falls to the rank_10 template in the else branch.
                    // Both templates are fetched with BEFORE=0 and then BEFORE=20.
                    url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F09&GO_BEFORE=&BEFORE=0"; // デイトレ適性ランキング
                    if (isDebug)
                    {
                        htmlText = dstr;
                    }
                    else
                    {
                        htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                    }
                    if (htmlText != null)
                    {
                        int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                        logText += "**松井証券デイトレ適性ランキング１～２０位 = " + count.ToString() + "件" + "\r\n";
                    }
                    else
                    {
                        printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                        this.tbMatsuiMyCode.Text = "";
                        this.tbMatsuiMyCode.Refresh();
                    }
                }
                else
                {
                    // This is the rank_10 counterpart of the rank_09 request above. It uses the
                    // same offsets and log wording, so the log lines do not show which template
                    // was used.
                    url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F10&GO_BEFORE=&BEFORE=0"; // デイトレ適性ランキング
                    if (isDebug)
                    {
                        htmlText = dstr;
                    }
                    else
                    {
                        htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                    }
                    if (htmlText != null)
                    {
                        int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                        logText += "**松井証券デイトレ適性ランキング１～２０位 = " + count.ToString() + "件" + "\r\n";
                    }
                    else
                    {
                        printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                        this.tbMatsuiMyCode.Text = "";
                        this.tbMatsuiMyCode.Refresh();
                    }
                }
                if (isDebug)
                {
                    Encoding enc = Encoding.GetEncoding("shift_jis");
                    StreamReader debugSr = new StreamReader("log/" + debugNumber + "_20.html", enc);
                    dstr = debugSr.ReadToEnd();
                    debugSr.Close();
                }

                debugNumber++;
                if (beforeOrAfter == "午前")
                {
                    // This is the second page for the same template choice as above. beforeOrAfter
                    // is tested again here, so both day-trading pages always come from the same
                    // template.
                    url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F09&GO_BEFORE=&BEFORE=20"; // デイトレ適性ランキング
                    if (isDebug)
                    {
                        htmlText = dstr;
                    }
                    else
                    {
                        htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                    }
                    if (htmlText != null)
                    {
                        int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                        logText += "**松井証券デイトレ適性ランキング２１～４０位 = " + count.ToString() + "件" + "\r\n";
                    }
                    else
                    {
                        printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                        this.tbMatsuiMyCode.Text = "";
                        this.tbMatsuiMyCode.Refresh();
                    }
                }
                else
                {
                    url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F10&GO_BEFORE=&BEFORE=20"; // デイトレ適性ランキング
                    if (isDebug)
                    {
                        htmlText = dstr;
                    }
                    else
                    {
                        htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                    }
                    if (htmlText != null)
                    {
                        int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                        logText += "**松井証券デイトレ適性ランキング２１～４０位 = " + count.ToString() + "件" + "\r\n";
                    }
                    else
                    {
                        printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                        this.tbMatsuiMyCode.Text = "";
                        this.tbMatsuiMyCode.Refresh();
                    }
                }

                ////////////////////
                ////// 値下がり率
                ////////////////////
                url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F01&REFINDEX=DYRP&KEY1=T&TARGET97=DYRP&GO_BEFORE=&BEFORE=0"; // 値下がり率ランキング
                // The faller URLs differ from the riser URLs in two places: the sort key has no
                // leading minus (DYRP instead of -DYRP), and the target parameter is TARGET97
                // instead of TARGET96.
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値下がり率ランキング１～２０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F01&REFINDEX=DYRP&KEY1=T&TARGET97=DYRP&GO_BEFORE=&BEFORE=20"; // 値下がり率ランキング
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値下がり率ランキング２１～４０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }
            }
            else
            {
                /////////////////////
                //// 値上がり率
                /////////////////////
                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=%82P%95%94&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=0";
                // In this branch the riser pages are requested once per KEY2 market filter, two
                // pages each, and no day-trading pages are fetched. That makes ten riser requests
                // followed by the two faller requests.
                string htmlText;
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証１部 １～２０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                // This is the same filter as the previous request with BEFORE=20, so it covers
                // ranks 21 to 40 within that market only.
                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=%82P%95%94&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=20";
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証１部 ２１～４０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                // Only the KEY2 value and the log label change between markets. To add or remove a
                // market, copy or delete one pair of requests at BEFORE=0 and BEFORE=20, and keep
                // its two labels in step with the filter.
                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=%82Q%95%94&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=0";
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証２部 １～２０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }
                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=%82Q%95%94&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=20";
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証２部 ２１～４０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                // The market filter is passed as a pre-encoded Shift_JIS query value. It has to
                // stay byte-encoded like this, because it is concatenated into the URL unchanged.
                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=JQ%BD%C0%DD%C0%DE%B0%C4%DE&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=0";
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証JQｽﾀﾝﾀﾞｰﾄﾞ １～２０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }
                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=JQ%BD%C0%DD%C0%DE%B0%C4%DE&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=20";
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証JQｽﾀﾝﾀﾞｰﾄﾞ ２１～４０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=JQ%B8%DE%DB%B0%BD&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=0";
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証JQｸﾞﾛｰｽ １～２０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }
                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=JQ%B8%DE%DB%B0%BD&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=20";
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証JQｸﾞﾛｰｽ ２１～４０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=%CF%BB%DE%B0%BD%DE&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=0";
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証マザーズ １～２０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_01&REFINDEX=-DYRP&KEY1=T&KEY2=%CF%BB%DE%B0%BD%DE&KEY3=&TARGET95=&TARGET96=DYRP&TARGET97=&GO_BEFORE=&BEFORE=20";
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値上がり率ランキング 東証マザーズ ２１～４０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                ////////////////////
                ////// 値下がり率
                ////////////////////
                url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F01&REFINDEX=DYRP&KEY1=T&TARGET97=DYRP&GO_BEFORE=&BEFORE=0"; // 値下がり率ランキング
                // The faller pages are not filtered by market, even in this per-market branch.
                // Their log labels carry no market name.
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値下がり率ランキング１～２０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }

                url = "http://qweb8.qhit.net/matsui/" + this.getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F01&REFINDEX=DYRP&KEY1=T&TARGET97=DYRP&GO_BEFORE=&BEFORE=20"; // 値下がり率ランキング
                if (isDebug)
                {
                    htmlText = dstr;
                }
                else
                {
                    htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                }
                if (htmlText != null)
                {
                    int count = matsuiDocumentParse(url, htmlText, isRegStockRate);
                    logText += "**松井証券値下がり率ランキング２１～４０位 = " + count.ToString() + "件" + "\r\n";
                }
                else
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    this.tbMatsuiMyCode.Text = "";
                    this.tbMatsuiMyCode.Refresh();
                }
            }
        }

        /// <summary>
        /// Returns "" when the wrapper marker is missing. Otherwise every parsed stock code is
        /// followed by a comma, so codes 1234 and 5678 give "1234,5678,". Only the order of codes
        /// matters to the caller, which compares the whole string against OldSummryStr to detect a
        /// changed list.
        /// </summary>
        private string readSokuhoSummary(string htmlText)
        {
            string ret = "";

            // Tool.skipText takes the text by ref, so each later search starts after the wrapper
            // marker. This keeps matches outside the list area from being read.
            if (Tool.skipText(ref htmlText, "class=\"contents_in_wrap\"") == false)
            {
                return ret;
            }

            string code = "";
            string dummy = "";

            while (true)
            {
                // Each list block is read in order. Parsing stops at the first block that is
                // missing either the title attribute or the code path segment, so the string
                // covers only the entries before that block.
                if (Tool.skipText(ref htmlText, "\"list_item_block\">"))
                {
                    // The title value goes into dummy and is not used. The call is made so the
                    // search position moves past the title, in the same way readSokuho reads the
                    // name here.
                    if (Tool.parseText(ref htmlText, "code\"><a title=\"", "\"", ref dummy) == false)
                    {
                        break;
                    }
                    code = "";
                    if (Tool.parseText(ref htmlText, "/brand/item/code___", "/", ref code) == false)
                    {
                        break;
                    }
                    ret += code + ",";
                }
                else
                {
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Ranks are assigned in page order starting at startRank. The return value is the last
        /// rank assigned, not the number of items: a page starting at 26 with 25 items returns 50.
        /// That is why getOsorubeki subtracts 25 or 50 to get a per-page count.
        /// </summary>
        private int readSokuho(DateTime dtNow, string htmlText, string srcStr, int startRank, bool isRegStockRate)
        {
            if (Tool.skipText(ref htmlText, "class=\"contents_in_wrap\"") == false)
            {
                return 0;
            }

            string srcName = "";
            // Only the tags "Ch" and "Ts" get a label. Any other srcStr leaves srcName empty, and
            // the status line then shows the prefix alone.
            if (srcStr == "Ch")
            {
                srcName = "2チャンネル ";
            }
            else if (srcStr == "Ts")
            {
                srcName = "textream ";
            }
            printStatus("恐るべき注目銘柄," + srcName);

            string code = "";
            string name = "";

            while (true)
            {
                if (Tool.skipText(ref htmlText, "\"list_item_block\">"))
                {
                    if (Tool.parseText(ref htmlText, "code\"><a title=\"", "\"", ref name) == false)
                    {
                        break;
                    }

                    code = "";
                    if (Tool.parseText(ref htmlText, "/brand/item/code___", "/", ref code) == false)
                    {
                        break;
                    }

                    // The cell text has its thousands separators removed and is parsed as a
                    // double, then truncated to int. "1,234.5" becomes 1234. If the cell is
                    // missing, sPrice stays "", so double.Parse throws and the value passed on
                    // stays 0.
                    string sPrice = "";
                    int matchCount = 0;
                    Tool.parseText(ref htmlText, "<td class=\"trans\">", "<", ref sPrice);
                    try
                    {
                        sPrice = sPrice.Replace(",", "");
                        matchCount = (int)double.Parse(sPrice);
                    }
                    catch
                    { }

                    // Each entry is passed to updateHashTable with its source tag and the current
                    // rank. startRank is incremented after the call, so the first entry gets the
                    // rank that was passed in.
                    updateHashTable(this.ItemHt, dtNow, isRegStockRate, code, name, matchCount, srcStr, startRank);
                    startRank++;
                }
                else
                {
                    break;
                }
            }
            // If no entry was read, this returns startRank - 1, for example 25 for a page started
            // at 26. A missing wrapper marker returns 0 earlier instead.
            return startRank - 1;
        }
        /// <summary>
        /// Fetches the Ts and Ch lists from the news site into ItemHt and resets their ranks first.
        /// The mode decides how many pages are read and whether an unchanged list is skipped.
        /// </summary>
        private void getOsorubeki(bool isRegStockRate, ref string logText)
        {
            bool isEmergeOnlyMode; ///////// 急上昇銘柄取得モード
            // Emerge-only mode needs both the checkbox and IsMarketOpen. When the market is
            // closed, the checked box is ignored and the 12-hour and 24-hour lists in the else
            // branch are used.
            if (this.ckbxEmergeOnlyMode.Checked)
            {
                if (IsMarketOpen)
                {
                    isEmergeOnlyMode = true;
                }
                else
                {
                    isEmergeOnlyMode = false;
                }
            }
            else
            {
                isEmergeOnlyMode = false;
            }

            // cnt carries the result of the last page read, and it decides whether the next page
            // is fetched. A page with fewer than 25 entries, or a failed fetch that leaves cnt as
            // it was, stops paging for that source.
            int cnt = 0;
            if (isEmergeOnlyMode)
            {
                string htmlText = Tool.httpGetErrorRecovery("http://kabu-sokuhou.com/home/index/page___1/isort___yahoo/ilimit___1/sort___last_update/direction___desc", Encoding.GetEncoding("utf-8"), "只今アクセス過多により、サイトが繋がりにくい状況になっています。再度時間を置いてお試しください。");
                // Only page 1 of the Ts list is fingerprinted. Changes that appear only on later
                // pages, or only in the Ch list, do not count as new content.
                if (htmlText != null)
                {
                    // 該当銘柄リストを取得
                    string summryStr = readSokuhoSummary(htmlText);

                    // 内容が変わっていない場合はreturn
                    if (this.OldSummryStr == summryStr)
                    {
                        // This return also skips the Ch requests and keeps the earlier rankTs and
                        // rank2Ch values, because the ranks are cleared only after this check.
                        printStatus(PrintMode.Nml, "恐るべき注目銘柄が、前回と同じ内容でした。");
                        return;
                    }
                    printStatus(PrintMode.Nml, "恐るOld:" + this.OldSummryStr);
                    printStatus(PrintMode.Nml, "恐るNew:" + summryStr);
                    // The new fingerprint is stored before any parsing. If the parsing below reads
                    // fewer entries, the next call still compares against this full summary.
                    this.OldSummryStr = summryStr;

                    // The ranks of both sources are cleared, so a stock that has dropped off the
                    // lists no longer keeps its old rank. updateHashTable then sets the ranks
                    // again for stocks still listed.
                    foreach (StockItem tp in ItemHt.Values)
                    {
                        // 前回の恐るべき注目銘柄のランクをすべてクリア
                        tp.rankTs = 0;
                        tp.rank2Ch = 0;
                    }

                    cnt = this.readSokuho(DtNow, htmlText, "Ts", 1, isRegStockRate);
                    string msg = "**恐るべき注目銘柄 textream 1時間以内 更新時間直近順 １～２５位 = " + cnt + "件";
                    printStatus(PrintMode.Nml, msg);
                    logText += msg + "\r\n";
                }
                // 25 is the full page size assumed here: page 1 returns 25 only when it filled
                // ranks 1 to 25, and that is the only case that leads to page 2.
                if (cnt == 25)
                {
                    htmlText = Tool.httpGetErrorRecovery("http://kabu-sokuhou.com/home/index/page___2/isort___yahoo/ilimit___1/sort___last_update/direction___desc", Encoding.GetEncoding("utf-8"), "只今アクセス過多により、サイトが繋がりにくい状況になっています。再度時間を置いてお試しください。");
                    if (htmlText != null)
                    {
                        // Starting at 26 continues the rank numbering from page 1. readSokuho
                        // returns the last rank, for example 50, and subtracting 25 turns that
                        // into this page's count, so cnt == 25 again means a full page.
                        cnt = this.readSokuho(DtNow, htmlText, "Ts", 26, isRegStockRate);
                        cnt -= 25;
                        string msg = "**恐るべき注目銘柄 textream 1時間以内 更新時間直近順 ２６～５０位 = " + cnt + "件";
                        printStatus(PrintMode.Nml, msg);
                        logText += msg + "\r\n";
                    }
                }
                if (cnt == 25)
                {
                    htmlText = Tool.httpGetErrorRecovery("http://kabu-sokuhou.com/home/index/page___3/isort___yahoo/ilimit___1/sort___last_update/direction___desc", Encoding.GetEncoding("utf-8"), "只今アクセス過多により、サイトが繋がりにくい状況になっています。再度時間を置いてお試しください。");
                    if (htmlText != null)
                    {
                        // The third page starts at rank 51 and subtracts 50, which follows the
                        // same rule: a full page gives 75 - 50 = 25. No fourth page is requested.
                        cnt = this.readSokuho(DtNow, htmlText, "Ts", 51, isRegStockRate);
                        cnt -= 50;
                        string msg = "**恐るべき注目銘柄 textream 1時間以内 更新時間直近順 ５１～７５位 = " + cnt + "件";
                        printStatus(PrintMode.Nml, msg);
                        logText += msg + "\r\n";
                    }
                }

                // 2ch
                string htmlText2 = Tool.httpGetErrorRecovery("http://kabu-sokuhou.com/home/index/page___1/isort___2ch/ilimit___1/sort___last_update/direction___desc", Encoding.GetEncoding("utf-8"), "只今アクセス過多により、サイトが繋がりにくい状況になっています。再度時間を置いてお試しください。");
                if (htmlText2 != null)
                {
                    // The Ch list restarts ranking at 1 and assigns cnt again. Its paging is then
                    // decided by this result, not by the Ts pages.
                    cnt = this.readSokuho(DtNow, htmlText2, "Ch", 1, isRegStockRate);
                    string msg = "**恐るべき注目銘柄 2チャンネル 1時間以内 更新時間直近順 １～２５位 = " + cnt + "件";
                    printStatus(PrintMode.Nml, msg);
                    logText += msg + "\r\n";
                }
                if (cnt == 25)
                {
                    htmlText2 = Tool.httpGetErrorRecovery("http://kabu-sokuhou.com/home/index/page___2/isort___2ch/ilimit___1/sort___last_update/direction___desc", Encoding.GetEncoding("utf-8"), "只今アクセス過多により、サイトが繋がりにくい状況になっています。再度時間を置いてお試しください。");
                    if (htmlText2 != null)
                    {
                        cnt = this.readSokuho(DtNow, htmlText2, "Ch", 26, isRegStockRate);
                        cnt -= 25;
                        string msg = "**恐るべき注目銘柄 2チャンネル 1時間以内 更新時間直近順 ２６～５０位 = " + cnt + "件";
                        printStatus(PrintMode.Nml, msg);
                        logText += msg + "\r\n";
                    }
                }
                if (cnt == 25)
                {
                    htmlText2 = Tool.httpGetErrorRecovery("http://kabu-sokuhou.com/home/index/page___3/isort___2ch/ilimit___1/sort___last_update/direction___desc", Encoding.GetEncoding("utf-8"), "只今アクセス過多により、サイトが繋がりにくい状況になっています。再度時間を置いてお試しください。");
                    if (htmlText2 != null)
                    {
                        cnt = this.readSokuho(DtNow, htmlText2, "Ch", 51, isRegStockRate);
                        cnt -= 50;
                        string msg = "**恐るべき注目銘柄 2チャンネル 1時間以内 更新時間直近順 ５１～７５位 = " + cnt + "件";
                        printStatus(PrintMode.Nml, msg);
                        logText += msg + "\r\n";
                    }
                }
            }
            else
            {
                string htmlText;
                // Outside emerge-only mode there is no fingerprint check, so the ranks are cleared
                // and set again on every call.
                foreach (StockItem tp in ItemHt.Values)
                {
                    // 前回の恐るべき注目銘柄のランクをすべてクリア
                    tp.rankTs = 0;
                    tp.rank2Ch = 0;
                }

                //////////////////////////////////////////////////////////// 12H
                htmlText = Tool.httpGetErrorRecovery("http://kabu-sokuhou.com/home/index/isort___yahoo/", Encoding.GetEncoding("utf-8"), "只今アクセス過多により、サイトが繋がりにくい状況になっています。再度時間を置いてお試しください。");
                if (htmlText != null)
                {
                    // Only one page per source is read here, and the labels say ranks 1 to 25. The
                    // two URLs also ask for different time windows, as the log labels state.
                    cnt = this.readSokuho(DtNow, htmlText, "Ts", 1, isRegStockRate);
                    string msg = "**恐るべき注目銘柄 textream 12時間以内 １～２５位 = " + cnt + "件";
                    printStatus(PrintMode.Nml, msg);
                    logText += msg + "\r\n";
                }

                //////////////////////////////////////////////////////////// 24H
                htmlText = Tool.httpGetErrorRecovery("http://kabu-sokuhou.com/home/index/isort___2ch/ilimit___24/", Encoding.GetEncoding("utf-8"), "只今アクセス過多により、サイトが繋がりにくい状況になっています。再度時間を置いてお試しください。");
                if (htmlText != null)
                {
                    cnt = this.readSokuho(DtNow, htmlText, "Ch", 1, isRegStockRate);
                    string msg = "**恐るべき注目銘柄 2チャンネル 24時間以内 １～２５位 = " + cnt + "件";
                    printStatus(PrintMode.Nml, msg);
                    logText += msg + "\r\n";
                }
            }
        }

        ///////////////////////////////
        //// スレッドからの更新
        ///////////////////////////////
        public void readBBS(string url, ref string post2ch, ref string postTextream)
        {
            Encoding bbsEnc = Encoding.GetEncoding("UTF-8");
            string htmlText = Tool.httpGet(url, bbsEnc);
            // When the download fails the method returns before writing the copy, so
            // data/debug.html keeps the previous page.
            if (htmlText == null)
            {
                return;
            }

            StreamWriter sw = new StreamWriter("data/debug.html", false, bbsEnc);
            sw.Write(htmlText);
            sw.Close();

            string targetText = "";
            // If either marker is missing, nothing is appended and post2ch is left as the caller
            // passed it.
            if (Tool.parseText(ref htmlText, "【2ch】市況1板、株式板の反応", "板別にレスを表示する", ref targetText))
            {
                // The loop ends only when parseText returns false. It therefore depends on the ref
                // argument moving past each matched comment on every successful call.
                while (true)
                {
                    string comment = "";
                    if (Tool.parseText(ref targetText, "class=\"this_comment\">", "</div>", ref comment))
                    {
                        post2ch += comment + "\r\n<hr>\r\n";
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the remark as its own key, so the same remark text is never added twice to one
        /// memo.
        /// </summary>
        private void updateWithComment(DateTime dtNow, string sCode, string sName, string remark)
        {
            this.updateWithComment(dtNow, sCode, sName, remark, remark);
        }
        /// <summary>
        /// Makes sure sCode exists in ItemHt under source tag "Kn" and prepends remark to its memo
        /// unless key already appears there. When key and remark differ, a new remark whose key is
        /// already present is dropped.
        /// </summary>
        private void updateWithComment(DateTime dtNow, string sCode, string sName, string key, string remark)
        {
            // Commas in the remark become "、" before it is stored, so the memo never gets a comma
            // from this method.
            remark = remark.Replace(",", "、");
            int matchCount = 0;
            StockItem ref_tp = (StockItem)ItemHt[sCode];
            if (ref_tp != null)
            {
                // The stock's existing curPrice is passed as matchCount, so updateHashTable
                // receives the value it already holds. A stock not yet in the table is passed 0.
                matchCount = ref_tp.curPrice;
            }
            updateHashTable(this.ItemHt, dtNow, false, sCode, sName, matchCount, "Kn");

            // The item is looked up again after updateHashTable, because a code that was missing
            // before the call may be present afterwards.
            ref_tp = (StockItem)ItemHt[sCode];
            printStatus(key);
            // The check is a plain substring test: any memo that already contains key anywhere,
            // even inside a longer word, blocks the new remark.
            if (ref_tp != null && ref_tp.myMemo.IndexOf(key) < 0)
            {
                if (0 < ref_tp.myMemo.Length)
                {
                    // New remarks go at the front, separated by one space. A memo "A" with remark
                    // "B" becomes "B A", and an empty memo becomes just "B".
                    ref_tp.myMemo = " " + ref_tp.myMemo;
                }
                ref_tp.myMemo = remark + ref_tp.myMemo;
            }
        }
    }
}
