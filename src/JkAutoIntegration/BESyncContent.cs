/*
 * Holds one collected difference for a master record: its master type, the update timestamps on
 * the pay side and the Jk side, and the item, reserve, staff-pay and staff-family breakdowns. The
 * update state is recomputed from the two timestamps on every read. IsModifingFromOldToNew
 * combines that state with the inherited DirectionType to tell whether the sync writes the newer
 * side's data over the older side. Clone builds on the base clone and then deep-copies the three
 * breakdown lists element by element.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 差異収集内格納データ
    /// </summary>
    public class BESyncContent : BESyncContentBase
    {
        /// <summary>
        /// 台帳区分
        /// </summary>
        public JPIntegrationMasterType MasterType { get; set; }
        /// <summary>
        /// 同期処理の制御情報
        /// </summary>
        public SyncItemFlags SyncItemFlags { get; set; }
        /// <summary>
        /// 給与明細最終更新時間
        /// </summary>
        public BEJPMasterSync PayMasterSync { get; }
        /// <summary>
        /// 人給最終更新時間
        /// </summary>
        public BEJPMasterSync JkMasterSync { get; }
        /// <summary>
        /// データの更新状態
        /// </summary>
        public JPUpdateState JPUpdateState { get => JkAutoIntegrationTool.CompareUpdateTime(PayMasterSync, JkMasterSync); }
        /// <summary>
        /// 新しいデータへの修正が発生したか
        /// </summary>
        public bool IsModifingFromOldToNew
        {
            get
            {
                // For example, JkLatest with ToPay gives true, while JkLatest with ToJinkyu gives
                // false; any update state other than JkLatest or PayLatest gives false.
                return (JPUpdateState == JPUpdateState.JkLatest && DirectionType == AutoIntegrationDirectionType.ToPay)
                    || (JPUpdateState == JPUpdateState.PayLatest && DirectionType == AutoIntegrationDirectionType.ToJinkyu);
            }
        }
        /// <summary>
        /// 予約処理内訳リスト
        /// </summary>
        public List<BESyncContentReserve> ReserveContentList { get; internal set; }
        /// <summary>
        /// 社員総合基本情報（給与項目以外）
        /// </summary>
        public List<BESyncContentStaffPay> StaffPayContentList { get; internal set; }
        /// <summary>
        /// 社員総合基本情報（扶養情報）
        /// </summary>
        public List<BESyncContentStaffFamily> StaffFamilyContentList { get; internal set; }

        /// <summary>
        /// SyncItemFlags starts at None. The breakdown lists and the inherited ItemList stay null
        /// until code in this assembly sets them, and Clone handles that through its
        /// null-conditional copies.
        /// </summary>
        internal BESyncContent(JPIntegrationMasterType masterType, BEJPMasterSync payMasterSync, BEJPMasterSync jkMasterSync)
        {
            SyncItemFlags = SyncItemFlags.None;
            MasterType = masterType;
            PayMasterSync = payMasterSync;
            JkMasterSync = jkMasterSync;
        }

        /// <summary>
        /// フィールドをクローンし、新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>クローンされたデータ</returns>
        public override object Clone()
        {
            // base.Clone calls MemberwiseClone on the runtime type, so this cast holds and
            // ItemList is already deep-copied; PayMasterSync and JkMasterSync are not cloned here.
            BESyncContent res = (BESyncContent)base.Clone();

            // A null list stays null in the copy; otherwise each element's own Clone fills a new
            // list, so the copy shares no list elements with this object.
            res.StaffPayContentList = StaffPayContentList?.ConvertAll(target => (BESyncContentStaffPay)target.Clone());
            res.StaffFamilyContentList = StaffFamilyContentList?.ConvertAll(target => (BESyncContentStaffFamily)target.Clone());
            res.ReserveContentList = ReserveContentList?.ConvertAll(target => (BESyncContentReserve)target.Clone());

            return res;
        }
    }
}
