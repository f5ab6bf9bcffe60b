// Stand-in for the master copy of the Pay server and the result types of the maker's framework it answers with:
// BEMasterResultList (one result per copied entity), IEntityId, ResultFailureType and the PayExGetFailureType
// extension that reads the failure kind from a result's error code. The copy itself runs on the in-memory PayServer:
// it copies the source row's values into each destination row, in order, and stops at the first destination it can't write.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Tool;


namespace TORMETO.Pay.BusinessEntity.Tool
{
    /// <summary>処理が失敗した理由。</summary>
    public enum ResultFailureType
    {
        /// <summary>なし（成功、または理由の分類がない失敗）。</summary>
        None,
        /// <summary>他のユーザーによって削除されていた。</summary>
        AlreadyDeleted,
    }

    public static partial class PayResultExtensions
    {
        /// <summary>処理結果のエラーコードから、失敗した理由を取得します。</summary>
        public static ResultFailureType PayExGetFailureType(this BusinessResult result)
        {
            return Enum.TryParse(result.ErrorCode, out ResultFailureType type) ? type : ResultFailureType.None;
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>マスタの一括処理の結果（エンティティごとの結果の一覧）。</summary>
    [Serializable]
    public partial class BEMasterResultList<T> : BusinessEntityResult<List<T>>
    {
    }
}

namespace TORMETO.Pay.ClientProxy
{
    /// <summary>The Pay server's master copy.</summary>
    public static partial class PayMasterCopy
    {
        /// <summary>
        /// Copies the values of the source row into each destination row (copyValues(source, dest)) and stores it.
        /// A destination row that is gone gives a result with the error code AlreadyDeleted and the copy goes on;
        /// a destination row another caller has locked gives an error result and the copy stops there.
        /// A source row that is gone fails the whole copy. The caller holds each destination's lock while it is written
        /// and lets go of its locks when the copy ends.
        /// </summary>
        public static BEMasterResultList<BusinessEntityResult<T>> Copy<T>(string callerId, int sourceId, IEnumerable<int> destIds, Action<T, T> copyValues)
            where T : class, new()
        {
            var table = PayServer.Table<T>();
            var list = new BEMasterResultList<BusinessEntityResult<T>> { Target = new List<BusinessEntityResult<T>>() };
            T source = table.Get(sourceId);
            if (source == null)
            {
                list.Status = BusinessStatus.Error;
                list.SetErrorInfo(ResultFailureType.AlreadyDeleted.ToString(), "コピー元は、他のユーザーによって削除されていました。");
                return list;
            }
            try
            {
                foreach (int destId in destIds)
                {
                    var result = new BusinessEntityResult<T>();
                    list.Target.Add(result);
                    T dest = table.Get(destId);
                    if (dest == null)
                    {
                        dest = new T();
                        typeof(T).GetProperty("Id").SetValue(dest, destId);
                        result.Target = dest;
                        result.Status = BusinessStatus.Error;
                        result.SetErrorInfo(ResultFailureType.AlreadyDeleted.ToString(), "他のユーザーによって削除されていました。");
                        continue;
                    }
                    result.Target = dest;
                    if (PayServer.LockRecords(callerId, typeof(T).Name, new[] { destId }).Count > 0)
                    {
                        result.Status = BusinessStatus.Error;
                        result.SetErrorInfo("RecordLocked", "他のユーザーが使用中です。");
                        break;
                    }
                    copyValues(source, dest);
                    result.Status = table.Modify(dest, out T stored);
                    result.Target = stored ?? dest;
                }
            }
            finally
            {
                PayServer.UnlockRecords(callerId);
            }
            return list;
        }
    }
}
