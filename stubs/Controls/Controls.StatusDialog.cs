// Stand-in for parts of the maker's control libraries TORMETO.Controls and TORMETO.UITools that the Jk status dialog
// uses: the panels (the WinForms panels), more of TormetoLabeledTextBox, and the layout of TormetoDialog's OK / Cancel /
// Help buttons along its bottom edge (below BottomControl, the dialog sized to hold them).
using System;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>パネル。</summary>
    public partial class TormetoPanel : Panel
    {
    }

    /// <summary>フローレイアウトのパネル。</summary>
    public partial class TormetoFlowLayoutPanel : FlowLayoutPanel
    {
    }

    public partial class TormetoLabeledTextBox
    {
        /// <summary>コードを0で埋めて表示するか。</summary>
        public bool FillZeroFlag { get; set; }

        public bool ReadOnly
        {
            get { return TextBox.ReadOnly; }
            set { TextBox.ReadOnly = value; }
        }

        /// <summary>テキストの背景色。</summary>
        public Color TextBackColor
        {
            get { return TextBox.BackColor; }
            set { TextBox.BackColor = value; }
        }
    }
}

namespace TORMETO.UITools
{
    /// <summary>OK・キャンセル・ヘルプのボタンを下端（BottomControl の下）に並べるダイアログ。</summary>
    public partial class TormetoDialog
    {
        private Control m_BottomControl;

        /// <summary>ボタンをこのコントロールの下に並べます。</summary>
        protected Control BottomControl
        {
            get { return m_BottomControl; }
            set { m_BottomControl = value; }
        }

        /// <summary>キャンセルボタンの文字列。</summary>
        protected string CancelText
        {
            get { return ButtonCancel.Text; }
            set { ButtonCancel.Text = value; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ArrangeButtons();
            OnLoadCompleted();
        }

        /// <summary>Load を終えたときの処理（ほかの部分で書きます）。</summary>
        partial void OnLoadCompleted();

        private void ArrangeButtons()
        {
            if (m_BottomControl != null)
            {
                // ボタンは BottomControl の下の余白に置くため、その下端まで（上と同じ余白を付けて）ダイアログに収めます。
                ClientSize = new Size(ClientSize.Width, m_BottomControl.Bottom + m_BottomControl.Top);
            }
            int top = m_BottomControl == null ? ClientSize.Height - 30
                : Math.Max(m_BottomControl.Bottom - m_BottomControl.Padding.Bottom + 6, 0);
            int right = ClientSize.Width - 8;
            foreach (var button in new[] { ButtonHelp, ButtonCancel, ButtonOK })
            {
                if (!button.Visible)
                {
                    continue;
                }
                button.Location = new Point(right - button.Width, top);
                right -= button.Width + 6;
                button.BringToFront();
            }
        }
    }
}
