/*
 * Supplies the combo box item for a reserved organization, always in the ToPay direction, with
 * reservation labels in place of the base ones. Its constructor first runs the base constructor,
 * which validates the types and sets a base label. It then overwrites Text through its own
 * GetText, which also takes the source announce day into account. Equality and hashing come from
 * the base class, so a reserve item equals a plain ToPay item with the same operation type.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;


namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 予約組織用のアイテム
    /// </summary>
    class ComboItemReserveOperation : ComboItemOperation
    {
        /// <summary> 文言の定義 </summary>
        private static class OperationText
        {
            // CSV作成フォームにコピペしているので必要に応じて修正すること

            /// <summary> 予約を追加に変更アイテムの文言 </summary>
            public const string CreateToPay = "予約を追加";
            /// <summary> 人事日付を登録アイテムの文言 </summary>
            public const string ResisterAnnounceDay = "人事日付を登録";
            /// <summary> 予約を変更アイテムの文言 </summary>
            public const string ModifyPay = "予約を変更";
            /// <summary> 予約を削除アイテムの文言 </summary>
            public const string EraseFromPay = "予約を削除";
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="operationType">操作種別</param>
        /// <param name="sourceAnnounceDay">人事基準日</param>
        public ComboItemReserveOperation(SyncOperationType operationType, IntDate sourceAnnounceDay) :
            base(operationType, AutoIntegrationDirectionType.ToPay)
        {
            // Replaces the label the base constructor already chose with isWithoutIntegration
            // false. If the base constructor throws for an unknown operation, this line is never
            // reached.
            Text = GetText(operationType, sourceAnnounceDay);
        }

        /// <summary>
        /// This private method is separate from the base's private GetText. It is chosen here by
        /// its two-argument signature and does not override anything.
        /// </summary>
        private string GetText(SyncOperationType operationType, IntDate sourceAnnounceDay)
        {
            switch (operationType)
            {
                case SyncOperationType.Create:
                    return OperationText.CreateToPay;
                case SyncOperationType.Modify:
                    // For Modify, an empty announce day gives ResisterAnnounceDay, so the item
                    // offers to register the day; otherwise it gives ModifyPay.
                    if (sourceAnnounceDay.IsEmpty())
                    {
                        return OperationText.ResisterAnnounceDay;
                    }
                    else
                    {
                        return OperationText.ModifyPay;
                    }
                case SyncOperationType.Erase:
                    return OperationText.EraseFromPay;

                // WithoutIntegration passes the base constructor, which labels it
                // ChangeToWithoutIntegration, but it then throws here, so no reserve item can be
                // built for that operation.
                default:
                    // 給与で現状は予約が追加・編集・削除のみ可能なため、
                    // 考えられる種別が指定されない
                    throw new TormetoArgumentException($"想定されていない{nameof(SyncOperationType)} {operationType}が指定されました。");
            }
        }
    }
}
