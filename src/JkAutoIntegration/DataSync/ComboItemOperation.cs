/*
 * Represents one choice in a combo box of sync operations, pairing an operation type with a
 * direction and the label shown for it. The constructor rejects the None direction, stores both
 * types, and then picks the label through GetText. ToString returns that label, so a combo box
 * that shows items by their ToString displays it. Equality and hashing use only the operation and
 * the direction, so neither the label nor the isWithoutIntegration flag affects matching. Text has
 * a protected setter, so a derived item can replace the label after this constructor has run.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 定義同期画面用の新規登録内容選択用コンボボックスのアイテム
    /// </summary>
    class ComboItemOperation
    {
        /// <summary> 文言の定義 </summary>
        private static class OperationText
        {
            // CSV作成フォームにコピペしているので必要に応じて修正すること

            /// <summary> 連動対象に変更アイテムの文言 </summary>
            public const string ChangeToIntegration = "連動対象に変更";
            /// <summary> 連動対象外に変更アイテムの文言 </summary>
            public const string ChangeToWithoutIntegration = "連動対象外に変更";
            /// <summary> 新規登録アイテムの文言 ※目的先に応じて異なるためここでは最小限とする </summary>
            public static readonly string CreateToPay = "PCA給与に追加";
            public static readonly string CreateToJk = "PCA人事管理に追加";
            /// <summary> 更新アイテムの文言 ※目的先に応じて異なるためここでは最小限とする </summary>
            public static readonly string ModifyPay = JPDataSyncTool.ToPayDirectionText;
            /// <summary>
            /// Unlike the literal labels, both modify labels are read from JPDataSyncTool's
            /// direction texts.
            /// </summary>
            public static readonly string ModifyJk = JPDataSyncTool.ToJkDirectionText;
            public static readonly string EraseFromPay = "PCA給与から削除";
            public static readonly string EraseFromJk = "PCA人事管理から削除";
        }

        /// <summary>
        /// 操作種別を取得する
        /// </summary>
        public SyncOperationType OperationType { get; }

        /// <summary>
        /// 方向種別を取得する
        /// </summary>
        public AutoIntegrationDirectionType DirectionType { get; }

        /// <summary>
        /// アイテムに表示される文言を取得する
        /// </summary>
        public string Text { get; protected set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="operationType">操作種別</param>
        /// <param name="directionType">方向種別</param>
        public ComboItemOperation(SyncOperationType operationType, AutoIntegrationDirectionType directionType) :
            this(operationType, directionType, false)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="operationType">操作種別</param>
        /// <param name="directionType">方向種別</param>
        /// <param name="isWithoutIntegration">連動対象外か</param>
        public ComboItemOperation(SyncOperationType operationType, AutoIntegrationDirectionType directionType, bool isWithoutIntegration)
        {
            // None is rejected before any property is set. GetText throws for any other direction
            // outside ToPay and ToJinkyu, except with WithoutIntegration, which ignores the
            // direction.
            if (directionType == AutoIntegrationDirectionType.None)
            {
                throw new TormetoArgumentException($"想定されていない{nameof(AutoIntegrationDirectionType)} {directionType}が指定されました。");
            }

            OperationType = operationType;
            DirectionType = directionType;
            // The label is set last, and a derived constructor runs after this one, so it can
            // overwrite the label.
            Text = GetText(operationType, directionType, isWithoutIntegration);
        }

        /// <summary>
        /// Picks the label by operation first and then by direction. For example, Erase with
        /// ToJinkyu gives EraseFromJk, and WithoutIntegration gives ChangeToWithoutIntegration for
        /// either direction.
        /// </summary>
        private string GetText(SyncOperationType operationType, AutoIntegrationDirectionType directionType, bool isWithoutIntegration)
        {
            switch (operationType)
            {
                case SyncOperationType.Create:

                    switch (directionType)
                    {
                        case AutoIntegrationDirectionType.ToPay:
                            return OperationText.CreateToPay;

                        case AutoIntegrationDirectionType.ToJinkyu:
                            return OperationText.CreateToJk;

                        default:
                            // 想定していない種別が来たので例外
                            throw new TormetoArgumentException($"想定されていない{nameof(AutoIntegrationDirectionType)} {directionType}が指定されました。");
                    }

                case SyncOperationType.Modify:

                    switch (directionType)
                    {
                        case AutoIntegrationDirectionType.ToPay:
                            // isWithoutIntegration matters only for Modify. For example, (Modify,
                            // ToPay, true) shows ChangeToIntegration, while (Modify, ToPay, false)
                            // shows ModifyPay; ToJinkyu behaves the same way with ModifyJk.
                            return isWithoutIntegration
                                ? OperationText.ChangeToIntegration
                                : OperationText.ModifyPay;

                        case AutoIntegrationDirectionType.ToJinkyu:
                            return isWithoutIntegration
                                ? OperationText.ChangeToIntegration
                                : OperationText.ModifyJk;

                        default:
                            // 想定していない種別が来たので例外
                            throw new TormetoArgumentException($"想定されていない{nameof(AutoIntegrationDirectionType)} {directionType}が指定されました。");
                    }

                case SyncOperationType.Erase:

                    switch (directionType)
                    {
                        case AutoIntegrationDirectionType.ToPay:
                            return OperationText.EraseFromPay;

                        case AutoIntegrationDirectionType.ToJinkyu:
                            return OperationText.EraseFromJk;

                        default:
                            // 想定していない種別が来たので例外
                            throw new TormetoArgumentException($"想定されていない{nameof(AutoIntegrationDirectionType)} {directionType}が指定されました。");
                    }

                case SyncOperationType.WithoutIntegration:
                    return OperationText.ChangeToWithoutIntegration;

                // Any operation other than Create, Modify, Erase and WithoutIntegration fails
                // here, so the constructor throws and no item is created.
                default:
                    // 想定していない種別が来たので例外
                    throw new TormetoArgumentException($"想定されていない{nameof(SyncOperationType)} {operationType}が指定されました。");
            }
        }

        /// <summary>
        /// アイテムに表示される文言を返す
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// 同値判定メソッド
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for null or for an unrelated type, so those compare unequal.
            // A derived item passes the cast and can equal a base item.
            var item = obj as ComboItemOperation;
            if (item == null)
            {
                return false;
            }

            // Text is not compared, so (Modify, ToPay, true) equals (Modify, ToPay, false) even
            // though their labels differ.
            return (OperationType == item.OperationType &&
                    DirectionType == item.DirectionType);
        }

        /// <summary>
        /// Hash算出方法
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            var operationTypeHash = OperationType.GetHashCode();
            var directionTypeHash = DirectionType.GetHashCode();
            // Items that are equal under Equals have the same two inputs, so XOR-ing their hashes
            // gives them the same hash code.
            return operationTypeHash ^ directionTypeHash;
        }
    }
}
