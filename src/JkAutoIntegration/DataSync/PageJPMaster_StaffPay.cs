/*
 * Shows the staff-pay page of the per-staff sync dialog. Each pair of pay revisions becomes a key
 * row showing both start dates, followed by one detail row for each differing item. The typed
 * TableManager is created in InitializeTableManager, and SetStaffPayValues fails until it exists.
 * After loading rows, SetStaffPayValues sets the reflect direction. RetrieveValues writes back
 * only the revisions the user left checked.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 社員の個別同期ダイアログのページ：社員給与（改定ごとの行）
    /// </summary>
    internal class PageJPMaster_StaffPay : PageJPMaster_StaffDetail
    {
        public static class Message
        {
            public static readonly string DifferenceTerm =
                    "人事自動連動が有効ですが、給与金額の期間（改定日）が給与と人事で異なるため、同期できません。";
        }

        protected override JPIntegrationMasterType MasterType
        {
            get { return JPIntegrationMasterType.StaffPay; }
        }

        /// <summary>
        /// Hides the base property with a typed view; the setter writes through, so the base page
        /// works on the same manager.
        /// </summary>
        private new TableManager<BESyncContentStaffPay> TableManager
        {
            get { return (TableManager<BESyncContentStaffPay>)base.TableManager; }
            set { base.TableManager = value; }
        }

        protected override void InitializeTableManager()
        {
            this.TableManager = new TableManager<BESyncContentStaffPay>(this.TableMain);
            this.TableManager.InitializeTable(JPDataSyncTableTool.ColumnCreators_StaffDetailPay);
        }

        /// <summary>
        /// 社員給与の同期内容を表に設定します。
        /// </summary>
        /// <param name="entity">社員の同期情報</param>
        /// <param name="forInitialize">反映方向初期化用の表示</param>
        /// <param name="koyomiMode">和暦設定</param>
        public void SetStaffPayValues(BESyncInfo<BEShainInformation, BEJPStaff> entity, bool forInitialize, KoyomiMode koyomiMode)
        {
            // The manager is null until InitializeTableManager has run.
            if (this.TableManager == null)
            {
                throw new InvalidOperationException("先にInitializeメソッドを実行する必要があります。");
            }

            // The entity must hold StaffPay content; the converted rows and StaffPayContentList
            // are handed over together so rows map back to contents.
            var syncContent = entity.UnsyncContentDict[MasterType];
            var rowList = ConvertToRowData(syncContent, koyomiMode);
            this.TableManager.SetValues(new RowStaffPayEntityCollection(syncContent.StaffPayContentList, rowList));
            // Called after SetValues so the direction applies to rows that are already in the
            // table.
            SetReflectDirection(entity, forInitialize);
        }

        /// <summary>
        /// 改定ごとのキー行と差異のある項目の行に変換します。
        /// </summary>
        private List<IRowData> ConvertToRowData(BESyncContent syncContent, KoyomiMode koyomiMode)
        {
            var rowList = new List<IRowData>();

            syncContent.StaffPayContentList.ForEach(payContent =>
            {
                // Each side's id becomes a string, or null when the revision exists on one side
                // only. The key row and its detail rows share these ids.
                var payId = payContent.PayEntity?.UniqueId.ToString();
                var jkId = payContent.JkEntity?.LineDistinctionNumber.ToString();
                // The state is worked out from this revision pair together with the content's
                // overall update state.
                var differenceState = JPDataSyncTool.GetStaffPayState(payContent, syncContent.JPUpdateState);

                var keyRow = new StaffDetailKeyRow(syncContent.MasterType, payId, jkId, differenceState)
                {
                    PaySortKey = RowStaffPayEntityCollection.GetPaySortKey(payContent.PayEntity),
                    DisplayTextPay = payContent.PayEntity == null ? "-" : payContent.PayEntity.StartDate.ToDisplayString(koyomiMode, IntDateDisplayStyle.YYYYMMDDSpace),
                    JkSortKey = RowStaffPayEntityCollection.GetJkSortKey(payContent.JkEntity),
                    DisplayTextJk = payContent.JkEntity == null ? "-" : payContent.JkEntity.StartDate.ToDisplayString(koyomiMode, IntDateDisplayStyle.YYYYMMDDSpace),
                };
                // The note depends on the key row's state, so it is set after the initializer has
                // fixed that state.
                keyRow.Note = JPDataSyncTableTool.GetStaffPayNoteText(keyRow.DifferenceState, syncContent);

                // 明細の操作が未設定なら、行の初期値を使う
                if (payContent.OperationType != SyncOperationType.None)
                {
                    keyRow.ReflectOperation = new ReflectOperation(payContent.OperationType, payContent.DirectionType);
                }
                rowList.Add(keyRow);

                (payContent.ItemList ?? new List<BESyncItem>()).ForEach(item =>
                {
                    rowList.Add(new MasterDetailRow(payId, jkId)
                    {
                        ItemName = item.Name,
                        DisplayTextPay = item.PayDisplayText,
                        DisplayTextJk = item.JkDisplayText,
                        Alignment = item.Alignment,
                    });
                });
            });

            return rowList;
        }

        public override void RetrieveValues(BESyncContent syncContent)
        {
            base.RetrieveValues(syncContent);
            // The base values are read first. Then the list is replaced by the selected contents
            // only, so unchecked revisions drop out of syncContent.
            syncContent.StaffPayContentList = this.TableManager.RetrieveSelectedValues();
        }
    }
}
