/*
 * Shows the photo and map pages of the per-staff sync dialog. The base detail page is extended
 * with a 120-pixel strip along the bottom, holding the pay image on the left and the other side's
 * image on the right. After the base SetValues has run, each side's image of the type belonging to
 * this page's MasterType is found and drawn, or the box is cleared. The first item's display text
 * is also set as an address tooltip, which is shown only while AddressToolTipActive is true.
 * Double-clicks are raised with the clicked PictureBox as sender, so a handler can tell the sides
 * apart and read the image.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 社員の個別同期ダイアログのページ：顔写真・地図（両側の画像を並べて表示します）
    /// </summary>
    internal class PageJPMaster_StaffImage : PageJPMaster_StaffDetail
    {
        #region インスタンス変数

        private readonly TableLayoutPanel PanelImage;
        private readonly PictureBox PictureBoxPay;
        private readonly PictureBox PictureBoxJk;
        private readonly ToolTip ToolTipAddress;

        #endregion
        #region コンストラクタ

        public PageJPMaster_StaffImage()
        {
            // Zoom scales the image to fit while keeping its aspect ratio, and the fixed border
            // marks an empty box.
            this.PictureBoxPay = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle, Name = "PictureBoxPay" };
            this.PictureBoxJk = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle, Name = "PictureBoxJk" };
            // Unlike the other page events, the sender here is the PictureBox, not the page.
            this.PictureBoxPay.DoubleClick += (sender, e) => this.DoubleClickImagePay?.Invoke(sender, e);
            this.PictureBoxJk.DoubleClick += (sender, e) => this.DoubleClickImageJk?.Invoke(sender, e);

            // Two 50% columns split the strip evenly whatever the dialog width.
            this.PanelImage = new TableLayoutPanel { Dock = DockStyle.Bottom, Height = 120, ColumnCount = 2, RowCount = 1 };
            this.PanelImage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            this.PanelImage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            this.PanelImage.Controls.Add(this.PictureBoxPay, 0, 0);
            this.PanelImage.Controls.Add(this.PictureBoxJk, 1, 0);
            this.PanelMain.Controls.Add(this.PanelImage);

            // Starts inactive, so photo pages show no tooltip. SetValues still sets the texts on
            // every call, so turning it on later shows the current values.
            this.ToolTipAddress = new ToolTip { Active = false };
        }

        #endregion
        #region プロパティ

        /// <summary>画像に住所のツールチップを出すか（地図のページ）</summary>
        public bool AddressToolTipActive
        {
            get { return this.ToolTipAddress.Active; }
            set { this.ToolTipAddress.Active = value; }
        }

        #endregion
        #region メソッド

        public override void SetValues(BESyncInfo<BEShainInformation, BEJPStaff> entity, bool forInitialize)
        {
            base.SetValues(entity, forInitialize);

            // The first pay image whose Type matches is taken. When there is none, or no pay
            // entity or image list, null clears the box.
            var payImage = entity.PayEntity?.ShainImage?.Find(target => target.Type == JPDataSyncTool.ConvertToPayImageType(this.MasterType));
            this.SetImage(this.PictureBoxPay, payImage?.Image);

            // The other side stores the type as a short BuiltinType, so the converted value is
            // cast before comparing.
            var jkImageType = (short)JPDataSyncTool.ConvertToJkImageType(this.MasterType);
            var jkImage = entity.JkEntity?.ImageList?.Find(target => target.BuiltinType == jkImageType);
            // That side holds the image as a string, which StringTool turns into bytes. A missing
            // or empty string clears the box instead.
            this.SetImage(this.PictureBoxJk, string.IsNullOrEmpty(jkImage?.Image) ? null : StringTool.StringToByteArray(jkImage.Image));

            // The content dictionary must hold an entry for this page's MasterType.
            var syncContent = entity.UnsyncContentDict[this.MasterType];
            // Only the first item's text is used. With no items the tooltip text is null.
            this.ToolTipAddress.SetToolTip(this.PictureBoxPay, syncContent.ItemList?.FirstOrDefault()?.PayDisplayText);
            this.ToolTipAddress.SetToolTip(this.PictureBoxJk, syncContent.ItemList?.FirstOrDefault()?.JkDisplayText);
        }

        private void SetImage(PictureBox pictureBox, byte[] data)
        {
            // The old image is released before every replacement, so repeated calls do not keep
            // old bitmaps alive.
            pictureBox.Image?.Dispose();
            pictureBox.Image = null;
            // Null or empty data leaves the box empty.
            if (data == null || data.Length == 0)
            {
                return;
            }
            using (var stream = new MemoryStream(data))
            {
                // GDI+ needs the stream of an Image.FromStream result for as long as that image
                // lives. Copying it into a new Bitmap lets the stream close at the end of the
                // using block.
                pictureBox.Image = new Bitmap(Image.FromStream(stream));
            }
        }

        #endregion
        #region イベント

        /// <summary>給与側の画像がダブルクリックされたときに発生します（sender は画像の PictureBox）。</summary>
        public event EventHandler<EventArgs> DoubleClickImagePay;

        /// <summary>人事側の画像がダブルクリックされたときに発生します（sender は画像の PictureBox）。</summary>
        public event EventHandler<EventArgs> DoubleClickImageJk;

        #endregion
    }
}
