/*
 * Builds the main window's state and start-up, and provides the price-query helpers that other
 * code calls. The field block holds the per-stock hashtables, timing flags, chart view settings
 * and ThreadParam slots that timers and reports share across the partial class. The constructor
 * creates the data and report folders, trims and reopens the log, reads command-line switches for
 * edition, window origin and timer start, and wires up tooltips and wheel handlers. Every price
 * helper resolves the account code through getRealMatsuiMyCode, which reads the cached
 * TbMatsuiMyCode. In this file only canUseMatsui and loadMyCodeData fill that cache from the
 * settings box, so until one of them runs the cache is empty.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

namespace CheckStock {
    public partial class Form1 : Form
    {
        //自動収集したコードと銘柄の対比Hashtable
        //<string 愛称, StockItem>
        Hashtable ItemHt = new Hashtable();

        //自動収集、マイリストの銘柄レポート作成用hashtable
        //<string 愛称, UcEmbedItem> 
        public Hashtable ItemUcHt = new Hashtable();

        //バックテストの際に残存銘柄のデータ消去用
        Hashtable BackTestHt = new Hashtable();

        //マイリスト銘柄のうち、抽出リストから削除されたものを格納
        Hashtable DeleteHt = new Hashtable();

        //銘柄のレポート描画の指示
        string BeforeOrAfterNoon = "";

        //複数の部分でのコントロールを連動するために利用
        public Tool.MarketStatus MarketStatus = Tool.MarketStatus.Holiday;

        //設定
        Config Cfg = new Config();

        //アラートなどの準備
        public FormMsg FrmSummary = new FormMsg();
        public FormWait FrmWait = new FormWait();
        public FormAlert FrmAlert = new FormAlert();
        
        //メール送信の設定
        public MailSetting MSettings = new MailSetting();

        //ライセンスで制限する数
        private int LimitNumByLicense = 100;

		//松井証券の設定
        public SyneVio.ConfigApp CnfApp = new SyneVio.ConfigApp();

        //プロセス起動からの位置指定オプションにより変化するウインドウの位置
        int TopLeftX = 15;
        int TopLeftY = 15;

        /// <summary>
        /// Holds the shared account code that loadMyCodeData loads. An empty MyCode is treated as
        /// "not loaded yet", and that choice decides which load message is shown.
        /// </summary>
        public MyCodeData MyCodeDataObj = new MyCodeData();
        /// <summary>
        /// Makes the missing or stale shared-file error box appear once per run. Nothing in this
        /// file sets it back to true.
        /// </summary>
        bool IsFirstMyCodeDataErr = true;
        /// <summary>
        /// Cached copy of the settings text box. getRealMatsuiMyCode reads this value rather than
        /// the control, so an edit to the box has no effect on queries until canUseMatsui or
        /// loadMyCodeData copies it here.
        /// </summary>
        string TbMatsuiMyCode = "";

        //http://kabu-sokuhou.com/home/から抽出した、動いている銘柄
        //Webから抽出した銘柄のリストを保持：StockItemを格納する
        //referenceに渡すと値が代入されるのでinパラメータの感じで使える
        Hashtable ItemHtExtracted = new Hashtable();
        //抽出した銘柄の情報をユーザーコントロール上に保持する
        public Hashtable ItemUcHtExtracted = new Hashtable();

        //第一回サマリ結果表示のフラグ
        bool IsFirstShowSummary = true;

        //前回値
        DateTime CheckDateFor_getLastMarketOpenDay = DateTime.MinValue;
        DateTime ReturnDateFor_getLastMarketOpenDay = DateTime.MinValue;

		/* -----------------------------------------------------
		//1分に1回チェックする建てつけのため、最初は何も変化検知しない。
		//フラグで正しく変化検知できるようにするためにフラグを利用
		//------------------------------------------------------ */
		bool TmrLoadFirst = true;
		//実時間を使ってタイマーを起動する際に開始時刻をしておく
		DateTime TmrLoadStartTime = DateTime.MaxValue;

		/* -----------------------------------------------------
		// 急騰銘柄抽出にあたり、１回目使いcsvに書き出しするフラグ、結果作成用
		//------------------------------------------------------ */
		bool IsEmergingFirstForCsv = true;

		//空売り規制銘柄、増担銘柄、貸借銘柄、規制のハッシュ
		Hashtable HtIfisMark = new Hashtable();

		//決算発表なとの件数
		Hashtable HtNews = new Hashtable();

		//通知した銘柄のニュース文字列の最大文字数
		int MaxLenForToku = 200;

		//買い時間と売り時間の経過時間
		//一方向：取引開始時から買い目的のアラート通知
		double HaritsukiTime1 = 20;
        //一方向：取引開始時から空売り目的のアラート通知
        double HaritsukiTime2 = 30;

        //レポートの最大抽出銘柄数
		int MaxLocateStocks = 700;
		string MaxLocateStocksMsg = "";

        //チャート表示の状態
        string OldsCode = "";
        string HighLightCode = "";
        string StandardCode = "";
        int CandleWidth = 5;
        int CandleStepWidtth = 6;
        float ScaleX = 0.5833333f;
        float ScaleY = 8.333333f;
        int MousePrice = int.MinValue;

        bool IsFirstRemoveStocksByLicense = true;
        int debugNumber = -1;
        string DatetimeForMail = "";
        bool RetryTechniqueAtFirstUse = true;

        //２回に１回せんニチャートを書き切り捨てるフラグ
        bool DoStartEveryMin = true;

        //タイマーでの単発処理による並列処理用
        ThreadParam ThreadParam1 = new ThreadParam();
        ThreadParam ThreadParam2 = new ThreadParam();
        ThreadParam ThreadParam3 = new ThreadParam();
        ThreadParam ThreadParam4 = new ThreadParam();
        ThreadParam ThreadParam5 = new ThreadParam();
        ThreadParam ThreadParam6 = new ThreadParam();
        ThreadParam ThreadParam7 = new ThreadParam();
        ThreadParam ThreadParam8 = new ThreadParam();
        ThreadParam ThreadParam9 = new ThreadParam();
        ThreadParam ThreadParam10 = new ThreadParam();
        ThreadParam ThreadParam11 = new ThreadParam();
        ThreadParam ThreadParam12 = new ThreadParam();
        ThreadParam ThreadParam13 = new ThreadParam();
        ThreadParam ThreadParam14 = new ThreadParam();
        ThreadParam ThreadParam15 = new ThreadParam();
        /// <summary>
        /// ArrThreadParam below is allocated with 16 null slots. The constructor in this file does
        /// not fill it from these sixteen fields.
        /// </summary>
        ThreadParam ThreadParam16 = new ThreadParam();

        //複数スレッドの利用
        ThreadParam[] ArrThreadParam = new ThreadParam[16];

        //３分に一回記載を変化させるための文字列、以前と同じなら表示しない
        string OldSummryStr = "";

        //売り時間の集計結果：コード、StockItem
        Hashtable SellTokuHt = new Hashtable();
        Hashtable SellTokuHt844 = new Hashtable();

        //売り時間経過時間計測の基準時間
        DateTime SellBaseTime = DateTime.Now;

        //売り時間一覧作成時、1回目使いcsvに書き出ししたかのフラグ
        bool IsFirstSellTockStocksForCsv = true;

        //買い時間の集計結果：コード、StockItem
        Hashtable TokuHt = new Hashtable();
        private Hashtable TokuHt844 = new Hashtable();
        Hashtable TokuHtKeepAll = new Hashtable();
        string TokuYestStocks = "";

        //買い時間経過時間計測の基準時間
        DateTime BaseTime = DateTime.Now;

		//予想用乱数
		Random Rand = new Random();

        //買い時間一覧作成時、1回目使いcsvに書き出ししたかのフラグ
        bool IsFirstTockStocksForCsv = true;

		//定時アクション（１分に１回処理）前回時間
		DateTime DtBefore = DateTime.MinValue;
		//定時アクションの1分前の日付
		DateTime DtBeforeOrToday = DateTime.MinValue;
		//１分後
        DateTime DtFuture = DateTime.MinValue;

        string LastReadSelection = "";
        int ReportWinOrder = -1;
        bool IsFirstBacktest = true;

        /// <summary>
        /// The designer controls must exist before anything else runs, because every later step
        /// touches them. The folders are created before the log, which lives inside report, is
        /// opened. The version goes into the title before the switches are parsed, so edition
        /// labels land after it.
        /// </summary>
        public Form1(string[] args)
        {
            InitializeComponent();
            Tool.setWBCtrlToV11();

            // Both folders are relative to the current directory. CreateDirectory does nothing
            // when a folder already exists, so repeated start-ups need no check.
            Directory.CreateDirectory("data");
            Directory.CreateDirectory("report");

            //ログファイルは直近の1MB分のみ引き継ぐ
            string logFile = "report/log.txt";
            string oldLog = "";
            // The old log is read whole and the file deleted, then only its tail is written back
            // into a fresh file.
            if (File.Exists(logFile))
            {
                StreamReader objSr = new StreamReader(logFile);
                oldLog = objSr.ReadToEnd();
                objSr.Close();
                File.Delete(logFile);
                int maxLogLen = 1048576;
                // The limit counts characters, not bytes. A 1,500,000-character log gives startPos
                // 451,424, so the last 1,048,576 characters survive. A shorter log gives startPos
                // 0 and is kept whole.
                int startPos = Math.Max(0, oldLog.Length - maxLogLen);
                oldLog = oldLog.Substring(startPos);
            }
            // Opening with append=false truncates the file, so the trimmed tail is written first
            // and new entries follow it. The writer is not closed here, which leaves StreamWLog
            // open for later writes.
            StreamWLog = new StreamWriter(logFile, false, Encoding.GetEncoding("utf-8"));
            StreamWLog.Write(oldLog);

            // Every tab is given the system control color, whatever the designer set.
            tabPage1.BackColor = SystemColors.Control;
            tabPage2.BackColor = SystemColors.Control;
            tabPage3.BackColor = SystemColors.Control;
            tabPage4.BackColor = SystemColors.Control;
            tabPage5.BackColor = SystemColors.Control;
            tabPage6.BackColor = SystemColors.Control;
            tabPage7.BackColor = SystemColors.Control;
            tabPage8.BackColor = SystemColors.Control;

            Icon = CheckStock.Properties.Resources.Icon1;
            // The version is appended to the designer title before any edition label, so a /share
            // run reads as title, version, then edition.
            string version = SyneVio.SyneVio.getVersionString(SyneVio.SyneVio.Version);
            this.Text = this.Text + " " + version;

            //起動引数の解析
            foreach (string arg in args)
            {
                // Each argument is tested against every switch, so a later argument overrides
                // settings made by an earlier one. Two edition switches append two labels to the
                // title. The debug variants also cap LimitNumByLicense at 8 and set LmitDaysForUse
                // to 0.
                if (arg == "/share")
                {
                    ExecuteMode = ExeMode.Share;
                    this.Text = this.Text + " シェアウエア版";
                    IsThereArgs = true;
                }
                if (arg == "/sharedbg")
                {
                    ExecuteMode = ExeMode.Share;
                    this.Text = this.Text + " シェアウエア版Debug";
                    LimitNumByLicense = 8;
                    SyneVio.SyneVio.LmitDaysForUse = 0;
                    IsThereArgs = true;
                }
                if (arg == "/free")
                {
                    this.Text = this.Text + " ライトフリー版";
                    ExecuteMode = ExeMode.LiteFree;
                    IsThereArgs = true;
                }
                if (arg == "/freedbg")
                {
                    ExecuteMode = ExeMode.LiteFree;
                    this.Text = this.Text + " ライトフリー版Debug";
                    LimitNumByLicense = 8;
                    SyneVio.SyneVio.LmitDaysForUse = 0;
                    IsThereArgs = true;
                }
                if (arg.StartsWith("/X:"))
                {
                    try
                    {
                        // A non-numeric value such as /X:abc makes int.Parse throw. The exception
                        // is swallowed, so TopLeftX keeps its default of 15. The /Y: switch
                        // behaves the same way.
                        TopLeftX = int.Parse(arg.Substring(3));
                    }
                    catch
                    {
                    }
                }
                if (arg.StartsWith("/Y:"))
                {
                    try
                    {
                        TopLeftY = int.Parse(arg.Substring(3));
                    }
                    catch
                    {
                    }
                }
                if (arg.StartsWith("/T:"))
                {
                    try
                    {
                        // Accepts any text DateTime.Parse understands; for example, /T:9:00 gives
                        // today at 09:00. A parse failure leaves TmrLoadStartTime at
                        // DateTime.MaxValue.
                        TmrLoadStartTime = DateTime.Parse(arg.Substring(3));
                    }
                    catch
                    {
                    }
                }
            }

            //ツールチップの設定
            ToolTip toolTip = new ToolTip();
            // ShowAlways shows tips even while the form is inactive. Tips appear after 300 ms and
            // stay for 30 seconds.
            toolTip.ShowAlways = true;
            toolTip.AutoPopDelay = 30000;
            toolTip.InitialDelay = 300;
            toolTip.ReshowDelay = 0;
            toolTip.SetToolTip(btnStart, "ネットから人気銘柄を自動抽出し監視します。\r\nマイリスト登録の銘柄を監視します。");
            toolTip.SetToolTip(btnDetectSignal, "銘柄がシグナル状態かの分析をします。");
            toolTip.SetToolTip(cbbxCommand, "各種コマンドを実行できます。");
            toolTip.SetToolTip(lbData, "一覧グループの変更をします。");
            toolTip.SetToolTip(lbOrigin, "チャートの原点を変更します。");
            toolTip.SetToolTip(tbGraphY, "チャートの高さを調整します。");
            toolTip.SetToolTip(tbGraphX, "日中足の幅調整します。");
            toolTip.SetToolTip(cbbxSearchKey, "銘柄コード（半角）、銘柄名、市場、メモからキーワード検索を行います。\r\n予算額の範囲検索：2.3万～5万など。時価総額検索：100億～300億など億を付ける");
            toolTip.SetToolTip(cbbxFilter, "一覧をフィルターします。");
            toolTip.SetToolTip(cbbxOrder, "チャート原点に従った一覧の騰落順を他のソートに変更します。過去の時点での騰落順序に変更することが可能です。\r\nグラフを見ながら銘柄変更を繰り返すと基準日がわかりやすいです。");
            toolTip.SetToolTip(ckbxPastInfo, "日足領域の上部に過去のシグナル情報を表示する。");
            toolTip.SetToolTip(ckbxAutoShowDetail, "日中足領域でマウスホイールして銘柄を切り替えると\r\n別ウインドウに銘柄レポートが表示されます。A,Zキーでも切り替え可。");
            toolTip.SetToolTip(btnClrStandard, "比較の解除をします。");
            toolTip.SetToolTip(ckbxNormalized, "比較対象との差分をチャートにし、補正表示します。");
            toolTip.SetToolTip(pbGraph, "マウスホイール又は\r\nA、Zキーでチャート切替。");
            toolTip.SetToolTip(cbbxMyUrl, "銘柄情報を抽出するためWebサイトを選びます。");
            toolTip.SetToolTip(btnBack, "Webブラウザの「戻る」機能です。");
            toolTip.SetToolTip(btnReadWebPage, "銘柄が抽出リストへ追加されます。");
            toolTip.SetToolTip(btnNarrowWebPage, "抽出リストにある銘柄と重複した銘柄が絞り込めます。");
            toolTip.SetToolTip(tbExtracted, "抽出結果の表示領域です。\r\n半角カンマ区切りで、「銘柄コード,名称,コメント」の順で表示されます。\r\n追加削除など手作業で編集可能です。その場合、銘柄のみ、銘柄と名称のみも可能です。");
            toolTip.SetToolTip(btnClear, "抽出リストを消去します。");
            toolTip.SetToolTip(cbbxMinPerformTimesForReport, "Webレポート作成の際に除外する、約定回数です。");
            toolTip.SetToolTip(ckbxSimple, "Webレポートを簡単なフォーマットで作成します。");
            toolTip.SetToolTip(btnReport, "Webレポート作成します。");
            toolTip.SetToolTip(btnReportWin, "抽出リスト順にレポートウインドウを開きます。");
            toolTip.SetToolTip(btnReportWinUp, "抽出リスト逆順にレポートウインドウを開きます。");
            toolTip.SetToolTip(btnAddsName, "抽出リストが銘柄名、銘柄コードのみの場合、コードと銘柄名に変換します。");
            toolTip.SetToolTip(btnAddToMyList, "「マイリスト」タブのマイリストに一覧を追加します。");
            toolTip.SetToolTip(btnAddToList, "「チャート」タブの自動収集リストに一覧を追加します。");
            toolTip.SetToolTip(tbConfirm, "チャートのマイリストの元になるリストです。\r\n半角カンマ区切りで、「銘柄コード,名称,コメント」の順で表示されます。\r\n銘柄のみ、銘柄と名称のみも可能です。\r\n追加削除など手作業で編集可能です。");
            toolTip.SetToolTip(btnAddsNameToMyList, "抽出リストが銘柄名、銘柄コードのみの場合、コードと銘柄名に変換します。");
            toolTip.SetToolTip(btnEmailSetting, "メール送信の設定をします。");
            toolTip.SetToolTip(btnEmailTestSend, "メール送信のテストを行います。");
            toolTip.SetToolTip(ckbxSimpleMail, "メールにフルに情報を記載した長文より、簡易的で良いからメール容量、文量を減らし、より簡単に見たい方向けの設定です。");
            toolTip.SetToolTip(ckbxIncludeAllofMylist, "マイリストは抽出した自分の興味ある銘柄ですので、全てレポートとして送信したい方向けの設定です。");

            //非公開機能：stockratio.csvがあれば有効にする
            if (File.Exists("data/stockratio.csv"))
            {
                // Decided from whether the file exists at the moment the form is constructed.
                StockratioHiddenMode = true;
            }

            createSearchKeyItems();

            // Both picture boxes share pb_MouseWheel, so wheel input is handled the same way over
            // either chart area.
            pbGraph.MouseWheel += new MouseEventHandler(pb_MouseWheel);
            pbHist.MouseWheel += new MouseEventHandler(pb_MouseWheel);
        }

        /// <summary>
        /// Acts only when the settings box holds the literal text share. It then reloads the shared
        /// code file if it changed and rejects the file when its timestamp is earlier than the most
        /// recent 06:00. In every mode it finishes by copying the box text into TbMatsuiMyCode.
        /// additionalErrMsg is appended to the one-time error box.
        /// </summary>
        void loadMyCodeData(string additionalErrMsg)
        {
            // Captured before loading, because loadMyCodeDataWhenChanged may fill MyCode, and the
            // message must describe the state from before the load.
            bool isFirstAccess = (MyCodeDataObj.MyCode == "");
            if (tbMatsuiMyCode.Text == "share")
            {
                DateTime tsTime = DateTime.MinValue;
                // tsTime receives the file timestamp through ref. If it is left at
                // DateTime.MinValue, the code below reports that the file is missing.
                bool result = MyCodeDataObj.loadMyCodeDataWhenChanged(ref tsTime);

                // Parsing a bare time gives today's date at 06:00. Before 06:00 the cutoff moves
                // back to yesterday at 06:00.
                DateTime dtBase = DateTime.Parse("6:00");
                if (DateTime.Now < dtBase)
                {
                    //早朝０時にたたいて、MyCodeの更新を忘れていたという短時間のみを考慮
                    dtBase = dtBase.AddDays(-1);
                }
                // A positive span means the file is older than the cutoff. At 09:00, a file
                // stamped yesterday 23:00 gives a span of 7 hours, so MyCode is cleared. At 05:30,
                // a file stamped yesterday 07:00 is compared with yesterday 06:00; the span is
                // negative and the file is accepted.
                TimeSpan ts = dtBase - tsTime;
                if (0 < ts.TotalDays)
                {
                    // While MyCode is empty, getRealMatsuiMyCode returns an empty code in share
                    // mode until a newer file loads.
                    MyCodeDataObj.MyCode = "";
                    if (IsFirstMyCodeDataErr == true)
                    {
                        IsFirstMyCodeDataErr = false;
                        string msg = "";
                        if (tsTime == DateTime.MinValue)
                        {
                            msg = "share --------------- 松井Ｍｙコード共有ファイルがありません。他のツールで取得して下さい。";
                        }
                        else
                        {
                            msg = "share --------------- 松井Ｍｙコード共有ファイルが朝６時以前で、古すぎます。";
                        }
                        msg += additionalErrMsg;
                        printStatus(PrintMode.ErrMsgBox, msg);
                    }
                }
                else if (result == true)
                {
                    // Reported only when the load call says it read data; an unchanged file gives
                    // no message.
                    string msg = "";
                    if (isFirstAccess == true)
                    {
                        msg = "share ---------------松井Ｍｙコード共有ファイルを読み込みました。";
                    }
                    else
                    {
                        msg = "share ---------------松井Ｍｙコード共有ファイルに更新があったので、読み込みました。";
                    }
                    printStatus(PrintMode.Attn, msg);
                }
            }
            TbMatsuiMyCode = tbMatsuiMyCode.Text;
        }

        /// <summary>
        /// Resolves the code from the cached text, not the live text box. The literal share is
        /// replaced by the shared file's code, which may be empty if that file was rejected.
        /// </summary>
        public string getRealMatsuiMyCode()
        {
            string matsuiMyCode = TbMatsuiMyCode;
            if (matsuiMyCode == "share")
            {
                matsuiMyCode = MyCodeDataObj.MyCode;
            }
            return matsuiMyCode;
        }

        /// <summary>
        ///  松井証券からリアルタイム株価を取得する。
        /// </summary>
        /// <param name="code">銘柄コード</param>
        /// <param name="sType">信用種別（貸、信、現）</param>
        /// <param name="curPrice">取得したリアルタイム株価</param>
        /// <param name="lastPrice">取得した直近株価</param>
        /// <param name="startPrice">取得した始値</param>
        /// <param name="highPrice">取得した高値</param>
        /// <param name="lowPrice">取得した安値</param>
        /// <param name="performStocks">取得した出来高</param>
        public bool getRealTimePriceFromMatsui(string code
            , ref string sType
            , ref int curPrice, ref int lastPrice, ref int startPrice, ref int highPrice, ref int lowPrice, ref int performStocks)
        {
            // Integer wrapper around the full query. The sell, buy, board and unit outputs are
            // dropped, and only the five prices are narrowed; performStocks passes straight
            // through.
            string realMatsuiMyCode = getRealMatsuiMyCode();

            string tmpSType = "";
            double tmpCurPrice = 0, tmpLastPrice = 0, tmpStartPrice = 0, tmpHighPrice = 0, tmpLowPrice = 0;
            double tmpSellPrice = 0, tmpSellStocks = 0, tmpBuyPrice = 0, tmpBuyStocks = 0;
            string kehaiBuy = ""; string kehaiSell = "";
            int sUnit = 0;

            bool result = Tool.getRealTimePriceFromMatsui_(code, realMatsuiMyCode
                , ref tmpSType, ref tmpCurPrice, ref tmpLastPrice, ref tmpStartPrice, ref tmpHighPrice, ref tmpLowPrice
                , ref performStocks, ref sUnit
                , ref tmpSellPrice, ref tmpSellStocks, ref tmpBuyPrice, ref tmpBuyStocks, ref kehaiBuy, ref kehaiSell);

            // The raw type string is reduced to one of three marks, checked in order. Text
            // containing both 貸 and 信 becomes 貸. Anything else, including an empty string, becomes
            // 現.
            if (0 <= tmpSType.IndexOf("貸"))
            {
                sType = "貸";
            }
            else if (0 <= tmpSType.IndexOf("信"))
            {
                sType = "信";
            }
            else
            {
                sType = "現";
            }
            // The casts truncate toward zero, so 1234.9 becomes 1234. These ref outputs are
            // written even when result is false, so callers should check the return value first.
            curPrice = (int)tmpCurPrice;
            lastPrice = (int)tmpLastPrice;
            startPrice = (int)tmpStartPrice;
            highPrice = (int)tmpHighPrice;
            lowPrice = (int)tmpLowPrice;

            return result;
        }

        /// <summary>
        /// Full-detail overload. It swaps in the resolved account code and passes every output
        /// straight through.
        /// </summary>
        public bool getRealTimePriceFromMatsui(string code
            , ref string sType
            , ref double curPrice, ref double lastPrice, ref double startPrice, ref double highPrice, ref double lowPrice
            , ref int performStocks, ref int sUnit
            , ref double sellPrice, ref double sellStocks, ref double buyPrice, ref double buyStocks, ref string kehaiBuy, ref string kehaiSell)
        {
            string realMatsuiMyCode = getRealMatsuiMyCode();

            return Tool.getRealTimePriceFromMatsui_(code, realMatsuiMyCode
                , ref sType, ref curPrice, ref lastPrice, ref startPrice, ref highPrice, ref lowPrice
                , ref performStocks, ref sUnit
                , ref sellPrice, ref sellStocks, ref buyPrice, ref buyStocks, ref kehaiBuy, ref kehaiSell);
        }

        /// <summary>
        /// Tests the account code by querying one fixed stock code. It uses the text box value
        /// directly, skipping both the cache and the share handling, and keeps only the success
        /// flag.
        /// </summary>
        bool checkMatsuiMycode()
        {
            double tmpCurPrice = 0, tmpLastPrice = 0, tmpStartPrice = 0, tmpHighPrice = 0, tmpLowPrice = 0;
            int tPerformStocks = 0;
            int sUnit = 0;
            double tmpSellPrice = 0, tmpSellStocks = 0, tmpBuyPrice = 0, tmpBuyStocks = 0;
            string tmpSType = "";

            bool result = Tool.getRealTimePriceFromMatsui_("7203", tbMatsuiMyCode.Text
                , ref tmpSType, ref tmpCurPrice, ref tmpLastPrice, ref tmpStartPrice, ref tmpHighPrice, ref tmpLowPrice
                , ref tPerformStocks, ref sUnit
                , ref tmpSellPrice, ref tmpSellStocks, ref tmpBuyPrice, ref tmpBuyStocks, ref tmpSType, ref tmpSType);
            if (result == false)
            {
                return false;
            }
            return true;
        }

		/********************************************************
		//　松井コードを利用できる状態が確認する
		/*
		/********************************************************/
        int canUseMatsui()
        {
            // Runs a check only when ckbxUseMatsui is ticked.
            return canUseMatsui(false, false);
        }

		/// <summary>
		/// Returns 0 when the code is missing or the probe query fails. Returns 1 for share or a
		/// successful probe. Returns 2 when the checkbox is off and justCheck is false, meaning no
		/// check ran. confirmAccess is not read here. With an empty code in DebugMode, only a
		/// status line is printed and control falls through to return 2.
		/// </summary>
		int canUseMatsui(bool justCheck, bool confirmAccess)
		{
            //Mmycod入力の利便性のため、ここ以外では変更を実施しない。
            TbMatsuiMyCode = tbMatsuiMyCode.Text;

			// justCheck forces validation even when the use checkbox is off.
			if (ckbxUseMatsui.Checked || justCheck == true)
			{
                if (tbMatsuiMyCode.Text.Length == 0)
				{
                    if (DebugMode == true)
                    {
                        printStatus("ERROR:デバッグモードです!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    }
                    else
                    {
                        string msg = "設定タブにて、松井証券のＭｙコードが入っていません。なお、松井証券のメンバーでない、もしくは松井証券の銘柄の自動抽出・スクリーニングを行わない場合、設定をオフにしてください。";
                        // isFirst makes the first failure a message box and later failures plain
                        // status errors. Both failure branches share the same flag.
                        if (isFirst == true)
                        {
                            isFirst = false;
                            printStatus(PrintMode.ErrMsgBox, msg);
                        }
                        else
                        {
                            printStatus(PrintMode.Err, msg);
                        }
                        // Pink marks the box as rejected; LightBlue marks it as accepted.
                        tbMatsuiMyCode.BackColor = Color.Pink;
                        return 0; //NG
                    }
				}
				else
				{
                    // share is accepted without a probe query. Whether the shared file is too old
                    // is judged by loadMyCodeData instead.
                    if (tbMatsuiMyCode.Text == "share")
                    {
                        tbMatsuiMyCode.BackColor = Color.LightBlue;
                        printStatus("松井コードがshareモードです。");
                        return 1; //OK
                    }
                    else
                    {
                        if (checkMatsuiMycode() == false)
                        {
                            string msg = "設定タブにて、松井証券のＭｙコードが正しくないかもしれません。なお、松井証券のメンバーでない、もしくは松井証券の銘柄の自動抽出・スクリーニングを行わない場合、設定をオフにしてください。";
                            if (isFirst == true)
                            {
                                isFirst = false;
                                printStatus(PrintMode.ErrMsgBox, msg);
                            }
                            else
                            {
                                printStatus(PrintMode.Err, msg);
                            }
                            tbMatsuiMyCode.BackColor = Color.Pink;
                            return 0; //NG
                        }
                        else
                        {
                            tbMatsuiMyCode.BackColor = Color.LightBlue;
                            return 1; //OK
                        }
                    }
				}
			}
			return 2; //ここは起動時の警告認証なし
		}

		/********************************************************
		//　Debugコンボのチェンジイベント
		//　機能は、不定期に作り変える
		/********************************************************/
		private void cbbxDebug_SelectedIndexChanged(object sender, EventArgs e)
        {
            //デバッグ
            if (cbbxDebug.SelectedIndex == 1)
            {
                // The table is cleared, then the search, news fetch, board check and report run in
                // that order. Old report files are deleted first and Cfg.latestTokuItem is
                // emptied. File.Delete does not throw for a file that is absent.
                TokuHt.Clear();
                searchUpBestStock();
                getNewsForToku();

                File.Delete("report/rep_toku.html");
                File.Delete("report/rep_tokuAB.html");
                Cfg.latestTokuItem = "";
                // index is fixed at 16, so the second reportTokuStocks argument, 0 < index, is
                // true.
                int index = 16;
                kehaiCheckZaraba(index, 20);
                reportTokuStocks(false, (0 < index));
                string curDir2 = System.IO.Directory.GetCurrentDirectory();
                System.Diagnostics.Process.Start("IExplore.exe", "file://" + curDir2 + "/report/rep_toku.html");
                System.Diagnostics.Process.Start("IExplore.exe", "file://" + curDir2 + "/report/rep_tokuAB.html");
            }

            //売り時間
            else if (cbbxDebug.SelectedIndex == 2)
            {
                // Sell-side counterpart of the buy-time branch above: same clear, news and delete
                // order, then reportSellTokuStocks with both flags true.
                SellTokuHt.Clear();
                getNewsForToku();

                File.Delete("report/rep_selltoku.html");
                File.Delete("report/rep_selltokuAB.html");
                Cfg.latestSellTokuItem = "";

                sellKehaiCheckYorimae();

                reportSellTokuStocks(true, true);
                string curDir2 = System.IO.Directory.GetCurrentDirectory();
                System.Diagnostics.Process.Start("IExplore.exe", "file://" + curDir2 + "/report/rep_selltoku.html");
                System.Diagnostics.Process.Start("IExplore.exe", "file://" + curDir2 + "/report/rep_selltokuAB.html");
            }

            //発注一括送信フォーマットをファイルに出力するフォーマットに変更したため作成
            else if (cbbxDebug.SelectedIndex == 20)
            {
                Tool.extractBuyCommandFromFile();
                // The sample batch separates entries with / and splits each entry's fields with
                // commas.
                Tool.writeBuyCommandFile("9424,日本通信,1,DB/9201,ＪＡＬ,1,DB/6869,ｼｽﾒｯｸｽ,1,DB/");
            }

            /* -----------------------------------------------------
            //約定回数と時価総額をcsvに出力する
            //------------------------------------------------------ */
            else if (cbbxDebug.SelectedIndex == 2001)
            {
                // Written as Shift_JIS. The ratio uses double division, so a zero marketCap gives
                // Infinity (NaN when performTimes is also zero) instead of throwing.
                StreamWriter sw = new StreamWriter("report/perform.csv", false, Encoding.GetEncoding("shift_jis"));
                foreach (StockItem item in ItemHt.Values)
                {
                    double pp = item.performTimes / (double)item.marketCap;

                    sw.WriteLine(item.sCode + "," + item.sName + "," + item.performTimes + "," + item.marketCap + "," + pp);
                }
                sw.Close();
            }

            //日証金送信を調べる
            else if (cbbxDebug.SelectedIndex == 3)
            {
                Tool.setNishokinSokuhoToTrustData(getRealMatsuiMyCode(), "7974");
            }

            /* -----------------------------------------------------
            //指値有効情報
            //------------------------------------------------------ */
            if (cbbxDebug.SelectedIndex == 4)
            {
                // This branch begins a new if chain, so it is evaluated even after an earlier
                // branch ran; only index 4 enters it.
                File.Delete("report/rep_target.html");
                string rep1 = "";
                string tmpCsv = "";
                rep1 += "■■■■■■■■■■↓↓ここから自動収集リスト↓↓■■■■■■■■■■\r\n";
                // Both lists report into the same rep1 and tmpCsv through ref: the auto-collected
                // list first, then the extracted list. Because the header lines are added first,
                // rep1 is never empty at the check below.
                checkTargetPrice(ItemHt, ItemUcHt, 2, "l", false, ref rep1, ref tmpCsv);
                rep1 += "■■■■■■■■■■↓↓ここからマイリスト↓↓■■■■■■■■■■\r\n";
                checkTargetPrice(ItemHtExtracted, ItemUcHtExtracted, 2, "le", false, ref rep1, ref tmpCsv);
                if (rep1 != "")
                {
                    // The text and CSV lines are wrapped together in one pre block before being
                    // handed to Tool.addFileToTop.
                    rep1 = "<pre>\r\n" + rep1 + tmpCsv + "</pre>\r\n";
                    Tool.addFileToTop("report/rep_target.html", rep1);
                }
                string curDir = System.IO.Directory.GetCurrentDirectory();
                System.Diagnostics.Process.Start("IExplore.exe", "file://" + curDir + "/report/rep_target.html");

            }
            /* -----------------------------------------------------
            //抽出を取得
            //------------------------------------------------------ */
            else if (cbbxDebug.SelectedIndex == 5)
            {
                // Echoes the selected combo text to the status line, then calls createWebReport
                // with argument 1.
                printStatus(cbbxDebug.Text);
                createWebReport(1);
            }
        }
    }
}
