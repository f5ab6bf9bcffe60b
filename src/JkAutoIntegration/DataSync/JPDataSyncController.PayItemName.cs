/*
 * Syncs records between the pay side and the Jinkyu side for three master kinds: Yakushoku posts,
 * pay item names (BEKyuyoTaikei against BEPayItemName) and organisations (BEBumon against
 * BEJPOrg). ExecutePayItemName and ExecuteOrg are worker entry points. They unpack a WorkerState,
 * run the work, add successful sync contents to SuccessEntityList, or copy Result and IsCancel
 * back on failure. Pay item names are processed one entity at a time, and organisations as a
 * single batch. Modify paths read DifferenceFlags and always do a code change before any field
 * update. Pay-side writes go through the CP*Factory services and then patch the cached lists in
 * m_MasterInfo, while Jinkyu-side writes go through m_JkIntegrationController;
 * m_PayJPMasterSyncDict supplies sync ids for both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    public partial class JPDataSyncController
    {
        /// <summary>
        /// Applies a Yakushoku change on the pay side in two steps chosen by the flags: a code
        /// change when Code is set, then a field update when AnotherCode is set. The field update
        /// runs on the entity the code change returned, so it carries the new code. With only Code
        /// set, a new empty BusinessResult is returned after the code change. With neither flag
        /// set, no service is called at all.
        /// </summary>
        private BusinessResult ModifyYakushokuValues(BEYakushoku payEntity, BEMasterData jkEntity, DifferenceFlags differenceFlags)
        {
            BEYakushoku target = payEntity;

            if (differenceFlags.HasFlag(DifferenceFlags.Code))
            {
                BusinessEntityResult<BEYakushoku> result = this.ChangeCodeYakushoku(payEntity, jkEntity, differenceFlags);

                if (result.Status != BusinessStatus.Success)
                {
                    // A failed code change returns at once, so the field update is never
                    // attempted.
                    return result;
                }

                target = result.Target;
            }

            if (differenceFlags.HasFlag(DifferenceFlags.AnotherCode))
            {
                return this.ModifyYakushokuCore(target, jkEntity);
            }
            else
            {
                return new BusinessResult();
            }
        }

        /// <summary>
        /// Sends a clone carrying the Jinkyu code to the ChangeCode service, so payEntity itself is
        /// not altered if the service fails. The Jinkyu sync id is copied only when no field update
        /// will follow (AnotherCode unset). On success, the returned entity replaces the cached one
        /// in YakushokuList.
        /// </summary>
        private BusinessEntityResult<BEYakushoku> ChangeCodeYakushoku(BEYakushoku payEntity, BEMasterData jkEntity, DifferenceFlags differenceFlags)
        {
            BEYakushoku cloneEntity = (BEYakushoku)payEntity.CloneBySerializer();
            cloneEntity.Code = jkEntity.Code;

            if (!differenceFlags.HasFlag(DifferenceFlags.AnotherCode))
            {
                // Guid.Parse throws FormatException if the Jinkyu sync id string is not a valid
                // GUID.
                cloneEntity.JPMasterSyncId = Guid.Parse(jkEntity.JPMasterSyncId);
            }

            BusinessEntityResult<BEYakushoku> result = CPYakushokuFactory.Create().ChangeCode(m_ClientInfo.CallerId, cloneEntity);

            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // ローカルデータの更新
            Int32 index = m_MasterInfo.YakushokuList.FindIndex(target => target.Id == result.Target.Id);
            // Removing and inserting at the same index keeps the cached list order. The returned
            // Id must already be cached: otherwise FindIndex gives -1 and RemoveAt(-1) throws
            // ArgumentOutOfRangeException.
            m_MasterInfo.YakushokuList.RemoveAt(index);
            m_MasterInfo.YakushokuList.Insert(index, result.Target);

            return result;
        }

        /// <summary>
        /// Copies the Jinkyu values onto a clone with JkIntegrationValueCopier_ToPay and sends it
        /// to the Modify service. On success, the cached entry is swapped for the returned entity,
        /// as after a code change.
        /// </summary>
        private BusinessEntityResult<BEYakushoku> ModifyYakushokuCore(BEYakushoku payEntity, BEMasterData jkEntity)
        {
            BEYakushoku cloneEntity = (BEYakushoku)payEntity.CloneBySerializer();
            JkIntegrationValueCopier_ToPay.CopyToYakushoku(cloneEntity, jkEntity);

            BusinessEntityResult<BEYakushoku> result = CPYakushokuFactory.Create().Modify(m_ClientInfo.CallerId, cloneEntity);

            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // ローカルデータの更新
            Int32 index = m_MasterInfo.YakushokuList.FindIndex(target => target.Id == result.Target.Id);
            m_MasterInfo.YakushokuList.RemoveAt(index);
            m_MasterInfo.YakushokuList.Insert(index, result.Target);

            return result;
        }

        /// <summary>
        /// Same two-step order as for Yakushoku, but both steps run on the Jinkyu side through
        /// m_JkIntegrationController, and no local cache is touched. ModifyPostCore receives the
        /// original payEntity, not anything returned by the code change.
        /// </summary>
        private BusinessResult ModifyPostValues(BEYakushoku payEntity, BEMasterData jkEntity, DifferenceFlags differenceFlags)
        {
            if (differenceFlags.HasFlag(DifferenceFlags.Code))
            {
                BusinessResult result = this.ChangeCodePost(payEntity, jkEntity, differenceFlags);
                if (result.Status != BusinessStatus.Success)
                {
                    return result;
                }
            }

            if (differenceFlags.HasFlag(DifferenceFlags.AnotherCode))
            {
                return this.ModifyPostCore(payEntity, jkEntity);
            }
            else
            {
                return new BusinessResult();
            }
        }

        /// <summary>
        /// Clones payEntity and stamps the Jinkyu sync id onto it only when AnotherCode is also
        /// set, the opposite condition to ChangeCodeYakushoku. It then asks the controller to
        /// change the code of Jinkyu post jkEntity.Id.
        /// </summary>
        private BusinessResult ChangeCodePost(BEYakushoku payEntity, BEMasterData jkEntity, DifferenceFlags differenceFlags)
        {
            BEYakushoku cloneEntity = (BEYakushoku)payEntity.CloneBySerializer();

            if (differenceFlags.HasFlag(DifferenceFlags.AnotherCode))
            {
                cloneEntity.JPMasterSyncId = Guid.Parse(jkEntity.JPMasterSyncId);
            }

            return m_JkIntegrationController.ChangeCodePost(jkEntity.Id, cloneEntity);
        }

        private BusinessResult ModifyPostCore(BEYakushoku payEntity, BEMasterData jkEntity)
        {
            return m_JkIntegrationController.ModifyPost(payEntity, jkEntity.Id);
        }

        /// <summary>
        /// Deletes on the side the direction points to: the Yakushoku on the pay side for ToPay, or
        /// the post on the Jinkyu side for ToJinkyu. On failure the error goes into the matching
        /// SetResult slot (first for pay, second for Jinkyu), with an empty result in the other
        /// slot, and false is returned. Any other direction throws.
        /// </summary>
        private Boolean ErasePost(CurrentWorkerState state, BEYakushoku payEntity, BEMasterData jkEntity)
        {
            if (state.DirectionType == AutoIntegrationDirectionType.ToPay)
            {
                BusinessResult result = this.EraseYakushokuCore(payEntity);

                if (result.Status != BusinessStatus.Success)
                {
                    state.SetResult(result, new BusinessResult());
                    return false;
                }

                return true;
            }
            else if (state.DirectionType == AutoIntegrationDirectionType.ToJinkyu)
            {
                BusinessResult result = this.ErasePostCore(jkEntity);

                if (result.Status != BusinessStatus.Success)
                {
                    state.SetResult(new BusinessResult(), result);
                    return false;
                }

                return true;
            }
            else
            {
                throw new TormetoArgumentException(String.Format("想定されていない{0} {1} が指定されました。", "AutoIntegrationDirectionType", state.DirectionType));
            }
        }

        /// <summary>
        /// Erases on the pay side and, only after success, drops every cached Yakushoku with that
        /// Id; RemoveAll does nothing if none matches.
        /// </summary>
        private BusinessResult EraseYakushokuCore(BEYakushoku payEntity)
        {
            BusinessResult result = CPYakushokuFactory.Create().Erase(m_ClientInfo.CallerId, payEntity);

            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // ローカルデータの更新
            m_MasterInfo.YakushokuList.RemoveAll(target => target.Id == payEntity.Id);

            return result;
        }

        private BusinessResult ErasePostCore(BEMasterData jkEntity)
        {
            return m_JkIntegrationController.ErasePost(jkEntity.Id);
        }

        /// <summary>
        /// executeState must be a WorkerState&lt;BEKyuyoTaikei, BEPayItemName&gt;, or the cast
        /// throws InvalidCastException. Entities run by the underlying value of their PayItemName
        /// OperationType, highest first, so the order follows the enum's declared values. Every
        /// entity needs a PayItemName entry in UnsyncContentDict, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private void ExecutePayItemName(WaitContext context, Object executeState)
        {
            WorkerState<BEKyuyoTaikei, BEPayItemName> state = (WorkerState<BEKyuyoTaikei, BEPayItemName>)executeState;

            foreach (BESyncInfo<BEKyuyoTaikei, BEPayItemName> entity in state.TargetEntities.OrderByDescending(target => target.UnsyncContentDict[JPIntegrationMasterType.PayItemName].OperationType))
            {
                // Cancellation is only checked between entities, so an entity already started
                // always finishes, and earlier successes stay in SuccessEntityList.
                if (context.Cancel || state.IsCancel)
                {
                    return;
                }

                BESyncContent content = entity.UnsyncContentDict[JPIntegrationMasterType.PayItemName];

                // OperationType is set per entity because the overload below switches on it.
                CurrentWorkerState currentState = new CurrentWorkerState
                {
                    Owner = context.Owner,
                    MasterType = content.MasterType,
                    DirectionType = content.DirectionType,
                    OperationType = content.OperationType,
                };

                // The first failure copies the cancel flag and result to the shared state and
                // stops the loop. Later entities are neither attempted nor added to the success
                // list.
                if (!this.ExecutePayItemName(currentState, entity))
                {
                    state.IsCancel = currentState.IsCancel;
                    state.Result = currentState.Result;
                    return;
                }

                state.SuccessEntityList.Add(content);
            }
        }
        /// <summary>
        /// Before dispatch, sync ids are refreshed on whichever entities exist. For the pay entity,
        /// the lookup uses the key (PayItemName, TaikeiKihon.Id) in m_PayJPMasterSyncDict and
        /// throws KeyNotFoundException if that key is missing. For the Jinkyu entity, the id comes
        /// from the controller and is converted to a string. Create uses only the pay entity and
        /// Erase only the Jinkyu entity. None, or any unknown operation, throws.
        /// </summary>
        private Boolean ExecutePayItemName(CurrentWorkerState state, BESyncInfo<BEKyuyoTaikei, BEPayItemName> entity)
        {
            if (entity.PayEntity != null)
            {
                // 対象が給与体系の場合、連携マスターID用の基本給を使用する
                entity.PayEntity.TaikeiKihon.JPMasterSyncId = m_PayJPMasterSyncDict[Tuple.Create(JPIntegrationMasterType.PayItemName, entity.PayEntity.TaikeiKihon.Id)].SyncId;
            }
            if (entity.JkEntity != null)
            {
                // 対象が給与項目の場合、振分けの場合はこの処理は実行されないので注意。
                entity.JkEntity.JPMasterSyncId = m_JkIntegrationController.GetJPMasterSyncPayItemName(entity.JkEntity.Id).SyncId.ToString();
            }

            switch (state.OperationType)
            {
                case SyncOperationType.Create:
                    return this.CreatePayItemName(state, entity.PayEntity);

                case SyncOperationType.Modify:
                    return this.ModifyPayItemName(state, entity.PayEntity, entity.JkEntity, entity);

                case SyncOperationType.Erase:
                    return this.ErasePayItemName(state, entity.JkEntity);

                case SyncOperationType.None:
                default:
                    throw new TormetoArgumentException(String.Format("{0}に対して{1}操作は実行できません。", state.MasterType, state.OperationType));
            }
        }

        /// <summary>
        /// Supports only ToJinkyu. The pay item name is first created on the Jinkyu side from the
        /// pay entity. A sync record then links TaikeiKihon.Id to the new Jinkyu Id under a freshly
        /// generated GUID. If that second step fails, its result (whose type carries two results)
        /// is stored directly as state.Result, and the Jinkyu item created in the first step is
        /// left in place.
        /// </summary>
        private Boolean CreatePayItemName(CurrentWorkerState state, BEKyuyoTaikei payEntity)
        {
            if (state.DirectionType == AutoIntegrationDirectionType.ToJinkyu)
            {
                BusinessEntityResult<BEPayItemName> result = this.CreatePayItemNameCore(payEntity);
                if (result.Status != BusinessStatus.Success)
                {
                    state.SetResult(new BusinessResult(), result);
                    return false;
                }

                BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> result2 = this.UpdateJPMasterSync(state.MasterType, payEntity.TaikeiKihon.Id, result.Target.Id, Guid.NewGuid());
                if (result2.Status != BusinessStatus.Success)
                {
                    state.Result = result2;
                    return false;
                }

                return true;
            }
            else
            {
                throw new TormetoArgumentException(String.Format("想定されていない{0} {1} が指定されました。", "AutoIntegrationDirectionType", state.DirectionType));
            }
        }

        private BusinessEntityResult<BEPayItemName> CreatePayItemNameCore(BEKyuyoTaikei payEntity)
        {
            return m_JkIntegrationController.CreatePayItemName(payEntity);
        }

        /// <summary>
        /// The flags come from every unsynced content of the entity, not only the PayItemName one.
        /// Only ToJinkyu is handled; any other direction throws.
        /// </summary>
        private Boolean ModifyPayItemName(CurrentWorkerState state, BEKyuyoTaikei payEntity, BEPayItemName jkEntity, BESyncInfo<BEKyuyoTaikei, BEPayItemName> entity)
        {
            DifferenceFlags differenceFlags = GetModifyDifferenceFlags(entity.UnsyncContentDict.Values);

            if (state.DirectionType == AutoIntegrationDirectionType.ToJinkyu)
            {
                BusinessResult result = this.ModifyPayItemNameValues(payEntity, jkEntity, differenceFlags);
                if (result.Status != BusinessStatus.Success)
                {
                    state.SetResult(new BusinessResult(), result);
                    return false;
                }

                return true;
            }
            else
            {
                throw new TormetoArgumentException(String.Format("想定されていない{0} {1} が指定されました。", "AutoIntegrationDirectionType", state.DirectionType));
            }
        }

        /// <summary>
        /// Same order as for posts: a failed code change skips the field update. With only Code
        /// set, a new empty BusinessResult is returned after the change.
        /// </summary>
        private BusinessResult ModifyPayItemNameValues(BEKyuyoTaikei payEntity, BEPayItemName jkEntity, DifferenceFlags differenceFlags)
        {
            if (differenceFlags.HasFlag(DifferenceFlags.Code))
            {
                BusinessResult result = this.ChangeCodePayItemName(payEntity, jkEntity, differenceFlags);
                if (result.Status != BusinessStatus.Success)
                {
                    return result;
                }
            }

            if (differenceFlags.HasFlag(DifferenceFlags.AnotherCode))
            {
                return this.ModifyPayItemNameCore(payEntity, jkEntity);
            }
            else
            {
                return new BusinessResult();
            }
        }

        /// <summary>
        /// Works on a clone of TaikeiKihon alone, so payEntity is not altered. The Jinkyu sync id,
        /// filled in by ExecutePayItemName, is copied only when AnotherCode is also set.
        /// </summary>
        private BusinessResult ChangeCodePayItemName(BEKyuyoTaikei payEntity, BEPayItemName jkEntity, DifferenceFlags differenceFlags)
        {
            BETaikeiKihon cloneEntity = (BETaikeiKihon)payEntity.TaikeiKihon.CloneBySerializer();

            if (differenceFlags.HasFlag(DifferenceFlags.AnotherCode))
            {
                cloneEntity.JPMasterSyncId = Guid.Parse(jkEntity.JPMasterSyncId);
            }

            return m_JkIntegrationController.ChangeCodePayItemName(jkEntity.Id, cloneEntity);
        }

        private BusinessResult ModifyPayItemNameCore(BEKyuyoTaikei payEntity, BEPayItemName jkEntity)
        {
            // Sends both TaikeiKihon and TaikeiKoumoku, targeting the Jinkyu item with Id
            // jkEntity.Id.
            return m_JkIntegrationController.ModifyPayItemName(payEntity.TaikeiKihon, payEntity.TaikeiKoumoku, jkEntity.Id);
        }

        /// <summary>
        /// Erase runs only toward Jinkyu; a failure is put in the second SetResult slot and false
        /// is returned.
        /// </summary>
        private Boolean ErasePayItemName(CurrentWorkerState state, BEPayItemName jkEntity)
        {
            if (state.DirectionType == AutoIntegrationDirectionType.ToJinkyu)
            {
                BusinessResult result = this.ErasePayItemNameCore(jkEntity);
                if (result.Status != BusinessStatus.Success)
                {
                    state.SetResult(new BusinessResult(), result);
                    return false;
                }

                return true;
            }
            else
            {
                throw new TormetoArgumentException(String.Format("想定されていない{0} {1} が指定されました。", "AutoIntegrationDirectionType", state.DirectionType));
            }
        }

        private BusinessResult ErasePayItemNameCore(BEPayItemName jkEntity)
        {
            return m_JkIntegrationController.ErasePayItemName(jkEntity.Id);
        }

        /// <summary>
        /// Direction and master type come from the first entity whose Org operation is not
        /// WithoutIntegration, or from the first entity when all of them are WithoutIntegration.
        /// The whole batch is then treated as having that direction. First throws
        /// InvalidOperationException on an empty list. OperationType is left unset here.
        /// </summary>
        private void ExecuteOrg(WaitContext context, Object executeState)
        {
            WorkerState<BEBumon, BEJPOrg> state = (WorkerState<BEBumon, BEJPOrg>)executeState;
            BESyncContent entity = (state.TargetEntities.FirstOrDefault(target => target.UnsyncContentDict[JPIntegrationMasterType.Org].OperationType != SyncOperationType.WithoutIntegration)
                                    ?? state.TargetEntities.First()).UnsyncContentDict[JPIntegrationMasterType.Org];

            CurrentWorkerState currentState = new CurrentWorkerState
            {
                Owner = context.Owner,
                MasterType = entity.MasterType,
                DirectionType = entity.DirectionType,
            };

            // All-or-nothing: on failure no entity is added to SuccessEntityList; on success the
            // Org content of every entity is added.
            if (!this.BatchModifyOrg(currentState, state.TargetEntities))
            {
                state.Result = currentState.Result;
                state.IsCancel = currentState.IsCancel;
                return;
            }

            // 成功した連携情報を成功リストへ追加
            state.SuccessEntityList.AddRange(state.TargetEntities.Select(target => target.UnsyncContentDict[JPIntegrationMasterType.Org]));
        }

        private Boolean BatchModifyOrg(CurrentWorkerState state, List<BESyncInfo<BEBumon, BEJPOrg>> syncInfoEntities)
        {
            BusinessEntityBatchModifyResult<List<BEBumon>> result = new BusinessEntityBatchModifyResult<List<BEBumon>>();

            // Entities without a pay entity are skipped. ToDictionary throws ArgumentException if
            // two entities share a pay Id.
            Dictionary<Int32, SyncOperationType> operationDict = syncInfoEntities
                                                                    .Where(crossEntity => crossEntity.PayEntity != null)
                                                                    .ToDictionary(crossEntity => crossEntity.PayEntity.Id, crossEntity => crossEntity.UnsyncContentDict[JPIntegrationMasterType.Org].OperationType);

            // Worked example: three entities, all WithoutIntegration and all with pay entities,
            // give 3 == 3, so the write is skipped. If one has no pay entity, the count is 2 != 3
            // and the write runs.
            if (operationDict.Values.Count(operationType => operationType == SyncOperationType.WithoutIntegration) != syncInfoEntities.Count)
            {
                // 振分け以外がヒットしたときのみ実行する
                result = this.BatchModifyOrgCore(state, operationDict);

                // A cancel requested during the write also counts as failure, even when the
                // service call itself succeeded.
                if (result.Status != BusinessStatus.Success || state.IsCancel)
                {
                    return false;
                }
            }

            // Runs in both cases. When the write was skipped, it receives the Target of the
            // freshly constructed result.
            return this.UpdateOrgMasterSync(state, result.Target, operationDict);
        }

        /// <summary>
        /// Builds the whole Bumon tree from clones of the cached BumonList, so the cache is
        /// untouched until a pay-side write succeeds. Org sync records are adjusted from
        /// operationDict and joined with every PayItemName sync record, and the pair is sent to the
        /// writer for the given direction. On failure or cancel the result lands in the matching
        /// SetResult slot, but it is returned either way for the caller to check.
        /// </summary>
        private BusinessEntityBatchModifyResult<List<BEBumon>> BatchModifyOrgCore(CurrentWorkerState state, Dictionary<Int32, SyncOperationType> operationDict)
        {
            // 一時的に抜けなどが発生していてもエラーにせず、ローカルデータの整合性を修正する
            List<BEBumon> payTreeBumonList = m_MasterInfo.BumonList
                                                .ConvertAll(target => (BEBumon)target.CloneBySerializer());
            List<BEBumon> allTreeBumonList = this.RestructureTreeBumonList(payTreeBumonList);

            // The Select is deferred and runs when ToList executes below. Each record is cloned,
            // so m_PayJPMasterSyncDict itself is never altered. Records whose MasterId is absent
            // from operationDict pass through. WithoutIntegration sets PairMasterId to -1. Other
            // operations reset it to 0 only when its state is OutOfIntegration; any other pair id
            // is kept.
            IEnumerable<BEJPMasterSync> changeSyncInfoList = m_PayJPMasterSyncDict.Values
                                                                .Where(target => target.MasterType == JPIntegrationMasterType.Org)
                                                                .Select(target =>
                                                                        {
                                                                            BEJPMasterSync clone = target.Clone();
                                                                            SyncOperationType operationType = SyncOperationType.None;
                                                                            if (!operationDict.TryGetValue(clone.MasterId, out operationType))
                                                                            {
                                                                                // 該当するデータがないということは、PCA給与側のデータは変更されていない
                                                                                return clone;
                                                                            }

                                                                            if (operationType == SyncOperationType.WithoutIntegration)
                                                                            {
                                                                                clone.PairMasterId = -1;
                                                                            }
                                                                            else if (BEJPMasterSync.GetJPPairMasterIdState(clone.PairMasterId) == JPPairMasterIdState.OutOfIntegration)
                                                                            {
                                                                                // 振分け以外はとりあえずペアは未確定状態とする
                                                                                clone.PairMasterId = 0;
                                                                            }

                                                                            return clone;
                                                                        });

            // Union yields the PayItemName records first, then the adjusted Org records not
            // already present.
            List<BEJPMasterSync> allSyncInfoList = m_PayJPMasterSyncDict.Values
                                            .Where(target => target.MasterType == JPIntegrationMasterType.PayItemName)
                                            .Union(changeSyncInfoList).ToList();

            if (state.DirectionType == AutoIntegrationDirectionType.ToPay)
            {
                BusinessEntityBatchModifyResult<List<BEBumon>> modifyResult = this.BatchModifyBumonCore(allTreeBumonList, allSyncInfoList);
                if (modifyResult.Status != BusinessStatus.Success || state.IsCancel)
                {
                    state.SetResult(modifyResult, new BusinessResult());
                }
                return modifyResult;
            }
            else if (state.DirectionType == AutoIntegrationDirectionType.ToJinkyu)
            {
                // JPMasterSyncの機能コードを組織のものに変換する
                payTreeBumonList.ForEach(target => target.JPMasterSyncId = m_PayJPMasterSyncDict[Tuple.Create(JPIntegrationMasterType.Org, target.Id)].SyncId);

                // The roots of allTreeBumonList are the same clones held in payTreeBumonList
                // (FindAll returns references), so the Org sync ids assigned above reach them.
                // That assignment throws KeyNotFoundException for any Bumon without an Org entry
                // in m_PayJPMasterSyncDict. The call is the two-argument overload, not the method
                // it sits in.
                BusinessEntityBatchModifyResult<List<BEBumon>> modifyResult = this.BatchModifyOrgCore(allTreeBumonList, allSyncInfoList);
                if (modifyResult.Status != BusinessStatus.Success || state.IsCancel)
                {
                    state.SetResult(new BusinessResult(), modifyResult);
                }
                return modifyResult;
            }
            else
            {
                throw new TormetoArgumentException(String.Format("想定されていない{0} {1} が指定されました。", "AutoIntegrationDirectionType", state.DirectionType));
            }
        }

        /// <summary>
        /// Roots are the Bumons whose ParentId is 1. SetChildren then attaches descendants using
        /// BEBumon.GetParallel of the same list. The returned list holds only those roots, and they
        /// are the input instances themselves.
        /// </summary>
        private List<BEBumon> RestructureTreeBumonList(List<BEBumon> bumonList)
        {
            List<BEBumon> topBumonList = bumonList.FindAll(target => target.ParentId == 1);

            topBumonList.SetChildren(BEBumon.GetParallel(bumonList));

            return topBumonList;
        }

        /// <summary>
        /// Pay-side batch write. CheckConstraintsBumon runs first, so nothing is written if it
        /// fails. The controller then merges the sync records into the tree, and the merged list
        /// goes to the Bumon BatchModify service. Either failure copies only the error code and
        /// message into a fresh result. On success, the cached BumonList is rebuilt from the
        /// returned tree via GetParallel, and the service result is returned.
        /// </summary>
        private BusinessEntityBatchModifyResult<List<BEBumon>> BatchModifyBumonCore(List<BEBumon> allTreeBumonList, List<BEJPMasterSync> payMasterSyncList)
        {
            BusinessEntityBatchModifyResult<List<BEBumon>> retResult = new BusinessEntityBatchModifyResult<List<BEBumon>>();

            BusinessResult checkResult = m_JkIntegrationController.CheckConstraintsBumon(payMasterSyncList);
            if (checkResult.Status != BusinessStatus.Success)
            {
                retResult.SetErrorInfo(checkResult.ErrorCode, checkResult.ErrorMessage);
                return retResult;
            }

            List<BEBumon> payLinkedBumonList = m_JkIntegrationController.CopyToBumon(allTreeBumonList, payMasterSyncList);

            BusinessEntityBatchModifyResult<List<BEBumon>> result = CPBumonFactory.Create().BatchModify(m_ClientInfo.CallerId, payLinkedBumonList);
            if (result.Status != BusinessStatus.Success)
            {
                retResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return retResult;
            }

            // ローカルデータの更新
            m_MasterInfo.BumonList.Clear();

            // 変更結果を日付指定されているかどうかに問わらずローカル部門リストに反映する
            m_MasterInfo.BumonList.AddRange(BEBumon.GetParallel(result.Target));

            return result;
        }
    }
}
