/*
 * Builds the special-sell-quote report for the stocks held in SellTokuHt. Each tracked item is
 * refreshed from the Matsui real-time quote, gets Kabutan basics and Yahoo price history filled in
 * once, and has its quote appended to a pre-open or intraday history. Items registered recently
 * enough are ranked by a rate, then filtered on ask size, the ask against the last close, the
 * quote kind and the distance to limit-down. Each survivor is rendered as HTML text into the mail
 * outputs, logged to a CSV file during the sessions, and checked for an automatic-buy signal whose
 * results go to a command file. SellBaseTime, the cached per-item data and the CSV header flag are
 * form fields shared across calls.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Devices;
using static CheckStock.Form1;

namespace CheckStock
{
    public partial class Form1
    {

        /// <summary>
        /// Scans all tracked items and appends report text to the ref outputs. msg and
        /// msgWithReport get every surviving item; msgAB and msgABWithReport get only items that
        /// produced an automatic-buy or limit-down block; the two title strings collect short
        /// per-item summaries. reportTime is filled only when the caller passes DateTime.MinValue.
        /// Returns true once any item passes the filters. Returns false, with the four message
        /// outputs cleared, when the staleness check at report time trips. isYorimae switches to
        /// pre-open handling, and isDebug keeps items the filters would drop and widens the
        /// freshness window.
        /// </summary>
        private bool reportSellTokuStocks(Hashtable ht, Hashtable htUc, int detailMode, string ancTop, bool isYorimae, bool isDebug, ref string msg, ref string msgWithReport, ref DateTime reportTime, ref string mailTitleStocks, ref string msgAB, ref string msgABWithReport, ref string mailTitleABStocks)
        {
            bool isReport = false;
            // Freshness window in minutes. An item this far or more behind SellBaseTime is not
            // refreshed unless it is an auto-buy item, and it is never ranked. Debug runs allow 3
            // minutes instead of 2.5.
            double minutes = 2.5;
            if (isDebug == true) { minutes = 3; }
            printStatus("特別売り気配チェック開始");

            // 取引時間外だったらBaseTimeは直近のもの
            if (isDebug==true || IsMarketOpen == false) {
                SellBaseTime = DateTime.MinValue;
                foreach (StockToku si in SellTokuHt.Values) {
                    TimeSpan ts = si.lastTime - SellBaseTime;
                    if (0 < ts.TotalMinutes) {
                        SellBaseTime = si.lastTime;
                    }
                }
                SellBaseTime = SellBaseTime.AddMinutes(1);
            }

            // Holds only the items that pass the unit and freshness test below; the report loop
            // walks this list, not the table.
            List<StockCompare> sortList = new List<StockCompare>();
            foreach (StockToku si0 in SellTokuHt.Values)
            {
                // 作業用クラス作成
                StockCompare sc = new StockCompare();
                sc.si = si0;
                // MinValue marks an item skipped as stale; it is reset to 0 once the item is
                // processed.
                sc.rate = Double.MinValue;

                // ある程度遅れたものをフィルタリング
                TimeSpan ts = SellBaseTime - si0.lastTime;
                double minutesSpan = ts.TotalMinutes < 0 ? 0 : ts.TotalMinutes;
                // Stale auto-buy items are still refreshed, so their tracking keeps running, but
                // the later freshness test keeps them out of the ranking.
                if (minutes <= minutesSpan && si0.isAutoBuy == false) { continue; }

                // ここから新規レポートのための下ごしらえ
                sc.rate = 0;

                //--------------------
                // 松井証券データを取得
                //--------------------
                string sName = "";
                string kehaiStr = "";
                // 初回登録と最新登録の時間差、信用かどうか、値幅到達率を知りたいので、売り気配順にソートする前にやってしまう。
                getRealTimePriceFromMatsui(si0.sCode, ref sName, ref si0.curPrice, ref si0.yestPrice, ref si0.startPrice, ref si0.highPrice, ref si0.lowPrice, ref si0.performStocks, ref si0.sUnit, ref si0.sellPrice, ref si0.sellStocks, ref si0.buyPrice, ref si0.buyStocks, ref kehaiStr, ref si0.kehaiStr);
                // The margin type comes from markers in the fetched name. The first marker found
                // wins, and a name with neither marker counts as cash-only.
                if (0 <= sName.IndexOf("貸"))
                {
                    si0.sType = "貸";
                }
                else if (0 <= sName.IndexOf("信"))
                {
                    si0.sType = "信";
                }
                else
                {
                    si0.sType = "現";
                }
                printStatus("松井証券データ取得中：" + si0.sCode + "," + si0.sName);
                // An item with a share unit of 0 gets no basics, history or quote-history update
                // and is never ranked. This keeps the later divisions by sUnit away from zero.
                if (si0.sUnit == 0)
                {
                    printStatus(PrintMode.Err, "株単位が０です。名古屋市場と思われます。" + si0.sCode + "," + si0.sName);
                    // 何もしない
                }
                else
                {
                    // 株探データを取得
                    if (si0.marketCap == 0 || si0.sHist == null)
                    {
                        printStatus("株探情報取得中：" + si0.sCode + "," + si0.sName);
                        // siOut is a temporary item that the Kabutan fetch fills. Its values are
                        // copied onto the tracked item, and siOut is then passed to the history
                        // and detail helpers.
                        StockItem siOut = new StockItem();
                        siOut.sCode = si0.sCode;
                        Tool.getBasicsFromKabutan(si0.sCode, ref siOut, this);
                        si0.marketCap = siOut.marketCap;
                        si0.per = siOut.per;
                        si0.pbr = siOut.pbr;
                        si0.yieldRate = siOut.yieldRate;
                        si0.trustRate = siOut.trustRate;
                        si0.kairi75 = siOut.kairi75;
                        si0.kairi200 = siOut.kairi200;
                        si0.creditBuy = siOut.creditBuy;
                        si0.creditSell = siOut.creditSell;
                        si0.url = siOut.url;
                        si0.description = siOut.desc;

                        //--------------------
                        // 株価推移データを取得
                        //--------------------
                        if (si0.sHist == null)
                        {
                            printStatus("Ｙ株価履歴データ取得中：" + si0.sCode + "," + si0.sName);
                            si0.sHist = Tool.yahooHistory(siOut, DateTime.Now, MarketStatus, 3);
                        }
                        si0.detailStockInfoStr = detailStockInfo(siOut.sCode, ref siOut, si0.sHist, false);

                        // 前日データを取得
                        int z = 0;
                        // When the newest history row is dated today, z shifts the reads to the
                        // next row, so the prior-day fields come from the previous session. For
                        // example, with rows for today and yesterday, z is 1 and the prior-day
                        // high and low come from row 1.
                        if (0 < si0.sHist.Count)
                        {
                            if (si0.sHist[0].date == DateTime.Now.ToString("yyyyMMdd"))
                            {
                                z = 1;
                            }
                        }
                        // These fields stay 0 unless there are at least two rows, which also keeps
                        // index z + 0 in range when z is 1.
                        si0.yestYestPrice = 0;
                        si0.yestHigh = 0;
                        si0.yestLow = 0;
                        si0.yestPerformStocks = 0;
                        if (1 < si0.sHist.Count)
                        {
                            si0.yestYestPrice = si0.sHist[z + 0].yestLast;
                            si0.yestHigh = si0.sHist[z + 0].high;
                            si0.yestLow = si0.sHist[z + 0].low;
                            si0.yestPerformStocks = si0.sHist[z + 0].performStocks;
                        }
                        // 25日平均出来高、25日最高値、25日最安値などを取得
                        int aveDateFrom = 25;
                        int y = 0;
                        // y receives two outputs that are not kept. The 25-day volume, price,
                        // high/low and whole-history statistics land directly on the item.
                        Tool.calcHistStat(si0.sHist, siOut.sCode, siOut.sName, ref aveDateFrom, ref si0.ave25PerformStocks, ref si0.sigma25PerformStocks, ref si0.high25, ref si0.low25, ref si0.ave25price, ref si0.sigma25price, ref y, ref y, ref si0.aveAllHistPrice, ref si0.highAllHist, ref si0.lowAllHist);
                        //--------------------
                        // 株価推移データOK
                        //--------------------
                    }

                    // 寄り前気配を蓄積
                    if (si0.lastTime < DateTime.Parse("8:29") || DateTime.Parse("11:31") <= si0.lastTime && si0.lastTime < DateTime.Parse("11:59"))
                    {
                        si0.yorimaeHist = new List<KehaiHist>();
                        si0.kehaiHist = new List<KehaiHist>();
                    }
                    else if (si0.lastTime < DateTime.Parse("9:00") || DateTime.Parse("12:00") <= si0.lastTime && si0.lastTime < DateTime.Parse("12:30"))
                    {
                        addKehaiHist(ref si0.yorimaeHist, si0.lastTime, 0, si0.yorimaePrice, 0);
                    }
                    else
                    {
                        addKehaiHist(ref si0.kehaiHist, si0.lastTime, si0.sellStocks, si0.sellPrice, si0.buyStocks);
                    }

                    // 自動登録銘柄に気配などをセット
                    if (si0.isAutoBuy == true)
                    {
                        string mailMsg = "";
                        addAutoBuyTrackingAndMail(si0, si0.sHist, ref mailMsg);
                    }
                }

                //--------------------------------------------------
                // 終値と気配が分かったところで、表示順序決定用に比較用に持つ
                //--------------------------------------------------
                // 値幅到達
                if (si0.sUnit != 0 && minutesSpan < minutes)
                {
                    if (isYorimae)
                    {
                        double rate = 100 * (si0.tokuPrice - si0.yestPrice) / Tool.getPriceWidth((int)si0.yestPrice);
                        // The floor of -999 bounds how far one item can sort ahead of the rest.
                        if (rate < -999) { rate = -999; }
                        sc.rate = rate;
                    }
                    else
                    {
                        sc.rate = kehaiHistLatestSellBuyPercent(si0.kehaiHist);
                    }
                    sortList.Add(sc);
                }
            }
            //--------------------------------------------------
            // 昇順に並び替える
            //--------------------------------------------------
            sortList.Sort((StockCompare sc1, StockCompare sc2) =>
            {
                return (sc1.rate.CompareTo(sc2.rate));
            });

            //--------------------------------------------------
            // 新規登録順レポート作成
            //--------------------------------------------------
            printStatus("新規登録順レポート作成開始");
            int c = 0;
            int nReport = 1;
            // A minute-resolution stamp shared by every anchor of this run, so anchors from
            // reports built in different minutes differ.
            string date = DateTime.Now.ToString("yyyyMMddHHmm");
            string bigText = "";
            string bigTextAB = "";
            string sellBuyHstRprt = "";
            string mailReportAB = "";
            string bigTextCsv = "";
            foreach (StockCompare sc in sortList)
            {
                c++;
                // 株価、履歴を取る銘柄かどうかを調査
                string sCode = sc.si.sCode;
                string sName = sc.si.sName;
                printStatus(sc.si.sCode + "," + sc.si.sName + ", Rate：" + ((int)sc.rate) + ",初登録日時=" + sc.si.firstTime.ToShortTimeString() + "⇒最終登録日時=" + sc.si.lastTime.ToShortTimeString());
                string sType = sc.si.sType;
                double curPrice = sc.si.curPrice;
                double yestPrice = sc.si.yestPrice;
                double startPrice = sc.si.startPrice;
                // The local names cross the item's fields. buyPrice and buyStocks hold the item's
                // sellPrice and sellStocks, shown as the ask, while sellPrice and sellStocks hold
                // the item's bid side. Every check and display below uses the local names.
                double sellPrice = sc.si.buyPrice;
                double sellStocks = sc.si.buyStocks;
                double buyPrice = sc.si.sellPrice;
                double buyStocks = sc.si.sellStocks;
                int sUnit = sc.si.sUnit;
                string kehaiStr = sc.si.kehaiStr;
                if (isYorimae == true)
                {
                    // 寄り前は片側しかないので、売気配の表示で統一
                    sellPrice = -1;
                    sellStocks = -1;
                    buyPrice = sc.si.tokuPrice;
                    buyStocks = -1;
                }

                // 初回株数に対する株数の比率を蓄積
                if (sc.si.firstTimeBuyStocks == 0 && 0 < sellStocks)
                {
                    sc.si.firstTimeBuyStocks = sellStocks;
                }
                else if (0 < sellStocks)
                {
                    int buyStocksPercent = (int)(sellStocks * 100 / sc.si.firstTimeBuyStocks);
                    sc.si.buyStocksHist = sc.si.buyStocksHist + buyStocksPercent + " ";
                }

                //--------------------
                // 東証呼値チェック
                //--------------------
                int sellUnit = (int)(buyStocks * 1000 / sUnit);
                double sellMinUnit = sc.si.yestYestPrice - Tool.getPriceWidth((int)sc.si.yestYestPrice);
                bool isSMinus = sc.si.yestPrice <= sellMinUnit ? true : false;
                // Today's limit-down price: the last close minus the daily price limit.
                double yestLow = yestPrice - Tool.getPriceWidth((int)yestPrice);
                String sellKehaiStr = kehaiStr + ",現値：" + curPrice + ",売気：" + buyPrice + "/" + buyStocks + "千,買気：" + sellPrice + "/" + sellStocks + "千,直近終値：" + yestPrice + ",単位数：" + sellUnit + ",Ｓ安値：" + yestLow;

                // 売り気配が負数だった銘柄を表示
                if (isYorimae == false && sellUnit < 0)
                {
                    printStatus(sCode + "," + sName + ":売り気配が負でしたので除外します。" + sellKehaiStr);
                }

                // 単位株数が25単位以下の銘柄はパス
                if (isYorimae == false && sellUnit < 25)
                {
                    if (isDebug == true)
                    {
                        printStatus(sCode + "," + sName + ":売り気配が２５単位以下だがデバッグ継続。" + sellKehaiStr);
                    }
                    else
                    {
                        printStatus(sCode + "," + sName + ":売り気配が２５単位以下でしたので除外します。" + sellKehaiStr);
                        continue;
                    }
                }
                // 売り気配が直近終値以上の銘柄はパス
                if (yestPrice <= buyPrice)
                {
                    if (isDebug == true)
                    {
                        printStatus(sCode + "," + sName + ":売り気配が直近終値以上だがデバッグ継続。" + sellKehaiStr);
                    }
                    else
                    {
                        printStatus(sCode + "," + sName + ":売り気配が直近終値以上なので除外します。" + sellKehaiStr);
                        continue;
                    }
                }
                // 特別気配でも最新のものでもない場合は排除
                if (kehaiStr == "")
                {
                    if (isDebug == true)
                    {
                        printStatus(sCode + "," + sName + ":特別売り気配/連続約定気配/寄り前でもないがデバッグ継続。" + sellKehaiStr);
                    }
                    else
                    {
                        if (isYorimae == false)
                        {
                            printStatus(sCode + "," + sName + ":特別売り気配/連続約定気配/寄り前でもないので除外します。" + sellKehaiStr);
                            continue;
                        }
                    }
                }
                else
                {
                    // 特別気配続行銘柄表示
                    printStatus(sCode + "," + sName + ":特別売り気配/連続約定気配/寄り前で継続します。" + sellKehaiStr);
                }
                // ＳＴＯＰ安まで値幅一本以下の気配は除外
                if ((int)(buyPrice - yestLow) / Tool.getPricehStep(yestPrice) <= 1)
                {
                    if (isDebug == true)
                    {
                        printStatus(sCode + "," + sName + ":ＳＴＯＰ安まで１値幅切ったがデバッグ継続。" + sellKehaiStr);
                    }
                    else
                    {
                        if (isYorimae == false)
                        {
                            printStatus(sCode + "," + sName + ":ＳＴＯＰ安まで１値幅切ったので除外します。" + sellKehaiStr);
                            continue;
                        }
                    }
                }
                //--------------------
                // 東証呼値チェックOK
                //--------------------

                if (reportTime == DateTime.MinValue)
                {
                    // 最新気配時刻は登録の新しい順に入ってきているので、
                    // １レコード目の時間が最新気配時間
                    reportTime = sc.si.lastTime;
                }
                // From here the method returns true unless the staleness check below returns false
                // first.
                isReport = true;

                //--------------------------------------------------
                // Fromat整形
                // （プレーン<a href=http://〜 target=_blankテキスト）による
                // エクセルにも貼り付け可能なテキスト出力半角スペース禁止
                //--------------------------------------------------
                // 売気配の表示
                string curStr = "";
                if (buyPrice == 0) {
                    curStr = "<b><font size=\"+1\">売気配：---</font></b>";
                } else {
                    curStr = "<b><font size=\"+1\">売気配：" + Tool.curPriceAndDiff(buyPrice, yestPrice) + "</font></b>";
                }
                // 会社名と売気配、直近終値の表示
                string reportStr = sName + "%ENDANC%," + curStr + "\r\n";
                reportStr += "            " + "<b><font size=\"+1\">直近終値：" + yestPrice + "</font></b>" + "\r\n";
                reportStr = reportStr.Trim();
                reportStr += "\r\n";

                string bigReportStr = "";
                // A selection above the first entry of cbbxEmergeReport turns on the anchored
                // detailed report. The headline links down to the item's section, and the section
                // links back through the top_ anchor.
                if (0 < cbbxEmergeReport.SelectedIndex)
                {
                    bigReportStr += Tool.gyakuhibu(sCode, false) + sCode + ",<a name=top_" + ancTop + nReport + "><a href=#" + ancTop + date + nReport + ">" + reportStr.Replace("%ENDANC%", "</a>");
                }
                else
                {
                    bigReportStr += Tool.gyakuhibu(sCode, false) + sCode + "," + reportStr.Replace("%ENDANC%", "");
                }

                // 最新気配の遅延が大きい場合はレポートを中止する
                TimeSpan span = SellBaseTime - sc.si.lastTime;
                // Only the first reported item is checked, since nReport advances once per
                // reported item. When its registration lags SellBaseTime by more than the window,
                // the four message outputs are emptied, including the caller's earlier content,
                // and false is returned. reportTime keeps the value set just above.
                if (nReport == 1 && minutes < span.TotalMinutes)
                {
                    printStatus(sCode + "," + sName + ":最新気配時刻が" + minutes + "分より大：現在" + SellBaseTime.ToLongTimeString() + ",取得" + sc.si.lastTime.ToLongTimeString());
                    msg = "";
                    msgAB = "";
                    msgWithReport = "";
                    msgABWithReport = "";
                    return (false);
                }

                //--------------------
                bigTextCsv = sc.si.lastTime.ToShortDateString() + "-" + sc.si.lastTime.ToShortTimeString() + "," + sCode + "," + sName + "," + sc.si.sType + "," + sc.si.marketCap + "," + sc.si.per + "," + sc.si.pbr + "," + sc.si.yieldRate + "," + sc.si.trustRate;

                //--------------------------------------------------
                // 出来高表示
                //--------------------------------------------------
                string topZscoreStr = "";
                string bottomZscoreStr = "";
                // Volumes are shown in thousands using integer division. The prior-day line is
                // marked cyan when yesterday's volume is at most the 25-day average. It is wrapped
                // red, with isStRed set, at four times the average or more; with a 200,000
                // average, 900 thousand passes the 800 threshold. Both marks need a positive
                // average in thousands.
                int preVolume = sc.si.yestPerformStocks / 1000;
                // Percent by which yesterday's volume exceeds the 25-day average; 300,000 against
                // 200,000 gives 50.
                double rapoVolumeTo25Ave = (float)(sc.si.yestPerformStocks - sc.si.ave25PerformStocks) * 100f / (float)sc.si.ave25PerformStocks;
                bool isStRed = false, isStBlue = false, isNightOfStBlue = false, isStBlue25 = false;
                string str10parsentVol = "前日出来高：" + preVolume + "千(" + rapoVolumeTo25Ave.ToString("0.#") + "%)<br>";
                int ave1000 = (int)(1.0D * sc.si.ave25PerformStocks / 1000.0D);
                if (0 < ave1000 && preVolume <= ave1000)
                {
                    str10parsentVol = "<span style=\"background-color: #00FFFF\"><b>" + str10parsentVol + "</b></span>";
                }
                ave1000 = (int)(4.0D * sc.si.ave25PerformStocks / 1000.0D);
                if (0 < ave1000 && ave1000 <= preVolume)
                {
                    str10parsentVol = "<span style=\"background-color: #FFA0A0\">" + str10parsentVol + "</span>";
                    isStRed = true;
                }

                // 青ストップの場合は前日出来高が考慮外
                if (sc.si.yestPerformStocks / sUnit <= 500 && isSMinus == false)
                {
                    str10parsentVol = "前日出来高：" + preVolume + "千<br>";
                    str10parsentVol = "<span style=\"background-color: #FFFF00\">" + str10parsentVol + "</span>";
                    isStBlue = true;
                }

                int ave25PerformStocks = sc.si.ave25PerformStocks / 1000;
                string str25parsentVol = "25日出来高：" + ave25PerformStocks + "千";
                // The same test on the 25-day average volume uses a limit of 200 units.
                int allAsk = sc.si.ave25PerformStocks / sUnit;
                if (allAsk <= 200 && isSMinus == false)
                {
                    str25parsentVol = "<span style=\"background-color: #FFFF00\">" + str25parsentVol + "</span>";
                    isStBlue25 = true;
                }
                // The bid size, converted from thousands to shares, as a percentage of yesterday's
                // volume. For example, 50 thousand against 400,000 shares gives 12.5%, which is
                // marked because it is above 10%. Pre-open runs hide this and the next two
                // figures.
                double shareLastRate = 1000.0D * sellStocks / sc.si.yestPerformStocks * 100.0D;
                string yestAskStr = shareLastRate.ToString("0.##") + "%";
                if (10 < shareLastRate)
                {
                    yestAskStr = "<span style=\"background-color: #00FFFF\"><b>" + yestAskStr + "</b></span>";
                }
                yestAskStr = "前日：" + yestAskStr + "<br>";
                if (isYorimae == true) yestAskStr = "";

                double ask25Rate = 1000.0D * sellStocks / sc.si.ave25PerformStocks * 100.0D;
                string askStr = ask25Rate.ToString("0.##") + "%";
                if (10 < ask25Rate)
                {
                    askStr = "<span style=\"background-color: #00FFFF\"><b>" + askStr + "</b></span>";
                }
                askStr = "25日：" + askStr + "<br>";
                if (isYorimae == true) askStr = "";

                // Ratio of bid size to ask size, marked when above 2.
                double buyRate = sellStocks / buyStocks;
                string hairiStr = buyRate.ToString("0.#") + "倍";
                if (2 < buyRate)
                {
                    hairiStr = "<span style=\"background-color: #00FFFF\"><b>" + hairiStr + "</b></span>";
                }
                hairiStr = "気配倍率：" + hairiStr;
                if (isYorimae == true) hairiStr = "";

                //--------------------
                // 気配開始時の特別気配表示
                //--------------------
                int beforeStopDistance = (int)(buyPrice - sc.si.firstTimeTokuPrice) / Tool.getPricehStep(yestPrice);
                String beforeStopString = "";
                if (0 <= beforeStopDistance)
                {
                    beforeStopString = beforeStopDistance + "段Ｕｐ" + "<br>";
                }
                else
                {
                    beforeStopString = (-beforeStopDistance) + "段Ｄｏｗｎ" + "<br>";
                }
                //--------------------
                // 特別気配表示
                //--------------------
                string tokuCurStr = "特別気配値(@一覧)：" + sc.si.tokuPrice + ",特別気配回数：" + sc.si.nToku + topZscoreStr + bottomZscoreStr + "\r\n";

                double rate = 0;
                // Ask size in shares. 750 units or more marks it and sets isGe500u.
                int a = (int)(buyStocks * 1000);
                string zin = a.ToString();
                bool isGe500u = false;
                if (buyStocks < 0) zin = "(取得不能)";
                if (750 <= sellUnit)
                {
                    zin = "<span style=\"background-color: #00FFFF\"><b>" + zin + "</b></span>";
                    isGe500u = true;
                }
                int a2 = (int)(sellStocks * 1000);
                string zin2 = a2.ToString();
                if (sellStocks < 0) zin2 = "(取得不能)";
                // Percentages are measured against the last close; an ask of 920 on a close of
                // 1000 gives -8.
                rate = buyPrice * 100 / yestPrice - 100;
                string zin3 = buyPrice + "(" + rate.ToString("0.#") + "%)";
                if (buyPrice < 0) zin3 = "(取得不能)";

                tokuCurStr += "<table>\r\n";

                tokuCurStr += "<tr>\r\n";
                rate = yestLow * 100 / yestPrice - 100;
                string a0 = rate.ToString("0.#");
                string zin0 = yestLow + "(" + a0 + "%)";
                tokuCurStr += "<td>売気配</td><td>S" + zin0 + "</td><td>買気配</td><td></td>\r\n";
                tokuCurStr += "</tr>\r\n";

                // 値幅到達メッセージ
                double valueWidthPercent = 100.0D * (buyPrice - yestPrice) / Tool.getPriceWidth((int)yestPrice);
                zin0 = valueWidthPercent.ToString("0.#") + "%";
                string debtCreditString = debtCreditStr(sc.si.sCode, sc.si.sType);
                string debtCreditString2 = Tool.gyakuhibu(sc.si.sCode, false) +  debtCreditString.Trim();
                string mailReportTitle = "";
                if (0 < debtCreditString2.Length)
                {
                    debtCreditString2 = "," + debtCreditString2;
                }
                // Pre-open titles show the name and the limit percentage. Intraday titles add the
                // stock ratio from the newest quote-history entry. Each entry ends with a
                // separator so entries can be concatenated.
                if (isYorimae == true)
                {
                    mailReportTitle = (sc.si.sName + debtCreditString2 + "(" + zin0 + ")、");
                    mailTitleStocks += mailReportTitle;
                }
                else
                {
                    double d = kehaiHistLatestSellBuyPercent(sc.si.kehaiHist);
                    string stockPercentyString = d.ToString("0.#") + "%";
                    mailReportTitle = (sc.si.sName + debtCreditString2 + "(買売株比" + stockPercentyString + "," + zin0 + ")、");
                    mailTitleStocks += mailReportTitle;
                }
                if (-65 <= valueWidthPercent && valueWidthPercent <= -30)
                {
                    zin0 = "<span style=\"background-color: #00FFFF\"><b>" + zin0 + "</b></span>";
                }

                //--------------------
                // 一覧表示用ファイルにを蓄積
                bigTextCsv += ",," + valueWidthPercent.ToString("0.#") + "," + sc.si.sUnit;
                {
                    int ave25price = (int)sc.si.ave25price;
                    int ave25PreVolume = sc.si.ave25PerformStocks / 1000;
                    int preVolume2 = sc.si.yestPerformStocks / 1000;
                    int currBuyStocksInt = (int)buyStocks;
                    int currSellStocksInt = (int)sellStocks;
                    bigTextCsv += "," + (int)sc.si.aveAllHistPrice + "," + sc.si.lowAllHist.ToString() + "," + ave25price + "," + sc.si.high25.ToString() + "," + ave25PreVolume + "," + preVolume2 + "," + currBuyStocksInt + "," + currSellStocksInt + "," + sc.si.creditSell / 1000 + "," + sc.si.creditBuy / 1000;
                }

                // 各気配表示
                tokuCurStr += "<tr>\r\n";
                tokuCurStr += "<td></td><td>値幅到達" + zin0 + "</td><td></td><td>１段" + Tool.getPricehStep(yestPrice) + "円<br>値幅" + Tool.getPriceWidth((int)yestPrice) + "円</td>\r\n";
                tokuCurStr += "</tr>\r\n";
                // 買気配の騰落率
                rate = sellPrice * 100 / yestPrice - 100;
                a0 = rate.ToString("0.#");
                // Pre-open, a bid change of at most 4% is marked yellow; otherwise 5% or more is
                // marked cyan.
                if (isYorimae == true && rate <= 4)
                {
                    a0 = "<span style=\"background-color: #FFFF00\">" + a0 + "</span>";
                }
                else if (5 <= rate)
                {
                    a0 = "<span style=\"background-color: #00FFFF\">" + a0 + "</span>";
                }
                // When ask and bid prices differ, the ask gets its own row. When they are equal,
                // the ask size joins the bid row and an empty row follows.
                if (buyPrice != sellPrice)
                {
                    // 売気配と買気配が異なる場合
                    tokuCurStr += "<tr>\r\n";
                    tokuCurStr += "<td>" + zin + "</td><td>" + zin3 + "</td><td></td><td></td>\r\n";
                    tokuCurStr += "</tr><tr>\r\n";
                    zin0 = sellPrice + "(" + a0 + "%)";
                    tokuCurStr += "<td></td><td>" + kehaiStr + zin0 + "</td><td>" + zin2 + "<br>" + str10parsentVol + str25parsentVol + "</td><td>" + beforeStopString + yestAskStr + askStr + "</td>\r\n";
                    tokuCurStr += "</tr>\r\n";
                }
                else
                {
                    // 売気配と買気配が同じ場合
                    zin0 = sellPrice + "(" + a0 + "%)";
                    tokuCurStr += "<tr>\r\n";
                    tokuCurStr += "<td>" + zin + "</td><td>" + kehaiStr + zin0 + "</td><td>" + zin2 + "<br>" + str10parsentVol + str25parsentVol + "</td><td>" + beforeStopString + yestAskStr + askStr + "</td>\r\n";
                    tokuCurStr += "</tr><tr>\r\n";
                    tokuCurStr += "</tr>\r\n";
                }
                tokuCurStr += "<tr>\r\n";
                // The special quote's starting price against the last close. str10pcnt gets an
                // extra marker when it is the 10%-up text and yesterday closed at the prior
                // limit-down.
                rate = sc.si.firstTimeTokuPrice * 100 / yestPrice - 100;
                zin0 = sc.si.firstTimeTokuPrice + "(" + rate.ToString("0.#") + "%)";
                string str10pcnt = "";
                if (sc.si.str10pcnt != "")
                {
                    if (sc.si.str10pcnt == "昨日10%UP" && isSMinus == true)
                    {
                        str10pcnt = "<span style=\"background-color: #00FFFF\">" + "【S】" + sc.si.str10pcnt + "</span>";
                    }
                    else
                    {
                        str10pcnt = "<span style=\"background-color: #00FFFF\">" + sc.si.str10pcnt + "</span>";
                    }
                }
                tokuCurStr += "<td>気配開始値：</td><td>" + zin0 + "</td><td>" + str10pcnt + "</td><td>" + hairiStr + "</td>\r\n";
                tokuCurStr += "</tr><tr>\r\n";

                //--------------------
                // 現値・始値表示
                //--------------------
                zin3 = "---";
                // Pre-open there are no current or opening prices, so both show dashes.
                if (isYorimae == false)
                {
                    rate = curPrice * 100 / yestPrice - 100;
                    zin3 = curPrice + "(" + rate.ToString("0.#") + "%)";
                }
                string zin4 = "---";
                if (isYorimae == false)
                {
                    rate = startPrice * 100 / yestPrice - 100;
                    zin4 = startPrice + "(" + rate.ToString("0.#") + "%)";
                }

                //--------------------
                // 移動平均乖離率＆高値表示
                //--------------------
                string n25 = yestPrice.ToString();
                // Deviation of the last close from the 25-day average; a close of 1100 on an
                // average of 1000 gives 10%. At most 1.2 times the average it is marked cyan. At
                // 2.2 times or more it is marked red and isNightOfStBlue is set. The same bands
                // are then applied to the 25-day high.
                double y25 = (yestPrice - sc.si.ave25price) * 100 / sc.si.ave25price;
                n25 += "(" + y25.ToString("0.#") + "%)";
                double r = sc.si.ave25price * 1.2;
                if (yestPrice <= r)
                {
                    n25 = "<span style=\"background-color: #00FFFF\"><b>" + n25 + "</b></span>";
                }
                r = sc.si.ave25price * 2.2;
                if (r <= yestPrice)
                {
                    n25 = "<span style=\"background-color: #FFA0A0\">" + n25 + "</span>";
                    isNightOfStBlue = true;
                }
                string n25v = "";
                // A prior-day high more than 3% above the close is marked red.
                rate = sc.si.yestHigh * 100 / yestPrice - 100;
                a0 = rate.ToString("0.#") + "%";
                if (3 < rate)
                {
                    a0 = "<span style=\"background-color: #FFA0A0\">" + a0 + "</span>";
                }
                n25v = sc.si.yestHigh + "(" + a0 + ")";
                string n = sc.si.high25.ToString();
                double y = (sc.si.high25 - sc.si.ave25price) * 100 / sc.si.ave25price;
                n += "(" + y.ToString("0.#") + "%)";
                r = sc.si.ave25price * 1.2;
                if (sc.si.high25 <= r)
                {
                    n = "<span style=\"background-color: #00FFFF\"><b>" + n + "</b></span>";
                }
                r = sc.si.ave25price * 2.2;
                if (r <= sc.si.high25)
                {
                    n = "<span style=\"background-color: #FFA0A0\">" + n + "</span>";
                }

                tokuCurStr += "<td>現値：<br>始値：</td><td>" + zin3 + "<br>" + zin4 + "</td><td>前日終値：" + n25 + "<br>前日高値：" + n25v + "</td><td>" + 25 + "日高値：" + n + "<br>" + 25 + "日平均：" + sc.si.ave25price + "</td>\r\n";
                tokuCurStr += "</tr>\r\n";
                tokuCurStr += "</table>\r\n";

                //--------------------
                // 売買株数の推移を見て増加傾向の確認
                //--------------------
                string sellStocksHist = "";
                double z0 = 0;
                // Walks the bid-percentage history in stored order. A value at or above the
                // previous one is cyan, a drop is red, and the first value is compared to 0. An
                // empty history splits into one empty token and stops at once.
                string[] sellStocksBuff = sc.si.buyStocksHist.Trim().Split(new Char[] { ' ' });
                foreach (string s0 in sellStocksBuff)
                {
                    if (s0 == "") break;
                    double v0 = double.Parse(s0);
                    if (z0 <= v0)
                    {
                        sellStocksHist = sellStocksHist + "<span style=\"background-color: #00FFFF\"><b>" + s0 + "</b></span>" + " ";
                    }
                    else
                    {
                        sellStocksHist = sellStocksHist + "<span style=\"background-color: #FFA0A0\">" + s0 + "</span>" + " ";
                    }
                    z0 = v0;
                }
                //--------------------
                // 買気配の推移を見て増加傾向の確認
                //--------------------
                string sellPriceHist = "";
                z0 = 0;
                // Same colouring for buyPriceHist, but read from the last token to the first, so
                // comparisons run in reverse of the stored order.
                string[] sellPriceArray = sc.si.buyPriceHist.Trim().Split(new Char[] { ' ' });
                for (int i0 = 0; i0 < sellPriceArray.Length; i0++)
                {
                    string s1 = sellPriceArray[sellPriceArray.Length - 1 - i0];
                    if (s1 == "") break;
                    double v0 = double.Parse(s1);
                    if (z0 <= v0)
                    {
                        s1 = "<span style=\"background-color: #00FFFF\"><b>" + s1 + "</b></span>";
                    }
                    else
                    {
                        s1 = "<span style=\"background-color: #FFA0A0\">" + s1 + "</span>";
                    }
                    z0 = v0;
                    sellPriceHist = sellPriceHist + s1 + " ";
                }

                {
                    // Market-day dates are computed once and then reused by later items and later
                    // calls.
                    if (DtBeforeOrToday == DateTime.MinValue)
                    {
                        Tool.marketOpenDay(ref DtBefore, ref DtBeforeOrToday, ref DtFuture);
                    }
                    string weatherIcons = getIfisWeatherIcons(ref sc.si);

                    // ニュース表示
                    string morningNews = morningNewsColored(sc.si.sCode, DtBeforeOrToday, DtBefore);
                    // Icons and news sit side by side in a two-cell table that goes into the
                    // limit-down block and both mail forms.
                    morningNews = "<table width=95%><tr><td width=160 style=\"vertical-align: top;\">" + weatherIcons + "</td><td>" + morningNews + "</td></tr></table><br>";

                    // 特別気配表示
                    double tokkehaiFromStopPcnt = sc.si.curPrice * 100 / yestPrice - 100;

                    // 前場かどうか
                    TimeSpan ts1 = sc.si.lastTime - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 9, 1, 0);
                    TimeSpan ts2 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 11, 29, 0) - sc.si.lastTime;
                    bool isZenba = (0 <= ts1.TotalSeconds && 0 <= ts2.TotalSeconds);

                    // 後場かどうか
                    TimeSpan ts3 = sc.si.lastTime - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 31, 0);
                    TimeSpan ts4 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 13, 30, 0) - sc.si.lastTime;
                    bool isKouba = (0 <= ts3.TotalSeconds && 0 <= ts4.TotalSeconds);

                    //--------------------
                    // ＳＴＯＰ高安データ（永遠に取得できない時あり）
                    //--------------------
                    int upper;
                    upper = -1;
                    // Both integer outputs go into upper, which is not read; only the returned
                    // text is used, in the mail header.
                    string stopData = Tool.getStopData(sCode, ref upper, ref upper);

                    {
                        //--------------------
                        // 買い気配判定
                        //--------------------
                        bool isSellKehai = false;
                        bool isSellKehai2 = false;
                        // The two flags filled here feed the auto-buy decision below.
                        calcYowaiSellBuyIndex(ref sc.si, "", ref isSellKehai, ref isSellKehai2);

                        //--------------------
                        // 気配推移による自動買い判定
                        //--------------------
                        string autoBuyBlock = "";
                        string sellKehaiHistResult = "";
                        string mailFuforder = "";
                        if (isYorimae == false)
                        {
                            // Runs intraday only. When the quote-history check signals a buy, its
                            // result text is queued for the command file. The item also gets an AB
                            // block and title entry, which routes its report into msgAB and
                            // msgABWithReport.
                            if (sellKehaiHistAutobuy(sc.si, isSellKehai, isSellKehai2, "", yestLow, ref sellKehaiHistResult, ref mailFuforder))
                            {
                                sellBuyHstRprt += sellKehaiHistResult;
                                autoBuyBlock += "【気配推移】" + sCode + " " + sName + "★AB," + mailFuforder + "\r\n\r\n";
                                mailReportAB += autoBuyBlock;

                                mailTitleABStocks += mailReportTitle;
                            }
                        }

                        //--------------------
                        // ストップ安
                        //--------------------
                        if ((int)valueWidthPercent == -100 || (int)valueWidthPercent == -200)
                        {
                            if (isYorimae == false)
                            {
                                autoBuyBlock = "【Ｓ安】" + sCode + " " + sName + "\r\n" + morningNews + "\r\n\r\n";
                                mailReportAB += autoBuyBlock;
                                mailTitleABStocks += mailReportTitle;
                            }
                        }

                        //--------------------
                        // 前場・後場だけ出力
                        //--------------------
                        TimeSpan ts5, ts6, ts7, ts8;
                        // A CSV row is written only when lastTime falls between 9:03 and 11:29 or
                        // between 12:33 and 13:30 today; these windows replace the ones computed
                        // above.
                        ts5 = sc.si.lastTime - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 9, 3, 0);
                        ts6 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 11, 29, 0) - sc.si.lastTime;
                        isZenba = (0 <= ts5.TotalSeconds && 0 <= ts6.TotalSeconds);
                        ts7 = sc.si.lastTime - new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 33, 0);
                        ts8 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 13, 30, 0) - sc.si.lastTime;
                        isKouba = (0 <= ts7.TotalSeconds && 0 <= ts8.TotalSeconds);
                        if (isZenba == true || isKouba == true)
                        {
                            string news = "";
                            // The Hashtable indexer gives null for a missing code, so items
                            // without news get an empty last column.
                            if (HtNews[sc.si.sCode] != null)
                            {
                                news = (string)HtNews[sc.si.sCode];
                            }

                            // 先頭行のみヘッダー出力
                            string preStr = "";
                            // The header goes out only with the first row written while the flag
                            // is set. The flag is a field, so later calls append rows without a
                            // header.
                            if (IsFirstSellTockStocksForCsv == true)
                            {
                                IsFirstSellTockStocksForCsv = false;
                                preStr = "日時,コード,名称,種別,時価総額,PER,PBR,利回り,信用倍率,,値幅到達,単位数,60日平均,60日安値,25日平均,25日高値,25日出来(千),前日出来(千),売り気配,買い気配,売り残(千),買い残(千),ニュース" + "\r\n";
                            }
                            //--------------------
                            // ログ出力OK
                            //--------------------
                            // 結合
                            bigTextCsv = bigTextCsv + "," + news;
                            // Appends in Shift_JIS to a path relative to the working directory.
                            // The StreamWriter constructor throws if the report folder does not
                            // exist.
                            System.IO.StreamWriter installSw = new System.IO.StreamWriter("report/sellstockhist.csv", true, Encoding.GetEncoding("Shift_JIS"));
                            installSw.WriteLine(preStr + bigTextCsv);
                            installSw.Close();
                        }

                        //--------------------
                        // メール出力作成
                        //--------------------
                        string eightYoriBuyStr = "－";
                        // Pre-open prices are shown only once their checks have run; otherwise a
                        // dash is shown.
                        if (DidCheckYorimae844 == true)
                        {
                            eightYoriBuyStr = Tool.curPriceAndDiff(sc.si.yorimaePrice844, yestPrice);
                        }
                        string yorimaeBuyStr = "－";
                        if (DidCheckYorimae == true)
                        {
                            yorimaeBuyStr = Tool.curPriceAndDiff(sc.si.yorimaePrice, yestPrice);
                        }
                        string mailReport2 = debtCreditString + stopData + " 8:44寄り前：" + eightYoriBuyStr + " 寄り前：" + yorimaeBuyStr + "\r\n";
                        mailReport2 += "最新気配時刻：" + sc.si.lastTime.ToShortTimeString() + ",初回気配時刻：" + sc.si.firstTime.ToShortTimeString() + "\r\n";
                        mailReport2 += tokuCurStr + sc.si.detailStockInfoStr + morningNews + sc.si.description + "\r\n";
                        // Pre-open, the pre-open history is attached. Intraday, the quote history
                        // is attached, plus the pre-open history when no 8:44 price was recorded.
                        if (isYorimae == true)
                        {
                            // 寄り前
                            mailReport2 += yorimaeHistString(sc.si.yorimaeHist, sc.si.yestPrice, true);
                        }
                        else
                        {
                            // 前場・昼休み前
                            mailReport2 += kehaiHistString(sc.si.kehaiHist, sc.si.sUnit, true);
                            if (sc.si.yorimaePrice844 == 0)
                            {
                                mailReport2 += yorimaeHistString(sc.si.yorimaeHist, sc.si.yestPrice, true);
                            }
                        }
                        //--------------------
                        // メール出力作成OK
                        //--------------------
                        string mailReport3 = debtCreditString + stopData + " 8:44寄り前：" + eightYoriBuyStr + " 寄り前：" + yorimaeBuyStr + "\r\n";
                        mailReport3 += morningNews;
                        bigReportStr += mailReport3 + "\r\n\r\n";
                        msg += bigReportStr;
                        if (autoBuyBlock != "")
                        {
                            msgAB += bigReportStr;
                        }
                        string sb = "";
                        if (0 < cbbxEmergeReport.SelectedIndex)
                        {
                            sb += "\r\n<hr>\r\n";
                            sb += "<a name=" + ancTop + date + nReport + ">\r\n";
                            // Each section links to the previous and next anchors by number and
                            // back to its headline. %TOTAL% stays a placeholder until all items
                            // are counted.
                            sb += "<a href=#" + ancTop + date + (nReport - 1) + ">前<========================</a>------" + nReport + "/" + "%TOTAL%" + "--<a href=#top_" + ancTop + nReport + ">見出しへ</a>" + "-----<a href=#" + ancTop + date + (nReport + 1) + ">========================>次</a>\r\n";
                            sb += Tool.gyakuhibu(sCode, false) + sc.si.sCode + "," + reportStr.Replace("%ENDANC%", "");
                            sb += mailReport2 + "\r\n";
                            nReport++;
                            string tt = DateTime.Now.ToString("HHmmss");
                            // refresh carries the current time, so the chart URL differs on every
                            // run.
                            sb += "<img src=\"http://chart.yahoo.co.jp/?code=" + sCode + ".T&tm=5d&refresh=" + tt + "\" width=280>";
                            sb += "<img src=\"http://chart.yahoo.co.jp/?code=" + sCode + ".T&tm=1d&refresh=" + tt + "\" width=280>\r\n";
                            sb += "<img src=\"http://www.kabudragon.com/chart/s=" + sCode + "/volb=1/ichimoku=1/e=000000.png\" width=480>\r\n";
                            bigText += sb;
                            if (autoBuyBlock != "")
                            {
                                bigTextAB += sb;
                            }
                        }
                        else
                        {
                            // nReport also advances outside anchored mode, so the staleness check
                            // applies only to the first reported item in both modes.
                            nReport++;
                        }

                    }
                }
            }
            if (0 < cbbxEmergeReport.SelectedIndex)
            {
                // nReport ends one past the number of reported items; three reported items leave
                // it at 4, giving a total of 3.
                msgWithReport += bigText.Replace("%TOTAL%", (nReport - 1).ToString());
                msgABWithReport += bigTextAB.Replace("%TOTAL%", (nReport - 1).ToString());
            }
            if (sellBuyHstRprt != "")
            {
                // All auto-buy result texts from this run go to the command file at Cfg.abPath in
                // a single call.
                Tool.writeBuyCommandFile(Cfg.abPath, sellBuyHstRprt);
            }
            // Places the AB blocks before the collected AB reports, with a rule between them, and
            // replaces msgAB with the result.
            msgAB = mailReportAB + "<hr>" + msgAB;
            // Strips HTML tags, matched non-greedily, from the accumulated title; the AB title is
            // left as it is.
            mailTitleStocks = System.Text.RegularExpressions.Regex.Replace(mailTitleStocks, "<.*?>", String.Empty);
            printStatus("特別売り気配レポート作成終了");

            return (isReport);
        }
    }
}
