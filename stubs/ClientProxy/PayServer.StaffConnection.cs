// Stand-in for the Pay server parts that the staff connection calls through TORMETO.Pay.ClientProxy:
// the log-on Pay area user, getting a staff record with a record lock (BEExclusiveRecord, released through
// CPExclusiveRecordFactory), erasing a staff (with its sync rows), changing a staff code (a code another staff holds is refused),
// the staff images and reservations, and the id / master-id conditions of the finds. Everything is kept in the
// in-memory PayServer tables.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.BaseFramework
{
    /// <summary>レコードの排他情報（表の名前とレコードの ID）。</summary>
    [Serializable]
    public partial class BEExclusiveRecord : BusinessEntityBase
    {
        public string Name { get; set; }
        public int RecordId { get; set; }
    }

    public partial class BusinessEntityWithLockResult<T>
    {
        /// <summary>取得時にロックしたレコードの排他情報です。</summary>
        public BEExclusiveRecord ExclusiveRecord { get; set; }
    }
}

namespace TORMETO.BaseFramework.ClientProxy
{
    /// <summary>レコードの排他のプロキシ。</summary>
    public partial class CPExclusiveRecord
    {
        /// <summary>レコードのロックを解除します。</summary>
        public BusinessResult Unlock(string callerId, BEExclusiveRecord record)
        {
            PayServer.UnlockRecord(callerId, record.Name, record.RecordId);
            return new BusinessResult();
        }
    }

    public static partial class CPExclusiveRecordFactory
    {
        public static CPExclusiveRecord Create() => new CPExclusiveRecord();
    }
}

