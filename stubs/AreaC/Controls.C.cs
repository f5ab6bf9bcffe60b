// Stand-in for the maker's control library TORMETO.Controls: working controls built on System.Windows.Forms.
// TormetoDialog is a Form with the OK / Cancel / Help buttons along its bottom edge (below BottomControl);
// TormetoLabeledTextBox is a label and a text box side by side; the panels are the WinForms panels.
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

    /// <summary>ラベル付きのテキストボックス。</summary>
    public partial class TormetoLabeledTextBox : UserControl
    {
        private readonly Label m_Label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
        private readonly TextBox m_TextBox = new TextBox();
        private int m_MaxLabelLength = 10;

        public TormetoLabeledTextBox()
        {
            Controls.Add(m_TextBox);
            Controls.Add(m_Label);
            Arrange();
        }

        /// <summary>クライアントプロセス情報。</summary>
        public ClientProcessInfo ClientProcess { get; set; }

        /// <summary>ラベルの文字列。</summary>
        public string LabelText
        {
            get { return m_Label.Text; }
            set { m_Label.Text = value; }
        }

        /// <summary>ラベルの幅（半角文字数）。</summary>
        public int MaxLabelLength
        {
            get { return m_MaxLabelLength; }
            set { m_MaxLabelLength = value; Arrange(); }
        }

        /// <summary>テキストの幅（半角文字数）。</summary>
        public int MaxTextLength { get; set; }

        /// <summary>入力できる文字数。</summary>
        public int LimitLength
        {
            get { return m_TextBox.MaxLength; }
            set { m_TextBox.MaxLength = value; }
        }

        /// <summary>コードを0で埋めて表示するか。</summary>
        public bool FillZeroFlag { get; set; }

        public bool ReadOnly
        {
            get { return m_TextBox.ReadOnly; }
            set { m_TextBox.ReadOnly = value; }
        }

        /// <summary>テキストの背景色。</summary>
        public Color TextBackColor
        {
            get { return m_TextBox.BackColor; }
            set { m_TextBox.BackColor = value; }
        }

        public override string Text
        {
            get { return m_TextBox.Text; }
            set { m_TextBox.Text = value; }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Arrange();
        }

        private void Arrange()
        {
            int labelWidth = Math.Min(Width, m_MaxLabelLength * 7);
            m_Label.SetBounds(0, 0, labelWidth, Height);
            m_TextBox.SetBounds(labelWidth, 0, Math.Max(0, Width - labelWidth), Height);
        }
    }

    /// <summary>OK・キャンセル・ヘルプのボタンを下端に持つダイアログ。</summary>
    public partial class TormetoDialog : Form
    {
        private Control m_BottomControl;

        public TormetoDialog()
        {
            ButtonOK = new Button { Name = "ButtonOK", Text = "OK", DialogResult = DialogResult.OK, Size = new Size(75, 23) };
            ButtonCancel = new Button { Name = "ButtonCancel", Text = "キャンセル", DialogResult = DialogResult.Cancel, Size = new Size(75, 23) };
            ButtonHelp = new Button { Name = "ButtonHelp", Text = "ヘルプ", Size = new Size(75, 23) };
            Controls.Add(ButtonOK);
            Controls.Add(ButtonCancel);
            Controls.Add(ButtonHelp);
            AcceptButton = ButtonOK;
            CancelButton = ButtonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        protected Button ButtonOK { get; }
        protected Button ButtonCancel { get; }
        protected Button ButtonHelp { get; }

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

        /// <summary>ヘルプボタンを表示するか。</summary>
        protected bool HelpVisible
        {
            get { return ButtonHelp.Visible; }
            set { ButtonHelp.Visible = value; }
        }

        /// <summary>ステータスバーを表示するか。</summary>
        protected bool StatusBarVisible { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ArrangeButtons();
        }

        private void ArrangeButtons()
        {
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
