/*
 * Difference entry for a staff family record, pairing the pay-side family entity with the Jk-side
 * family entity and keeping the Jk side's non-integration flag.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 社員扶養情報の差分データ格納クラス
    /// </summary>
    public class BESyncContentStaffFamily :
           BESyncContentBaseWithEntity<BEShainFuyou, BEJPStaffFamily>
    {
        public short PayNotIntegrationFlag { get; }

        internal BESyncContentStaffFamily(BEShainFuyou payEntity, BEJPStaffFamily jkEntity)
               : base(payEntity, jkEntity)
        {
            // The flag is taken from the Jk entity only when one is present; otherwise it stays 0.
            if(jkEntity!=null)
              this.PayNotIntegrationFlag = jkEntity.PayNotIntegrationFlag;
        }

        /// <summary>
        /// フィールドをクローンし、新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>クローンされたデータ</returns>
        public override object Clone() => base.Clone();
    }
}
