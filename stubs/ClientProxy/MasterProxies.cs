// Stand-in for the master proxies of TORMETO.Pay.ClientProxy (CPxxxFactory.Create()) that the report controller's
// cached lists call, on the in-memory Pay server (stubs/ClientProxy/PayServer.cs): Find with the conditions the
// callers pass (only rows updated after UpdateTime when the operator is Greater; the previous year's table when
// IsZennen), Get / GetCache of single masters, and SyncCache, which has nothing to refresh on a server held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClientProxy
{
    /// <summary>Pay サーバーの前年の表（前年度のマスター）。</summary>
    public static partial class PayZennenServer
    {
        private static readonly Dictionary<Type, object> s_ZennenTables = new Dictionary<Type, object>();

        /// <summary>前年の表（前年度のマスター）。</summary>
        public static PayTable<T> ZennenTable<T>() where T : class
        {
            lock (s_ZennenTables)
            {
                if (!s_ZennenTables.TryGetValue(typeof(T), out var table))
                {
                    table = new PayTable<T>();
                    s_ZennenTables.Add(typeof(T), table);
                }
                return (PayTable<T>)table;
            }
        }

        /// <summary>前年の表を空にします。</summary>
        public static void Reset()
        {
            lock (s_ZennenTables)
            {
                s_ZennenTables.Clear();
            }
        }
    }

    /// <summary>マスターの検索。</summary>
    internal static class MasterFinder
    {
        public static BusinessEntityResult<List<T>> Find<T>(BEMasterConditionBase condition, Func<T, object> orderKey) where T : class
        {
            var table = condition != null && condition.IsZennen ? PayZennenServer.ZennenTable<T>() : PayServer.Table<T>();
            var time = typeof(T).GetProperty("UpdateTime");
            var rows = table.Find(row => condition == null || condition.UpdateTime == null || condition.UpdateTimeOperator != WhereQueryOperator.Greater
                || time == null || (DateTime)time.GetValue(row) > condition.UpdateTime.Value);
            return new BusinessEntityResult<List<T>> { Target = rows.OrderBy(orderKey).ToList() };
        }

        public static BusinessEntityResult<T> First<T>(PayTable<T> table) where T : class
        {
            var row = table.Find().FirstOrDefault();
            if (row == null)
            {
                var result = new BusinessEntityResult<T> { Status = BusinessStatus.Error };
                result.SetErrorInfo("NotFound", typeof(T).Name + " が登録されていません。");
                return result;
            }
            return new BusinessEntityResult<T> { Target = row };
        }

        public static BusinessResult Synced() => new BusinessResult();
    }

    public partial class CPKaisha
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<BEKaisha> GetCache(string callerId) => MasterFinder.First(PayServer.Table<BEKaisha>());
        public BusinessEntityResult<BEKaisha> Get(string callerId, bool isLock) => MasterFinder.First(PayServer.Table<BEKaisha>());
        public BusinessEntityResult<BEKaisha> GetCacheZennen(string callerId) => MasterFinder.First(PayZennenServer.ZennenTable<BEKaisha>());
    }

    public static partial class CPKaishaFactory { public static CPKaisha Create() => new CPKaisha(); }

    public partial class CPBank
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEBank>> FindBank(string callerId, BEBankCondition condition) => MasterFinder.Find<BEBank>(condition, b => b.Code);
        public BusinessEntityResult<List<BEBankBranch>> FindBankBranch(string callerId, BEBankBranchCondition condition) => MasterFinder.Find<BEBankBranch>(condition, b => b.Code);
        public BusinessEntityResult<List<BEBankAccount>> FindAccount(string callerId, BEBankAccountCondition condition) => MasterFinder.Find<BEBankAccount>(condition, b => b.Code);
    }

    public static partial class CPBankFactory { public static CPBank Create() => new CPBank(); }

    public partial class CPBumon
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEBumon>> Find(string callerId, BEBumonCondition condition) => MasterFinder.Find<BEBumon>(condition, b => b.OrderId);
    }

    public static partial class CPBumonFactory { public static CPBumon Create() => new CPBumon(); }

    public partial class CPHokyu
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEHokyu>> Find(string callerId, BEHokyuCondition condition) => MasterFinder.Find<BEHokyu>(condition, b => b.Code);
    }

    public static partial class CPHokyuFactory { public static CPHokyu Create() => new CPHokyu(); }

    public partial class CPKoumokuPtn
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEKoumokuPtn>> Find(string callerId, BEKoumokuPtnCondition condition) => MasterFinder.Find<BEKoumokuPtn>(condition, p => p.OrderId);
    }

    public static partial class CPKoumokuPtnFactory { public static CPKoumokuPtn Create() => new CPKoumokuPtn(); }

    public partial class CPKoyoHoken
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEKoyoHoken>> Find(string callerId, BEKoyoHokenCondition condition) => MasterFinder.Find<BEKoyoHoken>(condition, b => b.Code);
    }

    public static partial class CPKoyoHokenFactory { public static CPKoyoHoken Create() => new CPKoyoHoken(); }

    public partial class CPKubunMokuteki
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEKubunMokuteki>> Find(string callerId, BEKubunMokutekiCondition condition) => MasterFinder.Find<BEKubunMokuteki>(condition, b => b.Code);
    }

    public static partial class CPKubunMokutekiFactory { public static CPKubunMokuteki Create() => new CPKubunMokuteki(); }

    public partial class CPKyuyoTaikei
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEKyuyoTaikei>> Find(string callerId, BEKyuyoTaikeiCondition condition)
        {
            var result = TaikeiParts.WithKihon(MasterFinder.Find<BEKyuyoTaikei>(condition, t => t.TaikeiKihon.Code));
            if (condition != null && condition.IdOperator == WhereQueryOperator.In && condition.IdCollection != null)
            {
                result.Target = result.Target.Where(t => condition.IdCollection.Contains(t.Id)).ToList();
            }
            return result;
        }
    }

    public static partial class CPKyuyoTaikeiFactory { public static CPKyuyoTaikei Create() => new CPKyuyoTaikei(); }

    public partial class CPNoufu
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BENoufu>> Find(string callerId, BENoufuCondition condition) => MasterFinder.Find<BENoufu>(condition, b => b.Code);
    }

    public static partial class CPNoufuFactory { public static CPNoufu Create() => new CPNoufu(); }

    public partial class CPShainInformation
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEShainInformation>> Find(string callerId, BEShainInformationCondition condition)
        {
            var result = MasterFinder.Find<BEShainInformation>(condition, s => s.Shain.Code);
            if (condition != null && condition.IdOperator == WhereQueryOperator.In && condition.IdCollection != null)
            {
                result.Target = result.Target.Where(s => condition.IdCollection.Contains(s.Id)).ToList();
            }
            return ShainRoll.OnRoll(result, condition);
        }

        public BusinessEntityResult<List<BEShainInformation>> FindZennen(string callerId, BEShainInformationCondition condition)
        {
            condition = condition ?? new BEShainInformationCondition();
            condition.IsZennen = true;
            return MasterFinder.Find<BEShainInformation>(condition, s => s.Shain.Code);
        }
    }

    public static partial class CPShainInformationFactory { public static CPShainInformation Create() => new CPShainInformation(); }

    public partial class CPShakaiHoken
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEShakaiHoken>> Find(string callerId, BEShakaiHokenCondition condition) => MasterFinder.Find<BEShakaiHoken>(condition, b => b.Code);
    }

    public static partial class CPShakaiHokenFactory { public static CPShakaiHoken Create() => new CPShakaiHoken(); }

    public partial class CPShuyaku
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEShuyaku>> Find(string callerId, BEShuyakuCondition condition) => MasterFinder.Find<BEShuyaku>(condition, b => b.Code);
    }

    public static partial class CPShuyakuFactory { public static CPShuyaku Create() => new CPShuyaku(); }

    public partial class CPSikyubi
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BESikyubi>> Find(string callerId, BESikyubiCondition condition) => MasterFinder.Find<BESikyubi>(condition, b => b.Code);
    }

    public static partial class CPSikyubiFactory { public static CPSikyubi Create() => new CPSikyubi(); }

    public partial class CPTsukinhiHikazei
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BETsukinhiHikazei>> GetCache(string callerId) => new BusinessEntityResult<List<BETsukinhiHikazei>> { Target = PayServer.Table<BETsukinhiHikazei>().Find() };
        public BusinessEntityResult<List<BETsukinhiHikazei>> Get(string callerId, bool isLock) => GetCache(callerId);
    }

    public static partial class CPTsukinhiHikazeiFactory { public static CPTsukinhiHikazei Create() => new CPTsukinhiHikazei(); }

    public partial class CPYakushoku
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<List<BEYakushoku>> Find(string callerId, BEYakushokuCondition condition)
        {
            var result = MasterFinder.Find<BEYakushoku>(condition, b => b.Code);
            if (condition != null && condition.IdOperator == WhereQueryOperator.In && condition.IdCollection != null)
            {
                result.Target = result.Target.Where(y => condition.IdCollection.Contains(y.Id)).ToList();
            }
            return result;
        }
    }

    public static partial class CPYakushokuFactory { public static CPYakushoku Create() => new CPYakushoku(); }

    public partial class CPYubin
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
        public BusinessEntityResult<BEYubin> GetCache(string callerId) => MasterFinder.First(PayServer.Table<BEYubin>());
        public BusinessEntityResult<BEYubin> Get(string callerId, bool isLock) => GetCache(callerId);
    }

    public static partial class CPYubinFactory { public static CPYubin Create() => new CPYubin(); }

    public partial class CPYukyuFuyoName
    {
        public BusinessEntityResult<BEYukyuFuyoName> Get(string callerId, bool isLock) => MasterFinder.First(PayServer.Table<BEYukyuFuyoName>());
    }

    public static partial class CPYukyuFuyoNameFactory { public static CPYukyuFuyoName Create() => new CPYukyuFuyoName(); }

    public partial class CPPayAreaUser
    {
        public BusinessResult SyncCache(string callerId) => MasterFinder.Synced();
    }

    public static partial class CPPayAreaUserFactory { public static CPPayAreaUser Create() => new CPPayAreaUser(); }

    public partial class CPPayDataArea
    {
        /// <summary>前年のキャッシュを同期します（前年の表があるマスターだけが対象です）。</summary>
        public BusinessResult SynchronizeZennenCaches(string callerId, LoadMasterFlags flags) => MasterFinder.Synced();
    }

    public static partial class CPPayDataAreaFactory { public static CPPayDataArea Create() => new CPPayDataArea(); }
}

namespace TORMETO.BaseFramework
{
    /// <summary>データ領域のユーザー。</summary>
    [Serializable]
    public partial class BECommonAreaUser
    {
        public int Id { get; set; }
        public string UserId { get; set; }
    }
}

namespace TORMETO.BaseFramework.ClientProxy
{
    using TORMETO.Pay.ClientProxy;

    [Serializable]
    public partial class BECommonAreaUserCondition
    {
        public bool ByCache { get; set; }
        /// <summary>指定のユーザーだけを取得します（null なら全員）。</summary>
        public string UserId { get; set; }
    }

    public partial class CPCommonAreaUser
    {
        public BusinessEntityResult<List<BECommonAreaUser>> Find(string callerId, BECommonAreaUserCondition condition)
        {
            return new BusinessEntityResult<List<BECommonAreaUser>>
            {
                Target = PayServer.Table<BECommonAreaUser>().Find(u => condition.UserId == null || u.UserId == condition.UserId),
            };
        }
    }

    public static partial class CPCommonAreaUserFactory { public static CPCommonAreaUser Create() => new CPCommonAreaUser(); }
}
