/*
 * Comparers that order employee connection rows when a list column is sorted. Each receives a
 * direction and a database collation. CompareCore gives the plain comparison, and the
 * OrderedComparer base applies the direction. String keys go through StringTool.Compare with the
 * stored collation. The name and kana columns pair their comparer with the department comparer in
 * a MultiComparer, so equal names fall back to department order and then to employee code.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    #region OrderedComparer
    /// <summary>
    /// 部署の順序に並べられて二重コードがなく並び替える。
    /// </summary>
    public class StaffConnectionListDialogBumonCodeComparer : OrderedComparer<StaffConnectionListDialogRowData>
    {

        #region プロパティ

        /// <summary>
        /// DB照合順
        /// </summary>
        private DatabaseCollationType m_Collation;
        #endregion

        /// <summary>
        /// 初期化する。
        /// </summary>
        public StaffConnectionListDialogBumonCodeComparer(bool ascending, DatabaseCollationType collation)
            : base(ascending)
        {
            // Stored per instance so every comparison in one sort uses the collation passed in.
            this.m_Collation = collation;
        }

        /// <summary>
        /// 純粋な比較を行う。ソート順序、互換ソートは考慮しない。
        /// </summary>
        protected override int CompareCore(StaffConnectionListDialogRowData x, StaffConnectionListDialogRowData y)
        {
            // Department order id comes first. With order ids 3 and 5 the result is -2, so the row
            // in department 3 comes first before the base applies the direction.
            int ret = x.BumonOrderId - y.BumonOrderId;
            if (ret == 0)
            {
                // Only rows in the same department are compared by employee code.
                ret = StringTool.Compare(x.ShainCode, y.ShainCode, m_Collation);
            }
            return ret;
        }
    }

    /// <summary>
    /// 社員コードの順序に並べられて二重コードがなく並び替える。
    /// </summary>
    public class StaffConnectionListDialogShainCodeComparer : OrderedComparer<StaffConnectionListDialogRowData>
    {

        #region プロパティ

        /// <summary>
        /// DB照合順
        /// </summary>
        private DatabaseCollationType m_Collation;
        #endregion

        /// <summary>
        /// 初期化する。
        /// </summary>
        public StaffConnectionListDialogShainCodeComparer(bool ascending, DatabaseCollationType collation)
            : base(ascending)
        {
            this.m_Collation = collation;
        }

        /// <summary>
        /// 純粋な比較を行う。ソート順序、互換ソートは考慮しない。
        /// </summary>
        protected override int CompareCore(StaffConnectionListDialogRowData x, StaffConnectionListDialogRowData y)
        {
            // There is no second key: rows with equal codes compare as 0, and List.Sort is
            // unstable, so their relative order may change between sorts.
            return StringTool.Compare(x.ShainCode, y.ShainCode, m_Collation);
        }
    }

    /// <summary>
    /// 社員氏名の順序に並べられて二重コードがなく並び替える。
    /// </summary>
    public class StaffConnectionListDialogShainNameComparer : OrderedComparer<StaffConnectionListDialogRowData>
    {

        #region プロパティ

        /// <summary>
        /// DB照合順
        /// </summary>
        private DatabaseCollationType m_Collation;
        #endregion

        /// <summary>
        /// 初期化する。
        /// </summary>
        public StaffConnectionListDialogShainNameComparer(bool ascending, DatabaseCollationType collation)
            : base(ascending)
        {
            this.m_Collation = collation;
        }

        /// <summary>
        /// 純粋な比較を行う。ソート順序、互換ソートは考慮しない。
        /// </summary>
        protected override int CompareCore(StaffConnectionListDialogRowData x, StaffConnectionListDialogRowData y)
        {
            // Equal names return 0, which lets the name column's MultiComparer move on to the
            // department comparer.
            return StringTool.Compare(x.ShainName, y.ShainName, m_Collation);
        }
    }

    /// <summary>
    /// 社員氏名フリガナの順序に並べられて二重コードがなく並び替える。
    /// </summary>
    public class StaffConnectionListDialogShainKanaComparer : OrderedComparer<StaffConnectionListDialogRowData>
    {

        #region プロパティ

        /// <summary>
        /// DB照合順
        /// </summary>
        private DatabaseCollationType m_Collation;
        #endregion

        /// <summary>
        /// 初期化する。
        /// </summary>
        public StaffConnectionListDialogShainKanaComparer(bool ascending, DatabaseCollationType collation)
            : base(ascending)
        {
            this.m_Collation = collation;
        }

        /// <summary>
        /// 純粋な比較を行う。ソート順序、互換ソートは考慮しない。
        /// </summary>
        protected override int CompareCore(StaffConnectionListDialogRowData x, StaffConnectionListDialogRowData y)
        {
            // Equal kana return 0 and fall through to the department comparer in the kana column's
            // MultiComparer.
            return StringTool.Compare(x.ShainKana, y.ShainKana, m_Collation);
        }
    }
    #endregion
}
