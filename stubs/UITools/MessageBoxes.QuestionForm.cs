// Stand-in for more of the maker's UI library TORMETO.UITools: the question form of TormetoMessageBox (an instance
// with text, caption and an optional "don't show again" check box), recorded like the other boxes
// (stubs/UITools/MessageBoxes.cs) and answered by the user: the answers the host queued (MessageBoxRecord.Answer),
// or a real dialog when the host asks for dialogs. Also TormetoBusinessErrorBox without a caption, the printer
// settings entity and WakeupAndForeground.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.UITools
{
    public static partial class MessageBoxRecord
    {
        private static readonly Queue<(bool Yes, bool OptionChecked)> s_Answers = new Queue<(bool, bool)>();

        /// <summary>次の問い合わせへの利用者の答え（「はい」か、オプションをチェックするか）を積みます（ホストが設定します）。</summary>
        public static void Answer(bool yes, bool optionChecked = false)
        {
            lock (s_Answers)
            {
                s_Answers.Enqueue((yes, optionChecked));
            }
        }

        /// <summary>問い合わせを記録し、答えを返します。積まれた答えがなければ「いいえ」です。</summary>
        internal static bool Ask(IWin32Window owner, string text, string caption, ref bool optionChecked)
        {
            Shown?.Invoke(null, new ShownMessageEventArgs(ShownMessageKind.Question, caption, text));
            if (ShowDialogs)
            {
                return MessageBox.Show(owner, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            }
            if (ThreadAnswer != null)
            {
                return ThreadAnswer(text);
            }
            lock (s_Answers)
            {
                if (s_Answers.Count == 0)
                {
                    return false;
                }
                var answer = s_Answers.Dequeue();
                optionChecked = answer.OptionChecked;
                return answer.Yes;
            }
        }
    }

    public partial class TormetoMessageBox
    {
        private readonly IWin32Window m_Owner;

        public TormetoMessageBox(IWin32Window owner)
        {
            m_Owner = owner;
        }

        public string Text { get; set; }
        public string Caption { get; set; }
        /// <summary>オプションのチェック状態。</summary>
        public bool OptionChecked { get; set; }
        /// <summary>オプションの文言（空ならオプションを表示しません）。</summary>
        public string OptionMessage { get; set; }

        /// <summary>「はい」「いいえ」で問い合わせます。</summary>
        /// <param name="defaultYes">「はい」を既定のボタンにするかどうか。</param>
        public bool ShowQuestion(bool defaultYes)
        {
            bool optionChecked = OptionChecked;
            bool yes = MessageBoxRecord.Ask(m_Owner, Text, Caption, ref optionChecked);
            if (!string.IsNullOrEmpty(OptionMessage))
            {
                OptionChecked = optionChecked;
            }
            return yes;
        }
    }

    public static partial class TormetoBusinessErrorBox
    {
        /// <summary>結果のエラーを表題なしで表示します。</summary>
        public static DialogResult Show(IWin32Window owner, BusinessResult result)
        {
            return Show(owner, result, string.Empty);
        }
    }

    /// <summary>プリンタの設定。</summary>
    [Serializable]
    public partial class BEPrinterSettings
    {
        public string PrinterName { get; set; }
    }

    public static partial class FormExtensions
    {
        /// <summary>最小化を戻して前面に出します。</summary>
        public static void WakeupAndForeground(this Form form)
        {
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }
            form.Activate();
        }
    }
}
