namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;

    /// <summary>
    /// 給与保険人事連動控除マスタ名称を表します。
    /// </summary>
    public class BEPayItemNameKojo : BusinessEntityBase
    {
        /// <summary>
        /// 控除項目ユーザーコードを取得または設定します。
        /// </summary>
        public short No { get; set; }

        /// <summary>
        /// 控除項目名称を取得または設定します。
        /// </summary>
        public string Name { get; set; }
    }
}
