/*
 * Builds the special-quote report for every stock in TokuHt. It refreshes each stock's live quote
 * and, while they are not yet loaded, its fundamentals and price history. It records the quote in
 * a pre-open or in-session history, then filters the stocks and ranks them. For each stock that
 * passes, it appends an HTML headline to msg, an optional anchored detail section, a CSV row in
 * trading windows, and auto-buy labels and order lines when the price-width, volume, market-cap
 * and news conditions hold. State is shared through Form1 fields such as TokuHt, BaseTime and
 * HtNews, and through StockToku objects whose fields are updated in place and carried into the
 * next call.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.VisualBasic;
namespace CheckStock {
    public partial class Form1 : System.Windows.Forms.Form {
        /// <summary>
        /// Returns true when at least one stock passes every filter and reaches the report stage.
        /// Returns false when none do, or when the first reported stock's quote is older than the
        /// yogaisan limit; in that case msg, msgAB, msgWithReport and msgABWithReport are cleared.
        /// The ref strings are appended to rather than replaced, except msgAB, which is rebuilt at
        /// the end with the AB summary in front, and mailTitleStocks, which has its tags stripped.
        /// reportTime is only written when the caller passes DateTime.MinValue.
        /// </summary>
        private bool reportTokuStocks(Hashtable ht, Hashtable htUc, int detailMode, string ancTop, bool isYorimae, bool isDebug,
                                      ref string msg, ref string msgWithReport, ref System.DateTime reportTime, ref string mailTitleStocks,
                                      ref string msgAB, ref string msgABWithReport, ref string mailTitleABStocks) {
            bool ret = false;
            string buyCommand = "";
            // yogaisan is an age limit in minutes, compared with BaseTime minus a stock's
            // lastTime. It is 2.5 normally and 1.1 before the open. In debug mode it is 3, and
            // this overrides the pre-open value because it is assigned last.
            double yogaisan = 2.5;
            if (isYorimae) yogaisan = 1.1;
            if (isDebug) yogaisan = 3;

            printStatus("特別気配チェック開始");

            //--------------------------------------------
            // レポート営業時刻の更新すべきかの調査
            //--------------------------------------------
            // 気配の最大時刻
            if (isDebug || !IsMarketOpen) {
                // In debug mode, or while the market is closed, BaseTime is rebuilt as one minute
                // after the newest lastTime in TokuHt, so the freshest stock is exactly 1 minute
                // old. Ages below are then measured from the latest quote seen. With an empty
                // TokuHt, BaseTime ends as MinValue plus one minute.
                BaseTime = System.DateTime.MinValue;
                foreach (StockToku st in TokuHt.Values) {
                    TimeSpan ts = st.lastTime - BaseTime;
                    if (0 < ts.TotalMinutes) BaseTime = st.lastTime;
                }
                BaseTime = BaseTime.AddMinutes(1);
            }

            //--------------------------------------------
            // 特別気配銘柄のレポートの準備
            //--------------------------------------------
            List<StockCompare> sortedSI = new List<StockCompare>();
            // Each StockToku is a reference object held in TokuHt. The ref arguments below
            // therefore write the fresh quote, fundamentals and histories straight into the shared
            // entry, and those values persist into later calls of this method.
            foreach (StockToku si in TokuHt.Values) {
                StockCompare sc = new StockCompare();
                sc.si = si;
                sc.rate = double.MinValue;
                // d is the quote age in minutes, clamped at zero when lastTime is later than
                // BaseTime. Example: BaseTime 10:05 and lastTime 10:03 give d = 2, which passes
                // the 2.5 limit but not the 1.1 pre-open limit.
                TimeSpan tsa = BaseTime - si.lastTime;
                double d = tsa.TotalMinutes < 0 ? 0 : tsa.TotalMinutes;

                // A stale stock is skipped entirely unless it is under auto-buy tracking. A
                // tracked stock is still refreshed and passed to addAutoBuyTrackingAndMail below,
                // but the second age check keeps it out of the report.
                if (yogaisan <= d && !si.isAutoBuy) continue;
                sc.rate = 0;

                printStatus("松井証券データ取得中：" + si.sCode + "," + si.sName);
                string lastSType = "";
                string detailInfo = "";
                // Fills the quote fields of the shared entry directly. Volumes such as sellStocks
                // and buyStocks are later multiplied by 1000 for display and labelled 千.
                getRealTimePriceFromMatsui(si.sCode, ref lastSType, ref si.curPrice, ref si.yestPrice, ref si.startPrice, ref si.highPrice, ref si.lowPrice,
                                           ref si.performStocks, ref si.sUnit, ref si.sellPrice, ref si.sellStocks, ref si.buyPrice, ref si.buyStocks,
                                           ref si.kehaiStr, ref detailInfo);
                // 貸→貸借銘柄、信→制度信用銘柄、現→制度信用以外。
                if (lastSType.IndexOf("貸") >= 0) si.sType = "貸";
                else if (lastSType.IndexOf("信") >= 0) si.sType = "信";
                else si.sType = "現";
                // A zero unit size or a zero previous close would make the later divisions by
                // sUnit and yestPrice throw or give infinite values. Such stocks are logged as
                // errors and dropped from this pass.
                if (si.sUnit == 0) {
                    printStatus(PrintMode.Err, "株単位が０です。名古屋市場と思われます。" + si.sCode + "," + si.sName);
                    continue;
                }
                if (si.yestPrice == 0) {
                    printStatus(PrintMode.Err, "前日終値が０です。ＩＰＯと思われます。" + si.sCode + "," + si.sName);
                    continue;
                }

                // Fundamentals and history are loaded only while marketCap is still 0 or sHist is
                // null, so after a successful load they are reused from the shared StockToku. A
                // temporary StockItem carries the fetched values across. A stock whose market cap
                // really is 0 is fetched again on every call.
                if ((si.marketCap == 0 || si.sHist == null)) {
                    printStatus("株探情報取得中：" + si.sCode + "," + si.sName);
                    StockItem wsi = new StockItem();
                    wsi.sCode = si.sCode;
                    Tool.getBasicsFromKabutan(si.sCode, ref wsi, this);
                    si.marketCap = wsi.marketCap;
                    si.per = wsi.per;
                    si.pbr = wsi.pbr;
                    si.yieldRate = wsi.yieldRate;
                    si.trustRate = wsi.trustRate;
                    si.kairi75 = wsi.kairi75;
                    si.kairi200 = wsi.kairi200;
                    si.creditBuy = wsi.creditBuy;
                    si.creditSell = wsi.creditSell;
                    si.url = wsi.url;
                    si.description = wsi.desc;

                    if (si.sHist == null) {
                        printStatus("Ｙ株価履歴データ取得中：" + si.sCode + "," + si.sName);
                        // The history is fetched only when it is missing, even when this block was
                        // entered because marketCap was 0.
                        si.sHist = Tool.yahooHistory(wsi, System.DateTime.Now, MarketStatus,3);
                    }

                    si.detailStockInfoStr = detailStockInfo(wsi.sCode, ref wsi, si.sHist, false);

                    //-------------------------------
                    // 前日などの情報登録
                    //-------------------------------
                    int okabu = 0;
                    // okabu is an index offset. When the newest history row, index 0, is dated
                    // today, the previous trading day is at index 1; otherwise it is at index 0.
                    // The previous-day fields need at least two rows even when okabu is 0, and
                    // otherwise stay 0.
                    if (0 < si.sHist.Count) {
                        if (si.sHist[0].date == DateTime.Now.ToString("yyyyMMdd")) okabu = 1;
                    }
                    si.yestYestPrice = 0;
                    si.yestHigh = 0;
                    si.yestLow = 0;
                    si.yestPerformStocks = 0;
                    if (1 < si.sHist.Count) {
                        si.yestYestPrice = si.sHist[0 + okabu].yestLast;
                        si.yestHigh = si.sHist[0 + okabu].high;
                        si.yestLow = si.sHist[0 + okabu].low;
                        si.yestPerformStocks = si.sHist[0 + okabu].performStocks;  // 前日出来高
                    }
                    // kisu asks Tool.calcHistStat for a 25-day window and is passed by ref. dummy
                    // receives two outputs that this report does not show.
                    int kisu = 25;
                    int dummy = 0;

                    Tool.calcHistStat(si.sHist, wsi.sCode, wsi.sName, ref kisu, ref si.ave25PerformStocks, ref si.sigma25PerformStocks,
                                      ref si.high25, ref si.low25, ref si.ave25price, ref si.sigma25price,
                                      ref dummy, ref dummy, ref si.aveAllHistPrice, ref si.highAllHist, ref si.lowAllHist);
                }

                //--------------------------------------------
                // 気配ヒストリの記録
                //--------------------------------------------
                if (si.lastTime < System.DateTime.Parse("8:29") ||
                    System.DateTime.Parse("11:31") <= si.lastTime && si.lastTime < System.DateTime.Parse("11:59")) {
                    // Before 8:29, or from 11:31 up to 11:59, both quote histories are reset.
                    // DateTime.Parse of a bare time gives today's date, so a lastTime from an
                    // earlier day also lands here. From 8:29 to 9:00 and from 12:00 to 12:30 the
                    // pre-open price goes to yorimaeHist. At any other time, such as 9:00–11:31 or
                    // after 12:30, the sell volume, buy price and buy volume are appended to
                    // kehaiHist.
                    si.yorimaeHist = new List<KehaiHist>();
                    si.kehaiHist = new List<KehaiHist>();
                }
                else if (si.lastTime < System.DateTime.Parse("9:00") ||
                         System.DateTime.Parse("12:00") <= si.lastTime && si.lastTime < System.DateTime.Parse("12:30")) {
                    addKehaiHist(ref si.yorimaeHist, si.lastTime, 0, si.yorimaePrice, 0);
                }
                else {
                    addKehaiHist(ref si.kehaiHist, si.lastTime, si.sellStocks, si.buyPrice, si.buyStocks);
                }
                //----------------------------------------
                // AB
                //----------------------------------------
                if (si.isAutoBuy) addAutoBuyTrackingAndMail(si, si.sHist, ref buyCommand);

                // A stock older than yogaisan minutes, or one marked near the end of the loop as
                // having reached 100% or 200% of the price width, takes no further part and never
                // enters sortedSI.
                if (yogaisan <= d || si.didReachStopOnce) continue;

                if (isYorimae) {
                    // Pre-open ranking: rate is how far tokuPrice sits above yestPrice, as a
                    // percentage of Tool.getPriceWidth, capped at 999. If the width for 1000 were
                    // 150 and tokuPrice were 1075, rate would be 50 and the sort key 949.
                    double rate = 100 * (si.tokuPrice - si.yestPrice) / Tool.getPriceWidth((int)si.yestPrice);
                    if (999 < rate) rate = 999;
                    sc.rate = 999 - rate;
                }
                else {
                    // In session, the ranking uses the latest sell/buy percentage that
                    // kehaiHistLatestSellBuyPercent reads from kehaiHist.
                    sc.rate = 999 - kehaiHistLatestSellBuyPercent(si.kehaiHist);
                }

                // Keys are stored as 999 minus the measure. The ascending sort that follows
                // therefore puts the largest measure first.
                sortedSI.Add(sc);
            }
            // 戻りパーセントの高い順にレポートを表示する
            sortedSI.Sort((sc1, sc2) => sc1.rate.CompareTo(sc2.rate));

            //--------------------------------------------
            // レポート作成
            //--------------------------------------------
            printStatus("新規登録順レポート作成開始");
            // m only counts loop passes. nNaiyou numbers the reported stocks from 1, builds the
            // anchor names and the %TOTAL% count, and also gates the age check, which applies only
            // to the first stock that reaches it.
            int m = 0;
            int nNaiyou = 1;

            // One timestamp is taken for the whole report, so every anchor of this run shares the
            // same yyyyMMddHHmm prefix.
            string nowYYYYMMddhhmm = DateTime.Now.ToString("yyyyMMddHHmm");
            string reportAll = "";
            string reportAB2 = "";
            string reportAB = "";
            string csv = "";
            foreach (StockCompare sc in sortedSI) {
                m++;
                string scsCode = sc.si.sCode;
                string scsName = sc.si.sName;

                printStatus(sc.si.sCode + "," + sc.si.sName + ", Rate：" + (int)(sc.rate) + ",初登録日時=" + sc.si.firstTime.ToShortTimeString() +
                            "⇒最終登録日時=" + sc.si.lastTime.ToShortTimeString());
                string lastSType = sc.si.sType;
                double cur = sc.si.curPrice;
                double yestPrice = sc.si.yestPrice;
                double startPrice = sc.si.startPrice;
                double buy = sc.si.buyPrice;
                double buyStocks = sc.si.buyStocks;
                double sell = sc.si.sellPrice;
                double sellStocks = sc.si.sellStocks;
                int sUnit = sc.si.sUnit;
                string kehaiStr = sc.si.kehaiStr;
                string forAB = "";

                // Before the open, tokuPrice is used as the buy price and -1 marks volumes that
                // are not available. Later the -1 values print as (取得不能). They also skip the
                // buy-volume baseline and the under-8 flag, and they make nUnitBuyStocks negative,
                // which is allowed only before the open.
                if (isYorimae) {
                    // 寄り前は特別気配値を買い気配として扱う。
                    sell = -1;
                    sellStocks = -1;
                    buy = sc.si.tokuPrice;
                    buyStocks = -1;
                }
                // The first positive buy volume becomes firstTimeBuyStocks. Later volumes append
                // their percentage of it to buyStocksHist: for example, a baseline of 20 and a
                // current 30 append 150. Both values live on the shared StockToku, so they carry
                // across calls.
                if (sc.si.firstTimeBuyStocks == 0 && 0 < buyStocks) {
                    sc.si.firstTimeBuyStocks = buyStocks;
                }
                else if (0 < buyStocks) {
                    int pcnt = (int)(buyStocks * 100 / sc.si.firstTimeBuyStocks);
                    sc.si.buyStocksHist += pcnt + " ";
                }

                // buyStocks is in thousands, so a value below 8.0 means fewer than 8,000 shares.
                // The 0 <= test skips the pre-open -1.
                if (0 <= buyStocks && buyStocks < 8.0) {
                    forAB += "買い気配8千未満，";
                }

                // Buy volume in trading units, truncated. Example: 12 (thousand) × 1000 / unit 100
                // = 120 units.
                int nUnitBuyStocks = (int)(buyStocks * 1000 / sUnit);
                // sStep is the close from two days ago plus its price width, and isYestS is true
                // when yesterday's close reached that level. sPlus is the same limit built from
                // yestPrice. It appears as the S value in the table and in the one-step check.
                double sStep = (sc.si.yestYestPrice + Tool.getPriceWidth((int)sc.si.yestYestPrice));
                bool isYestS = (sStep <= sc.si.yestPrice);
                double sPlus = yestPrice + Tool.getPriceWidth((int)yestPrice);
                string debugMsg = "現値：" + cur + ",売気：" + sell + "/" + sellStocks + "千,買気：" + buy + "/" + buyStocks + "千,直近終値：" + yestPrice +
                                  ",単位数：" + nUnitBuyStocks + ",Ｓ値：" + sPlus;

                // In session, a negative buy volume drops the stock.
                if (!isYorimae && nUnitBuyStocks < 0) {
                    printStatus(scsCode + "," + scsName + ":買い気配が負でしたので除外します。" + debugMsg);
                    continue;
                }

                // buu is yestPrice plus 90% of its width: 1000 + 0.9 × 150 = 1135 if the width
                // were 150. In session, a thin buy side of under 25 units drops the stock unless
                // the buy price has already reached buu.
                double buu = (yestPrice + 90.0 * Tool.getPriceWidth((int)yestPrice) / 100.0);
                if (!isYorimae && nUnitBuyStocks < 25 && buy < buu) {
                    printStatus(scsCode + "," + scsName + ":買い気配が２５単位以下でしたので除外します。" + debugMsg);
                    continue;
                }

                // Outside debug mode, a buy price at or below yesterday's close drops the stock. A
                // buy price of 0 is not caught here and later prints as ---.
                if (0 < buy && buy <= yestPrice) {
                    if (!isDebug) {
                        printStatus(scsCode + "," + scsName + ":買い気配が直近終値以下なので除外します。" + debugMsg);
                        continue; // 直近終値に来てない
                    }
                    else {
                        printStatus(scsCode + "," + scsName + ":買い気配が直近終値以下だがデバッグ継続。" + debugMsg);
                    }

                }
                // An empty kehaiStr drops the stock in session. It is kept before the open, and
                // debug mode keeps every stock.
                if (kehaiStr == "") {
                    if (!isDebug) {
                        if (isYorimae) {
                            // 寄り前はカラでも出力する。
                        }
                        else {
                            printStatus(scsCode + "," + scsName + ":特別気配/連続約定気配/寄り前でもないので除外します。" + debugMsg);
                            continue;
                        }
                    }
                    else {
                        printStatus(scsCode + "," + scsName + ":特別気配/連続約定気配/寄り前でもないがデバッグ継続。" + debugMsg);
                    }
                }
                else {
                    printStatus(scsCode + "," + scsName + ":特別気配/連続約定気配/寄り前で継続します。" + debugMsg);
                }


                // (int)(sPlus - buy) is truncated and then divided as an integer by the tick step.
                // The test therefore holds when buy is less than two steps below sPlus, or above
                // it: sPlus 1150, buy 1135 and step 10 give 15/10 = 1. It only logs the reach
                // percentage and never drops the stock.
                if ((int)(sPlus - buy) / Tool.getPricehStep(yestPrice) <= 1) {
                    if (!isDebug) {
                        if (isYorimae) {
                            int percent = (int)(100 * (buy - yestPrice) / Tool.getPriceWidth((int)yestPrice));
                            printStatus(scsCode + "," + scsName + ":ＳＴＯＰ高まで１値幅切りましたが継続します（寄り前）。到達度" + percent + "%," + debugMsg);
                        }
                        else {
                            int percent = (int)(100 * (buy - yestPrice) / Tool.getPriceWidth((int)yestPrice));
                            printStatus(scsCode + "," + scsName + ":ＳＴＯＰ高まで１値幅切りましたが継続します。到達度" + percent + "%," + debugMsg);
                        }
                    }
                    else
                        printStatus(scsCode + "," + scsName + ":ＳＴＯＰ高まで１値幅切ったがデバッグ継続。" + debugMsg);
                }
                // Only logs, when yesterday's high was at least 3% above yesterday's close. For
                // example, a high of 1030 and a close of 1000 give 3.0.
                if (sc.si.yestHigh != 0) {
                    double highRatio = sc.si.yestHigh * 100 / yestPrice - 100;
                    if (3 <= highRatio) {
                        if (!isDebug) {
                            printStatus(scsCode + "," + scsName + ":昨日終値が昨日高値より" + highRatio.ToString("0.#") + "％（３％以上）下落ですが継続します。" + debugMsg);
                        }
                        else
                            printStatus(scsCode + "," + scsName + ":昨日終値が昨日高値より" + highRatio.ToString("0.#") + "％（３％以上）下落しがデバッグ継続。" + debugMsg);
                    }
                }

                // reportTime keeps the lastTime of the first stock that passes the filters, and
                // only when the caller has not already set it.
                if (reportTime == System.DateTime.MinValue) {
                    reportTime = sc.si.lastTime;
                }
                ret = true; // ここから先通った場合だけ、特別気配銘柄あり

                string tokuBuyStr = "";
                // A zero buy price is shown as ---. Otherwise Tool.curPriceAndDiff formats the
                // price against yesterday's close.
                if (buy == 0) {
                    tokuBuyStr = "<b><font size=\"+1\">買気配：---</font></b>";
                }
                else {
                    tokuBuyStr = "<b><font size=\"+1\">買気配：" + Tool.curPriceAndDiff(buy, yestPrice) + "</font></b>";
                }

                // %ENDANC% marks where the headline link closes. It becomes </a> when the anchored
                // layout is on and is removed otherwise. Trim removes the trailing line break,
                // which is then added back once.
                string naiyou = scsName + "%ENDANC%," + tokuBuyStr + "\r\n";
                naiyou += "            <b><font size=\"+1\">直近終値：" + yestPrice + "</font></b>\r\n";
                naiyou = naiyou.Trim() + "\r\n";

                string report = "";

                // A selection above index 0 in cbbxEmergeReport turns on the anchored layout. Each
                // headline carries a top_ anchor and links to its detail section named ancTop +
                // timestamp + number, which is built near the end of the loop.
                if (0 < cbbxEmergeReport.SelectedIndex) {
                    report += Tool.gyakuhibu(scsCode, false) + scsCode + ",<a name=top_" + ancTop + nNaiyou + "><a href=#" + ancTop + nowYYYYMMddhhmm + nNaiyou + ">" +
                              naiyou.Replace("%ENDANC%", "</a>");
                }
                else {
                    report += Tool.gyakuhibu(scsCode, false) + scsCode + "," + naiyou.Replace("%ENDANC%", "");

                }

                TimeSpan tsReport = BaseTime - sc.si.lastTime;
                // Only the first reported stock is checked here. If it is older than yogaisan
                // minutes, the whole report is abandoned: the four message strings are cleared,
                // false is returned, and Tool.writeBuyCommandFile is not called in this pass.
                if (nNaiyou == 1 && yogaisan < tsReport.TotalMinutes) {
                    printStatus(scsCode + "," + scsName + ":最新気配時刻が" + yogaisan + "分より大：現在" + BaseTime.ToLongTimeString() + ",取得" + sc.si.lastTime.ToLongTimeString());
                    msg = ""; // リセット
                    msgAB = ""; // リセット
                    msgWithReport = ""; // リセット
                    msgABWithReport = ""; // リセット
                    return false;
                }

                // The CSV row is built in pieces here and further down. Its column order must
                // match the header written with the first row.
                csv = sc.si.lastTime.ToShortDateString() + "-" + sc.si.lastTime.ToShortTimeString() + "," + scsCode + "," + scsName + ",";
                csv += lastSType + "," + sc.si.marketCap + "," + sc.si.per + "," + sc.si.pbr + "," + sc.si.yieldRate + "," + sc.si.trustRate;

                string prevHighPerfom = "";
                string aboveAvePerfom = "";
                // yestPerformU is yesterday's volume in thousands, by integer division.
                // yestPerformP is its excess over the 25-day average in percent: 300,000 against
                // 200,000 gives 50. Because the division is in floating point, a zero average
                // yields an infinite or NaN value rather than an exception.
                int yestPerformU = sc.si.yestPerformStocks / 1000;
                double yestPerformP = (sc.si.yestPerformStocks - sc.si.ave25PerformStocks) * 100f / sc.si.ave25PerformStocks;
                bool isAboveYestPerfomForCsv = false;
                bool isAbove15ForCsv = false;
                bool isAbove2ForCsv = false;
                bool isBelowHalf25PercentForCsv = false;
                bool isAbove155ForCsv = false;
                bool isYestS20PercentForCsv = false;
                string dekiStr = "前日出来高：" + yestPerformU + "千(" + yestPerformP.ToString("0.#") + "%)<br>";
                // Yesterday's volume in thousands is compared with multiples of the 25-day
                // average. At or below 1× it is bold cyan; at least 15.3× it is pink and sets
                // isAboveYestPerfomForCsv; at least 1.92× sets isAbove2ForCsv. With an average of
                // 200,000 the thresholds are 200, 3060 and 384 thousand. A zero average turns all
                // three off because nStock must be positive.
                int nStock = (int)(1.0 * sc.si.ave25PerformStocks / 1000.0);
                if (0 < nStock && yestPerformU <= nStock) {
                    dekiStr = "<span style=\"background-color: #00FFFF\"><b>" + dekiStr + "</b></span>";
                }
                nStock = (int)(15.3 * sc.si.ave25PerformStocks / 1000.0);
                if (0 < nStock && nStock <= yestPerformU) {
                    dekiStr = "<span style=\"background-color: #FFA0A0\">" + dekiStr + "</span>";
                    isAboveYestPerfomForCsv = true;
                }
                nStock = (int)(1.92 * sc.si.ave25PerformStocks / 1000.0);
                if (0 < nStock && nStock <= yestPerformU) {
                    isAbove2ForCsv = true;
                }
                // If yesterday's volume is under 810 units and yesterday did not close at the S
                // step, the text is replaced by a yellow version without the percentage, and
                // isYestS20PercentForCsv is set. For example, 80,000 shares with a unit of 100 is
                // 800 units. The integer division relies on the earlier nonzero sUnit check.
                if (sc.si.yestPerformStocks / sUnit < 810 && !isYestS) {
                    // 昨日出来高が８１０単位未満
                    dekiStr = "前日出来高：" + yestPerformU + "千<br>";
                    dekiStr = "<span style=\"background-color: #FFFF00\">" + dekiStr + "</span>";
                    isYestS20PercentForCsv = true;
                }
                int ave25perfom = sc.si.ave25PerformStocks / 1000;
                string ave25PerfomString = "25日出来高：" + ave25perfom + "千";
                if (sc.si.ave25PerformStocks / sUnit < 0 && !isYestS) {
                    ave25PerfomString = "<span style=\"background-color: #FFFF00\">" + ave25PerfomString + "</span>";
                    isBelowHalf25PercentForCsv = true;
                }

                // Today's buy volume as a percentage of yesterday's volume: 20 (thousand) against
                // 100,000 shares is 20%, which is highlighted because it is above 10. This value
                // and the 25-day version below are blanked before the open, when buyStocks is -1.
                double yKabuCountRatio = (1000 * buyStocks / sc.si.yestPerformStocks * 100);
                string yKabuCountRatioStr = yKabuCountRatio.ToString("0.##") + "%";
                if (10 < yKabuCountRatio) {
                    yKabuCountRatioStr = "<span style=\"background-color: #00FFFF\"><b>" + yKabuCountRatioStr + "</b></span>";
                }
                yKabuCountRatioStr = "前日：" + yKabuCountRatioStr + "<br>";
                if (isYorimae) yKabuCountRatioStr = "";

                double hKabuCountRatio = (1000 * buyStocks / sc.si.ave25PerformStocks * 100);
                string hKabuCountRatioStr = hKabuCountRatio.ToString("0.##") + "%";
                if (10 < hKabuCountRatio) {
                    hKabuCountRatioStr = "<span style=\"background-color: #00FFFF\"><b>" + hKabuCountRatioStr + "</b></span>";
                }
                hKabuCountRatioStr = "25日：" + hKabuCountRatioStr + "<br>";
                if (isYorimae) hKabuCountRatioStr = "";

                // Sell volume as a percentage of buy volume. It defaults to 100 when there is no
                // positive buy volume, and values below 60 are highlighted. It is blanked before
                // the open.
                double sellKabuCountRatio = 100.0;
                if (0 < buyStocks) sellKabuCountRatio = (100.0 * sellStocks / buyStocks);
                string urikaiRatioStr = sellKabuCountRatio.ToString("0.#") + "%";
                if (sellKabuCountRatio < 60) {
                    urikaiRatioStr = "<span style=\"background-color: #00FFFF\"><b>" + urikaiRatioStr + "</b></span>";
                }
                urikaiRatioStr = "気配比：" + urikaiRatioStr;
                if (isYorimae) urikaiRatioStr = "";


                // Counts tick steps between the current buy price and the first special-quote
                // price, truncated toward zero by the cast and the integer division. For example,
                // 1040 against 1000 with a 10-yen step gives 4段Ｕｐ. A negative count is shown as
                // Down.
                int nDStep = (int)(buy - sc.si.firstTimeTokuPrice) / Tool.getPricehStep(yestPrice);
                string DDStr = "";
                if (0 <= nDStep)
                    DDStr = nDStep + "段Ｕｐ<br>";
                else
                    DDStr = (-nDStep) + "段Ｄｏｗｎ<br>";

                string repsTokuForAll = "特別気配値(@一覧)：" + sc.si.tokuPrice + "," +
                                        "特別気配回数：" + sc.si.nToku + "" + prevHighPerfom + aboveAvePerfom + "\r\n";
                double ratio;


                // Volumes are converted from thousands to shares for display. Negative values,
                // such as the pre-open -1, show (取得不能).
                int sellStocksInt = (int)(sellStocks * 1000);
                string sellStocksStr = sellStocksInt.ToString();
                if (sellStocks < 0) sellStocksStr = "(取得不能)";

                int buyStocksInt = (int)(buyStocks * 1000);
                string buyStocksStr = buyStocksInt.ToString();
                bool gekkyuu = false;
                if (buyStocks < 0) buyStocksStr = "(取得不能)";
                // A buy volume of 630 units or more is highlighted and sets gekkyuu, one of the
                // conditions of haritsukiABBase.
                if (630 <= nUnitBuyStocks) {
                    buyStocksStr = "<span style=\"background-color: #00FFFF\"><b>" + buyStocksStr + "</b></span>";
                    gekkyuu = true;
                }

                // Sell price as a percentage change from yesterday's close. A negative sell price
                // shows (取得不能) instead.
                ratio = sell * 100 / yestPrice - 100;
                string sellRatioStr = sell + "(" + ratio.ToString("0.#") + "%)";
                if (sell < 0) sellRatioStr = "(取得不能)";

                repsTokuForAll += "<table>\r\n";
                repsTokuForAll += "<tr>\r\n";
                // The S price shown is sPlus, with its percentage above yesterday's close.
                ratio = sPlus * 100 / yestPrice - 100;
                string sPlusStr = ratio.ToString("0.#");
                string sPriceStr = sPlus + "(" + sPlusStr + "%)";
                repsTokuForAll += "<td>売気配</td><td>S" + sPriceStr + "</td><td>買気配</td><td></td>\r\n";
                repsTokuForAll += "</tr>\r\n";
                // yestPrice_width_ratio is the main measure for the rest of the loop: how far buy
                // is above yestPrice, as a percentage of the price width. If the width for 1000
                // were 150, buy 1075 gives 50 and buy 1150 gives 100, the value the stop-high
                // branches test.
                double yestPrice_width_ratio = 100 * (buy - yestPrice) / Tool.getPriceWidth((int)yestPrice);
                string yestPrice_widthString = yestPrice_width_ratio.ToString("0.#") + "%";
                string debtCredit = debtCreditStr(sc.si.sCode, sc.si.sType);
                string debtBalance = Tool.gyakuhibu(sc.si.sCode, false) + debtCredit.Trim();
                string cbuyGyakuhibu = "";
                // debtBalance gets a leading comma only when it has content. The title entry
                // therefore reads name,balance(...) or just name(...).
                if (debtBalance != "") debtBalance = "," + debtBalance;

                // Each reported stock adds one entry to mailTitleStocks. cbuyGyakuhibu is reused
                // below as the title entry for every AB branch that fires. In session, the entry
                // also carries the latest sell/buy percentage.
                if (isYorimae) {
                    cbuyGyakuhibu = sc.si.sName + debtBalance + "(" + yestPrice_widthString + ")、";
                    mailTitleStocks += cbuyGyakuhibu;
                }
                else {
                    double ztRatio = kehaiHistLatestSellBuyPercent(sc.si.kehaiHist);
                    string ztRatioStr = ztRatio.ToString("0.#") + "%";
                    cbuyGyakuhibu = sc.si.sName + debtBalance + "(売買株比" + ztRatioStr + "," + yestPrice_widthString + ")、";
                    mailTitleStocks += cbuyGyakuhibu;
                }

                // Highlights the 30–65% band, the same band the haritsukiABBase rule requires.
                if (30 <= yestPrice_width_ratio && yestPrice_width_ratio <= 65) {
                    yestPrice_widthString = "<span style=\"background-color: #00FFFF\"><b>" + yestPrice_widthString + "</b></span>";
                }
                csv += ",," + yestPrice_width_ratio.ToString("0.#") + "," + sc.si.sUnit;

                int a25 = (int)sc.si.ave25price;
                int a25Perf = sc.si.ave25PerformStocks / 1000;
                int yPerf = sc.si.yestPerformStocks / 1000;

                // lSell and lBuy take the entry at index 0 of kehaiHist when there is one, filling
                // the columns the header calls 初回売り気配 and 初回買い気配. With no history they repeat the
                // current values.
                double lSell = sellStocks;
                if (0 < sc.si.kehaiHist.Count) lSell = sc.si.kehaiHist[0].sellStocks;

                double lBuy = buyStocks;
                if (0 < sc.si.kehaiHist.Count) lBuy = sc.si.kehaiHist[0].buyStocks;

                csv += "," + (int)(sc.si.aveAllHistPrice) + "," + sc.si.lowAllHist + "," + a25 + "," + sc.si.high25
                         + "," + a25Perf + "," + yPerf + "," + sellStocks.ToString("0.#") + "," + lSell.ToString("0.#") + "," + buyStocks.ToString("0.#") + "," + lBuy.ToString("0.#")
                         + "," + sc.si.creditSell / 1000 + "," + sc.si.creditBuy / 1000;

                repsTokuForAll += "<tr>\r\n";
                repsTokuForAll += "<td></td><td>値幅到達" + yestPrice_widthString + "</td><td></td><td>１段" + Tool.getPricehStep(yestPrice) + "円<br>値幅" + Tool.getPriceWidth((int)yestPrice) + "円</td>\r\n";
                repsTokuForAll += "</tr>\r\n";


                // Before the open, a rise of 4% or less is shown in yellow. In every other case,
                // including pre-open rises above 4%, a rise of 5% or more is shown in cyan.
                ratio = buy * 100 / yestPrice - 100;
                string buyRatioStr = ratio.ToString("0.#");
                if (isYorimae && ratio <= 4) {
                    buyRatioStr = "<span style=\"background-color: #FFFF00\">" + buyRatioStr + "</span>";
                }
                else {
                    if (5 <= ratio) {
                        buyRatioStr = "<span style=\"background-color: #00FFFF\">" + buyRatioStr + "</span>";
                    }
                }

                // When the buy and sell prices differ they get separate rows. When they are equal
                // they share one row, followed by an empty row.
                if (buy != sell) {
                    repsTokuForAll += "<tr>\r\n";
                    repsTokuForAll += "<td>" + sellStocksStr + "</td><td>" + sellRatioStr + "</td><td></td><td></td>\r\n";
                    repsTokuForAll += "</tr><tr>\r\n";

                    string repsTokuForAll2 = buy + "(" + buyRatioStr + "%)";
                    repsTokuForAll += "<td></td><td>" + kehaiStr + repsTokuForAll2 + "</td><td>" + buyStocksStr + "<br>" + dekiStr + ave25PerfomString + "</td><td>" + DDStr + yKabuCountRatioStr + hKabuCountRatioStr + "</td>\r\n";
                    repsTokuForAll += "</tr>\r\n";
                }
                else {
                    string repsTokuForAll2 = buy + "(" + buyRatioStr + "%)";
                    repsTokuForAll += "<tr>\r\n";
                    repsTokuForAll += "<td>" + sellStocksStr + "</td><td>" + kehaiStr + repsTokuForAll2 + "</td><td>" + buyStocksStr + "<br>" + dekiStr + ave25PerfomString + "</td><td>" + DDStr + yKabuCountRatioStr + hKabuCountRatioStr + "</td>\r\n";
                    repsTokuForAll += "</tr><tr>\r\n";
                    repsTokuForAll += "</tr>\r\n";
                }
                repsTokuForAll += "<tr>\r\n";

                ratio = sc.si.firstTimeTokuPrice * 100 / yestPrice - 100;
                string firstTokuRatioStr = sc.si.firstTimeTokuPrice + "(" + ratio.ToString("0.#") + "%)";
                string str10pcnt = "";
                // A non-empty str10pcnt is shown in cyan and added to forAB. The exact text
                // 昨日10%UP together with isYestS is marked 【S】 and recorded as 前日【S】.
                if (sc.si.str10pcnt != "") {
                    if (sc.si.str10pcnt == "昨日10%UP" & isYestS) {
                        str10pcnt = "<span style=\"background-color: #00FFFF\">【S】" + sc.si.str10pcnt + "</span>";
                        forAB += "前日【S】，";
                    }
                    else {
                        str10pcnt = "<span style=\"background-color: #00FFFF\">" + sc.si.str10pcnt + "</span>";
                        forAB += sc.si.str10pcnt + "，";
                    }
                }
                repsTokuForAll += "<td>気配開始値：</td><td>" + firstTokuRatioStr + "</td><td>" + str10pcnt + "</td><td>" + urikaiRatioStr + "</td>\r\n";
                repsTokuForAll += "</tr><tr>\r\n";

                // Before the open, the current and opening prices are shown as ---.
                string repsTokuForAll3 = "---";
                if (!isYorimae) {
                    ratio = cur * 100 / yestPrice - 100;
                    repsTokuForAll3 = cur + "(" + ratio.ToString("0.#") + "%)";
                }

                string repsTokuForAll4 = "---";
                if (!isYorimae) {
                    ratio = startPrice * 100 / yestPrice - 100;
                    repsTokuForAll4 = startPrice + "(" + ratio.ToString("0.#") + "%)";
                }

                string yestPriceStr = yestPrice.ToString();
                // Yesterday's close is compared with the 25-day average. At or below 90% it is
                // bold cyan; at least 115% sets isAbove15ForCsv; at least 155% is pink and sets
                // isAbove155ForCsv. With an average of 1000 the cut points are 900, 1150 and 1550.
                ratio = (yestPrice - sc.si.ave25price) * 100 / (sc.si.ave25price);
                yestPriceStr = yestPriceStr + "(" + ratio.ToString("0.#") + "%)";
                double kijun = sc.si.ave25price * 0.90;
                if (yestPrice <= kijun) {
                    yestPriceStr = "<span style=\"background-color: #00FFFF\"><b>" + yestPriceStr + "</b></span>";
                }
                kijun = sc.si.ave25price * 1.15;
                if (kijun <= yestPrice) {
                    isAbove15ForCsv = true;
                }
                kijun = sc.si.ave25price * 1.55;
                if (kijun <= yestPrice) {
                    yestPriceStr = "<span style=\"background-color: #FFA0A0\">" + yestPriceStr + "</span>";
                    isAbove155ForCsv = true;
                }

                // Yesterday's high is shown in pink when it is more than 3% above yesterday's
                // close.
                ratio = sc.si.yestHigh * 100 / yestPrice - 100;
                string yestHighStr = ratio.ToString("0.#") + "%";
                if (3 < ratio) {
                    yestHighStr = "<span style=\"background-color: #FFA0A0\">" + yestHighStr + "</span>";
                }
                string repsTokuForAll5 = sc.si.yestHigh + "(" + yestHighStr + ")";

                // Compares the 25-day high with the 25-day average. At most 120% is cyan and at
                // least 220% is pink; for a positive average, both cannot apply at once.
                string high25Str = sc.si.high25.ToString();
                ratio = (sc.si.high25 - sc.si.ave25price) * 100 / (sc.si.ave25price);
                high25Str = high25Str + "(" + ratio.ToString("0.#") + "%)";
                kijun = sc.si.ave25price * 1.20;
                if (sc.si.high25 <= kijun) {
                    high25Str = "<span style=\"background-color: #00FFFF\"><b>" + high25Str + "</b></span>";
                }
                kijun = sc.si.ave25price * 2.20;
                if (kijun <= sc.si.high25) {
                    high25Str = "<span style=\"background-color: #FFA0A0\">" + high25Str + "</span>";
                }

                repsTokuForAll += "<td>現値：<br>始値：</td><td>" + repsTokuForAll3 + "<br>" + repsTokuForAll4 +
                                  "</td><td>前日終値：" + yestPriceStr + "<br>前日高値：" +
                                  repsTokuForAll5 + "</td><td>" +
                                  "25日高値：" + high25Str + "<br>25日平均：" + sc.si.ave25price +
                                  "</td>\r\n";
                repsTokuForAll += "</tr>\r\n";
                repsTokuForAll += "</table>\r\n";

                // The market dates are computed on first need and then reused by later stocks and
                // later calls.
                if (DtBeforeOrToday == System.DateTime.MinValue) Tool.marketOpenDay(ref DtBefore, ref DtBeforeOrToday, ref DtFuture);
                string ifisIcons = getIfisWeatherIcons(ref sc.si);
                string todayNews = morningNewsColored(sc.si.sCode, DtBeforeOrToday, DtBefore);

                todayNews = @"<table width=95%><tr><td width=160 style=""vertical-align: top;"">" + ifisIcons + @"</td><td>" + todayNews + @"</td></tr></table><br>";
                // over120r is the 25-day high as a percentage of yesterday's close. For example,
                // 1300 against 1000 gives 130, which sets both over120j and forAB120 and adds a
                // too-high note to forAB.
                double over120r = sc.si.high25 / sc.si.yestPrice * 100;
                bool over120j = false;
                if (120 < over120r) {
                    over120j = true;
                    forAB += "25日高値が前日終値120%越で高すぎ，";
                }

                bool forAB120 = false;
                if (120 < over120r) {
                    forAB120 = true;
                }

                bool forAB51 = false;
                // The all-history low as a percentage of yesterday's close feeds forAB51 and
                // forAB58: a low of 500 against a close of 1000 gives 50 and sets both. The 25-day
                // average as a percentage of the all-history average feeds forABa92 and forABa90.
                double low120r = sc.si.lowAllHist / sc.si.yestPrice * 100;
                if (low120r < 51) {
                    forAB51 = true;
                }

                bool forAB58 = false;
                if (low120r < 58) {
                    forAB58 = true;
                }

                bool forABa92 = false;
                double low120rA = (sc.si.ave25price) * 100 / sc.si.aveAllHistPrice;
                if (low120rA < 92) {
                    forABa92 = true;
                }

                bool forABa90 = false;
                if (low120rA < 90) {
                    forABa90 = true;
                }

                double creditZandaka25HikakuPcnt = 0;
                // Net credit balance, buy minus sell, divided by the 25-day average volume. It
                // stays 0 when the average is not positive, which avoids a division by zero. It is
                // used only in the CSV.
                if (0 < sc.si.ave25PerformStocks) creditZandaka25HikakuPcnt = (double)(sc.si.creditBuy - sc.si.creditSell) / (double)sc.si.ave25PerformStocks;

                bool zandakaABまで30 = true;
                bool nonSpecまで50 = true;
                // The value from Tool.getZandakaByNonSpecNStock is multiplied by 10 before both
                // the comparisons and the CSV. A scaled value of 213 or less clears zandakaABまで30,
                // and 154 or less also clears nonSpecまで50. For example, 15 scales to 150 and
                // clears both.
                double zandakaABまで思えて = Tool.getZandakaByNonSpecNStock(scsCode, sc.si.creditBuy, sc.si.creditSell);
                zandakaABまで思えて *= 10;
                if (zandakaABまで思えて <= 213) {
                    zandakaABまで30 = false;
                }
                if (zandakaABまで思えて <= 154) {
                    nonSpecまで50 = false;
                }
                csv += "," + creditZandaka25HikakuPcnt.ToString("0.#") + "," + zandakaABまで思えて.ToString("0.#");

                // Keywords are searched only when the news text contains today's date string. Any
                // match clears notKessanKei, which adds 決算系 to forAB and blocks the AB labels that
                // need notKessanKei. ToLower affects only ASCII letters, and every keyword is
                // tested even after a match.
                bool notKessanKei = true;
                string todayStr = DtBeforeOrToday.ToShortDateString();
                if (0 <= todayNews.IndexOf(todayStr)) {
                    foreach (string s in "営業 経常 上方 増益 前期 後期 通期 最終 自社株 配当 修正 第三者割当 売上高 ％増 一転 月期 半期 分割 記念配 赤字縮小 赤縮 累計 着地".ToLower().Split(' ')) {
                        string str = s.Trim();
                        if (str == "") continue;
                        if (0 <= todayNews.ToLower().IndexOf(str)) notKessanKei = false;
                    }
                }

                // Link to this stock's detail anchor, reused in every AB line below.
                string jikanMinkabu = "<a href=#" + ancTop + nowYYYYMMddhhmm + nNaiyou + ">";

                if (!notKessanKei) forAB += "決算系，";

                // The TOB and MBO keywords, in full-width and ASCII forms, also clear notKessanKei
                // when today's news contains them.
                bool isTob = false;
                if (0 <= todayNews.IndexOf(todayStr)) {
                    foreach (string s in "ＴＯＢ TOB ＭＢＯ MBO 買収".ToLower().Split(' ')) {
                        string str = s.Trim();
                        if (str == "") continue;
                        if (0 <= todayNews.ToLower().IndexOf(str)) isTob = true;
                    }
                }
                if (isTob) {
                    notKessanKei = false;
                    forAB += "TOB，";
                }
                // This is a substring search, so a code appearing anywhere in TokuYestStocks
                // counts. It also clears notKessanKei.
                if (0 <= TokuYestStocks.IndexOf(scsCode)) {
                    forAB += "昨日が特気30-79%，";
                    notKessanKei = false;
                }
                // When yesterday's high reached sStep but yesterday's close stayed below that
                // high, forAB records a brief S high yesterday and notKessanKei is cleared.
                if (sStep <= sc.si.yestHigh && sc.si.yestPrice < sc.si.yestHigh) {
                    forAB += "昨日場中に一時Ｓ高，";
                    notKessanKei = false;
                }
                // atamaABまで is the pre-open candidate rule. It needs at least 10% of the width, a
                // market cap from 25 to 1000 (labelled 億 in the report) and a type other than 貸.
                // None of the high-volume, too-high, thin-volume, low-history, balance or
                // average-drop flags may be set.
                bool atamaABまで = isYorimae && 10 <= yestPrice_width_ratio &&
                        25 <= sc.si.marketCap && sc.si.marketCap <= 1000 && lastSType != "貸"
                        && !isAboveYestPerfomForCsv && !over120j && !isAbove155ForCsv
                        && !isYestS20PercentForCsv
                        && !isBelowHalf25PercentForCsv && !forAB51 && !zandakaABまで30 && !forABa92;

                string forABStr = "";
                string backgreen = "";
                if (isYestS) backgreen = "★前日Ｓ";

                // Tool.getStopData returns display text and fills toreStopDay and toreStop.
                // toreStopDay is a condition of the new-type rule below.
                int toreStop = -1;
                int toreStopDay = 0;
                string toreStr = Tool.getStopData(scsCode, ref toreStopDay, ref toreStop);

                bool isGood = false;
                bool isBad = false;
                // calcYowaiSellBuyIndex sets isGood and isBad. isGood lets a stock that fails
                // notKessanKei still receive the 多ST曇雨 labels and alternative stop prices. Both
                // flags are passed to kehaiHistAutobuy.
                calcYowaiSellBuyIndex(ref sc.si, forAB, ref isGood, ref isBad);


                if (atamaABまで) {
                    // Pre-open AB line. stop is yestPrice plus 65% of the width, shown with 3.7%
                    // and 7.5% of it. airan is unit × buy / 10000, the amount in 万. A unit of 100
                    // and buy 1100 give 11, inside the 1.2–50 band that a candidate label needs;
                    // outside the band, the default exclusion text stays.
                    int stop = (int)(yestPrice + Tool.getPriceWidth((int)yestPrice) * (double)0.65f);
                    int stop70 = (int)(stop * (double)0.037f);
                    int stop75 = (int)(stop * (double)0.075f);
                    double airan = sc.si.sUnit * buy / 10000;
                    forABStr = "★" + lastSType + "★" + stop + "円(3.7%=" + stop70 + "円 7.5%=" + stop75 + "円)★値幅到達：" + yestPrice_width_ratio.ToString("0.#") + "%" +
                               "★★時価総額25～千億：" + sc.si.marketCap.ToString("0.#") + "億★金額1.2-50=" + airan.ToString("0.#") + "万\r\n" +
                               todayNews + "\r\n";

                    string ablusans = ",決算系除外・昨日特気30-79%・昨日一時Ｓ・予算外・S7未満除外";
                    if (1.2 <= airan && airan <= 50 && 0 < buyStocks) {
                        if (notKessanKei) {
                            ablusans = ",AB候補";
                        }
                        else if (isGood) ablusans = ",AB多ST曇雨候補";
                    }
                    forABStr = scsCode + " " + jikanMinkabu + scsName + "</a>" + ablusans + backgreen + forABStr;
                    reportAB += forABStr;
                    mailTitleABStocks += cbuyGyakuhibu;
                }

                // Current price as a percentage above yesterday's close. Both AB rules below
                // require it to be at most 10.
                double kabuRatioCurrentAndStart = sc.si.curPrice * 100 / yestPrice - 100;

                // isTradeAM holds when lastTime is from 9:06 to 11:29 today, and isTradePM when it
                // is from 12:36 to 13:30, both ends included. They are recomputed further down
                // with other bounds for the CSV.
                var amTime1 = (sc.si.lastTime - new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 9, 6, 0));
                var amTime2 = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 11, 29, 0) - sc.si.lastTime;
                bool isTradeAM = (0 <= amTime1.TotalSeconds && 0 <= amTime2.TotalSeconds);

                var pmTime1 = (sc.si.lastTime - new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 12, 36, 0));
                var pmTime2 = (new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 13, 30, 0) - sc.si.lastTime);
                bool isTradePM = (0 <= pmTime1.TotalSeconds && 0 <= pmTime2.TotalSeconds);

                // tm stays positive until 9:59 on DtNow's date. Both AB rules require this.
                var tm = (new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 9, 59, 0) - System.DateTime.Now);

                // reachPercent keeps the integer reach only inside 30–79 and is set to 0
                // otherwise.
                if (30 <= yestPrice_width_ratio && yestPrice_width_ratio < 80) {
                    sc.si.reachPercent = (int)yestPrice_width_ratio;
                }
                else {
                    sc.si.reachPercent = 0;
                }

                // Summary statistics of kehaiHist. sbrAveFirst, stocksAvePercent and sbrLast1 are
                // thresholds in the AB rules and in the short-sell price.
                KehaiHistStat kehai = calcKehaiHistStat(sc.si.kehaiHist);

                // haritsukiABBase combines the 30–65% band, the market-cap range, a type other
                // than 貸, an in-session window, gekkyuu, the absence of every warning flag, a
                // current price at most 10% up, the time before 9:59, and the kehaiHist
                // statistics.
                bool haritsukiABBase = (30 <= yestPrice_width_ratio && yestPrice_width_ratio <= 65 && 25 <= sc.si.marketCap && sc.si.marketCap <= 1000 && lastSType != "貸" && (isTradeAM || isTradePM))
                                        && gekkyuu && !isAboveYestPerfomForCsv && !over120j && !isAbove155ForCsv
                                        && !isYestS20PercentForCsv && !isBelowHalf25PercentForCsv && !forAB51 && !zandakaABまで30 && !forABa92
                                        && kabuRatioCurrentAndStart <= 10
                                        && 0 < tm.TotalSeconds && kehai.sbrAveFirst <= 45 && 108 <= kehai.stocksAvePercent;

                // A substring search of tbTokuExclude's text. A code that appears anywhere in it,
                // even inside a longer number, removes the stock from haritsukiABBase.
                if (0 <= tbTokuExclude.Text.IndexOf(sc.si.sCode)) {
                    printStatus(scsCode + "," + scsName + ":除外コードなので、自動売買タブ①非対象です。");
                    haritsukiABBase = false;
                }

                bool needHarituki = false;
                bool isNewABMode = true;

                // Three history measures, each a percentage of the width for the older close,
                // default to 100 when there are too few rows or the calculation throws. They
                // compare rows 1 and 2, row 1's low with row 2's close, and rows 2 and 3. A close
                // of 1000, then 1030, with a width of 150 gives 20.
                double priceWidthAve25 = 100.0;
                try {
                    if (sc.si.sHist != null && 3 <= sc.si.sHist.Count)
                        priceWidthAve25 = (double)(100.0f * (sc.si.sHist[1].end - sc.si.sHist[2].end)) / Tool.getPriceWidth(sc.si.sHist[2].end);
                }
                catch {
                }

                double priceWidthToday = 100.0;
                try {
                    if (sc.si.sHist != null && 3 <= sc.si.sHist.Count)
                        priceWidthToday = (double)(100.0f * (sc.si.sHist[1].low - sc.si.sHist[2].end)) / Tool.getPriceWidth(sc.si.sHist[2].end);
                }
                catch {
                }

                double priceWidthBeforeDay = 100.0;
                try {
                    if (sc.si.sHist != null && 4 <= sc.si.sHist.Count)
                        priceWidthBeforeDay = (double)(100.0f * (sc.si.sHist[2].end - sc.si.sHist[3].end)) / Tool.getPriceWidth(sc.si.sHist[3].end);
                }
                catch {
                }

                bool isNewAB = false;
                // The new-type rule requires the morning window, the time before 9:59, a current
                // price at most 10% up and a market cap of 350 or less. It also needs either
                // 31–79% reach with sbrLast1 at least 30, or at least 79% reach with sbrLast1 at
                // least 1.
                if (isNewABMode && isTradeAM && 0 < tm.TotalSeconds && kabuRatioCurrentAndStart <= 10 && sc.si.marketCap <= 350) {
                    if ((31 <= yestPrice_width_ratio && yestPrice_width_ratio < 79 && 30 <= kehai.sbrLast1) || (79 <= yestPrice_width_ratio && 1 <= kehai.sbrLast1)) {
                        // Stocks with a kairi200 value need at least 12 stop days from
                        // Tool.getStopData, and others need 8. buyStocks of 50 means 50,000
                        // shares, matching the 5万株 in the label.
                        if ((sc.si.kairi200 != double.MinValue ? 12 : 8) <= toreStopDay && 50 <= buyStocks) {
                            // Passes when the last two moves were small (at most 30% and 50% of
                            // the width), or when the low measure is exactly 100 and the move the
                            // day before was at most 30%. The stock must also not have its
                            // notKessanKei flag cleared.
                            if ((priceWidthAve25 <= 30 && priceWidthBeforeDay <= 50) || (priceWidthToday == 100 && priceWidthBeforeDay <= 30)) {
                                isNewAB = notKessanKei;
                            }
                        }
                    }
                }

                if (isNewAB) {
                    // The order line is code,name,13,DB,stop/, with stop at yestPrice plus 99% of
                    // the width, truncated: 1000 with a width of 150 gives 1148. The new entry is
                    // placed before any text already in forABStr.
                    int stop = (int)(yestPrice + Tool.getPriceWidth((int)yestPrice) * (double)0.99f);
                    buyCommand += scsCode + "," + scsName + ",13,DB," + stop + "/";
                    string ablusans = ",新型AB⑬350億↓(値幅31%↑売株数30%↑or値幅79%↑売株数1%↑)(IPOS高8回↑orS高12回↑)買い気配5万株↑(二日前50%↓前日30%↓or二日前30%↓前日寄らず)決算系で無い";
                    forABStr = scsCode + " " + jikanMinkabu + scsName + "</a>" + ablusans + backgreen + "\r\n" + forABStr;
                    reportAB += forABStr;
                    mailTitleABStocks += cbuyGyakuhibu;
                }

                if (haritsukiABBase && !isNewABMode) {
                    // Stop at 65% of the width, replaced by sasineBuyBasedOnCurrentBuyPricre when
                    // isGood is set. The order line has no price when notKessanKei holds and
                    // carries this stop in the isGood case.
                    int stop = (int)(yestPrice + Tool.getPriceWidth((int)yestPrice) * (double)0.65f);
                    if (isGood) {
                        stop = (int)sasineBuyBasedOnCurrentBuyPricre(sc.si);
                    }

                    int stop70 = (int)(stop * (double)0.037f);
                    int stop75 = (int)(stop * (double)0.075f);
                    double airan = sc.si.sUnit * buy / 10000;
                    forABStr = "★" + lastSType + "★" + stop + "円(3.7%=" + stop70 + "円 7.5%=" + stop75 + "円)★値幅到達30%-65%：" + yestPrice_width_ratio.ToString("0.#") +
                               "%★時価総額25～千億：" + sc.si.marketCap.ToString("0.#") + "億★金額1.2-50=" + airan.ToString("0.#") +
                               "万 気配売買比<=45% 108%<=買気平均" + "\r\n" + todayNews + "\r\n";

                    string ablusans = ",決算系除外・昨日特気30-79%・昨日一時Ｓ・予算外・S7未満除外";
                    if (1.2 <= airan && airan <= 50 && 0 < buyStocks) {
                        // ①大値幅戻り
                        if (notKessanKei) {
                            buyCommand += scsCode + "," + scsName + ",1,DB/";
                            ablusans = ",AB①";
                        }
                        else if (isGood) {
                            buyCommand += scsCode + "," + scsName + ",1,DB," + stop + "/";
                            ablusans = ",AB多ST曇雨①";
                        }
                    }
                    forABStr = scsCode + " " + jikanMinkabu + scsName + "</a>" + ablusans + backgreen + forABStr;
                    reportAB += forABStr;
                    mailTitleABStocks += cbuyGyakuhibu;

                    // needHarituki decides, after the S-high branches, whether the stock is put
                    // under auto-buy tracking.
                    needHarituki = true;
                }

                // isKari70 needs 70–99% reach, type 貸, a market cap from 35 to 1000, and the
                // too-high, low-history, balance and average flags all set.
                bool isKari70 = 70 <= yestPrice_width_ratio &&
                    (int)yestPrice_width_ratio < 100 &&
                    lastSType == "貸" &&
                    35 <= sc.si.marketCap && sc.si.marketCap <= 1000 &&
                    forAB120 && forAB58 && nonSpecまで50 && forABa90;
                if (!isYorimae && isKari70 && !isNewABMode) {
                    // With a width of 150 and a close of 1000: stop 1150, stop2 1105, rieki 37
                    // after integer division, and stop3 = 1150 − 1105 − 1 = 44.
                    int stop = (int)(yestPrice + Tool.getPriceWidth((int)yestPrice));
                    int Width = Tool.getPriceWidth((int)yestPrice);
                    int stop2 = (int)(yestPrice + 70 * Width / 100.0);
                    int rieki = (25 * Width / 100);
                    int stop3 = stop - stop2 - 1;
                    double airan = sc.si.sUnit * buy / 10000;
                    forABStr = "★" + lastSType + "★" + stop + "(逆指値70%=" + stop2 + ",25%利確=" + rieki + ",損切=" + stop3 + ")★値幅到達70-100%：" + yestPrice_width_ratio.ToString("0.#") +
                               "%★前日終値乖離-10%以上★金額2-50=" + airan.ToString("0.#") +
                               "万\r\n" + todayNews +
                               "\r\n";
                    forABStr = "【70%以上の空売りテスト】" + scsCode + " " + jikanMinkabu + scsName + "</a>" + backgreen + forABStr;
                    reportAB += forABStr;
                    mailTitleABStocks += cbuyGyakuhibu;
                }

                // Same layout as the 70% case, for 30–69% reach with only forABa92 required.
                bool isKari30 = 30 <= yestPrice_width_ratio &&
                    (int)yestPrice_width_ratio < 70 &&
                    lastSType == "貸" &&
                    35 <= sc.si.marketCap && sc.si.marketCap <= 1000 &&
                    forABa92;
                if (!isYorimae && isKari30 && !isNewABMode) {
                    int stop = (int)(yestPrice + Tool.getPriceWidth((int)yestPrice));
                    int Width = Tool.getPriceWidth((int)yestPrice);
                    int stop2 = (int)(yestPrice + 70 * Width / 100.0);
                    int rieki = (25 * Width / 100);
                    int stop3 = stop - stop2 - 1;
                    double airan = sc.si.sUnit * buy / 10000;
                    forABStr = "★" + lastSType + "★" + stop + "(逆指値70%=" + stop2 + ",25%利確=" + rieki + ",損切=" + stop3 + ")★値幅到達30-70%：" + yestPrice_width_ratio.ToString("0.#") +
                               "%★前日終値乖離-10%以上★金額2-50=" + airan.ToString("0.#") +
                               "万\r\n" + todayNews +
                               "\r\n";
                    forABStr = "【30-70%の空売りテスト】" + scsCode + " " + jikanMinkabu + scsName + "</a>" + backgreen + forABStr;
                    reportAB += forABStr;
                    mailTitleABStocks += cbuyGyakuhibu;
                }


                //--------------------------------------------
                // 気配推移AB
                //--------------------------------------------
                string buyHikae = "";
                string debugInfo = "";
                // kehaiHistAutobuy is called in every in-session pass, because the && chain
                // evaluates it before the !isNewABMode test. That trailing test only decides
                // whether buyHikae and the report text are used.
                if (!isYorimae && kehaiHistAutobuy(sc.si, isGood, isBad, forAB, ref buyHikae, ref debugInfo) && !isNewABMode) {
                    buyCommand += buyHikae;
                    forABStr = "【気配推移】" + scsCode + " " + jikanMinkabu + scsName + "</a>★AB," + debugInfo + "\r\n\r\n" + forABStr;
                    reportAB += forABStr;
                    mailTitleABStocks += cbuyGyakuhibu;
                }

                if (!isYorimae) {
                    // Rounds to the nearest whole number, so 99.6 counts as 100. The stock is then
                    // marked didReachStopOnce, which drops it at the age check on every later
                    // call.
                    if ((int)(yestPrice_width_ratio + 0.5) == 100 || (int)(yestPrice_width_ratio + 0.5) == 200) {
                        sc.si.didReachStopOnce = true; // 一度　１００％-２００％となったら１日限りの注視銘柄とする
                    }
                }

                // beforeTimeAMOrPM holds when lastTime is before 9:21 or after 9:27 today, and is
                // not exactly 12:30:00.
                var beforeTimeAM1 = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 9, 21, 0) - sc.si.lastTime);
                var beforeTimeAM2 = (sc.si.lastTime - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 9, 27, 0));
                var beforeTimePM1 = (sc.si.lastTime - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 30, 0));
                bool beforeTimeAMOrPM = (0 < beforeTimeAM1.TotalSeconds || 0 < beforeTimeAM2.TotalSeconds) && beforeTimePM1.TotalSeconds != 0;

                // The cast truncates, so 100.0 up to just under 101 counts as 100. A market cap
                // from 18 to 1000, a type other than 貸, and in-session trading are also required.
                bool haritsukiABData = (int)yestPrice_width_ratio == 100 && 18 <= sc.si.marketCap && sc.si.marketCap <= 1000 && lastSType != "貸" && !isYorimae;
                string abText;
                if (beforeTimeAMOrPM && haritsukiABData) {
                    int stop = (int)(yestPrice + Tool.getPriceWidth((int)yestPrice));
                    double airan = sc.si.sUnit * buy / 10000;

                    int priceWidth = Tool.getPriceWidth((int)yestPrice);
                    // iMetuke needs every high and low flag to be clear. airanGood needs a 25-day
                    // average volume of at least 150 units and a yesterday close that did not
                    // reach the S step.
                    bool iMetuke = !isAbove2ForCsv && !isAbove15ForCsv && !forAB120 && !forAB58 && !nonSpecまで50 && !forABa90;
                    bool airanGood = 150 <= sc.si.ave25PerformStocks / sUnit && !isYestS;
                    if (iMetuke) {
                        string ablusans = ",決算系除外・昨日特気30-79%・昨日一時Ｓ・予算外・S7未満除外";
                        if (1.2 <= airan && airan <= 50 && 0 < buyStocks) {
                            if (notKessanKei) {
                                ablusans = ",AB②④⑤";
                                // haritsukiABType 1 marks the stick-at-stop-high case, and 2 below
                                // marks the case where the price comes off the stop high. Both set
                                // needHarituki only inside the 1.2–50 amount band.
                                sc.si.haritsukiABType = 1;
                                needHarituki = true;
                            }
                            else if (isGood) {
                                ablusans = ",AB②④⑤多ST曇雨";
                                sc.si.haritsukiABType = 1;
                                needHarituki = true;
                            }
                        }
                        abText = "【Ｓ高買い：" + HaritsukiTime1 + "分張付後】" + scsCode + " " + jikanMinkabu + scsName + "</a>" + ablusans + backgreen +
                            forABStr;
                    }
                    else if (airanGood) {
                        // With a close of 1000 and a width of 150: stop85 = 1127 and rieki = 22 −
                        // 1 = 21.
                        int stop85 = (int)(yestPrice + 85 * priceWidth / 100.0);
                        int rieki = (15 * priceWidth / 100) - 1;
                        string ablusans = ",決算系除外・昨日特気30-79%・昨日一時Ｓ・予算外・S7未満除外";
                        if (1.2 <= airan && airan <= 50 && 0 < buyStocks) {
                            if (notKessanKei) {
                                ablusans = "AB③④⑤";
                                sc.si.haritsukiABType = 2;
                                needHarituki = true;
                            }
                            else if (isGood) {
                                ablusans = ",AB③④⑤多ST曇雨";
                                sc.si.haritsukiABType = 2;
                                needHarituki = true;
                            }
                        }

                        forABStr = "★" + lastSType + "★Ｓ" + stop + "(指値85%=" + stop85 + "円,利確15%=" + rieki + "円)★値幅到達：" + yestPrice_width_ratio.ToString("0.#") + "★250u≦25平均出来★時価総額14～千億：" + sc.si.marketCap.ToString("0.#") + "★金額=" + airan.ToString("0.#") + "万" + "\r\n" + todayNews + "\r\n";
                        abText = "【Ｓ高剥げ：" + HaritsukiTime2 + "分張付後】" + scsCode + " " + jikanMinkabu + scsName + "</a>" + ablusans + backgreen + forABStr;
                    }
                    else {
                        abText = "【Ｓ高-他】" + scsCode + " " + jikanMinkabu + scsName + "</a>" + backgreen + ",貸でなく時価総額条件あうが25日平均出来150u以下 or 前日Ｓ高" +
                                "\r\n\r\n";
                    }
                    forABStr = abText;
                    reportAB += forABStr;
                    mailTitleABStocks += cbuyGyakuhibu;

                    // The first time a stock reaches the stop high, its time is recorded once and
                    // diffTokuUnits and didHagareMail are reset. Later passes keep the first time.
                    if (sc.si.lastReachStop == System.DateTime.MinValue) {
                        sc.si.lastReachStop = System.DateTime.Now.AddMinutes(0);
                        sc.si.diffTokuUnits = 0;
                        sc.si.didHagareMail = false;

                        printStatus(PrintMode.Nml, scsCode + "," + scsName + "：株価がＳ高になりました。" + "reportTokuStocks");
                    }
                }
                else if ((int)yestPrice_width_ratio == 100 || (int)yestPrice_width_ratio == 200) {
                    if (!isYorimae) {
                        // Other 100% or 200% cases are only labelled, by whether the 貸 short-sell
                        // conditions hold. They do not set needHarituki.
                        if (forAB120 && forAB58 && nonSpecまで50 && forABa90 && lastSType == "貸") {
                            abText = "【Ｓ高-空売り条件○】" + scsCode + " " + jikanMinkabu + scsName + "</a>" + backgreen + ",貸の空売り" + "\r\n\r\n";
                        }
                        else if (lastSType == "貸") {
                            abText = "【Ｓ高-空売り条件×】" + scsCode + " " + jikanMinkabu + scsName + "</a>" + backgreen + ",貸借銘柄" + "\r\n\r\n";
                        }
                        else {
                            abText = "【Ｓ高-条件外・信用銘柄】" + scsCode + " " + jikanMinkabu + scsName + "</a>" + backgreen + ",信 時価総額などが条件以外" + "\r\n\r\n";
                        }
                        forABStr = abText;
                        reportAB += forABStr;
                        mailTitleABStocks += cbuyGyakuhibu;
                    }
                }

                // isAutoBuy is rewritten on every report pass. A true value keeps the stock
                // tracked in later calls even after its quotes go stale.
                if (needHarituki) {
                    sc.si.isAutoBuy = true;
                    addAutoBuyTrackingAndMail(sc.si, sc.si.sHist, ref buyCommand);
                }
                else {
                    sc.si.isAutoBuy = false;
                }

                // The CSV is written only when lastTime falls from 9:03 to 11:29 or from 12:33 to
                // 13:30 today.
                var zTime1 = (sc.si.lastTime - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 9, 3, 0));
                var zTime2 = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 11, 29, 0) - sc.si.lastTime);
                isTradeAM = (0 <= zTime1.TotalSeconds && 0 <= zTime2.TotalSeconds);

                var zTime3 = (sc.si.lastTime - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 33, 0));
                var zTime4 = (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 13, 30, 0) - sc.si.lastTime);
                isTradePM = (0 <= zTime3.TotalSeconds && 0 <= zTime4.TotalSeconds);

                if (isTradeAM || isTradePM) {
                    string news = "";
                    if (HtNews[sc.si.sCode] != null) {
                        news = (String)HtNews[sc.si.sCode];
                    }
                    string header = "";
                    // IsFirstTockStocksForCsv makes the header go out only with the first row
                    // written while the flag stays true, so a second run appends rows without a
                    // header.
                    if (IsFirstTockStocksForCsv) {
                        IsFirstTockStocksForCsv = false;
                        header = "日時,コード,名称,種別,時価総額,PER,PBR,利回り,信用倍率,,値幅到達,単位数,60日平均,60日安値,25日平均,25日高値,25日出来(千),前日出来(千),売り気配(千),初回売り気配(千),買い気配(千),初回買い気配(千),売り残(千),買い残(千),残高25平均率,残高非特定発行率,ニュース\r\n";
                    }
                    csv = csv + "," + news;
                    // Appends in Shift_JIS to report/stockhist.csv under the working directory.
                    // StreamWriter throws if the report folder does not exist.
                    StreamWriter sw2 = new StreamWriter(@"report/stockhist.csv", true, Encoding.GetEncoding("Shift_JIS"));
                    sw2.WriteLine(header + csv);
                    sw2.Close();
                }

                // レポート転送
                if (lastSType == "貸" || sc.si.isMatsuiOneday) {
                    if (forAB != "") {
                        string z02 = "";
                        if (80 < kehai.sbrLast1) {
                            // When sbrLast1 is above 80, the short-sell price is the midpoint of
                            // the S price and buy. With 1150 and 1100 this gives 1125.
                            z02 = ((int)(yestPrice + Tool.getPriceWidth((int)yestPrice)) + (int)buy) / 2 + "円 ";
                        }
                        forAB = @"◎空売り：" + z02 + forAB + "\r\n";
                    }
                    else {
                        forAB = @"△空売り注意：(良材料のみ）" + "\r\n";
                    }
                }
                else {
                    if (lastSType != "貸" && forAB == "") {
                        forAB = @"◎買い(良材料のみ)" + "\r\n";
                    }
                    else {
                        forAB = @"△買い注意：" + forAB + "\r\n";
                    }
                }

                // The pre-open prices are shown only after their checks have run. Otherwise they
                // show －.
                string yorimae844Str = "－";

                if (DidCheckYorimae844) {
                    yorimae844Str = Tool.curPriceAndDiff(sc.si.yorimaePrice844, yestPrice);
                }

                string yorimaeStr = "－";
                if (DidCheckYorimae) {
                    yorimaeStr = Tool.curPriceAndDiff(sc.si.yorimaePrice, yestPrice);
                }

                // makeClickableStr is the full detail text for the anchored section.
                // makeClickableStr2 below is the short form appended to the headline.
                string makeClickableStr = debtCredit + toreStr + " 8:44寄り前：" + yorimae844Str + " 寄り前：" + yorimaeStr + "\r\n" +
                                          "最新気配時刻：" + sc.si.lastTime.ToShortTimeString() + ",初回気配時刻：" + sc.si.firstTime.ToShortTimeString() + "\r\n" +
                                          repsTokuForAll + sc.si.detailStockInfoStr + todayNews + sc.si.description + "\r\n" + forAB;
                if (isYorimae)
                    makeClickableStr += yorimaeHistString(sc.si.yorimaeHist, sc.si.yestPrice, false);
                else {
                    // 寄り中の場合は寄前気配が履歴に残っているので掲示する。
                    makeClickableStr += kehaiHistString(sc.si.kehaiHist, sc.si.sUnit, false);
                    // In session, the pre-open history is also shown when no 8:44 pre-open price
                    // was recorded.
                    if (sc.si.yorimaePrice844 == 0)
                        makeClickableStr += yorimaeHistString(sc.si.yorimaeHist, sc.si.yestPrice, false);
                }

                string makeClickableStr2 = (debtCredit + toreStr + " 8:44寄り前：" + yorimae844Str + " 寄り前：" + yorimaeStr + "\r\n" +
                                          todayNews);

                // Every reported stock goes to msg. A stock goes to msgAB only when one of the AB
                // branches set forABStr.
                report += makeClickableStr2 + "\r\n\r\n";
                msg += report;
                if (forABStr != "") {
                    msgAB += report;
                }


                string reportWithReport = "";
                if (0 < cbbxEmergeReport.SelectedIndex) {
                    reportWithReport += "\r\n<hr>\r\n";
                    // Each detail section links to the previous and next numbers and back to its
                    // top_ headline anchor. %TOTAL% is filled in after the loop.
                    reportWithReport += "<a name=" + ancTop + nowYYYYMMddhhmm + nNaiyou + ">\r\n";
                    reportWithReport += "<a href=#" + ancTop + nowYYYYMMddhhmm + (nNaiyou - 1) + ">前<========================</a>------";
                    reportWithReport += "" + nNaiyou + "/%TOTAL%" + "--" + "<a href=#top_" + ancTop + nNaiyou + ">見出しへ</a>";

                    reportWithReport += "-----<a href=#" + ancTop + nowYYYYMMddhhmm + (nNaiyou + 1) + ">========================>次</a>" + "\r\n";
                    reportWithReport += Tool.gyakuhibu(scsCode, false) + sc.si.sCode + "," + naiyou.Replace("%ENDANC%", "");
                    reportWithReport += makeClickableStr + "\r\n";
                    nNaiyou++;
                    string timeOfBefore = DateTime.Now.ToString("HHmmss");
                    // The current HHmmss is appended to the chart image addresses, so each report
                    // requests a distinct address.
                    reportWithReport += "<img src=\"http://chart.yahoo.co.jp/?code=" + scsCode + ".T&tm=5d&refresh=" + timeOfBefore + "\" width=280>";
                    reportWithReport += "<img src=\"http://chart.yahoo.co.jp/?code=" + scsCode + ".T&tm=1d&refresh=" + timeOfBefore + "\" width=280>\r\n";
                    reportWithReport += "<img src=\"http://www.kabudragon.com/chart/s=" + scsCode + "/volb=1/ichimoku=1/e=000000.png\" width=480>\r\n";
                    reportAll += reportWithReport;
                    if (forABStr != "") {
                        reportAB2 += reportWithReport;
                    }
                }
                else {
                    // nNaiyou also advances without the anchored layout, so the numbering and the
                    // first-stock age check behave the same in both layouts.
                    nNaiyou++;
                }
            }

            if (0 < cbbxEmergeReport.SelectedIndex) {
                // nNaiyou − 1 is the number of stocks reported in this pass.
                msgWithReport += reportAll.Replace("%TOTAL%", (nNaiyou - 1).ToString());

                msgABWithReport += reportAB2.Replace("%TOTAL%", (nNaiyou - 1).ToString());
            }

            // The order lines from every branch and from addAutoBuyTrackingAndMail are written in
            // a single call, and only when there is at least one.
            if (buyCommand != "") {
                Tool.writeBuyCommandFile(buyCommand);
            }

            // The AB summary lines come first, then a rule, then the caller's earlier msgAB
            // content with this pass's AB headlines.
            msgAB = reportAB + "<hr>" + msgAB;
            // mailTitleStocksにＨＴＭＬタグを交えないようにする。
            mailTitleStocks = System.Text.RegularExpressions.Regex.Replace(mailTitleStocks, "<.*?>", string.Empty);

            printStatus("特別気配レポート作成終了");
            return ret;
        }
    }
}
