using System.Windows.Forms;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    partial class CertificateChangeCheckDialog
    {
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.GuideTarget = new TORMETO.Controls.TormetoGuideLabel();
            this.GuideLogin = new TORMETO.Controls.TormetoGuideLabel();
            this.GuidelMain = new TORMETO.Controls.TormetoGuideLabel();
            this.CertificateDetailListViewLogin = new CertificateDetailListView();
            this.CertificateDetailListViewTarget = new CertificateDetailListView();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(427, 447);
            this.ButtonOK.Text = "OK(F5)";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(505, 447);
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Location = new System.Drawing.Point(505, 447);
            // 
            // GuideTarget
            // 
            this.GuideTarget.BackColor = System.Drawing.Color.Transparent;
            this.GuideTarget.ForeColor = System.Drawing.Color.Black;
            this.GuideTarget.Location = new System.Drawing.Point(12, 50);
            this.GuideTarget.Margin = new System.Windows.Forms.Padding(0);
            this.GuideTarget.MaxTextLength = 70;
            this.GuideTarget.Name = "GuideTarget";
            this.GuideTarget.Size = new System.Drawing.Size(445, 20);
            this.GuideTarget.TabIndex = 1;
            this.GuideTarget.Text = "以下の電子証明書をe-Gov電子申請システムに追加します。";
            // 
            // GuideLogin
            // 
            this.GuideLogin.BackColor = System.Drawing.Color.Transparent;
            this.GuideLogin.ForeColor = System.Drawing.Color.Black;
            this.GuideLogin.Location = new System.Drawing.Point(12, 256);
            this.GuideLogin.Margin = new System.Windows.Forms.Padding(0);
            this.GuideLogin.MaxTextLength = 90;
            this.GuideLogin.Name = "GuideLogin";
            this.GuideLogin.Size = new System.Drawing.Size(565, 20);
            this.GuideLogin.TabIndex = 3;
            this.GuideLogin.Text = "以下の電子証明書でe-Gov電子申請システムにログインします。";
            // 
            // GuidelMain
            // 
            this.GuidelMain.BackColor = System.Drawing.Color.Transparent;
            this.GuidelMain.ForeColor = System.Drawing.Color.Black;
            this.GuidelMain.IconType = TORMETO.Controls.TormetoGuideLabel.Icons.Question;
            this.GuidelMain.Location = new System.Drawing.Point(12, 12);
            this.GuidelMain.Margin = new System.Windows.Forms.Padding(0);
            this.GuidelMain.MaxTextLength = 50;
            this.GuidelMain.Name = "GuidelMain";
            this.GuidelMain.Size = new System.Drawing.Size(325, 20);
            this.GuidelMain.TabIndex = 0;
            this.GuidelMain.Text = "以下の内容で登録してもよろしいですか？\r\n\r\n\r\n";
            // 
            // CertificateDetailListViewLogin
            // 
            this.CertificateDetailListViewLogin.Location = new System.Drawing.Point(12, 285);
            this.CertificateDetailListViewLogin.Margin = new System.Windows.Forms.Padding(0);
            this.CertificateDetailListViewLogin.Name = "CertificateDetailListViewLogin";
            this.CertificateDetailListViewLogin.Size = new System.Drawing.Size(565, 150);
            this.CertificateDetailListViewLogin.TabIndex = 4;
            this.CertificateDetailListViewLogin.TabStop = false;
            // 
            // CertificateDetailListViewTarget
            // 
            this.CertificateDetailListViewTarget.Location = new System.Drawing.Point(12, 79);
            this.CertificateDetailListViewTarget.Margin = new System.Windows.Forms.Padding(0);
            this.CertificateDetailListViewTarget.Name = "CertificateDetailListViewTarget";
            this.CertificateDetailListViewTarget.Size = new System.Drawing.Size(565, 150);
            this.CertificateDetailListViewTarget.TabIndex = 2;
            this.CertificateDetailListViewTarget.TabStop = false;
            // 
            // CertificateChangeCheckDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(589, 481);
            this.Controls.Add(this.CertificateDetailListViewLogin);
            this.Controls.Add(this.GuideLogin);
            this.Controls.Add(this.CertificateDetailListViewTarget);
            this.Controls.Add(this.GuideTarget);
            this.Controls.Add(this.GuidelMain);
            this.HelpVisible = false;
            this.Name = "CertificateChangeCheckDialog";
            this.OkText = "OK";
            this.StatusBarVisible = false;
            this.Text = "電子証明書内容確認";
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.GuidelMain, 0);
            this.Controls.SetChildIndex(this.GuideTarget, 0);
            this.Controls.SetChildIndex(this.CertificateDetailListViewTarget, 0);
            this.Controls.SetChildIndex(this.GuideLogin, 0);
            this.Controls.SetChildIndex(this.CertificateDetailListViewLogin, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private CertificateDetailListView CertificateDetailListViewTarget;
        private TORMETO.Controls.TormetoGuideLabel GuideTarget;
        private CertificateDetailListView CertificateDetailListViewLogin;
        private TORMETO.Controls.TormetoGuideLabel GuideLogin;
        private TORMETO.Controls.TormetoGuideLabel GuidelMain;
    }
}
