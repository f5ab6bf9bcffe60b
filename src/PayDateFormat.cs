/*
 * Returns composite format strings with one {0} placeholder, for use with string.Format and a
 * date, in three separator styles. Unknown DateFormatType values throw TormetoArgumentException.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// 日付フォーマット文字列を取得するクラスです。
	/// </summary>
	public class PayDateFormat
    {
        /// <summary>
        /// 日付文字列のフォーマット文字列を取得する
        /// </summary>
        /// <param name="formatType">フォーマットタイプ</param>
        /// <param name="koyomiMode">暦モード。</param>
        /// <returns>日付のフォーマット文字列</returns>
        public static string GetFull(DateFormatType formatType, KoyomiMode koyomiMode)
        {
            // Any KoyomiMode other than Seireki selects the era form, where %g gives the era name
            // and %y the year, both from the formatting culture's calendar. Seireki uses a
            // four-digit yyyy instead. Month and day are always two digits.
            switch (formatType)
            {
                case DateFormatType.NoneSeparate:
                    return koyomiMode != KoyomiMode.Seireki
                        ? "{0:%g}{0:%y}{0:MM}{0:dd}"
                        : "{0:yyyy}{0:MM}{0:dd}";

                case DateFormatType.SlashSeparate:
                    return koyomiMode != KoyomiMode.Seireki
                        ? "{0:%g}{0:%y}/{0:MM}/{0:dd}"
                        : "{0:yyyy}/{0:MM}/{0:dd}";

                case DateFormatType.JapaneseSaparate:
                    return koyomiMode != KoyomiMode.Seireki
                        ? "{0:%g}{0:%y}年{0:MM}月{0:dd}日"
                        : "{0:yyyy}年{0:MM}月{0:dd}日";

                default:
                    throw new TormetoArgumentException("想定外のDateFormatType型の値が渡されました");
            }
        }

        /// <summary>
        /// 和暦のフォーマットを取得する(元号なし)
        /// </summary>
        public static string GetWarekiWithoutGengo(DateFormatType formatType)
        {
            // Uses the same three layouts as the era form of GetFull, minus the %g era name, so
            // only the year from the culture's calendar remains.
            switch (formatType)
            {
                case DateFormatType.NoneSeparate:
                    return "{0:%y}{0:MM}{0:dd}";

                case DateFormatType.SlashSeparate:
                    return "{0:%y}/{0:MM}/{0:dd}";

                case DateFormatType.JapaneseSaparate:
                    return "{0:%y}年{0:MM}月{0:dd}日";

                default:
                    throw new TormetoArgumentException("想定外のDateFormatType型の値が渡されました");
            }
        }
    }
}
