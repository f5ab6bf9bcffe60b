/*
 * Sorts two lists of unmatched sync records, one from the pay side and one from the JK side, into
 * categories by their pair state: out of integration, no pair, pair link not confirmed by the
 * other side (connect error), and confirmed pairs whose SyncIds do not match. The constructor runs
 * the classification steps in a fixed order: it fills each category for both sides, then moves
 * staff records whose employee id is in the department-security set into separate lists. Last, it
 * builds a set of pay-side (master type, id) keys still unmatched. PayData and JkData hand out
 * copies of the category lists, and ExistsNotSyncData answers queries against the key set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>JK情報と給与情報の比較結果を格納するクラス</summary>
    public class CompareSyncResult
    {
        /// <summary>給与情報からの比較データ</summary>
        private readonly CompareSyncData m_PayData = new CompareSyncData();

        /// <summary>給与情報からの比較データの読み取り専用プロパティです。</summary>
        public CompareSyncData PayData
        {
            // Builds a new CompareSyncData whose lists are fresh List copies, so callers cannot
            // add or remove entries in the internal lists; the BEJPMasterSync items themselves are
            // shared, not cloned.
            get
            {
                return new CompareSyncData
                {
                    OutOfIntegrationList = new List<BEJPMasterSync>(m_PayData.OutOfIntegrationList),
                    OutOfIntegrationByBumonSecurityList = new List<BEJPMasterSync>(m_PayData.OutOfIntegrationByBumonSecurityList),
                    PairIsEmptyList = new List<BEJPMasterSync>(m_PayData.PairIsEmptyList),
                    PairIsEmptyByBumonSecurityList = new List<BEJPMasterSync>(m_PayData.PairIsEmptyByBumonSecurityList),
                    ConnectErrorList = new List<BEJPMasterSync>(m_PayData.ConnectErrorList),
                    ConnectErrorByBumonSecurityList = new List<BEJPMasterSync>(m_PayData.ConnectErrorByBumonSecurityList),
                    DifferenceSyncList = new List<BEJPMasterSync>(m_PayData.DifferenceSyncList),
                    DifferenceSyncByBumonSecurityList = new List<BEJPMasterSync>(m_PayData.DifferenceSyncByBumonSecurityList)
                };
            }
        }

        /// <summary>JKからの比較データ</summary>
        private readonly CompareSyncData m_JkData = new CompareSyncData();

        /// <summary>JKからの比較データの読み取り専用プロパティです。</summary>
        public CompareSyncData JkData
        {
            // Same copy-on-read as PayData, over the JK-side lists.
            get
            {
                return new CompareSyncData
                {
                    OutOfIntegrationList = new List<BEJPMasterSync>(m_JkData.OutOfIntegrationList),
                    OutOfIntegrationByBumonSecurityList = new List<BEJPMasterSync>(m_JkData.OutOfIntegrationByBumonSecurityList),
                    PairIsEmptyList = new List<BEJPMasterSync>(m_JkData.PairIsEmptyList),
                    PairIsEmptyByBumonSecurityList = new List<BEJPMasterSync>(m_JkData.PairIsEmptyByBumonSecurityList),
                    ConnectErrorList = new List<BEJPMasterSync>(m_JkData.ConnectErrorList),
                    ConnectErrorByBumonSecurityList = new List<BEJPMasterSync>(m_JkData.ConnectErrorByBumonSecurityList),
                    DifferenceSyncList = new List<BEJPMasterSync>(m_JkData.DifferenceSyncList),
                    DifferenceSyncByBumonSecurityList = new List<BEJPMasterSync>(m_JkData.DifferenceSyncByBumonSecurityList)
                };
            }
        }

        /// <summary>部門セキュリティの社員Idが格納されたハッシュセットです。</summary>
        private readonly HashSet<int> m_ShainIdByBumonSecurityHashSet;

        /// <summary> 給与専用情報の未照合情報リスト、JK専用の未照合情報を比較結果に格納するコンストラクタです。 </summary>
        /// <param name="payOnlyList">給与専用のJK情報の未照合リスト</param>
        /// <param name="jkOnlyList">JK専用のJK情報の未照合リスト</param>
        public CompareSyncResult(List<BEJPMasterSync> payOnlyList, List<BEJPMasterSync> jkOnlyList)
            : this(payOnlyList, jkOnlyList, null)
        {
        }

        /// <summary>
        /// A null shainIdByBumonSecurityList leaves the hash set null, which makes
        /// ExcludeByBumonSecurity a no-op, as the two-argument constructor relies on.
        /// </summary>
        public CompareSyncResult(List<BEJPMasterSync> payOnlyList, List<BEJPMasterSync> jkOnlyList, List<int> shainIdByBumonSecurityList)
        {
            if (shainIdByBumonSecurityList != null)
            {
                // Duplicate employee ids collapse into one entry.
                m_ShainIdByBumonSecurityHashSet = new HashSet<int>(shainIdByBumonSecurityList);
            }

            // JPPairMasterIdState をキーとしたルックアップを作成
            ILookup<JPPairMasterIdState, BEJPMasterSync> payLookup = payOnlyList.ToLookup(sync => sync.JPPairMasterIdState);
            // Indexing an ILookup with an absent key yields an empty sequence, so every category
            // list set below is empty rather than null when no record has that state.
            ILookup<JPPairMasterIdState, BEJPMasterSync> jkLookup = jkOnlyList.ToLookup(sync => sync.JPPairMasterIdState);

            // --- 連携対象外の情報
            SetOutOfIntegration(payLookup, jkLookup);

            // --- ペアのいない情報
            SetPairIsEmpty(payLookup, jkLookup);

            // --- ペアあり
            SetPairIsDesided(payLookup, jkLookup);

            // Must run after the three Set calls, because they assign new lists that this step
            // then filters; the key set below is built afterwards, so excluded records are not
            // counted as unmatched.
            ExcludeByBumonSecurity();

            // Keys are pay-side ids: pay records contribute MasterId, JK records contribute
            // PairMasterId.
            m_NotSyncPayIdHashSet = new HashSet<Tuple<JPIntegrationMasterType, int>>();
            m_NotSyncPayIdHashSet.UnionWith(m_PayData.PairIsEmptyList.Select(sync => Tuple.Create(sync.MasterType, sync.MasterId)));
            m_NotSyncPayIdHashSet.UnionWith(m_PayData.ConnectErrorList.Select(sync => Tuple.Create(sync.MasterType, sync.MasterId)));
            m_NotSyncPayIdHashSet.UnionWith(m_PayData.DifferenceSyncList.Select(sync => Tuple.Create(sync.MasterType, sync.MasterId)));

            // For JK no-pair and connect-error records, staff master types are filtered out here,
            // so only non-staff JK records from these two lists add keys.
            m_NotSyncPayIdHashSet.UnionWith(m_JkData.PairIsEmptyList.Where(sync => !JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType)).Select(sync => Tuple.Create(sync.MasterType, sync.PairMasterId)));
            m_NotSyncPayIdHashSet.UnionWith(m_JkData.ConnectErrorList.Where(sync => !JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType)).Select(sync => Tuple.Create(sync.MasterType, sync.PairMasterId)));
            // JK difference records add keys for every master type, staff included.
            m_NotSyncPayIdHashSet.UnionWith(m_JkData.DifferenceSyncList.Select(sync => Tuple.Create(sync.MasterType, sync.PairMasterId)));
        }

        /// <summary>情報未同期情報をセットします。</summary>
        /// <param name="payLookup">給与情報のルックアップ</param>
        /// <param name="jkLookup">JK情報のルックアップ</param>
        private void SetOutOfIntegration(ILookup<JPPairMasterIdState, BEJPMasterSync> payLookup, ILookup<JPPairMasterIdState, BEJPMasterSync> jkLookup)
        {
            m_PayData.OutOfIntegrationList = payLookup[JPPairMasterIdState.OutOfIntegration].ToList();
            m_JkData.OutOfIntegrationList = jkLookup[JPPairMasterIdState.OutOfIntegration].ToList();
        }

        /// <summary>ペアが存在しない情報をセットします。</summary>
        /// <param name="payLookup">給与情報のルックアップ</param>
        /// <param name="jkLookup">JK情報のルックアップ</param>
        private void SetPairIsEmpty(ILookup<JPPairMasterIdState, BEJPMasterSync> payLookup, ILookup<JPPairMasterIdState, BEJPMasterSync> jkLookup)
        {
            m_PayData.PairIsEmptyList = payLookup[JPPairMasterIdState.PairIsEmpty].ToList();
            m_JkData.PairIsEmptyList = jkLookup[JPPairMasterIdState.PairIsEmpty].ToList();
        }

        /// <summary>ペアが存在する場合の同期情報をセットします。</summary>
        /// <param name="payLookup">給与情報のルックアップ</param>
        /// <param name="jkLookup">JK情報のルックアップ</param>
        private void SetPairIsDesided(ILookup<JPPairMasterIdState, BEJPMasterSync> payLookup, ILookup<JPPairMasterIdState, BEJPMasterSync> jkLookup)
        {
            // Pair有のSyncをDictionaryに変換
            Dictionary<Tuple<JPIntegrationMasterType, int, int>, BEJPMasterSync> payMasterPair = payLookup[JPPairMasterIdState.Pair].ToDictionary(
                sync => Tuple.Create(sync.MasterType, sync.MasterId, sync.PairMasterId));
            // The JK key swaps MasterId and PairMasterId, so a JK record (type T, own id 7, pair
            // 3) gets key (T, 3, 7) and matches the pay record (T, 3, 7) that points back to it.
            // ToDictionary throws if two records on one side share a key.
            Dictionary<Tuple<JPIntegrationMasterType, int, int>, BEJPMasterSync> jkMasterPair = jkLookup[JPPairMasterIdState.Pair].ToDictionary(
                sync => Tuple.Create(sync.MasterType, sync.PairMasterId, sync.MasterId));

            // JK、給与の双方向で存在するKeyのハッシュセット
            HashSet<Tuple<JPIntegrationMasterType, int, int>> connectedKeyHash = new HashSet<Tuple<JPIntegrationMasterType, int, int>>(payMasterPair.Keys.Intersect(jkMasterPair.Keys));

            // 双方向で存在するペアかどうかでSyncを分類
            ILookup<bool, BEJPMasterSync> payMasterConnectSyncLookup = payMasterPair.ToLookup(
                syncPair => connectedKeyHash.Contains(syncPair.Key), syncPair => syncPair.Value);
            ILookup<bool, BEJPMasterSync> jkMasterConnectSyncLookup = jkMasterPair.ToLookup(
                syncPair => connectedKeyHash.Contains(syncPair.Key), syncPair => syncPair.Value);

            // Pair records whose key has no counterpart on the other side, i.e. the link is
            // one-directional.
            m_PayData.ConnectErrorList = payMasterConnectSyncLookup[false].ToList();
            m_JkData.ConnectErrorList = jkMasterConnectSyncLookup[false].ToList();

            // 同期IDが一致しない同期情報を抽出
            SetDifferenceSync(payMasterConnectSyncLookup[true].ToList(), jkMasterConnectSyncLookup[true].ToList());
        }

        /// <summary>給与情報のリストと、JK情報のリストから、同期IDが一致しない情報をセットします。</summary>
        /// <param name="payList">給与情報のリスト</param>
        /// <param name="jkList">JK情報のリスト</param>
        private void SetDifferenceSync(List<BEJPMasterSync> payList, List<BEJPMasterSync> jkList)
        {
            // Both lists must be sorted by SyncId for the merge walk below to work.
            payList.Sort((x, y) => x.SyncId.CompareTo(y.SyncId));
            jkList.Sort((x, y) => x.SyncId.CompareTo(y.SyncId));

            int payCount = payList.Count;
            int jkCount = jkList.Count;

            List<BEJPMasterSync> exceptPayList = new List<BEJPMasterSync>();
            List<BEJPMasterSync> exceptJkList = new List<BEJPMasterSync>();
            int i = 0;
            int j = 0;

            // Example: pay SyncIds [1,3,4], JK [1,2,4,6]: 1 matches; 3>2 puts JK 2 aside; 3<4 puts
            // pay 3 aside; 4 matches; JK 6 is left over. Result: pay [3], JK [2,6].
            while (i < payCount && j < jkCount)
            {
                int comparison = payList[i].SyncId.CompareTo(jkList[j].SyncId);

                // Each match consumes one record per side, so counts matter: pay [5,5] against JK
                // [5] leaves the second pay 5 as a difference.
                if (comparison == 0)
                {
                    i++;
                    j++;
                }
                else if (comparison < 0)
                {
                    exceptPayList.Add(payList[i]);
                    i++;
                }
                else
                {
                    exceptJkList.Add(jkList[j]);
                    j++;
                }
            }

            // When the loop ends at least one side is exhausted, so at most one of these tails is
            // non-empty.
            if (i < payCount)
            {
                exceptPayList.AddRange(payList.Skip(i));
            }
            else if (j < jkCount)
            {
                exceptJkList.AddRange(jkList.Skip(j));
            }

            m_PayData.DifferenceSyncList = exceptPayList;
            m_JkData.DifferenceSyncList = exceptJkList;
        }

        /// <summary>部門セキュリティによって取得した情報を、通常の同期情報から除外し、除外情報を作成します。</summary>
        private void ExcludeByBumonSecurity()
        {
            // With no department-security ids the normal lists stay unchanged and the security
            // lists are left as they are.
            if (m_ShainIdByBumonSecurityHashSet != null && m_ShainIdByBumonSecurityHashSet.Count > 0)
            {
                HashSet<JPIntegrationMasterType> hsStaffJPIntegrationMasterTypes = new HashSet<JPIntegrationMasterType>(BEShainInformation.StaffJPIntegrationMasterTypes);
                Func<BEJPMasterSync, int> getShainIdId = jpMasterSync => jpMasterSync.MasterId;
                // JK records are checked by PairMasterId, the same pay-side id used for them in
                // the unmatched key set.
                Func<BEJPMasterSync, int> getPairShainIdId = jpMasterSync => jpMasterSync.PairMasterId;

                // The JK out-of-integration and JK no-pair lists are not passed to this filter, so
                // their staff records stay in the normal lists.
                ExcludeByBumonSecurityCore(m_PayData.OutOfIntegrationList, m_PayData.OutOfIntegrationByBumonSecurityList, hsStaffJPIntegrationMasterTypes, getShainIdId);
                ExcludeByBumonSecurityCore(m_PayData.PairIsEmptyList, m_PayData.PairIsEmptyByBumonSecurityList, hsStaffJPIntegrationMasterTypes, getShainIdId);
                ExcludeByBumonSecurityCore(m_PayData.ConnectErrorList, m_PayData.ConnectErrorByBumonSecurityList, hsStaffJPIntegrationMasterTypes, getShainIdId);
                ExcludeByBumonSecurityCore(m_JkData.ConnectErrorList, m_JkData.ConnectErrorByBumonSecurityList, hsStaffJPIntegrationMasterTypes, getPairShainIdId);

                ExcludeByBumonSecurityCore(m_PayData.DifferenceSyncList, m_PayData.DifferenceSyncByBumonSecurityList, hsStaffJPIntegrationMasterTypes, getShainIdId);
                ExcludeByBumonSecurityCore(m_JkData.DifferenceSyncList, m_JkData.DifferenceSyncByBumonSecurityList, hsStaffJPIntegrationMasterTypes, getPairShainIdId);
            }
        }

        /// <summary>部門セキュリティによって取得した情報の除外処理です。</summary>
        /// <param name="sourceList">除外対象を取り除くリスト</param>
        /// <param name="excludedList">除外された情報を追加するためのリスト</param>
        /// <param name="hsStaffJPIntegrationMasterTypes">職員情報型を格納したハッシュセット</param>
        /// <param name="getShainIdFunc">Sync情報から職員のIdが取得できるFunc</param>
        private void ExcludeByBumonSecurityCore(List<BEJPMasterSync> sourceList, List<BEJPMasterSync> excludedList, HashSet<JPIntegrationMasterType> hsStaffJPIntegrationMasterTypes, Func<BEJPMasterSync, int> getShainIdFunc)
        {
            // The predicate both decides removal and appends each removed record to excludedList.
            // A record is moved only when its master type is a staff type and its employee id is
            // in the security set.
            sourceList.RemoveAll(jpMasterSync =>
            {
                bool removeFlg = hsStaffJPIntegrationMasterTypes.Contains(jpMasterSync.MasterType) &&
                                 m_ShainIdByBumonSecurityHashSet.Contains(getShainIdFunc(jpMasterSync));
                if (removeFlg)
                {
                    excludedList.Add(jpMasterSync);
                }
                return removeFlg;
            });
        }

        /// <summary>照合されていないデータが存在するかどうか判定してます。</summary>
        /// <returns>データが存在すればTrue、存在しなければFalse</returns>
        public bool ExistsNotSyncData()
        {
            // Reads the set built in the constructor; true when at least one pay-side key remains
            // unmatched.
            return m_NotSyncPayIdHashSet.Any();
        }
        
        /// <summary>照合されていないマスタのIdハッシュセットです。</summary>
        private readonly HashSet<Tuple<JPIntegrationMasterType, int>> m_NotSyncPayIdHashSet;
        
        /// <summary>指定したデータが照合できていないかどうか判定します。</summary>
        /// <param name="masterType">マスタ区分</param>
        /// <param name="payId">給与情報のID</param>
        /// <returns>指定したデータが照合できていない場合True、それ以外はFalse</returns>
        public bool ExistsNotSyncData(JPIntegrationMasterType masterType, int payId)
        {
            // payId must be the pay-side id. Tuple.Create gives value equality, so a freshly built
            // tuple finds the stored key.
            return m_NotSyncPayIdHashSet.Contains(Tuple.Create(masterType, payId));
        }
    }
}
