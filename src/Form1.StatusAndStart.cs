/*
 * Formats intraday price changes into a CSV summary, scrapes listing pages for stock codes and
 * comments, writes status lines, and starts or stops the watch timer. ItemHt, keyed by stock code,
 * is the shared table most methods read, and its "0000" entry's past list supplies the time axis
 * for every CSV row. The scrapers pass each parsed row on to updateWithComment or
 * addToTbExtracted. btnStart_Click runs a fixed chain of checks (market status, access, mail
 * settings, the six rise/fall panels, license limits, registration) and starts tmrWatch only when
 * every check passes. resetMatsuiAndOthersWhenDayChanged clears cached files at most once per
 * daily 5:00 boundary.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
namespace CheckStock
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Builds one CSV row: code, name, market and start price, then one cell per time point of
		/// the "0000" item, so every row has as many cells as the header. A time with no matching
		/// rate in sItem gives an empty cell. Mode 0 writes a band symbol and any other mode writes
		/// the percent with up to two decimals.
		/// </summary>
		string writeRateOnTimeLine(int mode, StockItem sItem)
		{
			// Code,Name,Market,start,10:00,10:15,10:30,....

			string line =sItem.sCode+","+sItem.sName+","+sItem.market+","+sItem.startPrice+",";

			// "0000" must be in ItemHt. A Hashtable returns null for a missing key, so the .past
			// access below would throw.
			StockItem siNIKKEI = (StockItem)ItemHt["0000"];
			for (int i = 0; i < siNIKKEI.past.Count; i++) {
				DateTime dt = ((StockRate)siNIKKEI.past[i]).dt;
				int foundIndex = -1;
				StockRate sr = findStockRateWithTime(sItem, dt, ref foundIndex);
				if (sr != null) {
					// ratePercent takes both prices as strings. The band chain below compares its
					// result against fixed thresholds.
					double per = ratePercent(sr.price.ToString(),sItem.startPrice.ToString());
					if (mode == 0) {
						// The bands are checked from the lowest upward and the first match wins.
						// For example, per = 5.0 fails every test up to "<= 4.0" and lands in "<=
						// 6.0", giving "△". Exactly -2.0 is not "< -2.0", so it falls into the
						// middle band "・".
						if (per < -8.0)
							line += "■,";// black 大暴落
						else if (per < -6.0)
							line += "●,";// red
						else if (per < -4.0)
							line += "▼,";// orange red
						else if (per < -2.0)
							line += "－,";// orange
						else if (per <= 2.0)
							line += "・,";// yellow
						else if (per <= 4.0)
							line += "＋,";// yellow green
						else if (per <= 6.0)
							line += "△,";// blue
						else if (per <= 8.0)
							line += "○,";// aqua
						else
							line += "□,";// 大相場
					} else
						line += per.ToString("0.##") + ",";
				} else
					line += ",";
			}

			return(line);
		}

		/// <summary>
		/// Writes a header with one HH:mm column per "0000" time point, then one row per item, in
		/// ItemHt's enumeration order (a Hashtable keeps no order). Each row is also echoed to the
		/// status list.
		/// </summary>
		void writeSummaryFile(string fname, int mode) {
			StreamWriter sw = null;

			try {
				// false overwrites any existing file. Shift_JIS keeps the Japanese names readable
				// in spreadsheet tools that expect that encoding.
				sw = new StreamWriter(fname, false, System.Text.Encoding.GetEncoding("shift_jis"));

				string line = "Code,Name,Market,Base,";
				StockItem sd0000 = (StockItem)ItemHt["0000"];
				// 各日付
				for(int i = 0; i < sd0000.past.Count;i++)
				{
					StockRate sr = (StockRate)sd0000.past[i];
					line += sr.dt.ToString("HH:mm")+",";
				}
				sw.WriteLine(line);


				// 各銘柄
				foreach(StockItem sd in ItemHt.Values)
				{
					line = writeRateOnTimeLine(mode, sd);

					sw.WriteLine(line);

					printStatus(line);
				}

				sw.Close();
			} catch(Exception) {
				if (sw != null)
					sw.Close();
				MessageBox.Show("■■■■ERR■■■■■■csvファイルが開かれています。");
			}
		}

		void addTimeLineNoToItemAndCheckData_Old(DateTime dtNow) {
			setDataToGraph();
		}

		/// <summary>
		/// Counts the result rows numbered companyOrder, companyOrder+1, and so on, stopping at the
		/// first number not found. For each row it extracts the report URL and calls
		/// Tool.createReport, which receives htmlMsg by ref. For example, with companyOrder = 26
		/// and rows 26 to 50 present, it returns 25.
		/// </summary>
		int matsuiListParse(int companyOrder, string htmlText, ref string htmlMsg) {
			Tool.skipText(ref htmlText, "検索結果：", "");

			int nn = 0;
			bool isOk;
			while (true) {
				// The row marker embeds the expected number. A gap in the numbering ends the loop
				// even if later rows exist.
				isOk = Tool.skipText(ref htmlText, "class=\"fs90\">"+companyOrder.ToString()+"</td>", "");
				if (isOk == false)
					break;

				nn++;
				companyOrder++;

				Tool.skipText(ref htmlText, "class=\"fs90\">\r\t\t\t\t", "<");

				string reportUrl = "";
				Tool.parseText(ref htmlText, "open_rn('", "'", ref reportUrl);

				printStatus("レポート作成中："+reportUrl);
				Tool.createReport(reportUrl, getRealMatsuiMyCode(), false, 1, ref htmlMsg, this);
			}

			return(nn);
		}

		/// <summary>
		/// Requests result pages in steps of 25 with BEFORE set to the offset: 0, 25, … up to 1975,
		/// so at most 80 requests. The first page that parses zero rows ends the scan. A failed
		/// fetch (null) skips that page and the scan moves on.
		/// </summary>
		void analMatsuiList() {
			string htmlMsg = "";
			for (int rn = 0; rn < 2000; rn+=25) {
				// The parser expects rows numbered from 1, so offset rn = 25 means the page's
				// first row is 26.
				int coNum = rn +1; // １スタート
				printStatus(coNum.ToString()+"社～");
				string htmlData = Tool.httpGet("http://qweb8.qhit.net/matsui/"+getRealMatsuiMyCode()+"/qzweb/qsearch.exe?REFINDEX=%2BTTCODE&MAXDISP=25&"+
				    "F=screening%2Fslist%5F01&F_01=screening%2Fslist%5F01&L=screening%2Fsearch%5F00&KEY4=T&KEY5=&"+
				    "KEY61=&KEY62=&KEY91=&KEY51=&KEY52=&KEY53=&rd1=&rd2=&KEY54=&KEY55=&KEY56=&KEY57=&KEY2=&KEY3=&"+
				    "KEY9=&KEY6=&KEY1=20&KEY63=&KEY64=&KEY15=&KEY16=&KEY13=&KEY14=&KEY21=&KEY22=&KEY11=&KEY12=&"+
				    "KEY65=&KEY66=&KEY23=&KEY24=&KEY69=&KEY70=&KEY73=&KEY74=&KEY17=&KEY18=&KEY42=&KEY43=&KEY19=&"+
				    "KEY20=&KEY67=&KEY68=&KEY27=&KEY28=&KEY25=&KEY26=&KEY71=&KEY72=&KEY75=&KEY76=&KEY29=&KEY30=0&"+
				    "KEY77=0&KEY78=&KEY33=&KEY34=&KEY81=&KEY82=&KEY85=&KEY86=&KEY37=&KEY38=&KEY39=&KEY40=&GCY=&GCM=&"+
				    "GCD=&KEY89=&KEY31=0&KEY32=&KEY79=-5&KEY80=&KEY35=&KEY36=&KEY83=&KEY84=&KEY87=&KEY88=&"+
				    "KEY41=70&DCY=&DCM=&DCD=&KEY90=&GO_BEFORE=&BEFORE="+rn.ToString(),
				    System.Text.Encoding.GetEncoding("Shift_JIS"));
				if (htmlData != null) {
					int n = matsuiListParse(coNum, htmlData, ref htmlMsg);
					if (n == 0)
						break;
				}
			}

			// Wraps the accumulated text in a minimal UTF-8 HTML page inside PRE, so line breaks
			// survive when the file is opened in a browser.
			htmlMsg = "<HEAD><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></HEAD><PRE>\r\n"+htmlMsg+"</PRE>\r\n";
			StreamWriter sw = new StreamWriter("matsuiList.html", false, System.Text.Encoding.GetEncoding("utf-8"));
			sw.Write(htmlMsg);
			sw.Close();
		}

		/// <summary>
		/// Returns an HTML fragment showing cur as a percent of the day's volume, plus the percent
		/// change since past, with colour highlighting. techFound reports the pattern. A missing
		/// history entry returns an empty string, and zero volume returns a message before the
		/// divisions.
		/// </summary>
		string makeTrustSellString_Old(string dateStr, double cur, double past, double performedStocksAve, List<StockHist> hist, ref int techFound)
		{
			double diff = cur - past;

			StockHist sh = Tool.findStockHist(hist, dateStr);
			if (sh == null)
				return("");

			if (sh.performStocks == 0)
				return("出来高が0");

			// %数値でみると良いのか？
			int subPercent = (int)(cur*100/sh.performStocks); // 信用取引の売り玉である。
			// Continuing the example, past = 33000 gives diff = -3000 and -3, which is <= -2 and
			// is highlighted pink. A value of -1.9 truncates to -1 and is not highlighted.
			int sub5SessionPercent = (int)(diff*100/sh.performStocks); // 過去5日間で信用取引の売り玉の差である。

			int thr1 = 15;
			int thr2 = 2;
			string openYellowB = "";
			string closeYellowB = "";
			if (thr1 <= subPercent)  {
				openYellowB = "<span style=\"background-color: #FFFF00\"><b>";
				closeYellowB = "</b></span>";
			}
			string openBlueB = "";
			string closeBlueB = "";
			if (sub5SessionPercent <= -1*thr2) {
				openBlueB = "<span style=\"background-color: #FFA0A0\"><b>" ; // 桃色
				closeBlueB = "</b></span>";
			} else if (thr2 <= sub5SessionPercent) {
				openBlueB = "<span style=\"background-color: #00FFFF\"><b>" ; // 水色
				closeBlueB = "</b></span>";
			}

			// techFound is reset on every call: 1 means a high ratio that is falling, 2 a high
			// ratio that is rising. The example above yields 1 and returns "30%(-3%)" inside the
			// spans.
			techFound =0;
			if (thr1 <= subPercent && sub5SessionPercent <= -1*thr2) {
				techFound = 1;
			} else if (thr1 <= subPercent && thr2 <= sub5SessionPercent) {
				techFound = 2;
			}
			// The format "+0;-0;0" prints an explicit sign, e.g. "+3", "-3" or "0".
			return(openYellowB+subPercent+"%"+closeYellowB+"("+openBlueB+(sub5SessionPercent).ToString("+0;-0;0")+"%"+closeBlueB+")");
		}

		/// <summary>
		/// Reads the table that follows the section marker row by row: name, code, day text and
		/// comment. A failed name, code or day parse ends the loop, but a missing comment does not.
		/// Rows with non-empty comments go to updateWithComment with the day, "KJ" and the comment
		/// joined. The return value counts every parsed row, including rows with empty comments.
		/// </summary>
		public int readShitekabuKenSite(DateTime dtNow) {
			int ret = 0;

			printStatus("仕手株研究所、仕手株情報");

			string htmlData = Tool.httpGet("http://winlife.main.jp/sitekabu.html", System.Text.Encoding.GetEncoding("Shift_JIS"));
			if (htmlData == null) {
				return(ret);
			}

			if (!Tool.skipText(ref htmlData, "信用規制</FONT>", "")) {
				return(ret);
			}

			while(true) {
				bool isOk = Tool.skipText(ref htmlData, "align=\"left\" width", "");
				if (isOk == false)
					break;

				string comName = "";
				isOk = Tool.parseText(ref htmlData, "メイリオ\">", "</TD>", ref comName);
				if (isOk == false)
					break;
				// The lazy pattern removes each tag separately, so "<b>A</b>B" becomes "AB" rather
				// than losing the text between tags.
				comName = System.Text.RegularExpressions.Regex.Replace(comName, "<.*?>", String.Empty);

				string code = "";
				if (!Tool.parseText(ref htmlData, "メイリオ\">", "<", ref code)) {
					break;
				}

				Tool.skipText(ref htmlData, "width=", "");
				string datWeek = "";
				if (!Tool.parseText(ref htmlData, "/", "<", ref datWeek)) {
					break;
				}
				// The text after "/" is only the day part, so "日" is appended to form the prefix
				// used in cmd.
				datWeek = datWeek + "日";

				Tool.skipText(ref htmlData, "colspan=", "");
				string comment = "";
				Tool.parseText(ref htmlData, ">", "</TD>", ref comment);
				comment = System.Text.RegularExpressions.Regex.Replace(comment, "<.*?>", String.Empty);
				comment = comment.Trim();

				if (comment != "") {
					string cmd = datWeek+"KJ"+comment;
					updateWithComment(dtNow, code, comName, comment, cmd);
				}

				ret++;
			}
			return(ret);
		}

		/// <summary>
		/// Reads the same page as readShitekabuKenSite but a different table. One day string is
		/// taken near the top and applied to every row of the caution list.
		/// </summary>
		public int readShitekabuKenTyui(DateTime dtNow) {
			int ret = 0;

			printStatus("仕手株研究所、直近の信用規制、売買に注意が必要な銘柄");

			string htmlData = Tool.httpGet("http://winlife.main.jp/sitekabu.html", System.Text.Encoding.GetEncoding("Shift_JIS"));
			if (htmlData == null) {
				return(ret);
			}

			// These skips ignore their results. Only the day parse and the caution-list marker
			// below decide whether parsing continues.
			Tool.skipText(ref htmlData, "信用規制</FONT>", "");
			Tool.skipText(ref htmlData, "メイリオ\"", "");
			Tool.skipText(ref htmlData, "メイリオ\"", "");
			Tool.skipText(ref htmlData, "メイリオ\"", "");
			Tool.skipText(ref htmlData, "メイリオ\"", "");
			Tool.skipText(ref htmlData, "メイリオ\"", "");

			// date
			string datWeek = "";
			if (!Tool.parseText(ref htmlData, "/", "<", ref datWeek)) {
				return(ret);
			}
			datWeek = datWeek + "日";

			if (!Tool.skipText(ref htmlData, "売買に注意が必要な銘柄】</FONT>", "")) {
				return(ret);
			}

			while(true) {
				bool isOk = Tool.skipText(ref htmlData, "<TR>", "#D8D8D8;");
				if (isOk == false)
					break;

				string comName = "";
				isOk = Tool.parseText(ref htmlData, "メイリオ\">", "</TD>", ref comName);
				if (isOk == false)
					break;
				comName = System.Text.RegularExpressions.Regex.Replace(comName, "<.*?>", String.Empty);

				string code = "";
				if (!Tool.parseText(ref htmlData, "メイリオ\">", "<", ref code)) {
					break;
				}

				string comment = "";
				Tool.parseText(ref htmlData, "メイリオ\">", "</TD>", ref comment);
				comment = System.Text.RegularExpressions.Regex.Replace(comment, "<.*?>", String.Empty);
				comment = comment.Trim();

				if (comment != "") {
					string cmd = datWeek+"KJ"+comment;
					updateWithComment(dtNow, code, comName, comment, cmd);
				}

				ret++;
			}
			return(ret);
		}
		/// <summary>
		/// Parses the recommendation table into code, name and eight further columns joined into
		/// one cmd string with "/" and fixed labels. In AutoList mode each row goes to
		/// updateWithComment; otherwise it goes to addToTbExtracted with isNarrowing. Rows with an
		/// empty powerCom are counted but not passed on.
		/// </summary>
		public int readShitekabuKenRealtime(ExtractMode mode, DateTime dtNow, bool isNarrowing) {
			int ret = 0;

			printStatus("仕手株研究所、デイトレ推奨銘柄");

			string htmlData = Tool.httpGet("http://winlife.main.jp/realtime.html", System.Text.Encoding.GetEncoding("Shift_JIS"));
			if (htmlData == null) {
				return(ret);
			}

			// The date is searched in a copy, so htmlData still starts at the top when the section
			// is cut out below.
			string dumy = htmlData;
			Tool.skipText(ref dumy, "勝率</FONT>", "");
			string mn = "";
			if (!Tool.parseText(ref dumy, "月", "日", ref mn)) {
				return(ret);
			}
			// int.Parse throws on non-numeric text, and nothing here catches it. "5" becomes
			// "05日".
			int iMn = int.Parse(mn);
			mn = iMn.ToString("00")+"日";

			string section = "";
			Tool.parseText(ref htmlData, "デイトレ推奨銘柄】", "<B>カテゴリー</B>", ref section);

			if (!Tool.skipText(ref section, "コード</FONT>", "")) {
				return(ret);
			}

			while(true) {
				bool isOk = Tool.skipText(ref section, "<TR>", "");
				if (isOk == false)
					break;

				string comName = "";
				isOk = Tool.parseText(ref section, "メイリオ\">", "</TD>", ref comName);
				if (isOk == false)
					break;
				comName = System.Text.RegularExpressions.Regex.Replace(comName, "<.*?>", String.Empty);

				string code = "";
				// An empty code ends the loop, which stops parsing at a trailing row without data.
				if (!Tool.parseText(ref section, "メイリオ\">", "<", ref code)
				    || code == "") {
					break;
				}

				string hati = "";
				Tool.parseText(ref section, "<B>", "</B>", ref hati);

				string powerCom = "";
				Tool.skipText(ref section, "メイリオ","");
				Tool.parseText(ref section, "\">", "</TD>", ref powerCom);
				powerCom = System.Text.RegularExpressions.Regex.Replace(powerCom, "<.*?>", String.Empty);
				powerCom = powerCom.Trim();

				string buyOthwitNum = "";
				Tool.skipText(ref section, "メイリオ","");
				Tool.parseText(ref section, "\">", "</TD>", ref buyOthwitNum);
				buyOthwitNum = System.Text.RegularExpressions.Regex.Replace(buyOthwitNum, "<.*?>", String.Empty);

				string chartCheck = "";
				Tool.skipText(ref section, "メイリオ","");
				Tool.parseText(ref section, "\">", "</TD>", ref chartCheck);
				chartCheck = System.Text.RegularExpressions.Regex.Replace(chartCheck, "<.*?>", String.Empty);
				string volumeIn = "";
				Tool.skipText(ref section, "メイリオ","");
				Tool.parseText(ref section, "\">", "</TD>", ref volumeIn);
				volumeIn = System.Text.RegularExpressions.Regex.Replace(volumeIn, "<.*?>", String.Empty);
				string floatSKabu = "";
				Tool.skipText(ref section, "メイリオ","");
				Tool.parseText(ref section, "\">", "</TD>", ref floatSKabu);
				floatSKabu = System.Text.RegularExpressions.Regex.Replace(floatSKabu, "<.*?>", String.Empty);

				string kasikabuHosei = "";
				Tool.skipText(ref section, "メイリオ","");
				Tool.parseText(ref section, "\">", "</TD>", ref kasikabuHosei);
				kasikabuHosei = System.Text.RegularExpressions.Regex.Replace(kasikabuHosei, "<.*?>", String.Empty);
				string marketPrice = "";
				Tool.skipText(ref section, "メイリオ","");
				Tool.parseText(ref section, "\">", "</TD>", ref marketPrice);
				marketPrice = System.Text.RegularExpressions.Regex.Replace(marketPrice, "<.*?>", String.Empty);
				string marketCapital = "";
				Tool.skipText(ref section, "メイリオ","");
				Tool.parseText(ref section, "\">", "</TD>", ref marketCapital);
				marketCapital = System.Text.RegularExpressions.Regex.Replace(marketCapital, "<.*?>", String.Empty);

				if (powerCom != "") {
					string cmd = mn+"KJ"+hati+powerCom+"/"+buyOthwitNum+"/割安度"+chartCheck+
						"/変化率"+volumeIn+"/資金回転"+floatSKabu+"/浮動株"+kasikabuHosei+"/貸借倍率"+
						marketPrice+"/時価総額"+marketCapital;
					if (mode == ExtractMode.AutoList)
						updateWithComment(dtNow, code, comName, cmd);
					else
						addToTbExtracted(code, comName, cmd, isNarrowing);
				}

				ret++;
			}
			return(ret);
		}
		/// <summary>
		/// LogOnly returns at once, so it is neither shown nor logged. Other modes get a timestamp
		/// plus a prefix: a space for the normal modes, the caution prefix for Attn and AttnMsgBox,
		/// and the error prefix for the rest. The line goes to lbStatus and, when open, to
		/// StreamWLog.
		/// </summary>
		public void printStatus(PrintMode pm, string s) {
			if (pm == PrintMode.LogOnly)
				return;

			string logMsg = "";
			if (pm == PrintMode.Nml || pm == PrintMode.NmlMsgBox)
				logMsg = " ";
			else if (pm == PrintMode.AttnMsgBox || pm == PrintMode.Attn)
				logMsg = " 注意：";
			else if (pm == PrintMode.LogOnly)
				logMsg = " ログ：";
			else
				logMsg = " エラー：";
			string sDtl = DateTime.Now+logMsg+s;

			if (pm != PrintMode.LogOnly) {
				lbStatus.Items.Add(sDtl);
				// Selecting the last item scrolls the list to the newest line, and Refresh
				// repaints at once, because callers often keep the UI thread busy afterwards.
				lbStatus.SelectedIndex = lbStatus.Items.Count-1;
				lbStatus.Refresh();
			}

			if (StreamWLog != null) {
				StreamWLog.WriteLine(sDtl.Trim());
			}

			// The message-box modes also add a blank separator line and then show a modal box with
			// the prefix and text but no timestamp.
			switch (pm) {
			case PrintMode.NmlMsgBox:
			case PrintMode.AttnMsgBox:
			case PrintMode.ErrMsgBox: {
					lbStatus.Items.Add("");
					lbStatus.SelectedIndex = lbStatus.Items.Count-1;
					lbStatus.Refresh();

					MessageBox.Show(logMsg+s);
					break;
				}
			}
		}
		public void printStatus(string s) {
			// Drops carriage returns and logs each LF-separated line as its own Nml entry.
			// "a\r\nb" becomes the entries "a" and "b". An empty input still adds one line with
			// just the timestamp.
			s = s.Trim().Replace("\r",""); // \rは不要
			foreach (String sv in s.Split('\n')) {
				printStatus(PrintMode.Nml, sv);
			}
		}
		/// <summary>
		/// Unlike printStatus, hints get no timestamp and are not written to StreamWLog.
		/// </summary>
		public void printHelp(bool addNewLine, string s) {
			s = "【ヒント】"+s;
			lbStatus.Items.Add(s);
			if (addNewLine)
				lbStatus.Items.Add("");
			lbStatus.SelectedIndex = lbStatus.Items.Count-1;
			lbStatus.Refresh();
		}

		/// <summary>
		/// A negative num omits the "[n]" prefix. When mode &gt; 0, each past rate follows as an
		/// indented line.
		/// </summary>
		private void printStockItem(int mode, int num, StockItem si) {
			string prefix="";
			if (num >= 0)
				prefix = "["+num+"]";
			string line = prefix+si.lastOnList.ToString()+"["+si.sCode+"]"+si.sName+", "+si.market+", "+si.startPrice+"円⇒"+
				si.curPrice;
			printStatus(line);

			if (mode > 0) {
				for (int j = 0; j < si.past.Count;j++) {
					StockRate sr = (StockRate)si.past[j];
					line = "   ┗"+sr.dt+", "+sr.price+"円";
					printStatus(line);
				}
			}
		}
		/// <summary>
		/// The numbers are positions in ItemHt's enumeration order, not stable identifiers.
		/// </summary>
		private void printStock(int mode) {
			int i = 0;
			foreach(StockItem si in ItemHt.Values) {
				printStockItem(mode, i++, si);
			}
		}

		/// <summary>
		/// MyHpに格納される出来高は取得タイミングがずれるので。入手方法が不安定。
		/// 松井証券の「取引条件」で、出来高条件が指定された場合のみ、出来具合を判断するためアクセスを行う。
		/// </summary>
		bool doRequireMatsuiAccess() {
			bool ret = false;
			// SelectedIndex -1 (no selection) and 0 both give false. Only a later entry requires
			// access.
			if (0 < cbbxEmergePsMagRate.SelectedIndex) {
				ret = true;
			}
			return(ret);
		}

		/// <summary>
		/// ライセンス条件に応じて無料版で不要な銘柄を削除する。
		/// </summary>
		bool removeStocksByLicense(Hashtable ht) {
			// t4 is the time since the "0000" item was first listed. It stays zero when that item
			// is absent or its date is unset.
			TimeSpan t4 = new TimeSpan(0);
			StockItem si0000 = (StockItem)ht["0000"];
			if (si0000 != null) {
				Console.WriteLine("si0000 Date="+si0000.firstOnList);
				if (DateTime.MinValue != si0000.firstOnList)
					t4 = DtNow - si0000.firstOnList;
			}
			
			// Share mode never removes items.
			if (ExeMode.Share == ExecuteMode)
				return(false);
			
			// Removal starts only once the larger of the two ages passes LmitDaysForUse, or when
			// the stop flag is set. For example, 5 days since first use but t4 = 40 days exceeds a
			// limit of 30.
			if (Math.Max(TimeSpanAfter1stUse.TotalDays, t4.TotalDays) <= SyneVio.SyneVio.LmitDaysForUse
			    && IsAtfServerStopMsg == false) {
				return(false);
			}
			// At or under the limit there is nothing to remove.
			if (ht.Count <= LimitNumByLicense) {
				return(false);
			}

			try {
				int nn = ht.Count;

				string msg;
				if (ExeMode.Share == ExecuteMode) { // 本来はここにはこない
					msg = "バグ：シェアウエア版ではここにくることはありません。";
				} else if (IsFirstRemoveStocksByLicense == true) {
					msg = "ライトフリー版での制限により自動収集リストを"+nn+"件から上限の"+LimitNumByLicense+
						"件へ自動削除します。制限解除にはシェアウエア版をご利用ください。「はい」で削除実行します！！！！！！";
					if (DialogResult.No == MessageBox.Show(msg, "注意", MessageBoxButtons.YesNo,
					                                       MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)) {
						IsApplicationExit = true;
						Application.Exit(); // 終了させる。
						return(true);
					}
				}

				// For example, 35 items with a limit of 30 give nd = 5. Items that are checked or
				// have a target price are never removed, and neither is "0000".
				int nd = ht.Count - LimitNumByLicense; // 削除予定数
				int nr = 0;
				List<string> deleteList = new List<string>();
				foreach (StockItem si in ht.Values) {
					if (si.sCode == "0000")
						continue;

					if (!si.check1 && si.targetPrice == 0 && nr < nd) {
						deleteList.Add(si.sCode); // 列挙子があるうちは削除できない
						nr++;
					}
				}
				foreach (string sc in deleteList) {
					ht.Remove(sc);
				}

				// Layout is rebuilt only when something was removed.
				if (0 < deleteList.Count) {
					autoLocateStocks();
				}

				if (ExeMode.Share == ExecuteMode) { // 本来はここにはこない
					msg = "バグ：シェアウエア版ではここにくることはありません。";
				} else {
					msg = "ライトフリー版での制限により自動収集リストを"+nn+"件から上限の"+LimitNumByLicense+
						"件へ自動削除しました。制限解除にはシェアウエア版をご利用ください。";
				}
				// The first run shows a message box and clears the flag. Later runs only log an
				// Err line.
				if (IsFirstRemoveStocksByLicense == true) {
					IsFirstRemoveStocksByLicense = false;
					printStatus(PrintMode.ErrMsgBox, msg+"この処理は定期的に行われますが、"+
					            "次回以降はメッセージボックスは出しません。");
				} else
					printStatus(PrintMode.Err, msg);

				// true means too few removable items were found, so the list is still over the
				// limit. The caller then refuses to start. Exceptions are swallowed and give
				// false.
				if (nr < nd)
					return(true);
			} catch {
			}
			return(false);
		}




		// asfmasterタブ（作成者用機能）

		/// <summary>
		/// CheckStock.exeのサイズ・チェックサム取得とクローンファイル作成
		/// </summary>
		void btnSaveAsfmaster_Click(object sender, EventArgs e)
		{
			// CheckStock.exeのサイズ・チェックサム取得とクローンファイル作成
			SyneVio.SyneVio.getExeInfo(Application.ExecutablePath, ref ConfigAppForAsfMaster._fsize, ref ConfigAppForAsfMaster._fsum);
			// Clears the per-user fields so the saved master file carries no first-use date, key
			// or user id, then stores the agreement and release-note text.
			ConfigAppForAsfMaster.swVer = SyneVio.SyneVio.Version;
			ConfigAppForAsfMaster.firstUsed = DateTime.MinValue;
			ConfigAppForAsfMaster.lcsKey = "";
			ConfigAppForAsfMaster.userId = "";

			ConfigAppForAsfMaster._agreement = tbAgreement.Text;
			ConfigAppForAsfMaster._relNote = tbRelNote.Text;
			SyneVio.ConfigApp.WriteFile("asfmaster.xml", ConfigAppForAsfMaster);

			// Turns each agreement line into C# string-literal source text, e.g. the line abc
			// becomes "abc\r\n"+ followed by a newline.
			tbAgreementCode.Text = "";
			foreach (String sv in tbAgreement.Text.Trim().Split('\n')) {
				string code = sv.Replace("\r","");
				tbAgreementCode.Text += "\""+code+"\\r\\n\"+\r\n";
			}

			// File.Copy throws if the target exists, so the old copy is deleted first. File.Delete
			// does not throw when the file is absent.
			File.Delete("CheckStock.bin");
			File.Copy("CheckStock.exe", "CheckStock.bin");
			printStatus(PrintMode.Nml, "ファイルを作成しました。");
		}

		void readAsfmaster() {
			ConfigAppForAsfMaster = SyneVio.ConfigApp.ReadFile("asfmaster.xml");
			// Saved text uses LF only, while a multi-line TextBox needs CRLF to show line breaks.
			tbAgreement.Text = ConfigAppForAsfMaster._agreement.Replace("\n","\r\n");
			tbRelNote.Text = ConfigAppForAsfMaster._relNote.Replace("\n","\r\n");
		}

		void btnCreateLcs_Click(object sender, EventArgs e)
		{
			// More than three characters is rejected before parsing.
			if (3 < tbLcsSinM.Text.Length) {
				printStatus(PrintMode.Err, "３桁、月内シリアル入力");
				return;
			}

			try {
				int yy = int.Parse(tbLcsY.Text);
				int mm = int.Parse(tbLcsM.Text);
				int sm = int.Parse(tbLcsSinM.Text);

				// chk is the sum of the three numbers modulo 1000. For example, 12, 3 and 45 give
				// chk = 60 and the output "35791203045060". Values wider than the format, such as
				// 123 for "00", lengthen the key. A non-numeric input is caught and reported.
				int chk = (yy+mm+sm) % 1000;
				tbLcsOut.Text = "3579"+yy.ToString("00")+mm.ToString("00")+sm.ToString("000")+chk.ToString("000");
				printStatus(PrintMode.Nml, "キーを作成しました。");
			} catch {
				printStatus(PrintMode.Err, "入力が正しくありません。");
			}
		}



		bool checkAllEmergeParam() {
			// One EmergeParam is filled from nine numeric inputs, truncated to int, and shared by
			// all six panels. The first panel that reports an error stops the check, so later
			// panels are not validated.
			EmergeParam ep = new EmergeParam();
			ep.emergeUpperMC =              (int)nudEmergeUpperMC.Value;
			ep.emergeUpperMCStartMinus =    (int)nudEmergeUpperMCStartMinus.Value;
			ep.emergeUpperMCCurMinus =      (int)nudEmergeUpperMCCurMinus.Value;
			ep.emergeLowerMC =              (int)nudEmergeLowerMC.Value;
			ep.emergeLowerMCStartPlus =     (int)nudEmergeLowerMCStartPlus.Value;
			ep.emergeLowerMCCurPlus =       (int)nudEmergeLowerMCCurPlus.Value;
			ep.emergeYestPrice =            (int)nudEmergeYestPrice.Value;
			ep.emergeYestPriceStartPlus =   (int)nudEmergeYestPriceStartPlus.Value;
			ep.emergeYestPriceCurPlus =     (int)nudEmergeYestPriceCurPlus.Value;

			string res = ucEmerge1.checkParams(ep);
			if (res != "") {
				printStatus(PrintMode.ErrMsgBox, "急騰急落設定１："+res);
				return(false);
			}
			res = ucEmerge2.checkParams(ep);
			if (res != "") {
				printStatus(PrintMode.ErrMsgBox, "急騰急落設定２："+res);
				return(false);
			}
			res = ucEmerge3.checkParams(ep);
			if (res != "") {
				printStatus(PrintMode.ErrMsgBox, "急騰急落設定３："+res);
				return(false);
			}
			res = ucEmerge4.checkParams(ep);
			if (res != "") {
				printStatus(PrintMode.ErrMsgBox, "急騰急落設定４："+res);
				return(false);
			}
			res = ucEmerge5.checkParams(ep);
			if (res != "") {
				printStatus(PrintMode.ErrMsgBox, "急騰急落設定５："+res);
				return(false);
			}
			res = ucEmerge6.checkParams(ep);
			if (res != "") {
				printStatus(PrintMode.ErrMsgBox, "急騰急落設定６："+res);
				return(false);
			}
			return(true);
		}

		/// <summary>
		/// The button text holds the state. Any text other than the start label means watching is
		/// running, and a click stops it.
		/// </summary>
		void btnStart_Click(object sender, System.EventArgs e)
		{
			if (btnStart.Text != "監視開始") { // 監視終了
				printStatus("■■■■監視停止■■■■■");

				tbConfirm.Enabled = true;
				btnMyListClear.Enabled = true;
				cbbxEmergePsMagRate.Enabled = true;
				tmrWatch.Stop();
				lblStatus.Text = "";
				btnStart.Text = "監視開始";

				lbMarketStatus.Text = "";
				// After stopping, stock data is reloaded and ItemHt is saved to a .bin file, so
				// the watched list survives a restart.
				loadMyCodeData(""); // 停止ボタンによるクリア時の銘柄情報
				string saveFname = fnameWithoutExtension()+".bin";
				Tool.SaveToBinaryFile(ItemHt, saveFname);

				return;
			}

			printStatus("■■■■監視開始■■■■■");

			setMarketStatus();

			// When the volume condition or toku-only mode needs access, the two-argument check is
			// used and a failure explains which setting needs it. Otherwise the plain check is
			// used and a failure just aborts.
			if (doRequireMatsuiAccess() || ckbxTokuOnlyMode.Checked) {
				if (canUseMatsui(true, true) == 0) {
					if (ckbxTokuOnlyMode.Checked) {
						printStatus(PrintMode.ErrMsgBox, "特別気配では、松井証券アクセスが必要です。");
					} else if (doRequireMatsuiAccess()) {
						printStatus(PrintMode.ErrMsgBox,
						            "急騰急落で出来高条件を指定すると、リアルタイムで出来高取得するため松井証券アクセスが必要です。");
					}
					return;
				}
			} else {
				if (canUseMatsui() == 0) {
					return;
				}
			}

			if (ckbxDoEmail.Checked == true) {
				string retMsg = MSettings.checkMailSettings();
				if (retMsg != null) {
					printStatus(PrintMode.ErrMsgBox, retMsg);
					return;
				}
			}
			
			// 急騰急落入力欄にエラーがあれば、停止する
			if (checkAllEmergeParam() != true)
				return;

			// DeleteHt starts empty on each start.
			DeleteHt.Clear();

			// シェアウエア版のみの注意メッセージ
			if (ExecuteMode == ExeMode.Share) {
				if (IsAtfServerStopMsg) {
					string smsg = "手続き上の以上を検出しました。同梱のドキュメントファイルをお読みになりライセンス購入をお願いいたします。";
					printStatus(PrintMode.ErrMsgBox, smsg);
					return;
				} else {
					if (SyneVio.SyneVio.isGoodRLicenseKey(CnfApp.lcsKey) == 0
					    && SyneVio.SyneVio.LmitDaysForUse < TimeSpanAfter1stUse.TotalDays) {
						string smsg = "シェアウエア版の試用期間を超えました。同梱のドキュメントファイルをお読みになりライセンス購入をお願いいたします。";
						printStatus(PrintMode.ErrMsgBox, smsg);
						return;
					}
				}
			}
			else { // ライト版
				// 制限事項説明の了解を得る。強制的に削除する
				if (SyneVio.SyneVio.LmitDaysForUse < TimeSpanAfter1stUse.TotalDays ||
				    IsAtfServerStopMsg) {
					string smsg = "ライトフリー版では、自動収集リスト上限が"+LimitNumByLicense+"件となるように自動削除が働きます。\r\n制限解除にはシェアウエア版をご利用ください。";
					if (IsAtfServerStopMsg)
						smsg = "手続き上の以上を検出しました。"+smsg;
					FrmAlert.showWindow(smsg);
				}
				if (removeStocksByLicense(ItemHt)) {
					string smsg = "ライトフリー版では、自動収集リスト上限が"+LimitNumByLicense+"件となります。チェックもしくは指値指定の銘柄を減らして、この限度以内にすると監視可能となります。制限解除にはシェアウエア版をご利用ください。";
					FrmAlert.showWindow(smsg);
					return;
				}
				autoLocateStocks(); // ライト版でマイリスト上限内の場合は、ここでTsvを更新する
				// The my-list line limit applies only after the trial period.
				if (SyneVio.SyneVio.LmitDaysForUse < TimeSpanAfter1stUse.TotalDays &&
				    LimitNumByLicense < tbConfirm.Lines.Length) {
					string smsg = "ライトフリー版では、マイリスト上限が"+LimitNumByLicense+"件となります。マイリストタブにて銘柄を減らして、この限度以内にすると監視可能となります。制限解除にはシェアウエア版をご利用ください。";
					FrmAlert.showWindow(smsg);
					return;
				}
			}

			if (registrationFromSiteAndMyList() == false) // ライセンス条件の影響でないエラー
				return;

			// This second count check runs after registration, because ItemHtExtracted is filled
			// by it.
			if (ExecuteMode == ExeMode.LiteFree && LimitNumByLicense < ItemHtExtracted.Count &&
			    SyneVio.SyneVio.LmitDaysForUse < TimeSpanAfter1stUse.TotalDays) {
				string smsg = "ライトフリー版では、マイリスト上限が"+LimitNumByLicense+"件となります。チェックもしくは指値指定の銘柄を減らす、およびマイリストタブにて銘柄を減らして、この限度以内にすると監視可能となります。制限解除にはシェアウエア版をご利用ください。";
				printStatus(PrintMode.ErrMsgBox, smsg);
				autoLocateStocks();
				return;
			}

			// 監視中入力不可
			tbConfirm.Enabled = false;
			btnMyListClear.Enabled = false;
			cbbxEmergePsMagRate.Enabled = false;
			tbConfirm.Refresh();
			// SecLeft is seeded from the duration combo's text. Int32.Parse throws if that text is
			// not a number.
			SecLeft = Int32.Parse(cbbxDuration.Text);
			// Settings are saved before the timer starts, so the first tick sees the stored
			// configuration.
			saveCfg();
			tmrWatch.Start();
			btnStart.Text = "監視停止";
		}

		void setMarketStatus() {
			// "tt" gives the current culture's AM/PM designator, so the stored value depends on
			// the system culture.
			DtNow = DateTime.Now;
			BeforeOrAfterNoon = DateTime.Now.ToString("tt"); // 午前か午後か

			MarketStatus = Tool.getMarketStatus();

			// Only Open sets IsMarketOpen to true. A status outside the four listed cases leaves
			// both the label and the flag unchanged.
			if (MarketStatus == Tool.MarketStatus.Open) {
				lbMarketStatus.Text = "市場取引中";
				IsMarketOpen = true;
			}
			else if (MarketStatus == Tool.MarketStatus.BeforeOpen) {
				lbMarketStatus.Text = "定時に開始";
				IsMarketOpen = false;
			}
			else if (MarketStatus == Tool.MarketStatus.Close) {
				lbMarketStatus.Text = "市場終了中";
				IsMarketOpen = false;
			}
			else if (MarketStatus == Tool.MarketStatus.Holiday) {
				lbMarketStatus.Text = "市場お休み";
				IsMarketOpen = false;
			}
			Tool.setMarketOpenTime();

			// Debug mode overrides the result after the open time is set, so watching runs
			// regardless of the clock.
			if (DebugMode) {
				IsMarketOpen = true;
				MarketStatus = Tool.MarketStatus.Open;
			}
		}

		void resetMatsuiAndOthersWhenDayChanged(DateTime dtNow) {
			// The reset fires when at least 24 hours have passed since lastUsedMatsui. That value
			// is then set to 5:00 of dtNow's day, so a run at 9:30 stores 5:00 and the next reset
			// comes from 5:00 the next day.
			TimeSpan tsLast = dtNow - Cfg.lastUsedMatsui;
			if (24 <= tsLast.TotalHours) {
				Cfg.lastUsedMatsui = new DateTime(dtNow.Year,dtNow.Month,dtNow.Day,5,0,0); // 朝早く一度発動できれば良い

				if (tbMatsuiMyCode.Text != "share")
					tbMatsuiMyCode.Text = ""; // ログアウトしたことにする

				Cfg.latestUpBestList = "";

				// 月銘柄リスト(d_margin_list.csv)がリセットされるよう削除する
				string fname = "data/d_margin_list.csv";
				if (File.Exists(fname))
					File.Delete(fname);

				// Directory.GetFiles throws if the data folder does not exist.
				string[] bHKs = Directory.GetFiles(Directory.GetCurrentDirectory()+@"/data", "jsf-*");
				foreach (string bHK in bHKs) {
					File.Delete(bHK);
				}
			// This block sits inside the 24-hour branch, so it runs only on the daily reset. It
			// clears the graph, the controls and the four tables, and deletes the buy command
			// files.
			if (ckbxTokuOnlyMode.Checked) {
				setDataToGraph(false);
				UcDispose(ItemUcHt);
				ItemUcHt.Clear();
				ItemHt.Clear();
				TokuHt.Clear();
				SellTokuHt.Clear();
				try {
					// Deleting the old yest file first is needed because File.Move throws when the
					// target exists. Errors during the rotation are ignored.
					if (File.Exists("report/toku-today.csv")) {
						File.Delete("report/toku-yest.csv");
						File.Move("report/toku-today.csv", "report/toku-yest.csv");
					}
				} catch {};
				string fb = "buycmd.lck";
				if (File.Exists(fb)) {
					File.Delete(fb);
				}
				string fb0 = "buycmd.txt";
				if (File.Exists(fb0)) {
					File.Delete(fb0);
				}
				string fb1 = "buycmd.bak";
				if (File.Exists(fb1)) {
					File.Delete(fb1);
				}
			}
			}
		}
	}
}
