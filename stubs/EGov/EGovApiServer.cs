// Stand-in for the e-Gov electronic application API (shinsei/1/...): a small HTTP server bound to 127.0.0.1 on a free
// port. It keeps what was sent to it: user ids with their certificates, access keys of logins, the sent application
// packages with their procedures, and the official documents and comments the offices answer with. It checks what it can
// check of a request: the XML signature verifies with the certificate in it, the user id and certificate are registered,
// the access key is one it gave, and each procedure folder of a package carries its kousei.xml, its signed
// configuration files and the files they sign. A procedure whose submission destination is empty arrives with an error
// report instead of an answer (so does one whose destination has no name).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using TORMETO.Stubs.Http;

namespace TORMETO.Stubs.EGov
{
    /// <summary>The e-Gov API stand-in server.</summary>
    public sealed partial class EGovApiServer : LoopbackApiServer
    {
        private const string DateFormat = "yyyyMMddHHmmss";
        private readonly object m_Sync = new object();
        private readonly Dictionary<string, List<X509Certificate2>> m_Users = new Dictionary<string, List<X509Certificate2>>();
        private readonly Dictionary<string, string> m_AccessKeys = new Dictionary<string, string>();
        private readonly List<SentPackage> m_Packages = new List<SentPackage>();
        private long m_Sequence;

        private EGovApiServer()
            : base("e-Gov API stand-in")
        {
        }

        /// <summary>Starts a server with nothing registered or sent yet.</summary>
        public static EGovApiServer Start()
        {
            return new EGovApiServer();
        }

        /// <summary>The certificates (thumbprints) registered for a user id; empty when the user id is unknown.</summary>
        public List<string> GetCertificateThumbprints(string userId)
        {
            lock (m_Sync)
            {
                return m_Users.TryGetValue(userId ?? string.Empty, out var certs) ? certs.ConvertAll(c => c.Thumbprint) : new List<string>();
            }
        }

        /// <summary>The send numbers of the packages received, in order.</summary>
        public List<string> GetSendNumbers()
        {
            lock (m_Sync)
            {
                return m_Packages.ConvertAll(p => p.SendNumber);
            }
        }

        /// <summary>The files of a sent package (folder/file name and content), as the server unpacked them.</summary>
        public Dictionary<string, byte[]> GetPackageFiles(string sendNumber)
        {
            lock (m_Sync)
            {
                var package = m_Packages.Find(p => p.SendNumber == sendNumber);
                return package == null ? new Dictionary<string, byte[]>() : new Dictionary<string, byte[]>(package.Files);
            }
        }

        protected override (HttpStatusCode Status, string ContentType, string Body) Answer(HttpListenerRequest request)
        {
            Reply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                lock (m_Sync)
                {
                    reply = Route(request.HttpMethod, request.RawUrl, request.Headers["x-eGovAPI-AccessKey"], body);
                }
            }
            catch (Exception ex)
            {
                reply = Reply.Error(HttpStatusCode.InternalServerError, ex.Message);
            }
            return (reply.Status, "application/xml; charset=utf-8", reply.Xml);
        }

