using TORMETO.BaseFramework;
using TORMETO.UITools;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    /// <summary>
    /// リストアイテムとのデータ受け渡しクラス
    /// </summary>
    public class StaffConnectionListDialogListItemBumonCode : ListItem<StaffConnectionListDialogRowData>
    {
        #region 変数
        /// <summary>
        /// DB照合順
        /// </summary>
        private DatabaseCollationType m_Collation;
        #endregion

        /// <summary>
        /// リスト列を定義する。表示されて可変、変更可能とする。
        /// </summary>
        /// <param name="text">ヘッダーテキスト</param>
        /// <param name="width">列幅</param>
        /// <param name="textAlign">配置</param>
        /// <param name="entityItem">エンティティ設定項目</param>
        /// <param name="collation">DB照合順</param>
        public StaffConnectionListDialogListItemBumonCode(string text, int width, HorizontalAlignment textAlign, EntityItem<StaffConnectionListDialogRowData> entityItem, DatabaseCollationType collation)
            : base(text, width, textAlign, entityItem)
        {
            // Each of these classes is one column of the dialog list. OnLoad creates all four with
            // the collation from CallReceiver, and that collation is kept for sorts that pass
            // none.
            this.m_Collation = collation;
        }

        /// <summary>
        /// 列を定義する。
        /// </summary>
        /// <param name="text">ヘッダーテキスト</param>
        /// <param name="width">列幅</param>
        /// <param name="readOnly">編集不可 は true</param>
        /// <param name="visible">表示 は true</param>
        /// <param name="textAlign">配置</param>
        /// <param name="entityItem">エンティティ設定項目</param>
        /// <param name="collation">DB照合順</param>
        public StaffConnectionListDialogListItemBumonCode(string text, int width, bool readOnly, bool visible, HorizontalAlignment textAlign, EntityItem<StaffConnectionListDialogRowData> entityItem, DatabaseCollationType collation)
            : base(text, width, readOnly, visible, textAlign, entityItem)
        {
            // This overload also forwards readOnly and visible to the base. The collation is
            // stored the same way.
            this.m_Collation = collation;
        }

        /// <summary>
        /// 指定エンティティ群を指定順でソートする。
        /// </summary>
        /// <param name="entities">エンティティ群</param>
        /// <param name="ascending">昇順なら true, 降順なら false</param>
        public override void Sort(List<StaffConnectionListDialogRowData> entities, bool ascending)
        {
            // A null list is ignored. The stored collation is used because callers of this
            // overload supply none.
            if (entities == null)
            {
                return;
            }
            this.Sort(entities, ascending, this.m_Collation);
        }

        /// <summary>
        /// 指定エンティティ群をデータベース照合順を指定して、指定順でソートする。
        /// </summary>
        /// <param name="entities">エンティティ群</param>
        /// <param name="ascending">昇順なら true, 降順なら false</param>
        /// <param name="collation">データベース照合順</param>
        public override void Sort(List<StaffConnectionListDialogRowData> entities, bool ascending, DatabaseCollationType collation)
        {
            // This column sorts by BumonOrderId, not by the department code text. Rows within one
            // department follow ShainCode, and both keys follow the ascending flag.
            entities.Sort(new StaffConnectionListDialogBumonCodeComparer(ascending, collation));
        }
    }

    /// <summary>
    /// リストアイテムとのデータ受け渡しクラス
    /// </summary>
    public class StaffConnectionListDialogListItemShainCode : ListItem<StaffConnectionListDialogRowData>
    {
        #region 変数
        /// <summary>
        /// DB照合順
        /// </summary>
        private DatabaseCollationType m_Collation;
        #endregion

        /// <summary>
        /// リスト列を定義する。表示されて可変、変更可能とする。
        /// </summary>
        /// <param name="text">ヘッダーテキスト</param>
        /// <param name="width">列幅</param>
        /// <param name="textAlign">配置</param>
        /// <param name="entityItem">エンティティ設定項目</param>
        /// <param name="collation">DB照合順</param>
        public StaffConnectionListDialogListItemShainCode(string text, int width, HorizontalAlignment textAlign, EntityItem<StaffConnectionListDialogRowData> entityItem, DatabaseCollationType collation)
            : base(text, width, textAlign, entityItem)
        {
            // The collation is kept for the two-argument Sort and applies to the ShainCode string
            // comparison.
            this.m_Collation = collation;
        }

        /// <summary>
        /// 列を定義する。
        /// </summary>
        /// <param name="text">ヘッダーテキスト</param>
        /// <param name="width">列幅</param>
        /// <param name="readOnly">編集不可 は true</param>
        /// <param name="visible">表示 は true</param>
        /// <param name="textAlign">配置</param>
        /// <param name="entityItem">エンティティ設定項目</param>
        /// <param name="collation">DB照合順</param>
        public StaffConnectionListDialogListItemShainCode(string text, int width, bool readOnly, bool visible, HorizontalAlignment textAlign, EntityItem<StaffConnectionListDialogRowData> entityItem, DatabaseCollationType collation)
            : base(text, width, readOnly, visible, textAlign, entityItem)
        {
            this.m_Collation = collation;
        }

        /// <summary>
        /// 指定エンティティ群を指定順でソートする。
        /// </summary>
        /// <param name="entities">エンティティ群</param>
        /// <param name="ascending">昇順なら true, 降順なら false</param>
        public override void Sort(List<StaffConnectionListDialogRowData> entities, bool ascending)
        {
            // A null list is ignored, and the collation given to the constructor is used.
            if (entities == null)
            {
                return;
            }
            this.Sort(entities, ascending, this.m_Collation);
        }

        /// <summary>
        /// 指定エンティティ群をデータベース照合順を指定して、指定順でソートする。
        /// </summary>
        /// <param name="entities">エンティティ群</param>
        /// <param name="ascending">昇順なら true, 降順なら false</param>
        /// <param name="collation">データベース照合順</param>
        public override void Sort(List<StaffConnectionListDialogRowData> entities, bool ascending, DatabaseCollationType collation)
        {
            // Only ShainCode is compared. List.Sort is not stable, so rows with equal codes have
            // no fixed relative order after sorting.
            entities.Sort(new StaffConnectionListDialogShainCodeComparer(ascending, collation));
        }
    }

    /// <summary>
    /// リストアイテムとのデータ受け渡しクラス
    /// </summary>
    public class StaffConnectionListDialogListItemShainName : ListItem<StaffConnectionListDialogRowData>
    {
        #region 変数
        /// <summary>
        /// DB照合順
        /// </summary>
        private DatabaseCollationType m_Collation;
        #endregion

        /// <summary>
        /// リスト列を定義する。表示されて可変、変更可能とする。
        /// </summary>
        /// <param name="text">ヘッダーテキスト</param>
        /// <param name="width">列幅</param>
        /// <param name="textAlign">配置</param>
        /// <param name="entityItem">エンティティ設定項目</param>
        /// <param name="collation">DB照合順</param>
        public StaffConnectionListDialogListItemShainName(string text, int width, HorizontalAlignment textAlign, EntityItem<StaffConnectionListDialogRowData> entityItem, DatabaseCollationType collation)
            : base(text, width, textAlign, entityItem)
        {
            // The collation is kept for the two-argument Sort and applies to both the name and the
            // ShainCode tie-break.
            this.m_Collation = collation;
        }

        /// <summary>
        /// 列を定義する。
        /// </summary>
        /// <param name="text">ヘッダーテキスト</param>
        /// <param name="width">列幅</param>
        /// <param name="readOnly">編集不可 は true</param>
        /// <param name="visible">表示 は true</param>
        /// <param name="textAlign">配置</param>
        /// <param name="entityItem">エンティティ設定項目</param>
        /// <param name="collation">DB照合順</param>
        public StaffConnectionListDialogListItemShainName(string text, int width, bool readOnly, bool visible, HorizontalAlignment textAlign, EntityItem<StaffConnectionListDialogRowData> entityItem, DatabaseCollationType collation)
            : base(text, width, readOnly, visible, textAlign, entityItem)
        {
            this.m_Collation = collation;
        }

        /// <summary>
        /// 指定エンティティ群を指定順でソートする。
        /// </summary>
        /// <param name="entities">エンティティ群</param>
        /// <param name="ascending">昇順なら true, 降順なら false</param>
        public override void Sort(List<StaffConnectionListDialogRowData> entities, bool ascending)
        {
            if (entities == null)
            {
                return;
            }
            this.Sort(entities, ascending, this.m_Collation);
        }

        /// <summary>
        /// 指定エンティティ群をデータベース照合順を指定して、指定順でソートする。
        /// </summary>
        /// <param name="entities">エンティティ群</param>
        /// <param name="ascending">昇順なら true, 降順なら false</param>
        /// <param name="collation">データベース照合順</param>
        public override void Sort(List<StaffConnectionListDialogRowData> entities, bool ascending, DatabaseCollationType collation)
        {
            // Equal names fall back to the department comparer, which orders by BumonOrderId and
            // then ShainCode. Both comparers share the ascending flag, so a descending sort also
            // reverses the tie-break.
            entities.Sort(new MultiComparer<StaffConnectionListDialogRowData>(new StaffConnectionListDialogShainNameComparer(ascending, collation), new StaffConnectionListDialogBumonCodeComparer(ascending, collation)));
        }
    }

    /// <summary>
    /// リストアイテムとのデータ受け渡しクラス
    /// </summary>
    public class StaffConnectionListDialogListItemShainKana : ListItem<StaffConnectionListDialogRowData>
    {
        #region 変数
        /// <summary>
        /// DB照合順
        /// </summary>
        private DatabaseCollationType m_Collation;
        #endregion

        /// <summary>
        /// リスト列を定義する。表示されて可変、変更可能とする。
        /// </summary>
        /// <param name="text">ヘッダーテキスト</param>
        /// <param name="width">列幅</param>
        /// <param name="textAlign">配置</param>
        /// <param name="entityItem">エンティティ設定項目</param>
        /// <param name="collation">DB照合順</param>
        public StaffConnectionListDialogListItemShainKana(string text, int width, HorizontalAlignment textAlign, EntityItem<StaffConnectionListDialogRowData> entityItem, DatabaseCollationType collation)
            : base(text, width, textAlign, entityItem)
        {
            // The collation is kept for the two-argument Sort and applies to both the kana and the
            // ShainCode tie-break.
            this.m_Collation = collation;
        }

        /// <summary>
        /// 列を定義する。
        /// </summary>
        /// <param name="text">ヘッダーテキスト</param>
        /// <param name="width">列幅</param>
        /// <param name="readOnly">編集不可 は true</param>
        /// <param name="visible">表示 は true</param>
        /// <param name="textAlign">配置</param>
        /// <param name="entityItem">エンティティ設定項目</param>
        /// <param name="collation">DB照合順</param>
        public StaffConnectionListDialogListItemShainKana(string text, int width, bool readOnly, bool visible, HorizontalAlignment textAlign, EntityItem<StaffConnectionListDialogRowData> entityItem, DatabaseCollationType collation)
            : base(text, width, readOnly, visible, textAlign, entityItem)
        {
            this.m_Collation = collation;
        }

        /// <summary>
        /// 指定エンティティ群を指定順でソートする。
        /// </summary>
        /// <param name="entities">エンティティ群</param>
        /// <param name="ascending">昇順なら true, 降順なら false</param>
        public override void Sort(List<StaffConnectionListDialogRowData> entities, bool ascending)
        {
            if (entities == null)
            {
                return;
            }
            this.Sort(entities, ascending, this.m_Collation);
        }

        /// <summary>
        /// 指定エンティティ群をデータベース照合順を指定して、指定順でソートする。
        /// </summary>
        /// <param name="entities">エンティティ群</param>
        /// <param name="ascending">昇順なら true, 降順なら false</param>
        /// <param name="collation">データベース照合順</param>
        public override void Sort(List<StaffConnectionListDialogRowData> entities, bool ascending, DatabaseCollationType collation)
        {
            // This uses the same tie-break as the name column. Equal kana go by BumonOrderId, then
            // ShainCode, in the same direction as the kana.
            entities.Sort(new MultiComparer<StaffConnectionListDialogRowData>(new StaffConnectionListDialogShainKanaComparer(ascending, collation), new StaffConnectionListDialogBumonCodeComparer(ascending, collation)));
        }
    }
}
