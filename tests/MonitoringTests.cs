using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CheckStock;
using Xunit;

namespace CheckStock.Tests
{
    /// <summary>
    /// Monitoring (監視): start and stop, the cycle and its price workers, the disclosure and news
    /// feed, signals, surges and new registrations, the stock conditions, the surge settings and
    /// the special-quote checks. Steps the clock schedules are run with the session fields set to
    /// a trading day (2024/5/10), as setMarketStatus sets them from the clock.
    /// </summary>
    public class MonitoringTests
    {
        static readonly DateTime Day = new DateTime(2024, 5, 10, 10, 0, 0);

        /// <summary>Starts Form1 as Main does on a saved configuration, so it is not the first use.</summary>
        static Form1 startWith(Action<Config> setup)
        {
            Config cfg = new Config();
            cfg.lastUsed = Day;
            cfg.doUseOsoru = false;
            cfg.doUseKabutanTech = false;
            setup(cfg);
            App.usedFolder(cfg);
            return App.start("/share");
        }

        /// <summary>The session fields setMarketStatus sets, for the trading day at 10:00.</summary>
        static void marketOpen(Form1 f)
        {
            App.set(f, "DtNow", Day);
            App.set(f, "IsMarketOpen", true);
            App.set(f, "MarketStatus", Tool.MarketStatus.Open);
        }

        static Hashtable table(Form1 f, string name)
        {
            return App.get<Hashtable>(f, name);
        }

        /// <summary>
        /// Holds off the steps the clock starts on their own (the morning, 9:00 and 20:00 steps and
        /// the every-minute step), makes the trading day the last used day, and puts the countdown
        /// just before the cycle step given.
        /// </summary>
        static void cycleAt(Form1 f, int secLeft)
        {
            App.set(f, "IsFirstPastMorning", true);
            App.set(f, "IsFirstPast9", true);
            App.set(f, "DoStartEveryMin", false);
            App.get<Config>(f, "Cfg").lastStopData = DateTime.Today.AddHours(20).ToString();
            App.get<Config>(f, "Cfg").lastUsed = Day;
            App.set(f, "SecLeft", secLeft + 1);
        }

        static void tick(Form1 f)
        {
            App.call(f, "tmrWatch_Tick", f, EventArgs.Empty);
        }

        /// <summary>The price workers report through Invoke, so the message loop runs while they work.</summary>
        static void waitForWorkers(Form1 f)
        {
            for (int i = 0; i < 100 && (bool)App.call(f, "isSomeThreadWorking_v2"); i++) App.pump(100);
        }

        /// <summary>Mail to the local servers' mailbox (see MailTests), from an address of its own.</summary>
        static void mailTo(Config c)
        {
            c.mailTo = "mailtest@localhost";
            c.mailFrom = "monitoring@localhost";
            c.smtpServer = "127.0.0.1";
            c.smtpPwEncrypt = PasswordEncoder.Encrypt("", "PASSWORD_KEY_PLACEHOLDER");
        }

        /// <summary>The newest message in the mailbox, as the program's mail commands mark it.</summary>
        static string lastMail()
        {
            string last = "";
            Tool.receiveMailCommand("127.0.0.1", 110, false, "mailtest", "mailtest-pw", 1, "", ref last, null);
            return last;
        }

        /// <summary>The subjects of the mails after that one, waiting for count of them.</summary>
        static List<string> mailsAfter(string last, int count)
        {
            List<string> got = new List<string>();
            for (int i = 0; i < 50 && got.Count < count; i++)
            {
                Thread.Sleep(200);
                string l = last;
                got = Tool.receiveMailCommand("127.0.0.1", 110, false, "mailtest", "mailtest-pw", 1000, "", ref l, null).Cast<string>().ToList();
            }
            return got;
        }

        /// <summary>A price sample of a check, as the price workers add them.</summary>
        static void sample(StockItem si, int timeLineNo, int price)
        {
            StockRate r = new StockRate();
            r.dt = Day.AddMinutes(10 * timeLineNo);
            r.price = price;
            r.timeLineNo = timeLineNo;
            si.past.Add(r);
        }

        static string waitFor(string file)
        {
            for (int i = 0; i < 50 && !File.Exists(file); i++) Thread.Sleep(100);
            return File.ReadAllText(file);
        }

        /// <summary>3841 on the auto list with two checks, 1070 then 1100, after the "0000" stamps of the checks.</summary>
        static StockItem twoChecks(Form1 f)
        {
            App.call(f, "updateWithComment", Day, "3841", "", "10日KJ仕手株");
            StockItem si = (StockItem)table(f, "ItemHt")["3841"];
            StockItem stamp = new StockItem();
            stamp.sCode = "0000";
            sample(stamp, 0, 1);
            sample(stamp, 1, 1);
            table(f, "ItemHt")["0000"] = stamp;
            sample(si, 0, 1070);
            sample(si, 1, 1100);
            return si;
        }

