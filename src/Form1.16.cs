namespace CheckStock
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Net.Mail;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;

    public partial class Form1 : Form
    {
        private bool isSomeThreadWorking_v2()
        {
            // The pool is busy while any of the sixteen worker slots still reports isWorking; only
            // when all are idle are the collected prices copied into the stock items.
            bool flag = ((((((((((((((this.ThreadParam1.isWorking || this.ThreadParam2.isWorking) || this.ThreadParam3.isWorking) || this.ThreadParam4.isWorking) || this.ThreadParam5.isWorking) || this.ThreadParam6.isWorking) || this.ThreadParam7.isWorking) || this.ThreadParam8.isWorking) || this.ThreadParam9.isWorking) || this.ThreadParam10.isWorking) || this.ThreadParam11.isWorking) || this.ThreadParam12.isWorking) || this.ThreadParam13.isWorking) || this.ThreadParam14.isWorking) || this.ThreadParam15.isWorking) || this.ThreadParam16.isWorking;
            if (!flag && (this.ThreadProcList != null))
            {
                if (this.ThreadProcList.lCodes == null)
                {
                    return flag;
                }
                bool flag2 = true;
                int num = 0;
                // Copying waits until every queued item has been marked as fetched by a worker, so
                // a half-finished round never leaves some items updated and others not.
                foreach (StockRealtime realtime in this.ThreadProcList.lCodes)
                {
                    if (!realtime.si._gotBackground)
                    {
                        flag2 = false;
                    }
                    else
                    {
                        num++;
                    }
                }
                if (flag2)
                {
                    // The time-line number is the last index of the "0000" entry's past, or -1
                    // when that entry is missing or has no history, so every sample in one round
                    // shares the same slot.
                    int num2 = -1;
                    StockItem item = (StockItem)this.ItemHt["0000"];
                    if ((item != null) && (0 < item.past.Count))
                    {
                        num2 = item.past.Count - 1;
                    }
                    foreach (StockRealtime realtime2 in this.ThreadProcList.lCodes)
                    {
                        // All four prices at zero means the fetch produced nothing; the item keeps
                        // its previous values and only an error is printed.
                        if (((realtime2.curPrice == 0) && (realtime2.startPrice == 0)) && ((realtime2.highPrice == 0) && (realtime2.lowPrice == 0)))
                        {
                            this.printStatus(PrintMode.Err, realtime2.si.sCode + "," + realtime2.si.sName + "の現在価格は寄り付かない、取引がない、ネットワークエラー等により更新できませんでした");
                        }
                        else
                        {
                            realtime2.si.curPrice = realtime2.curPrice;
                            realtime2.si.startPrice = realtime2.startPrice;
                            realtime2.si.highPrice = realtime2.highPrice;
                            realtime2.si.lowPrice = realtime2.lowPrice;
                            realtime2.si.performStocks = realtime2.performStocks;
                            // History samples are added only while the market is open, so
                            // refreshes outside trading hours update the displayed prices without
                            // growing the past list.
                            if (this.IsMarketOpen)
                            {
                                StockRate item2 = new StockRate();
                                item2.dt = this.DtNow;
                                item2.price = realtime2.curPrice;
                                item2.performStocks = realtime2.performStocks;
                                item2.timeLineNo = num2;
                                realtime2.si.past.Add(item2);
                            }
                        }
                        // The flag is cleared for every item, including failed ones, so the next
                        // round's completion check starts again from false.
                        realtime2.si._gotBackground = false;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Worker loop: each pass claims one unclaimed item under MxProcList, fetches its price
        /// outside the lock, then marks it fetched. It ends when no unclaimed item is left or
        /// doStop is set.
        /// </summary>
        public void Worker_GetPriceFromNetwork_v2(object obj)
        {
            ThreadParam tp = (ThreadParam)obj;
            tp.nProc_V2 = 0;
            while (true)
            {
                StockRealtime item = null;
                try
                {
                    // The claim must happen under the mutex because all workers share the same
                    // lCodes list; without it two threads could take the same item.
                    MxProcList.WaitOne();
                    foreach (StockRealtime realtime2 in tp.lCodes)
                    {
                        if (!realtime2.processStarted)
                        {
                            item = realtime2;
                            realtime2.processStarted = true;
                            break;
                        }
                    }
                    tp.nProc_V2++;
                }
                finally
                {
                    MxProcList.ReleaseMutex();
                }
                // The stop check comes after the claim, so an item claimed on this pass is left
                // marked as started but never fetched.
                if (tp.doStop)
                {
                    Console.WriteLine("バックグラウンド処理を中止しました：" + tp.ThreadId);
                    break;
                }
                if (item == null)
                {
                    Console.WriteLine("バックグラウンド処理が完了しました：" + tp.ThreadId);
                    break;
                }
                int num = 0;
                if (tp.useMatsuiMyCode != "")
                {
                    // A non-empty broker code selects the broker price source, which also fills
                    // sType; otherwise the Yahoo source is used.
                    this.getRealTimePriceFromMatsui(item.si.sCode, ref item.si.sType, ref item.curPrice, ref num, ref item.startPrice, ref item.highPrice, ref item.lowPrice, ref item.performStocks);
                }
                else
                {
                    Tool.getRealTimePriceFromYahoo(item.si.sCode, ref item.curPrice, ref num, ref item.startPrice, ref item.highPrice, ref item.lowPrice, ref item.performStocks);
                }
                if (tp.debugMode)
                {
                    double num2 = DateTime.Now.Second;
                    // Debug mode scales the price by 0.95 plus seconds/600, so second 0 gives 95%
                    // and second 59 gives about 104.8% of the fetched price.
                    item.curPrice = (int)(item.curPrice * (0.949999988079071 + (num2 / 600.0)));
                }
                if (item.curPrice == 0)
                {
                    // A zero price sets _nState1 to 1 only if it was 0, keeping any other non-zero
                    // state; a successful fetch resets it to 0.
                    if (item.si._nState1 == 0)
                    {
                        item.si._nState1 = 1;
                    }
                    Console.WriteLine(tp.ThreadId + "：" + item.si.sCode + "," + item.si.sName + "の現在価格を収集できませんでした。");
                }
                else
                {
                    item.si._nState1 = 0;
                }
                item.si._gotBackground = true;
            }
            // Completion is reported on the UI thread through Invoke. isWorking is cleared only
            // when the worker was not stopped.
            this.Invoke((MethodInvoker)delegate() {
                if (!tp.doStop)
                {
                    TimeSpan span = (TimeSpan)(DateTime.Now - tp.startDt);
                    this.printStatus(string.Concat(new object[] { tp.nProc_V2, "件の銘柄について、リアルタイム情報の更新をしました。(ThreadId=", tp.ThreadId, "、", span.TotalSeconds.ToString("0.#"), "秒)" }));
                    tp.isWorking = false;
                }
            });
        }

        /// <summary>
        /// Starts one refresh round: rebuilds all sixteen slots, queues every item except "0000"
        /// from both tables, and starts the chosen number of workers over one shared list.
        /// </summary>
        private void addTimeLineNoToItemAndCheckData_v2(DateTime dtNow)
        {
            this.ArrThreadParam[0] = this.ThreadParam1 = new ThreadParam();
            this.ArrThreadParam[1] = this.ThreadParam2 = new ThreadParam();
            this.ArrThreadParam[2] = this.ThreadParam3 = new ThreadParam();
            this.ArrThreadParam[3] = this.ThreadParam4 = new ThreadParam();
            this.ArrThreadParam[4] = this.ThreadParam5 = new ThreadParam();
            this.ArrThreadParam[5] = this.ThreadParam6 = new ThreadParam();
            this.ArrThreadParam[6] = this.ThreadParam7 = new ThreadParam();
            this.ArrThreadParam[7] = this.ThreadParam8 = new ThreadParam();
            this.ArrThreadParam[8] = this.ThreadParam9 = new ThreadParam();
            this.ArrThreadParam[9] = this.ThreadParam10 = new ThreadParam();
            this.ArrThreadParam[10] = this.ThreadParam11 = new ThreadParam();
            this.ArrThreadParam[11] = this.ThreadParam12 = new ThreadParam();
            this.ArrThreadParam[12] = this.ThreadParam13 = new ThreadParam();
            this.ArrThreadParam[13] = this.ThreadParam14 = new ThreadParam();
            this.ArrThreadParam[14] = this.ThreadParam15 = new ThreadParam();
            this.ArrThreadParam[15] = this.ThreadParam16 = new ThreadParam();
            // Four workers by default; two in non-Share mode, or in Share mode when the key check
            // returns 0; WelnovoOnly forces four in every case.
            int num = 4;
            int num2 = SyneVio.SyneVio.isGoodRLicenseKey(this.CnfApp.lcsKey);
            if (this.ExecuteMode == ExeMode.Share)
            {
                if (num2 == 0)
                {
                    num = 2;
                }
            }
            else
            {
                num = 2;
            }
            if (this.WelnovoOnly)
            {
                num = 4;
            }
            this.ThreadProcList = new ThreadProcessList();
            this.ThreadProcList.lCodes = new List<StockRealtime>();
            foreach (StockItem item in this.ItemHt.Values)
            {
                if (item.sCode != "0000")
                {
                    item._gotBackground = false;
                    this.addPriceToStockItemIfNotExist(dtNow, item, this.ThreadProcList.lCodes);
                }
            }
            foreach (StockItem item2 in this.ItemHtExtracted.Values)
            {
                if (item2.sCode != "0000")
                {
                    item2._gotBackground = false;
                    this.addPriceToStockItemIfNotExist(dtNow, item2, this.ThreadProcList.lCodes);
                }
            }
            // All slots are filled before any thread starts, so no worker sees a half-set
            // parameter.
            for (int i = 0; i < num; i++)
            {
                this.ArrThreadParam[i].ThreadId = i + 1;
                this.ArrThreadParam[i].isWorking = true;
                this.ArrThreadParam[i].lCodes = this.ThreadProcList.lCodes;
                this.ArrThreadParam[i].debugMode = this.DebugMode;
                this.ArrThreadParam[i].useMatsuiMyCode = this.getRealMatsuiMyCode();
                this.ArrThreadParam[i].startDt = DateTime.Now;
            }
            for (int j = 0; j < num; j++)
            {
                Thread thread = new Thread(new ParameterizedThreadStart(this.Worker_GetPriceFromNetwork_v2));
                thread.Start(this.ArrThreadParam[j]);
            }
            this.setDataToGraph(true);
        }

        private bool processMailCommand()
        {
            string str = this.MSettings.checkPopSettings();
            if (str != null)
            {
                this.printStatus(PrintMode.ErrMsgBox, str);
                return false;
            }
            // Mail is read with subject prefix "[ATF]"; LastMessageId is passed by ref so messages
            // already handled are not read again.
            ArrayList list = Tool.receiveMailCommand(this.Cfg.pop3Server, this.Cfg.pop3Port, this.Cfg.pop3DoRequireSsl, this.Cfg.pop3Account, PasswordEncoder.Decrypt(this.Cfg.pop3PwEncrypt, "PASSWORD_KEY_PLACEHOLDER"), 0x3e8, "[ATF]", ref this.Cfg.LastMessageId, this);
            if (list == null)
            {
                return false;
            }
            // Returns false both on a read failure and when there are no new commands; no result
            // mail is sent then.
            if (list.Count == 0)
            {
                return false;
            }
            string str2 = "";
            for (int i = 0; i < list.Count; i++)
            {
                // The list is walked from its last entry to its first.
                string subject = (string)list[(list.Count - i) - 1];
                string str3 = "コマンド処理は成功しました。";
                bool flag = false;
                // After conversion to half-width, a subject must split on the full-width slash
                // into exactly six fields: selector, code, name, memo, buy/sell, target price.
                string[] strArray = Tool.abc123ToHankaku(subject).Split(new char[] { '／' });
                if (strArray.Length == 6)
                {
                    try
                    {
                        // The code only has to parse as an integer; the original text, not the
                        // number, is used as the key.
                        int.Parse(strArray[1]);
                    }
                    catch
                    {
                        str3 = "銘柄コードが誤っています。コマンド処理が失敗しました。";
                        flag = true;
                    }
                }
                else
                {
                    str3 = "スラッシュ（／）数が合っていません。コマンド処理が失敗しました。";
                    flag = true;
                }
                if (!flag)
                {
                    StockItem item = null;
                    // "AL" targets ItemHt, "ML" targets ItemHtExtracted, and an empty selector
                    // looks in ItemHt then ItemHtExtracted. A missing item is added under the
                    // given name. Any other selector finds no item and the command fails.
                    if (strArray[0] == "AL")
                    {
                        item = (StockItem)this.ItemHt[strArray[1]];
                        if (item == null)
                        {
                            this.updateHashTable(this.ItemHt, this.DtNow, false, strArray[1], strArray[2], 0, null);
                            item = (StockItem)this.ItemHt[strArray[1]];
                        }
                    }
                    else if (strArray[0] == "ML")
                    {
                        item = (StockItem)this.ItemHtExtracted[strArray[1]];
                        if (item == null)
                        {
                            this.updateHashTable(this.ItemHtExtracted, this.DtNow, false, strArray[1], strArray[2], 0, null);
                            item = (StockItem)this.ItemHtExtracted[strArray[1]];
                        }
                    }
                    else if (strArray[0] == "")
                    {
                        item = (StockItem)this.ItemHt[strArray[1]];
                        if (item == null)
                        {
                            item = (StockItem)this.ItemHtExtracted[strArray[1]];
                            if (item == null)
                            {
                                this.updateHashTable(this.ItemHtExtracted, this.DtNow, false, strArray[1], strArray[2], 0, null);
                                item = (StockItem)this.ItemHtExtracted[strArray[1]];
                            }
                        }
                    }
                    if (item != null)
                    {
                        int num3;
                        if (strArray[5].Length > 0)
                        {
                            try
                            {
                                num3 = int.Parse(strArray[5]);
                            }
                            catch
                            {
                                str3 = "指値が解釈できません。コマンド処理が失敗しました。";
                                flag = true;
                                num3 = -1;
                            }
                        }
                        else
                        {
                            // An empty price field means target 0, which also clears the sell
                            // flag.
                            num3 = 0;
                        }
                        // A negative parsed price is ignored without marking the command as
                        // failed.
                        if (!flag && (num3 >= 0))
                        {
                            item.targetPrice = num3;
                            if (num3 == 0)
                            {
                                item.isSell = false;
                            }
                        }
                        // The buy/sell field is applied after the price, so an explicit sell mark
                        // overrides the reset caused by a zero price.
                        if (!flag && (strArray[4].Length > 0))
                        {
                            if (strArray[4] == "売")
                            {
                                item.isSell = true;
                            }
                            else
                            {
                                item.isSell = false;
                            }
                        }
                        // The memo is prefixed only if that text is not already in the memo, so a
                        // repeated command does not duplicate it.
                        if ((!flag && (strArray[3].Length > 0)) && (item.myMemo.IndexOf(strArray[3]) < 0))
                        {
                            item.myMemo = strArray[3] + " " + item.myMemo;
                        }
                    }
                    else
                    {
                        str3 = "銘柄コードが見つかりません。コマンド処理が失敗しました。";
                        flag = true;
                    }
                }
                str2 = str2 + subject + "：" + str3 + "\r\n";
                if (flag)
                {
                    this.printStatus(PrintMode.Err, subject + "：" + str3);
                }
                else
                {
                    this.printStatus(PrintMode.Nml, subject + "：" + str3);
                }
            }
            // All results are HTML-encoded inside a pre block, so subjects containing markup are
            // shown as text.
            this.sendHtmlMail("■ATFメールコマンド処理結果", "<pre>" + HttpUtility.HtmlEncode(str2) + "</pre>", null);
            return true;
        }

        private string gakuhibuString(string gaku)
        {
            // An empty amount gives an empty string, so no marker is added.
            if (gaku == "")
            {
                return "";
            }
            return ("●" + gaku);
        }

        /// <summary>
        /// Builds both ratio history strings and returns a trend code: 1 rising, 2 falling, 0
        /// otherwise.
        /// </summary>
        private int makeTrushSellHistory(StockItem sItem, StockItemUc siuc)
        {
            string str = "<a href=http://atf-help.example/help/func.html#buySell target=_blank>貸借倍率</a>";
            // Null strings become empty so the Length and equality checks below cannot throw.
            if (sItem.trustBuyHist == null)
            {
                sItem.trustBuyHist = "";
            }
            if (sItem.trustSellHist == null)
            {
                sItem.trustSellHist = "";
            }
            if (sItem.trustSellDate == null)
            {
                sItem.trustSellDate = "";
            }
            if (sItem.trustSellDate2 == null)
            {
                sItem.trustSellDate2 = "";
            }
            if (sItem.trustSellDate3 == null)
            {
                sItem.trustSellDate3 = "";
            }
            if (sItem.trustSellDate4 == null)
            {
                sItem.trustSellDate4 = "";
            }
            if (sItem.trustSellDate5 == null)
            {
                sItem.trustSellDate5 = "";
            }
            int num = 0;
            double num2 = 0.0;
            double num3 = 0.0;
            double num4 = 0.0;
            if (siuc == null)
            {
                // Without a control a temporary one is created only to hold sHist for this
                // calculation.
                siuc = new StockItemUc();
            }
            Tool.historyWithCurrentUpdate(sItem, ref siuc.sHist, this.Cfg.lastUsed, this.MarketStatus);
            bool flag = (sItem.trustBuy1 == 0.0) && (sItem.trustBuy2 == 0.0) && ((sItem.trustBuy3 == 0.0) && (sItem.trustBuy4 == 0.0)) && (sItem.trustBuy5 == 0.0);
            bool flag2 = (sItem.trustSell1 == 0.0) && (sItem.trustSell2 == 0.0) && ((sItem.trustSell3 == 0.0) && (sItem.trustSell4 == 0.0)) && (sItem.trustSell5 == 0.0);
            if ((sItem.trustSellDate.Length == 0) && flag)
            {
                sItem.trustBuyHist = str + "：(データが取れていません。シグナル検出で取得できます。)";
            }
            else if (sItem.trustSellDate.Length > 0)
            {
                // If either the buy or the sell series is all zero, no ratio is printed.
                if (flag || flag2)
                {
                    sItem.trustBuyHist = str + "：全て0";
                }
                else
                {
                    // Five points are shown when the fifth date exists, four when only the fourth
                    // does, and fewer than four gives the not-enough-data text.
                    int num5 = 5;
                    if (sItem.trustSellDate5 == "")
                    {
                        num5 = 4;
                    }
                    if (sItem.trustSellDate4 == "")
                    {
                        sItem.trustBuyHist = str + "：(データが十分にありません)";
                    }
                    else
                    {
                        double num6 = 0.0;
                        if (num5 == 5)
                        {
                            sItem.trustBuyHist = str + "(" + Tool.getDayStrFromDateStr(sItem.trustSellDate5) + "⇒" + Tool.getDayStrFromDateStr(sItem.trustSellDate) + ")：";
                            sItem.trustBuyHist = sItem.trustBuyHist + Tool.makeSellBuyMagString(sItem.trustSellDate5, sItem.trustBuy5, sItem.trustSell5, ref num6) + "⇒";
                        }
                        else
                        {
                            sItem.trustBuyHist = str + "(" + Tool.getDayStrFromDateStr(sItem.trustSellDate4) + "⇒" + Tool.getDayStrFromDateStr(sItem.trustSellDate) + ")：";
                        }
                        sItem.trustBuyHist = (sItem.trustBuyHist + Tool.makeSellBuyMagString(sItem.trustSellDate4, sItem.trustBuy4, sItem.trustSell4, ref num6) + "⇒") + Tool.makeSellBuyMagString(sItem.trustSellDate3, sItem.trustBuy3, sItem.trustSell3, ref num4) + "⇒";
                        sItem.trustBuyHist = (sItem.trustBuyHist + Tool.makeSellBuyMagString(sItem.trustSellDate2, sItem.trustBuy2, sItem.trustSell2, ref num3) + "⇒") + Tool.makeSellBuyMagString(sItem.trustSellDate, sItem.trustBuy1, sItem.trustSell1, ref num2);
                    }
                }
            }
            int num7 = 0;
            int num8 = 0;
            string str2 = "<a href=http://atf-help.example/help/func.html#sellZan target=_blank>出来高貸株残高率</a>";
            if ((sItem.trustSellDate.Length == 0) && flag2)
            {
                sItem.trustSellHist = str2 + "：(データが取れていません。シグナル検出で取得できます。)";
            }
            else if (sItem.trustSellDate.Length > 0)
            {
                if (flag2)
                {
                    sItem.trustSellHist = str2 + "：全て0";
                }
                else
                {
                    int num9 = 0x19;
                    // The average window is at most 25 entries and never more than sHist.Count -
                    // 1.
                    num9 = Math.Min(num9, siuc.sHist.Count - 1);
                    int aveFromeDate = Tool.getAvePerformedStocksFromeDate(siuc.sHist, sItem.trustSellDate, num9);
                    // -1 is the not-enough-data result; any other negative value is reported as an
                    // error.
                    if (aveFromeDate == -1)
                    {
                        sItem.trustSellHist = str2 + "：(データが十分にありません)";
                    }
                    else if (aveFromeDate < 0)
                    {
                        sItem.trustSellHist = str2 + "：ERROR 平均が負でした)";
                    }
                    else
                    {
                        int flag3 = 0;
                        string str3 = "";
                        if (sItem.trustSellDate4 != "")
                        {
                            sItem.trustSellHist = str2 + "(" + Tool.getDayStrFromDateStr(sItem.trustSellDate4) + "⇒" + Tool.getDayStrFromDateStr(sItem.trustSellDate) + ")：";
                            str3 = this.gakuhibuString(sItem.rentalPrice4);
                            sItem.trustSellHist = (sItem.trustSellHist + Tool.makeTrustSellString(sItem.trustSellDate4, sItem.trustSell4, sItem.trustSellDate5, sItem.trustSell5, siuc.sHist, ref flag3) + str3) + "⇒";
                        }
                        else
                        {
                            sItem.trustSellHist = str2 + "(" + Tool.getDayStrFromDateStr(sItem.trustSellDate3) + "⇒" + Tool.getDayStrFromDateStr(sItem.trustSellDate) + ")：";
                        }
                        str3 = this.gakuhibuString(sItem.rentalPrice3);
                        sItem.trustSellHist = (sItem.trustSellHist + Tool.makeTrustSellString(sItem.trustSellDate3, sItem.trustSell3, sItem.trustSellDate4, sItem.trustSell4, siuc.sHist, ref flag3) + str3) + "⇒";
                        str3 = this.gakuhibuString(sItem.rentalPrice2);
                        sItem.trustSellHist = (sItem.trustSellHist + Tool.makeTrustSellString(sItem.trustSellDate2, sItem.trustSell2, sItem.trustSellDate3, sItem.trustSell3, siuc.sHist, ref num8) + str3) + "⇒";
                        str3 = this.gakuhibuString(sItem.rentalPrice1);
                        sItem.trustSellHist = sItem.trustSellHist + Tool.makeTrustSellString(sItem.trustSellDate, sItem.trustSell1, sItem.trustSellDate2, sItem.trustSell2, siuc.sHist, ref num7) + str3;
                    }
                }
            }
            // A trend is judged only when the latest volume string set num7 to 1. It needs a
            // change of at least 0.05 per step across three points, so 1.00, 1.05, 1.10 gives
            // rising (1).
            if (num7 == 1)
            {
                double num12 = 0.050000000000000003;
                if (((num4 + num12) <= num3) && ((num3 + num12) <= num2))
                {
                    num = 1;
                }
                else if (((num2 + num12) <= num3) && ((num3 + num12) <= num4))
                {
                    num = 2;
                }
            }
            return num;
        }

        private int readListDayTrade(DateTime dtNow, string htmlTxt, bool isRegStockRate)
        {
            int num = 0;
            // Every parseText and skipText call consumes htmlTxt up to its match, so the order of
            // these calls must follow the column order of the page.
            Tool.skipText(ref htmlTxt, "デイトレ適性ランキング", "");
            string item = "";
            string sName = "";
            while (Tool.skipText(ref htmlTxt, "tp_kabu_kakaku", ""))
            {
                Tool.parseText(ref htmlTxt, "QCODE=", "/", ref item);
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sName);
                string str3 = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref str3);
                str3 = "";
                Tool.skipText(ref htmlTxt, "font color=", "");
                Tool.parseText(ref htmlTxt, ">", "%<", ref str3);
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref str3);
                string sDt = "";
                int result = 0;
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sDt);
                try
                {
                    // An unparsable value leaves the result at 0, and the row is still stored.
                    result = (int)double.Parse(sDt);
                }
                catch
                {
                }
                this.updateHashTable(this.ItemHt, dtNow, isRegStockRate, item, sName, result, "Dt");
                num++;
            }
            return num;
        }

        private int readListPrice(DateTime dtNow, string htmlTxt, bool isRegStockRate)
        {
            int num = 0;
            Tool.skipText(ref htmlTxt, "write_rankingtype(", "");
            string item = "";
            string sName = "";
            while (Tool.skipText(ref htmlTxt, "tp_kabu_kakaku", ""))
            {
                Tool.parseText(ref htmlTxt, "QCODE=", "/", ref item);
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sName);
                string str3 = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref str3);
                str3 = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref str3);
                string sDt = "";
                int result = 0;
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sDt);
                try
                {
                    result = (int)double.Parse(sDt);
                }
                catch
                {
                }
                str3 = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref str3);
                str3 = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref str3);
                str3 = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref str3);
                // No reset before this call, so str3 still holds the previous column if this match
                // fails.
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref str3);
                try
                {
                    double.Parse(str3);
                }
                catch
                {
                }
                this.updateHashTable(this.ItemHt, dtNow, isRegStockRate, item, sName, result, "Dt");
                num++;
            }
            return num;
        }

        private int matsuiDocumentParse(string url, string htmlText, bool isRegStockRate)
        {
            int num = 0;
            int nIndex = 0;
            // nIndex comes only from the "0000" past count and is used only in the status text.
            StockItem item = (StockItem)this.ItemHt["0000"];
            if (item != null)
            {
                nIndex = item.past.Count;
            }
            string str = "デイトレ適性ランキング";
            // A match at position 0 is not accepted. If both markers are present, the second
            // parser runs and its count is the one returned.
            if (htmlText.IndexOf(str) > 0)
            {
                this.printStatus("松井証券 デイトレ適性ランキング," + nIndex);
                num = this.readListDayTrade(this.DtNow, htmlText, isRegStockRate);
            }
            str = "write_rankingtype(";
            if (htmlText.IndexOf(str) > 0)
            {
                this.printStatus("松井証券 値上／下り率ランキング 東証," + nIndex);
                num = this.readListPrice(this.DtNow, htmlText, isRegStockRate);
            }
            return num;
        }
    }
}
