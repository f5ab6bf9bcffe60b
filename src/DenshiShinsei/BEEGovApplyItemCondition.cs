using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 申請の送信状況・受信状況の一覧の取得条件を表すクラス
    /// </summary>
    public class BEEGovApplyItemCondition
    {
        /// <summary>
        /// 送信or受信種類
        /// </summary>
        public SendItemType SendItemType { get; set; }

        /// <summary>
        /// 対象送信日From(国税・申請)
        /// </summary>
        public IntDate SendDateFrom { get; set; }

        /// <summary>
        /// 対象送信日To(国税・申請)
        /// </summary>
        public IntDate SendDateTo { get; set; }
    }
}
