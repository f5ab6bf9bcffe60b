// Stand-in for the Pay server's write side that the data sync calls through TORMETO.Pay.ClientProxy:
// creating, modifying and re-coding staff (one or a batch; a code another staff uses is refused; a batch is checked
// whole before any row is written), adding / modifying / erasing staff reserves, modifying, re-coding and erasing
// posts, and writing a department tree in one batch (an erased department's sync rows go with it). Rows are kept in
// the PayServer tables; a row changed by someone else since it was read is an update conflict (PayTable.Modify).
// Also the framework bits the sync reads beside them: the pair state of a pair id, a process lock's started flag,
// the "attendance only" user permission, the erase flag that lets a staff skip validation, and a department tree
// rebuilt from its flat list.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Tool;

namespace TORMETO.Pay.ClientProxy
{
    public partial class CPShainInformation
    {
        /// <summary>社員情報を登録します。</summary>
        public BusinessEntityResult<BEShainInformation> Create(string callerId, BEShainInformation shain)
        {
            var result = new BusinessEntityResult<BEShainInformation>();
            var table = PayServer.Table<BEShainInformation>();
            if (table.Find(other => other.Shain.Code == shain.Shain.Code).Count > 0)
            {
                result.SetErrorInfo("PAY-SHN-409", string.Format("社員コード '{0}' は既に登録されています。", shain.Shain.Code));
                return result;
            }
            result.Target = table.Create(shain);
            result.Target.Shain.Id = result.Target.Id;
            table.Modify(result.Target, out var stored);
            result.Target = stored;
            return result;
        }

        /// <summary>社員情報を更新します（acquireType は返す社員情報の範囲です。画像を含むときは社員の画像も置き換えます）。</summary>
        public BusinessEntityResult<BEShainInformation> Modify(string callerId, BEShainInformation shain, ShainAcquireType acquireType)
        {
            var result = new BusinessEntityResult<BEShainInformation>();
            var before = PayServer.Table<BEShainInformation>().Find(other => other.Id == shain.Id).FirstOrDefault();
            var status = PayServer.Table<BEShainInformation>().Modify(shain, out var stored);
            if (status != BusinessStatus.Success)
            {
                result.SetErrorInfo("PAY-SHN-" + status, status == BusinessStatus.UpdateConflict
                    ? "他のユーザーによって社員情報が更新されています。" : "選択された社員は他のユーザーによって削除されています。");
                return result;
            }
            WriteSyncIds(stored, before);
            if (acquireType.HasFlag(ShainAcquireType.ShainImage) && shain.ShainImage != null)
            {
                PayServer.Table<BEShainImage>().EraseWhere(image => image.ShainId == shain.Id);
                shain.ShainImage.ForEach(image => PayServer.Table<BEShainImage>().Create(PayServer.Copy(image)));
            }
            result.Target = stored;
            return result;
        }

        /// <summary>
        /// 社員情報の同期IDのうちこの更新で変わったものを、給与の人給マスター同期情報に書き込みます（更新日時も新しくなります）。
        /// 変わらない同期IDは書きません（同期情報だけがほかで更新されていることがあります）。
        /// </summary>
        private static void WriteSyncIds(BEShainInformation shain, BEShainInformation before)
        {
            var table = PayServer.Table<BEJPMasterSync>();
            foreach (var pair in shain.ShainSyncIdDictionary.Where(pair => pair.Value != Guid.Empty
                && (before == null || !before.ShainSyncIdDictionary.TryGetValue(pair.Key, out var old) || old != pair.Value)))
            {
                var sync = table.Find(row => row.MasterType == pair.Key && row.MasterId == shain.Id).FirstOrDefault();
                if (sync != null && sync.SyncId != pair.Value)
                {
                    sync.SyncId = pair.Value;
                    table.Modify(sync, out _);
                }
            }
        }

