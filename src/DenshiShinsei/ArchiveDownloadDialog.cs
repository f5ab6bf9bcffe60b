/*
 * Shows a modal dialog that asks for a save folder for downloading official documents (公文書) and
 * hands the chosen folder to the caller through FolderPath. The public constructor checks the
 * client info and the dialog type. OnLoad then adapts the layout to that type and resizes the
 * window to fit the content. On OK, ClickOkButton validates the path, stores it, and raises
 * OkClicked so subscribers can veto closing. Whenever validation fails or a handler cancels, it
 * resets DialogResult to None so the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>公文書ダウンロードダイアログ。</summary>
    public class ArchiveDownloadDialog : TormetoDialog
    {
        #region ----- Event ----------------------------------------------------

        /// <summary>OK処理コールバック。</summary>
        public event CancelEventHandler OkClicked;

        #endregion

        #region ----- フィールド -----------------------------------------------

        /// <summary>クライアントプロセス情報。</summary>
        private readonly ClientProcessInfo m_ClientInfo;

        /// <summary>ダイアログタイプ。</summary>
        private readonly ArchiveDownloadDialogType m_DialogType;

        #endregion ----- フィールド -----------------------------------------------

        #region ----- Property -------------------------------------------------

        /// <summary>保存先フォルダパスを取得する。</summary>
        public string FolderPath { get; private set; }

        #endregion ----- Property -------------------------------------------------

        #region ----- コンストラクタ -------------------------------------------

        /// <summary>コンストラクタ。</summary>
        /// <param name="clientInfo">クライアントプロセス情報。</param>
        /// <param name="dialogType">公文書ダウンロードダイアログの種類。</param>
        public ArchiveDownloadDialog(ClientProcessInfo clientInfo, ArchiveDownloadDialogType dialogType)
            : this()
        {
            // A null clientInfo is rejected here because ValidateFormItemValues later reads its
            // Caption as the message box title.
            if (clientInfo == null)
            {
                throw new ArgumentNullException("clientInfo");
            }
            else if (dialogType != ArchiveDownloadDialogType.Target
                && dialogType != ArchiveDownloadDialogType.Exist)
            {
                // Only Target and Exist are accepted. OnLoad branches on Target alone and treats
                // every other value as Exist, so any further enum value is stopped here.
                throw new TormetoArgumentException
                    ("想定外の公文書ダウンロードダイアログの種類が指定されました。");
            }

            // These readonly fields are set only in this constructor, which first chains to the
            // designer constructor so that all controls exist.
            m_ClientInfo = clientInfo;
            m_DialogType = dialogType;
        }

        /// <summary>
        /// コンストラクタ。
        /// デザイナ用のため private にする。
        /// </summary>
        private ArchiveDownloadDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region ----- イベント処理 ---------------------------------------------
        
        /// <summary>OnLoad時。</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            if (m_DialogType == ArchiveDownloadDialogType.Target)
            {
                // For Target, the guide label is hidden and the path control loses its top margin
                // of 18, so the path control moves up to the top of the auto-sized panel.
                this.GuideMain.Visible = false;
                this.PathSetFolder.Margin = new Padding(0);
            }

            // Height minus ButtonCancel.Top is the distance from the Cancel button's top to the
            // window's bottom edge. The new height therefore puts the button's top at the panel's
            // bottom plus a gap equal to the panel's top. With the designer values (panel Top 12,
            // Bottom 12+117=129, button Top 141), the height comes out unchanged. When GuideMain
            // is hidden the panel shrinks, and the window shrinks by the same amount.
            Height = this.FlowLayoutMain.Bottom + this.FlowLayoutMain.Top + Height - this.ButtonCancel.Top;
        }

        /// <summary>
        /// OK ボタンをクリックしたときの処理を行います。
        /// </summary>
        protected override void ClickOkButton()
        {
            // Validation runs after the base OK handling. Setting DialogResult to None afterwards
            // is what keeps the modal dialog open.
            base.ClickOkButton();

            if (ValidateFormItemValues() == false)
            {
                DialogResult = DialogResult.None;
                return;
            }

            // FolderPath is assigned before OkClicked is raised, so handlers can already read the
            // chosen folder from the sender.
            this.FolderPath = this.PathSetFolder.PathText;

            CancelEventArgs e = new CancelEventArgs();
            // Each click creates a new CancelEventArgs. With no subscribers, Cancel stays false
            // and the dialog closes with the result set by the base handling.
            OkClicked?.Invoke(this, e);

            if (e.Cancel)
            {
                DialogResult = DialogResult.None;
                return;
            }
        }

        /// <summary>
        /// フォームの入力値を検証します。
        /// </summary>
        private bool ValidateFormItemValues()
        {
            // Any status from CheckPath other than Success shows that result's error message,
            // moves focus back to the path control and blocks closing.
            var validationResult = this.PathSetFolder.CheckPath();
            if (validationResult.Status != BusinessStatus.Success)
            {
                TormetoMessageBox.ShowExclamation(this, validationResult.ErrorMessage, m_ClientInfo.Caption);
                this.PathSetFolder.Focus();
                return false;
            }

            return true;
        }

        #endregion

        #region リソースの破棄

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">
        /// マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only when called from Dispose, then lets the base
            // form release the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.GuideMain = new TORMETO.Controls.TormetoGuideLabel();
            this.PathSetFolder = new TORMETO.Controls.TormetoPathSet();
            this.FlowLayoutMain = new TORMETO.Controls.TormetoFlowLayoutPanel();
            this.FlowLayoutMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(336, 141);
            this.ButtonOK.Text = "実行(F5)";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(414, 141);
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Location = new System.Drawing.Point(414, 141);
            // 
            // GuideMain
            // 
            this.GuideMain.BackColor = System.Drawing.Color.Transparent;
            this.FlowLayoutMain.SetFlowBreak(this.GuideMain, true);
            this.GuideMain.ForeColor = System.Drawing.Color.Black;
            this.GuideMain.IconType = TORMETO.Controls.TormetoGuideLabel.Icons.INFORMATION_IKARI;
            this.GuideMain.Location = new System.Drawing.Point(0, 0);
            this.GuideMain.Margin = new System.Windows.Forms.Padding(0);
            this.GuideMain.MaxLine = 6;
            this.GuideMain.MaxTextLength = 66;
            this.GuideMain.Name = "GuideMain";
            this.GuideMain.Size = new System.Drawing.Size(421, 80);
            this.GuideMain.TabIndex = 0;
            this.GuideMain.Text = "未取得の公文書が存在します。\r\n未取得の公文書のダウンロードを今すぐ実行しますか？\r\n\r\n※公文書の取得期限を過ぎると、ダウンロードができなくなります。\r\n　取得期限前に必ずダウンロードしてください。\r\n　公文書をダウンロードしなければ、「手続終了」になりません。";
            // 
            // PathSetFolder
            // 
            this.PathSetFolder.ClientProcess = null;
            this.PathSetFolder.FolderBrowserDialogDescription = "フォルダを指定してください。";
            this.PathSetFolder.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.PathSetFolder.InitialDirectory = null;
            this.PathSetFolder.InitialFileName = null;
            this.PathSetFolder.LimitPathLength = 199;
            this.PathSetFolder.Location = new System.Drawing.Point(0, 97);
            this.PathSetFolder.Margin = new System.Windows.Forms.Padding(0, 18, 0, 0);
            this.PathSetFolder.MaxLabelLength = 16;
            this.PathSetFolder.MaxPathLength = 60;
            this.PathSetFolder.Name = "PathSetFolder";
            this.PathSetFolder.PathInputMode = TORMETO.Controls.PathInputMode.FOLDER;
            this.PathSetFolder.Size = new System.Drawing.Size(474, 20);
            this.PathSetFolder.TabIndex = 1;
            this.PathSetFolder.Text = "保存先フォルダ";
            // 
            // FlowLayoutMain
            // 
            this.FlowLayoutMain.AutoSize = true;
            this.FlowLayoutMain.Controls.Add(this.GuideMain);
            this.FlowLayoutMain.Controls.Add(this.PathSetFolder);
            this.FlowLayoutMain.Location = new System.Drawing.Point(12, 12);
            this.FlowLayoutMain.Name = "FlowLayoutMain";
            this.FlowLayoutMain.Size = new System.Drawing.Size(474, 117);
            this.FlowLayoutMain.TabIndex = 0;
            // 
            // ArchiveDownloadDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 197);
            this.Controls.Add(this.FlowLayoutMain);
            this.HelpVisible = false;
            this.Name = "ArchiveDownloadDialog";
            this.OkText = "実行";
            this.Text = "公文書ダウンロード";
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.FlowLayoutMain, 0);
            this.FlowLayoutMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        /// <summary>
        /// All three controls are created in InitializeComponent. GuideMain and PathSetFolder sit
        /// inside FlowLayoutMain, whose AutoSize is what lets the height calculation in OnLoad
        /// follow a hidden guide label.
        /// </summary>
        private TORMETO.Controls.TormetoFlowLayoutPanel FlowLayoutMain;
        private TORMETO.Controls.TormetoGuideLabel GuideMain;
        private TORMETO.Controls.TormetoPathSet PathSetFolder;

    }
}
