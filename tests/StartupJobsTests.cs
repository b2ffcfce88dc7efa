/*
 * Runs the program's main form through its start-up, licence, saving, settings-tab and information
 * paths and checks dialogs, titles, status lines, saved files and private fields. Each test writes
 * the machine-wide trial file with trialFile, prepares a work folder, and starts the form with
 * command-line arguments through the App helper. It then drives controls or calls private members
 * and checks the result. The test instance captures the trial file and the static trial-day count
 * when it is constructed, and Dispose puts both back. Tests that start several forms close each
 * one and pump messages before the next start, so the saves on close land first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CheckStock.Tests
{
    /// <summary>
    /// Start-up with its arguments, the edition and trial limits, exit and save, the settings tab
    /// (auto-collection sources, Matsui My code, other settings, help links) and the information
    /// buttons. The trial file is machine-wide: each test puts back what it found.
    /// </summary>
    public class StartupJobsTests : IDisposable
    {
        static readonly string TrialFile = SyneVio.SyneVio.getSettingPath();
        /// <summary>
        /// Read when the field is initialised; xUnit builds a new instance for each test, so every
        /// test captures the file as it was just before that test ran.
        /// </summary>
        readonly byte[] savedTrial = File.Exists(TrialFile) ? File.ReadAllBytes(TrialFile) : null;
        /// <summary>
        /// A static field, so a value set by a dbg argument stays for later starts in the same
        /// process unless it is put back.
        /// </summary>
        readonly int savedDays = SyneVio.SyneVio.LmitDaysForUse;

        public void Dispose()
        {
            // With no file captured, the test's own trial file is removed so later tests see no
            // trial file.
            if (savedTrial != null) File.WriteAllBytes(TrialFile, savedTrial);
            else File.Delete(TrialFile);
            // The dbg arguments set the days in a static field; a new process starts with them again.
            SyneVio.SyneVio.LmitDaysForUse = savedDays;
        }

        // A trial without a key, first used at firstUsed.
        static void trialFile(DateTime firstUsed, string userId = "j7user")
        {
            // The file carries only first use, user id and version, with no key, so the form
            // treats it as a trial. The age of firstUsed decides whether the trial has run out:
            // the current time is within it, and twenty days back is past it.
            SyneVio.ConfigApp c = new SyneVio.ConfigApp();
            c.firstUsed = firstUsed;
            c.userId = userId;
            c.swVer = SyneVio.SyneVio.Version;
            SyneVio.ConfigApp.WriteFile(TrialFile, c);
        }

        /// <summary>
        /// Both list dates are set to now, so age-based cuts leave the stock alone unless a test
        /// moves a date back.
        /// </summary>
        static StockItem item(string code, bool check, int target = 0, string memo = "")
        {
            StockItem si = new StockItem();
            si.sCode = code;
            si.sName = "銘柄" + code;
            si.check1 = check;
            si.targetPrice = target;
            si.myMemo = memo;
            si.firstOnList = DateTime.Now;
            si.lastOnList = DateTime.Now;
            return si;
        }

        static List<string> status(Form1 f)
        {
            // Returns a copy of the status lines at the moment of the call; lines added later need
            // a new call.
            return App.get<ListBox>(f, "lbStatus").Items.Cast<object>().Select(o => o.ToString()).ToList();
        }

        static int count(string text)
        {
            // Counts matching dialogs, so comparing two counts shows whether exactly one new
            // dialog appeared in between.
            return App.Messages.Count(m => m.Contains(text));
        }

        // Raises a control's event as the user's action would (OnLinkClicked, OnDragDrop...).
        static void raise(Control c, string on, EventArgs e)
        {
            // The On... methods are protected instance methods, so reflection with NonPublic |
            // Instance is needed. The 100 ms pump lets handlers queued by the event run before the
            // test checks anything.
            c.GetType().GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
            App.pump(100);
        }

        // Brings the tab that holds the control to the front, as the user does before using it.
        static void show(Form1 f, string control)
        {
            // The control must sit on a tab page. Otherwise the parent walk reaches null and the
            // next c.Parent throws.
            Control c = App.get<Control>(f, control);
            while (!(c is TabPage)) c = c.Parent;
            App.get<TabControl>(f, "tabControl1").SelectedTab = (TabPage)c;
            App.pump(100);
        }

        [Fact]
        public void startWithEachArgumentSetsTitlePositionLimitAndReservedStart()
        {
            // A fresh trial file and an empty work folder, so the first start has no saved
            // settings or lists.
            trialFile(DateTime.Now);
            App.workFolder();

            // Without a mode argument the program refuses and saves nothing.
            Form1 f = App.start("/X:40");
            // A start with only a position argument gives this refusal and leaves the form hidden.
            Assert.Contains("このアプリケーションを直接起動することは出来ません。", App.Messages);
            Assert.False(f.Visible);
            f.Close();
            App.pump();
            // Closing the refused form must not write settings.
            Assert.False(File.Exists("data/CheckStock.xml"));

            // /sharedbg: a trial of 0 days, so the first build's 監視開始 is refused.
            f = App.start("/sharedbg", "/X:40", "/Y:50", "/T:9:00");
            Assert.Contains("シェアウエア版Debug (試用中・・・後0日試用できます)", f.Text);
            Assert.Equal(new Point(40, 50), f.Location);
            Assert.Equal(8, App.get<int>(f, "LimitNumByLicense"));
            Assert.Equal(DateTime.Today.AddHours(9), App.get<DateTime>(f, "TmrLoadStartTime"));
            Assert.Contains(status(f), s => s.Contains("監視開始タイマー予約をしています：" + DateTime.Today.AddHours(9).ToShortTimeString()));
            // Once the reserved time has passed, the next tick presses 監視開始 and stops the timer.
            int refused = count("シェアウエア版の試用期間を超えました");
            // At least one refusal has already come from the first build pressing 監視開始 during
            // start-up.
            Assert.True(1 <= refused);
            // Moving the reserved time a minute into the past makes the next tick find it passed.
            // The tick is then called directly instead of waiting for the timer.
            App.set(f, "TmrLoadStartTime", DateTime.Now.AddMinutes(-1));
            App.call(f, "tmrLoad_Tick", null, EventArgs.Empty);
            App.pump();
            Assert.Contains(status(f), s => s.Contains("監視開始タイマー予約を過ぎました"));
            // Exactly one more refusal shows that the tick pressed 監視開始 once, and the stopped
            // timer shows it will not press again.
            Assert.Equal(refused + 1, count("シェアウエア版の試用期間を超えました"));
            Assert.False(App.get<System.Windows.Forms.Timer>(f, "tmrLoad").Enabled);
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);
            f.Close();
            App.pump();
            // /sharedbg left the static day count at 0. Without this step, the /free start would
            // not show its 15 days.
            SyneVio.SyneVio.LmitDaysForUse = savedDays;

            // /free in the same folder: no first build, the default position, the count after the
            // trial; the log keeps its last 1 MB.
            File.WriteAllText("report/log.txt", new string('頭', 10) + new string('尾', 1048576));
            f = App.start("/free");
            Assert.Contains("ライトフリー版 (後15日で監視リストの上限が100件となります)", f.Text);
            Assert.Equal(new Point(15, 15), f.Location);
            Assert.Equal(100, App.get<int>(f, "LimitNumByLicense"));
            // DateTime.MaxValue stands for no reserved start when /T is not given, and the timer
            // stays off.
            Assert.Equal(DateTime.MaxValue, App.get<DateTime>(f, "TmrLoadStartTime"));
            Assert.False(App.get<System.Windows.Forms.Timer>(f, "tmrLoad").Enabled);
            f.Close();
            App.pump();
            string log = File.ReadAllText("report/log.txt");
            Assert.StartsWith(new string('尾', 1048576), log);
            Assert.DoesNotContain("頭", log);

            f = App.start("/freedbg");
            Assert.Contains("ライトフリー版Debug", f.Text);
            Assert.Equal(8, App.get<int>(f, "LimitNumByLicense"));
            // /freedbg sets the static day count to 0 again; Dispose restores it.
            Assert.Equal(0, SyneVio.SyneVio.LmitDaysForUse);
            f.Close();
            App.pump();

            // A trial file that can't be written (a link to a folder at its path) ends the start.
            string folder = Path.Combine(Path.GetTempPath(), "cs-trial-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.Delete(TrialFile);
            // Replaces the trial file with a symbolic link to a folder through the ln command.
            // Writing to that path then fails, which the start reports before ending.
            Process.Start("ln", "-s \"" + folder + "\" \"" + TrialFile + "\"").WaitForExit();
            f = App.start("/share");
            // The folder is removed right after the start, so only the link is left at the trial
            // path.
            Directory.Delete(folder);
            Assert.Contains("設定ファイルの書き込みが出来ませんので終了します。", App.Messages);
            Assert.False(f.Visible);
            f.Close();
            App.pump();
        }

        [Fact]
        public void afterTheTrialShareRefusesMonitoringAndLiteFreeCapsTheLists()
        {
            // First use twenty days ago puts the trial past its end.
            trialFile(DateTime.Now.AddDays(-20));
            App.workFolder();
            Form1 f = App.start("/share");
            Assert.Contains("シェアウエア版 (試用期限が切れました)", f.Text);
            // After the trial the form removes tabPage7 from the tab control.
            Assert.DoesNotContain(App.get<TabPage>(f, "tabPage7"), App.get<TabControl>(f, "tabControl1").TabPages.Cast<TabPage>());
            // The first build presses 監視開始, which is refused.
            Assert.Contains(App.Messages, m => m.Contains("シェアウエア版の試用期間を超えました"));
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);
            f.Close();
            App.pump();

            // LiteFree: 101 checked and 2 unchecked stocks in the auto list, 101 lines in the My list.
            Hashtable ht = new Hashtable();
            // Codes 1001 to 1103 make 103 stocks: 1001 to 1101 (101) are checked, while 1102 and
            // 1103 are not.
            for (int i = 1001; i <= 1103; i++) ht[i.ToString()] = item(i.ToString(), i <= 1101);
            Tool.SaveToBinaryFile(ht, "data/data.bin");
            f = App.start("/free");
            Assert.Contains("ライトフリー版 (ライトフリー版では監視リストの上限が100件となります)", f.Text);
            // Loading cuts the unchecked stocks after asking once.
            Assert.Contains(App.Messages, m => m.Contains("自動収集リストを103件から上限の100件へ自動削除します"));
            // Removing the two unchecked stocks leaves 101. That is still one over the 100 limit,
            // since checked stocks are not cut.
            Hashtable itemHt = App.get<Hashtable>(f, "ItemHt");
            Assert.Equal(101, itemHt.Count);
            Assert.Null(itemHt["1102"]);

            // Still over the count: 監視開始 is refused.
            App.click(f, "btnStart");
            Assert.Contains("チェックもしくは指値指定の銘柄を減らして", App.alertText(f));
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);

            // One stock unchecked in its row goes; then the My list is over the count.
            StockItemUc uc = (StockItemUc)App.get<Hashtable>(f, "ItemUcHt")["1050"];
            uc.sLink.cbCheck1.Checked = false;
            // Enumerable.Range(2001, 101) gives 101 lines, 2001 to 2101, one over the My list
            // limit. This becomes the next refusal.
            App.get<TextBox>(f, "tbConfirm").Text = string.Join("\r\n", Enumerable.Range(2001, 101));
            App.click(f, "btnStart");
            Assert.Equal(100, itemHt.Count);
            Assert.Null(itemHt["1050"]);
            Assert.Contains("マイリスト上限が100件", App.alertText(f));
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);
            f.Close();
            App.pump();
        }

        [Fact]
        public void serverStopRefusesAndLicenceCutKeepsMarkedStocksCountsTheListAgeAndNoEndsTheProgram()
        {
            // The vendor's server answers this user with the stop mark (tests/pages/info.example).
            trialFile(DateTime.Now, "j7stop");
            // A folder with saved data, so the start goes through the server check for this user
            // id.
            App.usedFolder();
            Form1 f = App.start("/share");
            // The stop mark from the server is kept in this flag, and 監視開始 is refused while it is
            // set.
            Assert.True(App.get<bool>(f, "IsAtfServerStopMsg"));
            App.click(f, "btnStart");
            Assert.Contains(App.Messages, m => m.Contains("手続き上の以上を検出しました"));
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);

            // 102 stocks: 0000 unchecked, 1001 checked, 1002 with a target price of 500, and 99
            // plain ones from 1003 to 1101.
            Hashtable ht = new Hashtable();
            ht["0000"] = item("0000", false);
            ht["1001"] = item("1001", true);
            ht["1002"] = item("1002", false, 500);
            for (int i = 1003; i <= 1101; i++) ht[i.ToString()] = item(i.ToString(), false);

            // Share is never cut.
            Assert.False((bool)App.call(f, "removeStocksByLicense", ht));
            Assert.Equal(102, ht.Count);

            // LiteFree within the trial: cut only after the server's stop.
            App.set(f, "ExecuteMode", ExeMode.LiteFree);
            App.set(f, "IsAtfServerStopMsg", false);
            // LiteFree inside the trial without a stop mark leaves all 102.
            Assert.False((bool)App.call(f, "removeStocksByLicense", ht));
            Assert.Equal(102, ht.Count);
            App.set(f, "IsAtfServerStopMsg", true);
            // Yes to the question lets the cut go ahead. 102 drops to 100 by removing two plain
            // stocks.
            App.Answer = DialogResult.Yes;
            Assert.False((bool)App.call(f, "removeStocksByLicense", ht));
            Assert.Equal(100, ht.Count);
            App.set(f, "IsAtfServerStopMsg", false);

            // A list whose index stock is older than the trial is cut, even with a new trial file.
            ht["1200"] = item("1200", false);
            ht["1201"] = item("1201", false);
            ((StockItem)ht["0000"]).firstOnList = DateTime.Now.AddDays(-20);
            Assert.False((bool)App.call(f, "removeStocksByLicense", ht));
            Assert.Equal(100, ht.Count);
            // The cut to 100 keeps the stock 0000, the checked stock and the one with a target
            // price.
            Assert.NotNull(ht["0000"]);
            Assert.NotNull(ht["1001"]);
            Assert.NotNull(ht["1002"]);

            // "No" to the first question ends the program without saving.
            ht["1202"] = item("1202", false);
            App.set(f, "IsFirstRemoveStocksByLicense", true);
            App.Answer = DialogResult.No;
            Assert.True((bool)App.call(f, "removeStocksByLicense", ht));
            // Nothing is removed on No.
            Assert.Equal(101, ht.Count);
            Assert.True(App.get<bool>(f, "IsApplicationExit"));
            // Waits up to about 10 seconds, in 100 ms pumps, for the form to close on its own.
            for (int i = 0; i < 100 && f.Visible; i++) App.pump(100);
            Assert.False(f.Visible);
            // The ending path does not save the lists.
            Assert.False(File.Exists("data/data.bin"));
        }

        [Fact]
        public void closeSavesListsBacktestAndSettingsAndTheNextStartReadsThem()
        {
            trialFile(DateTime.Now);
            App.usedFolder();
            Form1 f = App.start("/share");
            // One plain auto stock, one My list stock with a target of 3000, a backtest entry and
            // 9 auto-delete days; each must come back after a restart.
            App.get<Hashtable>(f, "ItemHt")["6758"] = item("6758", false);
            App.get<Hashtable>(f, "ItemHtExtracted")["7203"] = item("7203", true, 3000);
            BackTest bt = new BackTest();
            bt.key = "GC";
            bt.nTotal = 12;
            App.get<Hashtable>(f, "BackTestHt")["GC"] = bt;
            App.get<NumericUpDown>(f, "nudAutoDeleteDays").Value = 9;
            // Builds the row controls, so ItemUcHt holds a row for 6758 whose memo box can be
            // typed into.
            f.setDataToGraph();
            ((StockItemUc)App.get<Hashtable>(f, "ItemUcHt")["6758"]).sLink.tbMemo.Text = "押し目待ち";
            // 702 more on the auto list: 703, over the 700 the next start shows.
            for (int i = 1001; i <= 1702; i++) App.get<Hashtable>(f, "ItemHt")[i.ToString()] = item(i.ToString(), false);
            f.Close();
            App.pump();
            // Closing writes all four files.
            foreach (string file in new[] { "data/CheckStock.xml", "data/data.bin", "data/data_extract.bin", "data/backtest.bin" })
                Assert.True(File.Exists(file), file);
            // A settings write cut short leaves the .bak, which the next start reads instead.
            File.Move("data/CheckStock.xml", "data/CheckStock.xml.bak");
            File.WriteAllText("data/CheckStock.xml", "<?xml version=\"1.0\"?><Config><autoDel");

            f = App.start("/share");
            // The memo typed in the row was stored in the stock and saved.
            Assert.Equal("押し目待ち", ((StockItem)App.get<Hashtable>(f, "ItemHt")["6758"]).myMemo);
            Assert.Equal(3000, ((StockItem)App.get<Hashtable>(f, "ItemHtExtracted")["7203"]).targetPrice);
            Assert.Equal(12, ((BackTest)App.get<Hashtable>(f, "BackTestHt")["GC"]).nTotal);
            Assert.Equal(9, App.get<NumericUpDown>(f, "nudAutoDeleteDays").Value);
            Assert.Contains(status(f), s => s.Contains("自動収集リストが703件で、700件を超えていますので非表示にしました。"));
            // With the auto list hidden, the first entry of lbData is selected.
            Assert.Equal(0, f.lbData.SelectedIndex);
            f.Close();
            App.pump();
        }

        [Fact]
        public void collectionSourcesAndMatsuiMyCodeTypedDroppedOrShared()
        {
            trialFile(DateTime.Now);
            App.usedFolder();
            // The shared My code file lies outside the work folder. Its folder and contents are
            // captured here and restored in the finally block.
            string myCodeFile = Form1.MyCodeData.dbFname;
            bool hadDir = Directory.Exists(Path.GetDirectoryName(myCodeFile));
            byte[] savedMyCode = File.Exists(myCodeFile) ? File.ReadAllBytes(myCodeFile) : null;
            Form1 f = App.start("/share");
            try
            {
                // All sources off gives a notice, whichever box goes last.
                App.get<CheckBox>(f, "ckbxUseOsoru").Checked = false;
                App.get<CheckBox>(f, "ckbxUseKabutanTech").Checked = false;
                Assert.Contains(status(f), s => s.Contains("注意：恐るべき注目銘柄、松井証券、株探全てオフとなりました"));
                // Only the checked sources are collected.
                App.get<CheckBox>(f, "ckbxUseKabutan").Checked = true;
                // Only the checked source's name appears in the collection report.
                Assert.True((bool)App.call(f, "registrationFromSiteAndMyList"));
                Assert.Contains("株探 株価にインパクトがある開示情報", App.alertText(f));
                Assert.DoesNotContain("Traders's Web", App.alertText(f));
                // An auto stock not collected again for nudAutoDeleteDays market days is deleted.
                Hashtable itemHt = App.get<Hashtable>(f, "ItemHt");
                itemHt["6501"] = item("6501", false);
                itemHt["6502"] = item("6502", false);
                ((StockItem)itemHt["6502"]).lastOnList = DateTime.Now.AddDays(-30);
                App.get<NumericUpDown>(f, "nudAutoDeleteDays").Value = 2;
                App.call(f, "removeImproperStocks", itemHt, DateTime.Now);
                Assert.NotNull(itemHt["6501"]);
                Assert.Null(itemHt["6502"]);

                // Matsui without a code asks for it; a typed code is tried with a quote of 7203.
                TextBox tb = App.get<TextBox>(f, "tbMatsuiMyCode");
                App.get<CheckBox>(f, "ckbxUseMatsui").Checked = true;
                Assert.Contains(App.Messages, m => m.Contains("松井証券の今日のＭｙコードを入れてください"));
                // A code that fails the trial quote returns 0 and colours the box pink; a code
                // that passes returns 1 and colours it light blue.
                tb.Text = "WRONGCODE";
                Assert.Equal(0, App.call(f, "canUseMatsui"));
                Assert.Equal(Color.Pink, tb.BackColor);
                tb.Text = "TESTCODE";
                Assert.Equal(1, App.call(f, "canUseMatsui"));
                Assert.Equal(Color.LightBlue, tb.BackColor);

                // A dropped QUICK URL gives the 40 characters after qweb8.qhit.net/matsui/.
                string code40 = "DROP000000000000000000000000000000000007";
                DataObject url = new DataObject(DataFormats.Text, "https://qweb8.qhit.net/matsui/" + code40 + "/qzweb/qsearch.exe?F=users/matsui/top");
                // The UniformResourceLocator format marks the drop as a URL. With it, drag enter
                // offers Link.
                url.SetData("UniformResourceLocator", "");
                DragEventArgs drag = new DragEventArgs(url, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
                raise(tb, "OnDragEnter", drag);
                Assert.Equal(DragDropEffects.Link, drag.Effect);
                raise(tb, "OnDragDrop", drag);
                // The drop keeps only the 40-character code from the path, not the whole URL.
                Assert.Equal(code40, tb.Text);
                Assert.Equal(Color.LightBlue, tb.BackColor);
                // A URL without the expected path is refused with a pink box and a dialog.
                raise(tb, "OnDragDrop", new DragEventArgs(new DataObject(DataFormats.Text, "https://www.matsui.co.example/"), 0, 0, 0, DragDropEffects.All, DragDropEffects.Link));
                Assert.Equal(Color.Pink, tb.BackColor);
                Assert.Contains(App.Messages, m => m.Contains("ドラッグアンドドロップしたＵＲＬが誤っています"));

                // The typed code is cleared at the first check 24 hours after the last 5:00 reset; "share" stays.
                Config cfg = App.get<Config>(f, "Cfg");
                // The last reset is at 5:00. A check at 4:59 the next day is under 24 hours and
                // keeps the code, while 5:01 is over and clears it.
                cfg.lastUsedMatsui = new DateTime(2024, 5, 9, 5, 0, 0);
                App.call(f, "resetMatsuiAndOthersWhenDayChanged", new DateTime(2024, 5, 10, 4, 59, 0));
                Assert.Equal(code40, tb.Text);
                App.call(f, "resetMatsuiAndOthersWhenDayChanged", new DateTime(2024, 5, 10, 5, 1, 0));
                Assert.Equal("", tb.Text);
                // The word share is not a code, so later daily resets leave it.
                tb.Text = "share";
                App.call(f, "resetMatsuiAndOthersWhenDayChanged", new DateTime(2024, 5, 11, 5, 1, 0));
                Assert.Equal("share", tb.Text);

                // "share" reads the code another tool wrote to mycode.txt, waiting for its mutex.
                Directory.CreateDirectory(Path.GetDirectoryName(myCodeFile));
                File.WriteAllText(myCodeFile, "TESTCODE\r\n");
                // An empty argument makes the form read the code from the shared file.
                App.call(f, "loadMyCodeData", "");
                Assert.Contains(status(f), s => s.Contains("松井Ｍｙコード共有ファイルを読み込みました"));
                Assert.Equal("TESTCODE", f.getRealMatsuiMyCode());
                // The two extra arguments check the code read from the file, and the test expects
                // 1 as for a typed good code.
                Assert.Equal(1, App.call(f, "canUseMatsui", true, true));

                // The named mutex mycode is the lock that the reading side is expected to wait
                // for.
                Mutex held = new Mutex(false, "mycode");
                Thread writer = new Thread(() =>
                {
                    // The writer takes the mutex first; the Sleep(100) below gives it that head
                    // start. It then holds the mutex 600 ms, so the read must block until the new
                    // code is written.
                    held.WaitOne();
                    Thread.Sleep(600);
                    File.WriteAllText(myCodeFile, "TESTCODE2\r\n");
                    // A write time one second ahead makes the file newer than the last read, so it
                    // counts as an update.
                    File.SetLastWriteTime(myCodeFile, DateTime.Now.AddSeconds(1));
                    held.ReleaseMutex();
                });
                writer.Start();
                Thread.Sleep(100);
                App.call(f, "loadMyCodeData", "");
                writer.Join();
                Assert.Equal("TESTCODE2", f.getRealMatsuiMyCode());
                Assert.Contains(status(f), s => s.Contains("松井Ｍｙコード共有ファイルに更新があったので、読み込みました"));

                // A file older than this morning's 6:00 is refused.
                File.SetLastWriteTime(myCodeFile, DateTime.Now.AddDays(-2));
                App.call(f, "loadMyCodeData", "");
                Assert.Equal("", f.getRealMatsuiMyCode());
                Assert.Contains(App.Messages, m => m.Contains("松井Ｍｙコード共有ファイルが朝６時以前で、古すぎます"));
                // Collecting then finds no Matsui page for the code and clears it.
                Assert.False((bool)App.call(f, "registrationFromSiteAndMyList"));
                Assert.Contains(App.Messages, m => m.Contains("松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。"));
                Assert.Equal("", tb.Text);
                f.Close();
                App.pump();
                // The saved settings keep the cleared code and the source choices made above.
                Config saved = Config.ReadFile("data/CheckStock.xml");
                Assert.Equal("", saved.matsuiMyCode);
                Assert.True(saved.doUseKabutan && saved.doUseMatsui && !saved.doUseOsoru && !saved.doUseKabutanTech);
            }
            finally
            {
                // Restores the file if it existed. Otherwise it deletes only the file when the
                // folder existed, or the whole folder the test created.
                if (savedMyCode != null) File.WriteAllBytes(myCodeFile, savedMyCode);
                else if (hadDir) File.Delete(myCodeFile);
                else if (Directory.Exists(Path.GetDirectoryName(myCodeFile))) Directory.Delete(Path.GetDirectoryName(myCodeFile), true);
            }
        }

        [Fact]
        public void selectionChoicesWaitPanelPositionAndDeletingFromTheLists()
        {
            trialFile(DateTime.Now);
            App.usedFolder();
            Form1 f = App.start("/share");
            Hashtable itemHt = App.get<Hashtable>(f, "ItemHt");
            Hashtable mine = App.get<Hashtable>(f, "ItemHtExtracted");
            // Both lists get the same four kinds: checked, target price, memo only, and plain.
            // Each delete target can then be seen keeping some of them.
            foreach (Hashtable ht in new[] { itemHt, mine })
            {
                ht["1001"] = item("1001", true);
                ht["1002"] = item("1002", false, 800);
                ht["1003"] = item("1003", false, 0, "メモ");
                ht["1004"] = item("1004", false);
            }
            TextBox confirm = App.get<TextBox>(f, "tbConfirm");
            // The confirm box holds the My list codes. It is cleared when that list is emptied.
            confirm.Text = "1001\r\n1002\r\n1003\r\n1004";

            // The selection memo steps through the choices; a trailing 赤 colours it.
            f.tbStockSelection.Text = "#コメント\r\n注目赤\r\n様子見";
            f.setDataToGraph();
            UcStockLink row = ((StockItemUc)App.get<Hashtable>(f, "ItemUcHt")["1004"]).sLink;
            row.btnSelection.PerformClick();
            Assert.Equal("注目", row.btnSelection.Text);
            Assert.Equal(Color.Pink, row.btnSelection.BackColor);
            Assert.Equal("注目赤", ((StockItem)itemHt["1004"]).selection);
            row.btnSelection.PerformClick();
            Assert.Equal("様子見", row.btnSelection.Text);
            Assert.Equal(SystemColors.Control, row.btnSelection.BackColor);

            // The wait panel at a fixed place, or over the main window.
            CheckBox waitPos = App.get<CheckBox>(f, "ckbxChangeWaitFormPos");
            waitPos.Checked = true;
            // The position boxes are enabled only while the fixed-position box is checked.
            Assert.True(App.get<NumericUpDown>(f, "nudChangeWaitFormX").Enabled);
            App.get<NumericUpDown>(f, "nudChangeWaitFormX").Value = 300;
            App.get<NumericUpDown>(f, "nudChangeWaitFormY").Value = 200;
            App.call(f, "FrmWaitShow");
            Assert.Equal(new Point(300, 200), f.FrmWait.Location);
            App.call(f, "FrmWaitHide");
            waitPos.Checked = false;
            Assert.False(App.get<NumericUpDown>(f, "nudChangeWaitFormX").Enabled);
            App.call(f, "FrmWaitShow");
            Assert.Equal(f.Top, f.FrmWait.Top);
            // Without a fixed place the panel sits at the window's top, three fifths across the
            // room left over. For example, a window 1000 wide and a panel 300 wide put it at Left
            // + 420.
            Assert.Equal(f.Left + (f.Width - f.FrmWait.Width) * 3 / 5, f.FrmWait.Left);
            App.call(f, "FrmWaitHide");

            // Deleting from the lists, on the settings tab: no target chosen, a cancel, then each target in turn.
            show(f, "btnDelList");
            ComboBox target = App.get<ComboBox>(f, "cbbxDelListTarget");
            // Index 0 is no target, so only a status hint appears.
            target.SelectedIndex = 0;
            App.click(f, "btnDelList");
            Assert.Contains(status(f), s => s.Contains("削除する監視リストを、左側のプルダウンで選択してください。"));
            target.SelectedIndex = 6;
            App.answers(DialogResult.Yes, DialogResult.Yes);
            // With target 6 and these answers, the auto list still holds all four stocks.
            App.click(f, "btnDelList");
            Assert.Equal(4, itemHt.Count);
            string[][] kept = {
                new[] { "1001", "1002", "1003" }, new[] { "1001", "1002" }, new string[0] };
            for (int i = 1; i <= 6; i++)
            {
                // Targets 1 to 3 act on the My list and 4 to 6 on the auto list. Each group goes
                // from deleting only plain stocks, to also deleting memo stocks, to deleting
                // everything.
                Hashtable ht = i <= 3 ? mine : itemHt;
                target.SelectedIndex = i;
                // Answers are queued for the dialogs each delete shows in turn.
                App.answers(DialogResult.OK, DialogResult.Yes, DialogResult.No);
                App.click(f, "btnDelList");
                Assert.Equal(kept[(i - 1) % 3], ht.Keys.Cast<string>().OrderBy(k => k));
                Assert.Contains("銘柄削除を実行しました", App.Messages.Last());
            }
            Assert.Equal("", confirm.Text);
            f.Close();
            App.pump();

            Config saved = Config.ReadFile("data/CheckStock.xml");
            // Line endings are normalised, so \n or \r\n in the saved text give the same
            // comparison.
            Assert.Equal("#コメント\r\n注目赤\r\n様子見", saved.stockSelection.Replace("\r", "").Replace("\n", "\r\n"));
            Assert.False(saved.changeWaitFormPos);
            Assert.Equal(300, saved.changeWaitFormPosX);
        }

        [Fact]
        public void informationButtonsAndStatusColours()
        {
            trialFile(DateTime.Now);
            App.usedFolder();
            Form1 f = App.start("/share");
            ListBox lbData = App.get<ListBox>(f, "lbData");
            // Index 0 is the auto list; selecting it shows its message button.
            lbData.SelectedIndex = 0;
            Assert.True(App.get<Button>(f, "btnListMsg").Visible);
            App.click(f, "btnListMsg");
            Assert.Contains(App.Messages, m => m.Contains("自動収集リストが700を超えた場合"));

            // A limit of 2 with three stocks makes the top-only button appear and name both
            // counts.
            App.set(f, "MaxLocateStocks", 2);
            for (int i = 1001; i <= 1003; i++) App.get<Hashtable>(f, "ItemHt")[i.ToString()] = item(i.ToString(), false);
            lbData.SelectedIndex = 1;
            Button top = App.get<Button>(f, "btnOnlyTop700");
            Assert.True(top.Visible);
            Assert.Contains("3件中、トップ2件のみ表示", top.Text);
            App.click(f, "btnOnlyTop700");
            Assert.Contains(App.Messages, m => m.Contains("銘柄数(3件)が多く表示不安定になる為トップ2件に限定しました") && m.Contains("監視時間が予定以上にかかります"));

            // Hints, notices and errors get their colours; a selected row keeps the plain one.
            ListBox lb = App.get<ListBox>(f, "lbStatus");
            f.printHelp(false, "ヒント行");
            f.printStatus(PrintMode.Attn, "注意行");
            f.printStatus(PrintMode.Err, "エラー行");
            f.printStatus("普通行");
            // Owner drawing is what lets lbStatus_DrawItem colour each row.
            Assert.Equal(DrawMode.OwnerDrawFixed, lb.DrawMode);
            Func<string, DrawItemState, Color> colour = (text, state) =>
            {
                // The row is drawn wide and high, so the corner sampled lies beyond the text.
                using (Bitmap bmp = new Bitmap(2000, 40))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // The last matching line is drawn, so earlier lines with the same text do not
                    // matter.
                    int index = status(f).FindLastIndex(s => s.Contains(text));
                    // The black foreground and white background are the colours a plain or
                    // selected row keeps.
                    App.call(f, "lbStatus_DrawItem", lb, new DrawItemEventArgs(g, lb.Font, new Rectangle(0, 0, 2000, 40), index, state, Color.Black, Color.White));
                    return bmp.GetPixel(1990, 35);
                }
            };
            // The sampled pixel is the row's background: light cyan for a hint, gold for a notice,
            // light red for an error. A plain row and a selected error row stay white.
            Assert.Equal(Color.FromArgb(175, 255, 255).ToArgb(), colour("ヒント行", DrawItemState.None).ToArgb());
            Assert.Equal(Color.FromArgb(255, 215, 0).ToArgb(), colour("注意行", DrawItemState.None).ToArgb());
            Assert.Equal(Color.FromArgb(255, 160, 160).ToArgb(), colour("エラー行", DrawItemState.None).ToArgb());
            Assert.Equal(Color.White.ToArgb(), colour("普通行", DrawItemState.None).ToArgb());
            Assert.Equal(Color.White.ToArgb(), colour("エラー行", DrawItemState.Selected).ToArgb());
            f.Close();
            App.pump();
            // Every status line but the hints also goes to the log.
            string log = File.ReadAllText("report/log.txt");
            Assert.Contains("注意：注意行", log);
            Assert.Contains("エラー：エラー行", log);
            Assert.DoesNotContain("ヒント行", log);
        }

        [Fact]
        public void helpLinksOpenTheirPagesInIExplore()
        {
            trialFile(DateTime.Now);
            App.usedFolder();
            // App.ieLog gives the file where each opened page is written as one line. The
            // environment variable it uses is cleared at the end.
            string log = App.ieLog();
            Form1 f = App.start("/share");
            string help = "http://docs.example/atf/help/";
            var links = new Dictionary<string, string> {
                { "llMatsui", "https://www.deal.matsui.co.jp/ITS/login/MemberLogin.jsp" },
                { "llMailHelp", help + "func.html#config" }, { "llKyutou", help + "func.html#kyutou" },
                { "llChecker", help + "func.html#checker" }, { "llRemote", help + "mail.html" },
                { "llJogai", help + "func.html#jyogai" }, { "llSigSet", help + "tech.html" },
                { "llSite", help + "func.html#site" }, { "llSendMail", help + "func.html#sendmail" },
                { "llSearch", help + "func.html#search" }, { "llSelMemo", help + "func.html#selmemo" } };
            foreach (string name in links.Keys)
            {
                LinkLabel ll = App.get<LinkLabel>(f, name);
                // Clicks the first link of each label as the user would.
                raise(ll, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(ll.Links[0]));
            }
            Stopwatch sw = Stopwatch.StartNew();
            while ((!File.Exists(log) || File.ReadAllLines(log).Length < links.Count) && sw.ElapsedMilliseconds < 10000) App.pump(100);
            // Both sides are sorted because pages may be logged in any order.
            Assert.Equal(links.Values.OrderBy(u => u), File.ReadAllLines(log).OrderBy(u => u));
            f.Close();
            App.pump();
            Environment.SetEnvironmentVariable("IEXPLORE_LOG", null);
        }
    }
}
