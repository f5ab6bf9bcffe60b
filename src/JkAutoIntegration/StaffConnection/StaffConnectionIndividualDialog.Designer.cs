using TORMETO.BaseFramework;
using TORMETO.Controls;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    internal partial class StaffConnectionIndividualDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TormetoLabel LabelPay;
        private TormetoFlowLayoutPanel FlowLayoutPanelMain;
        private TormetoLabel LabelJk;
        private TormetoFlowLayoutPanel FlowLayoutPanelJk;
        private TORMETO.Controls.TormetoRadioButton RadioButtonConnection;
        private TormetoGuideLabel GuideLabelConnection;
        private TORMETO.Controls.TormetoRadioButton RadioButtonNewCode;
        private TormetoLabeledTextBox TextBoxNewCode;
        private TormetoGuideLabel GuideLabelSaveInformation;
        private TORMETO.Controls.TormetoButton ButtonDelete;
        private TormetoLabel LabelPayShain;
        private TormetoLabel LabelJkShain;
        private TORMETO.Controls.TormetoRadioButton RadioButtonNew;
        private TormetoGuideLabel GuideLabelNew;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LabelPay = new TORMETO.Controls.TormetoLabel();
            this.LabelJk = new TORMETO.Controls.TormetoLabel();
            this.FlowLayoutPanelJk = new TORMETO.Controls.TormetoFlowLayoutPanel();
            this.RadioButtonConnection = new TORMETO.Controls.TormetoRadioButton();
            this.LabelJkShain = new TORMETO.Controls.TormetoLabel();
            this.GuideLabelConnection = new TORMETO.Controls.TormetoGuideLabel();
            this.RadioButtonNew = new TORMETO.Controls.TormetoRadioButton();
            this.GuideLabelNew = new TORMETO.Controls.TormetoGuideLabel();
            this.RadioButtonNewCode = new TORMETO.Controls.TormetoRadioButton();
            this.TextBoxNewCode = new TORMETO.Controls.TormetoLabeledTextBox();
            this.GuideLabelSaveInformation = new TORMETO.Controls.TormetoGuideLabel();
            this.FlowLayoutPanelMain = new TORMETO.Controls.TormetoFlowLayoutPanel();
            this.LabelPayShain = new TORMETO.Controls.TormetoLabel();
            this.ButtonDelete = new TORMETO.Controls.TormetoButton();
            this.FlowLayoutPanelJk.SuspendLayout();
            this.FlowLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(361, 303);
            this.ButtonOK.Text = "登録(F5)";
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(439, 303);
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Location = new System.Drawing.Point(439, 303);
            // 
            // LabelPay
            // 
            this.FlowLayoutPanelMain.SetFlowBreak(this.LabelPay, true);
            this.LabelPay.Location = new System.Drawing.Point(1, 1);
            this.LabelPay.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.LabelPay.MaxTextLength = 10;
            this.LabelPay.Name = "LabelPay";
            this.LabelPay.Size = new System.Drawing.Size(60, 20);
            this.LabelPay.TabIndex = 0;
            this.LabelPay.Text = "PCA給与";
            // 
            // LabelJk
            // 
            this.FlowLayoutPanelMain.SetFlowBreak(this.LabelJk, true);
            this.FlowLayoutPanelMain.SetTopBlank(this.LabelJk, 1);
            this.LabelJk.Location = new System.Drawing.Point(1, 59);
            this.LabelJk.Margin = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.LabelJk.MaxTextLength = 15;
            this.LabelJk.Name = "LabelJk";
            this.LabelJk.Size = new System.Drawing.Size(90, 20);
            this.LabelJk.TabIndex = 2;
            this.LabelJk.Text = "PCA人事管理";
            // 
            // FlowLayoutPanelJk
            // 
            this.FlowLayoutPanelJk.AutoSize = true;
            this.FlowLayoutPanelJk.Controls.Add(this.RadioButtonConnection);
            this.FlowLayoutPanelJk.Controls.Add(this.LabelJkShain);
            this.FlowLayoutPanelJk.Controls.Add(this.GuideLabelConnection);
            this.FlowLayoutPanelJk.Controls.Add(this.RadioButtonNew);
            this.FlowLayoutPanelJk.Controls.Add(this.GuideLabelNew);
            this.FlowLayoutPanelJk.Controls.Add(this.RadioButtonNewCode);
            this.FlowLayoutPanelJk.Controls.Add(this.TextBoxNewCode);
            this.FlowLayoutPanelJk.Controls.Add(this.GuideLabelSaveInformation);
            this.FlowLayoutPanelJk.Location = new System.Drawing.Point(0, 79);
            this.FlowLayoutPanelJk.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.FlowLayoutPanelJk.Name = "FlowLayoutPanelJk";
            this.FlowLayoutPanelJk.Size = new System.Drawing.Size(499, 194);
            this.FlowLayoutPanelJk.TabIndex = 3;
            // 
            // RadioButtonConnection
            // 
            this.RadioButtonConnection.AutoSize = true;
            this.FlowLayoutPanelJk.SetFlowBreak(this.RadioButtonConnection, true);
            this.RadioButtonConnection.Location = new System.Drawing.Point(12, 1);
            this.RadioButtonConnection.Margin = new System.Windows.Forms.Padding(12, 1, 0, 0);
            this.RadioButtonConnection.MaxTextLength = 30;
            this.RadioButtonConnection.Name = "RadioButtonConnection";
            this.RadioButtonConnection.Size = new System.Drawing.Size(180, 20);
            this.RadioButtonConnection.TabIndex = 0;
            this.RadioButtonConnection.TabStop = true;
            this.RadioButtonConnection.Text = "既存社員との関連付け";
            this.RadioButtonConnection.UseVisualStyleBackColor = true;
            this.RadioButtonConnection.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // LabelJkShain
            // 
            this.FlowLayoutPanelJk.SetFlowBreak(this.LabelJkShain, true);
            this.LabelJkShain.Location = new System.Drawing.Point(24, 21);
            this.LabelJkShain.Margin = new System.Windows.Forms.Padding(24, 1, 0, 0);
            this.LabelJkShain.MaxTextLength = 70;
            this.LabelJkShain.Name = "LabelJkShain";
            this.LabelJkShain.Size = new System.Drawing.Size(420, 20);
            this.LabelJkShain.TabIndex = 1;
            this.LabelJkShain.TextBoxBorder = true;
            // 
            // GuideLabelConnection
            // 
            this.GuideLabelConnection.BackColor = System.Drawing.SystemColors.Control;
            this.FlowLayoutPanelJk.SetFlowBreak(this.GuideLabelConnection, true);
            this.GuideLabelConnection.ForeColor = System.Drawing.SystemColors.ControlText;
            this.GuideLabelConnection.IconType = TORMETO.Controls.TormetoGuideLabel.Icons.Info;
            this.GuideLabelConnection.Location = new System.Drawing.Point(24, 41);
            this.GuideLabelConnection.Margin = new System.Windows.Forms.Padding(24, 1, 0, 1);
            this.GuideLabelConnection.MaxLine = 2;
            this.GuideLabelConnection.MaxTextLength = 75;
            this.GuideLabelConnection.Name = "GuideLabelConnection";
            this.GuideLabelConnection.Size = new System.Drawing.Size(475, 32);
            this.GuideLabelConnection.TabIndex = 2;
            this.GuideLabelConnection.Text = null;
            // 
            // RadioButtonNew
            // 
            this.RadioButtonNew.AutoSize = true;
            this.FlowLayoutPanelJk.SetFlowBreak(this.RadioButtonNew, true);
            this.RadioButtonNew.Location = new System.Drawing.Point(12, 85);
            this.RadioButtonNew.Margin = new System.Windows.Forms.Padding(12, 12, 0, 0);
            this.RadioButtonNew.MaxTextLength = 60;
            this.RadioButtonNew.Name = "RadioButtonNew";
            this.RadioButtonNew.Size = new System.Drawing.Size(360, 20);
            this.RadioButtonNew.TabIndex = 3;
            this.RadioButtonNew.TabStop = true;
            this.RadioButtonNew.Text = "新規登録";
            this.RadioButtonNew.UseVisualStyleBackColor = true;
            this.RadioButtonNew.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // GuideLabelNew
            // 
            this.GuideLabelNew.BackColor = System.Drawing.SystemColors.Control;
            this.FlowLayoutPanelJk.SetFlowBreak(this.GuideLabelNew, true);
            this.GuideLabelNew.ForeColor = System.Drawing.SystemColors.ControlText;
            this.GuideLabelNew.Location = new System.Drawing.Point(24, 105);
            this.GuideLabelNew.Margin = new System.Windows.Forms.Padding(24, 1, 0, 1);
            this.GuideLabelNew.MaxTextLength = 69;
            this.GuideLabelNew.Name = "GuideLabelNew";
            this.GuideLabelNew.ShrinkHeightMode = TORMETO.Controls.ShrinkHeightMode.HeightLimit;
            this.GuideLabelNew.Size = new System.Drawing.Size(439, 18);
            this.GuideLabelNew.TabIndex = 4;
            this.GuideLabelNew.Text = "PCA人事管理に社員を新規登録します。";
            // 
            // RadioButtonNewCode
            // 
            this.RadioButtonNewCode.AutoSize = true;
            this.FlowLayoutPanelJk.SetFlowBreak(this.RadioButtonNewCode, true);
            this.RadioButtonNewCode.Location = new System.Drawing.Point(12, 135);
            this.RadioButtonNewCode.Margin = new System.Windows.Forms.Padding(12, 12, 0, 0);
            this.RadioButtonNewCode.MaxTextLength = 60;
            this.RadioButtonNewCode.Name = "RadioButtonNewCode";
            this.RadioButtonNewCode.Size = new System.Drawing.Size(360, 20);
            this.RadioButtonNewCode.TabIndex = 5;
            this.RadioButtonNewCode.TabStop = true;
            this.RadioButtonNewCode.Text = "社員コード変更";
            this.RadioButtonNewCode.UseVisualStyleBackColor = true;
            this.RadioButtonNewCode.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // TextBoxNewCode
            // 
            this.TextBoxNewCode.AllowTextFlags = ((TORMETO.Controls.AllowTextFlags)(((TORMETO.Controls.AllowTextFlags.LetterNumeric 
            | TORMETO.Controls.AllowTextFlags.HiraganaSingleByteKey) 
            | TORMETO.Controls.AllowTextFlags.HalfWidth)));
            this.TextBoxNewCode.AutoRestore = true;
            this.TextBoxNewCode.ClientProcess = null;
            this.TextBoxNewCode.FillZeroFlag = true;
            this.TextBoxNewCode.FilterTextFlags = TORMETO.Controls.AllowTextFlags.SingleByte;
            this.FlowLayoutPanelJk.SetFlowBreak(this.TextBoxNewCode, true);
            this.TextBoxNewCode.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.TextBoxNewCode.LabelText = "新しい社員コード";
            this.TextBoxNewCode.LimitLength = 13;
            this.TextBoxNewCode.Location = new System.Drawing.Point(24, 155);
            this.TextBoxNewCode.Margin = new System.Windows.Forms.Padding(24, 1, 0, 0);
            this.TextBoxNewCode.MaxLabelLength = 18;
            this.TextBoxNewCode.MaxLength = 14;
            this.TextBoxNewCode.Name = "TextBoxNewCode";
            this.TextBoxNewCode.Size = new System.Drawing.Size(228, 20);
            this.TextBoxNewCode.TabIndex = 6;
            this.TextBoxNewCode.TrimEndMode = true;
            this.TextBoxNewCode.TrimStartMode = true;
            // 
            // GuideLabelSaveInformation
            // 
            this.GuideLabelSaveInformation.BackColor = System.Drawing.SystemColors.Control;
            this.GuideLabelSaveInformation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.GuideLabelSaveInformation.Location = new System.Drawing.Point(24, 175);
            this.GuideLabelSaveInformation.Margin = new System.Windows.Forms.Padding(24, 1, 0, 1);
            this.GuideLabelSaveInformation.MaxTextLength = 69;
            this.GuideLabelSaveInformation.Name = "GuideLabelSaveInformation";
            this.GuideLabelSaveInformation.ShrinkHeightMode = TORMETO.Controls.ShrinkHeightMode.HeightLimit;
            this.GuideLabelSaveInformation.Size = new System.Drawing.Size(439, 18);
            this.GuideLabelSaveInformation.TabIndex = 7;
            this.GuideLabelSaveInformation.Text = "PCA給与の社員コードを変更し、PCA人事管理に社員を新規登録します。";
            // 
            // FlowLayoutPanelMain
            // 
            this.FlowLayoutPanelMain.AutoSize = true;
            this.FlowLayoutPanelMain.Controls.Add(this.LabelPay);
            this.FlowLayoutPanelMain.Controls.Add(this.LabelPayShain);
            this.FlowLayoutPanelMain.Controls.Add(this.LabelJk);
            this.FlowLayoutPanelMain.Controls.Add(this.FlowLayoutPanelJk);
            this.FlowLayoutPanelMain.Location = new System.Drawing.Point(12, 12);
            this.FlowLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
            this.FlowLayoutPanelMain.Name = "FlowLayoutPanelMain";
            this.FlowLayoutPanelMain.Size = new System.Drawing.Size(499, 273);
            this.FlowLayoutPanelMain.TabIndex = 0;
            // 
            // LabelPayShain
            // 
            this.FlowLayoutPanelMain.SetFlowBreak(this.LabelPayShain, true);
            this.LabelPayShain.Location = new System.Drawing.Point(24, 21);
            this.LabelPayShain.Margin = new System.Windows.Forms.Padding(24, 1, 0, 0);
            this.LabelPayShain.MaxTextLength = 70;
            this.LabelPayShain.Name = "LabelPayShain";
            this.LabelPayShain.Size = new System.Drawing.Size(420, 20);
            this.LabelPayShain.TabIndex = 1;
            this.LabelPayShain.TextBoxBorder = true;
            // 
            // ButtonDelete
            // 
            this.ButtonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButtonDelete.Location = new System.Drawing.Point(12, 303);
            this.ButtonDelete.MaxTextLength = 24;
            this.ButtonDelete.Name = "ButtonDelete";
            this.ButtonDelete.Size = new System.Drawing.Size(144, 22);
            this.ButtonDelete.TabIndex = 1;
            this.ButtonDelete.TabStop = false;
            this.ButtonDelete.Text = "PCA給与から社員削除(&D)";
            this.ButtonDelete.UseVisualStyleBackColor = true;
            this.ButtonDelete.Click += new System.EventHandler(this.ButtonDelete_Click);
            // 
            // StaffConnectionIndividualDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(523, 359);
            this.Controls.Add(this.ButtonDelete);
            this.Controls.Add(this.FlowLayoutPanelMain);
            this.HelpVisible = false;
            this.Name = "StaffConnectionIndividualDialog";
            this.OkText = "登録";
            this.Text = "社員の関連付け";
            this.Controls.SetChildIndex(this.FlowLayoutPanelMain, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.ButtonDelete, 0);
            this.FlowLayoutPanelJk.ResumeLayout(false);
            this.FlowLayoutPanelJk.PerformLayout();
            this.FlowLayoutPanelMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
