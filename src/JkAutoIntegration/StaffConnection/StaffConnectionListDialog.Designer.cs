namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    partial class StaffConnectionListDialog
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ListViewTargetShain = new TORMETO.Controls.TormetoListView();
            this.CommandManager = new TORMETO.Controls.TormetoCommandManager(this.components);
            this.CommandItemOK = new TORMETO.Controls.TormetoCommandItem();
            this.PanelMain = new TORMETO.Controls.TormetoPanel();
            this.GuideLabel = new TORMETO.Controls.TormetoGuideLabel();
            this.PanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.CommandManager.SetCommandItem(this.ButtonOK, this.CommandItemOK);
            this.ButtonOK.Location = new System.Drawing.Point(368, 324);
            this.ButtonOK.Text = "修正(F5)";
            // 
            // ButtonCancel
            // 
            this.CommandManager.SetCommandItem(this.ButtonCancel, null);
            this.ButtonCancel.Location = new System.Drawing.Point(446, 324);
            this.ButtonCancel.Text = "閉じる";
            // 
            // ButtonHelp
            // 
            this.CommandManager.SetCommandItem(this.ButtonHelp, null);
            this.ButtonHelp.Location = new System.Drawing.Point(446, 324);
            // 
            // ListViewTargetShain
            // 
            this.ListViewTargetShain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ListViewTargetShain.DeactiveSelectionBackColor = System.Drawing.Color.Empty;
            this.ListViewTargetShain.FullRowSelect = true;
            this.ListViewTargetShain.HideSelection = false;
            this.ListViewTargetShain.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.ListViewTargetShain.Location = new System.Drawing.Point(12, 51);
            this.ListViewTargetShain.MultiSelect = false;
            this.ListViewTargetShain.Name = "ListViewTargetShain";
            this.ListViewTargetShain.SelectOnCheck = true;
            this.ListViewTargetShain.Size = new System.Drawing.Size(506, 261);
            this.ListViewTargetShain.SortMarkEnabled = true;
            this.ListViewTargetShain.TabIndex = 1;
            this.ListViewTargetShain.UseCompatibleStateImageBehavior = false;
            this.ListViewTargetShain.View = System.Windows.Forms.View.Details;
            this.ListViewTargetShain.VirtualMode = true;
            this.ListViewTargetShain.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListViewTargetStaff_ColumnClick);
            this.ListViewTargetShain.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.ListViewTargetStaff_ColumnWidthChanged);
            this.ListViewTargetShain.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.ListViewTargetStaff_RetrieveVirtualItem);
            this.ListViewTargetShain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListViewTargetShain_KeyDown);
            this.ListViewTargetShain.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ListViewTargetStaff_MouseDoubleClick);
            // 
            // CommandManager
            // 
            this.CommandManager.CommandItems.AddRange(new TORMETO.Controls.TormetoCommandItem[] {
            this.CommandItemOK});
            this.CommandManager.Parent = this;
            this.CommandManager.UpdateCommandUI += new System.EventHandler<TORMETO.Controls.CommandItemEventArgs>(this.CommandManager_UpdateCommandUI);
            // 
            // PanelMain
            // 
            this.PanelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PanelMain.Controls.Add(this.GuideLabel);
            this.PanelMain.Controls.Add(this.ListViewTargetShain);
            this.PanelMain.Location = new System.Drawing.Point(0, 0);
            this.PanelMain.Margin = new System.Windows.Forms.Padding(0);
            this.PanelMain.Name = "PanelMain";
            this.PanelMain.Padding = new System.Windows.Forms.Padding(12, 12, 12, 0);
            this.PanelMain.Size = new System.Drawing.Size(530, 312);
            this.PanelMain.TabIndex = 0;
            // 
            // GuideLabel
            // 
            this.GuideLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(247)))), ((int)(((byte)(251)))));
            this.GuideLabel.ForeColor = System.Drawing.Color.Black;
            this.GuideLabel.Location = new System.Drawing.Point(12, 15);
            this.GuideLabel.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.GuideLabel.MaxLine = 2;
            this.GuideLabel.MaxTextLength = 50;
            this.GuideLabel.MinimumSize = new System.Drawing.Size(325, 0);
            this.GuideLabel.Name = "GuideLabel";
            this.GuideLabel.Size = new System.Drawing.Size(325, 32);
            this.GuideLabel.TabIndex = 0;
            this.GuideLabel.Text = "";
            // 
            // StaffConnectionListDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelText = "閉じる";
            this.ClientSize = new System.Drawing.Size(530, 380);
            this.Controls.Add(this.PanelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.HelpVisible = false;
            this.MinimumSize = new System.Drawing.Size(546, 298);
            this.Name = "StaffConnectionListDialog";
            this.OkText = "修正";
            this.ShowIcon = false;
            this.Text = "社員の関連付け";
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.PanelMain, 0);
            this.PanelMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TORMETO.Controls.TormetoListView ListViewTargetShain;
        private TORMETO.Controls.TormetoCommandManager CommandManager;
        private TORMETO.Controls.TormetoCommandItem CommandItemOK;
        private TORMETO.Controls.TormetoPanel PanelMain;
        private TORMETO.Controls.TormetoGuideLabel GuideLabel;
    }
}
