/*
 * Base for difference entries: it holds the operation and direction of a sync plus a list of
 * displayable items, and supplies a Clone that subclasses extend.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;
using System;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 差異収集内格納データ基底クラス
    /// </summary>
    public abstract class BESyncContentBase : ICloneable
    {
        /// <summary>
        /// 操作タイプ
        /// </summary>
        public SyncOperationType OperationType { get; set; }

        /// <summary>
        /// 方向タイプ
        /// </summary>
        public AutoIntegrationDirectionType DirectionType { get; set; }

        /// <summary>
        /// 給与項目リスト
        /// </summary>
        public List<BESyncItem> ItemList { get; internal set; }

        /// <summary>
        /// フィールドをクローンし、新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>クローンされたデータ</returns>
        public virtual object Clone()
        {
            // MemberwiseClone also copies every field of the derived instance, so subclasses only
            // replace the members that need their own copies.
            BESyncContentBase res = (BESyncContentBase)MemberwiseClone();

            // Each BESyncItem is cloned so that edits to the copy's items do not reach the
            // original; a null list stays null.
            res.ItemList = ItemList?.ConvertAll(target => (BESyncItem)target.Clone());

            return res;
        }
    }
}
