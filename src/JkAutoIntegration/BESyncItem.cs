/*
 * One displayable item within a difference: a name, the text shown for each side, its text
 * alignment and its sync control flags.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using System;
using System.Drawing;
using StringAlignment = System.Drawing.StringAlignment;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 差異収集内の文字列として格納する項目
    /// </summary>
    public class BESyncItem : ICloneable
    {
        /// <summary>
        /// 同期処理の制御情報
        /// </summary>
        public SyncItemFlags SyncItemFlags { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 表示位置
        /// </summary>
        public StringAlignment Alignment { get; set; }
        /// <summary>
        /// 給与のデータ名称
        /// </summary>
        public string PayDisplayText { get; set; }
        /// <summary>
        /// 人給のデータ名称
        /// </summary>
        public string JkDisplayText { get; set; }

        /// <summary>
        /// New items start flagged Other and aligned Near; the names and texts stay null until set.
        /// </summary>
        internal BESyncItem()
        {
            SyncItemFlags = SyncItemFlags.Other;
            Alignment = StringAlignment.Near;
        }

        /// <summary>
        /// フィールドをクローンし、新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>クローンされたデータ</returns>
        public object Clone()
        {
            // A member-wise copy, so setting a property on the copy never changes the original.
            return MemberwiseClone();
        }
    }
}
