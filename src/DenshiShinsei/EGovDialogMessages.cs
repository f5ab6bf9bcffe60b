/*
 * Builds the warning texts, captions and guide text for the e-Gov certificate and user-ID dialogs.
 * The three certificate-file warnings share one caption, chosen by CertificateWorkType, so each
 * message names the certificate being appended, updated or deleted. Because each warning is built
 * from that caption, an unexpected work type throws from the caption lookup instead of producing a
 * message.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>e-Gov のダイアログで使う注意の文言の組み立てを行います。</summary>
    internal static class EGovDialogExclamationMessage
    {
        /// <summary>利用者IDが同一文字だけ</summary>
        public const string SameCharUserId = "利用者IDには、同一文字のみの文字列は指定できません。";

        /// <summary>対象の電子証明書のファイルパス文字入力無し</summary>
        public static string GetNotInputTargetCertificateFilePath(CertificateWorkType workType)
        {
            // Example: for EGovAppend this returns the append caption followed by the request to
            // specify its file.
            return CertificateChangeDialogCaption.GetTargetCertificateCaption(workType) + "のファイルを指定してください。";
        }

        /// <summary>対象の電子証明書のファイル存在無し</summary>
        public static string GetNotExistTargetCertificateFile(CertificateWorkType workType)
        {
            return CertificateChangeDialogCaption.GetTargetCertificateCaption(workType) + "のファイルが存在しません。";
        }

        /// <summary>対象の電子証明書のパスワード誤り</summary>
        public static string GetIncorrectTargetCertificatePassword(CertificateWorkType workType)
        {
            return CertificateChangeDialogCaption.GetTargetCertificateCaption(workType) + "のパスワードに誤りがあります。";
        }
    }

    /// <summary>電子証明書の変更ダイアログの見出しの組み立てを行います。</summary>
    internal static class CertificateChangeDialogCaption
    {
        /// <summary>作業の種類に応じた対象の電子証明書の見出し</summary>
        public static string GetTargetCertificateCaption(CertificateWorkType workType)
        {
            // Each work type maps to a fixed caption text. Nothing is cached, so every call builds
            // the string again.
            switch (workType)
            {
                case CertificateWorkType.EGovAppend:
                    return "追加する電子証明書";
                case CertificateWorkType.EGovUpdate:
                    return "更新後の電子証明書";
                case CertificateWorkType.EGovDelete:
                    return "削除する電子証明書";
                // MynaUpdate returns the same caption text as EGovUpdate.
                case CertificateWorkType.MynaUpdate:
                    return "更新後の電子証明書";
                default:
                    // Any value not listed throws instead of returning an empty caption. Every
                    // message in EGovDialogExclamationMessage inherits this behavior.
                    throw new TORMETO.BaseFramework.TormetoArgumentException("想定外の電子証明書に対する作業の種類が指定されました。");
            }
        }
    }

    /// <summary>利用者IDの登録ダイアログのガイド文言です。</summary>
    internal static class UserIdRegisterDialogGuideMessage
    {
        /// <summary>利用者IDが登録済みの場合</summary>
        public static readonly string Registered =
            "利用者IDと電子証明書はe-Gov電子申請システムに登録済みです。" + System.Environment.NewLine +
            "別の利用者IDで登録し直す場合は、利用者IDと電子証明書を指定してください。";
    }
}
