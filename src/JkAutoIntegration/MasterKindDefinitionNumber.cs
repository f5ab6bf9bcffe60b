namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 人事の区分マスタのシステム定義番号を表します。
    /// </summary>
    public enum MasterKindDefinitionNumber
    {
        /// <summary>
        /// 続柄
        /// </summary>
        Relation = 11,

        /// <summary>
        /// 職種（役職の区分マスタ）
        /// </summary>
        職種 = 27,

        /// <summary>
        /// 職業
        /// </summary>
        Job = 28,
    }
}
