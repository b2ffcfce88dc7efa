/*
 * Maintains the form's stock tables, which are Hashtables of StockItem keyed by a four-character
 * code. updateHashTable registers a new code by fetching basic data and a price, then rejects it
 * by price, market cap or budget limits; for a known code it refetches data and appends timed
 * price snapshots. createHashTableFromConfirmText and addToConfirmTb keep ItemHtExtracted in step
 * with the tbConfirm list text. removeImproperStocks and the removeAll methods first mark items
 * with _doDelete, then delete them in a second pass and prune their lines from tbConfirm. DeleteHt
 * remembers rejected codes so they are not re-added to ItemHt, and showStockDetail chooses between
 * an HTML report in FrmSummary and an external viewer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace CheckStock
{
	public partial class Form1 : Form
	{
        /// <summary>
        /// Core worker of the overload chain. A new code gets a full fetch plus filtering, while a
        /// known code is refetched only at session boundaries or when curPrice is 0. srcStr tags
        /// where the code was seen (Dt, Ch, Ts and Kn get memo labels), srcRank fills the matching
        /// rank field, and isRegStockRate appends a StockRate snapshot to item.past.
        /// </summary>
        void updateHashTable(Hashtable ht, bool useMatsui, DateTime dtNow, bool isRegStockRate, string sCode, string sName, int curPrice, double tokuPrice, string srcStr, int srcRank, bool doRenewFirstOnList)
        {
            // Codes that are not exactly four characters are rejected before any network work.
            if (sCode.Length != 4)
            {
                printStatus(PrintMode.Err, "銘柄コードが４桁で無いため、基本データの取得しませんでした：" + sCode + "," + sName);
                return;
            }
            // Applies to ItemHt only. A code stored in DeleteHt was removed earlier with a reason
            // and stays blocked, and the stored reason is echoed in the status line.
            if (ht == ItemHt && DeleteHt[sCode] != null)
            {
                string s = (string)DeleteHt[sCode];
                printStatus(PrintMode.Nml, "一度削除された銘柄のため、新規登録は行いません：" + sCode + "," + sName + ":" + s);
                return;
            }
            // In Share mode the 200 ms pause applies only when isGoodRLicenseKey returns 0; in
            // every other mode each call pauses, so a loop over 50 codes spends at least 10 s
            // sleeping.
            int license = SyneVio.SyneVio.isGoodRLicenseKey(CnfApp.lcsKey);
            if (ExecuteMode == ExeMode.Share)
            {
                if (license == 0)
                {
                    Thread.Sleep(200); //無料利用者にあまり酷使されないように200ms待つ
                }
            }
            else
            {
                Thread.Sleep(200); //あまり酷使されないように200ms待つ
            }

            // Unknown code: build a fresh StockItem and store it in ht only if a price is
            // available and every filter below passes.
            if (ht[sCode] == null)
            {
                StockItem item = new StockItem();
                item.sCode = sCode;
                Tool.getBasicsFromKabutan(sCode, ref item, this);

                bool gotPrice = true;
                // No price is fetched when the market is closed and MarketStatus is BeforeOpen; in
                // that case gotPrice stays true.
                if (IsMarketOpen || MarketStatus != Tool.MarketStatus.BeforeOpen)
                {
                    if (useMatsui)
                    {
                        gotPrice = getRealTimePriceFromMatsui(item.sCode, ref item.sType, ref item.curPrice, ref item.lastPrice, ref item.startPrice, ref item.highPrice, ref item.lowPrice, ref item.performStocks);
                    }
                    else
                    {
                        gotPrice = Tool.getRealTimePriceFromYahoo(item.sCode, ref item.curPrice, ref item.lastPrice, ref item.startPrice, ref item.highPrice, ref item.lowPrice, ref item.performStocks);
                    }
                    if (DebugMode)
                    {
                        System.DateTime lastOnList2 = DateTime.Now;
                        double sec = lastOnList2.Second;
                        // Test-only jitter: the factor 0.95 + second/600 runs from 0.95 at second
                        // 0 to about 1.048 at second 59, so a price of 1000 becomes 950 to 1048.
                        item.curPrice = (int)(item.curPrice * (0.95f + sec / 600.0));
                        printStatus(PrintMode.Err, "DebugModeで株価を－5％～5％に設定しました：" + item.curPrice + "円," + item.sCode + "," + item.sName);
                    }
                }
                // Accept the item when the fetch succeeded and either the fetched price or the
                // fallback tokuPrice is positive; otherwise the item is dropped with a status
                // message.
                if ((gotPrice && item.curPrice > 0) || (gotPrice && tokuPrice > 0))
                {
                    // tokuPrice is only a fallback, truncated to int when no fetched price exists
                    // (1234.7 becomes 1234). The local curPrice is overwritten so the snapshot
                    // below uses the same value.
                    if (item.curPrice == 0 && tokuPrice > 0)
                    {
                        item.curPrice = (int)tokuPrice;
                        curPrice = (int)tokuPrice;
                    }
                    else
                    {
                        curPrice = item.curPrice;
                    }
                    // A null srcStr skips the memo and list-time bookkeeping. An unmatched tag
                    // such as Ml leaves auto empty, and IndexOf of an empty string returns 0, so
                    // nothing is appended.
                    if (srcStr != null)
                    {
                        string auto="";
                        if (srcStr == "Dt")
                        {
                            auto = "松井";
                        }
                        else if (srcStr == "Ch")
                        {
                            auto = "2ch";
                        }
                        else if (srcStr == "Ts")
                        {
                            auto = "textream";
                        }
                        else if (srcStr == "Kn")
                        {
                            auto = "株探News";
                        }
                        if (item.autoMemo == null) item.autoMemo = "";
                        // Each source label is added once; later sightings from the same source do
                        // not append another timestamp.
                        if (item.autoMemo.IndexOf(auto) < 0) item.autoMemo += auto + dtNow.ToString("dd日HH:mm") + " ";

                        // firstOnList is set only while it is still MinValue and the caller allows
                        // it. lastOnList moves on every sighting and drives stale-item removal.
                        if (doRenewFirstOnList && item.firstOnList == DateTime.MinValue) item.firstOnList = dtNow;
                        item.lastOnList = dtNow;
                    }
                    if (srcStr == "Ch")
                    {
                        item.rank2Ch = srcRank;
                    }
                    else if (srcStr == "Ts")
                    {
                        item.rankTs = srcRank;
                    }
                    // A snapshot is recorded only for a positive price.
                    if (isRegStockRate && curPrice > 0)
                    {
                        // timeLineNo ties the snapshot to the index timeline: it is the last
                        // position in the past list of ItemHt entry "0000", or -1 when that entry
                        // is absent or empty.
                        int timeLineNo=-1;
                        StockItem si=(StockItem)ItemHt["0000"];
                        if(si!=null && 0<si.past.Count)
                        {
                            timeLineNo=si.past.Count-1;
                        }
                        StockRate rt = new StockRate();
                        rt.dt = dtNow;
                        rt.price = curPrice;
                        rt.performStocks = item.performStocks;
                        rt.timeLineNo = timeLineNo;
                        item.past.Add(rt);
                    }
                    int CUT_MIN_PRICE = (int)nudMinPrice.Value;
                    double CUT_MAX_MARKETCAP = (double)nudMaxMarketCap.Value;
                    double CUT_MIN_MARKETCAP = (double)nudMinMarketCap.Value;
                    // lastPrice times the trading unit, in units of 10,000 yen: 1500 yen x 100
                    // shares = 150,000 yen gives 15.0.
                    double ITEM_MM_100MAN = (double)item.lastPrice * (double)item.sUnit / 10000.0;
                    // The limit is 1.2 times nudBudget: a budget of 50 gives 60, so the 15.0
                    // example passes.
                    double CUT_BUDGET_150PRCT = (double)nudBudget.Value * 1.2;
                    // Filters apply only to new ItemHt entries that are unchecked and have no
                    // target price; additions to ItemHtExtracted are never filtered here.
                    bool amFirst = (ht == ItemHt && item.check1 == false && item.targetPrice == 0);
                    // A lastPrice of 0 is treated as unknown and skips this check; only a known
                    // price at or below the minimum rejects the item.
                    if ((0 < item.lastPrice && !(item.lastPrice > CUT_MIN_PRICE)) && amFirst)
                    {
                        printStatus(PrintMode.Attn, "株価" + CUT_MIN_PRICE + "円以下なので登録しません：" + item.lastPrice + "円," + item.sCode + "," + item.sName);
                        return;
                    }
                    if (CUT_MAX_MARKETCAP <= item.marketCap && amFirst)
                    {
                        printStatus(PrintMode.Attn, "時価総額" + CUT_MAX_MARKETCAP + "億以上なので登録しません：" + item.marketCap + "億," + item.sCode + "," + item.sName);
                        return;
                    }
                    // A market cap of 0 is treated as unknown and passes the lower bound.
                    if ((0.0 < item.marketCap && item.marketCap < CUT_MIN_MARKETCAP) && amFirst)
                    {
                        printStatus(PrintMode.Attn, "時価総額" + CUT_MIN_MARKETCAP + "億未満なので登録しません：" + item.marketCap + "億," + item.sCode + "," + item.sName);
                        return;
                    }
                    if (CUT_BUDGET_150PRCT <= ITEM_MM_100MAN && amFirst)
                    {
                        printStatus(PrintMode.Attn, "予算額の1.2倍の" + CUT_BUDGET_150PRCT + "万以上なので登録しません：" + ITEM_MM_100MAN + "万円,"  + item.sCode + "," + item.sName);
                        return;
                    }
                    printStatus(PrintMode.Nml, "基本データの取得：" + sCode + "," + sName + "(irsr="+isRegStockRate + ")");
                    // This is the only place a new item is stored; every early return above leaves
                    // ht unchanged.
                    ht[item.sCode] = item;
                }
                else
                {
                    printStatus(PrintMode.Attn, "基本データが取得できませんでした：" + sCode + "," + sName + "ret="+gotPrice+",P="+item.curPrice);
                }
            }
            else
            {
                // Known code: reuse the stored item and decide whether its basic data must be
                // refetched.
                StockItem item = (StockItem)ht[sCode];


                // One tick is positive, so outside the two cases below resetMarketInfo stays
                // false.
                TimeSpan timeFromMarketOpen = new TimeSpan(1);
                if (IsMarketOpen)
                {
                    // During the session, lastOnList is compared with 9:00 on the Cfg.lastUsed
                    // date; a negative span means the item was last seen before that open.
                    DateTime cfgOpen = new DateTime(Cfg.lastUsed.Year, Cfg.lastUsed.Month, Cfg.lastUsed.Day, 9, 0, 0);
                    timeFromMarketOpen = item.lastOnList - cfgOpen;
                }
                else if (IsMarketOpen == false && MarketStatus == Tool.MarketStatus.Close)
                {
                    // After the close the reference is 15:01 on the same date, so items last seen
                    // before then get their basics refetched.
                    DateTime cfgClose = new DateTime(Cfg.lastUsed.Year, Cfg.lastUsed.Month, Cfg.lastUsed.Day, 15, 1, 0);
                    timeFromMarketOpen = item.lastOnList - cfgClose;
                }

                bool resetMarketInfo = timeFromMarketOpen.TotalMinutes < 0;
                // Refetch when a session boundary was crossed or the caller passed no price.
                if (resetMarketInfo || curPrice == 0)
                {
                    if (resetMarketInfo)
                    {
                        printStatus(PrintMode.Nml, "基本データのリセット(9時&15時)：" + sCode + "," + sName + "(irsr=" + isRegStockRate + ")");
                        Tool.getBasicsFromKabutan(sCode, ref item, this);

                        //過去履歴は３０個以下にする
                        if (item.dayInfoHist != null && 30 < item.dayInfoHist.Count)
                        {
                            // The comparator (b, a) returns a.dt minus b.dt in whole hours, which
                            // orders newest first; entries less than an hour apart compare as
                            // equal. The first 30 are kept, so 42 entries shrink to the 30 most
                            // recent.
                            item.dayInfoHist.Sort((DayInfo b, DayInfo a) => (int)(a.dt - b.dt).TotalHours);
                            List<DayInfo> newList = new List<DayInfo>();
                            for (int i = 0; i < item.dayInfoHist.Count; i++)
                            {
                                if (30 <= i) break;
                                newList.Add(item.dayInfoHist[i]);
                            }
                            item.dayInfoHist = newList;
                        }
                    }
                    else if (curPrice == 0)
                    {
                        // With curPrice 0, basics are reloaded only while sUnit is still 0;
                        // otherwise only the status line is printed before the price fetch.
                        if (item.sUnit == 0)
                        {
                            printStatus(PrintMode.Nml, "基本データの更新(P=0,sUnit無し)：" + sCode + "," + sName + "(irsr=" + isRegStockRate + ")");
                            Tool.getBasicsFromKabutan(sCode, ref item, this);
                        }
                        else
                        {
                            printStatus(PrintMode.Nml, "基本データの更新(P=0,sUnit有り)：" + sCode + "," + sName + "(irsr=" + isRegStockRate + ")");
                        }
                    }

                    // Same price fetch as for a new item, except the return value is ignored here.
                    if (IsMarketOpen || MarketStatus != Tool.MarketStatus.BeforeOpen)
                    {
                        if (useMatsui)
                        {
                            getRealTimePriceFromMatsui(item.sCode, ref item.sType, ref item.curPrice, ref item.lastPrice, ref item.startPrice, ref item.highPrice, ref item.lowPrice, ref item.performStocks);
                        }
                        else {
                            Tool.getRealTimePriceFromYahoo(item.sCode, ref item.curPrice, ref item.lastPrice, ref item.startPrice, ref item.highPrice, ref item.lowPrice, ref item.performStocks);
                        }
                        if (DebugMode)
                        {
                            System.DateTime lastOnList2 = DateTime.Now;
                            double sec = lastOnList2.Second;
                            // Wider test jitter: 0.8 + second/150 runs from 0.8 to about 1.193.
                            item.curPrice = (int)(item.curPrice * (0.8f + sec / 150.0));
                            printStatus(PrintMode.Err, "DebugModeで株価を-20～20％上げました：" + item.curPrice + "円," + item.sCode + "," + item.sName);
                        }
                    }
                    // Same tokuPrice fallback as for a new item; the resulting curPrice is written
                    // back to the item below.
                    if (item.curPrice == 0 && tokuPrice > 0)
                    {
                        item.curPrice = (int)tokuPrice;
                        curPrice = (int)tokuPrice;
                    }
                    else
                    {
                        curPrice = item.curPrice;
                    }
                }

                if (srcStr != null)
                {
                    // Here the memo is first tested for srcStr itself, and the inner IndexOf(auto)
                    // check still stops a label from repeating.
                    if (item.autoMemo == null || item.autoMemo.IndexOf(srcStr) < 0)
                    {
                        string auto = "";
                        if(srcStr == "Dt")
                        {
                            auto = "松井";
                        }
                        if(srcStr == "Ch"){
                            auto = "2ch";
                        }
                        if (srcStr == "Ts")
                        {
                            auto = "textream";
                        }
                        if (srcStr == "Kn")
                        {
                            auto = "株探News";
                        }
                        if (item.autoMemo == null) item.autoMemo = "";
                        if (item.autoMemo.IndexOf(auto) < 0) item.autoMemo += auto + dtNow.ToString("dd日HH:mm") + " ";
                    }

                    if (doRenewFirstOnList && item.firstOnList == DateTime.MinValue) item.firstOnList = dtNow;
                    item.lastOnList = dtNow;
                }
                // Only Ch and Ts carry a rank; the -1 passed by the short overloads is stored as
                // is.
                if (srcStr == "Ch")
                {
                    item.rank2Ch = srcRank;
                }
                else if (srcStr == "Ts")
                {
                    item.rankTs = srcRank;
                }
                // Without a refetch this stores the caller's curPrice; after a refetch it stores
                // the fetched or fallback value.
                item.curPrice = curPrice;
                if (isRegStockRate)
                {
                    bool isOverlap = false;
                    // A snapshot already recorded for this exact dtNow is not added again, so two
                    // calls in one update cycle leave a single entry.
                    if (0 < item.past.Count && ((StockRate)item.past[item.past.Count - 1]).dt == dtNow) { isOverlap = true; }
                    
                    if (!isOverlap && curPrice > 0)
                    {
                        int timeLineNo = -1;
                        StockItem si = (StockItem)ItemHt["0000"];
                        if (si != null && 0 < si.past.Count)
                        {
                            timeLineNo = si.past.Count - 1;
                        }
                        StockRate rt = new StockRate();
                        rt.dt = dtNow;
                        rt.price = curPrice;
                        rt.performStocks = item.performStocks;
                        rt.timeLineNo = timeLineNo;
                        item.past.Add(rt);
                    }
                }
            }
        }
        /// <summary>
        /// Chooses the price source. getRealTimePriceFromMatsui is used when doRequireMatsuiAccess
        /// says so or when tbMatsuiMyCode holds any text; otherwise Tool.getRealTimePriceFromYahoo
        /// is used.
        /// </summary>
        void updateHashTable(Hashtable ht, DateTime dtNow, bool isRegStockRate, string sCode, string sName, int curPrice, double tokuPrice, string srcStr, int srcRank, bool doRenewFirstOnList)
        {
            bool useMatsui = doRequireMatsuiAccess();
            if (tbMatsuiMyCode.Text != "")
            {
                useMatsui = true;
            }
            updateHashTable(ht, useMatsui, dtNow, isRegStockRate, sCode, sName, curPrice, tokuPrice, srcStr, srcRank, doRenewFirstOnList);
        }

        /// <summary>
        /// Shorthand with no tokuPrice fallback and with firstOnList renewal enabled.
        /// </summary>
        void updateHashTable(Hashtable ht,DateTime dtNow, bool isRegStockRate, string sCode, string sName, int curPrice, string srcStr, int srcRank)
        {
            updateHashTable(ht, dtNow, isRegStockRate, sCode, sName, curPrice, 0, srcStr, srcRank, true);
        }
        /// <summary>
        /// As above, with srcRank fixed at -1.
        /// </summary>
        void updateHashTable(Hashtable ht,DateTime dtNow, bool isRegStockRate, string sCode, string sName, int curPrice, string srcStr)
        {
            updateHashTable(ht, dtNow, isRegStockRate, sCode, sName, curPrice, 0, srcStr, -1, true);
        }
        private void wbMain_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
        }
		/*
		 * tbConfirmのテキストよりItemHtExtractedを作成する
		 */
		void createHashTableFromConfirmText(){
			printStatus("マイリストからの読み込み");
			// Offers to turn tabs into commas, because each line is split on commas below.
			if(tbConfirm.Text.IndexOf("\t") >= 0 && System.Windows.Forms.DialogResult.Yes == MessageBox.Show("マイリストタブの、マイリスト内にタブ区切りがあります。\r\nコンマに置き換えますか？",
			                "注意",
			                MessageBoxButtons.YesNo,
			                MessageBoxIcon.Question,
			                MessageBoxDefaultButton.Button1)){
				tbConfirm.Text = tbConfirm.Text.Replace("\t",",");
				tbConfirm.Refresh();
			}
			// A non-empty list is made to end in CRLF, and the three index-fund lines are appended
			// when their code followed by a comma is absent.
			if(tbConfirm.Text.Length >0){
                if(!tbConfirm.Text.EndsWith("\r\n")){
					tbConfirm.AppendText("\r\n");
				}
				if(tbConfirm.Text.IndexOf("1321,") < 0){
					tbConfirm.AppendText("1321,日経225連動型上場投資信託,★野村日経平均★指標用\r\n");
				}
				if(tbConfirm.Text.IndexOf("1551,") < 0){
					tbConfirm.AppendText("1551,JASDAQ-TOP20上場投信,★ジャス２０★指標用\r\n");
				}
				if(tbConfirm.Text.IndexOf("1563,") < 0){
					tbConfirm.AppendText("1563,マザーズ･コア上場投信,★マザーズ・コア上場★指標用\r\n");
				}
			}
			// Split on LF only; the trailing CR of each line is removed by Trim in the loop.
			string[] lines =tbConfirm.Text.Split('\n');
			// Mark phase: checked or targeted items survive regardless, and all others are deleted
			// unless a list line names them. myListLineOrder restarts at 0 for every item.
			foreach(StockItem si in ItemHtExtracted.Values){
				si.myListLineOrder = 0;
				if(si.check1 || 0<si.targetPrice){
					si._doDelete = false;
				}else{
					si._doDelete = true;
				}
			}
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = lines[i].Trim();
				// Blank lines and lines starting with # are skipped.
				if(lines[i].Length == 0 || lines[i].StartsWith("#")){
				}else{
					string[] sCells = lines[i].Split(',');
					if (sCells.Length >= 1)
					{
						// Registers the code with source Ml, no price, no snapshot and no
						// firstOnList change. The name is empty when the line holds only a code.
						updateHashTable(ItemHtExtracted, DtNow, false, sCells[0], sCells.Length<=1 ? "":sCells[1], 0, 0, "Ml", -1, false);
						
						// Can be null when updateHashTable rejected the code or got no price.
						StockItem si = (StockItem)ItemHtExtracted[sCells[0]];
						if(si != null){
							// The third cell fills myMemo only for a line of exactly three cells
							// whose item has an existing empty memo. A null or already written
							// memo is left alone.
							if(3==sCells.Length && si.myMemo != null && 0==si.myMemo.Length){
								si.myMemo = sCells[2];
							}
							si._doDelete=false;
							// If a code is listed twice, the first 1-based line number is kept.
							if(0 == si.myListLineOrder){
								si.myListLineOrder = i+1;
							}
						}
					}
				}
			}
			// Sweep phase: codes are collected first because a Hashtable cannot be changed while
			// its Values are being enumerated.
			try{
				List<string> removeArr = new List<string>();
				foreach(StockItem si in ItemHtExtracted.Values){
					if(si._doDelete){
						removeArr.Add(si.sCode);
					}
				}
				foreach(string cd in removeArr){
					ItemHtExtracted.Remove(cd);
				}
			}catch{}
		}
		/*
		 * tbExtractedの内容をtbConfirmに追加する。
		 * 既にtbConfirmに含まれているものは、追加しない。
		 */
		void addToConfirmTb(){
			// Appends each tbExtracted line whose first cell is non-empty and not already a
			// substring of tbConfirm; 1234 is skipped if 1234 occurs anywhere in the list text.
			string[] lines = tbExtracted.Text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = lines[i].Trim();
                string[] sCells = lines[i].Split(',');
                if ((0 < sCells[0].Length) && (tbConfirm.Text.IndexOf(sCells[0]) < 0 ))
                {
                    tbConfirm.Text += lines[i] + "\r\n";
                }
            }
		}
        /// <summary>
        /// Builds a plain-text report for one item, wraps it as UTF-8 HTML in a PRE block, writes
        /// it to report/linkReport.html and shows it in FrmSummary. Nothing happens when the item
        /// control has no history.
        /// </summary>
        public  void showStockDetailByReportWindow(StockItem sItem, StockItemUc siUc)
        {
			string strFile = "";
            if (siUc.sHist == null) return;
            List<string> detailLine = new List<string>();
            // Technique lines come first, followed by the cleaned backtest results.
            checkTechniqueOthers(sItem, siUc, detailLine);
            List<string> backTestArr = new List<string>();
            string strCheck = "";
            Tool.checkTechnique(sItem.sCode + "," + sItem.sName, siUc.sHist, 0, ref strCheck, null, backTestArr, (int)nudYosenDaytrL.Value, (int)nudGekiDaytrL.Value, (int)nudSwingL.Value, (int)nudSwingH.Value);
            foreach (string bt in backTestArr)
            {
                // Each backtest result has its HTML tags stripped with the lazy pattern <.*?>, is
                // split into lines, and has its blank lines dropped.
                string s = Tool.getBackTestItemResult(BackTestHt, bt).Replace("\r\n", "\n");
                string pattern = "<.*?>";
                string[] arr = System.Text.RegularExpressions.Regex.Replace(s, pattern, string.Empty).Split('\n');
                foreach (string arrEach in arr)
                {
                    if (0 < arrEach.Trim().Length)
                    {
                        detailLine.Add(arrEach);
                    }
                }
            }

			foreach(string str in detailLine){
                strFile += str + "\r\n";
            }
            string first = "";
            // The age since first listing is shown only when firstOnList was ever set.
            TimeSpan it = DateTime.Now - sItem.firstOnList;
            if (sItem.firstOnList != DateTime.MinValue)
            {
                string ts = Tool.timeBefore(it, true);
                first = "【新規登録：" + ts + "】\r\n";
            }
            strFile += first;
            strFile += "==============================\r\n";
            Tool.createReport(sItem.sCode, this.getRealMatsuiMyCode(), sItem, siUc.sHist, true, 2, ref strFile,this);
            // A header with the code, name and memo text is prepended after the body has been
            // built.
            strFile = Tool.emphasisNewsDate(Tool.replaceSpaceToReturn(Tool.gyakuhibu(sItem.sCode, false) + sItem.sName + ", " + siUc.sLink.tbMemo.Text, 45), this.getLastMarketOpenDay().Day) + "\r\n" + strFile;
            strFile = "<HEAD><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></HEAD><PRE>\r\n" + strFile + "\r\n</PRE>\r\n";

			// The file is overwritten on each call. Its relative path depends on the current
			// directory, which the navigation below also reads.
			StreamWriter sw = new StreamWriter("report/linkReport.html", false, Encoding.GetEncoding("utf-8"));
			sw.Write(strFile);
			sw.Close();
			
			string app = System.IO.Directory.GetCurrentDirectory();
			FrmSummary.wb.Navigate("file://" + app + "/report/linkReport.html");
            FrmSummary.setCode(sItem.sCode, sItem.sName, sItem.market, this.tbMatsuiMyCode.Text);
            // TopMost is set and then cleared, which brings the window forward without keeping it
            // on top.
            FrmSummary.TopMost = true;
			FrmSummary.Show();
            // On the first show, if the main form has a usable width and position, the summary is
            // placed to its right; later shows keep whatever placement it has.
            if (49 < this.Width && 0 <= this.Top && this.IsFirstShowSummary)
            {
                FrmSummary.Left = this.Left + this.Width;
                FrmSummary.Top = this.Top;
                this.IsFirstShowSummary = false;
            }
            FrmSummary.TopMost = false;
        }
		public void showStockDetailByOuterSw(StockItem sItem, StockItemUc siUc)
		{
			// Runs the external viewer from its own directory, with %CODE% in the parameter text
			// replaced by the item code. The previous current directory is restored afterwards, so
			// relative paths such as report/ still resolve.
			string curDir = System.Environment.CurrentDirectory;
			System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(this.tbAltViewerPath.Text));
			System.Diagnostics.Process.Start(this.tbAltViewerPath.Text, this.tbAltViewerParam.Text.Replace("%CODE%", sItem.sCode));
			System.IO.Directory.SetCurrentDirectory(curDir);
            this.Focus();
		}
		/// <summary>
		/// Returns 0 for the report window, 1 for the external viewer and -1 for nothing. With no
		/// viewer path the result is 0. Otherwise holding Alt swaps the primary choice set by
		/// ckbxAltViewerPrimary, and a missing viewer file shows an error and gives -1.
		/// </summary>
		int showStockDetailMode(){
			int ret = -1;
			if(this.tbAltViewerPath.Text == ""){
				ret = 0;
			}else if(this.ckbxAltViewerPrimary.Checked){
				if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt){
					ret = 0;
				}else if(!System.IO.File.Exists(this.tbAltViewerPath.Text)){
					System.Windows.Forms.MessageBox.Show(this.tbAltViewerPath.Text + " が存在しません。", "エラー",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					ret = -1;
				}else{
					ret = 1;
				}
			}else{
				if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt){
					if(!System.IO.File.Exists(this.tbAltViewerPath.Text)){
						System.Windows.Forms.MessageBox.Show(this.tbAltViewerPath.Text + " が存在しません。", "エラー",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
						ret = -1;
					}else{
						ret = 1;
					}
				}else{
					ret = 0;
				}
			}
			return ret;
		}
		public void showStockDetail(StockItem sItem, StockItemUc siUc){
			int mode = this.showStockDetailMode();
			if(0 == mode){
				this.showStockDetailByReportWindow(sItem, siUc);
			}else if(1 == mode){
				this.showStockDetailByOuterSw(sItem, siUc);
			}
		}
        /// <summary>
        /// Returns a fixed base path.
        /// </summary>
        string fnameWithoutExtension()
        {
            string fname;

            fname = "data/data";

            return fname;
        }

        #region eventHandlers

        /// <summary>
        /// Clears _gotHistDuringMarketOpen for every item in ItemHt and ItemHtExtracted.
        /// </summary>
        void resetHistory(){
            foreach(StockItem si in ItemHt.Values){
                si._gotHistDuringMarketOpen = false;
            }
            foreach(StockItem si in ItemHtExtracted.Values){
                si._gotHistDuringMarketOpen = false;
            }
        }
        /// <summary>
        /// Keeps the first reason recorded for a code; later reasons are ignored.
        /// </summary>
        void addDeleteHt(string sCode, string msg){
            if(DeleteHt[sCode] == null){
                DeleteHt.Add(sCode, msg);
            }
        }
        /// <summary>
        /// Mark-and-sweep pruning of one table. Each item is first unmarked, then marked by any
        /// rule it fails. Checked or targeted items are exempt from every rule unless their
        /// selection contains (削除).
        /// </summary>
        void removeImproperStocks(Hashtable ht, DateTime dtNow)
        {
            // Items not listed since the market-open day nudAutoDeleteDays back count as stale;
            // 0.1 day of slack is added to that span.
            DateTime dt = Tool.marketOpenDayBefore((int)this.nudAutoDeleteDays.Value);
            double _tDays;
            TimeSpan ts= DateTime.Now - dt; 
            _tDays = ts.TotalDays+0.1;
            foreach (StockItem item in ht.Values)
            {
                if (item.sCode == "0000")
                {
                    //指標用
                    continue;
                }
                
                item._doDelete = false;
                double _maxMarketCap = (double)nudMaxMarketCap.Value;
                double _minMarketCap = (double)nudMinMarketCap.Value;
                double _minPerformTimes = (double)nudMinPerformTimes.Value;
                int _minPrice = (int)nudMinPrice.Value;
				double _mm100man = (double)(item.lastPrice) * (double)item.sUnit / 10000.0;
                double _budget150pct = (double)this.nudBudget.Value * 1.2;
                
                TimeSpan _tLastOnList = dtNow - item.lastOnList;
                if (item.sCode.Length != 4)
                {
                    item._doDelete = true;
                    printStatus(PrintMode.Attn, "銘柄コードが４桁で無いので削除しました：" + item.sCode + "," + item.sName);
                    addDeleteHt(item.sCode, "銘柄コードが４桁で無い");
                }
                else
                {
                    // Protected items leave through continue, skipping the turnover, budget and
                    // range rules as well.
                    if(item.check1 || 0 < item.targetPrice){
                        if(item.selection.IndexOf("(削除)") < 0){
                            item._doDelete = false;
                            continue;
                        }
                    }
                    // The price, stale, market-cap and selection rules form an else-if chain, so
                    // at most one of them logs. The stale rule applies only to ItemHt and is not
                    // recorded in DeleteHt.
                    if((0 < item.lastPrice && item.lastPrice <= _minPrice) && item.check1==false && item.targetPrice == 0)
                    {
                        item._doDelete = true;
                        printStatus(PrintMode.Attn, "株価" + _minPrice + "円以下なので削除しました：" + item.lastPrice + "円," + item.sCode + "," + item.sName);
                        addDeleteHt(item.sCode, "株価" + _minPrice + "円以下");
                    }
                    else if(ht==ItemHt && _tLastOnList.TotalDays>_tDays && !item.check1 && item.targetPrice==0){
                        item._doDelete = true;
                        printStatus(PrintMode.Attn, "最後の自動登録後" + (int)nudAutoDeleteDays.Value + "営業日をすぎているので削除しました：" +  item.sCode + "," + item.sName);
                    }
                    else if(_maxMarketCap<=item.marketCap && item.check1==false && item.targetPrice==0)
                    {
                        item._doDelete = true;
                        printStatus(PrintMode.Attn, "時価総額" + _maxMarketCap + "億以上なので削除しました：" + item.marketCap + "億," + item.sCode + "," + item.sName);
                        addDeleteHt(item.sCode, "時価総額" + _maxMarketCap + "億以上");
                    }
                    else if ((0.0 < item.marketCap && item.marketCap < _minMarketCap) && item.check1 == false && item.targetPrice == 0)
                    {
                        item._doDelete = true;
                        printStatus(PrintMode.Attn, "時価総額" + _minMarketCap + "億未満なので削除しました：" + item.marketCap + "億," + item.sCode + "," + item.sName);
                        addDeleteHt(item.sCode, "時価総額" + _minMarketCap + "億未満");
                    }
                    else if (0 <= item.selection.IndexOf("(削除)"))
                    {
                        item._doDelete = true;
                        printStatus(PrintMode.Attn, "削除が選択されたので削除しました：" + item.sCode + "," + item.sName);
                        addDeleteHt(item.sCode, "削除選択");
                    }
                }
                // Turnover rule: while the market is open, performTimes is scaled by 9 divided by
                // the hours since 9:00, so 10 trades at 12:00 count as 30. Before 9:00 the factor
                // is negative and falls back to 1. This reason is not recorded in DeleteHt.
                if(0<item.performTimes && item.check1==false && item.targetPrice==0){
                    double _2pcntOfDay=1;
                    if(IsMarketOpen){
                        DateTime openDt = new DateTime(this.DtNow.Year, this.DtNow.Month, this.DtNow.Day,9, 0, 0);
                        TimeSpan ts2=System.DateTime.Now - openDt; 
                        _2pcntOfDay=9/ts2.TotalHours;
                        if(_2pcntOfDay <= 0){
                            _2pcntOfDay=1;
                        }
                    }
                    if(item.performTimes * _2pcntOfDay < _minPerformTimes)
                    {
                        item._doDelete = true;
                        printStatus(PrintMode.Attn, "約定回数" + _minPerformTimes + "未満(取引時間割合に応じて算定)なので削除しました：" + item.performTimes + "回," + item.sCode + "," + item.sName);
                    }
                }
                if (_budget150pct <= _mm100man && item.check1 == false && item.targetPrice == 0)
                {
                    item._doDelete = true;
                    printStatus(PrintMode.Attn, "予算額の1.2倍の" + _budget150pct + "万以上なので削除しました：" + _mm100man + "万円," + item.sCode + "," + item.sName);
                    addDeleteHt(item.sCode, "予算額の1.2倍の" + _budget150pct + "万以上");
                }
                bool cut = false;
                // Range rule over 25 history entries from index 0: (max - min) / curPrice x 100,
                // so 1100 and 1000 at curPrice 1000 give 10%, which is cut when below
                // nudOneMonthPcnt. A curPrice of 0 yields infinity or NaN, which never compares
                // below the limit, and items without a control skip this rule.
                StockItemUc siUc = (StockItemUc)ItemUcHt[item.sCode];
                double _1monthPcnt = 0.0;
                int _monthLen = 25;
                if (siUc != null)
                {
                    int maxPrice = Int32.MinValue;
                    int minPrice = Int32.MaxValue;
                    if (Tool.getMaxAndMin(siUc.sHist, 0, _monthLen, ref maxPrice, ref minPrice))
                    {
                        _1monthPcnt = (double)(maxPrice - minPrice) / (double)item.curPrice * 100;
                        if (_1monthPcnt < (double)this.nudOneMonthPcnt.Value)
                        {
                            cut = true;
                        }
                    }
                }
                if (cut && item.check1 == false && item.targetPrice == 0)
                {
                    printStatus(PrintMode.Attn, _monthLen+"日(約一ヶ月）での値動きが" + nudOneMonthPcnt.Value + "%未満なので削除しました：" + _1monthPcnt.ToString("0.#") + "％,"  + item.sCode + "," + item.sName);
                    item._doDelete = true;
                    addDeleteHt(item.sCode, _monthLen + "日(約一ヶ月）での値動きが" + nudOneMonthPcnt.Value + "%未満");
                }
            }
            //削除
            try
            {
                // Sweep: collect the marked codes first, then remove them.
                List<string> removeArr = new List<string>();
                foreach (StockItem item in ht.Values)
                {
                    if (item._doDelete)
                    {
                        removeArr.Add(item.sCode);
                    }
                }
                {
                    string tmp = "";
                    // For ItemHtExtracted, every occurrence of a removed code in tbConfirm gets a
                    // + prefix and lines starting with + are dropped, so 1234,Name becomes
                    // +1234,Name and disappears. For ItemHt, tmp stays empty and the text box is
                    // untouched.
                    if(ht==ItemHtExtracted){
                        tmp = this.tbConfirm.Text;
                    }
                    foreach (string cd in removeArr)
                    {
                        ht.Remove(cd);
                        tmp=tmp.Replace(cd, "+"+cd);
                    }

                    if (ht == ItemHt)
                    {
                        // ItemHt is then trimmed further by removeStocksByLicense.
                        removeStocksByLicense(ht);
                    }

                    if (removeArr.Count > 0)
                    {
                        // The layout is refreshed only when something was removed.
                        this.autoLocateStocks();
                    }

                    if (ht == ItemHtExtracted)
                    {
                        this.tbConfirm.Text = "";
                        // Lines keep their CR after the LF split, so appending LF restores CRLF;
                        // the final Trim removes the last break.
                        string[] lines = tmp.Split('\n');
                        for (int i = 0; i < lines.Length; i++)
                        {
                            if (!lines[i].StartsWith("+"))
                            {
                                this.tbConfirm.Text += lines[i] + "\n";
                            }
                        }
                        this.tbConfirm.Text = this.tbConfirm.Text.Trim();
                    }
                }

            }
            catch { }

        }
        /// <summary>
        /// Bulk removal by mode. Mode 1 keeps checked, targeted or memo items; mode 2 keeps checked
        /// or targeted items; mode 3 is like mode 1 and also keeps items listed in the last 90
        /// minutes. Any other mode deletes everything except 0000.
        /// </summary>
        void removeAllStocksItemHt(Hashtable ht, int mode){
            foreach (StockItem item in ht.Values)
            {
                if (item.sCode == "0000")
                {
                    //指標用
                    continue;
                }
                item._doDelete = true;
                if(mode==1){
                    // A null myMemo is not equal to "" and so also keeps the item.
                    if(item.check1 || 0<item.targetPrice || item.myMemo != ""){
                        item._doDelete=false;
                        continue;
                    }
                }
                if(mode==2){
                    if(item.check1 || 0<item.targetPrice){
                        item._doDelete=false;
                        continue;
                    }
                }
                if(mode==3){
                    if(item.check1 || 0<item.targetPrice || item.myMemo != ""){
                        item._doDelete=false;
                        continue;
                    }
                    // An item last listed 60 minutes before DtNow gives 60 < 90 and is kept; one
                    // listed 120 minutes before is deleted.
                    TimeSpan ts=this.DtNow - item.lastOnList;
                    if(ts.TotalMinutes<(60+30)){ //約定があったり、買付余力で直接登録した場合を考慮して90分までは削除しない
                        item._doDelete=false;
                        continue;
                    }
                }
            }
            //削除
            try
            {
                List<string> removeArr = new List<string>();
                foreach (StockItem item in ht.Values)
                {
                    if (item._doDelete)
                    {
                        removeArr.Add(item.sCode);
                    }
                }
                {
                    foreach (string cd in removeArr)
                    {
                        ht.Remove(cd);
                    }

                    if (removeArr.Count > 0)
                    {
                        this.autoLocateStocks();
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Bulk removal for the extracted table, with the same rules as modes 1 and 2 of
        /// removeAllStocksItemHt; any other mode deletes everything except 0000. Removed codes are
        /// also stripped from tbConfirm using the + marking.
        /// </summary>
        void removeAllStocksItemHtExtracted(Hashtable ht, int mode)
        {
            foreach (StockItem item in ht.Values)
            {
                if (item.sCode == "0000")
                {
                    //指標用
                    continue;
                }
                item._doDelete = true;
                if (mode == 1)
                {
                    if (item.check1 || 0 < item.targetPrice || item.myMemo != "")
                    {
                        item._doDelete = false;
                        continue;
                    }
                }
                if (mode == 2)
                {
                    if (item.check1 || 0 < item.targetPrice)
                    {
                        item._doDelete = false;
                        continue;
                    }
                }
            }
            //削除
            try
            {
                List<string> removeArr = new List<string>();
                foreach (StockItem item in ht.Values)
                {
                    if (item._doDelete)
                    {
                        removeArr.Add(item.sCode);
                    }
                }
                {
                    string tmp = "";
                    tmp = this.tbConfirm.Text;
                    foreach (string cd in removeArr)
                    {
                        ht.Remove(cd);
                        tmp = tmp.Replace(cd, "+" + cd);
                    }
                    if(removeArr.Count > 0){
                        this.autoLocateStocks();
                    }
                    // tbConfirm is rebuilt on every call, even when nothing was removed, which
                    // also normalises its line breaks and trims the ends.
                    this.tbConfirm.Text = "";
                    {
                        string[] lines = tmp.Split('\n');
                        for (int i = 0; i < lines.Length; i++)
                        {
                            if (!lines[i].StartsWith("+"))
                            {
                                this.tbConfirm.Text += lines[i] + "\n";
                            }
                        }
                        this.tbConfirm.Text = this.tbConfirm.Text.Trim();
                    }
                }

            }
            catch { }
        }
        #endregion
    }

}
