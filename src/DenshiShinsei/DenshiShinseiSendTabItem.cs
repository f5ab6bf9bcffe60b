using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請の送信画面の、1つの手続のタブの内容（備考、紙での届出、振込者氏名カナ、添付書類）です。
    /// </summary>
    public class DenshiShinseiSendTabItem : UserControl
    {
        /// <summary>
        /// 添付書類を追加・削除するときのイベント引数です。
        /// </summary>
        public class AttachDocumentEventArgs : EventArgs
        {
            /// <summary>
            /// 手続
            /// </summary>
            public SendItemType SendItemType { get; }

            /// <summary>
            /// 追加・削除する添付書類
            /// </summary>
            public IReadOnlyCollection<BEDenshiShinseiAttachDocument> TargetDocumentList { get; }

            /// <summary>
            /// 現在の添付書類
            /// </summary>
            public IReadOnlyCollection<BEDenshiShinseiAttachDocument> CurrentDocumentList { get; }

            /// <summary>
            /// 追加・削除を取り消すか
            /// </summary>
            public bool Cancel { get; set; }

            public AttachDocumentEventArgs(SendItemType sendItemType, IReadOnlyCollection<BEDenshiShinseiAttachDocument> targetDocumentList, IReadOnlyCollection<BEDenshiShinseiAttachDocument> currentDocumentList)
            {
                SendItemType = sendItemType;
                TargetDocumentList = targetDocumentList;
                CurrentDocumentList = currentDocumentList;
            }
        }

        private readonly ClientProcessInfo m_ClientInfo;
        private readonly TeishutsuModes m_Teishutsusaki;
        private readonly DenshiShinseiSendType m_DenshiShinseiSendType;
        private readonly List<BEDenshiShinseiAttachDocument> m_AttachDocumentList = new List<BEDenshiShinseiAttachDocument>();

        private TormetoLabeledTextBox TextBiko;
        private TormetoCheckBox CheckNotifiedByPaper;
        private TormetoLabeledTextBox TextRemitterNameKana;
        private TormetoGroupBox GroupAttachDocument;
        private ListView ListAttachDocument;
        private Button ButtonAddDocument;
        private Button ButtonDeleteDocument;
        private TormetoCheckBox CheckAttachDocumentMail;

        /// <summary>
        /// 添付書類を追加する前に発生します。
        /// </summary>
        public event EventHandler<AttachDocumentEventArgs> DocumentAdding;

        /// <summary>
        /// 添付書類を削除する前に発生します。
        /// </summary>
        public event EventHandler<AttachDocumentEventArgs> DocumentDeleting;

        /// <summary>
        /// デザイナ用のコンストラクタです。
        /// </summary>
        public DenshiShinseiSendTabItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 手続のタブを作成します。
        /// </summary>
        public DenshiShinseiSendTabItem(TodokeFlag todokeFlag, TeishutsuModes teishutsusaki, DenshiShinseiSendType denshiShinseiSendType, ClientProcessInfo clientInfo)
            : this()
        {
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException(nameof(clientInfo));
            m_Teishutsusaki = teishutsusaki;
            m_DenshiShinseiSendType = denshiShinseiSendType;
            SendItemType = DenshiShinseiSendTool.ConvertToSendItemType(todokeFlag);
            // Enum.GetName returns null for an undefined value, which leaves the name as just
            // "TabItem".
            Name = "TabItem" + Enum.GetName(typeof(TodokeFlag), todokeFlag);
            // This must follow the SendItemType assignment, because IsRodoProcedure reads it; only
            // the two Rodo procedures show the remitter field.
            TextRemitterNameKana.Visible = IsRodoProcedure;
        }

        /// <summary>
        /// 手続
        /// </summary>
        public SendItemType SendItemType { get; set; }

        /// <summary>
        /// 紙で届出をしたか
        /// </summary>
        public bool NotifiedByPaperChecked
        {
            get { return CheckNotifiedByPaper.Checked; }
            set { CheckNotifiedByPaper.Checked = value; }
        }

        /// <summary>
        /// 振込者氏名カナ
        /// </summary>
        public string RemitterNameKanaText
        {
            get { return TextRemitterNameKana.Text; }
            set { TextRemitterNameKana.Text = value; }
        }

        /// <summary>
        /// 備考
        /// </summary>
        public string BikoText
        {
            get { return TextBiko.Text; }
            set { TextBiko.Text = value; }
        }

        /// <summary>
        /// 添付書類の提出方法
        /// </summary>
        public AttachDocumentFlags AttachDocumentFlagValue
        {
            get
            {
                var flags = AttachDocumentFlags.None;
                // Electronic is set only when at least one document is attached, and Mail only
                // from the checkbox; with neither, the value is None, and both can be set
                // together.
                if (m_AttachDocumentList.Count > 0)
                {
                    flags |= AttachDocumentFlags.Electronic;
                }
                if (CheckAttachDocumentMail.Checked)
                {
                    flags |= AttachDocumentFlags.Mail;
                }
                return flags;
            }
        }

        /// <summary>
        /// 添付書類
        /// </summary>
        public IReadOnlyCollection<BEDenshiShinseiAttachDocument> AttachDocumentList
        {
            get { return m_AttachDocumentList.AsReadOnly(); }
        }

        private bool IsRodoProcedure
        {
            get { return SendItemType == SendItemType.RodoGaisanKakutei || SendItemType == SendItemType.RodoZokaGaisan; }
        }

        /// <summary>
        /// タブの大きさに合わせて添付書類の一覧の大きさを調整します。
        /// </summary>
        public void AdjustSize()
        {
            // Before the tab is placed in a parent there is nothing to size against.
            if (Parent == null)
            {
                return;
            }
            Size = Parent.ClientSize;
            // The minimums keep the group at least 200 by 120 on a small tab; with a 526-wide tab
            // and Left 6, the width is 526 - 6 - 6 = 514.
            GroupAttachDocument.Width = Math.Max(200, ClientSize.Width - GroupAttachDocument.Left - 6);
            GroupAttachDocument.Height = Math.Max(120, ClientSize.Height - GroupAttachDocument.Top - 6);
            ListAttachDocument.Width = GroupAttachDocument.ClientSize.Width - ListAttachDocument.Left - 8;
            ListAttachDocument.Height = GroupAttachDocument.ClientSize.Height - ListAttachDocument.Top - 8;
            if (ListAttachDocument.Columns.Count == 2)
            {
                // The second column takes the remainder, so an odd width such as 481 splits into
                // 240 and 241 and the columns always fill the list.
                ListAttachDocument.Columns[0].Width = ListAttachDocument.ClientSize.Width / 2;
                ListAttachDocument.Columns[1].Width = ListAttachDocument.ClientSize.Width - ListAttachDocument.Columns[0].Width;
            }
        }

        /// <summary>
        /// 入力値を検証します。
        /// </summary>
        /// <returns>問題がなければ true</returns>
        public bool ValidateItemValues()
        {
            var caption = Tool.GetEnumFieldText(SendItemType);
            // An empty note skips the character check; the first failing field stops validation,
            // so only one message is shown.
            if (!string.IsNullOrEmpty(BikoText) && !DenshiShinseiDataChecker.CheckData(BikoText, true, true))
            {
                ShowExclamation("【" + caption + "】" + Environment.NewLine + "「備考」に使用できない文字が含まれています。", TextBiko);
                return false;
            }
            // The remitter name is required and checked only for the Rodo procedures, the same
            // ones that show the field.
            if (IsRodoProcedure)
            {
                if (string.IsNullOrWhiteSpace(RemitterNameKanaText))
                {
                    ShowExclamation("【" + caption + "】" + Environment.NewLine + "「振込者氏名カナ」を入力してください。", TextRemitterNameKana);
                    return false;
                }
                if (!DenshiShinseiDataChecker.CheckRemitterNameKana(RemitterNameKanaText))
                {
                    ShowExclamation("【" + caption + "】" + Environment.NewLine + "「振込者氏名カナ」には、全角カナと全角スペースのみ入力できます。", TextRemitterNameKana);
                    return false;
                }
            }
            return true;
        }

        private void ShowExclamation(string message, Control control)
        {
            // The owning tab is brought to the front first so the control focused after the
            // message is visible; this is skipped when the parent is not a TabPage inside a
            // TabControl.
            var tabPage = Parent as TabPage;
            if (tabPage?.Parent is TabControl tabControl)
            {
                tabControl.SelectedTab = tabPage;
            }
            TormetoMessageBox.ShowExclamation(FindForm(), message, m_ClientInfo.Caption);
            control.Focus();
        }

        private void ButtonAddDocument_Click(object sender, EventArgs e)
        {
            var names = m_AttachDocumentList.ConvertAll(item => item.DocumentName);
            var fileNames = m_AttachDocumentList.ConvertAll(item => item.FileName);
            using (var dialog = new AttachDocumentAddDialog(m_ClientInfo, SendItemType, m_DenshiShinseiSendType, m_Teishutsusaki, names, fileNames))
            {
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
                {
                    return;
                }
                var document = new BEDenshiShinseiAttachDocument
                {
                    DocumentName = dialog.FileName,
                    FileName = Path.GetFileName(dialog.FilePath),
                    Data = File.ReadAllBytes(dialog.FilePath),
                };
                // AttachDocumentList is a read-only view of the live list, so handlers see the
                // documents before this one is added, but the same view shows later adds and
                // deletes.
                var args = new AttachDocumentEventArgs(SendItemType, new[] { document }, AttachDocumentList);
                DocumentAdding?.Invoke(this, args);
                if (args.Cancel)
                {
                    return;
                }
                m_AttachDocumentList.Add(document);
                // Tag holds the same instance that was added to m_AttachDocumentList, which is
                // what lets the delete handler map list rows back to documents.
                ListAttachDocument.Items.Add(new ListViewItem(new[] { document.DocumentName, document.FileName }) { Tag = document });
            }
        }

        private void ButtonDeleteDocument_Click(object sender, EventArgs e)
        {
            // The selection is copied first because removing rows below would change SelectedItems
            // while it is enumerated.
            var targets = ListAttachDocument.SelectedItems.Cast<ListViewItem>().ToList();
            if (targets.Count == 0)
            {
                return;
            }
            var args = new AttachDocumentEventArgs(SendItemType, targets.ConvertAll(item => (BEDenshiShinseiAttachDocument)item.Tag), AttachDocumentList);
            DocumentDeleting?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            // Documents leave the list and the view only after no DocumentDeleting handler
            // cancelled, so both stay in step.
            targets.ForEach(item =>
            {
                m_AttachDocumentList.Remove((BEDenshiShinseiAttachDocument)item.Tag);
                ListAttachDocument.Items.Remove(item);
            });
        }

        private void ListAttachDocument_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Delete stays enabled only while rows are selected; it starts disabled.
            ButtonDeleteDocument.Enabled = ListAttachDocument.SelectedItems.Count > 0;
        }

        private void InitializeComponent()
        {
            TextBiko = new TormetoLabeledTextBox();
            CheckNotifiedByPaper = new TormetoCheckBox();
            TextRemitterNameKana = new TormetoLabeledTextBox();
            GroupAttachDocument = new TormetoGroupBox();
            ListAttachDocument = new ListView();
            ButtonAddDocument = new Button();
            ButtonDeleteDocument = new Button();
            CheckAttachDocumentMail = new TormetoCheckBox();
            GroupAttachDocument.SuspendLayout();
            SuspendLayout();
            // 
            // TextBiko
            // 
            TextBiko.LabelText = "備考(&B)";
            TextBiko.Location = new Point(6, 8);
            TextBiko.MaxLabelLength = 16;
            TextBiko.MaxLength = 75;
            TextBiko.Name = "TextBiko";
            TextBiko.Size = new Size(500, 20);
            TextBiko.TabIndex = 0;
            TextBiko.AccessibleDescription = "全角75文字以内で入力してください。";
            // 
            // CheckNotifiedByPaper
            // 
            CheckNotifiedByPaper.Location = new Point(6, 34);
            CheckNotifiedByPaper.Name = "CheckNotifiedByPaper";
            CheckNotifiedByPaper.Size = new Size(300, 20);
            CheckNotifiedByPaper.TabIndex = 1;
            CheckNotifiedByPaper.Text = "紙で届出済み(&P)";
            // 
            // TextRemitterNameKana
            // 
            TextRemitterNameKana.LabelText = "振込者氏名カナ(&K)";
            TextRemitterNameKana.Location = new Point(6, 60);
            TextRemitterNameKana.MaxLabelLength = 16;
            TextRemitterNameKana.MaxLength = 40;
            TextRemitterNameKana.Name = "TextRemitterNameKana";
            TextRemitterNameKana.Size = new Size(400, 20);
            TextRemitterNameKana.TabIndex = 2;
            TextRemitterNameKana.AccessibleDescription = "全角カナで入力してください。";
            // 
            // GroupAttachDocument
            // 
            GroupAttachDocument.Controls.Add(ListAttachDocument);
            GroupAttachDocument.Controls.Add(ButtonAddDocument);
            GroupAttachDocument.Controls.Add(ButtonDeleteDocument);
            GroupAttachDocument.Controls.Add(CheckAttachDocumentMail);
            GroupAttachDocument.Location = new Point(6, 88);
            GroupAttachDocument.Name = "GroupAttachDocument";
            GroupAttachDocument.Size = new Size(500, 220);
            GroupAttachDocument.TabIndex = 3;
            GroupAttachDocument.Text = "添付書類";
            // 
            // ButtonAddDocument
            // 
            ButtonAddDocument.Location = new Point(8, 18);
            ButtonAddDocument.Name = "ButtonAddDocument";
            ButtonAddDocument.Size = new Size(75, 23);
            ButtonAddDocument.TabIndex = 0;
            ButtonAddDocument.Text = "追加(&A)...";
            ButtonAddDocument.Click += ButtonAddDocument_Click;
            // 
            // ButtonDeleteDocument
            // 
            ButtonDeleteDocument.Enabled = false;
            ButtonDeleteDocument.Location = new Point(88, 18);
            ButtonDeleteDocument.Name = "ButtonDeleteDocument";
            ButtonDeleteDocument.Size = new Size(75, 23);
            ButtonDeleteDocument.TabIndex = 1;
            ButtonDeleteDocument.Text = "削除(&D)";
            ButtonDeleteDocument.Click += ButtonDeleteDocument_Click;
            // 
            // CheckAttachDocumentMail
            // 
            CheckAttachDocumentMail.Location = new Point(180, 20);
            CheckAttachDocumentMail.Name = "CheckAttachDocumentMail";
            CheckAttachDocumentMail.Size = new Size(300, 20);
            CheckAttachDocumentMail.TabIndex = 2;
            CheckAttachDocumentMail.Text = "ほかの添付書類を郵送する(&M)";
            // 
            // ListAttachDocument
            // 
            ListAttachDocument.Columns.Add("書類名", 240);
            ListAttachDocument.Columns.Add("ファイル名", 240);
            ListAttachDocument.FullRowSelect = true;
            ListAttachDocument.HideSelection = false;
            ListAttachDocument.Location = new Point(8, 48);
            ListAttachDocument.Name = "ListAttachDocument";
            ListAttachDocument.Size = new Size(484, 164);
            ListAttachDocument.TabIndex = 3;
            ListAttachDocument.View = View.Details;
            ListAttachDocument.SelectedIndexChanged += ListAttachDocument_SelectedIndexChanged;
            // 
            // DenshiShinseiSendTabItem
            // 
            AutoScroll = true;
            Controls.Add(TextBiko);
            Controls.Add(CheckNotifiedByPaper);
            Controls.Add(TextRemitterNameKana);
            Controls.Add(GroupAttachDocument);
            Name = "DenshiShinseiSendTabItem";
            Size = new Size(526, 333);
            GroupAttachDocument.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
