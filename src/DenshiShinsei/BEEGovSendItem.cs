/*
 * Holds one sent package from the send-item list response, with its per-procedure entries in
 * ApplyItemList. The package-level procedure names and the comment and document counts are not
 * stored; they are recomputed from ApplyItemList on every read. EGovSendItemListXmlDocument fills
 * SendNumber, SendDate, SupplementaryMessage and the list. BEEGovSendApplyItem derives each
 * entry's short name from its ProcName.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 送付情報を表すビジネスエンティティです。
    /// </summary>
    public class BEEGovSendItem
    {
        #region プロパティ

        /// <summary>
        /// 届種。
        /// </summary>
        public string ProcName
        {
            // Joins each entry's ProcName with Environment.NewLine, so two entries give a two-line
            // string and an empty list gives an empty string.
            get { return string.Join(System.Environment.NewLine, ApplyItemList.ConvertAll(be => be.ProcName)); }
        }

        /// <summary>
        /// 届種_略名。
        /// </summary>
        public string ProcShortName
        {
            get
            {
                if (this.ApplyItemList.Count == 0)
                {
                    return string.Empty;
                }

                // If every entry shares one short name, that name is returned, so short names A
                // and A give A. Short names A and B give the fixed multiple-procedure marker
                // instead.
                return this.ApplyItemList.GroupBy(item => item.ProcShortName).Count() == 1 ? this.ApplyItemList[0].ProcShortName : "※複数届";
            }
        }

        /// <summary>
        /// コメント未読件数。
        /// </summary>
        public int CommentCountNotRead
        {
            // Each count property sums the matching field over ApplyItemList and is 0 for an empty
            // list.
            get { return this.ApplyItemList.Sum(be => be.CommentCountNotRead); }
        }

        /// <summary>
        /// コメント数。
        /// </summary>
        public int CommentCount
        {
            get { return this.ApplyItemList.Sum(be => be.CommentCount); }
        }

        /// <summary>
        /// 公文書未ダウンロード件数。
        /// </summary>
        public int DocCountNotDownload
        {
            get { return this.ApplyItemList.Sum(be => be.DocCountNotDownload); }
        }

        /// <summary>
        /// 公文書数。
        /// </summary>
        public int DocCount
        {
            get { return this.ApplyItemList.Sum(be => be.DocCount); }
        }

        /// <summary>
        /// 送付番号。
        /// </summary>
        public string SendNumber { get; set; }

        /// <summary>
        /// 送付年月日。
        /// </summary>
        public DateTime SendDate { get; set; }

        /// <summary>
        /// 補足メッセージ。
        /// </summary>
        public string SupplementaryMessage { get; set; }

        /// <summary>
        /// 届情報のリスト。
        /// </summary>
        public List<BEEGovSendApplyItem> ApplyItemList { get; set; } = new List<BEEGovSendApplyItem>();

        #endregion
    }

    /// <summary>
    /// One procedure within a sent package, built from one Apply element of the send-item list
    /// response.
    /// </summary>
    public class BEEGovSendApplyItem
    {
        #region プロパティ

        /// <summary>
        /// 手続名。
        /// </summary>
        public string ProcName { get; set; }

        /// <summary>
        /// 手続名_略名。
        /// </summary>
        public string ProcShortName
        {
            // Recomputed from ProcName on every read and never stored, so it always follows the
            // current ProcName.
            get { return EGovProcedureName.GetPropertyProcShortName(this.ProcName); }
        }

        /// <summary>
        /// 受処理ＩＤ。
        /// </summary>
        public string ArriveID { get; set; }

        /// <summary>
        /// 未読件数。
        /// </summary>
        public int CommentCountNotRead { get; set; }

        /// <summary>
        /// コメント数。
        /// </summary>
        public int CommentCount { get; set; }

        /// <summary>
        /// ダウンロード件数。
        /// </summary>
        public int DocCountNotDownload { get; set; }

        /// <summary>
        /// 公文書数。
        /// </summary>
        public int DocCount { get; set; }

        #endregion

    }
}
