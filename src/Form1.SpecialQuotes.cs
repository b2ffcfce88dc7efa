/*
 * Builds and mails the special-sell quote report, scrapes ranking and special-quote pages into
 * in-memory stock tables, and turns quote histories into text and HTML bar rows. kehaiCheck drives
 * each scraping pass: it resets per-pass fields on the TokuHt entries, fetches pages and hands
 * them to yorimaeParse (pre-open) or kehaiParse (intraday), which merge rows keyed by stock code.
 * It then folds the pass's prices into buyPriceHist and recounts consecutive one-step moves.
 * readUpList40 feeds Cfg.latestUpBestList, which kehaiParse reads to tag rows. TokuHt,
 * TokuHtKeepAll, TokuHt844 and Cfg.latestTokuItem carry state from one pass to the next. The
 * KehaiHist helpers append records, compare the latest record against the first one and format
 * rows with percentBar.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;

namespace CheckStock

{
    public partial class Form1 : System.Windows.Forms.Form
    {
        //  ****************************
        //  特売り気配レポートを出力する
        //  ****************************
        bool reportSellTokuStocks(bool isYorimae, bool isDebug)
        {        
            // The report file is removed before anything else, so a pass that finds nothing does
            // not leave the previous report behind.
            string repFilename = @"report/rep_toku_nopre.html";
            System.IO.File.Delete(repFilename);

            // The wait form is hidden again just before the return; no branch in between returns
            // early.
            FrmWaitShow();

            bool anyNewStocks = false;
            System.IO.File.Delete(repFilename);

            // These buffers are filled through ref by the overload below; the empty starting
            // values matter because the AB mail is only sent when sSellTextTitleAB is still
            // non-empty afterwards.
            string sSellText = "";
            string sSellText2 = "";
            string sSellText2Mail = "";
            DateTime msellToku = DateTime.MinValue;
            string sSellTextAB = "";
            string sSellTextTitleAB = "";
            string sSellTextTitleABAS = "";

            // The overload returns true when there is something to report, and its ref outputs
            // supply the mail body, the subject summary and the separate AB body and title.
            if(reportSellTokuStocks(ItemHt, ItemUcHt, 1, "l", isYorimae, isDebug, ref sSellText, ref sSellText2, ref msellToku, ref sSellText2Mail, ref sSellTextAB, ref sSellTextTitleABAS, ref sSellTextTitleAB ))
            {
                // The plain-text body is wrapped in pre tags so its line breaks and column spacing
                // survive in the HTML mail.
                string sSellText3 = "<pre>\r\n" + sSellText + sSellText2 + "</pre>\r\n";
                // Integer division truncates and Length counts characters, so a 2,500-character
                // body reports 2 and anything under 1,024 characters reports 0.
                int mailSize = (sSellText3.Length/1024);
                printStatus(PrintMode.Nml, "特別売り気配レポート長＝" + mailSize + "Kバイト");

                // Reports of 1000K or more are not mailed, and the old report file is deleted.
                if( mailSize < 1000 )
                {
                    // メールの件名に「AB」を入れるかどうか
                    string mailTitleKaiban = "";
                    // Either marker in the AB text sets the same "AB" tag; that tag only appears
                    // in the subject of the second, ABAS mail.
                    if(0 <= sSellTextAB.IndexOf("★値幅到達"))
                    {
                        mailTitleKaiban = "AB";
                    }
                    else if(0 <= sSellTextAB.IndexOf("【気配推移】"))
                    {
                        mailTitleKaiban = "AB";
                    }

                    // メール件名に「Ｓ安」を入れるかどうか
                    string mailTitleSyasougan = "";
                    // The marker is searched only in the AB text, but the resulting tag goes into
                    // the subjects of both mails.
                    string syasougaYobidashiSign = "【Ｓ安";
                    if(0 <= sSellTextAB.IndexOf(syasougaYobidashiSign))               
                        mailTitleSyasougan = "Ｓ安";

                    // The subject's mode word is the only place where the pre-open and intraday
                    // runs differ in this method.
                    string tokuMode = "特売り";
                    if(isYorimae)
                        tokuMode = "寄前売り気配";
                    // Subject layout: header text box, optional Ｓ安 tag, mode word, "＠",
                    // DatetimeForMail, then the one-line summary from sSellText2Mail.
                    sendHtmlMail(
                        tbEmergeMailSubjectHeader.Text + mailTitleSyasougan + tokuMode + "＠" + DatetimeForMail + " " + sSellText2Mail, sSellText3, null);

                    // The file is deleted before addFileToTop, so the helper never starts from the
                    // previous pass's file.
                    System.IO.File.Delete(@"report/rep_selltoku.html");
                    Tool.addFileToTop(@"report/rep_selltoku.html", sSellText3);

                    // sSellText3 is reused for the AB body, which is why the main report was saved
                    // to disk before this point.
                    if(sSellTextTitleAB != "")
                    {
                        sSellText3 = "<pre>\r\n" + sSellTextAB + sSellTextTitleABAS + "</pre>\r\n";
                        // This overload passes an extra recipient argument before the body.
                        sendHtmlMail(
                            tbEmergeMailSubjectHeader.Text + "【ABAS】" + mailTitleSyasougan + tokuMode + mailTitleKaiban + "＠" + DatetimeForMail + " " + sSellTextTitleAB,
                            "stock.alert@mail.example",
                            sSellText3, null);

                        System.IO.File.Delete(@"report/rep_selltokuAB.html");
                        Tool.addFileToTop(@"report/rep_selltokuAB.html", sSellText3);
                    }

                    // autoLocateStocks runs only after the mails were sent, that is, only when the
                    // report stayed under the size limit.
                    autoLocateStocks();

                    anyNewStocks = true;
                }
                else
                {
                    // In the oversize branch no mail is sent and the main report file is removed;
                    // the AB file is left untouched.
                    printStatus(PrintMode.Attn, "メール量が" + mailSize + "KBと1000KBより多いため、メール送信を中止します。");
                    System.IO.File.Delete(@"report/rep_selltoku.html");
                }
            }
            else
            {
                // When nothing was found, only the main report file is removed; any earlier AB
                // file stays on disk.
                printStatus(PrintMode.Attn, "特別売り気配はありませんでした。");
                System.IO.File.Delete(@"report/rep_selltoku.html");
                anyNewStocks = false;
            }

            FrmWaitHide();

            // True only when the overload found something and the body was under 1000K.
            return anyNewStocks;
        }

        //  ****************************
        //  値上がり率１～４０のパース
        //  ****************************
        int readUpList40(string htmlTxt)
        {
            // Returns the number of ranking rows read from one page; it also adds every code
            // rising 10% or more to Cfg.latestUpBestList.
            int nReadRows = 0;

            // Moves past the ranking header; the return value is ignored, so a page without it is
            // parsed from the start.
            Tool.skipText(ref htmlTxt, "write_rankingtype(", "");

            string sCode = "";
            string sName = "";
            
            // Each row begins at the "tp_kabu_kakaku" marker, and the loop ends when no further
            // marker is found. Every parseText call advances htmlTxt through ref, so the calls
            // must follow the column order of the page.
            while(true)
            {
                if(! Tool.skipText(ref htmlTxt, "tp_kabu_kakaku", ""))
                    break;

                //　コードと銘柄名
                Tool.parseText(ref htmlTxt, "QCODE=", "/", ref sCode);
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sName);

                // 現在値
                string sBuySell = "";
                // The first nowrap cell after the name is read and thrown away so that the next
                // call lands on the following cell.
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sBuySell);
                sBuySell = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sBuySell);

                // 前日比
                string sYoda = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sYoda);
                try
                {
                    double dYoda = double.Parse(sYoda);
                }
                catch(Exception e1)
                {}

                // ％
                sBuySell = "";
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sBuySell);
                sBuySell = "";
                Tool.parseText(ref htmlTxt, "red>", "<", ref sBuySell);

                string sRichi = "";
                // The rate is the text between the red colour tag and "%<", for example "12.3" for
                // a 12.3% rise.
                Tool.parseText(ref htmlTxt, "#ff0000\">", "%<", ref sRichi);

                // This parse is not guarded, so a missing or non-numeric rate throws out of the
                // whole page parse.
                double dRichi = double.Parse(sRichi);

                // 売買高
                Tool.parseText(ref htmlTxt, "nowrap>", "<", ref sBuySell);
                try
                {
                    double dBaibaiDaka = double.Parse(sBuySell);
                }
                catch(Exception e1)
                {}

                // Membership is a substring test on the comma-separated list, and the list is
                // never cleared here, so it keeps growing across calls. Example: a rate of 12.5
                // for code 6501 with an empty list makes the list "6501,".
                if(dRichi >= 10 && (0 > Cfg.latestUpBestList.IndexOf(sCode)))
                {
                    Cfg.latestUpBestList += sCode + ",";
                }

                // Every row is counted, including rows below 10%.
                nReadRows++;
            }

            return nReadRows;
        }

        
        //  **********************
        //  値上がり率ランキング
        //  **********************
        void searchUpBestStock()
        {
            // 松井の【信用】値上がり率上位１－４０位

            {   
                // First ranking page, offset 0, decoded as Shift_JIS.
                string htmlTxt = Tool.httpGet("http://qweb8.qhit.net/matsui/"+getRealMatsuiMyCode()+"/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F01&REFINDEX=-DYRP&KEY1=T&TARGET96=DYRP&GO_BEFORE=&BEFORE=0",  System.Text.Encoding.GetEncoding("Shift_JIS"));

                // A null result is treated as a bad My code: the text box is cleared and repainted
                // at once with Refresh.
                if(htmlTxt != null)
                {
                    // HTMLテキストを解析して配列やハッシュテーブルに貯める
                    int nItems = readUpList40(htmlTxt);

                    printStatus("値上がり率１～２０位を" + nItems +"件、読み込みました。");
                }
                else 
                {
                    printStatus(PrintMode.Err, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    tbMatsuiMyCode.Text = "";
                    tbMatsuiMyCode.Refresh();
                }
            }

            {   
                // F=template%2Ftp%5Frank%5F01
                string htmlTxt = Tool.httpGet("http://qweb8.qhit.net/matsui/"+getRealMatsuiMyCode()+"/qzweb/qsearch.exe?F=template%2Ftp%5Frank%5F01&REFINDEX=-DYRP&KEY1=T&TARGET96=DYRP&GO_BEFORE=&BEFORE=20",  System.Text.Encoding.GetEncoding("Shift_JIS"));

                if(htmlTxt != null)
                {
                    // HTMLテキストを解析して配列やハッシュテーブルに貯める
                    int nItems = readUpList40(htmlTxt);

                    printStatus("値上がり率２１～４０位を" + nItems +"件、読み込みました。");
                }
                else 
                {
                    printStatus(PrintMode.Err, "松井証券のＭｙコードが誤っている可能性があります。Ｍｙコードをクリアしました。");
                    tbMatsuiMyCode.Text = "";
                    tbMatsuiMyCode.Refresh();
                }
            }
        }


        /// <summary>
        /// Parses one intraday special-quote page, merging rows into htToku by code. The first row
        /// becomes the new latestKehaiItem, and reachPrev is set when a row equals the previous
        /// pass's first row. Returns the number of rows processed before that point, excluded rows
        /// included.
        /// </summary>
        int kehaiParse(string htmlText, ref string latestKehaiItem, ref bool reachPrev, ref Hashtable htToku, bool isBuy)
        {

            // まず、10:03より前かどうかの判断をする
            DateTime dt10_03 = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,10,03,00);
            // The span is negative before 10:03 today; its sign later chooses which up-rank label
            // a row gets.
            TimeSpan ts = DateTime.Now - dt10_03;

            Tool.skipText(ref htmlText, "気配</th>", "");

            bool isFirstItem = true;
            
            // The caller's value is kept as the stop marker because latestKehaiItem is overwritten
            // by this page's first row.
            string latestKehaiItemPrev = latestKehaiItem;

            int nItems = 0;
            while(true)
            {
                // doPush only blocks creating new entries; an existing entry for an excluded code
                // is still updated below.
                bool doPush = true;

                string sCode = "";
                // The loop ends when no further QCODE is found, so an empty page returns 0.
                if(! Tool.parseText(ref htmlText, "QCODE=", "/", ref sCode))
                    break;

                // 会社名
                string sCom = "";
                Tool.parseText(ref htmlText, "nowrap>", "<", ref sCom);
                sCom = sCom.Trim();

                // 方向
                string sBuySellTokuNehaba = "";
                Tool.parseText(ref htmlText, "nowrap>", "<", ref sBuySellTokuNehaba);

                // 価格
                string sPrice = "";
                Tool.parseText(ref htmlText, "right\">", "<", ref sPrice);

                // 時間
                string sTime = "";
                // The time is read from the text in parentheses and is expected as "HH:mm".
                Tool.parseText(ref htmlText, ">(", ")", ref sTime);

                // Rows stamped 09:00 are not added as new entries.
                if(sTime == "09:00")
                {
                    printStatus(sCode + "," + sCom + ":時間09:00の銘柄は除外します。");
                    doPush = false;
                }

                // ETFは除外
                int iCode = int.Parse(sCode);
                if( 2021 <= iCode && iCode <= 2047)
                {
                    printStatus(sCode + "," + sCom + ":2021～2047でしたので除外します。");
                    doPush = false;
                }

                // REITは除外
                if( 1300 <= iCode && iCode <= 1699)
                {
                    printStatus(sCode + "," + sCom + ":1300～1699でしたので除外します。");
                    doPush = false;
                }

                // 値上がり率上位に入っていた銘柄には印を付ける（除外はしない）
                string worn10pcnt = "";
                // Both checks read the same list; only the label differs. Example: at 09:30 the
                // span is -33 minutes, so a listed code is tagged "昨日10%UP".
                if(ts.TotalMinutes < 0 && 0 <= Cfg.latestUpBestList.IndexOf(sCode))
                {
                    printStatus(sCode + "," + sCom + ":昨日の値上がり率１０％に入っていましたが除外しません。");
                    worn10pcnt = "昨日10%UP";
                }
                if(0 <= ts.TotalMinutes && 0 <= Cfg.latestUpBestList.IndexOf(sCode))
                {
                    printStatus(sCode + "," + sCom + ":今日の値上がり率１０％に入っていたが除外しません。");
                    worn10pcnt = "今日10%UP";
                }

                // A time without a colon makes the index throw; the parsed time is placed on
                // today's date.
                string[] sStrHi = sTime.Split(':');
                int iHour, iMin;
                iHour = int.Parse(sStrHi[0]);
                iMin = int.Parse(sStrHi[1]);
                DateTime sTimeDt = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,iHour,iMin,00);

                // The five fields joined together make up the row identity that is compared
                // against the previous pass's first row.
                string hozon = sCode + "," + sCom  + "," + sBuySellTokuNehaba + "," + sPrice + "," + sTime;

                //　前回読み込み分まで達したら終了
                if(hozon == latestKehaiItemPrev)
                {
                    reachPrev = true;
                    break;
                }
                
                // 最初の行を最新の読み込み位置として保存する
                if(isFirstItem)
                {
                    isFirstItem = false;
                    latestKehaiItem = hozon;
                }

                bool exists = false;
                // Entries are keyed by code, so this scan matches at most one entry.
                foreach (StockToku item in htToku.Values)
                {
                    if(item.sCode == sCode)
                    {
                        exists = true;

                        item.tokuPrice = double.Parse(sPrice);
                        
                        // Prices are appended in the order the rows appear on the page.
                        item._buyPriceHistInBulk = item._buyPriceHistInBulk + " " + double.Parse(sPrice);
                        
                        // 回数を更新する
                        item.nToku++;
                        
                        // isFirstTime was set true for every entry at the start of kehaiCheck, so
                        // lastTime becomes the time of this code's first row seen in the pass.
                        if(item.isFirstTime)
                        {
                            item.isFirstTime = false;
                            item.lastTime = sTimeDt;
                        }
                        // firstTime only moves earlier. Example: firstTime 10:15 and a row at
                        // 10:05 give a difference of +10 minutes, so firstTime becomes 10:05 and
                        // firstTimeTokuPrice becomes the row's price.
                        if((item.firstTime - sTimeDt).TotalMinutes > 0)
                        {
                            item.firstTime = sTimeDt;
                            item.firstTimeTokuPrice = item.tokuPrice;
                        }
                        // The tag is overwritten on every sighting and can be cleared back to "".
                        item.str10pcnt = worn10pcnt;
                    }
                }

                if(doPush == true)
                {
                    if(exists == false)
                    {
                        StockToku temp = new StockToku();
                        temp.sCode = sCode;
                        temp.sName = sCom;
                        temp.tokuPrice = double.Parse(sPrice);
                        temp.nToku = 1;
                        temp.nContinueNehaba = 0;
                        temp._buyPriceHistInBulk = temp.tokuPrice.ToString();
                        // A new entry starts with isFirstTime false, so later rows in the same
                        // pass do not reset its lastTime.
                        temp.isFirstTime = false;
                        temp.firstTime = sTimeDt;
                        temp.lastTime = sTimeDt;
                        temp.firstTimeTokuPrice = temp.tokuPrice;
                        
                        temp.str10pcnt = worn10pcnt;

                        // The one-day flag is true only when holder data exists and marks the
                        // stock as a one-day sell.
                        StockHolder sh = Tool.getStockHolderNew(sCode);
                        if(sh != null && sh.isOneDaySell)
                        {
                            temp.isMatsuiOneday = true;
                        }
                        else
                        {
                            temp.isMatsuiOneday = false;
                        }

                        // Hashtable.Add throws on a duplicate key; the exists check above prevents
                        // that as long as keys equal sCode.
                        htToku.Add(sCode, temp);
                    }
                }

                nItems++;
            }

            return nItems;
        }


        // 寄り前気配の銘柄を読む
        int yorimaeParse(string htmlText, ref Hashtable htToku, bool isBuy)
        {
            // Parses one pre-open ranking page into htToku. Unlike kehaiParse, excluded codes are
            // skipped with continue, so they are not counted and a page holding only excluded rows
            // returns 0.
            Tool.skipText(ref htmlText, "寄り前最良", "");

            int nItems = 0;
            while(true)
            {
                // Rows begin at "baikai_for_rank"; a missing marker or code ends the loop.
                if(! Tool.skipText(ref htmlText, "baikai_for_rank", ""))
                    break;

                // コード
                string sCode = "";
                if(! Tool.parseText(ref htmlText, ");\">", "<", ref sCode))
                    break;

                // 会社名
                string sCom = "";
                Tool.parseText(ref htmlText, "float:left\">", "<", ref sCom);
                sCom = sCom.Trim();

                // 現在値
                string sPrice = "";
                Tool.parseText(ref htmlText, "nowrap>", "<", ref sPrice);

                // 前日比記号
                Tool.skipText(ref htmlText, "font color=", "");

                // 前日比率
                string sHikaku = "";
                Tool.parseText(ref htmlText, ">", "%<", ref sHikaku);

                // 寄気配
                string sRichi = "";
                // The pre-open quote cell, not the current price, becomes tokuPrice and
                // yorimaePrice.
                Tool.parseText(ref htmlText, "nowrap>", "<", ref sRichi);

                // 時間
                string sTime = "";
                // Skips to the time cell's align attribute before reading the "HH:mm" text.
                Tool.skipText(ref htmlText, "align=", "nowrap");
                Tool.parseText(ref htmlText, ">", "<", ref sTime);

                // ETFは除外
                int iCode = int.Parse(sCode);
                if( 2021 <= iCode && iCode <= 2047)
                {
                    printStatus(sCode + "," + sCom + ":2021～2047でしたので除外します。");
                    continue;
                }

                // REITは除外
                if( 1300 <= iCode && iCode <= 1699)
                {
                    printStatus(sCode + "," + sCom + ":1300～1699でしたので除外します。");
                    continue;
                }

                string[] sStrHi = sTime.Split(':');
                int iHour, iMin;
                iHour = int.Parse(sStrHi[0]);
                iMin = int.Parse(sStrHi[1]);
                DateTime sTimeDt = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,iHour,iMin,00);

                bool exists = false;
                foreach (StockToku item in htToku.Values)
                {
                    if(item.sCode == sCode)
                    {
                        exists = true;
                        item.tokuPrice = double.Parse(sRichi);
                        item.yorimaePrice = item.tokuPrice;

                        // Pre-open prices are put at the front of the pass history, whereas
                        // kehaiParse appends to the end.
                        item._buyPriceHistInBulk = double.Parse(sRichi) + " " + item._buyPriceHistInBulk;
                
                        // 回数を更新する
                        item.nToku++;
                        if(item.isFirstTime)
                        {
                            item.isFirstTime = false;
                            item.lastTime = sTimeDt;
                        }
                        if((item.firstTime - sTimeDt).TotalMinutes > 0)
                        {
                            item.firstTime = sTimeDt;
                            item.firstTimeTokuPrice = item.tokuPrice;
                        }
                    }
                }

                // New pre-open entries get no up-rank tag, and the 09:00 filter does not apply
                // here.
                if(exists == false)
                {
                    StockToku temp = new StockToku();
                    temp.sCode = sCode;
                    temp.sName = sCom;
                    temp.tokuPrice = double.Parse(sRichi);
                    temp.yorimaePrice = temp.tokuPrice;
                    temp.nToku = 1;
                    temp.nContinueNehaba = 0;
                    temp.isFirstTime = false;
                    temp.firstTime = sTimeDt;
                    temp.lastTime = sTimeDt;
                    temp.firstTimeTokuPrice = temp.tokuPrice;
                    
                    StockHolder sh = Tool.getStockHolderNew(sCode);
                    if(sh != null && sh.isOneDaySell)
                    {
                        temp.isMatsuiOneday = true;
                    }
                    else
                    {
                        temp.isMatsuiOneday = false;
                    }

                    htToku.Add(sCode, temp);
                }


                nItems++;
            }

            return nItems;
        }


        void kehaiCheckYorimae()
        {
            kehaiCheck(true, 0, 0);
        }
        void kehaiCheckZaraba(int startPage, int maxPages)
        {
            kehaiCheck(false, startPage, maxPages);
        }

        /// <summary>
        /// Runs one scraping pass. Pre-open mode reads two ranking pages; intraday mode reads
        /// maxPages pages starting at startPage. In both modes the pass's prices are then folded
        /// into each entry's history.
        /// </summary>
        void kehaiCheck(bool isYorimae, int startPage, int maxPages)
        {
            BaseTime = DateTime.Now;

            // Entries still flagged isFirstTime after parsing were not seen in this pass; the bulk
            // history is cleared so it holds only this pass's prices.
            foreach (StockToku item in TokuHt.Values)
            {
                item.isFirstTime = true;

                // 一括取得用気配履歴は初期化する
                item._buyPriceHistInBulk = "";
            }
            
            if(isYorimae)
            {
                // 午前か午後か判定する
                BeforeOrAfterNoon = DateTime.Now.ToString("tt");
         
                // Offsets 0 and 20, that is, two pages of 20 rows.
                for(int p = 0; p < 40; p += 20)
                {
                    // 寄り前気配ページ
                    string url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp_rank_05&REFINDEX=&KEY1=T&KEY2=%82P%95%94&KEY3=&TARGET95=&TARGET96=&TARGET97=&GO_BEFORE=&BEFORE=" + p;
                    if(BeforeOrAfterNoon == "午後")
                        url = url.Replace("Ftp_rank_05","Ftp_rank_06");

                    printStatus(url);

                    // html記事情報を取得して、パースするのに適した形で渡す
                    string htmlText = Tool.httpGet(url,  System.Text.Encoding.GetEncoding("Shift_JIS"));

                    if(htmlText != null)
                    {
                        // HTMLテキストを解析して配列やハッシュテーブルに貯める
                        int nItems = yorimaeParse(htmlText, ref TokuHt, true);
                        if(nItems == 0)
                            break;
                    }
                }

                // 一日全銘柄に対しては寄り前の明細をチェックできるように、別テーブルに格納する
                List<string> removedFirstTimeKeys = new List<string>();
                foreach (StockToku item in TokuHt.Values)
                {
                    // The Hashtable indexer returns null for a missing key, so new codes are added
                    // here.
                    if(TokuHtKeepAll[item.sCode] == null)
                    {
                        TokuHtKeepAll.Add(item.sCode, item);
                    }
                    else
                    {
                        // An entry with nToku 1 is first seen in this pass, so it takes over the
                        // pre-open history kept on the object stored earlier.
                        if(item.nToku == 1)
                        {
                            StockToku prevItem = (StockToku)TokuHtKeepAll[item.sCode];
                            item.yorimaeHist = prevItem.yorimaeHist;
                            
                        }
                            
                        // The table now holds the same object as TokuHt, so later updates show in
                        // both.
                        TokuHtKeepAll[item.sCode] = item;
                    }

                    // Codes not seen in this pass are collected and removed after the loop,
                    // because removing from the table while enumerating its Values would throw.
                    if(item.isFirstTime)
                    {
                        removedFirstTimeKeys.Add(item.sCode);
                        continue;
                    }
                }
                foreach(string key in removedFirstTimeKeys)
                {
                    TokuHt.Remove(key);
                }


                // 現在時刻が8時44分55秒までの場合、TokuHt844にコピーする
                DateTime t_844_55 = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,8,44,55);
                // Up to 08:44:55 the snapshot is rebuilt on every pass, so the last pass before
                // the cutoff is the one that sticks.
                if(DateTime.Now <= t_844_55)
                {
                    TokuHt844.Clear();
                    foreach (StockToku item in TokuHt.Values)
                    {
                        // The snapshot uses separate objects holding only code and price, so later
                        // passes do not change them.
                        StockToku snap = new StockToku();
                        snap.sCode = item.sCode;
                        snap.tokuPrice = item.tokuPrice;
                        TokuHt844.Add(item.sCode, snap);
                    }
                }
                else
                {
                    // それ以降は、8時44分55秒時点の寄前気配を記録する
                    foreach (StockToku item in TokuHt.Values)
                    {
                        // After the cutoff, each entry gets the price recorded at the snapshot;
                        // codes missing from the snapshot keep their previous yorimaePrice844.
                        StockToku item844 = (StockToku)TokuHt844[item.sCode];
                        if(item844 != null)
                        {
                            item.yorimaePrice844 = item844.tokuPrice;
                        }
                    }
                }
            }
            else
            {
                // Every page in this pass is compared against the same stop row from the previous
                // pass.
                string prevKehaiItem = Cfg.latestTokuItem;
                // Example: startPage 1 and maxPages 2 request offsets 20 and 40.
                for(int p = 20 * startPage; p < 20 * (startPage + maxPages); p += 20)
                {
                    string url = "http://qweb8.qhit.net/matsui/" + getRealMatsuiMyCode() + "/qzweb/qsearch.exe?F=template%2Ftp%5Ftokubetsukehai%5F02&KEY1=T&GO_BEFORE=&BEFORE=" + p;

                    printStatus(url);

                    // html記事情報を取得して、パースするのに適した形で渡す
                    string htmlText = Tool.httpGet(url,  System.Text.Encoding.GetEncoding("Shift_JIS"));

                    if(htmlText != null)
                    {
                        // HTMLテキストを解析して配列やハッシュテーブルに貯める
                        string latestKehaiItem = prevKehaiItem;
                        bool reachPrev = false;
                        int nItems = kehaiParse(htmlText, ref latestKehaiItem, ref reachPrev, ref TokuHt, true);
                        // Only offset 0 updates the stored stop row, so a pass that starts after
                        // the first page never changes it.
                        if(p == 0)
                            Cfg.latestTokuItem = latestKehaiItem;
                        // Paging ends on an empty page or once the previous pass's top row is
                        // reached on any page.
                        if(nItems == 0 || reachPrev)
                            break;
                    }
                }
            }

            foreach (StockToku item in TokuHt.Values)
            {
                if(item._buyPriceHistInBulk != "")
                    item.buyPriceHist = item._buyPriceHistInBulk + " " + item.buyPriceHist;
                item._buyPriceHistInBulk = "";
                // Empty strings from doubled spaces end the scan at the "" check.
                string[] temp2 = item.buyPriceHist.Trim().Split(' ');

                // 連続気配値の計算
                double px = double.MinValue;
                bool isFirstLoop = true;
                bool isContinue = false;
                foreach(string num in temp2)
                {
                    // 終端
                    if(num == "")
                        break;

                    // sa is the previous value minus the current one, and ar is the tick size at
                    // the current price. The count rises only when sa equals ar exactly as a
                    // double; equal neighbours are skipped.
                    double sa = px - double.Parse(num);
                    double ar = Tool.getPricehStep(double.Parse(num));

                    // ひとつ前と同じ値の場合は連続としては数えない
                    if(sa != 0)
                    {
                        // Example with a tick of 1 and history "100 99 98": 100 resets the count
                        // to 0, 99 gives sa 1 so the count is 1 and isContinue is set, and 98
                        // makes it 2.
                        if(sa == ar)
                            item.nContinueNehaba++;
                        else
                            item.nContinueNehaba = 0;

                        // １個目が特別売り気配だった時は、何もしない
                        if(isFirstLoop && px != double.MinValue)
                        {
                            // ２個目からは、１つ前から気配を下げた時に連続としてカウントスタートである
                            if(0 < item.nContinueNehaba)
                                isContinue = true;

                            isFirstLoop = false;
                        }

                    }
                    px = double.Parse(num);
                }

                // If the first change after the first value was not a one-tick drop, the count is
                // zeroed even if later steps matched. Example: "98 99 100" ends at 0.
                if(isContinue == false)
                {
                    item.nContinueNehaba = 0;
                }

                // Writes two status lines per entry: a summary with counts and times, then the
                // full history.
                string st = item.sCode + "," + item.sName + ",気配値=" + item.tokuPrice + ",出現=" + item.nToku + "回,連続=" + item.nContinueNehaba + "回,"+ item.firstTime.ToShortTimeString() + "⇒" + item.lastTime.ToShortTimeString() +"\r\n";
                printStatus(st);
                st = item.sCode + "," + item.sName + ",履歴=" + item.buyPriceHist + "\r\n";
                printStatus(st);
            }      

            printStatus("特別気配サイトデータ取得終了");
        }      

        //  ************************
        //  与謝安指数を計算する
        //  ************************
        bool calcYowaiSellBuyIndex(ref StockToku si, string kehaiNonBuyReason, ref bool isGoodYowaBuy, ref bool isGoodYowaSell)
        {
            // Never changed below, so the method always returns false; the results come back
            // through the two ref flags.
            bool useAssetInfo = false;

            isGoodYowaBuy = false;
            isGoodYowaSell = false;
            
            // ある可能性の方のみだけ算詮する
            if(0 <= kehaiNonBuyReason.IndexOf("決算系"))
            {
                // ifisWeatherCode is only called when the reason text contains "決算系"; otherwise
                // the entry keeps its earlier value.
                si.ifisWeather = ifisWeatherCode(si.sCode);
            }

            double fL = si.marketCap;
            // 時価総額  ⇒ 時価総額 x 比率

            StockHolder sh = Tool.getStockHolderNew(si.sCode);
            if(sh != null)
            {
                // Market cap scaled by the float ratio in percent. Example: 500 with a ratio of 20
                // gives 100.
                fL =(si.marketCap * sh.floatRatio / 100);
            }

            int rateBuyPossible = 7;
            int rateSellPossible1 = 4;

            int seriesRank = -1;
            int seriesMsec = -1;
            Tool.getStopData(si.sCode, ref seriesRank, ref seriesMsec);
            
            isGoodYowaBuy = false;
            // Buy flag: the type is not "貸", and either seriesRank is at least 7 or the reason
            // contains "決算系" with ifisWeather at least 2.
            if(  si.sType != "貸" && ((rateBuyPossible <= seriesRank) || 
                 (0 <= kehaiNonBuyReason.IndexOf("決算系") && 2 <= si.ifisWeather ))
            )
            {
                isGoodYowaBuy = true;
            }

            isGoodYowaSell = false;

           bool sellStocksEnough = false;
            
            // Enough stock to sell needs type "貸" with fL ≥ 70, or the one-day flag with fL ≥ 30.
            if(si.sType == "貸" && 70 <= fL)
                sellStocksEnough = true;

            if(si.isMatsuiOneday && 30 <= fL)
                sellStocksEnough = true;

            bool sellShoukinEnough = false;

            // seriesRank ≤ 4 is also met by its initial -1 if getStopData leaves it unchanged.
            if(seriesRank <= rateSellPossible1 && 0 <= kehaiNonBuyReason.IndexOf("決算系") && si.ifisWeather == 1)
                sellShoukinEnough = true;

            
            isGoodYowaSell = false;
            if(sellStocksEnough && sellShoukinEnough)
                isGoodYowaSell = true;

            return useAssetInfo;
        }

        //  ********************
        //  気配履歴データの追加
        //  ********************
        bool addKehaiHist(ref List<KehaiHist> khaiHist, DateTime dt, double sellStocks, double price, double buyStocks)
        {
            bool isFictitious = false;
            int fictitiousLevel = 0;
            // In DebugMode the stored volumes are replaced with fixed values and ten extra records
            // are added.
            if(DebugMode)
            {
                isFictitious = true;
                fictitiousLevel = 1;
            }

            KehaiHist rec = new KehaiHist();
            rec.dt = dt;
            rec.sellStocks = sellStocks;
            rec.price = price;
            rec.buyStocks = buyStocks;

            if(isFictitious)
            {
                if(fictitiousLevel==1)
                {
                    rec.sellStocks = 100;
                    rec.buyStocks = 200;
                    rec.price = price;
                }
                else if(fictitiousLevel==2)
                {
                    rec.buyStocks = 100;
                    rec.sellStocks = 200;
                    rec.price = price;
                }
            }

            // 売買株数が両方0の時は、同じ時刻・価格のデータを重複して追加しない
            if(sellStocks==0 && buyStocks==0)
            {
                bool exists = false;
                foreach (KehaiHist a in khaiHist)
                {
                    if(a.dt==rec.dt && a.price==rec.price)
                    {
                        exists = true;
                    }
                }

                if(!exists)
                {
                    khaiHist.Add(rec);
                }
            }
            else
            {
                khaiHist.Add(rec);
            }


            // Adds ten records at the same time with prices rising 0% to 9%. Example, i=0 in
            // DebugMode: price unchanged, sell 102, buy 198; i=9: price ×1.09, sell 120, buy 180.
            if(fictitiousLevel==1)
            {
                if(rec.sellStocks == 0)
                    rec.sellStocks = rec.buyStocks * 0.5;

                for(int i = 0; i < 10; i++)
                {

                    rec = new KehaiHist();

                    rec.dt = dt;

                    double hirituS = Rand.NextDouble() + 0.5;
                    rec.sellStocks = buyStocks * 0.5 * hirituS;

                    
                    rec.price = price * (100+i) / 100;

                    double hirituB = Rand.NextDouble() + 0.5;
                    rec.buyStocks = buyStocks * hirituB;

                    if(isFictitious)
                    {
                        rec.sellStocks = 100 + (2 * (i+1));
                        rec.buyStocks = 200 - (2 * (i+1));
                    }

                    khaiHist.Add(rec);
                }
            }

            if(fictitiousLevel==2)
            {
                if(rec.buyStocks == 0)
                    rec.buyStocks = rec.sellStocks * 0.5;

                for(int i = 0; i < 10; i++)
                {
                    rec = new KehaiHist();

                    rec.dt = dt;

                    double hirituB = Rand.NextDouble() + 0.5;
                    rec.buyStocks = sellStocks * 0.5 * hirituB;

                    rec.price = price = price * (100 - i) / 100;

                    double hirituS = Rand.NextDouble() + 0.5;
                    rec.sellStocks = sellStocks * hirituS;

                    if(isFictitious)
                    {
                        rec.buyStocks = 100 + (2 * (i+1));
                        rec.sellStocks = 200 - (2 * (i+1));
                    }

                    khaiHist.Add(rec);
                }
            }

            // Always returns true.
            return true;
        }

        /// <summary>
        /// Last record's buy volume as a percent of the first record's buy volume; an empty list
        /// gives 0 and a zero first value is treated as 1. Example: 40 then 50 gives 125.
        /// </summary>
        double kehaiHistLatestBuyStocksPercent(List<KehaiHist> khaiHist)
        {
            double ret = 0;
            if(0 < khaiHist.Count)
            {
                double before = khaiHist[0].buyStocks;
                if(before == 0 )
                    before = 1; 
            
                ret = khaiHist[khaiHist.Count-1].buyStocks * 100 / before;
            }
            return ret;
        }

        /// <summary>
        /// Same calculation as above for the sell side.
        /// </summary>
        double kehaiHistLatestSellStocksPercent(List<KehaiHist> khaiHist)
        {
            double ret = 0;
            if(0 < khaiHist.Count)
            {
                double before = khaiHist[0].sellStocks;
                if(before == 0 )
                    before = 1; 
            
                ret = khaiHist[khaiHist.Count-1].sellStocks * 100 / before;
            }
            return ret;
        }

        /// <summary>
        /// Compares within the last record only: sell as a percent of buy. Example: sell 30 and buy
        /// 60 give 50.
        /// </summary>
        double kehaiHistLatestSellBuyPercent(List<KehaiHist> khaiHist)
        {
            double ret = 0;
            if(0 < khaiHist.Count)
            {
                double before = khaiHist[khaiHist.Count-1].buyStocks;
                if(before == 0 )
                    before = 1; 
            
                ret = khaiHist[khaiHist.Count-1].sellStocks * 100 / before;
            }
            return ret;
        }

        /// <summary>
        /// The left loop checks thresholds from center−steps×leftNSteps up to center and adds "="
        /// for each one the value reaches. A value below the lowest threshold gives "↓" alone. The
        /// right loop adds "+" per step above center, with "↑" for the last step. Example (108,
        /// 100, 4, 25, 25): 26 "=" then "++".
        /// </summary>
        string percentBar(double value, double center, double steps, double leftNSteps, double rightNSteps)
        {
            string ret = "";

            for(int i = 0; i <= leftNSteps; i++)
            {
                double val = center - (steps * leftNSteps) + (steps * i);

                if(i == 0 && value < val)
                {
                    ret  = "↓";
                }
                else if(val <= value)
                {
                    ret  += "=";
                }
            }

            for(int i = 1; i <= rightNSteps; i++)
            {
                double val = center + (steps * i);

                if(i == rightNSteps && val <= value)
                {
                    ret  += "↑";
                }
                else if(val <= value)
                {
                    ret  += "+";
                }
            }

            return ret;
        }

        string yorimaeHistString(List<KehaiHist> yorimaeHist, double yestPrice, bool isSellToku)
        {
            string ret = "";

            string sText = "<table  border=0 style=\"font-size:8px;\">";
            sText += "<tr><td>---</td>" +
                "<td align=center>0←　　　　　　　　100　　　　　　　　→100</td></tr>";

            // A value of 1000 reaches every threshold, so this row prints the full-scale ruler: 26
            // "=", 24 "+" and "↑".
            sText += "<tr><td>---</td><td>" + percentBar(1000, 100, 4, 25, 25) + "</td></tr>";

                foreach (KehaiHist e in yorimaeHist)
                {
                    // Maps the price to a position where 100 is yesterday's price and each
                    // getPriceWidth band above it adds 100. Example: with yestPrice 1000, a width
                    // of 150 and price 1075, the result is 50+100=150.
                    int risi2 = (int)((100*(e.price - yestPrice))/Tool.getPriceWidth((int)yestPrice) + 100);

                    sText = sText + "<tr><td>" + e.dt.ToString("HH:mm") + ", " + e.price  + "円</td><td>" + percentBar(risi2, 100, 4, 25, 25) + "</td></tr>";
                    
                }                    

            sText +="</table>";

            ret = ret + "\r\n" + sText + "\r\n";

            return ret;
        }

        /// <summary>
        /// Produces one text line per record, then two HTML bar tables: sell and buy volumes as a
        /// percent of the first record, and a sell/buy deal ratio centred on 50. sUnit is not read.
        /// </summary>
        string kehaiHistString(List<KehaiHist> khaiHist, int sUnit, bool isSellToku)
        {
            string ret = "";

            double before = -1;
            double beforeBuyStocks = -1;

            int good1 = 50;
            int good2 = 75;

            ret += "青：5万≦買気、103%＜買気推移、売買比率≦50%\r\n";
            ret += "赤：130%＜売気推移 買気≦1.5万、買気推移＜97%、75%≦売買比率\r\n";

            {
                string sText = "<table  border=0 style=\"font-size:8px;\">";
                sText += "<tr><td>---</td>" +
                    "<td align=left>60←100　　　　　　　→340</td>" +
                    "<td align=center>44←　　　　100　　　→156</td></tr>";

                sText += "<tr><td>---</td><td>" + percentBar(300, 100, 10, 4, 24) + "</td><td>" + percentBar(300, 100, 4, 14, 14) + "</td></tr>";

                string sText2 = "<table  border=0 style=\"font-size:8px;\">";
                sText2 += "<tr><td>---</td>" +
                    "<td align=center>0←　　　　　　　　　50　　　　　　　　→100</td></tr>";
            
                sText2 += "<tr><td>---</td><td>" + percentBar(1000, 50, 2, 25, 25) + "</td></tr>";

            
                foreach (KehaiHist e in khaiHist)
                {
                    double sellStocks = e.sellStocks;
                    double buyStocks = e.buyStocks;
        
                    // The first record's volumes become the fixed baselines, using -1 as the "not
                    // yet set" sentinel and 1 in place of zero. Example: a first sell of 200 and a
                    // current sell of 300 give right 150, which is shaded red as above 130.
                    if(before < 0)
                        before = sellStocks;
                    if(before == 0 )
                        before = 1; 
            
                    if(beforeBuyStocks < 0)
                        beforeBuyStocks = buyStocks;
                    if(beforeBuyStocks == 0 )
                        beforeBuyStocks = 1; 

                    int right = (int)(sellStocks * 100 / before);
                    int right2 = (int)(buyStocks * 100 / beforeBuyStocks);

                    int dealRatio = 0;
                    // For sell specials the ratio is buy over sell, otherwise sell over buy; a
                    // zero divisor counts as 1.
                    if(isSellToku)
                    {
                        double a1 = e.sellStocks;
                        if(e.sellStocks == 0)
                            a1 = 1;
                        dealRatio = (int)((e.buyStocks * 100 / a1));
                    }
                    else
                    {
                        double a2 = e.buyStocks;
                        if(e.buyStocks == 0)
                            a2 = 1;
                        dealRatio = (int)(e.sellStocks * 100 / a2);
                    }

                    string color1 = "";
                    string color1End = "";
                
                    string color1Call = "";
                    string color1CallEnd = "";
                    // The cut-offs 50 and 15 correspond to the legend's 5万 and 1.5万 when volumes
                    // are in thousands; at 15 or below the buy trend bar is also drawn in red
                    // text.
                    if(50 <= buyStocks)
                    {
                        color1 = "<span style=\"background-color: #00FFFF\">";
                        color1End = "</span>";                    
                    }
                    else if(buyStocks <= 15)
                    {
                        color1 = "<span style=\"background-color: #FFA0A0\">";
                        color1End = "</span>";

                        color1Call = "<span style=\"color: #FF0000\">";
                        color1CallEnd = "</span>";
                    }

                    string color2 = "";
                    string color2End = "";
                
                    if(103 < right2)
                    {
                        color2 = "<span style=\"background-color: #00FFFF\">";
                        color2End = "</span>";
                    }

                    if(right2 < 97)
                    {
                        color2 = "<span style=\"background-color: #FFA0A0\">";
                        color2End = "</span>";
                    }

                    string color4 = "";
                    string color4End = "";
                    // Ratios at or below 50 are shaded blue, at or above 75 red, and anything in
                    // between yellow.
                    if(dealRatio <= good1)
                    {
                        color4 = "<span style=\"background-color: #00FFFF\">";
                        color4End = "</span>";
                    }
                    else if(good2 <= dealRatio )
                    {
                        color4 = "<span style=\"background-color: #FFA0A0\">";
                        color4End = "</span>";
                    }
                    else
                    {
                        color4 = "<span style=\"background-color: #FFFF00\">";
                        color4End = "</span>";
                    }

                    string color3 = "";
                    string color3End = "";

                    if(130 < right)
                    {
                        color3 = "<span style=\"background-color: #FFA0A0\">";
                        color3End = "</span>";
                    }

                    sText += "<tr><td>" + e.price + "円</td><td>" + color3 + percentBar(right, 100, 10, 4, 24) + color3End + "</td><td>" + color2 + color1Call + percentBar(right2, 100, 4, 14, 14) + color1CallEnd + color2End + "</td></tr>";
                    sText2 += "<tr><td>" + e.price + "円</td><td>" + color4 + percentBar(dealRatio, 50, 2, 25, 25) + color4End + "</td></tr>";
                    
                    ret = ret + e.dt.ToString("HH:mm") + ", " + e.price  + "円, " + (int)sellStocks + "千(" + color3 + right + color3End + "%), " + color1 + (int)buyStocks + color1End + "千(" + color2 + right2 + color2End + "%), 比" + color4 + dealRatio + color4End + "%\r\n";
                }                    

                sText +="</table>";
                sText2 +="</table>";

                ret = ret + "\r\n" + sText + "\r\n" + sText2;
            }

            return ret;
        }

        // s = 25 e = 27 のとき s=25, 26だけ対象に計算 (==なら1回)
        bool calcKehaiHistAveHighLow(List<KehaiHist> khaiHist, int startI, int endI, ref double buyStocksAve, ref double sbrAve, ref double sbrHigh, ref double sbrLow, ref double sbrLast2, ref double sbrLast1)
        {
            double before = -1;
            double beforeBuyStocks = -1;

            if(khaiHist.Count == 0)
            {
                return false;
            }
            
            // The single-record case does not set sbrLast1 or sbrLast2, so they keep the caller's
            // values.
            if(startI == endI)
            {
                KehaiHist e = khaiHist[startI];

                double buyer = e.buyStocks;
                if(e.buyStocks == 0)
                    buyer = 1;

                double dealRatio = e.sellStocks * 100 / buyer;

                buyStocksAve = e.buyStocks;
                sbrAve = dealRatio;
                sbrHigh = dealRatio;
                sbrLow = dealRatio;
            }
            else
            {

                sbrAve = 0;
                buyStocksAve = 0;
                sbrHigh = double.MinValue;
                sbrLow = double.MaxValue;
                for(int i = startI; i < endI; i++)
                {
                    KehaiHist e = khaiHist[i];

                    double sellStocks = e.sellStocks;
                    double buyStocks = e.buyStocks;
        
                    if(before < 0)
                        before = sellStocks;
                    if(before == 0 )
                        before = 1; 
            
                    if(beforeBuyStocks < 0)
                        beforeBuyStocks = buyStocks;
                    if(beforeBuyStocks == 0 )
                        beforeBuyStocks = 1; 

                    // 表示用の比率だが、売買で見るのは外部売買の比率だけで十分。表示する売り価格の比率を表示しても混乱するだけ
                    int right = (int)(sellStocks * 100 / before);
                    int right2 = (int)(buyStocks * 100 / beforeBuyStocks);


                    double buyer = buyStocks;
                    if(buyStocks == 0)
                        buyer = 1;

                    // A zero buy volume counts as 1, so a record with sell 5 and buy 0 gives a
                    // ratio of 500.
                    double dealRatio = sellStocks * 100 / buyer;

                    buyStocksAve += e.buyStocks;
                    sbrAve += dealRatio;
                    if(sbrHigh < dealRatio)
                        sbrHigh = dealRatio;
                    if(dealRatio < sbrLow)
                        sbrLow = dealRatio;

                    // After the loop, sbrLast1 holds the final record's ratio and sbrLast2 the one
                    // before it.
                    sbrLast2 = sbrLast1;
                    sbrLast1 = dealRatio;
                }

                // Example: ratios 50 and 80 over startI 0 and endI 2 give an average of 65, high
                // 80, low 50, last1 80 and last2 50.
                sbrAve = sbrAve / (endI - startI);
                buyStocksAve = buyStocksAve / (endI - startI);
            }

            return true;
        }
    }

}
