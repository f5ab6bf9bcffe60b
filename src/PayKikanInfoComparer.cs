using System;
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 期間情報を、給与／賞与区分、前年／当年区分（前年が先）、回数の順に並べる比較クラスです。
    /// </summary>
    public class PayKikanInfoComparer : IComparer<PayKikanInfo>
    {
        /// <summary>
        /// 2つの期間情報を比較します。
        /// </summary>
        /// <param name="x">比較する期間情報1。</param>
        /// <param name="y">比較する期間情報2。</param>
        /// <returns>x が前なら負、後なら正、同じなら0。</returns>
        public Int32 Compare(PayKikanInfo x, PayKikanInfo y)
        {
            // Keys are compared in order: KyuSho, then ZennenTonen, then Kaisu. Each later key
            // only breaks ties. Neither argument may be null.
            Int32 result = x.KyuSho.CompareTo(y.KyuSho);
            if (result != 0)
            {
                return result;
            }
            result = x.ZennenTonen.CompareTo(y.ZennenTonen);
            if (result != 0)
            {
                return result;
            }
            return x.Kaisu.CompareTo(y.Kaisu);
        }
    }
}
