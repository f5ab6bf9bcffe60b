using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイポータルインターフェース：マイナポータル連携APIへのログイン、申請、照会、電子証明書の更新を行います。
    /// </summary>
    internal class MynaProxy
    {
        /// <summary>申請参照番号を問い合わせる回数</summary>
        private const int RefNumberRetryCount = 60;

        /// <summary>申請参照番号を問い合わせる間隔（ミリ秒）</summary>
        private const int RefNumberRetryInterval = 500;

        /// <summary>マイナポータル連携API</summary>
        private readonly MynaApiTool m_MynaApiTool = new MynaApiTool();

        /// <summary>ログインで取得したアクセスキー</summary>
        private string m_AccessKey;

        /// <summary>
        /// アクセスキーの有無
        /// </summary>
        public virtual bool IsAccessKeyAvailable
        {
            // Logged in means a non-empty key. ClearAccessKey sets it to null.
            get { return !string.IsNullOrEmpty(m_AccessKey); }
        }

        /// <summary>
        /// 検証環境に接続中か
        /// </summary>
        public virtual bool IsTestMode
        {
            get { return m_MynaApiTool.Config.IsTestMode; }
        }

        /// <summary>
        /// デモモードか
        /// </summary>
        public virtual bool IsDemoMode
        {
            // The base proxy is never in demo mode. Only an override can return true.
            get { return false; }
        }

        /// <summary>
        /// 電子証明書でログインします。
        /// </summary>
        /// <param name="denshiShinsei">申請者の電話番号とメールアドレスを持つ電子申請の情報</param>
        /// <param name="cert">電子証明書</param>
        /// <returns>利用者ID（アカウントID）</returns>
        public virtual async Task<BusinessStringResult> LoginByECertAsync(BEDenshiShinsei denshiShinsei, X509Certificate2 cert)
        {
            var result = new BusinessStringResult();
            // Cleared first, so a failed login always leaves the proxy logged out.
            ClearAccessKey();

            // Two steps: provider authentication returns an access key, and the user step
            // authenticates the certificate with that key.
            var providerResult = await ExecuteCoreAsync<MynaLoginResult>(m_MynaApiTool.AuthenticateProviderAsync(MynaLoginType.EGov, null, null)).ConfigureAwait(false);
            if (providerResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(providerResult.ErrorCode, providerResult.ErrorMessage);
                return result;
            }

            var userResult = await ExecuteCoreAsync<MynaLoginResult>(m_MynaApiTool.AuthenticateUserByECertAsync(providerResult.Target.Result.AccessKey,
                denshiShinsei.ShinseiTel, denshiShinsei.ShinseiMailAddress, cert)).ConfigureAwait(false);
            if (userResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(userResult.ErrorCode, userResult.ErrorMessage);
                return result;
            }

            // If the user step returns no key, the provider key is kept.
            m_AccessKey = userResult.Target.Result.AccessKey ?? providerResult.Target.Result.AccessKey;
            // The account ID is returned to the session, which saves it.
            result.BusinessValue = userResult.Target.Result.AccountId;
            return result;
        }

        /// <summary>
        /// gBizIDでログインします。ブラウザで認証した結果をローカルの待ち受けで受け取ります。
        /// </summary>
        /// <param name="denshiShinsei">電子申請の情報</param>
        /// <param name="corporateNumber">法人番号</param>
        /// <param name="cancellationToken">キャンセルの通知</param>
        public virtual async Task<BusinessResult> LoginByGBizIdAsync(BEDenshiShinsei denshiShinsei, string corporateNumber, CancellationToken cancellationToken)
        {
            var result = new BusinessResult();
            ClearAccessKey();

            // The listener is started before provider authentication, so the redirect URL sent to
            // the provider is already reachable when the browser returns.
            var listener = new HttpListener();
            try
            {
                var redirectUrl = "http://127.0.0.1:" + GetFreePort() + "/";
                listener.Prefixes.Add(redirectUrl);
                listener.Start();

                var providerResult = await ExecuteCoreAsync<MynaLoginResult>(m_MynaApiTool.AuthenticateProviderAsync(MynaLoginType.GBizId, corporateNumber, redirectUrl)).ConfigureAwait(false);
                if (providerResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(providerResult.ErrorCode, providerResult.ErrorMessage);
                    return result;
                }

                // Waits for the browser redirect on the listener and returns its query parameters.
                // The token can end the wait.
                var responseQueryParams = await m_MynaApiTool.AuthenticateUserByGBizIdAsync(providerResult.Target.Result.AccessKey, listener, cancellationToken).ConfigureAwait(false);
                // A non-empty error_code means failure. access_key is read only when error_code is
                // empty.
                var errorCode = responseQueryParams["error_code"];
                if (!string.IsNullOrEmpty(errorCode))
                {
                    result.SetErrorInfo(errorCode, "gBizIDで認証できませんでした。" + MynaErrorInfo.GetAdditionalMessage(errorCode));
                    return result;
                }

                // If access_key is missing, the result is still Success, but IsAccessKeyAvailable
                // stays false.
                m_AccessKey = responseQueryParams["access_key"];
                return result;
            }
            finally
            {
                // Closed on every path, including errors from the browser wait.
                listener.Close();
            }
        }

        /// <summary>
        /// 手続を1件、マイナポータルに申請します。
        /// 健康保険組合への社会保険の手続はマイナンバー制度対応形式で、それ以外は e-Gov の形式で申請します。
        /// </summary>
        /// <param name="condition">申請する手続</param>
        /// <param name="loginType">ログイン方式</param>
        /// <param name="cert">署名する電子証明書（gBizIDでは null）</param>
        /// <param name="corporateNumber">法人番号（gBizIDで使用）</param>
        /// <returns>仮参照番号</returns>
        public virtual async Task<BusinessStringResult> BatchApplyAsync(BEDenshiShinseiApplyCondition condition,
            MynaLoginType loginType, X509Certificate2 cert, string corporateNumber)
        {
            var result = new BusinessStringResult();
            var remarks = GetRemarksText(condition.TeishutsuModes, condition.SendItemType);

            Task<MynaApiResult> task;
            // Health insurance society (Kenpo) social insurance procedures use the My Number
            // format. Every other procedure uses the e-Gov format.
            if (condition.TeishutsuModes == TeishutsuModes.Kenpo && DenshiShinseiSendTool.IsShahoProcedure(condition.SendItemType))
            {
                // The zip is built while the arguments are evaluated, before ExecuteCoreAsync, so
                // its exceptions reach the caller directly.
                task = m_MynaApiTool.ApplyMynaFormatAsync(m_AccessKey, loginType, cert, corporateNumber, CreateMynaFormatZip(condition), remarks);
            }
            else
            {
                task = m_MynaApiTool.ApplyEGovFormatAsync(m_AccessKey, loginType, cert, corporateNumber, CreateEGovFormatZip(condition, cert), remarks);
            }

            var applyResult = await ExecuteCoreAsync<MynaApplyResult>(task).ConfigureAwait(false);
            if (applyResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(applyResult.ErrorCode, applyResult.ErrorMessage);
                return result;
            }

            // The temporary reference number is resolved later by GetRefNumber.
            result.BusinessValue = applyResult.Target.Result.TempRefNumber;
            return result;
        }

        /// <summary>
        /// 仮参照番号の申請の参照番号を、生成されるまで問い合わせて取得します。
        /// </summary>
        /// <param name="tempRefNumber">仮参照番号</param>
        /// <returns>参照番号（<see cref="BusinessStringResult"/> の値）</returns>
        public virtual async Task<BusinessResult> GetRefNumber(string tempRefNumber)
        {
            // Declared as BusinessResult but always returns a BusinessStringResult holding the
            // reference number.
            var result = new BusinessStringResult();
            for (int i = 0; i < RefNumberRetryCount; i++)
            {
                var refResult = await ExecuteCoreAsync<MynaGetReferenceNumberResult>(m_MynaApiTool.GetReferenceNumberAsync(m_AccessKey, tempRefNumber)).ConfigureAwait(false);
                if (refResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(refResult.ErrorCode, refResult.ErrorMessage);
                    return result;
                }
                // An unfinished number causes a wait and another try. An error ends polling at
                // once.
                if (refResult.Target.Result.Finished)
                {
                    result.BusinessValue = refResult.Target.Result.RefNumber;
                    return result;
                }
                await Task.Delay(RefNumberRetryInterval).ConfigureAwait(false);
            }

            // The error code is empty on timeout. The message includes the temporary number so the
            // application can still be traced.
            result.SetErrorInfo(string.Empty, "申請の参照番号を取得できませんでした。" + Environment.NewLine + "仮参照番号：" + tempRefNumber);
            return result;
        }

        /// <summary>
        /// 利用者の電子証明書を更新します。更新前の電子証明書で認証したあと、更新後の電子証明書を登録します。
        /// </summary>
        /// <param name="accountId">利用者ID（アカウントID）</param>
        /// <param name="telephone">申請者の電話番号</param>
        /// <param name="mailAddress">申請者のメールアドレス</param>
        /// <param name="oldCert">更新前の電子証明書</param>
        /// <param name="newCert">更新後の電子証明書</param>
        /// <returns>利用者ID（アカウントID）</returns>
        public virtual async Task<BusinessStringResult> UpdateCertificateAsync(string accountId,
            string telephone, string mailAddress, X509Certificate2 oldCert, X509Certificate2 newCert)
        {
            var result = new BusinessStringResult();

            // Uses its own local access key, so m_AccessKey and the current login state are not
            // changed.
            var providerResult = await ExecuteCoreAsync<MynaLoginResult>(m_MynaApiTool.AuthenticateProviderAsync(MynaLoginType.EGov, null, null)).ConfigureAwait(false);
            if (providerResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(providerResult.ErrorCode, providerResult.ErrorMessage);
                return result;
            }
            var accessKey = providerResult.Target.Result.AccessKey;

            var userResult = await ExecuteCoreAsync<MynaLoginResult>(m_MynaApiTool.AuthenticateUserByECertAsync(accessKey, telephone, mailAddress, oldCert)).ConfigureAwait(false);
            if (userResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(userResult.ErrorCode, userResult.ErrorMessage);
                return result;
            }

            // The user key is used, or the provider key if the user step returned none, the same
            // rule as login.
            var updateResult = await ExecuteCoreAsync<MynaLoginResult>(m_MynaApiTool.UpdateCertificateAsync(userResult.Target.Result.AccessKey ?? accessKey, accountId, telephone, mailAddress, newCert)).ConfigureAwait(false);
            if (updateResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(updateResult.ErrorCode, updateResult.ErrorMessage);
                return result;
            }

            result.BusinessValue = updateResult.Target.Result.AccountId;
            return result;
        }

        /// <summary>
        /// 送信した申請の一覧を取得します。
        /// </summary>
        public virtual async Task<BusinessEntityResult<List<BEMynaApply>>> FindApplyListAsync(BEMynaApplyCondition condition)
        {
            var result = new BusinessEntityResult<List<BEMynaApply>>();
            var findResult = await ExecuteCoreAsync<MynaApiApplicationSetResult>(m_MynaApiTool.FindSentListAsync(m_AccessKey, condition.SendDateFrom, condition.SendDateTo, condition.Remarks)).ConfigureAwait(false);
            if (findResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return result;
            }

            // A missing result list gives an empty list. Null status lists and missing messages
            // give an empty StatusList and a MessageCount of 0.
            result.Target = (findResult.Target.Results ?? new List<MynaApiApplicationSetResult>()).ConvertAll(applicationSet => new BEMynaApply
            {
                ReferenceNumber = applicationSet.ReferenceNumber,
                TransmitDatetime = applicationSet.TransmitDatetime,
                Remarks = applicationSet.Remarks,
                StatusList = (applicationSet.Status ?? new List<MynaApiStatus>()).ConvertAll(status => status.Name),
                MessageCount = applicationSet.Embedded?.Messages?.Count ?? 0,
            });
            return result;
        }

        /// <summary>
        /// 申請の処理手続の一覧を取得します。
        /// </summary>
        /// <param name="referenceNumber">参照番号</param>
        public virtual async Task<BusinessEntityResult<List<BEMynaProcedure>>> FindProcedureListAsync(string referenceNumber)
        {
            var result = new BusinessEntityResult<List<BEMynaProcedure>>();
            var findResult = await ExecuteCoreAsync<MynaApiApplicationResult>(m_MynaApiTool.FindAppliedListAsync(m_AccessKey, referenceNumber)).ConfigureAwait(false);
            if (findResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return result;
            }

            // A missing result or missing embedded data gives an empty procedure list rather than
            // an error.
            var procedures = findResult.Target.Result?.Embedded?.Procedures ?? new List<MynaApiProcedure>();
            result.Target = procedures.ConvertAll(procedure => new BEMynaProcedure
            {
                SubmissionName = procedure.SubmissionName,
                ProcedureName = procedure.ProcedureName,
                AgencyNumber = procedure.AgencyNumber,
                StatusName = procedure.StatusName,
                MessageList = (procedure.Embedded?.Messages ?? new List<MynaApiMessage>()).ConvertAll(message => new BEMynaProcedureMessage
                {
                    MessageId = message.MessageId,
                    NewArrival = message.NewArrivals,
                    ReceiveDatetime = message.Datetime,
                    Title = message.Title,
                    DocumentId = message.DocumentId,
                }),
            });
            return result;
        }

        /// <summary>
        /// メッセージの詳細を取得します。
        /// </summary>
        /// <param name="messageId">メッセージID</param>
        public virtual async Task<BusinessEntityResult<BEMynaMessage>> GetMessageAsync(string messageId)
        {
            var result = new BusinessEntityResult<BEMynaMessage>();
            var getResult = await ExecuteCoreAsync<MynaApiMessageApplicationResult>(m_MynaApiTool.GetMessageAsync(m_AccessKey, messageId)).ConfigureAwait(false);
            if (getResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(getResult.ErrorCode, getResult.ErrorMessage);
                return result;
            }

            result.Target = new BEMynaMessage
            {
                Content = getResult.Target.Result.MessageContent,
                DocumentId = getResult.Target.Result.DocumentId,
            };
            return result;
        }

        /// <summary>
        /// 公文書を取得します。
        /// </summary>
        /// <param name="documentId">公文書関連ID</param>
        public virtual async Task<BusinessEntityResult<List<BEMynaOfficialDocument>>> FindOfficialDocumentAsync(string documentId)
        {
            var result = new BusinessEntityResult<List<BEMynaOfficialDocument>>();
            var findResult = await ExecuteCoreAsync<MynaApiDocumentApplicationResult>(m_MynaApiTool.GetOfficialDocumentAsync(m_AccessKey, documentId)).ConfigureAwait(false);
            if (findResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return result;
            }

            result.Target = (findResult.Target.Results ?? new List<MynaApiDocumentApplicationResult>()).ConvertAll(document => new BEMynaOfficialDocument
            {
                FileName = document.FileName,
                FileData = Convert.FromBase64String(document.FileContent),
            });
            return result;
        }

        /// <summary>
        /// アクセスキーを破棄します（ログアウト）。
        /// </summary>
        public virtual void ClearAccessKey()
        {
            m_AccessKey = null;
        }

        /// <summary>
        /// 提出先と手続から、申請の特記事項（照会で申請を探すための備考）を取得します。
        /// </summary>
        protected string GetRemarksText(TeishutsuModes teishutsuModes, SendItemType sendItemType)
        {
            return MynaRemarks.GetText(teishutsuModes, sendItemType);
        }

        /// <summary>
        /// e-Gov の形式の申請データ（手続ごとのフォルダと common.xml）をzipにします。
        /// </summary>
        private static byte[] CreateEGovFormatZip(BEDenshiShinseiApplyCondition condition, X509Certificate2 cert)
        {
            // The employment insurance (Koyo) common.xml uses only the first folder name. The
            // social insurance (Shaho) common.xml lists every folder.
            var applyDataList = new EGovProxy().GetApplyDataList(condition, cert);
            var commonXmlDocument = new MynaCommonXmlDocument();
            string commonXml;
            if (DenshiShinseiSendTool.IsKoyoProcedure(condition.SendItemType))
            {
                // The conversions run on the object returned by CloneBySerializer, not on
                // condition.KoyoHoken itself.
                var koyoHoken = (BEKoyoHoken)condition.KoyoHoken.CloneBySerializer();
                koyoHoken.KoyoHokenDenshiShinsei.SetKaisha(condition.Kaisha);
                koyoHoken.KoyoHokenDenshiShinsei.ConvertValueForMyna();
                commonXml = commonXmlDocument.GetXml(condition.SendItemType, koyoHoken.KoyoHokenDenshiShinsei, applyDataList[0].FolderName);
            }
            else
            {
                var shakaiHoken = (BEShakaiHoken)condition.ShakaiHoken.CloneBySerializer();
                shakaiHoken.ShakaiHokenDenshiShinsei.SetKaisha(condition.Kaisha);
                shakaiHoken.ShakaiHokenDenshiShinsei.ConvertValueForMyna();
                commonXml = commonXmlDocument.GetXml(condition.SendItemType, shakaiHoken.ShakaiHokenDenshiShinsei, applyDataList.ConvertAll(applyData => applyData.FolderName));
            }

            // common.xml goes at the zip root. Each file goes under "folder/file name".
            var entries = new List<Tuple<string, byte[]>> { Tuple.Create(commonXmlDocument.FileName, Encoding.UTF8.GetBytes(commonXml)) };
            applyDataList.ForEach(applyData => applyData.FileDataList.ForEach(file =>
                entries.Add(Tuple.Create(applyData.FolderName + "/" + file.FileName, file.Data))));
            return CreateZipFile(entries);
        }

        /// <summary>
        /// マイナンバー制度対応形式の申請データ（健康保険組合の入力様式、添付書類の入力様式、CSV、添付書類）をzipにします。
        /// </summary>
        private static byte[] CreateMynaFormatZip(BEDenshiShinseiApplyCondition condition)
        {
            var shakaiHoken = (BEShakaiHoken)condition.ShakaiHoken.CloneBySerializer();
            shakaiHoken.ShakaiHokenDenshiShinsei.SetKaisha(condition.Kaisha);
            shakaiHoken.ShakaiHokenDenshiShinsei.ConvertValueForMyna();

            var inputFormXmlDocument = new MynaUnityInputFormXmlDocument();
            // The input form is loaded for today's date, so the form used depends on the send day.
            inputFormXmlDocument.Load(IntDate.Today);
            var inputFormXml = inputFormXmlDocument.GetXml(condition, shakaiHoken);

            var attachmentList = new List<BEDenshiShinseiAttachDocument>
            {
                new BEDenshiShinseiAttachDocument
                {
                    // The CSV is encoded in Shift_JIS and is always the first attachment. The
                    // user's attachments follow it in their given order.
                    FileName = new EGovApplyXmlDocument().GetCsvFileName(condition.SendItemType),
                    DocumentName = MynaDocumentName.GetForCsv(condition.SendItemType),
                    Data = Encoding.GetEncoding("Shift_JIS").GetBytes(condition.CsvData),
                }
            };
            attachmentList.AddRange(condition.AttachDocumentList);
            var attachmentXmlDocument = new MynaUnityAttachmentInputFormXmlDocument();
            attachmentXmlDocument.Load(IntDate.Today);
            var attachmentXml = attachmentXmlDocument.GetXml(attachmentList);

            var entries = new List<Tuple<string, byte[]>>
            {
                Tuple.Create(inputFormXmlDocument.FileName, Encoding.UTF8.GetBytes(inputFormXml)),
                Tuple.Create(attachmentXmlDocument.FileName, Encoding.UTF8.GetBytes(attachmentXml)),
            };
            // Entry order: input form XML, attachment form XML, then the CSV and attachments, all
            // at the root.
            entries.AddRange(attachmentList.Select(attachment => Tuple.Create(attachment.FileName, attachment.Data)));
            return CreateZipFile(entries);
        }

        /// <summary>
        /// ファイル名と中身の一覧をzipにします。
        /// </summary>
        private static byte[] CreateZipFile(List<Tuple<string, byte[]>> entries)
        {
            using (var ms = new MemoryStream())
            {
                // leaveOpen is true and the archive is disposed before ToArray, so the finished
                // zip can still be read from ms. Entry names are encoded in Shift_JIS.
                using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, true, Encoding.GetEncoding("Shift_JIS")))
                {
                    foreach (var entry in entries)
                    {
                        using (var stream = archive.CreateEntry(entry.Item1).Open())
                        {
                            stream.Write(entry.Item2, 0, entry.Item2.Length);
                        }
                    }
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 待ち受けに使う空いているポート番号を取得します。
        /// </summary>
        private static int GetFreePort()
        {
            // Port 0 lets the OS pick a loopback port. The port is released before HttpListener
            // binds it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            try
            {
                return ((IPEndPoint)probe.LocalEndpoint).Port;
            }
            finally
            {
                probe.Stop();
            }
        }

        /// <summary>
        /// APIを呼び出し、戻り値のJSONを読み取ります。成功（2xx）でなければエラーの情報を設定します。
        /// </summary>
        private static async Task<BusinessEntityResult<MynaApiContent<T>>> ExecuteCoreAsync<T>(Task<MynaApiResult> task)
        {
            var result = new BusinessEntityResult<MynaApiContent<T>>();

            MynaApiResult apiResult;
            try
            {
                // Only HttpRequestException becomes an error result. Other exceptions, such as
                // cancellation, propagate.
                apiResult = await task.ConfigureAwait(false);
            }
            catch (HttpRequestException ex)
            {
                SetExceptionErrorInfo(result, ex);
                return result;
            }

            // Parsed before the status check, so error responses can give their messages.
            var content = apiResult.GetContent<MynaApiContent<T>>();
            // Success is 200 through 299. For example, 204 passes and 404 goes to SetApiErrorInfo.
            if ((int)apiResult.StatusCode < 200 || (int)apiResult.StatusCode >= 300)
            {
                SetApiErrorInfo(result, apiResult.StatusCode, content);
                return result;
            }

            // A success with no body gives an empty content object instead of null.
            result.Target = content ?? new MynaApiContent<T>();
            return result;
        }

        /// <summary>
        /// 接続できなかったときのエラーの情報を設定します。
        /// </summary>
        private static void SetExceptionErrorInfo(BusinessResult result, Exception ex)
        {
            var message = new StringBuilder();
            message.AppendLine("マイナポータルへ接続できません。");
            message.AppendLine();
            message.AppendLine("[エラーの詳細]");
            // Walks the inner exceptions and adds each non-empty message on its own line.
            for (var exception = ex; exception != null; exception = exception.InnerException)
            {
                if (!string.IsNullOrEmpty(exception.Message))
                {
                    message.AppendLine(exception.Message);
                }
            }
            // A connection failure has no error code, only the message.
            result.SetErrorInfo(string.Empty, message.ToString());
        }

        /// <summary>
        /// マイナポータルが返したエラーの情報（エラーコードと追加メッセージ）を設定します。
        /// </summary>
        private static void SetApiErrorInfo<T>(BusinessResult result, HttpStatusCode statusCode, MynaApiContent<T> content)
        {
            // Order: general errors, then input form errors, then attachment form errors. The
            // first of these supplies the error code.
            var errors = new List<MynaApiError>();
            errors.AddRange(content?.Errors ?? new List<MynaApiError>());
            errors.AddRange(content?.UnityInputErrors ?? new List<MynaApiError>());
            errors.AddRange(content?.UnityAttachmentErrors ?? new List<MynaApiError>());

            var lines = new List<string>();
            if (!string.IsNullOrEmpty(content?.Title))
            {
                lines.Add(content.Title);
            }
            if (!string.IsNullOrEmpty(content?.Detail))
            {
                lines.Add(content.Detail);
            }
            // Each line is the message, the additional message, then the code in brackets.
            lines.AddRange(errors.Select(error => error.Message + MynaErrorInfo.GetAdditionalMessage(error.Code) + "（" + error.Code + "）"));
            if (lines.Count == 0)
            {
                // Used only when the body gave no title, detail or errors.
                lines.Add(Tool.GetHttpErrorMessage(statusCode));
            }

            // Without API errors the code is the numeric status. For example, 503 becomes "503".
            result.SetErrorInfo(errors.Count > 0 ? errors[0].Code : ((int)statusCode).ToString(), string.Join(Environment.NewLine, lines));
        }
    }
}