        /// <summary>
        /// While it lives, a second site stand-in serves tests/pages and, at URLs with today's date,
        /// copies of pages kept there for 2024/5/10: pairs of the page and its name for today.
        /// </summary>
        sealed class TodaySite : IDisposable
        {
            readonly Process server;
            readonly string saved = Environment.GetEnvironmentVariable("CHECKSTOCK_SITE");
            readonly string root;

            public TodaySite(params string[] pages)
            {
                root = Path.Combine(Path.GetTempPath(), "cs-site-" + Guid.NewGuid().ToString("N"));
                foreach (string file in Directory.GetFiles(Site.Pages, "*", SearchOption.AllDirectories))
                {
                    string copy = root + file.Substring(Site.Pages.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
                for (int i = 0; i < pages.Length; i += 2) File.Copy(Path.Combine(root, pages[i]), Path.Combine(root, pages[i + 1]));
                ProcessStartInfo psi = new ProcessStartInfo("python3", "\"" + Path.Combine(Site.Root, "stubs", "sitestub.py") + "\" \"" + root + "\" 0");
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardInput = true;
                server = Process.Start(psi);
                Environment.SetEnvironmentVariable("CHECKSTOCK_SITE", "http://127.0.0.1:" + server.StandardOutput.ReadLine());
            }

            public void Dispose()
            {
                Environment.SetEnvironmentVariable("CHECKSTOCK_SITE", saved);
                server.Kill();
                server.WaitForExit();
                Directory.Delete(root, true);
            }
        }

        /// <summary>The page of a code's Yahoo history that Tool.yahooHistory reads first for dt's day.</summary>
        static string historyPage(string code, DateTime dt)
        {
            DateTime from = dt.AddDays(-93);
            return "info.finance.yahoo.co.jp/history/index.html?code=" + code + ".T&sy=" + from.Year + "&sm=" + from.Month + "&sd=" + from.Day
                + "&ey=" + dt.Year + "&em=" + dt.Month + "&ed=" + dt.Day + "&tm=d&p=1";
        }

        [Fact]
        public void startCollectsFromTheSitesShowsTheCountsAndStopSaves()
        {
            Form1 f = startWith(c => c.doUseKabutanTech = true);
            App.click(f, "btnStart");

            Assert.Contains("*B Traders's Web ストップ高安銘柄 = 1件", App.alertText(f));
            Assert.Contains("10日ST高、買残390千、出来高61千、637％", App.status(f));
            Assert.NotNull(table(f, "ItemHt")["1321"]);
            Assert.Equal("監視停止", App.get<Button>(f, "btnStart").Text);
            Assert.False(App.get<TextBox>(f, "tbConfirm").Enabled);
            Assert.True(App.get<System.Windows.Forms.Timer>(f, "tmrWatch").Enabled);

            File.Delete("data/data.bin");
            App.click(f, "btnStart");
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);
            Assert.True(App.get<TextBox>(f, "tbConfirm").Enabled);
            Assert.False(App.get<System.Windows.Forms.Timer>(f, "tmrWatch").Enabled);
            Assert.True(File.Exists("data/data.bin"));

            // 株探's surprise results of 5/10 tag the memo 「10日SK」, as the search key offers it.
            App.set(f, "DtNow", Day);
            object[] args = { 1, "" };
            App.call(f, "kabutanSupriseClosingForDays", args);
            Assert.Contains("株探 【サプライズ決算】 速報2024/05/10 = 1件", (string)args[1]);
            Assert.StartsWith("10日SK今期最高益を上方修正", ((StockItem)table(f, "ItemHt")["3841"]).myMemo);
            f.Close();
        }

