/*
 * Provides the confirmation texts shown above certificate details when a certificate is chosen for
 * registering, logging in to, or signing for e-Gov or マイナポータル. Only the registration text with the
 * user ID is built per call; every other text is a fixed read-only string joined with
 * Environment.NewLine.
 */
using System;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>ガイド文言の組み立てを行います。</summary>
    internal static class CertificateCheckDialogGuideMessage
    {
        /// <summary>利用者ID文言取得</summary>
        /// <param name="userId">利用者ID</param>
        public static String GetEGovUserId( String userId )
        {
            // The result has three lines. For example, "A001" gives a first line of "利用者ID：A001
            // と、". A null userId is formatted as an empty string.
            return String.Format("利用者ID：{0} と、"  + Environment.NewLine +
                                 "以下の電子証明書をe-Gov電子申請システムに登録します。" + Environment.NewLine +
                                 "この内容で登録してもよろしいですか？",
                                 userId);
        }

        /// <summary>e-Gov電子申請システムの署名用証明書の指定-リソースチェック(確認)コメント</summary>
        /// <remarks>指定した証明書で送信する旨を通知する。</remarks>
        public static readonly String EGovSignatureAdd =
            "以下の電子証明書で、e-Gov電子申請システムにログイン、および、申請データの署名をします。" + Environment.NewLine + 
            "内容を確認して、OKをクリックしてください。";

        /// <summary>e-Gov電子申請システムの署名用証明書の指定-リソースチェック(確認)コメント</summary>
        public static readonly String EGovSignatureAddCheck =
         "以下の電子証明書で署名を追加します。" + Environment.NewLine + "内容を確認して、OKをクリックしてください。";

        /// <summary>e-Gov電子申請システムの認証用証明書の指定-リソースチェック(確認)コメント</summary>
        public static readonly String EGovAuthenticate =
            "以下の電子証明書でe-Gov電子申請システムにログインします。" + Environment.NewLine + "内容を確認して、OKをクリックしてください。";

        /// <summary>マイナポータルの署名用証明書(送信用)の指定-リソースチェック(確認)コメント</summary>
        public static readonly String MynaSendAuthenticate =
            "以下の電子証明書でマイナポータルにログイン、および、申請データの署名をします。" + Environment.NewLine + "内容を確認して、OKをクリックしてください。";

        /// <summary>マイナポータルの認証用証明書(照会番号取得用)の指定-リソースチェック(確認)コメント</summary>
        public static readonly String MynaReferenceAuthenticate =
            "以下の電子証明書でマイナポータルにログインします。" + Environment.NewLine + "内容を確認して、OKをクリックしてください。";

    }

}
