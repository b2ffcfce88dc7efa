/*
 * Sets up the main window at startup and keeps it in step with the saved settings. Form1_Load
 * checks the launch arguments and the license, reports the client state to a server, then copies
 * every saved Config value into its control. It also loads the cached stock tables from binary
 * files and starts tmrLoad. The first tmrLoad tick runs tmrLoadFirstMethod for the heavier data
 * loading and the day-change reset. Later ticks reload per-day data and press the start button
 * once the scheduled start time has passed. getLastMarketOpenDay caches a scraped market date for
 * an hour, and saveUiItemToSItem copies one stock row's controls back into its StockItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Xml.Serialization;

namespace CheckStock
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns the last market-open day as that date at 08:50. The date comes from a web page
        /// at most once per hour; calls in between return the cached
        /// ReturnDateFor_getLastMarketOpenDay. If the fetch or parsing throws, the exception is
        /// swallowed and DateTime.MinValue is returned.
        /// </summary>
        private DateTime getLastMarketOpenDay()
        {
            // CheckDateFor_getLastMarketOpenDay holds the start of the hour of the last fetch. For
            // example, if it is 10:00:00, a call at 10:59 gives 0.98 hours and uses the cache, and
            // a call at 11:00 fetches again.
            TimeSpan ts = DateTime.Now - CheckDateFor_getLastMarketOpenDay;
            DateTime retDt = DateTime.MinValue;

            //最終今日日を見るのも少し高くつくので１時間おきに確認
            if (1.0 <= ts.TotalHours)
            {

                try
                {
                    // The check time is rounded down to the whole hour and stored before the
                    // network call. So even a failed fetch is not retried until the next hour
                    // begins.
                    CheckDateFor_getLastMarketOpenDay = new DateTime(
                        DateTime.Now.Year,
                        DateTime.Now.Month,
                        DateTime.Now.Day,
                        DateTime.Now.Hour,
                        0, 0);

                    string cgi = "http://kabutan.jp/tansaku/?mode=2_0427";
                    string content = Tool.httpGet(cgi, Encoding.GetEncoding("utf-8"));
                    // The page is first cut down to the text after the date block marker. Then
                    // year, month and day are read in order, each one starting where the previous
                    // marker ended, so the three parseText calls must stay in this order.
                    Tool.skipText(ref content, "<div class=\"meigara_count\">", "");
                    string year = "";
                    Tool.parseText(ref content, "<li>", "年", ref year);
                    string month = "";
                    Tool.parseText(ref content, "年", "月", ref month);
                    string day = "";
                    Tool.parseText(ref content, "月", "日", ref day);

                    //落ちている場合は、市場開場日の計算に戻す。
                    if (content == "")
                    {
                        // Fallback when no page content is left: Tool.marketOpenDay fills its
                        // three ref arguments from the local clock, and only tkdt is used here for
                        // the date.
                        DateTime dt = DateTime.Now;
                        DateTime tkdt = DateTime.Now;
                        DateTime marketEnd = DateTime.Now;
                        Tool.marketOpenDay(ref dt, ref tkdt, ref marketEnd);
                        retDt = new DateTime(tkdt.Year, tkdt.Month, tkdt.Day, 8, 50, 0);

                    }
                    else
                    {
                        // Int32.Parse throws on a non-numeric or empty piece. The catch below then
                        // leaves the cached return date unchanged.
                        retDt = new DateTime(Int32.Parse(year), Int32.Parse(month), Int32.Parse(day), 8, 50, 0);
                    }

                    // Stored only after a successful fetch or fallback; this is the value that
                    // cached calls within the same hour return.
                    ReturnDateFor_getLastMarketOpenDay = retDt;

                }
                catch { }
            }
            else
            {
                retDt = ReturnDateFor_getLastMarketOpenDay;
            }

            return retDt;
        }

        /// <summary>
        /// Places the wait form either at the user's saved screen coordinates or over the main
        /// window, then shows and repaints both forms at once.
        /// </summary>
        private void FrmWaitShow()
        {
            if (ckbxChangeWaitFormPos.Checked)
            {
                // NumericUpDown values are decimal and are truncated to int pixel positions.
                FrmWait.Top = (int)nudChangeWaitFormY.Value;
                FrmWait.Left = (int)nudChangeWaitFormX.Value;
            }
            else
            {
                FrmWait.Top = this.Top;
                // Moves the wait form three fifths of the free width to the right. For a
                // 1000-pixel-wide main form and a 300-pixel wait form, that is (700 * 3) / 5 = 420
                // pixels from the main form's left edge.
                FrmWait.Left = this.Left + (this.Width - FrmWait.Width) * 3 / 5;
            }

            FrmWait.Show();
            FrmWait.Refresh();
            this.Refresh();
        }
        /// <summary>
        /// Leaves the wait form hidden, then repaints it and the main form.
        /// </summary>
        private void FrmWaitHide()
        {
            FrmWait.Hide();
            FrmWait.Show();
            FrmWait.Hide();
            FrmWait.Refresh();
            this.Refresh();
        }

        /// <summary>
        /// Startup handler. The order matters: the license check must pass before anything else
        /// loads; Cfg must be read before any control is filled from it; and tmrLoad is started
        /// last so the heavier loading runs on its first tick.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Without launch arguments the app shows a notice and quits. IsApplicationExit is set
            // before Application.Exit so other code can tell the exit was intended.
            if (!IsThereArgs)
            {
                MessageBox.Show("このアプリケーションを直接起動することは出来ません。");
                IsApplicationExit = true;
                Application.Exit();
                return;
            }

            // The master settings file supplies the agreement text. That text is handed to the
            // license check and, for key level 2, shown in tbAgreement.
            ConfigAppForAsfMaster = SyneVio.ConfigApp.ReadFile("latest.xml");

            //リビジョンがあがらないと、使用条件が変更できないように、合意文面をリビジョン単位で管理
            if (!SyneVio.SyneVio.checkLicense(SyneVio.SyneVio.Version, ConfigAppForAsfMaster._agreement, ref CnfApp, ref TimeSpanAfter1stUse))
            {
                Application.Exit();
                return;
            }

            string url = "http://info.example/cgi-bin/atf-info.cgi?sv=" + SyneVio.SyneVio.Version.ToString();
            url += "&utm=" + CnfApp.userId;

            // k is the key level and selects the title suffixes below: 0 means trial or
            // unlicensed, 1 means licensed, and 2 means licensed with administrator rights, which
            // also keeps tabPage7.
            int k = SyneVio.SyneVio.isGoodRLicenseKey(CnfApp.lcsKey);
            if (CnfApp.lcsKey == "LICENSE_KEY_PLACEHOLDER")
            {
                WelnovoOnly = true;
                cbbxDuration.Text = "60";
            }

            string sral = "";
            // Only a key of exactly 14 characters contributes a serial part: seven characters
            // starting at index 4, that is positions 4 to 10. Any other length sends an empty lk
            // value in the URL.
            if (CnfApp.lcsKey.Length == 14)
            {
                sral = CnfApp.lcsKey.Substring(4, 7);
            }

            if (ExecuteMode == ExeMode.Share)
            {
                if (k == 0)
                {
                    // The cast to int truncates toward zero. With a 30-day limit, 29.6 days used
                    // gives 0 and 30.5 days gives (int)(-0.5) = 0, so "expired" appears only once
                    // the result reaches -1.
                    int remains = (int)(SyneVio.SyneVio.LmitDaysForUse - TimeSpanAfter1stUse.TotalDays);
                    if (0 <= remains)
                    {
                        this.Text += " (試用中・・・後" + remains + "日試用できます)";
                    }
                    else
                    {
                        this.Text += " (試用期限が切れました)";
                    }
                }
                else if (k == 1)
                {
                    this.Text += " (ライセンス済)";
                }
                else if (k == 2)
                {
                    this.Text += " (ライセンス済、管理者)";
                }

                // The st flag tells the two execution modes apart in the status request: 1 here
                // and 0 for LiteFree.
                url += "&st=1" + "&lk=" + sral;
            }

            if (ExecuteMode == ExeMode.LiteFree)
            {
                // Same remaining-days rule as the Share mode. Here, past the limit, the title
                // reports the 100-item cap on the watch list instead of an expiry.
                int remains = (int)(SyneVio.SyneVio.LmitDaysForUse - TimeSpanAfter1stUse.TotalDays);
                if (0 <= remains)
                {
                    this.Text += " (後" + remains + "日で監視リストの上限が100件となります)";
                }
                else
                {
                    this.Text += " (ライトフリー版では監視リストの上限が100件となります)";
                }

                if (k == 2)
                {
                    this.Text += " (管理者)";
                }

                url += "&st=0" + "&lk=" + sral;
            }


            // Long working directories are shortened to "..." plus their last 20 characters so the
            // title stays readable. A 35-character path keeps characters 15 to 34.
            string sCurDir = System.IO.Directory.GetCurrentDirectory();
            if (20 < sCurDir.Length)
            {
                sCurDir = "..." + sCurDir.Substring(sCurDir.Length - 20);
            }
            this.Text += "  " + sCurDir;

            printStatus("");
            printStatus("■■■■■開始■■■■■■" + this.Text);


            //3rd.0 : 正常時はnull
            string errStr1 = Tool.httpGet(url, Encoding.GetEncoding("shift_jis"));
            // The marker has to be found after position 0, so a reply that starts with it does not
            // set IsAtfServerStopMsg.
            if (errStr1 != null && 0 < errStr1.IndexOf("VP-REP=2"))
            {
                IsAtfServerStopMsg = true;
            }

            // tabPage7 is removed from the tab control for every level except 2. Level 2 instead
            // gets the agreement and release notes, plus the current two-digit year and month.
            if (k != 2)
            {
                tabControl1.Controls.Remove(tabPage7);
            }
            else
            {
                tbAgreement.WordWrap = true;
                tbRelNote.WordWrap = true;

                // Multiline TextBox controls need CRLF to break lines, so the bare LF from the XML
                // is widened first.
                tbAgreement.Text = ConfigAppForAsfMaster._agreement.Replace("\n", "\r\n");
                tbRelNote.Text = ConfigAppForAsfMaster._relNote.Replace("\n", "\r\n");


                tbLcsY.Text = DateTime.Now.ToString("yy");
                tbLcsM.Text = DateTime.Now.ToString("MM");
            }


            //2nd.0
            cbbxOrder.Items.Clear();
            // The index of each entry is what the sort code sees through cbbxOrder. Inserting in
            // the middle shifts the meaning of every later index.
            cbbxOrder.Items.AddRange(new object[] {
				"本日騰順",
				"本日落順",
				"1日前騰順",
				"1日前落順",
				"2日前騰順",
				"2日前落順",
				"3日前騰順",
				"3日前落順",
				"4日前騰順",
				"4日前落順",
				"5日前騰順",
				"5日前落順",
				"PER順",
				"PBR順",
				"利回り順",
				"信用倍率順",
				"ﾎﾞﾗﾃｨﾘﾃｨ５日平均順",
				"出来高貸株残高率順",
				"信用買い残順",
				"新規登録順",
				"検出順",
				"決算発表予定日順",
				"Web抽出リスト記載順",
				"マイリスト記載順",
				"選択メモ記載順",
				"場中騰順(1日)",
				"場中落順(1日)",
				"場中騰順(2日)",
				"場中落順(2日)",
				"場中騰順(3日)",
				"場中落順(3日)",
				"場中騰順(3日幅比)",
				"場中落順(3日幅比)",
				"3日内GU順",
				"3日内GD順",
				"約定回数順"});
            cbbxOrder.Text = "本日騰順";

            if (StockratioHiddenMode)
            {
                // These two sort keys are appended after the fixed list, so they exist only in
                // hidden mode and do not move the other indices.
                cbbxOrder.Items.Add("浮動株買売残差率順");
                cbbxOrder.Items.Add("非特定株買売残差率順");
            }

            // Reads Items[0], so cbbxFilter must already have at least one item from the designer,
            // or this line throws.
            cbbxFilter.Text = (string)cbbxFilter.Items[0];

            gbEmerging.Visible = true;//VisiBugger

            //Debugコンボ
            cbbxDebug.Visible = false;
            wbExtract.Visible = false;//全銘柄掲示板
            cbbxDuration.Visible = false;
            lblDuration.Visible = false;
            cbbxDuration.Text = "600";
            gpTokuOnlyMode.Visible = false;
            ckbxTokuOnlyMode.Checked = false;
            lbOrigin.SelectedIndex = 0;


            //vv.ooレポートとニュースおよびビューエリア用空白のhtml
            StreamWriter swBlank = new StreamWriter("report/blank.html", false);
            swBlank.Write("");
            swBlank.Close();

            //vv.ootxtからxml
            IsFirstUse = !File.Exists("data/CheckStock.xml");
            // IsFirstUse is captured before readAsfmaster and Config.ReadFile run, so it reflects
            // whether the settings file existed at launch. tmrLoadFirstMethod uses it to trigger
            // the first full build.
            readAsfmaster();
            Cfg = Config.ReadFile("data/CheckStock.xml");
            if (Cfg.lastUsed == DateTime.MinValue)
            {
                // A settings file with no last-used date gets the last market-open day. Because
                // that call can return DateTime.MinValue on failure, the field can stay at
                // MinValue.
                Cfg.lastUsed = getLastMarketOpenDay();
            }


            //vv.oo
            ckbxAutoStart.Checked = Cfg.doAutoStart;

            ckbxUseOsoru.Checked = Cfg.doUseOsoru;
            ckbxUseKabutanTech.Checked = Cfg.doUseKabutanTech;
            ckbxUseKabutan.Checked = Cfg.doUseKabutan;
            ckbxUseKabutanNensyo.Checked = Cfg.doUseKabutanNensyo;
            ckbxUseMatsui.Checked = Cfg.doUseMatsui;
            nudAutoDeleteDays.Value = Cfg.autoDeleteDays;
            tbMatsuiMyCode.Text = Cfg.matsuiMyCode;


            //vvv.00フィルタ条件設定が表示されていなかった対策
            ckbxDoEmail.Checked = Cfg.doEmail;

            ckbxSimpleMail.Checked = Cfg.simpleMail;
            ckbxIncludeAllofMylist.Checked = Cfg.includeAllofMylist;
            ckbxTekijiMail.Checked = Cfg.tekijiMail;

            nudEmergeNumBefore.Value = Cfg.emergeNumBefore;

            ckbxEmergeGyakuhibu.Checked = Cfg.emergeGyakuhibu;
            // SelectedIndex throws if the stored index is outside the combo box's item range, so
            // these Cfg indexes must match the designer lists.
            cbbxEmergePsMagRate.SelectedIndex = Cfg.emergePsMagRate;
            cbbxEmergeReport.SelectedIndex = Cfg.reportType;

            nudEmergeNum.Value = Cfg.emergeNum;
            ckbxNewRegMail.Checked = Cfg.newRegMail;

            ckbxEmergeMail.Checked = Cfg.emergeMail;
            tbEmergeMailSubjectHeader.Text = Cfg.emergeMailSubjectHeader;
            cbbxEmergeMailSort.SelectedIndex = Cfg.emergeMailSort;

            ckbxEmergeAlertWin.Checked = Cfg.emergeSound;
            ucEmergeWav.tbWavPath.Text = Cfg.emergeWav;

            ckbxEmergeOnlyMode.Checked = Cfg.onlyEmergeMode;
            ckbxTokuOnlyMode.Checked = Cfg.tokuOnlyMode;
            cbbxTokuMode.SelectedIndex = Cfg.tokuMode;
            tbTokuExclude.Text = Cfg.tokuExclude;

            //-------------------------------------//
            //--------フィルタ条件の読み込み--------//
            //-------------------------------------//

            ucEmerge1.frm1 = this;
            ucEmerge2.frm1 = this;
            ucEmerge3.frm1 = this;
            ucEmerge4.frm1 = this;
            ucEmerge5.frm1 = this;
            ucEmerge6.frm1 = this;

            // Each of the six filter panels gets a back-reference to this form and its saved
            // state; the six blocks differ only in their numeric suffix.
            ucEmerge1.pbColor.BackColor = Color.FromArgb(Cfg.emargeColor1);
            // A negative V2 index means the setting was never saved in the V2 numbering. In that
            // case the older V1 index is converted through emergeGapIndexV1ToV2, and the peak
            // index is handled the same way.
            if (Cfg.emergeGapIndexV2_1 < 0)
            {
                ucEmerge1.cbbxEmergeGap.SelectedIndex = emergeGapIndexV1ToV2(Cfg.emergeGapIndex1);
            }
            else
            {
                ucEmerge1.cbbxEmergeGap.SelectedIndex = Cfg.emergeGapIndexV2_1;
            }
            if (Cfg.emergePeakIndexV2_1 < 0)
            {
                ucEmerge1.cbbxEmergePeak.SelectedIndex = emergePeakIndexV1ToV2(Cfg.emergePeakIndex1);
            }
            else
            {
                ucEmerge1.cbbxEmergePeak.SelectedIndex = Cfg.emergePeakIndexV2_1;
            }
            ucEmerge1.cbbxEmergeUpDn.SelectedIndex = Cfg.emergeeUpDnIndex1;
            ucEmerge1.cbbxEmergeUpDn2.SelectedIndex = Cfg.emergeUpDn2Index1;
            ucEmerge1.cbbxEmergeHL.SelectedIndex = Cfg.emergeHL1;
            ucEmerge1.ckbxOncePerDay.Checked = Cfg.oncePerDay1;


            ucEmerge2.pbColor.BackColor = Color.FromArgb(Cfg.emargeColor2);
            if (Cfg.emergeGapIndexV2_2 < 0)
            {
                ucEmerge2.cbbxEmergeGap.SelectedIndex = emergeGapIndexV1ToV2(Cfg.emergeGapIndex2);
            }
            else
            {
                ucEmerge2.cbbxEmergeGap.SelectedIndex = Cfg.emergeGapIndexV2_2;
            }
            if (Cfg.emergePeakIndexV2_2 < 0)
            {
                ucEmerge2.cbbxEmergePeak.SelectedIndex = emergePeakIndexV1ToV2(Cfg.emergePeakIndex2);
            }
            else
            {
                ucEmerge2.cbbxEmergePeak.SelectedIndex = Cfg.emergePeakIndexV2_2;
            }
            ucEmerge2.cbbxEmergeUpDn.SelectedIndex = Cfg.emergeeUpDnIndex2;
            ucEmerge2.cbbxEmergeUpDn2.SelectedIndex = Cfg.emergeUpDn2Index2;
            ucEmerge2.cbbxEmergeHL.SelectedIndex = Cfg.emergeHL2;
            ucEmerge2.ckbxOncePerDay.Checked = Cfg.oncePerDay2;


            ucEmerge3.pbColor.BackColor = Color.FromArgb(Cfg.emargeColor3);
            if (Cfg.emergeGapIndexV2_3 < 0)
            {
                ucEmerge3.cbbxEmergeGap.SelectedIndex = emergeGapIndexV1ToV2(Cfg.emergeGapIndex3);
            }
            else
            {
                ucEmerge3.cbbxEmergeGap.SelectedIndex = Cfg.emergeGapIndexV2_3;
            }
            if (Cfg.emergePeakIndexV2_3 < 0)
            {
                ucEmerge3.cbbxEmergePeak.SelectedIndex = emergePeakIndexV1ToV2(Cfg.emergePeakIndex3);
            }
            else
            {
                ucEmerge3.cbbxEmergePeak.SelectedIndex = Cfg.emergePeakIndexV2_3;
            }
            ucEmerge3.cbbxEmergeUpDn.SelectedIndex = Cfg.emergeeUpDnIndex3;
            ucEmerge3.cbbxEmergeUpDn2.SelectedIndex = Cfg.emergeUpDn2Index3;
            ucEmerge3.cbbxEmergeHL.SelectedIndex = Cfg.emergeHL3;
            ucEmerge3.ckbxOncePerDay.Checked = Cfg.oncePerDay3;



            ucEmerge4.pbColor.BackColor = Color.FromArgb(Cfg.emargeColor4);
            if (Cfg.emergeGapIndexV2_4 < 0)
            {
                ucEmerge4.cbbxEmergeGap.SelectedIndex = emergeGapIndexV1ToV2(Cfg.emergeGapIndex4);
            }
            else
            {
                ucEmerge4.cbbxEmergeGap.SelectedIndex = Cfg.emergeGapIndexV2_4;
            }
            if (Cfg.emergePeakIndexV2_4 < 0)
            {
                ucEmerge4.cbbxEmergePeak.SelectedIndex = emergePeakIndexV1ToV2(Cfg.emergePeakIndex4);
            }
            else
            {
                ucEmerge4.cbbxEmergePeak.SelectedIndex = Cfg.emergePeakIndexV2_4;
            }
            ucEmerge4.cbbxEmergeUpDn.SelectedIndex = Cfg.emergeeUpDnIndex4;
            ucEmerge4.cbbxEmergeUpDn2.SelectedIndex = Cfg.emergeUpDn2Index4;
            ucEmerge4.cbbxEmergeHL.SelectedIndex = Cfg.emergeHL4;
            ucEmerge4.ckbxOncePerDay.Checked = Cfg.oncePerDay4;


            ucEmerge5.pbColor.BackColor = Color.FromArgb(Cfg.emargeColor5);
            if (Cfg.emergeGapIndexV2_5 < 0)
            {
                ucEmerge5.cbbxEmergeGap.SelectedIndex = emergeGapIndexV1ToV2(Cfg.emergeGapIndex5);
            }
            else
            {
                ucEmerge5.cbbxEmergeGap.SelectedIndex = Cfg.emergeGapIndexV2_5;
            }
            if (Cfg.emergePeakIndexV2_5 < 0)
            {
                ucEmerge5.cbbxEmergePeak.SelectedIndex = emergePeakIndexV1ToV2(Cfg.emergePeakIndex5);
            }
            else
            {
                ucEmerge5.cbbxEmergePeak.SelectedIndex = Cfg.emergePeakIndexV2_5;
            }
            ucEmerge5.cbbxEmergeUpDn.SelectedIndex = Cfg.emergeeUpDnIndex5;
            ucEmerge5.cbbxEmergeUpDn2.SelectedIndex = Cfg.emergeUpDn2Index5;
            ucEmerge5.cbbxEmergeHL.SelectedIndex = Cfg.emergeHL5;
            ucEmerge5.ckbxOncePerDay.Checked = Cfg.oncePerDay5;


            ucEmerge6.pbColor.BackColor = Color.FromArgb(Cfg.emargeColor6);
            if (Cfg.emergeGapIndexV2_6 < 0)
            {
                ucEmerge6.cbbxEmergeGap.SelectedIndex = emergeGapIndexV1ToV2(Cfg.emergeGapIndex6);
            }
            else
            {
                ucEmerge6.cbbxEmergeGap.SelectedIndex = Cfg.emergeGapIndexV2_6;
            }
            if (Cfg.emergePeakIndexV2_6 < 0)
            {
                ucEmerge6.cbbxEmergePeak.SelectedIndex = emergePeakIndexV1ToV2(Cfg.emergePeakIndex6);
            }
            else
            {
                ucEmerge6.cbbxEmergePeak.SelectedIndex = Cfg.emergePeakIndexV2_6;
            }
            ucEmerge6.cbbxEmergeUpDn.SelectedIndex = Cfg.emergeeUpDnIndex6;
            ucEmerge6.cbbxEmergeUpDn2.SelectedIndex = Cfg.emergeUpDn2Index6;
            ucEmerge6.cbbxEmergeHL.SelectedIndex = Cfg.emergeHL6;
            ucEmerge6.ckbxOncePerDay.Checked = Cfg.oncePerDay6;


            // Called only after every panel's combo boxes are filled, so each panel adjusts a
            // complete set of selections.
            ucEmerge1.changeSelectionForWelnovo();
            ucEmerge2.changeSelectionForWelnovo();
            ucEmerge3.changeSelectionForWelnovo();
            ucEmerge4.changeSelectionForWelnovo();
            ucEmerge5.changeSelectionForWelnovo();
            ucEmerge6.changeSelectionForWelnovo();

            // NumericUpDown.Value throws ArgumentOutOfRangeException outside the control's Minimum
            // and Maximum, so a stored number beyond the designer range stops Load here.
            nudEmergeUpperMC.Value = (decimal)Cfg.emergeUpperMC;
            nudEmergeUpperMCStartMinus.Value = (decimal)Cfg.emergeUpperMCStartMinus;
            nudEmergeUpperMCCurMinus.Value = (decimal)Cfg.emergeUpperMCCurMinus;
            nudEmergeUpperMCUpDnMinus.Value = (decimal)Cfg.emergeUpperMCUpDnMinus;
            nudEmergeLowerMC.Value = (decimal)Cfg.emergeLowerMC;
            nudEmergeLowerMCStartPlus.Value = (decimal)Cfg.emergeLowerMCStartPlus;
            nudEmergeLowerMCCurPlus.Value = (decimal)Cfg.emergeLowerMCCurPlus;
            nudEmergeLowerMCUpDnPlus.Value = (decimal)Cfg.emergeLowerMCUpDnPlus;
            nudEmergeYestPrice.Value = (decimal)Cfg.emergeYestPrice;
            nudEmergeYestPriceStartPlus.Value = (decimal)Cfg.emergeYestPriceStartPlus;
            nudEmergeYestPriceCurPlus.Value = (decimal)Cfg.emergeYestPriceCurPlus;

            tbTekijiExclude.Text = Cfg.tekijiExclude;
            ucTekijiWav.tbWavPath.Text = Cfg.tekijiWav;
            tbConfirm.Text = Cfg.confirmStocks.Replace("\n", "\r\n");

            ckbxChangeWaitFormPos.Checked = Cfg.changeWaitFormPos;
            nudChangeWaitFormX.Value = Cfg.changeWaitFormPosX;
            nudChangeWaitFormY.Value = Cfg.changeWaitFormPosY;

            tbStockSelection.Text = Cfg.stockSelection.Replace("\n", "\r\n");

            // Copies the 15 title and URL pairs into the summary form's fields, one pair per slot.
            FrmSummary.tbTitle1.Text = Cfg.fmTitle1;
            FrmSummary.tbUrl1.Text = Cfg.fmUrl1;
            FrmSummary.tbTitle2.Text = Cfg.fmTitle2;
            FrmSummary.tbUrl2.Text = Cfg.fmUrl2;
            FrmSummary.tbTitle3.Text = Cfg.fmTitle3;
            FrmSummary.tbUrl3.Text = Cfg.fmUrl3;
            FrmSummary.tbTitle4.Text = Cfg.fmTitle4;
            FrmSummary.tbUrl4.Text = Cfg.fmUrl4;
            FrmSummary.tbTitle5.Text = Cfg.fmTitle5;
            FrmSummary.tbUrl5.Text = Cfg.fmUrl5;
            FrmSummary.tbTitle6.Text = Cfg.fmTitle6;
            FrmSummary.tbUrl6.Text = Cfg.fmUrl6;
            FrmSummary.tbTitle7.Text = Cfg.fmTitle7;
            FrmSummary.tbUrl7.Text = Cfg.fmUrl7;
            FrmSummary.tbTitle8.Text = Cfg.fmTitle8;
            FrmSummary.tbUrl8.Text = Cfg.fmUrl8;
            FrmSummary.tbTitle9.Text = Cfg.fmTitle9;
            FrmSummary.tbUrl9.Text = Cfg.fmUrl9;
            FrmSummary.tbTitle10.Text = Cfg.fmTitle10;
            FrmSummary.tbUrl10.Text = Cfg.fmUrl10;
            FrmSummary.tbTitle11.Text = Cfg.fmTitle11;
            FrmSummary.tbUrl11.Text = Cfg.fmUrl11;
            FrmSummary.tbTitle12.Text = Cfg.fmTitle12;
            FrmSummary.tbUrl12.Text = Cfg.fmUrl12;
            FrmSummary.tbTitle13.Text = Cfg.fmTitle13;
            FrmSummary.tbUrl13.Text = Cfg.fmUrl13;
            FrmSummary.tbTitle14.Text = Cfg.fmTitle14;
            FrmSummary.tbUrl14.Text = Cfg.fmUrl14;
            FrmSummary.tbTitle15.Text = Cfg.fmTitle15;
            FrmSummary.tbUrl15.Text = Cfg.fmUrl15;



            //サイズの復元
            this.Left = TopLeftX;
            this.Top = TopLeftY;
            this.Height = Cfg.mainH;
            this.Width = Cfg.mainW;

            FrmSummary.Height = Cfg.subH;
            FrmSummary.Width = Cfg.subW;

            splitContainer2.Refresh();


            Console.WriteLine("this.splitContainer3=" + this.splitContainer3.Width);
            Console.WriteLine("this.splitContainer3 Panel2=" + this.splitContainer3.Panel2.Width);
            int diff = this.splitContainer3.Width - this.splitContainer3.Panel2.Width;
            Console.WriteLine("this.splitContainer3 diff=" + diff);
            Console.WriteLine("this.splitContainer3.SplitterDistance=" + this.splitContainer3.SplitterDistance);
            // Keeps the right-hand panel at the saved width. For a 1200-pixel container and a
            // 300-pixel panel, the splitter goes to 1200 - 300 - 4 = 896.
            this.splitContainer3.SplitterDistance = this.splitContainer3.Width - Cfg.extractListPnlWidth - 4;//vv.oO


            this.splitContainer4.SplitterDistance = Cfg.dayChartDistance;//vv.01
            this.splitContainer5.SplitterDistance = Cfg.chartDistance;//vv.01

            //日足
            this.tbGraphX.Value = Cfg.chartGraphX;
            // Setting TrackBar.Value in code does not raise Scroll, so the handler is called
            // directly to apply the stored value. Its handler ignores the null arguments.
            this.tbGraphX_Scroll(null, null);
            this.tbGraphY.Value = Cfg.chartGraphY;
            this.tbGraphY_Scroll(null, null);

            this.cbbxMinPerformTimesForReport.Text = Cfg.minPerformTimesForReport.ToString();

            nudPer.Value = (decimal)Cfg.perLimit;
            nudPbr.Value = (decimal)Cfg.pbrLimit;
            nudYieldRate.Value = (decimal)Cfg.yieldRateLimit;
            nudTrustRate.Value = (decimal)Cfg.trustRateLimit;
            nudMarketCap.Value = (decimal)Cfg.marketCapLimit;
            nudPerformTimes.Value = (decimal)Cfg.performTimesLimit;
            nudGrowthRate.Value = (decimal)Cfg.growthRateLimit;

            nudMinPrice.Value = (decimal)Cfg.minPrice;
            nudBudget.Value = (decimal)Cfg.budgetLimit;

            nudOneMonthPcnt.Value = (decimal)Cfg.oneMonthPcnt;
            nudMaxMarketCap.Value = (decimal)Cfg.maxMarketCap;
            nudMinMarketCap.Value = (decimal)Cfg.minMarketCap;
            nudMinPerformTimes.Value = (decimal)Cfg.minPerformTimes;
            nudMinKairi75.Value = (decimal)Cfg.minKairi75;
            nudMaxKairi75.Value = (decimal)Cfg.maxKairi75;
            nudMinKairi200.Value = (decimal)Cfg.minKairi200;
            nudMaxKairi200.Value = (decimal)Cfg.maxKairi200;
            nudYosenDaytrL.Value = (decimal)Cfg.yosenDaytrL;
            nudGekiDaytrL.Value = (decimal)Cfg.gekiDaytrL;

            nudSwingL.Value = (decimal)Cfg.swingL;
            nudSwingH.Value = (decimal)Cfg.swingH;

            nudNensyoDays.Value = (decimal)Cfg.nensyoDays;
            nudNensyoHigh.Value = (decimal)Cfg.nensyoHigh;
            nudNensyoLow.Value = (decimal)Cfg.nensyoLow;
            nudNensyoCount.Value = (decimal)Cfg.nensyoCount;

            nudCrossDays.Value = (decimal)Cfg.crossDays;
            nudCrossHigh.Value = (decimal)Cfg.crossHigh;
            nudCrossLow.Value = (decimal)Cfg.crossLow;
            nudIchimokuUpCount.Value = (decimal)Cfg.ichimokuUpCount;


            // Owner-draw mode means lbStatus items are painted by this form's DrawItem handler
            // rather than by the list box itself.
            setMarketStatus();
            lbStatus.DrawMode = DrawMode.OwnerDrawFixed;


            //-------------------------
            //vv.00
            //-------------------------

            MSettings.Cfg = Cfg;

            string oootoriPath = "C:\\Program Files\\ootori\\alpha.exe";
            // An empty viewer path is filled with the fixed executable path, and its argument
            // template, only when that file exists.
            if (Cfg.altViewerPath == "" && File.Exists(oootoriPath))
            {
                Cfg.altViewerPath = oootoriPath;
                Cfg.altViewerParam = "-C%CODE% -D1";
            }

            tbAltViewerPath.Text = Cfg.altViewerPath;
            tbAltViewerParam.Text = Cfg.altViewerParam;
            ckbxAltViewerPrimary.Checked = Cfg.isAltViewerPrimary;

            //------------
            //vv.03 貸借がデフォルトで設定されている時に、リビジョンアップバグで殺されたので入れる。
            //------------
            if (tbMatsuiMyCode.Text != "" || StockratioHiddenMode)
            {
                cbbxFilter.Items.Add("貸借");
                cbbxFilter.Items.Add("貸借/一日空/プレ");
            }


            //vv.08 実行バイナリを想定更新しているのにXMLを使用するのでバイナリに置き換え
            //vv.09 拡張後のファイル名に統一して読み込み
            string fname = this.fnameWithoutExtension() + ".bin";
            if (File.Exists(fname))
            {
                // The loaded object is cast to Hashtable, so a file holding any other type throws
                // InvalidCastException here.
                ItemHt = (Hashtable)Tool.LoadFromBinaryFile(fname);

            }


            //vv.oo
            fname = @"data/data_extract.bin";
            if (File.Exists(fname))
            {
                ItemHtExtracted = (Hashtable)Tool.LoadFromBinaryFile(fname);
            }
            //vv.oo
            fname = @"data/backtest.bin";
            if (File.Exists(fname))
            {
                BackTestHt = (Hashtable)Tool.LoadFromBinaryFile(fname);
            }


            // news.html is touched through Tool.addFileToTop before wbNews navigates to it, so the
            // browser has a file to open.
            Tool.addFileToTop("report/news.html", "");



            //vv.31
            string dir = System.IO.Directory.GetCurrentDirectory();
            this.wbNews.Navigate(dir + "/report/news.html");

            // The schedule is built from DtNow, the form's current-date field, and not from
            // DateTime.Now; KabutanTechGetTime starts from the same 09:03 time.
            TechTime = new DateTime(DtNow.Year, DtNow.Month, DtNow.Day, 9, 3, 0);//神技CGI用取得スケジュール。９時３分過ぎですと
            KabutanTechGetTime = TechTime;

            removeImproperStocks(ItemHt, DtNow);

            // The rest of startup continues on the first tmrLoad tick, after this handler has
            // returned.
            tmrLoad.Start();//20120506
        }
        /// <summary>
        /// Second-stage startup, run once from the first tmrLoad tick. It loads lists and market
        /// data, resets the daily state, picks the initial list view, and then either starts the
        /// first full build or the automatic signal detection.
        /// </summary>
        private void tmrLoadFirstMethod()
        {
            loadMyCodeData("");

            Tool.readTrustDataWhenRequired(false, this);
            Tool.readHibiKohyo();
            Tool.readStockRatioAndOnedaySell(this);

            // Brokerage access is checked only when the special-quote mode is on or the filters
            // ask for real-time volume. Otherwise the ordinary daily reset runs.
            if (doRequireMatsuiAccess() || ckbxTokuOnlyMode.Checked)
            {
                // A zero result from canUseMatsui is treated as no access. The special-quote
                // message takes priority over the volume message, and then the reset variant that
                // also clears the brokerage state runs.
                if (canUseMatsui(true, true) == 0)
                {
                    if (ckbxTokuOnlyMode.Checked)
                    {
                        printStatus(PrintMode.ErrMsgBox, "特別気配では、松井証券アクセスが必要です。");
                    }
                    else if (doRequireMatsuiAccess())
                    {
                        printStatus(PrintMode.ErrMsgBox, "急騰急落で出来高条件を指定すると、リアルタイムで出来高取得するため松井証券アクセスが必要です。");
                    }
                    resetMatsuiAndOthersWhenDayChanged(DtNow);
                }
                else
                {
                    resetWhenDayChanged(DtNow);
                }
            }
            else
            {
                resetWhenDayChanged(DtNow);
            }


            resetHistory();

            // List index 0 is chosen when only signals or special quotes are watched, or when the
            // auto-collected list exceeds MaxLocateStocks. For example, 1200 stored items against
            // a limit of 1000 hides the list and prints a notice.
            if (ckbxEmergeOnlyMode.Checked || ckbxTokuOnlyMode.Checked)
            {
                lbData.SelectedIndex = 0;
            }
            else if (MaxLocateStocks < ItemHt.Count)
            {

                printStatus(PrintMode.Attn, "自動収集リストが" + ItemHt.Count + "件で、" + MaxLocateStocks + "件を超えていますので非表示にしました。");
                lbData.SelectedIndex = 0;
            }
            else
            {
                lbData.SelectedIndex = 1;
            }


            // On first use the start button is pressed with DoRequestTechique set to 1. The return
            // skips automatic detection and the help lines, so the two start paths never both run.
            if (IsFirstUse)
            {
                printStatus(PrintMode.NmlMsgBox, "初めての利用です。ネットより注目銘柄を収集、分析してシグナル検出をし、バックテストも行います。\r\n\r\n" +
                        "初回は、基本構築に２０～３０分程度かかります。\r\n\r\n" +
                        "この間含め処理中はソフトがロックしたようになりますが、辛抱願います。手作り感強くてスミマセン<m(__)m>");//printStatus
                DoRequestTechique = 1;
                this.btnStart.PerformClick();
                return;
            }
            else if (Cfg.doAutoStart)
            {
                this.btnDetectSignal.PerformClick();
            }

            printHelp(false, "右上監視開始ボタンで、恐るべき注目銘柄サイト、松井証券のデイトレ適性ランキング(設定した場合)から活性のある注目銘柄を抽出、監視します。");
            printHelp(true, "Web抽出タブに移動すれば、様々なサイトにある銘柄一覧、松井証券スクリーニング結果や、Yahooファイナンス登録の銘柄を取り込めます。");
        }

        /// <summary>
        /// With the first tick's 10-second interval change, this keeps polling until the scheduled
        /// start time. A start time of DateTime.MaxValue stops the timer at the next tick.
        /// </summary>
        private void tmrLoad_Tick(object sender, System.EventArgs e)
        {

            // Stopping here does not return, so on the first tick tmrLoadFirstMethod still runs
            // once even when no start time is scheduled.
            if (TmrLoadStartTime == DateTime.MaxValue)
            {
                this.tmrLoad.Stop();
            }
            if (TmrLoadFirst)
            {
                TmrLoadFirst = false;
                tmrLoadFirstMethod();
                // Interval is in milliseconds; after the first tick the timer fires every 10
                // seconds.
                tmrLoad.Interval = 10000;

                if (TmrLoadStartTime != DateTime.MaxValue)
                {
                    printStatus(PrintMode.Attn, "監視開始タイマー予約をしています：" + TmrLoadStartTime.ToShortTimeString());
                    printStatus(PrintMode.Attn, "");
                }
            }
            else
            {
                //アプリ起動後でも、日付を跨いでいる時は古いふるいだよ対策
                loadMyCodeData("");

                //待ち合わせ取引開始
                if (TmrLoadStartTime <= DateTime.Now)
                {
                    printStatus(PrintMode.Attn, "監視開始タイマー予約を過ぎました：" + TmrLoadStartTime.ToShortTimeString());
                    printStatus(PrintMode.Attn, "");
                    tmrLoad.Stop();
                    // The button is clicked only while it still shows the monitor-start caption,
                    // so an already running monitor is not toggled off.
                    if (this.btnStart.Text == "監視開始")
                    {
                        this.btnStart.PerformClick();
                    }
                }
            }
        }
        //vv.oo
        public void saveUiItemToSItem(UcStockLink sLink, StockItem sItem)
        {
            if (DoIgnoreSaveUiItemToSItem)
            {

                return;
            }
            // Nothing is written when either side is null, so a row without a StockItem is left
            // untouched.
            if (sLink != null && sItem != null)
            {
                sItem.selection = sLink.selectionText;
                sItem.myMemo = sLink.tbMemo.Text;
                sItem.check1 = sLink.cbCheck1.Checked;

                // The direction is taken from the button caption: "売" sets isSell, and any other
                // caption clears it.
                if (sLink.btnDirect.Text == "売")
                {
                    sItem.isSell = true;
                }
                else
                {
                    sItem.isSell = false;
                }
                sItem.targetPrice = sLink.getTargetPrice();
            }
        }

    }
}
