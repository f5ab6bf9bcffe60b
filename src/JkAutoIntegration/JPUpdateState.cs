namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 給与と人事のマスター同期情報のどちらが新しいかを表します。
    /// </summary>
    public enum JPUpdateState
    {
        /// <summary>
        /// 更新日時が同じ
        /// </summary>
        None,

        /// <summary>
        /// 給与のほうが新しい
        /// </summary>
        PayLatest,

        /// <summary>
        /// 人事のほうが新しい
        /// </summary>
        JkLatest,
    }
}
