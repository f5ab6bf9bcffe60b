// Stand-in for the Mynaportal API (マイナポータル連携API, Application/api/v1/...): a small HTTP server bound to 127.0.0.1
// on a free port, started by the example and the tests. It keeps what was sent to it: the software providers it knows
// (id and password), the gBizID accounts of corporate numbers, the users authenticated by certificate (an account id
// per certificate), the access keys it gave, and the application sets submitted with their procedures, messages and
// documents. It checks what it can check: the provider's id and password, each signature against the certificate
// sent with it, that a certificate belongs to the account it claims, the access key and its login, and that the files
// the application set lists are in its zip. The gBizID login is a browser's: the server calls the client's local
// listener (redirect_url) back itself with the user's access key, or with error_code E0902 for a corporate number
// that has no gBizID account. A set in the Mynaportal format (a health insurance society's procedure) is read from its
// unified input form: the procedure, the destination, every item filled (by the item's name in the form), and the data
// records (the staff) of the CSV files its attachment form names. The inquiries answer from what was submitted: a set's
// reference number is ready shortly after it arrived, and each procedure gets a message and an official document (a
// notice of what arrived).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;
using Newtonsoft.Json.Linq;
using TORMETO.Stubs.Http;

namespace TORMETO.Stubs.Myna
{
    /// <summary>The Mynaportal API stand-in server.</summary>
    public sealed class MynaApiServer : LoopbackApiServer
    {
        private const string Prefix = "/Application/api/v1/";
        private const string DateFormat = "yyyyMMddHHmmss";
        private static readonly TimeSpan ProcessingTime = TimeSpan.FromMilliseconds(300);
        private readonly object m_Sync = new object();
        private readonly Dictionary<string, string> m_Providers = new Dictionary<string, string>();
        private readonly HashSet<string> m_GBizIdCorporateNumbers = new HashSet<string>();
        private readonly List<Account> m_Accounts = new List<Account>();
        private readonly Dictionary<string, Session> m_Sessions = new Dictionary<string, Session>();
        private readonly List<ApplicationSet> m_ApplicationSets = new List<ApplicationSet>();
        private long m_Sequence;

        private MynaApiServer()
            : base("Mynaportal API stand-in")
        {
        }

        /// <summary>Starts a server that knows no provider, account or application yet.</summary>
        public static MynaApiServer Start()
        {
            return new MynaApiServer();
        }

        /// <summary>Registers a software provider (the id and password of the config file's Myna section).</summary>
        public void RegistProvider(string softwareId, string password)
        {
            lock (m_Sync)
            {
                m_Providers[softwareId] = password;
            }
        }

        /// <summary>Registers the gBizID account of a corporate number (the company signs in with it in the browser).</summary>
        public void RegistGBizId(string corporateNumber)
        {
            lock (m_Sync)
            {
                m_GBizIdCorporateNumbers.Add(corporateNumber);
            }
        }

        /// <summary>The users authenticated by certificate: account id and the thumbprint of its certificate, in order.</summary>
        public List<KeyValuePair<string, string>> GetAccounts()
        {
            lock (m_Sync)
            {
                return m_Accounts.ConvertAll(a => new KeyValuePair<string, string>(a.AccountId, a.Certificate.Thumbprint));
            }
        }

        /// <summary>The application sets received, in order: reference number, how the sender logged in, remarks, and the files of its zip.</summary>
        public List<ReceivedApplicationSet> GetApplicationSets()
        {
            lock (m_Sync)
            {
                return m_ApplicationSets.ConvertAll(a => new ReceivedApplicationSet
                {
                    ReferenceNumber = a.ReferenceNumber,
                    Format = a.Format,
                    Login = a.Owner,
                    Remarks = a.Remarks,
                    Procedures = a.Procedures.ConvertAll(p => p.ProcedureName + "/" + p.SubmissionName),
                    Values = a.Procedures.SelectMany(p => p.Values).ToList(),
                    Records = a.Procedures.SelectMany(p => p.Records).ToList(),
                    Files = new Dictionary<string, byte[]>(a.Files),
                });
            }
        }

