using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.Pay.Tools;
using TORMETO.UITools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static TORMETO.Pay.Tools.PayIntDateTool;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// Implements IClientProcess by forwarding the identity properties to the ClientProcessInfo
    /// given to a public constructor.
    /// </summary>
    public class DenshiShinseiSendForm : ClientBase, IClientProcess
    {
        /// <summary>
        /// These properties read and write straight through to m_ClientInfo, so they only work
        /// after a public constructor has set it.
        /// </summary>
        public Guid ClientGuid
        {
            get { return m_ClientInfo.ClientGuid; }
            set { m_ClientInfo.ClientGuid = value; }
        }

        public string ProgramId
        {
            get { return m_ClientInfo.ProgramId; }
            set { m_ClientInfo.ProgramId = value; }
        }

        public string CallerId
        {
            get { return m_ClientInfo.CallerId; }
            set { m_ClientInfo.CallerId = value; }
        }

        public CallReceiver CallReceiver
        {
            get { return m_ClientInfo.CallReceiver; }
            set { m_ClientInfo.CallReceiver = value; }
        }

        /// <summary>
        /// Raised after each successful non-demo execution by the number of sent conditions for
        /// which UsesSerialNumber is true; only this class sets it.
        /// </summary>
        public int FdNumCount { get; private set; }

        private readonly ClientProcessInfo m_ClientInfo;
        private readonly DenshiShinseiSendController m_Controller;
        /// <summary>
        /// Null when the three-argument constructor is used; CreateKaishaJohoList then falls back
        /// to the main company record.
        /// </summary>
        private readonly IReadOnlyCollection<BECommonDataArea> m_DataAreaList;
        private readonly DenshiShinseiSendCondition m_Condition;

        /// <summary>
        /// Running byte totals of accepted attachments keyed by send item type, updated by
        /// TabItem_DocumentAdding and TabItem_DocumentDeleting and summed to check the combined
        /// limit across every tab.
        /// </summary>
        private readonly Dictionary<SendItemType, int> m_AttachDocumentSizeDict = new Dictionary<SendItemType, int>();

        /// <summary>
        /// Built in OnLoad; maps the CommandName strings set on the designer command items to
        /// nested command objects.
        /// </summary>
        private IReadOnlyDictionary<string, CommandBase<DenshiShinseiSendForm>> m_CommandDict;

        /// <summary>
        /// Set at the end of InitializeForm so the Resize handler skips resizes that come before
        /// the generated tabs exist.
        /// </summary>
        private bool m_FormInitialized;
        /// <summary>
        /// Chosen once from the send type and fixed for the form's lifetime.
        /// </summary>
        private readonly SendStateBase m_SendState;

        /// <summary>
        /// Designer constructor; it leaves every readonly field null, so both public constructors
        /// chain to it and then fill them.
        /// </summary>
        private DenshiShinseiSendForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Variant without data areas, which leaves m_DataAreaList null.
        /// </summary>
        public DenshiShinseiSendForm(ClientProcessInfo clientInfo, DenshiShinseiSendCondition condition, DenshiShinseiInfo denshiShinseiInfo)
            : this()
        {
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException(nameof(clientInfo));
            m_Condition = condition ?? throw new ArgumentNullException(nameof(condition));
            m_Controller = new DenshiShinseiSendController(this, clientInfo, denshiShinseiInfo);
            m_SendState = GetSendState(denshiShinseiInfo.DenshiShinseiSendType);
        }

        public DenshiShinseiSendForm(ClientProcessInfo clientInfo, List<BECommonDataArea> dataAreaList, DenshiShinseiSendCondition condition, DenshiShinseiInfo denshiShinseiInfo)
            : this()
        {
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException(nameof(clientInfo));
            m_DataAreaList = dataAreaList ?? throw new ArgumentNullException(nameof(dataAreaList));
            m_Condition = condition ?? throw new ArgumentNullException(nameof(condition));
            m_Controller = new DenshiShinseiSendController(this, clientInfo, denshiShinseiInfo);
            m_SendState = GetSendState(denshiShinseiInfo.DenshiShinseiSendType);
        }

        /// <summary>
        /// Maps the send type to its behaviour object; any value other than EGov or Myna throws.
        /// </summary>
        private SendStateBase GetSendState(DenshiShinseiSendType denshiShinseiSendType)
        {
            switch (denshiShinseiSendType)
            {
                case DenshiShinseiSendType.EGov:
                    return new ToEGov();
                case DenshiShinseiSendType.Myna:
                    return new ToMyna();
                default:
                    throw new TormetoArgumentException("想定外の引数denshiShinseiSendTypeが指定されました。");
            }
        }

        /// <summary>
        /// Order matters: the command table reads m_SendState, InitializeForm builds the tab pages,
        /// and LoadSettings restores per-tab values into those pages, so it has to run last.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode)
            {
                return;
            }
            m_CommandDict = CreateCommandDict();
            InitializeForm();
            LoadSettings();
        }

        /// <summary>
        /// Every command name wired in the designer has an entry here except the three help
        /// commands, which CommandManager_Command therefore ignores.
        /// </summary>
        private IReadOnlyDictionary<string, CommandBase<DenshiShinseiSendForm>> CreateCommandDict()
        {
            var commandDict = new Dictionary<string, CommandBase<DenshiShinseiSendForm>>()
            {
                ["Close"] = new CloseCommand(this, m_ClientInfo),
                ["ActiveMenu"] = new ActiveMenuCommand(this, m_ClientInfo),
                ["Execute"] = new ExecuteCommand(this, m_ClientInfo, m_DataAreaList, m_Condition, m_Controller),
                ["UserId"] = new UserIdCommand(this, m_ClientInfo, m_Controller),
                ["Certificate"] = new CertificateCommand(this, m_ClientInfo, m_Controller),
            };
            // On the Myna route UserIdEnabled is false, so the UserId entry is dropped, and
            // InitializeForm also disables and hides its items.
            if (!m_SendState.UserIdEnabled)
            {
                commandDict.Remove("UserId");
            }
            return commandDict;
        }

        private void InitializeForm()
        {
            // For RodoGaisanKakutei or RodoZokaGaisan the immediate owner supplies the icon and
            // font; for all other flags the owner's owner does. Either one may be null, and then
            // the form keeps its own values.
            Form owner = m_Condition.TodokeFlag.HasFlag(TodokeFlag.RodoGaisanKakutei) || m_Condition.TodokeFlag.HasFlag(TodokeFlag.RodoZokaGaisan) ? Owner : Owner?.Owner;
            if (owner != null)
            {
                if (IconRequired)
                {
                    Icon = owner.Icon;
                }
                Font = owner.Font;
            }
            // Hides the user-ID menu and toolbar entries while layout is suspended, so each strip
            // reflows once.
            if (!m_SendState.UserIdEnabled)
            {
                CommandItemUserId.Enabled = false;
                MainMenu.SuspendLayout();
                EditItemUserId.Visible = false;
                MainMenu.ResumeLayout(true); ;
                ToolBar.SuspendLayout();
                ToolItemUserId.Visible = false;
                ToolBar.ResumeLayout(true);
            }
            // Appends the route-specific suffix to the caption set in the designer.
            Text = Text + m_SendState.CaptionAddText;
            // A title only; OnShown replaces it with the full header once the controller has been
            // initialized.
            HeaderLabel.Text = m_SendState.HeaderLabelTitle;

            // The test-mode label shares the header row; when it is hidden, the header label spans
            // both columns.
            LabelTestMode.Visible = m_Controller.IsTestMode;
            LabelTestMode.Font = new Font(Font, FontStyle.Bold);
            if (!LabelTestMode.Visible)
            {
                TableLayoutPanelHeader.SetColumnSpan(HeaderLabel, 2);
            }

            // Seireki gives the normal calendar; any other company calendar setting gives the
            // Wareki one.
            LabeledDateSubmission.CalendarStyle = m_Controller.DenshiShinseiInfo.Kaisha.Koyomi == KoyomiMode.Seireki ? CalendarStyle.Normal : CalendarStyle.Wareki;
            LabeledDateSubmission.Date = DateTime.Today;

            // Removes the designer's placeholder page before adding one page for each selected
            // flag that has data.
            TabControl.Controls.Clear();
            TabPage[] tabPages = CreateTabPages(m_Condition.TodokeFlag, m_Condition.TeishutsuModes);
            TabControl.Controls.AddRange(tabPages);

            // In demo mode the status bar shows a fixed simulation message stretched to the right
            // instead of per-control help.
            if (m_Controller.IsDemoMode)
            {
                StatusMessage.Text = m_SendState.DemoModeStatusMessage;
                StatusMessage.TextAlign = ContentAlignment.MiddleRight;
                StatusMessage.Spring = true;
            }

            m_FormInitialized = true;
        }

        private TabPage[] CreateTabPages(TodokeFlag todokeFlag, TeishutsuModes teishutsusaki)
        {
            return Enum.GetValues(typeof(TodokeFlag)).Cast<TodokeFlag>()
                .Where(flag => flag != TodokeFlag.None && todokeFlag.HasFlag(flag))
                .Where(flag => m_Controller.DenshiShinseiInfo.GetData(DenshiShinseiSendTool.ConvertToSendItemType(flag)).DataCount > 0)
                .Select(flag =>
                {
                    var newTabPage = new TabPage
                    {
                        AutoScroll = true,
                        Name = "Tab" + Enum.GetName(typeof(TodokeFlag), flag),
                        Text = Tool.GetEnumFieldText(flag),
                        UseVisualStyleBackColor = true,
                        Tag = flag
                    };
                    var tab = new DenshiShinseiSendTabItem(flag, teishutsusaki, m_Controller.DenshiShinseiInfo.DenshiShinseiSendType, m_ClientInfo);
                    // These subscriptions let the form veto additions against its size limits and
                    // keep m_AttachDocumentSizeDict in step with deletions.
                    tab.DocumentAdding += TabItem_DocumentAdding;
                    tab.DocumentDeleting += TabItem_DocumentDeleting;
                    // Per-control status messages are only wired outside demo mode, which matches
                    // InitializeStatusMessage.
                    if (!m_Controller.IsDemoMode)
                    {
                        InitializeChildStatusMessage(tab);
                    }
                    newTabPage.Controls.Add(tab);
                    return newTabPage;
                }).ToArray();
        }

        /// <summary>
        /// Public so tab items can register help text. It does nothing in demo mode, where the
        /// status bar holds the simulation message.
        /// </summary>
        public void InitializeStatusMessage(Control control, string message)
        {
            if (m_Controller.IsDemoMode)
            {
                return;
            }
            base.InitializeStatusMessage(control, message);
        }

        /// <summary>
        /// Runs once the form is visible. It sizes the current tab, then initializes the controller
        /// and closes the form if that returns false. The header text is only set after a
        /// successful initialization.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (DesignMode)
            {
                return;
            }

            // Single throws unless the selected page holds exactly one tab item, so this relies on
            // InitializeForm having produced at least one page.
            var tabItem = TabControl.SelectedTab.Controls.OfType<DenshiShinseiSendTabItem>().Single();
            tabItem.AdjustSize();

            if(m_Controller == null)
            {
                return;
            }
            if(!m_Controller.Initialize())
            {
                Close();
                return;
            }

            // Uses the initially selected tab's send item type; for Myna this decides which header
            // text is shown.
            HeaderLabel.Text = m_SendState.CreateHeaderLabelText(m_Condition.TeishutsuModes, tabItem.SendItemType, m_Controller.EGovUserId);
        }

        /// <summary>
        /// Settings are saved before the base class raises Closing, so they are written even if a
        /// handler then cancels the close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            SaveSettings();
            base.OnClosing(e);
        }

        /// <summary>
        /// Reads window geometry from the general roaming profile. Per-tab values come from a
        /// second profile opened with ProfileStorageUnit.SystemDate. Both use the ProgramId
        /// section.
        /// </summary>
        private void LoadSettings()
        {
            using (var profile = ProfileSettings.CreateRoamingUserProfile(m_ClientInfo))
            {
                var formRect = profile.Sections[ProgramId].Entries[ProfileNames.FormBounds].GetDpiBounds();
                // An empty rectangle means nothing was saved, so the default start position and
                // size are kept.
                if (!formRect.IsEmpty)
                {
                    StartPosition = FormStartPosition.Manual;
                    AutoScaleMode = AutoScaleMode.Font;
                    Location = formRect.Location;
                    Size = formRect.Size;
                }
                var formState = (FormWindowState)profile.Sections[ProgramId].Entries[ProfileNames.FormWindowState].GetEnum(FormWindowState.Normal);
                // Only Maximized is restored; a saved Minimized state leaves the window normal.
                if (formState == FormWindowState.Maximized)
                {
                    WindowState = formState;
                }
            }

            using (var profile = ProfileSettings.CreateRoamingUserProfile(m_ClientInfo, ProfileStorageUnit.SystemDate))
            {
                TabControl.TabPages.Cast<TabPage>().ToList().ForEach(tabPage =>
                {
                    var flag = (TodokeFlag)tabPage.Tag;
                    var tabItem = tabPage.Controls.OfType<DenshiShinseiSendTabItem>().Single();

                    tabItem.NotifiedByPaperChecked = profile.Sections[ProgramId].Entries[ProfileNames.NotifiedByPaperChecked(flag)].GetBool(false);
                    // Default used when no kana was saved for this flag: EmployerSeiKana and
                    // EmployerMeiKana joined by one space.
                    var remitterNameKana = m_Controller.DenshiShinseiInfo.Kaisha.EmployerSeiKana + " " + m_Controller.DenshiShinseiInfo.Kaisha.EmployerMeiKana;
                    tabItem.RemitterNameKanaText = profile.Sections[ProgramId].Entries[ProfileNames.RemitterNameKana(flag)].GetString(remitterNameKana);
                });
            }
        }

        /// <summary>
        /// Mirrors LoadSettings, using the same two profiles and the same keys.
        /// </summary>
        private void SaveSettings()
        {
            using (var profile = ProfileSettings.CreateRoamingUserProfile(m_ClientInfo))
            {
                var bounds = Bounds;
                // When the window is maximized or minimized, Bounds describes that state, so
                // RestoreBounds is saved and the window reopens at its normal-size rectangle.
                if (WindowState != FormWindowState.Normal)
                {
                    bounds = RestoreBounds;
                }
                profile.Sections[ProgramId].Entries[ProfileNames.FormBounds].SetDpiBounds(bounds);
                profile.Sections[ProgramId].Entries[ProfileNames.FormWindowState].SetEnum(WindowState);
                profile.Save();
            }

            using (var profile = ProfileSettings.CreateRoamingUserProfile(m_ClientInfo, ProfileStorageUnit.SystemDate))
            {
                TabControl.TabPages.Cast<TabPage>().ToList().ForEach(tabPage =>
                {
                    var flag = (TodokeFlag)tabPage.Tag;
                    var tab = tabPage.Controls.OfType<DenshiShinseiSendTabItem>().Single();

                    profile.Sections[ProgramId].Entries[ProfileNames.NotifiedByPaperChecked(flag)].SetBool(tab.NotifiedByPaperChecked);
                    var remitterNameKana = tab.RemitterNameKanaText;
                    // The remitter kana is only written when it is not blank and the checker
                    // accepts it; otherwise the earlier saved value stays. The paper-notification
                    // flag is always written.
                    if (!string.IsNullOrWhiteSpace(remitterNameKana) && DenshiShinseiDataChecker.CheckRemitterNameKana(remitterNameKana))
                    {
                        profile.Sections[ProgramId].Entries[ProfileNames.RemitterNameKana(flag)].SetString(remitterNameKana);
                    }
                });
                profile.Save();
            }
        }

        private static class ProfileNames
        {
            public const string FormBounds = "DenshiShinseiFormBounds";
            public const string FormWindowState = "DenshiShinseiFormWindowState";

            public static string NotifiedByPaperChecked(TodokeFlag flag)
            {
                return "NotifiedByPaperChecked" + Enum.GetName(typeof(TodokeFlag), flag);
            }

            public static string RemitterNameKana(TodokeFlag flag)
            {
                return "RemitterNameKana" + Enum.GetName(typeof(TodokeFlag), flag);
            }
        }

        /// <summary>
        /// Checks the shared submission date against an era floor chosen from the selected flags,
        /// then asks each tab item to validate itself. Returns false on the first failure and true
        /// otherwise.
        /// </summary>
        private bool ValidateFormItemValues()
        {
            var todokeFlag = m_Condition.TodokeFlag;

            LabeledDateSubmission.Complete();
            // 最小の提出年月日
            var minimumEra = TORMETOEra.Unknown;
            // RodoGaisanKakutei and RodoZokaGaisan take precedence and require Reiwa. Otherwise
            // KoyoShutoku or KoyoSoshitsu require Heisei. Any other combination leaves Unknown and
            // skips the era check.
            if (todokeFlag.HasFlag(TodokeFlag.RodoGaisanKakutei) || todokeFlag.HasFlag(TodokeFlag.RodoZokaGaisan))
            {
                minimumEra = TORMETOEra.Reiwa;
            }
            else if(todokeFlag.HasFlag(TodokeFlag.KoyoShutoku) || todokeFlag.HasFlag(TodokeFlag.KoyoSoshitsu))
            {
                minimumEra = TORMETOEra.Heisei;
            }
            // The message names the era whose value is one below minimumEra.
            if (minimumEra != TORMETOEra.Unknown && GetLimitEraIndex(LabeledDateSubmission.IntDate, minimumEra) < (int)minimumEra)
            {
                ShowExclamation("「提出年月日」に" + Tool.GetEnumFieldText<TORMETOEra>((TORMETOEra)((int)minimumEra - 1)) + "以前の日付を設定することはできません。");
                return false;
            }
            // List.Exists stops at the first tab item whose ValidateItemValues returns false, so
            // later tabs are not validated in that pass.
            if (TabControl.TabPages.Cast<TabPage>().SelectMany(tab => tab.Controls.OfType<DenshiShinseiSendTabItem>()).ToList().Exists(tabItem => !tabItem.ValidateItemValues()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one apply condition per tab item, sorted by SendItemTypeComparer so BatchApply
        /// receives items in a fixed order whatever the tab order. Per-type data comes from the
        /// controller, and the form-level values come from m_Condition and the submission date
        /// control.
        /// </summary>
        private List<BEDenshiShinseiApplyCondition> CreateApplyConditionList()
        {
            var tabItemControls = TabControl.TabPages.OfType<TabPage>().Select(tab => tab.Controls).SelectMany(control => control.OfType<DenshiShinseiSendTabItem>());

            var denshiShinseiInfo = m_Controller.DenshiShinseiInfo;
            return tabItemControls.OrderBy(tabItem => tabItem.SendItemType, new SendItemTypeComparer())
                .Select((tabItem, index) =>
                {
                    var data = denshiShinseiInfo.GetData(tabItem.SendItemType);
                    // SerialNumber is padded to three digits and then stripped of leading zeros,
                    // so 7 becomes "007" and then "7", while 120 stays "120". CreationDate is
                    // always today.
                    var condition = new BEDenshiShinseiApplyCondition
                    {
                        TeishutsuModes = m_Condition.TeishutsuModes,
                        SendItemType = tabItem.SendItemType,
                        Kaisha = denshiShinseiInfo.Kaisha,
                        ShakaiHoken = denshiShinseiInfo.ShakaiHoken,
                        KoyoHoken = denshiShinseiInfo.KoyoHoken,
                        SerialNumber = string.Format("{0:D3}", data.SerialNumber).TrimStart('0'),
                        CreationDate = IntDate.Today,
                        DataCount = data.DataCount,
                        Biko = tabItem.BikoText,
                        SubmissionDate = LabeledDateSubmission.IntDate,
                        IsNotifiedByPaper = tabItem.NotifiedByPaperChecked,
                        AttachDocumentFlags = tabItem.AttachDocumentFlagValue,
                        CsvData = data.Data,
                        AttachDocumentList = tabItem.AttachDocumentList.ToList(),
                        Turn70ShainConditionList = data.Turn70SendConditionList,
                        RemitterNameKana = tabItem.RemitterNameKanaText,
                        KisoChinginShinkokushoSetting = data.KisoChinginShinkokushoSetting
                    };
                    return condition;
                }).ToList();
        }

        /// <summary>
        /// Names with no entry (the help commands, or UserId on the Myna route) and commands whose
        /// action is null are ignored. Any other action runs inside WaitCursorScope.
        /// </summary>
        private void CommandManager_Command(object sender, CommandItemEventArgs e)
        {
            if (!m_CommandDict.TryGetValue(e.CommandItem.CommandName, out CommandBase<DenshiShinseiSendForm> command))
            {
                return;
            }
            if (command.ExecuteCommandAction == null)
            {
                return;
            }
            this.WaitCursorScope(command.ExecuteCommandAction);
        }

        private void DenshiShinseiSendForm_Resize(object sender, EventArgs e)
        {
            // Resize is subscribed in InitializeComponent, so this guard skips resizes that happen
            // before InitializeForm has built the real tabs.
            if (!m_FormInitialized)
            {
                return;
            }
            TabControl.SelectedTab.Controls.OfType<DenshiShinseiSendTabItem>().Single().AdjustSize();
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedTab can be null while the pages are being cleared, so the handler returns in
            // that case.
            if (TabControl.SelectedTab == null)
            {
                return;
            }
            TabControl.SelectedTab.Controls.OfType<DenshiShinseiSendTabItem>().Single().AdjustSize();
        }

        /// <summary>
        /// Runs two checks before accepting attachments: first the batch being added against the
        /// per-batch limit, then the recorded total plus the batch against the overall limit. On
        /// the e-Gov route, adding 60 MB at once fails the first check (limit 52,428,800 bytes).
        /// Adding 30 MB when 80 MB is already recorded fails the second, since 110 MB is over 99
        /// MB. Either failure shows a message and sets e.Cancel.
        /// </summary>
        private void TabItem_DocumentAdding(object sender, DenshiShinseiSendTabItem.AttachDocumentEventArgs e)
        {
            var sizeLimit = m_SendState.GetAttachDocumentSizeLimit(m_Condition.TeishutsuModes, e.SendItemType);
            if (e.TargetDocumentList.Sum(item => item.Data.Length) > sizeLimit)
            {
                ShowExclamation(string.Format("添付書類のファイルのサイズが上限（{0}Mbyte）を超えています。", sizeLimit / Math.Pow(1024, 2)));
                e.Cancel = true;
                return;
            }

            // Sums the recorded bytes of every type, so the total limit covers all tabs together.
            var attachedSize = CalcTotalAttachedDocumentSize(e.SendItemType);
            var targetSize = CalcTotalTargetDocumentSize(e.TargetDocumentList, e.SendItemType);
            // True when more than one send item type already has a recorded total. For ToMyna with
            // SanteiKisoTodoke, GetsugakuHenkouTodoke or ShoyoShiharaiTodoke, this raises the
            // total limit from 20 MB to 30 MB.
            var attachedMulti = m_AttachDocumentSizeDict.Count > 1;
            var totalSizeLimit = m_SendState.GetTotalAttachDocumentSizeLimit(m_Condition.TeishutsuModes, e.SendItemType, attachedMulti);
            if (attachedSize + targetSize > totalSizeLimit)
            {
                ShowExclamation(CreateTotalSizeOverMessage(e.SendItemType, totalSizeLimit));
                e.Cancel = true;
                return;
            }

            // An accepted addition is recorded under its type, and the entry is created the first
            // time.
            if (m_AttachDocumentSizeDict.ContainsKey(e.SendItemType))
            {
                m_AttachDocumentSizeDict[e.SendItemType] += targetSize;
                return;
            }
            m_AttachDocumentSizeDict.Add(e.SendItemType, targetSize);
        }

        /// <summary>
        /// Total bytes recorded across m_AttachDocumentSizeDict; zero when nothing is attached.
        /// </summary>
        private int CalcTotalAttachedDocumentSize(SendItemType type)
        {
            var totalSize = m_AttachDocumentSizeDict.Values.Sum();
            return totalSize;
        }

        /// <summary>
        /// For Shaho70TotatsuTodoke the batch is counted once per data row, so 400,000 bytes of
        /// attachments with 5 rows counts as 2,000,000 bytes. Other types count their raw byte sum.
        /// </summary>
        private int CalcTotalTargetDocumentSize(IReadOnlyCollection<BEDenshiShinseiAttachDocument> targetDocumentList, SendItemType type)
        {
            var totalSize = targetDocumentList.Sum(item => item.Data.Length);
            if (type == SendItemType.Shaho70TotatsuTodoke)
            {
                var dataCount = m_Controller.DenshiShinseiInfo.Shaho70TotatsuData.DataCount;
                totalSize *= dataCount;
            }
            return totalSize;
        }

        /// <summary>
        /// Shows the limit in MB as bytes divided by 1024 squared, so 20,971,520 appears as 20. The
        /// middle suggestion depends on the type: Shaho70TotatsuTodoke suggests splitting
        /// employees, and when other types hold attachments it suggests sending each kind
        /// separately.
        /// </summary>
        private string CreateTotalSizeOverMessage(SendItemType type, int totalSizeLimit)
        {
            var messageBuilder = new StringBuilder();
            messageBuilder.AppendLine("添付ファイルの合計が上限サイズを超えています。");
            messageBuilder.Append(string.Format("上限（{0}Mbyte）を超えないよう、", totalSizeLimit / Math.Pow(1024, 2)));
            if (type == SendItemType.Shaho70TotatsuTodoke)
            {
                messageBuilder.Append("社員を分割して送信するか、");
            }
            else if (m_AttachDocumentSizeDict.Count > 1 || m_AttachDocumentSizeDict.Count == 1 && !m_AttachDocumentSizeDict.ContainsKey(type))
            {
                messageBuilder.Append("届の種類別に送信するか、");
            }
            messageBuilder.AppendLine("添付ファイルの解像度を下げる等の修正をしてください。");
            return messageBuilder.ToString();
        }

        /// <summary>
        /// If the name of every currently attached document appears among those being deleted, the
        /// type's entry is removed. Otherwise the raw byte sum of the deleted documents is
        /// subtracted.
        /// </summary>
        private void TabItem_DocumentDeleting(object sender, DenshiShinseiSendTabItem.AttachDocumentEventArgs e)
        {
            if (e.CurrentDocumentList.All(currentItem => e.TargetDocumentList.Any(targetItem => currentItem.DocumentName == targetItem.DocumentName)))
            {
                m_AttachDocumentSizeDict.Remove(e.SendItemType);
                return;
            }
            m_AttachDocumentSizeDict[e.SendItemType] -= e.TargetDocumentList.Sum(targetItem => targetItem.Data.Length);
        }

        /// <summary>
        /// Modal message helpers owned by this form, each captioned with the client caption.
        /// </summary>
        public bool ShowQuestion(string message, bool yesButton)
        {
            return TormetoMessageBox.ShowQuestion(this, message, m_ClientInfo.Caption, yesButton);
        }

        public void ShowInformation(string message)
        {
            TormetoMessageBox.ShowInformation(this, message, m_ClientInfo.Caption);
        }

        public void ShowExclamation(string message)
        {
            TormetoMessageBox.ShowExclamation(this, message, m_ClientInfo.Caption);
        }

        /// <summary>
        /// Also disposes the controller created in the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (m_Controller != null)
                {
                    m_Controller.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード
        private IContainer components;
        private TormetoFunctionBar FunctionBar;
        private ToolStrip ToolBar;
        private ToolStripButton ToolItemClose;
        private ToolStripSeparator ToolItemCloseSeparator;
        private ToolStripButton ToolItemExecute;
        protected ToolStripSeparator ToolItemUserIdSeparator;
        private ToolStripButton ToolItemUserId;
        private ToolStripButton ToolItemCertificate;
        private ToolStripSeparator ToolItemHelpSeparator;
        private ToolStripButton ToolItemHelp;
        private StatusStrip StatusBar;
        private ToolStripStatusLabel StatusMessage;
        private MenuStrip MainMenu;
        private ToolStripMenuItem FileMenu;
        private ToolStripMenuItem FileItemExecute;
        private ToolStripSeparator FileItemCloseSeparator;
        private ToolStripMenuItem FileItemClose;
        private ToolStripMenuItem EditMenu;
        private ToolStripMenuItem EditItemUserId;
        private ToolStripMenuItem EditItemCertificate;
        private ToolStripMenuItem ViewMenu;
        private ToolStripMenuItem ViewItemMenuActive;
        private ToolStripMenuItem HelpMenu;
        private ToolStripMenuItem HelpItemContents;
        private ToolStripMenuItem HelpItemSearch;
        private ToolStripMenuItem HelpItemKeyword;
        private TormetoHeaderLabel HeaderLabel;
        private TormetoFunctionCommand FunctionCommandHelp;
        private TormetoFunctionCommand FunctionCommandClose;
        private TormetoFunctionCommand FunctionCommandExecute;
        private TormetoCommandManager CommandManager;
        private TormetoCommandItem CommandItemClose;
        private TormetoCommandItem CommandItemExecute;
        private TormetoCommandItem CommandItemUserId;
        private TormetoCommandItem CommandItemCertificate;
        private TormetoCommandItem CommandItemHelpContents;
        private TormetoCommandItem CommandItemHelpSearch;
        private TormetoCommandItem CommandItemHelpKeyword;
        private TormetoCommandItem CommandItemActiveMenu;
        private TormetoLabel LabelTestMode;
        private TormetoPanel PanelHeader;
        private TormetoFunctionCommand FunctionCommandActiveMenu;
        private TableLayoutPanel TableLayoutPanelHeader;
        protected TormetoPanel Panel;
        private TableLayoutPanel TableLayoutPanel;
        private TormetoTabControl TabControl;
        /// <summary>
        /// Design-time placeholder page and tab item; InitializeForm clears them and adds the
        /// generated pages.
        /// </summary>
        private TabPage TabPage;
        private DenshiShinseiSendTabItem TabItem;
        private TormetoLabeledDate LabeledDateSubmission;

        /// <summary>
        /// Designer layout. Each menu, toolbar and function-bar item is linked to a command item
        /// through CommandManager.SetCommandItem, and the command items carry the CommandName
        /// strings that CommandManager_Command looks up. The three help items also set a
        /// CommandItemType and have no entry in the command dictionary.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            FunctionBar = new TormetoFunctionBar();
            FunctionCommandHelp = new TormetoFunctionCommand();
            FunctionCommandExecute = new TormetoFunctionCommand();
            FunctionCommandClose = new TormetoFunctionCommand();
            FunctionCommandActiveMenu = new TormetoFunctionCommand();
            ToolBar = new ToolStrip();
            ToolItemClose = new ToolStripButton();
            ToolItemCloseSeparator = new ToolStripSeparator();
            ToolItemExecute = new ToolStripButton();
            ToolItemUserIdSeparator = new ToolStripSeparator();
            ToolItemUserId = new ToolStripButton();
            ToolItemCertificate = new ToolStripButton();
            ToolItemHelpSeparator = new ToolStripSeparator();
            ToolItemHelp = new ToolStripButton();
            StatusBar = new StatusStrip();
            StatusMessage = new ToolStripStatusLabel();
            MainMenu = new MenuStrip();
            FileMenu = new ToolStripMenuItem();
            FileItemExecute = new ToolStripMenuItem();
            FileItemCloseSeparator = new ToolStripSeparator();
            FileItemClose = new ToolStripMenuItem();
            EditMenu = new ToolStripMenuItem();
            EditItemUserId = new ToolStripMenuItem();
            EditItemCertificate = new ToolStripMenuItem();
            ViewMenu = new ToolStripMenuItem();
            ViewItemMenuActive = new ToolStripMenuItem();
            HelpMenu = new ToolStripMenuItem();
            HelpItemContents = new ToolStripMenuItem();
            HelpItemSearch = new ToolStripMenuItem();
            HelpItemKeyword = new ToolStripMenuItem();
            Panel = new TormetoPanel();
            TableLayoutPanel = new TableLayoutPanel();
            LabeledDateSubmission = new TormetoLabeledDate();
            TabControl = new TormetoTabControl();
            TabPage = new TabPage();
            TabItem = new DenshiShinseiSendTabItem();
            HeaderLabel = new TormetoHeaderLabel();
            CommandManager = new TormetoCommandManager(components);
            CommandItemHelpContents = new TormetoCommandItem();
            CommandItemExecute = new TormetoCommandItem();
            CommandItemClose = new TormetoCommandItem();
            CommandItemActiveMenu = new TormetoCommandItem();
            CommandItemUserId = new TormetoCommandItem();
            CommandItemCertificate = new TormetoCommandItem();
            CommandItemHelpSearch = new TormetoCommandItem();
            CommandItemHelpKeyword = new TormetoCommandItem();
            LabelTestMode = new TormetoLabel();
            PanelHeader = new TormetoPanel();
            TableLayoutPanelHeader = new TableLayoutPanel();
            ToolBar.SuspendLayout();
            StatusBar.SuspendLayout();
            MainMenu.SuspendLayout();
            Panel.SuspendLayout();
            TableLayoutPanel.SuspendLayout();
            TabControl.SuspendLayout();
            TabPage.SuspendLayout();
            PanelHeader.SuspendLayout();
            TableLayoutPanelHeader.SuspendLayout();
            SuspendLayout();
            // 
            // FunctionBar
            // 
            FunctionBar.Commands.AddRange(new TormetoFunctionCommand[] {
                FunctionCommandHelp,
                FunctionCommandExecute,
                FunctionCommandClose,
                FunctionCommandActiveMenu});
            FunctionBar.Dock = DockStyle.Bottom;
            FunctionBar.Location = new Point(0, 515);
            FunctionBar.Name = "FunctionBar";
            FunctionBar.Size = new Size(564, 24);
            FunctionBar.TabIndex = 4;
            FunctionBar.TabStop = false;
            // 
            // FunctionCommandHelp
            // 
            CommandManager.SetCommandItem(FunctionCommandHelp, CommandItemHelpContents);
            FunctionCommandHelp.Tag = null;
            FunctionCommandHelp.Text = "ﾍﾙﾌﾟ";
            // 
            // FunctionCommandExecute
            // 
            CommandManager.SetCommandItem(FunctionCommandExecute, CommandItemExecute);
            FunctionCommandExecute.EmphasisVisible = true;
            FunctionCommandExecute.FunctionKey = FunctionKey.F11;
            FunctionCommandExecute.Tag = null;
            FunctionCommandExecute.Text = "実行";
            // 
            // FunctionCommandClose
            // 
            CommandManager.SetCommandItem(FunctionCommandClose, CommandItemClose);
            FunctionCommandClose.FunctionKey = FunctionKey.F12;
            FunctionCommandClose.Tag = null;
            FunctionCommandClose.Text = "閉じる";
            // 
            // FunctionCommandActiveMenu
            // 
            CommandManager.SetCommandItem(FunctionCommandActiveMenu, CommandItemActiveMenu);
            FunctionCommandActiveMenu.FunctionKey = FunctionKey.F4;
            FunctionCommandActiveMenu.ModifierKeys = FunctionModifierKeys.Shift;
            FunctionCommandActiveMenu.Tag = null;
            FunctionCommandActiveMenu.Text = "ﾒﾆｭｰ";
            // 
            // ToolBar
            // 
            ToolBar.Items.AddRange(new ToolStripItem[] {
                ToolItemClose,
                ToolItemCloseSeparator,
                ToolItemExecute,
                ToolItemUserIdSeparator,
                ToolItemUserId,
                ToolItemCertificate,
                ToolItemHelpSeparator,
                ToolItemHelp});
            ToolBar.Location = new Point(0, 24);
            ToolBar.Name = "ToolBar";
            ToolBar.Size = new Size(564, 42);
            ToolBar.TabIndex = 1;
            ToolBar.Text = "toolStrip1";
            // 
            // ToolItemClose
            // 
            ToolItemClose.BackgroundImageLayout = ImageLayout.Center;
            CommandManager.SetCommandItem(ToolItemClose, CommandItemClose);
            ToolItemClose.Image = Properties.Resources.File_閉じる;
            ToolItemClose.ImageScaling = ToolStripItemImageScaling.None;
            ToolItemClose.Name = "ToolItemClose";
            ToolItemClose.Size = new Size(41, 39);
            ToolItemClose.Text = "閉じる";
            ToolItemClose.TextImageRelation = TextImageRelation.ImageAboveText;
            ToolItemClose.ToolTipText = "閉じる";
            // 
            // ToolItemCloseSeparator
            // 
            CommandManager.SetCommandItem(ToolItemCloseSeparator, null);
            ToolItemCloseSeparator.Name = "ToolItemCloseSeparator";
            ToolItemCloseSeparator.Size = new Size(6, 42);
            // 
            // ToolItemExecute
            // 
            CommandManager.SetCommandItem(ToolItemExecute, CommandItemExecute);
            ToolItemExecute.Image = Properties.Resources.File_実行;
            ToolItemExecute.ImageScaling = ToolStripItemImageScaling.None;
            ToolItemExecute.Name = "ToolItemExecute";
            ToolItemExecute.Size = new Size(35, 39);
            ToolItemExecute.Text = "実行";
            ToolItemExecute.TextImageRelation = TextImageRelation.ImageAboveText;
            // 
            // ToolItemUserIdSeparator
            // 
            CommandManager.SetCommandItem(ToolItemUserIdSeparator, null);
            ToolItemUserIdSeparator.Name = "ToolItemUserIdSeparator";
            ToolItemUserIdSeparator.Size = new Size(6, 42);
            // 
            // ToolItemUserId
            // 
            CommandManager.SetCommandItem(ToolItemUserId, CommandItemUserId);
            ToolItemUserId.Image = Properties.Resources.Jk_社員;
            ToolItemUserId.ImageScaling = ToolStripItemImageScaling.None;
            ToolItemUserId.Name = "ToolItemUserId";
            ToolItemUserId.Size = new Size(58, 39);
            ToolItemUserId.Text = "利用者ID";
            ToolItemUserId.TextImageRelation = TextImageRelation.ImageAboveText;
            // 
            // ToolItemCertificate
            // 
            CommandManager.SetCommandItem(ToolItemCertificate, CommandItemCertificate);
            ToolItemCertificate.Image = Properties.Resources.Edit_パターン;
            ToolItemCertificate.ImageScaling = ToolStripItemImageScaling.None;
            ToolItemCertificate.Name = "ToolItemCertificate";
            ToolItemCertificate.Size = new Size(47, 39);
            ToolItemCertificate.Text = "証明書";
            ToolItemCertificate.TextImageRelation = TextImageRelation.ImageAboveText;
            // 
            // ToolItemHelpSeparator
            // 
            CommandManager.SetCommandItem(ToolItemHelpSeparator, null);
            ToolItemHelpSeparator.Name = "ToolItemHelpSeparator";
            ToolItemHelpSeparator.Size = new Size(6, 42);
            // 
            // ToolItemHelp
            // 
            CommandManager.SetCommandItem(ToolItemHelp, CommandItemHelpContents);
            ToolItemHelp.Image = Properties.Resources.Help_ヘルプ;
            ToolItemHelp.ImageScaling = ToolStripItemImageScaling.None;
            ToolItemHelp.Name = "ToolItemHelp";
            ToolItemHelp.Size = new Size(40, 39);
            ToolItemHelp.Text = "ヘルプ";
            ToolItemHelp.TextImageRelation = TextImageRelation.ImageAboveText;
            // 
            // StatusBar
            // 
            StatusBar.Items.AddRange(new ToolStripItem[] {
                StatusMessage});
            StatusBar.Location = new Point(0, 539);
            StatusBar.Name = "StatusBar";
            StatusBar.Size = new Size(564, 22);
            StatusBar.TabIndex = 5;
            StatusBar.Text = "statusStrip1";
            // 
            // StatusMessage
            // 
            CommandManager.SetCommandItem(StatusMessage, null);
            StatusMessage.Name = "StatusMessage";
            StatusMessage.Size = new Size(19, 17);
            StatusMessage.Text = "\u3000";
            // 
            // MainMenu
            // 
            MainMenu.Items.AddRange(new ToolStripItem[] {
                FileMenu,
                EditMenu,
                ViewMenu,
                HelpMenu});
            MainMenu.Location = new Point(0, 0);
            MainMenu.Name = "MainMenu";
            MainMenu.Size = new Size(564, 24);
            MainMenu.TabIndex = 0;
            MainMenu.Text = "ファイル(&F)";
            // 
            // FileMenu
            // 
            CommandManager.SetCommandItem(FileMenu, null);
            FileMenu.DropDownItems.AddRange(new ToolStripItem[] {
                FileItemExecute,
                FileItemCloseSeparator,
                FileItemClose});
            FileMenu.Name = "FileMenu";
            FileMenu.ShortcutKeys = Keys.F11;
            FileMenu.Size = new Size(67, 20);
            FileMenu.Text = "ファイル(&F)";
            // 
            // FileItemExecute
            // 
            CommandManager.SetCommandItem(FileItemExecute, CommandItemExecute);
            FileItemExecute.Name = "FileItemExecute";
            FileItemExecute.ShortcutKeys = Keys.F11;
            FileItemExecute.Size = new Size(144, 22);
            FileItemExecute.Text = "実行(&E)";
            // 
            // FileItemCloseSeparator
            // 
            CommandManager.SetCommandItem(FileItemCloseSeparator, null);
            FileItemCloseSeparator.Name = "FileItemCloseSeparator";
            FileItemCloseSeparator.Size = new Size(141, 6);
            // 
            // FileItemClose
            // 
            CommandManager.SetCommandItem(FileItemClose, CommandItemClose);
            FileItemClose.Name = "FileItemClose";
            FileItemClose.ShortcutKeys = Keys.F12;
            FileItemClose.Size = new Size(144, 22);
            FileItemClose.Text = "閉じる(&X)";
            // 
            // EditMenu
            // 
            CommandManager.SetCommandItem(EditMenu, null);
            EditMenu.DropDownItems.AddRange(new ToolStripItem[] {
                EditItemUserId,
                EditItemCertificate});
            EditMenu.Name = "EditMenu";
            EditMenu.Size = new Size(57, 20);
            EditMenu.Text = "編集(&E)";
            // 
            // EditItemUserId
            // 
            CommandManager.SetCommandItem(EditItemUserId, CommandItemUserId);
            EditItemUserId.Name = "EditItemUserId";
            EditItemUserId.Size = new Size(193, 22);
            EditItemUserId.Text = "利用者IDの登録(&U)...";
            // 
            // EditItemCertificate
            // 
            CommandManager.SetCommandItem(EditItemCertificate, CommandItemCertificate);
            EditItemCertificate.Name = "EditItemCertificate";
            EditItemCertificate.Size = new Size(193, 22);
            EditItemCertificate.Text = "電子証明書の変更(&D)...";
            // 
            // ViewMenu
            // 
            CommandManager.SetCommandItem(ViewMenu, null);
            ViewMenu.DropDownItems.AddRange(new ToolStripItem[] {
                ViewItemMenuActive});
            ViewMenu.Name = "ViewMenu";
            ViewMenu.Size = new Size(58, 20);
            ViewMenu.Text = "表示(&V)";
            // 
            // ViewItemMenuActive
            // 
            CommandManager.SetCommandItem(ViewItemMenuActive, CommandItemActiveMenu);
            ViewItemMenuActive.Name = "ViewItemMenuActive";
            ViewItemMenuActive.ShortcutKeys = Keys.Shift | Keys.F4;
            ViewItemMenuActive.Size = new Size(177, 22);
            ViewItemMenuActive.Text = "メニュー(&M)";
            // 
            // HelpMenu
            // 
            CommandManager.SetCommandItem(HelpMenu, null);
            HelpMenu.DropDownItems.AddRange(new ToolStripItem[] {
                HelpItemContents,
                HelpItemSearch,
                HelpItemKeyword});
            HelpMenu.Name = "HelpMenu";
            HelpMenu.Size = new Size(65, 20);
            HelpMenu.Text = "ヘルプ(&H)";
            // 
            // HelpItemContents
            // 
            CommandManager.SetCommandItem(HelpItemContents, CommandItemHelpContents);
            HelpItemContents.Name = "HelpItemContents";
            HelpItemContents.ShortcutKeys = Keys.F1;
            HelpItemContents.Size = new Size(141, 22);
            HelpItemContents.Text = "目次(&C)...";
            // 
            // HelpItemSearch
            // 
            CommandManager.SetCommandItem(HelpItemSearch, CommandItemHelpSearch);
            HelpItemSearch.Name = "HelpItemSearch";
            HelpItemSearch.Size = new Size(141, 22);
            HelpItemSearch.Text = "検索(&S)...";
            // 
            // HelpItemKeyword
            // 
            CommandManager.SetCommandItem(HelpItemKeyword, CommandItemHelpKeyword);
            HelpItemKeyword.Name = "HelpItemKeyword";
            HelpItemKeyword.Size = new Size(141, 22);
            HelpItemKeyword.Text = "キーワード(&I)...";
            // 
            // Panel
            // 
            Panel.Controls.Add(TableLayoutPanel);
            Panel.Dock = DockStyle.Fill;
            Panel.Location = new Point(0, 88);
            Panel.Name = "Panel";
            Panel.Size = new Size(564, 427);
            Panel.TabIndex = 3;
            // 
            // TableLayoutPanel
            // 
            TableLayoutPanel.ColumnCount = 1;
            TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            TableLayoutPanel.Controls.Add(LabeledDateSubmission, 0, 0);
            TableLayoutPanel.Controls.Add(TabControl, 0, 2);
            TableLayoutPanel.Dock = DockStyle.Fill;
            TableLayoutPanel.Location = new Point(12, 12);
            TableLayoutPanel.Margin = new Padding(3, 18, 3, 3);
            TableLayoutPanel.Name = "TableLayoutPanel";
            TableLayoutPanel.RowCount = 3;
            TableLayoutPanel.RowStyles.Add(new RowStyle());
            TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
            TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            TableLayoutPanel.Size = new Size(540, 403);
            TableLayoutPanel.TabIndex = 3;
            // 
            // LabeledDateSubmission
            // 
            LabeledDateSubmission.ClientProcess = null;
            LabeledDateSubmission.Holidays = null;
            LabeledDateSubmission.LabelText = "提出年月日(&T)";
            LabeledDateSubmission.Location = new Point(0, 0);
            LabeledDateSubmission.MaxLabelLength = 15;
            LabeledDateSubmission.Name = "LabeledDateSubmission";
            LabeledDateSubmission.Size = new Size(208, 20);
            LabeledDateSubmission.TabIndex = 0;
            // 
            // TabControl
            // 
            TabControl.Controls.Add(TabPage);
            TabControl.Dock = DockStyle.Fill;
            TabControl.Location = new Point(0, 38);
            TabControl.Name = "TabControl";
            TabControl.SelectedIndex = 0;
            TabControl.Size = new Size(540, 365);
            TabControl.TabIndex = 1;
            TabControl.SelectedIndexChanged += TabControl_SelectedIndexChanged;
            // 
            // TabPage
            // 
            TabPage.Controls.Add(TabItem);
            TabPage.Location = new Point(4, 22);
            TabPage.Name = "TabPage";
            TabPage.Padding = new Padding(3);
            TabPage.Size = new Size(532, 339);
            TabPage.TabIndex = 0;
            TabPage.Text = "申請届名";
            TabPage.UseVisualStyleBackColor = true;
            // 
            // TabItem
            // 
            TabItem.Dock = DockStyle.Fill;
            TabItem.Location = new Point(3, 3);
            TabItem.Name = "TabItem";
            TabItem.NotifiedByPaperChecked = false;
            TabItem.SendItemType = SendItemType.None;
            TabItem.Size = new Size(526, 333);
            TabItem.TabIndex = 0;
            // 
            // HeaderLabel
            // 
            HeaderLabel.Dock = DockStyle.Fill;
            HeaderLabel.Font = new Font("MS UI Gothic", 9F, FontStyle.Bold);
            HeaderLabel.Location = new Point(0, 0);
            HeaderLabel.Name = "HeaderLabel";
            HeaderLabel.Size = new Size(200, 22);
            HeaderLabel.StateVisible = false;
            HeaderLabel.TabIndex = 2;
            HeaderLabel.TabStop = false;
            HeaderLabel.Text = "【利用者ID】";
            // 
            // CommandManager
            // 
            CommandManager.CommandItems.AddRange(new TormetoCommandItem[] {
                CommandItemClose,
                CommandItemActiveMenu,
                CommandItemExecute,
                CommandItemUserId,
                CommandItemCertificate,
                CommandItemHelpContents,
                CommandItemHelpSearch,
                CommandItemHelpKeyword});
            CommandManager.Parent = this;
            CommandManager.Command += CommandManager_Command;
            // 
            // CommandItemHelpContents
            // 
            CommandItemHelpContents.CommandItemType = CommandItemType.HelpContents;
            CommandItemHelpContents.CommandName = "HelpContents";
            // 
            // CommandItemExecute
            // 
            CommandItemExecute.CommandName = "Execute";
            // 
            // CommandItemClose
            // 
            CommandItemClose.CommandName = "Close";
            // 
            // CommandItemActiveMenu
            // 
            CommandItemActiveMenu.CommandName = "ActiveMenu";
            // 
            // CommandItemUserId
            // 
            CommandItemUserId.CommandName = "UserId";
            // 
            // CommandItemCertificate
            // 
            CommandItemCertificate.CommandName = "Certificate";
            // 
            // CommandItemHelpSearch
            // 
            CommandItemHelpSearch.CommandItemType = CommandItemType.HelpSearch;
            CommandItemHelpSearch.CommandName = "HelpSearch";
            // 
            // CommandItemHelpKeyword
            // 
            CommandItemHelpKeyword.CommandItemType = CommandItemType.HelpKeyword;
            CommandItemHelpKeyword.CommandName = "HelpKeyword";
            // 
            // LabelTestMode
            // 
            LabelTestMode.AutoTextSize = false;
            LabelTestMode.BackColor = Color.Transparent;
            LabelTestMode.Dock = DockStyle.Fill;
            LabelTestMode.Font = new Font("MS UI Gothic", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(128)));
            LabelTestMode.ForeColor = Color.Red;
            LabelTestMode.InfoBackground = true;
            LabelTestMode.Location = new Point(200, 0);
            LabelTestMode.Name = "LabelTestMode";
            LabelTestMode.Size = new Size(444, 22);
            LabelTestMode.TabIndex = 6;
            LabelTestMode.Text = "検証環境接続中";
            // 
            // PanelHeader
            // 
            PanelHeader.AutoSize = true;
            PanelHeader.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            PanelHeader.Controls.Add(TableLayoutPanelHeader);
            PanelHeader.Dock = DockStyle.Top;
            PanelHeader.Location = new Point(0, 66);
            PanelHeader.Name = "PanelHeader";
            PanelHeader.Padding = new Padding(0);
            PanelHeader.Size = new Size(564, 22);
            PanelHeader.TabIndex = 7;
            // 
            // TableLayoutPanelHeader
            // 
            TableLayoutPanelHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            TableLayoutPanelHeader.ColumnCount = 2;
            TableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            TableLayoutPanelHeader.ColumnStyles.Add(new ColumnStyle());
            TableLayoutPanelHeader.Controls.Add(HeaderLabel, 0, 0);
            TableLayoutPanelHeader.Controls.Add(LabelTestMode, 1, 0);
            TableLayoutPanelHeader.Location = new Point(0, 0);
            TableLayoutPanelHeader.Margin = new Padding(0);
            TableLayoutPanelHeader.Name = "TableLayoutPanelHeader";
            TableLayoutPanelHeader.RowCount = 1;
            TableLayoutPanelHeader.RowStyles.Add(new RowStyle());
            TableLayoutPanelHeader.Size = new Size(564, 22);
            TableLayoutPanelHeader.TabIndex = 7;
            // 
            // DenshiShinseiSendForm
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(564, 561);
            Controls.Add(Panel);
            Controls.Add(PanelHeader);
            Controls.Add(FunctionBar);
            Controls.Add(ToolBar);
            Controls.Add(StatusBar);
            Controls.Add(MainMenu);
            MainMenuStrip = MainMenu;
            MinimumSize = new Size(580, 600);
            Name = "DenshiShinseiSendForm";
            Text = "電子申請";
            Resize += DenshiShinseiSendForm_Resize;
            ToolBar.ResumeLayout(false);
            ToolBar.PerformLayout();
            StatusBar.ResumeLayout(false);
            StatusBar.PerformLayout();
            MainMenu.ResumeLayout(false);
            MainMenu.PerformLayout();
            Panel.ResumeLayout(false);
            TableLayoutPanel.ResumeLayout(false);
            TabControl.ResumeLayout(false);
            TabPage.ResumeLayout(false);
            PanelHeader.ResumeLayout(false);
            TableLayoutPanelHeader.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        /// <summary>
        /// Returns control to the launcher menu through the client info.
        /// </summary>
        private class ActiveMenuCommand : CommandBase<DenshiShinseiSendForm>
        {
            public ActiveMenuCommand(DenshiShinseiSendForm form, ClientProcessInfo clientInfo) : base(form, clientInfo)
            {
            }

            public override Action ExecuteCommandAction
            {
                get { return ClientInfo.ActivateLauncherMenu; }
            }
        }

        /// <summary>
        /// Hands certificate changes to the controller.
        /// </summary>
        private class CertificateCommand : CommandBase<DenshiShinseiSendForm>
        {
            private readonly DenshiShinseiSendController m_Controller;

            public CertificateCommand(DenshiShinseiSendForm form, ClientProcessInfo clientInfo, DenshiShinseiSendController controller)
                : base(form, clientInfo)
            {
                m_Controller = controller;
            }

            public override Action ExecuteCommandAction
            {
                get { return () => m_Controller.ChangeCertificate(); }
            }
        }

        /// <summary>
        /// Closes the form, which runs OnClosing and so saves settings.
        /// </summary>
        private class CloseCommand : CommandBase<DenshiShinseiSendForm>
        {
            public CloseCommand(DenshiShinseiSendForm form, ClientProcessInfo clientInfo) : base(form, clientInfo)
            {
            }

            public override Action ExecuteCommandAction
            {
                get { return TargetForm.Close; }
            }
        }

        /// <summary>
        /// Runs the whole send: validate, build conditions, call BatchApply, report the result and,
        /// outside demo mode, record serial-number use and history before closing. The form stays
        /// open when validation fails, the user cancels or an error status comes back.
        /// </summary>
        protected class ExecuteCommand : CommandBase<DenshiShinseiSendForm>
        {
            private readonly IReadOnlyCollection<BECommonDataArea> m_DataAreaList;
            private readonly DenshiShinseiSendCondition m_Condition;
            private readonly DenshiShinseiSendController m_Controller;

            public ExecuteCommand(DenshiShinseiSendForm form, ClientProcessInfo clientInfo, IReadOnlyCollection<BECommonDataArea> dataAreaList, DenshiShinseiSendCondition condition, DenshiShinseiSendController controller)
                : base(form, clientInfo)
            {
                m_DataAreaList = dataAreaList;
                m_Condition = condition;
                m_Controller = controller;
            }

            public override Action ExecuteCommandAction
            {
                get
                {
                    return () =>
                    {
                        if (!TargetForm.ValidateFormItemValues())
                        {
                            return;
                        }

                        var applyConditionList = TargetForm.CreateApplyConditionList();
                        var result = m_Controller.BatchApply(applyConditionList);
                        // A cancelled batch returns silently. An error status shows its message
                        // and keeps the form open so the user can correct and retry.
                        if (result.Cancellation)
                        {
                            return;
                        }
                        if (result.Status == BusinessStatus.Error)
                        {
                            TargetForm.ShowExclamation(result.ErrorMessage);
                            return;
                        }

                        // Taken from the sorted condition list, so the completion message lists
                        // item names in submission order.
                        var sendItemTypeList = applyConditionList.ConvertAll(condition => condition.SendItemType);
                        TargetForm.ShowInformation(CreateCompletedMessage(sendItemTypeList, result.Target));
                        if(!m_Controller.IsDemoMode)
                        {
                            // Each condition for which UsesSerialNumber is true adds one.
                            TargetForm.FdNumCount += applyConditionList.Count(condition => UsesSerialNumber(condition.SendItemType));
                            RegistFdRirekiData(applyConditionList);
                        }

                        // Closing goes through OnClosing, which saves settings.
                        TargetForm.Close();
                    };
                }

            }
            /// <summary>
            /// True for IsShahoProcedure types other than Shaho70TotatsuTodoke, and for every
            /// IsKoyoProcedure type.
            /// </summary>
            private bool UsesSerialNumber(SendItemType sendItemType)
            {
                return DenshiShinseiSendTool.IsShahoProcedure(sendItemType) && sendItemType != SendItemType.Shaho70TotatsuTodoke || DenshiShinseiSendTool.IsKoyoProcedure(sendItemType);
            }

            /// <summary>
            /// Only IsShahoProcedure types other than Shaho70TotatsuTodoke get a history record;
            /// IsKoyoProcedure items add to FdNumCount without one. SerialNumber is parsed back to
            /// an int, so "7" gives 7.
            /// </summary>
            private void RegistFdRirekiData(List<BEDenshiShinseiApplyCondition> applyConditionList)
            {
                applyConditionList.ForEach(condition =>
                {
                    if (DenshiShinseiSendTool.IsShahoProcedure(condition.SendItemType) && condition.SendItemType != SendItemType.Shaho70TotatsuTodoke)
                    {
                        var rirekiData = CreateRirekiData(condition.SendItemType, int.Parse(condition.SerialNumber));
                        m_Controller.RegistShahoFdRireki(rirekiData);
                    }
                });
            }

            /// <summary>
            /// Builds one history row. The nested mapping covers five send item types and throws
            /// for any other. FdNum and DataKensu are narrowed to short.
            /// </summary>
            private BEShahoFdRireki CreateRirekiData(SendItemType sendItemType, int fdNumber)
            {
                TodokeType convertToTodokeType(SendItemType type)
                {
                    switch (type)
                    {
                        case SendItemType.ShoyoShiharaiTodoke:
                            return TodokeType.ShoyoShiharaiTodoke;
                        case SendItemType.SanteiKisoTodoke:
                            return TodokeType.SanteiKisoTodoke;
                        case SendItemType.GetsugakuHenkouTodoke:
                            return TodokeType.GetsugakuHenkouTodoke;
                        case SendItemType.ShahoShutokuTodoke:
                            return TodokeType.ShahoShutokuTodoke;
                        case SendItemType.ShahoSoushitsuTodoke:
                            return TodokeType.ShahoSoushitsuTodoke;
                        default:
                            throw new TormetoArgumentException("想定外の引数SendItemTypeが指定されました。");
                    }
                }

                var newItem = new BEShahoFdRireki
                {
                    UserId = ClientInfo.CallReceiver.LogOnUserId,
                    TodokeKubun = convertToTodokeType(sendItemType),
                    SakuseiDate = IntDate.Today,
                    Teishutsusaki = PayDenshiShinseiTool.ConvertToTeishutsuMode(m_Condition.TeishutsuModes),
                    FdNum = (short)fdNumber,
                    DataKensu = (short)m_Controller.DenshiShinseiInfo.GetData(sendItemType).DataCount,
                    KaishaName = m_Controller.DenshiShinseiInfo.Kaisha.Name,
                    FdLayoutVer = m_Condition.FdLayoutVersion
                };

                // Always yields exactly ten slots: ElementAtOrDefault pads with null and drops
                // entries past the tenth. For example, three data areas fill slots 1–3 and leave
                // 4–10 null.
                var kaishaJohoList = CreateKaishaJohoList();
                var kaishaJoho = Enumerable.Range(0, 10)
                    .Select(i => kaishaJohoList.ElementAtOrDefault(i)).ToArray();
                // counter walks the ten slots in order, so the assignments below must stay in step
                // with it.
                int counter = 0;
                newItem.KaishaJyoho1 = kaishaJoho[counter++];
                newItem.KaishaJyoho2 = kaishaJoho[counter++];
                newItem.KaishaJyoho3 = kaishaJoho[counter++];
                newItem.KaishaJyoho4 = kaishaJoho[counter++];
                newItem.KaishaJyoho5 = kaishaJoho[counter++];
                newItem.KaishaJyoho6 = kaishaJoho[counter++];
                newItem.KaishaJyoho7 = kaishaJoho[counter++];
                newItem.KaishaJyoho8 = kaishaJoho[counter++];
                newItem.KaishaJyoho9 = kaishaJoho[counter++];
                newItem.KaishaJyoho10 = kaishaJoho[counter++];
                return newItem;
            }

            /// <summary>
            /// Returns one formatted line per data area, or a single line for the main company when
            /// no data areas were given. Each line holds the calendar mode as an integer, then the
            /// term, the code left-aligned in four characters, and the name; a code "7" becomes "7
            /// " before the name.
            /// </summary>
            private List<string> CreateKaishaJohoList()
            {
                if (m_DataAreaList?.Count > 0)
                {
                    return m_DataAreaList.Select(dataArea =>
                        {
                            // Any data area without an explicit Wareki setting is recorded as
                            // Seireki.
                            var koyomi = dataArea.CompanyKoyomi.HasValue && dataArea.CompanyKoyomi.Value == KoyomiMode.Wareki ? (int)KoyomiMode.Wareki : (int)KoyomiMode.Seireki;
                            return string.Format("{0}{1}{2,-4}{3}",
                                    (int)koyomi, dataArea.CompanyTerm, dataArea.CompanyCode, dataArea.CompanyName);
                        }).ToList();
                }
                //データエリアがない場合はメイン会社情報でセット
                var kaishaJohoList = new List<string>();
                var kaishaData = m_Controller.DenshiShinseiInfo.Kaisha;
                kaishaJohoList.Add(string.Format("{0}{1}{2,-4}{3}",
                    (int)kaishaData.Koyomi, kaishaData.Nendo, kaishaData.Code, kaishaData.Name));
                return kaishaJohoList;
            }

            /// <summary>
            /// Builds the completion text: a fixed first line, then a route-specific line, and,
            /// when the apply result is not null, the bracketed item names followed by the send
            /// number and the send time in yyyy/MM/dd HH:mm:ss form. Any other send type throws.
            /// </summary>
            private string CreateCompletedMessage(List<SendItemType> sendItemTypeList, BEDenshiShinseiApply denshiShinseiApply)
            {
                var messageBuilder = new StringBuilder();
                messageBuilder.AppendLine("電子申請が完了しました。");
                switch (m_Controller.DenshiShinseiInfo.DenshiShinseiSendType)
                {
                    case DenshiShinseiSendType.EGov:
                        messageBuilder.AppendLine("審査状況、公文書、コメント通知は、「電子申請の照会(e-Gov)」処理で確認してください。");
                        break;
                    case DenshiShinseiSendType.Myna:
                        messageBuilder.AppendLine("ステータス、メッセージ、公文書は、「電子申請の照会(ﾏｲﾅﾎﾟｰﾀﾙ)」処理で確認してください。");
                        break;
                    default:
                        throw new InvalidOperationException("想定外のDenshiShinseiSendTypeが指定されました。");
                }

                if (denshiShinseiApply != null)
                {
                    messageBuilder.AppendLine();
                    messageBuilder.AppendLine(string.Join(string.Empty, sendItemTypeList.ConvertAll(item => "【" + Tool.GetEnumFieldText(item) + "】")));
                    messageBuilder.AppendLine("　送信番号：" + denshiShinseiApply.SendNumber);
                    messageBuilder.AppendLine("　送信日時：" + denshiShinseiApply.SendDate.ToSeirekiString("yyyy/MM/dd HH:mm:ss"));
                }

                return messageBuilder.ToString();
            }
        }

        /// <summary>
        /// Registers a user ID through the controller and, on success, refreshes the header with
        /// the new ID. It only has a command-table entry on the e-Gov route.
        /// </summary>
        private class UserIdCommand : CommandBase<DenshiShinseiSendForm>
        {
            private readonly DenshiShinseiSendController m_Controller;

            public UserIdCommand(DenshiShinseiSendForm form, ClientProcessInfo clientInfo, DenshiShinseiSendController controller)
                : base(form, clientInfo)
            {
                m_Controller = controller;
            }

            public override Action ExecuteCommandAction
            {
                get
                {
                    return () =>
                    {
                        if (!m_Controller.RegistUserId())
                        {
                            return;
                        }
                        // Writes the header directly rather than through m_SendState, matching the
                        // ToEGov header format.
                        TargetForm.HeaderLabel.Text = "【利用者ID】 " + m_Controller.EGovUserId;
                    };
                }
            }
        }

        #region SendItemTypeの並び順を定義する比較クラス
        /// <summary>
        /// Fixed submission order for ten send item types; for example, RodoGaisanKakutei (index 8)
        /// sorts after KoyoShutokuTodoke (index 3). Compare throws for any type not listed, so
        /// sorting a list that contains one fails.
        /// </summary>
        protected class SendItemTypeComparer : IComparer<SendItemType>
        {
            private static readonly List<SendItemType> s_PriorityList = new List<SendItemType>
            {
                SendItemType.SanteiKisoTodoke,
                SendItemType.GetsugakuHenkouTodoke,
                SendItemType.ShoyoShiharaiTodoke,
                SendItemType.KoyoShutokuTodoke,
                SendItemType.KoyoSoushitsuTodoke,
                SendItemType.ShahoShutokuTodoke,
                SendItemType.ShahoSoushitsuTodoke,
                SendItemType.Shaho70TotatsuTodoke,
                SendItemType.RodoGaisanKakutei,
                SendItemType.RodoZokaGaisan
            };

            public int Compare(SendItemType type1, SendItemType type2)
            {
                var type1Priority = s_PriorityList.IndexOf(type1);
                var type2Priority = s_PriorityList.IndexOf(type2);
                if (type1Priority == -1 || type2Priority == -1)
                {
                    throw new InvalidOperationException("想定外のSendItemTypeが指定されています。");
                }
                return type1Priority.CompareTo(type2Priority);
            }
        }
        #endregion

        #region e-Gov向け動作／マイナポータル向け動作定数
        /// <summary>
        /// Route-specific behaviour: captions, messages, size limits in bytes and header text.
        /// UserIdEnabled defaults to true, and only ToMyna overrides it.
        /// </summary>
        private abstract class SendStateBase
        {
            public abstract string CaptionAddText { get; }
            public abstract string DemoModeStatusMessage { get; }
            public abstract int GetAttachDocumentSizeLimit(TeishutsuModes teishutsusaki, SendItemType sendItemType);
            public abstract int GetTotalAttachDocumentSizeLimit(TeishutsuModes teishutsusaki, SendItemType sendItemType, bool attachedMulti);
            public virtual bool UserIdEnabled { get; } = true;
            public abstract string HeaderLabelTitle { get; }
            public abstract string CreateHeaderLabelText(TeishutsuModes teishutsusaki, SendItemType sendItemType, string userId);
        }

        private class ToEGov : SendStateBase
        {
            public override string CaptionAddText => "(e-Gov)";

            public override string DemoModeStatusMessage => "受付システムへの接続をシミュレート中";

            /// <summary>
            /// e-Gov limits ignore destination and type: 50 MB (52,428,800 bytes) per batch and 99
            /// MB (103,809,024 bytes) in total.
            /// </summary>
            public override int GetAttachDocumentSizeLimit(TeishutsuModes teishutsusaki, SendItemType sendItemType)
            {
                const int attachDocumentSizeLimitMegaByte = 50;
                return attachDocumentSizeLimitMegaByte * (int)(Math.Pow(1024, 2));
            }

            public override int GetTotalAttachDocumentSizeLimit(TeishutsuModes teishutsusaki, SendItemType sendItemType, bool attachedMulti)
            {
                const int attachDocumentSizeLimitMegaByte = 99;
                return attachDocumentSizeLimitMegaByte * (int)(Math.Pow(1024, 2));
            }

            public override string HeaderLabelTitle => "【利用者ID】";

            /// <summary>
            /// The title followed by the user ID.
            /// </summary>
            public override string CreateHeaderLabelText(TeishutsuModes teishutsusaki, SendItemType sendItemType, string userId)
            {
                return HeaderLabelTitle + " " + userId;
            }
        }

        private class ToMyna : SendStateBase
        {
            public override string CaptionAddText => "(ﾏｲﾅﾎﾟｰﾀﾙ)";

            public override bool UserIdEnabled => false;

            public override string DemoModeStatusMessage => "マイナポータルへの接続をシミュレート中";

            /// <summary>
            /// Per-batch limits: IsShahoProcedure types get 3 MB (3,145,728 bytes) for Shaho and
            /// 4.5 MB for Kenpo, and IsKoyoProcedure types get 3 MB. Any other destination or type
            /// throws.
            /// </summary>
            public override int GetAttachDocumentSizeLimit(TeishutsuModes teishutsusaki, SendItemType sendItemType)
            {
                if (DenshiShinseiSendTool.IsShahoProcedure(sendItemType))
                {
                    switch (teishutsusaki)
                    {
                        case TeishutsuModes.Shaho:
                            const int attachDocumentSizeLimitMegaByteShaho = 3;
                            return attachDocumentSizeLimitMegaByteShaho * (int)(Math.Pow(1024, 2));
                        case TeishutsuModes.Kenpo:
                            // The double is multiplied before the cast, so the half megabyte is
                            // kept: 4.5 × 1,048,576 = 4,718,592.
                            const double attachDocumentSizeLimitMegaByteKenpo = 4.5;
                            return (int)(attachDocumentSizeLimitMegaByteKenpo * Math.Pow(1024, 2));
                        default:
                            throw new TormetoArgumentException("想定外のteishutsusakiが指定されました。");
                    }
                }
                else if (DenshiShinseiSendTool.IsKoyoProcedure(sendItemType))
                {
                    const int attachDocumentSizeLimitMegaByte = 3;
                    return attachDocumentSizeLimitMegaByte * (int)(Math.Pow(1024, 2));
                }
                throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }

            /// <summary>
            /// Total limits: IsShahoProcedure types get 20 MB, raised to 30 MB (31,457,280 bytes)
            /// for SanteiKisoTodoke, GetsugakuHenkouTodoke and ShoyoShiharaiTodoke when
            /// attachedMulti is true. IsKoyoProcedure types get 9 MB (9,437,184 bytes). Any other
            /// destination or type throws.
            /// </summary>
            public override int GetTotalAttachDocumentSizeLimit(TeishutsuModes teishutsusaki, SendItemType sendItemType, bool attachedMulti)
            {
                if (DenshiShinseiSendTool.IsShahoProcedure(sendItemType))
                {
                    switch (teishutsusaki)
                    {
                        case TeishutsuModes.Shaho:
                        case TeishutsuModes.Kenpo:
                            if (sendItemType == SendItemType.SanteiKisoTodoke
                                || sendItemType == SendItemType.GetsugakuHenkouTodoke
                                || sendItemType == SendItemType.ShoyoShiharaiTodoke)
                            {
                                if (attachedMulti)
                                {
                                    const int attachDocumentSizeLimitMegaByteShahoKisoJohoTyotei = 30;
                                    return attachDocumentSizeLimitMegaByteShahoKisoJohoTyotei * (int)(Math.Pow(1024, 2));
                                }
                            }
                            const int attachDocumentSizeLimitMegaByteShaho = 20;
                            return attachDocumentSizeLimitMegaByteShaho * (int)(Math.Pow(1024, 2));
                        default:
                            throw new TormetoArgumentException("想定外のteishutsusakiが指定されました。");
                    }
                }
                else if (DenshiShinseiSendTool.IsKoyoProcedure(sendItemType))
                {
                    const int attachDocumentSizeLimitMegaByte = 9;
                    return attachDocumentSizeLimitMegaByte * (int)(Math.Pow(1024, 2));
                }
                throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
            public override string HeaderLabelTitle => "【提出先】";

            /// <summary>
            /// Header text is the title followed by the destination's display text for
            /// IsShahoProcedure types, or by a fixed text for IsKoyoProcedure types. Otherwise it
            /// is empty.
            /// </summary>
            public override string CreateHeaderLabelText(TeishutsuModes teishutsusaki, SendItemType sendItemType, string userId)
            {
                if (DenshiShinseiSendTool.IsShahoProcedure(sendItemType))
                {
                    return HeaderLabelTitle + " " + Tool.GetEnumFieldText<TeishutsuModes>(teishutsusaki);
                }
                else if (DenshiShinseiSendTool.IsKoyoProcedure(sendItemType))
                {
                    return HeaderLabelTitle + " 公共職業安定所";
                }
                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Base for the nested commands; it holds the target form and client info. A null
        /// ExecuteCommandAction makes CommandManager_Command do nothing.
        /// </summary>
        protected abstract class CommandBase<T> where T : ClientBase
        {
            public abstract Action ExecuteCommandAction { get; }

            protected T TargetForm { get;}
            protected ClientProcessInfo ClientInfo { get; }

            protected CommandBase(T targetForm, ClientProcessInfo clientInfo)
            {
                TargetForm = targetForm;
                ClientInfo = clientInfo;
            }
        }
    }
}
