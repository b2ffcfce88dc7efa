/*
 * Event handlers for the main stock-watching form. It reads a code out of a dropped URL and a file
 * path out of a dropped file, and it reacts to tab and checkbox changes by enabling, disabling or
 * resetting related controls. Its two delete buttons each ask twice before removing stocks from
 * the watch lists, and two buttons fill in company names next to bare stock codes. Most handlers
 * read control state and pass it to form methods such as printStatus, removeAllStocksItemHt or
 * checkAndSendEmergeStock. Shared state lives in form fields: OldTabIndex remembers the tab being
 * left, and FirstDouiCode is cleared after a bulk deletion.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Web;

namespace CheckStock

{
	public partial class Form1 : Form

	{
        /// <summary>
        /// Sets the Link effect only when the dragged data offers one of the two URL formats.
        /// Otherwise Effect is left unchanged here.
        /// </summary>
        private void tbMatsuiMyCode_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            if (e.Data.GetDataPresent("UniformResourceLocator") || e.Data.GetDataPresent("UniformResourceLocatorW"))
            {
                e.Effect = System.Windows.Forms.DragDropEffects.Link;
            }
        }

        /// <summary>
        /// Finds a fixed host-and-path marker in the dropped text and takes the 40 characters after
        /// it as the code. The drop is rejected if the marker is missing, if those characters
        /// contain a slash, or if the text is too short. For example, a marker at index 10 needs at
        /// least 10 + marker length + 40 characters; with fewer, Substring throws and the catch
        /// marks the drop invalid.
        /// </summary>
        private void tbMatsuiMyCode_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            string strUrl = e.Data.GetData(System.Windows.Forms.DataFormats.Text).ToString();
            string Str1 = "qweb8.qhit.net/matsui/";
            int ind1 = strUrl.IndexOf(Str1);
            bool ret = true;
            string myCode = "";
            try
            {
                if (ind1 < 0) ret = false;
                myCode = strUrl.Substring(ind1 + Str1.Length, 40);
                if (myCode.IndexOf("/") >= 0) ret = false;
                if (myCode.IndexOf("/") > 0) ret = false;
            }
            catch
            {
                ret = false;
            }

            if (ret)
            {
                // The box is filled before canUseMatsui runs, and a return of 0 rejects the code.
                // On rejection the text stays in the box, but the background turns pink and an
                // error box asks for the correct URL.
                tbMatsuiMyCode.Text = myCode;
                if (canUseMatsui(true, true) == 0)
                {
                    ret = false;
                }
            }

            if (ret)
            {
                tbMatsuiMyCode.Text = myCode;
                tbMatsuiMyCode.BackColor = Color.LightBlue;
            }
            else
            {
                tbMatsuiMyCode.BackColor = Color.Pink;
                printStatus(PrintMode.ErrMsgBox, "ドラッグアンドドロップしたＵＲＬが誤っています。「情報検索」⇒「QUICK情報」⇒「起動する」でのURLをドラッグアンドドロップしてください。");
            }
        }

	    /// <summary>
	    /// OldTabIndex still holds the tab being left until the last line, so both checks test the
	    /// previous tab. Leaving tab 0 with lbData on index 1 (auto list) or 2 (my list) switches
	    /// it back to 0 when that list has more than MaxLocateStocks items. For example, a limit of
	    /// 300 with 450 auto-list items resets the view. Leaving tab 4 prints a reminder to rerun
	    /// signal detection.
	    /// </summary>
	    private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
	    {
            if (this.tabControl1.SelectedIndex == 0)
            {
                printStatus(PrintMode.Nml, "自動収集リスト＝" + this.ItemHt.Count + "件、マイリスト＝" + this.ItemHtExtracted.Count + "件");
            }

            if (this.OldTabIndex == 0) //移動元のタブ番号
            {
                if (this.lbData.SelectedIndex == 1 && this.MaxLocateStocks < this.ItemHt.Count)
                {
                    printStatus(PrintMode.Attn, "自動収集リストが" + this.ItemHt.Count + "件で、" + this.MaxLocateStocks + "件を超えていますので非表示にしました。");
                    this.lbData.SelectedIndex = 0;
                }
                if (this.lbData.SelectedIndex == 2 && this.MaxLocateStocks < this.ItemHtExtracted.Count)
                {
                    printStatus(PrintMode.Attn, "マイリストが" + this.ItemHtExtracted.Count + "件で、" + this.MaxLocateStocks + "件を超えていますので非表示にしました。");
                    this.lbData.SelectedIndex = 0;
                }
            }
            if (this.OldTabIndex == 4) //移動元のタブ番号
            {
                printStatus(PrintMode.Attn, "銘柄条件を変更した場合、再度シグナル検出をしてください。リストが以前のままで変更した銘柄条件に則していません。");
            }
            this.OldTabIndex = this.tabControl1.SelectedIndex;
	    }
        
	    /// <summary>
	    /// When IsFirstBacktest is set, it warns that past data will be downloaded and take a long
	    /// time. The backtest runs either way.
	    /// </summary>
	    private void btnBackTest_Click(object sender, System.EventArgs e)
		{
            if (this.IsFirstBacktest)
            {
                printStatus(PrintMode.AttnMsgBox,
                    "起動直後、バックテストもしくはシグナル検出をしていない場合、過去データをネットから読み込むため長時間かかります。");
            }
            executeBacktest(true);
		}

		private void btnMyListClear_Click(object sender, System.EventArgs e)
		{
			tbConfirm.Text = "";
		}     

		private void ckbxEmergeMail_CheckedChanged(object sender, System.EventArgs e)
		{
			// Returns early while Cfg is null. Otherwise it runs the mail-type handler, then
			// enables the subject header box if either emerge mail or new-registration mail is
			// checked.
			if ( Cfg == null) return;
			ckbxMailType_CheckedChanged(sender,null);
			if (this.ckbxEmergeMail.Checked || this.ckbxNewRegMail.Checked)
			{
			    this.tbEmergeMailSubjectHeader.Enabled = true;
			}
			else
			{
			    this.tbEmergeMailSubjectHeader.Enabled = false;
			}
		}

		/// <summary>
		/// Checking the box shows a notice built from the checkbox text and the label text, forces
		/// the filter combo box to index 9 and disables both signal groups. Unchecking re-enables
		/// the groups but leaves the filter selection as it is.
		/// </summary>
		private void ckbxEmergeOnlyMode_CheckedChanged(object sender, System.EventArgs e)
		{
			if (ckbxEmergeOnlyMode.Checked)
			{
			    System.Windows.Forms.MessageBox.Show("注意！" + ckbxEmergeOnlyMode.Text + "\r\n\r\n" + lbEmergeOnlyModeMsg.Text);
				cbbxFilter.SelectedIndex = 9;				
				gpSig.Enabled = false;
				gpTrendSig.Enabled = false;
			}
			else
			{
				gpSig.Enabled = true;
				gpTrendSig.Enabled = true;
			}
		}

		private void ckbxTokuOnlyMode_CheckedChanged(object sender, System.EventArgs e)
		{
            // The mail-type handler runs first in both branches, before any control here changes.
            ckbxMailType_CheckedChanged(sender,null);

            if (ckbxTokuOnlyMode.Checked)
			{
				ckbxUseOsoru.Checked = false;
				ckbxUseOsoru.Enabled = false;
				ckbxUseKabutanTech.Checked = false;
				ckbxUseKabutanTech.Enabled = false;
				ckbxUseKabutan.Checked = false;
				ckbxUseKabutan.Enabled = false;
				ckbxUseKabutanNensyo.Checked = false;
				ckbxUseKabutanNensyo.Enabled = false;
                ckbxUseMatsui.Checked = false;
                ckbxUseMatsui.Enabled = false;
				// Unchecking emerge-only mode can raise its CheckedChanged handler, which
				// re-enables gpSig and gpTrendSig. The lines below disable them again, so they
				// must stay after this one.
				ckbxEmergeOnlyMode.Checked = false;
				gbEmerging.Enabled = false;
				gpSig.Enabled = false;
				gpTrendSig.Enabled = false;
				btnDetectSignal.Enabled = false;
				// Sets fixed values: budget 999, market cap 0 to 999999, and both minimums 0. The
				// else branch re-enables the controls but does not restore these values or
				// re-check the sources.
				nudBudget.Value = 999;
				nudMaxMarketCap.Value = 999999;
				nudMinMarketCap.Value = 0;
				nudMinPerformTimes.Value = 0;
				nudOneMonthPcnt.Value = 0;
            }
			else
			{
				ckbxUseOsoru.Enabled = true;
				ckbxUseKabutanTech.Enabled = true;
				ckbxUseKabutan.Enabled = true;
				ckbxUseKabutanNensyo.Enabled = true;
                ckbxUseMatsui.Enabled = true;
				gbEmerging.Enabled = true;
				gpSig.Enabled = true;
				gpTrendSig.Enabled = true;
				btnDetectSignal.Enabled = true;
				ckbxEmergeOnlyMode.Enabled = true;
			}
		}

        /// <summary>
        /// The test runs only after checkAllEmergeParam passes and only while MarketStatus is not
        /// Open. A non-empty past list on the "0000" entry of ItemHt is taken as proof that
        /// intraday data was collected; a missing or empty entry stops the test with an error.
        /// </summary>
        private void btnEmergeTest_Click(object sender, System.EventArgs e)
        {
            if (!checkAllEmergeParam())
                return;

            if (this.MarketStatus != Tool.MarketStatus.Open)
            {
                this.printStatus(PrintMode.AttnMsgBox, "大引け等、日中足チャートの最終データを用いて検出テストを行います。連続上限は一時的に999回になります。");

                StockItem item = (StockItem)this.ItemHt["0000"];
                if (item == null || (item != null && item.past.Count == 0))
                {
                    this.printStatus(PrintMode.ErrMsgBox, "日中足チャートがありませんので、検出できませんでした。\r\n\r\n一度はざら場にて動作をさせ日中に値動きを収集する必要があります。");
                    return;
                }

                // Saves the current limit, sets it to 999 and locks the control during the check,
                // then restores the limit and unlocks it. checkAndSendEmergeStock gets a
                // forced-mail flag and a checkDt that starts at MinValue and is passed by ref.
                decimal tmpEmergeNum = this.nudEmergeNum.Value;

                this.nudEmergeNum.Value = 999;
                this.nudEmergeNum.Enabled = false;
                bool isForceMail = true;
                DateTime checkDt = DateTime.MinValue;
                bool isEmerged = this.checkAndSendEmergeStock(isForceMail, ref checkDt);
                this.nudEmergeNum.Value = tmpEmergeNum;
                this.nudEmergeNum.Enabled = true;

                if (isEmerged)
                {
                    // The report path is built from the process's current directory, not the
                    // executable's folder. If the file exists it opens in the browser through a
                    // file URL; if not, an error box is shown.
                    string s = System.IO.Directory.GetCurrentDirectory() + @"/report/rep_emerging.html";
                    if (!System.IO.File.Exists(s))
                    {
                        this.printStatus(PrintMode.ErrMsgBox, "急騰急落レポートファイルがありませんでした。");
                        return;
                    }
                    System.Diagnostics.Process.Start("IExplore.exe", "file://" + s);
                }
            }
            else
            {
                this.printStatus(PrintMode.ErrMsgBox, "ザラ場中は、この機能は利用できません。大引け後に動作確認して下さい。");
            }
        }

		/// <summary>
		/// Each link-label handler launches the browser executable with a fixed page address.
		/// Process.Start returns at once and no result is checked.
		/// </summary>
		private void llMatsui_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","https://www.deal.matsui.co.jp/ITS/login/MemberLogin.jsp");
		}

		private void llMailHelp_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/func.html#config");
		}

		private void llKyutou_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/func.html#kyutou");
		}

		private void llChecker_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/func.html#checker");
		}

		private void llRemote_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/mail.html");
		}

		private void llJogai_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/func.html#jyogai");
		}

		private void llSigSet_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/tech.html");
		}

		private void llSite_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/func.html#site");
		}

		private void llSendMail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/func.html#sendmail");
		}

		private void llSearch_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/func.html#search");
		}

		private void llSelMemo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe","http://docs.example/atf/help/func.html#selmemo");
		}

		private void btnDelList_Click(object sender, System.EventArgs e)
		{
			// Index 0 is the placeholder, so nothing is deleted until a real target is chosen.
			if (cbbxDelListTarget.SelectedIndex <= 0)
			{
				printStatus(PrintMode.Attn, "削除する監視リストを、左側のプルダウンで選択してください。");
				return;
			}

			// Targets 1 to 6 need two confirmations. The first box defaults to No. The second asks
			// whether to cancel, so Yes stops the deletion and only No goes ahead.
			if (1 <= cbbxDelListTarget.SelectedIndex && cbbxDelListTarget.SelectedIndex <= 6)
			{
				if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(
					cbbxDelListTarget.Text + @"を削除します。
削除されたリストは元に戻せません。バックアップを取って実行して下さい。

自動収集リスト、マイリストのデータベースファイルはdataフォルダ内のdata.binとdata_extract.binファイルです。

条件削除を行いますか？",
					"注意",
					System.Windows.Forms.MessageBoxButtons.YesNo,
					System.Windows.Forms.MessageBoxIcon.Question,
					System.Windows.Forms.MessageBoxDefaultButton.Button2
					)
                )
				{
					if (System.Windows.Forms.DialogResult.No == System.Windows.Forms.MessageBox.Show(
						"再確認です。削除は中止しますか？Ｙｅｓで中止し、Ｎｏで削除します。",
						"注意",
						System.Windows.Forms.MessageBoxButtons.YesNo,
						System.Windows.Forms.MessageBoxIcon.Question,
						System.Windows.Forms.MessageBoxDefaultButton.Button1
					   )
 					)
					{
						this.setDataToGraph();
					}
					else
					{
						return;
					}
				}
				else
				{
					return;
				}
			}

			// Indexes 1, 2 and 3 act on ItemHtExtracted with modes 1, 2 and 0. Indexes 4, 5 and 6
			// act on ItemHt with the same three modes.
			if (cbbxDelListTarget.SelectedIndex == 1)
			{
				this.removeAllStocksItemHtExtracted(this.ItemHtExtracted, 1);
			}
			else if (cbbxDelListTarget.SelectedIndex == 2)
			{
				this.removeAllStocksItemHtExtracted(this.ItemHtExtracted, 2);
			}
			else if (cbbxDelListTarget.SelectedIndex == 3)
			{
				this.removeAllStocksItemHtExtracted(this.ItemHtExtracted, 0);
			}
			else if (cbbxDelListTarget.SelectedIndex == 4)
			{
				this.removeAllStocksItemHt(this.ItemHt, 1);
			}
			else if (cbbxDelListTarget.SelectedIndex == 5)
			{
				this.removeAllStocksItemHt(this.ItemHt, 2);
			}
			else if (cbbxDelListTarget.SelectedIndex == 6)
			{
				this.removeAllStocksItemHt(ItemHt, 0);
			}

			FirstDouiCode = ""; //hashのカウント不備を起こし得るので、該当コードのＳＲＳＩチャートを再作成する
			printStatus(PrintMode.AttnMsgBox, "銘柄削除を実行しました。\r\n万一誤った削除をした場合、タスクマネージャよりCheckStock.exeプロセスを終了するとデータベースを戻せます。");
		}

		/// <summary>
		/// Index 1 targets the my list and its data_extract.bin file; any other positive index
		/// targets the auto list and data.bin. After the same two confirmations,
		/// removeImproperStocks runs on that table with DtNow.
		/// </summary>
		private void btnDelNow_Click(object sender, System.EventArgs e)
		{
			if (cbbxDelNow.SelectedIndex <= 0)
			{
				printStatus(PrintMode.Attn, "削除する監視リストを、左側のプルダウンで選択してください。");
				return;
			}

			string target = "";
			string dataFileName = "";
			if (cbbxDelNow.SelectedIndex == 1)
			{
				target = "マイリスト";
				dataFileName = "data_extract.bin";
			}
			else
			{
				target = "自動収集リスト";
				dataFileName = "data.bin";
			}

			if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(
				target + @"の条件削除が直ちに行われます。
削除されたリストは元に戻せません。バックアップを取って実行して下さい。

" + target + @"のデータベースファイルはdataフォルダ内の" + dataFileName + @"ファイルです。

条件削除を行いますか？",
				"注意",
				System.Windows.Forms.MessageBoxButtons.YesNo,
				System.Windows.Forms.MessageBoxIcon.Question,
				System.Windows.Forms.MessageBoxDefaultButton.Button2
				)
			)
			{
				if (System.Windows.Forms.DialogResult.No == System.Windows.Forms.MessageBox.Show(
					"再確認です。削除は中止しますか？Ｙｅｓで中止し、Ｎｏで削除します。",
					"注意",
					System.Windows.Forms.MessageBoxButtons.YesNo,
					System.Windows.Forms.MessageBoxIcon.Question,
					System.Windows.Forms.MessageBoxDefaultButton.Button1
					)
				)
				{
					if (cbbxDelNow.SelectedIndex == 1)
					{
						this.removeImproperStocks(this.ItemHtExtracted, DtNow);
					}
					else
					{
						this.removeImproperStocks(this.ItemHt, DtNow);
					}
					printStatus(PrintMode.AttnMsgBox, "銘柄削除を実行しました。\r\n万一誤った削除をした場合、タスクマネージャよりCheckStock.exeプロセスを終了するとデータベースを戻せます。");
				}
			}
		}

		private void btnAddStockhist_Click(object sender, System.EventArgs e)
		{
			this.addStockInfoToStockCsv();
		}

		/// <summary>
		/// The X and Y fields can be edited only while this box is checked.
		/// </summary>
		private void ckbxChangeWaitFormPos_CheckedChanged(object sender, System.EventArgs e)
		{
			if (ckbxChangeWaitFormPos.Checked)
			{
				nudChangeWaitFormX.Enabled = true;
				nudChangeWaitFormY.Enabled = true;
			}
			else
			{
				nudChangeWaitFormX.Enabled = false;
				nudChangeWaitFormY.Enabled = false;
			}
		}

		/// <summary>
		/// Shows the warning only when the box is turned on; turning it off shows nothing.
		/// </summary>
		private void ckbxIncludeAllofMylist_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.ckbxIncludeAllofMylist.Checked)
			{
				printStatus(PrintMode.AttnMsgBox, "マイリストの「指値到達度の定期配信」メールに、指値指定やチェックしている銘柄だけでなく、全ての銘柄を加えるチェックがＯＮです。\r\nマイリストが数百と多いと、Yahoo株価履歴サイトにてアクセス禁止になる恐れがあります。");
			}
		}

        /// <summary>
        /// Fetches the UTF-8 search results page for the URL-encoded free word. It then parses the
        /// code between the company-link query prefix and the next quote. The name is parsed from
        /// the list-item span, or, when that parse reports failure, from the description meta
        /// content up to "[". The lookup is logged, and the code is returned with the name passed
        /// back through sName.
        /// </summary>
        private string searchSCode(string freeword, ref string sName)
        {
            string bufCode = "";

            //% " " +で検索するとORとなりしぼり込めないが、デフォルトで＋になるので何もしない
            string buf3 = Tool.httpGet("https://www.nikkei.com/nkd/search/?searchKeyword=" + HttpUtility.UrlEncode(freeword), Encoding.GetEncoding("UTF-8"));
            //% <a class="m-itemSummary_link" href="/nkd/company/?scode=2305" data-nikkei-bnr-va-id="c_item_a_0" data-nikkei-bnr-va="{&quot;pagetype&quot;:&quot;basic&quot;,&quot;obj&quot;:&quot;item_2305&quot;,&quot;pos&quot;:&quot;item_a_0&quot;}">
            Tool.parseText(ref buf3, "/nkd/company/?scode=", "\"", ref bufCode);
            //%    <span class="m-companyList_item_data_name">スタジオアリス</span></a></li>
            if ( !Tool.parseText(ref buf3, "m-companyList_item_data_name\">", "<", ref sName))
            {           
                //%  <meta name="Description" content="2021日経平均2800採用銘柄。株式会社スタジオアリスの株価・指標：ニュース、配当、決算発表、権利、チャート、クチコミ。［東証Ｐ：2305］">
                Tool.parseText(ref buf3, "content=\"", "[", ref sName);
            }
            printStatus("日経サイト検索「" + freeword + "」⇒コード「" + bufCode + "」、名称「" + sName + "」");
            return bufCode;
        }

        /// <summary>
        /// Splits the box on '\n' and trims each line. Blank lines and lines that already have a
        /// second non-empty field are copied unchanged. Lines holding only a code or free word,
        /// optionally followed by a bare comma, are looked up.
        /// </summary>
        private void addsName(System.Windows.Forms.TextBox tbx)
        {
            string[] arrayTbx = tbx.Text.Split('\n');
            bool bChanged = false;
            string ret = "";
            for (int i = 0; i < arrayTbx.Length; i++)
            {
                arrayTbx[i] = arrayTbx[i].Trim();
                if (arrayTbx[i].Length == 0)
                    ret = ret + arrayTbx[i] + "\r\n";
                else
                {
                    string[] a = arrayTbx[i].Split(',');
                    if (a.Length == 1 || (a.Length == 2 && a[1] == ""))
                    {
                        string fullWord = a[0];
                        // Full-width digits become ASCII before the lookup. For example, "７２０３"
                        // becomes "7203", and a found holder turns the line into "7203,name".
                        fullWord = fullWord.Replace("０", "0").Replace("１", "1").Replace("２", "2").Replace("３", "3").Replace("４", "4").Replace("５", "5").Replace("６", "6").Replace("７", "7").Replace("８", "8").Replace("９", "9");
                        StockHolder stkHld = Tool.getStockHolderNew(fullWord);
                        if (stkHld != null && stkHld.sName != "")
                        {
                            ret = ret + fullWord + "," + stkHld.sName + "\r\n";
                            bChanged = true;
                        }
                        else
                        {
                            string sName = "";
                            // If the local holder lookup finds no name, it falls back to the web
                            // search. A found code replaces the typed word in the output line, so
                            // a company name can come back as "code,name".
                            string c = searchSCode(fullWord, ref sName);
                            if (c != "")
                            {
                                ret = ret + c + "," + sName + "\r\n";
                                bChanged = true;
                            }
                            else
                            {
                                ret = ret + arrayTbx[i] + "\r\n";
                            }
                        }
                    }
                    else
                    {
                        ret = ret + arrayTbx[i] + "\r\n";
                    }
                }
            }
            // Every output line ends with "\r\n", so the result gains a trailing line break. The
            // box is rewritten only when at least one line received a name.
            if (bChanged) tbx.Text = ret;
        }

        private void btnAddsName_Click(object sender, System.EventArgs e)
        {
            addsName(this.tbExtracted);
        }

        private void btnAddsNameToMyList_Click(object sender, System.EventArgs e)
        {
            addsName(this.tbConfirm);
        }

        private void splitContainer5_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            // Lays the stocks out again to fit the new panel size after the splitter moves.
            this.autoLocateStocks();
        }

        private void tbAltViewerPath_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts only file drops. Any other data gets None, so it can't be dropped here.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.All;
            else
                e.Effect = DragDropEffects.None;
        }

        private void tbAltViewerPath_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped path is kept. An empty array leaves the box as it was.
            string[] dataArr = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            if (dataArr.Length == 0)
                return;

            tbAltViewerPath.Text = dataArr[0];
        }
        
        private void tbAltViewerPath_TextChanged(object sender, EventArgs e)
        {
        }

        private void ckbxAltViewerPrimary_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the designer's component container only on an explicit dispose, not from the
        /// finalizer path. The base Form always disposes afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
