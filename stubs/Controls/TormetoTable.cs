// Stand-in for the table controls of the maker's UI library (TORMETO.Controls: TormetoView, TormetoTable and their
// columns, cells, row styles and events) that the data sync dialogs use. A working WinForms grid: each
// body cell of the columns is one grid column; the grid asks DemandCellData for every cell's value and row style
// (and keeps what it was given until UpdateTable / RedrawRow), edits of check box and combo cells are kept as the
// cell's value, and the grid raises the cell events (CellValueChanged, ValidatedCell, EnterInputRow, ClickButtonCell,
// PopupTipHelp) the code subscribes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TORMETO.Controls
{
    /// <summary>セルの種類。</summary>
    public enum CellType
    {
        Text,
        LabelField,
        UnboundText,
        Checkbox,
        ComboBox,
        Button,
    }

    /// <summary>ツールチップの出し方。</summary>
    public enum ToolTipBehaviour
    {
        Text,
        AlwaysOn,
    }

    /// <summary>ビューの要素の種類。</summary>
    public enum ViewElementType
    {
        None,
        Head,
        Cell,
    }

    /// <summary>使用不可のときの見え方。</summary>
    public enum DisabledViewStyle
    {
        Gray,
        ReadOnly,
    }

    /// <summary>表の標準の色。</summary>
    public static class DefaultLabelStyle
    {
        public static readonly Color TableTitleForeColor = SystemColors.ControlText;
        public static readonly Color TableTitleBackColor = Color.FromArgb(221, 231, 242);
        public static readonly Color TableRowForeColor = SystemColors.WindowText;
        public static readonly Color TableRowForeColorDisabled = SystemColors.GrayText;
        public static readonly Color TableRowBackColor = SystemColors.Window;
        public static readonly Color TableRowAltBackColor = Color.FromArgb(242, 246, 250);
    }

    /// <summary>列・セルの色。</summary>
    public partial class TormetoColumnStyle
    {
        public TormetoColumnStyle()
        {
        }

        public TormetoColumnStyle(Color foreColor, Color backColor)
        {
            ForeColor = foreColor;
            BackColor = backColor;
        }

        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
    }

    /// <summary>セルの文字の書式。</summary>
    public partial class TormetoCellStyle
    {
        public string FixText { get; set; }
        public StringAlignment Alignment { get; set; }
        public StringAlignment LineAlignment { get; set; }
    }

    /// <summary>列の中のセルの定義。</summary>
    public partial class TormetoCell
    {
        public TormetoCell(string name)
            : this(name, CellType.Text)
        {
        }

        public TormetoCell(string name, CellType cellType)
        {
            Name = name;
            CellType = cellType;
            Enabled = true;
        }

        public string Name { get; }
        public CellType CellType { get; }
        public TormetoCellStyle CellStyle { get; } = new TormetoCellStyle();
        public bool EditMode { get; set; }
        public bool Enabled { get; set; }
        public Type TableType { get; set; }
        public object SelectItems { get; set; }
        public bool ToolTipVisible { get; set; }
        public ToolTipBehaviour ToolTipBehaviour { get; set; }
    }

    /// <summary>列のセルの集まり。</summary>
    public partial class TormetoCellCollection : List<TormetoCell>
    {
        public TormetoCell this[string name] => this.FirstOrDefault(cell => cell.Name == name);
    }

    /// <summary>表の列の定義。</summary>
    public partial class TormetoColumn
    {
        public TormetoColumn(string name, float textWidth)
        {
            Name = name;
            TextWidth = textWidth;
        }

        public string Name { get; }

        /// <summary>列の幅（半角文字数）。</summary>
        public float TextWidth { get; set; }
        public bool CanResize { get; set; }
        public bool AllowUserResize { get; set; }
        public TormetoCellCollection Cells { get; } = new TormetoCellCollection();
    }

    /// <summary>ヘッダーまたは明細の列の集まり。</summary>
    public partial class TormetoColumnCollection : List<TormetoColumn>
    {
        public TormetoColumn this[string name] => this.FirstOrDefault(column => column.Name == name);
        public TormetoColumnStyle DefaultStyle { get; } = new TormetoColumnStyle();
        public TormetoColumnStyle DefaultAltStyle { get; } = new TormetoColumnStyle();
    }

    /// <summary>行ごとのセルの見え方。</summary>
    public partial class TormetoRowCell
    {
        public TormetoRowCell(string name)
        {
            Name = name;
            Enabled = true;
        }

        public string Name { get; }
        public TormetoColumnStyle Style { get; set; }
        public TormetoCellStyle CellStyle { get; } = new TormetoCellStyle();
        public bool Enabled { get; set; }
    }

    /// <summary>行ごとの列の見え方。</summary>
    public partial class TormetoRowColumn
    {
        public TormetoRowColumn(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public List<TormetoRowCell> Cells { get; } = new List<TormetoRowCell>();

        public TormetoRowCell FindCell(string name) => Cells.FirstOrDefault(cell => cell.Name == name);
    }

    /// <summary>行ごとの見え方。</summary>
    public partial class TormetoRow
    {
        public List<TormetoRowColumn> Columns { get; } = new List<TormetoRowColumn>();

        public TormetoRowColumn FindColumn(string name) => Columns.FirstOrDefault(column => column.Name == name);
    }

    /// <summary>行の見え方の集まり（行番号で引きます）。</summary>
    public partial class TormetoRowCollection
    {
        private readonly Dictionary<int, TormetoRow> m_Rows = new Dictionary<int, TormetoRow>();

        public bool ExistStyle(int rowIndex) => m_Rows.ContainsKey(rowIndex);

        public TormetoRow this[int rowIndex]
        {
            get { return m_Rows.TryGetValue(rowIndex, out var row) ? row : null; }
            set { m_Rows[rowIndex] = value; }
        }

        public void Clear() => m_Rows.Clear();
    }

    /// <summary>セルのイベント引数。</summary>
    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(string cellName, Point point)
        {
            CellName = cellName;
            Point = point;
        }

        public string CellName { get; }

        /// <summary>セルの位置（X: 列、Y: 行）。</summary>
        public Point Point { get; }
    }

    /// <summary>編集中のセルのイベント引数。</summary>
    public class EditingCellEventArgs : CellEventArgs
    {
        public EditingCellEventArgs(string cellName, Point point, object newValue)
            : base(cellName, point)
        {
            NewValue = newValue;
        }

        public object NewValue { get; }
    }

    /// <summary>セルの値を求めるイベント引数。</summary>
    public class DemandCellEventArgs : EventArgs
    {
        public DemandCellEventArgs(int rowIndex, string name)
        {
            RowIndex = rowIndex;
            Name = name;
        }

        public int RowIndex { get; }
        public string Name { get; }
        public object NewValue { get; set; }
        public TormetoRowCell RowCell { get; set; }
    }

    public delegate void DemandCellDataEventHandler(object sender, DemandCellEventArgs args);

    /// <summary>入力行のイベント引数。</summary>
    public class InputRowEventArgs : EventArgs
    {
        public InputRowEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        public int RowIndex { get; }
    }

    /// <summary>ポップアップヘルプのイベント引数。</summary>
    public class TipHelpEventArgs : EventArgs
    {
        public TipHelpEventArgs(ViewElementType elementType, string cellName, Point point, string tipText)
        {
            ElementType = elementType;
            CellName = cellName;
            Point = point;
            TipText = tipText;
        }

        public ViewElementType ElementType { get; }
        public string CellName { get; }
        public Point Point { get; }
        public string TipText { get; set; }
    }

    /// <summary>表示用の表（仮想モードのグリッド）。</summary>
    public partial class TormetoView : UserControl
    {
        private readonly DataGridView m_Grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            VirtualMode = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoGenerateColumns = false,
            SelectionMode = DataGridViewSelectionMode.CellSelect,
        };
        private readonly List<TormetoCell> m_BodyCells = new List<TormetoCell>();
        private readonly Dictionary<Tuple<int, string>, DemandCellEventArgs> m_Cache = new Dictionary<Tuple<int, string>, DemandCellEventArgs>();
        private int m_DataRowCount;
        private int m_InputRow = -1;

        public TormetoView()
        {
            Controls.Add(m_Grid);
            m_Grid.CellValueNeeded += Grid_CellValueNeeded;
            m_Grid.CellValuePushed += Grid_CellValuePushed;
            m_Grid.CellFormatting += Grid_CellFormatting;
            m_Grid.CellContentClick += Grid_CellContentClick;
            m_Grid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                if (m_Grid.IsCurrentCellDirty)
                {
                    m_Grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            m_Grid.CellValidated += (s, e) => OnCellEvent(ValidatedCell, e.ColumnIndex, e.RowIndex);
            m_Grid.RowEnter += (s, e) => SetInputRow(e.RowIndex);
            m_Grid.CellToolTipTextNeeded += Grid_CellToolTipTextNeeded;
            m_Grid.DataError += (s, e) => e.ThrowException = false;
        }

        public TormetoColumnCollection HeadColumns { get; } = new TormetoColumnCollection();
        public TormetoColumnCollection BodyColumns { get; } = new TormetoColumnCollection();
        public TormetoRowCollection Rows { get; } = new TormetoRowCollection();
        public DisabledViewStyle DisabledViewStyle { get; set; }
        public ContextMenu HeadContextMenu { get; set; }
        public bool InputFrameMode { get; set; }
        public bool MultiSelectMode { get; set; }
        public bool SelectColumnsMode { get; set; }
        public int HeadTextHeight { get; set; }
        public int BodyRowCount { get; set; }
        public Rectangle[] SelectedMultiArea { get; set; } = new Rectangle[0];

        /// <summary>選択中の範囲（X: 列、Y: 行）。</summary>
        public Rectangle SelectedArea
        {
            get
            {
                var cell = m_Grid.CurrentCell;
                return cell == null ? new Rectangle(0, -1, 0, 0) : new Rectangle(cell.ColumnIndex, cell.RowIndex, 1, 1);
            }
        }

        /// <summary>データの行数です。</summary>
        public int DataRowCount
        {
            get { return m_DataRowCount; }
            set { m_DataRowCount = Math.Max(0, value); }
        }

        /// <summary>入力枠の位置（X: 列、Y: 行。行がないときは -1）です。</summary>
        public Point InputFrame
        {
            get
            {
                var cell = m_Grid.CurrentCell;
                return cell == null ? new Point(0, m_InputRow) : new Point(cell.ColumnIndex, cell.RowIndex);
            }
            set
            {
                if (value.Y < 0 || value.Y >= m_Grid.RowCount || m_Grid.ColumnCount == 0)
                {
                    return;
                }
                var column = Math.Max(0, Math.Min(value.X, m_Grid.ColumnCount - 1));
                m_Grid.CurrentCell = m_Grid[column, value.Y];
                SetInputRow(value.Y);
            }
        }

        public event DemandCellDataEventHandler DemandCellData;
        public event EventHandler<EditingCellEventArgs> CellValueChanged;
        public event EventHandler<CellEventArgs> ValidatedCell;
        public event EventHandler<InputRowEventArgs> EnterInputRow;
        public event EventHandler<CellEventArgs> ClickButtonCell;
        public event EventHandler<TipHelpEventArgs> PopupTipHelp;

        /// <summary>列と行数を反映し、セルの値を求め直します。</summary>
        public void UpdateView()
        {
            m_Cache.Clear();
            var bodyCells = BodyColumns.SelectMany(column => column.Cells).ToList();
            if (!bodyCells.SequenceEqual(m_BodyCells))
            {
                m_BodyCells.Clear();
                m_BodyCells.AddRange(bodyCells);
                m_Grid.RowCount = 0;
                m_Grid.Columns.Clear();
                for (var i = 0; i < BodyColumns.Count; i++)
                {
                    var column = BodyColumns[i];
                    var head = i < HeadColumns.Count ? HeadColumns[i].Cells.FirstOrDefault()?.CellStyle.FixText : null;
                    foreach (var cell in column.Cells)
                    {
                        var gridColumn = CreateGridColumn(cell);
                        gridColumn.Name = cell.Name;
                        gridColumn.HeaderText = head ?? string.Empty;
                        gridColumn.Width = Math.Max(20, (int)(column.TextWidth * Font.Size) / Math.Max(1, column.Cells.Count));
                        gridColumn.ReadOnly = !cell.EditMode;
                        m_Grid.Columns.Add(gridColumn);
                    }
                }
            }
            m_Grid.RowCount = m_DataRowCount;
            m_Grid.Invalidate();
        }

        /// <summary>指定行のセルの値を求め直して描き直します。</summary>
        public void RedrawRow(int rowIndex)
        {
            foreach (var key in m_Cache.Keys.Where(key => key.Item1 == rowIndex).ToList())
            {
                m_Cache.Remove(key);
            }
            if (0 <= rowIndex && rowIndex < m_Grid.RowCount)
            {
                m_Grid.InvalidateRow(rowIndex);
            }
        }

        /// <summary>セルの現在の値を取得します。</summary>
        public object GetCellValue(int rowIndex, string cellName) => Demand(rowIndex, cellName)?.NewValue;

        /// <summary>指定のセルに入力枠を移します。</summary>
        public void SetCellFocus(int rowIndex, string cellName)
        {
            var column = m_Grid.Columns[cellName];
            InputFrame = new Point(column?.Index ?? 0, rowIndex);
            m_Grid.Focus();
        }

        /// <summary>編集中の値を確定します（確定したセルの ValidatedCell が発生します）。</summary>
        public void ValidateInputCellValue()
        {
            if (m_Grid.IsCurrentCellInEditMode)
            {
                m_Grid.EndEdit();
            }
            var cell = m_Grid.CurrentCell;
            if (cell != null)
            {
                OnCellEvent(ValidatedCell, cell.ColumnIndex, cell.RowIndex);
            }
        }

        private static DataGridViewColumn CreateGridColumn(TormetoCell cell)
        {
            switch (cell.CellType)
            {
                case CellType.Checkbox:
                    return new DataGridViewCheckBoxColumn();
                case CellType.ComboBox:
                    return new DataGridViewComboBoxColumn { DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton };
                case CellType.Button:
                    return new DataGridViewButtonColumn { Text = cell.CellStyle.FixText, UseColumnTextForButtonValue = true };
                default:
                    return new DataGridViewTextBoxColumn();
            }
        }

        private DemandCellEventArgs Demand(int rowIndex, string cellName)
        {
            if (rowIndex < 0 || rowIndex >= m_DataRowCount || cellName == null)
            {
                return null;
            }
            var key = Tuple.Create(rowIndex, cellName);
            if (!m_Cache.TryGetValue(key, out var args))
            {
                args = new DemandCellEventArgs(rowIndex, cellName);
                DemandCellData?.Invoke(this, args);
                m_Cache[key] = args;
            }
            return args;
        }

        private void StoreValue(int rowIndex, string cellName, object value)
        {
            var args = Demand(rowIndex, cellName);
            if (args != null)
            {
                args.NewValue = value;
            }
        }

        private void SetInputRow(int rowIndex)
        {
            if (rowIndex == m_InputRow)
            {
                return;
            }
            m_InputRow = rowIndex;
            if (0 <= rowIndex && rowIndex < m_DataRowCount)
            {
                EnterInputRow?.Invoke(this, new InputRowEventArgs(rowIndex));
            }
        }

        private void OnCellEvent(EventHandler<CellEventArgs> handler, int columnIndex, int rowIndex)
        {
            if (columnIndex < 0 || rowIndex < 0 || columnIndex >= m_Grid.ColumnCount)
            {
                return;
            }
            handler?.Invoke(this, new CellEventArgs(m_Grid.Columns[columnIndex].Name, new Point(columnIndex, rowIndex)));
        }

        private void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            var cell = m_BodyCells[e.ColumnIndex];
            if (cell.CellType == CellType.Button)
            {
                return;
            }
            var value = Demand(e.RowIndex, cell.Name)?.NewValue;
            if (cell.CellType == CellType.ComboBox && value != null)
            {
                var comboCell = (DataGridViewComboBoxCell)m_Grid[e.ColumnIndex, e.RowIndex];
                var items = (cell.SelectItems as object[]) ?? new object[0];
                var shown = items.FirstOrDefault(item => Equals(item?.ToString(), value.ToString())) ?? value;
                comboCell.Items.Clear();
                comboCell.Items.AddRange(items.Contains(shown) ? items : items.Concat(new[] { shown }).ToArray());
                value = shown;
            }
            e.Value = value;
        }

        private void Grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            var cell = m_BodyCells[e.ColumnIndex];
            StoreValue(e.RowIndex, cell.Name, e.Value);
            CellValueChanged?.Invoke(this, new EditingCellEventArgs(cell.Name, new Point(e.ColumnIndex, e.RowIndex), e.Value));
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            var cell = m_BodyCells[e.ColumnIndex];
            var rowCell = Demand(e.RowIndex, cell.Name)?.RowCell ?? FindRowCell(e.RowIndex, cell.Name);
            var defaults = e.RowIndex % 2 == 0 ? BodyColumns.DefaultStyle : BodyColumns.DefaultAltStyle;
            var style = rowCell?.Style;
            e.CellStyle.ForeColor = NotEmpty(style?.ForeColor) ?? NotEmpty(defaults.ForeColor) ?? e.CellStyle.ForeColor;
            e.CellStyle.BackColor = NotEmpty(style?.BackColor) ?? NotEmpty(defaults.BackColor) ?? e.CellStyle.BackColor;
            if (rowCell != null && !rowCell.Enabled)
            {
                e.CellStyle.ForeColor = DefaultLabelStyle.TableRowForeColorDisabled;
            }
        }

        private TormetoRowCell FindRowCell(int rowIndex, string cellName)
        {
            return Rows[rowIndex]?.Columns.Select(column => column.FindCell(cellName)).FirstOrDefault(cell => cell != null);
        }

        private static Color? NotEmpty(Color? color) => color.HasValue && !color.Value.IsEmpty ? color : null;

        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && m_BodyCells[e.ColumnIndex].CellType == CellType.Button)
            {
                OnCellEvent(ClickButtonCell, e.ColumnIndex, e.RowIndex);
            }
        }

        private void Grid_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            var cellName = m_BodyCells[e.ColumnIndex].Name;
            var args = new TipHelpEventArgs(ViewElementType.Cell, cellName, new Point(e.ColumnIndex, e.RowIndex), Demand(e.RowIndex, cellName)?.NewValue?.ToString());
            PopupTipHelp?.Invoke(this, args);
            e.ToolTipText = args.TipText;
        }
    }

    /// <summary>入力用の表。</summary>
    public partial class TormetoTable : TormetoView
    {
        /// <summary>列と行数を反映し、セルの値を求め直します。</summary>
        public void UpdateTable() => UpdateView();
    }
}
