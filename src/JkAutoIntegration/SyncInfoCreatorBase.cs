/*
 * Abstract base for builders that collect master sync records, holding a pay-side list and a
 * second list that subclasses fill through the two initialization steps.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public abstract class SyncInfoCreatorBase
    {
        public List<BEJPMasterSync> PayMasterSyncList { get; } = new List<BEJPMasterSync>();

        public List<BEJPMasterSync> JkMasterSyncList { get; } = new List<BEJPMasterSync>();

        public abstract void PrepareInitializeJPMasterSync();

        public abstract void InitializeJPMasterSync();

        protected SyncInfoCreatorBase()
        {
        }
    }
}
