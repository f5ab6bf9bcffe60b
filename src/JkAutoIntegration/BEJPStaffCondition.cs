/*
 * Holds the conditions for fetching staff data: target staff IDs, staff codes, and a nested
 * item-group condition that XML serialization leaves out.
 */
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// 社員関連の情報を取得するための条件情報コンテナ
	/// </summary>
	public class BEJPStaffCondition : BusinessEntityBase
	{
		/// <summary>
		/// 対象の社員ID
		/// </summary>
		public List<int> IdList { get; set; }

		/// <summary>
		/// 取得する社員コード
		/// </summary>
		public List<string> CodeList{ get; set; }

		/// <summary>
		/// 対象項目とロジック
		/// </summary>
		[XmlIgnore]
		public BEJPStaffDataCondition JPStaffDataCondition { set; get; }
		/// <summary>
		/// Creates both lists and the nested condition empty, not null, so callers can add to them
		/// directly.
		/// </summary>
		public BEJPStaffCondition()
		{
			IdList = new List<int>();
			CodeList = new List<string>();
			JPStaffDataCondition = new BEJPStaffDataCondition();
		}
	}
}