        private Reply Route(string method, string rawUrl, string accessKey, string body)
        {
            const string prefix = "/shinsei/1/";
            if (!rawUrl.StartsWith(prefix, StringComparison.Ordinal))
            {
                return Reply.Error(HttpStatusCode.NotFound, "API がありません。");
            }
            var path = Uri.UnescapeDataString(rawUrl.Substring(prefix.Length));
            if (method == "POST" && path == "authentication/user")
            {
                return RegistUser(body);
            }
            if (method == "POST" && path == "authentication/login")
            {
                return Login(body);
            }
            if (method == "POST" && path.StartsWith("authentication/certificate/", StringComparison.Ordinal))
            {
                return ChangeCertificate(path.Substring("authentication/certificate/".Length), body);
            }
            if (accessKey == null || !m_AccessKeys.TryGetValue(accessKey, out var userId))
            {
                return Reply.Error(HttpStatusCode.Unauthorized, "アクセスキーが無効です。");
            }
            var parts = path.Split('/');
            if (method == "POST" && path == "access/apply")
            {
                return Apply(userId, body);
            }
            if (method == "GET" && path.StartsWith("access/apply;date=", StringComparison.Ordinal))
            {
                return FindSent(userId, path.Substring("access/apply;date=".Length));
            }
            if (method == "GET" && parts.Length == 3 && parts[0] == "access" && parts[1] == "apply")
            {
                return FindApplied(userId, parts[2]);
            }
            if (method == "GET" && parts.Length == 3 && parts[0] == "access" && parts[1] == "notice")
            {
                return FindNotices(userId, parts[2]);
            }
            if (method == "GET" && parts.Length == 4 && parts[0] == "access" && (parts[1] == "officialdocument" || parts[1] == "comment"))
            {
                return GetNotice(userId, parts[1] == "officialdocument", parts[2], parts[3]);
            }
            if (method == "PUT" && parts.Length == 2 && parts[0] == "access" && (parts[1] == "officialdocument" || parts[1] == "comment"))
            {
                return CompleteNotice(userId, parts[1] == "officialdocument", body);
            }
            return Reply.Error(HttpStatusCode.NotFound, "API がありません。");
        }

        // ---- authentication ----

        private Reply RegistUser(string body)
        {
            var doc = LoadSigned(body, out var signer, out var error);
            if (doc == null)
            {
                return Reply.Error(HttpStatusCode.BadRequest, error);
            }
            var userId = Text(doc, "DataRoot/ApplData/UserID");
            if (string.IsNullOrEmpty(userId) || userId.Length < 8 || userId.Length > 12 || !userId.All(c => c < 128 && char.IsLetterOrDigit(c)))
            {
                return Reply.Error(HttpStatusCode.BadRequest, "利用者IDは半角英数字8文字以上12文字以内で指定してください。");
            }
            if (m_Users.TryGetValue(userId, out var certs) && !certs.Any(c => c.Thumbprint == signer.Thumbprint))
            {
                return Reply.Error(HttpStatusCode.Conflict, "この利用者IDはほかの電子証明書で登録されています。");
            }
            if (certs == null)
            {
                m_Users[userId] = new List<X509Certificate2> { signer };
            }
            return Reply.Ok(HttpStatusCode.Created, null);
        }

        private Reply Login(string body)
        {
            var doc = LoadSigned(body, out var signer, out var error);
            if (doc == null)
            {
                return Reply.Error(HttpStatusCode.BadRequest, error);
            }
            var userId = Text(doc, "DataRoot/ApplData/UserID");
            if (!IsRegistered(userId, signer))
            {
                return Reply.Error(HttpStatusCode.Unauthorized, "利用者IDまたは電子証明書が登録されていません。");
            }
            var accessKey = Guid.NewGuid().ToString("N");
            m_AccessKeys[accessKey] = userId;
            return Reply.Ok(HttpStatusCode.OK, "<AccessKey>" + accessKey + "</AccessKey>");
        }

