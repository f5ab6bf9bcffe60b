// Stand-in for the item metadata (the MD* classes of TORMETO.Pay.BusinessEntity.Master) and the value helpers of
// TORMETO.Pay.Tools (the Pay program's tool library):
// the item table the MD* classes answer from is the one the host registers (from its data file), shuyaku codes are
// "Z" + item code, and the rounding / time conversions compute from their input.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.Tools
{
    /// <summary>有休管理データの種類。</summary>
    public enum YukyuDataType
    {
        CurrentRemain,
        CurrentRemainPast,
        CurrentRemainFuture,
        CurrentRemainStock,
        CurrentRemainFiveDay,
        CurrentRemainOnTimeType,
        CurrentRemainHalf,
        CurrentRemainHour,
        StockDays,
        S6CurrentCarryPrePreviousPeriodDays,
        S6CurrentCarryPreviousPeriodDays,
        S6CurrentCarryCurrentPeriodDays,
        S6CurrentCarryFuturePeriodDays,
        CarryoverStockDays,
        PrevStockDays,
        AfterStockDays,
        AfterThisDays,
        SenpuYukyu,
        SenpuYukyuBeforeShuwari,
        SenpuYukyuAfterShuwari,
        SenpuYukyuShikyubi,
        TsukitateYukyu,
        TsukitateYukyuShikyubi,
        TsukitateYukyuBeforeShuwari,
        TsukitateYukyuAfterShuwari,
        SenpuYukyuBeforeShuYojunbi,
        SenpuYukyuJikan,
        SenpuYukyuBeforeShuwariJikan,
        SenpuYukyuShikyubiJikan,
        SenpuYukyuAfterShuwariJikan,
        TsukitateYukyuJikan,
        TsukitateYukyuShikyubiJikan,
        TsukitateYukyuBeforeShuwariJikan,
        TsukitateYukyuAfterShuwariJikan,
    }

    /// <summary>計算式の対象項目の入力形式。</summary>
    public enum KeisanshikiTargetInputDataType
    {
        None,
        Time,
        MinuteTime,
    }

    /// <summary>通貨型（VB の Currency、小数第4位まで）。</summary>
    [Serializable]
    public struct VBCurrency
    {
        private readonly decimal m_Value;

        public VBCurrency(decimal value)
        {
            m_Value = Math.Round(value, 4);
        }

        public static explicit operator VBCurrency(decimal value) => new VBCurrency(value);
        public static explicit operator decimal(VBCurrency value) => value.m_Value;
    }

    public static partial class PayTool
    {
        /// <summary>指定の桁で切り捨てます。</summary>
        public static VBCurrency RoundDown(VBCurrency value, int digits) => new VBCurrency(Tool.RoundDown((decimal)value, digits));
    }

    /// <summary>時間項目の値の変換。60進数の DB 値は分、10進数の DB 値は時間の100倍です。</summary>
    public static partial class PayTimeConverter
    {
        /// <summary>60進数の DB 値（分）を時と分に分けます（負の値は両方負）。</summary>
        public static void NormalizeForUnit60DBValue(decimal value, out int hours, out int minutes)
        {
            int total = (int)Math.Truncate(value);
            hours = total / 60;
            minutes = total % 60;
        }

        /// <summary>DB 値を時間（実数）にします。</summary>
        public static decimal ConvertDBValueToTime(decimal value, JikanShinsuMode mode)
        {
            return mode == JikanShinsuMode.Unit60 ? value / 60m : value / 100m;
        }

        /// <summary>ほかの進数の DB 値を60進数の DB 値（分）にします。</summary>
        public static decimal ConvertToUnit60Value(JikanShinsuMode from, decimal value)
        {
            return from == JikanShinsuMode.Unit60 ? value : Math.Round(value * 60m / 100m, 0);
        }

        /// <summary>ほかの進数の DB 値を10進数の DB 値にします。</summary>
        public static decimal ConvertToUnit10Value(JikanShinsuMode from, decimal value)
        {
            return from == JikanShinsuMode.Unit10 ? value : Math.Round(value * 100m / 60m, 0);
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    using TORMETO.Pay.Tools;

    /// <summary>有休管理。</summary>
    public partial class BEYukyu
    {
        /// <summary>有休管理データの表示値（時間の項目は整数、日数の項目は有休管理桁数）。</summary>
        public static string GetDisplayValue(YukyuDataType yukyuDataType, decimal value, YukyuMode yukyuMode)
        {
            if (yukyuDataType.ToString().EndsWith("Jikan") || yukyuDataType == YukyuDataType.CurrentRemainHour)
            {
                return string.Format("{0:N0}", value);
            }
            return yukyuMode == YukyuMode.ShosuDai2 ? string.Format("{0:f2}", TORMETO.BaseFramework.Tool.RoundDown(value, 2)) : string.Format("{0:f3}", value);
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    using TORMETO.Pay.Tools;

    /// <summary>項目の定義（ホストが登録します）。</summary>
    [Serializable]
    public partial class MDKoumokuDefinition
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public KoumokuType KoumokuType { get; set; } = KoumokuType.INVALID;
        public InputDataType InputDataType { get; set; } = InputDataType.INVALID;
        /// <summary>有休管理データの項目なら、その種類。</summary>
        public YukyuDataType? YukyuDataType { get; set; }
        /// <summary>ユーザーが設定する項目（自由項目）かどうか。</summary>
        public bool IsUser { get; set; }
        /// <summary>項目の群（KyuyoGokei / ShoyoGokei / KyuyoKintai）。</summary>
        public string Group { get; set; }
        /// <summary>汎用の給与・賞与データ項目かどうか。</summary>
        public bool IsHanyo { get; set; }
        /// <summary>計算式の対象としての入力形式。</summary>
        public KeisanshikiTargetInputDataType KeisanshikiTarget { get; set; }
        /// <summary>支給控除一覧表の給与情報（支払内訳）の項目かどうか。</summary>
        public bool IsKyuShoyoData { get; set; }

        /// <summary>集約コード（Z + 項目コード）。</summary>
        public string ShuyakuCode => MDShuyaku.GetDefaultShuyakuCode(Code);
    }

    /// <summary>登録された項目の表。</summary>
    public static partial class MDKoumokuTable
    {
        private static readonly List<MDKoumokuDefinition> s_Items = new List<MDKoumokuDefinition>();

        /// <summary>項目の表を置き換えます。</summary>
        public static void Register(IEnumerable<MDKoumokuDefinition> items)
        {
            lock (s_Items)
            {
                s_Items.Clear();
                s_Items.AddRange(items);
            }
        }

        internal static MDKoumokuDefinition Find(string code)
        {
            lock (s_Items)
            {
                return s_Items.FirstOrDefault(i => i.Code == code);
            }
        }

        internal static MDKoumokuDefinition FindByShuyaku(string shuyakuCode)
        {
            lock (s_Items)
            {
                return s_Items.FirstOrDefault(i => i.ShuyakuCode == shuyakuCode);
            }
        }

        internal static MDKoumokuDefinition Get(string code)
        {
            return Find(code) ?? throw new TormetoArgumentException("項目コードが登録されていません。" + code);
        }
    }

    /// <summary>項目の群。</summary>
    public partial class MDKoumokuGroup
    {
        private readonly string m_Name;
        private readonly Func<string, MDKoumokuDefinition> m_Find;

        internal MDKoumokuGroup(string name, Func<string, MDKoumokuDefinition> find)
        {
            m_Name = name;
            m_Find = find;
        }

        /// <summary>群のユーザー設定項目かどうか。</summary>
        public bool IsUserCode(string code)
        {
            var item = string.IsNullOrEmpty(code) ? null : m_Find(code);
            return item != null && item.IsUser && item.Group == m_Name;
        }
    }

    /// <summary>項目マスター。</summary>
    public static partial class MDKoumoku
    {
        /// <summary>年度（会社マスターの年度）。</summary>
        public static short Nendo { get; set; }

        public static MDKoumokuGroup KyuyoGokei { get; } = new MDKoumokuGroup("KyuyoGokei", MDKoumokuTable.Find);
        public static MDKoumokuGroup ShoyoGokei { get; } = new MDKoumokuGroup("ShoyoGokei", MDKoumokuTable.Find);
        public static MDKoumokuGroup KyuyoKintai { get; } = new MDKoumokuGroup("KyuyoKintai", MDKoumokuTable.Find);

        public static KoumokuType GetKoumokuType(string code) => MDKoumokuTable.Get(code).KoumokuType;

        public static InputDataType GetInputDataType(string code) => MDKoumokuTable.Get(code).InputDataType;

        public static bool IsUserCode(string code) => MDKoumokuTable.Find(code)?.IsUser ?? false;

        /// <summary>有休管理データの項目なら真を返し、その種類を設定します。</summary>
        public static bool IsYukyuCode(string code, ref YukyuDataType yukyuDataType)
        {
            var type = MDKoumokuTable.Find(code)?.YukyuDataType;
            if (type == null)
            {
                return false;
            }
            yukyuDataType = type.Value;
            return true;
        }
    }

    /// <summary>集約マスター（集約コードは Z + 項目コード）。</summary>
    public static partial class MDShuyaku
    {
        public static MDKoumokuGroup KyuyoGokei { get; } = new MDKoumokuGroup("KyuyoGokei", MDKoumokuTable.FindByShuyaku);
        public static MDKoumokuGroup ShoyoGokei { get; } = new MDKoumokuGroup("ShoyoGokei", MDKoumokuTable.FindByShuyaku);
        public static MDKoumokuGroup KyuyoKintai { get; } = new MDKoumokuGroup("KyuyoKintai", MDKoumokuTable.FindByShuyaku);

        /// <summary>項目の既定の集約コード。</summary>
        public static string GetDefaultShuyakuCode(string koumokuCode) => "Z" + koumokuCode;

        /// <summary>集約コードと同じ種類の項目コード（なければ空）。</summary>
        public static string GetSameTypeKoumokuCode(string shuyakuCode) => MDKoumokuTable.FindByShuyaku(shuyakuCode)?.Code ?? string.Empty;

        public static KoumokuType GetKoumokuType(string shuyakuCode)
        {
            return (MDKoumokuTable.FindByShuyaku(shuyakuCode) ?? throw new TormetoArgumentException("集約コードが登録されていません。" + shuyakuCode)).KoumokuType;
        }

        public static bool IsUserCode(string shuyakuCode) => MDKoumokuTable.FindByShuyaku(shuyakuCode)?.IsUser ?? false;
    }

    /// <summary>汎用項目。</summary>
    public static partial class MDHanyoKoumoku
    {
        public static bool IsHanyoKyuyoShoyoDataCode(string code) => MDKoumokuTable.Find(code)?.IsHanyo ?? false;

        public static InputDataType GetInputDataType(string code) => MDKoumokuTable.Get(code).InputDataType;

        public static KoumokuType GetKoumokuType(string code) => MDKoumokuTable.Get(code).KoumokuType;
    }

    /// <summary>計算式の対象項目。</summary>
    public static partial class MDKeisanshikiTargetKoumoku
    {
        public static KeisanshikiTargetInputDataType GetKeisanshikiTargetInputDataType(string code) => MDKoumokuTable.Find(code)?.KeisanshikiTarget ?? KeisanshikiTargetInputDataType.None;
    }

    /// <summary>月次の支給控除一覧表の項目。</summary>
    public static partial class MDGetsujiShikyuKojoIchiranhyoKoumoku
    {
        /// <summary>給与情報（支払内訳）の項目かどうか（集約コードでも引けます）。</summary>
        public static bool IsKyuShoyoDataKoumoku(string code)
        {
            var item = MDKoumokuTable.Find(code) ?? MDKoumokuTable.FindByShuyaku(code);
            return item != null && item.IsKyuShoyoData;
        }

        public static string GetGetsujiShikyuKojoIchiranhyoKoumokuName(string code)
        {
            var item = MDKoumokuTable.Find(code) ?? MDKoumokuTable.FindByShuyaku(code);
            return item?.Name ?? string.Empty;
        }
    }
}
