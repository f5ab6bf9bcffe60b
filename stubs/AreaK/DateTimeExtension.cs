// Stand-in for TORMETO.BaseFramework.DateTimeExtension of the maker's framework: the Western-calendar (西暦) text of a date.
using System.Globalization;

namespace TORMETO.BaseFramework
{
    public static partial class DateTimeExtension
    {
        /// <summary>西暦の書式（DateTime の書式）で日付を文字列にします。空の日付は空文字列です。</summary>
        public static string ToSeirekiString(this IntDate date, string format)
        {
            return date == IntDate.Empty ? string.Empty : date.ToDateTime().ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
