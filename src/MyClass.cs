/*
 * Defines the shared records of a stock-watching program: field-only classes for tracked items,
 * realtime quotes, price and credit history, quote-board samples, thread work lists, back-test
 * tallies and settings. Most types have no behavior and use initializers such as -1, MinValue or
 * MaxValue to mark fields not yet filled. Config saves and loads itself with XmlSerializer.
 * WriteFile moves the live file to a ".bak" sidecar first and deletes that sidecar only at the
 * end, so ReadFile restores any sidecar it finds as the last complete copy. PasswordEncoder turns
 * text into TripleDES bytes and back, using key material derived from a string that must match on
 * both sides.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

namespace CheckStock
{
    /// <summary>
    /// Holds six numbered slots for one code: credit buy and sell figures, sell dates and rental
    /// prices. The slot numbering and field names mirror the same numbered fields on StockItem.
    /// </summary>
    public class TrustData
    {
        public string sCode = "";
        /// <summary>
        /// The string fields default to the empty string rather than null, so string methods can be
        /// called on an unfilled record without a null check; the values are kept as raw text, and
        /// any parsing happens in the caller.
        /// </summary>
        public string sRentalPrice = ""; //16073.6
        public string sDate = "";      //2013/04/26
        public string sDays = "";      //9 or 7 or 6 or 10 or 12 or 11 or 13
        /// <summary>
        /// The numbered double fields have no initializer, so they start at 0, while the matching
        /// string slots start empty.
        /// </summary>
        public double trustBuy1;
        public double trustBuy2;
        public double trustBuy3;
        public double trustBuy4;
        public double trustBuy5;
        public double trustBuy6;
        public double trustSell1;
        public double trustSell2;
        public double trustSell3;
        public double trustSell4;
        public double trustSell5;
        public double trustSell6;
        public string trustSellDate1 = "";
        public string trustSellDate2 = "";
        public string trustSellDate3 = "";
        public string trustSellDate4 = "";
        public string trustSellDate5 = "";
        public string trustSellDate6 = "";
        public string rentalPrice1 = "";
        public string rentalPrice2 = "";
        public string rentalPrice3 = "";
        public string rentalPrice4 = "";
        public string rentalPrice5 = "";
        public string rentalPrice6 = "";
    }//public class TrustData

    /// <summary>
    /// [Serializable] enables runtime serialization of the type; XmlSerializer does not need this
    /// attribute.
    /// </summary>
    [Serializable()]
    public class StockRate
    {
        public DateTime dt;
        public int price;
        public int performStocks;
        /// <summary>
        /// Starts at -1, a value no zero-based position can take, so an entry whose number was
        /// never assigned can be told apart from position 0.
        /// </summary>
        public int timeLineNo = -1;
    }

    [Serializable()]
    public class DayInfo
    {
        /// <summary>
        /// Every field starts at a marker (MinValue, -1 or empty) rather than 0, so a day whose
        /// values were never read can be told apart from a real zero reading.
        /// </summary>
        public DateTime dt = DateTime.MinValue;
        public int performStocks = -1;
        public int creditBuy = -1;
        public int creditSell = -1;
        public string hibiReason = "";
        public double trustBuy = -1;        //信用買い残
        public double trustSell = -1;   //信用売り残
        public string rentalPrice = "";        //逆日歩
    }


    //日々の開示格納用クラス
    public class HibiInfo
    {
        public string sCode = "";
        public string sName = "";
        public string reason = "";
    }

    //保持銘柄リスト格納
    [Serializable()]
    public class StockItem
    {
        /// <summary>
        /// Holds one tracked code with its latest quote, valuation figures, credit slots, display
        /// order and condition counters. Because the class is [Serializable], every field,
        /// including the two lists, is part of its serialized form.
        /// </summary>
        public int version = 1;
        public string sCode = "";//証券コード 1781
        public string sName = "";//銘柄名 ●日立建機
        public string sType = "";//空は東証1部、☆東証2部、★東証マザーズ、★東証ジャスダック
        public string market = "";//市場 東証1部
        public string url = ""; //http://kabuyoho.ifis.co.jp/index.php?action=tp1&sa=report&bcode=1781
        public string bizType = "";//業種名 建設機械
        public int startPrice = 0;     //始値
        public int lastPrice = 0;      //最終取引値
        public int curPrice = 0;      //現在価格
        public int highPrice = 0;      //高値
        public int lowPrice = 0;      //安値
        public int performStocks = 0;
        public int sUnit = 0;     //単元株数 (個別のサイトで取得）
        public double marketCap = 0;       //時価総額 エラー時は-1
        public string desc = ""; //いわゆる材料　その日のうちにここに材料を貼っちゃう
        public string closingDateHtml = ""; //決算月日部分のhtml
        public string emergingReason = "";//急騰したときの理由
        //以下　個別サイトで取得
        public double kairi25 = double.MinValue;//25日移動平均乖離率
        /// <summary>
        /// The kairi fields start at double.MinValue, far below any real deviation percentage, so
        /// an item whose deviation was never fetched differs from a 0% reading; emergingRate has no
        /// initializer and starts at 0.
        /// </summary>
        public double kairi75 = double.MinValue;//75日移動平均乖離率
        public double kairi200 = double.MinValue;//200日移動平均乖離率
        public double emergingRate;//騰落レート%
        public double per = 0;
        public double pbr = 0;
        public double yieldRate = 0;//利回り
        public double trustRate = 0;//信用倍率
        public int performTimes = 0;   //売買代金(売買代金が多いほど注目度が高い）
        public int creditBuy = 0;
        public int creditSell = 0;
        public string trustSellDate = "";
        public string trustSellDate2 = "";
        public string trustSellDate3 = "";
        public string trustSellDate4 = "";
        public string trustSellDate5 = "";
        public string trustSellDate6 = "";
        public string rentalPrice1 = "";
        public string rentalPrice2 = "";
        public string rentalPrice3 = "";
        public string rentalPrice4 = "";
        public string rentalPrice5 = "";
        public string rentalPrice6 = "";
        /// <summary>
        /// These six buy and six sell slots mirror the double slots of TrustData, but here they are
        /// explicitly initialized to 0.
        /// </summary>
        public double trustBuy1 = 0;
        public double trustBuy2 = 0;
        public double trustBuy3 = 0;
        public double trustBuy4 = 0;
        public double trustBuy5 = 0;
        public double trustBuy6 = 0;
        public double trustSell1 = 0;
        public double trustSell2 = 0;
        public double trustSell3 = 0;
        public double trustSell4 = 0;
        public double trustSell5 = 0;
        public double trustSell6 = 0;
        public string trustBuyHist = "";
        public string trustSellHist = "";
        public int rank2Ch;
        public int rankTs;
        public string selection = "";
        /// <summary>
        /// past is an untyped ArrayList, so readers must cast each element; dayInfoHist is typed. A
        /// freshly constructed item holds both as empty lists, not null.
        /// </summary>
        public ArrayList past = new ArrayList(); // 前日終値・出来高
        public List<DayInfo> dayInfoHist = new List<DayInfo>(); // 日足情報

        public bool _doDelete = false;
        public bool _doUrgent = false;
        public bool _gotHistDuringMarketOpen = false; //市場オープン中に前日終値・出来高情報をとったらtrue;
        public bool _gotBackground = false; //株式新聞の情報を取得していたらtrue
        public bool _signaled = false; //Realdataにはあった、おそらく株探のシグナル
        public int _nState1 = 0;//現在の状態。0次の行動がBuySellの場所に表示されるか　1:Watch画面に掲載　2:BuyかSellに掲載 3:早朝未だに材料なし
        public int _nEmergeSigAll = 0; //急騰、注目銘柄に載った回数
        public int _nEmergeSig = 0; //急騰、注目銘柄に載っている銘柄
        public int _nContinue = 0;//連続何日急騰・注目銘柄載ってるのだー
        public DateTime condLastClearDt = DateTime.MinValue;
        public int webExtractListOrder = 0; //NetWatcher　WatchLogsで何番目に出力されるか
        public int myListLineOrder = 0;//MyList 規定値は追加順
        /// <summary>
        /// firstOnList and lastOnList have no initializer and hold default(DateTime), which equals
        /// DateTime.MinValue, until set.
        /// </summary>
        public DateTime firstOnList; //初めて表示された日
        public DateTime lastOnList; //最後に表示された日
        //以下　条件突破
        public bool check1 = false;
        public bool isSell = false;
        public int targetPrice = 0;
        //以下　クリア回数
        public int cond1ClearCounterOneDay = 0;
        /// <summary>
        /// Each condition number has a per-day counter and a running counter side by side; the
        /// trailing comments name the condition each pair belongs to.
        /// </summary>
        public int cond1ClearCounter = 0;
        public int cond2ClearCounterOneDay = 0; //const cond2 = "急騰注目";
        public int cond2ClearCounter = 0;       //const cond2 = "急騰注目";
        public int cond3ClearCounterOneDay = 0; //const cond3 = "TOKU1";
        public int cond3ClearCounter = 0;       //const cond3 = "TOKU1";
        public int cond4ClearCounterOneDay = 0; //const cond4 = "ボックス1";
        public int cond4ClearCounter = 0;       //const cond4 = "ボックス1";
        public int cond5ClearCounterOneDay = 0; //const cond5 = "反転";
        public int cond5ClearCounter = 0;       //const cond5 = "反転";
        public int cond6ClearCounterOneDay = 0; //const cond6 = "下値支持";
        public int cond6ClearCounter = 0;       //const cond6 = "下値支持";
        public string myMemo = "";//自分のメモ
        public string autoMemo = "";//自動的につけるコメント 
        /// <summary>
        /// MemberwiseClone makes a shallow copy. Value fields and string references are copied, but
        /// past and dayInfoHist refer to the same list objects in both items, so adding a DayInfo
        /// to the copy's dayInfoHist also shows up in the original.
        /// </summary>
        public StockItem memberwiseClone()
        {
            return (StockItem)this.MemberwiseClone();
        }
    }

    //株価履歴格納クラス
    public class StockHist
    {
        public string date;   //2013/04/24
        public int start;      //始値
        public int end;       //終値
        public int high;       //高値
        public int low;       //安値
        public int yestLast; //諸事情で始値の背次ではなく、終値の前日を保持
        public int performStocks; //売り気配株数
        public double ave25 = -1.0;   //25日平均、存在しない場合-1
        public double kairi25 = -1.0; //25日乖離率、存在しない場合-1
        public double avePs25 = -1.0; //25日平均売買高、存在しない場合-1
    }

    //信用取引残高履歴格納クラス
    public class CreditHist
    {
        public string date; //2013/04/24
        public int sell; //売建残
        public int buy; //買建残
    }

    //StockItemをもってComparerで比較する
    public class StockCompare2
    {
        /// <summary>
        /// Pairs a computed rate with an item and its attached StockItemUc, so a list of these can
        /// be ordered by rate while the objects stay together.
        /// </summary>
        public double rate;
        public StockItem si;
        public StockItemUc siuc;
        public string topMsg = (string)"";
        public DateTime condClearDt = DateTime.MinValue;
    }

    //StockTokuをもってComparerで比較する
    public class StockCompare
    {
        public double rate;
        public StockToku si;
    }

    //売り気配評価レートつくるのにStockTokuから散りだすもの
    public class KehaiHist
    {
        /// <summary>
        /// One quote-board sample holding sell and buy share counts at a price. dt stays
        /// DateTime.MinValue until a time is stored, and price has no initializer, so it starts at
        /// 0.
        /// </summary>
        public double sellStocks = 0;
        public double price;
        public double buyStocks = 0;
        public DateTime dt = DateTime.MinValue;
    }

    //売り気配履歴を集計するもの
    public class KehaiHistStat
    {
        public int num = 0;
        public double stocksAve = 0;
        public double stocksAvePercent = 0;
        public double sbrAve = 0;
        public double sbrAveFirst = 0;
        public double sbrAveMiddle = 0;
        public double sbrAveEnd = 0;
        public double sbrLast2 = 0;
        public double sbrLast1 = 0;
        /// <summary>
        /// sbrLow starts at double.MaxValue and sbrHigh at double.MinValue, so any finite sample is
        /// below the starting low and above the starting high; until a value is stored they keep
        /// these extremes.
        /// </summary>
        public double sbrLow = double.MaxValue;
        public double sbrHigh = double.MinValue;
    }

    //特化銘柄リストクラス（バックグラウンドでの定期抽出用）
    public class StockToku
    {
        /// <summary>
        /// Working record for one code in the periodic background extraction. It holds the quote,
        /// board sizes, valuation, counters, minute-level board history and statistics drawn from
        /// the price history.
        /// </summary>
        public string sCode = "";
        public string sName = "";
        public string sType = "";
        public double tokuPrice = 0;
        public double yorimaePrice = 0;
        public double yorimaePrice844 = 0; // tokuPrice置き換える科学的指標を試すために
        public double curPrice = 0;
        public double yestPrice = 0; // 諸事情で前日終値は保持しない。始値の前日
        public double startPrice = 0; // 始値　寄り前急騰でなくなったかどうか、確認したくなった
        public double highPrice = 0;       //高値
        public double lowPrice = 0;       //安値
        public int performStocks = 0;
        public int sUnit = 0;
        public double sellPrice = 0;
        public double sellStocks = 0;
        public double buyPrice = 0;
        public double buyStocks = 0;
        public double per = 0;
        public double pbr = 0;
        public double yieldRate = 0;
        public double trustRate = 0;
        public int creditBuy = 0;
        public int creditSell = 0;
        public int nToku = 0;
        public int nContinueNehaba = 0;
        public bool isFirstTime = false;
        public DateTime firstTime = DateTime.MinValue;
        public DateTime lastTime = DateTime.MinValue;
        public double firstTimeTokuPrice = 0;
        public double firstTimeBuyStocks = 0;
        public double marketCap = 0;       //時価総額 エラー時は-1
        /// <summary>
        /// yorimaeHist and kehaiHist are created empty with the object, so they can be appended to
        /// without a null check.
        /// </summary>
        public List<KehaiHist> yorimaeHist = new List<KehaiHist>();
        public string kehaiStr = "";
        public double kairi75 = double.MinValue;//75日移動平均乖離率←用途不明
        public double kairi200 = double.MinValue;//200日移動平均乖離率←用途不明
        public List<KehaiHist> kehaiHist = new List<KehaiHist>(); //売り気配履歴　１分刻みの本体
        /// <summary>
        /// sHist has no initializer and stays null until assigned, so code that reads it must check
        /// for null first.
        /// </summary>
        public List<StockHist> sHist;//株価履歴
        public string str10pcnt = "";
        public string _buyPriceHistInBulk = ""; // htmlで値段が載ってなかった病対策
        public string buyPriceHist = "";
        public string buyStocksHist = "";
        public double yestYestPrice = 0; // 前日終値ではなく、始値の前日を使う。データがなかったら前日終値
        public double yestHigh = 0;
        public double yestLow = 0;
        public int yestPerformStocks = 0;
        public int ave25PerformStocks = 0;
        public int sigma25PerformStocks = 0;
        public double ave25price = 0;
        public double sigma25price = 0;
        /// <summary>
        /// The 25-day and all-history extremes start at the opposite ends of the double range, so
        /// the first real price wins any max or min comparison. If no history is read, high25 stays
        /// double.MinValue and low25 stays double.MaxValue.
        /// </summary>
        public double high25 = double.MinValue;//25日最高値
        public double low25 = double.MaxValue;//25日最安値
        public double highAllHist = double.MinValue;//全期間最高値
        public double lowAllHist = double.MaxValue;//全期間最安値
        public double aveAllHistPrice = 0;
        public string url = "";
        public string detailStockInfoStr = "";
        public string description = "";
        public bool isMatsuiOneday = false;
        public bool isAutoBuy = false;
        public bool didReachStopOnce = false;
        public int diffTokuUnits = 0;
        public bool didHagareMail = false; //メールだけ取ったので、高速化を試すで
        public int haritsukiABType;
        /// <summary>
        /// Remains DateTime.MinValue until a time is stored.
        /// </summary>
        public DateTime lastReachStop = DateTime.MinValue;
        public int reachPercent = 0;
        public int lastPerformStocksForStopMonitor = 0;
        public double autoBuyMagForMail = 3; //テスト用
        public int ifisWeather = -1; // 取ってなければ-1、なければ-1000、あれば0-6のindex
    }

    //StockItemにくっつけてるクラス
    public class StockItemUc
    {
        // htmlにない、UC独自操作で使う便利なURL（ヤフー掲示板とか、rss、銘柄スカウター等
        public UcStockLink sLink = new UcStockLink();

        /// <summary>
        /// sHist is null until assigned, unlike sLink, which is created together with the object.
        /// </summary>
        public List<StockHist> sHist;

        /// <summary>
        /// These fields use -1 as the not-yet-computed marker, while StockToku starts its
        /// same-named ave25price, ave25PerformStocks and yestPerformStocks at 0.
        /// </summary>
        public double ave25price = -1.0;
        public int high25Price = -1;
        public int ave25PerformStocks = -1;
        public int nSample = -1;
        public int yestPerformStocks = -1;
    }

    //マルチスレッド処理のときのパラメータがてらの構造体
    public class ThreadParam
    {
        /// <summary>
        /// Null until a caller assigns the work list.
        /// </summary>
        public List<StockRealtime> lCodes; //バックグラウンドで処理する銘柄コードの配列
        public bool isWorking = false; //この値がfalseになったスレッドから処理割り当てを増やす
        public int nProc_V2 = 0;               //処理数とか
        public int ThreadId = 0;               //スレッド識別用
        public bool doStop = false;         //中止命令で用いる(基本利用されず）
        /// <summary>
        /// DateTime.Now is read when each ThreadParam is constructed, so startDt records creation
        /// time. A caller that wants the moment the work actually starts would have to set it
        /// again.
        /// </summary>
        public DateTime startDt = DateTime.Now; //処理を走らせた時刻
        public bool debugMode = false;     //処理のデバグ用
        public string useMatsuiMyCode = "";
    }//public class ThreadParam

    //
    // 複数スレッドで処理する仕掛かり案件
    //
    public class ThreadProcessList
    {
        /// <summary>
        /// lCodes starts null and isWorking has no initializer, so it starts false.
        /// </summary>
        public List<StockRealtime> lCodes;
        public bool isWorking;
        public string useMatsuiMyCode = "";
    }

    //リアルタイム情報格納構造体
    public class StockRealtime
    {
        public StockItem si = null;
        public int curPrice = 0;    //現在価格
        public int startPrice = 0;  //始値
        public int highPrice = 0;        //高値
        public int lowPrice = 0;        //安値
        public int performStocks = 0;
        public bool processStarted = false;

    }

    public class WebPageThreadParam
    {
        //マルチスレッド対応のWebPageGetter
        public List<WebPage> listWebPage; //全部分
        public int startI; //最初担当分
        public int endI; //最後担当分
        public System.Threading.Thread th; //self
    }

    public class WebPage
    {
        public string url = "";
        public System.Text.Encoding enc = null;
        public string pageHtml = "";
    }

    [Serializable()]
    public class BackTest
    {
        /// <summary>
        /// key identifies the tally. Each suffix (BESS, BESE, BSSE, BES3, BSS3) has a win count, a
        /// loss count and a summed rate, all starting at 0.
        /// </summary>
        public string key;
        public int nTotal;
        public int winBESS;
        public int loseBESS;
        public double sumRateBESS;
        public int winBESE;
        public int loseBESE;
        public double sumRateBESE;
        public int winBSSE;
        public int loseBSSE;
        public double sumRateBSSE;
        public int winBES3;
        public int loseBES3;
        public double sumRateBES3;
        public int winBSS3;
        public int loseBSS3;
        public double sumRateBSS3;
    }
    //配点割り当て用
    public class EmergeParam
    {
        /// <summary>
        /// These fields share names and types with Config's emergeUpperMC through
        /// emergeYestPriceCurPlus block. gyakuhibuOnly sits beside Config.emergeGyakuhibu, and
        /// psMagRate is a string here while Config.emergePsMagRate is an int.
        /// </summary>
        public bool gyakuhibuOnly;
        public int emergeUpperMC;
        public int emergeUpperMCStartMinus;
        public int emergeUpperMCCurMinus;
        public double emergeUpperMCUpDnMinus;
        public int emergeLowerMC;
        public int emergeLowerMCStartPlus;
        public int emergeLowerMCCurPlus;
        public double emergeLowerMCUpDnPlus;
        public int emergeYestPrice;
        public int emergeYestPriceStartPlus;
        public int emergeYestPriceCurPlus;
        public string psMagRate = "";
    }

    public class StockHolder
    {
        public string sCode = "";
        public string sName = "";
        public string market = "";
        public string url = "";
        public string bizType = "";
        public string sType = "";
        /// <summary>
        /// The ratios start at double.MinValue and nStocks at long.MinValue, outside any real
        /// value, so an unparsed figure is recognizable. marketCap and isOneDaySell have no
        /// initializer and start at 0 and false.
        /// </summary>
        public double floatRatio = double.MinValue;
        public double foreignRatio = double.MinValue;
        public double trustRatio = double.MinValue;
        public double pensionRatio = double.MinValue;
        public double specificRatio = double.MinValue;
        public long nStocks = long.MinValue;
        public double marketCap;
        public bool isOneDaySell;
    }

    public class Config
    {
        /// <summary>
        /// This is the settings schema number. ReadFile compares a loaded file's value with 1 and
        /// then overwrites it with this initializer.
        /// </summary>
        public int version = 2;
        public bool doAutoStart = false;
        /// <summary>
        /// Has no initializer, so it defaults to false. ReadFile copies its value into
        /// doUseKabutanTech for files stamped version 1.
        /// </summary>
        public bool doUseKabutan;
        public bool doUseKabutanNensyo = false;
        public bool doUseOsoru = true;
        public bool doUseKabutanTech = true;
        public bool doUseMatsui = false;
        public int mainW = 1000;
        public int mainH = 760;
        public int subW = 840;
        public int subH = 760;
        public int extractListPnlWidth = 242;//WatchID参照で絞っている時の表の幅
        public int dayChartDistance = 400;//日足の線長さ
        public int chartDistance = 600;//分刻みの線長さ
        public int chartGraphX = 35;//凡例用の表示位置
        public int chartGraphY = 50;//凡例用の表示位置
        public DateTime lastUsed = DateTime.MinValue;
        public DateTime lastUsedMatsui = DateTime.MinValue;
        //GUI
        public int autoDeleteDays = 7;
        public int minPerformTimesForReport = 80;
        //保持銘柄タブのオプション
        public int trackType = 1;
        public int emergeNumBefore = 1;
        public int reportType = 1;
        //
        //以下急騰アップ条件
        //
        public int emergeNum = 3;
        public bool doEmail = false; //試験中
        public bool simpleMail = false;
        public bool includeAllofMylist;
        public bool tekijiMail = false;
        public bool newRegMail;
        public bool emergeMail;
        public int emergeMailSort;
        public string emergeMailSubjectHeader = "★★";
        public bool emergeSound = true;
        public double minPrice = 0;
        public int oneMonthPcnt;
        public bool emergeGyakuhibu = false;
        public int emergePsMagRate = 0;
        public string emergeWav = "C:\\WINDOWS\\Media\\ding.wav";
        public int emargeColor1 = -65536;
        public int emergeGapIndex1 = 21;
        public int emergeGapIndexV2_1 = -1; //new V2 機能
        public int emergePeakIndexV2_1 = -1; //new V2 機能
        public int emergeeUpDnIndex1 = 1;
        public int emergeUpDn2Index1 = 20;
        public int emergeHL1 = 1;
        public bool oncePerDay1 = true;
        public int emargeColor2 = -16711936;
        public int emergeGapIndex2 = 21;
        public int emergeGapIndexV2_2 = -1; //new V2 機能
        public int emergePeakIndexV2_2 = -1; //new V2 機能
        public int emergeeUpDnIndex2 = 11;
        public int emergeUpDn2Index2 = 20;
        public int emergeHL2 = 2;
        public bool oncePerDay2 = true;
        public int emargeColor3 = -16776961;
        public int emergeGapIndex3 = 3;
        public int emergeGapIndexV2_3 = -1; //new V2 機能
        public int emergePeakIndex3 = 5;
        public int emergePeakIndexV2_3 = -1; //new V2 機能
        public int emergeeUpDnIndex3 = 1;
        public int emergeUpDn2Index3 = 20;
        public int emergeHL3 = 1;
        public bool oncePerDay3 = true;
        public int emargeColor4 = -256;
        public int emergeGapIndex4 = 12;
        public int emergeGapIndexV2_4 = -1; //new V2 機能
        public int emergePeakIndex4 = 5;
        public int emergePeakIndexV2_4 = -1; //new V2 機能
        public int emergeeUpDnIndex4 = 1;
        public int emergeUpDn2Index4 = 20;
        public int emergeHL4 = 1;
        public bool oncePerDay4 = true;
        public int emargeColor5 = -65281;
        public int emergeGapIndex5 = 12;
        public int emergeGapIndexV2_5 = -1; //new V2 機能
        public int emergePeakIndex5 = 1;
        public int emergePeakIndexV2_5 = -1; //new V2 機能
        public int emergeeUpDnIndex5 = 11;
        public int emergeUpDn2Index5 = 20;
        public int emergeHL5 = 2;
        public bool oncePerDay5 = true;
        public int emargeColor6 = -16711681;
        public int emergeGapIndex6 = 3;
        public int emergeGapIndexV2_6 = -1; //new V2 機能
        public int emergePeakIndex6 = 1;
        public int emergePeakIndexV2_6 = -1; //new V2 機能
        public int emergeeUpDnIndex6 = 11;
        public int emergeUpDn2Index6 = 20;
        public int emergeHL6 = 2;
        public bool oncePerDay6 = true;
        public bool changeWaitFormPos = false;
        public int changeWaitFormPosX = 15;
        public int changeWaitFormPosY = 40;
        public int emergePeakIndex1 = 0;
        public int emergePeakIndex2 = 0;
        public string latestNewsUrl = "";
        public string latestTekijiKaijiUrl = "";
        public string tekijiExclude = "ＥＴＦ 日々の開示 投資信託 決算短信 立会外 運用";
        public string tekijiWav = "C:\\WINDOWS\\Media\\ding.wav";
        public int emergeUpperMC = 500;//上方の時価総額
        public int emergeUpperMCStartMinus;
        public int emergeUpperMCCurMinus;
        public double emergeUpperMCUpDnMinus;
        public int emergeLowerMC = 50;//下方の時価総額
        public int emergeLowerMCStartPlus;
        public int emergeLowerMCCurPlus;
        public double emergeLowerMCUpDnPlus;
        public int emergeYestPrice = 200;//前日終値
        public int emergeYestPriceStartPlus;
        public int emergeYestPriceCurPlus;
        public string latestTokuItem = "";//最新の特化銘柄ランク
        public string latestUpBestList = "";
        public string tokuExclude = "";

        public string latestSellTokuItem = "";
        public string confirmStocks = "";

        public string stockSelection = "上昇中青\n反転上昇青\nボックス黄\n下降中 赤\nデイトレ黄";
        public int perLimit = 15;
        public double pbrLimit = 2.0;
        public double yieldRateLimit = 2.0;
        public double trustRateLimit = 2.5;
        public double marketCapLimit = 300.0;
        public int performTimesLimit = 200;
        public int growthRateLimit = 100;
        public double budgetLimit = 30.0;
        public double maxMarketCap = 999999.0;
        public double minMarketCap = 50.0;
        public double minPerformTimes = 80;
        public double minKairi75 = -9999.0;
        public double maxKairi75 = -15.0;
        public double minKairi200 = -9999.0;
        public double maxKairi200 = -10.0;
        public int yosenDaytrL = 3;
        public int gekiDaytrL = 6;
        public int swingL = 2;
        public int swingH = 8;
        public int nensyoDays = 9;
        public int nensyoLow = 5;
        public int nensyoHigh = 999;
        public int nensyoCount = 7;
        public int crossDays = 3;
        public int crossLow = 3;
        public int crossHigh = 15;
        public int ichimokuUpCount = 3;

        public string fmTitle1 = "textream";
        public string fmUrl1 = "http://textream.yahoo.co.jp/rd/finance/%CODE%"; // ラベル、url
        public string fmTitle2 = "株ﾏｯﾌﾟ";
        public string fmUrl2 = "http://jp.kabumap.com/servlets/kabumap/Action?SRC=chart/base&codetext=%CODE%&middle_kind=2";
        public string fmTitle3 = "株探";
        public string fmUrl3 = "http://kabutan.jp/stock/chart?code=%CODE%";
        public string fmTitle4 = "貸借";
        public string fmUrl4 = "http://www.jsf.co.jp/de/stock/data.php?target=balance&div=%93%8C%8F%D8&code=%CODE%";
        public string fmTitle5 = "動意";
        public string fmUrl5 = "http://www.google.co.jp/search?q=%CODE%+%NAME%&safe=off&tbs=qdr%3Aw";

        public string fmTitle6 = "HP更新";
        public string fmUrl6 = "http://hpchecker.jp/company/%CODE%/";
        public string fmTitle7 = "(空)";
        public string fmUrl7 = "";
        public string fmTitle8 = "(空)";
        public string fmUrl8 = "";
        public string fmTitle9 = "(空)";
        public string fmUrl9 = "";
        public string fmTitle10 = "(空)";
        public string fmUrl10 = "";
        public string fmTitle11 = "(空)";
        public string fmUrl11 = "";
        public string fmTitle12 = "(空)";
        public string fmUrl12 = "";
        public string fmTitle13 = "(空)";
        public string fmUrl13 = "";
        public string fmTitle14 = "(空)";
        public string fmUrl14 = "";
        public string fmTitle15 = "(空)";
        public string fmUrl15 = "";

        public string abPath = "";

        public DateTime lastIfisSaved = DateTime.MinValue;
        public DateTime lastTdnetDeleted = DateTime.MinValue;
        public string lastStopData = "";
        public bool didGetPriceAfterCloseOrCloseDay = false;
        public bool isAltViewerPrimary = false;
        //代替ビュアーのパスとパラメータ例：-S123,1304 w600
        public string altViewerPath = "";
        public string altViewerParam = "-C%CODE% -D1";

        // SMTPメール設定用変数
        public string mailTo = "";
        public string mailFrom = "";
        public string smtpServer = "";
        public int smtpPort = 25;
        public string smtpAccount = "";
        public bool smtpDoRequireStartTls = false;
        public bool smtpDoRequireAuth = false;
        /// <summary>
        /// XmlSerializer writes byte[] fields such as smtpPwEncrypt and pop3PwEncrypt as base64
        /// text, and they stay null until set. Passing a null one to PasswordEncoder.Decrypt throws
        /// NullReferenceException at source.Length.
        /// </summary>
        public byte[] smtpPwEncrypt = null;
        public string pop3Server = "";
        public int pop3Port = 110;
        public string pop3Account = "";
        public string LastMessageId = "";
        public bool pop3DoRequireSsl = false;
        public byte[] pop3PwEncrypt = null;

        public string matsuiMyCode = "";
        public string matsuiScreening1 = "http://qweb8.qhit.net/matsui/YOUR_SESSION_ID/qzweb/qsearch.exe?F=screening/search_00";
        public string matsuiScreening2 = "http://qweb8.qhit.net/matsui/YOUR_SESSION_ID/qzweb/qsearch.exe?F=screening/search_00";
        public string matsuiScreening3 = "http://qweb8.qhit.net/matsui/YOUR_SESSION_ID/qzweb/qsearch.exe?F=screening/search_00";
        public bool onlyEmergeMode = false;

        //新モード
        public bool tokuOnlyMode = false;
        public int tokuMode = 0;

        /// <summary>
        /// Saves cfg as XML at xmlPath and returns true on success. On any exception it shows an
        /// error box, puts the previous file back from the backup and returns false.
        /// </summary>
        public static bool WriteFile(string xmlPath, Config cfg)
        {
            // バックアップ
            string backupPath = xmlPath + ".bak";
            // File.Move throws when the destination exists, so a stale .bak is deleted before the
            // live file is moved onto that name.
            if (System.IO.File.Exists(backupPath))
            {
                System.IO.File.Delete(backupPath);
            }
            if (System.IO.File.Exists(xmlPath))
            {
                // Moving rather than copying leaves no file at xmlPath during the write. If the
                // process stops before the final cleanup, the .bak survives and ReadFile puts it
                // back.
                System.IO.File.Move(xmlPath, backupPath);
            }

            bool ret = false;
            StreamWriter sw = null;
            try
            {
                System.Xml.Serialization.XmlSerializer xmlSerializer = new XmlSerializer(typeof(Config));
                // StreamWriter(path) creates the file, or truncates an existing one, and writes
                // UTF-8.
                sw = new System.IO.StreamWriter(xmlPath);
                xmlSerializer.Serialize(sw, cfg);
                sw.Close();
                // sw is set to null after Close so that the catch block does not close it a second
                // time.
                sw = null;
                ret = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ":設定ファイルの書き込みが出来ません。", null, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                if (sw != null) sw.Close();
                // The partial file is deleted before the backup is moved back, because Move would
                // fail onto an existing file. File.Delete does nothing when the file is absent.
                System.IO.File.Delete(xmlPath);
                if (System.IO.File.Exists(backupPath))
                {
                    System.IO.File.Move(backupPath, xmlPath);
                }
                ret = false;
            }

            // バックアップ削除
            if (System.IO.File.Exists(backupPath))
            {
                // After a successful write this removes the previous contents. After a failure the
                // backup has already been moved back to xmlPath, so usually nothing is left to
                // delete.
                System.IO.File.Delete(backupPath);
            }

            return ret;
        }

        /// <summary>
        /// Loads settings from xmlPath after first recovering from an interrupted WriteFile. It
        /// falls back to a default Config when the file is missing or fails to parse.
        /// </summary>
        public static CheckStock.Config ReadFile(string xmlPath)
        {
            // バックアップ
            string backupPath = xmlPath + ".bak";
            if (System.IO.File.Exists(backupPath))
            {
                // The file at xmlPath may be half-written, so it is deleted before the backup
                // replaces it.
                if (System.IO.File.Exists(xmlPath))
                {
                    System.IO.File.Delete(xmlPath);
                }
                System.IO.File.Move(backupPath, xmlPath);
            }

            // 設定クラス生成
            Config ret = new Config();
            // When no file exists, the default Config is returned without the version step below.
            if (System.IO.File.Exists(xmlPath) == true)
            {
                FileStream fs = null;
                try
                {
                    System.Xml.Serialization.XmlSerializer xmlSerializer = new XmlSerializer(typeof(Config));
                    fs = new System.IO.FileStream(xmlPath,
                                         System.IO.FileMode.Open,
                                         System.IO.FileAccess.Read);
                    ret = new Config();
                    // XmlSerializer builds a Config with its initializers and then sets only the
                    // elements present, so fields missing from an older file keep their defaults.
                    ret = (Config)xmlSerializer.Deserialize(fs);

                    fs.Close();
                    fs = null;
                }
                catch
                {
                    // Any read or parse exception is swallowed and replaced by a default Config,
                    // and no message is shown, unlike in WriteFile.
                    if (fs != null) fs.Close();
                    ret = new Config();
                }

                // バージョンアップ処理
                if (ret.version == 1)
                {
                    // Example: a file stamped version 1 with doUseKabutan false loads
                    // doUseKabutanTech as false instead of its default true.
                    ret.doUseKabutanTech = ret.doUseKabutan;
                }
                // The stamp is then raised to the current initializer (2), so the next WriteFile
                // saves the file as current. A file with no version element already reads as 2 and
                // skips the copy.
                ret.version = new Config().version;
            }

            return ret;
        }
    }//public class Config

    public class StockCsv
    {
        public DateTime dt;
        public string line = "";
        public string sCode = "";
        public string sName = "";
        public string sPercent = "";
    }//public class StockCsv

    public class PasswordEncoder
    {
        /// <summary>
        /// The private constructor prevents instances, and every member is static.
        /// </summary>
        private PasswordEncoder()
        {

        }

        /// <summary>
        /// キーから Len 文字でキーを生成する
        /// </summary>
        /// <param name="keyString">キーとなる文字列</param>
        /// <param name="len">指定する長さ</param>
        /// <returns>キー</returns>
        private static byte[] GenerateKey(string keyString, int len)
        {
            byte[] src = new byte[len];

            for (int i = 0; i < len; i++)
            {
                // Example with key "ab" and len 4: the chars 97 and 98 give 97+0, 98+1, 97+2,
                // 98+3, which is 97, 99, 99, 101. In the default unchecked context a sum above 255
                // keeps only its low 8 bits. An empty key string makes i % 0 throw
                // DivideByZeroException.
                src[i] = (byte)(keyString[i % keyString.Length] + i);
            }

            return src;
        }

        /// <summary>
        /// キーから Len 文字で初期化ベクトルを作成する
        /// </summary>
        /// <param name="keyString">キーとなる文字列</param>
        /// <param name="len">指定する長さ</param>
        /// <returns>初期化ベクトル</returns>
        private static byte[] GenerateIV(string keyString, int len)
        {
            byte[] src = new byte[len];

            for (int i = 0; i < len; i++)
            {
                // Same walk with subtraction: key "ab" and len 4 give 97-0, 98-1, 97-2, 98-3,
                // which is 97, 97, 95, 95.
                src[i] = (byte)(keyString[i % keyString.Length] - i);
            }

            return src;
        }

        /// <summary>
        /// 文字列を暗号化する
        /// </summary>
        /// <param name="password">暗号化する文字列</param>
        /// <param name="key">パスワード文字列</param>
        /// <returns>暗号化されたデータ</returns>
        public static byte[] Encrypt(string password, string key)
        {
            // The extra provider instances are created only to read the default sizes: 24 bytes
            // for the TripleDES key and 8 for the IV. Both Key and IV are derived from the key
            // string with GenerateKey, and Decrypt repeats exactly this derivation, so the two
            // must change together or earlier ciphertext no longer decrypts.
            var dc = new TripleDESCryptoServiceProvider()
            {
                Key = GenerateKey(key, new TripleDESCryptoServiceProvider().Key.Length),
                IV = GenerateKey(key, new TripleDESCryptoServiceProvider().IV.Length)
            };

            // Encoding.Unicode is UTF-16 little-endian, two bytes per char. "abc" becomes 6 bytes,
            // which the default PKCS7 padding fills out to one 8-byte block; an 8-byte input
            // becomes 16 bytes of output.
            byte[] data = Encoding.Unicode.GetBytes(password);

            using (var ms = new MemoryStream())
            using (var cs = new CryptoStream(ms, dc.CreateEncryptor(dc.Key, dc.IV), CryptoStreamMode.Write))
            {
                cs.Write(data, 0, data.Length);
                // Closing the CryptoStream writes the final padded block, so reading ms before
                // this would lose it. Closing also closes ms, but MemoryStream.ToArray still
                // returns the bytes after close.
                cs.Close();

                var enc = ms.ToArray();
                ms.Close();

                return enc;
            }
        }

        /// <summary>
        /// データを復号する
        /// </summary>
        /// <param name="source">暗号化されたデータ</param>
        /// <param name="key">パスワード文字列</param>
        /// <returns>復号された文字列</returns>
        public static string Decrypt(byte[] source, string key)
        {
            // Uses the same key and IV derivation as Encrypt, so only ciphertext produced with the
            // same key string decodes back to the original text.
            var dc = new TripleDESCryptoServiceProvider()
            {
                Key = GenerateKey(key, new TripleDESCryptoServiceProvider().Key.Length),
                IV = GenerateKey(key, new TripleDESCryptoServiceProvider().IV.Length)
            };

            using (var ms = new MemoryStream())
            using (var cs = new CryptoStream(ms, dc.CreateDecryptor(dc.Key, dc.IV), CryptoStreamMode.Write))
            {
                // A null source throws at source.Length. Closing the stream runs the final block
                // and strips the padding before ToArray reads the plaintext bytes.
                cs.Write(source, 0, source.Length);
                cs.Close();

                var value = ms.ToArray();
                ms.Close();

                // Decodes with Encoding.Unicode to match the encoding used in Encrypt.
                return Encoding.Unicode.GetString(value);
            }
        }
    }//public class PasswordEncoder
}
