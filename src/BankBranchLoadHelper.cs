/*
 * Fetches bank branches through the bank client proxy and refills the list given to the
 * constructor, implementing the four steps DataLoadHelperBase calls. Asynchronous and synchronous
 * requests both send a copy of the condition with this helper's ByCache set on it.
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
    /// 銀行支店のローディングヘルパー
    /// 
    /// </summary>
    public class BankBranchLoadHelper
        : DataLoadHelperBase<List<BEBankBranch>, BEBankBranchCondition, BusinessEntityResult<List<BEBankBranch>>>, IDataLoadHelper
    {
        /// <summary>
        /// 銀行支店クライアントプロキシ
        /// </summary>
        private CPBank CPBank { get; set; }

        /// <summary>
        /// Wins over the ByCache of whatever condition is passed in, since it is written onto the
        /// copy before sending.
        /// </summary>
        public bool ByCache { get; set; }

        public BankBranchLoadHelper(List<BEBankBranch> dataHolder, string callerId) : base(dataHolder, callerId)
        {
            CPBank = CPBankFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEBankBranchCondition beCondition)
        {
            // A null condition falls back to a new default condition; otherwise a clone is changed
            // so the caller's condition keeps its values.
            BEBankBranchCondition condition =
                (beCondition == null) ? new BEBankBranchCondition() : beCondition.Clone();
            condition.ByCache = ByCache;

            return CPBank.BeginFindBankBranch(CallerId, condition, null, null);
        }

        protected override BusinessEntityResult<List<BEBankBranch>> EndFindCore(System.IAsyncResult asyncResult)
        {
            return CPBank.EndFindBankBranch(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEBankBranch>> result)
        {
            // The same list instance is emptied and refilled, so references to it stay valid.
            DataHolder.Clear();
            DataHolder.AddRange(result.Target);
        }

        protected override BusinessEntityResult<List<BEBankBranch>> FindCore(BEBankBranchCondition beCondition)
        {
            BEBankBranchCondition condition =
                (beCondition == null) ? new BEBankBranchCondition() : beCondition.Clone();
            condition.ByCache = ByCache;

            return CPBank.FindBankBranch(CallerId, condition);
        }
    }
}