        /// <summary>複数の社員のコードをまとめて変更します。変更後のコードが重なるときはどの社員も変更しません。</summary>
        public BusinessEntityResult<List<BEShainInformation>> BatchChangeCode(string callerId, List<BEShainInformation> shainList)
        {
            var result = new BusinessEntityResult<List<BEShainInformation>>();
            var changedIds = new HashSet<int>(shainList.Select(shain => shain.Id));
            var codes = PayServer.Table<BEShainInformation>().Find(other => !changedIds.Contains(other.Id)).Select(other => other.Shain.Code)
                .Concat(shainList.Select(shain => shain.Shain.Code)).ToList();
            var duplicate = codes.GroupBy(code => code).FirstOrDefault(group => group.Count() > 1);
            if (duplicate != null)
            {
                result.SetErrorInfo("PAY-SHN-409", string.Format("社員コード '{0}' は既に登録されています。", duplicate.Key));
                return result;
            }
            result.Target = new List<BEShainInformation>();
            foreach (var shain in shainList)
            {
                var changed = ChangeCode(callerId, shain);
                if (changed.Status != BusinessStatus.Success)
                {
                    result.SetErrorInfo(changed.ErrorCode, changed.ErrorMessage);
                    return result;
                }
                result.Target.Add(changed.Target);
            }
            return result;
        }
    }

    public partial class CPShainReserve
    {
        /// <summary>社員の予約情報を追加・変更・削除します。</summary>
        public BusinessEntityResult<List<BEShainReserve>> Modify(string callerId, List<BEShainReserve> createList,
            List<BEShainReserve> modifyList, List<BEShainReserve> eraseList)
        {
            var result = new BusinessEntityResult<List<BEShainReserve>> { Target = new List<BEShainReserve>() };
            var table = PayServer.Table<BEShainReserve>();
            foreach (var reserve in eraseList ?? new List<BEShainReserve>())
            {
                table.Erase(reserve.Id);
            }
            foreach (var reserve in modifyList ?? new List<BEShainReserve>())
            {
                var status = table.Modify(reserve, out var stored);
                if (status != BusinessStatus.Success)
                {
                    result.SetErrorInfo("PAY-RSV-" + status, "他のユーザーによって予約情報が更新されています。");
                    return result;
                }
                result.Target.Add(stored);
            }
            foreach (var reserve in createList ?? new List<BEShainReserve>())
            {
                result.Target.Add(table.Create(reserve));
            }
            return result;
        }
    }

    public partial class CPKaisha
    {
        /// <summary>会社基本情報を更新します。</summary>
        public BusinessEntityResult<BEKaisha> Modify(string callerId, BEKaisha kaisha)
        {
            var result = new BusinessEntityResult<BEKaisha>();
            var status = PayServer.Table<BEKaisha>().Modify(kaisha, out var stored);
            if (status != BusinessStatus.Success)
            {
                result.SetErrorInfo("PAY-KSH-" + status, "他のユーザーによって会社基本情報が更新されています。");
                return result;
            }
            result.Target = stored;
            return result;
        }
    }

    public partial class CPYakushoku
    {
        /// <summary>役職を登録します。ほかの役職が使っているコードでは登録できません。</summary>
        public BusinessEntityResult<BEYakushoku> Create(string callerId, BEYakushoku yakushoku)
        {
            var result = new BusinessEntityResult<BEYakushoku>();
            if (PayServer.Table<BEYakushoku>().Find(other => other.Code == yakushoku.Code).Count > 0)
            {
                result.SetErrorInfo("PAY-YKS-409", string.Format("役職コード '{0}' は既に登録されています。", yakushoku.Code));
                return result;
            }
            result.Target = PayServer.Table<BEYakushoku>().Create(yakushoku);
            return result;
        }

        /// <summary>役職を更新します。</summary>
        public BusinessEntityResult<BEYakushoku> Modify(string callerId, BEYakushoku yakushoku)
        {
            var result = new BusinessEntityResult<BEYakushoku>();
            var status = PayServer.Table<BEYakushoku>().Modify(yakushoku, out var stored);
            if (status != BusinessStatus.Success)
            {
                result.SetErrorInfo("PAY-YKS-" + status, status == BusinessStatus.UpdateConflict
                    ? "他のユーザーによって役職が更新されています。" : "選択された役職は他のユーザーによって削除されています。");
                return result;
            }
            result.Target = stored;
            return result;
        }

