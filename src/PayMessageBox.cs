using System.Windows.Forms;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 給与システムで共通のメッセージボックスを表示します。
    /// </summary>
    public static class PayMessageBox
    {
        /// <summary>
        /// 確認メッセージを表示します。
        /// </summary>
        /// <param name="owner">親ウィンドウインスタンス。</param>
        /// <param name="text">メッセージ。</param>
        /// <param name="caption">処理名。</param>
        /// <param name="showOption">確認オプションを表示するかどうか。</param>
        /// <param name="continueToConfirm">以降も確認を続けるかどうか。</param>
        /// <returns>操作続行ならtrue。</returns>
        public static bool ShowConfirm(IWin32Window owner, string text, string caption, bool showOption, ref bool continueToConfirm)
        {
            var messageBox = new TormetoMessageBox(owner);
            messageBox.Text = text;
            messageBox.Caption = caption;
            if (showOption)
            {
                // The checkbox means "do not show again", the inverse of continueToConfirm, so the
                // value is negated on the way in and on the way out.
                messageBox.OptionChecked = !continueToConfirm;
                messageBox.OptionMessage = "以後、このメッセージを表示しない。(&A)";
            }
            var result = messageBox.ShowQuestion(true);
            // When the option is hidden, continueToConfirm keeps the caller's value.
            if (showOption)
            {
                continueToConfirm = !messageBox.OptionChecked;
            }

            return result;
        }
    }
}
