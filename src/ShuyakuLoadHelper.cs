using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 集約Data取得クラス
    /// </summary>
    public class ShuyakuLoadHelper : DataLoadHelperBase<BEMasterInformation, BEShuyakuCondition, BusinessEntityResult<List<BEShuyaku>>>
    {
        private CPShuyaku CPShuyaku { get; set; }

        public ShuyakuLoadHelper(BEMasterInformation dataHolder, string callerId) : base(dataHolder, callerId)
        {
            CPShuyaku = CPShuyakuFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEShuyakuCondition beCondition)
        {
            // No callback or state is given, so the call completes only through EndFindCore with
            // the returned IAsyncResult.
            return CPShuyaku.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEShuyaku>> EndFindCore(IAsyncResult asyncResult)
        {
            return CPShuyaku.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEShuyaku>> result)
        {
            // A first load adopts result.Target. A reload replaces the contents of the existing
            // ShuyakuList rather than the reference, so earlier holders of it see the new rows.
            if (DataHolder.ShuyakuList == null)
            {
                DataHolder.ShuyakuList = result.Target;
            }
            else
            {
                DataHolder.ShuyakuList.Clear();
                DataHolder.ShuyakuList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BEShuyaku>> FindCore(BEShuyakuCondition beCondition)
        {
            return CPShuyaku.Find(this.CallerId, beCondition);
        }
    }
}
