/*
 * Loads the area-user list asynchronously. BeginLoad builds a condition with ByCache set, captures
 * it in a delegate that calls the area-user proxy's Find, and starts that delegate with
 * BeginInvoke. EndLoad waits on the same stored delegate, keeps the list in LoadedEntity and
 * returns the whole result, so EndLoad must follow BeginLoad on the same instance.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// 勤怠担当者マスタ読込を行います
	/// </summary>
	public class AreaUserLoadFunction : IMasterLoad
	{
		// 勤怠担当者を全て取得するかどうか
		private bool m_IsRetrieveAllAreaUsers = true;
		// ログインユーザコード
		private string m_LogOnUserId = string.Empty;

		// 取得処理
		private Func<BusinessEntityResult<List<BECommonAreaUser>>> m_BeginLoadFunc;

		/// <summary>
		/// ローダクラス インスタンスの初期化
		/// </summary>
		/// <param name="isRetrieveAllAreaUsers">勤怠担当者を全て取得するかどうか</param>
		/// <param name="logOnUserId">ログインユーザコード</param>
		public AreaUserLoadFunction(bool isRetrieveAllAreaUsers, string logOnUserId)
		{
			// When this flag is false, GetCondition narrows the lookup to logOnUserId; when it is
			// true, UserId is left unset.
			m_IsRetrieveAllAreaUsers = isRetrieveAllAreaUsers;
			m_LogOnUserId = logOnUserId;
		}

		#region IMasterLoadTypeプロパティ

		public virtual LoadMasterType LoadMasterType { get { return LoadMasterType.AreaUser; } }

		/// <summary>
		/// 読み込み結果実体の取得
		/// </summary>
		public Object LoadedEntity { get; protected set; }

		/// <summary>
		/// 前年読込み専用クラスかどうか
		/// </summary>
		public bool IsZennen { get { return false; } }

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
			var conditon = new BECommonAreaUserCondition() { ByCache = true };

			// 全ての勤怠担当者を取得しない場合はログインユーザのみ取得する
			if (!m_IsRetrieveAllAreaUsers)
				conditon.UserId = m_LogOnUserId;

			// 検索条件作成イベントが登録されている場合は実行して、取得条件を上書き
			if (DemandCondition != null)
			{
				var param = new DemandConditionEventArgs(this.LoadMasterType, state) { Condition = conditon };
				DemandCondition(this, param);
			}

			// The local object is returned, not param.Condition, so a handler's changes count only
			// when they are made on this same object.
			return conditon;
		}

		/// <summary>
		/// 取込読込みの非同期コール開始
		/// </summary>
		public virtual IAsyncResult BeginLoad(string callerId, LoadMasterState state)
		{
			BECommonAreaUserCondition condition = (BECommonAreaUserCondition)GetCondition(state);// 条件作成
			m_BeginLoadFunc = () => { return CPCommonAreaUserFactory.Create().Find(callerId, condition); };
			return m_BeginLoadFunc.BeginInvoke(null, null);
		}

		/// <summary>
		/// 取込読込みの非同期コール終了
		/// </summary>
		public virtual BusinessResult EndLoad(IAsyncResult asysncResult)
		{
			// EndInvoke blocks until Find returns and rethrows any exception Find raised;
			// m_BeginLoadFunc stays null until BeginLoad has run.
			BusinessEntityResult<List<BECommonAreaUser>> result = m_BeginLoadFunc.EndInvoke(asysncResult);

			// Status is not checked here; the caller reads success or failure from the returned
			// result.
			this.LoadedEntity = result.Target;

			return result;
		}

		#endregion IMasterLoad関数
	}
}
