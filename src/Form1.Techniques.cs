/*
 * Screens and scores stocks for this form, writing the results into on-screen lists and report
 * text. It pulls screening result pages 25 rows at a time into the extracted list and reads the
 * screening conditions into text. It runs each stock in a table through budget, market-cap,
 * execution-count, deviation and 25-day price-range filters, then through the technique checks. It
 * ranks stocks by limit-order proximity for urgent notices or full reports. The report builders
 * link blocks by numbered anchors and fill a %TOTAL% placeholder once the count is known.
 * Thresholds come from the form's numeric controls, and per-stock flags such as _signaled and
 * _doUrgent keep state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CheckStock
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Walks the paged screening results by adding the row offset to startUrl. Each page is
        /// searched for the exact 1-based row number it should hold, so rows are taken strictly in
        /// order. For example, ii = 50 makes noCount 51, and the page yields rows 51, 52 and so on
        /// until a number is missing. Each row found is passed to addToTbExtracted with isNarrowing
        /// unchanged.
        /// </summary>
        private void matsuiScreeningParse(string startUrl, bool isNarrowing )
        {
            // The step of 25 matches the rows per page, so at most 200 pages and 5000 rows are
            // requested.
            for ( int ii = 0; ii < 5000; ii += 25) // 概算5000まで
            {
                int noCount = ii + 1;
                // Shows the first row number of the page being fetched, for progress.
                printStatus(noCount + "社～");

                // BEFORE carries the offset of the first row on the requested page.
                string stockUrl = startUrl + "&GO_BEFORE=&BEFORE=" + ii;

                Console.WriteLine(stockUrl);
                // A null result ends the whole scan, and rows already added from earlier pages
                // stay in the list.
                string webContent = Tool.httpGet(stockUrl, Encoding.GetEncoding("Shift_JIS"));
                if (webContent == null)
                {
                    return;
                }
                // 念のためデバック用にファイル出力
                StreamWriter sw = new StreamWriter("data/debug.html", false, Encoding.GetEncoding("Shift_JIS"));
                // The file is opened in overwrite mode, so after the loop it holds only the last
                // page fetched. The relative data folder must exist under the working directory,
                // or the StreamWriter constructor throws.
                sw.Write(webContent);
                sw.Close();


                // 全銘柄必ずページに含まれる文言としてパース範囲設定（有っても無くても最後まで繰り返してよい）
                Tool.skipText(ref webContent, "検索結果：", "");

                // Counts the rows parsed from this page; a count of 0 is the signal to stop
                // paging.
                int count = 0;
                // The loop relies on skipText moving webContent past each match and returning
                // false once the next row number is not found. Because noCount only ever
                // increases, later parses start after the current row.
                while(Tool.skipText(ref webContent, "class=\"fs90\">" + noCount + "</td>", ""))
                {
                    count++;
                    noCount++;

                    // 各銘柄を改行区切りで解析
                    string pfCode = "";
                    // The code is the cell text between the fs90 cell opening, followed by a
                    // carriage return and four tabs, and the next '<'. The whitespace must match
                    // the page layout exactly, or pfCode stays empty.
                    Tool.parseText(ref webContent, "class=\"fs90\">\r\t\t\t\t", "<", ref pfCode);

                    string pfDispName = "";
                    // The display name is the first quoted argument of the next open_rn call after
                    // the code cell.
                    Tool.parseText(ref webContent, "open_rn('", "'", ref pfDispName);

                    // Screening rows carry no purchase price, so an empty string is passed.
                    string myPortBuyPrice = "";
                    addToTbExtracted(pfDispName, pfCode, myPortBuyPrice, isNarrowing);
                }

                if(count != 25)
                {
                    Console.WriteLine("ここでブレーク");
                }

                // 残り件数がなくなれば抽出終わり
                if (count == 0)
                {
                    // Only a page with no matching rows ends the loop; a short page does not. With
                    // 60 results, for example, the offsets 0, 25 and 50 give 25, 25 and 10 rows,
                    // and offset 75 gives 0 and breaks.
                    break;
                }
                // Repaints the list after each page so the rows show while the scan is still
                // running.
                tbExtracted.Refresh();
            }
        }

        /// <summary>
        /// Fetches only the first result page and turns the screening-condition box into one text
        /// line per condition, appended to condText. Nothing is appended if the fetch fails or no
        /// write_key calls are found.
        /// </summary>
        private void matsuiScreeningCondParse(string startUrl, ref string condText)
        {
            // 1社の情報を取得（スクリーニング条件を入手するのみ）
            string stockUrl = startUrl + "&GO_BEFORE=&BEFORE=0";
            // On a null page, condText is returned exactly as the caller passed it.
            string webContent = Tool.httpGet(stockUrl, Encoding.GetEncoding("Shift_JIS"));
            if (webContent == null)
            {
                return;
            }
            // 念のためデバック用にファイル出力
            StreamWriter sw = new StreamWriter("data/debug.html", false, Encoding.GetEncoding("Shift_JIS"));
            // Overwrites the same debug file used by the list parser.
            sw.Write(webContent);
            sw.Close();

            // パースして条件作成
            string tag = "";
            // tag receives the text between the condition box's opening div and the first closing
            // div after it.
            Tool.parseText(ref webContent, "<div class=\"rslt_scr_con_box\">", "</div>", ref tag);
            tag = tag.Replace("write_key2", "dummy");

            while (true)
            {
                string contents = "";
                // Each successful parseText removes the consumed part of tag, so the loop moves
                // through the calls in order and ends when none is left.
                if (Tool.parseText(ref tag, "write_key(", ");", ref contents) == false)
                {
                    break;
                }
                // Quotes are stripped before splitting, so the fields become plain text. For
                // example, 'PER','5','15','倍' becomes PER：5～15 倍. A comma inside a value would
                // shift the later fields.
                contents = contents.Replace("'", "");
                string[] items = contents.Split(',');
                // A condition with both bounds empty is not part of the screening, so it is
                // skipped without output.
                if (items[1] == "" && items[2] == "")
                {
                    continue;
                }
                condText += items[0] + "：" + items[1] + "～" + items[2] + " " + items[3] + "\r\n";
            }
        }

        /// <summary>
        /// Joins the back-test result text for each label in backArr, in the order given. For the
        /// six high/low label families, it also appends the opposite variant as a reference. For
        /// example, a label starting with スイング高 adds its own result, the note line, and the result
        /// stored under the exact key スイング安. Labels matching none of the prefixes add only their
        /// own result.
        /// </summary>
        private static string createBackTestString(Hashtable backTestHt, List<string> backArr)
        {
            string backTest = "";
            foreach (string bkLabel in backArr)
            {
                // getBackTestItemResult reads the entry for this label from the shared back-test
                // table.
                backTest += Tool.getBackTestItemResult(backTestHt, bkLabel);
                if (bkLabel.StartsWith("陽線デイトレ高"))
                {
                    backTest += "参考：仮に安価となると以下のように勝率が変わります。\r\n";
                    backTest += Tool.getBackTestItemResult(backTestHt, "陽線デイトレ安");
                }
                else if (bkLabel.StartsWith("陽線デイトレ安"))
                {
                    backTest += "参考：仮に高価となると以下のように勝率が変わります。\r\n";
                    backTest += Tool.getBackTestItemResult(backTestHt, "陽線デイトレ高");
                }
                else if (bkLabel.StartsWith("激動デイトレ高"))
                {
                    backTest += "参考：仮に安価となると以下のように勝率が変わります。\r\n";
                    backTest += Tool.getBackTestItemResult(backTestHt, "激動デイトレ安");
                }
                else if (bkLabel.StartsWith("激動デイトレ安"))
                {
                    backTest += "参考：仮に高価となると以下のように勝率が変わります。\r\n";
                    backTest += Tool.getBackTestItemResult(backTestHt, "激動デイトレ高");
                }
                else if (bkLabel.StartsWith("スイング高"))
                {
                    backTest += "参考：仮に安価となると以下のように勝率が変わります。\r\n";
                    backTest += Tool.getBackTestItemResult(backTestHt, "スイング安");
                }
                else if (bkLabel.StartsWith("スイング安"))
                {
                    backTest += "参考：仮に高価となると以下のように勝率が変わります。\r\n";
                    backTest += Tool.getBackTestItemResult(backTestHt, "スイング高");
                }
            }
            // An empty backArr gives an empty string.
            return backTest;
        }

        /// <summary>
        /// Splits the last days entries into three windows of days/3 each, starting at index 0,
        /// which is today. It averages each window and reports whether the averages move in one
        /// direction. For days = 30, the windows are indexes 0–9, 10–19 and 20–29. For days = 10,
        /// integer division gives windows 0–2, 3–5 and 6–8, so index 9 is never read.
        /// </summary>
        private bool isIncOrDecChart(List<StockHist> sHist, int days)
        {
            // days前 - days*2/3前 - days/3前 - 今日
            // のように日数で3分割し、いずれも右肩上がりを判定

            // 平均価格（均一的に市場で取引されたかどうか）をチェック
            double ave_00 = 0.0;
            // The sigma outputs are not used; all three calls write them into this one variable.
            double sigma_0 = 0.0;
            // ave_00 is the most recent window, and ave_2 (index days*2/3 onward) is the oldest.
            Tool.getAveAndSigma(sHist, 0, days / 3, ref ave_00, ref sigma_0, ref sigma_0);

            double ave_1 = 0.0;
            Tool.getAveAndSigma(sHist, days / 3, days / 3, ref ave_1, ref sigma_0, ref sigma_0);

            double ave_2 = 0.0;
            Tool.getAveAndSigma(sHist, days * 2 / 3, days / 3, ref ave_2, ref sigma_0, ref sigma_0);

            // たまには横ばいもありうるので、等号を付けてチェック
            bool upOk = ave_2 <= ave_1 && ave_1 <= ave_00;
            // Equal averages satisfy both the rising and the falling test, so a flat history also
            // returns true.
            bool downOk = ave_2 >= ave_1 && ave_1 >= ave_00;

            // True for a steady rise or a steady fall alike; the caller cannot tell which one
            // matched.
            return (upOk || downOk);
        }

        /// <summary>
        /// Looks for marker texts in the memo that are prefixed with today's day of month, and
        /// picks the matching band settings. It then measures the high-low range over nDays as a
        /// percentage of the current price. It returns 3 and fills msg when that range lies within
        /// [nDown, nUp] and the marker's own count rule holds; otherwise it returns 0 and msg is
        /// left as passed in. Only the day number is matched, not the month.
        /// </summary>
        private int checkKabutanTechnique(StockItem sItem, List<StockHist> sHist, ref string msg)
        {
            int kabutanCheck = 0;
            // ↓↓株探の購入株予想条件をチェックここから

            int today = Cfg.lastUsed.Day;

            // Each flag is true when the memo contains today's day followed by that marker text.
            bool gc = (sItem.myMemo.IndexOf(today + "日GC") >= 0);
            bool dec = (sItem.myMemo.IndexOf(today + "日一目3役") >= 0);
            bool nsh = (sItem.myMemo.IndexOf(today + "日年初来高値") >= 0);
            bool nsl = (sItem.myMemo.IndexOf(today + "日年初来安値") >= 0);

            // The year-high/low band settings take precedence over the cross settings when both
            // kinds of marker are present. With no marker, all three stay 0 and the block below is
            // skipped.
            int nDays = 0, nUp = 0, nDown = 0;
            if (nsh || nsl)
            {
                // The numeric controls are truncated to int.
                nDays = (int)nudNensyoDays.Value;
                nUp = (int)nudNensyoHigh.Value;
                nDown = (int)nudNensyoLow.Value;
            }
            else if (gc || dec)
            {
                nDays = (int)nudCrossDays.Value;
                nUp = (int)nudCrossHigh.Value;
                nDown = (int)nudCrossLow.Value;
            }

            // Without any of the four markers, the method returns 0 without reading the history.
            if (gc || dec || nsh || nsl)
            {
                // The extreme starting values let getMaxAndMin fill the real maximum and minimum,
                // and it returns false when it cannot.
                int daysMax = Int32.MinValue;
                int daysMin = Int32.MaxValue;
                if (Tool.getMaxAndMin(sHist, 0, nDays, ref daysMax, ref daysMin) == true)
                {
                    // 値動きのポイント。8.3％あるとかなり見た目に値動きがある。
                    double pcntDiff = (double)((double)daysMax - (double)daysMin) / (double)sItem.curPrice * 100.0;
                    // The flag is set to true here and never changed, so the checks below that use
                    // it depend only on the band and the marker.
                    bool bNargeCf = true;

                    string bNargeCfInfo = "";
                    // A nUp of 999 or more leaves out the upper-limit text from the message. The
                    // band test below still compares against nUp.
                    if (nUp < 999)
                    {
                        bNargeCfInfo = "≦" + nUp + "％、";
                    }
                    // Both ends are inclusive. For example, with a high of 1100, a low of 1000 and
                    // a current price of 1050, pcntDiff is 100 / 1050 × 100 ≈ 9.5. That passes a
                    // 5–15 band and fails a 10–15 band.
                    if (nDown <= pcntDiff && pcntDiff <= nUp && bNargeCf)
                    {
                        // When several markers are present, the first match in this order is used:
                        // year high, then year low, then GC, then 一目3役.
                        if (nsh && bNargeCf)
                        {
                            // Counts the marker on every day written in the memo, including today,
                            // so a stock that has repeatedly hit year highs is filtered out.
                            int noNesyo = Tool.countString(sItem.myMemo, "日年初来高値");
                            // The count is compared inclusively against nudNensyoCount; a count of
                            // 3 with a limit of 3 still gives a signal.
                            if (noNesyo <= (int)nudNensyoCount.Value)
                            {
                                kabutanCheck = 3;
                                msg = "【ﾄﾚﾝﾄﾞｼｸﾞ】年初来高値で" + nDays + "日間値動き" + pcntDiff.ToString("0.#") + "％、メモ欄に" + noNesyo + "回(≧" + nDown + "％、" + bNargeCfInfo + "メモ欄に" + nudNensyoCount.Value + "回以下)";
                            }
                        }
                        else if (nsl && bNargeCf)
                        {
                            int noNesyo = Tool.countString(sItem.myMemo, "日年初来安値");
                            if (noNesyo <= (int)nudNensyoCount.Value)
                            {
                                kabutanCheck = 3;
                                msg = "【ﾄﾚﾝﾄﾞｼｸﾞ】年初来安値で" + nDays + "日間値動き" + pcntDiff.ToString("0.#") + "％右、メモ欄に" + noNesyo + "回(≧" + nDown + "％、" + bNargeCfInfo + "メモ欄に" + nudNensyoCount.Value + "回以下)";
                            }
                        }
                        else if (gc && bNargeCf)
                        {
                            kabutanCheck = 3;
                            // The GC message ends right after the band text, so the trailing
                            // separator is removed.
                            bNargeCfInfo = bNargeCfInfo.Replace("、", "");
                            msg = "【ﾄﾚﾝﾄﾞｼｸﾞ】GC(ゴールデンクロス)で" + nDays + "日間値動き" + pcntDiff.ToString("0.#") + "％(≧" + nDown + "％、" + bNargeCfInfo + ")";
                        }
                        else if (dec && bNargeCf)
                        {
                            // parseText takes its text by ref, so a local copy is passed to leave
                            // sItem.myMemo as it is.
                            string noCross = sItem.myMemo;
                            string noDay = "";
                            // Reads the consecutive-day count written between "今日日一目3役好転" and the
                            // next "日". If that text is missing or not numeric, no signal is
                            // given.
                            Tool.parseText(ref noCross, today + "日一目3役好転", "日", ref noDay);
                            double parsedDays;
                            // For example, with today = 12 and a memo containing 12日一目3役好転3日,
                            // noDay is "3" and days is 3. A value such as 2.7 is truncated to 2.
                            int days = Double.TryParse(noDay, out parsedDays) ? (int)parsedDays : Int32.MaxValue;
                            // Inclusive limit: with nudIchimokuUpCount set to 3, a run of 3 days
                            // still gives a signal.
                            if (days <= (int)nudIchimokuUpCount.Value)
                            {
                                kabutanCheck = 3;
                                msg = "【ﾄﾚﾝﾄﾞｼｸﾞ】一目3役好転で" + nDays + "日間値動き" + pcntDiff.ToString("0.#") + "％、基準線上昇連続" + days + "日(≧" + nDown + "％、" + bNargeCfInfo + "連続" + nudIchimokuUpCount.Value + "日以下)";
                            }
                        }
                    }
                }
            }
            // ↑↑株探の購入株予想条件をチェックここまで

            return kabutanCheck;
        }


        /// <summary>
        /// Gets a signal code from makeTrushSellHistory and keeps it only when the ratio conditions
        /// for that code hold. Code 1 needs both the buy/sell ratio and trustRate to be at least
        /// 0.8. Code 2 needs both to be above 0 and at most 2. Any other code is returned
        /// unchanged. For example, buy 1200 and sell 1000 give 1.2; with trustRate 1.5, both code 1
        /// and code 2 survive.
        /// </summary>
        private int checkTrustSellTechnique(StockItem sItem, StockItemUc siuc)
        {
            double tBuyRatioFromNow = 0.0;
            // When trustBuy1 is 0 the ratio stays 0, which fails both filters below.
            if (sItem.trustBuy1 != 0.0)
            {
                tBuyRatioFromNow = sItem.trustBuy1 / sItem.trustSell1;
            }

            // 残高比率を計算しHist作成／さらに踏み上げ急落の兆候かどうか計算する
            int trustSellCheck = makeTrushSellHistory(sItem, siuc);
            if (trustSellCheck == 1)
            {
                // 戻すときは値下げ方向なのでここは不良条件。
                if (!(0.8 <= tBuyRatioFromNow && 0.8 <= sItem.trustRate))
                {
                    trustSellCheck = 0;
                }
            }
            if (trustSellCheck == 2)
            {
                // この条件は課題。踏み上げの可能性があるという考え方もあり。
                // 0倍では踏み上げの兆候もない。
                if (!(0.0 < tBuyRatioFromNow && tBuyRatioFromNow <= 2 && 0.0 < sItem.trustRate && sItem.trustRate <= 2))
                {
                    trustSellCheck = 0;
                }
            }

            return trustSellCheck;
        }

        /// <summary>
        /// Shortcut for the back-test pass: mode 1, detail mode 1 and an empty anchor prefix. The
        /// heading text is built into a local variable and then dropped; only msgWithReport reaches
        /// the caller.
        /// </summary>
        private void checkTechnique(Hashtable ht, Hashtable htUc, Hashtable backTestHt, ref string msgWithReport)
        {
            string ancTopDummy = "";

            // ancTopDummy is passed as msg, so the headings are discarded.
            checkTechnique(ht, htUc, backTestHt, 1, 1, "", ref ancTopDummy, ref msgWithReport);
        }

        // msgWithReport：印刷情報
        private void checkTechnique(Hashtable ht, Hashtable htUc, Hashtable backTestHt, int mode, int detailMode, string ancTop, ref string msg, ref string msgWithReport)
        {
            // Scores every stock in ht and appends report blocks to msgWithReport. In mode 0 it
            // also writes headings to msg and updates the highlight. locateStocks runs first,
            // before any stock is read.
            locateStocks(ht, htUc, false, 0, "");

            // Stocks are ordered by their change from the last price, largest first. For example,
            // a current price of 1100 against a last price of 1000 gives a rate of 10.
            List<StockCompare2> stockSort = new List<StockCompare2>();
            foreach (StockItem stock in ht.Values)
            {
                StockCompare2 sc = new StockCompare2();
                sc.si = stock;
                // A zero last price leaves rate unset, which avoids dividing by zero.
                if (stock.lastPrice != 0)
                {
                    sc.rate = 100.0 * (stock.curPrice - stock.lastPrice) / stock.lastPrice;
                }
                stockSort.Add(sc);
            }
            // The comparison is reversed (sc2 before sc1), which gives a descending order.
            stockSort.Sort(delegate (StockCompare2 sc1, StockCompare2 sc2)
            {
                return sc2.rate.CompareTo(sc1.rate);
            });
            // The progress total counts every stock in ht, including those skipped later.
            int totalStock = ht.Count;
            int ii = 0;
            // anchor numbers the reported blocks from 1. Its final value minus 1 is the count that
            // replaces %TOTAL%.
            int anchor = 1;

            foreach (StockCompare2 sc in stockSort)
            {
                ii++;
                StockItem sItem = sc.si;
                StockItemUc siuc = null;

                double pcntDiff = Double.MinValue;

                // リスト自体の中で売り保有している株式は、取捨選択の対象外株式
                if (sItem.sCode == "0000") continue;

                // Stays 0 in mode 1, because the credit check runs only in mode 0.
                int trustSellCheck = 0;
                // The filters below run only for stocks that have a control in htUc.
                if (htUc[sItem.sCode] != null)
                {
                    siuc = (StockItemUc)htUc[sItem.sCode];
                    // The highlight is cleared before filtering, so a stock dropped by a continue
                    // below stays unhighlighted.
                    if (mode == 0)//0: 通常表示と指標検知用、1: バックテストに使用。
                    {
                        siuc.sLink.llName.BackColor = System.Drawing.SystemColors.Control;

                        // チャンス銘柄状態を外す（抽出背景色はクリアする）
                        sItem._signaled = false;
                    }

                    // Basic data counts as missing when market cap and unit are both 0, or when
                    // both deviations are 0. In either case it is fetched before the filters use
                    // it.
                    if (((sItem.marketCap == 0.0 && sItem.sUnit == 0) || (sItem.kairi75 == 0.0 && sItem.kairi200 == 0.0)))
                    {
                        printStatus("[" + ii + "/" + totalStock + "]" + "基本データがないので取得します：" + sItem.sCode + "," + sItem.sName);

                        StockItem basicsItem = sItem;
                        Tool.getBasicsFromKabutan(sItem.sCode, ref basicsItem, this);
                    }

                    // 現在の株価を含めたチャートを生成（以降、チャートが古いのは余りよくないのでこれ以降は使わない）
                    Tool.historyWithCurrentUpdate(sItem, ref siuc.sHist, Cfg.lastUsed, MarketStatus);

                    // Credit data is refreshed, and its check run, only for the normal display
                    // pass.
                    if (mode == 0)//0: 通常表示と指標検知用、1: バックテストに使用。
                    {
                        Tool.updateTrustHistoryFromNishokin(sItem, getRealMatsuiMyCode());
                        // 信用情報のチェックおよび逆日歩増減状態のチェック（大株UCに対応）
                        trustSellCheck = checkTrustSellTechnique(sItem, siuc);

                    }

                    // 購入金額で絞込
                    double budget = (double)sItem.lastPrice * (double)sItem.sUnit / 10000.0;
                    // The budget is lastPrice × unit / 10000, in units of ten thousand yen. For
                    // example, 1500 yen × 100 shares gives 15, which is dropped when nudBudget is
                    // 10. Only mode 0 applies this filter.
                    double max = (double)(double)nudBudget.Value;
                    if (mode == 0 && max < budget)
                    {
                        printStatus(PrintMode.Nml, "[" + ii + "/" + totalStock + "]" + "予算額オーバーなので対象外：" + budget + "万円," + sItem.sCode + "," + sItem.sName);
                        continue;
                    }

                    double mxMcap = (double)(double)nudMaxMarketCap.Value;
                    double minMcap = (double)(double)nudMinMarketCap.Value;
                    double minPerform = (double)(double)nudMinPerformTimes.Value;
                    // While the market is open, the execution count is scaled by 9 divided by the
                    // hours since 9:00. At 11:15, for example, that is 9 / 2.25 = 4, so 50
                    // executions count as 200. Before 9:00 the hours are negative, so the factor
                    // falls back to 1.0.
                    double rateOfTime = 1.0;
                    if (IsMarketOpen == true)
                    {
                        DateTime market = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 9, 0, 0);
                        TimeSpan ts1 = DateTime.Now - market;

                        rateOfTime = 9.0 / ts1.TotalHours;
                        if (rateOfTime <= 0.0)
                        {
                            rateOfTime = 1.0;
                        }
                    }

                    // A market cap equal to the maximum is already excluded, while one equal to
                    // the minimum is kept.
                    if (mxMcap <= sItem.marketCap)
                    {
                        printStatus(PrintMode.Nml, "[" + ii + "/" + totalStock + "]" + "時価総額" + mxMcap + "億以上なので対象外：" + sItem.marketCap.ToString("0.#") + "億," + sItem.sCode + "," + sItem.sName);
                        continue;
                    }
                    if (sItem.marketCap < minMcap)
                    {
                        printStatus(PrintMode.Nml, "[" + ii + "/" + totalStock + "]" + "時価総額" + minMcap + "億未満なので対象外：" + sItem.marketCap.ToString("0.#") + "億," + sItem.sCode + "," + sItem.sName);
                        continue;
                    }
                    // A performTimes of 0 is never used to exclude a stock.
                    if (0 < sItem.performTimes && sItem.performTimes * rateOfTime < minPerform)
                    {
                        printStatus(PrintMode.Nml, "[" + ii + "/" + totalStock + "]" + "約定回数(取引時間割合に応じて算定)" + minPerform + "未満なので対象外：" + sItem.performTimes + "回," + sItem.sCode + "," + sItem.sName);
                        continue;
                    }
                    // Stocks whose deviation lies inside the [min, max] range are excluded.
                    // Double.MinValue marks a deviation with no data, and such a value is never
                    // excluded.
                    if (mode == 0)//0: 通常表示と指標検知用、1: バックテストに使用。
                    {
                        // 大乖離状態を除外したいチェックボックス
                        if ((sItem.kairi75 != Double.MinValue) &&
                            (double)(double)nudMinKairi75.Value <= sItem.kairi75 && sItem.kairi75 <= (double)(double)nudMaxKairi75.Value)
                        {
                            printStatus(PrintMode.Nml, "[" + ii + "/" + totalStock + "]" + "75日線 乖離率が" + nudMinKairi75.Value + "％以上" + nudMaxKairi75.Value + "％以下なので対象外：" + sItem.kairi75.ToString("0.#") + "％," + sItem.sCode + "," + sItem.sName);
                            continue;
                        }
                        if ((sItem.kairi200 != Double.MinValue) &&
                            (double)(double)nudMinKairi200.Value <= sItem.kairi200 && sItem.kairi200 <= (double)(double)nudMaxKairi200.Value)
                        {
                            printStatus(PrintMode.Nml, "[" + ii + "/" + totalStock + "]" + "200日線 乖離率が" + nudMinKairi200.Value + "％以上" + nudMaxKairi200.Value + "％以下なので対象外：" + sItem.kairi200.ToString("0.#") + "％," + sItem.sCode + "," + sItem.sName);
                            continue;
                        }
                    }

                    // 25日(直近の約一ヶ月)の値動きが設定値を下回る銘柄はノイズ多すぎるのが多いので除外する
                    int daysMax = Int32.MinValue;
                    // Same range formula as in checkKabutanTechnique, fixed at 25 days. If
                    // getMaxAndMin returns false, the stock is kept and pcntDiff stays at
                    // Double.MinValue.
                    int daysMin = Int32.MaxValue;
                    if (Tool.getMaxAndMin(siuc.sHist, 0, 25, ref daysMax, ref daysMin) == true)
                    {
                        // 値動きのポイント。8.3％あるとかなり見た目に値動きがある。
                        pcntDiff = (double)((double)daysMax - (double)daysMin) / (double)sItem.curPrice * 100.0;
                        // For example, a 25-day range of 4.2% is dropped when nudOneMonthPcnt is
                        // 5.
                        if (pcntDiff < (double)(double)nudOneMonthPcnt.Value)
                        {
                            printStatus("[" + ii + "/" + totalStock + "]" + "25日(約一ヶ月）での値動きが" + nudOneMonthPcnt.Value + "%未満なので対象外：" + pcntDiff.ToString("0.#") + "％," + sItem.sCode + "," + sItem.sName);
                            continue;
                        }
                    }
                }
                // A stock with no current price produces no report and keeps the highlight state
                // set above.
                if (sItem.curPrice != 0)
                {
                    {
                        string stockMsg = "";
                        int iiFrom;
                        int iiTo;
                        // Mode 0 checks only index 0, today. Mode 1 runs index 1 through the end
                        // of the history, one back-test point per past day.
                        if (mode == 0)//0: 通常表示と指標検知用、1: バックテストに使用。
                        {
                            iiFrom = 0;
                            iiTo = 1;
                        }
                        else
                        {
                            iiFrom = 1;
                            iiTo = siuc.sHist.Count;
                        }

                        bool bFindSpecialA = false;

                        // Clamped to the history length, so an empty history runs no iterations
                        // and a one-entry history runs none in mode 1.
                        iiTo = Math.Min(iiTo, siuc.sHist.Count);
                        for (int ijk = iiFrom; ijk < iiTo; ijk++)
                        {
                            StockHist sHist_i = siuc.sHist[ijk];

                            string volumeMem = "";
                            List<string> backArr = new List<string>();
                            // Mode 0 passes null to Tool.checkTechnique, and mode 1 passes the
                            // shared back-test table.
                            Hashtable backHt;
                            if (mode == 0)
                            {
                                backHt = null; // コードチェック用なので
                            }
                            else
                            {
                                backHt = backTestHt;
                            }

                            string msgGyakuhibu = "";
                            int mGyakuhibu = 0;
                            // The memo-based check runs only on today's entry in mode 0; otherwise
                            // mGyakuhibu stays 0.
                            if (mode == 0 && ijk == 0)
                            {
                                mGyakuhibu = checkKabutanTechnique(sItem, siuc.sHist, ref msgGyakuhibu);
                            }

                            // 特徴的シグナルはどのｉｊｋでも可能性あり（バックテスト用にマジバック、アポロ急騰、昨日ばら撒き見出し用）
                            bool bFindSpecial = Tool.checkTechnique(sItem.sCode + "," + sItem.sName, siuc.sHist, ijk, ref volumeMem, backHt, backArr, (int)nudYosenDaytrL.Value, (int)nudGekiDaytrL.Value, (int)nudSwingL.Value, (int)nudSwingH.Value);

                            // いずれかのチェックに合致した場合は、メッセージボックス等に出力する。
                            if (mGyakuhibu >= 1 || bFindSpecial || trustSellCheck > 0)
                            {
                                // In mode 1, no text is built; only the back-test results and the
                                // arrays passed to Tool.checkTechnique are affected.
                                if (mode == 0)//0: 通常表示と指標検知用、1: バックテストに使用。
                                {
                                    // msg2 collects the signal lines, which are used in both the
                                    // report block and the heading.
                                    string msg2 = "";

                                    // 監視中株式なので急上昇、急降下メッセージを印字
                                    if (trustSellCheck == 1)
                                    {
                                        string fig = "【ﾄﾚﾝﾄﾞｼｸﾞ】出来高貸株残高率15%以上で貸借倍率が2日各0.1増加(信用＆貸借倍率も0.8以上)▼急落懸念";
                                        msg2 += fig + "\r\n";
                                        printStatus(PrintMode.Attn, "[" + ii + "/" + totalStock + "]" + fig + "：" + sItem.sCode + "," + sItem.sName);
                                    }

                                    if (trustSellCheck == 2)
                                    {
                                        string fig = "【ﾄﾚﾝﾄﾞｼｸﾞ】出来高貸株残高率15%以上で貸借倍率が2日各0.1減少(信用＆貸借倍率も2以下)▲踏み上げ懸念";
                                        msg2 += fig + "\r\n";
                                        printStatus(PrintMode.Attn, "[" + ii + "/" + totalStock + "]" + fig + "：" + sItem.sCode + "," + sItem.sName);
                                    }

                                    // checkKabutanTechnique returns only 0 or 3, so a non-zero
                                    // result always adds its message here.
                                    if (mGyakuhibu == 3)
                                    {
                                        msg2 += msgGyakuhibu + "\r\n";
                                        printStatus(PrintMode.Attn, "[" + ii + "/" + totalStock + "]" + "【ﾄﾚﾝﾄﾞｼｸﾞ】：" + sItem.sCode + "," + sItem.sName);
                                    }

                                    if (bFindSpecial)
                                    {
                                        printStatus(PrintMode.Attn, "[" + ii + "/" + totalStock + "]" + "【ｼｸﾞ】：" + sItem.sCode + "," + sItem.sName);
                                        // The explanation reads backTestHt directly, even though
                                        // backHt was null for the check in mode 0.
                                        msg2 += createBackTestString(backTestHt, backArr);
                                    }

                                    string hsBaseMsg = "";
                                    // Each block is named ancTop plus anchor, links to the
                                    // previous and next numbers, and points back to the heading
                                    // named top_ plus the same number. For example, with ancTop a
                                    // and anchor 3, the names are a3 and top_a3, with links to a2
                                    // and a4. %TOTAL% is filled in at the end.
                                    hsBaseMsg = "\r\n<a name=" + ancTop + anchor + ">\r\n";

                                    hsBaseMsg += "<a href=#" + ancTop + (anchor - 1) + ">前<========================</a>------";
                                    hsBaseMsg += anchor + "/%TOTAL%--";
                                    hsBaseMsg += "<a href=#top_" + ancTop + anchor + ">見出しへ</a>";
                                    hsBaseMsg += "------<a href=#" + ancTop + (anchor + 1) + ">========================>次</a>\r\n";

                                    string hsMsg = "" + hsBaseMsg;
                                    StockHist sHist2 = new StockHist();
                                    // Index ijk + 1 is the day before the one being checked. When
                                    // it does not exist, the exception is caught and sHist2 stays
                                    // an empty StockHist, so the volume ratio stays 0.
                                    try
                                    {
                                        sHist2 = siuc.sHist[ijk + 1];
                                    }
                                    catch { printStatus(PrintMode.Attn, "sHist配列が充分に無い：" + sItem.sCode + "," + sItem.sName); }
                                    double rtPerform = 0;
                                    if (sHist2.performStocks != 0)
                                    {
                                        // For example, 30000 shares against 20000 the day before
                                        // gives a ratio of 1.5.
                                        rtPerform = (double)((double)sHist_i.performStocks / (double)sHist2.performStocks);
                                    }

                                    string hCheck = "";
                                    if (sItem.check1 == true)
                                    {
                                        hCheck = "[レ]";
                                    }
                                    string listedTime = "";
                                    TimeSpan ts2 = DateTime.Now - sItem.firstOnList;
                                    // DateTime.MinValue marks an unknown registration time, and
                                    // then no registration line is written.
                                    if (sItem.firstOnList != DateTime.MinValue)
                                    {
                                        string tBefore = Tool.timeBefore(ts2, true);
                                        listedTime = "【新規登録：" + tBefore + "】\r\n";
                                    }

                                    string strCurPriceAndDiff = Tool.curPriceAndDiff(sItem.curPrice, sItem.lastPrice);
                                    {
                                        stockMsg += "<hr>";

                                        // 検知理由
                                        string reasonLink = Tool.gyakuhibu(sItem.sCode, false) + sItem.sCode + "," + sItem.sName + "," + strCurPriceAndDiff + "," + hCheck + sItem.selection + Tool.gyakuhibu(sItem.sCode, true) + "\r\n";
                                        // The memo is rewrapped by replaceSpaceToReturn with a
                                        // width of 45, then the news dates for the last
                                        // market-open day are emphasised.
                                        reasonLink += Tool.replaceSpaceToReturn(sItem.myMemo, 45);
                                        reasonLink = Tool.emphasisNewsDate(reasonLink, getLastMarketOpenDay().Day);
                                        hsMsg += reasonLink + "\r\n";
                                        // 特殊シグナル情報
                                        hsMsg += msg2;
                                        // 監視中株式連絡情報
                                        hsMsg += listedTime;
                                        stockMsg += hsMsg;

                                        // 見出し
                                        string reason = "<a name=top_" + ancTop + anchor + "><a href=#" + ancTop + anchor + ">" + Tool.gyakuhibu(sItem.sCode, false) + sItem.sCode + "," + sItem.sName + "</a>," + strCurPriceAndDiff + "," + hCheck + sItem.selection + Tool.gyakuhibu(sItem.sCode, true) + "\r\n";
                                        reason += Tool.replaceSpaceToReturn(sItem.myMemo, 45);
                                        reason = Tool.emphasisNewsDate(reason, getLastMarketOpenDay().Day);
                                        // The same stock line, with a link to its block, goes to
                                        // msg as the heading. The block text goes to stockMsg.
                                        msg += "\r\n" + reason + "\r\n";
                                        msg += msg2;
                                        msg += listedTime;

                                        // anchor advances once per reported stock and day. In mode
                                        // 0 that means once per stock, since only index 0 is
                                        // checked.
                                        anchor++;
                                    }

                                    stockMsg += "【↓一般的にスイングトレードで推奨される条件の合致度↓】\r\n";
                                    string sProc = "信用倍率 " + sItem.trustRate.ToString("0.#") + "倍(推奨2.5倍以下)\r\n";
                                    // Each guideline line is wrapped in the good tags when it is
                                    // met: credit ratio below 2.5, volume above the previous day,
                                    // market cap above 300.
                                    if (sItem.trustRate < 2.5)
                                    {
                                        sProc = Tool.GoodStartTag + sProc + Tool.GoodEndTag;
                                    }
                                    stockMsg += sProc;

                                    sProc = "出来高 " + sHist2.performStocks / 1000 + "⇒" + sHist_i.performStocks / 1000 + "千株(" + rtPerform.ToString("0.##") + "倍)(順張りシグナルでは推奨1以上)\r\n";
                                    if (sHist2.performStocks < sHist_i.performStocks)
                                    {
                                        sProc = Tool.GoodStartTag + sProc + Tool.GoodEndTag;
                                    }
                                    stockMsg += sProc;

                                    sProc = "時価総額 " + sItem.marketCap.ToString("0.#") + "億(推奨300億以上)\r\n";
                                    if (300.0 < sItem.marketCap)
                                    {
                                        sProc = Tool.GoodStartTag + sProc + Tool.GoodEndTag;
                                    }
                                    stockMsg += sProc;

                                    // 指値メール発行（指値の到達状態で区別する）
                                    if (ckbxDoEmail.Checked && Cfg.smtpAccount.Length > 0)
                                    {
                                        // The mail subject is type／code／name／／order button
                                        // text／price. Reference equality with ItemHt selects the
                                        // AL type.
                                        string acType = "[ATF]ML";
                                        if (ht == ItemHt) // 保有株式のAL
                                        {
                                            acType = "[ATF]AL";
                                        }

                                        // A positive targetPrice is labelled 修正 and used as the
                                        // price. A value of 0 is labelled 新規 and replaced by the
                                        // current price.
                                        int curGyou = sItem.targetPrice;
                                        string septsu = "新規";
                                        if (curGyou > 0)
                                        {
                                            septsu = "修正";
                                        }

                                        if (curGyou == 0)
                                        {
                                            curGyou = sItem.curPrice;
                                        }

                                        string commandStr = acType + "／" + sItem.sCode + "／" + sItem.sName + "／／" + siuc.sLink.btnDirect.Text + "／" + curGyou.ToString();
                                        stockMsg += "<a href=mailto:" + Cfg.smtpAccount + "?subject=" + commandStr + ">" + siuc.sLink.btnDirect.Text + "指値(" + curGyou.ToString() + "円)" + septsu + "設定メールコマンドの発行</a>\r\n";
                                    }


                                    stockMsg += "-------------------------------------------\r\n";

                                    string reportString = "";
                                    // The report for this stock is built at detailMode and
                                    // appended after the guideline lines.
                                    Tool.createReport(sItem.sCode, getRealMatsuiMyCode(), sItem, siuc.sHist, true, detailMode, ref reportString, this);  // 1日のみ
                                    stockMsg += reportString;
                                }

                                // 一番近い割高情報の場合に背景色を変更
                                if (mode == 0 && ijk == 0)//0: 通常表示と指標検知用、1: バックテストに使用。
                                { bFindSpecialA = true; }
                            }
                        }
                        // The highlight is decided only after the loop, from whether today's entry
                        // (index 0) produced any signal.
                        if (mode == 0)//0: 通常表示と指標検知用、1: バックテストに使用。
                        {
                            if (bFindSpecialA == true)
                            {
                                siuc.sLink.llName.BackColor = System.Drawing.Color.Yellow;
                                sItem._signaled = true;
                            }
                            else
                            {
                                siuc.sLink.llName.BackColor = System.Drawing.SystemColors.Control;
                                sItem._signaled = false;
                            }
                        }
                        // Stocks with no signal add nothing to msgWithReport.
                        if (stockMsg != "")
                        {
                            stockMsg += "\r\n"; // 印刷位置調整用
                            msgWithReport += stockMsg;

                        }
                    }
                }
            }

            // Replaces every %TOTAL% in msgWithReport, including any text the caller passed in.
            // With 4 reported stocks, anchor ends at 5 and 4 is written.
            msgWithReport = msgWithReport.Replace("%TOTAL%", (anchor - 1).ToString());
        }


        /// <summary>
        /// Lists stocks in order of how close they are to a limit order. With urgent set, it adds
        /// only one-time alerts to msg. Otherwise it writes anchored headings to msg and full
        /// report blocks, with their own %TOTAL%, to msgWithReport.
        /// </summary>
        private void checkTargetPrice(Hashtable ht, Hashtable htUc, int detailMode, string ancTop, bool urgent, ref string msg, ref string msgWithReport)
        {
            // locateStocks runs before the table is read, as in checkTechnique.
            locateStocks(ht, htUc, false, 0, "");

            // 指値到達度で株式を並び替えする
            List<StockCompare2> stockSort = new List<StockCompare2>();
            string msgWithReport2 = "";
            foreach (StockItem stock in ht.Values)
            {
                // Codes longer than four characters are skipped entirely.
                if (stock.sCode.Length > 4)
                    continue;

                if (stock.curPrice != 0)
                {
                    StockItemUc siuc = null;
                    if (htUc[stock.sCode] != null)
                    {
                        siuc = (StockItemUc)htUc[stock.sCode];

                        int diff = 0;
                        int stability = 0;
                        float afterDecimal = 0.0f;
                        {
                            string fromPrice = "";


                            // 何かの指値が待機中であるもの
                            if (siuc.sLink.getDiff(ref diff, ref stability, ref afterDecimal, ref fromPrice))
                            {
                                StockCompare2 newS2 = new StockCompare2();
                                newS2.si = stock;
                                // Waiting orders are scored 10000 × (100 − afterDecimal), so a
                                // smaller afterDecimal ranks higher. For example, 0.5 gives
                                // 995000, while a checked stock at +3% scores only 10300.
                                newS2.rate = 10000 * (100 - afterDecimal);
                                newS2.siuc = siuc;
                                stockSort.Add(newS2);
                            }
                            else
                            {
                                // 現在指値中でないもので当日指値確認を受けたもの
                                if (siuc.sLink.cbCheck1.Checked)
                                {
                                    StockCompare2 newS2 = new StockCompare2();
                                    newS2.si = stock;
                                    if (stock.lastPrice != 0)
                                    {
                                        // Checked stocks without an order score (100 + change%) ×
                                        // 100. For example, +3% gives 10300; with a zero last
                                        // price only the multiplication is applied.
                                        newS2.rate = 100 + 100.0 * (stock.curPrice - stock.lastPrice) / stock.lastPrice;
                                    }
                                    newS2.rate *= 100.0;
                                    newS2.siuc = siuc;
                                    stockSort.Add(newS2);
                                }
                                else
                                {
                                    // 現在保有している株を指値判定を含めて常に表示する場合
                                    if (ht == ItemHtExtracted && ckbxIncludeAllofMylist.Checked == true)
                                    {
                                        StockCompare2 newS2 = new StockCompare2();
                                        newS2.si = stock;
                                        if (stock.lastPrice != 0)
                                        {
                                            // Stocks added through the all-of-mylist option are
                                            // not multiplied by 100, so +3% gives 103 and they
                                            // sort after checked stocks.
                                            newS2.rate = 100 + 100.0 * (stock.curPrice - stock.lastPrice) / stock.lastPrice;
                                        }
                                        newS2.siuc = siuc;
                                        stockSort.Add(newS2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Descending order: waiting orders first, then checked stocks, then the remaining list
            // stocks.
            stockSort.Sort(delegate (StockCompare2 sc1, StockCompare2 sc2)
            {
                return sc2.rate.CompareTo(sc1.rate);
            });

            int anchor = 1;
            foreach (StockCompare2 sc in stockSort)
            {
                int diff = 0;
                int stability = 0;
                float afterDecimal = 0.0f;
                string fromPrice = "";
                // Recomputed for each stock because the values from the first pass were not kept.
                sc.siuc.sLink.getDiff(ref diff, ref stability, ref afterDecimal, ref fromPrice);

                printStatus("指値到達度の確認：" + sc.si.sCode + "," + sc.si.sName);

                string sellCheck = "";
                // Sell orders get a marker at the start of both lines.
                if (sc.siuc.sLink.btnDirect.Text == "売") sellCheck = "【売】";
                string hCheck = "";
                if (sc.si.check1 == true)
                {
                    hCheck = "[レ]";
                }
                // 緊急指値通知の場合は急降下または急上昇の兆候があったもので、余計な情報は最小化する
                string strCurPriceAndDiff = Tool.curPriceAndDiff(sc.si.curPrice, sc.si.lastPrice);
                // %ENDANC% marks where the heading link closes. It is removed in the alert and
                // report text and replaced by </a> in the headings.
                string sTmp = sellCheck + Tool.gyakuhibu(sc.si.sCode, false) + sc.si.sCode + "," + sc.si.sName + "%ENDANC%," + strCurPriceAndDiff + "," + hCheck + sc.si.selection + "\r\n";
                sTmp += Tool.replaceSpaceToReturn(sc.si.myMemo, 45) + "\r\n";
                sTmp = Tool.emphasisNewsDate(sTmp, getLastMarketOpenDay().Day);
                sTmp += sellCheck + sc.siuc.sLink.btnDirect.Text + "指値：" + diff + ", 現値：" + sc.si.curPrice + " (" + fromPrice + ")\r\n";

                if (urgent == true)
                {
                    // An alert is sent once when afterDecimal reaches 1.0 or less. _doUrgent
                    // blocks repeats until the value rises above 1.0. For example, 0.8 alerts, 0.6
                    // stays silent, 1.3 re-arms, and 0.9 alerts again.
                    if (sc.si._doUrgent == false && afterDecimal <= 1.0)
                    {
                        sc.si._doUrgent = true;

                        sTmp = sTmp.Replace("%ENDANC%", "");
                        msg += sTmp;

                        // 履歴に入っているデータを最後から5つ取り出して表示させる
                        string pastPrice = "";
                        string pastTime = "";
                        // A stock with no price history skips the price list and links; the
                        // remaining stocks are still checked.
                        if (sc.si.past == null) continue;

                        // Takes up to the last five entries. With 8 entries, jj runs from 3 to 7;
                        // with 3 entries, it runs from 0 to 2.
                        for (int jj = Math.Max(sc.si.past.Count - 5, 0); jj < sc.si.past.Count; jj++)
                        {
                            StockRate sHist_i = (StockRate)sc.si.past[jj];
                            string arrow = "\u2192";
                            if (jj == Math.Max(sc.si.past.Count - 5, 0)) // 先頭には矢印を付けない
                            {
                                arrow = "";
                            }

                            // The minute is padded to two digits and the hour is not, for example
                            // 9:05.
                            pastTime += arrow + sHist_i.dt.Hour + ":" + sHist_i.dt.Minute.ToString("00");
                            pastPrice += arrow + sHist_i.price + "円";
                        }
                        msg += pastTime + "\r\n";
                        msg += pastPrice + "\r\n";
                        // 銘柄固有の参考リンク
                        string link3 = "http://info.finance.yahoo.co.jp/news/?code=" + sc.si.sCode;
                        string link4 = "https://kabutan.jp/stock/chart?code=" + sc.si.sCode;
                        string link5 = "http://textream.yahoo.co.jp/rd/finance/" + sc.si.sCode;
                        string link6 = "http://jp.kabumap.com/servlets/kabumap/Action?SRC=chart/base&codetext=" + sc.si.sCode;
                        string link8 = "http://kabuyoho.ifis.co.jp/index.php?action=tp1&sa=report&bcode=" + sc.si.sCode;
                        string link9 = "http://www.kabudragon.com/company/s=" + sc.si.sCode + "/ichimoku=1";
                        string linkb = "http://qcs114.qhit.net/matsui/qcs_kehai/" + getRealMatsuiMyCode() + "/board-qcs/indication.html?fr1=MA&QCODE=" + sc.si.sCode + "%2FT";
                        // Each link has its own named target, so every site opens in its own
                        // reusable browser window.
                        msg += "<a href=" + link6 + " target=kabumap>株ＭＡＰ</a>  " + "<a href=" + link5 + " target=textream>textream</a>  " + "<a href=" + link3 + " target=yahoo>Yahoo</a>  " + "<a href=" + link4 + " target=kabutan>株探</a>  " + "<a href=" + link8 + " target=kabuyoho>株予報</a>  " + "<a href=" + link9 + " target=kabudragon>株ドラゴン</a>  " + "<a href=" + linkb + " target=matsuiKehai>松井証券複数気配（会員）</a>\r\n";
                    }
                    else if (sc.si._doUrgent == true && 1.0 < afterDecimal)
                    {
                        // Re-arms the alert once the price has moved away again.
                        sc.si._doUrgent = false;
                    }
                }
                else
                {
                    // Heading and block anchors use the same numbering scheme as checkTechnique.
                    msg += "\r\n<a name=top_" + ancTop + anchor + "><a href=#" + ancTop + anchor + ">" + sTmp.Replace("%ENDANC%", "</a>");

                    msgWithReport2 += "\r\n<hr><a name=" + ancTop + anchor + ">\r\n";

                    msgWithReport2 += "<a href=#" + ancTop + (anchor - 1) + ">前<========================</a>------";
                    msgWithReport2 += anchor + "/%TOTAL%--";
                    msgWithReport2 += "<a href=#top_" + ancTop + anchor + ">見出しへ</a>";
                    msgWithReport2 += "-----<a href=#" + ancTop + (anchor + 1) + ">========================>次</a>\r\n";

                    msgWithReport2 += sTmp.Replace("%ENDANC%", "");
                    anchor++;

                    // Same mail command rules as in checkTechnique: AL for ItemHt, 修正 for a
                    // positive target price, and otherwise 新規 with the current price.
                    if (ckbxDoEmail.Checked && Cfg.smtpAccount.Length > 0)
                    {
                        string acType = "[ATF]ML";
                        if (ht == ItemHt) // 保有株式のAL
                        {
                            acType = "[ATF]AL";
                        }

                        int curGyou = sc.si.targetPrice;
                        string septsu = "新規";
                        if (curGyou > 0)
                        {
                            septsu = "修正";
                        }

                        if (curGyou == 0)
                        {
                            curGyou = sc.si.curPrice;
                        }


                        string commandStr = acType + "／" + sc.si.sCode + "／" + sc.si.sName + "／／" + sc.siuc.sLink.btnDirect.Text + "／" + curGyou.ToString();
                        msgWithReport2 += "<a href=mailto:" + Cfg.smtpAccount + "?subject=" + commandStr + ">" + sc.siuc.sLink.btnDirect.Text + "指値(" + curGyou.ToString() + "円)" + septsu + "設定メールコマンドの発行</a>\r\n";
                    }
                    // The report is appended straight to msgWithReport2, after the mail link.
                    Tool.createReport(sc.si.sCode, getRealMatsuiMyCode(), sc.si, sc.siuc.sHist, true, detailMode, ref msgWithReport2, this);

                }
            }
            // %TOTAL% is replaced only in this call's text before it is appended, so earlier
            // content in msgWithReport is left untouched.
            msgWithReport += msgWithReport2.Replace("%TOTAL%", (anchor - 1).ToString());
        }

        /// <summary>
        /// DocumentCompleted also fires for frames, so only the event whose URL equals the
        /// browser's own URL is handled. The page's body HTML goes to the parser chosen by URL
        /// prefix, and the list is narrowed afterwards when IsNarrowing is set.
        /// </summary>
        private void wbExtract_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (e.Url.ToString() == wbExtract.Url.ToString())
            {
                if (e.Url.ToString().StartsWith("http://info.finance.yahoo.co.jp/portfolio/display/"))
                {
                    printStatus("★" + e.Url.ToString());
                    string htmlString = wbExtract.Document.Body.InnerHtml;
                    // Portfolio display pages go to yahooPfDocumentParse with 1 as the first
                    // argument.
                    yahooPfDocumentParse(1, htmlString, IsNarrowing);
                    if (IsNarrowing)
                    {
                        narrowList();
                    }
                }
                else if (e.Url.ToString().StartsWith("http://kabuyoho.ifis.co.jp/index.php"))
                {
                    printStatus("★" + e.Url.ToString());

                    string htmlString = wbExtract.Document.Body.InnerHtml;
                    // index.php pages go to ifisDocumentParse; any other top-level URL is ignored.
                    ifisDocumentParse(htmlString, IsNarrowing);
                    if (IsNarrowing)
                    {
                        narrowList();
                    }
                }

            }
        }

    }
}
