/*
 * Defines the row objects that the sync collections group by their (PayEntityId, JkEntityId)
 * string pair. The interfaces a row implements decide its role. IKey rows supply sort keys and
 * serve as the group's key row, ISyncUnit rows carry the Checked flag that selects the group, and
 * ISyncInfo rows carry the reflect operation copied onto entities. MasterDetailRow only joins a
 * group by sharing its ids. MasterKeyRow fills all three roles in one row, and StaffSideOnlyRow
 * adds the sync role to StaffKeyRow for staff master types.
 */
using System.Collections.Generic;
using System.Drawing;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 給与マスターキーと人給マスターキーを持つ行を表すクラスです。
    /// </summary>
    internal class MasterKeyRow : IRowData, IKey, ISyncUnit, ISyncInfo
    {
        /// <summary>
        /// 人給自動連動マスターの種類を取得します。
        /// </summary>
        public JPIntegrationMasterType MasterType { get; }
        /// <summary>
        /// 給与支給IDを取得します。
        /// </summary>
        public string PayEntityId { get; }
        /// <summary>
        /// 人給支給IDを取得します。
        /// </summary>
        public string JkEntityId { get; }
        /// <summary>
        /// 給与側並び替えキーを取得または設定します。
        /// </summary>
        public string PaySortKey { get; set; }
        /// <summary>
        /// 人給側並び替えキーを取得または設定します。
        /// </summary>
        public string JkSortKey { get; set; }

        /// <summary>
        /// 項目名を取得または設定します。
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 給与の表示文字列を取得または設定します。
        /// </summary>
        public string DisplayTextPay { get; set; }
        /// <summary>
        /// 人給の表示文字列を取得または設定します。
        /// </summary>
        public string DisplayTextJk { get; set; }

        /// <summary>
        /// 差異状態を取得または設定します。
        /// </summary>
        public DifferenceState DifferenceState { get; }

        /// <summary>
        /// 反映指示内容を取得または設定します。
        /// </summary>
        public ReflectOperation ReflectOperation { get; set; }
        /// <summary>
        /// データ項目の連動行為選択状態を取得または設定します。
        /// </summary>
        public bool OperationSelectable { get; }
        /// <summary>
        /// 備考を取得または設定します。
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 行の文字の整列方法を取得または設定します。
        /// </summary>
        public StringAlignment Alignment { get; set; }

        public bool IsBackColorByReflectDirection { get; set; }

        /// <summary>
        /// 連動実行の選択状態を取得または設定します。
        /// </summary>
        public bool Checked { get; set; }

        /// <summary>
        /// Nullable ids become strings through ToString, with null kept as null, which matches how
        /// the collections build their lookup pairs.
        /// </summary>
        public MasterKeyRow(JPIntegrationMasterType masterType, int? payEntityId, int? jkEntityId, DifferenceState differenceState)
            : this(masterType, payEntityId?.ToString(), jkEntityId?.ToString(), differenceState)
        {
        }

        public MasterKeyRow(JPIntegrationMasterType masterType, string payEntityId, string jkEntityId, DifferenceState differenceState)
        {
            MasterType = masterType;
            PayEntityId = payEntityId;
            JkEntityId = jkEntityId;
            // Starts checked, so RetrieveSelectedItems includes the group until the user unchecks
            // it.
            Checked = true;

            DifferenceState = differenceState;
            // MasterType and DifferenceState are assigned first because the note and the initial
            // reflect operation are derived from them.
            Note = JPDataSyncTableTool.GetNoteText(MasterType, DifferenceState);
            ReflectOperation = JPDataSyncTool.GetInitialReflectOperation(MasterType, DifferenceState);
            OperationSelectable = true;
            IsBackColorByReflectDirection = true;
        }
    }

    /// <summary>
    /// 給与マスターキー単一の情報を持たない行を表すクラスです。
    /// </summary>
    internal class MasterDetailRow : IRowData
    {
        /// <summary>
        /// 給与支給IDを取得します。
        /// </summary>
        public string PayEntityId { get; }
        /// <summary>
        /// 人給支給IDを取得します。
        /// </summary>
        public string JkEntityId { get; }

        /// <summary>
        /// 項目名を取得または設定します。
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 給与の表示文字列を取得または設定します。
        /// </summary>
        public string DisplayTextPay { get; set; }
        /// <summary>
        /// 人給の表示文字列を取得または設定します。
        /// </summary>
        public string DisplayTextJk { get; set; }
        /// <summary>
        /// 行の文字の整列方法を取得または設定します。
        /// </summary>
        public StringAlignment Alignment { get; set; }

        /// <summary>
        /// 反映方向に応じて列が黄色く表示されます。
        /// </summary>
        public bool IsBackColorByReflectDirection { get; set; }

        /// <summary>
        /// Getter-only list created empty, so callers add styles to it rather than replace it.
        /// </summary>
        public List<DirectionColumnStyle> DirectionColumnStyleList { get; } = new List<DirectionColumnStyle>();

        public MasterDetailRow(int? payEntityId, int? jkEntityId)
            : this(payEntityId?.ToString(), jkEntityId?.ToString())
        {
        }

        /// <summary>
        /// Sets only the ids and the background flag. This row takes no part in sorting, selection
        /// or reflecting values.
        /// </summary>
        public MasterDetailRow(string payEntityId, string jkEntityId)
        {
            PayEntityId = payEntityId;
            JkEntityId = jkEntityId;
            IsBackColorByReflectDirection = true;
        }
    }

    /// <summary>
    /// 両者の給与マスターキーと人給マスターキーを持つ行を表すクラスです。
    /// </summary>
    internal class StaffKeyRow : IRowData, IKey, ISyncUnit
    {
        /// <summary>
        /// 給与支給IDを取得します。
        /// </summary>
        public string PayEntityId { get; }
        /// <summary>
        /// 人給支給IDを取得します。
        /// </summary>
        public string JkEntityId { get; }
        /// <summary>
        /// 給与側並び替えキーを取得または設定します。
        /// </summary>
        public string PaySortKey { get; set; }
        /// <summary>
        /// 人給側並び替えキーを取得または設定します。
        /// </summary>
        public string JkSortKey { get; set; }
        /// <summary>
        /// 連動実行の選択状態を取得または設定します。
        /// </summary>
        public bool Checked { get; set; }
        /// <summary>
        /// 項目名を取得または設定します。
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 給与の表示文字列を取得または設定します。
        /// </summary>
        public string DisplayTextPay { get; set; }
        /// <summary>
        /// 人給の表示文字列を取得または設定します。
        /// </summary>
        public string DisplayTextJk { get; set; }
        /// <summary>
        /// 行の文字の整列方法を取得または設定します。
        /// </summary>
        public StringAlignment Alignment { get; set; }

        /// <summary>
        /// 反映方向に応じて列が黄色く表示されます。
        /// </summary>
        public bool IsBackColorByReflectDirection { get; set; }

        /// <summary>
        /// Ids are converted as in MasterKeyRow. Checked starts true, while
        /// IsBackColorByReflectDirection is left at false.
        /// </summary>
        public StaffKeyRow(int? payEntityId, int? jkEntityId)
        {
            PayEntityId = payEntityId?.ToString();
            JkEntityId = jkEntityId?.ToString();
            Checked = true;
        }
    }

    /// <summary>
    /// 社員系の片側だけマスターキーと人給マスターキーを持つ行を表すクラスです。
    /// </summary>
    internal class StaffSideOnlyRow : StaffKeyRow, ISyncInfo
    {
        /// <summary>
        /// 人給自動連動マスターの種類を取得します。
        /// </summary>
        public JPIntegrationMasterType MasterType { get; }

        /// <summary>
        /// 差異状態を取得または設定します。
        /// </summary>
        public DifferenceState DifferenceState { get; }

        /// <summary>
        /// 反映指示内容を取得または設定します。
        /// </summary>
        public ReflectOperation ReflectOperation { get; set; }
        /// <summary>
        /// データ項目の連動行為選択状態を取得または設定します。
        /// </summary>
        public bool OperationSelectable { get; }
        /// <summary>
        /// 備考を取得または設定します。
        /// </summary>
        public string Note { get; }

        public StaffSideOnlyRow(JPIntegrationMasterType masterType,
            int? payEntityId, int? jkEntityId, DifferenceState differenceState)
            : base(payEntityId, jkEntityId)
        {
            // Rejects non-staff master types before any sync fields are set; by then the base
            // constructor has already assigned the ids.
            if (!JkAutoIntegrationTool.IsStaffMasterType(masterType))
            {
                throw new TormetoArgumentException("社員系以外の人給自動連動マスター種類が指定されました。");
            }

            MasterType = masterType;

            DifferenceState = differenceState;
            // Derived from the just-assigned MasterType and DifferenceState, as in MasterKeyRow.
            // Through StaffKeyRow this row is also IKey and ISyncUnit, so it acts as its group's
            // key row, selection unit and sync info at once.
            Note = JPDataSyncTableTool.GetNoteText(MasterType, DifferenceState);
            ReflectOperation = JPDataSyncTool.GetInitialReflectOperation(MasterType, DifferenceState);
            OperationSelectable = true;
            IsBackColorByReflectDirection = true;
        }
    }
}
