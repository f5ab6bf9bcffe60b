/*
 * Turns an error code returned by the portal into extra text to show after the error. Only codes
 * present in a static table have text.
 */
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナポータルから返却されるエラー情報を表します。
    /// </summary>
    public static class MynaErrorInfo
    {
        #region パブリックメソッド

        /// <summary>
        /// エラーコードに対応する追加メッセージを取得します。
        /// </summary>
        /// <param name="errorCode">エラーコード。</param>
        /// <returns>エラーコードに対応する追加メッセージ。</returns>
        public static string GetAdditionalMessage(string errorCode)
        {
            // Lookups are exact and case-sensitive. A null errorCode makes Dictionary throw
            // ArgumentNullException.
            if (s_ErrorCodeAndAdditionalMessage.TryGetValue(errorCode, out var additionalMessage))
            {
                return additionalMessage;
            }
            // An unknown code gives an empty string, so the result can be appended to a message
            // without a null check.
            return string.Empty;
        }
        #endregion

        #region プライベート静的フィールド

        /// <summary>
        /// エラーコードと追加メッセージのディクショナリ。
        /// </summary>
        private static readonly Dictionary<string, string> s_ErrorCodeAndAdditionalMessage = new Dictionary<string, string>
        {
            { "E0902", "（法人番号不一致）" },
        };
        #endregion
    }
}
