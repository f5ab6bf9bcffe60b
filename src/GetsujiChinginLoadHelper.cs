/*
 * Fetches BEGetsujiChinginNyuryoku rows through a CPGetsujiChinginNyuryoku proxy, either
 * synchronously in FindCore or as a BeginFindCore/EndFindCore pair, and copies them into the list
 * given to the constructor. The caller owns that list; this helper only replaces its contents.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 月次賃金Data取得クラス
    /// </summary>
    public class GetsujiChinginLoadHelper : DataLoadHelperBase<List<BEGetsujiChinginNyuryoku>, BEGetsujiChinginNyuryokuCondition, BusinessEntityResult<List<BEGetsujiChinginNyuryoku>>>
    {
        private CPGetsujiChinginNyuryoku CPGetsujiChingin { get; set; }

        public GetsujiChinginLoadHelper(List<BEGetsujiChinginNyuryoku> dataHolder, string callerId) : base(dataHolder, callerId)
        {
            // Created once per helper, so every find call below goes through this one proxy.
            CPGetsujiChingin = CPGetsujiChinginNyuryokuFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEGetsujiChinginNyuryokuCondition beCondition)
        {
            return CPGetsujiChingin.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEGetsujiChinginNyuryoku>> EndFindCore(IAsyncResult asyncResult)
        {
            return CPGetsujiChingin.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEGetsujiChinginNyuryoku>> result)
        {
            // Clearing first keeps rows from piling up across repeated loads, and the list
            // instance never changes, so callers holding it see the new rows. A null Target makes
            // AddRange throw ArgumentNullException.
            DataHolder.Clear();
            DataHolder.AddRange(result.Target);
        }

        protected override BusinessEntityResult<List<BEGetsujiChinginNyuryoku>> FindCore(BEGetsujiChinginNyuryokuCondition beCondition)
        {
            return CPGetsujiChingin.Find(this.CallerId, beCondition);
        }
    }
}
