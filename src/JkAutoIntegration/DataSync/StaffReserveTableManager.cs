/*
 * Manages the table of foreign resident status reservations. It reuses the generic TableManager
 * for staff sync infos and changes only the operation cell. For a reservation row that has an
 * operation, the base cell value is replaced by a ComboItemReserveOperation built from the
 * operation and the row's SourceAnnounceDay.
 */
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 社員_外国人在留資格情報のテーブルの更新と取得を行います。
    /// </summary>
    internal class StaffReserveTableManager : TableManager<BESyncInfo<BEShainInformation, BEJPStaff>>
    {
        /// <summary>
        /// StaffReserveTableManagerのコンストラクター
        /// </summary>
        /// <param name="targetTable">制御の対象となるテーブル</param>
        public StaffReserveTableManager(TormetoTable targetTable)
            : base(targetTable)
        {
        }

        /// <summary>
        /// 予約の行の同期方向のセルには、予約の操作（予約を追加、人事日付を登録、予約を変更、予約を削除）を入れます。
        /// </summary>
        protected override CellData GetOperationCellData(IRowData rowData, TormetoRowCell rowCell)
        {
            var cellData = base.GetOperationCellData(rowData, rowCell);
            // Other row types, and reservation rows whose operation is None, keep the base cell
            // data unchanged.
            if (rowData is StaffReserveRow reserveRow && reserveRow.ReflectOperation.OperationType != SyncOperationType.None)
            {
                // Only the value is replaced, so the rest of the base cell data stays as the base
                // built it.
                cellData.CellValue = new ComboItemReserveOperation(reserveRow.ReflectOperation.OperationType, reserveRow.SourceAnnounceDay);
            }
            return cellData;
        }
    }
}