        private Reply ChangeCertificate(string work, string body)
        {
            var doc = LoadSigned(body, out var signer, out var error);
            if (doc == null)
            {
                return Reply.Error(HttpStatusCode.BadRequest, error);
            }
            var userId = Text(doc, "DataRoot/ApplData/UserID");
            if (!m_Users.TryGetValue(userId ?? string.Empty, out var certs))
            {
                return Reply.Error(HttpStatusCode.Unauthorized, "利用者IDが登録されていません。");
            }
            switch (work)
            {
                case "append":
                    {
                        if (!IsRegistered(userId, signer))
                        {
                            return Reply.Error(HttpStatusCode.Unauthorized, "署名した電子証明書が登録されていません。");
                        }
                        var target = Certificate(doc, "AddX509Certificate");
                        if (certs.Any(c => c.Thumbprint == target.Thumbprint))
                        {
                            return Reply.Error(HttpStatusCode.Conflict, "追加する電子証明書は登録済みです。");
                        }
                        certs.Add(target);
                        break;
                    }
                case "update":
                    {
                        var old = Certificate(doc, "X509Certificate");
                        var index = certs.FindIndex(c => c.Thumbprint == old.Thumbprint);
                        if (index < 0)
                        {
                            return Reply.Error(HttpStatusCode.Unauthorized, "更新前の電子証明書が登録されていません。");
                        }
                        if (certs.Any(c => c.Thumbprint == signer.Thumbprint))
                        {
                            return Reply.Error(HttpStatusCode.Conflict, "更新後の電子証明書は登録済みです。");
                        }
                        certs[index] = signer;
                        break;
                    }
                case "delete":
                    {
                        if (!IsRegistered(userId, signer))
                        {
                            return Reply.Error(HttpStatusCode.Unauthorized, "署名した電子証明書が登録されていません。");
                        }
                        var target = Certificate(doc, "DelX509Certificate");
                        if (!certs.Any(c => c.Thumbprint == target.Thumbprint))
                        {
                            return Reply.Error(HttpStatusCode.NotFound, "削除する電子証明書が登録されていません。");
                        }
                        if (certs.Count == 1)
                        {
                            return Reply.Error(HttpStatusCode.Conflict, "最後の電子証明書は削除できません。");
                        }
                        certs.RemoveAll(c => c.Thumbprint == target.Thumbprint);
                        break;
                    }
                default:
                    return Reply.Error(HttpStatusCode.NotFound, "API がありません。");
            }
            return Reply.Ok(HttpStatusCode.OK, null);
        }

        private bool IsRegistered(string userId, X509Certificate2 cert)
        {
            return userId != null && m_Users.TryGetValue(userId, out var certs) && certs.Any(c => c.Thumbprint == cert.Thumbprint);
        }

        private static X509Certificate2 Certificate(XmlDocument doc, string name)
        {
            return new X509Certificate2(Convert.FromBase64String(Text(doc, "DataRoot/ApplData/" + name)));
        }

        // ---- applications ----

        private Reply Apply(string userId, string body)
        {
            var doc = new XmlDocument();
            doc.LoadXml(body);
            var fileData = Text(doc, "DataRoot/ApplData/Upload/FileData");
            if (string.IsNullOrEmpty(fileData))
            {
                return Reply.Error(HttpStatusCode.BadRequest, "申請データがありません。");
            }
            var files = new Dictionary<string, byte[]>();
            using (var zip = new ZipArchive(new MemoryStream(Convert.FromBase64String(fileData)), ZipArchiveMode.Read, false, Encoding.GetEncoding("Shift_JIS")))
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
            var errors = new List<string>();
            var applies = new List<AppliedProcedure>();
            foreach (var folder in files.Keys.Select(k => k.Substring(0, Math.Max(0, k.IndexOf('/')))).Distinct().OrderBy(f => f, StringComparer.Ordinal))
            {
                applies.Add(CheckFolder(folder, files, errors));
            }
            if (errors.Count > 0)
            {
                var content = new StringBuilder("<ErrorCount>" + errors.Count + "</ErrorCount>");
                errors.ForEach(e => content.Append(e));
                return Reply.Error(HttpStatusCode.BadRequest, "申請データの検証でエラーが発生しました。", content.ToString());
            }
            var package = new SentPackage
            {
                UserId = userId,
                SendNumber = DateTime.Now.ToString("yyyyMMdd") + (++m_Sequence).ToString("0000000000"),
                SendDate = DateTime.Now,
                Files = files,
                Applies = applies,
            };
            applies.ForEach(apply => Examine(package, apply));
            m_Packages.Add(package);
            return Reply.Ok(HttpStatusCode.Accepted, "<SendNumber>" + package.SendNumber + "</SendNumber><SendDate>" + package.SendDate.ToString(DateFormat) + "</SendDate>");
        }

