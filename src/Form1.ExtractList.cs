/*
 * Builds a special-quote report and mails it, adds fetched market data to each row of a stock
 * history CSV, and turns pages from several stock sites into rows in the tbExtracted text box. The
 * report method gets its text from the other reportTokuStocks overload using ItemHt and ItemUcHt.
 * It mails the text only below a size limit, then exports TokuHt entries to CSV.
 * addStockInfoToStockCsv reads stockhist-r.csv twice: the first pass fills AlStockCsv, which
 * findFinalPercent searches during the second pass that writes stockhist-w.csv. Each page parser
 * saves the raw HTML, walks it with Tool.skipText/parseText, and passes each code, name and remark
 * to addToTbExtracted, which merges the remark or counts repeats for narrowList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.VisualBasic;

namespace CheckStock {
    public partial class Form1 : System.Windows.Forms.Form {

        /// <summary>
        /// Returns true when the other overload produced a report and false when it did not. The
        /// CSV export and the hiding of the wait form run in both cases, and ret stays true even
        /// when the mail is held back by the size check.
        /// </summary>
        private bool reportTokuStocks(bool isYorimae, bool isDebug) {
            const string debugFileName = @"report/rep_toku_nopre.html";
			// File.Delete raises no error when the file is absent, so this only clears output left
			// by an earlier run.
			System.IO.File.Delete(debugFileName);

            // Paired with FrmWaitHide just before the return at the end of this method.
            FrmWaitShow();
			bool ret = false;
            string name_toku_file = "report/rep_toku.html";
            System.IO.File.Delete(debugFileName);

                     // Filled through ref by the other overload: the main report and its 30-line
                     // part, its subject, and a second "AB" report with its own subject and
                     // 30-line part.
                     string report = "";
                     string rep30 = "";
                     string subject = "";
                     DateTime tokuTime = DateTime.MinValue;
                     string reportAB = "";
                     string subjectAB = "";
                     string rep30ab = "";
            // An empty subjectAB after this call is what later skips the second mail.
            if (reportTokuStocks(ItemHt, ItemUcHt, 1, "l", isYorimae, isDebug // and test mode
                    , ref report, ref rep30, ref tokuTime, ref subject, ref reportAB, ref rep30ab, ref subjectAB
            )) {
                // The text is wrapped in pre so its column layout survives in an HTML mail.
                // fileSize is a character count divided by 1024 with integer division. For
                // example, 2,500,000 characters gives 2441, which is not below 1000, so the mail
                // is not sent.
                string report1 = "<pre>\r\n" + report + rep30 + "</pre>\r\n";
                int fileSize = report1.Length / 1024;
                printStatus(PrintMode.Nml, "特別買い気配レポート長＝" + fileSize + "Kバイト");
                if (fileSize < 1000) {
                    string mark = "";
                    // The first phrase found in this order decides mark: short-sell phrases give
                    // "AS" and the rest give "AB". If reportAB contains both ★値幅到達 and 空売りテスト, the
                    // earlier test wins and mark is "AB".
                    if (0 <= reportAB.IndexOf("★値幅到達")) {
                        mark = "AB";
                    } else if (0 <= reportAB.IndexOf("空売りテスト")) {
                        mark = "AS";
                    } else if (0 <= reportAB.IndexOf("【Ｓ高買い")) {
                        mark = "AB";
                    } else if (0 <= reportAB.IndexOf("【Ｓ高剥げ")) {
                        mark = "AB";
                    } else if (0 <= reportAB.IndexOf("Ｓ狙い")) {
                        mark = "AB";
                    } else if (0 <= reportAB.IndexOf("高気配比の空売り")) { // 自分が買い気配の場合は売り少ないので検出不能
                        mark = "AS";
                    } else if (0 <= reportAB.IndexOf("寄前比買い")) {
                        mark = "AB";
                    }
                    string markS = "";
                    // markS depends only on 【Ｓ高 being present, so it can be set whatever mark
                    // became.
                    if (0 <= reportAB.IndexOf("【Ｓ高")) {
                        markS = "Ｓ高";
                    }
                    string type = "特買い";
                    if (isYorimae) {
                        type = "寄前買い気配";
                    }
					// The subject is the header text box, then markS, the report type, ＠,
					// DatetimeForMail and the subject from the overload. The null passed last is
					// handed to sendHtmlMail as is.
					sendHtmlMail(tbEmergeMailSubjectHeader.Text + markS + type + "＠" + DatetimeForMail + " " + subject
                        , report1, null);
					// The file is deleted before Tool.addFileToTop writes it, so what it held from
					// an earlier run is not kept.
					System.IO.File.Delete(name_toku_file);
                    Tool.addFileToTop(name_toku_file, report1);
                    // This second mail uses the overload that takes an explicit recipient and
                    // carries mark in its subject. It also writes its own file, rep_tokuAB.html.
                    if (subjectAB != "") {
                        string report1ab = "<pre>\r\n" + reportAB + rep30ab + "</pre>\r\n";
                        sendHtmlMail(tbEmergeMailSubjectHeader.Text + "【ABAS】" + markS + type + mark + "＠" + DatetimeForMail + " " + subjectAB,
                            "alert@mail.example", // hard coding
                            report1ab, null);
						System.IO.File.Delete("report/rep_tokuAB.html");
                        Tool.addFileToTop("report/rep_tokuAB.html", report1ab);
                    }
                    // Runs only when the first mail was actually sent.
                    autoLocateStocks();
                }  else {
                    printStatus(PrintMode.Attn, "メール量が" + fileSize + "KBと1000KBより多いため、メール送信を中止します。");
					System.IO.File.Delete(name_toku_file);
                }
                ret = true;
            } else {
                printStatus(PrintMode.Attn, "特別気配はありませんでした。");
				System.IO.File.Delete(name_toku_file);
                ret = false;
            }
            // Writes, in Shift_JIS, each TokuHt entry whose reachPercent is above zero as name,
            // code, percent, and then copies the file to a name with today's date in yyyyMMdd
            // form. Passing true lets a second run on the same day overwrite that copy. The empty
            // catch means any IO failure here only leaves the CSV missing and does not change ret.
            try {
                // output toku-today.csv
                System.IO.StreamWriter sw = new System.IO.StreamWriter("report/toku-today.csv", false, System.Text.Encoding.GetEncoding("shift_jis"));
                foreach (StockToku st in TokuHt.Values) {

                    if (st.reachPercent > 0) {
                        sw.WriteLine(st.sName + "," + st.sCode + "," + st.reachPercent);
                    }
                }
                sw.Close();
                System.IO.File.Copy("report/toku-today.csv", "report/toku-today" + DateTime.Now.ToString("yyyyMMdd") + ".csv", true);
            } catch {}

            FrmWaitHide();
            return ret;
        }

        /// <summary>
        /// Scans all of AlStockCsv and keeps the last row whose code and short date string match.
        /// It does not stop at the first match, and it returns "" when nothing matches. It only
        /// finds data after addStockInfoToStockCsv has filled AlStockCsv in its first pass. Both
        /// sides use ToShortDateString, so the comparison follows the same culture format.
        /// </summary>
        private string findFinalPercent(string sCode, string dateStr) {
            string ret = "";
            foreach (StockCsv sc in AlStockCsv) {
                if (dateStr == sc.dt.ToShortDateString() && sCode == sc.sCode) {
                    ret = sc.sPercent;
                }
            }
            return ret;
        }
        /// stockhist-r.csvに次の列を追加して書き込む
        private void addStockInfoToStockCsv() {
            // First pass: collects the rows from the opening part of the session, which
            // findFinalPercent searches later.
            System.IO.StreamReader sr = null;
            try {
                sr = new System.IO.StreamReader("report/stockhist-r.csv", System.Text.Encoding.GetEncoding("Shift_JIS"));
            } catch {
                printStatus(PrintMode.ErrMsgBox, "report/stockhist-r.csvが存在しないか、別のアプリで開いています。");
                return;
            }
            // Replaced on every call, so findFinalPercent only sees the file as read by the latest
            // run.
            AlStockCsv = new List<StockCsv>();
            string s = null;
            while ((s = sr.ReadLine()) != null) {
                string[] sp = s.Split(new char[] { ',' });
                // Skips blank lines and the header row, whose first cell is 日時.
                if (sp[0] == "" || sp[0] == "日時" ) {
                    continue;
                }
                // Hyphens become spaces before parsing. Later the first ten characters are read at
                // fixed offsets 0, 5 and 8 for year, month and day, so the date part must keep
                // that layout.
                DateTime buf = DateTime.Parse(sp[0].Replace("-", " "));
                DateTime boundary0900 = new DateTime(buf.Year, buf.Month, buf.Day, 9, 0, 0);
                DateTime boundary0930 = new DateTime(buf.Year, buf.Month, buf.Day, 9, 27, 0); // 9:30は処理時間で補正多いので判別時間を9:27に短縮する。
                // Keeps rows stamped from 9:00 through 9:27 of their own day, inclusive. For
                // example, 09:15 is kept, while 08:59 and 09:28 are dropped.
                if (buf < boundary0900 || boundary0930 < buf) {
                    continue;
                }
                StockCsv sc = new StockCsv();
                sc.line = s;
                sc.dt = DateTime.Parse(sp[0].Replace("-", " "));
                sc.sCode = sp[1];
                sc.sName = sp[2];
                // Column 11 must exist; a shorter row throws IndexOutOfRangeException, which
                // nothing in this method catches.
                sc.sPercent = sp[10];
                AlStockCsv.Add(sc);
            }
            sr.Close();
            try {
                // Second pass: the file is opened again so that reading starts from the top.
                sr = new System.IO.StreamReader("report/stockhist-r.csv", System.Text.Encoding.GetEncoding("Shift_JIS"));
            } catch {
                printStatus(PrintMode.ErrMsgBox, "report/stockhist-r.csvが存在しないか、別のアプリで開いています。");
                return;
            }
            System.IO.StreamWriter sw = null;
            try {
                // The result goes to a separate file, so the input is never overwritten while it
                // is being read.
                sw = new System.IO.StreamWriter("report/stockhist-w.csv", false, System.Text.Encoding.GetEncoding("Shift_JIS"));
            } catch {
                printStatus(PrintMode.ErrMsgBox, "report/stockhist-w.csvに書き込めません。別のアプリで開いていませんか？");
                // The reader is closed here because the method returns before the closes at its
                // end.
                sr.Close();
                return;
            }
            s = null;
            Boolean firstLine = true;
            // Fixed at 1 in this method, so every moldMode == 1 branch below runs.
            int moldMode = 1;
            StockItem stk = null;
            // Incremented once per data row. Once it has passed 350, every further row sleeps five
            // seconds before continuing.
            int wait = 0;
            string pretitle = "";
            while ((s = sr.ReadLine()) != null) {
                string[] sp = s.Split(new char[] { ',' });
                if (sp[0] == "" || sp[0] == "日時") {
                    if (sp[0] == "日時") {
                        // String.Replace changes every ",," in the header, not only the first,
                        // while the data rows fill only their first empty cell.
                        pretitle = s.Replace(",,", ",最終値幅到達,");
                    }
                    continue;
                }
                 // A fresh StockItem for each row; Tool.getBasicsFromKabutan fills it by ref, and
                 // per, pbr, yieldRate, trustRate, marketCap and sUnit are read from it later.
                 stk = new StockItem();
                 stk.sCode = sp[1];

                // from kabutan
                 Tool.getBasicsFromKabutan(stk.sCode, ref stk, this);
                 // The default is 現. It becomes 貸 if the first string returned by
                 // getRealTimePriceFromMatsui contains 貸, or 信 if it contains only 信; 貸 is tested
                 // first. All other outputs of that call are dropped into the temporary variables.
                 string sMarket = "現,";
                 string sTmp = "";
                 double dTmp = 0;
                 int iTmp = 0;
                 string debug = "";
                 getRealTimePriceFromMatsui(stk.sCode, ref sTmp, ref dTmp, ref dTmp, ref dTmp, ref dTmp, ref dTmp,
                    ref iTmp, ref iTmp, ref dTmp, ref dTmp, ref dTmp, ref dTmp,
                    ref debug, ref debug);
                 if (sTmp.IndexOf("貸") >= 0) {
                     sMarket = "貸,";
                 } else if (sTmp.IndexOf("信") >= 0) {
                     sMarket = "信,";
                 }
                // 株主のロード
                string floatRatio = "100";
                string specificRatio = "0";
                double specificRatioDouble = 0;
                double nStocks = 0;
                if (Tool.getStockHolderNew(stk.sCode) != null) {
                    StockHolder holder = Tool.getStockHolderNew(stk.sCode);
                    if (0 <= holder.floatRatio) {
                        floatRatio = holder.floatRatio + "";
                    }
                    if (0 <= holder.specificRatio) {
                        specificRatio = holder.specificRatio + "";
                        specificRatioDouble = holder.specificRatio;
                    }
                    if (0 <= holder.nStocks) {
                        // Converted to millions of shares; for example, 25,000,000 becomes 25.
                        nStocks = holder.nStocks / 1000000.0;
                    }
                }

                string buf = "";
                Boolean dataExist = false;

                // yahooを過日から読む　終値を探す
                int year = int.Parse(sp[0].Substring(0, 4)); // "2009-10-23"
                int month = int.Parse(sp[0].Substring(5, 2));
                int day = int.Parse(sp[0].Substring(8, 2));
                DateTime basicTime = new DateTime(year, month, day);
                // Comes from the first pass; it is "" when no row from the 9:00 to 9:27 window
                // matched this code and date.
                string finalPercent = findFinalPercent(stk.sCode, basicTime.ToShortDateString());
                // The value goes into the first empty cell. For example, "a,b,,c" with 12.3
                // becomes "a,b,12.3,c". A row with no ",," is left as it is, so its later columns
                // sit one place further left than the header.
                int firstEmpty = s.IndexOf(",,");
                if (firstEmpty >= 0) {
                    s = s.Substring(0, firstEmpty) + "," + finalPercent + "," + s.Substring(firstEmpty + 2);
                }

                // The loop below treats al[i+1] as the previous day and al[i-1] as the next day,
                // so the list is read newest first. Starting seven days after the base date leaves
                // room for those next-day rows.
                DateTime start4scan = basicTime.AddDays(7);
                List<StockHist> al = Tool.yahooHistory(stk, start4scan, MarketStatus, 3);
                if (350 < wait++) {
                    System.Threading.Thread.Sleep(5000);
                    printStatus(PrintMode.Attn, "Yahoo株価履歴アクセスが350回を超えています。5秒待ちます。");
                }
                double ave = 0;
                double dummy = 0;
                double period25 = 25;
                // More than 26 rows gives a 25-day period. From 12 to 26 rows, the period is Count
                // - 2; for example, 20 rows gives 18. With 11 or fewer rows, only a warning is
                // printed and the period stays 25.
                if (26 < al.Count) {
                    period25 = 25;
                } else if (11 < al.Count) {
                    period25 = al.Count - 2; // 最新日までの移動平均
                    printStatus(
                        PrintMode.Attn, "Yahoo株価履歴が２５日無いので、少ない日で計算" + stk.sCode + "," + stk.sName + "," + period25 + "日");
                } else {
                    printStatus(
                        PrintMode.Attn, "Yahoo株価履歴が１２日ありませんでした。" + stk.sCode + "," + stk.sName + "," + al.Count + "日");
                }
                // The first ten characters with slashes removed must equal StockHist.date for a
                // row to be processed. The loop ends at Count - 2, so al[i + 1] always exists.
                string readyKey = sp[0].Substring(0, 10).Replace("/", "");
                for (int i = 0; i < al.Count - 1; i++) {
                    if (readyKey != al[i].date) {
                        continue;
                    }
                    printStatus(PrintMode.Nml, "処理:" + sp[2]);
                    StockHist shYest = al[i + 1];
                    StockHist sh = al[i];
                    //----値幅到達チェック
                    int prefirst = 0;
                    int preHigh = 0;
                    int preLow = 0;
                    // At i == 0 there is no next-day row, so the three next-day values stay 0. An
                    // error is printed, but the row is still written.
                    if (0 < i) {
                        prefirst = al[i - 1].start;
                        preHigh = al[i - 1].high;
                        preLow = al[i - 1].low;
                    }
                    
                    if (prefirst == 0) {
                       printStatus(PrintMode.Err, "明日のデータが無いため、今日の処理をすることはできません。" 
                            + stk.sCode + "," + stk.sName);
                    }

                    // A day counts as reached when its close is at least the previous close plus
                    // Tool.getPriceWidth of that close, and the close also equals the high. For
                    // example, with previous close p and width w, end >= p + w and high == end.
                    double yestYestResultTest = shYest.yestLast + Tool.getPriceWidth(shYest.yestLast);
                    bool yestYestReach = false;
                    if (yestYestResultTest <= shYest.end) {
                        if (shYest.high == shYest.end) {
                            yestYestReach = true;
                        }
                    }
                    double resultTest = sh.yestLast + Tool.getPriceWidth(sh.yestLast);
                    bool reach = false;
                    if (resultTest <= sh.end) {
                        if (sh.high == sh.end) {
                            reach = true;
                        }
                    }

                    dataExist = true;
                    // dummy receives the two outputs that are not needed; only the average is
                    // used.
                    Tool.getAveAndSigma(al, i + 1, (int)period25, ref ave, ref dummy, ref dummy); // 今日までの過去移動平均

                    int pw = Tool.getPriceWidth(sh.yestLast);
                    buf = "";
                    // buf is rebuilt on each matching date, so if several history entries matched,
                    // only the last one is kept.
                    if (moldMode == 1) {
                        buf = "," + sMarket + stk.per + "," + stk.pbr + "," + stk.yieldRate +
                         "," + stk.trustRate + "," + (int)ave;
                    }
                    buf += "," + floatRatio
                        + "," + specificRatio
                        + "," + sh.yestLast + "," + yestYestReach.ToString() + "," + pw // 前日注目度 前日到達
                        + "," + sh.start + "," + sh.high + "," + sh.low + "," + sh.end
                        + "," + reach.ToString() // 今日到達
                        + "," + prefirst + "," + preHigh + "," + preLow;
                }
                // Moves the base date back four days on Mondays and five days on Tuesdays before
                // the second history fetch; other weekdays are left unchanged.
                DayOfWeek w = basicTime.DayOfWeek;
                if (w == DayOfWeek.Monday) {
                    basicTime = basicTime.AddDays(-4);
                } else if (w == DayOfWeek.Tuesday) {
                    basicTime = basicTime.AddDays(-5);
                }
                // 期間
                // yahooから日付を含む指定した期間の履歴を得る
                al = Tool.yahooHistory(stk, basicTime, MarketStatus, 3);

                int minYasu = 0;
                int volSumLong = 0;
                int maxHigh = 0;
                double high25 = 0;
                double aveLong = 0;
                double dayCount4Long = 0;
                int volSumRecent = 0;
                int periodDays = 0;
                double periodAve = 0;
                double periodHigh = 0;
                double periodLow = 0;
                // ave is passed again and may be overwritten here, but its earlier value is
                // already in buf.
                Tool.calcHistStat(al, stk.sCode, stk.sName, ref minYasu, ref volSumLong, ref maxHigh, ref high25,
                    ref aveLong, ref ave, ref dayCount4Long,
                    ref volSumRecent, ref periodDays, 
                    ref periodAve, ref periodHigh, ref periodLow
                    );
                // Integer division into thousands of shares.
                long yasuLong = volSumLong / 1000;
                long yasuRecent = volSumRecent / 1000;
                // 残高
                int yasu2 = 0; int yasu3 = 0; // out
                Tool.yahooCreditHistory(stk, basicTime, ref yasu2, ref yasu3);
                double balanceRate = 0;
                // The difference between the two credit balances divided by the long-period
                // volume, guarded against zero. For example, (300,000 - 100,000) / 50,000 gives 4.
                if (0 < volSumLong) {
                    balanceRate = (double)(yasu3 - yasu2)  / volSumLong;
                }
                double balanceVolSpecific = 0;
                // The balance difference in thousands divided by the shares not held by specific
                // holders, in millions. For example, with nStocks 20 and a specific ratio of 60,
                // dNum is 8, and a difference of 400,000 gives 400 / 8 = 50. The value stays 0
                // when the share count is unknown or the specific ratio is 100 or more.
                if (0 < nStocks && specificRatioDouble < 100) {
                    double dNum = nStocks * (1.0 - specificRatioDouble / 100);
                    balanceVolSpecific = (yasu3 - yasu2) / 1000.0 / dNum;
                }

                if (moldMode == 1) {
                    buf += "," + periodDays + "," + (int)periodAve + "," + periodHigh
                        + "," + periodLow + "," + high25 + "," + yasuLong;
                    buf += "," + stk.marketCap + "," + stk.sUnit + "," + yasuRecent;
                    buf += "," + yasu2 / 1000 + "," + yasu3 / 1000 + "," + balanceRate.ToString("0.#") + "," + balanceVolSpecific.ToString("0.#");
                }

                // With no matching date, the values computed above are thrown away and empty cells
                // are written in their place. The padding is 13 cells for the per-day values plus
                // 6, 3 and 4 for the period, size and balance groups, so later rows still line up
                // with the header.
                if (! dataExist) {
                    buf = "";
                    if (moldMode == 1) {
                        buf = "," + sMarket + stk.per + "," + stk.pbr + "," + stk.yieldRate +
                     "," + stk.trustRate + ",";
                    }
                    buf += ",,,,,,,,,,,,,"; // 13
                    if (moldMode == 1) {
                        buf += ",,,,,,"; // 6
                        buf += ",,,"; // 3
                        buf += ",,,,"; // 4
                    }
                }
                // The header is written once, before the first data row. It is the modified header
                // line, or, when there is none, one comma per comma in the first data row. The
                // column names added here must stay in the same order as the values built in buf.
                if (firstLine) {
                    firstLine = false;
                    string prex = ""; // 重複データ分の桁合わせ
                     if (pretitle != "") {
                        prex = pretitle;
                     } else {
                         for (int k = Tool.countString(s, ","); k > 0; k--) {
                             prex += ",";
                         }
                     }

                    if (moldMode == 1) {
                        prex += ",種別,PER,PBR,利回り,信用倍率,25日平均";
                    }
                    prex += ",浮動比率,固定比率,前日値,前日STOP,値幅,始値,高値,安値,現値,今日STOP,翌日始値,翌日高値,翌日安値";
                    if (moldMode == 1) {
                        prex += ",期間,期間平均,期間高値,期間安値,25日高,25日出来";
                        prex += ",時価総額,単位数,前日出来";
                        prex += ",売残(千),買残(千),残高25平均率,残高非特定発行率";
                    }
                    sw.WriteLine(prex);
                }
                // Each output row is the input row, with finalPercent inserted, followed by the
                // added columns.
                sw.WriteLine(s + buf);
            }
            printStatus(PrintMode.Nml, "処理を終えました。");
            sr.Close();
            sw.Close();
        }

        /// <summary>
        /// The last element of the split is never looked at, so text after the final newline is
        /// dropped. Lines with fewer than three cells are removed, and commas in the remark become
        /// 、 so each row keeps three cells.
        /// </summary>
        private void narrowToTbExtracted(string sCode, string sName, string remark) {
            string[] spRow = tbExtracted.Text.Split(new char[]{'\n'});
            string sOut = "";
            remark = remark.Replace(",", "、");
            bool bAdd = false;

            for (int i = 0; i < spRow.Length -1; i++) {
                spRow[i] = spRow[i].Trim();
                string[] spCell = spRow[i].Split(new char[]{','});
                if (2 >= spCell.Length) {
                    continue;
                }
                // A repeated code gets a counter in 【】: with no counter it becomes 【2】, and 【2】
                // becomes 【3】. The old third cell and the new remark are joined with a space.
                // int.Parse throws if the bracket holds anything other than a number.
                if (spCell[0] == sCode) {
                    bAdd = true;
                    string prev = spCell[2];
                    string work = "";
                    bool bFind = Tool.parseText(ref prev, "【", "】", ref work);
                    int count = 2;
                    if (bFind) {
                        count = int.Parse(work);
                        count ++;
                    }
                    prev = prev.Replace("】", "");
                    sOut += sCode + "," + sName + ",【" + count + "】" + prev + " " + remark + "\r\n";
                } else {
                    sOut += spRow[i] + "\r\n";
                }
            }
            // A code not found in the box is added at the end without a counter, so it only gets
            // one when it appears a second time.
            if (! bAdd) {
                sOut += sCode + "," + sName + "," + remark + "\r\n";
            }
            tbExtracted.Text = sOut;
        }
        /// <summary>
        /// Adds a remark to an existing row only if that row does not already contain it. A stock
        /// that is new is appended as a separate row.
        /// </summary>
        private void addToTbExtracted(string sCode, string sName, string remark) {
            string[] spRow = tbExtracted.Text.Split(new char[]{'\n'});
            // Prints the number of pieces the split produced, which is one more than the number of
            // lines processed below.
            printStatus("rows=" + spRow.Length);
            string sOut = "";
            remark = remark.Replace(",", "、");
            bool bAdd = false;

            // Same row handling as narrowToTbExtracted: the last piece is skipped, lines are
            // trimmed, and lines with fewer than three cells are removed.
            for (int i = 0; i < spRow.Length -1; i++) {
                spRow[i] = spRow[i].Trim();
                string[] spCell = spRow[i].Split(new char[]{','});
                if (2 >= spCell.Length) {
                    continue;
                }
                if (spCell[0] == sCode) {
                    string prev = spCell[2];
                    bAdd = true;
                    // When the remark is already present, the existing row is kept as it is.
                    if (0 > prev.IndexOf(remark)) {
                        // An empty remark is found at index 0, so it never changes an existing
                        // row.
                        sOut += sCode + "," + sName + "," + prev + " " + remark + "\r\n";
                    } else {
                        sOut += spRow[i] + "\r\n";
                    }
                } else {
                    sOut += spRow[i] + "\r\n";
                }
            }
            if (! bAdd) {
                sOut += sCode + "," + sName + "," + remark + "\r\n";
            }
            tbExtracted.Text = sOut;
        }
        /// <summary>
        /// Selects counting of repeats when narrowing, or plain remark merging otherwise.
        /// </summary>
        void addToTbExtracted(string sCode, string sName, string remark, bool isNarrowing) {
            if (isNarrowing) {
                narrowToTbExtracted(sCode, sName, remark);
            } else {
                addToTbExtracted(sCode, sName, remark);
            }
        }
        void narrowList() {
            // Keeps only rows with a 【 counter right after a comma, which are the rows
            // narrowToTbExtracted has marked as repeats. If no row has one, the box is left
            // unchanged and a message box is shown.
            if (tbExtracted.Text.IndexOf(",【") > 0) {
                string[] spRow = tbExtracted.Text.Split(new char[]{'\n'});
                string sOut = "";
                for (int i = 0; i < spRow.Length -1; i++) {
                    spRow[i] = spRow[i].Trim();
                    if (spRow[i].IndexOf(",【") > 0) {
                        sOut += spRow[i] + "\r\n";
                    }
                }
                tbExtracted.Text = sOut;
            } else {
                printStatus(PrintMode.ErrMsgBox, "重複がなく絞込みができませんでしたので、検索結果を追加しました。");
            }
        }

        // HTML解析：YahooPF
        private const string YAHOO_PF_ROW = "<STRONG>ポートフォリオ</STRONG>";
        /// <summary>
        /// Combined with a running number and YAHOO_PF_CODE_END, this matches each item's header,
        /// such as "&lt;TH id=viewItem3&gt;".
        /// </summary>
        private const string YAHOO_PF_CODE = "<TH id=viewItem";
        private const string YAHOO_PF_CODE_END = ">";
        private const string YAHOO_PF_VOLUME = "<EM class=strong>";
        private const string YAHOO_PF_VOLUME_END = "</EM>";
        private const string YAHOO_PF_NAME_END = "</DIV>";
        private const string YAHOO_PF_PRICE = "<EM class=strong>";
        private const string YAHOO_PF_PRICE_END = "</EM>";
        private const string YAHOO_PF_VOLUME2 = "id=inputPortion ";
        private const string YAHOO_PF_VOLUME_END2 = "maxLength";
        private const string YAHOO_PF_PRICE2 = "id=inputPrice ";
        private const string YAHOO_PF_PRICE_END2 = "maxLength";
        private const string YAHOO_PF_REMARK = "id=inputRemarks";
        private const string YAHOO_PF_REMARK_END = "</TEXTAREA>";

        /// <summary>
        /// Writes the page to data/debug.html, overwriting it, before checking for the portfolio
        /// marker, so the file holds the last page handed in even when nothing is parsed. Items are
        /// read in groups of up to three, and holdMode records how many headers were found in a
        /// row. num keeps counting across groups: with headers 1 to 5, the first pass finds 1 to 3,
        /// the second finds 4 and 5, and the third stops at 6.
        /// </summary>
        public void yahooPfDocumentParse(int mode, string htmlText, bool isNarrowing) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter("data/debug.html", false, 
                System.Text.Encoding.GetEncoding("utf-8"));
            sw.Write(htmlText);
            sw.Close(); 
            if (0 > htmlText.IndexOf(YAHOO_PF_ROW)) {
                return;
            }
            int num = 1; 
            while (true) {
                int holdMode = 0;
                if (! Tool.skipText(ref htmlText, YAHOO_PF_CODE + num + YAHOO_PF_CODE_END, "")) {
                    break;
                }
                num ++;
                if (! Tool.skipText(ref htmlText, YAHOO_PF_CODE + num + YAHOO_PF_CODE_END, "")) {
                    holdMode = 1;
                } else {
                    num ++;
                    if (! Tool.skipText(ref htmlText, YAHOO_PF_CODE + num + YAHOO_PF_CODE_END, "")) {
                        holdMode = 2;
                    } else {
                        num ++;
                        holdMode = 3;
                    }
                }
                
                string code = "";
                // Codes for the group come first, then names, both taken from the same strong-em
                // markers in order.
                if (! Tool.parseText(ref htmlText, YAHOO_PF_VOLUME, YAHOO_PF_VOLUME_END, ref code)) {
                    break;
                }
                string code2 = "";
                if (1 < holdMode) {
                    if (! Tool.parseText(ref htmlText, YAHOO_PF_VOLUME, YAHOO_PF_VOLUME_END, ref code2)) {
                        break;
                    }
                }
                string code3 = "";
                if (2 < holdMode) {
                    if (! Tool.parseText(ref htmlText, YAHOO_PF_VOLUME, YAHOO_PF_VOLUME_END, ref code3)) {
                        break;
                    }
                }
                // Moves past the name column heading before the names are read.
                Tool.skipText(ref htmlText, "名称" + YAHOO_PF_NAME_END, "");
                
                string name = "";
                if (! Tool.parseText(ref htmlText, YAHOO_PF_PRICE, YAHOO_PF_PRICE_END, ref name)) {
                    break;
                }
                string name2 = "";
                if (1 < holdMode) {
                    if (! Tool.parseText(ref htmlText, YAHOO_PF_PRICE, YAHOO_PF_PRICE_END, ref name2)) {
                        break;
                    }
                }
                string name3 = "";
                if (2 < holdMode) {
                    if (! Tool.parseText(ref htmlText, YAHOO_PF_PRICE, YAHOO_PF_PRICE_END, ref name3)) {
                        break;
                    }
                }
                string value = "";
                string value2 = "";
                string value3 = "";
                // For each item in the group, the price is wrapped in ≪≫ and put in front of the
                // remarks textarea text to form the remark. The quantity is read but not included
                // in the remark.
                Tool.skipText(ref htmlText, "※データ入力中は自動更新されません。", "");
                Tool.parseText(ref htmlText, YAHOO_PF_VOLUME2, YAHOO_PF_VOLUME_END2, ref value);
                value = value.Replace("value=", "");
                Tool.parseText(ref htmlText, YAHOO_PF_PRICE2, YAHOO_PF_PRICE_END2, ref value2);
                value2 = value2.Replace("value=", "");
                Tool.skipText(ref htmlText, YAHOO_PF_REMARK, "");
                Tool.parseText(ref htmlText, "\">", YAHOO_PF_REMARK_END, ref value3);
                if (value2.Trim() != "") {
                    value2 = "≪" + value2.Trim() + "≫";
                }
                addToTbExtracted(code, name, value2 + value3, isNarrowing);
                string value11 = "";
                string value22 = "";
                string value33 = "";
                if (1 < holdMode) {
                    Tool.skipText(ref htmlText, "※データ入力中は自動更新されません。", "");
                    Tool.parseText(ref htmlText, YAHOO_PF_VOLUME2, YAHOO_PF_VOLUME_END2, ref value11);
                    value11 = value11.Replace("value=", "");
                    Tool.parseText(ref htmlText, YAHOO_PF_PRICE2, YAHOO_PF_PRICE_END2, ref value22);
                    value22 = value22.Replace("value=", "");
                    Tool.skipText(ref htmlText, YAHOO_PF_REMARK, "");
                    Tool.parseText(ref htmlText, "\">", YAHOO_PF_REMARK_END, ref value33);
                    if (value22.Trim() != "") {
                        value22 = "≪" + value22.Trim() + "≫";
                    }
                    addToTbExtracted(code2, name2, value22 + value33, isNarrowing);
                }
                string value13 = "";
                string value24 = "";
                string value35 = "";
                if (2 < holdMode) {
                    Tool.skipText(ref htmlText, "※データ入力中は自動更新されません。", "");
                    Tool.parseText(ref htmlText, YAHOO_PF_VOLUME2, YAHOO_PF_VOLUME_END2, ref value13);
                    value13 = value13.Replace("value=", "");
                    Tool.parseText(ref htmlText, YAHOO_PF_PRICE2, YAHOO_PF_PRICE_END2, ref value24);
                    value24 = value24.Replace("value=", "");
                    Tool.skipText(ref htmlText, YAHOO_PF_REMARK, "");
                    Tool.parseText(ref htmlText, "\">", YAHOO_PF_REMARK_END, ref value35);
                    if (value24.Trim() != "") {
                        value24 = "≪" + value24.Trim() + "≫";
                    }
                    addToTbExtracted(code3, name3, value24 + value35, isNarrowing);
                }
            }
        }


        private const string IFIS_TAIL = "<TH>前期の結果</TH>";
        private const string IFIS_ROW = "<TR class=line>";
        private const string IFIS_CODE = "&amp;bcode=";
        private const string IFIS_CODE_END = "\"";
        private const string IFIS_NAME = "<STRONG>";
        private const string IFIS_NAME_END = "<";

        /// <summary>
        /// After the marker heading, each table row gives a code from the bcode parameter and a
        /// name from the first STRONG text. The remark is always empty, and the results of
        /// parseText are not checked.
        /// </summary>
        public void ifisDocumentParse(string htmlText, bool isNarrowing) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter("data/debug.html", false, 
                System.Text.Encoding.GetEncoding("utf-8"));
            sw.Write(htmlText);
            sw.Close(); 

            // 反応株
            if (! Tool.skipText(ref htmlText, IFIS_TAIL, "")) {
                return; // エラー
            }
            while (true) {
                if (! Tool.skipText(ref htmlText, IFIS_ROW, "")) {
                    break;
                }
                string code = "";
                Tool.parseText(ref htmlText, IFIS_CODE, IFIS_CODE_END, ref code);
                string name = "";
                Tool.parseText(ref htmlText, IFIS_NAME, IFIS_NAME_END, ref name);
                string remark = "";
                addToTbExtracted(code, name, remark, isNarrowing);
            }
        }

        // HTML解析：株探
        private const string KABUTAN_NEWS_HEADER = "★本日の【サプライズ決算】 速報";
        /// <summary>
        /// A newline followed by three ideographic spaces (U+3000) marks the start of each company
        /// name in the list.
        /// </summary>
        private const string KABUTAN_NEWS_HEADER_SPACE2 = "\n\u3000\u3000\u3000";
        private const string KABUTAN_NEWS_HEADER_CODE = "/stock/?code=";
        private const string KABUTAN_NEWS_HEADER_CODE_END = "\">";

        private const string KABUTAN_NEWS_NAME = "underline\">";
        private const string KABUTAN_NEWS_NAME_END = "</a>";
        
        private const string KABUTAN_NEWS_ZENHANSYOKU = "（サプライズ順）<br />";


        /// <summary>
        /// The text between 月 and ） after the heading is put in front of every remark. When ★は注目決算
        /// is found, only the text before it is searched. Names that come back empty are skipped,
        /// and the loop ends when no further name marker is found.
        /// </summary>
        public void kabutanNewsParse(string htmlText, bool isNarrowing) {
			System.IO.StreamWriter sw = new System.IO.StreamWriter("data/debug.html", false, 
				System.Text.Encoding.GetEncoding("utf-8"));
			sw.Write(htmlText);
			sw.Close(); 

            // サプライズ決算
            if (! Tool.skipText(ref htmlText, KABUTAN_NEWS_HEADER, "")) {
                return;
            }
            string zenhansyoku = "";
            Tool.parseText(ref htmlText, "月", "）", ref zenhansyoku);
            if (! Tool.skipText(ref htmlText, KABUTAN_NEWS_ZENHANSYOKU, "")) {
                return;
            }
            
            string work = "";
            if (Tool.parseText(ref htmlText, "", "★は注目決算", ref work)) {
                htmlText = work;
            }
            int cntSurprise = 1;
            while (true) {
                cntSurprise ++;
                string name = "";
                if (! Tool.parseText(ref htmlText, KABUTAN_NEWS_HEADER_SPACE2, " &lt;", ref name)) {
                    break;
                }
                if (name == "") {
                    continue;
                }

                string code = "";
                Tool.parseText(ref htmlText, KABUTAN_NEWS_HEADER_CODE, KABUTAN_NEWS_HEADER_CODE_END, ref code);
                
                string name2 = "";
                Tool.parseText(ref htmlText, KABUTAN_NEWS_NAME, KABUTAN_NEWS_NAME_END, ref name2);
                name2 = zenhansyoku + name2;
                addToTbExtracted(code, name, name2, isNarrowing);
            }
        }

        /// <summary>
        /// Rows start after the 利回り heading. The 50-wide cell becomes the remark, with tags
        /// stripped by the non-greedy pattern; for example, "&lt;b&gt;+5%&lt;/b&gt;" becomes "+5%".
        /// </summary>
        public void kabutanTrendParse(string htmlText, bool isNarrowing) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter("data/debug.html", false, 
                System.Text.Encoding.GetEncoding("utf-8"));
            sw.Write(htmlText);
            sw.Close(); 

            if (! Tool.skipText(ref htmlText, ">利回り", "")) {
                return;
            }
            while (true) {
                string code = "";
                if (! Tool.parseText(ref htmlText, "class=\"tac\"><a href=\"/stock/?code=", "\">", ref code)) {
                    break;
                }
                string name = "";
                if (! Tool.parseText(ref htmlText, "\"tal\">", "<", ref name)) {
                    break;
                }
                string remark = "";
                Tool.parseText(ref htmlText, "<td width=\"50\">", "</td>", ref remark);
                string pattern = "<.*?>";
                remark = Regex.Replace(remark, pattern, string.Empty);

                addToTbExtracted(code, name, remark, isNarrowing);
            }
        }

        // KABUTAN sceening
        private const string KABUTAN_SCREENING_HEADER = ">ＰＢＲ";
        private const string KABUTAN_SCREENING_ROW = "<tr>";
        private const string KABUTAN_SCREENING_CODE = "a href=";
        private const string KABUTAN_SCREENING_CODE2 = ">";
        private const string KABUTAN_SCREENING_CODE_END = "<";
        private const string KABUTAN_SCREENING_NAME = "\"tal\">";
        private const string KABUTAN_SCREENING_NAME_END = "<";

        /// <summary>
        /// Returns the number of rows where a code was parsed, including rows then skipped for an
        /// empty code or name. The day label "dd日" gets at most one of the first three page labels,
        /// plus the three-month label whenever that text is present. IndexOf must be above 0, so a
        /// match at the very start is ignored.
        /// </summary>
        public int kabutanScreeningParse(string htmlText, bool isNarrowing) {
			System.IO.StreamWriter sw = new System.IO.StreamWriter("data/debug.html", false, 
				System.Text.Encoding.GetEncoding("utf-8"));
			sw.Write(htmlText);
			sw.Close(); 

            int cnt = 0;
            int modeKessan3 = 0;
            string newsTime = DateTime.Now.ToString("dd日");
            if (0 < htmlText.IndexOf("本日、年初来高値")) {
                newsTime += "年初来高値";
            } else if (0 < htmlText.IndexOf("本日のゴールデンクロス銘柄")) {
                newsTime += "GC";
            } else if (0 < htmlText.IndexOf("一目均衡表「3役好転」")) {
                newsTime += "3役好転";
            }
            if (0 < htmlText.IndexOf("【3ヵ月決算】で本業の儲け")) {
                newsTime += "３ヵ月決算連続改善回数";
                modeKessan3 = 1;
            }
            if (! Tool.skipText(ref htmlText, KABUTAN_SCREENING_HEADER, "")) {
                return cnt;
            }
            
            while (true) {
                if (! Tool.skipText(ref htmlText, KABUTAN_SCREENING_ROW, "")) {
                    break;
                }
                Tool.skipText(ref htmlText, KABUTAN_SCREENING_CODE, "");

                string code = "";
                if (! Tool.parseText(ref htmlText, KABUTAN_SCREENING_CODE2,
                        KABUTAN_SCREENING_CODE_END, ref code)) {
                    break;
                }
                cnt ++;

                string name = "";
                Tool.parseText(ref htmlText, KABUTAN_SCREENING_NAME, KABUTAN_SCREENING_NAME_END, ref name);

                if (code == "" || name == "") {
                    continue;
                }
                string remark = "";
                if (modeKessan3 == 1) {
                    // In three-month mode the first six cells are skipped and the seventh is read.
                    // "<td" is put back in front so the regex can remove the opening tag. For
                    // example, " class=x>1,234" becomes "1234".
                    Tool.skipText(ref htmlText, "<td", "td>");
                    Tool.skipText(ref htmlText, "<td", "td>");
                    Tool.skipText(ref htmlText, "<td", "td>");
                    Tool.skipText(ref htmlText, "<td", "td>");
                    Tool.skipText(ref htmlText, "<td", "td>");
                    Tool.skipText(ref htmlText, "<td", "td>");

                    string s6 = "";
                    string s6BuyOver = ""; // 好悪率
                    Tool.parseText(ref htmlText, "<td", "</td>", ref s6);
                    s6 = "<td" + s6;
                    string tag = "<.*?>";
                    s6 = Regex.Replace(s6, tag, string.Empty);
                    s6 = s6.Replace(",", "");
                    remark = s6;
                    if (s6BuyOver != "") {
                        remark += "/" + s6BuyOver;
                    }
                }
                remark = newsTime + remark;
                addToTbExtracted(code, name, remark, isNarrowing);
            }
            return cnt;
        }
        

        // KABUTAN kabunews
        private const string KN_HEADER = "の【朝刊】";

        /// <summary>
        /// Returns the number of codes parsed. The text between 月 and の【朝刊】 and then "KN" are put
        /// in front of each remark. When the morning-edition heading or the PBR heading is missing,
        /// it returns 0 without touching the text box.
        /// </summary>
        public int kabutanNewsPaperParse(string htmlText, bool isNarrowing) {
			System.IO.StreamWriter sw = new System.IO.StreamWriter("data/debug.html", false, 
				System.Text.Encoding.GetEncoding("utf-8"));
			sw.Write(htmlText);
			sw.Close(); 

            int cnt = 0;

            string s = "";
            if (! Tool.parseText(ref htmlText, "月", KN_HEADER, ref s)) {
                return cnt;
            }
            if (! Tool.skipText(ref htmlText, ">ＰＢＲ", "")) {
                return cnt;
            }            
            while (true) {
                if (! Tool.skipText(ref htmlText, "class=\"tac\"><a href=", "")) {
                    break;
                }
                string code = "";
                if (! Tool.parseText(ref htmlText, ">", "<", ref code)) {
                    break;
                }
                cnt ++;

                string name = "";
                Tool.parseText(ref htmlText, "\"tal\">", "<", ref name);

                if (code == "" || name == "") {
                    continue;
                }
                string s6 = "";
                Tool.parseText(ref htmlText, "tal\">", "</a>", ref s6);
                string tag = "<.*?>";
                s6 = Regex.Replace(s6, tag, string.Empty);
                string remark = s + "KN" +  s6;

                addToTbExtracted(code, name, remark, isNarrowing);
            }
            return cnt;
        }

        // HTML解析：四季報
        private const string SHIKIHO_RANKING_HEADER = "var colNames";
        private const string SHIKIHO_RANKING_CODE = "/tk/stock/info/";
        private const string SHIKIHO_RANKING_CODE_END = "'";
        private const string SHIKIHO_RANKING_CODE2 = "27;) >";
        private const string SHIKIHO_RANKING_NAME_END = "（";
        private const string SHIKIHO_RANKING_DIVERGENCE_END = "）";
        private const string SHIKIHO_RANKING_TAIL = "</a>";

        /// <summary>
        /// After the column-name script, each entry gives a code from the info link, a name between
        /// "27;) &gt;" and （, and a remark between （ and ）. A missing code, closing link or name
        /// ends the loop; a missing remark does not.
        /// </summary>
        public void shikihoRankingParse(string htmlText, bool isNarrowing) {
            System.IO.StreamWriter sw = new System.IO.StreamWriter("data/debug.html", false, 
                System.Text.Encoding.GetEncoding("utf-8"));
            sw.Write(htmlText);
            sw.Close(); 

            if (! Tool.skipText(ref htmlText, SHIKIHO_RANKING_HEADER, "")) {
                return;
            }

            while (true) {
                string code = "";
                if (! Tool.parseText(ref htmlText, SHIKIHO_RANKING_CODE, SHIKIHO_RANKING_CODE_END, ref code)) {
                    break;
                }
                if (! Tool.skipText(ref htmlText, SHIKIHO_RANKING_TAIL, "")) {
                    break;
                }
                string name = "";
                if (! Tool.parseText(ref htmlText, SHIKIHO_RANKING_CODE2, SHIKIHO_RANKING_NAME_END, ref name)) {
                    break;
                }
                string remark = "";
                Tool.parseText(ref htmlText, SHIKIHO_RANKING_NAME_END, SHIKIHO_RANKING_DIVERGENCE_END, ref remark);

                addToTbExtracted(code, name, remark, isNarrowing);
            }
        }


        // HTML解析：swing
        private const string SWING_HEADER = "<strong>抽出条件</strong>";
        private const string SWING_CODE = "/swchart?co=";
        private const string SWING_CODE_END = "\"";
        private const string SWING_NAME = "<td>";
        private const string SWING_NAME_END = "<";
        private const string SWING_NAME2 = "<td align=\"center\">";

        /// <summary>
        /// After the extraction-conditions heading, each entry gives a code from the chart link and
        /// a name from the next plain cell. Of the two centered cells that follow, the first is
        /// discarded and the second becomes the remark.
        /// </summary>
        public void swingParse(string htmlText, bool isNarrowing) {
			System.IO.StreamWriter sw = new System.IO.StreamWriter("data/debug.html", false, 
				System.Text.Encoding.GetEncoding("utf-8"));
			sw.Write(htmlText);
			sw.Close(); 

            if (! Tool.skipText(ref htmlText, SWING_HEADER, "")) {
                return;
            }

            while (true) {
                string code = "";
                if (! Tool.parseText(ref htmlText, SWING_CODE, SWING_CODE_END, ref code)) {
                    break;
                }
                string name = "";
                if (! Tool.parseText(ref htmlText, SWING_NAME, SWING_NAME_END, ref name)) {
                    break;
                }
                string work = "";
                Tool.parseText(ref htmlText, SWING_NAME2, SWING_NAME_END, ref work);

                string remark = "";
                Tool.parseText(ref htmlText, SWING_NAME2, SWING_NAME_END, ref remark);
                addToTbExtracted(code, name, remark, isNarrowing);
            }
        }
        
        // HTML解析：スーパー速報
        private const string SOKUHO_HEADER = "class=\"contents_in_wrap\"";
        private const string SOKUHO_ROW = "\"list_item_block\">";
        private const string SOKUHO_CODE = "code\"><a title=\"";
        private const string SOKUHO_CODE_END = "\"";
        private const string SOKUHO_CODE2 = "/brand/item/code___";
        private const string SOKUHO_CODE_END2 = "/";

        /// <summary>
        /// Inside the contents wrapper, each list item gives the name from a title attribute and
        /// the code from the item path segment between code___ and the next slash. The remark is
        /// always empty, and cnt is not returned.
        /// </summary>
        public void sokuhoParse(string htmlText, bool isNarrowing) {
			System.IO.StreamWriter sw = new System.IO.StreamWriter("data/debug.html", false, 
				System.Text.Encoding.GetEncoding("utf-8"));
			sw.Write(htmlText);
			sw.Close(); 

            if (! Tool.skipText(ref htmlText, SOKUHO_HEADER, "")) {
                return;
            }
            
            int cnt = 1;
            while (true) {
                if (! Tool.skipText(ref htmlText, SOKUHO_ROW, "")) {
                    break;
                }
                cnt ++;

                string name = "";
                if (! Tool.parseText(ref htmlText, SOKUHO_CODE, SOKUHO_CODE_END, ref name)) {
                    break;
                }
                string code = "";
                if (! Tool.parseText(ref htmlText, SOKUHO_CODE2, SOKUHO_CODE_END2, ref code)) {
                    break;
                }
                string remark = "";

                addToTbExtracted(code, name, remark, isNarrowing);
            }
        }    
    }
}
