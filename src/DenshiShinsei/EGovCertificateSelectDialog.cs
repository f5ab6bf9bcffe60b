using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.UITools;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security;
using System.Windows.Forms;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Gov申請用の証明書ダイアログクラス
    /// </summary>
    public class EGovCertificateSelectDialog : TormetoDialog
    {
        private readonly ClientProcessInfo m_ClientInfo;
        private readonly bool m_IsTestMode;
        private readonly bool m_IsDemoMode;
        private readonly EGovCertificateSelectDialogType m_DialogType;

        /// <summary>
        /// 選択したファイルパス
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// 入力したパスワード
        /// </summary>
        public SecureString Password { get; private set; }

        /// <summary>
        /// OKボタンをクリックした際に発生するイベント
        /// </summary>
        public event CancelEventHandler OkClicked;

        /// <summary>
        /// 引数を初期値とした e-Gov申請用の証明書ダイアログクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="clientInfo">アプリケーションに関する情報</param>
        /// <param name="isTestMode">テストモード</param>
        /// <param name="isDemoMode">デモモード</param>
        /// <param name="dialogType">ダイアログの種類</param>
        /// <exception cref="ArgumentNullException">clientInfoがnullの場合</exception>
        public EGovCertificateSelectDialog( ClientProcessInfo clientInfo, bool isTestMode, bool isDemoMode,
            EGovCertificateSelectDialogType dialogType )
            : this()
        {
            // The dialog type is checked before clientInfo, so an unsupported type is reported
            // even when clientInfo is also null. OnLoad treats every type other than SignatureAdd
            // as certificate selection.
            if ( dialogType != EGovCertificateSelectDialogType.CertificateSelect &&
                dialogType != EGovCertificateSelectDialogType.SignatureAdd )
                throw new TormetoArgumentException( "想定外の電子証明書の選択、署名の追加ダイアログの種類が指定されました。" );
            m_ClientInfo = clientInfo ?? throw new ArgumentNullException( nameof( clientInfo ) );
            m_IsTestMode = isTestMode;
            m_IsDemoMode = isDemoMode;
            m_DialogType = dialogType;
        }

        /// <summary>
        /// 引数を初期値としたe-Gov申請用の証明書ダイアログクラスの新しいインスタンスを初期化します。
        /// </summary>
        private EGovCertificateSelectDialog()
        {
            // The public constructor chains here, so the controls exist before the public
            // constructor assigns the fields.
            InitializeComponent();

            // ステータスバーを初期化
            InitializeStatusMessage( this.TextPassword, string.Empty );
        }

        /// <summary>
        /// Load イベント発生時の処理を行います。
        /// </summary>
        /// <param name="e">イベントデータ</param>
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );
            // ダイアログの種類が署名の追加の場合
            if ( m_DialogType == EGovCertificateSelectDialogType.SignatureAdd )
            {
                Text = "署名の追加";
                this.GuideMain.Text = SignatureAddDialogGuideMessage.SignatureAdd;
            }

            // 各ボタンが申請テストの場合、テスト用のラベルを表示。
            this.LabelTest.Visible = m_IsTestMode;
            // Without the test label, the width shrinks so the margin to the right of the cancel
            // button is kept to the right of FlowLayoutFile instead. For example, with Width 568
            // and ButtonCancel.Right 543, the 25 pixel margin ends up after FlowLayoutFile.Right.
            if ( !this.LabelTest.Visible )
                this.Width = this.FlowLayoutFile.Right + this.Width - this.ButtonCancel.Right;

            // In demo mode every input is disabled and ClickOkButton skips all checks, so an empty
            // path and password reach OkClicked.
            if ( m_IsDemoMode )
            {
                // ファイル選択コントロールを操作不可に設定
                this.PathSetFile.Enabled = false;
                // パスワードコントロールを操作不可に設定
                this.TextPassword.Enabled = false;
                // 入力値表示チェックボックスを操作不可に設定
                this.CheckPasswordChar.Enabled = false;
                // デモ接続中のステータスラベルを追加
                ToolStripStatusLabel connectStatus = new ToolStripStatusLabel()
                {
                    Spring = true,
                    TextAlign = ContentAlignment.MiddleRight,
                    Text = "受付システムへの接続をシミュレート中",
                };
                this.StatusBar.Items.Add( connectStatus );
            }

            // This places the buttons one GuideMain.Top gap below the file layout and keeps the
            // space below them. With the designer values, 62 + 59 + 12 = 133, which is the
            // designer Y position of the buttons.
            this.Height = this.FlowLayoutFile.Bottom + this.GuideMain.Top + this.Height - this.ButtonCancel.Top;
        }

        /// <summary>
        /// OKボタンをクリックした際の処理を定義します。
        /// </summary>
        protected override void ClickOkButton()
        {
            // Setting DialogResult to None after this call keeps the modal dialog open, so the
            // user can correct the input and press OK again.
            base.ClickOkButton();

            // 入力チェック
            if ( !m_IsDemoMode && !ValidateFormItemValues() )
            {
                // ダイアログを開いたままにする。
                this.DialogResult = DialogResult.None;
                return;
            }

            FilePath = PathSetFile.PathText;
            // パスワードがnullでない場合は、破棄
            if ( Password != null )
                Password.Dispose();

            // OK can be pressed several times. The previous SecureString is disposed before it is
            // replaced. The new one is made read-only, so OkClicked handlers can read it but not
            // change it.
            Password = new SecureString();
            foreach ( char c in TextPassword.Text )
                Password.AppendChar( c );
            Password.MakeReadOnly();

            // The certificate is read only after the form checks pass, and never in demo mode.
            if ( !m_IsDemoMode && !ValidateCertificate( FilePath, Password ) )
            {
                // ダイアログを開いたままにする。
                this.DialogResult = DialogResult.None;
                return;
            }

            // Handlers run last, after the local checks. If any handler sets Cancel, the dialog
            // stays open, and FilePath and Password keep their values for the next attempt.
            CancelEventArgs cea = new CancelEventArgs();
            OkClicked?.Invoke( this, cea );

            if ( cea.Cancel )
            {
                // ダイアログを開いたままにする。
                this.DialogResult = DialogResult.None;
                return;
            }
        }

        /// <summary>
        /// フォームコントロールの値を検証します。
        /// </summary>
        /// <returns>検証結果</returns>
        private bool ValidateFormItemValues()
        {
            // ファイルパス
            if ( string.IsNullOrEmpty( this.PathSetFile.PathText ) )
            {
                TormetoMessageBox.ShowExclamation( this, "電子証明書のファイルを指定してください。", m_ClientInfo.Caption );
                this.PathSetFile.Focus();
                return false;
            }

            // File.Exists is also false for a directory or an inaccessible path, so both get this
            // message.
            if ( !File.Exists( this.PathSetFile.PathText ) )
            {
                TormetoMessageBox.ShowExclamation( this, "電子証明書のファイルが存在しません。", m_ClientInfo.Caption );
                this.PathSetFile.Focus();
                return false;
            }

            // パスチェック
            BusinessResult check = this.PathSetFile.CheckPath();
            if ( check.Status != BusinessStatus.Success )
            {
                TormetoMessageBox.ShowExclamation( this, check.ErrorMessage, m_ClientInfo.Caption );
                this.PathSetFile.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定されたファイルパスとパスワードでの証明書情報の読み取りが失敗しないかを検証します。
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        /// <param name="password">パスワード</param>
        /// <returns>読み取り失敗が発生しない場合はtrue、発生する場合はfalseを返します。</returns>
        private bool ValidateCertificate( string filePath, SecureString password )
        {
            BusinessResult result = PayX509CertTool.Validate( filePath, password );
            if ( result.Status != BusinessStatus.Success )
            {
                // Codes are compared as strings. Any code not listed falls to the default message,
                // which leaves focus where it was.
                switch ( result.ErrorCode )
                {
                    // ファイルが存在しない
                    case "-2146885623":
                        TormetoMessageBox.ShowExclamation( this, "電子証明書のファイルが存在しません。", m_ClientInfo.Caption );
                        this.PathSetFile.Focus();
                        return false;
                    // パスワード誤り
                    case "-2147024810":
                        TormetoMessageBox.ShowExclamation( this, "パスワードに誤りがあります。", m_ClientInfo.Caption );
                        this.TextPassword.Focus();
                        return false;
                    // 上記以外の失敗
                    default:
                        TormetoMessageBox.ShowExclamation( this, CommonDialogExclamationMessage.GetReadCertificateFailure( result.ErrorCode, result.ErrorMessage ), m_ClientInfo.Caption );
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// CheckedChanged イベント発生時の処理を行います
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベントデータ</param>
        private void CheckBoxPasswordChar_CheckedChanged( object sender, EventArgs e )
        {
            // A PasswordChar of char.MinValue shows the text as typed, and '*' masks it.
            this.TextPassword.PasswordChar = this.CheckPasswordChar.Checked ? char.MinValue : '*';
        }

        /// <summary>
        /// 使用中のすべてリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">リソースを破棄する場合はtrue、破棄しない場合はfalse</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            // The dialog owns Password, so callers must use it while the dialog is alive, as the
            // OkClicked handlers do.
            if ( disposing && Password != null )
            {
                Password.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナで生成されたコード

        private System.ComponentModel.IContainer components;

        private TormetoGuideLabel GuideMain;
        private Controls.TormetoPathSet PathSetFile;
        private Controls.TormetoLabeledTextBox TextPassword;
        private Controls.TormetoFlowLayoutPanel FlowLayoutFile;
        private Controls.TormetoCheckBox CheckPasswordChar;
        private Controls.TormetoLabel LabelTest;

        private void InitializeComponent()
        {
            this.GuideMain = new TormetoGuideLabel();
            this.PathSetFile = new Controls.TormetoPathSet();
            this.TextPassword = new Controls.TormetoLabeledTextBox();
            this.FlowLayoutFile = new Controls.TormetoFlowLayoutPanel();
            this.CheckPasswordChar = new Controls.TormetoCheckBox();
            this.LabelTest = new Controls.TormetoLabel();
            this.FlowLayoutFile.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point( 390, 133 );
            this.ButtonOK.Text = "OK(F5)";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point( 468, 133 );
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Location = new System.Drawing.Point( 468, 133 );
            // 
            // GuideMain
            // 
            this.GuideMain.BackColor = System.Drawing.Color.Transparent;
            this.GuideMain.ForeColor = System.Drawing.Color.Black;
            this.GuideMain.Location = new System.Drawing.Point( 12, 12 );
            this.GuideMain.Margin = new System.Windows.Forms.Padding( 0 );
            this.GuideMain.MaxLine = 2;
            this.GuideMain.MaxTextLength = 66;
            this.GuideMain.Name = "GuideMain";
            this.GuideMain.Size = new System.Drawing.Size( 421, 32 );
            this.GuideMain.TabIndex = 0;
            this.GuideMain.Text = "署名を行うための電子証明書を選択します。\r\n電子証明書を指定して、パスワードを入力してください。";
            // 
            // PathSetFile
            // 
            this.PathSetFile.ClientProcess = null;
            this.PathSetFile.Filter = "セキュリティ証明書(*.p12)|*.p12|";
            this.FlowLayoutFile.SetFlowBreak( this.PathSetFile, true );
            this.PathSetFile.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.PathSetFile.InitialDirectory = null;
            this.PathSetFile.InitialFileName = null;
            this.PathSetFile.Location = new System.Drawing.Point( 0, 0 );
            this.PathSetFile.MaxLabelLength = 18;
            this.PathSetFile.MaxPathLength = 67;
            this.PathSetFile.Name = "PathSetFile";
            this.PathSetFile.PathInputMode = TORMETO.Controls.PathInputMode.OpenFile;
            this.PathSetFile.Size = new System.Drawing.Size( 528, 20 );
            this.PathSetFile.TabIndex = 0;
            this.PathSetFile.Text = "ファイルパス(&F)";
            // 
            // TextPassword
            // 
            this.TextPassword.ClientProcess = null;
            this.FlowLayoutFile.SetFlowBreak( this.TextPassword, true );
            this.TextPassword.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.TextPassword.LabelText = "パスワード(&P)";
            this.TextPassword.Location = new System.Drawing.Point( 0, 19 );
            this.TextPassword.MaxLabelLength = 18;
            this.TextPassword.MaxTextLength = 30;
            this.TextPassword.Name = "TextPassword";
            this.TextPassword.PasswordChar = '*';
            this.TextPassword.Size = new System.Drawing.Size( 288, 20 );
            this.TextPassword.TabIndex = 1;
            // 
            // FlowLayoutFile
            // 
            this.FlowLayoutFile.AutoSize = true;
            this.FlowLayoutFile.Controls.Add( this.PathSetFile );
            this.FlowLayoutFile.Controls.Add( this.TextPassword );
            this.FlowLayoutFile.Controls.Add( this.CheckPasswordChar );
            this.FlowLayoutFile.Location = new System.Drawing.Point( 12, 62 );
            this.FlowLayoutFile.Margin = new System.Windows.Forms.Padding( 0, 18, 0, 0 );
            this.FlowLayoutFile.Name = "FlowLayoutFile";
            this.FlowLayoutFile.Size = new System.Drawing.Size( 528, 59 );
            this.FlowLayoutFile.TabIndex = 1;
            // 
            // CheckPasswordChar
            // 
            this.CheckPasswordChar.Location = new System.Drawing.Point( 110, 39 );
            this.CheckPasswordChar.Margin = new System.Windows.Forms.Padding( 110, 1, 0, 0 );
            this.CheckPasswordChar.MaxTextLength = 24;
            this.CheckPasswordChar.Name = "CheckPasswordChar";
            this.CheckPasswordChar.Size = new System.Drawing.Size( 144, 20 );
            this.CheckPasswordChar.TabIndex = 2;
            this.CheckPasswordChar.TabStop = false;
            this.CheckPasswordChar.Text = "入力値を表示する(&M)";
            this.CheckPasswordChar.UseVisualStyleBackColor = true;
            this.CheckPasswordChar.CheckedChanged += new System.EventHandler( this.CheckBoxPasswordChar_CheckedChanged );
            // 
            // LabelTest
            // 
            this.LabelTest.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.LabelTest.ForeColor = System.Drawing.Color.Red;
            this.LabelTest.Location = new System.Drawing.Point( 444, 12 );
            this.LabelTest.MaxTextLength = 16;
            this.LabelTest.Name = "LabelTest";
            this.LabelTest.Size = new System.Drawing.Size( 96, 20 );
            this.LabelTest.TabIndex = 103;
            this.LabelTest.Text = "検証環境接続中";
            this.LabelTest.Visible = false;
            // 
            // EGovCertificateSelectDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 552, 189 );
            this.Controls.Add( this.LabelTest );
            this.Controls.Add( this.FlowLayoutFile );
            this.Controls.Add( this.GuideMain );
            this.HelpVisible = false;
            this.Name = "EGovCertificateSelectDialog";
            this.OkText = "OK";
            this.Text = "電子証明書の選択";
            this.Controls.SetChildIndex( this.GuideMain, 0 );
            this.Controls.SetChildIndex( this.FlowLayoutFile, 0 );
            this.Controls.SetChildIndex( this.LabelTest, 0 );
            this.Controls.SetChildIndex( this.ButtonOK, 0 );
            this.Controls.SetChildIndex( this.ButtonCancel, 0 );
            this.Controls.SetChildIndex( this.ButtonHelp, 0 );
            this.FlowLayoutFile.ResumeLayout( false );
            this.ResumeLayout( false );
            this.PerformLayout();
        }
        #endregion Windows フォーム デザイナで生成されたコード
    }
}
