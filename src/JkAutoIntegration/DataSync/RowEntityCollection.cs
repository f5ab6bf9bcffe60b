/*
 * Ties each group of sorted rows to one business entity and writes the user's row choices back
 * onto it. The abstract base maps entities by a pair of string keys that subclasses derive, and
 * this pair matches the (PayEntityId, JkEntityId) pair on the rows. The indexer and the Retrieve
 * methods find a group's entity through that map and pass it, with the group's rows, to the
 * subclass's RetrieveValues, which copies the chosen operation and direction onto it. Subclasses
 * differ in key building, row ordering and which part of the entity they update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// エンティティと行データの関係を提供する抽象コレクションクラスです。
    /// </summary>
    internal abstract class RowEntityCollection<T> : RowDataCollection where T : class
    {
        /// <summary>
        /// Entities keyed by (GetPayMasterKey, GetJkMasterKey). The map is filled after the base
        /// constructor has sorted the rows.
        /// </summary>
        private readonly Dictionary<Tuple<string, string>, T> m_EntityDict;

        /// <summary>
        /// エンティティを取得します。
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public T this[int rowIndex]
        {
            get
            {
                var row = RowList[rowIndex];
                // Returns null when no entity matches the row's pair. Otherwise the entity goes
                // through RetrieveValues, which in the overrides here updates and returns the
                // stored instance itself, so each read writes the group's current choices onto it.
                return m_EntityDict.TryGetValue(Tuple.Create(row?.PayEntityId, row?.JkEntityId), out var entity) ? RetrieveValues(entity, GetRowDataList(rowIndex)) : null;
            }
        }

        /// <summary>
        /// 給与支給エンティティのユニークキーを取得します。
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        protected abstract string GetPayMasterKey(T entity);

        /// <summary>
        /// 人給支給エンティティのユニークキーを取得します。
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        protected abstract string GetJkMasterKey(T entity);

        /// <summary>
        /// エンティティに選択状態や行データの情報をマージします。
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="rowDataList"></param>
        /// <returns></returns>
        protected abstract T RetrieveValues(T entity, List<IRowData> rowDataList);

        public RowEntityCollection(List<T> entityList, List<IRowData> rowList)
            : this(entityList, rowList, new RowDataComparer())
        {
        }

        protected RowEntityCollection(List<T> entityList, List<IRowData> rowList, RowDataComparer comparer) : base(rowList, comparer)
        {
            // ToDictionary throws when two entities produce the same key pair. A side with no
            // entity gives a null key part, which matches rows whose id on that side is null. The
            // key methods run here, inside the base constructor, before any subclass constructor
            // body.
            m_EntityDict = entityList.ToDictionary(entity => Tuple.Create(GetPayMasterKey(entity), GetJkMasterKey(entity)));
        }

        /// <summary>
        /// リストからエンティティを抽出・選択状態・行データ情報を最新化し、配列を取得します。
        /// </summary>
        /// <returns></returns>
        public List<T> RetrieveSelectedItems()
        {
            // Regroups the rows by pair in RowList order and keeps a group when its ISyncUnit row
            // is Checked or when it has none. More than one ISyncUnit row in a group throws.
            return RowList.ToLookup(row => Tuple.Create(row.PayEntityId, row.JkEntityId))
                          .Where(group =>
                          {
                              var keyRow = group.SingleOrDefault(row => row is ISyncUnit);
                              return keyRow == null || ((ISyncUnit)keyRow).Checked;
                          })
                          .Select(group =>
                          {
                              var row = group.First();
                              // Groups with no matching entity yield null and are filtered out by
                              // the next step.
                              return m_EntityDict.TryGetValue(Tuple.Create(row?.PayEntityId, row?.JkEntityId), out var entity) ? RetrieveValues(entity, group.ToList()) : null;
                          })
                          .Where(entity => entity != null)
                          .ToList();
        }

        /// <summary>
        /// エンティティを抽出・選択状態・行データ情報を最新化し、配列を取得します。
        /// </summary>
        /// <returns></returns>
        public List<T> RetrieveAllItems()
        {
            // Works like RetrieveSelectedItems without the Checked filter: every group that has an
            // entity is returned, in row order.
            return RowList.ToLookup(row => Tuple.Create(row.PayEntityId, row.JkEntityId))
                          .Select(rows =>
                          {
                              var row = rows.First();
                              return m_EntityDict.TryGetValue(Tuple.Create(row?.PayEntityId, row?.JkEntityId), out var entity) ? RetrieveValues(entity, rows.ToList()) : null;
                          })
                          .Where(entity => entity != null)
                          .ToList();
        }

        /// <summary>
        /// エンティティが持つ行インデックスを取得します。
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int FindRowIndex(T entity)
        {
            // String == compares ordinally. Because a pair's rows are adjacent after sorting, this
            // gives the group's first row, or -1 when nothing matches.
            return RowList.FindIndex(target => target.PayEntityId == GetPayMasterKey(entity) && target.JkEntityId == GetJkMasterKey(entity));
        }
    }

    /// <summary>
    /// T給与マスター、J人給マスターを保持するリスト型クラスです。
    /// </summary>
    /// <typeparam name="TPay">給与支給エンティティ型</typeparam>
    /// <typeparam name="TJk">人給支給エンティティ型</typeparam>
    internal class RowSyncInfoCollection<TPay, TJk> : RowEntityCollection<BESyncInfo<TPay, TJk>> where TPay : class, IMasterIntId where TJk : class, IMasterIntId
    {
        /// <summary>
        /// データ項目が保持する給与支給IDと人給支給IDをキーとしてデータ項目を保持した辞書
        /// </summary>
        private readonly Dictionary<Tuple<string, string>, List<int>> m_RowIndexDict;

        /// <summary>
        /// Builds the pair-to-index map from the already sorted RowList, so each list holds the
        /// ascending indexes of one group. It must run after the base constructor, which does the
        /// sorting.
        /// </summary>
        public RowSyncInfoCollection(List<BESyncInfo<TPay, TJk>> entityList, List<IRowData> rowList) : base(entityList, rowList)
        {
            m_RowIndexDict = new Dictionary<Tuple<string, string>, List<int>>();
            for (var index = 0; index < RowList.Count; index++)
            {
                var row = RowList[index];
                var key = Tuple.Create(row.PayEntityId, row.JkEntityId);
                if (m_RowIndexDict.ContainsKey(key))
                {
                    m_RowIndexDict[key].Add(index);
                    continue;
                }
                m_RowIndexDict[key] = new List<int> { index };
            }
        }

        /// <summary>
        /// A missing pay-side entity gives a null key, equal to the null PayEntityId of rows that
        /// have no pay side.
        /// </summary>
        protected override string GetPayMasterKey(BESyncInfo<TPay, TJk> entity)
        {
            return entity.PayEntity?.Id.ToString();
        }

        protected override string GetJkMasterKey(BESyncInfo<TPay, TJk> entity)
        {
            // Same rule for the Jk side: no JkEntity gives a null key.
            return entity.JkEntity?.Id.ToString();
        }

        protected override BESyncInfo<TPay, TJk> RetrieveValues(BESyncInfo<TPay, TJk> entity, List<IRowData> rowDataList)
        {
            rowDataList.ForEach(rowData =>
            {
                if (!(rowData is ISyncInfo syncInfoRow))
                    return;
                // Only ISyncInfo rows are applied. Each writes its operation and direction into
                // the unsynced content entry for its own MasterType, so one entity can collect
                // values from several master types.
                var syncContent = entity.UnsyncContentDict[syncInfoRow.MasterType];
                syncContent.OperationType = syncInfoRow.ReflectOperation.OperationType;
                syncContent.DirectionType = syncInfoRow.ReflectOperation.DirectionType;
            });
            return entity;
        }

        /// <summary>
        /// 引数で渡された給与支給IDと人給支給IDに対応する行インデックスを返します。対応する行が存在しない場合は-1を返します。
        /// </summary>
        /// <param name="payId"></param>
        /// <param name="jkId"></param>
        /// <returns></returns>
        public int FindRowIndex(int? payId, int? jkId)
        {
            // Converts the ids with ToString, keeping null as null, to rebuild the string pair the
            // rows carry. For example, payId 12 and jkId null look up ("12", null) and return the
            // first row index of that group.
            var payKey = payId?.ToString();
            var jkKey = jkId?.ToString();
            if (m_RowIndexDict.TryGetValue(Tuple.Create(payKey, jkKey), out var index))
                return index == null || index.Count() <= 0 ? -1 : index.First();
            return -1;
        }
    }

    /// <summary>
    /// 給与明細マスター・給与明細の同期支給情報を保持するリスト型クラスです。
    /// </summary>
    internal class RowStaffPayEntityCollection : RowEntityCollection<BESyncContentStaffPay>
    {
        /// <summary>
        /// Orders staff-pay entities by start-date text: the pay-side key when it is non-empty,
        /// otherwise the Jk-side key, compared with the inherited collation.
        /// </summary>
        private class RowStaffPayComparer : RowDataComparer
        {
            public override int Compare(IGrouping<Tuple<string, string>, IRowData> x, IGrouping<Tuple<string, string>, IRowData> y)
            {
                var xKeyRow = x.SingleOrDefault(target => target is IKey) as IKey;
                var yKeyRow = y.SingleOrDefault(target => target is IKey) as IKey;

                return CompareCore(xKeyRow.PaySortKey, xKeyRow.JkSortKey, yKeyRow.PaySortKey, yKeyRow.JkSortKey);
            }

            private int CompareCore(string xPaySortKey, string xJkSortKey, string yPaySortKey, string yJkSortKey)
            {
                var xSortKey = !string.IsNullOrEmpty(xPaySortKey) ? xPaySortKey : xJkSortKey;
                var ySortKey = !string.IsNullOrEmpty(yPaySortKey) ? yPaySortKey : yJkSortKey;
                return StringTool.Compare(xSortKey ?? string.Empty, ySortKey ?? string.Empty, Collation);
            }

            public int CompareByEntity(BESyncContentStaffPay x, BESyncContentStaffPay y)
            {
                // Computes the sort keys straight from the entities' start dates, so entity lists
                // can be ordered without any rows.
                return CompareCore(GetPaySortKey(x.PayEntity), GetJkSortKey(x.JkEntity), GetPaySortKey(y.PayEntity), GetJkSortKey(y.JkEntity));
            }
        }

        public RowStaffPayEntityCollection(List<BESyncContentStaffPay> entityList, List<IRowData> rowList) : base(entityList, rowList)
        {
        }

        protected override string GetPayMasterKey(BESyncContentStaffPay entity)
        {
            // The pay side is keyed by UniqueId and the Jk side by LineDistinctionNumber, so rows
            // for this collection must carry these values as their ids.
            return entity.PayEntity?.UniqueId.ToString();
        }

        protected override string GetJkMasterKey(BESyncContentStaffPay entity)
        {
            return entity.JkEntity?.LineDistinctionNumber.ToString();
        }

        protected override BESyncContentStaffPay RetrieveValues(BESyncContentStaffPay entity, List<IRowData> rowDataList)
        {
            // Single requires exactly one ISyncInfo row in the group and throws otherwise. Its
            // operation and direction are written directly onto the entity.
            var syncInfoRow = (ISyncInfo)rowDataList.Single(target => target is ISyncInfo);
            entity.OperationType = syncInfoRow.ReflectOperation.OperationType;
            entity.DirectionType = syncInfoRow.ReflectOperation.DirectionType;
            return entity;
        }

        /// <summary>
        /// 給与支給並び替えキーを返します。
        /// </summary>
        /// <param name="shainKingakuK"></param>
        /// <returns></returns>
        public static string GetPaySortKey(BEShainKingakuK shainKingakuK)
        {
            // Null when there is no pay entity, which makes CompareCore fall back to the Jk key.
            return shainKingakuK == null ? null : shainKingakuK.StartDate.ToDisplayString(KoyomiMode.Seireki, IntDateDisplayStyle.YMDSlash3);
        }

        /// <summary>
        /// 人給支給並び替えキーを返します。
        /// </summary>
        /// <param name="staffPay"></param>
        /// <returns></returns>
        public static string GetJkSortKey(BEJPStaffPay staffPay)
        {
            return staffPay == null ? null : staffPay.StartDate.ToDisplayString(KoyomiMode.Seireki, IntDateDisplayStyle.YMDSlash3);
        }

        /// <summary>
        /// エンティティを指定して並び替えを行います。
        /// </summary>
        /// <param name="entityList"></param>
        public static void SortByEntity(List<BESyncContentStaffPay> entityList)
        {
            // Sorts the list in place. List.Sort is not stable, so entities with equal keys may
            // change their relative order.
            entityList.Sort((BESyncContentStaffPay x, BESyncContentStaffPay y) => new RowStaffPayComparer().CompareByEntity(x, y));
        }
    }

    /// <summary>
    /// 家族扶養マスターまたは家族・扶養の同期支給情報を保持するリスト型クラスです。
    /// </summary>
    internal class RowFamilyEntityCollection : RowEntityCollection<BESyncContentStaffFamily>
    {
        private class RowDataPriorityPayComparer : RowDataComparer
        {
            public override int Compare(IGrouping<Tuple<string, string>, IRowData> x, IGrouping<Tuple<string, string>, IRowData> y)
            {
                var xKeyRow = x.SingleOrDefault(target => target is IKey) as IKey;
                var yKeyRow = y.SingleOrDefault(target => target is IKey) as IKey;

                // Null-conditional access lets a group without a key row compare with null keys.
                return CompareCore(() => xKeyRow?.PaySortKey, () => xKeyRow?.JkSortKey, () => yKeyRow?.PaySortKey, () => yKeyRow?.JkSortKey);
            }

            /// <summary>
            /// Keys arrive as delegates, so the Jk keys are read only when the pay keys tie.
            /// </summary>
            private int CompareCore(Func<string> getXPayKey, Func<string> getXJkKey, Func<string> getYPayKey, Func<string> getYJkKey)
            {
                var xPayKey = getXPayKey.Invoke();
                var yPayKey = getYPayKey.Invoke();

                // 列にNullが入っている場合は、行の表示を行頭へソートする
                if (new[] { xPayKey, yPayKey }.Count(key => string.IsNullOrEmpty(key)) == 1)
                    return -1 * StringTool.Compare(xPayKey, yPayKey, Collation);

                var result = StringTool.Compare(xPayKey, yPayKey, Collation);
                if (result != 0)
                    return result;

                // 給与のキーが同じ場合は人給のキーでソートする
                var xJkKey = getXJkKey.Invoke();
                var yJkKey = getYJkKey.Invoke();
                result = StringTool.Compare(xJkKey, yJkKey, Collation);
                return result;
            }

            public int CompareByEntity(BESyncContentStaffFamily x, BESyncContentStaffFamily y)
            {
                return CompareCore(() => GetPaySortKay(x.PayEntity), () => GetJkSortKay(x.JkEntity), () => GetPaySortKay(y.PayEntity), () => GetJkSortKay(y.JkEntity));
            }
        }

        public RowFamilyEntityCollection(List<BESyncContentStaffFamily> entityList, List<IRowData> rowList)
            : base(entityList, rowList, new RowDataPriorityPayComparer())
        {
        }

        protected override string GetPayMasterKey(BESyncContentStaffFamily entity)
        {
            // The pay side is keyed by FuyouNo, the same value GetPaySortKay uses for ordering.
            return entity.PayEntity?.FuyouNo.ToString();
        }

        protected override string GetJkMasterKey(BESyncContentStaffFamily entity)
        {
            return entity.JkEntity?.LineDistinctionNumber.ToString();
        }

        protected override BESyncContentStaffFamily RetrieveValues(BESyncContentStaffFamily entity, List<IRowData> rowDataList)
        {
            // As in the staff-pay collection, the group must hold exactly one ISyncInfo row.
            var syncInfoRow = (ISyncInfo)rowDataList.Single(target => target is ISyncInfo);
            entity.OperationType = syncInfoRow.ReflectOperation.OperationType;
            entity.DirectionType = syncInfoRow.ReflectOperation.DirectionType;
            return entity;
        }

        /// <summary>
        /// 給与支給並び替えキーを返します。
        /// </summary>
        /// <param name="fuyou"></param>
        /// <returns></returns>
        public static string GetPaySortKay(BEShainFuyou fuyou)
        {
            return fuyou == null ? null : fuyou.FuyouNo.ToString();
        }

        /// <summary>
        /// 人給支給並び替えキーを返します。
        /// </summary>
        /// <param name="family"></param>
        /// <returns></returns>
        public static string GetJkSortKay(BEJPStaffFamily family)
        {
            if (family == null) return string.Empty;
            // A spouse (Spouse == 1) gets "0" as its key, otherwise LineDistinctionNumber is used.
            // A missing family gives an empty string, while the pay key gives null in that case.
            return family.Spouse == 1 ? 0.ToString() : family.LineDistinctionNumber.ToString();
        }

        /// <summary>
        /// エンティティを指定して並び替えを行います。
        /// </summary>
        /// <param name="entityList"></param>
        public static void SortByEntity(List<BESyncContentStaffFamily> entityList)
        {
            // Sorts in place with an unstable sort and a fresh comparer per comparison.
            entityList.Sort((BESyncContentStaffFamily x, BESyncContentStaffFamily y) => new RowDataPriorityPayComparer().CompareByEntity(x, y));
        }
    }

    /// <summary>
    /// 給与明細マスター、給与明細、社員予備項目マスター、社員予備項目を持つリスト型クラスです。
    /// </summary>
    internal class RowStaffReserveEntityCollection : RowSyncInfoCollection<BEShainInformation, BEJPStaff>
    {
        public RowStaffReserveEntityCollection(List<BESyncInfo<BEShainInformation, BEJPStaff>> entityList, List<IRowData> rowList) : base(entityList, rowList)
        {
        }

        protected override BESyncInfo<BEShainInformation, BEJPStaff> RetrieveValues(BESyncInfo<BEShainInformation, BEJPStaff> entity, List<IRowData> rowDataList)
        {
            // Replaces the inherited behaviour: only StaffReserveRow rows are applied, each to the
            // reserve content with its SequenceNo inside the entry for its MasterType. A content
            // with that SequenceNo is required, since the found item is written to directly.
            rowDataList.ForEach(rowData =>
            {
                if (!(rowData is StaffReserveRow syncInfoRow))
                    return;
                var reserveContent = entity.UnsyncContentDict[syncInfoRow.MasterType].ReserveContentList.Find(target => target.SequenceNo == syncInfoRow.SequenceNo);
                reserveContent.OperationType = syncInfoRow.ReflectOperation.OperationType;
                reserveContent.DirectionType = syncInfoRow.ReflectOperation.DirectionType;
            });
            return entity;
        }
    }
}
