namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社保チェックで呼び出されたPayShahoCheckManagerのメソッドを表します。
    /// </summary>
    public enum PayShahoCheckManagerMethodType
    {
        /// <summary>
        /// 入力時のチェック（CheckForInput）
        /// </summary>
        CheckForInput,

        /// <summary>
        /// 社保対象チェックの起動のみ（KickShahoTaishoCheck）
        /// </summary>
        KickShahoTaishoCheck,
    }
}
