// Stand-in for StringTool, EntityValidator and the IntDate members of the maker's framework TORMETO.BaseFramework that
// the electronic-application records use: Japanese width conversions, lengths in Shift_JIS bytes, safe substrings,
// the Japanese-era and Western formats of a date.
using System;
using System.Globalization;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.BaseFramework
{
    /// <summary>文字列の操作。</summary>
    public static partial class StringTool
    {
        /// <summary>半角カナを全角カナにします。</summary>
        public static string ToZenkakuKana(string value) => DenshiShinseiZenkaku.ToZenkakuKana(value);

        /// <summary>全角カナを半角カナにします。</summary>
        public static string ToHankakuKana(string value) => DenshiShinseiZenkaku.ToHankakuKana(value);

        /// <summary>Shift_JIS でのバイト数を取得します。</summary>
        public static int GetStringLength(string value) => FdDataConverter.GetByteLength(value);

        /// <summary>左を指定の文字で埋めて指定の長さにします。</summary>
        public static string PadLeft(string value, int totalWidth, char paddingChar) => (value ?? string.Empty).PadLeft(totalWidth, paddingChar);

        /// <summary>範囲を超えても例外にならない部分文字列を取得します。</summary>
        public static string GetSubString(this string value, int startIndex, int length)
        {
            if (value == null || startIndex >= value.Length)
            {
                return string.Empty;
            }
            return value.Substring(startIndex, Math.Min(length, value.Length - startIndex));
        }
    }

    /// <summary>エンティティの値の検証。</summary>
    public static partial class EntityValidator
    {
        /// <summary>文字数が範囲内か（null は 0 文字）。</summary>
        public static bool IsSafeUnicodeLength(string value, int minLength, int maxLength)
        {
            int length = value?.Length ?? 0;
            return minLength <= length && length <= maxLength;
        }

        /// <summary>Shift_JIS のバイト数が範囲内か（null は 0 バイト）。</summary>
        public static bool IsSafeLength(string value, int minLength, int maxLength)
        {
            int length = FdDataConverter.GetByteLength(value);
            return minLength <= length && length <= maxLength;
        }
    }

    public partial struct IntDate
    {
        /// <summary>空の日付か。</summary>
        public bool IsEmpty() => Value == 0;

        /// <summary>書式化します（空なら空文字）。</summary>
        public string ToString(string format) => ToString(format, CultureInfo.InvariantCulture);

    }
}
