// Stand-in for the parts of the maker's UI library (TORMETO.UITools / TORMETO.Controls) that the staff connection
// dialogs use beyond what the other stand-in files hold: the dialog's help request (F1 / help button -> OnHelp),
// its layout hook and loaded flag, the command manager's UpdateCommandUI (raised when the UI is idle, so a command
// item's Enabled follows the state of the screen), the guide label's height mode, and the trimming / zero filling
// that a code text box applies when its input is completed.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace TORMETO.UITools
{
    public partial class TormetoDialog
    {
        private bool m_InOkClick;
        private DialogResult? m_PendingResult;

        /// <summary>
        /// ダイアログの結果。OK ボタンの処理の中で設定された結果は、処理を終えてから適用します（処理の途中で OK にしてから
        /// None に戻すと閉じません。Mono のフォームは OK を設定した時点で閉じ始めるため、ここで預かります）。
        /// </summary>
        public new DialogResult DialogResult
        {
            get { return m_InOkClick ? m_PendingResult ?? DialogResult.None : base.DialogResult; }
            set
            {
                if (m_InOkClick)
                {
                    m_PendingResult = value;
                }
                else
                {
                    base.DialogResult = value;
                }
            }
        }

        /// <summary>OK ボタンが押されたときに、その処理を行い、決まった結果を適用します。</summary>
        private void PerformOkClick()
        {
            m_InOkClick = true;
            m_PendingResult = null;
            try
            {
                ClickOkButton();
            }
            finally
            {
                m_InOkClick = false;
            }
            if ((m_PendingResult ?? DialogResult.None) != DialogResult.None)
            {
                base.DialogResult = m_PendingResult.Value;
            }
        }

        /// <summary>表示された（Load を終えた）か。</summary>
        public bool IsLoaded { get; private set; }

        /// <summary>最後に求められたヘルプのトピックです。</summary>
        public string ShownHelpTopic { get; private set; }

        partial void OnLoadCompleted()
        {
            ButtonHelp.Click += (s, args) => OnHelp(EventArgs.Empty);
            UpdateLayout();
            IsLoaded = true;
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            hevent.Handled = true;
            OnHelp(EventArgs.Empty);
        }

        /// <summary>ヘルプを求められたときの処理です。</summary>
        protected virtual void OnHelp(EventArgs e)
        {
        }

        /// <summary>ボタンなどの配置を更新します。</summary>
        protected virtual void UpdateLayout()
        {
        }

        /// <summary>ヘルプのトピックを表示します（ヘルプファイルはないため、トピックを記録します）。</summary>
        protected void ShowHelp(HelpNavigator navigator, string topic)
        {
            ShownHelpTopic = topic;
        }
    }
}

namespace TORMETO.Controls
{
    /// <summary>ガイドラベルの高さの調整方法。</summary>
    public enum ShrinkHeightMode
    {
        None,
        HeightLimit,
    }

    public partial class TormetoGuideLabel
    {
        public ShrinkHeightMode ShrinkHeightMode { get; set; }
    }

    public partial class TormetoLabeledTextBox
    {
        /// <summary>確定時に先頭の空白を除くか。</summary>
        public bool TrimStartMode { get; set; }

        /// <summary>確定時に末尾の空白を除くか。</summary>
        public bool TrimEndMode { get; set; }

        /// <summary>入力を確定します（空白を除き、数字だけのコードは桁数まで前ゼロで埋めます）。</summary>
        public void Complete()
        {
            string text = TextBox.Text ?? string.Empty;
            if (TrimStartMode)
            {
                text = text.TrimStart(' ', '\u3000');
            }
            if (TrimEndMode)
            {
                text = text.TrimEnd(' ', '\u3000');
            }
            if (FillZeroFlag && text.Length > 0 && LimitLength > text.Length && text.All(char.IsDigit))
            {
                text = text.PadLeft(LimitLength, '0');
            }
            TextBox.Text = text;
        }
    }

