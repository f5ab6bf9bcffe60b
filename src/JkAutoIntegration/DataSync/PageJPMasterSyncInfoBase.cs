/*
 * Generic base page for masters shown as one key row plus one row for each differing item, built
 * from BESyncInfo entries of a Pay and a Jk entity type. Derived pages supply MasterType and call
 * InitializeTable. SetValues turns the entries into rows, keeps the current checks on calls after
 * the first, and hands the rows and the source list to the typed TableManager, which also answers
 * the selected and all-value queries. GetCode and GetDisplayText are virtual hooks for sort keys
 * and labels, and both default to the entity Id.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 1件のマスターが1行のキー行と差異項目の行で表されるページ（会社・役職・給与体系・部門）の基底です。
    /// </summary>
    /// <typeparam name="TPay">給与側のエンティティの型</typeparam>
    /// <typeparam name="TJk">人事側のエンティティの型</typeparam>
    internal abstract class PageJPMasterSyncInfoBase<TPay, TJk> : PageJPMasterBase
        where TPay : class, IMasterIntId
        where TJk : class, IMasterIntId
    {
        #region プロパティ

        /// <summary>表示するマスターの種類</summary>
        protected abstract JPIntegrationMasterType MasterType { get; }

        /// <summary>表の制御</summary>
        protected new TableManager<BESyncInfo<TPay, TJk>> TableManager
        {
            // The cast retypes the base property; null stays null, but a TableManager of another
            // type assigned through the base would throw InvalidCastException here.
            get { return (TableManager<BESyncInfo<TPay, TJk>>)base.TableManager; }
            set { base.TableManager = value; }
        }

        #endregion
        #region メソッド

        /// <summary>
        /// 表を初期化します。
        /// </summary>
        /// <param name="creators">列の作成オブジェクト</param>
        protected void InitializeTable(JPDataSyncTableTool.IColumnCreator[] creators)
        {
            // This must run before SetValues or either Retrieve method, because they use
            // TableManager without a null check.
            this.TableManager = new TableManager<BESyncInfo<TPay, TJk>>(this.TableMain);
            this.TableManager.InitializeTable(creators);
        }

        /// <summary>
        /// 同期情報を表に設定します。
        /// </summary>
        /// <param name="list">同期情報リスト</param>
        /// <param name="calledOnLoad">初回の呼び出しか</param>
        public void SetValues(List<BESyncInfo<TPay, TJk>> list, bool calledOnLoad)
        {
            // The rows are built before anything else so that SetCurrentChecked can carry the
            // existing checks onto them.
            var rowList = this.ConvertToRowData(list);

            // 初回呼出時以外は表示内容にかかわらずチェック状態を保持する
            if (!calledOnLoad)
            {
                this.TableManager.SetCurrentChecked(rowList);
            }

            // Both the entity list and the rows are passed on, so the table can link each row back
            // to its BESyncInfo for the Retrieve methods.
            this.TableManager.SetValues(new RowSyncInfoCollection<TPay, TJk>(list, rowList));
        }

        /// <summary>
        /// チェック有りの同期情報を返します。
        /// </summary>
        public List<BESyncInfo<TPay, TJk>> RetrieveSelectedValues()
        {
            return this.TableManager.RetrieveSelectedValues();
        }

        /// <summary>
        /// すべての同期情報を返します。
        /// </summary>
        public List<BESyncInfo<TPay, TJk>> RetrieveAllValues()
        {
            return this.TableManager.RetrieveAllValues();
        }

        /// <summary>
        /// 表示用の行に変換します（キー行と、差異のある項目ごとの行）。
        /// </summary>
        /// <param name="list">同期情報リスト</param>
        /// <returns>表示用の行</returns>
        private List<IRowData> ConvertToRowData(List<BESyncInfo<TPay, TJk>> list)
        {
            var rowList = new List<IRowData>();

            list.ForEach(entity =>
            {
                // An entity with no content for this page's MasterType adds no rows; for example,
                // a company page skips an entity that holds only Staff content.
                if (!entity.UnsyncContentDict.TryGetValue(this.MasterType, out var syncContent))
                {
                    return;
                }

                // Either side can be missing, so the IDs are nullable and both the key row and its
                // detail rows carry the same pair.
                var payId = entity.PayEntity?.Id;
                var jkId = entity.JkEntity?.Id;
                // The difference state combines the entity's existence state with this content's
                // update state, and the content's SyncItemFlags is stored as UnsyncItemFlags.
                var keyRow = new MasterKeyRow(this.MasterType, payId, jkId, new DifferenceState(entity.JPExistState, syncContent.JPUpdateState) { UnsyncItemFlags = syncContent.SyncItemFlags })
                {
                    // A missing side gets a null sort key and shows "-", and ItemName takes the
                    // Pay text when Pay exists, otherwise the Jk text.
                    PaySortKey = entity.PayEntity == null ? null : this.GetCode(entity.PayEntity),
                    JkSortKey = entity.JkEntity == null ? null : this.GetCode(entity.JkEntity),
                    ItemName = entity.PayEntity != null ? this.GetDisplayText(entity.PayEntity) : this.GetDisplayText(entity.JkEntity),
                    DisplayTextPay = entity.PayEntity == null ? "-" : this.GetDisplayText(entity.PayEntity),
                    DisplayTextJk = entity.JkEntity == null ? "-" : this.GetDisplayText(entity.JkEntity),
                };
                rowList.Add(keyRow);

                (syncContent.ItemList ?? new List<BESyncItem>()).ForEach(item =>
                {
                    // One detail row is added for each differing item, right after its key row; a
                    // null ItemList yields just the key row.
                    rowList.Add(new MasterDetailRow(payId, jkId)
                    {
                        ItemName = item.Name,
                        DisplayTextPay = item.PayDisplayText,
                        DisplayTextJk = item.JkDisplayText,
                        Alignment = item.Alignment,
                    });
                });
            });

            return rowList;
        }

        /// <summary>給与側のコードを返します。</summary>
        protected virtual string GetCode(TPay entity)
        {
            // By default the code is the Id as a decimal string, so Id 7 gives "7".
            return entity.Id.ToString();
        }

        /// <summary>人事側のコードを返します。</summary>
        protected virtual string GetCode(TJk entity)
        {
            return entity.Id.ToString();
        }

        /// <summary>給与側の表示文字列を返します。</summary>
        protected virtual string GetDisplayText(TPay entity)
        {
            // The display text defaults to the code, so a page that overrides only GetCode changes
            // both the sort key and the label.
            return this.GetCode(entity);
        }

        /// <summary>人事側の表示文字列を返します。</summary>
        protected virtual string GetDisplayText(TJk entity)
        {
            return this.GetCode(entity);
        }

        #endregion
    }
}
