using System.ComponentModel;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 人事側でデータを参照しているエンティティの種類を表します（人事から文字列で返されます）。
    /// </summary>
    public enum ReferEntityType
    {
        /// <summary>
        /// 絞込条件
        /// </summary>
        [Description("絞込条件")]
        Filter,

        /// <summary>
        /// 社員
        /// </summary>
        [Description("社員")]
        JPStaff,

        /// <summary>
        /// 部門
        /// </summary>
        [Description("部門")]
        JPOrg,
    }
}
