using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using System;


namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// 社保Entityクラス。
	/// </summary>
	public class BEJPStaffShaho : BusinessEntityBase
	{
		#region プロパティ

		/// <summary>
		///健康保険加入
		/// </summary>
		public Int16 KenkoHokenKanyu { get; set; } = 1;

		/// <summary>
		///健康保険保険証番号
		/// </summary>
		public String KenkoHokenshoNo { get; set; }

		/// <summary>
		///健康保険適用
		/// </summary>
		public Int16 KenkoHokenTokyu { get; set; } = -1;

		/// <summary>
		///介護保険
		/// </summary>
		public Int16 KaigoHokenTaisho { get; set; } = -1;

		/// <summary>
		///介護設定
		/// </summary>
		public Int16 KaigoHokenSettei { get; set; } = 1;

		/// <summary>
		///健康保険取得日
		/// </summary>
		public IntDate KenkoHokenShutokubi { get; set; } = JkNoValue.Date;

		/// <summary>
		///健康保険喪失日
		/// </summary>
		public IntDate KenkoHokenSoshitsubi { get; set; } = JkNoValue.Date;

		/// <summary>
		///健康保険備考
		/// </summary>
		public String KenkoHokenNote { get; set; }

		/// <summary>
		///厚生年金加入
		/// </summary>
		public Int16 KoseiNenkinKanyu { get; set; } = 1;

		/// <summary>
		///厚生年金整理番号
		/// </summary>
		public String KoseiNenkinSeiriNo { get; set; }

		/// <summary>
		///基礎年金番号
		/// </summary>
		public String KisoNenkinNo { get; set; }

		/// <summary>
		///厚生年金適用
		/// </summary>
		public Int16 KoseiNenkinTokyu { get; set; } = -1;

		/// <summary>
		///厚生年金取得日
		/// </summary>
		public IntDate KoseiNenkinShutokubi { get; set; } = JkNoValue.Date;

		/// <summary>
		///厚生年金喪失日
		/// </summary>
		public IntDate KoseiNenkinSoshitsubi { get; set; } = JkNoValue.Date;

		/// <summary>
		///厚生年金備考
		/// </summary>
		public String KoseiNenkinNote { get; set; }

		/// <summary>
		///厚生年金基金加入
		/// </summary>
		public Int16 KoseiNenkinKikinKanyu { get; set; } = 0;

		/// <summary>
		///厚生年金基金加入員番号
		/// </summary>
		public String KoseiNenkinKikinKanyuinNo { get; set; }

		/// <summary>
		///厚生年金基金取得日
		/// </summary>
		public IntDate KoseiNenkinKikinShutokubi { get; set; } = JkNoValue.Date;

		/// <summary>
		///厚生年金基金備考
		/// </summary>
		public String KoseiNenkinKikinNote { get; set; }

		/// <summary>
		///雇用被保険者番号
		/// </summary>
		public String KoyoHihokenshaNo { get; set; }

		/// <summary>
		///雇用取得日
		/// </summary>
		public IntDate KoyoShutokubi { get; set; } = JkNoValue.Date;

		/// <summary>
		///雇用喪失日
		/// </summary>
		public IntDate KoyoSoshitsubi { get; set; } = JkNoValue.Date;

		/// <summary>
		///雇用備考
		/// </summary>
		public String KoyoNote { get; set; }

		#endregion プロパティ
	}
}
