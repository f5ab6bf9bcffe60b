using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 提出先の辞書です。
    /// </summary>
    public interface IEGovSubmissionDestDictionary
    {
        /// <summary>都道府県を持つか</summary>
        bool UsesPref { get; }

        /// <summary>都道府県の一覧を取得します。</summary>
        List<string> GetPrefList();

        /// <summary>都道府県と名称で検索します。</summary>
        List<BEEGovSubmissionDest> SearchByName(string pref, string name);

        /// <summary>IDで検索します。</summary>
        BEEGovSubmissionDest SearchById(string id);

        /// <summary>IDで有効期間を検索します。</summary>
        IStartDateEndDate SearchTermById(string id);
    }
}
