namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;
    using System;

    /// <summary>
    /// 人事連動マスタ区分を表します。
    /// </summary>
    public class BEMasterKind : BusinessEntityBase
    {
        /// <summary>
        /// 内部IDを取得または設定します。
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 連動マスタ区分を取得または設定します。
        /// </summary>
        public int DefinitionClass { get; set; }

        /// <summary>
        /// システムマスタ区分定義番号を取得または設定します。
        /// </summary>
        public int SystemDefinitionNumber { get; set; }

        /// <summary>
        /// 名称を取得または設定します。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 略称を取得または設定します。
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// マスタデータ項目数を取得または設定します。
        /// </summary>
        public int MasterDataCount{ get; set; }

        /// <summary>
        /// 更新日時を取得または設定します。
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// <see cref="BEMasterKind"/>クラスのインスタンスを初期化します。
        /// </summary>
        public BEMasterKind()
        {
            // DefinitionClass defaults to 1 rather than the int default of 0.
            DefinitionClass = 1;
            // The number defaults to -1, not 0, so a number that was never assigned can be told
            // apart from an assigned 0.
            SystemDefinitionNumber = -1;
        }
    }
}
