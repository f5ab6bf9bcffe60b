// Stand-in for the qualification (資格取得・資格喪失) entities of TORMETO.Pay.BusinessEntity.Shain, the staff parts the
// electronic-application records read (members added to BEShain, BEShainShaho, BEShainName, BEShainKoyo), their enums,
// and the 電子媒体固有項目 entity BEShahoFdKoyukoumoku: plain property classes with the members src reads.
using System;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.BusinessEntity.Shain
{
    /// <summary>性別。</summary>
    public enum Seibetsu
    {
        Man = 1,
        Woman = 2,
    }

    /// <summary>有無（未設定・有・無）。</summary>
    public enum UmuMode
    {
        None = 0,
        Umu = 1,
        Mu = 2,
    }

    /// <summary>短時間労働者区分。</summary>
    public enum TanjikanRodoshaKubun
    {
        TaishouRodosha = 1,
    }

    /// <summary>社会保険の種別（数値が届書の種別コード）。</summary>
    public enum ShubetsuType
    {
        Empty = 0,
        Danshi = 1,
        Joshi = 2,
    }

    /// <summary>社会保険の取得区分。</summary>
    public enum ShahoShutokuType
    {
        Empty = 0,
        /// <summary>共済組合からの転換（編入）。</summary>
        TenkanKu,
        /// <summary>船員保険・共済組合内の転換（編入）。</summary>
        NaiTenkanKu,
        /// <summary>35日未満の被用者。</summary>
        hiyou35,
        /// <summary>54日未満の被用者。</summary>
        hiyou54,
        /// <summary>70歳以上。</summary>
        seni70,
    }

    /// <summary>住民票住所を記載できない理由。</summary>
    [Flags]
    public enum ShahoRiyuFlags
    {
        None = 0,
        /// <summary>海外在留。</summary>
        Kokunai = 1 << 0,
        /// <summary>短期在留（外国人）。</summary>
        Gaikokujojusha = 1 << 1,
        /// <summary>その他（理由を記載）。</summary>
        Mynumber = 1 << 2,
    }

    /// <summary>資格取得届の備考。</summary>
    [Flags]
    public enum ShahoShikakuShutokuBikoFlags
    {
        /// <summary>退職後の継続再雇用者の取得。</summary>
        KeizokugaiKibikou = 1 << 0,
        /// <summary>その他（備考を記載）。</summary>
        SonotaKibikou = 1 << 1,
    }

    /// <summary>資格喪失届の備考。</summary>
    [Flags]
    public enum ShahoShikakuSoshitsuBikoFlags
    {
        /// <summary>退職後の継続再雇用者の喪失。</summary>
        KeizokugaiKibikou = 1 << 0,
        /// <summary>その他（備考を記載）。</summary>
        SonotaKibikou = 1 << 1,
    }

    /// <summary>雇用保険の取得区分（1:新規 2:再取得）。</summary>
    public enum KoyoShutokuType
    {
        None = 0,
        Shutoku = 1,
        KyuShimeiOutput = 2,
    }

    /// <summary>雇用保険の被保険者となったことの原因（数値が届書のコード）。</summary>
    public enum KoyoShutokuGeninType
    {
        None = 0,
        Gakusei = 1,
        Koyo = 2,
        KeizokuKofu = 3,
        Sonota = 4,
        KoyoKeishoshaNado = 8,
    }

    /// <summary>賃金の支払の態様（数値が届書のコード）。</summary>
    public enum KoyoChinginType
    {
        None = 0,
        Getsugaku = 1,
        Shukan = 2,
        Hibi = 3,
        Satsuki = 4,
        Sonota = 5,
    }

    /// <summary>雇用形態（数値が届書のコード）。</summary>
    public enum KoyoKeitaiType
    {
        None = 0,
        Takoyo = 1,
        Haken = 2,
        Shoujikan = 3,
        Tokutei = 4,
        Genkatei = 5,
        Sonota = 6,
        FullTime = 7,
    }

    /// <summary>職種。</summary>
    public enum KoyoShokushuType
    {
        None = 0,
        KanriShikiTokushuShokuno,
        Senmon,
        Jimukatsuyou,
        EigyoKeiyaku,
        Anzen,
        GijutsuKaihatsu,
        Gyomu,
        Hanbai,
        ShohinKaihatsu,
        Saabisu,
        Keibi,
    }

    /// <summary>就職経路（数値が届書のコード）。</summary>
    public enum KoyoShushokuKeiroType
    {
        None = 0,
        Hello = 1,
        HelloOutside = 2,
        Jinzai = 3,
        Sonota = 4,
    }

    /// <summary>雇用保険の喪失原因（1:離職以外 2:3以外の離職 3:事業主の都合による離職）。</summary>
    public enum KoyoSoshitsuGeninType
    {
        None = 0,
        RishokuIgai = 1,
        Rishoku = 2,
        JigyonushiTsugo = 3,
    }

    /// <summary>派遣・請負就労区分。</summary>
    public enum HakenUkeoiType
    {
        Empty = 0,
        Haken = 1,
        Ukeoi = 2,
    }

    public partial class BEShain
    {
        public string Sei { get; set; } = string.Empty;
        public string Mei { get; set; } = string.Empty;
        public string SeiKana { get; set; } = string.Empty;
        public string MeiKana { get; set; } = string.Empty;
        /// <summary>フリガナ（姓と名を半角スペースで区切ります）。</summary>
        public string Kana => (SeiKana + " " + MeiKana).Trim();
        public Seibetsu Seibetsu { get; set; }
        public IntDate NyushaDate { get; set; }
        public IntDate TaishokuDate { get; set; }
        public TanjikanRodoshaKubun TanjikanRodoshaKubun { get; set; }
    }

    public partial class BEShainShaho
    {
        public string KenkoHokenshoNo { get; set; } = string.Empty;
        public string KoseiNenkinSeiriNo { get; set; } = string.Empty;
        public string KisoNenkinNo { get; set; } = string.Empty;
        public string KoseiNenkinKikinKanyuinNo { get; set; } = string.Empty;
        public IntDate KenkoHokenSoshitsubi { get; set; }
        public IntDate KoseiNenkinSoshitsubi { get; set; }
        public ShubetsuType ShahoShubetsu { get; set; }
        /// <summary>二以上事業所勤務者。</summary>
        public bool NiijoJigyoshoKinmusha { get; set; }
    }

    public partial class BEShainName
    {
        public string YubinNo { get; set; } = string.Empty;
        public string Address1 { get; set; } = string.Empty;
        public string Address2 { get; set; } = string.Empty;
        public string Address1Kana { get; set; } = string.Empty;
        public string Address2Kana { get; set; } = string.Empty;
        public string Kyusei { get; set; } = string.Empty;
        public string KyuseiKana { get; set; } = string.Empty;

        /// <summary>郵便番号（123-4567）を上3桁・下4桁に分けます。</summary>
        public string[] GetSeparatedYubinNo() => Master.BEShakaiHokenJoho.SeparateYubinNo(YubinNo);
    }

    public partial class BEShainKoyo
    {
        /// <summary>雇用保険の被保険者番号（1234-567890-1）。</summary>
        public string KoyoHihokenshaNo { get; set; } = string.Empty;
        public IntDate KoyoShutokubi { get; set; }
        /// <summary>1週間の所定労働時間（時間3桁＋分2桁）。</summary>
        public string ShoteirodoJikan1Week { get; set; } = string.Empty;
        public string ShainNameRomaji { get; set; } = string.Empty;
        public string Kokuseki { get; set; } = string.Empty;
        public string KokusekiCode { get; set; } = string.Empty;
        public string ZanryuShikaku { get; set; } = string.Empty;
        public string ZanryuShikakuCode { get; set; } = string.Empty;
        public IntDate ZanryuKigenYear { get; set; }
        public UmuMode ShikakugaiKatsudo { get; set; }
        public string ZairyuCardNo { get; set; } = string.Empty;
        public HakenUkeoiType HakenUkeoi { get; set; }
    }

    /// <summary>資格取得の情報。</summary>
    [Serializable]
    public partial class BEShikakuShutoku : BusinessEntityBase
    {
        public ShahoShutokuType ShahoShutoku { get; set; }
        public UmuMode HifuyoshaTenpu { get; set; }
        public ShahoRiyuFlags ShahoRiyuFlag { get; set; }
        public string ShahoRiyu { get; set; } = string.Empty;
        public string ShahoKokumeiKana { get; set; } = string.Empty;
        /// <summary>報酬月額（通貨・現物）。</summary>
        public decimal Tsuka { get; set; }
        public decimal Genbutsu { get; set; }
        public ShahoShikakuShutokuBikoFlags ShahoBikoFlag { get; set; }
        public string ShahoBiko { get; set; } = string.Empty;
        public KoyoShutokuType KoyoHokenShutoku { get; set; }
        public bool KyuShimeiOutput { get; set; }
        public KoyoShutokuGeninType HihokenshaGenin { get; set; }
        public KoyoChinginType Chingin { get; set; }
        /// <summary>賃金月額（千円）。</summary>
        public int ChinginGetsugaku { get; set; }
        public KoyoKeitaiType KoyoKeitai { get; set; }
        public KoyoShokushuType Shokushu { get; set; }
        public KoyoShushokuKeiroType ShushokuKeiro { get; set; }
        public UmuMode KeiyakuKikan { get; set; }
        public IntDate KeiyakuKikanFrom { get; set; }
        public IntDate KeiyakuKikanTo { get; set; }
        public UmuMode KeiyakuKoshin { get; set; }
        public string KoyoBiko { get; set; } = string.Empty;
    }

    /// <summary>資格喪失の情報。</summary>
    [Serializable]
    public partial class BEShikakuSoshitsu : BusinessEntityBase
    {
        public ShahoSoshitsuGeninType ShahoSoshitsuGenin { get; set; }
        public IntDate Deathday { get; set; }
        public ShahoShikakuSoshitsuBikoFlags ShahoBikoFlag { get; set; }
        public string ShahoBiko { get; set; } = string.Empty;
        /// <summary>保険証回収（添付・返不能の枚数）。</summary>
        public short HokenshoKaishuTenpu { get; set; }
        public short HokenshoKaishuHenfuno { get; set; }
        public KoyoSoshitsuGeninType KoyoSoshitsuGenin { get; set; }
        public UmuMode RishokuhyoKofu { get; set; }
        public UmuMode HojuSaiyo { get; set; }
        public string KoyoSoshitsuRiyu { get; set; } = string.Empty;
    }

    /// <summary>資格取得する社員。</summary>
    [Serializable]
    public partial class BEShikakuShutokuShain : BusinessEntityBase
    {
        public BEShain Shain { get; set; } = new BEShain();
        public BEShainShaho ShainShaho { get; set; } = new BEShainShaho();
        public BEShainName ShainName { get; set; } = new BEShainName();
        public BEShainKoyo ShainKoyo { get; set; } = new BEShainKoyo();
        public BEShikakuShutoku ShikakuShutoku { get; set; } = new BEShikakuShutoku();
    }

    /// <summary>資格喪失する社員。</summary>
    [Serializable]
    public partial class BEShikakuSoshitsuShain : BusinessEntityBase
    {
        public BEShain Shain { get; set; } = new BEShain();
        public BEShainShaho ShainShaho { get; set; } = new BEShainShaho();
        public BEShainName ShainName { get; set; } = new BEShainName();
        public BEShainKoyo ShainKoyo { get; set; } = new BEShainKoyo();
        public BEShikakuSoshitsu ShikakuSoshitsu { get; set; } = new BEShikakuSoshitsu();
    }

    /// <summary>社会保険の電子媒体固有項目（健保組合・厚生年金基金の届書だけの項目）。</summary>
    [Serializable]
    public partial class BEShahoFdKoyukoumoku : BusinessEntityBase
    {
        public int ShainId { get; set; }
        public string KenpoKoyukoumoku { get; set; } = string.Empty;
        public string KanyuKeitaiCode { get; set; } = string.Empty;
        public string KasanTekiyoKubun { get; set; } = string.Empty;
        public string KasanTekiyoShuryoJiyu { get; set; } = string.Empty;
        public string TekiyoKeitaiCode { get; set; } = string.Empty;
        public string SoshitsuJiyuCode { get; set; } = string.Empty;
        public decimal KasanKyuyoGetsugaku { get; set; }
        public decimal HyojunKyuyoGetsugaku { get; set; }
        public decimal KasanKyuyoGetsugaku2 { get; set; }
        public decimal HyojunKyuyoGetsugaku2 { get; set; }
        public string KikinKoyukoumoku1 { get; set; } = string.Empty;
        public string KikinKoyukoumoku2 { get; set; } = string.Empty;
        public string KikinKoyukoumoku3 { get; set; } = string.Empty;
        public string KikinKoyukoumoku4 { get; set; } = string.Empty;
        public string KikinKoyukoumoku5 { get; set; } = string.Empty;
        public string KikinKoyukoumoku6 { get; set; } = string.Empty;
        public string KikinKoyukoumoku7 { get; set; } = string.Empty;
        public string KikinKoyukoumoku8 { get; set; } = string.Empty;
        public string KikinKoyukoumoku9 { get; set; } = string.Empty;
        public string KikinKoyukoumoku10 { get; set; } = string.Empty;
        /// <summary>退職後の住所（海外在住・郵便番号・住所フリガナ・住所）。</summary>
        public bool TaishokuKaigaiZaiju { get; set; }
        public string TaishokuYubinNo { get; set; } = string.Empty;
        public string TaishokuAddressKana { get; set; } = string.Empty;
        public string TaishokuAddress { get; set; } = string.Empty;
    }

    /// <summary>電子申請用チェックデータモード（どの提出方法のチェックを加えるか）。</summary>
    public enum ShahoDenshiShinseiCheckDataMode
    {
        /// <summary>電子媒体（CD・DVD）の提出：電子申請用の追加チェックなし。</summary>
        None = 0,
        /// <summary>e-Gov による電子申請。</summary>
        EGov,
        /// <summary>マイナポータルによる電子申請。</summary>
        Myna,
    }
}