        [Fact]
        public void collectedCodesArePricedFromYahooOrMatsuiAndRefusedByPriceCapAndBudget()
        {
            Form1 f = startWith(c => { c.minPrice = 100; c.maxMarketCap = 1000; c.budgetLimit = 100; });
            marketOpen(f);
            // 仕手株研究所 of the monitoring run: five days back from DtNow (its pages of 2024/6/14), one code a page.
            DateTime day = new DateTime(2024, 6, 14, 10, 0, 0);
            App.set(f, "DtNow", day);
            object[] args = { day, "" };
            App.call(f, "readShitekabuKen", args);
            Assert.Contains("C 仕手株研究所2024/06/14 = 4件", (string)args[1]);
            Hashtable items = table(f, "ItemHt");
            StockItem ok = (StockItem)items["3841"];
            Assert.Equal(1100, ok.curPrice);
            Assert.StartsWith("14日KJ仕手株研究所 ワイ社(3841)", ok.myMemo);
            Assert.Null(items["2934"]);
            Assert.Null(items["6578"]);
            Assert.Null(items["9318"]);
            string s = App.status(f);
            Assert.Contains("株価100円以下なので登録しません：80円,2934", s);
            Assert.Contains("時価総額1000億以上なので登録しません：5000億,6578", s);
            Assert.Contains("予算額の1.2倍の120万以上なので登録しません：150万円,9318", s);

            // 株探's margin ranking: a row whose ratios are not numbers is passed over, the next one is read.
            Assert.Equal(2, App.call(f, "readKabutanTrushSell", day, Tool.httpGet("http://kabutan.jp/warning/?mode=7_1", System.Text.Encoding.UTF8)));
            Assert.StartsWith("10日売残13%(+3%) 14日KJ", ok.myMemo);
            Assert.Null(items["2934"]);

            // With a Matsui My code the price is Matsui's.
            App.get<TextBox>(f, "tbMatsuiMyCode").Text = "TESTCODE";
            App.set(f, "TbMatsuiMyCode", "TESTCODE");
            App.call(f, "updateWithComment", Day, "4588", "", "10日テスト");
            Assert.Equal(1620, ((StockItem)items["4588"]).curPrice);
            f.Close();
        }

        [Fact]
        public void cycleStampsTheCheckPricesTheListsOnWorkersThenSavesAndChecksSurges()
        {
            // Surge panel 1: the price 1% or more over the previous close, from the first check on.
            Form1 f = startWith(c => { c.emergeGapIndexV2_1 = 0; c.emergePeakIndexV2_1 = 19; c.emergeeUpDnIndex1 = 20; c.emergeHL1 = 0; });
            marketOpen(f);
            App.get<TextBox>(f, "tbConfirm").Text = "3841,ワイ社\r\n";
            App.call(f, "createHashTableFromConfirmText");
            StockItem mine = (StockItem)table(f, "ItemHtExtracted")["3841"];
            Assert.Empty(mine.past);

            cycleAt(f, 598);
            tick(f);
            StockItem stamp = (StockItem)table(f, "ItemHt")["0000"];
            Assert.Equal(Day, ((StockRate)stamp.past[0]).dt);
            tick(f);
            waitForWorkers(f);
            // Two workers without a licence key.
            Assert.Contains("件の銘柄について、リアルタイム情報の更新をしました。(ThreadId=2", App.status(f));
            Assert.DoesNotContain("(ThreadId=3", App.status(f));
            StockRate sample = (StockRate)mine.past[0];
            Assert.Equal(1100, sample.price);
            Assert.Equal(Day, sample.dt);

            File.Delete("data/data.bin");
            File.Delete("data/data_extract.bin");
            tick(f);
            tick(f);
            Assert.True(File.Exists("data/data.bin"));
            Assert.True(File.Exists("data/data_extract.bin"));
            Assert.Contains("3841,ワイ社", File.ReadAllText("report/rep_emerging.html"));
            f.Close();
        }

        [Fact]
        public void targetsSurgesAndNewRegistrationsAfterThePricesAreReportedAlertedAndMailed()
        {
            Form1 f = startWith(c => { mailTo(c); c.doEmail = true; c.emergeMail = true; c.newRegMail = true; c.emergeMailSubjectHeader = "[監視]"; });
            marketOpen(f);
            // Two checks: 1070 then 1100 (+3% of the previous close 1000), at the day's high,
            // registered just now and 0.5% under its target.
            StockItem si = twoChecks(f);
            si.firstOnList = DateTime.Now;
            si.targetPrice = 1105;
            // The volume, 50千 against a 10-day average of 10千, over the 30% chosen.
            App.get<ComboBox>(f, "cbbxEmergePsMagRate").SelectedIndex = 1;
            si.performStocks = 50000;
            si.sUnit = 100;
            table(f, "ItemUcHt")["3841"] = new StockItemUc { sHist = Enumerable.Range(0, 10).Select(i => new StockHist { performStocks = 10000 }).ToList() };
            string last = lastMail();

            cycleAt(f, 300);
            App.set(f, "RequestFastAction", true);
            // The volume rule reads 午前 or 午後, as Japanese Windows writes the time of day.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("ja-JP");
            tick(f);
            string report = File.ReadAllText("report/rep_emerging.html");
            Assert.Contains("3841,ワイ社", report);
            Assert.Contains("出来高10日比<b><font size=\"+1\">400%</font></b>", report);
            Assert.Contains("時間：0前,初登録日時=", App.status(f));
            Assert.Contains("前回より<b><font size=\"+1\">3%</font></b>△上", report);
            Assert.Contains("今がほぼ高値", report);
            Assert.Contains("急騰急落銘柄が検出されました", App.alertText(f));
            Assert.Contains("【新規登録：", File.ReadAllText("report/rep_newreg.html"));
            List<string> mails = mailsAfter(last, 3);
            Assert.Contains(mails, m => m.StartsWith("★★速報配信＠"));
            Assert.Contains(mails, m => m.StartsWith("[監視]急騰急落配信＠") && m.Contains("ワイ社"));
            Assert.Contains(mails, m => m.StartsWith("[監視]新規登録順配信＠"));

            // Panel 1 reports a stock once a day.
            App.set(f, "RequestFastAction", true);
            tick(f);
            Thread.CurrentThread.CurrentCulture = culture;
            Assert.Contains("条件1が今日二度目以上検出されました。3841", App.status(f));
            Assert.False(File.Exists("report/rep_emerging.html"));
            f.Close();
        }

