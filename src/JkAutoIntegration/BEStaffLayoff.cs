using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// 休職事由Entityクラス。
	/// </summary>
	public class BEStaffLayoff : BusinessEntityBase
	{
		/// <summary>
		/// 行区別番号
		/// </summary>
		public short LineDistinctionNumber { get; set; } = -1;

		/// <summary>
		/// 休職タイプ
		/// </summary>
		public short LayoffType { get; set; } = -1;

		/// <summary>
		/// 開始日
		/// </summary>
		public IntDate StartDate { get; set; } = JkNoValue.Date;

		/// <summary>
		/// 復職予定日
		/// </summary>
		public IntDate ReturnExpectDate { get; set; } = JkNoValue.Date;

		/// <summary>
		/// 復職年月日
		/// </summary>
		public IntDate ReturnDate { get; set; } = JkNoValue.Date;

		/// <summary>
		/// 休職期間
		/// </summary>
		public int LayoffTerm { get; set; }

		/// <summary>
		/// 対象者
		/// </summary>
		public string TargetPerson { get; set; }

		/// <summary>
		/// 続柄ID
		/// </summary>
		public int RelationId { get; set; } = -1;

		/// <summary>
		/// 給与区分
		/// </summary>
		public short PayType { get; set; } = -1;

		/// <summary>
		/// 休職事由ID
		/// </summary>
		public int LayoffReasonId { get; set; } = -1;

		/// <summary>
		/// 勤続年数加算
		/// </summary>
		public short ServiceAddType { get; set; } = -1;

		/// <summary>
		/// 発令状処理状態
		/// </summary>
		public short AppointLetterState { get; set; } = -1;

		/// <summary>
		/// 発令状発行番号
		/// </summary>
		public decimal AppointLetterNumber { get; set; } = -1;

		/// <summary>
		/// 復職発令状処理状態
		/// </summary>
		public short ReturnAppointLetterState { get; set; } = -1;

		/// <summary>
		/// 復職発令状発行番号
		/// </summary>
		public decimal ReturnAppointLetterNumber { get; set; } = -1;

		/// <summary>
		/// 備考
		/// </summary>
		public string Note { get; set; }

		/// <summary>
		/// 行操作区分
		/// </summary>
		public short LineOperationType { get; set; } = -1;
	}
}
