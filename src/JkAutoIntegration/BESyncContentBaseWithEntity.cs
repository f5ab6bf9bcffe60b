/*
 * Extends the difference entry with the pay-side and Jk-side entities that were compared. Both are
 * fixed at construction, and the existence state is derived from which of them is present.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 実体情報を内包する差異収集内格納基底クラス
    /// </summary>
    /// <typeparam name="Pay">給与明細専用実体クラス</typeparam>
    /// <typeparam name="Jk">人給専用実体クラス</typeparam>
    public class BESyncContentBaseWithEntity<Pay, Jk> : BESyncContentBase
           where Pay : BusinessEntityBase
           where Jk : BusinessEntityBase
    {
        /// <summary>
        /// 給与明細専用実体
        /// </summary>
        public Pay PayEntity { get; }
        /// <summary>
        /// 人給専用実体
        /// </summary>
        public Jk JkEntity { get; }

        /// <summary>
        /// データの存在状態
        /// </summary>
        public virtual JPExistState JPExistState
        {
            get
            {
                // A null pay entity yields JkOnlyExist even when the Jk entity is also null, so an
                // entry with neither entity reports JkOnlyExist; Both needs both entities
                // non-null.
                if (PayEntity == null) return JPExistState.JkOnlyExist;
                if (JkEntity == null) return JPExistState.PayOnlyExist;
                return JPExistState.Both;
            }
        }

        internal BESyncContentBaseWithEntity(Pay payEntity, Jk jkEntity)
        {
            PayEntity = payEntity;
            JkEntity = jkEntity;
        }
    }
}
