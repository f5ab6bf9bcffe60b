using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Gov の電子申請のコントローラーです。送信画面の表示と、送信した申請の照会（送信一覧、状況、公文書、コメント）を行います。
    /// </summary>
    public class EGovController : IDenshiShinseiController
    {
        private readonly ClientProcessInfo m_ClientInfo;
        private EGovClientSession m_Session;

        /// <summary>
        /// コントローラーを作成します。
        /// </summary>
        public EGovController(ClientProcessInfo clientInfo)
        {
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException(nameof(clientInfo));
        }

        /// <summary>
        /// 照会のセッション（初めて使うときに作成します）
        /// </summary>
        private EGovClientSession Session
        {
            // Created on first use, so a controller used only for Send never builds a session;
            // every query then reuses the same session and its access key.
            get { return m_Session ?? (m_Session = new EGovClientSession(m_ClientInfo)); }
        }

        /// <summary>
        /// 電子申請(e-Gov)の送信画面を表示して、届書を送信します。
        /// </summary>
        public DenshiShinseiResult Send(IWin32Window owner, DenshiShinseiSendCondition condition, DenshiShinseiInfo denshiShinseiInfo, List<BECommonDataArea> dataAreaList)
        {
            // This changes the caller's info object, and it must happen before the form is built
            // from it so the form sees the e-Gov send type.
            denshiShinseiInfo.DenshiShinseiSendType = DenshiShinseiSendType.EGov;
            using (var form = dataAreaList == null
                ? new DenshiShinseiSendForm(m_ClientInfo, condition, denshiShinseiInfo)
                : new DenshiShinseiSendForm(m_ClientInfo, dataAreaList, condition, denshiShinseiInfo))
            {
                var dialogResult = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
                return new DenshiShinseiResult
                {
                    Succeeded = dialogResult == DialogResult.OK,
                    FdNumCount = form.FdNumCount,
                };
            }
        }

        /// <summary>
        /// e-Gov にログインしていなければ、利用者認証をします。
        /// </summary>
        /// <returns>ログインしていれば true</returns>
        private bool EnsureLogin(IWin32Window owner)
        {
            // A non-null access key means an earlier login in this session succeeded, so no second
            // login is attempted.
            if (Session.AccessKey != null)
            {
                return true;
            }
            // The user ID is registered only when none is stored and the proxy is not in demo
            // mode; a cancelled registration ends the login. In demo mode login goes ahead even
            // with an empty user ID.
            if (string.IsNullOrEmpty(Session.UserId) && !Session.Proxy.IsDemoMode && !Session.RegistUserId(owner))
            {
                return false;
            }
            return Session.Login(owner, false);
        }

        /// <summary>
        /// 送信した申請の一覧を取得します。
        /// </summary>
        public BusinessEntityResult<List<BEEGovSendItem>> FindSendItemList(IWin32Window owner, BEEGovSendItemCondition condition)
        {
            if (!EnsureLogin(owner))
            {
                return new BusinessEntityResult<List<BEEGovSendItem>> { Status = BusinessStatus.OperationCancel };
            }
            // The access key is read inside the lambda, after EnsureLogin has set it.
            var result = Session.Run(owner, "送信した申請の一覧を取得しています。", () => Session.Proxy.FindSendItemListAsync(Session.AccessKey, condition));
            ShowError(owner, result);
            return result;
        }

        /// <summary>
        /// 送信番号の申請の状況を取得します。一部の申請が失敗していれば、エラーファイルの場所を表示します。
        /// </summary>
        public BusinessEntityWithMessageResult<List<BEEGovApplyItem>> FindApplyItemList(IWin32Window owner, string sendNumber, SendItemType sendItemType)
        {
            if (!EnsureLogin(owner))
            {
                return new BusinessEntityWithMessageResult<List<BEEGovApplyItem>> { Status = BusinessStatus.OperationCancel };
            }
            var result = Session.Run(owner, "申請の状況を取得しています。", () => Session.Proxy.FindApplyItemListAsync(Session.AccessKey, sendNumber, sendItemType));
            ShowError(owner, result);
            // A non-empty message on success is informational, such as where the error file is;
            // failures were already shown by ShowError.
            if (result.Status == BusinessStatus.Success && !string.IsNullOrEmpty(result.Message))
            {
                TormetoMessageBox.ShowInformation(owner, result.Message, m_ClientInfo.Caption);
            }
            return result;
        }

        /// <summary>
        /// 申請の公文書を保存先フォルダにダウンロードし、受領を通知します。
        /// </summary>
        public EGovOfficialDocumentEntitiesResult DownloadOfficialDocuments(IWin32Window owner, BEEGovApplyItem applyItem)
        {
            // Target2 is created up front so callers always get a list: empty on cancel, on error
            // or when there are no documents.
            var result = new EGovOfficialDocumentEntitiesResult { Target = applyItem, Target2 = new List<EGovOfficialDocumentEntityResult>() };
            if (!EnsureLogin(owner))
            {
                result.Status = BusinessStatus.OperationCancel;
                return result;
            }
            var headerResult = Session.Run(owner, "公文書の一覧を取得しています。", () => Session.Proxy.FindOfficialDocumentHeaderListAsync(Session.AccessKey, applyItem.ArriveID));
            if (headerResult.Status != BusinessStatus.Success)
            {
                ShowError(owner, headerResult);
                result.SetErrorInfo(headerResult.ErrorCode, headerResult.ErrorMessage);
                return result;
            }
            // With no headers the method returns success without showing the folder dialog.
            if (headerResult.Target.Count == 0)
            {
                return result;
            }
            // If any header still has a default DownloadDate, the dialog opens as Exist; otherwise
            // as Target.
            var dialogType = headerResult.Target.Any(header => header.DownloadDate == default(DateTime)) ? ArchiveDownloadDialogType.Exist : ArchiveDownloadDialogType.Target;
            string folderPath;
            using (var dialog = new ArchiveDownloadDialog(m_ClientInfo, dialogType))
            {
                // The dialog is disposed at the end of this block, so FolderPath is captured here.
                result.IsDialogResultOK = dialog.ShowDialog(owner) == DialogResult.OK;
                folderPath = dialog.FolderPath;
            }
            if (!result.IsDialogResultOK)
            {
                return result;
            }
            foreach (var header in headerResult.Target)
            {
                // The entry is added before any server call, so a document that fails still leaves
                // a row with its error and the loop moves on.
                var entityResult = new EGovOfficialDocumentEntityResult { ArriveID = header.ArriveID, DocTitle = header.DocTitle };
                result.Target2.Add(entityResult);
                // Expired documents are not requested; the entry keeps the header with no body.
                if (header.ExpiredDateFlag == ExpiredDateFlag.Expired)
                {
                    entityResult.Target = new BEEGovOfficialDocument(header, null);
                    entityResult.SetErrorInfo(string.Empty, "公文書の取得期限を過ぎています。");
                    continue;
                }
                var bodyResult = Session.Run(owner, "公文書を取得しています。", () => Session.Proxy.GetOfficialDocumentAsync(Session.AccessKey, header.ArriveID, header.NoticeSubID));
                if (bodyResult.Status != BusinessStatus.Success)
                {
                    entityResult.Target = new BEEGovOfficialDocument(header, null);
                    entityResult.SetErrorInfo(bodyResult.ErrorCode, bodyResult.ErrorMessage);
                    continue;
                }
                var document = new BEEGovOfficialDocument(header, bodyResult.Target);
                var directory = Path.Combine(folderPath, document.FolderName);
                Directory.CreateDirectory(directory);
                // The file is written before receipt is notified, so a failed write throws before
                // the server is told. An existing file of the same name is overwritten.
                File.WriteAllBytes(Path.Combine(directory, document.FileName), document.FileData);
                var completeResult = Session.Run(owner, "公文書の受領を通知しています。", () => Session.Proxy.CompleteOfficialDocumentAsync(Session.AccessKey, header.ArriveID, header.NoticeSubID));
                // If the notice fails, the file stays on disk and IsDownloaded stays false, but
                // Target still holds the document.
                if (completeResult.Status != BusinessStatus.Success)
                {
                    entityResult.SetErrorInfo(completeResult.ErrorCode, completeResult.ErrorMessage);
                }
                else
                {
                    document.DownloadDate = completeResult.BusinessValue;
                    entityResult.IsDownloaded = true;
                }
                entityResult.Target = document;
            }
            return result;
        }

        /// <summary>
        /// 申請のコメントを取得し、既読を通知します。
        /// </summary>
        public List<EGovCommentEntityResult> GetComments(IWin32Window owner, BEEGovApplyItem applyItem)
        {
            var list = new List<EGovCommentEntityResult>();
            // Without a login an empty list is returned, the same as when there are no comments.
            if (!EnsureLogin(owner))
            {
                return list;
            }
            var headerResult = Session.Run(owner, "コメントの一覧を取得しています。", () => Session.Proxy.FindCommentHeaderListAsync(Session.AccessKey, applyItem.ArriveID));
            // A failed header list is shown here; a failure for a single comment is only recorded
            // on its entry.
            if (headerResult.Status != BusinessStatus.Success)
            {
                ShowError(owner, headerResult);
                return list;
            }
            foreach (var header in headerResult.Target)
            {
                var entityResult = new EGovCommentEntityResult { ArriveID = header.ArriveID, DocTitle = header.DocTitle };
                list.Add(entityResult);
                var bodyResult = Session.Run(owner, "コメントを取得しています。", () => Session.Proxy.GetCommentAsync(Session.AccessKey, header.ArriveID, header.NoticeSubID));
                if (bodyResult.Status != BusinessStatus.Success)
                {
                    entityResult.SetErrorInfo(bodyResult.ErrorCode, bodyResult.ErrorMessage);
                    continue;
                }
                // Target is set before the read notice, so a comment whose notice fails still
                // carries its body along with the error.
                entityResult.Target = new BEEGovComment(header, bodyResult.Target);
                var completeResult = Session.Run(owner, "コメントの既読を通知しています。", () => Session.Proxy.CompleteCommentAsync(Session.AccessKey, header.ArriveID, header.NoticeSubID));
                if (completeResult.Status != BusinessStatus.Success)
                {
                    entityResult.SetErrorInfo(completeResult.ErrorCode, completeResult.ErrorMessage);
                }
            }
            return list;
        }

        /// <summary>
        /// Shows nothing on success, so it can be called after every Run.
        /// </summary>
        private void ShowError(IWin32Window owner, BusinessResult result)
        {
            if (result.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(owner, result.ErrorMessage, m_ClientInfo.Caption);
            }
        }

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        public void Dispose()
        {
        }
    }
}