        [Fact]
        public void surgeSettingsAreCheckedAndTheDetectionTestRunsOnTheDaysChecksAfterTheClose()
        {
            // Panel 2: a stop-high price that falls 2% can't be.
            Form1 f = startWith(c => { c.emergePeakIndexV2_2 = 40; c.emergeeUpDnIndex2 = 11; });
            App.click(f, "btnStart");
            Assert.Contains(App.Messages, m => m.Contains("急騰急落設定２：現値がSTOP高値で、2%下降▼することはありません。"));
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);
            UcEmerge panel2 = App.get<UcEmerge>(f, "ucEmerge2");
            panel2.cbbxEmergePeak.SelectedIndex = 0;
            App.get<TabControl>(f, "tabControl1").SelectedIndex = 5;
            panel2.cbbxEmergeHL.SelectedIndex = -1;
            panel2.cbbxEmergeHL.Text = "高値";
            App.click(f, "btnEmergeTest");
            Assert.Contains(App.Messages, m => m.Contains("急騰急落設定２：選択肢から、選択を行ってください。"));
            panel2.cbbxEmergeHL.SelectedIndex = 2;

            marketOpen(f);
            App.click(f, "btnEmergeTest");
            Assert.Contains(App.Messages, m => m.Contains("ザラ場中は、この機能は利用できません。"));
            App.set(f, "IsMarketOpen", false);
            App.set(f, "MarketStatus", Tool.MarketStatus.Close);
            App.click(f, "btnEmergeTest");
            Assert.Contains(App.Messages, m => m.Contains("日中足チャートがありませんので、検出できませんでした。"));

            StockItem si = twoChecks(f);
            string log = App.ieLog();
            App.click(f, "btnEmergeTest");
            Assert.Contains("/report/rep_emerging.html", waitFor(log));
            Assert.Contains("3841,ワイ社", File.ReadAllText("report/rep_emerging.html"));
            Assert.Equal(3, App.get<NumericUpDown>(f, "nudEmergeNum").Value);
            Assert.Equal(0, si.cond1ClearCounterOneDay);
            // A second test finds it again; the report before it moves on to rep_emerging1.html.
            App.click(f, "btnEmergeTest");
            Assert.True(File.Exists("report/rep_emerging1.html"));
            f.Close();
        }

        [Fact]
        public void emergeCheckerModeFiltersBySurgeRateReadsTheHourListsAndSkipsSignalsInTradingHours()
        {
            Form1 f = startWith(c => c.doUseOsoru = true);
            App.get<CheckBox>(f, "ckbxEmergeOnlyMode").Checked = true;
            Assert.Contains(App.Messages, m => m.StartsWith("注意！"));
            Assert.Equal(9, App.get<ComboBox>(f, "cbbxFilter").SelectedIndex);
            Assert.False(App.get<GroupBox>(f, "gpSig").Enabled);

            marketOpen(f);
            cycleAt(f, 598);
            tick(f);
            Assert.Equal("600", App.get<ComboBox>(f, "cbbxDuration").Text);
            Assert.Contains("**恐るべき注目銘柄 textream 1時間以内 更新時間直近順 １～２５位 = 1件", App.status(f));
            StockItem si = (StockItem)table(f, "ItemHt")["3841"];
            Assert.Equal(1, si.rankTs);
            cycleAt(f, 598);
            tick(f);
            Assert.Contains("恐るべき注目銘柄が、前回と同じ内容でした。", App.status(f));

            si._signaled = true;
            cycleAt(f, 5);
            tick(f);
            Assert.False(si._signaled);
            Assert.False(File.Exists("report/rep_technique.html"));
            f.Close();
        }

