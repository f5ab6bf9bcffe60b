/*
 * A WinForms dialog that shows one staff record's sync content on tabs, lets the user edit it, and
 * reports the edited record back through events. The constructor maps each integration master type
 * to its tab page and page control, initializes every page, and creates a temp-folder helper
 * before storing the first record. OnLoad restores the window size and the continuous-input flag,
 * then fills the tabs. Only tabs for the content that JPDataSyncTool.GetStaffNotReserveContentList
 * returns are shown. Previous/Next raise row events, ChangeTargetEntity swaps in another record,
 * and OK runs FixValues, Retrieve and Validate across those pages before raising ClickExecute.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.UITools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BusinessEntityShain = TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    internal class JPDataSyncIndividualDialog : TORMETO.UITools.TormetoDialog
    {
        /// <summary>
        /// Name of the subfolder, under the application's work directory, where double-clicked
        /// images are written as JPEG files before they are opened.
        /// </summary>
        private const string FolderNameToShowPicture = "Pic";

        /// <summary>
        /// Shared by page initialization, profile load/save and the temp folder helper.
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo = null;
        private readonly TempFolderManager m_TempFolderManager = null;

        /// <summary>
        /// The record currently shown; replaced only by UpdateEntity and read by the tab refresh
        /// and by the OK path.
        /// </summary>
        private BESyncInfo<BusinessEntityShain.BEShainInformation, BEJPStaff> m_TargetEntity = null;
        /// <summary>
        /// Row index from the caller's condition, echoed back in every RowEventArgs and in the
        /// StaffDetailCondition sent by ClickExecute.
        /// </summary>
        private int m_RowIndex;
        /// <summary>
        /// Handed only to the pay and family pages; the other pages never receive it.
        /// </summary>
        private readonly KoyomiMode m_KoyomiMode;

        private IContainer components = null;
        private TORMETO.Controls.TormetoTabControl TabMain;
        private TabPage TabPageStaffBasic;
        private TabPage TabPageStaffFaceImage;
        private TabPage TabPageStaffAddress;
        private TabPage TabPageStaffMap;
        private TabPage TabPageStaffPay;
        private TabPage TabPageStaffShaho;
        private TabPage TabPageStaffFamily;
        private PageJPMaster_StaffDetail PageBasic;
        private PageJPMaster_StaffImage PageFaceImage;
        private PageJPMaster_StaffDetail PageAddress;
        private PageJPMaster_StaffImage PageMap;
        private PageJPMaster_StaffPay PagePay;
        private PageJPMaster_StaffDetail PageShaho;
        private PageJPMaster_StaffFamily PageFamily;
        private TORMETO.Controls.TormetoLabel LabelDisplayName;
        private TabPage TabPageStaffWork;
        private PageJPMaster_StaffDetail PageStaffWork;
        private TORMETO.Controls.TormetoCheckBox CheckBoxContinuousInput;
        private TORMETO.Controls.TormetoButton ButtonPrevious;
        private TORMETO.Controls.TormetoButton ButtonNext;

        /// <summary>
        /// Backed directly by the check box, so the designer default (checked) applies until
        /// LoadProfile overwrites it; only LoadProfile sets it.
        /// </summary>
        [Browsable(false)]
        public bool IsContinuousInput
        {
            get { return this.CheckBoxContinuousInput.Checked; }
            private set { this.CheckBoxContinuousInput.Checked = value; }
        }

        /// <summary>
        /// Item1 is the tab to show or hide and Item2 the page that loads, fixes, retrieves and
        /// validates that master type's values. Every MasterType returned by the content list must
        /// have an entry here, or the indexer throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<JPIntegrationMasterType, Tuple<TabPage, PageJPMaster_StaffDetail>> m_DetailPageDict = new Dictionary<JPIntegrationMasterType, Tuple<TabPage, PageJPMaster_StaffDetail>>();

        public JPDataSyncIndividualDialog(StaffDetailCondition condition, ClientProcessInfo clientProcess, BaseFramework.KoyomiMode koyomi)
        {
            // Must run before InitializeDetailPageDict, because the tuples capture the control
            // fields created here.
            this.InitializeComponent();

            #region Argument check

            if (condition == null) { throw new ArgumentNullException("condition"); }
            if (condition.Entity == null) { throw new ArgumentNullException("condition", "Entity を設定する必要があります。"); }
            if (clientProcess == null) { throw new ArgumentNullException("clientProcess"); }

            #endregion

            m_ClientInfo = clientProcess;
            m_KoyomiMode = koyomi;

            // The dictionary must be filled before InitializeTabPages walks it.
            this.InitializeDetailPageDict();
            this.InitializeTabPages();

            // Created before UpdateEntity, which calls Reset on it; reversing these lines would
            // throw a NullReferenceException.
            m_TempFolderManager = new TempFolderManager(m_ClientInfo, FolderNameToShowPicture);

            this.UpdateEntity(condition);
        }

        private void InitializeDetailPageDict()
        {
            m_DetailPageDict[JPIntegrationMasterType.Staff]        = Tuple.Create<TabPage, PageJPMaster_StaffDetail>(this.TabPageStaffBasic, this.PageBasic);
            m_DetailPageDict[JPIntegrationMasterType.FaceImage]         = Tuple.Create<TabPage, PageJPMaster_StaffDetail>(this.TabPageStaffFaceImage, this.PageFaceImage);
            m_DetailPageDict[JPIntegrationMasterType.StaffWork]        = Tuple.Create<TabPage, PageJPMaster_StaffDetail>(this.TabPageStaffWork, this.PageStaffWork);
            m_DetailPageDict[JPIntegrationMasterType.StaffAddress]      = Tuple.Create<TabPage, PageJPMaster_StaffDetail>(this.TabPageStaffAddress, this.PageAddress);
            m_DetailPageDict[JPIntegrationMasterType.MapImage]          = Tuple.Create<TabPage, PageJPMaster_StaffDetail>(this.TabPageStaffMap, this.PageMap);
            m_DetailPageDict[JPIntegrationMasterType.StaffPay]          = Tuple.Create<TabPage, PageJPMaster_StaffDetail>(this.TabPageStaffPay, this.PagePay);
            m_DetailPageDict[JPIntegrationMasterType.StaffShaho] = Tuple.Create<TabPage, PageJPMaster_StaffDetail>(this.TabPageStaffShaho, this.PageShaho);
            m_DetailPageDict[JPIntegrationMasterType.StaffFamily]       = Tuple.Create<TabPage, PageJPMaster_StaffDetail>(this.TabPageStaffFamily, this.PageFamily);
        }

        private void InitializeTabPages()
        {
            foreach (var pair in m_DetailPageDict)
            {
                pair.Value.Item2.Initialize(pair.Key, m_ClientInfo);
            }
        }

        /// <summary>
        /// Restores the profile first so the saved size is in place before the tabs are filled; the
        /// first record is always loaded with forInitialize true.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.LoadProfile();

            this.InitializeFormItemValues(m_TargetEntity, true);
        }

        /// <summary>
        /// Saves the profile and deletes the whole temp work folder, including image folders from
        /// every record viewed in this dialog.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            this.SaveProfile();

            m_TempFolderManager.Delete();
        }

        protected override void OnHelp(EventArgs e)
        {
            this.ShowHelp(HelpNavigator.Topic, @"z_JinKyu/JinKyu_SOSA.htm#3");
        }

        /// <summary>
        /// Writes the window size with SetDpiSize and the continuous-input flag under the section
        /// named in ProfileDefine; LoadProfile reads the same two keys.
        /// </summary>
        private void SaveProfile()
        {
            using (var profile = ProfileSettings.CreateRoamingUserProfile(m_ClientInfo))
            {
                profile.Sections[ProfileDefine.SectionName].Entries[ProfileDefine.Keys.WindowSize].SetDpiSize(this.Size);
                profile.Sections[ProfileDefine.SectionName].Entries[ProfileDefine.Keys.ContinuousInput].SetBool(IsContinuousInput);

                profile.Save();
            }
        }

        /// <summary>
        /// Reads the two entries written by SaveProfile back into the window size and the check
        /// box, passing each getter the current value.
        /// </summary>
        private void LoadProfile()
        {
            using (var profile = TORMETO.BaseFramework.ProfileSettings.CreateRoamingUserProfile(m_ClientInfo))
            {
                this.Size = profile.Sections[ProfileDefine.SectionName].Entries[ProfileDefine.Keys.WindowSize].GetDpiSize(this.Size);
                IsContinuousInput = profile.Sections[ProfileDefine.SectionName].Entries[ProfileDefine.Keys.ContinuousInput].GetBool(IsContinuousInput);
            }
        }

        /// <summary>
        /// Builds the header as code, a space and name, then sets MaxTextLength to that text's
        /// length, as GetStringLength measures it, plus 2. For example, a measured length of 10
        /// gives 12.
        /// </summary>
        private void InitializeFormItemValues(BESyncInfo<BusinessEntityShain.BEShainInformation, BEJPStaff> entity, bool forInitialize)
        {
            this.LabelDisplayName.Text = entity.PayEntity.Shain.Code + " " + entity.PayEntity.Shain.Name;
            this.LabelDisplayName.MaxTextLength = BaseFramework.StringTool.GetStringLength(this.LabelDisplayName.Text) + 2;

            UpdateTabPages(entity, forInitialize);
        }

        /// <summary>
        /// Hides every tab, then builds the visible list and loads each page in the order
        /// GetStaffMasterTypeOrder gives. Pay and family pages use their own setters, which also
        /// take the calendar mode. Layout stays suspended until only the collected tabs are shown,
        /// and the first tab is then selected.
        /// </summary>
        private void UpdateTabPages(BESyncInfo<BusinessEntityShain.BEShainInformation, BEJPStaff> entity, bool forInitialize)
        {
            base.SuspendLayout();

            // Clearing the selection and hiding all tabs first keeps tabs from the previous record
            // from staying visible when the new record has less content.
            this.TabMain.SelectedIndex = -1;
            this.TabMain.TabPageVisible(new List<TabPage>());

            var visiblePages = new List<TabPage>();

            foreach (var name in JPDataSyncTool.GetStaffNotReserveContentList(entity).OrderBy(target => JPDataSyncTool.GetStaffMasterTypeOrder(target.MasterType)))
            {
                var dictPair = m_DetailPageDict[name.MasterType];

                var page = dictPair.Item1;
                visiblePages.Add(page);

                var pageBase = dictPair.Item2;
                // Pay and family pages are checked before the generic SetValues, so a page of
                // either type is filled only through its own setter.
                var payPage = pageBase as PageJPMaster_StaffPay;
                if (payPage != null)
                {
                    payPage.SetStaffPayValues(entity, forInitialize, m_KoyomiMode);
                }
                else
                {
                    var familyPage = pageBase as PageJPMaster_StaffFamily;
                    if (familyPage != null)
                    {
                        familyPage.SetFamilyValues(entity, forInitialize, m_KoyomiMode);
                    }
                    else
                    {
                        pageBase.SetValues(entity, forInitialize);
                    }
                }
            }

            this.TabMain.TabPageVisible(visiblePages);

            base.ResumeLayout(true);

            this.TabMain.SelectTab(0);
        }

        /// <summary>
        /// A null condition or a null Entity closes the dialog. Otherwise forInitialize is true
        /// only when the pay staff Id or the Jk Id differs from the current record's. For example,
        /// moving from one staff member to another gives true, while reloading the same pair of Ids
        /// gives false.
        /// </summary>
        public void ChangeTargetEntity(StaffDetailCondition condition)
        {
            if (condition?.Entity == null)
            {
                base.Close();

                return;
            }

            var beforeKeys = new JPKeys(this.m_TargetEntity.PayEntity?.Shain.Id, this.m_TargetEntity.JkEntity?.Id);
            var currentKeys = new JPKeys(condition.Entity.PayEntity?.Shain.Id, condition.Entity.JkEntity?.Id);

            var forInitialize = !beforeKeys.Equals(currentKeys);

            this.UpdateEntity(condition);

            this.InitializeFormItemValues(m_TargetEntity, forInitialize);
        }

        /// <summary>
        /// Enables Previous/Next from IsFirst/IsLast, which also re-enables whichever button the
        /// click handler disabled. Reset gives the next shown images a fresh timestamp folder and
        /// deletes the previous one.
        /// </summary>
        private void UpdateEntity(StaffDetailCondition condition)
        {
            this.ButtonPrevious.Enabled = !condition.IsFirst;
            this.ButtonNext.Enabled = !condition.IsLast;

            m_TargetEntity = condition.Entity;
            m_RowIndex = condition.RowIndex;

            m_TempFolderManager.Reset();
        }

        [Category("PAY")]
        [Description("前移動ボタンが押された時に発生します。")]
        public event EventHandler<RowEventArgs> ClickMovePrevious;

        [Category("PAY")]
        [Description("次移動ボタンが押された時に発生します。")]
        public event EventHandler<RowEventArgs> ClickMoveNext;

        /// <summary>
        /// The button is disabled before the event is raised so repeated clicks cannot queue moves;
        /// it is enabled again only through UpdateEntity.
        /// </summary>
        private void ButtonPrevious_Click(object sender, EventArgs e)
        {
            this.ButtonPrevious.Enabled = false;

            this.ClickMovePrevious?.Invoke(this, new RowEventArgs(m_RowIndex));
        }

        private void ButtonNext_Click(object sender, EventArgs e)
        {
            this.ButtonNext.Enabled = false;

            this.ClickMoveNext?.Invoke(this, new RowEventArgs(m_RowIndex));
        }

        /// <summary>
        /// Raised after a successful OK with a new condition that carries only Entity and RowIndex.
        /// </summary>
        public event EventHandler<StaffDetailEventArgs> ClickExecute = null;

        /// <summary>
        /// Pages first commit their pending input (FixValues), then copy it into the record
        /// (Retrieve), and only then are checked (Validate). A failed check sets DialogResult to
        /// None so the dialog stays open, and ClickExecute is not raised.
        /// </summary>
        protected override void ClickOkButton()
        {
            base.ClickOkButton();

            this.FixValues();

            this.Retrieve(m_TargetEntity);

            if (!this.Validate(m_TargetEntity))
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            var condition = new StaffDetailCondition { Entity = m_TargetEntity, RowIndex = this.m_RowIndex };

            this.ClickExecute?.Invoke(this, new StaffDetailEventArgs(condition));
        }

        /// <summary>
        /// Touches only the pages whose content is present, the same set shown as tabs.
        /// </summary>
        private void FixValues()
        {
            foreach (var content in JPDataSyncTool.GetStaffNotReserveContentList(m_TargetEntity))
            {
                m_DetailPageDict[content.MasterType].Item2.FixValues();
            }
        }

        /// <summary>
        /// Each visible page writes its edited values into its matching content object inside the
        /// given record.
        /// </summary>
        private void Retrieve(BESyncInfo<BusinessEntityShain.BEShainInformation, BEJPStaff> entity)
        {
            foreach (var content in JPDataSyncTool.GetStaffNotReserveContentList(entity))
            {
                var pageBase = m_DetailPageDict[content.MasterType].Item2;
                var localContent = content;
                pageBase.RetrieveValues(localContent);
            }
        }

        /// <summary>
        /// Stops at the first page that rejects the record and returns false; pages are checked in
        /// content-list order, which is not sorted like the tabs.
        /// </summary>
        private bool Validate(BESyncInfo<BusinessEntityShain.BEShainInformation, BEJPStaff> entity)
        {
            foreach (var content in JPDataSyncTool.GetStaffNotReserveContentList(entity))
            {
                if (!m_DetailPageDict[content.MasterType].Item2.ValidateValues(entity))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The sender is the clicked PictureBox; a null sender or image makes ShowImage return
        /// without action.
        /// </summary>
        private void PageFaceImage_DoubleClickImageJk(object sender, EventArgs e)
        {
            this.WaitCursorScope(() =>
            {
                var pictureBox = sender as PictureBox;
                string fileName = GetTempFileNameForShownImage(this.TabPageStaffFaceImage.Text, "PCA人事管理");

                this.ShowImage(pictureBox?.Image, fileName);
            });
        }

        private void PageFaceImage_DoubleClickImagePay(object sender, EventArgs e)
        {
            this.WaitCursorScope(() =>
            {
                var pictureBox = sender as PictureBox;
                string fileName = GetTempFileNameForShownImage(this.TabPageStaffFaceImage.Text, "PCA給与");

                this.ShowImage(pictureBox?.Image, fileName);
            });
        }

        private void PageMap_DoubleClickImageJk(object sender, EventArgs e)
        {
            this.WaitCursorScope(() =>
            {
                var pictureBox = sender as PictureBox;
                string fileName = GetTempFileNameForShownImage(this.TabPageStaffMap.Text, "PCA人事管理");

                this.ShowImage(pictureBox?.Image, fileName);
            });
        }

        private void PageMap_DoubleClickImagePay(object sender, EventArgs e)
        {
            this.WaitCursorScope(() =>
            {
                var pictureBox = sender as PictureBox;
                string fileName = GetTempFileNameForShownImage(this.TabPageStaffMap.Text, "PCA給与");

                this.ShowImage(pictureBox?.Image, fileName);
            });
        }

        /// <summary>
        /// Returns without action for a null image, an empty name, or an empty folder path, which
        /// GetPath returns when the temp folder is unusable or cannot be created. An existing file
        /// with the same name is opened as-is instead of being saved again. Process.Start hands the
        /// JPEG to the shell's associated viewer; file I/O errors are reported in a message box.
        /// </summary>
        private void ShowImage(Image image, string fileName)
        {
            if (image == null || string.IsNullOrEmpty(fileName))
            {
                return;
            }

            string picFolderPath = m_TempFolderManager.GetPath(true);
            if (string.IsNullOrEmpty(picFolderPath))
            {
                return;
            }

            try
            {
                string targetPath = Path.Combine(picFolderPath, fileName + ".jpg");

                if (!File.Exists(targetPath))
                {
                    Tool.ActionWithAggregatedException(() =>
                    {
                        image.Save(targetPath, ImageFormat.Jpeg);
                    });
                }

                Process.Start(targetPath);
            }
            catch (TormetoFileIOException ex)
            {
                TormetoMessageBox.ShowExclamation(this, "画像の表示に失敗しました。" + Environment.NewLine + Environment.NewLine + ex.Message, this.Text);
            }
        }

        /// <summary>
        /// Builds the name as tab text plus the application name in parentheses. For example,
        /// "住所地図" and "X" give "住所地図(X)", and ShowImage adds ".jpg".
        /// </summary>
        private static string GetTempFileNameForShownImage(string tabText, string appName)
        {
            return tabText + "(" + appName + ")";
        }

        /// <summary>
        /// Disposes the designer component container when disposing, then lets the base dialog
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the OK button's DialogResult is None so that ClickOkButton decides
        /// whether to close, and the two image pages' double-click events are wired here to the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.TabMain = new TORMETO.Controls.TormetoTabControl();
            this.TabPageStaffBasic = new TabPage();
            this.PageBasic = new PageJPMaster_StaffDetail();
            this.TabPageStaffFaceImage = new TabPage();
            this.PageFaceImage = new PageJPMaster_StaffImage();
            this.TabPageStaffWork = new TabPage();
            this.PageStaffWork = new PageJPMaster_StaffDetail();
            this.TabPageStaffAddress = new TabPage();
            this.PageAddress = new PageJPMaster_StaffDetail();
            this.TabPageStaffMap = new TabPage();
            this.PageMap = new PageJPMaster_StaffImage();
            this.TabPageStaffPay = new TabPage();
            this.PagePay = new PageJPMaster_StaffPay();
            this.TabPageStaffShaho = new TabPage();
            this.PageShaho = new PageJPMaster_StaffDetail();
            this.TabPageStaffFamily = new TabPage();
            this.PageFamily = new PageJPMaster_StaffFamily();
            this.LabelDisplayName = new TORMETO.Controls.TormetoLabel();
            this.CheckBoxContinuousInput = new TORMETO.Controls.TormetoCheckBox();
            this.ButtonPrevious = new TORMETO.Controls.TormetoButton();
            this.ButtonNext = new TORMETO.Controls.TormetoButton();
            this.TabMain.SuspendLayout();
            this.TabPageStaffBasic.SuspendLayout();
            this.TabPageStaffFaceImage.SuspendLayout();
            this.TabPageStaffWork.SuspendLayout();
            this.TabPageStaffAddress.SuspendLayout();
            this.TabPageStaffMap.SuspendLayout();
            this.TabPageStaffPay.SuspendLayout();
            this.TabPageStaffShaho.SuspendLayout();
            this.TabPageStaffFamily.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.DialogResult = DialogResult.None;
            this.ButtonOK.Location = new Point(624, 233);
            this.ButtonOK.Text = "実行(F5)";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new Point(702, 233);
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Location = new Point(780, 233);
            // 
            // TabMain
            // 
            this.TabMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.TabMain.Controls.Add(this.TabPageStaffBasic);
            this.TabMain.Controls.Add(this.TabPageStaffFaceImage);
            this.TabMain.Controls.Add(this.TabPageStaffWork);
            this.TabMain.Controls.Add(this.TabPageStaffAddress);
            this.TabMain.Controls.Add(this.TabPageStaffMap);
            this.TabMain.Controls.Add(this.TabPageStaffPay);
            this.TabMain.Controls.Add(this.TabPageStaffShaho);
            this.TabMain.Controls.Add(this.TabPageStaffFamily);
            this.TabMain.ImeMode = ImeMode.Disable;
            this.TabMain.Location = new Point(9, 35);
            this.TabMain.Name = "TabMain";
            this.TabMain.SelectedIndex = 0;
            this.TabMain.Size = new Size(846, 186);
            this.TabMain.TabIndex = 3;
            // 
            // TabPageStaffBasic
            // 
            this.TabPageStaffBasic.Controls.Add(this.PageBasic);
            this.TabPageStaffBasic.Location = new Point(4, 22);
            this.TabPageStaffBasic.Name = "TabPageStaffBasic";
            this.TabPageStaffBasic.Size = new Size(838, 160);
            this.TabPageStaffBasic.TabIndex = 2;
            this.TabPageStaffBasic.Text = "基本情報";
            this.TabPageStaffBasic.UseVisualStyleBackColor = true;
            // 
            // PageBasic
            // 
            this.PageBasic.Dock = DockStyle.Fill;
            this.PageBasic.Location = new Point(0, 0);
            this.PageBasic.Name = "PageBasic";
            this.PageBasic.Size = new Size(838, 160);
            this.PageBasic.TabIndex = 0;
            // 
            // TabPageStaffFaceImage
            // 
            this.TabPageStaffFaceImage.Controls.Add(this.PageFaceImage);
            this.TabPageStaffFaceImage.Location = new Point(4, 22);
            this.TabPageStaffFaceImage.Name = "TabPageStaffFaceImage";
            this.TabPageStaffFaceImage.Size = new Size(838, 160);
            this.TabPageStaffFaceImage.TabIndex = 1;
            this.TabPageStaffFaceImage.Text = "顔写真";
            this.TabPageStaffFaceImage.UseVisualStyleBackColor = true;
            // 
            // PageFaceImage
            // 
            this.PageFaceImage.Dock = DockStyle.Fill;
            this.PageFaceImage.Location = new Point(0, 0);
            this.PageFaceImage.Name = "PageFaceImage";
            this.PageFaceImage.Size = new Size(838, 160);
            this.PageFaceImage.TabIndex = 1;
            this.PageFaceImage.DoubleClickImagePay += new EventHandler<EventArgs>(this.PageFaceImage_DoubleClickImagePay);
            this.PageFaceImage.DoubleClickImageJk += new EventHandler<EventArgs>(this.PageFaceImage_DoubleClickImageJk);
            // 
            // TabPageStaffWork
            // 
            this.TabPageStaffWork.Controls.Add(this.PageStaffWork);
            this.TabPageStaffWork.Location = new Point(4, 22);
            this.TabPageStaffWork.Name = "TabPageStaffWork";
            this.TabPageStaffWork.Size = new Size(838, 160);
            this.TabPageStaffWork.TabIndex = 8;
            this.TabPageStaffWork.Text = "就労情報";
            this.TabPageStaffWork.UseVisualStyleBackColor = true;
            // 
            // PageStaffWork
            // 
            this.PageStaffWork.Dock = DockStyle.Fill;
            this.PageStaffWork.Location = new Point(0, 0);
            this.PageStaffWork.Name = "PageStaffWork";
            this.PageStaffWork.Size = new Size(838, 160);
            this.PageStaffWork.TabIndex = 1;
            // 
            // TabPageStaffAddress
            // 
            this.TabPageStaffAddress.Controls.Add(this.PageAddress);
            this.TabPageStaffAddress.Location = new Point(4, 22);
            this.TabPageStaffAddress.Name = "TabPageStaffAddress";
            this.TabPageStaffAddress.Size = new Size(838, 160);
            this.TabPageStaffAddress.TabIndex = 3;
            this.TabPageStaffAddress.Text = "住所";
            this.TabPageStaffAddress.UseVisualStyleBackColor = true;
            // 
            // PageAddress
            // 
            this.PageAddress.Dock = DockStyle.Fill;
            this.PageAddress.Location = new Point(0, 0);
            this.PageAddress.Name = "PageAddress";
            this.PageAddress.Size = new Size(838, 160);
            this.PageAddress.TabIndex = 1;
            // 
            // TabPageStaffMap
            // 
            this.TabPageStaffMap.Controls.Add(this.PageMap);
            this.TabPageStaffMap.Location = new Point(4, 22);
            this.TabPageStaffMap.Name = "TabPageStaffMap";
            this.TabPageStaffMap.Size = new Size(838, 160);
            this.TabPageStaffMap.TabIndex = 4;
            this.TabPageStaffMap.Text = "住所地図";
            this.TabPageStaffMap.UseVisualStyleBackColor = true;
            // 
            // PageMap
            // 
            this.PageMap.AddressToolTipActive = true;
            this.PageMap.Dock = DockStyle.Fill;
            this.PageMap.Location = new Point(0, 0);
            this.PageMap.Name = "PageMap";
            this.PageMap.Size = new Size(838, 160);
            this.PageMap.TabIndex = 1;
            this.PageMap.DoubleClickImagePay += new EventHandler<EventArgs>(this.PageMap_DoubleClickImagePay);
            this.PageMap.DoubleClickImageJk += new EventHandler<EventArgs>(this.PageMap_DoubleClickImageJk);
            // 
            // TabPageStaffPay
            // 
            this.TabPageStaffPay.Controls.Add(this.PagePay);
            this.TabPageStaffPay.Location = new Point(4, 22);
            this.TabPageStaffPay.Name = "TabPageStaffPay";
            this.TabPageStaffPay.Size = new Size(838, 160);
            this.TabPageStaffPay.TabIndex = 5;
            this.TabPageStaffPay.Text = "給与データ";
            this.TabPageStaffPay.UseVisualStyleBackColor = true;
            // 
            // PagePay
            // 
            this.PagePay.Dock = DockStyle.Fill;
            this.PagePay.Location = new Point(0, 0);
            this.PagePay.Name = "PagePay";
            this.PagePay.Size = new Size(838, 160);
            this.PagePay.TabIndex = 1;
            // 
            // TabPageStaffShaho
            // 
            this.TabPageStaffShaho.Controls.Add(this.PageShaho);
            this.TabPageStaffShaho.Location = new Point(4, 22);
            this.TabPageStaffShaho.Name = "TabPageStaffShaho";
            this.TabPageStaffShaho.Size = new Size(838, 160);
            this.TabPageStaffShaho.TabIndex = 6;
            this.TabPageStaffShaho.Text = "社会保険・雇用保険";
            this.TabPageStaffShaho.UseVisualStyleBackColor = true;
            // 
            // PageShaho
            // 
            this.PageShaho.Dock = DockStyle.Fill;
            this.PageShaho.Location = new Point(0, 0);
            this.PageShaho.Name = "PageShaho";
            this.PageShaho.Size = new Size(838, 160);
            this.PageShaho.TabIndex = 1;
            // 
            // TabPageStaffFamily
            // 
            this.TabPageStaffFamily.Controls.Add(this.PageFamily);
            this.TabPageStaffFamily.Location = new Point(4, 22);
            this.TabPageStaffFamily.Name = "TabPageStaffFamily";
            this.TabPageStaffFamily.Size = new Size(838, 160);
            this.TabPageStaffFamily.TabIndex = 7;
            this.TabPageStaffFamily.Text = "家族";
            this.TabPageStaffFamily.UseVisualStyleBackColor = true;
            // 
            // PageFamily
            // 
            this.PageFamily.Dock = DockStyle.Fill;
            this.PageFamily.Location = new Point(0, 0);
            this.PageFamily.Name = "PageFamily";
            this.PageFamily.Size = new Size(838, 160);
            this.PageFamily.TabIndex = 1;
            // 
            // LabelDisplayName
            // 
            this.LabelDisplayName.Location = new Point(13, 9);
            this.LabelDisplayName.Margin = new Padding(0, 0, 0, 6);
            this.LabelDisplayName.Name = "LabelDisplayName";
            this.LabelDisplayName.Size = new Size(120, 20);
            this.LabelDisplayName.TabIndex = 0;
            // 
            // CheckBoxContinuousInput
            // 
            this.CheckBoxContinuousInput.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.CheckBoxContinuousInput.Checked = true;
            this.CheckBoxContinuousInput.CheckState = CheckState.Checked;
            this.CheckBoxContinuousInput.Location = new Point(13, 235);
            this.CheckBoxContinuousInput.Margin = new Padding(6, 12, 3, 12);
            this.CheckBoxContinuousInput.MaxTextLength = 15;
            this.CheckBoxContinuousInput.Name = "CheckBoxContinuousInput";
            this.CheckBoxContinuousInput.Size = new Size(90, 20);
            this.CheckBoxContinuousInput.TabIndex = 4;
            this.CheckBoxContinuousInput.TabStop = false;
            this.CheckBoxContinuousInput.Text = "連続入力(&C)";
            this.CheckBoxContinuousInput.UseVisualStyleBackColor = true;
            // 
            // ButtonPrevious
            // 
            this.ButtonPrevious.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ButtonPrevious.Location = new Point(702, 9);
            this.ButtonPrevious.Margin = new Padding(3, 12, 3, 12);
            this.ButtonPrevious.Name = "ButtonPrevious";
            this.ButtonPrevious.Size = new Size(72, 22);
            this.ButtonPrevious.TabIndex = 1;
            this.ButtonPrevious.Text = "前移動(&B)";
            this.ButtonPrevious.UseVisualStyleBackColor = true;
            this.ButtonPrevious.Click += new EventHandler(this.ButtonPrevious_Click);
            // 
            // ButtonNext
            // 
            this.ButtonNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ButtonNext.Location = new Point(780, 9);
            this.ButtonNext.Margin = new Padding(3, 12, 3, 12);
            this.ButtonNext.Name = "ButtonNext";
            this.ButtonNext.Size = new Size(72, 22);
            this.ButtonNext.TabIndex = 2;
            this.ButtonNext.Text = "次移動(&F)";
            this.ButtonNext.UseVisualStyleBackColor = true;
            this.ButtonNext.Click += new EventHandler(this.ButtonNext_Click);
            // 
            // JPDataSyncIndividualDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(864, 289);
            this.Controls.Add(this.ButtonNext);
            this.Controls.Add(this.ButtonPrevious);
            this.Controls.Add(this.CheckBoxContinuousInput);
            this.Controls.Add(this.LabelDisplayName);
            this.Controls.Add(this.TabMain);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.MinimumSize = new Size(870, 300);
            this.Name = "JPDataSyncIndividualDialog";
            this.OkText = "実行";
            this.ShowIcon = false;
            this.Text = "詳細";
            this.Controls.SetChildIndex(this.TabMain, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.LabelDisplayName, 0);
            this.Controls.SetChildIndex(this.CheckBoxContinuousInput, 0);
            this.Controls.SetChildIndex(this.ButtonPrevious, 0);
            this.Controls.SetChildIndex(this.ButtonNext, 0);
            this.TabMain.ResumeLayout(false);
            this.TabPageStaffBasic.ResumeLayout(false);
            this.TabPageStaffFaceImage.ResumeLayout(false);
            this.TabPageStaffWork.ResumeLayout(false);
            this.TabPageStaffAddress.ResumeLayout(false);
            this.TabPageStaffMap.ResumeLayout(false);
            this.TabPageStaffPay.ResumeLayout(false);
            this.TabPageStaffShaho.ResumeLayout(false);
            this.TabPageStaffFamily.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Manages a work root at AppId/workFolderName with one timestamp-named subfolder per shown
        /// record. If the root cannot be obtained, every method becomes a no-op or returns an empty
        /// string.
        /// </summary>
        private class TempFolderManager
        {
            /// <summary>
            /// Set once when the work directory cannot be obtained; every other member checks it
            /// first.
            /// </summary>
            private readonly bool m_CannotAccessTempFolder = false;

            /// <summary>
            /// Empty until the first Reset, so Reset must be called before GetPath; the dialog does
            /// this from its constructor.
            /// </summary>
            private string m_TimeString;

            /// <summary>
            /// Root directory from the constructor; Delete removes it with all timestamp
            /// subfolders.
            /// </summary>
            private readonly string m_TempFolderDirectory;

            public TempFolderManager(ClientProcessInfo clientProcess, string workFolderName)
            {
                string tempFolderPath = null;
                try
                {
                    tempFolderPath = Tool.GetWorkDirectory(Path.Combine(clientProcess.AppId, workFolderName), true);
                }
                catch (TormetoFileIOException)
                {
                    m_CannotAccessTempFolder = true;
                }

                m_TempFolderDirectory = tempFolderPath;
            }

            /// <summary>
            /// Captures the old folder path before replacing the timestamp, then deletes that old
            /// folder. The new name uses the yyyyMMdd_HHmmss format, so two resets within one
            /// second get the same name. Delete failures are swallowed, which leaves the old folder
            /// in place.
            /// </summary>
            public void Reset()
            {
                if (m_CannotAccessTempFolder)
                {
                    return;
                }

                string currentPath = string.IsNullOrEmpty(m_TimeString) ? string.Empty : GetPath(false);

                m_TimeString = DateTime.Now.ToSeirekiString("yyyyMMdd_HHmmss");

                if (!Tool.ExistsDirectory(currentPath))
                {
                    return;
                }

                try
                {
                    Tool.ActionWithAggregatedException(() =>
                    {
                        Tool.DeleteDirectory(currentPath, true);
                    });
                }
                catch (TormetoFileIOException)
                {
                }
            }

            /// <summary>
            /// Removes the whole root, not just the current timestamp folder; delete failures are
            /// swallowed.
            /// </summary>
            public void Delete()
            {
                if (m_CannotAccessTempFolder)
                {
                    return;
                }

                if (!Tool.ExistsDirectory(m_TempFolderDirectory))
                {
                    return;
                }

                try
                {
                    Tool.ActionWithAggregatedException(() =>
                    {
                        Tool.DeleteDirectory(m_TempFolderDirectory, true);
                    });
                }
                catch (TormetoFileIOException)
                {
                }
            }

            /// <summary>
            /// Returns root plus the current timestamp. With addsTimeFolder true it also creates
            /// that folder and returns an empty string if creation fails, which ShowImage treats as
            /// a signal to stop.
            /// </summary>
            public string GetPath(bool addsTimeFolder)
            {
                if (m_CannotAccessTempFolder)
                {
                    return string.Empty;
                }

                string path = Path.Combine(m_TempFolderDirectory, m_TimeString);

                if (addsTimeFolder)
                {
                    try
                    {
                        Tool.ActionWithAggregatedException(() =>
                        {
                            Tool.CreateDirectory(path);
                        });
                    }
                    catch (TormetoFileIOException)
                    {
                        path = string.Empty;
                    }
                }

                return path;
            }
        }

        /// <summary>
        /// Profile section and key names shared by SaveProfile and LoadProfile, so both read and
        /// write the same entries.
        /// </summary>
        private static class ProfileDefine
        {
            public const string SectionName = "JPDataSyncIndividualDialog";

            public static class Keys
            {
                public const string WindowSize = "WindowSize";
                public const string ContinuousInput = "ContinuousInput";
            }
        }
    }
}
