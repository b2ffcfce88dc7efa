/*
 * Builds a stock list from the page shown in the start browser and turns that list into HTML
 * reports. Picking a source in the combo box navigates wbStart, and its DocumentCompleted handler
 * enables the extract buttons only for pages it recognizes. extractStock then downloads the page
 * again, sometimes page by page, passes the text to a parser for that site, and can narrow the
 * list afterwards. createWebReport reads the extracted text box as code,name,memo lines and writes
 * one report file, named after LastReadSelection. The handlers share ReportWinOrder,
 * ShowFirstHelpAtWbStart and the three stored screening URLs in Cfg.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Reflection;            //リソース取得で使用する
using System.Web;
using Microsoft.VisualBasic;

namespace CheckStock
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Chooses a branch by the prefix of wbStart's URL. Most branches download that URL again
		/// as UTF-8 text with Tool.httpGet instead of reading the browser DOM. Two branches instead
		/// load the URL into wbExtract and clear isNarrowing, so narrowList at the end does not run
		/// for them.
		/// </summary>
		void extractStock(bool isNarrowing ) {
			// Recorded before the dispatch so createWebReport later picks its file name and
			// screening condition from the source that produced the list, even if the combo box
			// changes in between.
			LastReadSelection = cbbxMyUrl.Text;
			if (wbStart.Url.ToString().StartsWith("https://kabutan.jp/news/marketnews/")) {  // https://kabutan.jp/news/marketnews/
				string webText = Tool.httpGet(wbStart.Url.ToString(), Encoding.GetEncoding("utf-8"));
				if (webText != null) {
					kabutanNewsParse(webText, isNarrowing);
				}
			} else if (wbStart.Url.ToString().StartsWith("https://kabutan.jp/themes/")) {  // https://kabutan.jp/themes/
				// Always fetches pages 1 to 4 by appending "&page=N". A page that returns null is
				// skipped and the loop goes on.
				for (int pageId = 1; pageId <= 4; pageId++) { 
					string webText = Tool.httpGet(wbStart.Url.ToString() + "&page=" + pageId, Encoding.GetEncoding("utf-8"));
					if (webText != null) {
						kabutanTrendParse(webText, isNarrowing);
					}	
				}
			} else if (wbStart.Url.ToString().StartsWith("https://kabutan.jp/tansaku/")) {  // https://kabutan.jp/tansaku/
				// Fetches at most 100 pages and stops after the first page whose parser reports
				// zero entries. A null download does not stop the loop. Example: pages 1–3 give
				// entries and page 4 gives 0, so page 5 is never requested.
				for (int i = 1; i <= 100; i++) {
					string webText = Tool.httpGet(wbStart.Url.ToString() + "&page=" + i, Encoding.GetEncoding("utf-8"));
					if (webText != null) {
						int count = kabutanScreeningParse(webText, isNarrowing);
						if (count == 0) {
							break;
						}
					}
				}
			} else if (wbStart.Url.ToString().StartsWith("https://kabutan.jp/warning/")) {  // https://kabutan.jp/warning/
				for (int i = 1; i <= 100; i++) {
					string webText = Tool.httpGet(wbStart.Url.ToString() + "&page=" + i, Encoding.GetEncoding("utf-8"));
					if (webText != null) {
						// The parser is chosen for each page by its content. Pages containing
						// "の【朝刊】" go to the newspaper parser, the others to the screening parser,
						// and either one returning zero ends paging.
						if (webText.IndexOf( "の【朝刊】") > 0) {
							int count = kabutanNewsPaperParse(webText, isNarrowing);
							if (count == 0) {
								break;
							}
						} else {
							int count = kabutanScreeningParse(webText, isNarrowing);
							if (count == 0) {
								break;
							}
						}
					}
				}
			} else if (wbStart.Url.ToString().StartsWith("https://shikiho.jp/tk/ranking/")) {  // https://shikiho.jp/tk/ranking/?cd=66&ctd=2017&id=17&t=70
				string webText = Tool.httpGet(wbStart.Url.ToString(), Encoding.GetEncoding("utf-8"));
				if (webText != null) {
					shikihoRankingParse(webText, isNarrowing);
				}
			} else if (wbStart.Url.ToString().StartsWith("http://kabuyoho.ifis.co.jp/index.php")) { // http://kabuyoho.ifis.co.jp/index.php?action=tp1&sa=schedule
				isNarrowing = false;
				wbExtract.Url = new Uri(wbStart.Url.ToString());
			} else if (wbStart.Url.ToString().StartsWith("http://swing-trade.net/")) {  //　http://swing-trade.net/sign
				string webText = Tool.httpGet(wbStart.Url.ToString(), Encoding.GetEncoding("utf-8"));
				if (webText != null) {
					swingParse(webText, isNarrowing);
				}
			} else if (wbStart.Url.ToString().StartsWith("http://kabu-sokuhou.com/")) { //　http://kabu-sokuhou.com/home/index/isort___yahoo/
				// The wait form is shown around the blocking download and parse, and hidden once
				// they finish.
				FrmWaitShow();
				string webText = Tool.httpGet(wbStart.Url.ToString(), Encoding.GetEncoding("utf-8"));
				if (webText != null) {
					sokuhoParse(webText, isNarrowing);
				}
				FrmWaitHide();
			} else if (wbStart.Url.ToString().StartsWith("http://winlife.main.jp/realtime.html")) {  // http://winlife.main.jp/realtime.html
				string firstMsg = "";
				FrmWaitShow();
				readShitekabuKenForDays(ExtractMode.ExtractForMyList, DtNow, isNarrowing, ref firstMsg);
				FrmWaitHide();
			} else if (wbStart.Url.ToString().StartsWith("http://market.fisco.co.jp/update/analysis/kabu.jsp")) {  // http://market.fisco.co.jp/update/analysis/kabu.jsp
				readFiscoDoui(ExtractMode.ExtractForMyList, DtNow , isNarrowing);
			} else if (0 < wbStart.Url.ToString().IndexOf( "d_margin_list.txt")) {  // http://matsui
				readMatsuiOneday(ExtractMode.ExtractForMyList, DtNow, isNarrowing);
			} else if (wbStart.Url.ToString().StartsWith("http://info.finance.yahoo.co.jp/portfolio/display/")) {  // http://info.finance.yahoo.co.jp/portfolio/display/
				isNarrowing = false;
				wbExtract.Url = new Uri(wbStart.Url.ToString() + "&view_id=d1");
			} else if (wbStart.Url.ToString().StartsWith("http://qweb8.qhit.net/matsui/")) {
				// The remote screening URL is escaped ('+' to %2B, "screening/" to "screening%2F")
				// before it is stored and parsed. cbbxMyUrl_SelectedIndexChanged applies the same
				// escaping when it replays a stored URL.
				string wab = wbStart.Url.ToString();
				Console.WriteLine(wab);
				wab = wab.Replace( "+", "%2B");
				wab = wab.Replace( "screening/", "screening%2F");
				// abZoneStr is a separate string handed by ref to Tool.parseText, so the KEY5=,
				// KEY52= and KEY53= lookups run on it in that order while wab keeps the whole URL
				// for replacing.
				string abZoneStr = wab;
				string markets = "";
				// Each comma-separated token of the KEY5 value is checked against every test, and
				// each test that matches appends its fixed value plus a trailing comma. One token
				// can therefore add more than one value, and a token of length 2 always adds one.
				if (Tool.parseText(ref abZoneStr, "KEY5=","&", ref markets)) {
					string newMarkets = "";
					foreach (string market in markets.Split( ',')) {
						int marketLen = market.Length;
						if (marketLen == 4 && market.IndexOf("P") > 0) { // P
							newMarkets += "%82P%95%94,";
						}
						if (marketLen == 4 && market.IndexOf("Q") > 0) { // Q
							newMarkets += "%82Q%95%94,";
						}
						if (market.IndexOf("JQ%BD") >= 0) { // JQ½JQ¸
							newMarkets += "JQ%BD%C0%DD%C0%DE%B0%C4%DE,";
						}
						if (market.IndexOf("JQ%B8") >= 0) { // JQ½JQ¸
							newMarkets += "JQ%B8%DE%DB%B0%BD,";
						}
						if (marketLen == 2) { // ÏÞ°½
							newMarkets += "%CF%BB%DE%B0%BD%DE,";
						}
						if (market.IndexOf("%BE%DD") >= 0) {
							newMarkets += "%BE%DD%C4%DA%AF%B8%BD,";
						}
						if (market.IndexOf("Q-Board") >= 0) { // Q-Board
							newMarkets += "Q-Board,";
						}
						if (market.IndexOf("%B1%DD") >= 0) {
							newMarkets += "%B1%DD%CB%DE%BC%AC%BD,";
						}
					}
					// String.Replace swaps every occurrence of the original KEY5 text in wab, not
					// only the parameter value. Nothing is swapped when no token matched.
					if (newMarkets != "") {
						wab = wab.Replace( markets,  newMarkets);
					}
				}
				string positions = "";
				// Unlike KEY5, newPositions is overwritten, not appended, so the later matching
				// test wins. IndexOf > 0 ignores a match at the first character.
				if (Tool.parseText(ref abZoneStr, "KEY52=","&", ref positions)) {
					string newPositions = "";
					if (positions.IndexOf("Ý") > 0) { // Ý
						newPositions = "%91%DD";
					}
					if (positions.IndexOf("Z") > 0) { // Z
						newPositions = "%97Z";
					}
					if (newPositions != "") {
						wab = wab.Replace( positions,  newPositions);
					}
				}
				string markets2 = "";
				if (Tool.parseText(ref abZoneStr, "KEY53=","&", ref markets2)) {
					string newMarkets2 = "";
					if (markets2.IndexOf("M") > 0) {
						newMarkets2 = "%90M";
					}
					if (newMarkets2 != "") {
						wab = wab.Replace( markets2,  newMarkets2);
					}
				}

				// The circled digit in the first comma field of the combo text picks which of the
				// three Cfg slots keeps wab. With no digit nothing is stored, but the page is
				// still parsed.
				string[] str = cbbxMyUrl.Text.Split(',');
				if (str[0].IndexOf( "①") > 0) {
					Cfg.matsuiScreening1 = wab;
				} else if (str[0].IndexOf( "②") > 0) {
					Cfg.matsuiScreening2 = wab;
				} else if (str[0].IndexOf( "③") > 0) {
					Cfg.matsuiScreening3 = wab;
				}
				matsuiScreeningParse(wab, isNarrowing);
			}
			// isNarrowing can differ from the argument here, because two branches set it to false.
			if (isNarrowing) {
				narrowList();
			}
			printHelp(false, "抽出リストは、英字のカンマ区切りで、コード、銘柄、補足に分けられます。自分で編集し必要な銘柄のみにすることもできます。");
			printHelp(false, "レポート作成ボタンで、各銘柄を一覧レポート作成できます。約定回数の少ない銘柄は回数指定で除外できます。");
			printHelp(true, "「マイリストへ追加」ボタンで、スイング・デイトレ用に監視対象にできます。");
		}

		/// <summary>
		/// Both extract buttons reset ReportWinOrder to -1 so that stepping through the new list
		/// starts from its top. They also set IsNarrowing alongside the argument for code that
		/// reads the field.
		/// </summary>
		private void btnReadWebPage_Click(object sender, System.EventArgs e) {
			ReportWinOrder = -1;
			IsNarrowing = false;
			extractStock( false);
		}

		private void btnNarrowWebPage_Click(object sender, System.EventArgs e) {
			ReportWinOrder = -1;
			IsNarrowing = true;
			extractStock( true);
		}

		/// <summary>
		/// The URL comparison ignores completions whose URL differs from wbStart.Url, so only the
		/// main page is handled. Each time, the body HTML overwrites data/debug.html before the
		/// page is classified.
		/// </summary>
		private void wbStart_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
			if (e.Url.ToString() == wbStart.Url.ToString()) {
				string mywab = e.Url.ToString();

				string bodyText = "";
				// For the CSV download the body is not read, so bodyText stays empty and an empty
				// debug file is written.
				if (!mywab.StartsWith( "http://www.matsui.co.jp/service/d_margin/d_margin_list.csv")) {
					bodyText = wbStart.Document.Body.InnerHtml;
				}
				StreamWriter dbgfile= new System.IO.StreamWriter(@"data/debug.html", false, System.Text.Encoding.GetEncoding("utf-8"));
				dbgfile.Write(bodyText);
				dbgfile.Close();

				string nextHelpMsg = "";
				bool isEnable = false;
				// Some pages qualify only when marker text is in the body, others by URL prefix
				// alone. The more specific home/index prefix is tested before the generic one, so
				// each gets its own help text.
				if (mywab.StartsWith( "http://info.finance.yahoo.co.jp/portfolio/display/")
				    && bodyText.IndexOf( "コード") > 0) {
					isEnable= true;
				} else if (mywab.StartsWith( "https://kabutan.jp/news/marketnews/?")
				           && bodyText.IndexOf( "<LI>＞★本日の【サプライズ決算】") > 0) { // https://kabutan.jp/news/marketnews/?category=9
					isEnable= true;
				} else if (mywab.StartsWith( "https://kabutan.jp/themes/?")) { // https://kabutan.jp/themes/?market=0&trend=1&page=1
					nextHelpMsg = "「全市場」など市場を選び、前日比の↓矢印など選べば、その順に抽出できます。";
					isEnable= true;
				} else if (mywab.StartsWith( "https://kabutan.jp/tansaku/?")) { // https://kabutan.jp/tansaku/?mode=2_12&market=0
					nextHelpMsg = "↑↓矢印など選べば、その順に抽出できます。株価の右隣の２つの指標が同時に抽出されます。";
					isEnable= true;
				} else if (mywab.StartsWith( "https://kabutan.jp/warning/?")) { // https://kabutan.jp/warning/?mode=4_1&market=0
					nextHelpMsg = "前日比の↓矢印など選べば、その順に抽出できます。";
					isEnable= true;
				} else if (mywab.StartsWith( "https://shikiho.jp/")) { // https://shikiho.jp/tk/ranking/?cd=66&ctd=2017&id=17&t=70
					nextHelpMsg = "選択ページの銘柄を抽出できます。";
					isEnable= true;
				} else if (mywab.StartsWith( "http://kabuyoho.ifis.co.jp/index.php?")
				           && mywab.IndexOf( "lst=") > 0) { // http://kabuyoho.ifis.co.jp/index.php?lst=u1pn
					nextHelpMsg = "進捗率を選べば、業績の進ちょくの良い順に抽出されます。（注）次の一覧銘柄を抽出したいときは、そのページで抽出して下さい。";
					isEnable= true;
				} else if (mywab.StartsWith( "http://swing-trade.net/sign")) { // http://swing-trade.net/sign
					isEnable= true;
				} else if (mywab.StartsWith( "http://kabu-sokuhou.com/home/index/isort___yahoo/")) { // http://kabu-sokuhou.com/home/index/isort___yahoo/
					nextHelpMsg = "textreamが表示されますが、時間変更や、2chのページにしても利用できます。";
					isEnable= true;
				} else if (mywab.StartsWith( "http://kabu-sokuhou.com/home/index/")) { // http://kabu-sokuhou.com/home/index/isort___2ch
					nextHelpMsg = "2chが表示されますが、時間変更や、Textreamのページにしても利用できます。";
					isEnable= true;
				} else if (mywab.StartsWith( "http://winlife.main.jp/realtime.html")) { // http://winlife.main.jp/realtime.html
					nextHelpMsg = "デイトレ推奨銘柄を抽出できます。過去のページまで含めて抽出します。";
					isEnable= true;
				} else if (mywab.StartsWith( "http://market.fisco.co.jp/update/analysis/kabu.jsp")) { // http://market.fisco.co.jp/update/analysis/kabu.jsp
					nextHelpMsg = "FISCO 出来た株・動いた株の銘柄を抽出できます。";
					isEnable= true;
				} else if (0 < wbStart.Url.ToString().IndexOf( "d_margin_list.txt")) { // http://matsui
				nextHelpMsg = "松井証券 一日信用空売り銘柄を抽出します。";
				isEnable= true;
				} else if (mywab.StartsWith( "https://www.deal.matsui.co.jp/") // https://www.deal.matsui.co.jp/MemberLoginProcAction.do
				           && ( bodyText .IndexOf( "現物売＜保有銘柄一覧＞") > 0)) {
					nextHelpMsg = "テスト";
					isEnable= true;
				} else if (mywab.StartsWith( "http://qweb8.qhit.net/")) {
					// A 404 body shows an error box and leaves both buttons disabled. A URL
					// without "KEY" also stays disabled.
					if (bodyText.IndexOf( "HTTP エラー 404") > 0) {
						printStatus( PrintMode.ErrMsgBox, "松井証券のMyコードが本日のものではない可能性があります。設定タブで再入力して下さい。");
					} else if (mywab.IndexOf( "KEY") > 0) {
						nextHelpMsg = "松井証券スクリーニングでは、検索条件を記憶できるようにしています。「検索画面に戻る」で再度条件設定できます。";
						isEnable= true;
					}
				}
				// Runs for every handled page, so it also disables the buttons that the combo
				// handler enabled early when the loaded page is not recognized.
				btnReadWebPage.Enabled = isEnable;
				btnNarrowWebPage.Enabled = isEnable;
				// The combo handler sets ShowFirstHelpAtWbStart and this block clears it, so the
				// help is printed once per source selection however many pages load.
				if (isEnable && ShowFirstHelpAtWbStart) {
					ShowFirstHelpAtWbStart = false; // WebPage遷移で１回表示すれば良い
					if (nextHelpMsg != "") {
						printHelp(false, nextHelpMsg);
					}
					printHelp(false, "下側「抽出し追加」ボタンで銘柄がリストへ追加されます。" );
					printHelp(true, "「抽出し絞込み」ボタンでは、リストにある銘柄と重複した銘柄が絞り込めます。" );
				}
			}
		}

		/// <summary>
		/// Disables the extract buttons, re-arms the one-time help and navigates to the chosen
		/// source. Several branches enable the buttons at once, but DocumentCompleted sets them
		/// again for the page that loads. The two specific "松井証券" prefixes must be tested before
		/// the plain one, which would match them too.
		/// </summary>
		private void cbbxMyUrl_SelectedIndexChanged(object sender, System.EventArgs e) {
			btnReadWebPage.Enabled = false;
			btnNarrowWebPage.Enabled = false;
			ShowFirstHelpAtWbStart = true;
			if (cbbxMyUrl.Text == "") {
				string currentDir = Directory.GetCurrentDirectory();
				wbStart.Navigate(currentDir + @"/report/blank.html");
			} else if (cbbxMyUrl.Text.StartsWith("Yahooポートフォリオ")) {
				wbStart.Navigate("http://info.finance.yahoo.co.jp/portfolio/display/");
				printHelp(true, "あなたがYahooファイナンスに登録した銘柄をリストへ追加できます。");
			} else if (cbbxMyUrl.Text.StartsWith("株探ニュース★本日の")) {
				wbStart.Navigate("https://kabutan.jp/news/marketnews/?category=9");
				printHelp(true, "注目ニュースの、本日の【サプライズ決算】ページに進めば、ページ内の銘柄をリストへ追加できます。");
				btnReadWebPage.Enabled = true;
				btnNarrowWebPage.Enabled = true;
			} else if (cbbxMyUrl.Text.StartsWith("株探ニュース★業種トレンド")) { // https://kabutan.jp/news/marketnews/?category=14
				wbStart.Navigate("https://kabutan.jp/news/marketnews/");
				printHelp(true, "上方右の業種トレンドグラフの業種を選択して表示される一覧をリストへ追加できます。");
				btnReadWebPage.Enabled = true;
				btnNarrowWebPage.Enabled = true;
			} else if (cbbxMyUrl.Text.StartsWith("株探★銘柄探索")) {// https://kabutan.jp/tansaku/?mode=2_403&market=0
				wbStart.Navigate("https://kabutan.jp/tansaku/");
				printHelp(true, "ファンダメンタルズ、テクニカル、テーマを選択して表示される一覧をリストへ追加できます。");
				btnReadWebPage.Enabled = true;
				btnNarrowWebPage.Enabled = true;
			} else if (cbbxMyUrl.Text.StartsWith("株探 今日の【朝刊】ニュース銘柄")) {// https://kabutan.jp/warning/?mode=4_1&market=0
				wbStart.Navigate("https://kabutan.jp/warning/?mode=4_1");
				printHelp(true, "一覧をリストへ追加できます。");
				btnReadWebPage.Enabled = true;
				btnNarrowWebPage.Enabled = true;
			} else if (cbbxMyUrl.Text.StartsWith("四季報最新")) { // https://shikiho.jp/tk/ranking/158
				wbStart.Navigate("https://shikiho.jp/tk/ranikng/dataranking/"); // 相対時価総額変動
				printHelp(true, "各ランキングページに進み、表示される一覧をリストへ追加できます。");
				btnReadWebPage.Enabled = true;
				btnNarrowWebPage.Enabled = true;
			} else if (cbbxMyUrl.Text.StartsWith("株予報")) {
				wbStart.Navigate("http://kabuyoho.ifis.co.jp/index.php?action=tp1&sa=schedule");
				printHelp(true, "右側のカレンダーで決算日を選び、表示される一覧をリストへ追加できます。");
			} else if (cbbxMyUrl.Text.StartsWith("スイングトレード")) {
				wbStart.Navigate("http://swing-trade.net/today_sign");
				printHelp(true, "売買シグナルを選び、表示される一覧をリストへ追加できます。");
			} else if (cbbxMyUrl.Text.StartsWith("恐るべき注目銘柄 textream")) {
				wbStart.Navigate("http://kabu-sokuhou.com/home/index/isort___yahoo/");
				printHelp(true, "一覧をリストへ追加できます。");
			} else if (cbbxMyUrl.Text.StartsWith("恐るべき注目銘柄 2ch")) {
				wbStart.Navigate("http://kabu-sokuhou.com/home/index/isort___2ch/ilimit___24/");
				printHelp(true, "一覧をリストへ追加できます。");
			} else if (cbbxMyUrl.Text.StartsWith("仕手株研究所")) {
				wbStart.Navigate("http://winlife.main.jp/realtime.html");
				printHelp(true, "一覧をリストへ追加できます。");
			} else if (cbbxMyUrl.Text.StartsWith("FISCO")) {
				wbStart.Navigate("http://market.fisco.co.jp/update/analysis/kabu.jsp");
				printHelp(true, "一覧をリストへ追加できます。");
			} else if (cbbxMyUrl.Text.StartsWith("松井証券 一日信用空売り")) {
				// Any earlier copy is deleted and the CSV downloaded afresh, then shown from disk
				// as a file URL. A failed download only prints a status message.
				string qfile = @"data/d_margin_list.txt";
				System.IO.File.Delete(qfile);
				if (!File.Exists(qfile)) {
					if (Tool.saveNetFile("http://www.matsui.co.jp/service/d_margin/d_margin_list.csv", qfile)) {
						printStatus( PrintMode.Nml, "松井証券一日信用空売りデータをd_margin_list.txtへダウンロードしました。");
					} else {
						printStatus( PrintMode.Attn, "松井証券一日信用空売りデータがダウンロードできませんでした。");
					}
				}
				string currentDir = Directory.GetCurrentDirectory();
				wbStart.Navigate("file://" + currentDir + @"/data/d_margin_list.txt");
				printHelp(true, "一覧をリストへ追加できます。");
			} else if (cbbxMyUrl.Text.StartsWith("松井証券　現物売")) {
				wbStart.Navigate("https://www.deal.matsui.co.jp/ITS/login/MemberLogin.jsp");
				printHelp(true, "ログインして、現物売りへ進んでください。購入株情報をリストへ追加できます。");
			} else if (cbbxMyUrl.Text.StartsWith("松井証券")) {
				// Without a code this shows an error box, clears the selection and returns before
				// wbStart.Focus.
				if (tbMatsuiMyCode.Text == "") {
					printStatus( PrintMode.ErrMsgBox, "松井証券のメンバーの場合、設定タブにて松井証券の今日のＭｙコード設定で、この機能が利用できます。");
					cbbxMyUrl.Text = "";
					return;
				}
				string matsuiScreening = "";
				// The code segment between "matsui/" and the next "/" in the stored URL is
				// replaced with getRealMatsuiMyCode(), and then the same escaping as in
				// extractStock is applied. Replace starts again from the stored Cfg value, so the
				// replacement covers every occurrence of that old code.
				if (cbbxMyUrl.Text.IndexOf( "①") > 0) {
					matsuiScreening = Cfg.matsuiScreening1;
					string rcd = "";
					Tool.parseText(ref matsuiScreening, "matsui/", "/", ref rcd);
					matsuiScreening = Cfg.matsuiScreening1.Replace( rcd, getRealMatsuiMyCode());
					matsuiScreening = matsuiScreening.Replace( "+", "%2B");
					matsuiScreening = matsuiScreening.Replace( "screening/", "screening%2F");
					wbStart.Navigate(matsuiScreening);
				} else if (cbbxMyUrl.Text.IndexOf( "②") > 0) {
					matsuiScreening = Cfg.matsuiScreening2;
					string rcd = "";
					Tool.parseText(ref matsuiScreening, "matsui/", "/", ref rcd);
					matsuiScreening = Cfg.matsuiScreening2.Replace( rcd, getRealMatsuiMyCode());
					matsuiScreening = matsuiScreening.Replace( "+", "%2B");
					matsuiScreening = matsuiScreening.Replace( "screening/", "screening%2F");
					wbStart.Navigate(matsuiScreening);
				} else if (cbbxMyUrl.Text.IndexOf( "③") > 0) {
					matsuiScreening = Cfg.matsuiScreening3;
					string rcd = "";
					Tool.parseText(ref matsuiScreening, "matsui/", "/", ref rcd);
					matsuiScreening = Cfg.matsuiScreening3.Replace( rcd, getRealMatsuiMyCode());
					matsuiScreening = matsuiScreening.Replace( "+", "%2B");
					matsuiScreening = matsuiScreening.Replace( "screening/", "screening%2F");
					wbStart.Navigate(matsuiScreening);
				}
				// No stored conditions (no "KEY" in the URL, including when no circled digit
				// matched and the string stays "") prompts the user to enter them.
				if (matsuiScreening.IndexOf( "KEY") < 0) {
					printHelp(true, "検索条件を入れて、表示される一覧をリストへ追加できます。");
				}
			}
			wbStart.Focus();
		}
		/// <summary>
		/// Reads the disclosure section between the two markers and collects each
		/// "&amp;nbsp;"…"&lt;" time. It returns true when any time with exactly one colon falls in
		/// 09:00–11:29 or 12:30–14:59.
		/// </summary>
		bool isKessanBatyu0Qor1Q(string text) {
			bool isOk = false;
			bool isQtr = false;
			string matchStr = "";
			Tool.parseText(ref text, "発表の<strong>", "</strong>", ref matchStr);
			if (matchStr == "第3四半期決算") {
				isQtr = true;
			} else if (matchStr == "本決算") {
				isQtr = true;
			}
			string ioStr = "";
			Tool.parseText(ref text, "--【開示情報】--", "--【ニュース】--", ref ioStr);
			// Each parseText call consumes ioStr, and the loop ends when no further "&nbsp;" ...
			// "<" pair is found.
			while (true) { // 【決算速報】 12月08日 15:30配信
				string xzmStr = "";
				if (!Tool.parseText(ref ioStr, "&nbsp;", "<", ref xzmStr)) { // 配信時刻
					break;
				}
				string[] xzmTimes = xzmStr.Split(':');
				if (xzmTimes.Length == 2) {
					// "15:30" becomes 1530, which enters the outer if and hits >= 1500, so it is
					// skipped. 1000 fails the outer test and sets isOk, and 1200 is skipped by
					// 1230 > xzmTime. int.Parse throws on pieces that are not digits.
					int xzmTime = int.Parse( xzmTimes[0] + xzmTimes[1]);
					if (900 > xzmTime || xzmTime >= 1130) {
						if (1230 > xzmTime) {
							continue;
						}
						if (xzmTime >= 1500) {
							continue;
						}
					}
					isOk = true;
				}
			}
			if (isQtr & isOk) {
				isOk = true;
			}
			return isOk;
		}

		/// <summary>
		/// Mode 0 keeps stocks with enough trades. Modes 1 and 2 keep small, active, higher-priced
		/// stocks (marketCap &lt; 500, performStocks &gt; 170, curPrice &gt; 270). Mode 1 needs an
		/// in-session disclosure time from isKessanBatyu0Qor1Q and mode 2 its absence.
		/// </summary>
		void createWebReport(int yukimotoKessanMode) {
			if (tbExtracted.Text.Trim().Length == 0) {
				printStatus(  PrintMode.ErrMsgBox, "抽出リストが空欄です。銘柄の抽出を行ってください。" );
				return;
			}
			string rpt = "";
			int chartContents = 1;
			// int.Parse throws if the combo text is not a number.
			int minPerformTimesForReport = int.Parse( cbbxMinPerformTimesForReport.Text);
			string rptFileName = "report.html";
			string[] str = LastReadSelection.Split(',');
			// The first field of LastReadSelection picks the file name. For the screening sources
			// the parsed search condition goes at the head of the report. Without a circled digit,
			// cond stays "" and the name stays report.html.
			if (str[0].StartsWith("松井証券" )) {  
				string cond = "";
				if (str[0].IndexOf("①") > 0) {
					matsuiScreeningCondParse(Cfg.matsuiScreening1, ref cond) ;
					rptFileName = "rep_matsui1.html";
				} else if (str[0].IndexOf("②") > 0) {
					matsuiScreeningCondParse(Cfg.matsuiScreening2, ref cond) ;
					rptFileName = "rep_matsui2.html";
				} else if (str[0].IndexOf("③") > 0) {
					matsuiScreeningCondParse(Cfg.matsuiScreening3, ref cond) ;
					rptFileName = "rep_matsui3.html";
				}
				rpt = cond + "\r\n" + rpt;
			} else if (str[0].StartsWith( "Yahooポートフォリオ")) {
				// A minimum of 0 lets every portfolio stock pass the mode 0 trade-count test.
				minPerformTimesForReport = 0;
				rptFileName = "rep_yahoo_pf.html";
			} else if (str[0].StartsWith( "株探ニュース★本日の")) {  
				rptFileName = "rep_kabutan.html";
			} else if (str[0].StartsWith( "株探ニュース★業種トレンド")) {  
				rptFileName = "rep_kabutan_trend.html";
			} else if (str[0].StartsWith( "株探★銘柄探索")) {  
				rptFileName = "rep_kabutan_tansaku.html";
			} else if (str[0].StartsWith( "株予報")) {  
				rptFileName = "rep_ifis.html";
			} else if (str[0].StartsWith( "スイングトレード")) {  
				rptFileName = "rep_swing.html";
			} else if (str[0].StartsWith( "恐るべき注目銘柄")) {  
				rptFileName = "rep_osoru.html";
			}
			if (ckbxSimple.Checked) {
				rptFileName = rptFileName.Replace( ".html", "_s.html");
			}

			// gokaajct is the position of the first "【" anywhere in the list. When it is above 0,
			// for two of the sources, lines whose memo lacks "【" are left out of the report.
			int gokaajct = tbExtracted.Text.IndexOf("【");
			string[] tbxLines = tbExtracted.Text.Split('\n');
			int anchorsCount = 0;
			for (int i = 0; i < tbxLines.Length; i++) {
				string code = "";
				string name = "";
				string memo = "";
				tbxLines[i] = tbxLines[i].Trim();
				// A line is read as code,name,memo. Fields after the third are ignored and blank
				// lines are skipped.
				string[ ] tokens = tbxLines[i].Split(',');
				if (tokens.Length == 0) {
					continue;
				}
				if (tokens.Length == 1) {
					if (tokens[0].Trim().Length == 0) {
						continue;
					}
					code = tokens[0];
				} else  	if (tokens.Length == 2) {
					code = tokens[0];
					name = tokens[1];
				} else  {
					code = tokens[0];
					name = tokens[1];
					memo = tokens[2];
				}
				if (gokaajct > 0) {
					if (str[0].StartsWith( "スイングトレード") || str[0].StartsWith( "株探★銘柄探索")) {
						if (memo.IndexOf("【") < 0) {
							printStatus( code + "," + name + "絞込みで重複検出されていないため、作成しませんでした。");
							continue;
						}
					}
				}
				if (chartContents == 1) {
					StockItem item;
					// A checked simple box means detail mode 1, otherwise 2. The same box adds
					// "_s" to the file name.
					int detailMode = ckbxSimple.Checked ? 1 : 2;
					string kabutanText = "";
					item = Tool.createReport( code, getRealMatsuiMyCode(), true, detailMode, ref kabutanText, this);
					string currentPriceText = "";
					string sHotTag = "";
					int performStocks = 0;
					// Only modes 1 and 2 load a second item and call detailStockInfo. That call
					// supplies the price text and performStocks and can flag the stock, which adds
					// the "4B," prefix.
					if (yukimotoKessanMode != 0) {
						StockItem item2 = new StockItem();
						item2.sCode = code;
						Tool.getBasicsFromKabutan(item2.sCode, ref item2, this);
						bool isHotCopFound = false;
						currentPriceText = detailStockInfo(item2.sCode,ref item2, null, true, ref isHotCopFound, ref performStocks).Replace("\r\n","\r\n");
						if (isHotCopFound) {
							sHotTag = "4B,";
						}
					}
					// Example: mode 0, performTimes 12, minimum 20, so the stock is left out with
					// a status message. Mode 1 with marketCap 300, performStocks 200, curPrice 500
					// and a 10:00 disclosure is included.
					bool isItemOfCur = (yukimotoKessanMode == 0 && item.performTimes >= minPerformTimesForReport);
					bool isItemOfYukimotoForKessanBatyu0Q = (yukimotoKessanMode == 1 && item.marketCap < 500 && isKessanBatyu0Qor1Q(kabutanText) && performStocks > 170 && item.curPrice > 270);
					bool isItemOfYukimotoForKessanBatyu15K = (yukimotoKessanMode == 2 && item.marketCap < 500 && !isKessanBatyu0Qor1Q(kabutanText) && performStocks > 170 && item.curPrice > 270);
					if (isItemOfCur || isItemOfYukimotoForKessanBatyu0Q || isItemOfYukimotoForKessanBatyu15K) {
						// anchorsCount advances only for included stocks, so the a0, a1, … anchors
						// and their previous/next links stay consecutive across skipped lines.
						string bbsRpt2 = "\r\n<a name=a" + anchorsCount + ">\r\n";
						bbsRpt2 += "<a href=#a" + (anchorsCount-1) + ">前<========================</a>-------------------";
						bbsRpt2 += "<a href=#a" + (anchorsCount+1) + ">========================>次</a>";
						bbsRpt2 += "\r\n<font size=4><b>" + sHotTag + item.sCode + ", " + item.sName+ ", " + memo + "</b></font>\r\n";
						bbsRpt2 += currentPriceText;
						bbsRpt2 += kabutanText;
						rpt += bbsRpt2;
						printStatus( item.sCode + "," + item.sName+ "・・・詳細情報を取得しました。" );
						anchorsCount++;
					} else if (yukimotoKessanMode == 0)  {
						printStatus(  PrintMode.Attn, item.sCode + "," + item.sName+ "・・・約定回数が" + item.performTimes + "で" + minPerformTimesForReport + "回未満のため、レポート作成しませんでした。右下約定回数の設定で作成可能です。" );
					} else if (yukimotoKessanMode == 1)  {
						printStatus(  PrintMode.Attn, item.sCode + "," + item.sName+ "・・・時価総額が" + item.marketCap + "で指定以上か、出来高が" + performStocks + "で指定以下か、場中決算でありません。" );
					} else if (yukimotoKessanMode == 2)  {
						printStatus(  PrintMode.Attn, item.sCode + "," + item.sName+ "・・・時価総額が" + item.marketCap + "で指定以上か、出来高が" + performStocks + "で指定以下か、市場終了後の決算でありません。" );
					}

				} else {
					// Plain section: a separator, the code line with memo, and the table from
					// Tool.getChartTable.
					StockItem item3 = new StockItem();
					Tool.getBasicsFromKabutan(code, ref item3, this);
					printStatus( item3.sCode + "," + item3.sName+ "・・・詳細情報を取得しました。" );
					rpt += "\r\n-----------------------\r\n";
					rpt += item3.sCode + ", " + item3.sName + ", " + memo + "\r\n";
					rpt += Tool.getChartTable(item3.sCode);
				}
			}

			// The sections are wrapped in a UTF-8 meta header and a PRE block, and the raw list
			// text is appended at the end.
			rpt = "<HEAD><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></HEAD><PRE>\r\n"+ rpt + "\r\n" + tbExtracted.Text + "\r\n</PRE>\r\n";
			if (yukimotoKessanMode == 1) {
				rptFileName = rptFileName.Replace( ".html", "_day.html");
			}
			// Mode 1 adds "_day" after any "_s", and the file is overwritten under report/ and
			// then opened as a file URL in an external process.
			rptFileName = "report/" + rptFileName;
			StreamWriter sw = new StreamWriter(rptFileName, false, System.Text.Encoding.GetEncoding("utf-8"));
			sw.Write(rpt);
			sw.Close();
			string currentDir = Directory.GetCurrentDirectory();
			Process.Start("IExplore.exe" ,"file://" + currentDir + @"/" + rptFileName);
		}

		private void btnReport_Click(object sender, System.EventArgs e) {
			createWebReport( 0);
		}

		private void btnClear_Click(object sender, System.EventArgs e) {
			tbExtracted.Text = "";
			ReportWinOrder = -1;
		}

		/// <summary>
		/// Serves both the down button and btnReportWinUp, told apart by sender. Only lines
		/// starting with four digits and a comma count as stocks. ReportWinOrder of -1 means
		/// nothing shown yet.
		/// </summary>
		private void btnReportWin_Click(object sender, System.EventArgs e) {
			string[] lines = tbExtracted.Text.Trim().Split('\n');
			List<string> codes = new List<string>();
			foreach (string li in lines) {
				string l = li.Trim();
				string reg = @"^\d{4},";
				if (Regex.IsMatch(l,reg))  {
					codes.Add( l);
				}
			}
			if (codes.Count == 0) return;
			if (sender == btnReportWinUp) {
				// Clamps when the list has shrunk. Example: 5 codes and ReportWinOrder 7 gives 4.
				// At 0 it only prints a message and returns.
				if ( codes.Count <= ReportWinOrder) {
					ReportWinOrder = codes.Count - 1;
				} else if ( 0 < ReportWinOrder) {
					ReportWinOrder --;
				} else if ( ReportWinOrder == 0) {
					printStatus( PrintMode.Attn, "リスト最上位の銘柄です。");
					return;
				} else if ( ReportWinOrder == -1) {
					ReportWinOrder = 0;
				}
			}
			if (sender == btnReportWin) {
				// Moving down from -1 shows index 0. At the last index it prints a message and
				// returns without showing.
				if ( ReportWinOrder < codes.Count - 1) {
					ReportWinOrder ++;
				} else {
					ReportWinOrder = codes.Count - 1;
					printStatus( PrintMode.Attn, "リスト最下位の銘柄です。");
					return;
				}
			}
			printStatus( codes[ ReportWinOrder]);
			string[] ss = codes[ ReportWinOrder].Split(',');
			if ( ss.Length == 0) {
				return;
			}
			StockItem item = new StockItem();
			StockItemUc itemUC = new StockItemUc();
			itemUC.sLink.frm1 = this;
			itemUC.sLink.sItem = item;
			item.sCode = ss[0]; // code
			// A memo is copied only when the line has exactly three fields.
			if (ss.Length == 3) {
				itemUC.sLink.tbMemo.Text = ss[2]; // memo
			}
			// When showStockDetailMode() returns 0, basics, real-time prices and history are
			// fetched first. Otherwise showStockDetail receives an item with only its code set.
			if ( 0 == showStockDetailMode()) {
				Tool.getBasicsFromKabutan( item.sCode, ref item, this);
				Tool.getRealTimePriceFromYahoo( item.sCode, ref item.curPrice, ref item.lastPrice, ref item.startPrice, ref item.highPrice, ref item.lowPrice, ref item.performStocks);
				itemUC.sHist = Tool.yahooHistory(item, DateTime.Now, MarketStatus);
			}
			showStockDetail(item, itemUC);
		}

		private void btnBack_Click(object sender, System.EventArgs e) {
			wbStart.GoBack();
		}

		/// <summary>
		/// If monitoring is not running, sets DoRequestTechique to 1 and clicks the start button.
		/// Otherwise it sets 2 and leaves monitoring running.
		/// </summary>
		private void btnDetectSignal_Click(object sender, System.EventArgs e) {
			if (btnStart.Text == "監視開始") { // 監視開始
				DoRequestTechique = 1;
				printStatus(  PrintMode.AttnMsgBox, "シグナル検出を予約し監視を開始します。ＯＫ押下後、残時間30秒で検出動作に入ります。その後監視停止します。" );
				btnStart.PerformClick();
			} else { // 監視停止
				DoRequestTechique = 2; // 30秒後を経て、監視停止する
				printStatus(  PrintMode.Attn, "シグナル検出を予約しました。残時間30秒で検出動作に入ります。" );
			}
		}

		/// <summary>
		/// Deletes the old report, then runs checkTechnique over the watched items and then the
		/// extracted items into one fresh BackTestHt, so both sets feed a single result. Non-empty
		/// output goes to the top of the report file, and the graph is refreshed either way.
		/// </summary>
		void executeBacktest(bool doShowBrowser) {
			this.FrmWaitShow();
			IsFirstBacktest = false;
			string rptFileName = "report/rep_backtest.html";
			System.IO.File.Delete(rptFileName);
			string rpt = "";
			BackTestHt = new Hashtable(); // key=rule.sCode
			checkTechnique(ItemHt, ItemUcHt, BackTestHt, ref rpt);
			checkTechnique(ItemHtExtracted, ItemUcHtExtracted, BackTestHt, ref rpt);
			string tmp = Tool.getBackTestResult(BackTestHt);
			rpt += tmp;
			setDataToGraph();
			if (rpt != "") {
				rpt = "<pre>\r\n" + rpt + "</pre>\r\n";
				Tool.addFileToTop(rptFileName, rpt);
			}
			if (doShowBrowser) {
				string currentDir = Directory.GetCurrentDirectory();
				Process.Start("IExplore.exe" ,"file://" + currentDir + @"/" + rptFileName);
			}
			this.FrmWaitHide();
		}
	}
}