        [Fact]
        public void disclosuresAndNewsOfTheMinuteGoToTheNewsPageOnceWithTheDisclosureMail()
        {
            Form1 f = startWith(c => { mailTo(c); c.tekijiMail = true; });
            // In trading hours the minute's step leaves out the special-quote checks.
            marketOpen(f);
            string last = lastMail();
            using (new TodaySite("www.release.tdnet.info/inbs/I_list_001_20240510.html", "www.release.tdnet.info/inbs/I_list_001_" + DateTime.Now.ToString("yyyyMMdd") + ".html"))
            {
                App.call(f, "doEveryMin");
                string news = File.ReadAllText("report/news.html");
                Assert.Contains("15:00【3841】ワイ社 <a href=\"https://www.release.tdnet.info/inbs/140120240510500001.pdf\" target=_blank>業績予想の修正に関するお知らせ</a>", news);
                Assert.DoesNotContain("ロー社", news);
                Assert.DoesNotContain("ビッグ社", news);
                Assert.Contains("05/10 15:30【材料】<a href=http://kabutan.jp/news/marketnews/?b=n202405100001 target=_blank>ワイ社が急反発、業績上方修正</a>", news);
                Assert.DoesNotContain("東証大引け", news);
                Assert.Contains(mailsAfter(last, 1), m => m.StartsWith("☆☆適時開示情報配信＠"));

                // The next minute finds nothing new.
                App.call(f, "doEveryMin");
                Assert.Equal(news, File.ReadAllText("report/news.html"));
            }
            f.Close();
        }

        [Fact]
        public void signalDetectionWhileStoppedReportsSignalsAndTargetsMailsThemAndStopsAgain()
        {
            Form1 f = startWith(c => { mailTo(c); c.doEmail = true; c.smtpAccount = "mailtest"; c.swingH = 12; });
            marketOpen(f);
            App.call(f, "updateWithComment", Day, "3841", "", "10日KJ仕手株");
            StockItem si = (StockItem)table(f, "ItemHt")["3841"];
            si.targetPrice = 1150;
            string log = App.ieLog();
            string last = lastMail();

            // Stopped, the button runs a start with the request. After the close the cycle then
            // takes the prices once, and the request moves the countdown on to the signal step.
            App.click(f, "btnDetectSignal");
            Assert.Equal("監視停止", App.get<Button>(f, "btnStart").Text);
            App.get<System.Windows.Forms.Timer>(f, "tmrWatch").Stop();
            App.set(f, "DtNow", Day.AddHours(6));
            App.set(f, "IsMarketOpen", false);
            App.set(f, "MarketStatus", Tool.MarketStatus.Close);
            App.get<Config>(f, "Cfg").didGetPriceAfterCloseOrCloseDay = false;
            cycleAt(f, 598);
            tick(f);
            tick(f);
            waitForWorkers(f);
            tick(f);
            tick(f);
            Assert.Equal(8, App.get<int>(f, "SecLeft"));
            using (new TodaySite(historyPage("3841", Day), historyPage("3841", DateTime.Now)))
            {
                for (int i = 0; i < 3; i++) tick(f);
            }
            string technique = File.ReadAllText("report/rep_technique.html");
            Assert.Contains("<a href=mailto:mailtest?subject=[ATF]／0000／銘柄／／買／指値>", technique);
            Assert.Contains("3841,ワイ社", technique);
            Assert.Contains("スイング高", technique);
            Assert.Contains("/report/rep_technique.html", waitFor(log));
            Assert.Equal(System.Drawing.Color.Yellow, ((StockItemUc)table(f, "ItemUcHt")["3841"]).sLink.llName.BackColor);
            Assert.Contains("買指値：1150, 現値：1100", File.ReadAllText("report/rep_reach.html"));
            List<string> mails = mailsAfter(last, 2);
            Assert.Contains(mails, m => m.StartsWith("☆シグナル定期配信＠"));
            Assert.Contains(mails, m => m.StartsWith("★指値到達度の定期配信＠"));
            Assert.Contains("監視停止中のシグナル検出指示でしたので、監視タイマーを停止しました。", App.status(f));
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);
            f.Close();
        }

