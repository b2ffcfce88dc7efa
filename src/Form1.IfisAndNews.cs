/*
 * Collects per-stock earnings weather marks and short news items from web pages, keeps them in two
 * form-level hashtables, and saves both to disk. getIfisMark drives the mark refresh: it reloads
 * the CSV through loadIfisData, scrapes day pages with getIfisMarkOneday, gathers codes to drop
 * with getTdnetOneday, prunes HtIfisMark and writes it back with saveIfisData. getNewsForToku
 * loads HtNews from a binary file and fills it from three readers. Each reader prepends
 * "date:【tag】title" items, joined by ';', under a stock code. ifisWeatherCode, getIfisWeatherIcons
 * and morningNewsColored read these tables to build status values and HTML fragments. Parsing
 * loops pass the page text by ref to Tool.parseText and Tool.skipText and stop when one of them
 * returns false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CheckStock {
    public partial class Form1 : System.Windows.Forms.Form {

        #region IGNITION

        private void ckbxEmergeGyakuhibu_CheckedChanged(object sender, System.EventArgs e){
     
        }

        private void cbbxEmergePs_SelectedIndexChanged(object sender, System.EventArgs e) {
            // The test reads cbbxEmergePsMagRate, not the sender's own selection. Any selection
            // past index 0 while the code text box is empty prints the attention message.
            if (0 < cbbxEmergePsMagRate.SelectedIndex && tbMatsuiMyCode.Text == "") {
                printStatus(PrintMode.Attn, "出来高のリアルタイム取得のため、松井証券マイコードが必要となります。");
                printStatus(PrintMode.Nml, "");
            }
        }

        //ＩＦＩＳ決算の天気マークを、当日分だけ最初から読み取りhtIfisMarkに蓄積（四半期決算の時は1日1回でいい）
        //10:05 http://kabuyoho.ifis.co.jp/index.php?action=tp1&sa=schedule&ym=201707&lst=20170803&pageID=1
        private int getIfisMarkOneday(string dateStr, ref Hashtable htIfisMark) {

            // dateStr must be "yyyyMMdd", and its first six characters give the month parameter.
            // For example, "20170803" gives ym "201708", and the page number is appended to the
            // URL on each pass.
            string ym = dateStr.Substring(0, 6);
            string url = "http://kabuyoho.ifis.co.jp/index.php?action=tp1&sa=schedule&ym=" + ym + "&lst=" + dateStr + "&pageID=";

            int cnt = 0;
            string prevHtml = "";
            // Pages 1 to 100 are tried. The loop stops early on a null response, on a page slice
            // equal to the previous one, on a missing list container, or on a page that stores no
            // rows.
            for (int i = 1, iMax = 100; i <= iMax; ++i) {
                string htmlText = Tool.httpGet(url + i.ToString(), System.Text.Encoding.GetEncoding("utf-8"), 3);
                if (htmlText == null) { break; }        //404エラー等
                string htmlText2 = "";
                // The start and end markers are the same string, so htmlText2 holds only the text
                // between their first two occurrences. All row parsing below works on that slice.
                Tool.parseText(ref htmlText, "<!--ページャー ↓-->", "<!--ページャー ↓-->", ref htmlText2);
                htmlText = htmlText2;
                // When the same slice comes back for a higher pageID, the listing has no further
                // pages.
                if (prevHtml == htmlText) { break; }    //前pageと同じ様なので、抜ける
                prevHtml = htmlText;

                int cnt2 = 0;
                if (!Tool.skipText(ref htmlText, "<div id=\"progress_list\">", "")) { break; }
                while (true) {
                    //htmlText 銘柄【ｺ-ﾄﾞ<tr class="line">～</tr>】_
                    //            明日、進行中はclass="line_schedule_01"　
                    //            決算発表済みは皆無、天気出ているので切っておく
                    string a行s = "";
                    // The start marker matches only rows whose class is exactly "line". Rows with
                    // other classes are passed over while searching for the next match.
                    if (!Tool.parseText(ref htmlText, "<tr class=\"line\">", "</tr>", ref a行s)) { break; }
                    string s銘柄コード = "";
                    // A row with no code ends this page's row loop, not just the current row.
                    if (!Tool.parseText(ref a行s, "bcode=", "\"", ref s銘柄コード)) { break; }
                    string s銘柄名 = "";
                    Tool.parseText(ref a行s, "<strong>", "<", ref s銘柄名);
                    Tool.skipText(ref a行s, "class=\"progress\"", "");  //決算発表中（進行中）の表示は読み飛ばす

                    string imgPath = "";
                    Tool.parseText(ref a行s, "<img src=\"", "\"", ref imgPath);
                    // If the row has no img tag, imgPath is only the site root. It then matches no
                    // icon name below.
                    imgPath = "http://kabuyoho.ifis.co.jp/" + imgPath;

                    string s決算発表時刻 = "";
                    Tool.parseText(ref a行s, "sch_fix\">", "<", ref s決算発表時刻);        //15:00済 or 15:00
                    // A row is stored when "済み" is absent (IndexOf returns -1) or starts the text.
                    // A time such as "15:00" therefore passes.
                    if (0 >= s決算発表時刻.IndexOf("済み")) {
                        try {
                            // An existing entry is updated in place, so a stock listed on several
                            // scraped days keeps one entry with the last day's date and mark.
                            IfisData ifisData = (IfisData)(htIfisMark[s銘柄コード]);
                            if (ifisData == null) { ifisData = new IfisData(); }
                            ifisData.sCode = s銘柄コード; ifisData.sName = s銘柄名;
                            if (s決算発表時刻 == "") {
                                // The date becomes "yyyy/MM/dd" plus the time when present, e.g.
                                // "20170803" and "15:00" give 2017/08/03 15:00. A parse failure is
                                // caught by the empty catch, so the row is neither stored nor
                                // counted.
                                ifisData.closingDay = DateTime.Parse(dateStr.Substring(0, 4) + "/" + dateStr.Substring(4, 2) + "/" + dateStr.Substring(6, 2));
                            } else {
                                ifisData.closingDay = DateTime.Parse(dateStr.Substring(0, 4) + "/" + dateStr.Substring(4, 2) + "/" + dateStr.Substring(6, 2) + " " + s決算発表時刻);
                            }
                            // The icon file name selects weather 3, 2, 1 or 0. When none matches,
                            // the entry keeps whatever ifisWeather it already held.
                            if (0 < imgPath.IndexOf("ico_w_03_ss")) { ifisData.ifisWeather = 3; }
                            else if (0 < imgPath.IndexOf("ico_w_02_ss")) { ifisData.ifisWeather = 2; }
                            else if (0 < imgPath.IndexOf("ico_w_01_ss")) { ifisData.ifisWeather = 1; }
                            else if (0 < imgPath.IndexOf("ico_w_00_ss")) { ifisData.ifisWeather = 0; }
                            htIfisMark[s銘柄コード] = ifisData;
                            ++cnt2;
                        } catch { }
                    }
                }
                cnt += cnt2;
                // A page that stores nothing ends the whole scan, so pages after it are never
                // requested.
                if (cnt2 == 0) { break; }       //0件で終了。次pageがあれば更に
            }
            // The total counts stored or updated rows across all pages. One stock can be counted
            // once per page it appears on.
            return cnt;
        }

        //TDnetに未来に登録されているものを除いて当日前場分を収集（当日後場引け後からfaかTDnet★はずれるまで）
        //しかしＩＦＩＳがTDnetと異なる時間が発表日として出ているのがあるので、このメゾットが作られた
        //当日朝：◇手持ち削除登録用
        //15時～18時の間：□手持ち銘柄にTDnetマークを付与、登録。一覧にTDnetのみ銘柄を前場で登録。決算短信はＩＦＩＳに登録したが、業績等予想修正はここで登録
        //翌日早朝を含む　：■登録用
        //
        //【２重登録に注意】Tdnetは短信と訂正や配当で、決算短信のみのＩＦＩＳに出ていないものがある
        //修正・計上出た銘柄は、削除処理用の１営業日前15:00以降の決算短信収集用htTdnetにしか入っていない
        //※ここの件注意で登録→すぐ削除防止処理は、saveMyHoldStocksToday内のtd_key
        //
        //mode:0[default]...全銘柄
        //     1        ...修正・計上を含む決算短信のみ
        //     2        ...修正・計上を含まない決算短信のみ
        //戻り値：取得件数

    private int getTdnetOneday(DateTime dtBefore, int mode, ref string sCodeStr) {
            //Htmlを日付とページで取得する仕様（ページは管理職、ニュース速報含む）
            //http://www.release.tdnet.info/inbs/I_list_001_20161031.html
            //1ページに100行。前場+新規上場+後場=150くらいで2ページ。200超えると3ページ
            int cnt = 0;
            // The same dtBefore gives both the page date and the cutoff time for rows.
            string dateStr = dtBefore.ToString("yyyyMMdd");
            DateTime dt_yyyymmddhhmmssZZZ = DateTime.MaxValue;
            // Up to 30 pages are tried, with the page number padded to three digits. For example,
            // page 2 of 2016/10/31 is "I_list_002_20161031.html".
            for (int i = 1; i <= 30; ++i) {
                string htmlText = Tool.httpGet("https://www.release.tdnet.info/inbs/I_list_" + i.ToString("000") + "_" + dateStr + ".html",
                                               System.Text.Encoding.GetEncoding("utf-8"), 3);
                if (htmlText == null) { break; }    //404

                //htmlText <tr>～</tr>毎に分割、登録日時が指定時刻より前のもののみ
                Tool.skipText(ref htmlText, "id=\"main-list-table", "");
                string id = "";
                while (true) {
                    string trText = "";
                    if (!Tool.parseText(ref htmlText, "<tr>", "</tr>", ref trText)) { break; }
                    string trText2 = trText;
                    string strYYYYMMDDHHMM = "";
                    // A row with no time cell ends this page's loop.
                    if (!Tool.parseText(ref trText2, "kjTime\" noWrap>", "<", ref strYYYYMMDDHHMM)) { break; }
                    strYYYYMMDDHHMM = strYYYYMMDDHHMM.Trim();
                    // The row time is combined with dtBefore's date. With a cutoff of 2016/10/31
                    // 15:00, a "14:30" row is kept, but a "15:00" row equals the cutoff and is
                    // skipped.
                    dt_yyyymmddhhmmssZZZ = DateTime.Parse(dtBefore.ToString("yyyy/MM/dd") + " " + strYYYYMMDDHHMM);
                    if (dtBefore <= dt_yyyymmddhhmmssZZZ) { continue; }                                              //指定時刻以降は除外
                    id = "";
                    Tool.parseText(ref trText2, "kjCode\" noWrap>", "<", ref id);        //id
                    id = id.Trim();
                    // Only codes whose fifth character is '0' are used, and they are cut to four
                    // characters, e.g. "72030" becomes "7203".
                    if (id.Substring(4, 1) == "0") {  //id桁数足りない（末尾が＊？でｏｋな模様）、REIT（末尾が１.)、国内外ETF（末尾３）は[4]!="0"で弾かれる
                        id = id.Substring(0, 4);
                        string title = "";
                        Tool.parseText(ref trText2, "kjName\" noWrap>", "<", ref title);
                        title = title.Trim();
                        string urlWithDir = "";
                        Tool.parseText(ref trText2, "a href=\"", "\"", ref urlWithDir);
                        urlWithDir = "https://www.release.tdnet.info/inbs/" + urlWithDir;
                        string titleMsg = "";
                        Tool.parseText(ref trText2, "_blank\">", "<", ref titleMsg);
                        titleMsg = titleMsg.Trim();

                        //決算短信、適時開示情報などの言葉は愛嬌
                        //TDnetでは、「上方修正」「下方修正」「業績予想の修正」「業績予想の差異」「企業計上利益」とすべてばらばら
                        bool isShuusei = ((0 <= titleMsg.IndexOf("業績")) && (0 <= titleMsg.IndexOf("修正")))
                            ? true : false;
                        // Each flag needs "業績" together with a second keyword. Only the summary
                        // flag looks for "決算短信" alone.
                        bool isSa = ((0 <= titleMsg.IndexOf("業績")) && (0 <= titleMsg.IndexOf("差異")))
                            ? true : false;
                        bool isKeijou = ((0 <= titleMsg.IndexOf("業績")) && (0 <= titleMsg.IndexOf("計上")))
                            ? true : false;
                        bool isKessanTanshin = ((0 <= titleMsg.IndexOf("決算短信")))
                            ? true : false;
                        // isKesSyuSa is true for revision, variance or booking titles as well as
                        // earnings summaries. Modes 1 and 2 split rows on this one flag.
                        bool isKesSyuSa = (isShuusei || isSa || isKeijou || isKessanTanshin)
                            ? true : false;

                        // Modes 1 and 2 are complements of each other. Any mode other than 0, 1 or
                        // 2 appends nothing, but rows are still counted.
                        bool issue = false;
                        if (mode == 0) { issue = true; }
                        else if (mode == 1) { //修正・計上を含む決算短信のみ
                            if (isKesSyuSa) { issue = true; }
                        } else if (mode == 2) { //修正・計上を含まない決算短信のみ
                            if (!isKesSyuSa) { issue = true; }
                        }

                        // Codes are appended with a trailing comma, e.g. "7203,6758,". A stock
                        // with several disclosures appears several times.
                        if (issue) { sCodeStr += id + ","; }
                        // cnt counts every qualifying row before the cutoff, whether or not the
                        // mode let it into sCodeStr. The returned count can therefore exceed the
                        // number of codes appended.
                        ++cnt;
                    }
                }
            }
            return cnt;
        }

        //登録済みの天気コード 0不明 1雨 2曇 3晴、未登録は-1
        private int ifisWeatherCode(string sCode) {
            // -1 comes back both when the table is null and when the code is not registered.
            int ifisWeather = -1;
            if (HtIfisMark != null) {
                IfisData mark = (IfisData)HtIfisMark[sCode];
                if (mark != null) { ifisWeather = mark.ifisWeather; }
            }
            return ifisWeather;
        }

        //戻り値：成功：true、失敗（ファイル無し等）：false
        public bool loadIfisData(ref DateTime dtLastSaved) {
            string csvFullPath = "data/ifis-mark.csv";
            string csvFullPath_bak = csvFullPath + ".bak";
            // A .bak file exists only between saveIfisData's move and its final delete. When one
            // is found, it replaces the main file before reading.
            if (File.Exists(csvFullPath_bak)) {
                if (File.Exists(csvFullPath)) { File.Delete(csvFullPath); }
                File.Move(csvFullPath_bak, csvFullPath);
            }
            // The table is replaced before the file is opened, so a missing file leaves it empty
            // and the method returns false.
            HtIfisMark = new System.Collections.Hashtable();
            System.IO.StreamReader ifisSR = null;
            try {
                // Shift_JIS matches the encoding that saveIfisData writes.
                ifisSR = new System.IO.StreamReader(csvFullPath, System.Text.Encoding.GetEncoding("Shift_JIS"));
            } catch { return false; }　//ファイル無しもあり得るのでメッセージ無し
            bool firstLineSkip = true;
            string buf = null;
            while (true) {
                buf = ifisSR.ReadLine();
                if (buf == null) { break; }
                buf = buf.Trim();
                if (buf.StartsWith("#") || buf.StartsWith("＃")) {
                    // Only a comment line ('#' or full-width '＃') before any data line sets
                    // dtLastSaved, from the text after the mark. A parse failure leaves the
                    // caller's value unchanged.
                    if (firstLineSkip) { try { dtLastSaved = DateTime.Parse(buf.Substring(1)); } catch { } firstLineSkip = false;  }
                    continue;
                }
                // Once any data line is read, later comment lines no longer set dtLastSaved.
                firstLineSkip = false;
                string[] s = (buf.Split(','));
                // Lines that do not split into exactly four fields are skipped, so a name
                // containing a comma loses its whole row.
                if (s.Length != 4) { continue; }
                // When a code repeats in the file, the later line overwrites the earlier values.
                IfisData ifisData = (IfisData)(HtIfisMark[s[0]]);
                if (ifisData != null) { //重複値は更新
                    ifisData.sCode = s[0].Trim(); ifisData.sName = s[1].Trim();
                    // int.Parse and DateTime.Parse are not guarded here. A malformed weather or
                    // date field throws to the caller.
                    ifisData.ifisWeather = int.Parse(s[2].Trim()); ifisData.closingDay = System.DateTime.Parse(s[3].Trim());
                } else {
                    ifisData = new IfisData();
                    ifisData.sCode = s[0].Trim(); ifisData.sName = s[1].Trim();
                    ifisData.ifisWeather = int.Parse(s[2].Trim()); ifisData.closingDay = System.DateTime.Parse(s[3].Trim());
                    HtIfisMark.Add(ifisData.sCode, ifisData);
                }
            }
            ifisSR.Close();
            return true;
        }

        //必ずbackupを取りつつ保存できること
        //戻り値：成功：true、失敗：false
        public bool saveIfisData() {
            string csvFullPath = "data/ifis-mark.csv";
            string csvFullPath_bak = csvFullPath + ".bak";
            // The old backup is dropped first and the current file becomes the new backup. The
            // backup is deleted only after the new file is fully written.
            if (File.Exists(csvFullPath_bak)) { File.Delete(csvFullPath_bak); }
            if (File.Exists(csvFullPath)) { File.Move(csvFullPath, csvFullPath_bak); }
            System.IO.StreamWriter mySW = null;
            try {
                mySW = new System.IO.StreamWriter(csvFullPath, false, System.Text.Encoding.GetEncoding("Shift_JIS"));
            } catch {
                printStatus(PrintMode.Err, "data/ifis-mark.csvに書き込めません。");
                // If the writer cannot be opened, the backup is moved back so the previous
                // contents stay in place.
                if (File.Exists(csvFullPath_bak)) { File.Move(csvFullPath_bak, csvFullPath); }  //storeしてreturn
                return false;
            }
            // The header holds today's midnight in the current culture's format. loadIfisData
            // reads it back as the last-saved time.
            mySW.WriteLine("#" + (DateTime.Parse("0:00")).ToString()); //ファイルを開いた時点での"0:00"
            foreach (IfisData mark in HtIfisMark.Values) {
                // closingDay is written with the default DateTime format, so reading it back
                // depends on the same culture's date format.
                mySW.WriteLine(mark.sCode + "," + mark.sName + "," + mark.ifisWeather + "," + mark.closingDay);
            }
            mySW.Close();
            if (File.Exists(csvFullPath_bak)) { File.Delete(csvFullPath_bak); }
            return true;
        }

        //ＩＦＩＳに現在の天気を取りに行けます
        private string getIfisWeatherIcons(ref StockToku si)
        {
            string str = "";
            // A live fetch happens only when the value is exactly -1. The fetched value is written
            // into si, which is passed by ref, so the caller keeps it.
            if (si.ifisWeather < 0) {
                if (si.ifisWeather == -1) {
                    printStatus(PrintMode.Nml, "現在の天気を取得します。" + si.sCode + "," + si.sName);
                    string htmlText =
                        Tool.httpGet("http://kabuyoho.ifis.co.jp/index.php?sa=report&bcode=" + si.sCode, System.Text.Encoding.GetEncoding("utf-8"));
                    if (htmlText != null) {
                        //http://kabuyoho.ifis.co.jp/index.php?action=tp1&sa=report&bcode=7203&lst=&pageID=1
                        //class="kanpyou_wrap"内1番目のimg
                        //<img src="http://kabuyoho.ifis.co.jp/img/ico_w_01_s.png" width="33" height="33">
                        if (0 < htmlText.IndexOf("img/ico_w_03_s")) { si.ifisWeather = 3; }
                        else if (0 < htmlText.IndexOf("img/ico_w_02_s")) { si.ifisWeather = 2; }
                        else if (0 < htmlText.IndexOf("img/ico_w_01_s")) { si.ifisWeather = 1; }
                        else { si.ifisWeather = 0; }
                    }
                }
            }

            //登録済みの天気⇒現在の天気、の順に表示
            int ifisCode = ifisWeatherCode(si.sCode);
            // The registered mark and an arrow come first only when a mark exists. For example,
            // registered 1 and current 3 give ico_w_01_ss then ico_w_03_ss. An unfetched -1
            // formats as "-01".
            if (0 <= ifisCode) {
                str = "<img src=\"http://kabuyoho.ifis.co.jp/img/ico_w_" + ifisCode.ToString("00") + "_ss.png\" />⇒";
            }
            str += "<img src=\"http://kabuyoho.ifis.co.jp/img/ico_w_" + si.ifisWeather.ToString("00") + "_ss.png\" />";

            //ＩＦＩＳ予想チャート画像
            str += "<img src=\"http://kabuyoho.ifis.co.jp/img/graph/est/ss/" + si.sCode + ".gif\" />";
            return str;
        }

        //0:00ならば、未取得分のＩＦＩＳ天気取得、その他の時は当日分の天気マークと前年末データ取得し、1日以内で更新
        //lastIfisSafedには更新日報告は不要
        private void getIfisMark(ref DateTime lastIfisSaved, ref DateTime lastTdnetDeleted) {

            DateTime dtNow = DateTime.Now;  DateTime dtOpenDay = DateTime.Now; DateTime noOpenDT3 = DateTime.Now;
            // Tool.marketOpenDay fills dtOpenDay and noOpenDT3, which are the two dates scraped
            // again below.
            Tool.marketOpenDay(ref dtNow, ref dtOpenDay, ref noOpenDT3);

            HtIfisMark = new System.Collections.Hashtable();
            string csvFullPath = "data/ifis-mark.csv";
            DateTime lastIfisSaved2 = DateTime.Now;
            // The table is rebuilt from the CSV on every call. The saved time is read into a local
            // that is not used further.
            if (File.Exists(csvFullPath)) { loadIfisData(ref lastIfisSaved2); }

            //当日内は天気マークの再取得　※決算時間の変更下方修正等は当日分のみ、四半期決算は一回だけでも良いが実装の手間優先
            DateTime lastDate = DateTime.Parse(lastIfisSaved.ToString("yyyy/MM/dd 0:00"));     //プログラム起動前でも応答性重視でプログラムを実施
            // MinValue stands for never saved, and then the scan starts from today's midnight.
            if (lastIfisSaved == DateTime.MinValue) { lastDate = DateTime.Parse("0:00"); }     //初回全てチェック際だけ
            double dblMagicNo = 44;                     //四半期は24日に発表だが、余裕を持って決算天気マークを更新
            DateTime ifismarkAlldocLimit = DateTime.Parse("0:00").AddDays(dblMagicNo);
            // The window runs to today plus 44 days. After a run, lastIfisSaved sits at that
            // limit, so a second call on the same day gets 0 days and a call the next day gets 1
            // day.
            int howManySpan = (int)(ifismarkAlldocLimit - lastDate).TotalDays; //24～30日
            // dtOpenDay and noOpenDT3 are scraped again only when at least one new day is due.
            if (0 < howManySpan) {
                //当日分の再取得、より最新のプログラム動作日のdtOpenDayの取得は、1/1や8/12○が月○営業日の場合は次開場日が年度跨ぎの時がある
                //y.m/d曜1/1,1/2,1/3,1/6,8/15,8/16,12/30,12/31はM1Mfも取得(昭和の日バグを除く)
                int ret = getIfisMarkOneday(dtOpenDay.ToString("yyyyMMdd"), ref HtIfisMark);
                printStatus("ＩＦＩＳ公表(" + dtOpenDay.ToString("yyyyMMdd(ddd)") + ")の最新決算の天気マーク再収集：" + ret + "件");
                ret = getIfisMarkOneday(noOpenDT3.ToString("yyyyMMdd"), ref HtIfisMark);
                printStatus("ＩＦＩＳ公表(" + noOpenDT3.ToString("yyyyMMdd(ddd)") + ")の最新決算の天気マーク再収集：" + ret + "件");
            }
            for (int i = 1; i <= howManySpan; ++i) {
                DateTime dtLoopNow = lastDate.AddDays(i);
                int ret = getIfisMarkOneday(dtLoopNow.ToString("yyyyMMdd"), ref HtIfisMark);
                // lastIfisSaved advances after each day, so the next call resumes after the last
                // day scraped.
                lastIfisSaved = DateTime.Parse(dtLoopNow.ToString("yyyy/MM/dd 0:00"));     //1回目より直近となる誘導日等不要な天気も取得はこのままにして改善検討
                printStatus("ＩＦＩＳ公表(" + dtLoopNow.ToString("yyyy/MM/dd(ddd)") + ")の決算の天気マーク収集：" + ret + "件");
            }

            //以下、更新分だけで良いので当日寄付き時間の昼休みはあまり意味なし、おおもとは日時改めて確認
            //以下、更新分だけで良いので当日以外は時間帯に関係なく、当日0:00前も新規に更新日跨ぐごとに実施
            //２回目以降更新済みの際登録される
            //二回目以降は１週間に足りない２日分を取得し差分更新
            DateTime updateDT = DateTime.Parse(dtNow.ToString("yyyy/MM/dd 0:00"));      //updateDTからの不足日数を取得すべき
            // lastTdnetDeleted equal to today's midnight means the scan already ran today, so the
            // span becomes 0. Otherwise the window starts 10 days back.
            if (lastTdnetDeleted != DateTime.Parse("0:00")) { updateDT = dtNow.AddDays(-10);}
            DateTime lastDate2 = DateTime.Parse(dtNow.ToString("yyyy/MM/dd 0:00"));     //lastTdnetDeletedに保存日は不要
            // updateDT keeps the current time of day, so the span is truncated. For example, at
            // 10:30 the difference is 9.56 days, which gives 9.
            int howManySpanTdnet = (int)(lastDate2 - updateDT).TotalDays;   //ケツ0，頭1⇒1日分、頭+1日Close日（保険で10)営業日（=省略時から1週代わる度に差分1日増
            string todelCodeStr = "";
            // Day 0 is today with a 15:00 cutoff, and earlier days use a 23:59 cutoff. All codes
            // collected in mode 1 accumulate in todelCodeStr.
            for (int i = 0; i < howManySpanTdnet; ++i) {
                DateTime dtLoopNow = lastDate2.AddDays(-i);
                if (i == 0) { dtLoopNow = DateTime.Parse(dtLoopNow.ToString("yyyy/MM/dd 15:00")); }
                else        { dtLoopNow = DateTime.Parse(dtLoopNow.ToString("yyyy/MM/dd 23:59")); }
                int ret = getTdnetOneday(dtLoopNow, 1, ref todelCodeStr);
                printStatus("TDNET " + dtLoopNow.ToString("yyyy/MM/dd(ddd)") + "で" + dtLoopNow.ToString("HH:mm") + "以前を削除用に収集：" + ret + "件");
            }
            // Marking today's midnight makes later calls on the same day skip the disclosure scan.
            lastTdnetDeleted = DateTime.Parse("0:00");                  //更新完了で「0:00は今日です」をリセット

            //天気マークとTdnetNewResの創設が両方完了したら、会社情報を改正し
            if (0 < howManySpan || 0 < howManySpanTdnet) {
                //2営業日以前の古いデータ削除、また来期決算跨ぎ以外条件に含められない銘柄の消
                List<string> delKeyList = new List<string>();
                int cnt = 0;
                int cnt2 = 0;
                foreach (IfisData mark in HtIfisMark.Values) {
                    // Entries whose closing time is at least 24 hours old are removed. A stock hit
                    // by both tests is listed twice, which does no harm because Remove ignores
                    // missing keys.
                    if (mark.closingDay <= dtNow.AddDays(-1)) {   //期末終了1日後、本日以前の古いデータを削除．NULLとは比較しないので*は残る
                        delKeyList.Add(mark.sCode);
                        ++cnt;
                    }
                    // A substring search on the comma list matches a code anywhere in it.
                    if (0 <= todelCodeStr.IndexOf(mark.sCode)) {    //直近15:00より前修正・短信出た銘柄のみ
                        delKeyList.Add(mark.sCode);
                        ++cnt2;
                    }
                }
                // Keys are collected first and removed afterwards because the table cannot change
                // while its Values are being enumerated.
                foreach (string key in delKeyList) {
                    HtIfisMark.Remove(key);
                }
                printStatus("天気マーク収集終了。2営業日以前の古いデータ削除：" + cnt + "件、1営業日以前15:00より前のTdnetで修正・短信出た銘柄の削除：" + cnt2 + "件 天気件数：" + HtIfisMark.Values.Count + "件");
                // The file is saved only when marks or disclosures were actually rescanned.
                saveIfisData();
            }
        }

        //四季報投資応援団「朝刊」を開いて、該当銘柄新ニュース更新する
        public int readKabutanNewsPaperForToku(DateTime dtNow, string htmlText) {
            //朝刊の合計件数と件数返却
            int cnt = 0;

            string modified = "";
            // The page heading supplies the item date. Without it the page yields 0, which ends
            // the paging loop in getNewsForToku.
            if (!Tool.parseText(ref htmlText, "株価注意報 - ", "の【朝刊】", ref modified)) { return cnt; }
            modified = DateTime.Parse(modified).ToShortDateString();

            // Rows begin after the PBR column header, and each row starts with a code link.
            if (!Tool.skipText(ref htmlText, ">ＰＢＲ", "")) { return cnt; }
            while (true) {
                if (!Tool.skipText(ref htmlText, "class=\"tac\"><a href=", "")) { break; }
                string id = "";
                if (!Tool.parseText(ref htmlText, ">", "<", ref id)) { break; }
                // cnt counts every row whose code was read, including rows already stored.
                ++cnt;
                string 会社名 = "";
                Tool.parseText(ref htmlText, "\"tal\">", "<", ref 会社名);
                string strPerPbr = "";
                Tool.parseText(ref htmlText, "title=\"cha", "\"", ref strPerPbr);
                string[] s = strPerPbr.Split('\t');
                try {
                    double per = double.Parse(s[2].Replace(",", ""));
                } catch { }
                try {
                    int dou = int.Parse(s[3].Replace(",", ""));
                }  catch { }

                //ニュース登録サンプル
                //<a href="/news/?b=news&i=n3283162"><b class="up">東映</b>&nbsp;&nbsp;(3744)</a></td>
                //<td class="tal">お知らせ-適時開示全般(領域拡大中の製造DXでクラウド式機械学習環境を構築するプロジェクト-9月)  <a href="http://www.tv-asahi.co.jp/...（以下略）
                string title = "";
                // The title may still contain markup. The non-greedy pattern strips every tag,
                // e.g. "<b class="up">Name</b>" becomes "Name".
                Tool.parseText(ref htmlText, "tal\">", "</a>", ref title); //着飾りタグ付のままがあり
                string rep = "<.*?>";    //htmlの簡易判別
                title = System.Text.RegularExpressions.Regex.Replace(title, rep, string.Empty);

                // Skipping to the row end makes the next search start at the following row.
                Tool.skipText(ref htmlText, "</tr>", "");
                //同じニュースを登録しない
                string addItem = modified + ":【朝刊】" + title;
                // Shared merge rule: a value longer than MaxLenForToku is cut to MaxLenForToku−5
                // characters plus "……". A new item is prepended with ';' only when its exact text
                // is not already present, so the oldest items are the ones cut off.
                string currentItem = (string)HtNews[id];
                if (currentItem != null) {
                    if (MaxLenForToku < currentItem.Length) {
                        currentItem = currentItem.Substring(0, MaxLenForToku - 5);
                        currentItem += "……";
                    }
                    // With MaxLenForToku = 100, a 130-character value keeps 95 characters plus
                    // "……" before the new item goes in front. The shortened value is stored only
                    // when an item is added.
                    if (currentItem.IndexOf(addItem) < 0) { HtNews[id] = addItem + ";" + currentItem; }
                } else { HtNews[id] = addItem; }
            }
            return cnt;
        }

        //FISCO市況2.0 料理の覚められない出来高値
        public int readLaqooDouiForToku(DateTime dtNow)
        {
            int cnt = 0;
            printStatus("FISCO 動いた株・出来た株");
            string body = Tool.httpGet("http://market.fisco.co.jp/update/js/comment.js", System.Text.Encoding.GetEncoding("euc-jp"));
            if (body == null) { return cnt; }
            // b keeps the whole script because body is consumed by the parsing that follows.
            string b = body;
            if (!Tool.skipText(ref body, "(\"ugodeki\").innerHTML = '", "")) { return cnt; }  //nameこそ反対だが、出来高だけ見る
            // The prefix lets the first entry match the same "<br />*" start marker as the others.
            body = "<br />" + body; //先頭出来高１件対策

            //新しい順でなくなる時があるので、一度parse
            string 更新日時 = "";
            // The update time is required, and its short date becomes the prefix for every item.
            if (!Tool.parseText(ref b, "document.getElementById(\"ugodeki_uptime\").innerHTML = '", "'", ref 更新日時)) { return cnt; }
            DateTime modified = DateTime.Parse(更新日時);
            var strDate = modified.ToShortDateString();
            bool isFirst = true;

            while (true) {
                string 会社名 = "";
                // Each entry is read as "<br />*name", then the code inside the next angle
                // brackets, then a "<br />" title line.
                if (!Tool.parseText(ref body, "<br />*", "<", ref 会社名)) { break; }
                string id = "";
                if (!Tool.parseText(ref body, "<", ">", ref id)) { break; }

                //先頭の銘柄が前回の先頭と同じなら、終了
                if (isFirst) {
                    // FirstDouiCodeForToku holds the first code seen on the previous call. An
                    // unchanged first code means nothing new, so 0 is returned.
                    if (FirstDouiCodeForToku == id) { break; }
                    FirstDouiCodeForToku = id; //一度登録されそのまま照合やめた銘柄が再登録される不具合対策、掲示板書き込みはまずは必要な銘柄人気度なので
                    isFirst = false;
                }

                ++cnt;
                string title = "";
                Tool.parseText(ref body, "<br />", "<", ref title);
                //同じニュースを登録しない
                string addItem = strDate + ":【動いた株】" + title.Trim();
                string currentItem = (string)HtNews[id];
                if (currentItem != null) {
                    if (MaxLenForToku < currentItem.Length) {
                        currentItem = currentItem.Substring(0, MaxLenForToku - 5);
                        currentItem += "……";
                    }
                    if (currentItem.IndexOf(addItem) < 0) { HtNews[id] = addItem + ";" + currentItem; }
                } else { HtNews[id] = addItem; }
            }
            return cnt;
        }

        public void readKabutanKouAkuArticleForToku(string url) {

            string htmlText = Tool.httpGet(url, System.Text.Encoding.GetEncoding("utf-8"));
            if (htmlText == null) { return; }

            string modified = "";
            // Without the article date the whole article is ignored.
            if (!Tool.parseText(ref htmlText, "<div class=\"s_news_date\">", "</div>", ref modified)) { return; }
            modified = DateTime.Parse(modified).ToShortDateString();

            printStatus("株探 明日の好悪材料");
            string tempText = "";
            // Only the text between the heading and the closing credit is parsed.
            Tool.parseText(ref htmlText, "【明日の好悪材料】", "株探ニュース<br />", ref tempText);
            htmlText = tempText;
            for (int i = 0; i < 3; ++i) {
                string item = "";
                string 材 = "";
                Tool.parseText(ref htmlText, "　【", "材", ref 材);
                // When no next section separator is found, the rest of the text becomes this
                // section and htmlText is emptied. Later passes then find nothing.
                if (!Tool.parseText(ref htmlText, "】　　――――――――――――", "　【", ref item)) { item = htmlText; htmlText = ""; }
                int cnt = 0;
                while (true) {
                    string 会社名 = "";
                    // An entry is a "■name &lt;" line, then the code up to the next '<', then a
                    // title line. A missing part ends the section.
                    if (!Tool.parseText(ref item, "\n■", " &lt;", ref 会社名)) { break; }
                    string id = "";
                    if (!Tool.parseText(ref item, ">", "<", ref id)) { break; }
                    string title2 = "";
                    if (!Tool.parseText(ref item, "<br />\n", "<", ref title2)) { break; }
                    string rep = "<.*?>";    //htmlの簡易判別
                    title2 = System.Text.RegularExpressions.Regex.Replace(title2, rep, string.Empty);
                    ++cnt;

                    //同じニュースを登録しない
                    string addItem = modified +  ":【" + 材 + "】" + title2.Trim();
                    string currentItem = (string)HtNews[id];
                    if (currentItem != null) {
                        if (MaxLenForToku < currentItem.Length) {
                            currentItem = currentItem.Substring(0, MaxLenForToku - 5);
                            currentItem += "……";
                        }
                        if (currentItem.IndexOf(addItem) < 0) { HtNews[id] = addItem + ";" + currentItem; }
                    } else { HtNews[id] = addItem; }
                }
                // The status line is printed only for sections whose label was found.
                if (材 != "") {
                    printStatus("株探 明日の好悪材料 " + 材 + "材料 " + cnt + "件");
                }
            }
        }

        public void readKabutanKouAkuForToku() {
            string htmlText = Tool.httpGet("http://kabutan.jp/news/marketnews/?category=9", System.Text.Encoding.GetEncoding("utf-8"));
            if (htmlText == null) { return; }

            //既に発表されたもの
            //\" rel=\"nofollow\">( 8)国内外環境保護Ｐと鹿児島産原料でプレミアムフレグランスブランド「AVANT（アヴァン）」展開-基本骨..</a></td>
            //キーとなる文字列見つからなくなるまで
            while (true) {
                // Only rows in this category are examined. A row whose title lacks the heading is
                // skipped, and the next row is examined.
                if (!Tool.skipText(ref htmlText, "<td class=\"ctg9\"></td>", "")) { break; }
                string url = "";
                if (!Tool.parseText(ref htmlText, "<td><a href=\"", "\"", ref url)) { break; }
                string title = "";
                if (Tool.parseText(ref htmlText, ">", "<", ref title)) {
                    if (title.IndexOf("【明日の好悪材料】") < 0) { continue; }
                    url = "http://kabutan.jp/" + url;
                    // Only the first matching article is read, and then the loop ends. The loop
                    // also ends when a title cannot be parsed.
                    readKabutanKouAkuArticleForToku(url);
                }
                break;
            }
        }

        //株探、みんかぶ、Fisco、ブルレポＪＰニュース取得用を取得
        private void getNewsForToku() {
            // Stored news from the binary file is kept, so each reader merges into earlier items.
            HtNews = new Hashtable();
            string csvFullPath = "data/news.bin";
            if (File.Exists(csvFullPath)) {
                HtNews = (Hashtable)Tool.LoadFromBinaryFile(csvFullPath);
            }

            //ためになる連載記事＜FISCO＞
            readLaqooDouiForToku(DtNow);
            readKabutanKouAkuForToku();

            //四季報投資応援団「朝刊」を開いて、ニュース銘柄取得
            printStatus("株探 今日の【朝刊】ニュース銘柄");
            int cnt = 0;
            for (int i = 1; i <= 100; ++i) {
                string htmlText =
                    Tool.httpGet("http://kabutan.jp/warning/?mode=4_1&page=" + i, System.Text.Encoding.GetEncoding("utf-8"));
                       if (htmlText == null) { break; }//404

                // Pages are read in order until one is missing or yields no rows.
                int ret = readKabutanNewsPaperForToku(DtNow, htmlText);
                cnt += ret;
                printStatus("株探 今日の【朝刊】ニュース銘柄：" + cnt + "件");
                if (ret == 0) { break; }
            }

            // The table is saved even when no reader added anything.
            Tool.SaveToBinaryFile(HtNews, csvFullPath);
        }

        private string morningNewsColored(string sCode, DateTime dtOpenDay, DateTime dtBeforeDay) {
            string retStr = "";

            // Items are split on ';'. Each one is expected to start with a 10-character short
            // date, such as "2017/08/03:...".
            string newsItems = (string)HtNews[sCode];
            if (HtNews[sCode] != null) {
                foreach (string item in newsItems.Split(';')) { //10文字日付無しは登録数が日々変わることからないはず
                    if (10 < item.Length) {
                        DateTime modified = DateTime.MinValue;
                        // An unparseable date leaves MinValue, which is more than 120 days old, so
                        // the item is dropped.
                        try { modified = DateTime.Parse(item.Substring(0, 10)); } catch { }
                        string decoStr = "";
                        string endOfDecoStr = "";
                        // Items dated on the open day or the previous day are cyan. Others younger
                        // than 6 days are yellow, those older than 120 days are omitted, and the
                        // rest are plain. For example, a 3-day-old item is yellow and a 30-day-old
                        // item is plain.
                        if (modified.ToShortDateString() == dtOpenDay.ToShortDateString() ||
                            modified.ToShortDateString() == dtBeforeDay.ToShortDateString()) {
                            decoStr = "<span style=\"background-color: #00FFFF\"><b>"; endOfDecoStr = "</b></span>";
                        } else if ((DateTime.Now - modified).TotalDays < 6) {
                            decoStr = "<span style=\"background-color: #FFFF00\"><b>"; endOfDecoStr = "</b></span>";
                        } else if (120 < (DateTime.Now - modified).TotalDays) { continue; }
                        retStr += decoStr + item + endOfDecoStr + "&nbsp;";
                    }
                }
            }
            return retStr;
        }

        //株探ニュースから、前回以降の材料・速報・特報・注目をmsgに追加する
        private void kabutanNewsDocumentParse(string url, string htmlText, ref string msg)
        {
            Tool.skipText(ref htmlText, "<!-- news start -->", "");
            bool first = true;
            // The first URL stored by the previous call marks where already-reported items begin.
            string saveUrl = Cfg.latestNewsUrl;
            while (true) {
                if (!Tool.skipText(ref htmlText, "<td class=\"news_time", "")) { break; }
                string timeText = "";
                Tool.parseText(ref htmlText, "\">", "<", ref timeText);
                timeText = timeText.Replace("&nbsp;", " ");
                string ctg = "";
                Tool.parseText(ref htmlText, "td class=\"", "\"", ref ctg);
                // Only categories 2, 3, 8, 9 and 10 are reported. Categories 8 and 10 share one
                // label.
                if (ctg != "ctg2" && ctg != "ctg3" && ctg != "ctg8" && ctg != "ctg9" && ctg != "ctg10") { continue; }
                string newsUrl = "";
                Tool.parseText(ref htmlText, "a href=\"", "\"", ref newsUrl);
                newsUrl = "http://kabutan.jp" + newsUrl;
                // Reaching the stored URL ends the scan, so only newer items are added.
                if (newsUrl == saveUrl) { break; }
                string title = "";
                Tool.parseText(ref htmlText, ">", "<", ref title);

                //先頭のURLを次回の終了位置として保存
                if (first) {
                    first = false;
                    Cfg.latestNewsUrl = newsUrl;
                    msg = "★株探ニュース\r\n";
                }
                string mark = "";   //材料速報特報
                if (ctg == "ctg2") { mark = "材料"; }
                else if (ctg == "ctg3") { mark = "速報"; }
                else if (ctg == "ctg8") { mark = "特報"; }
                else if (ctg == "ctg9") { mark = "注目"; }
                else if (ctg == "ctg10") { mark = "特報"; }
                msg += (timeText + "【" + mark + "】" + "<a href=" + newsUrl + " target=_blank>" + title + "</a>\r\n");
            }
        }

        //いさら銘柄の指標換算と、指標でチェック（図形化しやすくなるのでこっちが先）
        //今は前日終値dblZenzituClose比較化と分析用htCloseHistDataHist2を保存しているだけ
        private string detailStockInfo(string sCode, ref StockItem sItem, List<StockHist> sHist, bool doAddChartWhenMarketOpen) {
            // This overload calls the full version with isFurikawari false and hurikawariPlus 0,
            // and discards the values it returns in them.
            bool isFurikawari = false; int hurikawariPlus = 0;
            string retStr = detailStockInfo(sCode, ref sItem, sHist, doAddChartWhenMarketOpen, ref isFurikawari, ref hurikawariPlus);
            return retStr;
        }

        #endregion
    }
}
