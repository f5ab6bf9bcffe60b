// Stand-in for the message boxes and the conflicted-clients dialog of the maker's UI libraries (TORMETO.UITools) and
// the help-linked message box of TORMETO.Pay.ClCommon: real Windows Forms message boxes and a real dialog with a list.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.UITools
{
    /// <summary>定型のメッセージボックス。</summary>
    public static partial class TormetoMessageBox
    {
        public static void ShowExclamation(IWin32Window owner, string message, string caption)
        {
            MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>はい／いいえを問います。defaultYes が false なら「いいえ」が既定です。</summary>
        public static bool ShowQuestion(IWin32Window owner, string message, string caption, bool defaultYes)
        {
            return MessageBox.Show(owner, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                defaultYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }
    }

    /// <summary>業務エラー（エラーコード付き）のメッセージボックス。</summary>
    public static partial class TormetoBusinessErrorBox
    {
        public static void Show(IWin32Window owner, BusinessResult result, string caption)
        {
            MessageBox.Show(owner, result.ErrorMessage + "\n\n(" + result.ErrorCode + ")", caption, MessageBoxButtons.OK,
                result.ErrorLevel == BusinessErrorLevel.Error ? MessageBoxIcon.Error : MessageBoxIcon.Exclamation);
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
        }
    }
}

namespace TORMETO.Pay.ClCommon
{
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
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }
}
