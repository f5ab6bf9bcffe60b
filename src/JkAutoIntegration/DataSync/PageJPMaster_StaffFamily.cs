/*
 * A family variant of the staff detail page: MasterType is fixed to StaffFamily, the table is
 * typed to BESyncContentStaffFamily, and each family member gets a key row followed by that
 * member's item rows. SetFamilyValues takes the place of SetValues: it builds rows from the
 * StaffFamily content, wraps them with the family content list in a RowFamilyEntityCollection,
 * then runs the base reflect-direction step, but never builds the guide label. RetrieveValues adds
 * the table's selected family contents to the base operation and direction, and ValidateValues
 * rejects the page with a message when the spouse check fails.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.ClientTemplates;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.UITools;


namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    class PageJPMaster_StaffFamily : PageJPMaster_StaffDetail
    {
        #region Static

        public static class Message
        {
            public static readonly string DuplicateIntegrationSpouse =
                    "人事自動連動が有効ですが、複数の配偶者を連動対象にすることはできません。";
        }
        #endregion

        protected override JPIntegrationMasterType MasterType
        {
            // Always StaffFamily, whatever Initialize was given.
            get { return JPIntegrationMasterType.StaffFamily; }
        }

        /// <summary>
        /// Hides the base property with a typed view; the cast holds because the base Initialize
        /// calls the overridden InitializeTableManager, which stores a
        /// TableManager&lt;BESyncContentStaffFamily&gt;.
        /// </summary>
        private TableManager<BESyncContentStaffFamily> TableManager
        {
            get { return (TableManager<BESyncContentStaffFamily>)base.TableManager; }
            set { base.TableManager = value; }
        }

        public PageJPMaster_StaffFamily()
        {
            InitializeComponent();
        }

        protected override void InitializeTableManager()
        {
            this.TableManager = new TableManager<BESyncContentStaffFamily>(this.TableMain);
            this.TableManager.InitializeTable(JPDataSyncTableTool.ColumnCreators_StaffDetailFamily);
        }

        public void SetFamilyValues(BESyncInfo<BEShainInformation, BEJPStaff> entity, bool forInitialize, KoyomiMode koyomiMode)
        {
            // Same guard as the base SetValues: Initialize must run first.
            if (this.TableManager == null) {
                throw new InvalidOperationException("先にInitializeメソッドを実行する必要があります。");
            }

            // Calls this class's SetValuesCore overload, which takes koyomiMode, so the base row
            // conversion is not used.
            SetValuesCore(entity, koyomiMode);
            SetReflectDirection(entity, forInitialize);
        }

        private void SetValuesCore(BESyncInfo<BEShainInformation, BEJPStaff> entity, KoyomiMode koyomiMode)
        {
            var syncContent = entity.UnsyncContentDict[MasterType];
            var rowList = ConvertToRowData(syncContent, koyomiMode);
            // The collection pairs each family content with its rows so the table can hand the
            // selected contents back in RetrieveValues.
            var familyCollection = new RowFamilyEntityCollection(syncContent.StaffFamilyContentList, rowList);

            TableManager.SetValues(familyCollection);
        }

        /// <summary>
        /// 表示用行と状態表示
        /// </summary>
        /// <returns></returns>
        private List<IRowData> ConvertToRowData(BESyncContent syncContent, KoyomiMode koyomiMode)
        {
            var rowList = new List<IRowData>();
            
            // Computed once per content and passed to every member's state calculation.
            bool isJkOtherSpousesIntegrated = JPDataSyncTool.IsJkOtherSpousesIntegrated(syncContent);
            
            syncContent.StaffFamilyContentList.ForEach(familyContent =>
            {
                // Either id is null when that side has no entry for this member.
                int? payId = familyContent.PayEntity?.FuyouNo;
                int? jkId = familyContent.JkEntity?.LineDistinctionNumber;
                var differenceState = JPDataSyncTool.GetStaffFamilyState(familyContent, syncContent.JPUpdateState, isJkOtherSpousesIntegrated);

                var keyRow = new StaffDetailKeyRow(syncContent.MasterType, payId, jkId, differenceState)
                {
                    PaySortKey = RowFamilyEntityCollection.GetPaySortKay(familyContent.PayEntity),
                    DisplayTextPay = GetDisplayTextPay(familyContent, koyomiMode),
                    JkSortKey = RowFamilyEntityCollection.GetJkSortKay(familyContent.JkEntity),
                    DisplayTextJk = GetDisplayTextJk(familyContent, koyomiMode)
                };
                keyRow.Note = JPDataSyncTableTool.GetStaffFamilyNoteText(keyRow.DifferenceState);

                // インスタンスでの初期化が未完了の場合は、親のものを引き継いでおく
                var operationType = (familyContent.OperationType == SyncOperationType.None)
                                    ? keyRow.ReflectOperation.OperationType
                                    : familyContent.OperationType;

                // Both None and ToPay fall back to the key row's default direction; any other
                // stored direction is kept.
                var directionType = (familyContent.DirectionType == AutoIntegrationDirectionType.None ||
                                     familyContent.DirectionType == AutoIntegrationDirectionType.ToPay)
                                    ? keyRow.ReflectOperation.DirectionType
                                    : familyContent.DirectionType;

                keyRow.ReflectOperation = new ReflectOperation(operationType, directionType);   // プロパティから入れると上書きされる

                rowList.Add(keyRow);

                // Item rows follow their own key row, so the list runs key row, items, key row,
                // items per member.
                rowList.AddRange((IEnumerable<IRowData>)familyContent.ItemList.ConvertAll(item =>
                {
                    var row = new MasterDetailRow(payId, jkId)
                    {
                        ItemName = item.Name,
                        DisplayTextPay = item.PayDisplayText,
                        DisplayTextJk = item.JkDisplayText
                    };
                    row.DirectionColumnStyleList.AddRange(GetDirectionColumnStyleList(familyContent.PayEntity, item.SyncItemFlags));
                    return row;
                }));
            });
            
            return rowList;
        }

        private string GetDisplayTextPay(BESyncContentStaffFamily entity, KoyomiMode koyomiMode)
        {
            // "-" marks a member missing on the pay side.
            if (entity.PayEntity == null) {
                return "-";
            }
            var payEntity = entity.PayEntity;
            // Name, a space, then the birthday in YYYYMMDD style for the given koyomiMode.
            return BEShainFuyou.GetFuyouNameString(payEntity.Name, true, true)
                    + " " + payEntity.Birthday.ToDisplayString(koyomiMode, IntDateDisplayStyle.YYYYMMDDSpace);
        }

        private string GetDisplayTextJk(BESyncContentStaffFamily entity, KoyomiMode koyomiMode)
        {
            // "-" marks a member missing on the Jk side.
            if (entity.JkEntity == null) {
                return "-";
            }
            var jkEntity = entity.JkEntity;
            return BEJPStaffFamily.GetFuyouNameString(jkEntity, true, true)
                    + " " + jkEntity.BirthDate.ToDisplayString(koyomiMode, IntDateDisplayStyle.YYYYMMDDSpace);
        }

        // インスタンスの指定がなければPayFixed
        private static List<DirectionColumnStyle> GetDirectionColumnStyleList(
                                            BEShainFuyou shainFuyou, SyncItemFlags syncItemFlags)
        {
            var list = new List<DirectionColumnStyle>();
            // Only ShogaiType items with a pay entity are checked: FuyouNo 0 is judged by
            // HaigushaFlg being Taishogai, any other number by FuyouFlg being nashi; a match gets
            // a None direction with both columns as Source.
            if (syncItemFlags == SyncItemFlags.ShogaiType && shainFuyou != null) {
                if (shainFuyou.FuyouNo == 0
                    ? shainFuyou.HaigushaFlg == HaigushaType.Taishogai       // 初期値から変わってない
                    : shainFuyou.FuyouFlg == FuyouType.nashi)
                {
                    list.Add(new DirectionColumnStyle()
                    {
                        DirectionType = AutoIntegrationDirectionType.None,
                        PayColumnType = ColumnStyleType.Source,
                        JkColumnType = ColumnStyleType.Source
                    });
                }
            }

            return list;
        }
        
        public override void RetrieveValues(BESyncContent syncContent)
        {
            base.RetrieveValues(syncContent);
            // Replaces the content's family list with only the rows selected in the table.
            syncContent.StaffFamilyContentList = TableManager.RetrieveSelectedValues();
        }

        public override bool ValidateValues(BESyncInfo<BEShainInformation, BEJPStaff> entity)
        {
            if (!JPDataSyncTool.CheckOperationSpouse(entity)) {
                // Shows the warning titled with the parent form's text and keeps the user on the
                // page.
                TormetoMessageBox.ShowExclamation(ParentForm, Message.DuplicateIntegrationSpouse, ParentForm.Text);
                return false;
            }
            return true;
        }

        #region Windowsフォームデザイナで生成されたコード
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components before the base control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.PanelMain.SuspendLayout();
            this.PanelButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // LabeledComboBoxOperation
            // 
            this.LabeledComboBoxOperation.Size = new System.Drawing.Size(282, 20);
            // 
            // TableMain
            // 
            this.TableMain.SelectedMultiArea = new System.Drawing.Rectangle[0];
            // 
            // PageJPMaster_StaffFamily
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PageJPMaster_StaffFamily";
            this.PanelMain.ResumeLayout(false);
            this.PanelButton.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
