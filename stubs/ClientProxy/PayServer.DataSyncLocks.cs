// Stand-in for the Pay server parts that the data sync calls through TORMETO.Pay.ClientProxy and the
// framework's exclusive records: locking a whole master or a batch of its records for the sync (a record another
// caller holds is refused; one the caller already holds is a repeated lock), releasing a batch of locks, the result
// types these return, the batch-modify result, and the default refund / collection setting (還付徴収設定) a new staff
// takes (the one stored in the Pay server, or an empty setting when none is stored).
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.BaseFramework
{
    /// <summary>レコードを特定する複合キー（空のキーはマスター全体を表します）。</summary>
    [Serializable]
    public partial class MultipleKey
    {
        public static readonly MultipleKey Empty = new MultipleKey();

        public MultipleKey(params int[] keys)
        {
            Keys = keys ?? new int[0];
        }

        public int[] Keys { get; }
    }

    public partial class BEExclusiveRecord
    {
        /// <summary>ロックの対象のキー（空のときはマスター全体）。</summary>
        public MultipleKey TargetMultipleKey { get; set; }
    }

    /// <summary>1件のロックの結果。</summary>
    public partial class BusinessLockResult : BusinessResult
    {
        public BEExclusiveRecord ExclusiveRecord { get; set; }

        /// <summary>呼出元がすでに持っていたロックか。</summary>
        public bool? IsRepeatedLock { get; set; }
    }

    /// <summary>複数件のロックの結果。</summary>
    public partial class BusinessRecordLocksResult : BusinessResult
    {
        public List<BEExclusiveRecord> ExclusiveRecords { get; set; } = new List<BEExclusiveRecord>();
        public bool IsRepeatedLock { get; set; }
        public List<bool> IsRepeatedLocks { get; set; } = new List<bool>();
    }

    /// <summary>排他の結果（ロックしたレコードの一覧）。</summary>
    public partial class BIExclusiveRecordResult : BusinessResult
    {
        public List<BEExclusiveRecord> LockedRecords { get; set; }
    }

    /// <summary>一括更新の結果。</summary>
    public partial class BusinessEntityBatchModifyResult<T> : BusinessEntityResult<T>
    {
    }
}

namespace TORMETO.BaseFramework.ClientProxy
{
    public partial class CPExclusiveRecord
    {
        /// <summary>複数のレコードのロックを解除します。</summary>
        public BusinessResult BatchUnlock(string callerId, List<BEExclusiveRecord> records)
        {
            records.ForEach(record => PayServer.UnlockRecord(callerId, record.Name, record.RecordId));
            return new BusinessResult();
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    /// <summary>還付徴収設定。</summary>
    [Serializable]
    public partial class BEKanpuChoshuSettei : BusinessEntityBase
    {
        public int Id { get; set; }
        public KanpuType KanpuFlg { get; set; }
        public short KanpuSaki { get; set; }
    }

    public partial class BEShainNenchoMeisai
    {
        public short KanpuSaki { get; set; }
    }
}

namespace TORMETO.Pay.ClientProxy
{
    /// <summary>給与のマスターの排他のプロキシ。</summary>
    public partial class CPPayExclusiveRecord
    {
        /// <summary>マスター（キーが空のときはマスター全体、RecordId 0）をロックします。</summary>
        public BusinessLockResult Lock(string callerId, BEExclusiveRecord record, string displayName)
        {
            var result = new BusinessLockResult();
            var id = record.TargetMultipleKey?.Keys.FirstOrDefault() ?? 0;
            var repeated = PayServer.HoldsRecord(callerId, record.Name, id);
            if (PayServer.LockRecords(callerId, record.Name, new[] { id }).Count > 0)
            {
                result.SetErrorInfo("PAY-EXR-614", displayName + "はほかのユーザーが使用中です。");
                return result;
            }
            result.ExclusiveRecord = new BEExclusiveRecord { Name = record.Name, RecordId = id, TargetMultipleKey = record.TargetMultipleKey };
            result.IsRepeatedLock = repeated;
            return result;
        }

        /// <summary>マスターの複数のレコードをまとめてロックします（1件でもほかの呼出元が持っていればロックしません）。</summary>
        public BusinessRecordLocksResult BatchLock(string callerId, BEExclusiveRecord record, List<MultipleKey> keys, string displayName)
        {
            var result = new BusinessRecordLocksResult();
            var ids = keys.Select(key => key.Keys.FirstOrDefault()).ToList();
            var repeated = ids.Select(id => PayServer.HoldsRecord(callerId, record.Name, id)).ToList();
            if (PayServer.LockRecords(callerId, record.Name, ids).Count > 0)
            {
                result.SetErrorInfo("PAY-EXR-614", displayName + "はほかのユーザーが使用中です。");
                return result;
            }
            result.ExclusiveRecords.AddRange(ids.Select(id => new BEExclusiveRecord { Name = record.Name, RecordId = id, TargetMultipleKey = new MultipleKey(id) }));
            result.IsRepeatedLocks.AddRange(repeated);
            result.IsRepeatedLock = repeated.Count > 0 && repeated.All(flag => flag);
            return result;
        }
    }

    public static partial class CPPayExclusiveRecordFactory
    {
        public static CPPayExclusiveRecord Create() => new CPPayExclusiveRecord();
    }

    /// <summary>還付徴収のプロキシ。</summary>
    public partial class CPKanpuChoshu
    {
        /// <summary>新しい社員の既定の還付徴収設定（登録されたもの。なければ空の設定）を返します。</summary>
        public BusinessEntityResult<BEKanpuChoshuSettei> GetDefaultKanpuChoshuSettei(string callerId)
        {
            return new BusinessEntityResult<BEKanpuChoshuSettei>
            {
                Target = PayServer.Table<BEKanpuChoshuSettei>().Find().FirstOrDefault() ?? new BEKanpuChoshuSettei(),
            };
        }
    }

    public static partial class CPKanpuChoshuFactory
    {
        public static CPKanpuChoshu Create() => new CPKanpuChoshu();
    }

    public static partial class PayServer
    {
        /// <summary>呼出元がそのレコードのロックを持っているか。</summary>
        public static bool HoldsRecord(string callerId, string tableName, int id)
        {
            lock (s_Sync)
            {
                return s_RecordLocks.TryGetValue(tableName + "#" + id, out var holder) && holder == callerId;
            }
        }
    }
}
