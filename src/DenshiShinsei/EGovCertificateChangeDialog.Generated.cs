/*
 * Builds the dialog's layout: a work group with three radio buttons for add, update or delete,
 * each with an explanation and a shared guide text. It is followed by two matching groups that
 * each take a .p12 file path, a password masked with '*' and a check box that reveals the input.
 * The radio buttons and check boxes are wired to handlers in the other part of the class, and
 * OnLoad later recomputes the group heights and positions set here.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    partial class EGovCertificateChangeDialog
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows フォーム デザイナで生成されたコード

        // ReSharper disable InconsistentNaming

        private TORMETO.Controls.TormetoGroupBox GroupWork;
        private TORMETO.Controls.TormetoRadioButton RadioAdd;
        private TORMETO.Controls.TormetoGroupBox GroupTarget;
        private TORMETO.Controls.TormetoGroupBox GroupLogin;
        private TORMETO.Controls.TormetoLabel LabelAdd;
        private TORMETO.Controls.TormetoRadioButton RadioUpdate;
        private TORMETO.Controls.TormetoLabel LabelUpdate;
        private TORMETO.Controls.TormetoRadioButton RadioDelete;
        private TORMETO.Controls.TormetoLabel LabelDelete;
        private TORMETO.Controls.TormetoFlowLayoutPanel FlowLayoutLogin;
        /// <summary>
        /// Its PathText is what ClickOkButton checks for emptiness, existence and CheckPath, then
        /// stores as LoginFilePath; the target path control behaves the same way.
        /// </summary>
        private TORMETO.Controls.TormetoPathSet PathSetLoginFile;
        private TORMETO.Controls.TormetoLabeledTextBox TextLoginPassword;
        private TORMETO.Controls.TormetoCheckBox CheckLoginPasswordChar;
        private TORMETO.Controls.TormetoGuideLabel GuideWork;
        private TORMETO.Controls.TormetoFlowLayoutPanel FlowLayoutTarget;
        private TORMETO.Controls.TormetoPathSet PathSetTargetFile;
        private TORMETO.Controls.TormetoLabeledTextBox TextTargetPassword;
        private TORMETO.Controls.TormetoCheckBox CheckTargetPasswordChar;

        // ReSharper restore InconsistentNaming

        #region Tự tạo mã Biểu mẫu thiết kế

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupWork = new TORMETO.Controls.TormetoGroupBox();
            this.RadioAdd = new TORMETO.Controls.TormetoRadioButton();
            this.GuideWork = new TORMETO.Controls.TormetoGuideLabel();
            this.LabelAdd = new TORMETO.Controls.TormetoLabel();
            this.LabelDelete = new TORMETO.Controls.TormetoLabel();
            this.RadioUpdate = new TORMETO.Controls.TormetoRadioButton();
            this.RadioDelete = new TORMETO.Controls.TormetoRadioButton();
            this.LabelUpdate = new TORMETO.Controls.TormetoLabel();
            this.GroupTarget = new TORMETO.Controls.TormetoGroupBox();
            this.FlowLayoutTarget = new TORMETO.Controls.TormetoFlowLayoutPanel();
            this.PathSetTargetFile = new TORMETO.Controls.TormetoPathSet();
            this.TextTargetPassword = new TORMETO.Controls.TormetoLabeledTextBox();
            this.CheckTargetPasswordChar = new TORMETO.Controls.TormetoCheckBox();
            this.GroupLogin = new TORMETO.Controls.TormetoGroupBox();
            this.FlowLayoutLogin = new TORMETO.Controls.TormetoFlowLayoutPanel();
            this.PathSetLoginFile = new TORMETO.Controls.TormetoPathSet();
            this.TextLoginPassword = new TORMETO.Controls.TormetoLabeledTextBox();
            this.CheckLoginPasswordChar = new TORMETO.Controls.TormetoCheckBox();
            this.GroupWork.SuspendLayout();
            this.GroupTarget.SuspendLayout();
            this.FlowLayoutTarget.SuspendLayout();
            this.GroupLogin.SuspendLayout();
            this.FlowLayoutLogin.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(366, 409);
            this.ButtonOK.Text = "登録(F5)";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(444, 409);
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Location = new System.Drawing.Point(444, 409);
            // 
            // GroupWork
            // 
            this.GroupWork.BottomControl = null;
            this.GroupWork.Controls.Add(this.RadioAdd);
            this.GroupWork.Controls.Add(this.GuideWork);
            this.GroupWork.Controls.Add(this.LabelAdd);
            this.GroupWork.Controls.Add(this.LabelDelete);
            this.GroupWork.Controls.Add(this.RadioUpdate);
            this.GroupWork.Controls.Add(this.RadioDelete);
            this.GroupWork.Controls.Add(this.LabelUpdate);
            this.GroupWork.LabeledLineVisible = true;
            this.GroupWork.Location = new System.Drawing.Point(12, 12);
            this.GroupWork.Name = "GroupWork";
            this.GroupWork.Padding = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.GroupWork.Size = new System.Drawing.Size(501, 200);
            this.GroupWork.TabIndex = 0;
            this.GroupWork.TabStop = false;
            this.GroupWork.Text = "作業指定(&S)";
            // 
            // RadioAdd
            // 
            this.RadioAdd.AutoSize = true;
            this.RadioAdd.Checked = true;
            this.RadioAdd.Location = new System.Drawing.Point(6, 20);
            this.RadioAdd.Name = "RadioAdd";
            this.RadioAdd.Size = new System.Drawing.Size(120, 20);
            this.RadioAdd.TabIndex = 0;
            this.RadioAdd.TabStop = true;
            this.RadioAdd.Text = "電子証明書の追加";
            this.RadioAdd.UseVisualStyleBackColor = true;
            this.RadioAdd.CheckedChanged += new System.EventHandler(this.RadioWorkType_CheckedChanged);
            // 
            // GuideWork
            // 
            this.GuideWork.BackColor = System.Drawing.Color.Transparent;
            this.GuideWork.ForeColor = System.Drawing.Color.Black;
            this.GuideWork.Location = new System.Drawing.Point(6, 156);
            this.GuideWork.Margin = new System.Windows.Forms.Padding(0);
            this.GuideWork.MaxLine = 3;
            this.GuideWork.MaxTextLength = 75;
            this.GuideWork.Name = "GuideWork";
            this.GuideWork.Size = new System.Drawing.Size(475, 44);
            this.GuideWork.TabIndex = 1;
            this.GuideWork.Text = "「電子証明書の更新」では、登録情報や発行機関・認証局が異なる電子証明書への更新はできません。その場合は、「電子証明書の追加」で一度追加してから、「電子証明書の削除」で不要となった電子証明書を削除してください。";
            // 
            // LabelAdd
            // 
            this.LabelAdd.Location = new System.Drawing.Point(26, 39);
            this.LabelAdd.MaxTextLength = 68;
            this.LabelAdd.Name = "LabelAdd";
            this.LabelAdd.Size = new System.Drawing.Size(408, 20);
            this.LabelAdd.TabIndex = 1;
            this.LabelAdd.Text = "新規に電子証明書を追加したい場合に選択します。";
            // 
            // LabelDelete
            // 
            this.LabelDelete.Location = new System.Drawing.Point(26, 119);
            this.LabelDelete.MaxTextLength = 68;
            this.LabelDelete.Name = "LabelDelete";
            this.LabelDelete.Size = new System.Drawing.Size(408, 20);
            this.LabelDelete.TabIndex = 5;
            this.LabelDelete.Text = "登録されている電子証明書を削除する場合に選択します。";
            // 
            // RadioUpdate
            // 
            this.RadioUpdate.AutoSize = true;
            this.RadioUpdate.Location = new System.Drawing.Point(6, 60);
            this.RadioUpdate.Name = "RadioUpdate";
            this.RadioUpdate.Size = new System.Drawing.Size(120, 20);
            this.RadioUpdate.TabIndex = 2;
            this.RadioUpdate.Text = "電子証明書の更新";
            this.RadioUpdate.UseVisualStyleBackColor = true;
            this.RadioUpdate.CheckedChanged += new System.EventHandler(this.RadioWorkType_CheckedChanged);
            // 
            // RadioDelete
            // 
            this.RadioDelete.AutoSize = true;
            this.RadioDelete.Location = new System.Drawing.Point(6, 100);
            this.RadioDelete.Name = "RadioDelete";
            this.RadioDelete.Size = new System.Drawing.Size(120, 20);
            this.RadioDelete.TabIndex = 4;
            this.RadioDelete.Text = "電子証明書の削除";
            this.RadioDelete.UseVisualStyleBackColor = true;
            this.RadioDelete.CheckedChanged += new System.EventHandler(this.RadioWorkType_CheckedChanged);
            // 
            // LabelUpdate
            // 
            this.LabelUpdate.Location = new System.Drawing.Point(26, 79);
            this.LabelUpdate.MaxTextLength = 68;
            this.LabelUpdate.Name = "LabelUpdate";
            this.LabelUpdate.Size = new System.Drawing.Size(408, 20);
            this.LabelUpdate.TabIndex = 3;
            this.LabelUpdate.Text = "登録されている電子証明書を更新する場合に選択します。";
            // 
            // GroupTarget
            // 
            this.GroupTarget.BottomControl = null;
            this.GroupTarget.Controls.Add(this.FlowLayoutTarget);
            this.GroupTarget.LabeledLineVisible = true;
            this.GroupTarget.Location = new System.Drawing.Point(12, 230);
            this.GroupTarget.Margin = new System.Windows.Forms.Padding(0, 18, 0, 0);
            this.GroupTarget.Name = "GroupTarget";
            this.GroupTarget.Padding = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.GroupTarget.Size = new System.Drawing.Size(504, 79);
            this.GroupTarget.TabIndex = 1;
            this.GroupTarget.TabStop = false;
            this.GroupTarget.Text = "追加する新しい電子証明書(&C)";
            // 
            // FlowLayoutTarget
            // 
            this.FlowLayoutTarget.AutoSize = true;
            this.FlowLayoutTarget.Controls.Add(this.PathSetTargetFile);
            this.FlowLayoutTarget.Controls.Add(this.TextTargetPassword);
            this.FlowLayoutTarget.Controls.Add(this.CheckTargetPasswordChar);
            this.FlowLayoutTarget.Location = new System.Drawing.Point(6, 20);
            this.FlowLayoutTarget.Margin = new System.Windows.Forms.Padding(6, 20, 0, 0);
            this.FlowLayoutTarget.Name = "FlowLayoutTarget";
            this.FlowLayoutTarget.Size = new System.Drawing.Size(498, 59);
            this.FlowLayoutTarget.TabIndex = 0;
            // 
            // PathSetTargetFile
            // 
            this.PathSetTargetFile.ClientProcess = null;
            this.PathSetTargetFile.Filter = "セキュリティ証明書(*.p12)|*.p12|";
            this.FlowLayoutTarget.SetFlowBreak(this.PathSetTargetFile, true);
            this.PathSetTargetFile.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.PathSetTargetFile.InitialDirectory = null;
            this.PathSetTargetFile.InitialFileName = null;
            this.PathSetTargetFile.Location = new System.Drawing.Point(0, 0);
            this.PathSetTargetFile.MaxLabelLength = 16;
            this.PathSetTargetFile.MaxPathLength = 64;
            this.PathSetTargetFile.Name = "PathSetTargetFile";
            this.PathSetTargetFile.PathInputMode = TORMETO.Controls.PathInputMode.OpenFile;
            this.PathSetTargetFile.Size = new System.Drawing.Size(498, 20);
            this.PathSetTargetFile.TabIndex = 0;
            this.PathSetTargetFile.Text = "ファイルパス";
            // 
            // TextTargetPassword
            // 
            this.TextTargetPassword.ClientProcess = null;
            this.FlowLayoutTarget.SetFlowBreak(this.TextTargetPassword, true);
            this.TextTargetPassword.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.TextTargetPassword.LabelText = "パスワード";
            this.TextTargetPassword.Location = new System.Drawing.Point(0, 19);
            this.TextTargetPassword.MaxLabelLength = 16;
            this.TextTargetPassword.MaxTextLength = 30;
            this.TextTargetPassword.Name = "TextTargetPassword";
            this.TextTargetPassword.PasswordChar = '*';
            this.TextTargetPassword.Size = new System.Drawing.Size(276, 20);
            this.TextTargetPassword.TabIndex = 1;
            // 
            // CheckTargetPasswordChar
            // 
            this.CheckTargetPasswordChar.Location = new System.Drawing.Point(100, 39);
            this.CheckTargetPasswordChar.Margin = new System.Windows.Forms.Padding(100, 1, 0, 0);
            this.CheckTargetPasswordChar.MaxTextLength = 24;
            this.CheckTargetPasswordChar.Name = "CheckTargetPasswordChar";
            this.CheckTargetPasswordChar.Size = new System.Drawing.Size(144, 20);
            this.CheckTargetPasswordChar.TabIndex = 2;
            this.CheckTargetPasswordChar.TabStop = false;
            this.CheckTargetPasswordChar.Text = "入力値を表示する(&M)";
            this.CheckTargetPasswordChar.UseVisualStyleBackColor = true;
            this.CheckTargetPasswordChar.CheckedChanged += new System.EventHandler(this.CheckTargetPasswordChar_CheckedChanged);
            // 
            // GroupLogin
            // 
            this.GroupLogin.AutoTopMargin = false;
            this.GroupLogin.BottomControl = null;
            this.GroupLogin.Controls.Add(this.FlowLayoutLogin);
            this.GroupLogin.LabeledLineVisible = true;
            this.GroupLogin.Location = new System.Drawing.Point(12, 318);
            this.GroupLogin.Margin = new System.Windows.Forms.Padding(0, 9, 0, 0);
            this.GroupLogin.Name = "GroupLogin";
            this.GroupLogin.Padding = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.GroupLogin.Size = new System.Drawing.Size(504, 79);
            this.GroupLogin.TabIndex = 2;
            this.GroupLogin.TabStop = false;
            this.GroupLogin.Text = "e-Gov電子申請システムログイン用電子証明書(&L)";
            // 
            // FlowLayoutLogin
            // 
            this.FlowLayoutLogin.AutoSize = true;
            this.FlowLayoutLogin.Controls.Add(this.PathSetLoginFile);
            this.FlowLayoutLogin.Controls.Add(this.TextLoginPassword);
            this.FlowLayoutLogin.Controls.Add(this.CheckLoginPasswordChar);
            this.FlowLayoutLogin.Location = new System.Drawing.Point(6, 20);
            this.FlowLayoutLogin.Margin = new System.Windows.Forms.Padding(6, 20, 0, 0);
            this.FlowLayoutLogin.Name = "FlowLayoutLogin";
            this.FlowLayoutLogin.Size = new System.Drawing.Size(498, 59);
            this.FlowLayoutLogin.TabIndex = 0;
            // 
            // PathSetLoginFile
            // 
            this.PathSetLoginFile.ClientProcess = null;
            this.PathSetLoginFile.Filter = "セキュリティ証明書(*.p12)|*.p12|";
            this.FlowLayoutLogin.SetFlowBreak(this.PathSetLoginFile, true);
            this.PathSetLoginFile.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.PathSetLoginFile.InitialDirectory = null;
            this.PathSetLoginFile.InitialFileName = null;
            this.PathSetLoginFile.Location = new System.Drawing.Point(0, 0);
            this.PathSetLoginFile.MaxLabelLength = 16;
            this.PathSetLoginFile.MaxPathLength = 64;
            this.PathSetLoginFile.Name = "PathSetLoginFile";
            this.PathSetLoginFile.PathInputMode = TORMETO.Controls.PathInputMode.OpenFile;
            this.PathSetLoginFile.Size = new System.Drawing.Size(498, 20);
            this.PathSetLoginFile.TabIndex = 0;
            this.PathSetLoginFile.Text = "ファイルパス";
            // 
            // TextLoginPassword
            // 
            this.TextLoginPassword.ClientProcess = null;
            this.FlowLayoutLogin.SetFlowBreak(this.TextLoginPassword, true);
            this.TextLoginPassword.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.TextLoginPassword.LabelText = "パスワード";
            this.TextLoginPassword.Location = new System.Drawing.Point(0, 19);
            this.TextLoginPassword.MaxLabelLength = 16;
            this.TextLoginPassword.MaxTextLength = 30;
            this.TextLoginPassword.Name = "TextLoginPassword";
            this.TextLoginPassword.PasswordChar = '*';
            this.TextLoginPassword.Size = new System.Drawing.Size(276, 20);
            this.TextLoginPassword.TabIndex = 1;
            // 
            // CheckLoginPasswordChar
            // 
            this.CheckLoginPasswordChar.Location = new System.Drawing.Point(100, 39);
            this.CheckLoginPasswordChar.Margin = new System.Windows.Forms.Padding(100, 1, 0, 0);
            this.CheckLoginPasswordChar.MaxTextLength = 24;
            this.CheckLoginPasswordChar.Name = "CheckLoginPasswordChar";
            this.CheckLoginPasswordChar.Size = new System.Drawing.Size(144, 20);
            this.CheckLoginPasswordChar.TabIndex = 2;
            this.CheckLoginPasswordChar.TabStop = false;
            this.CheckLoginPasswordChar.Text = "入力値を表示する(&N)";
            this.CheckLoginPasswordChar.UseVisualStyleBackColor = true;
            this.CheckLoginPasswordChar.CheckedChanged += new System.EventHandler(this.CheckLoginPassword_CheckedChanged);
            // 
            // EGovCertificateChangeDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(528, 465);
            this.Controls.Add(this.GroupLogin);
            this.Controls.Add(this.GroupTarget);
            this.Controls.Add(this.GroupWork);
            this.HelpVisible = false;
            this.Name = "CertificateChangeDialog";
            this.OkText = "登録";
            this.Text = "電子証明書の変更";
            this.Controls.SetChildIndex(this.GroupWork, 0);
            this.Controls.SetChildIndex(this.GroupTarget, 0);
            this.Controls.SetChildIndex(this.GroupLogin, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.GroupWork.ResumeLayout(false);
            this.GroupWork.PerformLayout();
            this.GroupTarget.ResumeLayout(false);
            this.FlowLayoutTarget.ResumeLayout(false);
            this.GroupLogin.ResumeLayout(false);
            this.FlowLayoutLogin.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