        [Fact]
        public void deletionConditionsAppliedNowRemoveFromTheChosenListAndKeepCodesOut()
        {
            Form1 f = startWith(c => { });
            marketOpen(f);
            Hashtable items = table(f, "ItemHt");
            App.call(f, "updateWithComment", Day, "3841", "", "a");
            App.call(f, "updateWithComment", Day, "6578", "", "b");
            App.call(f, "updateWithComment", Day, "2934", "", "c");
            ((StockItem)items["2934"]).check1 = true;
            TextBox myList = App.get<TextBox>(f, "tbConfirm");
            myList.Text = "6578,ビッグ社\r\n3841,ワイ社";
            App.call(f, "createHashTableFromConfirmText");

            TabControl tabs = App.get<TabControl>(f, "tabControl1");
            tabs.SelectedIndex = 4;
            App.get<NumericUpDown>(f, "nudMaxMarketCap").Value = 1000;
            App.get<NumericUpDown>(f, "nudMinPrice").Value = 100;
            App.click(f, "btnDelNow");
            Assert.Contains("削除する監視リストを、左側のプルダウンで選択してください。", App.status(f));

            ComboBox list = App.get<ComboBox>(f, "cbbxDelNow");
            list.SelectedIndex = 2;
            App.answers(DialogResult.OK, DialogResult.Yes, DialogResult.No);
            App.click(f, "btnDelNow");
            Assert.Contains("時価総額1000億以上なので削除しました：5000億,6578", App.status(f));
            Assert.Null(items["6578"]);
            Assert.NotNull(items["3841"]);
            Assert.NotNull(items["2934"]);
            App.call(f, "updateWithComment", Day, "6578", "", "b");
            Assert.Contains("一度削除された銘柄のため、新規登録は行いません：6578", App.status(f));

            // The second box's "Yes" keeps the list; "No" deletes.
            list.SelectedIndex = 1;
            App.answers(DialogResult.OK, DialogResult.Yes, DialogResult.Yes);
            App.click(f, "btnDelNow");
            Assert.NotNull(table(f, "ItemHtExtracted")["6578"]);
            App.answers(DialogResult.OK, DialogResult.Yes, DialogResult.No);
            App.click(f, "btnDelNow");
            Assert.Null(table(f, "ItemHtExtracted")["6578"]);
            Assert.StartsWith("3841,ワイ社", myList.Text);
            Assert.DoesNotContain("6578", myList.Text);

            tabs.SelectedIndex = 0;
            Assert.Contains("銘柄条件を変更した場合、再度シグナル検出をしてください。", App.status(f));
            f.Close();
        }

        [Fact]
        public void specialQuoteModeChecksMatsuisQuotePagesEveryMinuteAndReportsAndMailsThem()
        {
            Form1 f = startWith(c => { mailTo(c); c.tokuOnlyMode = true; c.matsuiMyCode = "TESTCODE"; c.emergeMailSubjectHeader = "[特]"; });
            Assert.False(App.get<CheckBox>(f, "ckbxUseKabutanTech").Enabled);
            App.set(f, "TbMatsuiMyCode", "TESTCODE");
            App.set(f, "IsMarketOpen", false);
            App.set(f, "MarketStatus", Tool.MarketStatus.Close);
            string last = lastMail();
            // Outside trading hours the minute's step reads the special quotes (500 pages at most).
            App.call(f, "doEveryMin");
            Assert.Equal("4588,マツ社,特買,1650,10:05", App.get<Config>(f, "Cfg").latestTokuItem);
            string report = File.ReadAllText("report/rep_toku.html");
            Assert.Contains("4588", report);
            Assert.Contains("マツ社", report);
            Assert.True(File.Exists("report/toku-today" + DateTime.Now.ToString("yyyyMMdd") + ".csv"));
            Assert.Contains(mailsAfter(last, 1), m => m.StartsWith("[特]特買い＠") && m.Contains("マツ社"));
            f.Close();
        }

