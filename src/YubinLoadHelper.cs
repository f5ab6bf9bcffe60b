/*
 * Loads the single BEYubin entity through its client proxy and stores it in DataHolder.Yubin.
 * ByCache decides whether the cache calls or the Get calls with false are used, for both Find and
 * the BeginFind and EndFind pair. CheckResult then either shows the error or copies the entity.
 */
using System;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;
using System.Windows.Forms;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    public class YubinLoadHelper
        : IDataLoadHelper
    {
        private CPYubin CPYubin { get; set; }
        public BEMasterInformation DataHolder { get; private set; }
        public bool ByCache { get; set; }
        private string CallerId { get; set; }
        private IAsyncResult AsyncResult { get; set; }

        public object Result { get; set; }

        public YubinLoadHelper(BEMasterInformation dataHolder, string callerId)
        {
            DataHolder = dataHolder;
            CallerId = callerId;

            CPYubin = CPYubinFactory.Create();
            // Without a later assignment, every call goes to Get rather than the cache.
            ByCache = false;
        }

        public void BeginFind()
        {
            if (ByCache)
            {
                AsyncResult = CPYubin.BeginGetCache(CallerId, null, null);
            }
            else
            {
                AsyncResult = CPYubin.BeginGet(CallerId, false, null, null);
            }
        }

        public void EndFind()
        {
            // The End method must pair with the Begin method used, so ByCache has to stay
            // unchanged between BeginFind and EndFind.
            if (ByCache)
            {
                Result = CPYubin.EndGetCache(AsyncResult);
            }
            else
            {
                Result = CPYubin.EndGet(AsyncResult);
            }
        }

        public bool CheckResult(IWin32Window owner)
        {
            var result = Result as BusinessEntityResult<BEYubin>;

            // On error nothing is stored and false tells the caller to stop.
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
                Result = CPYubin.GetCache(CallerId);
            }
            else
            {
                Result = CPYubin.Get(CallerId, false);
            }

            return CheckResult(owner);
        }

        
        public void SetData()
        {
            var result = Result as BusinessEntityResult<BEYubin>;

            // Overwrites any previous Yubin reference; error checking is expected to have happened
            // already.
            DataHolder.Yubin = result.Target;
        }
    }
}