        /// <summary>Checks one procedure folder: its kousei.xml, and every signed configuration file against the file it signs.</summary>
        private AppliedProcedure CheckFolder(string folder, Dictionary<string, byte[]> files, List<string> errors)
        {
            var apply = new AppliedProcedure { FolderName = folder };
            void fail(string fileName, string content)
            {
                errors.Add("<Error><FolderName>" + Escape(folder) + "</FolderName><FileName>" + Escape(fileName) + "</FileName><Content>" + Escape(content) + "</Content></Error>");
            }
            if (!files.TryGetValue(folder + "/kousei.xml", out var kouseiData))
            {
                fail("kousei.xml", "構成管理情報がありません。");
                return apply;
            }
            var kousei = LoadXml(kouseiData);
            apply.ProcName = Text(kousei, "DataRoot/構成情報/管理情報/手続名称");
            apply.Destination = Text(kousei, "DataRoot/構成情報/提出先情報/提出先識別子");
            apply.DestinationName = Text(kousei, "DataRoot/構成情報/提出先情報/提出先名称");
            foreach (XmlNode attach in kousei.SelectNodes("DataRoot/構成情報/添付書類属性情報"))
            {
                var name = Text(attach, "添付書類ファイル名称");
                if (!files.ContainsKey(folder + "/" + name))
                {
                    fail(name, "構成管理情報に記載されたファイルがありません。");
                }
                apply.Documents.Add(Text(attach, "添付書類名称"));
            }
            foreach (var configName in files.Keys.Where(k => k.StartsWith(folder + "/kousei", StringComparison.Ordinal) && k != folder + "/kousei.xml"))
            {
                var config = LoadXml(files[configName]);
                var signatures = config.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).Cast<XmlElement>().ToList();
                if (signatures.Count == 0)
                {
                    fail(configName.Substring(folder.Length + 1), "署名がありません。");
                    continue;
                }
                foreach (var signature in signatures)
                {
                    if (!Verify(config, signature, uri => files.TryGetValue(folder + "/" + Uri.UnescapeDataString(uri), out var data) ? data : null, out var signer, out var error))
                    {
                        fail(configName.Substring(folder.Length + 1), error);
                    }
                    else
                    {
                        apply.Signers.Add(signer.GetNameInfo(X509NameType.SimpleName, false));
                    }
                }
            }
            return apply;
        }

        /// <summary>
        /// The office's examination of an arrived procedure: without a submission destination it fails with an error report;
        /// otherwise it ends with an official document (a notice of what arrived) and a comment.
        /// </summary>
        private void Examine(SentPackage package, AppliedProcedure apply)
        {
            apply.ArriveID = DateTime.Now.ToString("yyyyMMdd") + (++m_Sequence).ToString("0000000000");
            if (string.IsNullOrEmpty(apply.Destination) || string.IsNullOrEmpty(apply.DestinationName))
            {
                apply.Status = "手続終了（エラー）";
                package.ErrorReport.AppendLine("<tr><td>" + Escape(apply.ProcName) + "</td><td>" + Escape(apply.FolderName) + "</td><td>提出先が見つかりません。</td></tr>");
                return;
            }
            apply.Status = "審査終了";
            var notice = new StringBuilder();
            notice.AppendLine("到達番号：" + apply.ArriveID);
            notice.AppendLine("手続名称：" + apply.ProcName);
            notice.AppendLine("提出先：" + apply.DestinationName);
            notice.AppendLine("署名：" + string.Join("、", apply.Signers.Distinct()));
            apply.Documents.ForEach(d => notice.AppendLine("書類：" + d));
            apply.Notices.Add(new Notice
            {
                Official = true,
                NoticeSubID = "1",
                DocTitle = "受理通知書",
                IssueDate = package.SendDate,
                DownloadExpiredDate = package.SendDate.AddDays(90),
                FileData = Zip("受理通知書.txt", notice.ToString()),
            });
            apply.Notices.Add(new Notice
            {
                Official = false,
                NoticeSubID = "1",
                DocTitle = "受付のお知らせ",
                IssueDate = package.SendDate,
                FileData = Encoding.UTF8.GetBytes(apply.DestinationName + "は、" + apply.ProcName + "を受け付けました。"),
            });
        }

        private Reply FindSent(string userId, string range)
        {
            var dates = range.Split('-');
            var from = DateTime.ParseExact(dates[0], "yyyyMMdd", null);
            var to = DateTime.ParseExact(dates[1], "yyyyMMdd", null).AddDays(1);
            var content = new StringBuilder();
            foreach (var package in m_Packages.Where(p => p.UserId == userId && p.SendDate >= from && p.SendDate < to))
            {
                content.Append("<PackageApply><SendNumber>" + package.SendNumber + "</SendNumber><SendDate>" + package.SendDate.ToString(DateFormat)
                    + "</SendDate><SupplementaryMessage></SupplementaryMessage>");
                package.Applies.ForEach(apply => content.Append("<Apply>" + ApplyCounts(apply) + "</Apply>"));
                content.Append("</PackageApply>");
            }
            return Reply.Ok(HttpStatusCode.OK, content.ToString());
        }

        private Reply FindApplied(string userId, string sendNumber)
        {
            var package = m_Packages.Find(p => p.UserId == userId && p.SendNumber == sendNumber);
            if (package == null)
            {
                return Reply.Error(HttpStatusCode.NotFound, "送信番号の申請がありません。");
            }
            var content = new StringBuilder("<SendNumber>" + sendNumber + "</SendNumber>");
            package.Applies.ForEach(apply => content.Append("<Apply>" + ApplyCounts(apply) + "<Status>" + Escape(apply.Status) + "</Status></Apply>"));
            if (package.ErrorReport.Length > 0)
            {
                var html = "<html><head><meta charset=\"utf-8\"><title>申請案件 " + sendNumber + "</title></head><body><h1>申請案件 " + sendNumber
                    + " のエラー</h1><table><tr><th>手続名称</th><th>フォルダ</th><th>内容</th></tr>" + package.ErrorReport + "</table></body></html>";
                content.Append("<ErrorFile>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(html)) + "</ErrorFile>");
            }
            return Reply.Ok(HttpStatusCode.OK, content.ToString());
        }

        private Reply FindNotices(string userId, string arriveId)
        {
            var apply = FindApply(userId, arriveId);
            if (apply == null)
            {
                return Reply.Error(HttpStatusCode.NotFound, "到達番号の申請がありません。");
            }
            var content = new StringBuilder("<ArriveID>" + arriveId + "</ArriveID>");
            foreach (var notice in apply.Notices)
            {
                if (notice.Official)
                {
                    content.Append("<Official><NoticeSubID>" + notice.NoticeSubID + "</NoticeSubID><AllowedDate>" + notice.IssueDate.ToString(DateFormat)
                        + "</AllowedDate><DocTitle>" + Escape(notice.DocTitle) + "</DocTitle><DownloadExpiredDate>" + notice.DownloadExpiredDate.ToString(DateFormat)
                        + "</DownloadExpiredDate><DownloadDate>" + (notice.CompletedDate == default(DateTime) ? string.Empty : notice.CompletedDate.ToString(DateFormat))
                        + "</DownloadDate><ExpiredDateFlag>" + (DateTime.Now > notice.DownloadExpiredDate ? 1 : 0) + "</ExpiredDateFlag></Official>");
                }
                else
                {
                    content.Append("<Comment><NoticeSubID>" + notice.NoticeSubID + "</NoticeSubID><IssueDate>" + notice.IssueDate.ToString(DateFormat)
                        + "</IssueDate><DocTitle>" + Escape(notice.DocTitle) + "</DocTitle><Reading>" + (notice.CompletedDate == default(DateTime) ? string.Empty : "1")
                        + "</Reading></Comment>");
                }
            }
            return Reply.Ok(HttpStatusCode.OK, content.ToString());
        }

        private Reply GetNotice(string userId, bool official, string arriveId, string noticeSubId)
        {
            var notice = FindApply(userId, arriveId)?.Notices.Find(n => n.Official == official && n.NoticeSubID == noticeSubId);
            if (notice == null)
            {
                return Reply.Error(HttpStatusCode.NotFound, official ? "公文書がありません。" : "コメントがありません。");
            }
            if (official && DateTime.Now > notice.DownloadExpiredDate)
            {
                return Reply.Error(HttpStatusCode.Gone, "公文書の取得期限を過ぎています。");
            }
            return Reply.Ok(HttpStatusCode.OK, "<ArriveID>" + arriveId + "</ArriveID><NoticeSubID>" + noticeSubId + "</NoticeSubID><Download><FileData>"
                + Convert.ToBase64String(notice.FileData) + "</FileData></Download>");
        }

        private Reply CompleteNotice(string userId, bool official, string body)
        {
            var doc = new XmlDocument();
            doc.LoadXml(body);
            var notice = FindApply(userId, Text(doc, "DataRoot/ApplData/ArriveID"))?.Notices
                .Find(n => n.Official == official && n.NoticeSubID == Text(doc, "DataRoot/ApplData/NoticeSubID"));
            if (notice == null)
            {
                return Reply.Error(HttpStatusCode.NotFound, official ? "公文書がありません。" : "コメントがありません。");
            }
            if (notice.CompletedDate == default(DateTime))
            {
                notice.CompletedDate = DateTime.Now;
            }
            return Reply.Ok(HttpStatusCode.OK, "<DownloadDate>" + notice.CompletedDate.ToString(DateFormat) + "</DownloadDate>");
        }

        private AppliedProcedure FindApply(string userId, string arriveId)
        {
            return m_Packages.Where(p => p.UserId == userId).SelectMany(p => p.Applies).FirstOrDefault(a => a.ArriveID == arriveId);
        }

        private static string ApplyCounts(AppliedProcedure apply)
        {
            var officials = apply.Notices.Where(n => n.Official).ToList();
            var comments = apply.Notices.Where(n => !n.Official).ToList();
            return "<ProcName>" + Escape(apply.ProcName) + "</ProcName><ArriveID>" + apply.ArriveID + "</ArriveID>"
                + "<CommentCountNotRead>" + comments.Count(n => n.CompletedDate == default(DateTime)) + "</CommentCountNotRead><CommentCount>" + comments.Count + "</CommentCount>"
                + "<DocCountNotDownload>" + officials.Count(n => n.CompletedDate == default(DateTime)) + "</DocCountNotDownload><DocCount>" + officials.Count + "</DocCount>";
        }

        // ---- XML and signatures ----

        /// <summary>Loads a request and verifies its enveloped signature; the signer is the certificate of the signature.</summary>
        private static XmlDocument LoadSigned(string body, out X509Certificate2 signer, out string error)
        {
            signer = null;
            var doc = new XmlDocument { PreserveWhitespace = true };
            try
            {
                doc.LoadXml(body);
            }
            catch (XmlException)
            {
                error = "XMLの形式が正しくありません。";
                return null;
            }
            var signature = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).Cast<XmlElement>().FirstOrDefault();
            if (signature == null)
            {
                error = "署名がありません。";
                return null;
            }
            return Verify(doc, signature, uri => null, out signer, out error) ? doc : null;
        }

        /// <summary>
        /// Verifies an XML signature: every reference's digest (same-document references canonicalized, other references
        /// resolved to file contents) and the signature value over the canonical SignedInfo with the certificate in KeyInfo.
        /// </summary>
        private static bool Verify(XmlDocument doc, XmlElement signature, Func<string, byte[]> resolve, out X509Certificate2 signer, out string error)
        {
            signer = null;
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ds", SignedXml.XmlDsigNamespaceUrl);
            var certText = signature.SelectSingleNode("ds:KeyInfo/ds:X509Data/ds:X509Certificate", ns)?.InnerText;
            var signedInfo = (XmlElement)signature.SelectSingleNode("ds:SignedInfo", ns);
            var signatureValue = signature.SelectSingleNode("ds:SignatureValue", ns)?.InnerText;
            if (certText == null || signedInfo == null || signatureValue == null)
            {
                error = "署名の形式が正しくありません。";
                return false;
            }
            signer = new X509Certificate2(Convert.FromBase64String(certText));
            // Digests here are always SHA-256 over inclusive C14N, and the signature is always RSA
            // PKCS#1 with SHA-256. The DigestMethod, SignatureMethod, CanonicalizationMethod and
            // Transforms named in SignedInfo are never read. XML Signature processing, as in
            // SignedXml, instead follows whatever those elements name.
            using (var sha256 = SHA256.Create())
            {
                foreach (XmlElement reference in signedInfo.SelectNodes("ds:Reference", ns))
                {
                    var uri = reference.GetAttribute("URI");
                    byte[] data;
                    if (uri.StartsWith("#", StringComparison.Ordinal))
                    {
                        var id = Uri.UnescapeDataString(uri.Substring(1));
                        var target = doc.SelectSingleNode("//*[@Id='" + id + "' or @ID='" + id + "' or @id='" + id + "']") as XmlElement;
                        if (target == null)
                        {
                            error = "署名の対象 " + id + " がありません。";
                            return false;
                        }
                        data = Canonicalize(target);
                    }
                    else
                    {
                        data = resolve(uri);
                        if (data == null)
                        {
                            error = "署名の対象 " + Uri.UnescapeDataString(uri) + " がありません。";
                            return false;
                        }
                    }
                    var digest = reference.SelectSingleNode("ds:DigestValue", ns)?.InnerText;
                    if (Convert.ToBase64String(sha256.ComputeHash(data)) != digest)
                    {
                        error = "署名の対象 " + Uri.UnescapeDataString(uri.TrimStart('#')) + " が改ざんされています。";
                        return false;
                    }
                }
                var hash = sha256.ComputeHash(Canonicalize(signedInfo));
                var deformatter = new RSAPKCS1SignatureDeformatter(signer.PublicKey.Key);
                deformatter.SetHashAlgorithm("SHA256");
                if (!deformatter.VerifySignature(hash, Convert.FromBase64String(signatureValue)))
                {
                    error = "署名を検証できません。";
                    return false;
                }
            }
            error = null;
            return true;
        }

        /// <summary>The canonical form (C14N) of an element with the namespaces in scope.</summary>
        private static byte[] Canonicalize(XmlElement element)
        {
            var single = new XmlDocument { PreserveWhitespace = true };
            single.LoadXml(element.OuterXml);
            var transform = new XmlDsigC14NTransform();
            transform.LoadInput(single);
            using (var stream = (Stream)transform.GetOutput(typeof(Stream)))
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        private static XmlDocument LoadXml(byte[] data)
        {
            var doc = new XmlDocument { PreserveWhitespace = true };
            using (var stream = new MemoryStream(data))
            {
                doc.Load(stream);
            }
            return doc;
        }

        private static string Text(XmlNode node, string xpath) => node.SelectSingleNode(xpath)?.InnerText;

        private static string Escape(string value) => System.Security.SecurityElement.Escape(value ?? string.Empty);

        private static byte[] Zip(string name, string text)
        {
            using (var buffer = new MemoryStream())
            {
                using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, true, Encoding.UTF8))
                using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), Encoding.UTF8))
                {
                    writer.Write(text);
                }
                return buffer.ToArray();
            }
        }

        private sealed class Reply
        {
            public HttpStatusCode Status;
            public string Xml;

            public static Reply Ok(HttpStatusCode status, string applData)
            {
                return new Reply { Status = status, Xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><DataRoot><Result><Code>0</Code><Message></Message></Result><ApplData>" + applData + "</ApplData></DataRoot>" };
            }

            public static Reply Error(HttpStatusCode status, string message, string applData = null)
            {
                return new Reply { Status = status, Xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><DataRoot><Result><Code>1</Code><Message>" + Escape(message) + "</Message></Result><ApplData>" + applData + "</ApplData></DataRoot>" };
            }
        }

        private sealed class SentPackage
        {
            public string UserId;
            public string SendNumber;
            public DateTime SendDate;
            public Dictionary<string, byte[]> Files;
            public List<AppliedProcedure> Applies;
            public readonly StringBuilder ErrorReport = new StringBuilder();
        }

        private sealed class AppliedProcedure
        {
            public string FolderName;
            public string ProcName;
            public string Destination;
            public string DestinationName;
            public string ArriveID;
            public string Status;
            public readonly List<string> Documents = new List<string>();
            public readonly List<string> Signers = new List<string>();
            public readonly List<Notice> Notices = new List<Notice>();
        }

        private sealed class Notice
        {
            public bool Official;
            public string NoticeSubID;
            public string DocTitle;
            public DateTime IssueDate;
            public DateTime DownloadExpiredDate;
            public DateTime CompletedDate;
            public byte[] FileData;
        }
    }
}
