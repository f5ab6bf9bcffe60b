/*
 * Pairs payroll-side entities with JP-side entities of one master type, then turns those pairs
 * into new sync records or difference lists. The constructor indexes both sides' sync records by
 * master type. Subclasses supply the entity lists, the master type, a code-based lookup and the
 * item comparison. PrepareInitializeJPMasterSync must run before InitializeJPMasterSync, because
 * it fills SyncInfoList, which the second method walks to emit paired sync records.
 * CreateUnsyncList rebuilds the pairing on its own and returns only pairs whose sync IDs differ,
 * each with its difference items and combined flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// BEとBEJP系EntityのSyncInfoを作成する
    /// </summary>
    /// <typeparam name="Pay">勤怠側のEntityの型 実態はID情報を持つべき</typeparam>
    /// <typeparam name="Jk">SyncTaskで処理対象とするEntityの型 実態はID情報を持つべき</typeparam>
    public abstract class SyncInfoCreator<Pay, Jk> : SyncInfoCreatorBase
        where Pay : class, IMasterIntId
        where Jk : class, IMasterIntId
    {
        /// <summary>
        /// Sync records grouped by master type, built once in the constructor and read only through
        /// GetSourcePayMasterSyncList and GetSourceJkMasterSyncList.
        /// </summary>
        private Dictionary<JPIntegrationMasterType, List<BEJPMasterSync>> m_SourcePayMasterSyncDict;
        private Dictionary<JPIntegrationMasterType, List<BEJPMasterSync>> m_SourceJkMasterSyncDict;

        /// <summary>
        /// 処理対象の勤怠側エンティティリスト
        /// </summary>
        protected List<Pay> PayEntityList
        {
            get;
            set;
        }
        /// <summary>
        /// 処理対象のＪＰ側エンティティリスト
        /// </summary>
        protected List<Jk> JkEntityList
        {
            get;
            set;
        }
        /// <summary>
        /// 同期対象情報
        /// </summary>
        protected List<BESyncInfo<Pay,Jk>> SyncInfoList
        {
            get;
            set;
        }
        /// <summary>
        /// 給与側、統合対象外のID
        /// </summary>
        protected HashSet<int> PayOutOfIntegrationIdHash
        {
            get;
            set;
        }
        /// <summary>
        /// JP側、統合対象外のID
        /// </summary>
        protected HashSet<int> JkOutOfIntegrationIdHash
        {
            get;
            set;
        }

        /// <summary>
        /// クロス参照マスタのみを比較対象とするか
        /// Bankのようにクロス参照が無いマスタの場合はオーバーライドしfalseとする
        /// </summary>
        protected virtual Boolean IsCompareTargetOnlyCross
        {
            // When true, CreateUnsyncList keeps only mutually cross-referenced pairs and skips the
            // code lookup.
            get { return true; }
        }

        protected abstract JPIntegrationMasterType MasterType { get; }

        protected abstract IEnumerable<BESyncItem> CreateItem(Pay payEntity, Jk jkEntity, Boolean checkAll);
        protected abstract Jk FindJkEntityByCode(Pay payEntity);

        /// <summary>
        /// The lists may hold records of every master type; each group keeps its input order, and a
        /// null list makes GroupBy throw.
        /// </summary>
        protected SyncInfoCreator(List<BEJPMasterSync> payMasterSyncList, List<BEJPMasterSync> jkMasterSyncList)
        {
            this.m_SourceJkMasterSyncDict =
                jkMasterSyncList.GroupBy(item => item.MasterType)
                .ToDictionary(group => group.Key, group => group.ToList());
            this.m_SourcePayMasterSyncDict =
                payMasterSyncList.GroupBy(item => item.MasterType)
                .ToDictionary(group => group.Key, group => group.ToList());
            // Both sets start empty, so InitializeJPMasterSyncCore can query them even when
            // keepOutOfIntegration was false.
            this.PayOutOfIntegrationIdHash = new HashSet<int>();
            this.JkOutOfIntegrationIdHash = new HashSet<int>();
        }

        protected List<BEJPMasterSync> GetSourcePayMasterSyncList(JPIntegrationMasterType masterType)
        {
            List<BEJPMasterSync> dict;
            // A missing master type yields a new empty list that is not stored, so items added to
            // it are not kept.
            if (!this.m_SourcePayMasterSyncDict.TryGetValue(masterType, out dict))
            {
                dict = new List<BEJPMasterSync>();
            }
            return dict;
        }

        protected List<BEJPMasterSync> GetSourceJkMasterSyncList(JPIntegrationMasterType masterType)
        {
            List<BEJPMasterSync> dict;
            if (!this.m_SourceJkMasterSyncDict.TryGetValue(masterType, out dict))
            {
                dict = new List<BEJPMasterSync>();
            }
            return dict;
        }
        /// <summary>
        /// 初期化用の同期情報を作成する
        /// </summary>
        public override void PrepareInitializeJPMasterSync()
        {
            this.PrepareInitializeJPMasterSyncCore(false);
        }

        /// <summary>
        /// 初期化用の同期情報を作成する
        /// </summary>
        /// <param name="keepOutOfIntegration">このマスタを統合処理から除外しているかどうかを保持するか</param>
        protected void PrepareInitializeJPMasterSyncCore(Boolean keepOutOfIntegration)
        {
            var sourcePayMasterSyncList = this.GetSourcePayMasterSyncList(this.MasterType);
            var jkMasterSyncList = this.GetSourceJkMasterSyncList(this.MasterType);
            // Only with keepOutOfIntegration are records marked OutOfIntegration remembered by
            // MasterId; InitializeJPMasterSyncCore later writes PairMasterId -1 for those IDs.
            if (keepOutOfIntegration)
            {
                this.PayOutOfIntegrationIdHash =
                    new HashSet<int>(sourcePayMasterSyncList.Where(masterSync => masterSync.JPPairMasterIdState == JPPairMasterIdState.OutOfIntegration)
                    .Select(masterSync => masterSync.MasterId));
                this.JkOutOfIntegrationIdHash =
                    new HashSet<int>(jkMasterSyncList.Where(masterSync => masterSync.JPPairMasterIdState == JPPairMasterIdState.OutOfIntegration)
                    .Select(masterSync => masterSync.MasterId));
            }
            // ToDictionary throws if two JP sync records of this type share a MasterId.
            var jkMasterSyncDict = jkMasterSyncList.ToDictionary(masterSync => masterSync.MasterId);

            // With onlyConnect false, existing pair IDs are ignored and every payroll entity is
            // matched to a JP entity by code.
            this.SyncInfoList = this.CreateSyncInfoListCore(sourcePayMasterSyncList, jkMasterSyncDict, false);
        }

        /// <summary>
        /// 初期化用の同期情報を作成する。
        /// マスタリストを作成するタイプ
        /// 明細行を同時に追加
        /// </summary>
        public override void InitializeJPMasterSync()
        {
            // SyncInfoList is null until a Prepare call has run, so this check enforces the call
            // order.
            if (this.SyncInfoList == null)
            {
                throw new TORMETO.BaseFramework.TormetoException("先にPrepareInitializeJPMasterSyncを行ってください。");
            }
            this.InitializeJPMasterSyncCore();
        }

        /// <summary>
        /// 初期化用の同期情報を作成する。
        /// マスタリストを作成するタイプ
        /// 明細行を同時に追加
        /// </summary>
        protected void InitializeJPMasterSyncCore()
        {
            var payMasterSyncList = this.GetSourcePayMasterSyncList(this.MasterType);
            var jkMasterSyncList = this.GetSourceJkMasterSyncList(this.MasterType);

            var paySyncDict = payMasterSyncList.ToDictionary(materSync => materSync.MasterId);
            var jkSyncDict = jkMasterSyncList.ToDictionary(materSync => materSync.MasterId);

            // Each pair gets brand-new records with fresh SyncIds; equal SyncIds on both sides
            // later count as in sync.
            foreach (var syncInfo in this.SyncInfoList)
            {
                var paySync = new BEJPMasterSync()
                {
                    MasterType = this.MasterType,
                    PairMasterId = 0,
                    SyncId = Guid.NewGuid()
                };

                if (syncInfo.PayEntity != null)
                {
                    // 給与側があるなら、コピー
                    paySync.UpdateTime = paySyncDict[syncInfo.PayEntity.Id].UpdateTime;
                }

                var jkSync = new BEJPMasterSync()
                {
                    MasterType = this.MasterType,
                    PairMasterId = 0,
                    SyncId = Guid.NewGuid()
                };

                if (syncInfo.JkEntity != null)
                {
                    // JP側があるなら、コピー
                    jkSync.UpdateTime = jkSyncDict[syncInfo.JkEntity.Id].UpdateTime;
                }

                // Every entry has at least one side set, so a null payroll side means a JP-only
                // record with no pair.
                if (syncInfo.PayEntity == null)
                {
                    jkSync.MasterId = syncInfo.JkEntity.Id;
                    if (this.JkOutOfIntegrationIdHash.Contains(syncInfo.JkEntity.Id))
                    {
                        // PairMasterId -1 marks the record as excluded from integration, while 0
                        // means unpaired.
                        jkSync.PairMasterId = -1;
                    }
                    this.JkMasterSyncList.Add(jkSync);
                }
                else if (syncInfo.JkEntity == null)
                {

                    paySync.MasterId = syncInfo.PayEntity.Id;
                    if (this.PayOutOfIntegrationIdHash.Contains(syncInfo.PayEntity.Id))
                    {
                        paySync.PairMasterId = -1;
                    }
                    this.PayMasterSyncList.Add(paySync);
                }
                else
                {
                    // Both records point at each other, which is what the onlyConnect check in
                    // CreateSyncInfoListCore recognises as connected.
                    paySync.MasterId = syncInfo.PayEntity.Id;
                    paySync.PairMasterId = syncInfo.JkEntity.Id;
                    jkSync.MasterId = syncInfo.JkEntity.Id;
                    jkSync.PairMasterId = syncInfo.PayEntity.Id;

                    // Sharing the payroll SyncId makes CreateUnsyncList skip this pair; if items
                    // differ, the records stay paired but keep separate SyncIds.
                    if (this.Equals(syncInfo.PayEntity, syncInfo.JkEntity, JkAutoIntegrationTool.CompareUpdateTime(paySync, jkSync)))
                    {
                        jkSync.SyncId = paySync.SyncId;
                    }

                    this.PayMasterSyncList.Add(paySync);
                    this.JkMasterSyncList.Add(jkSync);
                }
            }
        }

        /// <summary>
        /// マスタ初期化時に使用するEquals
        /// 期間が市内に何かしらの差分が有ると判定され、
        /// 一対一対応がされないのを防ぐ
        /// </summary>
        /// <param name="payEntity"></param>
        /// <param name="jkEntity"></param>
        /// <param name="updateState"></param>
        /// <returns></returns>
        protected virtual Boolean Equals(Pay payEntity, Jk jkEntity, JPUpdateState updateState)
        {
            // Two entities count as equal when CreateItem with checkAll false reports no items;
            // updateState is not used here but is passed on for overrides.
            return this.CreateItem(payEntity, jkEntity, false).Any() == false;
        }

        /// <summary>
        /// 同期情報を作成する
        /// </summary>
        /// <param name="sourcePayMasterSyncList"></param>
        /// <param name="jkMasterSyncDict"></param>
        /// <param name="onlyConnect">繋がっているデーだをみるか</param>
        /// <returns></returns>
        protected List<BESyncInfo<Pay, Jk>> CreateSyncInfoListCore(List<BEJPMasterSync> sourcePayMasterSyncList, Dictionary<int, BEJPMasterSync> jkMasterSyncDict, Boolean onlyConnect)
        {
            // These hold the IDs on each side that are mutually cross-referenced, and stay empty
            // when onlyConnect is false.
            var payMasterIdHash = new HashSet<int>();
            var jkMasterIdHash = new HashSet<int>();

            if (onlyConnect)
            {
                foreach (var paySync in sourcePayMasterSyncList)
                {
                    BEJPMasterSync jkSync = null;
                    // A pair counts as connected only if both records point at each other, e.g.
                    // payroll {MasterId 5, PairMasterId 8} and JP {MasterId 8, PairMasterId 5} add
                    // 5 and 8.
                    if (jkMasterSyncDict.TryGetValue(paySync.PairMasterId, out jkSync) && paySync.MasterId == jkSync.PairMasterId)
                    {
                        payMasterIdHash.Add(paySync.MasterId);
                        jkMasterIdHash.Add(paySync.PairMasterId);
                    }
                }
            }
            // Entity IDs must be unique within each list or ToDictionary throws.
            var payEntityDict = this.PayEntityList.ToDictionary(entity => entity.Id);
            var jkEntityDict = this.JkEntityList.ToDictionary(entity => entity.Id);

            var syncInfoList = new List<BESyncInfo<Pay, Jk>>();
            foreach (var paySync in sourcePayMasterSyncList)
            {
                Pay payEntity = default(Pay);
                // Sync records whose entity is not in PayEntityList produce no entry.
                if (payEntityDict.TryGetValue(paySync.MasterId, out payEntity))
                {
                    Jk jkEntity = default(Jk);
                    // If the first test is true, TryGetValue is not evaluated and jkEntity stays
                    // null; a connected pair whose JP entity is missing also leaves it null.
                    if (!payMasterIdHash.Contains(paySync.MasterId) || !jkEntityDict.TryGetValue(paySync.PairMasterId, out jkEntity))
                    {
                        if (!onlyConnect)
                        {
                            // The code lookup runs only when onlyConnect is false, and
                            // jkMasterIdHash is then empty, so any code match is kept.
                            jkEntity = this.FindJkEntityByCode(payEntity);
                            if (jkEntity != null && jkMasterIdHash.Contains(jkEntity.Id))
                            {
                                jkEntity = default(Jk);
                            }
                        }
                    }
                    syncInfoList.Add(new BESyncInfo<Pay, Jk>(payEntity, jkEntity));
                }
            }

            // 同じコードのものがない、かつ、繋がっていないものを補完
            var syncedIdHash = new HashSet<int>(syncInfoList.Where(entity => entity.JkEntity != null).Select(entity => entity.JkEntity.Id));
            // JP sync records whose entity was not paired above but exists in JkEntityList are
            // appended as JP-only entries.
            foreach (var entityId in jkMasterSyncDict.Values.Select(entity => entity.MasterId).Except(syncedIdHash))
            {
                Jk entity = default(Jk);
                if (jkEntityDict.TryGetValue(entityId, out entity))
                {
                    syncInfoList.Add(new BESyncInfo<Pay, Jk>(null, entity));
                }
            }

            return syncInfoList;
        }

        public virtual List<BESyncInfo<Pay, Jk>> CreateUnsyncList()
        {
            var payMasterSyncList = this.GetSourcePayMasterSyncList(this.MasterType);
            var jkMasterSyncList = this.GetSourceJkMasterSyncList(this.MasterType);

            // These lookups assume each MasterId appears once per side for this master type.
            var paySyncDict = payMasterSyncList.ToDictionary(masterSync => masterSync.MasterId);
            var jkSyncDict = jkMasterSyncList.ToDictionary(masterSync => masterSync.MasterId);

            var syncInfoList = new List<BESyncInfo<Pay, Jk>>();
            // With IsCompareTargetOnlyCross, only mutually linked pairs stay together, and every
            // other record appears one-sided.
            foreach (var syncInfo in this.CreateSyncInfoListCore(payMasterSyncList, jkSyncDict, this.IsCompareTargetOnlyCross))
            {
                BEJPMasterSync paySync = syncInfo.PayEntity != null ? paySyncDict[syncInfo.PayEntity.Id] : null;
                BEJPMasterSync jkSync = syncInfo.JkEntity != null ? jkSyncDict[syncInfo.JkEntity.Id] : null;
                // Matching SyncIds mean the pair was found equal during initialization, so no
                // difference is reported for it.
                if (paySync != null && jkSync != null && paySync.SyncId == jkSync.SyncId)
                {
                    continue;
                }

                if (!this.IsCompareTarget(syncInfo))
                {
                    continue;
                }

                var unsyncContent = new BESyncContent(this.MasterType, paySync, jkSync)
                {
                    ItemList = CreateItem(syncInfo.PayEntity, syncInfo.JkEntity, true).ToList()
                };
                // Distinct flags are OR-ed together, e.g. items flagged A, A and B give A | B;
                // with no items, the flags set by the BESyncContent constructor remain.
                var itemFlags = unsyncContent.ItemList.Select(item => item.SyncItemFlags).Distinct();
                if (itemFlags.Any())
                {
                    var summary = SyncItemFlags.None;
                    foreach (SyncItemFlags flg in itemFlags)
                    {
                        summary |= flg;
                    }
                    unsyncContent.SyncItemFlags = summary;
                }
                // The content is stored under this master type, so one BESyncInfo can hold results
                // for several types.
                syncInfo.UnsyncContentDict[this.MasterType] = unsyncContent;
                syncInfoList.Add(syncInfo);
            }
            return syncInfoList;
        }

        /// <summary>
        /// 差分の計算対象とするか。
        /// (計算対象としない場合はセットアップで比較したものと同期していると考える)
        /// </summary>
        /// <param name="syncInfo"></param>
        /// <returns></returns>
        protected virtual Boolean IsCompareTarget(BESyncInfo<Pay, Jk> syncInfo)
        {
            // By default every pair is compared; overrides return false to treat a pair as already
            // in sync.
            return true;
        }
    }
}
