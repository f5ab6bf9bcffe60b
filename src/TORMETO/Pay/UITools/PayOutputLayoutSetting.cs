/*
 * Plain property bag of layout choices: three page-break flags, two LayoutItem type and count
 * pairs, and the ShikyubiOutput flag, with no logic of its own.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.UITools
{
    public class PayOutputLayoutSetting
    {
        public bool NewPageKyuyo { get; set; }
        public bool NewPageShoyo { get; set; }
        public bool PageBreakBetweenKyuyoAndShoyo { get; set; }
			
        public LayoutItem LayoutItemType { get; set; }
        public int FixItemCount { get; set; }
        public LayoutItem MonthItemType { get; set; }
        public int MonthItemCount { get; set; }
        public bool ShikyubiOutput { get; set; }
    }
}
