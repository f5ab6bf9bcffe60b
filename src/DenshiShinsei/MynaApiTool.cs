/*
 * Builds a request for each API endpoint from MynaApiConfig's base URL, API version, software ID
 * and password, and hands it to MynaHttpAccessor, which returns the raw status and body for the
 * caller to parse. Provider authentication puts the credentials in the query string.
 * Certificate-based calls sign data with the certificate's RSA private key and send the base64
 * signature and the certificate as file parts. Submissions choose their extra fields by login
 * type: GBizId adds the software ID and corporate number, while EGov adds the signature and
 * certificate. gBizID user authentication opens a browser and waits on a caller-supplied
 * HttpListener for the redirect that carries the result.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Net;
using System.Threading;
using System.Collections.Specialized;
using System.Diagnostics;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナンバー対応一太郎API
    /// </summary>
    /// <remarks>
    /// マイナンバー対応一太郎APIのインターフェイス仕様書（第3.0版）を参照
    /// </remarks>
    internal class MynaApiTool
    {
        /// <summary>
        /// Loaded once when the tool is constructed; every method reads its URL, version and
        /// credentials from this one instance.
        /// </summary>
        public MynaApiConfig Config { get; } = MynaApiConfig.Load();

        /// <summary>
        /// 提供者自身の認証
        /// </summary>
        /// <param name="loginType">ログイン方式</param>
        /// <param name="corporateNumber">企業識別番号</param>
        /// <param name="redirectUrl">リダイレクトURL</param>
        public async Task<MynaApiResult> AuthenticateProviderAsync(MynaLoginType loginType, string corporateNumber, string redirectUrl)
        {
            var qs = HttpUtility.ParseQueryString(String.Empty);
            // EGov maps to "01" and GBizId to "02". Any other value throws before a request is
            // built.
            qs["authentication_method"]
                = (loginType == MynaLoginType.EGov) ? "01"
                : (loginType == MynaLoginType.GBizId) ? "02"
                : throw new TormetoArgumentException("loginType");
            // The ID and password travel in the query string. PostAsync is given no fields or
            // files, so the POST has no body.
            qs["id"] = Config.SoftwareId;
            qs["password"] = Config.Password;
            // Only GBizId uses the corporate number and redirect URL, and it requires both. Under
            // EGov they are ignored, even when non-null.
            if (loginType == MynaLoginType.GBizId)
            {
                qs["corporate_number"] = corporateNumber ?? throw new ArgumentNullException(nameof(corporateNumber));
                qs["redirect_url"] = redirectUrl ?? throw new ArgumentNullException(nameof(redirectUrl));
            }
            // Setting Path replaces whatever path Config.Url has, so the result is always
            // host/Application/api/{version}/accounts/authenticate_provider, whatever path the
            // base URL carries.
            var uriBuilder = new UriBuilder(Config.Url)
            {
                Path = $"Application/api/{Config.ApiVersion}/accounts/authenticate_provider",
                Query = qs.ToString(),
            };
                
            // A null access key means no X-Access-Key header is sent.
            return await MynaHttpAccessor.PostAsync(uriBuilder.Uri, null, null, null).ConfigureAwait(false);
        }

        /// <summary>
        /// 利用者の電子証明書による認証
        /// <para>利用者更新時に使用</para>
        /// </summary>
        /// <param name="accessKey">アクセスキー</param>
        /// <param name="telephone">申請者の電話番号</param>
        /// <param name="mailAddress">申請者のメールアドレス</param>
        /// <param name="cert">電子証明書</param>
        public async Task<MynaApiResult> AuthenticateUserByECertAsync(string accessKey, string telephone, string mailAddress, X509Certificate2 cert)
        {
            // Relative resolution keeps the base path only up to its last slash: a base ending
            // "/base/" gives ".../base/Application/api/...", while one ending "/base" gives
            // ".../Application/api/...".
            var uri = new Uri(Config.Url, $"Application/api/{Config.ApiVersion}/accounts/cert/authenticate_user");
            // The null checks sit inside the initializer, so a missing argument throws before
            // anything is signed or sent. The access key goes here as a form field, not as a
            // header.
            var formFields = new Dictionary<string, string>()
            {
                ["id"] = Config.SoftwareId,
                ["telephone"] = telephone ?? throw new ArgumentNullException(nameof(telephone)),
                ["mail_address"] = mailAddress ?? throw new ArgumentNullException(nameof(mailAddress)),
                ["access_key"] = accessKey ?? throw new ArgumentNullException(nameof(accessKey)),
            };
            // The signed data is the access key's UTF-8 bytes, and the initializer above has
            // already rejected a null key. An empty key yields an empty signature part, because
            // GetSign returns empty input unchanged.
            var files = new Dictionary<string, byte[]>()
            {
                ["signature"] = GetSign(System.Text.Encoding.UTF8.GetBytes(accessKey), cert ?? throw new ArgumentNullException(nameof(cert))),
                ["certificate"] = GetCertData(cert),
            };
            return await MynaHttpAccessor.PostAsync(uri, null, formFields, files).ConfigureAwait(false);
        }

        /// <summary>
        /// Opens the gBizID authentication page in a browser, then reads requests from listener
        /// until one carries error_code or access_key. It writes a completion page to that request
        /// and returns its query parameters. The listener must already be started on the address
        /// the browser is redirected to.
        /// </summary>
        public async Task<NameValueCollection> AuthenticateUserByGBizIdAsync(string accessKey, HttpListener listener, CancellationToken cancellationToken)
        {
            var qs = HttpUtility.ParseQueryString(String.Empty);
            qs["access_key"] = accessKey ?? throw new ArgumentNullException(nameof(accessKey));
            var uriBuilder = new UriBuilder(Config.Url)
            {
                Path = $"Application/api/{Config.ApiVersion}/accounts/gbiz_id/authenticate_user",
                Query = qs.ToString(),
            };
            // The listener is checked after the URL is built but before a browser is launched, so
            // a null listener opens nothing.
            if (listener == null)
                throw new ArgumentNullException(nameof(listener));

            try
            {
                // Passing a URL string to Process.Start hands it to the shell, which opens it in
                // the associated browser.
                Process.Start(uriBuilder.ToString());
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // URLを開くブラウザがない環境（Mono など）でも、認証の結果は待ち受けに届くので待ちます
            }
            HttpListenerContext context;
            NameValueCollection responseQueryParams;
            // Requests that carry neither error_code nor access_key are skipped, and the loop
            // waits for the next one.
            do
            {
                context = await listener.GetContextAsync(cancellationToken).ConfigureAwait(false);
                responseQueryParams = HttpUtility.ParseQueryString(context.Request.Url.Query);
                // error_code is checked first, so a request carrying both error_code and
                // access_key is treated as a failure.
                if (!String.IsNullOrEmpty(responseQueryParams["error_code"]))
                {
                    // 認証エラー→失敗終了
                    PayOAuthTool.WriteCompletedResponse("gBizID認証", $@"<div>認証できませんでした。</div><div>このウインドウを閉じてください。</div>", context.Response);
                    return responseQueryParams;
                }
            }
            while (String.IsNullOrEmpty(responseQueryParams["access_key"]));
            // The returned collection holds access_key together with any other parameters from the
            // redirect, for the caller to read.
            PayOAuthTool.WriteCompletedResponse("gBizID認証", $@"<div>認証が完了しました。</div><div>このウインドウを閉じてください。</div>", context.Response);
            return responseQueryParams;
        }


        /// <summary>
        /// マイナンバー制度対応形式申請
        /// <para>新規届出、変更・取消届出、異動届出等を申請</para>
        /// </summary>
        /// <param name="accessKey">アクセスキー</param>
        /// <param name="loginType">ログイン方式</param>
        /// <param name="cert">電子証明書</param>
        /// <param name="corporateNumber">企業識別番号</param>
        /// <param name="applicationZipData">申請形式に基づいて作成された申請データ完成済みファイルをzip形式で圧縮したデータ</param>
        /// <param name="remarks">特記事項</param>

        public async Task<MynaApiResult> ApplyMynaFormatAsync(string accessKey, MynaLoginType loginType, X509Certificate2 cert, string corporateNumber, byte[] applicationZipData, string remarks)
        {
            // Apart from this endpoint path, the method is the same as ApplyEGovFormatAsync.
            var uri = new Uri(Config.Url, $"Application/api/{Config.ApiVersion}/apply/submit_application_set");
            var formFields = new Dictionary<string, string>();
            // Under GBizId the access key travels as the header, and the software ID and corporate
            // number go in the form; no signature is sent.
            if (loginType == MynaLoginType.GBizId)
            {
                formFields["id"] = Config.SoftwareId;
                formFields["corporate_number"] = corporateNumber ?? throw new ArgumentNullException(nameof(corporateNumber));
            }
            formFields["oss_type"] = "03";  // 03: 一太郎業務用
            if (!String.IsNullOrEmpty(remarks))
            {
                // Remarks are percent-encoded before being put in the text part, so "A&B 1" is
                // sent as "A%26B%201".
                formFields["remarks"] = Uri.EscapeDataString(remarks);
            }
            var files = new Dictionary<string, byte[]>();
            // The zip is required for both login types.
            files["application_zip"] = applicationZipData ?? throw new ArgumentNullException(nameof(applicationZipData));
            if (loginType == MynaLoginType.EGov)
            {
                // Under EGov the whole zip is signed and a non-null certificate is required. Under
                // GBizId cert is never read and may be null.
                files["signature"] = GetSign(applicationZipData, cert ?? throw new ArgumentNullException(nameof(cert)));
                files["certificate"] = GetCertData(cert);
            }
            return await MynaHttpAccessor.PostAsync(uri, accessKey, formFields, files).ConfigureAwait(false);
        }

        /// <summary>
        /// 回復通知申請形式申請
        /// <para>保険者証回収連絡通知も回復通知申請形式にて申請する</para>
        /// </summary>
        /// <param name="accessKey">アクセスキー</param>
        /// <param name="loginType">ログイン方式</param>
        /// <param name="cert">電子証明書</param>
        /// <param name="corporateNumber">企業識別番号</param>
        /// <param name="applicationZipData">申請形式に基づいて作成された申請データ完成済みファイルをzip形式で圧縮したデータ</param>
        /// <param name="remarks">特記事項</param>
        public async Task<MynaApiResult> ApplyEGovFormatAsync(string accessKey, MynaLoginType loginType, X509Certificate2 cert, string corporateNumber, byte[] applicationZipData, string remarks)
        {
            // Only the endpoint path differs from ApplyMynaFormatAsync; the fields and files are
            // built the same way.
            var uri = new Uri(Config.Url, $"Application/api/{Config.ApiVersion}/apply/submit_previous_application_set");
            var formFields = new Dictionary<string, string>();
            if (loginType == MynaLoginType.GBizId)
            {
                formFields["id"] = Config.SoftwareId;
                formFields["corporate_number"] = corporateNumber ?? throw new ArgumentNullException(nameof(corporateNumber));
            }
            formFields["oss_type"] = "03";    // 一太郎業務用
            if (!String.IsNullOrEmpty(remarks))
            {
                formFields["remarks"] = Uri.EscapeDataString(remarks);
            }
            var files = new Dictionary<string, byte[]>();
            files["application_zip"] = applicationZipData ?? throw new ArgumentNullException(nameof(applicationZipData));
            if (loginType == MynaLoginType.EGov)
            {
                files["signature"] = GetSign(applicationZipData, cert ?? throw new ArgumentNullException(nameof(cert)));
                files["certificate"] = GetCertData(cert);
            }
            return await MynaHttpAccessor.PostAsync(uri, accessKey, formFields, files).ConfigureAwait(false);
        }

        /// <summary>
        /// 申請参照番号取得API
        /// <para>仮参照番号を指定して、受付番号が生成されているか確認・取得する</para>
        /// </summary>
        /// <param name="accessKey">アクセスキー</param>
        /// <param name="tempRefNumber">仮参照番号</param>
        public async Task<MynaApiResult> GetReferenceNumberAsync(string accessKey, string tempRefNumber)
        {
            // tempRefNumber becomes the last path segment. The response's finished flag shows
            // whether a reference number exists yet or the call must be repeated later.
            return await MynaHttpAccessor.GetAsync(
                new Uri(Config.Url, $"Application/api/{Config.ApiVersion}/inquiries/reference_number/{tempRefNumber}"),
                accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 送信状況取得API
        /// <para>申請したものの、まだ処理手続き毎の内容が確定していない申請一覧を取得</para>
        /// </summary>
        /// <param name="accessKey">アクセスキー</param>
        /// <param name="sendDateFrom">申請日時From</param>
        /// <param name="sendDateTo">申請日時To</param>
        /// <param name="remarks">特記事項</param>
        public async Task<MynaApiResult> FindSentListAsync(string accessKey, IntDate sendDateFrom, IntDate sendDateTo, string remarks)
        {
            var qs = HttpUtility.ParseQueryString(String.Empty);
            // An empty IntDate leaves that bound out of the query, so the range stays open on that
            // side.
            if (!sendDateFrom.IsEmpty())
                qs["transmit_datetime_from"] = sendDateFrom.ToSeirekiString("yyyyMMdd") + "000000";
            if (!sendDateTo.IsEmpty())
                qs["transmit_datetime_to"] = sendDateTo.ToSeirekiString("yyyyMMdd") + "235959";
            if (!String.IsNullOrEmpty(remarks))
                qs["remarks"] = remarks;

            var uriBuilder = new UriBuilder(Config.Url)
            {
                Path = $"Application/api/{Config.ApiVersion}/inquiries/list_application_sets",
                Query = Uri.EscapeUriString(HttpUtility.UrlDecode(qs.ToString())),
            };
            return await MynaHttpAccessor.GetAsync(uriBuilder.Uri, accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 申請受付状況取得API
        /// <para>申請した結果、各処理手続き毎の内容が確定した申請一覧を取得</para>
        /// </summary>
        /// <param name="accessKey">アクセスキー</param>
        /// <param name="refNumber">参照番号</param>
        public async Task<MynaApiResult> FindAppliedListAsync(string accessKey, string refNumber)
        {
            // refNumber is the final reference number from GetReferenceNumberAsync, placed as the
            // last path segment of a GET sent with the access-key header.
            return await MynaHttpAccessor.GetAsync(
                new Uri(Config.Url, $"Application/api/{Config.ApiVersion}/inquiries/list_applications/{refNumber}"),
                accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 申請メッセージ通知取得API
        /// <para>2回目以降の申請訂正等のメッセージを取得</para>
        /// </summary>
        /// <param name="accessKey">アクセスキー</param>
        /// <param name="messageId">メッセージID</param>
        public async Task<MynaApiResult> GetMessageAsync(string accessKey, string messageId)
        {
            // Same GET pattern, with the message ID taken from a MynaApiMessage in an earlier list
            // response.
            return await MynaHttpAccessor.GetAsync(
                new Uri(Config.Url, $"Application/api/{Config.ApiVersion}/inquiries/message_application/{messageId}"),
                accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 申請公文書取得API
        /// <para>通知文書・決定通知書受信・保険者証受領などの公文書を取得</para>
        /// </summary>
        /// <param name="accessKey">アクセスキー</param>
        /// <param name="documentId">公文書情報取得API、もしくは申請メッセージ取得APIで取得した公文書関連ID</param>
        public async Task<MynaApiResult> GetOfficialDocumentAsync(string accessKey, string documentId)
        {
            // The response's file_content is base64 text, which MynaApiDocumentApplicationResult
            // keeps as a string.
            return await MynaHttpAccessor.GetAsync(
                new Uri(Config.Url, $"Application/api/{Config.ApiVersion}/inquiries/document_application/{documentId}"),
                accessKey).ConfigureAwait(false);
        }

        /// <summary>
        /// 利用者の電子証明書による認証
        /// <para>利用者更新時に使用</para>
        /// </summary>
        /// <param name="accessKey">アクセスキー</param>
        /// <param name="accountId">利用者ID</param>
        /// <param name="telephone">申請者の電話番号</param>
        /// <param name="mailAddress">申請者のメールアドレス</param>
        /// <param name="cert">電子証明書</param>
        public async Task<MynaApiResult> UpdateCertificateAsync(string accessKey, string accountId, string telephone, string mailAddress, X509Certificate2 cert)
        {
            // Mirrors AuthenticateUserByECertAsync but targets update_user and also sends
            // account_id; the same access-key bytes are signed.
            var uri = new Uri(Config.Url, $"Application/api/{Config.ApiVersion}/accounts/cert/update_user");
            var formFields = new Dictionary<string, string>()
            {
                ["id"] = Config.SoftwareId,
                ["account_id"] = accountId ?? throw new ArgumentNullException(nameof(accountId)),
                ["telephone"] = telephone ?? throw new ArgumentNullException(nameof(telephone)),
                ["mail_address"] = mailAddress ?? throw new ArgumentNullException(nameof(mailAddress)),
                ["access_key"] = accessKey ?? throw new ArgumentNullException(nameof(accessKey)),
            };
            var files = new Dictionary<string, byte[]>()
            {
                ["signature"] = GetSign(System.Text.Encoding.UTF8.GetBytes(accessKey), cert ?? throw new ArgumentNullException(nameof(cert))),
                ["certificate"] = GetCertData(cert),
            };
            // A null key is passed to PostAsync, so the access key goes only in the form, never as
            // a header.
            return await MynaHttpAccessor.PostAsync(uri, null, formFields, files).ConfigureAwait(false);
        }

        /// <summary>
        /// 電子署名
        /// </summary>
        /// <param name="data">申請情報</param>
        byte[] GetSign(byte[] data, X509Certificate2 cert)
        {
            // Null or empty data is returned as-is, unsigned. Otherwise cert must hold an RSA
            // private key: GetRSAPrivateKey returns null when it does not, and the call on that
            // null throws.
            if (data == null || data.Length == 0) return data;
            // Uses SHA-256 with PKCS#1 v1.5 padding. A 2048-bit key gives a 256-byte signature,
            // which becomes 344 base64 characters.
            var sign = cert.GetRSAPrivateKey().SignData(data, System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1);
            return ToBase64EncodedFile(sign);
        }

        /// <summary>
        /// 証明書
        /// </summary>
        /// <param name="cert">電子証明書</param>
        byte[] GetCertData(X509Certificate2 cert)
        {
            // Exports only the DER-encoded public certificate; the private key is not included.
            var certData = cert.Export(X509ContentType.Cert);
            return ToBase64EncodedFile(certData);
        }

        /// <summary>
        /// ファイルをBASE64エンコードする
        /// </summary>
        /// <param name="data">データ</param>
        byte[] ToBase64EncodedFile(byte[] data)
        {
            if (data == null || data.Length == 0) return data;
            // The parts carry base64 text as UTF-8 bytes, not raw binary: every 3 input bytes
            // become 4 ASCII bytes, so 256 bytes become 344.
            return System.Text.Encoding.UTF8.GetBytes(Convert.ToBase64String(data));
        }
    }
}
