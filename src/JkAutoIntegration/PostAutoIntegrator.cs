/*
 * Builds sync information for post masters by pairing payroll posts with JP posts that have the
 * same Code. The constructor indexes the JP list by Code once. The base class then calls
 * FindJkEntityByCode for payroll posts that are not already linked, and ComparePost supplies the
 * differences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class PostSyncInfoCreator : SyncInfoCreator<BEYakushoku, BEMasterData>
    {
        private Dictionary<String, BEMasterData> m_JkCodeDict;

        protected override JPIntegrationMasterType MasterType
        {
            get { return JPIntegrationMasterType.Post; }
        }

        internal PostSyncInfoCreator(List<BEJPMasterSync> payMasterSyncList, List<BEJPMasterSync> jkMasterSyncList, List<BEYakushoku> payEntityList, List<BEMasterData> jkEntityList)
            : base(payMasterSyncList, jkMasterSyncList)
        {

            this.PayEntityList = payEntityList;
            this.JkEntityList = jkEntityList;
            // ToDictionary throws if two JP posts share a Code, so codes must be unique on the JP
            // side.
            this.m_JkCodeDict = this.JkEntityList.ToDictionary(jkEntity => jkEntity.Code);
        }

        protected override BEMasterData FindJkEntityByCode(BEYakushoku payEntity)
        {
            BEMasterData jkEntity = null;
            // If no JP post has the same code, this returns null and the payroll post stays
            // unpaired.
            if (!this.m_JkCodeDict.TryGetValue(payEntity.Code, out jkEntity))
            {
                return null;
            }
            return jkEntity;
        }

        protected override IEnumerable<BESyncItem> CreateItem(BEYakushoku payEntity, BEMasterData jkEntity, bool checkAll)
        {
            return JkIntegrationCompareTool.ComparePost(payEntity, jkEntity);
        }
    }
}
