/*
 * Binds a TormetoTable to a collection of row data objects and serves the table's cells on demand.
 * The table raises DemandCellData, GetCellData builds each cell's style and value by column name,
 * and user edits come back through ValidatedCell into the row objects as checked state or reflect
 * operation. InitializeTable must build the columns before SetValues loads rows. SetValues
 * replaces the row collection and tries to keep the current input row. The narrowed direction
 * array is state shared by the "Direction" combo options, the initial reflect operations and the
 * source/target coloring of the pay and personnel value cells. The generic subclass types the
 * collection, disables "Refer" buttons on non-key rows and routes "Refer" clicks to an overridable
 * hook.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// テーブルの更新と取得を行います。
    /// </summary>
    internal class TableManager
    {
        /// <summary>
        /// インデント文字列を表す定数
        /// </summary>
        private const string Indent = "　";
        /// <summary>
        /// 表示用テーブルを取得します。
        /// </summary>
        protected TormetoTable TableMain { get; }
        /// <summary>
        /// 表示用のセルのキャッシュを取得または設定します。
        /// </summary>
        protected RowDataCollection RowEntityCollection { get; set; }
        /// <summary>
        /// テーブル上にデータが（ヘッダー行を除いて）存在するかを表す値を取得します。
        /// </summary>
        public bool ExistsData => this.RowEntityCollection?.DataRowCount > 0;
        /// <summary>
        /// 指定の同期方向によって絞り込まれた乗せ方を表す列挙型の配列。
        /// </summary>
        private AutoIntegrationDirectionType[] m_NarrowedDirectionTypes = JPDataSyncTool.AllDirectionTypes.ToArray();

        /// <summary>
        /// TableManagerのコンストラクター
        /// </summary>
        /// <param name="targetTable">制御の対象となるテーブル</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="targetTable"/> が null
        /// </exception>
        public TableManager(TormetoTable targetTable)
        {
            // The table is required up front, because the event handlers are attached to it right
            // away and every later member reads TableMain.
            if (targetTable == null)
            {
                throw new ArgumentNullException(nameof(targetTable));
            }

            TableMain = targetTable;
            // Five handlers feed the rest of the class: Direction edits, writing edits back to
            // rows, supplying cell data, refreshing combo items on row entry, and tooltips.
            TableMain.CellValueChanged += TableMain_CellValueChanged;
            TableMain.ValidatedCell += TableMain_ValidatedCell;
            TableMain.DemandCellData += TableMain_DemandCellData;
            TableMain.EnterInputRow += TableMain_EnterInputRow;
            TableMain.PopupTipHelp += TableMain_PopupTipHelp;
        }

        /// <summary>
        /// テーブルを初期作成します。
        /// </summary>
        /// <param name="creators">テーブルのヘッダー、行を作成するオブジェクトの配列。</param>
        public void InitializeTable(JPDataSyncTableTool.IColumnCreator[] creators)
        {
            // Clearing both column sets first lets the table be rebuilt by calling this again. A
            // null creators array fails at creators.Length after the clear.
            TableMain.HeadColumns.Clear();
            TableMain.BodyColumns.Clear();

            for (var i = 0; i < creators.Length; i++)
            {
                // Each creator adds exactly one header column and one body column, in array order,
                // so header and body columns line up by position.
                var creator = creators[i];

                // ヘッダー列を作ります。
                TableMain.HeadColumns.Add(creator.CreateHeader());

                // 明細列を作ります。
                TableMain.BodyColumns.Add(creator.CreateBody());
            }

            // ヘッダー行のスタイルを更新
            TableMain.HeadColumns.DefaultStyle.ForeColor = DefaultLabelStyle.TableTitleForeColor;
            // The default and alternate styles get the same colors, so header rows are not
            // striped.
            TableMain.HeadColumns.DefaultStyle.BackColor = DefaultLabelStyle.TableTitleBackColor;
            TableMain.HeadColumns.DefaultAltStyle.ForeColor = DefaultLabelStyle.TableTitleForeColor;
            TableMain.HeadColumns.DefaultAltStyle.BackColor = DefaultLabelStyle.TableTitleBackColor;

            // 明細行のスタイルを更新
            TableMain.BodyColumns.DefaultStyle.ForeColor = DefaultLabelStyle.TableRowForeColor;
            // As with the header, the body's default and alternate styles get identical colors, so
            // data rows are not striped either.
            TableMain.BodyColumns.DefaultStyle.BackColor = DefaultLabelStyle.TableRowBackColor;
            TableMain.BodyColumns.DefaultAltStyle.ForeColor = DefaultLabelStyle.TableRowForeColor;
            TableMain.BodyColumns.DefaultAltStyle.BackColor = DefaultLabelStyle.TableRowBackColor;

            // 使用不能視の表示スタイルを変更
            TableMain.DisabledViewStyle = DisabledViewStyle.ReadOnly;

            // テーブルを更新する処理
            TableMain.UpdateTable();
        }

        /// <summary>
        /// テーブルの各セルに値を設定します。
        /// </summary>
        /// <param name="rowList">設定する値のコレクション。</param>
        public void SetValues(List<IRowData> rowList)
        {
            // The reload runs inside RemainInputFrameScope, which afterwards moves the input frame
            // to column 0 and clamps the old row to the new data. For example, input row 7 with 5
            // new rows goes to row 4, an input row of -1 is first raised to 0, and with 0 rows the
            // result is Min(0, -1) = -1.
            this.RemainInputFrameScope(() =>
            {
                // テーブルをクリア
                TableMain.Rows.Clear();
                // Rows.Clear has just dropped every stored row style, including cells that
                // GetRowCell or SetRowCell had created, so cells are rebuilt from the new list.
                this.RowEntityCollection = new RowDataCollection(rowList);

                // データ行数を設定する
                TableMain.DataRowCount = this.RowEntityCollection.DataRowCount;
                // The body row count is set equal to the data row count, so the table shows
                // exactly the data rows.
                TableMain.BodyRowCount = TableMain.DataRowCount;

                // テーブルを更新する処理
                TableMain.UpdateTable();
            });
        }

        /// <summary>
        /// 現在の入力状態を残した状態で指定のアクションを実行します。
        /// </summary>
        /// <param name="action">処理するアクション。</param>
        protected void RemainInputFrameScope(Action action)
        {
            // 現在の入力位置を一時保存し、入力位置を無効化する
            var rowIndex = Math.Max(0, TableMain.InputFrame.Y);

            // 処理を実行
            action();

            // 入力状態を復元する
            TableMain.InputFrame = new Point(0, Math.Min(rowIndex, TableMain.DataRowCount - 1));
        }

        /// <summary>
        /// 反映方向の初期値／選択肢について、指定した同期方向による絞り込みを行います。
        /// </summary>
        /// <param name="direction">絞り込む同期方向</param>
        /// <param name="isInitializeReflectDirection">
        ///   反映方向の初期値に絞り込まれた乗せ方を反映する場合は True、それ以外は False
        /// </param>
        /// <exception cref="TormetoArgumentException">
        /// <paramref name="direction"/> が定義された値でない場合
        /// </exception>
        public void NarrowSelectableDirection(AutoIntegrationDirectionType direction, bool isInitializeReflectDirection)
        {
            // Only directions listed in AllDirectionTypes are accepted, and the check comes before
            // any state changes.
            if (!JPDataSyncTool.AllDirectionTypes.Contains(direction))
            {
                throw new TormetoArgumentException();
            }

            // From here on the selectable operations, the initial operations and the fallback
            // column styles all read this single-element array.
            m_NarrowedDirectionTypes = new AutoIntegrationDirectionType[] { direction };

            // セルを保持していない場合は反映方向の処理をスキップ。
            if (this.RowEntityCollection == null || this.RowEntityCollection.DataRowCount < 1)
            {
                // With no rows loaded, the narrowing is still stored, so rows loaded later are
                // colored and offered options by the narrowed direction.
                return;
            }

            // 反映方向の初期値を設定する場合は、保持している全行を対象に変更する。
            if (isInitializeReflectDirection)
            {
                // Every sync row's ReflectOperation is reset to the initial one for its master
                // type and difference state under the narrowed direction, replacing any earlier
                // choice.
                this.RowEntityCollection.RowList.ForEach(row =>
                {
                    // 同期情報ではない場合はスキップ
                    if (!(row is ISyncInfo targetRow))
                    {
                        return;
                    }

                    targetRow.ReflectOperation = JPDataSyncTool.GetInitialReflectOperation(
                        masterType: targetRow.MasterType,
                        state: targetRow.DifferenceState,
                        directionTypes: this.m_NarrowedDirectionTypes);
                });
            }

            // 現在の入力位置がデータ行の中に存在する場合で、同期情報の行の場合は選択肢を更新する。
            var rowIndex = TableMain.InputFrame.Y;

            // The combo options live on the shared Direction body column, so only the current
            // input row is refreshed here; other rows get theirs when entered through
            // EnterInputRow.
            if (-1 < rowIndex && rowIndex < TableMain.DataRowCount)
            {
                var syncInfoRow = this.RowEntityCollection.RowList[rowIndex] as ISyncInfo;

                // 当該行が同期情報の場合のみ、反映方向セルの選択項目リストに反映
                if (syncInfoRow != null)
                {
                    this.UpdateReflectOperationComboItems(syncInfoRow);
                }
            }

            // A full redraw lets the changed operations show in both the Direction cells and the
            // value-cell colors.
            TableMain.UpdateTable();
        }

        /// <summary>
        /// コンボボックスセルの選択肢を更新します。
        /// </summary>
        /// <param name="syncInfoRow">更新の為のデータを持つ同期情報の行オブジェクト</param>
        protected virtual void UpdateReflectOperationComboItems(ISyncInfo syncInfoRow)
        {
            // The selectable operations depend on the row's master type, its difference state and
            // the current narrowed directions.
            var state = syncInfoRow.DifferenceState;
            var selectableOperationAll = JPDataSyncTool.GetSelectableReflectOperation(
                syncInfoRow.MasterType, state, this.m_NarrowedDirectionTypes);

            // 同期方向を更新する。
            var cells = TableMain.BodyColumns["Direction"].Cells;
            // SelectItems and Enabled are set on the column's cell definition, not per row, so
            // they describe whichever row is being edited; that is why callers refresh them before
            // a row is edited or focused.
            var opCell = cells["Direction"];
            // Each option carries the state's IsWithoutIntegration flag, matching how
            // GetOperationCellData builds the row's current value.
            opCell.SelectItems = selectableOperationAll
                .Select(target => new ComboItemOperation(target.OperationType, target.DirectionType, state.IsWithoutIntegration))
                .ToArray();
            // The combo is editable only when more than one operation can be chosen; with a single
            // option the user cannot change it.
            opCell.Enabled = ((object[])opCell.SelectItems).Length > 1;
        }

        /// <summary>
        /// 指定のセルから値を取得し、格納されたエンティティを更新します。
        /// </summary>
        /// <param name="rowIndex">行のインデックス番号</param>
        /// <param name="cellName">セルの名前</param>
        /// <param name="rowData">セルの情報を持つ表示用データ</param>
        private void RetrieveInputValue(int rowIndex, string cellName, IRowData rowData)
        {
            // Only the "Check" and "Direction" cells write back into row data; every other cell is
            // display only.
            switch (cellName)
            {
                case "Check":   // チェックセル
                    // Check values are stored only on sync units; the same value on any other row
                    // is ignored.
                    if (rowData is ISyncUnit)
                    {
                        ((ISyncUnit)rowData).Checked = (bool)TableMain.GetCellValue(rowIndex, cellName);
                    }
                    break;
                case "Direction":   // 反映方向のセル
                    // The chosen combo item becomes a new ReflectOperation that replaces the sync
                    // row's current one.
                    var cellValue = (ComboItemOperation)TableMain.GetCellValue(rowIndex, cellName);
                    if (rowData is ISyncInfo targetRow)
                    {
                        targetRow.ReflectOperation = new ReflectOperation(cellValue.OperationType, cellValue.DirectionType);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 指定行のセルを更新します。
        /// </summary>
        /// <param name="rowIndex">更新の起点となる行のインデックス</param>
        private void UpdateRowCellsByRowKey(int rowIndex)
        {
            // Works on the rows that GetRowDataList returns for the given index; an empty list
            // means nothing is rebuilt or redrawn.
            var dataRows = this.RowEntityCollection.GetRowDataList(rowIndex);

            if (dataRows.Count < 1)
            {
                return;
            }

            // Only these two cells take their colors from the reflect direction, through
            // GetReflectDirectionColumnStyle, so only they need rebuilding after a direction
            // change.
            var targetNames = new List<Tuple<string, string>>
            {
                Tuple.Create("ItemPayValue", "ItemPayValue"),
                Tuple.Create("ItemJkValue", "ItemJkValue"),
            };

            dataRows.ForEach(rowData =>
            {
                // 対象の行インデックスを取得する。
                var targetRowIndex = this.RowEntityCollection.RowList.IndexOf(rowData);

                // 対象のカラムのセルを作り直す
                targetNames.ForEach(target =>
                {
                    var targetColumnName = target.Item1;
                    var targetCellName = target.Item2;

                    // セルの作成
                    var cellData = GetCellData(targetRowIndex, targetCellName, rowData);

                    // 行を取得し、設定する
                    SetRowCell(targetRowIndex, targetColumnName, targetCellName, cellData.RowCell);
                });

                // 行を描画する。
                TableMain.RedrawRow(targetRowIndex);
            });
        }

        /// <summary>
        /// テーブルを更新して入力値を確定します。
        /// </summary>
        public void FixValues()
        {
            // Delegates to the table's validation of the current input cell value.
            TableMain.ValidateInputCellValue();
        }

        /// <summary>
        /// ここで保持している行のチェック状態を、指定した対象行にも反映する。
        /// </summary>
        /// <param name="targetRowDataList">現在の行、または、対象の行</param>
        public virtual void SetCurrentChecked(List<IRowData> targetRowDataList)
        {
            // Needs rows loaded through SetValues first; the collection is read without a null
            // check.
            var rowList = this.RowEntityCollection.RowList;

            if (rowList.Count < 1)
            {
                return;
            }

            // Rows are matched on their (PayEntityId, JkEntityId) pair, and Tuple compares these
            // by value. ToDictionary throws if two sync units share a pair.
            var selfDict = rowList.Where(target => target is ISyncUnit)
                .ToDictionary(
                    keySelector: target => Tuple.Create(target.PayEntityId, target.JkEntityId),
                    elementSelector: target => target);

            var targetDict = targetRowDataList.Where(target => target is ISyncUnit)
                .ToDictionary(
                    keySelector: target => Tuple.Create(target.PayEntityId, target.JkEntityId),
                    elementSelector: target => target);

            // Every target pair must also exist among this manager's rows, or the indexer throws
            // KeyNotFoundException. Rows that are not sync units are left alone.
            foreach (var targetItem in targetDict)
            {
                var syncSource = (ISyncUnit)selfDict[targetItem.Key];
                var syncTarget = (ISyncUnit)targetItem.Value;

                // Check state is copied from this manager's rows to the target rows, never the
                // other way.
                syncTarget.Checked = syncSource.Checked;
            }
        }

        /// <summary>
        /// 指定の行・カラムのセルに設定するスタイルを取得します。
        /// </summary>
        /// <param name="rowIndex">行のインデックス</param>
        /// <param name="cellName">カラム名</param>
        /// <returns>セルに設定するスタイル</returns>
        private TormetoColumnStyle GetReflectDirectionColumnStyle(int rowIndex, string cellName)
        {
            // Each value column has one priority direction: the pay cell is styled as source when
            // the direction is ToJinkyu, and the personnel cell when it is ToPay.
            AutoIntegrationDirectionType priorityDirectionType;

            switch (cellName)
            {
                case "ItemPayValue":
                    // 給与→人事
                    priorityDirectionType = AutoIntegrationDirectionType.ToJinkyu;
                    break;
                case "ItemJkValue":
                    // 人事→給与
                    priorityDirectionType = AutoIntegrationDirectionType.ToPay;
                    break;
                default:
                    // 上記以外はExceptionを返します。
                    throw new TormetoArgumentException("指定のセルは想定されていません。");
            }

            // 引数targetDirectionがpriorityDirectionTypeと同値の場合は基準、それ以外は対象を返す。
            Func<AutoIntegrationDirectionType, TormetoColumnStyle> getSpecifyColumnStyle =
                targetDirection => (targetDirection == priorityDirectionType) ?
                    JPDataSyncTableTool.SourceStyle : JPDataSyncTableTool.TargetStyle;

            // An out-of-range row compares the priority direction with itself, so it always gets
            // SourceStyle.
            if (rowIndex < 0 || this.RowEntityCollection.DataRowCount <= rowIndex)
            {
                return getSpecifyColumnStyle(priorityDirectionType);
            }

            var rowData = this.RowEntityCollection.RowList[rowIndex];

            // 同期情報の場合。
            if (rowData is ISyncInfo targetSyncInfoRow)
            {
                // A sync row is styled by its own reflect direction. For example, ItemPayValue on
                // a row whose direction is ToPay gets TargetStyle.
                return getSpecifyColumnStyle(targetSyncInfoRow.ReflectOperation.DirectionType);
            }

            // 明細行内の同期行。
            if (rowData is MasterDetailRow targetDetailRow)
            {
                // 現在絞り込まれている乗せ方の先頭を取得
                var direction = this.m_NarrowedDirectionTypes.FirstOrDefault();

                // 絞り込まれた乗せ方のデータを取得。
                var dirCol = targetDetailRow.DirectionColumnStyleList
                    .Find(target => target.DirectionType == direction);

                // A detail row looks up the style entry for the first narrowed direction and uses
                // the pay or personnel column type from it. With no entry, or a type other than
                // Source or Target, it falls through to the steps below.
                if (dirCol != null)
                {
                    var columnType = (cellName == "ItemPayValue") ?
                        dirCol.PayColumnType : dirCol.JkColumnType;

                    switch (columnType)
                    {
                        case ColumnStyleType.Source:
                            return JPDataSyncTableTool.SourceStyle;
                        case ColumnStyleType.Target:
                            return JPDataSyncTableTool.TargetStyle;
                    }
                }
            }

            // 明細行な明細データの中で最初に見つかった同期情報の行の同期方向を参照する。
            var refRow = this.RowEntityCollection.GetRowDataList(rowIndex)
                .FirstOrDefault(target => target is ISyncInfo);

            // Otherwise the style follows the first sync row among the rows grouped with this one.
            // With none, the first narrowed direction decides; while all directions are allowed,
            // that is the first entry of AllDirectionTypes.
            if (refRow != null)
            {
                return getSpecifyColumnStyle(((ISyncInfo)refRow).ReflectOperation.DirectionType);
            }

            // 通常の明細・ヘッダー行など
            return getSpecifyColumnStyle(this.m_NarrowedDirectionTypes.FirstOrDefault());
        }

        /// <summary>
        /// すべての行を選択状態にします。
        /// </summary>
        public void SelectAllRows()
        {
            // Only sync units are checked, and the whole table is redrawn afterwards. This needs
            // rows loaded first.
            this.RowEntityCollection.RowList.ForEach(row =>
            {
                // 同期単位ではない場合はスキップ
                if (!(row is ISyncUnit targetRow))
                {
                    return;
                }

                targetRow.Checked = true;
            });

            TableMain.UpdateTable();
        }

        /// <summary>
        /// すべての行を非選択状態にします。
        /// </summary>
        public void ReleaseAllRows()
        {
            // The mirror of SelectAllRows: only sync units are unchecked, then the whole table is
            // redrawn.
            this.RowEntityCollection.RowList.ForEach(row =>
            {
                // 同期単位ではない場合はスキップ
                if (!(row is ISyncUnit targetRow))
                {
                    return;
                }

                targetRow.Checked = false;
            });

            TableMain.UpdateTable();
        }

        /// <summary>
        /// 指定の行にフォーカスを当てます。
        /// エラーが起こった時はそこにフォーカスを当てるときに利用します。
        /// </summary>
        /// <param name="rowIndex">行のインデックス</param>
        public void FocusRow(int rowIndex)
        {
            // Only the upper bound is checked. A negative index is raised to -1 by the Max below,
            // so -5 becomes -1, while the current column is kept.
            if (this.RowEntityCollection.DataRowCount <= rowIndex)
            {
                return;
            }

            // 現在選択中のカラムを変更せずに行を移動させる。
            TableMain.InputFrame = new Point(TableMain.InputFrame.X, Math.Max(rowIndex, -1));
        }

        /// <summary>
        /// 指定のセルから行カラム情報を取得します。
        /// </summary>
        /// <param name="rowIndex">行のインデックス番号。</param>
        /// <param name="columnName">カラムを特定する名称</param>
        /// <returns>行カラム情報</returns>
        protected TormetoRowColumn GetRowColumn(int rowIndex, string columnName)
        {
            // Row and column styles are created on first access and attached to the table, so
            // later calls find and reuse the same objects.
            if (!TableMain.Rows.ExistStyle(rowIndex))
            {
                TableMain.Rows[rowIndex] = new TormetoRow();
            }

            var row = TableMain.Rows[rowIndex];
            var column = row.FindColumn(columnName);

            if (column == null)
            {
                column = new TormetoRowColumn(columnName);
                row.Columns.Add(column);
            }

            return column;
        }

        /// <summary>
        /// 指定のセルから行セル情報を取得します。
        /// </summary>
        /// <param name="rowIndex">行のインデックス番号。</param>
        /// <param name="columnName">カラムを特定する名称</param>
        /// <param name="cellName">セルを特定する名称</param>
        /// <returns>行セル情報</returns>
        protected TormetoRowCell GetRowCell(int rowIndex, string columnName, string cellName)
        {
            // Returns the stored cell or creates and attaches one, so settings such as Enabled
            // made on the result persist in the table.
            var column = GetRowColumn(rowIndex, columnName);

            var cell = column.FindCell(cellName);

            if (cell == null)
            {
                cell = new TormetoRowCell(cellName);
                column.Cells.Add(cell);
            }

            return cell;
        }

        /// <summary>
        /// 指定のセルに行セル情報を設定する。
        /// </summary>
        /// <param name="rowIndex">行のインデックス番号。</param>
        /// <param name="columnName">カラムを特定する名称</param>
        /// <param name="cellName">セルを特定する名称</param>
        /// <param name="newRowCell">作成した新しい行セル情報</param>
        private void SetRowCell(int rowIndex, string columnName, string cellName, TormetoRowCell newRowCell)
        {
            var column = GetRowColumn(rowIndex, columnName);

            var cell = column.FindCell(cellName);
            if (cell != null)
            {
                // FindCell yields at most one cell, so the replacement keeps one cell per name in
                // the column.
                column.Cells.Remove(cell);
            }

            column.Cells.Add(newRowCell);
        }

        /// <summary>
        /// 指定の行・カラムに入れる値を取得する
        /// </summary>
        /// <param name="rowIndex">行のインデックス</param>
        /// <param name="cellName">カラム名</param>
        /// <param name="rowData">現在の行の持つデータ</param>
        /// <returns>作成したセルに設定できる値</returns>
        protected virtual CellData GetCellData(int rowIndex, string cellName, IRowData rowData)
        {
            // A fresh cell is built on every call, so styles from earlier calls never carry over.
            var rowCell = new TormetoRowCell(cellName);

            // 能動的に変更することのできないスタイルパラメーターを設定する。
            rowCell.Style = new TormetoColumnStyle();

            // キー行・同期単位の行はキー行の色、それ以外は差異情報の行の色を設定する。
            switch (rowData)
            {
                // Key rows and sync units share the key-row background; every other row gets the
                // difference-row background.
                case IKey _:
                    rowCell.Style.BackColor = JPDataSyncTableTool.BackColorKeyRow;
                    break;
                case ISyncUnit _:
                    rowCell.Style.BackColor = JPDataSyncTableTool.BackColorKeyRow;
                    break;
                default:
                    rowCell.Style.BackColor = JPDataSyncTableTool.BackColorDifferenceRow;
                    break;
            }

            // An unknown cell name returns only the styled cell with no value; subclasses add
            // their own columns this way, as with "ReferDummy".
            switch (cellName)
            {
                case "Check":
                    return GetCheckCellData(rowData, rowCell);
                case nameof(IRowData.ItemName):
                    return GetItemNameCellData(rowData, rowCell);
                case "ItemPayValue":
                    return GetItemPayValuesCellData(rowIndex, rowData, rowCell);
                case "ItemJkValue":
                    return GetItemJkValuesCellData(rowIndex, rowData, rowCell);
                case nameof(ISyncInfo.Note):
                    return GetNoteCellData(rowData, rowCell);
                case "Direction":
                    return GetOperationCellData(rowData, rowCell);
                default:
                    return new CellData { RowCell = rowCell };
            }
        }

        /// <summary>
        /// チェックボックスのセルに入る値の情報を取得します。
        /// </summary>
        /// <param name="rowData">行の持つデータ。</param>
        /// <param name="rowCell">行セルオブジェクト</param>
        /// <returns>チェックボックスのセルに入る値の情報。</returns>
        private CellData GetCheckCellData(IRowData rowData, TormetoRowCell rowCell)
        {
            var cellData = new CellData { RowCell = rowCell };

            // Only sync units can be checked; all other rows show a disabled, unchecked box.
            if (rowData is ISyncUnit targetRow)
            {
                // キーデータの描画を行います。
                cellData.CellValue = targetRow.Checked;
                cellData.RowCell.Enabled = true;
            }
            else
            {
                cellData.CellValue = false;
                cellData.RowCell.Enabled = false;
            }

            return cellData;
        }

        /// <summary>
        /// 項目名のセルに入る値の情報を取得します。
        /// </summary>
        /// <param name="rowData">行の持つデータ。</param>
        /// <param name="rowCell">行セルオブジェクト</param>
        /// <returns>項目名のセルに入る値の情報。</returns>
        private CellData GetItemNameCellData(IRowData rowData, TormetoRowCell rowCell)
        {
            var cellData = new CellData { RowCell = rowCell };

            // キーデータの(キー行)なら項目名を描画します。
            if (rowData is IKey)
            {
                // Both branches show ItemName; the difference is that non-key rows take the header
                // colors, overriding the background chosen in GetCellData.
                cellData.CellValue = rowData.ItemName;
            }
            else
            {
                cellData.CellValue = rowData.ItemName;

                // キー行以外はヘッダー列スタイルで表示する。
                cellData.RowCell.Style.ForeColor = TableMain.HeadColumns.DefaultStyle.ForeColor;
                cellData.RowCell.Style.BackColor = TableMain.HeadColumns.DefaultStyle.BackColor;
            }

            return cellData;
        }

        /// <summary>
        /// 給与のセルに入る値の情報を取得します。
        /// </summary>
        /// <param name="rowIndex">行のインデックス。</param>
        /// <param name="rowData">行の持つデータ。</param>
        /// <param name="rowCell">行セルオブジェクト</param>
        /// <returns>給与のセルに入る値の情報。</returns>
        private CellData GetItemPayValuesCellData(int rowIndex, IRowData rowData, TormetoRowCell rowCell)
        {
            // 反映方向で色付けする行なら、セルの背景と文字色を反映方向に従う。
            var cell = new CellData { RowCell = rowCell };

            // When the row is colored by reflect direction, the whole Style object is replaced,
            // which overrides the key or difference background.
            if (rowData.IsBackColorByReflectDirection)
            {
                var colStyle = GetReflectDirectionColumnStyle(rowIndex: rowIndex, cellName: rowCell.Name);

                if (colStyle != null)
                {
                    cell.RowCell.Style = colStyle;
                }
            }

            // Alignment goes to CellStyle, which is separate from the Style that may just have
            // been replaced.
            rowCell.CellStyle.Alignment = rowData.Alignment;

            if (rowData is IKey)
            {
                cell.CellValue = rowData.DisplayTextPay;
            }
            else
            {
                cell.CellValue = Indent + rowData.DisplayTextPay;
            }

            return cell;
        }

        /// <summary>
        /// 人事のセルに入る値の情報を取得します。
        /// </summary>
        /// <param name="rowIndex">行のインデックス。</param>
        /// <param name="rowData">行の持つデータ。</param>
        /// <param name="rowCell">行セルオブジェクト</param>
        /// <returns>人事のセルに入る値の情報。</returns>
        private CellData GetItemJkValuesCellData(int rowIndex, IRowData rowData, TormetoRowCell rowCell)
        {
            // 反映方向で色付けする行なら、セルの背景と文字色を反映方向に従う。
            var cell = new CellData { RowCell = rowCell };

            // The same direction-based coloring as the pay cell, but resolved for the
            // "ItemJkValue" name.
            if (rowData.IsBackColorByReflectDirection)
            {
                var colStyle = GetReflectDirectionColumnStyle(rowIndex: rowIndex, cellName: rowCell.Name);

                if (colStyle != null)
                {
                    cell.RowCell.Style = colStyle;
                }
            }

            rowCell.CellStyle.Alignment = rowData.Alignment;

            if (rowData is IKey)
            {
                cell.CellValue = rowData.DisplayTextJk;
            }
            else
            {
                // Non-key personnel values get the same one-space indent as pay values.
                cell.CellValue = Indent + rowData.DisplayTextJk;
            }

            return cell;
        }

        /// <summary>
        /// 備考のセルに入る値の情報を取得します。
        /// </summary>
        /// <param name="rowData">行の持つデータ。</param>
        /// <param name="rowCell">行セルオブジェクト</param>
        /// <returns>備考のセルに入る値の情報。</returns>
        private CellData GetNoteCellData(IRowData rowData, TormetoRowCell rowCell)
        {
            var cellData = new CellData { RowCell = rowCell };

            if (rowData is ISyncInfo targetRow)
            {
                // Non-sync rows leave the note value null.
                cellData.CellValue = targetRow.Note;
            }
            return cellData;
        }

        /// <summary>
        /// 同期方向のセルに入る値の情報を取得します。
        /// </summary>
        /// <param name="rowData">行の持つデータ。</param>
        /// <param name="rowCell">行セルオブジェクト</param>
        /// <returns>同期方向のセルに入る値の情報。</returns>
        protected virtual CellData GetOperationCellData(IRowData rowData, TormetoRowCell rowCell)
        {
            var cellData = new CellData { RowCell = rowCell };

            if (rowData is ISyncInfo targetRow)
            {
                // The combo value mirrors the row's current operation. The list of options is set
                // separately by UpdateReflectOperationComboItems.
                cellData.CellValue = new ComboItemOperation(
                        targetRow.ReflectOperation.OperationType,
                        targetRow.ReflectOperation.DirectionType,
                        targetRow.DifferenceState.IsWithoutIntegration);

                // Whether the Direction cell is editable comes from the row's OperationSelectable
                // flag; rows that are not sync info are always disabled.
                cellData.RowCell.Enabled = targetRow.OperationSelectable;
            }
            else
            {
                cellData.RowCell.Enabled = false;
            }

            return cellData;
        }

        /// <summary>
        /// セルの値の編集後の処理を実行します。
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="args">イベント引数。</param>
        private void TableMain_CellValueChanged(object sender, EditingCellEventArgs args)
        {
            // Only Direction edits are handled. The edited value is committed first, and then the
            // pay and personnel cells of the grouped rows are rebuilt, taking their colors from
            // ReflectOperation.
            switch (args.CellName)
            {
                case "Direction":
                    // 更新された最新値を格納する。反映方向の変更の場合は直接格納する。
                    TableMain.ValidateInputCellValue();

                    var rowIndex = args.Point.Y;

                    this.UpdateRowCellsByRowKey(rowIndex);
                    break;
            }
        }

        /// <summary>
        /// セルの値の検証後の処理を実行します。
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="args">イベント引数。</param>
        private void TableMain_ValidatedCell(object sender, CellEventArgs args)
        {
            // Edits on rows outside the data, or on null rows, are dropped before anything is
            // written back.
            var rowIndex = args.Point.Y;
            // 範囲外の場合は終了
            if (rowIndex < 0 || this.RowEntityCollection.DataRowCount <= rowIndex)
            {
                return;
            }

            var rowData = this.RowEntityCollection.RowList[rowIndex];
            if (rowData == null)
            {
                return;
            }

            // 選択された値を取得する
            this.RetrieveInputValue(
                rowIndex: rowIndex,
                cellName: args.CellName,
                rowData: rowData);
        }

        /// <summary>
        /// セルデータを要求した時の処理を行います。
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="args">イベント引数。</param>
        private void TableMain_DemandCellData(object sender, DemandCellEventArgs args)
        {
            // Every displayed value comes through here. An out-of-range or null row leaves the
            // arguments untouched.
            var rowIndex = args.RowIndex;
            // 行数を超えてたら終了
            if (rowIndex < 0 || this.RowEntityCollection.DataRowCount <= rowIndex)
            {
                return;
            }

            var rowData = this.RowEntityCollection.RowList[rowIndex];
            if (rowData == null)
            {
                return;
            }

            // 指定した行、カラム名のセルを作成する。
            var cellData = this.GetCellData(
                                rowIndex: args.RowIndex,
                                cellName: args.Name,
                                rowData: rowData);

            // Both the value and the freshly styled cell are handed back to the table.
            args.NewValue = cellData.CellValue;
            args.RowCell = cellData.RowCell;
        }

        /// <summary>
        /// セル入力時、発生するイベントの処理。
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="args">入力時発生のイベント引数</param>
        private void TableMain_EnterInputRow(object sender, InputRowEventArgs args)
        {
            // 反映方向列がなければ何もしない
            if (TableMain.BodyColumns["Direction"] == null)
            {
                // Tables without a Direction column have no combo to refresh.
                return;
            }

            var rowIndex = args.RowIndex;
            if (rowIndex < 0 || this.RowEntityCollection.DataRowCount <= rowIndex)
            {
                return;
            }

            // 同期情報でなければ処理終了
            if (!(this.RowEntityCollection.RowList[rowIndex] is ISyncInfo syncInfoRow))
            {
                // Entering a non-sync row leaves the previous row's combo options in place.
                return;
            }

            // 反映方向セルの選択項目リストに反映
            this.UpdateReflectOperationComboItems(syncInfoRow);
        }

        /// <summary>
        /// セルがポイントされた時、発生するイベントの処理
        /// </summary>
        /// <param name="sender">イベントの発生元。</param>
        /// <param name="e">ポップアップヘルプ発生時のイベント引数。</param>
        private void TableMain_PopupTipHelp(object sender, TipHelpEventArgs e)
        {
            // Tooltips apply only to cells. The value columns show the raw display text, without
            // the indent added for non-key rows.
            if (e.ElementType != ViewElementType.Cell)
            {
                return;
            }

            var rowIndex = e.Point.Y;

            // 範囲外の場合は終了
            if (rowIndex < 0 || this.RowEntityCollection.DataRowCount <= rowIndex)
            {
                return;
            }

            var rowData = this.RowEntityCollection.RowList[rowIndex];

            // 対象のセルによって表示名を変更
            if (e.CellName == "ItemPayValue")
            {
                // Cells other than the two value columns keep whatever tip text the event arrived
                // with.
                e.TipText = rowData.DisplayTextPay;
            }

            if (e.CellName == "ItemJkValue")
            {
                e.TipText = rowData.DisplayTextJk;
            }
        }

        /// <summary>
        /// セルの情報を保持するクラスです。
        /// </summary>
        protected class CellData
        {
            /// <summary>
            /// セルの情報を取得または設定します。
            /// </summary>
            public TormetoRowCell RowCell { get; set; }

            /// <summary>
            /// セルの値を取得または設定します。
            /// </summary>
            public object CellValue { get; set; }
        }
    }

    /// <summary>
    /// テーブルの更新と取得を行います。
    /// </summary>
    /// <typeparam name="T">エンティティの型</typeparam>
    internal class TableManager<T> : TableManager
        where T : class
    {
        /// <summary>
        /// 同期情報を含むエンティティ型の情報を保持します。
        /// </summary>
        protected new RowEntityCollection<T> RowEntityCollection
        {
            // The getter casts the stored base collection, so it expects the collection to have
            // been set through the typed SetValues.
            get { return (RowEntityCollection<T>)base.RowEntityCollection; }
            set { base.RowEntityCollection = value; }
        }

        /// <summary>
        /// TableManagerクラスのコンストラクター
        /// </summary>
        /// <param name="targetTable">制御を行うテーブルのオブジェクト</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="targetTable"/> が null
        /// </exception>
        public TableManager(TormetoTable targetTable)
            : base(targetTable)
        {
            // イベントに処理を登録
            this.TableMain.ClickButtonCell += this.TableMain_ClickButtonCell;
        }

        /// <summary>
        /// テーブルの各セルに値を設定します。
        /// </summary>
        /// <param name="rowCollection">設定する値のコレクション。</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="rowCollection"/> が null
        /// </exception>
        public void SetValues(RowEntityCollection<T> rowCollection)
        {
            // A null collection is rejected before the table is touched.
            if (rowCollection == null)
            {
                throw new ArgumentNullException(nameof(rowCollection));
            }

            this.RemainInputFrameScope(() =>
            {
                // テーブルをクリア
                TableMain.Rows.Clear();
                // The given collection is kept as is, so later changes to its rows show up in this
                // table.
                this.RowEntityCollection = rowCollection;

                // データ行数を設定する
                TableMain.DataRowCount = this.RowEntityCollection.DataRowCount;
                TableMain.BodyRowCount = TableMain.DataRowCount;

                // 参照ボタンの状態を更新
                if (TableMain.BodyColumns["Refer"] != null)
                {
                    // The buttons are disabled after Rows.Clear, which would otherwise wipe these
                    // stored cells, and before UpdateTable, so the redraw already shows them
                    // disabled.
                    this.UpdateButtonCellEnabled();
                }

                // テーブルを更新する処理
                TableMain.UpdateTable();
            });
        }

        /// <summary>
        /// 参照セルのenabledプロパティを更新する。
        /// </summary>
        private void UpdateButtonCellEnabled()
        {
            var columnName = "Refer";
            var cellName = "Refer";

            for (int rIndex = 0; rIndex < TableMain.DataRowCount; rIndex++)
            {
                // Only non-key rows are touched; key rows keep their button cell as it is.
                if (!(this.RowEntityCollection.RowList[rIndex] is IKey))
                {
                    GetRowCell(rIndex, columnName, cellName).Enabled = false;
                }
            }
        }

        /// <summary>
        /// 指定したエンティティの反映方向セルにフォーカスを当てます。
        /// </summary>
        /// <param name="entity">対象のエンティティ。</param>
        public void FocusReflectDirection(T entity)
        {
            // エンティティに対応する行インデックスを取得
            var rowIndex = this.RowEntityCollection.FindRowIndex(entity);

            // 範囲外の場合は終了
            if (rowIndex < 0 || this.RowEntityCollection.DataRowCount <= rowIndex)
            {
                // An entity that is not found, or any index outside the data, leaves the focus
                // unchanged.
                return;
            }

            // 同期情報の場合は反映方向セルの選択項目リストに反映
            if (this.RowEntityCollection.RowList[rowIndex] is ISyncInfo syncInfoRow)
            {
                // The shared combo options are set for this row before focus moves to its
                // Direction cell.
                this.UpdateReflectOperationComboItems(syncInfoRow);
            }

            // フォーカス先をキー行の反映方向セルに設定する
            TableMain.SetCellFocus(rowIndex, "Direction");
        }

        /// <summary>
        /// 人事給与のエンティティをすべて返します。
        /// </summary>
        /// <returns>人事給与のエンティティ。</returns>
        public List<T> RetrieveAllValues()
        {
            // The result comes entirely from the stored collection, not from the table's cells.
            return this.RowEntityCollection.RetrieveAllItems();
        }

        /// <summary>
        /// チェック有りのエンティティをすべて返します。
        /// </summary>
        /// <returns>チェック有りの人事給与エンティティ。</returns>
        public List<T> RetrieveSelectedValues()
        {
            // Which entities count as selected is decided by the collection's
            // RetrieveSelectedItems.
            return this.RowEntityCollection.RetrieveSelectedItems();
        }

        /// <summary>
        /// エンティティを返します。
        /// </summary>
        /// <param name="rowIndex">行のインデックス。</param>
        /// <returns>対象の人事給与エンティティ。</returns>
        public T RetrieveValue(int rowIndex)
        {
            // 範囲外の場合は終了
            if (rowIndex < 0 || this.RowEntityCollection.DataRowCount <= rowIndex)
            {
                // Any index outside the data returns null instead of throwing.
                return null;
            }

            return this.RowEntityCollection[rowIndex];
        }

        /// <summary>
        /// ボタンセルがクリックされた時発生するイベントです。
        /// </summary>
        /// <param name="sender">イベント送信元。</param>
        /// <param name="args">イベント引数。</param>
        private void TableMain_ClickButtonCell(object sender, CellEventArgs args)
        {
            switch (args.CellName)
            {
                // Only "Refer" clicks reach the hook; clicks on any other button cell are ignored.
                case "Refer":
                    OnClickButtonCell(args);
                    break;
            }
        }

        /// <summary>
        /// クリックボタンセルが押された時発生するイベントです。
        /// </summary>
        /// <param name="args">イベント引数。</param>
        protected virtual void OnClickButtonCell(CellEventArgs args)
        {
        }
    }
}
