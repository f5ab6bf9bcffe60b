/*
 * Fetches BEShainReserve rows through a CPShainReserve proxy and replaces the contents of the
 * caller-owned list passed in, either synchronously in FindCore or through the
 * BeginFindCore/EndFindCore pair.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// DataHolder is the list given to the constructor, and CallerId accompanies each proxy call.
    /// </summary>
    public class ShainReserveLoadHelper : DataLoadHelperBase<List<BEShainReserve>, BEShainReserveCondition, BusinessEntityResult<List<BEShainReserve>>>
    {
        private CPShainReserve m_CpShainReserve;

        public ShainReserveLoadHelper(List<BEShainReserve> dataHolder, string callerId) : base(dataHolder, callerId)
        {
            // The proxy is created once and then used by all three find methods.
            this.m_CpShainReserve = CPShainReserveFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEShainReserveCondition beCondition)
        {
            return this.m_CpShainReserve.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEShainReserve>> EndFindCore(IAsyncResult asyncResult)
        {
            return this.m_CpShainReserve.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEShainReserve>> result)
        {
            // Example: a list holding 3 reserves that receives 1 ends with just that 1; a null
            // Target makes AddRange throw ArgumentNullException.
            this.DataHolder.Clear();
            this.DataHolder.AddRange(result.Target);
        }

        protected override BusinessEntityResult<List<BEShainReserve>> FindCore(BEShainReserveCondition beCondition)
        {
            return this.m_CpShainReserve.Find(this.CallerId, beCondition);
        }
    }
}
