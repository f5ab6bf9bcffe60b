/*
 * Holds the criteria for searching pay item names: a list of internal IDs and an update-time
 * range. The ID list is left null. The constructor fills the range bounds with JkNoValue
 * placeholders.
 */
namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 給与人事連動支給控除マスタ名称の検索条件を表します。
    /// </summary>
    public class BEPayItemNameCondition : BusinessEntityBase
    {
        /// <summary>
        /// 内部IDリストを取得または設定します。
        /// </summary>
        public List<int> IdList { get; set; }

        /// <summary>
        /// Betweenの開始時間を取得または設定します。
        /// </summary>
        public DateTime UpdateTimeFrom { get; set; }

        /// <summary>
        /// Betweenの終了時間を取得または設定します。
        /// </summary>
        public DateTime UpdateTimeTo { get; set; }

        /// <summary>
        /// <see cref="BEPayItemNameCondition"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BEPayItemNameCondition()
        {
            // These defaults are DateTime.MinValue and DateTime.MaxValue, the full span DateTime
            // allows, until a caller narrows them.
            UpdateTimeFrom = JkNoValue.DateTimeFrom;
            UpdateTimeTo = JkNoValue.DateTimeTo;
        }
    }
}
