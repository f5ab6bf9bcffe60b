// Stand-in for TORMETO.BaseFramework.IntDate, KoyomiMode and IntDateDisplayStyle of the maker's framework:
// a date held as the integer yyyymmdd, with the Japanese era display the callers ask for.
using System;
using System.Globalization;

namespace TORMETO.BaseFramework
{
    /// <summary>暦モード（西暦・和暦）。</summary>
    public enum KoyomiMode
    {
        Seireki,
        Wareki,
    }

    /// <summary>日付の表示形式。</summary>
    public enum IntDateDisplayStyle
    {
        Full,
        EraOnly,
        /// <summary>漢字の年月日。</summary>
        Kanji,
        /// <summary>漢字の年月日（年・月・日を2桁に0で埋めます）。</summary>
        KanjiZeroGe2Gr,
        /// <summary>漢字の年月日と曜日。</summary>
        FullWithWeek,
        /// <summary>年/月/日（月・日を2桁に空白で埋めます）。</summary>
        YYYYMMDDSpace,
        /// <summary>年/月/日（月・日を2桁に0で埋めます。並べ替えに使えます）。</summary>
        YMDSlash3,
    }

    /// <summary>yyyymmdd の整数で表す日付。0 は空。</summary>
    [Serializable]
    public partial struct IntDate : IComparable<IntDate>, IComparable, IFormattable
    {
        private static readonly (int Start, string Name)[] s_Eras =
        {
            (20190501, "令和"), (19890108, "平成"), (19261225, "昭和"), (19120730, "大正"), (18680125, "明治"),
        };

        public static readonly IntDate Empty = new IntDate(0);

        public IntDate(int value) { Value = value; }

        public IntDate(DateTime date) { Value = date.Year * 10000 + date.Month * 100 + date.Day; }

        public IntDate(int year, int month, int day) : this(new DateTime(year, month, day)) { }

        public int Value { get; }
        public int Year => Value / 10000;
        public int Month => Value / 100 % 100;
        public int Day => Value % 100;

        public static bool Validate(IntDate date)
        {
            return date.Year >= 1 && date.Month >= 1 && date.Month <= 12 && date.Day >= 1
                && date.Day <= DateTime.DaysInMonth(date.Year, date.Month);
        }

        public DateTime ToDateTime() => new DateTime(Year, Month, Day);

        public IntDate AddDays(int days) => new IntDate(ToDateTime().AddDays(days));
        public IntDate AddMonths(int months) => new IntDate(ToDateTime().AddMonths(months));
        public IntDate AddYears(int years) => new IntDate(ToDateTime().AddYears(years));

        /// <summary>元号名と和暦年を返します。</summary>
        public static (string Era, int Year) GetEra(IntDate date)
        {
            foreach (var era in s_Eras)
            {
                if (date.Value >= era.Start)
                {
                    return (era.Name, date.Year - era.Start / 10000 + 1);
                }
            }
            return (string.Empty, date.Year);
        }

        public string ToDisplayString(KoyomiMode koyomi, IntDateDisplayStyle style)
        {
            if (this == Empty)
            {
                return string.Empty;
            }
            string year;
            if (koyomi == KoyomiMode.Wareki)
            {
                var era = GetEra(this);
                year = era.Era + (era.Year == 1 ? "元" : era.Year.ToString()) + "年";
            }
            else
            {
                year = Year + "年";
            }
            if (style == IntDateDisplayStyle.KanjiZeroGe2Gr)
            {
                var era = GetEra(this);
                year = koyomi == KoyomiMode.Wareki ? era.Era + era.Year.ToString("00") + "年" : year;
                return string.Format("{0}{1:00}月{2:00}日", year, Month, Day);
            }
            if (style == IntDateDisplayStyle.YYYYMMDDSpace || style == IntDateDisplayStyle.YMDSlash3)
            {
                var yearNumber = koyomi == KoyomiMode.Wareki ? GetEra(this).Era + GetEra(this).Year.ToString("00") : Year.ToString("0000");
                return style == IntDateDisplayStyle.YMDSlash3
                    ? string.Format("{0}/{1:00}/{2:00}", yearNumber, Month, Day)
                    : string.Format("{0}/{1,2}/{2,2}", yearNumber, Month, Day);
            }
            if (style == IntDateDisplayStyle.FullWithWeek)
            {
                return string.Format("{0}{1}月{2}日（{3}）", year, Month, Day, "日月火水木金土"[(int)new DateTime(Year, Month, Day).DayOfWeek]);
            }
            return style == IntDateDisplayStyle.EraOnly ? year : string.Format("{0}{1}月{2}日", year, Month, Day);
        }

        /// <summary>%g（元号）と %y / yy（和暦年）を解釈して書式化します。そのほかは DateTime の書式です。</summary>
        public string ToString(string format, IFormatProvider provider)
        {
            if (this == Empty)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(format))
            {
                return Value.ToString();
            }
            var era = GetEra(this);
            switch (format)
            {
                case "%g": return era.Era;
                case "%y": return (era.Year % 100).ToString();
                case "yy": return (era.Year % 100).ToString("00");
                default: return ToDateTime().ToString(format, provider ?? CultureInfo.InvariantCulture);
            }
        }

        public override string ToString() => Value.ToString();
        public int CompareTo(IntDate other) => Value.CompareTo(other.Value);
        public int CompareTo(object obj) => obj is IntDate d ? CompareTo(d) : 1;
        public override bool Equals(object obj) => obj is IntDate d && d.Value == Value;
        public override int GetHashCode() => Value;
        public static explicit operator IntDate(int value) => new IntDate(value);
        public static explicit operator int(IntDate date) => date.Value;
        public static bool operator ==(IntDate a, IntDate b) => a.Value == b.Value;
        public static bool operator !=(IntDate a, IntDate b) => a.Value != b.Value;
        public static bool operator <(IntDate a, IntDate b) => a.Value < b.Value;
        public static bool operator >(IntDate a, IntDate b) => a.Value > b.Value;
        public static bool operator <=(IntDate a, IntDate b) => a.Value <= b.Value;
        public static bool operator >=(IntDate a, IntDate b) => a.Value >= b.Value;
    }
}
