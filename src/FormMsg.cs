/*
 * A report window that shows one stock at a time in a tab control, with a report browser, fifteen
 * web tabs and a settings tab that holds each web tab's title and URL template. setCode stores the
 * stock code, name and market letter, then calls setUrl, which fills the templates into
 * url1..url15, points every web browser at a local blank page and resets the per-tab oldCode
 * caches. Selecting a tab loads its browser only when needed: when the browser has no Url yet, or
 * when its cached code differs from sCode. Leaving the settings tab rebuilds all URLs, so template
 * edits take effect. The Refresh and Back buttons act on the browser that matches the selected tab
 * index.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Web;


namespace CheckStock
{
	public class FormMsg : System.Windows.Forms.Form
	{	

		/// <summary>
		/// Filled URLs for web tabs 1 to 15. setUrl builds them from the matching tbUrl template,
		/// and tcMain_SelectedIndexChanged navigates to them.
		/// </summary>
		string url1;
		string url2;
		string url3;
		string url4;
		string url5;
		string url6;
		string url7;
		string url8;
		string url9;
		string url10;
		string url11;
		string url12;
		string url13;
		string url14;
		string url15;

		/// <summary>
		/// The current stock, set by setCode. setUrl puts these three values into the templates,
		/// and the tab handler compares each oldCode against sCode.
		/// </summary>
		public string sCode;
		public string sName;
		public string market;
		/// <summary>
		/// Records, for each web tab, the code that was last loaded into its browser. A tab reloads
		/// on selection only when this value differs from sCode, and setUrl sets all fifteen back
		/// to null.
		/// </summary>
		public string oldCode1 = null;
		public string oldCode2 = null;
		public string oldCode3 = null;
		public string oldCode4 = null;
		public string oldCode5 = null;
		public string oldCode6 = null;
		public string oldCode7 = null;
		public string oldCode8 = null;
		public string oldCode9 = null;
		public string oldCode10 = null;
		public string oldCode11 = null;
		public string oldCode12 = null;
		public string oldCode13 = null;
		public string oldCode14 = null;
		public string oldCode15 = null;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// This class never navigates wb itself. Only btnRefresh_Click and btnBack_Click act on it,
		/// when tab 0 is selected.
		/// </summary>
		public System.Windows.Forms.WebBrowser wb;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.TabPage tabPageReport;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.WebBrowser wb1;
		private System.Windows.Forms.WebBrowser wb2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.WebBrowser wb3;
		private System.Windows.Forms.Button btnBack;
		/// <summary>
		/// When checked, setCode keeps the current tab and loads the new stock into it, instead of
		/// jumping back to the report tab.
		/// </summary>
		private System.Windows.Forms.CheckBox ckbxFix;
		private System.Windows.Forms.TabControl tcMain;
		/// <summary>
		/// The tab index seen at the end of the last tab-change handling, or -1 before the first
		/// one. The value 16 means the settings tab was just left.
		/// </summary>
		private int oldTabIndex = -1;
		private System.Windows.Forms.TabPage tabPage4;
		public System.Windows.Forms.WebBrowser wb4;
		private System.Windows.Forms.TabPage tabPage5;
		public System.Windows.Forms.WebBrowser wb5;
		private System.Windows.Forms.TabPage tabPage6;
		public System.Windows.Forms.WebBrowser wb6;
		private System.Windows.Forms.TabPage tabPage7;
		private System.Windows.Forms.TabPage tabPageSetting;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox tbUrl7;
		public System.Windows.Forms.TextBox tbTitle7;
		public System.Windows.Forms.TextBox tbUrl6;
		public System.Windows.Forms.TextBox tbTitle6;
		public System.Windows.Forms.TextBox tbUrl5;
		public System.Windows.Forms.TextBox tbTitle5;
		public System.Windows.Forms.TextBox tbUrl4;
		public System.Windows.Forms.TextBox tbTitle4;
		public System.Windows.Forms.TextBox tbUrl3;
		public System.Windows.Forms.TextBox tbTitle3;
		public System.Windows.Forms.TextBox tbUrl2;
		public System.Windows.Forms.TextBox tbTitle2;
		public System.Windows.Forms.TextBox tbUrl1;
		public System.Windows.Forms.TextBox tbTitle1;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.WebBrowser wb7;
		private System.Windows.Forms.TabPage tabPage8;
		private System.Windows.Forms.TabPage tabPage9;
		private System.Windows.Forms.TabPage tabPage10;
		public System.Windows.Forms.WebBrowser wb8;
		public System.Windows.Forms.WebBrowser wb9;
		public System.Windows.Forms.WebBrowser wb10;
		public System.Windows.Forms.TextBox tbUrl10;
		public System.Windows.Forms.TextBox tbUrl9;
		public System.Windows.Forms.TextBox tbUrl8;
		public System.Windows.Forms.TextBox tbTitle10;
		public System.Windows.Forms.TextBox tbTitle9;
		public System.Windows.Forms.TextBox tbTitle8;
		private System.Windows.Forms.TabPage tabPage11;
		private System.Windows.Forms.TabPage tabPage12;
		private System.Windows.Forms.TabPage tabPage13;
		private System.Windows.Forms.TabPage tabPage14;
		private System.Windows.Forms.TabPage tabPage15;
		public System.Windows.Forms.WebBrowser wb11;
		public System.Windows.Forms.WebBrowser wb12;
		public System.Windows.Forms.WebBrowser wb13;
		public System.Windows.Forms.WebBrowser wb14;
		public System.Windows.Forms.WebBrowser wb15;
		public System.Windows.Forms.TextBox tbUrl15;
		public System.Windows.Forms.TextBox tbUrl14;
		public System.Windows.Forms.TextBox tbUrl13;
		public System.Windows.Forms.TextBox tbUrl12;
		public System.Windows.Forms.TextBox tbUrl11;
		public System.Windows.Forms.TextBox tbTitle15;
		public System.Windows.Forms.TextBox tbTitle14;
		public System.Windows.Forms.TextBox tbTitle13;
		public System.Windows.Forms.TextBox tbTitle12;
		public System.Windows.Forms.TextBox tbTitle11;

		public FormMsg()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// Hides the form rather than closing it, so the same instance can be shown again with its
		/// browsers, templates and caches kept.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			//ウインドウを閉じる（見えなくする）
			this.Hide();
		}

		/// <summary>
		/// Copies the title boxes onto the tab captions, builds the fifteen URLs from the
		/// templates, blanks every browser and clears the load caches. It runs on every new stock
		/// and whenever the settings tab is left.
		/// </summary>
		private void setUrl()
		{
			tabPage1.Text =  tbTitle1.Text;
			tabPage2.Text =  tbTitle2.Text;
			tabPage3.Text =  tbTitle3.Text;
			tabPage4.Text =  tbTitle4.Text;
			tabPage5.Text =  tbTitle5.Text;
			tabPage6.Text =  tbTitle6.Text;
			tabPage7.Text =  tbTitle7.Text;
			tabPage8.Text =  tbTitle8.Text;
			tabPage9.Text =  tbTitle9.Text;
			tabPage10.Text = tbTitle10.Text;
			tabPage11.Text = tbTitle11.Text;
			tabPage12.Text = tbTitle12.Text;
			tabPage13.Text = tbTitle13.Text;
			tabPage14.Text = tbTitle14.Text;
			tabPage15.Text = tbTitle15.Text;

			// The name is URL-encoded before it is put into a template. A space becomes "+", and
			// non-ASCII characters become percent-encoded UTF-8 bytes. The code and the market
			// letter are inserted as they are.
			string name = HttpUtility.UrlEncode(sName);

			// The placeholders are replaced in order: %CODE%, then %NAME%, then %MKT%. For
			// example, the template "x?c=%CODE%&m=%MKT%" with code "1234" and market "q" gives
			// "x?c=1234&m=q". A template with no placeholders is used unchanged.
			url1 = tbUrl1.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url2 = tbUrl2.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url3 = tbUrl3.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url4 = tbUrl4.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url5 = tbUrl5.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url6 = tbUrl6.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url7 = tbUrl7.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url8 = tbUrl8.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url9 = tbUrl9.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url10 = tbUrl10.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url11 = tbUrl11.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url12 = tbUrl12.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url13 = tbUrl13.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url14 = tbUrl14.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);
			url15 = tbUrl15.Text.Replace("%CODE%", sCode).Replace("%NAME%", name).Replace("%MKT%", market);

			//クリアする
			String dir = Directory.GetCurrentDirectory();
			// Each browser is blanked so that no tab still shows the previous stock. The path
			// comes from the current working directory, so a report folder must exist there.
			wb1.Navigate(dir + @"/report/blank.html");
			wb2.Navigate(dir + @"/report/blank.html");
			wb3.Navigate(dir + @"/report/blank.html");
			wb4.Navigate(dir + @"/report/blank.html");
			wb5.Navigate(dir + @"/report/blank.html");
			wb6.Navigate(dir + @"/report/blank.html");
			wb7.Navigate(dir + @"/report/blank.html");
			wb8.Navigate(dir + @"/report/blank.html");
			wb9.Navigate(dir + @"/report/blank.html");
			wb10.Navigate(dir + @"/report/blank.html");
			wb11.Navigate(dir + @"/report/blank.html");
			wb12.Navigate(dir + @"/report/blank.html");
			wb13.Navigate(dir + @"/report/blank.html");
			wb14.Navigate(dir + @"/report/blank.html");
			wb15.Navigate(dir + @"/report/blank.html");
			//キャッシュを一応クリアする
			oldCode1 = null;
			// null differs from any non-null sCode, so each tab navigates to its new URL the next
			// time it is selected, replacing the blank page.
			oldCode2 = null;
			oldCode3 = null;
			oldCode4 = null;
			oldCode5 = null;
			oldCode6 = null;
			oldCode7 = null;
			oldCode8 = null;
			oldCode9 = null;
			oldCode10 = null;
			oldCode11 = null;
			oldCode12 = null;
			oldCode13 = null;
			oldCode14 = null;
			oldCode15 = null;
		}

		/// <summary>
		/// The public entry point for showing a stock. It must run before any web tab is useful,
		/// because url1..url15 stay null until setUrl has run. marketName must not be null, since
		/// IndexOf is called on it.
		/// </summary>
		public void setCode(string code, string stockName, string marketName, string matsuiMyCode)
		{
			sCode = code;
			sName = stockName;

			// A market name that contains the full-width characters "ＪＱ" anywhere gives "q". Every
			// other name gives "t".
			if (0 <= marketName.IndexOf("ＪＱ"))
			{
				market = "q";
			}
			else
			{
				market = "t";
			}

			// The URLs must be rebuilt and the caches cleared before a tab is selected below, or
			// the handler would load the previous stock's URLs.
			setUrl();

			// Unchecked: switching to the report tab raises SelectedIndexChanged only when another
			// tab was selected, and the handler loads nothing for index 0. Checked: the selection
			// does not change, so the handler is called directly to load the new stock into the
			// tab that stays open.
			if (!ckbxFix.Checked)
			{
				tcMain.SelectedIndex = 0;
			}
			else
			{
				// Passing null is fine, because the handler reads neither argument.
				tcMain_SelectedIndexChanged(null, null);
			}
		}

		/// <summary>
		/// Refreshes only the browser of the selected tab. Index 16, the settings tab, matches no
		/// branch and does nothing.
		/// </summary>
		private void btnRefresh_Click(object sender, System.EventArgs e)
		{
			if (tcMain.SelectedIndex == 0)
			{
				wb.Refresh();
			}
			else if (tcMain.SelectedIndex == 1)
			{
				wb1.Refresh();
			}
			else if (tcMain.SelectedIndex == 2)
			{
				wb2.Refresh();
			}
			else if (tcMain.SelectedIndex == 3)
			{
				wb3.Refresh();
			}
			else if (tcMain.SelectedIndex == 4)
			{
				wb4.Refresh();
			}
			else if (tcMain.SelectedIndex == 5)
			{
				wb5.Refresh();
			}
			else if (tcMain.SelectedIndex == 6)
			{
				wb6.Refresh();
			}
			else if (tcMain.SelectedIndex == 7)
			{
				wb7.Refresh();
			}
			else if (tcMain.SelectedIndex == 8)
			{
				wb8.Refresh();
			}
			else if (tcMain.SelectedIndex == 9)
			{
				wb9.Refresh();
			}
			else if (tcMain.SelectedIndex == 10)
			{
				wb10.Refresh();
			}
			else if (tcMain.SelectedIndex == 11)
			{
				wb11.Refresh();
			}
			else if (tcMain.SelectedIndex == 12)
			{
				wb12.Refresh();
			}
			else if (tcMain.SelectedIndex == 13)
			{
				wb13.Refresh();
			}
			else if (tcMain.SelectedIndex == 14)
			{
				wb14.Refresh();
			}
			else if (tcMain.SelectedIndex == 15)
			{
				wb15.Refresh();
			}
		}

		/// <summary>
		/// Loads the selected web tab lazily. It is raised by the tab control and also called
		/// directly from setCode.
		/// </summary>
		private void tcMain_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// When the user comes from the settings tab, edited titles and templates are applied
			// first. This also blanks all browsers and clears the caches, so the tab being entered
			// loads fresh.
			if (oldTabIndex == 16)
			{
				setUrl();
			}

			int iTabIndex = tcMain.SelectedIndex;

			if (iTabIndex == 1)
			{
				// A null Url means this browser has never navigated, so it is loaded without
				// checking the cache.
				if (wb1.Url == null)
				{
					wb1.Navigate(url1);
				}
				else
				{
					// C# string != compares values. Coming back to a tab for the same stock
					// therefore skips the reload and keeps any page the user moved to within it.
					if (oldCode1 != sCode)
					{
						wb1.Navigate(url1);
						oldCode1 = sCode;
					}
				}
			}
			else if (iTabIndex == 2)
			{
				if (wb2.Url == null)
				{
					wb2.Navigate(url2);
				}
				else
				{
					if (oldCode2 != sCode)
					{
						wb2.Navigate(url2);
						oldCode2 = sCode;
					}
				}
			}
			else if (iTabIndex == 3)
			{
				if (wb3.Url == null)
				{
					wb3.Navigate(url3);
				}
				else
				{
					if (oldCode3 != sCode)
					{
						wb3.Navigate(url3);
						oldCode3 = sCode;
					}
				}
			}
			else if (iTabIndex == 4)
			{
				if (wb4.Url == null)
				{
					wb4.Navigate(url4);
				}
				else
				{
					if (oldCode4 != sCode)
					{
						wb4.Navigate(url4);
						oldCode4 = sCode;
					}
				}
			}
			else if (iTabIndex == 5)
			{
				if (wb5.Url == null)
				{
					wb5.Navigate(url5);
				}
				else
				{
					if (oldCode5 != sCode)
					{
						wb5.Navigate(url5);
						oldCode5 = sCode;
					}
				}
			}
			else if (iTabIndex == 6)
			{
				if (wb6.Url == null)
				{
					wb6.Navigate(url6);
				}
				else
				{
					if (oldCode6 != sCode)
					{
						wb6.Navigate(url6);
						oldCode6 = sCode;
					}
				}
			}
			else if (iTabIndex == 7)
			{
				if (wb7.Url == null)
				{
					wb7.Navigate(url7);
				}
				else
				{
					if (oldCode7 != sCode)
					{
						wb7.Navigate(url7);
						oldCode7 = sCode;
					}
				}
			}

			else if (iTabIndex == 8)
			{
				if (wb8.Url == null)
				{
					wb8.Navigate(url8);
				}
				else
				{
					if (oldCode8 != sCode)
					{
						wb8.Navigate(url8);
						oldCode8 = sCode;
					}
				}
			}
			else if (iTabIndex == 9)
			{
				if (wb9.Url == null)
				{
					wb9.Navigate(url9);
				}
				else
				{
					if (oldCode9 != sCode)
					{
						wb9.Navigate(url9);
						oldCode9 = sCode;
					}
				}
			}
			else if (iTabIndex == 10)
			{
				if (wb10.Url == null)
				{
					wb10.Navigate(url10);
				}
				else
				{
					if (oldCode10 != sCode)
					{
						wb10.Navigate(url10);
						oldCode10 = sCode;
					}
				}
			}
			else if (iTabIndex == 11)
			{
				if (wb11.Url == null)
				{
					wb11.Navigate(url11);
				}
				else
				{
					if (oldCode11 != sCode)
					{
						wb11.Navigate(url11);
						oldCode11 = sCode;
					}
				}
			}
			else if (iTabIndex == 12)
			{
				if (wb12.Url == null)
				{
					wb12.Navigate(url12);
				}
				else
				{
					if (oldCode12 != sCode)
					{
						wb12.Navigate(url12);
						oldCode12 = sCode;
					}
				}
			}
			else if (iTabIndex == 13)
			{
				if (wb13.Url == null)
				{
					wb13.Navigate(url13);
				}
				else
				{
					if (oldCode13 != sCode)
					{
						wb13.Navigate(url13);
						oldCode13 = sCode;
					}
				}
			}
			else if (iTabIndex == 14)
			{
				if (wb14.Url == null)
				{
					wb14.Navigate(url14);
				}
				else
				{
					if (oldCode14 != sCode)
					{
						wb14.Navigate(url14);
						oldCode14 = sCode;
					}
				}
			}
			else if (iTabIndex == 15)
			{
				if (wb15.Url == null)
				{
					wb15.Navigate(url15);
				}
				else
				{
					if (oldCode15 != sCode)
					{
						wb15.Navigate(url15);
						oldCode15 = sCode;
					}
				}
			}

			// Stored so that the next call can tell whether the settings tab, index 16, was just
			// left.
			oldTabIndex = tcMain.SelectedIndex;
		}

		/// <summary>
		/// Steps back in the history of the selected tab's browser. GoBack returns false and does
		/// nothing when there is no earlier page. The settings tab matches no branch.
		/// </summary>
		private void btnBack_Click(object sender, System.EventArgs e)
		{

			if (tcMain.SelectedIndex == 0)
			{
				wb.GoBack();
			}
			else if (tcMain.SelectedIndex == 1)
			{
				wb1.GoBack();
			}
			else if (tcMain.SelectedIndex == 2)
			{
				wb2.GoBack();
			}
			else if (tcMain.SelectedIndex == 3)
			{
				wb3.GoBack();
			}
			else if (tcMain.SelectedIndex == 4)
			{
				wb4.GoBack();
			}
			else if (tcMain.SelectedIndex == 5)
			{
				wb5.GoBack();
			}
			else if (tcMain.SelectedIndex == 6)
			{
				wb6.GoBack();
			}
			else if (tcMain.SelectedIndex == 7)
			{
				wb7.GoBack();
			}
			else if (tcMain.SelectedIndex == 8)
			{
				wb8.GoBack();
			}
			else if (tcMain.SelectedIndex == 9)
			{
				wb9.GoBack();
			}
			else if (tcMain.SelectedIndex == 10)
			{
				wb10.GoBack();
			}
			else if (tcMain.SelectedIndex == 11)
			{
				wb11.GoBack();
			}
			else if (tcMain.SelectedIndex == 12)
			{
				wb12.GoBack();
			}
			else if (tcMain.SelectedIndex == 13)
			{
				wb13.GoBack();
			}
			else if (tcMain.SelectedIndex == 14)
			{
				wb14.GoBack();
			}
			else if (tcMain.SelectedIndex == 15)
			{
				wb15.GoBack();
			}

		}

		#region Windows フォーム デザイナで生成されたコード 

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only disposes the container when it was created and the call comes from Dispose
			// rather than from the finalizer.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. The tabs' order in tcMain.Controls fixes the SelectedIndex values the
		/// handlers depend on: report 0, tabPage1 to tabPage15 at 1 to 15, and settings at 16. The
		/// pages' TabIndex properties do not follow this order and do not affect it.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.wb = new System.Windows.Forms.WebBrowser();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.tcMain = new System.Windows.Forms.TabControl();
			this.tabPageReport = new System.Windows.Forms.TabPage();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.wb1 = new System.Windows.Forms.WebBrowser();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.wb2 = new System.Windows.Forms.WebBrowser();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.wb3 = new System.Windows.Forms.WebBrowser();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.wb4 = new System.Windows.Forms.WebBrowser();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.wb5 = new System.Windows.Forms.WebBrowser();
			this.tabPage6 = new System.Windows.Forms.TabPage();
			this.wb6 = new System.Windows.Forms.WebBrowser();
			this.tabPage7 = new System.Windows.Forms.TabPage();
			this.wb7 = new System.Windows.Forms.WebBrowser();
			this.tabPage8 = new System.Windows.Forms.TabPage();
			this.wb8 = new System.Windows.Forms.WebBrowser();
			this.tabPage9 = new System.Windows.Forms.TabPage();
			this.wb9 = new System.Windows.Forms.WebBrowser();
			this.tabPage10 = new System.Windows.Forms.TabPage();
			this.wb10 = new System.Windows.Forms.WebBrowser();
			this.tabPage11 = new System.Windows.Forms.TabPage();
			this.wb11 = new System.Windows.Forms.WebBrowser();
			this.tabPage12 = new System.Windows.Forms.TabPage();
			this.wb12 = new System.Windows.Forms.WebBrowser();
			this.tabPage13 = new System.Windows.Forms.TabPage();
			this.wb13 = new System.Windows.Forms.WebBrowser();
			this.tabPage14 = new System.Windows.Forms.TabPage();
			this.wb14 = new System.Windows.Forms.WebBrowser();
			this.tabPage15 = new System.Windows.Forms.TabPage();
			this.wb15 = new System.Windows.Forms.WebBrowser();
			this.tabPageSetting = new System.Windows.Forms.TabPage();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tbUrl15 = new System.Windows.Forms.TextBox();
			this.tbUrl14 = new System.Windows.Forms.TextBox();
			this.tbUrl13 = new System.Windows.Forms.TextBox();
			this.tbUrl12 = new System.Windows.Forms.TextBox();
			this.tbUrl11 = new System.Windows.Forms.TextBox();
			this.tbTitle15 = new System.Windows.Forms.TextBox();
			this.tbTitle14 = new System.Windows.Forms.TextBox();
			this.tbTitle13 = new System.Windows.Forms.TextBox();
			this.tbTitle12 = new System.Windows.Forms.TextBox();
			this.tbTitle11 = new System.Windows.Forms.TextBox();
			this.tbUrl10 = new System.Windows.Forms.TextBox();
			this.tbUrl9 = new System.Windows.Forms.TextBox();
			this.tbUrl8 = new System.Windows.Forms.TextBox();
			this.tbTitle10 = new System.Windows.Forms.TextBox();
			this.tbTitle9 = new System.Windows.Forms.TextBox();
			this.tbTitle8 = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbUrl7 = new System.Windows.Forms.TextBox();
			this.tbTitle7 = new System.Windows.Forms.TextBox();
			this.tbUrl6 = new System.Windows.Forms.TextBox();
			this.tbTitle6 = new System.Windows.Forms.TextBox();
			this.tbUrl5 = new System.Windows.Forms.TextBox();
			this.tbTitle5 = new System.Windows.Forms.TextBox();
			this.tbUrl4 = new System.Windows.Forms.TextBox();
			this.tbTitle4 = new System.Windows.Forms.TextBox();
			this.tbUrl3 = new System.Windows.Forms.TextBox();
			this.tbTitle3 = new System.Windows.Forms.TextBox();
			this.tbUrl2 = new System.Windows.Forms.TextBox();
			this.tbTitle2 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tbUrl1 = new System.Windows.Forms.TextBox();
			this.tbTitle1 = new System.Windows.Forms.TextBox();
			this.btnBack = new System.Windows.Forms.Button();
			this.ckbxFix = new System.Windows.Forms.CheckBox();
			this.tcMain.SuspendLayout();
			this.tabPageReport.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.tabPage5.SuspendLayout();
			this.tabPage6.SuspendLayout();
			this.tabPage7.SuspendLayout();
			this.tabPage8.SuspendLayout();
			this.tabPage9.SuspendLayout();
			this.tabPage10.SuspendLayout();
			this.tabPage11.SuspendLayout();
			this.tabPage12.SuspendLayout();
			this.tabPage13.SuspendLayout();
			this.tabPage14.SuspendLayout();
			this.tabPage15.SuspendLayout();
			this.tabPageSetting.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(678, -1);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(104, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "閉じる";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// wb
			// 
			this.wb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb.Location = new System.Drawing.Point(3, 3);
			this.wb.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb.Name = "wb";
			this.wb.ScriptErrorsSuppressed = true;
			this.wb.Size = new System.Drawing.Size(765, 778);
			this.wb.TabIndex = 2;
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRefresh.Location = new System.Drawing.Point(634, -1);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(41, 23);
			this.btnRefresh.TabIndex = 3;
			this.btnRefresh.Text = "更新";
			this.btnRefresh.UseVisualStyleBackColor = true;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// tcMain
			// 
			this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tcMain.Controls.Add(this.tabPageReport);
			this.tcMain.Controls.Add(this.tabPage1);
			this.tcMain.Controls.Add(this.tabPage2);
			this.tcMain.Controls.Add(this.tabPage3);
			this.tcMain.Controls.Add(this.tabPage4);
			this.tcMain.Controls.Add(this.tabPage5);
			this.tcMain.Controls.Add(this.tabPage6);
			this.tcMain.Controls.Add(this.tabPage7);
			this.tcMain.Controls.Add(this.tabPage8);
			this.tcMain.Controls.Add(this.tabPage9);
			this.tcMain.Controls.Add(this.tabPage10);
			this.tcMain.Controls.Add(this.tabPage11);
			this.tcMain.Controls.Add(this.tabPage12);
			this.tcMain.Controls.Add(this.tabPage13);
			this.tcMain.Controls.Add(this.tabPage14);
			this.tcMain.Controls.Add(this.tabPage15);
			this.tcMain.Controls.Add(this.tabPageSetting);
			this.tcMain.Location = new System.Drawing.Point(3, 22);
			this.tcMain.Multiline = true;
			this.tcMain.Name = "tcMain";
			this.tcMain.SelectedIndex = 0;
			this.tcMain.Size = new System.Drawing.Size(779, 809);
			this.tcMain.TabIndex = 4;
			this.tcMain.SelectedIndexChanged += new System.EventHandler(this.tcMain_SelectedIndexChanged);
			// 
			// tabPageReport
			// 
			this.tabPageReport.Controls.Add(this.wb);
			this.tabPageReport.Location = new System.Drawing.Point(4, 21);
			this.tabPageReport.Name = "tabPageReport";
			this.tabPageReport.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageReport.Size = new System.Drawing.Size(771, 784);
			this.tabPageReport.TabIndex = 0;
			this.tabPageReport.Text = "レポート";
			this.tabPageReport.UseVisualStyleBackColor = true;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.wb1);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(771, 784);
			this.tabPage1.TabIndex = 1;
			this.tabPage1.Text = "textream";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// wb1
			// 
			this.wb1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb1.Location = new System.Drawing.Point(3, 3);
			this.wb1.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb1.Name = "wb1";
			this.wb1.ScriptErrorsSuppressed = true;
			this.wb1.Size = new System.Drawing.Size(765, 778);
			this.wb1.TabIndex = 3;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.wb2);
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(771, 784);
			this.tabPage2.TabIndex = 2;
			this.tabPage2.Text = "株ﾏｯﾌﾟ";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// wb2
			// 
			this.wb2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb2.Location = new System.Drawing.Point(3, 3);
			this.wb2.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb2.Name = "wb2";
			this.wb2.ScriptErrorsSuppressed = true;
			this.wb2.Size = new System.Drawing.Size(765, 778);
			this.wb2.TabIndex = 3;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.wb3);
			this.tabPage3.Location = new System.Drawing.Point(4, 21);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(771, 784);
			this.tabPage3.TabIndex = 3;
			this.tabPage3.Text = "株探";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// wb3
			// 
			this.wb3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb3.Location = new System.Drawing.Point(3, 3);
			this.wb3.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb3.Name = "wb3";
			this.wb3.ScriptErrorsSuppressed = true;
			this.wb3.Size = new System.Drawing.Size(765, 778);
			this.wb3.TabIndex = 0;
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.wb4);
			this.tabPage4.Location = new System.Drawing.Point(4, 21);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage4.Size = new System.Drawing.Size(771, 784);
			this.tabPage4.TabIndex = 4;
			this.tabPage4.Text = "貸借";
			this.tabPage4.UseVisualStyleBackColor = true;
			// 
			// wb4
			// 
			this.wb4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb4.Location = new System.Drawing.Point(3, 3);
			this.wb4.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb4.Name = "wb4";
			this.wb4.ScriptErrorsSuppressed = true;
			this.wb4.Size = new System.Drawing.Size(765, 778);
			this.wb4.TabIndex = 3;
			// 
			// tabPage5
			// 
			this.tabPage5.Controls.Add(this.wb5);
			this.tabPage5.Location = new System.Drawing.Point(4, 21);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage5.Size = new System.Drawing.Size(771, 784);
			this.tabPage5.TabIndex = 5;
			this.tabPage5.Text = "動意";
			this.tabPage5.UseVisualStyleBackColor = true;
			// 
			// wb5
			// 
			this.wb5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb5.Location = new System.Drawing.Point(3, 3);
			this.wb5.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb5.Name = "wb5";
			this.wb5.ScriptErrorsSuppressed = true;
			this.wb5.Size = new System.Drawing.Size(765, 778);
			this.wb5.TabIndex = 4;
			// 
			// tabPage6
			// 
			this.tabPage6.Controls.Add(this.wb6);
			this.tabPage6.Location = new System.Drawing.Point(4, 21);
			this.tabPage6.Name = "tabPage6";
			this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage6.Size = new System.Drawing.Size(771, 784);
			this.tabPage6.TabIndex = 6;
			this.tabPage6.Text = "HP更新";
			this.tabPage6.UseVisualStyleBackColor = true;
			// 
			// wb6
			// 
			this.wb6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb6.Location = new System.Drawing.Point(3, 3);
			this.wb6.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb6.Name = "wb6";
			this.wb6.ScriptErrorsSuppressed = true;
			this.wb6.Size = new System.Drawing.Size(765, 778);
			this.wb6.TabIndex = 5;
			// 
			// tabPage7
			// 
			this.tabPage7.Controls.Add(this.wb7);
			this.tabPage7.Location = new System.Drawing.Point(4, 21);
			this.tabPage7.Name = "tabPage7";
			this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage7.Size = new System.Drawing.Size(771, 784);
			this.tabPage7.TabIndex = 7;
			this.tabPage7.Text = "(空)";
			this.tabPage7.UseVisualStyleBackColor = true;
			// 
			// wb7
			// 
			this.wb7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb7.Location = new System.Drawing.Point(3, 3);
			this.wb7.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb7.Name = "wb7";
			this.wb7.ScriptErrorsSuppressed = true;
			this.wb7.Size = new System.Drawing.Size(765, 778);
			this.wb7.TabIndex = 6;
			// 
			// tabPage8
			// 
			this.tabPage8.Controls.Add(this.wb8);
			this.tabPage8.Location = new System.Drawing.Point(4, 21);
			this.tabPage8.Name = "tabPage8";
			this.tabPage8.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage8.Size = new System.Drawing.Size(771, 784);
			this.tabPage8.TabIndex = 9;
			this.tabPage8.Text = "(空)";
			this.tabPage8.UseVisualStyleBackColor = true;
			// 
			// wb8
			// 
			this.wb8.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb8.Location = new System.Drawing.Point(3, 3);
			this.wb8.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb8.Name = "wb8";
			this.wb8.ScriptErrorsSuppressed = true;
			this.wb8.Size = new System.Drawing.Size(765, 778);
			this.wb8.TabIndex = 7;
			// 
			// tabPage9
			// 
			this.tabPage9.Controls.Add(this.wb9);
			this.tabPage9.Location = new System.Drawing.Point(4, 21);
			this.tabPage9.Name = "tabPage9";
			this.tabPage9.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage9.Size = new System.Drawing.Size(771, 784);
			this.tabPage9.TabIndex = 10;
			this.tabPage9.Text = "(空)";
			this.tabPage9.UseVisualStyleBackColor = true;
			// 
			// wb9
			// 
			this.wb9.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb9.Location = new System.Drawing.Point(3, 3);
			this.wb9.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb9.Name = "wb9";
			this.wb9.ScriptErrorsSuppressed = true;
			this.wb9.Size = new System.Drawing.Size(765, 778);
			this.wb9.TabIndex = 8;
			// 
			// tabPage10
			// 
			this.tabPage10.Controls.Add(this.wb10);
			this.tabPage10.Location = new System.Drawing.Point(4, 21);
			this.tabPage10.Name = "tabPage10";
			this.tabPage10.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage10.Size = new System.Drawing.Size(771, 784);
			this.tabPage10.TabIndex = 11;
			this.tabPage10.Text = "(空)";
			this.tabPage10.UseVisualStyleBackColor = true;
			// 
			// wb10
			// 
			this.wb10.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb10.Location = new System.Drawing.Point(3, 3);
			this.wb10.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb10.Name = "wb10";
			this.wb10.ScriptErrorsSuppressed = true;
			this.wb10.Size = new System.Drawing.Size(765, 778);
			this.wb10.TabIndex = 9;
			// 
			// tabPage11
			// 
			this.tabPage11.Controls.Add(this.wb11);
			this.tabPage11.Location = new System.Drawing.Point(4, 21);
			this.tabPage11.Name = "tabPage11";
			this.tabPage11.Size = new System.Drawing.Size(771, 784);
			this.tabPage11.TabIndex = 12;
			this.tabPage11.Text = "(空)";
			this.tabPage11.UseVisualStyleBackColor = true;
			// 
			// wb11
			// 
			this.wb11.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb11.Location = new System.Drawing.Point(0, 0);
			this.wb11.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb11.Name = "wb11";
			this.wb11.ScriptErrorsSuppressed = true;
			this.wb11.Size = new System.Drawing.Size(771, 784);
			this.wb11.TabIndex = 10;
			// 
			// tabPage12
			// 
			this.tabPage12.Controls.Add(this.wb12);
			this.tabPage12.Location = new System.Drawing.Point(4, 21);
			this.tabPage12.Name = "tabPage12";
			this.tabPage12.Size = new System.Drawing.Size(771, 784);
			this.tabPage12.TabIndex = 13;
			this.tabPage12.Text = "(空)";
			this.tabPage12.UseVisualStyleBackColor = true;
			// 
			// wb12
			// 
			this.wb12.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb12.Location = new System.Drawing.Point(0, 0);
			this.wb12.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb12.Name = "wb12";
			this.wb12.ScriptErrorsSuppressed = true;
			this.wb12.Size = new System.Drawing.Size(771, 784);
			this.wb12.TabIndex = 11;
			// 
			// tabPage13
			// 
			this.tabPage13.Controls.Add(this.wb13);
			this.tabPage13.Location = new System.Drawing.Point(4, 21);
			this.tabPage13.Name = "tabPage13";
			this.tabPage13.Size = new System.Drawing.Size(771, 784);
			this.tabPage13.TabIndex = 14;
			this.tabPage13.Text = "(空)";
			this.tabPage13.UseVisualStyleBackColor = true;
			// 
			// wb13
			// 
			this.wb13.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb13.Location = new System.Drawing.Point(0, 0);
			this.wb13.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb13.Name = "wb13";
			this.wb13.ScriptErrorsSuppressed = true;
			this.wb13.Size = new System.Drawing.Size(771, 784);
			this.wb13.TabIndex = 12;
			// 
			// tabPage14
			// 
			this.tabPage14.Controls.Add(this.wb14);
			this.tabPage14.Location = new System.Drawing.Point(4, 21);
			this.tabPage14.Name = "tabPage14";
			this.tabPage14.Size = new System.Drawing.Size(771, 784);
			this.tabPage14.TabIndex = 15;
			this.tabPage14.Text = "(空)";
			this.tabPage14.UseVisualStyleBackColor = true;
			// 
			// wb14
			// 
			this.wb14.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb14.Location = new System.Drawing.Point(0, 0);
			this.wb14.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb14.Name = "wb14";
			this.wb14.ScriptErrorsSuppressed = true;
			this.wb14.Size = new System.Drawing.Size(771, 784);
			this.wb14.TabIndex = 13;
			// 
			// tabPage15
			// 
			this.tabPage15.Controls.Add(this.wb15);
			this.tabPage15.Location = new System.Drawing.Point(4, 21);
			this.tabPage15.Name = "tabPage15";
			this.tabPage15.Size = new System.Drawing.Size(771, 784);
			this.tabPage15.TabIndex = 16;
			this.tabPage15.Text = "(空)";
			this.tabPage15.UseVisualStyleBackColor = true;
			// 
			// wb15
			// 
			this.wb15.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wb15.Location = new System.Drawing.Point(0, 0);
			this.wb15.MinimumSize = new System.Drawing.Size(20, 20);
			this.wb15.Name = "wb15";
			this.wb15.ScriptErrorsSuppressed = true;
			this.wb15.Size = new System.Drawing.Size(771, 784);
			this.wb15.TabIndex = 14;
			// 
			// tabPageSetting
			// 
			this.tabPageSetting.Controls.Add(this.panel1);
			this.tabPageSetting.Location = new System.Drawing.Point(4, 21);
			this.tabPageSetting.Name = "tabPageSetting";
			this.tabPageSetting.Size = new System.Drawing.Size(771, 784);
			this.tabPageSetting.TabIndex = 8;
			this.tabPageSetting.Text = "設定";
			this.tabPageSetting.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.tbUrl15);
			this.panel1.Controls.Add(this.tbUrl14);
			this.panel1.Controls.Add(this.tbUrl13);
			this.panel1.Controls.Add(this.tbUrl12);
			this.panel1.Controls.Add(this.tbUrl11);
			this.panel1.Controls.Add(this.tbTitle15);
			this.panel1.Controls.Add(this.tbTitle14);
			this.panel1.Controls.Add(this.tbTitle13);
			this.panel1.Controls.Add(this.tbTitle12);
			this.panel1.Controls.Add(this.tbTitle11);
			this.panel1.Controls.Add(this.tbUrl10);
			this.panel1.Controls.Add(this.tbUrl9);
			this.panel1.Controls.Add(this.tbUrl8);
			this.panel1.Controls.Add(this.tbTitle10);
			this.panel1.Controls.Add(this.tbTitle9);
			this.panel1.Controls.Add(this.tbTitle8);
			this.panel1.Controls.Add(this.label2);
			this.panel1.Controls.Add(this.tbUrl7);
			this.panel1.Controls.Add(this.tbTitle7);
			this.panel1.Controls.Add(this.tbUrl6);
			this.panel1.Controls.Add(this.tbTitle6);
			this.panel1.Controls.Add(this.tbUrl5);
			this.panel1.Controls.Add(this.tbTitle5);
			this.panel1.Controls.Add(this.tbUrl4);
			this.panel1.Controls.Add(this.tbTitle4);
			this.panel1.Controls.Add(this.tbUrl3);
			this.panel1.Controls.Add(this.tbTitle3);
			this.panel1.Controls.Add(this.tbUrl2);
			this.panel1.Controls.Add(this.tbTitle2);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.tbUrl1);
			this.panel1.Controls.Add(this.tbTitle1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(771, 784);
			this.panel1.TabIndex = 0;
			// 
			// tbUrl15
			// 
			this.tbUrl15.Location = new System.Drawing.Point(113, 392);
			this.tbUrl15.Name = "tbUrl15";
			this.tbUrl15.Size = new System.Drawing.Size(634, 19);
			this.tbUrl15.TabIndex = 31;
			// 
			// tbUrl14
			// 
			this.tbUrl14.Location = new System.Drawing.Point(113, 367);
			this.tbUrl14.Name = "tbUrl14";
			this.tbUrl14.Size = new System.Drawing.Size(634, 19);
			this.tbUrl14.TabIndex = 30;
			// 
			// tbUrl13
			// 
			this.tbUrl13.Location = new System.Drawing.Point(113, 342);
			this.tbUrl13.Name = "tbUrl13";
			this.tbUrl13.Size = new System.Drawing.Size(634, 19);
			this.tbUrl13.TabIndex = 29;
			// 
			// tbUrl12
			// 
			this.tbUrl12.Location = new System.Drawing.Point(113, 317);
			this.tbUrl12.Name = "tbUrl12";
			this.tbUrl12.Size = new System.Drawing.Size(634, 19);
			this.tbUrl12.TabIndex = 28;
			// 
			// tbUrl11
			// 
			this.tbUrl11.Location = new System.Drawing.Point(113, 292);
			this.tbUrl11.Name = "tbUrl11";
			this.tbUrl11.Size = new System.Drawing.Size(634, 19);
			this.tbUrl11.TabIndex = 27;
			// 
			// tbTitle15
			// 
			this.tbTitle15.Location = new System.Drawing.Point(34, 392);
			this.tbTitle15.Name = "tbTitle15";
			this.tbTitle15.Size = new System.Drawing.Size(73, 19);
			this.tbTitle15.TabIndex = 26;
			// 
			// tbTitle14
			// 
			this.tbTitle14.Location = new System.Drawing.Point(34, 367);
			this.tbTitle14.Name = "tbTitle14";
			this.tbTitle14.Size = new System.Drawing.Size(73, 19);
			this.tbTitle14.TabIndex = 25;
			// 
			// tbTitle13
			// 
			this.tbTitle13.Location = new System.Drawing.Point(34, 342);
			this.tbTitle13.Name = "tbTitle13";
			this.tbTitle13.Size = new System.Drawing.Size(73, 19);
			this.tbTitle13.TabIndex = 24;
			// 
			// tbTitle12
			// 
			this.tbTitle12.Location = new System.Drawing.Point(34, 317);
			this.tbTitle12.Name = "tbTitle12";
			this.tbTitle12.Size = new System.Drawing.Size(73, 19);
			this.tbTitle12.TabIndex = 23;
			// 
			// tbTitle11
			// 
			this.tbTitle11.Location = new System.Drawing.Point(34, 292);
			this.tbTitle11.Name = "tbTitle11";
			this.tbTitle11.Size = new System.Drawing.Size(73, 19);
			this.tbTitle11.TabIndex = 22;
			// 
			// tbUrl10
			// 
			this.tbUrl10.Location = new System.Drawing.Point(113, 267);
			this.tbUrl10.Name = "tbUrl10";
			this.tbUrl10.Size = new System.Drawing.Size(634, 19);
			this.tbUrl10.TabIndex = 21;
			// 
			// tbUrl9
			// 
			this.tbUrl9.Location = new System.Drawing.Point(113, 242);
			this.tbUrl9.Name = "tbUrl9";
			this.tbUrl9.Size = new System.Drawing.Size(634, 19);
			this.tbUrl9.TabIndex = 20;
			// 
			// tbUrl8
			// 
			this.tbUrl8.Location = new System.Drawing.Point(113, 217);
			this.tbUrl8.Name = "tbUrl8";
			this.tbUrl8.Size = new System.Drawing.Size(634, 19);
			this.tbUrl8.TabIndex = 19;
			// 
			// tbTitle10
			// 
			this.tbTitle10.Location = new System.Drawing.Point(34, 267);
			this.tbTitle10.Name = "tbTitle10";
			this.tbTitle10.Size = new System.Drawing.Size(73, 19);
			this.tbTitle10.TabIndex = 18;
			// 
			// tbTitle9
			// 
			this.tbTitle9.Location = new System.Drawing.Point(34, 242);
			this.tbTitle9.Name = "tbTitle9";
			this.tbTitle9.Size = new System.Drawing.Size(73, 19);
			this.tbTitle9.TabIndex = 17;
			// 
			// tbTitle8
			// 
			this.tbTitle8.Location = new System.Drawing.Point(34, 217);
			this.tbTitle8.Name = "tbTitle8";
			this.tbTitle8.Size = new System.Drawing.Size(73, 19);
			this.tbTitle8.TabIndex = 16;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(32, 466);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(434, 12);
			this.label2.TabIndex = 15;
			this.label2.Text = "※希望サイトの書式がわからない場合textream掲示板か、メールにてお問い合わせください。";
			// 
			// tbUrl7
			// 
			this.tbUrl7.Location = new System.Drawing.Point(113, 192);
			this.tbUrl7.Name = "tbUrl7";
			this.tbUrl7.Size = new System.Drawing.Size(634, 19);
			this.tbUrl7.TabIndex = 14;
			// 
			// tbTitle7
			// 
			this.tbTitle7.Location = new System.Drawing.Point(34, 192);
			this.tbTitle7.Name = "tbTitle7";
			this.tbTitle7.Size = new System.Drawing.Size(73, 19);
			this.tbTitle7.TabIndex = 13;
			// 
			// tbUrl6
			// 
			this.tbUrl6.Location = new System.Drawing.Point(113, 167);
			this.tbUrl6.Name = "tbUrl6";
			this.tbUrl6.Size = new System.Drawing.Size(634, 19);
			this.tbUrl6.TabIndex = 12;
			// 
			// tbTitle6
			// 
			this.tbTitle6.Location = new System.Drawing.Point(34, 167);
			this.tbTitle6.Name = "tbTitle6";
			this.tbTitle6.Size = new System.Drawing.Size(73, 19);
			this.tbTitle6.TabIndex = 11;
			// 
			// tbUrl5
			// 
			this.tbUrl5.Location = new System.Drawing.Point(113, 142);
			this.tbUrl5.Name = "tbUrl5";
			this.tbUrl5.Size = new System.Drawing.Size(634, 19);
			this.tbUrl5.TabIndex = 10;
			// 
			// tbTitle5
			// 
			this.tbTitle5.Location = new System.Drawing.Point(34, 142);
			this.tbTitle5.Name = "tbTitle5";
			this.tbTitle5.Size = new System.Drawing.Size(73, 19);
			this.tbTitle5.TabIndex = 9;
			// 
			// tbUrl4
			// 
			this.tbUrl4.Location = new System.Drawing.Point(113, 117);
			this.tbUrl4.Name = "tbUrl4";
			this.tbUrl4.Size = new System.Drawing.Size(634, 19);
			this.tbUrl4.TabIndex = 8;
			// 
			// tbTitle4
			// 
			this.tbTitle4.Location = new System.Drawing.Point(34, 117);
			this.tbTitle4.Name = "tbTitle4";
			this.tbTitle4.Size = new System.Drawing.Size(73, 19);
			this.tbTitle4.TabIndex = 7;
			// 
			// tbUrl3
			// 
			this.tbUrl3.Location = new System.Drawing.Point(113, 92);
			this.tbUrl3.Name = "tbUrl3";
			this.tbUrl3.Size = new System.Drawing.Size(634, 19);
			this.tbUrl3.TabIndex = 6;
			// 
			// tbTitle3
			// 
			this.tbTitle3.Location = new System.Drawing.Point(34, 92);
			this.tbTitle3.Name = "tbTitle3";
			this.tbTitle3.Size = new System.Drawing.Size(73, 19);
			this.tbTitle3.TabIndex = 5;
			// 
			// tbUrl2
			// 
			this.tbUrl2.Location = new System.Drawing.Point(113, 67);
			this.tbUrl2.Name = "tbUrl2";
			this.tbUrl2.Size = new System.Drawing.Size(634, 19);
			this.tbUrl2.TabIndex = 4;
			// 
			// tbTitle2
			// 
			this.tbTitle2.Location = new System.Drawing.Point(34, 67);
			this.tbTitle2.Name = "tbTitle2";
			this.tbTitle2.Size = new System.Drawing.Size(73, 19);
			this.tbTitle2.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(125, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(303, 12);
			this.label1.TabIndex = 2;
			this.label1.Text = "%CODE%は銘柄コードに、%NAME%は銘柄名に置き換わります。";
			// 
			// tbUrl1
			// 
			this.tbUrl1.Location = new System.Drawing.Point(113, 42);
			this.tbUrl1.Name = "tbUrl1";
			this.tbUrl1.Size = new System.Drawing.Size(634, 19);
			this.tbUrl1.TabIndex = 1;
			// 
			// tbTitle1
			// 
			this.tbTitle1.Location = new System.Drawing.Point(34, 42);
			this.tbTitle1.Name = "tbTitle1";
			this.tbTitle1.Size = new System.Drawing.Size(73, 19);
			this.tbTitle1.TabIndex = 0;
			// 
			// btnBack
			// 
			this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBack.Location = new System.Drawing.Point(589, -1);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(42, 23);
			this.btnBack.TabIndex = 27;
			this.btnBack.Text = "戻る";
			this.btnBack.UseVisualStyleBackColor = true;
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// ckbxFix
			// 
			this.ckbxFix.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ckbxFix.AutoSize = true;
			this.ckbxFix.Location = new System.Drawing.Point(518, 0);
			this.ckbxFix.Name = "ckbxFix";
			this.ckbxFix.Size = new System.Drawing.Size(74, 16);
			this.ckbxFix.TabIndex = 28;
			this.ckbxFix.Text = "タブを固定";
			this.ckbxFix.UseVisualStyleBackColor = true;
			// 
			// FormMsg
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(782, 830);
			this.ControlBox = false;
			this.Controls.Add(this.btnBack);
			this.Controls.Add(this.ckbxFix);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tcMain);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "FormMsg";
			this.Text = "レポートウインドウ";
			this.tcMain.ResumeLayout(false);
			this.tabPageReport.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			this.tabPage5.ResumeLayout(false);
			this.tabPage6.ResumeLayout(false);
			this.tabPage7.ResumeLayout(false);
			this.tabPage8.ResumeLayout(false);
			this.tabPage9.ResumeLayout(false);
			this.tabPage10.ResumeLayout(false);
			this.tabPage11.ResumeLayout(false);
			this.tabPage12.ResumeLayout(false);
			this.tabPage13.ResumeLayout(false);
			this.tabPage14.ResumeLayout(false);
			this.tabPage15.ResumeLayout(false);
			this.tabPageSetting.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