namespace TORMETO.Pay.ClientProxy
{
    public static partial class PayServer
    {
        /// <summary>呼出元が持つ1レコードのロックを解除します。</summary>
        public static void UnlockRecord(string callerId, string tableName, int id)
        {
            lock (s_Sync)
            {
                var key = tableName + "#" + id;
                if (s_RecordLocks.TryGetValue(key, out var holder) && holder == callerId)
                {
                    s_RecordLocks.Remove(key);
                }
            }
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>コードの前ゼロ方式。</summary>
    public enum FillZeroType
    {
        NotUse,
        Use,
    }

    public partial class BEKaisha
    {
        /// <summary>社員コードの前ゼロ方式です。</summary>
        public FillZeroType ShainCodeFillZero { get; set; }
    }

    /// <summary>給与側の使用者（ログオンしている利用者の権限）。</summary>
    [Serializable]
    public partial class BEPayAreaUser : BusinessEntityBase
    {
        public int Id { get; set; }
        /// <summary>呼出元（ログオンしている利用者）です。</summary>
        public string CallerId { get; set; }
        /// <summary>データ領域の管理者か。</summary>
        public bool IsAreaAdmin { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEJPMasterSyncCondition
    {
        public int MasterId { get; set; }
        public WhereQueryOperator? MasterIdOperator { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    public partial class BEShain
    {
        /// <summary>社員の行の更新日時です（社員情報を保存したときの日時）。</summary>
        public DateTime UpdateTime { get; set; }
    }

    public partial class BEShainInformationCondition
    {
        public List<int> IdCollection { get; set; }
        public WhereQueryOperator? IdOperator { get; set; }
    }

    /// <summary>社員情報を1件取得するときの条件。</summary>
    [Serializable]
    public partial class BEShainInformationGetCondition
    {
        public ShainAcquireType ShainAcquireType { get; set; }
    }

    /// <summary>社員の画像の検索条件。</summary>
    [Serializable]
    public partial class BEShainImageCondition
    {
        public int ShainId { get; set; }
        public WhereQueryOperator? ShainIdOperator { get; set; }
        public bool GetImage { get; set; }
        public bool GetImageHash { get; set; }
    }

    /// <summary>社員の予約情報（所属・役職）の検索条件。</summary>
    [Serializable]
    public partial class BEShainReserveCondition
    {
        public int ShainId { get; set; }
        public WhereQueryOperator? ShainIdOperator { get; set; }
    }

    public partial class BEShainInformation
    {
        /// <summary>人事の社員基本情報に連動する項目（コード、氏名、フリガナ、生年月日）が変わったか。</summary>
        public bool IsChangedIntegrationValue_StaffBasic(BEShainInformation other)
        {
            return Shain.Code != other.Shain.Code || Shain.Sei != other.Shain.Sei || Shain.Mei != other.Shain.Mei
                || Shain.SeiKana != other.Shain.SeiKana || Shain.MeiKana != other.Shain.MeiKana || Shain.Birthday != other.Shain.Birthday;
        }

        /// <summary>指定のマスター種類の同期IDを新しく振り直します。</summary>
        public void SetNewSyncId(List<JPIntegrationMasterType> masterTypes)
        {
            foreach (var masterType in masterTypes)
            {
                ShainSyncIdDictionary[masterType] = Guid.NewGuid();
            }
        }
    }

    /// <summary>社員情報の一覧のツール。</summary>
    public static partial class BEShainInformationListExtension
    {
        /// <summary>社員の各マスターの参照を、マスター情報の同じ Id の行に結び付けます。</summary>
        public static void JoinMaster(this List<BEShainInformation> shainList, BEMasterInformation masterInfo, bool withZennen)
        {
            shainList.ForEach(shain => shain.SetMaster(masterInfo));
        }
    }
}

namespace TORMETO.Pay.ClientProxy
{
    public partial class CPPayAreaUser
    {
        /// <summary>呼出元（ログオンしている利用者）の給与側の使用者を取得します。</summary>
        public BusinessEntityResult<BEPayAreaUser> GetLogOnPayUser(string callerId)
        {
            var result = new BusinessEntityResult<BEPayAreaUser>();
            var user = PayServer.Table<BEPayAreaUser>().Find(u => u.CallerId == callerId).FirstOrDefault();
            if (user == null)
            {
                result.SetErrorInfo("PAY-USR-404", "使用者が登録されていません。");
                return result;
            }
            result.Target = user;
            return result;
        }
    }

    public partial class CPShainInformation
    {
        /// <summary>社員情報を1件取得します。ロックするときはほかの呼出元がロック中ならエラーです。</summary>
        public BusinessEntityWithLockResult<BEShainInformation> Get(string callerId, int id, BEShainInformationGetCondition condition, bool isLock)
        {
            var result = new BusinessEntityWithLockResult<BEShainInformation>();
            var shain = PayServer.Table<BEShainInformation>().Get(id);
            if (shain == null)
            {
                result.SetErrorInfo(ResultFailureType.AlreadyDeleted.ToString(), "選択された社員は他のユーザーによって削除されています。");
                return result;
            }
            if (isLock)
            {
                string name = typeof(BEShainInformation).Name;
                if (PayServer.LockRecords(callerId, name, new[] { id }).Count > 0)
                {
                    result.SetErrorInfo("PAY-EXR-614", "選択された社員はほかのユーザーが使用中です。");
                    return result;
                }
                result.ExclusiveRecord = new BEExclusiveRecord { Name = name, RecordId = id };
            }
            result.Target = shain;
            return result;
        }

        /// <summary>社員情報を削除します（社員の画像と予約情報、社員マスターの同期情報も削除します）。</summary>
        public BusinessResult Erase(string callerId, BEShainInformation shain)
        {
            var result = new BusinessResult();
            if (!PayServer.Table<BEShainInformation>().Erase(shain.Id))
            {
                result.SetErrorInfo(ResultFailureType.AlreadyDeleted.ToString(), "選択された社員は他のユーザーによって削除されています。");
                return result;
            }
            PayServer.Table<BEShainImage>().EraseWhere(image => image.ShainId == shain.Id);
            PayServer.Table<BEShainReserve>().EraseWhere(reserve => reserve.ShainId == shain.Id);
            PayServer.Table<BEJPMasterSync>().EraseWhere(sync => sync.MasterId == shain.Id && BEShainInformation.StaffJPIntegrationMasterTypes.Contains(sync.MasterType));
            return result;
        }

        /// <summary>社員コードを変更します。ほかの社員が使っているコードには変更できません。</summary>
        public BusinessEntityResult<BEShainInformation> ChangeCode(string callerId, BEShainInformation shain)
        {
            var result = new BusinessEntityResult<BEShainInformation>();
            var table = PayServer.Table<BEShainInformation>();
            if (table.Find(other => other.Id != shain.Id && other.Shain.Code == shain.Shain.Code).Count > 0)
            {
                result.SetErrorInfo("PAY-SHN-409", string.Format("社員コード '{0}' は既に登録されています。", shain.Shain.Code));
                return result;
            }
            shain.Shain.UpdateTime = PayServer.NextTime();
            var status = table.Modify(shain, out var stored);
            if (status != BusinessStatus.Success)
            {
                result.SetErrorInfo("PAY-SHN-" + status, "社員情報を更新できませんでした。");
                return result;
            }
            result.Target = stored;
            return result;
        }
    }

    /// <summary>社員の画像のプロキシ。</summary>
    public partial class CPShainImage
    {
        /// <summary>社員の画像を検索します（画像を求めないときは画像を外し、ハッシュを求めるときは画像から計算します）。</summary>
        public BusinessEntityResult<List<BEShainImage>> Find(string callerId, BEShainImageCondition condition)
        {
            var images = PayServer.Table<BEShainImage>().Find(image => (condition.ShainIdOperator != WhereQueryOperator.Equal || image.ShainId == condition.ShainId)
                && (condition.ShainIdCollection == null || condition.ShainIdCollection.Contains(image.ShainId))
                && (condition.TypeOperator != WhereQueryOperator.In || condition.TypeCollection.Contains(image.Type)));
            foreach (var image in images)
            {
                if (condition.GetImageHash && image.Image != null)
                {
                    using (var sha = System.Security.Cryptography.SHA256.Create())
                    {
                        image.ImageHash = sha.ComputeHash(image.Image);
                    }
                }
                if (!condition.GetImage)
                {
                    image.Image = null;
                }
            }
            return new BusinessEntityResult<List<BEShainImage>> { Target = images };
        }
    }

    public static partial class CPShainImageFactory
    {
        public static CPShainImage Create() => new CPShainImage();
    }

    /// <summary>社員の予約情報のプロキシ。</summary>
    public partial class CPShainReserve
    {
        public BusinessEntityResult<List<BEShainReserve>> Find(string callerId, BEShainReserveCondition condition)
        {
            return new BusinessEntityResult<List<BEShainReserve>>
            {
                Target = PayServer.Table<BEShainReserve>().Find(reserve => (condition.ShainIdOperator != WhereQueryOperator.Equal || reserve.ShainId == condition.ShainId)
                    && (condition.ShainIdOperator != WhereQueryOperator.In || condition.ShainIdCollection.Contains(reserve.ShainId))
                    && (condition.ItemTypeOperator != WhereQueryOperator.In || condition.ItemTypeCollection.Contains(reserve.ItemType))),
            };
        }
    }

    public static partial class CPShainReserveFactory
    {
        public static CPShainReserve Create() => new CPShainReserve();
    }

    public partial class PayTable<T>
    {
        /// <summary>条件に合う行をすべて削除します。</summary>
        public void EraseWhere(Func<T, bool> predicate)
        {
            lock (m_Rows)
            {
                m_Rows.RemoveAll(row => predicate(row));
            }
        }
    }
}
