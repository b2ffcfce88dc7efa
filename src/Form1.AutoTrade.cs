/*
 * Checks watched stocks against buy or short-sell triggers written in each item's memo, and acts
 * on the ones that fire. A memo token (C, D or M, each optionally prefixed with G) picks credit,
 * one-day or mail handling and whether the trigger is a stop; an eight-digit yyyyMMdd run gives
 * the deadline. autoBuyStocks refreshes prices and then passes each item that is checked and has a
 * nonzero target to autoBuy or autoSell. In mail mode a fired trigger only sends an HTML mail.
 * Otherwise price guards run, and if none fails, one or two order lines are appended to the
 * command file at Cfg.abPath. Every path that returns true clears the item's check box and appends
 * the outcome to the memo, so an item fires once. renewDateAndABMode writes memos in the same
 * token format that these methods read.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;
using System.Xml.Serialization;

namespace CheckStock {
	public partial class Form1 : System.Windows.Forms.Form {

		#region 売買

		/// <summary>
		/// メモ欄の日付をチェックし、メール入力などでも日付を付けます
		/// </summary>
		public string renewDateAndABMode(StockItem sItem, string direct, int targetPrice, string orgMemo) {
			string memo = "";

			// Strips any old deadline first, so the memo ends up with exactly one date, the one
			// prepended below.
			memo = this.deleteDate(orgMemo);
			bool isCredit = false;
			bool isDay = false;
			bool isMail = false;
			// G-prefixed codes must be removed before the bare letters: removing "C " first would
			// turn "GC x" into "Gx" and lose the stop marker.
			memo = this.deleteMethodCode(memo, "GC", ref isCredit, ref isDay, ref isMail);
			memo = this.deleteMethodCode(memo, "GD", ref isCredit, ref isDay, ref isMail);
			memo = this.deleteMethodCode(memo, "GM", ref isCredit, ref isDay, ref isMail);
			memo = this.deleteMethodCode(memo, "C", ref isCredit, ref isDay, ref isMail);
			memo = this.deleteMethodCode(memo, "D", ref isCredit, ref isDay, ref isMail);
			memo = this.deleteMethodCode(memo, "M", ref isCredit, ref isDay, ref isMail);
			// New deadline is 60 days from now, written as yyyyMMdd so autoBuy/autoSell can parse
			// it back.
			DateTime limitDate = DateTime.Now.AddDays(60);
			// Mode precedence when several codes were present: credit beats mail, which beats
			// one-day, and M is the default. For example, "GD C note" sets isDay and isCredit,
			// giving "C".
			string buySellMode = "M";
			if (isDay) {
				buySellMode = "D";
			}
			if (isMail) {
				buySellMode = "M";
			}
			if (isCredit) {
				buySellMode = "C";
			}
			// With no item or a non-positive target, the memo comes back stripped of date and
			// code, which disarms the trigger format.
			if (null != sItem && 0 < targetPrice) {
				// 買いの場合
				if (direct == "買") {
					// 指値が現値以下の場合
					if (targetPrice <= sItem.curPrice) {
						// A buy at or below the current price is a plain limit. A buy above it
						// becomes a stop ("G"). For example, current 1000 and target 1050 gives
						// "yyyyMMdd GM note".
						memo = limitDate.ToString("yyyyMMdd") + " " + buySellMode + " " + memo;
					} else {
						memo = limitDate.ToString("yyyyMMdd") + " G" + buySellMode + " " + memo;
						this.printStatus(PrintMode.Nml, "");
						this.printStatus(PrintMode.Attn, "逆指値の買い設定をしました。");
					}
				} else {
					// 指値が現値以下の場合
					if (targetPrice <= sItem.curPrice) {
						// Mirror of the buy case: a short whose target is at or below the current
						// price is a stop short.
						memo = limitDate.ToString("yyyyMMdd") +  " G" + buySellMode + " " + memo;
						this.printStatus(PrintMode.Nml, "");
						this.printStatus(PrintMode.Attn, "逆指値の空売り設定をしました。");
					} else {
						memo = limitDate.ToString("yyyyMMdd") + " " + buySellMode + " " + memo;
					}
				}
			}
			return memo;
		}
		/// <summary>
		/// Removes one standalone mode code from the memo and raises the flag that matches it.
		/// Flags are only ever set here, never cleared, so callers must start them false and can OR
		/// several calls together.
		/// </summary>
		public string deleteMethodCode(string orgMemo, string methodCode, ref bool isCredit, ref bool isDay, ref bool isMail) {
			string memo = orgMemo;

			// An exact match leaves an empty memo. Neither substring test below can match a bare
			// code, so the empty result survives to the return.
			if (orgMemo == methodCode) {
				memo = "";
				if (methodCode == "C" || methodCode == "GC") {
					isCredit = true;
				}
				if (methodCode == "D" || methodCode == "GD") {
					isDay = true;
				}
				if (methodCode == "M" || methodCode == "GM") {
					isMail = true;
				}
			}

			if (0 <= orgMemo.IndexOf(methodCode + " ")) {
				memo = orgMemo.Replace(methodCode + " ", "");
				if (methodCode == "C" || methodCode == "GC") {
					isCredit = true;
				}
				if (methodCode == "D" || methodCode == "GD") {
					isDay = true;
				}
				if (methodCode == "M" || methodCode == "GM") {
					isMail = true;
				}
			}
			if (0 <= orgMemo.IndexOf(" " + methodCode)) {
				memo = orgMemo.Replace(" " + methodCode, "");
				if (methodCode == "C" || methodCode == "GC") {
					isCredit = true;
				}
				if (methodCode == "D" || methodCode == "GD") {
					isDay = true;
				}
				if (methodCode == "M" || methodCode == "GM") {
					isMail = true;
				}
			}
			// Trimming removes the spaces left where the code was cut out.
			return memo.Trim();
		}
		public string deleteDate(string orgMemo) {
			string memo = "";

			// Removes every run of eight digits, not only the first. For example, "12345678 C
			// note" becomes "C note".
			memo = Regex.Replace(orgMemo, @"\d{8}", "");

			return memo.Trim();
		}

		/// <summary>
		/// メモが自動売買指示文字列かどうかを返す
		/// </summary>
		private bool isBuySellMailCmdStr(string memo, string keyword) {
			// Uses the same three match forms as deleteMethodCode (whole memo, code plus space,
			// space plus code) but does not change the memo.
			bool enabled = false;
			if (memo == keyword) {
				enabled = true;
			} else if (0 <= memo.IndexOf(keyword + " ")) {
				enabled = true;
			} else if (0 <= memo.IndexOf(" " + keyword)) {
				enabled = true;
			}
			return enabled;
		}


		private bool autoSell(ref StockItem sItem, ref StockItemUc siuc) {
			// The target price comes from the linked row, and autoBuyStocks has already checked
			// that it is nonzero.
			int targetPrice = siuc.sLink.getTargetPrice();

			// With no code in the memo, the item is handled as a plain credit order.
			AutoBuyMode abMode = AutoBuyMode.Credit;
			bool isGyakusashi = false;
			// G forms are tested before their bare letters because "GD x" also contains "D ".
			if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "GD")) {
				abMode = AutoBuyMode.Oneday;
				isGyakusashi = true;

				// One-day orders stop being placed after 11:00 today. At 11:30, diff is 0.5 hours,
				// so the method waits and returns false.
				DateTime limit = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 11, 0, 0);
				TimeSpan diff = DateTime.Now - limit;
				if (0 < diff.TotalHours) {
					// 条件を満たしていない
					return false;
				}
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "GC")) {
				abMode = AutoBuyMode.Credit;
				isGyakusashi = true;
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "D")) {
				abMode = AutoBuyMode.Oneday;
				isGyakusashi = false;

				DateTime limit = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 11, 0, 0);
				TimeSpan diff = DateTime.Now - limit;
				if (0 < diff.TotalHours) {
					// 条件を満たしていない
					return false;
				}
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "C")) {
				abMode = AutoBuyMode.Credit;
				isGyakusashi = false;
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "GM")) {
				abMode = AutoBuyMode.Mail;
				isGyakusashi = true;
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "M")) {
				abMode = AutoBuyMode.Mail;
				isGyakusashi = false;
			}

			// Only the first eight-digit run is read. With none, limitDate stays MinValue, and the
			// check below sees it as long expired.
			DateTime limitDate = DateTime.MinValue;
			foreach (Match m in Regex.Matches(siuc.sLink.tbMemo.Text, @"\d{8}")) {
				limitDate = new DateTime(int.Parse(m.Value.Substring(0, 4)), int.Parse(m.Value.Substring(4, 2)), int.Parse(m.Value.Substring(6, 2)));
				break;
			}

			// The newest price sample takes the place of curPrice when history exists.
			int curPrice = sItem.curPrice;
			if (0 < sItem.past.Count) {
				curPrice = ((StockRate) sItem.past[sItem.past.Count - 1]).price;
			}

			// 条件チェック
			bool enabled = true;
			string msg = "";

			// 期限チェック
			TimeSpan limitDiff = DateTime.Now - limitDate;
			// An expired deadline does not return early. It falls through so the item is disarmed
			// and the mail is still sent with the expiry note.
			if (0 < limitDiff.TotalDays) {
				enabled = false;
				msg += "期限越え中止。";
			} else {
				// 価格チェック
				if (curPrice <= 0) {
					// No valid price yet: leave the item armed and try again on the next pass.
					return false;
				}

				// A stop short fires once the price falls to the target or below; a limit short
				// fires once the price rises to it or above. For example, with a stop target of
				// 1000, 1010 waits and 990 proceeds.
				if (isGyakusashi && targetPrice < curPrice) {
					return false;
				}
				if (!isGyakusashi && curPrice < targetPrice) {
					return false;
				}
			}

			// The mail text replaces msg only while still enabled, so an expired trigger keeps its
			// expiry note.
			if (abMode == AutoBuyMode.Mail) {
				// メール送信で終了
				if (enabled && isGyakusashi) {
					msg = "メール設定値を下回りました(売)。";
				}
				if (enabled && !isGyakusashi) {
					msg = "メール設定値を上回りました(売)。";
				}
				siuc.sLink.cbCheck1.Checked = false;

				siuc.sLink.tbMemo.Text += " " + msg;
				siuc.sLink.tbMemo.Text = siuc.sLink.tbMemo.Text.Trim();
				// The history is fetched at most once per control and cached in sHist for later
				// mails.
				if (null == siuc.sHist) {
					siuc.sHist = Tool.yahooHistory(sItem, DateTime.Now, MarketStatus, 3);
				}

				// The HTML body turns each CRLF in the detail text into a line break.
				string sMsg = sItem.sCode + "," + sItem.sName + " 現値=" + curPrice + " 指定値=" + targetPrice + "<br>\r\n" + siuc.sLink.tbMemo.Text + "<br>\r\n<br>\r\n"
					+ detailStockInfo(sItem.sCode, ref sItem, siuc.sHist, true).Replace("\r\n", "\r\n<br>");
				sendHtmlMail("ASF-指値到達(売)：" + sItem.sCode + "," + sItem.sName, sMsg, null);

				this.printStatus(sMsg);

				return true;
			} else {
				/*
				※始値がでている場合や、前日終値価格の7%上や５％とか上限－ 
				（買い注文に関しては、逆に－７％や－５％など）
				あと、仮注文現在価格の－３％とかは基本
				あと連日売り（買い）続けないように、前回の価格から３％かいがいきょを確認し、
				以前の価格が新規に売り注文（買い注文）する場合のNGラインとして使う。
	
				*/

				if (!isGyakusashi) {
					// Every guard runs, so the memo and the mail list all the reasons for
					// aborting. Integer maths truncates. For example, lastPrice 1000 and target
					// 1100 average 1050, the limit is 1123, and a price of 1130 aborts.
					int avePrice = (sItem.lastPrice + targetPrice) / 2;
					if (107 * avePrice / 100 < curPrice) {
						enabled = false;
						msg += "前日終値・指値平均の7%上昇で空売り中止。";
					}

					avePrice = (sItem.startPrice + targetPrice) / 2;
					if (105 * avePrice / 100 < curPrice) {
						enabled = false;
						msg += "始値・指値平均の5%上昇で空売り中止。";
					}

					if (103 * targetPrice / 100 < curPrice) {
						enabled = false;
						msg += "指値の3%上昇で空売り中止。";
					}

					// The second-newest sample is the previous price. With fewer than two samples,
					// the method falls back to sItem.curPrice.
					int chkPrice = sItem.curPrice;
					if (1 < sItem.past.Count) {
						chkPrice = ((StockRate) sItem.past[sItem.past.Count - 2]).price;
					}
					// 前回より3%高いものは売却しない
					if (103 * chkPrice / 100 < curPrice) {
						enabled = false;
						msg += "前回の3%上昇で空売り中止。";
					}
				} else {
					// Stop-short guards mirror the ones above, using 93%, 95% and 97% floors
					// instead of ceilings.
					int avePrice = (sItem.lastPrice + targetPrice) / 2;
					if (curPrice < 93 * avePrice / 100) {
						enabled = false;
						msg += "前日終値・指値平均の7%下落で空売り中止。";
					}

					avePrice = (sItem.startPrice + targetPrice) / 2;
					if (curPrice < 95 * avePrice / 100) {
						enabled = false;
						msg += "始値・指値平均の5%下落で空売り中止。";
					}

					if (curPrice < 97 * targetPrice / 100) {
						enabled = false;
						msg += "指値の3%下落で空売り中止。";
					}

					int chkPrice = sItem.curPrice;
					if (1 < sItem.past.Count) {
						chkPrice = ((StockRate) sItem.past[sItem.past.Count - 2]).price;
					}
					// 前回より3%安いものは売却しない
					if (curPrice < 97 * chkPrice / 100) {
						enabled = false;
						msg += "前回の3%下落で空売り中止。";
					}
				}

				// For example, target 1000 and current 1020 give a first price of 1020 less one
				// tick and a second price of 1035 (1015*1020/1000, truncated). The second price is
				// based on the price before the tick is taken off.
				int targetPrice1 = Math.Max(targetPrice, curPrice);
				//  1.5%上の売りはここで
				int targetPrice2 = 1015 * targetPrice1 / 1000;

				// 指値を呼値1つ分下げる
				targetPrice1 = targetPrice1 - (int) Tool.getYobine(targetPrice1);


				// AB登録処理

				string addLine = "";
				// Lines are code,name,8,CS,price for credit, or code,name,9,DS,price for one-day.
				// Mail mode never reaches here.
				if (enabled) {
					msg = "空売り設定をしました。";
					addLine = sItem.sCode + "," + sItem.sName + "," + "8" + ",CS," + targetPrice1;
					if (abMode == AutoBuyMode.Oneday) {
						addLine = sItem.sCode + "," + sItem.sName + "," + "9" + ",DS," + targetPrice1;
					}
					Tool.writeBuyCommandFile(Cfg.abPath, addLine);

					// A second order is added only when the unit cost is under 70000; for example,
					// 100 shares at 650 is 65000. Otherwise targetPrice2 is zeroed so the mail
					// shows 0.
					if (sItem.sUnit * targetPrice1 < 70000) {
						// 1.5%上の空売りを投入
						addLine = sItem.sCode + "," + sItem.sName + "," + "8" + ",CS," + targetPrice2;
						if (abMode == AutoBuyMode.Oneday) {
							addLine = sItem.sCode + "," + sItem.sName + "," + "9" + ",DS," + targetPrice2;
						}
						Tool.writeBuyCommandFile(Cfg.abPath, addLine);
					} else {
						targetPrice2 = 0;
					}
				}

				// The check box is cleared even when a guard aborted, and the method still returns
				// true, so a fired trigger is never retried.
				siuc.sLink.cbCheck1.Checked = false;

				siuc.sLink.tbMemo.Text += " " + msg;
				siuc.sLink.tbMemo.Text = siuc.sLink.tbMemo.Text.Trim();
				if (null == siuc.sHist) {
					siuc.sHist = Tool.yahooHistory(sItem, DateTime.Now, MarketStatus, 3);
				}

				string sMsg = sItem.sCode + "," + sItem.sName + " 現値=" + curPrice + " 指定値=" + targetPrice + " Max(指定値or現値)-1=" + targetPrice1 + ",指値2=" + targetPrice2 + "<br>\r\n" + siuc.sLink.tbMemo.Text + "<br>\r\n" + addLine + "<br>\r\n<br>\r\n"
					+ detailStockInfo(sItem.sCode, ref sItem, siuc.sHist, true).Replace("\r\n", "\r\n<br>");
				sendHtmlMail("ASF-AB設定：" + sItem.sCode + "," + sItem.sName, sMsg, null);

				this.printStatus(sMsg);

				return true;
			}
		}

		private bool autoBuy(ref StockItem sItem, ref StockItemUc siuc) {
			int targetPrice = siuc.sLink.getTargetPrice();

			AutoBuyMode abMode = AutoBuyMode.Credit;
			bool isGyakusashi = false;
			// Same mode parsing as autoSell, with the same 11:00 cut-off for one-day codes.
			if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "GD")) {
				abMode = AutoBuyMode.Oneday;
				isGyakusashi = true;

				DateTime limit = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 11, 0, 0);
				TimeSpan diff = DateTime.Now - limit;
				if (0 < diff.TotalHours) {
					// 条件を満たしていない
					return false;
				}
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "GC")) {
				abMode = AutoBuyMode.Credit;
				isGyakusashi = true;
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "D")) {
				abMode = AutoBuyMode.Oneday;
				isGyakusashi = false;

				DateTime limit = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 11, 0, 0);
				TimeSpan diff = DateTime.Now - limit;
				if (0 < diff.TotalHours) {
					// 条件を満たしていない
					return false;
				}
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "C")) {
				abMode = AutoBuyMode.Credit;
				isGyakusashi = false;
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "GM")) {
				abMode = AutoBuyMode.Mail;
				isGyakusashi = true;
			} else if (isBuySellMailCmdStr(siuc.sLink.tbMemo.Text, "M")) {
				abMode = AutoBuyMode.Mail;
				isGyakusashi = false;
			}

			// 期限を取る。
			DateTime limitDate = DateTime.MinValue;
			foreach (Match m in Regex.Matches(siuc.sLink.tbMemo.Text, @"\d{8}")) {
				limitDate = new DateTime(int.Parse(m.Value.Substring(0, 4)), int.Parse(m.Value.Substring(4, 2)), int.Parse(m.Value.Substring(6, 2)));
				break;
			}

			// ここがチェック条件
			int curPrice = sItem.curPrice;
			if (0 < sItem.past.Count) {
				curPrice = ((StockRate) sItem.past[sItem.past.Count - 1]).price;
			}

			// 条件チェック
			bool enabled = true;
			string msg = "";

			// 期限チェック
			TimeSpan limitDiff = DateTime.Now - limitDate;
			if (0 < limitDiff.TotalDays) {
				enabled = false;
				msg += "期限越え中止。";
			} else {
				// 価格チェック
				if (curPrice <= 0) {
					return false;
				}

				// A stop buy fires once the price rises to the target; a limit buy fires once the
				// price falls to it or below.
				if (isGyakusashi && curPrice < targetPrice) {
					return false;
				}
				if (!isGyakusashi && targetPrice < curPrice) {
					return false;
				}
			}

			// Mail mode ends here, and no order line is written.
			if (abMode == AutoBuyMode.Mail) {
				// メール送信で終了
				if (enabled && isGyakusashi) {
					msg = "メール設定値を上回りました(買)。";
				}
				if (enabled && !isGyakusashi) {
					msg = "メール設定値を下回りました(買)。";
				}
				siuc.sLink.cbCheck1.Checked = false;

				siuc.sLink.tbMemo.Text += " " + msg;
				siuc.sLink.tbMemo.Text = siuc.sLink.tbMemo.Text.Trim();
				if (null == siuc.sHist) {
					siuc.sHist = Tool.yahooHistory(sItem, DateTime.Now, MarketStatus, 3);
				}

				string sMsg = sItem.sCode + "," + sItem.sName + " 現値=" + curPrice + " 指定値=" + targetPrice + "<br>\r\n" + siuc.sLink.tbMemo.Text + "<br>\r\n<br>\r\n"
					+ detailStockInfo(sItem.sCode, ref sItem,  siuc.sHist, true).Replace("\r\n", "\r\n<br>");
				sendHtmlMail("ASF-指値到達(買)：" + sItem.sCode + "," + sItem.sName, sMsg, null);

				this.printStatus(sMsg);

				return true;
			} else {
				/*
				※始値がでている場合や、前日終値価格の7%上や５％とか上限－ 
				（買い注文に関しては、逆に－７％や－５％など）
				あと、仮注文現在価格の－３％とかは基本
				あと連日売り（買い）続けないように、前回の価格から３％かいがいきょを確認し、
				以前の価格が新規に売り注文（買い注文）する場合のNGラインとして使う。
	
				*/

				if (!isGyakusashi) {
					// Guards for a limit buy mirror the stop-short ones: falling more than 7%, 5%
					// or 3% below the reference prices aborts.
					int avePrice = (sItem.lastPrice + targetPrice) / 2;
					if (curPrice < 93 * avePrice / 100) {
						enabled = false;
						msg += "前日終値・指値平均の7%下落で購入中止。";
					}

					avePrice = (sItem.startPrice + targetPrice) / 2;
					if (curPrice < 95 * avePrice / 100) {
						enabled = false;
						msg += "始値・指値平均の5%下落で購入中止。";
					}

					if (curPrice < 97 * targetPrice / 100) {
						enabled = false;
						msg += "指値の3%下落で購入中止。";
					}

					int chkPrice = sItem.curPrice;
					if (1 < sItem.past.Count) {
						chkPrice = ((StockRate) sItem.past[sItem.past.Count - 2]).price;
					}
					// 前回より3%安いものは購入しない
					if (curPrice < 97 * chkPrice / 100) {
						enabled = false;
						msg += "前回の3%下落で購入中止。";
					}
				} else {
					// Guards for a stop buy mirror the limit-short ones, aborting on rises above
					// 107%, 105% and 103%.
					int avePrice = (sItem.lastPrice + targetPrice) / 2;
					if (107 * avePrice / 100 < curPrice) {
						enabled = false;
						msg += "前日終値・指値平均の7%上昇で購入中止。";
					}

					avePrice = (sItem.startPrice + targetPrice) / 2;
					if (105 * avePrice / 100 < curPrice) {
						enabled = false;
						msg += "始値・指値平均の5%上昇で購入中止。";
					}

					if (103 * targetPrice / 100 < curPrice) {
						enabled = false;
						msg += "指値の3%上昇で購入中止。";
					}

					int chkPrice = sItem.curPrice;
					if (1 < sItem.past.Count) {
						chkPrice = ((StockRate) sItem.past[sItem.past.Count - 2]).price;
					}
					// 前回より3%高いものは購入しない
					if (103 * chkPrice / 100 < curPrice) {
						enabled = false;
						msg += "前回の3%上昇で購入中止。";
					}
				}

				// For example, target 1000 and current 980 give a first price of 980 plus one tick
				// and a second price of 965 (985*980/1000, truncated).
				int targetPrice1 = Math.Min(targetPrice, curPrice);

				//  1.5%下の買いはここで
				int targetPrice2 = 985 * targetPrice1 / 1000;

				// 指値を呼値1つ分上げる
				targetPrice1 = targetPrice1 + (int)Tool.getYobine(targetPrice1);

				// AB登録処理

				string addLine = "";
				if (enabled) {
					msg = "購入設定をしました。";
					// Buy lines use 6,CB for credit and 7,DB for one-day. The second order is
					// added under the same 70000 limit as in autoSell.
					addLine = sItem.sCode + "," + sItem.sName + ",6,CB," + targetPrice1;
					if (abMode == AutoBuyMode.Oneday) {
						addLine = sItem.sCode + "," + sItem.sName + ",7,DB," + targetPrice1;
					}
					Tool.writeBuyCommandFile(Cfg.abPath, addLine);

					if (sItem.sUnit * targetPrice1 < 70000) {
						// 1.5%下の買いを投入
						addLine = sItem.sCode + "," + sItem.sName + ",6,CB," + targetPrice2;
						if (abMode == AutoBuyMode.Oneday) {
							addLine = sItem.sCode + "," + sItem.sName + ",7,DB," + targetPrice2;
						}
						Tool.writeBuyCommandFile(Cfg.abPath, addLine);
					} else {
						targetPrice2 = 0;
					}
				}

				// Disarms the item whether or not an order line was written.
				siuc.sLink.cbCheck1.Checked = false;

				siuc.sLink.tbMemo.Text += " " + msg;
				siuc.sLink.tbMemo.Text = siuc.sLink.tbMemo.Text.Trim();
				if (null == siuc.sHist) {
					siuc.sHist = Tool.yahooHistory(sItem, DateTime.Now, MarketStatus, 3);
				}

				string sMsg = sItem.sCode + "," + sItem.sName + " 現値=" + curPrice + " 指定値=" + targetPrice + " Min(指定値or現値)+1=" + targetPrice1 + ",指値2=" + targetPrice2 + "<br>\r\n" + siuc.sLink.tbMemo.Text + "<br>\r\n" + addLine + "<br>\r\n<br>\r\n"
					+ detailStockInfo(sItem.sCode, ref sItem, siuc.sHist, true).Replace("\r\n", "\r\n<br>");
				sendHtmlMail("ASF-AB設定：" + sItem.sCode + "," + sItem.sName, sMsg, null);

				this.printStatus(sMsg);

				return true;
			}
		}

		private bool autoBuyStocks(Hashtable ht, Hashtable htUc) {
			bool rtn = false;

			this.printStatus("自動売買チェック開始");

			// 株情報を取得して、抑制株式などを取得する
			this.locateStocks(ht, htUc, false, 0, "");

			bool abSubmitted = false;
			foreach (StockItem item in ht.Values) {
				StockItemUc siuc = null;
				// Stocks without a display control are skipped, since their memo and target live
				// on that control.
				if (null != htUc[item.sCode]) {
					siuc = ((StockItemUc) htUc[item.sCode]);
					if (siuc.sLink.cbCheck1.Checked) {
						if (siuc.sLink.getTargetPrice() != 0) {
							StockItem sItem = item;
							// The direction is read from the button text: "買" means buy, and any
							// other text means short-sell.
							if (siuc.sLink.btnDirect.Text == "買") {
								if (autoBuy(ref sItem, ref siuc)) {
									abSubmitted = true;
								}
							} else {
								if (autoSell(ref sItem, ref siuc)) {
									abSubmitted = true;
								}
							}
						}
					}
				}
			}
			// The graph is redrawn only when at least one item fired during this pass.
			if (abSubmitted) {
				this.setDataToGraph();
			}


			this.printStatus("自動売買チェック終了");
			return rtn;
		}

		#endregion


	}
}
