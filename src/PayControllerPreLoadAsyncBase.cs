/*
 * Loads master data in the background before the main form is shown. For controllers that also
 * implement IJkAutoIntegrationPayController, it starts the integration tools on a worker task at
 * the same time. BeginPreLoadAsync must run before EndPreLoadAsync, and before Load on integration
 * controllers, because both task fields stay null until it does. SetForm puts a supporting form
 * into its wait state, and AfterLoadProcess releases it once loading and the integration checks
 * are done.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// メインフォームの表示前に非同期でマスタ読込を行うコントローラのベースクラス。
	/// 外部ツール連携に対応したコントローラでは、連携ツールの起動も非同期で行う。
	/// </summary>
	public abstract class PayControllerPreLoadAsyncBase : PayControllerBase
	{
		/// <summary>
		/// 各連携ツール起動タスク
		/// </summary>
		private Task<BusinessResult> m_StartupIntegraionTask = null;
		/// <summary>
		/// マスタ系読込タスク
		/// </summary>
		private Task<BusinessResult> m_PreLoadTask = null;

		/// <summary>
		/// 外部ツール連携の起動が完了したかどうか
		/// </summary>
		bool m_IsJkAutoIntegrationStartupCompleted = false;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="clientInfo"></param>
		protected PayControllerPreLoadAsyncBase(ClientProcessInfo clientInfo) : base(null)
		{
			// The base is constructed with null, so the client info is validated and stored here
			// instead.
			if (clientInfo == null)
			{
				throw new ArgumentNullException("clientInfo");
			}

			this.ClientInfo = clientInfo;
			this.CallerId = clientInfo.CallerId;
		}

		/// <summary>
		/// メインフォームを設定する
		/// </summary>
		/// <param name="mainForm"></param>
		public virtual void SetForm(Form mainForm)
		{
			this.MainForm = mainForm;
			// Each call adds another FormClosed subscription to the form.
			this.MainForm.FormClosed += new FormClosedEventHandler(MainForm_Closed);

			// Forms that don't implement IAsyncMasterLoadMainForm get no wait state;
			// AfterLoadProcess applies the same test when leaving it.
			var clForm = this.MainForm as IAsyncMasterLoadMainForm;
			if (clForm != null)
			{
				clForm.ChangeAsyncWaitState(true);
			}
		}

		/// <summary>
		/// 外部ツール連携自動起動 + マスタ系を非同期で読み込む
		/// </summary>
		public void BeginPreLoadAsync()
		{
			var jkAutoController = this as IJkAutoIntegrationPayController;
			if (jkAutoController != null)
			{
				// 各連携ツール起動処理
				m_StartupIntegraionTask = Task.Run(() => jkAutoController.StartupIntegraion());
			}

			// マスタ系のロード処理
			m_PreLoadTask = PreLoadAsync();
		}

		/// <summary>
		/// マスタ系のロード処理
		/// </summary>
		/// <returns></returns>
		private async Task<BusinessResult> PreLoadAsync()
		{
			// 呼び出し元へ制御を返すため、1ms待つ
			await Task.Delay(1).ConfigureAwait(false);

			// メインフォーム表示前のマスタ系読込
			BusinessResult result = await PreLoadMaster().ConfigureAwait(false);
			// A PreLoadMaster error stops here, so the three parallel loads below are never
			// started.
			if (result.Status == BusinessStatus.Error)
			{
				// 異常が発生した場合は以降の読込を行わない
				return result;
			}

            // 会社マスタの読込
            var loadKaishaTask = Task.Run(() => LoadKaishaMaster()).ConfigureAwait(false);
			// マスタの読込
			var loadMasterTask = Task.Run(() => LoadMasters(LoadMasterState.MainFormLoad, false)).ConfigureAwait(false);
			// 勤怠項目設定を除いたマスターの読込
			var loadMasterExceptFlagSettingTask = Task.Run(() => LoadMasterExceptFlagSetting()).ConfigureAwait(false);

			// 並行して実施させるため一旦リスト化を行う
			var resultList = new List<BusinessResult>();
			// All three tasks were started above and run concurrently. Awaiting them in this order
			// only fixes the order of the results, which decides which error CheckResult reports
			// first.
			resultList.Add(await loadKaishaTask);
			resultList.Add(await loadMasterTask);
			resultList.Add(await loadMasterExceptFlagSettingTask);

			return CheckResult(resultList);
		}

		/// <summary>
		/// マスタ系の非同期読込の完了を待つ
		/// </summary>
		/// <returns></returns>
		public async Task<BusinessResult> EndPreLoadAsync()
		{
			// ロード完了待機
			BusinessResult result = await m_PreLoadTask.ConfigureAwait(false);
			if (result.Status == BusinessStatus.Error)
			{
				// 前メソッドで返却したエラーをチェックする
				return result;
			}

			// 外部ツール連携起動でマスタ同期の修復が行われた場合はマスタを再読込する
			if (m_StartupIntegraionTask != null && this.IsMasterSyncRepaired)
			{
                // 同期が発生した場合
                return await Task.Run(() => LoadMasters(LoadMasterState.MainFormLoad, false)).ConfigureAwait(false);
			}

			// マスタロード処理完了
			return result;
		}

		/// <summary>
		/// 読込完了後の処理
		/// </summary>
		public virtual void AfterLoadProcess()
		{
			// Clearing the wait state, resetting the cursor and running the form's post-startup
			// step all happen only for forms implementing the interface.
			var clForm = this.MainForm as IAsyncMasterLoadMainForm;
			if (clForm != null)
			{
				clForm.ChangeAsyncWaitState(false);

				this.MainForm.Cursor = Cursors.Default;

				clForm.DoAfterStartupProcess();
			}
		}

		/// <summary>
		/// 自動連携起動処理
		/// </summary>
		/// <returns></returns>
		public override bool Load()
		{
			// Load succeeds exactly when JkAutoIntegrationStartup does; controllers without
			// integration always succeed.
			if (!JkAutoIntegrationStartup())
			{
				// 自動連携失敗
				return false;
			}

			// ロード成功
			return true;
		}

		/// <summary>
		/// 自動連携
		/// </summary>
		/// <returns></returns>
		protected bool JkAutoIntegrationStartup()
		{
			var jkAutoController = this as IJkAutoIntegrationPayController;
			if (jkAutoController == null)
			{
				// 外部ツール連携未実装の場合
				return true;
			}

			// 各連携ツール起動処理
			BusinessResult result = m_StartupIntegraionTask.Result;

			// 起動後処理を実行する
			if (!JkAutoIntegrationStartupAfterProcess(result))
			{
				// Reading Result above blocks the calling thread until the integration task
				// finishes. A false after-process result returns before the sync recheck.
				return false;
			}

			// 再度同期確認を実施
			if (!CheckSyncState(jkAutoController.CompareMasterListToCheckSyncLoading))
			{
				return false;
			}

			// コントローラに起動完了したフラグを設定する
			m_IsJkAutoIntegrationStartupCompleted = true;
			return true;
		}

		/// <summary>
		/// 結果一覧にエラーがあればその結果を、なければ正常の結果を返す
		/// </summary>
		/// <param name="resultList"></param>
		/// <returns></returns>
		protected BusinessResult CheckResult(List<BusinessResult> resultList)
		{
			// Returns the first Error result in list order. Otherwise, including for an empty
			// list, a new BusinessResult is returned and the non-error results themselves are
			// dropped.
			foreach (BusinessResult result in resultList)
			{
				if (result.Status == BusinessStatus.Error)
				{
					return result;
				}
			}
			return new BusinessResult();
		}

		/// <summary>
		/// メインフォーム表示前のマスタ系読込処理
		/// </summary>
		/// <returns></returns>
		protected virtual Task<BusinessResult> PreLoadMaster()
		{
			// The default hook completes at once with a new BusinessResult; subclasses override it
			// to load masters before the parallel loads start.
			return Task.FromResult(new BusinessResult());
		}

		/// <summary>
		/// 勤怠項目設定を除いたマスターの読込
		/// </summary>
		/// <returns></returns>
		protected virtual Task<BusinessResult> LoadMasterExceptFlagSetting()
		{
			// The default completes immediately; overriding it adds work to the third parallel
			// load.
			return Task.FromResult(new BusinessResult());
		}
	}
}
