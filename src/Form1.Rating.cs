/*
 * Rates one stock against the screening limits set on the form's numeric controls and builds its
 * summary lines, and also holds three helpers: one parses a price-range search key, one labels a
 * stock's credit type, and one measures the time to a closing date. isGoodStock gives each metric
 * a tier, then writes three plain-text lines marked ★, ☆ or × and three HTML lines that wrap
 * values in Tool's start/end tag pairs. It returns a rating from 0 to 3. The limits are read from
 * the controls on every call, so no call order is needed. The helpers share no state with each
 * other or with isGoodStock.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Security.Principal;

namespace CheckStock
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        // 銘柄情報が条件に合致しているかのチェック
        public int isGoodStock(StockItem sItem, int growth, double oneMonthPcnt, ref string msg1, ref string msgH1, ref string msg2, ref string msgH2, ref string msg3, ref string msgH3)
        {
            // 条件キーの値
            int iPerMax = (int)nudPer.Value;
            // Integer-typed limits are cast with (int), so any fraction held by those controls is
            // dropped before comparison.
            double dPbrMax = (double)nudPbr.Value;
            double dYieldRateMin = (double)nudYieldRate.Value;
            double dTrustRateMax = (double)nudTrustRate.Value;
            double dMarketCapMin = (double)nudMarketCap.Value;
            int iPerformTimesMin = (int)nudPerformTimes.Value;
            int iGrowthRateMin = (int)nudGrowthRate.Value;
            double dBudgetMax = (double)nudBudget.Value;
            // 値動き幅
            int iOneMonthPcntMin = (int)nudOneMonthPcnt.Value;
            // 乖離率
            int iMinKairi75 = (int)nudMinKairi75.Value;
            int iMaxKairi75 = (int)nudMaxKairi75.Value;
            int iMinKairi200 = (int)nudMinKairi200.Value;
            int iMaxKairi200 = (int)nudMaxKairi200.Value;
            // 警報スタイルの倍率
            int iKeyYellowTimes = 3;
            // The two multipliers widen each limit into bands: for an upper limit they multiply
            // it, and for a lower limit they divide it. A value within 3 times the limit is the
            // yellow (☆) band, and a value beyond 6 times is the red (×) band.
            int iKeyRedTimes = 6;

            // 銘柄情報
            // PER
            string myper0 = sItem.per.ToString("0.#");
            string myper = myper0;
            // Example with PER limit 15: a PER above 0 and up to 15 gets ★, up to 45 gets ☆, and
            // above 90 gets ×. A PER from 45 to 90, or at or below 0, falls through to the
            // untagged middle band.
            if (0 < sItem.per && sItem.per <= iPerMax)
            {
                myper = "PER=" + Tool.GoodStartTag + myper + Tool.GoodEndTag + "倍(≦" + iPerMax.ToString("0.#") + ")";
                myper0 = "★" + "PER=" + myper0 + "倍(≦" + iPerMax.ToString("0.#") + ")";
            }
            else
            {
                if (0 < sItem.per && sItem.per <= iPerMax * iKeyYellowTimes)
                {
                    myper = "PER=" + Tool.NoticeStartTag + myper + Tool.NoticeEndTag + "倍(≦" + iPerMax.ToString("0.#") + ")";
                    myper0 = "☆" + "PER=" + myper0 + "倍(≦" + iPerMax.ToString("0.#") + ")";
                }
                else
                {
                    if (iPerMax * iKeyRedTimes < sItem.per)
                    {
                        myper = "PER=" + Tool.AlertStartTag + myper + Tool.AlertEndTag + "倍(≦" + iPerMax.ToString("0.#") + ")";
                        myper0 = "×" + "PER=" + myper0 + "倍(≦" + iPerMax.ToString("0.#") + ")";
                    }
                    else
                    {
                        myper = "PER=" + myper + "倍(≦" + iPerMax.ToString("0.#") + ")";
                        // In the untagged band the HTML string has no tags, so the plain-text
                        // string can simply reuse it. It already carries the "PER=" label.
                        myper0 = myper;
                    }
                }
            }
            // PBR
            string mypbr0 = sItem.pbr.ToString("0.#");
            string mypbr = mypbr0;
            // Unlike PER, there is no positive-value test here, so a PBR of zero or below lands in
            // the ★ band.
            if (sItem.pbr <= dPbrMax)
            {
                mypbr = "PBR=" + Tool.GoodStartTag + mypbr + Tool.GoodEndTag + "倍(≦" + dPbrMax.ToString("0.#") + ")";
                mypbr0 = "★" + "PBR=" + mypbr0 + "倍(≦" + dPbrMax.ToString("0.#") + ")";
            }
            else
            {
                if (sItem.pbr <= dPbrMax * iKeyYellowTimes)
                {
                    mypbr = "PBR=" + Tool.NoticeStartTag + mypbr + Tool.NoticeEndTag + "倍(≦" + dPbrMax.ToString("0.#") + ")";
                    mypbr0 = "☆" + "PBR=" + mypbr0 + "倍(≦" + dPbrMax.ToString("0.#") + ")";
                }
                else
                {
                    if (dPbrMax * iKeyRedTimes <= sItem.pbr)
                    {
                        // For PBR, yield, credit ratio, market cap and trade count, the red HTML
                        // style is written inline as a pink-background bold span rather than
                        // through Tool.AlertStartTag/AlertEndTag.
                        mypbr = "PBR=<span style=\"background-color: #FFA0A0\"><b>" + mypbr + "</b></span>倍(≦" + dPbrMax.ToString("0.#") + ")";
                        mypbr0 = "×" + "PBR=" + mypbr0 + "倍(≦" + dPbrMax.ToString("0.#") + ")";
                    }
                    else
                    {
                        mypbr = "PBR=" + mypbr + "倍(≦" + dPbrMax.ToString("0.#") + ")";
                        mypbr0 = mypbr;
                    }
                }
            }
            // 利回
            string myyieldRate0 = sItem.yieldRate.ToString("0.#");
            string myyieldRate = myyieldRate0;
            if (dYieldRateMin <= sItem.yieldRate)
            {
                myyieldRate = "利回=" + Tool.GoodStartTag + myyieldRate + Tool.GoodEndTag + "％(≧" + dYieldRateMin.ToString("0.#") + ")";
                myyieldRate0 = "★" + "利回=" + myyieldRate0 + "％(≧" + dYieldRateMin.ToString("0.#") + ")";
            }
            else
            {
                // This is a lower limit, so the bands divide it. With a minimum of 3, a yield of 1
                // or more gets ☆ and a yield of 0.5 or less gets ×.
                if (dYieldRateMin / iKeyYellowTimes <= sItem.yieldRate)
                {
                    myyieldRate = "利回=" + Tool.NoticeStartTag + myyieldRate + Tool.NoticeEndTag + "％(≧" + dYieldRateMin.ToString("0.#") + ")";
                    myyieldRate0 = "☆" + "利回=" + myyieldRate0 + "％(≧" + dYieldRateMin.ToString("0.#") + ")";
                }
                else
                {
                    if (sItem.yieldRate <= dYieldRateMin / iKeyRedTimes)
                    {
                        myyieldRate = "利回=<span style=\"background-color: #FFA0A0\"><b>" + myyieldRate + "</b></span>％(≧" + dYieldRateMin.ToString("0.#") + ")";
                        myyieldRate0 = "×" + "利回=" + myyieldRate0 + "％(≧" + dYieldRateMin.ToString("0.#") + ")";
                    }
                    else
                    {
                        myyieldRate = "利回=" + myyieldRate + "％(≧" + dYieldRateMin.ToString("0.#") + ")";
                        myyieldRate0 = myyieldRate;
                    }
                }
            }
            // 信倍
            string mytrustRate0 = sItem.trustRate.ToString("0.#");
            string mytrustRate = mytrustRate0;
            if (sItem.trustRate <= dTrustRateMax)
            {
                mytrustRate = "信倍=" + Tool.GoodStartTag + mytrustRate + Tool.GoodEndTag + "倍(≦" + dTrustRateMax.ToString("0.#") + ")";
                mytrustRate0 = "★" + "信倍=" + mytrustRate0 + "倍(≦" + dTrustRateMax.ToString("0.#") + ")";
            }
            else
            {
                if (sItem.trustRate <= dTrustRateMax * iKeyYellowTimes)
                {
                    mytrustRate = "信倍=" + Tool.NoticeStartTag + mytrustRate + Tool.NoticeEndTag + "倍(≦" + dTrustRateMax.ToString("0.#") + ")";
                    mytrustRate0 = "☆" + "信倍=" + mytrustRate0 + "倍(≦" + dTrustRateMax.ToString("0.#") + ")";
                }
                else
                {
                    if (dTrustRateMax * iKeyRedTimes <= sItem.trustRate)
                    {
                        mytrustRate = "信倍=<span style=\"background-color: #FFA0A0\"><b>" + mytrustRate + "</b></span>倍(≦" + dTrustRateMax.ToString("0.#") + ")";
                        mytrustRate0 = "×" + "信倍=" + mytrustRate0 + "倍(≦" + dTrustRateMax.ToString("0.#") + ")";
                    }
                    else
                    {
                        mytrustRate = "信倍=" + mytrustRate + "倍(≦" + dTrustRateMax.ToString("0.#") + ")";
                        mytrustRate0 = mytrustRate;
                    }
                }
            }
            // 貸融
            string mydebtCredit = " 売買残=" + sItem.creditSell / 1000 + "/" + sItem.creditBuy / 1000 + "千";
            // 時価総額
            string mymarketCap0 = sItem.marketCap.ToString("0.#");
            string mymarketCap = mymarketCap0;
            if (dMarketCapMin <= sItem.marketCap)
            {
                mymarketCap = "時価総額=" + Tool.GoodStartTag + mymarketCap + Tool.GoodEndTag + "億(≧" + dMarketCapMin.ToString("0.#") + ")";
                mymarketCap0 = "★" + "時価総額=" + mymarketCap0 + "億(≧" + dMarketCapMin.ToString("0.#") + ")";
            }
            else
            {
                // The test multiplies the item's value instead of dividing the limit. With a
                // minimum of 300, a cap from 100 up to 300 gets ☆ and a cap of 50 or less gets ×.
                if (dMarketCapMin <= sItem.marketCap * iKeyYellowTimes)
                {
                    mymarketCap = "時価総額=" + Tool.NoticeStartTag + mymarketCap + Tool.NoticeEndTag + "億(≧" + dMarketCapMin.ToString("0.#") + ")";
                    mymarketCap0 = "☆" + "時価総額=" + mymarketCap0 + "億(≧" + dMarketCapMin.ToString("0.#") + ")";
                }
                else
                {
                    if (sItem.marketCap * iKeyRedTimes <= dMarketCapMin)
                    {
                        mymarketCap = "時価総額=<span style=\"background-color: #FFA0A0\"><b>" + mymarketCap + "</b></span>億(≧" + dMarketCapMin.ToString("0.#") + ")";
                        mymarketCap0 = "×" + "時価総額=" + mymarketCap0 + "億(≧" + dMarketCapMin.ToString("0.#") + ")";
                    }
                    else
                    {
                        mymarketCap = "時価総額=" + mymarketCap + "億(≧" + dMarketCapMin.ToString("0.#") + ")";
                        mymarketCap0 = mymarketCap;
                    }
                }
            }
            // 約定回数
            string myperformTimes0 = sItem.performTimes.ToString();
            string myperformTimes = myperformTimes0;
            if (iPerformTimesMin <= sItem.performTimes)
            {
                myperformTimes = "約定回数=" + Tool.GoodStartTag + myperformTimes + Tool.GoodEndTag + "回(≧" + iPerformTimesMin.ToString() + ")";
                myperformTimes0 = "★" + "約定回数=" + myperformTimes0 + "回(≧" + iPerformTimesMin.ToString() + ")";
            }
            else
            {
                // Both sides here are int, so the bands come from integer division. A minimum of
                // 100 gives ☆ from 33 and × at 16 or below.
                if (iPerformTimesMin / iKeyYellowTimes <= sItem.performTimes)
                {
                    myperformTimes = "約定回数=" + Tool.NoticeStartTag + myperformTimes + Tool.NoticeEndTag + "回(≧" + iPerformTimesMin.ToString() + ")";
                    myperformTimes0 = "☆" + "約定回数=" + myperformTimes0 + "回(≧" + iPerformTimesMin.ToString() + ")";
                }
                else
                {
                    if (sItem.performTimes <= iPerformTimesMin / iKeyRedTimes)
                    {
                        myperformTimes = "約定回数=<span style=\"background-color: #FFA0A0\"><b>" + myperformTimes + "</b></span>回(≧" + iPerformTimesMin.ToString() + ")";
                        myperformTimes0 = "×" + "約定回数=" + myperformTimes0 + "回(≧" + iPerformTimesMin.ToString() + ")";
                    }
                    else
                    {
                        myperformTimes = "約定回数=" + myperformTimes + "回(≧" + iPerformTimesMin.ToString() + ")";
                        myperformTimes0 = myperformTimes;
                    }
                }
            }
            // 値動き幅
            string myoneMonthPcnt0 = oneMonthPcnt.ToString("0.#");
            string myoneMonthPcnt = myoneMonthPcnt0;
            // double.MinValue is the marker for a missing value and produces a "---" entry with no
            // mark. Otherwise a movement at or below the minimum is marked ×, and anything above
            // it is marked ★.
            if (double.MinValue < oneMonthPcnt)
            {
                if (oneMonthPcnt <= iOneMonthPcntMin)
                {
                    myoneMonthPcnt = "25日値動き幅=" + Tool.AlertStartTag + myoneMonthPcnt + Tool.AlertEndTag + "％(＞" + iOneMonthPcntMin + "％)";
                    myoneMonthPcnt0 = "×" + "25日値動き幅=" + myoneMonthPcnt0 + "％(≦" + iOneMonthPcntMin + "％)";
                }
                else
                {
                    myoneMonthPcnt = "25日値動き幅=" + Tool.GoodStartTag + myoneMonthPcnt + Tool.GoodEndTag + "％(＞" + iOneMonthPcntMin + "％)";
                    myoneMonthPcnt0 = "★" + "25日値動き幅=" + myoneMonthPcnt0 + "％(＞" + iOneMonthPcntMin + "％)";
                }
            }
            else
            {
                myoneMonthPcnt = "25日値動き幅=---％(＞" + iOneMonthPcntMin + "％)";
                myoneMonthPcnt0 = "25日値動き幅=---％(＞" + iOneMonthPcntMin + "％)";
            }
            // 75日乖離率
            double kairi75 = sItem.kairi75;
            string mykairi75a = kairi75.ToString();
            string mykairi75 = mykairi75a;
            string myMinkairi75 = "";
            // -9999 in the lower-bound control only removes the lower bound from the label text.
            // The range check below still compares against -9999.
            if (iMinKairi75 != -9999)
                myMinkairi75 = "≦" + iMinKairi75.ToString() + "％or";
            else
                myMinkairi75 = "";
            if (double.MinValue < kairi75)
            {
                // A deviation inside the closed range from min to max is the bad case. With min
                // -10 and max 10, a value of 5 gets × and a value of 15 gets ★.
                if (iMinKairi75 <= kairi75 && kairi75 <= iMaxKairi75)
                {
                    mykairi75 = "75日乖離率=" + Tool.AlertStartTag + mykairi75 + Tool.AlertEndTag + "％(" + myMinkairi75 + "≧" + iMaxKairi75.ToString() + "％)";
                    mykairi75a = "×" + "75日乖離率=" + mykairi75a + "％(" + myMinkairi75 + "≧" + iMaxKairi75.ToString() + "％)";
                }
                else
                {
                    mykairi75 = "75日乖離率=" + Tool.GoodStartTag + mykairi75 + Tool.GoodEndTag + "％(" + myMinkairi75 + "≧" + iMaxKairi75.ToString() + "％)";
                    mykairi75a = "★" + "75日乖離率=" + mykairi75a + "％(" + myMinkairi75 + "≧" + iMaxKairi75.ToString() + "％)";
                }
            }
            else
            {
                mykairi75 = "75日乖離率=---％(" + myMinkairi75 + "≧" + iMaxKairi75.ToString() + "％)";
                mykairi75a = "75日乖離率=---％(" + myMinkairi75 + "≧" + iMaxKairi75.ToString() + "％)";
            }
            // 200日乖離率
            double kairi200 = sItem.kairi200;
            string mykairi200a = kairi200.ToString();
            string mykairi200 = mykairi200a;
            string myMinkairi200 = "";
            if (iMinKairi200 != -9999)
                myMinkairi200 = "≦" + iMinKairi200.ToString() + "％or";
            else
                myMinkairi200 = "";
            if (double.MinValue < kairi200)
            {
                if (iMinKairi200 <= kairi200 && kairi200 <= iMaxKairi200)
                {
                    mykairi200 = "200日乖離率=" + Tool.AlertStartTag + mykairi200 + Tool.AlertEndTag + "％(" + myMinkairi200 + "≧" + iMaxKairi200.ToString() + "％)";
                    mykairi200a = "×" + "200日乖離率=" + mykairi200a + "％(" + myMinkairi200 + "≧" + iMaxKairi200.ToString() + "％)";
                }
                else
                {
                    mykairi200 = "200日乖離率=" + Tool.GoodStartTag + mykairi200 + Tool.GoodEndTag + "％(" + myMinkairi200 + "≧" + iMaxKairi200.ToString() + "％)";
                    mykairi200a = "★" + "200日乖離率=" + mykairi200a + "％(" + myMinkairi200 + "≧" + iMaxKairi200.ToString() + "％)";
                }
            }
            else
            {
                mykairi200 = "200日乖離率=---％(" + myMinkairi200 + "≧" + iMaxKairi200.ToString() + "％)";
                mykairi200a = "200日乖離率=---％(" + myMinkairi200 + "≧" + iMaxKairi200.ToString() + "％)";
            }
            // 予算額
            double dBudgetCheck = ((double)sItem.curPrice * (double)sItem.sUnit) / 10000;
            string mybudget = dBudgetCheck.ToString();
            string mybudget0 = mybudget;
            if (dBudgetCheck <= dBudgetMax)
            {
                mybudget = "予算額=" + Tool.GoodStartTag + mybudget + Tool.GoodEndTag + "万(≦" + dBudgetMax.ToString() + ")";
                mybudget0 = "★" + "予算額=" + mybudget0 + "万(≦" + dBudgetMax.ToString() + ")";
            }
            else
            {
                mybudget = "予算額=" + Tool.AlertStartTag + mybudget + Tool.AlertEndTag + "万(≦" + dBudgetMax.ToString() + ")";
                mybudget0 = "×" + "予算額=" + mybudget0 + "万(≦" + dBudgetMax.ToString() + ")";
            }
            // 前回決算
            string myprFst = "";
            string myprFst0 = "";
            // int.MinValue marks an unknown growth figure. The bare number in myprFst goes into
            // msg1, while the labelled and tagged myprFst0 goes into msgH2.
            if (int.MinValue < growth)
            {
                myprFst = growth.ToString();
                myprFst0 = myprFst;
                if (iGrowthRateMin <= growth)
                {
                    myprFst0 = "前回決算=" + Tool.GoodStartTag + myprFst0 + Tool.GoodEndTag + "％(≧" + iGrowthRateMin.ToString("0.#") + ")";
                }
                else
                {
                    myprFst0 = "前回決算=" + Tool.AlertStartTag + myprFst0 + Tool.AlertEndTag + "％(≧" + iGrowthRateMin.ToString("0.#") + ")";
                }
            }
            else
            {
                myprFst0 = "前回決算=---％(≧" + iGrowthRateMin.ToString("0.#") + ")";
            }

            // The plain-text lines hold the marked strings and the HTML lines hold the tagged
            // strings. Metrics in the untagged band appear in the same form in both.
            msg1 = myper0 + " " + mypbr0 + " " + myyieldRate0  + " " + mytrustRate0 + " " + mydebtCredit + " " + myprFst;
            msg2 = mymarketCap0 + " " + myperformTimes0 + " " + mybudget0;
            msg3 = myoneMonthPcnt0 + " " + mykairi75a + " " + mykairi200a;
            // The HTML lines use &nbsp; as a separator so the items keep their spacing when
            // rendered.
            msgH1 = myper + "&nbsp;" + mypbr  + "&nbsp;" + myyieldRate  + "&nbsp;" + mytrustRate + mydebtCredit;
            msgH2 = mymarketCap + "&nbsp;" + myperformTimes + "&nbsp;" + myprFst0 + "&nbsp;" + mybudget;
            msgH3 = myoneMonthPcnt + "&nbsp;" + mykairi75 + "&nbsp;" + mykairi200;

            // Rating 3 needs every strict limit met, both deviations known and outside their
            // ranges, and the budget met. This PER test requires a positive PER, as the display
            // above does.
            if (0 < sItem.per && sItem.per <= iPerMax)
            {
                if (sItem.pbr <= dPbrMax)
                {
                    if (dYieldRateMin <= sItem.yieldRate)
                    {
                        if (sItem.trustRate <= dTrustRateMax)
                        {
                            if (dMarketCapMin <= sItem.marketCap)
                            {
                                if (iPerformTimesMin <= sItem.performTimes)
                                {
                                        // A missing 75-day or 200-day deviation stops rating 3,
                                        // even when every other limit is met.
                                        if (kairi75 != double.MinValue)
                                {
                                    if (!(iMinKairi75 <= kairi75 && kairi75 <= iMaxKairi75))
                                    {
                                        if (kairi200 != double.MinValue)
                                        {
                                            if (!(iMinKairi200 <= kairi200 && kairi200 <= iMaxKairi200))
                                            {
                                                if (dBudgetCheck <= dBudgetMax)
                                                    return 3;
                                            }
                                        }
                                    }
                                }
                                }
                            }
                        }
                    }
                }
            }

            // Rating 2 repeats the same chain with the yellow bands in place of the strict limits.
            // The deviation-range and budget conditions stay unchanged, so a missing deviation or
            // an over-budget lot also blocks rating 2.
            if (0 < sItem.per && sItem.per <= iPerMax * iKeyYellowTimes)
            {
                if (sItem.pbr <= dPbrMax * iKeyYellowTimes)
                {
                    if (dYieldRateMin / iKeyYellowTimes <= sItem.yieldRate)
                    {
                        if (sItem.trustRate <= dTrustRateMax * iKeyYellowTimes)
                        {
                            if (dMarketCapMin / iKeyYellowTimes <= sItem.marketCap)
                            {
                                if (iPerformTimesMin / iKeyYellowTimes <= sItem.performTimes)
                                {
                                    if (kairi75 != double.MinValue)
                                {
                                    if (!(iMinKairi75 <= kairi75 && kairi75 <= iMaxKairi75))
                                    {
                                        if (kairi200 != double.MinValue)
                                        {
                                            if (!(iMinKairi200 <= kairi200 && kairi200 <= iMaxKairi200))
                                            {
                                                if (dBudgetCheck <= dBudgetMax)
                                                    return 2;
                                            }
                                        }
                                    }
                                }
                                }
                            }
                        }
                    }
                }
            }

            // Rating 1 needs only one of these six metrics to be beyond its red band. Deviation,
            // price movement, budget and growth play no part here. These comparisons are strict
            // and have no positive-PER test, so a PER of 0 or below never triggers rating 1.
            if (iPerMax * iKeyRedTimes < sItem.per || dPbrMax * iKeyRedTimes < sItem.pbr || sItem.yieldRate < dYieldRateMin / iKeyRedTimes || dTrustRateMax * iKeyRedTimes < sItem.trustRate || sItem.marketCap < dMarketCapMin / iKeyRedTimes || sItem.performTimes < iPerformTimesMin / iKeyRedTimes)
                return 1;

            // Rating 0 covers every stock that reaches neither rating 3 nor rating 2 and has no
            // metric in the red band.
            return 0;
        }

        /// <summary>
        /// Returns true only when the key is a range split by "～" with both bounds non-negative,
        /// low no greater than high, and a 万 or 億 unit present. For example, "100～200万" gives low
        /// 100 and high 200. low and high are written even when false is returned.
        /// </summary>
        private bool isPriceSearch(string searchkey, ref double low, ref double high)
        {
            bool bPriceSearch = false;
            bool bHasUnit = false;
            low = -1;
            high = -1;

            // 単位指定が存在するか
            if (0 < searchkey.IndexOf("万") || 0 < searchkey.IndexOf("億") || 0 < searchkey.IndexOf("億浮動"))
            {
                bHasUnit = true;
            }
            // 単位と浮動を削除して、値で判定する
            searchkey = searchkey.Replace("万", "");
            searchkey = searchkey.Replace("億", "");
            searchkey = searchkey.Replace("浮動", "");
            string[] sa = searchkey.Split('～');
            // Exactly one "～" is required. A key with no separator, or with two, leaves low and
            // high at -1 and returns false.
            if (sa.Length == 2)
            {
                // An empty left side means no lower bound, so "～50万" gives low 0.
                if (sa[0] == "")
                {
                    low = 0;
                }
                else
                {
                    // A parse failure is swallowed and leaves the bound at -1, which then fails
                    // the non-negative check below.
                    try
                    {
                        low = double.Parse(sa[0]);
                    }
                    catch { }
                }
                // An empty right side means no upper bound, so "100～" gives high =
                // double.MaxValue.
                if (sa[1] == "")
                {
                    high = double.MaxValue;
                }
                else
                {
                    try
                    {
                        high = double.Parse(sa[1]);
                    }
                    catch { }
                }
                if (0 <= low && 0 <= high && low <= high)
                {
                    if (bHasUnit)
                    {
                        bPriceSearch = true;
                    }
                }
            }
            return bPriceSearch;
        }

        /// <summary>
        /// Builds a short suffix of " 貸", " 1日", " 貸･1日" or an empty string. 貸 comes from sType, or
        /// from the looked-up holder's type when sType is empty. 1日 comes from the holder's
        /// isOneDaySell flag.
        /// </summary>
        private string debtCreditStr(string sCode, string sType)
        {
            string ret = "";
            // 貸借銘柄の場合
            if (0 <= sType.IndexOf("貸"))
            {
                ret = "貸";
            }
            // The lookup runs on every call, because the 1日 check needs it even when sType already
            // decided 貸. A null result just skips both holder-based checks.
            StockHolder sInfo = Tool.getStockHolderNew(sCode);
            if (sType == "" && sInfo != null)
            {
                if (0 <= sInfo.sType.IndexOf("貸"))
                {
                    ret = "貸";
                }
            }
            // 1日信用銘柄の場合
            if (sInfo != null && sInfo.isOneDaySell)
            {
                if (ret == "貸")
                {
                    ret += "･";
                }
                ret += "1日";
            }
            // The leading space lets callers append the result directly after other text, and an
            // empty result adds nothing.
            if (ret != "")
            {
                ret = " " + ret;
            }
            return ret;
        }
        /// <summary>
        /// Returns the span from today's midnight to the closing date, taken as the current year's
        /// month/day. A date earlier in the year gives a negative span. TimeSpan.MinValue means a
        /// "決算New!" entry or a failed parse. closingDate is set only when a month/day pair is
        /// found.
        /// </summary>
        public TimeSpan tsClosingDate(string closingDateHtml, ref string closingDate)
        {
            if (0 <= closingDateHtml.IndexOf("決算New!"))// "決算New!"の場合
            {
                return TimeSpan.MinValue;
            }
            TimeSpan td = TimeSpan.MinValue;
            try
            {
                string wk1 = closingDateHtml;
                string wk2 = "";
                // The HTML is passed to Tool.parseText with ">" and "<" as delimiters. The
                // resulting text has "発表" removed and is then split on "/" into month and day.
                Tool.parseText(ref wk1, ">", "<", ref wk2);
                wk2 = wk2.Replace("発表", "");
                string[] wk3 = wk2.Split('/');
                // If the text does not split into exactly two parts, closeDate stays
                // DateTime.MaxValue. The result is then a very large positive span rather than
                // MinValue.
                DateTime closeDate = DateTime.MaxValue;
                if (wk3.Length == 2)
                {
                    // int.Parse or the DateTime constructor throws on non-numeric or out-of-range
                    // parts. The empty catch then returns td still set to MinValue.
                    closeDate = new DateTime(DateTime.Now.Year, int.Parse(wk3[0]), int.Parse(wk3[1]));
                    closingDate = "【" + wk3[0] + "/" + wk3[1] + "】";
                }
                // DateTime.Parse("0:00") yields today's date at midnight, so the span counts from
                // the start of today.
                td = closeDate - DateTime.Parse("0:00");
            }
            catch { }
            return td;
        }
    }
}
