using System;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// Entity for BEJPStaffFamily
	/// </summary>
	public class BEJPStaffFamily : BusinessEntityBase
	{
		/// <summary>
		/// 行区別番号
		/// </summary>
		public Int16 LineDistinctionNumber { get; set; } = -1;

		/// <summary>
		/// 配偶者
		/// </summary>
		public Int16 Spouse { get; set; } = 0;

		/// <summary>
		/// 姓
		/// </summary>
		public String NameLast { get; set; }

		/// <summary>
		/// 名
		/// </summary>
		public String NameFirst { get; set; }

		/// <summary>
		/// 姓フリガナ
		/// </summary>
		public String KanaLast { get; set; }

		/// <summary>
		/// 名フリガナ
		/// </summary>
		public String KanaFirst { get; set; }

		/// <summary>
		/// 続柄ID
		/// </summary>
		public int RelationId { get; set; } = -1;

		/// <summary>
		/// 続柄（短）
		/// </summary>
		public String RelationShort { get; set; }

		/// <summary>
		/// 性別
		/// </summary>
		public Int16 Gender { get; set; } = -1;

		/// <summary>
		/// 生年月日
		/// </summary>
		public IntDate BirthDate { get; set; } = JkNoValue.Date;

		/// <summary>
		/// 同居
		/// </summary>
		public Int16 LivingTogetherType { get; set; } = -1;

		/// <summary>
		/// 家族手当
		/// </summary>
		public Int16 FamilyAllowanceType { get; set; } = -1;

		/// <summary>
		/// 家族手当額
		/// </summary>
		public decimal FamilyAllowanceAmount { get; set; } = int.MinValue;

		/// <summary>
		/// 年齢
		/// </summary>
		public int Age { get; set; } = -1;

		/// <summary>
		/// 死亡日
		/// </summary>
		public IntDate DeathDate { get; set; } = JkNoValue.Date;

		/// <summary>
		/// 配偶者控除
		/// </summary>
		public Int16 ConsortDeduction { get; set; } = 0;

		/// <summary>
		/// 扶養控除
		/// </summary>
		public Int16 SupportDeduction { get; set; } = 0;

		/// <summary>
		/// 障害者控除
		/// </summary>
		public Int16 HandicapDeduction { get; set; } = 0;

		/// <summary>
		/// 職業ID
		/// </summary>
		public int JobId { get; set; } = -1;

		/// <summary>
		/// 職業
		/// </summary>
		public String Job { get; set; }

		/// <summary>
		/// 備考
		/// </summary>
		public String Note { get; set; }

		/// <summary>
		/// マイナンバー管理番号
		/// </summary>
		public string MyNumberManageNo { get; set; }

		/// <summary>
		/// 給与台帳符号
		/// </summary>
		public Int16 PayNotIntegrationFlag { get; set; } = -1;

		/// <summary>
		/// 行操作区分
		/// </summary>
		public Int16 LineOperationType { get; set; } = -1;

		/// <summary>
		/// 扶養者名をスペースで区切って返します。
		/// </summary>
		/// <param name="staffFamily"></param>
		/// <param name="checkMeiEmpty"></param>
		/// <param name="checkSeiEmpty"></param>
		/// <returns></returns>
		public static string GetFuyouNameString(BEJPStaffFamily staffFamily, bool checkMeiEmpty, bool checkSeiEmpty)
		{
			// Throws NullReferenceException when staffFamily is null. For example, "山田" and "太郎"
			// give "山田 太郎". With both checks off and a null first name, the result is "山田 " with a
			// trailing space.
			string sei = staffFamily.NameLast;
			string mei = staffFamily.NameFirst;

			//名が無い場合は、姓のみ返して終了
			if (checkMeiEmpty && string.IsNullOrEmpty(mei))
			{
				// The first-name check runs first. When both checks are on and both parts are
				// empty, the last name is returned, even if it is null or empty.
				return sei;
			}
			if (checkSeiEmpty && string.IsNullOrEmpty(sei))
			{
				return mei;
			}

			// 姓名の間に半角スペースを入れる
			return sei + " " + mei;
		}
	}
}
