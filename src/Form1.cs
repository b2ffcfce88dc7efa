/*
 * Declares the fields of the main window's partial form class: run-state flags and timestamps, the
 * designer-created controls, and worker and CSV state. Its only logic fills the search-key combo
 * box. createSearchKeyItems clears cbbxSearchKey and adds a blank entry and seven fixed category
 * labels. It then passes three DateTime values, each seeded with the current time, by reference to
 * Tool.marketOpenDay and builds day-stamped labels from whatever that call leaves in them. It ends
 * with fixed range labels, two of which appear only when StockratioHiddenMode is true.
 * justForDebug repeats only the Tool.marketOpenDay call and keeps nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using SyneVio;
using System.Web;

namespace CheckStock
{
    public partial class Form1 : Form
    {
        private bool IsThereArgs;
        private int SecLeft;
        // メインタイマー内で、最初に時刻をとっておいて、それ以上内ではとらないようにするもの
        private DateTime DtNow;

        private bool IsMarketOpen; // 午前９時～位な区間がTrue
        private DateTime TechTime;
        private DateTime KabutanTechGetTime; // 株探のTechを最後に確得した日時
        private bool DebugMode;

        public bool WelnovoOnly;
        public bool IxnenoAb;

        private ExeMode ExecuteMode;
        private TimeSpan TimeSpanAfter1stUse;

        private StreamWriter StreamWLog;
        private bool IsFirstUse;
        private bool IsApplicationExit;
        private bool IsAtfServerStopMsg;

        /// <summary>
        /// Public, so code outside the class can set it. createSearchKeyItems reads it once while
        /// building the list, so a later change shows up only after that method runs again.
        /// </summary>
        public bool StockratioHiddenMode;
        private bool DoIgnoreSaveUiItemToSItem;
        private bool DoNotWorkSerchKey;
        private int OldTabIndex;

		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListBox lbStatus;
        private System.Windows.Forms.ComboBox cbbxDebug;
        private System.Windows.Forms.Button btnStart;
        /// <summary>
        /// A System.Windows.Forms.Timer raises Tick on the UI thread, so its handler can touch the
        /// form's controls without marshalling.
        /// </summary>
        private System.Windows.Forms.Timer tmrWatch;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ComboBox cbbxDuration;
        private System.Windows.Forms.CheckBox ckbxDoEmail;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.WebBrowser wbNews;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.PictureBox pbGraph;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.WebBrowser wbExtract;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.WebBrowser wbStart;
        private System.Windows.Forms.Button btnReadWebPage;
        private System.Windows.Forms.TrackBar tbGraphX;
        private System.Windows.Forms.TrackBar tbGraphY;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.ComboBox cbbxMyUrl;
        private System.Windows.Forms.TextBox tbExtracted;
        private System.Windows.Forms.Button btnReport;
        private System.Windows.Forms.Panel pnlSlink;
        private System.Windows.Forms.ListBox lbOrigin;
        private System.Windows.Forms.Button btnAddToMyList;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbConfirm;
		private System.Windows.Forms.SplitContainer splitContainer5;
		private System.Windows.Forms.SplitContainer splitContainer4;
        private System.Windows.Forms.CheckBox ckbxAutoShowDetail;
        private System.Windows.Forms.Button btnClrStandard;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.CheckBox ckbxNormalized;
        private System.Windows.Forms.CheckBox ckbxSimple;
        private System.Windows.Forms.Label lblNormalized;
        private System.Windows.Forms.Label lbMarketStatus;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.CheckBox ckbxUseMatsui;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnNarrowWebPage;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbbxMinPerformTimesForReport;
        private System.Windows.Forms.Label lblDuration;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown nudPer;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown nudYieldRate;
        private System.Windows.Forms.NumericUpDown nudPbr;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.NumericUpDown nudMarketCap;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown nudTrustRate;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.NumericUpDown nudGrowthRate;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown nudPerformTimes;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.NumericUpDown nudBudget;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label20;
        /// <summary>
        /// Like tmrWatch, this is a Windows Forms timer whose Tick runs on the UI thread.
        /// </summary>
        private System.Windows.Forms.Timer tmrLoad;
        private System.Windows.Forms.ComboBox cbbxFilter;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnEmailSetting;
        private System.Windows.Forms.Button btnEmailTestSend;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.PictureBox pbHist;
        private bool DidReadKabutanMorningNews;
        private Control[] LocateArray;
        private double MousePosX;
        private double MousePosY;
        private System.Windows.Forms.Button btnDetectSignal;
        private System.Windows.Forms.ComboBox cbbxCommand;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.NumericUpDown nudMinMarketCap;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.NumericUpDown nudMinPerformTimes;
        private System.Windows.Forms.CheckBox ckbxUseOsoru;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.CheckBox ckbxAutoStart;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label27;
        public System.Windows.Forms.TextBox tbStockSelection;
        private System.Windows.Forms.GroupBox gpTrendSig;
        private System.Windows.Forms.NumericUpDown nudNensyoLow;
        private System.Windows.Forms.NumericUpDown nudNensyoDays;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.NumericUpDown nudCrossHigh;
        private System.Windows.Forms.NumericUpDown nudCrossLow;
        private System.Windows.Forms.NumericUpDown nudCrossDays;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.NumericUpDown nudNensyoHigh;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.NumericUpDown nudNensyoCount;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.NumericUpDown nudIchimokuUpCount;
        private System.Windows.Forms.GroupBox gpSig;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.Label label54;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.Button btnBackTest;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.Label label50;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.NumericUpDown nudSwingH;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.NumericUpDown nudOneMonthPcnt;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.Label lblCount;
        public System.Windows.Forms.TextBox tbMatsuiMyCode;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.NumericUpDown nudMaxKairi200;
        private System.Windows.Forms.Label label56;
        private System.Windows.Forms.NumericUpDown nudMinKairi200;
        private System.Windows.Forms.Label label57;
        private System.Windows.Forms.Label label58;
        private System.Windows.Forms.NumericUpDown nudMaxKairi75;
        private System.Windows.Forms.Label label55;
        private System.Windows.Forms.NumericUpDown nudMinKairi75;
        private System.Windows.Forms.CheckBox ckbxUseKabutanNensyo;
        private System.Windows.Forms.CheckBox ckbxUseKabutan;
        public System.Windows.Forms.ListBox lbData;
        private System.Windows.Forms.Label label59;
        private System.Windows.Forms.ComboBox cbbxOrder;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.TextBox tbRelNote;
        private System.Windows.Forms.TextBox tbAgreement;
        private System.Windows.Forms.Button btnSaveAsfmaster;
        private ConfigApp ConfigAppForAsfMaster;

        private System.Windows.Forms.TextBox tbLcsOut;
        private System.Windows.Forms.Button btnCreateLcs;
        private System.Windows.Forms.TextBox tbLcsSinM;
        private System.Windows.Forms.TextBox tbLcsM;
        private System.Windows.Forms.TextBox tbLcsY;
        private System.Windows.Forms.TextBox tbAgreementCode;
        public System.Windows.Forms.NumericUpDown nudYosenDaytrL;
        public System.Windows.Forms.NumericUpDown nudGekiDaytrL;
        public System.Windows.Forms.NumericUpDown nudSwingL;
        private System.Windows.Forms.Button btnEmailTestRecv;
        private System.Windows.Forms.Button btnAddToList;
        private System.Windows.Forms.CheckBox ckbxIncludeAllofMylist;
        private System.Windows.Forms.CheckBox ckbxSimpleMail;
        private System.Windows.Forms.Button btnMyListClear;
        private System.Windows.Forms.GroupBox gbEmerging;
        private System.Windows.Forms.CheckBox ckbxEmergeOnlyMode;
        private System.Windows.Forms.LinkLabel llMatsui;
        private System.Windows.Forms.LinkLabel llMailHelp;
        private System.Windows.Forms.LinkLabel llKyutou;
        private System.Windows.Forms.LinkLabel llChecker;
        private System.Windows.Forms.LinkLabel llRemote;
        private System.Windows.Forms.CheckBox ckbxPastInfo;
        private System.Windows.Forms.CheckBox ckbxEmergeMail;
        private UcEmerge ucEmerge1;
        private UcEmerge ucEmerge4;
        private UcEmerge ucEmerge3;
        private UcEmerge ucEmerge2;
        private UcEmerge ucEmerge6;
        private UcEmerge ucEmerge5;
        private System.Windows.Forms.CheckBox ckbxEmergeAlertWin;
        private System.Windows.Forms.Label label61;
        private System.Windows.Forms.NumericUpDown nudMaxMarketCap;
        private System.Windows.Forms.Button btnEmergeTest;
        private System.Windows.Forms.LinkLabel llJogai;
        private System.Windows.Forms.LinkLabel llSigSet;
        private System.Windows.Forms.NumericUpDown nudMinPrice;
        private System.Windows.Forms.Label label62;
        private System.Windows.Forms.Button btnDelNow;
        private System.Windows.Forms.Label label63;
        private System.Windows.Forms.Label label64;
        public System.Windows.Forms.ComboBox cbbxEmergeReport;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.ComboBox cbbxDelListTarget;
        private System.Windows.Forms.Button btnDelList;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label65;
        private System.Windows.Forms.NumericUpDown nudEmergeNum;
        private System.Windows.Forms.NumericUpDown nudEmergeNumBefore;
        private System.Windows.Forms.Label label66;
        private System.Windows.Forms.TabPage tabPage8;
        private System.Windows.Forms.Label label67;
        private System.Windows.Forms.ComboBox cbbxDelNow;
        private System.Windows.Forms.Button btnOnlyTop700;
        public System.Windows.Forms.ComboBox cbbxEmergeMailSort;
        private System.Windows.Forms.Label label68;
        private System.Windows.Forms.Label lbEmergeOnlyModeMsg;
        private System.Windows.Forms.LinkLabel llSite;
        private System.Windows.Forms.Button btnListMsg;
        private System.Windows.Forms.TextBox tbEmergeMailSubjectHeader;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown nudEmergeUpperMC;
        private System.Windows.Forms.NumericUpDown nudEmergeLowerMC;
		private System.Windows.Forms.Label label22;
        private System.Windows.Forms.NumericUpDown nudEmergeUpperMCCurMinus;
        private System.Windows.Forms.NumericUpDown nudEmergeUpperMCStartMinus;
        private System.Windows.Forms.NumericUpDown nudEmergeYestPriceCurPlus;
        private System.Windows.Forms.NumericUpDown nudEmergeYestPriceStartPlus;
        private System.Windows.Forms.NumericUpDown nudEmergeYestPrice;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.NumericUpDown nudEmergeLowerMCCurPlus;
        private System.Windows.Forms.NumericUpDown nudEmergeLowerMCStartPlus;
        private System.Windows.Forms.GroupBox groupBox7;
        public System.Windows.Forms.TextBox tbTekijiExclude;
        private System.Windows.Forms.Label label60;
        private System.Windows.Forms.CheckBox ckbxTokuOnlyMode;
        private System.Windows.Forms.GroupBox gpTokuOnlyMode;
        private System.Windows.Forms.Label label69;
        private System.Windows.Forms.Label label70;
        private System.Windows.Forms.TextBox tbTokuExclude;
        private System.Windows.Forms.Label label71;
        private System.Windows.Forms.CheckBox ckbxTekijiMail;
        private System.Windows.Forms.LinkLabel llSendMail;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox ckbxChangeWaitFormPos;
        private System.Windows.Forms.Label label73;
        private System.Windows.Forms.Button btnAddStockhist;
        private System.Windows.Forms.Label lblNumBefore2;
        private System.Windows.Forms.NumericUpDown nudEmergeUpperMCUpDnMinus;
        private System.Windows.Forms.NumericUpDown nudEmergeLowerMCUpDnPlus;
        private System.Windows.Forms.CheckBox ckbxEmergeGyakuhibu;
        public System.Windows.Forms.ComboBox cbbxEmergePsMagRate;
        private System.Windows.Forms.Label label72;
        private System.Windows.Forms.Label label74;
        private System.Windows.Forms.NumericUpDown nudChangeWaitFormY;
        private System.Windows.Forms.NumericUpDown nudChangeWaitFormX;
        private System.Windows.Forms.Label label75;
        private System.Windows.Forms.Button btnReportWin;
        private System.Windows.Forms.Button btnReportWinUp;
        private System.Windows.Forms.ComboBox cbbxTokuMode;
        private HpAnd2Ch.UcSound ucEmergeWav;
        private System.Windows.Forms.Label label76;
        private HpAnd2Ch.UcSound ucTekijiWav;
        private System.Windows.Forms.CheckBox ckbxNewRegMail;
        private System.Windows.Forms.Button btnAddsName;
        private System.Windows.Forms.Button btnAddsNameToMyList;
		private System.Windows.Forms.CheckBox ckbxUseKabutanTech;
		/// <summary>
		/// Filled only by createSearchKeyItems. The first entry is an empty string, then the fixed
		/// category labels, then the dated and range labels in the order that method adds them.
		/// </summary>
		private System.Windows.Forms.ComboBox cbbxSearchKey;
		public System.Windows.Forms.TextBox tbAltViewerPath;
		private System.Windows.Forms.Label label77;
		public System.Windows.Forms.TextBox tbAltViewerParam;
        private System.Windows.Forms.CheckBox ckbxAltViewerPrimary;
		private System.Windows.Forms.LinkLabel llSearch;
		private System.Windows.Forms.NumericUpDown nudAutoDeleteDays;
		private System.Windows.Forms.Label label21;
        private System.Windows.Forms.LinkLabel llSelMemo;

        private bool DidCheckYorimae;
        private bool DidCheckYorimae844;
        private bool IsFirstPastMorning;
        private bool IsFirstPast9;
        private bool IsFirstPastEvening;
        private bool IsFirstPastEvening2;
        private bool DidTechnique;
        private bool RequestFastAction;
		private bool DoPostponeRefreshPrice;

        private ThreadProcessList ThreadProcList;
        private List<StockCsv> AlStockCsv;

        private bool IsNarrowing;
        private bool ShowFirstHelpAtWbStart;
        private int DoRequestTechique;


        /// <summary>
        /// Rebuilds the whole item list of cbbxSearchKey from scratch. Its middle section depends
        /// on the three dates returned through Tool.marketOpenDay. Because the dated labels use
        /// only the day of the month, two dates in different months with the same day give the same
        /// prefix.
        /// </summary>
        void createSearchKeyItems()
        {
            // Clearing first keeps repeated calls from stacking a second copy of every entry onto
            // the combo box.
            cbbxSearchKey.Items.Clear();
            // Index 0 is the empty string, so the list opens with a blank choice ahead of the
            // seven category labels. Each category label starts with a two-letter code and gives a
            // name in parentheses.
            cbbxSearchKey.Items.AddRange(new object[] { "", "FS(FISCO)", "ST(ストップ高安)", "MT(増担)", "HB(日々)", "KN(株探ﾆｭｰｽ)", "SK(ｻﾌﾟﾗｲｽﾞ決算)", "KI(株探ｲﾝﾊﾟｸﾄ)" });

            // All three dates start at the current time and go to Tool.marketOpenDay by ref. Any
            // value the call does not overwrite stays as the current time, and that is then used
            // in the labels below.
            DateTime time1 = DateTime.Now;
            DateTime time2 = DateTime.Now;
            DateTime time3 = DateTime.Now;
            Tool.marketOpenDay(ref time1, ref time2, ref time3);
            // The branch decides between one FISCO entry and two. Example: if time1 and time2 are
            // both the 14th, only "14日FS(FISCO)" is added. If time1 is the 14th and time2 the
            // 13th, "14日FS(FISCO)" is added before "13日FS(FISCO)".
            if (time1 == time2)
            { //今日空いていてる
                // The "dd" format always gives two digits, so a date on the 5th produces
                // "05日FS(FISCO)".
                cbbxSearchKey.Items.Add(time2.ToString("dd") + "日FS(FISCO)");
            }
            else
            {
                // time1's entry is added before time2's, so in this case time1's label sits
                // directly above time2's in the list.
                cbbxSearchKey.Items.Add(time1.ToString("dd") + "日FS(FISCO)");
                cbbxSearchKey.Items.Add(time2.ToString("dd") + "日FS(FISCO)");
            }

            // Every remaining dated entry is stamped with time2's day, except the second MT entry,
            // which uses time3.
            cbbxSearchKey.Items.Add(time2.ToString("dd") + "日ST(ｽﾄｯﾌﾟ高安)");
            cbbxSearchKey.Items.Add(time2.ToString("dd") + "日MT(増担)");
            // When time2 and time3 fall on the same day of the month, this entry has the same text
            // as the one just above it, and the list holds two identical MT labels.
            cbbxSearchKey.Items.Add(time3.ToString("dd") + "日MT(増担)");
            cbbxSearchKey.Items.Add(time2.ToString("dd") + "日HB(日々)");
            cbbxSearchKey.Items.Add(time2.ToString("dd") + "日KN(株探ﾆｭｰｽ)");
            cbbxSearchKey.Items.Add(time2.ToString("dd") + "日SK(ｻﾌﾟﾗｲｽﾞ決算)");
            cbbxSearchKey.Items.Add(time2.ToString("dd") + "日KI(株探ｲﾝﾊﾟｸﾄ)");
            // This text and the two that follow contain no DateTime format specifiers. ToString
            // therefore copies them unchanged, and the resulting labels do not depend on time2.
            cbbxSearchKey.Items.Add(time2.ToString("～300億"));
            cbbxSearchKey.Items.Add(time2.ToString("200億～"));
            cbbxSearchKey.Items.Add(time2.ToString("10万～40万"));
            // The two "浮動" range entries are added only in this mode, after all the other range
            // entries. Switching the mode needs a fresh call to this method to add or drop them.
            if (StockratioHiddenMode)
            {
                cbbxSearchKey.Items.Add(time2.ToString("～100億浮動"));
                cbbxSearchKey.Items.Add(time2.ToString("100億浮動～"));
            }
        }

        /// <summary>
        /// Makes the same Tool.marketOpenDay call as createSearchKeyItems, with the same seeding.
        /// The three dates stay in locals and are neither returned nor stored, so callers see no
        /// effect beyond whatever that call does itself.
        /// </summary>
        void justForDebug()
        {
            DateTime time1 = DateTime.Now;
            DateTime time2 = DateTime.Now;
            DateTime time3 = DateTime.Now;
            Tool.marketOpenDay(ref time1, ref time2, ref time3);
        }
    }
}
