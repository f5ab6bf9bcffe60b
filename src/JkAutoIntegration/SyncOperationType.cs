namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 同期処理の操作の種類を表します。
    /// </summary>
    public enum SyncOperationType
    {
        /// <summary>
        /// 操作なし
        /// </summary>
        None,

        /// <summary>
        /// 登録
        /// </summary>
        Create,

        /// <summary>
        /// 修正
        /// </summary>
        Modify,

        /// <summary>
        /// 削除
        /// </summary>
        Erase,

        /// <summary>
        /// 連動対象外
        /// </summary>
        WithoutIntegration,
    }
}
