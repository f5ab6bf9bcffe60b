/*
 * Loads the BEKaisha entity through its client proxy and stores it in DataHolder.Kaisha. ByCache
 * picks either the cache calls or the Get calls, which always pass false, both for the synchronous
 * Find and for the BeginFind and EndFind pair. CheckResult then shows any error or copies the
 * entity.
 */
using System;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;
using System.Windows.Forms;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    public class KaishaLoadHelper
        : IDataLoadHelper
    {
        private CPKaisha CPKaisha { get; set; }
        public BEMasterInformation DataHolder { get; private set; }
        public bool ByCache { get; set; }
        private string CallerId { get; set; }
        private IAsyncResult AsyncResult { get; set; }

        public object Result { get; set; }

        public KaishaLoadHelper(BEMasterInformation dataHolder, string callerId)
        {
            DataHolder = dataHolder;
            CallerId = callerId;

            CPKaisha = CPKaishaFactory.Create();
            // Defaults to the non-cache Get calls until a caller sets ByCache.
            ByCache = false;
        }

        public void BeginFind()
        {
            if (ByCache)
            {
                AsyncResult = CPKaisha.BeginGetCache(CallerId, null, null);
            }
            else
            {
                AsyncResult = CPKaisha.BeginGet(CallerId, false, null, null);
            }
        }

        public void EndFind()
        {
            // ByCache must not change between BeginFind and EndFind, since the End call chosen
            // here has to match the Begin call that produced AsyncResult.
            if (ByCache)
            {
                Result = CPKaisha.EndGetCache(AsyncResult);
            }
            else
            {
                Result = CPKaisha.EndGet(AsyncResult);
            }
        }

        public bool CheckResult(IWin32Window owner)
        {
            var result = Result as BusinessEntityResult<BEKaisha>;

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

            if (ByCache)
            {
                Result = CPKaisha.GetCache(CallerId);
            }
            else
            {
                Result = CPKaisha.Get(CallerId, false);
            }

            return CheckResult(owner);
        }

        
        public void SetData()
        {
            var result = Result as BusinessEntityResult<BEKaisha>;

            // Replaces the Kaisha reference outright; no error check is made here.
            DataHolder.Kaisha = result.Target;
        }
    }
}
