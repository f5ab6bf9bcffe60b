using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナポータルの電子申請のコントローラーです。送信画面の表示と、送信した申請の照会（申請の一覧、処理手続、メッセージ、公文書）を行います。
    /// </summary>
    public class MynaController : IDenshiShinseiController
    {
        private readonly ClientProcessInfo m_ClientInfo;
        private readonly BEKaisha m_Kaisha;
        /// <summary>
        /// Created only by the Session property. Send does not use it.
        /// </summary>
        private MynaClientSession m_Session;

        /// <summary>
        /// コントローラーを作成します。
        /// </summary>
        public MynaController(ClientProcessInfo clientInfo, BEKaisha kaisha)
        {
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException(nameof(clientInfo));
            m_Kaisha = kaisha ?? throw new ArgumentNullException(nameof(kaisha));
        }

        /// <summary>
        /// 照会でログインするときに送る申請者の情報（電話番号とメールアドレス）
        /// </summary>
        public BEDenshiShinsei DenshiShinsei { get; set; }

        /// <summary>
        /// 照会のセッション（初めて使うときに作成します）
        /// </summary>
        private MynaClientSession Session
        {
            // One session per controller, so the access key from one login is reused by every
            // later query.
            get { return m_Session ?? (m_Session = new MynaClientSession(m_ClientInfo, m_Kaisha)); }
        }

        /// <summary>
        /// 電子申請(ﾏｲﾅﾎﾟｰﾀﾙ)の送信画面を表示して、届書を送信します。
        /// </summary>
        public DenshiShinseiResult Send(IWin32Window owner, DenshiShinseiSendCondition condition, DenshiShinseiInfo denshiShinseiInfo, List<BECommonDataArea> dataAreaList)
        {
            // The caller's object is changed. The send type is always set to Myna, and Kaisha is
            // filled in only when it is null.
            denshiShinseiInfo.DenshiShinseiSendType = DenshiShinseiSendType.Myna;
            denshiShinseiInfo.Kaisha = denshiShinseiInfo.Kaisha ?? m_Kaisha;
            // A null dataAreaList selects the constructor that takes no data areas.
            using (var form = dataAreaList == null
                ? new DenshiShinseiSendForm(m_ClientInfo, condition, denshiShinseiInfo)
                : new DenshiShinseiSendForm(m_ClientInfo, dataAreaList, condition, denshiShinseiInfo))
            {
                // A null owner shows the form without a parent window.
                var dialogResult = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
                return new DenshiShinseiResult
                {
                    Succeeded = dialogResult == DialogResult.OK,
                    FdNumCount = form.FdNumCount,
                };
            }
        }

        /// <summary>
        /// マイナポータルにログインしていなければ、ログインします。
        /// </summary>
        /// <returns>ログインしていれば true</returns>
        private bool EnsureLogin(IWin32Window owner)
        {
            // Login runs only when no access key exists. DenshiShinsei must be set first, because
            // a certificate login reads its phone number and mail address.
            return Session.Proxy.IsAccessKeyAvailable || Session.Login(owner, DenshiShinsei);
        }

        /// <summary>
        /// 送信した申請の一覧を取得します。
        /// </summary>
        public BusinessEntityResult<List<BEMynaApply>> FindApplyList(IWin32Window owner, BEMynaApplyCondition condition)
        {
            if (!EnsureLogin(owner))
            {
                // No message here. Login has already shown any error, and declining is a cancel.
                return new BusinessEntityResult<List<BEMynaApply>> { Status = BusinessStatus.OperationCancel };
            }
            var result = Session.Run(owner, "送信した申請の一覧を取得しています。", () => Session.Proxy.FindApplyListAsync(condition));
            ShowError(owner, result);
            return result;
        }

        /// <summary>
        /// 申請の処理手続の一覧（ステータスとメッセージ）を取得します。
        /// </summary>
        public BusinessEntityResult<List<BEMynaProcedure>> FindProcedureList(IWin32Window owner, string referenceNumber)
        {
            if (!EnsureLogin(owner))
            {
                return new BusinessEntityResult<List<BEMynaProcedure>> { Status = BusinessStatus.OperationCancel };
            }
            var result = Session.Run(owner, "申請の状況を取得しています。", () => Session.Proxy.FindProcedureListAsync(referenceNumber));
            ShowError(owner, result);
            return result;
        }

        /// <summary>
        /// メッセージの詳細を取得します。
        /// </summary>
        public BusinessEntityResult<BEMynaMessage> GetMessage(IWin32Window owner, string messageId)
        {
            if (!EnsureLogin(owner))
            {
                return new BusinessEntityResult<BEMynaMessage> { Status = BusinessStatus.OperationCancel };
            }
            var result = Session.Run(owner, "メッセージを取得しています。", () => Session.Proxy.GetMessageAsync(messageId));
            ShowError(owner, result);
            return result;
        }

        /// <summary>
        /// 公文書を取得して、保存先フォルダに保存します。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="documentId">公文書関連ID</param>
        /// <returns>保存した公文書（保存先を指定しなかったときは取り消し）</returns>
        public BusinessEntityResult<List<BEMynaOfficialDocument>> DownloadOfficialDocuments(IWin32Window owner, string documentId)
        {
            if (!EnsureLogin(owner))
            {
                return new BusinessEntityResult<List<BEMynaOfficialDocument>> { Status = BusinessStatus.OperationCancel };
            }
            var result = Session.Run(owner, "公文書を取得しています。", () => Session.Proxy.FindOfficialDocumentAsync(documentId));
            // An empty document list returns Success with no dialog and no message, because
            // ShowError shows nothing on Success.
            if (result.Status != BusinessStatus.Success || result.Target.Count == 0)
            {
                ShowError(owner, result);
                return result;
            }
            using (var dialog = new ArchiveDownloadDialog(m_ClientInfo, ArchiveDownloadDialogType.Target))
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                {
                    // The documents were fetched, but nothing is written and the result becomes a
                    // cancel.
                    result.Status = BusinessStatus.OperationCancel;
                    return result;
                }
                // Each document is written under its FileName in the chosen folder.
                // File.WriteAllBytes overwrites a file of the same name, and write exceptions
                // reach the caller.
                result.Target.ForEach(document => File.WriteAllBytes(Path.Combine(dialog.FolderPath, document.FileName), document.FileData));
            }
            return result;
        }

        private void ShowError(IWin32Window owner, BusinessResult result)
        {
            if (result.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(owner, result.ErrorMessage, m_ClientInfo.Caption);
            }
        }

        /// <summary>
        /// リソースを解放します（ログアウトします）。
        /// </summary>
        public void Dispose()
        {
            // Logs out only if a query created the session. A controller used only for Send has
            // nothing to clear.
            m_Session?.Logout();
        }
    }
}
