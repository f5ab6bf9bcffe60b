/*
 * Fetches BEShainInformation rows through a CPShainInformation proxy using its Zennen calls rather
 * than Find, and replaces the contents of the caller-owned list passed to the constructor.
 * FindCore runs synchronously; BeginFindCore and EndFindCore form a Begin/End pair on the same
 * proxy.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 前年社員情報Data取得クラス
    /// </summary>
    public class ZennenShainInfoLoadHelper : DataLoadHelperBase<List<BEShainInformation>, BEShainInformationCondition, BusinessEntityResult<List<BEShainInformation>>>
    {
        private CPShainInformation CPShainInfo { get; set; }

        public ZennenShainInfoLoadHelper(List<BEShainInformation> dataHolder, string callerId) : base(dataHolder, callerId)
        {
            // A single proxy per helper, reused by each Zennen call below.
            CPShainInfo = CPShainInformationFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEShainInformationCondition beCondition)
        {
            return CPShainInfo.BeginFindZennen(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEShainInformation>> EndFindCore(IAsyncResult asyncResult)
        {
            // Must receive the IAsyncResult produced by BeginFindZennen above.
            return CPShainInfo.EndFindZennen(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEShainInformation>> result)
        {
            // Example: a list of 10 employees and a result of 7 leave the same list object holding
            // those 7.
            DataHolder.Clear();
            DataHolder.AddRange(result.Target);
        }

        protected override BusinessEntityResult<List<BEShainInformation>> FindCore(BEShainInformationCondition beCondition)
        {
            return CPShainInfo.FindZennen(this.CallerId, beCondition);
        }
    }
}
