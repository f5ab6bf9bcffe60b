/*
 * Difference entry for a staff pay item, pairing the pay-side amount entity with the Jk-side staff
 * pay entity; it adds no state of its own to the base class.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 社員給与項目の差分データ格納クラス
    /// </summary>
    public class BESyncContentStaffPay :
           BESyncContentBaseWithEntity<BEShainKingakuK, BEJPStaffPay>
    {
        internal BESyncContentStaffPay(BEShainKingakuK payEntity, BEJPStaffPay jkEntity)
               : base(payEntity, jkEntity)
        {
        }

        /// <summary>
        /// フィールドをクローンし、新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>クローンされたデータ</returns>
        public override object Clone() => base.Clone();
    }
}
