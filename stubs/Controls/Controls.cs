// Stand-in for the controls of the maker's UI library TORMETO.Controls that the e-Gov electronic application
// uses: working WinForms controls (labels, check boxes, text boxes with a label, a path box with a browse
// button, a date box, panels, a tab control, the function-key bar and the command manager that routes menu, tool bar
// and function-key clicks to one Command event).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.Controls
{
    /// <summary>入力を許す文字。</summary>
    [Flags]
    public enum AllowTextFlags
    {
        None = 0,
        Numeric = 1,
        Alphabet = 2,
        Symbol = 4,
        HalfWidthKana = 8,
        HiraganaSingleByteKey = 16,
        LetterNumeric = Numeric | Alphabet,
        HalfWidth = 32,
        SingleByte = Numeric | Alphabet | Symbol | HalfWidthKana,
    }

    /// <summary>パスの入力方法。</summary>
    public enum PathInputMode
    {
        /// <summary>開く（既存の）ファイルを入力または参照ボタンで選ぶ。</summary>
        OpenFile,
        /// <summary>フォルダを選ぶ。</summary>
        FOLDER,
    }

    /// <summary>日付入力のカレンダーの種類。</summary>
    public enum CalendarStyle
    {
        Normal,
        Wareki,
    }

    /// <summary>ファンクションキー。</summary>
    public enum FunctionKey
    {
        None = 0,
        F1 = Keys.F1, F2 = Keys.F2, F3 = Keys.F3, F4 = Keys.F4, F5 = Keys.F5, F6 = Keys.F6,
        F7 = Keys.F7, F8 = Keys.F8, F9 = Keys.F9, F10 = Keys.F10, F11 = Keys.F11, F12 = Keys.F12,
    }

    /// <summary>ファンクションキーの修飾キー。</summary>
    public enum FunctionModifierKeys
    {
        None = 0,
        Shift = Keys.Shift,
        Control = Keys.Control,
    }

    /// <summary>コマンドの種類。</summary>
    public enum CommandItemType
    {
        Normal,
        HelpContents,
        HelpSearch,
        HelpKeyword,
    }

    /// <summary>ラベル。</summary>
    public partial class TormetoLabel : Label
    {
        public bool AutoTextSize { get; set; }
        public bool InfoBackground { get; set; }
        public int MaxTextLength { get; set; }
    }

    /// <summary>ガイドメッセージのラベル：MaxLine 行分の高さを持ちます。</summary>
    public partial class TormetoGuideLabel : Label
    {
        private int m_MaxLine = 1;

        /// <summary>アイコンの種類。</summary>
        public enum Icons
        {
            NONE,
            Info,
            Question,
            INFORMATION_IKARI,
        }

        public Icons IconType { get; set; }
        public int MaxTextLength { get; set; }

        /// <summary>表示する行数（高さが変わります）。</summary>
        public int MaxLine
        {
            get { return m_MaxLine; }
            set
            {
                m_MaxLine = value;
                Height = value * 16;
            }
        }
    }

    /// <summary>見出しのラベル。</summary>
    public partial class TormetoHeaderLabel : Label
    {
        public bool StateVisible { get; set; }
    }

    /// <summary>チェックボックス。</summary>
    public partial class TormetoCheckBox : CheckBox
    {
        public int MaxTextLength { get; set; }
    }

    /// <summary>ラジオボタン。</summary>
    public partial class TormetoRadioButton : RadioButton
    {
    }

    /// <summary>パネル。</summary>
    public partial class TormetoPanel : Panel
    {
    }

    /// <summary>フローレイアウトパネル。</summary>
    public partial class TormetoFlowLayoutPanel : FlowLayoutPanel
    {
        /// <summary>外側の余白はありません（デザイナは入れ子のパネルを前の行のすぐ下に置きます）。</summary>
        protected override Padding DefaultMargin => Padding.Empty;
    }

    /// <summary>グループボックス。</summary>
    public partial class TormetoGroupBox : GroupBox
    {
        public bool AutoTopMargin { get; set; }
        public Control BottomControl { get; set; }
        public bool LabeledLineVisible { get; set; }
    }

    /// <summary>タブコントロール。</summary>
    public partial class TormetoTabControl : TabControl
    {
    }

    /// <summary>テキストボックス。</summary>
    public partial class TormetoTextBox : TextBox
    {
        public AllowTextFlags AllowTextFlags { get; set; }

        /// <summary>入力できる文字と長さの標準のステータスメッセージ。</summary>
        public string GetStandardMessage()
        {
            var kinds = new List<string>();
            if (AllowTextFlags.HasFlag(AllowTextFlags.HalfWidthKana))
            {
                kinds.Add("半角カナ");
            }
            var prefix = kinds.Count == 0 ? "全角・半角文字" : string.Join("・", kinds) + "を除く文字";
            return string.Format("{0}で{1}文字以内で入力してください。", prefix, MaxLength);
        }
    }

    /// <summary>ラベル付きのテキストボックス。</summary>
    public partial class TormetoLabeledTextBox : UserControl
    {
        private readonly Label m_Label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left, Width = 100 };
        private readonly TextBox m_TextBox = new TextBox { Dock = DockStyle.Fill };
        private int m_MaxLabelLength;

        public TormetoLabeledTextBox()
        {
            Controls.Add(m_TextBox);
            Controls.Add(m_Label);
        }

        /// <summary>行の間は空けません（デザイナは行を入力欄の高さごとに並べます）。</summary>
        protected override Padding DefaultMargin => Padding.Empty;

        /// <summary>高さは入力欄の高さ（フォントで決まります）です。</summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, m_TextBox.PreferredHeight, specified);
        }

        /// <summary>入力欄（ステータスメッセージやフォーカスの対象）。</summary>
        internal TextBox TextBox => m_TextBox;

        public AllowTextFlags AllowTextFlags { get; set; }
        public ClientProcessInfo ClientProcess { get; set; }
        public int LimitLength { get; set; }
        public int MaxTextLength { get; set; }

        public string LabelText
        {
            get { return m_Label.Text; }
            set { m_Label.Text = value; }
        }

        /// <summary>ラベルの幅（半角文字数）。</summary>
        public int MaxLabelLength
        {
            get { return m_MaxLabelLength; }
            set
            {
                m_MaxLabelLength = value;
                m_Label.Width = value * 6 + 4;
            }
        }

        public int MaxLength
        {
            get { return m_TextBox.MaxLength; }
            set { m_TextBox.MaxLength = value <= 0 ? 32767 : value; }
        }

        public char PasswordChar
        {
            get { return m_TextBox.PasswordChar; }
            set { m_TextBox.PasswordChar = value; }
        }

        public new ImeMode ImeMode
        {
            get { return m_TextBox.ImeMode; }
            set { m_TextBox.ImeMode = value; }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return m_TextBox.Text; }
            set { m_TextBox.Text = value; }
        }

        public new bool Focus()
        {
            return m_TextBox.Focus();
        }
    }

    /// <summary>
    /// パス入力：ラベル、パスのテキストボックス、参照ボタン。CheckPath でパスの形式を検査します。
    /// </summary>
    public partial class TormetoPathSet : UserControl
    {
        private readonly Label m_Label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left, Width = 100 };
        private readonly TextBox m_TextBox = new TextBox { Dock = DockStyle.Fill };
        private readonly Button m_Browse = new Button { Text = "参照...", Dock = DockStyle.Right, Width = 60 };
        private int m_MaxLabelLength;

        public TormetoPathSet()
        {
            Controls.Add(m_TextBox);
            Controls.Add(m_Browse);
            Controls.Add(m_Label);
            Height = 20;
            m_Browse.Click += Browse_Click;
        }

        public ClientProcessInfo ClientProcess { get; set; }
        public string Filter { get; set; }
        public string FolderBrowserDialogDescription { get; set; }
        public string InitialDirectory { get; set; }
        public string InitialFileName { get; set; }
        public int MaxPathLength { get; set; }
        public PathInputMode PathInputMode { get; set; }

        /// <summary>入力できるパスの長さ（0 は既定の 259）。</summary>
        public int LimitPathLength { get; set; }

        /// <summary>ラベルの幅（半角文字数）。</summary>
        public int MaxLabelLength
        {
            get { return m_MaxLabelLength; }
            set
            {
                m_MaxLabelLength = value;
                m_Label.Width = value * 6 + 4;
            }
        }

        /// <summary>ラベルの文字列。</summary>
        [Browsable(true)]
        public override string Text
        {
            get { return m_Label.Text; }
            set { m_Label.Text = value; }
        }

        /// <summary>入力されたパス。</summary>
        public string PathText
        {
            get { return m_TextBox.Text; }
            set { m_TextBox.Text = value; }
        }

        public new ImeMode ImeMode
        {
            get { return m_TextBox.ImeMode; }
            set { m_TextBox.ImeMode = value; }
        }

        public new bool Focus()
        {
            return m_TextBox.Focus();
        }

        /// <summary>
        /// パスを検査します：空でなく、使えない文字を含まず、長さの上限以内で、フォルダの指定ならそのフォルダがあること。
        /// </summary>
        public BusinessResult CheckPath()
        {
            var result = new BusinessResult();
            var path = PathText;
            var label = m_Label.Text.Replace("(&", "(").TrimEnd();
            var limit = LimitPathLength > 0 ? LimitPathLength : 259;
            if (string.IsNullOrEmpty(path))
            {
                Fail(result, label + "を指定してください。");
            }
            else if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || path.IndexOfAny(new[] { '*', '?', '"', '<', '>', '|' }) >= 0)
            {
                Fail(result, label + "に使用できない文字が含まれています。");
            }
            else if (path.Length > limit)
            {
                Fail(result, string.Format("{0}は{1}文字以内で指定してください。", label, limit));
            }
            else if (PathInputMode == PathInputMode.FOLDER && !Directory.Exists(path))
            {
                Fail(result, label + "が存在しません。");
            }
            return result;
        }

        private static void Fail(BusinessResult result, string message)
        {
            result.Status = BusinessStatus.Error;
            result.ErrorMessage = message;
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            if (PathInputMode == PathInputMode.FOLDER)
            {
                using (var dialog = new FolderBrowserDialog { Description = FolderBrowserDialogDescription, SelectedPath = PathText })
                {
                    if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                    {
                        PathText = dialog.SelectedPath;
                    }
                }
                return;
            }
            using (var dialog = new OpenFileDialog { Filter = Filter?.TrimEnd('|'), InitialDirectory = InitialDirectory, FileName = InitialFileName })
            {
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                {
                    PathText = dialog.FileName;
                }
            }
        }
    }

    /// <summary>ラベル付きの日付入力。</summary>
    public partial class TormetoLabeledDate : UserControl
    {
        private readonly Label m_Label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left, Width = 100 };
        // 日本の利用者の日付の形（2026/12/11）で、マシンのカルチャによらず表示します
        private readonly DateTimePicker m_Picker = new DateTimePicker { Dock = DockStyle.Fill, Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd" };
        private int m_MaxLabelLength;

        public TormetoLabeledDate()
        {
            Controls.Add(m_Picker);
            Controls.Add(m_Label);
            Height = 20;
        }

        public CalendarStyle CalendarStyle { get; set; }
        public ClientProcessInfo ClientProcess { get; set; }
        public object Holidays { get; set; }

        public string LabelText
        {
            get { return m_Label.Text; }
            set { m_Label.Text = value; }
        }

        /// <summary>ラベルの幅（半角文字数）。</summary>
        public int MaxLabelLength
        {
            get { return m_MaxLabelLength; }
            set
            {
                m_MaxLabelLength = value;
                m_Label.Width = value * 6 + 4;
            }
        }

        public DateTime Date
        {
            get { return m_Picker.Value.Date; }
            set { m_Picker.Value = value; }
        }

        public IntDate IntDate
        {
            get { return new IntDate(Date); }
            set { Date = value.ToDateTime(); }
        }

        /// <summary>入力中の値を確定します（日付の選択は入力と同時に確定しています）。</summary>
        public void Complete()
        {
            m_Picker.Value = m_Picker.Value.Date;
        }
    }

    /// <summary>ファンクションバーの1コマンド。</summary>
    public partial class TormetoFunctionCommand : Component
    {
        public bool EmphasisVisible { get; set; }
        public FunctionKey FunctionKey { get; set; }
        public FunctionModifierKeys ModifierKeys { get; set; }
        public object Tag { get; set; }
        public string Text { get; set; }

        /// <summary>押されたときに発生します。</summary>
        public event EventHandler Click;

        internal void PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>ファンクションバー：コマンドをボタンで並べ、フォームのファンクションキーで押します。</summary>
    public partial class TormetoFunctionBar : FlowLayoutPanel
    {
        private readonly List<TormetoFunctionCommand> m_Commands = new List<TormetoFunctionCommand>();

        public TormetoFunctionBar()
        {
            Height = 24;
            Commands = new TormetoFunctionCommandCollection(this);
        }

        public TormetoFunctionCommandCollection Commands { get; }

        internal void AddCommand(TormetoFunctionCommand command)
        {
            m_Commands.Add(command);
        }

        /// <summary>コマンドのボタンを、設定の済んだコマンドの文言で並べます。</summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            foreach (var command in m_Commands)
            {
                var key = command.FunctionKey == FunctionKey.None ? string.Empty : command.FunctionKey + " ";
                var button = new Button { Text = key + command.Text, AutoSize = true, Height = 22, Margin = new Padding(1), TabStop = false };
                button.Click += (s, e) => command.PerformClick();
                Controls.Add(button);
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            var form = FindForm();
            if (form != null)
            {
                form.KeyPreview = true;
                form.KeyDown -= Form_KeyDown;
                form.KeyDown += Form_KeyDown;
            }
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            var command = m_Commands.Find(c => c.FunctionKey != FunctionKey.None
                && (Keys)c.FunctionKey == e.KeyCode && (Keys)c.ModifierKeys == e.Modifiers);
            if (command != null)
            {
                e.Handled = true;
                command.PerformClick();
            }
        }
    }

    /// <summary>ファンクションバーのコマンドの集まり。</summary>
    public partial class TormetoFunctionCommandCollection
    {
        private readonly TormetoFunctionBar m_Bar;

        internal TormetoFunctionCommandCollection(TormetoFunctionBar bar)
        {
            m_Bar = bar;
        }

        public void AddRange(TormetoFunctionCommand[] commands)
        {
            foreach (var command in commands)
            {
                m_Bar.AddCommand(command);
            }
        }
    }

    /// <summary>コマンド。</summary>
    public partial class TormetoCommandItem : Component
    {
        private bool m_Enabled = true;

        public CommandItemType CommandItemType { get; set; }
        public string CommandName { get; set; }

        /// <summary>使用できるか（結び付いたメニューやボタンにも反映します）。</summary>
        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                EnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal event EventHandler EnabledChanged;
    }

    /// <summary>コマンドの実行の引数。</summary>
    public partial class CommandItemEventArgs : EventArgs
    {
        public CommandItemEventArgs(TormetoCommandItem commandItem)
        {
            CommandItem = commandItem;
        }

        public TormetoCommandItem CommandItem { get; }
    }

    /// <summary>コマンドの実行のハンドラ。</summary>
    public delegate void CommandItemEventHandler(object sender, CommandItemEventArgs e);

    /// <summary>コマンドの集まり。</summary>
    public partial class TormetoCommandItemCollection : List<TormetoCommandItem>
    {
    }

    /// <summary>
    /// コマンドマネージャ：メニュー、ツールバー、ファンクションバーの項目をコマンドに結び付け、押されたら Command を発生させます。
    /// </summary>
    public partial class TormetoCommandManager : Component
    {
        public TormetoCommandManager(IContainer container)
        {
            container?.Add(this);
        }

        public TormetoCommandItemCollection CommandItems { get; } = new TormetoCommandItemCollection();
        public Control Parent { get; set; }

        /// <summary>コマンドが実行されたときに発生します。</summary>
        public event CommandItemEventHandler Command;

        /// <summary>項目にコマンドを結び付けます（null は結び付けなし）。</summary>
        public void SetCommandItem(object component, TormetoCommandItem commandItem)
        {
            if (commandItem == null)
            {
                return;
            }
            switch (component)
            {
                case ToolStripItem item:
                    item.Click += (s, e) => Raise(commandItem);
                    commandItem.EnabledChanged += (s, e) => item.Enabled = commandItem.Enabled;
                    break;
                case TormetoFunctionCommand function:
                    function.Click += (s, e) => Raise(commandItem);
                    break;
                case Control control:
                    commandItem.EnabledChanged += (s, e) => control.Enabled = commandItem.Enabled;
                    break;
            }
        }

        /// <summary>コマンドを実行します。</summary>
        public void Raise(TormetoCommandItem commandItem)
        {
            if (commandItem.Enabled)
            {
                Command?.Invoke(this, new CommandItemEventArgs(commandItem));
            }
        }
    }
}
