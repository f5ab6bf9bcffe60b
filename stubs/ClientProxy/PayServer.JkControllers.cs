// Stand-in for the Pay server calls of the Jk auto-integration controllers, on the in-memory Pay server
// (stubs/ClientProxy/PayServer.cs): Pay's Jk link setting (CPJinjiRendo, one row, locked for the caller when asked),
// the system-area identity of the Pay database (CPCommonSystem, one row), Pay's master sync ids (CPJPMasterSync: find
// by master type, batch modify keeping the given update times), and the staff that department security hides from a
// user (CPShainInformation, from the BEBumonSecurity rows: the departments a caller may not see).
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.BaseFramework
{
    /// <summary>ロックした結果を持つエンティティの結果。</summary>
    [Serializable]
    public partial class BusinessEntityWithLockResult<T> : BusinessEntityResult<T>
    {
    }

    /// <summary>共通システム情報（データベースのシステム領域）。</summary>
    [Serializable]
    public partial class BECommonSystem : BusinessEntityBase
    {
        public int Id { get; set; }
        /// <summary>システム領域の識別子。</summary>
        public string SystemAreaIdentity { get; set; }
    }

    public partial class BECommonDataArea
    {
        /// <summary>データ領域の照合順序。</summary>
        public DatabaseCollationType Collation { get; set; }
    }
}

namespace TORMETO.BaseFramework.ClientProxy
{
    public static partial class CPCommonSystemFactory
    {
        public static CPCommonSystem Create() => new CPCommonSystem();
    }

    /// <summary>共通システム情報のプロキシ。</summary>
    public partial class CPCommonSystem
    {
        /// <summary>Pay のデータベースのシステム領域の識別子。</summary>
        public BusinessStringResult GetSystemAreaIdentity()
        {
            var result = new BusinessStringResult();
            var system = PayServer.Table<BECommonSystem>().Find().FirstOrDefault();
            if (system == null)
            {
                result.SetErrorInfo("PAY-SYS-404", "共通システム情報が登録されていません。");
                return result;
            }
            result.BusinessValue = system.SystemAreaIdentity;
            return result;
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Rendo
{
    public partial class BEJinjiRendo
    {
        public int Id { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEJPMasterSync
    {
        /// <summary>行の ID（Pay サーバーの表のキー）。</summary>
        public int Id { get; set; }

        public new BEJPMasterSync Clone() => (BEJPMasterSync)base.Clone();
    }

    /// <summary>マスター同期情報の検索条件。</summary>
    [Serializable]
    public partial class BEJPMasterSyncCondition
    {
        public List<JPIntegrationMasterType> MasterTypeCollection { get; set; } = new List<JPIntegrationMasterType>();
        public WhereQueryOperator MasterTypeOperator { get; set; }
    }

    /// <summary>部門セキュリティ：利用者（呼出元）が参照できない部門。</summary>
    [Serializable]
    public partial class BEBumonSecurity : BusinessEntityBase
    {
        public int Id { get; set; }
        public string CallerId { get; set; }
        public int BumonId { get; set; }
    }
}

namespace TORMETO.Pay.ClientProxy
{
    public static partial class CPJinjiRendoFactory
    {
        public static CPJinjiRendo Create() => new CPJinjiRendo();
    }

    /// <summary>人事連動設定のプロキシ。</summary>
    public partial class CPJinjiRendo
    {
        /// <summary>人事連動設定を取得します。ロックするときはほかの呼出元がロック中ならエラーです。</summary>
        public BusinessEntityWithLockResult<BEJinjiRendo> Get(string callerId, bool isLock)
        {
            var result = new BusinessEntityWithLockResult<BEJinjiRendo>();
            var rendo = PayServer.Table<BEJinjiRendo>().Find().FirstOrDefault();
            if (rendo == null)
            {
                result.SetErrorInfo("PAY-RND-404", "人事連動設定が登録されていません。");
                return result;
            }
            if (isLock && PayServer.LockRecords(callerId, typeof(BEJinjiRendo).Name, new[] { rendo.Id }).Count > 0)
            {
                result.SetErrorInfo("PAY-EXR-614", "人事連動設定はほかのユーザーが使用中です。");
                return result;
            }
            result.Target = rendo;
            return result;
        }
    }

    public static partial class CPJPMasterSyncFactory
    {
        public static CPJPMasterSync Create() => new CPJPMasterSync();
    }

    /// <summary>給与側のマスター同期情報のプロキシ。</summary>
    public partial class CPJPMasterSync
    {
        /// <summary>条件のマスター種類の同期情報（In：一覧のいずれか、Equal：一覧の先頭、一覧が空ならすべて）。</summary>
        public BusinessEntityResult<List<BEJPMasterSync>> Find(string callerId, BEJPMasterSyncCondition condition)
        {
            var types = condition.MasterTypeCollection ?? new List<JPIntegrationMasterType>();
            if (condition.MasterTypeOperator == WhereQueryOperator.Equal && types.Count > 0)
            {
                types = types.Take(1).ToList();
            }
            return new BusinessEntityResult<List<BEJPMasterSync>>
            {
                Target = PayServer.Table<BEJPMasterSync>().Find(sync => (types.Count == 0 || types.Contains(sync.MasterType))
                    && (condition.MasterIdOperator != WhereQueryOperator.Equal || sync.MasterId == condition.MasterId)),
            };
        }

        /// <summary>
        /// 同期情報を一括で登録・更新します（マスター種類とマスターIDが同じ行を置き換えます）。更新日時は渡された値のままです。
        /// </summary>
        public BusinessEntityResult<List<BEJPMasterSync>> BatchModifyNotAutoSetUpdateTime(string callerId, List<BEJPMasterSync> masterSyncList)
        {
            var table = PayServer.Table<BEJPMasterSync>();
            var modified = new List<BEJPMasterSync>();
            foreach (var sync in masterSyncList)
            {
                var stored = table.Find(row => row.MasterType == sync.MasterType && row.MasterId == sync.MasterId).FirstOrDefault();
                var row = PayServer.Copy(sync);
                row.Id = stored?.Id ?? 0;
                var time = row.UpdateTime;
                row = table.Create(row);
                table.SetUpdateTime(row.Id, time);
                modified.Add(PayServer.Copy(table.Get(row.Id)));
            }
            return new BusinessEntityResult<List<BEJPMasterSync>> { Target = modified };
        }
    }

    public partial class CPShainInformation
    {
        /// <summary>部門セキュリティで呼出元が参照できない社員のID。</summary>
        public BusinessEntityResult<List<int>> FindShainIdListCaughtByBumonSecurity(string callerId)
        {
            var hidden = new HashSet<int>(PayServer.Table<BEBumonSecurity>().Find(s => s.CallerId == callerId).Select(s => s.BumonId));
            return new BusinessEntityResult<List<int>>
            {
                Target = PayServer.Table<BEShainInformation>().Find(s => hidden.Contains(s.Shain.BumonId)).Select(s => s.Id).ToList(),
            };
        }
    }

    public partial class PayTable<T>
    {
        /// <summary>行の更新日時を指定の値にします（更新日時を自動で設定しない更新のため）。</summary>
        public void SetUpdateTime(int id, DateTime updateTime)
        {
            lock (m_Rows)
            {
                var row = m_Rows.FirstOrDefault(r => GetId(r) == id);
                if (row != null && s_UpdateTime != null)
                {
                    s_UpdateTime.SetValue(row, updateTime);
                }
            }
        }
    }
}
