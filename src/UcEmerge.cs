/*
 * A Windows Forms control whose five drop-down lists define one rule for spotting sharp price
 * rises and falls in a stock, with a color swatch that tags each report the rule produces.
 * checkParams looks for contradictory combinations of selections. checkEmerge is then called for a
 * stock sample and runs the opening-gap, current-price, up/down, near-high/low and volume checks.
 * Each check appends HTML fragments to a headline string and a price-detail string and sets its
 * own pass flag. A report is made only when every flag holds; the StockItem's hit counters then
 * advance and the headline is prefixed with the colored date and counts. Every check works from
 * the combo boxes' SelectedIndex, so the item order built in InitializeComponent defines what each
 * index means.
 */
using System;
using System.Windows.Forms;

namespace CheckStock
{
	// ---------------------------------------
	//　急騰急落検知レポート
	// ---------------------------------------
	public class UcEmerge : UserControl
	{
		/// <summary>
		/// Set by the owner before any check runs; every check method logs through it, and
		/// changeSelectionForWelnovo reads a flag from it.
		/// </summary>
		public Form1 frm1;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Index 0 ignores the opening. Indices 1-9 require a gap up and 10-18 a gap down. Indices
		/// 19-33 require an opening within ±(index-18)% of lastPrice, 34 an opening exactly one
		/// price-limit width away, and 35-45 an opening at least (index-35)% of lastPrice inside
		/// the price limit.
		/// </summary>
		public System.Windows.Forms.ComboBox cbbxEmergeGap;
		/// <summary>
		/// Indices 0-9 mean up, 10-19 mean down and 20 means none. The number before the percent
		/// sign in the selected label is the threshold, so relabelling an item changes its
		/// threshold. The change is measured from the sample nBefore steps back.
		/// </summary>
		public System.Windows.Forms.ComboBox cbbxEmergeUpDn;
		/// <summary>
		/// Index 0 is off. 1-4 mean a drop from the day's high, 5-8 a rise from the day's low, and
		/// 9-18 and 19-28 a fall or rise against lastPrice. 29 and 40 mean exactly at the lower or
		/// upper price limit, and 30-39 and 41-50 mean within a given percent of those limits.
		/// </summary>
		public System.Windows.Forms.ComboBox cbbxEmergePeak;
		/// <summary>
		/// Index 0 is off, 1 requires the current price within about 1% of the day's high, and 2
		/// requires it within about 1% of the day's low.
		/// </summary>
		public System.Windows.Forms.ComboBox cbbxEmergeHL;
		/// <summary>
		/// Its BackColor, chosen through pbColor_Click, becomes the background of the date at the
		/// head of each report.
		/// </summary>
		public System.Windows.Forms.PictureBox pbColor;
		public System.Windows.Forms.CheckBox ckbxOncePerDay;
		/// <summary>
		/// Same item layout as cbbxEmergeUpDn, but the change is measured from the sample nBefore+2
		/// steps back.
		/// </summary>
		public System.Windows.Forms.ComboBox cbbxEmergeUpDn2;

		public UcEmerge()
		{
			InitializeComponent();
		}

		//Operators

		public void changeSelectionForWelnovo()
		{
			// Acts only when the owner's flag is set. Each Replace rewrites every matching
			// substring of the label as it currently stands, so a second call would rewrite the
			// already rewritten labels.
			if (frm1.WelnovoOnly)
			{
				// These labels also feed thresholds: getPeakPercentWhenFromTopOrUpYest parses
				// items 1-4 and 19-28, so the numbers written here become the percentages
				// checkPeak uses. For example, item 1 then demands a 10% drop from the high.
				cbbxEmergePeak.Items[1] = ((string)cbbxEmergePeak.Items[1]).Replace("2", "10");
				cbbxEmergePeak.Items[2] = ((string)cbbxEmergePeak.Items[2]).Replace("3", "13");
				cbbxEmergePeak.Items[3] = ((string)cbbxEmergePeak.Items[3]).Replace("4", "15");
				cbbxEmergePeak.Items[4] = ((string)cbbxEmergePeak.Items[4]).Replace("5", "18");

				cbbxEmergePeak.Items[19] = ((string)cbbxEmergePeak.Items[19]).Replace("1", "1");
				cbbxEmergePeak.Items[20] = ((string)cbbxEmergePeak.Items[20]).Replace("2", "2");
				cbbxEmergePeak.Items[21] = ((string)cbbxEmergePeak.Items[21]).Replace("3", "3");
				cbbxEmergePeak.Items[22] = ((string)cbbxEmergePeak.Items[22]).Replace("4", "4");
				cbbxEmergePeak.Items[23] = ((string)cbbxEmergePeak.Items[23]).Replace("5", "5");
				cbbxEmergePeak.Items[24] = ((string)cbbxEmergePeak.Items[24]).Replace("7", "6");
				cbbxEmergePeak.Items[25] = ((string)cbbxEmergePeak.Items[25]).Replace("9", "8");
				cbbxEmergePeak.Items[26] = ((string)cbbxEmergePeak.Items[26]).Replace("11", "10");
				cbbxEmergePeak.Items[27] = ((string)cbbxEmergePeak.Items[27]).Replace("13", "13");
				cbbxEmergePeak.Items[28] = ((string)cbbxEmergePeak.Items[28]).Replace("15", "15");

				// getUpDnPercent parses the number before the percent sign, so after this item 0
				// yields 1.5 and item 9 yields 8. Only the up half (items 0-9) is rewritten; the
				// down items 10-19 keep their labels.
				cbbxEmergeUpDn.Items[0] = ((string)cbbxEmergeUpDn.Items[0]).Replace("1", "1.5");
				cbbxEmergeUpDn.Items[1] = ((string)cbbxEmergeUpDn.Items[1]).Replace("2", "2");
				cbbxEmergeUpDn.Items[2] = ((string)cbbxEmergeUpDn.Items[2]).Replace("3", "2.5");
				cbbxEmergeUpDn.Items[3] = ((string)cbbxEmergeUpDn.Items[3]).Replace("4", "3");
				cbbxEmergeUpDn.Items[4] = ((string)cbbxEmergeUpDn.Items[4]).Replace("5", "3.5");
				cbbxEmergeUpDn.Items[5] = ((string)cbbxEmergeUpDn.Items[5]).Replace("6", "4");
				cbbxEmergeUpDn.Items[6] = ((string)cbbxEmergeUpDn.Items[6]).Replace("7", "5");
				cbbxEmergeUpDn.Items[7] = ((string)cbbxEmergeUpDn.Items[7]).Replace("8", "6");
				cbbxEmergeUpDn.Items[8] = ((string)cbbxEmergeUpDn.Items[8]).Replace("9", "7");
				cbbxEmergeUpDn.Items[9] = ((string)cbbxEmergeUpDn.Items[9]).Replace("10", "8");

				cbbxEmergeUpDn2.Items[0] = ((string)cbbxEmergeUpDn2.Items[0]).Replace("1", "1.5");
				cbbxEmergeUpDn2.Items[1] = ((string)cbbxEmergeUpDn2.Items[1]).Replace("2", "2");
				cbbxEmergeUpDn2.Items[2] = ((string)cbbxEmergeUpDn2.Items[2]).Replace("3", "2.5");
				cbbxEmergeUpDn2.Items[3] = ((string)cbbxEmergeUpDn2.Items[3]).Replace("4", "3");
				cbbxEmergeUpDn2.Items[4] = ((string)cbbxEmergeUpDn2.Items[4]).Replace("5", "3.5");
				cbbxEmergeUpDn2.Items[5] = ((string)cbbxEmergeUpDn2.Items[5]).Replace("6", "4");
				cbbxEmergeUpDn2.Items[6] = ((string)cbbxEmergeUpDn2.Items[6]).Replace("7", "5");
				cbbxEmergeUpDn2.Items[7] = ((string)cbbxEmergeUpDn2.Items[7]).Replace("8", "6");
				cbbxEmergeUpDn2.Items[8] = ((string)cbbxEmergeUpDn2.Items[8]).Replace("9", "7");
				cbbxEmergeUpDn2.Items[9] = ((string)cbbxEmergeUpDn2.Items[9]).Replace("10", "8");
			}
		}

		//　上昇率、下降率をテキストから取得する
		public void getUpDnPercent(ComboBox cbbx, ref EmergeUpDn isUpDownNone, ref double curPercent)
		{
			// Direction comes from the index alone: 0-9 give Up, 10-19 give Down, and anything
			// else, such as 20 ("---"), gives None and leaves curPercent untouched. The percent
			// stays positive for both directions because the direction is carried by the enum.
			isUpDownNone = (cbbx.SelectedIndex < 10) ? EmergeUpDn.Up : ((cbbx.SelectedIndex < 20) ? EmergeUpDn.Down : EmergeUpDn.None);
			if (isUpDownNone == EmergeUpDn.Up || isUpDownNone == EmergeUpDn.Down)
			{
				string orgText = cbbx.Text;
				string newStr = "";
				// Tool.parseText gets an empty start marker and the percent sign as its end
				// marker, and the piece it returns is parsed, so "3%下降▼" gives 3. double.Parse
				// throws if that piece is not a number.
				Tool.parseText(ref orgText, "", "%", ref newStr);
				curPercent = double.Parse(newStr);
			}
		}

