/*
 * Base for the load helpers: it keeps the condition, the result and the target to fill, and calls
 * four subclass steps in fixed orders. The asynchronous path is BeginFind, then EndFind, then
 * CheckResult; the synchronous path is Find, which requests and checks in one call. CheckResult
 * shows an error box on failure and otherwise copies the result into DataHolder through SetData.
 */
using System;
using System.Windows.Forms;
using TORMETO.UITools;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools
{
    public abstract class DataLoadHelperBase<TDataHolder, TCondition, TResult>
            : IDataLoadHelper
        where TDataHolder : class
        where TResult : BusinessResult
    {
        public TDataHolder DataHolder { get; private set; }
        public TCondition BaseCondition { get; set; }

        protected string CallerId { get; private set; }
        /// <summary>
        /// Carries the handle from BeginFind to EndFind; a second BeginFind before EndFind replaces
        /// it.
        /// </summary>
        private IAsyncResult AsyncResult { get; set; }
        
        public object Result { get; set; }


        public DataLoadHelperBase(TDataHolder dataHolder, string callerId)
        {
            DataHolder = dataHolder;
            CallerId = callerId;
        }

        public void BeginFind()
        {
            AsyncResult = BeginFindCore(BaseCondition);
        }

        public void BeginFind(TCondition beCondition)
        {
            // Uses the given condition for this call only; BaseCondition is not changed.
            AsyncResult = BeginFindCore(beCondition);
        }

        public void EndFind()
        {
            Result = EndFindCore(AsyncResult);
        }

        public bool CheckResult(IWin32Window owner)
        {
            var result = Result as TResult;

            // On error DataHolder is left untouched and false is returned.
            if (result.Status == BusinessStatus.Error)
            {
                TormetoBusinessErrorBox.Show(owner, result);
                return false;
            }

            SetData();

            return true;
        }

        public bool Find(IWin32Window owner)
        {
            Result = FindCore(BaseCondition);
            return CheckResult(owner);
        }

        public bool Find(IWin32Window owner, TCondition beCondition)
        {
            Result = FindCore(beCondition);
            return CheckResult(owner);
        }

        public void SetData()
        {
            // No status check here, so callers must make sure Result is not an error first.
            var result = Result as TResult;

            SetDataForResultCore(result);
        }

        protected abstract IAsyncResult BeginFindCore(TCondition beCondition);

        protected abstract TResult EndFindCore(IAsyncResult asyncResult);

        protected abstract void SetDataForResultCore(TResult result);

        protected abstract TResult FindCore(TCondition beCondition);

    }
}
