namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 社員の記事写真に対して行う操作を表します。
    /// </summary>
    public enum OperationType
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
    }
}
