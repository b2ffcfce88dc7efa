/*
 * Filters, rates, sorts and lays out the stock link rows in the list panel, and draws the guide
 * lines on the history chart. locateStocks walks one table of StockItem values keyed by code. It
 * drops items that fail the search key or the filter mode, and reuses or creates a StockItemUc per
 * code in the companion table. It then computes a sort rate from the order combo box, sorts by
 * that rate in descending order, writes the result to report/CurList.csv and places up to
 * MaxLocateStocks rows in pnlSlink. setDataToGraph and autoLocateStocks choose the table pair from
 * lbData, with index 1 for ItemHt/ItemUcHt and index 2 for ItemHtExtracted/ItemUcHtExtracted;
 * setDataToGraph first writes UI edits back to the items and disposes the links of the other
 * table. linkMouseEnter highlights the hovered row and refreshes the charts, and drawXLines paints
 * percentage grid lines, a target line and a mouse cross-hair whose price it stores in MousePrice.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace CheckStock
{
	public partial class Form1 : Form
	{
        /// <summary>
        /// ht maps code to StockItem and htUc maps code to StockItemUc. When doAddToPanel is false,
        /// each kept row is still refreshed, rated, positioned and written to the CSV, but the
        /// panel, LocateArray and the count label are left untouched.
        /// </summary>
        private void locateStocks(Hashtable ht, Hashtable htUc, bool doAddToPanel, int filterMode, string searchKey)
        {
            // Each kept item gets one StockCompare2 here; its rate field is the only sort key.
            List<StockCompare2> aList = new List<StockCompare2>();
            // The selection names in tbStockSelection, in order. Membership in this array decides
            // the selection button colour, and the position in it ranks items for order index 24.
            string[] sSels = UcStockLink.stockSelections(tbStockSelection.Text);

            foreach (StockItem si in ht.Values)
            {
                // The direction text lets a search key of 買 or 売 match buy or sell items like any
                // other field.
                string buySellText = "買";
                if (si.isSell)
                {
                    buySellText = "売";
                }

                double minPrice = -1;
                double maxPrice = -1;
                // When the key is a numeric range, the item is kept only if the chosen value lies
                // within minPrice..maxPrice. The value is the float-adjusted market cap, the
                // market cap or the position cost, depending on the key's suffix.
                if (isPriceSearch(searchKey, ref minPrice, ref maxPrice))
                {
                    // This test runs before the plain 億 test because any key containing 億浮動 also
                    // contains 億.
                    if (searchKey.IndexOf("億浮動") > 0)
                    {
                        double floatCap = si.marketCap;
                        StockHolder sh = Tool.getStockHolderNew(si.sCode);
                        if (sh != null)
                        {
                            // floatRatio is treated as a percentage, so marketCap 500 with
                            // floatRatio 40 gives 200. Without holder data the full market cap is
                            // compared.
                            floatCap = si.marketCap * sh.floatRatio / 100;
                        }
                        if (floatCap < minPrice) { continue; }
                        if (maxPrice < floatCap) { continue; }
                    }
                    else if (searchKey.IndexOf("億") > 0)
                    {
                        if (si.marketCap < minPrice) { continue; }
                        if (maxPrice < si.marketCap) { continue; }
                    }
                    else
                    {
                        // Price times trading unit over 10000, e.g. lastPrice 1500 and sUnit 100
                        // give 15.
                        double curYen = (double)si.lastPrice * si.sUnit / 10000;
                        if (curYen < minPrice) { continue; }
                        if (maxPrice < curYen) { continue; }
                    }
                }
                else if (searchKey.Length != 0 && !searchKey.StartsWith("pl"))
                {
                    // The nested ifs act as an AND of misses. The item is skipped only when the
                    // key appears in none of the code, name, market, description, selection, memo
                    // or direction text. Keys starting with pl skip this text match entirely.
                    if (si.sCode.IndexOf(searchKey) < 0)
                    if (si.sName.IndexOf(searchKey) < 0)
                    if (si.market.IndexOf(searchKey) < 0)
                    if (si.desc.IndexOf(searchKey) < 0)
                    if (si.selection.IndexOf(searchKey) < 0)
                    if (si.myMemo.IndexOf(searchKey) < 0)
                    if (buySellText.IndexOf(searchKey) < 0)
                    {
                        continue;
                    }
                    // Whenever the key occurs in the direction text, the item must also have a
                    // non-zero target price. A search for 買 therefore lists only buy items that
                    // carry a target.
                    if (searchKey.Length != 0 && buySellText.IndexOf(searchKey) >= 0)
                    {
                        if (si.targetPrice != 0)
                        {
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                // Row controls are looked up by code so their state survives repeated calls. A new
                // control enters htUc only after the filters below are passed.
                StockItemUc uc;
                if (htUc[si.sCode] == null)
                {
                    uc = new StockItemUc();
                }
                else
                {
                    uc = (StockItemUc)htUc[si.sCode];
                }

                if (uc.sLink == null)
                {
                    uc.sLink = new UcStockLink();
                }

                // Gives the link a reference back to this form.
                uc.sLink.frm1 = this;

                // The flag is raised only while item values are pushed into the link controls, and
                // it is cleared again once the target price has been set.
                DoIgnoreSaveUiItemToSItem = true;
                // The yellow name background marks signaled items, and the yellow filter reads it
                // back below.
                if (si._signaled)
                {
                    uc.sLink.llName.BackColor = Color.Yellow;
                }
                else
                {
                    uc.sLink.llName.BackColor = SystemColors.Control;
                }

                // The button shows the selection with its colour marks removed, while
                // selectionText keeps the raw text for the colour keyword tests.
                uc.sLink.btnSelection.Text = UcStockLink.removeColor(si.selection);
                uc.sLink.selectionText = si.selection;
                bool isSelected = false;
                // isSelected becomes true when the item's selection equals any non-empty entry of
                // sSels.
                foreach (string sSel in sSels)
                {
                    if (sSel != "")
                    {
                        if (sSel == uc.sLink.selectionText)
                        {
                            isSelected = true;
                        }
                    }

                }

                // The first keyword found in the raw selection picks the button colour, in the
                // order (削除), 青, 赤, 黄. A keyword only applies when the selection is listed in
                // sSels; otherwise the default control colour is used.
                if (uc.sLink.selectionText == "")
                {
                    uc.sLink.btnSelection.BackColor = SystemColors.Control;
                }
                else if (uc.sLink.selectionText.IndexOf("(削除)") >= 0 & isSelected)
                {
                    uc.sLink.btnSelection.BackColor = Color.DarkGray;
                }
                else if (uc.sLink.selectionText.IndexOf("青") >= 0 & isSelected)
                {
                    uc.sLink.btnSelection.BackColor = Color.SkyBlue;
                }
                else if (uc.sLink.selectionText.IndexOf("赤") >= 0 & isSelected)
                {
                    uc.sLink.btnSelection.BackColor = Color.Pink;
                }
                else if (uc.sLink.selectionText.IndexOf("黄") >= 0 & isSelected)
                {
                    uc.sLink.btnSelection.BackColor = Color.Yellow;
                }
                else
                {
                    uc.sLink.btnSelection.BackColor = SystemColors.Control;
                }
                uc.sLink.cbCheck1.Checked = si.check1;
                uc.sLink.tbMemo.Text = si.myMemo;

                if (si.isSell)
                {
                    uc.sLink.btnDirect.Text = "売";
                    uc.sLink.btnDirect.BackColor = Color.Pink;
                }
                else
                {
                    uc.sLink.btnDirect.Text = "買";
                    uc.sLink.btnDirect.BackColor = SystemColors.Control;
                }

                // A negative target price is shown as 0, the same as no target.
                if (si.targetPrice > 0)
                {
                    uc.sLink.setTargetPrice(si.targetPrice);
                }
                else
                {
                    uc.sLink.setTargetPrice(0);
                }

                DoIgnoreSaveUiItemToSItem = false;

                // The nested ifs act as an AND. withMemberOnly turns false only for an unchecked
                // item that has no target price and an empty selection button.
                bool withMemberOnly = true;
                if (!si.check1)
                if (si.targetPrice == 0)
                if (uc.sLink.btnSelection.Text == "")
                {
                    withMemberOnly = false;
                }

                // This is the same test as withMemberOnly, except that a yellow (signaled) name
                // also keeps the item in.
                bool withYellowOnly = true;
                if (!si.check1)
                if (si.targetPrice == 0)
                if (uc.sLink.llName.BackColor != Color.Yellow)
                if (uc.sLink.btnSelection.Text == "")
                {
                    withYellowOnly = false;
                }
                // rateV is the high-low spread from Tool.getMaxAndMin over uc.sHist, as a
                // percentage of curPrice; max 1100, min 1000 and curPrice 1000 give 10. It stays
                // at double.MinValue when getMaxAndMin returns false.
                int max = int.MinValue;
                int min = int.MaxValue;
                double rateV = double.MinValue;
                if (Tool.getMaxAndMin(uc.sHist, 0, 25, ref max, ref min))
                {
                    rateV = 100.0*(max - min)/si.curPrice;
                }
                bool withGoodOnly = true;
                string xxx = "";
                // The four ref outputs all share xxx and are discarded; only the score is used.
                // Score 3 gives aqua, 2 yellow, 1 pink and anything else the default colour.
                // withGoodOnly stays true only for 3 or 2.
                int good = isGoodStock(si, int.MinValue, rateV, ref xxx, ref xxx, ref xxx, ref xxx);
                if (good == 3)
                {
                    uc.sLink.cbCheck1.BackColor = Color.Aqua;
                }
                else if (good == 2)
                {
                    uc.sLink.cbCheck1.BackColor = Color.Yellow;
                }
                else if (good == 1)
                {
                    uc.sLink.cbCheck1.BackColor = Color.Pink;
                    withGoodOnly = false;
                }
                else
                {
                    uc.sLink.cbCheck1.BackColor = SystemColors.Control;
                    withGoodOnly = false;
                }

                // budget and itemYen feed only filter mode 5.
                double budget = (double)nudBudget.Value;
                double itemYen = (double)(si.curPrice) * si.sUnit / 10000;

                // Filter modes work as follows. 1 needs good, 2 member, 3 yellow, 4 good or
                // yellow, and 5 neither, within budget. 6 needs a selection, 9 an emerging reason
                // and 10 the one-day-sell flag. 11 needs a lendable item, and 12 lendable or
                // one-day-sell. Modes 7 and 8 filter during the rate step.
                if (filterMode == 2)
                {
                    if (!withMemberOnly)
                    {
                        continue;
                    }
                }

                if (filterMode == 3)
                {
                    if (!withYellowOnly)
                    {
                        continue;
                    }
                }

                if (filterMode == 1)
                {
                    if (!withGoodOnly)
                    {
                        continue;
                    }
                }

                if (filterMode == 4)
                {
                    if (!withGoodOnly)
                    {
                        if (!withYellowOnly)
                        {
                            continue;
                        }
                    }
                }

                // For example, budget 50 with curPrice 600 and sUnit 100 gives itemYen 6, so the
                // item is kept if it is neither good nor yellow.
                if (filterMode == 5)
                {
                    if (withGoodOnly || withYellowOnly)
                    {
                        continue;
                    }
                    if (budget < itemYen)
                    {
                        continue;
                    }
                }

                if (filterMode == 6)
                {
                    if (uc.sLink.btnSelection.Text == "")
                    {
                        continue;
                    }
                }

                if (filterMode == 9)
                {
                    if (si.emergingReason == null || si.emergingReason == "")
                    {
                        continue;
                    }
                }



                if (filterMode == 10)
                {
                    // Holder data comes from Tool.getStockHolderOld here, whereas the float-cap
                    // search uses getStockHolderNew.
                    StockHolder sho = Tool.getStockHolderOld(si.sCode);
                    if (sho == null || sho.isOneDaySell == false)
                    {
                        continue;
                    }
                }

                if (filterMode == 11)
                {
                    StockHolder shn = Tool.getStockHolderOld(si.sCode);
                    bool systemLend = false;
                    // An item counts as lendable when its own type is 貸 or its holder type is 貸借.
                    if (si.sType == "貸")
                    {
                        systemLend = true;
                    }
                    if (shn != null && shn.sType == "貸借")
                    {
                        systemLend = true;
                    }
                    if (systemLend == false)
                    {
                        continue;
                    }
                }

                if (filterMode == 12)
                {
                    StockHolder shn = Tool.getStockHolderOld(si.sCode);
                    bool systemLend = false;
                    if (si.sType == "貸")
                    {
                        systemLend = true;
                    }
                    if (shn != null && shn.sType == "貸借")
                    {
                        systemLend = true;
                    }
                    if (systemLend == false)
                    {
                        if (shn == null || shn.isOneDaySell == false)
                        {
                            continue;
                        }
                    }
                }


                // The control is stored before the rate step, so an item dropped later by filter
                // mode 7 or 8 still keeps its control in htUc but is not listed.
                htUc[si.sCode] = uc;
                StockCompare2 sc2 = new StockCompare2();
                sc2.si = si;
                sc2.siuc = uc;

                // Order indices 0, 1 and 12 and up start from the percentage change against a base
                // price. The index and text branches below overwrite this value when they match. A
                // zero base price leaves the rate at its default.
                if (cbbxOrder.SelectedIndex < 2 || 12 <= cbbxOrder.SelectedIndex)
                {
                    int basePrice = 0;
                    // lbOrigin index 1 measures from the start price; any other index measures
                    // from the last price.
                    if (lbOrigin.SelectedIndex == 1)
                    {
                        basePrice = si.startPrice;
                    }
                    else
                    {
                        basePrice = si.lastPrice;
                    }
                    if (basePrice != 0)
                    {
                        // Modes 7 and 8 sort by the values returned from getDiff and skip rows
                        // whose righttMa is 0. The negation makes smaller values come first after
                        // the descending sort.
                        if (filterMode == 7)
                        {
                            int righttMa = 0;
                            int lastMa = 0;
                            float breakPoint = 0;
                            string xxx2 = "";
                            uc.sLink.getDiff(ref righttMa, ref lastMa, ref breakPoint, ref xxx2);
                            if (righttMa == 0)
                            {
                                continue;
                            }
                            else
                            {
                                sc2.rate = -lastMa;
                            }
                        }
                        else if (filterMode == 8)
                        {
                            int righttMa = 0;
                            int lastMa = 0;
                            float breakPoint = 0;
                            string xxx2 = "";
                            uc.sLink.getDiff(ref righttMa, ref lastMa, ref breakPoint, ref xxx2);
                            if (righttMa == 0)
                            {
                                continue;
                            }
                            else
                            {
                                sc2.rate = -breakPoint;
                            }
                        }
                        else if (filterMode == 9)
                        {
                            sc2.rate = si.emergingRate;
                            if (cbbxOrder.SelectedIndex == 1)
                            {
                                sc2.rate = -sc2.rate;
                            }
                        }
                        else
                        {
                            // For example, base 1000 and curPrice 1100 give 10. Order index 1
                            // negates this to -10, so the largest drops sort first.
                            sc2.rate = 100.0*(si.curPrice - basePrice)/basePrice;
                            if (cbbxOrder.SelectedIndex == 1)
                            {
                                sc2.rate = -sc2.rate;
                            }
                        }
                    }
                }
                else if (2 <= cbbxOrder.SelectedIndex && cbbxOrder.SelectedIndex < 12)
                {
                    // Indices 2 to 11 pick one history entry with idx = index / 2, so 2 and 3 give
                    // 1 and 10 and 11 give 5. Odd indices negate the rate. At least 7 history
                    // entries are required; otherwise the rate stays at its default.
                    int idx = cbbxOrder.SelectedIndex / 2;
                    bool descend = (cbbxOrder.SelectedIndex % 2 == 1);
                    if (uc.sHist != null && 7 <= uc.sHist.Count)
                    {
                        int basePrice;
                        if (lbOrigin.SelectedIndex == 1)
                        {
                            basePrice = uc.sHist[idx].start;
                        }
                        else
                        {
                            basePrice = uc.sHist[idx].yestLast;
                        }
                        if (basePrice != 0)
                        {
                            // The change is measured within the chosen entry, e.g. base 500 and
                            // end 525 give 5.
                            sc2.rate = 100.0 * (uc.sHist[idx].end - basePrice) / basePrice;
                            if (descend)
                            {
                                sc2.rate = -sc2.rate;
                            }
                        }
                    }
                }

                // PER, PBR and trust rate are negated so the lowest values come first, while the
                // yield rate sorts highest first.
                if (cbbxOrder.SelectedIndex == 12)
                {
                    sc2.rate = -si.per;
                }
                else if (cbbxOrder.SelectedIndex == 13)
                {
                    sc2.rate = -si.pbr;
                }
                else if (cbbxOrder.SelectedIndex == 14)
                {
                    sc2.rate = si.yieldRate;
                }
                else if (cbbxOrder.SelectedIndex == 15)
                {
                    sc2.rate = -si.trustRate;
                }
                else if (cbbxOrder.SelectedIndex == 16)
                {
                    double v = 0;
                    Tool.getVolatilityHist(uc.sHist, 0, out v);
                    sc2.rate = v;
                }
                else if (cbbxOrder.SelectedIndex == 17)
                {
                    // The last ⇒ in trustSellHist is located only when it is not at position 0.
                    // Tags are stripped, and the number between ⇒ and % is parsed. Double.Parse
                    // throws a FormatException when that text is not numeric.
                    sc2.rate = 0;
                    int idx = si.trustSellHist.LastIndexOf("⇒");
                    if (0 < idx)
                    {
                        string str = si.trustSellHist.Substring(idx);
                        str = System.Text.RegularExpressions.Regex.Replace(str, "<.*?>", string.Empty);
                        string result = "";
                        Tool.parseText(ref str, "⇒", "%", ref result);
                        if(0 < result.Length)
                        {
                            sc2.rate = Double.Parse(result);
                        }
                    }

                }
                else if (cbbxOrder.SelectedIndex == 18)
                {
                    // For example, creditBuy 25000 becomes -25, so the smallest credit-buy
                    // balances come first.
                    sc2.rate = si.creditBuy / 1000.0;
                    sc2.rate = - sc2.rate;
                }
                else if (cbbxOrder.SelectedIndex == 19)
                {
                    // The number of days from now to firstOnList is negative for past dates.
                    // Listed 2 days ago gives -2, which sorts above -10, so the most recent items
                    // come first.
                    TimeSpan ts = si.firstOnList - DateTime.Now;
                    sc2.rate = ts.TotalDays;
                }
                else if (cbbxOrder.SelectedIndex == 20)
                {
                    TimeSpan ts = si.lastOnList - DateTime.Now;
                    sc2.rate = ts.TotalDays;
                }
                else if (cbbxOrder.SelectedIndex == 21)
                {
                    string closingStr = "";
                    TimeSpan tss = tsClosingDate(si.closingDateHtml, ref closingStr);
                    // Subtracting the days until closing from 100000 makes the nearest closing
                    // date rank highest.
                    sc2.rate = 100000 - tss.TotalDays;
                }
                else if (cbbxOrder.SelectedIndex == 22)
                {
                    // This order applies only to ItemHt. An order of 0 gets rate 0, which sorts
                    // below every positive 100000 - n. With other tables the earlier rate stays.
                    if(ht == ItemHt)
                    {
                        if (si.webExtractListOrder == 0)
                        {
                            sc2.rate = 0;
                        }
                        else
                        {
                            sc2.rate = 100000 - si.webExtractListOrder;
                        }
                    }
                }
                else if (cbbxOrder.SelectedIndex == 23)
                {
                    // This order applies only to ItemHtExtracted, and lower line orders rank
                    // first.
                    if (ht == ItemHtExtracted)
                    {
                        sc2.rate = 100000 - si.myListLineOrder;
                    }
                }
                else if (cbbxOrder.SelectedIndex == 24)
                {
                    // The composite key is the selection rank times 1000 plus a tie-breaker. With
                    // sSels {A, B}, selection B ranks 99998 and becomes 99998000, plus 1000 -
                    // myListLineOrder. A non-empty selection that is missing from sSels keeps
                    // 100000 and so outranks any listed one.
                    sc2.rate = 0;
                    if (sc2.si.selection != "")
                    {
                        sc2.rate = 100000;
                    }
                    for (int pos = 0; pos < sSels.Length; pos++)
                    {
                        if (sc2.si.selection == sSels[pos])
                        {
                            if (sc2.si.selection == "")
                            {
                                sc2.rate = 0;
                            }
                            else
                            {
                                sc2.rate = 100000 - (pos + 1);
                            }
                            break;
                        }
                    }
                    if (ht == ItemHtExtracted)
                    {
                        sc2.rate *= 1000;
                        sc2.rate += 1000 - si.myListLineOrder;
                    }
                    else
                    {
                        TimeSpan ts = si.firstOnList - DateTime.Now;
                        sc2.rate *= 1000;
                        sc2.rate += 1000 + ts.TotalDays;
                    }
                }
                else if (cbbxOrder.Text == "場中騰順(1日)")
                {
                    // The 騰 labels sort by Tool.getDaytradeRateForDefinedDays over 1, 2 or 3 days.
                    // The matching 落 labels negate the same value, so the largest falls come
                    // first.
                    Tool.getDaytradeRateForDefinedDays(uc.sHist, 0, 1, 0, out sc2.rate);
                }
                else if (cbbxOrder.Text == "場中落順(1日)")
                {
                    Tool.getDaytradeRateForDefinedDays(uc.sHist, 0, 1, 0, out sc2.rate);
                    sc2.rate = -sc2.rate;
                }
                else if (cbbxOrder.Text == "場中騰順(2日)")
                {
                    Tool.getDaytradeRateForDefinedDays(uc.sHist, 0, 2, 0, out sc2.rate);
                }
                else if (cbbxOrder.Text == "場中落順(2日)")
                {
                    Tool.getDaytradeRateForDefinedDays(uc.sHist, 0, 2, 0, out sc2.rate);
                    sc2.rate = -sc2.rate;
                }
                else if (cbbxOrder.Text == "場中騰順(3日)")
                {
                    Tool.getDaytradeRateForDefinedDays(uc.sHist, 0, 3, 0, out sc2.rate);
                }
                else if (cbbxOrder.Text == "場中落順(3日)")
                {
                    Tool.getDaytradeRateForDefinedDays(uc.sHist, 0, 3, 0, out sc2.rate);
                    sc2.rate = -sc2.rate;
                }
                else if (cbbxOrder.Text == "場中騰順(3日幅比)")
                {
                    // The fourth argument is 1 for the 幅比 variants and 0 for the plain ones.
                    Tool.getDaytradeRateForDefinedDays(uc.sHist, 0, 3, 1, out sc2.rate);
                }
                else if (cbbxOrder.Text == "場中落順(3日幅比)")
                {
                    Tool.getDaytradeRateForDefinedDays(uc.sHist, 0, 3, 1, out sc2.rate);
                    sc2.rate = -sc2.rate;
                }
                else if (cbbxOrder.Text == "3日内GU順")
                {
                    // GU and GD differ in the fourth argument (0 or 1), and the GD value is
                    // negated.
                    Tool.geGuGdForDefinedDays(uc.sHist, 0, 2, 0, out sc2.rate);
                }
                else if (cbbxOrder.Text == "3日内GD順")
                {
                    Tool.geGuGdForDefinedDays(uc.sHist, 0, 2, 1, out sc2.rate);
                    sc2.rate = -sc2.rate;
                }
                else if (cbbxOrder.Text == "約定回数順")
                {
                    sc2.rate = si.performTimes;
                }
                else if (cbbxOrder.Text == "浮動株買売残差率順")
                {
                    // Both 残差率 orders are negated so the smallest values come first, and the
                    // display negates them back.
                    sc2.rate = Tool.getZandakaByFloatNStock(si);
                    sc2.rate = -sc2.rate;
                }
                else if (cbbxOrder.Text == "非特定株買売残差率順")
                {
                    sc2.rate = Tool.getZandakaByNonSpecNStock(si);
                    sc2.rate = -sc2.rate;
                }

                aList.Add(sc2);
            }

            // Comparing the second rate against the first sorts in descending order. List.Sort is
            // unstable, so items with equal rates have no fixed order.
            aList.Sort(delegate(StockCompare2 sc1, StockCompare2 sc2)
            {
                return (sc2.rate.CompareTo(sc1.rate));
            }
            );

            if (doAddToPanel)
            {
                // The panel is emptied and LocateArray is sized to at most MaxLocateStocks entries
                // before it is refilled.
                pnlSlink.Controls.Clear();
                LocateArray = null;
                GC.Collect();
                LocateArray = new Control[Math.Min(aList.Count, MaxLocateStocks)];
            }

            StreamWriter sw = null;
            try
            {
                // The CSV is rewritten on every call in Shift_JIS. If the file cannot be opened,
                // an error is printed, sw stays null and only the CSV output is skipped.
                sw = new StreamWriter("report/CurList.csv", false, Encoding.GetEncoding("Shift_JIS"));
            }
            catch
            {
                printStatus(PrintMode.Err, "CurList.csvを別アプリで利用しているため、更新できませんでした。");
                printStatus(PrintMode.Err, "");
                sw = null;
            }

            bool doAlertMaxLast = false;

            int cnt = 0;
            // cnt counts every sorted item, including those beyond the display cap. It drives both
            // the row position and the final count.
            foreach (StockCompare2 sc in aList)
            {
                if (sw != null)
                {
                    sw.WriteLine(sc.si.sCode + "," + sc.si.sName + "," + sc.siuc.sLink.tbMemo.Text);
                }

                string datestrS = "";
                // datestrS receives the closing-date text, and ts is used below for the five-day
                // mark.
                TimeSpan ts = tsClosingDate(sc.si.closingDateHtml, ref datestrS);

                string kazuyomi = "";
                // kazuyomi is a prefix in 【】 brackets. It holds the time since first or last
                // listing, or the metric the list is sorted by.
                if (cbbxOrder.SelectedIndex == 19 || filterMode == 9)
                {
                    if (sc.si.firstOnList != DateTime.MinValue)
                    {
                        string timeBefore = Tool.timeBefore(DateTime.Now - sc.si.firstOnList);
                        kazuyomi = "【" + timeBefore + "】";
                    }
                }

                if (cbbxOrder.SelectedIndex == 20)
                {
                    if (sc.si.lastOnList != DateTime.MinValue)
                    {
                        string timeBefore = Tool.timeBefore(DateTime.Now - sc.si.lastOnList);
                        kazuyomi = "【" + timeBefore + "】";
                    }
                }

                // A zero rank is shown as -, e.g. rankTs 3 with rank2Ch 0 gives 【3,-】.
                string rankStr = "";
                if (sc.si.rank2Ch > 0 || sc.si.rankTs > 0)
                {
                    rankStr = "【" + sc.si.rankTs + "," + sc.si.rank2Ch + "】";
                    rankStr = rankStr.Replace("【0,", "【-,");
                    rankStr = rankStr.Replace(",0】", ",-】");
                }

                // Metrics that were negated for sorting are negated back, so the true value is
                // displayed.
                if (cbbxOrder.SelectedIndex == 12 || cbbxOrder.SelectedIndex == 13 || cbbxOrder.SelectedIndex == 15)
                {
                    double v = -sc.rate;
                    kazuyomi = "【" + v + "】";
                }
                else if (cbbxOrder.SelectedIndex == 14)
                {
                    kazuyomi = "【" + sc.rate + "】";
                }
                else if (cbbxOrder.SelectedIndex == 16)
                {
                    kazuyomi = "【" + sc.rate.ToString("0.#") + "】";
                }
                else if (cbbxOrder.SelectedIndex == 17)
                {
                    kazuyomi = "【" + sc.rate + "%】";
                }
                else if (cbbxOrder.SelectedIndex == 18)
                {
                    double v = -sc.rate;
                    kazuyomi = "【" + v.ToString("0.#") + "】";
                }
                else if (cbbxOrder.SelectedIndex == 21)
                {
                    if (datestrS != "")
                    {
                        kazuyomi = datestrS;
                    }
                }
                else if (0 <= cbbxOrder.Text.IndexOf("場中騰順"))
                {
                    // The rate is multiplied by 100 for display, e.g. 0.034 shows as 【3.4%】.
                    // Falling orders multiply by -100 to undo the sorting sign.
                    double v = sc.rate * 100;
                    kazuyomi = "【" + v.ToString("0.#") + "%】";
                }
                else if (0 <= cbbxOrder.Text.IndexOf("場中落順"))
                {
                    double v = sc.rate * -100;
                    kazuyomi = "【" + v.ToString("0.#") + "%】";
                }
                else if (cbbxOrder.Text == "3日内GU順")
                {
                    double v = sc.rate * 100;
                    kazuyomi = "【" + v.ToString("0.#") + "%】";
                }
                else if (cbbxOrder.Text == "3日内GD順")
                {
                    double v = sc.rate * -100;
                    kazuyomi = "【" + v.ToString("0.#") + "%】";
                }
                else if (cbbxOrder.Text == "約定回数順")
                {
                    double v = sc.rate;
                    kazuyomi = "【" + v + "】";
                }
                else if (cbbxOrder.Text == "浮動株買売残差率順")
                {
                    double v = -sc.rate;
                    kazuyomi = "【" + v.ToString("0") + "%】";
                }
                else if (cbbxOrder.Text == "非特定株買売残差率順")
                {
                    double v = -sc.rate;
                    kazuyomi = "【" + v.ToString("0") + "%】";
                }

                // Units of 10000, 1000, 10 and 1 get a suffix; any other unit gets a single space.
                string xUnit = " ";
                if (sc.si.sUnit == 10000)
                {
                    xUnit = "x万株 ";
                }
                else if (sc.si.sUnit == 1000)
                {
                    xUnit = "x1,000株 ";
                }
                else if (sc.si.sUnit == 10)
                {
                    xUnit = "x10株 ";
                }
                else if (sc.si.sUnit == 1)
                {
                    xUnit = "x１株 ";
                }

                sc.siuc.sLink.setCurPriceForTarget(sc.si.curPrice);

                
                string stRenban = Tool.gyakuhibu(sc.si.sCode, false);
                string debCred = debtCreditStr(sc.si.sCode, sc.si.sType);
                string leftDayMark = "";
                // A closing date 0 to 5 days away is added unless the prefix already contains it.
                // When datestrS is empty, IndexOf returns 0 and no mark is added.
                if (0 <= ts.TotalDays && ts.TotalDays <= 5 && kazuyomi.IndexOf(datestrS) < 0)
                {
                    leftDayMark = datestrS;
                }
                // The row label combines prefix, closing mark, the Tool.gyakuhibu text, ranks,
                // name, debt or credit text, price, unit and market.
                sc.siuc.sLink.llName.Text = kazuyomi + leftDayMark + stRenban + rankStr + sc.si.sName
                    + debCred
                    + " " + sc.si.curPrice + "円";
                sc.siuc.sLink.llName.Text += xUnit + sc.si.market;

                sc.siuc.sLink.sItem = sc.si;
                // Rows are stacked vertically with a one-pixel gap, so row n sits at (height + 1)
                // * n.
                sc.siuc.sLink.Location = new System.Drawing.Point(0, (sc.siuc.sLink.Height + 1) * cnt);
                sc.siuc.sLink.Width = pnlSlink.Width - 20;

                if (doAddToPanel)
                {
                    // Only the first MaxLocateStocks rows go into LocateArray. Any row beyond the
                    // cap only sets the warning flag, so every slot of the array is filled.
                    if (cnt < MaxLocateStocks)
                    {
                        LocateArray[cnt] = sc.siuc.sLink;
                    }
                    else
                    {
                        doAlertMaxLast = true;
                    }
                }
                cnt++;
            }

            if (sw != null)
            {
                sw.Close();
            }

            if (doAddToPanel)
            {
                pnlSlink.Controls.AddRange(LocateArray);
                lblCount.Text = cnt + "件";
            }

            // The warning text is kept in MaxLocateStocksMsg for the button click. The button is
            // shown only while the list is capped.
            if (doAlertMaxLast)
            {
                MaxLocateStocksMsg = "銘柄数(" + cnt + "件)が多く表示不安定になる為トップ" + MaxLocateStocks + "件に限定しました。データ自体は削除していません。"
                    + "フィルタ、ソートして参照してください。"
                    + "安定動作のため銘柄除外条件で削除し" + MaxLocateStocks + "件程度にしてください。もしくは銘柄リスト非表示で利用して下さい。";
                printStatus(PrintMode.Attn, MaxLocateStocksMsg);
                btnOnlyTop700.Text = "注意\r\n" + cnt + "件中、トップ" + MaxLocateStocks + "件のみ表示⇒";
                btnOnlyTop700.Visible = true;
            }
            else
            {
                btnOnlyTop700.Visible = false;
            }
        }

        /// <summary>
        /// Repeats the stored cap warning in a message box and adds advice on monitoring time. The
        /// stored text is set only when a list was capped.
        /// </summary>
        private void btnOnlyTop700_Click(object sender, EventArgs e)
        {
            printStatus(PrintMode.AttnMsgBox, MaxLocateStocksMsg + "\r\n\r\n加えて銘柄数が多いと監視時間が予定以上にかかります。"
                + "コンピュータパワーに応じて銘柄数を削除することを推奨します。");
        }

        /// <summary>
        /// Shows a fixed explanation of when and why the collected list is hidden.
        /// </summary>
        private void btnListMsg_Click(object sender, EventArgs e)
        {
            printStatus(PrintMode.AttnMsgBox, "自動収集リストが" + MaxLocateStocks + "を超えた場合、または急騰急落チェッカーモードで非表示になります。\r\n"
                + "リスト数が多いとコンピュータ表示が不安定となるため、非表示にしています。\r\n"
                + "大量の監視処理をする場合、処理結果はメール送信機能や右上コマンドで閲覧し、リストは非表示にするとスムーズです。\r\n"
                + "\r\n一方、銘柄数が多いと監視間隔が予定以上にかかります。ネットパワー、コンピュータパワーに応じて銘柄数を削除することを推奨します。"
                );
       }

        /// <summary>
        /// Resetting MousePosY and MousePrice makes drawXLines place the cross-hair at the current
        /// price again. The table pair follows lbData; index 0 returns at once. All work happens
        /// only when the code differs from OldsCode, so re-entering the same row does nothing.
        /// </summary>
        public void linkMouseEnter(string sCode, bool showReport)
        {
            HighLightCode = sCode;

            MousePosY = double.MinValue;
            MousePrice = int.MinValue;

            Hashtable ht, htUc;
            if (lbData.SelectedIndex == 2)
            {
                ht = ItemHtExtracted;
                htUc = ItemUcHtExtracted;
            }
            else if (lbData.SelectedIndex == 1)
            {
                ht = ItemHt;
                htUc = ItemUcHt;
            }
            else
            {
                return;
            }

            StockItemUc uc = (StockItemUc)htUc[sCode];
            if (htUc != null)
            {
                if (uc != null)
                {
                    if (uc.sLink != null)
                    {
                        if (OldsCode != sCode)
                        {
                            // uc.sHist is refreshed with current data first, so the detail view
                            // and the charts draw the latest history.
                            Tool.historyWithCurrentUpdate((StockItem)(ht[sCode]), ref uc.sHist, Cfg.lastUsed, MarketStatus);
                            StockItem si = (StockItem)(ht[sCode]);
                            if (showReport)
                            {
                                showStockDetail(si, uc);
                            }

                            uc.sLink.BackColor = Color.LightSteelBlue;
                            uc.sLink.Refresh();
                            uc.sLink.btnSelection.Focus();
                            uc.sLink.Focus();
                            // Empty and 0000 codes are skipped when the previous row's highlight
                            // is restored.
                            if (OldsCode != "" && OldsCode != "0000")
                            {
                                StockItemUc ucOld = (StockItemUc)htUc[OldsCode];
                                if (ucOld != null)
                                {
                                    if (ucOld.sLink != null)
                                    {
                                        ucOld.sLink.BackColor = SystemColors.Control;
                                        ucOld.sLink.Refresh();
                                    }
                                }
                            }

                            pbGraph.Refresh();
                            pbHist.Refresh();
                            OldsCode = sCode;

                            // For example, a duration of 65 gives a threshold of 60 / 2 + 5 = 35.
                            // If SecLeft is under 35, it is raised to 55. cbbxDuration must hold
                            // an integer, or int.Parse throws.
                            int duration = int.Parse(cbbxDuration.Text);
                            if (SecLeft < (duration - 5) / 2 + 5)
                            {
                                SecLeft = duration-10;
                            }
                        }
                    }
                }
            }
        }

        public void linkMouseLeave(string sCode)
        {
        }

        /// <summary>
        /// Copies each link's UI state back into its StockItem. Entries without a link or without
        /// an item are skipped.
        /// </summary>
        private void saveUcToDb(Hashtable htuc)
        {
            foreach (StockItemUc uc in htuc.Values)
            {
                if (uc.sLink != null)
                {
                    if (uc.sLink.sItem != null)
                    {
                        saveUiItemToSItem(uc.sLink, uc.sLink.sItem);
                    }
                }
            }
        }

        /// <summary>
        /// Disposes each link and nulls it. The StockItemUc entries themselves remain, and
        /// locateStocks creates a fresh UcStockLink when it finds null.
        /// </summary>
        private void UcDispose(Hashtable htuc)
        {
            foreach (StockItemUc uc in htuc.Values)
            {
                if (uc.sLink != null)
                {
                    uc.sLink.Dispose();
                    uc.sLink = null;
                }
            }
        }

        public void setDataToGraph()
        {
            setDataToGraph(false);
        }

        /// <summary>
        /// For the shown table, the links of the other table are saved and disposed first. Mail
        /// commands are processed when requested and a POP3 account is set. The shown table is then
        /// laid out. Index 0 saves and disposes both tables and lays out nothing.
        /// </summary>
        public void setDataToGraph(bool checkEmailCommand)
        {
            string str = getSearchKey(cbbxSearchKey.Text);

            if (lbData.SelectedIndex == 2)
            {
                saveUcToDb(ItemUcHt);
                UcDispose(ItemUcHt);

                if (checkEmailCommand)
                {
                    if (Cfg.pop3Account != "")
                    {
                        processMailCommand();
                    }
                }
                locateStocks(ItemHtExtracted, ItemUcHtExtracted, true, cbbxFilter.SelectedIndex, str);
            }
            else if (lbData.SelectedIndex == 1)
            {
                saveUcToDb(ItemUcHtExtracted);

                UcDispose(ItemUcHtExtracted);
                if (checkEmailCommand)
                {
                    if (Cfg.pop3Account != "")
                    {
                        processMailCommand();
                    }
                }
                locateStocks(ItemHt, ItemUcHt, true, cbbxFilter.SelectedIndex, str);
            }
            else if (lbData.SelectedIndex == 0)
            {
                saveUcToDb(ItemUcHt);
                saveUcToDb(ItemUcHtExtracted);
                UcDispose(ItemUcHt);
                UcDispose(ItemUcHtExtracted);
            }

            GC.Collect();
        }

        /// <summary>
        /// Re-lays out the current table without saving, disposing or processing mail. Index 0 does
        /// nothing.
        /// </summary>
        private void autoLocateStocks()
        {
            string str = getSearchKey(cbbxSearchKey.Text);
            if (lbData.SelectedIndex == 2)
            {
                locateStocks(ItemHtExtracted, ItemUcHtExtracted, true, cbbxFilter.SelectedIndex, str);
            }
            else if (lbData.SelectedIndex == 1)
            {
                locateStocks(ItemHt, ItemUcHt, true, cbbxFilter.SelectedIndex, str);
            }
        }

        /// <summary>
        /// Stores the code in StandardCode, shows the title in a 100-pixel label placed left of the
        /// clear button, enables the related controls and redraws the history chart.
        /// </summary>
        public void setStandardCode(string sCode, string title)
        {
            StandardCode = sCode;

            lblNormalized.Text = title;
            lblNormalized.Width = 100;
            lblNormalized.Left = btnClrStandard.Left - 100;
            btnClrStandard.Enabled = true;
            ckbxNormalized.Enabled = true;

            pbHist.Refresh();
        }

        /// <summary>
        /// The drawing assumes an origin at the vertical centre, where y = ScaleY * rate and a
        /// positive rate lies below the centre. Every label negates the rate, so lines above the
        /// centre read as gains.
        /// </summary>
        private void drawXLines(Graphics g, int targetPrice, int basePrice, int curPrice, int buySellMail,
            List<StockHist> sHist)
        {
            Font fd = new Font("MS UI Gothic", 10, FontStyle.Bold);
            Pen p = new Pen(Color.DarkGray, 1);
            p.DashStyle = DashStyle.Dash;
            for (float rate = -30; rate <= 30; rate += 10)
            {
                if (rate != 0)
                {
                    float rateVal = -rate;
                    // For example, base 1000 at rate -10 gives rateVal 10, val 100 and price 1100,
                    // drawn at y = -10 * ScaleY.
                    int price = (int)(basePrice + basePrice*rateVal/100);
                    int val = (int)(basePrice*rateVal/100);
                    g.DrawString(val + "(" + rateVal + "%)," + price, fd, new SolidBrush(Color.Red), 0, ScaleY * rate);

                }
                else
                {
                    g.DrawString("0(0%)," + basePrice, fd, new SolidBrush(Color.Red), 0, ScaleY * rate);
                }
                g.DrawLine(p, 0, ScaleY * rate, pbHist.Width, ScaleY * rate);
            }
            // For indices 2 to 11, a vertical marker is drawn at the chosen history candle,
            // counted from the right edge. A gap is left between -15 and 15 on the scale.
            if (2 <= cbbxOrder.SelectedIndex && cbbxOrder.SelectedIndex < 12)
            {
                int idx = cbbxOrder.SelectedIndex / 2;
                int orbitalX = pbHist.Width - CandleStepWidtth * (idx + 1);
                g.DrawLine(p, orbitalX , ScaleY * -15, orbitalX, ScaleY * -100);
                g.DrawLine(p, orbitalX, ScaleY * 15, orbitalX, ScaleY * 100);
            }

            // Pen colours are blue for buySellMail 0, magenta for 1 and goldenrod for 2; any other
            // value keeps the dashed gray pen. A target of 1050 on base 1000 gives rate 5, which
            // is drawn at y = -5 * ScaleY.
            if (targetPrice > 0)
            {
                if (buySellMail == 0)
                {
                    p = new Pen(Color.Blue, 1);
                }
                else if (buySellMail == 1)
                {
                    p = new Pen(Color.Magenta, 1);
                }
                else if (buySellMail == 2)
                {
                    p = new Pen(Color.Goldenrod, 1);
                }
                float rate = (targetPrice - basePrice)*100f/basePrice;
                rate = -rate;
                g.DrawLine(p, 0, ScaleY * rate, pbHist.Width, ScaleY * rate);
            }

            // The price cross-hair is drawn only when the chart is not normalized.
            if (ckbxNormalized.Checked == false)
            {
                if (MousePosY == double.MinValue)
                {
                    // Sets the starting y from the current price, used until the mouse sets
                    // MousePosY.
                    double rate = (curPrice - basePrice) * 100 / (double)basePrice;
                    MousePosY = (double)-1 * ScaleY * rate;
                }
                p = new Pen(Color.Cyan, 1);
                // idx is the candle under the mouse, counted from the right edge. The vertical
                // line snaps to that candle's x of Width - (5 + idx * step).
                int idx = (int)((pbHist.Width - MousePosX - 3) / CandleStepWidtth);
                float mod = 5 + idx * CandleStepWidtth;
                mod = pbHist.Width - mod;
                g.DrawLine(p, 0, (float)MousePosY, pbHist.Width, (float)MousePosY);
                g.DrawLine(p, mod, -pbHist.Height / 2f, mod, pbHist.Height / 2);

                // This inverts the y mapping: base 1000, ScaleY 4 and MousePosY -20 give pr 1050.
                // The label shows pr and its difference from base and from current price, plus its
                // difference from the target when one is set.
                double pr = -1 * MousePosY / (double)ScaleY * basePrice / 100 + basePrice;
                double range = pr - basePrice;
                double rn = pr - curPrice;
                string tge = "";
                if (0 < targetPrice)
                {
                    tge = ", " + (pr - targetPrice).ToString("+0;-0;0");
                }
                // The label sits left of the mouse, or to its right when it is within 170 pixels
                // of the left edge.
                float ax = (float)MousePosX - 150;
                if (MousePosX < 170)
                {
                    ax = (float)MousePosX + 50;
                }
                g.DrawString(pr.ToString("0") + "(" + range.ToString("+0;-0;0") + ", " + rn.ToString("+0;-0;0") + tge + ")", fd,
                    new SolidBrush(Color.Blue), ax, (float)MousePosY);
                MousePrice = (int)(pr + 0.5);

                if (0 <= idx && idx < sHist.Count)
                {
                    // The date is expected as at least eight characters in yyyyMMdd form; a
                    // shorter string makes Substring throw.
                    string date = sHist[idx].date.Substring(0, 4) + "/" + sHist[idx].date.Substring(4, 2) + "/" + sHist[idx].date.Substring(6, 2);
                    g.DrawString(date, fd,
                        new SolidBrush(Color.Blue), ax, (float)MousePosY-16);
                }
            }
        }
	}
}
