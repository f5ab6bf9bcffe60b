// Stand-in for the asynchronous find of Pay's master sync proxy (CPJPMasterSync of TORMETO.Pay.ClientProxy) that
// PayJPMasterSyncLoadHelper calls: the proxy's own Find on the thread pool.
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClientProxy
{
    public partial class CPJPMasterSync
    {
        public IAsyncResult BeginFind(string callerId, BEJPMasterSyncCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEJPMasterSync>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEJPMasterSync>>>(asyncResult);
    }
}
