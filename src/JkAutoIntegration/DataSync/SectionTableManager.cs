/*
 * Builds the staff list table on top of the generic table manager, whose rows pair a pay-side
 * staff entity with a personnel-side one. The cell override gives the "ReferDummy" column a
 * background that follows whether the same row's "Refer" button cell is enabled. The
 * detail-condition methods turn a row index, or the index of the previous or next key row, into a
 * StaffDetailCondition. Clicks on "Refer", which the base routes to OnClickButtonCell, are
 * re-raised as this class's ClickButtonCell event together with the clicked row index.
 */
using System;
using System.Drawing;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 社員一覧テーブルの更新と取得を行います。
    /// </summary>
    internal class StaffListTableManager : TableManager<BESyncInfo<BEShainInformation, BEJPStaff>>
    {
        /// <summary>
        /// StaffListTableManagerクラスのコンストラクター
        /// </summary>
        /// <param name="targetTable">制御を行うテーブルのオブジェクト</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="targetTable"/> が null
        /// </exception>
        public StaffListTableManager(TormetoTable targetTable)
            : base(targetTable)
        { }

        /// <summary>
        /// 指定の行・カラムに入れる値を取得する
        /// </summary>
        /// <param name="rowIndex">行のインデックス</param>
        /// <param name="cellName">カラム名</param>
        /// <param name="rowData">現在の行の持つデータ</param>
        /// <returns>作成したセルに設定できる値</returns>
        protected override CellData GetCellData(int rowIndex, string cellName, IRowData rowData)
        {
            // 基底クラスでセルを作成する
            var cell = base.GetCellData(rowIndex, cellName, rowData);

            // 参照ボタンの状態によって背景色を変更する空の列なら
            if (cellName == "ReferDummy")
            {
                // The dummy cell keeps the style the base built for it, but it gets no cell value,
                // because the base's default branch returns only the row cell.
                return GetReferButtonDummyCellData(rowIndex, cell.RowCell);
            }

            return cell;
        }

        /// <summary>
        /// 同じ行の参照ボタンセルの状態に合わせて背景色を設定する。
        /// </summary>
        /// <param name="rowIndex">行のインデックス</param>
        /// <param name="rowCell">行セルオブジェクト</param>
        /// <returns>作成したセルから得た行セルオブジェクト</returns>
        private CellData GetReferButtonDummyCellData(int rowIndex, TormetoRowCell rowCell)
        {
            // The returned CellData wraps the same row cell object, so the color changes below
            // affect the cell handed in.
            var cellData = new CellData { RowCell = rowCell };

            // GetRowCell returns the stored "Refer" cell of this row and creates it if it is
            // missing. For non-key rows, the typed SetValues has already set Enabled to false on
            // this stored cell.
            var previousRefButtonCell = GetRowCell(rowIndex, "Refer", "Refer");

            // 参照ボタンが有効状態なら白、無効状態ならコントロール色にします。
            if (previousRefButtonCell.Enabled && rowCell.Style.BackColor != Color.White)
            {
                // The color changes only when it disagrees with the button state. A disabled
                // button over a cell that is not white keeps whatever background the base chose.
                cellData.RowCell.Style.BackColor = Color.White;
            }
            else if (!previousRefButtonCell.Enabled && rowCell.Style.BackColor == Color.White)
            {
                cellData.RowCell.Style.BackColor = SystemColors.Control;
            }

            return cellData;
        }

        /// <summary>
        /// 指定行の社員詳細の条件情報を取得します。
        /// </summary>
        /// <param name="rowIndex">行インデックス。</param>
        /// <returns>社員詳細の条件情報。</returns>
        public StaffDetailCondition GetStaffDetailCondition(int rowIndex)
        {
            // RowIndex is filled in even for an out-of-range index, so a caller passing -1 gets a
            // null Entity with IsFirst and IsLast both false.
            var condition = new StaffDetailCondition
            {
                RowIndex = rowIndex
            };

            // 範囲外の場合は終了
            if (rowIndex < 0 || this.RowEntityCollection.DataRowCount <= rowIndex)
            {
                // A negative index, such as -1 from a missing previous or next key row, ends here.
                return condition;
            }

            // The typed indexer returns the row's entity of type BESyncInfo<BEShainInformation,
            // BEJPStaff>.
            condition.Entity = this.RowEntityCollection[rowIndex];

            // 前後のキー行に切り替えられるかどうか
            condition.IsFirst = rowIndex == 0;
            // IsFirst only checks for row 0, while IsLast asks whether any later key row exists; a
            // negative result from GetNextKeyRowIndex means none.
            condition.IsLast = this.RowEntityCollection.GetNextKeyRowIndex(rowIndex) < 0;

            return condition;
        }

        /// <summary>
        /// 前の明細のプロパティを取得します。
        /// </summary>
        /// <param name="rowIndex">行インデックス。</param>
        /// <returns>社員詳細の条件情報。</returns>
        public StaffDetailCondition GetPreviousDetailCondition(int rowIndex)
        {
            // When there is no previous key row, the negative index makes GetStaffDetailCondition
            // return the empty condition described there.
            var previousIndex = this.RowEntityCollection.GetPreviousKeyRowIndex(rowIndex);
            return this.GetStaffDetailCondition(previousIndex);
        }

        /// <summary>
        /// 次の明細のプロパティを取得します。
        /// </summary>
        /// <param name="rowIndex">行インデックス。</param>
        /// <returns>社員詳細の条件情報。</returns>
        public StaffDetailCondition GetNextDetailCondition(int rowIndex)
        {
            // Same navigation as the previous-row helper, going forward to the next key row
            // instead.
            var nextIndex = this.RowEntityCollection.GetNextKeyRowIndex(rowIndex);
            return this.GetStaffDetailCondition(nextIndex);
        }

        /// <summary>
        /// 参照ボタンクリックイベント
        /// </summary>
        public event EventHandler<RowEventArgs> ClickButtonCell;

        /// <summary>
        /// クリックしたときに投げるイベントを発生させる。
        /// </summary>
        /// <param name="args">イベント引数</param>
        protected override void OnClickButtonCell(CellEventArgs args)
        {
            // The sender passed on is the table, not this manager, and the row index comes from
            // the Y of the clicked cell point.
            ClickButtonCell?.Invoke(this.TableMain, new RowEventArgs(args.Point.Y));
        }
    }

    /// <summary>
    /// 社員詳細の条件情報を格納するクラス
    /// </summary>
    internal class StaffDetailCondition
    {
        /// <summary>
        /// 先頭行かどうかを取得または設定します。
        /// </summary>
        public bool IsFirst { get; set; }

        /// <summary>
        /// 最終行かどうかを取得または設定します。
        /// </summary>
        public bool IsLast { get; set; }

        /// <summary>
        /// 給与・人事の情報が両方あるであろうエンティティを取得または設定します。
        /// </summary>
        public BESyncInfo<BEShainInformation, BEJPStaff> Entity { get; set; }

        /// <summary>
        /// 対象の行のインデックス
        /// </summary>
        public int RowIndex { get; set; } = -1;
    }
}
