/*
 * Shows a resizable list of employees, built from the employee information passed in, so the user
 * can pick one to correct. The constructor validates its input and sizes the guide label.
 * OnHandleCreated creates the size unit that OnLoad uses to compute column widths, and the saved
 * profile then overrides the window size and those widths. Pressing correct (F5, Enter or a left
 * double-click) raises Correct with the selected employee's id but leaves the dialog open.
 * DeleteRow and UpdateRow let a caller change the rows while the dialog stays open, and deleting
 * the last row sets DialogResult to OK.
 */
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.UITools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    /// <summary>
    /// 社員の関連付け画面
    /// </summary>
    internal partial class StaffConnectionListDialog : TormetoDialog
    {
        /// <summary>
        /// Kept for the database collation given to each column and for opening the roaming user
        /// profile on load and on close.
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo;
        /// <summary>
        /// The dialog's own row list, separate from the caller's list. DeleteRow and UpdateRow edit
        /// it first and then push the change into the list view through m_ListHelper.
        /// </summary>
        private readonly List<StaffConnectionListDialogRowData> m_RowDataList;
        private readonly ListViewHelper<StaffConnectionListDialogRowData> m_ListHelper;
        /// <summary>
        /// Not readonly because it is only created in OnHandleCreated, after the constructor.
        /// OnLoad reads its BaseWidth, which relies on the handle existing before Load is raised.
        /// </summary>
        private ControlSizeUnit m_SizeUnit;

        /// <summary>
        /// 独自:OKボタンクリック イベント
        /// </summary>
        public event EventHandler<CorrectEventArgs> Correct;

        /// <summary>
        /// OKボタンのテキスト
        /// </summary>
        [Category("TORMETO")]
        [DefaultValue(typeof(string), "設定")]
        [Description("OKボタンのテキストを設定します。アクセラレータキーは [F5] 固定です。")]
        public new string OkText
        {
            get { return base.OkText; }
            // Only the button caption changes: the designer's OkText of 修正 makes the button read
            // 修正(F5)..., while the getter still returns whatever base.OkText holds.
            set { ButtonOK.Text = value + "(F5)..."; } // ボタン表示文字列変更機能のためにオーバーライド
        }


        /// <summary>
        /// 画面を新規に初期化する。
        /// </summary>
        public StaffConnectionListDialog(ClientProcessInfo clientInfo, List<BEShainInformation> shainInfoList, StaffConnectionListGuideType guideType)
        {
            // コンポーネントの初期化
            this.InitializeComponent();

            // InitializeComponent runs first, so the controls already exist when these checks
            // throw.
            if (clientInfo == null)
            {
                throw new ArgumentNullException("clientInfo");
            }
            // An empty list is rejected the same way as null, so the dialog always opens with at
            // least one row.
            if (shainInfoList == null || shainInfoList.Count <= 0)
            {
                throw new ArgumentNullException("shainInfoList");
            }
            // An unknown guide type throws from GetGuideMessage here, before any field is set.
            this.GuideLabel.Text = StaffConnectionListDialogMessageDefine.GetGuideMessage(guideType);
            // ガイドメッセージで最も長い文字列の長さに行間余白2を加えた値を設定します。
            var maxLength = this.GuideLabel.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None)
                .Max(row => StringTool.GetStringLength(row));
            // Each line of the guide text is measured separately. For lines of lengths 30 and 16
            // the longest is 30, giving a MaxTextLength of 32 in place of the designer's 50.
            this.GuideLabel.MaxTextLength = maxLength + 2;

            this.m_ClientInfo = clientInfo;
            // ConvertAll builds a new list, so later edits here do not touch the caller's
            // shainInfoList.
            this.m_RowDataList = shainInfoList.ConvertAll(shain => new StaffConnectionListDialogRowData(shain));
            this.m_ListHelper = new ListViewHelper<StaffConnectionListDialogRowData>(this.ListViewTargetShain);
        }

        /// <summary>
        /// Loadイベント処理
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Three columns get BaseWidth × 21 (17 + 4) when the font size is below 10 and
            // BaseWidth × 17 otherwise, while the employee name column always gets BaseWidth × 21.
            // With a BaseWidth of 6 that is 126 or 102.
            const int BASE_UNIT_DATA_SIZE = 17; // データ項目の基本キャラクタサイズ 
            const int UNIT_EXTRA_SIZE = 4;      // キャラクタサイズ候補数

            // Every column sorts with the collation taken from the client's call receiver.
            ListItemCollection<StaffConnectionListDialogRowData> listItems = new ListItemCollection<StaffConnectionListDialogRowData>();
            // 列の定義 
            listItems.Add(new StaffConnectionListDialogListItemBumonCode("部門コード",
                this.Font.Size < 10 ? m_SizeUnit.BaseWidth * (BASE_UNIT_DATA_SIZE + UNIT_EXTRA_SIZE) : m_SizeUnit.BaseWidth * BASE_UNIT_DATA_SIZE,
                HorizontalAlignment.Left, new StaffConnectionListDialogEntityItemBumonCode(), this.m_ClientInfo.CallReceiver.Collation));
            listItems.Add(new StaffConnectionListDialogListItemShainCode("社員コード",
                this.Font.Size < 10 ? m_SizeUnit.BaseWidth * (BASE_UNIT_DATA_SIZE + UNIT_EXTRA_SIZE) : m_SizeUnit.BaseWidth * BASE_UNIT_DATA_SIZE,
                HorizontalAlignment.Left, new StaffConnectionListDialogEntityItemShainCode(), this.m_ClientInfo.CallReceiver.Collation));
            listItems.Add(new StaffConnectionListDialogListItemShainName("社員名",
                m_SizeUnit.BaseWidth * (BASE_UNIT_DATA_SIZE + UNIT_EXTRA_SIZE),
                HorizontalAlignment.Left, new StaffConnectionListDialogEntityItemShainName(), this.m_ClientInfo.CallReceiver.Collation));
            listItems.Add(new StaffConnectionListDialogListItemShainKana("社員名ﾌﾘｶﾞﾅ",
                this.Font.Size < 10 ? m_SizeUnit.BaseWidth * (BASE_UNIT_DATA_SIZE + UNIT_EXTRA_SIZE) : m_SizeUnit.BaseWidth * BASE_UNIT_DATA_SIZE,
                HorizontalAlignment.Left, new StaffConnectionListDialogEntityItemShainKana(), this.m_ClientInfo.CallReceiver.Collation));

            // Columns are built before base.OnLoad. LoadProfile then applies the saved window size
            // and widths over the computed ones, and SetupListHeader creates the headers from the
            // result.
            base.OnLoad(e);
            LoadProfile(listItems);
            m_ListHelper.SetupListHeader(listItems);

            // Rows are shown only now. DeleteRow and UpdateRow check IsLoaded, so edits made while
            // it is false only change m_RowDataList and appear here.
            this.m_ListHelper.ShowEntities(this.m_RowDataList);
            this.InitializeStatusMessage(this.ListViewTargetShain, StaffConnectionListDialogMessageDefine.SelectTargetShain);
            this.ListViewTargetShain.Select();
            this.m_ListHelper.FocusFirst();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.m_SizeUnit = new ControlSizeUnit(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Saved on every close, including the close that follows DeleteRow setting
            // DialogResult to OK.
            this.SaveProfile();
            base.OnClosed(e);
        }

        protected override void ClickOkButton()
        {
            // base.ClickOkButton is still called, but the dialog result is reset to None right
            // after, so the dialog stays open for the next correction.
            base.ClickOkButton();

            // OKボタン相当の機能のためにダイアログ結果をNoneに戻す
            this.DialogResult = DialogResult.None;

            // 独自: OKボタンクリック
            this.WaitCursorScope(() =>
            {
                // A selected row is needed here; UpdateCommandUI enables the OK command only while
                // one is selected.
                var shainEvent = new CorrectEventArgs(m_ListHelper.GetSelectedEntity().ShainId);
                // Handlers run synchronously under the wait cursor, so a handler that calls
                // DeleteRow or UpdateRow changes the list before this method returns.
                this.Correct?.Invoke(this, shainEvent);
            }
            );
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.WakeupAndForeground();
        }
        /// <summary>
        /// 社員の関連付け画面に対するヘルプ情報
        /// </summary>
        protected override void OnHelp(EventArgs e)
        {
            // Opens a fixed help topic without calling base.OnHelp.
            ShowHelp(HelpNavigator.Topic, "z_JinKyu/JinKyu_SOSA.htm#31");
        }

        /// <summary>
        /// 行を削除する。行数が0になったらダイアログの結果にOKを設定して画面を閉じる。
        /// </summary>
        /// <param name="shainId">削除対象である社員ID</param>
        public void DeleteRow(int shainId)
        {
            // Find keeps the first matching row for removal from the view, while RemoveAll below
            // drops every row with that id from the list.
            var deleteRow = this.m_RowDataList.Find(rowData => rowData.ShainId == shainId);

            // 行情報リストを削除
            this.m_RowDataList.RemoveAll(rowData => rowData.ShainId == shainId);

            // 行データ削除
            if (this.IsLoaded && deleteRow != null)
            {
                // Skipped before load or when no row had the id; in that case only the list is
                // updated.
                this.m_ListHelper.RemoveEntity(deleteRow);
            }

            // Checked even when the id was not found. For example, deleting the only remaining row
            // leaves a count of 0 and sets DialogResult to OK, which closes a modally shown
            // dialog.
            if (this.m_RowDataList.Count <= 0)
            {
                // OKボタン相当の機能のためにダイアログ結果をOKに設定
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// 指定行がなければ追加する。ある場合は対象行を更新する。
        /// </summary>
        /// <param name="shainInfo">社員情報</param>
        public void UpdateRow(BEShainInformation shainInfo)
        {
            // Rows match on ShainId against shainInfo.Id; a null shainInfo throws here.
            int index = this.m_RowDataList.FindIndex(rowData => rowData.ShainId == shainInfo.Id);
            if (index < 0)
            {
                this.m_RowDataList.Add(new StaffConnectionListDialogRowData(shainInfo));
            }
            else
            {
                // Replacing at the same index keeps the row's position. An unknown id gives index
                // -1 and is appended instead, so three rows become four.
                this.m_RowDataList.RemoveAt(index);
                this.m_RowDataList.Insert(index, new StaffConnectionListDialogRowData(shainInfo));
            }
            if (this.IsLoaded)
            {
                // The whole list is handed over, not just the changed row.
                this.m_ListHelper.UpdateEntities(this.m_RowDataList);
            }
        }

        /// <summary>
        /// プロファイル保存
        /// </summary>
        private void SaveProfile()
        {
            using (ProfileSettings profile = ProfileSettings.CreateRoamingUserProfile(this.m_ClientInfo))
            {
                // Writes under section ShainConnectDialog with the same keys LoadProfile reads:
                // WindowSize and each list item's ToString().
                profile.Sections["ShainConnectDialog"].Entries["WindowSize"].SetDpiSize(base.Size);
                foreach (var listItem in this.m_ListHelper.ListItems)
                {
                    // Widths come from the helper's current list items at close time.
                    profile.Sections["ShainConnectDialog"].Entries[listItem.ToString()].SetDpiInt(listItem.Width);
                }
                // Nothing is written until Save; the using block disposes the profile afterward.
                profile.Save();
            }
        }

        /// <summary>
        /// プロファイル読み込み
        /// </summary>
        private void LoadProfile(TORMETO.UITools.ListItemCollection<StaffConnectionListDialogRowData> listItems)
        {
            using (TORMETO.BaseFramework.ProfileSettings profile = TORMETO.BaseFramework.ProfileSettings.CreateRoamingUserProfile(this.m_ClientInfo))
            {
                // The computed size and each computed width are passed to the Get calls, and their
                // results are applied.
                base.Size = profile.Sections["ShainConnectDialog"].Entries["WindowSize"].GetDpiSize(base.Size);
                foreach (var listItem in listItems)
                {
                    listItem.Width = profile.Sections["ShainConnectDialog"].Entries[listItem.ToString()].GetDpiInt(listItem.Width);
                }
            }
        }

        #region 所属部署ListView操作
        private void ListViewTargetStaff_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Events from a sender of any other type are ignored; the same guard opens the
            // handlers below.
            if (!(sender is TormetoListView))
            {
                return;
            }

            // ChangeOrder receives the clicked column index. The list item classes for these
            // columns each override Sort with their own comparer.
            this.m_ListHelper.ChangeOrder(e.Column);
        }

        /// <summary>
        /// 列幅が変更された時、列幅を記憶して行毎のデータの列幅をそろえる。
        /// </summary>
        private void ListViewTargetStaff_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (!(sender is TormetoListView))
            {
                return;
            }

            this.m_ListHelper.SetStoredListItemWidth(e.ColumnIndex);
        }

        /// <summary>
        /// ListViewが行内容を取得する時に発生する
        /// </summary>
        private void ListViewTargetStaff_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            if (!(sender is TormetoListView))
            {
                return;
            }

            // VirtualMode is on, so the list view asks for each row by index and the helper builds
            // it from the current entities.
            e.Item = this.m_ListHelper.RetrieveVirtualItem(e.ItemIndex);
        }

        #region マウス、キーボード操作

        /// <summary>
        /// Double-ClickしたらOKボタンをクリックする。
        /// </summary>
        private void ListViewTargetStaff_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!(sender is TormetoListView))
            {
                return;
            }

            // OKボタン押下制御
            if (e.Button == MouseButtons.Left)
            {
                // Only the left button triggers this, and it goes through ButtonOK.PerformClick,
                // the same path as pressing the button.
                this.ButtonOK.PerformClick();
            }
        }

        /// <summary>
        /// Enterキーが押されたらOKボタンをクリックする。
        /// </summary>
        private void ListViewTargetShain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.ButtonOK.PerformClick();
                // Marks Enter as handled so the list view does not process it further after the
                // click.
                e.Handled = true;
            }
        }
        #endregion
        #endregion

        #region 画面イベント処理
        private void CommandManager_UpdateCommandUI(object sender, CommandItemEventArgs e)
        {
            if (e.CommandItem == this.CommandItemOK)
            {
                // MultiSelect is off, so the count is 0 or 1; with no selection the OK command is
                // disabled.
                e.CommandItem.Enabled = this.ListViewTargetShain.SelectedIndices.Count > 0;
            }
        }
        #endregion

    }
}
