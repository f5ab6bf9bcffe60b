using System;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナポータルとのやりとりの、画面をまたいで共通の部分（ログイン、電子証明書の更新）です。
    /// </summary>
    internal class MynaClientSession
    {
        /// <summary>
        /// The section and entry names are shared by the constructor's read and SaveAccountId's
        /// write, so the saved account ID is found again the next time a session is created.
        /// </summary>
        private const string ProfileSection = "DenshiShinsei.Myna";
        private const string ProfileAccountId = "AccountId";

        private readonly ClientProcessInfo m_ClientInfo;
        private readonly BEKaisha m_Kaisha;

        /// <summary>
        /// セッションを作成します。体験版・visitor実行ではデモプロキシを使います。
        /// </summary>
        public MynaClientSession(ClientProcessInfo clientInfo, BEKaisha kaisha)
        {
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException(nameof(clientInfo));
            m_Kaisha = kaisha ?? throw new ArgumentNullException(nameof(kaisha));
            Proxy = MynaProxyFactory.Create(clientInfo);
            using (var profile = ProfileSettings.CreateRoamingUserProfile(clientInfo))
            {
                // AccountId starts from the roaming user profile, so an ID saved by an earlier
                // certificate login lets ChangeCertificate run without logging in again.
                AccountId = profile.Sections[ProfileSection].Entries[ProfileAccountId].GetString(string.Empty);
            }
        }

        /// <summary>
        /// マイナポータルのプロキシ
        /// </summary>
        public MynaProxy Proxy { get; }

        /// <summary>
        /// 電子証明書でログインした利用者ID（アカウントID、未ログインなら空）
        /// </summary>
        public string AccountId { get; private set; }

        /// <summary>
        /// ログイン方式
        /// </summary>
        public MynaLoginType LoginType { get; private set; }

        /// <summary>
        /// ログインに使った電子証明書（gBizIDでは null）
        /// </summary>
        public X509Certificate2 LoginCertificate { get; private set; }

        /// <summary>
        /// 法人番号（gBizIDでのログインと申請に使います）
        /// </summary>
        public string CorporateNumber
        {
            get { return m_Kaisha.MyNumber; }
        }

        /// <summary>
        /// 待機ダイアログを表示してマイナポータルの処理を実行します。
        /// </summary>
        public T Run<T>(IWin32Window owner, string message, Func<Task<T>> call)
        {
            return EGovClientSession.RunWithWaitDialog(owner, message, call);
        }

        /// <summary>
        /// 電子証明書を読み込みます（体験版では入力がないので null）。
        /// </summary>
        public X509Certificate2 GetCertificate(IWin32Window owner, string filePath, SecureString password)
        {
            // In demo mode no file is read. Callers accept a null certificate only when IsDemoMode
            // is true.
            if (Proxy.IsDemoMode)
            {
                return null;
            }
            var result = PayX509CertTool.Get(filePath, password);
            if (result.Status != BusinessStatus.Success)
            {
                // The message is shown here, so callers only need to see null to keep their dialog
                // open.
                TormetoMessageBox.ShowExclamation(owner, CommonDialogExclamationMessage.GetReadCertificateFailure(result.ErrorCode, result.ErrorMessage), m_ClientInfo.Caption);
                return null;
            }
            return result.BusinessValue;
        }

        /// <summary>
        /// ログイン方式（gBizID か電子証明書か）を選んで、マイナポータルにログインします。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="denshiShinsei">申請者の電話番号とメールアドレスを持つ電子申請の情報</param>
        /// <returns>ログインしたら true</returns>
        public bool Login(IWin32Window owner, BEDenshiShinsei denshiShinsei)
        {
            if (TormetoMessageBox.ShowQuestion(owner, "gBizIDでマイナポータルにログインしますか？" + Environment.NewLine + "「いいえ」を選ぶと、電子証明書でログインします。", m_ClientInfo.Caption, false))
            {
                var result = Run(owner, "gBizIDで認証しています。ブラウザで認証を完了してください。", () => Proxy.LoginByGBizIdAsync(denshiShinsei, CorporateNumber, CancellationToken.None));
                if (result.Status != BusinessStatus.Success)
                {
                    TormetoMessageBox.ShowExclamation(owner, result.ErrorMessage, m_ClientInfo.Caption);
                    return false;
                }
                // A gBizID login saves no account ID. ChangeCertificate still needs one from a
                // certificate login.
                LoginType = MynaLoginType.GBizId;
                // Cleared so that a certificate from an earlier certificate login is not kept
                // after switching to gBizID.
                LoginCertificate = null;
                // A successful response without an access_key still counts as not logged in.
                return Proxy.IsAccessKeyAvailable;
            }

            using (var dialog = new EGovCertificateSelectDialog(m_ClientInfo, Proxy.IsTestMode, Proxy.IsDemoMode, EGovCertificateSelectDialogType.CertificateSelect))
            {
                // Login runs inside the OK handler. On failure the dialog stays open so the user
                // can retry, and messages are owned by the dialog.
                dialog.OkClicked += (sender, e) => e.Cancel = !LoginByECertCore(dialog, dialog.FilePath, dialog.Password, denshiShinsei);
                // The dialog must close with OK and an access key must exist.
                return dialog.ShowDialog(owner) == DialogResult.OK && Proxy.IsAccessKeyAvailable;
            }
        }

        private bool LoginByECertCore(IWin32Window owner, string filePath, SecureString password, BEDenshiShinsei denshiShinsei)
        {
            var cert = GetCertificate(owner, filePath, password);
            // In demo mode a null certificate goes on to the demo proxy.
            if (cert == null && !Proxy.IsDemoMode)
            {
                return false;
            }
            var result = Run(owner, "マイナポータルにログインしています。", () => Proxy.LoginByECertAsync(denshiShinsei, cert));
            if (result.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(owner, result.ErrorMessage, m_ClientInfo.Caption);
                return false;
            }
            // Session state changes only after the server accepts the login.
            LoginType = MynaLoginType.EGov;
            LoginCertificate = cert;
            SaveAccountId(result.BusinessValue);
            return true;
        }

        /// <summary>
        /// ログアウトします（アクセスキーを破棄します）。
        /// </summary>
        public void Logout()
        {
            // LoginType and AccountId are kept, so a later certificate change can still use the
            // saved account ID.
            Proxy.ClearAccessKey();
            LoginCertificate = null;
        }

        /// <summary>
        /// マイナポータルの利用者の電子証明書を、更新後の電子証明書に更新します。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="denshiShinsei">申請者の電話番号とメールアドレスを持つ電子申請の情報</param>
        /// <returns>更新したら true</returns>
        public bool ChangeCertificate(IWin32Window owner, BEDenshiShinsei denshiShinsei)
        {
            // AccountId comes from a certificate login or from the profile. Demo mode skips this
            // requirement.
            if (string.IsNullOrEmpty(AccountId) && !Proxy.IsDemoMode)
            {
                TormetoMessageBox.ShowExclamation(owner, "マイナポータルに電子証明書でログインしていません。" + Environment.NewLine + "先に電子証明書でログインして申請してください。", m_ClientInfo.Caption);
                return false;
            }
            X509Certificate2 newCert;
            X509Certificate2 oldCert;
            // The new certificate is chosen first. The second dialog is shown only if the first
            // was confirmed.
            if (!SelectCertificate(owner, CertificateChangeDialogCaption.GetTargetCertificateCaption(CertificateWorkType.MynaUpdate), out newCert)
                || !SelectCertificate(owner, "更新前の電子証明書", out oldCert))
            {
                return false;
            }
            // The check dialog needs real certificates, and in demo mode both are null.
            if (!Proxy.IsDemoMode)
            {
                using (var checkDialog = new CertificateChangeCheckDialog(m_ClientInfo, CertificateWorkType.MynaUpdate, newCert, oldCert))
                {
                    if (checkDialog.ShowDialog(owner) != DialogResult.OK)
                    {
                        return false;
                    }
                }
            }
            // The proxy authenticates again with oldCert on its own, so this works whichever way
            // the session is logged in.
            var result = Run(owner, "電子証明書を更新しています。", () => Proxy.UpdateCertificateAsync(AccountId, denshiShinsei.ShinseiTel, denshiShinsei.ShinseiMailAddress, oldCert, newCert));
            if (result.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(owner, result.ErrorMessage, m_ClientInfo.Caption);
                return false;
            }
            // The account ID returned by the server replaces the saved one.
            SaveAccountId(result.BusinessValue);
            TormetoMessageBox.ShowInformation(owner, "電子証明書を更新しました。", m_ClientInfo.Caption);
            return true;
        }

        /// <summary>
        /// 題名を付けた「電子証明書の選択」ダイアログで電子証明書を選びます。
        /// </summary>
        /// <returns>選んだら true（体験版では証明書は null）</returns>
        private bool SelectCertificate(IWin32Window owner, string caption, out X509Certificate2 cert)
        {
            // Set by the OK handler. cert is assigned even when ok is false, so callers check the
            // return value first.
            X509Certificate2 selected = null;
            using (var dialog = new EGovCertificateSelectDialog(m_ClientInfo, Proxy.IsTestMode, Proxy.IsDemoMode, EGovCertificateSelectDialogType.CertificateSelect))
            {
                dialog.Text = caption;
                dialog.OkClicked += (sender, e) =>
                {
                    selected = GetCertificate(dialog, dialog.FilePath, dialog.Password);
                    // A failed read keeps the dialog open, except in demo mode where null is
                    // expected.
                    e.Cancel = selected == null && !Proxy.IsDemoMode;
                };
                var ok = dialog.ShowDialog(owner) == DialogResult.OK;
                cert = selected;
                return ok;
            }
        }

        /// <summary>
        /// 利用者ID（アカウントID）を覚えます（体験版では保存しません）。
        /// </summary>
        private void SaveAccountId(string accountId)
        {
            // Demo mode changes neither the property nor the profile.
            if (Proxy.IsDemoMode)
            {
                return;
            }
            AccountId = accountId;
            using (var profile = ProfileSettings.CreateRoamingUserProfile(m_ClientInfo))
            {
                profile.Sections[ProfileSection].Entries[ProfileAccountId].SetString(AccountId);
                profile.Save();
            }
        }
    }
}
