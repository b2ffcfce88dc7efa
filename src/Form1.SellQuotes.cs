/*
 * Scrapes the special sell-quote ranking pages, keeps one StockToku per code in SellTokuHt, and
 * judges the quote history for order conditions. sellKehaiCheck fetches pages, and sellKehaiParse
 * merges each row into the table. In the pre-open path a time-gated snapshot in SellTokuHt844 is
 * also kept. After parsing, each entry's price history is extended and scanned for a run of
 * one-tick steps. Separately, sellKehaiHistAutobuy reduces a KehaiHist list to averages, highs and
 * lows with calcSellKehaiHistStat, and tests time-windowed thresholds that fill a command and
 * message string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace CheckStock
{
    public partial class Form1 : Form
    {
        // 特売り気配設定値を取得
        int sellKehaiParse(String htmlText,
            ref String latestKehaiItem, ref bool reachPrev, ref Hashtable htSellToku, bool isBuy)
        {
            int num = 0;
            // Fields are read with consecutive parseText calls that consume htmlText through ref,
            // so dropping the header first and keeping the name, sekinin, price and time order is
            // required for each row to line up.
            Tool.skipText(ref htmlText, "気配</th>", "");

            // first makes only the first row on the page become the new latestKehaiItem. The
            // comparison uses latestItemBak, the value passed in, so rows are checked against the
            // marker from the previous run rather than this one.
            bool first = true;
            String latestItemBak = latestKehaiItem;
            while (true)
            {
                bool bAddList = true;
                String sCode = "";
                // A missing QCODE= marker ends the page. num then counts every row read, including
                // excluded ones.
                if (Tool.parseText(ref htmlText, "QCODE=", "/", ref sCode) == false)
                {
                    break;
                }
                String sName = "";
                Tool.parseText(ref htmlText, "nowrap>", "<", ref sName);
                sName = sName.Trim();
                String sSekinin = "";
                Tool.parseText(ref htmlText, "nowrap>", "<", ref sSekinin);
                String price = "";
                Tool.parseText(ref htmlText, "right\">", "<", ref price);
                String time = "";
                Tool.parseText(ref htmlText, ">(", ")", ref time);

                // bAddList only stops a new entry from being created; a row excluded here or by
                // the code ranges still updates an entry that already exists for the same code.
                if (time == "09:00")    // 終日気配はダメ
                {
                    printStatus(sCode + "," + sName + ":時間09:00の銘柄は除外します。");
                    bAddList = false;
                }

                int icode = int.Parse(sCode);
                if((2021 <= icode) && (icode <= 2047))
                {
                    printStatus(sCode + "," + sName + ":2021～2047でしたので除外します。");
                    bAddList = false;
                }
                if ((1300 <= icode) && (icode <= 1699))
                {
                    printStatus(sCode + "," + sName + ":1300～1699でしたので除外します。");
                    bAddList = false;
                }

                // time must be "HH:MM": int.Parse throws on anything else, including an empty
                // string when the ">(" marker was not found.
                String[] ss = time.Split(':');
                int hour = int.Parse(ss[0]);
                int minute = int.Parse(ss[1]);
                DateTime dt = new DateTime(DateTime.Now.Year, DateTime.Now.Month,
                    DateTime.Now.Day, hour, minute, 0);

                String item = sCode + "," + sName + "," + sSekinin + "," + price + "," + time;
                // The row string joins every parsed field, so only a row identical in code, name,
                // sekinin, price and time counts as the already-seen boundary.
                if (item == latestItemBak)
                {
                    reachPrev = true;
                    break;      // 前回取得したデータなので、これまで。
                }
                if (first)
                {
                    first = false;
                    latestKehaiItem = item;
                }

                bool alreadyRegistered = false;
                // SellTokuHtの値を、今の値で更新する
                foreach (StockToku si in htSellToku.Values)
                {
                    if (si.sCode == sCode)
                    {
                        alreadyRegistered = true;
                        si.tokuPrice = Double.Parse(price);
                        // Appending with a leading space builds this run's prices in page order.
                        // sellKehaiCheck later prepends them to buyPriceHist and trims the string.
                        si._buyPriceHistInBulk = si._buyPriceHistInBulk + " " + Double.Parse(price);
                        si.nToku++;
                        if (si.isFirstTime)
                        {
                            si.isFirstTime = false;
                            si.lastTime = dt;
                        }
                        // A positive difference means this row is earlier than firstTime. For
                        // example, firstTime 9:05 and row 9:02 give +3 minutes, so firstTime
                        // becomes 9:02 with this row's price.
                        TimeSpan ts = si.firstTime - dt;
                        if (0 < ts.TotalMinutes) // 今がFirstのDateより過去List
                        {
                            si.firstTime = dt;
                            si.firstTimeTokuPrice = si.tokuPrice;
                        }
                        si.str10pcnt = "";
                    }
                }

                // A new entry starts with both times and the first price taken from this row.
                // isFirstTime is false so the pre-open cleanup in sellKehaiCheck keeps it.
                if (bAddList && alreadyRegistered == false)
                {
                    StockToku si = new StockToku();
                    si.sCode = sCode;
                    si.sName = sName;
                    si.tokuPrice = Double.Parse(price);
                    si.nToku = 1;
                    si.nContinueNehaba = 0;
                    si._buyPriceHistInBulk = si.tokuPrice.ToString();
                    si.isFirstTime = false; // 前回気配がないのでfalseです。
                    si.firstTime = dt; //前回気配がないので、価格も時間も現在の値
                    si.lastTime = dt; //前回気配がないので、価格も時間も現在の値
                    si.firstTimeTokuPrice = si.tokuPrice;
                    si.str10pcnt = "";
                    StockHolder stockHolder = Tool.getStockHolderNew(sCode);
                    // The one-day flag follows the holder's isOneDaySell and is false when no
                    // holder is found. The sasine helpers and the sell-test conditions use it like
                    // the "貸" type.
                    if ((stockHolder != null) && (stockHolder.isOneDaySell))
                    {
                        // 当日限定信用
                        si.isMatsuiOneday = true;
                    }
                    else
                    {
                        si.isMatsuiOneday = false;
                    }
                    htSellToku.Add(sCode, si);
                }
                num++;
            }
            return num;
        }


        void sellKehaiCheckYorimae()
        {
            sellKehaiCheck(true, 0, 0);
        }

        void sellKehaiCheckZaraba(int startPage, int maxPages)
        {
            sellKehaiCheck(false, startPage, maxPages);
        }

        void sellKehaiCheck(bool isYorimae, int startPage, int maxPages)
        {
            // Every entry is marked unseen and its per-run buffer is cleared before any page is
            // parsed. The pre-open cleanup and the history merge below depend on that reset.
            SellBaseTime = DateTime.Now;

            foreach (StockToku si in SellTokuHt.Values)
            {
                si.isFirstTime = true;
                si._buyPriceHistInBulk = "";
            }

            if (isYorimae)
            {
                // The AM/PM designator of the current culture decides the template; only the value
                // "午後" switches to the rank_08 page.
                BeforeOrAfterNoon = DateTime.Now.ToString("tt");

                // 寄り前は Rank_07を使う。
                for (int i = 0; i < 20 * 2; i = i + 20)
                {
                    String url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_07&REFINDEX=&KEY1=T&KEY2=%82P%95%94&KEY3=&TARGET95=&TARGET96=&TARGET97=&GO_BEFORE=&BEFORE=" + i;

                    if (BeforeOrAfterNoon == "午後")
                    {
                        url = url.Replace("Ftp_rank_07", "Ftp_rank_08");
                    }
                    printStatus(url);
                    String htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                    if (htmlText != null)
                    {
                        if (yorimaeParse(htmlText, ref this.SellTokuHt, true) == 0) break;
                    }
                }
                // 特別気配以外の銘柄は削除する
                List<string> removeKeys = new List<string>();
                // Keys are gathered first and removed after the loop, because a Hashtable cannot
                // be changed while its Values are being enumerated.
                foreach (StockToku si in SellTokuHt.Values)
                {
                    if (si.isFirstTime)
                    {
                        removeKeys.Add(si.sCode);
                    }
                }
                foreach(string sCode in removeKeys)
                {
                    SellTokuHt.Remove(sCode);
                }

                // 8：44から寄り付きの8：55までの寄り前データも取得する。
                DateTime now = DateTime.Now;
                DateTime end = new DateTime(DateTime.Now.Year, DateTime.Now.Month,
                    DateTime.Now.Day, 8, 44, 55);
                // Until 8:44:55 the snapshot is rebuilt each run with code and price only. After
                // that it is frozen, and its prices are copied into yorimaePrice844 for codes
                // still present.
                if (now <= end) // 8:44分までは、Hashからデータを上書きする。
                {
                    this.SellTokuHt844.Clear();
                    foreach (StockToku si in SellTokuHt.Values)
                    {
                        StockToku snap = new StockToku();
                        snap.sCode = si.sCode;
                        snap.tokuPrice = si.tokuPrice;
                        this.SellTokuHt844.Add(si.sCode, snap);
                    }
                }
                else      // 8：44分が過ぎていたら、書き換えない。
                {
                    foreach (StockToku si in SellTokuHt.Values)
                    {
                        if (this.SellTokuHt844.ContainsKey(si.sCode)) // 決まっているものは上書きする。
                        {
                            StockToku _si = (StockToku)this.SellTokuHt844[si.sCode];
                            if (_si != null) si.yorimaePrice844 = _si.tokuPrice;
                        }
                    }
                }
            }
            else
            {
                String prevSellTokuItem = Cfg.latestSellTokuItem;
                // Offsets run 20 apart from 20×startPage. For example, startPage 1 with maxPages 2
                // requests BEFORE=20 and BEFORE=40.
                for (int i = 20 * startPage; i < 20 * (startPage + maxPages); i = i + 20)
                {
                    String url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() +
                        "/qzweb/qsearch.exe?F=template%2Ftp%5Ftokubetsukehai%5F01&KEY1=T&GO_BEFORE=&BEFORE=" + i;
                    printStatus(url);
                    String htmlText = Tool.httpGet(url, Encoding.GetEncoding("Shift_JIS"));
                    if (htmlText != null)
                    {
                        // Each page gets a fresh copy of the previous run's marker, so every page
                        // compares against the same boundary.
                        String tmp = prevSellTokuItem;
                        bool reachPrev = false;
                        int num = sellKehaiParse(htmlText, ref tmp, ref reachPrev, ref this.SellTokuHt, true);
                        // Only the page at offset 0 saves the new marker, so runs that start at a
                        // later page leave Cfg.latestSellTokuItem unchanged.
                        if (i == 0)
                        {
                            Cfg.latestSellTokuItem = tmp;
                        }
                        // Paging ends at an empty page or once the previously seen row is reached,
                        // since rows after it were handled by an earlier run.
                        if ((num == 0) || (reachPrev))
                        {
                            break;
                        }
                    }
                }
            }
            foreach (StockToku si in SellTokuHt.Values)
            {
                if (si._buyPriceHistInBulk != "")
                {
                    si.buyPriceHist = si._buyPriceHistInBulk + " " + si.buyPriceHist;
                }
                si._buyPriceHistInBulk = "";

                // An empty history splits to a single "" token, which the break below turns into
                // an immediate exit.
                String[] priceHist = si.buyPriceHist.Trim().Split(' ');
                double prevPriceHist = Double.MinValue;
                bool cont1 = true;
                bool contOne = false;
                foreach (String price_ in priceHist)
                {
                    if (price_ == "") break;

                    // The first token's diff against Double.MinValue is never one step, so the
                    // count always restarts at zero. Equal neighbours are skipped without
                    // resetting the count.
                    double diff = prevPriceHist - Double.Parse(price_);
                    double step = Tool.getPricehStep(Double.Parse(price_));
                    if (diff != 0)
                    {
                        // The count grows while each price is exactly one tick step below the one
                        // before it in the string. For example, "1010 1000 990" with a step of 10
                        // gives 2.
                        if (diff == step)
                        {
                            si.nContinueNehaba++;
                        }
                        else
                        {
                            si.nContinueNehaba = 0;
                        }

                        // contOne records whether the first price change after the first token was
                        // a one-step move. If it was not, the count is cleared after the loop
                        // whatever later runs produced.
                        if ((cont1 == true) && (prevPriceHist != Double.MinValue))
                        {
                            if (0 < si.nContinueNehaba) contOne = true;
                            cont1 = false;
                        }
                    }
                    prevPriceHist = Double.Parse(price_);
                }
                if (contOne == false) si.nContinueNehaba = 0;

                String item = si.sCode + "," + si.sName + ",気配値=" + si.tokuPrice + ",出現=" + si.nToku + "回,連続=" + si.nContinueNehaba
                    + "回," +  si.firstTime.ToShortTimeString() + "⇒" + si.lastTime.ToShortTimeString()
                    + "\r\n";

                printStatus(item);
                item = si.sCode + "," + si.sName + ",履歴=" + si.buyPriceHist + "\r\n";
                printStatus(item);
            }

            printStatus("特別売り気配サイトデータ取得終了");
        }

        bool calcSellKehaiHistAveHighLow(List<KehaiHist> khaiHist, int startI, int endI,
            ref double sellStocksAve, ref double sbrAve, ref double sbrHigh, ref double sbrLow,
            ref double sbrLast2, ref double sbrLast1)
        {
            // Ranges are half-open [startI, endI). startI == endI is treated as the single element
            // at startI, and that element must exist.
            if (khaiHist.Count == 0)
            {
                return false;
            }
            if (startI == endI)
            {
                KehaiHist si = khaiHist[startI];
                double sellBase_ = si.sellStocks;
                // A zero sell count is replaced by 1 to avoid dividing by zero. The ratio is
                // buy×100/sell; for example, 15 bought against 20 sold gives 75.
                if (si.sellStocks == 0) sellBase_ = 1;
                double diffP = si.buyStocks * 100 / sellBase_;
                // In the single-element case sbrLast2 and sbrLast1 are left as the caller passed
                // them.
                sellStocksAve = si.sellStocks;
                sbrAve = diffP;
                sbrHigh = diffP;
                sbrLow = diffP;
            }
            else
            {
                sbrAve = 0;
                sellStocksAve = 0;
                sbrHigh = double.MinValue;
                sbrLow = double.MaxValue;
                for (int i = startI; i < endI; i++)
                {
                    KehaiHist si = khaiHist[i];

                    // 売り買い比率
                    double sellStocks = si.sellStocks;
                    if (si.sellStocks == 0) sellStocks = 1;
                    double diffP = si.buyStocks * 100 / sellStocks;

                    sellStocksAve += si.sellStocks;
                    sbrAve += diffP;
                    if (sbrHigh < diffP) sbrHigh = diffP;
                    if (sbrLow > diffP) sbrLow = diffP;

                    // After the loop sbrLast1 holds the ratio of the last record in the range and
                    // sbrLast2 the one before it.
                    sbrLast2 = sbrLast1;
                    sbrLast1 = diffP;
                }
                sbrAve = sbrAve / (endI - startI);
                sellStocksAve = sellStocksAve / (endI - startI);
            }
            return true;
        }

        KehaiHistStat calcSellKehaiHistStat(List<KehaiHist> khaiHist)
        {
            // 平均、最高、最低。要素は売株、買株、売り買い比率
            KehaiHistStat khStat = new KehaiHistStat();

            // num is the record count. With zero records every other statistic keeps its default.
            khStat.num = khaiHist.Count;
            if (khStat.num == 0) return khStat;

            // 全体
            calcSellKehaiHistAveHighLow(khaiHist, 0, khaiHist.Count,
                ref khStat.stocksAve, ref khStat.sbrAve,
                ref khStat.sbrHigh, ref khStat.sbrLow,
                ref khStat.sbrLast2, ref khStat.sbrLast1);

            // stocksAvePercent compares the average sell count to the first record's. For example,
            // an average of 21.6 against a first value of 20 gives 108; a zero first value leaves
            // it unset.
            if (khaiHist[0].sellStocks != 0)
            {
                khStat.stocksAvePercent = 100 * khStat.stocksAve / khaiHist[0].sellStocks;
            }

            // 前半
            int startI = 0;
            // Integer thirds split the list. With 3 records the thirds are [0,1), [1,2) and [2,3).
            // With fewer than 3, a third can be empty and then falls back to one element.
            int endI = khaiHist.Count / 3;
            // These locals only absorb the per-third values not kept; only the three averages are
            // stored in khStat.
            double sellStocksAve = 0, sbrHigh = double.MinValue, sbrLow = double.MaxValue;
            double sbrLast2 = 0, sbrLast1 = 0;
            calcSellKehaiHistAveHighLow(khaiHist, startI, endI,
                ref sellStocksAve, ref khStat.sbrAveFirst,
                ref sbrHigh, ref sbrLow, ref sbrLast2, ref sbrLast1);
            // 中半
            startI = khaiHist.Count / 3;
            endI = khaiHist.Count * 2 / 3;
            calcSellKehaiHistAveHighLow(khaiHist, startI, endI,
                ref sellStocksAve, ref khStat.sbrAveMiddle,
                ref sbrHigh, ref sbrLow, ref sbrLast2, ref sbrLast1);
            // 後半
            startI = khaiHist.Count * 2 / 3;
            endI = khaiHist.Count;
            calcSellKehaiHistAveHighLow(khaiHist, startI, endI,
                ref sellStocksAve, ref khStat.sbrAveEnd,
                ref sbrHigh, ref sbrLow, ref sbrLast2, ref sbrLast1);

            return khStat;
        }


        // 【⑮弱条件(やや弱い)】：指標 or 現在値からの売株買株比率
        double sasineBuyBasedOnCurrentSellPricre(StockToku si)
        {
            // 売買参考価格（参考価格を手入力する場合、価格制限幅のみ自動計算）
            double sasineBuyPrice = si.sellPrice;
            // 値幅制限。東京の価格制限の値幅で判断する
            double priceWidthControl = Tool.getPriceWidth((int)si.yestPrice);
            // 売指値の場合
            if ((si.sType == "貸") || si.isMatsuiOneday)
            {
                // The price limit width comes from yestPrice truncated to int. With a width of
                // 100, the buy price is 8 below sellPrice for "貸" or one-day entries, and 3 below
                // otherwise.
                sasineBuyPrice -= (priceWidthControl * 0.8 / 10.0); // 値幅制限×0.8÷10
            }
            else
            {
                sasineBuyPrice -= (priceWidthControl * 0.3 / 10.0); // 値幅制限×0.3÷10
            }
            return sasineBuyPrice;
        }

        // 【⑮弱条件(やや弱い)】：指標 or 現在値からの売株買株比率
        double sasineSellBasedOnCurrentSellPricre(StockToku si)
        {
            // 売買参考価格（参考価格を手入力する場合、価格制限幅のみ自動計算）
            double sasineSellPrice = si.sellPrice;
            // 値幅制限。東京の価格制限の値幅で判断する
            double priceWidthControl = Tool.getPriceWidth((int)si.yestPrice);
            // 売指値の場合
            if ((si.sType == "貸") || si.isMatsuiOneday)
            {
                // With a width of 100, the sell price is 8 above sellPrice for "貸" or one-day
                // entries, and 13 above otherwise.
                sasineSellPrice += (priceWidthControl * 0.8 / 10.0); // 値幅制限×0.8÷10
            }
            else
            {
                sasineSellPrice += (priceWidthControl * 1.3 / 10.0); // 値幅制限×1.3÷10
            }
            return sasineSellPrice;
        }


        // 特売🔹司令塔【⑮最後の条件】
        bool sellKehaiHistAutobuy(StockToku si, bool isGoodYowaBuy, bool isGoodYowaSell, 
            String kehaiNonBuyReason, double stopPrice,
           ref String abCommand, ref String abMessage)
        {
            // このメソッドは、OK条件の成立を判断するもので、注文は判断した後を行う

            bool isJoken = false;
            // Each block below overwrites both outputs when its condition holds, so the last
            // matching block decides what is returned. The result is true if any block matched.
            abCommand = "";
            abMessage = "";

            KehaiHistStat khStat = calcSellKehaiHistStat(si.kehaiHist);
            // The exclusion check is a substring search in the text box, so any occurrence of the
            // code's digits there excludes it.
            if (tbTokuExclude.Text.IndexOf(si.sCode) >= 0)
            {
                printStatus(si.sCode + "," + si.sName + ":除外コードなので、【気配推移】タブ⑮非対象です。");
                return false;
            }

            // At least three records are required so that each of the first, middle and last
            // thirds has its own data.
            if (khStat.num < 3)
            {
                return false;
            }

            // These times parse as today's date. cur is the time of the newest history record, and
            // it is compared against that date and time.
            DateTime timeTarget1 = DateTime.Parse("09:06");
            DateTime timeTargetYowa = DateTime.Parse("09:09");
            DateTime timeTarget2 = DateTime.Parse("09:21");
            DateTime cur = si.kehaiHist[si.kehaiHist.Count - 1].dt;

            // ⑮弱条件：指標 or 現在値からの売株買株比率
            if (((timeTargetYowa <= cur) && (cur <= timeTarget2)) &&
                (0 < si.yestPrice) && (0 < si.yorimaePrice))
            {
                // Passing this outer test only yields a message; a command is built only when the
                // stricter nested figures also hold and isGoodYowaBuy is true.
                if ((7 <= khStat.stocksAve) && (khStat.stocksAvePercent <= 120) &&
                    (75 <= khStat.sbrLast1))
                {
                    abCommand = "";
                    abMessage = "特売り推移買い【⑮弱条件】：9:09～21 売気7(20)千(SA)、平均120(108)%以下(SP%)、中半平均(50)(SM%) 後半平均(65)(SE%) 最後2回(70)(SL2%) 最後が75%以上(SL1%)：" +
                        kehaiNonBuyReason;

                    if ((20 <= khStat.stocksAve) && (khStat.stocksAvePercent <= 108) &&
                        (50 <= khStat.sbrAveMiddle) && (65 <= khStat.sbrAveEnd) && (70 <= khStat.sbrLast2))
                        if (isGoodYowaBuy)
                    {
                        double sasinePrice = sasineBuyBasedOnCurrentSellPricre(si);

                        abCommand = si.sCode + "," + si.sName + "," + "15" + ",DB," + (int)sasinePrice + "/";
                        abMessage = "特売り推移買い⑮(" + (int)sasinePrice + "円)：9:09～21 売気20千(SA)、平均108%以下(SP%)、中半平均が50%(SM%) 後半平均が65%(SE%) 最後2回が70%(SL2%) 75%以上(SL1%)：" +
                            kehaiNonBuyReason;
                    }

                    // Each placeholder in the message is replaced by its figure with at most one
                    // decimal.
                    abMessage = abMessage.Replace("SA", khStat.stocksAve.ToString("0.#"));
                    abMessage = abMessage.Replace("SP", khStat.stocksAvePercent.ToString("0.#"));
                    abMessage = abMessage.Replace("SM", khStat.sbrAveMiddle.ToString("0.#"));
                    abMessage = abMessage.Replace("SE", khStat.sbrAveEnd.ToString("0.#"));
                    abMessage = abMessage.Replace("SL2", khStat.sbrLast2.ToString("0.#"));
                    abMessage = abMessage.Replace("SL1", khStat.sbrLast1.ToString("0.#"));

                    isJoken = true;
                }
            }

            // 寄り前チェック済みで、寄り前価格がない場合
            bool noYorimae = (si.yorimaePrice844 == 0) && (si.yorimaePrice == 0) &&
                this.DidCheckYorimae && this.DidCheckYorimae844;
            // noYorimae lets a code with no pre-open price qualify once both pre-open checks have
            // run. yestPrice then stands in, so yorimae_percent is 0 and satisfies the "== 0"
            // branch.
            if ((timeTarget1 <= cur) && (cur <= timeTarget2) &&
                (0 < si.yestPrice) && ((0 < si.yorimaePrice) || noYorimae))
            {
                // ⑮：寄前の前日終値からの値上がり率、売気配株総数の最低値（指標）
                double yorimaePrice = si.yorimaePrice;
                if (si.yorimaePrice == 0) yorimaePrice = si.yestPrice;

                double yorimae_perchg = yorimaePrice - si.yestPrice;
                // Moves are expressed as a percent of the price limit width. For example, yest
                // 1000, width 300 and pre-open 960 give -13.3; a sellPrice of 900 gives -33.3, so
                // the difference is -20.
                double yorimae_percent = 100.0 * yorimae_perchg / Tool.getPriceWidth((int)si.yestPrice);

                double nowSellPrice_perchg = si.sellPrice - si.yestPrice;
                double nowSellPrice_percent = 100.0 * nowSellPrice_perchg / Tool.getPriceWidth((int)si.yestPrice);

                double sellMinusYorimaeDiff_percent = nowSellPrice_percent - yorimae_percent;

                if ((7 <= khStat.stocksAve) && ((-10 >= yorimae_percent) || (yorimae_percent == 0)) &&
                    (-15 >= sellMinusYorimaeDiff_percent) && (40 <= khStat.sbrAveFirst) &&
                    (80 <= khStat.sbrLast2) && (80 <= khStat.sbrLast1))
                {
                    double sasineBuyPrice = sasineBuyBasedOnCurrentSellPricre(si);

                    abCommand = si.sCode + "," + si.sName + "," + "15" + ",DB," + (int)sasineBuyPrice + "/";
                    abMessage = "寄前比 特売り【買い】⑮(" + (int)sasineBuyPrice + "円)：9:06～21 寄り前NAor-10%以下(YM%)、寄り前差-15%以下(YD%)、売気7千(SA)、気配比前半平均が40%(SF%) 最後2回が75%(SL2%) 最後が80%以上(SL%)：" +
                        kehaiNonBuyReason;

                    abMessage = abMessage.Replace("YM", yorimae_percent.ToString("0.#"));
                    abMessage = abMessage.Replace("YD", sellMinusYorimaeDiff_percent.ToString("0.#"));
                    abMessage = abMessage.Replace("SA", khStat.stocksAve.ToString("0.#"));
                    abMessage = abMessage.Replace("SF", khStat.sbrAveFirst.ToString("0.#"));
                    // SL2 must be replaced before SL; otherwise SL would turn "SL2" into the last
                    // ratio followed by a 2.
                    abMessage = abMessage.Replace("SL2", khStat.sbrLast2.ToString("0.#"));
                    abMessage = abMessage.Replace("SL", khStat.sbrLast1.ToString("0.#"));

                    isJoken = true;
                }
            }

            // テスト用勧誘条件
            if ((timeTarget1 <= cur) && (cur <= timeTarget2) &&
                (0 < si.yestPrice) && (0 < si.yorimaePrice) &&
                ((si.sType == "貸") || si.isMatsuiOneday))
            {
                // This block and the one below only produce a message; abCommand is cleared. They
                // need a "貸" or one-day entry and a real pre-open price.
                double yorimae_perchg = si.yorimaePrice - si.yestPrice;
                double yorimae_percent = 100.0 * yorimae_perchg / Tool.getPriceWidth((int)si.yestPrice);

                double nowSellPrice_perchg = si.sellPrice - si.yestPrice;
                double nowSellPrice_percent = 100.0 * nowSellPrice_perchg / Tool.getPriceWidth((int)si.yestPrice);

                // Here the difference is taken as pre-open minus current, so a current price lower
                // than the pre-open gives a positive value.
                double nowSellMinusYorimaeDiff_percent = yorimae_percent - nowSellPrice_percent;

                if ((15 <= khStat.stocksAve) 
                    && (-40 >= yorimae_percent) 
                    && (15 <= nowSellMinusYorimaeDiff_percent)
                    && (80 <= khStat.sbrLast1)
                )
                {
                    double sasineBuyPrice = sasineSellBasedOnCurrentSellPricre(si);

                    abCommand = "";
                    abMessage = "寄前比 特売り【売り】テスト(" + (int)sasineBuyPrice + "円)：9:06～21 寄り前-40%以下(YM%)、寄り前差15%以上(YD%)、売気15千(SA)、最後が80%以上(SL1%)：" +
                        kehaiNonBuyReason;
                    abMessage = abMessage.Replace("YM", yorimae_percent.ToString("0.#"));
                    abMessage = abMessage.Replace("YD", nowSellMinusYorimaeDiff_percent.ToString("0.#"));
                    abMessage = abMessage.Replace("SA", khStat.stocksAve.ToString("0.#"));
                    abMessage = abMessage.Replace("SF", khStat.sbrAveFirst.ToString("0.#"));
                    abMessage = abMessage.Replace("SL1", khStat.sbrLast1.ToString("0.#"));

                    isJoken = true;
                }
            }


            if ((timeTarget1 <= cur) && (cur <= timeTarget2) &&
                (0 < si.yestPrice) && (0 < si.yorimaePrice) &&
                ((si.sType == "貸") || si.isMatsuiOneday))
            {
                // ⑬：寄前の前日終値からの値下がり率、売気配株総数の最低値（指標）
                double yorimae_perchg = si.yorimaePrice - si.yestPrice;
                double yorimae_percent = 100.0 * yorimae_perchg / Tool.getPriceWidth((int)si.yestPrice);

                double nowSellPrice_perchg = si.sellPrice - si.yestPrice;
                double nowSellPrice_percent = 100.0 * nowSellPrice_perchg / Tool.getPriceWidth((int)si.yestPrice);

                // The thresholds require a pre-open drop of at least 40% of the width and a
                // current price at least 15% of the width lower still. The price shown uses the
                // sell-side helper.
                double yorimaeMinusSellDiff_percent = yorimae_percent - nowSellPrice_percent;

                if ((15 <= khStat.stocksAve) && (-40 >= yorimae_percent) && (15 <= yorimaeMinusSellDiff_percent) &&
                    (80 <= khStat.sbrLast1))
                {
                    double sasineBuyPrice = sasineSellBasedOnCurrentSellPricre(si);

                    abCommand = "";
                    abMessage = "特売り【売り】テスト(" + (int)sasineBuyPrice + "円)：9:06～21 寄り前-40%以下(YM%)、寄り前差15%以上(YD%)、売気15千(SA)、最後が80%以上(SL1%)：" +
                        kehaiNonBuyReason;
                    abMessage = abMessage.Replace("YM", yorimae_percent.ToString("0.#"));
                    abMessage = abMessage.Replace("YD", yorimaeMinusSellDiff_percent.ToString("0.#"));
                    abMessage = abMessage.Replace("SA", khStat.stocksAve.ToString("0.#"));
                    abMessage = abMessage.Replace("SF", khStat.sbrAveFirst.ToString("0.#"));
                    abMessage = abMessage.Replace("SL1", khStat.sbrLast1.ToString("0.#"));

                    isJoken = true;
                }
            }
            return isJoken;
        }
    }
}
