/*
 * Loads the Noufu master list through the IMasterLoad Begin/End pair with a single CPNoufu query,
 * after DemandCondition subscribers have had a chance to adjust the condition.
 */
using System;
using TORMETO.Pay.ClTools;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// 納付先リストを読み込む為のクラスです。
	/// </summary>
	public class NoufuLoadFunction : IMasterLoad
	{
		#region コンストラクタ

		public NoufuLoadFunction()
		{
			// The proxy is created once per instance and shared by BeginLoad and EndLoad, so
			// EndLoad must be called on the instance that began the load.
			CpNoufu = CPNoufuFactory.Create();
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 読み込むマスタの種類を取得します。
		/// </summary>
		/// <value>納付先</value>
		public virtual LoadMasterType LoadMasterType
		{
			get { return ClTools.LoadMasterType.Noufu; }
		}

		/// <summary>
		/// 読み込んだエンティティを取得または設定します。
		/// </summary>
		public object LoadedEntity
		{
			get;
			protected set;
		}

		/// <summary>
		/// 前年かどうかを取得します。
		/// </summary>
		/// <value>false</value>
		public bool IsZennen
		{
			get { return false; }
		}

		/// <summary>
		/// CP納付先リストを取得または設定します。
		/// </summary>
		protected CPNoufu CpNoufu
		{
			get;
			set;
		}
		#endregion

		#region イベント

		/// <summary>
		/// 検索条件を要求するイベント
		/// </summary>
		public event EventHandler<DemandConditionEventArgs> DemandCondition;

		#endregion

		#region IMasterLoad メンバ

		#region メソッド

		/// <summary>
		/// 隠れ条件の設定を可能にした検索条件を遷移段階に合わせて作成します。
		/// </summary>
		/// <param name="state">遷移段階</param>
		/// <returns>検索条件</returns>
		public object GetCondition(TORMETO.Pay.ClCommon.LoadMasterState state)
		{
			// The ordering is fixed to ShubetsuAndNoufusakiShitenAndYakushokuAndShimei and ByCache
			// is set. Handlers may change either in place, but a replaced e.Condition is not
			// returned.
			BENoufuCondition condition = new BENoufuCondition()
			{
				OrderBy = BENoufuCondition.OrderByType.ShubetsuAndNoufusakiShitenAndYakushokuAndShimei,
				ByCache = true
			};

			if (this.DemandCondition != null)
			{
				DemandConditionEventArgs e = new DemandConditionEventArgs(LoadMasterType, state)
				{
					Condition = condition
				};
				this.DemandCondition(this, e);
			}
			return condition;
		}

		/// <summary>
		/// 非同期でマスタを読み込むメソッドを呼び出します。
		/// </summary>
		/// <param name="callerId">起動元を特定するＩＤ</param>
		/// <param name="state">遷移段階</param>
		/// <returns>非同期状態を表すオブジェクト</returns>
		public virtual IAsyncResult BeginLoad(string callerId, TORMETO.Pay.ClCommon.LoadMasterState state)
		{
			BENoufuCondition condition = (BENoufuCondition)this.GetCondition(state);
			// The condition is rebuilt on every call, so handlers run once per load.
			return this.CpNoufu.BeginFind(callerId, condition, null, null);
		}

		/// <summary>
		/// 非同期でマスタを読み込むメソッドを終了させます。
		/// </summary>
		/// <param name="asysncResult">非同期状態を表すオブジェクト</param>
		/// <returns>業務結果</returns>
		public virtual TORMETO.BaseFramework.BusinessResult EndLoad(IAsyncResult asysncResult)
		{
			// The loaded list goes into LoadedEntity whatever the result status, and the result
			// itself is returned for the caller to check.
			var ret = this.CpNoufu.EndFind(asysncResult);
			this.LoadedEntity = ret.Target;
			return ret;
		}
		#endregion
		#endregion
	}
}
