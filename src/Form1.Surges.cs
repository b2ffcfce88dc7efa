/*
 * Scans watched stocks, picks the ones to report, and builds the outputs: a plain message, an
 * optional HTML report with anchors linking each item back and forth, and a mail-title summary.
 * checkEmergingStocks flags a stock when it has no price yet or when one of six condition
 * controls, tried in order, reports a hit. It ranks the hits by a selectable key and formats them.
 * checkEmergingNewRegStocks instead ranks stocks first listed within the last 30 minutes by age,
 * ranking and price gap. Both read a per-code control table (htUc), fill in 25-day history
 * statistics only when needed, and append their text to the caller's strings through ref
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections;
using System.Net.Mail;

namespace CheckStock {
    public partial class Form1 : Form {
        #region チェックボタン「急騰急落監視」共通処理
        /// <summary>
        /// Returns true once any reported stock has an entry in htUc, and false when nothing was
        /// reported. Text is appended to msg, msgWithReport and mailTitleStocks rather than
        /// replacing them. baseTime is overwritten here and returned to the caller. When isBacktest
        /// is true, the per-condition hit counters and last-hit times are left unchanged, so the
        /// once-per-day suppression also does nothing.
        /// </summary>
        private bool checkEmergingStocks(
            Hashtable ht, 
            Hashtable htUc,
            int detailMode, 
            string ancTop,
            bool isBacktest,
            ref DateTime baseTime, 
            ref string msg, 
            ref string msgWithReport,
            ref string mailTitleStocks) {
            bool isNoErr = false;

            // When the market is closed, the reference time becomes 15:00 on the last-used date.
            // The "time since" texts in the report are then measured from that close rather than
            // from the wall clock.
            baseTime = DateTime.Now;
            if (!IsMarketOpen) baseTime = new DateTime(Cfg.lastUsed.Year, Cfg.lastUsed.Month, Cfg.lastUsed.Day, 15, 0, 0);

            printStatus("急騰急落チェック開始");

            // 環境１監視データを現在の監視データ画面ソートの順序に乗せ換える。
            locateStocks(ht, htUc, false, 0, "");

            // リストコントロールの定義
            List<StockCompare2> ItemSortLs = new List<StockCompare2>();

            // レポートを追記して完成させる。
            string strRep = "";

            // 前回監視時刻（前回抽出日:15時00分のため。日付を取っておく命令がないんかな。）
            int itemsCount;
            int trueCounter;
            int lblCounter;
            string sIndexTime;
            int nLast0000 = int.MinValue;
            // Item "0000" in ItemHt serves as the reference series. nLast0000 is the index of its
            // newest sample, or int.MinValue when it is missing or has no samples. itvTitle0000 is
            // that sample's time as "HH:mm ", used as a prefix on result texts. Both are passed
            // unchanged to every condition check.
            StockItem sItem0000 = (StockItem)ItemHt["0000"];
            string itvTitle0000 = "";
            if (sItem0000 != null && 0 < sItem0000.past.Count) {
                nLast0000 = sItem0000.past.Count - 1;
                itvTitle0000 = ((StockRate)sItem0000.past[nLast0000]).dt.ToString("HH:mm ");
            }

            // stock item.
            foreach (StockItem sItem in ht.Values) {
                bool isEmerge = false;
                string resultList = "";
                // The stored rate and reason are cleared first, so a stock that no longer
                // qualifies on this pass keeps no stale values.
                sItem.emergingRate = 0;
                sItem.emergingReason = "";
                // sort key.
                StockCompare2 sCom = new StockCompare2();
                sCom.si = sItem;
                // double.MinValue means "no ranking value". Only stocks whose rate moves away from
                // it are added to the sort list at the end of the loop.
                sCom.rate = double.MinValue;
                sCom.siuc = null;

                printStatus(PrintMode.LogOnly, "checkEmergingStocks：" + sItem.sCode + "," + sItem.sName
                    + ",LastPr=" + sItem.lastPrice
                    + ",StartPr=" + sItem.startPrice
                    + ",High=" + sItem.highPrice
                    + ",Low=" + sItem.lowPrice
                    + ",sItemPrice=" + sItem.curPrice);

                // 「値が付かない」銘柄
                printStatus(PrintMode.LogOnly, "IF sItem._nState1(" + sItem._nState1 + ") == 1");
                // State 1 marks a stock with no traded price yet. It is switched to 2 so this
                // report fires only once. The rate of 999 puts it near the top of the descending
                // sort unless the mail-sort option replaces the rate. Because isEmerge is already
                // true at this point, condition 1 still runs, and its hit counters below also
                // advance in this case.
                if (sItem._nState1 == 1) {
                    sItem._nState1 = 2;
                    isEmerge = true;
                    resultList = itvTitle0000 + "値が付かない銘柄";
                    sCom.rate = 999;
                }

                // 各条件をチェックする
                EmergeParam param = new EmergeParam();
                // The thresholds are read from the form controls for each stock, so any change
                // made between scans takes effect on the next scan.
                param.gyakuhibuOnly = ckbxEmergeGyakuhibu.Checked;
                param.psMagRate = cbbxEmergePsMagRate.Text;
                param.emergeUpperMC = (int)nudEmergeUpperMC.Value;
                param.emergeUpperMCStartMinus = (int)nudEmergeUpperMCStartMinus.Value;
                param.emergeUpperMCCurMinus = (int)nudEmergeUpperMCCurMinus.Value;
                param.emergeUpperMCUpDnMinus = (double)nudEmergeUpperMCUpDnMinus.Value;
                param.emergeLowerMC = (int)nudEmergeLowerMC.Value;
                param.emergeLowerMCStartPlus = (int)nudEmergeLowerMCStartPlus.Value;
                param.emergeLowerMCCurPlus = (int)nudEmergeLowerMCCurPlus.Value;
                param.emergeLowerMCUpDnPlus = (double)nudEmergeLowerMCUpDnPlus.Value;
                param.emergeYestPrice = (int)nudEmergeYestPrice.Value;
                param.emergeYestPriceStartPlus = (int)nudEmergeYestPriceStartPlus.Value;
                param.emergeYestPriceCurPlus = (int)nudEmergeYestPriceCurPlus.Value;

                StockItemUc sUc = null;
                // sUc stays null when the code has no control entry. The history block below is
                // then skipped, and each condition check receives null.
                if (htUc[sItem.sCode] != null) {
                    sUc = (StockItemUc)htUc[sItem.sCode];
                }

                // 出来高判断のため、25日高値を取って来ておく。
                if (0 < cbbxEmergePsMagRate.SelectedIndex && sUc != null && sUc.high25Price <= 0) {
                    if (sUc.sHist == null) {
                        sUc.sHist = Tool.yahooHistory(sItem, DateTime.Now, MarketStatus, 3);
                        printStatus(PrintMode.Nml, "出来高比較のためYahoo株価推移を取得しています。" + sItem.sCode + "," + sItem.sName);
                    }
                    // histCnt and histWk take outputs that are not kept. histDays goes in as 25
                    // and comes back holding the number of days actually used, which is stored as
                    // nSample. histMax starts at double.MinValue so that any real price replaces
                    // it.
                    int histDays = 25;
                    int histCnt = 0;
                    double histWk = 0;
                    double histMax = double.MinValue;
                    double histMin = double.MaxValue;
                    Tool.calcHistStat(sUc.sHist, sItem.sCode, sItem.sName, ref histDays
                        , ref sUc.ave25PerformStocks
                        , ref histCnt, ref histMax, ref histMin, ref sUc.ave25price, ref histWk, ref sUc.yestPerformStocks
                        , ref histCnt, ref histWk, ref histWk, ref histWk);
                    sUc.nSample = histDays;
                    // The 25-day maximum is truncated to int. If it stayed at or below 0, this
                    // block runs again on the next scan.
                    sUc.high25Price = (int)histMax;
                }

                // 各条件で「急騰急落」と判定されたらfalseへ抜ける
                string r1;
                double v1;
                r1 = "";
                // Each checkEmerge call sets isEmerge by ref when the condition hits. It returns
                // double.MinValue when it has no value to offer; any other value replaces the
                // result text and the ranking rate.
                v1 = ucEmerge1.checkEmerge(sItem, sUc, param, nLast0000, itvTitle0000, (int)nudEmergeNumBefore.Value, (int)nudEmergeNum.Value, ref isEmerge, ref r1);
                if (v1 != double.MinValue) {
                    resultList = r1;
                    sCom.rate = v1;
                }
                // sCom.condClearDt keeps the previous hit time before it is overwritten with now,
                // so the report can show "time since previous surge". With the once-per-day box
                // ticked, only the first hit of the day is reported. Later hits still raise the
                // counters but skip the stock through continue.
                if (isEmerge && !isBacktest) {
                    sItem.cond1ClearCounter += 1;
                    sItem.cond1ClearCounterOneDay += 1;
                    sCom.condClearDt = sItem.condLastClearDt;
                    sItem.condLastClearDt = DateTime.Now;
                    if (ucEmerge1.ckbxOncePerDay.Checked) {
                        if (sItem.cond1ClearCounterOneDay == 1) {
                            printStatus(PrintMode.Attn, "急騰急落モード：今日はじめて条件1を満たしたので今後再報告しません。" + sItem.sCode + "," + sItem.sName);
                        } else {
                            printStatus(PrintMode.Attn, "急騰急落モード：条件1が今日二度目以上検出されました。" + sItem.sCode + "," + sItem.sName);
                            continue;
                        }
                    }
                    
                }

                // Conditions 2 to 6 run only while no earlier check has flagged the stock. The
                // first condition that hits therefore sets the reason, the rate and the counters,
                // in the order 1 to 6.
                if (!isEmerge) {
                    r1 = "";
                    v1 = ucEmerge2.checkEmerge(sItem, sUc, param, nLast0000, itvTitle0000, (int)nudEmergeNumBefore.Value, (int)nudEmergeNum.Value, ref isEmerge, ref r1);
                    if (v1 != double.MinValue) {
                        resultList = r1;
                        sCom.rate = v1;
                    }
                    if (isEmerge && !isBacktest) {
                        sItem.cond2ClearCounter += 1;
                        sItem.cond2ClearCounterOneDay += 1;
                        sCom.condClearDt = sItem.condLastClearDt;
                        sItem.condLastClearDt = DateTime.Now;
                        if (ucEmerge2.ckbxOncePerDay.Checked) {
                            if (sItem.cond2ClearCounterOneDay == 1) {
                                printStatus(PrintMode.Attn, "急騰急落モード：今日はじめて条件2を満たしたので今後再報告しません。" + sItem.sCode + "," + sItem.sName);
                            } else {
                                printStatus(PrintMode.Attn, "急騰急落モード：条件2が今日二度目以上検出されました。" + sItem.sCode + "," + sItem.sName);
                                continue;
                            }
                        }
                    }
                }
                if (!isEmerge) {
                    r1 = "";
                    v1 = ucEmerge3.checkEmerge(sItem, sUc, param, nLast0000, itvTitle0000, (int)nudEmergeNumBefore.Value, (int)nudEmergeNum.Value, ref isEmerge, ref r1);
                    if (v1 != double.MinValue) {
                        resultList = r1;
                        sCom.rate = v1;
                    }
                    if (isEmerge && !isBacktest) {
                        sItem.cond3ClearCounter += 1;
                        sItem.cond3ClearCounterOneDay += 1;
                        sCom.condClearDt = sItem.condLastClearDt;
                        sItem.condLastClearDt = DateTime.Now;
                        if (ucEmerge3.ckbxOncePerDay.Checked) {
                            if (sItem.cond3ClearCounterOneDay == 1) {
                                printStatus(PrintMode.Attn, "急騰急落モード：今日はじめて条件3を満たしたので今後再報告しません。" + sItem.sCode + "," + sItem.sName);
                            } else {
                                printStatus(PrintMode.Attn, "急騰急落モード：条件3が今日二度目以上検出されました。" + sItem.sCode + "," + sItem.sName);
                                continue;
                            }
                        }
                    }
                }

                if (!isEmerge) {
                    r1 = "";
                    v1 = ucEmerge4.checkEmerge(sItem, sUc, param, nLast0000, itvTitle0000, (int)nudEmergeNumBefore.Value, (int)nudEmergeNum.Value, ref isEmerge, ref r1);
                    if (v1 != double.MinValue) {
                        resultList = r1;
                        sCom.rate = v1;
                    }
                    if (isEmerge && !isBacktest) {
                        sItem.cond4ClearCounter += 1;
                        sItem.cond4ClearCounterOneDay += 1;
                        sCom.condClearDt = sItem.condLastClearDt;
                        sItem.condLastClearDt = DateTime.Now;
                        if (ucEmerge4.ckbxOncePerDay.Checked) {
                            if (sItem.cond4ClearCounterOneDay == 1) {
                                printStatus(PrintMode.Attn, "急騰急落モード：今日はじめて条件4を満たしたので今後再報告しません。" + sItem.sCode + "," + sItem.sName);
                            } else {
                                printStatus(PrintMode.Attn, "急騰急落モード：条件4が今日二度目以上検出されました。" + sItem.sCode + "," + sItem.sName);
                                continue;
                            }
                        }
                    }
                }
                if (!isEmerge) {
                    r1 = "";
                    v1 = ucEmerge5.checkEmerge(sItem, sUc, param, nLast0000, itvTitle0000, (int)nudEmergeNumBefore.Value, (int)nudEmergeNum.Value, ref isEmerge, ref r1);
                    if (v1 != double.MinValue) {
                        resultList = r1;
                        sCom.rate = v1;
                    }
                    if (isEmerge && !isBacktest) {
                        sItem.cond5ClearCounter += 1;
                        sItem.cond5ClearCounterOneDay += 1;
                        sCom.condClearDt = sItem.condLastClearDt;
                        sItem.condLastClearDt = DateTime.Now;
                        if (ucEmerge5.ckbxOncePerDay.Checked) {
                            if (sItem.cond5ClearCounterOneDay == 1) {
                                printStatus(PrintMode.Attn, "急騰急落モード：今日はじめて条件5を満たしたので今後再報告しません。" + sItem.sCode + "," + sItem.sName);
                            } else {
                                printStatus(PrintMode.Attn, "急騰急落モード：条件5が今日二度目以上検出されました。" + sItem.sCode + "," + sItem.sName);
                                continue;
                            }
                        }
                    }
                }
                if (!isEmerge) {
                    r1 = "";
                    v1 = ucEmerge6.checkEmerge(sItem, sUc, param, nLast0000, itvTitle0000, (int)nudEmergeNumBefore.Value, (int)nudEmergeNum.Value, ref isEmerge, ref r1);
                    if (v1 != double.MinValue) {
                        resultList = r1;
                        sCom.rate = v1;
                    }
                    if (isEmerge && !isBacktest) {
                        sItem.cond6ClearCounter += 1;
                        sItem.cond6ClearCounterOneDay += 1;
                        sCom.condClearDt = sItem.condLastClearDt;
                        sItem.condLastClearDt = DateTime.Now;
                        if (ucEmerge6.ckbxOncePerDay.Checked) {
                            if (sItem.cond6ClearCounterOneDay == 1) {
                                printStatus(PrintMode.Attn, "急騰急落モード：今日はじめて条件6を満たしたので今後再報告しません。" + sItem.sCode + "," + sItem.sName);
                            } else {
                                printStatus(PrintMode.Attn, "急騰急落モード：条件6が今日二度目以上検出されました。" + sItem.sCode + "," + sItem.sName);
                                continue;
                            }
                        }
                    }
                }

                // A stock that passes no condition has its _nContinue reset to 0 and is left out
                // of the report.
                if (!isEmerge) {
                    sItem._nContinue = 0;
                    continue;
                }

                sCom.topMsg = resultList;
                // A hit whose rate is still double.MinValue is never added to the list, so it is
                // not reported. For mail-sort index 0, the condition's own value is kept as the
                // sort key.
                if (sCom.rate != double.MinValue) {
                    sItem.emergingRate = sCom.rate;
                    sItem.emergingReason = resultList;

                    if (cbbxEmergeMailSort.SelectedIndex == 1) {
                        // Index 1 sorts by percent change from the previous close. For example,
                        // current 1100 with last 1000 gives 100*(1100-1000)/1000 = 10.
                        sCom.rate = 100d * (sItem.curPrice - sItem.lastPrice) / sItem.lastPrice;
                    } else if (cbbxEmergeMailSort.SelectedIndex == 2) {
                        // Indexes 2 and 3 subtract from 999, so smaller values rank higher under
                        // the descending sort. A condition rate of 5 becomes 994 and ranks above a
                        // rate of 20, which becomes 979.
                        sCom.rate = 999 - sItem._nEmergeSig;
                    } else if (cbbxEmergeMailSort.SelectedIndex == 3) {
                        sCom.rate = 999 - sCom.rate;
                    }
                    ItemSortLs.Add(sCom);
                }
            }
            // ソートする
            ItemSortLs.Sort((sc1, sc2) => { return sc2.rate.CompareTo(sc1.rate); });

            printStatus("急騰急落レポート作成開始");
            itemsCount = ItemSortLs.Count;
            trueCounter = 0;
            lblCounter = 1;
            // sIndexTime makes the anchor names unique to this minute of this run. Anchors from
            // several runs can then sit in one page without clashing.
            sIndexTime = DateTime.Now.ToString("yyyyMMddHHmm");
            foreach (StockCompare2 sCom in ItemSortLs) {
                trueCounter += 1;
                StockItem sItem = sCom.si;
                StockItemUc sUc = null;
                // Stocks without a control entry are skipped entirely, so they add nothing to msg
                // or the report, and they do not set isNoErr.
                if (htUc[sItem.sCode] != null) {
                    sUc = (StockItemUc)htUc[sItem.sCode];
                    isNoErr = true;
                    string strSell = "";
                    if (sUc.sLink.btnDirect.Text == "売") {
                        strSell = "【売】";
                    }

                    string url2ch = "";
                    // Shows the two ranks as "【rankTs,rank2Ch】", with a rank of 0 shown as "-".
                    // For example, 0 and 5 give "【-,5】". The text is then wrapped in a link keyed
                    // by the stock code.
                    if (sCom.si.rank2Ch > 0 || sCom.si.rankTs > 0) {
                        url2ch = "【" + sCom.si.rankTs + "," + sCom.si.rank2Ch + "】";
                        url2ch = url2ch.Replace("【0,", "【-,");
                        url2ch = url2ch.Replace(",0】", ",-】");
                        url2ch = " <a href=http://kabu-sokuhou.com/brand/item/code___" + sCom.si.sCode + " target=_blank>" + url2ch + "</a>";
                    }

                    string check1 = "";
                    if (sItem.check1) {
                        check1 = "[レ]";
                    }

                    // ギャップアップ時の前場現在値は、PTSのタイミングだと大きく狂いあてにならない。
                    // そこで、少し遅れて表示されたタイミングの値を現在値とする。
                    int curPrice = sCom.si.curPrice;
                    // The newest sample's price replaces curPrice whenever a sample exists. The
                    // live value is used only when there is no history.
                    if (0 < sCom.si.past.Count) {
                        curPrice = ((StockRate)sItem.past[sCom.si.past.Count - 1]).price;
                    }
                    string curPrTi = "<b><font size=\"+1\">" + Tool.curPriceAndDiff(curPrice, sCom.si.lastPrice) + "</font></b>";

                    // 選定理由と売買メモ
                    string temp = sItem.sCode + "," + sItem.sName + "%ENDANC%," + curPrTi + check1 + sItem.selection + "\r\n";
                    temp += Tool.replaceSpaceToReturn(sItem.myMemo, 45);
                    // Passes the day of the last market-open date so that Tool.emphasisNewsDate
                    // can mark text dated that day.
                    temp = Tool.emphasisNewsDate(temp, getLastMarketOpenDay().Day);
                    temp = temp.Trim() + "\r\n";

                    string dcStr = debtCreditStr(sItem.sCode, sCom.si.sType);

                    // 逆日歩
                    string strGyakuhibu = Tool.gyakuhibu(sItem.sCode, false) + dcStr.Trim();
                    // The leading comma is added only when there is text. An empty result
                    // therefore adds nothing to the mail title.
                    if (strGyakuhibu != "") {
                        strGyakuhibu = "," + strGyakuhibu;
                    }

                    // メール用の概略
                    mailTitleStocks += sItem.sName + strGyakuhibu + Tool.curPriceAndDiff(curPrice, sCom.si.lastPrice) + "、";

                    // 定型メッセージ
                    msg += sCom.topMsg + "\r\n";

                    // 詳細レポート作成エリアにアンカータグを入れて、項目のハイパーリンクが機能するようにする。
                    if (0 < cbbxEmergeReport.SelectedIndex) {
                        // 項目のTOP文字にリンクを付ける（直ぐ下にアンカータグを作ってやる）
                        msg += strSell + Tool.gyakuhibu(sItem.sCode, false) + url2ch + "<a name=top_" + ancTop + lblCounter + "><a href=#" + ancTop + sIndexTime + lblCounter + ">"
                            + temp.Replace("%ENDANC%", "</a>");
                    } else {
                        // 項目のTOP文字にリンクを付ける（直ぐ下にアンカータグを作ってやる）
                        msg += strSell + Tool.gyakuhibu(sItem.sCode, false) + url2ch
                            + temp.Replace("%ENDANC%", "");
                    }

                    // 不具合検出エリア
                    string strAgeTi = "";
                    string strHist;

                    // condClearDt was captured before the hit time was updated, so it is the
                    // previous hit. DateTime.MinValue means there was none, and the matching line
                    // is omitted.
                    TimeSpan baseSa = baseTime - sCom.si.firstOnList;

                    if (sCom.si.firstOnList != DateTime.MinValue) {
                        string strTi = Tool.timeBefore(baseSa, true);
                        strAgeTi = "【新規登録：" + strTi + "】";
                    }

                    baseSa = baseTime - sCom.condClearDt;
                    if (sCom.condClearDt != DateTime.MinValue) {
                        string strTi = Tool.timeBefore(baseSa, true);
                        strAgeTi += "【前回急騰急落：" + strTi + "】";
                    }
                    if (0 < strAgeTi.Length) {
                        strAgeTi += "\r\n";
                    }

                    strHist = "(履歴不足)";
                    // Needs at least two samples, because the volume difference is taken between
                    // the last two. The 25-day average and yesterday's volume are divided by 1000
                    // to show thousands.
                    if (1 < sCom.si.past.Count) {
                        int histAve = sUc.ave25PerformStocks / 1000;
                        int histYes = sUc.yestPerformStocks / 1000;
                        StockRate item2Bef = (StockRate)sItem.past[sItem.past.Count - 2];
                        StockRate item1Bef = (StockRate)sItem.past[sItem.past.Count - 1];
                        int diff = item1Bef.performStocks - item2Bef.performStocks;
                        if (doRequireMatsuiAccess()) {
                            strHist = "出来高" + item2Bef.performStocks + "@" + item2Bef.dt.ToString("HH:mm")
                                + "⇒" + item1Bef.performStocks + "@" + item1Bef.dt.ToString("HH:mm")
                                + " 差=" + diff
                                    + " 25日高値=" + sUc.high25Price
                                    + " 前日出来(千)=" + histYes;
                        } else {
                            strHist = "";
                        }

                        // Appends one row to report/EmergeHist.csv in Shift_JIS. The column header
                        // is written only on the first row of the process, because
                        // IsEmergingFirstForCsv is cleared at that point. The path is relative to
                        // the working directory, and StreamWriter throws if the report folder does
                        // not exist.
                        if (WelnovoOnly && doRequireMatsuiAccess()) {
                            string emPath = "report/" + "EmergeHist.csv";
                            string strFirst = "";
                            if (IsEmergingFirstForCsv) {
                                IsEmergingFirstForCsv = false;
                                strFirst = "日時,コード,名称,種別,時価総額,単位,25日平均,25日高値,25日出来(千),前日出来(千)"
                                    + ",前回値,前回出来,前回時刻,現値,現出来,現時刻\r\n";
                            }
                            int hist25ave = (int)sUc.ave25price;
                            string outTxt = "";
                            outTxt += item1Bef.dt.ToShortDateString() + "-" + item1Bef.dt.ToShortTimeString();
                            outTxt += "," + sItem.sCode;
                            outTxt += "," + sItem.sName;
                            outTxt += "," + sItem.sType;
                            outTxt += "," + sItem.marketCap;
                            outTxt += "," + sItem.sUnit;
                            outTxt += "," + hist25ave;
                            outTxt += "," + sUc.high25Price;
                            outTxt += "," + histAve;
                            outTxt += "," + histYes;
                            outTxt += "," + item2Bef.price;
                            outTxt += "," + item2Bef.performStocks;
                            outTxt += "," + item2Bef.dt.ToString("HH:mm");
                            outTxt += "," + item1Bef.price;
                            outTxt += "," + item1Bef.performStocks;
                            outTxt += "," + item1Bef.dt.ToString("HH:mm");
                            StreamWriter sw = new StreamWriter(
                                emPath,
                                true, System.Text.Encoding.GetEncoding("Shift_JIS"));
                            sw.WriteLine(strFirst + outTxt);
                            sw.Close();
                        }
                    }

                    // The history may still be null when no volume option was chosen. It is
                    // fetched here because detailStockInfo needs it.
                    if (sUc.sHist == null) {
                        sUc.sHist = Tool.yahooHistory(sItem, DateTime.Now, MarketStatus, 3);
                    }
                    string shQA = strAgeTi + sItem.sType + Tool.getStopData(sItem.sCode) + " " + strHist + "\r\n"
                       + detailStockInfo(sItem.sCode, ref sItem, sUc.sHist, false);
                    msg += shQA;

                    // 空行を入れてみる。
                    msg += "\r\n";


                    // Report index 0 means plain message only. Any higher index adds an HTML
                    // section per stock, with previous and next links built from lblCounter-1 and
                    // lblCounter+1.
                    if (0 < cbbxEmergeReport.SelectedIndex) {
                        // 各個包みタグ。
                        strRep += "\r\n<hr>\r\n";

                        // ハイパーリンク：前ページ用の編集
                        strRep += "<a name=" + ancTop + sIndexTime + lblCounter + ">\r\n";
                        strRep += "<a href=#" + ancTop + sIndexTime + (lblCounter - 1) + ">前<========================</a>------";

                        // ハイパーリンク：累計
                        strRep += lblCounter + "/%TOTAL%--<a href=#top_" + ancTop + lblCounter + ">見出しへ</a>";

                        // ハイパーリンク：次ページ用の編集
                        strRep += "-----<a href=#" + ancTop + sIndexTime + (lblCounter + 1) + ">========================>次</a>\r\n";

                        // トップのメッセージから編集
                        strRep += sCom.topMsg + "\r\n";

                        strRep += strSell + Tool.gyakuhibu(sItem.sCode, false) + url2ch
                            + temp.Replace("%ENDANC%", "");

                        strRep += shQA;

                        lblCounter += 1;

                        // チャートによる定性チェック。
                        if (cbbxEmergeReport.SelectedIndex == 1) {
                            string dtk = DateTime.Now.ToString("HHmmss");
                            strRep += "<img src=\"http://chart.yahoo.co.jp/?code=" + sItem.sCode + ".T&tm=1d&refresh=" + dtk + "\" width=280>";
                            strRep += "<img src=\"http://www.kabudragon.com/chart/s=" + sItem.sCode + "/volb=1/ichimoku=1/e=000000.png\" width=480>\r\n";
                        }

                        // シグナル数による「指値修正書き込みメール」の編集。
                        if (ckbxDoEmail.Checked && Cfg.smtpAccount.Length > 0) {
                            string subject1 = "[ATF]ML";
                            // The subject prefix depends on whether the scanned table is ItemHt
                            // itself. The price is targetPrice, labelled 修正 when it is above 0;
                            // when it is 0, the current price is used and the label stays 新規.
                            if (ht == ItemHt) {
                                subject1 = "[ATF]AL";
                            }
                            int pr = sItem.targetPrice;
                            string typeStr = "新規";
                            if (pr > 0) {
                                typeStr = "修正";
                            }
                            if (pr == 0) {
                                pr = sItem.curPrice;
                            }
                            string subject = subject1 + "／" + sItem.sCode + "／" + sItem.sName + "／／" + sUc.sLink.btnDirect.Text + "／" + pr.ToString();
                            // メール発行ページから編集
                            strRep += "<a href=mailto:" + Cfg.smtpAccount + "?subject=" + subject + ">" + sUc.sLink.btnDirect.Text + "指値(" + pr.ToString() + "円)" + typeStr + "設定メールコマンドの発行</a>\r\n";
                        }

                        // Indexes 2 and 3 override the caller's detailMode with 1 and 2, and
                        // append a full report through Tool.createReport. This is the slow path,
                        // so progress is logged for each item.
                        if (1 < cbbxEmergeReport.SelectedIndex) {
                            if (cbbxEmergeReport.SelectedIndex == 2) {
                                detailMode = 1;
                            } else if (cbbxEmergeReport.SelectedIndex == 3) {
                                detailMode = 2;
                            }

                            printStatus(PrintMode.Nml, "[" + trueCounter + "/" + itemsCount + "]詳細レポート作成中" + sItem.sCode + "," + sItem.sName);
                            Tool.createReport(sItem.sCode, getRealMatsuiMyCode(), sItem, sUc.sHist, true, detailMode, ref strRep, this);
                        }
                    }
                }
            }
            if (0 < cbbxEmergeReport.SelectedIndex) {
                // lblCounter starts at 1 and is incremented after each report section, so
                // lblCounter-1 is the number of sections written.
                msgWithReport += strRep.Replace("%TOTAL%", (lblCounter - 1).ToString());
            }

            // Strips HTML tags from the mail title with a non-greedy match, so each tag is removed
            // separately and the text between tags is kept.
            mailTitleStocks = System.Text.RegularExpressions.Regex.Replace(mailTitleStocks, "<.*?>", string.Empty);
            printStatus("急騰急落レポート作成終了");
            return isNoErr;
        }
        #endregion

        #region チェックボタン「シグナル」イベントチェック条件パラメータ合わせる処理たち
        /// <summary>
        /// Example: a value of 1 shows "↓3回前の監視より" (the value plus 2).
        /// </summary>
        private void nudEmergeNumBefore_ValueChanged(object sender, EventArgs e) {
            lblNumBefore2.Text = "↓" + (nudEmergeNumBefore.Value + 2) + "回前の監視より";
        }
        /// <summary>
        /// Maps a v1 selection index to its v2 index. Indexes not listed map to themselves, for
        /// example 10 stays 10. Some pairs share a target: both 7 and 8 map to 6, and both 16 and
        /// 17 map to 15.
        /// </summary>
        private int emergeGapIndexV1ToV2(int v1Index) {
            int v2Index = v1Index;
            if (v1Index == 6) {
                v2Index = 5;
            } else if (v1Index == 7) {
                v2Index = 6;
            } else if (v1Index == 8) {
                v2Index = 6;
            } else if (v1Index == 9) {
                v2Index = 7;
            } else if (v1Index == 15) {
                v2Index = 14;
            } else if (v1Index == 16) {
                v2Index = 15;
            } else if (v1Index == 17) {
                v2Index = 15;
            } else if (v1Index == 18) {
                v2Index = 16;
            }
            return v2Index;
        }
        /// <summary>
        /// Same kind of mapping for the peak list. For example, 15 and 16 both give 14, 27 and 28
        /// both give 25, and any index not listed is returned unchanged.
        /// </summary>
        private int emergePeakIndexV1ToV2(int v1Index) {
            int v2Index = v1Index;
            if (v1Index == 14) {
                v2Index = 13;
            } else if (v1Index == 15) {
                v2Index = 14;
            } else if (v1Index == 16) {
                v2Index = 14;
            } else if (v1Index == 17) {
                v2Index = 15;
            } else if (v1Index == 18) {
                v2Index = 15;
            } else if (v1Index == 24) {
                v2Index = 23;
            } else if (v1Index == 25) {
                v2Index = 24;
            } else if (v1Index == 26) {
                v2Index = 24;
            } else if (v1Index == 27) {
                v2Index = 25;
            } else if (v1Index == 28) {
                v2Index = 25;
            }
            return v2Index;
        }
        #endregion


        #region チェックボタン「新規登録順監視」共通処理
        /// <summary>
        /// Returns false when nothing is reported, and also when the newest stock in the sorted
        /// list was first listed 2 or more minutes ago. baseTime is taken by value here, so the
        /// market-closed override stays local.
        /// </summary>
        private bool checkEmergingNewRegStocks(
            Hashtable ht, 
            Hashtable htUc,
            int detailMode, 
            string ancTop, 
            DateTime baseTime, 
            ref string msg, 
            ref string msgWithReport) {
            bool isNoErr = false;

            // When the market is closed, ages are measured from 15:00 on the last-used date, so
            // the 30-minute window applies to that moment.
            if (!IsMarketOpen) baseTime = new DateTime(Cfg.lastUsed.Year, Cfg.lastUsed.Month, Cfg.lastUsed.Day, 15, 0, 0);
            printStatus("新規登録順チェック開始");

            // 環境１監視データを現在の監視データ画面ソートの順序に乗せ換える。
            locateStocks(ht, htUc, false, 0, "");

            // リストコントロールの定義
            List<StockCompare2> ItemSortLs = new List<StockCompare2>();

            // レポートを追記して完成させる。
            string strRep = "";

            // 前回監視時刻（前回抽出日:15時00分のため。日付を取っておく命令がないんかな。）
            int nLast0000 = int.MinValue;
            StockItem sItem0000 = (StockItem)ItemHt["0000"];
            if (sItem0000 != null && 0 < sItem0000.past.Count) {
                nLast0000 = sItem0000.past.Count - 1;
                ((StockRate)sItem0000.past[nLast0000]).dt.ToString("HH:mm ");
            }

            // 新規登録順にソートし直す。
            // stock item.
            foreach (StockItem sItem in ht.Values) {
                // sort key.
                StockCompare2 sCom = new StockCompare2();
                sCom.si = sItem;
                sCom.rate = double.MinValue;
                sCom.siuc = null;
                // A missing control entry pops up a message box and leaves siuc null. The stock
                // can still be ranked, but the report loop skips it.
                if (htUc[sItem.sCode] != null) {
                    sCom.siuc = (StockItemUc)htUc[sItem.sCode];
                } else {
                    MessageBox.Show("htUc[sItem.sCode] == null");
                }

                // 出来高判断のため、25日高値を取って来ておく。
                if (0 < cbbxEmergePsMagRate.SelectedIndex && sCom.siuc != null && sCom.siuc.high25Price <= 0) {
                    if (sCom.siuc.sHist == null) {
                        sCom.siuc.sHist = Tool.yahooHistory(sItem, DateTime.Now, MarketStatus, 3);
                        printStatus(PrintMode.Nml, "出来高比較のためYahoo株価推移を取得しています。" + sItem.sCode + "," + sItem.sName);
                    }
                    int histDays = 25;
                    int histCnt = 0;
                    double histWk = 0;
                    double histMax = double.MinValue;
                    double histMin = double.MaxValue;
                    Tool.calcHistStat(sCom.siuc.sHist, sItem.sCode, sItem.sName, ref histDays
                        , ref sCom.siuc.ave25PerformStocks
                        , ref histCnt, ref histMax, ref histMin, ref sCom.siuc.ave25price, ref histWk, ref sCom.siuc.yestPerformStocks
                        , ref histCnt, ref histWk, ref histWk, ref histWk);
                    sCom.siuc.nSample = histDays;
                    sCom.siuc.high25Price = (int)histMax;
                }

                // The age in minutes is the primary sort key. A firstOnList of DateTime.MinValue
                // gives a very large age, which the 30-minute filter below excludes.
                TimeSpan baseSa = baseTime - sItem.firstOnList;
                sCom.rate = baseSa.TotalMinutes;

                double maxTimeSa = 30; // 分。
                // Only stocks listed within the last 30 minutes are ranked. All others are left
                // out of the report.
                if (sCom.rate <= maxTimeSa) {
                    // ランキングの順序を取得する。
                    int ranking = 99;
                    // Uses the better (smaller) of the two positive ranks, or the only positive
                    // one. When neither rank is positive, it falls back to 99.
                    if (sItem.rank2Ch > 0 && sItem.rankTs > 0) {
                        ranking = Math.Min(sItem.rank2Ch, sItem.rankTs);
                    } else if (sItem.rank2Ch > 0) {
                        ranking = sItem.rank2Ch;
                    } else if (sItem.rankTs > 0) {
                        ranking = sItem.rankTs;
                    }

                    // 10秒で出来る差は超えないと思われ。
                    sCom.rate *= 100;
                    sCom.rate += ranking;

                    // ギャップが大きいほうが溜まるのが遅くなるはず。
                    int curPrice = sItem.curPrice;
                    if (0 < sItem.past.Count) {
                        curPrice = ((StockRate)sItem.past[sItem.past.Count - 1]).price;
                    }
                    // A larger rise lowers the last term of the key, so among otherwise equal
                    // stocks the bigger gap sorts first.
                    double upDnRate = (double)(curPrice - sItem.lastPrice) / (double)(sItem.lastPrice);
                    sCom.rate *= 1000;
                    sCom.rate += 500 - upDnRate * 10;

                    ItemSortLs.Add(sCom);
                }
            }
            // ソートする
            ItemSortLs.Sort((sc1, sc2) => { return sc1.rate.CompareTo(sc2.rate); });

            printStatus("新規登録順レポート作成開始");
            int itemsCount = ItemSortLs.Count;
            int trueCounter = 0;
            int lblCounter = 1;
            string sIndexTime = DateTime.Now.ToString("yyyyMMddHHmm");
            foreach (StockCompare2 sCom in ItemSortLs) {
                // Logs each stock's age in whole minutes and its registration times before it is
                // processed.
                printStatus("時間：" + (int)(baseTime - sCom.si.firstOnList).TotalMinutes + "前,初登録日時=" + sCom.si.firstOnList + ",最終登録日時=" + sCom.si.lastOnList + "," + sCom.si.sCode + "," + sCom.si.sName);

                trueCounter += 1;
                StockItem sItem = sCom.si;
                StockItemUc sUc = null;
                if (htUc[sItem.sCode] != null) {
                    sUc = (StockItemUc)htUc[sItem.sCode];
                    isNoErr = true;
                    string strSell = "";
                    if (sUc.sLink.btnDirect.Text == "売") {
                        strSell = "【売】";
                    }

                    string url2ch = "";
                    if (sCom.si.rank2Ch > 0 || sCom.si.rankTs > 0) {
                        url2ch = "【" + sCom.si.rankTs + "," + sCom.si.rank2Ch + "】";
                        url2ch = url2ch.Replace("【0,", "【-,");
                        url2ch = url2ch.Replace(",0】", ",-】");
                        url2ch = " <a href=http://kabu-sokuhou.com/brand/item/code___" + sCom.si.sCode + " target=_blank>" + url2ch + "</a>";
                    }

                    string check1 = "";
                    if (sItem.check1) {
                        check1 = "[レ]";
                    }

                    // ギャップアップ時の前場現在値は、PTSのタイミングだと大きく狂いあてにならない。
                    // そこで、少し遅れて表示されたタイミングの値を現在値とする。
                    int curPrice = sCom.si.curPrice;
                    if (0 < sCom.si.past.Count) {
                        curPrice = ((StockRate)sItem.past[sCom.si.past.Count - 1]).price;
                    }
                    string curPrTi = "<b><font size=\"+1\">" + Tool.curPriceAndDiff(curPrice, sCom.si.lastPrice) + "</font></b>";

                    // 選定理由と売買メモ
                    string temp = sItem.sCode + "," + sItem.sName + "%ENDANC%," + curPrTi + check1 + sItem.selection + "\r\n";
                    temp += Tool.replaceSpaceToReturn(sItem.myMemo, 45);
                    temp = Tool.emphasisNewsDate(temp, getLastMarketOpenDay().Day);
                    temp = temp.Trim() + "\r\n";


                    if (0 < cbbxEmergeReport.SelectedIndex) {
                        // 項目のTOP文字にリンクを付ける（直ぐ下にアンカータグを作ってやる）
                        msg += strSell + Tool.gyakuhibu(sItem.sCode, false) + url2ch + "<a name=top_" + ancTop + lblCounter + "><a href=#" + ancTop + sIndexTime + lblCounter + ">"
                            + temp.Replace("%ENDANC%", "</a>");
                    } else {
                        // 項目のTOP文字にリンクを付ける（直ぐ下にアンカータグを作ってやる）
                        msg += strSell + Tool.gyakuhibu(sItem.sCode, false) + url2ch
                            + temp.Replace("%ENDANC%", "");
                    }

                    // 不具合検出エリア
                    string strAgeTi = "";
                    string strHist;

                    TimeSpan baseSa = baseTime - sCom.si.firstOnList;
                    // Because the list is sorted by age, a first item 2 or more minutes old means
                    // there is no fresh registration. The loop stops and false is returned, but
                    // that item's headline has already been added to msg.
                    if (2 <= baseSa.TotalMinutes) {
                        if (trueCounter == 1) {
                            isNoErr = false;                        
                            break;
                        }
                    }

                    if (sCom.si.firstOnList != DateTime.MinValue) {
                        string strTi = Tool.timeBefore(baseSa, true);
                        strAgeTi = "【新規登録：" + strTi + "】\r\n";
                    }

                    strHist = "(履歴不足)";
                    // One sample is enough here. The 25-day high and yesterday's volume are shown
                    // only when a volume option is chosen.
                    if (0 < sCom.si.past.Count) {
                        int histYes = sUc.yestPerformStocks / 1000;
                        StockRate item1Bef = (StockRate)sItem.past[sItem.past.Count - 1];
                        if (0 < cbbxEmergePsMagRate.SelectedIndex) {
                            strHist = " 25日高値=" + sUc.high25Price
                                + " 前日出来高(千)=" + histYes;
                        } else {
                            strHist = "";
                        }
                    }

                    if (sUc.sHist == null) {
                        sUc.sHist = Tool.yahooHistory(sItem, DateTime.Now, MarketStatus, 3);
                    }
                    // Unlike the surge report, the age and detail block comes before the headline
                    // in each report section.
                    string shQA = strAgeTi + sItem.sType + " " + strHist + "\r\n"
                       + detailStockInfo(sItem.sCode, ref sItem, sUc.sHist, false) + "\r\n";
                    msg += shQA;
                    msg += "\r\n";

                    if (0 < cbbxEmergeReport.SelectedIndex) {
                        // 各個包みタグ。
                        strRep += "\r\n<hr>\r\n";

                        // ハイパーリンク：前ページ用の編集
                        strRep += "<a name=" + ancTop + sIndexTime + lblCounter + ">\r\n";
                        strRep += "<a href=#" + ancTop + sIndexTime + (lblCounter - 1) + ">前<========================</a>------";

                        // ハイパーリンク：累計
                        strRep += lblCounter + "/%TOTAL%--<a href=#top_" + ancTop + lblCounter + ">見出しへ</a>";

                        // ハイパーリンク：次ページ用の編集
                        strRep += "-----<a href=#" + ancTop + sIndexTime + (lblCounter + 1) + ">========================>次</a>\r\n";

                        strRep += shQA;
                        strRep += strSell + Tool.gyakuhibu(sItem.sCode, false) + url2ch
                            + temp.Replace("%ENDANC%", "");

                        lblCounter += 1;

                        // チャートによる定性チェック。
                        if (cbbxEmergeReport.SelectedIndex == 1) {
                            string dtk = DateTime.Now.ToString("HHmmss");
                            strRep += "<img src=\"http://chart.yahoo.co.jp/?code=" + sItem.sCode + ".T&tm=1d&refresh=" + dtk + "\" width=280>";
                            strRep += "<img src=\"http://www.kabudragon.com/chart/s=" + sItem.sCode + "/volb=1/ichimoku=1/e=000000.png\" width=480>\r\n";
                        }

                        // シグナル数による「指値修正書き込みメール」の編集。
                        if (ckbxDoEmail.Checked && Cfg.smtpAccount.Length > 0) {
                            string subject1 = "[ATF]ML";
                            if (ht == ItemHt) {
                                subject1 = "[ATF]AL";
                            }
                            int pr = sItem.targetPrice;
                            string typeStr = "新規";
                            if (pr > 0) {
                                typeStr = "修正";
                            }
                            if (pr == 0) {
                                pr = sItem.curPrice;
                            }
                            string subject = subject1 + "／" + sItem.sCode + "／" + sItem.sName + "／／" + sUc.sLink.btnDirect.Text + "／" + pr.ToString();
                            // メール発行ページから編集
                            strRep += "<a href=mailto:" + Cfg.smtpAccount + "?subject=" + subject + ">" + sUc.sLink.btnDirect.Text + "指値(" + pr.ToString() + "円)" + typeStr + "設定メールコマンドの発行</a>\r\n";
                        }

                        if (1 < cbbxEmergeReport.SelectedIndex) {
                            if (cbbxEmergeReport.SelectedIndex == 2) {
                                detailMode = 1;
                            } else if (cbbxEmergeReport.SelectedIndex == 3) {
                                detailMode = 2;
                            }

                            printStatus(PrintMode.Nml, "[" + trueCounter + "/" + itemsCount + "]詳細レポート作成中" + sItem.sCode + "," + sItem.sName);
                            Tool.createReport(sItem.sCode, getRealMatsuiMyCode(), sItem, sUc.sHist, true, detailMode, ref strRep, this);
                        }
                    } else {
                        // The counter also advances when no report is built, so the 100-item cap
                        // below applies in both modes.
                        lblCounter += 1;
                    }
                    // The loop stops after the 100th item. The note then reports a count of 101.
                    if (100 < lblCounter) {
                        msg += "銘柄が" + lblCounter + "件を超えました。\r\n";
                        break;
                    }
                }
            }
            // %TOTAL% is filled in with the number of processed items, lblCounter-1.
            if (0 < cbbxEmergeReport.SelectedIndex) {
                msgWithReport += strRep.Replace("%TOTAL%", (lblCounter - 1).ToString());
            }
            printStatus("新規登録順レポート作成終了");
            return isNoErr;
        }
        #endregion
    }
}
