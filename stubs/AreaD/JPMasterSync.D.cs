// Stand-in for Pay's master sync proxy (CPJPMasterSync of TORMETO.Pay.ClientProxy) on the
// in-memory Pay server (stubs/ClientProxy/PayServer.cs): finds the sync rows of the master types the condition names.
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>マスター同期情報の検索条件。</summary>
    [Serializable]
    public partial class BEJPMasterSyncCondition
    {
        /// <summary>対象のマスターの種類（null なら全部）。</summary>
        public List<JPIntegrationMasterType> MasterTypeCollection { get; set; }
        public WhereQueryOperator MasterTypeOperator { get; set; }
    }
}

namespace TORMETO.Pay.ClientProxy
{
    public partial class CPJPMasterSync
    {
        public BusinessEntityResult<List<BEJPMasterSync>> Find(string callerId, BEJPMasterSyncCondition condition)
        {
            var types = condition?.MasterTypeCollection;
            return new BusinessEntityResult<List<BEJPMasterSync>>
            {
                Target = PayServer.Table<BEJPMasterSync>().Find(s => types == null || types.Contains(s.MasterType)),
            };
        }

        public IAsyncResult BeginFind(string callerId, BEJPMasterSyncCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEJPMasterSync>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEJPMasterSync>>>(asyncResult);
    }

    public static partial class CPJPMasterSyncFactory { public static CPJPMasterSync Create() => new CPJPMasterSync(); }
}
