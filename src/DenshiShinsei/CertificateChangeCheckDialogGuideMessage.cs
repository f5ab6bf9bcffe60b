using System;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>ガイド文言の組み立てを行います。</summary>
    internal static class CertificateChangeCheckDialogGuideMessage
    {
        /// <summary>e-Gov電子申請システムの指定-リソースチェック(確認)コメント(更新対象文言)</summary>
        public const String EGovUpdateTarget = "以下の電子証明書でe-Gov電子申請システムを更新します。";

        /// <summary>e-Gov電子申請システムの指定-リソースチェック(確認)コメント(ログイン電子証明書文言)</summary>
        public static readonly String EGovUpdateLogin =
            "以下の電子証明書でe-Gov電子申請システムにログインします。" + Environment.NewLine +
            Environment.NewLine +
            "※登録が終わると、この電子証明書ではログインできなくなります。" + Environment.NewLine +
            "　次回からは、更新で指定した新しい電子証明書を使用してログインしてください。";
        /// <summary>e-Gov電子申請システムの指定情報の削除-リソースチェック(確認)コメント(削除対象文言)</summary>
        public const String EGovDeleteTarget = "以下のe-Gov電子申請システムに登録された電子証明書の情報を削除します。";

        /// <summary>マイナポータルの電子証明書の更新-リソースチェック(確認)コメント(更新後電子証明書文言)</summary>
        public const String MynaUpdateTarget = "以下の電子証明書で更新します。";

        /// <summary>マイナポータルの電子証明書の更新-リソースチェック(確認)コメント(更新前電子証明書文言)</summary>
        public const String MynaUpdateLogin = "使用していた電子証明書の内容です。";

    }

}
