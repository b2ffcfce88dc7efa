using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CheckStock
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Builds all controls; layout is suspended until every child is added and initialized.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            lbStatus = new ListBox();
            cbbxDebug = new ComboBox();
            btnStart = new Button();
            tmrWatch = new System.Windows.Forms.Timer(components);
            lblStatus = new Label();
            cbbxDuration = new ComboBox();
            tbMatsuiMyCode = new TextBox();
            ckbxDoEmail = new CheckBox();
            tabControl1 = new TabControl();
            tabPage3 = new TabPage();
            cbbxSearchKey = new ComboBox();
            btnClrStandard = new Button();
            lblNormalized = new Label();
            ckbxAutoShowDetail = new CheckBox();
            ckbxPastInfo = new CheckBox();
            lblCount = new Label();
            cbbxOrder = new ComboBox();
            ckbxNormalized = new CheckBox();
            cbbxFilter = new ComboBox();
            splitContainer5 = new SplitContainer();
            splitContainer4 = new SplitContainer();
            btnListMsg = new Button();
            pbHist = new PictureBox();
            btnOnlyTop700 = new Button();
            pbGraph = new PictureBox();
            pnlSlink = new Panel();
            tbGraphX = new TrackBar();
            lbData = new ListBox();
            lbOrigin = new ListBox();
            tbGraphY = new TrackBar();
            llSearch = new LinkLabel();
            tabPage4 = new TabPage();
            splitContainer3 = new SplitContainer();
            panel1 = new Panel();
            wbExtract = new WebBrowser();
            wbStart = new WebBrowser();
            btnBack = new Button();
            cbbxMyUrl = new ComboBox();
            btnNarrowWebPage = new Button();
            btnReadWebPage = new Button();
            btnAddsName = new Button();
            btnReportWinUp = new Button();
            btnReportWin = new Button();
            btnClear = new Button();
            btnAddToList = new Button();
            btnAddToMyList = new Button();
            tbExtracted = new TextBox();
            groupBox6 = new GroupBox();
            btnReport = new Button();
            ckbxSimple = new CheckBox();
            cbbxMinPerformTimesForReport = new ComboBox();
            label3 = new Label();
            label4 = new Label();
            tabPage1 = new TabPage();
            btnAddsNameToMyList = new Button();
            btnMyListClear = new Button();
            label1 = new Label();
            tbConfirm = new TextBox();
            tabPage2 = new TabPage();
            label76 = new Label();
            tbTekijiExclude = new TextBox();
            label60 = new Label();
            wbNews = new WebBrowser();
            ucTekijiWav = new HpAnd2Ch.UcSound();
            tabPage6 = new TabPage();
            gpSig = new GroupBox();
            llSigSet = new LinkLabel();
            nudSwingH = new NumericUpDown();
            nudSwingL = new NumericUpDown();
            nudGekiDaytrL = new NumericUpDown();
            nudYosenDaytrL = new NumericUpDown();
            label51 = new Label();
            label50 = new Label();
            label48 = new Label();
            btnBackTest = new Button();
            label44 = new Label();
            label47 = new Label();
            label43 = new Label();
            label46 = new Label();
            label54 = new Label();
            gpTrendSig = new GroupBox();
            label41 = new Label();
            label42 = new Label();
            nudIchimokuUpCount = new NumericUpDown();
            label40 = new Label();
            label39 = new Label();
            label38 = new Label();
            label37 = new Label();
            nudNensyoCount = new NumericUpDown();
            nudCrossHigh = new NumericUpDown();
            nudCrossLow = new NumericUpDown();
            nudCrossDays = new NumericUpDown();
            label33 = new Label();
            label34 = new Label();
            label36 = new Label();
            label30 = new Label();
            nudNensyoHigh = new NumericUpDown();
            nudNensyoLow = new NumericUpDown();
            nudNensyoDays = new NumericUpDown();
            label31 = new Label();
            label32 = new Label();
            label35 = new Label();
            groupBox2 = new GroupBox();
            label26 = new Label();
            label16 = new Label();
            nudGrowthRate = new NumericUpDown();
            nudPerformTimes = new NumericUpDown();
            nudMarketCap = new NumericUpDown();
            label20 = new Label();
            label14 = new Label();
            label15 = new Label();
            label13 = new Label();
            nudTrustRate = new NumericUpDown();
            label12 = new Label();
            label17 = new Label();
            label11 = new Label();
            label10 = new Label();
            label9 = new Label();
            nudYieldRate = new NumericUpDown();
            nudPbr = new NumericUpDown();
            nudPer = new NumericUpDown();
            label8 = new Label();
            groupBox4 = new GroupBox();
            label67 = new Label();
            cbbxDelNow = new ComboBox();
            btnDelNow = new Button();
            nudOneMonthPcnt = new NumericUpDown();
            label63 = new Label();
            nudMinPrice = new NumericUpDown();
            label62 = new Label();
            llJogai = new LinkLabel();
            nudMaxMarketCap = new NumericUpDown();
            nudMinMarketCap = new NumericUpDown();
            label59 = new Label();
            nudMaxKairi200 = new NumericUpDown();
            label56 = new Label();
            nudMinKairi200 = new NumericUpDown();
            label57 = new Label();
            label58 = new Label();
            nudMaxKairi75 = new NumericUpDown();
            label55 = new Label();
            nudMinKairi75 = new NumericUpDown();
            label53 = new Label();
            label52 = new Label();
            label45 = new Label();
            label49 = new Label();
            label29 = new Label();
            label23 = new Label();
            label19 = new Label();
            nudBudget = new NumericUpDown();
            label18 = new Label();
            nudMinPerformTimes = new NumericUpDown();
            label24 = new Label();
            label25 = new Label();
            label61 = new Label();
            tabPage8 = new TabPage();
            gpTokuOnlyMode = new GroupBox();
            cbbxTokuMode = new ComboBox();
            btnAddStockhist = new Button();
            tbTokuExclude = new TextBox();
            label71 = new Label();
            label70 = new Label();
            label69 = new Label();
            ckbxTokuOnlyMode = new CheckBox();
            gbEmerging = new GroupBox();
            ckbxNewRegMail = new CheckBox();
            cbbxEmergePsMagRate = new ComboBox();
            label74 = new Label();
            label72 = new Label();
            ckbxEmergeGyakuhibu = new CheckBox();
            lblNumBefore2 = new Label();
            label73 = new Label();
            groupBox7 = new GroupBox();
            nudEmergeLowerMCUpDnPlus = new NumericUpDown();
            nudEmergeUpperMCUpDnMinus = new NumericUpDown();
            nudEmergeUpperMC = new NumericUpDown();
            nudEmergeUpperMCStartMinus = new NumericUpDown();
            nudEmergeUpperMCCurMinus = new NumericUpDown();
            nudEmergeLowerMCCurPlus = new NumericUpDown();
            nudEmergeLowerMC = new NumericUpDown();
            nudEmergeLowerMCStartPlus = new NumericUpDown();
            label7 = new Label();
            nudEmergeYestPriceCurPlus = new NumericUpDown();
            nudEmergeYestPriceStartPlus = new NumericUpDown();
            nudEmergeYestPrice = new NumericUpDown();
            label28 = new Label();
            label22 = new Label();
            cbbxEmergeReport = new ComboBox();
            label5 = new Label();
            tbEmergeMailSubjectHeader = new TextBox();
            nudEmergeNum = new NumericUpDown();
            llChecker = new LinkLabel();
            lbEmergeOnlyModeMsg = new Label();
            cbbxEmergeMailSort = new ComboBox();
            label68 = new Label();
            nudEmergeNumBefore = new NumericUpDown();
            label66 = new Label();
            label65 = new Label();
            label64 = new Label();
            btnEmergeTest = new Button();
            llKyutou = new LinkLabel();
            ckbxEmergeAlertWin = new CheckBox();
            ucEmerge6 = new UcEmerge();
            ucEmerge5 = new UcEmerge();
            ucEmerge4 = new UcEmerge();
            ucEmerge3 = new UcEmerge();
            ucEmerge2 = new UcEmerge();
            ucEmerge1 = new UcEmerge();
            ckbxEmergeMail = new CheckBox();
            ckbxEmergeOnlyMode = new CheckBox();
            ucEmergeWav = new HpAnd2Ch.UcSound();
            tabPage5 = new TabPage();
            ckbxAltViewerPrimary = new CheckBox();
            tbAltViewerParam = new TextBox();
            label77 = new Label();
            tbAltViewerPath = new TextBox();
            groupBox8 = new GroupBox();
            cbbxDelListTarget = new ComboBox();
            btnDelList = new Button();
            llMatsui = new LinkLabel();
            groupBox5 = new GroupBox();
            llSelMemo = new LinkLabel();
            nudChangeWaitFormY = new NumericUpDown();
            nudChangeWaitFormX = new NumericUpDown();
            label75 = new Label();
            ckbxChangeWaitFormPos = new CheckBox();
            label27 = new Label();
            tbStockSelection = new TextBox();
            groupBox3 = new GroupBox();
            llSendMail = new LinkLabel();
            ckbxTekijiMail = new CheckBox();
            llRemote = new LinkLabel();
            llMailHelp = new LinkLabel();
            ckbxSimpleMail = new CheckBox();
            ckbxIncludeAllofMylist = new CheckBox();
            btnEmailTestRecv = new Button();
            label6 = new Label();
            btnEmailTestSend = new Button();
            btnEmailSetting = new Button();
            groupBox1 = new GroupBox();
            nudAutoDeleteDays = new NumericUpDown();
            label21 = new Label();
            ckbxUseKabutanTech = new CheckBox();
            llSite = new LinkLabel();
            ckbxUseKabutanNensyo = new CheckBox();
            ckbxUseKabutan = new CheckBox();
            ckbxAutoStart = new CheckBox();
            ckbxUseOsoru = new CheckBox();
            ckbxUseMatsui = new CheckBox();
            pictureBox1 = new PictureBox();
            label2 = new Label();
            tabPage7 = new TabPage();
            tbLcsOut = new TextBox();
            btnCreateLcs = new Button();
            tbLcsSinM = new TextBox();
            tbLcsM = new TextBox();
            tbLcsY = new TextBox();
            btnSaveAsfmaster = new Button();
            tbAgreementCode = new TextBox();
            tbRelNote = new TextBox();
            tbAgreement = new TextBox();
            btnDetectSignal = new Button();
            splitContainer2 = new SplitContainer();
            cbbxCommand = new ComboBox();
            lblDuration = new Label();
            lbMarketStatus = new Label();
            tmrLoad = new System.Windows.Forms.Timer(components);
            tabControl1.SuspendLayout();
            tabPage3.SuspendLayout();
            ((ISupportInitialize)splitContainer5).BeginInit();
            splitContainer5.Panel1.SuspendLayout();
            splitContainer5.Panel2.SuspendLayout();
            splitContainer5.SuspendLayout();
            ((ISupportInitialize)splitContainer4).BeginInit();
            splitContainer4.Panel1.SuspendLayout();
            splitContainer4.Panel2.SuspendLayout();
            splitContainer4.SuspendLayout();
            ((ISupportInitialize)pbHist).BeginInit();
            ((ISupportInitialize)pbGraph).BeginInit();
            ((ISupportInitialize)tbGraphX).BeginInit();
            ((ISupportInitialize)tbGraphY).BeginInit();
            tabPage4.SuspendLayout();
            ((ISupportInitialize)splitContainer3).BeginInit();
            splitContainer3.Panel1.SuspendLayout();
            splitContainer3.Panel2.SuspendLayout();
            splitContainer3.SuspendLayout();
            panel1.SuspendLayout();
            groupBox6.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage6.SuspendLayout();
            gpSig.SuspendLayout();
            ((ISupportInitialize)nudSwingH).BeginInit();
            ((ISupportInitialize)nudSwingL).BeginInit();
            ((ISupportInitialize)nudGekiDaytrL).BeginInit();
            ((ISupportInitialize)nudYosenDaytrL).BeginInit();
            gpTrendSig.SuspendLayout();
            ((ISupportInitialize)nudIchimokuUpCount).BeginInit();
            ((ISupportInitialize)nudNensyoCount).BeginInit();
            ((ISupportInitialize)nudCrossHigh).BeginInit();
            ((ISupportInitialize)nudCrossLow).BeginInit();
            ((ISupportInitialize)nudCrossDays).BeginInit();
            ((ISupportInitialize)nudNensyoHigh).BeginInit();
            ((ISupportInitialize)nudNensyoLow).BeginInit();
            ((ISupportInitialize)nudNensyoDays).BeginInit();
            groupBox2.SuspendLayout();
            ((ISupportInitialize)nudGrowthRate).BeginInit();
            ((ISupportInitialize)nudPerformTimes).BeginInit();
            ((ISupportInitialize)nudMarketCap).BeginInit();
            ((ISupportInitialize)nudTrustRate).BeginInit();
            ((ISupportInitialize)nudYieldRate).BeginInit();
            ((ISupportInitialize)nudPbr).BeginInit();
            ((ISupportInitialize)nudPer).BeginInit();
            groupBox4.SuspendLayout();
            ((ISupportInitialize)nudOneMonthPcnt).BeginInit();
            ((ISupportInitialize)nudMinPrice).BeginInit();
            ((ISupportInitialize)nudMaxMarketCap).BeginInit();
            ((ISupportInitialize)nudMinMarketCap).BeginInit();
            ((ISupportInitialize)nudMaxKairi200).BeginInit();
            ((ISupportInitialize)nudMinKairi200).BeginInit();
            ((ISupportInitialize)nudMaxKairi75).BeginInit();
            ((ISupportInitialize)nudMinKairi75).BeginInit();
            ((ISupportInitialize)nudBudget).BeginInit();
            ((ISupportInitialize)nudMinPerformTimes).BeginInit();
            tabPage8.SuspendLayout();
            gpTokuOnlyMode.SuspendLayout();
            gbEmerging.SuspendLayout();
            groupBox7.SuspendLayout();
            ((ISupportInitialize)nudEmergeLowerMCUpDnPlus).BeginInit();
            ((ISupportInitialize)nudEmergeUpperMCUpDnMinus).BeginInit();
            ((ISupportInitialize)nudEmergeUpperMC).BeginInit();
            ((ISupportInitialize)nudEmergeUpperMCStartMinus).BeginInit();
            ((ISupportInitialize)nudEmergeUpperMCCurMinus).BeginInit();
            ((ISupportInitialize)nudEmergeLowerMCCurPlus).BeginInit();
            ((ISupportInitialize)nudEmergeLowerMC).BeginInit();
            ((ISupportInitialize)nudEmergeLowerMCStartPlus).BeginInit();
            ((ISupportInitialize)nudEmergeYestPriceCurPlus).BeginInit();
            ((ISupportInitialize)nudEmergeYestPriceStartPlus).BeginInit();
            ((ISupportInitialize)nudEmergeYestPrice).BeginInit();
            ((ISupportInitialize)nudEmergeNum).BeginInit();
            ((ISupportInitialize)nudEmergeNumBefore).BeginInit();
            tabPage5.SuspendLayout();
            groupBox8.SuspendLayout();
            groupBox5.SuspendLayout();
            ((ISupportInitialize)nudChangeWaitFormY).BeginInit();
            ((ISupportInitialize)nudChangeWaitFormX).BeginInit();
            groupBox3.SuspendLayout();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)nudAutoDeleteDays).BeginInit();
            ((ISupportInitialize)pictureBox1).BeginInit();
            tabPage7.SuspendLayout();
            ((ISupportInitialize)splitContainer2).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            SuspendLayout();
            // 
            // lbStatus
            // 
            lbStatus.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lbStatus.ItemHeight = 12;
            lbStatus.Location = new Point(-9, 5);
            lbStatus.Name = "lbStatus";
            lbStatus.Size = new Size(772, 88);
            lbStatus.TabIndex = 10;
            lbStatus.DrawItem += lbStatus_DrawItem;
            // 
            // cbbxDebug
            // 
            cbbxDebug.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbbxDebug.FormattingEnabled = true;
            cbbxDebug.Items.AddRange(new object[] { "", "Ｄｅｂｕｇ １", "Ｄｅｂｕｇ ２", "Load2 テクall", "Load3 指値到達度", "通期１Ｑで平均出来170u以上・500億以下・株価270円以上 場中" });
            cbbxDebug.Location = new Point(630, 25);
            cbbxDebug.Name = "cbbxDebug";
            cbbxDebug.Size = new Size(114, 20);
            cbbxDebug.TabIndex = 2;
            cbbxDebug.SelectedIndexChanged += cbbxDebug_SelectedIndexChanged;
            // 
            // btnStart
            // 
            btnStart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnStart.Location = new Point(769, 5);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(126, 23);
            btnStart.TabIndex = 3;
            btnStart.Text = "監視開始";
            btnStart.UseVisualStyleBackColor = true;
            btnStart.Click += btnStart_Click;
            // 
            // tmrWatch
            // 
            tmrWatch.Interval = 1000;
            tmrWatch.Tick += tmrWatch_Tick;
            // 
            // lblStatus
            // 
            lblStatus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblStatus.AutoSize = true;
            lblStatus.Location = new Point(771, 33);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(0, 12);
            lblStatus.TabIndex = 15;
            // 
            // cbbxDuration
            // 
            cbbxDuration.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbbxDuration.FormattingEnabled = true;
            cbbxDuration.Items.AddRange(new object[] { "60", "120", "180", "240", "300" });
            cbbxDuration.Location = new Point(664, 51);
            cbbxDuration.Name = "cbbxDuration";
            cbbxDuration.Size = new Size(53, 20);
            cbbxDuration.TabIndex = 18;
            cbbxDuration.Text = "180";
            // 
            // tbMatsuiMyCode
            // 
            tbMatsuiMyCode.AllowDrop = true;
            tbMatsuiMyCode.Location = new Point(17, 229);
            tbMatsuiMyCode.Name = "tbMatsuiMyCode";
            tbMatsuiMyCode.Size = new Size(574, 19);
            tbMatsuiMyCode.TabIndex = 20;
            tbMatsuiMyCode.DragDrop += tbMatsuiMyCode_DragDrop;
            tbMatsuiMyCode.DragEnter += tbMatsuiMyCode_DragEnter;
            // 
            // ckbxDoEmail
            // 
            ckbxDoEmail.AutoSize = true;
            ckbxDoEmail.Checked = true;
            ckbxDoEmail.CheckState = CheckState.Checked;
            ckbxDoEmail.Location = new Point(36, 53);
            ckbxDoEmail.Name = "ckbxDoEmail";
            ckbxDoEmail.Size = new Size(545, 16);
            ckbxDoEmail.TabIndex = 21;
            ckbxDoEmail.Text = "「☆シグナル定期配信」「★指値到達度の定期配信」「★★速報配信」メール送信／リモートコマンド受信する。";
            ckbxDoEmail.UseVisualStyleBackColor = true;
            ckbxDoEmail.CheckedChanged += ckbxMailType_CheckedChanged;
            // 
            // tabControl1
            //
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Controls.Add(tabPage4);
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage6);
            tabControl1.Controls.Add(tabPage8);
            tabControl1.Controls.Add(tabPage5);
            tabControl1.Controls.Add(tabPage7);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(907, 793);
            tabControl1.TabIndex = 22;
            tabControl1.SelectedIndexChanged += tabControl1_SelectedIndexChanged;
            // 
            // tabPage3
            // 
            tabPage3.BackColor = System.Drawing.Color.Transparent;
            tabPage3.Controls.Add(cbbxSearchKey);
            tabPage3.Controls.Add(btnClrStandard);
            tabPage3.Controls.Add(lblNormalized);
            tabPage3.Controls.Add(ckbxAutoShowDetail);
            tabPage3.Controls.Add(ckbxPastInfo);
            tabPage3.Controls.Add(lblCount);
            tabPage3.Controls.Add(cbbxOrder);
            tabPage3.Controls.Add(ckbxNormalized);
            tabPage3.Controls.Add(cbbxFilter);
            tabPage3.Controls.Add(splitContainer5);
            tabPage3.Controls.Add(tbGraphX);
            tabPage3.Controls.Add(lbData);
            tabPage3.Controls.Add(lbOrigin);
            tabPage3.Controls.Add(tbGraphY);
            tabPage3.Controls.Add(llSearch);
            tabPage3.Location = new Point(4, 22);
            tabPage3.Margin = new Padding(2);
            tabPage3.Name = "tabPage3";
            tabPage3.Size = new Size(899, 767);
            tabPage3.TabIndex = 2;
            tabPage3.Text = "チャート";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // cbbxSearchKey
            // 
            cbbxSearchKey.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbbxSearchKey.FormattingEnabled = true;
            cbbxSearchKey.Items.AddRange(new object[] { "", "FS(FISCO)", "ST(ストップ高安)", "MT(増担)", "HB(日々)", "KN(株探ﾆｭｰｽ)", "SK(ｻﾌﾟﾗｲｽﾞ決算)", "KI(株探ｲﾝﾊﾟｸﾄ)" });
            cbbxSearchKey.Location = new Point(561, 0);
            cbbxSearchKey.MaxDropDownItems = 20;
            cbbxSearchKey.Name = "cbbxSearchKey";
            cbbxSearchKey.Size = new Size(107, 20);
            cbbxSearchKey.TabIndex = 22;
            cbbxSearchKey.SelectedIndexChanged += cbbxSearchKey_SelectedIndexChanged;
            cbbxSearchKey.TextChanged += tbSerchKey_TextChanged;
            cbbxSearchKey.KeyDown += tbSerchKey_KeyDown;
            // 
            // btnClrStandard
            // 
            btnClrStandard.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClrStandard.Enabled = false;
            btnClrStandard.Location = new Point(817, 19);
            btnClrStandard.Name = "btnClrStandard";
            btnClrStandard.Size = new Size(33, 19);
            btnClrStandard.TabIndex = 11;
            btnClrStandard.Text = "ｸﾘｱ";
            btnClrStandard.UseVisualStyleBackColor = true;
            btnClrStandard.Click += btnClrStandard_Click;
            // 
            // lblNormalized
            // 
            lblNormalized.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblNormalized.Location = new Point(781, 23);
            lblNormalized.Name = "lblNormalized";
            lblNormalized.Size = new Size(36, 16);
            lblNormalized.TabIndex = 15;
            lblNormalized.Text = "補正";
            lblNormalized.TextAlign = ContentAlignment.TopRight;
            // 
            // ckbxAutoShowDetail
            // 
            ckbxAutoShowDetail.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ckbxAutoShowDetail.AutoSize = true;
            ckbxAutoShowDetail.Location = new Point(595, 22);
            ckbxAutoShowDetail.Name = "ckbxAutoShowDetail";
            ckbxAutoShowDetail.Size = new Size(120, 16);
            ckbxAutoShowDetail.TabIndex = 10;
            ckbxAutoShowDetail.Text = "ﾏｳｽﾎｲｰﾙでﾚﾎﾟｰﾄ";
            ckbxAutoShowDetail.UseVisualStyleBackColor = true;
            // 
            // ckbxPastInfo
            // 
            ckbxPastInfo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ckbxPastInfo.AutoSize = true;
            ckbxPastInfo.Location = new Point(523, 22);
            ckbxPastInfo.Name = "ckbxPastInfo";
            ckbxPastInfo.Size = new Size(72, 16);
            ckbxPastInfo.TabIndex = 21;
            ckbxPastInfo.Text = "過去状況";
            ckbxPastInfo.UseVisualStyleBackColor = true;
            // 
            // lblCount
            // 
            lblCount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblCount.Location = new Point(721, 21);
            lblCount.Name = "lblCount";
            lblCount.Size = new Size(51, 15);
            lblCount.TabIndex = 19;
            lblCount.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // cbbxOrder
            // 
            cbbxOrder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbbxOrder.FormattingEnabled = true;
            cbbxOrder.Items.AddRange(new object[] { "プログラムで追加されます。" });
            cbbxOrder.Location = new Point(771, 0);
            cbbxOrder.MaxDropDownItems = 50;
            cbbxOrder.Name = "cbbxOrder";
            cbbxOrder.Size = new Size(127, 20);
            cbbxOrder.TabIndex = 20;
            cbbxOrder.Text = "プログラムで追加されます。";
            cbbxOrder.SelectedIndexChanged += cbbxOrder_SelectedIndexChanged;
            // 
            // ckbxNormalized
            // 
            ckbxNormalized.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ckbxNormalized.AutoSize = true;
            ckbxNormalized.Enabled = false;
            ckbxNormalized.Location = new Point(855, 22);
            ckbxNormalized.Name = "ckbxNormalized";
            ckbxNormalized.Size = new Size(48, 16);
            ckbxNormalized.TabIndex = 13;
            ckbxNormalized.Text = "補正";
            ckbxNormalized.UseVisualStyleBackColor = true;
            ckbxNormalized.CheckedChanged += ckbxNormalized_CheckedChanged;
            // 
            // cbbxFilter
            // 
            cbbxFilter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbbxFilter.FormattingEnabled = true;
            cbbxFilter.Items.AddRange(new object[] { "", "優良・準優良銘柄", "ﾁｪｯｸ,指値,選択メモ", "ﾁｪｯｸ,指値,ｼｸﾞﾅﾙ", "上記いずれか", "それ以外で予算額", "選択メモ", "指値差額", "指値接近度", "急騰急落比率", "松井一日空／プレ" });
            cbbxFilter.Location = new Point(668, 0);
            cbbxFilter.MaxDropDownItems = 20;
            cbbxFilter.Name = "cbbxFilter";
            cbbxFilter.Size = new Size(103, 20);
            cbbxFilter.TabIndex = 17;
            cbbxFilter.Text = "▽フィルタ選択";
            cbbxFilter.SelectedIndexChanged += cbbxFilter_SelectedIndexChanged;
            // 
            // splitContainer5
            // 
            splitContainer5.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer5.FixedPanel = FixedPanel.Panel2;
            splitContainer5.Location = new Point(3, 38);
            splitContainer5.Name = "splitContainer5";
            // 
            // splitContainer5.Panel1
            // 
            splitContainer5.Panel1.Controls.Add(splitContainer4);
            // 
            // splitContainer5.Panel2
            // 
            splitContainer5.Panel2.Controls.Add(pnlSlink);
            splitContainer5.Size = new Size(897, 697);
            splitContainer5.SplitterDistance = 526;
            splitContainer5.TabIndex = 9;
            splitContainer5.SplitterMoved += splitContainer5_SplitterMoved;
            // 
            // splitContainer4
            // 
            splitContainer4.Dock = DockStyle.Fill;
            splitContainer4.FixedPanel = FixedPanel.Panel1;
            splitContainer4.Location = new Point(0, 0);
            splitContainer4.Name = "splitContainer4";
            // 
            // splitContainer4.Panel1
            // 
            splitContainer4.Panel1.Controls.Add(btnListMsg);
            splitContainer4.Panel1.Controls.Add(pbHist);
            // 
            // splitContainer4.Panel2
            // 
            splitContainer4.Panel2.Controls.Add(btnOnlyTop700);
            splitContainer4.Panel2.Controls.Add(pbGraph);
            splitContainer4.Size = new Size(526, 697);
            splitContainer4.SplitterDistance = 355;
            splitContainer4.TabIndex = 8;
            splitContainer4.SplitterMoved += splitContainer4_SplitterMoved;
            // 
            // btnListMsg
            // 
            btnListMsg.BackColor = System.Drawing.Color.Yellow;
            btnListMsg.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 128);
            btnListMsg.Location = new Point(5, 6);
            btnListMsg.Name = "btnListMsg";
            btnListMsg.Size = new Size(186, 29);
            btnListMsg.TabIndex = 8;
            btnListMsg.Text = "↑リストを選択して下さい。";
            btnListMsg.TextAlign = ContentAlignment.TopLeft;
            btnListMsg.UseVisualStyleBackColor = false;
            btnListMsg.Visible = false;
            btnListMsg.Click += btnListMsg_Click;
            // 
            // pbHist
            // 
            pbHist.Dock = DockStyle.Fill;
            pbHist.Location = new Point(0, 0);
            pbHist.Margin = new Padding(2);
            pbHist.Name = "pbHist";
            pbHist.Size = new Size(355, 697);
            pbHist.TabIndex = 7;
            pbHist.TabStop = false;
            pbHist.Paint += pbHist_Paint;
            pbHist.MouseDown += pbHist_MouseDown;
            pbHist.MouseEnter += pb_MouseEnter;
            pbHist.MouseMove += pbHist_MouseMove;
            pbHist.PreviewKeyDown += pb_PreviewKeyDown;
            // 
            // btnOnlyTop700
            // 
            btnOnlyTop700.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOnlyTop700.BackColor = System.Drawing.Color.Red;
            btnOnlyTop700.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 128);
            btnOnlyTop700.Location = new Point(-39, 645);
            btnOnlyTop700.Name = "btnOnlyTop700";
            btnOnlyTop700.Size = new Size(203, 47);
            btnOnlyTop700.TabIndex = 0;
            btnOnlyTop700.UseVisualStyleBackColor = false;
            btnOnlyTop700.Visible = false;
            btnOnlyTop700.Click += btnOnlyTop700_Click;
            // 
            // pbGraph
            // 
            pbGraph.Dock = DockStyle.Fill;
            pbGraph.Location = new Point(0, 0);
            pbGraph.Margin = new Padding(2);
            pbGraph.Name = "pbGraph";
            pbGraph.Size = new Size(167, 697);
            pbGraph.TabIndex = 0;
            pbGraph.TabStop = false;
            pbGraph.Paint += pbGraph_Paint;
            pbGraph.MouseEnter += pb_MouseEnter;
            pbGraph.PreviewKeyDown += pb_PreviewKeyDown;
            // 
            // pnlSlink
            // 
            pnlSlink.AutoScroll = true;
            pnlSlink.Dock = DockStyle.Fill;
            pnlSlink.Location = new Point(0, 0);
            pnlSlink.Margin = new Padding(2);
            pnlSlink.Name = "pnlSlink";
            pnlSlink.Size = new Size(367, 697);
            pnlSlink.TabIndex = 3;
            // 
            // tbGraphX
            // 
            tbGraphX.Location = new Point(350, 5);
            tbGraphX.Margin = new Padding(2);
            tbGraphX.Maximum = 70;
            tbGraphX.Minimum = 1;
            tbGraphX.Name = "tbGraphX";
            tbGraphX.Size = new Size(179, 45);
            tbGraphX.TabIndex = 1;
            tbGraphX.Value = 35;
            tbGraphX.Scroll += tbGraphX_Scroll;
            // 
            // lbData
            // 
            lbData.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            lbData.FormattingEnabled = true;
            lbData.ItemHeight = 11;
            lbData.Items.AddRange(new object[] { "▽選択", "自動収集リスト", "マイリスト" });
            lbData.Location = new Point(3, 2);
            lbData.Margin = new Padding(2);
            lbData.Name = "lbData";
            lbData.Size = new Size(78, 37);
            lbData.TabIndex = 6;
            lbData.SelectedIndexChanged += lbData_SelectedIndexChanged;
            // 
            // lbOrigin
            // 
            lbOrigin.FormattingEnabled = true;
            lbOrigin.ItemHeight = 12;
            lbOrigin.Items.AddRange(new object[] { "原点が前日値", "原点が始値" });
            lbOrigin.Location = new Point(85, 5);
            lbOrigin.Margin = new Padding(2);
            lbOrigin.Name = "lbOrigin";
            lbOrigin.Size = new Size(76, 28);
            lbOrigin.TabIndex = 5;
            lbOrigin.SelectedIndexChanged += lbOrigin_SelectedIndexChanged;
            // 
            // tbGraphY
            // 
            tbGraphY.Location = new Point(162, 5);
            tbGraphY.Margin = new Padding(2);
            tbGraphY.Maximum = 100;
            tbGraphY.Minimum = 1;
            tbGraphY.Name = "tbGraphY";
            tbGraphY.Size = new Size(184, 45);
            tbGraphY.TabIndex = 2;
            tbGraphY.Value = 50;
            tbGraphY.Scroll += tbGraphY_Scroll;
            // 
            // llSearch
            // 
            llSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            llSearch.AutoSize = true;
            llSearch.Location = new Point(528, 3);
            llSearch.Name = "llSearch";
            llSearch.Size = new Size(35, 12);
            llSearch.TabIndex = 80;
            llSearch.TabStop = true;
            llSearch.Text = "検索：";
            llSearch.LinkClicked += llSearch_LinkClicked;
            // 
            // tabPage4
            // 
            tabPage4.BackColor = System.Drawing.Color.Transparent;
            tabPage4.Controls.Add(splitContainer3);
            tabPage4.Location = new Point(4, 22);
            tabPage4.Name = "tabPage4";
            tabPage4.Size = new Size(899, 767);
            tabPage4.TabIndex = 3;
            tabPage4.Text = "Web抽出";
            tabPage4.UseVisualStyleBackColor = true;
            // 
            // splitContainer3
            // 
            splitContainer3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            splitContainer3.FixedPanel = FixedPanel.Panel2;
            splitContainer3.Location = new Point(6, 6);
            splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            splitContainer3.Panel1.Controls.Add(panel1);
            splitContainer3.Panel1.Controls.Add(btnBack);
            splitContainer3.Panel1.Controls.Add(cbbxMyUrl);
            splitContainer3.Panel1.Controls.Add(btnNarrowWebPage);
            splitContainer3.Panel1.Controls.Add(btnReadWebPage);
            // 
            // splitContainer3.Panel2
            // 
            splitContainer3.Panel2.Controls.Add(btnAddsName);
            splitContainer3.Panel2.Controls.Add(btnReportWinUp);
            splitContainer3.Panel2.Controls.Add(btnReportWin);
            splitContainer3.Panel2.Controls.Add(btnClear);
            splitContainer3.Panel2.Controls.Add(btnAddToList);
            splitContainer3.Panel2.Controls.Add(btnAddToMyList);
            splitContainer3.Panel2.Controls.Add(tbExtracted);
            splitContainer3.Panel2.Controls.Add(groupBox6);
            splitContainer3.Size = new Size(890, 759);
            splitContainer3.SplitterDistance = 644;
            splitContainer3.TabIndex = 24;
            // 
            // panel1
            // 
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.Controls.Add(wbExtract);
            panel1.Controls.Add(wbStart);
            panel1.Location = new Point(4, 28);
            panel1.Name = "panel1";
            panel1.Size = new Size(637, 702);
            panel1.TabIndex = 26;
            // 
            // wbExtract
            // 
            wbExtract.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            wbExtract.Location = new Point(0, 635);
            wbExtract.Margin = new Padding(2);
            wbExtract.MinimumSize = new Size(15, 16);
            wbExtract.Name = "wbExtract";
            wbExtract.ScriptErrorsSuppressed = true;
            wbExtract.Size = new Size(620, 67);
            wbExtract.TabIndex = 1;
            wbExtract.DocumentCompleted += wbExtract_DocumentCompleted;
            // 
            // wbStart
            // 
            wbStart.Dock = DockStyle.Fill;
            wbStart.Location = new Point(0, 0);
            wbStart.Margin = new Padding(2);
            wbStart.MinimumSize = new Size(15, 16);
            wbStart.Name = "wbStart";
            wbStart.ScriptErrorsSuppressed = true;
            wbStart.Size = new Size(637, 702);
            wbStart.TabIndex = 22;
            wbStart.DocumentCompleted += wbStart_DocumentCompleted;
            // 
            // btnBack
            // 
            btnBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBack.Location = new Point(588, 1);
            btnBack.Name = "btnBack";
            btnBack.Size = new Size(54, 21);
            btnBack.TabIndex = 25;
            btnBack.Text = "戻る";
            btnBack.UseVisualStyleBackColor = true;
            btnBack.Click += btnBack_Click;
            // 
            // cbbxMyUrl
            // 
            cbbxMyUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbbxMyUrl.FormattingEnabled = true;
            cbbxMyUrl.Items.AddRange(new object[] { "", "Yahooポートフォリオ", "株探ニュース★本日の【サプライズ決算】", "株探ニュース★業種トレンド", "株探★銘柄探索", "株探 今日の【朝刊】ニュース銘柄", "四季報最新データランキング", "株予報", "スイングトレードの達人、サイン", "恐るべき注目銘柄 textream", "恐るべき注目銘柄 2ch", "仕手株研究所 デイトレ推奨銘柄", "FISCO 出来た株・動いた株", "松井証券Quickスクリーニング①", "松井証券Quickスクリーニング②", "松井証券Quickスクリーニング③", "松井証券 一日信用空売り銘柄" });
            cbbxMyUrl.Location = new Point(4, 2);
            cbbxMyUrl.MaxDropDownItems = 20;
            cbbxMyUrl.Name = "cbbxMyUrl";
            cbbxMyUrl.Size = new Size(534, 20);
            cbbxMyUrl.TabIndex = 24;
            cbbxMyUrl.Text = "▽サイト選択";
            cbbxMyUrl.SelectedIndexChanged += cbbxMyUrl_SelectedIndexChanged;
            // 
            // btnNarrowWebPage
            // 
            btnNarrowWebPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnNarrowWebPage.Location = new Point(325, 735);
            btnNarrowWebPage.Margin = new Padding(2);
            btnNarrowWebPage.Name = "btnNarrowWebPage";
            btnNarrowWebPage.Size = new Size(263, 19);
            btnNarrowWebPage.TabIndex = 23;
            btnNarrowWebPage.Text = "抽出し絞込み";
            btnNarrowWebPage.UseVisualStyleBackColor = true;
            btnNarrowWebPage.Click += btnNarrowWebPage_Click;
            
            // 
            // btnReadWebPage
            // 
            btnReadWebPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnReadWebPage.Location = new Point(58, 735);
            btnReadWebPage.Margin = new Padding(2);
            btnReadWebPage.Name = "btnReadWebPage";
            btnReadWebPage.Size = new Size(263, 19);
            btnReadWebPage.TabIndex = 23;
            btnReadWebPage.Text = "抽出し追加";
            btnReadWebPage.UseVisualStyleBackColor = true;
            btnReadWebPage.Click += btnReadWebPage_Click;
            // 
            // btnAddsName
            // 
            btnAddsName.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnAddsName.Font = new System.Drawing.Font("MS UI Gothic", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnAddsName.Location = new Point(127, 638);
            btnAddsName.Name = "btnAddsName";
            btnAddsName.Size = new Size(50, 24);
            btnAddsName.TabIndex = 10;
            btnAddsName.Text = "付与";
            btnAddsName.UseVisualStyleBackColor = true;
            btnAddsName.Click += btnAddsName_Click;
            // 
            // btnReportWinUp
            // 
            btnReportWinUp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnReportWinUp.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnReportWinUp.Location = new Point(66, 638);
            btnReportWinUp.Name = "btnReportWinUp";
            btnReportWinUp.Size = new Size(48, 23);
            btnReportWinUp.TabIndex = 9;
            btnReportWinUp.Text = "▲";
            btnReportWinUp.UseVisualStyleBackColor = true;
            btnReportWinUp.Click += btnReportWin_Click;
            // 
            // btnReportWin
            // 
            btnReportWin.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnReportWin.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnReportWin.Location = new Point(6, 638);
            btnReportWin.Name = "btnReportWin";
            btnReportWin.Size = new Size(53, 23);
            btnReportWin.TabIndex = 7;
            btnReportWin.Text = "▼";
            btnReportWin.UseVisualStyleBackColor = true;
            btnReportWin.Click += btnReportWin_Click;
            // 
            // btnClear
            // 
            btnClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClear.Font = new System.Drawing.Font("MS UI Gothic", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnClear.Location = new Point(182, 637);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(50, 24);
            btnClear.TabIndex = 1;
            btnClear.Text = "クリア";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;
            // 
            // btnAddToList
            // 
            btnAddToList.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnAddToList.Font = new System.Drawing.Font("MS UI Gothic", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnAddToList.Location = new Point(31, 733);
            btnAddToList.Name = "btnAddToList";
            btnAddToList.Size = new Size(112, 23);
            btnAddToList.TabIndex = 7;
            btnAddToList.Text = "自動収集ﾘｽﾄへ追加";
            btnAddToList.UseVisualStyleBackColor = true;
            btnAddToList.Click += btnAddToList_Click;
            // 
            // btnAddToMyList
            // 
            btnAddToMyList.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnAddToMyList.Font = new System.Drawing.Font("MS UI Gothic", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnAddToMyList.Location = new Point(149, 733);
            btnAddToMyList.Name = "btnAddToMyList";
            btnAddToMyList.Size = new Size(89, 23);
            btnAddToMyList.TabIndex = 2;
            btnAddToMyList.Text = "ﾏｲﾘｽﾄへ追加";
            btnAddToMyList.UseVisualStyleBackColor = true;
            btnAddToMyList.Click += btnAddToMylist_Click;
            // 
            // tbExtracted
            // 
            tbExtracted.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbExtracted.Location = new Point(3, 0);
            tbExtracted.MaxLength = 327670;
            tbExtracted.Multiline = true;
            tbExtracted.Name = "tbExtracted";
            tbExtracted.ScrollBars = ScrollBars.Both;
            tbExtracted.Size = new Size(237, 633);
            tbExtracted.TabIndex = 0;
            tbExtracted.WordWrap = false;
            // 
            // groupBox6
            // 
            groupBox6.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            groupBox6.Controls.Add(btnReport);
            groupBox6.Controls.Add(ckbxSimple);
            groupBox6.Controls.Add(cbbxMinPerformTimesForReport);
            groupBox6.Controls.Add(label3);
            groupBox6.Controls.Add(label4);
            groupBox6.Location = new Point(62, 662);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new Size(170, 67);
            groupBox6.TabIndex = 8;
            groupBox6.TabStop = false;
            // 
            // btnReport
            // 
            btnReport.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnReport.Location = new Point(65, 38);
            btnReport.Name = "btnReport";
            btnReport.Size = new Size(99, 23);
            btnReport.TabIndex = 1;
            btnReport.Text = "Webレポート作成";
            btnReport.UseVisualStyleBackColor = true;
            btnReport.Click += btnReport_Click;
            // 
            // ckbxSimple
            // 
            ckbxSimple.AutoSize = true;
            ckbxSimple.Location = new Point(4, 42);
            ckbxSimple.Name = "ckbxSimple";
            ckbxSimple.Size = new Size(65, 16);
            ckbxSimple.TabIndex = 3;
            ckbxSimple.Text = "ｼﾝﾌﾟﾙに";
            ckbxSimple.UseVisualStyleBackColor = true;
            // 
            // cbbxMinPerformTimesForReport
            // 
            cbbxMinPerformTimesForReport.FormattingEnabled = true;
            cbbxMinPerformTimesForReport.Items.AddRange(new object[] { "0", "20", "30", "40", "50", "80", "100", "150", "200", "300", "400", "500" });
            cbbxMinPerformTimesForReport.Location = new Point(75, 14);
            cbbxMinPerformTimesForReport.Name = "cbbxMinPerformTimesForReport";
            cbbxMinPerformTimesForReport.Size = new Size(48, 20);
            cbbxMinPerformTimesForReport.TabIndex = 4;
            cbbxMinPerformTimesForReport.Text = "80";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(23, 17);
            label3.Name = "label3";
            label3.Size = new Size(53, 12);
            label3.TabIndex = 5;
            label3.Text = "約定回数";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(125, 17);
            label4.Name = "label4";
            label4.Size = new Size(39, 12);
            label4.TabIndex = 6;
            label4.Text = "以上で";
            // 
            // tabPage1
            // 
            tabPage1.AutoScroll = true;
            tabPage1.BackColor = System.Drawing.Color.Transparent;
            tabPage1.Controls.Add(btnAddsNameToMyList);
            tabPage1.Controls.Add(btnMyListClear);
            tabPage1.Controls.Add(label1);
            tabPage1.Controls.Add(tbConfirm);
            tabPage1.Location = new Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3);
            tabPage1.Size = new Size(899, 767);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "マイリスト";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // btnAddsNameToMyList
            // 
            btnAddsNameToMyList.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnAddsNameToMyList.Font = new System.Drawing.Font("MS UI Gothic", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnAddsNameToMyList.Location = new Point(10, 708);
            btnAddsNameToMyList.Name = "btnAddsNameToMyList";
            btnAddsNameToMyList.Size = new Size(87, 24);
            btnAddsNameToMyList.TabIndex = 25;
            btnAddsNameToMyList.Text = "付与";
            btnAddsNameToMyList.UseVisualStyleBackColor = true;
            btnAddsNameToMyList.Click += btnAddsNameToMyList_Click;
            // 
            // btnMyListClear
            // 
            btnMyListClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnMyListClear.Font = new System.Drawing.Font("MS UI Gothic", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnMyListClear.Location = new Point(103, 708);
            btnMyListClear.Name = "btnMyListClear";
            btnMyListClear.Size = new Size(404, 23);
            btnMyListClear.TabIndex = 24;
            btnMyListClear.Text = "クリア";
            btnMyListClear.UseVisualStyleBackColor = true;
            btnMyListClear.Click += btnMyListClear_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(8, 7);
            label1.Name = "label1";
            label1.Size = new Size(785, 12);
            label1.TabIndex = 23;
            label1.Text = "マイリスト (行単位で編集可能。チャートのマイリストは一度削除され監視開始時にここから反映されます。ただし、マイリストに指値、チェックがあるものは削除されません。)";
            // 
            // tbConfirm
            // 
            tbConfirm.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbConfirm.Location = new Point(3, 28);
            tbConfirm.MaxLength = 327670;
            tbConfirm.Multiline = true;
            tbConfirm.Name = "tbConfirm";
            tbConfirm.ScrollBars = ScrollBars.Both;
            tbConfirm.Size = new Size(866, 673);
            tbConfirm.TabIndex = 22;
            tbConfirm.WordWrap = false;
            // 
            // tabPage2
            // 
            tabPage2.BackColor = System.Drawing.Color.Transparent;
            tabPage2.Controls.Add(label76);
            tabPage2.Controls.Add(tbTekijiExclude);
            tabPage2.Controls.Add(label60);
            tabPage2.Controls.Add(wbNews);
            tabPage2.Controls.Add(ucTekijiWav);
            tabPage2.Location = new Point(4, 22);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new Padding(3);
            tabPage2.Size = new Size(899, 767);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "適時開示/株探ニュース";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // label76
            // 
            label76.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label76.AutoSize = true;
            label76.Location = new Point(30, 710);
            label76.Name = "label76";
            label76.Size = new Size(87, 12);
            label76.TabIndex = 119;
            label76.Text = "適時開示情報の";
            // 
            // tbTekijiExclude
            // 
            tbTekijiExclude.AllowDrop = true;
            tbTekijiExclude.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbTekijiExclude.Location = new Point(226, 678);
            tbTekijiExclude.Name = "tbTekijiExclude";
            tbTekijiExclude.Size = new Size(667, 19);
            tbTekijiExclude.TabIndex = 67;
            // 
            // label60
            // 
            label60.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label60.AutoSize = true;
            label60.Location = new Point(7, 681);
            label60.Name = "label60";
            label60.Size = new Size(216, 12);
            label60.TabIndex = 68;
            label60.Text = "適時開示情報の除外語（スペースで区切る）";
            // 
            // wbNews
            // 
            wbNews.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            wbNews.Location = new Point(3, 3);
            wbNews.Margin = new Padding(2);
            wbNews.MinimumSize = new Size(15, 16);
            wbNews.Name = "wbNews";
            wbNews.ScriptErrorsSuppressed = true;
            wbNews.Size = new Size(896, 670);
            wbNews.TabIndex = 0;
            // 
            // ucTekijiWav
            // 
            ucTekijiWav.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ucTekijiWav.Location = new Point(111, 704);
            ucTekijiWav.Name = "ucTekijiWav";
            ucTekijiWav.Size = new Size(648, 28);
            ucTekijiWav.TabIndex = 118;
            // 
            // tabPage6
            //
            tabPage6.AutoScroll = true;
            tabPage6.BackColor = System.Drawing.Color.Transparent;
            tabPage6.Controls.Add(gpSig);
            tabPage6.Controls.Add(gpTrendSig);
            tabPage6.Controls.Add(groupBox2);
            tabPage6.Controls.Add(groupBox4);
            tabPage6.Location = new Point(4, 22);
            tabPage6.Name = "tabPage6";
            tabPage6.Padding = new Padding(3);
            tabPage6.Size = new Size(899, 767);
            tabPage6.TabIndex = 5;
            tabPage6.Text = "銘柄条件";
            tabPage6.UseVisualStyleBackColor = true;
            // 
            // gpSig
            // 
            gpSig.Controls.Add(llSigSet);
            gpSig.Controls.Add(nudSwingH);
            gpSig.Controls.Add(nudSwingL);
            gpSig.Controls.Add(nudGekiDaytrL);
            gpSig.Controls.Add(nudYosenDaytrL);
            gpSig.Controls.Add(label51);
            gpSig.Controls.Add(label50);
            gpSig.Controls.Add(label48);
            gpSig.Controls.Add(btnBackTest);
            gpSig.Controls.Add(label44);
            gpSig.Controls.Add(label47);
            gpSig.Controls.Add(label43);
            gpSig.Controls.Add(label46);
            gpSig.Controls.Add(label54);
            gpSig.Location = new Point(9, 416);
            gpSig.Name = "gpSig";
            gpSig.Size = new Size(861, 145);
            gpSig.TabIndex = 66;
            gpSig.TabStop = false;
            gpSig.Text = "シグナル条件";
            // 
            // llSigSet
            // 
            llSigSet.AutoSize = true;
            llSigSet.Location = new Point(810, 15);
            llSigSet.Name = "llSigSet";
            llSigSet.Size = new Size(33, 12);
            llSigSet.TabIndex = 81;
            llSigSet.TabStop = true;
            llSigSet.Text = "HELP";
            llSigSet.LinkClicked += llSigSet_LinkClicked;
            // 
            // nudSwingH
            // 
            nudSwingH.Location = new Point(326, 95);
            nudSwingH.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            nudSwingH.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudSwingH.Name = "nudSwingH";
            nudSwingH.Size = new Size(52, 19);
            nudSwingH.TabIndex = 56;
            nudSwingH.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // nudSwingL
            // 
            nudSwingL.Location = new Point(234, 95);
            nudSwingL.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            nudSwingL.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudSwingL.Name = "nudSwingL";
            nudSwingL.Size = new Size(52, 19);
            nudSwingL.TabIndex = 49;
            nudSwingL.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // nudGekiDaytrL
            // 
            nudGekiDaytrL.Location = new Point(221, 67);
            nudGekiDaytrL.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            nudGekiDaytrL.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudGekiDaytrL.Name = "nudGekiDaytrL";
            nudGekiDaytrL.Size = new Size(52, 19);
            nudGekiDaytrL.TabIndex = 46;
            nudGekiDaytrL.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // nudYosenDaytrL
            // 
            nudYosenDaytrL.Location = new Point(221, 40);
            nudYosenDaytrL.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            nudYosenDaytrL.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudYosenDaytrL.Name = "nudYosenDaytrL";
            nudYosenDaytrL.Size = new Size(52, 19);
            nudYosenDaytrL.TabIndex = 36;
            nudYosenDaytrL.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // label51
            // 
            label51.AutoSize = true;
            label51.Location = new Point(379, 100);
            label51.Name = "label51";
            label51.Size = new Size(326, 12);
            label51.TabIndex = 57;
            label51.Text = "％以下で陽線、昨日の高値低値の平均が二又は三日前より高め。";
            // 
            // label50
            // 
            label50.AutoSize = true;
            label50.Location = new Point(286, 100);
            label50.Name = "label50";
            label50.Size = new Size(41, 12);
            label50.TabIndex = 55;
            label50.Text = "％以上";
            // 
            // label48
            // 
            label48.AutoSize = true;
            label48.Location = new Point(273, 73);
            label48.Name = "label48";
            label48.Size = new Size(368, 12);
            label48.TabIndex = 53;
            label48.Text = "％以上であるものが9日、今日の高値低値の平均が二又は三日前より高め。";
            // 
            // btnBackTest
            // 
            btnBackTest.Location = new Point(680, 115);
            btnBackTest.Name = "btnBackTest";
            btnBackTest.Size = new Size(175, 23);
            btnBackTest.TabIndex = 51;
            btnBackTest.Text = "バックテストによる統計計算";
            btnBackTest.UseVisualStyleBackColor = true;
            btnBackTest.Click += btnBackTest_Click;
            // 
            // label44
            // 
            label44.AutoSize = true;
            label44.Location = new Point(34, 100);
            label44.Name = "label44";
            label44.Size = new Size(199, 12);
            label44.TabIndex = 50;
            label44.Text = "スイング：5日間毎日のボラティリティが全て";
            // 
            // label47
            // 
            label47.AutoSize = true;
            label47.Location = new Point(9, 73);
            label47.Name = "label47";
            label47.Size = new Size(208, 12);
            label47.TabIndex = 45;
            label47.Text = "激動デイトレ：10日間毎日のボラティリティが";
            // 
            // label43
            // 
            label43.AutoSize = true;
            label43.Location = new Point(273, 44);
            label43.Name = "label43";
            label43.Size = new Size(554, 12);
            label43.TabIndex = 44;
            label43.Text = "％以上であるものが9日で7日以上が陽線、昨日は陽線で高値低値の平均が二又は三日前より高め、今日は陽線。";
            // 
            // label46
            // 
            label46.AutoSize = true;
            label46.Location = new Point(10, 15);
            label46.Name = "label46";
            label46.Size = new Size(687, 12);
            label46.TabIndex = 43;
            label46.Text = "短期的なシグナル条件です。次期や狙う銘柄により、抽出率が左右されるので調整できます。バックテストで勝率、利益率の高い調整が出来ます。";
            // 
            // label54
            // 
            label54.AutoSize = true;
            label54.Location = new Point(10, 44);
            label54.Name = "label54";
            label54.Size = new Size(208, 12);
            label54.TabIndex = 35;
            label54.Text = "陽線デイトレ：10日間毎日のボラティリティが";
            // 
            // gpTrendSig
            // 
            gpTrendSig.Controls.Add(label41);
            gpTrendSig.Controls.Add(label42);
            gpTrendSig.Controls.Add(nudIchimokuUpCount);
            gpTrendSig.Controls.Add(label40);
            gpTrendSig.Controls.Add(label39);
            gpTrendSig.Controls.Add(label38);
            gpTrendSig.Controls.Add(label37);
            gpTrendSig.Controls.Add(nudNensyoCount);
            gpTrendSig.Controls.Add(nudCrossHigh);
            gpTrendSig.Controls.Add(nudCrossLow);
            gpTrendSig.Controls.Add(nudCrossDays);
            gpTrendSig.Controls.Add(label33);
            gpTrendSig.Controls.Add(label34);
            gpTrendSig.Controls.Add(label36);
            gpTrendSig.Controls.Add(label30);
            gpTrendSig.Controls.Add(nudNensyoHigh);
            gpTrendSig.Controls.Add(nudNensyoLow);
            gpTrendSig.Controls.Add(nudNensyoDays);
            gpTrendSig.Controls.Add(label31);
            gpTrendSig.Controls.Add(label32);
            gpTrendSig.Controls.Add(label35);
            gpTrendSig.Location = new Point(9, 567);
            gpTrendSig.Name = "gpTrendSig";
            gpTrendSig.Size = new Size(861, 154);
            gpTrendSig.TabIndex = 65;
            gpTrendSig.TabStop = false;
            gpTrendSig.Text = "トレンドシグナル条件";
            // 
            // label41
            // 
            label41.AutoSize = true;
            label41.Location = new Point(240, 128);
            label41.Name = "label41";
            label41.Size = new Size(248, 12);
            label41.TabIndex = 56;
            label41.Text = "一目均衡表について、本日での基準線連続上昇が";
            // 
            // label42
            // 
            label42.AutoSize = true;
            label42.Location = new Point(551, 128);
            label42.Name = "label42";
            label42.Size = new Size(75, 12);
            label42.TabIndex = 55;
            label42.Text = "日以下の銘柄";
            // 
            // nudIchimokuUpCount
            // 
            nudIchimokuUpCount.Location = new Point(489, 124);
            nudIchimokuUpCount.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            nudIchimokuUpCount.Name = "nudIchimokuUpCount";
            nudIchimokuUpCount.Size = new Size(56, 19);
            nudIchimokuUpCount.TabIndex = 54;
            nudIchimokuUpCount.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // label40
            // 
            label40.AutoSize = true;
            label40.Location = new Point(242, 71);
            label40.Name = "label40";
            label40.Size = new Size(43, 12);
            label40.TabIndex = 53;
            label40.Text = "メモ欄に";
            // 
            // label39
            // 
            label39.AutoSize = true;
            label39.Location = new Point(10, 15);
            label39.Name = "label39";
            label39.Size = new Size(682, 12);
            label39.TabIndex = 43;
            label39.Text = "短期的なシグナル条件に対し、長期的なトレンドシグナルを判定する条件です。日数を短く、パーセント範囲を上げると急騰銘柄が選択されます。";
            // 
            // label38
            // 
            label38.AutoSize = true;
            label38.Location = new Point(603, 98);
            label38.Name = "label38";
            label38.Size = new Size(49, 12);
            label38.TabIndex = 52;
            label38.Text = "％以下。";
            // 
            // label37
            // 
            label37.AutoSize = true;
            label37.Location = new Point(332, 71);
            label37.Name = "label37";
            label37.Size = new Size(469, 12);
            label37.TabIndex = 51;
            label37.Text = "回まで出現している銘柄 (銘柄はチェック付けないと自動削除により７日で削除され７回上限です）。";
            // 
            // nudNensyoCount
            // 
            nudNensyoCount.Location = new Point(287, 66);
            nudNensyoCount.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            nudNensyoCount.Name = "nudNensyoCount";
            nudNensyoCount.Size = new Size(39, 19);
            nudNensyoCount.TabIndex = 50;
            nudNensyoCount.Value = new decimal(new int[] { 7, 0, 0, 0 });
            // 
            // nudCrossHigh
            // 
            nudCrossHigh.Location = new Point(541, 96);
            nudCrossHigh.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudCrossHigh.Name = "nudCrossHigh";
            nudCrossHigh.Size = new Size(58, 19);
            nudCrossHigh.TabIndex = 48;
            nudCrossHigh.Value = new decimal(new int[] { 15, 0, 0, 0 });
            // 
            // nudCrossLow
            // 
            nudCrossLow.Location = new Point(431, 96);
            nudCrossLow.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudCrossLow.Name = "nudCrossLow";
            nudCrossLow.Size = new Size(58, 19);
            nudCrossLow.TabIndex = 43;
            nudCrossLow.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // nudCrossDays
            // 
            nudCrossDays.Increment = new decimal(new int[] { 3, 0, 0, 0 });
            nudCrossDays.Location = new Point(244, 96);
            nudCrossDays.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            nudCrossDays.Minimum = new decimal(new int[] { 3, 0, 0, 0 });
            nudCrossDays.Name = "nudCrossDays";
            nudCrossDays.Size = new Size(52, 19);
            nudCrossDays.TabIndex = 46;
            nudCrossDays.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // label33
            // 
            label33.AutoSize = true;
            label33.Location = new Point(298, 100);
            label33.Name = "label33";
            label33.Size = new Size(124, 12);
            label33.TabIndex = 47;
            label33.Text = "日間の値動きが、現値の";
            // 
            // label34
            // 
            label34.AutoSize = true;
            label34.Location = new Point(10, 100);
            label34.Name = "label34";
            label34.Size = new Size(233, 12);
            label34.TabIndex = 45;
            label34.Text = "GC(ゴールデンクロス)or一目均衡表「3役好転」：";
            // 
            // label36
            // 
            label36.AutoSize = true;
            label36.Location = new Point(494, 100);
            label36.Name = "label36";
            label36.Size = new Size(41, 12);
            label36.TabIndex = 44;
            label36.Text = "％以上";
            // 
            // label30
            // 
            label30.AutoSize = true;
            label30.Location = new Point(602, 46);
            label30.Name = "label30";
            label30.Size = new Size(49, 12);
            label30.TabIndex = 42;
            label30.Text = "％以下、";
            // 
            // nudNensyoHigh
            // 
            nudNensyoHigh.Location = new Point(541, 42);
            nudNensyoHigh.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudNensyoHigh.Name = "nudNensyoHigh";
            nudNensyoHigh.Size = new Size(58, 19);
            nudNensyoHigh.TabIndex = 41;
            nudNensyoHigh.Value = new decimal(new int[] { 999, 0, 0, 0 });
            // 
            // nudNensyoLow
            // 
            nudNensyoLow.Location = new Point(431, 42);
            nudNensyoLow.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudNensyoLow.Name = "nudNensyoLow";
            nudNensyoLow.Size = new Size(58, 19);
            nudNensyoLow.TabIndex = 33;
            nudNensyoLow.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // nudNensyoDays
            // 
            nudNensyoDays.Increment = new decimal(new int[] { 3, 0, 0, 0 });
            nudNensyoDays.Location = new Point(244, 42);
            nudNensyoDays.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            nudNensyoDays.Minimum = new decimal(new int[] { 3, 0, 0, 0 });
            nudNensyoDays.Name = "nudNensyoDays";
            nudNensyoDays.Size = new Size(52, 19);
            nudNensyoDays.TabIndex = 36;
            nudNensyoDays.Value = new decimal(new int[] { 9, 0, 0, 0 });
            // 
            // label31
            // 
            label31.AutoSize = true;
            label31.Location = new Point(298, 46);
            label31.Name = "label31";
            label31.Size = new Size(124, 12);
            label31.TabIndex = 38;
            label31.Text = "日間の値動きが、現値の";
            // 
            // label32
            // 
            label32.AutoSize = true;
            label32.Location = new Point(46, 46);
            label32.Name = "label32";
            label32.Size = new Size(192, 12);
            label32.TabIndex = 35;
            label32.Text = "年初来高値or安値を最近迎えた銘柄：";
            // 
            // label35
            // 
            label35.AutoSize = true;
            label35.Location = new Point(494, 46);
            label35.Name = "label35";
            label35.Size = new Size(41, 12);
            label35.TabIndex = 34;
            label35.Text = "％以上";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label26);
            groupBox2.Controls.Add(label16);
            groupBox2.Controls.Add(nudGrowthRate);
            groupBox2.Controls.Add(nudPerformTimes);
            groupBox2.Controls.Add(nudMarketCap);
            groupBox2.Controls.Add(label20);
            groupBox2.Controls.Add(label14);
            groupBox2.Controls.Add(label15);
            groupBox2.Controls.Add(label13);
            groupBox2.Controls.Add(nudTrustRate);
            groupBox2.Controls.Add(label12);
            groupBox2.Controls.Add(label17);
            groupBox2.Controls.Add(label11);
            groupBox2.Controls.Add(label10);
            groupBox2.Controls.Add(label9);
            groupBox2.Controls.Add(nudYieldRate);
            groupBox2.Controls.Add(nudPbr);
            groupBox2.Controls.Add(nudPer);
            groupBox2.Controls.Add(label8);
            groupBox2.Location = new Point(6, 255);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(864, 155);
            groupBox2.TabIndex = 25;
            groupBox2.TabStop = false;
            groupBox2.Text = "優良銘柄とする条件";
            // 
            // label26
            // 
            label26.AutoSize = true;
            label26.Location = new Point(16, 38);
            label26.Name = "label26";
            label26.Size = new Size(562, 12);
            label26.TabIndex = 41;
            label26.Text = "３倍の条件で黄色、６倍以上は赤です。上記予算額、75日、200日の乖離率は、その値を境に青、赤で分別されます。";
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new Point(289, 93);
            label16.Name = "label16";
            label16.Size = new Size(41, 12);
            label16.TabIndex = 32;
            label16.Text = "回以上";
            // 
            // nudGrowthRate
            // 
            nudGrowthRate.Location = new Point(86, 125);
            nudGrowthRate.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudGrowthRate.Name = "nudGrowthRate";
            nudGrowthRate.Size = new Size(58, 19);
            nudGrowthRate.TabIndex = 33;
            nudGrowthRate.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // nudPerformTimes
            // 
            nudPerformTimes.Location = new Point(229, 89);
            nudPerformTimes.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            nudPerformTimes.Name = "nudPerformTimes";
            nudPerformTimes.Size = new Size(58, 19);
            nudPerformTimes.TabIndex = 31;
            nudPerformTimes.Value = new decimal(new int[] { 200, 0, 0, 0 });
            // 
            // nudMarketCap
            // 
            nudMarketCap.Location = new Point(67, 89);
            nudMarketCap.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            nudMarketCap.Name = "nudMarketCap";
            nudMarketCap.Size = new Size(58, 19);
            nudMarketCap.TabIndex = 28;
            nudMarketCap.Value = new decimal(new int[] { 300, 0, 0, 0 });
            // 
            // label20
            // 
            label20.AutoSize = true;
            label20.Location = new Point(15, 129);
            label20.Name = "label20";
            label20.Size = new Size(65, 12);
            label20.TabIndex = 38;
            label20.Text = "業績達成率";
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new Point(127, 93);
            label14.Name = "label14";
            label14.Size = new Size(101, 12);
            label14.TabIndex = 29;
            label14.Text = "億以上   約定回数";
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new Point(15, 93);
            label15.Name = "label15";
            label15.Size = new Size(53, 12);
            label15.TabIndex = 30;
            label15.Text = "時価総額";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new Point(572, 63);
            label13.Name = "label13";
            label13.Size = new Size(41, 12);
            label13.TabIndex = 27;
            label13.Text = "倍以下";
            // 
            // nudTrustRate
            // 
            nudTrustRate.DecimalPlaces = 1;
            nudTrustRate.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            nudTrustRate.Location = new Point(512, 59);
            nudTrustRate.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudTrustRate.Name = "nudTrustRate";
            nudTrustRate.Size = new Size(58, 19);
            nudTrustRate.TabIndex = 26;
            nudTrustRate.Value = new decimal(new int[] { 25, 0, 0, 65536 });
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new Point(410, 63);
            label12.Name = "label12";
            label12.Size = new Size(101, 12);
            label12.TabIndex = 25;
            label12.Text = "％以上   信用倍率";
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new Point(145, 129);
            label17.Name = "label17";
            label17.Size = new Size(569, 12);
            label17.TabIndex = 34;
            label17.Text = "％以上を青色表示（例えば３Ｑ決算なら、７５％達成度を１００％とする）  ※銘柄リストでの色表示条件には入りません。";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new Point(266, 63);
            label11.Name = "label11";
            label11.Size = new Size(85, 12);
            label11.TabIndex = 24;
            label11.Text = "倍以下   利回り";
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new Point(127, 63);
            label10.Name = "label10";
            label10.Size = new Size(76, 12);
            label10.TabIndex = 24;
            label10.Text = "倍以下   PBR";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(40, 63);
            label9.Name = "label9";
            label9.Size = new Size(27, 12);
            label9.TabIndex = 24;
            label9.Text = "PER";
            // 
            // nudYieldRate
            // 
            nudYieldRate.DecimalPlaces = 1;
            nudYieldRate.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            nudYieldRate.Location = new Point(351, 59);
            nudYieldRate.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            nudYieldRate.Name = "nudYieldRate";
            nudYieldRate.Size = new Size(58, 19);
            nudYieldRate.TabIndex = 23;
            nudYieldRate.Value = new decimal(new int[] { 20, 0, 0, 65536 });
            // 
            // nudPbr
            // 
            nudPbr.DecimalPlaces = 1;
            nudPbr.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            nudPbr.Location = new Point(205, 59);
            nudPbr.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            nudPbr.Name = "nudPbr";
            nudPbr.Size = new Size(58, 19);
            nudPbr.TabIndex = 23;
            nudPbr.Value = new decimal(new int[] { 2, 0, 0, 0 });
            // 
            // nudPer
            // 
            nudPer.Location = new Point(67, 59);
            nudPer.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudPer.Name = "nudPer";
            nudPer.Size = new Size(58, 19);
            nudPer.TabIndex = 23;
            nudPer.Value = new decimal(new int[] { 15, 0, 0, 0 });
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(16, 20);
            label8.Name = "label8";
            label8.Size = new Size(487, 12);
            label8.TabIndex = 22;
            label8.Text = "グラフの銘柄リストでチェックボックス右側が青色になります。また、レポート作成時には青色強調されます。";
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(label67);
            groupBox4.Controls.Add(cbbxDelNow);
            groupBox4.Controls.Add(btnDelNow);
            groupBox4.Controls.Add(nudOneMonthPcnt);
            groupBox4.Controls.Add(label63);
            groupBox4.Controls.Add(nudMinPrice);
            groupBox4.Controls.Add(label62);
            groupBox4.Controls.Add(llJogai);
            groupBox4.Controls.Add(nudMaxMarketCap);
            groupBox4.Controls.Add(nudMinMarketCap);
            groupBox4.Controls.Add(label59);
            groupBox4.Controls.Add(nudMaxKairi200);
            groupBox4.Controls.Add(label56);
            groupBox4.Controls.Add(nudMinKairi200);
            groupBox4.Controls.Add(label57);
            groupBox4.Controls.Add(label58);
            groupBox4.Controls.Add(nudMaxKairi75);
            groupBox4.Controls.Add(label55);
            groupBox4.Controls.Add(nudMinKairi75);
            groupBox4.Controls.Add(label53);
            groupBox4.Controls.Add(label52);
            groupBox4.Controls.Add(label45);
            groupBox4.Controls.Add(label49);
            groupBox4.Controls.Add(label29);
            groupBox4.Controls.Add(label23);
            groupBox4.Controls.Add(label19);
            groupBox4.Controls.Add(nudBudget);
            groupBox4.Controls.Add(label18);
            groupBox4.Controls.Add(nudMinPerformTimes);
            groupBox4.Controls.Add(label24);
            groupBox4.Controls.Add(label25);
            groupBox4.Controls.Add(label61);
            groupBox4.Location = new Point(6, 6);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(861, 243);
            groupBox4.TabIndex = 64;
            groupBox4.TabStop = false;
            groupBox4.Text = "銘柄除外条件";
            // 
            // label67
            // 
            label67.AutoSize = true;
            label67.Location = new Point(452, 158);
            label67.Name = "label67";
            label67.Size = new Size(79, 12);
            label67.TabIndex = 88;
            label67.Text = "「チャート」タブの";
            // 
            // cbbxDelNow
            // 
            cbbxDelNow.FormattingEnabled = true;
            cbbxDelNow.Items.AddRange(new object[] { "", "マイリスト", "自動収集リスト" });
            cbbxDelNow.Location = new Point(536, 154);
            cbbxDelNow.Name = "cbbxDelNow";
            cbbxDelNow.Size = new Size(112, 20);
            cbbxDelNow.TabIndex = 87;
            // 
            // btnDelNow
            // 
            btnDelNow.Location = new Point(654, 152);
            btnDelNow.Name = "btnDelNow";
            btnDelNow.Size = new Size(192, 23);
            btnDelNow.TabIndex = 84;
            btnDelNow.Text = "に上記削除条件を直ちに適用する。";
            btnDelNow.UseVisualStyleBackColor = true;
            btnDelNow.Click += btnDelNow_Click;
            // 
            // nudOneMonthPcnt
            // 
            nudOneMonthPcnt.Location = new Point(171, 132);
            nudOneMonthPcnt.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            nudOneMonthPcnt.Name = "nudOneMonthPcnt";
            nudOneMonthPcnt.Size = new Size(58, 19);
            nudOneMonthPcnt.TabIndex = 44;
            // 
            // label63
            // 
            label63.AutoSize = true;
            label63.Location = new Point(135, 40);
            label63.Name = "label63";
            label63.Size = new Size(160, 12);
            label63.TabIndex = 83;
            label63.Text = "円以下の銘柄は定期削除する。";
            // 
            // nudMinPrice
            // 
            nudMinPrice.Location = new Point(55, 35);
            nudMinPrice.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            nudMinPrice.Name = "nudMinPrice";
            nudMinPrice.Size = new Size(76, 19);
            nudMinPrice.TabIndex = 82;
            // 
            // label62
            // 
            label62.AutoSize = true;
            label62.Location = new Point(24, 40);
            label62.Name = "label62";
            label62.Size = new Size(29, 12);
            label62.TabIndex = 81;
            label62.Text = "株価";
            // 
            // llJogai
            // 
            llJogai.AutoSize = true;
            llJogai.Location = new Point(810, 15);
            llJogai.Name = "llJogai";
            llJogai.Size = new Size(33, 12);
            llJogai.TabIndex = 80;
            llJogai.TabStop = true;
            llJogai.Text = "HELP";
            llJogai.LinkClicked += llJogai_LinkClicked;
            // 
            // nudMaxMarketCap
            // 
            nudMaxMarketCap.Location = new Point(80, 92);
            nudMaxMarketCap.Maximum = new decimal(new int[] { 999999, 0, 0, 0 });
            nudMaxMarketCap.Name = "nudMaxMarketCap";
            nudMaxMarketCap.Size = new Size(71, 19);
            nudMaxMarketCap.TabIndex = 64;
            nudMaxMarketCap.Value = new decimal(new int[] { 999999, 0, 0, 0 });
            // 
            // nudMinMarketCap
            // 
            nudMinMarketCap.Location = new Point(225, 92);
            nudMinMarketCap.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            nudMinMarketCap.Name = "nudMinMarketCap";
            nudMinMarketCap.Size = new Size(58, 19);
            nudMinMarketCap.TabIndex = 28;
            nudMinMarketCap.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // label59
            // 
            label59.AutoSize = true;
            label59.Location = new Point(393, 114);
            label59.Name = "label59";
            label59.Size = new Size(337, 12);
            label59.TabIndex = 63;
            label59.Text = "※約定回数は取引時間で増えるため、取引時間に応じて判定します。";
            // 
            // nudMaxKairi200
            // 
            nudMaxKairi200.Location = new Point(274, 217);
            nudMaxKairi200.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            nudMaxKairi200.Minimum = new decimal(new int[] { 9999, 0, 0, int.MinValue });
            nudMaxKairi200.Name = "nudMaxKairi200";
            nudMaxKairi200.Size = new Size(60, 19);
            nudMaxKairi200.TabIndex = 62;
            nudMaxKairi200.Value = new decimal(new int[] { 15, 0, 0, 0 });
            // 
            // label56
            // 
            label56.AutoSize = true;
            label56.Location = new Point(204, 221);
            label56.Name = "label56";
            label56.Size = new Size(60, 12);
            label56.TabIndex = 61;
            label56.Text = "％以上かつ";
            // 
            // nudMinKairi200
            // 
            nudMinKairi200.Location = new Point(138, 217);
            nudMinKairi200.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            nudMinKairi200.Minimum = new decimal(new int[] { 9999, 0, 0, int.MinValue });
            nudMinKairi200.Name = "nudMinKairi200";
            nudMinKairi200.Size = new Size(60, 19);
            nudMinKairi200.TabIndex = 60;
            nudMinKairi200.Value = new decimal(new int[] { 9999, 0, 0, int.MinValue });
            // 
            // label57
            // 
            label57.AutoSize = true;
            label57.Location = new Point(338, 221);
            label57.Name = "label57";
            label57.Size = new Size(317, 12);
            label57.TabIndex = 59;
            label57.Text = "％以下はシグナル条件、優良、準優良銘柄条件の対象としない。";
            // 
            // label58
            // 
            label58.AutoSize = true;
            label58.Location = new Point(24, 221);
            label58.Name = "label58";
            label58.Size = new Size(111, 12);
            label58.TabIndex = 58;
            label58.Text = "200日線との乖離率が";
            // 
            // nudMaxKairi75
            // 
            nudMaxKairi75.Location = new Point(274, 189);
            nudMaxKairi75.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            nudMaxKairi75.Minimum = new decimal(new int[] { 9999, 0, 0, int.MinValue });
            nudMaxKairi75.Name = "nudMaxKairi75";
            nudMaxKairi75.Size = new Size(60, 19);
            nudMaxKairi75.TabIndex = 57;
            nudMaxKairi75.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label55
            // 
            label55.AutoSize = true;
            label55.Location = new Point(204, 193);
            label55.Name = "label55";
            label55.Size = new Size(60, 12);
            label55.TabIndex = 56;
            label55.Text = "％以上かつ";
            // 
            // nudMinKairi75
            // 
            nudMinKairi75.Location = new Point(138, 189);
            nudMinKairi75.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            nudMinKairi75.Minimum = new decimal(new int[] { 9999, 0, 0, int.MinValue });
            nudMinKairi75.Name = "nudMinKairi75";
            nudMinKairi75.Size = new Size(60, 19);
            nudMinKairi75.TabIndex = 48;
            nudMinKairi75.Value = new decimal(new int[] { 9999, 0, 0, int.MinValue });
            // 
            // label53
            // 
            label53.AutoSize = true;
            label53.Location = new Point(338, 193);
            label53.Name = "label53";
            label53.Size = new Size(317, 12);
            label53.TabIndex = 47;
            label53.Text = "％以下はシグナル条件、優良、準優良銘柄条件の対象としない。";
            // 
            // label52
            // 
            label52.AutoSize = true;
            label52.Location = new Point(24, 193);
            label52.Name = "label52";
            label52.Size = new Size(105, 12);
            label52.TabIndex = 46;
            label52.Text = "75日線との乖離率が";
            // 
            // label45
            // 
            label45.AutoSize = true;
            label45.Location = new Point(232, 136);
            label45.Name = "label45";
            label45.Size = new Size(320, 12);
            label45.TabIndex = 45;
            label45.Text = "％未満の銘柄はシグナル条件の対象としない、また定期削除する。";
            // 
            // label49
            // 
            label49.AutoSize = true;
            label49.Location = new Point(24, 136);
            label49.Name = "label49";
            label49.Size = new Size(146, 12);
            label49.TabIndex = 43;
            label49.Text = "25日(約一ヶ月）での値動きが";
            // 
            // label29
            // 
            label29.AutoSize = true;
            label29.Location = new Point(14, 17);
            label29.Name = "label29";
            label29.Size = new Size(548, 12);
            label29.TabIndex = 42;
            label29.Text = "扱う銘柄の基本的な除外条件です。監視銘柄数が減り処理が軽くなります。自動収集リストに対して実施されます。";
            // 
            // label23
            // 
            label23.AutoSize = true;
            label23.Location = new Point(24, 97);
            label23.Name = "label23";
            label23.Size = new Size(53, 12);
            label23.TabIndex = 39;
            label23.Text = "時価総額";
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Location = new Point(123, 67);
            label19.Name = "label19";
            label19.Size = new Size(562, 12);
            label19.TabIndex = 37;
            label19.Text = "万円以上はシグナル条件、優良、準優良銘柄条件の対象としない、また予算額の1.2倍以上の銘柄は定期削除する。";
            // 
            // nudBudget
            // 
            nudBudget.DecimalPlaces = 1;
            nudBudget.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            nudBudget.Location = new Point(63, 63);
            nudBudget.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudBudget.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            nudBudget.Name = "nudBudget";
            nudBudget.Size = new Size(58, 19);
            nudBudget.TabIndex = 36;
            nudBudget.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Location = new Point(23, 67);
            label18.Name = "label18";
            label18.Size = new Size(41, 12);
            label18.TabIndex = 35;
            label18.Text = "予算額";
            // 
            // nudMinPerformTimes
            // 
            nudMinPerformTimes.Location = new Point(404, 92);
            nudMinPerformTimes.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            nudMinPerformTimes.Name = "nudMinPerformTimes";
            nudMinPerformTimes.Size = new Size(58, 19);
            nudMinPerformTimes.TabIndex = 40;
            nudMinPerformTimes.Value = new decimal(new int[] { 80, 0, 0, 0 });
            // 
            // label24
            // 
            label24.AutoSize = true;
            label24.Location = new Point(284, 97);
            label24.Name = "label24";
            label24.Size = new Size(117, 12);
            label24.TabIndex = 29;
            label24.Text = "億未満または約定回数";
            // 
            // label25
            // 
            label25.AutoSize = true;
            label25.Location = new Point(471, 97);
            label25.Name = "label25";
            label25.Size = new Size(294, 12);
            label25.TabIndex = 29;
            label25.Text = "回未満ならシグナル条件の対象としない、また定期削除する。";
            // 
            // label61
            // 
            label61.AutoSize = true;
            label61.Location = new Point(153, 97);
            label61.Name = "label61";
            label61.Size = new Size(69, 12);
            label61.TabIndex = 65;
            label61.Text = "億以上または";
            // 
            // tabPage8
            // 
            tabPage8.AutoScroll = true;
            tabPage8.BackColor = System.Drawing.Color.Transparent;
            tabPage8.Controls.Add(gpTokuOnlyMode);
            tabPage8.Controls.Add(gbEmerging);
            tabPage8.Location = new Point(4, 22);
            tabPage8.Name = "tabPage8";
            tabPage8.Size = new Size(899, 767);
            tabPage8.TabIndex = 7;
            tabPage8.Text = "急騰急落設定";
            tabPage8.UseVisualStyleBackColor = true;
            // 
            // gpTokuOnlyMode
            // 
            gpTokuOnlyMode.Controls.Add(cbbxTokuMode);
            gpTokuOnlyMode.Controls.Add(btnAddStockhist);
            gpTokuOnlyMode.Controls.Add(tbTokuExclude);
            gpTokuOnlyMode.Controls.Add(label71);
            gpTokuOnlyMode.Controls.Add(label70);
            gpTokuOnlyMode.Controls.Add(label69);
            gpTokuOnlyMode.Controls.Add(ckbxTokuOnlyMode);
            gpTokuOnlyMode.Location = new Point(8, 667);
            gpTokuOnlyMode.Name = "gpTokuOnlyMode";
            gpTokuOnlyMode.Size = new Size(861, 141);
            gpTokuOnlyMode.TabIndex = 112;
            gpTokuOnlyMode.TabStop = false;
            gpTokuOnlyMode.Text = "特別気配チェッカーモード";
            gpTokuOnlyMode.Visible = false;
            // 
            // cbbxTokuMode
            // 
            cbbxTokuMode.FormattingEnabled = true;
            cbbxTokuMode.Items.AddRange(new object[] { "買い気配", "売り気配" });
            cbbxTokuMode.Location = new Point(708, 15);
            cbbxTokuMode.Name = "cbbxTokuMode";
            cbbxTokuMode.Size = new Size(121, 20);
            cbbxTokuMode.TabIndex = 119;
            cbbxTokuMode.Text = "買い気配";
            // 
            // btnAddStockhist
            // 
            btnAddStockhist.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnAddStockhist.Location = new Point(703, 80);
            btnAddStockhist.Name = "btnAddStockhist";
            btnAddStockhist.Size = new Size(131, 18);
            btnAddStockhist.TabIndex = 118;
            btnAddStockhist.Text = "stockhist-r情報追加";
            btnAddStockhist.UseVisualStyleBackColor = true;
            btnAddStockhist.Click += btnAddStockhist_Click;
            // 
            // tbTokuExclude
            // 
            tbTokuExclude.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbTokuExclude.Location = new Point(159, 116);
            tbTokuExclude.Name = "tbTokuExclude";
            tbTokuExclude.Size = new Size(696, 19);
            tbTokuExclude.TabIndex = 114;
            // 
            // label71
            // 
            label71.AutoSize = true;
            label71.Location = new Point(11, 119);
            label71.Name = "label71";
            label71.Size = new Size(149, 12);
            label71.TabIndex = 115;
            label71.Text = "除外コード（スペースで区切る）";
            // 
            // label70
            // 
            label70.AutoSize = true;
            label70.Location = new Point(383, 15);
            label70.Name = "label70";
            label70.Size = new Size(308, 84);
            label70.TabIndex = 113;
            label70.Text = "・1305-1699コード(ETF)2021-2030は除外\r\n・松井証券開示の値上がり率１～４０位で10%以上を除外\r\n  (10時までは前日、10時以降は当日の正時でのＴＯＰ４０利用)\r\n・買気配が前日比マイナス除外\r\n・ＳＴＯＰ高まで１値幅以内は除外\r\n・買い気配が２５単位以下除外\r\n・終値が高値から３％以上下落を除外";
            // 
            // label69
            // 
            label69.AutoSize = true;
            label69.Location = new Point(11, 38);
            label69.Name = "label69";
            label69.Size = new Size(366, 60);
            label69.TabIndex = 112;
            label69.Text = "特殊モードです。高速化のため、以下の変更を行います。\r\n・注目株の自動収集設定の各々をOFFし、使用不可能にする。\r\n・急騰急落設定および急騰急落チェッカーをOFFし、使用不可能にする。\r\n・自動削除の予算額、時価総額、約定回数、２５日値動きを最も緩く設定。\r\n・毎朝、自動収集リストをクリアする。";
            // 
            // ckbxTokuOnlyMode
            // 
            ckbxTokuOnlyMode.AutoSize = true;
            ckbxTokuOnlyMode.Location = new Point(12, 19);
            ckbxTokuOnlyMode.Name = "ckbxTokuOnlyMode";
            ckbxTokuOnlyMode.Size = new Size(142, 16);
            ckbxTokuOnlyMode.TabIndex = 111;
            ckbxTokuOnlyMode.Text = "特別気配チェッカーモード";
            ckbxTokuOnlyMode.UseVisualStyleBackColor = true;
            ckbxTokuOnlyMode.CheckedChanged += ckbxTokuOnlyMode_CheckedChanged;
            // 
            // gbEmerging
            // 
            gbEmerging.Controls.Add(ckbxNewRegMail);
            gbEmerging.Controls.Add(cbbxEmergePsMagRate);
            gbEmerging.Controls.Add(label74);
            gbEmerging.Controls.Add(label72);
            gbEmerging.Controls.Add(ckbxEmergeGyakuhibu);
            gbEmerging.Controls.Add(lblNumBefore2);
            gbEmerging.Controls.Add(label73);
            gbEmerging.Controls.Add(groupBox7);
            gbEmerging.Controls.Add(cbbxEmergeReport);
            gbEmerging.Controls.Add(label5);
            gbEmerging.Controls.Add(tbEmergeMailSubjectHeader);
            gbEmerging.Controls.Add(nudEmergeNum);
            gbEmerging.Controls.Add(llChecker);
            gbEmerging.Controls.Add(lbEmergeOnlyModeMsg);
            gbEmerging.Controls.Add(cbbxEmergeMailSort);
            gbEmerging.Controls.Add(label68);
            gbEmerging.Controls.Add(nudEmergeNumBefore);
            gbEmerging.Controls.Add(label66);
            gbEmerging.Controls.Add(label65);
            gbEmerging.Controls.Add(label64);
            gbEmerging.Controls.Add(btnEmergeTest);
            gbEmerging.Controls.Add(llKyutou);
            gbEmerging.Controls.Add(ckbxEmergeAlertWin);
            gbEmerging.Controls.Add(ucEmerge6);
            gbEmerging.Controls.Add(ucEmerge5);
            gbEmerging.Controls.Add(ucEmerge4);
            gbEmerging.Controls.Add(ucEmerge3);
            gbEmerging.Controls.Add(ucEmerge2);
            gbEmerging.Controls.Add(ucEmerge1);
            gbEmerging.Controls.Add(ckbxEmergeMail);
            gbEmerging.Controls.Add(ckbxEmergeOnlyMode);
            gbEmerging.Controls.Add(ucEmergeWav);
            gbEmerging.Location = new Point(8, 3);
            gbEmerging.Name = "gbEmerging";
            gbEmerging.Size = new Size(861, 658);
            gbEmerging.TabIndex = 75;
            gbEmerging.TabStop = false;
            gbEmerging.Text = "急騰急落設定  (マウスフォーカスさせホイールで変更可能)";
            // 
            // ckbxNewRegMail
            // 
            ckbxNewRegMail.AutoSize = true;
            ckbxNewRegMail.Location = new Point(13, 514);
            ckbxNewRegMail.Name = "ckbxNewRegMail";
            ckbxNewRegMail.Size = new Size(172, 16);
            ckbxNewRegMail.TabIndex = 118;
            ckbxNewRegMail.Text = "「★★新規登録順配信」メール";
            ckbxNewRegMail.UseVisualStyleBackColor = true;
            ckbxNewRegMail.CheckedChanged += ckbxEmergeMail_CheckedChanged;
            // 
            // cbbxEmergePsMagRate
            // 
            cbbxEmergePsMagRate.FormattingEnabled = true;
            cbbxEmergePsMagRate.Items.AddRange(new object[] { "---", "30%", "50%", "70%", "100%", "150%", "200%", "250%", "300%", "350%", "400%", "500%", "700%", "1000%", "1500%", "2000%" });
            cbbxEmergePsMagRate.Location = new Point(318, 218);
            cbbxEmergePsMagRate.MaxDropDownItems = 55;
            cbbxEmergePsMagRate.Name = "cbbxEmergePsMagRate";
            cbbxEmergePsMagRate.Size = new Size(74, 20);
            cbbxEmergePsMagRate.TabIndex = 114;
            cbbxEmergePsMagRate.Text = "---";
            cbbxEmergePsMagRate.SelectedIndexChanged += cbbxEmergePs_SelectedIndexChanged;
            // 
            // label74
            // 
            label74.AutoSize = true;
            label74.Location = new Point(398, 223);
            label74.Name = "label74";
            label74.Size = new Size(297, 12);
            label74.TabIndex = 116;
            label74.Text = "到達（25日平均が300単位以下のみ。午後は％値を１．２倍）";
            // 
            // label72
            // 
            label72.AutoSize = true;
            label72.Location = new Point(185, 223);
            label72.Name = "label72";
            label72.Size = new Size(133, 12);
            label72.TabIndex = 115;
            label72.Text = "⑥現出来高が25日平均の";
            // 
            // ckbxEmergeGyakuhibu
            // 
            ckbxEmergeGyakuhibu.AutoSize = true;
            ckbxEmergeGyakuhibu.Location = new Point(13, 220);
            ckbxEmergeGyakuhibu.Name = "ckbxEmergeGyakuhibu";
            ckbxEmergeGyakuhibu.Size = new Size(114, 16);
            ckbxEmergeGyakuhibu.TabIndex = 113;
            ckbxEmergeGyakuhibu.Text = "逆日歩銘柄に限る";
            ckbxEmergeGyakuhibu.UseVisualStyleBackColor = true;
            ckbxEmergeGyakuhibu.CheckedChanged += ckbxEmergeGyakuhibu_CheckedChanged;
            // 
            // lblNumBefore2
            // 
            lblNumBefore2.AutoSize = true;
            lblNumBefore2.Location = new Point(437, 33);
            lblNumBefore2.Name = "lblNumBefore2";
            lblNumBefore2.Size = new Size(98, 12);
            lblNumBefore2.TabIndex = 112;
            lblNumBefore2.Text = "↓3回前の監視より";
            // 
            // label73
            // 
            label73.AutoSize = true;
            label73.Location = new Point(757, 212);
            label73.Name = "label73";
            label73.Size = new Size(65, 24);
            label73.TabIndex = 111;
            label73.Text = "↑一日一度\r\n   のみ通知";
            // 
            // groupBox7
            // 
            groupBox7.Controls.Add(nudEmergeLowerMCUpDnPlus);
            groupBox7.Controls.Add(nudEmergeUpperMCUpDnMinus);
            groupBox7.Controls.Add(nudEmergeUpperMC);
            groupBox7.Controls.Add(nudEmergeUpperMCStartMinus);
            groupBox7.Controls.Add(nudEmergeUpperMCCurMinus);
            groupBox7.Controls.Add(nudEmergeLowerMCCurPlus);
            groupBox7.Controls.Add(nudEmergeLowerMC);
            groupBox7.Controls.Add(nudEmergeLowerMCStartPlus);
            groupBox7.Controls.Add(label7);
            groupBox7.Controls.Add(nudEmergeYestPriceCurPlus);
            groupBox7.Controls.Add(nudEmergeYestPriceStartPlus);
            groupBox7.Controls.Add(nudEmergeYestPrice);
            groupBox7.Controls.Add(label28);
            groupBox7.Controls.Add(label22);
            groupBox7.Location = new Point(13, 265);
            groupBox7.Name = "groupBox7";
            groupBox7.Size = new Size(837, 188);
            groupBox7.TabIndex = 110;
            groupBox7.TabStop = false;
            groupBox7.Text = "時価総額・株価別設定（設定によってGU値下限が値幅制限を超えたり0%を下回ったり等、有り得ない条件となるので、上級者のみ設定して下さい）";
            // 
            // nudEmergeLowerMCUpDnPlus
            // 
            nudEmergeLowerMCUpDnPlus.DecimalPlaces = 1;
            nudEmergeLowerMCUpDnPlus.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            nudEmergeLowerMCUpDnPlus.Location = new Point(706, 101);
            nudEmergeLowerMCUpDnPlus.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            nudEmergeLowerMCUpDnPlus.Name = "nudEmergeLowerMCUpDnPlus";
            nudEmergeLowerMCUpDnPlus.Size = new Size(45, 19);
            nudEmergeLowerMCUpDnPlus.TabIndex = 111;
            // 
            // nudEmergeUpperMCUpDnMinus
            // 
            nudEmergeUpperMCUpDnMinus.DecimalPlaces = 1;
            nudEmergeUpperMCUpDnMinus.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            nudEmergeUpperMCUpDnMinus.Location = new Point(741, 40);
            nudEmergeUpperMCUpDnMinus.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            nudEmergeUpperMCUpDnMinus.Name = "nudEmergeUpperMCUpDnMinus";
            nudEmergeUpperMCUpDnMinus.Size = new Size(45, 19);
            nudEmergeUpperMCUpDnMinus.TabIndex = 110;
            // 
            // nudEmergeUpperMC
            // 
            nudEmergeUpperMC.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            nudEmergeUpperMC.Location = new Point(70, 16);
            nudEmergeUpperMC.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            nudEmergeUpperMC.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            nudEmergeUpperMC.Name = "nudEmergeUpperMC";
            nudEmergeUpperMC.Size = new Size(56, 19);
            nudEmergeUpperMC.TabIndex = 99;
            nudEmergeUpperMC.Value = new decimal(new int[] { 500, 0, 0, 0 });
            // 
            // nudEmergeUpperMCStartMinus
            // 
            nudEmergeUpperMCStartMinus.Location = new Point(239, 40);
            nudEmergeUpperMCStartMinus.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            nudEmergeUpperMCStartMinus.Name = "nudEmergeUpperMCStartMinus";
            nudEmergeUpperMCStartMinus.Size = new Size(45, 19);
            nudEmergeUpperMCStartMinus.TabIndex = 100;
            // 
            // nudEmergeUpperMCCurMinus
            // 
            nudEmergeUpperMCCurMinus.Location = new Point(527, 40);
            nudEmergeUpperMCCurMinus.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            nudEmergeUpperMCCurMinus.Name = "nudEmergeUpperMCCurMinus";
            nudEmergeUpperMCCurMinus.Size = new Size(45, 19);
            nudEmergeUpperMCCurMinus.TabIndex = 101;
            // 
            // nudEmergeLowerMCCurPlus
            // 
            nudEmergeLowerMCCurPlus.Location = new Point(505, 101);
            nudEmergeLowerMCCurPlus.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            nudEmergeLowerMCCurPlus.Name = "nudEmergeLowerMCCurPlus";
            nudEmergeLowerMCCurPlus.Size = new Size(45, 19);
            nudEmergeLowerMCCurPlus.TabIndex = 105;
            // 
            // nudEmergeLowerMC
            // 
            nudEmergeLowerMC.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            nudEmergeLowerMC.Location = new Point(70, 77);
            nudEmergeLowerMC.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            nudEmergeLowerMC.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            nudEmergeLowerMC.Name = "nudEmergeLowerMC";
            nudEmergeLowerMC.Size = new Size(56, 19);
            nudEmergeLowerMC.TabIndex = 103;
            nudEmergeLowerMC.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // nudEmergeLowerMCStartPlus
            // 
            nudEmergeLowerMCStartPlus.Location = new Point(229, 101);
            nudEmergeLowerMCStartPlus.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            nudEmergeLowerMCStartPlus.Name = "nudEmergeLowerMCStartPlus";
            nudEmergeLowerMCStartPlus.Size = new Size(45, 19);
            nudEmergeLowerMCStartPlus.TabIndex = 104;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(15, 21);
            label7.Name = "label7";
            label7.Size = new Size(806, 36);
            label7.TabIndex = 98;
            label7.Text = "時価総額                億以上について、\r\n\r\n始値①が前日比の場合に指定値％をマイナス             し、現値②が前日比の場合に指定値％をマイナス             し、前回③④指定値％をマイナス              する。";
            // 
            // nudEmergeYestPriceCurPlus
            // 
            nudEmergeYestPriceCurPlus.Location = new Point(553, 161);
            nudEmergeYestPriceCurPlus.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            nudEmergeYestPriceCurPlus.Name = "nudEmergeYestPriceCurPlus";
            nudEmergeYestPriceCurPlus.Size = new Size(45, 19);
            nudEmergeYestPriceCurPlus.TabIndex = 109;
            // 
            // nudEmergeYestPriceStartPlus
            // 
            nudEmergeYestPriceStartPlus.Location = new Point(252, 161);
            nudEmergeYestPriceStartPlus.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            nudEmergeYestPriceStartPlus.Name = "nudEmergeYestPriceStartPlus";
            nudEmergeYestPriceStartPlus.Size = new Size(45, 19);
            nudEmergeYestPriceStartPlus.TabIndex = 108;
            // 
            // nudEmergeYestPrice
            // 
            nudEmergeYestPrice.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            nudEmergeYestPrice.Location = new Point(79, 136);
            nudEmergeYestPrice.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            nudEmergeYestPrice.Minimum = new decimal(new int[] { 10, 0, 0, 0 });
            nudEmergeYestPrice.Name = "nudEmergeYestPrice";
            nudEmergeYestPrice.Size = new Size(56, 19);
            nudEmergeYestPrice.TabIndex = 107;
            nudEmergeYestPrice.Value = new decimal(new int[] { 200, 0, 0, 0 });
            // 
            // label28
            // 
            label28.AutoSize = true;
            label28.Location = new Point(15, 141);
            label28.Name = "label28";
            label28.Size = new Size(617, 36);
            label28.TabIndex = 106;
            label28.Text = "直近終値が                円未満について、\r\n\r\n始値条件①が前日比の場合に指定値％をプラス             し、現値条件②が前日比の場合に指定値％をプラス             する。\r\n";
            // 
            // label22
            // 
            label22.AutoSize = true;
            label22.Location = new Point(15, 81);
            label22.Name = "label22";
            label22.Size = new Size(773, 48);
            label22.TabIndex = 102;
            label22.Text = "時価総額                億以下について、\r\n\r\n始値①が前日比の場合に指定値％をプラス             し、現値②が前日比の場合に指定値％をプラス             し、前回③④指定値％をプラス              する。\r\n\r\n";
            // 
            // cbbxEmergeReport
            // 
            cbbxEmergeReport.FormattingEnabled = true;
            cbbxEmergeReport.Items.AddRange(new object[] { "シンプル（最高速）", "シンプル（最高速）＋２チャート", "３チャート", "５チャート＋ニュース情報（遅い）" });
            cbbxEmergeReport.Location = new Point(83, 486);
            cbbxEmergeReport.MaxDropDownItems = 55;
            cbbxEmergeReport.Name = "cbbxEmergeReport";
            cbbxEmergeReport.Size = new Size(227, 20);
            cbbxEmergeReport.TabIndex = 87;
            cbbxEmergeReport.Text = "シンプル（最高速）＋２チャート";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(106, 17);
            label5.Name = "label5";
            label5.Size = new Size(629, 12);
            label5.TabIndex = 97;
            label5.Text = "①始値条件                                ②現値条件                     ③前々回条件        ④前回条件                 ⑤高低条件";
            // 
            // tbEmergeMailSubjectHeader
            // 
            tbEmergeMailSubjectHeader.Enabled = false;
            tbEmergeMailSubjectHeader.Location = new Point(518, 511);
            tbEmergeMailSubjectHeader.Name = "tbEmergeMailSubjectHeader";
            tbEmergeMailSubjectHeader.Size = new Size(122, 19);
            tbEmergeMailSubjectHeader.TabIndex = 96;
            // 
            // nudEmergeNum
            // 
            nudEmergeNum.Location = new Point(574, 486);
            nudEmergeNum.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            nudEmergeNum.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            nudEmergeNum.Name = "nudEmergeNum";
            nudEmergeNum.Size = new Size(49, 19);
            nudEmergeNum.TabIndex = 89;
            nudEmergeNum.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // llChecker
            // 
            llChecker.AutoSize = true;
            llChecker.Location = new Point(121, 560);
            llChecker.Name = "llChecker";
            llChecker.Size = new Size(33, 12);
            llChecker.TabIndex = 80;
            llChecker.TabStop = true;
            llChecker.Text = "HELP";
            llChecker.LinkClicked += llChecker_LinkClicked;
            // 
            // lbEmergeOnlyModeMsg
            // 
            lbEmergeOnlyModeMsg.AutoSize = true;
            lbEmergeOnlyModeMsg.Location = new Point(160, 542);
            lbEmergeOnlyModeMsg.Name = "lbEmergeOnlyModeMsg";
            lbEmergeOnlyModeMsg.Size = new Size(561, 108);
            lbEmergeOnlyModeMsg.TabIndex = 95;
            lbEmergeOnlyModeMsg.Text = resources.GetString("lbEmergeOnlyModeMsg.Text");
            // 
            // cbbxEmergeMailSort
            // 
            cbbxEmergeMailSort.FormattingEnabled = true;
            cbbxEmergeMailSort.Items.AddRange(new object[] { "X回前の監視からの値上がり率", "前日比", "今日の出現回数の小さい順", "X回前の監視からの値下がり率" });
            cbbxEmergeMailSort.Location = new Point(351, 486);
            cbbxEmergeMailSort.MaxDropDownItems = 55;
            cbbxEmergeMailSort.Name = "cbbxEmergeMailSort";
            cbbxEmergeMailSort.Size = new Size(187, 20);
            cbbxEmergeMailSort.TabIndex = 93;
            cbbxEmergeMailSort.Text = "Ｘ回前の監視からの値上がり率";
            // 
            // label68
            // 
            label68.AutoSize = true;
            label68.Location = new Point(316, 490);
            label68.Name = "label68";
            label68.Size = new Size(35, 12);
            label68.TabIndex = 94;
            label68.Text = "順序：";
            // 
            // nudEmergeNumBefore
            // 
            nudEmergeNumBefore.Location = new Point(552, 30);
            nudEmergeNumBefore.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            nudEmergeNumBefore.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudEmergeNumBefore.Name = "nudEmergeNumBefore";
            nudEmergeNumBefore.Size = new Size(40, 19);
            nudEmergeNumBefore.TabIndex = 91;
            nudEmergeNumBefore.Value = new decimal(new int[] { 1, 0, 0, 0 });
            nudEmergeNumBefore.ValueChanged += nudEmergeNumBefore_ValueChanged;
            // 
            // label66
            // 
            label66.AutoSize = true;
            label66.Location = new Point(540, 33);
            label66.Name = "label66";
            label66.Size = new Size(132, 12);
            label66.TabIndex = 92;
            label66.Text = "↓          回前の監視より";
            // 
            // label65
            // 
            label65.AutoSize = true;
            label65.Location = new Point(544, 490);
            label65.Name = "label65";
            label65.Size = new Size(275, 12);
            label65.TabIndex = 90;
            label65.Text = "今日               回の連続したシグナルまでレポートする。";
            // 
            // label64
            // 
            label64.AutoSize = true;
            label64.Location = new Point(10, 490);
            label64.Name = "label64";
            label64.Size = new Size(74, 12);
            label64.TabIndex = 88;
            label64.Text = "レポートタイプ：";
            // 
            // btnEmergeTest
            // 
            btnEmergeTest.Location = new Point(777, 51);
            btnEmergeTest.Name = "btnEmergeTest";
            btnEmergeTest.Size = new Size(76, 23);
            btnEmergeTest.TabIndex = 58;
            btnEmergeTest.Text = "検出テスト";
            btnEmergeTest.UseVisualStyleBackColor = true;
            btnEmergeTest.Click += btnEmergeTest_Click;
            // 
            // llKyutou
            // 
            llKyutou.AutoSize = true;
            llKyutou.Location = new Point(795, 31);
            llKyutou.Name = "llKyutou";
            llKyutou.Size = new Size(33, 12);
            llKyutou.TabIndex = 79;
            llKyutou.TabStop = true;
            llKyutou.Text = "HELP";
            llKyutou.LinkClicked += llKyutou_LinkClicked;
            // 
            // ckbxEmergeAlertWin
            // 
            ckbxEmergeAlertWin.AutoSize = true;
            ckbxEmergeAlertWin.Checked = true;
            ckbxEmergeAlertWin.CheckState = CheckState.Checked;
            ckbxEmergeAlertWin.Location = new Point(12, 464);
            ckbxEmergeAlertWin.Name = "ckbxEmergeAlertWin";
            ckbxEmergeAlertWin.Size = new Size(168, 16);
            ckbxEmergeAlertWin.TabIndex = 86;
            ckbxEmergeAlertWin.Text = "検出を、通知ウインドウで通知";
            ckbxEmergeAlertWin.UseVisualStyleBackColor = true;
            // 
            // ucEmerge6
            // 
            ucEmerge6.Location = new Point(6, 186);
            ucEmerge6.Name = "ucEmerge6";
            ucEmerge6.Size = new Size(790, 27);
            ucEmerge6.TabIndex = 85;
            // 
            // ucEmerge5
            // 
            ucEmerge5.Location = new Point(6, 159);
            ucEmerge5.Name = "ucEmerge5";
            ucEmerge5.Size = new Size(790, 27);
            ucEmerge5.TabIndex = 84;
            // 
            // ucEmerge4
            // 
            ucEmerge4.Location = new Point(6, 132);
            ucEmerge4.Name = "ucEmerge4";
            ucEmerge4.Size = new Size(790, 27);
            ucEmerge4.TabIndex = 83;
            // 
            // ucEmerge3
            // 
            ucEmerge3.Location = new Point(6, 104);
            ucEmerge3.Name = "ucEmerge3";
            ucEmerge3.Size = new Size(790, 27);
            ucEmerge3.TabIndex = 82;
            // 
            // ucEmerge2
            // 
            ucEmerge2.Location = new Point(6, 77);
            ucEmerge2.Name = "ucEmerge2";
            ucEmerge2.Size = new Size(789, 27);
            ucEmerge2.TabIndex = 81;
            // 
            // ucEmerge1
            // 
            ucEmerge1.Location = new Point(6, 48);
            ucEmerge1.Name = "ucEmerge1";
            ucEmerge1.Size = new Size(789, 27);
            ucEmerge1.TabIndex = 0;
            // 
            // ckbxEmergeMail
            // 
            ckbxEmergeMail.AutoSize = true;
            ckbxEmergeMail.Location = new Point(191, 514);
            ckbxEmergeMail.Name = "ckbxEmergeMail";
            ckbxEmergeMail.Size = new Size(327, 16);
            ckbxEmergeMail.TabIndex = 80;
            ckbxEmergeMail.Text = "「★★急騰急落配信」メール送信   …… メールタイトルの先頭：";
            ckbxEmergeMail.UseVisualStyleBackColor = true;
            ckbxEmergeMail.CheckedChanged += ckbxEmergeMail_CheckedChanged;
            // 
            // ckbxEmergeOnlyMode
            // 
            ckbxEmergeOnlyMode.AutoSize = true;
            ckbxEmergeOnlyMode.Location = new Point(12, 541);
            ckbxEmergeOnlyMode.Name = "ckbxEmergeOnlyMode";
            ckbxEmergeOnlyMode.Size = new Size(142, 16);
            ckbxEmergeOnlyMode.TabIndex = 76;
            ckbxEmergeOnlyMode.Text = "急騰急落チェッカーモード";
            ckbxEmergeOnlyMode.UseVisualStyleBackColor = true;
            ckbxEmergeOnlyMode.CheckedChanged += ckbxEmergeOnlyMode_CheckedChanged;
            // 
            // ucEmergeWav
            // 
            ucEmergeWav.Location = new Point(186, 460);
            ucEmergeWav.Name = "ucEmergeWav";
            ucEmergeWav.Size = new Size(648, 28);
            ucEmergeWav.TabIndex = 117;
            // 
            // tabPage5
            // 
            tabPage5.AutoScroll = true;
            tabPage5.BackColor = System.Drawing.Color.Transparent;
            tabPage5.Controls.Add(ckbxAltViewerPrimary);
            tabPage5.Controls.Add(tbAltViewerParam);
            tabPage5.Controls.Add(label77);
            tabPage5.Controls.Add(tbAltViewerPath);
            tabPage5.Controls.Add(groupBox8);
            tabPage5.Controls.Add(llMatsui);
            tabPage5.Controls.Add(groupBox5);
            tabPage5.Controls.Add(groupBox3);
            tabPage5.Controls.Add(groupBox1);
            tabPage5.Controls.Add(pictureBox1);
            tabPage5.Controls.Add(tbMatsuiMyCode);
            tabPage5.Controls.Add(label2);
            tabPage5.Location = new Point(4, 22);
            tabPage5.Name = "tabPage5";
            tabPage5.Size = new Size(899, 767);
            tabPage5.TabIndex = 4;
            tabPage5.Text = "設定";
            tabPage5.UseVisualStyleBackColor = true;
            // 
            // ckbxAltViewerPrimary
            // 
            ckbxAltViewerPrimary.AutoSize = true;
            ckbxAltViewerPrimary.Location = new Point(716, 732);
            ckbxAltViewerPrimary.Name = "ckbxAltViewerPrimary";
            ckbxAltViewerPrimary.Size = new Size(106, 16);
            ckbxAltViewerPrimary.TabIndex = 84;
            ckbxAltViewerPrimary.Text = "Altの意味を逆転";
            ckbxAltViewerPrimary.UseVisualStyleBackColor = true;
            ckbxAltViewerPrimary.CheckedChanged += ckbxAltViewerPrimary_CheckedChanged;
            // 
            // tbAltViewerParam
            // 
            tbAltViewerParam.AllowDrop = true;
            tbAltViewerParam.Location = new Point(597, 730);
            tbAltViewerParam.Name = "tbAltViewerParam";
            tbAltViewerParam.Size = new Size(109, 19);
            tbAltViewerParam.TabIndex = 69;
            // 
            // label77
            // 
            label77.AutoSize = true;
            label77.Location = new Point(15, 715);
            label77.Name = "label77";
            label77.Size = new Size(620, 12);
            label77.TabIndex = 68;
            label77.Text = "監視リスト、Web抽出の▼▲を、Altキー＋クリックで起動する外部ソフトのPath(D&Dでも設定可)：                                  引数：";
            // 
            // tbAltViewerPath
            // 
            tbAltViewerPath.AllowDrop = true;
            tbAltViewerPath.Location = new Point(17, 730);
            tbAltViewerPath.Name = "tbAltViewerPath";
            tbAltViewerPath.Size = new Size(574, 19);
            tbAltViewerPath.TabIndex = 67;
            tbAltViewerPath.TextChanged += tbAltViewerPath_TextChanged;
            tbAltViewerPath.DragDrop += tbAltViewerPath_DragDrop;
            tbAltViewerPath.DragEnter += tbAltViewerPath_DragEnter;
            // 
            // groupBox8
            // 
            groupBox8.Controls.Add(cbbxDelListTarget);
            groupBox8.Controls.Add(btnDelList);
            groupBox8.Location = new Point(10, 660);
            groupBox8.Name = "groupBox8";
            groupBox8.Size = new Size(648, 44);
            groupBox8.TabIndex = 66;
            groupBox8.TabStop = false;
            groupBox8.Text = "メンテナンス";
            // 
            // cbbxDelListTarget
            // 
            cbbxDelListTarget.FormattingEnabled = true;
            cbbxDelListTarget.Items.AddRange(new object[] { "", "マイリストの指値・チェック銘柄・コメント有以外の全銘柄", "マイリストの指値・チェック銘柄以外の全銘柄", "マイリストの全銘柄", "自動収集リストの指値・チェック銘柄・コメント有以外の全銘柄", "自動収集リストの指値・チェック銘柄以外の全銘柄", "自動収集リストの全銘柄" });
            cbbxDelListTarget.Location = new Point(20, 16);
            cbbxDelListTarget.Name = "cbbxDelListTarget";
            cbbxDelListTarget.Size = new Size(452, 20);
            cbbxDelListTarget.TabIndex = 86;
            // 
            // btnDelList
            // 
            btnDelList.Location = new Point(478, 13);
            btnDelList.Name = "btnDelList";
            btnDelList.Size = new Size(157, 23);
            btnDelList.TabIndex = 85;
            btnDelList.Text = "監視リスト削除実行";
            btnDelList.UseVisualStyleBackColor = true;
            btnDelList.Click += btnDelList_Click;
            // 
            // llMatsui
            // 
            llMatsui.AutoSize = true;
            llMatsui.Location = new Point(15, 200);
            llMatsui.Name = "llMatsui";
            llMatsui.Size = new Size(53, 12);
            llMatsui.TabIndex = 28;
            llMatsui.TabStop = true;
            llMatsui.Text = "松井証券";
            llMatsui.LinkClicked += llMatsui_LinkClicked;
            // 
            // groupBox5
            // 
            groupBox5.Controls.Add(llSelMemo);
            groupBox5.Controls.Add(nudChangeWaitFormY);
            groupBox5.Controls.Add(nudChangeWaitFormX);
            groupBox5.Controls.Add(label75);
            groupBox5.Controls.Add(ckbxChangeWaitFormPos);
            groupBox5.Controls.Add(label27);
            groupBox5.Controls.Add(tbStockSelection);
            groupBox5.Location = new Point(677, 198);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new Size(192, 506);
            groupBox5.TabIndex = 65;
            groupBox5.TabStop = false;
            groupBox5.Text = "設定";
            // 
            // llSelMemo
            // 
            llSelMemo.AutoSize = true;
            llSelMemo.Location = new Point(122, 90);
            llSelMemo.Name = "llSelMemo";
            llSelMemo.Size = new Size(33, 12);
            llSelMemo.TabIndex = 103;
            llSelMemo.TabStop = true;
            llSelMemo.Text = "HELP";
            llSelMemo.LinkClicked += llSelMemo_LinkClicked;
            // 
            // nudChangeWaitFormY
            // 
            nudChangeWaitFormY.Enabled = false;
            nudChangeWaitFormY.Location = new Point(107, 52);
            nudChangeWaitFormY.Maximum = new decimal(new int[] { 3000, 0, 0, 0 });
            nudChangeWaitFormY.Minimum = new decimal(new int[] { 300, 0, 0, int.MinValue });
            nudChangeWaitFormY.Name = "nudChangeWaitFormY";
            nudChangeWaitFormY.Size = new Size(69, 19);
            nudChangeWaitFormY.TabIndex = 102;
            // 
            // nudChangeWaitFormX
            // 
            nudChangeWaitFormX.Enabled = false;
            nudChangeWaitFormX.Location = new Point(25, 52);
            nudChangeWaitFormX.Maximum = new decimal(new int[] { 3000, 0, 0, 0 });
            nudChangeWaitFormX.Minimum = new decimal(new int[] { 300, 0, 0, int.MinValue });
            nudChangeWaitFormX.Name = "nudChangeWaitFormX";
            nudChangeWaitFormX.Size = new Size(65, 19);
            nudChangeWaitFormX.TabIndex = 101;
            // 
            // label75
            // 
            label75.AutoSize = true;
            label75.Location = new Point(11, 56);
            label75.Name = "label75";
            label75.Size = new Size(95, 12);
            label75.TabIndex = 103;
            label75.Text = "X                   Y";
            // 
            // ckbxChangeWaitFormPos
            // 
            ckbxChangeWaitFormPos.AutoSize = true;
            ckbxChangeWaitFormPos.Location = new Point(17, 18);
            ckbxChangeWaitFormPos.Name = "ckbxChangeWaitFormPos";
            ckbxChangeWaitFormPos.Size = new Size(156, 28);
            ckbxChangeWaitFormPos.TabIndex = 83;
            ckbxChangeWaitFormPos.Text = "お待ちくださいパネルを\r\nデスクトップ指定位置に出力";
            ckbxChangeWaitFormPos.UseVisualStyleBackColor = true;
            ckbxChangeWaitFormPos.CheckedChanged += ckbxChangeWaitFormPos_CheckedChanged;
            // 
            // label27
            // 
            label27.AutoSize = true;
            label27.Location = new Point(15, 92);
            label27.Name = "label27";
            label27.Size = new Size(150, 36);
            label27.TabIndex = 22;
            label27.Text = "「選択メモ」の選択肢\r\n※最後に青、黄、赤を付けると\r\n   その色になります。";
            // 
            // tbStockSelection
            // 
            tbStockSelection.Location = new Point(6, 131);
            tbStockSelection.Multiline = true;
            tbStockSelection.Name = "tbStockSelection";
            tbStockSelection.ScrollBars = ScrollBars.Both;
            tbStockSelection.Size = new Size(180, 361);
            tbStockSelection.TabIndex = 1;
            tbStockSelection.WordWrap = false;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(llSendMail);
            groupBox3.Controls.Add(ckbxTekijiMail);
            groupBox3.Controls.Add(llRemote);
            groupBox3.Controls.Add(llMailHelp);
            groupBox3.Controls.Add(ckbxSimpleMail);
            groupBox3.Controls.Add(ckbxIncludeAllofMylist);
            groupBox3.Controls.Add(btnEmailTestRecv);
            groupBox3.Controls.Add(label6);
            groupBox3.Controls.Add(btnEmailTestSend);
            groupBox3.Controls.Add(btnEmailSetting);
            groupBox3.Controls.Add(ckbxDoEmail);
            groupBox3.Location = new Point(10, 467);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(648, 189);
            groupBox3.TabIndex = 26;
            groupBox3.TabStop = false;
            groupBox3.Text = "メール設定";
            // 
            // llSendMail
            // 
            llSendMail.AutoSize = true;
            llSendMail.Location = new Point(587, 45);
            llSendMail.Name = "llSendMail";
            llSendMail.Size = new Size(33, 12);
            llSendMail.TabIndex = 83;
            llSendMail.TabStop = true;
            llSendMail.Text = "HELP";
            llSendMail.LinkClicked += llSendMail_LinkClicked;
            // 
            // ckbxTekijiMail
            // 
            ckbxTekijiMail.AutoSize = true;
            ckbxTekijiMail.Location = new Point(36, 169);
            ckbxTekijiMail.Name = "ckbxTekijiMail";
            ckbxTekijiMail.Size = new Size(244, 16);
            ckbxTekijiMail.TabIndex = 82;
            ckbxTekijiMail.Text = "「☆☆適時開示情報配信」メールを送信する。";
            ckbxTekijiMail.UseVisualStyleBackColor = true;
            ckbxTekijiMail.CheckedChanged += ckbxMailType_CheckedChanged;
            // 
            // llRemote
            // 
            llRemote.AutoSize = true;
            llRemote.Location = new Point(463, 108);
            llRemote.Name = "llRemote";
            llRemote.Size = new Size(33, 12);
            llRemote.TabIndex = 80;
            llRemote.TabStop = true;
            llRemote.Text = "HELP";
            llRemote.LinkClicked += llRemote_LinkClicked;
            // 
            // llMailHelp
            // 
            llMailHelp.AutoSize = true;
            llMailHelp.Location = new Point(101, 22);
            llMailHelp.Name = "llMailHelp";
            llMailHelp.Size = new Size(33, 12);
            llMailHelp.TabIndex = 78;
            llMailHelp.TabStop = true;
            llMailHelp.Text = "HELP";
            llMailHelp.LinkClicked += llMailHelp_LinkClicked;
            // 
            // ckbxSimpleMail
            // 
            ckbxSimpleMail.AutoSize = true;
            ckbxSimpleMail.Checked = true;
            ckbxSimpleMail.CheckState = CheckState.Checked;
            ckbxSimpleMail.Location = new Point(66, 124);
            ckbxSimpleMail.Name = "ckbxSimpleMail";
            ckbxSimpleMail.Size = new Size(569, 16);
            ckbxSimpleMail.TabIndex = 66;
            ckbxSimpleMail.Text = "「シグナル定期配信」メール、「指値到達度の定期配信」メールについて前場、後場の最初以外は、簡易情報とする。";
            ckbxSimpleMail.UseVisualStyleBackColor = true;
            // 
            // ckbxIncludeAllofMylist
            // 
            ckbxIncludeAllofMylist.AutoSize = true;
            ckbxIncludeAllofMylist.Location = new Point(66, 143);
            ckbxIncludeAllofMylist.Name = "ckbxIncludeAllofMylist";
            ckbxIncludeAllofMylist.Size = new Size(556, 16);
            ckbxIncludeAllofMylist.TabIndex = 65;
            ckbxIncludeAllofMylist.Text = "マイリストの「指値到達度の定期配信」メールに、指値指定やチェックしている銘柄だけでなく、全ての銘柄を加える。";
            ckbxIncludeAllofMylist.UseVisualStyleBackColor = true;
            ckbxIncludeAllofMylist.CheckedChanged += ckbxIncludeAllofMylist_CheckedChanged;
            // 
            // btnEmailTestRecv
            // 
            btnEmailTestRecv.Location = new Point(229, 17);
            btnEmailTestRecv.Name = "btnEmailTestRecv";
            btnEmailTestRecv.Size = new Size(75, 23);
            btnEmailTestRecv.TabIndex = 63;
            btnEmailTestRecv.Text = "テスト受信";
            btnEmailTestRecv.UseVisualStyleBackColor = false;
            btnEmailTestRecv.Click += btnEmailTestRecv_Click;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(53, 72);
            label6.Name = "label6";
            label6.Size = new Size(425, 48);
            label6.TabIndex = 39;
            label6.Text = "30分間隔で「☆シグナル定期配信」メール、「★指値到達度の定期配信」メールをします。\r\n送信時刻は9：03と9：15、それ以降は15時まで30分間隔です。\r\n指値到達度が1%を切ると、上記時間によらず、「★★速報配信」メールを行います。\r\nメール設定で受信設定を行うと、リモートコマンドメールを受信することが出来ます。";
            // 
            // btnEmailTestSend
            // 
            btnEmailTestSend.Location = new Point(148, 17);
            btnEmailTestSend.Name = "btnEmailTestSend";
            btnEmailTestSend.Size = new Size(75, 23);
            btnEmailTestSend.TabIndex = 61;
            btnEmailTestSend.Text = "テスト送信";
            btnEmailTestSend.UseVisualStyleBackColor = false;
            btnEmailTestSend.Click += btnEmailTestSend_Click;
            // 
            // btnEmailSetting
            // 
            btnEmailSetting.Location = new Point(20, 17);
            btnEmailSetting.Name = "btnEmailSetting";
            btnEmailSetting.Size = new Size(75, 23);
            btnEmailSetting.TabIndex = 60;
            btnEmailSetting.Text = "メール設定";
            btnEmailSetting.UseVisualStyleBackColor = false;
            btnEmailSetting.Click += btnEmailSetting_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(nudAutoDeleteDays);
            groupBox1.Controls.Add(label21);
            groupBox1.Controls.Add(ckbxUseKabutanTech);
            groupBox1.Controls.Add(llSite);
            groupBox1.Controls.Add(ckbxUseKabutanNensyo);
            groupBox1.Controls.Add(ckbxUseKabutan);
            groupBox1.Controls.Add(ckbxAutoStart);
            groupBox1.Controls.Add(ckbxUseOsoru);
            groupBox1.Controls.Add(ckbxUseMatsui);
            groupBox1.Location = new Point(10, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(858, 189);
            groupBox1.TabIndex = 24;
            groupBox1.TabStop = false;
            groupBox1.Text = "注目株の自動収集";
            // 
            // nudAutoDeleteDays
            // 
            nudAutoDeleteDays.Location = new Point(100, 161);
            nudAutoDeleteDays.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            nudAutoDeleteDays.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            nudAutoDeleteDays.Name = "nudAutoDeleteDays";
            nudAutoDeleteDays.Size = new Size(48, 19);
            nudAutoDeleteDays.TabIndex = 102;
            nudAutoDeleteDays.Value = new decimal(new int[] { 7, 0, 0, 0 });
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Location = new Point(19, 165);
            label21.Name = "label21";
            label21.Size = new Size(384, 12);
            label21.TabIndex = 85;
            label21.Text = "最後の収集から              営業日たったとき、自動収集された銘柄を消去する。";
            // 
            // ckbxUseKabutanTech
            // 
            ckbxUseKabutanTech.AutoSize = true;
            ckbxUseKabutanTech.Checked = true;
            ckbxUseKabutanTech.CheckState = CheckState.Checked;
            ckbxUseKabutanTech.Location = new Point(20, 73);
            ckbxUseKabutanTech.Name = "ckbxUseKabutanTech";
            ckbxUseKabutanTech.Size = new Size(671, 16);
            ckbxUseKabutanTech.TabIndex = 80;
            ckbxUseKabutanTech.Text = "株探サイト（【朝刊】ニュース銘柄、本日のサプライズ決算）、FISCO、東証日々公表銘柄、増し担保規制解除への道のデータを利用する。";
            ckbxUseKabutanTech.UseVisualStyleBackColor = true;
            ckbxUseKabutanTech.CheckedChanged += ckbxUseSite_CheckedChanged;
            // 
            // llSite
            // 
            llSite.AutoSize = true;
            llSite.Location = new Point(807, 15);
            llSite.Name = "llSite";
            llSite.Size = new Size(33, 12);
            llSite.TabIndex = 79;
            llSite.TabStop = true;
            llSite.Text = "HELP";
            llSite.LinkClicked += llSite_LinkClicked;
            // 
            // ckbxUseKabutanNensyo
            // 
            ckbxUseKabutanNensyo.AutoSize = true;
            ckbxUseKabutanNensyo.Checked = true;
            ckbxUseKabutanNensyo.CheckState = CheckState.Checked;
            ckbxUseKabutanNensyo.Location = new Point(20, 117);
            ckbxUseKabutanNensyo.Name = "ckbxUseKabutanNensyo";
            ckbxUseKabutanNensyo.Size = new Size(476, 16);
            ckbxUseKabutanNensyo.TabIndex = 27;
            ckbxUseKabutanNensyo.Text = "株探サイトの年初来高値、安値データも利用する（年始直後は銘柄が多すぎるためOFFを推奨）";
            ckbxUseKabutanNensyo.UseVisualStyleBackColor = true;
            ckbxUseKabutanNensyo.CheckedChanged += ckbxUseSite_CheckedChanged;
            // 
            // ckbxUseKabutan
            // 
            ckbxUseKabutan.AutoSize = true;
            ckbxUseKabutan.Checked = true;
            ckbxUseKabutan.CheckState = CheckState.Checked;
            ckbxUseKabutan.Location = new Point(20, 95);
            ckbxUseKabutan.Name = "ckbxUseKabutan";
            ckbxUseKabutan.Size = new Size(802, 16);
            ckbxUseKabutan.TabIndex = 26;
            ckbxUseKabutan.Text = "株探サイトの株価にインパクトがある開示情報、本日のゴールデンクロス銘柄、一目均衡表「3役好転」銘柄、信用売り残の増加／減少ランキングのデータを利用する。";
            ckbxUseKabutan.UseVisualStyleBackColor = true;
            ckbxUseKabutan.CheckedChanged += ckbxUseSite_CheckedChanged;
            // 
            // ckbxAutoStart
            // 
            ckbxAutoStart.AutoSize = true;
            ckbxAutoStart.Location = new Point(20, 18);
            ckbxAutoStart.Name = "ckbxAutoStart";
            ckbxAutoStart.Size = new Size(281, 16);
            ckbxAutoStart.TabIndex = 25;
            ckbxAutoStart.Text = "起動時にシグナル分析し、ザラ場なら監視を開始する。";
            ckbxAutoStart.UseVisualStyleBackColor = true;
            ckbxAutoStart.CheckedChanged += ckbxAutoStart_CheckedChanged;
            // 
            // ckbxUseOsoru
            // 
            ckbxUseOsoru.AutoSize = true;
            ckbxUseOsoru.Checked = true;
            ckbxUseOsoru.CheckState = CheckState.Checked;
            ckbxUseOsoru.Location = new Point(20, 51);
            ckbxUseOsoru.Name = "ckbxUseOsoru";
            ckbxUseOsoru.Size = new Size(237, 16);
            ckbxUseOsoru.TabIndex = 24;
            ckbxUseOsoru.Text = "恐るべき注目銘柄サイトのデータを利用する。";
            ckbxUseOsoru.UseVisualStyleBackColor = true;
            ckbxUseOsoru.CheckedChanged += ckbxUseSite_CheckedChanged;
            // 
            // ckbxUseMatsui
            // 
            ckbxUseMatsui.AutoSize = true;
            ckbxUseMatsui.Checked = true;
            ckbxUseMatsui.CheckState = CheckState.Checked;
            ckbxUseMatsui.Location = new Point(20, 139);
            ckbxUseMatsui.Name = "ckbxUseMatsui";
            ckbxUseMatsui.Size = new Size(416, 16);
            ckbxUseMatsui.TabIndex = 22;
            ckbxUseMatsui.Text = "松井証券サイトの松井証券値上がり率、値下がり率ランキングのデータを利用する。";
            ckbxUseMatsui.UseVisualStyleBackColor = true;
            ckbxUseMatsui.CheckedChanged += ckbxUseMatsui_CheckedChanged;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new Point(17, 258);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(521, 208);
            pictureBox1.TabIndex = 23;
            pictureBox1.TabStop = false;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(74, 200);
            label2.Name = "label2";
            label2.Size = new Size(547, 24);
            label2.TabIndex = 21;
            label2.Text = "今日のＭｙコード (朝５時に変更。「情報検索」⇒「QUICK情報」⇒「起動する」、IEからURLのD＆Dでも設定可)\r\nＷｅｂ抽出、急騰急落で出来高を利用する場合、貸借銘柄をリストやレポートで表示する場合、日証金速報に必要";
            // 
            // tabPage7
            // 
            tabPage7.BackColor = System.Drawing.Color.Transparent;
            tabPage7.Controls.Add(tbLcsOut);
            tabPage7.Controls.Add(btnCreateLcs);
            tabPage7.Controls.Add(tbLcsSinM);
            tabPage7.Controls.Add(tbLcsM);
            tabPage7.Controls.Add(tbLcsY);
            tabPage7.Controls.Add(btnSaveAsfmaster);
            tabPage7.Controls.Add(tbAgreementCode);
            tabPage7.Controls.Add(tbRelNote);
            tabPage7.Controls.Add(tbAgreement);
            tabPage7.Location = new Point(4, 22);
            tabPage7.Name = "tabPage7";
            tabPage7.Size = new Size(899, 767);
            tabPage7.TabIndex = 6;
            tabPage7.Text = "admin";
            tabPage7.UseVisualStyleBackColor = true;
            // 
            // tbLcsOut
            // 
            tbLcsOut.Location = new Point(385, 680);
            tbLcsOut.Name = "tbLcsOut";
            tbLcsOut.Size = new Size(155, 19);
            tbLcsOut.TabIndex = 30;
            // 
            // btnCreateLcs
            // 
            btnCreateLcs.Location = new Point(250, 678);
            btnCreateLcs.Name = "btnCreateLcs";
            btnCreateLcs.Size = new Size(129, 23);
            btnCreateLcs.TabIndex = 29;
            btnCreateLcs.Text = "番号作成";
            btnCreateLcs.UseVisualStyleBackColor = true;
            btnCreateLcs.Click += btnCreateLcs_Click;
            // 
            // tbLcsSinM
            // 
            tbLcsSinM.Location = new Point(173, 680);
            tbLcsSinM.Name = "tbLcsSinM";
            tbLcsSinM.Size = new Size(52, 19);
            tbLcsSinM.TabIndex = 28;
            // 
            // tbLcsM
            // 
            tbLcsM.Location = new Point(111, 680);
            tbLcsM.Name = "tbLcsM";
            tbLcsM.Size = new Size(56, 19);
            tbLcsM.TabIndex = 27;
            // 
            // tbLcsY
            // 
            tbLcsY.Location = new Point(49, 680);
            tbLcsY.Name = "tbLcsY";
            tbLcsY.Size = new Size(56, 19);
            tbLcsY.TabIndex = 26;
            // 
            // btnSaveAsfmaster
            // 
            btnSaveAsfmaster.Location = new Point(660, 645);
            btnSaveAsfmaster.Name = "btnSaveAsfmaster";
            btnSaveAsfmaster.Size = new Size(218, 23);
            btnSaveAsfmaster.TabIndex = 25;
            btnSaveAsfmaster.Text = "asfmaster作成";
            btnSaveAsfmaster.UseVisualStyleBackColor = true;
            btnSaveAsfmaster.Click += btnSaveAsfmaster_Click;
            // 
            // tbAgreementCode
            // 
            tbAgreementCode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbAgreementCode.Location = new Point(25, 307);
            tbAgreementCode.Multiline = true;
            tbAgreementCode.Name = "tbAgreementCode";
            tbAgreementCode.ScrollBars = ScrollBars.Both;
            tbAgreementCode.Size = new Size(853, 143);
            tbAgreementCode.TabIndex = 24;
            tbAgreementCode.WordWrap = false;
            // 
            // tbRelNote
            // 
            tbRelNote.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbRelNote.Location = new Point(25, 456);
            tbRelNote.Multiline = true;
            tbRelNote.Name = "tbRelNote";
            tbRelNote.ScrollBars = ScrollBars.Vertical;
            tbRelNote.Size = new Size(853, 183);
            tbRelNote.TabIndex = 24;
            tbRelNote.WordWrap = false;
            // 
            // tbAgreement
            // 
            tbAgreement.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbAgreement.Location = new Point(25, 28);
            tbAgreement.Multiline = true;
            tbAgreement.Name = "tbAgreement";
            tbAgreement.ScrollBars = ScrollBars.Vertical;
            tbAgreement.Size = new Size(853, 273);
            tbAgreement.TabIndex = 23;
            tbAgreement.WordWrap = false;
            // 
            // btnDetectSignal
            // 
            btnDetectSignal.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDetectSignal.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            btnDetectSignal.Location = new Point(769, 48);
            btnDetectSignal.Name = "btnDetectSignal";
            btnDetectSignal.Size = new Size(126, 23);
            btnDetectSignal.TabIndex = 24;
            btnDetectSignal.Text = "シグナル検出";
            btnDetectSignal.UseVisualStyleBackColor = true;
            btnDetectSignal.Click += btnDetectSignal_Click;
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = DockStyle.Fill;
            splitContainer2.FixedPanel = FixedPanel.Panel1;
            splitContainer2.Location = new Point(0, 0);
            splitContainer2.Margin = new Padding(2);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(cbbxCommand);
            splitContainer2.Panel1.Controls.Add(cbbxDebug);
            splitContainer2.Panel1.Controls.Add(lblDuration);
            splitContainer2.Panel1.Controls.Add(btnDetectSignal);
            splitContainer2.Panel1.Controls.Add(cbbxDuration);
            splitContainer2.Panel1.Controls.Add(lbMarketStatus);
            splitContainer2.Panel1.Controls.Add(lbStatus);
            splitContainer2.Panel1.Controls.Add(btnStart);
            splitContainer2.Panel1.Controls.Add(lblStatus);
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(tabControl1);
            splitContainer2.Size = new Size(907, 892);
            splitContainer2.SplitterDistance = 96;
            splitContainer2.SplitterWidth = 3;
            splitContainer2.TabIndex = 23;
            // 
            // cbbxCommand
            // 
            cbbxCommand.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cbbxCommand.FormattingEnabled = true;
            cbbxCommand.Items.AddRange(new object[] { "▽コマンド選択", "直近の新規登録順結果", "直近の急騰急落結果", "1回前の急騰急落結果", "2回前の急騰急落結果", "3回前の急騰急落結果", "4回前の急騰急落結果", "5回前の急騰急落結果", "直近のｼｸﾞﾅﾙ検出結果", "直近の指値到達度結果", "直近のﾊﾞｯｸﾃｽﾄ結果" });
            cbbxCommand.Location = new Point(769, 73);
            cbbxCommand.MaxDropDownItems = 12;
            cbbxCommand.Name = "cbbxCommand";
            cbbxCommand.Size = new Size(134, 20);
            cbbxCommand.TabIndex = 3;
            cbbxCommand.Text = "▽コマンド選択";
            cbbxCommand.SelectedIndexChanged += cbbxCommand_SelectedIndexChanged;
            // 
            // lblDuration
            // 
            lblDuration.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblDuration.AutoSize = true;
            lblDuration.Location = new Point(718, 54);
            lblDuration.Name = "lblDuration";
            lblDuration.Size = new Size(29, 12);
            lblDuration.TabIndex = 23;
            lblDuration.Text = "秒毎";
            // 
            // lbMarketStatus
            // 
            lbMarketStatus.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lbMarketStatus.AutoSize = true;
            lbMarketStatus.Location = new Point(830, 33);
            lbMarketStatus.Name = "lbMarketStatus";
            lbMarketStatus.Size = new Size(0, 12);
            lbMarketStatus.TabIndex = 21;
            // 
            // tmrLoad
            // 
            tmrLoad.Tick += tmrLoad_Tick;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(907, 892);
            Controls.Add(splitContainer2);
            Name = "Form1";
            Text = "A! 注目株ファインダー";
            FormClosing += Form1_FormClosing;
            Load += Form1_Load;
            tabControl1.ResumeLayout(false);
            tabPage3.ResumeLayout(false);
            tabPage3.PerformLayout();
            splitContainer5.Panel1.ResumeLayout(false);
            splitContainer5.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer5).EndInit();
            splitContainer5.ResumeLayout(false);
            splitContainer4.Panel1.ResumeLayout(false);
            splitContainer4.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer4).EndInit();
            splitContainer4.ResumeLayout(false);
            ((ISupportInitialize)pbHist).EndInit();
            ((ISupportInitialize)pbGraph).EndInit();
            ((ISupportInitialize)tbGraphX).EndInit();
            ((ISupportInitialize)tbGraphY).EndInit();
            tabPage4.ResumeLayout(false);
            splitContainer3.Panel1.ResumeLayout(false);
            splitContainer3.Panel2.ResumeLayout(false);
            splitContainer3.Panel2.PerformLayout();
            ((ISupportInitialize)splitContainer3).EndInit();
            splitContainer3.ResumeLayout(false);
            panel1.ResumeLayout(false);
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            tabPage1.ResumeLayout(false);
            tabPage1.PerformLayout();
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            tabPage6.ResumeLayout(false);
            gpSig.ResumeLayout(false);
            gpSig.PerformLayout();
            ((ISupportInitialize)nudSwingH).EndInit();
            ((ISupportInitialize)nudSwingL).EndInit();
            ((ISupportInitialize)nudGekiDaytrL).EndInit();
            ((ISupportInitialize)nudYosenDaytrL).EndInit();
            gpTrendSig.ResumeLayout(false);
            gpTrendSig.PerformLayout();
            ((ISupportInitialize)nudIchimokuUpCount).EndInit();
            ((ISupportInitialize)nudNensyoCount).EndInit();
            ((ISupportInitialize)nudCrossHigh).EndInit();
            ((ISupportInitialize)nudCrossLow).EndInit();
            ((ISupportInitialize)nudCrossDays).EndInit();
            ((ISupportInitialize)nudNensyoHigh).EndInit();
            ((ISupportInitialize)nudNensyoLow).EndInit();
            ((ISupportInitialize)nudNensyoDays).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ((ISupportInitialize)nudGrowthRate).EndInit();
            ((ISupportInitialize)nudPerformTimes).EndInit();
            ((ISupportInitialize)nudMarketCap).EndInit();
            ((ISupportInitialize)nudTrustRate).EndInit();
            ((ISupportInitialize)nudYieldRate).EndInit();
            ((ISupportInitialize)nudPbr).EndInit();
            ((ISupportInitialize)nudPer).EndInit();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            ((ISupportInitialize)nudOneMonthPcnt).EndInit();
            ((ISupportInitialize)nudMinPrice).EndInit();
            ((ISupportInitialize)nudMaxMarketCap).EndInit();
            ((ISupportInitialize)nudMinMarketCap).EndInit();
            ((ISupportInitialize)nudMaxKairi200).EndInit();
            ((ISupportInitialize)nudMinKairi200).EndInit();
            ((ISupportInitialize)nudMaxKairi75).EndInit();
            ((ISupportInitialize)nudMinKairi75).EndInit();
            ((ISupportInitialize)nudBudget).EndInit();
            ((ISupportInitialize)nudMinPerformTimes).EndInit();
            tabPage8.ResumeLayout(false);
            gpTokuOnlyMode.ResumeLayout(false);
            gpTokuOnlyMode.PerformLayout();
            gbEmerging.ResumeLayout(false);
            gbEmerging.PerformLayout();
            groupBox7.ResumeLayout(false);
            groupBox7.PerformLayout();
            ((ISupportInitialize)nudEmergeLowerMCUpDnPlus).EndInit();
            ((ISupportInitialize)nudEmergeUpperMCUpDnMinus).EndInit();
            ((ISupportInitialize)nudEmergeUpperMC).EndInit();
            ((ISupportInitialize)nudEmergeUpperMCStartMinus).EndInit();
            ((ISupportInitialize)nudEmergeUpperMCCurMinus).EndInit();
            ((ISupportInitialize)nudEmergeLowerMCCurPlus).EndInit();
            ((ISupportInitialize)nudEmergeLowerMC).EndInit();
            ((ISupportInitialize)nudEmergeLowerMCStartPlus).EndInit();
            ((ISupportInitialize)nudEmergeYestPriceCurPlus).EndInit();
            ((ISupportInitialize)nudEmergeYestPriceStartPlus).EndInit();
            ((ISupportInitialize)nudEmergeYestPrice).EndInit();
            ((ISupportInitialize)nudEmergeNum).EndInit();
            ((ISupportInitialize)nudEmergeNumBefore).EndInit();
            tabPage5.ResumeLayout(false);
            tabPage5.PerformLayout();
            groupBox8.ResumeLayout(false);
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            ((ISupportInitialize)nudChangeWaitFormY).EndInit();
            ((ISupportInitialize)nudChangeWaitFormX).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)nudAutoDeleteDays).EndInit();
            ((ISupportInitialize)pictureBox1).EndInit();
            tabPage7.ResumeLayout(false);
            tabPage7.PerformLayout();
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel1.PerformLayout();
            splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer2).EndInit();
            splitContainer2.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
