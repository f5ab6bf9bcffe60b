namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    partial class JPDataSyncDialog
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.TabMain = new TORMETO.Controls.TormetoTabControl();
            this.TabPageComp = new System.Windows.Forms.TabPage();
            this.PageComp = new PageJPMaster_Comp();
            this.TabPagePost = new System.Windows.Forms.TabPage();
            this.PagePost = new PageJPMaster_Post();
            this.TabPagePayItemName = new System.Windows.Forms.TabPage();
            this.PagePayItemName = new PageJPMaster_PayItemName();
            this.TabPageOrg = new System.Windows.Forms.TabPage();
            this.PageOrg = new PageJPMaster_Org();
            this.TabPageStaff = new System.Windows.Forms.TabPage();
            this.PageStaff = new PageJPMaster_Staff();
            this.TabPageStaffReserve = new System.Windows.Forms.TabPage();
            this.PageStaffReserve = new PageJPMaster_StaffReserve();
            this.TabMain.SuspendLayout();
            this.TabPageComp.SuspendLayout();
            this.TabPagePost.SuspendLayout();
            this.TabPagePayItemName.SuspendLayout();
            this.TabPageOrg.SuspendLayout();
            this.TabPageStaff.SuspendLayout();
            this.TabPageStaffReserve.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonOK
            // 
            this.ButtonOK.Location = new System.Drawing.Point(619, 302);
            this.ButtonOK.Text = "実行(F5)";
            this.ButtonOK.Visible = false;
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Location = new System.Drawing.Point(697, 302);
            this.ButtonCancel.Text = "閉じる";
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.Location = new System.Drawing.Point(775, 302);
            // 
            // TabMain
            // 
            this.TabMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TabMain.Controls.Add(this.TabPageComp);
            this.TabMain.Controls.Add(this.TabPagePost);
            this.TabMain.Controls.Add(this.TabPagePayItemName);
            this.TabMain.Controls.Add(this.TabPageOrg);
            this.TabMain.Controls.Add(this.TabPageStaff);
            this.TabMain.Controls.Add(this.TabPageStaffReserve);
            this.TabMain.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.TabMain.Location = new System.Drawing.Point(9, 9);
            this.TabMain.Name = "TabMain";
            this.TabMain.SelectedIndex = 0;
            this.TabMain.Size = new System.Drawing.Size(841, 281);
            this.TabMain.TabIndex = 0;
            this.TabMain.SelectedIndexChanged += new System.EventHandler(this.TabMain_SelectedIndexChanged);
            // 
            // TabPageComp
            // 
            this.TabPageComp.Controls.Add(this.PageComp);
            this.TabPageComp.Location = new System.Drawing.Point(4, 22);
            this.TabPageComp.Name = "TabPageComp";
            this.TabPageComp.Size = new System.Drawing.Size(833, 255);
            this.TabPageComp.TabIndex = 2;
            this.TabPageComp.Text = "会社基本情報";
            this.TabPageComp.UseVisualStyleBackColor = true;
            // 
            // PageComp
            // 
            this.PageComp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PageComp.Location = new System.Drawing.Point(0, 0);
            this.PageComp.Name = "PageComp";
            this.PageComp.Size = new System.Drawing.Size(833, 255);
            this.PageComp.TabIndex = 0;
            this.PageComp.ClickExecute += new System.EventHandler(this.PageComp_ClickExecute);
            // 
            // TabPagePost
            // 
            this.TabPagePost.Controls.Add(this.PagePost);
            this.TabPagePost.Location = new System.Drawing.Point(4, 22);
            this.TabPagePost.Name = "TabPagePost";
            this.TabPagePost.Size = new System.Drawing.Size(833, 255);
            this.TabPagePost.TabIndex = 1;
            this.TabPagePost.Text = "役職";
            this.TabPagePost.UseVisualStyleBackColor = true;
            // 
            // PagePost
            // 
            this.PagePost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PagePost.Location = new System.Drawing.Point(0, 0);
            this.PagePost.Name = "PagePost";
            this.PagePost.Size = new System.Drawing.Size(833, 255);
            this.PagePost.TabIndex = 0;
            this.PagePost.ClickExecute += new System.EventHandler(this.PagePost_ClickExecute);
            // 
            // TabPagePayItemName
            // 
            this.TabPagePayItemName.Controls.Add(this.PagePayItemName);
            this.TabPagePayItemName.Location = new System.Drawing.Point(4, 22);
            this.TabPagePayItemName.Name = "TabPagePayItemName";
            this.TabPagePayItemName.Size = new System.Drawing.Size(833, 255);
            this.TabPagePayItemName.TabIndex = 3;
            this.TabPagePayItemName.Text = "給与体系";
            this.TabPagePayItemName.UseVisualStyleBackColor = true;
            // 
            // PagePayItemName
            // 
            this.PagePayItemName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PagePayItemName.Location = new System.Drawing.Point(0, 0);
            this.PagePayItemName.Name = "PagePayItemName";
            this.PagePayItemName.Size = new System.Drawing.Size(833, 255);
            this.PagePayItemName.TabIndex = 0;
            this.PagePayItemName.ClickExecute += new System.EventHandler(this.PagePayItemName_ClickExecute);
            // 
            // TabPageOrg
            // 
            this.TabPageOrg.Controls.Add(this.PageOrg);
            this.TabPageOrg.Location = new System.Drawing.Point(4, 22);
            this.TabPageOrg.Name = "TabPageOrg";
            this.TabPageOrg.Size = new System.Drawing.Size(833, 255);
            this.TabPageOrg.TabIndex = 6;
            this.TabPageOrg.Text = "部門";
            this.TabPageOrg.UseVisualStyleBackColor = true;
            // 
            // PageOrg
            // 
            this.PageOrg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PageOrg.Location = new System.Drawing.Point(0, 0);
            this.PageOrg.Name = "PageOrg";
            this.PageOrg.Size = new System.Drawing.Size(833, 255);
            this.PageOrg.TabIndex = 0;
            this.PageOrg.ClickBumonView += new System.EventHandler(this.PageOrg_ClickBumonView);
            this.PageOrg.ValueChanged += new System.EventHandler<OrgValueChengedEventArgs>(this.PageOrg_ValueChanged);
            this.PageOrg.InputFrameChanged += new System.EventHandler<OrgValueChengedEventArgs>(this.PageOrg_InputFrameChanged);
            this.PageOrg.ClickExecute += new System.EventHandler(this.PageOrg_ClickExecute);
            // 
            // TabPageStaff
            // 
            this.TabPageStaff.Controls.Add(this.PageStaff);
            this.TabPageStaff.Location = new System.Drawing.Point(4, 22);
            this.TabPageStaff.Name = "TabPageStaff";
            this.TabPageStaff.Size = new System.Drawing.Size(833, 255);
            this.TabPageStaff.TabIndex = 4;
            this.TabPageStaff.Text = "社員";
            this.TabPageStaff.UseVisualStyleBackColor = true;
            // 
            // PageStaff
            // 
            this.PageStaff.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PageStaff.Location = new System.Drawing.Point(0, 0);
            this.PageStaff.Name = "PageStaff";
            this.PageStaff.Size = new System.Drawing.Size(833, 255);
            this.PageStaff.TabIndex = 0;
            this.PageStaff.ClickCheckInAdvance += new System.EventHandler(this.PageStaff_ClickCheckInAdvance);
            this.PageStaff.ClickExecute += new System.EventHandler(this.PageStaff_ClickExecute);
            // 
            // TabPageStaffReserve
            // 
            this.TabPageStaffReserve.Controls.Add(this.PageStaffReserve);
            this.TabPageStaffReserve.Location = new System.Drawing.Point(4, 22);
            this.TabPageStaffReserve.Name = "TabPageStaffReserve";
            this.TabPageStaffReserve.Size = new System.Drawing.Size(833, 255);
            this.TabPageStaffReserve.TabIndex = 5;
            this.TabPageStaffReserve.Text = "社員予約";
            this.TabPageStaffReserve.UseVisualStyleBackColor = true;
            // 
            // PageStaffReserve
            // 
            this.PageStaffReserve.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PageStaffReserve.Location = new System.Drawing.Point(0, 0);
            this.PageStaffReserve.Name = "PageStaffReserve";
            this.PageStaffReserve.Size = new System.Drawing.Size(833, 255);
            this.PageStaffReserve.TabIndex = 0;
            this.PageStaffReserve.ClickExecute += new System.EventHandler(this.PageStaffReserve_ClickExecute);
            // 
            // JPDataSyncDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelText = "閉じる";
            this.ClientSize = new System.Drawing.Size(859, 358);
            this.Controls.Add(this.TabMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.MinimumSize = new System.Drawing.Size(875, 296);
            this.Name = "JPDataSyncDialog";
            this.OkText = "実行";
            this.ShowIcon = false;
            this.Text = "連動データの同期";
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.TabMain, 0);
            this.TabMain.ResumeLayout(false);
            this.TabPageComp.ResumeLayout(false);
            this.TabPagePost.ResumeLayout(false);
            this.TabPagePayItemName.ResumeLayout(false);
            this.TabPageOrg.ResumeLayout(false);
            this.TabPageStaff.ResumeLayout(false);
            this.TabPageStaffReserve.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private TORMETO.Controls.TormetoTabControl TabMain;
        private System.Windows.Forms.TabPage TabPagePost;
        private System.Windows.Forms.TabPage TabPageComp;
        private System.Windows.Forms.TabPage TabPagePayItemName;
        private PageJPMaster_Comp PageComp;
        private PageJPMaster_PayItemName PagePayItemName;
        private PageJPMaster_Post PagePost;
        private System.Windows.Forms.TabPage TabPageStaff;
        private PageJPMaster_Staff PageStaff;
        private System.Windows.Forms.TabPage TabPageStaffReserve;
        private PageJPMaster_StaffReserve PageStaffReserve;
        private System.Windows.Forms.TabPage TabPageOrg;
        private PageJPMaster_Org PageOrg;
    }
}
