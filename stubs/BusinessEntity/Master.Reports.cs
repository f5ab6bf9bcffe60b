// Stand-in for the master entities of TORMETO.Pay.BusinessEntity.Master (and their search conditions and enums)
// that the report controller and the item-formatting tools read: plain property classes with the members that
// src reads and writes, an Id and an update time for the Pay server stand-in's tables.
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>小数桁数（処理特性）。</summary>
    public enum ShosuType
    {
        /// <summary>整数。</summary>
        MaruInt,
        /// <summary>小数第1位。</summary>
        ShosuTent,
        /// <summary>小数第2位。</summary>
        ShosuHyakuth,
        /// <summary>小数第3位。</summary>
        Three,
    }

    /// <summary>使用区分。</summary>
    public enum ShiyoMishiyoType
    {
        Mishiyo,
        Shiyo,
    }

    /// <summary>出力区分。</summary>
    public enum ShutsuryokuType
    {
        Touroku,
    }

    /// <summary>項目パターンの構成項目の種類。</summary>
    public enum KoumokuMode
    {
        /// <summary>項目コードで構成（共通行事）。</summary>
        KyotsuGyoji,
        /// <summary>集約コードで構成。</summary>
        Shuyaku,
    }

    /// <summary>項目の種類。</summary>
    public enum KoumokuType
    {
        INVALID = -1,
        Kyuyo,
        SashihikiKyuyo,
        SashihikiShoyo,
        ShikyuKoumokuGokei,
        SashihikiKoumokuGokei,
        KojoKoumokuGokei,
        ChuokirokinKyuyoKei,
        ChuokirokinShoyoKei,
        ShikyuTanriKyusiTan,
        ShikyuTanriRinjisiTan,
        BukaBikoNumber,
        SoushinKensu,
        GokeiKensu1,
        GokeiKensu2,
        SanteiKi,
        Heikin,
        Keisanshiki,
        Kazeikei,
        Hizeikeigai,
        KeisanKazeiBase,
        KeisanHizeibaseKeigai,
        ShikyuHeijitsu,
        ShikyuKuraidashi,
    }

    /// <summary>項目の入力形式。</summary>
    public enum InputDataType
    {
        INVALID = -1,
        /// <summary>整数。</summary>
        Number,
        /// <summary>小数（金額・日数など）。</summary>
        Decimal,
        Time,
        ComboBox,
        Dayofweek,
    }

    /// <summary>有休管理桁数。</summary>
    public enum YukyuMode
    {
        ShosuDai2,
        ShosuDai3,
    }

    /// <summary>時間項目の進数。</summary>
    public enum JikanShinsuMode
    {
        /// <summary>60進数（時：分）。</summary>
        Unit60,
        /// <summary>10進数（時間の小数）。</summary>
        Unit10,
    }

    /// <summary>給与体系の取得範囲。</summary>
    [Flags]
    public enum KyuyoTaikeiAcquireFlags
    {
        None = 0,
        /// <summary>計算式。</summary>
        Keisanshiki = 1 << 0,
        /// <summary>計算テーブル。</summary>
        KeisanTable = 1 << 1,
        /// <summary>項目。</summary>
        Koumoku = 1 << 2,
        /// <summary>項目と単価。</summary>
        KoumokuTanka = 1 << 3,
        /// <summary>明細書レイアウト（仕訳・振込・請求）。</summary>
        MeisaishoLayout = 1 << 4,
        /// <summary>明細書の構成（電子化・賃金台帳）。</summary>
        MeisaishoStructure = 1 << 5,
        ShoyoPayCodeList = 1 << 6,
        KyokaiTekiyoIchiranList = 1 << 7,
    }

    /// <summary>社会保険の取得範囲。</summary>
    [Flags]
    public enum ShakaiHokenAcquireFlags
    {
        All = -1,
    }

    /// <summary>マスターの検索条件の共通部分。</summary>
    [Serializable]
    public abstract partial class BEMasterConditionBase
    {
        public bool ByCache { get; set; }
        public bool IsZennen { get; set; }
        /// <summary>この時刻より後に更新された行だけを取得します（UpdateTimeOperator が Greater のとき）。</summary>
        public DateTime? UpdateTime { get; set; }
        public WhereQueryOperator UpdateTimeOperator { get; set; }
    }

    public partial class BEKaisha
    {
        public KoyomiMode Koyomi { get; set; }
        public DateTime UpdateTime { get; set; }

        public BEKaisha Clone() => (BEKaisha)MemberwiseClone();
    }

    public partial class BESikyubi
    {
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BESikyubiCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>部門。</summary>
    [Serializable]
    public partial class BEBumon : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public short Level { get; set; }
        public int ParentId { get; set; }
        public int OrderId { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEBumonCondition : BEMasterConditionBase
    {
        public enum OrderByType { OrderId, BumonCode }
        public OrderByType OrderBy { get; set; }
        /// <summary>子孫の部門も取得するかどうか。</summary>
        public bool Children { get; set; }
    }

    /// <summary>補給（支給項目の補給）。</summary>
    [Serializable]
    public partial class BEHokyu : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEHokyuCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>項目パターンのセル。</summary>
    [Serializable]
    public partial class BEKoumokuPtnCell
    {
        public string KoumokuCode { get; set; }
    }

    /// <summary>項目パターン。</summary>
    [Serializable]
    public partial class BEKoumokuPtn : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int OrderId { get; set; }
        public KoumokuMode KoseiKoumoku { get; set; }
        public List<BEKoumokuPtnCell> KoumokuPtnCellList { get; set; } = new List<BEKoumokuPtnCell>();
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEKoumokuPtnCondition : BEMasterConditionBase
    {
    }

    /// <summary>雇用保険。</summary>
    public partial class BEKoyoHoken : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEKoyoHokenCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>区分目的。</summary>
    [Serializable]
    public partial class BEKubunMokuteki : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEKubunMokutekiCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>給与体系の項目。</summary>
    [Serializable]
    public partial class BEKoumoku
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string PrintName { get; set; }
        public string ShuyakuCode { get; set; }
        public ShosuType ShosuType { get; set; }
        public ShiyoMishiyoType ShiyoMishiyoType { get; set; }
        public ShutsuryokuType ShutsuryokuType { get; set; }
    }

    /// <summary>給与体系の計算式。</summary>
    [Serializable]
    public partial class BEKeisanshiki
    {
        public string Code { get; set; }
        public FractionRoundType HasuShori { get; set; }
    }

    [Serializable]
    public partial class BETaikeiKihon
    {
        public string Code { get; set; }
    }

    [Serializable]
    public partial class BETaikeiKoumoku
    {
        public List<BEKoumoku> Koumokus { get; set; } = new List<BEKoumoku>();
    }

    /// <summary>給与体系。</summary>
    [Serializable]
    public partial class BEKyuyoTaikei : BusinessEntityBase
    {
        public int Id { get; set; }
        public BETaikeiKihon TaikeiKihon { get; set; } = new BETaikeiKihon();
        public BETaikeiKoumoku TaikeiKoumoku { get; set; } = new BETaikeiKoumoku();
        public List<BEKeisanshiki> Keisanshikis { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEKyuyoTaikeiCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code, IdByAsc }
        public OrderByType OrderBy { get; set; }
        public KyuyoTaikeiAcquireFlags KyuyoTaikeiAcquireFlags { get; set; }
    }

    /// <summary>納付先。</summary>
    [Serializable]
    public partial class BENoufu : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BENoufuCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code, ShubetsuAndNoufusakiShitenAndYakushokuAndShimei }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>社会保険。</summary>
    public partial class BEShakaiHoken : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEShakaiHokenCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code }
        public OrderByType OrderBy { get; set; }
        public ShakaiHokenAcquireFlags AcquireType { get; set; }
    }

    /// <summary>集約。</summary>
    [Serializable]
    public partial class BEShuyaku : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string LongName { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEShuyakuCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>通勤費非課税。</summary>
    [Serializable]
    public partial class BETsukinhiHikazei : BusinessEntityBase
    {
        public int Id { get; set; }
    }

    /// <summary>役職。</summary>
    [Serializable]
    public partial class BEYakushoku : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEYakushokuCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>郵便番号。</summary>
    [Serializable]
    public partial class BEYubin : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
    }

    /// <summary>有休付与の名称。</summary>
    [Serializable]
    public partial class BEYukyuFuyoName : BusinessEntityBase
    {
        public int Id { get; set; }
    }

    /// <summary>銀行。</summary>
    [Serializable]
    public partial class BEBank : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEBankCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code, Kana }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>銀行支店。</summary>
    [Serializable]
    public partial class BEBankBranch : BusinessEntityBase
    {
        public int Id { get; set; }
        public int BankId { get; set; }
        public string Code { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEBankBranchCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code, Kana }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>会社の振込口座。</summary>
    [Serializable]
    public partial class BEBankAccount : BusinessEntityBase
    {
        public int Id { get; set; }
        public int BankId { get; set; }
        public int BankBranchId { get; set; }
        public string Code { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    [Serializable]
    public partial class BEBankAccountCondition : BEMasterConditionBase
    {
        public enum OrderByType { Code, Kana }
        public OrderByType OrderBy { get; set; }
    }

    /// <summary>銀行と支店。</summary>
    [Serializable]
    public partial class BEBankInformation
    {
        public BEBank Bank { get; set; }
        public BEBankBranch BankBranch { get; set; }
    }

    /// <summary>口座と銀行・支店。</summary>
    [Serializable]
    public partial class BEBankAccountInformation
    {
        public BEBankInformation BankInformation { get; set; }
        public BEBankAccount BankAccount { get; set; }
    }

    /// <summary>画面が使うマスター情報の集まり。</summary>
    [Serializable]
    public partial class BEMasterInformation
    {
        public BEKaisha Kaisha { get; set; }
        public List<BECommonAreaUser> AreaUserList { get; set; } = new List<BECommonAreaUser>();
        public List<BEBankAccountInformation> BankAccountInformationList { get; set; } = new List<BEBankAccountInformation>();
        public List<BEBumon> BumonList { get; set; } = new List<BEBumon>();
        public List<BEHokyu> HokyuList { get; set; } = new List<BEHokyu>();
        public List<BEKoyoHoken> KoyoHokenList { get; set; } = new List<BEKoyoHoken>();
        public List<BEKubunMokuteki> KubunMokutekiList { get; set; } = new List<BEKubunMokuteki>();
        public List<BEKyuyoTaikei> KyuyoTaikeiList { get; set; } = new List<BEKyuyoTaikei>();
        public List<BENoufu> NoufuList { get; set; } = new List<BENoufu>();
        public List<BEShakaiHoken> ShakaiHokenList { get; set; } = new List<BEShakaiHoken>();
        public List<BEShuyaku> ShuyakuList { get; set; } = new List<BEShuyaku>();
        public List<BESikyubi> SikyubiList { get; set; } = new List<BESikyubi>();
        public List<BETsukinhiHikazei> TsukinhiHikazeiList { get; set; } = new List<BETsukinhiHikazei>();
        public List<BEYakushoku> YakushokuList { get; set; } = new List<BEYakushoku>();
        public BEYubin Yubin { get; set; }
        public BEYukyuFuyoName YukyuFuyoName { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    using System.Linq;
    using TORMETO.Pay.BusinessEntity.Master;

    /// <summary>社員参照の取得範囲。</summary>
    [Flags]
    public enum ShainReferAcquireType
    {
        None = 0,
        /// <summary>標準の参照（社員が参照するマスターの Id）。</summary>
        Default = 1,
    }

    /// <summary>社員支払の取得範囲。</summary>
    [Flags]
    public enum ShainShiharaiAcquireType
    {
        None = 0,
    }

    public partial class BEShain
    {
        public int BumonId { get; set; }
        public BEBumon Bumon { get; set; }
        public int KyuyoTaikeiId { get; set; }
        public BEKyuyoTaikei KyuyoTaikei { get; set; }
        public int SikyubiId { get; set; }
        public int YakushokuId { get; set; }
        public BEYakushoku Yakushoku { get; set; }
    }

    public partial class BEShainKoyo
    {
        public int KoyoHokenId { get; set; }
        public BEKoyoHoken KoyoHoken { get; set; }
    }

    public partial class BEShainShaho
    {
        public int ShakaiHokenId { get; set; }
        public BEShakaiHoken ShakaiHoken { get; set; }
    }

    public partial class BEShainInformation
    {
        public int Id { get => Shain.Id; set => Shain.Id = value; }
        public DateTime UpdateTime { get; set; }

        /// <summary>社員の各マスターの参照を、マスター情報の同じ Id の行に結び付けます（ない Id は null）。</summary>
        public void SetMaster(BEMasterInformation masterInfo)
        {
            Shain.Bumon = masterInfo.BumonList.FirstOrDefault(b => b.Id == Shain.BumonId);
            Shain.KyuyoTaikei = masterInfo.KyuyoTaikeiList.FirstOrDefault(t => t.Id == Shain.KyuyoTaikeiId);
            Shain.Sikyubi = masterInfo.SikyubiList.FirstOrDefault(s => s.Id == Shain.SikyubiId);
            Shain.Yakushoku = masterInfo.YakushokuList.FirstOrDefault(y => y.Id == Shain.YakushokuId);
            if (ShainKoyo != null)
            {
                ShainKoyo.KoyoHoken = masterInfo.KoyoHokenList.FirstOrDefault(k => k.Id == ShainKoyo.KoyoHokenId);
            }
            if (ShainShaho != null)
            {
                ShainShaho.ShakaiHoken = masterInfo.ShakaiHokenList.FirstOrDefault(s => s.Id == ShainShaho.ShakaiHokenId);
            }
        }
    }

    /// <summary>社員情報の検索条件。</summary>
    [Serializable]
    public partial class BEShainInformationCondition : BEMasterConditionBase
    {
        public ShainAcquireType ShainAcquireType { get; set; }
        public ShainShiharaiAcquireType ShainShiharaiAcquireType { get; set; }
        public ShainReferAcquireType ShainReferAcquireType { get; set; }
        public bool MergeTaikeiSikyubiId { get; set; }
        public IntDate? Kijunbi { get; set; }
    }

    /// <summary>月次帳票の検索条件（取得する項目）。</summary>
    [Serializable]
    public partial class BEGetsujiReportCondition
    {
        public bool UseOtherItem { get; set; }
        public List<string> SystemItemCollection { get; } = new List<string>();
        public List<string> UserItemCollection { get; } = new List<string>();
    }
}
