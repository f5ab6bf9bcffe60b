// Stand-in for the entities of the Pay program (TORMETO.Pay.BusinessEntity.*) that the e-Gov electronic application
// (area H) reads and writes: social / employment insurance settings with their electronic-application parts, the
// labour-insurance declaration settings, the FD history, data areas, and the Pay program's data checker and converter.
// Plain property classes with the members that src reads and writes.
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.BusinessEntity.Master
{
    [Serializable] public partial class BEShakaiHoken : BusinessEntityBase { }
    [Serializable] public partial class BEShakaiHokenJoho : BusinessEntityBase { }
    [Serializable] public partial class BEShakaiHokenDenshiShinsei : BusinessEntityBase { }
    [Serializable] public partial class BEKoyoHoken : BusinessEntityBase { }
    [Serializable] public partial class BEKoyoHokenDenshiShinsei : BusinessEntityBase { }
    [Serializable] public partial class BEKisoChinginShinkokushoSetting : BusinessEntityBase { }
    [Serializable] public partial class BEShahoFdKoyukoumoku : BusinessEntityBase { }
    [Serializable] public partial class BEShahoFdRireki : BusinessEntityBase { }
    public static partial class MDShahoFdTodofuken { }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    [Serializable] public partial class BEShikakuSoshitsu : BusinessEntityBase { }
    [Serializable] public partial class BEShikakuShutokuShain : BusinessEntityBase { }
    [Serializable] public partial class BEShikakuSoshitsuShain : BusinessEntityBase { }
    public static partial class FdDataConverter { }
}

namespace TORMETO.Pay.BusinessEntity.Sys
{
    [Serializable] public partial class BECommonDataArea : BusinessEntityBase { }
}

namespace TORMETO.Pay.BusinessEntity.Tool
{
    public static partial class DenshiShinseiDataChecker { }
    public static partial class DenshiShinseiDataConverter { }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>添付書類の提出方法。</summary>
    [Flags]
    public enum AttachDocumentFlags
    {
        /// <summary>添付書類なし</summary>
        None = 0,
        /// <summary>郵送</summary>
        Mail = 1,
        /// <summary>電子添付</summary>
        Electronic = 2,
    }

    /// <summary>電子申請用チェックデータモード。</summary>
    public enum ShahoDenshiShinseiCheckDataMode
    {
    }

    /// <summary>社保FD履歴の提出先。</summary>
    public enum TeishutsuMode
    {
        /// <summary>年金事務所</summary>
        Shaho,
        /// <summary>健康保険組合</summary>
        Kenpo,
        /// <summary>厚生年金基金</summary>
        Kikin,
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>届書の種類（社保FD履歴）。</summary>
    public enum TodokeType
    {
        SanteiKisoTodoke,
        GetsugakuHenkouTodoke,
        ShoyoShiharaiTodoke,
        ShahoShutokuTodoke,
        ShahoSoushitsuTodoke,
    }

    public partial class BEShahoFdRireki
    {
        public int Id { get; set; }
        public System.DateTime UpdateTime { get; set; }
        public string UserId { get; set; }
        public TodokeType TodokeKubun { get; set; }
        public IntDate SakuseiDate { get; set; }
        public TeishutsuMode Teishutsusaki { get; set; }
        public short FdNum { get; set; }
        public short DataKensu { get; set; }
        public string KaishaName { get; set; }
        public string FdLayoutVer { get; set; }
        public string KaishaJyoho1 { get; set; }
        public string KaishaJyoho2 { get; set; }
        public string KaishaJyoho3 { get; set; }
        public string KaishaJyoho4 { get; set; }
        public string KaishaJyoho5 { get; set; }
        public string KaishaJyoho6 { get; set; }
        public string KaishaJyoho7 { get; set; }
        public string KaishaJyoho8 { get; set; }
        public string KaishaJyoho9 { get; set; }
        public string KaishaJyoho10 { get; set; }
    }

