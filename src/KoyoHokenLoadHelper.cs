/*
 * Fetches BEKoyoHoken records through a CPKoyoHoken proxy and stores them in the KoyoHokenList of
 * a shared BEMasterInformation. FindCore does this synchronously, while BeginFindCore and
 * EndFindCore split the same query into a Begin/End pair that must use the same proxy.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 雇用保険率Data取得クラス
    /// </summary>
    public class KoyoHokenLoadHelper : DataLoadHelperBase<BEMasterInformation, BEKoyoHokenCondition, BusinessEntityResult<List<BEKoyoHoken>>>
    {
        private CPKoyoHoken CPKoyoHoken { get; set; }

        public KoyoHokenLoadHelper(BEMasterInformation dataHolder, string callerId) : base(dataHolder, callerId)
        {
            // The proxy is made once here and reused by all three find methods.
            CPKoyoHoken = CPKoyoHokenFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEKoyoHokenCondition beCondition)
        {
            return CPKoyoHoken.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEKoyoHoken>> EndFindCore(IAsyncResult asyncResult)
        {
            return CPKoyoHoken.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEKoyoHoken>> result)
        {
            // When the list is null the result's list is assigned as is, so a null Target leaves
            // it null; in the other branch a null Target makes AddRange throw
            // ArgumentNullException.
            if (DataHolder.KoyoHokenList == null)
            {
                DataHolder.KoyoHokenList = result.Target;
            }
            else
            {
                DataHolder.KoyoHokenList.Clear();
                DataHolder.KoyoHokenList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BEKoyoHoken>> FindCore(BEKoyoHokenCondition beCondition)
        {
            return CPKoyoHoken.Find(this.CallerId, beCondition);
        }
    }
}
