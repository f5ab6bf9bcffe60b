// Stand-in for the message boxes of the maker's UI library TORMETO.UITools (TormetoMessageBox, TormetoBusinessErrorBox).
// Every box is recorded (MessageBoxRecord.Shown) with its kind, caption and text; it is shown as a real dialog only
// when the host says so (MessageBoxRecord.ShowDialogs), so that runs and tests never wait on a window.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.UITools
{
    /// <summary>メッセージボックスの種類。</summary>
    public enum ShownMessageKind
    {
        Exclamation,
        Information,
        Error,
        Question,
    }

    /// <summary>表示されたメッセージボックス。</summary>
    public partial class ShownMessageEventArgs : EventArgs
    {
        public ShownMessageEventArgs(ShownMessageKind kind, string caption, string text)
        {
            Kind = kind;
            Caption = caption;
            Text = text;
        }

        public ShownMessageKind Kind { get; }
        public string Caption { get; }
        public string Text { get; }
    }

    /// <summary>メッセージボックスの記録と、実際に表示するかどうかの切り替え。</summary>
    public static partial class MessageBoxRecord
    {
        /// <summary>真のとき、記録に加えて実際のダイアログを表示します（ホストが設定します）。</summary>
        public static bool ShowDialogs { get; set; }

        /// <summary>メッセージボックスが表示されるときに発生します。</summary>
        public static event EventHandler<ShownMessageEventArgs> Shown;

        /// <summary>表示を記録します。</summary>
        internal static void Record(string text, string caption, ShownMessageKind kind)
        {
            Shown?.Invoke(null, new ShownMessageEventArgs(kind, caption, text));
        }

        internal static DialogResult Show(IWin32Window owner, string text, string caption, ShownMessageKind kind)
        {
            Record(text, caption, kind);
            if (!ShowDialogs)
            {
                return DialogResult.OK;
            }
            var icon = kind == ShownMessageKind.Error ? MessageBoxIcon.Error
                : kind == ShownMessageKind.Exclamation ? MessageBoxIcon.Exclamation : MessageBoxIcon.Information;
            return MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, icon);
        }
    }

    /// <summary>メッセージボックス。</summary>
    public partial class TormetoMessageBox
    {
        public static DialogResult ShowExclamation(IWin32Window owner, string text, string caption)
        {
            return MessageBoxRecord.Show(owner, text, caption, ShownMessageKind.Exclamation);
        }

        public static DialogResult ShowInformation(IWin32Window owner, string text, string caption)
        {
            return MessageBoxRecord.Show(owner, text, caption, ShownMessageKind.Information);
        }
    }

    /// <summary>業務処理の結果のエラーを表示するメッセージボックス。</summary>
    public static partial class TormetoBusinessErrorBox
    {
        /// <summary>結果とその内部結果のメッセージ、エラーコードを表示します。</summary>
        public static DialogResult Show(IWin32Window owner, BusinessResult result, string caption)
        {
            var lines = new List<string>();
            for (var r = result; r != null; r = r.InnerResult)
            {
                if (!string.IsNullOrEmpty(r.ErrorMessage))
                {
                    lines.Add(r.ErrorMessage);
                }
            }
            if (!string.IsNullOrEmpty(result.ErrorCode))
            {
                lines.Add("エラーコード: " + result.ErrorCode);
            }
            return MessageBoxRecord.Show(owner, string.Join(Environment.NewLine, lines), caption, ShownMessageKind.Error);
        }
    }
}
