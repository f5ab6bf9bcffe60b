// Stand-in for TORMETO.UITools.WaitDialog / WaitContext of the maker's UI library: a real modal WinForms dialog
// that runs its callback on a worker thread, shows the message the callback sets, and closes when it returns; an
// exception the callback throws is thrown again to the caller of ShowDialog, on the calling thread.
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace TORMETO.UITools
{
    /// <summary>待機ダイアログで実行する処理。</summary>
    public delegate void WaitDialogCallback(WaitContext context, object executeState);

    /// <summary>待機ダイアログの処理から見た、ダイアログの状態。</summary>
    public partial class WaitContext
    {
        private readonly WaitDialog m_Dialog;

        internal WaitContext(WaitDialog dialog)
        {
            m_Dialog = dialog;
        }

        /// <summary>表示するメッセージを取得または設定します。</summary>
        public string Message
        {
            get { return m_Dialog.MessageText; }
            set { m_Dialog.MessageText = value; }
        }
    }

    public partial class WaitDialog : Form
    {
        private readonly Label m_Label = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
        private readonly ProgressBar m_ProgressBar = new ProgressBar { Dock = DockStyle.Bottom };
        private readonly Button m_CancelButton = new Button { Text = "キャンセル", Dock = DockStyle.Bottom };
        private ExceptionDispatchInfo m_CallbackError;

        public WaitDialog()
        {
            Text = "お待ちください";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ClientSize = new Size(320, 100);
            Controls.Add(m_Label);
            Controls.Add(m_ProgressBar);
            Controls.Add(m_CancelButton);
            m_CancelButton.Click += (s, e) => CancelRequested = true;
        }

        public bool CancelEnabled
        {
            get { return m_CancelButton.Visible; }
            set { m_CancelButton.Visible = value; }
        }

        public ProgressBarStyle ProgressBarStyle
        {
            get { return m_ProgressBar.Style; }
            set { m_ProgressBar.Style = value; }
        }

        public bool ProgressBarVisible
        {
            get { return m_ProgressBar.Visible; }
            set { m_ProgressBar.Visible = value; }
        }

        /// <summary>処理に渡す状態。</summary>
        public object ExecuteState { get; set; }

        /// <summary>ダイアログの表示中に実行する処理。</summary>
        public WaitDialogCallback Callback { get; set; }

        internal string MessageText
        {
            get { return m_Label.Text; }
            set
            {
                if (IsHandleCreated && InvokeRequired)
                {
                    BeginInvoke(new Action(() => m_Label.Text = value));
                }
                else
                {
                    m_Label.Text = value;
                }
            }
        }

        /// <summary>ダイアログを表示し、処理が終わると閉じます。処理の例外は呼び出し元のスレッドで投げ直します。</summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            var result = base.ShowDialog(owner);
            m_CallbackError?.Throw();
            return result;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var context = new WaitContext(this);
            var thread = new Thread(() =>
            {
                try
                {
                    Callback?.Invoke(context, ExecuteState);
                }
                catch (Exception ex)
                {
                    m_CallbackError = ExceptionDispatchInfo.Capture(ex);
                }
                finally
                {
                    BeginInvoke(new Action(Close));
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
