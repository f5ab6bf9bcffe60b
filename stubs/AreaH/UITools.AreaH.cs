// Stand-in for the forms of the maker's UI library TORMETO.UITools that the e-Gov electronic application (area H)
// uses: the dialog base (OK / cancel / help buttons, F5 and Esc, a status bar with the focused control's message),
// the screen base, the message box (a real modal dialog; every message shown is also announced to the host through
// MessageShowing), and the wait-cursor scope.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TORMETO.UITools
{
    /// <summary>フォームのステータスメッセージ：コントロールにフォーカスが来たら、その説明をステータスバーに出します。</summary>
    internal static class StatusMessageBinder
    {
        public static void Bind(Form form, Control control, string message)
        {
            var target = control is TORMETO.Controls.TormetoLabeledTextBox labeled ? labeled.TextBox : control;
            target.Enter += (s, e) =>
            {
                foreach (var strip in FindStatusStrips(form))
                {
                    if (strip.Items.Count > 0)
                    {
                        strip.Items[0].Text = string.IsNullOrEmpty(message) ? "\u3000" : message;
                    }
                }
            };
        }

        private static IEnumerable<StatusStrip> FindStatusStrips(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is StatusStrip strip)
                {
                    yield return strip;
                }
            }
        }
    }

    /// <summary>ダイアログの基底：OK（F5）、キャンセル（Esc）、ヘルプのボタンとステータスバー。</summary>
    public partial class TormetoDialog : Form
    {
        private string m_OkText = "OK";

        public TormetoDialog()
        {
            ButtonOK = new Button { Text = "OK(F5)", Size = new Size(75, 23), Name = "ButtonOK" };
            ButtonCancel = new Button { Text = "キャンセル", Size = new Size(75, 23), Name = "ButtonCancel", DialogResult = DialogResult.Cancel };
            ButtonHelp = new Button { Text = "ヘルプ", Size = new Size(75, 23), Name = "ButtonHelp" };
            StatusBar = new StatusStrip { Name = "StatusBar" };
            StatusBar.Items.Add(new ToolStripStatusLabel("\u3000") { Spring = false });
            ButtonOK.Click += (s, e) => ClickOkButton();
            Controls.Add(ButtonOK);
            Controls.Add(ButtonCancel);
            Controls.Add(ButtonHelp);
            Controls.Add(StatusBar);
            CancelButton = ButtonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            KeyPreview = true;
        }

        protected Button ButtonOK { get; }
        protected Button ButtonCancel { get; }
        protected Button ButtonHelp { get; }
        protected StatusStrip StatusBar { get; }

        /// <summary>OK ボタンの文言（F5 を付けて表示します）。</summary>
        public string OkText
        {
            get { return m_OkText; }
            set
            {
                m_OkText = value;
                ButtonOK.Text = value + "(F5)";
            }
        }

        /// <summary>ヘルプボタンを表示するか。</summary>
        public bool HelpVisible
        {
            get { return ButtonHelp.Visible; }
            set { ButtonHelp.Visible = value; }
        }

        /// <summary>ステータスバーを表示するか。</summary>
        public bool StatusBarVisible
        {
            get { return StatusBar.Visible; }
            set { StatusBar.Visible = value; }
        }

        /// <summary>OK ボタンが押されたときの処理：ダイアログの結果を OK にします（派生側が None に戻すと閉じません）。</summary>
        protected virtual void ClickOkButton()
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>コントロールのステータスメッセージを設定します。</summary>
        protected void InitializeStatusMessage(Control control, string message)
        {
            StatusMessageBinder.Bind(this, control, message);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F5 && e.Modifiers == Keys.None && ButtonOK.Enabled)
            {
                e.Handled = true;
                ButtonOK.PerformClick();
            }
        }
    }

    /// <summary>画面の基底。</summary>
    public partial class ClientBase : Form
    {
        public ClientBase()
        {
            KeyPreview = true;
        }

        /// <summary>アイコンを親から引き継ぐか。</summary>
        protected bool IconRequired { get; set; } = true;

        /// <summary>コントロールのステータスメッセージを設定します。</summary>
        public void InitializeStatusMessage(Control control, string message)
        {
            StatusMessageBinder.Bind(this, control, message);
        }

        /// <summary>子コントロールの入力欄にステータスメッセージ（AccessibleDescription）を設定します。</summary>
        public void InitializeChildStatusMessage(Control control)
        {
            foreach (Control child in control.Controls)
            {
                if (!string.IsNullOrEmpty(child.AccessibleDescription))
                {
                    InitializeStatusMessage(child, child.AccessibleDescription);
                }
                InitializeChildStatusMessage(child);
            }
        }
    }

    /// <summary>待機カーソル。</summary>
    public static partial class WaitCursorExtension
    {
        /// <summary>待機カーソルを表示して処理を実行します。</summary>
        public static void WaitCursorScope(this Control control, Action action)
        {
            var cursor = control.Cursor;
            control.Cursor = Cursors.WaitCursor;
            try
            {
                action();
            }
            finally
            {
                control.Cursor = cursor;
            }
        }
    }

    /// <summary>表示されるメッセージの引数。</summary>
    public partial class MessageShowingEventArgs : EventArgs
    {
        public MessageShowingEventArgs(string kind, string message)
        {
            Kind = kind;
            Message = message;
        }

        /// <summary>Exclamation / Information / Question。</summary>
        public string Kind { get; }
        public string Message { get; }
    }

    /// <summary>メッセージボックス：本文とボタンの、本物のモーダルダイアログです。</summary>
    public static partial class TormetoMessageBox
    {
        /// <summary>メッセージを表示する直前に発生します（ホストが表示された文言を受け取ります）。</summary>
        public static event EventHandler<MessageShowingEventArgs> MessageShowing;

        public static void ShowExclamation(IWin32Window owner, string message, string caption)
        {
            Show(owner, "Exclamation", message, caption, new[] { DialogResult.OK }, 0);
        }

        public static void ShowInformation(IWin32Window owner, string message, string caption)
        {
            Show(owner, "Information", message, caption, new[] { DialogResult.OK }, 0);
        }

        /// <summary>はい／いいえを尋ねます（yesButton なら「はい」が既定のボタン）。</summary>
        public static bool ShowQuestion(IWin32Window owner, string message, string caption, bool yesButton)
        {
            return Show(owner, "Question", message, caption, new[] { DialogResult.Yes, DialogResult.No }, yesButton ? 0 : 1) == DialogResult.Yes;
        }

        private static DialogResult Show(IWin32Window owner, string kind, string message, string caption, DialogResult[] results, int defaultIndex)
        {
            MessageShowing?.Invoke(null, new MessageShowingEventArgs(kind, message));
            using (var form = new MessageBoxForm(kind, message, caption, results, defaultIndex))
            {
                return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            }
        }

        /// <summary>メッセージボックスのダイアログ。</summary>
        public partial class MessageBoxForm : Form
        {
            internal MessageBoxForm(string kind, string message, string caption, DialogResult[] results, int defaultIndex)
            {
                Text = caption;
                Name = "TormetoMessageBox" + kind;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterParent;
                MaximizeBox = false;
                MinimizeBox = false;
                ShowInTaskbar = false;
                var label = new Label { Text = message, AutoSize = true, MaximumSize = new Size(520, 0), Location = new Point(16, 16) };
                Controls.Add(label);
                var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 36 };
                for (int i = results.Length - 1; i >= 0; i--)
                {
                    var button = new Button { DialogResult = results[i], Text = ButtonText(results[i]), Name = "Button" + results[i] };
                    buttons.Controls.Add(button);
                    if (i == defaultIndex)
                    {
                        AcceptButton = button;
                    }
                }
                Controls.Add(buttons);
                Load += (s, e) => ClientSize = new Size(Math.Max(320, label.PreferredSize.Width + 32), label.PreferredSize.Height + 32 + buttons.Height);
                Message = message;
            }

            /// <summary>本文。</summary>
            public string Message { get; }

            private static string ButtonText(DialogResult result)
            {
                switch (result)
                {
                    case DialogResult.Yes: return "はい(&Y)";
                    case DialogResult.No: return "いいえ(&N)";
                    default: return "OK";
                }
            }
        }
    }
}