        [Fact]
        public void startIsRefusedWithoutTheMatsuiCodeItNeedsAndMailWithoutItsSettings()
        {
            Form1 f = startWith(c => c.doUseMatsui = true);
            App.click(f, "btnStart");
            // Only the program's first such refusal comes in a message box; all go to the status list.
            Assert.Contains("設定タブにて、松井証券のＭｙコードが入っていません。", App.status(f));
            App.get<CheckBox>(f, "ckbxUseMatsui").Checked = false;
            App.get<ComboBox>(f, "cbbxEmergePsMagRate").SelectedIndex = 1;
            App.click(f, "btnStart");
            Assert.Contains(App.Messages, m => m.Contains("急騰急落で出来高条件を指定すると、リアルタイムで出来高取得するため松井証券アクセスが必要です。"));
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);
            // Mail is only turned on with its settings.
            CheckBox mail = App.get<CheckBox>(f, "ckbxDoEmail");
            mail.Checked = true;
            Assert.Contains(App.Messages, m => m.Contains("メール設定の「送信先アドレス」が設定されていません。"));
            Assert.False(mail.Checked);
            f.Close();
        }

        [Fact]
        public void cycleCollectsInTheEveningWaitsForBusyWorkersAndResetsTheMatsuiCodeOnceADay()
        {
            Form1 f = startWith(c => { c.doUseKabutanTech = true; c.matsuiMyCode = "TESTCODE"; });
            App.click(f, "btnStart");
            App.get<System.Windows.Forms.Timer>(f, "tmrWatch").Stop();

            // After 18:40 the collection runs once and asks for the signals.
            App.set(f, "DtNow", Day.Date.AddHours(18.75));
            App.set(f, "IsMarketOpen", false);
            App.set(f, "MarketStatus", Tool.MarketStatus.Close);
            App.get<ListBox>(f, "lbStatus").Items.Clear();
            cycleAt(f, 300);
            tick(f);
            Assert.Contains("Traders's Web ストップ高安銘柄一覧", App.status(f));
            Assert.Contains("シグナル検出を予約しました。", App.status(f));
            Assert.Equal(2, App.get<int>(f, "DoRequestTechique"));
            App.get<ListBox>(f, "lbStatus").Items.Clear();
            tick(f);
            Assert.DoesNotContain("Traders's Web", App.status(f));

            // Steps that need the prices wait for the workers.
            App.get<ThreadParam>(f, "ThreadParam1").isWorking = true;
            cycleAt(f, 599);
            tick(f);
            Assert.Contains("バックグラウンドでの株価更新が終えていないので、今回の更新を見合わせました①", App.status(f));
            cycleAt(f, 5);
            tick(f);
            Assert.Equal(20, App.get<int>(f, "SecLeft"));
            Assert.Contains("指値到達度、シグナル処理を１５秒先送りしました。", App.status(f));
            App.get<ThreadParam>(f, "ThreadParam1").isWorking = false;

            // The daily reset (5:00) logs the Matsui code out and drops the day's margin files.
            Config cfg = App.get<Config>(f, "Cfg");
            cfg.lastUsedMatsui = Day.AddDays(-1).Date.AddHours(5);
            File.WriteAllText("data/d_margin_list.csv", "");
            File.WriteAllText("data/jsf-1.html", "");
            App.call(f, "resetMatsuiAndOthersWhenDayChanged", Day);
            Assert.Equal("", App.get<TextBox>(f, "tbMatsuiMyCode").Text);
            Assert.False(File.Exists("data/d_margin_list.csv"));
            Assert.False(File.Exists("data/jsf-1.html"));
            Assert.Equal(Day.Date.AddHours(5), cfg.lastUsedMatsui);
            App.get<TextBox>(f, "tbMatsuiMyCode").Text = "TESTCODE";
            App.call(f, "resetMatsuiAndOthersWhenDayChanged", Day.AddHours(12));
            Assert.Equal("TESTCODE", App.get<TextBox>(f, "tbMatsuiMyCode").Text);

            // The day's reset, 24 hours on, runs when the clock shows a trading day from 9:00. It
            // rebuilds the dated search keys with an empty My list too, and starts a My-list
            // stock's surge counts anew.
            Tool.MarketStatus now = Tool.getMarketStatus();
            bool resets = now == Tool.MarketStatus.Open || now == Tool.MarketStatus.Close;
            ComboBox keys = App.get<ComboBox>(f, "cbbxSearchKey");
            keys.Items.Add("前日の検索キー");
            cfg.lastUsed = DateTime.Now.AddDays(-2);
            Assert.Equal(resets, App.call(f, "resetWhenDayChanged", DateTime.Now));
            Assert.Equal(resets, !keys.Items.Contains("前日の検索キー"));
            StockItem mine = new StockItem();
            mine.sCode = "3841";
            mine._nEmergeSig = 4;
            mine._nContinue = 2;
            table(f, "ItemHtExtracted")["3841"] = mine;
            cfg.lastUsed = DateTime.Now.AddDays(-2);
            App.call(f, "resetWhenDayChanged", DateTime.Now);
            Assert.Equal(resets, mine._nEmergeSig == 0 && mine._nContinue == 0);
            f.Close();
        }

        [Fact]
        public void surgePanelConditionsTestTheOpenThePriceTheMovesAndTheHighOrLow()
        {
            Form1 f = startWith(c => { });
            UcEmerge panel = App.get<UcEmerge>(f, "ucEmerge1");
            EmergeParam ep = new EmergeParam();
            ep.psMagRate = "---";
            ep.emergeUpperMC = 500;
            ep.emergeUpperMCUpDnMinus = 1;
            ep.emergeUpperMCCurMinus = 2;
            ep.emergeLowerMC = 50;
            ep.emergeYestPrice = 200;
            // Combo indexes (open, price, move nBefore+2 back, move nBefore back, high/low), the day's
            // prices after a previous close of 1000, and the price of each check (one a check).
            Func<int[], int[], int[], bool> emerges = (combos, day, checks) =>
            {
                panel.cbbxEmergeGap.SelectedIndex = combos[0];
                panel.cbbxEmergePeak.SelectedIndex = combos[1];
                panel.cbbxEmergeUpDn2.SelectedIndex = combos[2];
                panel.cbbxEmergeUpDn.SelectedIndex = combos[3];
                panel.cbbxEmergeHL.SelectedIndex = combos[4];
                StockItem si = new StockItem();
                si.sCode = "3841";
                si.lastPrice = 1000;
                si.startPrice = day[0];
                si.highPrice = day[1];
                si.lowPrice = day[2];
                si.marketCap = day[3];
                for (int i = 0; i < checks.Length; i++) sample(si, i, checks[i]);
                bool found = false;
                string msg = "";
                panel.checkEmerge(si, null, ep, checks.Length - 1, "10:00 ", 1, 3, ref found, ref msg);
                return found;
            };
            int[] none = { 0, 0, 20, 20, 0 };
            Assert.True(emerges(new[] { 3, 0, 20, 20, 0 }, new[] { 1030, 1040, 1030, 100 }, new[] { 1030, 1040 }));   // open 3% up
            Assert.False(emerges(new[] { 3, 0, 20, 20, 0 }, new[] { 1020, 1040, 1020, 100 }, new[] { 1030, 1040 }));
            Assert.True(emerges(new[] { 12, 0, 20, 20, 0 }, new[] { 970, 980, 960, 100 }, new[] { 970, 960 }));       // open 3% down
            Assert.True(emerges(new[] { 34, 0, 20, 20, 0 }, new[] { 1300, 1300, 1300, 100 }, new[] { 1300, 1300 }));  // opened at the stop
            Assert.True(emerges(new[] { 0, 2, 20, 20, 0 }, new[] { 1050, 1100, 1040, 100 }, new[] { 1080, 1060 }));   // 3% under the high
            Assert.True(emerges(new[] { 0, 11, 20, 20, 0 }, new[] { 990, 995, 950, 100 }, new[] { 970, 960 }));       // 3% under the close
            Assert.True(emerges(new[] { 0, 29, 20, 20, 0 }, new[] { 900, 900, 700, 100 }, new[] { 750, 700 }));       // at stop low
            Assert.True(emerges(new[] { 0, 45, 20, 20, 0 }, new[] { 1100, 1260, 1100, 100 }, new[] { 1200, 1260 }));  // within 5% of the upper limit
            Assert.False(emerges(new[] { 0, 45, 20, 20, 0 }, new[] { 1100, 1260, 1100, 100 }, new[] { 1260, 1200 }));
            Assert.True(emerges(new[] { 0, 0, 1, 20, 0 }, new[] { 1000, 1025, 1000, 100 }, new[] { 1000, 1005, 1010, 1025 })); // 2% up on 3 checks back
            Assert.False(emerges(new[] { 0, 0, 20, 1, 0 }, new[] { 1000, 1025, 1000, 100 }, new[] { 1000, 1005, 1010, 1025 })); // but 1.5% on the last
            Assert.True(emerges(new[] { 0, 0, 20, 10, 2 }, new[] { 1010, 1015, 990, 100 }, new[] { 1010, 995 }));    // 1% down, near the low
            Assert.False(emerges(new[] { 0, 0, 20, 10, 1 }, new[] { 1010, 1015, 990, 100 }, new[] { 1010, 995 }));   // not near the high
            // A large cap needs 1% less of a move.
            Assert.False(emerges(new[] { 0, 0, 20, 1, 0 }, new[] { 1000, 1015, 1000, 100 }, new[] { 1000, 1015 }));
            Assert.True(emerges(new[] { 0, 0, 20, 1, 0 }, new[] { 1000, 1015, 1000, 600 }, new[] { 1000, 1015 }));
            // and 2% less over the previous close: 3% up at 1.5%.
            Assert.True(emerges(new[] { 0, 21, 20, 20, 0 }, new[] { 1000, 1015, 1000, 600 }, new[] { 1015 }));
            // The day's first check can't show a move.
            Assert.True(emerges(new[] { 0, 19, 20, 20, 0 }, new[] { 1000, 1015, 1000, 100 }, new[] { 1015 }));
            Assert.False(emerges(new[] { 0, 19, 20, 1, 0 }, new[] { 1000, 1015, 1000, 100 }, new[] { 1015 }));
            Assert.False(emerges(none, new[] { 1000, 1015, 1000, 100 }, new[] { 1000, 1015 }));
            f.Close();
        }
    }
}
