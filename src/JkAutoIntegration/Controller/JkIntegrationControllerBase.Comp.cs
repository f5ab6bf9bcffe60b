/*
 * Keeps a shared cache of the company record and the staff records in step with the integration
 * side, using proxies created by IntegrationHost for every server call. The company methods either
 * read the record or lock both the company and the organisation history, storing the returned lock
 * entities in DataCache so that UnlockComp can release them later. Each company update clones
 * DataCache.Comp.Target, edits the clone and passes it to ModifyCompCore, which replaces the cache
 * with the server's returned record, so GetComp must have filled the cache first. The staff
 * methods copy reservation data onto clones of cached staff entities, send them, and then refresh
 * the staff cache and the local sync records. The check methods look up reservation references in
 * sync mappings and return a BusinessResult carrying the first missing reference.
 */
namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TORMETO.BaseFramework;
    using TORMETO.Pay.BusinessEntity.Master;
    using TORMETO.Pay.BusinessEntity.Shain;
    using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;

    /// <summary>
    /// 人事自動連動制御のベースになるクラスです。
    /// </summary>
    public abstract partial class JkIntegrationControllerBase : IDisposable
    {
        #region 人給基本情報

        /// <summary>人給会社情報を取得します。</summary>
        /// <param name="forUpdate">true : 更新用に取得。ロックを取ります。</param>
        /// <returns>BusinessResult。失敗時はロックを取りません。</returns>
        public BusinessResult GetComp(bool forUpdate)
        {
            var proxy = IntegrationHost.CreateCompProxy();
            // With forUpdate the record is fetched through the lock call, so it arrives together
            // with the lock entities; otherwise it is only read and no lock is taken.
            if (forUpdate)
            {
                // Lock(true) returns the company entity and its lock in Target and the
                // organisation history lock in Target2; on failure the method returns before
                // writing anything to the cache.
                var result = proxy.Lock(true);
                if (result.Status != BusinessStatus.Success)
                {
                    return result;
                }

                // The entity and its lock entity are written in one LockScope so the cache holds
                // them as a pair.
                DataCache.Comp.LockScope(() =>
                {
                    DataCache.Comp.Target = result.Target.BEJPComp;
                    DataCache.Comp.LockEntity = result.Target.BELock;
                });

                // The organisation history lock is cached next to the company lock because
                // UnlockComp releases both in a single call.
                DataCache.OrgHistory.LockScope(() =>
                {
                    DataCache.OrgHistory.LockEntity = result.Target2.BELock;
                });

                // This reads DataCache.Comp.Target.Id, so it has to run after the cache write
                // above.
                var resultSync = this.RefreshJPMasterSync(JPIntegrationMasterType.Comp, DataCache.Comp.Target.Id);
                if (resultSync.Status != BusinessStatus.Success)
                {
                    // A failed sync refresh releases the locks just taken, so the caller gets the
                    // sync error and holds no lock from this call.
                    this.UnlockComp();
                    return resultSync;
                }

                // The lock result is returned rather than resultSync, so the caller receives the
                // result that carries the entity and locks.
                return result;
            }

            // Read-only path: no lock is requested and no lock entity is touched.
            var retrieveResult = proxy.Get();
            if (retrieveResult.Status != BusinessStatus.Success)
            {
                return retrieveResult;
            }

            DataCache.Comp.LockScope(() =>
            {
                // Only Target is replaced; any LockEntity already cached from an earlier lock
                // stays as it is.
                DataCache.Comp.Target = retrieveResult.Target;
            });

            return retrieveResult;
        }

        /// <summary>人給会社情報のロックを行います。会社情報そのものは取得しません。</summary>
        /// <returns>BusinessResult。</returns>
        public BusinessResult LockCompWithoutEntity()
        {
            var proxy = IntegrationHost.CreateCompProxy();
            // Lock(false) still returns both lock entities in Target and Target2, but this method
            // leaves DataCache.Comp.Target unchanged.
            var result = proxy.Lock(false);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            DataCache.Comp.LockScope(() =>
            {
                DataCache.Comp.LockEntity = result.Target.BELock;
            });

            DataCache.OrgHistory.LockScope(() =>
            {
                DataCache.OrgHistory.LockEntity = result.Target2.BELock;
            });

            return result;
        }

        /// <summary>給与の会社情報から人給会社情報を更新します。</summary>
        /// <param name="payEntity">給与の会社情報。</param>
        /// <returns>BusinessResult。</returns>
        public BusinessResult ModifyComp(BEKaisha payEntity)
        {
            // The clone keeps the cached record untouched if the server call fails; the cache
            // changes only in ModifyCompCore after a successful Modify.
            var jkEntity = (BEJPComp)DataCache.Comp.Target.Clone();
            JkIntegrationValueCopier_ToJk.CopyToJPComp(payEntity, jkEntity);
            // true makes ModifyCompCore also record the change in the local sync data.
            return this.ModifyCompCore(jkEntity, true);
        }

        /// <summary>給与の会社情報から部門・社員のコード桁数を更新します。条件を満たさない場合は更新しません。</summary>
        /// <param name="payEntity">給与の会社情報。</param>
        /// <returns>BusinessResult。</returns>
        public BusinessResult ModifyOrgStaffCodeKeta(BEKaisha payEntity)
        {
            // Set when at least one of the two lengths passes its minimum; it decides whether the
            // server is called at all.
            var updated = false;
            var jkEntity = (BEJPComp)DataCache.Comp.Target.Clone();

            // Only 3 or more replaces the org code length; for example BumonCodeKeta 2 keeps the
            // cached length, while 5 sets it to 5.
            if (payEntity.BumonCodeKeta >= 3)
            {
                jkEntity.OrgCodeLength = payEntity.BumonCodeKeta;
                updated = true;
            }

            // The staff code length needs 4 or more; for example ShainCodeKeta 3 is ignored and 6
            // is copied.
            if (payEntity.ShainCodeKeta >= 4)
            {
                jkEntity.StaffCodeLength = payEntity.ShainCodeKeta;
                updated = true;
            }

            // With BumonCodeKeta 2 and ShainCodeKeta 3 nothing is sent, and this new
            // BusinessResult is returned with no error set.
            var result = new BusinessResult();
            if (updated)
            {
                // A fresh GUID is placed in JPMasterSyncId before sending, so the update and the
                // sync record written in ModifyCompCore carry a new id.
                jkEntity.JPMasterSyncId = Guid.NewGuid().ToString();
                result = this.ModifyCompCore(jkEntity, true);
            }

            return result;
        }

        /// <summary>マイナンバー管理Ｄｂ名を更新します。</summary>
        /// <param name="myNumberDBName">マイナンバー管理Ｄｂ名。</param>
        /// <returns>BusinessResult。</returns>
        public BusinessResult ModifyMyNumberDBName(string myNumberDBName)
        {
            var jkEntity = (BEJPComp)DataCache.Comp.Target.Clone();
            jkEntity.MyNumberDBName = myNumberDBName;
            // false skips the local sync update, so this change updates only the company record.
            return this.ModifyCompCore(jkEntity, false);
        }

        /// <summary>人給会社情報を更新します。</summary>
        /// <param name="jkEntity">人給会社情報。</param>
        /// <param name="updateJPMasterSync">true : J@talk用同期情報を更新。</param>
        /// <returns>BusinessResult。</returns>
        private BusinessResult ModifyCompCore(BEJPComp jkEntity, bool updateJPMasterSync)
        {
            var proxy = IntegrationHost.CreateCompProxy();
            // The whole clone is sent; on failure the cached record and the sync data stay as they
            // were.
            var result = proxy.Modify(jkEntity);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            DataCache.Comp.LockScope(() =>
            {
                // The cache takes the entity returned by the server, not the one that was sent.
                DataCache.Comp.Target = result.Target;
            });

            if (updateJPMasterSync)
            {
                // The sync record is written from the entity that was sent, through its
                // IAutoIntegrationEntity interface.
                this.UpdateLocalJPMasterSync(JPIntegrationMasterType.Comp, (IAutoIntegrationEntity)jkEntity);
            }

            return result;
        }

        /// <summary>人給会社情報のロックを解除します。</summary>
        /// <returns>BusinessResult。</returns>
        public BusinessResult UnlockComp()
        {
            // When neither lock entity is cached, nothing is held, and a new BusinessResult is
            // returned without a server call; if only one is cached, both values are still passed
            // below.
            if (DataCache.Comp.LockEntity == null && DataCache.OrgHistory.LockEntity == null)
            {
                return new BusinessResult();
            }

            // Both locks are released in one call, matching the pair stored by GetComp and
            // LockCompWithoutEntity.
            var result = IntegrationHost.CreateCompProxy().Unlock(DataCache.Comp.LockEntity, DataCache.OrgHistory.LockEntity);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // The lock entities are cleared only after the server accepts the unlock, so after a
            // failure they are still cached and can be passed again.
            DataCache.Comp.LockScope(() =>
            {
                DataCache.Comp.LockEntity = null;
            });

            DataCache.OrgHistory.LockScope(() =>
            {
                DataCache.OrgHistory.LockEntity = null;
            });

            return result;
        }

        /// <summary>J@ｔａｌｋ用の会社同期情報を取得します。必ず取得できるはずです。</summary>
        /// <returns>J@ｔａｌｋ用の会社同期情報。</returns>
        public BEJPMasterSync GetJPMasterSyncComp()
        {
            // Searches the cached sync list for the first entry of the Comp master type.
            var jpMasterSyncComp = DataCache.JPMasterSync.TargetList.Find(target => target.MasterType == JPIntegrationMasterType.Comp);
            if (jpMasterSyncComp == null)
            {
                // A missing entry is treated as exceptional and throws TormetoException, so
                // callers never receive null.
                throw new TormetoException(string.Format("必要な人給マスター同期が{0}で存在しません。", JkAutoIntegrationDefine.JkAppName));
            }

            return jpMasterSyncComp;
        }

        #endregion

        #region 人事情報

        /// <summary>人事情報を更新します。</summary>
        /// <param name="shainInfo">人事情報。</param>
        /// <param name="createList">登録予定の予約リスト。</param>
        /// <param name="modifyList">更新予定の予約リスト。</param>
        /// <param name="eraseList">削除予定の予約リスト。</param>
        /// <param name="pairMasterId">ShainReserveマスターに紐付けた、JPStaffエンティティのIDです。</param>
        /// <param name="payMasterSyncList">給与マスター同期の全データ。</param>
        /// <returns>BusinessResult。</returns>
        public BusinessResult ModifyStaffByReserve(BEShainInformation shainInfo, List<BEShainReserve> createList, List<BEShainReserve> modifyList, List<BEShainReserve> eraseList, int pairMasterId, List<BEJPMasterSync> payMasterSyncList)
        {
            // The single Staff type drives the copy settings, the update condition, the cache
            // refresh and the sync update below.
            var targetTypeList = new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff };
            var copyInfo = this.CreateCopyToSaffInformation(targetTypeList, payMasterSyncList, null, false);

            // pairMasterId is the id of the cached staff entity; no server lookup is made here.
            var currentEntity = this.DataCache.Staff.FindEntity(pairMasterId);
            if (currentEntity == null)
            {
                // A missing cached staff entity returns the code and message of
                // CreateNotExistResult before anything is sent.
                var error = CreateNotExistResult();
                return new BusinessEntityResult<BEJPStaff>
                {
                    ErrorCode = error.ErrorCode,
                    ErrorMessage = error.ErrorMessage,
                };
            }

            // The clone is edited and sent, so the cached entity changes only when the server
            // result arrives.
            var copiedEntity = (BEJPStaff)currentEntity.Clone();

            // 予約情報から社員を更新
            var createReserveList = createList != null ? createList.FindAll(reserve => reserve.ItemType == ItemType.Syokusyu) : new List<BEShainReserve>();
            // Each list is narrowed to Syokusyu reservations, and a null list becomes an empty
            // one, so the copier always receives three lists.
            var modifyReserveList = modifyList != null ? modifyList.FindAll(reserve => reserve.ItemType == ItemType.Syokusyu) : new List<BEShainReserve>();
            var eraseReserveList = eraseList != null ? eraseList.FindAll(reserve => reserve.ItemType == ItemType.Syokusyu) : new List<BEShainReserve>();
            JkIntegrationValueCopier_ToJk.CopyToStaffReserve(shainInfo, createReserveList, modifyReserveList, eraseReserveList, copiedEntity, copyInfo);
            // The payroll-side sync id for Staff is taken from ShainSyncIdDictionary; the indexer
            // throws KeyNotFoundException if that key is absent.
            copiedEntity.JPMasterSyncId.JPMasterSyncId_Pay = shainInfo.ShainSyncIdDictionary[JPIntegrationMasterType.Staff].ToString();

            var staffProxy = IntegrationHost.CreateStaffProxy();
            // CreateCondition limits the update to the types in targetTypeList.
            var result = staffProxy.Modify(copiedEntity, CreateCondition(targetTypeList));
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // The cache is refreshed from the server's returned entity, while the sync data is
            // written from copiedEntity, which carries the payroll sync id set above.
            this.UpdateDataCashStaffForModify(targetTypeList, new List<BEJPStaff> { result.Target });
            this.UpdateLocalJPMasterSync(targetTypeList.ToArray(), new List<BEJPStaff> { copiedEntity });

            return result;
        }

        /// <summary>人事情報を更新します。</summary>
        /// <param name="shainInfoList">人事情報。</param>
        /// <param name="createList">登録予定の予約リスト。</param>
        /// <param name="modifyList">更新予定の予約リスト。</param>
        /// <param name="eraseList">削除予定の予約リスト。</param>
        /// <param name="payMasterSyncList">給与マスター同期の全データ。</param>
        /// <returns>BusinessResult。</returns>
        public BusinessResult BatchModifyStaffByReserve(List<BEShainInformation> shainInfoList, List<BEShainReserve> createList, List<BEShainReserve> modifyList, List<BEShainReserve> eraseList, List<BEJPMasterSync> payMasterSyncList)
        {
            var targetTypeList = new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff };
            var copyInfo = this.CreateCopyToSaffInformation(targetTypeList, payMasterSyncList, null, false);

            var list = new List<BEJPStaff>();
            // Both dictionaries need unique ids; ToDictionary throws ArgumentException on a
            // duplicate shain Id or staff Id.
            var shainInfoDictionary = shainInfoList.ToDictionary(shain => shain.Id);
            var currentEntityDictionary = this.DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);
            // Staff-type sync entries are grouped by master type, and only the first group is
            // kept, keyed by payroll MasterId; if entries of two staff types are present, only the
            // type met first is used.
            var pairPayMasterDictionary = payMasterSyncList.Where(masterSync => JkAutoIntegrationTool.IsStaffMasterType(masterSync.MasterType)).ToLookup(masterSync => masterSync.MasterType).First().ToDictionary(masterSync => masterSync.MasterId);

            // A lookup yields an empty sequence for a missing key, so a shain with no reservations
            // of one kind gets an empty list in the copy call.
            var createReserveLookup = (createList ?? new List<BEShainReserve>()).ToLookup(reserve => reserve.ShainId);
            var modifyReserveLookup = (modifyList ?? new List<BEShainReserve>()).ToLookup(reserve => reserve.ShainId);
            var eraseReserveLookup = (eraseList ?? new List<BEShainReserve>()).ToLookup(reserve => reserve.ShainId);
            // Only shain that have both a sync entry and an information record are copied; the
            // others are skipped without an error.
            foreach (var shainId in pairPayMasterDictionary.Keys.Where(id => shainInfoDictionary.ContainsKey(id)))
            {
                var pairMasterId = pairPayMasterDictionary[shainId].PairMasterId;

                BEJPStaff currentEntity = null;
                // One missing cached staff entity aborts the whole batch before anything is sent,
                // so no staff entity in the batch is updated.
                if (!currentEntityDictionary.TryGetValue(pairMasterId, out currentEntity))
                {
                    var error = CreateNotExistResult();
                    return new BusinessEntityResult<List<BEJPStaff>>
                    {
                        ErrorCode = error.ErrorCode,
                        ErrorMessage = error.ErrorMessage,
                    };
                }

                var copiedEntity = (BEJPStaff)currentEntity.Clone();

                // 予約情報から社員を更新
                JkIntegrationValueCopier_ToJk.CopyToStaffReserve(shainInfoDictionary[shainId], createReserveLookup[shainId].ToList(), modifyReserveLookup[shainId].ToList(), eraseReserveLookup[shainId].ToList(), copiedEntity, copyInfo);
                copiedEntity.JPMasterSyncId.JPMasterSyncId_Pay = shainInfoDictionary[shainId].ShainSyncIdDictionary[JPIntegrationMasterType.Staff].ToString();
                // The clones are collected so that every staff entity is sent in one BatchModify
                // call.
                list.Add(copiedEntity);
            }

            var staffProxy = IntegrationHost.CreateStaffProxy();
            var result = staffProxy.BatchModify(list, CreateCondition(targetTypeList));
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // The cache is refreshed from the returned list, and the sync data from the clones
            // that were sent.
            this.UpdateDataCashStaffForModify(targetTypeList, result.Target);
            this.UpdateLocalJPMasterSync(targetTypeList.ToArray(), list);

            return result;
        }

        /// <summary>人事情報を更新する前に使用し、参照先のマスターが連動先に存在するかを確認し、バリデーションエラーを返します。</summary>
        /// <param name="shainInfo">人員情報。</param>
        /// <param name="createList">登録予定の予約リスト。</param>
        /// <param name="modifyList">更新予定の予約リスト。</param>
        /// <param name="eraseList">削除予定の予約リスト。</param>
        /// <param name="payMasterSyncList">給与マスター同期の全データ。</param>
        /// <returns>エラーがある場合は、エラー内容をたくわえた BusinessResult。</returns>
        public BusinessResult CheckConstraintsStaffForModifyByReserve(BEShainInformation shainInfo, List<BEShainReserve> createList, List<BEShainReserve> modifyList, List<BEShainReserve> eraseList, List<BEJPMasterSync> payMasterSyncList)
        {
            var targetTypeList = new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff };
            var copyInfo = this.CreateCopyToSaffInformation(targetTypeList, payMasterSyncList, null, false);

            // The check fails if KyuyoTaikeiId is nonzero and absent from CrossPayItemNameDict, or
            // if any Syokusyu reservation with nonzero Content in a non-null list is absent; zero
            // values and null lists are not checked.
            if (shainInfo.Shain.KyuyoTaikeiId != 0 && !copyInfo.CrossPayItemNameDict.ContainsKey(shainInfo.Shain.KyuyoTaikeiId) ||
                (createList != null && createList.Where(reserve => reserve.ItemType == ItemType.Syokusyu && reserve.Content != 0).Any(reserve => !copyInfo.CrossPayItemNameDict.ContainsKey(reserve.Content))) ||
                (modifyList != null && modifyList.Where(reserve => reserve.ItemType == ItemType.Syokusyu && reserve.Content != 0).Any(reserve => !copyInfo.CrossPayItemNameDict.ContainsKey(reserve.Content))) ||
                (eraseList != null && eraseList.Where(reserve => reserve.ItemType == ItemType.Syokusyu && reserve.Content != 0).Any(reserve => !copyInfo.CrossPayItemNameDict.ContainsKey(reserve.Content))))
            {
                var errorMessage = string.Format("{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。", "人事", JkAutoIntegrationTool.GetMasterName(JPIntegrationMasterType.Post), JkAutoIntegrationDefine.JkAppName);
                // The failure is returned at Warning level with an empty error code.
                return new BusinessResult
                {
                    ErrorCode = string.Empty,
                    ErrorMessage = errorMessage,
                    ErrorLevel = BusinessErrorLevel.Warning,
                };
            }

            // When no reference is missing, a new BusinessResult with no error info is returned.
            return new BusinessResult();
        }

        /// <summary>予約情報を登録する前に使用し、参照先のマスターが連動先に存在するかを確認し、バリデーションエラーを返します。</summary>
        /// <param name="createReserveList">登録予定の予約リスト。</param>
        /// <param name="modifyReserveList">更新予定の予約リスト。</param>
        /// <param name="payMasterSyncList">給与マスター同期の全データ。</param>
        /// <param name="yakushokuList">役職リスト。</param>
        /// <returns>エラーがある場合は、エラー内容をたくわえた BusinessResult。</returns>
        public BusinessResult CheckConstraintsShainReserve(List<BEShainReserve> createReserveList, List<BEShainReserve> modifyReserveList, List<BEJPMasterSync> payMasterSyncList, List<BEYakushoku> yakushokuList)
        {
            var result = new BusinessResult();

            // Each mapping is built on first use, so a run with no Bumon reservations never builds
            // the Org mapping.
            Dictionary<int, int> pairBushoDictionary = null;
            Dictionary<int, int> pairYakushokuDictionary = null;
            Dictionary<int, int> pairTantoDictionary = null;

            // Create reservations are checked first, then modify reservations; erase reservations
            // are not checked.
            foreach (var reserve in createReserveList.Concat(modifyReserveList))
            {
                var errorMessage = string.Empty;

                if (reserve.ItemType == ItemType.Bumon)
                {
                    if (pairBushoDictionary == null)
                    {
                        // The Org mapping is built from the payroll-side and cached Org sync
                        // entries; only its keys are used, and they are compared with
                        // reserve.Content.
                        pairBushoDictionary = JkAutoIntegrationTool.ToDictionaryCrossId(payMasterSyncList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Org), DataCache.JPMasterSync.TargetList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Org));
                    }

                    if (!pairBushoDictionary.ContainsKey(reserve.Content))
                    {
                        errorMessage = string.Format("{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。", "人事", JkAutoIntegrationTool.GetMasterName(JPIntegrationMasterType.Org), JkAutoIntegrationDefine.PayAppName);
                    }
                }
                else if (reserve.ItemType == ItemType.Yakushoku)
                {
                    if (pairYakushokuDictionary == null)
                    {
                        pairYakushokuDictionary = JkAutoIntegrationTool.ToDictionaryCrossId(payMasterSyncList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Post), DataCache.JPMasterSync.TargetList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Post));

                        // 役職コード999は登録不要のため、存在するものとして扱う。
                        var noneId = yakushokuList.Find(yakushoku => yakushoku.Code == "999").Id;
                        // The check below reads only keys, so the value stored for the code-999
                        // entry is never used in this method.
                        pairYakushokuDictionary[noneId] = -1;
                    }

                    if (!pairYakushokuDictionary.ContainsKey(reserve.Content))
                    {
                        errorMessage = string.Format("{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。", "人事", JkAutoIntegrationTool.GetMasterName(JPIntegrationMasterType.Post), JkAutoIntegrationDefine.PayAppName);
                    }
                }
                else if (reserve.ItemType == ItemType.Syokusyu)
                {
                    if (pairTantoDictionary == null)
                    {
                        // Syokusyu reservations are checked against Post sync entries as Yakushoku
                        // ones are, but in a separate dictionary that has no code-999 entry.
                        pairTantoDictionary = JkAutoIntegrationTool.ToDictionaryCrossId(payMasterSyncList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Post), DataCache.JPMasterSync.TargetList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Post));
                    }

                    // 任意なので、0以外が入っている場合のみ確認する。
                    if (reserve.Content != 0 && !pairTantoDictionary.ContainsKey(reserve.Content))
                    {
                        errorMessage = string.Format("{0}自動連動が有効ですが、参照している{1}が{2}に存在しないため、登録できません。", "人事", JkAutoIntegrationTool.GetMasterName(JPIntegrationMasterType.Post), JkAutoIntegrationDefine.PayAppName);
                    }
                }

                // The first missing reference stops the loop, so later invalid reservations are
                // not reported.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    result.SetErrorInfo(string.Empty, errorMessage);
                    return result;
                }
            }

            return result;
        }

        /// <summary>設定されている人事情報を元に、社員情報で更新する必要がある情報の種別を返します。</summary>
        /// <param name="shainInfo">人事情報。</param>
        /// <param name="eraseList">削除予定の予約リスト。</param>
        /// <param name="reserveList">対象の項目が更新されたかの確認に使用する予約リスト。</param>
        /// <param name="pairMasterId">紐付くJ@talkのID。</param>
        /// <returns>更新の必要があるJ@連動状態マスターリスト。ユニークなリストです。</returns>
        public List<JPIntegrationMasterType> CompareStaffReserve(BEShainInformation shainInfo, List<BEShainReserve> eraseList, List<BEShainReserve> reserveList, int pairMasterId)
        {
            // When the cached staff entity is missing, every staff master type is returned, so the
            // caller treats all of them as needing an update.
            var currentEntity = this.DataCache.Staff.FindEntity(pairMasterId);
            if (currentEntity == null)
            {
                return BEShainInformation.StaffJPIntegrationMasterTypes.ToList();
            }

            // Deletion counts only when StaffWork is active and the erase list holds a Shurojokyo,
            // KyushokuJiyu or TaishokuDate reservation.
            var deletedWork = this.ActiveMasterTypeList.Contains(JPIntegrationMasterType.StaffWork) && eraseList.Any(reserve => reserve.ItemType == ItemType.Shurojokyo || reserve.ItemType == ItemType.KyushokuJiyu || reserve.ItemType == ItemType.TaishokuDate);

            var result = new List<JPIntegrationMasterType>();

            // At most StaffWork is returned, and only when such a deletion exists and the
            // comparison in Wareki mode with the cached payroll setting finds differences;
            // otherwise the list is empty.
            var types = deletedWork && JkIntegrationCompareTool.CompareStaffWorkReserve(shainInfo, currentEntity, reserveList, KoyomiMode.Wareki, this.DataCache.PayIntegrationSetting.Target).Any()
                      ? new[] { JPIntegrationMasterType.StaffWork }
                      : new JPIntegrationMasterType[] { };

            result.AddRange(types);

            return result;
        }

        #endregion
    }
}
