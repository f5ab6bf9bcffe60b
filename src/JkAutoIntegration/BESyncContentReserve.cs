/*
 * Describes one reserve-record difference between the pay side and the Jk side and precomputes
 * which reserve records to erase and which to create. The constructor always sets the direction to
 * ToPay, puts the pay reserve in the erase list and the Jk reserve in the create list. It then
 * lets the difference state choose the operation and trim the lists to match. The two lists are
 * read-only properties over fields created once per instance.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using System;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 差異収集内予約処理内訳内容
    /// </summary>
    public class BESyncContentReserve : ICloneable
    {
        private List<BEShainReserve> m_CreateReserveList = new List<BEShainReserve>();
        private List<BEShainReserve> m_EraseReserveList = new List<BEShainReserve>();

        /// <summary>
        /// 差異状態
        /// </summary>
        public SyncReserveState State { get; set; }
        /// <summary>
        /// Key番号
        /// </summary>
        public int SequenceNo { get; set; }
        /// <summary>
        /// 変更前発令年月日
        /// </summary>
        public IntDate SourceAnnounceDay { get; }
        /// <summary>
        /// 発令年月日
        /// </summary>
        public IntDate AnnounceDay { get; set; }
        /// <summary>
        /// コメント
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 操作タイプ
        /// </summary>
        public SyncOperationType OperationType { get; set; }
        /// <summary>
        /// 方向タイプ
        /// </summary>
        public AutoIntegrationDirectionType DirectionType { get; set; }
        /// <summary>
        /// 項目名称
        /// </summary>
        public ItemType ItemType { get; set; }
        /// <summary>
        /// 作成（変更）予約措置リスト
        /// </summary>
        public List<BEShainReserve> CreateReserveList { get => m_CreateReserveList; }
        /// <summary>
        /// 削除予約措置リスト
        /// </summary>
        public List<BEShainReserve> EraseReserveList { get => m_EraseReserveList; }

        /// <summary>
        /// When both reserves are given, ItemType and AnnounceDay come from the Jk reserve, while
        /// SourceAnnounceDay keeps the pay reserve's day; with only a Jk reserve, SourceAnnounceDay
        /// stays at its default.
        /// </summary>
        public BESyncContentReserve(SyncReserveState state, BEShainReserve payReserve, BEShainReserve jkReserve, BEPayIntegrationSetting setting)
        {
            State = state;
            DirectionType = AutoIntegrationDirectionType.ToPay;
            if (payReserve != null)
            {
                m_EraseReserveList.Add(payReserve);
                ItemType = payReserve.ItemType;
                SourceAnnounceDay = payReserve.AnnounceDay;
                AnnounceDay = payReserve.AnnounceDay;
            }
            if (jkReserve != null)
            {
                m_CreateReserveList.Add(jkReserve);
                ItemType = jkReserve.ItemType;
                AnnounceDay = jkReserve.AnnounceDay;
                // An Ongoing Jk reserve is changed in place to Relation, with an application time
                // computed from the setting, so the caller's object is modified as well as the
                // entry in the list.
                if (jkReserve.ApplicationType == ApplicationType.Ongoing)
                {
                    jkReserve.ApplicationType = ApplicationType.Relation;
                    jkReserve.ApplicationTime = (int)JkAutoIntegrationCalcTool.CalcApplicationTime(jkReserve, setting);
                }
            }
            switch (State)
            {
                // The create entry is rebuilt from a clone of the pay reserve that takes the
                // AnnounceDay chosen above. This clone replaces the Jk reserve added earlier,
                // while the pay reserve stays in the erase list.
                case SyncReserveState.EmptyDate:
                    OperationType = SyncOperationType.Modify;
                    var o = payReserve.Clone();
                    o.AnnounceDay = AnnounceDay;
                    m_CreateReserveList.Clear();
                    m_CreateReserveList.Add(o);
                    break;
                case SyncReserveState.NotSync:
                    OperationType = SyncOperationType.Modify;
                    break;
                // Only the Jk reserve remains, to be created.
                case SyncReserveState.UnknownPay:
                    m_EraseReserveList.Clear();
                    OperationType = SyncOperationType.Create;
                    break;
                // Both states keep only the pay reserve, to be erased.
                case SyncReserveState.UselessPay:
                case SyncReserveState.UnknownJk:
                    OperationType = SyncOperationType.Erase;
                    m_CreateReserveList.Clear();
                    break;
                // Any other state clears both lists, so no reserve work follows.
                default:
                    OperationType = SyncOperationType.None;
                    m_CreateReserveList.Clear();
                    m_EraseReserveList.Clear();
                    break;
            }
        }

        /// <summary>
        /// フィールドをクローンし、新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>クローンされたデータ</returns>
        public object Clone() => MemberwiseClone();
    }
}
