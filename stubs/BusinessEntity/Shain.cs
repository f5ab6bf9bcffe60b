// Stand-in for entities of TORMETO.Pay.BusinessEntity.Shain (the Pay program's staff information and its parts):
// plain property classes with the members that src reads and writes (the staff name is built from the family and given names).
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.BusinessEntity.Shain
{
    /// <summary>社員情報の取得項目。</summary>
    [Flags]
    public enum ShainAcquireType
    {
        None = 0,
        ShainFlg = 1 << 0,
        ShainFusen = 1 << 1,
        ShainFuyou = 1 << 2,
        ShainHokyu = 1 << 3,
        ShainImage = 1 << 4,
        ShainJinjiKoka = 1 << 5,
        ShainJuminzei = 1 << 6,
        ShainKeisanzumi = 1 << 7,
        ShainKingakuK = 1 << 8,
        ShainKingakuS = 1 << 9,
        ShainKingakuT = 1 << 10,
        ShainKubunWariate = 1 << 11,
        ShainKyukincho = 1 << 12,
        ShainName = 1 << 13,
        ShainNencho = 1 << 14,
        ShainNenchoMeisai = 1 << 15,
        ShainKoyo = 1 << 16,
        ShainShaho = 1 << 17,
        ShainShiharai = 1 << 18,
        ShainShogaiBiko = 1 << 19,
        ShainTekiyo = 1 << 20,
        ShainTsukinhi = 1 << 21,
        Yukyu = 1 << 22,
        /// <summary>社員の基本情報。</summary>
        Shain = 1 << 23,
        All = ~0,
    }

    /// <summary>就労状況。</summary>
    public enum Shurojokyo
    {
        ippan = 0,
        /// <summary>退職。</summary>
        Taishoku = 1,
        /// <summary>休職。</summary>
        Kyushoku = 2,
    }

    /// <summary>社保資格喪失事由。</summary>
    public enum ShahoSoshitsuGeninType
    {
        Empty = 0,
        taishoku = 1,
        sibo = 2,
        t70over = 3,
        taishoku75 = 4,
        shogai = 5,
        sedai = 6,
        other = 7,
    }

    /// <summary>障害区分。</summary>
    public enum ShogaiType
    {
        nashi = 0,
        futsu = 1,
        tokubetsu = 2,
        dokyo = 3,
    }

    /// <summary>配偶者の障害区分。</summary>
    public enum HaigushaShogaiKubunType
    {
        nashi = 0,
        futsu = 1,
        tokushu = 2,
        dokyo = 3,
    }

    /// <summary>扶養区分。</summary>
    public enum FuyouType
    {
        nashi = 0,
        ippan = 1,
        tokutei = 2,
        dokyo = 3,
        sonota = 4,
        nensho = 5,
        dokusha = 6,
        dokushotsu = 7,
    }

    /// <summary>還付区分。</summary>
    public enum KanpuType
    {
        Nashi = 0,
        TelecomIppan11 = 11,
        TelecomIppan12 = 12,
        TelecomIppan13 = 13,
        TelecomIppan14 = 14,
        TelecomIppan15 = 15,
    }

    /// <summary>社員。</summary>
    [Serializable]
    public partial class BEShain : BusinessEntityBase
    {
        public int Id { get; set; }
        public string Code { get; set; }

        private string m_Name;

        /// <summary>氏名：姓と名を、登録された氏名と同じ空白（全角か半角）で区切ったもの（姓も名もないときは登録された氏名）。</summary>
        public string Name
        {
            get { return string.IsNullOrEmpty(Sei + Mei) ? m_Name : (Sei + ((m_Name ?? string.Empty).Contains("\u3000") ? "\u3000" : " ") + Mei).Trim(); }
            set { m_Name = value; }
        }

        public IntDate Birthday { get; set; }
        public Shurojokyo Shurojokyo { get; set; }
        public BESikyubi Sikyubi { get; set; }
    }

    /// <summary>社員扶養。</summary>
    [Serializable]
    public partial class BEShainFuyou : BusinessEntityBase
    {
        public short FuyouNo { get; set; }
        public FuyouType FuyouFlg { get; set; }
        public ShogaiType ShogaiFlg { get; set; }
        public IntDate Birthday { get; set; }
    }

    /// <summary>社員年調（年末調整等所得情報）。</summary>
    [Serializable]
    public partial class BEShainNencho : BusinessEntityBase
    {
        public bool FuyouCalc { get; set; }
        public HaigushaShogaiKubunType HaigushaShogaiKubun { get; set; }
        public short FuyouIppan { get; set; }
        public short FuyouTokutei { get; set; }
        public short FuyouDokyo { get; set; }
        public short FuyouSonota { get; set; }
        public short FuyouNensho { get; set; }
        public short FuyouShogai { get; set; }
        public short FuyouTokuShogai { get; set; }
        public short FuyouDokyoShogai { get; set; }

        public BEShainNencho Clone() => (BEShainNencho)MemberwiseClone();
    }

    /// <summary>社員年調明細。</summary>
    [Serializable]
    public partial class BEShainNenchoMeisai : BusinessEntityBase
    {
        public KanpuType KanpuFlg { get; set; }
    }

    /// <summary>社員計算済み。</summary>
    [Serializable]
    public partial class BEShainKeisanzumi : BusinessEntityBase
    {
        /// <summary>給与の支給回ごとの入力済み。</summary>
        public bool[] KyuyoInputed { get; set; } = new bool[18];
        /// <summary>賞与の支給回ごとの入力済み。</summary>
        public bool[] ShoyoInputed { get; set; } = new bool[6];

        /// <summary>入力済みの給与の最後の支給回を取得します（なければ 0）。</summary>
        public short GetMaxInputedKyuyo() => (short)(Array.LastIndexOf(KyuyoInputed, true) + 1);

        /// <summary>入力済みの賞与の最後の支給回を取得します（なければ 0）。</summary>
        public short GetMaxInputedShoyo() => (short)(Array.LastIndexOf(ShoyoInputed, true) + 1);
    }

    [Serializable] public partial class BEShainFlg : BusinessEntityBase { }
    [Serializable] public partial class BEShainFusen : BusinessEntityBase { }
    [Serializable] public partial class BEShainHokyu : BusinessEntityBase { }
    [Serializable] public partial class BEShainImage : BusinessEntityBase { }
    [Serializable] public partial class BEShainJinjiKoka : BusinessEntityBase { }
    [Serializable] public partial class BEShainJuminzei : BusinessEntityBase { }
    [Serializable] public partial class BEShainKingakuK : BusinessEntityBase { }
    [Serializable] public partial class BEShainKingakuS : BusinessEntityBase { }
    [Serializable] public partial class BEShainKingakuT : BusinessEntityBase { }
    [Serializable] public partial class BEShainKubunWariate : BusinessEntityBase { }
    [Serializable] public partial class BEShainKyukincho : BusinessEntityBase { }
    [Serializable] public partial class BEShainName : BusinessEntityBase { }
    [Serializable] public partial class BEShainKoyo : BusinessEntityBase { }

    /// <summary>社員社会保険。</summary>
    [Serializable]
    public partial class BEShainShaho : BusinessEntityBase
    {
        public IntDate KenkoHokenShutokubi { get; set; }
        public IntDate KoseiNenkinShutokubi { get; set; }
    }

    [Serializable] public partial class BEShainShiharai : BusinessEntityBase { }
    [Serializable] public partial class BEShainShogaiBiko : BusinessEntityBase { }
    [Serializable] public partial class BEShainTekiyo : BusinessEntityBase { }
    [Serializable] public partial class BEShainTsukinhi : BusinessEntityBase { }
    [Serializable] public partial class BEShainYukyu : BusinessEntityBase { }

    /// <summary>社員情報（社員とその各部）。</summary>
    [Serializable]
    public partial class BEShainInformation : BusinessEntityBase
    {
        public BEShain Shain { get; set; } = new BEShain();
        public BEShainFlg ShainFlg { get; set; }
        public BEShainFusen ShainFusen { get; set; }
        public List<BEShainFuyou> ShainFuyou { get; set; } = new List<BEShainFuyou>();
        public List<BEShainHokyu> ShainHokyu { get; set; } = new List<BEShainHokyu>();
        public List<BEShainImage> ShainImage { get; set; } = new List<BEShainImage>();
        public BEShainJinjiKoka ShainJinjiKoka { get; set; }
        public BEShainJuminzei ShainJuminzei { get; set; }
        public BEShainKeisanzumi ShainKeisanzumi { get; set; }
        public List<BEShainKingakuK> ShainKingakuK { get; set; } = new List<BEShainKingakuK>();
        public List<BEShainKingakuS> ShainKingakuS { get; set; } = new List<BEShainKingakuS>();
        public List<BEShainKingakuT> ShainKingakuT { get; set; } = new List<BEShainKingakuT>();
        public BEShainKubunWariate ShainKubunWariate { get; set; }
        public BEShainKyukincho ShainKyukincho { get; set; }
        public BEShainName ShainName { get; set; }
        public BEShainNencho ShainNencho { get; set; } = new BEShainNencho();
        public BEShainNenchoMeisai ShainNenchoMeisai { get; set; } = new BEShainNenchoMeisai();
        public BEShainKoyo ShainKoyo { get; set; }
        public BEShainShaho ShainShaho { get; set; }
        public BEShainShiharai ShainShiharai { get; set; }
        public BEShainShogaiBiko ShainShogaiBiko { get; set; }
        public BEShainTekiyo ShainTekiyo { get; set; }
        public BEShainTsukinhi ShainTsukinhi { get; set; }
        public BEShainYukyu Yukyu { get; set; }
    }

    /// <summary>最新の計算開始月。</summary>
    [Serializable]
    public partial class BELatestKeisanKaishiTsuki : BusinessEntityBase
    {
        public int KeisanKaishiNenGetsu { get; set; }
    }
}
