/*
 * Shows per-row change data, passed in as lists keyed by master type, with one tab per non-empty
 * master type and a grid whose cells are filled on request. The constructor builds the column
 * definitions, precomputes a shading flag for each row, creates the tabs and grid columns, then
 * lays out the first tab. One shared panel holding the grid and a legend moves into whichever tab
 * is selected, and the grid and legend are laid out again. Each ColumnInfoBase subclass names its
 * grid cells and pulls one value from a row, and ViewMain_DemandCellData picks the subclass by
 * matching cell names. Selected rows can be copied as text, and the window bounds are read from
 * and saved to a roaming user profile.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClTools.JkAutoIntegration.DataSync;
using TORMETO.UITools;
using TORMETO.Controls;
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Text;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSyncDialog.CheckInAdvance
{
    /// <summary>
    /// Dialog with no OK action: ButtonOK is hidden and the cancel button reads 閉じる, so the dialog
    /// only displays data and offers a copy command.
    /// </summary>
    public class CheckInAdvanceDialog : TormetoDialog
    {
        #region 定数
        /// <summary>
        /// プロファイル保存・読込定義
        /// </summary>
        private static class ProfileDefine
        {
            /// <summary>
            /// OnLoad and OnClosed both open this section, so the bounds saved on close are found
            /// again on the next load.
            /// </summary>
            public static readonly string SectionKey = "CheckInAdvanceDialog";
            public static class Key
            {
                /// <summary>
                /// Stored as DPI-aware bounds through SetDpiBounds and read back through
                /// GetDpiBounds.
                /// </summary>
                public static readonly string WindowBounds = "WindowBounds";
            }
        }
        #endregion

        #region データメンバ
        /// <summary>
        /// クライアントの処理情報
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo = null;
        /// <summary>
        /// 行要素
        /// </summary>
        private readonly Dictionary<JPIntegrationMasterType, List<CheckInAdvanceRowData>> m_RowsDict = null;
        /// <summary>
        /// 行マスタ区分要素
        /// </summary>
        private readonly Dictionary<JPIntegrationMasterType, List<bool>> m_RowIsAltMasterDict = null;
        /// <summary>
        /// 列定義要素
        /// </summary>
        private readonly List<ColumnInfoBase> m_ColumnInfoList = null;

        #region ColumnInfoBase
        /// <summary>
        /// 列定義抽象クラス
        /// </summary>
        private abstract class ColumnInfoBase
        {
            #region プロパティ
            /// <summary>
            /// ベース名
            /// </summary>
            protected abstract string BaseName { get; }
            /// <summary>
            /// 列幅
            /// </summary>
            protected abstract float ColumnWidth { get; }
            /// <summary>
            /// ヘッダー表示文字列
            /// </summary>
            protected abstract string HeaderText { get; }
            /// <summary>
            /// 値を表示する列かどうか
            /// </summary>
            public abstract bool IsValueColumn { get; }
            /// <summary>
            /// 行要素から値を取得
            /// </summary>
            /// <param name="rowData">行要素</param>
            /// <returns>値要素</returns>
            public abstract object GetValue(CheckInAdvanceRowData rowData);

            /// <summary>
            /// 選択中のマスタ区分
            /// </summary>
            protected JPIntegrationMasterType MasterType { get; set; }

            /// <summary>
            /// 列幅を変更可能かどうか
            /// </summary>
            protected virtual bool CanResize => false;
            /// <summary>
            /// 列幅をユーザーが変更できるかどうか
            /// </summary>
            protected virtual bool AllowUserResize => false;

            /// <summary>
            /// ヘッダー列名
            /// </summary>
            protected string HeaderColumnName
            {
                // Each grid name is built from BaseName, so each column definition gets its own
                // header column, header cell, body column and body cell names; for example,
                // BaseName "Master" gives "HeaderColumn_Master".
                get { return "HeaderColumn_" + this.BaseName; }
            }
            /// <summary>
            /// ヘッダーセル名
            /// </summary>
            protected string HeaderCellName
            {
                get { return "HeaderCell_" + this.BaseName; }
            }
            /// <summary>
            /// 値列名
            /// </summary>
            protected string BodyColumnName
            {
                get { return "BodyColumn_" + this.BaseName; }
            }
            /// <summary>
            /// 値セル名
            /// </summary>
            public string BodyCellName
            {
                // Public because ViewMain_DemandCellData matches the requested cell name against
                // it to find the column definition; if two definitions shared a BaseName, Find
                // would return the first one.
                get { return "BodyCell_" + this.BaseName; }
            }
            #endregion

            #region メソッド
            /// <summary>
            /// TormetoView用ヘッダ列インスタンスを取得
            /// </summary>
            /// <returns>ヘッダ列インスタンス</returns>
            public TormetoColumn CreateHeaderColumn()
            {
                // ColumnWidth is read when the column is created, while MasterType still holds its
                // default value, so the Master column only gets its real width once
                // UpdateMasterType runs.
                var column = new TormetoColumn(this.HeaderColumnName, this.ColumnWidth);
                column.CanResize = this.CanResize;
                column.AllowUserResize = this.AllowUserResize;

                var cell = new TormetoCell(this.HeaderCellName);
                cell.CellStyle.Alignment = StringAlignment.Center;
                // Header text is set as fixed text on the single header cell; ColumnInfoMaster
                // later overwrites it when the master type changes.
                cell.CellStyle.FixText = this.HeaderText;
                column.Cells.Add(cell);

                return column;
            }

            /// <summary>
            /// TormetoView用値列インスタンスを取得
            /// </summary>
            /// <returns>値列インスタンス</returns>
            public TormetoColumn CreateBodyColumn()
            {
                var column = new TormetoColumn(this.BodyColumnName, this.ColumnWidth);
                column.CanResize = this.CanResize;
                column.AllowUserResize = this.AllowUserResize;

                // The body cell is unbound text, so it holds no data of its own; the view's
                // DemandCellData event supplies its value and style for each row.
                var cell = new TormetoCell(this.BodyCellName, CellType.UnboundText);
                cell.ToolTipVisible = true;
                cell.ToolTipBehaviour = ToolTipBehaviour.AlwaysOn;
                column.Cells.Add(cell);

                return column;
            }

            /// <summary>
            /// マスタ区分変更
            /// </summary>
            /// <param name="masterType">マスタ区分</param>
            /// <param name="view">対象とするPcaView</param>
            public virtual void UpdateMasterType(JPIntegrationMasterType masterType, TormetoView view)
            {
                // The base only records the type, which is enough for columns whose width and
                // header are constant; ColumnInfoMaster also updates the view.
                this.MasterType = masterType;
            }
            #endregion
        }

        #region ColumnInfoCheck
        /// <summary>
        /// チェックマーク列定義クラス
        /// </summary>
        private class ColumnInfoCheck : ColumnInfoBase
        {
            #region プロパティ
            /// <summary>
            /// ベース名
            /// </summary>
            protected override string BaseName => "Check";
            /// <summary>
            /// 列幅
            /// </summary>
            protected override float ColumnWidth => 5f;
            /// <summary>
            /// ヘッダー表示文字列
            /// </summary>
            protected override string HeaderText => string.Empty;
            /// <summary>
            /// 値を表示する列かどうか
            /// </summary>
            public override bool IsValueColumn => false;
            #endregion

            #region メソッド
            /// <summary>
            /// 行要素から値を取得
            /// </summary>
            /// <param name="rowData">行要素</param>
            /// <returns>値要素</returns>
            public override object GetValue(CheckInAdvanceRowData rowData)
            {
                // The check column shows no text; all it shows is the background colour chosen in
                // ViewMain_DemandCellData for old or deleted rows.
                return string.Empty;
            }
            #endregion
        }
        #endregion

        #region ColumnInfoMaster
        /// <summary>
        /// マスタ列定義クラス
        /// </summary>
        private class ColumnInfoMaster : ColumnInfoBase
        {
            #region プロパティ
            /// <summary>
            /// ベース名
            /// </summary>
            protected override string BaseName => "Master";
            /// <summary>
            /// 列幅
            /// </summary>
            protected override float ColumnWidth => this.MasterType == JPIntegrationMasterType.StaffFamily ? 50 : 30;
            /// <summary>
            /// ヘッダー表示文字列
            /// </summary>
            protected override string HeaderText => this.MasterType == JPIntegrationMasterType.StaffFamily ? "社員／家族" : "社員";
            /// <summary>
            /// 値を表示する列かどうか
            /// </summary>
            public override bool IsValueColumn => false;
            /// <summary>
            /// 列幅をユーザーが変更できるかどうか
            /// </summary>
            protected override bool AllowUserResize => true;
            #endregion

            #region メソッド
            /// <summary>
            /// 行要素から値を取得
            /// </summary>
            /// <param name="rowData">行要素</param>
            /// <returns>値要素</returns>
            public override object GetValue(CheckInAdvanceRowData rowData)
            {
                // Rows flagged HideMaster leave this cell blank. The same flag controls where the
                // constructor starts a new shading group.
                return rowData.HideMaster == false ? rowData.Master : string.Empty;
            }

            /// <summary>
            /// マスタ区分変更
            /// </summary>
            /// <param name="masterType">マスタ区分</param>
            /// <param name="view">対象とするPcaView</param>
            public override void UpdateMasterType(JPIntegrationMasterType masterType, TormetoView view)
            {
                // The base call must come first, because ColumnWidth and HeaderText read
                // MasterType. For example, switching to StaffFamily gives width 50 and header
                // 社員／家族, and any other type gives 30 and 社員. Header and body columns are resized
                // together so they stay aligned.
                base.UpdateMasterType(masterType, view);
                view.HeadColumns[this.HeaderColumnName].TextWidth = this.ColumnWidth;
                view.BodyColumns[this.BodyColumnName].TextWidth = this.ColumnWidth;
                view.HeadColumns[this.HeaderColumnName].Cells[this.HeaderCellName].CellStyle.FixText = this.HeaderText;
            }
            #endregion
        }
        #endregion

        #region ColumnInfoItemName
        /// <summary>
        /// Item列定義クラス
        /// </summary>
        private class ColumnInfoItemName : ColumnInfoBase
        {
            #region プロパティ
            /// <summary>
            /// ベース名
            /// </summary>
            protected override string BaseName => "ItemName";
            /// <summary>
            /// 列幅
            /// </summary>
            protected override float ColumnWidth => 30f;
            /// <summary>
            /// ヘッダー表示文字列
            /// </summary>
            protected override string HeaderText => "項目名";
            /// <summary>
            /// 値を表示する列かどうか
            /// </summary>
            public override bool IsValueColumn => false;
            #endregion

            #region メソッド
            /// <summary>
            /// 行要素から値を取得
            /// </summary>
            /// <param name="rowData">行要素</param>
            /// <returns>値要素</returns>
            public override object GetValue(CheckInAdvanceRowData rowData)
            {
                return rowData.ItemName;
            }
            #endregion
        }
        #endregion

        #region ColumnInfoOperation
        /// <summary>
        /// 操作列定義クラス
        /// </summary>
        private class ColumnInfoOperation : ColumnInfoBase
        {
            #region プロパティ
            /// <summary>
            /// ベース名
            /// </summary>
            protected override string BaseName => "Operation";
            /// <summary>
            /// 列幅
            /// </summary>
            protected override float ColumnWidth => 16;
            /// <summary>
            /// ヘッダー表示文字列
            /// </summary>
            protected override string HeaderText => "操作";
            /// <summary>
            /// 値を表示する列かどうか
            /// </summary>
            public override bool IsValueColumn => false;
            #endregion

            #region メソッド
            /// <summary>
            /// 行要素から値を取得
            /// </summary>
            /// <param name="rowData">行要素</param>
            /// <returns>値要素</returns>
            public override object GetValue(CheckInAdvanceRowData rowData)
            {
                return rowData.Operation;
            }
            #endregion
        }
        #endregion

        #region ColumnInfoBefore
        /// <summary>
        /// 変更前列定義クラス
        /// </summary>
        private class ColumnInfoBefore : ColumnInfoBase
        {
            #region プロパティ
            /// <summary>
            /// ベース名
            /// </summary>
            protected override string BaseName => "Before";
            /// <summary>
            /// 列幅
            /// </summary>
            protected override float ColumnWidth => 8f;
            /// <summary>
            /// ヘッダー表示文字列
            /// </summary>
            protected override string HeaderText => "変更前";
            /// <summary>
            /// 値を表示する列かどうか
            /// </summary>
            public override bool IsValueColumn => true;
            /// <summary>
            /// 列幅の変更可能性
            /// </summary>
            protected override bool CanResize => true;
            #endregion

            #region メソッド
            /// <summary>
            /// 行要素から値を取得
            /// </summary>
            /// <param name="rowData">行要素</param>
            /// <returns>値要素</returns>
            public override object GetValue(CheckInAdvanceRowData rowData)
            {
                // Before and After are the only columns with IsValueColumn true, so only they take
                // the row's AlignmentValue in ViewMain_DemandCellData, and only they have
                // CanResize set.
                return rowData.Before;
            }
            #endregion
        }
        #endregion

        #region ColumnInfoAfter
        /// <summary>
        /// 変更後列定義クラス
        /// </summary>
        private class ColumnInfoAfter : ColumnInfoBase
        {
            #region プロパティ
            /// <summary>
            /// ベース名
            /// </summary>
            protected override string BaseName => "After";
            /// <summary>
            /// 列幅
            /// </summary>
            protected override float ColumnWidth => 8f;
            /// <summary>
            /// ヘッダー表示文字列
            /// </summary>
            protected override string HeaderText => "変更後";
            /// <summary>
            /// 値を表示する列かどうか
            /// </summary>
            public override bool IsValueColumn => true;
            /// <summary>
            /// 列幅の変更可能性
            /// </summary>
            protected override bool CanResize => true;
            #endregion

            #region メソッド
            /// <summary>
            /// 行要素から値を取得
            /// </summary>
            /// <param name="rowData">行要素</param>
            /// <returns>値要素</returns>
            public override object GetValue(CheckInAdvanceRowData rowData)
            {
                return rowData.After;
            }
            #endregion
        }
        #endregion

        #endregion
        #endregion

        #region コントロール
        private IContainer components;
        private TormetoTabControl TabControl;
        private TormetoView ViewMain;
        private TormetoFlowLayoutPanel FlowLayoutPanelInfo;
        /// <summary>
        /// Its BackColor also colours the check cell of old rows in ViewMain_DemandCellData, so the
        /// legend and the grid share one colour setting.
        /// </summary>
        private TormetoLabel LabelOldColor;
        /// <summary>
        /// Its BackColor also colours the check cell of deleted rows in ViewMain_DemandCellData.
        /// </summary>
        private TormetoLabel LabelDeleteColor;
        /// <summary>
        /// A single panel holding ViewMain and the legend; it is reparented into whichever tab page
        /// is selected, because the tab pages themselves are created empty.
        /// </summary>
        private TormetoPanel PanelTab;
        private ContextMenuStrip ContextMenuStripView;
        private ToolStripMenuItem ContextMenuItemCopy;
        private TormetoCommandManager CommandManager;
        /// <summary>
        /// One command item behind the context menu copy entry; CommandManager_Command runs it and
        /// CommandManager_UpdateCommandUI enables or disables it.
        /// </summary>
        private TormetoCommandItem CommandRowCopy;
        private TormetoLabel LabelOldCount;
        private TormetoLabel LabelDeleteTitle;
        private TormetoLabel LabelDeleteCount;
        private TormetoLabel LabelOldTitle;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="clientInfo">クライアントの処理情報</param>
        /// <param name="rowsDict">行要素</param>
        public CheckInAdvanceDialog(ClientProcessInfo clientInfo, Dictionary<JPIntegrationMasterType, List<CheckInAdvanceRowData>> rowsDict)
        {
            // Must run first, because every later step uses TabControl, ViewMain and the legend
            // labels created here.
            InitializeComponent();

            this.m_ClientInfo = clientInfo;
            this.m_RowsDict = rowsDict;

            // 列情報初期化
            this.m_ColumnInfoList = new List<ColumnInfoBase>
            {
                new ColumnInfoCheck(),
                new ColumnInfoMaster(),
                new ColumnInfoItemName(),
                new ColumnInfoOperation(),
                new ColumnInfoBefore(),
                new ColumnInfoAfter(),
            };

            // 行マスタ区分要素初期化
            this.m_RowIsAltMasterDict = new Dictionary<JPIntegrationMasterType, List<bool>>();
            // Builds one flag per row, in the same order as m_RowsDict, so ViewMain_DemandCellData
            // can index both lists with the same row index.
            foreach (var pair in this.m_RowsDict)
            {
                List<bool> isAltMasterList = new List<bool>();
                int masterCount = 0;

                pair.Value.ForEach(row =>
                {
                    if (!row.HideMaster)
                    {
                        masterCount++;
                    }

                    // The counter only advances on rows that show their master, so each master's
                    // rows share one flag and the flag alternates per master. For example,
                    // HideMaster false, true, false gives counts 1, 1, 2 and flags false, false,
                    // true.
                    isAltMasterList.Add((masterCount % 2) == 0);
                });

                this.m_RowIsAltMasterDict.Add(pair.Key, isAltMasterList);
            }

            // Tabs must exist before the layout updates, which read SelectedTab.Tag. Grid columns
            // must exist before UpdateLayoutViewMain, because ColumnInfoMaster.UpdateMasterType
            // looks its columns up by name.
            this.InitializeTabPage();
            this.InitializeViewMain();

            this.UpdateLayoutViewMain();
            this.UpdateLayoutPanelInfo();
        }
        #endregion

        #region イベント処理
        /// <summary>
        /// ロード時イベント処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Without client info no profile can be opened, so the form keeps its default position
            // and size.
            if (this.m_ClientInfo == null) { return; }

            using (var profile = ProfileSettings.CreateRoamingUserProfile(this.m_ClientInfo))
            {
                var section = profile.Sections[ProfileDefine.SectionKey];
                var windowBounds = section.Entries[ProfileDefine.Key.WindowBounds].GetDpiBounds();
                // Rectangle.Empty means no bounds were stored, so the default start position is
                // kept.
                if (windowBounds != Rectangle.Empty)
                {
                    this.StartPosition = FormStartPosition.Manual;
                    this.Location = windowBounds.Location;
                    this.Size = windowBounds.Size;
                }

                // Runs whether or not saved bounds were applied.
                this.AjustInScreen();
            }
        }

        /// <summary>
        /// クローズ時イベント処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            if (this.m_ClientInfo == null) { return; }

            using (var profile = ProfileSettings.CreateRoamingUserProfile(this.m_ClientInfo))
            {
                var section = profile.Sections[ProfileDefine.SectionKey];
                // When the window is maximized or minimized, Bounds is not its normal size, so
                // RestoreBounds is stored instead; the next load then opens at the normal size.
                section.Entries[ProfileDefine.Key.WindowBounds].SetDpiBounds((this.WindowState == FormWindowState.Normal) ? this.Bounds : this.RestoreBounds);
                profile.Save();
            }
        }

        protected override void OnHelp(EventArgs e)
            => ShowHelp(HelpNavigator.Topic, "z_JinKyu/JinKyu_SOSA.htm#3");

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Adding the panel to the new tab's controls moves it out of the previous tab, since a
            // WinForms control has only one parent.
            TabControl.SelectedTab.Controls.Add(this.PanelTab);
            this.PanelTab.Dock = DockStyle.Fill;

            this.UpdateLayoutViewMain();
            this.UpdateLayoutPanelInfo();
        }

        private void ViewMain_DemandCellData(object sender, DemandCellEventArgs args)
        {
            // Only body cells of known columns get data; any other requested cell is left
            // untouched.
            ColumnInfoBase columnInfoBase = this.m_ColumnInfoList.Find((ColumnInfoBase info) => info.BodyCellName == args.Name);
            if (columnInfoBase == null) { return; }

            // The tab's Tag holds the master type set in InitializeTabPage, so the row index
            // refers to that type's list.
            JPIntegrationMasterType masterType = (JPIntegrationMasterType)TabControl.SelectedTab.Tag;
            CheckInAdvanceRowData rowData = this.m_RowsDict[masterType][args.RowIndex];
            if (rowData == null) { return; }

            args.NewValue = columnInfoBase.GetValue(rowData);

            var isAltMaster = m_RowIsAltMasterDict[masterType][args.RowIndex];
            var rowCell = new TormetoRowCell(args.Name);
            rowCell.Style = new TormetoColumnStyle();
            // Shades the cell when the row's precomputed flag is set, using the row back colour
            // otherwise, so rows of alternate masters appear in bands.
            rowCell.Style.BackColor = isAltMaster ? DefaultLabelStyle.TableRowAltBackColor : ViewMain.BodyColumns.DefaultStyle.BackColor;

            if (columnInfoBase is ColumnInfoCheck)
            {
                // IsOld is checked first, so a row flagged both old and deleted gets the old
                // colour.
                if (rowData.IsOld)
                {
                    rowCell.Style.BackColor = LabelOldColor.BackColor;
                }
                else if (rowData.IsDelete)
                {
                    rowCell.Style.BackColor = LabelDeleteColor.BackColor;
                }
            }
            if (columnInfoBase.IsValueColumn)
            {
                rowCell.CellStyle.Alignment = rowData.AlignmentValue;
            }

            args.RowCell = rowCell;
        }

        private void CommandManager_Command(object sender, CommandItemEventArgs e)
        {
            if (e.CommandItem == CommandRowCopy)
            {
                this.OnRowCopy();
            }
        }

        private void CommandManager_UpdateCommandUI(object sender, CommandItemEventArgs e)
        {
            if (e.CommandItem == CommandRowCopy)
            {
                // Copy is enabled only when the view reports a selection: a location other than
                // (-1, -1) and a size other than zero.
                e.CommandItem.Enabled = this.ViewMain.SelectedArea.Location != new Point(-1, -1) && this.ViewMain.SelectedArea.Size != new Size(0, 0);
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// TabPageの生成
        /// </summary>
        private void InitializeTabPage()
        {
            // Clears any pages present before adding one page per non-empty master type.
            this.TabControl.TabPages.Clear();

            List<TabPage> tabPageList = new List<TabPage>();
            // Tabs follow GetStaffMasterTypeOrder, not dictionary order.
            var sortedStaffMasterTypeList = this.m_RowsDict.Keys.OrderBy(key => JPDataSyncTool.GetStaffMasterTypeOrder(key));
            foreach (JPIntegrationMasterType staffMasterType in sortedStaffMasterTypeList)
            {
                // A master type with a null or empty list gets no tab, though its entries remain
                // in m_RowsDict and m_RowIsAltMasterDict.
                if (this.m_RowsDict[staffMasterType] == null || this.m_RowsDict[staffMasterType].Count == 0) { continue; }

                var tabPage = new TabPage()
                {
                    Name = "TabPage" + staffMasterType.ToString(),
                    Text = JkAutoIntegrationTool.GetEachMasterDataName(staffMasterType).Replace("社員-", string.Empty),
                    Tag = staffMasterType,
                    ImeMode = ImeMode.Disable,
                    Padding = new Padding(9),
                    UseVisualStyleBackColor = true,
                };

                tabPageList.Add(tabPage);
            }

            // After the pages are added, the shared panel goes into whichever page is selected.
            this.TabControl.TabPages.AddRange(tabPageList.ToArray());
            this.TabControl.SelectedTab.Controls.Add(this.PanelTab);
            this.PanelTab.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// TormetoView初期化
        /// </summary>
        private void InitializeViewMain()
        {
            this.ViewMain.HeadColumns.Clear();
            this.ViewMain.BodyColumns.Clear();

            // Default and alternate styles are set to the same colours, so the view's own row
            // alternation shows nothing; the visible shading comes from the per-master flags in
            // ViewMain_DemandCellData.
            this.ViewMain.HeadColumns.DefaultStyle.ForeColor = DefaultLabelStyle.TableTitleForeColor;
            this.ViewMain.HeadColumns.DefaultStyle.BackColor = DefaultLabelStyle.TableTitleBackColor;
            this.ViewMain.HeadColumns.DefaultAltStyle.ForeColor = DefaultLabelStyle.TableTitleForeColor;
            this.ViewMain.HeadColumns.DefaultAltStyle.BackColor = DefaultLabelStyle.TableTitleBackColor;
            this.ViewMain.BodyColumns.DefaultStyle.ForeColor = DefaultLabelStyle.TableRowForeColor;
            this.ViewMain.BodyColumns.DefaultStyle.BackColor = DefaultLabelStyle.TableRowBackColor;
            this.ViewMain.BodyColumns.DefaultAltStyle.ForeColor = DefaultLabelStyle.TableRowForeColor;
            this.ViewMain.BodyColumns.DefaultAltStyle.BackColor = DefaultLabelStyle.TableRowBackColor;

            // Header and body columns are added in pairs in list order, so each header sits above
            // its body column.
            this.m_ColumnInfoList.ForEach(info =>
            {
                this.ViewMain.HeadColumns.Add(info.CreateHeaderColumn());
                this.ViewMain.BodyColumns.Add(info.CreateBodyColumn());
            });

            this.ViewMain.HeadTextHeight = 1;
        }

        /// <summary>
        /// TormetoViewレイアウト更新
        /// </summary>
        private void UpdateLayoutViewMain()
        {
            // Every column definition gets the selected master type before the rows are reset, so
            // the Master column's width and header match the tab.
            JPIntegrationMasterType selectedMasterType = (JPIntegrationMasterType)TabControl.SelectedTab.Tag;
            this.m_ColumnInfoList.ForEach(columnInfo =>
            {
                columnInfo.UpdateMasterType(selectedMasterType, ViewMain);
            });

            this.ViewMain.Rows.Clear();
            // The row count includes every row of the type, hidden-master rows too, matching the
            // indexes into m_RowsDict and m_RowIsAltMasterDict.
            this.ViewMain.DataRowCount = this.m_RowsDict[selectedMasterType].Count;
            this.ViewMain.UpdateView();
        }

        /// <summary>
        /// 情報パネルレイアウト更新
        /// </summary>
        private void UpdateLayoutPanelInfo()
        {
            var currentMasterType = (JPIntegrationMasterType)TabControl.SelectedTab.Tag;
            // Rows are grouped by Master, so the counts are of masters, not rows. For example, one
            // master with two old rows and another with one deleted row gives oldCount 1 and
            // deleteCount 1.
            var masterGroups = this.m_RowsDict[currentMasterType].ToLookup(row => row.Master);
            var oldCount = masterGroups.Count(rows => rows.Any(row => row.IsOld));
            var deleteCount = masterGroups.Count(rows => rows.Any(row => row.IsDelete));

            // どちらも0件の場合情報パネル非表示
            if (oldCount == 0 && deleteCount == 0)
            {
                this.FlowLayoutPanelInfo.Visible = false;
                return;
            }

            this.FlowLayoutPanelInfo.Visible = true;

            // Each legend line, made of colour, title and count, is shown only when its count is
            // non-zero, so only the relevant lines appear.
            this.LabelOldColor.Visible = (oldCount > 0);
            this.LabelOldTitle.Visible = (oldCount > 0);
            this.LabelOldCount.Visible = (oldCount > 0);
            this.LabelOldCount.Text = string.Format("{0}件", oldCount);

            this.LabelDeleteColor.Visible = (deleteCount > 0);
            this.LabelDeleteTitle.Visible = (deleteCount > 0);
            this.LabelDeleteCount.Visible = (deleteCount > 0);
            this.LabelDeleteCount.Text = string.Format("{0}件", deleteCount);
        }

        /// <summary>
        /// 行コピー処理
        /// </summary>
        private void OnRowCopy()
        {
            JPIntegrationMasterType masterType = (JPIntegrationMasterType)TabControl.SelectedTab.Tag;

            StringBuilder copyText = new StringBuilder();
            // Merges the multi-selection with the current selection, skips areas with a negative
            // Y, expands each area to its row indexes, then removes duplicates and sorts. For
            // example, areas (Y 2, height 3) and (Y 3, height 2) give rows 2, 3, 4.
            foreach (var rowIndex in this.ViewMain.SelectedMultiArea.Concat(new[] { this.ViewMain.SelectedArea })
                .Where(area => area.Y >= 0).SelectMany(area => Enumerable.Range(area.Y, area.Height)).Distinct().OrderBy(rowIndex => rowIndex))
            {
                var rowData = this.m_RowsDict[masterType][rowIndex];
                // A null row adds an empty line, so the copied text keeps one line per selected
                // row.
                copyText.AppendLine(rowData?.CopyRowText ?? string.Empty);
            }

            // The text is built from the row data's CopyRowText, not from the grid cells, so
            // column widths and hidden master cells do not affect it.
            ClipboardHelper.SetDataObject(copyText.ToString(), this, this.m_ClientInfo);
        }
        #endregion

        #region デザイナー
        /// <summary>
        /// 使用中のリソースを解放
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合はtrue</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the context menu and command manager, so disposing it releases them
            // along with the form.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// コントロール初期化
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.TabControl = new TormetoTabControl();
            this.ViewMain = new TormetoView();
            this.ContextMenuStripView = new ContextMenuStrip(this.components);
            this.ContextMenuItemCopy = new ToolStripMenuItem();
            this.FlowLayoutPanelInfo = new TormetoFlowLayoutPanel();
            this.LabelOldColor = new TormetoLabel();
            this.LabelOldTitle = new TormetoLabel();
            this.LabelOldCount = new TormetoLabel();
            this.LabelDeleteColor = new TormetoLabel();
            this.LabelDeleteTitle = new TormetoLabel();
            this.LabelDeleteCount = new TormetoLabel();
            this.PanelTab = new TormetoPanel();
            this.CommandManager = new TormetoCommandManager(this.components);
            this.CommandRowCopy = new TormetoCommandItem();
            this.ContextMenuStripView.SuspendLayout();
            this.FlowLayoutPanelInfo.SuspendLayout();
            this.PanelTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.CommandManager.SetCommandItem(this.ButtonOK, null);
            this.ButtonOK.Location = new Point(682, 505);
            this.ButtonOK.Visible = false;
            // 
            // ButtonCancel
            // 
            this.CommandManager.SetCommandItem(this.ButtonCancel, null);
            this.ButtonCancel.Location = new Point(760, 505);
            this.ButtonCancel.Text = "閉じる";
            // 
            // ButtonHelp
            // 
            this.CommandManager.SetCommandItem(this.ButtonHelp, null);
            this.ButtonHelp.Location = new Point(760, 505);
            // 
            // TabControl
            // 
            this.TabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.TabControl.ImeMode = ImeMode.Disable;
            this.TabControl.Location = new Point(12, 12);
            this.TabControl.Margin = new Padding(3, 3, 1, 3);
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            this.TabControl.Size = new Size(822, 478);
            this.TabControl.TabIndex = 0;
            this.TabControl.SelectedIndexChanged += new EventHandler(this.TabControl_SelectedIndexChanged);
            // 
            // ViewMain
            // 
            this.ViewMain.ContextMenu = null;
            this.ViewMain.ContextMenuStrip = this.ContextMenuStripView;
            this.ViewMain.Dock = DockStyle.Fill;
            this.ViewMain.HeadContextMenu = null;
            this.ViewMain.ImeMode = ImeMode.Disable;
            this.ViewMain.InputFrameMode = true;
            this.ViewMain.Location = new Point(0, 0);
            this.ViewMain.MultiSelectMode = true;
            this.ViewMain.Name = "ViewMain";
            this.ViewMain.SelectColumnsMode = true;
            this.ViewMain.SelectedMultiArea = new Rectangle[0];
            this.ViewMain.Size = new Size(844, 97);
            this.ViewMain.TabIndex = 0;
            this.ViewMain.DemandCellData += new DemandCellDataEventHandler(this.ViewMain_DemandCellData);
            // 
            // ContextMenuStripView
            // 
            this.ContextMenuStripView.ImeMode = ImeMode.Disable;
            this.ContextMenuStripView.Items.AddRange(new ToolStripItem[] { this.ContextMenuItemCopy });
            this.ContextMenuStripView.Name = "ContextMenuStripView";
            this.ContextMenuStripView.Size = new Size(121, 26);
            // 
            // ContextMenuItemCopy
            // 
            this.CommandManager.SetCommandItem(this.ContextMenuItemCopy, this.CommandRowCopy);
            this.ContextMenuItemCopy.Name = "ContextMenuItemCopy";
            this.ContextMenuItemCopy.Size = new Size(120, 22);
            this.ContextMenuItemCopy.Text = "コピー(&G)";
            // 
            // FlowLayoutPanelInfo
            // 
            this.FlowLayoutPanelInfo.AutoSize = true;
            this.FlowLayoutPanelInfo.Controls.Add(this.LabelOldColor);
            this.FlowLayoutPanelInfo.Controls.Add(this.LabelOldTitle);
            this.FlowLayoutPanelInfo.Controls.Add(this.LabelOldCount);
            this.FlowLayoutPanelInfo.Controls.Add(this.LabelDeleteColor);
            this.FlowLayoutPanelInfo.Controls.Add(this.LabelDeleteTitle);
            this.FlowLayoutPanelInfo.Controls.Add(this.LabelDeleteCount);
            this.FlowLayoutPanelInfo.Dock = DockStyle.Bottom;
            this.FlowLayoutPanelInfo.Location = new Point(0, 97);
            this.FlowLayoutPanelInfo.Name = "FlowLayoutPanelInfo";
            this.FlowLayoutPanelInfo.Padding = new Padding(0, 12, 0, 0);
            this.FlowLayoutPanelInfo.Size = new Size(208, 51);
            this.FlowLayoutPanelInfo.TabIndex = 1;
            // 
            // LabelOldColor
            // 
            this.LabelOldColor.BackColor = Color.Yellow;
            this.LabelOldColor.Location = new Point(0, 12);
            this.LabelOldColor.MaxTextLength = 5;
            this.LabelOldColor.Name = "LabelOldColor";
            this.LabelOldColor.Size = new Size(30, 20);
            this.LabelOldColor.TabIndex = 0;
            this.LabelOldColor.TextBoxBorder = true;
            // 
            // LabelOldTitle
            // 
            this.LabelOldTitle.InfoBackground = true;
            this.LabelOldTitle.Location = new Point(29, 12);
            this.LabelOldTitle.Name = "LabelOldTitle";
            this.LabelOldTitle.Size = new Size(120, 20);
            this.LabelOldTitle.TabIndex = 1;
            this.LabelOldTitle.Text = "古いデータで上書き";
            this.LabelOldTitle.TextBoxBorder = true;
            // 
            // LabelOldCount
            // 
            this.LabelOldCount.BackColor = SystemColors.Window;
            this.FlowLayoutPanelInfo.SetFlowBreak(this.LabelOldCount, true);
            this.LabelOldCount.Location = new Point(148, 12);
            this.LabelOldCount.MaxTextLength = 10;
            this.LabelOldCount.Name = "LabelOldCount";
            this.LabelOldCount.Size = new Size(60, 20);
            this.LabelOldCount.TabIndex = 2;
            this.LabelOldCount.Text = "～件";
            this.LabelOldCount.TextAlign = ContentAlignment.MiddleRight;
            this.LabelOldCount.TextBoxBorder = true;
            // 
            // LabelDeleteColor
            // 
            this.LabelDeleteColor.BackColor = Color.FromArgb(192, 255, 255);
            this.LabelDeleteColor.Location = new Point(0, 31);
            this.LabelDeleteColor.MaxTextLength = 5;
            this.LabelDeleteColor.Name = "LabelDeleteColor";
            this.LabelDeleteColor.Size = new Size(30, 20);
            this.LabelDeleteColor.TabIndex = 3;
            this.LabelDeleteColor.TextBoxBorder = true;
            // 
            // LabelDeleteTitle
            // 
            this.LabelDeleteTitle.InfoBackground = true;
            this.LabelDeleteTitle.Location = new Point(29, 31);
            this.LabelDeleteTitle.Name = "LabelDeleteTitle";
            this.LabelDeleteTitle.Size = new Size(120, 20);
            this.LabelDeleteTitle.TabIndex = 4;
            this.LabelDeleteTitle.Text = "削除";
            this.LabelDeleteTitle.TextBoxBorder = true;
            // 
            // LabelDeleteCount
            // 
            this.LabelDeleteCount.BackColor = SystemColors.Window;
            this.LabelDeleteCount.Location = new Point(148, 31);
            this.LabelDeleteCount.MaxTextLength = 10;
            this.LabelDeleteCount.Name = "LabelDeleteCount";
            this.LabelDeleteCount.Size = new Size(60, 20);
            this.LabelDeleteCount.TabIndex = 5;
            this.LabelDeleteCount.Text = "～件";
            this.LabelDeleteCount.TextAlign = ContentAlignment.MiddleRight;
            this.LabelDeleteCount.TextBoxBorder = true;
            // 
            // PanelTab
            // 
            this.PanelTab.Controls.Add(this.ViewMain);
            this.PanelTab.Controls.Add(this.FlowLayoutPanelInfo);
            this.PanelTab.Dock = DockStyle.Top;
            this.PanelTab.Location = new Point(0, 0);
            this.PanelTab.Name = "PanelTab";
            this.PanelTab.Padding = new Padding(0);
            this.PanelTab.Size = new Size(844, 148);
            this.PanelTab.TabIndex = 1;
            // 
            // CommandManager
            // 
            this.CommandManager.CommandItems.AddRange(new TormetoCommandItem[] { this.CommandRowCopy });
            this.CommandManager.Parent = this;
            this.CommandManager.Command += new CommandItemEventHandler(this.CommandManager_Command);
            this.CommandManager.UpdateCommandUI += new EventHandler<CommandItemEventArgs>(this.CommandManager_UpdateCommandUI);
            // 
            // CommandRowCopy
            // 
            this.CommandRowCopy.CommandName = "RowCopy";
            // 
            // CheckInAdvanceDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelText = "閉じる";
            this.ClientSize = new Size(844, 561);
            this.Controls.Add(this.PanelTab);
            this.Controls.Add(this.TabControl);
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.HelpVisible = false;
            this.MinimumSize = new Size(650, 300);
            this.Name = "CheckInAdvanceDialog";
            this.ShowIcon = false;
            this.Text = "事前確認";
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.TabControl, 0);
            this.Controls.SetChildIndex(this.PanelTab, 0);
            this.ContextMenuStripView.ResumeLayout(false);
            this.FlowLayoutPanelInfo.ResumeLayout(false);
            this.PanelTab.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
