using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CheckStock.Tests
{
    /// <summary>
    /// The mail jobs through Form1: the mail settings dialog with test send and receive,
    /// commands received by mail and the automatic buy and sell commands, against
    /// the local postfix and dovecot-pop3d (README "Mail servers"). The mailbox is shared, so
    /// each test sends from its own address and reads only what came after its start.
    /// </summary>
    public class MailJobsTests
    {
        const string Maildir = "/home/mailtest/Maildir";
        const string Key = "PASSWORD_KEY_PLACEHOLDER";

        static string newFrom()
        {
            return "cs" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@localhost";
        }

        /// <summary>
        /// Starts the program as a user who has used it before: its settings file is there (so no
        /// first-use build starts monitoring), with this Config in it and no signal run at start.
        /// </summary>
        static Form1 startUsed(Config cfg)
        {
            cfg.doAutoStart = false;
            App.usedFolder(cfg);
            return App.start("/share");
        }

        /// <summary>
        /// The mail settings as the dialog saves them, for the local servers; the mail commands
        /// start after the newest message now in the mailbox.
        /// </summary>
        static Config mailConfig(string from)
        {
            Config cfg = new Config();
            cfg.mailTo = "mailtest@localhost";
            cfg.mailFrom = from;
            cfg.smtpServer = "127.0.0.1";
            cfg.smtpPwEncrypt = PasswordEncoder.Encrypt("", Key);
            cfg.pop3Server = "127.0.0.1";
            cfg.pop3Account = "mailtest";
            cfg.pop3PwEncrypt = PasswordEncoder.Encrypt("mailtest-pw", Key);
            Tool.receiveMailCommand("127.0.0.1", 110, false, "mailtest", "mailtest-pw", 1, "", ref cfg.LastMessageId, null);
            return cfg;
        }

        /// <summary>Selects the tab that holds the control, as a user does before pressing it.</summary>
        static void showTabOf(Form1 f, string control)
        {
            Control c = App.get<Control>(f, control);
            while (!(c is TabPage)) c = c.Parent;
            App.get<TabControl>(f, "tabControl1").SelectedTab = (TabPage)c;
            App.pump(100);
        }

        static void drop(string subject)
        {
            MailTests.drop(MailTests.utf8B(subject));
        }

        /// <summary>
        /// Subject and body, decoded, of each mail this sender sent, once postfix has delivered
        /// count of them.
        /// </summary>
        static List<string[]> mailsFrom(string from, int count = 1)
        {
            List<string[]> mails = new List<string[]>();
            for (int i = 0; i < 50 && mails.Count < count; i++)
            {
                Thread.Sleep(200);
                mails.Clear();
                IEnumerable<string> recent = Directory.GetFiles(Maildir, "*", SearchOption.AllDirectories).Where(p => DateTime.Now.AddMinutes(-10) < File.GetLastWriteTime(p));
                foreach (string raw in recent.Select(File.ReadAllText).Where(m => m.Contains("From: " + from)))
                {
                    int end = raw.IndexOf("\n\n");
                    string subject = (string)App.call(typeof(Tool), "getMailSubject", raw.Substring(0, end).Split('\n').ToList());
                    mails.Add(new string[] { subject, Encoding.UTF8.GetString(Convert.FromBase64String(raw.Substring(end))) });
                }
            }
            return mails;
        }

        [Fact]
        public void mailSettingsTestSendAndTestReceive()
        {
            Form1 f = startUsed(new Config());
            CheckBox doEmail = App.get<CheckBox>(f, "ckbxDoEmail");
            doEmail.Checked = true;
            Assert.False(doEmail.Checked);
            Assert.Contains(App.Messages, m => m.Contains("メール設定の「送信先アドレス」が設定されていません。"));

            // The dialog is filled in as a user does once it opens, and OK pressed.
            string from = newFrom();
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Interval = 100;
            t.Tick += (s, e) =>
            {
                MailSetting ms = Application.OpenForms.OfType<MailSetting>().FirstOrDefault(m => m.Visible);
                if (ms == null) return;
                t.Stop();
                App.get<TextBox>(ms, "tbMailTo").Text = "mailtest@localhost";
                App.get<TextBox>(ms, "tbMailFrom").Text = from;
                App.get<TextBox>(ms, "tbSmtpServer").Text = "127.0.0.1";
                App.get<TextBox>(ms, "tbPop3Server").Text = "127.0.0.1";
                App.get<TextBox>(ms, "tbPop3Account").Text = "mailtest";
                App.get<TextBox>(ms, "tbPop3Pw").Text = "mailtest-pw";
                App.get<Button>(ms, "btnOK").PerformClick();
            };
            t.Start();
            showTabOf(f, "btnEmailSetting");
            App.click(f, "btnEmailSetting");
            doEmail.Checked = true;
            Assert.True(doEmail.Checked);

            App.Messages.Clear();
            App.click(f, "btnEmailTestSend");
            Assert.Contains(App.Messages, m => m.Contains("タイトル、本文とも「テスト」というメールを送りました。"));
            Assert.Equal(new[] { "テスト", "テスト" }, mailsFrom(from).Single());

            string subject = "受信テスト" + newFrom();
            drop(subject);
            App.Messages.Clear();
            App.click(f, "btnEmailTestRecv");
            Assert.Contains(App.Messages, m => m.Contains("試しにメールを受信しました。メールタイトルは以下でした。\r\n" + subject));
            f.Close();
            App.pump();
        }

        [Fact]
        public void mailCommandsUpdateTheListsAndMailTheResult()
        {
            string from = newFrom();
            Form1 f = startUsed(mailConfig(from));
            drop("[ATF]AL／6232／ＡＣＳＬ／／買／1400");
            drop("[ATF]ML／６２３２／ＡＣＳＬ／決算跨ぎ／売／１８００");
            f.setDataToGraph(true);

            // The auto list on show gets the row with its target price.
            Assert.Equal(1400, ((StockItemUc)App.get<Hashtable>(f, "ItemUcHt")["6232"]).sLink.getTargetPrice());
            StockItem auto = (StockItem)App.get<Hashtable>(f, "ItemHt")["6232"];
            Assert.Equal(1400, auto.targetPrice);
            Assert.False(auto.isSell);
            Assert.Equal("", auto.myMemo);
            StockItem my = (StockItem)App.get<Hashtable>(f, "ItemHtExtracted")["6232"];
            Assert.Equal(1800, my.targetPrice);
            Assert.True(my.isSell);
            Assert.Equal("決算跨ぎ ", my.myMemo);

            string[] mail = mailsFrom(from).Single();
            Assert.Equal("■ATFメールコマンド処理結果", mail[0]);
            Assert.Equal("<pre>AL／6232／ＡＣＳＬ／／買／1400：コマンド処理は成功しました。\r\nML／６２３２／ＡＣＳＬ／決算跨ぎ／売／１８００：コマンド処理は成功しました。\r\n</pre>", mail[1]);
            f.Close();
            App.pump();
        }

        [Fact]
        public void autoBuyWritesTheBuyCommandsAndMailsThem()
        {
            string from = newFrom();
            Form1 f = startUsed(mailConfig(from));
            f.IxnenoAb = true;
            StockItem item = new StockItem();
            item.sCode = "6232";
            item.sName = "ＡＣＳＬ";
            item.curPrice = 620;
            item.lastPrice = 600;
            item.startPrice = 605;
            item.sUnit = 100;
            item.targetPrice = 610;
            item.myMemo = "C";
            App.get<Hashtable>(f, "ItemHtExtracted")["6232"] = item;
            App.get<ListBox>(f, "lbData").SelectedIndex = 2;

            // Ticking the row arms the order: a deadline 60 days on and the margin mode.
            UcStockLink row = ((StockItemUc)App.get<Hashtable>(f, "ItemUcHtExtracted")["6232"]).sLink;
            row.cbCheck1.Checked = true;
            Assert.Equal(DateTime.Now.AddDays(60).ToString("yyyyMMdd") + " C ", item.myMemo);

            // The price falls to the target: a buy at the price plus one tick, and a second 1.5 % lower.
            item.past.Add(new StockRate { dt = DateTime.Now, price = 605 });
            App.call(f, "autoBuyStocks", App.get<Hashtable>(f, "ItemHtExtracted"), App.get<Hashtable>(f, "ItemUcHtExtracted"));
            Assert.Equal(new[] { "6232,ＡＣＳＬ,6,CB,606", "6232,ＡＣＳＬ,6,CB,595" }, File.ReadAllLines("buycmd.txt", Encoding.GetEncoding("shift_jis")));
            Assert.False(File.Exists("buycmd.lck"));
            Assert.False(item.check1);
            Assert.EndsWith("購入設定をしました。", item.myMemo);
            string[] mail = mailsFrom(from).Single();
            Assert.Equal("ASF-AB設定：6232,ＡＣＳＬ", mail[0]);
            Assert.Contains("6232,ＡＣＳＬ 現値=605 指定値=610 Min(指定値or現値)+1=606,指値2=595", mail[1]);
            f.Close();
            App.pump();
        }

        [Fact]
        public void serverErrorsAreReportedAndNoCommandIsRead()
        {
            string from = newFrom();
            Config cfg = mailConfig(from);
            cfg.smtpPort = 1;
            cfg.pop3PwEncrypt = PasswordEncoder.Encrypt("wrong-pw", Key);
            Form1 f = startUsed(cfg);
            showTabOf(f, "btnEmailTestSend");
            App.click(f, "btnEmailTestSend");
            Assert.Contains(App.Messages, m => m.Contains("エラー：メールを送信できませんでした："));
            App.click(f, "btnEmailTestRecv");
            Assert.Contains(App.Messages, m => m.Contains("エラー：メールが受信できませんでした。"));

            // A refused login reads no command and keeps the last one read.
            string seen = App.get<Config>(f, "Cfg").LastMessageId;
            drop("[ATF]ML／6232／ＡＣＳＬ／／買／1400");
            f.setDataToGraph(true);
            Assert.Null(App.get<Hashtable>(f, "ItemHtExtracted")["6232"]);
            Assert.Equal(seen, App.get<Config>(f, "Cfg").LastMessageId);
            Assert.Contains("エラー：メールを受信できませんでした：", App.status(f));
            f.Close();
            App.pump();
        }

        [Fact]
        public void badCommandsFailAloneAndEachCommandIsReadOnce()
        {
            string from = newFrom();
            Form1 f = startUsed(mailConfig(from));
            drop("[ATF]AL／6232／ＡＣＳＬ");
            drop("[ATF]AL／62A2／ＡＣＳＬ／／買／1400");
            drop("[ATF]XL／6232／ＡＣＳＬ／／買／1400");
            // The stock is added before the price is read, which then fails the command.
            drop("[ATF]ML／6232／ＡＣＳＬ／決算前／買／千円");
            // No list named: the My list holds it; no price clears the target.
            drop("[ATF]／6232／ＡＣＳＬ／決算前／／");
            f.setDataToGraph(true);
            StockItem my = (StockItem)App.get<Hashtable>(f, "ItemHtExtracted")["6232"];
            Assert.Null(App.get<Hashtable>(f, "ItemHt")["6232"]);
            Assert.Equal(0, my.targetPrice);
            Assert.Equal("決算前 ", my.myMemo);
            Assert.Equal("<pre>AL／6232／ＡＣＳＬ：スラッシュ（／）数が合っていません。コマンド処理が失敗しました。\r\n"
                + "AL／62A2／ＡＣＳＬ／／買／1400：銘柄コードが誤っています。コマンド処理が失敗しました。\r\n"
                + "XL／6232／ＡＣＳＬ／／買／1400：銘柄コードが見つかりません。コマンド処理が失敗しました。\r\n"
                + "ML／6232／ＡＣＳＬ／決算前／買／千円：指値が解釈できません。コマンド処理が失敗しました。\r\n"
                + "／6232／ＡＣＳＬ／決算前／／：コマンド処理は成功しました。\r\n</pre>", mailsFrom(from).Single()[1]);
            Assert.Contains("エラー：XL／6232／ＡＣＳＬ／／買／1400：銘柄コードが見つかりません。", App.status(f));

            // Read commands are not read again, and without new ones no mail goes out; the same
            // memo again is not doubled, and a sell mark with no price keeps the sell.
            f.setDataToGraph(true);
            drop("[ATF]／6232／ＡＣＳＬ／決算前／売／");
            f.setDataToGraph(true);
            Assert.True(my.isSell);
            Assert.Equal("決算前 ", my.myMemo);
            Assert.Equal(2, mailsFrom(from, 2).Count);
            Thread.Sleep(1000);
            Assert.Equal(2, mailsFrom(from).Count);
            f.Close();
            App.pump();
        }

        [Fact]
        public void autoTradeMailsOnlyOrStopsOnItsGuards()
        {
            string from = newFrom();
            Form1 f = startUsed(mailConfig(from));
            f.IxnenoAb = true;
            Hashtable my = App.get<Hashtable>(f, "ItemHtExtracted");
            Func<string, int, int, bool, bool, string, StockItem> add = (code, price, target, sell, check, memo) =>
            {
                StockItem it = new StockItem { sCode = code, sName = "銘柄" + code, curPrice = price, lastPrice = price, startPrice = price, sUnit = 100, targetPrice = target, isSell = sell, check1 = check, myMemo = memo };
                my[code] = it;
                return it;
            };
            // M: a mail when the price rises to the sell target, no order.
            StockItem mail = add("1111", 610, 600, true, true, "20991231 M");
            // Past its deadline: stopped, with a mail saying so.
            StockItem expired = add("2222", 600, 600, false, true, "20200101 C");
            // Fell more than 3 % under the buy target: stopped.
            StockItem fell = add("3333", 580, 600, false, true, "20991231 C");
            // Not reached yet, and not ticked: left as they are.
            StockItem waiting = add("4444", 620, 600, false, true, "20991231 C");
            StockItem unticked = add("5555", 500, 600, false, false, "20991231 C");
            // M past its deadline, the price short of the sell or buy target: the mail and the memo
            // tell of the expiry, not of a target reached.
            StockItem lateSell = add("6666", 500, 600, true, true, "20200101 M");
            StockItem lateBuy = add("7777", 700, 600, false, true, "20200101 M");
            App.get<ListBox>(f, "lbData").SelectedIndex = 2;

            App.call(f, "autoBuyStocks", my, App.get<Hashtable>(f, "ItemUcHtExtracted"));
            Assert.False(File.Exists("buycmd.txt"));
            Assert.EndsWith("メール設定値を上回りました(売)。", mail.myMemo);
            Assert.EndsWith("期限越え中止。", expired.myMemo);
            Assert.EndsWith("指値の3%下落で購入中止。", fell.myMemo);
            Assert.False(mail.check1 || expired.check1 || fell.check1);
            Assert.True(waiting.check1);
            Assert.Equal("20991231 C", waiting.myMemo);
            Assert.Equal("20991231 C", unticked.myMemo);
            Assert.Equal("期限越え中止。", lateSell.myMemo);
            Assert.Equal("期限越え中止。", lateBuy.myMemo);
            List<string[]> mails = mailsFrom(from, 5);
            Assert.Equal(new[] { "ASF-AB設定：2222,銘柄2222", "ASF-AB設定：3333,銘柄3333", "ASF-指値到達(売)：1111,銘柄1111", "ASF-指値到達(売)：6666,銘柄6666", "ASF-指値到達(買)：7777,銘柄7777" }, mails.Select(m => m[0]).OrderBy(t => t, StringComparer.Ordinal));
            Assert.All(mails.Where(m => m[0].EndsWith("6666") || m[0].EndsWith("7777")), m => Assert.Contains("<br>\r\n期限越え中止。<br>", m[1]));
            f.Close();
            App.pump();
        }

        [Fact]
        public void tokuAutoBuyAtTheStopHighWritesItsOrdersAndMailsThem()
        {
            string from = newFrom();
            Config cfg = mailConfig(from);
            cfg.matsuiMyCode = "TESTCODE";
            Form1 f = startUsed(cfg);
            App.set(f, "TbMatsuiMyCode", "TESTCODE");
            // A tracked stock whose bid has stood at the stop-high since 10:00 of a trading day.
            DateTime day = new DateTime(2024, 5, 10);
            App.set(f, "DtNow", day.AddHours(10.5));
            StockToku st = new StockToku();
            st.sCode = "6232";
            st.sName = "ＡＣＳＬ";
            st.isAutoBuy = true;
            st.haritsukiABType = 1;
            st.didReachStopOnce = true;
            st.lastReachStop = day.AddHours(10);
            st.lastTime = day.AddHours(10.5);
            st.marketCap = 230;
            st.sHist = new List<StockHist>();
            App.get<Hashtable>(f, "TokuHt")["6232"] = st;

            App.call(f, "reportTokuStocks", false, false);
            // One order set and one mail per stop-high: the next minute's report adds none.
            App.call(f, "reportTokuStocks", false, false);
            Assert.Equal(new[] { "6232,ＡＣＳＬ,2,CB", "6232,ＡＣＳＬ,4,DB", "6232,ＡＣＳＬ,5,DB" }, File.ReadAllLines("buycmd.txt", Encoding.GetEncoding("shift_jis")));
            string[] mail = mailsFrom(from).Single();
            Assert.StartsWith("AB②④⑤ 【Ｓ高】20分継続、最大差1000単位：6232-ＡＣＳＬ＠", mail[0]);
            Assert.Contains("最大気配差1500単位", mail[1]);
            Assert.True(st.didHagareMail);

            // A stock with a negative buy count is left out: no report (outside trading hours, as
            // the quote times are of 2024/5/10).
            App.set(f, "IsMarketOpen", false);
            App.get<Hashtable>(f, "TokuHt")["3900"] = new StockToku { sCode = "3900", sName = "クラ社", lastTime = st.lastTime, marketCap = 100, sHist = new List<StockHist>() };
            App.call(f, "reportTokuStocks", false, false);
            Assert.Contains("3900,クラ社:買い気配が負でしたので除外します。", App.status(f));
            Assert.False(File.Exists("report/rep_toku.html"));

            // The quote-trend rules show the last buy count against the first in its own slot:
            // 50 to 70 thousand is 140 %, while the average is 120 % of the first. The report
            // leaves their text out (isNewABMode), so the rules are called as the report calls them.
            StockToku trend = new StockToku { sCode = "6232", sName = "ＡＣＳＬ", sType = "信", yestPrice = 600, yorimaePrice844 = 700, yorimaePrice = 700, buyPrice = 700 };
            Func<string, bool, string, double[], string> rule = (sType, yowaSell, reason, v) =>
            {
                trend.sType = sType;
                trend.kehaiHist = Enumerable.Range(0, 3).Select(i => new KehaiHist { dt = DateTime.Today.AddMinutes(9 * 60 + 12 + i), price = 700, buyStocks = v[i], sellStocks = v[i + 3] }).ToList();
                object[] args = { trend, false, yowaSell, reason, "", "" };
                Assert.True((bool)App.call(f, "kehaiHistAutobuy", args));
                return (string)args[5];
            };
            Assert.Contains("平均115%(120%)、最後買い気配数135%以上(140%)", rule("信", false, "", new double[] { 50, 60, 70, 20, 30, 56 }));
            // The short sell of a lendable stock: 50 to 40 thousand is 80 %, the average 90 %.
            Assert.Contains("最後買い気配数19%減以下(80%)", rule("貸", true, "決算系", new double[] { 50, 45, 40, 20, 36, 32 }));

            // When new rows fill the first page, paging stops at the last pass's top row on the
            // next one: 6232 is counted once, for its new row on the first page.
            App.set(f, "TbMatsuiMyCode", "PAGING");
            Config used = App.get<Config>(f, "Cfg");
            used.latestTokuItem = "6232,ＡＣＳＬ,特買,700,10:30";
            int seen = st.nToku;
            App.call(f, "kehaiCheckZaraba", 0, 2);
            Assert.Equal(seen + 1, st.nToku);
            Assert.Equal("6232,ＡＣＳＬ,特買,700,10:31", used.latestTokuItem);
            f.Close();
            App.pump();
        }

        [Fact]
        public void tokuSellQuoteThatFadesWritesItsBuyCommand()
        {
            Config cfg = mailConfig(newFrom());
            cfg.matsuiMyCode = "TESTCODE";
            Form1 f = startUsed(cfg);
            App.set(f, "TbMatsuiMyCode", "TESTCODE");
            App.set(f, "IsMarketOpen", false);
            // A special sell quote at 9:15, its third minute, well under the pre-open price and the
            // close, with as many shares bid as offered.
            StockToku st = new StockToku();
            st.sCode = "3542";
            st.sName = "ヴィス";
            st.lastTime = DateTime.Today.AddMinutes(9 * 60 + 15);
            st.yorimaePrice = 960;
            st.marketCap = 100;
            st.sHist = new List<StockHist>();
            for (int i = 2; 0 < i; i--) st.kehaiHist.Add(new KehaiHist { dt = st.lastTime.AddMinutes(-i), sellStocks = 10, price = 900, buyStocks = 10 });
            App.get<Hashtable>(f, "SellTokuHt")["3542"] = st;

            App.call(f, "reportSellTokuStocks", false, false);
            Assert.Equal(new[] { "3542,ヴィス,15,DB,876" }, File.ReadAllLines("buycmd.txt", Encoding.GetEncoding("shift_jis")));
            // The quote-trend block heads the AB mail: its subject has the AB mark.
            Assert.Contains("【ABAS】特売りAB＠", App.status(f));
            Assert.True(File.Exists("report/rep_selltoku.html"));

            // A first sample with no buyers: the average sell count is 167 % of the first one, too
            // many for ⑮, and no AB mail goes.
            st.kehaiHist = new List<KehaiHist> { new KehaiHist { dt = st.lastTime.AddMinutes(-2), sellStocks = 10, price = 900 }, new KehaiHist { dt = st.lastTime.AddMinutes(-1), sellStocks = 30, price = 900, buyStocks = 30 } };
            App.get<ListBox>(f, "lbStatus").Items.Clear();
            App.call(f, "reportSellTokuStocks", false, false);
            Assert.Contains("特売り＠", App.status(f));
            Assert.DoesNotContain("【ABAS】", App.status(f));

            // A report of 1000K or more is not mailed, and the last sell report is deleted.
            st.description = new string('x', 1 << 20);
            App.call(f, "reportSellTokuStocks", false, false);
            Assert.Contains("1000KBより多いため、メール送信を中止します。", App.status(f));
            Assert.False(File.Exists("report/rep_selltoku.html"));

            // When new rows fill the first page, paging stops at the last pass's top row on the
            // next one: 3542 is counted once, for its new row on the first page.
            App.set(f, "TbMatsuiMyCode", "PAGING");
            Config used = App.get<Config>(f, "Cfg");
            used.latestSellTokuItem = "3542,ヴィス,特売,900,09:15";
            int seen = st.nToku;
            App.call(f, "sellKehaiCheckZaraba", 0, 2);
            Assert.Equal(seen + 1, st.nToku);
            Assert.Equal("3542,ヴィス,特売,890,09:16", used.latestSellTokuItem);
            f.Close();
            App.pump();
        }
    }
}