        protected override (HttpStatusCode Status, string ContentType, string Body) Answer(HttpListenerRequest http)
        {
            Reply reply;
            try
            {
                byte[] body;
                using (var buffer = new MemoryStream())
                {
                    http.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                var request = new Request
                {
                    Method = http.HttpMethod,
                    Path = Uri.UnescapeDataString(http.Url.AbsolutePath),
                    Query = HttpUtility.ParseQueryString(http.Url.Query),
                    AccessKey = http.Headers["X-Access-Key"],
                    Form = ParseMultipart(http.ContentType, body),
                };
                lock (m_Sync)
                {
                    reply = Route(request);
                }
            }
            catch (Exception ex)
            {
                reply = Reply.Error(HttpStatusCode.InternalServerError, "E9999", ex.Message);
            }
            return (reply.Status, reply.ContentType, reply.Body);
        }

        private Reply Route(Request request)
        {
            if (!request.Path.StartsWith(Prefix, StringComparison.Ordinal))
            {
                return Reply.Error(HttpStatusCode.NotFound, "E0001", "API がありません。");
            }
            var path = request.Path.Substring(Prefix.Length);
            var parts = path.Split('/');
            if (request.Method == "POST" && path == "accounts/authenticate_provider")
            {
                return AuthenticateProvider(request.Query);
            }
            if (request.Method == "GET" && path == "accounts/gbiz_id/authenticate_user")
            {
                return Reply.Html("gBizID", "gBizIDでログインしています。");
            }
            if (request.Method == "POST" && path == "accounts/cert/authenticate_user")
            {
                return AuthenticateUser(request.Form);
            }
            if (request.Method == "POST" && path == "accounts/cert/update_user")
            {
                return UpdateUser(request.Form);
            }
            if (request.AccessKey == null || !m_Sessions.TryGetValue(request.AccessKey, out var session) || session.Owner == null)
            {
                return Reply.Error(HttpStatusCode.Unauthorized, "E0100", "アクセスキーが無効です。ログインしてください。");
            }
            if (request.Method == "POST" && (path == "apply/submit_application_set" || path == "apply/submit_previous_application_set"))
            {
                return Submit(session, request.Form, path == "apply/submit_application_set");
            }
            if (request.Method == "GET" && parts.Length == 3 && parts[0] == "inquiries")
            {
                switch (parts[1])
                {
                    case "reference_number":
                        return GetReferenceNumber(session, parts[2]);
                    case "list_applications":
                        return ListApplications(session, parts[2]);
                    case "message_application":
                        return GetMessage(session, parts[2]);
                    case "document_application":
                        return GetDocument(session, parts[2]);
                }
            }
            if (request.Method == "GET" && path == "inquiries/list_application_sets")
            {
                return ListApplicationSets(session, request.Query);
            }
            return Reply.Error(HttpStatusCode.NotFound, "E0001", "API がありません。");
        }

        // ---- accounts ----

        private Reply AuthenticateProvider(System.Collections.Specialized.NameValueCollection query)
        {
            if (!IsProvider(query["id"], query["password"]))
            {
                return Reply.Error(HttpStatusCode.Unauthorized, "E0101", "ソフトウェアIDまたはパスワードが正しくありません。");
            }
            var method = query["authentication_method"];
            var accessKey = NewKey();
            switch (method)
            {
                case "01":
                    m_Sessions[accessKey] = new Session { Method = method };
                    break;
                case "02":
                    var corporateNumber = query["corporate_number"];
                    var redirectUrl = query["redirect_url"];
                    if (string.IsNullOrEmpty(corporateNumber) || string.IsNullOrEmpty(redirectUrl))
                    {
                        return Reply.Error(HttpStatusCode.BadRequest, "E0102", "法人番号とリダイレクトURLを指定してください。");
                    }
                    m_Sessions[accessKey] = new Session { Method = method, CorporateNumber = corporateNumber };
                    // the browser's part: the person signs in to gBizID, and the Mynaportal sends the browser back to the redirect URL
                    string callback;
                    if (m_GBizIdCorporateNumbers.Contains(corporateNumber))
                    {
                        var userKey = NewKey();
                        m_Sessions[userKey] = new Session { Method = method, CorporateNumber = corporateNumber, Owner = "gBizID:" + corporateNumber };
                        callback = "access_key=" + userKey;
                    }
                    else
                    {
                        callback = "error_code=E0902";
                    }
                    ThreadPool.QueueUserWorkItem(_ => CallBack(redirectUrl + (redirectUrl.Contains("?") ? "&" : "?") + callback));
                    break;
                default:
                    return Reply.Error(HttpStatusCode.BadRequest, "E0103", "認証方式が正しくありません。");
            }
            return Reply.Json(HttpStatusCode.OK, new JObject { ["result"] = new JObject { ["access_key"] = accessKey } });
        }

        private static void CallBack(string url)
        {
            Thread.Sleep(100);
            using (var client = new HttpClient())
            {
                try
                {
                    client.GetAsync(url).GetAwaiter().GetResult().Dispose();
                }
                catch (Exception)
                {
                    // the client stopped waiting
                }
            }
        }

        private Reply AuthenticateUser(Dictionary<string, byte[]> form)
        {
            var accessKey = Text(form, "access_key");
            if (!m_Providers.ContainsKey(Text(form, "id") ?? string.Empty) || accessKey == null || !m_Sessions.TryGetValue(accessKey, out var session) || session.Method != "01")
            {
                return Reply.Error(HttpStatusCode.Unauthorized, "E0100", "アクセスキーが無効です。");
            }
            if (string.IsNullOrEmpty(Text(form, "telephone")) || string.IsNullOrEmpty(Text(form, "mail_address")))
            {
                return Reply.Error(HttpStatusCode.BadRequest, "E0203", "電話番号とメールアドレスを指定してください。");
            }
            if (!VerifySignature(form, Encoding.UTF8.GetBytes(accessKey), out var cert, out var error))
            {
                return error;
            }
            var account = m_Accounts.Find(a => a.Certificate.Thumbprint == cert.Thumbprint);
            if (account == null)
            {
                account = new Account { AccountId = (10000000 + m_Accounts.Count + 1).ToString(), Certificate = cert };
                m_Accounts.Add(account);
            }
            session.Owner = account.AccountId;
            return Reply.Json(HttpStatusCode.OK, new JObject { ["result"] = new JObject { ["access_key"] = accessKey, ["account_id"] = account.AccountId } });
        }

        private Reply UpdateUser(Dictionary<string, byte[]> form)
        {
            var accessKey = Text(form, "access_key");
            if (!m_Providers.ContainsKey(Text(form, "id") ?? string.Empty) || accessKey == null || !m_Sessions.TryGetValue(accessKey, out var session) || session.Method != "01" || session.Owner == null)
            {
                return Reply.Error(HttpStatusCode.Unauthorized, "E0100", "アクセスキーが無効です。更新前の電子証明書で認証してください。");
            }
            var accountId = Text(form, "account_id");
            if (accountId != session.Owner)
            {
                return Reply.Error(HttpStatusCode.Forbidden, "E0301", "利用者IDが、認証した電子証明書の利用者と一致しません。");
            }
            if (!VerifySignature(form, Encoding.UTF8.GetBytes(accessKey), out var cert, out var error))
            {
                return error;
            }
            if (m_Accounts.Any(a => a.AccountId != accountId && a.Certificate.Thumbprint == cert.Thumbprint))
            {
                return Reply.Error(HttpStatusCode.Conflict, "E0302", "更新後の電子証明書は、ほかの利用者が使用しています。");
            }
            var account = m_Accounts.Find(a => a.AccountId == accountId);
            account.Certificate = cert;
            return Reply.Json(HttpStatusCode.OK, new JObject { ["result"] = new JObject { ["account_id"] = accountId } });
        }

        // ---- applications ----

        private Reply Submit(Session session, Dictionary<string, byte[]> form, bool mynaFormat)
        {
            if (Text(form, "oss_type") == null || !form.TryGetValue("application_zip", out var zipData))
            {
                return Reply.Error(HttpStatusCode.BadRequest, "E0401", "申請データがありません。");
            }
            if (session.Method == "01")
            {
                if (!VerifySignature(form, zipData, out var cert, out var error))
                {
                    return error;
                }
                if (m_Accounts.Find(a => a.AccountId == session.Owner).Certificate.Thumbprint != cert.Thumbprint)
                {
                    return Reply.Error(HttpStatusCode.Forbidden, "E0202", "署名した電子証明書が、ログインした利用者のものではありません。");
                }
            }
            else if (!m_Providers.ContainsKey(Text(form, "id") ?? string.Empty) || Text(form, "corporate_number") != session.CorporateNumber)
            {
                return Reply.Error(HttpStatusCode.BadRequest, "E0902", "法人番号が、gBizIDでログインした法人と一致しません。");
            }

            var files = new Dictionary<string, byte[]>();
            using (var zip = new ZipArchive(new MemoryStream(zipData), ZipArchiveMode.Read, false, Encoding.GetEncoding("Shift_JIS")))
            {
                foreach (var entry in zip.Entries)
                {
                    using (var stream = entry.Open())
                    using (var buffer = new MemoryStream())
                    {
                        stream.CopyTo(buffer);
                        files[entry.FullName] = buffer.ToArray();
                    }
                }
            }
            var errors = new JArray();
            var procedures = mynaFormat ? ReadMynaFormat(files, errors) : ReadEGovFormat(files, errors);
            if (errors.Count > 0)
            {
                return Reply.Json(HttpStatusCode.BadRequest, new JObject
                {
                    ["title"] = "申請データにエラーがあります。",
                    [mynaFormat ? "unity_attachment_errors" : "errors"] = errors,
                });
            }

            var set = new ApplicationSet
            {
                Owner = session.Owner,
                Format = mynaFormat ? "submit_application_set" : "submit_previous_application_set",
                TempReferenceNumber = "T" + (++m_Sequence).ToString("000000000"),
                ReferenceNumber = DateTime.Now.ToString("yyyyMMdd") + (++m_Sequence).ToString("000000000"),
                TransmitDatetime = DateTime.Now,
                Remarks = Uri.UnescapeDataString(Text(form, "remarks") ?? string.Empty),
                Files = files,
                Procedures = procedures,
            };
            foreach (var procedure in procedures)
            {
                // Every procedure stays at 申請受付 in this stub, and ListApplications always reports
                // status code 01. On the real Mynaportal the status moves on as the submission
                // destination handles the procedure.
                procedure.StatusName = "申請受付";
                var notice = "参照番号：" + set.ReferenceNumber + "\r\n手続名：" + procedure.ProcedureName + "\r\n提出先：" + procedure.SubmissionName
                    + "\r\n受け付けたファイル：" + string.Join("、", procedure.FileNames);
                procedure.Messages.Add(new Message
                {
                    MessageId = "M" + (++m_Sequence).ToString("000000000"),
                    Title = procedure.ProcedureName + "の受付のお知らせ",
                    Datetime = set.TransmitDatetime,
                    NewArrivals = true,
                    Content = procedure.SubmissionName + "は、" + procedure.ProcedureName + "を受け付けました。\r\n" + notice,
                    DocumentId = "D" + (++m_Sequence).ToString("000000000"),
                    DocumentFileName = "受付通知書.txt",
                    DocumentData = Encoding.UTF8.GetBytes("受付通知書\r\n" + notice),
                });
            }
            m_ApplicationSets.Add(set);
            return Reply.Json(HttpStatusCode.Accepted, new JObject { ["result"] = new JObject { ["temporary_reference_number"] = set.TempReferenceNumber } });
        }

        /// <summary>The e-Gov format: common.xml lists the procedures, each in a folder with its kousei.xml and the files it names.</summary>
        private static List<Procedure> ReadEGovFormat(Dictionary<string, byte[]> files, JArray errors)
        {
            var procedures = new List<Procedure>();
            if (!files.TryGetValue("common.xml", out var commonData))
            {
                errors.Add(ErrorItem("E0402", "common.xml がありません。"));
                return procedures;
            }
            var common = LoadXml(commonData);
            foreach (XmlNode node in common.SelectNodes("Common/Procedures/Procedure"))
            {
                var folder = node.SelectSingleNode("FolderName")?.InnerText;
                if (!files.TryGetValue(folder + "/kousei.xml", out var kouseiData))
                {
                    errors.Add(ErrorItem("E0403", folder + "/kousei.xml がありません。"));
                    continue;
                }
                var kousei = LoadXml(kouseiData);
                var procedure = new Procedure
                {
                    ProcedureName = kousei.SelectSingleNode("DataRoot/構成情報/管理情報/手続名称")?.InnerText,
                    SubmissionName = kousei.SelectSingleNode("DataRoot/構成情報/提出先情報/提出先名称")?.InnerText,
                    AgencyNumber = node.SelectSingleNode("SubmissionID")?.InnerText,
                };
                foreach (XmlNode attach in kousei.SelectNodes("DataRoot/構成情報/添付書類属性情報"))
                {
                    var name = attach.SelectSingleNode("添付書類ファイル名称")?.InnerText;
                    if (!files.ContainsKey(folder + "/" + name))
                    {
                        errors.Add(ErrorItem("E0404", folder + "/" + name + " がありません。"));
                    }
                    procedure.FileNames.Add(name);
                }
                procedures.Add(procedure);
            }
            if (procedures.Count == 0 && errors.Count == 0)
            {
                errors.Add(ErrorItem("E0405", "common.xml に手続がありません。"));
            }
            return procedures;
        }

        /// <summary>The Mynaportal format: the input form of the health insurance society, and the attachments its attachment form names.</summary>
        private static List<Procedure> ReadMynaFormat(Dictionary<string, byte[]> files, JArray errors)
        {
            var procedures = new List<Procedure>();
            if (!files.TryGetValue("UnityInputForm.xml", out var inputData) || !files.TryGetValue("UnityAttachmentInputForm.xml", out var attachmentData))
            {
                errors.Add(ErrorItem("E0406", "UnityInputForm.xml と UnityAttachmentInputForm.xml が必要です。"));
                return procedures;
            }
            var input = LoadXml(inputData);
            var attachment = LoadXml(attachmentData);
            var procedure = new Procedure
            {
                ProcedureName = input.SelectSingleNode("//*[local-name()='OriginProcedure'][@selected='yes']/@name")?.Value,
                SubmissionName = input.SelectSingleNode("//*[local-name()='SubmissionColumn'][@columnid='S091']/*[local-name()='Value']")?.InnerText,
                AgencyNumber = input.SelectSingleNode("//*[local-name()='Fragment'][@id='9dcce030-4224-43fc-b5f2-e21a2e71a718']/*[local-name()='Value']")?.InnerText,
            };
            foreach (XmlNode value in input.SelectNodes("//*[local-name()='Value'][normalize-space()]"))
            {
                procedure.Values.Add(value.ParentNode.Attributes["name"]?.Value + "=" + value.InnerText);
            }
            foreach (XmlNode node in attachment.SelectNodes("//*[local-name()='OriginProcedure'][@selected='yes']//*[local-name()='Attachment']"))
            {
                var name = node.SelectSingleNode("*[local-name()='Value']")?.InnerText;
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }
                if (!files.TryGetValue(name, out var data))
                {
                    errors.Add(ErrorItem("E0404", name + " がありません。"));
                }
                else if (name.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
                {
                    // the FD layout: the management records, then the data records after [data]
                    var lines = Encoding.GetEncoding("Shift_JIS").GetString(data).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    procedure.Records.AddRange(lines.SkipWhile(line => line != "[data]").Skip(1));
                }
                procedure.FileNames.Add(name);
            }
            procedures.Add(procedure);
            return procedures;
        }

        // ---- inquiries ----

        private Reply GetReferenceNumber(Session session, string tempReferenceNumber)
        {
            var set = m_ApplicationSets.Find(a => a.Owner == session.Owner && a.TempReferenceNumber == tempReferenceNumber);
            if (set == null)
            {
                return Reply.Error(HttpStatusCode.NotFound, "E0501", "仮参照番号の申請がありません。");
            }
            // The reference number here is ready after a fixed 300 ms. The real service gives it
            // only when its own processing ends, so a client has to keep asking until finished is
            // true.
            var finished = DateTime.Now - set.TransmitDatetime >= ProcessingTime;
            return Reply.Json(HttpStatusCode.OK, new JObject
            {
                ["result"] = new JObject { ["reference_number"] = finished ? set.ReferenceNumber : null, ["finished"] = finished },
            });
        }

        private Reply ListApplicationSets(Session session, System.Collections.Specialized.NameValueCollection query)
        {
            DateTime? from = ParseDate(query["transmit_datetime_from"]);
            DateTime? to = ParseDate(query["transmit_datetime_to"]);
            var remarks = query["remarks"];
            var results = new JArray();
            foreach (var set in m_ApplicationSets.Where(a => a.Owner == session.Owner && DateTime.Now - a.TransmitDatetime >= ProcessingTime))
            {
                var transmit = set.TransmitDatetime.AddTicks(-(set.TransmitDatetime.Ticks % TimeSpan.TicksPerSecond));
                if ((from.HasValue && transmit < from) || (to.HasValue && transmit > to) || (!string.IsNullOrEmpty(remarks) && set.Remarks != remarks))
                {
                    continue;
                }
                results.Add(new JObject
                {
                    ["transmit_datetime"] = set.TransmitDatetime.ToString("yyyy-MM-ddTHH:mm:ss"),
                    ["reference_number"] = set.ReferenceNumber,
                    ["remarks"] = set.Remarks,
                    ["status"] = new JArray(set.Procedures.Select(p => p.StatusName).Distinct().Select(s => new JObject { ["status_name"] = s })),
                    ["_embedded"] = new JObject { ["messages"] = new JArray(set.Procedures.SelectMany(p => p.Messages).Select(MessageJson)) },
                });
            }
            return Reply.Json(HttpStatusCode.OK, new JObject { ["results"] = results });
        }

        private Reply ListApplications(Session session, string referenceNumber)
        {
            var set = m_ApplicationSets.Find(a => a.Owner == session.Owner && a.ReferenceNumber == referenceNumber);
            if (set == null)
            {
                return Reply.Error(HttpStatusCode.NotFound, "E0502", "参照番号の申請がありません。");
            }
            var procedures = new JArray(set.Procedures.Select(p => new JObject
            {
                ["submission_name"] = p.SubmissionName,
                ["procedure_name"] = p.ProcedureName,
                ["agency_number"] = p.AgencyNumber,
                ["status_code"] = "01",
                ["status_name"] = p.StatusName,
                ["_embedded"] = new JObject { ["messages"] = new JArray(p.Messages.Select(MessageJson)) },
            }));
            return Reply.Json(HttpStatusCode.OK, new JObject { ["result"] = new JObject { ["_embedded"] = new JObject { ["procedures"] = procedures } } });
        }

        private Reply GetMessage(Session session, string messageId)
        {
            var found = FindMessage(session, m => m.MessageId == messageId);
            if (found == null)
            {
                return Reply.Error(HttpStatusCode.NotFound, "E0503", "メッセージがありません。");
            }
            found.Item2.NewArrivals = false;
            return Reply.Json(HttpStatusCode.OK, new JObject
            {
                ["result"] = new JObject
                {
                    ["message_content"] = found.Item2.Content,
                    ["reference_number"] = found.Item1.ReferenceNumber,
                    ["document_id"] = found.Item2.DocumentId,
                    ["files"] = new JArray(new JObject { ["file_name"] = found.Item2.DocumentFileName }),
                },
            });
        }

        private Reply GetDocument(Session session, string documentId)
        {
            var found = FindMessage(session, m => m.DocumentId == documentId);
            if (found == null)
            {
                return Reply.Error(HttpStatusCode.NotFound, "E0504", "公文書がありません。");
            }
            return Reply.Json(HttpStatusCode.OK, new JObject
            {
                ["results"] = new JArray(new JObject { ["file_name"] = found.Item2.DocumentFileName, ["file_content"] = Convert.ToBase64String(found.Item2.DocumentData) }),
            });
        }

        private Tuple<ApplicationSet, Message> FindMessage(Session session, Func<Message, bool> match)
        {
            foreach (var set in m_ApplicationSets.Where(a => a.Owner == session.Owner))
            {
                var message = set.Procedures.SelectMany(p => p.Messages).FirstOrDefault(match);
                if (message != null)
                {
                    return Tuple.Create(set, message);
                }
            }
            return null;
        }

        private static JObject MessageJson(Message message)
        {
            return new JObject
            {
                ["message_id"] = message.MessageId,
                ["new_arrivals"] = message.NewArrivals,
                ["datetime"] = message.Datetime.ToString("yyyy-MM-ddTHH:mm:ss"),
                ["title"] = message.Title,
                ["document_id"] = message.DocumentId,
            };
        }

        // ---- helpers ----

        private bool IsProvider(string id, string password)
        {
            return id != null && m_Providers.TryGetValue(id, out var registered) && registered == password;
        }

        private string NewKey()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>Checks the form's signature (Base64 of an RSA-SHA256 signature) of the data against its certificate (Base64 of DER).</summary>
        private static bool VerifySignature(Dictionary<string, byte[]> form, byte[] data, out X509Certificate2 cert, out Reply error)
        {
            cert = null;
            error = null;
            if (!form.TryGetValue("signature", out var signature) || !form.TryGetValue("certificate", out var certificate))
            {
                error = Reply.Error(HttpStatusCode.BadRequest, "E0201", "署名と電子証明書を指定してください。");
                return false;
            }
            cert = new X509Certificate2(Convert.FromBase64String(Encoding.UTF8.GetString(certificate)));
            using (var rsa = cert.GetRSAPublicKey())
            {
                if (!rsa.VerifyData(data, Convert.FromBase64String(Encoding.UTF8.GetString(signature)), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                {
                    error = Reply.Error(HttpStatusCode.BadRequest, "E0201", "署名を電子証明書で検証できません。");
                    return false;
                }
            }
            return true;
        }

        private static string Text(Dictionary<string, byte[]> form, string name)
        {
            return form.TryGetValue(name, out var value) ? Encoding.UTF8.GetString(value) : null;
        }

        private static DateTime? ParseDate(string text)
        {
            return string.IsNullOrEmpty(text) ? (DateTime?)null : DateTime.ParseExact(text, DateFormat, null);
        }

        private static XmlDocument LoadXml(byte[] data)
        {
            var doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(data).TrimStart('\uFEFF'));
            return doc;
        }

        private static JObject ErrorItem(string code, string message)
        {
            return new JObject { ["code"] = code, ["message"] = message };
        }

        /// <summary>The parts of a multipart/form-data body by their names.</summary>
        private static Dictionary<string, byte[]> ParseMultipart(string contentType, byte[] body)
        {
            var parts = new Dictionary<string, byte[]>();
            var boundaryIndex = contentType?.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase) ?? -1;
            if (boundaryIndex < 0)
            {
                return parts;
            }
            var boundary = Encoding.ASCII.GetBytes("--" + contentType.Substring(boundaryIndex + "boundary=".Length).Trim('"'));
            var position = IndexOf(body, boundary, 0);
            while (position >= 0)
            {
                var start = position + boundary.Length + 2;
                var next = IndexOf(body, boundary, start);
                if (next < 0)
                {
                    break;
                }
                var headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                var headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                var name = headers.Split(new[] { "\r\n" }, StringSplitOptions.None)
                    .Where(h => h.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase))
                    .SelectMany(h => h.Split(';')).Select(p => p.Trim())
                    .Where(p => p.StartsWith("name=", StringComparison.OrdinalIgnoreCase))
                    .Select(p => p.Substring(5).Trim('"')).FirstOrDefault();
                var contentStart = headerEnd + 4;
                var content = new byte[next - 2 - contentStart];
                Array.Copy(body, contentStart, content, 0, content.Length);
                if (name != null)
                {
                    parts[name] = content;
                }
                position = next;
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        private sealed class Request
        {
            public string Method;
            public string Path;
            public System.Collections.Specialized.NameValueCollection Query;
            public string AccessKey;
            public Dictionary<string, byte[]> Form;
        }

        private sealed class Reply
        {
            public HttpStatusCode Status;
            public string ContentType = "application/json; charset=utf-8";
            public string Body;

            public static Reply Json(HttpStatusCode status, JObject content)
            {
                return new Reply { Status = status, Body = content.ToString(Newtonsoft.Json.Formatting.None) };
            }

            public static Reply Error(HttpStatusCode status, string code, string message)
            {
                return Json(status, new JObject { ["title"] = "エラーが発生しました。", ["errors"] = new JArray(ErrorItem(code, message)) });
            }

            public static Reply Html(string title, string text)
            {
                return new Reply { Status = HttpStatusCode.OK, ContentType = "text/html; charset=utf-8", Body = "<html><head><title>" + title + "</title></head><body>" + text + "</body></html>" };
            }
        }

        private sealed class Session
        {
            public string Method;
            public string CorporateNumber;
            /// <summary>The user the key is logged in as: an account id (certificate) or "gBizID:" and the corporate number; null before.</summary>
            public string Owner;
        }

        private sealed class Account
        {
            public string AccountId;
            public X509Certificate2 Certificate;
        }

        private sealed class ApplicationSet
        {
            public string Owner;
            public string Format;
            public string TempReferenceNumber;
            public string ReferenceNumber;
            public DateTime TransmitDatetime;
            public string Remarks;
            public Dictionary<string, byte[]> Files;
            public List<Procedure> Procedures;
        }

        private sealed class Procedure
        {
            public string ProcedureName;
            public string SubmissionName;
            public string AgencyNumber;
            public string StatusName;
            public readonly List<string> FileNames = new List<string>();
            /// <summary>The items filled in the unified input form, as "name=value".</summary>
            public readonly List<string> Values = new List<string>();
            /// <summary>The data records of the CSV files attached to the unified input form.</summary>
            public readonly List<string> Records = new List<string>();
            public readonly List<Message> Messages = new List<Message>();
        }

        private sealed class Message
        {
            public string MessageId;
            public string Title;
            public DateTime Datetime;
            public bool NewArrivals;
            public string Content;
            public string DocumentId;
            public string DocumentFileName;
            public byte[] DocumentData;
        }
    }

    /// <summary>An application set as the server received it.</summary>
    public sealed class ReceivedApplicationSet
    {
        public string ReferenceNumber;
        /// <summary>The API it came through: submit_application_set (Mynaportal format) or submit_previous_application_set (e-Gov format).</summary>
        public string Format;
        /// <summary>Who sent it: the account id of a certificate login, or "gBizID:" and the corporate number.</summary>
        public string Login;
        public string Remarks;
        /// <summary>Each procedure as "procedure name/submission name".</summary>
        public List<string> Procedures;
        /// <summary>The items filled in a Mynaportal format's unified input form, as "name=value".</summary>
        public List<string> Values;
        /// <summary>The data records (the staff) of the CSV files its attachment form names.</summary>
        public List<string> Records;
        public Dictionary<string, byte[]> Files;
    }
}
