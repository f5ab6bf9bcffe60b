// Stand-in for the part of the Pay entities (TORMETO.Pay.BusinessEntity.Master) that the Mynaportal electronic
// application reads: BEDenshiShinsei, the common base of the electronic-application parts of the social and
// employment insurance settings, with the applicant's telephone and mail address the Mynaportal login sends; the
// health-insurance-society (健康保険組合) items of BEShakaiHokenDenshiShinsei that the Mynaportal input form carries.
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>電子申請の固有項目（社会保険・雇用保険の登録に共通）。</summary>
    [Serializable]
    public partial class BEDenshiShinsei : BusinessEntityBase
    {
        /// <summary>申請者の電話番号。</summary>
        public string ShinseiTel { get; set; }
        /// <summary>申請者のメールアドレス。</summary>
        public string ShinseiMailAddress { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>法人格の位置（名称の前・後）。</summary>
    public enum HojinkakuZengoKubun
    {
        [EnumFieldText("前")]
        Mae,
        [EnumFieldText("後")]
        Ato,
    }

    public partial class BEShakaiHokenDenshiShinsei
    {
        /// <summary>健康保険組合の名称（提出先）。</summary>
        public string KenkoHokenKumiaiTeishutsusakiName { get; set; } = string.Empty;
        /// <summary>健康保険組合の記号。</summary>
        public string KenkoHokenKumiaiCode1 { get; set; } = string.Empty;
        /// <summary>健康保険組合の保険者番号。</summary>
        public string KenkoHokenKumiaiHokenshaNo { get; set; } = string.Empty;
        /// <summary>申請法人の法人格。</summary>
        public string KenkoHokenKumiaiShinseiHojinkaku { get; set; } = string.Empty;
        /// <summary>申請法人の法人格（その他）の名称。</summary>
        public string KenkoHokenKumiaiShinseiHojinkakuSonotaName { get; set; } = string.Empty;
        /// <summary>申請法人の本店の郵便番号。</summary>
        public string KenkoHokenKumiaiShinseiHontenZip { get; set; } = string.Empty;
        /// <summary>申請法人の本店の都道府県。</summary>
        public string KenkoHokenKumiaiShinseiHontenTodofuken { get; set; } = string.Empty;
        /// <summary>申請法人の本店の市区町村。</summary>
        public string KenkoHokenKumiaiShinseiHontenShikuchoson { get; set; } = string.Empty;
        /// <summary>申請法人の本店の番地。</summary>
        public string KenkoHokenKumiaiShinseiHontenBanchi { get; set; } = string.Empty;
        /// <summary>申請法人の本店の番地以降。</summary>
        public string KenkoHokenKumiaiShinseiHontenAfterAddress { get; set; } = string.Empty;
        /// <summary>代表者の郵便番号。</summary>
        public string KenkoHokenKumiaiShinseiDaihyoZip { get; set; } = string.Empty;
        /// <summary>代表者の都道府県。</summary>
        public string KenkoHokenKumiaiShinseiDaihyoTodofuken { get; set; } = string.Empty;
        /// <summary>代表者の市区町村。</summary>
        public string KenkoHokenKumiaiShinseiDaihyoShikuchoson { get; set; } = string.Empty;
        /// <summary>代表者の番地。</summary>
        public string KenkoHokenKumiaiShinseiDaihyoBanchi { get; set; } = string.Empty;
        /// <summary>代表者の番地以降。</summary>
        public string KenkoHokenKumiaiShinseiDaihyoAfterAddress { get; set; } = string.Empty;
        /// <summary>代表者の電話番号。</summary>
        public string KenkoHokenKumiaiShinseiDaihyoTel { get; set; } = string.Empty;
        /// <summary>代表者のFAX番号。</summary>
        public string KenkoHokenKumiaiShinseiDaihyoFax { get; set; } = string.Empty;
        /// <summary>届出事業所の郵便番号。</summary>
        public string KenkoHokenKumiaiShinseiTodokedeJigyoshoZip { get; set; } = string.Empty;
        /// <summary>届出事業所の都道府県。</summary>
        public string KenkoHokenKumiaiShinseiTodokedeJigyoshoTodofuken { get; set; } = string.Empty;
        /// <summary>届出事業所の市区町村。</summary>
        public string KenkoHokenKumiaiShinseiTodokedeJigyoshoShikuchoson { get; set; } = string.Empty;
        /// <summary>届出事業所の番地。</summary>
        public string KenkoHokenKumiaiShinseiTodokedeJigyoshoBanchi { get; set; } = string.Empty;
        /// <summary>届出事業所の番地以降。</summary>
        public string KenkoHokenKumiaiShinseiTodokedeJigyoshoAfterAddress { get; set; } = string.Empty;
        /// <summary>連絡者の所属団体の都道府県。</summary>
        public string KenkoHokenKumiaiRenrakuTodofuken { get; set; } = string.Empty;
        /// <summary>連絡者の所属団体の市区町村。</summary>
        public string KenkoHokenKumiaiRenrakuShikuchoson { get; set; } = string.Empty;
        /// <summary>連絡者の所属団体の番地。</summary>
        public string KenkoHokenKumiaiRenrakuBanchi { get; set; } = string.Empty;
        /// <summary>連絡者の所属団体の番地以降。</summary>
        public string KenkoHokenKumiaiRenrakuAfterAddress { get; set; } = string.Empty;
        /// <summary>社会保険労務士の氏。</summary>
        public string SharoshiSei { get; set; } = string.Empty;
        /// <summary>社会保険労務士の名。</summary>
        public string SharoshiMei { get; set; } = string.Empty;
        /// <summary>申請法人の法人格の位置。</summary>
        public HojinkakuZengoKubun KenkoHokenKumiaiShinseiHojinkakuZengoKubun { get; set; }
        /// <summary>連絡担当者の性別。</summary>
        public Seibetsu KenkoHokenKumiaiRenrakuTantoSeibetsu { get; set; } = Seibetsu.Man;
        /// <summary>連絡担当者の生年月日。</summary>
        public IntDate KenkoHokenKumiaiRenrakuTantoBirthday { get; set; }
    }

    public partial class BEShakaiHokenJoho
    {
        /// <summary>健康保険組合の様式の電話番号（市外局番・市内局番・加入者番号）。</summary>
        public static string[] SeparateTelKenkoHokenKumiai(string tel) => SeparateTel(tel);

        /// <summary>健康保険組合の様式のFAX番号（市外局番・市内局番・加入者番号）。</summary>
        public static string[] SeparateFaxKenkoHokenKumiai(string fax) => SeparateTel(fax);
    }
}
