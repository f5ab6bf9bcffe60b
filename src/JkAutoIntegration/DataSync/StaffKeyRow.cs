/*
 * Builds the rows of a staff-related sync detail table, each pairing a payroll-side and a Jk-side
 * entity with its difference state, chosen reflect operation and note. StaffRowBase's constructor
 * rejects non-staff master types, turns the nullable IDs into strings, and derives the item name
 * and initial ReflectOperation from the master type and difference state. Subclasses then set Note
 * from whichever state they are given, and StaffReserveRow also limits OperationSelectable.
 * DifferenceState and ReflectOperation override Equals and GetHashCode, so two instances holding
 * the same compared values are equal. DirectionColumnStyle only holds per-direction column style
 * settings.
 */
using System;
using System.Drawing;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
	/// 社員系同期詳細行のベース
	/// </summary>
	internal abstract class StaffRowBase : IRowData, ISyncInfo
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
        public ReflectOperation ReflectOperation { get; set;  }

        /// <summary>
        /// 反映方向・操作が選択可能かどうか
        /// </summary>
        public bool OperationSelectable { get; protected set; }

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

        public StaffRowBase(JPIntegrationMasterType masterType, int? payEntityId, int? jkEntityId, DifferenceState differenceState)
        {
            // Runs before any property is assigned, so a row never exists for a master type that
            // IsStaffMasterType rejects.
            if (!JkAutoIntegrationTool.IsStaffMasterType(masterType))
                throw new TORMETO.BaseFramework.TormetoArgumentException("社員系以外の人給自動連動マスター種類が指定されました。");

            this.MasterType = masterType;
            // A null ID stays null rather than becoming an empty string; for example, 42 becomes
            // "42".
            this.PayEntityId = (payEntityId == null) ? null : payEntityId.Value.ToString();
            this.JkEntityId = (jkEntityId == null) ? null : jkEntityId.Value.ToString();
            this.DifferenceState = differenceState;
            this.ItemName = JPDataSyncTableTool.GetStaffMasterDataName(masterType);
            // Must follow the MasterType and DifferenceState assignments, because both are read
            // here to pick the initial operation.
            this.ReflectOperation = JPDataSyncTool.GetInitialReflectOperation(this.MasterType, this.DifferenceState);
            // Starts as true for every row; the protected setter lets subclasses such as
            // StaffReserveRow narrow it afterwards.
            this.OperationSelectable = true;
        }
    }

    /// <summary>
    /// 社員系同期詳細行
    /// </summary>
    internal class StaffRow : StaffRowBase
    {
        /// <summary>
        /// Note is set after the base constructor, so GetNoteText sees MasterType and
        /// DifferenceState already assigned.
        /// </summary>
        public StaffRow(JPIntegrationMasterType masterType, int? payEntityId, int? jkEntityId, DifferenceState differenceState)
            : base(masterType, payEntityId, jkEntityId, differenceState)
        {
            // 注記文を設定
            this.Note = JPDataSyncTableTool.GetNoteText(this.MasterType, this.DifferenceState);
        }
    }

    /// <summary>
    /// 社員系同期詳細行（給与情報）
    /// </summary>
    internal class StaffRow_StaffPay : StaffRow
    {
        /// <summary>
        /// The base receives staffState, so DifferenceState and the initial ReflectOperation follow
        /// the staff state. The note set by StaffRow is then replaced by one built from
        /// staffPayState and staffPaySyncContent.
        /// </summary>
        public StaffRow_StaffPay(int? payEntityId, int? jkEntityId, DifferenceState staffState,
            DifferenceState staffPayState, BESyncContent staffPaySyncContent)
            : base(JPIntegrationMasterType.StaffPay, payEntityId, jkEntityId, staffState)
        {
            // 注記文を設定
            this.Note = JPDataSyncTableTool.GetStaffPayNoteText(staffPayState, staffPaySyncContent);
        }
    }

    /// <summary>
    /// 社員系同期詳細行（家族）
    /// </summary>
    internal class StaffRow_StaffFamily : StaffRow
    {
        /// <summary>
        /// Like the pay row, DifferenceState comes from staffState, while the note set by StaffRow
        /// is replaced by one built only from familyState.
        /// </summary>
        public StaffRow_StaffFamily(int? payEntityId, int? jkEntityId, DifferenceState staffState, DifferenceState familyState)
            : base(JPIntegrationMasterType.StaffFamily, payEntityId, jkEntityId, staffState)
        {
            // 注記文を設定
            this.Note = JPDataSyncTableTool.GetStaffFamilyNoteText(familyState);
        }
    }

    /// <summary>
    /// 社員系同期詳細行（休業）
    /// </summary>
    internal class StaffReserveKeyRow : StaffKeyRow
    {
        /// <summary>
        /// Passes both IDs unchanged to the base constructor; no master type or difference state is
        /// supplied here.
        /// </summary>
        public StaffReserveKeyRow(int? payEntityId, int? jkEntityId)
            : base(payEntityId, jkEntityId)
        {
        }
    }

    /// <summary>
    /// 社員系同期詳細行（休業）
    /// </summary>
    internal class StaffReserveRow : StaffRowBase
    {
        /// <summary>
        /// 連番
        /// </summary>
        public int SequenceNo { get; set; }

        /// <summary>
        /// 取得年月日 = 交付年月日
        /// </summary>
        public IntDate SourceAnnounceDay { get; set; }

        /// <summary>
        /// 交付年月日表示文字列
        /// </summary>
        public string AnnounceDayText { get; set; }

        /// <summary>
        /// masterType is not fixed here, but the base constructor still throws for a non-staff
        /// type. Note is left unset.
        /// </summary>
        public StaffReserveRow(JPIntegrationMasterType masterType, int? payEntityId, int? jkEntityId,
            DifferenceState differenceState)
            : base(masterType, payEntityId, jkEntityId, differenceState)
        {
            // 未承認は、連動操作またはどの操作も行わない（反映方向を行わない）都合により、操作選択不可
            // ※このコンストラクタでは、未承認の同期情報は渡されず、DifferenceState からのみ未承認かどうかを確認できるため、
            //   ReflectOperation で操作の有無を確認して設定
            this.OperationSelectable = this.ReflectOperation.OperationType != SyncOperationType.None;
        }
    }

    /// <summary>
    /// 相違状態
    /// </summary>
    public class DifferenceState
    {
        /// <summary>
        /// 存在状態
        /// </summary>
        public JPExistState ExistState { get; }

        /// <summary>
        /// 更新状態
        /// </summary>
        public JPUpdateState UpdateState { get; }

        /// <summary>
        /// 未同期項目状態（未同期以外は null）
        /// </summary>
        public SyncItemFlags? UnsyncItemFlags { get; set; }

        /// <summary>
        /// 連動マスターデータが無いかどうか
        /// </summary>
        public bool IsWithoutIntegration { get; set; }

        /// <summary>
        /// ※未同期、かつ同期できない場合のみ設定できます。
        /// 詳細表に 未承認、またはどの操作（エラー・警告以外）も行えない状態（未同期、かつ連動マスターデータは
        /// 無いが連動IDがある状態。対象なし、かつ管理者用の待避削除構成データが無いが連動IDがある状態。）かどうか
        /// </summary>
        public CannotRestoreIntegrationState RestoreIntegrationState { get; set; }

        /// <summary>
        /// UnsyncItemFlags, IsWithoutIntegration and RestoreIntegrationState keep their defaults
        /// until a caller sets them.
        /// </summary>
        public DifferenceState(JPExistState existState, JPUpdateState updateState)
        {
            this.ExistState = existState;
            this.UpdateState = updateState;
        }

        /// <summary>
        /// Only ExistState, UpdateState and IsWithoutIntegration are compared, so two states that
        /// differ only in UnsyncItemFlags or RestoreIntegrationState count as equal. A null or
        /// non-DifferenceState argument returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            DifferenceState target = obj as DifferenceState;
            if (target == null)
                return false;

            if (!this.ExistState.Equals(target.ExistState))
                return false;
            if (!this.UpdateState.Equals(target.UpdateState))
                return false;
            if (this.IsWithoutIntegration != target.IsWithoutIntegration)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // XORs the same three values Equals compares, so equal states always produce equal
            // hashes.
            return this.ExistState.GetHashCode() ^ this.UpdateState.GetHashCode() ^ this.IsWithoutIntegration.GetHashCode();
        }
    }

    /// <summary>
	/// 反映方向・操作
	/// </summary>
	public class ReflectOperation
    {
        /// <summary>
        /// 操作
        /// </summary>
        public SyncOperationType OperationType { get; }

        /// <summary>
        /// 反映方向
        /// </summary>
        public AutoIntegrationDirectionType DirectionType { get; }

        /// <summary>
        /// ※追加・更新は、反映方向として何も選択できない
        /// 操作の場合の反映方向（一方的に反映）を指定して、反映方向・操作クラスの新しいインスタンスを
        /// 初期化します。
        /// </summary>
        public ReflectOperation(SyncOperationType operationType, AutoIntegrationDirectionType directionType)
        {
            // Both values are fixed at construction; a different operation or direction needs a
            // new instance.
            this.OperationType = operationType;
            this.DirectionType = directionType;
        }

        /// <summary>
        /// Equal only when both OperationType and DirectionType match; null or another type gives
        /// false.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReflectOperation target = obj as ReflectOperation;
            if (target == null)
                return false;

            if (!this.OperationType.Equals(target.OperationType))
                return false;
            if (!this.DirectionType.Equals(target.DirectionType))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Uses exactly the two fields compared in Equals, keeping hashing consistent with
            // equality.
            return this.OperationType.GetHashCode() ^ this.DirectionType.GetHashCode();
        }
    }

    /// <summary>
    /// 反映方向セル列のスタイル
    /// </summary>
	internal class DirectionColumnStyle
    {
        /// <summary>
        /// Public mutable fields with no constructor or validation, so callers must fill all three.
        /// </summary>
        public AutoIntegrationDirectionType DirectionType;

        public ColumnStyleType PayColumnType;

        public ColumnStyleType JkColumnType;
    }
}
