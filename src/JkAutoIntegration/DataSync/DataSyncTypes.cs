using System;
using System.Drawing;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 同期表の行
    /// </summary>
    internal interface IRowData
    {
        /// <summary>
        /// 給与側固有ID
        /// </summary>
        string PayEntityId { get; }

        /// <summary>
        /// 人事側固有ID
        /// </summary>
        string JkEntityId { get; }

        /// <summary>
        /// 項目名
        /// </summary>
        string ItemName { get; set; }

        /// <summary>
        /// 給与側表示文字列
        /// </summary>
        string DisplayTextPay { get; set; }

        /// <summary>
        /// 人事側表示文字列
        /// </summary>
        string DisplayTextJk { get; set; }

        /// <summary>
        /// 表示文字列の表示位置設定
        /// </summary>
        StringAlignment Alignment { get; set; }

        /// <summary>
        /// 背景色を、「反映方向」に応じて、変更するかどうか
        /// </summary>
        bool IsBackColorByReflectDirection { get; set; }
    }

    /// <summary>
    /// 同期表のキー行（1件のデータの先頭行）
    /// </summary>
    internal interface IKey
    {
        /// <summary>
        /// 表示用給与側ソートキー
        /// </summary>
        string PaySortKey { get; set; }

        /// <summary>
        /// 表示用人事側ソートキー
        /// </summary>
        string JkSortKey { get; set; }
    }

    /// <summary>
    /// 同期の単位となる行（チェックで選択する行）
    /// </summary>
    internal interface ISyncUnit
    {
        /// <summary>
        /// 選択されているかどうか
        /// </summary>
        bool Checked { get; set; }
    }

    /// <summary>
    /// 同期情報を持つ行
    /// </summary>
    internal interface ISyncInfo
    {
        /// <summary>
        /// 人給自動連動マスター種類
        /// </summary>
        JPIntegrationMasterType MasterType { get; }

        /// <summary>
        /// 相違状態
        /// </summary>
        DifferenceState DifferenceState { get; }

        /// <summary>
        /// 反映方向・操作
        /// </summary>
        ReflectOperation ReflectOperation { get; set; }

        /// <summary>
        /// 反映方向・操作が選択可能かどうか
        /// </summary>
        bool OperationSelectable { get; }

        /// <summary>
        /// 注記
        /// </summary>
        string Note { get; }
    }

    /// <summary>
    /// 連動データ同期のマスター種類（ダイアログのタブ）
    /// </summary>
    public enum DataSyncMasterType
    {
        None,
        Comp,
        Post,
        PayItemName,
        Org,
        Staff,
        StaffReserve,
    }

    /// <summary>
    /// 同期後に呼び出し元へ求める更新
    /// </summary>
    public enum RequestUpdateState
    {
        None,
        /// <summary>
        /// エンティティを読み直す
        /// </summary>
        LoadEntity,
        /// <summary>
        /// 同期情報を読み直す
        /// </summary>
        LoadJPSyncMaster,
        /// <summary>
        /// 削除された
        /// </summary>
        Erase,
        /// <summary>
        /// 作成された
        /// </summary>
        CreateEntity,
    }

    /// <summary>
    /// 社員の同期できないデータの種類
    /// </summary>
    [Flags]
    public enum StaffInvalidDataFlags
    {
        None = 0,
        /// <summary>
        /// 給与の適用期間
        /// </summary>
        StaffPayTerm = 1 << 0,
        /// <summary>
        /// 連動する配偶者の重複
        /// </summary>
        DuplicateIntegrationSpouse = 1 << 1,
    }

    /// <summary>
    /// 社員給与の同期エラーの種類
    /// </summary>
    [Flags]
    public enum StaffPayErrorType
    {
        None = 0,
        /// <summary>
        /// 適用開始日
        /// </summary>
        StartDate = 1 << 0,
        /// <summary>
        /// 給与への反映操作
        /// </summary>
        OperationToPay = 1 << 1,
        /// <summary>
        /// 人事への反映操作
        /// </summary>
        OperationToJk = 1 << 2,
    }

    /// <summary>
    /// 連動を戻せない状態
    /// </summary>
    public enum CannotRestoreIntegrationState
    {
        None,
        /// <summary>
        /// 人事から給与へ戻せない
        /// </summary>
        CannotFromJkToPay,
    }

    /// <summary>
    /// 列の表示の種類（反映元・反映先）
    /// </summary>
    internal enum ColumnStyleType
    {
        None,
        /// <summary>
        /// 反映元
        /// </summary>
        Source,
        /// <summary>
        /// 反映先
        /// </summary>
        Target,
    }

    /// <summary>
    /// 部署ビューの項目の状態
    /// </summary>
    public enum BumonViewItemStatus
    {
        Normal,
        /// <summary>
        /// 連動対象外
        /// </summary>
        OutOfIntegration,
        /// <summary>
        /// 削除
        /// </summary>
        Delete,
    }
}
