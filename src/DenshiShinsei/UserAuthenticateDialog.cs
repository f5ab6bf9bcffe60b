/*
 * Collects a certificate file path and password for user authentication or, with the SignatureAdd
 * type, for adding a signature, and checks them before the dialog may close. The public
 * constructor chains to the private one so InitializeComponent builds the controls first, then
 * stores the client info, test and demo flags and dialog type. OnLoad reads those values to set
 * the title, guide text, test label, demo lock-down and form size. ClickOkButton validates the
 * input, copies the path and a read-only SecureString into FilePath and Password, validates the
 * certificate, then raises OkClicked; a failed check or a cancel from a handler sets DialogResult
 * to None so the dialog stays open. Demo mode skips both validation steps.
 */
using System;
using System.ComponentModel;
using System.Security;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;
using System.Net.Http;
using System.Web;

using TORMETO.BaseFramework;
using TORMETO.UITools;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.CalcTools;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 利用者認証ダイアログを提供します。
    /// </summary>
    public class UserAuthenticateDialog : TormetoDialog
    {
        #region メンバ

        #region プライベートメンバ変数

        /// <summary>
        /// クライアント情報を保持します。
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo = null;

        /// <summary>
        /// テスト運用モード状態を保持します。
        /// </summary>
        private readonly bool m_IsTestMode = false;

        /// <summary>
        /// デモ運用モード状態を保持します。
        /// </summary>
        private readonly bool m_IsDemoMode = false;

        /// <summary>
        /// 利用者認証ダイアログの種類を保持します。
        /// </summary>
        private readonly UserAuthenticateDialogType m_DialogType;

        #endregion

        #region デザイナ変数

        private System.ComponentModel.IContainer components = null;
        private TORMETO.Controls.TormetoGuideLabel GuideMain;
        private TORMETO.Controls.TormetoPathSet PathSetFile;
        private TORMETO.Controls.TormetoLabeledTextBox TextPassword;
        /// <summary>
        /// After AutoSize layout, its Right and Bottom edges are the reference points OnLoad uses
        /// to resize the form.
        /// </summary>
        private TORMETO.Controls.TormetoFlowLayoutPanel FlowLayoutFile;
        private TORMETO.Controls.TormetoCheckBox CheckPasswordChar;
        /// <summary>
        /// Hidden in InitializeComponent; OnLoad shows it only in test mode, and when it stays
        /// hidden the form is also narrowed.
        /// </summary>
        private TORMETO.Controls.TormetoLabel LabelTest;

        #endregion

        #region プロパティ

        /// <summary>
        /// 指定された電子証明書のファイルパスを取得します。
        /// </summary>
        public string FilePath
        {
            get;
            // Set only in ClickOkButton, so it stays null until OK has been pressed once; it is
            // set even when a later certificate check or OkClicked handler keeps the dialog open.
            private set;
        }


        /// <summary>
        /// 指定されたパスワードを取得します。
        /// </summary>
        public SecureString Password
        {
            get;
            // Replaced on each OK press after the previous instance is disposed, and disposed
            // again in Dispose, so callers must use it before the dialog is disposed.
            private set;
        }


        #endregion

        #region イベント

        /// <summary>
        /// [OK]ボタンがクリックされた際に発生します。
        /// </summary>
        public event CancelEventHandler OkClicked;

        #endregion

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="UserAuthenticateDialog"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="clientInfo">クライアント情報。</param>
        /// <param name="isTestMode">テスト運用モード利用状態。</param>
        /// <param name="isDemoMode">デモ運用モード利用状態。</param>
        /// <param name="dialogType">利用者認証ダイアログの種類。</param>
        /// <exception cref="TormetoArgumentException">
        /// 利用者認証、署名の追加ダイアログの種類が、想定外の値の場合にスローされます。
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// 指定された <paramref name="clientInfo"/> が <c>null</c> （C#）または
        /// <c>Nothing</c>（Visual Basic）の場合にスローされます。
        /// </exception>
        public UserAuthenticateDialog(
            ClientProcessInfo clientInfo,
            bool isTestMode,
            bool isDemoMode,
            UserAuthenticateDialogType dialogType) : this() // NOTE: リソースデザイン宣言の StartPosition プロパティより、
                                                            //       デザイン宣言を挟んでコンストラクタ呼び出しが必要。
        {
            #region 入力チェック

            // This check runs after this() has already built the controls, so they exist even when
            // the exception is thrown.
            if (clientInfo == null)
            {
                throw new ArgumentNullException(nameof(clientInfo));
            }

            // NOTE: UserAuthenticateDialogType の型を変更する場合は、次行の条件も変更すること。
            if (!(dialogType == 0 || dialogType == UserAuthenticateDialogType.SignatureAdd))
            {
                // Only the enum value 0 and SignatureAdd pass; OnLoad changes the title and guide
                // only for SignatureAdd, so 0 keeps the designer's user authentication texts.
                throw new TormetoArgumentException("想定外の利用者認証、署名の追加ダイアログの種類が指定されました。");
            }

            #endregion

            // The readonly fields are set only after the chained constructor has finished; OnLoad
            // reads them later, when the form is shown.
            this.m_ClientInfo = clientInfo;
            this.m_IsTestMode = isTestMode;
            this.m_IsDemoMode = isDemoMode;
            this.m_DialogType = dialogType;
        }

        /// <summary>
        /// <see cref="UserAuthenticateDialog"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        private UserAuthenticateDialog()
        {
            // Must run before InitializeStatusMessage, which is given TextPassword and so needs
            // that control to exist.
            this.InitializeComponent();

            // ---------------------------------------------------- //
            // [ステータスメッセージ] 初期化
            // ---------------------------------------------------- //
            this.InitializeStatusMessage(this.TextPassword, string.Empty);
        }

        #endregion

        #region イベント関連

        /// <summary>
        /// イベント[ダイアログが読み込まれたとき]発生
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnLoad(EventArgs e)
        {
            #region ベース部

            base.OnLoad(e);

            #endregion

            #region フォームの初期化

            // Any other type keeps the title and guide text set in InitializeComponent.
            if (this.m_DialogType == UserAuthenticateDialogType.SignatureAdd)
            {
                this.Text = "署名の追加";
                this.GuideMain.Text = SignatureAddDialogGuideMessage.SignatureAdd;
            }

            this.LabelTest.Visible = this.m_IsTestMode;
            if (!this.LabelTest.Visible)
            {
                // Keeps the gap between ButtonCancel's right edge and the form's right edge, but
                // measures it from the panel's right edge instead, so the space the label would
                // use is removed.
                this.Width = this.FlowLayoutFile.Right + this.Width - this.ButtonCancel.Right;
            }

            // In demo mode the input controls are disabled, and ClickOkButton skips both checks,
            // so OK succeeds with whatever the controls hold.
            if (this.m_IsDemoMode)
            {
                // デモ運用
                this.PathSetFile.Enabled = false;
                this.TextPassword.Enabled = false;
                this.CheckPasswordChar.Enabled = false;

                // Spring makes the label take the remaining status bar width, so the right-aligned
                // text sits at the bar's right end.
                var statusLabel = new ToolStripStatusLabel
                {
                    Spring = true,
                    TextAlign = ContentAlignment.MiddleRight,
                    Text = "受付システムへの接続をシミュレート中",
                };
                this.StatusBar.Items.Add(statusLabel);
            }

            // Keeps the distance from ButtonCancel's top to the form's bottom, but starts it at
            // the panel's bottom plus the guide's top margin; with designer values 62 + 59 = 121
            // and 121 + 12 = 133, which equals the cancel button's designer Y.
            this.Height = this.FlowLayoutFile.Bottom + this.GuideMain.Top + this.Height - this.ButtonCancel.Top;

            #endregion
        }

        /// <summary>
        /// イベント[[ＯＫ]ボタンが押された時]発生
        /// </summary>
        protected override void ClickOkButton()
        {
            #region ベース部

            // Each failure path below sets DialogResult to None, which keeps a modal WinForms
            // dialog from closing.
            base.ClickOkButton();

            #endregion

            #region ＯＫボタン押下時の処理

            // ---------------------------------------------------- //
            // フォーム項目の入力値をチェックします。
            // ---------------------------------------------------- //
            if (!this.m_IsDemoMode && !this.ValidateFormItemValues())
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            // ---------------------------------------------------- //
            // フォーム項目から値を取得します。
            // ---------------------------------------------------- //
            this.FilePath = this.PathSetFile.PathText;

            // OK can be pressed again after a failed certificate check or a cancelled OkClicked,
            // so the SecureString from the earlier press is disposed before it is replaced.
            if (this.Password != null)
            {
                this.Password.Dispose();
            }

            this.Password = new SecureString();
            string passwordString = this.TextPassword.Text;
            // In demo mode the text box is disabled, so this copies whatever it holds; an empty
            // text gives an empty SecureString.
            for (int i = 0; i < passwordString.Length; i++)
            {
                char c = passwordString[i];
                this.Password.AppendChar(c);
            }
            // Locks the value so code receiving Password cannot change it; any later AppendChar
            // throws.
            this.Password.MakeReadOnly();

            // ---------------------------------------------------- //
            // 電子証明書を検証します。
            // ---------------------------------------------------- //
            if (!this.m_IsDemoMode && !this.ValidateCertificate(this.FilePath, this.Password))
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            // ---------------------------------------------------- //
            // イベント[OkClicked]発生
            // ---------------------------------------------------- //
            var args = new System.ComponentModel.CancelEventArgs();
            // Handlers can set Cancel to true to keep the dialog open; with no subscribers the
            // args stay uncancelled.
            this.OkClicked?.Invoke(this, args);

            if (args.Cancel)
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            #endregion
        }

        #endregion

        #region メソッド

        #region プライベートメソッド

        /// <summary>
        /// フォーム項目の入力値を検証します。
        /// </summary>
        private bool ValidateFormItemValues()
        {
            // ファイルパスの必須チェック
            if (string.IsNullOrEmpty(this.PathSetFile.PathText))
            {
                TormetoMessageBox.ShowExclamation(
                    this,
                    "電子証明書のファイルを指定してください。",
                    this.m_ClientInfo.Caption);
                this.PathSetFile.Focus();
                return false;
            }
            // The checks run in order: empty path, missing file, then CheckPath. Each stops at the
            // first failure, shows a message under the client caption and returns focus to the
            // path control.
            if (!File.Exists(this.PathSetFile.PathText))
            {
                TormetoMessageBox.ShowExclamation(
                    this,
                    "電子証明書のファイルが存在しません。",
                    this.m_ClientInfo.Caption);
                this.PathSetFile.Focus();
                return false;
            }

            // PCAの共通パス妥当性チェック
            BusinessResult result = this.PathSetFile.CheckPath();
            if (result.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(this, result.ErrorMessage, this.m_ClientInfo.Caption);
                this.PathSetFile.Focus();
                return false;
            }
            return true;
        }

        private bool ValidateCertificate(
            string filePath,
            SecureString password)
        {
            // Receives the same path and SecureString now stored in the properties; on failure,
            // the ErrorCode string picks the message and which control gets focus.
            BusinessResult certificateTestResult = PayX509CertTool.Validate(filePath, password);
            if (certificateTestResult.Status != BusinessStatus.Success)
            {
                switch (certificateTestResult.ErrorCode)
                {
                    case "-2146885623":
                        TormetoMessageBox.ShowExclamation(
                            this,
                            "電子証明書のファイルが存在しません。",
                            this.m_ClientInfo.Caption);
                        this.PathSetFile.Focus();
                        return false;
                    case "-2147024810": // 不正なパスワード
                        TormetoMessageBox.ShowExclamation(
                            this,
                            "パスワードに誤りがあります。",
                            this.m_ClientInfo.Caption);
                        this.TextPassword.Focus();
                        return false;
                    default:
                        // Any other code gets a message built from the code and error message, and
                        // focus is left where it is.
                        TormetoMessageBox.ShowExclamation(
                            this,
                            CommonDialogExclamationMessage.GetReadCertificateFailure(
                                certificateTestResult.ErrorCode,
                                certificateTestResult.ErrorMessage),
                            this.m_ClientInfo.Caption);
                        return false;
                }
            }

            return true;
        }

        private void CheckBoxPasswordChar_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the mask character is cleared to '\0' so the text shows; when
            // unchecked, it goes back to '*', the designer's starting value.
            this.TextPassword.PasswordChar = this.CheckPasswordChar.Checked ? '\0' : '*';
        }

        #endregion

        #region protected メソッド

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The dialog owns the SecureString it created in ClickOkButton, so disposing the form
            // also disposes Password.
            if (disposing && this.Password != null)
            {
                this.Password.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Designer layout: PathSetFile and TextPassword each end a flow line through SetFlowBreak,
        /// so the panel stacks the path, the password and the check box. The check box is indented
        /// by its 110-pixel left margin, and TabStop false leaves it out of the tab order.
        /// LabelTest starts hidden, and the SetChildIndex calls fix the z-order of the form's
        /// controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.GuideMain = new TORMETO.Controls.TormetoGuideLabel();
            this.PathSetFile = new TORMETO.Controls.TormetoPathSet();
            this.TextPassword = new TORMETO.Controls.TormetoLabeledTextBox();
            this.FlowLayoutFile = new TORMETO.Controls.TormetoFlowLayoutPanel();
            this.CheckPasswordChar = new TORMETO.Controls.TormetoCheckBox();
            this.LabelTest = new TORMETO.Controls.TormetoLabel();
            this.FlowLayoutFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(390, 133);
            this.ButtonOK.Text = "OK(F5)";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(468, 133);
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Location = new System.Drawing.Point(468, 133);
            // 
            // GuideMain
            // 
            this.GuideMain.BackColor = System.Drawing.Color.Transparent;
            this.GuideMain.ForeColor = System.Drawing.Color.Black;
            this.GuideMain.Location = new System.Drawing.Point(12, 12);
            this.GuideMain.Margin = new System.Windows.Forms.Padding(0);
            this.GuideMain.MaxLine = 2;
            this.GuideMain.MaxTextLength = 66;
            this.GuideMain.Name = "GuideMain";
            this.GuideMain.Size = new System.Drawing.Size(421, 32);
            this.GuideMain.TabIndex = 0;
            this.GuideMain.Text = "e-Gov電子申請システムにログインします。\r\n電子証明書を指定して、パスワードを入力してください。";
            // 
            // PathSetFile
            // 
            this.PathSetFile.ClientProcess = null;
            this.PathSetFile.Filter = "セキュリティ証明書(*.p12)|*.p12|";
            this.FlowLayoutFile.SetFlowBreak(this.PathSetFile, true);
            this.PathSetFile.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.PathSetFile.InitialDirectory = null;
            this.PathSetFile.InitialFileName = null;
            this.PathSetFile.Location = new System.Drawing.Point(0, 0);
            this.PathSetFile.MaxLabelLength = 18;
            this.PathSetFile.MaxPathLength = 67;
            this.PathSetFile.Name = "PathSetFile";
            this.PathSetFile.PathInputMode = TORMETO.Controls.PathInputMode.OpenFile;
            this.PathSetFile.Size = new System.Drawing.Size(528, 20);
            this.PathSetFile.TabIndex = 0;
            this.PathSetFile.Text = "ファイルパス(&F)";
            // 
            // TextPassword
            // 
            this.TextPassword.ClientProcess = null;
            this.FlowLayoutFile.SetFlowBreak(this.TextPassword, true);
            this.TextPassword.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.TextPassword.LabelText = "パスワード(&P)";
            this.TextPassword.Location = new System.Drawing.Point(0, 19);
            this.TextPassword.MaxLabelLength = 18;
            this.TextPassword.MaxTextLength = 30;
            this.TextPassword.Name = "TextPassword";
            this.TextPassword.PasswordChar = '*';
            this.TextPassword.Size = new System.Drawing.Size(288, 20);
            this.TextPassword.TabIndex = 1;
            // 
            // FlowLayoutFile
            // 
            this.FlowLayoutFile.AutoSize = true;
            this.FlowLayoutFile.Controls.Add(this.PathSetFile);
            this.FlowLayoutFile.Controls.Add(this.TextPassword);
            this.FlowLayoutFile.Controls.Add(this.CheckPasswordChar);
            this.FlowLayoutFile.Location = new System.Drawing.Point(12, 62);
            this.FlowLayoutFile.Margin = new System.Windows.Forms.Padding(0, 18, 0, 0);
            this.FlowLayoutFile.Name = "FlowLayoutFile";
            this.FlowLayoutFile.Size = new System.Drawing.Size(528, 59);
            this.FlowLayoutFile.TabIndex = 1;
            // 
            // CheckPasswordChar
            // 
            this.CheckPasswordChar.Location = new System.Drawing.Point(110, 39);
            this.CheckPasswordChar.Margin = new System.Windows.Forms.Padding(110, 1, 0, 0);
            this.CheckPasswordChar.MaxTextLength = 24;
            this.CheckPasswordChar.Name = "CheckPasswordChar";
            this.CheckPasswordChar.Size = new System.Drawing.Size(144, 20);
            this.CheckPasswordChar.TabIndex = 2;
            this.CheckPasswordChar.TabStop = false;
            this.CheckPasswordChar.Text = "入力値を表示する(&M)";
            this.CheckPasswordChar.UseVisualStyleBackColor = true;
            this.CheckPasswordChar.CheckedChanged += new System.EventHandler(this.CheckBoxPasswordChar_CheckedChanged);
            // 
            // LabelTest
            // 
            this.LabelTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelTest.ForeColor = System.Drawing.Color.Red;
            this.LabelTest.Location = new System.Drawing.Point(444, 12);
            this.LabelTest.MaxTextLength = 16;
            this.LabelTest.Name = "LabelTest";
            this.LabelTest.Size = new System.Drawing.Size(96, 20);
            this.LabelTest.TabIndex = 103;
            this.LabelTest.Text = "検証環境接続中";
            this.LabelTest.Visible = false;
            // 
            // UserAuthenticateDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(552, 189);
            this.Controls.Add(this.LabelTest);
            this.Controls.Add(this.FlowLayoutFile);
            this.Controls.Add(this.GuideMain);
            this.HelpVisible = false;
            this.Name = "UserAuthenticateDialog";
            this.OkText = "OK";
            this.Text = "利用者認証";
            this.Controls.SetChildIndex(this.GuideMain, 0);
            this.Controls.SetChildIndex(this.FlowLayoutFile, 0);
            this.Controls.SetChildIndex(this.LabelTest, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.FlowLayoutFile.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
