// Stand-in for the message boxes and the conflicted-clients dialog of the maker's UI libraries (TORMETO.UITools) and
// the help-linked message box of TORMETO.Pay.ClCommon: real Windows Forms message boxes and a real dialog with a list.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.UITools
{
    public partial class TormetoMessageBox
    {
        /// <summary>はい／いいえを問います。defaultYes が false なら「いいえ」が既定です。</summary>
        public static bool ShowQuestion(IWin32Window owner, string message, string caption, bool defaultYes)
        {
            bool optionChecked = false;
            return MessageBoxRecord.Ask(owner, message, caption, ref optionChecked);
        }
    }

    /// <summary>排他制御で競合しているクライアントの一覧を示すダイアログ。</summary>
    public partial class ConflictedClientsDialog : Form
    {
        public ConflictedClientsDialog(List<BEExclusiveProcess> conflictedClients)
            : this(conflictedClients, null)
        {
        }

        public ConflictedClientsDialog(List<BEExclusiveProcess> conflictedClients, ConflictedInformationMessage informationMessage)
        {
            Text = "実行中のプログラム";
            Size = new Size(640, 320);
            StartPosition = FormStartPosition.CenterParent;
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            list.Columns.Add("プログラム", 260);
            list.Columns.Add("ユーザー", 140);
            list.Columns.Add("コンピューター", 120);
            list.Columns.Add("データ領域", 100);
            foreach (var client in conflictedClients)
            {
                list.Items.Add(new ListViewItem(new[] { client.ProgramName, client.UserName ?? client.UserId, client.ComputerName, client.DataArea }));
            }
            var label = new Label
            {
                Dock = DockStyle.Top,
                Height = 40,
                Text = "次のプログラムが実行中のため、処理を開始できません。" + (informationMessage == null ? string.Empty : "\n" + informationMessage.Message),
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(list);
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
            m_Text = label.Text + "\n" + string.Join("\n", conflictedClients.ConvertAll(c => c.ProgramName + " " + (c.UserName ?? c.UserId)));
        }

        private readonly string m_Text;

        /// <summary>表示を記録します。ホストがダイアログを求めていなければ、そのまま閉じます。</summary>
        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            MessageBoxRecord.Record(m_Text, Text, ShownMessageKind.Exclamation);
            if (!MessageBoxRecord.ShowDialogs)
            {
                BeginInvoke(new System.Action(Close));
            }
        }
    }
}

namespace TORMETO.Pay.ClCommon
{
    using TORMETO.UITools;

    /// <summary>ヘルプへのリンクを添えたメッセージボックス。</summary>
    public static partial class PayHelpLinkedMessageBox
    {
        public static void ShowExclamation(IWin32Window owner, string message, string helpGuide, string linkText, string helpPath, string caption)
        {
            Show(owner, message, helpGuide, linkText, helpPath, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(IWin32Window owner, string message, string helpGuide, string linkText, string helpPath, string caption,
            MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            string text = message + "\n\n" + helpGuide + "\n" + linkText + " (" + helpPath + ")";
            if (buttons == MessageBoxButtons.YesNo)
            {
                bool optionChecked = false;
                return MessageBoxRecord.Ask(owner, text, caption, ref optionChecked) ? DialogResult.Yes : DialogResult.No;
            }
            return MessageBoxRecord.Show(owner, text, caption, icon == MessageBoxIcon.Error ? ShownMessageKind.Error : ShownMessageKind.Exclamation);
        }
    }
}
