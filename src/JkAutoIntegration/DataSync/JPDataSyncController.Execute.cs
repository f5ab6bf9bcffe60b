/*
 * Builds the container of unsynced data shown in the data sync dialog, and runs the sync the user
 * selected for one master type. The dialog's execute event locks the program for that type and
 * runs Execute under a wait dialog. The worker callback is chosen by master type, and afterwards
 * the types that were actually synced are unlocked. Each worker walks its target entities and
 * stops at a cancel or at the first failure, storing the failing result in the WorkerState it
 * shares with Execute. Each successful sync content is added to SuccessEntityList, which Execute
 * then uses to update the sync container and the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 受入マスタ同期処理のコントローラです（未同期情報の作成、データ同期の実行）。
    /// </summary>
    public partial class JPDataSyncController
    {
        /// <summary>
        /// 連動データマスタから、マスタごとの未同期情報を格納したコンテナを作成します。
        /// </summary>
        /// <param name="payTargetMasterSyncList">給与側の対象連動データマスタ</param>
        /// <param name="jkTargetMasterSyncList">人事側の対象連動データマスタ</param>
        /// <returns>未同期情報のコンテナ</returns>
        private SyncInfoContainer CreateUnsyncContainer(List<BEJPMasterSync> payTargetMasterSyncList, List<BEJPMasterSync> jkTargetMasterSyncList)
        {
            var container = new SyncInfoContainer();
            // Collects the master types present on either side; Union drops the duplicates.
            var masterTypeList = payTargetMasterSyncList.Select(target => target.MasterType)
                                    .Union(jkTargetMasterSyncList.Select(target => target.MasterType)).ToList();

            // The company is looked up only in the payroll list, while the other types use the
            // combined list.
            var payCompMasterSync = payTargetMasterSyncList.FirstOrDefault(target => target.MasterType == JPIntegrationMasterType.Comp);
            if (payCompMasterSync != null)
            {
                // The creator for the company works from the payroll sync record and the company
                // held in m_MasterInfo.
                container.KaishaEntityList = m_JkIntegrationController.CreateSyncInfoCreatorComp(payCompMasterSync, m_MasterInfo.Kaisha).CreateUnsyncList();
            }
            if (masterTypeList.Contains(JPIntegrationMasterType.Post))
            {
                container.YakushokuEntityList = m_JkIntegrationController.CreateSyncInfoCreatorPost(payTargetMasterSyncList, jkTargetMasterSyncList, m_MasterInfo.YakushokuList).CreateUnsyncList();
            }
            if (masterTypeList.Contains(JPIntegrationMasterType.PayItemName))
            {
                container.KyuyoTaikeiEntityList = m_JkIntegrationController.CreateSyncInfoCreatorPayItemName(payTargetMasterSyncList, jkTargetMasterSyncList, m_MasterInfo.KyuyoTaikeiList).CreateUnsyncList();
            }
            if (masterTypeList.Contains(JPIntegrationMasterType.Org))
            {
                container.BumonEntityList = m_JkIntegrationController.CreateSyncInfoCreatorOrg(payTargetMasterSyncList, m_MasterInfo).CreateUnsyncList();
            }

            // All staff-related master types are gathered, so a single staff creator handles them
            // together.
            var staffMasterTypeList = masterTypeList.Where(masterType => BEShainInformation.StaffJPIntegrationMasterTypes.Contains(masterType)).ToList();
            if (staffMasterTypeList.Count > 0)
            {
                // The reserve entries are flattened from the per-staff dictionary into one list
                // before they are passed in.
                container.ShainInfoEntityList = m_JkIntegrationController.CreateSyncInfoCreatorStaff(staffMasterTypeList, payTargetMasterSyncList, jkTargetMasterSyncList,
                                                    m_ShainInfoList, m_ShainReserveDict.Values.SelectMany(reserve => reserve).ToList(), m_MasterInfo).CreateUnsyncList();

                // 社員系の差異の方向は、連動の放り込み方向を初期値とします（社員の初期の反映内容はこの方向から判定されます）
                container.ShainInfoEntityList.ForEach(entity => entity.UnsyncContentDict.Values.ToList()
                    .ForEach(content => content.DirectionType = m_JkIntegrationController.GetDirectionType(content.MasterType)));
            }
            return container;
        }

        /// <summary>
        /// 連動データ同期画面の実行ボタンで、選択されたデータを同期します。
        /// </summary>
        private void JPDataSyncDialog_ClickExecute(object sender, ClickExecuteEventArgs e)
        {
            // The cast assumes this handler is attached only to a JPDataSyncDialog.
            var dialog = (JPDataSyncDialog)sender;
            var executeInfo = e.ExecuteInfo;

            // None means there is nothing to execute. The handler then only reports the invalid
            // data, if any, or tells the user that no target exists.
            if (executeInfo.DataSyncMasterType == DataSyncMasterType.None)
            {
                if (executeInfo.InvalidData.HasData)
                {
                    Message.ShowExceptInvalidDataDetailMessage(dialog, executeInfo.InvalidData, FindStaffName, Caption);
                }
                else
                {
                    TormetoMessageBox.ShowInformation(dialog, Message.NotExistsExecuteTargetData, Caption);
                }
                return;
            }

            // When the lock is not taken, nothing is synced and nothing is unlocked.
            if (!this.LockProgramAsync(dialog, executeInfo.DataSyncMasterType))
            {
                return;
            }

            var executedResult = this.Execute(dialog, executeInfo);

            // Unlock is called only when at least one master type was actually synced.
            var syncedDataSyncMasterTypeList = executedResult.FindSyncedDataSyncMasterTypes().ToList();
            if (syncedDataSyncMasterTypeList.Count > 0)
            {
                this.UnlockProgramAsync(syncedDataSyncMasterTypeList);
            }

            // Invalid data is reported again after the sync, so the user sees what was left out.
            if (executeInfo.InvalidData.HasData)
            {
                Message.ShowExceptInvalidDataDetailMessage(dialog, executeInfo.InvalidData, FindStaffName, Caption);
            }
        }

        /// <summary>
        /// 実行情報の対象マスタを同期し、結果で同期情報と画面を更新します。
        /// </summary>
        /// <param name="dialog">連動データ同期画面</param>
        /// <param name="executeInfo">実行情報</param>
        /// <returns>実行結果</returns>
        private ExecutedResult Execute(JPDataSyncDialog dialog, ExecuteInfo executeInfo)
        {
            var container = executeInfo.TargetContainer;
            WorkerState state;
            WaitDialogCallback callback;
            // Each master type pairs a typed WorkerState with the worker method that casts it
            // back. StaffReserve reads the same ShainInfoEntityList as Staff, but uses a plain
            // WorkerState and its own worker.
            switch (executeInfo.DataSyncMasterType)
            {
                case DataSyncMasterType.Comp:
                    state = new WorkerState<BEKaisha, BEJPComp> { TargetEntities = container.KaishaEntityList, EntityName = "会社基本情報" };
                    callback = this.ExecuteComp;
                    break;
                case DataSyncMasterType.Post:
                    state = new WorkerState<BEYakushoku, BEMasterData> { TargetEntities = container.YakushokuEntityList, EntityName = "役職" };
                    callback = this.ExecutePost;
                    break;
                case DataSyncMasterType.PayItemName:
                    state = new WorkerState<BEKyuyoTaikei, BEPayItemName> { TargetEntities = container.KyuyoTaikeiEntityList, EntityName = "給与体系" };
                    callback = this.ExecutePayItemName;
                    break;
                case DataSyncMasterType.Org:
                    state = new WorkerState<BEBumon, BEJPOrg> { TargetEntities = container.BumonEntityList, EntityName = "部門" };
                    callback = this.ExecuteOrg;
                    break;
                case DataSyncMasterType.Staff:
                    state = new StaffWorkerState { TargetEntities = container.ShainInfoEntityList, EntityName = "社員" };
                    callback = this.ExecuteStaff;
                    break;
                case DataSyncMasterType.StaffReserve:
                    state = new WorkerState<BEShainInformation, BEJPStaff> { TargetEntities = container.ShainInfoEntityList, EntityName = "社員予約" };
                    callback = this.ExecuteStaffReserve;
                    break;
                default:
                    // An unknown type returns an empty result without showing the wait dialog.
                    return new ExecutedResult();
            }

            // state is read only after the wait dialog closes, and it is the sole way the worker's
            // results reach this method.
            using (var waitDialog = new WaitDialog { ExecuteState = state, Callback = callback })
            {
                waitDialog.ShowDialog(dialog);
            }

            // Successes are accumulated across executions, including those from a run that stopped
            // partway.
            m_SuccessEntityContentList.AddRange(state.SuccessEntityList);
            var executedResult = this.CreateExecutedUnsyncContainer(executeInfo, state.SuccessEntityList);
            // The run counts as fully succeeded only when it was not cancelled and the result
            // status is Success.
            executedResult.IsTargetAllSucceeded = !state.IsCancel && state.Result.Status == BusinessStatus.Success;
            this.UpdateDataSyncContainer(executedResult);
            dialog.UpdateEntities(executedResult.DataSyncMasterTypeList, m_SyncInfoContainer);

            // A failure shows the error box, and full success shows the success message. A
            // cancelled run whose status is still Success shows neither.
            if (state.Result.Status != BusinessStatus.Success)
            {
                JkAutoIntegrationTool.ShowBusinessErrorBox(dialog, state.Result, m_ClientInfo.Caption);
            }
            else if (executedResult.IsTargetAllSucceeded)
            {
                TormetoMessageBox.ShowInformation(dialog, Message.GetSuccessExecute(state.EntityName), Caption);
            }
            return executedResult;
        }

        /// <summary>
        /// 会社の同期を実行します（反映方向の会社の内容を反映）。
        /// </summary>
        private void ExecuteComp(WaitContext context, object executeState)
        {
            // The cast must match the state that Execute builds for Comp.
            var state = (WorkerState<BEKaisha, BEJPComp>)executeState;
            foreach (var entity in state.TargetEntities)
            {
                // Checked before each entity, so the entity in progress is finished and earlier
                // successes stay in SuccessEntityList.
                if (context.Cancel || state.IsCancel)
                {
                    return;
                }
                BESyncContent content = entity.UnsyncContentDict[JPIntegrationMasterType.Comp];
                // ToPay copies the HR company into the payroll company. Any other direction sends
                // the payroll company to HR.
                if (content.DirectionType == AutoIntegrationDirectionType.ToPay)
                {
                    BusinessResult payResult = this.ModifyKaisha(entity.PayEntity, entity.JkEntity);
                    if (payResult.Status != BusinessStatus.Success)
                    {
                        // A payroll failure goes in the first slot of the combined result and an
                        // HR failure in the second, with an empty result for the other side.
                        state.Result = new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(payResult, new BusinessResult());
                        return;
                    }
                }
                else
                {
                    BusinessResult result = m_JkIntegrationController.ModifyComp(entity.PayEntity);
                    if (result.Status != BusinessStatus.Success)
                    {
                        state.Result = new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), result);
                        return;
                    }
                }
                // Reached only when this entity synced without failure.
                state.SuccessEntityList.Add(content);
            }
        }

        /// <summary>
        /// 人給の会社の内容を給与の会社へ反映し、給与側の同期情報を人給の同期IDにします。
        /// </summary>
        private BusinessResult ModifyKaisha(BEKaisha payEntity, BEJPComp jkEntity)
        {
            // Edits a serialized clone, so the cached payroll company is left unchanged if Modify
            // fails.
            var cloneEntity = (BEKaisha)payEntity.CloneBySerializer();
            JkIntegrationValueCopier_ToPay.CopyToKaisha(cloneEntity, jkEntity);
            // On success, m_MasterInfo.Kaisha is replaced with the saved company returned in
            // result.Target.
            BusinessEntityResult<BEKaisha> result = CPKaishaFactory.Create().Modify(m_ClientInfo.CallerId, cloneEntity);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // ローカルデータの更新
            m_MasterInfo.Kaisha = result.Target;
            // The sync record links the payroll company Id to the HR company Id under the
            // company's existing sync Id. The company itself is already saved even if this update
            // fails.
            return this.UpdateJPMasterSyncPay(new List<BEJPMasterSync> { this.CreateJPMasterSyncPay(JPIntegrationMasterType.Comp, cloneEntity.Id, jkEntity.Id, cloneEntity.JPMasterSyncId) });
        }

        /// <summary>
        /// 役職の同期を実行します（変更・削除）。
        /// </summary>
        private void ExecutePost(WaitContext context, object executeState)
        {
            var state = (WorkerState<BEYakushoku, BEMasterData>)executeState;
            foreach (var entity in state.TargetEntities)
            {
                if (context.Cancel || state.IsCancel)
                {
                    return;
                }
                BESyncContent content = entity.UnsyncContentDict[JPIntegrationMasterType.Post];
                // Carries the owner window and the operation details into the create and erase
                // helpers, which report their results back through it.
                var currentState = new CurrentWorkerState
                {
                    Owner = context.Owner,
                    MasterType = content.MasterType,
                    DirectionType = content.DirectionType,
                    OperationType = content.OperationType,
                };

                switch (content.OperationType)
                {
                    case SyncOperationType.Create:
                        if (!this.CreatePost(currentState, entity.PayEntity, entity.JkEntity))
                        {
                            state.Result = currentState.Result;
                            return;
                        }
                        break;
                    case SyncOperationType.Modify:
                        // Only the fields that the content's difference flags mark are written.
                        DifferenceFlags flags = GetModifyDifferenceFlags(new[] { content });
                        // ToPay writes HR values into payroll, and any other direction writes
                        // payroll values into HR. The failure slot below is chosen the same way.
                        BusinessResult result = content.DirectionType == AutoIntegrationDirectionType.ToPay
                            ? this.ModifyYakushokuValues(entity.PayEntity, entity.JkEntity, flags)
                            : this.ModifyPostValues(entity.PayEntity, entity.JkEntity, flags);
                        if (result.Status != BusinessStatus.Success)
                        {
                            state.Result = content.DirectionType == AutoIntegrationDirectionType.ToPay
                                ? new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(result, new BusinessResult())
                                : new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), result);
                            return;
                        }
                        break;
                    case SyncOperationType.Erase:
                        if (!this.ErasePost(currentState, entity.PayEntity, entity.JkEntity))
                        {
                            // Erase is the only operation whose cancel flag is copied back, so a
                            // cancel set inside ErasePost reaches Execute.
                            state.IsCancel = currentState.IsCancel;
                            state.Result = currentState.Result;
                            return;
                        }
                        break;
                    default:
                        // Any other operation throws out of the worker instead of being skipped.
                        throw new TormetoArgumentException(String.Format("{0}に対して{1}操作は実行できません。", content.MasterType, content.OperationType));
                }
                state.SuccessEntityList.Add(content);
            }
        }

        /// <summary>
        /// 役職を反映先に作成し、同期情報を給与・人給の両方に登録します。
        /// </summary>
        private bool CreatePost(CurrentWorkerState state, BEYakushoku payEntity, BEMasterData jkEntity)
        {
            int payId;
            int jkId;
            // ToJinkyu creates the post on the HR side from the payroll entity. Otherwise a new
            // payroll post is built from the HR values and added to the local list.
            if (state.DirectionType == AutoIntegrationDirectionType.ToJinkyu)
            {
                BusinessEntityResult<BEMasterData> result = m_JkIntegrationController.CreatePost(payEntity);
                if (result.Status != BusinessStatus.Success)
                {
                    // The payroll result goes first and the HR result second, the same order used
                    // in the payroll branch below.
                    state.SetResult(new BusinessResult(), result);
                    return false;
                }
                payId = payEntity.Id;
                jkId = result.Target.Id;
            }
            else
            {
                var newEntity = new BEYakushoku();
                JkIntegrationValueCopier_ToPay.CopyToYakushoku(newEntity, jkEntity);
                BusinessEntityResult<BEYakushoku> result = CPYakushokuFactory.Create().Create(m_ClientInfo.CallerId, newEntity);
                if (result.Status != BusinessStatus.Success)
                {
                    state.SetResult(result, new BusinessResult());
                    return false;
                }
                m_MasterInfo.YakushokuList.Add(result.Target);
                payId = result.Target.Id;
                jkId = jkEntity.Id;
            }

            // A new Guid becomes the sync Id for the new pair. If recording it fails, the created
            // post remains but the call reports failure.
            var syncResult = this.UpdateJPMasterSync(JPIntegrationMasterType.Post, payId, jkId, Guid.NewGuid());
            if (syncResult.Status != BusinessStatus.Success)
            {
                state.Result = syncResult;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 社員キーから、同期情報の社員名を返します。
        /// </summary>
        private string FindStaffName(JPKeys keys)
        {
            // Matches on the pair of payroll staff Id and HR Id. Returns an empty string when no
            // entity matches.
            var entity = m_SyncInfoContainer.ShainInfoEntityList.FirstOrDefault(target => new JPKeys(target.PayEntity?.Shain.Id, target.JkEntity?.Id).Equals(keys));
            return entity == null ? string.Empty : GetStaffName(entity);
        }
    }
}