        /// <summary>役職のコードを変更します。ほかの役職が使っているコードには変更できません。</summary>
        public BusinessEntityResult<BEYakushoku> ChangeCode(string callerId, BEYakushoku yakushoku)
        {
            if (PayServer.Table<BEYakushoku>().Find(other => other.Id != yakushoku.Id && other.Code == yakushoku.Code).Count > 0)
            {
                var result = new BusinessEntityResult<BEYakushoku>();
                result.SetErrorInfo("PAY-YKS-409", string.Format("役職コード '{0}' は既に登録されています。", yakushoku.Code));
                return result;
            }
            return Modify(callerId, yakushoku);
        }

        /// <summary>役職を削除します。</summary>
        public BusinessResult Erase(string callerId, BEYakushoku yakushoku)
        {
            var result = new BusinessResult();
            if (!PayServer.Table<BEYakushoku>().Erase(yakushoku.Id))
            {
                result.SetErrorInfo(ResultFailureType.AlreadyDeleted.ToString(), "選択された役職は他のユーザーによって削除されています。");
            }
            return result;
        }
    }

    public partial class CPBumon
    {
        /// <summary>部門の木をまとめて保存します（木にない部門はその同期情報とともに削除し、Id のない部門は登録します）。</summary>
        public BusinessEntityBatchModifyResult<List<BEBumon>> BatchModify(string callerId, List<BEBumon> treeBumonList)
        {
            var result = new BusinessEntityBatchModifyResult<List<BEBumon>> { Target = new List<BEBumon>() };
            var table = PayServer.Table<BEBumon>();
            var parallel = BEBumon.GetParallel(treeBumonList).ToList();
            var keptIds = new HashSet<int>(parallel.Select(bumon => bumon.Id));
            foreach (var erased in table.Find(bumon => !keptIds.Contains(bumon.Id) && bumon.Level > 0))
            {
                table.Erase(erased.Id);
                PayServer.Table<BEJPMasterSync>().EraseWhere(sync => sync.MasterType == JPIntegrationMasterType.Org && sync.MasterId == erased.Id);
            }
            foreach (var bumon in parallel)
            {
                var children = bumon.Children;
                bumon.Children = null;
                if (bumon.Id == 0 || table.Get(bumon.Id) == null)
                {
                    result.Target.Add(table.Create(bumon));
                }
                else
                {
                    var status = table.Modify(bumon, out var stored);
                    if (status != BusinessStatus.Success)
                    {
                        result.SetErrorInfo("PAY-BMN-" + status, "他のユーザーによって部門が更新されています。");
                        return result;
                    }
                    result.Target.Add(stored);
                }
                bumon.Children = children;
            }
            return result;
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEJPMasterSync
    {
        /// <summary>対の ID から対の状態を返します（-1 は連動対象外、0 は未設定）。</summary>
        public static JPPairMasterIdState GetJPPairMasterIdState(int pairMasterId)
        {
            if (pairMasterId == -1)
            {
                return JPPairMasterIdState.OutOfIntegration;
            }
            return pairMasterId == 0 ? JPPairMasterIdState.PairIsEmpty : JPPairMasterIdState.Pair;
        }
    }

    public partial class BEPayAreaUser
    {
        /// <summary>入力・参照権限が「勤怠のみ」の使用者か。</summary>
        public bool KintaiOnly { get; set; }
    }

    public static partial class BumonListExtensions
    {
        /// <summary>各部門の子を、すべての部門の並列リストから親 Id で組み立てます。</summary>
        public static void SetChildren(this List<BEBumon> bumonList, IEnumerable<BEBumon> parallelBumons)
        {
            var all = parallelBumons.ToList();
            foreach (var bumon in bumonList)
            {
                bumon.Children = all.Where(child => child.ParentId == bumon.Id && child.Id != bumon.Id).ToList();
                bumon.Children.SetChildren(all);
            }
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    public partial class BEShainInformation
    {
        /// <summary>削除のために妥当性チェックを除外するか。</summary>
        public bool ExceptValidateByErase { get; set; }
    }
}

namespace TORMETO.BaseFramework
{
    public partial class BIExclusiveProcessResult
    {
        /// <summary>排他を開始できたか。</summary>
        public bool IsStarted => Status == BusinessStatus.Success && StartedProcess != null;
    }
}
