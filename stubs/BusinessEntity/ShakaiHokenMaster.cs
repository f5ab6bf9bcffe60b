// Stand-in for the social / employment insurance masters of TORMETO.Pay.BusinessEntity.Master ("社会保険の登録",
// "雇用保険の登録" of the Pay program) and the FD prefecture master MDShahoFdTodofuken: plain property classes with the
// members the electronic-application records read; the e-Gov / Mynaportal forms of names and addresses are computed
// from the registered values.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Tool;

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>電子媒体に出力する登録者情報などの文字コード区分（e-Gov：Shift_JIS、マイナポータル：UTF-8）。</summary>
    public enum FdUsableCharactorCodeType
    {
        EGov,
        Myna,
    }

    /// <summary>社会保険の登録。</summary>
    [Serializable]
    public partial class BEShakaiHoken : BusinessEntityBase
    {
        public BEShakaiHokenJoho ShakaiHokenJoho { get; set; } = new BEShakaiHokenJoho();
        public BEShakaiHokenDenshiShinsei ShakaiHokenDenshiShinsei { get; set; } = new BEShakaiHokenDenshiShinsei();
        public BEShahoFdKoyumeisho ShahoFdKoyumeisho { get; set; } = new BEShahoFdKoyumeisho();
    }

    /// <summary>社会保険の登録：届出事業所の情報。</summary>
    [Serializable]
    public partial class BEShakaiHokenJoho : BusinessEntityBase
    {
        /// <summary>電子用事業所整理記号１（郡市区符号）。</summary>
        public string FdJigyoshoKigo1 { get; set; } = string.Empty;
        /// <summary>電子用事業所整理記号２（事業所記号）。</summary>
        public string FdJigyoshoKigo2 { get; set; } = string.Empty;
        /// <summary>厚生年金保険の事業所番号（0 は未登録）。</summary>
        public int NenkinJigyoshoNum { get; set; }
        /// <summary>健康保険の事業所番号。</summary>
        public string KenkoJigyoshoNum { get; set; } = string.Empty;
        /// <summary>厚生年金基金の事業所番号。</summary>
        public string KikinJigyoshoNum { get; set; } = string.Empty;
        /// <summary>厚生年金基金の基金番号２。</summary>
        public string KikinNum2 { get; set; } = string.Empty;
        public string ZipCode { get; set; } = string.Empty;
        public string Address1 { get; set; } = string.Empty;
        public string Address2 { get; set; } = string.Empty;
        public string JigyoshoMei { get; set; } = string.Empty;
        public string EmployerSei { get; set; } = string.Empty;
        public string EmployerMei { get; set; } = string.Empty;
        public string Tel { get; set; } = string.Empty;

        /// <summary>e-Gov 用の住所（使用できない文字を含む場合は空）。</summary>
        public string EGovAddress => ForEGov(Address1 + Address2);
        /// <summary>マイナポータル用の住所（使用できない文字を含む場合は空）。</summary>
        public string MynaAddress => ForMyna(Address1 + Address2);
        /// <summary>e-Gov 用の事業所名称。</summary>
        public string EGovJigyoshoMei => ForEGov(JigyoshoMei);
        /// <summary>マイナポータル用の事業所名称。</summary>
        public string MynaJigyoshoMei => ForMyna(JigyoshoMei);
        /// <summary>e-Gov 用の事業所名称（厚生年金 70歳到達届：全角25文字まで）。</summary>
        public string EGovJigyoshoMeiKonenAge70 => ForEGov(JigyoshoMei, KonenAge70JigyoshoMeiLength);
        /// <summary>マイナポータル用の事業所名称（厚生年金 70歳到達届：全角25文字まで）。</summary>
        public string MynaJigyoshoMeiKonenAge70 => ForMyna(JigyoshoMei, KonenAge70JigyoshoMeiLength);
        /// <summary>e-Gov 用の事業主氏名。</summary>
        public string EGovEmployerName => ForEGov(JoinName(EmployerSei, EmployerMei));
        /// <summary>マイナポータル用の事業主氏名。</summary>
        public string MynaEmployerName => ForMyna(JoinName(EmployerSei, EmployerMei));

        private const int KonenAge70JigyoshoMeiLength = 25;

        /// <summary>郵便番号を上3桁・下4桁に分けます。</summary>
        public string[] GetSeparatedZipCode() => SeparateYubinNo(ZipCode);

        /// <summary>電話番号を市外局番・局番・番号に分けます。</summary>
        public string[] GetSeparatedTel() => SeparateTel(Tel);

        /// <summary>電話番号（03-1234-5678、03(1234)5678 など）を3つに分けます。足りない部分は空です。</summary>
        public static string[] SeparateTel(string tel)
        {
            var parts = (tel ?? string.Empty).Split(new[] { '-', '－', '(', ')', '（', '）', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            while (parts.Count < 3)
            {
                parts.Add(string.Empty);
            }
            return new[] { parts[0], parts[1], string.Join(string.Empty, parts.Skip(2)) };
        }

        /// <summary>電話番号をハイフンでつないだ形（03-1234-5678）にします。</summary>
        public static string GetJoinedTelMobile(string tel)
        {
            return string.Join("-", SeparateTel(tel).Where(part => part.Length > 0));
        }

        /// <summary>郵便番号（123-4567）を上3桁・下4桁に分けます。</summary>
        internal static string[] SeparateYubinNo(string yubinNo)
        {
            var parts = (yubinNo ?? string.Empty).Split('-');
            return new[] { parts[0], parts.Length > 1 ? parts[1] : string.Empty };
        }

        private static string JoinName(string sei, string mei) => (sei + "　" + mei).Trim('　');

        private static string ForEGov(string value, int maxLength = int.MaxValue)
        {
            var converted = DenshiShinseiDataConverter.ToZenkaku(value);
            return converted.Length <= maxLength && DenshiShinseiDataChecker.CheckData(converted, true, true) ? converted : string.Empty;
        }

        private static string ForMyna(string value, int maxLength = int.MaxValue)
        {
            var converted = FdDataConverter.ConvertValueForMyna(DenshiShinseiDataConverter.ToZenkaku(value));
            var errorKoumokus = new List<string>();
            return converted.Length <= maxLength && DenshiShinseiDataChecker.CheckDataUtf8(converted, ref errorKoumokus) ? converted : string.Empty;
        }
    }

    /// <summary>社会保険の登録：電子申請の固有項目（社労士の情報など）。</summary>
    [Serializable]
    public partial class BEShakaiHokenDenshiShinsei : BEDenshiShinsei
    {
        /// <summary>チェックで見つかった不備の種類。</summary>
        public enum CheckDataType
        {
            /// <summary>年金の届出に関する不備。</summary>
            NenkinErrorType,
        }

        /// <summary>社労士届書作成事務所番号。</summary>
        public string SharoshiNo { get; set; } = string.Empty;
        /// <summary>電子媒体用の社会保険労務士氏名。</summary>
        public string DenshiBaitaiSharoshiName { get; set; } = string.Empty;
        /// <summary>マイナポータル用の社会保険労務士氏名。</summary>
        public string MynaDenshiBaitaiSharoshiName => FdDataConverter.ConvertValueForMyna(DenshiBaitaiSharoshiName);
        /// <summary>前回のチェックで不備のあったデータ。</summary>
        public List<BEShakaiHokenDenshiShinseiFailureData> FailureDataList { get; set; } = new List<BEShakaiHokenDenshiShinseiFailureData>();
    }

    /// <summary>電子申請のチェックで不備のあったデータ。</summary>
    [Serializable]
    public partial class BEShakaiHokenDenshiShinseiFailureData
    {
        public BEShakaiHokenDenshiShinsei.CheckDataType CheckDataType { get; set; }
    }

    /// <summary>社会保険の登録：電子媒体管理項目名称（健保組合・厚生年金基金）。</summary>
    [Serializable]
    public partial class BEShahoFdKoyumeisho : BusinessEntityBase
    {
        public string KenpoKoyuMeishoShutoku { get; set; } = string.Empty;
        public string KenpoKoyuMeishoSoshitsu { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho1 { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho2 { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho3 { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho4 { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho5 { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho6 { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho7 { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho8 { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho9 { get; set; } = string.Empty;
        public string ShutokuKikinKoyuMeisho10 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho1 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho2 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho3 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho4 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho5 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho6 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho7 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho8 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho9 { get; set; } = string.Empty;
        public string SoshitsuKikinKoyuMeisho10 { get; set; } = string.Empty;
    }

    /// <summary>雇用保険の登録。</summary>
    [Serializable]
    public partial class BEKoyoHoken : BusinessEntityBase
    {
        public BEKoyoHokenJoho KoyoHokenJoho { get; set; } = new BEKoyoHokenJoho();
        public BEKoyoHokenDenshiShinsei KoyoHokenDenshiShinsei { get; set; } = new BEKoyoHokenDenshiShinsei();
    }

    /// <summary>雇用保険の登録：届出事業所の情報。</summary>
    [Serializable]
    public partial class BEKoyoHokenJoho : BusinessEntityBase
    {
        private const string Caption = "「雇用保険の登録」で";

        /// <summary>公共職業安定所名。</summary>
        public string Anteisho { get; set; } = string.Empty;
        public string JigyoshoMei { get; set; } = string.Empty;
        public string ZipCode { get; set; } = string.Empty;
        public string Tel { get; set; } = string.Empty;
        /// <summary>事業所番号（安定所番号・一連番号・CD）。</summary>
        public string KoyoJigyoshoNum1 { get; set; } = string.Empty;
        public string KoyoJigyoshoNum2 { get; set; } = string.Empty;
        public string KoyoJigyoshoNum3 { get; set; } = string.Empty;
        /// <summary>電子媒体用の所在地・事業所名称・事業主氏名。</summary>
        public string DenshiBaitaiAddress { get; set; } = string.Empty;
        public string DenshiBaitaiJigyoshoMei { get; set; } = string.Empty;
        public string DenshiBaitaiEmployerName { get; set; } = string.Empty;

        public string MynaAnteisho => FdDataConverter.ConvertValueForMyna(Anteisho);
        public string MynaDenshiBaitaiAddress => FdDataConverter.ConvertValueForMyna(DenshiBaitaiAddress);
        public string MynaDenshiBaitaiJigyoshoMei => FdDataConverter.ConvertValueForMyna(DenshiBaitaiJigyoshoMei);
        public string MynaDenshiBaitaiEmployerName => FdDataConverter.ConvertValueForMyna(DenshiBaitaiEmployerName);

        /// <summary>電子媒体用の所在地をチェックします（全角30文字まで）。</summary>
        public bool CheckAddress(bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            return Check(usableCharactorCodeType == FdUsableCharactorCodeType.EGov ? DenshiBaitaiAddress : MynaDenshiBaitaiAddress,
                "届出事業所の「電子媒体用所在地」", 60, additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage);
        }

        /// <summary>電子媒体用の事業所名称をチェックします（全角25文字まで）。</summary>
        public bool CheckJigyoshoMei(bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            return Check(usableCharactorCodeType == FdUsableCharactorCodeType.EGov ? DenshiBaitaiJigyoshoMei : MynaDenshiBaitaiJigyoshoMei,
                "届出事業所の「電子媒体用事業所名称」", 50, additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage);
        }

        /// <summary>電子媒体用の事業主氏名をチェックします（全角15文字まで）。</summary>
        public bool CheckEmployerName(bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            return Check(usableCharactorCodeType == FdUsableCharactorCodeType.EGov ? DenshiBaitaiEmployerName : MynaDenshiBaitaiEmployerName,
                "届出事業所の「電子媒体用事業主氏名」", 30, additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage);
        }

        private static bool Check(string value, string caption, int maxLength, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            if (!FdDataConverter.CheckFdData(value, Caption + caption, maxLength, false, false, FdDataAllowTextFlags.Hankaku, ref errorMessage))
            {
                return false;
            }
            if (!additionalChecksDenshiShinsei)
            {
                return true;
            }
            var errorKoumokus = new List<string>();
            var valid = usableCharactorCodeType == FdUsableCharactorCodeType.EGov
                ? DenshiShinseiDataChecker.CheckData(value, true, true)
                : DenshiShinseiDataChecker.CheckDataUtf8(value, ref errorKoumokus);
            if (!valid)
            {
                errorMessage = Caption + caption + "に使用できない文字が含まれています。";
                return false;
            }
            return true;
        }
    }

    /// <summary>雇用保険の登録：電子申請の固有項目（社労士の情報）。</summary>
    [Serializable]
    public partial class BEKoyoHokenDenshiShinsei : BEDenshiShinsei
    {
        public string SharoshiNo { get; set; } = string.Empty;
        public string DenshiBaitaiSharoshiName { get; set; } = string.Empty;
        public string MynaDenshiBaitaiSharoshiName => FdDataConverter.ConvertValueForMyna(DenshiBaitaiSharoshiName);
    }

    /// <summary>電子媒体用の都道府県マスタ。</summary>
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
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }
            for (int i = 0; i < s_Todofuken.Length; i++)
            {
                if (address.StartsWith(s_Todofuken[i], StringComparison.Ordinal))
                {
                    return (i + 1).ToString("00");
                }
            }
            return string.Empty;
        }
    }
}
