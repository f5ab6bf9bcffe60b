/*
 * Loads the BETsukinhiHikazei list through its client proxy into DataHolder.TsukinhiHikazeiList.
 * ByCache selects between the cache calls and the Get calls, which pass false, for both Find and
 * the BeginFind and EndFind pair. CheckResult shows an error through TormetoBusinessErrorBox or,
 * on success, copies the list via SetData, so after EndFind a caller goes on to CheckResult.
 */
using System;
using System.Collections.Generic;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;
using System.Windows.Forms;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    public class TsukinhiHikazeiLoadHelper
        : IDataLoadHelper
    {
        private CPTsukinhiHikazei CPTsukinhiHikazei { get; set; }
        public BEMasterInformation DataHolder { get; private set; }
        public bool ByCache { get; set; }
        private string CallerId { get; set; }
        private IAsyncResult AsyncResult { get; set; }

        public object Result { get; set; }

        public TsukinhiHikazeiLoadHelper(BEMasterInformation dataHolder, string callerId)
        {
            DataHolder = dataHolder;
            CallerId = callerId;

            CPTsukinhiHikazei = CPTsukinhiHikazeiFactory.Create();
            // New instances use the non-cache calls unless ByCache is set afterwards.
            ByCache = false;
        }

        public void BeginFind()
        {
            if (ByCache)
            {
                AsyncResult = CPTsukinhiHikazei.BeginGetCache(CallerId, null, null);
            }
            else
            {
                AsyncResult = CPTsukinhiHikazei.BeginGet(CallerId, false, null, null);
            }
        }

        public void EndFind()
        {
            // Must see the same ByCache as BeginFind did, because the End method has to pair with
            // the Begin method that created AsyncResult.
            if (ByCache)
            {
                Result = CPTsukinhiHikazei.EndGetCache(AsyncResult);
            }
            else
            {
                Result = CPTsukinhiHikazei.EndGet(AsyncResult);
            }
        }

        public bool CheckResult(IWin32Window owner)
        {
            var result = Result as BusinessEntityResult<List<BETsukinhiHikazei>>;

            // On error the holder's list is left as it was and false is returned.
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
                Result = CPTsukinhiHikazei.GetCache(CallerId);
            }
            else
            {
                Result = CPTsukinhiHikazei.Get(CallerId, false);
            }

            return CheckResult(owner);
        }

        
        public void SetData()
        {
            var result = Result as BusinessEntityResult<List<BETsukinhiHikazei>>;

            // The first load adopts the result's list; later loads clear and refill the existing
            // list so references held elsewhere see the new rows.
            if (DataHolder.TsukinhiHikazeiList == null)
            {
                DataHolder.TsukinhiHikazeiList = result.Target;
            }
            else
            {
                DataHolder.TsukinhiHikazeiList.Clear();
                DataHolder.TsukinhiHikazeiList.AddRange(result.Target);
            }
            
        }
    }
}