    public partial class TormetoCommandManager
    {
        private EventHandler<CommandItemEventArgs> m_UpdateCommandUI;

        /// <summary>画面が暇になったとき、コマンドごとに発生します（ハンドラがコマンドの Enabled を決めます）。</summary>
        public event EventHandler<CommandItemEventArgs> UpdateCommandUI
        {
            add
            {
                if (m_UpdateCommandUI == null)
                {
                    Application.Idle += Application_Idle;
                }
                m_UpdateCommandUI += value;
            }
            remove
            {
                m_UpdateCommandUI -= value;
                if (m_UpdateCommandUI == null)
                {
                    Application.Idle -= Application_Idle;
                }
            }
        }

        /// <summary>すべてのコマンドの状態を更新します。</summary>
        public void UpdateCommandItems()
        {
            foreach (var item in CommandItems.ToList())
            {
                m_UpdateCommandUI?.Invoke(this, new CommandItemEventArgs(item));
            }
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            if (Parent != null && Parent.IsDisposed)
            {
                Application.Idle -= Application_Idle;
                return;
            }
            UpdateCommandItems();
        }
    }
}

namespace TORMETO.Controls
{
    public partial class TormetoRadioButton
    {
        public int MaxTextLength { get; set; }
    }

    public partial class TormetoButton
    {
        public int MaxTextLength { get; set; }
    }

    public partial class TormetoLabel
    {
        /// <summary>テキストボックスのような枠を付けるか。</summary>
        public bool TextBoxBorder
        {
            get { return BorderStyle == BorderStyle.Fixed3D; }
            set { BorderStyle = value ? BorderStyle.Fixed3D : BorderStyle.None; }
        }
    }

    public partial class TormetoLabeledTextBox
    {
        public bool AutoRestore { get; set; }
        public AllowTextFlags FilterTextFlags { get; set; }
    }
}

namespace TORMETO.BaseFramework
{
    public partial class ClientProcessInfo
    {
        /// <summary>このプログラムを呼び出したプログラムの情報です（呼び出されていなければ null）。</summary>
        public InvocationChain InvocationChain { get; set; }
    }

    /// <summary>呼出元のプログラムの情報。</summary>
    public partial class InvocationChain
    {
        public string ProgramId { get; set; }
    }

    public partial class CallReceiver
    {
        /// <summary>データ領域の照合順序です。</summary>
        public DatabaseCollationType Collation { get; set; }
    }

    public partial class ProfileEntry
    {
        public void SetDpiSize(System.Drawing.Size size) => Value = size.Width + "," + size.Height;

        public System.Drawing.Size GetDpiSize(System.Drawing.Size defaultValue)
        {
            var parts = (Value ?? string.Empty).Split(',');
            return parts.Length == 2 && int.TryParse(parts[0], out var w) && int.TryParse(parts[1], out var h)
                ? new System.Drawing.Size(w, h) : defaultValue;
        }

        public void SetDpiInt(int value) => Value = value.ToString();

        public int GetDpiInt(int defaultValue) => GetInt(defaultValue);
    }

    /// <summary>複数の比較を順に使う比較（前の比較が等しいときだけ次を使います）。</summary>
    public partial class MultiComparer<T> : System.Collections.Generic.IComparer<T>
    {
        private readonly System.Collections.Generic.IComparer<T>[] m_Comparers;

        public MultiComparer(params System.Collections.Generic.IComparer<T>[] comparers)
        {
            m_Comparers = comparers;
        }

        public int Compare(T x, T y)
        {
            foreach (var comparer in m_Comparers)
            {
                int ret = comparer.Compare(x, y);
                if (ret != 0)
                {
                    return ret;
                }
            }
            return 0;
        }
    }

    public partial class BEOperationLog
    {
        /// <summary>処理の名前です。</summary>
        public string ProgramName { get; set; }
    }
}
