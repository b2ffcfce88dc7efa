/*
 * Handles closing the main window, the automatic collection of stocks, and the events of the main
 * form's controls. Form1_FormClosing calls stopAllThread, copies each on-screen stock control's
 * link back into its StockItem and writes the three stock hashtables to binary files. It then
 * calls saveCfg to copy every setting control into Cfg and write it as XML, waits on the sixteen
 * ThreadParam workers and closes the log. registrationFromSiteAndMyList checks canUseMatsui, shows
 * the wait form and runs each enabled collector in turn; each collector appends to one body
 * string, which ends up in the status list and an alert window. addToList turns the lines of the
 * extracted-text box into ItemHt entries numbered by line, and the other handlers check choices,
 * recolor inputs and redraw through setDataToGraph and linkMouseEnter.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using Microsoft.VisualBasic;


namespace CheckStock
{
    public partial class Form1 : Form
    {
        #region メイン画面処理関連

        /// <summary>
        /// Copies the state of the setting controls on this form, the six ucEmerge panels and
        /// FrmSummary into the shared Cfg object, then writes Cfg to data/CheckStock.xml. Combo
        /// boxes are stored by SelectedIndex, so reordering their items changes what a saved value
        /// means when it is read back.
        /// </summary>
        private void saveCfg()
        {
            Cfg.doAutoStart = ckbxAutoStart.Checked;
            Cfg.doUseOsoru = ckbxUseOsoru.Checked;
            Cfg.doUseKabutanTech = ckbxUseKabutanTech.Checked;
            Cfg.doUseKabutan = ckbxUseKabutan.Checked;
            Cfg.doUseKabutanNensyo = ckbxUseKabutanNensyo.Checked;
            Cfg.doUseMatsui = ckbxUseMatsui.Checked;
            // NumericUpDown.Value is a decimal; casting it to int drops any fraction the control
            // allows, while fields cast to double keep it.
            Cfg.autoDeleteDays = (int)nudAutoDeleteDays.Value;
            Cfg.matsuiMyCode = tbMatsuiMyCode.Text;
            Cfg.doEmail = ckbxDoEmail.Checked;
            Cfg.simpleMail = ckbxSimpleMail.Checked;
            Cfg.includeAllofMylist = ckbxIncludeAllofMylist.Checked;
            Cfg.tekijiMail = ckbxTekijiMail.Checked;
            Cfg.emergeNumBefore = (int)nudEmergeNumBefore.Value;
            Cfg.emergeGyakuhibu = ckbxEmergeGyakuhibu.Checked;
            Cfg.emergePsMagRate = cbbxEmergePsMagRate.SelectedIndex; //レポート作成の括弧内のＰＳ倍率選択 2015/12/27
            Cfg.reportType = cbbxEmergeReport.SelectedIndex; //確認銘柄用レポート形式選択 2016/1/14
            Cfg.emergeNum = (int)nudEmergeNum.Value;
            Cfg.emergeMailSubjectHeader = tbEmergeMailSubjectHeader.Text;
            Cfg.newRegMail = ckbxNewRegMail.Checked;
            Cfg.emergeMail = ckbxEmergeMail.Checked;
            Cfg.emergeMailSort = cbbxEmergeMailSort.SelectedIndex;
            Cfg.emergeSound = ckbxEmergeAlertWin.Checked;
            Cfg.emergeWav = ucEmergeWav.tbWavPath.Text;
            Cfg.onlyEmergeMode = ckbxEmergeOnlyMode.Checked;
            Cfg.tokuOnlyMode = ckbxTokuOnlyMode.Checked;
            Cfg.tokuMode = cbbxTokuMode.SelectedIndex;
            Cfg.tokuExclude = tbTokuExclude.Text;

            // The six ucEmerge panels each hold one set of alert conditions, and the six blocks
            // differ only in their numeric suffix. A new panel field must be added to all six
            // blocks to stay consistent. Colors are stored as ARGB ints.
            Cfg.emargeColor1 = ucEmerge1.pbColor.BackColor.ToArgb();
            Cfg.emergeGapIndexV2_1 = ucEmerge1.cbbxEmergeGap.SelectedIndex;
            Cfg.emergePeakIndexV2_1 = ucEmerge1.cbbxEmergePeak.SelectedIndex;
            Cfg.emergeeUpDnIndex1 = ucEmerge1.cbbxEmergeUpDn.SelectedIndex;
            Cfg.emergeUpDn2Index1 = ucEmerge1.cbbxEmergeUpDn2.SelectedIndex;
            Cfg.emergeHL1 = ucEmerge1.cbbxEmergeHL.SelectedIndex;
            Cfg.oncePerDay1 = ucEmerge1.ckbxOncePerDay.Checked;

            Cfg.emargeColor2 = ucEmerge2.pbColor.BackColor.ToArgb();
            Cfg.emergeGapIndexV2_2 = ucEmerge2.cbbxEmergeGap.SelectedIndex;
            Cfg.emergePeakIndexV2_2 = ucEmerge2.cbbxEmergePeak.SelectedIndex;
            Cfg.emergeeUpDnIndex2 = ucEmerge2.cbbxEmergeUpDn.SelectedIndex;
            Cfg.emergeUpDn2Index2 = ucEmerge2.cbbxEmergeUpDn2.SelectedIndex;
            Cfg.emergeHL2 = ucEmerge2.cbbxEmergeHL.SelectedIndex;
            Cfg.oncePerDay2 = ucEmerge2.ckbxOncePerDay.Checked;

            Cfg.emargeColor3 = ucEmerge3.pbColor.BackColor.ToArgb();
            Cfg.emergeGapIndexV2_3 = ucEmerge3.cbbxEmergeGap.SelectedIndex;
            Cfg.emergePeakIndexV2_3 = ucEmerge3.cbbxEmergePeak.SelectedIndex;
            Cfg.emergeeUpDnIndex3 = ucEmerge3.cbbxEmergeUpDn.SelectedIndex;
            Cfg.emergeUpDn2Index3 = ucEmerge3.cbbxEmergeUpDn2.SelectedIndex;
            Cfg.emergeHL3 = ucEmerge3.cbbxEmergeHL.SelectedIndex;
            Cfg.oncePerDay3 = ucEmerge3.ckbxOncePerDay.Checked;

            Cfg.emargeColor4 = ucEmerge4.pbColor.BackColor.ToArgb();
            Cfg.emergeGapIndexV2_4 = ucEmerge4.cbbxEmergeGap.SelectedIndex;
            Cfg.emergePeakIndexV2_4 = ucEmerge4.cbbxEmergePeak.SelectedIndex;
            Cfg.emergeeUpDnIndex4 = ucEmerge4.cbbxEmergeUpDn.SelectedIndex;
            Cfg.emergeUpDn2Index4 = ucEmerge4.cbbxEmergeUpDn2.SelectedIndex;
            Cfg.emergeHL4 = ucEmerge4.cbbxEmergeHL.SelectedIndex;
            Cfg.oncePerDay4 = ucEmerge4.ckbxOncePerDay.Checked;

            Cfg.emargeColor5 = ucEmerge5.pbColor.BackColor.ToArgb();
            Cfg.emergeGapIndexV2_5 = ucEmerge5.cbbxEmergeGap.SelectedIndex;
            Cfg.emergePeakIndexV2_5 = ucEmerge5.cbbxEmergePeak.SelectedIndex;
            Cfg.emergeeUpDnIndex5 = ucEmerge5.cbbxEmergeUpDn.SelectedIndex;
            Cfg.emergeUpDn2Index5 = ucEmerge5.cbbxEmergeUpDn2.SelectedIndex;
            Cfg.emergeHL5 = ucEmerge5.cbbxEmergeHL.SelectedIndex;
            Cfg.oncePerDay5 = ucEmerge5.ckbxOncePerDay.Checked;

            Cfg.emargeColor6 = ucEmerge6.pbColor.BackColor.ToArgb();
            Cfg.emergeGapIndexV2_6 = ucEmerge6.cbbxEmergeGap.SelectedIndex;
            Cfg.emergePeakIndexV2_6 = ucEmerge6.cbbxEmergePeak.SelectedIndex;
            Cfg.emergeeUpDnIndex6 = ucEmerge6.cbbxEmergeUpDn.SelectedIndex;
            Cfg.emergeUpDn2Index6 = ucEmerge6.cbbxEmergeUpDn2.SelectedIndex;
            Cfg.emergeHL6 = ucEmerge6.cbbxEmergeHL.SelectedIndex;
            Cfg.oncePerDay6 = ucEmerge6.ckbxOncePerDay.Checked;

            // Market-cap and yesterday-price thresholds; the UpDn offsets are kept as double, the
            // others are truncated to int.
            Cfg.emergeUpperMC = (int)nudEmergeUpperMC.Value;
            Cfg.emergeUpperMCStartMinus = (int)nudEmergeUpperMCStartMinus.Value;
            Cfg.emergeUpperMCCurMinus = (int)nudEmergeUpperMCCurMinus.Value;
            Cfg.emergeUpperMCUpDnMinus = (double)nudEmergeUpperMCUpDnMinus.Value;
            Cfg.emergeLowerMC = (int)nudEmergeLowerMC.Value;
            Cfg.emergeLowerMCStartPlus = (int)nudEmergeLowerMCStartPlus.Value;
            Cfg.emergeLowerMCCurPlus = (int)nudEmergeLowerMCCurPlus.Value;
            Cfg.emergeLowerMCUpDnPlus = (double)nudEmergeLowerMCUpDnPlus.Value;
            Cfg.emergeYestPrice = (int)nudEmergeYestPrice.Value;
            Cfg.emergeYestPriceStartPlus = (int)nudEmergeYestPriceStartPlus.Value;
            Cfg.emergeYestPriceCurPlus = (int)nudEmergeYestPriceCurPlus.Value;

            Cfg.tekijiExclude = tbTekijiExclude.Text;
            Cfg.tekijiWav = ucTekijiWav.tbWavPath.Text;
            Cfg.confirmStocks = tbConfirm.Text;

            Cfg.changeWaitFormPos = ckbxChangeWaitFormPos.Checked;
            Cfg.changeWaitFormPosX = (int)nudChangeWaitFormX.Value;
            Cfg.changeWaitFormPosY = (int)nudChangeWaitFormY.Value;

            Cfg.stockSelection = tbStockSelection.Text;

            // A size is saved only when it is above a floor (50 for this form, 100 for
            // FrmSummary). A window shrunk to that size or smaller therefore keeps the last stored
            // size instead of writing a tiny one.
            if (this.Height > 50)
                Cfg.mainH = this.Height;
            if (this.Width > 50)
                Cfg.mainW = this.Width;
            if (FrmSummary.Height > 100)
                Cfg.subH = FrmSummary.Height;
            if (FrmSummary.Width > 100)
                Cfg.subW = FrmSummary.Width;

            // The console lines only trace the widths; what is stored is the right-hand panel's
            // width, not the SplitterDistance of splitContainer3.
            System.Console.WriteLine("this.splitContainer3=" + this.splitContainer3.Width);
            System.Console.WriteLine("this.splitContainer3 Panel2=" + this.splitContainer3.Panel2.Width);
            int difSp3P2;
            difSp3P2 = this.splitContainer3.Width - this.splitContainer3.Panel2.Width;
            System.Console.WriteLine("this.splitContainer3 diff=" + difSp3P2);
            System.Console.WriteLine("this.splitContainer3.SplitterDistance=" + this.splitContainer3.SplitterDistance);
            Cfg.extractListPnlWidth = this.splitContainer3.Panel2.Width;

            Cfg.dayChartDistance = this.splitContainer4.SplitterDistance;
            Cfg.chartDistance = this.splitContainer5.SplitterDistance;

            // Track bar Value is already an int and is stored as it stands.
            Cfg.chartGraphX = tbGraphX.Value;
            Cfg.chartGraphY = tbGraphY.Value;

            // int.Parse throws FormatException if the combo box text is not a whole number. That
            // would stop saveCfg before the XML write, at a point where the stock .bin files have
            // already been written by the caller.
            Cfg.minPerformTimesForReport = int.Parse(cbbxMinPerformTimesForReport.Text);
            Cfg.perLimit = (int)nudPer.Value;
            Cfg.pbrLimit = (double)nudPbr.Value;
            Cfg.yieldRateLimit = (double)nudYieldRate.Value;
            Cfg.trustRateLimit = (double)nudTrustRate.Value;

            Cfg.marketCapLimit = (double)nudMarketCap.Value;
            Cfg.performTimesLimit = (int)nudPerformTimes.Value;
            Cfg.growthRateLimit = (int)nudGrowthRate.Value;
            Cfg.minPrice = (double)nudMinPrice.Value;
            Cfg.budgetLimit = (double)nudBudget.Value;
            Cfg.minKairi75 = (double)nudMinKairi75.Value;
            Cfg.maxKairi75 = (double)nudMaxKairi75.Value;
            Cfg.minKairi200 = (double)nudMinKairi200.Value;
            Cfg.maxKairi200 = (double)nudMaxKairi200.Value;
            Cfg.maxMarketCap = (double)nudMaxMarketCap.Value;
            Cfg.minMarketCap = (double)nudMinMarketCap.Value;
            Cfg.minPerformTimes = (double)nudMinPerformTimes.Value;
            Cfg.oneMonthPcnt = (int)nudOneMonthPcnt.Value;
            Cfg.yosenDaytrL = (int)nudYosenDaytrL.Value;
            Cfg.gekiDaytrL = (int)nudGekiDaytrL.Value;
            Cfg.swingL = (int)nudSwingL.Value;
            Cfg.swingH = (int)nudSwingH.Value;
            Cfg.nensyoDays = (int)nudNensyoDays.Value;
            Cfg.nensyoHigh = (int)nudNensyoHigh.Value;
            Cfg.nensyoLow = (int)nudNensyoLow.Value;
            Cfg.nensyoCount = (int)nudNensyoCount.Value;
            Cfg.crossDays = (int)nudCrossDays.Value;
            Cfg.crossHigh = (int)nudCrossHigh.Value;
            Cfg.crossLow = (int)nudCrossLow.Value;
            Cfg.ichimokuUpCount = (int)nudIchimokuUpCount.Value;

            // Fifteen title/URL pairs are read from text boxes on FrmSummary, so that form must
            // still exist when saveCfg runs.
            Cfg.fmTitle1 = FrmSummary.tbTitle1.Text;
            Cfg.fmUrl1 = FrmSummary.tbUrl1.Text;
            Cfg.fmTitle2 = FrmSummary.tbTitle2.Text;
            Cfg.fmUrl2 = FrmSummary.tbUrl2.Text;
            Cfg.fmTitle3 = FrmSummary.tbTitle3.Text;
            Cfg.fmUrl3 = FrmSummary.tbUrl3.Text;
            Cfg.fmTitle4 = FrmSummary.tbTitle4.Text;
            Cfg.fmUrl4 = FrmSummary.tbUrl4.Text;
            Cfg.fmTitle5 = FrmSummary.tbTitle5.Text;
            Cfg.fmUrl5 = FrmSummary.tbUrl5.Text;

            Cfg.fmTitle6 = FrmSummary.tbTitle6.Text;
            Cfg.fmUrl6 = FrmSummary.tbUrl6.Text;
            Cfg.fmTitle7 = FrmSummary.tbTitle7.Text;
            Cfg.fmUrl7 = FrmSummary.tbUrl7.Text;
            Cfg.fmTitle8 = FrmSummary.tbTitle8.Text;
            Cfg.fmUrl8 = FrmSummary.tbUrl8.Text;
            Cfg.fmTitle9 = FrmSummary.tbTitle9.Text;
            Cfg.fmUrl9 = FrmSummary.tbUrl9.Text;
            Cfg.fmTitle10 = FrmSummary.tbTitle10.Text;
            Cfg.fmUrl10 = FrmSummary.tbUrl10.Text;

            Cfg.fmTitle11 = FrmSummary.tbTitle11.Text;
            Cfg.fmUrl11 = FrmSummary.tbUrl11.Text;
            Cfg.fmTitle12 = FrmSummary.tbTitle12.Text;
            Cfg.fmUrl12 = FrmSummary.tbUrl12.Text;
            Cfg.fmTitle13 = FrmSummary.tbTitle13.Text;
            Cfg.fmUrl13 = FrmSummary.tbUrl13.Text;
            Cfg.fmTitle14 = FrmSummary.tbTitle14.Text;
            Cfg.fmUrl14 = FrmSummary.tbUrl14.Text;
            Cfg.fmTitle15 = FrmSummary.tbTitle15.Text;
            Cfg.fmUrl15 = FrmSummary.tbUrl15.Text;

            Cfg.altViewerPath = tbAltViewerPath.Text;
            Cfg.altViewerParam = tbAltViewerParam.Text;
            Cfg.isAltViewerPrimary = ckbxAltViewerPrimary.Checked;

            // The file is written only after every field is set, so it holds one snapshot of all
            // the controls.
            Config.WriteFile("data/CheckStock.xml", Cfg);
        }

        /// <summary>
        /// Handles the closing event: stop threads, save stock data and settings, then block the UI
        /// thread until the workers report done. When IsApplicationExit is set, only stopAllThread
        /// runs and nothing is saved or waited for.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Called first; the actual waiting for the workers happens later in waitForFinish,
            // after the saves.
            stopAllThread();

            if (IsApplicationExit) return;

            // The link state held by each on-screen StockItemUc is copied into its StockItem
            // before serializing. A code with no control gets null from the Hashtable indexer and
            // is left as it is.
            foreach (StockItem cs in ItemHtExtracted.Values)
            {
                StockItemUc csUc = (StockItemUc)ItemUcHtExtracted[cs.sCode];
                if (csUc != null) saveUiItemToSItem(csUc.sLink, cs);
            }

            foreach (StockItem cs in ItemHt.Values)
            {
                StockItemUc csUc = (StockItemUc)ItemUcHt[cs.sCode];
                if (csUc != null) saveUiItemToSItem(csUc.sLink, cs);
            }

            // ItemHt goes to a file named from fnameWithoutExtension() with .bin appended; the
            // extracted list and the back-test table use fixed paths under data/.
            string file = fnameWithoutExtension() + ".bin";
            Tool.SaveToBinaryFile(ItemHt, file);
            Tool.SaveToBinaryFile(ItemHtExtracted, "data/data_extract.bin");
            Tool.SaveToBinaryFile(BackTestHt, "data/backtest.bin");

            // Settings are saved after the stock files, and the log is flushed so lines written so
            // far reach disk before the possibly long waits below.
            saveCfg();
            StreamWLog.Flush();

            // Workers are waited on from 16 down to 1. Each wait polls up to 600 times one second
            // apart, so the worst case is 16 × 600 seconds.
            waitForFinish(ThreadParam16);
            waitForFinish(ThreadParam15);
            waitForFinish(ThreadParam14);
            waitForFinish(ThreadParam13);
            waitForFinish(ThreadParam12);
            waitForFinish(ThreadParam11);
            waitForFinish(ThreadParam10);
            waitForFinish(ThreadParam9);
            waitForFinish(ThreadParam8);
            waitForFinish(ThreadParam7);
            waitForFinish(ThreadParam6);
            waitForFinish(ThreadParam5);
            waitForFinish(ThreadParam4);
            waitForFinish(ThreadParam3);
            waitForFinish(ThreadParam2);
            waitForFinish(ThreadParam1);

            // The log is closed last, after all waits and a one-second pause.
            Thread.Sleep(1000);
            if (StreamWLog != null) StreamWLog.Close();
        }

        /// <summary>
        /// Polls th.isWorking once a second for at most 600 passes (ten minutes), then returns
        /// whether or not the worker stopped. Each pass shows the count and calls Refresh, because
        /// the UI thread is blocked in Sleep and would not repaint by itself.
        /// </summary>
        private void waitForFinish(ThreadParam th)
        {
            for (int i = 0; i < 600; i++)
            {
                if (th.isWorking == false) break;

                Thread.Sleep(1000);
                printStatus("スレッド終了待ち：" + i);
                Refresh();
            }
        }

        #endregion

        #region 自動登録処理

        /// <summary>
        /// Makes sure the three index-fund codes are in ht. A missing code is added with a fixed
        /// name and memo and a price snapshot; an existing entry only has lastOnList set to now,
        /// keeping its prices and memo.
        /// </summary>
        private void regStandardStock(Hashtable ht)
        {
            string sCode;

            sCode = "1321";
            if (ht[sCode] == null)
            {
                StockItem cs = new StockItem();
                cs.sCode = sCode;
                cs.sName = "日経225連動型上場投資信託";
                cs.myMemo = "★野村日経平均★指標用";
                cs.lastOnList = DateTime.Now;
                // The price fields of the new item are filled through ref arguments before the
                // item is stored in ht.
                Tool.getRealTimePriceFromYahoo(cs.sCode, ref cs.curPrice, ref cs.lastPrice, ref cs.startPrice, ref cs.highPrice, ref cs.lowPrice, ref cs.performStocks);
                ht[cs.sCode] = cs;
            }
            else
            {
                StockItem cs = (StockItem)ht[sCode];
                cs.lastOnList = DateTime.Now;
            }

            sCode = "1551";
            if (ht[sCode] == null)
            {
                StockItem cs = new StockItem();
                cs.sCode = sCode;
                cs.sName = "JASDAQ-TOP20上場投信";
                cs.myMemo = "★ジャス２０★指標用";
                cs.lastOnList = DateTime.Now;
                Tool.getRealTimePriceFromYahoo(cs.sCode, ref cs.curPrice, ref cs.lastPrice, ref cs.startPrice, ref cs.highPrice, ref cs.lowPrice, ref cs.performStocks);
                ht[cs.sCode] = cs;
            }
            else
            {
                StockItem cs = (StockItem)ht[sCode];
                cs.lastOnList = DateTime.Now;
            }

            sCode = "1563";
            if (ht[sCode] == null)
            {
                StockItem cs = new StockItem();
                cs.sCode = sCode;
                cs.sName = "マザーズ･コア上場投信";
                cs.myMemo = "★マザーズ・コア上場★指標用";
                cs.lastOnList = DateTime.Now;
                Tool.getRealTimePriceFromYahoo(cs.sCode, ref cs.curPrice, ref cs.lastPrice, ref cs.startPrice, ref cs.highPrice, ref cs.lowPrice, ref cs.performStocks);
                ht[cs.sCode] = cs;
            }
            else
            {
                StockItem cs = (StockItem)ht[sCode];
                cs.lastOnList = DateTime.Now;
            }
        }

        /// <summary>
        /// Returns false without collecting when canUseMatsui() gives 0, or when toku-only mode is
        /// on and canUseMatsui(true, true) gives 0. Otherwise it runs the collectors and returns
        /// false only if the My-code check below fails. Each collector appends to body by ref, so
        /// the order of calls is the order of lines in the summary.
        /// </summary>
        private bool registrationFromSiteAndMyList()
        {
            bool ret = true;

            // ms is kept for later: only the value 1 triggers the My-code check and getMatsui.
            int ms = canUseMatsui();
            if (ms == 0)
                return false;

            if (ckbxTokuOnlyMode.Checked && canUseMatsui(true, true) == 0)
                return false;

            string body = "";

            // Paired with FrmWaitHide at the end; both early returns above happen before this, so
            // they leave no wait form open.
            FrmWaitShow();
            if (ckbxTokuOnlyMode.Checked)
            {
                // In toku-only mode searchUpBestStock runs first. Then report/toku-yest.csv, if it
                // exists, is read whole as Shift_JIS into TokuYestStocks; if it is missing,
                // TokuYestStocks keeps its previous value.
                searchUpBestStock();

                //ドキュメントのパスを取得
                string treFileName = "report/toku-yest.csv";
                //ファイルの存在チェック
                if (System.IO.File.Exists(treFileName))
                {
                    //TEXTファイルをStreamReaderで読み込む
                    System.IO.StreamReader rsd = new System.IO.StreamReader(treFileName, Encoding.GetEncoding("shift_jis"));
                    TokuYestStocks = rsd.ReadToEnd();
                    rsd.Close();
                }
            }

            // Shared data is loaded and the index codes are registered before any collector runs.
            Tool.readTrustDataWhenRequired(false, this);
            Tool.readHibiKohyo();
            regStandardStock(ItemHt);

            if (ms == 1)
            {
                // A quote request built with getRealMatsuiMyCode tests the code, and a null result
                // is treated as a bad code. The text box is then cleared, ret becomes false and
                // getMatsui is skipped, but the collectors below still run.
                var result = Tool.httpGet("http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/quote.cgi?F=template/tp_kabu_kakaku&QCODE=7203/T", Encoding.GetEncoding("Shift_JIS"));
                if (result == null)
                {
                    printStatus(PrintMode.ErrMsgBox, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    tbMatsuiMyCode.Text = "";
                    tbMatsuiMyCode.Refresh();
                    ret = false;
                }
                else
                {
                    getMatsui("午後", false, ref body);
                }
            }

            if (ckbxUseKabutanTech.Checked)
            {
                // Each read call gets ExtractMode.AutoList and DtNow and returns a count, which is
                // appended as a line starting with *B. For example, n = 4 gives a line ending in
                // "= 4件".
                int n = readTradersStop(ExtractMode.AutoList, DtNow, false);
                body += "*B Traders's Web ストップ高安銘柄 = " + n + "件\r\n";

                getKabutanMorningNews(ref body);

                n = readFiscoDoui(ExtractMode.AutoList, DtNow, false);
                body += "*B FISCO 出来た株・動いた株 = " + n + "件\r\n";

                kabutanSupriseClosingForDays(3, ref body);

                n = readHibiOpen(ExtractMode.AutoList, DtNow, false);
                body += "*B 東証、日々公表銘柄 = " + n + "件\r\n";

                n = readMashitanpo(ExtractMode.AutoList, DtNow, false);
                body += "*B 増し担保規制解除への道 = " + n + "件\r\n";
            }

            if (ckbxUseKabutan.Checked)
            {
                getKabutanTyuiho(false, ref body);
            }

            if (ckbxUseOsoru.Checked)
            {
                getOsorubeki(false, ref body);
                readShitekabuKen(DtNow, ref body);
            }

            printStatus(body);

            // The alert window opens when any of the five source checkboxes is on, showing body
            // followed by the fixed schedule text.
            if (ckbxUseMatsui.Checked || ckbxUseOsoru.Checked || ckbxUseKabutanTech.Checked || ckbxUseKabutan.Checked || ckbxUseKabutanNensyo.Checked)
            {
                FrmAlert.showWindow("収集した銘柄\r\n\r\n" + body + "\r\n次の時刻でも自動で行います。"
                    + "\r\n**常時監視（10分間隔に1回、ｼｪｱｳｴｱ版ﾗｲｾﾝｽ購入者は急騰急落ﾁｪｯｶｰﾓｰﾄﾞ3分）"
                    + "\r\n*毎時正時" + "\r\nA 8時25分" + "\r\nB 18時40分" + "\r\nC 21時");
            }

            // createHashTableFromConfirmText runs after all collection, while the wait form is
            // still shown.
            createHashTableFromConfirmText();

            FrmWaitHide();

            return ret;
        }

        #endregion

        #region UI部品の処理

        private void btnWrite_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 抽出銘柄をマイリストへ
        /// </summary>
        private void btnAddToMylist_Click(object sender, EventArgs e)
        {
            // Refuses to add when the extracted list is blank. Monitoring is detected from the
            // caption of btnStart, so changing that caption text changes this check.
            if (tbExtracted.Text.Trim().Length == 0)
            {
                printStatus(PrintMode.ErrMsgBox, "抽出リストが空欄です。銘柄の抽出を行ってください。");
                return;
            }
            if (btnStart.Text == "監視停止")
            {
                printStatus(PrintMode.ErrMsgBox, "監視中は追加できません。一度停止させて追加させてください。");
                return;
            }

            addToConfirmTb();

            printStatus(PrintMode.NmlMsgBox, "「マイリスト」タブのマイリストで抽出結果を確認し、右上の監視開始ボタンで監視をスタートさせてください。");
        }

        /// <summary>
        /// 抽出銘柄を収集リストへ
        /// </summary>
        private void addToList()
        {
            // setMarketStatus is called only while the start button still shows the "start
            // monitoring" caption, that is, when monitoring is not running.
            if (btnStart.Text == "監視開始")
            {
                setMarketStatus();
            }

            // Every item's webExtractListOrder is reset to 0 first. Items missing from the current
            // text end up with 0, and listed ones get their 1-based line position.
            foreach (object cs in ItemHt.Values)
            {
                ((StockItem)cs).webExtractListOrder = 0;
            }

            // Each line is code[,name[,memo]]. Blank lines are skipped but still count in i, so
            // order numbers can have gaps: text "A\n\nB" gives A order 1 and B order 3.
            string[] allLines = tbExtracted.Text.Split('\n');
            for (int i = 0; i < allLines.Length; i++)
            {
                allLines[i] = allLines[i].Trim();
                if (allLines[i].Length == 0) continue;

                string[] workLine1 = allLines[i].Split(new char[] { ',' });
                if (workLine1.Length >= 1)
                {
                    string name = "";
                    if (workLine1.Length > 1) name = workLine1[1];
                    StockItem cx = (StockItem)ItemHt[workLine1[0]];
                    // A new code goes through updateHashTable with price 0. The memo from a
                    // three-field line is set only if the item now exists and already has a
                    // non-null myMemo.
                    if (cx == null)
                    {
                        updateHashTable(ItemHt, DtNow, false, workLine1[0], name, 0, null);
                        cx = (StockItem)ItemHt[workLine1[0]];
                        if (workLine1.Length == 3)
                        {
                            if (cx != null && cx.myMemo != null) cx.myMemo = workLine1[2];
                        }
                    }
                    else
                    {
                        // An existing code is updated with its own curPrice. A memo is taken only
                        // from lines with exactly three fields, so a fourth field means no memo
                        // change.
                        updateHashTable(ItemHt, DtNow, false, workLine1[0], name, cx.curPrice, null);
                        if (workLine1.Length == 3)
                        {
                            // The memo is put in front unless myMemo already contains it: "abc"
                            // with memo "x" becomes "x abc", and a second run with "x" leaves it
                            // unchanged.
                            if (cx.myMemo != null && cx.myMemo.IndexOf(workLine1[2]) < 0) cx.myMemo = workLine1[2] + " " + cx.myMemo;
                        }
                        printStatus("既存銘柄の更新をしました：" + allLines[i]);
                    }
                    // cx stays null if ItemHt still has no entry for the code after
                    // updateHashTable, and then no order is set.
                    if (cx != null) cx.webExtractListOrder = i + 1;
                }
            }

            // Runs once, after all lines are processed.
            autoLocateStocks();
        }

        private void btnAddToList_Click(object sender, EventArgs e)
        {
            if (tbExtracted.Text.Trim().Length == 0)
            {
                printStatus(PrintMode.ErrMsgBox, "抽出リストが空欄です。銘柄の抽出を行ってください。");
                return;
            }

            addToList();
        }

        /// <summary>
        /// Owner-draw for the status list; the checks run in order, so a hint line that also has an
        /// error marker stays cyan. For unselected rows: a line starting with 【ヒント】 is light cyan.
        /// One with " 注意：" past index 0 is gold, one with " エラー：" past index 0 is light red, and
        /// others use the normal back color. Example: "12:00 注意：x" finds the marker at 5 and is
        /// gold.
        /// </summary>
        private void lbStatus_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index -1 comes with an empty list; then only the background is drawn.
            if (e.Index > -1)
            {
                string item = ((ListBox)sender).Items[e.Index].ToString();
                Brush bgBrush = null;

                if ((e.State & DrawItemState.Selected) != DrawItemState.Selected)
                {
                    if (item.StartsWith("【ヒント】"))
                    {
                        bgBrush = new SolidBrush(Color.FromArgb(175, 255, 255));
                    }
                    else if (item.IndexOf(" 注意：") > 0)
                    {
                        bgBrush = new SolidBrush(Color.FromArgb(255, 215, 0));
                    }
                    else if (item.IndexOf(" エラー：") > 0)
                    {
                        bgBrush = new SolidBrush(Color.FromArgb(255, 160, 160));
                    }
                    else
                    {
                        bgBrush = new SolidBrush(e.BackColor);
                    }
                }
                else
                {
                    bgBrush = new SolidBrush(e.BackColor);
                }

                e.Graphics.FillRectangle(bgBrush, e.Bounds);
                e.Graphics.DrawString(item, e.Font, new SolidBrush(e.ForeColor), e.Bounds);
                bgBrush.Dispose();
            }
        }

        /// <summary>
        /// Warns when this source is switched on with no My-code typed, then reuses the all-off
        /// check.
        /// </summary>
        private void ckbxUseMatsui_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbxUseMatsui.Checked && tbMatsuiMyCode.Text == "")
            {
                printStatus(PrintMode.AttnMsgBox, "松井証券の今日のＭｙコードを入れてください（会員限定）。");
            }

            ckbxUseSite_CheckedChanged(null, null);
        }

        /// <summary>
        /// Reads the five checkboxes directly and ignores sender and e, which is why it can be
        /// called with nulls.
        /// </summary>
        private void ckbxUseSite_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbxUseMatsui.Checked == false && ckbxUseOsoru.Checked == false && ckbxUseKabutanTech.Checked == false && ckbxUseKabutan.Checked == false && ckbxUseKabutanNensyo.Checked == false)
            {
                printStatus(PrintMode.Attn, "恐るべき注目銘柄、松井証券、株探全てオフとなりました。監視対象はマイリストと既に収集した銘柄になります。");
            }
        }

        /// <summary>
        /// Index 0 counts as no filter; any other choice makes the box yellow. Like the order and
        /// search handlers, every change redraws through setDataToGraph, then calls linkMouseEnter
        /// with "0000" and false.
        /// </summary>
        private void cbbxFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbbxFilter.SelectedIndex > 0)
                cbbxFilter.BackColor = Color.Yellow;
            else
                cbbxFilter.BackColor = SystemColors.Window;

            setDataToGraph();
            linkMouseEnter("0000", false);
        }

        private void cbbxOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Orders 2–11, 16 and 17, and any whose text contains 場中 or 日内G, need signal analysis
            // results. Without DidTechnique the box is reset to 0. That assignment raises this
            // event again with index 0.
            if (2 <= cbbxOrder.SelectedIndex && cbbxOrder.SelectedIndex < 12
                || cbbxOrder.SelectedIndex == 16 || cbbxOrder.SelectedIndex == 17
                || 0 <= cbbxOrder.Text.IndexOf("場中") || 0 <= cbbxOrder.Text.IndexOf("日内G"))
            {
                if (!DidTechnique)
                {
                    printStatus(PrintMode.ErrMsgBox, "シグナル分析を行わないと、この順番表示は出来ません。");
                    cbbxOrder.SelectedIndex = 0;
                }
            }

            // Order 22 is refused while lbData index 2 is selected, and order 23 while index 1 is
            // selected; each message names the list the order belongs to.
            if (cbbxOrder.SelectedIndex == 22 && lbData.SelectedIndex == 2)
            {
                printStatus(PrintMode.ErrMsgBox, "自動収集リストでのみ、この順番表示が可能です。");
                cbbxOrder.SelectedIndex = 0;
            }
            else if (cbbxOrder.SelectedIndex == 23 && lbData.SelectedIndex == 1)
            {
                printStatus(PrintMode.ErrMsgBox, "マイリストでのみ、この順番表示が可能です。");
                cbbxOrder.SelectedIndex = 0;
            }

            setDataToGraph();
            linkMouseEnter("0000", false);
        }

        private void cbbxSearchKey_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// DoNotWorkSerchKey lets code change the key without searching. Any text makes the box
        /// yellow. A search runs for empty text, which clears it, or for two or more characters;
        /// exactly one character only shows a hint. Typing "a" shows the hint, and "ab" searches.
        /// </summary>
        private void tbSerchKey_TextChanged(object sender, EventArgs e)
        {
            if (DoNotWorkSerchKey)
                return;

            if (cbbxSearchKey.Text.Length > 0)
                cbbxSearchKey.BackColor = Color.Yellow;
            else
                cbbxSearchKey.BackColor = SystemColors.Window;

            if (cbbxSearchKey.Text.Length > 1 || cbbxSearchKey.Text.Length == 0)
            {
                setDataToGraph();
                linkMouseEnter("0000", false);
            }
            else
            {
                printStatus(PrintMode.Attn, "自動検索は２文字以上で有効です。１文字は、その後スペースキーを入れると検索できます。");
            }
        }

        /// <summary>
        /// Enter searches whatever the length, so a one-character key can still be used.
        /// </summary>
        private void tbSerchKey_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                setDataToGraph();
                linkMouseEnter("0000", false);
            }
        }

        #endregion

        private void btnEmailSetting_Click(object sender, EventArgs e)
        {
            // Opens the mail settings dialog modally, owned by this form.
            MSettings.ShowDialog(this);
        }

        /// <summary>
        /// checkMailSettings returns null when the settings can be used, or a message to show.
        /// Sending uses Cfg's SMTP fields and the decrypted stored password, and err is null on
        /// success.
        /// </summary>
        private void btnEmailTestSend_Click(object sender, EventArgs e)
        {
            string wkStr = MSettings.checkMailSettings();
            if (wkStr != null)
            {
                printStatus(PrintMode.ErrMsgBox, wkStr);
                return;
            }

            string err;
            Tool.sendMail(Cfg.smtpServer
                 , Cfg.smtpPort
                 , Cfg.smtpDoRequireStartTls
                 , Cfg.smtpDoRequireAuth
                 , Cfg.smtpAccount
                 , PasswordEncoder.Decrypt(Cfg.smtpPwEncrypt, "PASSWORD_KEY_PLACEHOLDER")
                 , false, Cfg.mailFrom, Cfg.mailTo, "テスト", "テスト", null, out err);

            if (err == null)
            {
                printStatus(PrintMode.NmlMsgBox, "タイトル、本文とも「テスト」というメールを送りました。");
            }
            else
            {
                printStatus(PrintMode.ErrMsgBox, err);
            }
        }

        /// <summary>
        /// Same check, then receiveMailCommand is called with Cfg's POP3 fields. A null result
        /// means receiving failed and an empty list means no mail. Titles are shown one message box
        /// each, last element first: with three titles the boxes show indexes 2, 1 and 0.
        /// </summary>
        private void btnEmailTestRecv_Click(object sender, EventArgs e)
        {
            string wkStr = MSettings.checkMailSettings();
            if (wkStr != null)
            {
                printStatus(PrintMode.ErrMsgBox, wkStr);
                return;
            }

            string ret = "";
            ArrayList titles = Tool.receiveMailCommand(Cfg.pop3Server, Cfg.pop3Port, Cfg.pop3DoRequireSsl,
                             Cfg.pop3Account, PasswordEncoder.Decrypt(Cfg.pop3PwEncrypt, "PASSWORD_KEY_PLACEHOLDER"), 2, "", ref ret, this);
            if (titles == null)
            {
                printStatus(PrintMode.ErrMsgBox, "メールが受信できませんでした。");
                return;
            }
            if (titles.Count == 0)
            {
                printStatus(PrintMode.NmlMsgBox, "メールサーバーには接続しましたが、メールがありませんでした。");
                return;
            }


            for (int i = 0; i < titles.Count; i++)
            {
                string title = (string)titles[titles.Count - i - 1];
                printStatus(PrintMode.NmlMsgBox, "試しにメールを受信しました。メールタイトルは以下でした。\r\n" + title);
            }
        }

        /// <summary>
        /// Does nothing while Cfg is still null. When a mail-type box is checked, Cfg is handed to
        /// MSettings before the check, and a failed check shows the message and unchecks the box.
        /// The uncheck raises this handler again, which then stops because Checked is false.
        /// </summary>
        private void ckbxMailType_CheckedChanged(object sender, EventArgs e)
        {
            if (Cfg == null) return;

            CheckBox ckbx = (CheckBox)sender;
            if (ckbx.Checked)
            {
                MSettings.Cfg = Cfg;
                var wk = MSettings.checkMailSettings();
                if (wk != null)
                {
                    printStatus(PrintMode.ErrMsgBox, wk);
                    ckbx.Checked = false;
                }
            }
        }

        /// <summary>
        /// Turning auto-start off only shows a warning; no setting is changed here.
        /// </summary>
        private void ckbxAutoStart_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbxAutoStart.Checked == false)
            {
                printStatus(PrintMode.AttnMsgBox, "起動時にシグナル検出しないと、シグナル検出が行われるまで銘柄一覧にシグナル状態が表示されません。");
            }
        }
    }
}
