/*
 * Draws the form's two chart panels: pbGraph shows each stock's intraday price path as a percent
 * change from a base price, and pbHist shows daily candles for the standard and highlighted codes,
 * together with signal messages and stock notes. Each paint handler sets a Graphics transform
 * (setScale or setScaleHist) before calling drawStock or drawHist. The drawing code then switches
 * transforms part way through (setXLinesScale, setXLinesScaleHist, resetScale), so lines and text
 * land in different coordinate systems, and it restores the chart transform afterwards.
 * lbData.SelectedIndex picks the item tables (1 full, 2 extracted, otherwise nothing drawn),
 * lbOrigin.SelectedIndex picks the base price, and ScaleX/ScaleY are shared with the trackbar
 * handlers. The mouse wheel and the A/Z keys step the highlighted code through LocateArray, clicks
 * in pbHist set or clear its target price, and there are CSV export and small lookup helpers.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace CheckStock {
	/// <summary>
	/// Form1 の概要の説明です。
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form {

		// GRAPH
		private void drawCandle( System.Drawing.Graphics g, bool dashWrite, System.Drawing.Color col, float offsetX, int basePrice, StockHist sh, int basePriceNormal, StockHist shNormal) {

			// Draws one day's candle in percent units relative to basePrice; Y values are
			// multiplied by ScaleY, while X uses offsetX and CandleWidth unscaled. When a
			// comparison day and its base are given, the comparison's own open percent is
			// subtracted from every value. Example: basePrice 1000, start 1020, end 1050 give y1 2
			// and y2 5; with shNormal.start 505 and basePriceNormal 500, valBasePrice is 1, so y1
			// becomes 1 and y2 becomes 4.
			System.Drawing.Pen pen = new Pen(col, 1);

			// dashWrite is true only for the first candle drawHist draws, giving it a dashed
			// outline or a hatched body.
			if ( dashWrite )
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

			float valBasePrice = 0;
			// Both checks are required: a zero base would divide by zero, and a null comparison
			// day means no offset is applied.
			if ( basePriceNormal != 0 && shNormal != null )
				valBasePrice = (shNormal.start - basePriceNormal) * 100f / basePriceNormal;
			
			float y1 = (sh.start - basePrice) * 100f / basePrice;
			float y2 = (sh.end - basePrice) * 100f / basePrice;
			float y3 = (sh.low - basePrice) * 100f / basePrice;
			float y4 = (sh.high - basePrice) * 100f / basePrice;

			y1 -= valBasePrice;
			y2 -= valBasePrice;
			y3 -= valBasePrice;
			y4 -= valBasePrice;

			float drawX = offsetX;
			// The body is anchored at the smaller of the open and close percents with a
			// non-negative height, as DrawRectangle and FillRectangle expect.
			float drawY = (y1 < y2) ? y1 : y2;
			float drawW = CandleWidth;
			float drawH = Math.Abs(y1 - y2);
		
			// A rising candle is drawn as an outline. Here drawY is the open, so the low wick runs
			// from the open and the high wick from the close (drawY + drawH); each wick is drawn
			// only when the extreme lies outside the body.
			if(sh.start < sh.end) {
				g.DrawRectangle(pen, drawX, ScaleY * drawY, drawW, ScaleY * drawH);
				if (sh.low < sh.start)
					g.DrawLine(pen, drawX + drawW/2, ScaleY * drawY, drawX + drawW/2, ScaleY * y3);
				if (sh.end < sh.high)
					g.DrawLine(pen, drawX + drawW/2, ScaleY * (drawY + drawH), drawX + drawW/2, ScaleY * y4);
			} else {
				// A falling or unchanged candle gets a filled body; the dashed first candle uses a
				// Percent75 hatch of col over white instead of a solid fill.
				Brush br;
				
				if ( dashWrite )
					br = new System.Drawing.Drawing2D.HatchBrush( 
						(System.Drawing.Drawing2D.HatchStyle)Enum.Parse( typeof(System.Drawing.Drawing2D.HatchStyle), "Percent75"), col, Color.White);
				else
					br = new SolidBrush(col);

				// With performStocks nonzero and open equal to close, the body has zero height, so
				// a horizontal line across the candle width is drawn instead; the other two
				// branches fill the same rectangle.
				if ( sh.performStocks == 0 )  g.FillRectangle(br, drawX, ScaleY * drawY, drawW, ScaleY * drawH);
				else if ( drawH == 0 ) g.DrawLine(pen, drawX, ScaleY * drawY, drawX + drawW, ScaleY * drawY);
				else g.FillRectangle(br, drawX, ScaleY * drawY, drawW, ScaleY * drawH);
				
				// In this branch drawY is the close, so the low wick starts at the close and the
				// high wick at the open.
				if (sh.low < sh.end)
					g.DrawLine(pen, drawX + drawW/2, ScaleY * drawY, drawX + drawW/2, ScaleY * y3);
				if (sh.start < sh.high)
					g.DrawLine(pen, drawX + drawW/2, ScaleY * (drawY + drawH), drawX + drawW/2, ScaleY * y4);
			}		

			// ストップ高安の場合、直線にします
			int priceWidth = Tool.getPriceWidth( sh.yestLast);		
			// priceWidth is Tool.getPriceWidth of the previous close. A high exactly equal to
			// yestLast + priceWidth gets a 2.5 px red bar at the high, reaching 2 px left and 1 px
			// right of the candle; a low equal to yestLast - priceWidth gets the black bar below.
			if ( priceWidth + sh.yestLast == sh.high ) {
				pen = new System.Drawing.Pen(Color.Red, 2.5f);				
				g.DrawLine(pen, drawX -2, ScaleY * y4, drawX + drawW + 1, ScaleY * y4);
			}
			// レンジ下限の場合、直線にします
			if ( sh.yestLast - priceWidth == sh.low ) {
				pen = new System.Drawing.Pen(Color.Black, 2.5f);				
				g.DrawLine(pen, drawX -2, ScaleY * y3, drawX + drawW + 1, ScaleY * y3);
			}
		}

		/// <summary>
		/// Draws sCode's daily candles from the current table, optionally offset against
		/// normalizeCode's days. When col is Black, which pbHist_Paint passes only for the
		/// highlighted, un-normalized pass, it also draws the target lines, signal messages and
		/// stock notes. The index code "0000" is never drawn.
		/// </summary>
		private void drawHist( System.Drawing.Graphics g,  string sCode, string normalizeCode, System.Drawing.Color col, System.Drawing.Color redCol) {					
			System.Collections.Hashtable iHt, iuHt;
			if ( sCode == "0000" )
				return;

			// Same table choice as drawStock: index 0 or any other index draws nothing.
			if ( lbData.SelectedIndex == 2 ) {
				iHt = ItemHtExtracted;
				iuHt = ItemUcHtExtracted;
			} else if ( lbData.SelectedIndex == 1 ) {
				iHt = ItemHt;
				iuHt = ItemUcHt;
			} else
				return;

			StockItemUc uc2 = null;
			// uc2 is the comparison stock whose daily opens are subtracted in drawCandle.
			if ( normalizeCode != null )
				uc2 = (StockItemUc)iuHt[ normalizeCode ];

            StockItemUc uc = (StockItemUc)iuHt[sCode];
			if ( uc != null && uc.sHist != null ) {
				StockItem si = (StockItem)iHt[ sCode ];
                if ( si != null ) {
                    int basePrice = 0;
					int none = 0;

					// cbbxOrder indexes below 12 pick a history day in pairs: 0–1 give 0, 2–3 give
					// 1, up to 10–11 giving 5; index 12 and above leave 0.
					if ( cbbxOrder.SelectedIndex < 12 ) 
						none = cbbxOrder.SelectedIndex / 2;

					// Day 0 takes today's open or the previous close from the StockItem; when
					// there is only one history day, the previous close is replaced by that day's
					// open.
					if ( none == 0 ) {
	                    if ( lbOrigin.SelectedIndex == 1 )
							basePrice = si.startPrice;						
						else {
							basePrice = si.lastPrice;
							if ( uc.sHist != null && 1 == uc.sHist.Count )
								basePrice = uc.sHist[ 0 ].start;
						}
					} else if ( uc.sHist != null && none < uc.sHist.Count ) {
						if ( lbOrigin.SelectedIndex == 1 )
							basePrice = uc.sHist[ none ].start;						
						else {
							basePrice = uc.sHist[ none ].yestLast;
							// マーケットオープン前
							if ( none + 1 == uc.sHist.Count )
								basePrice = uc.sHist[ none ].start;
						}
					}
					// A zero base would divide by zero in drawCandle, so drawing stops with an
					// error status.
					if ( basePrice == 0 ) {
						printStatus( PrintMode.Err, si.sCode + " " + si.sName + " ERROR 03:basePriceが0でした。履歴が７日以上無い可能性があります。" );
						return ;
					}

					StockItem si2 = null;									
					int basePrice2 = 0;
					// The comparison base follows the same lbOrigin choice but always uses today's
					// StockItem fields.
					if ( uc2 != null && uc2.sHist != null ) {
						si2 = (StockItem)iHt[ normalizeCode ];
						if ( lbOrigin.SelectedIndex == 1 )
							basePrice2 = si2.startPrice;						
						else
							basePrice2 = si2.lastPrice;
					}

					// cx is the unscaled X of the next candle, starting at 3 and advancing
					// CandleStepWidtth per day. Because setScaleHist mirrors X, history index 0
					// lands near the right edge and later indexes step leftward.
					int cx = 3;
					bool dashFlg = true;

					// msg collects the lines drawTechniqueString prints at the top left;
					// checkTechniqueOthers adds its signals first.
					List<string> msg = new List<string>();
					checkTechniqueOthers( si, uc, msg);

					for ( int day = 0; day < uc.sHist.Count; ++ day ) {

						System.Drawing.Color drawCol = col;
						List<string> msg2 = new List<string>();
						string techMsg = "";
						// A technique hit on a day colours that candle redCol. On day 0, each
						// signal name returned in msg2 is looked up in BackTestHt, its tags are
						// stripped, and each non-blank line is added. On earlier days only "N日前"
						// plus techMsg is added, and only when ckbxPastInfo is checked.
						if ( Tool.checkTechnique( si.sCode + "," + si.sName,
							uc.sHist, day, ref techMsg, null, msg2,
                            (int)nudYosenDaytrL.Value, (int)nudGekiDaytrL.Value, (int)nudSwingL.Value, (int)nudSwingH.Value ) ) {
							drawCol = redCol;
							if ( day == 0 ) {
								foreach ( string str in msg2 ) {
                                    string testMsg = Tool.getBackTestItemResult( BackTestHt, str );
                                    testMsg = testMsg.Replace( "\r\n", "\n" );

									string rep = "<.*?>";
									string[] arr2 = Regex.Replace( testMsg, rep, string.Empty ).Split( new  char[] {'\n'} );
									
									foreach ( string msg3 in arr2 ) {
										if ( msg3.Trim().Length > 0 ) {											
											msg.Add( msg3 );
										}
									}
								}							
							} else {
								if ( ckbxPastInfo.Checked ) {
									msg.Add( day + "日前 " + techMsg );
								}
							}
						}

						// After day 0's messages, exactly one separator or hint line is added, so
						// past-day lines follow it.
						if ( day == 0 ) {
							if ( ckbxPastInfo.Checked ) {
								msg.Add( "-------過去の状況-------" );
							} else {
								msg.Add( "※過去の状況は中央上のチェックボックスＯＮで表示されます。" );
							}
						}

						StockHist tmpHist = null;
						// Days beyond the comparison history are drawn without the offset
						// against it.
						if ( uc2 != null && uc2.sHist != null && day < uc2.sHist.Count ) {
							tmpHist = uc2.sHist[ day ];
						}

                        StockHist normalHist = uc.sHist[day];
                        drawCandle(g, dashFlg, drawCol, cx, basePrice, normalHist, basePrice2, tmpHist);
						
						cx += CandleStepWidtth;
						// Only the first candle is dashed.
						dashFlg = false;
					}

					// Restricting the extras to the black pass keeps the standard and normalized
					// passes from drawing duplicate lines and text.
					if ( col == System.Drawing.Color.Black ) {

						// drawXLines runs under an unmirrored transform with the Y origin at
						// mid-height.
						setXLinesScaleHist(g);

						// The line mode is 1 when the link's direction button reads "売" and 2 when
						// the memo carries the "M" or "GM" command; mode 2 wins because it is
						// checked second.
						int drawTagertLined = 0; // 0:指値線 1:損失限界線 2お徳用
						if ( uc.sLink != null && uc.sLink.btnDirect.Text == "売" )
							drawTagertLined = 1;
                        if (uc.sLink != null && (isBuySellMailCmdStr(uc.sLink.tbMemo.Text, "M") || isBuySellMailCmdStr(uc.sLink.tbMemo.Text, "GM"))) {
							drawTagertLined = 2;
						}

						drawXLines(g, si.targetPrice, basePrice, si.curPrice,
							drawTagertLined, uc.sHist);
						// The identity transform makes the messages and notes below use plain
						// pixel positions.
						resetScale(g);

						// テクニカルバックテスト表示
						drawTechniqueString( g, msg);

						// automemo starts with a collection-source line only when autoMemo is
						// non-empty.
						string automemo = "";
						if(si.autoMemo != null && si.autoMemo != "") {
							automemo = "収集元=" + si.autoMemo + "\r\n";
						}

						string hpStr = si.closingDateHtml;
						string closingDate = "";
						// The closing date is the text between "日&nbsp;" and "</div>" in the
						// stored HTML. When it is found, the collection note is joined onto one
						// line ahead of it.
						Tool.parseText( ref hpStr, "日&nbsp;", "</div>", ref closingDate );
						if ( closingDate != "" ) {
							automemo = automemo.Replace( "\r\n", "" );
							automemo = automemo + "決算日=" + closingDate  + "\r\n";
						}
                        
						string gStr1 = "";
						string gStr2 = "";
						string gStr3 = "";
						string gStr4 = "";
                        string gStr5 = "";
                        string gStr6 = "";
                        // isGoodStock fills six strings by ref; only the first, third and fifth
                        // are drawn below.
                        isGoodStock( si, int.MinValue, double.MinValue, ref gStr1, ref gStr2, ref gStr3, ref gStr4, ref gStr5, ref gStr6 );

						// ヒストグラム下に資料を表示
						int px = 0; int py = 13; int hy = pbHist.Height - py * 7;
						
						System.Drawing.Font f = new Font("MS UI Gothic", 9, FontStyle.Bold);												

						// Seven rows 13 px apart fill the bottom of pbHist: hy is the height minus
						// 91, so a 400 px panel puts rows at 309 through 387.
						g.DrawString( automemo, f, new SolidBrush(System.Drawing.Color.Blue) , px, hy);
						g.DrawString( gStr1, f, new SolidBrush(System.Drawing.Color.Blue) , px, hy + py);
						g.DrawString( gStr3, f, new SolidBrush(System.Drawing.Color.Blue) , px, hy + py * 2);
						g.DrawString( gStr5, f, new SolidBrush(System.Drawing.Color.Blue) , px, hy + py * 3);
                        string umeStr = "<.*?>"; //タグ全般にマッチする正規表現
                        // Tags are stripped from the trust buy history. In StockratioHiddenMode
                        // two ratios are appended, each formatted to at most two decimals.
                        string tmpStr = Regex.Replace( si.trustBuyHist, umeStr, string.Empty );
                        if ( StockratioHiddenMode ) {
                            tmpStr = tmpStr + " 浮動株買売残差率=" +
                                Tool.getZandakaByFloatNStock( si ).ToString( "0.##" ) + "%";
                            tmpStr = tmpStr + " 非特定株買売残差率=" +
                                Tool.getZandakaByNonSpecNStock(si).ToString( "0.##" ) + "%";
                        }
						g.DrawString( tmpStr, f, new SolidBrush(System.Drawing.Color.Blue) , px, hy + py * 4);
						tmpStr = Regex.Replace( si.trustSellHist, umeStr, string.Empty );
						g.DrawString( tmpStr, f, new SolidBrush(System.Drawing.Color.Blue) , px, hy + py * 5);
						g.DrawString( si.desc,          f, new SolidBrush(System.Drawing.Color.Blue), px, hy + py * 6);						
						
						// Restores the mirrored hist transform that drawHist was entered with.
						setScaleHist(g);
					}

                }
            }
        }
		
		/// <summary>
		/// Adds messages from other checks to msgArr: a result of 3 adds the returned text and 2
		/// adds the memo with a prefix; a non-empty emerging reason is added tag-free, followed by
		/// a blank line; a trust-sell result of 1 or 2 adds one of two fixed warnings.
		/// </summary>
		private void checkTechniqueOthers( StockItem si, StockItemUc uc, List<string> msgArr ) {
			string msg = "";
			int ret = this.checkKabutanTechnique( si, uc.sHist, ref msg );
			if ( ret == 3 )
				msgArr.Add( msg );
			if ( ret == 2 )
				msgArr.Add( "【話題ｼｸﾞ】" + si.myMemo );			
			if ( si.emergingReason != null && 0 < si.emergingReason.Length ) {
				msgArr.Add( "【急騰急落ｼｸﾞ】" + 
					Regex.Replace( si.emergingReason, "<.*?>", string.Empty ) );				
                msgArr.Add( "" );

            }
			int ret2 = this.checkTrustSellTechnique( si, uc );
			if ( ret2 == 1 )
				msgArr.Add( "【ﾄﾚﾝﾄﾞｼｸﾞ】出来高貸株残高率15%以上で貸借倍率が2日各0.1増加(信用＆貸借倍率も0.8以上)▼急落懸念" );			
			if ( ret2 == 2 )
				msgArr.Add( "【ﾄﾚﾝﾄﾞｼｸﾞ】出来高貸株残高率15%以上で貸借倍率が2日各0.1減少(信用＆貸借倍率も2以下)▲踏み上げ懸念" );
		}


		/// <summary>
		/// Prints each string on its own 13 px row from the top-left under the current transform,
		/// which is the identity when called from drawHist.
		/// </summary>
		private void drawTechniqueString( System.Drawing.Graphics g, List<string> arr ) {
			
			System.Drawing.Font fnt = new Font("MS UI Gothic", 9, FontStyle.Bold);												

			int heightY = 0;
			foreach ( object obj in arr ) {
				string str = (string) obj;

				g.DrawString( str, fnt, new SolidBrush(System.Drawing.Color.Blue) , 0, heightY); 
				heightY += 13;
			}
		}

		/// <summary>
		/// Draws one stock's intraday polyline: X is the minutes since the first record of the
		/// "0000" item and Y is the percent change from the base. Example: a record 90 minutes in
		/// at price 1030 with base 1000 plots at (90·ScaleX, 3·ScaleY). Nothing is drawn when
		/// "0000" is missing or the base is zero.
		/// </summary>
		private void drawStockItem( StockItem sItem, System.Drawing.Graphics g, System.Drawing.Pen pen ) {
			StockItem tmpItem =  (StockItem)ItemHt[ "0000" ];
			if ( tmpItem == null )
				return;
			StockRate backindex = null;
			if ( tmpItem.past.Count > 0 )
				backindex = (StockRate)tmpItem.past[0];
			else
				backindex = new StockRate();

			int basePrice = 0;
			if ( lbOrigin.SelectedIndex == 1 )
				basePrice = sItem.startPrice;
			else
				basePrice = sItem.lastPrice;

			if ( basePrice == 0 )
				return;

			float oldX = -1, oldY = -1;
			int oldPrice = -1;
			// A segment is drawn only after a previous point exists with a positive price.
			for ( int n = 0; n < sItem.past.Count; ++ n ) {
				TimeSpan sp = ((StockRate)sItem.past[n]).dt - backindex.dt;
				// TotalMinutes is truncated to whole minutes before scaling.
				float thisX = (int)sp.TotalMinutes;
				StockRate sRate = (StockRate)sItem.past[n];
				float thisY = 0;
				if ( basePrice != 0)
					thisY = (sRate.price - basePrice) * 100f / basePrice;

				if ( oldX >= 0 && oldPrice > 0 )
					g.DrawLine(pen, ScaleX * oldX, ScaleY * oldY, ScaleX * thisX, ScaleY * thisY);

				oldPrice = sRate.price;
				oldX = thisX;
				oldY = thisY;
			}

		}
		/// <summary>
		/// Draws dashed horizontal lines at ±1, ±3/4, ±1/2 and ±1/4 of the price width around the
		/// previous close, plus its zero line, in percent of orgPrice. When the base is today's
		/// open, offsY shifts them so they stay anchored to the previous close. Example: lastPrice
		/// 1000, startPrice 1010, width 300 put the upper line at (300−10)·100/1010 ≈ 28.7%.
		/// </summary>
		private void drawStockDetail( StockItem sItem, System.Drawing.Graphics g ) {
			int width = Tool.getPriceWidth( sItem.lastPrice );

			int orgPrice = 0;
			int offsY = 0;
			if ( lbOrigin.SelectedIndex == 1 ) {
				orgPrice = sItem.startPrice;
				offsY = sItem.startPrice - sItem.lastPrice;
			} else {
				orgPrice = sItem.lastPrice;
				offsY = 0;
			
				// In previous-close mode a zero lastPrice falls back to the open, while offsY
				// stays 0.
				if ( orgPrice == 0 )
					orgPrice = sItem.startPrice;
			}
			if ( orgPrice == 0 ) {
				printStatus( "ERROR 02:basePriceが0でした" );
				return;
			}
			System.Drawing.Pen dashPen = new Pen(Color.DarkGray, 1);
			dashPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;


			float drawY = (width - offsY) * 100f / orgPrice;
			float drawY2 = (-width - offsY) * 100f / orgPrice;

			g.DrawLine(dashPen, 0, ScaleY * drawY, ScaleX * pbGraph.Width, ScaleY * drawY);
			g.DrawLine(dashPen, 0, ScaleY * drawY2, ScaleX * pbGraph.Width, ScaleY * drawY2);

			drawY = ( width * 3.0f / 4.0f -offsY) * 100 / orgPrice;
			drawY2 = (-width  * 3.0f / 4.0f -offsY) * 100 / orgPrice;

			g.DrawLine(dashPen, 0, ScaleY * drawY, ScaleX * pbGraph.Width, ScaleY * drawY);
			g.DrawLine(dashPen, 0, ScaleY * drawY2, ScaleX * pbGraph.Width, ScaleY * drawY2);

			drawY = ( width / 2.0f -offsY) * 100 / orgPrice;
			drawY2 = (-width / 2.0f -offsY) * 100 / orgPrice;

			g.DrawLine(dashPen, 0, ScaleY * drawY, ScaleX * pbGraph.Width, ScaleY * drawY);
			g.DrawLine(dashPen, 0, ScaleY * drawY2, ScaleX * pbGraph.Width, ScaleY * drawY2);

			drawY = ( width / 4.0f -offsY) * 100 / orgPrice;
			drawY2 = (-width / 4.0f -offsY) * 100 / orgPrice;

			g.DrawLine(dashPen, 0, ScaleY * drawY, ScaleX * pbGraph.Width, ScaleY * drawY);
			g.DrawLine(dashPen, 0, ScaleY * drawY2, ScaleX * pbGraph.Width, ScaleY * drawY2);

			drawY = (0 -offsY) * 100f / orgPrice;
			g.DrawLine(dashPen, 0, ScaleY * drawY, ScaleX * pbGraph.Width, ScaleY * drawY);
			// Labels are drawn after switching to an unflipped transform with the origin at
			// mid-height, so each label Y is the negated line Y, which is why width is multiplied
			// by −1 and offsY is added.
			setXLinesScale(g);

			System.Drawing.Font f = new Font("MS UI Gothic", 10, FontStyle.Bold);	
			int offsX = 10;
			
			// Label prices use integer division, so with width 5 the 3/4 label shows ⊿3 and the
			// 1/2 label ⊿2.
			drawY = 100 * (float)((width * 4.0f / 4.0f*-1.0f  + offsY) / orgPrice);
			g.DrawString( "上限：" + (sItem.lastPrice + width) + "(⊿" + width + ")" , f, new SolidBrush(System.Drawing.Color.Red) , offsX, ScaleY * drawY); 
			drawY = 100 * (float)((width * 3.0f / 4.0f*-1.0f  + offsY) / orgPrice);
			g.DrawString( " 3/4：" + (sItem.lastPrice + 3 * width / 4) + "(⊿" + 3 * width / 4 + ")" , f, new SolidBrush(System.Drawing.Color.Red) , offsX, ScaleY * drawY); 
			drawY = 100 * (float)((width * 2.0f / 4.0f*-1.0f  + offsY) / orgPrice);
			g.DrawString( " 1/2：" + (sItem.lastPrice + width / 2) + "(⊿" + width / 2 + ")", f, new SolidBrush(System.Drawing.Color.Red) , offsX, ScaleY * drawY); 
			drawY = 100 * (float)((width * 1.0f / 4.0f*-1.0f  + offsY) / orgPrice);
			g.DrawString( " 1/4：" + (sItem.lastPrice + width / 4) + "(⊿" + width / 4 + ")", f, new SolidBrush(System.Drawing.Color.Red) , offsX, ScaleY * drawY); 

			drawY = 100 * (float)((offsY) / (float)orgPrice);
			g.DrawString( "   0：" + ( sItem.lastPrice
				) + "(⊿0)", f, new SolidBrush(System.Drawing.Color.Red) , offsX, ScaleY * drawY); 

			drawY = 100 * (float)((width * 1.0f / 4.0f + offsY) / orgPrice);
			g.DrawString( "-1/4：" + (sItem.lastPrice  - width / 4), f, new SolidBrush(System.Drawing.Color.Red) , offsX, ScaleY * drawY); 
			drawY = 100 * (float)((width * 2.0f / 4.0f + offsY) / orgPrice);
			g.DrawString( "-1/2：" + (sItem.lastPrice - width / 2), f, new SolidBrush(System.Drawing.Color.Red) , offsX, ScaleY * drawY); 
			drawY = 100 * (float)((width * 3.0f / 4.0f + offsY) / orgPrice);
			g.DrawString( "-3/4：" + (sItem.lastPrice -3 * width / 4), f, new SolidBrush(System.Drawing.Color.Red) , offsX, ScaleY * drawY); 
			drawY = 100 * (float)((width * 4.0f / 4.0f + offsY) / orgPrice);
			g.DrawString( "下限：" + (sItem.lastPrice - width), f, new SolidBrush(System.Drawing.Color.Red) , offsX, ScaleY * drawY); 


			// The header lines use pixel positions; sa and Gsa are the current and opening changes
			// against the previous close, shown with an explicit sign.
			resetScale(g);

			offsX = 2;	
			int offsY2 = 5;
			int offsY3 = 16;
			
			int sa = sItem.curPrice - sItem.lastPrice;			
			int Gsa = sItem.startPrice - sItem.lastPrice;
			double zoritsu = (100.0 * sa / sItem.lastPrice);
			double Gzoritsu = (100.0 * Gsa / sItem.lastPrice);
			
			g.DrawString( sItem.sCode + " " + sItem.sName, f, new SolidBrush(System.Drawing.Color.Blue) , offsX, offsY2);
			g.DrawString( "現在：" + sItem.curPrice + " (" + sa.ToString("+0;-0;0") + ", "  + zoritsu.ToString("+0.##;-0.##;0") + "%)", f, new SolidBrush(System.Drawing.Color.Blue) , offsX, offsY2 + offsY3); 
			g.DrawString( "始値：" + sItem.startPrice + " (" + Gsa.ToString("+0;-0;0") + ", "  + Gzoritsu.ToString("+0.##;-0.##;0") + "%)", f, new SolidBrush(System.Drawing.Color.Blue) , offsX, offsY2 + offsY3 * 2); 
			g.DrawString( "前日：" + sItem.lastPrice , f, new SolidBrush(System.Drawing.Color.Blue) , offsX, offsY2 + offsY3 * 3); 

			// Restores the chart transform, since this runs inside pbGraph's paint after setScale.
			setScale( g );
		}

		/// <summary>
		/// Draw order sets what ends up on top: every stock except "0000" in thin sky blue, then a
		/// blue zero line, then the standard in pink and the highlighted code in red with its
		/// detail lines and labels.
		/// </summary>
		private void drawStock(System.Drawing.Graphics g) {			
			System.Collections.Hashtable iHt;

			if ( lbData.SelectedIndex == 2 ) {
				iHt = ItemHtExtracted;
			} else  if ( lbData.SelectedIndex == 1 ) {
				iHt = ItemHt;
			} else
				return;

			System.Drawing.Pen greenPen = new Pen(Color.SkyBlue, 1);
			// 全銘柄描画
			foreach ( StockItem sItem in iHt.Values ) {
				if ( sItem.sCode == "0000" )
					continue;
				drawStockItem( sItem, g, greenPen );
			}
			greenPen = new Pen(Color.Blue, 2);
			g.DrawLine(greenPen, 0, 0, ScaleX * pbGraph.Width, 0);

			// 比較基準がある場合
			if ( StandardCode != "" && StandardCode != "0000" ) {
				StockItem sItem = (StockItem)iHt[ StandardCode ];
				if ( sItem != null) {
					Pen StandardPen = new Pen(Color.Pink, 2);
					drawStockItem( sItem, g, StandardPen );
				}
			}

			// 特定の1銘柄のみ明示表示する場合
			if ( HighLightCode != "" && HighLightCode != "0000" ) {
				StockItem sItem = (StockItem)iHt[ HighLightCode ];
				if ( sItem != null) {
					Pen StandardPen = new Pen(Color.Red, 2);
					drawStockItem( sItem, g, StandardPen );

					drawStockDetail( sItem, g );
				}
			}
		}

		/// <summary>
		/// Maps (x, y) to (x, H/2 − y), so zero percent sits at mid-height and positive values
		/// rise; Height / 2 is integer division.
		/// </summary>
		private void setScale(System.Drawing.Graphics g) {
			
			System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix();
			mtx.Scale(1, -1);
			mtx.Translate(0, -pbGraph.Height / 2);
		 	g.Transform = mtx;
		 }

		/// <summary>
		/// Maps (x, y) to (x, y + H/2), with Y increasing downward from mid-height.
		/// </summary>
		private void setXLinesScale(System.Drawing.Graphics g) {
			
			System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix();
			mtx.Scale(1, 1);
			mtx.Translate(0, pbGraph.Height / 2 );
			g.Transform = mtx;
		}

		/// <summary>
		/// Identity transform: drawing coordinates equal control pixels.
		/// </summary>
		private void resetScale(System.Drawing.Graphics g) {
			
			System.Drawing.Drawing2D.Matrix mtx2 = new System.Drawing.Drawing2D.Matrix();
			mtx2.Scale(1, 1);
			mtx2.Translate(0, 0);
			g.Transform = mtx2;
		}

		/// <summary>
		/// Maps (x, y) to (W − x, H/2 − y), mirroring X so candles run leftward from the right edge
		/// and positive percent rises.
		/// </summary>
		private void setScaleHist(System.Drawing.Graphics g) {
			
			System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix();
			mtx.Scale(-1, -1);
			mtx.Translate(-pbHist.Width, -pbHist.Height / 2);
		 	g.Transform = mtx;
		 }
		private void setXLinesScaleHist(System.Drawing.Graphics g) {
			
			System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix();
			mtx.Scale(1, 1);
			mtx.Translate(0, pbHist.Height / 2 );
			g.Transform = mtx;
		}

	
		/// <summary>
		/// The transform must be set before drawStock, because drawStockItem works in chart units
		/// around the mid-height zero.
		/// </summary>
		private void pbGraph_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{	
			System.Drawing.Graphics g = e.Graphics;
			
			
			 setScale(g);
			 drawStock( g );
		}

		private void tbGraphX_Scroll(object sender, System.EventArgs e)
		{
			// Example: trackbar value 120 gives ScaleX 2, that is 2 px per minute; both panels are
			// repainted.
			ScaleX = (float)tbGraphX.Value / 60;
			pbGraph.Refresh();
			pbHist.Refresh();
		}

		private void tbGraphY_Scroll(object sender, System.EventArgs e)
		{
			// Example: value 60 gives ScaleY 10 px per percent, which both panels use.
			ScaleY = (float)tbGraphY.Value / 6;
			pbGraph.Refresh();
			pbHist.Refresh();
		}
	
		/// <summary>
		/// Index 0 shows btnListMsg, hides btnOnlyTop700 and clears the link panel; other indexes
		/// warn when search text remains and reset the filter to its first entry. Both paths then
		/// reload the graph data and repaint.
		/// </summary>
		private void lbData_SelectedIndexChanged(object sender, System.EventArgs e) {
			if ( lbData.SelectedIndex == 0 ) {
				btnListMsg.Visible = true;
				btnOnlyTop700.Visible = false;
				lblCount.Text = "";
				pnlSlink.Controls.Clear();
			} else {
				btnListMsg.Visible = false;
				if ( cbbxSearchKey.Text.Length > 0 )
					printStatus(PrintMode.Attn, "検索欄に検索語が入力されたままです。");	
				if ( 0 < cbbxFilter.SelectedIndex)
					cbbxFilter.SelectedIndex = 0;				
			}
			setDataToGraph();			
			this.Refresh();
		}
	
		private void lbOrigin_SelectedIndexChanged(object sender, System.EventArgs e) {
			setDataToGraph();
			this.Refresh();
		}

		/// <summary>
		/// The standard is drawn first in gray and salmon so the highlighted candles paint over it.
		/// The normalized pass uses dark blue and brown, so it skips the extra lines and text.
		/// </summary>
		private void pbHist_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {

			System.Drawing.Graphics g = e.Graphics;
			setScaleHist(g);

			if ( StandardCode != "" && StandardCode != "0000" )
				drawHist( g, StandardCode, null, Color.DarkGray, Color.Salmon );

			if ( ckbxNormalized.Checked ) {
				drawHist( g, HighLightCode, StandardCode, Color.DarkBlue, Color.Brown );
			} else {
				drawHist( g, HighLightCode, null, Color.Black, Color.Red );
			}
		}

		/// <summary>
		/// Clears the standard code, resets the label's text, width and position, and disables
		/// normalization.
		/// </summary>
		private void btnClrStandard_Click(object sender, System.EventArgs e) {
			StandardCode = "";
			lblNormalized.Text = "補正";
			lblNormalized.Width = 36;
			lblNormalized.Left = btnClrStandard.Left - 36;
			ckbxNormalized.Checked = false;
			btnClrStandard.Enabled = false;
			ckbxNormalized.Enabled = false;
			
			this.Refresh();	
		}

		private void ckbxNormalized_CheckedChanged(object sender, System.EventArgs e) {
			this.Refresh();	
		}

		private void splitContainer4_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e) {
			this.Refresh();	
		}

		/// <summary>
		/// Finds the highlighted code's index in LocateArray, keeping the last match. A negative
		/// delta moves to the next link and a positive one to the previous. When moving forward and
		/// a link two ahead exists, its daily history is loaded if it is still missing. Bounds are
		/// checked against pnlSlink.Controls.Count.
		/// </summary>
		private void pb_MouseWheel( object sender, System.Windows.Forms.MouseEventArgs e ) {			
			int offs = -1;
			if ( LocateArray == null )
				return;
			for ( int n = 0; n < LocateArray.Length; ++ n ) {
				if ( LocateArray[ n ] != null && ((UcStockLink)LocateArray[ n ]).sItem.sCode == HighLightCode )
					offs = n;
			}
																				
			// Nothing happens when the highlighted code is not in LocateArray.
			if ( offs >= 0 ) {
				if( e.Delta < 0 ){
					if ( offs < pnlSlink.Controls.Count-1 ) {
						linkMouseEnter( ((UcStockLink)LocateArray[ offs + 1 ]).sItem.sCode,
							ckbxAutoShowDetail.Checked);
						if ( offs < pnlSlink.Controls.Count - 2 ) {
							UcStockLink tmpLink = (UcStockLink)LocateArray[ offs + 2 ];
							System.Collections.Hashtable tmpIucHt = null;
							if ( lbData.SelectedIndex == 2 ) {
								tmpIucHt = ItemUcHtExtracted;
							}
							if ( lbData.SelectedIndex == 1 ) {
								tmpIucHt = ItemUcHt;
							}
							if ( tmpIucHt[ tmpLink.sItem.sCode ] != null ) {
								StockItemUc tmpUc = (StockItemUc)tmpIucHt[ tmpLink.sItem.sCode ];
								if ( tmpUc.sHist == null ) {
									tmpUc.sHist = Tool.yahooHistory( tmpLink.sItem, System.DateTime.Now, MarketStatus );
								}
							}
						}
					}
				
				} else if ( offs > 0 ){
					linkMouseEnter( ((UcStockLink)LocateArray[ offs - 1 ]).sItem.sCode,
						ckbxAutoShowDetail.Checked);
				}
				((Control)sender).Focus();
			}
		}

		private void pb_MouseEnter(object sender, EventArgs e) {			
			((Control)sender).Focus();
		}

		/// <summary>
		/// A and Z stand in for one wheel notch up (+120) and down (−120).
		/// </summary>
		private void pb_PreviewKeyDown( object sender, System.Windows.Forms.PreviewKeyDownEventArgs e ) {
			if ( e.KeyCode == Keys.A ) {
				pb_MouseWheel( sender, new MouseEventArgs( MouseButtons.None, 0,0,0,120 ) );
			} else if ( e.KeyCode == Keys.Z ) {
				pb_MouseWheel( sender, new MouseEventArgs( MouseButtons.None,0,0,0,-120 ) );
			}
		}

		/// <summary>
		/// Stores the cursor position relative to pbHist's vertical centre, with Y increasing
		/// downward, then repaints; this is skipped in normalized mode.
		/// </summary>
		private void pbHist_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if ( ckbxNormalized.Checked )
				return;
          
			// ﾏｳｽのｽｸﾘｰﾝ座標を取得する
			System.Drawing.Point basePt = System.Windows.Forms.Cursor.Position;
			// ｽｸﾘｰﾝ座標をﾌｫｰﾑのｸﾗｲｱﾝﾄ座標に変換する
			System.Drawing.Point targetPt = pbHist.PointToClient(basePt);
			MousePosY = (double)targetPt.Y - (double)pbHist.Height / 2;			
			MousePosX = targetPt.X;

			pbHist.Refresh();
		}

		/// <summary>
		/// A left click sets the highlighted link's target price to MousePrice and a right click
		/// sets it to 0; when IxnenoAb is set, the link's checkbox handler then runs with null
		/// arguments.
		/// </summary>
		private void pbHist_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			System.Collections.Hashtable iHt;
			if ( lbData.SelectedIndex == 2 ) {
				iHt = ItemUcHtExtracted;
			} else if ( lbData.SelectedIndex == 1 ) {
				iHt = ItemUcHt;
			} else
				return;

			StockItemUc uc = (StockItemUc)iHt[ HighLightCode ];
			if ( uc != null ) {
				if ( e.Button == MouseButtons.Left ) {					
					uc.sLink.setTargetPrice( MousePrice );
					printStatus(PrintMode.Attn, "指値入力が行われました(右クリックで削除されます)：" + uc.sLink.llName.Text + "----" + MousePrice + "円");
				}
				else if ( e.Button == MouseButtons.Right ) {	
					uc.sLink.setTargetPrice( 0 );
					printStatus(PrintMode.Attn, "指値が消去されました：" + uc.sLink.llName.Text );
				}
                if ( IxnenoAb )
                    uc.sLink.cbCheck1_CheckedChanged( null, null );
			}
		}

		/// <summary>
		/// Writes a shift_jis CSV: a header row starting with a comma and listing the names, with
		/// commas replaced by underscores, then each stock's records as time followed by a growing
		/// run of commas and the price. That lands each stock's prices in its own column, e.g. the
		/// first stock's rows are "dt,price" and the second's "dt,,price". Any exception is
		/// reported as the file being open.
		/// </summary>
		private void writeCsv( bool isAccel ) {
			try {
				StreamWriter sw =
					new StreamWriter( fnameWithoutExtension() + ".csv", false, Encoding.GetEncoding("shift_jis"));

				String str = "";
				String sa = "";
				foreach ( StockItem sItem in ItemHt.Values) {
					String str2 = sItem.sName.Replace(",", "_");;
					str = str + "," + str2;
				}
				sw.WriteLine(str);

				// With isAccel only the header row is written, though sa still grows once per
				// stock.
				foreach ( StockItem sItem in ItemHt.Values ) {
					if ( !isAccel ) {
						for ( int n = 0; n < sItem.past.Count; ++ n) {
							StockRate sr = (StockRate)sItem.past[n];

							str = sr.dt + sa + "," + sr.price;
							sw.WriteLine(str);
						}
					}
					sa += ",";
				}
				sw.Close();

			} catch( Exception ) {
				printStatus( "■■■■ERR■■■■■■csvファイルが開かれています。" );
			}
		}

		/// <summary>
		/// Only shows a message box; htmlTxt and dtNow are not used.
		/// </summary>
		private void readList( System.DateTime dtNow, string htmlTxt ) {
			MessageBox.Show( "しばらく使っておらず、readListDayTradeのようにするためデバッグ必要" );
		}

		/// <summary>
		/// Example: "1050" against "1000" gives 5.0; double.Parse throws on non-numeric text.
		/// </summary>
		private double ratePercent(string price, string basePrice) {
			return ( double.Parse(price) / double.Parse(basePrice) - 1.0) * 100.0;
		}

		/// <summary>
		/// Linear search for a record whose time equals baseDt exactly; on a hit num receives its
		/// index, otherwise num is left unchanged and null is returned.
		/// </summary>
		private StockRate findStockRateWithTime(StockItem sItem, System.DateTime baseDt, ref int num) {
			for ( int n = 0; n < sItem.past.Count; ++ n ) {
				if ( baseDt == ((StockRate)sItem.past[n]).dt ) {
					num = n;
					return (StockRate)sItem.past[n];
				}
			}
			return null;
		}
	}
}
