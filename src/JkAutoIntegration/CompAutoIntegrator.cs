/*
 * Builds sync information for the single company on each side. The constructor wraps the one
 * payroll company and the one JP company into one-element lists, and the base class pairs and
 * compares them through CompareComp.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 会社BEとBEJPCompを同期化する情報を作成する
    /// </summary>
    public class CompSyncInfoCreator : SyncInfoCreator<BEKaisha,BEJPComp>
    {
        protected override JPIntegrationMasterType MasterType
        {
            get { return JPIntegrationMasterType.Comp; }
        }

        internal CompSyncInfoCreator(List<BEJPMasterSync> payMasterSyncList, List<BEJPMasterSync> jkMasterSyncList, BEKaisha payEntity, BEJPComp jkEntity)
            : base(payMasterSyncList, jkMasterSyncList)
        {

            this.PayEntityList = new List<BEKaisha>() { payEntity };
            this.JkEntityList = new List<BEJPComp>() { jkEntity };
        }

        protected override BEJPComp FindJkEntityByCode(BEKaisha payEntity)
        {
            // Returns the only JP company whatever the payroll entity's code is, so whenever the
            // base class looks up a JP entity by code, the two companies end up paired.
            return this.JkEntityList[0];
        }

        protected override IEnumerable<BESyncItem> CreateItem(BEKaisha payEntity, BEJPComp jkEntity, bool checkAll)
        {
            return JkIntegrationCompareTool.CompareComp(payEntity, jkEntity);
        }
    }
}
