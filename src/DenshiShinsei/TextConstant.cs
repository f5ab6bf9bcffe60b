namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請のメッセージに使う定型文
    /// </summary>
    internal static class TextConstant
    {
        /// <summary>
        /// 登録処理の名前（エラーメッセージの前置き）
        /// </summary>
        internal static class RegisterDealing
        {
            /// <summary>
            /// 社会保険の登録
            /// </summary>
            public const string ShakaiHoken = "「社会保険の登録」で";
        }
    }
}
