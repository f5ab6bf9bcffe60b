// Stand-in for TORMETO.BaseFramework.DateTimeExtension of the maker's framework: the Western-calendar (西暦) text of a date.
using System.Globalization;

namespace TORMETO.BaseFramework
{
    public static partial class DateTimeExtension
    {
        /// <summary>西暦の書式（DateTime の書式、または日付を {0} で指す複合書式）で日付を文字列にします。空の日付は空文字列です。</summary>
        public static string ToSeirekiString(this IntDate date, string format)
        {
            if (date == IntDate.Empty)
            {
                return string.Empty;
            }
            // 複合書式（"{0:yyyy}/{0:MM}" のように日付を {0} で指すもの）も受け付けます。
            return format.Contains("{0") ? string.Format(CultureInfo.InvariantCulture, format, date) : date.ToDateTime().ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
