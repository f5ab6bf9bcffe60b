// Stand-in for staff entities of TORMETO.Pay.BusinessEntity.Shain that the load helpers and PayClTool read, and
// their proxies on the in-memory Pay server (stubs/ClientProxy/PayServer.cs): staff reservations (社員予約), staff
// images, monthly wage input, the monthly statement conditions, the staff lock (whole table or record by record)
// with its lock records, and the staff on the roll at a condition's base date (Kijunbi).
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.BaseFramework
{
    /// <summary>ロックの記録を持つエンティティの結果。</summary>
    [Serializable]
    public partial class BusinessEntityWithLockResultList<T> : BusinessEntityResult<T>
    {
        /// <summary>表全体のロック。</summary>
        public BEExclusiveRecord ExclusiveRecord { get; set; }
        /// <summary>行ごとのロック。</summary>
        public List<BEExclusiveRecord> ExclusiveRecordList { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    public partial class BEShainReserveCondition : BEMasterConditionBase
    {
    }

    public partial class BEShainImage
    {
        public int Id { get; set; }
    }

    public partial class BEShainImageCondition : BEMasterConditionBase
    {
        /// <summary>対象の社員 Id（null なら全員）。</summary>
        public List<int> ShainIdCollection { get; set; }
    }

    /// <summary>月次の賃金入力。</summary>
    [Serializable]
    public partial class BEGetsujiChinginNyuryoku : BusinessEntityBase
    {
        public int Id { get; set; }
    }

    [Serializable]
    public partial class BEGetsujiChinginNyuryokuCondition : BEMasterConditionBase
    {
    }

    /// <summary>給与・賞与明細の検索条件。</summary>
    [Serializable]
    public partial class BEGetsujiCondition
    {
        public List<IntDate> SikyubiCollection { get; set; } = new List<IntDate>();
        public KyuSho KyuSho { get; set; }
        /// <summary>月回コード（1～13、一時払いは14～）。</summary>
        public short TsukiCode { get; set; }
    }

    /// <summary>給与・賞与明細の並び順付き検索条件。</summary>
    [Serializable]
    public partial class BEGetsujiOrderCondition
    {
        public List<IntDate> SikyubiCollection { get; set; } = new List<IntDate>();
        public KyuSho KyuSho { get; set; }
        public short TsukiCode { get; set; }
    }
}

namespace TORMETO.Pay.ClientProxy
{
    /// <summary>基準日の在籍者。</summary>
    internal static class ShainRoll
    {
        /// <summary>条件に基準日があれば、その日に在籍している社員（入社日がその日以前で、退職日がないかその日以後）だけにします。</summary>
        public static BusinessEntityResult<List<BEShainInformation>> OnRoll(BusinessEntityResult<List<BEShainInformation>> result, BEShainInformationCondition condition)
        {
            var kijunbi = condition?.Kijunbi;
            if (kijunbi.HasValue && result.Target != null)
            {
                result.Target.RemoveAll(s => (s.Shain.NyushaDate != IntDate.Empty && s.Shain.NyushaDate > kijunbi.Value)
                    || (s.Shain.TaishokuDate != IntDate.Empty && s.Shain.TaishokuDate < kijunbi.Value));
            }
            return result;
        }
    }

    public partial class CPShainReserve
    {
        public IAsyncResult BeginFind(string callerId, BEShainReserveCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEShainReserve>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEShainReserve>>>(asyncResult);
    }

    public partial class CPShainImage
    {
        public IAsyncResult BeginFind(string callerId, BEShainImageCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEShainImage>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEShainImage>>>(asyncResult);
    }

    public partial class CPGetsujiChinginNyuryoku
    {
        public BusinessEntityResult<List<BEGetsujiChinginNyuryoku>> Find(string callerId, BEGetsujiChinginNyuryokuCondition condition) => MasterFinder.Find<BEGetsujiChinginNyuryoku>(condition, g => g.Id);

        public BusinessEntityResult<List<BEGetsujiChinginNyuryoku>> FindZennen(string callerId, BEGetsujiChinginNyuryokuCondition condition)
        {
            condition = condition ?? new BEGetsujiChinginNyuryokuCondition();
            condition.IsZennen = true;
            return Find(callerId, condition);
        }

        public IAsyncResult BeginFind(string callerId, BEGetsujiChinginNyuryokuCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEGetsujiChinginNyuryoku>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEGetsujiChinginNyuryoku>>>(asyncResult);
        public IAsyncResult BeginFindZennen(string callerId, BEGetsujiChinginNyuryokuCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => FindZennen(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEGetsujiChinginNyuryoku>> EndFindZennen(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEGetsujiChinginNyuryoku>>>(asyncResult);
    }

    public static partial class CPGetsujiChinginNyuryokuFactory { public static CPGetsujiChinginNyuryoku Create() => new CPGetsujiChinginNyuryoku(); }

    public partial class CPShainInformation
    {
        private const string ShainTableName = "ShainInformation";

        /// <summary>
        /// 社員を取得してロックします。isPartial なら取得した社員の行ごとに、そうでなければ表全体をロックします。
        /// 他の呼び出し元がロックしていれば UpdateConflict で、何もロックしません。
        /// </summary>
        private BusinessEntityWithLockResultList<List<BEShainInformation>> AllLock(string callerId, BEShainInformationCondition condition, bool isPartial)
        {
            var found = Find(callerId, condition);
            var ids = isPartial ? found.Target.Select(s => s.Id).ToList() : new List<int> { 0 };
            var conflicts = PayServer.LockRecords(callerId, ShainTableName, ids);
            var result = new BusinessEntityWithLockResultList<List<BEShainInformation>>();
            if (conflicts.Count > 0)
            {
                result.Status = BusinessStatus.UpdateConflict;
                result.SetErrorInfo("Locked", "他の処理が社員を使用中です。");
                return result;
            }
            result.Target = found.Target;
            var records = ids.Select(id => new BEExclusiveRecord()).ToList();
            if (isPartial)
            {
                result.ExclusiveRecordList = records;
            }
            else
            {
                result.ExclusiveRecord = records[0];
            }
            return result;
        }

        public IAsyncResult BeginAllLock(string callerId, BEShainInformationCondition condition, bool isPartial, AsyncCallback callback, object state) => AsyncCall.Begin(() => AllLock(callerId, condition, isPartial), callback, state);
        public BusinessEntityWithLockResultList<List<BEShainInformation>> EndAllLock(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityWithLockResultList<List<BEShainInformation>>>(asyncResult);
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    /// <summary>社員が参照されている情報。</summary>
    [Serializable]
    public partial class BEShainReferValue
    {
    }

    public partial class BEShainInformation
    {
        public BEShainReferValue ShainReferValue { get; set; }
    }

}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEBankAccountInformation
    {
        /// <summary>口座の Id。</summary>
        public int Id => BankAccount?.Id ?? 0;
    }
}
