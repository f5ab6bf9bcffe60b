/*
 * Repairs the links between pay-side and JK-side master sync records for a set of staff, then lets
 * the user settle the remaining differences in a dialog. RepairMasterSync trims the comparison
 * result, re-links staff through RepairShainConnect, merges the resulting update lists with the
 * known sync records and reloads the linked staff. It then calls PrepareToShowJPDataSyncDialog,
 * which builds the container, updates rows that hold only sync IDs and decides whether a dialog is
 * needed. ShowJPDataSyncDialog shares m_SyncInfoContainer and m_SuccessEntityContentList with the
 * dialog's event handlers only while the dialog is open. Program locks on both sides are cached
 * per master type in m_LockedPayProcessDict and m_LockedJkProcessDict, so repeated lock calls
 * reuse an existing lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection;
using TORMETO.UITools;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// JP連動データの同期コントローラです。
    /// </summary>
    public partial class JPDataSyncController
    {
        /// <summary>
        /// 勤怠連動データ同期を行うメソッドです。
        /// </summary>
        /// <param name="owner">オーナーウィンドウ</param>
        /// <param name="connectingTargetShainIds">対象の社員ID</param>
        /// <param name="compareSyncResult">勤怠連動データ同期結果</param>
        /// <param name="shainInfoList">社員一覧</param>
        /// <param name="shainReserveList">社員予備情報</param>
        /// <param name="masterInfo">マスタ情報</param>
        /// <param name="payMasterSyncList">給与側のマスター同期情報一覧</param>
        /// <returns>処理結果</returns>
        public List<JPDataSyncUpdateInformation> RepairMasterSync(IWin32Window owner, List<int>connectingTargetShainIds, CompareSyncResult compareSyncResult,
                                                                    List<BEShainInformation> shainInfoList, List<BEShainReserve> shainReserveList, BEMasterInformation masterInfo,
                                                                    List<BEJPMasterSync> payMasterSyncList)
        {
            // Only compareSyncResult is checked here; its PayData and JkData are modified in place
            // by the removal steps below.
            if (compareSyncResult == null)
            {
                throw new ArgumentNullException("compareSyncResult");
            }
            //連動データ同期の総合結果から同期対象の社員IDに対応する結果を除去
            var payData = compareSyncResult.PayData;
            var jkData = compareSyncResult.JkData;
            // Pay-side results for the staff being connected are dropped, because the connection
            // step below produces new sync records for them.
            RemovePayShainDataById(payData, new HashSet<int>(connectingTargetShainIds));
            RemoveJkShainDataOnlyJk(jkData);

            //今回対象とする社員IDの関連付けを行う
            StaffConnectionState connectionState;
            List<BEJPMasterSync> paySideUpdateList;
            List<BEJPMasterSync> jkSideUpdateList;

            // The returned update infos are the result of this method even on the early error
            // returns below, so connection changes already made are still reported to the caller.
            List<JPDataSyncUpdateInformation> updateInfos = RepairShainConnect(owner, connectingTargetShainIds, false,
                                                                    out paySideUpdateList, out jkSideUpdateList, out connectionState);
            

            //重複する項目を除去
            RemoveSameSyncId(paySideUpdateList, jkSideUpdateList);

            //給与側の全てのマスタ同期情報と関連付けの更新対象を一つにします
            var masterSyncComparer = new JPMasterSyncEqualityComparer();
            // Union keeps the first occurrence of each record under the comparer, so when an
            // updated record and an existing record compare equal, the updated one from
            // paySideUpdateList wins.
            List<BEJPMasterSync> payTargetMasterSyncList = paySideUpdateList.Union(payData.AllMasterSyncList, masterSyncComparer).ToList();

            // Same merge for the JK side, so fresh link records take precedence over those from
            // the earlier comparison.
            List<BEJPMasterSync> jkTargetMasterSyncList = jkSideUpdateList.Union(jkData.AllMasterSyncList, masterSyncComparer).ToList();

            // Merged with the caller's pay sync list rather than the comparison data, because it
            // feeds UpdateLoadedMasterPay, which refreshes the caller's already loaded master
            // information.
            var loadedPayMasterSyncList = paySideUpdateList.Union(payMasterSyncList, masterSyncComparer).ToList();
            //社員情報から予備情報を取得状態で関連付けを行った分の社員情報が存在していないため、その処理を行う
            List<BEShainInformation> loadedShainInfoList = new List<BEShainInformation>(shainInfoList);
            SyncInfoContainer syncInfoContainer;
            List<JPDataSyncUpdateInformation> excuteInfos;
            // Staff info is reloaded only when there are target staff; with a null or empty ID
            // list the caller's staff list is used unchanged.
            if (connectingTargetShainIds != null && connectingTargetShainIds.Count > 0)
            {
                // Old copies of the connected staff are removed so that the freshly loaded entries
                // added below do not duplicate them.
                loadedShainInfoList.RemoveAll(shain => connectingTargetShainIds.Contains(shain.Id));
                var cpShainInfo = CPShainInformationFactory.Create();
                // The cache is synchronized first, because the following Find reads with ByCache
                // set and must see the staff just connected.
                BusinessResult result = cpShainInfo.SyncCache(m_ClientInfo.CallerId);
                if (result.Status == BusinessStatus.Error)
                {
                    TormetoBusinessErrorBox.Show(owner, result, Caption);
                    // Returns without joining the update infos and without showing the dialog.
                    return updateInfos;
                }
                var shainFindByCond = new BEShainInformationCondition()
                {
                    ShainAcquireType = GetLoadShainAcquireType(m_JkIntegrationController.ActiveMasterTypeList),
                    IdCollection = connectingTargetShainIds,
                    IdOperator = WhereQueryOperator.In,
                    ByCache = true
                };

                BusinessEntityResult<List<BEShainInformation>> targetShainInfoResult = cpShainInfo.Find(m_ClientInfo.CallerId, shainFindByCond);
                if (targetShainInfoResult.Status == BusinessStatus.Error)
                {
                    TormetoBusinessErrorBox.Show(owner, targetShainInfoResult, Caption);
                    return updateInfos;
                }
                // Only image kinds whose master type is active are queried: none, face, map, or
                // both.
                var imageType = new List<ShainImageType>();
                if (m_JkIntegrationController.ActiveMasterTypeList.Contains(JPIntegrationMasterType.FaceImage))
                {
                    imageType.Add(ShainImageType.Face);
                }
                if (m_JkIntegrationController.ActiveMasterTypeList.Contains(JPIntegrationMasterType.MapImage))
                {
                    imageType.Add(ShainImageType.Map);
                }
                //社員画像情報の参照対象がある場合は、写真及び画像のハッシュを取得する
                if (imageType.Count > 0)
                {
                    // Only image hashes are requested, not the image data itself.
                    var imageFindByCond = new BEShainImageCondition()
                    {
                        TypeCollection = imageType,
                        TypeOperator = WhereQueryOperator.In,
                        ShainIdCollection = connectingTargetShainIds,
                        ShainIdOperator = WhereQueryOperator.In,
                        GetImage = false,
                        GetImageHash = true
                    };

                    var shainImageResult = CPShainImageFactory.Create().Find(m_ClientInfo.CallerId, imageFindByCond);
                    if (shainImageResult.Status == BusinessStatus.Error)
                    {
                        TormetoBusinessErrorBox.Show(owner, shainImageResult, Caption);
                        return updateInfos;
                    }
                    // A lookup returns an empty sequence for a missing key, so staff without
                    // images get an empty ShainImage list rather than null.
                    var imageLookup = shainImageResult.Target.ToLookup(image => image.ShainId);
                    targetShainInfoResult.Target.ForEach(shain => shain.ShainImage = imageLookup[shain.Id].ToList());
                }
                // Master data is joined before the staff are added, so the later update works on
                // fully populated entities.
                targetShainInfoResult.Target.JoinMaster(m_MasterInfo, false);
                loadedShainInfoList.AddRange(targetShainInfoResult.Target);
            }
            m_JkIntegrationController.SetImageHashToStaff();
            //取得済みの給与側のマスター情報を更新する
            UpdateLoadedMasterPay(loadedShainInfoList, masterInfo, shainReserveList, loadedPayMasterSyncList);

            //JPデータ連動情報の保持オブジェクトを生成
            bool toShowDialog = PrepareToShowJPDataSyncDialog(owner, connectionState, payTargetMasterSyncList, jkTargetMasterSyncList, out syncInfoContainer, out excuteInfos);
            // Rows updated automatically during preparation are added before the dialog check, so
            // they are reported even when no dialog is shown.
            updateInfos.AddRange(excuteInfos);
            if (!toShowDialog)
            {
                // Join merges the entries collected from the connection step and the automatic
                // update into the list returned to the caller.
                updateInfos = JPDataSyncUpdateInformation.Join(updateInfos);
                return updateInfos;
            }
            //処理開始の操作履歴を出力
            WriteStartOpLog();
            // The end log is written in finally, so every start log is paired with an end log even
            // if the dialog throws.
            try
            {
                updateInfos.AddRange(ShowJPDataSyncDialog(owner, syncInfoContainer));
                updateInfos = JPDataSyncUpdateInformation.Join(updateInfos);
                return updateInfos;
            }
            finally
            {
                //処理終了の操作履歴を出力
                WriteEndOpLog();
            }
        }

        /// <summary>
        /// Returns true only when entities remain to show and the supplementary master data loaded.
        /// Every false path shows a message, except when the staff connection was cancelled and
        /// nothing was updated.
        /// </summary>
        private bool PrepareToShowJPDataSyncDialog(IWin32Window owner, StaffConnectionState staffConnectionState,
                                                       List<BEJPMasterSync> payTargetMasterSyncList, List<BEJPMasterSync> jkTargetMasterSyncList,
                                                       out SyncInfoContainer syncInfoContainer, out List<JPDataSyncUpdateInformation> updateInfos)
        {
            //出力引数の初期化
            syncInfoContainer = CreateUnsyncContainer(payTargetMasterSyncList, jkTargetMasterSyncList);
            // Both out values are assigned before any return, so callers can use them on every
            // path.
            updateInfos = new List<JPDataSyncUpdateInformation>();

            //同期済みIDのみの行を取得して、状態を削除（ローカルのみ）に変更
            var onlySyncIdContentList = FindOnlySyncIdContentList(syncInfoContainer);
            
            // Rows that carry only sync IDs are handled without the dialog: their state is set to
            // deleted locally and they are removed from the container.
            if (onlySyncIdContentList.Count > 0)
            {
                var updateResult = UpdateSyncIdOnlySyncedMasters(onlySyncIdContentList);

                //結果チェック
                if (updateResult.Status != BusinessStatus.Success)
                {
                    // The pay result is paired with an empty BusinessResult for the JK side so
                    // that the combined error box can be reused.
                    var jkResult = new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(updateResult, new BusinessResult());
                    JkAutoIntegrationTool.ShowBusinessErrorBox(owner, jkResult, m_ClientInfo.Caption);
                    return false;
                }
                // Only pay target records that equal, under the comparer, a PayMasterSync returned
                // by the update become update infos, marked LoadEntity, which ConvertToUpdateInfo
                // maps to ToPay and Modify.
                updateInfos.AddRange(ConvertToUpdateInfo(payTargetMasterSyncList.Intersect(updateResult.Target.Where(target => target.PayMasterSync != null).
                                                                                            Select(target => target.PayMasterSync),
                                                                                            new JPMasterSyncEqualityComparer()), RequestUpdateState.LoadEntity));

                //処理済みのエンティティ情報を操作済み一覧から削除する
                RemoveContent(syncInfoContainer, updateResult.Target);

            }
            //対象が無い場合はメッセージを表示して抜ける
            if (!ExistsEntities(syncInfoContainer))
            {
                // Message choice: if no sync-ID rows were processed, a cancelled connection ends
                // silently and a shown connection dialog gets a completion message. In every other
                // case, including when sync-ID rows were processed and nothing is left, the
                // no-target message is shown.
                if (onlySyncIdContentList.Count == 0)
                {
                    if (staffConnectionState == StaffConnectionState.Canceled)
                    {
                        //キャンセルをしていた場合は処理を終了する
                        return false;
                    }
                    if (staffConnectionState == StaffConnectionState.Shown)
                    {
                        TormetoMessageBox.ShowInformation(owner, "社員の関連付けが完了しました。", Caption);
                        return false;
                    }
                }
                TormetoMessageBox.ShowInformation(owner, Message.NoIntegrationJPSyncTarget, Caption);
                return false;
            }

            //JP連動データ同期ダイアログに表示する追加情報取得
            var activeMasterType = new
                List<JPIntegrationMasterType>(payTargetMasterSyncList.Select(target => target.MasterType)
                    .Union(jkTargetMasterSyncList.Select(target => target.MasterType)));
            // Uses the union of master types from both sides, so extra data is loaded for every
            // type that appears on either side.
            BusinessResult spResult = SupplementMasters(activeMasterType, syncInfoContainer.ShainInfoEntityList, m_MasterInfo);
            if (spResult.Status != BusinessStatus.Success)
            {
                TormetoBusinessErrorBox.Show(owner, spResult);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Publishes the container and an empty success list in fields for the dialog's event
        /// handlers; the finally block resets both so no state carries over to the next call.
        /// </summary>
        private List<JPDataSyncUpdateInformation> ShowJPDataSyncDialog(IWin32Window owner,
                                                                           SyncInfoContainer syncInfoContainer)
        {
            List<JPDataSyncUpdateInformation> updateInfos = new List<JPDataSyncUpdateInformation>();

            m_SyncInfoContainer = syncInfoContainer;
            //選択で、操作に成功した行一覧
            m_SuccessEntityContentList.Clear();
            try
            {
                using (var dialog = new JPDataSyncDialog(syncInfoContainer,
                    m_ClientInfo, m_MasterInfo.Kaisha.Koyomi))
                {
                    dialog.ClickStaffRefButton += JPDataSyncDialog_ClickStaffRefButton;
                    dialog.ClickExecute += JPDataSyncDialog_ClickExecute;
                    // Organization direction and the full-code function are set only when
                    // department rows exist.
                    if (syncInfoContainer.BumonEntityList.Count > 0)
                    {
                        var jpOrgDirection =
                                m_JkIntegrationController.GetDirectionType(JPIntegrationMasterType.Org);
                        dialog.OrgPriorityDirection = jpOrgDirection;

                        // Builds an Id dictionary from the parallel department list on each call.
                        // A null department yields null, and the code length comes from the
                        // company setting.
                        dialog.FuncGetBumonFullCode = bumon => bumon?.GetCode(BEBumon.GetParallel(m_MasterInfo.BumonList).Distinct().ToDictionary(b => b.Id), m_MasterInfo.Kaisha.BumonCodeKeta);
                    }
                    dialog.FuncGetPayBumonList = () => m_MasterInfo.BumonList;
                    dialog.FuncGetJkOrgList = () => m_JkIntegrationController.FindAllOrgByCashe();
                    dialog.FuncPayBumonIsOutOfIntegration = bumonId =>
                    {
                        BEJPMasterSync syncInfo;
                        // Looks up the pay sync record keyed by (Org, department ID). A missing or
                        // null entry counts as not out of integration.
                        if (m_PayJPMasterSyncDict.TryGetValue(Tuple.Create(JPIntegrationMasterType.Org, bumonId), out syncInfo) && syncInfo != null)
                        {
                            return syncInfo.JPPairMasterIdState == JPPairMasterIdState.OutOfIntegration;
                        }
                        return false;
                    };

                    dialog.ShowDialog(owner);
                }

                // After the dialog closes, only successful rows that pass
                // IsTargetOfUpdateInformation are turned into update infos.
                updateInfos.AddRange(m_SuccessEntityContentList.Where(target => JPDataSyncUpdateInformation.IsTargetOfUpdateInformation(target)).Select(target => new JPDataSyncUpdateInformation(target)));
                return updateInfos;
            }
            finally
            {
                m_SyncInfoContainer = null;
                m_SuccessEntityContentList.Clear();
                
            }
        }

        /// <summary>
        /// 給与側の取得済みの関連付け情報の状態を確認して、変更情報を保持するメンバーを生成します。
        /// </summary>
        /// <param name="payTargetMasterSyncList">給与の処理対象マスターリスト</param>
        private LoadedTargetMasterSyncInfo CreateLoadedPayMasterSyncInfo(List<BEJPMasterSync> payTargetMasterSyncList)
        {
            // Sorts each previously loaded pay record against the current m_PayJPMasterSyncDict,
            // keyed by (MasterType, MasterId). A missing key goes to OldDeletedList and is
            // skipped. Otherwise the old record goes to OldPairMasterIdChangedList or
            // OldOtherList, and the current record goes to LatestAllList. Example: an old record
            // paired with 5 whose current entry is paired with 7 is listed as changed, and
            // LatestAllList gets the record paired with 7.
            LoadedTargetMasterSyncInfo loadedTargetMasterSyncInfo = new LoadedTargetMasterSyncInfo();
            foreach (var payTargetMaster in payTargetMasterSyncList)
            {
                BEJPMasterSync syncInfo;
                if (!m_PayJPMasterSyncDict.TryGetValue(Tuple.Create(payTargetMaster.MasterType, payTargetMaster.MasterId), out syncInfo))
                {
                    //給与側で削除された関連付け情報
                    loadedTargetMasterSyncInfo.OldDeletedList.Add(payTargetMaster);
                    continue;
                }
                if (syncInfo.PairMasterId != payTargetMaster.PairMasterId)
                {
                    //給与側で関連付け情報が変更された情報
                    loadedTargetMasterSyncInfo.OldPairMasterIdChangedList.Add(payTargetMaster);
                }
                else
                {
                    //関連付け情報が変更されていない情報
                    loadedTargetMasterSyncInfo.OldOtherList.Add(payTargetMaster);
                }

                loadedTargetMasterSyncInfo.LatestAllList.Add(syncInfo);
            }
            return loadedTargetMasterSyncInfo;
                
        }

        /// <summary>
        /// JK側の取得済みの関連付け情報の状態を確認して、変更情報を保持するメンバーを生成します。
        /// </summary>
        /// <param name="jkTargetMasterSyncList">JKの処理対象マスターリスト</param>
        private LoadedTargetMasterSyncInfo CreateLoadedJkMasterSyncInfo(List<BEJPMasterSync> jkTargetMasterSyncList)
        {
            // Same classification for the JK side, but each record makes its own cache query by
            // master type and ID and uses the first match.
            LoadedTargetMasterSyncInfo loadedTargetMasterSyncInfo = new LoadedTargetMasterSyncInfo();
            foreach (var jkTargetMaster in jkTargetMasterSyncList)
            {
                var finedSyncInfo = m_JkIntegrationController.FindJPMasterSyncCache(
                    new List<JPIntegrationMasterType>() { jkTargetMaster.MasterType },
                    new List<int>() { jkTargetMaster.MasterId })
                    .FirstOrDefault();
                if (finedSyncInfo == null)
                {
                    //jk側で削除された関連付け情報
                    loadedTargetMasterSyncInfo.OldDeletedList.Add(jkTargetMaster);
                    continue;
                }
                if (finedSyncInfo.PairMasterId != jkTargetMaster.PairMasterId)
                {
                    //jk側で関連付け情報が変更された情報
                    loadedTargetMasterSyncInfo.OldPairMasterIdChangedList.Add(jkTargetMaster);
                }
                else
                {
                    //関連付け情報が変更されていない情報
                    loadedTargetMasterSyncInfo.OldOtherList.Add(jkTargetMaster);
                }
                loadedTargetMasterSyncInfo.LatestAllList.Add(finedSyncInfo);
            }
            return loadedTargetMasterSyncInfo;
        }

        /// <summary>
        /// Pairs each pay record with the JK sync record whose MasterId equals the pay record's
        /// PairMasterId; jkTarget is null when none is cached. The state sets direction and
        /// operation: Erase is ToPay Erase, LoadEntity is ToPay Modify, LoadJPSyncMaster is
        /// ToJinkyu Create.
        /// </summary>
        private List<JPDataSyncUpdateInformation> ConvertToUpdateInfo(IEnumerable<BEJPMasterSync> payTargetList, RequestUpdateState requestUpdateState)
        {
            List<JPDataSyncUpdateInformation> updateInfos = new List<JPDataSyncUpdateInformation>();
            foreach (var payTarget in payTargetList)
            {
                var jkTarget =
                    m_JkIntegrationController.FindJPMasterSyncCache(new List<JPIntegrationMasterType>() { payTarget.MasterType }, new List<int>() { payTarget.PairMasterId })
                    .FirstOrDefault();
                BESyncContent syncContent = new BESyncContent(payTarget.MasterType, payTarget, jkTarget);
                // The state is checked inside the loop, so an empty input returns an empty list
                // even for an unsupported state.
                switch (requestUpdateState)
                {
                    case RequestUpdateState.Erase:
                        syncContent.DirectionType = AutoIntegrationDirectionType.ToPay;
                        syncContent.OperationType = SyncOperationType.Erase;
                        break;
                    case RequestUpdateState.LoadEntity:
                        syncContent.DirectionType = AutoIntegrationDirectionType.ToPay;
                        syncContent.OperationType = SyncOperationType.Modify;
                        break;
                    case RequestUpdateState.LoadJPSyncMaster:
                        syncContent.DirectionType = AutoIntegrationDirectionType.ToJinkyu;
                        syncContent.OperationType = SyncOperationType.Create;
                        break;
                    case RequestUpdateState.None:
                    case RequestUpdateState.CreateEntity:
                    default:
                        // None, CreateEntity and any other value are rejected with an exception.
                        throw new TormetoArgumentException(string.Format("想定されていない{0} {1}が指定されました。",
                                                     typeof(RequestUpdateState).Name, requestUpdateState));
                }

                JPDataSyncUpdateInformation updateInfo = new JPDataSyncUpdateInformation(syncContent);
                updateInfos.Add(updateInfo);
            }
            return updateInfos;
        }

        /// <summary>
        /// Returns false after showing an error if the logged-on pay user cannot be read, and after
        /// a warning if that user is attendance-only.
        /// </summary>
        private bool HasPermission(IWin32Window owner)
        {
            var cpPayAreaUser = CPPayAreaUserFactory.Create();
            var logOnPayUserResult = cpPayAreaUser.GetLogOnPayUser(m_ClientInfo.CallerId);
            if (logOnPayUserResult.Status != BusinessStatus.Success)
            {
                TormetoBusinessErrorBox.Show(owner, logOnPayUserResult, Caption);
                return false;
            }
            var payUser = logOnPayUserResult.Target;
            if (payUser.KintaiOnly)
            {
                //勤怠のみユーザーによる実行を禁止
                TormetoMessageBox.ShowExclamation(owner, Message.ByKintaiOnlyUser, "連動データの同期");
                return false;
            }
            return true;

        }

        private void WriteStartOpLog()
        {
            WriteOpLogCore(OperationLogType.Start, "処理を開始");
        }

        private void WriteEndOpLog()
        {
            WriteOpLogCore(OperationLogType.End, "処理を終了");
        }

        /// <summary>
        /// Writes a single operation log entry named after the caption through the batch API.
        /// </summary>
        private void WriteOpLogCore(OperationLogType type, string summary)
        {
            var opLog = new BEOperationLog
            {
                ProgramName = Caption,
                Type = type,
                Summary = summary
            };
            PayOperationLog.BatchWrite(m_ClientInfo.CallerId,
                new List<BEOperationLog> { opLog });
        }

        /// <summary>
        /// プログラムをロックします。ロックに失敗した場合はエラーを表示します。
        /// </summary>
        /// <param name="owner">親ウィンドウ</param>
        /// <param name="dataSyncMasterType">ロック対象のデータ同期</param>
        /// <returns>操作に成功した場合はtrue、失敗した場合はfalseを返します。</returns>
        private bool LockProgramAsync(IWin32Window owner, DataSyncMasterType dataSyncMasterType)
        {
            // Locks the pay side and the JK side through ExecuteAsync and checks both results
            // together.
            var lockResult = JkAutoIntegrationTool.ExecuteAsync(() => LockProgramPay(dataSyncMasterType),
                () => LockProgramJk(dataSyncMasterType)
                );

            // A conflict is checked before the general status, so conflicting clients are listed
            // instead of showing a generic error.
            if (lockResult.HasConflicted())
            {
                ProgramLockTool.ShowConflictedClientsDialog(owner, lockResult);
                return false;
            }
            else if (lockResult.Status != BusinessStatus.Success)
            {
                JkAutoIntegrationTool.ShowBusinessErrorBox(owner, lockResult, Caption);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Lock for the pay side. A cached process with a positive Id is returned as if newly
        /// started, so repeated calls for one master type lock only once.
        /// </summary>
        private BIExclusiveProcessResult LockProgramPay(DataSyncMasterType dataSyncMasterType)
        {
            var masterType = ConvertMasterType(dataSyncMasterType);
            BEExclusiveProcess lockedProcess;
            //既にロック済みの場合は、成功したことを表す値を返す
            if (m_LockedPayProcessDict.TryGetValue(masterType, out lockedProcess))
            {
                if (lockedProcess != null && lockedProcess.Id > 0)
                {
                    return new BIExclusiveProcessResult { StartedProcess = lockedProcess };
                }
            }

            //排他処理連携
            string clientName = ProgramLockTool.ConcatMasterName(Caption, masterType);
            var lockResult = ProgramLockTool.LockPayProgramWithAllowingRepeated(m_ClientInfo, masterType, clientName, false);

            if (lockResult.IsStarted)
            {
                // A started lock is cached and a failed one clears the cache entry, so the next
                // call retries.
                m_LockedPayProcessDict[masterType] = lockResult.StartedProcess;
            }
            else
            {
                m_LockedPayProcessDict.Remove(masterType);
            }
            return lockResult;
        }
        
        /// <summary>
        /// Same caching as the pay lock, for the JK side through the integration controller.
        /// </summary>
        private BIExclusiveProcessResult LockProgramJk(DataSyncMasterType dataSyncMasterType)
        {
            var masterType = ConvertMasterType(dataSyncMasterType);
            BEExclusiveProcess lockedProcess;
            //既にロック済みの場合は、成功したことを表す値を返す
            if (m_LockedJkProcessDict.TryGetValue(masterType, out lockedProcess))
            {
                if (lockedProcess != null && lockedProcess.Id > 0)
                {
                    return new BIExclusiveProcessResult { StartedProcess = lockedProcess };
                }
            }

            // The client info is wrapped for the JK side call.
            var payClientInfo = new JkAutoIntegrationPayClientProcessInfo(m_ClientInfo);

            //排他処理連携
            string clientName = ProgramLockTool.ConcatMasterName(Caption, masterType);
            var lockResult = m_JkIntegrationController.LockProgramWithAllowingRepeated(masterType, payClientInfo, clientName, false);

            if (lockResult.IsStarted)
            {
                m_LockedJkProcessDict[masterType] = lockResult.StartedProcess;
            }
            else
            {
                m_LockedJkProcessDict.Remove(masterType);
            }
            return lockResult;
        }
        
        /// <summary>
        /// 操作が終わっていないプログラムロックを解除します。
        /// </summary>
        /// <param name="dataSyncMasterType">ロック解除する対象</param>
        private void UnlockProgramAsync(List<DataSyncMasterType> dataSyncMasterType = null)
        {
            // A null list means every DataSyncMasterType except None.
            dataSyncMasterType = dataSyncMasterType ??
                new List<DataSyncMasterType>(Enum.GetValues(typeof(DataSyncMasterType)).Cast<DataSyncMasterType>().Where(target=>target != DataSyncMasterType.None));

            JkAutoIntegrationTool.ExecuteAsync(() => UnlockProgramPay(dataSyncMasterType),
                               () => UnlockProgramJk(dataSyncMasterType)
                               );
        }
        
        private BusinessResult UnlockProgramPay(List<DataSyncMasterType> dataSyncMasterTypeList)
        {
            // An empty list returns a new BusinessResult without calling the unlock service.
            if (dataSyncMasterTypeList.Count < 1) { return new BusinessResult(); }

            // Distinct ensures each converted master type is processed once.
            var masterTypeList = dataSyncMasterTypeList.Select(target => ConvertMasterType(target)).Distinct().ToList();
            // This query is deferred and reads the cache when enumerated. It must be consumed by
            // the unlock call before the removal below; otherwise it would find no process IDs.
            var processIdList = masterTypeList.Where(target => m_LockedPayProcessDict.ContainsKey(target)).Select(target => m_LockedPayProcessDict[target].Id).Where(processId => processId > 0);

            var result = ProgramLockTool.UnlockPayPrograms(m_ClientInfo, processIdList, false);
            // Entries are dropped whatever the unlock result, so later lock calls request fresh
            // locks.
            masterTypeList.ForEach(target => m_LockedPayProcessDict.Remove(target));
            return result;
        }
    }
}
