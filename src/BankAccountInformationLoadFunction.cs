/*
 * Builds a joined list in which each bank account is paired with its bank and branch. BeginLoad
 * runs BatchLoadFunction's delegate with BeginInvoke. Inside that delegate, the bank, branch and
 * account lookups start together and all three are awaited. Banks and branches are then indexed by
 * Id, and each account is matched to its bank and branch. Each of the three condition methods
 * raises DemandCondition with the same LoadMasterType, so one load fires the event three times and
 * a handler tells the tables apart by the Condition's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// 振込情報読み込みクラス
	/// </summary>
	public class BankAccountInformationLoadFunction : IMasterLoad
	{
		// 取得処理
		private Func<BusinessEntityResult<List<BEBankAccountInformation>>> m_BeginLoadFunc;

		#region IMasterLoadTypeプロパティ

		public virtual LoadMasterType LoadMasterType { get { return LoadMasterType.BankAccountInformation; } }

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

		/// <summary>
		/// バッチで取得する処理を作成する
		/// </summary>
		/// <param name="callerId"></param>
		/// <param name="state"></param>
		private Func<BusinessEntityResult<List<BEBankAccountInformation>>> BatchLoadFunction(string callerId, LoadMasterState state)
		{
			// The delegate is only built here; nothing runs until BeginLoad calls BeginInvoke on
			// it.
			return () =>
			{
				var result = new BusinessEntityResult<List<BEBankAccountInformation>>();

				// 各テーブル取得の非同期呼び出し
				var proxy = CPBankFactory.Create();
				// All three requests are in flight before the first End call, so the lookups
				// overlap instead of running one after another.
				var beginBank = proxy.BeginFindBank(callerId, GetBankCondition(state), null, null);
				var beginBankBranch = proxy.BeginFindBankBranch(callerId, GetBankBranchCondition(state), null, null);
				var beginAccount = proxy.BeginFindAccount(callerId, GetBankAccountCondition(state), null, null);

				// 非同期呼び出し終了
				var endBank = proxy.EndFindBank(beginBank);
				var endBankBranch = proxy.EndFindBankBranch(beginBankBranch);
				var endAccount = proxy.EndFindAccount(beginAccount);

				// 銀行を辞書で持つ
				var dicBank = new Dictionary<int, BEBank>();
				// Statuses are checked in bank, branch, account order; the first failure copies
				// its error code and message and returns at once without setting Target.
				if (endBank.Status == BusinessStatus.Success)
				{
					// 銀行情報を辞書に格納する
					endBank.Target.ForEach(bank => dicBank.Add(bank.Id, bank));
				}
				else
				{
					// エラー時は終了する
					result.SetErrorInfo(endBank.ErrorCode, endBank.ErrorMessage);
					return result;
				}

				// 支店を辞書で持つ
				var dicBankBranch = new Dictionary<int, BEBankBranch>();
				if (endBankBranch.Status == BusinessStatus.Success)
				{
					// 支店情報を辞書に格納する
					endBankBranch.Target.ForEach(bank => dicBankBranch.Add(bank.Id, bank));
				}
				else
				{
					// エラー時は終了する
					result.SetErrorInfo(endBankBranch.ErrorCode, endBankBranch.ErrorMessage);
					return result;
				}

				// 口座情報を取得する
				if (endAccount.Status == BusinessStatus.Success)
				{
				}
				else
				{
					// エラー時は終了する
					result.SetErrorInfo(endAccount.ErrorCode, endAccount.ErrorMessage);
					return result;
				}

				// One output item per account, in the order the account lookup returned them; an
				// empty account list gives an empty Target.
				result.Target = endAccount.Target.Select(account =>
				{
					// 口座のBank.Idから銀行情報を取得する
					BEBank bank = dicBank[account.BankId];
					BEBankBranch bankBranch = dicBankBranch[account.BankBranchId];
					BEBankInformation bankInformation = new BEBankInformation() { Bank = bank, BankBranch = bankBranch };
					return new BEBankAccountInformation() { BankInformation = bankInformation, BankAccount = account };
				}).ToList();

				return result;
			};
		}

		/// <summary>
		/// リスト対象の条件
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		public virtual BEBankCondition GetBankCondition(LoadMasterState state)
		{
			// Banks, branches and accounts are each requested with ByCache set and ordered by Kana
			// before any handler adjusts the condition.
			BEBankCondition condition = new BEBankCondition() { OrderBy = BEBankCondition.OrderByType.Kana, ByCache = true };

			// 検索条件作成イベントが登録されている場合は実行して、取得条件を上書き
			if (DemandCondition != null)
			{
				DemandConditionEventArgs param = new DemandConditionEventArgs(LoadMasterType, state) { Condition = condition };
				DemandCondition(this, param);
			}
			return condition;
		}

		/// <summary>
		/// リスト対象の条件
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		public virtual BEBankBranchCondition GetBankBranchCondition(LoadMasterState state)
		{
			BEBankBranchCondition condition = new BEBankBranchCondition() { OrderBy = BEBankBranchCondition.OrderByType.Kana, ByCache = true };

			// 検索条件作成イベントが登録されている場合は実行して、取得条件を上書き
			if (DemandCondition != null)
			{
				DemandConditionEventArgs param = new DemandConditionEventArgs(LoadMasterType, state) { Condition = condition };
				DemandCondition(this, param);
			}
			return condition;
		}

		/// <summary>
		/// リスト対象の条件
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
		public virtual BEBankAccountCondition GetBankAccountCondition(LoadMasterState state)
		{
			BEBankAccountCondition condition = new BEBankAccountCondition() { OrderBy = BEBankAccountCondition.OrderByType.Kana, ByCache = true };

			// 検索条件作成イベントが登録されている場合は実行して、取得条件を上書き
			if (DemandCondition != null)
			{
				DemandConditionEventArgs param = new DemandConditionEventArgs(LoadMasterType, state) { Condition = condition };
				DemandCondition(this, param);
			}
			return condition;
		}
		#endregion IMasterLoadTypeプロパティ

		#region IMasterLoad関数

		/// <summary>
		/// 検索時の条件作成
		/// </summary>
		public Object GetCondition(LoadMasterState state)
		{
			// Returns null because this loader builds three separate conditions inside
			// BatchLoadFunction rather than one.
			return null;
		}

		/// <summary>
		/// 取込読込みの非同期コール開始
		/// </summary>
		public virtual IAsyncResult BeginLoad(string callerId, LoadMasterState state)
		{
			m_BeginLoadFunc = BatchLoadFunction(callerId, state);
			return m_BeginLoadFunc.BeginInvoke(null, null);
		}

		/// <summary>
		/// 取込読込みの非同期コール終了
		/// </summary>
		public virtual BusinessResult EndLoad(IAsyncResult asysncResult)
		{
			// EndInvoke rethrows exceptions from the delegate, including the lookup exceptions
			// described above.
			BusinessEntityResult<List<BEBankAccountInformation>> result = m_BeginLoadFunc.EndInvoke(asysncResult);
			this.LoadedEntity = result.Target;

			return result;
		}

		#endregion IMasterLoad関数
	}
}
