using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// Entity for BEJPStaffPayShikyu
	/// </summary>
	public class BEJPStaffPayShikyu : BusinessEntityBase
	{
		/// <summary>
		/// 支給No
		/// </summary>
		public short No { get; set; }
		/// <summary>
		/// 金額
		/// </summary>
		public decimal Money { get; set; } = int.MinValue;
	}
}
