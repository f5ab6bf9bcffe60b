namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.Pay.BusinessEntity.Rendo;
    using System.Xml.Serialization;

    /// <summary>
    /// バッチ処理の結果を表します。
    /// </summary>
    [XmlType("BusinessEntityResultOfBEPayItemName")]
    public class BusinessPayItemNameResult : BusinessEntityResultEx<BEPayItemName>
    {
    }
}
