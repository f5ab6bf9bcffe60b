/*
 * Loads employee image records through the CPShainImage client proxy into a list supplied by the
 * caller. It provides the synchronous find, the asynchronous begin and end calls, and the result
 * copy that DataLoadHelperBase invokes.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools {
    /// <summary>社員画像情報を読み込むヘルパークラスです。</summary>
    public class ShainImageLoadHelper : DataLoadHelperBase<List<BEShainImage>, BEShainImageCondition, BusinessEntityResult<List<BEShainImage>>> {
        /// <summary>
        /// One proxy is created per helper and reused for every find call.
        /// </summary>
        private readonly CPShainImage m_CPShainImage = CPShainImageFactory.Create();

        public ShainImageLoadHelper(List<BEShainImage> dataHolder, string callerId) : base(dataHolder, callerId) { }

        protected override System.IAsyncResult BeginFindCore(BEShainImageCondition beCondition) {
            return m_CPShainImage.BeginFind(CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEShainImage>> EndFindCore(System.IAsyncResult asyncResult) {
            return m_CPShainImage.EndFind(asyncResult);
        }

        protected override BusinessEntityResult<List<BEShainImage>> FindCore(BEShainImageCondition beCondition) {
            return m_CPShainImage.Find(this.CallerId, beCondition);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEShainImage>> result) {
            // The holder is cleared first, so it reflects only the latest result and does not
            // accumulate images across repeated loads. AddRange throws ArgumentNullException if
            // Target is null, and by then the list has already been emptied.
            this.DataHolder.Clear();

            this.DataHolder.AddRange(result.Target);
        }
    }
}
