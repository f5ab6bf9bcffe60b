/*
 * Holds the search criteria for master data: lists of internal IDs and master kind definition
 * numbers, a single master kind ID, and an update-time range. The constructor sets the kind ID and
 * the time range to the JkNoValue placeholders. The two lists are not initialized, so they stay
 * null until a caller assigns them.
 */
namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 人事連動マスタデータの検索条件を表します。
    /// </summary>
    public class BEMasterDataCondition : BusinessEntityBase
    {
        /// <summary>
        /// 内部IDリストを取得または設定します。
        /// </summary>
        public List<int> IdList { get; set; }

        /// <summary>
        /// マスタ区分IDを取得または設定します。
        /// </summary>
        public int MasterKindId { get; set; }

        /// <summary>
        /// マスタ区分定義番号リストを取得または設定します。
        /// </summary>
        public List<int> MasterKindDefinitionNumberList { get; set; }

        /// <summary>
        /// Betweenの開始時間を取得または設定します。
        /// </summary>
        public DateTime UpdateTimeFrom { get; set; }

        /// <summary>
        /// Betweenの終了時間を取得または設定します。
        /// </summary>
        public DateTime UpdateTimeTo { get; set; }

        /// <summary>
        /// <see cref="BEMasterDataCondition"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BEMasterDataCondition()
        {
            // JkNoValue.Id is -1.
            MasterKindId = JkNoValue.Id;
            // The two bounds default to DateTime.MinValue and DateTime.MaxValue, which is the
            // widest range a DateTime can express.
            UpdateTimeFrom = JkNoValue.DateTimeFrom;
            UpdateTimeTo = JkNoValue.DateTimeTo;
        }
    }
}