		//　高値にしめした％を取得する
		public void getPeakPercentWhenFromTopOrUpYest(ComboBox cbbx, ref double percent)
		{
			// Items 1-4 carry a drop-from-high percentage and items 19-28 a rise-over-previous-day
			// percentage, each written between fixed label phrases. Any other index shows a
			// message box and leaves percent as the caller set it.
			if (0 < cbbx.SelectedIndex && cbbx.SelectedIndex <= 4)
			{
				string orgText = cbbx.Text;
				string newStr = "";
				Tool.parseText(ref orgText, "現値が高値より", "％以上安く", ref newStr);
				percent = double.Parse(newStr);
			}
			else if (18 < cbbx.SelectedIndex && cbbx.SelectedIndex <= 28)
			{
				string orgText = cbbx.Text;
				string newStr = "";
				Tool.parseText(ref orgText, "前日比", "％以上高く", ref newStr);
				percent = double.Parse(newStr);
			}
			else
			{
				MessageBox.Show("getPeakPercentWhenFromTop：ここに到達することはありません。");
			}
		}

		//　重複の期間中に異常な比較がされていないかチェック
		public string checkParams(EmergeParam epara)
		{
			// An empty string means the selections are consistent. Each conflict found overwrites
			// msg, so only the last one detected is returned.
			string msg = "";

			// A negative SelectedIndex means nothing is chosen. This is tested first because
			// getUpDnPercent treats -1 as Up and would otherwise try to parse the combo's free
			// text.
			if (cbbxEmergeGap.SelectedIndex < 0
				|| cbbxEmergePeak.SelectedIndex < 0
				|| cbbxEmergeUpDn2.SelectedIndex < 0
				|| cbbxEmergeUpDn.SelectedIndex < 0
				|| cbbxEmergeHL.SelectedIndex < 0
			)
			{
				msg = "選択肢から、選択を行ってください。";
				return msg;
			}

			int peakSelIndex = cbbxEmergePeak.SelectedIndex;
			EmergeUpDn isUpDownNone = EmergeUpDn.None;
			double upDnPercent = 0d;
			getUpDnPercent(cbbxEmergeUpDn, ref isUpDownNone, ref upDnPercent);
			EmergeUpDn isUpDownNone2 = EmergeUpDn.None;
			double upDnPercent2 = 0d;
			getUpDnPercent(cbbxEmergeUpDn2, ref isUpDownNone2, ref upDnPercent2);
			int hlSelIndex = cbbxEmergeHL.SelectedIndex;

			switch (peakSelIndex)
			{
				case 0:
					//do nothing
					break;
				case 1:
				case 2:
				case 3:
				case 4:
					// Peak items 1-4 require a drop of at least gap% from the high, and a Down
					// filter demanding more than that is reported. For example, peak index 1 (2%)
					// with "3%下降▼" gives 2 < 3, so a message is produced.
					double gap = 0d;
					getPeakPercentWhenFromTopOrUpYest(cbbxEmergePeak, ref gap);
					//高値から安く、比較
					if (isUpDownNone == EmergeUpDn.Down)
					{
						//高値から、－（安く）、比較上昇率は、回転できない。
						if (gap < upDnPercent)
						{
							msg = cbbxEmergePeak.Text + cbbxEmergeUpDn.Text + "することはありません。";
						}
					}
					if (isUpDownNone2 == EmergeUpDn.Down)
					{
						//高値から、－（安く）、比較上昇率は、回転できない。
						if (gap < upDnPercent2)
						{
							msg = cbbxEmergePeak.Text + cbbxEmergeUpDn2.Text + "することはありません。";
						}
					}
					break;
				case 5:
				case 6:
				case 7:
				case 8:
					//安値から高く、比較
					int lowPercent = peakSelIndex - 3;
					if (isUpDownNone == EmergeUpDn.Up)
					{
						//安値から＋（高く）、比較下降率は、回転できない。
						if (lowPercent < upDnPercent)
						{
							msg = cbbxEmergePeak.Text + cbbxEmergeUpDn.Text + "することはありません。";
						}
					}
					if (isUpDownNone2 == EmergeUpDn.Up)
					{
						//安値から＋（高く）、比較下降率は、回転できない。
						if (lowPercent < upDnPercent2)
						{
							msg = cbbxEmergePeak.Text + cbbxEmergeUpDn2.Text + "することはありません。";
						}
					}
					break;
				// Index 29 is the STOP-low item, and any Up filter combined with it is reported.
				case 29:
					//STOP安値
					if (isUpDownNone == EmergeUpDn.Up)
					{
						msg = cbbxEmergePeak.Text + cbbxEmergeUpDn.Text + "することはありません。";
					}
					if (isUpDownNone2 == EmergeUpDn.Up)
					{
						msg = cbbxEmergePeak.Text + cbbxEmergeUpDn2.Text + "することはありません。";
					}
					break;
				// Index 40 is the STOP-high item, and any Down filter combined with it is
				// reported.
				case 40:
					//STOP高値
					if (isUpDownNone == EmergeUpDn.Down)
					{
						msg = cbbxEmergePeak.Text + cbbxEmergeUpDn.Text + "することはありません。";
					}
					if (isUpDownNone2 == EmergeUpDn.Down)
					{
						msg = cbbxEmergePeak.Text + cbbxEmergeUpDn2.Text + "することはありません。";
					}
					break;
				default:
					//do nothing
					break;
			}

			// HL index 1 (near the high) is reported with a Down filter and index 2 (near the low)
			// with an Up filter. This runs after the peak switch, so it overwrites the peak
			// message when both conflict.
			if (hlSelIndex == 1)
			{
				//高値
				if (isUpDownNone == EmergeUpDn.Down)
				{
					msg = cbbxEmergeUpDn.Text + "で、" + cbbxEmergeHL.Text + "であることはありません。";
				}
				if (isUpDownNone2 == EmergeUpDn.Down)
				{
					msg = cbbxEmergeUpDn2.Text + "で、" + cbbxEmergeHL.Text + "であることはありません。";
				}
			}
			else if (hlSelIndex == 2)
			{
				//安値
				if (isUpDownNone == EmergeUpDn.Up)
				{
					msg = cbbxEmergeUpDn.Text + "で、" + cbbxEmergeHL.Text + "であることはありません。";
				}
				if (isUpDownNone2 == EmergeUpDn.Up)
				{
					msg = cbbxEmergeUpDn2.Text + "で、" + cbbxEmergeHL.Text + "であることはありません。";
				}
			}

			return msg;
		}

		//	始値と前日比の％を計算 
		private int getGapPercent(int orgPercent)
		{
			// Converts a gap item's position within its group of nine to the percent in its label.
			// Positions 1-5 map to themselves and 6-9 map to 7, 9, 11 and 13; for example, GD item
			// 15 gives 15-9=6 and so 7%.
			int percent = orgPercent;
			if (orgPercent == 6)
			{
				percent = 7;
			}
			else if (orgPercent == 7)
			{
				percent = 9;
			}
			else if (orgPercent == 8)
			{
				percent = 11;
			}
			else if (orgPercent == 9)
			{
				percent = 13;
			}
			return percent;
		}

		/// <summary>
		/// Shifts the up/down window thresholds by marketCap: at or above emergeUpperMC the
		/// threshold drops, and at or below emergeLowerMC it rises. Both shifts apply if the two
		/// limits overlap, and a non-positive marketCap leaves the offset at 0.
		/// </summary>
		private double getUpDnOffset(StockItem sItem, EmergeParam epara)
		{
			double offset = 0;
			//アップ＋、ダウンー、
			if (0d < sItem.marketCap && epara.emergeUpperMC <= sItem.marketCap)
			{
				offset -= epara.emergeUpperMCUpDnMinus;
			}
			if (0d < sItem.marketCap && sItem.marketCap <= epara.emergeLowerMC)
			{
				offset += epara.emergeLowerMCUpDnPlus;
			}
			return offset;
		}

