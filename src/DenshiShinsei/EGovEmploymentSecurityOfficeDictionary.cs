using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 提出先機関名一覧（e-Gov：ハローワーク）
    /// </summary>
    public class EGovEmploymentSecurityOfficeDictionary : EGovSubmissionDestDictionaryBase
    {
        /// <summary>
        /// 辞書ファイル名のプロパティ
        /// </summary>
        protected override string DictionaryFileName { get { return "ShokugyoAnteishoD.org"; } }
    }
}
