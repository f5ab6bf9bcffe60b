/*
 * Builds the comparison data between pay-side organizations (BEBumon) and handover-side
 * organizations (BEJPOrg) by filling in the organization-specific overrides of SyncInfoCreator.
 * The constructor must run first: it sets both entity lists and builds a shared
 * BECompareOrgInformation and a set of pay organization IDs marked out of integration.
 * FindJkEntityByCode and CreateItem both read that shared compare information. IsCompareTarget
 * reads the ID set. After the base class builds the unsynchronized list, CreateUnsyncList
 * recomputes each handover entity's FullCode.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;
namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 組織マスタ同期情報作成クラス
    /// </summary>
    public class OrgSyncInfoCreator : SyncInfoCreator<BEBumon, BEJPOrg>
    {
        #region メンバ変数
        /// <summary>
        /// 連携対象外のマスタ同期Id辞書
        /// </summary>
        private HashSet<int> m_OutOfIntegrationIdHash = null;

        /// <summary>
        /// 比較で使用する組織辞書
        /// </summary>
        private BECompareOrgInformation m_CompareOrgInfo = null;
        #endregion

        #region プロパティ
        /// <summary>
        /// マスタ種別
        /// </summary>
        protected override JPIntegrationMasterType MasterType
        {
            get { return JPIntegrationMasterType.Org; }
        }

        /// <summary>
        /// 連携対象外を比較対象とするか
        /// </summary>
        protected override bool IsCompareTargetOnlyCross
        {
            get { return false; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="payMasterSyncList">JP支払組織マスタ同期リスト</param>
        /// <param name="jkMasterSyncList">JK組織マスタ同期リスト</param>
        /// <param name="masterInfo">マスタ情報</param>
        /// <param name="dataCache">データキャッシュ</param>
        internal OrgSyncInfoCreator(List<BEJPMasterSync> payMasterSyncList,
                                    List<BEJPMasterSync> jkMasterSyncList, 
                                    BEMasterInformation masterInfo,
                                    JkIntegrationDataCache dataCache) : base(payMasterSyncList, jkMasterSyncList)
        {
            // Pay organizations come from the master information, and handover organizations come
            // from the cached target list.
            this.PayEntityList = masterInfo.BumonList;
            this.JkEntityList = dataCache.Org.TargetList;

            //受渡組織情報取得時は最新履歴コードを使用するので差異はない
            short jkOrgKeta = dataCache.PayIntegrationSetting.Target.LatestOrgHistoryCodeLength;
            this.m_CompareOrgInfo = new BECompareOrgInformation(payMasterSyncList, masterInfo, dataCache, jkOrgKeta, jkOrgKeta);

            //支払組織で連携対象外のものをハッシュテーブルに登録
            this.m_OutOfIntegrationIdHash = new HashSet<int>(payMasterSyncList.Where(masterSync =>
                masterSync.MasterType == JPIntegrationMasterType.Org &&
                masterSync.JPPairMasterIdState == JPPairMasterIdState.OutOfIntegration).Select(masterSync => masterSync.MasterId));
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 支払エンティティコードに一致する受け渡しエンティティを探す。
        /// </summary>
        /// <param name="payEntity">支払エンティティ</param>
        /// <returns>受渡エンティティ</returns>
        protected override BEJPOrg FindJkEntityByCode(BEBumon payEntity)
        {
            BEJPOrg result;
            // The lookup is keyed by the pay entity's Id, not a code. A miss returns null, which
            // means the pay organization has no handover counterpart.
            if (!this.m_CompareOrgInfo.PayOrgDict.TryGetValue(payEntity.Id, out result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// 比較対象か
        /// </summary>
        /// <param name="syncInfo">同期情報</param>
        /// <returns>true:比較対象、false:比較対象外</returns>
        protected override bool IsCompareTarget(BESyncInfo<BEBumon, BEJPOrg> syncInfo)
        {
            //支払の連携対象外は受渡対応無しであっても比較対象外
            var isPayItemOutOfIntegration = syncInfo.PayEntity != null && this.m_OutOfIntegrationIdHash.Contains(syncInfo.PayEntity.Id);
            // Example: if pay Id 5 is in the set and has no handover match, it returns false. If
            // Id 5 has a match, or PayEntity is null, it returns true.
            if(syncInfo.JkEntity == null && isPayItemOutOfIntegration)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 不一致リストを作成する
        /// </summary>
        /// <returns>同期情報リスト</returns>
        public override List<BESyncInfo<BEBumon, BEJPOrg>> CreateUnsyncList()
        {
            // The base class builds the list first, and the loop below changes the JkEntity
            // objects held by its entries in place.
            var unSyncList = base.CreateUnsyncList();

            //受渡フルコードを更新
            unSyncList.ForEach((syncInfo) =>
            {
                // Entries without a handover entity have no code to rebuild and are skipped.
                if(syncInfo.JkEntity != null)
                {
                    // FullCode is rebuilt from the shared organization dictionary and code length,
                    // so it matches the form used in the comparison.
                    syncInfo.JkEntity.FullCode = syncInfo.JkEntity.GetCode(m_CompareOrgInfo.OrgDict, m_CompareOrgInfo.OrgKeta);
                }
            });
            return unSyncList;
        }

        /// <summary>
        /// JkIntegrationCompareToolを使用して同期情報を作成する
        /// </summary>
        /// <param name="payEntity">支払エンティティ</param>
        /// <param name="jkEntity">受渡エンティティ</param>
        /// <param name="checkAll">すべてチェックする</param>
        /// <returns>同期項目の情報リスト</returns>
        protected override IEnumerable<BESyncItem> CreateItem(BEBumon payEntity, BEJPOrg jkEntity, bool checkAll)
        {
            // The shared compare information and the checkAll flag are passed through unchanged.
            return JkIntegrationCompareTool.CompareOrg(payEntity, jkEntity, this.m_CompareOrgInfo, checkAll);
        }
        #endregion
    }
}