		/// <summary>
		/// Judges the opening against lastPrice, which the labels treat as the previous day's
		/// price. Every handled index sets check; an index outside 0-45 leaves check as the caller
		/// set it, and both callers start it at true.
		/// </summary>
		private void checkGuGd(StockItem sItem, EmergeParam epara, ref string topMsg, ref string priceMsg, ref bool check)
		{
			int gapSelIdx = cbbxEmergeGap.SelectedIndex;
			// The integer offset moves the gap-up and gap-down thresholds and widens or narrows
			// the ± band. Large caps subtract from it, while small caps and stocks whose lastPrice
			// is below emergeYestPrice add to it.
			int offset = 0;
			if (0d < sItem.marketCap && epara.emergeUpperMC <= sItem.marketCap)
			{
				offset -= epara.emergeUpperMCStartMinus;
			}
			if (0d < sItem.marketCap && sItem.marketCap <= epara.emergeLowerMC)
			{
				offset += epara.emergeLowerMCStartPlus;
			}
			if (0 < sItem.lastPrice && sItem.lastPrice < epara.emergeYestPrice)
			{
				offset += epara.emergeYestPriceStartPlus;
			}
			frm1.printStatus(PrintMode.LogOnly, "-------check1");
			frm1.printStatus(PrintMode.LogOnly, "IF 0 < cbbxEmergeGap.SelectedIndex(" + cbbxEmergeGap.Text + ")");
			if (gapSelIdx == 0)
			{
				//寄付きを無視
				frm1.printStatus(PrintMode.LogOnly, "false --- check1 = true");
				check = true;
			}
			else if (0 < gapSelIdx && gapSelIdx <= 9)
			{
				//同じに△
				frm1.printStatus(PrintMode.LogOnly, "true");
				// Example: index 3 with offset 0 needs 3%. A lastPrice of 1000 and a startPrice of
				// 1035 give diffP1 = 3.5, so the check passes and "3.5%" goes into the headline.
				int percent1 = getGapPercent(gapSelIdx) + offset;
				double diffP1 = 100 * (sItem.startPrice - sItem.lastPrice) / (double)sItem.lastPrice;
				frm1.printStatus(PrintMode.LogOnly, "IF (double)(percent) (" + percent1 + ") <= diffP(" + diffP1 + ")");
				if (percent1 <= diffP1)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check1 = true");
					string anker = sItem.lastPrice + "⇒" + sItem.startPrice;
					topMsg += "始値<b><font size=\"+1\">" + diffP1.ToString("0.#") + "%</font></b>△GU、";
					priceMsg += "①" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check1 = false");
					check = false;
				}
			}
			else if (9 < gapSelIdx && gapSelIdx <= 18)
			{
				//同じに▼
				frm1.printStatus(PrintMode.LogOnly, "true");
				// Index minus 9 reuses the gap-up mapping. The difference is measured downward, so
				// a lower opening gives a positive value.
				int percent2 = getGapPercent(gapSelIdx - 9) + offset;
				double diffP2 = 100 * (sItem.lastPrice - sItem.startPrice) / (double)sItem.lastPrice;
				frm1.printStatus(PrintMode.LogOnly, "IF percent (" + percent2 + ") <= diffP(" + diffP2 + ")");
				if (percent2 <= diffP2)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check1 = true");
					string anker = sItem.lastPrice + "⇒" + sItem.startPrice;
					topMsg += "始値<b><font size=\"+1\">" + diffP2.ToString("0.#") + "%</font></b>▼GD、";
					priceMsg += "①" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check1 = false");
					check = false;
				}
			}
			else if (18 < gapSelIdx && gapSelIdx <= 33)
			{
				//同じに■
				frm1.printStatus(PrintMode.LogOnly, "true");
				// The band is index-18 percent either side, so index 21 accepts any opening within
				// ±3%. The signed value is kept for the message.
				int nPercent = gapSelIdx - 18 + offset;
				double diffPercent = 100 * (sItem.startPrice - (double)sItem.lastPrice) / (double)sItem.lastPrice;
				double dPercent = System.Math.Abs(diffPercent);
				frm1.printStatus(PrintMode.LogOnly, "IF diffP(" + dPercent + ")<= percent (" + nPercent + ") ");
				if (dPercent <= nPercent)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check1 = true");
					string anker = sItem.lastPrice + "⇒" + sItem.startPrice;
					topMsg += "始値<b><font size=\"+1\">" + diffPercent.ToString("0.#") + "%</font></b>■、";
					priceMsg += "①" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check1 = false");
					check = false;
				}
			}
			else if (gapSelIdx == 34)
			{
				//寄付きSTOP高値／安値△
				frm1.printStatus(PrintMode.LogOnly, "true");
				// Passes only when the opening is exactly one price-limit width from lastPrice in
				// either direction. The width comes from Tool.getPriceWidth for lastPrice.
				int priceWidth = Tool.getPriceWidth(sItem.lastPrice);
				if (System.Math.Abs(sItem.startPrice - sItem.lastPrice) == priceWidth)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check1 = true");
					double percent3 = 100 * (sItem.startPrice - sItem.lastPrice) / (double)sItem.lastPrice;
					string anker = sItem.lastPrice + "⇒" + sItem.startPrice;
					topMsg += "始値<b><font size=\"+1\">" + percent3.ToString("0.#") + "%</font></b>STOP値■、";
					priceMsg += "①" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check1 = false");
					check = false;
				}
			}
			else if (gapSelIdx > 34 && gapSelIdx <= 45)
			{
				//寄付きが値幅制限±x％以内■で,
				frm1.printStatus(PrintMode.LogOnly, "true");
				// baseP runs from 0 to 10. highStopNum is the room from the opening up to the
				// upper limit, and lowStopNum is the room from the lower limit up to the opening;
				// the check passes when either room is at least baseP% of lastPrice. Example:
				// lastPrice 1000, width 150 and opening 1100 give rooms of 50 and 250; index 37
				// (baseP 2) needs 20, so it passes.
				double baseP = gapSelIdx - 35;
				int priceWidth = Tool.getPriceWidth(sItem.lastPrice);
				double diffPercent = 100 * (sItem.startPrice - sItem.lastPrice) / (double)sItem.lastPrice;
				double highStopNum = sItem.lastPrice + (double)priceWidth - sItem.startPrice;
				double lowStopNum = sItem.startPrice - ((double)sItem.lastPrice - (double)priceWidth);
				double noStopNum = sItem.lastPrice * baseP / 100d;
				if ((noStopNum <= highStopNum) || (noStopNum <= lowStopNum))
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check1 = true");
					string anker = sItem.lastPrice + "⇒" + sItem.startPrice;
					topMsg += "始値<b><font size=\"+1\">" + diffPercent.ToString("0.#") + "%</font></b>■、";
					priceMsg += "①" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check1 = false");
					check = false;
				}
			}
		}

		//	前日比の％を計算 
		private int getPeakPercent(int orgPercent)
		{
			// Same mapping as getGapPercent, plus 10 maps to 15, covering the ten previous-day
			// drop items. For example, peak index 17 gives 9 and so 13%.
			int percent = orgPercent;
			if (orgPercent == 6)
			{
				percent = 7;
			}
			else if (orgPercent == 7)
			{
				percent = 9;
			}
			else if (orgPercent == 8)
			{
				percent = 11;
			}
			else if (orgPercent == 9)
			{
				percent = 13;
			}
			else if (orgPercent == 10)
			{
				percent = 15;
			}
			return percent;
		}

		/// <summary>
		/// Judges the price of the sample being examined (curPriceOverride), not the stock's latest
		/// price. Every percentage is divided by lastPrice, so distances from the day's high or low
		/// are also expressed relative to it.
		/// </summary>
		private void checkPeak(StockItem sItem, EmergeParam epara, int curPriceOverride, ref string topMsg, ref string priceMsg, ref bool check)
		{
			int peakSelIdx = cbbxEmergePeak.SelectedIndex;
			// The offset is applied only to the previous-day groups (9-18 and 19-28); the
			// high/low, STOP and limit groups ignore it.
			int offset = 0;
			if (0d < sItem.marketCap && epara.emergeUpperMC <= sItem.marketCap)
			{
				offset -= epara.emergeUpperMCCurMinus;
			}
			if (0d < sItem.marketCap && sItem.marketCap <= epara.emergeLowerMC)
			{
				offset += epara.emergeLowerMCCurPlus;
			}
			if (0 < sItem.lastPrice && sItem.lastPrice < epara.emergeYestPrice)
			{
				offset += epara.emergeYestPriceCurPlus;
			}
			frm1.printStatus(PrintMode.LogOnly, "-------check2");
			frm1.printStatus(PrintMode.LogOnly, "IF 0 < cbbxEmergePeak.Text(" + cbbxEmergePeak.Text + ")");
			if (peakSelIdx == 0)
			{
				//寄付きを無視
				frm1.printStatus(PrintMode.LogOnly, "false --- check2 = true");
				check = true;
			}
			else if (0 < peakSelIdx && peakSelIdx <= 4)
			{
				//▼
				frm1.printStatus(PrintMode.LogOnly, "true");
				double percent1 = 0d;
				// The threshold is parsed from the label, so numbers rewritten by
				// changeSelectionForWelnovo take effect here. Example: high 1050, current price
				// 1020 and lastPrice 1000 give 3%, which passes items 1 and 2 (2% and 3%).
				getPeakPercentWhenFromTopOrUpYest(cbbxEmergePeak, ref percent1);
				double diffP1 = 100 * (sItem.highPrice - curPriceOverride) / (double)sItem.lastPrice;
				frm1.printStatus(PrintMode.LogOnly, "IF (double)(percent) (" + percent1 + ") <= diffP(" + diffP1 + ")");
				if (percent1 <= diffP1)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check2 = true");
					string anker = sItem.highPrice + "⇒" + curPriceOverride;
					topMsg += "高値より<b><font size=\"+1\">" + diffP1.ToString("0.#") + "%</font></b>▼安、";
					priceMsg += "②" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check2 = false");
					check = false;
				}
			}
			else if (4 < peakSelIdx && peakSelIdx <= 8)
			{
				//△
				int num2 = peakSelIdx - 3;
				frm1.printStatus(PrintMode.LogOnly, "true");
				// num2 is the label's percent (indices 5-8 give 2-5). The rise is measured from
				// the day's low to the current price.
				double diffP2 = 100 * (curPriceOverride - sItem.lowPrice) / (double)sItem.lastPrice;
				frm1.printStatus(PrintMode.LogOnly, "IF (double)(percent) (" + num2 + ") <= diffP(" + diffP2 + ")");
				if (num2 <= diffP2)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check2 = true");
					string anker = sItem.lowPrice + "⇒" + curPriceOverride;
					topMsg += "安値より<b><font size=\"+1\">" + diffP2.ToString("0.#") + "%</font></b>△高、";
					priceMsg += "②" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check2 = false");
					check = false;
				}
			}
			else if (8 < peakSelIdx && peakSelIdx <= 18)
			{
				//▼
				frm1.printStatus(PrintMode.LogOnly, "true");
				// Example: index 14 gives getPeakPercent(6) = 7 plus the offset. lastPrice 1000
				// and a current price of 925 make diffP3 = 7.5, which passes when the offset is 0.
				int num3 = getPeakPercent(peakSelIdx - 8) + offset;
				double diffP3 = 100 * (sItem.lastPrice - curPriceOverride) / (double)sItem.lastPrice;
				if (num3 <= diffP3)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check2 = true");
					string anker = sItem.lastPrice + "⇒" + curPriceOverride;
					topMsg += "前日比<b><font size=\"+1\">" + diffP3.ToString("0.#") + "%</font></b>▼安、";
					priceMsg += "②" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check2 = false");
					check = false;
				}
			}
			else if (18 < peakSelIdx && peakSelIdx <= 28)
			{
				//△
				frm1.printStatus(PrintMode.LogOnly, "true");
				double percent3 = 0d;
				getPeakPercentWhenFromTopOrUpYest(cbbxEmergePeak, ref percent3);
				double diffP3 = 100 * (curPriceOverride - sItem.lastPrice) / (double)sItem.lastPrice;
				// The percent parsed from the label plus the offset must not exceed the rise over
				// lastPrice.
				if (percent3 + offset <= diffP3)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check2 = true");
					string anker = sItem.lastPrice + "⇒" + curPriceOverride;
					topMsg += "前日比<b><font size=\"+1\">" + diffP3.ToString("0.#") + "%</font></b>△高、";
					priceMsg += "②" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check2 = false");
					check = false;
				}
			}
			else if (peakSelIdx == 29)
			{
				//STOP安値
				frm1.printStatus(PrintMode.LogOnly, "true");
				int priceWidth = Tool.getPriceWidth(sItem.lastPrice);
				// Exact equality is required: the current price must sit precisely one price-limit
				// width below lastPrice, and any other value fails.
				if (sItem.lastPrice - curPriceOverride == priceWidth)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check2 = true");
					double percent5 = 100 * (curPriceOverride - sItem.lastPrice) / (double)sItem.lastPrice;
					string anker = sItem.lastPrice + "⇒" + curPriceOverride;
					topMsg += "前日比<b><font size=\"+1\">" + percent5.ToString("0.#") + "%</font></b>▼STOP安値、";
					priceMsg += "②" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check2 = false");
					check = false;
				}
			}
			else if (29 < peakSelIdx && peakSelIdx <= 39)
			{
				// "現値が値幅下限+x%以上安く▼"
				frm1.printStatus(PrintMode.LogOnly, "true");
				// peakBP runs from 1 to 10. highStopNum is how far the current price sits above
				// the lower limit, and the check passes when that is at most peakBP% of lastPrice.
				// Example: lastPrice 1000, width 150 and current 870 give 20, which passes index
				// 32 (limit 30).
				double peakBP = peakSelIdx - 29;
				int priceWidth = Tool.getPriceWidth(sItem.lastPrice);
				double diffPercent = 100 * (curPriceOverride - sItem.lastPrice) / (double)sItem.lastPrice;
				double highStopNum = curPriceOverride - ((double)sItem.lastPrice - (double)priceWidth);
				double noStopNum = sItem.lastPrice * peakBP / 100d;
				if (highStopNum <= noStopNum)
				{
					string anker = sItem.lastPrice + "⇒" + curPriceOverride;
					topMsg += "前日比<b><font size=\"+1\">" + diffPercent.ToString("0.#") + "%</font></b>▼安、";
					priceMsg += "②" + anker + "／";
					check = true;
				}
				else
				{
					check = false;
				}
			}
			else if (peakSelIdx == 40)
			{
				//STOP高値
				frm1.printStatus(PrintMode.LogOnly, "true");
				int priceWidth = Tool.getPriceWidth(sItem.lastPrice);
				// Exact equality is required: the current price must sit precisely one price-limit
				// width above lastPrice.
				if (curPriceOverride - sItem.lastPrice == priceWidth)
				{
					frm1.printStatus(PrintMode.LogOnly, "true --- check1 = true");
					double percent7 = 100 * (curPriceOverride - sItem.lastPrice) / (double)sItem.lastPrice;
					string anker = sItem.lastPrice + "⇒" + curPriceOverride;
					topMsg += "前日比<b><font size=\"+1\">" + percent7.ToString("0.#") + "%</font></b>△STOP高値、";
					priceMsg += "②" + anker + "／";
					check = true;
				}
				else
				{
					frm1.printStatus(PrintMode.LogOnly, "false --- check1 = false");
					check = false;
				}
			}
			else if (40 < peakSelIdx && peakSelIdx <= 50)
			{
				// "現値が値幅上限-x%以上高く△"
				frm1.printStatus(PrintMode.LogOnly, "true");
				// This measures how far the current price sits below the upper limit. Example:
				// lastPrice 1000, width 150 and current 1130 give 20, which passes index 43 (limit
				// 30).
				double peakTP = peakSelIdx - 40;
				int priceWidth = Tool.getPriceWidth(sItem.lastPrice);
				double diffPercent = 100 * (curPriceOverride - sItem.lastPrice) / (double)sItem.lastPrice;
				double highStopNum = sItem.lastPrice + (double)priceWidth - curPriceOverride;
				double noStopNum = sItem.lastPrice * peakTP / 100d;
				if (highStopNum <= noStopNum)
				{
					string anker = sItem.lastPrice + "⇒" + curPriceOverride;
					topMsg += "前日比<b><font size=\"+1\">" + diffPercent.ToString("0.#") + "%</font></b>△高、";
					priceMsg += "②" + anker + "／";
					check = true;
				}
				else
				{
					check = false;
				}
			}
		}

		private void checkHighLow(StockItem sItem, int curPriceOverride, ref string topMsg, ref string priceMsg, ref bool check)
		{
			int selIdx = cbbxEmergeHL.SelectedIndex;
			// check starts false, so only the off setting or a met condition passes. Adding 0.5
			// before the int cast rounds to the nearest integer: a high of 1000 gives 990, so any
			// price from 990 up counts as near the high, and a low of 1000 gives a ceiling of
			// 1010.
			check = false;
			if (selIdx == 0)
			{
				check = true;
				return;
			}

			if (selIdx == 1)
			{
				if ((int)(sItem.highPrice * 0.99 + 0.5) <= curPriceOverride)
				{
					topMsg += "今がほぼ高値△、";
					priceMsg = priceMsg + "⑤高値" + sItem.highPrice + "／";
					check = true;
					return;
				}
			}
			else if (selIdx == 2)
			{
				int lowLimit = (int)(sItem.lowPrice * 1.01 + 0.5);
				if (curPriceOverride <= lowLimit)
				{
					topMsg += "今がほぼ安値▼、";
					priceMsg = priceMsg + "⑤安値" + sItem.lowPrice + "／";
					check = true;
				}
			}
		}

		/// <summary>
		/// Compares today's performStocks with the 25-day average held by siuc. psMagRate is the
		/// required excess in percent. An empty rate disables this filter, and missing history
		/// passes the filter but tags the detail text.
		/// </summary>
		private void checkPerformStocks(StockItem sItem, StockItemUc siuc, EmergeParam epara, ref string topMsg, ref string priceMsg, ref bool check)
		{
			double emergeVolumeTimes = 0d;
			string rateText = epara.psMagRate;
			string rateStr = "";
			Tool.parseText(ref rateText, "", "%", ref rateStr);
			if (rateStr == "")
			{
				check = true;
				return;
			}
			if (siuc == null || siuc.ave25PerformStocks <= 0)
			{
				check = true;
				priceMsg += "⑥履歴不足";
				return;
			}
			emergeVolumeTimes = double.Parse(rateStr);
			// diffPercent is the excess over the average; for example, an average of 100000 and
			// 250000 today give 150%.
			double diffPercent = 100d * ((double)sItem.performStocks - (double)siuc.ave25PerformStocks) / (double)siuc.ave25PerformStocks;
			double aveUnits = double.MaxValue;
			// A zero sUnit leaves aveUnits at double.MaxValue, which fails the later limit of 300.
			if (sItem.sUnit != 0)
			{
				aveUnits = siuc.ave25PerformStocks / sItem.sUnit;
			}
			// "tt" yields the current culture's AM/PM designator, which is matched against the
			// Japanese morning and afternoon strings. Under a culture with other designators
			// neither string matches, and this filter fails.
			string ampm = DateTime.Now.ToString("tt");
			// The check passes only in the morning with diffPercent at least the rate, or in the
			// afternoon with at least 1.2 times the rate. A rate of 100, for example, needs 100%
			// in the morning and 120% in the afternoon.
			if (((!(ampm == "午前")) || (!(emergeVolumeTimes <= diffPercent))) && ((!(ampm == "午後")) || (!(emergeVolumeTimes * 1.2 <= diffPercent))))
			{
				check = false;
			}
			else if (aveUnits <= 300)
			{
				//30万株未満
				int aveThousands = siuc.ave25PerformStocks / 1000;
				int curThousands = sItem.performStocks / 1000;
				string volumeMsg = siuc.nSample + "日平均" + aveThousands + "千⇒現出来" + curThousands + "千";
				topMsg += "出来高" + siuc.nSample + "日比<b><font size=\"+1\">" + diffPercent.ToString("0.#") + "%</font></b>、";
				priceMsg += "⑥" + volumeMsg;
				check = true;
			}
			else
			{
				check = false;
			}
		}

		/// <note>
		/// 当日始値があるかどうかは、
		/// 当日始値か、当日終値があるかどうか
		/// </note>
		/// <param name="dateStr">異動年月日 0930</param>
		/// <param name="nBefore">比較対象の過去数</param>
		/// <param name="maxNum">連続して急騰急落がある場合の報告制限回数</param>
		/// <param name="isEmerged">直後の別基準との比較ができないように</param>

		public double checkEmerge(StockItem sItem, StockItemUc siuc, EmergeParam epara, int baseItemTimeLineNo, string dateStr, int nBefore, int maxNum, ref bool isEmerged, ref string topMsg)
		{
			// double.MinValue is the no-report result. A report returns the percent change that
			// triggered it.
			double ret = double.MinValue;
			string priceMsg = "";

			// When every selection is neutral, with both up/down combos on item 20 ("---"), the
			// rule is off and nothing is checked.
			if (cbbxEmergeGap.SelectedIndex == 0
				&& cbbxEmergePeak.SelectedIndex == 0
				&& cbbxEmergeUpDn2.SelectedIndex == 20
				&& cbbxEmergeUpDn.SelectedIndex == 20
				&& cbbxEmergeHL.SelectedIndex == 0
			)
			{
				isEmerged = false;
				return ret;
			}

			//-----
			if (epara.gyakuhibuOnly && Tool.gyakuhibu(sItem.sCode, false) == "")
			{
				isEmerged = false;
				return ret;
			}

			frm1.printStatus(PrintMode.LogOnly, "IF sItem.past.Count(" + sItem.past.Count + ") == 1");
			// The first-sample path needs exactly one past sample and no earlier hit in isEmerged.
			// When baseItemTimeLineNo is 0, it also needs the gap, peak or high/low filter to be
			// set.
			bool baseCond1 = (!isEmerged && 0 < baseItemTimeLineNo && sItem.past.Count == 1);
			bool baseCond2 = (!isEmerged && baseItemTimeLineNo == 0 && (0 < cbbxEmergeGap.SelectedIndex || 0 < cbbxEmergePeak.SelectedIndex || 0 < cbbxEmergeHL.SelectedIndex) && sItem.past.Count == 1);
			frm1.printStatus(PrintMode.LogOnly, "IF baseCond1(" + baseCond1 + ") == true || baseCond2(" + baseCond2 + ") == true");
			if (baseCond1 || baseCond2)
			{
				frm1.printStatus(PrintMode.LogOnly, "true");
				StockRate item = (StockRate)sItem.past[0];
				frm1.printStatus(PrintMode.LogOnly, "IF sri.price=" + item.price);
				frm1.printStatus(PrintMode.LogOnly, "&& sri.timeLineNo(" + item.timeLineNo + ") == baseItemTimeLineNo(" + baseItemTimeLineNo + ")");
				frm1.printStatus(PrintMode.LogOnly, "&& 0 <= sri.timeLineNo(" + item.timeLineNo + ")");
				frm1.printStatus(PrintMode.LogOnly, "sItem.lastPrice(" + sItem.lastPrice + ") != 0");
				// The sample must belong to the timeline slot being checked. A non-zero lastPrice
				// is required because it is the divisor of every percentage.
				if (item.timeLineNo == baseItemTimeLineNo && 0 <= item.timeLineNo && sItem.lastPrice != 0)
				{
					frm1.printStatus(PrintMode.LogOnly, "true");
					bool isOKGuGd = true;
					bool isOKPeak = true;
					bool isOKHL = true;
					bool isOKUpDn = true;
					bool isOKHLNone = true;
					bool isOKPerformStocks = true;

					// Unlike the multi-sample path, this path replaces topMsg with the
					// first-of-day marker before the checks append to it.
					topMsg = "【<span style=\"background-color: #00FFFF\">今日初</span>】";
					checkGuGd(sItem, epara, ref topMsg, ref priceMsg, ref isOKGuGd);
					checkPeak(sItem, epara, item.price, ref topMsg, ref priceMsg, ref isOKPeak);

					// A report returns this value: the change of this sample's price over
					// lastPrice.
					double diffPercent2 = 100 * (item.price - sItem.lastPrice) / (double)sItem.lastPrice;
					frm1.printStatus(PrintMode.LogOnly, "-------check2");
					//上昇下降なし判定
					EmergeUpDn isUpDownNone2 = EmergeUpDn.None;
					double percent2 = 0d;
					getUpDnPercent(cbbxEmergeUpDn2, ref isUpDownNone2, ref percent2);
					// With a single sample there is nothing earlier to compare against, so any up
					// or down selection in either combo fails this path. It can report only when
					// both combos are on "---".
					if (isUpDownNone2 == EmergeUpDn.None)
					{
						isOKUpDn = true;
					}
					else
					{
						isOKUpDn = false;
					}

					EmergeUpDn isUpDownNone = EmergeUpDn.None;
					double upDnPercent = 0d;
					getUpDnPercent(cbbxEmergeUpDn, ref isUpDownNone, ref upDnPercent);
					frm1.printStatus(PrintMode.LogOnly, "IF cbbxEmergeUpDn.Text(" + cbbxEmergeUpDn.Text + ") <= diffPercent(" + diffPercent2 + ")");

					if (isUpDownNone == EmergeUpDn.None)
					{
						//上昇下降なし
						frm1.printStatus(PrintMode.LogOnly, "true --- isUpDownNone == 2");
						isOKHLNone = true;
					}
					else
					{
						frm1.printStatus(PrintMode.LogOnly, "false --- check4 = false");
						isOKHLNone = false;
					}

					// Both checks use the sample's price; the high/low check compares it with the
					// day's high and low.
					checkHighLow(sItem, item.price, ref topMsg, ref priceMsg, ref isOKHL);
					checkPerformStocks(sItem, siuc, epara, ref topMsg, ref priceMsg, ref isOKPerformStocks);

					frm1.printStatus(PrintMode.LogOnly, "IF check1(" + isOKGuGd + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check2(" + isOKPeak + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check3(" + isOKUpDn + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check4(" + isOKHLNone + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check5(" + isOKHL + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check6(" + isOKPerformStocks + ")== true");
					if (isOKGuGd && isOKPeak && isOKUpDn && isOKHLNone && isOKHL && isOKPerformStocks)
					{
						frm1.printStatus(PrintMode.LogOnly, "ALL=true");
						// Once _nContinue reaches maxNum, the hit is still counted and isEmerged
						// is set, which blocks the later path, but ret stays double.MinValue and
						// only a log line is written. For example, maxNum 3 suppresses the fourth
						// consecutive hit.
						if (maxNum - 1 < sItem._nContinue)
						{
							sItem._nEmergeSigAll++;
							sItem._nEmergeSig++;
							sItem._nContinue++;
							frm1.printStatus(PrintMode.Nml, sItem._nContinue + "回連続の急騰急落なのでレポートしない：" + sItem.sCode + "," + sItem.sName);
							isEmerged = true;
							ret = double.MinValue;
						}
						else
						{
							topMsg = topMsg + "\r\n" + priceMsg;
							isEmerged = true;
							ret = diffPercent2;
							// A negative run count is clamped to 0 before this hit is counted.
							if (sItem._nContinue < 0)
							{
								sItem._nContinue = 0;
							}
							sItem._nEmergeSigAll++;
							sItem._nEmergeSig++;
							sItem._nContinue++;

							string countMsg = "";
							// The run length is shown only from the second consecutive hit on.
							if (1 < sItem._nContinue)
							{
								countMsg = "【" + sItem._nContinue + "回連続/今日" + sItem._nEmergeSig + "回/全" + sItem._nEmergeSigAll + "回】";
							}
							else
							{
								countMsg = "【今日" + sItem._nEmergeSig + "回/全" + sItem._nEmergeSigAll + "回】";
							}
							// The count of hits today, and the count of all hits, are each
							// highlighted when this is the first such hit. The substrings "回/" and
							// "回】" each appear once in these formats, so each closing tag lands
							// right after the intended count.
							if (sItem._nEmergeSig == 1)
							{
								countMsg = countMsg.Replace("今日", "<span style=\"background-color: #00FFFF\">今日");
								countMsg = countMsg.Replace("回/", "回</span>/");
							}
							if (sItem._nEmergeSigAll == 1)
							{
								countMsg = countMsg.Replace("全", "<span style=\"background-color: #00FFFF\">全");
								countMsg = countMsg.Replace("回】", "回</span>】");
							}
							// Masking with 0xFFFFFF drops the alpha byte, and "X06" pads to six
							// hex digits; ARGB FF00FF00, for example, becomes 00FF00.
							int c = pbColor.BackColor.ToArgb() & 0xFFFFFF;
							string bgColor = "<span style=\"background-color: #" + c.ToString("X06") + "\">";
							string clsModal = "</span>";
							topMsg = bgColor + dateStr + clsModal + countMsg + topMsg;
						}
					}
					else
					{
						// When any check fails, the accumulated headline is cleared and isEmerged
						// is reset.
						topMsg = "";
						frm1.printStatus(PrintMode.LogOnly, "ALL=false");
						isEmerged = false;
					}
				}
			}

			//-----以下過去
			frm1.printStatus(PrintMode.LogOnly, "IF 1 < sItem.past.Count(" + sItem.past.Count + ")");
			// nBefore2 is nBefore and nBefore3 is nBefore+2, each capped at Count-1 and set to 0
			// when there is at most one sample. Example: Count 10 and nBefore 3 give 3 and 5,
			// selecting past[6] and past[4] with past[9] as the current sample.
			int nBefore2, nBefore3 = 0;
			if (nBefore < sItem.past.Count)
			{
				nBefore2 = nBefore;
			}
			else if (1 < sItem.past.Count)
			{
				nBefore2 = sItem.past.Count - 1;
			}
			else
			{
				nBefore2 = 0;
			}

			int tBefore = nBefore + 2;
			if (tBefore < sItem.past.Count)
			{
				nBefore3 = tBefore;
			}
			else if (1 < sItem.past.Count)
			{
				nBefore3 = sItem.past.Count - 1;
			}
			else
			{
				nBefore3 = 0;
			}
			// Skipped when the first-sample path reported. It needs nBefore2 above 0, which means
			// at least two samples and an nBefore of 1 or more.
			if (!isEmerged && 0 < nBefore2 && nBefore3 < sItem.past.Count && nBefore2 < sItem.past.Count)
			{
				frm1.printStatus(PrintMode.LogOnly, "true");
				StockRate sriBefore2 = (StockRate)sItem.past[sItem.past.Count - nBefore3 - 1];
				StockRate sriBefore = (StockRate)sItem.past[sItem.past.Count - nBefore2 - 1];
				StockRate sriNow = (StockRate)sItem.past[sItem.past.Count - 1];
				frm1.printStatus(PrintMode.LogOnly, "IF 0 < sriNow.price(" + sriNow.price + ")");
				frm1.printStatus(PrintMode.LogOnly, "&& 0 < sriBefore2.price(" + sriBefore2.price + ")");
				frm1.printStatus(PrintMode.LogOnly, "&& 0 < sriBefore.price(" + sriBefore.price + ")");
				frm1.printStatus(PrintMode.LogOnly, "&& sriNow.timeLineNo(" + sriNow.timeLineNo + ") == baseItemTimeLineNo(" + baseItemTimeLineNo + ")");
				frm1.printStatus(PrintMode.LogOnly, "&& sriBefore2.timeLineNo(" + sriBefore2.timeLineNo + ") == baseItemTimeLineNo(" + (baseItemTimeLineNo - nBefore3) + ")");
				frm1.printStatus(PrintMode.LogOnly, "&& sriBefore.timeLineNo(" + sriBefore.timeLineNo + ") == baseItemTimeLineNo(" + (baseItemTimeLineNo - nBefore2) + ")");
				// Timeline numbers must step back exactly nBefore2 and nBefore3 from
				// baseItemTimeLineNo, so a missing sample anywhere in between makes this path
				// skip.
				if (0 < sriNow.price && 0 < sriBefore2.price && 0 < sriBefore.price && sriNow.timeLineNo == baseItemTimeLineNo && sriBefore2.timeLineNo == baseItemTimeLineNo - nBefore3 && sriBefore.timeLineNo == baseItemTimeLineNo - nBefore2)
				{
					frm1.printStatus(PrintMode.LogOnly, "true");
					bool isOKGuGd = true;
					bool isOKPeak = true;
					bool isOKHL = true;
					bool isOKUpDn = true;
					bool isOKHLNone = true;
					bool isOKPerformStocks = true;

					// In this path topMsg keeps whatever the caller passed, and the checks append
					// to it.
					checkGuGd(sItem, epara, ref topMsg, ref priceMsg, ref isOKGuGd);
					checkPeak(sItem, epara, sriNow.price, ref topMsg, ref priceMsg, ref isOKPeak);

					// This is the change over the longer window (nBefore3 back), compared against
					// cbbxEmergeUpDn2 and still divided by lastPrice. Example: lastPrice 1000,
					// sriBefore2 at 980 and sriNow at 1010 give 3%.
					double diffPercent2 = 100 * (sriNow.price - sriBefore2.price) / (double)sItem.lastPrice;
					//高上昇率
					EmergeUpDn isUpDownNone = EmergeUpDn.None;
					double upDnPercent = 0d;
					getUpDnPercent(cbbxEmergeUpDn2, ref isUpDownNone, ref upDnPercent);
					// The market-cap offset shifts the window thresholds only here and below. For
					// example, a threshold of 3 with a small-cap plus of 1 needs 4%.
					upDnPercent += getUpDnOffset(sItem, epara);
					frm1.printStatus(PrintMode.LogOnly, "-------check2");
					frm1.printStatus(PrintMode.LogOnly, "IF cbbxEmergeUpPercent.Text(" + cbbxEmergeUpDn2.Text + ") <= diffPercent2(" + diffPercent2 + ")");

					string fromMsg, priceRange;
					// None passes. Up needs the change to be at least the threshold, and Down
					// needs the fall (the negated change) to be at least the threshold, so a 3%
					// fall passes a 3% setting.
					if (isUpDownNone == EmergeUpDn.None)
					{
						//上昇下降なし
						frm1.printStatus(PrintMode.LogOnly, "true --- isUpDownNone == 2");
						isOKUpDn = true;
					}
					else if (isUpDownNone == EmergeUpDn.Up && upDnPercent <= diffPercent2)
					{
						frm1.printStatus(PrintMode.LogOnly, "true --- check3 = true");
						fromMsg = "前回より";
						// The text names the number of steps back when it is 2 or more; otherwise
						// it refers to the previous sample.
						if (2 <= nBefore3)
						{
							fromMsg = nBefore3 + "回前より";
						}
						priceRange = sriBefore2.price + "@" + sriBefore2.dt.ToString("HH:mm") + "⇒" + sriNow.price + "@" + sriNow.dt.ToString("HH:mm");
						topMsg += fromMsg + "<b><font size=\"+1\">" + diffPercent2.ToString("0.#") + "%</font></b>△上、";
						priceMsg += "③" + priceRange + "／";
						isOKUpDn = true;
					}
					else if (isUpDownNone == EmergeUpDn.Down && upDnPercent <= -diffPercent2)
					{
						frm1.printStatus(PrintMode.LogOnly, "true --- check3 = true");
						fromMsg = "前回より";
						if (2 <= nBefore3)
						{
							fromMsg = nBefore3 + "回前より";
						}
						priceRange = sriBefore2.price + "@" + sriBefore2.dt.ToString("HH:mm") + "⇒" + sriNow.price + "@" + sriNow.dt.ToString("HH:mm");
						topMsg += fromMsg + "<b><font size=\"+1\">" + (-diffPercent2).ToString("0.#") + "%</font></b>▼下、";
						priceMsg += "③" + priceRange + "／";
						isOKUpDn = true;
					}
					else
					{
						frm1.printStatus(PrintMode.LogOnly, "false --- check3 = false");
						isOKUpDn = false;
					}
					// This is the change over the shorter window (nBefore2 back), checked against
					// cbbxEmergeUpDn with the result recorded in isOKHLNone. Its value is what a
					// report from this path returns.
					double diffPercent = 100 * (sriNow.price - sriBefore.price) / (double)sItem.lastPrice;
					EmergeUpDn isUpDownNone2 = EmergeUpDn.None;
					double upDnPercent2 = 0d;
					getUpDnPercent(cbbxEmergeUpDn, ref isUpDownNone2, ref upDnPercent2);
					upDnPercent2 += getUpDnOffset(sItem, epara);
					frm1.printStatus(PrintMode.LogOnly, "-------check2");
					frm1.printStatus(PrintMode.LogOnly, "IF cbbxEmergeUpPercent.Text(" + cbbxEmergeUpDn.Text + ") <= diffPercent(" + diffPercent + ")");
					if (isUpDownNone2 == EmergeUpDn.None)
					{
						//上昇下降なし
						frm1.printStatus(PrintMode.LogOnly, "true --- isUpDownNone == 2");
						isOKHLNone = true;
					}
					else if (isUpDownNone2 == EmergeUpDn.Up && upDnPercent2 <= diffPercent)
					{
						frm1.printStatus(PrintMode.LogOnly, "true --- check4 = true");
						fromMsg = "前回より";
						if (2 <= nBefore2)
						{
							fromMsg = nBefore2 + "回前より";
						}
						priceRange = sriBefore.price + "@" + sriBefore.dt.ToString("HH:mm") + "⇒" + sriNow.price + "@" + sriNow.dt.ToString("HH:mm");
						topMsg += fromMsg + "<b><font size=\"+1\">" + diffPercent.ToString("0.#") + "%</font></b>△上、";
						priceMsg += "④" + priceRange + "／";
						isOKHLNone = true;
					}
					else if (isUpDownNone2 == EmergeUpDn.Down && upDnPercent2 <= -diffPercent)
					{
						frm1.printStatus(PrintMode.LogOnly, "true --- check4 = true");
						fromMsg = "前回より";
						if (2 <= nBefore2)
						{
							fromMsg = nBefore2 + "回前より";
						}
						priceRange = sriBefore.price + "@" + sriBefore.dt.ToString("HH:mm") + "⇒" + sriNow.price + "@" + sriNow.dt.ToString("HH:mm");
						topMsg += fromMsg + "<b><font size=\"+1\">" + (-diffPercent).ToString("0.#") + "%</font></b>▼下、";
						priceMsg += "④" + priceRange + "／";
						isOKHLNone = true;
					}
					else
					{
						frm1.printStatus(PrintMode.LogOnly, "false --- check4 = false");
						isOKHLNone = false;
					}

					checkHighLow(sItem, sriNow.price, ref topMsg, ref priceMsg, ref isOKHL);
					checkPerformStocks(sItem, siuc, epara, ref topMsg, ref priceMsg, ref isOKPerformStocks);

					frm1.printStatus(PrintMode.LogOnly, "IF check1(" + isOKGuGd + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check2(" + isOKPeak + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check3(" + isOKUpDn + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check4(" + isOKHLNone + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check5(" + isOKHL + ")== true");
					frm1.printStatus(PrintMode.LogOnly, "&& check6(" + isOKPerformStocks + ")== true");
					if (isOKGuGd && isOKPeak
						&& isOKUpDn && isOKHLNone
						&& isOKHL && isOKPerformStocks)
					{
						frm1.printStatus(PrintMode.LogOnly, "ALL=true");
						// The run limit and counter handling match the first-sample path; only the
						// returned percent differs.
						if (maxNum - 1 < sItem._nContinue)
						{
							sItem._nEmergeSigAll++;
							sItem._nEmergeSig++;
							sItem._nContinue++;
							frm1.printStatus(PrintMode.Nml, sItem._nContinue + "回連続の急騰急落なのでレポートしない：" + sItem.sCode + "," + sItem.sName);
							isEmerged = true;
							ret = double.MinValue;
						}
						else
						{
							topMsg = topMsg + "\r\n" + priceMsg;
							isEmerged = true;
							ret = diffPercent;
							if (sItem._nContinue < 0)
							{
								sItem._nContinue = 0;
							}
							sItem._nEmergeSigAll++;
							sItem._nEmergeSig++;
							sItem._nContinue++;

							string countMsg = "";
							if (1 < sItem._nContinue)
							{
								countMsg = "【" + sItem._nContinue + "回連続/今日" + sItem._nEmergeSig + "回/全" + sItem._nEmergeSigAll + "回】";
							}
							else
							{
								countMsg = "【今日" + sItem._nEmergeSig + "回/全" + sItem._nEmergeSigAll + "回】";
							}
							if (sItem._nEmergeSig == 1)
							{
								countMsg = countMsg.Replace("今日", "<span style=\"background-color: #00FFFF\">今日");
								countMsg = countMsg.Replace("回/", "回</span>/");
							}
							if (sItem._nEmergeSigAll == 1)
							{
								countMsg = countMsg.Replace("全", "<span style=\"background-color: #00FFFF\">全");
								countMsg = countMsg.Replace("回】", "回</span>】");
							}
							int c = pbColor.BackColor.ToArgb() & 0xFFFFFF;
							string bgColor = "<span style=\"background-color: #" + c.ToString("X06") + "\">";
							string clsModal = "</span>";
							topMsg = bgColor + dateStr + clsModal + countMsg + topMsg;
						}
					}
					else
					{
						topMsg = "";
						frm1.printStatus(PrintMode.LogOnly, "ALL=false");
						isEmerged = false;
					}
				}
			}

			return ret;
		}

		//Event Handers

		private void pbColor_Click(object sender, EventArgs e)
		{
			//通常版のカラーダイアログを使用
			ColorDialog colorDialog = new ColorDialog();
			// The dialog opens on the current swatch color, and only OK stores the choice, which
			// checkEmerge later reads for the date background.
			colorDialog.Color = this.pbColor.BackColor;
			colorDialog.AllowFullOpen = true;
			colorDialog.SolidColorOnly = false;
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				this.pbColor.BackColor = colorDialog.Color;
				Console.WriteLine("BackColor = " + pbColor.BackColor.ToArgb());
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Designer components are released only on an explicit dispose, and the base class
			// then disposes the child controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The order in which items are added here defines the index ranges that every check method
		/// relies on. Inserting or reordering an item shifts those ranges and the hard-coded
		/// indices 20, 29, 34 and 40.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbbxEmergeGap = new System.Windows.Forms.ComboBox();
			this.cbbxEmergeUpDn = new System.Windows.Forms.ComboBox();
			this.cbbxEmergePeak = new System.Windows.Forms.ComboBox();
			this.cbbxEmergeHL = new System.Windows.Forms.ComboBox();
			this.pbColor = new System.Windows.Forms.PictureBox();
			this.ckbxOncePerDay = new System.Windows.Forms.CheckBox();
			this.cbbxEmergeUpDn2 = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.pbColor)).BeginInit();
			this.SuspendLayout();
			// 
			// cbbxEmergeGap
			// 
			this.cbbxEmergeGap.FormattingEnabled = true;
			this.cbbxEmergeGap.Items.AddRange(new object[] {
            "---",
            "始値が前日比1%以上のGU△で、",
            "始値が前日比2%以上のGU△で、",
            "始値が前日比3%以上のGU△で、",
            "始値が前日比4%以上のGU△で、",
            "始値が前日比5%以上のGU△で、",
            "始値が前日比7%以上のGU△で、",
            "始値が前日比9%以上のGU△で、",
            "始値が前日比11%以上のGU△で、",
            "始値が前日比13%以上のGU△で、",
            "始値が前日比1%以上のGD▼で、",
            "始値が前日比2%以上のGD▼で、",
            "始値が前日比3%以上のGD▼で、",
            "始値が前日比4%以上のGD▼で、",
            "始値が前日比5%以上のGD▼で、",
            "始値が前日比7%以上のGD▼で、",
            "始値が前日比9%以上のGD▼で、",
            "始値が前日比11%以上のGD▼で、",
            "始値が前日比13%以上のGD▼で、",
            "始値が前日比±1%以内■で、",
            "始値が前日比±2%以内■で、",
            "始値が前日比±3%以内■で、",
            "始値が前日比±4%以内■で、",
            "始値が前日比±5%以内■で、",
            "始値が前日比±6%以内■で、",
            "始値が前日比±7%以内■で、",
            "始値が前日比±8%以内■で、",
            "始値が前日比±9%以内■で、",
            "始値が前日比±10%以内■で、",
            "始値が前日比±11%以内■で、",
            "始値が前日比±12%以内■で、",
            "始値が前日比±13%以内■で、",
            "始値が前日比±14%以内■で、",
            "始値が前日比±15%以内■で、",
            "始値がSTOP高値／安値で、",
            "始値が値幅制限以内■で、",
            "始値が値幅制限±1%以内■で、",
            "始値が値幅制限±2%以内■で、",
            "始値が値幅制限±3%以内■で、",
            "始値が値幅制限±4%以内■で、",
            "始値が値幅制限±5%以内■で、",
            "始値が値幅制限±6%以内■で、",
            "始値が値幅制限±7%以内■で、",
            "始値が値幅制限±8%以内■で、",
            "始値が値幅制限±9%以内■で、",
            "始値が値幅制限±10%以内■で、"});
			this.cbbxEmergeGap.Location = new System.Drawing.Point(40, 3);
			this.cbbxEmergeGap.MaxDropDownItems = 55;
			this.cbbxEmergeGap.Name = "cbbxEmergeGap";
			this.cbbxEmergeGap.Size = new System.Drawing.Size(197, 20);
			this.cbbxEmergeGap.TabIndex = 70;
			this.cbbxEmergeGap.Text = "---";
			// 
			// cbbxEmergeUpDn
			// 
			this.cbbxEmergeUpDn.FormattingEnabled = true;
			this.cbbxEmergeUpDn.Items.AddRange(new object[] {
            "1%上昇△",
            "2%上昇△",
            "3%上昇△",
            "4%上昇△",
            "5%上昇△",
            "6%上昇△",
            "7%上昇△",
            "8%上昇△",
            "9%上昇△",
            "10%上昇△",
            "1%下降▼",
            "2%下降▼",
            "3%下降▼",
            "4%下降▼",
            "5%下降▼",
            "6%下降▼",
            "7%下降▼",
            "8%下降▼",
            "9%下降▼",
            "10%下降▼",
            "---"});
			this.cbbxEmergeUpDn.Location = new System.Drawing.Point(533, 3);
			this.cbbxEmergeUpDn.MaxDropDownItems = 55;
			this.cbbxEmergeUpDn.Name = "cbbxEmergeUpDn";
			this.cbbxEmergeUpDn.Size = new System.Drawing.Size(94, 20);
			this.cbbxEmergeUpDn.TabIndex = 72;
			this.cbbxEmergeUpDn.Text = "---";
			// 
			// cbbxEmergePeak
			// 
			this.cbbxEmergePeak.FormattingEnabled = true;
			this.cbbxEmergePeak.Items.AddRange(new object[] {
            "---",
            "現値が高値より2％以上安く▼、",
            "現値が高値より3％以上安く▼、",
            "現値が高値より4％以上安く▼、",
            "現値が高値より5％以上安く▼、",
            "現値が安値より2％以上高く△、",
            "現値が安値より3％以上高く△、",
            "現値が安値より4％以上高く△、",
            "現値が安値より5％以上高く△、",
            "現値が前日比1％以上安く▼、",
            "現値が前日比2％以上安く▼、",
            "現値が前日比3％以上安く▼、",
            "現値が前日比4％以上安く▼、",
            "現値が前日比5％以上安く▼、",
            "現値が前日比7％以上安く▼、",
            "現値が前日比9％以上安く▼、",
            "現値が前日比11％以上安く▼、",
            "現値が前日比13％以上安く▼、",
            "現値が前日比15％以上安く▼、",
            "現値が前日比1％以上高く△、",
            "現値が前日比2％以上高く△、",
            "現値が前日比3％以上高く△、",
            "現値が前日比4％以上高く△、",
            "現値が前日比5％以上高く△、",
            "現値が前日比7％以上高く△、",
            "現値が前日比9％以上高く△、",
            "現値が前日比11％以上高く△、",
            "現値が前日比13％以上高く△、",
            "現値が前日比15％以上高く△、",
            "現値がSTOP安値で、",
            "現値が値幅下限+1% 以上安く▼、",
            "現値が値幅下限+2% 以上安く▼、",
            "現値が値幅下限+3% 以上安く▼、",
            "現値が値幅下限+4% 以上安く▼、",
            "現値が値幅下限+5% 以上安く▼、",
            "現値が値幅下限+6% 以上安く▼、",
            "現値が値幅下限+7% 以上安く▼、",
            "現値が値幅下限+8% 以上安く▼、",
            "現値が値幅下限+9% 以上安く▼、",
            "現値が値幅下限+10% 以上安く▼、",
            "現値がSTOP高値で、",
            "現値が値幅上限-1% 以上高く△、",
            "現値が値幅上限-2% 以上高く△、",
            "現値が値幅上限-3% 以上高く△、",
            "現値が値幅上限-4% 以上高く△、",
            "現値が値幅上限-5% 以上高く△、",
            "現値が値幅上限-6% 以上高く△、",
            "現値が値幅上限-7% 以上高く△、",
            "現値が値幅上限-8% 以上高く△、",
            "現値が値幅上限-9% 以上高く△、",
            "現値が値幅上限-10% 以上高く△、"});
			this.cbbxEmergePeak.Location = new System.Drawing.Point(243, 3);
			this.cbbxEmergePeak.MaxDropDownItems = 55;
			this.cbbxEmergePeak.Name = "cbbxEmergePeak";
			this.cbbxEmergePeak.Size = new System.Drawing.Size(184, 20);
			this.cbbxEmergePeak.TabIndex = 73;
			this.cbbxEmergePeak.Text = "---";
			// 
			// cbbxEmergeHL
			// 
			this.cbbxEmergeHL.FormattingEnabled = true;
			this.cbbxEmergeHL.Items.AddRange(new object[] {
            "---",
            "今がほぼ高値△",
            "今がほぼ安値▼"});
			this.cbbxEmergeHL.Location = new System.Drawing.Point(633, 3);
			this.cbbxEmergeHL.MaxDropDownItems = 21;
			this.cbbxEmergeHL.Name = "cbbxEmergeHL";
			this.cbbxEmergeHL.Size = new System.Drawing.Size(112, 20);
			this.cbbxEmergeHL.TabIndex = 74;
			this.cbbxEmergeHL.Text = "---";
			// 
			// pbColor
			// 
			this.pbColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbColor.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pbColor.Location = new System.Drawing.Point(4, 3);
			this.pbColor.Name = "pbColor";
			this.pbColor.Size = new System.Drawing.Size(30, 20);
			this.pbColor.TabIndex = 76;
			this.pbColor.TabStop = false;
			this.pbColor.Click += new System.EventHandler(this.pbColor_Click);
			// 
			// ckbxOncePerDay
			// 
			this.ckbxOncePerDay.AutoSize = true;
			this.ckbxOncePerDay.Location = new System.Drawing.Point(751, 5);
			this.ckbxOncePerDay.Name = "ckbxOncePerDay";
			this.ckbxOncePerDay.Size = new System.Drawing.Size(15, 14);
			this.ckbxOncePerDay.TabIndex = 77;
			this.ckbxOncePerDay.UseVisualStyleBackColor = true;
			// 
			// cbbxEmergeUpDn2
			// 
			this.cbbxEmergeUpDn2.FormattingEnabled = true;
			this.cbbxEmergeUpDn2.Items.AddRange(new object[] {
            "1%上昇△",
            "2%上昇△",
            "3%上昇△",
            "4%上昇△",
            "5%上昇△",
            "6%上昇△",
            "7%上昇△",
            "8%上昇△",
            "9%上昇△",
            "10%上昇△",
            "1%下降▼",
            "2%下降▼",
            "3%下降▼",
            "4%下降▼",
            "5%下降▼",
            "6%下降▼",
            "7%下降▼",
            "8%下降▼",
            "9%下降▼",
            "10%下降▼",
            "---"});
			this.cbbxEmergeUpDn2.Location = new System.Drawing.Point(433, 3);
			this.cbbxEmergeUpDn2.MaxDropDownItems = 55;
			this.cbbxEmergeUpDn2.Name = "cbbxEmergeUpDn2";
			this.cbbxEmergeUpDn2.Size = new System.Drawing.Size(94, 20);
			this.cbbxEmergeUpDn2.TabIndex = 78;
			this.cbbxEmergeUpDn2.Text = "---";
			// 
			// UcEmerge
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbbxEmergeUpDn2);
			this.Controls.Add(this.ckbxOncePerDay);
			this.Controls.Add(this.pbColor);
			this.Controls.Add(this.cbbxEmergeHL);
			this.Controls.Add(this.cbbxEmergePeak);
			this.Controls.Add(this.cbbxEmergeGap);
			this.Controls.Add(this.cbbxEmergeUpDn);
			this.Name = "UcEmerge";
			this.Size = new System.Drawing.Size(778, 27);
			((System.ComponentModel.ISupportInitialize)(this.pbColor)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
