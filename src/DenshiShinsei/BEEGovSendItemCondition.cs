namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using TORMETO.BaseFramework;

    /// <summary>
    /// 送付情報を表すビジネスエンティティです。
    /// </summary>
    public class BEEGovSendItemCondition
    {
        #region プロパティ　

        // 取得対象
        public SendItemType SendItemType { get; set; }

        // 送付開始年月日
        public IntDate SendDateFrom { get; set; }

        // 送付終了年月日
        public IntDate SendDateTo { get; set; }

        #endregion
    }
}
