/*
 * Modal dialog that collects an e-Gov user ID, a .p12 certificate path and its password. The
 * public constructor chains to the private one, which builds the controls, and then stores the
 * client info and mode flags that OnLoad uses to relabel and resize the form. On OK, ClickOkButton
 * validates the inputs and copies them into UserId, FilePath and a read-only SecureString
 * Password. It then validates the certificate and raises OkClicked; a failure at any step sets
 * DialogResult to None so the dialog stays open. Demo mode skips both validations and disables the
 * inputs. Password is disposed when it is replaced and when the dialog is disposed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using TORMETO.Controls;
using TORMETO.UITools;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
	/// <summary>
	/// 利用者IDの登録ダイアログ
	/// </summary>
	public class UserIdRegisterDialog : TormetoDialog
	{
		/// <summary>
		/// Supplies the caption for every message box, which is why the constructor rejects null.
		/// </summary>
		private readonly ClientProcessInfo m_ClientInfo;
		private readonly bool m_IsTestMode;
		private readonly bool m_IsDemoMode;
		/// <summary>
		/// A non-empty value marks an already registered ID and switches OnLoad to the registered
		/// layout.
		/// </summary>
		private readonly string m_UserId;

		/// <summary>
		/// The upper bound of 12 is enforced by TextUserId.LimitLength, so accepted IDs are 8 to 12
		/// characters long.
		/// </summary>
		private const int UserIdMinimumLength = 8;

		private System.ComponentModel.IContainer components;
		private TORMETO.Controls.TormetoGuideLabel GuideMain;
		private TORMETO.Controls.TormetoLabeledTextBox TextUserId;
		private TORMETO.Controls.TormetoGroupBox GroupCertificate;
		private TORMETO.Controls.TormetoFlowLayoutPanel FlowLayoutCertificate;
		private TORMETO.Controls.TormetoPathSet PathSetFile;
		private TORMETO.Controls.TormetoLabeledTextBox TextPassword;
		private TORMETO.Controls.TormetoCheckBox CheckPasswordChar;
		private TORMETO.Controls.TormetoLabel LabelTest;

		/// <summary>
		/// 入力された利用者ID
		/// </summary>
		public string UserId { get; private set; }

		/// <summary>
		/// 入力された電子証明書ファイルパス
		/// </summary>
		public string FilePath { get; private set; }

		/// <summary>
		/// 入力された電子証明書パスワード
		/// </summary>
		public SecureString Password { get; private set; }

		/// <summary>
		/// OKボタンがクリックされた時に発生するイベント
		/// </summary>
		public event CancelEventHandler OkClicked;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="clientInfo">電給プロセス情報</param>
		/// <param name="isTestMode">テスト用環境接続中か</param>
		/// <param name="isDemoMode">体験モードか</param>
		/// <param name="userId">登録済みの利用者ID</param>
		public UserIdRegisterDialog(ClientProcessInfo clientInfo, bool isTestMode, bool isDemoMode, string userId)
			: this()
		{
			// This check runs after the chained constructor has already built the controls.
			if (clientInfo == null)
			{
				throw new ArgumentNullException("clientInfo");
			}

			this.m_ClientInfo = clientInfo;
			this.m_IsTestMode = isTestMode;
			this.m_IsDemoMode = isDemoMode;
			this.m_UserId = userId;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		private UserIdRegisterDialog()
		{
			this.InitializeComponent();

			this.InitializeStatusMessage(this.TextUserId, "半角英数字8文字以上12文字以内で入力してください。");
			this.InitializeStatusMessage(this.TextPassword, string.Empty);
		}

		// ---------------------------------------------------------------------
		// イベントハンドラ

		#region イベントハンドラ

		/// <summary>
		/// ロード時に実行する処理
		/// </summary>
		/// <param name="e">EventOnLoad引数</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The test label is shown only when connected to the test environment.
			this.LabelTest.Visible = this.m_IsTestMode;

			// 登録済みの場合
			if (!string.IsNullOrEmpty(this.m_UserId))
			{
				// The height is captured before MaxLine goes from 2 to 3, and any growth is added
				// to the controls below. For example, growth from 32 to 48 moves each control down
				// by 16.
				var originalGuideMessageHeight = this.GuideMain.Height;
				this.GuideMain.MaxLine = 3;

				// ガイドメッセージの高さを調整して、連動する位置も変更
				this.TextUserId.Top += this.GuideMain.Height - originalGuideMessageHeight;
				this.LabelTest.Top += this.GuideMain.Height - originalGuideMessageHeight;
				this.GroupCertificate.Top += this.GuideMain.Height - originalGuideMessageHeight;

				// 文言を上書き
				this.GuideMain.Text = UserIdRegisterDialogGuideMessage.Registered;

				// 利用者IDを表示
				this.TextUserId.Text = this.m_UserId;
			}

			// Demo mode disables every input and shows a status label. ClickOkButton also skips
			// validation in this mode.
			if (this.m_IsDemoMode)
			{
				this.TextUserId.Enabled = false;
				this.PathSetFile.Enabled = false;
				this.TextPassword.Enabled = false;
				this.CheckPasswordChar.Enabled = false;

				// Spring makes the label take the remaining status bar width, so its right-aligned
				// text sits at the far right.
				var labelDemo = new System.Windows.Forms.ToolStripStatusLabel
				{
					Spring = true,
					TextAlign = ContentAlignment.MiddleRight,
					Text = "受付システムへの接続をシミュレート中"
				};

				this.StatusBar.Items.Add(labelDemo);
			}

			// グループと画面のサイズを再調整
			this.GroupCertificate.Height = this.FlowLayoutCertificate.Bottom;

			// Sizes the form so that a point GuideMain.Top below the group's bottom sits as far
			// above the form's bottom edge as ButtonCancel.Top does now.
			this.Height = this.GroupCertificate.Bottom + this.GuideMain.Top + this.Height - this.ButtonCancel.Top;
		}

		/// <summary>
		/// OK ボタンが押下された時の処理
		/// </summary>
		protected override void ClickOkButton()
		{
			// The base handling runs first; this method then decides whether the dialog may close.
			base.ClickOkButton();

			// 入力検証
			if (this.m_IsDemoMode == false && this.ValidateFormItemValues() == false)
			{
				// A DialogResult of None keeps the modal dialog open, so the user can correct the
				// input.
				this.DialogResult = System.Windows.Forms.DialogResult.None;
				return;
			}

			this.UserId = this.TextUserId.Text;
			this.FilePath = this.PathSetFile.PathText;

			// A SecureString from an earlier, rejected OK attempt is disposed before it is
			// replaced.
			if (this.Password != null)
			{
				this.Password.Dispose();
			}

			this.Password = new SecureString();
			// The password is copied one character at a time, and MakeReadOnly then stops any
			// further change to the copy.
			foreach (var pass in this.TextPassword.Text)
			{
				this.Password.AppendChar(pass);
			}
			this.Password.MakeReadOnly();

			// 電子証明書の検証
			if (this.m_IsDemoMode == false && this.ValidateCertificate(this.FilePath, this.Password) == false)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.None;
				return;
			}

			// OKボタンがクリックされたイベント
			var e = new CancelEventArgs();
			this.OkClicked?.Invoke(this, e);
			if (e.Cancel)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.None;
				return;
			}

			return;
		}

		#endregion

		// ---------------------------------------------------------------------
		// プライベートメソッド

		#region プライベートメソッド

		/// <summary>
		/// 各コントロールの入力検証
		/// </summary>
		/// <returns>クリアなら true</returns>
		private bool ValidateFormItemValues()
		{
			// 利用者IDは必須、8文字以上
			if (this.TextUserId.Text.Length < UserIdMinimumLength)
			{
				// Each failed check shows its own message and moves focus to the offending field.
				TormetoMessageBox.ShowExclamation(this, "利用者IDには、半角英数字で8文字以上の文字列を指定してください。", this.m_ClientInfo.Caption);
				this.TextUserId.Focus();
				return false;
			}

			// 利用者IDには同一文字の文字列は指定できない
			if (this.TextUserId.Text.Distinct().Count() == 1)
			{
				TormetoMessageBox.ShowExclamation(this, EGovDialogExclamationMessage.SameCharUserId, this.m_ClientInfo.Caption);
				this.TextUserId.Focus();
				return false;
			}

			// 電子証明書ファイルは必須
			if (string.IsNullOrEmpty(this.PathSetFile.PathText))
			{
				TormetoMessageBox.ShowExclamation(this, "電子証明書のファイルを指定してください。", this.m_ClientInfo.Caption);
				this.PathSetFile.Focus();
				return false;
			}

			// Existence is checked only after the empty check, so each case gets its own message.
			if (File.Exists(this.PathSetFile.PathText) == false)
			{
				TormetoMessageBox.ShowExclamation(this, "電子証明書のファイルが存在しません。", this.m_ClientInfo.Caption);
				this.PathSetFile.Focus();
				return false;
			}

			// パスのチェック
			var result = this.PathSetFile.CheckPath();
			if (result.Status != BusinessStatus.Success)
			{
				TormetoMessageBox.ShowExclamation(this, result.ErrorMessage, this.m_ClientInfo.Caption);
				this.PathSetFile.Focus();
				return false;
			}

			return true;
		}

		/// <summary>
		/// 電子証明書の検証
		/// </summary>
		/// <param name="filePath">電子証明書ファイルパス</param>
		/// <param name="password">電子証明書パスワード</param>
		/// <returns>クリアなら true</returns>
		private bool ValidateCertificate(string filePath, SecureString password)
		{
			// Two specific error codes get dedicated messages and focus changes. Any other code
			// falls to a generic message built from the code and its text, and focus stays where
			// it is.
			var result = PayX509CertTool.Validate(filePath, password);
			if (result.Status != BusinessStatus.Success)
			{
				switch (result.ErrorCode)
				{
					case "-2146885623":
						TormetoMessageBox.ShowExclamation(this, "電子証明書のファイルが存在しません。", this.m_ClientInfo.Caption);
						this.PathSetFile.Focus();
						return false;
					case "-2147024810":
						TormetoMessageBox.ShowExclamation(this, "パスワードに誤りがあります。", this.m_ClientInfo.Caption);
						this.TextPassword.Focus();
						return false;
					default:
						TormetoMessageBox.ShowExclamation(this, CommonDialogExclamationMessage.GetReadCertificateFailure(result.ErrorCode, result.ErrorMessage), this.m_ClientInfo.Caption);
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// パスワード入力値表示切替チェックボックスのチェック変更
		/// </summary>
		/// <param name="sender">sender引数</param>
		/// <param name="e">EventArgs引数</param>
		private void CheckPasswordChar_CheckedChanged(object sender, EventArgs e)
		{
			// Checked shows the password without a mask character; unchecked masks it with '*'.
			this.TextPassword.PasswordChar = this.CheckPasswordChar.Checked ? '\0' : '*';
		}

		/// <summary>
		/// 使用中のリソースを解放する
		/// </summary>
		/// <param name="disposing">マネージド リソースを破棄する場合は true</param>
		protected override void Dispose(bool disposing)
		{
			// Password is disposed here only on explicit disposal, together with the designer
			// components.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			if (disposing && this.Password != null)
			{
				this.Password.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		// ---------------------------------------------------------------------
		// デザイナ

		#region デザイナ

		/// <summary>
		/// コントロールの初期化
		/// </summary>
		private void InitializeComponent()
		{
			this.GuideMain = new TORMETO.Controls.TormetoGuideLabel();
			this.TextUserId = new TORMETO.Controls.TormetoLabeledTextBox();
			this.GroupCertificate = new TORMETO.Controls.TormetoGroupBox();
			this.FlowLayoutCertificate = new TORMETO.Controls.TormetoFlowLayoutPanel();
			this.PathSetFile = new TORMETO.Controls.TormetoPathSet();
			this.TextPassword = new TORMETO.Controls.TormetoLabeledTextBox();
			this.CheckPasswordChar = new TORMETO.Controls.TormetoCheckBox();
			this.LabelTest = new TORMETO.Controls.TormetoLabel();
			this.GroupCertificate.SuspendLayout();
			this.FlowLayoutCertificate.SuspendLayout();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.ButtonOK.Location = new System.Drawing.Point(384, 189);
			this.ButtonOK.Text = "登録(F5)";
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Location = new System.Drawing.Point(462, 189);
			// 
			// ButtonHelp
			// 
			this.ButtonHelp.Location = new System.Drawing.Point(462, 189);
			// 
			// GuideMain
			// 
			this.GuideMain.BackColor = System.Drawing.Color.Transparent;
			this.GuideMain.ForeColor = System.Drawing.Color.Black;
			this.GuideMain.Location = new System.Drawing.Point(12, 12);
			this.GuideMain.Margin = new System.Windows.Forms.Padding(0);
			this.GuideMain.MaxLine = 2;
			this.GuideMain.MaxTextLength = 82;
			this.GuideMain.Name = "GuideMain";
			this.GuideMain.Size = new System.Drawing.Size(517, 32);
			this.GuideMain.TabIndex = 0;
			this.GuideMain.Text = "利用者IDと電子証明書をe-Gov電子申請システムへ登録します。\r\n任意の利用者IDを入力してください。\r\n\r\n\r\n\r\n";
			// 
			// TextUserId
			// 
			this.TextUserId.AllowTextFlags = TORMETO.Controls.AllowTextFlags.Numeric | TORMETO.Controls.AllowTextFlags.Alphabet | TORMETO.Controls.AllowTextFlags.Symbol;
			this.TextUserId.ClientProcess = null;
			this.TextUserId.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this.TextUserId.LabelText = "利用者ID(&U)";
			this.TextUserId.LimitLength = 12;
			this.TextUserId.Location = new System.Drawing.Point(18, 62);
			this.TextUserId.MaxLabelLength = 16;
			this.TextUserId.MaxTextLength = 14;
			this.TextUserId.Name = "TextUserId";
			this.TextUserId.Size = new System.Drawing.Size(180, 20);
			this.TextUserId.TabIndex = 0;
			// 
			// GroupCertificate
			// 
			this.GroupCertificate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.GroupCertificate.AutoTopMargin = false;
			this.GroupCertificate.BottomControl = null;
			this.GroupCertificate.Controls.Add(this.FlowLayoutCertificate);
			this.GroupCertificate.LabeledLineVisible = true;
			this.GroupCertificate.Location = new System.Drawing.Point(12, 100);
			this.GroupCertificate.Name = "GroupCertificate";
			this.GroupCertificate.Padding = new System.Windows.Forms.Padding(6, 8, 0, 0);
			this.GroupCertificate.Size = new System.Drawing.Size(522, 79);
			this.GroupCertificate.TabIndex = 2;
			this.GroupCertificate.TabStop = false;
			this.GroupCertificate.Text = "電子証明書(&C)";
			// 
			// FlowLayoutCertificate
			// 
			this.FlowLayoutCertificate.AutoSize = true;
			this.FlowLayoutCertificate.Controls.Add(this.PathSetFile);
			this.FlowLayoutCertificate.Controls.Add(this.TextPassword);
			this.FlowLayoutCertificate.Controls.Add(this.CheckPasswordChar);
			this.FlowLayoutCertificate.Location = new System.Drawing.Point(6, 20);
			this.FlowLayoutCertificate.Margin = new System.Windows.Forms.Padding(6, 20, 0, 0);
			this.FlowLayoutCertificate.Name = "FlowLayoutCertificate";
			this.FlowLayoutCertificate.Size = new System.Drawing.Size(516, 59);
			this.FlowLayoutCertificate.TabIndex = 0;
			// 
			// PathSetFile
			// 
			this.PathSetFile.ClientProcess = null;
			this.PathSetFile.Filter = "セキュリティ証明書(*.p12)|*.p12|";
			this.FlowLayoutCertificate.SetFlowBreak(this.PathSetFile, true);
			this.PathSetFile.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.PathSetFile.InitialDirectory = null;
			this.PathSetFile.InitialFileName = null;
			this.PathSetFile.Location = new System.Drawing.Point(0, 0);
			this.PathSetFile.MaxLabelLength = 16;
			this.PathSetFile.MaxPathLength = 67;
			this.PathSetFile.Name = "PathSetFile";
			this.PathSetFile.PathInputMode = TORMETO.Controls.PathInputMode.OpenFile;
			this.PathSetFile.Size = new System.Drawing.Size(516, 20);
			this.PathSetFile.TabIndex = 0;
			this.PathSetFile.Text = "ファイルパス";
			// 
			// TextPassword
			// 
			this.TextPassword.ClientProcess = null;
			this.FlowLayoutCertificate.SetFlowBreak(this.TextPassword, true);
			this.TextPassword.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.TextPassword.LabelText = "パスワード";
			this.TextPassword.Location = new System.Drawing.Point(0, 19);
			this.TextPassword.MaxLabelLength = 16;
			this.TextPassword.MaxTextLength = 30;
			this.TextPassword.Name = "TextPassword";
			this.TextPassword.PasswordChar = '*';
			this.TextPassword.Size = new System.Drawing.Size(276, 20);
			this.TextPassword.TabIndex = 1;
			// 
			// CheckPasswordChar
			// 
			this.CheckPasswordChar.Location = new System.Drawing.Point(100, 39);
			this.CheckPasswordChar.Margin = new System.Windows.Forms.Padding(100, 1, 0, 0);
			this.CheckPasswordChar.MaxTextLength = 24;
			this.CheckPasswordChar.Name = "CheckPasswordChar";
			this.CheckPasswordChar.Size = new System.Drawing.Size(144, 20);
			this.CheckPasswordChar.TabIndex = 2;
			this.CheckPasswordChar.TabStop = false;
			this.CheckPasswordChar.Text = "入力値を表示する(&M)";
			this.CheckPasswordChar.UseVisualStyleBackColor = true;
			this.CheckPasswordChar.CheckedChanged += new System.EventHandler(this.CheckPasswordChar_CheckedChanged);
			// 
			// LabelTest
			// 
			this.LabelTest.ForeColor = System.Drawing.Color.Red;
			this.LabelTest.Location = new System.Drawing.Point(198, 62);
			this.LabelTest.Name = "LabelTest";
			this.LabelTest.Size = new System.Drawing.Size(120, 20);
			this.LabelTest.TabIndex = 1;
			this.LabelTest.Text = "検証環境接続中";
			this.LabelTest.Visible = false;
			// 
			// UserIdRegisterDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(546, 245);
			this.Controls.Add(this.TextUserId);
			this.Controls.Add(this.LabelTest);
			this.Controls.Add(this.GuideMain);
			this.Controls.Add(this.GroupCertificate);
			this.HelpVisible = false;
			this.Name = "UserIdRegisterDialog";
			this.OkText = "登録";
			this.Text = "利用者IDの登録";
			this.Controls.SetChildIndex(this.GroupCertificate, 0);
			this.Controls.SetChildIndex(this.GuideMain, 0);
			this.Controls.SetChildIndex(this.ButtonOK, 0);
			this.Controls.SetChildIndex(this.ButtonCancel, 0);
			this.Controls.SetChildIndex(this.LabelTest, 0);
			this.Controls.SetChildIndex(this.ButtonHelp, 0);
			this.Controls.SetChildIndex(this.TextUserId, 0);
			this.GroupCertificate.ResumeLayout(false);
			this.FlowLayoutCertificate.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
