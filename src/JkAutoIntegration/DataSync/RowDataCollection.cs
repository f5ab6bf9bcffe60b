/*
 * Holds the rows of a sync table so that all rows sharing one (PayEntityId, JkEntityId) pair sit
 * next to each other. Callers can then find a row's group and the key rows before and after it.
 * The constructor groups the incoming rows by that pair and orders the groups with a comparer that
 * reads each group's IKey row. It then flattens the groups back into RowList, and every later
 * index lookup works on that sorted list. Subclasses can supply their own comparer through the
 * protected constructor.
 */
using TORMETO.BaseFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 対象行のコレクションを提供します。
    /// </summary>
    internal class RowDataCollection
    {
        public List<IRowData> RowList { get; }
        public int DataRowCount => RowList.Count;

        /// <summary>
        /// Orders row groups by the sort key of each group's IKey row: PaySortKey when it is
        /// non-empty, otherwise JkSortKey. A group without a key row sorts with an empty key, and a
        /// group with two IKey rows makes SingleOrDefault throw.
        /// </summary>
        protected class RowDataComparer : IComparer<IGrouping<Tuple<string, string>, IRowData>>
        {
            protected DatabaseCollationType Collation { get; }

            public RowDataComparer()
            {
                // Both derived comparers also read this collation.
                Collation = DatabaseCollationType.BI_JapaneseCiAs;
            }

            public virtual int Compare(IGrouping<Tuple<string, string>, IRowData> x, IGrouping<Tuple<string, string>, IRowData> y)
            {
                var xKeyRow = x.SingleOrDefault(target => target is IKey) as IKey;
                var yKeyRow = y.SingleOrDefault(target => target is IKey) as IKey;

                var xSortKey = string.Empty;
                if (xKeyRow != null)
                    xSortKey = !string.IsNullOrEmpty(xKeyRow.PaySortKey) ? xKeyRow.PaySortKey : xKeyRow.JkSortKey;

                var ySortKey = string.Empty;
                if (yKeyRow != null)
                    ySortKey = !string.IsNullOrEmpty(yKeyRow.PaySortKey) ? yKeyRow.PaySortKey : yKeyRow.JkSortKey;

                return StringTool.Compare(xSortKey ?? string.Empty, ySortKey ?? string.Empty, Collation);
            }
        }

        /// <summary>
        /// 行データ配列を取得します。
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public List<IRowData> GetRowDataList(int rowIndex)
        {
            var row = RowList[rowIndex];
            var key = Tuple.Create(row.PayEntityId, row.JkEntityId);
            // Returns every row of the given row's group, including the row itself, in RowList
            // order. Tuple equality treats two null ids as equal, so rows with a null id on the
            // same side still match.
            return RowList.FindAll(
                row2 => key.Equals(Tuple.Create(row2?.PayEntityId, row2?.JkEntityId)));
        }

        /// <summary>
        /// キー行のインデックスを取得します。
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private int GetKeyRowIndex(int rowIndex)
        {
            var row = RowList[rowIndex];
            var key = Tuple.Create(row.PayEntityId, row.JkEntityId);
            // Finds the one IKey row with the same pair. Gives -1 when the group has none and
            // throws when it has more than one.
            var keyRow = RowList
                .Select((target, index) => new { RowData = target, Index = index })
                .Where(target => target.RowData is IKey)
                .SingleOrDefault(target =>
                    key.Equals(Tuple.Create(target.RowData?.PayEntityId, target.RowData?.JkEntityId)));
            return keyRow?.Index ?? -1;
        }

        /// <summary>
        /// 直前のキー行のインデックスを取得します。
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public int GetPreviousKeyRowIndex(int rowIndex)
        {
            var keyRow = RowList
                .Select((target, index) => new { RowData = target, Index = index })
                .Where(target => target.RowData is IKey);

            var currentKeyRowIndex = GetKeyRowIndex(rowIndex);

            // Example: with key rows at 0, 3 and 5, and rowIndex 4 in the group keyed at 3, this
            // returns 0. If the row's group has no key row, the current index is -1, nothing lies
            // before it, and -1 is returned.
            var row = keyRow.LastOrDefault(target => target.Index < currentKeyRowIndex);
            return row?.Index ?? -1;
        }

        /// <summary>
        /// 直後のキー行のインデックスを取得します。
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        public int GetNextKeyRowIndex(int rowIndex)
        {
            var keyRow = RowList
                .Select((target, index) => new { RowData = target, Index = index })
                .Where(target => target.RowData is IKey);

            var currentKeyRowIndex = GetKeyRowIndex(rowIndex);

            // With key rows at 0, 3 and 5 and rowIndex 4, this returns 5. When the row's group has
            // no key row (-1), the first key row in the list is returned.
            var row = keyRow.FirstOrDefault(target => target.Index > currentKeyRowIndex);
            return row?.Index ?? -1;
        }

        public RowDataCollection(List<IRowData> rowList)
            : this(rowList, new RowDataComparer())
        {
        }

        protected RowDataCollection(List<IRowData> rowList, RowDataComparer comparer)
        {
            RowList = SortRow(rowList, comparer);
        }

        private  List<IRowData> SortRow(List<IRowData> rowList, RowDataComparer comparer)
        {
            // ToLookup keeps groups in order of first appearance and OrderBy is stable, so
            // equal-keyed groups and the rows within each group keep their input order.
            return rowList.ToLookup(row => Tuple.Create(row.PayEntityId, row.JkEntityId))
                          .OrderBy(group => group, comparer)
                          .SelectMany(rows => rows)
                          .ToList();
        }
    }
}
