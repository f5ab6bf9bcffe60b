namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;
    using System.Collections.Generic;

    /// <summary>
    /// 人事連動マスタ区分を表します。
    /// </summary>
    public class BEMasterKindCondition : BusinessEntityBase
    {
        /// <summary>
        /// システムマスタ区分定義番号リストを取得または設定します。
        /// </summary>
        public List<int> SystemDefinitionNumberList{get; set;}
    }
}
