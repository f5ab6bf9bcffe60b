// Stand-in for more of the master entities of TORMETO.Pay.BusinessEntity.Master and their proxies on the in-memory Pay
// server (stubs/ClientProxy/PayServer.cs) that the master loading reads: the parts of a pay system (給与体系) that
// KyuyoTaikeiLoadFunction fetches one by one when it reloads only what changed (the basics with their update time,
// the formulas, the calculation tables, the items, the statement layouts), all cut from the stored pay systems, and
// the copies of the bank conditions.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>明細書の区分。</summary>
    public enum MeisaishoKubun
    {
        /// <summary>仕訳。</summary>
        Shiwake,
        /// <summary>振込（ファイル）。</summary>
        ToFile,
        /// <summary>請求。</summary>
        Seikyu,
        /// <summary>電子化（電子明細）。</summary>
        Denkagaku,
        /// <summary>賃金台帳。</summary>
        Chingin,
    }

    public partial class BETaikeiKihon
    {
        public DateTime UpdateTime { get; set; }
    }

    public partial class BEKeisanshiki
    {
        public int KyuyoTaikeiId { get; set; }
    }

    /// <summary>給与体系の計算テーブル。</summary>
    [Serializable]
    public partial class BEKeisanTable
    {
        public int KyuyoTaikeiId { get; set; }
    }

    /// <summary>給与体系の項目の単価。</summary>
    [Serializable]
    public partial class BEKoumokuTanka
    {
    }

    public partial class BETaikeiKoumoku
    {
        public int KyuyoTaikeiId { get; set; }
        public List<BEKoumokuTanka> KoumokuTankas { get; set; }
    }

    /// <summary>給与体系の明細書レイアウト。</summary>
    [Serializable]
    public partial class BETaikeiMeisaishoLayout
    {
        public int KyuyoTaikeiId { get; set; }
    }

    public partial class BEKyuyoTaikei
    {
        public List<BEKeisanTable> KeisanTables { get; set; }
        public BETaikeiMeisaishoLayout TaikeiMeisaishoLayout { get; set; }

        public new BEKyuyoTaikei Clone() => (BEKyuyoTaikei)base.Clone();
    }

    /// <summary>給与体系基本の検索条件。</summary>
    [Serializable]
    public partial class BETaikeiKihonCondition : BEMasterConditionBase
    {
    }

    public partial class BEKyuyoTaikeiCondition
    {
        /// <summary>給与体系基本の検索条件にします。</summary>
        public BETaikeiKihonCondition ToTaikeiKihonCondition()
        {
            return new BETaikeiKihonCondition { ByCache = ByCache, IsZennen = IsZennen, UpdateTime = UpdateTime, UpdateTimeOperator = UpdateTimeOperator };
        }
    }

    /// <summary>給与体系の部分の検索条件（対象の給与体系）。</summary>
    [Serializable]
    public abstract partial class BETaikeiPartCondition
    {
        public List<int> KyuyoTaikeiIdCollection { get; set; } = new List<int>();
        public WhereQueryOperator KyuyoTaikeiIdOperator { get; set; }
        public bool ByCache { get; set; }
    }

    [Serializable] public partial class BEKeisanshikiCondition : BETaikeiPartCondition { }
    [Serializable] public partial class BEKeisanTableCondition : BETaikeiPartCondition { }

    [Serializable]
    public partial class BETaikeiKoumokuCondition : BETaikeiPartCondition
    {
        /// <summary>項目の単価も取得するかどうか。</summary>
        public bool IsGetKoumokuTanka { get; set; }
    }

    [Serializable]
    public partial class BETaikeiMeisaishoLayoutCondition : BETaikeiPartCondition
    {
        public List<MeisaishoKubun> MeisaishoKubunCollection { get; set; } = new List<MeisaishoKubun>();
    }

    public partial class BEBankCondition
    {
        public BEBankCondition Clone() => (BEBankCondition)MemberwiseClone();
    }

    public partial class BEBankBranchCondition
    {
        public BEBankBranchCondition Clone() => (BEBankBranchCondition)MemberwiseClone();
    }

    public partial class BEBankAccountCondition
    {
        public BEBankAccountCondition Clone() => (BEBankAccountCondition)MemberwiseClone();
    }
}

namespace TORMETO.Pay.ClientProxy
{
    /// <summary>給与体系の部分を、記憶している給与体系から切り出します。</summary>
    internal static class TaikeiParts
    {
        /// <summary>給与体系基本に、給与体系の Id と更新日時を入れます（基本は給与体系の一部です）。</summary>
        public static BusinessEntityResult<List<BEKyuyoTaikei>> WithKihon(BusinessEntityResult<List<BEKyuyoTaikei>> result)
        {
            result.Target?.ForEach(t =>
            {
                t.TaikeiKihon.Id = t.Id;
                t.TaikeiKihon.UpdateTime = t.UpdateTime;
            });
            return result;
        }

