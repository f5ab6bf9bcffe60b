/*
 * A dialog that lays the six master-data pages out as tabs and fills them from its own clone of a
 * SyncInfoContainer. It shows only the tabs whose page reports data, and it closes itself when no
 * page has any. An execute click on a page is re-raised as ClickExecute, carrying an ExecuteInfo
 * with that page's selected entities. The owner then passes a fresh container to UpdateEntities,
 * which carries the user's chosen operation and direction onto matching entities, swaps those
 * lists into the clone and refills the affected pages. The org page is paired with a
 * BumonViewController whose selection is mirrored both ways. The window size is read from a
 * roaming user profile on load and written back on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.UITools;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.ClTools.JkAutoIntegration.DataSyncDialog.CheckInAdvance;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 連動データ同期ダイアログ
    /// </summary>
    internal partial class JPDataSyncDialog : TormetoDialog
    {
        /// <summary>
        /// Passed to PageOrg only in OnLoad, so it must be assigned before the dialog is shown; a
        /// later change does not reach the page.
        /// </summary>
        public Func<BEBumon, string> FuncGetBumonFullCode { get; set; }

        /// <summary>
        /// Invoked in UpdateTabPages on every refresh that leaves the org tab visible; if this or
        /// FuncGetJkOrgList is unset or returns null, no new BumonViewController is created.
        /// </summary>
        public Func<List<BEBumon>> FuncGetPayBumonList { get; set; }

        public Func<List<BEJPOrg>> FuncGetJkOrgList { get; set; }

        /// <summary>
        /// Passed unchanged to each new BumonViewController.
        /// </summary>
        public Func<int, bool> FuncPayBumonIsOutOfIntegration { get; set; }
        
        /// <summary>
        /// Copied to PageOrg.InitalDirection in OnLoad, before the org page is first filled; None
        /// unless the owner sets it.
        /// </summary>
        public AutoIntegrationDirectionType OrgPriorityDirection { get; set; } = AutoIntegrationDirectionType.None;

        #region フィールド

        /// <summary>
        /// クライアント情報
        /// </summary>
        readonly ClientProcessInfo m_ClientInfo;

        /// <summary>
        /// Used for the staff reserve page and for building the rows of the check-in-advance
        /// dialog.
        /// </summary>
        readonly KoyomiMode m_Koyomi;

        /// <summary>
        /// 同期クラス
        /// </summary>
        SyncInfoContainer m_SourceContainer;

        /// <summary>
        /// 全ページ
        /// </summary>
        readonly Dictionary<DataSyncMasterType, PageJPMasterBase> m_AllPageDict = new Dictionary<DataSyncMasterType, PageJPMasterBase>();

        /// <summary>
        /// 部門選択コントローラー
        /// </summary>
        BumonViewController m_BumonViewController;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="syncContainer"></param>
        public JPDataSyncDialog(SyncInfoContainer syncContainer, ClientProcessInfo clientInfo, KoyomiMode koyomi)
        {
            // This runs first because the page fields it creates are stored into m_AllPageDict
            // below. The null checks come after it, and koyomi is not checked.
            InitializeComponent();

            if (syncContainer == null)
            {
                throw new ArgumentNullException("syncContainer");
            }
            if (clientInfo == null)
            {
                throw new ArgumentNullException("clientInfo");
            }

            // The dialog keeps the result of Clone rather than the caller's object; UpdateEntities
            // later replaces individual lists on it.
            this.m_SourceContainer = (SyncInfoContainer)syncContainer.Clone();
            this.m_ClientInfo = clientInfo;
            this.m_Koyomi = koyomi;

            // タブページの初期化
            this.m_AllPageDict[DataSyncMasterType.Comp] = this.PageComp;
            // Each master type is mapped to its page here, and FocusRow looks pages up by the same
            // key.
            this.m_AllPageDict[DataSyncMasterType.Post] = this.PagePost;
            this.m_AllPageDict[DataSyncMasterType.PayItemName] = this.PagePayItemName;
            this.m_AllPageDict[DataSyncMasterType.Org] = this.PageOrg;
            this.m_AllPageDict[DataSyncMasterType.Staff] = this.PageStaff;
            this.m_AllPageDict[DataSyncMasterType.StaffReserve] = this.PageStaffReserve;

            foreach (var page in this.m_AllPageDict.Values)
            {
                // Every page gets the same client info the dialog uses for profiles and
                // sub-dialogs.
                page.ClientInfo = clientInfo;
            }

            // This event is wired in code rather than in the designer, and
            // PageStaff_ClickStaffRefButton re-raises it as the dialog's own ClickStaffRefButton.
            PageStaff.ClickStaffRefButton += PageStaff_ClickStaffRefButton;

        }
        #endregion


        #region TormetoDialog メンバ
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // These are assigned before UpdateTabPages below first fills the org page.
            PageOrg.InitalDirection = OrgPriorityDirection;
            PageOrg.FuncGetBumonFullCode = FuncGetBumonFullCode;

            // The saved size is applied before the pages are filled.
            this.LoadProfile();

            // Every DataSyncMasterType value is loaded with calledOnLoad true; if no page ends up
            // with data, UpdateTabPages closes the dialog during load.
            this.UpdateTabPages(Enum.GetValues(typeof(DataSyncMasterType)).OfType<DataSyncMasterType>().ToList(), true);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // This runs after base.OnClosing without checking e.Cancel, so the size is written
            // even if closing is cancelled.
            this.SaveProfile();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The designer hides ButtonOK, so F5 instead clicks the hidden button of the page on
            // the selected tab. Each tab holds its page as its only child, and the button is found
            // by the name the page reports in OkButtonName.
            if (keyData == Keys.F5 && !this.ButtonOK.Visible)
            {
                var selectedPage = (PageJPMasterBase)this.TabMain.SelectedTab.Controls[0];
                // Find searches nested controls; indexing [0] requires a control with that name to
                // exist on the page.
                var hiddenButton = (TormetoButton)selectedPage.Controls.Find(selectedPage.OkButtonName, true)[0];
                hiddenButton.PerformClick();
                // Returning true marks F5 as handled so it goes no further.
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            FormExtensions.WakeupAndForeground(this);
        }

        protected override void OnHelp(EventArgs e)
        {
            this.ShowHelp(HelpNavigator.Topic, "z_JinKyu/JinKyu_SOSA.htm#3");
        }

        private void SaveProfile()
        {
            // The profile is disposed when the using block ends, after Save.
            using (ProfileSettings profile = ProfileSettings.CreateRoamingUserProfile(this.m_ClientInfo))
            {
                // The current Size is stored through SetDpiSize under the section and key defined
                // in ProfileDefine.
                profile.Sections[ProfileDefine.SectionName].Entries[ProfileDefine.Keys.WindowSize].SetDpiSize(this.Size);
                profile.Save();
            }
        }

        private void LoadProfile()
        {
            using (ProfileSettings profile = ProfileSettings.CreateRoamingUserProfile(this.m_ClientInfo))
            {
                // The current, designer-set size is passed to GetDpiSize along with the stored
                // entry, and the result becomes the window size.
                this.Size = profile.Sections[ProfileDefine.SectionName].Entries[ProfileDefine.Keys.WindowSize].GetDpiSize(this.Size);
            }
        }

        #endregion

        /// <summary>
        /// ページを更新する
        /// </summary>
        /// <param name="updateTargetList">更新対象のデータ同期マスタタイプのリスト</param>
        /// <param name="calledOnLoad">更新がOnLoadイベント内から呼ばれたかどうか</param>
        private void UpdateTabPages(List<DataSyncMasterType> updateTargetList, bool calledOnLoad)
        {
            // This pairs with ResumeLayout at the end, so the tab and page changes are laid out
            // once.
            this.SuspendLayout();

            var syncContainer = this.m_SourceContainer;

            // Staff entities are split only when Staff or StaffReserve is being refreshed. One
            // entity can land in both lists when it has both reserve and non-reserve contents, and
            // an entity with neither goes into no list.
            var reserveEntityList = new List<BESyncInfo<BEShainInformation, BEJPStaff>>();
            var otherStaffEntitityList = new List<BESyncInfo<BEShainInformation, BEJPStaff>>();

            if (updateTargetList.Any(target => target == DataSyncMasterType.Staff || target == DataSyncMasterType.StaffReserve))
            {
                syncContainer.ShainInfoEntityList.ForEach(entity =>
                {
                    if (JPDataSyncTool.GetStaffReserveContentList(entity).Count > 0)
                    {
                        reserveEntityList.Add(entity);
                    }

                    if (JPDataSyncTool.GetStaffNotReserveContentList(entity).Count > 0)
                    {
                        otherStaffEntitityList.Add(entity);
                    }
                });
            }

            // Only the listed pages are refilled; the other pages keep their current rows.
            updateTargetList.ForEach(dataSyncMasterType =>
            {
                switch (dataSyncMasterType)
                {
                    case DataSyncMasterType.Comp:
                        this.PageComp.SetValues(syncContainer.KaishaEntityList, calledOnLoad);
                        break;
                    case DataSyncMasterType.Post:
                        this.PagePost.SetValues(syncContainer.YakushokuEntityList, calledOnLoad);
                        break;
                    case DataSyncMasterType.PayItemName:
                        this.PagePayItemName.SetValues(syncContainer.KyuyoTaikeiEntityList, calledOnLoad);
                        break;
                    case DataSyncMasterType.Org:
                        this.PageOrg.SetValues(syncContainer.BumonEntityList, calledOnLoad);
                        break;
                    case DataSyncMasterType.Staff:
                        this.PageStaff.SetValues(otherStaffEntitityList, calledOnLoad);
                        break;
                    case DataSyncMasterType.StaffReserve:
                        this.PageStaffReserve.SetValues(reserveEntityList, this.m_Koyomi, calledOnLoad);
                        break;
                    default:
                        break;
                }
            });

            // Visibility is decided over all pages, not just the refreshed ones, by taking the
            // TabPage that hosts each page whose ExistsData is true.
            var validTabs = this.m_AllPageDict.Values.Where(page => page.ExistsData).Select(page =>(TabPage)( page.Parent)).ToList();

            // When no page has data left, for example after the last remaining page was executed
            // and refreshed, the dialog closes itself.
            if (validTabs.Count<1)
            {
                this.Close();
                return;
            }

            this.TabMain.TabPageVisible(validTabs);

            // The previous controller is disposed on every refresh before a new one may be created
            // below.
            this.m_BumonViewController?.Dispose();


            // A controller is rebuilt only while the org tab stays visible, using fresh pay-side
            // and linked-side org lists and the current bumon entities.
            if (validTabs.Exists(list => list.Equals(this.TabPageOrg)))
            {
                var bumonList = FuncGetPayBumonList?.Invoke();
                var orgList = FuncGetJkOrgList?.Invoke();
                if (bumonList != null && orgList != null)
                {
                    this.m_BumonViewController = new BumonViewController(m_ClientInfo, bumonList, orgList, this, syncContainer.BumonEntityList, FuncPayBumonIsOutOfIntegration);
                    // Selections in the controller are mirrored to the org page through
                    // BumonViewController_SelectedIndexChanged.
                    this.m_BumonViewController.SelectedIndexChanged += BumonViewController_SelectedIndexChanged;
                }
            }
            else
            {
                this.m_BumonViewController = null;

            }

            this.ResumeLayout(true);

        }

        /// <summary>
        /// 画面内容と同期クラスを同期させる
        /// </summary>
        /// <param name="syncContainer">OKボタンが押されたときの同期クラス</param>
        internal void UpdateEntities(List<DataSyncMasterType> updateTargetList , SyncInfoContainer syncContainer)
        {
            // A null container leaves both the entities and the pages unchanged.
            if (syncContainer == null)
            {
                return;
            }
            // The incoming container is cloned, and the clone's lists are the ones moved into
            // m_SourceContainer.
            var syncContainerClone = (SyncInfoContainer)syncContainer.Clone();

            updateTargetList.ForEach(dataSyncMasterType =>
            {
                switch (dataSyncMasterType)
                {
                    case DataSyncMasterType.Comp:
                        // Only the company page passes its selected rows here; the other pages
                        // pass all rows, so for companies, choices on unselected rows are not
                        // carried over.
                        this.SetCurrentReflectOperation(
                            new List<JPIntegrationMasterType> { JPIntegrationMasterType.Comp },
                            this.PageComp.RetrieveSelectedValues(),
                            syncContainerClone.KaishaEntityList
                        );

                        this.m_SourceContainer.KaishaEntityList = syncContainerClone.KaishaEntityList;
                        break;
                    case DataSyncMasterType.Post:
                        this.SetCurrentReflectOperation(
                            new List<JPIntegrationMasterType> { JPIntegrationMasterType.Post },
                            this.PagePost.RetrieveAllValues(),
                            syncContainerClone.YakushokuEntityList
                        );
                        this.m_SourceContainer.YakushokuEntityList = syncContainerClone.YakushokuEntityList;
                        break;
                    case DataSyncMasterType.PayItemName:
                        this.SetCurrentReflectOperation(
                            new List<JPIntegrationMasterType> { JPIntegrationMasterType.PayItemName },
                            this.PagePayItemName.RetrieveAllValues(),
                            syncContainerClone.KyuyoTaikeiEntityList
                        );
                        this.m_SourceContainer.KyuyoTaikeiEntityList = syncContainerClone.KyuyoTaikeiEntityList;
                        break;
                    case DataSyncMasterType.Org:
                        this.SetCurrentReflectOperation(
                            new List<JPIntegrationMasterType> { JPIntegrationMasterType.Org },
                            this.PageOrg.RetrieveAllValues(),
                            syncContainerClone.BumonEntityList
                        );
                        this.m_SourceContainer.BumonEntityList = syncContainerClone.BumonEntityList;
                        break;
                    // Staff and StaffReserve share one branch that reads PageStaff for every staff
                    // master type; if both types are listed, the branch runs twice.
                    case DataSyncMasterType.Staff:
                    case DataSyncMasterType.StaffReserve:
                        this.SetCurrentReflectOperation(
                            BEShainInformation.StaffJPIntegrationMasterTypes.ToList(),
                            this.PageStaff.RetrieveAllValues(),
                            syncContainerClone.ShainInfoEntityList
                        );
                        this.m_SourceContainer.ShainInfoEntityList = syncContainerClone.ShainInfoEntityList;
                        break;
                    default:
                        break;
                }
            });

            // The listed pages are refilled from the updated lists, which may hide tabs or close
            // the dialog.
            this.UpdateTabPages(updateTargetList, false);
        }

        /// <summary>
        /// This copies the user's choices from the rows on screen onto the matching entities of the
        /// fresh list. New entities without a match keep whatever values they came with.
        /// </summary>
        private void SetCurrentReflectOperation<TPay, TJk>(
            List<JPIntegrationMasterType> targetMasterTypeList,
            List<BESyncInfo<TPay, TJk>> currentEntityList,
            List<BESyncInfo<TPay, TJk>> newEntityList

        )
            where TPay : class, IMasterIntId
            where TJk : class, IMasterIntId
        {

            // Rows are keyed by the pair of pay-side Id and linked-side Id, with either one
            // allowed to be null. ToDictionary throws if two rows share a pair.
            var currentDict = currentEntityList.ToDictionary(target => new JPKeys(target.PayEntity?.Id, target.JkEntity?.Id));

            newEntityList.ForEach(newEntity =>
            {

                // For example, a new entity with pay Id 5 and no linked entity matches only the
                // current row keyed (5, null).
                if (!currentDict.TryGetValue(new JPKeys(newEntity.PayEntity?.Id, newEntity.JkEntity?.Id), out var currentEntity))
                {
                    return;
                }

                this.SetCurrentReflectOperationCore(targetMasterTypeList, currentEntity, newEntity);

            });
        }

        private void SetCurrentReflectOperationCore<TPay, TJk>(
            List<JPIntegrationMasterType> targetMasterTypeList,
            BESyncInfo<TPay, TJk> currentEntity,
            BESyncInfo<TPay, TJk> newEntity
        )
            where TPay : class, IMasterIntId
            where TJk : class, IMasterIntId
        {

            // For each master type present in both entities' UnsyncContentDict, the operation and
            // direction are copied; types missing from either side are skipped.
            targetMasterTypeList.ForEach(targetMasterType =>
            {
                if (currentEntity.UnsyncContentDict.TryGetValue(targetMasterType, out var currentContent) && newEntity.UnsyncContentDict.TryGetValue(targetMasterType,out var newContent))
                {

                    newContent.OperationType = currentContent.OperationType;
                    newContent.DirectionType = currentContent.DirectionType;

                    // Pay detail lines are matched by pay UniqueId and linked-side
                    // LineDistinctionNumber. When the current content has no such list, no
                    // line-level choices are copied.
                    var staffPayDict = currentContent.StaffPayContentList?.ToDictionary(target => Tuple.Create(target.PayEntity?.UniqueId, target.JkEntity?.LineDistinctionNumber));
                    newContent.StaffPayContentList?.ForEach(target =>
                    {
                        if (staffPayDict != null && staffPayDict.TryGetValue(Tuple.Create(target.PayEntity?.UniqueId, target.JkEntity?.LineDistinctionNumber), out var currentPayContent))
                        {
                            target.OperationType = currentPayContent.OperationType;
                            target.DirectionType = currentPayContent.DirectionType;
                        }

                    });

                    // Family detail lines are matched with the same key pair and the same rule as
                    // the pay lines above.
                    var staffFamilyDict = currentContent.StaffFamilyContentList?.ToDictionary(target => Tuple.Create(target.PayEntity?.UniqueId, target.JkEntity?.LineDistinctionNumber));
                    newContent.StaffFamilyContentList?.ForEach(target =>
                    {
                        if (staffFamilyDict != null && staffFamilyDict.TryGetValue(Tuple.Create(target.PayEntity?.UniqueId, target.JkEntity?.LineDistinctionNumber), out var currentFamilyContent))
                        {
                            target.OperationType = currentFamilyContent.OperationType;
                            target.DirectionType = currentFamilyContent.DirectionType;
                        }

                    });

                }

            });
        }

        /// <summary>
        /// 社員タブから参照された値を返す
        /// </summary>
        /// <returns></returns>
        public StaffDetailCondition GetStaffDetailCondition(int rowIndex)
        {
            // This and the two methods below delegate to the staff page, which owns the row data
            // and the row navigation.
            return this.PageStaff.GetStaffDetailCondition(rowIndex);
        }

        /// <summary>
        /// 社員タブから参照された値を返す
        /// </summary>
        /// <returns></returns>
        public StaffDetailCondition GetPreviousDetailCondition(int rowIndex)
        {
            return this.PageStaff.GetPreviousDetailCondition(rowIndex);
        }

        public StaffDetailCondition GetNextDetailCondition(int rowIndex)
        {
            return this.PageStaff.GetNextDetailCondition(rowIndex);
        }

        public void FocusRow(DataSyncMasterType dataSyncMasterType, int rowIndex)
        {
            // This throws KeyNotFoundException for a type that has no entry in m_AllPageDict.
            this.m_AllPageDict[dataSyncMasterType].FocusRow(rowIndex);
        }

        private void TabMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching tabs hides the bumon view, which belongs to the org tab only.
            this.m_BumonViewController?.Hide();
        }

        [Category("PAY")]
        [Description("社員参照ボタンがクリックされたときに発生します。")]
        public event EventHandler<RowEventArgs> ClickStaffRefButton;

        private void PageStaff_ClickStaffRefButton(object sender, RowEventArgs e)
        {
            // The page's row event is re-raised with the dialog as the sender.
            this.ClickStaffRefButton?.Invoke(this, e);
        }



        [Category("PAY")]
        [Description("実行ボタンが押されたときに発生します。")]
        public event EventHandler<ClickExecuteEventArgs> ClickExecute;

        #region PageComp
        /// <summary>
        /// Every execute handler follows the same order: FixValues first, so on-screen edits are
        /// taken in, then RetrieveSelectedValues, then a new ExecuteInfo for that master type
        /// carrying the selection.
        /// </summary>
        private void PageComp_ClickExecute(object sender, EventArgs e)
        {
            this.PageComp?.FixValues();
            var entityList = this.PageComp?.RetrieveSelectedValues();

            var executeInfo = new ExecuteInfo(DataSyncMasterType.Comp);
            executeInfo.TargetContainer.KaishaEntityList = entityList;

            ClickExecuteEventArgs args = new ClickExecuteEventArgs { ExecuteInfo = executeInfo };

            this.ClickExecute?.Invoke(this, args);
        }
        #endregion

        #region PagePost
        private void PagePost_ClickExecute(object sender, EventArgs e)
        {
            this.PagePost?.FixValues();
            var entityList = this.PagePost?.RetrieveSelectedValues();

            var executeInfo = new ExecuteInfo(DataSyncMasterType.Post);
            executeInfo.TargetContainer.YakushokuEntityList = entityList;

            ClickExecuteEventArgs args = new ClickExecuteEventArgs { ExecuteInfo = executeInfo };

            this.ClickExecute?.Invoke(this, args);

        }
        #endregion

        #region PagePayItemName

        private void PagePayItemName_ClickExecute(object sender, EventArgs e)
        {
            this.PagePayItemName?.FixValues();
            var entityList = this.PagePayItemName?.RetrieveSelectedValues();

            var executeInfo = new ExecuteInfo(DataSyncMasterType.PayItemName);
            executeInfo.TargetContainer.KyuyoTaikeiEntityList = entityList;

            ClickExecuteEventArgs args = new ClickExecuteEventArgs { ExecuteInfo = executeInfo };

            this.ClickExecute?.Invoke(this, args);
        }

        #endregion

        #region PageOrg

        private void PageOrg_ClickExecute(object sender, EventArgs e)
        {
            this.PageOrg?.FixValues();
            var entityList = this.PageOrg?.RetrieveSelectedValues();

            // The org and staff reserve pages validate the selection and, when it fails, raise no
            // event; the company, post and pay item name pages do not validate.
            if (!this.PageOrg.ValidateValues(entityList))
            {
                return;
            }

            var executeInfo = new ExecuteInfo(DataSyncMasterType.Org);
            executeInfo.TargetContainer.BumonEntityList = entityList;

            ClickExecuteEventArgs args = new ClickExecuteEventArgs { ExecuteInfo = executeInfo };

            this.ClickExecute?.Invoke(this, args);
        }

        #endregion

        #region PageStaff

        private void PageStaff_ClickExecute(object sender, EventArgs e)
        {
            this.PageStaff?.FixValues();
            var entityList = this.PageStaff?.RetrieveSelectedValues();

            var executeInfo = new ExecuteInfo(DataSyncMasterType.Staff);
            executeInfo.TargetContainer.ShainInfoEntityList = entityList;

            // 不正データを削除
            executeInfo.InvalidData = PageJPMaster_Staff.ValidateValues(entityList);
            if (executeInfo.InvalidData.HasData)
            {
                PageJPMaster_Staff.RemoveInvalidData(executeInfo);
            }

            ClickExecuteEventArgs args = new ClickExecuteEventArgs { ExecuteInfo = executeInfo };
            this.ClickExecute?.Invoke(this, args);

        }

        #endregion

        #region PageStaffReserve

        private void PageStaffReserve_ClickExecute(object sender, EventArgs e)
        {
            this.PageStaffReserve?.FixValues();
            var entityList = this.PageStaffReserve?.RetrieveSelectedValues();
            if (!this.PageStaffReserve.ValidateValues(entityList))
            {
                return;
            }
            var executeInfo = new ExecuteInfo(DataSyncMasterType.StaffReserve);
            executeInfo.TargetContainer.ShainInfoEntityList = entityList;

            ClickExecuteEventArgs args = new ClickExecuteEventArgs {ExecuteInfo = executeInfo  };
            this.ClickExecute?.Invoke(this, args);
        }

        #endregion

        private void PageStaff_ClickCheckInAdvance(object sender, EventArgs e)
        {

            this.PageStaff?.FixValues();
            var selectedEntities = this.PageStaff?.RetrieveSelectedValues();

            // Nothing is opened without a checked row; a message asks the user to check the rows
            // to be synchronized.
            if (selectedEntities == null || selectedEntities.Count <= 0)
            {
                TormetoMessageBox.ShowExclamation(this, "同期を行うデータにチェックを付けてください。", this.Text);
                return;
            }

            var rowDataDict = new Dictionary<JPIntegrationMasterType, List<CheckInAdvanceRowData>>();

            selectedEntities.ForEach(entity =>
            {
                // The detail lists are sorted in place on the selected entities themselves before
                // the rows are built from them.
                foreach (var content in entity.UnsyncContentDict.Values)
                {
                    if (content.StaffPayContentList != null)
                    {
                        RowStaffPayEntityCollection.SortByEntity(content.StaffPayContentList);
                    }
                    if (content.StaffFamilyContentList != null)
                    {
                        RowFamilyEntityCollection.SortByEntity(content.StaffFamilyContentList);
                    }

                }

                // Rows are grouped by MasterType and appended per type in entity order; if two
                // staff each yield rows of one type, that type's list holds the first staff's rows
                // followed by the second's.
                foreach (var item in CheckInAdvanceRowDataConverter.ConvertToRowDataList(entity, this.m_Koyomi).ToLookup(row => row.MasterType))
                {
                    if (!rowDataDict.ContainsKey(item.Key))
                    {
                        rowDataDict[item.Key] = new List<CheckInAdvanceRowData>();
                    }

                    rowDataDict[item.Key].AddRange(item);
                }
            });

            using (var dialog = new CheckInAdvanceDialog(this.m_ClientInfo, rowDataDict))
            {
                // Automatic placement is turned off so the dialog opens at the point the staff
                // page reports below its check-in-advance button.
                dialog.StartPosition = FormStartPosition.Manual;
                dialog.AutoStartPosition = false;
                dialog.Location = this.PageStaff.ButtonCheckInAdvanceUnder;

                dialog.ShowDialog(this);
            }


        }

        #region PageOrg

        private void PageOrg_ClickBumonView(object sender, EventArgs e)
        {
            // Nothing happens when no controller exists, for example when either org list function
            // returned null.
            this.m_BumonViewController?.Show((PageOrg.ButtonBumonViewUnder));
        }

        private void PageOrg_ValueChanged(object sender, OrgValueChengedEventArgs e)
        {
            // Edits on the org page are pushed to the bumon view so the two stay consistent.
            this.m_BumonViewController?.UpdateItem(e.Entities);
        }

        private void PageOrg_InputFrameChanged(object sender, OrgValueChengedEventArgs e)
        {

            // Only the first entity of the event is used to select the matching item in the view.
            var entity = e.Entities?[0];
            if (entity == null)
            {
                return;
            }

            // The view item is found by the pay-side Id and the linked-side OldId.
            this.m_BumonViewController?.SelectItem(entity.PayEntity?.Id, entity.JkEntity?.OldId);
        }

        private void BumonViewController_SelectedIndexChanged(object sender, BumonViewItemEventArgs e)
        {
            // The reverse direction: a selection in the view selects the org page row with the
            // same pay Id and linked-side OldId.
            PageOrg.SelecteRow(e.SelectedItem?.PayBumon?.Id, e.SelectedItem?.JkOrg?.OldId);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components?.Dispose();
                }

                // The controller is created in code, not added to components, so it is disposed
                // here separately.
                if (this.m_BumonViewController != null)
                {
                    this.m_BumonViewController.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// コントロール設定情報の保存用
        /// </summary>
        private static class ProfileDefine
        {
            /// <summary>
            /// セクション名
            /// </summary>
            public const string SectionName = "JPDataSyncDialog";

            /// <summary>
            /// キー名
            /// </summary>
            public static class Keys
            {
                /// <summary>
                /// ウィンドウサイズ
                /// </summary>
                public const string WindowSize = "WindowSize";
            }
        }


    }
}
