namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 人事側の処理が失敗した理由の種類を表します。
    /// </summary>
    public enum JkResultFailureType
    {
        /// <summary>
        /// 失敗していない
        /// </summary>
        None,

        /// <summary>
        /// 排他制御（他のプログラムが実行中）による失敗
        /// </summary>
        ExclusiveProcess,

        /// <summary>
        /// その他の失敗
        /// </summary>
        Other,
    }
}
