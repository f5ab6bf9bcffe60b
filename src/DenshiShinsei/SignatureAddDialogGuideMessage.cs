using System;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 署名の追加ダイアログで使用するメッセージを管理します。
    /// </summary>
    internal static class SignatureAddDialogGuideMessage
    {
        /// <summary>
        /// 署名の追加ダイアログのガイドメッセージ
        /// </summary>
        public static readonly string SignatureAdd =
            $"署名を追加します。{ Environment.NewLine }" +
            $"電子証明書を指定して、パスワードを入力してください。";
    }
}
