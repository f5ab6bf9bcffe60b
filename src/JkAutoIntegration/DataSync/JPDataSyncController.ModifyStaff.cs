/*
 * Applies pending staff synchronization in both directions between a Pay employee record
 * (BEShainInformation) and a jp-data staff record (BEJPStaff). ModifyStaff splits one pairing's
 * unsynced contents by direction. It runs the Pay-bound update through ModifyShainValues and
 * ModifyShainCore first, then passes the resulting entities to the jp-data-bound update through
 * ModifyStaffValues. BatchChangeCodeStaff sends code changes for many pairings to jp-data in one
 * call and rebuilds the staff entities from the returned codes. Each stage works on clones, and
 * ModifyShainCore writes the shared m_ShainInfoList and m_PayJPMasterSyncDict after a successful
 * Pay save.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync {
    /// <summary>
    /// jp-dataの職員データ同期用コントローラ
    /// </summary>
    public partial class JPDataSyncController {
        #region 更新時の処理

        /// <summary>
        /// 職員情報を一括でコード変更する
        /// </summary>
        /// <param name="toJkEntityList">同期（jkへ）情報</param>
        /// <returns>
        /// BusinessStatus.Success　　　　    ：正常終了
        /// BusinessStatus.Warning       ：警告エラー
        /// BusinessStatus.Exception     ：致命的なエラー（システム継続不可）
        /// BusinessStatus.UpdateConflict：更新競合
        /// </returns>
        private BusinessEntityResult<List<BEJPStaff>> BatchChangeCodeStaff(List<BESyncInfo<BEShainInformation, BEJPStaff>> toJkEntityList) {
            // Pay側職員情報リストを作成
            List<BEShainInformation> sourcePayEntityList = new List<BEShainInformation>();
            // 職員基本情報同期情報リストを作成
            List<BEJPMasterSync> soucePayStaffBasicMasterSyncList = new List<BEJPMasterSync>();

            // Builds two parallel lists, one entry per pairing: a Pay entity clone to send, and a
            // clone of its staff master-sync record.
            toJkEntityList.ForEach(entity => {
                BEShainInformation payForClone = entity.PayEntity.CloneWithoutMasterEntity(true);
                // Only the Staff master type's unsynced content is checked for differences here.
                var diffFlag = GetModifyDifferenceFlags(new List<BESyncContent> { entity.UnsyncContentDict[JPIntegrationMasterType.Staff] });
                // When the codes differ (AnotherCode), the clone takes the jp-data side's staff
                // sync id, so the code change is sent under the id jp-data already holds.
                if (diffFlag.HasFlag(DifferenceFlags.AnotherCode)) {
                    payForClone.ShainSyncIdDictionary[JPIntegrationMasterType.Staff] = Guid.Parse(entity.JkEntity.JPMasterSyncId.GetSyncId(JPIntegrationMasterType.Staff));
                }
                sourcePayEntityList.Add(payForClone);

                // CloneBySerializer keeps the entry in the shared m_PayJPMasterSyncDict untouched.
                // The lookup key (Staff, shain id) must exist, or the indexer throws.
                var syncEntity = (BEJPMasterSync)m_PayJPMasterSyncDict[Tuple.Create(JPIntegrationMasterType.Staff, entity.PayEntity.Shain.Id)].CloneBySerializer();
                // The SyncId comes from the original Pay entity, not from the clone that may have
                // received the jp-data id above.
                syncEntity.SyncId = entity.PayEntity.ShainSyncIdDictionary[JPIntegrationMasterType.Staff];
                soucePayStaffBasicMasterSyncList.Add(syncEntity);
            });

            var result = m_JkIntegrationController.BatchChangeCodeStaff(sourcePayEntityList, soucePayStaffBasicMasterSyncList);
            // Any non-success status is returned unchanged, and no staff entities are rebuilt.
            if (result.Status != BusinessStatus.Success) {
                return result;
            }

            // 連携用職員基本情報紐づけ情報（Pay側）
            var sourceStaffBasicSyncIdDict = soucePayStaffBasicMasterSyncList.ToDictionary(target => target.PairMasterId);
            // 同期情報（jp-data側）
            var targetEntityDict = toJkEntityList.ToDictionary(target => target.JkEntity.Id);
            // ToDictionary throws if two master-sync records share a PairMasterId or two pairings
            // share a jp-data Id. Each returned Id must also be present in both dictionaries.
            return new BusinessEntityResult<List<BEJPStaff>> {
                Target = result.Target.Select(resultTarget => {
                    // Starts from a clone of the jp-data entity and overlays only the code, staff
                    // sync id and update time returned by the batch call. Every other field keeps
                    // its pre-sync value.
                    var entity = (BEJPStaff)targetEntityDict[resultTarget.Id].JkEntity.Clone();
                    entity.Code = resultTarget.Code;
                    // The master-sync record is looked up with the jp-data result Id, so its
                    // PairMasterId must equal that Id.
                    entity.JPMasterSyncId.SetSyncId(JPIntegrationMasterType.Staff, sourceStaffBasicSyncIdDict[resultTarget.Id].SyncId);
                    entity.UpdateTime = resultTarget.UpdateTime;
                    return entity;
                }).ToList()
            };
        }

        #endregion

        #region 更新処理(組み合わせ型同期情報用)

        #region 職員

        /// <summary>
        /// 紐づけている組み合わせ型の同期対象のマスタ同期情報を更新します。
        /// </summary>
        /// <param name="state">現在の同期処理状態を表す</param>
        /// <param name="entity">同期情報</param>
        /// <returns>更新に使用した同期先データ</returns>
        private List<BESyncContent> ModifyStaff(CurrentWorkerState state, BESyncInfo<BEShainInformation, BEJPStaff> entity) {
            // The reserve lists cleared below belong to this copy's contents, which are the ones
            // returned to the caller.
            var copyEntity = (BESyncInfo<BEShainInformation, BEJPStaff>)entity.Clone();
            var contentList = JPDataSyncTool.GetStaffNotReserveContentList(entity);

            // Contents with no pending operation take no part in either direction.
            contentList.RemoveAll(content => content.OperationType == SyncOperationType.None);

            // Master types whose content flows from jp-data into Pay.
            var toPayList = contentList.Where(target => target.DirectionType == AutoIntegrationDirectionType.ToPay)
                                       .Select(target => target.MasterType)
                                       .ToList();

            // Every remaining master type goes to jp-data. Except also drops duplicates, so a type
            // lands in at most one list. For example, contents {Staff→Pay, StaffFamily→Jk,
            // StaffShaho→Pay} give toPay {Staff, StaffShaho} and toJk {StaffFamily}.
            var toJkList = contentList.Select(target => target.MasterType)
                                      .Except(toPayList)
                                      .ToList();
            var syncContentList = new List<BESyncContent>();
            var payEntity = entity.PayEntity;
            var jkEntity = entity.JkEntity;
            // The Pay direction runs first so the jp-data update below starts from the entities it
            // produced.
            if (toPayList.Count > 0) {
                var modifyResults = ModifyShainValues(toPayList, payEntity, jkEntity, copyEntity);
                if (modifyResults.Status != BusinessStatus.Success) {
                    state.SetResult(modifyResults.PayResult, modifyResults.JkResult);
                    // On failure the error is recorded on state, and an empty list is returned
                    // because nothing was synced yet.
                    return syncContentList;
                }
                payEntity = modifyResults.PayResult.Target;
                jkEntity = modifyResults.JkResult.Target;

                // Marks the Pay-bound contents as synced, with their reserve lists emptied.
                syncContentList.AddRange(copyEntity.UnsyncContentDict.Where(target => toPayList.Contains(target.Key)).Select(target => { target.Value.ReserveContentList.Clear(); return target.Value; }));
            }
            if (toJkList.Count > 0) {
                var modifyResults = ModifyStaffValues(toJkList, payEntity, jkEntity, copyEntity);
                if (modifyResults.Status != BusinessStatus.Success) {
                    state.SetResult(modifyResults.PayResult, modifyResults.JkResult);
                    // A jp-data failure still returns the Pay-bound contents added above, since
                    // that update has already been saved.
                    return syncContentList;
                }
                syncContentList.AddRange(copyEntity.UnsyncContentDict.Where(target => toJkList.Contains(target.Key)).Select(target => { target.Value.ReserveContentList.Clear(); return target.Value; }));
            }
            return syncContentList;
        }

        /// <summary>
        /// 社員情報を更新する
        /// </summary>
        /// <param name="toPayList">同期先（Pay側）</param>
        /// <param name="payEntity">pay側社員情報</param>
        /// <param name="jkEntity">jp-data側社員情報</param>
        /// <param name="entity">同期情報</param>
        /// <returns>
        /// BusinessStatus.Success　　　　    ：正常終了
        /// BusinessStatus.Warning       ：警告エラー
        /// BusinessStatus.Exception     ：致命的なエラー（システム継続不可）
        /// BusinessStatus.UpdateConflict：更新競合
        /// </returns>
        private BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>> ModifyShainValues(List<JPIntegrationMasterType> toPayList, BEShainInformation payEntity, BEJPStaff jkEntity, BESyncInfo<BEShainInformation, BEJPStaff> entity) {
            // This is a lazy query, so it is re-evaluated each time it is enumerated below.
            var imageMasterTypeList = BEShainInformation.StaffJPIntegrationMasterTypes.Where(target => JPDataSyncTool.IsStaffImageMasterType(target));
            var toPayImageMasterTypeList = toPayList.FindAll(target => imageMasterTypeList.Contains(target));
            // Images are fetched only when at least one image master type flows to Pay. Example:
            // image types {A, B, C} with toPay {A} fetch Pay images for B and C, and the jp-data
            // image for A.
            if (toPayImageMasterTypeList.Count > 0) {
                var toPayNotImageMaterTypeList = imageMasterTypeList.Except(toPayImageMasterTypeList).ToList();
                if (toPayNotImageMaterTypeList.Count > 0) {
                    var retrieveShainResult = RetrieveShainImage(toPayNotImageMaterTypeList, payEntity);
                    if (retrieveShainResult.Status != BusinessStatus.Success) {
                        // An image failure on the Pay side is reported in the Pay slot, with an
                        // empty jp-data result.
                        var result = new BusinessEntityResult<BEShainInformation>();
                        result.SetErrorInfo(retrieveShainResult.ErrorCode, retrieveShainResult.ErrorMessage);
                        return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(result, new BusinessEntityResult<BEJPStaff>());
                    }
                }
                // Fetches the jp-data images for the image types that flow into Pay.
                var retreiveStaffResult = RetrieveStaffImage(toPayImageMasterTypeList, jkEntity);
                if (retreiveStaffResult.Status != BusinessStatus.Success) {
                    var result = new BusinessEntityResult<BEJPStaff>();
                    result.SetErrorInfo(retreiveStaffResult.ErrorCode, retreiveStaffResult.ErrorMessage);
                    return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(new BusinessEntityResult<BEShainInformation>(), result);
                }
            }

            // ModifyShainCore works on these clones, so payEntity and jkEntity stay unchanged if
            // it fails.
            var payEntityForClone = payEntity.CloneWithoutMasterEntity(true);
            var jkEntityForClone = (BEJPStaff)jkEntity.Clone();

            var payResult = new BusinessEntityResult<BEShainInformation> { Target = payEntityForClone };
            var jkResult = new BusinessEntityResult<BEJPStaff> { Target = jkEntityForClone };
            var copyResult = ModifyShainCore(toPayList, payResult.Target, jkResult.Target, entity);
            // A failure result from the core step is passed through as-is.
            if (copyResult.Status != BusinessStatus.Success) {
                return copyResult;
            }
            // Copies the saved values back into the clones, and these clones become the targets
            // returned to ModifyStaff.
            copyResult.PayResult.Target.CopyToWithoutMasterEntity(payResult.Target);
            copyResult.JkResult.Target.CopyTo(jkResult.Target);

            return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(payResult, jkResult);
        }

        /// <summary>
        /// 社員情報を更新する。
        /// </summary>
        /// <param name="toPayList">同期先（Pay側）</param>
        /// <param name="payEntity">pay側職員が情報</param>
        /// <param name="jkEntity">jp-data側職員情報</param>
        /// <param name="entity">同期情報</param>
        /// <returns>
        /// BusinessStatus.Success　　　　    ：正常終了
        /// BusinessStatus.Warning       ：警告エラー
        /// BusinessStatus.Exception     ：致命的なエラー（システム継続不可）
        /// BusinessStatus.UpdateConflict：更新競合
        /// </returns>
        private BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>> ModifyShainCore(List<JPIntegrationMasterType> toPayList, BEShainInformation payEntity, BEJPStaff jkEntity, BESyncInfo<BEShainInformation, BEJPStaff> entity) {
            // A second clone layer, so nothing is copied into the arguments before the Pay save
            // succeeds.
            var payEntityClone = payEntity.CloneWithoutMasterEntity(true);
            var jkEntityClone = (BEJPStaff)jkEntity.Clone();

            var modifyStaffMasterTypes = new List<JPIntegrationMasterType>();

            #region 法定調書番号

            // StaffShaho is also sent back to jp-data when its unsynced flags include any of these
            // three items.
            var legalWorkKindNoFlags = SyncItemFlags.KenkoHokenTokyu |
                                       SyncItemFlags.KoseiNenkinTokyu |
                                       SyncItemFlags.KaigoHokenTaisho;
            if (toPayList.Contains(JPIntegrationMasterType.StaffShaho)
                && (entity.UnsyncContentDict[JPIntegrationMasterType.StaffShaho].SyncItemFlags & legalWorkKindNoFlags) != 0) {
                modifyStaffMasterTypes.Add(JPIntegrationMasterType.StaffShaho);
            }
            #endregion

            #region 扶養親族情報
            if (toPayList.Contains(JPIntegrationMasterType.StaffFamily)) {
                var familyContentList = entity.UnsyncContentDict[JPIntegrationMasterType.StaffFamily].StaffFamilyContentList;
                // Family data goes back to jp-data when either of two cases holds. In one, a
                // dependent exists only in Pay and has PayNotIntegrationFlag 1. In the other, a
                // dependent exists only in jp-data, has flag 0, and is marked WithoutIntegration.
                var needFamilyIntegration = familyContentList.Any(family => (family.JPExistState == JPExistState.PayOnlyExist && family.PayNotIntegrationFlag == 1)
                                                                         || (family.JPExistState == JPExistState.JkOnlyExist && family.PayNotIntegrationFlag == 0 && family.OperationType == SyncOperationType.WithoutIntegration));
                if (needFamilyIntegration) {
                    modifyStaffMasterTypes.Add(JPIntegrationMasterType.StaffFamily);
                }
            }
            #endregion

            var payMasterSyncEntityList = FindRelatedToStaffPayMasterSync(m_PayJPMasterSyncDict.Values);
            // Constraints are checked against the unmodified jp-data entity and the Pay
            // master-sync records related to staff. A failure is reported in the Pay slot before
            // any copy or save happens.
            var checkResult = m_JkIntegrationController.CheckConstraintsShain(toPayList, jkEntity, payMasterSyncEntityList);
            if (checkResult.Status != BusinessStatus.Success) {
                var payResult = new BusinessEntityResult<BEShainInformation>();
                payResult.SetErrorInfo(checkResult.ErrorCode, checkResult.ErrorMessage);
                return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(payResult, new BusinessEntityResult<BEJPStaff>());
            }

            // The jp-data values are copied first. SetShainNenchoValues then adjusts the clone
            // with the original payEntity as its reference.
            CopyToShain(toPayList, payEntityClone, jkEntityClone, entity);
            SetShainNenchoValues(toPayList, payEntityClone, payEntity);

            var payResult1 = new BusinessEntityResult<BEShainInformation> { Target = payEntityClone };
            var jkResult1 = new BusinessEntityResult<BEJPStaff> { Target = jkEntityClone };
            // The jp-data save runs before the Pay save, and only for the master types collected
            // above. The same Pay clone is passed as both source and target employee, with no Pay
            // master-sync records.
            if (modifyStaffMasterTypes.Count > 0) {
                jkResult1 = m_JkIntegrationController.ModifyStaff(
                    masterTypeList: modifyStaffMasterTypes,
                    sourceShainInfo: payEntityClone,
                    shainInfo: payEntityClone,
                    pairMasterId: jkEntity.Id,
                    payMasterSyncList: new List<BEJPMasterSync>(),
                    masterInfo: m_MasterInfo,
                    outOfIntegrationFamilyUniqueIdList: null);
                // A jp-data failure returns before Pay is modified, with an empty Pay result.
                if (jkResult1.Status != BusinessStatus.Success) {
                    return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(new BusinessEntityResult<BEShainInformation>(), jkResult1);
                }
                // Only the collected master types are merged into the jp-data clone, which then
                // becomes the returned target.
                jkResult1.Target.CopyTo(modifyStaffMasterTypes, jkEntityClone);
                jkResult1.Target = jkEntityClone;
            }

            // The acquire type decides which Pay data the save call loads back. A non-success
            // result is returned below together with the jp-data result.
            payResult1 = ClientProxy.CPShainInformationFactory.Create().Modify(m_ClientInfo.CallerId, payEntityClone, GetModifyShainAquireType(toPayList));
            if (payResult1.Status == BusinessStatus.Success) {
                payResult1.Target.CopyToWithoutMasterEntity(payEntityClone);
                // The employee must already be in m_ShainInfoList. A missing one gives index -1,
                // and RemoveAt then throws.
                var index = m_ShainInfoList.FindIndex(target => target.Shain.Id == payEntityClone.Shain.Id);
                m_ShainInfoList.RemoveAt(index);
                m_ShainInfoList.Insert(index, payEntityClone);

                // Every Pay-bound master type's shared sync record takes the sync id held by the
                // saved employee, so each (type, shain id) key must exist.
                toPayList.ForEach(masterType => m_PayJPMasterSyncDict[Tuple.Create(masterType, payEntityClone.Shain.Id)].SyncId = payEntityClone.ShainSyncIdDictionary[masterType]);
            }
            return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(payResult1, jkResult1);
        }

        /// <summary>
        /// 取得社員情報種別を取得する
        /// </summary>
        /// <param name="masterTypes">マスタ種別リスト</param>
        /// <returns>社員情報取得種別</returns>
        private static ShainAcquireType GetModifyShainAquireType(List<JPIntegrationMasterType> masterTypes) {
            // Starts from the load acquire type for these master types and adds flags to it.
            var loadShainAcquireType = GetLoadShainAcquireType(masterTypes);

            // 他システム連携で使用する画像Idリストの更新

            //「健康保険」「厚生年金」
            if (masterTypes.Any(target => target == JPIntegrationMasterType.StaffShaho)) {
                // Adds image loading so the image ids used by the other system are refreshed after
                // a StaffShaho save.
                loadShainAcquireType |= ShainAcquireType.ShainImage;
            }
            return loadShainAcquireType;
        }

        /// <summary>
        /// 職員情報を更新する
        /// </summary>
        /// <param name="toJkList">同期先（jp-data側）</param>
        /// <param name="payEntity">pay側社員情報</param>
        /// <param name="jkEntity">jp-data側職員情報</param>
        /// <param name="entity">同期情報</param>
        /// <returns>
        /// BusinessStatus.Success　　　　    ：正常終了
        /// BusinessStatus.Warning       ：警告エラー
        /// BusinessStatus.Exception     ：致命的なエラー（システム継続不可）
        /// BusinessStatus.UpdateConflict：更新競合
        /// </returns>
        private BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>> ModifyStaffValues(List<JPIntegrationMasterType> toJkList, BEShainInformation payEntity, BEJPStaff jkEntity, BESyncInfo<BEShainInformation, BEJPStaff> entity) {
            // Only image master types that flow to jp-data need Pay images, and the images are
            // taken from payEntity.
            var imageMasterTypeList = toJkList.FindAll(target => JPDataSyncTool.IsStaffImageMasterType(target));
            if (imageMasterTypeList.Count > 0) {
                var retreiveStaffResult = RetrieveShainImage(imageMasterTypeList, payEntity);
                if (retreiveStaffResult.Status != BusinessStatus.Success) {
                    var result = new BusinessEntityResult<BEShainInformation>();
                    result.SetErrorInfo(retreiveStaffResult.ErrorCode, retreiveStaffResult.ErrorMessage);
                    return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(result, new BusinessEntityResult<BEJPStaff>());
                }
            }

            // These clones receive the core step's output, so the inputs are left as they were.
            var payEntityForClone = payEntity.CloneWithoutMasterEntity(true);
            var jkEntityForClone = (BEJPStaff)jkEntity.Clone();

            var payResult = new BusinessEntityResult<BEShainInformation> { Target = payEntityForClone };
            var jkResult = new BusinessEntityResult<BEJPStaff> { Target = jkEntityForClone };
            // Unlike the Pay direction, the core step here receives the original entities, not the
            // clones.
            var copyResult = ModifyStaffCore(toJkList, payEntity, jkEntity, entity);
            if (copyResult.Status != BusinessStatus.Success) {
                return copyResult;
            }
            copyResult.PayResult.Target.CopyToWithoutMasterEntity(payResult.Target);
            // Only the master types in toJkList are copied into the jp-data clone, and its other
            // data keeps the incoming values.
            copyResult.JkResult.Target.CopyTo(toJkList, jkResult.Target);

            return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(payResult, jkResult);
        }
        #endregion

        #endregion
    }
}
