/*
 * Runs the stock-watch form's monitoring cycle. tmrWatch_Tick decrements SecLeft once per tick
 * from the cycle length held in cbbxDuration and triggers each phase at a fixed remaining value:
 * the day-change reset, data gathering while the market is open, the price fetch and mail
 * commands, saving and alert mails once background threads finish, and then signal detection and
 * target-price reports. Time-of-day jobs (8:30, 9:00:10, 18:40, 20:00 and 21:00) run once a day
 * behind flags that are cleared when the date moves on. The two item tables, ItemHt for the
 * automatic list and ItemHtExtracted for my list, are paired with control tables keyed by stock
 * code, and they share state with Cfg and flags such as SecLeft, RequestFastAction,
 * DoPostponeRefreshPrice and DoRequestTechique. Reports are written under report/ through
 * Tool.addFileToTop and mailed through sendHtmlMail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Security;
using System.Web.Mail;
using System.Windows.Forms;

namespace CheckStock
{
	/// <summary>
	/// CheckStock の概要の説明です。
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Returns true only when the full daily reset ran. That happens when at least 24 hours
        /// have passed since Cfg.lastUsed and the market is neither before open nor on holiday. If
        /// 24 hours have passed but the market is in one of those two states, only Cfg.lastUsed is
        /// moved. tmrWatch_Tick calls this in its first phase, right after setMarketStatus, and
        /// ignores the result.
        /// </summary>
        private bool resetWhenDayChanged(DateTime dtNow)
        {
            bool isReset = false;

            // This runs on every call, before and independent of the 24-hour test.
            resetMatsuiAndOthersWhenDayChanged(dtNow);
            Tool.MarketStatus curStatus = Tool.getMarketStatus();
            // Example: lastUsed is yesterday 8:50 and now is 9:05, giving 24.25 hours, so a reset
            // runs once the status is past BeforeOpen. At 8:40 the difference is 23.8 hours and
            // nothing is reset.
            TimeSpan tmsDiff = (dtNow - Cfg.lastUsed);
            if (tmsDiff.TotalHours >= 24 && (curStatus != Tool.MarketStatus.BeforeOpen  && curStatus != Tool.MarketStatus.Holiday)) // 日中庭場の中で日付が変わっていても、強制リセットしないように書く。
            {
                isReset = true;
                FrmWaitShow();
                DeleteHt.Clear();

                // 7/15追加：特設モードのリセットブロックを追加した。
                if (ckbxTokuOnlyMode.Checked)
                {
                    // In special mode the automatic list is emptied completely: controls are
                    // disposed through UcDispose before both tables are cleared. The ItemHt loop
                    // below therefore has nothing to visit in that mode, and only my list keeps
                    // its items.
                    setDataToGraph(false);
                    UcDispose(ItemUcHt);
                    ItemUcHt.Clear();
                    ItemHt.Clear();
                }

                // 最終使用日時を当日 8:50 にリセットする。
                Cfg.lastUsed = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, 8, 50, 0);

                // Example: a 700-character memo becomes its first 600 characters plus the
                // two-character "……", which is 602. That stays under the limit, so the memo is not
                // cut again at the next reset.
                int mm = 605;   // 備考欄が 605 文字を超えたら切り詰める。
                foreach (StockItem si in ItemHt.Values)
                {
                    // Dropping the day's rate history and zeroing the counters makes the emerging
                    // and signal checks start the new day from nothing.
                    si.past.Clear();

                    si._doDelete = false;
                    si._doUrgent = false;
                    si._signaled = false;

                    si._nState1 = 0;
                    si._nEmergeSig = 0;
                    si._nContinue = 0;
                    // A zero curPrice makes addPriceToStockItemIfNotExist queue the item for a
                    // price fetch no matter what its last rate time was.
                    si.curPrice = 0;
                    si.lastPrice = 0;

                    si.cond1ClearCounterOneDay = 0;
                    si.cond2ClearCounterOneDay = 0;
                    si.cond3ClearCounterOneDay = 0;
                    si.cond4ClearCounterOneDay = 0;
                    si.cond5ClearCounterOneDay = 0;
                    si.cond6ClearCounterOneDay = 0;

                    if (mm < si.myMemo.Length)
                    {
                        si.myMemo = si.myMemo.Substring(0, mm - 5);
                        si.myMemo += "……";
                    }

                    // The item is passed to updateHashTable with its code and name, a zero price
                    // and a null last argument, using the reset time dtNow.
                    updateHashTable(ItemHt, dtNow, false, si.sCode, si.sName, 0, null);

                    // The control table can lack a code, so a null result is skipped. Otherwise
                    // the control's cached history is dropped for the new day.
                    StockItemUc oUc = (StockItemUc)ItemUcHt[si.sCode];
                    if (oUc != null) oUc.sHist = null;
                }
                // This repeats the same per-day reset for my list. Unlike ItemHt, this list is
                // never emptied in special mode.
                foreach (StockItem si in ItemHtExtracted.Values)
                {
                    si.past.Clear();

                    si._doDelete = false;
                    si._doUrgent = false;
                    si._signaled = false;

                    si._nState1 = 0;
                    si._nEmergeSig = 0;
                    si._nContinue = 0;
                    si.curPrice = 0;
                    si.lastPrice = 0;

                    si.cond1ClearCounterOneDay = 0;
                    si.cond2ClearCounterOneDay = 0;
                    si.cond3ClearCounterOneDay = 0;
                    si.cond4ClearCounterOneDay = 0;
                    si.cond5ClearCounterOneDay = 0;
                    si.cond6ClearCounterOneDay = 0;

                    // 抽出銘柄は条件価格を明示しておくことが重要なので、備考欄はクリアせず切り詰めるだけにする。
                    if (mm < si.myMemo.Length)
                    {
                        si.myMemo = si.myMemo.Substring(0, mm - 5);
                        si.myMemo += "……";
                    }

                    updateHashTable(ItemHtExtracted, dtNow, false, si.sCode, si.sName, 0, null);

                    StockItemUc oUc = (StockItemUc)ItemUcHtExtracted[si.sCode];
                    if (oUc != null) oUc.sHist = null;
                }
                createSearchKeyItems();

                // 急騰急落レポートは消して良い。シグナル到達度とかで収集したファイルは消さない。
                File.Delete("report/rep_emerging.html");
                // File.Delete does nothing when a file is absent, so these calls also succeed on a
                // day when some of the reports were never written.
                File.Delete("report/rep_emerging1.html");
                File.Delete("report/rep_emerging2.html");
                File.Delete("report/rep_emerging3.html");
                File.Delete("report/rep_emerging4.html");
                File.Delete("report/rep_emerging5.html");
                File.Delete("report/rep_newreg.html");
                File.Delete("report/news.html");
                File.Delete("report/stock.html");
                File.Delete("report/rep_emerging_nopre.html");

                if (ItemHt.Count > 0) printStatus("株価更新を終えました。");

                FrmWaitHide();
            }

            // 寄付前または休日なら、最終使用日を直近の立会日にする。
            if (tmsDiff.TotalHours >= 24 && (curStatus == Tool.MarketStatus.BeforeOpen || curStatus == Tool.MarketStatus.Holiday))
            {
                // Moving lastUsed back to the latest trading day means the 24-hour test is
                // measured from that day. The reset can then fire once the market reaches its open
                // states.
                Cfg.lastUsed = getLastMarketOpenDay();
            }

            return isReset;
        }
        
        /// <summary>
        /// タイトルと本文を指定アドレスへメール送信する
        /// </summary>
        private void sendHtmlMail(string title, string matilTo, string body, string attachedFile)
        {
            string tMsg = MSettings.checkMailSettings();
            if (tMsg != null)
            {
                printStatus(PrintMode.Err, tMsg);
                return;
            }
            string err = null;
            // A non-null err counts as a failure even if sendMail returned true, so a success
            // message is printed only when both checks pass.
            if (!Tool.sendMail(Cfg.smtpServer, Cfg.smtpPort, Cfg.smtpDoRequireStartTls, Cfg.smtpDoRequireAuth, Cfg.smtpAccount, PasswordEncoder.Decrypt(Cfg.smtpPwEncrypt, "PASSWORD_KEY_PLACEHOLDER"), true, Cfg.mailFrom, matilTo, title, body, attachedFile, out err) || err != null)
            {
                printStatus(PrintMode.Err, err);
                return;
            }

            printStatus(PrintMode.Attn, title + "メールを送信しました。");
        }

        /// <summary>
        /// Sends to the configured Cfg.mailTo address. Every mail sent from this file goes through
        /// this overload.
        /// </summary>
        private void sendHtmlMail(string title, string body, string attachedFile)
        {
            sendHtmlMail(title, Cfg.mailTo, body, attachedFile);
        }

        /// <summary>
        /// Checks both lists for sharply rising or falling stocks and combines their text into one
        /// report. baseTimeItemHt is filled by the automatic-list check only. My list gets a
        /// throwaway date, so the caller receives the automatic list's base time and passes it on
        /// to checkAndSendNewRegStock. Returns true when either list found something.
        /// </summary>
        private bool checkAndSendEmergeStock(bool isBacktest, ref DateTime baseTimeItemHt)
        {
            bool ret = false;
            string nopre = "report/rep_emerging_nopre.html";
            // The scratch file is deleted before it is written, so it holds only this run's text.
            File.Delete(nopre);

            FrmWaitShow();

            string nonecomment = "";
            string preforEDelete = "";
            string todayPre = "";       // メールタイトルに付ける文字列
            nonecomment += "■■■■■■■■■■↓↓ここから自動収集リスト↓↓■■■■■■■■■■\r\n";
            DateTime dummyDateTime = DateTime.MinValue;
            // Both checks append to the same nonecomment, preforEDelete and todayPre by ref. The
            // my-list marker line is therefore added even when the automatic list found nothing.
            bool ret1 = checkEmergingStocks(ItemHt, ItemUcHt, 1, "l", isBacktest, ref baseTimeItemHt, ref nonecomment, ref preforEDelete, ref todayPre);
            nonecomment += "■■■■■■■■■■↓↓ここからマイリスト↓↓■■■■■■■■■■\r\n";
            bool ret2 = checkEmergingStocks(ItemHtExtracted, ItemUcHtExtracted, 1, "le", isBacktest, ref dummyDateTime, ref nonecomment, ref preforEDelete, ref todayPre);
            if (ret1 || ret2)
            {
                File.Delete(nopre);
                Tool.addFileToTop(nopre, nonecomment + preforEDelete);

                // The file just written is read back as the mail body. The reader is closed before
                // anything deletes or rewrites this path, such as the next run's File.Delete at
                // the top.
                StreamReader sr = new StreamReader(nopre);
                string mail = sr.ReadToEnd();

                // 一見で見やすくする
                sr.Close();
                // The <pre> wrapper keeps the plain text's line breaks and column alignment when
                // the report is shown as HTML.
                mail = "<pre>\r\n" + mail + "</pre>\r\n";
                if (ckbxEmergeMail.Checked)
                {
                    string title = "";
                    // Example subject: header text "[CS]" and DatetimeForMail "10:05" give
                    // "[CS]急騰急落配信＠10:05 " followed by todayPre. The empty title adds nothing.
                    sendHtmlMail(tbEmergeMailSubjectHeader.Text + title + "急騰急落配信＠" + DatetimeForMail + " " + todayPre, mail, null);
                }

                // This keeps six generations of the report. The moves run from oldest to newest so
                // that every destination name is already free. File.Move throws when the
                // destination exists, so running the moves in the other order would fail.
                File.Delete("report/rep_emerging5.html");
                if (File.Exists("report/rep_emerging4.html")) File.Move("report/rep_emerging4.html", "report/rep_emerging5.html");
                if (File.Exists("report/rep_emerging3.html")) File.Move("report/rep_emerging3.html", "report/rep_emerging4.html");
                if (File.Exists("report/rep_emerging2.html")) File.Move("report/rep_emerging2.html", "report/rep_emerging3.html");
                if (File.Exists("report/rep_emerging1.html")) File.Move("report/rep_emerging1.html", "report/rep_emerging2.html");
                if (File.Exists("report/rep_emerging.html")) File.Move("report/rep_emerging.html", "report/rep_emerging1.html");

                File.Delete("report/rep_emerging.html");
                Tool.addFileToTop("report/rep_emerging.html", mail);

                if (ckbxEmergeAlertWin.Checked) FrmAlert.showWindow("急騰急落銘柄が検出されました。\r\n「▽フィルタ選択」を急騰急落比率にするか\r\n「▽コマンド選択」を直近の急騰急落結果にすることで\r\n確認できます。");
                ucEmergeWav.playSound();
                autoLocateStocks();
                ret = true;
            }
            else
            {
                // When nothing is found, only the latest report is removed. The numbered history
                // files stay as they were.
                printStatus(PrintMode.Attn, "急騰急落銘柄はありませんでした。");
                File.Delete("report/rep_emerging.html");
                ret = false;
            }

            FrmWaitHide();
            return ret;
        }
        /// <summary>
        /// Follows the same steps as the emerge check, but for newly registered stocks in the
        /// automatic list only, measured from the baseTime that the emerge check produced.
        /// rep_newreg.html keeps a single generation, and mailing depends on ckbxNewRegMail.
        /// </summary>
        private bool checkAndSendNewRegStock(DateTime baseTime)
        {
            string nopre = "report/rep_emerging_nopre.html";
            File.Delete(nopre);

            FrmWaitShow();

            bool ret = false;
            File.Delete(nopre);

            string nonecomment = "";
            string resultComment = "";
            if (checkEmergingNewRegStocks(ItemHt, ItemUcHt, 1, "l", baseTime, ref nonecomment, ref resultComment))
            {
                File.Delete(nopre);
                Tool.addFileToTop(nopre, nonecomment + resultComment);

                StreamReader sr = new StreamReader(nopre);
                string mail = sr.ReadToEnd();

                // 一見で見やすくする
                sr.Close();
                mail = "<pre>\r\n" + mail + "</pre>\r\n";
                // Example subject: header "[CS]" at 14:20 gives "[CS]新規登録順配信＠14:20". Unlike the
                // emerge mail, no todayPre suffix is added.
                if (ckbxNewRegMail.Checked) sendHtmlMail(tbEmergeMailSubjectHeader.Text + "新規登録順配信＠" + DatetimeForMail, mail, null);

                File.Delete("report/rep_newreg.html");
                Tool.addFileToTop("report/rep_newreg.html", mail);
                autoLocateStocks();
                ret = true;
            }
            else
            {
                printStatus(PrintMode.Attn, "新規登録銘柄はありませんでした。");
                File.Delete("report/rep_newreg.html");
                ret = false;
            }

            FrmWaitHide();
            return ret;
        }
        /// <summary>
        /// Takes the search key from the combo-box text. Tool.parseText gets an empty start marker
        /// and "(" as the end marker. When it succeeds, the text it extracted into strSK is
        /// returned; otherwise the whole trimmed text is used.
        /// </summary>
        private string getSearchKey(string pullDownText)
        {
            string strSK = "";
            pullDownText = pullDownText.Trim();
            if (Tool.parseText(ref pullDownText, "", "(", ref strSK))
            {
                return strSK;
            }
            else
            {
                return pullDownText;
            }
        }

        /// <summary>
        /// Each tick shows SecLeft and then decrements it, so all phase tests see the decremented
        /// value. Example with D = 600: a tick that starts at 600 drops to 599 and runs the
        /// day-change phase. The next two ticks run the data phase (598) and the price phase (597).
        /// The save and distribute window runs from 595 down to 5, signals run at 5, and at 0 the
        /// counter reloads to 600. If the mode switches D to 60 while SecLeft is 300, the D-k
        /// phases are skipped until the next reload.
        /// </summary>
        private void tmrWatch_Tick(object sender, System.EventArgs e)
        {
            // The cycle length in seconds, kept as text because it is written into the combo box
            // that the later phases parse. Emerge-only mode with a positive license check in share
            // mode uses 180. The special and Welnovo modes use 60, and special mode is applied
            // last so it wins.
            string dur = "600";
            if (ckbxEmergeOnlyMode.Checked)
            {
                int olicon = SyneVio.SyneVio.isGoodRLicenseKey(CnfApp.lcsKey);
                if (ExecuteMode == ExeMode.Share && 0 < olicon)
                {
                    dur = "180";
                }
                else
                {
                    dur = "600";
                }
            }
            else
            {
                dur = "600";
            }

            if (WelnovoOnly) dur = "60";
            if (ckbxTokuOnlyMode.Checked) dur = "60"; // 特設は 1 分。
            cbbxDuration.Text = dur;

            // ● 8:30 を過ぎたら朝の処理を一度だけ行う。
            DateTime dt0830 = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 8, 30, 0);
            // The morning job uses DtNow's date with the current clock time. IsFirstPastMorning
            // keeps it to one run until the reset further down, which happens only while the
            // market is Close and the date differs from Cfg.lastUsed.
            TimeSpan tms0830 = System.DateTime.Now - dt0830;
            if (MarketStatus != Tool.MarketStatus.Holiday && !IsFirstPastMorning && tms0830.TotalSeconds > 0)
            {
                IsFirstPastMorning = true;

                if (ckbxTokuOnlyMode.Checked)
                {
                    // The search runs only while the hour is still 8, so a morning pass that first
                    // happens after 9:00 skips it.
                    if (DateTime.Now.Hour == 8) searchUpBestStock();
                }

                if (ckbxUseKabutanTech.Checked)
                {
                    string tMsg = "";
                    getKabutanMorningNews(ref tMsg);
                }
                btnDetectSignal.PerformClick();
            }

            // ● 9:00:10 を過ぎると IsFirstPast9 を立て、カウントダウンをやりなおす。
            DateTime dt09 = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 9, 0, 10);
            TimeSpan tms09 = System.DateTime.Now - dt09;
            if (!IsFirstPast9 && tms09.TotalSeconds > 0)
            {
                IsFirstPast9 = true;
                // The first tick after 9:00:10 restarts the countdown at full length, which lines
                // the first cycle's phases up with the open. IsFirstPast9 is cleared only before
                // open on a new date.
                SecLeft = Int32.Parse(cbbxDuration.Text);
            }

            // ● 18:40 と 21:00 を過ぎた最初の機会に、夕方の銘柄発掘処理を行う。
            DateTime dt1840ld = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 18, 40, 0);
            TimeSpan tms1840ld = DtNow - dt1840ld;
            // The two evening flags are independent. If the program starts after 21:00, both are
            // true in the same tick: the block runs once and sets both flags.
            bool flag18 = (MarketStatus != Tool.MarketStatus.Holiday && !IsFirstPastEvening && tms1840ld.TotalSeconds > 0);
            DateTime dt2100 = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 21, 0, 0);
            TimeSpan tms2100 = DtNow - dt2100;
            bool flag21 = (MarketStatus != Tool.MarketStatus.Holiday && !IsFirstPastEvening2 && tms2100.TotalSeconds > 0);
            if (flag18 || flag21)
            {
                FrmWaitShow();

                if (flag18) IsFirstPastEvening = true;
                if (flag21) IsFirstPastEvening2 = true;

                if (ckbxUseKabutanTech.Checked)
                {
                    string tMsg = "";
                    readTradersStop(ExtractMode.AutoList, DtNow, false);
                    readFiscoDoui(ExtractMode.AutoList, DtNow, false);
                    kabutanSupriseClosingForDays(3, ref tMsg);
                    readHibiOpen(ExtractMode.AutoList, DtNow, false);
                    readMashitanpo(ExtractMode.AutoList, DtNow, false);
                }

                // ★株探のキーワード銘柄抽出
                if (ckbxUseKabutan.Checked)
                {
                    string tMsg = "";
                    getKabutanTyuiho(true, ref tMsg);
                }

                if (ckbxUseOsoru.Checked)
                {
                    string tMsg = "";
                    readShitekabuKen(DtNow, ref tMsg);
                }

                FrmWaitHide();

                btnDetectSignal.PerformClick();
            }

            // 日付が変わったら、一日一回の処理フラグを戻す。
            if (Cfg.lastUsed.Day != DtNow.Day && MarketStatus == Tool.MarketStatus.BeforeOpen)
            {
                IsFirstPast9 = false;
                IsFirstPastEvening = false;
                IsFirstPastEvening2 = false;
            }
            if (Cfg.lastUsed.Day != DtNow.Day && MarketStatus == Tool.MarketStatus.Close)
            {
                IsFirstPastMorning = false;
            }

            // ● 20:00 を過ぎたら、ストップ高・安の履歴を一日一回取得する。
            DateTime dt2000 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 20, 0, 0);
            TimeSpan tms2000 = DateTime.Now - dt2000;
            // Cfg.lastStopData stores today's 20:00 as a string and is saved, so the fetch runs
            // once per date even across restarts. DateTime.Parse("0:00") is today at midnight.
            // Example: data last stored 3.6 days before midnight gives (int)3.6 = 3 days. A gap of
            // 40 days is capped at 25, and no stored data at all gives 1.
            if (0 <= tms2000.TotalHours && Cfg.lastStopData != dt2000.ToString())
            {
                DateTime lastStopDate = DateTime.MinValue;
                Tool.loadStopData(ref lastStopDate);
                double days;
                if (lastStopDate == DateTime.MinValue)
                {
                    days = 1;
                }
                else
                {
                    TimeSpan tmsStop = DateTime.Parse("0:00") - lastStopDate;
                    days = Math.Min(25, tmsStop.TotalDays);
                }
                Tool.getStopHistory((int)days, true, this);
                Cfg.lastStopData = dt2000.ToString();
                saveCfg();
            }

            // 毎分の処理
            if (DateTime.Now.Second < 5)
            {
                DoStartEveryMin = true;
            }
            else if (DoStartEveryMin)
            {
                DatetimeForMail = DateTime.Now.Hour + ":" + DateTime.Now.Minute.ToString("00");
                DoStartEveryMin = false;
                doEveryMin();
            }

            lblStatus.Text = SecLeft + "秒";
            SecLeft--;

            // 昼休み中は何もしない。
            DateTime dt1130 = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 11, 30, 0);
            TimeSpan tms1130 = DateTime.Now - dt1130;
            if (IsMarketOpen && tms1130.TotalSeconds > 0)
            {
                TimeSpan tmsToAfternoon = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 12, 30, 0) - DateTime.Now;
                int secToAfternoon = (int)tmsToAfternoon.TotalSeconds;
                if (0 < secToAfternoon && secToAfternoon < 3600 && IsMarketOpen)
                {
                    if (SecLeft == 0) SecLeft = Int32.Parse(cbbxDuration.Text);
                    return;
                }
            }

            // ● 監視の最初：日付更新のチェック
            if (SecLeft == Int32.Parse(cbbxDuration.Text) - 1)
            {
                if (isSomeThreadWorking_v2())
                {
                    DoPostponeRefreshPrice = true;
                    printStatus(PrintMode.Attn, "バックグラウンドでの株価更新が終えていないので、今回の更新を見合わせました①");
                }
                else
                {
                    DoPostponeRefreshPrice = false;
                }

                if (!DoPostponeRefreshPrice)
                {
                    if (IsMarketOpen || 0 < DoRequestTechique)
                    {
                        printStatus(PrintMode.Nml, "■■■監視の最初■■■ 自動収集リスト＝" + ItemHt.Count + "件、マイリスト＝" + ItemHtExtracted.Count + "件");
                    }
                    StreamWLog.Flush();
                    // A full generation-2 garbage collection is forced once per cycle, before the
                    // status update and the day-change reset.
                    GC.Collect(2);
                    setMarketStatus();
                    resetWhenDayChanged(DtNow);
                    if (WelnovoOnly && ckbxEmergeOnlyMode.Checked) removeAllStocksItemHt(ItemHt, 3);
                }
            }

            // ● 日経平均の時刻記録と、立会い中の外部データ取得
            if (SecLeft == Int32.Parse(cbbxDuration.Text) - 2 && !DoPostponeRefreshPrice)
            {
                setDataToGraph();
                if (IsMarketOpen)
                {
                    if (ItemHt["0000"] != null)
                    {
                        StockItem nikkei = (StockItem)ItemHt["0000"];
                        if (nikkei.firstOnList == DateTime.MinValue) nikkei.firstOnList = DtNow;
                        StockRate rate = new StockRate();
                        rate.dt = DtNow;
                        rate.price = 1;
                        nikkei.past.Add(rate);
                    }
                    else
                    {
                        StockItem nikkei = new StockItem();
                        StockRate rate = new StockRate();
                        nikkei.sCode = "0000";
                        nikkei.sName = "0000";
                        nikkei.startPrice = 1;
                        nikkei.market = "";
                        nikkei.firstOnList = DtNow;
                        rate.dt = DtNow;
                        rate.price = 1;
                        nikkei.past.Add(rate);
                        ItemHt["0000"] = nikkei;
                    }

                    FrmWaitShow();
                    // Clearing this flag while the market is open allows exactly one more price
                    // fetch after the close in the price phase.
                    Cfg.didGetPriceAfterCloseOrCloseDay = false;
                    if (ckbxUseOsoru.Checked)
                    {
                        string tMsg = "";
                        getOsorubeki(false, ref tMsg);
                    }
                    if (canUseMatsui() == 1)
                    {
                        string tMsg = "";
                        getMatsui(BeforeOrAfterNoon, false, ref tMsg);
                    }

                    // 一時間に一回だけ取得する。
                    TimeSpan tmsKabutan = DateTime.Now - KabutanTechGetTime;
                    // KabutanTechGetTime is set to the next top of the hour, so this block runs
                    // once per clock hour. Example: a run at 10:20 schedules 11:00, and the first
                    // data phase after 11:00 runs it again.
                    if (tmsKabutan.TotalSeconds > 0 && IsMarketOpen)
                    {
                        DateTime dtHour = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 0, 0);
                        KabutanTechGetTime = dtHour.AddHours(1);
                        if (ckbxUseKabutanTech.Checked)
                        {
                            string tMsg = "";
                            int cnt = readFiscoDoui(ExtractMode.AutoList, DtNow, false);
                            tMsg += "*FISCO 出来た株・動いた株：" + cnt + "件";
                            printStatus(tMsg);
                        }
                        if (ckbxUseKabutan.Checked)
                        {
                            string tMsg = "";
                            getKabutanTyuiho(false, ref tMsg);
                            printStatus(tMsg);
                        }
                        if (ckbxTokuOnlyMode.Checked)
                        {
                            // In special mode, from 10:00 onward, the stored best list is cleared
                            // and the search is repeated each hour.
                            if (10 <= DateTime.Now.Hour)
                            {
                                Cfg.latestUpBestList = "";
                                searchUpBestStock();
                            }
                        }
                    }
                    FrmWaitHide();
                }
            }

            // ● 株価取得とメールコマンド処理
            if (SecLeft == Int32.Parse(cbbxDuration.Text) - 3)
            {
                if (!DoPostponeRefreshPrice)
                {
                    RequestFastAction = true;
                    removeImproperStocks(ItemHt, DtNow);
                    if (IsMarketOpen
                        || (MarketStatus == Tool.MarketStatus.Close && !Cfg.didGetPriceAfterCloseOrCloseDay)
                        || (!IsMarketOpen && 0 < DoRequestTechique && !Cfg.didGetPriceAfterCloseOrCloseDay))
                    {
                        addTimeLineNoToItemAndCheckData_v2(DtNow);
                        if (MarketStatus == Tool.MarketStatus.Close) Cfg.didGetPriceAfterCloseOrCloseDay = true;
                        if (!IsMarketOpen && 0 < DoRequestTechique) Cfg.didGetPriceAfterCloseOrCloseDay = true;
                    }
                }

                // Mail commands are processed whenever a POP3 account is set, even on postponed
                // cycles. Afterwards the list selected in lbData is relaid: index 1 is the
                // automatic list and index 2 is my list.
                if (Cfg.pop3Account != "")
                {
                    bool gotCommand = processMailCommand();
                    string searchKey = getSearchKey(cbbxSearchKey.Text);
                    if (gotCommand && lbData.SelectedIndex == 2) locateStocks(ItemHtExtracted, ItemUcHtExtracted, true, cbbxFilter.SelectedIndex, searchKey);
                    if (gotCommand && lbData.SelectedIndex == 1) locateStocks(ItemHt, ItemUcHt, true, cbbxFilter.SelectedIndex, searchKey);
                }
            }

            // シグナル検出指示があれば、カウントダウンを早める。
            if (65 <= SecLeft && SecLeft <= Int32.Parse(cbbxDuration.Text) - 5 && DoRequestTechique > 0)
            {
                SecLeft = 8;
            }

            // ● 株価取得後の保存と速報・急騰急落・新規登録の配信
            if (5 <= SecLeft && SecLeft <= Int32.Parse(cbbxDuration.Text) - 5)
            {
                DatetimeForMail = DateTime.Now.Hour + ":" + DateTime.Now.Minute.ToString("00");
                if (!isSomeThreadWorking_v2() && RequestFastAction)
                {
                    RequestFastAction = false;
                    removeImproperStocks(ItemHt, DtNow);
                    string binFile = fnameWithoutExtension() + ".bin";
                    Tool.SaveToBinaryFile(ItemHt, binFile);
                    Tool.SaveToBinaryFile(ItemHtExtracted, "data/data_extract.bin");
                    saveCfg();

                    string ampm = DateTime.Now.ToString("tt");
                    // The "tt" designator depends on the current culture. The value is passed to
                    // getMatsui in the data phase.
                    if (BeforeOrAfterNoon != ampm) BeforeOrAfterNoon = ampm;

                    if (IsMarketOpen && ckbxDoEmail.Checked)
                    {
                        // The flash mail is sent only in normal mode or when signal detection was
                        // requested.
                        if ((!ckbxEmergeOnlyMode.Checked && !ckbxTokuOnlyMode.Checked) || DoRequestTechique > 0)
                        {
                            FrmWaitShow();
                            printStatus("指値到達度チェック開始（速報配信用）");
                            string reachList = "";
                            string reachExtracted = "";
                            string reachFooter = "";
                            checkTargetPrice(ItemHt, ItemUcHt, 1, "l", true, ref reachList, ref reachFooter);
                            checkTargetPrice(ItemHtExtracted, ItemUcHtExtracted, 1, "le", true, ref reachExtracted, ref reachFooter);
                            if (reachList.Length > 0 || reachExtracted.Length > 0)
                            {
                                reachList = "■■■■■■■■■■↓↓ここから自動収集リスト↓↓■■■■■■■■■■\r\n" + reachList;
                                reachList += "■■■■■■■■■■↓↓ここからマイリスト↓↓■■■■■■■■■■\r\n";
                                reachList += reachExtracted;
                                reachList = "<pre>\r\n" + reachList + "</pre>\r\n";
                                sendHtmlMail("★★速報配信＠" + DatetimeForMail, reachList, null);
                            }
                            else
                            {
                                printStatus(PrintMode.Attn, "速報はありませんでした。");
                            }
                            FrmWaitHide();
                        }
                    }

                    if (IsMarketOpen && !ckbxTokuOnlyMode.Checked)
                    {
                        DateTime baseTime = DateTime.MinValue;
                        // The emerge check fills baseTime, and the new-registration check needs
                        // that value, so this order must stay.
                        checkAndSendEmergeStock(false, ref baseTime);
                        checkAndSendNewRegStock(baseTime);
                        if (IxnenoAb)
                        {
                            autoBuyStocks(ItemHt, ItemUcHt);
                            autoBuyStocks(ItemHtExtracted, ItemUcHtExtracted);
                        }
                    }
                }
            }

            // ● シグナル検出と指値到達度の定期配信
            if (SecLeft == 5)
            {
                if (isSomeThreadWorking_v2())
                {
                    SecLeft += 15;
                    printStatus(PrintMode.Attn, "バックグラウンドの株価取得ができていないため、指値到達度、シグナル処理を１５秒先送りしました。しばらくお待ちください。");
                }
                else
                {
                    if (!IsMarketOpen)
                    {
                        removeImproperStocks(ItemHt, DtNow);
                        autoLocateStocks();
                    }

                    // techMode is 2 by default. It becomes 1 only on a scheduled pass when
                    // ckbxSimpleMail is checked and the pass is not the 9:03 or 12:45 one.
                    int techMode = 2;
                    TimeSpan tmsTech = DateTime.Now - TechTime;
                    if ((tmsTech.TotalSeconds > 0 && IsMarketOpen) || DoRequestTechique > 0)
                    {
                        string curDir = Directory.GetCurrentDirectory();
                        if (tmsTech.TotalSeconds > 0 && IsMarketOpen)
                        {
                            // 次回のシグナル検出は毎時 15 分か 45 分。
                            int nextHour = 0;
                            int nextMinute = 0;
                            if (DateTime.Now.Minute < 15)
                            {
                                nextHour = DateTime.Now.Hour;
                                nextMinute = 15;
                            }
                            else if (DateTime.Now.Minute < 45)
                            {
                                nextHour = DateTime.Now.Hour;
                                nextMinute = 45;
                            }
                            else
                            {
                                nextHour = DateTime.Now.Hour + 1;
                                nextMinute = 15;
                            }

                            if (ckbxSimpleMail.Checked
                                && TechTime != new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 9, 3, 0)
                                && TechTime != new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 12, 45, 0))
                            {
                                techMode = 1;
                            }
                            TechTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, nextHour, nextMinute, 0);
                        }

                        // Errors from reading trust data are caught and printed so that the signal
                        // pass goes on. readHibiKohyo has no such guard.
                        try
                        {
                            Tool.readTrustDataWhenRequired(false, this);
                        }
                        catch
                        {
                            printStatus(PrintMode.Err, "readTrustDataWhenRequired でエラーしました。");
                        }
                        Tool.readHibiKohyo();

                        // The full signal and target-price pass runs in normal mode, or while the
                        // market is closed on request. Otherwise only the signal flags and name
                        // highlights of both lists are cleared.
                        if ((!ckbxEmergeOnlyMode.Checked && !ckbxTokuOnlyMode.Checked) || (!IsMarketOpen && DoRequestTechique > 0))
                        {
                            FrmWaitShow();
                            string sigList = "";
                            string sigExtracted = "";
                            string sigReport = "";
                            string reportFile = "";
                            reportFile = curDir + "/report/rep_technique.html";
                            checkTechnique(ItemHt, ItemUcHt, BackTestHt, 0, techMode, "l", ref sigList, ref sigReport);
                            checkTechnique(ItemHtExtracted, ItemUcHtExtracted, BackTestHt, 0, techMode, "le", ref sigExtracted, ref sigReport);
                            // A report exists only when checkTechnique produced report text. List
                            // headers are prepended just for lists that returned entries.
                            if (sigReport != "")
                            {
                                if (sigList != "" || sigExtracted != "")
                                {
                                    string header = "";
                                    if (sigList != "")
                                    {
                                        header += "■■■■■■■■■■↓↓ここから自動収集リスト↓↓■■■■■■■■■■\r\n";
                                        header += sigList;
                                    }
                                    if (sigExtracted != "")
                                    {
                                        header += "■■■■■■■■■■↓↓ここからマイリスト↓↓■■■■■■■■■■\r\n";
                                        header += sigExtracted;
                                    }
                                    sigReport = header + sigReport;
                                }
                                if (ckbxDoEmail.Checked && Cfg.smtpAccount.Length > 0)
                                {
                                    // When mailing is enabled, a mailto link to Cfg.smtpAccount
                                    // with a prefilled subject is placed at the top of the report.
                                    sigReport = "<a href=mailto:" + Cfg.smtpAccount + "?subject=[ATF]／0000／銘柄／／買／指値>指値買の設定メールコマンド（新規追加用）</a>\r\n" + sigReport;
                                }
                                sigReport = "<pre>\r\n<a name=top>" + sigReport + "</pre>\r\n";
                                File.Delete(reportFile);
                                Tool.addFileToTop(reportFile, sigReport);
                                if (ckbxDoEmail.Checked) sendHtmlMail("☆シグナル定期配信＠" + DatetimeForMail, sigReport, null);
                            }

                            // On request, the report opens in Internet Explorer if the file
                            // exists. Otherwise a "no signals" message is printed.
                            if (DoRequestTechique > 0)
                            {
                                if (File.Exists(reportFile))
                                {
                                    Process.Start("IExplore.exe", "file://" + reportFile);
                                }
                                else
                                {
                                    printStatus(PrintMode.Attn, "シグナルはありませんでした。");
                                }
                            }

                            sigList = "";
                            sigExtracted = "";
                            string reachFooter = "";
                            // The same check as the flash mail, run here with techMode and false
                            // instead of 1 and true. Its list and footer go into rep_reach.html.
                            checkTargetPrice(ItemHt, ItemUcHt, techMode, "l", false, ref sigList, ref reachFooter);
                            checkTargetPrice(ItemHtExtracted, ItemUcHtExtracted, techMode, "le", false, ref sigExtracted, ref reachFooter);
                            if (sigList != "" || sigExtracted != "")
                            {
                                string reach = "";
                                if (sigList != "")
                                {
                                    reach += "■■■■■■■■■■↓↓ここから自動収集リスト↓↓■■■■■■■■■■\r\n";
                                    reach += sigList;
                                }
                                if (sigExtracted != "")
                                {
                                    reach += "■■■■■■■■■■↓↓ここからマイリスト↓↓■■■■■■■■■■\r\n";
                                    reach += sigExtracted;
                                }
                                reach = "<pre>\r\n<a name=top>" + reach + reachFooter + "</pre>\r\n";
                                reportFile = curDir + "/report/rep_reach.html";
                                File.Delete(reportFile);
                                Tool.addFileToTop(reportFile, reach);
                                if (ckbxDoEmail.Checked) sendHtmlMail("★指値到達度の定期配信＠" + DatetimeForMail, reach, null);
                            }
                            else
                            {
                                printStatus(PrintMode.Attn, "指値指定がありませんでしたので、指値到達度の定期配信を行いませんでした。");
                            }

                            printStatus(PrintMode.Nml, "バックテスト統計を開始します。");
                            // The backtest statistics run after every full signal pass.
                            executeBacktest(false);
                            printStatus(PrintMode.Attn, "バックテスト統計を終了しました。結果はコマンド選択から参照可能です。");
                        }
                        else
                        {
                            foreach (StockItem si in ItemHtExtracted.Values)
                            {
                                si._signaled = false;
                                StockItemUc oUc = (StockItemUc)ItemUcHtExtracted[si.sCode];
                                if (oUc != null && oUc.sLink != null) oUc.sLink.llName.BackColor = SystemColors.Control;
                            }
                            foreach (StockItem si in ItemHt.Values)
                            {
                                si._signaled = false;
                                StockItemUc oUc = (StockItemUc)ItemUcHt[si.sCode];
                                if (oUc != null && oUc.sLink != null) oUc.sLink.llName.BackColor = SystemColors.Control;
                            }
                        }

                        // On first use, a pending retry sets SecLeft to 10, so the signal phase
                        // repeats five ticks later. The second pass prints guidance and clears
                        // IsFirstUse, and request handling below waits for that.
                        if (IsFirstUse)
                        {
                            if (RetryTechniqueAtFirstUse)
                            {
                                RetryTechniqueAtFirstUse = false;
                                SecLeft = 10;
                            }
                            else
                            {
                                printStatus(PrintMode.Attn, "今日のシグナル銘柄レポートを表示しました。");
                                printStatus(PrintMode.Attn, "リストで黄色の銘柄がシグナルを発している銘柄です。マウスオーバすると日足チャート左上にシグナルが書いてあります。");
                                IsFirstUse = false;
                            }
                        }

                        if (DoRequestTechique > 0 && !IsFirstUse)
                        {
                            // A value of 1 means the request came while monitoring was stopped, so
                            // btnStart is clicked to stop the timer again. A value of 2 continues
                            // monitoring. Both values are reset to 0.
                            if (DoRequestTechique == 1)
                            {
                                printStatus(PrintMode.Nml, "監視停止中のシグナル検出指示でしたので、監視タイマーを停止しました。");
                                btnStart.PerformClick();
                            }
                            else if (DoRequestTechique == 2)
                            {
                                printStatus(PrintMode.Nml, "監視中のシグナル検出指示でしたので、監視タイマーを継続します。");
                            }
                            DoRequestTechique = 0;
                        }
                        DidTechnique = true;
                        FrmWaitHide();
                    }
                }
            }

            // The counter is reloaded only after it reaches 0. The next tick displays the full
            // value and then drops to D-1, which starts the day-change phase.
            if (SecLeft == 0)
            {
                SecLeft = Int32.Parse(cbbxDuration.Text);
            }
        }

		/// <summary>
		/// Sets the stop flag on all sixteen thread parameter objects and returns without waiting
		/// for the threads.
		/// </summary>
		private void stopAllThread()
		{
			ThreadParam1.doStop = true;
			ThreadParam2.doStop = true;
			ThreadParam3.doStop = true;
			ThreadParam4.doStop = true;
			ThreadParam5.doStop = true;
			ThreadParam6.doStop = true;
			ThreadParam7.doStop = true;
			ThreadParam8.doStop = true;
			ThreadParam9.doStop = true;
			ThreadParam10.doStop = true;
			ThreadParam11.doStop = true;
			ThreadParam12.doStop = true;
			ThreadParam13.doStop = true;
			ThreadParam14.doStop = true;
			ThreadParam15.doStop = true;
			ThreadParam16.doStop = true;
		}

		/// <summary>
		/// Adds si to the price-fetch queue lCodes when it has no rates, a zero curPrice, or a last
		/// rate time different from dt. Example: a last rate at 10:00 with dt at 10:10 is queued,
		/// while dt at 10:00 is not. A new entry starts with _gotBackground and processStarted set
		/// to false.
		/// </summary>
		private void addPriceToStockItemIfNotExist(DateTime dt, StockItem si, List<StockRealtime> lCodes)
		{
			bool add = false;
			if (si.past.Count == 0 || si.curPrice == 0)
			{
				add = true;
			}
			else
			{
				StockRate stockRate = (StockRate)si.past[si.past.Count - 1];
				if (dt != stockRate.dt) add = true;
			}

			if (add)
			{
				bool found = false;
				// An item counts as already queued only if the same object is in the list. The
				// whole list is scanned on every call.
				foreach (var obj in lCodes)
				{
					if (obj.si == si) found = true;
				}

				if (!found)
				{
					StockRealtime param = new StockRealtime();
					param.si = si;
					param.si._gotBackground = false;
					param.processStarted = false;
					lCodes.Add(param);
				}
			}
		}
	}
}
