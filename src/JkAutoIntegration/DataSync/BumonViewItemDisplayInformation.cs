/*
 * Builds the display state of one department row from a sync record, using only the record's Org
 * entry. The entity constructor calls Set, which copies the pay-side Id and the Jk-side OldId,
 * then maps the Org entry's operation and direction to Status and DisplayIsPay. A record with no
 * Org entry leaves every property at its default, as the parameterless constructor does.
 */
using System.Linq;

using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 部門表示用情報
    /// </summary>
    public class BumonViewItemDisplayInformation
    {
        /// <summary>PCA給与の部門Id</summary>
        public int? PayBumonId { get; set; }
        /// <summary>PCA人事管理の部門旧Id</summary>
        public int? JkOrgOldId { get; set; }
        /// <summary>状態</summary>
        public BumonViewItemStatus Status { get; set; }
        /// <summary>PCA給与マスタから作成したかどうか</summary>
        public bool DisplayIsPay { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BumonViewItemDisplayInformation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="entity">情報</param>
        public BumonViewItemDisplayInformation(BESyncInfo<BEBumon, BEJPOrg> entity)
        {
            Set(entity);
        }

        /// <summary>
        /// 反映処理
        /// </summary>
        /// <param name="entity">情報</param>
        private void Set(BESyncInfo<BEBumon, BEJPOrg> entity)
        {
            // Guards the indexer below: when there is no Org entry, Set returns before any
            // property is touched.
            if (!entity.UnsyncContentDict.Keys.Any(key => key == JPIntegrationMasterType.Org))
            {
                return;
            }
            var content = entity.UnsyncContentDict[JPIntegrationMasterType.Org];

            // The null-conditional reads give null when either side's entity is missing, so a row
            // can carry an Id for only one side.
            PayBumonId = entity.PayEntity?.Id;
            JkOrgOldId = entity.JkEntity?.OldId;

            Status = ToStatus(content.OperationType);
            // True only for ToJinkyu; ToPay or any other direction gives false.
            DisplayIsPay = content.DirectionType == AutoIntegrationDirectionType.ToJinkyu;
        }

        /// <summary>
        /// Maps WithoutIntegration to OutOfIntegration and Erase to Delete; every other operation,
        /// Create and Modify included, maps to Normal.
        /// </summary>
        private static BumonViewItemStatus ToStatus(SyncOperationType syncOperationType)
        {
            switch (syncOperationType)
            {
                case SyncOperationType.WithoutIntegration:
                    return BumonViewItemStatus.OutOfIntegration;
                case SyncOperationType.Erase:
                    return BumonViewItemStatus.Delete;
                default:
                    return BumonViewItemStatus.Normal;
            }
        }
    }
}
