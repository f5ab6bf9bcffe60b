using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Gov 電子申請システムとのやりとりの、画面をまたいで共通の部分（利用者ID、ログイン、署名、電子証明書の変更）です。
    /// </summary>
    internal class EGovClientSession
    {
        /// <summary>
        /// The constructor reads this profile entry and RegistUserId writes it, so both must use
        /// the same section and key.
        /// </summary>
        private const string ProfileSection = "DenshiShinsei.EGov";
        private const string ProfileUserId = "UserId";

        private readonly ClientProcessInfo m_ClientInfo;

        /// <summary>
        /// セッションを作成します。体験版・visitor実行ではデモプロキシを使います。
        /// </summary>
        public EGovClientSession(ClientProcessInfo clientInfo)
        {
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException(nameof(clientInfo));
            Proxy = EGovProxyFactory.Create(clientInfo);
            using (var profile = ProfileSettings.CreateRoamingUserProfile(clientInfo))
            {
                // The default is empty, meaning no user ID is registered.
                UserId = profile.Sections[ProfileSection].Entries[ProfileUserId].GetString(string.Empty);
            }
        }

        /// <summary>
        /// e-Gov のプロキシ
        /// </summary>
        public EGovProxy Proxy { get; }

        /// <summary>
        /// 登録済みの利用者ID（未登録なら空）
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// ログインで取得したアクセスキー（未ログインなら null）
        /// </summary>
        public char[] AccessKey { get; private set; }

        /// <summary>
        /// ログインに使った電子証明書
        /// </summary>
        public X509Certificate2 LoginCertificate { get; private set; }

        /// <summary>
        /// 待機ダイアログを表示して e-Gov の処理を実行します。
        /// </summary>
        public T Run<T>(IWin32Window owner, string message, Func<Task<T>> call)
        {
            return RunWithWaitDialog(owner, message, call);
        }

        /// <summary>
        /// 待機ダイアログを表示して処理を実行します（e-Gov とマイナポータルの共通）。
        /// </summary>
        internal static T RunWithWaitDialog<T>(IWin32Window owner, string message, Func<Task<T>> call)
        {
            // The call runs inside the wait dialog's callback and is blocked on there. Any
            // exception is kept and rethrown only after the dialog has closed, wrapped in a
            // TormetoException with the original as the inner exception.
            T result = default(T);
            Exception error = null;
            using (var dialog = new WaitDialog { CancelEnabled = false, ProgressBarStyle = ProgressBarStyle.Marquee })
            {
                dialog.Callback = (context, state) =>
                {
                    context.Message = message;
                    try
                    {
                        // GetAwaiter().GetResult() rethrows the task's own exception rather than
                        // an AggregateException.
                        result = call().GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                };
                dialog.ShowDialog(owner);
            }
            if (error != null)
            {
                throw new TormetoException(error.Message, error);
            }
            return result;
        }

        /// <summary>
        /// 電子証明書を読み込みます（体験版では入力がないので null）。
        /// </summary>
        public X509Certificate2 GetCertificate(IWin32Window owner, string filePath, SecureString password)
        {
            // Callers treat null as a failure only outside demo mode. Here it is the normal demo
            // result.
            if (Proxy.IsDemoMode)
            {
                return null;
            }
            var result = PayX509CertTool.Get(filePath, password);
            if (result.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(owner, CommonDialogExclamationMessage.GetReadCertificateFailure(result.ErrorCode, result.ErrorMessage), m_ClientInfo.Caption);
                return null;
            }
            return result.BusinessValue;
        }

        /// <summary>
        /// 利用者IDと電子証明書を登録します。
        /// </summary>
        /// <returns>登録したら true</returns>
        public bool RegistUserId(IWin32Window owner)
        {
            using (var dialog = new UserIdRegisterDialog(m_ClientInfo, Proxy.IsTestMode, Proxy.IsDemoMode, UserId))
            {
                string registeredUserId = null;
                // The handler runs while the dialog is open, and setting Cancel keeps it open for
                // another try. registeredUserId is set only after a successful registration, so an
                // OK result alone is not enough.
                dialog.OkClicked += (sender, e) =>
                {
                    var cert = GetCertificate(dialog, dialog.FilePath, dialog.Password);
                    if (cert == null && !Proxy.IsDemoMode)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // In demo mode cert is null, so the confirmation is skipped before
                    // cert.Subject is read.
                    if (!Proxy.IsDemoMode && !TormetoMessageBox.ShowQuestion(dialog, CertificateCheckDialogGuideMessage.GetEGovUserId(dialog.UserId) + Environment.NewLine + Environment.NewLine + cert.Subject, m_ClientInfo.Caption, true))
                    {
                        e.Cancel = true;
                        return;
                    }
                    var result = Run(dialog, "利用者IDを登録しています。", () => Proxy.RegistUserIdAsync(dialog.UserId, cert));
                    if (result.Status != BusinessStatus.Success)
                    {
                        TormetoMessageBox.ShowExclamation(dialog, result.ErrorMessage, m_ClientInfo.Caption);
                        e.Cancel = true;
                        return;
                    }
                    registeredUserId = dialog.UserId;
                };
                if (dialog.ShowDialog(owner) != DialogResult.OK || registeredUserId == null)
                {
                    return false;
                }
                UserId = registeredUserId;
                // In demo mode the new ID lives only in this session and is never written to the
                // profile.
                if (!Proxy.IsDemoMode)
                {
                    using (var profile = ProfileSettings.CreateRoamingUserProfile(m_ClientInfo))
                    {
                        profile.Sections[ProfileSection].Entries[ProfileUserId].SetString(UserId);
                        profile.Save();
                    }
                }
                TormetoMessageBox.ShowInformation(owner, "利用者IDを登録しました。", m_ClientInfo.Caption);
                return true;
            }
        }

        /// <summary>
        /// 電子証明書を指定して e-Gov にログインし、アクセスキーを取得します。
        /// 申請の送信では「電子証明書の選択」、照会では「利用者認証」のダイアログを使います。
        /// </summary>
        /// <returns>ログインしたら true</returns>
        public bool Login(IWin32Window owner, bool forSigning)
        {
            // Both dialogs use the same LoginCore handler. An OK result means the handler did not
            // cancel, so the login succeeded.
            if (forSigning)
            {
                using (var dialog = new EGovCertificateSelectDialog(m_ClientInfo, Proxy.IsTestMode, Proxy.IsDemoMode, EGovCertificateSelectDialogType.CertificateSelect))
                {
                    dialog.OkClicked += (sender, e) => e.Cancel = !LoginCore(dialog, dialog.FilePath, dialog.Password);
                    return dialog.ShowDialog(owner) == DialogResult.OK && AccessKey != null;
                }
            }
            using (var dialog = new UserAuthenticateDialog(m_ClientInfo, Proxy.IsTestMode, Proxy.IsDemoMode, UserAuthenticateDialogType.UserAuthenticate))
            {
                dialog.OkClicked += (sender, e) => e.Cancel = !LoginCore(dialog, dialog.FilePath, dialog.Password);
                return dialog.ShowDialog(owner) == DialogResult.OK && AccessKey != null;
            }
        }

        private bool LoginCore(IWin32Window owner, string filePath, SecureString password)
        {
            var cert = GetCertificate(owner, filePath, password);
            if (cert == null && !Proxy.IsDemoMode)
            {
                return false;
            }
            var result = Run(owner, "e-Gov電子申請システムにログインしています。", () => Proxy.LoginAsync(UserId, cert));
            if (result.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(owner, result.ErrorMessage, m_ClientInfo.Caption);
                return false;
            }
            // AccessKey and LoginCertificate are set together and only on success, so a failed
            // retry keeps the earlier values. In demo mode LoginCertificate becomes null.
            AccessKey = result.BusinessValue;
            LoginCertificate = cert;
            return true;
        }

        /// <summary>
        /// 署名に使う電子証明書を追加します。利用者が「いいえ」と答えるまで「署名の追加」ダイアログを表示します。
        /// </summary>
        /// <returns>キャンセルされたら false</returns>
        public bool AddSignatures(IWin32Window owner, List<X509Certificate2> certList)
        {
            // Each Yes opens one dialog. Cancelling returns false at once, and certificates
            // already added stay in the caller's certList.
            while (TormetoMessageBox.ShowQuestion(owner, "申請データに署名を追加しますか？", m_ClientInfo.Caption, false))
            {
                using (var dialog = new EGovCertificateSelectDialog(m_ClientInfo, Proxy.IsTestMode, Proxy.IsDemoMode, EGovCertificateSelectDialogType.SignatureAdd))
                {
                    X509Certificate2 cert = null;
                    dialog.OkClicked += (sender, e) =>
                    {
                        cert = GetCertificate(dialog, dialog.FilePath, dialog.Password);
                        // In demo mode cert is null, so the dialog closes without adding anything.
                        e.Cancel = cert == null && !Proxy.IsDemoMode;
                    };
                    if (dialog.ShowDialog(owner) != DialogResult.OK)
                    {
                        return false;
                    }
                    if (cert != null)
                    {
                        certList.Add(cert);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// e-Gov に登録した電子証明書を追加・更新・削除します。
        /// </summary>
        /// <returns>変更したら true</returns>
        public bool ChangeCertificate(IWin32Window owner)
        {
            using (var dialog = new EGovCertificateChangeDialog(m_ClientInfo, Proxy.IsDemoMode))
            {
                dialog.OkClicked += (sender, e) => e.Cancel = !ChangeCertificateCore(dialog);
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                {
                    return false;
                }
            }
            TormetoMessageBox.ShowInformation(owner, "電子証明書を変更しました。", m_ClientInfo.Caption);
            return true;
        }

        private bool ChangeCertificateCore(EGovCertificateChangeDialog dialog)
        {
            var workType = dialog.WorkType;
            var targetCert = GetCertificate(dialog, dialog.TargetFilePath, dialog.TargetPassword);
            // The login certificate is read only if the target certificate was read. This way one
            // attempt shows at most one read error. In demo mode both are null and the check
            // dialog is skipped.
            var loginCert = targetCert == null ? null : GetCertificate(dialog, dialog.LoginFilePath, dialog.LoginPassword);
            if (!Proxy.IsDemoMode)
            {
                if (targetCert == null || loginCert == null)
                {
                    return false;
                }
                using (var checkDialog = new CertificateChangeCheckDialog(m_ClientInfo, workType, targetCert, loginCert))
                {
                    if (checkDialog.ShowDialog(dialog) != DialogResult.OK)
                    {
                        return false;
                    }
                }
            }
            // Update passes the login certificate first, while append and delete pass the target
            // first. Keep each order matched to its proxy method.
            Func<Task<BusinessResult>> call;
            switch (workType)
            {
                case CertificateWorkType.EGovAppend:
                    call = () => Proxy.AppendCertificateAsync(UserId, targetCert, loginCert);
                    break;
                case CertificateWorkType.EGovUpdate:
                    call = () => Proxy.UpdateCertificateAsync(UserId, loginCert, targetCert);
                    break;
                case CertificateWorkType.EGovDelete:
                    call = () => Proxy.DeleteCertificateAsync(UserId, targetCert, loginCert);
                    break;
                // This is thrown from inside the OkClicked handler, so it leaves through the
                // dialog's OK processing rather than returning false.
                default:
                    throw new TormetoArgumentException("想定外の電子証明書に対する作業の種類が指定されました。");
            }
            var result = Run(dialog, "電子証明書を変更しています。", call);
            if (result.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(dialog, result.ErrorMessage, m_ClientInfo.Caption);
                return false;
            }
            return true;
        }
    }
}
