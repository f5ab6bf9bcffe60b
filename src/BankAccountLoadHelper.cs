/*
 * Fetches bank accounts through the bank client proxy and copies them into the list given to the
 * constructor, supplying the request, result and copy steps that DataLoadHelperBase drives. Both
 * the asynchronous and the synchronous request send a copy of the condition with ByCache stamped
 * on it.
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
    /// 銀行口座のローディングヘルパー
    /// 
    /// </summary>
    public class BankAccountLoadHelper
        : DataLoadHelperBase<List<BEBankAccount>, BEBankAccountCondition, BusinessEntityResult<List<BEBankAccount>>>, IDataLoadHelper
    {
        /// <summary>
        /// 銀行口座クライアントプロキシ
        /// </summary>
        private CPBank CPBank { get; set; }

        /// <summary>
        /// Copied onto every condition sent, replacing any ByCache value the given condition
        /// carried.
        /// </summary>
        public bool ByCache { get; set; }

        public BankAccountLoadHelper(List<BEBankAccount> dataHolder, string callerId) : base(dataHolder, callerId)
        {
            CPBank = CPBankFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEBankAccountCondition beCondition)
        {
            // Cloning leaves BaseCondition itself unchanged; a null condition is replaced by a new
            // default one.
            BEBankAccountCondition condition =
                (beCondition == null) ? new BEBankAccountCondition() : beCondition.Clone();
            condition.ByCache = ByCache;

            return CPBank.BeginFindAccount(CallerId, condition, null, null);
        }

        protected override BusinessEntityResult<List<BEBankAccount>> EndFindCore(System.IAsyncResult asyncResult)
        {
            return CPBank.EndFindAccount(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEBankAccount>> result)
        {
            // Clear then AddRange refills the caller's own list object rather than swapping it.
            DataHolder.Clear();
            DataHolder.AddRange(result.Target);
        }

        protected override BusinessEntityResult<List<BEBankAccount>> FindCore(BEBankAccountCondition beCondition)
        {
            BEBankAccountCondition condition =
                (beCondition == null) ? new BEBankAccountCondition() : beCondition.Clone();
            condition.ByCache = ByCache;

            return CPBank.FindAccount(CallerId, condition);
        }
    }
}
