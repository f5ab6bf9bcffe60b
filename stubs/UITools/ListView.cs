// Stand-in for the list parts of the maker's UI library TORMETO.UITools / TORMETO.Controls that the staff connection
// dialogs use: a virtual-mode list view (TormetoListView, a WinForms ListView), the helper that binds a list of
// row entities to it (ListViewHelper: columns from ListItem definitions, virtual items, sort by column, selection),
// the column definitions (ListItem / ListItemCollection / EntityItem) and the ordered comparer base (OrderedComparer),
// plus the control size unit that scales column widths to the font.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>一覧（詳細表示のリストビュー）。</summary>
    public partial class TormetoListView : ListView
    {
        public Color DeactiveSelectionBackColor { get; set; }
        public bool SelectOnCheck { get; set; }
        public bool SortMarkEnabled { get; set; }
    }

    /// <summary>ボタン。</summary>
    public partial class TormetoButton : Button
    {
    }
}

namespace TORMETO.BaseFramework
{
    /// <summary>昇順・降順を切り替える比較の基底：派生側は CompareCore で純粋な比較だけを書きます。</summary>
    public abstract partial class OrderedComparer<T> : IComparer<T>
    {
        protected OrderedComparer(bool ascending)
        {
            Ascending = ascending;
        }

        public bool Ascending { get; }

        protected abstract int CompareCore(T x, T y);

        public int Compare(T x, T y)
        {
            int ret = CompareCore(x, y);
            return Ascending ? ret : -ret;
        }
    }
}

namespace TORMETO.UITools
{
    /// <summary>行のエンティティから列の表示文字列を取り出す項目。</summary>
    public abstract partial class EntityItem<T>
    {
        public abstract string GetValue(T entity);
    }

    /// <summary>一覧の列の定義（見出し、幅、配置、値の取り出し、並べ替え）。</summary>
    public abstract partial class ListItem<T>
    {
        protected ListItem(string text, int width, HorizontalAlignment textAlign, EntityItem<T> entityItem)
            : this(text, width, true, true, textAlign, entityItem)
        {
        }

        protected ListItem(string text, int width, bool readOnly, bool visible, HorizontalAlignment textAlign, EntityItem<T> entityItem)
        {
            Text = text;
            Width = width;
            ReadOnly = readOnly;
            Visible = visible;
            TextAlign = textAlign;
            EntityItem = entityItem;
        }

        public string Text { get; }
        public int Width { get; set; }
        public bool ReadOnly { get; }
        public bool Visible { get; }
        public HorizontalAlignment TextAlign { get; }
        public EntityItem<T> EntityItem { get; }

        public abstract void Sort(List<T> entities, bool ascending);

        public abstract void Sort(List<T> entities, bool ascending, DatabaseCollationType collation);

        public override string ToString() => Text;
    }

    /// <summary>列の定義の集まり。</summary>
    public partial class ListItemCollection<T> : List<ListItem<T>>
    {
    }

    /// <summary>フォントに合わせたコントロールの大きさの単位。</summary>
    public partial struct ControlSizeUnit
    {
        public ControlSizeUnit(Control control)
        {
            using (var g = control.CreateGraphics())
            {
                BaseWidth = Math.Max(1, (int)Math.Ceiling(g.MeasureString("0", control.Font).Width * 0.75));
            }
        }

        /// <summary>半角1文字の幅です。</summary>
        public int BaseWidth { get; }
    }

    /// <summary>
    /// 仮想モードのリストビューにエンティティの一覧を表示する補助：列の定義から見出しを作り、行を表示し、列で並べ替えます。
    /// </summary>
    public partial class ListViewHelper<T> where T : class
    {
        private readonly ListView m_ListView;
        private readonly List<T> m_Entities = new List<T>();
        private int m_OrderColumn = -1;
        private bool m_Ascending = true;

        public ListViewHelper(ListView listView)
        {
            m_ListView = listView;
        }

        /// <summary>列の定義です。</summary>
        public ListItemCollection<T> ListItems { get; private set; } = new ListItemCollection<T>();

