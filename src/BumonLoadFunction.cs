/*
 * Loads the Bumon list through a proxy that is created once in the constructor and reused for
 * every load. GetCondition builds a condition ordered by BumonCode, with ByCache set and carrying
 * both the children flag and IsZennen, and DemandCondition handlers may adjust it. BeginLoad
 * passes that condition to the proxy's BeginFind, and EndLoad collects the list from EndFind on
 * the same proxy and stores it in LoadedEntity.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 部門読み込みクラス
    /// </summary>
    public class BumonLoadFunction : IMasterLoad
    {
		/// <summary>
		/// ローダクラス インスタンスの初期化
		/// </summary>
		public BumonLoadFunction(bool isRetrieveBumonChildren)
            : this(isRetrieveBumonChildren, false)
		{
		}

        /// <summary>
        /// ローダクラス インスタンスの初期化
        /// </summary>
        public BumonLoadFunction(bool isRetrieveBumonChildren, bool isZennen)
        {
            // The single-argument constructor delegates here, passing false for isZennen.
            this.m_IsRetrieveBumonChildren = isRetrieveBumonChildren;
            this.CpBumon = CPBumonFactory.Create();
            this.IsZennen = isZennen;
        }

		// 部門を全て子要素ごと取得するかどうか
		bool m_IsRetrieveBumonChildren;

		/// <summary>
		/// 部門のClientProxy
		/// </summary>
		protected CPBumon CpBumon { get; set; }		

		#region IMasterLoadTypeプロパティ

		public virtual LoadMasterType LoadMasterType { get { return LoadMasterType.Bumon; } }

		/// <summary>
		/// 読み込み結果実体の取得
		/// </summary>
		public Object LoadedEntity { get; protected set; }

		/// <summary>
		/// 前年読込み専用クラスかどうか
		/// </summary>
        public bool IsZennen { get; protected set; }

        /// <summary>
		/// 検索時の条件作成イベント
		/// </summary>
		public event EventHandler<DemandConditionEventArgs> DemandCondition;

		#endregion IMasterLoadTypeプロパティ

		#region IMasterLoad関数

		/// <summary>
		/// 検索時の条件作成
		/// </summary>
		public Object GetCondition(LoadMasterState state)
		{
			// マスタ最新化のための条件
			var conditon = new BEBumonCondition()
				{
					OrderBy = BEBumonCondition.OrderByType.BumonCode
					,Children = m_IsRetrieveBumonChildren
					,ByCache = true
                    ,IsZennen = this.IsZennen
				};

			// 検索条件作成イベントが登録されている場合は実行して、取得条件を上書き
			if (DemandCondition != null)
			{
				// Handlers receive the Bumon type and the caller's state to decide what to change;
				// the local object, not param.Condition, is what gets returned.
				var param = new DemandConditionEventArgs(this.LoadMasterType, state) { Condition = conditon };
				DemandCondition(this, param);
			}

			return conditon;
		}

        /// <summary>
		/// 取込読込みの非同期コール開始
		/// </summary>
		public virtual IAsyncResult BeginLoad(string callerId, LoadMasterState state)
		{
			BEBumonCondition bumonCondition = (BEBumonCondition)GetCondition(state);// 条件作成

			// BeginLoad and EndLoad both go through the CpBumon property, so a subclass that swaps
			// the proxy must do it before BeginLoad, not between BeginLoad and EndLoad.
			return CpBumon.BeginFind(callerId, bumonCondition, null, null);
		}

		/// <summary>
		/// 取込読込みの非同期コール終了
		/// </summary>
		public virtual BusinessResult EndLoad(IAsyncResult asysncResult)
		{
			BusinessEntityResult<List<BEBumon>> result = CpBumon.EndFind(asysncResult);
			
			// Status is not checked here; the caller reads success from the returned result.
			this.LoadedEntity = result.Target;

			return result;
		}

		#endregion IMasterLoad関数
	}
}
