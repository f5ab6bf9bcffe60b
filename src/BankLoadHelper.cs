/*
 * Fetches banks through the bank client proxy and refills the list given to the constructor,
 * filling in the steps DataLoadHelperBase drives. The asynchronous and synchronous requests build
 * their condition the same way, cloned and stamped with ByCache.
 */
using System;
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClientProxy;
using System.Windows.Forms;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 銀行のローディングヘルパー
    /// 
    /// </summary>
    public class BankLoadHelper
        : DataLoadHelperBase<List<BEBank>, BEBankCondition, BusinessEntityResult<List<BEBank>>>, IDataLoadHelper
    {
        /// <summary>
        /// 銀行クライアントプロキシ
        /// </summary>
        private CPBank CPBank { get; set; }

        public bool ByCache { get; set; }

        public BankLoadHelper(List<BEBank> dataHolder, string callerId) : base(dataHolder, callerId)
        {
            CPBank = CPBankFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEBankCondition beCondition)
        {
            // The condition is cloned, or created when null, so setting ByCache never alters
            // BaseCondition.
            BEBankCondition condition = 
                (beCondition == null) ? new BEBankCondition() : beCondition.Clone();
            condition.ByCache = ByCache;

            return CPBank.BeginFindBank(CallerId, condition, null, null);
        }

        protected override BusinessEntityResult<List<BEBank>> EndFindCore(System.IAsyncResult asyncResult)
        {
            // Completes the call begun in BeginFindCore; the handle must be the one BeginFindBank
            // returned.
            return CPBank.EndFindBank(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEBank>> result)
        {
            // Old entries are removed before the new ones are added, so the list holds only the
            // latest result.
            DataHolder.Clear();
            DataHolder.AddRange(result.Target);
        }

        protected override BusinessEntityResult<List<BEBank>> FindCore(BEBankCondition beCondition)
        {
            BEBankCondition condition =
                (beCondition == null) ? new BEBankCondition() : beCondition.Clone();
            condition.ByCache = ByCache;

            return CPBank.FindBank(CallerId, condition);
        }
    }
}
