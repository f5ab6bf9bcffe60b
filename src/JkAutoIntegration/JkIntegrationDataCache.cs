/*
 * Keeps pre-loaded integration data in memory, one container per entity kind: single entities,
 * master kinds with their data rows, and lists of pay item names, organisations, sync records and
 * staff. Each container implements IJkEntityData with Clear, HasLock and LockScope, and the
 * list-based ones also keep BELock records per master id. JkIntegrationDataCache.Clear first asks
 * every registered container whether it holds a lock and, only when none does, clears each one
 * inside its own LockScope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;
using TORMETO.Pay.BusinessEntity.Master;

using static System.Linq.Enumerable;

using static TORMETO.Pay.BusinessEntity.Master.JPIntegrationMasterType;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class JkIntegrationDataCache
    {
        // ==============
        // プロパティ
        // ==============

        public JkEntityDataSingleBase<BEJPComp> Comp { get; }
        public JkEntityDataSingleBase<BEOrgHistory> OrgHistory { get; }
        public JPMasterData Post { get; }
        public JPMasterData Relation { get; }
        public JPMasterData Job { get; }
        public PayItemNameData PayItemName { get; }
        public JPOrgData Org { get; }
        public JPMasterSyncData JPMasterSync { get; }
        public JPStaffData Staff { get; }
        public JkEntityDataSingleBase<BEPayIntegrationSetting> PayIntegrationSetting { get; }

        // ==============
        // フィールド
        // ==============

        private List<IJkEntityData> m_JkEntityDataList;

        // ==============
        // コンストラクタ
        // ==============

        public JkIntegrationDataCache()
        {
            // 初期化
            Comp = new JkEntityDataSingleBase<BEJPComp>();
            OrgHistory = new JkEntityDataSingleBase<BEOrgHistory>();
            Post = new JPMasterData();
            Relation = new JPMasterData();
            Job = new JPMasterData();
            PayItemName = new PayItemNameData();
            Org = new JPOrgData();
            JPMasterSync = new JPMasterSyncData();
            Staff = new JPStaffData();
            // PayIntegrationSetting is created but not put into m_JkEntityDataList below, so Clear
            // neither checks its lock nor resets it.
            PayIntegrationSetting = new JkEntityDataSingleBase<BEPayIntegrationSetting>();

            // JkEntityListを作る
            m_JkEntityDataList = new List<IJkEntityData>()
            {
                Comp,
                OrgHistory,
                Post,
                Relation,
                Job,
                PayItemName,
                Org,
                JPMasterSync,
                Staff
            };
        }

        // ==============
        // メソッド
        // ==============

        public bool Clear()
        {
            // One container holding a lock makes Clear return false before anything is cleared.
            if (m_JkEntityDataList.Any(jkEntityData => jkEntityData.HasLock()))  
            {
                return false;
            }

            m_JkEntityDataList.ForEach(jkEntityData =>
            {
                // Each Clear runs under that container's own monitor, so it cannot overlap other
                // work the same container wraps in LockScope; the other containers' monitors are
                // not taken.
                jkEntityData.LockScope(() =>
                {
                    jkEntityData.Clear();
                });
            });

            return true;
        }
    }


    // ========================
    // データキャッシュ
    // ========================

    public class JkEntityDataSingleBase<JkEntity> : IJkEntityData where JkEntity :class, new()
    {
        // ==============
        // プロパティ
        // ==============

        public JkEntity Target { get; set; }
        /// <summary>
        /// Non-null means a lock is held; HasLock looks only at this, not at Target.
        /// </summary>
        public BELock LockEntity { get; set; }

        // ==============
        // フィールド
        // ==============

        private object m_Lock = new object();

        // ==============
        // メソッド
        // ==============

        public void Clear()
        {
            // Drops both the lock record and the entity, so HasLock is false afterwards.
            LockEntity = null;
            Target = null;
        }

        public bool HasLock()
        {
            return LockEntity != null;
        }

        public void LockScope(Action action)
        {
            lock (m_Lock)
            {
                action();
            }
        }
    }

    /// <summary>
    /// Base for containers holding many entities, with lock records matched to entities through
    /// BELock.TargetId; subclasses decide how FindEntity matches an id.
    /// </summary>
    public abstract class JkEntityDataArrayBase<JkEntity> : IJkEntityData where JkEntity : class, new()
    {
        // ==============
        // プロパティ
        // ==============

        public List<JkEntity> TargetList { get; }
        public List<BELock> LockEntityList { get; }

        // ==============
        // フィールド
        // ==============

        private object m_Lock = new object();

        // ==============
        // コンストラクタ
        // ==============

        protected JkEntityDataArrayBase()
        {
            TargetList = new List<JkEntity>();
            LockEntityList = new List<BELock>();
        }

        // ==============
        // メソッド
        // ==============

        /// <summary>
        /// ロック情報を取得する。1つも存在しない場合はnullを返す。
        /// </summary>
        public BELock FindLockInfo(int masterId)
        {
            // List.Find returns null when no lock has this TargetId; if several match, the first
            // in list order is returned.
            return LockEntityList.Find(target => target.TargetId == masterId);
        }

        public abstract JkEntity FindEntity(int masterId);

        public void Clear()
        {
            // Both lists are emptied in place, because they are get-only properties created once
            // in the constructor.
            LockEntityList.Clear();
            TargetList.Clear();
        }

        public bool HasLock()
        {
            return LockEntityList.Count > 0;
        }

        public void LockScope(Action action)
        {
            lock (m_Lock)
            {
                action();
            }
        }
    }

    // ========================
    // ユーザーベースであるBEの格納クラス
    // ========================

    public sealed class JPMasterData : JkEntityDataSingleBase<BEMasterKind>, IJkEntityData
    {
        public List<BEMasterData> MasterDataList { get; }

        public JPMasterData()
        {
            MasterDataList = new List<BEMasterData>();
        }

        /// <summary>
        /// Not an override, since the base class has no FindEntity: it matches a master data row by
        /// Id and returns null when none matches.
        /// </summary>
        public BEMasterData FindEntity(int masterId)
        {
            return MasterDataList.Find(masterData => masterData.Id == masterId);
        }

        /// <summary>
        /// Hides the base Clear. Because JPMasterData lists IJkEntityData again, calls through that
        /// interface, as in JkIntegrationDataCache.Clear, map to this version and also empty
        /// MasterDataList; a call through a JkEntityDataSingleBase&lt;BEMasterKind&gt; reference
        /// runs only the base Clear.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            MasterDataList.Clear();
        }
    }

    public sealed class PayItemNameData : JkEntityDataArrayBase<BEPayItemName>
    {
        public override BEPayItemName FindEntity(int masterId)
        {
            return TargetList.Find(target => target.Id == masterId);
        }
    }


    // ========================
    // データ更新をBE事前キャッシュするためのクラス
    // ========================

    public sealed class JPOrgData : IJkEntityData
    {
        // ==============
        // プロパティ
        // ==============

        public List<BEJPOrg> TargetList { get; }

        // ==============
        // フィールド
        // ==============

        private object m_Lock = new object();

        // ==============
        // コンストラクタ
        // ==============

        /// <summary>
        /// インスタンス生成
        /// </summary>
        public JPOrgData()
        {
           TargetList = new List<BEJPOrg>();
        }

        // ==============
        // メソッド
        // ==============

        /// <summary>
        /// バックエンドに保持しているデータをクリアする
        /// </summary>
        public void Clear()
        {
            TargetList.Clear();
        }

        /// <summary>
        /// バックエンドのロック状態を取得する
        /// </summary>
        public bool HasLock()
        {
            // Organisation data never reports a lock, so it never blocks
            // JkIntegrationDataCache.Clear.
            return false;
        }

        public void LockScope(Action action)
        {
            lock (m_Lock)
            {
                action();
            }
        }
    }

    public sealed class JPMasterSyncData : JkEntityDataArrayBase<BEJPMasterSync>
    {

        public override BEJPMasterSync FindEntity(int masterId)
        {
            // Lookup by id alone is refused; GetEntity matches MasterType and MasterId together
            // and returns the first match or null.
            throw new NotSupportedException();
        }


        public BEJPMasterSync GetEntity(JPIntegrationMasterType jpIntegrationMasterType, int masterId)
        {
            return this.TargetList.Find(target => target.MasterType == jpIntegrationMasterType && target.MasterId == masterId);
        }
    }

    public sealed class JPStaffData : JkEntityDataArrayBase<BEJPStaff>
    {

        /// <summary>
        /// The inherited Clear empties only TargetList and LockEntityList, so entries here survive
        /// JkIntegrationDataCache.Clear.
        /// </summary>
        public List<BEJPStaffImage> ImageHashList { get; }

        public JPStaffData()
        {
            ImageHashList = new List<BEJPStaffImage>();
        }

        public override BEJPStaff FindEntity(int masterId)
        {
            // Matches on Id and returns null when no staff with that id is cached.
            return TargetList.Find(target => target.Id == masterId);
        }
    }

}
