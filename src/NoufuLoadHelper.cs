/*
 * Fetches BENoufu records through a CPNoufu proxy and stores them in the NoufuList of a shared
 * BEMasterInformation, synchronously in FindCore or as a BeginFindCore/EndFindCore pair on the
 * same proxy.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 納付Data取得クラス
    /// </summary>
    public class NoufuLoadHelper : DataLoadHelperBase<BEMasterInformation, BENoufuCondition, BusinessEntityResult<List<BENoufu>>>
    {
        private CPNoufu CPNoufu { get; set; }

        public NoufuLoadHelper(BEMasterInformation dataHolder, string callerId) : base(dataHolder, callerId)
        {
            // Created here so every later call reuses this proxy.
            CPNoufu = CPNoufuFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BENoufuCondition beCondition)
        {
            // The IAsyncResult returned here is the only handle EndFindCore needs; no callback or
            // state is registered.
            return CPNoufu.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BENoufu>> EndFindCore(IAsyncResult asyncResult)
        {
            return CPNoufu.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BENoufu>> result)
        {
            // A null list takes the result's list; an existing one is cleared before AddRange so
            // older rows are not kept alongside the new ones.
            if (DataHolder.NoufuList == null)
            {
                DataHolder.NoufuList = result.Target;
            }
            else
            {
                DataHolder.NoufuList.Clear();
                DataHolder.NoufuList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BENoufu>> FindCore(BENoufuCondition beCondition)
        {
            return CPNoufu.Find(this.CallerId, beCondition);
        }
    }
}