    public partial class BEKaisha
    {
        /// <summary>暦モード。</summary>
        public KoyomiMode Koyomi { get; set; }
        /// <summary>事業主の姓（カナ）。</summary>
        public string EmployerSeiKana { get; set; }
        /// <summary>事業主の名（カナ）。</summary>
        public string EmployerMeiKana { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Sys
{
    public partial class BECommonDataArea
    {
        public KoyomiMode? CompanyKoyomi { get; set; }
        public short CompanyTerm { get; set; }
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>社会保険労務士の表示。</summary>
    public enum SharoshiHyojiType
    {
        [TORMETO.BaseFramework.EnumFieldText("提出代行者")]
        TeishutsuDaikosha,
        [TORMETO.BaseFramework.EnumFieldText("事務代理者")]
        JimuDairisha,
    }

    /// <summary>メリット制の区分。</summary>
    public enum MeritType
    {
        None,
        Merit,
    }

    /// <summary>事業廃止等理由。</summary>
    public enum JigyoHaishiRiyuType
    {
        [TORMETO.BaseFramework.EnumFieldText("廃止")]
        Haishi,
        [TORMETO.BaseFramework.EnumFieldText("委託")]
        Itaku,
        [TORMETO.BaseFramework.EnumFieldText("個別")]
        Kobetsu,
        [TORMETO.BaseFramework.EnumFieldText("その他")]
        Sonota,
    }

    /// <summary>充当意思。</summary>
    public enum JutoIshiType
    {
        RodoHokenryo,
        IppanKyoshutsukin,
        Both,
    }

    /// <summary>法人番号の種類。</summary>
    public enum HojinNoType
    {
        None,
        Myna,
    }

    public partial class BEShakaiHoken
    {
        public BEShakaiHokenJoho ShakaiHokenJoho { get; set; } = new BEShakaiHokenJoho();
        public BEShakaiHokenDenshiShinsei ShakaiHokenDenshiShinsei { get; set; } = new BEShakaiHokenDenshiShinsei();
    }

    public partial class BEShakaiHokenDenshiShinsei
    {
        public string ShinseiSei { get; set; }
        public string ShinseiMei { get; set; }
        public string ShinseiSeiKana { get; set; }
        public string ShinseiMeiKana { get; set; }
        public string ShinseiHojinName { get; set; }
        public string ShinseiHojinKana { get; set; }
        public string ShinseiZip { get; set; }
        public string ShinseiAddress1 { get; set; }
        public string ShinseiAddress2 { get; set; }
        public string ShinseiAddress1Kana { get; set; }
        public string ShinseiAddress2Kana { get; set; }
        public string ShinseiTel { get; set; }
        public string ShinseiFax { get; set; }
        public string ShinseiYakushoku { get; set; }
        public string ShinseiBumon { get; set; }
        public string ShinseiBumonKana { get; set; }
        public string ShinseiMailAddress { get; set; }
        public string RenrakuSei { get; set; }
        public string RenrakuMei { get; set; }
        public string RenrakuSeiKana { get; set; }
        public string RenrakuMeiKana { get; set; }
        public string RenrakuHojinName { get; set; }
        public string RenrakuHojinKana { get; set; }
        public string RenrakuZip { get; set; }
        public string RenrakuAddress1 { get; set; }
        public string RenrakuAddress2 { get; set; }
        public string RenrakuAddress1Kana { get; set; }
        public string RenrakuAddress2Kana { get; set; }
        public string RenrakuTel { get; set; }
        public string RenrakuFax { get; set; }
        public string RenrakuYakushoku { get; set; }
        public string RenrakuBumon { get; set; }
        public string RenrakuBumonKana { get; set; }
        public string RenrakuMailAddress { get; set; }
        public string TeishutusakiId { get; set; }
        public string SharoshiNo { get; set; }
        public string EGovSharoshiName { get; set; }
        public string MynaSharoshiNameEGovStyle { get; set; }
    }

    public partial class BEKoyoHoken
    {
        public BEKoyoHokenJoho KoyoHokenJoho { get; set; } = new BEKoyoHokenJoho();
        public BEKoyoHokenDenshiShinsei KoyoHokenDenshiShinsei { get; set; } = new BEKoyoHokenDenshiShinsei();
    }

    [Serializable] public partial class BEKoyoHokenJoho : BusinessEntityBase { }

    public partial class BEKoyoHokenDenshiShinsei
    {
        public string ShinseiSei { get; set; }
        public string ShinseiMei { get; set; }
        public string ShinseiSeiKana { get; set; }
        public string ShinseiMeiKana { get; set; }
        public string ShinseiHojinName { get; set; }
        public string ShinseiHojinKana { get; set; }
        public string ShinseiZip { get; set; }
        public string ShinseiAddress1 { get; set; }
        public string ShinseiAddress2 { get; set; }
        public string ShinseiAddress1Kana { get; set; }
        public string ShinseiAddress2Kana { get; set; }
        public string ShinseiTel { get; set; }
        public string ShinseiFax { get; set; }
        public string ShinseiYakushoku { get; set; }
        public string ShinseiBumon { get; set; }
        public string ShinseiBumonKana { get; set; }
        public string ShinseiMailAddress { get; set; }
        public string RenrakuSei { get; set; }
        public string RenrakuMei { get; set; }
        public string RenrakuSeiKana { get; set; }
        public string RenrakuMeiKana { get; set; }
        public string RenrakuHojinName { get; set; }
        public string RenrakuHojinKana { get; set; }
        public string RenrakuZip { get; set; }
        public string RenrakuAddress1 { get; set; }
        public string RenrakuAddress2 { get; set; }
        public string RenrakuAddress1Kana { get; set; }
        public string RenrakuAddress2Kana { get; set; }
        public string RenrakuTel { get; set; }
        public string RenrakuFax { get; set; }
        public string RenrakuYakushoku { get; set; }
        public string RenrakuBumon { get; set; }
        public string RenrakuBumonKana { get; set; }
        public string RenrakuMailAddress { get; set; }
        public string AnteishoId { get; set; }
        public string EGovSharoshiName { get; set; }
        public string MynaSharoshiNameEGovStyle { get; set; }
        public string JigyoSagyoType { get; set; }
        public string KakushuKubunGyoshu { get; set; }
        public string KakushuKubunHoken { get; set; }
        public string KakushuKubunKankatsu { get; set; }
        public string KakushuKubunSangyo { get; set; }
        public string RodoHokenNoEda { get; set; }
        public string RodoHokenNoKankatsu { get; set; }
        public string RodoHokenNoKikan { get; set; }
        public string RodoHokenNoShosho { get; set; }
        public string RodoHokenNoTodofuken { get; set; }
        public string RodokyokuAddress { get; set; }
        public string RodokyokuId { get; set; }
        public string RodokyokuZip { get; set; }
        public string SharoshiNo { get; set; }
        public string SharoshiTel { get; set; }
        public SharoshiHyojiType SharoshiHyoji { get; set; }
        public bool KanyuRodoHokenKoyo { get; set; }
        public bool KanyuRodoHokenRosai { get; set; }
        public bool TokkeiJigyo { get; set; }
    }

    public partial class BEKisoChinginShinkokushoSetting
    {
        /// <summary>一般拠出金の判定年月日（一般拠出金の制度の開始日）。</summary>
        public static IntDate IppanKyoshutsukinDate => new IntDate(20070401);

        public decimal? FirstFusokugaku { get; set; }
        public decimal? FirstGaisanHokenRyogaku { get; set; }
        public decimal? FirstIppanKyoshutsukinGaku { get; set; }
        public decimal? FirstIppanKyoshutsukinJutogaku { get; set; }
        public decimal? FirstNofugaku { get; set; }
        public decimal? FirstRodoHokenJutogaku { get; set; }
        public decimal? FirstRodoHokenryo { get; set; }
        public decimal? Fusokugaku { get; set; }
        public decimal? GaisanKoyoHokenGaisanHokenRyogaku { get; set; }
        public decimal? GaisanKoyoHokenHokenRyoritsu { get; set; }
        public decimal? GaisanKoyoHokenSanteiMikomigaku { get; set; }
        public decimal? GaisanRodoHokenGaisanHokenRyogaku { get; set; }
        public decimal GaisanRodoHokenHokenRyoritsu { get; set; }
        public decimal? GaisanRodoHokenSanteiMikomigaku { get; set; }
        public decimal? GaisanRosaiHokenGaisanHokenRyogaku { get; set; }
        public decimal? GaisanRosaiHokenHokenRyoritsu { get; set; }
        public decimal? GaisanRosaiHokenSanteiMikomigaku { get; set; }
        public decimal? Jutogaku { get; set; }
        public decimal? KakuteiIppanKyoshutsukinGaku { get; set; }
        public decimal? KakuteiIppanKyoshutsukinRitsu { get; set; }
        public decimal? KakuteiIppanKyoshutsukinSanteiKisogaku { get; set; }
        public decimal? KakuteiKoyoHokenHokenRyoritsu { get; set; }
        public decimal? KakuteiKoyoHokenKakuteiHokenRyogaku { get; set; }
        public decimal? KakuteiKoyoHokenSanteiKisogaku { get; set; }
        public decimal KakuteiRodoHokenHokenRyoritsu { get; set; }
        public decimal? KakuteiRodoHokenKakuteiHokenRyogaku { get; set; }
        public decimal? KakuteiRodoHokenSanteiKisogaku { get; set; }
        public decimal? KakuteiRosaiHokenHokenRyoritsu { get; set; }
        public decimal? KakuteiRosaiHokenKakuteiHokenRyogaku { get; set; }
        public decimal? KakuteiRosaiHokenSanteiKisogaku { get; set; }
        public decimal? Kanpugaku { get; set; }
        public decimal? SecondGaisanHokenRyogaku { get; set; }
        public decimal? SecondNofugaku { get; set; }
        public decimal? SecondRodoHokenJutogaku { get; set; }
        public decimal? ShinkokuzumiGaisanHokenRyogaku { get; set; }
        public decimal? ThirdGaisanHokenRyogaku { get; set; }
        public decimal? ThirdNofugaku { get; set; }
        public decimal? ThirdRodoHokenJutogaku { get; set; }
        public decimal? ZokaGaisanHokenRyogaku { get; set; }
        public IntDate GaisanSanteiDateFrom { get; set; }
        public IntDate GaisanSanteiDateTo { get; set; }
        public IntDate HokenKankeiSeiritsuDate { get; set; }
        public IntDate JigyoHaishiDate { get; set; }
        public IntDate KakuteiSanteiDateFrom { get; set; }
        public IntDate KakuteiSanteiDateTo { get; set; }
        public IntDate ZokaDate { get; set; }
        public IntDate ZokaSanteiDateFrom { get; set; }
        public IntDate ZokaSanteiDateTo { get; set; }
        public string JigyoAddress { get; set; }
        public string JigyoMeisho { get; set; }
        public string JigyonushiAddress { get; set; }
        public string JigyonushiMeisho { get; set; }
        public string JigyonushiName { get; set; }
        public string JigyonushiTel { get; set; }
        public string JigyonushiZip { get; set; }
        public string TeishutsuSakiId { get; set; }
        public int? JojiShiyoRodoshaCount { get; set; }
        public int? KoyoHokenHihokenshaCount { get; set; }
        public int? NofuCount { get; set; }
        public bool JigyoHaishi { get; set; }
        public JigyoHaishiRiyuType JigyoHaishiRiyu { get; set; }
        public MeritType MeritType { get; set; }
        public JutoIshiType JutoIshiType { get; set; }
        public HojinNoType HojinNoType { get; set; }
    }

    public partial class BEKaisha
    {
        /// <summary>法人番号。</summary>
        public string MyNumber { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    /// <summary>短時間労働者の区分。</summary>
    public enum TanjikanRodoshaKubun
    {
        Nashi,
        TanjikanRodosha,
    }

    /// <summary>社保資格喪失の備考。</summary>
    [Flags]
    public enum ShahoShikakuSoshitsuBikoFlags
    {
        None = 0,
        NiijoJigyosho = 1,
        Taishoku = 2,
        Sonota = 4,
    }

    public partial class BEShain
    {
        public string Sei { get; set; }
        public string Mei { get; set; }
        public string SeiKana { get; set; }
        public string MeiKana { get; set; }
        public TanjikanRodoshaKubun TanjikanRodoshaKubun { get; set; }
    }

    public partial class BEShainShaho
    {
        public string KisoNenkinNo { get; set; }
        public string KoseiNenkinSeiriNo { get; set; }
        public IntDate KoseiNenkinSoshitsubi { get; set; }
        public bool NiijoJigyoshoKinmusha { get; set; }
    }

    public partial class BEShikakuSoshitsu
    {
        public decimal Tsuka { get; set; }
        public decimal Genbutsu { get; set; }
        public string ShahoBiko { get; set; }
        public ShahoShikakuSoshitsuBikoFlags ShahoBikoFlag { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEShakaiHokenJoho
    {
        public string FdJigyoshoKigo1 { get; set; } = string.Empty;
        public string FdJigyoshoKigo2 { get; set; } = string.Empty;
        /// <summary>厚生年金保険の事業所番号（0 は未登録）。</summary>
        public int NenkinJigyoshoNum { get; set; }
        public string ZipCode { get; set; } = string.Empty;
        public string Address1 { get; set; } = string.Empty;
        public string Address2 { get; set; } = string.Empty;
        public string JigyoshoMei { get; set; } = string.Empty;
        public string EmployerSei { get; set; } = string.Empty;
        public string EmployerMei { get; set; } = string.Empty;
        public string Tel { get; set; } = string.Empty;

        /// <summary>e-Gov 用の住所。</summary>
        public string EGovAddress => Tool.DenshiShinseiDataConverter.ToZenkaku(Address1 + Address2);
        /// <summary>マイナポータル用の住所。</summary>
        public string MynaAddress => Shain.FdDataConverter.ConvertValueForMyna(EGovAddress);
        /// <summary>e-Gov 用の事業所名称。</summary>
        public string EGovJigyoshoMei => Tool.DenshiShinseiDataConverter.ToZenkaku(JigyoshoMei);
        /// <summary>マイナポータル用の事業所名称。</summary>
        public string MynaJigyoshoMei => Shain.FdDataConverter.ConvertValueForMyna(EGovJigyoshoMei);
        /// <summary>e-Gov 用の事業所名称（70歳到達届：全角25文字まで）。</summary>
        public string EGovJigyoshoMeiKonenAge70 => StringToolLength(EGovJigyoshoMei, 25);
        /// <summary>e-Gov 用の事業主氏名。</summary>
        public string EGovEmployerName => Tool.DenshiShinseiDataConverter.ToZenkaku((EmployerSei + "　" + EmployerMei).Trim('　'));
        /// <summary>マイナポータル用の事業主氏名。</summary>
        public string MynaEmployerName => Shain.FdDataConverter.ConvertValueForMyna(EGovEmployerName);

        /// <summary>電話番号を市外局番・局番・番号に分けます。</summary>
        public string[] GetSeparatedTel() => SeparateTel(Tel);

        /// <summary>電話番号（03-1234-5678 など）を3つに分けます。足りない部分は空です。</summary>
        public static string[] SeparateTel(string tel)
        {
            var parts = new List<string>((tel ?? string.Empty).Split(new[] { '-', '－', '(', ')', '（', '）', ' ' }, StringSplitOptions.RemoveEmptyEntries));
            while (parts.Count < 3)
            {
                parts.Add(string.Empty);
            }
            return new[] { parts[0], parts[1], string.Join(string.Empty, parts.GetRange(2, parts.Count - 2)) };
        }

        /// <summary>労働保険の申告書の電話番号（3つに分け、空の部分は空文字）。</summary>
        public static string[] SeparateTelRodoHoken(string tel) => SeparateTel(tel);

        /// <summary>電話番号をハイフンでつなぎます。</summary>
        public static string GetJoinedTel(string tel) => string.Join("-", Array.FindAll(SeparateTel(tel), part => part.Length > 0));

        /// <summary>郵便番号（123-4567）を上3桁・下4桁に分けます。</summary>
        public static string[] SeparateZipCode(string zipCode)
        {
            var parts = (zipCode ?? string.Empty).Split('-');
            return new[] { parts[0], parts.Length > 1 ? parts[1] : string.Empty };
        }

        private static string StringToolLength(string value, int length) => value.Length <= length ? value : value.Substring(0, length);
    }

    public partial class BEKoyoHokenJoho
    {
        /// <summary>公共職業安定所名。</summary>
        public string Anteisho { get; set; } = string.Empty;
        public string ZipCode { get; set; } = string.Empty;
        public string Tel { get; set; } = string.Empty;
        public string KoyoJigyoshoNum1 { get; set; } = string.Empty;
        public string KoyoJigyoshoNum2 { get; set; } = string.Empty;
        public string KoyoJigyoshoNum3 { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        public string JigyoshoMei { get; set; } = string.Empty;
        public string EmployerName { get; set; } = string.Empty;
        public string EGovAddress => Tool.DenshiShinseiDataConverter.ToZenkaku(Address);
        public string EGovJigyoshoMei => Tool.DenshiShinseiDataConverter.ToZenkaku(JigyoshoMei);
        public string EGovEmployerName => Tool.DenshiShinseiDataConverter.ToZenkaku(EmployerName);
        public string MynaAnteisho => Shain.FdDataConverter.ConvertValueForMyna(Anteisho);
        public string MynaAddress => Shain.FdDataConverter.ConvertValueForMyna(EGovAddress);
        public string MynaJigyoshoMei => Shain.FdDataConverter.ConvertValueForMyna(EGovJigyoshoMei);
        public string MynaEmployerName => Shain.FdDataConverter.ConvertValueForMyna(EGovEmployerName);
    }

    /// <summary>電子申請の申請者・連絡先の情報に共通の処理。</summary>
    internal static class DenshiShinseiPartyTool
    {
        /// <summary>申請者・連絡先の法人名が空なら会社名にします。</summary>
        public static void SetKaisha(object target, BEKaisha kaisha)
        {
            foreach (var name in new[] { "ShinseiHojinName", "RenrakuHojinName" })
            {
                var property = target.GetType().GetProperty(name);
                if (kaisha != null && string.IsNullOrEmpty((string)property.GetValue(target)))
                {
                    property.SetValue(target, kaisha.Name);
                }
            }
        }

        /// <summary>文字列の項目をマイナポータルの文字にします。</summary>
        public static void ConvertValueForMyna(object target)
        {
            foreach (var property in target.GetType().GetProperties())
            {
                if (property.PropertyType == typeof(string) && property.CanWrite)
                {
                    property.SetValue(target, Shain.FdDataConverter.ConvertValueForMyna((string)property.GetValue(target)));
                }
            }
        }
    }

    public partial class BEShakaiHokenDenshiShinsei
    {
        /// <summary>申請者・連絡先の法人名が空なら会社名にします。</summary>
        public void SetKaisha(BEKaisha kaisha) => DenshiShinseiPartyTool.SetKaisha(this, kaisha);

        /// <summary>文字列の項目をマイナポータルの文字にします。</summary>
        public void ConvertValueForMyna() => DenshiShinseiPartyTool.ConvertValueForMyna(this);
    }

    public partial class BEKoyoHokenDenshiShinsei
    {
        /// <summary>申請者・連絡先の法人名が空なら会社名にします。</summary>
        public void SetKaisha(BEKaisha kaisha) => DenshiShinseiPartyTool.SetKaisha(this, kaisha);

        /// <summary>文字列の項目をマイナポータルの文字にします。</summary>
        public void ConvertValueForMyna() => DenshiShinseiPartyTool.ConvertValueForMyna(this);
    }

    public static partial class MDShahoFdTodofuken
    {
        private static readonly string[] s_Todofuken =
        {
            "北海道", "青森県", "岩手県", "宮城県", "秋田県", "山形県", "福島県", "茨城県", "栃木県", "群馬県",
            "埼玉県", "千葉県", "東京都", "神奈川県", "新潟県", "富山県", "石川県", "福井県", "山梨県", "長野県",
            "岐阜県", "静岡県", "愛知県", "三重県", "滋賀県", "京都府", "大阪府", "兵庫県", "奈良県", "和歌山県",
            "鳥取県", "島根県", "岡山県", "広島県", "山口県", "徳島県", "香川県", "愛媛県", "高知県", "福岡県",
            "佐賀県", "長崎県", "熊本県", "大分県", "宮崎県", "鹿児島県", "沖縄県",
        };

        /// <summary>住所の先頭の都道府県名から都道府県コード（01～47）を取得します。見つからなければ空です。</summary>
        public static string GetTodofukenCode(string address)
        {
            for (int i = 0; i < s_Todofuken.Length; i++)
            {
                if (!string.IsNullOrEmpty(address) && address.StartsWith(s_Todofuken[i], StringComparison.Ordinal))
                {
                    return (i + 1).ToString("00");
                }
            }
            return string.Empty;
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    public static partial class FdDataConverter
    {
        /// <summary>マイナポータル（UTF-8）で別の文字になる全角記号を、マイナポータルの文字に置き換えます。</summary>
        public static string ConvertValueForMyna(string value)
        {
            return (value ?? string.Empty).Replace('－', '−').Replace('～', '〜').Replace('∥', '‖');
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Tool
{
    public static partial class DenshiShinseiDataChecker
    {
        private const string InvalidFileNameChars = "\\/:*?\"<>|";

        /// <summary>e-Gov（Shift_JIS）で送れる文字だけか。</summary>
        public static bool CheckData(string value, bool allowHankaku, bool allowSpace)
        {
            var sjis = System.Text.Encoding.GetEncoding("Shift_JIS", System.Text.EncoderFallback.ExceptionFallback, System.Text.DecoderFallback.ExceptionFallback);
            foreach (var c in value ?? string.Empty)
            {
                if (c == ' ' || c == '　')
                {
                    if (!allowSpace)
                    {
                        return false;
                    }
                    continue;
                }
                if (char.IsControl(c) || char.IsSurrogate(c) || (!allowHankaku && IsHankaku(c)))
                {
                    return false;
                }
                try
                {
                    sjis.GetBytes(c.ToString());
                }
                catch (System.Text.EncoderFallbackException)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>マイナポータル（UTF-8）で送れる文字だけか。送れない文字を errorKoumokus に加えます。</summary>
        public static bool CheckDataUtf8(string value, ref List<string> errorKoumokus)
        {
            var invalid = new List<string>();
            foreach (var c in value ?? string.Empty)
            {
                if ((char.IsControl(c) || char.IsSurrogate(c) || c == '\uFFFD') && !invalid.Contains(c.ToString()))
                {
                    invalid.Add(c.ToString());
                }
            }
            errorKoumokus.AddRange(invalid);
            return invalid.Count == 0;
        }

        /// <summary>e-Gov に添付できるファイル名か（Shift_JIS の文字で、ファイル名に使えない文字がない）。</summary>
        public static bool CheckFileName(string fileName)
        {
            return !string.IsNullOrEmpty(fileName) && fileName.IndexOfAny(InvalidFileNameChars.ToCharArray()) < 0 && CheckData(fileName, true, true);
        }

        /// <summary>マイナポータルに添付できるファイル名か。</summary>
        public static bool CheckFileNameMyna(string fileName)
        {
            var errors = new List<string>();
            return !string.IsNullOrEmpty(fileName) && fileName.IndexOfAny(InvalidFileNameChars.ToCharArray()) < 0 && CheckDataUtf8(fileName, ref errors);
        }

        /// <summary>振込者氏名カナ（全角カタカナ・長音・全角スペース）か。</summary>
        public static bool CheckRemitterNameKana(string value)
        {
            foreach (var c in value ?? string.Empty)
            {
                if (!(('ァ' <= c && c <= 'ヶ') || c == 'ー' || c == '　'))
                {
                    return false;
                }
            }
            return !string.IsNullOrEmpty(value);
        }

        private static bool IsHankaku(char c) => (' ' <= c && c <= '~') || ('\uFF61' <= c && c <= '\uFF9F');
    }

    public static partial class DenshiShinseiDataConverter
    {
        /// <summary>半角の英数字・記号・スペースを全角にします。exceptChars に含む文字はそのままです。</summary>
        public static string ToZenkaku(string value, string exceptChars = null)
        {
            var builder = new System.Text.StringBuilder();
            foreach (var c in value ?? string.Empty)
            {
                if (exceptChars != null && exceptChars.IndexOf(c) >= 0)
                {
                    builder.Append(c);
                }
                else if (c == ' ')
                {
                    builder.Append('　');
                }
                else if ('!' <= c && c <= '~')
                {
                    builder.Append((char)(c - '!' + '！'));
                }
                else
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        /// <summary>半角数字はそのまま、そのほかの文字は全角にします。</summary>
        public static string ToHankakuNumberToZenkakuOthers(string value)
        {
            var builder = new System.Text.StringBuilder();
            foreach (var c in value ?? string.Empty)
            {
                builder.Append('０' <= c && c <= '９' ? (char)(c - '０' + '0') : ('0' <= c && c <= '9' ? c : ToZenkaku(c.ToString())[0]));
            }
            return builder.ToString();
        }
    }
}
