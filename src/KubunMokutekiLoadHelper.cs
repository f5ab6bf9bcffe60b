/*
 * Fetches BEKubunMokuteki records through a CPKubunMokuteki proxy and stores them in the
 * KubunMokutekiList of a shared BEMasterInformation. FindCore blocks for the result; BeginFindCore
 * starts the same query and EndFindCore collects it. The constructor's dataHolder and callerId
 * reach these methods as DataHolder and CallerId.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 区分目的Data取得クラス
    /// </summary>
    public class KubunMokutekiLoadHelper : DataLoadHelperBase<BEMasterInformation, BEKubunMokutekiCondition, BusinessEntityResult<List<BEKubunMokuteki>>>
    {
        private CPKubunMokuteki CPKubunMokuteki { get; set; }

        public KubunMokutekiLoadHelper(BEMasterInformation dataHolder, string callerId) : base(dataHolder, callerId)
        {
            CPKubunMokuteki = CPKubunMokutekiFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEKubunMokutekiCondition beCondition)
        {
            // CallerId is sent with the condition on every call; the two nulls mean no completion
            // callback and no state object.
            return CPKubunMokuteki.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEKubunMokuteki>> EndFindCore(IAsyncResult asyncResult)
        {
            return CPKubunMokuteki.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEKubunMokuteki>> result)
        {
            // Adopting the result list only when none exists, and otherwise refilling in place,
            // keeps the same list instance after the first load.
            if (DataHolder.KubunMokutekiList == null)
            {
                DataHolder.KubunMokutekiList = result.Target;
            }
            else
            {
                DataHolder.KubunMokutekiList.Clear();
                DataHolder.KubunMokutekiList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BEKubunMokuteki>> FindCore(BEKubunMokutekiCondition beCondition)
        {
            return CPKubunMokuteki.Find(this.CallerId, beCondition);
        }
    }
}
