// Stand-in for more of the date tool of TORMETO.Pay.Tools (stubs/PayTools/PayIntDateTool.cs) that
// the e-Gov electronic application calls: the era and the year of a date in the eras e-Gov's forms know.
using System;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.Tools
{
    /// <summary>給与の日付ツール（e-Gov の電子申請が呼ぶ分）。</summary>
    public static partial class PayIntDateTool
    {
        private static readonly int[] s_EGovEraStart = { 18680125, 19120730, 19261225, 19890108, 20190501 };

        /// <summary>日付の元号の順番（e-Gov の届書で使える元号まで）。</summary>
        public static int GetLimitEraIndex(IntDate date)
        {
            return GetLimitEraIndex(date, TORMETOEra.EGov);
        }

        /// <summary>日付の社会保険の元号コード（e-Gov の届書で使える元号まで）。</summary>
        public static ShahoEraType GetShahoEraType(IntDate date)
        {
            return GetShahoEraType(date, TORMETOEra.EGov);
        }

        /// <summary>日付の和暦年。limitEra より新しい元号の日付は limitEra の年で数えます（空の日付は 0）。</summary>
        public static int GetEraLimitWarekiYear(IntDate date, TORMETOEra limitEra = TORMETOEra.EGov)
        {
            int index = GetLimitEraIndex(date, limitEra);
            return index < 0 ? 0 : date.Year - s_EGovEraStart[index] / 10000 + 1;
        }
    }
}
