/*
 * Four column value sources for the employee connection list, each returning one string field of a
 * row: department code, employee code, name, or name kana. The dialog pairs each one with its list
 * item when it defines the columns, so these getters supply the text shown in each cell. Sorting
 * does not use them; the list items sort with the comparers.
 */
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    #region EntityItem

    /// <summary>
    /// 部門コードのエンティティ項目
    /// </summary>
    public class StaffConnectionListDialogEntityItemBumonCode : EntityItem<StaffConnectionListDialogRowData>
    {
        /// <summary>
        /// 部門コードを取得する。
        /// </summary>
        /// <returns>指定された行データの部門コード</returns>
        public override string GetValue(StaffConnectionListDialogRowData entity)
        {
            // The value is returned unchanged, so a null code reaches the list as null.
            return entity.BumonCode;
        }
    }

    /// <summary>
    /// 社員コードのエンティティ項目
    /// </summary>
    public class StaffConnectionListDialogEntityItemShainCode : EntityItem<StaffConnectionListDialogRowData>
    {
        /// <summary>
        /// 社員コードを取得する。
        /// </summary>
        /// <returns>指定された行データの社員コード</returns>
        public override string GetValue(StaffConnectionListDialogRowData entity)
        {
            return entity.ShainCode;
        }
    }

    /// <summary>
    /// 社員名
    /// </summary>
    public class StaffConnectionListDialogEntityItemShainName : EntityItem<StaffConnectionListDialogRowData>
    {
        /// <summary>
        /// 社員名を取得する。
        /// </summary>
        /// <returns>指定された行データの社員名</returns>
        public override string GetValue(StaffConnectionListDialogRowData entity)
        {
            return entity.ShainName;
        }
    }

    /// <summary>
    /// 社員名フリガナ
    /// </summary>
    public class StaffConnectionListDialogEntityItemShainKana : EntityItem<StaffConnectionListDialogRowData>
    {
        /// <summary>
        /// 社員名フリガナを取得する。
        /// </summary>
        /// <returns>指定された行データの社員名フリガナ</returns>
        public override string GetValue(StaffConnectionListDialogRowData entity)
        {
            return entity.ShainKana;
        }
    }
    #endregion
}
