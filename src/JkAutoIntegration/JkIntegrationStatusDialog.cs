/*
 * Shows one integration settings record in a read-only dialog. The constructor rejects a null
 * record, builds the controls and stores the record. OnLoad copies the product, company, database
 * and mode into text boxes before the base load runs, then hides the OK button so only the close
 * button is left. When the overall flag is Valid, a second flow panel is shown and each per-item
 * flag is turned into text by GetRendoDetailText, some with a direction. When the flag is
 * CanNotDownload, that panel is hidden and left unfilled, and any other flag value throws, so a
 * new enum member needs a case here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 人事連動状況表示のダイアログクラスです。
    /// </summary>
    /// <remarks>
    /// <para>
    /// ファイル :JkIntegrationStatusDialog.cs<br />
    /// 作成日時 :2021/07/08<br />
    /// </para>
    /// </remarks>
    public class JkIntegrationStatusDialog : TormetoDialog
    {
        /// <summary>
        /// 表示する情報
        /// </summary>
        private BEJinjiRendo m_JinjiRendo;

        private System.ComponentModel.IContainer components;
        private TormetoPanel PanelBase;
        private TormetoFlowLayoutPanel FlowLayoutRendoStatus;
        private TormetoLabeledTextBox TextRendoProduct;
        private TormetoLabeledTextBox TextCompCode;
        private TormetoLabeledTextBox TextCompName;
        private TormetoLabeledTextBox TextDataBaseName;
        private TormetoLabeledTextBox TextAutoRendo;
        private TormetoFlowLayoutPanel FlowLayoutPanelRendoDetail;
        private TormetoLabeledTextBox TextComp;
        private TormetoLabeledTextBox TextPost;
        private TormetoLabeledTextBox TextPayItemName;
        private TormetoLabeledTextBox TextOrg;
        private TormetoLabeledTextBox TextStaffBasic;
        private TormetoLabeledTextBox TextStaffWork;
        private TormetoLabeledTextBox TextStaffBelong;
        private TormetoLabeledTextBox TextStaffAddress;
        private TormetoLabeledTextBox TextStaffPay;
        private TormetoLabeledTextBox TextStaffShaho;
        private TormetoLabeledTextBox TextStaffFamily;
        private TormetoLabeledTextBox TextStaffFaceImage;
        private TormetoLabeledTextBox TextStaffMapImage;

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="jinjiRendo"></param>
        public JkIntegrationStatusDialog(BEJinjiRendo jinjiRendo)
        {
            // 引数をフィールドに格納
            if (jinjiRendo == null)
            {
                // The null check runs before InitializeComponent, so a null record throws before
                // any control is created.
                throw new ArgumentNullException("jinjiRendo");
            }
            InitializeComponent();
            // The record is only stored here and is read in OnLoad, so the boxes stay empty until
            // the form loads.
            this.m_JinjiRendo = jinjiRendo;
        }

        /// <summary>
        /// フォームロード時イベント
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // 人事連動状況初期化
            this.InitializeRendoStatus(this.m_JinjiRendo);
            // 親クラスの処理Call
            base.OnLoad(e);
            // OKは表示しない
            ButtonOK.Visible = false;
        }

        /// <summary>
        /// 人事連動状況を初期化します。
        /// </summary>
        /// <param name="jinjiRendo"></param>
        private void InitializeRendoStatus(BEJinjiRendo jinjiRendo)
        {
            // 連動製品
            TextRendoProduct.Text = Tool.GetEnumFieldText(typeof(TORMETO.Pay.BusinessEntity.Master.JinjiRendoProduct), jinjiRendo.RendoProduct);
            // 会社コード
            TextCompCode.Text = jinjiRendo.CompCode;
            // 会社名
            TextCompName.Text = jinjiRendo.CompName;
            // データベース名
            TextDataBaseName.Text = jinjiRendo.DatabaseName;

            // 連動区分
            switch (jinjiRendo.AutoFlag)
            {
                // Only this branch fills the detail boxes. In the manual case they keep their
                // empty text, which is never seen because their panel is hidden.
                case AutoIntegrationFlag.Valid:
                    TextAutoRendo.Text = "自動";
                    // 自動の場合、項目毎の連動方法が表示されるのでテキストを表示する。
                    FlowLayoutPanelRendoDetail.Visible = true;
                    InitializeRendoDetail(jinjiRendo);
                    break;
                case AutoIntegrationFlag.CanNotDownload:
                    TextAutoRendo.Text = "手動";
                    // 手動の場合、項目毎の連動方法が無いのでテキストを非表示にする
                    FlowLayoutPanelRendoDetail.Visible = false;
                    break;
                default:
                    // Any other AutoFlag value, such as a newly added enum member, stops the load
                    // with this exception instead of showing a blank mode.
                    throw new NotImplementedException(string.Format("想定されていない{0}'{1}'が指定されました。", "AutoFlag", jinjiRendo.AutoFlag));
            }
        }

        /// <summary>
        /// 人事連動状況（詳細）を初期化します。
        /// </summary>
        /// <param name="jinjiRendo"></param>
        private void InitializeRendoDetail(BEJinjiRendo jinjiRendo)
        {
            // Items passed without a direction take the default ToIntegration and show only the
            // plain automatic text.
            this.TextComp.Text = GetRendoDetailText(jinjiRendo.AutoFlag_Comp);
            this.TextPost.Text = GetRendoDetailText(jinjiRendo.AutoFlag_Post);
            // Pay item names are fixed to ToJinkyu and the work and belonging rows are fixed to
            // ToPay. Only the organisation row takes its direction from the record, so it is the
            // one row whose text can vary between records.
            this.TextPayItemName.Text = GetRendoDetailText(jinjiRendo.AutoFlag_PayItemName, AutoIntegrationDirectionType.ToJinkyu);
            this.TextOrg.Text = GetRendoDetailText(jinjiRendo.AutoFlag_Org, jinjiRendo.AutoDirectionType_Org);
            this.TextStaffBasic.Text = GetRendoDetailText(jinjiRendo.AutoFlag_StaffBasic);
            this.TextStaffFaceImage.Text = GetRendoDetailText(jinjiRendo.AutoFlag_StaffFaceImage);
            this.TextStaffWork.Text = GetRendoDetailText(jinjiRendo.AutoFlag_StaffWork, AutoIntegrationDirectionType.ToPay);
            this.TextStaffBelong.Text = GetRendoDetailText(jinjiRendo.AutoFlag_StaffBelong, AutoIntegrationDirectionType.ToPay);
            this.TextStaffAddress.Text = GetRendoDetailText(jinjiRendo.AutoFlag_StaffAddress);
            this.TextStaffMapImage.Text = GetRendoDetailText(jinjiRendo.AutoFlag_StaffMapImage);
            this.TextStaffPay.Text = GetRendoDetailText(jinjiRendo.AutoFlag_StaffPay);
            this.TextStaffShaho.Text = GetRendoDetailText(jinjiRendo.AutoFlag_StaffShaho);
            this.TextStaffFamily.Text = GetRendoDetailText(jinjiRendo.AutoFlag_StaffFamily);
        }

        /// <summary>
        /// 人事連動状況（詳細）を取得します。
        /// </summary>
        /// <param name="autoIntegrationFlag"></param>
        /// <param name="directionType"></param>
        /// <returns></returns>
        private static string GetRendoDetailText(AutoIntegrationFlag autoIntegrationFlag, AutoIntegrationDirectionType directionType = AutoIntegrationDirectionType.ToIntegration)
        {
            // CanNotDownload gives the manual text whatever the direction. Valid picks a text by
            // direction: for example, (Valid, ToPay) returns the automatic text with the
            // personnel-to-pay arrow, and (Valid, ToIntegration) returns the plain automatic text.
            // Any other value of either enum throws ArgumentException naming that parameter.
            switch (autoIntegrationFlag)
            {
                case AutoIntegrationFlag.Valid:
                    switch (directionType)
                    {
                        case AutoIntegrationDirectionType.ToIntegration:
                            return "自動";
                        case AutoIntegrationDirectionType.ToPay:
                            return "自動（PCA人事管理→PCA給与）";
                        case AutoIntegrationDirectionType.ToJinkyu:
                            return "自動（PCA給与→PCA人事管理）";
                        default:
                            throw new ArgumentException(null, nameof(directionType));
                    }
                case AutoIntegrationFlag.CanNotDownload:
                    return "手動";
                default:
                    throw new ArgumentException(null, nameof(autoIntegrationFlag));
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The null test is needed because InitializeComponent below does not assign
            // components, so the field stays null.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every box gets a flow break, so the boxes stack one per row. The detail panel is itself
        /// a child of the status flow panel, so hiding it in the manual case takes all its rows out
        /// of the flow. All boxes are read-only and kept out of the tab order, since the dialog
        /// only displays values.
        /// </summary>
        private void InitializeComponent()
        {
            this.PanelBase = new TormetoPanel();
            this.FlowLayoutRendoStatus = new TormetoFlowLayoutPanel();
            this.TextRendoProduct = new TormetoLabeledTextBox();
            this.TextCompCode = new TormetoLabeledTextBox();
            this.TextCompName = new TormetoLabeledTextBox();
            this.TextDataBaseName = new TormetoLabeledTextBox();
            this.TextAutoRendo = new TormetoLabeledTextBox();
            this.FlowLayoutPanelRendoDetail = new TormetoFlowLayoutPanel();
            this.TextComp = new TormetoLabeledTextBox();
            this.TextPost = new TormetoLabeledTextBox();
            this.TextPayItemName = new TormetoLabeledTextBox();
            this.TextOrg = new TormetoLabeledTextBox();
            this.TextStaffBasic = new TormetoLabeledTextBox();
            this.TextStaffFaceImage = new TormetoLabeledTextBox();
            this.TextStaffWork = new TormetoLabeledTextBox();
            this.TextStaffBelong = new TormetoLabeledTextBox();
            this.TextStaffAddress = new TormetoLabeledTextBox();
            this.TextStaffMapImage = new TormetoLabeledTextBox();
            this.TextStaffPay = new TormetoLabeledTextBox();
            this.TextStaffShaho = new TormetoLabeledTextBox();
            this.TextStaffFamily = new TormetoLabeledTextBox();
            this.PanelBase.SuspendLayout();
            this.FlowLayoutRendoStatus.SuspendLayout();
            this.FlowLayoutPanelRendoDetail.SuspendLayout();
            this.SuspendLayout();
            //
            // ButtonOK
            //
            this.ButtonOK.Location = new Point(198, 386);
            //
            // ButtonCancel
            //
            this.ButtonCancel.Location = new Point(276, 386);
            this.ButtonCancel.Text = "閉じる";
            //
            // ButtonHelp
            //
            this.ButtonHelp.Location = new Point(276, 386);
            //
            // PanelBase
            //
            this.PanelBase.AutoSize = true;
            this.PanelBase.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.PanelBase.Controls.Add(this.FlowLayoutRendoStatus);
            this.PanelBase.Dock = DockStyle.Fill;
            this.PanelBase.Location = new Point(0, 0);
            this.PanelBase.Name = "PanelBase";
            this.PanelBase.Size = new Size(360, 420);
            this.PanelBase.TabIndex = 0;
            //
            // FlowLayoutRendoStatus
            //
            this.FlowLayoutRendoStatus.AutoSize = true;
            this.FlowLayoutRendoStatus.Controls.Add(this.TextRendoProduct);
            this.FlowLayoutRendoStatus.Controls.Add(this.TextCompCode);
            this.FlowLayoutRendoStatus.Controls.Add(this.TextCompName);
            this.FlowLayoutRendoStatus.Controls.Add(this.TextDataBaseName);
            this.FlowLayoutRendoStatus.Controls.Add(this.TextAutoRendo);
            this.FlowLayoutRendoStatus.Controls.Add(this.FlowLayoutPanelRendoDetail);
            this.FlowLayoutRendoStatus.Location = new Point(12, 12);
            this.FlowLayoutRendoStatus.Name = "FlowLayoutRendoStatus";
            this.FlowLayoutRendoStatus.Padding = new System.Windows.Forms.Padding(0, 0, 0, 34);
            this.FlowLayoutRendoStatus.Size = new Size(336, 396);
            this.FlowLayoutRendoStatus.TabIndex = 0;
            //
            // TextRendoProduct
            //
            this.TextRendoProduct.ClientProcess = null;
            this.FlowLayoutRendoStatus.SetFlowBreak(this.TextRendoProduct, true);
            this.TextRendoProduct.ImeMode = ImeMode.Disable;
            this.TextRendoProduct.LabelText = "連動製品";
            this.TextRendoProduct.Location = new Point(0, 0);
            this.TextRendoProduct.MaxLabelLength = 14;
            this.TextRendoProduct.MaxTextLength = 42;
            this.TextRendoProduct.Name = "TextRendoProduct";
            this.TextRendoProduct.ReadOnly = true;
            this.TextRendoProduct.Size = new Size(336, 20);
            this.TextRendoProduct.TabIndex = 0;
            this.TextRendoProduct.TabStop = false;
            this.TextRendoProduct.TextBackColor = SystemColors.Control;
            //
            // TextCompCode
            //
            this.TextCompCode.ClientProcess = null;
            this.TextCompCode.FillZeroFlag = true;
            this.FlowLayoutRendoStatus.SetFlowBreak(this.TextCompCode, true);
            this.TextCompCode.ImeMode = ImeMode.Disable;
            this.TextCompCode.LabelText = "会社コード";
            this.TextCompCode.LimitLength = 4;
            this.TextCompCode.Location = new Point(0, 19);
            this.TextCompCode.MaxLabelLength = 14;
            this.TextCompCode.MaxTextLength = 42;
            this.TextCompCode.Name = "TextCompCode";
            this.TextCompCode.ReadOnly = true;
            this.TextCompCode.Size = new Size(336, 20);
            this.TextCompCode.TabIndex = 1;
            this.TextCompCode.TabStop = false;
            this.TextCompCode.TextBackColor = SystemColors.Control;
            //
            // TextCompName
            //
            this.TextCompName.ClientProcess = null;
            this.FlowLayoutRendoStatus.SetFlowBreak(this.TextCompName, true);
            this.TextCompName.ImeMode = ImeMode.Disable;
            this.TextCompName.LabelText = "会社名";
            this.TextCompName.Location = new Point(0, 38);
            this.TextCompName.MaxLabelLength = 14;
            this.TextCompName.MaxTextLength = 42;
            this.TextCompName.Name = "TextCompName";
            this.TextCompName.ReadOnly = true;
            this.TextCompName.Size = new Size(336, 20);
            this.TextCompName.TabIndex = 2;
            this.TextCompName.TabStop = false;
            this.TextCompName.TextBackColor = SystemColors.Control;
            //
            // TextDataBaseName
            //
            this.TextDataBaseName.ClientProcess = null;
            this.FlowLayoutRendoStatus.SetFlowBreak(this.TextDataBaseName, true);
            this.TextDataBaseName.ImeMode = ImeMode.Disable;
            this.TextDataBaseName.LabelText = "データベース";
            this.TextDataBaseName.Location = new Point(0, 57);
            this.TextDataBaseName.MaxLabelLength = 14;
            this.TextDataBaseName.MaxTextLength = 42;
            this.TextDataBaseName.Name = "TextDataBaseName";
            this.TextDataBaseName.ReadOnly = true;
            this.TextDataBaseName.Size = new Size(336, 20);
            this.TextDataBaseName.TabIndex = 3;
            this.TextDataBaseName.TabStop = false;
            this.TextDataBaseName.TextBackColor = SystemColors.Control;
            //
            // TextAutoRendo
            //
            this.TextAutoRendo.ClientProcess = null;
            this.FlowLayoutRendoStatus.SetFlowBreak(this.TextAutoRendo, true);
            this.TextAutoRendo.ImeMode = ImeMode.Disable;
            this.TextAutoRendo.LabelText = "連動方法";
            this.TextAutoRendo.Location = new Point(0, 76);
            this.TextAutoRendo.MaxLabelLength = 14;
            this.TextAutoRendo.MaxTextLength = 42;
            this.TextAutoRendo.Name = "TextAutoRendo";
            this.TextAutoRendo.ReadOnly = true;
            this.TextAutoRendo.Size = new Size(336, 20);
            this.TextAutoRendo.TabIndex = 4;
            this.TextAutoRendo.TabStop = false;
            this.TextAutoRendo.TextBackColor = SystemColors.Control;
            //
            // FlowLayoutPanelRendoDetail
            //
            this.FlowLayoutPanelRendoDetail.AutoSize = true;
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextComp);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextPost);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextPayItemName);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextOrg);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextStaffBasic);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextStaffFaceImage);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextStaffWork);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextStaffBelong);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextStaffAddress);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextStaffMapImage);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextStaffPay);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextStaffShaho);
            this.FlowLayoutPanelRendoDetail.Controls.Add(this.TextStaffFamily);
            this.FlowLayoutPanelRendoDetail.Location = new Point(0, 95);
            this.FlowLayoutPanelRendoDetail.Name = "FlowLayoutPanelRendoDetail";
            this.FlowLayoutPanelRendoDetail.Size = new Size(336, 267);
            this.FlowLayoutPanelRendoDetail.TabIndex = 5;
            //
            // TextComp
            //
            this.TextComp.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextComp, true);
            this.TextComp.ImeMode = ImeMode.Disable;
            this.TextComp.LabelText = "会社基本情報";
            this.TextComp.Location = new Point(0, 19);
            this.TextComp.MaxLabelLength = 25;
            this.TextComp.MaxTextLength = 31;
            this.TextComp.Name = "TextComp";
            this.TextComp.ReadOnly = true;
            this.TextComp.Size = new Size(336, 20);
            this.TextComp.TabIndex = 0;
            this.TextComp.TabStop = false;
            this.TextComp.TextBackColor = SystemColors.Control;
            this.FlowLayoutPanelRendoDetail.SetTopBlank(this.TextComp, 1);
            //
            // TextPost
            //
            this.TextPost.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextPost, true);
            this.TextPost.ImeMode = ImeMode.Disable;
            this.TextPost.LabelText = "役職";
            this.TextPost.Location = new Point(0, 38);
            this.TextPost.MaxLabelLength = 25;
            this.TextPost.MaxTextLength = 31;
            this.TextPost.Name = "TextPost";
            this.TextPost.ReadOnly = true;
            this.TextPost.Size = new Size(336, 20);
            this.TextPost.TabIndex = 1;
            this.TextPost.TabStop = false;
            this.TextPost.TextBackColor = SystemColors.Control;
            //
            // TextPayItemName
            //
            this.TextPayItemName.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextPayItemName, true);
            this.TextPayItemName.ImeMode = ImeMode.Disable;
            this.TextPayItemName.LabelText = "給与体系・支給控除名";
            this.TextPayItemName.Location = new Point(0, 57);
            this.TextPayItemName.MaxLabelLength = 25;
            this.TextPayItemName.MaxTextLength = 31;
            this.TextPayItemName.Name = "TextPayItemName";
            this.TextPayItemName.ReadOnly = true;
            this.TextPayItemName.Size = new Size(336, 20);
            this.TextPayItemName.TabIndex = 2;
            this.TextPayItemName.TabStop = false;
            this.TextPayItemName.TextBackColor = SystemColors.Control;
            //
            // TextOrg
            //
            this.TextOrg.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextOrg, true);
            this.TextOrg.ImeMode = ImeMode.Disable;
            this.TextOrg.LabelText = "部門";
            this.TextOrg.Location = new Point(0, 76);
            this.TextOrg.MaxLabelLength = 25;
            this.TextOrg.MaxTextLength = 31;
            this.TextOrg.Name = "TextOrg";
            this.TextOrg.ReadOnly = true;
            this.TextOrg.Size = new Size(336, 20);
            this.TextOrg.TabIndex = 3;
            this.TextOrg.TabStop = false;
            this.TextOrg.TextBackColor = SystemColors.Control;
            //
            // TextStaffBasic
            //
            this.TextStaffBasic.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextStaffBasic, true);
            this.TextStaffBasic.ImeMode = ImeMode.Disable;
            this.TextStaffBasic.LabelText = "社員-基本情報";
            this.TextStaffBasic.Location = new Point(0, 95);
            this.TextStaffBasic.MaxLabelLength = 25;
            this.TextStaffBasic.MaxTextLength = 31;
            this.TextStaffBasic.Name = "TextStaffBasic";
            this.TextStaffBasic.ReadOnly = true;
            this.TextStaffBasic.Size = new Size(336, 20);
            this.TextStaffBasic.TabIndex = 4;
            this.TextStaffBasic.TabStop = false;
            this.TextStaffBasic.TextBackColor = SystemColors.Control;
            //
            // TextStaffFaceImage
            //
            this.TextStaffFaceImage.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextStaffFaceImage, true);
            this.TextStaffFaceImage.ImeMode = ImeMode.Disable;
            this.TextStaffFaceImage.LabelText = "社員-顔写真";
            this.TextStaffFaceImage.Location = new Point(0, 114);
            this.TextStaffFaceImage.MaxLabelLength = 25;
            this.TextStaffFaceImage.MaxTextLength = 31;
            this.TextStaffFaceImage.Name = "TextStaffFaceImage";
            this.TextStaffFaceImage.ReadOnly = true;
            this.TextStaffFaceImage.Size = new Size(336, 20);
            this.TextStaffFaceImage.TabIndex = 5;
            this.TextStaffFaceImage.TabStop = false;
            this.TextStaffFaceImage.TextBackColor = SystemColors.Control;
            //
            // TextStaffWork
            //
            this.TextStaffWork.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextStaffWork, true);
            this.TextStaffWork.ImeMode = ImeMode.Disable;
            this.TextStaffWork.LabelText = "社員-就労情報";
            this.TextStaffWork.Location = new Point(0, 133);
            this.TextStaffWork.MaxLabelLength = 25;
            this.TextStaffWork.MaxTextLength = 31;
            this.TextStaffWork.Name = "TextStaffWork";
            this.TextStaffWork.ReadOnly = true;
            this.TextStaffWork.Size = new Size(336, 20);
            this.TextStaffWork.TabIndex = 6;
            this.TextStaffWork.TabStop = false;
            this.TextStaffWork.TextBackColor = SystemColors.Control;
            //
            // TextStaffBelong
            //
            this.TextStaffBelong.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextStaffBelong, true);
            this.TextStaffBelong.ImeMode = ImeMode.Disable;
            this.TextStaffBelong.LabelText = "社員-所属情報";
            this.TextStaffBelong.Location = new Point(0, 152);
            this.TextStaffBelong.MaxLabelLength = 25;
            this.TextStaffBelong.MaxTextLength = 31;
            this.TextStaffBelong.Name = "TextStaffBelong";
            this.TextStaffBelong.ReadOnly = true;
            this.TextStaffBelong.Size = new Size(336, 20);
            this.TextStaffBelong.TabIndex = 7;
            this.TextStaffBelong.TabStop = false;
            this.TextStaffBelong.TextBackColor = SystemColors.Control;
            //
            // TextStaffAddress
            //
            this.TextStaffAddress.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextStaffAddress, true);
            this.TextStaffAddress.ImeMode = ImeMode.Disable;
            this.TextStaffAddress.LabelText = "社員-住所";
            this.TextStaffAddress.Location = new Point(0, 171);
            this.TextStaffAddress.MaxLabelLength = 25;
            this.TextStaffAddress.MaxTextLength = 31;
            this.TextStaffAddress.Name = "TextStaffAddress";
            this.TextStaffAddress.ReadOnly = true;
            this.TextStaffAddress.Size = new Size(336, 20);
            this.TextStaffAddress.TabIndex = 8;
            this.TextStaffAddress.TabStop = false;
            this.TextStaffAddress.TextBackColor = SystemColors.Control;
            //
            // TextStaffMapImage
            //
            this.TextStaffMapImage.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextStaffMapImage, true);
            this.TextStaffMapImage.ImeMode = ImeMode.Disable;
            this.TextStaffMapImage.LabelText = "社員-住所地図";
            this.TextStaffMapImage.Location = new Point(0, 190);
            this.TextStaffMapImage.MaxLabelLength = 25;
            this.TextStaffMapImage.MaxTextLength = 31;
            this.TextStaffMapImage.Name = "TextStaffMapImage";
            this.TextStaffMapImage.ReadOnly = true;
            this.TextStaffMapImage.Size = new Size(336, 20);
            this.TextStaffMapImage.TabIndex = 9;
            this.TextStaffMapImage.TabStop = false;
            this.TextStaffMapImage.TextBackColor = SystemColors.Control;
            //
            // TextStaffPay
            //
            this.TextStaffPay.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextStaffPay, true);
            this.TextStaffPay.ImeMode = ImeMode.Disable;
            this.TextStaffPay.LabelText = "社員-給与データ";
            this.TextStaffPay.Location = new Point(0, 209);
            this.TextStaffPay.MaxLabelLength = 25;
            this.TextStaffPay.MaxTextLength = 31;
            this.TextStaffPay.Name = "TextStaffPay";
            this.TextStaffPay.ReadOnly = true;
            this.TextStaffPay.Size = new Size(336, 20);
            this.TextStaffPay.TabIndex = 10;
            this.TextStaffPay.TabStop = false;
            this.TextStaffPay.TextBackColor = SystemColors.Control;
            //
            // TextStaffShaho
            //
            this.TextStaffShaho.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextStaffShaho, true);
            this.TextStaffShaho.ImeMode = ImeMode.Disable;
            this.TextStaffShaho.LabelText = "社員-社会保険・雇用保険";
            this.TextStaffShaho.Location = new Point(0, 228);
            this.TextStaffShaho.MaxLabelLength = 25;
            this.TextStaffShaho.MaxTextLength = 31;
            this.TextStaffShaho.Name = "TextStaffShaho";
            this.TextStaffShaho.ReadOnly = true;
            this.TextStaffShaho.Size = new Size(336, 20);
            this.TextStaffShaho.TabIndex = 11;
            this.TextStaffShaho.TabStop = false;
            this.TextStaffShaho.TextBackColor = SystemColors.Control;
            //
            // TextStaffFamily
            //
            this.TextStaffFamily.ClientProcess = null;
            this.FlowLayoutPanelRendoDetail.SetFlowBreak(this.TextStaffFamily, true);
            this.TextStaffFamily.ImeMode = ImeMode.Disable;
            this.TextStaffFamily.LabelText = "社員-家族";
            this.TextStaffFamily.Location = new Point(0, 247);
            this.TextStaffFamily.MaxLabelLength = 25;
            this.TextStaffFamily.MaxTextLength = 31;
            this.TextStaffFamily.Name = "TextStaffFamily";
            this.TextStaffFamily.ReadOnly = true;
            this.TextStaffFamily.Size = new Size(336, 20);
            this.TextStaffFamily.TabIndex = 12;
            this.TextStaffFamily.TabStop = false;
            this.TextStaffFamily.TextBackColor = SystemColors.Control;
            //
            // JkIntegrationStatusDialog
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BottomControl = this.FlowLayoutRendoStatus;
            this.CancelText = "閉じる";
            this.ClientSize = new Size(360, 420);
            this.Controls.Add(this.PanelBase);
            this.HelpVisible = false;
            this.Name = "JkIntegrationStatusDialog";
            this.StatusBarVisible = false;
            this.Text = "人事連動状況";
            this.Controls.SetChildIndex(this.PanelBase, 0);
            this.Controls.SetChildIndex(this.ButtonOK, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.PanelBase.ResumeLayout(false);
            this.FlowLayoutRendoStatus.ResumeLayout(false);
            this.FlowLayoutPanelRendoDetail.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
