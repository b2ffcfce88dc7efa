using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace CheckStock.Tests
{
    public class ListChartTests
    {
        // Not the first use (that one starts monitoring at once): a saved default setting.
        static Form1 start(Config cfg = null)
        {
            return start(cfg, null, null);
        }

        // The shareholder table (data/stockratio.csv, whose presence is the hidden mode) and the
        // Matsui one-day-short list, as lines "code,name,type,shares,float%,specific%,..." and "code,name".
        static Form1 start(Config cfg, string stockRatio, string oneDayShort)
        {
            App.usedFolder(cfg);
            var sjis = System.Text.Encoding.GetEncoding("Shift_JIS");
            if (stockRatio != null) File.WriteAllText("data/stockratio.csv", stockRatio, sjis);
            if (oneDayShort != null) File.WriteAllText("data/d_margin_list.csv", oneDayShort, sjis);
            Form1 f = App.start("/share");
            App.set(f, "MarketStatus", Tool.MarketStatus.Holiday);   // read from the clock at load
            App.get<TabControl>(f, "tabControl1").SelectedIndex = 0;
            return f;
        }

        static StockItem item(string code, string name, int last, int cur)
        {
            StockItem si = new StockItem();
            si.sCode = code; si.sName = name; si.market = "東証1部"; si.sUnit = 100;
            si.lastPrice = last; si.startPrice = last; si.curPrice = cur; si.highPrice = Math.Max(last, cur); si.lowPrice = Math.Min(last, cur);
            return si;
        }

        // Daily candles, newest first, rising by step a day up to price.
        static List<StockHist> hist(int days, int price, int step)
        {
            var h = new List<StockHist>();
            for (int i = 0; i < days; i++)
            {
                var sh = new StockHist();
                sh.date = new DateTime(2024, 5, 31).AddDays(-i).ToString("yyyyMMdd");
                sh.end = price - i * step; sh.yestLast = sh.end - step; sh.start = sh.yestLast;
                sh.high = Math.Max(sh.start, sh.end) + 5; sh.low = Math.Min(sh.start, sh.end) - 5; sh.performStocks = 1000;
                h.Add(sh);
            }
            return h;
        }

        // Puts the stock in the My list table with its history, as the program keeps them.
        static StockItem addMy(Form1 f, StockItem si, List<StockHist> h)
        {
            App.get<Hashtable>(f, "ItemHtExtracted")[si.sCode] = si;
            var uc = new StockItemUc();
            uc.sHist = h;
            f.ItemUcHtExtracted[si.sCode] = uc;
            return si;
        }

        static List<UcStockLink> rows(Form1 f)
        {
            var l = new List<UcStockLink>();
            foreach (Control c in App.get<Panel>(f, "pnlSlink").Controls) l.Add((UcStockLink)c);
            return l;
        }

        static int colored(Control c, Func<Color, bool> which)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            int n = 0;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (which(bmp.GetPixel(x, y))) n++;
            return n;
        }

        static bool black(Color c)
        {
            return c.R == 0 && c.G == 0 && c.B == 0;
        }

        // The newest n lines of the status list.
        static List<string> lastStatus(Form1 f, int n)
        {
            ListBox lb = App.get<ListBox>(f, "lbStatus");
            var l = new List<string>();
            for (int i = Math.Max(0, lb.Items.Count - n); i < lb.Items.Count; i++) l.Add(lb.Items[i].ToString());
            return l;
        }

        [Fact]
        public void myListIsBuiltFromItsTextWithIndexFundsBasicsAndPricesAndSaved()
        {
            Form1 f = start(null, "7203,トヨタ自動車,貸借,1000000,50,30,5,5,5\r\n", null);
            Hashtable my = App.get<Hashtable>(f, "ItemHtExtracted");
            TextBox text = App.get<TextBox>(f, "tbConfirm");

            // Before the open no price is had, so a new code stays out; a tab is not a separator
            // unless the user agrees to turn tabs into commas.
            App.set(f, "MarketStatus", Tool.MarketStatus.BeforeOpen);
            App.Answer = DialogResult.No;
            text.Text = "7203\tトヨタ\r\n1321,日経225";
            App.call(f, "createHashTableFromConfirmText");
            Assert.StartsWith("7203\tトヨタ\r\n", text.Text);
            Assert.Equal(0, my.Count);
            Assert.Contains(App.Messages, m => m.Contains("タブ区切りがあります"));
            Assert.Contains(lastStatus(f, 30), s => s.Contains("４桁で無いため") && s.Contains("7203\tトヨタ"));
            Assert.Contains(lastStatus(f, 30), s => s.Contains("基本データが取得できませんでした：1321"));

            // After the close: tabs become commas, the missing index funds are appended, new codes
            // get their basics and prices, a memo fills an empty one, an unlisted code goes unless
            // it is checked.
            App.set(f, "MarketStatus", Tool.MarketStatus.Close);
            App.Answer = DialogResult.Yes;
            StockItem listed = item("8306", "三菱UFJ", 1200, 1200);
            listed.myMemo = "";
            my["8306"] = listed;
            my["6758"] = item("6758", "ソニー", 3000, 3000);
            my["6501"] = item("6501", "日立", 9000, 9000);
            ((StockItem)my["6501"]).check1 = true;
            text.Text = "7203\tトヨタ\r\n# 候補\r\n8306,三菱UFJ,メガバンク\r\n9999,無い銘柄\r\n1321,日経225";
            App.call(f, "createHashTableFromConfirmText");
            Assert.Equal("7203,トヨタ\r\n# 候補\r\n8306,三菱UFJ,メガバンク\r\n9999,無い銘柄\r\n1321,日経225\r\n"
                + "1551,JASDAQ-TOP20上場投信,★ジャス２０★指標用\r\n1563,マザーズ･コア上場投信,★マザーズ・コア上場★指標用\r\n", text.Text);
            var keys = new List<string>();
            foreach (string k in my.Keys) keys.Add(k);
            keys.Sort();
            Assert.Equal(new[] { "1321", "6501", "7203", "8306" }, keys);
            StockItem toyota = (StockItem)my["7203"];
            Assert.Equal("トヨタ自動車", toyota.sName);
            Assert.Equal(3450, toyota.curPrice);
            Assert.Equal(100, toyota.sUnit);
            Assert.Equal(1, toyota.myListLineOrder);
            Assert.Equal(38900, ((StockItem)my["1321"]).curPrice);
            Assert.Equal("メガバンク", listed.myMemo);

            f.lbData.SelectedIndex = 2;
            Assert.Equal("4件", App.get<Label>(f, "lblCount").Text);
            f.Close();
            App.pump();
            var saved = (Hashtable)Tool.LoadFromBinaryFile("data/data_extract.bin");
            Assert.Equal(4, saved.Count);
            Assert.StartsWith("7203,トヨタ", Config.ReadFile("data/CheckStock.xml").confirmStocks);
        }

        [Fact]
        public void myListNamesAreFilledInAndClearedByItsButtons()
        {
            Form1 f = start(null, "7203,トヨタ自動車,貸借,1000000,50,30,5,5,5\r\n", null);
            TextBox text = App.get<TextBox>(f, "tbConfirm");
            App.get<TabControl>(f, "tabControl1").SelectedTab = (TabPage)text.Parent;
            // A code from the shareholder table, a name through the Nikkei search; a named line stays.
            text.Text = "７２０３\r\nファーストリテイリング\r\n8306,三菱UFJ,メガバンク";
            App.click(f, "btnAddsNameToMyList");
            Assert.Equal("7203,トヨタ自動車\r\n9983,ファーストリテイリング\r\n8306,三菱UFJ,メガバンク\r\n", text.Text);
            App.click(f, "btnMyListClear");
            Assert.Equal("", text.Text);
            f.Close();
        }

        [Fact]
        public void liteFreeAfterTheTrialRefusesToStartWithAMyListOverTheLimit()
        {
            App.workFolder();
            Directory.CreateDirectory("data");
            Config.WriteFile("data/CheckStock.xml", new Config());
            Form1 f = App.start("/free");
            App.set(f, "TimeSpanAfter1stUse", TimeSpan.FromDays(SyneVio.SyneVio.LmitDaysForUse + 1));
            var lines = new List<string>();
            for (int i = 0; i < 101; i++) lines.Add((1300 + i) + ",銘柄" + i);
            App.get<TextBox>(f, "tbConfirm").Lines = lines.ToArray();
            App.click(f, "btnStart");
            Assert.Equal("監視開始", App.get<Button>(f, "btnStart").Text);
            Assert.Contains("マイリスト上限が100件", App.get<TextBox>(f.FrmAlert, "tbMsg").Text);
            f.Close();
        }

        [Fact]
        public void chartShowsMyListRowsAndCandlesAndFollowsWheelKeysClicksAndComparison()
        {
            Config cfg = new Config();
            cfg.chartGraphY = 60;
            Form1 f = start(cfg);
            Assert.Equal(10f, App.get<float>(f, "ScaleY"));
            DateTime t0 = DateTime.Today.AddHours(9);
            StockItem timeline = item("0000", "0000", 1, 1);
            StockItem toyota = addMy(f, item("7203", "トヨタ自動車", 2000, 2100), hist(20, 2000, 10));
            StockItem sony = addMy(f, item("6758", "ソニー", 3000, 2950), hist(20, 3000, -10));
            addMy(f, item("9984", "ソフトバンク", 1000, 1010), hist(20, 1000, 5));
            for (int m = 0; m < 5; m++)
            {
                var r = new StockRate(); r.dt = t0.AddMinutes(10 * m); r.price = 1; timeline.past.Add(r);
                r = new StockRate(); r.dt = t0.AddMinutes(10 * m); r.price = 2000 + 25 * m; toyota.past.Add(r);
                r = new StockRate(); r.dt = t0.AddMinutes(10 * m); r.price = 3000 - 15 * m; sony.past.Add(r);
            }
            App.get<Hashtable>(f, "ItemHt")["0000"] = timeline;

            f.lbData.SelectedIndex = 2;
            App.pump();
            List<UcStockLink> l = rows(f);
            Assert.Equal(new[] { "7203", "9984", "6758" }, l.ConvertAll(r => r.sItem.sCode));
            Assert.Equal("3件", App.get<Label>(f, "lblCount").Text);
            Assert.StartsWith("7203,トヨタ自動車", File.ReadAllLines("report/CurList.csv", System.Text.Encoding.GetEncoding("Shift_JIS"))[0]);

            // Hovering a name highlights it: its candles in pbHist, its intraday line in red in pbGraph.
            App.call(l[0].llName, "OnMouseEnter", EventArgs.Empty);
            App.pump();
            Assert.Equal("7203", App.get<string>(f, "HighLightCode"));
            Assert.Equal(Color.LightSteelBlue, l[0].BackColor);
            PictureBox pbHist = f.pbHist, pbGraph = App.get<PictureBox>(f, "pbGraph");
            Assert.True(0 < colored(pbHist, black), "candles");
            Assert.True(0 < colored(pbGraph, c => c.R == 255 && c.G == 0 && c.B == 0), "highlighted intraday line");
            Assert.True(0 < colored(pbGraph, c => c.R == 135 && c.G == 206 && c.B == 235), "the other intraday lines");
            // A line starts at the day's first sample, taken with the index's: two samples draw a segment.
            toyota.past.RemoveRange(2, 3);
            sony.past.RemoveRange(2, 3);
            Assert.True(0 < colored(pbGraph, c => c.R == 135 && c.G == 206 && c.B == 235), "a line from the first sample");

            // The wheel and Z step down the list, A steps back; the row after the next gets its
            // history fetched ahead (the stand-in has none, so an empty one).
            StockItemUc ahead = (StockItemUc)f.ItemUcHtExtracted["6758"];
            ahead.sHist = null;
            App.call(pbHist, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
            Assert.Equal("9984", App.get<string>(f, "HighLightCode"));
            Assert.NotNull(ahead.sHist);
            App.call(pbHist, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Z));
            Assert.Equal("6758", App.get<string>(f, "HighLightCode"));
            App.call(pbHist, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.A));
            App.call(pbGraph, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
            Assert.Equal("7203", App.get<string>(f, "HighLightCode"));

            // A left click sets the target price at the cross-hair, a right click clears it. The
            // base line is at half the height: 30 px above it, or 30.5 when the height is odd, at
            // 10 px a percent of 2000 (2円 a px), gives 2060 or 2061.
            Point p = new Point(100, pbHist.Height / 2 - 30);
            int price = (int)(2000 + (pbHist.Height / 2.0 - p.Y) * 2 + 0.5);
            Cursor.Position = pbHist.PointToScreen(p);
            App.call(pbHist, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            App.pump();
            App.call(pbHist, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            Assert.Equal(price, toyota.targetPrice);
            Assert.Equal(2100 - price + "円 1.9％ 高", l[0].lblDiff.Text);
            Assert.Contains(lastStatus(f, 2), s => s.Contains("指値入力が行われました") && s.EndsWith(price + "円"));
            App.call(pbHist, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, p.X, p.Y, 0));
            Assert.Equal(0, toyota.targetPrice);

            // 比 makes SoftBank the comparison stock, drawn in grey behind; 補正 draws Toyota
            // relative to it in dark blue; ｸﾘｱ undoes both.
            int grey = colored(pbHist, c => c.R == 169 && c.G == 169 && c.B == 169);
            l[1].btnStandard.PerformClick();
            App.pump();
            Assert.Equal(l[1].llName.Text, App.get<Label>(f, "lblNormalized").Text);
            Assert.True(grey < colored(pbHist, c => c.R == 169 && c.G == 169 && c.B == 169), "comparison candles");
            CheckBox normalized = App.get<CheckBox>(f, "ckbxNormalized");
            Assert.True(normalized.Enabled);
            normalized.Checked = true;
            App.pump();
            Assert.True(0 < colored(pbHist, c => c.R == 0 && c.G == 0 && c.B == 139), "normalised candles");
            // A comparison stock with a shorter history leaves Toyota's older days uncorrected.
            ((StockItemUc)f.ItemUcHtExtracted["9984"]).sHist = hist(10, 1000, 5);
            Assert.True(0 < colored(pbHist, c => c.R == 0 && c.G == 0 && c.B == 139), "normalised against a shorter history");
            App.click(f, "btnClrStandard");
            Assert.Equal("", App.get<string>(f, "StandardCode"));
            Assert.False(normalized.Checked);
            Assert.Equal(0, colored(pbHist, c => c.R == 0 && c.G == 0 && c.B == 139));

            // From the opening price Toyota (opened 2150, now 2100) falls to the bottom; the track
            // bar sets the time scale.
            toyota.startPrice = 2150;
            App.get<ListBox>(f, "lbOrigin").SelectedIndex = 1;
            App.pump();
            Assert.Equal("7203", rows(f)[2].sItem.sCode);
            TrackBar x = App.get<TrackBar>(f, "tbGraphX");
            x.Value = 60;
            App.call(x, "OnScroll", EventArgs.Empty);
            Assert.Equal(1f, App.get<float>(f, "ScaleX"));

            // Rows are capped (at 700), with a notice; index 0 hides the list.
            App.set(f, "MaxLocateStocks", 2);
            f.setDataToGraph();
            Assert.Equal(2, rows(f).Count);
            Assert.Contains("3件中、トップ2件のみ表示", App.get<Button>(f, "btnOnlyTop700").Text);
            Assert.True(App.get<Button>(f, "btnOnlyTop700").Visible);
            f.lbData.SelectedIndex = 0;
            Assert.Empty(rows(f));
            Assert.True(App.get<Button>(f, "btnListMsg").Visible);
            f.Close();
        }

        [Fact]
        public void rowActionsOpenTheViewerAndKeepCheckDirectionTargetSelectionAndMemo()
        {
            Form1 f = start();
            StockItem si = item("7203", "トヨタ自動車", 2000, 2100);
            si.lastOnList = DateTime.Now;
            App.get<Hashtable>(f, "ItemHt")["7203"] = si;
            var uc = new StockItemUc();
            uc.sHist = hist(20, 2100, 10);
            f.ItemUcHt["7203"] = uc;
            f.setDataToGraph();   // the auto list is shown from the start
            UcStockLink row = rows(f)[0];

            // The name opens the stock in the external viewer, with the code in its parameters.
            string viewer = Path.GetFullPath("viewer.sh");
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/viewer.log\"\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            f.tbAltViewerPath.Text = viewer;
            f.tbAltViewerParam.Text = "-code %CODE%";
            App.get<CheckBox>(f, "ckbxAltViewerPrimary").Checked = true;
            App.call(row.llName, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(row.llName.Links[0]));
            for (int i = 0; i < 50 && !File.Exists("viewer.log"); i++) App.pump(100);
            Assert.Equal("-code 7203", File.ReadAllText("viewer.log").Trim());
            Assert.True(row.llName.LinkVisited);

            // The check box keeps the stock (yellow price box); 買/売 and the target price set the
            // distance label; a new target price clears the urgent flag.
            TextBox price = App.get<TextBox>(row, "tbPrice");
            row.cbCheck1.Checked = true;
            Assert.True(si.check1);
            Assert.Equal(Color.Yellow, price.BackColor);
            si._doUrgent = true;
            price.Text = "2000";
            Assert.Equal(2000, si.targetPrice);
            Assert.False(si._doUrgent);
            Assert.Equal("100円 5％ 高", row.lblDiff.Text);
            Assert.Equal(Color.Black, row.lblDiff.ForeColor);
            row.btnDirect.PerformClick();
            Assert.True(si.isSell);
            Assert.Equal("売", row.btnDirect.Text);
            Assert.Equal(Color.Red, row.lblDiff.ForeColor);
            row.btnDirect.PerformClick();
            Assert.False(si.isSell);

            // The selection memo steps through tbStockSelection (comments skipped, colour words
            // dropped from the caption, colour kept), then (削除), then back to none.
            f.tbStockSelection.Text = "赤 注目\r\n# 説明\r\n青 様子見\r\n";
            var captions = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                row.btnSelection.PerformClick();
                captions.Add(row.btnSelection.Text + "/" + row.btnSelection.BackColor.Name);
            }
            Assert.Equal(new[] { "注目/Pink", "様子見/SkyBlue", "(削除)/DarkGray", "/Control" }, captions);
            Assert.Equal("", si.selection);
            row.btnSelection.PerformClick();
            Assert.Equal("赤 注目", si.selection);

            row.tbMemo.Text = "決算待ち";
            Assert.Equal("決算待ち", si.myMemo);

            // (削除) takes the stock out at the next check, even a checked one.
            row.btnSelection.PerformClick();
            row.btnSelection.PerformClick();
            App.call(f, "removeImproperStocks", App.get<Hashtable>(f, "ItemHt"), DateTime.Now);
            Assert.Null(App.get<Hashtable>(f, "ItemHt")["7203"]);
            Assert.Contains(lastStatus(f, 5), s => s.Contains("削除が選択されたので削除しました：7203"));
            f.Close();
        }

        static List<string> codes(Form1 f)
        {
            return rows(f).ConvertAll(r => r.sItem.sCode);
        }

        static StockItem addAuto(Form1 f, StockItem si)
        {
            App.get<Hashtable>(f, "ItemHt")[si.sCode] = si;
            return si;
        }

        [Fact]
        public void everyFilterKeepsItsStocks()
        {
            Form1 f = start(null, "1006,貸借株,貸借,1000000,50,30,5,5,5\r\n", "1008,一日空売り\r\n");
            StockItem checkedOne = addAuto(f, item("1001", "チェック", 2000, 2100));
            checkedOne.check1 = true;
            checkedOne.targetPrice = 2080;                                          // 20 yen, 0.96 % away
            addAuto(f, item("1002", "指値", 500, 500)).targetPrice = 490;         // 10 yen, 2 % away
            addAuto(f, item("1003", "選択", 2000, 2000)).selection = "赤 注目";
            addAuto(f, item("1004", "シグナル", 2000, 2000))._signaled = true;
            StockItem good = addAuto(f, item("1005", "優良", 2000, 2000));
            good.per = 10; good.pbr = 1; good.yieldRate = 3; good.trustRate = 1; good.marketCap = 500; good.performTimes = 300; good.kairi75 = 0; good.kairi200 = 0;
            addAuto(f, item("1006", "貸借株", 2000, 2000));
            StockItem surge = addAuto(f, item("1007", "急騰", 4000, 4000));        // 40万 a unit, over the budget
            surge.emergingReason = "急騰"; surge.emergingRate = 12;
            addAuto(f, item("1008", "一日空売り", 2000, 2000));
            addAuto(f, item("1009", "貸株", 2000, 2000)).sType = "貸";

            ComboBox filter = App.get<ComboBox>(f, "cbbxFilter");
            Assert.Equal(13, filter.Items.Count);
            // At the start the filter is on its first, empty item and the order on 本日騰順.
            Assert.Equal(0, filter.SelectedIndex);
            Assert.Equal("本日騰順", App.get<ComboBox>(f, "cbbxOrder").Text);
            f.setDataToGraph();
            var kept = new List<string>();
            for (int i = 0; i < filter.Items.Count; i++)
            {
                filter.SelectedIndex = i;
                List<string> c = codes(f);
                if (i != 7 && i != 8) c.Sort();
                kept.Add(string.Join(" ", c));
            }
            Assert.Equal(new[] {
                "1001 1002 1003 1004 1005 1006 1007 1008 1009",
                "1005",
                "1001 1002 1003",
                "1001 1002 1003 1004",
                "1001 1002 1003 1004 1005",
                "1006 1008 1009",
                "1003",
                "1002 1001",
                "1001 1002",
                "1007",
                "1008",
                "1006 1009",
                "1006 1008 1009" }, kept);
            Assert.Equal(Color.Yellow, filter.BackColor);

            // The plain lines mark a trade count at a sixth of the minimum or under in red (×).
            App.get<NumericUpDown>(f, "nudPerformTimes").Value = 100;
            good.performTimes = 10;
            string m1 = "", h1 = "", m2 = "", h2 = "", m3 = "", h3 = "";
            f.isGoodStock(good, int.MinValue, double.MinValue, ref m1, ref h1, ref m2, ref h2, ref m3, ref h3);
            Assert.Contains("×約定回数=10回(≧100)", m1 + m2 + m3 + h1 + h2 + h3);
            f.Close();
        }

        [Fact]
        public void everyOrderSortsByItsKeyAndRefusesWhereItDoesNotApply()
        {
            Form1 f = start(null, "2001,上昇,,1000000,50,30,5,5,5\r\n2002,横這い,,1000000,50,30,5,5,5\r\n2003,下落,,1000000,50,30,5,5,5\r\n", null);
            DateTime now = DateTime.Now;
            StockItem a = addAuto(f, item("2001", "上昇", 1000, 1100)), b = addAuto(f, item("2002", "横這い", 1000, 1000)), c = addAuto(f, item("2003", "下落", 1000, 900));
            a.per = 20; b.per = 5; c.per = 10;
            a.pbr = 1; b.pbr = 3; c.pbr = 2;
            a.yieldRate = 1; b.yieldRate = 2; c.yieldRate = 3.5;
            a.trustRate = 3; b.trustRate = 0.5; c.trustRate = 2;
            a.trustSellHist = "<b>(5/1⇒5/2)：3%⇒12.5%</b>";
            a.creditBuy = 500000; b.creditBuy = 100000; c.creditBuy = 300000;
            a.firstOnList = now.AddDays(-10); b.firstOnList = now.AddDays(-3); c.firstOnList = now.AddHours(-1).AddMinutes(-1);
            a.lastOnList = now.AddMinutes(-5).AddSeconds(-1); b.lastOnList = now.AddDays(-2); c.lastOnList = now.AddDays(-1);
            b.closingDateHtml = "<div>5/12発表</div>";
            a.webExtractListOrder = 3; b.webExtractListOrder = 1; c.webExtractListOrder = 2;
            a.myListLineOrder = 3; b.myListLineOrder = 2; c.myListLineOrder = 1;
            f.tbStockSelection.Text = "赤 注目\r\n青 様子見";
            a.selection = "赤 注目"; c.selection = "青 様子見";
            a.performTimes = 10; b.performTimes = 300; c.performTimes = 50;
            // Rising, flat and falling days; the newest opens 10 yen above and below the close before.
            var ha = hist(10, 1100, 20); ha[0].start += 10;
            var hc = hist(10, 900, -30); hc[0].start -= 10;
            foreach (StockItem si in new[] { a, b, c })
            {
                App.get<Hashtable>(f, "ItemHtExtracted")[si.sCode] = si;
                List<StockHist> h = si == a ? ha : si == c ? hc : hist(10, 1000, 0);
                var uc = new StockItemUc(); uc.sHist = h; f.ItemUcHt[si.sCode] = uc;
                uc = new StockItemUc(); uc.sHist = h; f.ItemUcHtExtracted[si.sCode] = uc;
            }
            f.setDataToGraph();

            // Orders from past days need a signal run first.
            ComboBox order = App.get<ComboBox>(f, "cbbxOrder");
            order.SelectedIndex = 2;
            Assert.Equal(0, order.SelectedIndex);
            Assert.Contains(App.Messages, m => m.Contains("シグナル分析を行わないと、この順番表示は出来ません。"));
            App.set(f, "DidTechnique", true);

            // a rises, b is flat, c falls; the top row of each order, and the value it shows.
            Assert.Equal(38, order.Items.Count);
            string tops = "";
            var shown = new Dictionary<int, string> {
                { 12, "【5】" }, { 13, "【1】" }, { 14, "【3.5】" }, { 15, "【0.5】" }, { 16, "【4】" }, { 17, "【12.5%】" },
                { 18, "【100】" }, { 19, "【1時間前】" }, { 20, "【5分前】" }, { 21, "【5/12】" }, { 25, "【0.9%】" },
                { 26, "【-2.2%】" }, { 31, "【16.7%】" }, { 35, "【300】" }, { 36, "【20%】" }, { 37, "【14%】" } };
            for (int i = 0; i < order.Items.Count; i++)
            {
                order.SelectedIndex = i;
                UcStockLink top = rows(f)[0];
                tops += top.sItem == a ? "a" : top.sItem == b ? "b" : "c";
                if (shown.ContainsKey(i)) Assert.StartsWith(shown[i], top.llName.Text);
            }
            Assert.Equal("acacacacacac" + "bacbcabcabbaa" + "acacacacac" + "bbb", tops);
            // The My-list order is refused on the auto list (the order went back to 0 above), the
            // web-extract order on the My list.
            Assert.Contains(App.Messages, m => m.Contains("マイリストでのみ、この順番表示が可能です。"));
            f.lbData.SelectedIndex = 2;
            order.SelectedIndex = 23;
            Assert.Equal(new[] { "2003", "2002", "2001" }, codes(f));
            order.SelectedIndex = 22;
            Assert.Equal(0, order.SelectedIndex);
            Assert.Contains(App.Messages, m => m.Contains("自動収集リストでのみ、この順番表示が可能です。"));

            // A history day with a previous close of 0 gives no rise: the falling stock stays below.
            hc[1].yestLast = 0;
            order.SelectedIndex = 2;
            Assert.Equal("2001", rows(f)[0].sItem.sCode);
            f.Close();
        }

        [Fact]
        public void searchKeyMatchesTextRangesAndDatedSourceTags()
        {
            Form1 f = start(null, "3001,トヨタ自動車,,1000000,50,30,5,5,5\r\n3003,任天堂,,1000000,20,30,5,5,5\r\n", null);
            StockItem toyota = addAuto(f, item("3001", "トヨタ自動車", 2000, 2000)), sony = addAuto(f, item("3002", "ソニー", 3000, 3000)), nintendo = addAuto(f, item("3003", "任天堂", 1000, 1000));
            toyota.marketCap = 250; sony.marketCap = 400; nintendo.marketCap = 150;   // float: 125, 400 (no holder data), 30
            sony.targetPrice = 2900;
            nintendo.myMemo = "KN 決算発表";
            ComboBox key = App.get<ComboBox>(f, "cbbxSearchKey");
            // The FISCO collector writes its memo as "dd日FS" and the headline; the dated item finds it.
            string dated = null;
            foreach (object o in key.Items) if (dated == null && o.ToString().Contains("日FS(")) dated = o.ToString();
            toyota.myMemo = dated.Substring(0, 2) + "日FS新型車を発表";
            f.setDataToGraph();

            var found = new Dictionary<string, string>();
            foreach (string k in new[] { "ソニ", "3003", "決算", "10万～25万", "～300億", "100億浮動～", "plソニ", "" })
            {
                key.Text = k;
                List<string> c = codes(f);
                c.Sort();
                found[k] = string.Join(" ", c);
            }
            Assert.Equal("3002", found["ソニ"]);
            Assert.Equal("3003", found["3003"]);
            Assert.Equal("3003", found["決算"]);
            Assert.Equal("3001 3003", found["10万～25万"]);
            Assert.Equal("3001 3003", found["～300億"]);
            Assert.Equal("3001 3002", found["100億浮動～"]);
            Assert.Equal("3001 3002 3003", found["plソニ"]);
            Assert.Equal("3001 3002 3003", found[""]);

            key.SelectedIndex = key.Items.IndexOf(dated);
            Assert.Equal(new[] { "3001" }, codes(f));
            Assert.Equal(Color.Yellow, key.BackColor);

            // One character waits for Enter; 買 keeps only stocks with a target price.
            key.Text = "買";
            Assert.Equal(new[] { "3001" }, codes(f));
            Assert.Contains(lastStatus(f, 1), s => s.Contains("自動検索は２文字以上で有効です"));
            App.call(key, "OnKeyDown", new KeyEventArgs(Keys.Return));
            Assert.Equal(new[] { "3002" }, codes(f));

            // Changing the list with a key left in warns and clears the filter.
            App.get<ComboBox>(f, "cbbxFilter").SelectedIndex = 1;
            f.lbData.SelectedIndex = 2;
            Assert.Equal(0, App.get<ComboBox>(f, "cbbxFilter").SelectedIndex);
            Assert.Contains(lastStatus(f, 5), s => s.Contains("検索欄に検索語が入力されたままです。"));
            f.Close();
        }
    }
}