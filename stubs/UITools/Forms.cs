// Stand-in for the forms of the maker's UI library TORMETO.UITools that the e-Gov electronic application
// uses: the dialog base (OK / cancel / help buttons, F5 and Esc, a status bar with the focused control's message),
// the screen base, the answers of the question message box per UI thread (stubs/UITools/MessageBoxes.QuestionForm.cs asks them),
// and the wait-cursor scope.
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
            // ボタンは右下に付きます（ダイアログの高さを変えると一緒に動きます）。
            var anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ButtonOK = new Button { Text = "OK(F5)", Size = new Size(75, 23), Name = "ButtonOK", Anchor = anchor };
            ButtonCancel = new Button { Text = "キャンセル", Size = new Size(75, 23), Name = "ButtonCancel", DialogResult = DialogResult.Cancel, Anchor = anchor };
            ButtonHelp = new Button { Text = "ヘルプ", Size = new Size(75, 23), Name = "ButtonHelp", Anchor = anchor };
            StatusBar = new StatusStrip { Name = "StatusBar" };
            StatusBar.Items.Add(new ToolStripStatusLabel("\u3000") { Spring = false });
            ButtonOK.Click += (s, e) => PerformOkClick();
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

        /// <summary>
        /// OK ボタンが押されたときの処理：ダイアログの結果を OK にします（派生側が None に戻すと閉じません）。
        /// 派生側がこの前に結果を決めていれば（None なら閉じません）、その結果を残します。
        /// </summary>
        protected virtual void ClickOkButton()
        {
            if (!m_InOkClick || m_PendingResult == null)
            {
                DialogResult = DialogResult.OK;
            }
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

    public static partial class MessageBoxRecord
    {
        [ThreadStatic]
        private static Func<string, bool> s_ThreadAnswer;

        /// <summary>
        /// ダイアログを表示しないときの、このスレッドでの問い合わせへの答え（本文から答えを決めます。ホストが設定します）。
        /// null なら積まれた答え（Answer）を使います。
        /// </summary>
        public static Func<string, bool> ThreadAnswer
        {
            get { return s_ThreadAnswer; }
            set { s_ThreadAnswer = value; }
        }
    }
}
