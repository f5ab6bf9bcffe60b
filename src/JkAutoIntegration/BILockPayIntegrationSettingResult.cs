namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;
    using System.Xml.Serialization;

    /// <summary>
    /// <see cref="BEPayIntegrationSetting"/>クラスに対するロック処理の結果を表します、
    /// </summary>
    [XmlType("BILockResult")]
    public class BILockPayIntegrationSettingResult : BILockResultSingle
    {
        /// <summary>
        /// ロック取得を試みたエンティティの詳細を取得または設定します。
        /// </summary>
        public BEPayIntegrationSetting BEPayIntegrationSetting { get; set; }
    }
}
