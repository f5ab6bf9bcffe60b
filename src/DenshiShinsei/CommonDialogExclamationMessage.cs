/*
 * Provides the warning texts for certificate file problems: fixed constants for missing input, a
 * missing file and a wrong password, plus one builder for read failures.
 */
using System;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>注意ダイアログの文言の組み立てを行います。</summary>
    internal static class CommonDialogExclamationMessage
    {
        /// <summary>電子証明書のファイルパス文字入力無し</summary>
        public  const string NotInputCertificateFilePath = "電子証明書のファイルを指定してください。";

        /// <summary>電子証明書のファイル存在無し</summary>
        public const string NotExistCertificateFile = "電子証明書のファイルが存在しません。";

        /// <summary>電子証明書パスワード誤り、ファイル破損時</summary>
        public const string IncorrectCertificatePassword = "パスワードに誤りがあります。";

        /// <summary>電子証明書の読み込みに失敗</summary>
        public static string GetReadCertificateFailure(string errorCode, string errorMessage)
        {
            // For example, errorCode "E01" and message "X" give two lines, the second being
            // "(E01)X". Null parts become empty through concatenation.
            return "電子証明書ファイルの読み込みに失敗しました。" + Environment.NewLine + "(" + errorCode + ")" + errorMessage;
        }

    }

}
