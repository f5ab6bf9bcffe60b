/*
 * A modal dialog that collects the e-Gov certificate work to do (add, update or delete), plus two
 * .p12 files and their passwords: the certificate being worked on and the one used to log in.
 * Pressing OK checks both paths first, then copies paths and passwords into public properties,
 * with passwords as read-only SecureString instances. It then tries to open both certificates and
 * finally raises OkClicked so a caller can still keep the dialog open. In demo mode the inputs are
 * disabled and both validation stages are skipped, so empty values reach the properties. The
 * password SecureStrings belong to the dialog and are disposed with it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClCommon;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Gov電子証明書変更ダイアログのクラスです。
    /// </summary>
    public partial class EGovCertificateChangeDialog : TormetoDialog
    {
        /// <summary>
        /// コンストラクタのへの引数を保持するメンバ変数です。
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo;
        /// <summary>
        /// When true, OnLoad disables every input and adds a simulation status label, and
        /// ClickOkButton skips path and certificate validation.
        /// </summary>
        private readonly bool m_IsDemoMode;

        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="clientInfo">クライアントの情報を格納した構造体。</param>
        /// <param name="isDemoMode">シミュレーションモードで使用しているかどうか。</param>
        public EGovCertificateChangeDialog(ClientProcessInfo clientInfo, bool isDemoMode)
            : this()
        {
            // コンストラクタの引数をチェックする
            if (clientInfo == null)
            {
                // Validation messages use m_ClientInfo.Caption as their title, so a null value is
                // rejected here rather than at the first message box.
                throw new ArgumentNullException("clientInfo");
            }

            // 引数の情報を覚える。
            m_ClientInfo = clientInfo;
            // Both fields are readonly, so the mode chosen here holds for the dialog's whole life.
            m_IsDemoMode = isDemoMode;
        }

        /// <summary>
        /// デフォルトのコンストラクタです。
        /// </summary>
        private EGovCertificateChangeDialog()
        {
            // Must run first, because the controls passed to InitializeStatusMessage below are
            // created only inside InitializeComponent.
            InitializeComponent();

            // ステータスメッセージ表示用コントロールの初期化
            InitializeStatusMessage(TextTargetPassword, string.Empty);
            // The private constructor is reached only through the public one, so every dialog also
            // gets the null check and the mode.
            InitializeStatusMessage(TextLoginPassword, string.Empty);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 選択された作業種別を取得します。
        /// </summary>
        public CertificateWorkType WorkType
        {
            // Reads the radio buttons on every call instead of caching, so it reflects the current
            // choice; the designer checks RadioAdd, giving EGovAppend until the user changes it.
            get
            {
                if (this.RadioAdd.Checked)
                {
                    return CertificateWorkType.EGovAppend;
                }
                else if (this.RadioUpdate.Checked)
                {
                    return CertificateWorkType.EGovUpdate;
                }
                else if (this.RadioDelete.Checked)
                {
                    return CertificateWorkType.EGovDelete;
                }
                else
                {
                    // Thrown when none of the three buttons is checked, which also reaches callers
                    // such as the validation messages and the caption handler.
                    throw new InvalidOperationException("作業ラジオボタンが想定外のチェック状態になっています。");
                }
            }
        }

        /// <summary>
        /// 選択された追加する証明書のファイルパスを取得します。
        /// </summary>
        public string TargetFilePath { get; private set; }

        /// <summary>
        /// 入力された追加する証明書のパスワードを取得します。
        /// </summary>
        public SecureString TargetPassword { get; private set; }

        /// <summary>
        /// 選択されたログイン用証明書のファイルパスを取得します。
        /// </summary>
        public string LoginFilePath { get; private set; }

        /// <summary>
        /// 入力されたログイン用証明書のパスワードを取得します。
        /// </summary>
        public SecureString LoginPassword { get; private set; }

        #endregion

        #region điều khiển sự kiện

        /// <summary>
        /// OKボタンがクリックされたときのイベントです。
        /// </summary>
        public event CancelEventHandler OkClicked;

        #endregion

        #region ダイアログイベント

        /// <summary>
        /// ダイアログがロードされたときのイベントの処理です。
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // After the base load, demo mode locks the inputs and then the layout is refit. Each
            // group's height becomes its flow panel's bottom (20 + 59 = 79 with designer values),
            // and the login group is moved 9 px below the target group (309 + 9 = 318). The window
            // height is then set so the band from the Cancel button's top to the window bottom
            // starts GroupWork.Top (12) below the login group; with designer values 397 + 12 =
            // 409, the Cancel top already in place.
            base.OnLoad(e);

            if (m_IsDemoMode)
            {
                this.PathSetTargetFile.Enabled = false;
                this.TextTargetPassword.Enabled = false;
                this.CheckTargetPasswordChar.Enabled = false;

                this.PathSetLoginFile.Enabled = false;
                this.TextLoginPassword.Enabled = false;
                this.CheckLoginPasswordChar.Enabled = false;

                // Spring makes the label take the remaining status bar width, so the right
                // alignment pushes the text to the far right.
                var label = new ToolStripStatusLabel()
                {
                    Spring = true,
                    TextAlign = ContentAlignment.MiddleRight,
                    Text = "受付システムへの接続をシミュレート中"
                };
                this.StatusBar.Items.Add(label);
            }

            /* GroupBoxの高さを調整する */
            GroupTarget.Height = FlowLayoutTarget.Bottom;

            /* GroupBoxの高さを調整する */
            GroupLogin.Height = FlowLayoutLogin.Bottom;

            /* GroupBoxの配置を調整する */
            this.GroupLogin.Top = this.GroupTarget.Bottom + this.GroupLogin.Margin.Top;

            /* サイズを調整する */
            this.Height = this.GroupLogin.Bottom + this.GroupWork.Top + this.Height - ButtonCancel.Top;
        }

        /// <summary>
        /// Each early exit sets DialogResult to None so the dialog stays open for correction; a
        /// later OK click runs the whole sequence again.
        /// </summary>
        protected override void ClickOkButton()
        {
            base.ClickOkButton();

            // Path checks run before anything is copied, so a failed check leaves the properties
            // from any earlier click unchanged.
            if (!m_IsDemoMode)
            {
                // 入力項目の検証
                if (!ValidateFormItemValues())
                {
                    // ダイアログを表示したままにする。
                    DialogResult = DialogResult.None;
                    return;
                }
            }

            // 入力された値を覚える。
            this.TargetFilePath = this.PathSetTargetFile.PathText;
            // A previous click may already have created a SecureString; it is disposed before
            // being replaced so no copy of the old password is left behind.
            if (this.TargetPassword != null)
            {
                this.TargetPassword.Dispose();
            }
            // Copies the text one character at a time; an empty box gives an empty SecureString
            // rather than null.
            this.TargetPassword = new SecureString();
            var targetPasswordText = this.TextTargetPassword.Text;
            for (int i = 0; i < targetPasswordText.Length; i++)
            {
                char c = targetPasswordText[i];
                this.TargetPassword.AppendChar(c);
            }
            // Made read-only so callers receiving the property cannot append to or change the
            // stored password.
            this.TargetPassword.MakeReadOnly();

            this.LoginFilePath = this.PathSetLoginFile.PathText;
            if (this.LoginPassword != null)
            {
                this.LoginPassword.Dispose();
            }
            this.LoginPassword = new SecureString();
            var loginPasswordText = this.TextLoginPassword.Text;
            for (int i = 0; i < loginPasswordText.Length; i++)
            {
                char c = loginPasswordText[i];
                this.LoginPassword.AppendChar(c);
            }
            this.LoginPassword.MakeReadOnly();

            // In demo mode the certificates are never opened, so paths and passwords may be empty
            // or point nowhere.
            if (!m_IsDemoMode)
            {
                // 証明書を検証する
                if (!this.ValidateCertificates(
                    targetFilePath: this.TargetFilePath,
                    targetPassword: this.TargetPassword,
                    loginFilePath: this.LoginFilePath,
                    loginPassword: this.LoginPassword))
                {
                    // ダイアログを表示したままにする。
                    DialogResult = DialogResult.None;
                    return;
                }
            }

            // 検証結果に問題なし。

            var event_ = new CancelEventArgs();
            // With no subscribers the event is skipped and Cancel stays false, so the dialog
            // closes with the result set by the base click.
            this.OkClicked?.Invoke(this, event_);
            if (event_.Cancel)
            {
                // A subscriber that sets Cancel keeps the dialog open even though every check
                // passed.
                DialogResult = DialogResult.None;
                return;
            }
        }
        /// <summary>
        /// 入力項目の値を検証します。
        /// </summary>
        private bool ValidateFormItemValues()
        {
            // The && short-circuits, so the login path is checked only after the target path
            // passes, and at most one message is shown per click.
            return this.ValidateTargetFilePath()
                && this.ValidateLoginFilePath();
        }

        /// <summary>
        /// 追加する証明書のファイルパスを検証します。
        /// </summary>
        private bool ValidateTargetFilePath()
        {
            // Checks run from cheapest to most specific: empty, file existence, then the control's
            // own CheckPath; each failure shows one message and moves focus to the path box.
            if (string.IsNullOrEmpty(this.PathSetTargetFile.PathText))
            {
                // The wording depends on WorkType, so the message matches the chosen add, update
                // or delete work.
                TormetoMessageBox.ShowExclamation(this, EGovDialogExclamationMessage.GetNotInputTargetCertificateFilePath(this.WorkType), m_ClientInfo.Caption);
                this.PathSetTargetFile.Focus();
                return false;
            }
            if (!System.IO.File.Exists(this.PathSetTargetFile.PathText))
            {
                TormetoMessageBox.ShowExclamation(this, EGovDialogExclamationMessage.GetNotExistTargetCertificateFile(this.WorkType), m_ClientInfo.Caption);
                this.PathSetTargetFile.Focus();
                return false;
            }
            var pathCheckResult = this.PathSetTargetFile.CheckPath();
            if (pathCheckResult.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(this, pathCheckResult.ErrorMessage, m_ClientInfo.Caption);
                this.PathSetTargetFile.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// ログイン用証明書のファイルパスを検証します。
        /// </summary>
        private bool ValidateLoginFilePath()
        {
            // Same sequence as the target path, but with fixed messages because the login
            // certificate does not depend on the work type.
            if (string.IsNullOrEmpty(this.PathSetLoginFile.PathText))
            {
                TormetoMessageBox.ShowExclamation(this, "e-Gov電子申請システムログイン用電子証明書のファイルを指定してください。", m_ClientInfo.Caption);
                this.PathSetLoginFile.Focus();
                return false;
            }
            if (!System.IO.File.Exists(this.PathSetLoginFile.PathText))
            {
                TormetoMessageBox.ShowExclamation(this, "e-Gov電子申請システムログイン用電子証明書のファイルが存在しません。", m_ClientInfo.Caption);
                this.PathSetLoginFile.Focus();
                return false;
            }
            var pathCheckResult = this.PathSetLoginFile.CheckPath();
            if (pathCheckResult.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(this, pathCheckResult.ErrorMessage, m_ClientInfo.Caption);
                this.PathSetLoginFile.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 選択された証明書ファイルを検証します。
        /// </summary>
        private bool ValidateCertificates(string targetFilePath, SecureString targetPassword, string loginFilePath, SecureString loginPassword)
        {
            // Short-circuits like the path checks, so the login certificate is opened only when
            // the target certificate validates.
            return this.ValidateTargetCertificate(targetFilePath, targetPassword)
                && this.ValidateLoginCertificate(loginFilePath, loginPassword);
        }

        /// <summary>
        /// 追加する証明書のための選択されたファイルを検証します。
        /// </summary>
        private bool ValidateTargetCertificate(string filePath, SecureString password)
        {
           // Validate returns a status with a string error code. The first listed code shows the
           // not-exist message and focuses the path, and the second shows the wrong-password
           // message and focuses the password box. Any other code shows a generic read failure
           // carrying the code and message, and focus stays where it is.
           var result = PayX509CertTool.Validate(filePath, password);
            if (result.Status != BusinessStatus.Success)
            {
                switch (result.ErrorCode)
                {
                    case "-2146885623":
                        TormetoMessageBox.ShowExclamation(this, EGovDialogExclamationMessage.GetNotExistTargetCertificateFile(this.WorkType), m_ClientInfo.Caption);
                        this.PathSetTargetFile.Focus();
                        return false;

                    case "-2147024810":
                        TormetoMessageBox.ShowExclamation(this, EGovDialogExclamationMessage.GetIncorrectTargetCertificatePassword(this.WorkType), m_ClientInfo.Caption);
                        this.TextTargetPassword.Focus();
                        return false;

                    default:
                        TormetoMessageBox.ShowExclamation(this, CommonDialogExclamationMessage.GetReadCertificateFailure(result.ErrorCode, result.ErrorMessage), m_ClientInfo.Caption);
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ログイン用に選択されたファイルを検証します。
        /// </summary>
        private bool ValidateLoginCertificate(string filePath, SecureString password)
        {
            // Same mapping as the target certificate, with fixed login-specific messages and focus
            // on the login controls.
            var result = PayX509CertTool.Validate(filePath, password);
            if (result.Status != BusinessStatus.Success)
            {
                switch (result.ErrorCode)
                {
                    case "-2146885623":
                        TormetoMessageBox.ShowExclamation(this, "e-Gov電子申請システムログイン用電子証明書のファイルが存在しません。", m_ClientInfo.Caption);
                        this.PathSetLoginFile.Focus();
                        return false;

                    case "-2147024810":
                        TormetoMessageBox.ShowExclamation(this, "e-Gov電子申請システムログイン用電子証明書のパスワードに誤りがあります。", m_ClientInfo.Caption);
                        this.TextLoginPassword.Focus();
                        return false;

                    default:
                        TormetoMessageBox.ShowExclamation(this, CommonDialogExclamationMessage.GetReadCertificateFailure(result.ErrorCode, result.ErrorMessage), m_ClientInfo.Caption);
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 作業が変更された時に GroupTerget の Caption を変更します。
        /// </summary>
        private void RadioWorkType_CheckedChanged(object sender, EventArgs e)
        {
            // Runs for each radio button whose state changes and rebuilds the target group caption
            // from WorkType.
            this.GroupTarget.Text = CertificateChangeDialogCaption.GetTargetCertificateCaption(this.WorkType);
        }

        /// <summary>
        /// 追加する証明書のパスワードのマスク設定を変更します。
        /// </summary>
        private void CheckTargetPasswordChar_CheckedChanged(object sender, EventArgs e)
        {
            // Assigns '\0' while the box is checked and otherwise restores '*', the designer
            // default.
            TextTargetPassword.PasswordChar = this.CheckTargetPasswordChar.Checked ? '\0' : '*';
        }

        /// <summary>
        /// ログイン用証明書のパスワードのマスク設定を変更します。
        /// </summary>
        private void CheckLoginPassword_CheckedChanged(object sender, EventArgs e)
        {
            // Same toggle as the target password, applied to the login password box.
            TextLoginPassword.PasswordChar = this.CheckLoginPasswordChar.Checked ? '\0' : '*';
        }
        #endregion

        /// <summary>
        /// リソースを解放します。
        /// </summary>
        /// <param name="disposing">マネージリソースの解放が必要かどうか。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            // The password SecureStrings are owned by the dialog, so a caller must finish using
            // TargetPassword and LoginPassword before disposing it.
            if (disposing)
            {
                if (this.TargetPassword != null)
                {
                    this.TargetPassword.Dispose();
                }
                if (this.LoginPassword != null)
                {
                    this.LoginPassword.Dispose();
                }
            }

            // Called last so the base releases its resources after this class's own objects.
            base.Dispose(disposing);
        }
    }
}
