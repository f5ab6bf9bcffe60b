// Stand-in for TORMETO.Pay.ClCommon.PayDetailMessageBox: a message with a detail text (the staff the data sync left
// out and why). It is recorded like the other message boxes (stubs/UITools/MessageBoxes.cs) and shown when the host asks.
using System;
using System.Windows.Forms;
using TORMETO.UITools;

namespace TORMETO.Pay.ClCommon
{
    /// <summary>詳細つきのメッセージボックス。</summary>
    public static partial class PayDetailMessageBox
    {
        /// <summary>メッセージと詳細を表示します。</summary>
        public static DialogResult Show(IWin32Window owner, string message, string detail, string caption)
        {
            return MessageBoxRecord.Show(owner, message + Environment.NewLine + detail, caption, ShownMessageKind.Exclamation);
        }
    }
}
