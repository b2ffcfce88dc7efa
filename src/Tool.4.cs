using System;
using System.Collections.Generic;

namespace CheckStock
{
    public static partial class Tool
    {
        public static void getBasicsFromKabutan(string code, ref StockItem si, Form1 f) { throw new NotImplementedException(); }
        public static void createReport(string sCode, string myCode, StockItem si, List<StockHist> h, bool f, int detailMode, ref string report, Form1 form) { throw new NotImplementedException(); }
        public static StockItem createReport(string codeOrUrl, string myCode, bool f, int detailMode, ref string report, Form1 form) { throw new NotImplementedException(); }
        public static string allLinksOfReportWin(string sCode, string sName, Form1 form) { throw new NotImplementedException(); }
    }
}
