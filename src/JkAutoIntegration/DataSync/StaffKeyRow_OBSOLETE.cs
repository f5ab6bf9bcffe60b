/*
 * Defines a staff detail key row that carries the same display and sync data as the staff rows,
 * plus payroll-side and Jk-side sort keys and the IKey interface. The nullable-int constructor
 * converts its IDs to strings and chains to the string constructor. The string constructor does
 * the work: it derives Note and the initial ReflectOperation from the master type and difference
 * state. It also makes the operation selectable and enables direction-based background colouring.
 */
using System.Drawing;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 社員系同期詳細キー行
    /// </summary>
    internal class StaffDetailKeyRow : IRowData, IKey, ISyncInfo
    {
        /// <summary>
        /// 人給自動連動マスター種類
        /// </summary>
        public JPIntegrationMasterType MasterType { get; }

        /// <summary>
        /// 給与側固有ID
        /// </summary>
        public string PayEntityId { get; }

        /// <summary>
        /// 人事側固有ID
        /// </summary>
        public string JkEntityId { get; }

        /// <summary>
        /// 表示用給与側ソートキー
        /// </summary>
        public string PaySortKey { get; set; }

        /// <summary>
        /// 表示用人事側ソートキー
        /// </summary>
        public string JkSortKey { get; set; }

        /// <summary>
        /// 項目名
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 給与側表示文字列
        /// </summary>
        public string DisplayTextPay { get; set; }

        /// <summary>
        /// 人事側表示文字列
        /// </summary>
        public string DisplayTextJk { get; set; }

        /// <summary>
        /// 相違状態
        /// </summary>
        public DifferenceState DifferenceState { get; }

        /// <summary>
        /// 反映方向・操作
        /// </summary>
        public ReflectOperation ReflectOperation { get; set; }

        /// <summary>
        /// 反映方向・操作が選択可能かどうか
        /// </summary>
        public bool OperationSelectable { get; }

        /// <summary>
        /// 注記
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 表示文字列の表示位置設定
        /// </summary>
        public StringAlignment Alignment { get; set; }

        /// <summary>
        /// 背景色を、「反映方向」に応じて、変更するかどうか
        /// </summary>
        public bool IsBackColorByReflectDirection { get; set; }

        /// <summary>
        /// 社員系同期詳細キー行を初期化
        /// </summary>
        public StaffDetailKeyRow(JPIntegrationMasterType masterType, int? payEntityId, int? jkEntityId, DifferenceState differenceState)
            : this(masterType, payEntityId == null ? null : payEntityId.Value.ToString(), jkEntityId == null ? null : jkEntityId.Value.ToString(), differenceState)
        {
        }
        /// <summary>
        /// Stores the IDs exactly as passed, without checking whether the master type is a staff
        /// type. Null or any other string is accepted.
        /// </summary>
        public StaffDetailKeyRow(JPIntegrationMasterType masterType, string payEntityId, string jkEntityId, DifferenceState differenceState)
        {
            this.MasterType = masterType;
            this.PayEntityId = payEntityId;
            this.JkEntityId = jkEntityId;
            this.DifferenceState = differenceState;
            // Placed after MasterType and DifferenceState are assigned, since both helper calls
            // read them.
            this.Note = JPDataSyncTableTool.GetNoteText(this.MasterType, this.DifferenceState);
            this.ReflectOperation = JPDataSyncTool.GetInitialReflectOperation(this.MasterType, this.DifferenceState);
            // The property has no setter, so the value stays true for the row's whole lifetime.
            this.OperationSelectable = true;   // 操作は常に可能（必須データの残存保持を行える状態も行える状態とする）
            // The flag is turned on here, whereas StaffRowBase leaves it at its default of false.
            this.IsBackColorByReflectDirection = true;
        }
    }
}
