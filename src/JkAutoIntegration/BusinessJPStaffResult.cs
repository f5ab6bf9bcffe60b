using System.Xml.Serialization;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// 社員＋関連情報に関するビジネスロジックの SingleResult です。
	/// </summary>
	[XmlType("BusinessEntityResultOfBEJPStaff")]
    public class BusinessJPStaffResult : BusinessEntityResultEx<BEJPStaff>
    {
    }
}
