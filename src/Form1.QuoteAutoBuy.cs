/*
 * Evaluates a stock's recorded quote-board history in the first minutes after the open and decides
 * whether to emit an automatic order command. calcKehaiHistStat condenses the history into a
 * KehaiHistStat: figures over the whole range, plus one average for each third of it.
 * debugKehaiHist turns those figures and the current prices into two debug lines, and the two
 * sasine helpers derive limit prices from the current buy price. kehaiHistAutobuy runs
 * time-windowed rules in sequence against the stats. Each matching rule overwrites abCommand and
 * abMessage, so the last match wins, and the return value reports whether any rule matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows.Forms;

namespace CheckStock
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Condenses the history list into one KehaiHistStat. An empty list returns a stat with num
        /// 0 and every other field at its default. Otherwise calcKehaiHistAveHighLow runs over the
        /// full index range and then over three consecutive ranges, each given as start inclusive
        /// and end exclusive.
        /// </summary>
        KehaiHistStat calcKehaiHistStat(List<KehaiHist> khaiHist)
        {
            KehaiHistStat result = new KehaiHistStat();
            result.num = khaiHist.Count;
            if (result.num == 0)
            {
                return result;
            }
            calcKehaiHistAveHighLow(khaiHist, 0, khaiHist.Count,
                ref result.stocksAve, ref result.sbrAve, ref result.sbrHigh, ref result.sbrLow, ref result.sbrLast2, ref result.sbrLast1);
            // Expresses the average relative to the first snapshot's buy count, so a first
            // buyStocks of 20 and an average of 25 give 125. When that count is zero the step is
            // skipped and stocksAvePercent stays 0.
            if (khaiHist[0].buyStocks != 0)
            {
                result.stocksAvePercent = 100 * result.stocksAve / khaiHist[0].buyStocks;
            }
            // Integer division splits the list into thirds that together cover every index, with
            // the last third taking the remainder. With 10 entries the ranges are 0-3, 3-6 and
            // 6-10.
            int startIndex = 0;
            int endIndex = khaiHist.Count / 3; 
            // The dum variables only receive outputs that are thrown away; for each third, only
            // the value written into the second ref slot is kept.
            double dum1 = 0.0;
            double dum2 = 0.0;
            double dum3 = 0.0;
            double dum4 = 0.0;
            double dum5 = 0.0;
            calcKehaiHistAveHighLow(khaiHist, startIndex, endIndex, 
                ref dum1, ref result.sbrAveFirst, ref dum2, ref dum3, ref dum5, ref dum4);
            startIndex = khaiHist.Count / 3; 
            endIndex = khaiHist.Count * 2 / 3;
            calcKehaiHistAveHighLow(khaiHist, startIndex, endIndex,
                ref dum1, ref result.sbrAveMiddle, ref dum2, ref dum3, ref dum5, ref dum4);
            startIndex = khaiHist.Count * 2 / 3;
            endIndex = khaiHist.Count;
            calcKehaiHistAveHighLow(khaiHist, startIndex, endIndex,
                ref dum1, ref result.sbrAveEnd, ref dum2, ref dum3, ref dum5, ref dum4);
            return result;
        }
        /// <summary>
        /// Builds two debug lines. The first reports the stat figures; the second gives the latest
        /// buy and sell count change and how far the pre-open, buy and sell prices sit from
        /// yesterday's close. Letter tokens in the templates are replaced with one-decimal values.
        /// </summary>
        string debugKehaiHist(StockToku si, KehaiHistStat s)
        {
            string s1 =
                "debug:買or売気配数AV千、平均SP%、売買比率 最高SH%、前SF% 中SM% 後SE% 平均SA% 最後２度前比SL2% 最後比SL1%";
            s1 = s1.Replace("AV", s.stocksAve.ToString("0.#"));
            s1 = s1.Replace("SP", s.stocksAvePercent.ToString("0.#"));
            s1 = s1.Replace("SH", s.sbrHigh.ToString("0.#"));
            s1 = s1.Replace("SF", s.sbrAveFirst.ToString("0.#"));
            s1 = s1.Replace("SM", s.sbrAveMiddle.ToString("0.#"));
            s1 = s1.Replace("SE", s.sbrAveEnd.ToString("0.#"));
            s1 = s1.Replace("SA", s.sbrAve.ToString("0.#"));
            s1 = s1.Replace("SL2", s.sbrLast2.ToString("0.#"));
            s1 = s1.Replace("SL1", s.sbrLast1.ToString("0.#"));

            double buyPercent = 0;
            double sellPercent = 0;
            double yestYorimaeDiffPercent = 0;
            double buyYestDiffPercent = 0;
            double sellYestDiffPercent = 0;
            buyPercent = kehaiHistLatestBuyStocksPercent(si.kehaiHist);
            sellPercent = kehaiHistLatestSellStocksPercent(si.kehaiHist);
            // The price gaps stay 0 when there is no previous close. Each gap is divided by
            // Tool.getPriceWidth of yesterday's price and scaled by 100, so a width of 300 and a
            // gap of 150 give 50.
            if (si.yestPrice > 0)
            {
                double priceDiff;
                // The pre-open gap is computed only once a pre-open price is known.
                if (si.yorimaePrice > 0)
                {
                    priceDiff = si.yorimaePrice - si.yestPrice;
                    yestYorimaeDiffPercent = 100 * priceDiff / Tool.getPriceWidth((int)si.yestPrice);
                }
                priceDiff = si.buyPrice - si.yestPrice;
                buyYestDiffPercent = 100 * priceDiff / Tool.getPriceWidth((int)si.yestPrice);
                priceDiff = si.sellPrice - si.yestPrice;
                sellYestDiffPercent = 100 * priceDiff / Tool.getPriceWidth((int)si.yestPrice);
            }
            string s2 = "debug:買気数増減率BSP% 売気数増減率SSP% 寄り前進捗YMP% 現買い進捗CBP% 現売り進捗CSP%";
            s2 = s2.Replace("BSP", buyPercent.ToString("0.#"));
            s2 = s2.Replace("SSP", sellPercent.ToString("0.#"));
            s2 = s2.Replace("YMP", yestYorimaeDiffPercent.ToString("0.#"));
            s2 = s2.Replace("CBP", buyYestDiffPercent.ToString("0.#"));
            s2 = s2.Replace("CSP", sellYestDiffPercent.ToString("0.#"));

            return s1 + "\r\n" + s2 + "\r\n";
        }

        /// <summary>
        /// Sets the limit buy price below the current buy price by a fraction of the price width:
        /// 0.18 of it for 貸 stocks or isMatsuiOneday, otherwise 0.08. With a buy price of 1000 and
        /// a width of 300 this gives 946 or 976.
        /// </summary>
        double sasineBuyBasedOnCurrentBuyPricre(StockToku si)
        {
            double price = si.buyPrice;
            double priceWidth = Tool.getPriceWidth((int)si.yestPrice);
            if (si.sType == "貸" || si.isMatsuiOneday)
            {
                price -= 1.8 * priceWidth / 10;
            }
            else
            {
                price -= 0.8 * priceWidth / 10;
            }
            return price;
        }
        /// <summary>
        /// Sets the limit sell price above the current buy price by a fraction of the distance left
        /// up to yesterday's price plus one price width. With yesterday at 1000, a width of 300 and
        /// a buy price of 1100, that distance is 200. This gives 1116 for 貸 or isMatsuiOneday
        /// stocks and 1126 otherwise.
        /// </summary>
        double sasineSellBasedOnCurrentBuyPricre(StockToku si)
        {
            double price = si.buyPrice;
            double priceWidth = si.yestPrice + Tool.getPriceWidth((int)si.yestPrice) - price;
            if (si.sType == "貸" || si.isMatsuiOneday)
            {
                price += 0.8 * priceWidth / 10;
            }
            else
            {
                price += 1.3 * priceWidth / 10;
            }
            return price;
        }
        /// <summary>
        /// Applies the rules in order, each limited to a time window and a stock type. The outputs
        /// are reset first, so they stay empty when nothing matches. A matching rule writes a
        /// command of the form code,name,number,type,price/ with the price truncated to an integer,
        /// plus a message ending with kehaiNonBuyReason.
        /// </summary>
        bool kehaiHistAutobuy(StockToku si, bool isGoodYowaBuy, bool isGoodYowaSell, string kehaiNonBuyReason, 
            ref string abCommand, ref string abMessage)
        {
            bool ret = false;
            abCommand = "";
            abMessage = "";
            KehaiHistStat s = calcKehaiHistStat(si.kehaiHist);
            // At least three snapshots are needed so that each third holds at least one entry;
            // later code also reads the last entry.
            if (s.num < 3)
            {
                return false;
            }
            // Parsing a time-only string gives today's date at that time. The windows therefore
            // compare as intended only when the snapshot timestamps are from the current day.
            DateTime dt0903 = DateTime.Parse("09:03");
            DateTime dt0906 = DateTime.Parse("09:06");
            DateTime dt0908 = DateTime.Parse("09:08");
            DateTime dt0912 = DateTime.Parse("09:12");
            DateTime dt0915 = DateTime.Parse("09:15");
            DateTime dt0918 = DateTime.Parse("09:18");
            DateTime dt0921 = DateTime.Parse("09:21");
            DateTime dt0927 = DateTime.Parse("09:27");
            // The time of the latest snapshot, not the clock, decides which windows apply.
            DateTime dtNow = si.kehaiHist[si.kehaiHist.Count - 1].dt;
            // True only when no 8:44 pre-open price was recorded while both pre-open check flags
            // are set.
            bool didCheck844 = (si.yorimaePrice844 == 0) && DidCheckYorimae844 && DidCheckYorimae;
            // Buys non-貸 stocks in 9:06-9:12 when the last buy/sell ratio is at least 50 and
            // isGoodYowaBuy holds.
            if ((dt0906 <= dtNow 
                && dtNow <= dt0912
                && si.yestPrice > 0)
                && (didCheck844) 
                && si.sType != "貸" 
                && s.sbrLast1 >= 50
                && isGoodYowaBuy)
            {
                double price = sasineBuyBasedOnCurrentBuyPricre(si);
                abCommand = si.sCode + "," + si.sName + ",13,CB," + (int)price + "/";
                abMessage = "寄前０(信)買い【⑬S多】(" + (int)price + "円)：9:06-21 (8:44=0, 8:59=" + si.yorimaePrice + "円)：" + kehaiNonBuyReason;
                ret = true;
            }
            // Rules for non-貸 stocks in 9:12-9:27; both of them require an empty
            // kehaiNonBuyReason.
            if (dt0912 <= dtNow && dtNow <= dt0927) //9:12-9:27
            {
                double kehaiPercent = kehaiHistLatestBuyStocksPercent(si.kehaiHist);
                if (si.sType != "貸") //非貸借銘柄
                {
                    if (kehaiNonBuyReason == "")
                    {
                        // The first rule applies from 9:18. It needs a buy count averaging at
                        // least 15 and at least 93 percent of the first snapshot, with the ratio
                        // kept low at its peak, in the last third and on average.
                        if (dt0918 <= dtNow && 
                            (s.stocksAve >= 15)
                            && 93 <= s.stocksAvePercent &&
                            s.sbrHigh <= 60 &&
                            s.sbrAveEnd <= 55 &&
                            s.sbrAve <= 40)
                        {
                            // Uses yesterday's close plus one full price width as the price.
                            double price = (si.yestPrice + Tool.getPriceWidth((int)si.yestPrice)) * 1;
                            abCommand = si.sCode + "," + si.sName + ",13,CB," + (int)price + "/";
                            abMessage = "Ｓ狙い⑬9:18-27(" + (int)price + "円)： 非貸 買気15千(AV)、平均93%以上(SP%)、" +
                                        "売買比率 最高が60%以下(SH%)、後半が55%以下(SE%)、平均が 40%(SA%)以下：" + kehaiNonBuyReason;
                            ret = true;
                        }
                        // The second rule needs both the 8:44 and the later pre-open prices and
                        // runs only before 9:15, so in effect in 9:12-9:14.
                        if (si.yestPrice > 0 && si.yorimaePrice844 > 0 && si.yorimaePrice > 0 && dtNow < dt0915)
                        {
                            double priceDiff = si.yorimaePrice844 - si.yestPrice;
                            double diffPercent = 100 * priceDiff / Tool.getPriceWidth((int)si.yestPrice);
                            priceDiff = si.yorimaePrice - si.yestPrice;
                            double yorimaeDiffPercent = 100 * priceDiff / Tool.getPriceWidth((int)si.yestPrice);

                            // Both pre-open gaps must be at least 99 percent of the price width.
                            // The buy side must be heavy and growing, and the ratio must rise from
                            // 56 or less in the first third to 68 or more in the last.
                            if ((99 <= diffPercent && 99 <= yorimaeDiffPercent)
                                && 50 <= s.stocksAve
                                && 115 <= s.stocksAvePercent
                                && 135 <= kehaiPercent
                                && s.sbrAveFirst <= 56
                                && 68 <= s.sbrAveEnd)
                            {
                                double price = si.kehaiHist[si.kehaiHist.Count - 1].price;
                                double priceWidth = Tool.getPriceWidth((int)si.yestPrice);
                                // Bids half a tenth of the price width below the latest snapshot
                                // price.
                                price -= 0.5 * priceWidth / 10;
                                abCommand = si.sCode + "," + si.sName + ",13,CB," + (int)price + "/";
                                abMessage = "寄前99％Ｓ狙い⑬9:12-9:14(" + (int)price + "円)： 非貸 買気50千(AV)、平均115%(SP%)、最後買い気配数135%以上(KP%)、" +
                                            "売買比率 前半が56%(SF%)以下、後半が68%(SE%)以上：" + kehaiNonBuyReason;
                                ret = true;
                            }
                        }
                    }

                    // Fills in whichever tokens appear in the current message; an empty message is
                    // left as it is.
                    abMessage = abMessage.Replace("AV", s.stocksAve.ToString("0.#"));
                    abMessage = abMessage.Replace("SP", s.stocksAvePercent.ToString("0.#"));
                    abMessage = abMessage.Replace("SH", s.sbrHigh.ToString("0.#"));
                    abMessage = abMessage.Replace("SF", s.sbrAveFirst.ToString("0.#"));
                    abMessage = abMessage.Replace("SE", s.sbrAveEnd.ToString("0.#"));
                    abMessage = abMessage.Replace("SA", s.sbrAve.ToString("0.#"));
                    abMessage = abMessage.Replace("KP", kehaiPercent.ToString("0.#"));
                }
            }
            // Short sell for 貸 or isMatsuiOneday stocks in 9:06-9:21. Without a pre-open price,
            // yesterday's price stands in for it. This makes the pre-open gap exactly 0, which
            // passes the first gap test.
            if ((dt0906 <= dtNow && dtNow <= dt0921) 
                && si.yestPrice > 0 
                && (si.yorimaePrice > 0 || didCheck844)
                && (si.sType == "貸" || si.isMatsuiOneday))
            {
               double yorimaePrice = si.yorimaePrice;
               if (si.yorimaePrice == 0) yorimaePrice = si.yestPrice;
                double priceDiff = yorimaePrice - si.yestPrice;
                double yorimaeDiffPercent = 100 * priceDiff / Tool.getPriceWidth((int)si.yestPrice);
                priceDiff = si.buyPrice - si.yestPrice;
                // Gives how far the current buy price has moved beyond the pre-open gap, in
                // percent of the width. A pre-open gap of 20 and a buy gap of 35 give 15, which
                // meets the threshold of 10.
                double yorimaeDiffYoriPercent = 100 * priceDiff / Tool.getPriceWidth((int)si.yestPrice) - yorimaeDiffPercent;
                // Unlike the buy rules, this one requires a non-empty kehaiNonBuyReason as well as
                // isGoodYowaSell, a buy count averaging at least 7, and high ratios early and
                // last.
                if ((7 <= s.stocksAve
                    && (yorimaeDiffPercent == 0 || 10 <= yorimaeDiffPercent)
                    && (10 <= yorimaeDiffYoriPercent && 45 <= s.sbrAveFirst)
                    && 75 <= s.sbrLast1
                    && isGoodYowaSell)
                    && kehaiNonBuyReason != "")
                {
                    double price = sasineSellBasedOnCurrentBuyPricre(si);
                    abCommand = "";
                    abCommand = si.sCode + "," + si.sName + ",15,DS," + (int)price + "/";
                    abMessage = "寄前比空売り【⑮S少】(" + (int)price + "円)：9:06～21 寄り前NAor10%(YM%)、" +
                        "寄り前差10%(YS%)、買気7千(SA)、気配比前半平均が45%(SF%) 最後が75%以上(SL1%)：" + kehaiNonBuyReason;
                    abMessage = abMessage.Replace("YM", yorimaeDiffPercent.ToString("0.#"));
                    abMessage = abMessage.Replace("YS", yorimaeDiffYoriPercent.ToString("0.#"));
                    abMessage = abMessage.Replace("SA", s.stocksAve.ToString("0.#"));
                    abMessage = abMessage.Replace("SF", s.sbrAveFirst.ToString("0.#"));
                    abMessage = abMessage.Replace("SL1", s.sbrLast1.ToString("0.#"));
                    ret = true;
                }
            }
            // Two tiers of short sell on a high buy/sell ratio with a shrinking buy count; when
            // the stricter second tier matches, it overwrites the first tier's output. The rule
            // number is 14 when the buy price is at least 55 percent of the width above yesterday,
            // and 15 otherwise.
            if (dt0908 <= dtNow && dtNow <= dt0921) //09:08-9:21 高気配比での空売り
            {
                if ((si.sType == "貸" || si.isMatsuiOneday) && kehaiNonBuyReason != "")
                {
                    double kehaiPercent = kehaiHistLatestBuyStocksPercent(si.kehaiHist);
                    if (7 <= s.stocksAve &&
                        50 <= s.sbrAveEnd &&
                        65 <= s.sbrLast2 &&
                        70 <= s.sbrLast1 &&
                        kehaiPercent <= 88)
                    {
                        // Here the gap compares the current buy price with yesterday, not the
                        // pre-open price.
                        double yorimaeDiffPercent = si.buyPrice - si.yestPrice;
                        yorimaeDiffPercent = 100 * yorimaeDiffPercent / Tool.getPriceWidth((int)si.yestPrice);
                        double price = sasineSellBasedOnCurrentBuyPricre(si);
                        abCommand = "";
                        if (isGoodYowaSell)
                        {
                            if (55 <= yorimaeDiffPercent)
                            {
                                abCommand = si.sCode + "," + si.sName + ",14,DS," + (int)price + "/";
                                abMessage = "高気配比の空売り【⑭弱条件でもS少】("  + (int)price + "円)：9:09～21 " + 
                                    "値幅55%以上(CP%)、買気7千(SA)、平均(92)(SP%)、後半平均が50(55)%以上(SE%) 最後2回が65(70)%(SL2%) 70(75)%以上(SL1%)、最後買い気配数12(19)%減以下(KP%)：" + kehaiNonBuyReason;
                            }
                            else
                            {
                                abCommand = si.sCode + "," + si.sName + ",15,DS," + (int)price + "/";
                                abMessage = "高気配比の空売り【⑮弱条件でもS少】(" + (int)price + "円)：9:09～21 " +
                                    "値幅55%未満(CP%)、買気7千(SA)、平均(92)(SP%)、後半平均が50(55)%以上(SE%) 最後2回が65(70)%(SL2%) 70(75)%以上(SL1%)、最後買い気配数12(19)%減以下(KP%)：" + kehaiNonBuyReason;
                            }
                            ret = true;
                        }
                        // Stricter thresholds; stocksAvePercent must also be at most 92.
                        if ((7 <= s.stocksAve 
                            && s.stocksAvePercent <= 92 
                            && 55 <= s.sbrAveEnd 
                            && 70 <= s.sbrLast2 
                            && 75 <= s.sbrLast1 
                            && kehaiPercent <= 81)
                            && isGoodYowaSell)
                        {
                            if (55 <= yorimaeDiffPercent)
                            {
                                abCommand = si.sCode + "," + si.sName + ",14,DS," + (int)price + "/";
                                abMessage = "高気配比の空売り⑭(" + (int)price + "円)：9:12～21 " +
                                    "値幅55%以上(CP%)、買気7千(SA)、平均92%以下(SP%)、後半平均が55%以上(SE%) 最後2回が70%(SL2%) 75%以上(SL1%)、最後買い気配数19%減以下(KP%)：" + kehaiNonBuyReason;
                            }
                            else
                            {
                                abCommand = si.sCode + "," + si.sName + ",15,DS," + (int)price + "/";
                                abMessage = "高気配比の空売り⑮(" + (int)price + "円)：9:12～21 " +
                                    "値幅55%未満(CP%)、買気7千(SA)、平均92%以下(SP%)、後半平均が55%以上(SE%) 最後2回が70%(SL2%) 75%以上(SL1%)、最後買い気配数19%減以下(KP%)：" + kehaiNonBuyReason;
                            }
                            ret = true;
                        }
                        // Token filling runs whenever the ratio conditions matched, whichever tier
                        // set the message.
                        abMessage = abMessage.Replace("CP", yorimaeDiffPercent.ToString("0.#"));
                        abMessage = abMessage.Replace("SA", s.stocksAve.ToString("0.#"));
                        abMessage = abMessage.Replace("SP", s.stocksAvePercent.ToString("0.#"));
                        abMessage = abMessage.Replace("SE", s.sbrAveEnd.ToString("0.#"));
                        abMessage = abMessage.Replace("SL2", s.sbrLast2.ToString("0.#"));
                        abMessage = abMessage.Replace("SL1", s.sbrLast1.ToString("0.#"));
                        abMessage = abMessage.Replace("KP", kehaiPercent.ToString("0.#"));
                    }
                }
            }
            // Buy rules for when the current buy price has fallen back from a strong pre-open gap,
            // with no kehaiNonBuyReason.
            if ((dt0906 <= dtNow && dtNow <= dt0921) 
                && (si.yestPrice > 0 
                && si.yorimaePrice > 0)
                && kehaiNonBuyReason == "")
            {
                double priceDiff = si.yorimaePrice - si.yestPrice;
                double yorimaeDiffPercent = 100 * priceDiff / Tool.getPriceWidth((int)si.yestPrice);
                priceDiff = si.buyPrice - si.yestPrice;
                double yorimaeDiffYoriPercent = 100 * priceDiff / Tool.getPriceWidth((int)si.yestPrice);
                // Gives how far the buy price has fallen below the pre-open price, in percent of
                // the width. A pre-open gap of 90 and a buy gap of 60 give 30.
                double yorimaeDiffDiffPercent = yorimaeDiffPercent - yorimaeDiffYoriPercent;

                if (15 <= s.stocksAve &&
                    35 <= yorimaeDiffPercent &&
                    19 <= yorimaeDiffDiffPercent &&
                    s.sbrAveFirst <= 45 &&
                    70 <= s.sbrLast1 &&
                    90 <= s.stocksAvePercent)
                {
                    double price = sasineBuyBasedOnCurrentBuyPricre(si);
                    abCommand = "";
                    // With isGoodYowaBuy, the looser tier sets ret and a message but leaves
                    // abCommand empty.
                    if (isGoodYowaBuy)
                    {
                        if (85 <= yorimaeDiffPercent)
                        {
                            abCommand = "";
                            abMessage = "寄前比買い【⑬弱条件でもS多 テスト】(" + (int)price + "円)：9:06～21 " +
                                "寄り前85%(YM%)、寄り前差19(23)%(YS%)、買気15(25)千以上(SA)、気配比前半平均が45(40)%以下(SF%) 最後が70(74)%(SL1%)、" +
                                "買い気配平均90(105)%以上(SP%)：" + kehaiNonBuyReason;
                        }
                        else
                        {
                            abCommand = "";
                            abMessage = "寄前比買い【⑮弱条件でもS多 テスト】(" + (int)price + "円)：9:06～21 " +
                                "寄り前35(55)%(YM%)、寄り前差19(23)%(YS%)、買気15(25)千以上(SA)、気配比前半平均が45(40)%以下(SF%) 最後が70(74)%(SL1%)、" +
                                "買い気配平均90(105)%以上(SP%)：" + kehaiNonBuyReason;
                        }
                        ret = true;
                    }
                    // This stricter tier does issue a command: rule 13 CB when the pre-open gap is
                    // at least 85, otherwise rule 15 DB. It overwrites the looser tier's message.
                    if ((25 <= s.stocksAve &&
                        55 <= yorimaeDiffPercent &&
                        23 <= yorimaeDiffDiffPercent &&
                        s.sbrAveFirst <= 40 &&
                        74 <= s.sbrLast1 &&
                        105 <= s.stocksAvePercent))
                    {
                        if (85 <= yorimaeDiffPercent)
                        {
                            abCommand = si.sCode + "," + si.sName + ",13,CB," + (int)price + "/";
                            abMessage = "寄前比買い⑬(" + (int)price + "円)：9:06～21 " +
                                "寄り前85%(YM%)、寄り前差23%(YS%)、買気25千以上(SA)、気配比前半平均が40%以下(SF%) 最後が74%(SL1%)、" +
                                "買い気配平均105%以上(SP%)：" + kehaiNonBuyReason;
                        }
                        else
                        {
                            abCommand = si.sCode + "," + si.sName + ",15,DB," + (int)price + "/";
                            abMessage = "寄前比買い⑮(" + (int)price + "円)：9:06～21 " +
                                "寄り前55%(YM%)、寄り前差23%(YS%)、買気25千以上(SA)、気配比前半平均が40%以下(SF%) 最後が74%(SL1%)、" +
                                "買い気配平均105%以上(SP%)：" + kehaiNonBuyReason;
                        }
                        ret = true;
                    }
                    abMessage = abMessage.Replace("YM", yorimaeDiffPercent.ToString("0.#"));
                    abMessage = abMessage.Replace("YS", yorimaeDiffDiffPercent.ToString("0.#"));
                    abMessage = abMessage.Replace("SA", s.stocksAve.ToString("0.#"));
                    abMessage = abMessage.Replace("SF", s.sbrAveFirst.ToString("0.#"));
                    abMessage = abMessage.Replace("SL1", s.sbrLast1.ToString("0.#"));
                    abMessage = abMessage.Replace("SP", s.stocksAvePercent.ToString("0.#"));
                }
            }
            // Any matching rule sets ret, and nothing resets it, so a later rule that fails leaves
            // it true.
            return ret;
        }
    }
}
