using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// 社員のアクセス制限Entityクラス
	/// </summary>
	public class BEStaffAccessLimit : BusinessEntityBase
	{
		/// <summary>
		/// 社員採番テーブルの項目番号
		/// </summary>
		public int StaffItemNumber { get; set; }

		/// <summary>
		/// 社員のアクセス制限タイプ
		/// </summary>
		public short StaffAccessLimitType { get; set; } = 100;
	}
}
