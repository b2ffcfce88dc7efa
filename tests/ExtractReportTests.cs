/*
 * Drives the main form through its extraction, report and back-test features by calling private
 * parsers and clicking buttons through App's reflection helpers. It then checks the extract text
 * box, the files written under report/ and data/, the status lines and the message-box texts App
 * records. Each test starts from a working folder that already holds a settings file and ends by
 * closing the form and pumping messages, so work done on closing, such as saving settings and
 * back-test results, has finished before any check on the saved files. Pages opened in Internet
 * Explorer are checked through the log set up by App.ieLog, read with polling because the log may
 * be written after the click returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CheckStock.Tests
{
    // Web extraction, the extract list, reports, the report window, the external viewer, the
    // back test and the command menu. The site pages are hand-made under tests/pages; Mono's
    // WebBrowser shows nothing, so extraction starts from the page text as the browser's URL
    // would give it to the parser.
    public class ExtractReportTests
    {
        // A returning user (settings saved before), so no first-use monitoring runs meanwhile.
        static Form1 startUsed()
        {
            App.usedFolder();
            Form1 f = App.start("/share");
            App.get<TabControl>(f, "tabControl1").SelectedIndex = 1;
            return f;
        }

        static string[] opened(string log, int count)
        {
            // Waits at most 100 × 50 ms, about five seconds, for the log to exist with at least
            // count lines; if that never happens, the shorter result makes the caller's equality
            // check fail rather than hang.
            for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < count); i++) Thread.Sleep(50);
            string[] lines = File.Exists(log) ? File.ReadAllLines(log) : new string[0];
            // Sorting ordinally makes the comparison independent of the order the pages were
            // logged; callers sort their expected lists the same way.
            Array.Sort(lines, StringComparer.Ordinal);
            return lines;
        }

        static string page(string file)
        {
            return "file://" + Directory.GetCurrentDirectory() + "/report/" + file;
        }

        static TextBox extracted(Form1 f)
        {
            return App.get<TextBox>(f, "tbExtracted");
        }

        // 30 rising days, newest first, each opening low and closing 4% up within a 6% range.
        static List<StockHist> risingHistory()
        {
            // Prices grow 2% a day from 1000 and each value is truncated by the int cast: day one
            // opens 1000, closes 1040, low 990, high 1050; day two opens 1020 and closes 1060
            // (1060.8 cut). Each next open (1.02 p) is below the day's close (1.04 p), so buying
            // at a close and selling at the next open always loses, which the back test below
            // relies on.
            List<StockHist> h = new List<StockHist>();
            double p = 1000;
            for (int d = 0; d < 30; d++, p *= 1.02)
            {
                StockHist sh = new StockHist();
                sh.date = new DateTime(2024, 4, 1).AddDays(d).ToString("yyyyMMdd");
                sh.start = (int)p;
                sh.end = (int)(p * 1.04);
                sh.low = (int)(p * 0.99);
                sh.high = (int)(p * 1.05);
                // Each new day is inserted at the front, so h[0] is still the previous day here
                // and its close becomes this day's previous close; the oldest day falls back to
                // its own open.
                sh.yestLast = 0 < h.Count ? h[0].end : (int)p;
                h.Insert(0, sh);
            }
            return h;
        }

        // A source is chosen, its page extracted, and a second source narrows the list.
        [Fact]
        public void extractingFromASourceAddsItsStocksAndNarrowingKeepsOnlyTheRepeatedOnes()
        {
            Form1 f = startUsed();
            ComboBox source = App.get<ComboBox>(f, "cbbxMyUrl");
            source.SelectedIndex = 2;
            Assert.True(App.get<Button>(f, "btnReadWebPage").Enabled);
            // The user opens the day's article; 抽出し追加 reads the page the browser shows.
            string article = Tool.httpGet("https://kabutan.jp/news/marketnews/?b=n202405100001", Encoding.UTF8);
            // The parser is given the page text directly; besides filling the extract list, it
            // saves that text unchanged to data/debug.html, as checked below.
            App.call(f, "kabutanNewsParse", article, false);
            Assert.Equal("6758,ソニーＧ,10日 大引け今期最高益を上方修正\r\n2305,スタジオアリス,10日 大引け増配を発表\r\n", extracted(f).Text);
            Assert.Equal(article, File.ReadAllText("data/debug.html"));

            source.SelectedIndex = 4;
            Assert.True(App.get<Button>(f, "btnNarrowWebPage").Enabled);
            // The screening parser returns how many rows it read: two on page 1 and none on page
            // 2.
            Assert.Equal(2, App.call(f, "kabutanScreeningParse", Tool.httpGet("https://kabutan.jp/tansaku/?mode=2_12&market=0&page=1", Encoding.UTF8), true));
            Assert.Equal(0, App.call(f, "kabutanScreeningParse", Tool.httpGet("https://kabutan.jp/tansaku/?mode=2_12&market=0&page=2", Encoding.UTF8), true));
            // narrowList keeps only codes found in both reads, prefixing 【2】 and joining both
            // remarks with a space; 4063 came only from the screening and 2305 only from the
            // article, so both go.
            App.call(f, "narrowList");
            // The screening remark carries the current day as "dd日" from the clock, so the
            // expected text is built from it, not from the page's date.
            string today = DateTime.Now.ToString("dd日");
            Assert.Equal("6758,ソニーＧ,【2】10日 大引け今期最高益を上方修正 " + today + "年初来高値\r\n", extracted(f).Text);

            // Nothing repeated: the rows are added and the user is told.
            App.click(f, "btnClear");
            // After clearing there is nothing to compare against, so narrowing finds no repeat,
            // keeps the screening rows as read and says so in a message box.
            App.call(f, "kabutanScreeningParse", Tool.httpGet("https://kabutan.jp/tansaku/?mode=2_12&market=0&page=1", Encoding.UTF8), true);
            App.call(f, "narrowList");
            Assert.Equal("6758,ソニーＧ," + today + "年初来高値\r\n4063,信越化," + today + "年初来高値\r\n", extracted(f).Text);
            Assert.Contains(App.Messages, m => m.Contains("重複がなく絞込みができませんでしたので、検索結果を追加しました。"));

            // An article read twice adds its remarks once and keeps the remarks from the other source.
            App.call(f, "kabutanNewsParse", article, false);
            App.call(f, "kabutanNewsParse", article, false);
            // The article's remark is appended once to Sony's line though the article was read
            // twice, and the new 2305 row goes to the end.
            Assert.Equal("6758,ソニーＧ," + today + "年初来高値 10日 大引け今期最高益を上方修正\r\n4063,信越化," + today + "年初来高値\r\n2305,スタジオアリス,10日 大引け増配を発表\r\n", extracted(f).Text);
            f.Close();
            App.pump();
        }

        // Every other source's parser on its page, in the order of cbbxMyUrl.
        [Fact]
        public void eachSourceIsReadFromItsOwnPage()
        {
            Form1 f = startUsed();
            Encoding utf8 = Encoding.UTF8;
            DateTime day = new DateTime(2024, 5, 10, 10, 0, 0);
            // DtNow is pinned to 10:00 on 2024-05-10, the same day passed to the date-taking
            // readers below, so the result does not follow the clock.
            App.set(f, "DtNow", day);
            App.call(f, "yahooPfDocumentParse", 1, Tool.httpGet("http://info.finance.yahoo.co.jp/portfolio/display/?portfolio_id=1&view_id=d1", utf8), false);
            App.call(f, "kabutanTrendParse", Tool.httpGet("https://kabutan.jp/themes/?industry=16&market=0&page=1", utf8), false);
            // This parser returns the count of rows it added, one here.
            Assert.Equal(1, App.call(f, "kabutanNewsPaperParse", Tool.httpGet("https://kabutan.jp/warning/?mode=4_1&market=1&page=1", utf8), false));
            App.call(f, "shikihoRankingParse", Tool.httpGet("https://shikiho.jp/tk/ranking/?cd=66&ctd=2017&id=17&t=70", utf8), false);
            App.call(f, "ifisDocumentParse", Tool.httpGet("http://kabuyoho.ifis.co.jp/index.php?action=tp1&sa=schedule&lst=u1pn", utf8), false);
            App.call(f, "swingParse", Tool.httpGet("http://swing-trade.net/sign?d=20240510", utf8), false);
            App.call(f, "sokuhoParse", Tool.httpGet("http://kabu-sokuhou.com/home/index/isort___yahoo/ilimit___48/", utf8), false);
            App.call(f, "readShitekabuKenForDays", ExtractMode.ExtractForMyList, day, false, "");
            App.call(f, "readFiscoDoui", ExtractMode.ExtractForMyList, day, false);
            App.call(f, "matsuiScreeningParse", "http://qweb8.qhit.net/matsui/TESTCODE/qzweb/qsearch.exe?F=template%2Ftp_screening&KEY5=%82P%95%94,", false);
            // Each parser appends its rows in call order; the final empty element comes from the
            // CRLF that ends the last line.
            Assert.Equal(new[] {
                "6758,ソニーＧ,≪12000≫長期保有", "7203,トヨタ自動車, 様子見 +2.5%", "7267,ホンダ,-0.4%", "7974,任天堂,10日KN新型機を発表",
                "9984,ソフトバンクＧ,12.5", "6861,キーエンス,8.1", "8035,東京エレクトロン,", "6501,日立,買い", "6920,レーザーテック,",
                "3778,,09日KJ急騰期待 さくらインターネット(3778)", "4385,,09日KJ本日の注目",
                "7003,三井Ｅ＆Ｓ,10日FS続伸。防衛関連に買い", "5803,フジクラ,10日FS反落。利益確定売り", "9101,日本郵船,", "9104,商船三井,", "" },
                extracted(f).Text.Split(new[] { "\r\n" }, StringSplitOptions.None));

            // The one-day short list is downloaded on choosing it, then read again on extraction.
            App.click(f, "btnClear");
            ComboBox source = App.get<ComboBox>(f, "cbbxMyUrl");
            // Choosing item 16 downloads the one-day short list at once into
            // data/d_margin_list.txt in Shift_JIS and notes it in the status list;
            // readMatsuiOneday then gives the two rows with their type as the remark.
            source.SelectedIndex = 16;
            Assert.StartsWith("コード,銘柄名,区分\r\n2158,", File.ReadAllText("data/d_margin_list.txt", Encoding.GetEncoding("Shift_JIS")));
            Assert.Contains("d_margin_list.txtへダウンロードしました。", App.status(f));
            App.call(f, "readMatsuiOneday", ExtractMode.ExtractForMyList, day, false);
            Assert.Equal("2158,ＦＲＯＮＴＥＯ,新規\r\n3697,ＳＨＩＦＴ,継続\r\n", extracted(f).Text);

            // QUICK screening needs today's Matsui My code.
            source.SelectedIndex = 13;
            Assert.Contains(App.Messages, m => m.Contains("松井証券の今日のＭｙコード設定で、この機能が利用できます。"));
            Assert.Equal("", source.Text);
            f.Close();
            App.pump();
        }

        // Names are added from the local table or the Nikkei search, then the stocks go to
        // the auto list and the My list.
        [Fact]
        public void editingTheExtractListAddsNamesAndPutsItsStocksOnTheLists()
        {
            Form1 f = startUsed();
            TextBox tb = extracted(f);
            // The lines cover a bare code, a full-width code with a trailing comma, a bare name, a
            // name no lookup can find, and a complete line.
            tb.Text = "2158\r\n３６９７,\r\nスタジオアリス\r\n無い会社\r\n7203,トヨタ自動車,決算";
            App.click(f, "btnAddsName");
            // Codes gain names, full-width digits become ASCII, the known name gains its code, the
            // unknown line stays as written and every line ends in CRLF.
            Assert.Equal("2158,ＦＲＯＮＴＥＯ\r\n3697,ＳＨＩＦＴ\r\n2305,スタジオアリス\r\n無い会社\r\n7203,トヨタ自動車,決算\r\n", tb.Text);

            tb.Text = "7203,トヨタ自動車,決算\r\n\r\n3697,ＳＨＩＦＴ\r\n";
            App.click(f, "btnAddToList");
            Hashtable items = App.get<Hashtable>(f, "ItemHt");
            StockItem toyota = (StockItem)items["7203"], shift = (StockItem)items["3697"];
            // The list order is the 1-based line number counting the blank line, so Toyota is 1
            // and SHIFT 3.
            Assert.Equal(new[] { 1, 3 }, new[] { toyota.webExtractListOrder, shift.webExtractListOrder });
            Assert.Equal("決算", toyota.myMemo);
            Assert.NotNull(App.get<Hashtable>(f, "ItemUcHt")["7203"]);
            tb.Text = "7203,トヨタ自動車,好決算";
            // Adding an existing stock again puts the new remark before the old memo, and SHIFT,
            // absent from this list, drops back to order 0.
            App.click(f, "btnAddToList");
            Assert.Equal("好決算 決算", toyota.myMemo);
            Assert.Equal(0, shift.webExtractListOrder);
            Assert.Contains("既存銘柄の更新をしました：7203,トヨタ自動車,好決算", App.status(f));

            TextBox myList = App.get<TextBox>(f, "tbConfirm");
            myList.Text = "3697,ＳＨＩＦＴ\r\n";
            tb.Text = "7203,トヨタ自動車,好決算\r\n3697,ＳＨＩＦＴ,継続\r\n";
            // Only lines whose code is not yet on the My list are appended, so SHIFT keeps its
            // original line without 継続.
            App.click(f, "btnAddToMyList");
            Assert.Equal("3697,ＳＨＩＦＴ\r\n7203,トヨタ自動車,好決算\r\n", myList.Text);
            Assert.Contains(App.Messages, m => m.Contains("「マイリスト」タブのマイリストで抽出結果を確認し"));
            f.Close();
            App.pump();
        }

        // The report of the extracted stocks, normal and simple, opened in IE.
        [Fact]
        public void webReportDescribesEachExtractedStockAndOpensInTheBrowser()
        {
            Form1 f = startUsed();
            string log = App.ieLog();
            extracted(f).Text = "7203,トヨタ自動車,決算\r\n3697,ＳＨＩＦＴ,継続\r\n";
            // LastReadSelection decides the report's file name, here rep_kabutan.html.
            App.set(f, "LastReadSelection", "株探ニュース★本日の【サプライズ決算】");   // as extraction leaves it
            App.click(f, "btnReport");
            string report = File.ReadAllText("report/rep_kabutan.html");
            // Each stock gets an anchor a<n> with a link to the previous one, a-1 for the first.
            Assert.Contains("\r\n<a name=a0>\r\n<a href=#a-1>前<", report);
            Assert.Contains("<font size=4><b>7203, トヨタ自動車, 決算</b></font>\r\n<img", report);
            Assert.Equal(5, Regex.Matches(report, "<img").Count);
            Assert.Contains("--【開示情報】--\r\n24/05/08&nbsp;13:25", report);
            // There is no a1 anchor because SHIFT's 50 trades are under the minimum of 80, so only
            // Toyota is written, with five images; the whole list is still copied at the end.
            Assert.DoesNotContain("<a name=a1>", report);
            Assert.EndsWith("\r\n7203,トヨタ自動車,決算\r\n3697,ＳＨＩＦＴ,継続\r\n\r\n</PRE>\r\n", report);
            Assert.Contains("3697,ＳＨＩＦＴ・・・約定回数が50で80回未満のため、レポート作成しませんでした。", App.status(f));

            App.get<CheckBox>(f, "ckbxSimple").Checked = true;
            // Simple mode writes rep_kabutan_s.html. With the minimum at 0 it includes SHIFT, with
            // six images and no disclosure section.
            App.get<ComboBox>(f, "cbbxMinPerformTimesForReport").Text = "0";
            App.click(f, "btnReport");
            report = File.ReadAllText("report/rep_kabutan_s.html");
            Assert.Contains("<font size=4><b>3697, ＳＨＩＦＴ, 継続</b></font>", report);
            Assert.Equal(6, Regex.Matches(report, "<img").Count);
            Assert.DoesNotContain("開示情報", report);
            Assert.Equal(new[] { page("rep_kabutan.html"), page("rep_kabutan_s.html") }, opened(log, 2));
            f.Close();
            App.pump();
        }

        // The file is named after the source last extracted; narrowed swing and tansaku
        // lists report only the repeated rows; the Matsui screenings head it with their conditions.
        [Fact]
        public void webReportIsNamedAfterTheLastSourceAndKeepsNarrowedRowsOnly()
        {
            Form1 f = startUsed();
            string log = App.ieLog();
            App.click(f, "btnReport");
            // An empty extract list stops the report with a message.
            Assert.Contains(App.Messages, m => m.Contains("抽出リストが空欄です。"));

            extracted(f).Text = "7203,トヨタ自動車,【2】買い\r\n3697,ＳＨＩＦＴ,買い\r\n";
            // For the swing source only rows narrowed with a 【n】 count are reported; the plain
            // SHIFT row is skipped with a status line.
            App.set(f, "LastReadSelection", "スイングトレードの達人、サイン");
            App.click(f, "btnReport");
            Assert.Contains("7203, トヨタ自動車, 【2】買い", File.ReadAllText("report/rep_swing.html"));
            Assert.Contains("3697,ＳＨＩＦＴ絞込みで重複検出されていないため、作成しませんでした。", App.status(f));

            extracted(f).Text = "7203,トヨタ自動車\r\n";
            App.set(f, "LastReadSelection", "株探ニュース★業種トレンド");
            App.click(f, "btnReport");
            Assert.True(File.Exists("report/rep_kabutan_trend.html"));
            // With this screening URL in the settings, the Matsui report opens with condition
            // lines before the first anchor.
            App.get<Config>(f, "Cfg").matsuiScreening1 = "http://qweb8.qhit.net/matsui/TESTCODE/qzweb/qsearch.exe?F=template%2Ftp_screening&KEY5=%82P%95%94,";
            App.set(f, "LastReadSelection", "松井証券Quickスクリーニング①");
            App.click(f, "btnReport");
            Assert.StartsWith("<HEAD><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></HEAD><PRE>\r\nPER：5～20 倍\r\n配当利回り：3～ %\r\n\r\n\r\n<a name=a0>",
                File.ReadAllText("report/rep_matsui1.html"));
            // The trend, screening and swing reports are each opened once; the empty list opened
            // none.
            Assert.Equal(new[] { page("rep_kabutan_trend.html"), page("rep_matsui1.html"), page("rep_swing.html") }, opened(log, 3));
            f.Close();
            App.pump();
        }

        // ▼ and ▲ step through the code lines of the extract list in the report window.
        [Fact]
        public void stepButtonsShowEachListedStockInTurn()
        {
            Form1 f = startUsed();
            // The heading line has no code, so stepping passes over it.
            extracted(f).Text = "7203,トヨタ自動車,決算\r\n見出し\r\n3697,ＳＨＩＦＴ\r\n";
            // The first press shows the first coded line and writes linkReport.html with its name
            // and remark.
            App.click(f, "btnReportWin");
            Assert.True(f.FrmSummary.Visible);
            Assert.Equal("7203", f.FrmSummary.sCode);
            Assert.Contains("トヨタ自動車,\r\n決算\r\n", File.ReadAllText("report/linkReport.html"));
            App.click(f, "btnReportWin");
            Assert.Equal("ＳＨＩＦＴ", f.FrmSummary.sName);
            // At the last line another ▼ leaves the stock unchanged and warns in the status list;
            // ▲ at the first line does the same.
            App.click(f, "btnReportWin");
            Assert.EndsWith("注意：リスト最下位の銘柄です。", App.status(f));
            Assert.Equal("3697", f.FrmSummary.sCode);
            App.click(f, "btnReportWinUp");
            Assert.Equal("7203", f.FrmSummary.sCode);
            App.click(f, "btnReportWinUp");
            Assert.EndsWith("注意：リスト最上位の銘柄です。", App.status(f));
            f.Close();
            App.pump();
        }

        // A name click in the list opens the report window beside the main window; the
        // settings tab changes the site tabs and is saved with the settings.
        [Fact]
        public void nameClickOpensTheReportWindowWhoseSiteSettingsAreSaved()
        {
            Form1 f = startUsed();
            extracted(f).Text = "7203,トヨタ自動車,決算\r\n";
            App.click(f, "btnAddToList");
            StockItemUc uc = (StockItemUc)App.get<Hashtable>(f, "ItemUcHt")["7203"];
            uc.sHist = risingHistory();
            App.get<ListBox>(f, "lbData").SelectedIndex = (int)FilterMode.Good;
            // The link handler is invoked directly, with the label as sender and no event
            // arguments.
            App.call(uc.sLink, "llName_LinkClicked", uc.sLink.llName, null);
            string report = File.ReadAllText("report/linkReport.html");
            Assert.Contains("トヨタ自動車,\r\n決算\r\n", report);
            // With no back-test record, the signal is listed as untested.
            Assert.Contains("【ｼｸﾞ】陽線デイトレ高\r\n  バックテスト未実施\r\n", report);
            Assert.Contains("==============================\r\n<img", report);
            Assert.Contains("--【ニュース】--\r\n24/05/08&nbsp;15:40", report);
            // The day's GC tag with a 3-day move of exactly 15% or 3%, the bounds set, is a trend signal.
            StockItem si = (StockItem)App.get<Hashtable>(f, "ItemHt")["7203"];
            // The memo tags a GC on the settings' last-used day, and the current price is 1000.
            si.myMemo = App.get<Config>(f, "Cfg").lastUsed.Day + "日GC";
            si.curPrice = 1000;
            foreach (int move in new[] { 150, 30 })
            {
                // The newest three days span 1000 to 1000+move, a 3-day range of move/10 percent
                // of the price: 150 gives 15% and 30 gives 3%, both at the inclusive bounds, so
                // both count as trend signals.
                for (int d = 0; d < 3; d++) { uc.sHist[d].high = 1000 + move; uc.sHist[d].low = 1000; }
                App.call(uc.sLink, "llName_LinkClicked", uc.sLink.llName, null);
                Assert.Contains("【ﾄﾚﾝﾄﾞｼｸﾞ】GC(ゴールデンクロス)で3日間値動き" + move / 10 + "％(≧3％、≦15％)", File.ReadAllText("report/linkReport.html"));
            }
            FormMsg msg = f.FrmSummary;
            Assert.True(msg.Visible);
            // The report window opens flush against the right edge of the main window.
            Assert.Equal(f.Left + f.Width, msg.Left);
            App.call(msg, "btnOK_Click", null, null);
            Assert.False(msg.Visible);

            TabControl tabs = App.get<TabControl>(msg, "tcMain");
            // Tab 16 holds the site settings; the new title and URL take effect when another tab
            // is chosen, here tab 2, whose URL then has %MKT% and %CODE% filled in for 7203.
            tabs.SelectedIndex = 16;
            msg.tbTitle2.Text = "地図";
            msg.tbUrl2.Text = "http://m.example/%MKT%/%CODE%";
            tabs.SelectedIndex = 2;
            Assert.Equal("地図", App.get<TabPage>(msg, "tabPage2").Text);
            Assert.Equal("http://m.example/t/7203", App.get<string>(msg, "url2"));
            // With the tab kept, the next stock stays on it.
            App.get<CheckBox>(msg, "ckbxFix").Checked = true;
            // With ckbxFix on, setCode for another stock keeps tab 2 and rebuilds its URL for
            // 3697.
            msg.setCode("3697", "ＳＨＩＦＴ", "東証Ｐ", "");
            Assert.Equal(2, tabs.SelectedIndex);
            Assert.Equal("http://m.example/t/3697", App.get<string>(msg, "url2"));
            f.Close();
            App.pump();
            // Closing the main form writes the edited site title and URL to the settings file.
            Config saved = Config.ReadFile("data/CheckStock.xml");
            Assert.Equal(new[] { "地図", "http://m.example/%MKT%/%CODE%" }, new[] { saved.fmTitle2, saved.fmUrl2 });
        }

        // With a viewer set and "Altの意味を逆転" on, the stock opens in that program.
        [Fact]
        public void externalViewerShowsTheStockWhenItsMeaningIsReversed()
        {
            Form1 f = startUsed();
            string dir = Directory.GetCurrentDirectory();
            string viewer = dir + "/viewer/view.sh", viewerLog = dir + "/viewer.log";
            Directory.CreateDirectory("viewer");
            // The script appends its working folder and arguments to viewer.log, recording where
            // and how it was started; chmod makes it runnable.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$(pwd) $*\" >> " + viewerLog + "\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            TextBox path = App.get<TextBox>(f, "tbAltViewerPath");
            DataObject drop = new DataObject(DataFormats.FileDrop, new[] { viewer, "other" });
            // Of the two dropped paths, only the first is taken into the box.
            App.call(f, "tbAltViewerPath_DragDrop", path, new DragEventArgs(drop, 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
            Assert.Equal(viewer, path.Text);
            f.tbAltViewerParam.Text = "-C%CODE% -D1";
            // With the reversal on, the report button starts the viewer instead of showing the
            // report window, with %CODE% replaced by the first code.
            App.get<CheckBox>(f, "ckbxAltViewerPrimary").Checked = true;
            extracted(f).Text = "7203,トヨタ自動車\r\n3697,ＳＨＩＦＴ\r\n";
            App.click(f, "btnReportWin");
            // The viewer runs as its own process, so the log is polled for up to about five
            // seconds.
            for (int i = 0; i < 100 && !File.Exists(viewerLog); i++) Thread.Sleep(50);
            // It runs in its own folder; the program's folder is restored.
            Assert.Equal(dir + "/viewer -C7203 -D1\n", File.ReadAllText(viewerLog));
            Assert.Equal(dir, Directory.GetCurrentDirectory());
            Assert.False(f.FrmSummary.Visible);

            path.Text = dir + "/none.sh";
            App.click(f, "btnReportWin");
            // A missing viewer path gives a message and still no report window.
            Assert.Contains(App.Messages, m => m.Contains(dir + "/none.sh が存在しません。"));
            Assert.False(f.FrmSummary.Visible);
            // Without the reversal (and no Alt held) the report window shows it.
            App.get<CheckBox>(f, "ckbxAltViewerPrimary").Checked = false;
            // With the reversal off, ▲ from the first line shows that same stock in the report
            // window.
            App.click(f, "btnReportWinUp");
            Assert.Equal("7203", f.FrmSummary.sCode);
            f.Close();
            App.pump();
        }

        // The back test runs the signals over every history day and reports their results.
        [Fact]
        public void backTestReportsTheSignalResultsAndSavesThemOnExit()
        {
            Form1 f = startUsed();
            string log = App.ieLog();
            extracted(f).Text = "7203,トヨタ自動車\r\n";
            App.click(f, "btnAddToList");
            ((StockItemUc)App.get<Hashtable>(f, "ItemUcHt")["7203"]).sHist = risingHistory();
            App.set(f, "MarketStatus", Tool.MarketStatus.Holiday);   // no live price row today
            App.get<TabControl>(f, "tabControl1").SelectedIndex = 4;
            // The warning about the long run is answered with App's default OK.
            App.click(f, "btnBackTest");
            Assert.Contains(App.Messages, m => m.Contains("過去データをネットから読み込むため長時間かかります。"));
            string report = File.ReadAllText("report/rep_backtest.html");
            Assert.StartsWith("<pre>\r\n【ｼｸﾞ】スイング高\r\n  バックテスト：25回\r\n", report);
            // Each of the 20 day-trade entries buys at the close and sells at the next open, which
            // in this history is always lower, so every trade loses.
            Assert.Contains("【ｼｸﾞ】陽線デイトレ高\r\n  バックテスト：20回\r\n  終値買→翌始値売：勝率0%(0勝20敗)", report);
            Assert.Equal(new[] { page("rep_backtest.html") }, opened(log, 1));
            f.Close();
            App.pump();
            Hashtable saved = (Hashtable)Tool.LoadFromBinaryFile("data/backtest.bin");
            // The results are saved on exit to data/backtest.bin as a table keyed by signal name.
            Assert.Equal(25, ((BackTest)saved["スイング高"]).nTotal);
        }

        // Each command opens its latest report, or says there is none.
        [Fact]
        public void commandMenuOpensEachLatestReportOrSaysThereIsNone()
        {
            Form1 f = startUsed();
            string log = App.ieLog();
            ComboBox cmd = App.get<ComboBox>(f, "cbbxCommand");
            string[] files = { "rep_newreg", "rep_emerging", "rep_emerging1", "rep_emerging2", "rep_emerging3", "rep_emerging4", "rep_emerging5", "rep_technique", "rep_reach", "rep_backtest" };
            // With no report files, item 9 shows a message and the combo returns to item 0.
            cmd.SelectedIndex = 9;
            Assert.Equal(0, cmd.SelectedIndex);
            Assert.Contains(App.Messages, m => m.Contains("最新のファイルがありませんでした。"));
            List<string> expected = new List<string>();
            foreach (string file in files)
            {
                File.WriteAllText("report/" + file + ".html", file);
                expected.Add(page(file + ".html"));
            }
            // Each item from 1 to 10 opens one report and returns the combo to 0; the ten log
            // lines are compared after sorting.
            for (int i = 1; i <= 10; i++) cmd.SelectedIndex = i;
            Assert.Equal(0, cmd.SelectedIndex);
            expected.Sort(StringComparer.Ordinal);
            Assert.Equal(expected.ToArray(), opened(log, 10));
            f.Close();
            App.pump();
        }
    }
}
