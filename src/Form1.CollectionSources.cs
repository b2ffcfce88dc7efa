/*
 * Reads several market-information sources: HTML ranking pages, a JavaScript feed, a CSV list and
 * two-table HTML pages. From each row it takes a stock code and a short label and passes them to
 * updateWithComment (auto-list mode) or addToTbExtracted (extraction mode). Parsing moves forward
 * through the text: every Tool.parseText and Tool.skipText call receives the text by ref, and each
 * loop walks row by row until a marker is no longer found. The read methods handle one page and
 * return how many rows they recognised. The get and ForDays wrappers fetch pages or days in turn,
 * stop paging once a page yields zero rows, and append per-source totals to the caller's logText.
 * The price floor comes from nudMinPrice, and readFiscoDoui keeps the previous first entry in
 * FirstDouiCode between calls.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CheckStock
{
    /// <summary>
    /// ツール本体
    /// </summary>
    public partial class Form1 : Form
    {
        // 株探 朝刊取得
        public int readKabutanNewsPaper(DateTime dtNow, string htmlText)
        {
            // Counts every row whose code was read, including rows later dropped by the price
            // filter, so paging in getKabutanMorningNews stops only on a page that has no rows at
            // all.
            int count = 0;

            string month = "";
            // The text between "月" and the heading suffix becomes the prefix of every title on
            // this page. A page without that heading returns 0, which also ends paging.
            if (Tool.parseText(ref htmlText, "月", "の【朝刊】", ref month) == false)
                return count;

            // Moves past the header row so the loop starts at the first data row.
            if (Tool.skipText(ref htmlText, ">ＰＢＲ", "") == false)
                return count;

            while (true)
            {
                // コード取得
                if (Tool.skipText(ref htmlText, "class=\"tac\"><a href=", "") == false)
                    break;
                string code = "";
                if (Tool.parseText(ref htmlText, ">", "<", ref code) == false)
                    break;

                count++;

                string href = "";
                // The text after the next "tal" cell start, up to the next tag, is kept as href
                // and passed to updateWithComment as its third argument.
                Tool.parseText(ref htmlText, "\"tal\">", "<", ref href);
                string categoryName = "";
                Tool.parseText(ref htmlText, "tal\">", "</a>", ref categoryName);
                string reg_str = "<.*?>";
                // Strips nested tags from the category cell, so a linked cell such as "<a
                // ...>決算</a>" leaves "決算".
                categoryName = System.Text.RegularExpressions.Regex.Replace(categoryName, reg_str, string.Empty);
                string priceStr = "";
                Tool.parseText(ref htmlText, "<td>", "</td>", ref priceStr);
                int price = 0;
                try
                {
                    // Commas are removed before parsing, so "1,039" gives 1039. A fractional value
                    // is truncated toward zero, and an unparsable cell leaves price at 0.
                    price = (int)double.Parse(priceStr.Replace(",", ""));
                }
                catch { }
                int minPrice = (int)nudMinPrice.Value;
                // An unparsable price stays 0, so such rows are always dropped when the minimum is
                // 0 or more. The rest of the row is skipped so that the next pass starts at a
                // fresh row.
                if (price <= minPrice)
                {
                    printStatus(PrintMode.Attn, "株価" + minPrice + "円以下なので収集しません：" + price + "円," + code + "," + href);
                    Tool.skipText(ref htmlText, "</tr>", "");
                    continue;
                }

                Tool.skipText(ref htmlText, "</tr>", "");

                // 該当項目追加
                string pickUp_title = month + "KN" + categoryName;
                // With heading prefix P and category 決算, the title becomes P + "KN決算".
                updateWithComment(dtNow, code, href, pickUp_title);
            }

            return count;
        }

        // 株探 信用取り残
        public int readKabutanTrushSell(DateTime dtNow, string htmlText)
        {
            // Same counting rule as readKabutanNewsPaper: rows dropped by the price filter or by
            // unusable ratio cells are still counted.
            int count = 0;

            if (Tool.skipText(ref htmlText, "<li>信用残", "") == false)
                return count;

            string dayStr = "";
            // dayStr is the text between "月" and "日現在" after the credit-balance section marker,
            // and it begins both titles built for each row.
            if (Tool.parseText(ref htmlText, "月", "日現在", ref dayStr) == false)
                return count;

            if (Tool.skipText(ref htmlText, "幅", "</thead>") == false)
                return count;

            while (true)
            {
                // コード取得
                if (Tool.skipText(ref htmlText, "class=\"tac\"><a href=", "") == false)
                    break;
                string code = "";
                if (Tool.parseText(ref htmlText, ">", "<", ref code) == false)
                    break;

                count++;

                string href = "";
                Tool.parseText(ref htmlText, "\"tal\">", "<", ref href);
                string priceStr = "";
                Tool.parseText(ref htmlText, "<td>", "</td>", ref priceStr);
                int price = 0;
                try
                {
                    price = (int)double.Parse(priceStr.Replace(",", ""));
                }
                catch { }
                int minPrice = (int)nudMinPrice.Value;
                if (price <= minPrice)
                {
                    printStatus(PrintMode.Attn, "株価" + minPrice + "円以下なので収集しません：" + price + "円," + code + "," + href);
                    Tool.skipText(ref htmlText, "</tr>", "");
                    continue;
                }

                // Four cells are passed over to reach the column used as the base value price1.
                Tool.skipText(ref htmlText, "</td>", "");
                Tool.skipText(ref htmlText, "</td>", "");
                Tool.skipText(ref htmlText, "</td>", "");
                Tool.skipText(ref htmlText, "</td>", "");
                priceStr = "";
                Tool.parseText(ref htmlText, "<td>", "</td>", ref priceStr);
                string reg_str = "<.*?>";
                priceStr = System.Text.RegularExpressions.Regex.Replace(priceStr, reg_str, string.Empty);
                // If any of these three cells is not numeric, or the first value is zero, the
                // row is skipped below.
                double price1;
                // Only this base cell has both commas and periods removed, so "1,200" and "12.00"
                // both parse as 1200. The two later cells keep their periods.
                bool parsed = double.TryParse(priceStr.Replace(",", "").Replace(".", ""), out price1);

                // Two more cells lie between the base value and the two values compared against
                // it.
                Tool.skipText(ref htmlText, "</td>", "");
                Tool.skipText(ref htmlText, "</td>", "");

                priceStr = "";
                Tool.parseText(ref htmlText, "<td>", "</td>", ref priceStr);
                reg_str = "<.*?>";
                priceStr = System.Text.RegularExpressions.Regex.Replace(priceStr, reg_str, string.Empty);
                double price2;
                parsed &= double.TryParse(priceStr.Replace(",", ""), out price2);

                priceStr = "";
                Tool.parseText(ref htmlText, "<td>", "</td>", ref priceStr);
                reg_str = "<.*?>";
                priceStr = System.Text.RegularExpressions.Regex.Replace(priceStr, reg_str, string.Empty);
                double price3;
                parsed &= double.TryParse(priceStr.Replace(",", ""), out price3);

                Tool.skipText(ref htmlText, "</tr>", "");
                // Excluding price1 == 0 keeps the percentage divisions below finite. The row end
                // has already been skipped, so continuing starts at the next row.
                if (!parsed || price1 == 0)
                    continue;
                // Both values are whole percentages of price1, truncated: price1 1200, price2 300
                // and price3 60 give warikata 25 and hikaku 5.
                int warikata = (int)(price2 * 100 / price1);
                int hikaku = (int)(price3 * 100 / price1);

                // 該当項目追加
                string pickUp_title1 = dayStr + "日売残" + warikata + "%(" + hikaku.ToString("+0;-0;0") + "%)";// 日売残
                // The format "+0;-0;0" forces a sign, so 5 prints "+5", -3 prints "-3" and 0
                // prints "0". The example above gives dayStr + "日売残25%(+5%)", and the shorter
                // dayStr + "日売残" is passed ahead of it.
                updateWithComment(dtNow, code, href, dayStr + "日売残", pickUp_title1);
            }

            return count;
        }

        // 株探 一目均衡表 10
        public int readKabutanIchimoku(DateTime dtNow, string htmlText)
        {
            // Rows dropped by the price filter are counted here too, so paging in getKabutanTyuiho
            // continues past pages made only of cheap stocks.
            int count = 0;

            string month = "";
            // The heading text after "月", up to the end of the list item, becomes the prefix of
            // every title.
            if (Tool.parseText(ref htmlText, "月", "</li>", ref month) == false)
                return count;

            if (Tool.skipText(ref htmlText, ">ＰＢＲ", "") == false)
                return count;

            while (true)
            {
                // コード取得
                if (Tool.skipText(ref htmlText, "class=\"tac\"><a href=", "") == false)
                    break;
                string code = "";
                if (Tool.parseText(ref htmlText, ">", "<", ref code) == false)
                    break;

                count++;

                string href = "";
                Tool.parseText(ref htmlText, "\"tal\">", "<", ref href);
                // Three cells are passed over so that the next cell read is the price column.
                Tool.skipText(ref htmlText, "</td>", "");
                Tool.skipText(ref htmlText, "</td>", "");
                Tool.skipText(ref htmlText, "</td>", "");
                string priceStr = "";
                Tool.parseText(ref htmlText, "<td>", "</td>", ref priceStr);
                int price = 0;
                try
                {
                    price = (int)double.Parse(priceStr.Replace(",", ""));
                }
                catch { }
                int minPrice = (int)nudMinPrice.Value;
                if (price <= minPrice)
                {
                    printStatus(PrintMode.Attn, "株価" + minPrice + "円以下なので収集しません：" + price + "円," + code + "," + href);
                    Tool.skipText(ref htmlText, "</tr>", "");
                    continue;
                }

                // Two more cells lie between the price and the day-count cell read next.
                Tool.skipText(ref htmlText, "</td>", "");
                Tool.skipText(ref htmlText, "</td>", "");

                string days = "";
                Tool.parseText(ref htmlText, "<td>", "</td>", ref days);
                string reg_str = "<.*?>";
                // Tags are stripped so a styled cell still yields bare text; "5" gives the prefix
                // + "一目3役好転5日".
                days = System.Text.RegularExpressions.Regex.Replace(days, reg_str, string.Empty);

                Tool.skipText(ref htmlText, "</tr>", "");

                // 該当項目追加
                string pickUp_title = month + "一目3役好転" + days + "日";
                updateWithComment(dtNow, code, href, pickUp_title);
            }

            return count;
        }

        // 株探 株価にインパクトがある開示情報
        public int readKabutanImpact(DateTime dtNow, string htmlText)
        {
            // No price floor is applied in this reader, so every recognised row is added.
            int count = 0;

            string month = "";
            if (Tool.parseText(ref htmlText, "月", "15時以降", ref month) == false)
                return count;

            if (Tool.skipText(ref htmlText, ">ＰＢＲ", "") == false)
                return count;

            while (true)
            {
                // コード取得
                if (Tool.skipText(ref htmlText, "class=\"tac\"><a href=", "") == false)
                    break;
                string code = "";
                // The code is taken from the code= query value up to the closing quote, rather
                // than from the link text as in the other list readers.
                if (Tool.parseText(ref htmlText, "code=", "\"", ref code) == false)
                    break;

                count++;

                string href = "";
                Tool.parseText(ref htmlText, "\"tal\">", "<", ref href);

                // Skips to the disclosure cell. Its title is then read from the text after the
                // next "\">" up to the closing anchor, with any tags removed.
                Tool.skipText(ref htmlText, "tal\">", "/stock/news?");

                string categoryName = "";
                Tool.parseText(ref htmlText, "\">", "</a", ref categoryName);
                string reg_str = "<.*?>";
                categoryName = System.Text.RegularExpressions.Regex.Replace(categoryName, reg_str, string.Empty);

                Tool.skipText(ref htmlText, "</tr>", "");

                // 該当項目追加
                string pickUp_title = month + "KI" + categoryName;
                // Title is the prefix, "KI" and the disclosure title.
                updateWithComment(dtNow, code, href, pickUp_title);
            }

            return count;
        }

        // 株探 年初来高安値
        public int readKabutanNensyo(DateTime dtNow, string htmlText)
        {
            int count = 0;

            string type = "";
            // type holds the heading text between "<h3>本日" and "銘柄". It decides the label used for
            // every row on the page.
            if (Tool.parseText(ref htmlText, "<h3>本日", "銘柄", ref type) == false)
                return count;

            string month = "";
            // The text after "月" up to the list item end is the title prefix. A missing prefix
            // returns 0 and ends the caller's paging.
            if (Tool.parseText(ref htmlText, "月", "</li>", ref month) == false)
                return count;

            if (Tool.skipText(ref htmlText, ">株価", "</tr>") == false)
                return count;

            // Every "&ashi=" is turned into a quote, so the code parse below, which ends at a
            // quote, stops before that extra query parameter.
            htmlText = htmlText.Replace("&ashi=", "\"");

            while (true)
            {
                // コード取得
                if (Tool.skipText(ref htmlText, "class=\"tac\"><a href=", "") == false)
                    break;
                string code = "";
                if (Tool.parseText(ref htmlText, "code=", "\"", ref code) == false)
                    break;

                // Counted before the price filter, as in the other list readers.
                count++;

                string href = "";
                Tool.parseText(ref htmlText, "\"tal\">", "<", ref href);
                string priceStr = "";
                Tool.parseText(ref htmlText, "<td>", "</td>", ref priceStr);
                int price = 0;
                try
                {
                    price = (int)double.Parse(priceStr.Replace(",", ""));
                }
                catch { }
                int minPrice = (int)nudMinPrice.Value;
                if (price <= minPrice)
                {
                    printStatus(PrintMode.Attn, "株価" + minPrice + "円以下なので収集しません：" + price + "円," + code + "," + href);
                    Tool.skipText(ref htmlText, "</tr>", "");
                    continue;
                }

                Tool.skipText(ref htmlText, "</tr>", "");

                // The keyword must be found at an index above 0, so a match at the very start of
                // the heading does not count. After the first row, type already holds a short form
                // that none of these tests match ("年初来高値" is found only at index 0), so the label
                // stays fixed for the rest of the page.
                if (type.IndexOf("ゴールデンクロス") > 0)
                    type = "GC";
                else if (type.IndexOf("年初来高値") > 0)
                    type = "年初来高値";
                else if (type.IndexOf("年初来安値") > 0)
                    type = "年初来安値";

                // 該当項目追加
                string pickUp_title = month + type;
                // A heading that contains none of the keywords is used as it stands after the
                // prefix.
                updateWithComment(dtNow, code, href, pickUp_title);
            }

            return count;
        }

        // 株探 支配株主関連の異動「サプライズ決算」情報
        public string getKabutanSupriseClosingUrl(DateTime dt)
        {
            // 株探URL取得
            string resultUrl = null;
            // Fetches the news list for the given day, with the date formatted as yyyyMMdd in the
            // query. A failed fetch returns null.
            string YahooHtmlText = Tool.httpGet("http://kabutan.jp/news/marketnews/?category=9&date=" + dt.ToString("yyyyMMdd"), Encoding.GetEncoding("utf-8"));
            if (YahooHtmlText == null) return resultUrl;
            while (true)
            {
                // 次のニュースまで待つ
                if (Tool.skipText(ref YahooHtmlText, "<td class=\"ctg9\"></td>", "") == false)
                    break;

                // URLを取得する
                string href = "";
                // The link target and its text follow each category marker cell. A row missing
                // either one ends the search and leaves the result null.
                if (Tool.parseText(ref YahooHtmlText, "<td><a href=\"", "\"", ref href) == false)
                    break;

                // 記事のタイトルを取得する
                string categoryName = "";
                if (Tool.parseText(ref YahooHtmlText, ">", "<", ref categoryName) == false)
                    break;
                // Only the first article whose title contains the surprise-earnings marker is
                // used. Other articles in the category are passed over.
                if (categoryName.IndexOf("★本日の【サプライズ決算】") < 0)
                    continue;

                // The href is relative, so it is appended to the site root.
                resultUrl = "http://kabutan.jp/" + href;
                break;
            }

            return resultUrl;
        }

        // 株探 支配株主関連の異動「サプライズ決算」情報
        public int kabutanSupriseClosingParse(DateTime dt)
        {
            int count = 0;

            // 株探URL取得
            string url1 = getKabutanSupriseClosingUrl(dt);
            // A day without the article is logged and reported as 0, and the caller records that 0
            // in its summary.
            if (url1 != null)
                printStatus("株探 【サプライズ決算】 速報" + dt.ToString("yyyy/MM/dd"));
            else
            {
                printStatus(PrintMode.Attn, "株探 【サプライズ決算】 速報" + dt.ToString("yyyy/MM/dd") + "は記事がありませんでした。");
                return 0;
            }
            // 株探HTMLテキスト取得
            string KabutanHtmlText = Tool.httpGet(url1, Encoding.GetEncoding("utf-8"));
            // A failed article fetch or a missing heading returns 0 without logging.
            if (KabutanHtmlText == null)
                return count;

            // HTML解析
            if (Tool.skipText(ref KabutanHtmlText, "★本日の【サプライズ決算】 速報", "") == false)
                return count;

            string day = "";
            // The return value is not checked, so day stays empty when the "月 … 日" pattern is
            // absent and titles then start with "日SK".
            Tool.parseText(ref KabutanHtmlText, "月", "日", ref day);

            if (Tool.skipText(ref KabutanHtmlText, "（サプライズ順）<br />", "") == false)
                return count;

            string htmlText1 = "";
            // When the footer note is present, the text is cut to what comes before it, so nothing
            // after the list is read. Otherwise the whole remainder is scanned.
            if (Tool.parseText(ref KabutanHtmlText, "", "★は注目決算", ref htmlText1) == true)
            {
                    KabutanHtmlText = htmlText1;
            }

            while (true)
            {
                string topic = "";
                // Each entry begins with a newline and full-width spaces and ends before " &lt;";
                // the text in between is the topic.
                if (Tool.parseText(ref KabutanHtmlText, "\n　　　", " &lt;", ref topic) == false)
                    break;
                // An empty topic is skipped without reading a code, so the next pass resumes at
                // the next entry marker.
                if (topic == "")// 空のバグがあるので、スキップ
                    continue;
                topic = topic.Trim();

                string code = "";
                // Code and company name follow the topic. Neither result is checked, so either may
                // be empty.
                Tool.parseText(ref KabutanHtmlText, "/stock/?code=", "\">", ref code);
                string categoryName = "";
                Tool.parseText(ref KabutanHtmlText, "underline\">", "</a>", ref categoryName);

                // 該当項目追加
                string pickUp_title = day + "日SK" + categoryName;
                // The topic text, not a link, is passed as the third argument. The title is day +
                // "日SK" + name, so day "3" gives "3日SK" followed by the name.
                updateWithComment(dt, code, topic, pickUp_title);

                // Counted after the entry is added, so empty topics are not included.
                count++;
            }

            return count;
        }

        // 株探 支配株主関連の異動「サプライズ決算」情報 for 5days
        public void kabutanSupriseClosingForDays(int days, ref string logText)
        {
            for (int i = 0; i < days; i++)
            {
                // Day i is DtNow minus i days, so days = 5 covers the current day and the four
                // days before it. The field DtNow is used, not a parameter.
                DateTime dt1 = DtNow.AddDays(-1 * i);
                int count = kabutanSupriseClosingParse(dt1);

                //*株探 【サプライズ決算】 速報20160601 = 5件
                logText += "株探 【サプライズ決算】 速報" + dt1.ToString("yyyy/MM/dd") + " = " + count + "件\r\n";
            }
        }

        // 株探 朝刊取得
        private int getKabutanMorningNews(ref string logText)
        {
            printStatus("株探 今日の【朝刊】ニュース銘柄");

            int count = 0;
            // Pages are fetched from 1 upward. A failed fetch or a page with zero recognised rows
            // ends the loop, so the limit of 100 applies only if every page keeps returning rows.
            for (int page = 1; page <= 100; page++)
            {
                string urlStr = "http://kabutan.jp/warning/?mode=4_1&page=";
                string htmlText = Tool.httpGet(urlStr + page, Encoding.GetEncoding("utf-8"));
                if (htmlText == null)
                    break;

                // DtNow stamps every row of every page.
                int tmp = readKabutanNewsPaper(DtNow, htmlText);
                count += tmp;
                if (tmp == 0)
                    break;
            }

            logText += "A 株探 今日の【朝刊】ニュース銘柄 = " + count + "件\r\n";
            return count;
        }

        // 株探 注意報
        // - 信用買い残の増加率ランキング（全155銘柄）
        // - 信用売り残れの増加率ランキング（全155銘柄）
        // - 株価にインパクトがある開示情報
        // - 本日、年初来高値を更新した銘柄
        // - 本日のゴールデンクロス銘柄（5日と25日移動平均線）
        // - 一目均衡表「3役好転」銘柄
        private void getKabutanTyuiho(bool checkTrustSell, ref string logText)
        {
            // count is reset before each section, so each log line reports only its own section.
            int count = 0;

            if (checkTrustSell == true)
            {

                //// １	９７１５	1,039	介護輸送    	１／２６	９５７	８２３	１３２	１３.３	１５.２	３４.３	２３. ９	▲鹿児島県	４号線の渋滞が
                printStatus("株探 信用売り残の増加ランキング（上位50銘柄） = ");
                // Both credit-balance rankings are parsed by readKabutanTrushSell and fetched only
                // when checkTrustSell is true. A failed fetch writes no log line for that ranking.
                string htmlText = Tool.httpGet("http://kabutan.jp/warning/?mode=7_1", Encoding.GetEncoding("utf-8"));
                if (htmlText != null)
                {
                    int tmp = readKabutanTrushSell(DtNow, htmlText);
                    logText += "株探 信用売り残の増加ランキング（上位50銘柄） = " + tmp + "件\r\n";
                }

                //// １	４３６８	459	エコミック   	１／２６	７０９	７０９	０	０.０	１１.１	３４.７	２２.５	★ＰＢＲ１倍割れ	
                printStatus("株探 信用売り残の減少ランキング（上位50銘柄）");
                htmlText = Tool.httpGet("http://kabutan.jp/warning/?mode=7_3", Encoding.GetEncoding("utf-8"));
                if (htmlText != null)
                {
                    int tmp = readKabutanTrushSell(DtNow, htmlText);
                    logText += "株探 信用売り残の減少ランキング（上位50銘柄） = " + tmp + "件\r\n";
                }
            }

            //// １	３７１５	693	ＧＤＨ        	０１／２９１５:０３:１５＜決＞開	－	－	－	－	－	－	本　２月　決算発表（訂正）
            printStatus("株探 株価にインパクトがある開示情報");
            count = 0;
            // A failed fetch does not stop paging here; the next page is tried. Only a page with
            // zero rows ends the loop, which differs from getKabutanMorningNews.
            for (int page = 1; page <= 100; page++)
            {
                string htmlText = Tool.httpGet("http://kabutan.jp/warning/?mode=4_4&page=" + page, Encoding.GetEncoding("utf-8"));
                if (htmlText != null)
                {
                    int tmp = readKabutanImpact(DtNow, htmlText);
                    count += tmp;
                    if (tmp == 0)
                        break;
                }
            }
            logText += "*株探 株価にインパクトがある開示情報 = " + count + "件\r\n";

            // 年初来高値チェックボックスがチェックされている時だけ追加
            if (ckbxUseKabutanNensyo.Checked)
            {
                //// １	１８８５	145	高尾          	１／２６	２２８	８２	１４６	１７８.０	２７.２	２６.７	２２.２	
                printStatus("株探 本日、年初来高値を更新した銘柄");
                // The year-high and year-low lists share readKabutanNensyo, which picks its label
                // from each page's heading.
                count = 0;
                for (int page = 1; page <= 100; page++)
                {
                    string htmlText = Tool.httpGet("http://kabutan.jp/warning/?mode=3_3&page=" + page, Encoding.GetEncoding("utf-8"));
                    if (htmlText != null)
                    {
                        int tmp = readKabutanNensyo(DtNow, htmlText);
                        count += tmp;
                        if (tmp == 0)
                            break;
                    }
                }
                logText += "*株探 本日、年初来高値を更新した銘柄 = " + count + "件\r\n";
                printStatus("株探 本日、年初来安値を更新した銘柄");
                count = 0;
                for (int page = 1; page <= 100; page++)
                {
                    string htmlText = Tool.httpGet("http://kabutan.jp/warning/?mode=3_4&page=" + page, Encoding.GetEncoding("utf-8"));
                    if (htmlText != null)
                    {
                        int tmp = readKabutanNensyo(DtNow, htmlText);
                        count += tmp;
                        if (tmp == 0)
                            break;
                    }
                }
                logText += "*株探 本日、年初来安値を更新した銘柄 = " + count + "件\r\n";
            }

            printStatus("株探 本日のゴールデンクロス銘柄（5日と25日移動平均線）");
            count = 0;
            for (int page = 1; page <= 100; page++)
            {
                string htmlText = Tool.httpGet("http://kabutan.jp/warning/?mode=6_1&page=" + page, Encoding.GetEncoding("utf-8"));
                if (htmlText != null)
                {
                    // The golden-cross list also goes through readKabutanNensyo. Its heading
                    // contains ゴールデンクロス, so its rows are labelled GC.
                    int tmp = readKabutanNensyo(DtNow, htmlText);
                    count += tmp;
                    if (tmp == 0)
                        break;
                }
            }
            logText += "*株探 本日のゴールデンクロス銘柄（5日と25日移動平均線） = " + count + "件\r\n";

            printStatus("株探 一目均衡表「3役好転」");
            count = 0;
            for (int page = 1; page <= 100; page++)
            {
                string htmlText = Tool.httpGet("http://kabutan.jp/tansaku/?mode=2_0427&page=" + page, Encoding.GetEncoding("utf-8"));
                if (htmlText != null)
                {
                    // The ichimoku list has a different column layout and is parsed by
                    // readKabutanIchimoku.
                    int tmp = readKabutanIchimoku(DtNow, htmlText);
                    count += tmp;
                    if (tmp == 0)
                        break;
                }
            }
            logText += "*株探 一目均衡表「3役好転」 = " + count + "件\r\n";
        }

        // FISCO 動いた株・出来た株
        public int readFiscoDoui(ExtractMode mode, DateTime dtNow, bool isNarrowing)
        {
            int count = 0;

            // http://market.fisco.co.jp/update/js/comment.js
            printStatus("FISCO 動いた株・出来た株");
            string urlStr = "http://market.fisco.co.jp/update/js/comment.js";
            // The feed is a script in EUC-JP that assigns HTML to page elements. It is read only
            // as text.
            string htmlText = Tool.httpGet(urlStr, Encoding.GetEncoding("euc-jp"));
            if (htmlText == null)
                return count;

            // An unmoved copy is kept because the update-time assignment is searched separately
            // from the cursor, which is moved to the list.
            string htmlText1 = htmlText;

            // (ugodeki").innerHTML =
            if (Tool.skipText(ref htmlText, "(\"ugodeki\").innerHTML = '", "") == false)
                return count;
            // Prepending "<br />" lets the first entry match the same "<br />*" start marker as
            // every later entry.
            htmlText = "<br />" + htmlText;

            string dayStr = "";
            if (Tool.parseText(ref htmlText1, "document.getElementById(\"ugodeki_uptime\").innerHTML = '", "'", ref dayStr) == false)
                return count;
            // DateTime.Parse uses the current culture. Only the zero-padded day is kept, so day 5
            // gives the prefix "05日FS".
            DateTime dt = DateTime.Parse(dayStr);
            string epiTitlePrefix = dt.Day.ToString("00") + "日" + "FS";

            // FirstDouiCode persists across calls. In AutoList mode, if the first entry read
            // equals the value stored last time, the feed is treated as unchanged and nothing is
            // added. In every mode the first entry's value is stored otherwise.
            bool firstUpdate = true;
            while (true)
            {
                // コード取得
                string code = "";
                // Each entry starts with "<br />*". The text up to the next tag goes into code,
                // and that tag's inner text goes into market. Both calls below pass market before
                // code.
                if (Tool.parseText(ref htmlText, "<br />*", "<", ref code) == false)
                    break;
                string market = "";
                if (Tool.parseText(ref htmlText, "<", ">", ref market) == false)
                    break;

                // 最初の日付をメモしておく
                if (firstUpdate)
                {
                    // 前回同様なら、終了
                    if (mode == ExtractMode.AutoList && FirstDouiCode == market)
                        break;
                    // 新規なら、記録して継続
                    FirstDouiCode = market;
                    firstUpdate = false;
                }

                // Counted only after the unchanged-feed check, so an unchanged feed returns 0.
                count++;
                string title = "";
                // The text after the next line break is the entry's comment. AutoList receives
                // both the raw text and the prefixed, trimmed title.
                Tool.parseText(ref htmlText, "<br />", "<", ref title);
                string title1 = epiTitlePrefix + title.Trim();

                if (mode == ExtractMode.AutoList)
                    updateWithComment(dtNow, market, code, title, title1);
                else
                    addToTbExtracted(market, code, title1, isNarrowing);
            }

            return count;
        }

        // 東証 日々公表銘柄
        public int readHibiOpen(ExtractMode mode, DateTime dtNow, bool isNarrowing)
        {
            int count = 0;

            // http://www.jpx.co.jp/markets/equities/margin-daily/
            printStatus("東証 日々公表銘柄");
            string urlStr = "http://www.jpx.co.jp/markets/equities/margin-daily/";
            string htmlText = Tool.httpGet(urlStr, Encoding.GetEncoding("utf-8"));
            if (htmlText == null)
                return count;

            //<span>日々公表銘柄</span>   から、    計 に挟まれた</table>まで
            string htmlText1 = "";
            // Only the table after the "日々公表銘柄" span is scanned, so rows from other tables on the
            // page are never read.
            if (Tool.parseText(ref htmlText, "<span>日々公表銘柄</span>", "</table>", ref htmlText1) == false)
                return count;
            htmlText = htmlText1;

            while (true)
            {
                string code = "";
                // Each row gives three cells in order: a left-aligned cell stored as code, then
                // two centred cells stored as market and date.
                if (Tool.parseText(ref htmlText, "a-left\">", "<", ref code) == false)
                    break;
                string market = "";
                if (Tool.parseText(ref htmlText, "a-center\">", "<", ref market) == false)
                    break;
                string dateStr = "";
                if (Tool.parseText(ref htmlText, "a-center\">", "<", ref dateStr) == false)
                    break;

                // The row is counted before the age check, so the row that ends the loop is
                // included in the count.
                count++;

                DateTime dt = DateTime.Parse(dateStr);
                // Age is measured from dtNow. At 6.9 days the row is added, but at 7.0 days the
                // loop ends and later rows are not read.
                TimeSpan ts = dtNow - dt;

                // 取得日付が7日以上前なら終了
                if (7 <= ts.TotalDays)
                    break;

                // Title uses the row's day, so day 8 gives "08日HB日々公表".
                string epiTitle = dt.Day.ToString("00") + "日" + "HB日々公表";

                if (mode == ExtractMode.AutoList)
                    updateWithComment(dtNow, market, code, epiTitle);
                else
                    addToTbExtracted(market, code, epiTitle, isNarrowing);
            }

            return count;
        }

        // 増し担保規制解除への道
        public int readMashitanpo(ExtractMode mode, DateTime dtNow, bool isNarrowing)
        {
            int count = 0;

            printStatus("増し担保規制解除への道");
            string url1 = @"http://mashitanpo.web.fc2.com/";
            // The page is decoded as Shift_JIS. A failed fetch returns 0.
            string htmlText = Tool.httpGet(url1, Encoding.GetEncoding("Shift_JIS"));
            if (htmlText == null)
                return count;

            // <p>更新：2016年1月30日(金)
            Tool.skipText(ref htmlText, "<p>更新：", "(");
            // 2016年1月30日
            Tool.skipText(ref htmlText, "/", "/");

            string epiDay = "";
            // epiDay is the text between "/" and "用データ", reused in every release-condition title.
            if (Tool.parseText(ref htmlText, "/", "用データ", ref epiDay) == false)// </th><th>30日
                return count;

            // ここから増し担保規制銘柄
            string htmlText1 = "";
            // The first table is cut out into htmlText1. htmlText2 keeps the text after it, so the
            // second table is found from that point.
            if (Tool.parseText(ref htmlText, "<table class=", "</table>", ref htmlText1) == false)
                return count;

            string htmlText2 = htmlText;
            htmlText = htmlText1;
            while (true)
            {
                // 取りだし
                string code = "";
                // Five cells per row: code, imposition date, lifting date, clear value and speep.
                // Any missing cell ends this table.
                if (Tool.parseText(ref htmlText, "' >", "<", ref code) == false)
                    break;
                string imposeDay = "";
                if (Tool.parseText(ref htmlText, "')\" >", "</td>", ref imposeDay) == false)
                    break;
                string liftingDay = "";
                if (Tool.parseText(ref htmlText, "'>", "</td>", ref liftingDay) == false)
                    break;
                string clearDay = "";
                if (Tool.parseText(ref htmlText, "'>", "</td>", ref clearDay) == false)
                    break;
                string speep = "";
                if (Tool.parseText(ref htmlText, "'>", "</td>", ref speep) == false)
                    break;

                // Counted before the date check, so a row with an unparsable lifting date is
                // counted but adds nothing.
                count++;

                // 判定処理
                DateTime valueDt = DateTime.MinValue;
                try
                {
                    valueDt = DateTime.Parse(liftingDay);
                }
                catch
                {
                    continue;
                }
                // Each row here adds two entries, the first using the lifting day, so day 3 gives
                // "03日MT増し担保規制". Both calls pass imposeDay before code.
                string epiTitle = valueDt.Day.ToString("00") + "日" + "MT増し担保規制";

                if (mode == ExtractMode.AutoList)
                    updateWithComment(dtNow, imposeDay, code, epiTitle);
                else
                    addToTbExtracted(imposeDay, code, epiTitle, isNarrowing);

                // The second entry joins epiDay, clearDay and speep: "30", "2" and "5" give
                // "30日MT解条2ｸﾘｱ5日".
                epiTitle = epiDay + "日MT解条" + clearDay + "ｸﾘｱ" + speep + "日";

                if (mode == ExtractMode.AutoList)
                    updateWithComment(dtNow, imposeDay, code, epiTitle);
                else
                    addToTbExtracted(imposeDay, code, epiTitle, isNarrowing);
            }

            // ここから増担保規制銘柄
            htmlText1 = "";
            // The second table is searched in the text saved after the first table, so a missing
            // first table never reaches this point.
            if (Tool.parseText(ref htmlText2, "<table class=", "</table>", ref htmlText1) == false)
                return count;

            htmlText = htmlText1;
            while (true)
            {
                // 取りだし
                string code = "";
                // Three cells per row. standardDay supplies the day of the "MT増担保解除" title and
                // must parse as a date, or the row is skipped.
                if (Tool.parseText(ref htmlText, "' >", "<", ref code) == false)
                    break;
                string imposeDay = "";
                if (Tool.parseText(ref htmlText, "')\" >", "</td>", ref imposeDay) == false)
                    break;
                string standardDay = "";
                if (Tool.parseText(ref htmlText, "'>", "</td>", ref standardDay) == false)
                    break;

                count++;

                // 判定処理
                DateTime valueDt = DateTime.MinValue;
                try
                {
                    valueDt = DateTime.Parse(standardDay);
                }
                catch
                {
                    continue;
                }
                string epiTitle = valueDt.Day.ToString("00") + "日" + "MT増担保解除";

                if (mode == ExtractMode.AutoList)
                    updateWithComment(dtNow, imposeDay, code, epiTitle);
                else
                    addToTbExtracted(imposeDay, code, epiTitle, isNarrowing);
            }

            return count;
        }

        // ストップ高値安値
        public int readTradersStop(ExtractMode mode, DateTime dtNow, bool isNarrowing)
        {
            int count = 0;

            // http://www.traders.co.jp/domestic_stocks/domestic_market/stop_price/stop_price.asp
            printStatus("Traders's Web ストップ高安銘柄一覧");

            string urlStr = "http://www.traders.co.jp/domestic_stocks/domestic_market/stop_price/stop_price.asp";
            // Decoded as Shift_JIS. A failed fetch or any missing date marker returns 0.
            string htmlText = Tool.httpGet(urlStr, Encoding.GetEncoding("Shift_JIS"));
            if (htmlText == null)
                return count;

            // <font size="3" color="#FFFFFF"><b>2/25/木</b></font>
            if (Tool.skipText(ref htmlText, "<font size=\"3\" color=\"#FFFFFF\"><b>", "/") == false)
                return count;
            // 年の取り出し
            if (Tool.skipText(ref htmlText, "/", "/") == false)
                return count;
            // ２月２５日
            string epiDay = "";
            // Three slash-delimited steps move through the header date. The part read here becomes
            // epiDay, and "日ST" is appended to it.
            if (Tool.parseText(ref htmlText, "/", "<", ref epiDay) == false)// </th><th>30日
                return count;
            epiDay += "日ST";

            // ここからストップ安銘柄一覧
            string htmlText2 = htmlText;

            // ここからストップ高銘柄一覧
            string htmlText1 = "";
            // htmlText2 is a copy taken before this cut, so the stop-low block below is searched
            // from the same point even though htmlText is replaced by the stop-high block.
            if (Tool.parseText(ref htmlText, "<!-- ストップ高銘柄ここから -->", "<!-- ストップ高銘柄ここまで -->", ref htmlText1) == false)
                return count;
            htmlText = htmlText1;

            // テーブル繰り返し
            while (true)
            {
                //  <a href="http://www.traders.co.jp/domestic_stocks/news/company_news/company_news_list.asp?FLG=0&SC=1593"
                //target="link"><font size="3" class="t_company">ＪＱ未上場</font></a></font></th><td align="center"><font size="2">

                // 取りだし
                string code = "";
                // The code is the SC= query value of the company link, up to the closing quote.
                if (Tool.parseText(ref htmlText, "FLG=0&SC=", "\"", ref code) == false)
                    break;
                Tool.skipText(ref htmlText, "font size=\"2\"", "");

                // Two font-size markers are passed, and the name is the text of the next element.
                Tool.skipText(ref htmlText, "font size=\"2\"", "");
                string name = "";
                if (Tool.parseText(ref htmlText, ">", "<", ref name) == false)
                    break;

                // align="right"><font size="2">390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<td", ">");
                // align="right"><font size="2">390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<td", ">");
                // ><font size="2">390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<td", ">");
                // ><font size="2">390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<td", ">");
                // >390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<", "");
                // A row with an empty or "-" cell is skipped without being counted. Commas are
                // removed before int.Parse, so "390,000" gives 390000.
                string sellOrder = "";
                if (Tool.parseText(ref htmlText, ">", "<", ref sellOrder) == false)
                    break;
                if (sellOrder == "")
                    continue;
                if (sellOrder == "-")
                    continue;
                sellOrder = sellOrder.Replace(",", "");
                int sellOrderInt = int.Parse(sellOrder);

                // <td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "align=", ">");
                // ><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<", "");
                string dekidaka = "";
                // The volume cell follows the same empty and "-" rules as the order cell before
                // it.
                if (Tool.parseText(ref htmlText, ">", "<", ref dekidaka) == false)
                    break;
                if (dekidaka == "")
                    continue;
                if (dekidaka == "-")
                    continue;
                dekidaka = dekidaka.Replace(",", "");
                int dekidakaInt = int.Parse(dekidaka);

                // Only rows with both numbers reach this count.
                count++;// 実際に採用する数

                int per = 0;
                // A zero volume leaves per at 0. With 390000 and 61164, per is 39000000 / 61164 =
                // 637 by integer division.
                if (0 < dekidakaInt)
                    per = (sellOrderInt * 100) / dekidakaInt;
                // Thousands are truncated, so the title is epiDay + "高、買残390千、出来高61千、637％".
                string code1 = epiDay + "高、買残" + (sellOrderInt / 1000) + "千、出来高" + (dekidakaInt / 1000) + "千、" + per + "％";

                //// 寄付決定時のストップ安となった銘柄はリストアップされますので、参考程度としてください。

                if (mode == ExtractMode.AutoList)
                    updateWithComment(dtNow, code, name, code1);
                else
                    addToTbExtracted(code, name, code1, isNarrowing);
            }

            // ここまでストップ高銘柄一覧
            htmlText1 = "";
            // The stop-low block is read from the saved copy with the same cell walk as above.
            if (Tool.parseText(ref htmlText2, "<!-- ストップ安銘柄ここから -->", "<!-- ストップ安銘柄ここまで -->", ref htmlText1) == false)
                return count;
            htmlText = htmlText1;

            // テーブル繰り返し
            while (true)
            {
                //  <a href="http://www.traders.co.jp/domestic_stocks/news/company_news/company_news_list.asp?FLG=0&SC=1593"
                //target="link"><font size="3" class="t_company">ＪＱ未上場</font></a></font></th><td align="center"><font size="2">

                // 取りだし
                string code = "";
                if (Tool.parseText(ref htmlText, "FLG=0&SC=", "\"", ref code) == false)
                    break;
                Tool.skipText(ref htmlText, "font size=\"2\"", "");
                Tool.skipText(ref htmlText, "font size=\"2\"", "");
                string name = "";
                if (Tool.parseText(ref htmlText, ">", "<", ref name) == false)
                    break;

                // align="right"><font size="2">390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<td", ">");
                // align="right"><font size="2">390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<td", ">");
                // ><font size="2">390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<td", ">");
                // ><font size="2">390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<td", ">");
                // >390,000</font></td><td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<", "");
                string buyOrder = "";
                if (Tool.parseText(ref htmlText, ">", "<", ref buyOrder) == false)
                    break;
                if (buyOrder == "")
                    continue;
                if (buyOrder == "-")
                    continue;
                buyOrder = buyOrder.Replace(",", "");
                int buyOrderInt = int.Parse(buyOrder);

                // <td align="right"><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "align=", ">");
                // ><font size="2">61,164</font></td><td align="right"><font size="2">12</font></td>
                Tool.skipText(ref htmlText, "<", "");
                string dekidaka = "";
                if (Tool.parseText(ref htmlText, ">", "<", ref dekidaka) == false)
                    break;
                if (dekidaka == "")
                    continue;
                if (dekidaka == "-")
                    continue;
                dekidaka = dekidaka.Replace(",", "");
                int dekidakaInt = int.Parse(dekidaka);

                count++;// 実際に採用する数

                int per = 0;
                if (0 < dekidakaInt)
                    per = (buyOrderInt * 100) / dekidakaInt;
                // Same arithmetic as the stop-high title, labelled 安 and 売残.
                string code1 = epiDay + "安、売残" + (buyOrderInt / 1000) + "千、出来高" + (dekidakaInt / 1000) + "千、" + per + "％";

                //// 寄付決定時のストップ高となった銘柄はリストアップされますので、参考程度としてください。

                if (mode == ExtractMode.AutoList)
                    updateWithComment(dtNow, code, name, code1);
                else
                    addToTbExtracted(code, name, code1, isNarrowing);
            }

            return count;
        }

        // 松井証券
        public int readMatsuiOneday(ExtractMode mode, DateTime dtNow, bool isNarrowing)
        {
            int count = 0;

            printStatus("松井証券 一日信用空売り");

            string urlStr = "http://www.matsui.co.jp/service/d_margin/d_margin_list.csv";
            // The CSV is decoded as Shift_JIS. A failed fetch returns 0.
            string htmlText = Tool.httpGet(urlStr, Encoding.GetEncoding("shift_jis"));
            if (htmlText == null)
                return count;

            while (true)
            {
                // 次の空売りまで待つ
                string code = "";
                // A record starts after a line feed, so text before the first line feed is never
                // read as a record. The first field is code and the second is market.
                if (Tool.parseText(ref htmlText, "\n", ",", ref code) == false)
                    break;

                string market = "";
                if (Tool.parseText(ref htmlText, ",", ",", ref market) == false)
                    break;

                count++;

                string div = "";
                // The rest of the line, up to the carriage return, is div. AutoList receives both
                // the raw and the trimmed form.
                Tool.parseText(ref htmlText, ",", "\r", ref div);
                string div1 = div.Trim();

                if (mode == ExtractMode.AutoList)
                    updateWithComment(dtNow, code, market, div, div1);
                else
                    addToTbExtracted(code, market, div1, isNarrowing);
            }

            return count;
        }

        // 仕手株研究所
        public int readShitekabuKen(ExtractMode mode, DateTime dtNow, string dtStr, bool isNarrowing, ref string logText)
        {
            int count = 0; // 取得数のリターン値

            // Pages for one date are numbered from 1. Up to 100 are tried, stopping at the first
            // one that fails to load, shows the error marker or has no title.
            for (int page = 1; page <= 100; page++)
            {
                // http://winlife.main.jp/co20160106-1.html
                string urlStr = "http://winlife.main.jp/co" + dtStr + "-" + page + ".html";
                string htmlText = Tool.httpGet(urlStr, Encoding.GetEncoding("Shift_JIS"), 3);

                // エラーページ判定
                if (htmlText == null || 0 < htmlText.IndexOf("dt class=\"ERR_TXT\""))
                    break;

                // タイトルからコードを取得する<title>株探からのおしらせ3568エイジス&…</title>
                string titleStr = "";
                if (Tool.parseText(ref htmlText, "<title>", "</title>", ref titleStr) == false)
                    break;

                // org is a copy taken after the title is read. The first fallback moves htmlText,
                // and the second fallback must scan the page again from this point.
                string org = htmlText;

                // 取得タイトル
                string titleStr2 = titleStr;
                string code = "";
                // 銘柄から取得を試みる
                Tool.parseText(ref titleStr2, "(", ")", ref code);
                // A code must be a four-digit number: code2 / 1000 has to be 1 to 9, so 3568
                // passes while 123 and 10000 fail. Non-numeric text throws and clears code.
                try
                {
                    int code2 = int.Parse(code);
                    if (code2 / 1000 < 1 || 10 <= code2 / 1000)
                        code = "";
                }
                catch
                {
                    code = "";
                }

                // 4桁の数字が取れないときは、リンク先のURLで再チャレンジ
                if (code == "")
                {
                    // First fallback: up to 15 links to the same site are tried, and the first
                    // whose file name is a four-digit number is used.
                    for (int i = 1; i <= 15; i++)
                    {
                        code = "";
                        if (Tool.parseText(ref htmlText, "http://winlife.main.jp/", ".html", ref code) == false)
                            break;
                        try
                        {
                            int code2 = int.Parse(code);
                            if (code2 / 1000 < 1 || 10 <= code2 / 1000)
                                code = "";
                            else
                                break;
                        }
                        catch
                        {
                            code = "";
                        }
                    }
                }
                if (code == "")
                {
                    // Second fallback: up to 15 links whose file name starts with ipo, taking the
                    // text after "ipo" as the candidate.
                    for (int i = 1; i <= 15; i++)
                    {
                        code = "";
                        if (Tool.parseText(ref org, "http://winlife.main.jp/ipo", ".html", ref code) == false)
                            break;
                        try
                        {
                            int code2 = int.Parse(code);
                            if (code2 / 1000 < 1 || 10 <= code2 / 1000)
                                code = "";
                            else
                                break;
                        }
                        catch
                        {
                            code = "";
                        }
                    }
                }
                // A page with no code is logged and skipped without being counted, and paging
                // continues with the next page.
                printStatus("仕手株研究所：" + urlStr + " ," + code + "," + titleStr);
                if (code == "")
                    continue;

                // タイトル
                string title1 = dtStr.Substring(6) + "日" + "KJ" + titleStr;

                // dtStr is yyyyMMdd, so Substring(6) is the two-digit day: day "06" and page title
                // T give "06日KJ" + T. An empty string fills the second argument.
                if (mode == ExtractMode.AutoList)
                    updateWithComment(dtNow, code, "", title1);
                else
                    addToTbExtracted(code, "", title1, isNarrowing);

                count++;
            }

            return count;
        }

        // 仕手株研究所
        public int readShitekabuKenForDays(ExtractMode mode, DateTime dtNow, bool isNarrowing, ref string logText)
        {
            int days1 = 5;
            for (int i = 0; i < days1; i++)
            {
                // The dates run from DtNow back four days; dtNow is only passed on as the row time
                // stamp.
                DateTime dt1 = DtNow.AddDays(-1 * i);

                string dtStr = dt1.ToString("yyyyMMdd");
                int count = readShitekabuKen(mode, dtNow, dtStr, isNarrowing, ref logText);
                // Each day's count goes into logText, even when it is 0.
                logText += "C 仕手株研究所" + dt1.ToString("yyyy/MM/dd") + " = " + count + "件\r\n";// *C 仕手株研究所20160107 = 0件
            }

            // Always returns 0; the per-day totals reach the caller only through logText.
            return 0;
        }

        public void readShitekabuKen(DateTime dtNow, ref string logText)
        {
            // Auto-list entry point: runs the five-day scan with narrowing off.
            readShitekabuKenForDays(ExtractMode.AutoList, dtNow, false, ref logText);
        }
    }
}
