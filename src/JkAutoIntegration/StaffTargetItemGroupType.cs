namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 人事の社員情報の取得・更新を行う項目グループを表します。名前がそのまま人事へのURIになります。
    /// </summary>
    public enum StaffTargetItemGroupType
    {
        /// <summary>
        /// 基本情報
        /// </summary>
        Personal,

        /// <summary>
        /// 就労情報
        /// </summary>
        Work,

        /// <summary>
        /// 住所
        /// </summary>
        Address,

        /// <summary>
        /// 記事写真の索引
        /// </summary>
        ImageIndex,

        /// <summary>
        /// 給与データ
        /// </summary>
        Pay,

        /// <summary>
        /// 社会保険・雇用保険
        /// </summary>
        Shaho,

        /// <summary>
        /// 家族
        /// </summary>
        Family,

        /// <summary>
        /// すべて
        /// </summary>
        All,

        /// <summary>
        /// 異動（所属の変更履歴）
        /// </summary>
        Change,

        /// <summary>
        /// 休職・退職
        /// </summary>
        Layoff,
    }
}
