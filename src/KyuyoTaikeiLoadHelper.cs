/*
 * Fetches BEKyuyoTaikei records through a CPKyuyoTaikei proxy and stores them in the
 * KyuyoTaikeiList of a shared BEMasterInformation. Callers can load synchronously through FindCore
 * or start with BeginFindCore and finish with EndFindCore.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 給与体系Data取得クラス
    /// </summary>
    public class KyuyoTaikeiLoadHelper : DataLoadHelperBase<BEMasterInformation, BEKyuyoTaikeiCondition, BusinessEntityResult<List<BEKyuyoTaikei>>>
    {
        private CPKyuyoTaikei CPKyuyoTaikei { get; set; }

        public KyuyoTaikeiLoadHelper(BEMasterInformation dataHolder, string callerId) : base(dataHolder, callerId)
        {
            // One proxy per helper instance, shared by the synchronous and asynchronous paths.
            CPKyuyoTaikei = CPKyuyoTaikeiFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEKyuyoTaikeiCondition beCondition)
        {
            return CPKyuyoTaikei.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEKyuyoTaikei>> EndFindCore(IAsyncResult asyncResult)
        {
            // Blocks until the query started in BeginFindCore finishes if it has not yet, and
            // returns its result.
            return CPKyuyoTaikei.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEKyuyoTaikei>> result)
        {
            // Example: an existing list of 6 entries and a result of 2 leave the same list object
            // holding only those 2; a null list becomes the result's list itself.
            if (DataHolder.KyuyoTaikeiList == null)
            {
                DataHolder.KyuyoTaikeiList = result.Target;
            }
            else
            {
                DataHolder.KyuyoTaikeiList.Clear();
                DataHolder.KyuyoTaikeiList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BEKyuyoTaikei>> FindCore(BEKyuyoTaikeiCondition beCondition)
        {
            return CPKyuyoTaikei.Find(this.CallerId, beCondition);
        }
    }
}
