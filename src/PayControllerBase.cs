/*
 * Base class for payroll controllers tied to a Windows Forms main form, driving startup and
 * master-data loading. Load copies CallerId from ClientInfo, reads the async setting, runs the
 * auto-integration startup checks and loads the company. It then loads masters either inline or on
 * a BackgroundWorker that reports back on completion. LoadMasters first runs cache-sync jobs, then
 * the subclass's sequential and concurrent load functions, merging each into MasterInfo,
 * MasterInfoZennen, ShainInfoList or ShainInfoListZennen through SetMaster. Finally it links the
 * loaded employees to those masters and checks for missing references. Subclasses supply the flags
 * and load-function lists, and m_lockObject serialises the merge phases.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.UITools;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.ClTools;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.Pay.ClTools.JkAutoIntegration.DataSync;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 給与コントローラの基底クラスです。
    /// </summary>
    public abstract class PayControllerBase : IDisposable
    {
        /// <summary>
        /// Dispose済みかを表すフラグです。
        /// </summary>
        private bool m_Disposed = false;

        /// <summary>
        /// クライアント処理情報を設定または取得します。
        /// </summary>
        public TORMETO.BaseFramework.ClientProcessInfo ClientInfo { get; set; } = new ClientProcessInfo();

        /// <summary>
        /// 排他制御に使用するオブジェクトです。
        /// </summary>
        private object m_lockObject = new object();

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        /// <param name="mainForm">メインフォーム。</param>
        protected PayControllerBase(Form mainForm)
        {
            // Only IsRetrieveBumonChildren starts true. All four containers are created here and
            // their setters are private, so SetMaster can dereference MasterInfo, MasterInfoZennen
            // and both employee lists without null checks. Their inner lists can still be null
            // until the first load fills them.
            this.IsLoadedSettings = false;
            this.IsRetrieveAllAreaUsers = false;
            this.IsRetrieveBumonChildren = true;
            this.IsRetrieveKyuyotaikeiMinimize = false;
            this.MasterInfo = new BEMasterInformation();
            this.ShainInfoList = new List<BEShainInformation>();
            this.ShainInfoListZennen = new List<BEShainInformation>();
            this.MasterInfoZennen = new BEMasterInformation();
            this.IsMainFormClosed = false;

            // MainForm may be null; the worker is created and wired either way, but the form
            // events below are then never hooked.
            this.MainForm = mainForm;
            // The worker is only started by Load, and only when IsAsyncMasterLoad is true.
            // Progress and cancellation are enabled on it, but nothing in this class reports
            // progress or cancels.
            this.m_BackgroundWorker = new BackgroundWorker();
            this.m_BackgroundWorker.WorkerReportsProgress = true;
            this.m_BackgroundWorker.WorkerSupportsCancellation = true;
            // DoWork runs LoadMasters on a thread-pool thread. RunWorkerAsync is called from Load,
            // normally on the UI thread, so RunWorkerCompleted is raised back on that thread
            // through its synchronization context.
            this.m_BackgroundWorker.DoWork += new DoWorkEventHandler(this.BackgroundWorker_DoWork);
            this.m_BackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundWorker_RunWorkerCompleted);

            // Without a form, neither FormClosed nor Shown is hooked, so IsMainFormClosed and
            // m_IsMainFormShown keep their initial false values.
            if (this.MainForm != null)
            {
                // FormClosed sets IsMainFormClosed. That value ends the worker's wait loop and
                // suppresses error reporting in DoWork, RunWorkerCompleted and ThrowException.
                this.MainForm.FormClosed += new FormClosedEventHandler(this.MainForm_Closed);
                // Shown sets m_IsMainFormShown. DoWork waits for that flag before it returns, so
                // the completion handler cannot run before the form is visible unless the form
                // closes first.
                this.MainForm.Shown += new EventHandler(this.MainForm_Shown);
            }

        }

        /// <summary>
        /// 設定が読込済みかを取得します。
        /// </summary>
        /// <value>
        /// <c>true</c> は設定値を読込済み。<c>false</c> は未読込。
        /// </value>
        protected bool IsLoadedSettings { get; private set; }

        /// <summary>
        /// 設定値を読込みます。
        /// </summary>
        protected virtual void LoadSettings()
        {
            // IsLoadedSettings has a private setter, so an override that reads its own settings
            // must call this base method to mark them as read.
            this.IsLoadedSettings = true;
        }

        /// <summary>
        /// 非同期マスタ読込の設定を読み込みます。
        /// </summary>
        public void LoadAsyncSetting()
        {
            // プロファイル
            using (TORMETO.BaseFramework.ProfileSettings collabProf = TORMETO.BaseFramework.ProfileSettings.CreateCommonProfile(this.ClientInfo.AppId))
            {
                // Reads the PayCommon/AsyncLoadMaster entry of the common profile for
                // ClientInfo.AppId, defaulting to true when it is absent. This value gates
                // IsAsyncMasterLoad, so the call must precede any read of that property.
                m_IsAsyncMasterLoadSetting = collabProf.Sections["PayCommon"].Entries["AsyncLoadMaster"].GetBool(true);
                // Seconds the worker sleeps before loading masters; defaults to 0, which skips the
                // delay. The profile object is disposed at the end of the using block after both
                // reads.
                m_WorkerThreadWaitingSpan = collabProf.Sections["PayCommon"].Entries["WorkerThreadWaitingSpan"].GetInt(0);
            }
        }

        /// <summary>
        /// 設定値を保存します。
        /// </summary>
        protected virtual void SaveSettings()
        {
        }

        /// <summary>
        /// メインフォームを設定または取得します。
        /// </summary>
        /// <value>
        /// メインフォーム。
        /// </value>
        protected Form MainForm { get; set; }

        /// <summary>
        /// コントローラの処理名を設定または取得します。
        /// </summary>
        protected string CallerId { get; set; }

        /// <summary>
        /// コントローラの処理名を取得します。
        /// </summary>
        public string Caption
        {
            get
            {
                // Every error and message box raised in this class uses Caption as its title. A
                // null or empty ClientInfo.Caption falls through to the fixed placeholder text
                // below.
                if (!string.IsNullOrEmpty(this.ClientInfo.Caption))
                {
                    return this.ClientInfo.Caption;
                }

                return "（ダミー処理名）";
            }
        }

        /// <summary>
        /// 参照可能事業所を全て取得するかを設定または取得します。
        /// </summary>
        protected bool IsRetrieveAllAreaUsers { get; set; }

        /// <summary>
        /// 部門情報を子部門情報を含めて取得するかを設定または取得します。
        /// </summary>
        protected bool IsRetrieveBumonChildren { get; set; }

        /// <summary>
        /// 給与体系情報を指定最小限の情報で取得するかを設定または取得します。
        /// </summary>
        protected bool IsRetrieveKyuyotaikeiMinimize { get; set; }

        /// <summary>
        /// Passed to KyuyoTaikeiLoadFunction for the current-year load built in
        /// GetLoadMasterFunctions.
        /// </summary>
        private KyuyoTaikeiAcquireFlags m_KyuyoTaikeiAcquireFlags;
        /// <summary>
        /// 給与体系情報の取得フラグを設定または取得します。
        /// </summary>
        protected KyuyoTaikeiAcquireFlags KyuyoTaikeiAcquireFlags
        {
            get { return this.m_KyuyoTaikeiAcquireFlags; }
            set { this.m_KyuyoTaikeiAcquireFlags = value; }
        }

        /// <summary>
        /// Passed to the Zennen KyuyoTaikeiLoadFunction together with its true flag.
        /// </summary>
        private KyuyoTaikeiAcquireFlags m_KyuyoTaikeiAcquireFlagsZennen;
        /// <summary>
        /// 前年給与体系情報の取得フラグを設定または取得します。
        /// </summary>
        protected KyuyoTaikeiAcquireFlags KyuyoTaikeiAcquireFlagsZennen
        {
            get { return this.m_KyuyoTaikeiAcquireFlagsZennen; }
            set { this.m_KyuyoTaikeiAcquireFlagsZennen = value; }
        }

        /// <summary>
        /// Read twice for the current year: GetLoadMasterFunctions passes it to ShainLoadFunction
        /// to choose what is fetched, and the Shain case of SetMaster tests it to choose which
        /// parts of an existing employee are overwritten. Both uses see the same value only if it
        /// is not changed between building the functions and merging.
        /// </summary>
        private ShainAcquireType m_ShainAcquireTypeFlags;
        /// <summary>
        /// 社員データの取得フラグを設定または取得します。
        /// </summary>
        protected ShainAcquireType ShainAcquireTypeFlags
        {
            get { return this.m_ShainAcquireTypeFlags; }
            set { this.m_ShainAcquireTypeFlags = value; }
        }

        /// <summary>
        /// Zennen counterpart of m_ShainAcquireTypeFlags, used by the Zennen ShainLoadFunction and
        /// by SetMaster when IsZennen is set.
        /// </summary>
        private ShainAcquireType m_ShainAcquireTypeFlagsZennen;
        /// <summary>
        /// 前年社員データの取得フラグを設定または取得します。
        /// </summary>
        protected ShainAcquireType ShainAcquireTypeFlagsZennen
        {
            get { return this.m_ShainAcquireTypeFlagsZennen; }
            set { this.m_ShainAcquireTypeFlagsZennen = value; }
        }

        /// <summary>
        /// Starts at None. With None, SetMaster never copies ShainReferValue into an already loaded
        /// employee; any other value copies it.
        /// </summary>
        private ShainReferAcquireType m_ShainReferAcquireTypeFlags = ShainReferAcquireType.None;
        /// <summary>
        /// 社員参照情報の取得フラグを設定または取得します。
        /// </summary>
        protected ShainReferAcquireType ShainReferAcquireTypeFlags
        {
            get { return this.m_ShainReferAcquireTypeFlags; }
            set { this.m_ShainReferAcquireTypeFlags = value; }
        }

        /// <summary>
        /// Zennen counterpart of m_ShainReferAcquireTypeFlags with the same None rule in SetMaster.
        /// </summary>
        private ShainReferAcquireType m_ShainReferAcquireTypeFlagsZennen = ShainReferAcquireType.None;
        /// <summary>
        /// 前年社員参照情報の取得フラグを設定または取得します。
        /// </summary>
        protected ShainReferAcquireType ShainReferAcquireTypeFlagsZennen
        {
            get { return this.m_ShainReferAcquireTypeFlagsZennen; }
            set { this.m_ShainReferAcquireTypeFlagsZennen = value; }
        }

        /// <summary>
        /// マスタ情報を取得します。
        /// </summary>
        protected BEMasterInformation MasterInfo { get; private set; }

        /// <summary>
        /// 社員情報リストを取得します。
        /// </summary>
        protected List<BEShainInformation> ShainInfoList { get; private set; }

        /// <summary>
        /// 前年社員情報リストを取得します。
        /// </summary>
        protected List<BEShainInformation> ShainInfoListZennen { get; private set; }

        /// <summary>
        /// 前年マスタ情報を取得します。
        /// </summary>
        protected BEMasterInformation MasterInfoZennen { get; private set; }

        private LoadMasterFlags m_FullSyncMasterFlags;
        /// <summary>
        /// 起動時に読込むマスタのフラグを設定または取得します。
        /// </summary>
        protected LoadMasterFlags FullSyncMasterFlags
        {
            get { return this.m_FullSyncMasterFlags; }
            set { this.m_FullSyncMasterFlags = value; }
        }

        private LoadMasterFlags m_FullSyncMasterZennenFlags;
        /// <summary>
        /// 起動時に読込む前年マスタのフラグを設定または取得します。
        /// </summary>
        protected LoadMasterFlags FullSyncMasterZennenFlags
        {
            get { return this.m_FullSyncMasterZennenFlags; }
            set { this.m_FullSyncMasterZennenFlags = value; }
        }

        /// <summary>
        /// 処理状態を取得します。
        /// </summary>
        protected LoadMasterState LoadMasterState { get; private set; }

        /// <summary>
        /// Starts at All and is handed unchanged to ShakaiHokenLoadFunction when the ShakaiHoken
        /// flag is requested.
        /// </summary>
        private ShakaiHokenAcquireFlags m_ShakaiHokenAcquireFlags = ShakaiHokenAcquireFlags.All;
        /// <summary>
        /// 社会保険情報の取得フラグを設定または取得します。
        /// </summary>
        protected ShakaiHokenAcquireFlags ShakaiHokenAcquireFlags
        {
            get { return m_ShakaiHokenAcquireFlags; }
            set { m_ShakaiHokenAcquireFlags = value; }
        }

        /// <summary>
        /// 項目パターン情報を設定または取得します。
        /// </summary>
        protected List<BEKoumokuPtn> KoumokuPtnList { get; private set; }

        /// <summary>
        /// 非同期でマスタ読込を行うかを設定または取得します。
        /// </summary>
        public bool IsAsyncMasterLoad
        {
            get
            {
                // The effective value is the AND of the profile setting and the subclass request.
                // For example, AsyncLoadMaster false in the profile with a subclass setting true
                // yields false, and Load then loads masters inline.
                if (!m_IsAsyncMasterLoadSetting)
                {
                    return false;
                }
                return m_IsAsyncMasterLoad;
            }

            // Only the raw request is stored; the profile setting read by LoadAsyncSetting can
            // still force the getter to false.
            protected set { m_IsAsyncMasterLoad = value; }
        }

        /// <summary>
        /// Raw subclass request. MainForm_Shown compares it with IsAsyncMasterLoad to detect a
        /// request that the profile switched off.
        /// </summary>
        bool m_IsAsyncMasterLoad = false;

        /// <summary>
        /// フォームを閉じたことを表すフラグを設定または取得します。
        /// </summary>
        protected bool IsMainFormClosed { get; set; }

        /// <summary>
        /// データ同期エラーが修復済みかどうかを設定または取得します。
        /// </summary>
        public bool IsMasterSyncRepaired { get; set; }

        /// <summary>
        /// 初期化処理を行います。
        /// </summary>
        /// <returns>正しく初期化できた場合は <c>true</c>。それ以外は <c>false</c>。</returns>
        public virtual bool Load()
        {
            // Only the inline master load below can turn this to false; every other failure
            // returns false directly.
            bool isSuccessful = true;

            // Every cache and load call in this class passes CallerId, so it is copied from
            // ClientInfo before any of them run.
            this.CallerId = this.ClientInfo.CallerId;

            // Must run before IsAsyncMasterLoad is read below, because the profile flag it loads
            // can veto async loading.
            this.LoadAsyncSetting();

            // 自動連動認証処理
            if (!JkAutoIntegrationStartup())
            {
                // Startup failures stop here, before the worker is started or any master is read.
                // The dialogs for those failures were already shown by the startup helpers.
                return false;
            }

            // バックグラウンドでマスタ一括読込。
            if (this.IsAsyncMasterLoad)
            {
                (this.MainForm as IAsyncMasterLoadMainForm).ChangeAsyncWaitState(true);
                // The form was just switched to its waiting state and must implement
                // IAsyncMasterLoadMainForm in this mode. From here DoWork loads masters on the
                // pool thread while this method goes on to load the company below.
                this.m_BackgroundWorker.RunWorkerAsync();
            }

            // 会社情報を読み込みます。
            BusinessResult result = LoadKaishaMaster();
            // A company load error is shown to the user and Load reports failure to the caller.
            if (result.Status == BusinessStatus.Error)
            {
                // The error box is owned by MainForm and titled with Caption.
                TormetoBusinessErrorBox.Show(this.MainForm, result, Caption);

                // 初期化失敗。
                return false;
            }

            // 同期的にロードする場合。
            if (!this.IsAsyncMasterLoad)
            {
                if (isSuccessful)
                {
                    // Inline mode: a full load in the Sync state (isPartial false), so every
                    // list-type master replaces what MasterInfo held.
                    var loadMasterResult = LoadMasters(LoadMasterState.Sync, false);
                    if (loadMasterResult.Status == BusinessStatus.Error)
                    {
                        TormetoBusinessErrorBox.Show(this.MainForm, loadMasterResult, Caption);
                        isSuccessful = false;
                    }
                }
            }

            // In async mode this returns true before masters are in place. Success or failure is
            // reported later through RunWorkerCompleted and OnMasterLoaded.
            return isSuccessful;
        }

        /// <summary>
        /// 会社情報を取得します。
        /// </summary>
        /// <returns>会社情報の読み込み結果。</returns>
        protected BusinessResult LoadKaishaMaster()
        {
            // Asks the company proxy to sync its cache for this caller first; an error result is
            // returned unchanged and the read below is skipped.
            var syncResult = CPKaishaFactory.Create().SyncCache(this.CallerId);
            if (syncResult.Status == BusinessStatus.Error)
            {
                return syncResult;
            }

            // Reads the cached company for the same caller; an error result is returned unchanged.
            var cacheResult = CPKaishaFactory.Create().GetCache(this.CallerId);
            if (cacheResult.Status == BusinessStatus.Error)
            {
                return cacheResult;
            }

            // Only the current-year slot is filled here; MasterInfoZennen.Kaisha is filled only by
            // a Zennen KaishaLoadFunction through SetMaster.
            this.MasterInfo.Kaisha = cacheResult.Target;
            // MDKoumoku is reached through its type name, so this Nendo value is shared
            // process-wide. SetMaster's Kaisha case assigns it again.
            MDKoumoku.Nendo = this.MasterInfo.Kaisha.Nendo;

            // A fresh BusinessResult serves as the success value throughout this class; callers
            // here only test for Status Error.
            return new BusinessResult();
        }

        /// <summary>
        /// 人給自動連動の起動処理
        /// </summary>
        /// <returns>
        /// アプリケーション起動OK → <c>true</c>
        /// </returns>
        protected bool JkAutoIntegrationStartup()
        {
            // Controllers that do not implement IJkAutoIntegrationPayController skip the
            // integration and sync checks entirely and report success.
            var jkController = this as IJkAutoIntegrationPayController;
            if (jkController == null)
            {
                return true;
            }

            // 起動処理の結果
            BusinessResult startupResult = jkController.StartupIntegraion();

            // 起動処理の結果に対する後処理
            if (!this.JkAutoIntegrationStartupAfterProcess(startupResult))
            {
                // The after-process inspects the startup result and shows its own message before
                // false is returned.
                return false;
            }

            // マスタ同期チェック
            if (!CheckSyncState(jkController.CompareMasterListToCheckSyncLoading))
            {
                // Compares only the master types the controller lists in
                // CompareMasterListToCheckSyncLoading; CheckSyncState narrows them further.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 人給自動連動の起動処理
        /// </summary>
        /// <returns>
        /// 起動処理に成功 → <c>true</c>
        /// 起動処理に失敗 → <c>false</c>
        /// </returns>
        protected bool JkAutoIntegrationStartupAfterProcess(BusinessResult result)
        {
            // A null result throws instead of returning false.
            if (result == null)
            {
                throw new TormetoArgumentException(@"業務要求結果が存在していません。");
            }

            // 実行権があるかチェック
            var lockResult = result as StartUpWithLockProgramResult;
            // The checks run in a fixed order: lock conflict, then comparison sync, then generic
            // status. A lock result that failed for any reason other than ExclusiveProcess falls
            // through to the later checks and normally ends in the generic error box.
            if (lockResult != null)
            {
                if (lockResult.Status != BusinessStatus.Success)
                {
                    // Only the exclusive-process failure type gets the dialog listing conflicting
                    // clients.
                    if (JkAutoIntegrationTool.GetJkFailureType(lockResult) == JkResultFailureType.ExclusiveProcess)
                    {
                        JkAutoIntegrationTool.ShowConflictedClientsDialog(this.MainForm, lockResult.ConflictedClients);

                        return false;
                    }
                }
            }

            // スタートアップ結果に対する照合確認エラーチェック
            var startUpResult = result as StartUpResult;
            // A StartUpResult with IsCompSynced false is rejected even when its Status is Success.
            if (startUpResult != null)
            {
                if (!startUpResult.IsCompSynced)
                {
                    // Shown with MainForm as owner and Caption as title before startup is refused.
                    JkAutoIntegrationTool.ShowCompSyncErrorMessageBox_ByStartUpError(this.MainForm, this.Caption);

                    return false;
                }
            }

            // 結果の判定
            if (result.Status != BusinessStatus.Success)
            {
                // The failed startup result is wrapped as the second argument, with an empty
                // result as the first, so the integration error box can display it.
                var jkStartupResult = new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), result);
                JkAutoIntegrationTool.ShowBusinessErrorBox(this.MainForm, jkStartupResult, this.Caption);

                return false;
            }

            // Reached only when the result is Success and none of the type-specific checks
            // rejected it.
            return true;
        }

        /// <summary>
        /// 人給自動連動の同期状態確認処理
        /// </summary>
        /// <param name="compareTargetList">
        /// 比較するマスタ情報のリスト
        /// </param>
        /// <returns>正常処理終了 → <c>true</c></returns>
        protected virtual bool CheckSyncState(List<JPIntegrationMasterType> compareTargetList)
        {
            // JkAutoIntegrationStartup calls this only after the same cast has succeeded; any
            // other caller on a controller without the interface gets an exception.
            var jkController = this as IJkAutoIntegrationPayController;
            if (jkController == null)
            {
                throw new TormetoArgumentException(@"人給自動連動の機能を提供するインターフェイスが実装されていません。");
            }

            var jkBaseController = jkController.JkAutoIntegrationController;
            // With the integration not installed there is nothing to compare, and startup
            // continues.
            if (!jkBaseController.JkInstalled)
            {
                return true;
            }

            // 比較対象のマスタ情報をフィルタを追加して削る
            var filerdTargetList = compareTargetList.Where(type => jkBaseController.AutoFlagDict[type] == AutoIntegrationFlag.Valid).ToList();
            // Only types whose AutoFlagDict entry is Valid are compared. If none remain, or the
            // input list is empty, no comparison call is made.
            if (filerdTargetList.Count <= 0)
            {
                return true;
            }

            // マスタの比較を行う
            var compareResult = jkBaseController.CompareMasterSync(filerdTargetList, this.MainForm);
            // A comparison that does not succeed is shown as an exclamation and blocks startup.
            if (compareResult.Status != BusinessStatus.Success)
            {
                JkAutoIntegrationTool.ShowExclamation(this.MainForm, compareResult, this.Caption);

                return false;
            }

            // マスタに非同期データが存在するかを検査
            if (compareResult.Target.ExistsNotSyncData())
            {
                // メッセージ表示
                if (JkAutoIntegrationTool.ShowStartUpCheckSyncErrorMessageBox(this.MainForm, this.Caption))
                {
                    // 一括修復動作
                    var dataSyncController = new JPDataSyncController(jkBaseController, this.ClientInfo);
                    // Repair runs only when the user accepts the message box; the third argument
                    // is passed as true.
                    var result = dataSyncController.RepairMasterSync(this.MainForm, compareResult.Target, true);

                    // 修復していれば修復済みとする
                    if (result.Count > 0)
                    {
                        // IsMasterSyncRepaired becomes true only when the repair returned at least
                        // one entry; nothing in this class resets it.
                        this.IsMasterSyncRepaired = true;
                    }
                }
            }

            // Startup continues whether or not unsynced data was found, repaired or left as is.
            return true;
        }

        #region マスタ読込、設定
        /// <summary>
        /// マスタを取得情報に設定します。
        /// </summary>
        /// <param name="iMasterLoad">マスタ読込情報。</param>
        /// <param name="state">処理状態。</param>
        /// <param name="isPartial">部分的に設定するかを表すフラグ。<c>true</c> は部分的。</param>
        protected virtual void SetMaster(IMasterLoad iMasterLoad, LoadMasterState state, bool isPartial)
        {
            // Most list masters follow the same pattern. Pick the current or Zennen container,
            // create an empty list if it is null, then merge. When partial, each loaded item
            // replaces the item with the same Id or is appended, and items not in the load stay.
            // Otherwise the container simply takes the loaded list. Example: old [A(1), B(2)],
            // loaded [B'(2), C(3)]; partial gives [A, B', C], full gives [B', C].
            switch (iMasterLoad.LoadMasterType)
            {
                // エリアユーザ
                case LoadMasterType.AreaUser:
                    // The cast requires LoadedEntity to be exactly this list type; any other type
                    // throws InvalidCastException.
                    var areaUserList = (List<BECommonAreaUser>)iMasterLoad.LoadedEntity;
                    List<BECommonAreaUser> oldAreaUserList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.AreaUserList == null)
                        {
                            this.MasterInfoZennen.AreaUserList = new List<BECommonAreaUser>();
                        }
                        oldAreaUserList = this.MasterInfoZennen.AreaUserList;
                    }
                    else
                    {
                        if (this.MasterInfo.AreaUserList == null)
                        {
                            this.MasterInfo.AreaUserList = new List<BECommonAreaUser>();
                        }
                        oldAreaUserList = this.MasterInfo.AreaUserList;
                    }
                    // Partial matching uses FindIndex per loaded item, a linear scan of the
                    // existing list each time.
                    if (isPartial)
                    {
                        // Items keep the order of the existing list; new Ids are appended in load
                        // order.
                        areaUserList.ForEach(delegate(BECommonAreaUser newEntity)
                        {
                            int index = oldAreaUserList.FindIndex(delegate(BECommonAreaUser item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldAreaUserList.Add(newEntity);
                            }
                            else
                            {
                                oldAreaUserList[index] = newEntity;
                            }
                        });
                        // Returning here leaves the method just as the break would, since nothing
                        // follows the switch.
                        return;
                    }
                    else
                    {
                        // A full load stores the loaded list object itself, so later partial
                        // merges modify that same list.
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.AreaUserList = areaUserList;
                        }
                        else
                        {
                            this.MasterInfo.AreaUserList = areaUserList;
                        }
                    }
                    break;

                // 銀行口座情報
                case LoadMasterType.BankAccountInformation:
                    var bankAccountInformationList = (List<BEBankAccountInformation>)iMasterLoad.LoadedEntity;
                    List<BEBankAccountInformation> oldBankAccountInformationList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.BankAccountInformationList == null)
                        {
                            this.MasterInfoZennen.BankAccountInformationList = new List<BEBankAccountInformation>();
                        }
                        oldBankAccountInformationList = this.MasterInfoZennen.BankAccountInformationList;
                    }
                    else
                    {
                        if (this.MasterInfo.BankAccountInformationList == null)
                        {
                            this.MasterInfo.BankAccountInformationList = new List<BEBankAccountInformation>();
                        }
                        oldBankAccountInformationList = this.MasterInfo.BankAccountInformationList;
                    }
                    if (isPartial)
                    {
                        bankAccountInformationList.ForEach(delegate(BEBankAccountInformation newEntity)
                        {
                            int index = oldBankAccountInformationList.FindIndex(delegate(BEBankAccountInformation item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldBankAccountInformationList.Add(newEntity);
                            }
                            else
                            {
                                oldBankAccountInformationList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.BankAccountInformationList = bankAccountInformationList;
                        }
                        else
                        {
                            this.MasterInfo.BankAccountInformationList = bankAccountInformationList;
                        }
                    }
                    break;

                // 部門
                case LoadMasterType.Bumon:
                    var bumonList = (List<BEBumon>)iMasterLoad.LoadedEntity;
                    List<BEBumon> oldBumonList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.BumonList == null)
                        {
                            this.MasterInfoZennen.BumonList = new List<BEBumon>();
                        }
                        oldBumonList = this.MasterInfoZennen.BumonList;
                    }
                    else
                    {
                        if (this.MasterInfo.BumonList == null)
                        {
                            this.MasterInfo.BumonList = new List<BEBumon>();
                        }
                        oldBumonList = this.MasterInfo.BumonList;
                    }
                    if (isPartial)
                    {
                        bumonList.ForEach(delegate(BEBumon newEntity)
                        {
                            int index = oldBumonList.FindIndex(delegate(BEBumon item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldBumonList.Add(newEntity);
                            }
                            else
                            {
                                oldBumonList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.BumonList = bumonList;
                        }
                        else
                        {
                            this.MasterInfo.BumonList = bumonList;
                        }
                    }
                    break;

                // 補給情報
                case LoadMasterType.Hokyu:
                    var hokyuList = (List<BEHokyu>)iMasterLoad.LoadedEntity;
                    List<BEHokyu> oldHokyuList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.HokyuList == null)
                        {
                            this.MasterInfoZennen.HokyuList = new List<BEHokyu>();
                        }
                        oldHokyuList = this.MasterInfoZennen.HokyuList;
                    }
                    else
                    {
                        if (this.MasterInfo.HokyuList == null)
                        {
                            this.MasterInfo.HokyuList = new List<BEHokyu>();
                        }
                        oldHokyuList = this.MasterInfo.HokyuList;
                    }
                    if (isPartial)
                    {
                        hokyuList.ForEach(delegate(BEHokyu newEntity)
                        {
                            int index = oldHokyuList.FindIndex(delegate(BEHokyu item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldHokyuList.Add(newEntity);
                            }
                            else
                            {
                                oldHokyuList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.HokyuList = hokyuList;
                        }
                        else
                        {
                            this.MasterInfo.HokyuList = hokyuList;
                        }
                    }
                    break;

                // 会社
                case LoadMasterType.Kaisha:
                    // Company is a single object and is always replaced, with no partial merge.
                    if (iMasterLoad.IsZennen)
                    {
                        this.MasterInfoZennen.Kaisha = (BEKaisha)iMasterLoad.LoadedEntity;
                    }
                    else
                    {
                        this.MasterInfo.Kaisha = (BEKaisha)iMasterLoad.LoadedEntity;
                    }
                    // Nendo is taken from MasterInfo.Kaisha even when this load filled only the
                    // Zennen slot.
                    MDKoumoku.Nendo = this.MasterInfo.Kaisha.Nendo;
                    break;

                // 項目パターン
                case LoadMasterType.KoumokuPtn:
                    // KoumokuPtnList is a single list on the controller, not split by IsZennen, so
                    // a Zennen load of this type would merge into the same list.
                    var koumokuPtnList = (List<BEKoumokuPtn>)iMasterLoad.LoadedEntity;
                    // Starts null because the constructor does not create it; the first load of
                    // this type creates it.
                    if (this.KoumokuPtnList == null)
                    {
                        this.KoumokuPtnList = new List<BEKoumokuPtn>();
                    }

                    if (isPartial)
                    {
                        koumokuPtnList.ForEach(delegate(BEKoumokuPtn newEntity)
                        {
                            int index = this.KoumokuPtnList.FindIndex(delegate(BEKoumokuPtn item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                this.KoumokuPtnList.Add(newEntity);
                            }
                            else
                            {
                                this.KoumokuPtnList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        // The full load keeps the loaded list object itself, as the other cases
                        // do.
                        this.KoumokuPtnList = koumokuPtnList;
                    }
                    break;

                // 雇用保険
                case LoadMasterType.KoyoHoken:
                    var koyoHokenList = (List<BEKoyoHoken>)iMasterLoad.LoadedEntity;
                    List<BEKoyoHoken> oldKoyoHokenList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.KoyoHokenList == null)
                        {
                            this.MasterInfoZennen.KoyoHokenList = new List<BEKoyoHoken>();
                        }
                        oldKoyoHokenList = this.MasterInfoZennen.KoyoHokenList;
                    }
                    else
                    {
                        if (this.MasterInfo.KoyoHokenList == null)
                        {
                            this.MasterInfo.KoyoHokenList = new List<BEKoyoHoken>();
                        }
                        oldKoyoHokenList = this.MasterInfo.KoyoHokenList;
                    }
                    if (isPartial)
                    {
                        koyoHokenList.ForEach(delegate(BEKoyoHoken newEntity)
                        {
                            int index = oldKoyoHokenList.FindIndex(delegate(BEKoyoHoken item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldKoyoHokenList.Add(newEntity);
                            }
                            else
                            {
                                oldKoyoHokenList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.KoyoHokenList = koyoHokenList;
                        }
                        else
                        {
                            this.MasterInfo.KoyoHokenList = koyoHokenList;
                        }
                    }
                    break;

                // 区分目的
                case LoadMasterType.KubunMokuteki:
                    var kubunMokutekiList = (List<BEKubunMokuteki>)iMasterLoad.LoadedEntity;
                    List<BEKubunMokuteki> oldKubunMokutekiList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.KubunMokutekiList == null)
                        {
                            this.MasterInfoZennen.KubunMokutekiList = new List<BEKubunMokuteki>();
                        }
                        oldKubunMokutekiList = this.MasterInfoZennen.KubunMokutekiList;
                    }
                    else
                    {
                        if (this.MasterInfo.KubunMokutekiList == null)
                        {
                            this.MasterInfo.KubunMokutekiList = new List<BEKubunMokuteki>();
                        }
                        oldKubunMokutekiList = this.MasterInfo.KubunMokutekiList;
                    }
                    if (isPartial)
                    {
                        kubunMokutekiList.ForEach(delegate(BEKubunMokuteki newEntity)
                        {
                            int index = oldKubunMokutekiList.FindIndex(delegate(BEKubunMokuteki item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldKubunMokutekiList.Add(newEntity);
                            }
                            else
                            {
                                oldKubunMokutekiList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.KubunMokutekiList = kubunMokutekiList;
                        }
                        else
                        {
                            this.MasterInfo.KubunMokutekiList = kubunMokutekiList;
                        }
                    }
                    break;

                // 給与体系
                case LoadMasterType.KyuyoTaikei:
                    var kyuyoTaikeiList = (List<BEKyuyoTaikei>)iMasterLoad.LoadedEntity;
                    List<BEKyuyoTaikei> oldKyuyoTaikeiList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.KyuyoTaikeiList == null)
                        {
                            this.MasterInfoZennen.KyuyoTaikeiList = new List<BEKyuyoTaikei>();
                        }
                        oldKyuyoTaikeiList = this.MasterInfoZennen.KyuyoTaikeiList;
                    }
                    else
                    {
                        if (this.MasterInfo.KyuyoTaikeiList == null)
                        {
                            this.MasterInfo.KyuyoTaikeiList = new List<BEKyuyoTaikei>();
                        }
                        oldKyuyoTaikeiList = this.MasterInfo.KyuyoTaikeiList;
                    }
                    if (isPartial)
                    {
                        kyuyoTaikeiList.ForEach(delegate(BEKyuyoTaikei newEntity)
                        {
                            int index = oldKyuyoTaikeiList.FindIndex(delegate(BEKyuyoTaikei item)
                            {
                                // Payroll-system entries are matched by TaikeiKihon.Id instead of
                                // an Id on the entry itself.
                                return item.TaikeiKihon.Id == newEntity.TaikeiKihon.Id;
                            });

                            if (index < 0)
                            {
                                oldKyuyoTaikeiList.Add(newEntity);
                            }
                            else
                            {
                                oldKyuyoTaikeiList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.KyuyoTaikeiList = kyuyoTaikeiList;
                        }
                        else
                        {
                            this.MasterInfo.KyuyoTaikeiList = kyuyoTaikeiList;
                        }
                    }
                    break;

                // 納付情報
                case LoadMasterType.Noufu:
                    var noufuList = (List<BENoufu>)iMasterLoad.LoadedEntity;
                    List<BENoufu> oldNoufuList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.NoufuList == null)
                        {
                            this.MasterInfoZennen.NoufuList = new List<BENoufu>();
                        }
                        oldNoufuList = this.MasterInfoZennen.NoufuList;
                    }
                    else
                    {
                        if (this.MasterInfo.NoufuList == null)
                        {
                            this.MasterInfo.NoufuList = new List<BENoufu>();
                        }
                        oldNoufuList = this.MasterInfo.NoufuList;
                    }
                    if (isPartial)
                    {
                        noufuList.ForEach(delegate(BENoufu newEntity)
                        {
                            int index = oldNoufuList.FindIndex(delegate(BENoufu item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldNoufuList.Add(newEntity);
                            }
                            else
                            {
                                oldNoufuList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.NoufuList = noufuList;
                        }
                        else
                        {
                            this.MasterInfo.NoufuList = noufuList;
                        }
                    }
                    break;

                // 社員
                case LoadMasterType.Shain:
                    // Employees are always merged, whatever isPartial says. The target is
                    // ShainInfoList or ShainInfoListZennen, both created in the constructor and
                    // never reassigned by this class.
                    var targetShainList = iMasterLoad.IsZennen ? this.ShainInfoListZennen : this.ShainInfoList;
                    var loadedShainList = (List<BEShainInformation>)iMasterLoad.LoadedEntity;
                    if (targetShainList == null)
                    {
                        targetShainList = loadedShainList;
                        return;
                    }
                    else
                    {
                        // IDs left in notExistsIdList after the loaded list is processed are
                        // deleted from the target. Example: existing [1,2,3], no IdCollection,
                        // loaded [2,4]; 2 is updated, 4 appended, and 1 and 3 deleted, giving
                        // [2,4]. With IdCollection [3,5] and loaded [5], only 3 is deleted, giving
                        // [1,2,5].
                        var shainInfoDic = new Dictionary<int, BEShainInformation>();
                        var notExistsIdList = new List<int>();
                        // The condition returned for this state must be a
                        // BEShainInformationCondition or the cast throws.
                        var shainCond = (BEShainInformationCondition)iMasterLoad.GetCondition(state);
                        // A non-empty IdCollection means the load asked for specific employees, so
                        // only those IDs are candidates for deletion.
                        bool findByIdCollection = (shainCond.IdCollection != null && shainCond.IdCollection.Count > 0);
                        if (findByIdCollection)
                        {
                            notExistsIdList.AddRange(shainCond.IdCollection);
                        }
                        targetShainList.ForEach(delegate(BEShainInformation shainInfo)
                        {
                            // Dictionary.Add throws on a duplicate key, so the target list must
                            // not contain two employees with the same Id.
                            shainInfoDic.Add(shainInfo.Id, shainInfo);
                            if (!findByIdCollection)
                            {
                                notExistsIdList.Add(shainInfo.Id);
                            }
                        });

                        // The flags are captured once per call and apply to every loaded employee
                        // in this pass.
                        var acquireTypeFlags = iMasterLoad.IsZennen ? this.m_ShainAcquireTypeFlagsZennen : this.m_ShainAcquireTypeFlags;
                        var referTypeFlags = iMasterLoad.IsZennen ? this.m_ShainReferAcquireTypeFlagsZennen : this.m_ShainReferAcquireTypeFlags;

                        loadedShainList.ForEach(delegate(BEShainInformation loadedShain)
                        {
                            // An Id not yet held is appended as the loaded object itself; none of
                            // the per-part copying below applies to it.
                            if (!shainInfoDic.ContainsKey(loadedShain.Id))
                            {
                                // 辞書型にない場合は追加して終了
                                notExistsIdList.Remove(loadedShain.Id);
                                targetShainList.Add(loadedShain);
                                return;
                            }

                            // 追加済みチェックリストから取得済みのキーを削除
                            notExistsIdList.Remove(loadedShain.Id);

                            // 個別に情報を更新
                            var existsShain = shainInfoDic[loadedShain.Id];
                            // This part tests that every bit of ShainAcquireType.Shain is present,
                            // since OR-ing them in leaves the value unchanged. The parts below use
                            // a nonzero AND test, which is true when any of their bits is set.
                            if ((acquireTypeFlags | ShainAcquireType.Shain) == acquireTypeFlags)
                            {
                                existsShain.Shain = loadedShain.Shain;
                            }
                            // Parts not requested keep their earlier values. An employee loaded
                            // before with ShainName keeps that name when a later load requests
                            // only ShainKyukincho.
                            if ((acquireTypeFlags & ShainAcquireType.ShainFlg) != 0)
                            {
                                existsShain.ShainFlg = loadedShain.ShainFlg;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainFusen) != 0)
                            {
                                existsShain.ShainFusen = loadedShain.ShainFusen;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainFuyou) != 0)
                            {
                                existsShain.ShainFuyou = loadedShain.ShainFuyou;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainHokyu) != 0)
                            {
                                existsShain.ShainHokyu = loadedShain.ShainHokyu;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainImage) != 0)
                            {
                                existsShain.ShainImage = loadedShain.ShainImage;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainJinjiKoka) != 0)
                            {
                                existsShain.ShainJinjiKoka = loadedShain.ShainJinjiKoka;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainJuminzei) != 0)
                            {
                                existsShain.ShainJuminzei = loadedShain.ShainJuminzei;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainKeisanzumi) != 0)
                            {
                                existsShain.ShainKeisanzumi = loadedShain.ShainKeisanzumi;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainKingakuK) != 0)
                            {
                                existsShain.ShainKingakuK = loadedShain.ShainKingakuK;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainKingakuS) != 0)
                            {
                                existsShain.ShainKingakuS = loadedShain.ShainKingakuS;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainKingakuT) != 0)
                            {
                                existsShain.ShainKingakuT = loadedShain.ShainKingakuT;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainKubunWariate) != 0)
                            {
                                existsShain.ShainKubunWariate = loadedShain.ShainKubunWariate;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainKyukincho) != 0)
                            {
                                existsShain.ShainKyukincho = loadedShain.ShainKyukincho;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainName) != 0)
                            {
                                existsShain.ShainName = loadedShain.ShainName;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainNencho) != 0)
                            {
                                existsShain.ShainNencho = loadedShain.ShainNencho;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainNenchoMeisai) != 0)
                            {
                                existsShain.ShainNenchoMeisai = loadedShain.ShainNenchoMeisai;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainKoyo) != 0)
                            {
                                existsShain.ShainKoyo = loadedShain.ShainKoyo;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainShaho) != 0)
                            {
                                existsShain.ShainShaho = loadedShain.ShainShaho;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainShiharai) != 0)
                            {
                                existsShain.ShainShiharai = loadedShain.ShainShiharai;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainShogaiBiko) != 0)
                            {
                                existsShain.ShainShogaiBiko = loadedShain.ShainShogaiBiko;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainTekiyo) != 0)
                            {
                                existsShain.ShainTekiyo = loadedShain.ShainTekiyo;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.ShainTsukinhi) != 0)
                            {
                                existsShain.ShainTsukinhi = loadedShain.ShainTsukinhi;
                            }
                            if ((acquireTypeFlags & ShainAcquireType.Yukyu) != 0)
                            {
                                existsShain.Yukyu = loadedShain.Yukyu;
                            }

                            // Any refer flag other than None copies the whole ShainReferValue.
                            if (referTypeFlags != ShainReferAcquireType.None)
                            {
                                existsShain.ShainReferValue = loadedShain.ShainReferValue;
                            }
                        });

                        // チェックがOFFになっていたものを削除
                        if (notExistsIdList.Count > 0)
                        {
                            // Each leftover Id removes only the first employee with that Id. IDs
                            // from IdCollection that were never in the target list find nothing
                            // and are skipped.
                            notExistsIdList.ForEach(delegate(int id)
                            {
                                int removeIndex = targetShainList.FindIndex(delegate(BEShainInformation shain)
                                {
                                    return shain.Id == id;
                                });
                                if (removeIndex >= 0)
                                {
                                    targetShainList.RemoveAt(removeIndex);
                                }
                            });
                        }
                    }
                    break;

                // 社会保険情報
                case LoadMasterType.ShakaiHoken:
                    var shakaiHoukenList = (List<BEShakaiHoken>)iMasterLoad.LoadedEntity;
                    List<BEShakaiHoken> oldShakaiHokenList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.ShakaiHokenList == null)
                        {
                            this.MasterInfoZennen.ShakaiHokenList = new List<BEShakaiHoken>();
                        }
                        oldShakaiHokenList = this.MasterInfoZennen.ShakaiHokenList;
                    }
                    else
                    {
                        if (this.MasterInfo.ShakaiHokenList == null)
                        {
                            this.MasterInfo.ShakaiHokenList = new List<BEShakaiHoken>();
                        }
                        oldShakaiHokenList = this.MasterInfo.ShakaiHokenList;
                    }
                    if (isPartial)
                    {
                        shakaiHoukenList.ForEach(delegate(BEShakaiHoken newEntity)
                        {
                            int index = oldShakaiHokenList.FindIndex(delegate(BEShakaiHoken item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldShakaiHokenList.Add(newEntity);
                            }
                            else
                            {
                                oldShakaiHokenList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.ShakaiHokenList = shakaiHoukenList;
                        }
                        else
                        {
                            this.MasterInfo.ShakaiHokenList = shakaiHoukenList;
                        }
                    }
                    break;

                // 集約情報
                case LoadMasterType.Shuyaku:
                    var shuyakuList = (List<BEShuyaku>)iMasterLoad.LoadedEntity;
                    List<BEShuyaku> oldShuyakuList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.ShuyakuList == null)
                        {
                            this.MasterInfoZennen.ShuyakuList = new List<BEShuyaku>();
                        }
                        oldShuyakuList = this.MasterInfoZennen.ShuyakuList;
                    }
                    else
                    {
                        if (this.MasterInfo.ShuyakuList == null)
                        {
                            this.MasterInfo.ShuyakuList = new List<BEShuyaku>();
                        }
                        oldShuyakuList = this.MasterInfo.ShuyakuList;
                    }
                    if (isPartial)
                    {
                        shuyakuList.ForEach(delegate(BEShuyaku newEntity)
                        {
                            int index = oldShuyakuList.FindIndex(delegate(BEShuyaku item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldShuyakuList.Add(newEntity);
                            }
                            else
                            {
                                oldShuyakuList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.ShuyakuList = shuyakuList;
                        }
                        else
                        {
                            this.MasterInfo.ShuyakuList = shuyakuList;
                        }
                    }
                    break;

                // 支給日
                case LoadMasterType.Sikyubi:
                    var sikyubiList = (List<BESikyubi>)iMasterLoad.LoadedEntity;
                    List<BESikyubi> oldSikyubiList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.SikyubiList == null)
                        {
                            this.MasterInfoZennen.SikyubiList = new List<BESikyubi>();
                        }
                        oldSikyubiList = this.MasterInfoZennen.SikyubiList;
                    }
                    else
                    {
                        if (this.MasterInfo.SikyubiList == null)
                        {
                            this.MasterInfo.SikyubiList = new List<BESikyubi>();
                        }
                        oldSikyubiList = this.MasterInfo.SikyubiList;
                    }
                    if (isPartial)
                    {
                        sikyubiList.ForEach(delegate(BESikyubi newEntity)
                        {
                            int index = oldSikyubiList.FindIndex(delegate(BESikyubi item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldSikyubiList.Add(newEntity);
                            }
                            else
                            {
                                oldSikyubiList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.SikyubiList = sikyubiList;
                        }
                        else
                        {
                            this.MasterInfo.SikyubiList = sikyubiList;
                        }
                    }
                    break;

                // 通勤費非課税
                case LoadMasterType.TsukinhiHikazei:
                    var tsukinhiHikazeiList = (List<BETsukinhiHikazei>)iMasterLoad.LoadedEntity;
                    List<BETsukinhiHikazei> oldTsukinhiHikazeiList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.TsukinhiHikazeiList == null)
                        {
                            this.MasterInfoZennen.TsukinhiHikazeiList = new List<BETsukinhiHikazei>();
                        }
                        oldTsukinhiHikazeiList = this.MasterInfoZennen.TsukinhiHikazeiList;
                    }
                    else
                    {
                        if (this.MasterInfo.TsukinhiHikazeiList == null)
                        {
                            this.MasterInfo.TsukinhiHikazeiList = new List<BETsukinhiHikazei>();
                        }
                        oldTsukinhiHikazeiList = this.MasterInfo.TsukinhiHikazeiList;
                    }
                    if (isPartial)
                    {
                        tsukinhiHikazeiList.ForEach(delegate(BETsukinhiHikazei newEntity)
                        {
                            int index = oldTsukinhiHikazeiList.FindIndex(delegate(BETsukinhiHikazei item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldTsukinhiHikazeiList.Add(newEntity);
                            }
                            else
                            {
                                oldTsukinhiHikazeiList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.TsukinhiHikazeiList = tsukinhiHikazeiList;
                        }
                        else
                        {
                            this.MasterInfo.TsukinhiHikazeiList = tsukinhiHikazeiList;
                        }
                    }
                    break;

                // 役職
                case LoadMasterType.Yakushoku:
                    var yakushokuList = (List<BEYakushoku>)iMasterLoad.LoadedEntity;
                    List<BEYakushoku> oldYakushokuList = null;
                    if (iMasterLoad.IsZennen)
                    {
                        if (this.MasterInfoZennen.YakushokuList == null)
                        {
                            this.MasterInfoZennen.YakushokuList = new List<BEYakushoku>();
                        }
                        oldYakushokuList = this.MasterInfoZennen.YakushokuList;
                    }
                    else
                    {
                        if (this.MasterInfo.YakushokuList == null)
                        {
                            this.MasterInfo.YakushokuList = new List<BEYakushoku>();
                        }
                        oldYakushokuList = this.MasterInfo.YakushokuList;
                    }
                    if (isPartial)
                    {
                        yakushokuList.ForEach(delegate(BEYakushoku newEntity)
                        {
                            int index = oldYakushokuList.FindIndex(delegate(BEYakushoku item)
                            {
                                return item.Id == newEntity.Id;
                            });

                            if (index < 0)
                            {
                                oldYakushokuList.Add(newEntity);
                            }
                            else
                            {
                                oldYakushokuList[index] = newEntity;
                            }
                        });
                        return;
                    }
                    else
                    {
                        if (iMasterLoad.IsZennen)
                        {
                            this.MasterInfoZennen.YakushokuList = yakushokuList;
                        }
                        else
                        {
                            this.MasterInfo.YakushokuList = yakushokuList;
                        }
                    }
                    break;

                // 郵便番号
                case LoadMasterType.Yubin:
                    // Postal data is a single object per year and is replaced outright.
                    if (iMasterLoad.IsZennen)
                    {
                        this.MasterInfoZennen.Yubin = (BEYubin)iMasterLoad.LoadedEntity;
                    }
                    else
                    {
                        this.MasterInfo.Yubin = (BEYubin)iMasterLoad.LoadedEntity;
                    }
                    break;

                // 有休付与名称
                case LoadMasterType.YukyuFuyoName:
                    // This master has only a current-year slot; IsZennen is not consulted.
                    this.MasterInfo.YukyuFuyoName = (BEYukyuFuyoName)iMasterLoad.LoadedEntity;
                    break;

                // Any other load type, Kaisha-style or list, is ignored without error.
                default:
                    break;
            }
        }

        /// <summary>
        /// 同期的にマスタを読み込む処理を取得します。
        /// </summary>
        /// <param name="state">処理状態。</param>
        /// <returns>同期的が遅延を無効にして読み込む処理。</returns>
        protected virtual List<IMasterLoad> GetSynchroLoadMasterFunctions(LoadMasterState state)
        {
            // The base supplies none. Functions returned here run one at a time in LoadMasters,
            // each merged before the next starts and before the concurrent batch begins.
            return new List<IMasterLoad>();
        }

        /// <summary>
        /// マスタを取得します。
        /// </summary>
        /// <param name="state">処理状態。</param>
        /// <param name="isPartial">部分的に処理するかを表すフラグ。<c>true</c> は部分的に処理。</param>
        /// <returns>情報を取得できた場合は成功結果を返します。</returns>
        protected virtual BusinessResult LoadMasters(LoadMasterState state, bool isPartial)
        {
            // Recorded before any work so subclass overrides called below can read the current
            // phase.
            this.LoadMasterState = state;

            // 会社、給与体系、社員を取得前にキャッシュ化しておく
            var syncCacheResult = SyncCacheMaster(state);
            // A failed cache sync stops the load before any master is read or merged.
            if (syncCacheResult.Status == BusinessStatus.Error)
            {
                return syncCacheResult;
            }

            // 同期的に取得しておくもの
            List<IMasterLoad> synchroLoadMasterFunctions = this.GetSynchroLoadMasterFunctions(state);

            // Each sequential function is begun and immediately ended under the lock, so they
            // never overlap with each other or with the concurrent batch.
            for (int i = 0; i < synchroLoadMasterFunctions.Count; i++)
            {
                lock (m_lockObject)
                {
                    var syncLoadMaster = synchroLoadMasterFunctions[i];
                    var asyncResult = syncLoadMaster.BeginLoad(this.CallerId, state);
                    // EndLoad blocks until the load has finished and returns its BusinessResult.
                    var result = syncLoadMaster.EndLoad(asyncResult);
                    if (result.Status == BusinessStatus.Error)
                    {
                        // The first error returns at once; functions already merged stay in
                        // MasterInfo and later ones are not run.
                        return result;
                    }
                    // Merged right after its own load, so a later sequential function sees the
                    // updated containers.
                    SetMaster(syncLoadMaster, state, isPartial);
                }
            }

            // 遅延実行できる処理
            var asyncLoadMasterFunctions = this.GetAsyncLoadMasterFunctions(state);

            lock (m_lockObject)
            {
                // Every concurrent function is begun before any is ended, so their loads overlap.
                // GetAsyncLoadMasterFunctions is abstract and must return a non-null list.
                var asyncResults = this.BeginLoadMasters(asyncLoadMasterFunctions, state);
                var loadMasterResults = this.EndLoadMasters(asyncLoadMasterFunctions, asyncResults);

                // If any load failed, the first error in list order is returned and none of this
                // batch is merged.
                var loadMasterResult = this.CheckLoadMastersResult(loadMasterResults);
                if (loadMasterResult.Status == BusinessStatus.Error)
                {
                    return loadMasterResult;
                }

                // Merging happens only after the whole batch succeeded, in list order, still
                // inside the lock.
                asyncLoadMasterFunctions.ForEach(delegate(IMasterLoad func)
                {
                    SetMaster(func, state, isPartial);
                });
            }

            // 社員情報の結合
            var allFuncList = new List<IMasterLoad>();
            // Both batches are combined so the join checks below know which master types were
            // loaded in this call.
            allFuncList.AddRange(asyncLoadMasterFunctions);
            allFuncList.AddRange(synchroLoadMasterFunctions);

            // Selects every employee load of this call, current-year and Zennen alike.
            var shainInfoFunc = allFuncList.FindAll(func => func.LoadMasterType == LoadMasterType.Shain);
            bool isJoinedError = false;
            if (shainInfoFunc != null)
            {
                // Exists stops at the first function that reports a broken employee, so lists of
                // later employee functions are not linked to masters.
                isJoinedError = shainInfoFunc.Exists(delegate(IMasterLoad funcShain)
                {
                    // This is the list just loaded, not the merged ShainInfoList, so only
                    // employees fetched by this call are linked and checked.
                    var shainInfoList = (List<BEShainInformation>)funcShain.LoadedEntity;
                    if (funcShain.IsZennen)
                    {
                        shainInfoList.ForEach(shainInfo => shainInfo.SetMaster(this.MasterInfoZennen));
                    }
                    else
                    {
                        shainInfoList.ForEach(shainInfo => shainInfo.SetMaster(this.MasterInfo));
                    }

                    // SetMaster on each employee links it to the current or Zennen master set
                    // before its references are tested.
                    return shainInfoList.Exists(delegate(BEShainInformation loadedShain)
                    {
                        // Each reference is checked only if that master was loaded in the same
                        // call. For example, when Bumon and Shain were both loaded, an employee
                        // whose Shain.Bumon is still null makes the whole load fail.
                        if (allFuncList.Exists(func => func.LoadMasterType == LoadMasterType.Bumon) && loadedShain.Shain.Bumon == null)
                        {
                            return true;
                        }

                        // Employees without a ShainKoyo part are skipped by this check; only a
                        // present part with a null KoyoHoken counts.
                        if (allFuncList.Exists(func => func.LoadMasterType == LoadMasterType.KoyoHoken) && loadedShain.ShainKoyo != null && loadedShain.ShainKoyo.KoyoHoken == null)
                        {
                            return true;
                        }

                        if (allFuncList.Exists(func => func.LoadMasterType == LoadMasterType.KyuyoTaikei) && loadedShain.Shain.KyuyoTaikei == null)
                        {
                            return true;
                        }

                        // Likewise, only a present ShainShaho part with a null ShakaiHoken counts.
                        if (allFuncList.Exists(func => func.LoadMasterType == LoadMasterType.ShakaiHoken) && loadedShain.ShainShaho != null && loadedShain.ShainShaho.ShakaiHoken == null)
                        {
                            return true;
                        }

                        if (allFuncList.Exists(func => func.LoadMasterType == LoadMasterType.Sikyubi) && loadedShain.Shain.Sikyubi == null)
                        {
                            return true;
                        }

                        if (allFuncList.Exists(func => func.LoadMasterType == LoadMasterType.Yakushoku) && loadedShain.Shain.Yakushoku == null)
                        {
                            return true;
                        }

                        return false;
                    });
                });
            }

            // A broken join is reported after all merges have already been applied to the
            // containers.
            if (isJoinedError)
            {
                // The result carries only an ErrorMessage; no Status is assigned here.
                return new BusinessResult()
                {
                    ErrorMessage = "集計中にマスターデータまたは社員データが更新された可能性があります。\r\n再集計をしてください。"
                };
            }

            return new BusinessResult();
        }

        /// <summary>
        /// マスタ読込の非同期操作を開始します。
        /// </summary>
        /// <param name="functions">マスタ読込処理。</param>
        /// <param name="state">処理状態。</param>
        /// <returns>マスタ読込の操作結果。</returns>
        protected virtual IAsyncResult[] BeginLoadMasters(List<IMasterLoad> functions, LoadMasterState state)
        {
            // Slot i holds the handle for function i. EndLoadMasters relies on that pairing, so
            // both arrays must stay the same length and order.
            var asyncResults = new IAsyncResult[functions.Count];
            for (int i = 0; i < functions.Count; i++)
            {
                // All loads are started first so they can run side by side.
                asyncResults[i] = functions[i].BeginLoad(this.CallerId, state);
            }

            return asyncResults;
        }

        /// <summary>
        /// マスタ読込の非同期操作を終了して取得結果を取得します。
        /// </summary>
        /// <param name="functions">マスタ読込処理。</param>
        /// <param name="asyncResults">マスタ読込の操作結果。</param>
        /// <returns>マスタ取得結果の一覧。</returns>
        protected virtual List<BusinessResult> EndLoadMasters(List<IMasterLoad> functions, IAsyncResult[] asyncResults)
        {
            var resultList = new List<BusinessResult>();
            for (int i = 0; i < functions.Count; i++)
            {
                // Ended in list order; each EndLoad waits for its own load, so the total wait is
                // that of the slowest load.
                resultList.Add(functions[i].EndLoad(asyncResults[i]));
            }

            return resultList;
        }

        /// <summary>
        /// マスタ取得の結果エラーが含まれていないかを調査します。
        /// </summary>
        /// <param name="resultList">マスタ取得結果の一覧。</param>
        /// <returns>エラーがなければ成功結果を返します。</returns>
        protected virtual BusinessResult CheckLoadMastersResult(List<BusinessResult> resultList)
        {
            // The first error in list order is returned; an empty list or one without errors
            // yields success.
            var errorResult = resultList.Find(result => result.Status == BusinessStatus.Error);
            if (errorResult == null)
            {
                return new BusinessResult();
            }

            return errorResult;
        }

        /// <summary>
        /// 前年のキャッシュを自動作成するマスタのフラグを取得します。
        /// </summary>
        /// <param name="state">処理状態。</param>
        /// <returns>前年自動取得処理ができるマスタフラグ。</returns>
        protected virtual LoadMasterFlags GetSyncCacheZennenMasterFlags(LoadMasterState state)
        {
            // None means no Zennen cache job is added in SyncCacheMaster.
            return LoadMasterFlags.None;
        }

        /// <summary>
        /// マスタを情報を同期化（キャッシュ化）するInvoke関数一覧を取得します。
        /// </summary>
        /// <param name="state">処理状態。</param>
        /// <returns>マスタを情報を同期化（キャッシュ化）するInvoke関数一覧。</returns>
        protected abstract List<IMasterLoad> GetAsyncLoadMasterFunctions(LoadMasterState state);

        /// <summary>
        /// マスタを同期化する処理を取得します。
        /// </summary>
        /// <param name="state">処理状態。</param>
        /// <returns>マスタを同期化する処理。</returns>
        protected abstract LoadMasterFlags GetSyncCacheMasterFlags(LoadMasterState state);

        /// <summary>
        /// マスタ情報を同期化（キャッシュ化）します。
        /// </summary>
        /// <param name="state">処理状態。</param>
        /// <returns>情報を取得できた場合は成功結果を返します。</returns>
        protected BusinessResult SyncCacheMaster(LoadMasterState state)
        {
            // One sync function is created per flag the subclass returns for this state, all bound
            // to CallerId.
            var funcList = PayClTool.CreateSyncCacheFunctions(this.GetSyncCacheMasterFlags(state), this.CallerId);

            // 前年のキャッシュ自動作成
            LoadMasterFlags flagsZennen = this.GetSyncCacheZennenMasterFlags(state);
            // Zennen caches are synced only when the subclass returns at least one flag.
            if (flagsZennen != LoadMasterFlags.None)
            {
                // Inserted at index 0 so the Zennen sync is started first. All jobs are started
                // before any is awaited.
                funcList.Insert(0, delegate()
                {
                    return CPPayDataAreaFactory.Create().SynchronizeZennenCaches(this.CallerId, flagsZennen);
                });
            }

            // The lock keeps this sync from overlapping a merge phase of another LoadMasters call
            // on the same controller.
            lock (m_lockObject)
            {
                // Every job is started before any is ended, so the cache syncs run concurrently.
                var asyncResults = this.BeginSyncCacheMaster(funcList);
                var resultList = this.EndSyncCacheMaster(funcList, asyncResults);

                // The first failing job in list order is returned; the Zennen job, when present,
                // is checked first.
                var loadMasterResult = this.CheckLoadMastersResult(resultList);
                if (loadMasterResult.Status == BusinessStatus.Error)
                {
                    return loadMasterResult;
                }
            }

            return new BusinessResult();
        }

        /// <summary>
        /// マスタを情報を同期化（キャッシュ化）する非同期処理を開始します。
        /// </summary>
        /// <param name="funcList">マスタを情報を同期化（キャッシュ化）するInvoke関数一覧。</param>
        /// <returns>マスタ読込の操作結果。</returns>
        protected virtual IAsyncResult[] BeginSyncCacheMaster(List<Func<BusinessResult>> funcList)
        {
            var asyncResults = new IAsyncResult[funcList.Count];
            for (int i = 0; i < funcList.Count; i++)
            {
                // Delegate BeginInvoke queues the function on the thread pool with no callback or
                // state; the handle is kept for EndInvoke.
                asyncResults[i] = funcList[i].BeginInvoke(null, null);
            }

            return asyncResults;
        }

        /// <summary>
        /// 同期化（キャッシュ化）の非同期操作を終了して取得結果を取得します。
        /// </summary>
        /// <param name="funcList">マスタを情報を同期化（キャッシュ化）するInvoke関数一覧。</param>
        /// <param name="asyncResults">マスタ読込の操作結果。</param>
        /// <returns>マスタ取得結果の一覧。</returns>
        protected virtual List<BusinessResult> EndSyncCacheMaster(List<Func<BusinessResult>> funcList, IAsyncResult[] asyncResults)
        {
            var resultList = new List<BusinessResult>();
            for (int i = 0; i < funcList.Count; i++)
            {
                // EndInvoke waits for the function and rethrows any exception it raised, so one
                // throwing job ends the whole sync with that exception.
                resultList.Add(funcList[i].EndInvoke(asyncResults[i]));
            }

            return resultList;
        }

        /// <summary>
        /// マスタを情報を同期化（キャッシュ化）の結果エラーが含まれていないかを調査します。
        /// </summary>
        /// <param name="resultList">マスタ取得結果の一覧。</param>
        /// <returns>エラーがなければ成功結果を返します。</returns>
        protected virtual BusinessResult CheckSyncCacheMastersResult(List<BusinessResult> resultList)
        {
            // Same first-error rule as CheckLoadMastersResult: an empty list or one without errors
            // yields success.
            var errorResult = resultList.Find(result => result.Status == BusinessStatus.Error);
            if (errorResult == null)
            {
                return new BusinessResult();
            }

            return errorResult;
        }

        /// <summary>
        /// マスタ取得時の条件を変更を促すイベントを発生させます。
        /// </summary>
        /// <param name="sender">イベント発生者。</param>
        /// <param name="e">イベント情報。</param>
        protected virtual void Func_DemandCondition(object sender, DemandConditionEventArgs e)
        {
        }

        /// <summary>
        /// マスタ取得処理を取得します。
        /// </summary>
        /// <param name="flags">フラグ値。</param>
        /// <param name="flagsZennen">前年フラグ値。</param>
        /// <returns>マスタ取得処理一覧。</returns>
        protected virtual List<IMasterLoad> GetLoadMasterFunctions(LoadMasterFlags flags, LoadMasterFlags flagsZennen)
        {
            // Functions are added in a fixed order, current-year flags first and Zennen flags
            // last; LoadMasters starts and merges them in this order. Most are wired to
            // Func_DemandCondition, but the TsukinhiHikazei, Yubin and YukyuFuyoName functions and
            // the Zennen Kaisha function are not.
            var functions = new List<IMasterLoad>();
            // エリアユーザ
            if ((flags & LoadMasterFlags.AreaUser) != 0)
            {
                // The area-user load receives IsRetrieveAllAreaUsers and the logged-on user id
                // from ClientInfo.CallReceiver.
                var masterLoad = new AreaUserLoadFunction(this.IsRetrieveAllAreaUsers, this.ClientInfo.CallReceiver.LogOnUserId);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 銀行口座情報
            if ((flags & LoadMasterFlags.BankAccount) != 0)
            {
                var masterLoad = new BankAccountInformationLoadFunction();
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 部門
            if ((flags & LoadMasterFlags.Bumon) != 0)
            {
                // IsRetrieveBumonChildren, true unless a subclass changes it, is passed through to
                // the department load.
                var masterLoad = new BumonLoadFunction(this.IsRetrieveBumonChildren);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 補給情報
            if ((flags & LoadMasterFlags.Hokyu) != 0)
            {
                var masterLoad = new HokyuLoadFunction();
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 項目パターン
            if ((flags & LoadMasterFlags.KoumokuPtn) != 0)
            {
                var masterLoad = new KoumokuPtnLoadFunction();
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 雇用保険
            if ((flags & LoadMasterFlags.KoyoHoken) != 0)
            {
                var masterLoad = new KoyoHokenLoadFunction();
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 区分目的
            if ((flags & LoadMasterFlags.KubunMokuteki) != 0)
            {
                var masterLoad = new KubunMokutekiLoadFunction();
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 給与体系
            if ((flags & LoadMasterFlags.KyuyoTaikei) != 0)
            {
                // The current MasterInfo.KyuyoTaikeiList is passed in and may still be null before
                // the first load of this master.
                var masterLoad = new KyuyoTaikeiLoadFunction(this.KyuyoTaikeiAcquireFlags, false, this.IsRetrieveKyuyotaikeiMinimize, this.MasterInfo.KyuyoTaikeiList);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 納付情報
            if ((flags & LoadMasterFlags.Noufu) != 0)
            {
                var masterLoad = new NoufuLoadFunction();
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 社員
            if ((flags & LoadMasterFlags.ShainInformation) != 0)
            {
                // The same flags that SetMaster later reads when merging, so what is fetched
                // matches what is copied, provided they are unchanged in between.
                var masterLoad = new ShainLoadFunction(this.ShainAcquireTypeFlags, this.ShainReferAcquireTypeFlags);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 社会保険情報
            if ((flags & LoadMasterFlags.ShakaiHoken) != 0)
            {
                // The ShakaiHokenAcquireFlags property, All by default, is passed in.
                ShakaiHokenLoadFunction masterLoad = new ShakaiHokenLoadFunction(this.ShakaiHokenAcquireFlags);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 集約情報
            if ((flags & LoadMasterFlags.Shuyaku) != 0)
            {
                var masterLoad = new ShuyakuLoadFunction();
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 支給日
            if ((flags & LoadMasterFlags.Sikyubi) != 0)
            {
                // The current-year support-date load is built with false; the Zennen variant below
                // passes true.
                var masterLoad = new SikyubiLoadFunction(false);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 通勤費非課税
            if ((flags & LoadMasterFlags.TsukinhiHikazei) != 0)
            {
                // No DemandCondition handler is attached to this load.
                var masterLoad = new TsukinhiHikazeiLoadFunction();
                functions.Add(masterLoad);
            }

            // 役職
            if ((flags & LoadMasterFlags.Yakushoku) != 0)
            {
                var masterLoad = new YakushokuLoadFunction();
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 郵便番号
            if ((flags & LoadMasterFlags.Yubin) != 0)
            {
                // No DemandCondition handler here either; the loaded entity is a single BEYubin.
                var masterLoad = new YubinLoadFunction();
                functions.Add(masterLoad);
            }

            // 有休付与名称
            if ((flags & LoadMasterFlags.YukyuFuyoName) != 0)
            {
                var masterLoad = new YukyuFuyoNameLoadFunction();
                functions.Add(masterLoad);
            }

            // 会社（前年）
            if ((flagsZennen & LoadMasterFlags.Kaisha) != 0)
            {
                // Only a Zennen company can be requested here. The current-year company comes from
                // LoadKaishaMaster, and the Kaisha bit in flags is ignored.
                var masterLoad = new KaishaLoadFunction(true);
                functions.Add(masterLoad);
            }

            // 給与体系（前年）
            if ((flagsZennen & LoadMasterFlags.KyuyoTaikei) != 0)
            {
                // Uses the Zennen acquire flags and MasterInfoZennen.KyuyoTaikeiList with the
                // trailing true.
                var masterLoad = new KyuyoTaikeiLoadFunction(this.KyuyoTaikeiAcquireFlagsZennen, true, this.IsRetrieveKyuyotaikeiMinimize, this.MasterInfoZennen.KyuyoTaikeiList);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 支給日（前年）
            if ((flagsZennen & LoadMasterFlags.Sikyubi) != 0)
            {
                var masterLoad = new SikyubiLoadFunction(true);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 社員（前年）
            if ((flagsZennen & LoadMasterFlags.ShainInformation) != 0)
            {
                // The Zennen employee load uses the Zennen acquire and refer flags, the same ones
                // SetMaster reads for IsZennen loads.
                var masterLoad = new ShainLoadFunction(this.ShainAcquireTypeFlagsZennen, this.ShainReferAcquireTypeFlagsZennen, true);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // 部門（前年）
            if ((flagsZennen & LoadMasterFlags.Bumon) != 0)
            {
                var masterLoad = new BumonLoadFunction(this.IsRetrieveBumonChildren, true);
                masterLoad.DemandCondition += new EventHandler<DemandConditionEventArgs>(Func_DemandCondition);
                functions.Add(masterLoad);
            }

            // An empty list is returned when no flag in either argument matches.
            return functions;
        }
        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// Public entry point of the dispose pattern; the protected overload does the work.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed after disposal.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The m_Disposed flag makes repeat calls no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // 既に解放済みの場合は、2重解放を回避するために何もしない
            if (this.m_Disposed)
            {
                return;
            }

            // Integration resources are released only on an explicit Dispose call, not from a
            // finalizer path.
            if (disposing)
            {
                // 自動連動のコントローラのリソースを解放
                var controller = (this as IJkAutoIntegrationPayController)?.JkAutoIntegrationController;
                if (controller != null)
                {
                    // Shutdown is called before Dispose on the integration controller.
                    controller.Shutdown();
                    controller.Dispose();
                }
            }

            // The flag is set even when disposing is false, so a later explicit Dispose will not
            // release the integration controller.
            this.m_Disposed = true;
        }
        #endregion

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Polls every 100 ms until m_WorkerThreadWaitingSpan seconds have passed; with 3
                // that is about 30 sleeps, and with 0 the loop body never runs.
                DateTime start = DateTime.Now;
                // The span is read on every pass, so it is fixed only once LoadAsyncSetting has
                // run, before Load starts the worker.
                while ((DateTime.Now - start).TotalSeconds < this.m_WorkerThreadWaitingSpan)
                {
                    System.Threading.Thread.Sleep(100);
                }

                // メインフォームに反映されていないマスタを読込んで反映する
                var result = LoadMasters(LoadMasterState.Sync, false);
                if (result.Status == BusinessStatus.Error)
                {
                    e.Result = result;
                    return;
                }

                // Success is stored before waiting, so the completion handler still gets a result
                // if the form closes during the wait.
                e.Result = new BusinessResult();

                // メインフォーム表示待ち
                while (!this.m_IsMainFormShown)
                {
                    // Once the form has closed, Shown can no longer fire, so the wait ends to let
                    // the worker finish.
                    if (this.IsMainFormClosed)
                    {
                        // Shownイベントが永遠に発生しない
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                // After the form has closed, exceptions are dropped. Otherwise the rethrow ends
                // DoWork and the BackgroundWorker passes the exception to RunWorkerCompleted as
                // e.Error.
                if (!this.IsMainFormClosed)
                {
                    throw ex;
                }
            }
        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker exception is rethrown on the completion thread, before the closed-form
            // check below.
            if (e.Error != null)
            {
                throw e.Error;
            }
            // With the form already closed, neither errors nor the loaded masters are reported.
            if (this.IsMainFormClosed)
            {
                return;
            }

            // DoWork sets e.Result to a BusinessResult on every path that reaches this point
            // without e.Error.
            var result = e.Result as BusinessResult;
            if (result.Status == BusinessStatus.Error)
            {
                // A load error is shown, then the main form is closed, which ends the startup.
                TormetoBusinessErrorBox.Show(this.MainForm, result, Caption);
                this.MainForm.Close();
                return;
            }

            // Mainフォームコントロールの変更するため、UIスレッドで実行する
            if (!this.OnMasterLoaded())
            {
                // OnMasterLoaded has already notified the user; this only closes the form.
                this.MainForm.Close();

                // 読込の失敗通知は、OnMasterLoadedでする
                return;
            }

            // Async状態の通知
            var mainForm = (this.MainForm as IAsyncMasterLoadMainForm);
            // The form must implement IAsyncMasterLoadMainForm, as in Load; its waiting state ends
            // and the cursor is reset before the after-startup work.
            mainForm.ChangeAsyncWaitState(false);
            this.MainForm.Cursor = Cursors.Default;

            // 後処理
            mainForm.DoAfterStartupProcess();
        }

        /// <summary>
        /// 非同期でマスタ更新が完了したときに発生します。
        /// </summary>
        /// <returns>
        /// 正常時は <c>true</c> 異常時は、<c>false</c>。
        /// 異常（<c>false</c>）を返すと、<see cref="BackgroundWorker_RunWorkerCompleted"/> メソッドでメインフォームがCloseメソッドで終了します。
        /// </returns>
        protected virtual bool OnMasterLoaded()
        {
            // The base accepts every load; overrides run on the completion thread and can update
            // the form's controls or return false to close it.
            return true;
        }

        protected void MainForm_Closed(object sender, FormClosedEventArgs e)
        {
            // Read by the worker wait loop, the completion handler and ThrowException.
            this.IsMainFormClosed = true;
        }

        /// <summary>
        /// Created in the constructor and started only from Load.
        /// </summary>
        BackgroundWorker m_BackgroundWorker;
        /// <summary>
        /// Set only by MainForm_Shown; DoWork waits on it.
        /// </summary>
        private bool m_IsMainFormShown;
        /// <summary>
        /// True until LoadAsyncSetting reads the profile, so IsAsyncMasterLoad follows the subclass
        /// request alone before then.
        /// </summary>
        private bool m_IsAsyncMasterLoadSetting = true;

        private void MainForm_Shown(object sender, EventArgs e)
        {
            this.m_IsMainFormShown = true;

            // Covers a subclass that requested async loading while the profile switched it off.
            // The masters were then loaded inline in Load, so the after-startup work the
            // completion handler would have run is done here. When both are true,
            // RunWorkerCompleted does it instead.
            if (this.m_IsAsyncMasterLoad && !this.IsAsyncMasterLoad)
            {
                // Brings the form to the front before DoAfterStartupProcess; the form must
                // implement IAsyncMasterLoadMainForm here as well.
                this.MainForm.WakeupAndForeground();
                (this.MainForm as IAsyncMasterLoadMainForm).DoAfterStartupProcess();
            }
        }

        /// <summary>
        /// Seconds to wait in DoWork; set by LoadAsyncSetting from the profile.
        /// </summary>
        int m_WorkerThreadWaitingSpan = 0;

        protected void ThrowException(Exception ex)
        {
            // A null exception is ignored.
            if (ex == null) return;

            // The throw only happens while the form is open; after it closes the exception is
            // dropped.
            Action funcException = delegate()
            {
                if (!this.IsMainFormClosed)
                {
                    throw ex;
                }
            };

            // From a non-UI thread the throw is queued on the form's thread with BeginInvoke, so
            // it surfaces there and not in the caller. On the UI thread it is thrown at once.
            if (MainForm.InvokeRequired)
            {
                MainForm.BeginInvoke(funcException);
            }
            else
            {
                funcException.Invoke();
            }
        }
    }
}
