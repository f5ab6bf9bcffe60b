// Stand-in for the date tool and the decimal-place kinds of TORMETO.Pay.Tools that the e-Gov electronic application
// (area H) calls: the Japanese era of a date (limited to an era), its year in that era, and the social-insurance era code.
using System;
using System.ComponentModel;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.Tools
{
    /// <summary>小数の桁の種類。</summary>
    public enum ShosuType
    {
        /// <summary>整数（小数なし）。</summary>
        None,
        /// <summary>小数第1位まで。</summary>
        ShosuTent,
        /// <summary>小数第2位まで。</summary>
        ShosuHyakuth,
        /// <summary>小数第3位まで。</summary>
        Three,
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

    /// <summary>給与の日付ツール。</summary>
    public static partial class PayIntDateTool
    {
        private static readonly (int Start, TORMETOEra Era)[] s_Eras =
        {
            (20190501, TORMETOEra.Reiwa), (19890108, TORMETOEra.Heisei), (19261225, TORMETOEra.Showa),
            (19120730, TORMETOEra.Taisho), (18680125, TORMETOEra.Meiji),
        };

        /// <summary>元号（値は古い順の番号）。</summary>
        public enum TORMETOEra
        {
            [EnumFieldText("")]
            Unknown = 0,
            [EnumFieldText("明治")]
            Meiji = 1,
            [EnumFieldText("大正")]
            Taisho = 2,
            [EnumFieldText("昭和")]
            Showa = 3,
            [EnumFieldText("平成")]
            Heisei = 4,
            [EnumFieldText("令和")]
            Reiwa = 5,
            /// <summary>e-Gov の届書で使える最新の元号。</summary>
            [EnumFieldText("令和")]
            EGov = Reiwa,
        }

        /// <summary>日付の元号の番号。limitEra より新しい元号の日付は limitEra の番号を返します。</summary>
        public static int GetLimitEraIndex(IntDate date, TORMETOEra limitEra = TORMETOEra.EGov)
        {
            var era = GetEra(date);
            return (int)(era > limitEra ? limitEra : era);
        }

        /// <summary>日付の和暦年。limitEra より新しい元号の日付は limitEra の年（平成31年の次は平成32年…）で数えます。</summary>
        public static int GetEraLimitWarekiYear(IntDate date, TORMETOEra limitEra = TORMETOEra.EGov)
        {
            var era = (TORMETOEra)GetLimitEraIndex(date, limitEra);
            foreach (var item in s_Eras)
            {
                if (item.Era == era)
                {
                    return date.Year - item.Start / 10000 + 1;
                }
            }
            return date.Year;
        }

        /// <summary>社会保険の届書の元号コード。</summary>
        public static ShahoEraType GetShahoEraType(IntDate date)
        {
            switch (GetEra(date))
            {
                case TORMETOEra.Meiji: return ShahoEraType.Meiji;
                case TORMETOEra.Taisho: return ShahoEraType.Taisho;
                case TORMETOEra.Showa: return ShahoEraType.Showa;
                case TORMETOEra.Heisei: return ShahoEraType.Heisei;
                case TORMETOEra.Reiwa: return ShahoEraType.Reiwa;
                default: throw new TormetoArgumentException("元号のない日付が指定されました。");
            }
        }

        private static TORMETOEra GetEra(IntDate date)
        {
            foreach (var item in s_Eras)
            {
                if (date.Value >= item.Start)
                {
                    return item.Era;
                }
            }
            return TORMETOEra.Unknown;
        }
    }
}
