/*
 * Fetches realtime prices for the tracked stock items on a pool of worker threads and merges the
 * results back once every item has been fetched. It also applies stock commands received by mail,
 * builds the credit history text for an item and parses ranking pages.
 * addTimeLineNoToItemAndCheckData_v2 builds one shared StockRealtime list and starts the workers.
 * Each Worker_GetPriceFromNetwork_v2 claims items from that list under MxProcList and marks each
 * one with _gotBackground. isSomeThreadWorking_v2 is polled; once no worker is busy and every item
 * is marked, it copies the prices into the StockItems and clears the marks. The "0000" item is
 * never fetched and serves only as the time-line reference.
 */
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
        /// <summary>
        /// Returns true while any of the sixteen ThreadParam slots is still marked working. The
        /// merge step is tried only when none is working, and it runs only after every queued item
        /// has _gotBackground set. A poll that comes too early therefore changes nothing, and a
        /// later poll completes the round.
        /// </summary>
        private bool isSomeThreadWorking_v2()
        {
            bool someWorking = ((((((((((((((this.ThreadParam1.isWorking || this.ThreadParam2.isWorking) || this.ThreadParam3.isWorking) || this.ThreadParam4.isWorking) || this.ThreadParam5.isWorking) || this.ThreadParam6.isWorking) || this.ThreadParam7.isWorking) || this.ThreadParam8.isWorking) || this.ThreadParam9.isWorking) || this.ThreadParam10.isWorking) || this.ThreadParam11.isWorking) || this.ThreadParam12.isWorking) || this.ThreadParam13.isWorking) || this.ThreadParam14.isWorking) || this.ThreadParam15.isWorking) || this.ThreadParam16.isWorking;
            if (!someWorking && (this.ThreadProcList != null))
            {
                // A list with no codes means no round has been set up; someWorking is false on
                // this path.
                if (this.ThreadProcList.lCodes == null)
                {
                    return someWorking;
                }
                bool allFetched = true;
                int nFetched = 0;
                foreach (StockRealtime realtime in this.ThreadProcList.lCodes)
                {
                    if (!realtime.si._gotBackground)
                    {
                        allFetched = false;
                    }
                    else
                    {
                        nFetched++;
                    }
                }
                if (allFetched)
                {
                    // The time-line number is the last index of the "0000" entry's past, or -1
                    // when that entry is missing or has no history, so every sample in one round
                    // shares the same slot.
                    int timeLineNo = -1;
                    StockItem sItem0000 = (StockItem)this.ItemHt["0000"];
                    if ((sItem0000 != null) && (0 < sItem0000.past.Count))
                    {
                        timeLineNo = sItem0000.past.Count - 1;
                    }
                    foreach (StockRealtime realtime in this.ThreadProcList.lCodes)
                    {
                        // An item whose four prices are all zero counts as not updated. It is
                        // logged as an error, and its StockItem keeps its old prices and gets no
                        // new sample.
                        if (((realtime.curPrice == 0) && (realtime.startPrice == 0)) && ((realtime.highPrice == 0) && (realtime.lowPrice == 0)))
                        {
                            this.printStatus(PrintMode.Err, realtime.si.sCode + "," + realtime.si.sName + "の現在価格は寄り付かない、取引がない、ネットワークエラー等により更新できませんでした");
                        }
                        else
                        {
                            realtime.si.curPrice = realtime.curPrice;
                            realtime.si.startPrice = realtime.startPrice;
                            realtime.si.highPrice = realtime.highPrice;
                            realtime.si.lowPrice = realtime.lowPrice;
                            realtime.si.performStocks = realtime.performStocks;
                            // A history sample is appended only while the market is open, stamped
                            // with DtNow and the shared time-line number. Outside market hours
                            // only the current price fields are refreshed.
                            if (this.IsMarketOpen)
                            {
                                StockRate rate = new StockRate();
                                rate.dt = this.DtNow;
                                rate.price = realtime.curPrice;
                                rate.performStocks = realtime.performStocks;
                                rate.timeLineNo = timeLineNo;
                                realtime.si.past.Add(rate);
                            }
                        }
                        // The mark is cleared for every item, updated or not. The next round then
                        // starts with nothing marked as fetched, and this merge does not run twice
                        // on the same data.
                        realtime.si._gotBackground = false;
                    }
                }
            }
            return someWorking;
        }

        /// <summary>
        /// Thread body; tp carries the shared code list and the stop flag. Each pass takes
        /// MxProcList, claims the first item whose processStarted is false by setting that flag,
        /// and releases the mutex. The item is then fetched outside the lock, so the workers split
        /// the list without fetching any item twice. The loop ends on a stop request or when no
        /// unclaimed item is left.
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
                    MxProcList.WaitOne();
                    foreach (StockRealtime realtime in tp.lCodes)
                    {
                        if (!realtime.processStarted)
                        {
                            item = realtime;
                            realtime.processStarted = true;
                            break;
                        }
                    }
                    tp.nProc_V2++;
                }
                finally
                {
                    // Released in finally so that an exception while scanning does not leave the
                    // other workers blocked on the mutex.
                    MxProcList.ReleaseMutex();
                }
                // The stop flag is checked after the claim, so an item claimed on this pass stays
                // unfetched when a stop arrives.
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
                int lastPrice = 0;
                // A non-empty useMatsuiMyCode selects getRealTimePriceFromMatsui, which also fills
                // sType; otherwise Tool.getRealTimePriceFromYahoo is used. Both write straight
                // into the claimed item's fields by ref.
                if (tp.useMatsuiMyCode != "")
                {
                    this.getRealTimePriceFromMatsui(item.si.sCode, ref item.si.sType, ref item.curPrice, ref lastPrice, ref item.startPrice, ref item.highPrice, ref item.lowPrice, ref item.performStocks);
                }
                else
                {
                    Tool.getRealTimePriceFromYahoo(item.si.sCode, ref item.curPrice, ref lastPrice, ref item.startPrice, ref item.highPrice, ref item.lowPrice, ref item.performStocks);
                }
                // Debug mode scales the fetched price by 0.95 plus the current second over 600. At
                // second 30 a price of 1000 stays 1000, since the factor is 0.95 + 0.05. At second
                // 0 it becomes 950.
                if (tp.debugMode)
                {
                    double second = DateTime.Now.Second;
                    item.curPrice = (int)(item.curPrice * (0.95f + (second / 600.0)));
                }
                // A zero current price sets _nState1 to 1 only when it was 0, leaving any other
                // non-zero state as it is. A successful fetch resets it to 0.
                if (item.curPrice == 0)
                {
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
                // Set even when the fetch returned nothing, so isSomeThreadWorking_v2 counts the
                // item as done and the round can still finish.
                item.si._gotBackground = true;
            }
            // The completion report runs on the UI thread through Invoke. isWorking is cleared
            // only here, and only for a worker that was not stopped.
            this.Invoke((MethodInvoker)delegate() {
                if (!tp.doStop)
                {
                    // Elapsed time is measured from startDt, which is set when the round is
                    // prepared, and printed with at most one decimal; 12.34 seconds shows as 12.3.
                    TimeSpan span = DateTime.Now - tp.startDt;
                    this.printStatus(tp.nProc_V2 + "件の銘柄について、リアルタイム情報の更新をしました。(ThreadId=" + tp.ThreadId + "、" + span.TotalSeconds.ToString("0.#") + "秒)");
                    tp.isWorking = false;
                }
            });
        }

        /// <summary>
        /// Starts one background round. It replaces all sixteen ThreadParam objects and gathers
        /// every item except "0000" from ItemHt and ItemHtExtracted into one new list, with
        /// _gotBackground cleared. It then configures the first num slots with that same list,
        /// starts one thread per slot, and refreshes the graph without waiting for the threads.
        /// </summary>
        private void addTimeLineNoToItemAndCheckData_v2(DateTime dtNow)
        {
            // New objects each round, so flags such as doStop set on the previous round's
            // parameters do not carry over; threads from that round still hold their old objects.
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
            // A new ThreadProcessList replaces the old one, so isSomeThreadWorking_v2 merges only
            // the items queued in this round.
            this.ThreadProcList = new ThreadProcessList();
            this.ThreadProcList.lCodes = new List<StockRealtime>();
            foreach (StockItem item in this.ItemHt.Values)
            {
                // "0000" is not fetched; its past count supplies the time-line number when results
                // are merged.
                if (item.sCode != "0000")
                {
                    item._gotBackground = false;
                    this.addPriceToStockItemIfNotExist(dtNow, item, this.ThreadProcList.lCodes);
                }
            }
            // Items of ItemHtExtracted go into the same list, so both tables are fetched within
            // one round.
            foreach (StockItem item2 in this.ItemHtExtracted.Values)
            {
                if (item2.sCode != "0000")
                {
                    item2._gotBackground = false;
                    this.addPriceToStockItemIfNotExist(dtNow, item2, this.ThreadProcList.lCodes);
                }
            }
            // Only the first num slots are set up and started. With num = 2, slots 0 and 1 get
            // ThreadId 1 and 2, and the rest stay as newly built.
            for (int i = 0; i < num; i++)
            {
                this.ArrThreadParam[i].ThreadId = i + 1;
                this.ArrThreadParam[i].isWorking = true;
                this.ArrThreadParam[i].lCodes = this.ThreadProcList.lCodes;
                this.ArrThreadParam[i].debugMode = this.DebugMode;
                // getRealMatsuiMyCode is called once per slot, and its result decides the price
                // source for that worker.
                this.ArrThreadParam[i].useMatsuiMyCode = this.getRealMatsuiMyCode();
                this.ArrThreadParam[i].startDt = DateTime.Now;
            }
            // Threads are started only after every slot is filled, so no worker reads a slot that
            // is still being configured.
            for (int j = 0; j < num; j++)
            {
                Thread thread = new Thread(new ParameterizedThreadStart(this.Worker_GetPriceFromNetwork_v2));
                thread.Start(this.ArrThreadParam[j]);
            }
            this.setDataToGraph(true);
        }

        /// <summary>
        /// Reads command mails over POP3, applies each subject line to a stock item, then mails a
        /// summary of all results. Returns false when checkPopSettings reports an error, when
        /// receiving returns null, or when there are no commands. Otherwise it returns true, even
        /// if every command failed.
        /// </summary>
        private bool processMailCommand()
        {
            string errMsg = this.MSettings.checkPopSettings();
            if (errMsg != null)
            {
                this.printStatus(PrintMode.ErrMsgBox, errMsg);
                return false;
            }
            // The stored password is decrypted only for this call. LastMessageId is passed by ref
            // so the receiver can write a new value back into the configuration.
            ArrayList list = Tool.receiveMailCommand(this.Cfg.pop3Server, this.Cfg.pop3Port, this.Cfg.pop3DoRequireSsl, this.Cfg.pop3Account, PasswordEncoder.Decrypt(this.Cfg.pop3PwEncrypt, "PASSWORD_KEY_PLACEHOLDER"), 1000, "[ATF]", ref this.Cfg.LastMessageId, this);
            if (list == null)
            {
                return false;
            }
            if (list.Count == 0)
            {
                return false;
            }
            string results = "";
            for (int i = 0; i < list.Count; i++)
            {
                // Subjects are taken from the end of the list backwards; with three subjects the
                // indices run 2, 1, 0.
                string subject = (string)list[(list.Count - i) - 1];
                string result = "コマンド処理は成功しました。";
                bool failed = false;
                // A command has exactly six fields split on the full-width slash: list selector,
                // code, name, memo, side and limit price, e.g. "AL／1234／name／memo／売／1500". Any
                // other field count fails the command.
                string[] fields = Tool.abc123ToHankaku(subject).Split(new char[] { '／' });
                if (fields.Length == 6)
                {
                    try
                    {
                        // Parsed only to check that the code is numeric; the value is discarded
                        // and the string itself is used as the table key.
                        int.Parse(fields[1]);
                    }
                    catch
                    {
                        result = "銘柄コードが誤っています。コマンド処理が失敗しました。";
                        failed = true;
                    }
                }
                else
                {
                    result = "スラッシュ（／）数が合っていません。コマンド処理が失敗しました。";
                    failed = true;
                }
                if (!failed)
                {
                    StockItem item = null;
                    // AL looks up or creates the item in ItemHt and ML does so in ItemHtExtracted.
                    // An empty selector checks ItemHt, then ItemHtExtracted, and creates the item
                    // in ItemHtExtracted. Any other selector leaves item null and is reported as
                    // code not found.
                    if (fields[0] == "AL")
                    {
                        item = (StockItem)this.ItemHt[fields[1]];
                        if (item == null)
                        {
                            // A missing code is added through updateHashTable with the field-2
                            // name and a zero value, then read back from the same table.
                            this.updateHashTable(this.ItemHt, this.DtNow, false, fields[1], fields[2], 0, null);
                            item = (StockItem)this.ItemHt[fields[1]];
                        }
                    }
                    else if (fields[0] == "ML")
                    {
                        item = (StockItem)this.ItemHtExtracted[fields[1]];
                        if (item == null)
                        {
                            this.updateHashTable(this.ItemHtExtracted, this.DtNow, false, fields[1], fields[2], 0, null);
                            item = (StockItem)this.ItemHtExtracted[fields[1]];
                        }
                    }
                    else if (fields[0] == "")
                    {
                        item = (StockItem)this.ItemHt[fields[1]];
                        if (item == null)
                        {
                            item = (StockItem)this.ItemHtExtracted[fields[1]];
                            if (item == null)
                            {
                                this.updateHashTable(this.ItemHtExtracted, this.DtNow, false, fields[1], fields[2], 0, null);
                                item = (StockItem)this.ItemHtExtracted[fields[1]];
                            }
                        }
                    }
                    if (item != null)
                    {
                        int price;
                        // An empty price field means 0, which sets targetPrice to 0 and isSell to
                        // false. A non-numeric price such as "15OO" fails the command and changes
                        // nothing on the item.
                        if (fields[5].Length > 0)
                        {
                            try
                            {
                                price = int.Parse(fields[5]);
                            }
                            catch
                            {
                                result = "指値が解釈できません。コマンド処理が失敗しました。";
                                failed = true;
                                price = -1;
                            }
                        }
                        else
                        {
                            price = 0;
                        }
                        if (!failed && (price >= 0))
                        {
                            item.targetPrice = price;
                            if (price == 0)
                            {
                                item.isSell = false;
                            }
                        }
                        // The side field is applied after the price. So "／売／" with an empty price
                        // ends with targetPrice 0 and isSell true. Any non-empty value other than
                        // 売 sets isSell false.
                        if (!failed && (fields[4].Length > 0))
                        {
                            if (fields[4] == "売")
                            {
                                item.isSell = true;
                            }
                            else
                            {
                                item.isSell = false;
                            }
                        }
                        // The memo is prepended with a space only if myMemo does not already
                        // contain it, so repeating a command does not add the same memo again.
                        if ((!failed && (fields[3].Length > 0)) && (item.myMemo.IndexOf(fields[3]) < 0))
                        {
                            item.myMemo = fields[3] + " " + item.myMemo;
                        }
                    }
                    else
                    {
                        result = "銘柄コードが見つかりません。コマンド処理が失敗しました。";
                        failed = true;
                    }
                }
                // Each summary line is the subject, a full-width colon and the result text. The
                // summary is HTML-encoded and wrapped in <pre> before it is mailed.
                results = results + subject + "：" + result + "\r\n";
                if (failed)
                {
                    this.printStatus(PrintMode.Err, subject + "：" + result);
                }
                else
                {
                    this.printStatus(PrintMode.Nml, subject + "：" + result);
                }
            }
            this.sendHtmlMail("■ATFメールコマンド処理結果", "<pre>" + HttpUtility.HtmlEncode(results) + "</pre>", null);
            return true;
        }

        /// <summary>
        /// Prefixes a non-empty value with ●, and an empty string stays empty. A null value is not
        /// equal to "", so it yields just ●.
        /// </summary>
        private string gakuhibuString(string gaku)
        {
            if (gaku == "")
            {
                return "";
            }
            return ("●" + gaku);
        }

        /// <summary>
        /// Builds two HTML history strings for sItem from up to five dated samples and stores them
        /// in trustBuyHist and trustSellHist. Returns 0 for no trend, 1 for rising and 2 for
        /// falling. A null siuc is replaced by a temporary StockItemUc so that sHist can still be
        /// filled.
        /// </summary>
        private int makeTrushSellHistory(StockItem sItem, StockItemUc siuc)
        {
            string buyHistTitle = "<a href=http://atf-help.example/help/func.html#buySell target=_blank>貸借倍率</a>";
            // Nulls become empty strings so the Length and == "" checks below need no null
            // handling.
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
            int trend = 0;
            double mag1 = 0.0;
            double mag2 = 0.0;
            double mag3 = 0.0;
            if (siuc == null)
            {
                siuc = new StockItemUc();
            }
            // Fills siuc.sHist, passed by ref, with the history used by the volume averages below.
            Tool.historyWithCurrentUpdate(sItem, ref siuc.sHist, this.Cfg.lastUsed, this.MarketStatus);
            bool allBuyZero = (sItem.trustBuy1 == 0.0) && (sItem.trustBuy2 == 0.0) && ((sItem.trustBuy3 == 0.0) && (sItem.trustBuy4 == 0.0)) && (sItem.trustBuy5 == 0.0);
            bool allSellZero = (sItem.trustSell1 == 0.0) && (sItem.trustSell2 == 0.0) && ((sItem.trustSell3 == 0.0) && (sItem.trustSell4 == 0.0)) && (sItem.trustSell5 == 0.0);
            // No date plus all-zero buy values means the data was never fetched. With a date
            // present, all-zero buy or sell values give the all-zero text. When neither case holds
            // (no date but some non-zero values), trustBuyHist keeps its earlier text.
            if ((sItem.trustSellDate.Length == 0) && allBuyZero)
            {
                sItem.trustBuyHist = buyHistTitle + "：(データが取れていません。シグナル検出で取得できます。)";
            }
            else if (sItem.trustSellDate.Length > 0)
            {
                if (allBuyZero || allSellZero)
                {
                    sItem.trustBuyHist = buyHistTitle + "：全て0";
                }
                else
                {
                    // Five points are used when trustSellDate5 is set, four otherwise, and without
                    // trustSellDate4 there is too little data. magOlder is shared by points 5 and
                    // 4, so only mag3, mag2 and mag1 keep values for the trend test below.
                    int nPoints = 5;
                    if (sItem.trustSellDate5 == "")
                    {
                        nPoints = 4;
                    }
                    if (sItem.trustSellDate4 == "")
                    {
                        sItem.trustBuyHist = buyHistTitle + "：(データが十分にありません)";
                    }
                    else
                    {
                        double magOlder = 0.0;
                        if (nPoints == 5)
                        {
                            sItem.trustBuyHist = buyHistTitle + "(" + Tool.getDayStrFromDateStr(sItem.trustSellDate5) + "⇒" + Tool.getDayStrFromDateStr(sItem.trustSellDate) + ")：";
                            sItem.trustBuyHist = sItem.trustBuyHist + Tool.makeSellBuyMagString(sItem.trustSellDate5, sItem.trustBuy5, sItem.trustSell5, ref magOlder) + "⇒";
                        }
                        else
                        {
                            sItem.trustBuyHist = buyHistTitle + "(" + Tool.getDayStrFromDateStr(sItem.trustSellDate4) + "⇒" + Tool.getDayStrFromDateStr(sItem.trustSellDate) + ")：";
                        }
                        sItem.trustBuyHist = (sItem.trustBuyHist + Tool.makeSellBuyMagString(sItem.trustSellDate4, sItem.trustBuy4, sItem.trustSell4, ref magOlder) + "⇒") + Tool.makeSellBuyMagString(sItem.trustSellDate3, sItem.trustBuy3, sItem.trustSell3, ref mag3) + "⇒";
                        sItem.trustBuyHist = (sItem.trustBuyHist + Tool.makeSellBuyMagString(sItem.trustSellDate2, sItem.trustBuy2, sItem.trustSell2, ref mag2) + "⇒") + Tool.makeSellBuyMagString(sItem.trustSellDate, sItem.trustBuy1, sItem.trustSell1, ref mag1);
                    }
                }
            }
            int techFound1 = 0;
            int techFound2 = 0;
            string sellHistTitle = "<a href=http://atf-help.example/help/func.html#sellZan target=_blank>出来高貸株残高率</a>";
            if ((sItem.trustSellDate.Length == 0) && allSellZero)
            {
                sItem.trustSellHist = sellHistTitle + "：(データが取れていません。シグナル検出で取得できます。)";
            }
            else if (sItem.trustSellDate.Length > 0)
            {
                if (allSellZero)
                {
                    sItem.trustSellHist = sellHistTitle + "：全て0";
                }
                else
                {
                    // The average window is 25 days, capped at one less than the history length;
                    // with 10 history entries it becomes 9.
                    int aveDays = 25;
                    aveDays = Math.Min(aveDays, siuc.sHist.Count - 1);
                    int aveFromeDate = Tool.getAvePerformedStocksFromeDate(siuc.sHist, sItem.trustSellDate, aveDays);
                    // -1 means too little history; any other negative value is shown as an error
                    // text.
                    if (aveFromeDate == -1)
                    {
                        sItem.trustSellHist = sellHistTitle + "：(データが十分にありません)";
                    }
                    else if (aveFromeDate < 0)
                    {
                        sItem.trustSellHist = sellHistTitle + "：ERROR 平均が負でした)";
                    }
                    else
                    {
                        int techFound3 = 0;
                        string rental = "";
                        // The volume string starts at point 4 when its date exists, else at point
                        // 3. Each segment compares a point with the next older one and appends its
                        // rental value through gakuhibuString. Only the newest segment's
                        // techFound1 is used later.
                        if (sItem.trustSellDate4 != "")
                        {
                            sItem.trustSellHist = sellHistTitle + "(" + Tool.getDayStrFromDateStr(sItem.trustSellDate4) + "⇒" + Tool.getDayStrFromDateStr(sItem.trustSellDate) + ")：";
                            rental = this.gakuhibuString(sItem.rentalPrice4);
                            sItem.trustSellHist = (sItem.trustSellHist + Tool.makeTrustSellString(sItem.trustSellDate4, sItem.trustSell4, sItem.trustSellDate5, sItem.trustSell5, siuc.sHist, ref techFound3) + rental) + "⇒";
                        }
                        else
                        {
                            sItem.trustSellHist = sellHistTitle + "(" + Tool.getDayStrFromDateStr(sItem.trustSellDate3) + "⇒" + Tool.getDayStrFromDateStr(sItem.trustSellDate) + ")：";
                        }
                        rental = this.gakuhibuString(sItem.rentalPrice3);
                        sItem.trustSellHist = (sItem.trustSellHist + Tool.makeTrustSellString(sItem.trustSellDate3, sItem.trustSell3, sItem.trustSellDate4, sItem.trustSell4, siuc.sHist, ref techFound3) + rental) + "⇒";
                        rental = this.gakuhibuString(sItem.rentalPrice2);
                        sItem.trustSellHist = (sItem.trustSellHist + Tool.makeTrustSellString(sItem.trustSellDate2, sItem.trustSell2, sItem.trustSellDate3, sItem.trustSell3, siuc.sHist, ref techFound2) + rental) + "⇒";
                        rental = this.gakuhibuString(sItem.rentalPrice1);
                        sItem.trustSellHist = sItem.trustSellHist + Tool.makeTrustSellString(sItem.trustSellDate, sItem.trustSell1, sItem.trustSellDate2, sItem.trustSell2, siuc.sHist, ref techFound1) + rental;
                    }
                }
            }
            // A trend is judged only when the latest volume string set techFound1 to 1. It needs a
            // change of at least 0.05 per step across three points, so 1.00, 1.05, 1.10 gives
            // rising (1).
            if (techFound1 == 1)
            {
                double minStep = 0.05;
                // Falling (2) is the mirror case, e.g. mag3 1.20, mag2 1.10, mag1 1.00. An uneven
                // series such as 1.00, 1.02, 1.10 meets neither test and gives 0.
                if (((mag3 + minStep) <= mag2) && ((mag2 + minStep) <= mag1))
                {
                    trend = 1;
                }
                else if (((mag1 + minStep) <= mag2) && ((mag2 + minStep) <= mag3))
                {
                    trend = 2;
                }
            }
            return trend;
        }

        /// <summary>
        /// Reads a day-trade ranking page. It skips to the ranking heading, then for each row
        /// marker reads the code, name and value columns in order and registers the row in ItemHt
        /// with the tag "Dt". Returns the number of row markers found.
        /// </summary>
        private int readListDayTrade(DateTime dtNow, string htmlTxt, bool isRegStockRate)
        {
            int count = 0;
            Tool.skipText(ref htmlTxt, "デイトレ適性ランキング", "");
            // sCode and sName are declared outside the loop and are not cleared for each row.
            string sCode = "";
            string sName = "";
            while (Tool.skipText(ref htmlTxt, "tp_kabu_kakaku", ""))
            {
                Tool.parseText(ref htmlTxt, "QCODE=", "/", ref sCode);
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sName);
                string column = "";
                // The calls consume htmlTxt in sequence, so columns read here and then discarded
                // still decide which column the later calls reach.
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref column);
                column = "";
                Tool.skipText(ref htmlTxt, "font color=", "");
                // The percentage column ends at "%<", so its text is taken without the percent
                // sign.
                Tool.parseText(ref htmlTxt, ">", "%<", ref column);
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref column);
                string sDt = "";
                int result = 0;
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sDt);
                try
                {
                    // Parsed as double and truncated toward zero, so "12.7" becomes 12; text that
                    // cannot be parsed leaves 0.
                    result = (int)double.Parse(sDt);
                }
                catch
                {
                }
                this.updateHashTable(this.ItemHt, dtNow, isRegStockRate, sCode, sName, result, "Dt");
                count++;
            }
            return count;
        }

        /// <summary>
        /// Reads the price-change ranking in the same way as readListDayTrade, after the
        /// write_rankingtype( marker. Here two columns come before the value and four after it.
        /// </summary>
        private int readListPrice(DateTime dtNow, string htmlTxt, bool isRegStockRate)
        {
            int count = 0;
            Tool.skipText(ref htmlTxt, "write_rankingtype(", "");
            string sCode = "";
            string sName = "";
            while (Tool.skipText(ref htmlTxt, "tp_kabu_kakaku", ""))
            {
                Tool.parseText(ref htmlTxt, "QCODE=", "/", ref sCode);
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sName);
                string column = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref column);
                column = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref column);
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
                column = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref column);
                column = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref column);
                column = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref column);
                // No reset before this call, so column still holds the previous column if this match
                // fails.
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref column);
                try
                {
                    double.Parse(column);
                }
                catch
                {
                }
                this.updateHashTable(this.ItemHt, dtNow, isRegStockRate, sCode, sName, result, "Dt");
                count++;
            }
            return count;
        }

        /// <summary>
        /// Identifies the ranking page by its marker text and runs the matching reader against
        /// ItemHt. IndexOf &gt; 0 needs the marker after position 0. If both markers are present,
        /// both readers run and the price ranking's count is returned. nIndex, the "0000" past
        /// count, appears only in the status line.
        /// </summary>
        private int matsuiDocumentParse(string url, string htmlText, bool isRegStockRate)
        {
            int count = 0;
            int nIndex = 0;
            StockItem sItem0000 = (StockItem)this.ItemHt["0000"];
            if (sItem0000 != null)
            {
                nIndex = sItem0000.past.Count;
            }
            string marker = "デイトレ適性ランキング";
            if (htmlText.IndexOf(marker) > 0)
            {
                this.printStatus("松井証券 デイトレ適性ランキング," + nIndex);
                count = this.readListDayTrade(this.DtNow, htmlText, isRegStockRate);
            }
            marker = "write_rankingtype(";
            if (htmlText.IndexOf(marker) > 0)
            {
                this.printStatus("松井証券 値上／下り率ランキング 東証," + nIndex);
                count = this.readListPrice(this.DtNow, htmlText, isRegStockRate);
            }
            return count;
        }
    }
}
