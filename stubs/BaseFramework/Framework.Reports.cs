// Stand-in for parts of the maker's framework TORMETO.BaseFramework that the report code uses: the process info's
// report members, string comparison by collation, decimal rounding, the common profile (an in-memory store the host
// fills), the output kinds, time values and the IntDate formatting the report documents call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TORMETO.BaseFramework
{
    /// <summary>データベースの照合順序。</summary>
    public enum DatabaseCollationType
    {
        Binary,
        BI_JapaneseCiAs,
    }

    /// <summary>検索条件の比較演算子。</summary>
    public enum WhereQueryOperator
    {
        Equal,
        Greater,
        /// <summary>一覧のいずれかに一致。</summary>
        In,
        /// <summary>値の一覧のどれか（論理和）。</summary>
        Or,
        /// <summary>完全一致。</summary>
        ExactMatch,
    }

    /// <summary>出力の種類（描画か、データ出力か）。</summary>
    public enum OutputType
    {
        Normal,
        Close,
        Csv,
        /// <summary>プリンタ。</summary>
        Printer,
        /// <summary>プレビュー。</summary>
        Preview,
        Pdf,
        Excel,
        /// <summary>電子帳票。</summary>
        EDocument,
        Text,
        /// <summary>固定長テキスト。</summary>
        FixedLengthText,
    }

    /// <summary>端数処理の種類。</summary>
    public enum FractionRoundType
    {
        /// <summary>四捨五入。</summary>
        Round,
    }

    public partial class ClientProcessInfo
    {
        public string AppId { get; set; }
        public DatabaseCollationType Collation { get; set; }
    }

    public static partial class StringTool
    {
        /// <summary>照合順序に従って比較します。</summary>
        public static int Compare(string x, string y, DatabaseCollationType collation)
        {
            if (collation == DatabaseCollationType.Binary)
            {
                return string.CompareOrdinal(x, y);
            }
            return string.Compare(x, y, CultureInfo.GetCultureInfo("ja-JP"), CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth);
        }

        /// <summary>指定の長さごとに分けます。</summary>
        public static string[] SplitByLength(string text, int length)
        {
            var list = new List<string>();
            for (int i = 0; i < (text ?? string.Empty).Length; i += length)
            {
                list.Add(text.Substring(i, Math.Min(length, text.Length - i)));
            }
            return list.ToArray();
        }
    }

    public static partial class Tool
    {
        /// <summary>指定の桁で切り捨てます。</summary>
        public static decimal RoundDown(decimal value, int digits)
        {
            decimal scale = (decimal)Math.Pow(10, digits);
            return Math.Truncate(value * scale) / scale;
        }

        /// <summary>指定の桁で切り上げます。</summary>
        public static decimal RoundUp(decimal value, int digits)
        {
            decimal scale = (decimal)Math.Pow(10, digits);
            decimal scaled = value * scale;
            return (scaled < 0 ? Math.Floor(scaled) : Math.Ceiling(scaled)) / scale;
        }
    }

    /// <summary>時刻（時・分・秒）。</summary>
    [Serializable]
    public struct IntTime
    {
        public IntTime(int hour, int minute, int second)
        {
            Hour = hour;
            Minute = minute;
            Second = second;
        }

        public int Hour { get; }
        public int Minute { get; }
        public int Second { get; }

        public override string ToString() => string.Format("{0}:{1:D2}", Hour, Minute);
    }

    public static partial class DateTimeExtension
    {
        public static bool IsEmpty(this IntDate date) => date == IntDate.Empty;

        /// <summary>和暦の書式（gg は元号、yy / y は和暦年、ほかは DateTime の書式。日付を {0} で指す複合書式では %g が元号、%y が和暦年）で日付を文字列にします。空の日付は空文字列です。</summary>
        public static string ToWarekiString(this IntDate date, string format)
        {
            if (date == IntDate.Empty)
            {
                return string.Empty;
            }
            if (format.Contains("{0"))
            {
                return string.Format(CultureInfo.InvariantCulture, format, date);
            }
            var era = IntDate.GetEra(date);
            var text = format.Replace("gg", "\u0001").Replace("yy", "\u0002").Replace("y", "\u0003");
            // 1文字の書式は標準書式と解釈されるため、カスタム書式として渡します
            text = date.ToDateTime().ToString(text.Length == 1 ? "%" + text : text, CultureInfo.InvariantCulture);
            return text.Replace("\u0001", era.Era).Replace("\u0002", era.Year.ToString("00")).Replace("\u0003", era.Year.ToString());
        }
    }

    /// <summary>共通プロファイル（ホストが値を入れる、メモリ上の設定）。</summary>
    public partial class ProfileSettings : IDisposable
    {
        private static readonly Dictionary<string, ProfileSettings> s_Profiles = new Dictionary<string, ProfileSettings>();

        private readonly Dictionary<string, ProfileSection> m_Sections = new Dictionary<string, ProfileSection>();

        public static ProfileSettings CreateCommonProfile(string appId)
        {
            lock (s_Profiles)
            {
                if (!s_Profiles.TryGetValue(appId ?? string.Empty, out var profile))
                {
                    profile = new ProfileSettings();
                    s_Profiles.Add(appId ?? string.Empty, profile);
                }
                return profile;
            }
        }

        public ProfileSection this[string name] => Sections[name];

        public ProfileSettingsIndexer<ProfileSection> Sections => new ProfileSettingsIndexer<ProfileSection>(m_Sections, () => new ProfileSection());

        public void Dispose()
        {
        }
    }

    /// <summary>名前で引く設定の集まり（ない名前は空で作ります）。</summary>
    public partial class ProfileSettingsIndexer<T>
    {
        private readonly Dictionary<string, T> m_Items;
        private readonly Func<T> m_Create;

        internal ProfileSettingsIndexer(Dictionary<string, T> items, Func<T> create)
        {
            m_Items = items;
            m_Create = create;
        }

        public T this[string name]
        {
            get
            {
                lock (m_Items)
                {
                    if (!m_Items.TryGetValue(name ?? string.Empty, out var item))
                    {
                        item = m_Create();
                        m_Items.Add(name ?? string.Empty, item);
                    }
                    return item;
                }
            }
        }
    }

    public partial class ProfileSection
    {
        private readonly Dictionary<string, ProfileEntry> m_Entries = new Dictionary<string, ProfileEntry>();

        public ProfileSettingsIndexer<ProfileEntry> Entries => new ProfileSettingsIndexer<ProfileEntry>(m_Entries, () => new ProfileEntry());
    }

    public partial class ProfileEntry
    {
        private string m_Value;

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public void SetValue(object value) => m_Value = Convert.ToString(value, CultureInfo.InvariantCulture);

        public bool GetBool(bool defaultValue) => bool.TryParse(m_Value, out var v) ? v : defaultValue;

        public int GetInt(int defaultValue) => int.TryParse(m_Value, out var v) ? v : defaultValue;

        public string GetString(string defaultValue) => m_Value ?? defaultValue;
    }
}
