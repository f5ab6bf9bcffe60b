// Stand-in for the entities of the Pay program (TORMETO.Pay.BusinessEntity.*) that the e-Gov electronic application
// reads and writes: social / employment insurance settings with their electronic-application parts, the
// labour-insurance declaration settings, the FD history, data areas, and the Pay program's data checker and converter.
// Plain property classes with the members that src reads and writes.
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.BusinessEntity.Master
{
    [Serializable] public partial class BEKisoChinginShinkokushoSetting : BusinessEntityBase { }
    [Serializable] public partial class BEShahoFdRireki : BusinessEntityBase { }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
}


namespace TORMETO.Pay.BusinessEntity.Tool
{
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

}

namespace TORMETO.BaseFramework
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
        public string ShinseiFax { get; set; }
        public string ShinseiYakushoku { get; set; }
        public string ShinseiBumon { get; set; }
        public string ShinseiBumonKana { get; set; }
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
        public string EGovSharoshiName { get; set; }
        public string MynaSharoshiNameEGovStyle { get; set; }
    }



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
        public string ShinseiFax { get; set; }
        public string ShinseiYakushoku { get; set; }
        public string ShinseiBumon { get; set; }
        public string ShinseiBumonKana { get; set; }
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




    public partial class BEShikakuSoshitsu
    {
        public decimal Tsuka { get; set; }
        public decimal Genbutsu { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEShakaiHokenJoho
    {
        /// <summary>労働保険の申告書の電話番号（3つに分け、空の部分は空文字）。</summary>
        public static string[] SeparateTelRodoHoken(string tel) => SeparateTel(tel);

        /// <summary>電話番号をハイフンでつなぎます。</summary>
        public static string GetJoinedTel(string tel) => GetJoinedTelMobile(tel);

        /// <summary>郵便番号（123-4567）を上3桁・下4桁に分けます。</summary>
        public static string[] SeparateZipCode(string zipCode) => SeparateYubinNo(zipCode);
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

}


namespace TORMETO.Pay.BusinessEntity.Tool
{
    public static partial class DenshiShinseiDataChecker
    {
        private const string InvalidFileNameChars = "\\/:*?\"<>|";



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

    }

    public static partial class DenshiShinseiDataConverter
    {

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
