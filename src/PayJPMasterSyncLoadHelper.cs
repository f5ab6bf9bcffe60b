/*
 * Fetches BEJPMasterSync rows through a CPJPMasterSync proxy and copies them into the caller-owned
 * list given to the constructor. FindCore runs the query synchronously, while BeginFindCore and
 * EndFindCore split it into a Begin/End pair.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// JPマスター連携データ取得クラス
    /// </summary>
    public class PayJPMasterSyncLoadHelper : DataLoadHelperBase<List<BEJPMasterSync>, BEJPMasterSyncCondition, BusinessEntityResult<List<BEJPMasterSync>>>
    {
        /// <summary>
        /// Field initializers run before the base constructor, so the proxy exists before any
        /// base-class code runs; readonly keeps it fixed for the helper's lifetime.
        /// </summary>
        private readonly CPJPMasterSync m_CPJPMasterSync = CPJPMasterSyncFactory.Create();

        public PayJPMasterSyncLoadHelper(List<BEJPMasterSync> dataHolder, string callerId) : base(dataHolder, callerId)
        {
        }

        protected override IAsyncResult BeginFindCore(BEJPMasterSyncCondition beCondition)
        {
            // The returned IAsyncResult belongs to this proxy and must come back through
            // EndFindCore.
            return m_CPJPMasterSync.BeginFind(CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEJPMasterSync>> EndFindCore(IAsyncResult asyncResult)
        {
            return m_CPJPMasterSync.EndFind(asyncResult);
        }

        protected override BusinessEntityResult<List<BEJPMasterSync>> FindCore(BEJPMasterSyncCondition beCondition)
        {
            return m_CPJPMasterSync.Find(CallerId, beCondition);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEJPMasterSync>> result)
        {
            // Clearing first means repeated loads replace rows rather than append them, while the
            // list instance stays the same.
            DataHolder.Clear();
            DataHolder.AddRange(result.Target);
        }
    }
}