        public static BusinessEntityResult<List<T>> Find<T>(BETaikeiPartCondition condition, Func<BEKyuyoTaikei, IEnumerable<T>> part)
        {
            var ids = new HashSet<int>(condition.KyuyoTaikeiIdCollection);
            var rows = PayServer.Table<BEKyuyoTaikei>().Find(t => ids.Contains(t.Id));
            return new BusinessEntityResult<List<T>> { Target = rows.SelectMany(t => part(t) ?? Enumerable.Empty<T>()).ToList() };
        }
    }

    public partial class CPTaikeiKihon
    {
        /// <summary>給与体系基本（Id と更新日時は給与体系のもの）を取得します。</summary>
        public BusinessEntityResult<List<BETaikeiKihon>> Find(string callerId, BETaikeiKihonCondition condition)
        {
            var taikeis = TaikeiParts.WithKihon(MasterFinder.Find<BEKyuyoTaikei>(condition, t => t.Id)).Target;
            return new BusinessEntityResult<List<BETaikeiKihon>> { Target = taikeis.Select(t => t.TaikeiKihon).ToList() };
        }
    }

    public static partial class CPTaikeiKihonFactory { public static CPTaikeiKihon Create() => new CPTaikeiKihon(); }

    public partial class CPKeisanshiki
    {
        private BusinessEntityResult<List<BEKeisanshiki>> Find(string callerId, BEKeisanshikiCondition condition)
        {
            return TaikeiParts.Find(condition, t => t.Keisanshikis?.Select(k => { k.KyuyoTaikeiId = t.Id; return k; }));
        }

        public IAsyncResult BeginFind(string callerId, BEKeisanshikiCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEKeisanshiki>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEKeisanshiki>>>(asyncResult);
    }

    public static partial class CPKeisanshikiFactory { public static CPKeisanshiki Create() => new CPKeisanshiki(); }

    public partial class CPKeisanTable
    {
        private BusinessEntityResult<List<BEKeisanTable>> Find(string callerId, BEKeisanTableCondition condition)
        {
            return TaikeiParts.Find(condition, t => t.KeisanTables?.Select(k => { k.KyuyoTaikeiId = t.Id; return k; }));
        }

        public IAsyncResult BeginFind(string callerId, BEKeisanTableCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEKeisanTable>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEKeisanTable>>>(asyncResult);
    }

    public static partial class CPKeisanTableFactory { public static CPKeisanTable Create() => new CPKeisanTable(); }

    public partial class CPTaikeiKoumoku
    {
        /// <summary>給与体系の項目を取得します。単価は IsGetKoumokuTanka のときだけ付けます。</summary>
        private BusinessEntityResult<List<BETaikeiKoumoku>> Find(string callerId, BETaikeiKoumokuCondition condition)
        {
            return TaikeiParts.Find(condition, t =>
            {
                var koumoku = t.TaikeiKoumoku ?? new BETaikeiKoumoku();
                koumoku.KyuyoTaikeiId = t.Id;
                if (!condition.IsGetKoumokuTanka)
                {
                    koumoku.KoumokuTankas = null;
                }
                return new[] { koumoku };
            });
        }

        public IAsyncResult BeginFind(string callerId, BETaikeiKoumokuCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BETaikeiKoumoku>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BETaikeiKoumoku>>>(asyncResult);
    }

    public static partial class CPTaikeiKoumokuFactory { public static CPTaikeiKoumoku Create() => new CPTaikeiKoumoku(); }

    public partial class CPTaikeiMeisaishoLayout
    {
        private BusinessEntityResult<List<BETaikeiMeisaishoLayout>> Find(string callerId, BETaikeiMeisaishoLayoutCondition condition)
        {
            return TaikeiParts.Find(condition, t => t.TaikeiMeisaishoLayout == null ? null : new[] { t.TaikeiMeisaishoLayout }.Select(l => { l.KyuyoTaikeiId = t.Id; return l; }));
        }

        public IAsyncResult BeginFind(string callerId, BETaikeiMeisaishoLayoutCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BETaikeiMeisaishoLayout>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BETaikeiMeisaishoLayout>>>(asyncResult);
    }

    public static partial class CPTaikeiMeisaishoLayoutFactory { public static CPTaikeiMeisaishoLayout Create() => new CPTaikeiMeisaishoLayout(); }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEBank
    {
        public string Name { get; set; }
    }

    public partial class BEBankBranch
    {
        public string Name { get; set; }
    }

    public partial class BEBankAccount
    {
        /// <summary>口座番号。</summary>
        public string AccountNo { get; set; }
    }
}
