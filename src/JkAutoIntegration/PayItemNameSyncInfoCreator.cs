/*
 * Builds the comparison data between pay item name entities (BEKyuyoTaikei) and handover item
 * names (BEPayItemName) by filling in the overrides of SyncInfoCreator. The constructor stores
 * both lists and indexes the handover items by Code. FindJkEntityByCode uses that index to pair
 * each pay entity through its TaikeiKihon.Code, and CreateItem hands each pair to
 * JkIntegrationCompareTool.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 支払項目名マスタ同期情報作成クラス
    /// </summary>
    public class PayItemNameSyncInfoCreator : SyncInfoCreator<BEKyuyoTaikei, BEPayItemName>
    {
        #region メンバ変数

        /// <summary>
        /// 受渡アイテム名辞書(支払項目コード)
        /// </summary>
        private Dictionary<string, BEPayItemName> m_JkCodeDict = null;

        #endregion

        #region プロパティ

        /// <summary>
        /// Identifies these sync entries as the PayItemName master type.
        /// </summary>
        protected override JPIntegrationMasterType MasterType
        {
            get { return JPIntegrationMasterType.PayItemName; }
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="payMasterSyncList">JP支払項目名マスタ同期リスト</param>
        /// <param name="jkMasterSyncList">JKアイテム名マスタ同期リスト</param>
        /// <param name="payEntityList">支払項目名エンティティリスト</param>
        /// <param name="jkEntityList">受渡アイテム名エンティティリスト</param>
        internal PayItemNameSyncInfoCreator(List<BEJPMasterSync> payMasterSyncList,
                                            List<BEJPMasterSync> jkMasterSyncList,
                                            List<BEKyuyoTaikei> payEntityList,
                                            List<BEPayItemName> jkEntityList) : base(payMasterSyncList, jkMasterSyncList)
        {
            this.PayEntityList = payEntityList;
            this.JkEntityList = jkEntityList;

            // ToDictionary throws on a null Code or on two handover items sharing a Code, so
            // construction fails rather than picking one of the duplicates.
            this.m_JkCodeDict = this.JkEntityList.ToDictionary(jkEntity => jkEntity.Code);//受渡アイテム名
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 支払エンティティコードに一致する受け渡しエンティティを探す。
        /// </summary>
        /// <param name="payEntity">支払エンティティ</param>
        /// <returns>受渡エンティティ</returns>
        protected override BEPayItemName FindJkEntityByCode(BEKyuyoTaikei payEntity)
        {
            BEPayItemName result = null;

            // Matching uses the basic system code under the default string comparer, so it is
            // exact and case-sensitive. A null TaikeiKihon or a null code throws instead of
            // returning null.
            if (this.m_JkCodeDict.TryGetValue(payEntity.TaikeiKihon.Code, out result))
            {
                return result;
            }
            // A missing code yields null, meaning the pay item has no handover counterpart.
            return null;
        }

        /// <summary>
        /// JkIntegrationCompareToolを使用して同期情報を作成する
        /// </summary>
        /// <param name="payEntity">支払エンティティ</param>
        /// <param name="jkEntity">受渡エンティティ</param>
        /// <param name="checkAll">すべてチェックする</param>
        /// <returns>同期項目の情報リスト</returns>
        protected override IEnumerable<BESyncItem> CreateItem(BEKyuyoTaikei payEntity, BEPayItemName jkEntity, bool checkAll)
        {
            // checkAll is not forwarded, so this comparison runs the same way whatever flag the
            // caller passes.
            return JkIntegrationCompareTool.ComparePayItemName(payEntity, jkEntity);
        }
        #endregion
    }
}
