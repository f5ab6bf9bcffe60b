/*
 * Trims lists of pay-side and Jk-side master sync entries for staff records and runs a staff
 * connection step whose outcome is reduced to one update record per employee ID. It then locks and
 * loads the masters to be processed. For locking, loading and unlocking, a pay-side function and a
 * Jk-side function are handed together to JkAutoIntegrationTool.ExecuteAsync. Pay locks are built
 * as one function per master type that needs a lock and run through Parallel.Invoke, and the
 * collected lock records stay in m_LockEntities until a successful BatchUnlockPay clears them.
 * Loaded pay data is written into the controller's shared lists and dictionaries only when the
 * load reports success, and CreateMasterIdDict builds the per-type ID dictionaries that the lock
 * and load methods take.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

using TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 給与処理に人事データを連携させる処理のControllerクラスです
    /// </summary>
    public partial class JPDataSyncController
    {
        /// <summary>
        /// キャプション
        /// </summary>
        private const string Caption = "連動データの同期";
        /// <summary>
        /// JkIntegrationControllerBase 人事給与の連動を行うControllerクラス
        /// </summary>
        private readonly JkIntegrationControllerBase m_JkIntegrationController;
        /// <summary>
        /// 基本情報
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo;

        /// <summary>
        /// 現在の基本設定地を管理するBE
        /// </summary>
        private BEKanpuChoshuSettei m_DefaultKanpuChoshuSettei;
        
        /// <summary>
        /// 同期情報格納コンテナ
        /// </summary>
        private SyncInfoContainer m_SyncInfoContainer;
        /// <summary>
        /// コード変更処理のメッセージ
        /// </summary>
        private const string ChangeCodeContextMessage = "コード変更を実行中です...";


        /// <summary>
        /// 修繕対象の社員IDリストをマスタ同期情報から取得します
        /// </summary>
        /// <param name="payData">給与側の連動情報</param>
        /// <returns>修繕対象の社員IDリスト</returns>
        private static List<int> GetConnectingShainIdListInLoading(CompareSyncData payData)
        {
            // Joins the entries that have no pair with the entries that have a connect error,
            // keeps only staff master types, and returns each MasterId once in order of first
            // appearance. For example, pair-empty staff 5 plus error staff 5 and 7 give [5, 7].
            // Entries of other master types never contribute.
            return payData.PairIsEmptyList.Concat(payData.ConnectErrorList)
                                          .Where(sync => JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType))
                                          .Select(sync => sync.MasterId)
                                          .Distinct()
                                          .ToList();
        }

        /// <summary>
        /// 指定した社員IDを含むリストアイテムのみ削除します
        /// </summary>
        /// <param name="payData">給与側の連動情報</param>
        /// <param name="targetShainIds">削除対象社員ID</param>
        private static void RemovePayShainDataById(CompareSyncData payData, HashSet<int> targetShainIds)
        {
            // From each of the four lists, only staff-type entries whose MasterId is in the set
            // are removed. Entries of other master types that have the same numeric ID stay, and
            // an empty set removes nothing.
            payData.OutOfIntegrationList.RemoveAll(sync => JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType) && targetShainIds.Contains(sync.MasterId));
            payData.PairIsEmptyList.RemoveAll(sync => JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType) && targetShainIds.Contains(sync.MasterId));
            payData.ConnectErrorList.RemoveAll(sync => JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType) && targetShainIds.Contains(sync.MasterId));
            payData.DifferenceSyncList.RemoveAll(sync => JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType) && targetShainIds.Contains(sync.MasterId));
        }

        /// <summary>
        /// 人事側の修繕対象のうち、社員のマスタ情報をリストから削除します
        /// </summary>
        /// <param name="jkData">人事側のマスタ情報</param>
        private static void RemoveJkShainDataOnlyJk(CompareSyncData jkData)
        {
            // Unlike the pay-side removal, this drops every staff-type entry regardless of ID, and
            // DifferenceSyncList is left as it is.
            jkData.OutOfIntegrationList.RemoveAll(sync => JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType));
            jkData.PairIsEmptyList.RemoveAll(sync => JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType));
            jkData.ConnectErrorList.RemoveAll(sync => JkAutoIntegrationTool.IsStaffMasterType(sync.MasterType));
        }

        /// <summary>
        /// 対象の社員情報を修復します
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="targetShainIdList">修復対象の社員IDのリスト</param>
        /// <param name="showsGeneralGuide">通常の社員紐付け画面を表示するかどうか</param>
        /// <param name="repairedPayMasterSyncList">処理実行後の給与側の連動情報</param>
        /// <param name="repairedJkMasterSyncList">処理実行後の人事側の連動情報</param>
        /// <param name="staffConnectionState">formのステータス</param>
        /// <returns>更新のあった社員ID</returns>
        private List<JPDataSyncUpdateInformation> RepairShainConnect(IWin32Window owner, List<int> targetShainIdList, bool showsGeneralGuide, out List<BEJPMasterSync> repairedPayMasterSyncList, out List<BEJPMasterSync> repairedJkMasterSyncList, out StaffConnectionState staffConnectionState)
        {
            // All out values are assigned before the early return, so callers get empty lists and
            // NotShown even when there is nothing to repair.
            repairedPayMasterSyncList = new List<BEJPMasterSync>();

            repairedJkMasterSyncList = new List<BEJPMasterSync>();
            staffConnectionState = StaffConnectionState.NotShown;
            // A null or empty target list skips the connection controller entirely and yields an
            // empty update list.
            if (targetShainIdList == null || targetShainIdList.Count <= 0)
            {
                return new List<JPDataSyncUpdateInformation>();
            }

            // 社員情報を紐付け
            var manager = new JPStaffConnectionController(m_ClientInfo, m_JkIntegrationController);
            // The lists and ID sets read below come from this same manager after this call, so
            // they reflect what the connection step changed.
            staffConnectionState = manager.ExecuteStaffConnect(owner, targetShainIdList, showsGeneralGuide);

            // 対象となる連動情報を絞込み
            var setMasterTypeHash = new HashSet<JPIntegrationMasterType>(m_JkIntegrationController.ActiveMasterTypeList);
            // Only entries whose master type is in the integration controller's active list are
            // passed back through the out parameters.
            repairedPayMasterSyncList = manager.UpdatedMasterSyncPay.Where(sync => setMasterTypeHash.Contains(sync.MasterType)).ToList();
            repairedJkMasterSyncList = manager.UpdatedMasterSyncJk.Where(sync => setMasterTypeHash.Contains(sync.MasterType)).ToList();

            // コード変更、社員削除が行われた、または
            // 連動情報が更新された場合、更新情報を戻り値として返す
            var codeChangeShainIdHashSet = new HashSet<int>(manager.CodeChangedShainList.Select(shain => shain.Id));
            var erasedShainIdHashSet = new HashSet<int>(manager.ErasedShainIdList);
            // Connected IDs are taken from the unfiltered UpdatedMasterSyncPay and use MasterId
            // whatever the master type, so they are not limited to the active types used for the
            // out lists.
            var connectsShainIdHashSet = new HashSet<int>(manager.UpdatedMasterSyncPay.Select(masterSync => masterSync.MasterId));
            // Unions the three ID sets and builds one record per distinct ID, with a flag for each
            // set it belongs to. For example, code-changed {3}, erased {4} and connected {3, 8}
            // give (3, true, false, true), (4, false, true, false) and (8, false, false, true).
            return codeChangeShainIdHashSet.Concat(erasedShainIdHashSet).Concat(connectsShainIdHashSet).Distinct().Select(shainId => new JPDataSyncUpdateInformation(
                                   shainId,
                                   codeChangeShainIdHashSet.Contains(shainId),
                                   erasedShainIdHashSet.Contains(shainId),
                                   connectsShainIdHashSet.Contains(shainId))).ToList();
        }

        /// <summary>
        /// マスタ同期情報の同一データを削除する
        /// </summary>
        /// <param name="payMasterSyncList">給与側のマスタ同期情報リスト</param>
        /// <param name="jkMasterSyncList">人事側のマスタ同期情報リスト</param>
        private static void RemoveSameSyncId(List<BEJPMasterSync> payMasterSyncList,
                                       List<BEJPMasterSync> jkMasterSyncList)
        {
            // 給与側と人事側に存在するタプル(種別、給与側マスタID、人事側マスタID、同期ID)は同期済みデータ
            var payHash = new HashSet<Tuple<JPIntegrationMasterType, int, int, Guid>>(
                                    payMasterSyncList.Select(sync => Tuple.Create(
                                                                sync.MasterType,
                                                                sync.MasterId,
                                                                sync.PairMasterId,
                                                                sync.SyncId)));
            // The Jk tuple puts PairMasterId before MasterId, the reverse of the pay tuple. A pay
            // entry (Post, 10, 200, G) and a Jk entry (Post, 200, 10, G) that point at each other
            // with the same SyncId therefore both become (Post, 10, 200, G). Tuple equality is by
            // value, so the sets compare contents.
            var jkHash = new HashSet<Tuple<JPIntegrationMasterType, int, int, Guid>>(
                                    jkMasterSyncList.Select(sync => Tuple.Create(
                                                                sync.MasterType,
                                                                sync.PairMasterId,
                                                                sync.MasterId,
                                                                sync.SyncId)));

            // 両者で一致しているタプルを取得
            var matchingHashSet = new HashSet<Tuple<JPIntegrationMasterType, int, int, Guid>>(
                                    payHash.Intersect(jkHash));

            // リストから一致しているタプルを持つ情報を削除
            payMasterSyncList.RemoveAll(sync => matchingHashSet.Contains(Tuple.Create(
                                                                sync.MasterType,
                                                                sync.MasterId,
                                                                sync.PairMasterId,
                                                                sync.SyncId)));
           
            // Uses the same swapped order as jkHash so matching tuples are recognised. Every entry
            // whose tuple appears on both sides is removed, duplicates included, and unmatched
            // entries stay in their list.
            jkMasterSyncList.RemoveAll(sync => matchingHashSet.Contains(Tuple.Create(
                                                                sync.MasterType,
                                                                sync.PairMasterId,
                                                                sync.MasterId,
                                                                sync.SyncId)));
        }

        /// <summary>
        /// 引数のリストを持つ給与側、人事側のマスタ同期情報リストからマスタIDリストを取得し
        /// 辞書にして返します
        /// </summary>
        /// <param name="targetMasterTypeList">ターゲットにする対象リスト</param>
        /// <param name="masterSyncList">マスタ同期情報リスト</param>
        /// <returns>マスタIDの辞書</returns>
        private Dictionary<JPIntegrationMasterType, List<int>> CreateMasterIdDict(List<JPIntegrationMasterType> targetMasterTypeList,
                                                                                  List<BEJPMasterSync> masterSyncList)
        {
            // Indexing the lookup with a type that has no entries yields an empty sequence, so no
            // key check is needed.
            var lookupMasterId = masterSyncList.ToLookup(target => target.MasterType, target => target.MasterId);
            var masterIdDict = new Dictionary<JPIntegrationMasterType, List<int>>();
            // Each requested type gets an entry, empty if no sync entry has that type, and types
            // not requested are dropped; duplicate IDs are kept. The dictionary is therefore empty
            // only when the target list is, which is the case the Count checks in the load and
            // lock methods short-circuit.
            foreach(var masterType in targetMasterTypeList)
            {
                masterIdDict[masterType] = lookupMasterId[masterType].ToList();
            }
            return masterIdDict;
        }

        /// <summary>
        /// ロック対象のBEを読み込みます
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="payIdListDict">給与でロックする対象を指定するID</param>
        /// <param name="jkIdListDict">人事でロックする対象を指定するID</param>
        /// <returns>処理状況</returns>
        private BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> LockEntities(
            Form owner,
            Dictionary<JPIntegrationMasterType, List<int>> payIdListDict,
            Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)   
        {
            // The pay and Jk lock functions are passed together with the owner window and a
            // loading message, and the combined result carries one BusinessResult per side.
            return JkAutoIntegrationTool.ExecuteAsync(() => LockMasterPay(payIdListDict),
                                                      () => LockMasterJk(jkIdListDict),
                                                      owner, "データを読み込み中です...");
        }

        /// <summary>
        /// 給与側のマスタをロックします
        /// </summary>
        /// <param name="payIdListDict">社員IDを含んだキー情報</param>
        /// <returns>処理状況</returns>
        private BusinessResult LockMasterPay(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict)
        {
            // The empty-dictionary path returns a bare result, so LockedRecords can be null.
            var result = LockMastersPayCore(payIdListDict);
            // Records are added even when the status is an error, because a partial failure still
            // returns the locks taken for other master types. Keeping them here lets
            // BatchUnlockPay release them later.
            m_LockEntities.AddRange(result.LockedRecords ?? new List<BEExclusiveRecord>());
            return result;
        }

        /// <summary>
        /// マスタをロック
        /// </summary>
        /// <param name="jkIdListDict">人事側の読込を行うキー情報</param>
        /// <returns>処理状況</returns>
        private BusinessResult LockMasterJk(Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)
        {
            // The Jk result is returned as is, and nothing is added to m_LockEntities here.
            return LockMastersJkCore(jkIdListDict);
        }

        /// <summary>
        /// ロック中のBEのロックを解除します
        /// </summary>
        /// <returns>処理状況</returns>
        private BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> UnlockAsync()
        {
            // Unlike LockEntities and LoadEntities, no owner window or message is passed.
            return JkAutoIntegrationTool.ExecuteAsync(() => BatchUnlockPay(), () => BatchUnlockJk());
        }

        /// <summary>
        /// ロック中のBEのロックを解除します
        /// </summary>
        /// <returns>処理状況</returns>
        private BusinessResult BatchUnlockPay()
        {
            // Calls the overload that takes the caller ID and the held lock records.
            var result = BatchUnlockPay(m_ClientInfo.CallerId, m_LockEntities);
            if (result.Status == BusinessStatus.Success)
            {
                // The list is cleared only on success, so after a failed unlock the records stay
                // held and a later call tries them again.
                m_LockEntities.Clear();
            }
            return result;
        }

        /// <summary>
        /// 処理を行う対象の給与・人事マスタを読み込みます
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="payIdListDict">給与側の読込対象IDリスト</param>
        /// <param name="jkIdListDict">人事側の読込対象IDリスト</param>
        /// <returns>処理状況</returns>
        private BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> LoadEntities(
            Form owner,
            Dictionary<JPIntegrationMasterType, List<int>> payIdListDict,
            Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)
        {
            // Mirrors LockEntities but pairs the loaders instead of the lock functions.
            return JkAutoIntegrationTool.ExecuteAsync(() => LoadMasterPay(payIdListDict),
                                                      () => LoadMasterJk(jkIdListDict),
                                                      owner, "データを読み込み中です...");
        }

        /// <summary>
        /// 処理を行う対象の給与側マスタを読み込みます
        /// </summary>
        /// <param name="payIdListDict">給与側の読込対象のキー情報リスト</param>
        /// <returns>処理状況</returns>
        private BusinessResult LoadMasterPay(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict)
        {
            // An empty dictionary skips the service call and leaves the controller's loaded state
            // unchanged.
            if (payIdListDict.Count < 1)
            {
                return new BusinessResult();
            }

            // LoadMastersPay fills fresh collections, so the shared state is not touched until the
            // load is known to have worked.
            var readShainInfoList = new List<BEShainInformation>();
            var readMasterInfo = new BEMasterInformation();
            var readShainReserveList = new List<BEShainReserve>();
            var readMasterSyncList = new List<BEJPMasterSync>();
            var result = LoadMastersPay(payIdListDict, readShainInfoList, readMasterInfo, readShainReserveList, readMasterSyncList);
            if (result.Status == BusinessStatus.Success)
            {
                // Copied into the controller only on success; a failed load keeps the previously
                // loaded data.
                UpdateLoadedMasterPay(readShainInfoList, readMasterInfo, readShainReserveList, readMasterSyncList);
            }
            return result;
        }

        /// <summary>
        /// 人事側のマスタ情報を読込
        /// </summary>
        /// <param name="jkIdListDict">人事側の読込を行うキー情報</param>
        /// <returns>処理状況</returns>
        private BusinessResult LoadMasterJk(Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)
        {
            // Same short-circuit as the pay side: no IDs means no call to LoadMastersJk.
            if (jkIdListDict.Count < 1)
            {
                return new BusinessResult();
            }
            
            return LoadMastersJk(jkIdListDict);
        }

        /// <summary>
        /// 取得した給与側のマスタ情報リストを現在のマスタ情報リストに反映させます
        /// </summary>
        /// <param name="shainInfoList">社員情報リスト</param>
        /// <param name="masterInfo">マスタ情報</param>
        /// <param name="shainReserveList">社員の準備マスタ情報リスト</param>
        /// <param name="masterSyncList">マスタ同期情報</param>
        private void UpdateLoadedMasterPay(
            List<BEShainInformation> shainInfoList,
            BEMasterInformation masterInfo,
            List<BEShainReserve> shainReserveList,
            List<BEJPMasterSync> masterSyncList)
        {
            // Shain information and reserves are replaced, master information is refreshed through
            // RefreshAllMaster, and sync entries are merged into the existing dictionary.
            UpdateShainInfoList(shainInfoList);
            UpdateMasterInfo(masterInfo);
            UpdateShainReserveList(shainReserveList);
            UpdatePayJPMasterSyncDict(masterSyncList);
        }

        /// <summary>
        /// 社員情報リストを更新する
        /// </summary>
        /// <param name="sourceList">ソース元となる社員情報リスト</param>
        private void UpdateShainInfoList(List<BEShainInformation> sourceList)
        {
            // Clears and refills the same list instance, so other holders of m_ShainInfoList see
            // the new content.
            m_ShainInfoList.Clear();
            m_ShainInfoList.AddRange(sourceList);
        }

        /// <summary>
        /// マスタ情報を更新する
        /// </summary>
        /// <param name="source">ソース元となるマスタ情報</param>
        private void UpdateMasterInfo(BEMasterInformation source)
        {
            m_MasterInfo.RefreshAllMaster(source);
        }

        /// <summary>
        /// 社員の準備マスタ情報を更新する
        /// </summary>
        /// <param name="sourceList">ソース元となる社員の準備マスタ情報リスト</param>
        private void UpdateShainReserveList(List<BEShainReserve> sourceList)
        {
            // The old dictionary is emptied before the field points to a new one, so any other
            // reference to the old instance sees it empty.
            m_ShainReserveDict.Clear();
            // Groups reserves by ShainId, giving each key its own list. For example, reserves a
            // and b for shain 1 and c for shain 2 give {1: [a, b], 2: [c]}; a shain with no
            // reserve gets no key.
            m_ShainReserveDict = sourceList.ToLookup(reserve => reserve.ShainId).ToDictionary(lookup => lookup.Key, //key
                                                                                              lookup => new List<BEShainReserve>(lookup));//value
        }

        /// <summary>
        /// 給与側のマスタ同期情報を更新する
        /// </summary>
        /// <param name="sourceList">ソース元となる給与側のマスタ同期情報リスト</param>
        private void UpdatePayJPMasterSyncDict(List<BEJPMasterSync> sourceList)
        {
            // Merges rather than replaces: entries keyed by (MasterType, MasterId) are
            // overwritten, a later duplicate in sourceList wins, and keys absent from sourceList
            // keep their old value.
            sourceList.ForEach(masterSync =>
            {
                m_PayJPMasterSyncDict[Tuple.Create(masterSync.MasterType, masterSync.MasterId)] = masterSync;
            });
        }

        #region 排他制御

        /// <summary>
        /// 給与側のマスタをロックする
        /// </summary>
        /// <param name="payIdListDict">ロック対象となる給与側のキー情報</param>
        /// <returns>排他API実行結果（処理状態、エラーコード、エラーメッセージ、ロックオブジェクト一覧）</returns>
        private BIExclusiveRecordResult LockMastersPayCore(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict)
        {
            // With nothing to lock, the returned result has no LockedRecords assigned here, which
            // is why LockMasterPay falls back to an empty list.
            if (payIdListDict.Count < 1)
            {
                return new BIExclusiveRecordResult();
            }

            var resultList = new List<BusinessRecordLocksResult>();
            // One function per master type that needs a lock; the list may be empty.
            var funcList = GetBatchLockFunctionsPay(payIdListDict);
            var lockObject = new object();
            // Parallel.Invoke returns only after every action has finished, and with an empty
            // array it does nothing. List<T> is not thread-safe, so adds are serialized with
            // lockObject, and the order of resultList follows completion order.
            Parallel.Invoke(funcList.ConvertAll(func =>
                                                new Action(() =>
                                                {
                                                    var result = func();
                                                    lock (lockObject)
                                                    {
                                                        resultList.Add(result);
                                                    }
                                                })).ToArray());

            // Records from each successful function are collected and SetErrorInfo is called for
            // each failed one, so the returned result can carry error info together with the locks
            // that did succeed.
            var bizResult = new BIExclusiveRecordResult();
            bizResult.LockedRecords = new List<BEExclusiveRecord>();
            foreach (var result in resultList)
            {
                if (result.Status == BusinessStatus.Success)
                {
                    if (result.ExclusiveRecords != null)
                    {
                        bizResult.LockedRecords.AddRange(result.ExclusiveRecords);
                    }
                }
                else
                {
                    bizResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                }
            }

            return bizResult;
        }

        /// <summary>
        /// 排他対象(または排他しない)
        /// </summary>
        /// <returns>【給与】本体の排他対象(または排他しない)</returns>
        private List<Func<BusinessRecordLocksResult>> GetBatchLockFunctionsPay(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict)
        {
            // Getters may return null, and only non-null functions are added. A master type whose
            // getter returns null adds no lock work.
            var lockFuncList = new List<Func<BusinessRecordLocksResult>>();
            var checkIdLockFunc = GetBatchLockFunction_ShainInfo(payIdListDict);
            if (checkIdLockFunc != null)
            {
                lockFuncList.Add(checkIdLockFunc);
            }

            var kaKinKoFunc = this.GetBatchLockFunction_KyuyoTaikei(payIdListDict);
            if (kaKinKoFunc != null)
            {
                lockFuncList.Add(kaKinKoFunc);
            }

            var bumonFunc = this.GetBatchLockFunction_Bumon(payIdListDict);
            if (bumonFunc != null)
            {
                lockFuncList.Add(bumonFunc);
            }

            var yakushokuFunc = this.GetBatchLockFunction_Yakushoku(payIdListDict);
            if (yakushokuFunc != null)
            {
                lockFuncList.Add(yakushokuFunc);
            }

            // 会社基本項目設定
            var kaishaFunc = this.GetLockFunction_Kaisha(payIdListDict);
            if (kaishaFunc != null)
            {
                lockFuncList.Add(kaishaFunc);
            }

            return lockFuncList;
        }

        /// <summary>
        /// 給与会社　排他対象(または排他しない)
        /// </summary>
        /// <returns>【給与】本体の排他対象(または排他しない)</returns>
        private Func<BusinessRecordLocksResult> GetLockFunction_Kaisha(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict)
        {
            // Only the presence of the Comp key matters: the ID list, even an empty one, is not
            // used, and the lock names the single record Kaisha.
            if (!payIdListDict.ContainsKey(JPIntegrationMasterType.Comp))
            {
                return null;
            }

            var exclusiveRecordParam = new BEExclusiveRecord() { Name = "Kaisha" };
            // The lambda captures the record parameter and calls the factory only when invoked,
            // which happens inside Parallel.Invoke in LockMastersPayCore.
            return () => ConvertToRecordLocksResult(CPPayExclusiveRecordFactory.Create().Lock(
                                                                   m_ClientInfo.CallerId, exclusiveRecordParam, "会社基本情報"));
        }

        /// <summary>
        /// 役職　排他対象(または排他しない)
        /// </summary>
        /// <returns>役職の排他対象(または排他しない)</returns>
        private Func<BusinessRecordLocksResult> GetBatchLockFunction_Yakushoku(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict)
        {
            // As with Kaisha, the Post key alone decides. Its IDs are not passed, and the lock is
            // requested with an empty multiple key.
            if (!payIdListDict.ContainsKey(JPIntegrationMasterType.Post))
            {
                return null;
            }

            var exclusiveRecordParam = new BEExclusiveRecord()
            {
                Name = "Yakushoku",
                TargetMultipleKey = MultipleKey.Empty,
            };
            return () => ConvertToRecordLocksResult(CPPayExclusiveRecordFactory.Create().Lock(
                                                                   m_ClientInfo.CallerId, exclusiveRecordParam, "役職"));
        }

        #endregion
    }
}
