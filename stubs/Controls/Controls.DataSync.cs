// Stand-in for the parts of the maker's UI library (TORMETO.Controls / TORMETO.UITools) that the data sync dialogs
// use beyond what the other stand-in files hold: a labelled combo box, the tab control's showing of a chosen set of
// pages, and the wait dialog's cancel request and owner as the worker sees them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>ラベル付きのコンボボックス。</summary>
    public partial class TormetoLabeledComboBox : UserControl
    {
        private readonly Label m_Label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left, Width = 100 };
        private readonly ComboBox m_ComboBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public TormetoLabeledComboBox()
        {
            Controls.Add(m_ComboBox);
            Controls.Add(m_Label);
            Height = 20;
            m_ComboBox.SelectionChangeCommitted += (s, e) => SelectionChangeCommitted2?.Invoke(this, e);
        }

        public ClientProcessInfo ClientProcess { get; set; }
        public int MaxTextLength { get; set; }
        public ComboBox.ObjectCollection Items => m_ComboBox.Items;

        public string LabelText
        {
            get { return m_Label.Text; }
            set { m_Label.Text = value; }
        }

        public int DropDownWidth
        {
            get { return m_ComboBox.DropDownWidth; }
            set { m_ComboBox.DropDownWidth = value; }
        }

        public int SelectedIndex
        {
            get { return m_ComboBox.SelectedIndex; }
            set { m_ComboBox.SelectedIndex = value; }
        }

        /// <summary>選択中の項目（等しい項目が一覧にあればそれを選びます）。</summary>
        public object SelectedItem
        {
            get { return m_ComboBox.SelectedItem; }
            set { m_ComboBox.SelectedIndex = value == null ? -1 : m_ComboBox.Items.IndexOf(value); }
        }

        public string SelectedText
        {
            get { return m_ComboBox.SelectedText; }
            set { m_ComboBox.SelectedText = value; }
        }

        public object SelectedValue
        {
            get { return m_ComboBox.SelectedValue; }
            set { m_ComboBox.SelectedValue = value; }
        }

        /// <summary>利用者が項目を選んだときに発生します。</summary>
        public event EventHandler SelectionChangeCommitted2;
    }

    public partial class TormetoTabControl
    {
        private readonly List<TabPage> m_AllPages = new List<TabPage>();

        /// <summary>指定のページだけを（元の順に）表示します。</summary>
        public void TabPageVisible(List<TabPage> visiblePages)
        {
            foreach (TabPage page in TabPages)
            {
                if (!m_AllPages.Contains(page))
                {
                    m_AllPages.Add(page);
                }
            }
            foreach (var page in visiblePages.Where(page => !m_AllPages.Contains(page)))
            {
                m_AllPages.Add(page);
            }
            foreach (var page in m_AllPages.Where(page => !visiblePages.Contains(page) && TabPages.Contains(page)).ToList())
            {
                TabPages.Remove(page);
            }
            int index = 0;
            foreach (var page in m_AllPages.Where(visiblePages.Contains))
            {
                if (!TabPages.Contains(page))
                {
                    TabPages.Insert(index, page);
                }
                index++;
            }
            // Mono's tab control shows a page only when the selected index changes: the page that takes the place of a removed one is shown again
            if (TabPages.Count > 0)
            {
                int selected = Math.Max(0, SelectedIndex);
                SelectedIndex = -1;
                SelectedIndex = selected;
            }
        }
    }
}

namespace TORMETO.UITools
{
    public partial class WaitContext
    {
        /// <summary>キャンセルボタンが押されたか。</summary>
        public bool Cancel => m_Dialog.CancelRequested;

        /// <summary>待機ダイアログを持つフォーム。</summary>
        public Form Owner => m_Dialog.Owner;
    }

    public partial class WaitDialog
    {
        /// <summary>キャンセルボタンが押されたか。</summary>
        internal bool CancelRequested { get; private set; }
    }
}
