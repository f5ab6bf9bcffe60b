/*
 * Loads BEShainInformation records through the IMasterLoad Begin/End pair, choosing between the
 * proxy's FindZennen and Find calls by IsZennen. The two shorter constructors default referFlags
 * to ShainReferAcquireType.Default and isZennen to false. GetCondition builds the condition from
 * both acquire types and lets DemandCondition subscribers edit it in place before BeginLoad sends
 * it.
 */
using System;
using System.Collections.Generic;
using TORMETO.Pay.ClTools;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// 社員情報を読み込む為のクラスです。
	/// </summary>
	public class ShainLoadFunction : IMasterLoad
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="flags">社員の取得種別</param>
		public ShainLoadFunction(ShainAcquireType flags)
			: this(flags, ShainReferAcquireType.Default, false)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="flags">社員の取得種別</param>
		/// <param name="referFlags">社員参照の取得種別</param>
		public ShainLoadFunction(ShainAcquireType flags, ShainReferAcquireType referFlags)
			: this(flags, referFlags, false)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="flags">社員の取得種別</param>
		/// <param name="referFlags">社員参照の取得種別</param>
		/// <param name="isZennen">前年の社員情報を読むならtrue</param>
		public ShainLoadFunction(ShainAcquireType flags, ShainReferAcquireType referFlags, bool isZennen)
		{
			// The acquire types are kept in private fields that every GetCondition call reads, so
			// each load of this instance requests the same content.
			this.m_ShainAcquireTypeFlags = flags;
			this.m_ShainReferAcquireTypeFlags = referFlags;
			this.CpShainInformation = CPShainInformationFactory.Create();
			this.IsZennen = isZennen;
		}

		#region プロパティ
		/// <summary>
		/// 取得する内容
		/// </summary>
		private ShainAcquireType m_ShainAcquireTypeFlags;

		/// <summary>
		/// 取得する内容
		/// </summary>
		private ShainReferAcquireType m_ShainReferAcquireTypeFlags;

		/// <summary>
		/// 読み込むマスタの種類を取得します。
		/// </summary>
		/// <value>社員</value>
		public virtual LoadMasterType LoadMasterType
		{
			get { return ClTools.LoadMasterType.Shain; }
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
		/// 前年の社員情報を読むかどうかを取得または設定します。
		/// </summary>
		public bool IsZennen
		{
			get;
			protected set;
		}

		/// <summary>
		/// CP社員情報を取得または設定します。
		/// </summary>
		protected CPShainInformation CpShainInformation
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
			// The condition itself carries no IsZennen setting; that choice is made only by which
			// proxy method BeginLoad calls.
			BEShainInformationCondition condition = new BEShainInformationCondition()
			{
				ShainAcquireType = this.m_ShainAcquireTypeFlags,
				ShainReferAcquireType = this.m_ShainReferAcquireTypeFlags,
				ByCache = true
			};
			if (this.DemandCondition != null)
			{
				DemandConditionEventArgs e = new DemandConditionEventArgs(this.LoadMasterType, state)
				{
					Condition = condition
				};
				this.DemandCondition(this, e);
			}
			// The local object is returned, so a handler that assigns a new e.Condition instead of
			// editing this one has no effect.
			return condition;
		}

		/// <summary>
		/// 非同期でマスタを読み込むメソッドを呼び出します。
		/// </summary>
		/// <param name="callerId">起動元を特定するＩＤ</param>
		/// <param name="state">遷移段階</param>
		/// <returns>非同期状態を表すオブジェクト</returns>
		public virtual IAsyncResult BeginLoad(string callerId, LoadMasterState state)
		{
			BEShainInformationCondition condition = (BEShainInformationCondition)this.GetCondition(state);

			// EndLoad tests IsZennen again, so the value must not change between the two calls: an
			// IAsyncResult from BeginFindZennen has to be ended with EndFindZennen, and one from
			// BeginFind with EndFind.
			if (IsZennen)
			{
				return this.CpShainInformation.BeginFindZennen(callerId, condition, null, null);
			}
			else
			{
				return this.CpShainInformation.BeginFind(callerId, condition, null, null);
			}
		}

		/// <summary>
		/// 非同期でマスタを読み込むメソッドを終了させます。
		/// </summary>
		/// <param name="asysncResult">非同期状態を表すオブジェクト</param>
		/// <returns>業務結果</returns>
		public virtual TORMETO.BaseFramework.BusinessResult EndLoad(IAsyncResult asysncResult)
		{
			TORMETO.BaseFramework.BusinessEntityResult<List<BEShainInformation>> ret;
			if (IsZennen)
			{
				ret = this.CpShainInformation.EndFindZennen(asysncResult);
			}
			else
			{
				ret = this.CpShainInformation.EndFind(asysncResult);
			}
			// LoadedEntity holds the list from whichever call ran and is set before the result is
			// returned, whatever its status.
			this.LoadedEntity = ret.Target;
			return ret;
		}
		#endregion

		#endregion
	}
}
