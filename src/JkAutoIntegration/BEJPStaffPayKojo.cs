using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// Entity for BEJPStaffPayKojo
	/// </summary>
	public class BEJPStaffPayKojo : BusinessEntityBase
	{
		/// <summary>
		/// 控除No.
		/// </summary>
		public short No { get; set; }
		/// <summary>
		/// 金額
		/// </summary>
		public decimal Money { get; set; } = int.MinValue;
	}
}
