/*
 * Fetches BEBumon records through a CPBumon proxy, either synchronously in FindCore or as a
 * BeginFindCore/EndFindCore pair, and stores them in the BumonList of a shared
 * BEMasterInformation. The base class supplies DataHolder and CallerId from the constructor
 * arguments.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 部門Data取得クラス
    /// </summary>
    public class BumonLoadHelper : DataLoadHelperBase<BEMasterInformation, BEBumonCondition, BusinessEntityResult<List<BEBumon>>>
    {
        private CPBumon CPBumon { get; set; }

        public BumonLoadHelper(BEMasterInformation dataHolder, string callerId) : base(dataHolder, callerId)
        {
            CPBumon = CPBumonFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEBumonCondition beCondition)
        {
            // The returned IAsyncResult must be passed to EndFindCore on this same proxy; no
            // callback or state object is supplied.
            return CPBumon.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEBumon>> EndFindCore(IAsyncResult asyncResult)
        {
            return CPBumon.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEBumon>> result)
        {
            // A null list simply takes the result's own list; otherwise the existing instance is
            // cleared and refilled, so 3 old rows and 5 new ones leave 5, not 8.
            if (DataHolder.BumonList == null)
            {
                DataHolder.BumonList = result.Target;
            }
            else
            {
                DataHolder.BumonList.Clear();
                DataHolder.BumonList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BEBumon>> FindCore(BEBumonCondition beCondition)
        {
            return CPBumon.Find(this.CallerId, beCondition);
        }
    }
}
