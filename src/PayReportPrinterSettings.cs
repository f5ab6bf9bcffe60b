using TORMETO.Pay.ClTools;
using System.Drawing.Printing;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>給与のプリンタ設定用BE</summary>
    public class BEPayReportPrinterSettings : BEPrinterSettings
    {
        /// <summary>コンストラクタ</summary>
        public BEPayReportPrinterSettings() { }

        /// <summary>帳票名</summary>
        public string ReportName { get; set; }
    }
}