        /// <summary>見出しを作ります。</summary>
        public void SetupListHeader(ListItemCollection<T> listItems)
        {
            ListItems = listItems;
            m_ListView.Columns.Clear();
            foreach (var item in listItems.Where(item => item.Visible))
            {
                m_ListView.Columns.Add(item.Text, item.Width, item.TextAlign);
            }
        }

        /// <summary>エンティティを表示します。</summary>
        public void ShowEntities(List<T> entities)
        {
            m_Entities.Clear();
            m_Entities.AddRange(entities);
            if (m_OrderColumn >= 0)
            {
                ListItems[m_OrderColumn].Sort(m_Entities, m_Ascending);
            }
            Refresh();
        }

        /// <summary>表示中の順序を保ったまま、エンティティを入れ替えます。</summary>
        public void UpdateEntities(List<T> entities)
        {
            var selected = GetSelectedEntity();
            ShowEntities(entities);
            int index = selected == null ? -1 : m_Entities.IndexOf(selected);
            if (index >= 0)
            {
                Select(index);
            }
        }

        /// <summary>エンティティを一覧から除きます。</summary>
        public void RemoveEntity(T entity)
        {
            int index = m_Entities.IndexOf(entity);
            if (index < 0)
            {
                return;
            }
            m_ListView.SelectedIndices.Clear();
            m_Entities.RemoveAt(index);
            Refresh();
            if (m_Entities.Count > 0)
            {
                Select(Math.Min(index, m_Entities.Count - 1));
            }
        }

        /// <summary>選択中のエンティティです（なければ null）。</summary>
        public T GetSelectedEntity()
        {
            if (m_ListView.SelectedIndices.Count <= 0)
            {
                return null;
            }
            int index = m_ListView.SelectedIndices[0];
            return index < m_Entities.Count ? m_Entities[index] : null;
        }

        /// <summary>先頭の行にフォーカスを置きます。</summary>
        public void FocusFirst()
        {
            if (m_Entities.Count > 0)
            {
                Select(0);
            }
        }

        /// <summary>列で並べ替えます（同じ列なら昇順と降順を切り替えます）。</summary>
        public void ChangeOrder(int column)
        {
            var selected = GetSelectedEntity();
            m_Ascending = m_OrderColumn == column ? !m_Ascending : true;
            m_OrderColumn = column;
            ListItems[column].Sort(m_Entities, m_Ascending);
            Refresh();
            if (selected != null)
            {
                Select(m_Entities.IndexOf(selected));
            }
        }

        /// <summary>変えられた列幅を列の定義に記憶します。</summary>
        public void SetStoredListItemWidth(int column)
        {
            if (column < ListItems.Count && column < m_ListView.Columns.Count)
            {
                ListItems[column].Width = m_ListView.Columns[column].Width;
            }
        }

        /// <summary>仮想モードの行を作ります。</summary>
        public ListViewItem RetrieveVirtualItem(int index)
        {
            var entity = m_Entities[index];
            var visibleItems = ListItems.Where(item => item.Visible).ToList();
            var item = new ListViewItem(visibleItems.Count > 0 ? visibleItems[0].EntityItem.GetValue(entity) ?? string.Empty : string.Empty);
            foreach (var listItem in visibleItems.Skip(1))
            {
                item.SubItems.Add(listItem.EntityItem.GetValue(entity) ?? string.Empty);
            }
            return item;
        }

        private void Refresh()
        {
            if (m_ListView.VirtualListSize <= m_Entities.Count)
            {
                m_ListView.SelectedIndices.Clear();
            }
            m_ListView.VirtualListSize = m_Entities.Count;
            m_ListView.Invalidate();
        }

        private void Select(int index)
        {
            if (index < 0 || index >= m_Entities.Count)
            {
                return;
            }
            m_ListView.SelectedIndices.Clear();
            m_ListView.SelectedIndices.Add(index);
            m_ListView.FocusedItem = m_ListView.Items[index];
            m_ListView.EnsureVisible(index);
        }
    }
}
