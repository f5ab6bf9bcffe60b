/*
 * Support types for the JP data sync controller: worker state holding a pay/JK BusinessResult
 * pair, user messages, event arguments, a description of what to sync (ExecuteInfo) and of what
 * stayed unsynced afterwards (ExecutedResult), the JPKeys composite key, collected staff errors
 * (InvalidData), and JPDataSyncUpdateInformation. That last class turns each executed sync content
 * into a key made of entity type and pay-side id. Join groups infos by key and merges each group.
 * GetRequestUpdateState then reduces the merged flags and contents to one refresh action, in the
 * priority Erase, LoadEntity, LoadJPSyncMaster, None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    public partial class JPDataSyncController
    {
        private abstract partial class WorkerState
        {
            /// <summary>
            /// Starts as a pair of fresh, empty BusinessResult objects, so a reader never sees a
            /// null result before a worker assigns one.
            /// </summary>
            public BIPayJkAutoIntegrationResult<TORMETO.BaseFramework.BusinessResult, TORMETO.BaseFramework.BusinessResult> Result
            { get; set; } = new BIPayJkAutoIntegrationResult<TORMETO.BaseFramework.BusinessResult, TORMETO.BaseFramework.BusinessResult>(new TORMETO.BaseFramework.BusinessResult(), new TORMETO.BaseFramework.BusinessResult());
            /// <summary>
            /// Getter-only, so callers can add successfully synced contents but cannot replace the
            /// list.
            /// </summary>
            public List<BESyncContent> SuccessEntityList { get; } = new List<BESyncContent>();
        }


        /// <summary>
        /// The typed state adds the pay/JK entity pairs to process; both type arguments must be
        /// classes implementing IMasterIntId.
        /// </summary>
        private class WorkerState<TPay, TJk> : WorkerState
            where TPay : class, TORMETO.BaseFramework.IMasterIntId
            where TJk : class, TORMETO.BaseFramework.IMasterIntId
        {
            /// <summary>
            /// Has no initializer, so it stays null until a caller assigns it.
            /// </summary>
            public List<BESyncInfo<TPay, TJk>> TargetEntities { get; set; }
        }


        /// <summary>
        /// Holds the state of the operation in progress: the cancel flag, the owner form, the
        /// master, direction and operation types being processed, and the combined result.
        /// </summary>
        private class CurrentWorkerState
        {
            public bool IsCancel { get; set; }
            public Form Owner { get; set; }
            public BIPayJkAutoIntegrationResult<TORMETO.BaseFramework.BusinessResult, TORMETO.BaseFramework.BusinessResult> Result
            { get; set; } = new BIPayJkAutoIntegrationResult<TORMETO.BaseFramework.BusinessResult, TORMETO.BaseFramework.BusinessResult>(new TORMETO.BaseFramework.BusinessResult(), new TORMETO.BaseFramework.BusinessResult());
            public TORMETO.Pay.BusinessEntity.Master.JPIntegrationMasterType MasterType { get; set; }
            public AutoIntegrationDirectionType DirectionType { get; set; }
            public SyncOperationType OperationType { get; set; }
            /// <summary>
            /// Replaces Result as a whole; a null argument is swapped for a new empty
            /// BusinessResult, so both sides of the pair are always non-null after this call.
            /// </summary>
            public void SetResult(TORMETO.BaseFramework.BusinessResult payResult, TORMETO.BaseFramework.BusinessResult jkResult)
            {
                Result = new BIPayJkAutoIntegrationResult<TORMETO.BaseFramework.BusinessResult, TORMETO.BaseFramework.BusinessResult>(payResult ?? new TORMETO.BaseFramework.BusinessResult(), jkResult ?? new TORMETO.BaseFramework.BusinessResult());
            }
        }


        /// <summary>
        /// Unknown (0) means no bit is set; Code is 16 and AnotherCode is 32, and both can be
        /// combined, giving 48.
        /// </summary>
        [Flags]
        private enum DifferenceFlags
        {
            Unknown = 0x0,
            Code = 1 << 4,
            AnotherCode = 1 << 5
        }


        /// <summary>
        /// The static readonly members interpolate Environment.NewLine or another class's value,
        /// which a const field cannot do.
        /// </summary>
        private static class Message
        {
            public static readonly string NoIntegrationJPSyncTarget = JkAutoIntegrationTool.NoIntegrationJPSyncTargetMessage;
            public const string NotExistsExecuteTargetData = "同期を行うデータにチェックを付けてください。";
            public const string CompletesStaffConnection = "社員の関連付けが完了しました。";
            public static readonly string PairMasterIdChangedByOtherUser = $@"他のユーザーによって連動データの同期が行われたため、連動データの同期を中止します。{Environment.NewLine}もう一度操作してください。";
            public const string ConfirmDelete = "削除されるデータがありますがよろしいですか？";
            public static readonly string ByKintaiOnlyUser = $@"入力・参照権限が「勤怠のみ」に設定されているため、データを同期できません。{Environment.NewLine}管理者に問い合わせてください。";

            /// <summary>
            /// This shared fragment must stay above the two messages that embed it. Static field
            /// initializers run in textual order, so a later position would make them interpolate a
            /// null, which formats as empty text.
            /// </summary>
            private static readonly string ConfirmExecuteStaffYesNoCancel = $@"以下の社員も更新する場合は「はい」を選択してください。{Environment.NewLine}以下の社員以外を更新する場合は「いいえ」を選択してください。実行後に残った社員を詳細画面で確認してください。{Environment.NewLine}{Environment.NewLine}同期を中止する場合は「キャンセル」を選択してください。";
            public static readonly string ConfirmIncludeStaffPay = $@"給与金額の履歴が異なるデータが含まれています。{Environment.NewLine}{Environment.NewLine}給与金額について{Environment.NewLine}{ConfirmExecuteStaffYesNoCancel}";
            public static readonly string ConfirmIncludeStaffFamily = $@"家族の氏名・生年月日が異なるデータが含まれています。{Environment.NewLine}{Environment.NewLine}家族について{Environment.NewLine}{ConfirmExecuteStaffYesNoCancel}";
            public static string GetSuccessExecute(string entityName) => $"{entityName}の同期が正常に終了しました。";


            /// <summary>
            /// Builds one detail line per staff and per flag, so a staff with both flags gets two
            /// lines. getStaffName is called once per dictionary entry. The referenced page
            /// messages have every occurrence of the opening phrase and every newline removed, so
            /// each fits on one line after the staff name and the full-width colon.
            /// </summary>
            public static void ShowExceptInvalidDataDetailMessage(IWin32Window owner, InvalidData exceptedInvalidData, Func<JPKeys, string> getStaffName, string caption)
            {
                string mainMessage = $"人事自動連動が有効ですが、";
                StringBuilder detailMessages = new StringBuilder();

                foreach (var keyFlagsPair in exceptedInvalidData.StaffInvalidDataFlagsDict)
                {
                    var targetName = getStaffName(keyFlagsPair.Key);

                    if (keyFlagsPair.Value.HasFlag(StaffInvalidDataFlags.StaffPayTerm))
                    {
                        var message = PageJPMaster_StaffPay.Message.DifferenceTerm.Replace(mainMessage, string.Empty).Replace(Environment.NewLine, string.Empty);

                        detailMessages.AppendLine(targetName + "：" + message);
                    }
                    if (keyFlagsPair.Value.HasFlag(StaffInvalidDataFlags.DuplicateIntegrationSpouse))
                    {
                        var message = PageJPMaster_StaffFamily.Message.DuplicateIntegrationSpouse.Replace(mainMessage, string.Empty).Replace(Environment.NewLine, string.Empty);

                        detailMessages.AppendLine(targetName + "：" + message);
                    }
                }

                // The suffix is appended only after the loop, because the loop's Replace calls
                // need mainMessage to still hold just the opening phrase.
                mainMessage = mainMessage + "以下の社員について、同期ができませんでした。";

                // With an empty dictionary the box is still shown, with empty detail text.
                PayDetailMessageBox.Show(owner, mainMessage, detailMessages.ToString(), caption);
            }
        }
    }


    #region 各種EventArgs
    /// <summary>
    /// Carries the index of the grid row the event refers to.
    /// </summary>
    class RowEventArgs : EventArgs
    {
        public int RowIndex { get; }


        public RowEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }
    }
    /// <summary>
    /// The inherited RowIndex is taken from the condition's own RowIndex.
    /// </summary>
    class StaffDetailEventArgs : RowEventArgs
    {
        public StaffDetailCondition Condition { get; }


        public StaffDetailEventArgs(StaffDetailCondition condition)
            : base(condition.RowIndex)
        {
            if (condition == null)
                throw new ArgumentNullException("condition");

            Condition = condition;
        }
    }


    /// <summary>
    /// By default targets no master (None) and holds an empty container and empty InvalidData.
    /// </summary>
    class ClickExecuteEventArgs : EventArgs
    {
        public ExecuteInfo ExecuteInfo { get; set; }


        public ClickExecuteEventArgs()
        {
            ExecuteInfo = new ExecuteInfo(DataSyncMasterType.None);
        }
    }


    #region OrgValueChengedEventArgs クラス

    /// <summary>
    /// 部門同期情報が変更された際に通知される引数情報
    /// </summary>
    public class OrgValueChengedEventArgs : EventArgs
    {
        /// <summary>
        /// 部門同期情報一覧
        /// </summary>
        public List<BESyncInfo<BEBumon, BEJPOrg>> Entities { get; set; } = new List<BESyncInfo<BEBumon, BEJPOrg>>();
    }

    #endregion
    #endregion


    #region ExecuteInfo
    /// <summary>
    /// 実行時の情報を保持します。
    /// </summary>
    class ExecuteInfo
    {
        /// <summary>
        /// 対象同期対象マスターを、無効な場合はNoneを取得・設定します。
        /// </summary>
        public DataSyncMasterType DataSyncMasterType
        {
            // The stored master type is reported as None when its entity list in TargetContainer
            // is empty. Staff and StaffReserve both check ShainInfoEntityList. For example, a
            // stored Org with BumonEntityList.Count 0 reads back as None. Any type outside these
            // six is returned as stored. TargetContainer must be non-null whenever the stored type
            // is one of the six.
            get
            {
                // 対象が存在しない場合はNoneを返す
                if ((m_DataSyncMasterType == DataSyncMasterType.Comp && TargetContainer.KaishaEntityList.Count < 1) ||
                    (m_DataSyncMasterType == DataSyncMasterType.Post && TargetContainer.YakushokuEntityList.Count < 1) ||
                    (m_DataSyncMasterType == DataSyncMasterType.PayItemName && TargetContainer.KyuyoTaikeiEntityList.Count < 1) ||
                    (m_DataSyncMasterType == DataSyncMasterType.Org && TargetContainer.BumonEntityList.Count < 1) ||
                    (m_DataSyncMasterType == DataSyncMasterType.Staff && TargetContainer.ShainInfoEntityList.Count < 1) ||
                    (m_DataSyncMasterType == DataSyncMasterType.StaffReserve && TargetContainer.ShainInfoEntityList.Count < 1))
                    return DataSyncMasterType.None;

                // backingfieldに設定された値を返す
                else
                    return m_DataSyncMasterType;
            }
            // Stores the value without checks, so a later read can differ from what was written.
            set { m_DataSyncMasterType = value; }
        }

        private DataSyncMasterType m_DataSyncMasterType;

        /// <summary>
        /// 対象同期コンテナを取得・設定します。
        /// </summary>
        public SyncInfoContainer TargetContainer { get; set; }

        /// <summary>
        ///  人事I/Fエラー情報を取得・設定します。
        /// </summary>
        public InvalidData InvalidData { get; set; } = new InvalidData();


        /// <summary>
        /// Assigning the property before TargetContainer exists is fine here, since only the setter
        /// runs.
        /// </summary>
        public ExecuteInfo(DataSyncMasterType dataSyncMasterType)
        {
            this.DataSyncMasterType = dataSyncMasterType;
            TargetContainer = new SyncInfoContainer();
        }
    }
    #endregion


    #region ExecutedResult
    /// <summary>
    /// 同期処理実行結果を表します。
    /// </summary>
    class ExecutedResult
    {
        /// <summary>
        /// 同期対象となったマスター種類一覧を取得または設定します。
        /// </summary>
        public List<DataSyncMasterType> DataSyncMasterTypeList { get; set; } = new List<DataSyncMasterType>();

        /// <summary>
        /// 会社同期対象となった給与システム及び人給自動連動キー一覧を取得または設定します。
        /// </summary>
        public List<JPKeys> CompKeyList { get; set; } = new List<JPKeys>();

        /// <summary>
        /// 役職同期対象となった給与システム及び人給自動連動キー一覧を取得または設定します。
        /// </summary>
        public List<JPKeys> PostKeyList { get; set; } = new List<JPKeys>();

        /// <summary>
        /// 給与体系同期対象となった給与システム及び人給自動連動キー一覧を取得または設定します。
        /// </summary>
        public List<JPKeys> PayItemNameKeyList { get; set; } = new List<JPKeys>();

        /// <summary>
        /// 部門同期対象となった給与システム及び人給自動連動キー一覧を取得または設定します。
        /// </summary>
        public List<JPKeys> OrgKeyList { get; set; } = new List<JPKeys>();

        /// <summary>
        /// 社員同期対象となった給与システム及び人給自動連動キー一覧を取得または設定します。
        /// </summary>
        public List<JPKeys> StaffKeyList { get; set; } = new List<JPKeys>();

        /// <summary>
        /// 対象同期情報がすべて正しく同期できたか否かを取得・設定します。
        /// </summary>
        public bool IsTargetAllSucceeded { get; set; }

        /// <summary>
        /// 同期実行後に再チェックを行った同期情報コンテナを取得・設定します。
        /// </summary>
        public SyncInfoContainer AfterUnsyncInfo { get; set; }

        /// <summary>
        /// 同期実行後の同期情報コンテナを元に、処理を行ったマスターの種類を列挙します。
        /// </summary>
        public IEnumerable<DataSyncMasterType> FindSyncedDataSyncMasterTypes()
        {
            // The method is a lazy iterator, so this check runs only when enumeration starts; a
            // null container yields nothing.
            if (AfterUnsyncInfo == null) yield break;

            // Each delegate reads AfterUnsyncInfo when it is invoked, not when it is created.
            var getCountDict = new Dictionary<DataSyncMasterType, Func<int>>();
            getCountDict[DataSyncMasterType.Comp] = () => AfterUnsyncInfo.KaishaEntityList.Count;
            getCountDict[DataSyncMasterType.Post] = () => AfterUnsyncInfo.YakushokuEntityList.Count;
            getCountDict[DataSyncMasterType.PayItemName] = () => AfterUnsyncInfo.KyuyoTaikeiEntityList.Count;
            getCountDict[DataSyncMasterType.Org] = () => AfterUnsyncInfo.BumonEntityList.Count;
            getCountDict[DataSyncMasterType.Staff] = () => AfterUnsyncInfo.ShainInfoEntityList.Count;
            // StaffReserve reuses Staff's delegate, so both count ShainInfoEntityList.
            getCountDict[DataSyncMasterType.StaffReserve] = getCountDict[DataSyncMasterType.Staff];

            foreach (var masterType in DataSyncMasterTypeList)
            {
                // A type is reported as synced only when nothing remains unsynced for it. For
                // example, with the list [Comp, Org], Kaisha count 0 and Bumon count 2, only Comp
                // is yielded. A type with no entry here, such as None, makes the indexer throw
                // KeyNotFoundException.
                if (getCountDict[masterType]() == 0)
                {
                    yield return masterType;
                }
            }
        }
    }
    #endregion


    /// <summary>
    ///  人給自動連動IDの結合キーを表します。
    /// </summary>
    struct JPKeys
    {
        /// <summary>
        /// 給与システムのIDを取得します。
        /// </summary>
        public int? PayId { get; }

        /// <summary>
        /// 人給自動連動のIDを取得します。
        /// </summary>
        public int? JkId { get; }

        /// <summary>
        /// Either id may be null, for a pair where only one side exists.
        /// </summary>
        public JPKeys(int? payId, int? jkId)
        {
            PayId = payId;
            JkId = jkId;
        }

        /// <summary>
        /// A missing pay or JK sync record gives a null id on that side.
        /// </summary>
        public JPKeys(BESyncContent entityContent)
            : this(entityContent.PayMasterSync?.MasterId, entityContent.JkMasterSync?.MasterId)
        { }

        /// <summary>
        /// Equal only when both ids match; two nulls compare as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is JPKeys)) return false;
            var other = (JPKeys)obj;
            return PayId == other.PayId && JkId == other.JkId;
        }

        /// <summary>
        /// XORs the two ids, with null counting as 0; for example, (3, 5) hashes to 6. Swapped
        /// pairs such as (5, 3) share that hash but are not equal. This lets JPKeys serve as the
        /// InvalidData dictionary key.
        /// </summary>
        public override int GetHashCode()
        {
            return (PayId == null ? 0 : PayId.GetHashCode()) ^ (JkId == null ? 0 : JkId.GetHashCode());
        }
    }


    /// <summary>
    /// 人事I/F自動連動をチェックした結果を表します。
    /// </summary>
    class InvalidData
    {
        /// <summary>
        /// データチェックの結果、エラー情報があるかを取得します。
        /// </summary>
        public bool HasData { get { return StaffInvalidDataFlagsDict.Count > 0; } }

        /// <summary>
        /// 社員の人給自動連動情報に対し、検出されたエラーの一覧を取得します。
        /// </summary>
        public Dictionary<JPKeys, StaffInvalidDataFlags> StaffInvalidDataFlagsDict { get; } = new Dictionary<JPKeys, StaffInvalidDataFlags>();
    }


    #region JPDataSyncUpdateInformation
    /// <summary>
    /// 給与システム同期ダイアログの更新を行うのに必要な情報を提供する軽量クラスです。
    /// </summary>
    public class JPDataSyncUpdateInformation
    {
        /// <summary>
        /// Used by Join to start each group with empty update data.
        /// </summary>
        private JPDataSyncUpdateInformation(Key key, UpdateData updateData)
        {
            m_Key = key;
            m_UpdateData = updateData;
        }

        /// <summary>
        /// Used to repair staff connections: a Shain key with the three given flags and no executed
        /// contents.
        /// </summary>
        public JPDataSyncUpdateInformation(int shainId, bool hasChangedCode, bool hasErased, bool hasUpdatedPairMasterId)
        {
            m_Key = new Key() { Id = shainId, IdType = Key.EntityType.Shain };

            m_UpdateData = new UpdateData()
            {
                RepairConnect_HasChangedCode = hasChangedCode,
                RepairConnect_HasErased = hasErased,
                RepairConnect_HasUpdatedPairMasterId = hasUpdatedPairMasterId,
            };
        }

        /// <summary>
        /// Requires a PayMasterSync with a positive MasterId, or it throws. The key id is the
        /// pay-side master id. Every staff-related master type maps to Shain, so those contents
        /// merge with their staff in Join.
        /// </summary>
        public JPDataSyncUpdateInformation(BESyncContent executedContent)
        {
            if (!IsTargetOfUpdateInformation(executedContent))
                throw new BaseFramework.TormetoArgumentException("作成不可なエンティティ相違情報が指定されました。");

            m_Key = new Key();
            m_Key.Id = executedContent.PayMasterSync.MasterId;
            switch (executedContent.MasterType)
            {
                case JPIntegrationMasterType.Comp:
                    m_Key.IdType = Key.EntityType.Kaisha;
                    break;
                case JPIntegrationMasterType.Post:
                    m_Key.IdType = Key.EntityType.Yakushoku;
                    break;
                case JPIntegrationMasterType.PayItemName:
                    m_Key.IdType = Key.EntityType.KyuyoTaikei;
                    break;
                case JPIntegrationMasterType.Org:
                    m_Key.IdType = Key.EntityType.Bumon;
                    break;

                case JPIntegrationMasterType.Staff:
                case JPIntegrationMasterType.StaffFamily:
                case JPIntegrationMasterType.StaffShaho:
                case JPIntegrationMasterType.StaffBelong:
                case JPIntegrationMasterType.StaffPay:
                case JPIntegrationMasterType.StaffReserve:
                case JPIntegrationMasterType.StaffWork:
                case JPIntegrationMasterType.StaffAddress:
                case JPIntegrationMasterType.StaffPayTaikei:
                case JPIntegrationMasterType.FaceImage:
                case JPIntegrationMasterType.MapImage:
                    m_Key.IdType = Key.EntityType.Shain;
                    break;

                default:
                    throw new BaseFramework.TormetoArgumentException("想定外の人給自動連動マスター種類が指定されました。");
            }

            // The flags stay false here; GetRequestUpdateState derives them from the stored
            // content.
            m_UpdateData = new UpdateData();
            m_UpdateData.JPSyncDialog_ExecutedContentList.Add(executedContent);
        }

        /// <summary>
        /// 結合済みの情報を通じて求めた自動連動修正を要求するインスタンスへの更新アクションから、真に要求すべき更新アクションを返します。
        /// </summary>
        public RequestUpdateState GetRequestUpdateState()
        {
            // Starts from the stored repair flags, and each executed content can only raise them,
            // never clear them.
            bool hasErased = m_UpdateData.RepairConnect_HasErased;
            bool hasChangedCode = m_UpdateData.RepairConnect_HasChangedCode;
            bool hasUpdatedPairMasterId = m_UpdateData.RepairConnect_HasUpdatedPairMasterId;

            foreach (var executedContent in m_UpdateData.JPSyncDialog_ExecutedContentList)
            {
                switch (executedContent.DirectionType)
                {
                    // Toward the JK side, a Create means a pair id was assigned. A Staff Modify
                    // whose family list holds any item going ToPay counts as a changed code.
                    case AutoIntegrationDirectionType.ToJinkyu:
                        switch (executedContent.OperationType)
                        {
                            case SyncOperationType.Create:
                                hasUpdatedPairMasterId = true;
                                break;

                            case SyncOperationType.Modify:
                                if (executedContent.MasterType == JPIntegrationMasterType.Staff
                                    && executedContent.StaffFamilyContentList.Any(target => target.DirectionType == AutoIntegrationDirectionType.ToPay))
                                {
                                    hasChangedCode = true;
                                }
                                break;
                        }
                        break;

                    case AutoIntegrationDirectionType.ToPay:
                        // A ToPay Erase of a master that IsStaffMasterType rejects, or of
                        // StaffPayTaikei, marks an erase. The break then leaves the direction
                        // switch, so that content skips the Modify/Erase check below.
                        if (executedContent.OperationType == SyncOperationType.Erase
                            && (JkAutoIntegrationTool.IsStaffMasterType(executedContent.MasterType) == false
                            || executedContent.MasterType == JPIntegrationMasterType.StaffPayTaikei))
                        {
                            hasErased = true;
                            break;
                        }

                        // Any other ToPay Modify or Erase counts as a changed code.
                        switch (executedContent.OperationType)
                        {
                            case SyncOperationType.Modify:
                            case SyncOperationType.Erase:
                                hasChangedCode = true;
                                break;
                        }
                        break;
                }

                // 社員の給与金額履歴と現在給与金額がずれている為、社員リストの再検索を要求する
                if (executedContent.ReserveContentList?.Count > 0)
                {
                    hasChangedCode = true;
                }
            }



            // Priority order: erase wins over reload, reload wins over a pair-id refresh, and
            // otherwise nothing is requested.
            if (hasErased)
                return RequestUpdateState.Erase;

            if (hasChangedCode)
                return RequestUpdateState.LoadEntity;

            if (hasUpdatedPairMasterId)
                return RequestUpdateState.LoadJPSyncMaster;

            return RequestUpdateState.None;
        }

        /// <summary>
        /// エンティティの相違情報を結合します。
        /// </summary>
        public void UnionUpdateData(JPDataSyncUpdateInformation updateInfo)
        {
            // Only infos with the same entity type and id can merge; Join always passes matching
            // keys.
            if (m_Key != updateInfo.m_Key)
                throw new BaseFramework.TormetoArgumentException("異なるエンティティの修正情報を結合することはできません。");

            // Concat builds a new UpdateData, so the earlier object and its list are left
            // untouched.
            m_UpdateData = m_UpdateData.Concat(updateInfo.m_UpdateData);
        }

        /// <summary>
        /// 同じエンティティに関する修正情報を結合し、結果が異なる修正情報を新たにつくって返します
        /// </summary>
        public static List<JPDataSyncUpdateInformation> Join(List<JPDataSyncUpdateInformation> targets)
        {
            List<JPDataSyncUpdateInformation> newTargets = new List<JPDataSyncUpdateInformation>();

            // ToLookup groups by Key's equality and hash, keeping groups in first-appearance
            // order. For example, three inputs (Shain 7, Bumon 2, Shain 7) give two merged
            // results. An empty input gives an empty list.
            foreach (var group in targets.ToLookup(tartget => tartget.m_Key))
            {
                JPDataSyncUpdateInformation jpDataSyncUpdateInformation = new JPDataSyncUpdateInformation(group.Key, new UpdateData());

                foreach (var jpDataSyncUpdateInformationItem in group)
                {
                    jpDataSyncUpdateInformation.UnionUpdateData(jpDataSyncUpdateInformationItem);
                }
                newTargets.Add(jpDataSyncUpdateInformation);
            }

            return newTargets;
        }

        /// <summary>
        /// The pay-side master id, or the staff id given to the repair constructor.
        /// </summary>
        public int Id { get { return m_Key.Id; } }

        public bool IsKaisha { get { return m_Key.IdType == Key.EntityType.Kaisha; } }
        public bool IsYakushoku { get { return m_Key.IdType == Key.EntityType.Yakushoku; } }
        public bool IsKyuyoTaikei { get { return m_Key.IdType == Key.EntityType.KyuyoTaikei; } }
        public bool IsBumon { get { return m_Key.IdType == Key.EntityType.Bumon; } }
        public bool IsShain { get { return m_Key.IdType == Key.EntityType.Shain; } }

        /// <summary>
        /// False when the pay-side sync record is missing or its MasterId is zero or negative; the
        /// constructor relies on this check.
        /// </summary>
        public static bool IsTargetOfUpdateInformation(BESyncContent syncContent)
        {
            if (syncContent.PayMasterSync == null || syncContent.PayMasterSync.MasterId <= 0)
                return false;

            return true;
        }

        // ***** メンバー *****

        /// <summary>
        /// このインスタンスの修正情報がどのテーブルに紐付いているのかを表すキー
        /// </summary>
        private readonly Key m_Key;

        /// <summary>
        /// 該当するテーブルに対して更新を行う際の情報
        /// </summary>
        private UpdateData m_UpdateData;

        /// <summary>
        ///  人情報自動連動情報テーブルのペアマスターID、区分、給与側のマスターID及び人事I／Fの連動IDで項目の指定を行うエンティティ
        /// </summary>
        private struct Key
        {
            /// <summary>
            /// Equality and hashing use both members, so the same id under different entity types
            /// gives different keys.
            /// </summary>
            public int Id { get; set; }
            public EntityType IdType { get; set; }

            public enum EntityType
            {
                Kaisha = 0,
                Yakushoku = 1,
                KyuyoTaikei = 2,
                Bumon = 3,
                Shain = 4
            }

            /// <summary>
            /// Formats as, for example, "IdType=Shain Id=7".
            /// </summary>
            public override string ToString() { return $"{nameof(IdType)}={IdType.ToString()} {nameof(Id)}={Id.ToString()}"; }

            public override bool Equals(object obj) { Key o = (Key)obj; return IdType == o.IdType && Id == o.Id; }
            public static bool operator ==(Key key1, Key key2) { return key1.IdType == key2.IdType && key1.Id == key2.Id; }
            public static bool operator !=(Key key1, Key key2) { return !(key1.IdType == key2.IdType && key1.Id == key2.Id); }
            public override int GetHashCode() { return IdType.GetHashCode() ^ Id.GetHashCode(); }
        }
        /// <summary>
        /// 情報の更新に伴って行われるべき処理が何であるかを表す値
        /// </summary>
        private class UpdateData
        {
            /// <summary> 連動情報のペアマスターIDが修正されているかどうか </summary>
            public bool RepairConnect_HasUpdatedPairMasterId { get; set; }
            /// <summary> 連動情報のペアマスターIDの参照先が変わっているかどうか </summary>
            public bool RepairConnect_HasChangedCode { get; set; }
            /// <summary> 連動情報が削除されているかどうか </summary>
            public bool RepairConnect_HasErased { get; set; }

            /// <summary> 開かれている給与システム同期画面内に情報を持たせることで、修正後の情報状態を送ることができる </summary>
            public List<BESyncContent> JPSyncDialog_ExecutedContentList { get; set; } = new List<BESyncContent>();

            /// <summary>
            /// ORs each flag and concatenates the content lists, this instance's first and then the
            /// target's, into a new list. The content objects themselves are shared, not copied.
            /// </summary>
            public UpdateData Concat(UpdateData target)
            {
                var composingData = new UpdateData()
                {
                    RepairConnect_HasChangedCode = this.RepairConnect_HasChangedCode || target.RepairConnect_HasChangedCode,
                    RepairConnect_HasErased = this.RepairConnect_HasErased || target.RepairConnect_HasErased,
                    RepairConnect_HasUpdatedPairMasterId = this.RepairConnect_HasUpdatedPairMasterId || target.RepairConnect_HasUpdatedPairMasterId,
                };
                composingData.JPSyncDialog_ExecutedContentList.AddRange(this.JPSyncDialog_ExecutedContentList);
                composingData.JPSyncDialog_ExecutedContentList.AddRange(target.JPSyncDialog_ExecutedContentList);
                return composingData;
            }
        }
    }
    #endregion
}
