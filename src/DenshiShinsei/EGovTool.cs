using System;
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Govの連携用の便利クラス
    /// </summary>
    internal static class EGovTool
    {
        /// <summary>
        /// Date-only format used for doc_download_expired_date. DateTimeFormat is the default for
        /// all other fields.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd";
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// eGOVから送られてくるjson文字列から日付型を取得します。
        /// </summary>
        /// <param name="dateTime">応答から送られてきた日付の文字列</param>
        /// <param name="format">日付型のフォーマット</param>
        /// <returns>日付</returns>
        public static DateTime GetDateTimeFromJsonString( string dateTime, string format = DateTimeFormat )
        {
            // MinValue marks "no value" instead of throwing. Callers must treat it as absent.
            if ( string.IsNullOrEmpty( dateTime ) ) return DateTime.MinValue;
            // Exact match under the invariant culture, so a "T" separator or fractional seconds
            // throws FormatException.
            return DateTime.ParseExact(dateTime, format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None );
        }
    }
}
