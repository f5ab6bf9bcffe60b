namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    partial class PageJPMaster_StaffReserve
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true が、破棄しない場合は false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing
                && (components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.PanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // TableMain
            // 
            this.TableMain.SelectedMultiArea = new System.Drawing.Rectangle[0];
            // 
            // PageJPMaster_StaffReserve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PageJPMaster_StaffReserve";
            this.PanelMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion コンポーネント デザイナーで生成されたコード
    }
}
