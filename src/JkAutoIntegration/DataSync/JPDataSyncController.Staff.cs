/*
 * These partial-class members carry one full-time staff member's changes between the pay system
 * and the personnel system during automatic integration, and keep the controller's in-memory
 * caches in step with what was saved. ModifyStaffCore works on clones. It first removes erased
 * dependents from the pay clone, then runs the constraint check and copies the pay values onto the
 * personnel clone. It then saves the pay side (only when dependents were removed) and after that
 * the personnel side. The erase methods and the reserve methods update the cached shain list,
 * reserve dictionary and master-sync dictionary after each successful save. Later checks and
 * copies read those shared caches.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.UITools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 常勤者情報の編集を行います。
    /// </summary>
    public partial class JPDataSyncController
    {
        #region メソッド (public, internal)

        /// <summary>
        /// 常勤者情報を修正します。
        /// </summary>
        /// <param name="toJkList">人給へ修正する対象の情報一覧です。</param>
        /// <param name="payEntity">修正する給与側の常勤者情報です。</param>
        /// <param name="jkEntity">修正する人給側の常勤者情報です。</param>
        /// <param name="entity">常勤者に対する同期情報です。</param>
        /// <returns>常勤者の修正結果です。</returns>
        BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>
            ModifyStaffCore(List<JPIntegrationMasterType> toJkList, BEShainInformation payEntity, BEJPStaff jkEntity, BESyncInfo<BEShainInformation, BEJPStaff> entity)
        {
            // 元データに影響を与えないためにクローンして処理を行う
            BEShainInformation clonedPayEntity = payEntity.CloneWithoutMasterEntity(false);
            // The personnel entity is cloned as well, so the copy in CopyToStaff and the save
            // below change only the clone; the caller's jkEntity stays as it was.
            BEJPStaff clonedJkEntity = (BEJPStaff)jkEntity.Clone();

            // 常勤者情報の編集を行うかどうか
            bool isModifyShain = false;

            // 扶養情報の削除確認を行う
            if (toJkList.Contains(JPIntegrationMasterType.StaffFamily))
            {
                // 扶養情報の除外確認
                var exceptEntities = entity.UnsyncContentDict[JPIntegrationMasterType.StaffFamily].StaffFamilyContentList.FindAll(family =>
                family.DirectionType == AutoIntegrationDirectionType.ToPay &&
                family.OperationType == SyncOperationType.Erase);
                // The erased-family list is built only from contents flowing toward pay with an
                // Erase operation; personnel-bound or non-erase family contents never trigger a
                // pay-side save.
                if (exceptEntities.Count > 0)
                {
                    // This flag is the only thing that later decides whether the pay record is
                    // saved through the shain factory; without an erased family, the pay side is
                    // not written at all.
                    isModifyShain = true;

                    // 扶養情報を削除する
                    this.RemoveShainFuyou(clonedPayEntity, exceptEntities);
                }
            }

            // 常勤者情報の修正を行う場合の事前チェックを行う
            // 同期情報一覧
            var jpMasterSyncList = FindRelatedToStaffPayMasterSync(m_PayJPMasterSyncDict.Values);
            // First throws InvalidOperationException when no staff-type sync entry has MasterId
            // equal to the clone's Id, so such an entry must already be cached for this staff
            // member.
            jpMasterSyncList.Add(m_PayJPMasterSyncDict.Values.First(
                masterSync => JkAutoIntegrationTool.IsStaffMasterType(masterSync.MasterType) &&
                                masterSync.MasterId == clonedPayEntity.Id));

            // The same single-item list is passed as both entity arguments of the constraint
            // check.
            List<BEShainInformation> payEntityList = new List<BEShainInformation>() { clonedPayEntity };

            // 事前チェックを行う
            var checkResult = this.m_JkIntegrationController.CheckConstraintsStaffForModify_SyncData(toJkList, payEntityList, payEntityList, jpMasterSyncList, this.m_MasterInfo);
            // On a failed check nothing has been saved yet; the family removals exist only on the
            // clone and are dropped with it.
            if (checkResult.Status != BusinessStatus.Success)
            {
                // NGの場合は失敗
                BusinessEntityResult<BEJPStaff> jkErrorResult = new BusinessEntityResult<BEJPStaff>();
                // The check's error code and message go into the personnel-side result, while the
                // pay-side result stays an empty new instance.
                jkErrorResult.SetErrorInfo(checkResult.ErrorCode, checkResult.ErrorMessage);
                return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(
                    new BusinessEntityResult<BEShainInformation>(),
                    jkErrorResult);
            }

            // 人給への反映
            this.CopyToStaff(toJkList, clonedPayEntity, clonedJkEntity, entity);

            // When no family was removed, this result is what is returned for the pay side: it
            // wraps the clone but no save is made for it.
            BusinessEntityResult<BEShainInformation> payResult = new BusinessEntityResult<BEShainInformation>
            {
                Target = clonedPayEntity
            };

            if (isModifyShain)
            {
                // The acquire type is built from the StaffFamily master type alone, which matches
                // the only pay change this method makes.
                payResult = CPShainInformationFactory.Create()
                    .Modify(
                    this.m_ClientInfo.CallerId,
                    clonedPayEntity,
                    GetModifyShainAquireType(new List<JPIntegrationMasterType> { JPIntegrationMasterType.StaffFamily }));
                // A pay failure returns before the personnel save, so in that case nothing reaches
                // the personnel side.
                if (payResult.Status != BusinessStatus.Success)
                {
                    // NGの場合は失敗
                    return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(
                        payResult,
                        new BusinessEntityResult<BEJPStaff>());
                }
                // Only the dependents list is taken from the saved result; the rest of the clone
                // keeps the values it had before the save.
                clonedPayEntity.ShainFuyou = payResult.Target.ShainFuyou;
            }

            // The personnel save runs after any pay save. If it fails here, the pay change made
            // above stays saved and both results are returned together.
            BusinessEntityResult<BEJPStaff> jkResult = this.m_JkIntegrationController.ModifyStaff(toJkList, clonedJkEntity);
            // On failure the server's Target is returned unchanged; the clone is substituted only
            // on success.
            if (jkResult.Status == BusinessStatus.Success)
            {
                // 見本からコピーするとJP_MASTER_SYNCやLAST_UPDATE_TIMEがずれることがあるので、クローンしたやつを代入
                jkResult.Target.CopyTo(toJkList, clonedJkEntity);
                // CopyTo first moves the listed master types' values from the saved target into
                // the clone, then the clone replaces Target, so the caller gets the saved values
                // on the clone.
                jkResult.Target = clonedJkEntity;
            }

            return new BIPayJkAutoIntegrationResult<BusinessEntityResult<BEShainInformation>, BusinessEntityResult<BEJPStaff>>(payResult, jkResult);
        }

        /// <summary>
        /// 扶養情報を削除します。
        /// </summary>
        /// <param name="payEntity">常勤者の更新情報です。</param>
        /// <param name="eraseTargetFamilyContentList">除外された家族の同期内容一覧です。</param>
        void RemoveShainFuyou(BEShainInformation payEntity, List<BESyncContentStaffFamily> eraseTargetFamilyContentList)
        {
            // An empty list returns before cloning and renumbering, so FuyouNo values stay
            // untouched.
            if (eraseTargetFamilyContentList.Count < 1)
            {
                // 除外された家族がいなければ実行しない
                return;
            }

            // 元データに影響を与えないためにクローンして処理を行う
            BEShainInformation clonedPayEntity = payEntity.CloneWithoutMasterEntity(false);

            // 除外された家族を削除
            eraseTargetFamilyContentList.ForEach(familyContent =>
            {
                // RemoveAll returns how many dependents matched the UniqueId. A zero count throws
                // out of ForEach, which leaves removals from earlier items in place and ends
                // ModifyStaffCore, since nothing there catches it.
                if (payEntity.ShainFuyou.RemoveAll(target => target.UniqueId == familyContent.PayEntity.UniqueId) == 0)
                {
                    // The earlier snapshot is taken before this loop, so it still holds every
                    // family, including the ones removed here.
                    throw new InvalidOperationException("除外された家族がいませんでした。");
                }
            });

            // 扶養順で採番する。
            short fuyouNo = 1;
            // OrderBy sorts all items before the first one is yielded, so changing FuyouNo inside
            // the loop does not disturb the order being walked.
            foreach (BEShainFuyou family in payEntity.ShainFuyou.OrderBy(target => target.FuyouNo))
            {
                // Dependents with FuyouNo 0 or below keep their number and do not use up a slot;
                // for remaining numbers 0, 2, 5 the result is 0, 1, 2.
                if (0 < family.FuyouNo)
                {
                    // The post-increment gives the current value and then advances, so the first
                    // positive entry always becomes 1.
                    family.FuyouNo = fuyouNo++;
                }
            }

            // 残っている扶養者領域れている年調情報の配列に対して
            // ソース側で存在しない扶養者UniqueIdを持っている場合、配列から除外する
            this.SetShainNenchoValues(
                new List<JPIntegrationMasterType> { JPIntegrationMasterType.StaffFamily },
                payEntity,
                clonedPayEntity);
        }

        /// <summary>
        /// 常勤者情報の値を人給に反映します。
        /// </summary>
        /// <param name="toJkMasterTypeList">人給に反映する人給マスターの一覧です。</param>
        /// <param name="payEntity">常勤者の給与情報です。</param>
        /// <param name="jkEntity">常勤者の人給情報です。</param>
        /// <param name="entity">同期情報の一覧です。</param>
        void CopyToStaff(List<JPIntegrationMasterType> toJkMasterTypeList, BEShainInformation payEntity, BEJPStaff jkEntity, BESyncInfo<BEShainInformation, BEJPStaff> entity)
        {
            // 全管理IDを保持しておく
            Dictionary<JPIntegrationMasterType, string> jpManageIdDict = new Dictionary<JPIntegrationMasterType, string>();
            // Each target master type's current sync id is recorded before copying, because the
            // copy can change those ids on jkEntity, and the loop at the end restores them from
            // here.
            foreach (var masterType in toJkMasterTypeList)
            {
                // GetSyncId returns a string that is later fed to Guid.Parse, so every stored
                // value has to be parseable as a Guid when that restore runs.
                jpManageIdDict[masterType] = jkEntity.JPMasterSyncId.GetSyncId(masterType);
            }

            // コピー先情報を作る
            // 同期情報一覧
            List<BEJPMasterSync> jpMasterSyncList = FindRelatedToStaffPayMasterSync(m_PayJPMasterSyncDict.Values);

            // BECopyToStaffInformation に必要な要素を作っておく
            BECopyToStaffInformation copyToInfo = this.m_JkIntegrationController.CreateCopyToSaffInformation(
                toJkMasterTypeList,
                jpMasterSyncList,
                this.m_MasterInfo,
                false);

            // 常勤者の予約一覧(無い場合は空で作成)
            if (!this.m_ShainReserveDict.TryGetValue(payEntity.Shain.Id, out List<BEShainReserve> shainReserveList))
            {
                // 無い場合は空欄で作る。
                shainReserveList = new List<BEShainReserve>();
            }

            // 全員反映
            JkIntegrationValueCopier_ToJk.CopyToStaff(
                toJkMasterTypeList.FindAll(masterType => masterType != JPIntegrationMasterType.StaffPay),
                payEntity,
                      payEntity,
                      null,
                      jkEntity,
                      copyToInfo,
                      false,
                      null);

            // StaffPay is left out of the general copy above and handled here only when it is
            // requested and has an unsynced content; TryGetValue avoids an exception when no such
            // content exists.
            if (toJkMasterTypeList.Contains(JPIntegrationMasterType.StaffPay) &&
                entity.UnsyncContentDict.TryGetValue(JPIntegrationMasterType.StaffPay, out BESyncContent staffPayContent))
            {
                // 給与支給額情報の差分があるときは、支給額情報を反映する
                if (JPDataSyncTool.ContainsStaffPayKingakuDifference(staffPayContent))
                {
                    // The pay-amount copy takes the staff member's reserve list, which is empty
                    // when the dictionary has no entry for this Shain.Id.
                    JkIntegrationValueCopier_ToJk.CopyToStaffPayKingakuForSync(
                        payEntity,
                        jkEntity,
                        shainReserveList,
                        copyToInfo);
                }

                // 給与体系情報の差分があるときは、給与体系情報を反映する
                if (JPDataSyncTool.ContainsStaffPayTaikeiDifference(staffPayContent))
                {
                    // Amount and pay-structure differences are checked on their own, so either
                    // copy, both, or neither may run for the same content.
                    JkIntegrationValueCopier_ToJk.CopyToStaffPayKyuyoTaikeiForSync(
                        payEntity,
                        jkEntity,
                        copyToInfo);
                }
            }

            // コピーチェック用 同期情報の作成
            var copyCheckSyncInfoCreator = this.m_JkIntegrationController.CreateSyncInfoCreatorStaff(
                toJkMasterTypeList,
                jpMasterSyncList,
                null,
                new List<BEShainInformation>(),
                new List<BEShainReserve>(),
                this.m_MasterInfo);

            // 見本のクローンから作成 ※クローンに対して処理をし、状態に応じて見本の値を差し戻しで行う
            // 人給側が従業員給与反映状態が異動設定で登録ができないため、給与反映状態を異動設定として登録されているレコードを除外する
            BEJPStaff cloneJkEntity = (BEJPStaff)jkEntity.Clone();
            // The rows are removed from the comparison clone only; jkEntity keeps them, and they
            // are left out only of the equality check below.
            cloneJkEntity.PayList.RemoveAll(target => target.LineOperationType == 3);
            // Only reserve-type master types are compared; the sync ids for other types keep
            // whatever the copy set.
            foreach (var masterType in toJkMasterTypeList.Where(target => JPDataSyncTool.IsStaffReserveMasterType(target)))
            {
                // When the rebuilt sync state does not match the copied clone, the id recorded
                // before copying is put back on jkEntity, undoing the id change for that master
                // type.
                if (!copyCheckSyncInfoCreator.Equals(masterType, payEntity, cloneJkEntity, shainReserveList, JPUpdateState.None))
                {
                    // 一致しない場合は元の管理IDに差し戻す
                    jkEntity.JPMasterSyncId.SetSyncId(masterType, Guid.Parse(jpManageIdDict[masterType]));
                }
            }
        }

        /// <summary>
        /// 常勤者情報を除外します。
        /// </summary>
        /// <param name="state">処理状態を保持したクラスです。</param>
        /// <param name="direction">除外を行う情報元の連携方向種別です。</param>
        /// <param name="payEntity">常勤者情報です。</param>
        /// <param name="jkEntity">常勤者情報です。</param>
        /// <returns>常勤者情報の除外に成功した場合は <c>true</c> 、成功しない場合は <c>false</c> を返します。</returns>
        bool EraseStaff(CurrentWorkerState state, AutoIntegrationDirectionType direction, BEShainInformation payEntity, BEJPStaff jkEntity)
        {
            // The direction chooses which single system has the record erased; the other system is
            // not touched.
            if (direction == AutoIntegrationDirectionType.ToPay)
            {
                // The pay erase also clears this staff member from the local caches, but only when
                // the erase succeeds.
                BusinessResult payResult = this.EraseShainCore(payEntity);
                if (payResult.Status != BusinessStatus.Success)
                {
                    // The failing pay result goes in the first slot of the state and an empty
                    // result in the second; the personnel branch below fills them the other way
                    // round.
                    state.SetResult(payResult, new BusinessResult());
                    return false;
                }
            }
            else if (direction == AutoIntegrationDirectionType.ToJinkyu)
            {
                BusinessResult jkResult = this.EraseStaffCore(jkEntity);
                if (jkResult.Status != BusinessStatus.Success)
                {
                    state.SetResult(new BusinessResult(), jkResult);
                    return false;
                }
            }
            else
            {
                // Any direction other than ToPay or ToJinkyu throws, so callers must resolve the
                // direction before calling.
                throw new TormetoArgumentException(string.Format("想定されていない{0} {1} が指定されました。", "AutoIntegrationDirectionType", state.DirectionType));
            }

            // True means the chosen side's erase returned Success; the caller is left to record a
            // success result.
            return true;
        }

        /// <summary>
        /// 給与の常勤者情報を除外します。
        /// </summary>
        /// <param name="payEntity">給与の常勤者情報です。</param>
        /// <returns>処理結果情報です。</returns>
        BusinessResult EraseShainCore(BEShainInformation payEntity)
        {
            // 除外するために妥当性チェックを抜けてもらえるように設定
            payEntity.ExceptValidateByErase = true;

            // The flag set just above is carried into this call; on failure the caches below are
            // left unchanged.
            BusinessResult payResult = CPShainInformationFactory.Create().Erase(this.m_ClientInfo.CallerId, payEntity);
            if (payResult.Status != BusinessStatus.Success)
            {
                // NGの場合は失敗
                return payResult;
            }

            // Every cached shain with the same Shain.Id is dropped, so later lookups in this run
            // no longer find the erased staff member.
            this.m_ShainInfoList.RemoveAll(target => target.Shain.Id == payEntity.Shain.Id);
            // Sync entries are keyed by a (master type, shain id) tuple, so one removal is needed
            // per staff master type.
            foreach (var masterType in BEShainInformation.StaffJPIntegrationMasterTypes)
            {
                // Dictionary.Remove returns false for a missing key without throwing, so types
                // with no cached entry are simply skipped.
                this.m_PayJPMasterSyncDict.Remove(
                    Tuple.Create(masterType, payEntity.Shain.Id));
            }

            return payResult;
        }

        /// <summary>
        /// 人給の常勤者情報を除外します。
        /// </summary>
        /// <param name="jkEntity">人給の常勤者情報です。</param>
        /// <returns>処理結果情報です。</returns>
        BusinessResult EraseStaffCore(BEJPStaff jkEntity)
        {
            // Only the Id is passed on; the personnel-side caches are not changed by this method.
            return this.m_JkIntegrationController.EraseStaff(jkEntity.Id);
        }

        #endregion メソッド (public, internal)
        /// <summary>
        /// 常勤者の予約情報を登録、除外を実行します。
        /// </summary>
        /// <param name="context">実行やメッセージ更新を行うためのコンテキスト情報です。</param>
        /// <param name="executeState">実行に利用する引数の一覧です。</param>
        void ExecuteStaffReserve(
            WaitContext context,
            object executeState)
        {
            // The direct cast throws InvalidCastException if the state is not a WorkerState of
            // these two entity types.
            var arg = (WorkerState<BEShainInformation, BEJPStaff>)executeState;

            foreach (var entity in arg.TargetEntities)
            {
                // Cancellation is checked before each entity, so entities already processed stay
                // in SuccessEntityList when the loop stops early.
                if (context.Cancel || arg.IsCancel)
                {
                    // ユーザーの中断要求があれば中断
                    return;
                }

                // 進捗状況メッセージを更新
                context.Message = GetStaffExecuteContextMessage(entity);

                // 予約除外処理
                CurrentWorkerState state = new CurrentWorkerState { Owner = context.Owner };
                // This calls the per-entity overload, which reports failure through state and
                // returns an empty list in that case.
                var result = ExecuteStaffReserve(state, entity);

                // The first failure or cancellation copies the state into arg and stops; later
                // entities are not attempted.
                if (state.Result.Status != BusinessStatus.Success || state.IsCancel)
                {
                    arg.IsCancel = state.IsCancel;
                    arg.Result = state.Result;

                    // 処理失敗した場合
                    return;
                }

                // 成功した場合、レコードを追加
                arg.SuccessEntityList.AddRange(result);
            }
        }

        /// <summary>
        /// 常勤者の予約情報、または年調情報を除外するかどうか判定します。
        /// </summary>
        /// <param name="entity">同期情報です。</param>
        /// <returns>除外を行う場合は <c>true</c> 、行わない場合は <c>false</c> を返します。</returns>
        bool IsRequiredEraseStaffReserve(BESyncInfo<BEShainInformation, BEJPStaff> entity)
        {
            // True when any master type has at least one reserve content with an Erase operation.
            // For example, a StaffPay content holding one Create and one Erase reserve content
            // returns true.
            return entity.UnsyncContentDict.Any(keyValue => keyValue.Value.ReserveContentList.Select(target => target.OperationType).Any(operationType => operationType == SyncOperationType.Erase));
        }

        /// <summary>
        /// 常勤者予約情報の登録、除外を実行します。
        /// </summary>
        /// <param name="state">処理状態を保持したクラスです。</param>
        /// <param name="entity">常勤者に対する同期情報です。</param>
        /// <returns>何も同期処理が行われない場合は空の配列を、実行出来た内容の一覧が取得出来る場合は同期内容の一覧を返します。(反映内容変更時同期実施関係)</returns>
        List<BESyncContent> ExecuteStaffReserve(CurrentWorkerState state, BESyncInfo<BEShainInformation, BEJPStaff> entity)
        {
            // 処理対象のシンクコンテンツの一覧をクローンして取得
            var cloneContentList = JPDataSyncTool.GetStaffReserveContentList((BESyncInfo<BEShainInformation, BEJPStaff>)entity.Clone());
            // The content list comes from a clone of the sync info, so the lists cleared at the
            // end of this method belong to the cloned contents.
            if (cloneContentList.Count < 1)
            {
                // 処理対象が存在しない場合、処理しない
                return new List<BESyncContent>();
            }

            // 作成対象 削除対象
            List<BEShainReserve> createTargetList = new List<BEShainReserve>();
            // The per-content create and erase lists are gathered into these two totals, so all
            // contents are saved in one Modify call.
            List<BEShainReserve> eraseTargetList = new List<BEShainReserve>();

            // 除外された扶養情報、予約情報、年調情報が存在したものだけを増減対象として扱う
            List<BESyncContent> targetContentList = new List<BESyncContent>();
            // Each content gets its own lists, so a content is marked as a target only by its own
            // reserves.
            cloneContentList.ForEach(content =>
            {
                // 作成・削除対象になるかもしれない予約情報一覧
                List<BEShainReserve> createList = new List<BEShainReserve>();
                List<BEShainReserve> eraseList = new List<BEShainReserve>();
                content.ReserveContentList.ForEach(reserveContent =>
                {
                    // Modify-type reserve contents are skipped entirely. A content with one Create
                    // entry holding two reserves plus a Modify entry adds two creates.
                    if (reserveContent.OperationType != SyncOperationType.Modify)
                    {
                        // 作成か削除の場合は増減対象になる
                        createList.AddRange(reserveContent.CreateReserveList);
                        eraseList.AddRange(reserveContent.EraseReserveList);
                    }
                });

                createTargetList.AddRange(createList);
                eraseTargetList.AddRange(eraseList);

                // A content whose entries are all Modify, or whose create and erase lists are
                // empty, is left out of both the return value and the sync update.
                if (createList.Count > 0 || eraseList.Count > 0)
                {
                    // 作成するか削除するデータがある場合
                    // 出力する同期内容に入れて返すようにする
                    targetContentList.Add(content);
                }
            });

            // When every content was skipped, the method returns before any save, and state is not
            // touched.
            if (targetContentList.Count < 1)
            {
                // 作成・変更・削除対象の内容が無い場合
                return new List<BESyncContent>();
            }

            // 増減するときのチェック用の同期情報一覧
            List<BEJPMasterSync> payMasterSyncList = FindRelatedToStaffPayMasterSync(m_PayJPMasterSyncDict.Values);

            // 予約情報の追加と削除を行います。
            var reserveResult = ModifyShainReserveCore(createTargetList, new List<BEShainReserve>(), eraseTargetList, payMasterSyncList);
            // A reserve save failure is stored as a pay-side error, with an empty personnel
            // result, and no sync records are updated.
            if (reserveResult.Status != BusinessStatus.Success)
            {
                state.SetResult(reserveResult, new BusinessResult());
                return new List<BESyncContent>();
            }

            // 同期情報の更新に失敗した場合は除外する
            if (!UpdateStaffReserveJPMasterSync(state, targetContentList, entity))
            {
                return new List<BESyncContent>();
            }

            // 処理出来た対象の項目一覧と扶養情報は実行されているので常勤者人給同期情報が隠蔽されて存在しないため、行わないようにする
            targetContentList.ForEach(target =>
            {
                // The returned contents keep only their reserve content lists; items, pay contents
                // and family contents are emptied.
                target.ItemList.Clear();
                target.StaffPayContentList.Clear();
                target.StaffFamilyContentList.Clear();
            });

            // These are the contents whose reserves were saved and whose sync update succeeded;
            // the caller adds them to SuccessEntityList.
            return targetContentList;
        }

        /// <summary>
        /// 常勤者の予約情報の増減を行います。
        /// </summary>
        /// <param name="createTargetList">作成を行う対象の一覧です。</param>
        /// <param name="modifyTargetList">変更を行う対象の一覧です。</param>
        /// <param name="eraseTargetList">除外を行う対象の一覧です。</param>
        /// <param name="payMasterSyncList">給与の常勤者同期情報の一覧です。</param>
        /// <returns>増減に失敗した結果情報と増減できた情報一覧です。</returns>
        BusinessEntityResult<List<BEShainReserve>> ModifyShainReserveCore(
            List<BEShainReserve> createTargetList,
            List<BEShainReserve> modifyTargetList,
            List<BEShainReserve> eraseTargetList,
            List<BEJPMasterSync> payMasterSyncList)
        {
            // 事前チェックを行う
            var shainReserveCheckResult = this.m_JkIntegrationController.CheckConstraintsShainReserve(
                createTargetList,
                modifyTargetList,
                payMasterSyncList,
                this.m_MasterInfo.YakushokuList);

            // The constraint check sees the create and modify lists only; the erase list is not
            // passed to it.
            if (shainReserveCheckResult.Status != BusinessStatus.Success)
            {
                // NGの場合は失敗
                BusinessEntityResult<List<BEShainReserve>> checkErrorResult = new BusinessEntityResult<List<BEShainReserve>>();
                checkErrorResult.SetErrorInfo(shainReserveCheckResult.ErrorCode, shainReserveCheckResult.ErrorMessage);
                return checkErrorResult;
            }

            // 常勤者予約の追加、削除を行う
            var shainReserveResult = CPShainReserveFactory.Create().Modify(
                this.m_ClientInfo.CallerId,
                createTargetList,
                modifyTargetList,
                eraseTargetList);

            // On failure the factory result is returned as it is, and the reserve dictionary is
            // not changed.
            if (shainReserveResult.Status != BusinessStatus.Success)
            {
                // NGの場合は失敗
                return shainReserveResult;
            }

            // 成功した場合は増減を反映しておく
            Action<BEShainReserve> removeReserve = reserve =>
            {
                // 常勤者1件のリストから削除する
                this.m_ShainReserveDict[reserve.ShainId].RemoveAll(target =>
                    target.ItemType == reserve.ItemType &&
                    target.AnnounceDay == reserve.AnnounceDay);
            };

            // Cached reserves are matched by ShainId, ItemType and AnnounceDay. The dictionary
            // indexer throws KeyNotFoundException if a ShainId has no entry.
            eraseTargetList.ForEach(erasedTarget => removeReserve(erasedTarget));

            // 削除、作成の順で反映を行う
            shainReserveResult.Target.ForEach(resultTarget =>
            {
                // For an existing staff list, any cached reserve with the same ItemType and
                // AnnounceDay is removed before the returned one is added. This leaves a single
                // entry for that pair even when a create repeats an existing key.
                if (this.m_ShainReserveDict.ContainsKey(resultTarget.ShainId))
                {
                    // 削除をここで行う
                    removeReserve(resultTarget);
                }
                else
                {
                    // 同期情報作成コマンドの最終更新日時の引用時に常勤者一人分のリストがない可能性(自動連携中に初めて年調を設定したとき)があるので、ここで作る
                    this.m_ShainReserveDict.Add(resultTarget.ShainId, new List<BEShainReserve>());
                }

                // 常勤者1件のリストに反映
                this.m_ShainReserveDict[resultTarget.ShainId].Add(resultTarget);
            });

            // The dictionary now holds the saved reserves, which the later sync-info comparison
            // reads through the same Shain.Id lookup.
            return shainReserveResult;
        }

        /// <summary>
        /// 給与の常勤者予約情報同期情報を更新する。
        /// </summary>
        /// <param name="state">処理状態を保持したクラスです。</param>
        /// <param name="targetContentList">処理対象の同期内容の一覧です。</param>
        /// <param name="entity">常勤者に対する同期情報です。</param>
        /// <returns>処理が成功した場合は <c>true</c> 、失敗した場合は <c>false</c> を返します。</returns>
        bool UpdateStaffReserveJPMasterSync(
            CurrentWorkerState state,
            List<BESyncContent> targetContentList,
            BESyncInfo<BEShainInformation, BEJPStaff> entity
            )
        {
            // 処理を行った同期情報を作る。
            var targetMasterTypeList = targetContentList.ConvertAll(target => target.MasterType);

            // コピー予定の同期情報作成
            var copyToCheckSyncInfoCreator = this.m_JkIntegrationController.CreateSyncInfoCreatorStaff(
                targetMasterTypeList,
                FindRelatedToStaffPayMasterSync(m_PayJPMasterSyncDict.Values),
                null,
                new List<BEShainInformation>(),
                new List<BEShainReserve>(),
                this.m_MasterInfo);

            // 次の処理で作る同期情報の一覧
            List<BEJPMasterSync> payMasterSyncList = new List<BEJPMasterSync>();

            // 常勤者の予約一覧(無い場合は空で作成)
            if (!this.m_ShainReserveDict.TryGetValue(entity.PayEntity.Shain.Id, out List<BEShainReserve> shainReserveList))
            {
                // 無い場合は空欄で作る。
                shainReserveList = new List<BEShainReserve>();
            }

            // 出力する記録。
            targetMasterTypeList.ForEach(masterType =>
            {
                // マスターの値を反映してマスターの同期情報作成をしてチェックします。
                if (copyToCheckSyncInfoCreator.Equals(masterType, entity.PayEntity, entity.JkEntity, shainReserveList, JPUpdateState.None))
                {
                    // Only master types whose rebuilt sync state equals the current pay, personnel
                    // and reserve data reach here. Their pay sync record reuses the personnel
                    // content's SyncId, and unequal types get no new record.
                    var resultContent = entity.UnsyncContentDict[masterType];
                    var resultJkMasterSync = resultContent.JkMasterSync;

                    // 同じなら保存
                    payMasterSyncList.Add(CreateJPMasterSyncPay(masterType, entity.PayEntity.Shain.Id, entity.JkEntity.Id, resultJkMasterSync.SyncId));
                }
            });

            // 人給マスター同期情報に登録
            var jpMasterSyncResult = this.UpdateJPMasterSyncPay(payMasterSyncList);
            // All matching records are registered in one call; an empty list is still passed when
            // no type matched.
            if (jpMasterSyncResult.Status != BusinessStatus.Success)
            {
                // The whole result on state is replaced, with the pay-side slot carrying the
                // registration error.
                state.Result = new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(
                    jpMasterSyncResult,
                    new BusinessResult());
                return false;
            }

            // True is returned even when no master type matched, since only the registration call
            // can fail here.
            return true;
        }
    }
}
