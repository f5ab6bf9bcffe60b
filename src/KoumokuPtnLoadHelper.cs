/*
 * Fetches BEKoumokuPtn rows through a CPKoumokuPtn proxy, either synchronously in FindCore or
 * asynchronously through BeginFindCore and EndFindCore, and copies them into the caller-owned list
 * given to the constructor.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 項目パターンData取得クラス
    /// </summary>
    public class KoumokuPtnLoadHelper : DataLoadHelperBase<List<BEKoumokuPtn>, BEKoumokuPtnCondition, BusinessEntityResult<List<BEKoumokuPtn>>>
    {
        private CPKoumokuPtn CPKoumokuPtn { get; set; }

        public KoumokuPtnLoadHelper(List<BEKoumokuPtn> dataHolder, string callerId) : base(dataHolder, callerId)
        {
            CPKoumokuPtn = CPKoumokuPtnFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEKoumokuPtnCondition beCondition)
        {
            // With no callback or state passed, the result is collected only by handing this
            // IAsyncResult to EndFindCore.
            return CPKoumokuPtn.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEKoumokuPtn>> EndFindCore(IAsyncResult asyncResult)
        {
            return CPKoumokuPtn.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEKoumokuPtn>> result)
        {
            // Replaces rather than appends: a list holding 4 patterns that receives 2 ends with
            // those 2.
            DataHolder.Clear();
            DataHolder.AddRange(result.Target);
        }

        protected override BusinessEntityResult<List<BEKoumokuPtn>> FindCore(BEKoumokuPtnCondition beCondition)
        {
            return CPKoumokuPtn.Find(this.CallerId, beCondition);
        }
    }
}
