// Stand-in for TORMETO.Pay.Tools.PayIntDateTool: the Japanese eras of the social-insurance layouts, where a layout
// knows eras only up to a limit era and writes later dates in that era.
using TORMETO.BaseFramework;

namespace TORMETO.Pay.Tools
{
    /// <summary>日付の和暦の扱い。</summary>
    public static partial class PayIntDateTool
    {
        /// <summary>元号（数値が元号の順番：明治 0、大正 1、昭和 2、平成 3、令和 4）。</summary>
        public enum TORMETOEra
        {
            /// <summary>元号なし（e-Gov の送信画面が「制限なし」に使います）。</summary>
            [EnumFieldText("")]
            Unknown = -1,
            /// <summary>昭和（e-Gov の送信画面が「平成より前」の文言に使います）。</summary>
            [EnumFieldText("昭和")]
            Showa = 2,
            [EnumFieldText("平成")]
            Heisei = 3,
            [EnumFieldText("令和")]
            Reiwa = 4,
            /// <summary>e-Gov の届書で使える最新の元号。</summary>
            [EnumFieldText("令和")]
            EGov = Reiwa,
        }

        /// <summary>社会保険の届書の元号コード。</summary>
        public enum ShahoEraType
        {
            Meiji = 1,
            Taisho = 3,
            Showa = 5,
            Heisei = 7,
            Reiwa = 9,
        }

        private static readonly int[] s_EraStart = { 18680125, 19120730, 19261225, 19890108, 20190501 };
        private static readonly ShahoEraType[] s_ShahoEra = { ShahoEraType.Meiji, ShahoEraType.Taisho, ShahoEraType.Showa, ShahoEraType.Heisei, ShahoEraType.Reiwa };

        /// <summary>日付の元号の順番を取得します。limitEra より後の元号は limitEra とします。空の日付は -1 です。</summary>
        public static int GetLimitEraIndex(IntDate date, TORMETOEra limitEra)
        {
            if (date.Value == 0)
            {
                return -1;
            }
            int index = 0;
            for (int i = 0; i <= (int)limitEra; i++)
            {
                if (date.Value >= s_EraStart[i])
                {
                    index = i;
                }
            }
            return index;
        }

        /// <summary>日付の社会保険の元号コードを取得します（limitEra まで）。空の日付は 0 です。</summary>
        public static ShahoEraType GetShahoEraType(IntDate date, TORMETOEra limitEra)
        {
            int index = GetLimitEraIndex(date, limitEra);
            return index < 0 ? 0 : s_ShahoEra[index];
        }

        /// <summary>limitEra までの元号での和暦 yyMMdd を取得します（空の日付は空文字）。</summary>
        public static string GetEraLimitWarekiString(IntDate date, TORMETOEra limitEra)
        {
            int index = GetLimitEraIndex(date, limitEra);
            if (index < 0)
            {
                return string.Empty;
            }
            int year = date.Year - s_EraStart[index] / 10000 + 1;
            return string.Format("{0:00}{1:00}{2:00}", year % 100, date.Month, date.Day);
        }
    }
}
