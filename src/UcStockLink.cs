/*
 * A user control for one stock row in Form1's list, bound to one StockItem through frm1 and sItem,
 * which must be set before any event fires. Edits to the memo, target price, checkbox, buy/sell
 * toggle and selection button each end with frm1.saveUiItemToSItem, which copies the UI back into
 * the item. setCurPriceForTarget caches the latest price and redraws the distance-to-target label
 * from getDiff. The selection button cycles through lines taken from Form1's selection text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SyneVio;

namespace CheckStock{
	public partial class UcStockLink : UserControl {
		public Form1 frm1;
		public StockItem sItem;
		/// <summary>
		/// Last price given to setCurPriceForTarget. It is reused when the target or direction
		/// changes, so the label can be recomputed without a new quote.
		/// </summary>
		int curPrice = 0;
		ToolTip tt=new ToolTip();

		public UcStockLink() {
			InitializeComponent();
			tt.ShowAlways=true;
			tt.AutoPopDelay=30000;
			tt.InitialDelay=300;
			tt.ReshowDelay=0;
			tt.SetToolTip(btnStandard, "この銘柄を比較対象としてチャートに重ね書きします。各銘柄をこの銘柄で補正することも可能です。");
			tt.SetToolTip(cbCheck1, "７日後に自動削除が働かないように、リスト上に保持します。");
			tt.SetToolTip(btnDirect, "指値の売り、買いを指定します。到達度に利用します。");
			tt.SetToolTip(tbPrice, "指値を入力します。到達度に利用。日足チャートクリックで入力も可。");
			tt.SetToolTip(btnSelection, "メモを選択します。シフトキー押下状態で逆順。(削除)で次回更新時削除");
			tt.SetToolTip(tbMemo, "メモを入力します。");
		}

		private void llName_MouseEnter(object sender, EventArgs e) {
			frm1.linkMouseEnter(sItem.sCode, false);
		}
		private void llName_MouseLeave(object sender, EventArgs e) {
			frm1.linkMouseLeave(sItem.sCode);
		}
		private void llName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// Only the Good and CheckedOrTargetOrMemo filters open the detail view, and each looks
			// up the row's StockItemUc in a different table. Other filters return before the link
			// is marked visited.
			if (frm1.lbData.SelectedIndex == (int)FilterMode.Good) {	// 厳選
				frm1.showStockDetail(sItem, (StockItemUc)frm1.ItemUcHt[sItem.sCode]);

			} else if (frm1.lbData.SelectedIndex == (int)FilterMode.CheckedOrTargetOrMemo) {	// マイリストと判定
				frm1.showStockDetail(sItem, (StockItemUc)frm1.ItemUcHtExtracted[sItem.sCode]);

			} else {
				return;
			}
			this.llName.LinkVisited=true;
		}
		private void btnStandard_Click(object sender, EventArgs e) {
			frm1.setStandardCode(sItem.sCode, this.llName.Text);
			frm1.printStatus(PrintMode.NmlMsgBox, "この銘柄を比較対象に設定しました。\r\n解除する場合は右上クリアボタンを押下してください。\r\nこの銘柄で補正する場合、補正チェックをＯＮにしてください。\r\n自動追加されている日経255連動投信などが最適です。");
		}

		public void cbCheck1_CheckedChanged(object sender, EventArgs e) {
			if (cbCheck1.Checked) { //saveOnly
				tbPrice.BackColor=Color.Yellow;
				// With IxnenoAb set, checking rewrites the memo from the current direction and
				// target. It also warns when the closing-date span is zero or more days.
				if (frm1.IxnenoAb) {
					this.tbMemo.Text=frm1.renewDateAndABMode(sItem, this.btnDirect.Text, this.getTargetPrice(), this.tbMemo.Text);
				// 取引開始
					if (sItem != null && sItem.closingDateHtml != "") {
						string day="";
						TimeSpan ts=frm1.tsClosingDate(sItem.closingDateHtml, ref day);
						if (0 <= ts.TotalDays) {
							frm1.printStatus(PrintMode.Attn, "決算日があります。自動売買で注意して下さい。");
							frm1.printStatus(PrintMode.Nml, "");
						}
					}
				}	// 取引終了

			} else {	//Manual Mode
				tbPrice.BackColor=SystemColors.Window;
				// 取引開始
				if (frm1.IxnenoAb) {
					this.tbMemo.Text=frm1.deleteDate(this.tbMemo.Text);
					// Unchecking strips the date and method codes from the memo. The ref flags are
					// required by deleteMethodCode, but their results are discarded.
					bool dummyD=false, dummyW=false, dummyM=false, dummyS=false;
					this.tbMemo.Text=frm1.deleteMethodCode(this.tbMemo.Text, "GC", ref dummyD, ref dummyS, ref dummyS);
					this.tbMemo.Text=frm1.deleteMethodCode(this.tbMemo.Text, "GD", ref dummyS, ref dummyW, ref dummyS);
					this.tbMemo.Text=frm1.deleteMethodCode(this.tbMemo.Text, "GM", ref dummyS, ref dummyS, ref dummyM);
					this.tbMemo.Text=frm1.deleteMethodCode(this.tbMemo.Text, "C",  ref dummyD, ref dummyS, ref dummyS);
					this.tbMemo.Text=frm1.deleteMethodCode(this.tbMemo.Text, "D",  ref dummyS, ref dummyW, ref dummyS);
					this.tbMemo.Text=frm1.deleteMethodCode(this.tbMemo.Text, "M",  ref dummyS, ref dummyS, ref dummyM);
				}	// 取引終了
			}
			frm1.saveUiItemToSItem(this, this.sItem);
		}

		private void btnDirect_Click(object sender, EventArgs e) {
			if (this.btnDirect.Text=="買") {
				this.btnDirect.Text="売";
				this.btnDirect.BackColor=Color.Pink;
			} else {
				this.btnDirect.Text="買";
				this.btnDirect.BackColor=SystemColors.Control;
			}
			if (frm1.IxnenoAb) {
				// Re-runs the checkbox handler, which ignores its arguments, to update the memo
				// for the new direction.
				this.cbCheck1_CheckedChanged(null, null);	// 取引
			}
			frm1.Refresh();
			this.setCurPriceForTarget(curPrice);
			frm1.saveUiItemToSItem(this, this.sItem);
		}
		public void setTargetPrice(int targetPrice) {
			if (0<targetPrice) {
				tbPrice.Text=targetPrice.ToString();
			} else
				tbPrice.Text="";
		}
		public int getTargetPrice() {
			int targetPrice=0;
			// An empty box gives 0 silently; non-numeric text gives 0 and logs an error naming the
			// stock.
			if (tbPrice.Text!="") {
				try {
					targetPrice=int.Parse(tbPrice.Text);
				} catch {
					frm1.printStatus(PrintMode.Err, llName.Text+"の売・買の目標価格入力が半角数字でないため、利用できませんでした。");
				}
			}
			return targetPrice;
		}

		public void setCurPriceForTarget(int curPrice) {
			this.curPrice=curPrice;
			int targetPrice=0, diff=0;
			float diffP=0;
			string msg="";
			getDiff(ref targetPrice, ref diff, ref diffP, ref msg);
			string strMt="<.*?>";	// 要素タグ
			// Strips angle-bracket tags from the message before it is shown in a plain Label.
			msg=System.Text.RegularExpressions.Regex.Replace(msg, strMt, string.Empty);
			this.lblDiff.Text=msg;
			// With no target, getDiff leaves diffP at 0 and msg empty, so the label is blank but
			// red. Otherwise red marks a gap under 1 percent, including any passed target, where
			// diffP is negative.
			if (diffP < 1.0) {
				this.lblDiff.ForeColor=Color.Red;
			} else {
				this.lblDiff.ForeColor=Color.Black;
			}
			string tooltip=Tool.replaceSpaceToReturn(tbMemo.Text, 80);
			tt.SetToolTip(tbMemo, tooltip);
		}
		public bool getDiff(ref int targetPrice, ref int diff, ref float diffP, ref string msg) {
			targetPrice=getTargetPrice();
			if (0<targetPrice) {
				string good="", goodEnd="", highLow="";
				int absDiff;
				float absDiffP;
				// diff is positive while the price has not yet reached the target in the chosen
				// direction. For a buy with target 1000, price 1030 gives "30円 3％ 高"; price 980
				// gives diff -20, shown as "20円 2％ 安" inside the good tags.
				if (btnDirect.Text=="買") {
					diff=curPrice-targetPrice;
					diffP=diff*100.0f/targetPrice;
					if (0<diff) {
						highLow="高";	absDiff=diff;	absDiffP=diffP;
					} else {
						highLow="安";	absDiff=-diff;	absDiffP=-diffP;
						good=Tool.GoodStartTag;
						goodEnd=Tool.GoodEndTag;
					}
				} else {
					// Sell mirrors this: target 1000 and price 980 give diff 20 (安), and a price
					// at or above the target gets the good tags.
					diff=targetPrice-curPrice;
					diffP=diff*100.0f/targetPrice;
					if (0<diff) {
						highLow="安";	absDiff=diff;	absDiffP=diffP;
					} else {
						highLow="高";	absDiff=-diff;	absDiffP=-diffP;
						good=Tool.GoodStartTag;
						goodEnd=Tool.GoodEndTag;
					}
				}
				msg=string.Format("{0}{1}円 {2}％ {3}{4}", good, absDiff, absDiffP.ToString("0.#"), highLow, goodEnd);
				return true;
			}
			return false;
		}

		private void tbMemo_TextChanged(object sender, EventArgs e) {
			frm1.saveUiItemToSItem(this, this.sItem);
		}
		private void tbPrice_TextChanged(object sender, EventArgs e) {
			this.setCurPriceForTarget(this.curPrice);
			if (this.sItem != null) {
				// Editing the target clears the item's _doUrgent flag before saving and redrawing
				// the chart.
				this.sItem._doUrgent=false;
			}
			frm1.saveUiItemToSItem(this, this.sItem);
			frm1.pbHist.Refresh();
		}

		public string selectionText="";
		public static string removeColor(string text) {
			return text.Replace("赤", "").Replace("黄", "").Replace("青", "").Replace("\u3000", "").Trim();
		}
		/// <summary>
		/// Drops blank lines and lines starting with # or ＃, testing them with half- and full-width
		/// spaces removed but keeping kept lines as written. The result always starts with an empty
		/// entry and ends with "(削除)". For example, "A\n# x\nB" gives ["", "A", "B", "(削除)"], and
		/// empty text gives ["", "", "(削除)"].
		/// </summary>
		public static string[] stockSelections(string txt) {
			txt= txt.Replace("\r", "");
			txt= txt.Trim();
			string[] strs=txt.Split('\n');
			// #で始まるコメント行、半角全角空白行を消す
			txt="";
			foreach (string str0 in strs) {
				string str=str0.Replace(" ", "").Replace("　", "").Trim();
				if (str == "") continue;
				if (str.StartsWith("#") || str.StartsWith("＃")) continue;
				txt=txt + str0 + "\n";
			}
			txt=txt.Trim();
			txt="\n"+txt;
			txt+="\n"+"(削除)";
			// 文字列配列に分解
			strs=txt.Split('\n');
			return strs;
		}
		private void btnSelection_Click(object sender, EventArgs e) {
			string[] strs=stockSelections(frm1.tbStockSelection.Text);
			if (strs.Length == 0) return;
			// 現在の項目位置
			int num=-1;
			// Takes the last line whose color-stripped text equals the caption; num stays -1 when
			// none does.
			for (int i=0; i<strs.Length; i++) {
				if (removeColor(strs[i]) == this.btnSelection.Text) {
					num=i;
					selectionText=strs[i];
				}
			}
			// With no match it restarts at the first entry. Otherwise it steps forward, or back
			// with Shift held, wrapping at both ends. strs always has at least three entries, so
			// these indices exist.
			if (num<0) {
				this.btnSelection.Text=(removeColor(strs[0]));
				selectionText=strs[0];
			} else if (num == 0) {
				if ((ModifierKeys&Keys.Shift) == Keys.Shift) {
					this.btnSelection.Text=(removeColor(strs[strs.Length-1]));
					selectionText=strs[strs.Length-1];
				} else {
					this.btnSelection.Text=(removeColor(strs[1]));
					selectionText=strs[1];
				}
			} else if (num == strs.Length-1) {
				if ((ModifierKeys&Keys.Shift) == Keys.Shift) {
					this.btnSelection.Text=(removeColor(strs[strs.Length-2]));
					selectionText = strs[strs.Length - 2];
				} else {
					this.btnSelection.Text=(removeColor(strs[0]));
					selectionText=strs[0];
				}
			} else {
				if ((ModifierKeys&Keys.Shift) == Keys.Shift) {
					this.btnSelection.Text=(removeColor(strs[num-1]));
					selectionText=strs[num-1];
				} else {
					this.btnSelection.Text=(removeColor(strs[num+1]));
					selectionText=strs[num+1];
				}
			}

			// The color comes from the raw line, so 青, 赤 or 黄 tints the button even though the
			// caption has them removed. 青 is tested first.
			if (selectionText == "") {
				this.btnSelection.BackColor=SystemColors.Control;
			} else if (selectionText == "(削除)") {
				this.btnSelection.BackColor=Color.DarkGray;
			} else if (selectionText.IndexOf("青")>=0) {
				this.btnSelection.BackColor=Color.SkyBlue;
			} else if (selectionText.IndexOf("赤")>=0) {
				this.btnSelection.BackColor=Color.Pink;
			} else if (selectionText.IndexOf("黄")>=0) {
				this.btnSelection.BackColor=Color.Yellow;
			} else {
				this.btnSelection.BackColor=SystemColors.Control;
			}
			frm1.saveUiItemToSItem(this, this.sItem);
		}
	}
}
