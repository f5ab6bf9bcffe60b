using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 社会保険料Data取得クラス
    /// </summary>
    public class ShakaiHokenLoadHelper : DataLoadHelperBase<BEMasterInformation, BEShakaiHokenCondition, BusinessEntityResult<List<BEShakaiHoken>>>
    {
        private CPShakaiHoken CPShakaiHoken { get; set; }

        public ShakaiHokenLoadHelper(BEMasterInformation dataHolder, string callerId) : base(dataHolder, callerId)
        {
            CPShakaiHoken = CPShakaiHokenFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEShakaiHokenCondition beCondition)
        {
            return CPShakaiHoken.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEShakaiHoken>> EndFindCore(IAsyncResult asyncResult)
        {
            // Takes the IAsyncResult from BeginFindCore on this same proxy.
            return CPShakaiHoken.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEShakaiHoken>> result)
        {
            // When ShakaiHokenList is null, the holder takes result.Target itself. Otherwise the
            // list is cleared and refilled, keeping its identity for code that already holds it.
            if (DataHolder.ShakaiHokenList == null)
            {
                DataHolder.ShakaiHokenList = result.Target;
            }
            else
            {
                // Clear comes first, so a null Target leaves the list empty before AddRange
                // throws.
                DataHolder.ShakaiHokenList.Clear();
                DataHolder.ShakaiHokenList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BEShakaiHoken>> FindCore(BEShakaiHokenCondition beCondition)
        {
            return CPShakaiHoken.Find(this.CallerId, beCondition);
        }
    }
}
