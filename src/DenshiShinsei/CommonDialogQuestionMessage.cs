using System;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>質問ダイアログの文言の組み立てを行います。</summary>
    internal static class CommonDialogQuestionMessage
    {
        /// <summary>e-Gov電子申請システムの送信先ダイアログの文言の組み立て</summary>
        public static readonly String EGovConfirmTransfer = 
            "データをe-Gov電子申請システムへ直接送信します。"  + Environment.NewLine +
            "よろしいですか？";

        /// <summary>マイナポータル送信先ダイアログの文言の組み立て</summary>
        public static readonly String MynaConfirmTransfer =
            "データをマイナポータルへ直接送信します。" + Environment.NewLine +
            "よろしいですか？";
    }

}
