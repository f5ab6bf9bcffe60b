/*
 * Loads the master and employee data a payroll output screen needs, either inline during Load or
 * on a BackgroundWorker, and then hands control back to the main form. Each master type has a
 * CachedList whose Retrieve handler queries a ClientProxy factory, asking either for rows updated
 * since the last cached time or, when the type's bit is in the full-sync flags, for everything.
 * LoadMasters runs the phases in order: server cache refresh, sequential syncs, a parallel batch,
 * copying into MasterInfo, then linking employees. Output helpers cover logging, destinations,
 * confirmation and payment-round headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.UITools;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using TORMETO.Pay.ClCommon;
using TORMETO.OutputTools;
using TORMETO.ClientTemplates.OutputClients;

namespace TORMETO.Pay.ClTools
{
  /// <summary>
  /// Implements IComponent by hand (Site and Disposed) so the controller can be added to a
  /// container. The constructor subscribes to the main form's FormClosed and Shown events, and the
  /// asynchronous load relies on both to know when to stop waiting. Subclasses pick the master
  /// types through the abstract flag methods.
  /// </summary>
  public abstract class PayOutputControllerBase : OutputController, IComponent, IDisposable
  {
    /// <summary>
    /// Acquire flags copied into the KyuyoTaikei and employee query conditions when their handlers
    /// run; the Zennen twins feed the prior-year handlers. Each keeps its enum default until a
    /// subclass sets the matching property.
    /// </summary>
    private KyuyoTaikeiAcquireFlags m_KyuyoTaikeiAcquireFlags;
    private KyuyoTaikeiAcquireFlags m_KyuyoTaikeiAcquireFlagsZennen;
    private ShainAcquireType m_ShainAcquireTypeFlags;
    private ShainAcquireType m_ShainAcquireTypeFlagsZennen;
    private ShainReferAcquireType m_ShainReferAcquireTypeFlags;
    private ShainReferAcquireType m_ShainReferAcquireTypeFlagsZennen;
    private ShainShiharaiAcquireType m_ShainShiharaiAcquireTypeFlags;
    private ShainShiharaiAcquireType m_ShainShiharaiAcquireTypeFlagsZennen;
    /// <summary>
    /// Bit sets of master types that are fetched whole instead of incrementally. A bit here makes
    /// the matching Retrieve handler drop the update-time filter and write its result straight into
    /// MasterInfo or MasterInfoZennen, and makes SetCachedListToList skip copying that type from
    /// its cached list.
    /// </summary>
    private LoadMasterFlags m_FullSyncMasterFlags;
    private LoadMasterFlags m_FullSyncMasterZennenFlags;
    /// <summary>
    /// Runs LoadMasters off the UI thread when IsAsyncMasterLoad is true; Load starts it and
    /// RunWorkerCompleted finishes the startup.
    /// </summary>
    private BackgroundWorker m_BackgroundWorker;
    /// <summary>
    /// Raw value set by subclasses through the IsAsyncMasterLoad setter. MainForm_Shown reads it
    /// directly to spot a subclass that asked for async loading while the profile setting turned it
    /// off.
    /// </summary>
    private bool m_IsAsyncMasterLoad;
    /// <summary>
    /// Set by MainForm_Shown and polled by the worker, which keeps waiting after loading until the
    /// form has been shown or closed.
    /// </summary>
    private bool m_IsMainFormShown;
    /// <summary>
    /// Seconds the worker idles before loading masters, read from the profile by LoadAsyncSetting.
    /// Zero or a negative value skips the wait entirely.
    /// </summary>
    private int m_WorkerThreadWaitingSpan;

    /// <summary>
    /// Shared by LoadMasters and SyncCacheMaster so that sync phases started from the worker and
    /// from the UI thread do not run their cache syncs at the same time.
    /// </summary>
    private object m_lockObject = new object();
    /// <summary>
    /// Starts as All and is sent as AcquireType by both the current-year and the prior-year
    /// ShakaiHoken handlers.
    /// </summary>
    private ShakaiHokenAcquireFlags m_ShakaiHokenAcquireFlags = ShakaiHokenAcquireFlags.All;
    /// <summary>
    /// One cached list per master type. Each is wired to its Retrieve handler in the constructor
    /// and given its sort comparison in Load; the Zennen lists hold the prior-year data.
    /// </summary>
    private CachedList<BEKaisha> m_KaishaCachedList = new CachedList<BEKaisha>();
    private CachedList<BECommonAreaUser> m_AreaUserCachedList = new CachedList<BECommonAreaUser>();
    private CachedList<BEBumon> m_BumonCachedList = new CachedList<BEBumon>();
    private CachedList<BEHokyu> m_HokyuCachedList = new CachedList<BEHokyu>();
    private CachedList<BEKoumokuPtn> m_KoumokuPtnCachedList = new CachedList<BEKoumokuPtn>();
    private CachedList<BEKoyoHoken> m_KoyoHokenCachedList = new CachedList<BEKoyoHoken>();
    private CachedList<BEKubunMokuteki> m_KubunMokutekiCachedList = new CachedList<BEKubunMokuteki>();
    private CachedList<BEKyuyoTaikei> m_KyuyoTaikeiCachedList = new CachedList<BEKyuyoTaikei>();
    private CachedList<BENoufu> m_NoufuCachedList = new CachedList<BENoufu>();
    private CachedList<BEShainInformation> m_ShainInformationCachedList = new CachedList<BEShainInformation>();
    private CachedList<BEShainInformation> m_ShainInformationCachedListZennen = new CachedList<BEShainInformation>();
    private CachedList<BEShakaiHoken> m_ShakaiHokenCachedList = new CachedList<BEShakaiHoken>();
    private CachedList<BEShuyaku> m_ShuyakuCachedList = new CachedList<BEShuyaku>();
    private CachedList<BESikyubi> m_SikyubiCachedList = new CachedList<BESikyubi>();
    private CachedList<BETsukinhiHikazei> m_TsukinhiHikazeiCachedList = new CachedList<BETsukinhiHikazei>();
    private CachedList<BEYakushoku> m_YakushokuCachedList = new CachedList<BEYakushoku>();
    private CachedList<BEYubin> m_YubinCachedList = new CachedList<BEYubin>();
    private CachedList<BEYukyuFuyoName> m_YukyuFuyoNameCachedList = new CachedList<BEYukyuFuyoName>();
    private CachedList<BEKaisha> m_KaishaCachedListZennen = new CachedList<BEKaisha>();
    private CachedList<BEKyuyoTaikei> m_KyuyoTaikeiCachedListZennen = new CachedList<BEKyuyoTaikei>();
    private CachedList<BESikyubi> m_SikyubiCachedListZennen = new CachedList<BESikyubi>();
    private CachedList<BEBumon> m_BumonCachedListZennen = new CachedList<BEBumon>();
    private CachedList<BEKubunMokuteki> m_KubunMokutekiCachedListZennen = new CachedList<BEKubunMokuteki>();
    private CachedList<BEYakushoku> m_YakushokuCachedListZennen = new CachedList<BEYakushoku>();
    private CachedList<BEKoyoHoken> m_KoyoHokenCachedListZennen = new CachedList<BEKoyoHoken>();
    private CachedList<BEShakaiHoken> m_ShakaiHokenCachedListZennen = new CachedList<BEShakaiHoken>();
    private CachedList<BEBankAccount> m_BankAccountCachedList = new CachedList<BEBankAccount>();
    private CachedList<BEBank> m_BankCachedList = new CachedList<BEBank>();
    private CachedList<BEBankBranch> m_BankBranchCachedList = new CachedList<BEBankBranch>();
    /// <summary>
    /// Filled only by the bank Retrieve handlers when a bank-related bit is in FullSyncMasterFlags.
    /// SetCachedListToList then merges exactly the rows fetched in this load instead of the cached
    /// list's items.
    /// </summary>
    private List<BEBankAccount> m_BankAccountList = new List<BEBankAccount>();
    private List<BEBank> m_BankList = new List<BEBank>();
    private List<BEBankBranch> m_BankBranchList = new List<BEBankBranch>();
    /// <summary>
    /// Stays true until LoadAsyncSetting reads the profile, so before Load runs IsAsyncMasterLoad
    /// reports the subclass's raw value.
    /// </summary>
    private bool m_IsAsyncMasterLoadSetting = true;

    /// <summary>
    /// Raised from Dispose(true) before the base class disposes, so an owning container can drop
    /// this component.
    /// </summary>
    public event EventHandler Disposed;

    /// <summary>
    /// メインフォームとコンテナーを指定して初期化します。
    /// </summary>
    /// <param name="mainForm">メインフォーム。</param>
    /// <param name="container">このコンポーネントを追加するコンテナー。</param>
    protected PayOutputControllerBase(IOutputMainForm mainForm, IContainer container)
      : base(mainForm)
    {
      // A null container is accepted; the controller is then simply not added to any container.
      if (container != null)
        container.Add(this);

      this.IsLoadedSettings = false;
      this.IsRetrieveAllAreaUsers = false;
      this.IsRetrieveBumonChildren = true;
      this.MasterInfo = new BEMasterInformation();
      this.ShainInfoList = new List<BEShainInformation>();
      this.MasterInfoZennen = new BEMasterInformation();
      this.ShainInfoListZennen = new List<BEShainInformation>();
      this.MergeTaikeiSikyubiId = false;
      this.IsMainFormClosed = false;

      // Each Retrieve handler runs when its cached list syncs. The handlers are virtual, so a
      // subclass can change a query while keeping this wiring.
      this.m_KaishaCachedList.Retrieve += this.Kaisha_Retrieve;
      this.m_YubinCachedList.Retrieve += this.Yubin_Retrieve;
      this.m_AreaUserCachedList.Retrieve += this.AreaUser_Retrieve;
      this.m_BankAccountCachedList.Retrieve += this.BankAccount_Retrieve;
      this.m_BankCachedList.Retrieve += this.Bank_Retrieve;
      this.m_BankBranchCachedList.Retrieve += this.BankBranch_Retrieve;
      this.m_BumonCachedList.Retrieve += this.Bumon_Retrieve;
      this.m_BumonCachedListZennen.Retrieve += this.BumonZennen_Retrieve;
      this.m_HokyuCachedList.Retrieve += this.Hokyu_Retrieve;
      this.m_KoumokuPtnCachedList.Retrieve += this.KoumokuPtn_Retrieve;
      this.m_KoyoHokenCachedList.Retrieve += this.KoyoHoken_Retrieve;
      this.m_KubunMokutekiCachedList.Retrieve += this.KubunMokuteki_Retrieve;
      this.m_KyuyoTaikeiCachedList.Retrieve += this.KyuyoTaikei_Retrieve;
      this.m_NoufuCachedList.Retrieve += this.Noufu_Retrieve;
      this.m_ShainInformationCachedList.Retrieve += this.ShainInformation_Retrieve;
      this.m_ShakaiHokenCachedList.Retrieve += this.ShakaiHoken_Retrieve;
      this.m_ShuyakuCachedList.Retrieve += this.Shuyaku_Retrieve;
      this.m_SikyubiCachedList.Retrieve += this.Sikyubi_Retrieve;
      this.m_TsukinhiHikazeiCachedList.Retrieve += this.TsukinhiHikazei_Retrieve;
      this.m_YakushokuCachedList.Retrieve += this.Yakushoku_Retrieve;
      this.m_KaishaCachedListZennen.Retrieve += this.KaishaZennen_Retrieve;
      this.m_KyuyoTaikeiCachedListZennen.Retrieve += this.KyuyoTaikeiZennen_Retrieve;
      this.m_SikyubiCachedListZennen.Retrieve += this.SikyubiZennen_Retrieve;
      this.m_ShainInformationCachedListZennen.Retrieve += this.ShainInformationZennen_Retrieve;
      this.m_KubunMokutekiCachedListZennen.Retrieve += this.KubunMokutekiZennen_Retrieve;
      this.m_YakushokuCachedListZennen.Retrieve += this.YakushokuZennen_Retrieve;
      this.m_KoyoHokenCachedListZennen.Retrieve += this.KoyoHokenZennen_Retrieve;
      this.m_ShakaiHokenCachedListZennen.Retrieve += this.ShakaiHokenZennen_Retrieve;
      this.m_YukyuFuyoNameCachedList.Retrieve += this.YukyuFuyoName_Retrieve;

      // Created once per controller. Load starts it, and BackgroundWorker throws
      // InvalidOperationException if RunWorkerAsync is called again while it is still busy.
      this.m_BackgroundWorker = new BackgroundWorker();
      this.m_BackgroundWorker.WorkerReportsProgress = true;
      this.m_BackgroundWorker.WorkerSupportsCancellation = true;
      this.m_BackgroundWorker.DoWork += this.BackgroundWorker_DoWork;
      this.m_BackgroundWorker.RunWorkerCompleted += this.BackgroundWorker_RunWorkerCompleted;

      // MainForm must be a Form: otherwise the as-cast yields null and the subscriptions below
      // throw. FormClosed and Shown set the flags that the worker polls.
      Form form = base.MainForm as Form;
      form.FormClosed += this.MainForm_Closed;
      form.Shown += this.MainForm_Shown;
    }

    #region Dispose

    /// <summary>
    /// Hides the base Dispose, so callers holding this type run Dispose(true) and suppress
    /// finalization.
    /// </summary>
    public new void Dispose()
    {
      Dispose(true); GC.SuppressFinalize(this);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Listeners are told before the base class releases its resources.
        if (this.Disposed != null) this.Disposed(this, EventArgs.Empty);
        base.Dispose(disposing);
      }
    }

    #endregion

    #region IComponent メンバ

    /// <summary>
    /// Set by the container when the component is sited; nothing in this class reads it.
    /// </summary>
    public ISite Site { get; set; }

    #endregion

    #region 設定ファイル

    /// <summary>
    /// 設定保存ファイルが読み込まれているかどうかを示す値を取得するプロパティです。
    /// </summary>
    protected bool IsLoadedSettings { get; private set; }

    /// <summary>
    /// 設定保存ファイルを読み込みます。
    /// </summary>
    protected virtual void LoadSettings()
    {
      // Only marks the settings as loaded. Overrides read their own values, and those that call
      // this base get the flag set.
      this.IsLoadedSettings = true;
    }

    /// <summary>
    /// 非同期マスター読込の設定を読み込みます。
    /// </summary>
    public void LoadAsyncSetting()
    {
      // Reads the PayCommon section of the common profile for this application id. AsyncLoadMaster
      // gates IsAsyncMasterLoad, and WorkerThreadWaitingSpan becomes the worker's delay in
      // seconds; Load calls this before it decides whether to go asynchronous.
      using (var profile = ProfileSettings.CreateCommonProfile(this.ClientInfo.AppId))
      {
        this.m_IsAsyncMasterLoadSetting = profile.Sections["PayCommon"].Entries["AsyncLoadMaster"].GetBool(true);
        this.m_WorkerThreadWaitingSpan = profile.Sections["PayCommon"].Entries["WorkerThreadWaitingSpan"].GetInt(0);
      }
    }

    /// <summary>
    /// 設定保存ファイルを書き込みます。
    /// </summary>
    protected virtual void SaveSettings()
    { }

    #endregion

    /// <summary>
    /// 出力先を取得します。
    /// </summary>
    /// <param name="outputMethodType">出力対象の種類。</param>
    /// <param name="iOutputEngine">BasePrintableデータの要素を参照し、出力先の情報を保持しているOutputEngineデータ</param>
    /// <returns>出力先</returns>
    protected string GetOutputDestination(OutputMethodType outputMethodType, TORMETO.OutputTools.IOutputEngine iOutputEngine)
    {
      // File outputs take the path from the engine's document header, and printer outputs take the
      // printer name. The printer case depends on enum order: any value from Printer up to, but
      // not including, PDF counts as a printer, and the engine must then be an OutputEngine for
      // the cast. Anything else throws TormetoArgumentException.
      switch (outputMethodType)
      {
        case OutputMethodType.PDF:
        case OutputMethodType.Excel:
        case OutputMethodType.Text:
          return iOutputEngine.DocumentHeader.FilePath;
        default:
          if (outputMethodType >= OutputMethodType.Printer && outputMethodType < OutputMethodType.PDF)
            return ((OutputEngine)iOutputEngine).PrintSettings.PrinterName;
          throw new TormetoArgumentException();
      }
    }

    /// <summary>
    /// プレビュー画面のDoClickで実行される処理を生成して返します。
    /// </summary>
    /// <param name="condition">確認ダイアログや帳票に出力する処理名称</param>
    /// <returns>プレビュー画面のDoClickで実行される処理</returns>
    protected Action GetPrintFromPreview(LogCondition condition)
    {
      // The delegate runs later, when the preview's print action fires, so the printer name is
      // read from the print settings dialog at that moment. Cloning leaves the caller's condition
      // unchanged while the copy is switched to Printer.
      return delegate
        {
          LogCondition cloneCondition = (LogCondition)condition.Clone();
          cloneCondition.OutputMethodType = OutputMethodType.Printer;
          cloneCondition.OutputDestination = base.PrintSettingsDialog.PrintCondition.PrinterName;
          BEOperationLog log = PayOperationLog.CreateOutputLog(cloneCondition);
          this.WriteOperationLog(log);
        };
    }

    /// <summary>
    /// Builds the log entry from the condition and routes it through the virtual overload, so an
    /// override of that overload sees every log.
    /// </summary>
    protected void WriteOperationLog(LogCondition condition)
    {
      BEOperationLog log = PayOperationLog.CreateOutputLog(condition);
      this.WriteOperationLog(log);
    }

    /// <summary>
    /// Virtual hook for where logs go; the default writes under this controller's CallerId.
    /// </summary>
    protected virtual void WriteOperationLog(BEOperationLog operationLog)
    {
      PayOperationLog.Write(this.CallerId, operationLog);
    }

    /// <summary>
    /// 処理名を取得します。取得した値は、多くの場合、メッセージ文字列の内容に用いられます。
    /// </summary>
    public string Caption
    {
      get
      {
        // Falls back to a fixed placeholder when the client info has no caption, so message boxes
        // get a non-empty title.
        if (!String.IsNullOrEmpty(this.ClientInfo.Caption))
          return this.ClientInfo.Caption;
        return "（ダミー処理名）";
      }
    }

    /// <summary>
    /// 全てのユーザーのデータ領域ユーザー情報を取得するかどうかを示す値を取得、
    /// または設定します。デフォルトはfalseです。
    /// </summary>
    protected bool IsRetrieveAllAreaUsers { get; set; }

    /// <summary>
    /// 部門のデータストアに部門の子孫を取得する場合、true を指定します。
    /// </summary>
    protected bool IsRetrieveBumonChildren { get; set; }

    /// <summary>
    /// 給与体系情報の取得フラグ。
    /// </summary>
    protected KyuyoTaikeiAcquireFlags KyuyoTaikeiAcquireFlags
    {
      get { return this.m_KyuyoTaikeiAcquireFlags; }
      set { this.m_KyuyoTaikeiAcquireFlags = value; }
    }

    /// <summary>
    /// 給与体系情報の取得フラグ。
    /// </summary>
    protected KyuyoTaikeiAcquireFlags KyuyoTaikeiAcquireFlagsZennen
    {
      get { return this.m_KyuyoTaikeiAcquireFlagsZennen; }
      set { this.m_KyuyoTaikeiAcquireFlagsZennen = value; }
    }

    /// <summary>
    /// 社員の取得フラグを取得、または設定します。
    /// </summary>
    protected ShainAcquireType ShainAcquireTypeFlags
    {
      get { return this.m_ShainAcquireTypeFlags; }
      set { this.m_ShainAcquireTypeFlags = value; }
    }

    /// <summary>
    /// 社員の取得フラグを取得、または設定します。
    /// </summary>
    protected ShainAcquireType ShainAcquireTypeFlagsZennen
    {
      get { return this.m_ShainAcquireTypeFlagsZennen; }
      set { this.m_ShainAcquireTypeFlagsZennen = value; }
    }

    /// <summary>
    /// 社員参照取得フラグ
    /// </summary>
    protected ShainReferAcquireType ShainReferAcquireTypeFlags
    {
      get { return this.m_ShainReferAcquireTypeFlags; }
      set { this.m_ShainReferAcquireTypeFlags = value; }
    }

    /// <summary>
    /// 社員参照取得フラグ
    /// </summary>
    protected ShainReferAcquireType ShainReferAcquireTypeFlagsZennen
    {
      get { return this.m_ShainReferAcquireTypeFlagsZennen; }
      set { this.m_ShainReferAcquireTypeFlagsZennen = value; }
    }

    /// <summary>
    /// 社員支払取得フラグ
    /// </summary>
    protected ShainShiharaiAcquireType ShainShiharaiAcquireTypeFlags
    {
      get { return this.m_ShainShiharaiAcquireTypeFlags; }
      set { this.m_ShainShiharaiAcquireTypeFlags = value; }
    }

    /// <summary>
    /// 社員支払取得フラグ
    /// </summary>
    protected ShainShiharaiAcquireType ShainShiharaiAcquireTypeFlagsZennen
    {
      get { return this.m_ShainShiharaiAcquireTypeFlagsZennen; }
      set { this.m_ShainShiharaiAcquireTypeFlagsZennen = value; }
    }

    /// <summary>
    /// Master情報。
    /// </summary>
    protected BEMasterInformation MasterInfo { get; private set; }

    /// <summary>
    /// 社員Master情報リスト。
    /// </summary>
    protected List<BEShainInformation> ShainInfoList { get; private set; }

    /// <summary>
    /// Master情報。
    /// </summary>
    protected BEMasterInformation MasterInfoZennen { get; private set; }

    /// <summary>
    /// 社員Master情報リスト。
    /// </summary>
    protected List<BEShainInformation> ShainInfoListZennen { get; private set; }

    /// <summary>
    /// 全同期するマスター情報の取得フラグ
    /// </summary>
    protected LoadMasterFlags FullSyncMasterFlags
    {
      get { return this.m_FullSyncMasterFlags; }
      set { this.m_FullSyncMasterFlags = value; }
    }

    /// <summary>
    /// 全同期するマスター情報の取得フラグ
    /// </summary>
    protected LoadMasterFlags FullSyncMasterZennenFlags
    {
      get { return this.m_FullSyncMasterZennenFlags; }
      set { this.m_FullSyncMasterZennenFlags = value; }
    }

    /// <summary>
    /// マスターの取得範囲
    /// </summary>
    protected LoadMasterState LoadMasterState { get; private set; }

    /// <summary>
    /// 社保取得フラグ。
    /// </summary>
    protected ShakaiHokenAcquireFlags ShakaiHokenAcquireFlags
    {
      get { return this.m_ShakaiHokenAcquireFlags; }
      set { this.m_ShakaiHokenAcquireFlags = value; }
    }

    /// <summary>
    /// 項目パターンリスト。
    /// </summary>
    protected List<BEKoumokuPtn> KoumokuPtnList { get; private set; }

    /// <summary>
    /// 銀行情報リスト。
    /// </summary>
    protected List<BEBankInformation> BankInformationList { get; private set; }

    /// <summary>
    /// 社員情報の取得条件に渡す、体系・支給日IDのマージ有無を取得、または設定します。
    /// </summary>
    protected bool MergeTaikeiSikyubiId { get; set; }

    /// <summary>
    /// 社員情報の取得条件に渡す基準日を取得、または設定します。
    /// </summary>
    protected IntDate? Kijunbi { get; set; }

    /// <summary>
    /// マスター読込を非同期でするかどうかを示す値を取得します。
    /// </summary>
    public bool IsAsyncMasterLoad
    {
      get
      {
        // The profile setting and the subclass's choice must both be true. Example: a subclass
        // sets this to true but the profile has AsyncLoadMaster false, so this returns false, Load
        // loads synchronously, and MainForm_Shown starts the post-startup process instead of the
        // worker.
        if (!m_IsAsyncMasterLoadSetting)
          return false; // 設定ファイルの値がfalseなら何もせずにfalseを返す
        return this.m_IsAsyncMasterLoad;
      }
      protected set { this.m_IsAsyncMasterLoad = value; }
    }

    /// <summary>
    /// メインフォームが閉じられているかを示す値を取得、または設定します。
    /// </summary>
    protected bool IsMainFormClosed { get; set; }

    /// <summary>
    /// 社員・体系を取得する際にキャッシュを更新するかを取得します。
    /// </summary>
    protected virtual bool ByCache
    {
      // Defaults to true. Handlers then read the server-side caches (GetCache, or a condition with
      // ByCache), and LoadMasters first refreshes those caches through SyncCacheMaster. Overriding
      // it to false switches to direct Get calls and skips that refresh.
      get { return true; }
    }

    /// <summary>
    /// Order matters. Comparisons are set before any sync so that cached lists sort with the
    /// database collation, base.Load runs next, and then the async decision is taken. When
    /// base.Load succeeds the company master is fetched synchronously, and the remaining masters
    /// are loaded either by the worker or inline through LoadMasters.
    /// </summary>
    public override bool Load()
    {
      // コレーション情報を設定する。
      DatabaseCollationType collation = this.ClientInfo.Collation;
      // Codes are compared with the client's collation, captured once per Load, so that cached
      // ordering matches the database's ordering.
      this.m_KaishaCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_YubinCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_AreaUserCachedList.ItemComparison = (x, y) => StringTool.Compare(x.UserId, y.UserId, collation);
      this.m_BankAccountCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_BankCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_BankBranchCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_HokyuCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      // Departments sort by OrderId rather than code, matching the OrderId order the Bumon
      // handlers request.
      this.m_BumonCachedList.ItemComparison = (x, y) => (x.OrderId - y.OrderId);
      this.m_BumonCachedListZennen.ItemComparison = (x, y) => (x.OrderId - y.OrderId);
      this.m_KoumokuPtnCachedList.ItemComparison = (x, y) =>
      {
        // Item patterns sort by OrderId and, for equal OrderId, by name. Example: (2, "B") against
        // (2, "A") falls through to the names and puts A first, while (1, "Z") precedes (2, "A")
        // because 1 - 2 is negative.
        int compare = x.OrderId - y.OrderId;
        if (compare == 0)
          compare = StringTool.Compare(x.Name, y.Name, collation);
        return compare;
      };
      this.m_KoyoHokenCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_KubunMokutekiCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_KyuyoTaikeiCachedList.ItemComparison = (x, y) => StringTool.Compare(x.TaikeiKihon.Code, y.TaikeiKihon.Code, collation);
      this.m_NoufuCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_ShainInformationCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Shain.Code, y.Shain.Code, collation);
      this.m_ShakaiHokenCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_ShuyakuCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_SikyubiCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_YakushokuCachedList.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_KaishaCachedListZennen.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_KyuyoTaikeiCachedListZennen.ItemComparison = (x, y) => StringTool.Compare(x.TaikeiKihon.Code, y.TaikeiKihon.Code, collation);
      this.m_SikyubiCachedListZennen.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_ShainInformationCachedListZennen.ItemComparison = (x, y) => StringTool.Compare(x.Shain.Code, y.Shain.Code, collation);
      this.m_KubunMokutekiCachedListZennen.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_YakushokuCachedListZennen.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_KoyoHokenCachedListZennen.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);
      this.m_ShakaiHokenCachedListZennen.ItemComparison = (x, y) => StringTool.Compare(x.Code, y.Code, collation);

      // The result gates the synchronous company fetch and the synchronous master load below.
      bool ret = base.Load();

      #region 非同期・メインスレッドの処理
      this.LoadAsyncSetting();
      // In async mode the form enters its waiting state before the worker starts;
      // RunWorkerCompleted clears that state on success. The worker first waits
      // m_WorkerThreadWaitingSpan seconds before it calls LoadMasters.
      if (this.IsAsyncMasterLoad)
      {
        // 非同期の場合はバックグラウンドでマスター取得処理を開始
        var newMainForm = (IAsyncMasterLoadMainForm)base.MainForm;
        newMainForm.ChangeAsyncWaitState(true);
        m_BackgroundWorker.RunWorkerAsync();
      }
      if (ret)
      {
        #region 会社情報の取得だけ同期で行う
        if (this.ByCache)
        {
          // With ByCache the server-side company cache is refreshed before the cached list is
          // synced from it. An aborted result shows the error and makes Load return false.
          BusinessResult cacheResult = CPKaishaFactory.Create().SyncCache(base.CallerId);
          if (cacheResult.Status == BusinessStatus.Aborted)
          {
            TormetoBusinessErrorBox.Show(base.MainForm, cacheResult, this.Caption);
            return false;
          }
        }

        BusinessResult result = this.m_KaishaCachedList.Sync(); // 同期で会社マスターを取得する
        if (result.Status == BusinessStatus.Aborted)
        {
          TormetoBusinessErrorBox.Show(base.MainForm, result, this.Caption);
          return false;
        }

        // The Retrieve handler supplies a one-element list, so index 0 is the company; a clone is
        // stored. Its Nendo is also published to MDKoumoku.
        this.MasterInfo.Kaisha = this.m_KaishaCachedList[0].Clone();
        MDKoumoku.Nendo = this.MasterInfo.Kaisha.Nendo;
        #endregion
      }
      // The async path ends here; the worker finishes the loading, and RunWorkerCompleted
      // continues the startup.
      if (this.IsAsyncMasterLoad)
        return ret; // 非同期の場合はここで終了
      #endregion

      #region 非同期でない場合はここでマスターを取得する
      if (ret)
      {
        // Synchronous path: every master in the Standard range is loaded before Load returns. An
        // aborted result is shown and Load returns false.
        BusinessResult result = this.LoadMasters(LoadMasterState.Standard);
        if (result.Status == BusinessStatus.Aborted)
        {
          TormetoBusinessErrorBox.Show(base.MainForm, result, this.Caption);
          ret = false;
        }
      }
      #endregion

      return ret;
    }

    #region マスター取得処理

    /// <summary>
    /// Returns the company as a one-item list, from the server cache when ByCache is true. Items is
    /// assigned only on Success.
    /// </summary>
    protected virtual void Kaisha_Retrieve(object sender, CachedListEventArgs<BEKaisha> e)
    {
      if (this.ByCache)
      {
        e.Result = CPKaishaFactory.Create().GetCache(base.CallerId);
      }
      else
      {
        e.Result = CPKaishaFactory.Create().Get(base.CallerId, false);
      }

      if (e.Result.Status == BusinessStatus.Success)
        e.Items = new List<BEKaisha>() { ((BusinessEntityResult<BEKaisha>)e.Result).Target };
    }

    /// <summary>
    /// Without the all-users option, only the logged-on user's entry is requested. The rows go
    /// straight into MasterInfo.AreaUserList and the cached list receives an empty list;
    /// SetCachedListToList has no AreaUser step, so this handler is the only writer of that list.
    /// </summary>
    protected virtual void AreaUser_Retrieve(object sender, CachedListEventArgs<BECommonAreaUser> e)
    {
      BECommonAreaUserCondition condition = new BECommonAreaUserCondition { ByCache = this.ByCache };
      // 全てのユーザーを取得するオプションが指定されていない場合は、ログオンしているユーザーを取得する。
      if (!this.IsRetrieveAllAreaUsers)
        condition.UserId = this.ClientInfo.CallReceiver.LogOnUserId;

      e.Result = CPCommonAreaUserFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;

      var data = ((BusinessEntityResult<List<BECommonAreaUser>>)e.Result).Target;

      // Cleared first, so a repeated sync replaces the entries instead of appending to them.
      this.MasterInfo.AreaUserList.Clear();
      this.MasterInfo.AreaUserList.AddRange(data);
      e.Items = new List<BECommonAreaUser>();
    }

    /// <summary>
    /// Fetches bank accounts ordered by code. Unless BankAccount is full-synced or the cached list
    /// asks for all items, only accounts updated after the list's last cached time are requested.
    /// With full sync the whole result is also kept in m_BankAccountList for the merge.
    /// </summary>
    protected virtual void BankAccount_Retrieve(object sender, CachedListEventArgs<BEBankAccount> e)
    {
      BEBankAccountCondition condition = new BEBankAccountCondition
      {
        OrderBy = BEBankAccountCondition.OrderByType.Code,
        ByCache = this.ByCache
      };

      if ((this.FullSyncMasterFlags & LoadMasterFlags.BankAccount) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPBankFactory.Create().FindAccount(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEBankAccount>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.BankAccount) != 0)
      {
        this.m_BankAccountList.Clear();
        this.m_BankAccountList.AddRange(data);
      }

      e.Items = data;
    }

    protected virtual void Bank_Retrieve(object sender, CachedListEventArgs<BEBank> e)
    {
      BEBankCondition condition = new BEBankCondition
      {
        OrderBy = BEBankCondition.OrderByType.Code,
        ByCache = this.ByCache
      };

      // Banks and branches serve both account information and bank information, so a full sync of
      // either BankAccount or BankInformation makes this handler fetch every bank. Example:
      // FullSyncMasterFlags = BankInformation alone still fetches all banks and refills
      // m_BankList.
      if ((this.FullSyncMasterFlags & LoadMasterFlags.BankAccount) == 0
       && (this.FullSyncMasterFlags & LoadMasterFlags.BankInformation) == 0
       && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPBankFactory.Create().FindBank(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEBank>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.BankAccount) != 0
       || (this.FullSyncMasterFlags & LoadMasterFlags.BankInformation) != 0)
      {
        this.m_BankList.Clear();
        this.m_BankList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Uses the same flag rule as Bank_Retrieve. The branch list has to match the bank list,
    /// because MergeBankAccountInformation and MergeBankInformation join the two by id.
    /// </summary>
    protected virtual void BankBranch_Retrieve(object sender, CachedListEventArgs<BEBankBranch> e)
    {
      BEBankBranchCondition condition = new BEBankBranchCondition
      {
        OrderBy = BEBankBranchCondition.OrderByType.Code,
        ByCache = this.ByCache
      };

      if ((this.FullSyncMasterFlags & LoadMasterFlags.BankAccount) == 0
       && (this.FullSyncMasterFlags & LoadMasterFlags.BankInformation) == 0
       && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPBankFactory.Create().FindBankBranch(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEBankBranch>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.BankAccount) != 0
       || (this.FullSyncMasterFlags & LoadMasterFlags.BankInformation) != 0)
      {
        this.m_BankBranchList.Clear();
        this.m_BankBranchList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Departments are requested in OrderId order, with descendants included when
    /// IsRetrieveBumonChildren is true (the constructor sets it to true). A full sync for Bumon
    /// writes the rows into MasterInfo.BumonList here; otherwise SetCachedListToList copies them
    /// from the cached list after the batch.
    /// </summary>
    protected virtual void Bumon_Retrieve(object sender, CachedListEventArgs<BEBumon> e)
    {
      BEBumonCondition condition = new BEBumonCondition
      {
        OrderBy = BEBumonCondition.OrderByType.OrderId,
        Children = this.IsRetrieveBumonChildren
      };

      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.Bumon) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPBumonFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEBumon>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.Bumon) != 0)
      {
        this.MasterInfo.BumonList.Clear();
        this.MasterInfo.BumonList.AddRange(data);
      }

      e.Items = data;

    }

    /// <summary>
    /// Follows the incremental-or-full pattern, keyed on the Hokyu bit of FullSyncMasterFlags.
    /// </summary>
    protected virtual void Hokyu_Retrieve(object sender, CachedListEventArgs<BEHokyu> e)
    {
      BEHokyuCondition condition = new BEHokyuCondition
      {
        OrderBy = BEHokyuCondition.OrderByType.Code
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.Hokyu) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPHokyuFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEHokyu>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.Hokyu) != 0)
      {
        this.MasterInfo.HokyuList.Clear();
        this.MasterInfo.HokyuList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// The condition comes from the overridable GetKoumokuPtnCondition. No update-time filter is
    /// used, so each sync fetches every matching pattern into KoumokuPtnList, and the cached list
    /// gets an empty list. KoumokuPtnList is only created by GetAsyncLoadTargetMasterList, which
    /// adds this cached list to the batch at the same time.
    /// </summary>
    protected virtual void KoumokuPtn_Retrieve(object sender, CachedListEventArgs<BEKoumokuPtn> e)
    {
      var condition = this.GetKoumokuPtnCondition();
      condition.ByCache = this.ByCache;

      e.Result = CPKoumokuPtnFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEKoumokuPtn>>)e.Result).Target;

      this.KoumokuPtnList.Clear();
      this.KoumokuPtnList.AddRange(data);
      e.Items = new List<BEKoumokuPtn>();
    }

    /// <summary>
    /// Incremental-or-full pattern keyed on the KoyoHoken bit; in the full case the rows land in
    /// MasterInfo.KoyoHokenList.
    /// </summary>
    protected virtual void KoyoHoken_Retrieve(object sender, CachedListEventArgs<BEKoyoHoken> e)
    {
      BEKoyoHokenCondition condition = new BEKoyoHokenCondition
      {
        OrderBy = BEKoyoHokenCondition.OrderByType.Code
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.KoyoHoken) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPKoyoHokenFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEKoyoHoken>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.KoyoHoken) != 0)
      {
        this.MasterInfo.KoyoHokenList.Clear();
        this.MasterInfo.KoyoHokenList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Incremental-or-full pattern keyed on the KubunMokuteki bit, ordered by code.
    /// </summary>
    protected virtual void KubunMokuteki_Retrieve(object sender, CachedListEventArgs<BEKubunMokuteki> e)
    {
      BEKubunMokutekiCondition condition = new BEKubunMokutekiCondition
      {
        OrderBy = BEKubunMokutekiCondition.OrderByType.Code
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.KubunMokuteki) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPKubunMokutekiFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEKubunMokuteki>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.KubunMokuteki) != 0)
      {
        this.MasterInfo.KubunMokutekiList.Clear();
        this.MasterInfo.KubunMokutekiList.AddRange(data);
      }
      e.Items = data;
    }

    /// <summary>
    /// Passes KyuyoTaikeiAcquireFlags into the condition, so the server returns what those flags
    /// select. The cached list sorts the results by TaikeiKihon.Code.
    /// </summary>
    protected virtual void KyuyoTaikei_Retrieve(object sender, CachedListEventArgs<BEKyuyoTaikei> e)
    {
      BEKyuyoTaikeiCondition condition = new BEKyuyoTaikeiCondition
      {
        KyuyoTaikeiAcquireFlags = this.KyuyoTaikeiAcquireFlags,
        OrderBy = BEKyuyoTaikeiCondition.OrderByType.Code
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.KyuyoTaikei) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPKyuyoTaikeiFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEKyuyoTaikei>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.KyuyoTaikei) != 0)
      {
        this.MasterInfo.KyuyoTaikeiList.Clear();
        this.MasterInfo.KyuyoTaikeiList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Incremental-or-full pattern keyed on the Noufu bit.
    /// </summary>
    protected virtual void Noufu_Retrieve(object sender, CachedListEventArgs<BENoufu> e)
    {
      BENoufuCondition condition = new BENoufuCondition
      {
        OrderBy = BENoufuCondition.OrderByType.Code
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.Noufu) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPNoufuFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BENoufu>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.Noufu) != 0)
      {
        this.MasterInfo.NoufuList.Clear();
        this.MasterInfo.NoufuList.AddRange(data);
      }
      e.Items = data;
    }

    /// <summary>
    /// The employee query is built from the acquire-type properties, MergeTaikeiSikyubiId and
    /// Kijunbi as they stand when the sync runs. No update-time filter is used; the results replace
    /// ShainInfoList directly, and that list object is only assigned in the constructor, so
    /// references to it stay valid across loads.
    /// </summary>
    protected virtual void ShainInformation_Retrieve(object sender, CachedListEventArgs<BEShainInformation> e)
    {
      var condition = new BEShainInformationCondition
      {
        ShainAcquireType = this.ShainAcquireTypeFlags,
        ShainShiharaiAcquireType = this.ShainShiharaiAcquireTypeFlags,
        ShainReferAcquireType = this.ShainReferAcquireTypeFlags,
        MergeTaikeiSikyubiId = this.MergeTaikeiSikyubiId,
        Kijunbi = this.Kijunbi,
        ByCache = this.ByCache
      };

      e.Result = CPShainInformationFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEShainInformation>>)e.Result).Target;

      this.ShainInfoList.Clear();
      this.ShainInfoList.AddRange(data);
      e.Items = new List<BEShainInformation>();
    }

    /// <summary>
    /// AcquireType comes from ShakaiHokenAcquireFlags, which starts as All.
    /// </summary>
    protected virtual void ShakaiHoken_Retrieve(object sender, CachedListEventArgs<BEShakaiHoken> e)
    {
      BEShakaiHokenCondition condition = new BEShakaiHokenCondition
      {
        OrderBy = BEShakaiHokenCondition.OrderByType.Code,
        AcquireType = this.ShakaiHokenAcquireFlags
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.ShakaiHoken) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPShakaiHokenFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEShakaiHoken>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.ShakaiHoken) != 0)
      {
        this.MasterInfo.ShakaiHokenList.Clear();
        this.MasterInfo.ShakaiHokenList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Incremental-or-full pattern keyed on the Shuyaku bit.
    /// </summary>
    protected virtual void Shuyaku_Retrieve(object sender, CachedListEventArgs<BEShuyaku> e)
    {
      BEShuyakuCondition condition = new BEShuyakuCondition
      {
        OrderBy = BEShuyakuCondition.OrderByType.Code
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.Shuyaku) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPShuyakuFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEShuyaku>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.Shuyaku) != 0)
      {
        this.MasterInfo.ShuyakuList.Clear();
        this.MasterInfo.ShuyakuList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Incremental-or-full pattern keyed on the Sikyubi bit; RefrectOutputKaisuSetting later reads
    /// these entries through the list it is given.
    /// </summary>
    protected virtual void Sikyubi_Retrieve(object sender, CachedListEventArgs<BESikyubi> e)
    {
      BESikyubiCondition condition = new BESikyubiCondition
      {
        OrderBy = BESikyubiCondition.OrderByType.Code
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.Sikyubi) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPSikyubiFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BESikyubi>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.Sikyubi) != 0)
      {
        this.MasterInfo.SikyubiList.Clear();
        this.MasterInfo.SikyubiList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Fetched as a whole list on every sync, from the cache when ByCache is true, and written
    /// straight into MasterInfo.TsukinhiHikazeiList.
    /// </summary>
    protected virtual void TsukinhiHikazei_Retrieve(object sender, CachedListEventArgs<BETsukinhiHikazei> e)
    {
      if (this.ByCache)
      {
        e.Result = CPTsukinhiHikazeiFactory.Create().GetCache(base.CallerId);
      }
      else
      {
        e.Result = CPTsukinhiHikazeiFactory.Create().Get(base.CallerId, false);
      }

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BETsukinhiHikazei>>)e.Result).Target;

      this.MasterInfo.TsukinhiHikazeiList.Clear();
      this.MasterInfo.TsukinhiHikazeiList.AddRange(data);
      e.Items = new List<BETsukinhiHikazei>();
    }

    protected virtual void Yakushoku_Retrieve(object sender, CachedListEventArgs<BEYakushoku> e)
    {
      BEYakushokuCondition condition = new BEYakushokuCondition
      {
        OrderBy = BEYakushokuCondition.OrderByType.Code
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterFlags & LoadMasterFlags.Yakushoku) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPYakushokuFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEYakushoku>>)e.Result).Target;

      if ((this.FullSyncMasterFlags & LoadMasterFlags.Yakushoku) != 0)
      {
        this.MasterInfo.YakushokuList.Clear();
        this.MasterInfo.YakushokuList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// A single object rather than a list; it is stored on MasterInfo.Yubin and the cached list
    /// gets an empty list.
    /// </summary>
    protected virtual void Yubin_Retrieve(object sender, CachedListEventArgs<BEYubin> e)
    {
      if (this.ByCache)
      {
        e.Result = CPYubinFactory.Create().GetCache(base.CallerId);
      }
      else
      {
        e.Result = CPYubinFactory.Create().Get(base.CallerId, false);
      }

      if (e.Result.Status == BusinessStatus.Aborted)
        return;

      this.MasterInfo.Yubin = ((BusinessEntityResult<BEYubin>)e.Result).Target;
      e.Items = new List<BEYubin>();
    }

    protected virtual void YukyuFuyoName_Retrieve(object sender, CachedListEventArgs<BEYukyuFuyoName> e)
    {
      // Unlike the other handlers, this one does not look at ByCache; it calls Get with false
      // every time.
      e.Result = CPYukyuFuyoNameFactory.Create().Get(base.CallerId, false);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;

      this.MasterInfo.YukyuFuyoName = ((BusinessEntityResult<BEYukyuFuyoName>)e.Result).Target;
      e.Items = new List<BEYukyuFuyoName>();
    }


    /// <summary>
    /// The prior-year company comes from GetCacheZennen whatever ByCache is set to. Like the
    /// current-year handler, it yields a one-item list on success, which SetCachedListToList reads
    /// at index 0.
    /// </summary>
    protected virtual void KaishaZennen_Retrieve(object sender, CachedListEventArgs<BEKaisha> e)
    {
      e.Result = CPKaishaFactory.Create().GetCacheZennen(base.CallerId);

      if (e.Result.Status == BusinessStatus.Success)
        e.Items = new List<BEKaisha>() { ((BusinessEntityResult<BEKaisha>)e.Result).Target };
    }

    /// <summary>
    /// Prior-year handlers mirror the current-year ones but set IsZennen, use the Zennen acquire
    /// flags, key the full sync on FullSyncMasterZennenFlags and write into MasterInfoZennen.
    /// </summary>
    protected virtual void KyuyoTaikeiZennen_Retrieve(object sender, CachedListEventArgs<BEKyuyoTaikei> e)
    {
      BEKyuyoTaikeiCondition condition = new BEKyuyoTaikeiCondition
      {
        KyuyoTaikeiAcquireFlags = this.KyuyoTaikeiAcquireFlagsZennen,
        OrderBy = BEKyuyoTaikeiCondition.OrderByType.Code,
        IsZennen = true
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.KyuyoTaikei) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPKyuyoTaikeiFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEKyuyoTaikei>>)e.Result).Target;

      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.KyuyoTaikei) != 0)
      {
        this.MasterInfoZennen.KyuyoTaikeiList.Clear();
        this.MasterInfoZennen.KyuyoTaikeiList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Prior-year Sikyubi: incremental unless the Sikyubi bit is in FullSyncMasterZennenFlags.
    /// </summary>
    protected virtual void SikyubiZennen_Retrieve(object sender, CachedListEventArgs<BESikyubi> e)
    {
      BESikyubiCondition condition = new BESikyubiCondition
      {
        OrderBy = BESikyubiCondition.OrderByType.Code,
        IsZennen = true
      };
      condition.ByCache = this.ByCache;
      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.Sikyubi) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPSikyubiFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BESikyubi>>)e.Result).Target;

      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.Sikyubi) != 0)
      {
        this.MasterInfoZennen.SikyubiList.Clear();
        this.MasterInfoZennen.SikyubiList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Uses FindZennen with the Zennen acquire types; MergeTaikeiSikyubiId and Kijunbi are shared
    /// with the current-year query.
    /// </summary>
    protected virtual void ShainInformationZennen_Retrieve(object sender, CachedListEventArgs<BEShainInformation> e)
    {
      var condition = new BEShainInformationCondition
      {
        ShainAcquireType = this.ShainAcquireTypeFlagsZennen,
        ShainShiharaiAcquireType = this.ShainShiharaiAcquireTypeFlagsZennen,
        ShainReferAcquireType = this.ShainReferAcquireTypeFlagsZennen,
        MergeTaikeiSikyubiId = this.MergeTaikeiSikyubiId,
        Kijunbi = this.Kijunbi,
        ByCache = this.ByCache
      };

      e.Result = CPShainInformationFactory.Create().FindZennen(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEShainInformation>>)e.Result).Target;

      this.ShainInfoListZennen.Clear();
      this.ShainInfoListZennen.AddRange(data);
      e.Items = new List<BEShainInformation>();
    }

    /// <summary>
    /// Prior-year departments follow the same OrderId order and IsRetrieveBumonChildren rule as the
    /// current-year ones.
    /// </summary>
    protected virtual void BumonZennen_Retrieve(object sender, CachedListEventArgs<BEBumon> e)
    {
      BEBumonCondition condition = new BEBumonCondition
      {
        OrderBy = BEBumonCondition.OrderByType.OrderId,
        Children = this.IsRetrieveBumonChildren,
        IsZennen = true,
        ByCache = this.ByCache
      };
      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.Bumon) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPBumonFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEBumon>>)e.Result).Target;

      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.Bumon) != 0)
      {
        this.MasterInfoZennen.BumonList.Clear();
        this.MasterInfoZennen.BumonList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Prior-year KubunMokuteki, keyed on FullSyncMasterZennenFlags.
    /// </summary>
    protected virtual void KubunMokutekiZennen_Retrieve(object sender, CachedListEventArgs<BEKubunMokuteki> e)
    {
      BEKubunMokutekiCondition condition = new BEKubunMokutekiCondition
      {
        OrderBy = BEKubunMokutekiCondition.OrderByType.Code,
        IsZennen = true,
        ByCache = this.ByCache
      };
      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.KubunMokuteki) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPKubunMokutekiFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEKubunMokuteki>>)e.Result).Target;

      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.KubunMokuteki) != 0)
      {
        this.MasterInfoZennen.KubunMokutekiList.Clear();
        this.MasterInfoZennen.KubunMokutekiList.AddRange(data);
      }
      e.Items = data;
    }

    /// <summary>
    /// Prior-year Yakushoku, keyed on FullSyncMasterZennenFlags.
    /// </summary>
    protected virtual void YakushokuZennen_Retrieve(object sender, CachedListEventArgs<BEYakushoku> e)
    {
      BEYakushokuCondition condition = new BEYakushokuCondition
      {
        OrderBy = BEYakushokuCondition.OrderByType.Code,
        IsZennen = true,
        ByCache = this.ByCache
      };
      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.Yakushoku) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPYakushokuFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEYakushoku>>)e.Result).Target;

      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.Yakushoku) != 0)
      {
        this.MasterInfoZennen.YakushokuList.Clear();
        this.MasterInfoZennen.YakushokuList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Prior-year KoyoHoken, keyed on FullSyncMasterZennenFlags.
    /// </summary>
    protected virtual void KoyoHokenZennen_Retrieve(object sender, CachedListEventArgs<BEKoyoHoken> e)
    {
      BEKoyoHokenCondition condition = new BEKoyoHokenCondition
      {
        OrderBy = BEKoyoHokenCondition.OrderByType.Code,
        IsZennen = true,
        ByCache = this.ByCache
      };
      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.KoyoHoken) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPKoyoHokenFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEKoyoHoken>>)e.Result).Target;

      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.KoyoHoken) != 0)
      {
        this.MasterInfoZennen.KoyoHokenList.Clear();
        this.MasterInfoZennen.KoyoHokenList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Prior-year ShakaiHoken reuses the current-year ShakaiHokenAcquireFlags, since this class has
    /// no Zennen variant of that property.
    /// </summary>
    protected virtual void ShakaiHokenZennen_Retrieve(object sender, CachedListEventArgs<BEShakaiHoken> e)
    {
      BEShakaiHokenCondition condition = new BEShakaiHokenCondition
      {
        OrderBy = BEShakaiHokenCondition.OrderByType.Code,
        AcquireType = this.ShakaiHokenAcquireFlags,
        IsZennen = true,
        ByCache = this.ByCache
      };
      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.ShakaiHoken) == 0 && !e.IsAllItemsRequired)
      {
        condition.UpdateTime = e.LastCachedTime;
        condition.UpdateTimeOperator = WhereQueryOperator.Greater;
      }
      e.Result = CPShakaiHokenFactory.Create().Find(base.CallerId, condition);

      if (e.Result.Status == BusinessStatus.Aborted)
        return;
      var data = ((BusinessEntityResult<List<BEShakaiHoken>>)e.Result).Target;

      if ((this.FullSyncMasterZennenFlags & LoadMasterFlags.ShakaiHoken) != 0)
      {
        this.MasterInfoZennen.ShakaiHokenList.Clear();
        this.MasterInfoZennen.ShakaiHokenList.AddRange(data);
      }

      e.Items = data;
    }

    /// <summary>
    /// Override to restrict the item patterns. KoumokuPtn_Retrieve sets ByCache on whatever this
    /// returns.
    /// </summary>
    protected virtual BEKoumokuPtnCondition GetKoumokuPtnCondition()
    {
      return new BEKoumokuPtnCondition();
    }

    #endregion

    #region マスタ取得関連

    /// <summary>
    /// 非同期の場合にバックグランドで取得するマスターリスト
    /// </summary>
    /// <param name="state">マスターの取得範囲</param>
    /// <returns>非同期で取得するマスターリスト</returns>
    protected List<ICachedList> GetAsyncLoadTargetMasterList(LoadMasterState state)
    {
      // Besides choosing the cached lists, this replaces each selected MasterInfo target with a
      // new empty object, so any code still holding an earlier list reference will not see the new
      // data. Example: flags Bumon|Sikyubi add two cached lists and give MasterInfo a fresh
      // BumonList and SikyubiList.
      LoadMasterFlags flags = this.GetLoadMasterFlags(state);
      var cachedLists = new List<ICachedList>();

      if ((flags & LoadMasterFlags.Kaisha) != 0)
      {
        cachedLists.Add(this.m_KaishaCachedList);
        // Placeholder until SetCachedListToList stores the synced company.
        this.MasterInfo.Kaisha = new BEKaisha(); // 空の会社マスターにしておく
      }
      if ((flags & LoadMasterFlags.AreaUser) != 0)
      {
        cachedLists.Add(this.m_AreaUserCachedList);
        this.MasterInfo.AreaUserList = new List<BECommonAreaUser>();
      }
      // An account needs its bank and branch, so all three lists load together.
      if ((flags & LoadMasterFlags.BankAccount) != 0)
      {
        cachedLists.Add(this.m_BankAccountCachedList);
        cachedLists.Add(this.m_BankCachedList);
        cachedLists.Add(this.m_BankBranchCachedList);
        this.MasterInfo.BankAccountInformationList = new List<BEBankAccountInformation>();
      }
      if ((flags & LoadMasterFlags.BankInformation) != 0)
      {
        // Skips Bank and BankBranch when the BankAccount block has already added them. Example:
        // BankAccount|BankInformation yields three lists, not five, so each list syncs once in the
        // batch.
        if ((flags & LoadMasterFlags.BankAccount) == 0)
        {
          cachedLists.Add(this.m_BankCachedList);
          cachedLists.Add(this.m_BankBranchCachedList);
        }
        this.BankInformationList = new List<BEBankInformation>();
      }
      if ((flags & LoadMasterFlags.Bumon) != 0)
      {
        cachedLists.Add(this.m_BumonCachedList);
        this.MasterInfo.BumonList = new List<BEBumon>();
      }
      if ((flags & LoadMasterFlags.Hokyu) != 0)
      {
        cachedLists.Add(this.m_HokyuCachedList);
        this.MasterInfo.HokyuList = new List<BEHokyu>();
      }
      if ((flags & LoadMasterFlags.KoumokuPtn) != 0)
      {
        cachedLists.Add(this.m_KoumokuPtnCachedList);
        this.KoumokuPtnList = new List<BEKoumokuPtn>();
      }
      if ((flags & LoadMasterFlags.KoyoHoken) != 0)
      {
        cachedLists.Add(this.m_KoyoHokenCachedList);
        this.MasterInfo.KoyoHokenList = new List<BEKoyoHoken>();
      }
      if ((flags & LoadMasterFlags.KubunMokuteki) != 0)
      {
        cachedLists.Add(this.m_KubunMokutekiCachedList);
        this.MasterInfo.KubunMokutekiList = new List<BEKubunMokuteki>();
      }
      if ((flags & LoadMasterFlags.KyuyoTaikei) != 0)
      {
        cachedLists.Add(this.m_KyuyoTaikeiCachedList);
        this.MasterInfo.KyuyoTaikeiList = new List<BEKyuyoTaikei>();
      }
      if ((flags & LoadMasterFlags.Noufu) != 0)
      {
        cachedLists.Add(this.m_NoufuCachedList);
        this.MasterInfo.NoufuList = new List<BENoufu>();
      }
      // ShainInfoList is not replaced here; its handler clears and refills the existing list.
      if ((flags & LoadMasterFlags.ShainInformation) != 0)
      {
        cachedLists.Add(this.m_ShainInformationCachedList);
      }
      if ((flags & LoadMasterFlags.ShakaiHoken) != 0)
      {
        cachedLists.Add(this.m_ShakaiHokenCachedList);
        this.MasterInfo.ShakaiHokenList = new List<BEShakaiHoken>();
      }
      if ((flags & LoadMasterFlags.Shuyaku) != 0)
      {
        cachedLists.Add(this.m_ShuyakuCachedList);
        this.MasterInfo.ShuyakuList = new List<BEShuyaku>();
      }
      if ((flags & LoadMasterFlags.Sikyubi) != 0)
      {
        cachedLists.Add(this.m_SikyubiCachedList);
        this.MasterInfo.SikyubiList = new List<BESikyubi>();
      }
      if ((flags & LoadMasterFlags.TsukinhiHikazei) != 0)
      {
        cachedLists.Add(this.m_TsukinhiHikazeiCachedList);
        this.MasterInfo.TsukinhiHikazeiList = new List<BETsukinhiHikazei>();
      }
      if ((flags & LoadMasterFlags.Yakushoku) != 0)
      {
        cachedLists.Add(this.m_YakushokuCachedList);
        this.MasterInfo.YakushokuList = new List<BEYakushoku>();
      }

      if ((flags & LoadMasterFlags.Yubin) != 0)
      {
        cachedLists.Add(this.m_YubinCachedList);
        this.MasterInfo.Yubin = new BEYubin();
      }
      if ((flags & LoadMasterFlags.YukyuFuyoName) != 0)
      {
        cachedLists.Add(this.m_YukyuFuyoNameCachedList);
        this.MasterInfo.YukyuFuyoName = new BEYukyuFuyoName();
      }

      // Prior-year lists are appended after the current-year ones. The default
      // GetLoadZennenMasterFlags returns None, so nothing is added unless a subclass opts in.
      LoadMasterFlags flagsZennen = this.GetLoadZennenMasterFlags(state);

      if ((flagsZennen & LoadMasterFlags.Kaisha) != 0)
      {
        cachedLists.Add(this.m_KaishaCachedListZennen);
        this.MasterInfoZennen.Kaisha = new BEKaisha();
      }
      if ((flagsZennen & LoadMasterFlags.KyuyoTaikei) != 0)
      {
        cachedLists.Add(this.m_KyuyoTaikeiCachedListZennen);
        MasterInfoZennen.KyuyoTaikeiList = new List<BEKyuyoTaikei>();
      }
      if ((flagsZennen & LoadMasterFlags.Sikyubi) != 0)
      {
        cachedLists.Add(this.m_SikyubiCachedListZennen);
        MasterInfoZennen.SikyubiList = new List<BESikyubi>();
      }
      if ((flagsZennen & LoadMasterFlags.ShainInformation) != 0)
      {
        cachedLists.Add(this.m_ShainInformationCachedListZennen);
        this.ShainInfoListZennen = new List<BEShainInformation>();
      }
      if ((flagsZennen & LoadMasterFlags.Bumon) != 0)
      {
        cachedLists.Add(this.m_BumonCachedListZennen);
        MasterInfoZennen.BumonList = new List<BEBumon>();
      }
      if ((flagsZennen & LoadMasterFlags.KubunMokuteki) != 0)
      {
        cachedLists.Add(this.m_KubunMokutekiCachedListZennen);
        MasterInfoZennen.KubunMokutekiList = new List<BEKubunMokuteki>();
      }
      if ((flagsZennen & LoadMasterFlags.Yakushoku) != 0)
      {
        cachedLists.Add(this.m_YakushokuCachedListZennen);
        MasterInfoZennen.YakushokuList = new List<BEYakushoku>();
      }
      if ((flagsZennen & LoadMasterFlags.KoyoHoken) != 0)
      {
        cachedLists.Add(this.m_KoyoHokenCachedListZennen);
        MasterInfoZennen.KoyoHokenList = new List<BEKoyoHoken>();
      }
      if ((flagsZennen & LoadMasterFlags.ShakaiHoken) != 0)
      {
        cachedLists.Add(this.m_ShakaiHokenCachedListZennen);
        MasterInfoZennen.ShakaiHokenList = new List<BEShakaiHoken>();
      }

      return cachedLists;
    }

    /// <summary>
    /// キャッシュリストに取得したデータを変数に反映する
    /// </summary>
    /// <param name="state">マスター取得ステート</param>
    private void SetCachedListToList(LoadMasterState state)
    {
      // Runs inside the lock after the batch has synced. For each selected type without a
      // full-sync bit, it replaces the MasterInfo list with the cached list's items; full-sync
      // types were already written by their handlers. Types whose handlers write MasterInfo
      // directly have no step here.
      LoadMasterFlags flags = this.GetLoadMasterFlags(state);
      if ((flags & LoadMasterFlags.Kaisha) != 0)
      {
        // On the async path this replaces the empty placeholder set by
        // GetAsyncLoadTargetMasterList and refreshes MDKoumoku.Nendo again.
        this.MasterInfo.Kaisha = this.m_KaishaCachedList[0].Clone();
        MDKoumoku.Nendo = this.MasterInfo.Kaisha.Nendo;
      }
      if ((flags & LoadMasterFlags.BankAccount) != 0)
      {
        // Accounts are merged from the cached lists when incremental, or from the rows fetched in
        // this load when full-synced. The merge builds new BEBankAccountInformation objects on
        // every load.
        List<BEBankAccountInformation> bankAccountInformationList = null;
        // 全同期無しの場合はキャッシュに対してマージする
        if ((this.FullSyncMasterFlags & LoadMasterFlags.BankAccount) == 0)
          bankAccountInformationList = this.MergeBankAccountInformation(this.m_BankAccountCachedList.ToList(), this.m_BankCachedList.ToList(), this.m_BankBranchCachedList.ToList());
        else
          bankAccountInformationList = this.MergeBankAccountInformation(this.m_BankAccountList, this.m_BankList, this.m_BankBranchList);

        this.MasterInfo.BankAccountInformationList.Clear();
        this.MasterInfo.BankAccountInformationList.AddRange(bankAccountInformationList);
      }
      // The source is chosen by the BankInformation bit alone. Example: FullSyncMasterFlags =
      // BankAccount with BankInformation selected merges from the cached lists, even though
      // m_BankList was also refilled.
      if ((flags & LoadMasterFlags.BankInformation) != 0)
      {
        List<BEBankInformation> bankInformationList = null;
        // 全同期無しの場合はキャッシュに対してマージする
        if ((this.FullSyncMasterFlags & LoadMasterFlags.BankInformation) == 0)
          bankInformationList = this.MergeBankInformation(this.m_BankCachedList.ToList(), this.m_BankBranchCachedList.ToList());
        else
          bankInformationList = this.MergeBankInformation(this.m_BankList, this.m_BankBranchList);

        this.BankInformationList.Clear();
        this.BankInformationList.AddRange(bankInformationList);
      }
      if ((flags & LoadMasterFlags.Bumon) != 0)
      {
        // 全取得しない場合はキャッシュリストをListに変換して反映させる
        if ((this.FullSyncMasterFlags & LoadMasterFlags.Bumon) == 0)
        {
          this.MasterInfo.BumonList.Clear();
          this.MasterInfo.BumonList.AddRange(this.m_BumonCachedList.ToList());
        }
      }
      if ((flags & LoadMasterFlags.Hokyu) != 0)
      {
        if ((this.FullSyncMasterFlags & LoadMasterFlags.Hokyu) == 0)
        {
          this.MasterInfo.HokyuList.Clear();
          this.MasterInfo.HokyuList.AddRange(this.m_HokyuCachedList.ToList());
        }
      }
      if ((flags & LoadMasterFlags.KoyoHoken) != 0)
      {
        if ((this.FullSyncMasterFlags & LoadMasterFlags.KoyoHoken) == 0)
        {
          this.MasterInfo.KoyoHokenList.Clear();
          this.MasterInfo.KoyoHokenList.AddRange(this.m_KoyoHokenCachedList.ToList());
        }
      }
      if ((flags & LoadMasterFlags.KubunMokuteki) != 0)
      {
        if ((this.FullSyncMasterFlags & LoadMasterFlags.KubunMokuteki) == 0)
        {
          this.MasterInfo.KubunMokutekiList.Clear();
          this.MasterInfo.KubunMokutekiList.AddRange(this.m_KubunMokutekiCachedList.ToList());
        }
      }
      if ((flags & LoadMasterFlags.KyuyoTaikei) != 0)
      {
        if ((this.FullSyncMasterFlags & LoadMasterFlags.KyuyoTaikei) == 0)
        {
          this.MasterInfo.KyuyoTaikeiList.Clear();
          this.MasterInfo.KyuyoTaikeiList.AddRange(this.m_KyuyoTaikeiCachedList.ToList());
        }
      }
      if ((flags & LoadMasterFlags.Noufu) != 0)
      {
        if ((this.FullSyncMasterFlags & LoadMasterFlags.Noufu) == 0)
        {
          this.MasterInfo.NoufuList.Clear();
          this.MasterInfo.NoufuList.AddRange(this.m_NoufuCachedList.ToList());
        }
      }
      if ((flags & LoadMasterFlags.ShakaiHoken) != 0)
      {
        if ((this.FullSyncMasterFlags & LoadMasterFlags.ShakaiHoken) == 0)
        {
          this.MasterInfo.ShakaiHokenList.Clear();
          this.MasterInfo.ShakaiHokenList.AddRange(this.m_ShakaiHokenCachedList.ToList());
        }
      }
      if ((flags & LoadMasterFlags.Shuyaku) != 0)
      {
        if ((this.FullSyncMasterFlags & LoadMasterFlags.Shuyaku) == 0)
        {
          this.MasterInfo.ShuyakuList.Clear();
          this.MasterInfo.ShuyakuList.AddRange(this.m_ShuyakuCachedList.ToList());
        }
      }
      if ((flags & LoadMasterFlags.Sikyubi) != 0)
      {
        if ((this.FullSyncMasterFlags & LoadMasterFlags.Sikyubi) == 0)
        {
          this.MasterInfo.SikyubiList.Clear();
          this.MasterInfo.SikyubiList.AddRange(this.m_SikyubiCachedList.ToList());
        }
      }
      if ((flags & LoadMasterFlags.Yakushoku) != 0)
      {
        if ((this.FullSyncMasterFlags & LoadMasterFlags.Yakushoku) == 0)
        {
          this.MasterInfo.YakushokuList.Clear();
          this.MasterInfo.YakushokuList.AddRange(this.m_YakushokuCachedList.ToList());
        }
      }

      LoadMasterFlags flagsZennen = this.GetLoadZennenMasterFlags(state);

      // The prior-year company is copied whenever it is selected; there is no full-sync path for
      // it.
      if ((flagsZennen & LoadMasterFlags.Kaisha) != 0)
      {
        this.MasterInfoZennen.Kaisha = this.m_KaishaCachedListZennen[0].Clone();
      }
      if ((flagsZennen & LoadMasterFlags.KyuyoTaikei) != 0
        && (this.FullSyncMasterZennenFlags & LoadMasterFlags.KyuyoTaikei) == 0)
      {
        this.MasterInfoZennen.KyuyoTaikeiList.Clear();
        this.MasterInfoZennen.KyuyoTaikeiList.AddRange(this.m_KyuyoTaikeiCachedListZennen.ToList());
      }
      if ((flagsZennen & LoadMasterFlags.Sikyubi) != 0
        && (this.FullSyncMasterZennenFlags & LoadMasterFlags.Sikyubi) == 0)
      {
        this.MasterInfoZennen.SikyubiList.Clear();
        this.MasterInfoZennen.SikyubiList.AddRange(this.m_SikyubiCachedListZennen.ToList());
      }
      if ((flagsZennen & LoadMasterFlags.Bumon) != 0
        && (this.FullSyncMasterZennenFlags & LoadMasterFlags.Bumon) == 0)
      {
        this.MasterInfoZennen.BumonList.Clear();
        this.MasterInfoZennen.BumonList.AddRange(this.m_BumonCachedListZennen.ToList());
      }
      if ((flagsZennen & LoadMasterFlags.KubunMokuteki) != 0
        && (this.FullSyncMasterZennenFlags & LoadMasterFlags.KubunMokuteki) == 0)
      {
        this.MasterInfoZennen.KubunMokutekiList.Clear();
        this.MasterInfoZennen.KubunMokutekiList.AddRange(this.m_KubunMokutekiCachedListZennen.ToList());
      }
      if ((flagsZennen & LoadMasterFlags.Yakushoku) != 0
        && (this.FullSyncMasterZennenFlags & LoadMasterFlags.Yakushoku) == 0)
      {
        this.MasterInfoZennen.YakushokuList.Clear();
        this.MasterInfoZennen.YakushokuList.AddRange(this.m_YakushokuCachedListZennen.ToList());
      }
      if ((flagsZennen & LoadMasterFlags.KoyoHoken) != 0
        && (this.FullSyncMasterZennenFlags & LoadMasterFlags.KoyoHoken) == 0)
      {
        this.MasterInfoZennen.KoyoHokenList.Clear();
        this.MasterInfoZennen.KoyoHokenList.AddRange(this.m_KoyoHokenCachedListZennen.ToList());
      }
      if ((flagsZennen & LoadMasterFlags.ShakaiHoken) != 0
        && (this.FullSyncMasterZennenFlags & LoadMasterFlags.ShakaiHoken) == 0)
      {
        this.MasterInfoZennen.ShakaiHokenList.Clear();
        this.MasterInfoZennen.ShakaiHokenList.AddRange(this.m_ShakaiHokenCachedListZennen.ToList());
      }
    }

    /// <summary>
    /// 同期でキャッシュを同期する場合に、同期するキャッシュリストを返す。
    /// </summary>
    /// <param name="state">マスターの取得範囲</param>
    /// <returns>同期するキャッシュリスト。</returns>
    protected virtual List<ICachedList> GetSynchroMasterList(LoadMasterState state)
    {
      // The default syncs nothing one by one. Overrides return cached lists that LoadMasters syncs
      // in order, each under the lock, before the parallel batch starts.
      return new List<ICachedList>();
    }

    /// <summary>
    /// マスター情報を読み込みます。
    /// </summary>
    /// <param name="state">マスターの取得範囲</param>
    protected BusinessResult LoadMasters(LoadMasterState state)
    {
      // Records the range for subclasses. It returns the first aborted result from any phase, an
      // error result when an employee link is missing after SetMaster, or an empty result when all
      // phases succeed.
      this.LoadMasterState = state;

      if (this.ByCache)
      {
        BusinessResult result = this.SyncCacheMaster(state);

        if (result.Status == BusinessStatus.Aborted)
          return result;
      }

      List<ICachedList> cachedLists;

      // キャッシュを同期する対象のマスターを判定する
      cachedLists = this.GetSynchroMasterList(state);

      // キャッシュを同期する。
      for (int i = 0; i < cachedLists.Count; i++)
      {
        // Each sequential sync takes the lock on its own, so another thread can interleave between
        // two lists but not during one.
        lock (this.m_lockObject)
        {
          BusinessResult result = cachedLists[i].Sync();
          if (result.Status == BusinessStatus.Aborted)
            return result;
        }
      }

      // 非同期で取得するキャッシュリストを取得
      cachedLists = this.GetAsyncLoadTargetMasterList(state);

      // リストに設定されたSyncメソッドを別スレッドから呼び出す。
      // 呼び出し結果が全て取得できるのを待つ
      lock (this.m_lockObject)
      {
        // Starting, waiting and SetCachedListToList all happen under one lock, so another
        // LoadMasters call cannot sync these lists while they are being copied into MasterInfo.
        IAsyncResult[] asyncResults = this.BeginLoadMasters(cachedLists);
        List<BusinessResult> resultList = this.EndLoadMasters(cachedLists, asyncResults);
        BusinessResult result = this.CheckLoadMastersResult(resultList);

        if (result.Status == BusinessStatus.Aborted)
          return result;

        // キャッシュリストから変数にデータをセット
        this.SetCachedListToList(state);
      }

      #region 社員情報を各マスター情報にセットする
      // 個々のマスター情報では情報不足が発生している可能性があるため引き直しを行います。
      this.ShainInfoList.ForEach(shain => shain.SetMaster(this.MasterInfo));

      // チェック
      LoadMasterFlags flags = GetLoadMasterFlags(state);
      // Checks only master types loaded in this range. Example: with Bumon in the flags, one
      // employee whose Shain.Bumon is still null after SetMaster makes the whole load return the
      // error. The KoyoHoken and ShakaiHoken checks skip employees that have no ShainKoyo or
      // ShainShaho record.
      if (this.ShainInfoList.Exists(delegate(BEShainInformation shainInfo)
      {
        if ((flags & LoadMasterFlags.Bumon) != 0 && shainInfo.Shain.Bumon == null)
          return true;
        else if ((flags & LoadMasterFlags.KoyoHoken) != 0 && shainInfo.ShainKoyo != null && shainInfo.ShainKoyo.KoyoHoken == null)
          return true;
        else if ((flags & LoadMasterFlags.KyuyoTaikei) != 0 && shainInfo.Shain.KyuyoTaikei == null)
          return true;
        else if ((flags & LoadMasterFlags.ShakaiHoken) != 0 && shainInfo.ShainShaho != null && shainInfo.ShainShaho.ShakaiHoken == null)
          return true;
        else if ((flags & LoadMasterFlags.Sikyubi) != 0 && shainInfo.Shain.Sikyubi == null)
          return true;
        else if ((flags & LoadMasterFlags.Yakushoku) != 0 && shainInfo.Shain.Yakushoku == null)
          return true;
        return false;
      }))
      {
        return new BusinessResult() { ErrorMessage = "集計中にマスターデータまたは社員データが更新された可能性があります。\r\n再集計をしてください。" };
      }

      LoadMasterFlags flagsZennen = GetLoadZennenMasterFlags(state);
      // Prior-year employees are linked to MasterInfoZennen and checked the same way, but only
      // when the prior-year flags include ShainInformation.
      if ((flagsZennen & LoadMasterFlags.ShainInformation) != 0)
      {
        this.ShainInfoListZennen.ForEach(shain => shain.SetMaster(this.MasterInfoZennen));
        // チェック
        if (this.ShainInfoListZennen.Exists(delegate(BEShainInformation shainInfo)
        {
          if ((flagsZennen & LoadMasterFlags.Bumon) != 0 && shainInfo.Shain.Bumon == null)
            return true;
          else if ((flagsZennen & LoadMasterFlags.KoyoHoken) != 0 && shainInfo.ShainKoyo != null && shainInfo.ShainKoyo.KoyoHoken == null)
            return true;
          else if ((flagsZennen & LoadMasterFlags.KyuyoTaikei) != 0 && shainInfo.Shain.KyuyoTaikei == null)
            return true;
          else if ((flagsZennen & LoadMasterFlags.ShakaiHoken) != 0 && shainInfo.ShainShaho != null && shainInfo.ShainShaho.ShakaiHoken == null)
            return true;
          else if ((flagsZennen & LoadMasterFlags.Sikyubi) != 0 && shainInfo.Shain.Sikyubi == null)
            return true;
          else if ((flagsZennen & LoadMasterFlags.Yakushoku) != 0 && shainInfo.Shain.Yakushoku == null)
            return true;
          return false;
        }))
        {
          return new BusinessResult() { ErrorMessage = "集計中にマスターデータまたは社員データが更新された可能性があります。\r\n再集計をしてください。" };
        }
      }
      #endregion

      return new BusinessResult();
    }

    /// <summary>
    /// Starts every cached list's sync at once. The returned array is index-aligned with
    /// cachedLists, and EndLoadMasters relies on that.
    /// </summary>
    protected virtual IAsyncResult[] BeginLoadMasters(List<ICachedList> cachedLists)
    {
      IAsyncResult[] asyncResults = new IAsyncResult[cachedLists.Count];
      for (int i = 0; i < cachedLists.Count; i++)
      {
        asyncResults[i] = cachedLists[i].BeginSync(null, null);
      }
      return asyncResults;
    }

    /// <summary>
    /// Waits in list order, so the total time is set by the slowest sync. The results keep the same
    /// index order.
    /// </summary>
    protected virtual List<BusinessResult> EndLoadMasters(List<ICachedList> cachedLists, IAsyncResult[] asyncResults)
    {
      List<BusinessResult> resultList = new List<BusinessResult>();

      for (int i = 0; i < cachedLists.Count; i++)
      {
        resultList.Add(cachedLists[i].EndSync(asyncResults[i]));
      }
      return resultList;
    }

    /// <summary>
    /// Returns the first aborted result in list order, or a fresh empty result. Example: results
    /// [Success, Aborted A, Aborted B] return A.
    /// </summary>
    protected virtual BusinessResult CheckLoadMastersResult(List<BusinessResult> resultList)
    {
      var abortedResult = resultList.Find(result => result.Status == BusinessStatus.Aborted);
      if (abortedResult == null)
        return new BusinessResult();
      else
        return abortedResult;
    }

    /// <summary>
    /// Decides which master types LoadMasters loads for a range; each selected bit adds a cached
    /// list to the batch and resets a MasterInfo target.
    /// </summary>
    protected abstract LoadMasterFlags GetLoadMasterFlags(LoadMasterState state);

    /// <summary>
    /// The default None means no prior-year data is loaded or checked.
    /// </summary>
    protected virtual LoadMasterFlags GetLoadZennenMasterFlags(LoadMasterState state)
    {
      return LoadMasterFlags.None;
    }

    /// <summary>
    /// キャッシュ同期対象のマスター情報を取得します。
    /// </summary>
    /// <param name="state">マスター情報取得範囲。</param>
    /// <returns>キャッシュ同期対象のマスター情報。</returns>
    protected abstract LoadMasterFlags GetSyncCacheMasterFlags(LoadMasterState state);

    /// <summary>
    /// 前年のキャッシュ同期対象のマスター情報を取得します。
    /// </summary>
    /// <param name="state">マスター情報取得範囲。</param>
    /// <returns>前年のキャッシュ同期対象のマスター情報。</returns>
    protected virtual LoadMasterFlags GetSyncCacheZennenMasterFlags(LoadMasterState state)
    {
      // None skips the SynchronizeZennenCaches call in SyncCacheMaster.
      return LoadMasterFlags.None;
    }


    #endregion

    /// <summary>
    /// マスター情報をキャッシュを同期します。
    /// </summary>
    /// <param name="state">マスター情報取得範囲。</param>
    /// <returns>処理結果。</returns>
    protected BusinessResult SyncCacheMaster(LoadMasterState state)
    {
      // Builds one delegate for each server cache to refresh, runs them all concurrently and
      // returns the first aborted result. The prior-year refresh is a single call covering all its
      // flags and is queued first. In this class LoadMasters calls this only when ByCache is true.
      var funcList = new List<Func<BusinessResult>>();

      LoadMasterFlags flagsZennen = this.GetSyncCacheZennenMasterFlags(state);

      if (flagsZennen != LoadMasterFlags.None)
        funcList.Add(delegate { return CPPayDataAreaFactory.Create().SynchronizeZennenCaches(base.CallerId, flagsZennen); });

      LoadMasterFlags flags = this.GetSyncCacheMasterFlags(state);

      if ((flags & LoadMasterFlags.Kaisha) != 0)
        funcList.Add(delegate { return CPKaishaFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.AreaUser) != 0)
        funcList.Add(delegate { return CPPayAreaUserFactory.Create().SyncCache(base.CallerId); });
      // Accounts and bank information share one bank cache, so either bit queues a single refresh.
      if ((flags & LoadMasterFlags.BankAccount) != 0
       || (flags & LoadMasterFlags.BankInformation) != 0)
        funcList.Add(delegate { return CPBankFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.Bumon) != 0)
        funcList.Add(delegate { return CPBumonFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.Hokyu) != 0)
        funcList.Add(delegate { return CPHokyuFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.KoumokuPtn) != 0)
        funcList.Add(delegate { return CPKoumokuPtnFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.KoyoHoken) != 0)
        funcList.Add(delegate { return CPKoyoHokenFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.KubunMokuteki) != 0)
        funcList.Add(delegate { return CPKubunMokutekiFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.KyuyoTaikei) != 0)
        funcList.Add(delegate { return CPKyuyoTaikeiFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.Noufu) != 0)
        funcList.Add(delegate { return CPNoufuFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.ShainInformation) != 0)
        funcList.Add(delegate { return CPShainInformationFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.ShakaiHoken) != 0)
        funcList.Add(delegate { return CPShakaiHokenFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.Shuyaku) != 0)
        funcList.Add(delegate { return CPShuyakuFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.Sikyubi) != 0)
        funcList.Add(delegate { return CPSikyubiFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.TsukinhiHikazei) != 0)
        funcList.Add(delegate { return CPTsukinhiHikazeiFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.Yakushoku) != 0)
        funcList.Add(delegate { return CPYakushokuFactory.Create().SyncCache(base.CallerId); });
      if ((flags & LoadMasterFlags.Yubin) != 0)
        funcList.Add(delegate { return CPYubinFactory.Create().SyncCache(base.CallerId); });

      // Held across start and wait, so concurrent LoadMasters calls do not refresh the server
      // caches at the same time.
      lock (this.m_lockObject)
      {
        IAsyncResult[] asyncResults = this.BeginSyncCacheMaster(funcList);
        List<BusinessResult> resultList = this.EndSyncCacheMaster(funcList, asyncResults);
        BusinessResult result = this.CheckLoadMastersResult(resultList);

        if (result.Status == BusinessStatus.Aborted)
          return result;
      }

      return new BusinessResult();
    }

    /// <summary>
    /// Each delegate runs through BeginInvoke on a thread-pool thread; the results are
    /// index-aligned with funcList.
    /// </summary>
    protected virtual IAsyncResult[] BeginSyncCacheMaster(List<Func<BusinessResult>> funcList)
    {
      IAsyncResult[] asyncResults = new IAsyncResult[funcList.Count];

      for (int i = 0; i < funcList.Count; i++)
      {
        asyncResults[i] = funcList[i].BeginInvoke(null, null);
      }
      return asyncResults;
    }

    /// <summary>
    /// EndInvoke blocks until its delegate finishes and rethrows any exception the delegate raised,
    /// so a refresh that throws surfaces here as an exception, not as an aborted result.
    /// </summary>
    protected virtual List<BusinessResult> EndSyncCacheMaster(List<Func<BusinessResult>> funcList, IAsyncResult[] asyncResults)
    {
      List<BusinessResult> resultList = new List<BusinessResult>();

      for (int i = 0; i < funcList.Count; i++)
      {
        resultList.Add(funcList[i].EndInvoke(asyncResults[i]));
      }
      return resultList;
    }

    protected virtual BusinessResult CheckSyncCacheMastersResult(List<BusinessResult> resultList)
    {
      var abortedResult = resultList.Find(result => result.Status == BusinessStatus.Aborted);
      if (abortedResult == null)
        return new BusinessResult();
      else
        return abortedResult;
    }

    #region マスター情報を銀行コンボ用の銀行情報へ変換
    /// <summary>
    /// 銀行口座情報リストを取得します。
    /// </summary>
    /// <param name="beBankAccountList">銀行口座存在リスト</param>
    /// <param name="beBankList">銀行存在リスト</param>
    /// <param name="beBankBranchList">銀行支店存在リスト</param>
    /// <returns>銀行口座情報リスト</returns>
    private List<BEBankAccountInformation> MergeBankAccountInformation(List<BEBankAccount> beBankAccountList, List<BEBank> beBankList, List<BEBankBranch> beBankBranchList)
    {
      // Indexes banks and branches by Id, then builds one entry per account in account order.
      // Dictionary.Add throws on a duplicate Id, and the lookups throw KeyNotFoundException when
      // an account's BankId or BankBranchId is absent, so the three lists must come from the same
      // load.
      var dicBank = new Dictionary<int, BEBank>();
      beBankList.ForEach(bank => dicBank.Add(bank.Id, bank));
      var dicBankBranch = new Dictionary<int, BEBankBranch>();
      beBankBranchList.ForEach(bankBranch => dicBankBranch.Add(bankBranch.Id, bankBranch));

      return beBankAccountList.Select(account =>
      {
        var beBank = dicBank[account.BankId];
        var beBankBranch = dicBankBranch[account.BankBranchId];
        var beBankInformation = new BEBankInformation
        {
          Bank = beBank,
          BankBranch = beBankBranch
        };
        return new BEBankAccountInformation
        {
          BankInformation = beBankInformation,
          BankAccount = account
        };
      }).ToList();
    }

    /// <summary>
    /// 銀行情報リストを取得します。
    /// </summary>
    /// <param name="beBankList">銀行存在リスト</param>
    /// <param name="beBankBranchList">銀行支店存在リスト</param>
    /// <returns>銀行情報リスト</returns>
    private List<BEBankInformation> MergeBankInformation(List<BEBank> beBankList, List<BEBankBranch> beBankBranchList)
    {
      // Pairs every bank with each of its branches in a nested scan, keeping bank order and then
      // branch order; a bank without branches produces no entry. Example: banks A (Id 1) and B (Id
      // 2) with branches x (BankId 2), y (BankId 1) and z (BankId 1) give A-y, A-z, B-x.
      var beBankInformationList = new List<BEBankInformation>();
      beBankList.ForEach(bank =>
     {
       beBankBranchList.ForEach(bankBranch =>
       {
         if (bankBranch.BankId == bank.Id)
         {
           beBankInformationList.Add(new BEBankInformation
           {
             Bank = bank,
             BankBranch = bankBranch
           });
         }
       });
     });

      return beBankInformationList;
    }
    #endregion

    /// <summary>
    /// Runs on the worker thread: an optional delay, then LoadMasters, then a wait for the form.
    /// The outcome goes back as e.Result, and an exception reaches RunWorkerCompleted as e.Error
    /// only while the form is open.
    /// </summary>
    private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      try
      {
        DateTime time = DateTime.Now;

        // Polls every 100 ms instead of sleeping once. Example: a span of 2 gives about 20
        // iterations, and a span of 0 never enters the loop.
        while ((DateTime.Now - time).TotalSeconds < m_WorkerThreadWaitingSpan)
        {
          Thread.Sleep(100);
        }

        BusinessResult result = this.LoadMasters(LoadMasterState.Standard);
        if (result.Status == BusinessStatus.Aborted)
        {
          e.Result = result;
          return;
        }
        else
        {
          e.Result = new BusinessResult();
        }

        // Holds completion until Shown has fired, so DoAfterStartupProcess does not run before the
        // form is visible. A closed form ends the wait, so the thread stops spinning.
        while (!m_IsMainFormShown) // 想定してたよりも長かったら仕方がないので、待ち処理を挟む
        {
          if (this.IsMainFormClosed)
            // マスター読込中にメインフォームが閉じられてもここでフリーズすると困るので抜ける
            break;
          Thread.Sleep(100);
        }
      }
      catch (Exception ex)
      {
        // After the form has closed, a failure is dropped and e.Result stays null;
        // RunWorkerCompleted then returns at its closed-form check before it reads the result.
        if (!this.IsMainFormClosed)
          throw ex;
      }
    }

    /// <summary>
    /// Raised on the synchronization context captured by RunWorkerAsync. It rethrows any worker
    /// exception and ignores results once the form is closed. On an aborted result it shows the
    /// error and closes the form; otherwise it runs OnMasterLoaded, leaves the waiting state,
    /// resets the cursor and starts the form's post-startup work.
    /// </summary>
    private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (e.Error != null)
        throw e.Error;
      if (this.IsMainFormClosed)
        return;
      BusinessResult result = e.Result as BusinessResult;

      if (result.Status == BusinessStatus.Aborted)
      {
        TormetoBusinessErrorBox.Show(base.MainForm, result, this.Caption);
        base.MainForm.Close();
      }
      else
      {
        // 非同期マスター取得後の処理を呼ぶ
        if (!this.OnMasterLoaded())
        {
          // When OnMasterLoaded returns false, the form is closed without leaving the waiting
          // state.
          base.MainForm.Close();
          return;
        }

        IAsyncMasterLoadMainForm newForm = (IAsyncMasterLoadMainForm)this.MainForm;
        newForm.ChangeAsyncWaitState(false);
        var control = this.MainForm as Control;
        if (control != null)
          control.Cursor = Cursors.Default;
        newForm.DoAfterStartupProcess();
      }
    }

    /// <summary>
    /// Hook for subclasses after async loading succeeds; returning false closes the main form. In
    /// this class only RunWorkerCompleted calls it.
    /// </summary>
    protected virtual bool OnMasterLoaded()
    {
      return true;
    }

    /// <summary>
    /// Never reset, so once the form is closed the worker's waits end and later results are
    /// ignored.
    /// </summary>
    private void MainForm_Closed(object sender, FormClosedEventArgs e)
    {
      this.IsMainFormClosed = true;
    }

    private void MainForm_Shown(object sender, EventArgs e)
    {
      // Releases the worker's post-load wait. When a subclass asked for async loading but the
      // profile turned it off, no worker runs, so the post-startup process is started here after
      // the form is brought to the front.
      this.m_IsMainFormShown = true;

      // 設定ファイルの値でfalseになった場合に、ここで実行
      if (this.m_IsAsyncMasterLoad && !this.IsAsyncMasterLoad)
      {
        (this.MainForm as Form).WakeupAndForeground();

        ((IAsyncMasterLoadMainForm)this.MainForm).DoAfterStartupProcess();
      }
    }

    /// <summary>
    /// 全帳票共通の回数設定を帳票情報に反映する。
    /// </summary>
    /// <param name="outputKaisuSetting">帳票情報に関する回数情報</param>
    /// <param name="sikyukaiIndex">回数設定</param>
    /// <param name="sikyubiList">支給日マスター</param>
    /// <param name="beKaisha">会社マスター</param>
    /// <returns>帳票情報に関する回数情報</returns>
    protected OutputKaisuSetting RefrectOutputKaisuSetting(OutputKaisuSetting outputKaisuSetting, ShikyukaiIndex sikyukaiIndex, List<BESikyubi> sikyubiList, BEKaisha beKaisha)
    {
      // Fills the round number, type, suffix, Gatsubun and year for report headers. The integer
      // index is lowered by a fixed amount for its group (24, 37 or 42) and written as text; for
      // example, an Ichiji index whose value is 40 gives Kaisu "3". An index outside the three
      // groups keeps its raw value and leaves the type and suffix as the caller set them.
      outputKaisuSetting.KoyomiMode = beKaisha.Koyomi;
      int kaisu = (int)sikyukaiIndex;
      switch (sikyukaiIndex)
      {
        case ShikyukaiIndex.Tsuki1:
        case ShikyukaiIndex.Tsuki2:
        case ShikyukaiIndex.Tsuki3:
        case ShikyukaiIndex.Tsuki4:
        case ShikyukaiIndex.Tsuki5:
        case ShikyukaiIndex.Tsuki6:
        case ShikyukaiIndex.Tsuki7:
        case ShikyukaiIndex.Tsuki8:
        case ShikyukaiIndex.Tsuki9:
        case ShikyukaiIndex.Tsuki10:
        case ShikyukaiIndex.Tsuki11:
        case ShikyukaiIndex.Tsuki12:
        case ShikyukaiIndex.Tsuki13:
          outputKaisuSetting.KyuShoTempType = KyuShoTempType.Kyuyo;
          outputKaisuSetting.SuffixString = "給与";
          kaisu -= 24;
          break;
        case ShikyukaiIndex.Ichiji1:
        case ShikyukaiIndex.Ichiji2:
        case ShikyukaiIndex.Ichiji3:
        case ShikyukaiIndex.Ichiji4:
        case ShikyukaiIndex.Ichiji5:
          outputKaisuSetting.KyuShoTempType = KyuShoTempType.Ippan;
          outputKaisuSetting.SuffixString = "一時払い";
          kaisu -= 37;
          break;
        case ShikyukaiIndex.Shoyo1:
        case ShikyukaiIndex.Shoyo2:
        case ShikyukaiIndex.Shoyo3:
        case ShikyukaiIndex.Shoyo4:
        case ShikyukaiIndex.Shoyo5:
        case ShikyukaiIndex.Shoyo6:
          outputKaisuSetting.KyuShoTempType = KyuShoTempType.Shoyo;
          outputKaisuSetting.SuffixString = "賞与";
          kaisu -= 42;
          break;
      }
      outputKaisuSetting.Kaisu = kaisu.ToString();
      if (outputKaisuSetting.KyuShoTempType == KyuShoTempType.Shoyo)
      {
        // 賞与月算定は、特に年月は表示しない。
        return outputKaisuSetting;
      }
      int sikyubiIndex;
      bool isSupply;
      // When the helper reports the month as visible, it also returns which Sikyubi entry to use.
      // That entry's GetKyuyo record for the index minus 24 supplies Gatsubun, and the year is
      // adjusted from the company Nendo. Otherwise the first non-zero Gatsubun across all entries
      // is used, and the year is the company Nendo unchanged.
      bool isVisibleGatsubun = PaySikyubiTools.CheckGatsubunVisible(sikyukaiIndex, sikyubiList, out sikyubiIndex, out isSupply, false);
      if (isVisibleGatsubun)
      {
        short gatsubun = sikyubiList[sikyubiIndex].GetKyuyo((int)sikyukaiIndex - 24).Gatsubun;
        int nendo = PaySikyubiTools.AdjastGatsubunYear(kaisu, gatsubun, beKaisha.Nendo);
        outputKaisuSetting.Gatsubun = gatsubun.ToString();
        outputKaisuSetting.Year = outputKaisuSetting.ConvertToYearString(nendo);
      }
      else
      {
        // FirstOrDefault yields 0 when no entry has a non-zero Gatsubun, and 0 becomes an empty
        // string on the next line.
        short firstKappuYear = sikyubiList.Select(beSikyubi => beSikyubi.GetKyuyo((int)sikyukaiIndex - 24).Gatsubun).FirstOrDefault(gatsubun => gatsubun != 0);
        outputKaisuSetting.Gatsubun = (firstKappuYear != 0) ? firstKappuYear.ToString() : string.Empty;
        outputKaisuSetting.Year = outputKaisuSetting.ConvertToYearString((int)beKaisha.Nendo);
      }
      return outputKaisuSetting;
    }

    /// <summary>
    /// Rethrows an exception on the UI thread. From another thread it is queued with BeginInvoke,
    /// so it surfaces in the form's message loop; otherwise it is thrown at once. Nothing happens
    /// for a null exception, for a MainForm that is not a Form, or for a form already closed when
    /// the action runs.
    /// </summary>
    protected void ThrowException(Exception ex)
    {
      if (ex == null)
        return;

      var form = this.MainForm as Form;
      if (form == null)
        return;

      var action = (Action)(() =>
        {
          if (!this.IsMainFormClosed)
            throw ex;
        });

      if (form.InvokeRequired)
        form.BeginInvoke(action);
      else
        action.Invoke();
    }

    /// <summary>
    /// 出力確認ダイアログを表示します。
    /// </summary>
    /// <param name="outputMethodType">出力先の種類。</param>
    /// <param name="printerSettings">プリンターを指定している場合で、保存された出力情報。</param>
    /// <param name="outputPath">プリンタ以外を指定している場合の、ファイル出力先。</param>
    /// <param name="isMayOutputPlural">1回の処理で複数の様式の出力が起こることかどうか。</param>
    /// <param name="continueToConfirm">以降も確認を続けるかどうか。</param>
    /// <returns>出力してよい場合はtrue、それ以外の場合はfalse。</returns>
    public bool ConfirmOutput(OutputMethodType outputMethodType, List<BEPayReportPrinterSettings> printerSettings, string outputPath, bool isMayOutputPlural, out bool continueToConfirm)
    {
      // Builds the confirmation text for the chosen output and shows it with an option to stop
      // asking. It returns false without a dialog when there are no settings, no connected
      // printer, an empty path or an unsupported type; continueToConfirm then stays true.
      continueToConfirm = true;

      if (printerSettings == null || printerSettings.Count == 0)
        return false;

      const string itemFormat = "  {0}";
      StringBuilder message = new StringBuilder();
      switch (outputMethodType)
      {
        case OutputMethodType.Printer:
          // Fails early when none of the saved printers can be resolved for these settings.
          if (!new PrintCondition(this.ClientInfo).LoadOutputPrinterName(printerSettings))
          {
            TormetoMessageBox.ShowExclamation(this.MainForm, "プリンタが接続されていません。", Caption);
            return false;
          }
          message.AppendLine("以下のプリンタに出力してよろしいですか？");
          // When several reports may be output, the reports are listed under each printer name.
          // Example: R1 and R2 on P with R3 on Q produce P followed by indented R1 and R2, then Q
          // with R3. Otherwise exactly one setting is expected, because Single throws
          // InvalidOperationException when there are more.
          if (isMayOutputPlural)
            foreach (var beSettings in printerSettings.GroupBy(item => item.PrinterName))
            {
              message.AppendLine();
              message.AppendLine(beSettings.First().PrinterName);
              foreach (var item in beSettings)
              {
                message.AppendFormat(itemFormat, item.ReportName);
                message.AppendLine();
              }
            }
          else
          {
            message.AppendLine();
            message.AppendLine(printerSettings.Single().PrinterName);
          }
          break;
        case OutputMethodType.PDF:
        case OutputMethodType.Excel:
        case OutputMethodType.Text:
          // File outputs need a path; the report names are listed only when several outputs are
          // possible.
          if (string.IsNullOrEmpty(outputPath))
            return false;
          string targetType = string.Empty;
          switch (outputMethodType)
          {
            case OutputMethodType.PDF: targetType = "PDF"; break;
            case OutputMethodType.Excel: targetType = "Excel"; break;
            case OutputMethodType.Text: targetType = "汎用データ"; break;
          }
          message.AppendFormat("以下の場所に{0}出力してよろしいですか？", targetType);
          message.AppendLine();
          message.AppendLine();
          message.AppendLine(outputPath);
          if (isMayOutputPlural)
            foreach (var item in printerSettings)
            {
              message.AppendFormat(itemFormat, item.ReportName);
              message.AppendLine();
            }
          break;
        default:
          return false;
      }

      // continueToConfirm is passed by ref so the dialog can turn off further confirmations for
      // the caller.
      return PayMessageBox.ShowConfirm(this.MainForm, message.ToString(), this.Caption, true, ref continueToConfirm);
    }
  }
}
