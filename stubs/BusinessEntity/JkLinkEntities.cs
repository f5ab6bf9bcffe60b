// Stand-in for entities of the Pay program (TORMETO.Pay.BusinessEntity.Master / .Rendo / .Shain) that the
// Jk link reads and writes (and the batch result of Rendo): the kinds of masters kept in sync with Jk, Pay's sync ids, the sync-id entities sent to
// Jk, Pay's Jk link setting, the department, the reference info of a Pay master, the item-code table.
// JPIntegrationMasterType has one spelling per meaning (PROJECT.md rule 3); its numbers are what Jk stores.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.BusinessEntity.Master
{
    /// <summary>人事（Jk）と同期するマスターの種類。</summary>
    public enum JPIntegrationMasterType
    {
        /// <summary>会社基本情報。</summary>
        Comp = 1,
        /// <summary>役職。</summary>
        Post = 2,
        /// <summary>給与体系（人事の支給控除項目名称）。</summary>
        PayItemName = 3,
        /// <summary>部門。</summary>
        Org = 4,
        /// <summary>社員-基本情報。</summary>
        Staff = 10,
        /// <summary>社員-就労情報。</summary>
        StaffWork = 11,
        /// <summary>社員-顔写真。</summary>
        FaceImage = 12,
        /// <summary>社員-所属情報。</summary>
        StaffBelong = 13,
        /// <summary>社員-住所。</summary>
        StaffAddress = 14,
        /// <summary>社員-住所地図。</summary>
        MapImage = 15,
        /// <summary>社員-給与データ。</summary>
        StaffPay = 16,
        /// <summary>社員-給与体系。</summary>
        StaffPayTaikei = 19,
        /// <summary>社員-社会保険・雇用保険。</summary>
        StaffShaho = 17,
        /// <summary>社員-家族。</summary>
        StaffFamily = 18,
        /// <summary>社員-外国人在留資格情報。</summary>
        StaffReserve = 20,
    }

    /// <summary>給与側のマスター同期情報。</summary>
    [Serializable]
    public partial class BEJPMasterSync : BusinessEntityBase
    {
        public JPIntegrationMasterType MasterType { get; set; }
        public int MasterId { get; set; }
        public int PairMasterId { get; set; }
        public Guid SyncId { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    /// <summary>マスター同期情報の一括更新条件。</summary>
    [Serializable]
    public partial class BEJPMasterSyncBatchUpdateCondition
    {
        public List<JPIntegrationMasterType> MasterTypeList { get; set; } = new List<JPIntegrationMasterType>();
        public List<BEJPMasterSync> JPMasterSyncList { get; set; } = new List<BEJPMasterSync>();
        public bool AutoSetUpdateTime { get; set; }
    }

    /// <summary>業務エンティティの種類（参照元の表示に使います）。</summary>
    public enum BusinessEntityType
    {
        /// <summary>部門。</summary>
        [System.ComponentModel.Description("部門")]
        Bumon = 1,
        /// <summary>社員。</summary>
        [System.ComponentModel.Description("社員")]
        Shain = 2,
    }

    /// <summary>給与側マスターの参照情報。</summary>
    [Serializable]
    public partial class BEReferredInfo : BusinessEntityBase
    {
        /// <summary>削除不可の参照元。</summary>
        public List<BusinessEntityType> UndeletableReferEntityType { get; set; } = new List<BusinessEntityType>();
    }

    /// <summary>項目コードの定義。</summary>
    public static partial class MDKoumoku
    {
        /// <summary>給与支給項目。</summary>
        public static partial class KyuyoShikyu
        {
            /// <summary>ユーザー定義項目のコード（S101～S150）。</summary>
            public static readonly string[] UserCode = Enumerable.Range(101, 50).Select(i => "S" + i).ToArray();
        }

        /// <summary>給与控除項目。</summary>
        public static partial class KyuyoKojo
        {
            /// <summary>ユーザー定義項目のコード（K101～K130）。</summary>
            public static readonly string[] UserCode = Enumerable.Range(101, 30).Select(i => "K" + i).ToArray();
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    using TORMETO.Pay.BusinessEntity.Master;

    public partial class BEShainInformation
    {
        /// <summary>社員マスターの同期種類。</summary>
        public static readonly IReadOnlyList<JPIntegrationMasterType> StaffJPIntegrationMasterTypes = new[]
        {
            JPIntegrationMasterType.Staff, JPIntegrationMasterType.StaffWork, JPIntegrationMasterType.FaceImage,
            JPIntegrationMasterType.StaffBelong, JPIntegrationMasterType.StaffAddress, JPIntegrationMasterType.MapImage,
            JPIntegrationMasterType.StaffPay, JPIntegrationMasterType.StaffShaho, JPIntegrationMasterType.StaffFamily,
        };
    }
}

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEBumon
    {

        /// <summary>部門ツリーを並列（一覧）にします。</summary>
        public static IEnumerable<BEBumon> GetParallel(List<BEBumon> bumonList)
        {
            return bumonList.SelectMany(bumon => new[] { bumon }.Concat(GetParallel(bumon.Children ?? new List<BEBumon>())));
        }
    }
}

namespace TORMETO.Pay.BusinessEntity.Rendo
{
    /// <summary>一括処理の1件分の結果。</summary>
    [Serializable]
    public partial class BusinessEntityResultEx<T> : BusinessEntityResult<T>
    {
    }

    /// <summary>自動連動の状態。</summary>
    public enum AutoIntegrationFlag
    {
        /// <summary>連動しない（取込不可）。</summary>
        CanNotDownload = 0,
        /// <summary>自動連動が有効。</summary>
        Valid = 1,
    }

    /// <summary>自動連動の方向。</summary>
    public enum AutoIntegrationDirectionType
    {
        None = 0,
        /// <summary>人事から給与。</summary>
        ToPay = 1,
        /// <summary>給与から人事。</summary>
        ToJinkyu = 2,
        /// <summary>双方向。</summary>
        ToIntegration = 3,
    }

    /// <summary>給与側の人事連動設定。</summary>
    [Serializable]
    public partial class BEJinjiRendo : BusinessEntityBase
    {
        /// <summary>自動連動の対象となる人事の最低バージョン。</summary>
        public static string AutoTargetMinVersion { get; set; } = "1.0";

        /// <summary>自動連動の対象となる人事の最低リビジョン。</summary>
        public static string AutoTargetMinRevision { get; set; } = "2.00";

        /// <summary>連動先の人事のデータ領域名。</summary>
        public string DatabaseName { get; set; }

        public AutoIntegrationFlag AutoFlag { get; set; }
    }

    /// <summary>人事へ送るマスター同期情報。</summary>
    [Serializable]
    public partial class BEIntegrationMasterSync
    {
        public short BEVersion { get; set; }
        public int MasterType { get; set; }
        public int MasterId { get; set; }
        public int PairMasterId { get; set; }
        public string SyncId { get; set; }
        public DateTime UpdateTime { get; set; }
    }

    /// <summary>人事のマスター同期情報の検索条件。-1 は指定なし。</summary>
    [Serializable]
    public partial class BEIntegrationMasterSyncCondition
    {
        public int MasterType { get; set; } = -1;
        public int MasterId { get; set; } = -1;
        public List<int> MasterTypeList { get; set; } = new List<int>();
        public List<int> MasterIdList { get; set; } = new List<int>();
    }

    /// <summary>人事のマスター同期情報の一括更新条件。</summary>
    [Serializable]
    public partial class BEIntegrationMasterSyncBatchUpdateCondition
    {
        public List<int> MasterTypeList { get; set; } = new List<int>();
        public List<BEIntegrationMasterSync> JPMasterSyncList { get; set; } = new List<BEIntegrationMasterSync>();
        public bool AutoSetUpdateTime { get; set; }
    }
}

namespace TORMETO.Pay.BusinessEntity.Tool
{
    public static partial class ApplicationInfo
    {
        /// <summary>給与のアプリケーションID（ホストが設定します。"Pay20" は給与単体）。</summary>
        public static string AppId { get; set; }

        /// <summary>連動する人事のアプリケーションID（ホストが設定します）。</summary>
        public static string IntegrationAppId { get; set; }

        public static string GetIntegrationAppId() => IntegrationAppId;
    }
}

namespace TORMETO.Pay.BusinessEntity.Shain
{
    public partial class BEShainKingakuK
    {
        /// <summary>改定日。</summary>
        public IntDate StartDate { get; set; }
    }
}
