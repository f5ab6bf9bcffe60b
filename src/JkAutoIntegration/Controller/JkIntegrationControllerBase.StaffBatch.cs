/*
 * Handles the pay-side staff records (人給社員) held in DataCache.Staff: batch modify, erase, code
 * change, lookups and the pre-create checks. Most write operations follow one order. They find the
 * cached entity, edit a Clone of it, send it through a proxy from
 * IntegrationHost.CreateStaffProxy, and on success update the cache under
 * DataCache.Staff.LockScope. Only then do they update the local JPMasterSync rows under
 * DataCache.JPMasterSync.LockScope. A non-success proxy result is returned as is, and the cache
 * and sync rows are left untouched.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BusinessEntity = TORMETO.Pay.BusinessEntity;
using BaseFramework = TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
    /// <summary>
    /// コントローラの本体
    /// </summary>
    public abstract partial class JkIntegrationControllerBase : IDisposable
    {
        /// <summary>
        /// 人給社員を一括変更する。
        /// </summary>
        /// <param name="masterTypeList">人給の各種類の入力（nullを指定すると<see cref="JkAutoIntegrationDefine.StaffPayMasterTypes"/>全てが対象になる）</param>
        /// <param name="sourceShainInfoList">移したい値を持つ人給の社員（無効なら<see cref="shainInfoList"/>内にあるものを使用する）</param>
        /// <param name="shainInfoList">人事の社員（移したい値は入っていないかもしれない）</param>
        /// <param name="payMasterSyncList">人給Entityの同期情報</param>
        /// <param name="masterInfo">会社情報</param>
        /// <param name="outOfIntegrationFamilyUniqueIdList"><see cref="BusinessEntity.Shain.BEShainInformation.ShainFamilyInformation.ShainFamily.Sequence"/>を元に算出した、結果に出力されなくていい一意の家族IDのリスト</param>
        /// <returns>人事の社員</returns>
        public BaseFramework.BusinessResult BatchModifyStaff(List<BusinessEntity.Master.JPIntegrationMasterType> masterTypeList, List<BusinessEntity.Shain.BEShainInformation> sourceShainInfoList, List<BusinessEntity.Shain.BEShainInformation> shainInfoList, List<BusinessEntity.Master.BEJPMasterSync> payMasterSyncList, BusinessEntity.Master.BEMasterInformation masterInfo, List<Guid> outOfIntegrationFamilyUniqueIdList = null)
        {
            // Shared copy settings for every employee in the batch, built with the last flag
            // false; CheckConstraintsStaffForCreateCore builds the same object with true.
            var constValue = CreateCopyToSaffInformation(masterTypeList, payMasterSyncList, masterInfo, false);

            var jpStaffList = new List<BEJPStaff>();

            // Keyed by the pay-side Id, which is the PairMasterId held in the sync rows;
            // ToDictionary throws if the cache holds two entries with the same Id.
            var jpStaffDict = DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);
            // Keeps only staff master types, groups them by type and keeps just the first group,
            // so all lookups go through whichever staff type appears first in payMasterSyncList.
            // First throws when there are no staff-type rows, and ToDictionary throws if that
            // group repeats a MasterId.
            var jpMasterSyncDict = payMasterSyncList.Where(masterSync => JkAutoIntegrationTool.IsStaffMasterType(masterSync.MasterType)).ToLookup(masterSync => masterSync.MasterType).First().ToDictionary(masterSync => masterSync.MasterId);
            // A null source list gives an empty map, so every payInfo below comes out null and
            // CopyToStaff has only shainInfo to copy from.
            var payEntityDict = (sourceShainInfoList == null) ? new Dictionary<int, BusinessEntity.Shain.BEShainInformation>() : sourceShainInfoList.ToDictionary(shainInfo => shainInfo.Id);
            foreach (var shainInfo in shainInfoList)
            {
                // The indexer throws KeyNotFoundException when an employee has no sync row in the
                // chosen group; there is no skip path here.
                var jpStaffId = jpMasterSyncDict[shainInfo.Id].PairMasterId;
                BEJPStaff jpBefore;
                // One missing cached staff aborts the whole batch before any server call, unlike
                // BatchChangeCodeStaff, which skips such employees.
                if (jpStaffDict.TryGetValue(jpStaffId, out jpBefore) == false)
                {
                    var notExistResult = CreateNotExistResult();
                    return new BaseFramework.BusinessEntityResult<List<BEJPStaff>>() { ErrorCode = notExistResult.ErrorCode, ErrorMessage = notExistResult.ErrorMessage };
                }
                // Edits go to the Clone result, not the cached object; the cache is changed only
                // after the server accepts the batch, in UpdateDataCashStaffForModify.
                var copyEntity = (BEJPStaff) jpBefore.Clone();

                BusinessEntity.Shain.BEShainInformation payInfo;
                // The return value is ignored on purpose: payInfo stays null when this employee
                // has no entry in sourceShainInfoList.
                payEntityDict.TryGetValue(shainInfo.Id, out payInfo);

                // 各マスター単位で初期化可能な値を設定する（複数のマスターのうち、1つのマスターのみ初期化可能な値を入れる）
                JkIntegrationValueCopier_ToJk.CopyToStaff(masterTypeList, payInfo, shainInfo, null, copyEntity, constValue, false, outOfIntegrationFamilyUniqueIdList);
                // The list keeps the order of shainInfoList and holds one entry per employee.
                jpStaffList.Add(copyEntity);
            }

            // The list built above goes to the overload below, which does the server call and the
            // cache and sync updates.
            return BatchModifyStaff(masterTypeList, jpStaffList);
        }

        /// <summary>
        /// 人給社員を一括変更する。
        /// </summary>
        /// <param name="masterTypeList">人給の各種類の入力（nullを指定すると<see cref="JkAutoIntegrationDefine.StaffPayMasterTypes"/>全てが対象になる）</param>
        /// <param name="jpStaffList">人給の社員</param>
        /// <returns>想定される結果は以下の通り。
        /// ①バリデーションエラー（<see cref="TORMETO.BaseFramework.BusinessStatus.DataError"/>か<see cref="TORMETO.BaseFramework.BusinessStatus.OperationCancel"/>）なら、渡した値が<see cref="BaseFramework.BusinessResult.ErrorDetailAttribute.EntityData"/>に入る。
        /// ②不正な存在チェックなら、それに合ったエラーページ。
        /// ③その他エラーなら、<see cref="BaseFramework.BusinessStatus.Error"/>が返される。
        /// </returns>
        public BaseFramework.BusinessResult BatchModifyStaff(List<BusinessEntity.Master.JPIntegrationMasterType> masterTypeList, List<BEJPStaff> jpStaffList)
        {
            // A new proxy is created for each call; nothing from it is kept on the controller.
            var proxy = IntegrationHost.CreateStaffProxy();

            // CreateCondition limits the update to the item groups of masterTypeList; null sends
            // the All group.
            var result = proxy.BatchModify(jpStaffList, CreateCondition(masterTypeList));
            if (result.Status != BaseFramework.BusinessStatus.Success)
            {
                // On failure neither the cache nor the sync rows are touched, so the server
                // result, including its error details, reaches the caller unchanged.
                return result;
            }

            // 必要なキャッシュ情報を再取得
            UpdateDataCashStaffForModify(masterTypeList, result.Target);

            // 上記、上記より下が実行されたら、「JP_マスタ同期」を更新する
            UpdateLocalJPMasterSync((masterTypeList == null) ? BusinessEntity.Shain.BEShainInformation.StaffJPIntegrationMasterTypes.ToArray() : masterTypeList.ToArray(), jpStaffList);

            // UpdateLocalJPMasterSync takes its sync ids from jpStaffList, the list that was sent,
            // while the cache update above uses result.Target, the list the server returned.
            return result;
        }

        /// <summary>
        /// 一括処理でサーバーから返却された最新のエンティティ群で、データキャッシュの対象を更新する
        /// </summary>
        /// <param name="masterTypeList"></param>
        /// <param name="modifiedList"></param>
        private void UpdateDataCashStaffForModify(List<BusinessEntity.Master.JPIntegrationMasterType> masterTypeList, List<BEJPStaff> modifiedList)
        {
            // The dictionary is rebuilt inside the lock so it reflects the cache at the moment of
            // the update.
            DataCache.Staff.LockScope(() =>
            {
                var staffDict = DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);

                // 修正後のデータキャッシュ情報を取得
                foreach (var modified in modifiedList)
                {
                    // Throws KeyNotFoundException if the server returns an Id that is not in the
                    // cache.
                    var clientEntity = staffDict[modified.Id];
                    // CopyTo receives masterTypeList, so the cached entity is updated in place
                    // with the returned values; with a null list every part is taken.
                    modified.CopyTo(masterTypeList, clientEntity);
                }
            });
        }

        /// <summary>
        /// 人給社員を抹消
        /// </summary>
        /// <param name="pairMasterId">人給の社員</param>
        /// <returns>想定される結果は以下の通り。
        /// ①バリデーションエラー（<see cref="TORMETO.BaseFramework.BusinessStatus.DataError"/>か<see cref="TORMETO.BaseFramework.BusinessStatus.OperationCancel"/>）なら、渡した値が<see cref="BaseFramework.BusinessResult.ErrorDetailAttribute.EntityData"/>に入る。
        /// ②不正な存在チェックなら、それに合ったエラーページ。
        /// ③その他エラーなら、<see cref="BaseFramework.BusinessStatus.Error"/>が返される。
        /// </returns>
        public BaseFramework.BusinessResult EraseStaff(int pairMasterId)
        {
            // Lookup is by the pay-side Id in the cache only.
            var jkEntity = DataCache.Staff.FindEntity(pairMasterId);
            if (jkEntity == null)
            {
                // An Id that is not cached returns a fresh BusinessResult, with no server call and
                // no cache or sync change, so a repeated erase does not fail here.
                return new BaseFramework.BusinessResult();
            }

            var proxy = IntegrationHost.CreateStaffProxy();

            // The cached instance itself is sent, not a clone.
            var result = proxy.Erase(jkEntity);
            if (result.Status != BaseFramework.BusinessStatus.Success)
            {
                return result;
            }

            // 必要なキャッシュ情報を再取得
            DataCache.Staff.LockScope(() =>
            {
                // Removes by Id, not by reference.
                DataCache.Staff.TargetList.RemoveAll(target => target.Id == jkEntity.Id);
            });

            // 上記、上記より下が実行されたら、「JP_マスタ同期」を更新する
            DeleteLocalJPMasterSync(new List<int>() { jkEntity.Id });

            // DeleteLocalJPMasterSync above removes only the staff-type sync rows for this Id.
            return result;
        }

        /// <summary>
        /// 人給社員を一括抹消する
        /// </summary>
        /// <param name="pairMasterIdList">抹消したいデータの人給ID</param>
        /// <returns>処理結果</returns>
        public BaseFramework.BusinessResult BatchEraseStaff(List<int> pairMasterIdList)
        {
            // Ids not present in the cache are skipped without error; only the cached ones are
            // sent or removed.
            var staffDict = DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);

            // 存在したデータの人給IDを溜めとく
            var eraseIdHash = new HashSet<int>();

            // 抹消処理対象
            var targetList = new List<BEJPStaff>();
            // Example: for ids [3, 9] with only 3 cached, targetList gets staff 3, eraseIdHash
            // gets {3}, and 9 is ignored.
            foreach (var id in pairMasterIdList)
            {
                BEJPStaff entity = null;
                if (staffDict.TryGetValue(id, out entity))
                {
                    eraseIdHash.Add(entity.Id);
                    targetList.Add(entity);
                }
            }

            // The server call is made even when targetList is empty.
            var result = IntegrationHost.CreateStaffProxy().BatchErase(targetList);
            if (result.Status != BaseFramework.BusinessStatus.Success)
            {
                // On failure nothing is removed from the cache or the sync rows.
                return result;
            }

            // 必要なキャッシュ情報を再取得
            DataCache.Staff.LockScope(() =>
            {
                // The hash set gives constant-time membership checks while RemoveAll scans the
                // whole cache list.
                DataCache.Staff.TargetList.RemoveAll(target => eraseIdHash.Contains(target.Id));
            });

            // 上記、上記より下が実行されたら、「JP_マスタ同期」を更新する
            DeleteLocalJPMasterSync(eraseIdHash.ToList());

            // Sync rows are deleted only for Ids that were actually sent and erased.
            return result;
        }

        /// <summary>
        /// 人給社員コードを一括変更する。
        /// </summary>
        /// <param name="shainInfoList">人事の社員（移したい値は入っていないかもしれない）</param>
        /// <param name="payMasterSyncList">人給Entityの同期情報</param>
        /// <returns>想定される結果は以下の通り。
        /// ①バリデーションエラー（<see cref="BaseFramework.BusinessStatus.DataError"/>か<see cref="BaseFramework.BusinessStatus.OperationCancel"/>）なら、渡した値が<see cref="BaseFramework.BusinessResult.ErrorDetailAttribute.EntityData"/>に入る。
        /// ②不正な存在チェックなら、それに合ったエラーページ。
        /// ③その他エラーなら、<see cref="BaseFramework.BusinessStatus.Error"/>が返される。
        /// </returns>
        public BaseFramework.BusinessEntityResult<List<BEJPStaff>> BatchChangeCodeStaff(List<BusinessEntity.Shain.BEShainInformation> shainInfoList, List<BusinessEntity.Master.BEJPMasterSync> payMasterSyncList)
        {
            // Built before the server call; the same dictionary is reused after success to reach
            // the cached instances.
            var staffDict = DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);
            // Filtered to the Staff master type only, so each employee maps to exactly one row; a
            // duplicate MasterId makes ToDictionary throw.
            var jpMasterSyncDict = payMasterSyncList.Where(masterSync => masterSync.MasterType == BusinessEntity.Master.JPIntegrationMasterType.Staff).ToDictionary(masterSync => masterSync.MasterId); // 人事社員の同期だけ

            var jpStaffMasterIdHash = new HashSet<int>();
            var jpChangeCodeTargetList = new List<BEJPStaff>();
            foreach (var shainInfo in shainInfoList)
            {
                // Throws KeyNotFoundException when an employee has no Staff sync row.
                var jpStaffMasterId = jpMasterSyncDict[shainInfo.Id].PairMasterId;
                BEJPStaff jpBefore;
                // Employees whose pay-side staff is not cached are skipped, and no error is
                // reported for them.
                if (staffDict.TryGetValue(jpStaffMasterId, out jpBefore))
                {
                    // Only Code and the Basic sync id differ from the cached entity; everything
                    // else is taken from the Clone result.
                    var copyEntity = (BEJPStaff) jpBefore.Clone();
                    copyEntity.Code = shainInfo.Shain.Code;
                    // The new Basic sync id is the employee's Staff entry in
                    // ShainSyncIdDictionary, turned into a string; the indexer throws if that
                    // entry is absent.
                    copyEntity.JPMasterSyncId.JPMasterSyncId_Basic = shainInfo.ShainSyncIdDictionary[BusinessEntity.Master.JPIntegrationMasterType.Staff].ToString();

                    // 存在したデータの人給ID
                    jpStaffMasterIdHash.Add(jpBefore.Id);
                    // 変更対象
                    jpChangeCodeTargetList.Add(copyEntity);
                }
            }

            var proxy = IntegrationHost.CreateStaffProxy();

            // Only the entities built above are sent; skipped employees are not part of the call.
            var result = proxy.BatchChangeCode(jpChangeCodeTargetList);
            if (result.Status != BaseFramework.BusinessStatus.Success)
            {
                // On failure the cached entities keep their old code and sync id.
                return result;
            }

            // Keyed by Id, so the sync id that was sent can be found for each entity the server
            // returns.
            var changeCodeTargetDict = jpChangeCodeTargetList.ToDictionary(target => target.Id);

            // 必要なキャッシュ情報を再取得
            DataCache.Staff.LockScope(() =>
            {
                // Updates only the fields a code change touches: Code and UpdateTime come from the
                // server, and the Basic sync id comes from the sent copy.
                foreach (var staff in result.Target)
                {
                    // Throws KeyNotFoundException if the server returns an Id that was not in the
                    // cache when staffDict was built.
                    BEJPStaff jpBefore = staffDict[staff.Id];
                    jpBefore.Code = staff.Code;
                    jpBefore.JPMasterSyncId.JPMasterSyncId_Basic = changeCodeTargetDict[staff.Id].JPMasterSyncId.JPMasterSyncId_Basic;
                    jpBefore.UpdateTime = staff.UpdateTime;
                }
            });

            // 上記、上記より下が実行されたら、「JP_マスタ同期」を更新する
            UpdateLocalJPMasterSync(new[] { BusinessEntity.Master.JPIntegrationMasterType.Staff }, jpChangeCodeTargetList);

            // Only the Staff-type sync row is refreshed, using the ids from the sent list.
            return result;
        }

        /// <summary>
        /// 人給社員コードを変更する。
        /// </summary>
        /// <param name="pairMasterId">人給社員の人給ID</param>
        /// <param name="afterShainInfo">変更後の人事社員</param>
        /// <returns>想定される結果は以下の通り。
        /// ①バリデーションエラー（<see cref="BaseFramework.BusinessStatus.DataError"/>か<see cref="TORMETO.BaseFramework.BusinessStatus.OperationCancel"/>）なら、渡した値が<see cref="BaseFramework.BusinessResult.ErrorDetailAttribute.EntityData"/>に入る。
        /// ②不正な存在チェックなら、それに合ったエラーページ。
        /// ③その他エラーなら、<see cref="BaseFramework.BusinessStatus.Error"/>が返される。
        /// </returns>
        public BaseFramework.BusinessResult ChangeCodeStaff(int pairMasterId, BusinessEntity.Shain.BEShainInformation afterShainInfo)
        {
            // An uncached Id returns the not-exist error here, while EraseStaff returns an empty
            // result for the same case.
            var sourceEntity = DataCache.Staff.FindEntity(pairMasterId);
            if (sourceEntity == null)
            {
                var notExistResult = CreateNotExistResult();
                // Only the error code and message are copied from the not-exist result; the return
                // is typed as an entity result with no target.
                return new BaseFramework.BusinessEntityResult<BEJPStaff>() { ErrorCode = notExistResult.ErrorCode, ErrorMessage = notExistResult.ErrorMessage };
            }

            // Edits go to the Clone result; sourceEntity is changed only after the server
            // succeeds.
            var jkChangeCodeEntity = (BEJPStaff) sourceEntity.Clone();
            jkChangeCodeEntity.Code = afterShainInfo.Shain.Code;
            // Throws if afterShainInfo has no Staff entry in ShainSyncIdDictionary.
            jkChangeCodeEntity.JPMasterSyncId.JPMasterSyncId_Basic = afterShainInfo.ShainSyncIdDictionary[BusinessEntity.Master.JPIntegrationMasterType.Staff].ToString();


            var proxy = IntegrationHost.CreateStaffProxy();

            // Unlike BatchChangeCodeStaff, this sends a single entity.
            var result = proxy.ChangeCode(jkChangeCodeEntity);
            if (result.Status != BaseFramework.BusinessStatus.Success)
            {
                return result;
            }

            // 必要なキャッシュ情報を再取得
            DataCache.Staff.LockScope(() =>
            {
                // The cached instance is changed in place under the lock: Code and UpdateTime come
                // from the server result, and the sync id comes from the sent copy.
                sourceEntity.Code = result.Target.Code;
                sourceEntity.JPMasterSyncId.JPMasterSyncId_Basic = jkChangeCodeEntity.JPMasterSyncId.JPMasterSyncId_Basic;
                sourceEntity.UpdateTime = result.Target.UpdateTime;
            });

            // 上記、上記より下が実行されたら、「JP_マスタ同期」を更新する
            UpdateLocalJPMasterSync(new[] { BusinessEntity.Master.JPIntegrationMasterType.Staff }, new List<BEJPStaff>() { jkChangeCodeEntity });

            // The sync row is refreshed from jkChangeCodeEntity, the entity that was sent.
            return result;
        }

        /// <summary>
        ///  全人給社員の介護保険者IDと介護事業者番号を更新
        /// </summary>
        /// <returns></returns>
        public BaseFramework.BusinessResult BatchUpdateKaigoHokenSettei()
        {
            // The update runs on the server for all staff; no cache or sync row is refreshed
            // afterward, so cached staff may hold the old values.
            var proxy = IntegrationHost.CreateStaffProxy();

            return proxy.BatchUpdateKaigoHokenSettei();
        }

        /// <summary>
        /// 参照チェックを行う。
        /// </summary>
        /// <param name="pairMasterId">人給の社員</param>
        /// <returns>想定される結果は以下の通り。
        /// ①バリデーションエラー（<see cref="TORMETO.BaseFramework.BusinessStatus.DataError"/>か<see cref="TORMETO.BaseFramework.BusinessStatus.OperationCancel"/>）なら、渡した値が<see cref="BaseFramework.BusinessResult.ErrorDetailAttribute.EntityData"/>に入る。
        /// ②不正な存在チェックなら、それに合ったエラーページ。
        /// ③その他エラーなら、<see cref="BaseFramework.BusinessStatus.Error"/>が返される。
        /// </returns>
        public BaseFramework.BusinessEntityResult<BEReferredInfo> CheckReferredStaff(int pairMasterId)
        {
            // Passes the server's reference check result through as is; nothing local is read or
            // changed.
            var proxy = IntegrationHost.CreateStaffProxy();

            return proxy.CheckReferred(pairMasterId);
        }

        /// <summary>
        /// 人給の同期情報を取得
        /// </summary>
        /// <param name="pairMasterId">人給マスターID</param>
        /// <param name="masterType">取得したい同期種類</param>
        /// <returns></returns>
        public BusinessEntity.Master.BEJPMasterSync GetJPMasterSyncStaff(int pairMasterId, BusinessEntity.Master.JPIntegrationMasterType masterType)
        {
            // Reads only the cached sync rows; no server call is made.
            return DataCache.JPMasterSync.GetEntity(masterType, pairMasterId);
        }

        /// <summary>
        /// 人給社員用のModify条件を返す
        /// </summary>
        /// <param name="masterTypeList">人事の各種類の入力</param>
        /// <returns>人給社員用のModify条件</returns>
        private static BEJPStaffDataCondition CreateCondition(List<BusinessEntity.Master.JPIntegrationMasterType> masterTypeList)
        {
            // The condition carries only the item groups; the server uses them to decide which
            // parts of each entity to update.
            var condition = new BEJPStaffDataCondition();
            condition.TargetItemGroupList.AddRange(GetTargetItemGroupType(masterTypeList));
            return condition;
        }

        /// <summary>
        /// 人給マスタの人事情報と関連したグループ分けを返す
        /// </summary>
        /// <param name="masterTypeList">人事の各種類の入力</param>
        /// <returns>人給の社員のグループ</returns>
        private static List<StaffTargetItemGroupType> GetTargetItemGroupType(List<BusinessEntity.Master.JPIntegrationMasterType> masterTypeList)
        {
            // Null means every type, and maps to the single All group rather than an explicit list
            // of groups.
            if (masterTypeList == null)
            {
                return new List<StaffTargetItemGroupType> { StaffTargetItemGroupType.All };
            }

            // A set, so groups shared by several types are sent once; for example [Staff,
            // StaffAddress] gives Personal, ImageIndex and Address, with ImageIndex only once.
            var groupHashSet = new HashSet<StaffTargetItemGroupType>();
            masterTypeList.ForEach(masterType =>
            {
                // Types with no case here add nothing, so an empty or unmatched list gives an
                // empty group list.
                switch (masterType)
                {
                    case BusinessEntity.Master.JPIntegrationMasterType.Staff:
                    // Face-image updates share the Personal and ImageIndex groups with the base
                    // Staff type.
                    case BusinessEntity.Master.JPIntegrationMasterType.FaceImage:
                        groupHashSet.Add(StaffTargetItemGroupType.Personal);
                        groupHashSet.Add(StaffTargetItemGroupType.ImageIndex);
                        break;
                    case BusinessEntity.Master.JPIntegrationMasterType.StaffWork:
                        groupHashSet.Add(StaffTargetItemGroupType.Work);
                        groupHashSet.Add(StaffTargetItemGroupType.Layoff);
                        break;
                    case BusinessEntity.Master.JPIntegrationMasterType.StaffBelong:
                        groupHashSet.Add(StaffTargetItemGroupType.Change);
                        break;
                    case BusinessEntity.Master.JPIntegrationMasterType.MapImage:
                    // The address and map-image types both add Address and ImageIndex.
                    case BusinessEntity.Master.JPIntegrationMasterType.StaffAddress:
                        groupHashSet.Add(StaffTargetItemGroupType.Address);
                        groupHashSet.Add(StaffTargetItemGroupType.ImageIndex);
                        break;
                    case BusinessEntity.Master.JPIntegrationMasterType.StaffPay:
                        groupHashSet.Add(StaffTargetItemGroupType.Pay);
                        break;
                    case BusinessEntity.Master.JPIntegrationMasterType.StaffShaho:
                        groupHashSet.Add(StaffTargetItemGroupType.Shaho);
                        break;
                    case BusinessEntity.Master.JPIntegrationMasterType.StaffFamily:
                        groupHashSet.Add(StaffTargetItemGroupType.Family);
                        break;
                    default : break;
                }
            });
            return groupHashSet.ToList();
        }

        /// <summary>
        /// 指定した人事の社員がコードと名称で一致しているかをチェック
        /// </summary>
        /// <param name="payEntity">人事の社員</param>
        /// <param name="pairMasterId">紐付いた人給の社員ID</param>
        /// <returns>true一致する / false一致しない</returns>
        public bool CheckCodeAndNameStaff(BusinessEntity.Shain.BEShainInformation payEntity, int pairMasterId)
        {
            // Unlike the other lookups in this file, a missing cached staff throws instead of
            // returning a result.
            BEJPStaff jkEntity = DataCache.Staff.FindEntity(pairMasterId);
            if (jkEntity == null)
            {
                throw new BaseFramework.TormetoException("指定されたIDを持つ人事の社員が見つかりませんでした。");
            }
            // Code is compared with object.Equals, so two null codes count as equal; Sei is
            // checked against LastName and Mei against FirstName, and all three must match.
            return object.Equals(payEntity.Shain.Code, jkEntity.Code) && payEntity.Shain.Sei == jkEntity.Personal.LastName && payEntity.Shain.Mei == jkEntity.Personal.FirstName;
        }

        /// <summary>
        /// 紐付く値なら合致する人給の社員のディクショナリを返す
        /// </summary>
        /// <param name="payEntityList">人事の同期したい社員リスト</param>
        /// <param name="pairMasterIdList">同期で接続する人給社員のIDリスト（任意）</param>
        /// <returns></returns>
        public Dictionary<int, int> CheckCodeStaff(List<BusinessEntity.Shain.BEShainInformation> payEntityList, List<int> pairMasterIdList)
        {
            // Maps the employee Id to the matched pay-side staff Id; employees with no match are
            // left out.
            var dictionary = new Dictionary<int, int>();

            // A null or empty Id list means the whole cache is searched; otherwise only the listed
            // Ids are searched. The result is keyed by Code, so two searched staff with the same
            // code make ToDictionary throw.
            var jkDictionary = (
                (pairMasterIdList == null || pairMasterIdList.Count == 0) ?
                DataCache.Staff.TargetList :
                DataCache.Staff.TargetList.Where(staff => pairMasterIdList.Contains(staff.Id))
            ).ToDictionary(staff => staff.Code);
            foreach (var payEntity in payEntityList)
            {
                BEJPStaff jkEntity = null;
                // Matching is by code alone, with no check on the name.
                if (jkDictionary.TryGetValue(payEntity.Shain.Code, out jkEntity))
                {
                    // Add throws if payEntityList holds the same employee Id twice.
                    dictionary.Add(payEntity.Id, jkEntity.Id);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// 人事の社員の同期状態を確認して、「何を更新するか」を返す
        /// </summary>
        /// <param name="masterTypeList">人事の各種類の入力</param>
        /// <param name="payMasterSyncList">人給Entityの同期情報</param>
        /// <param name="jkMasterSyncList">人事Entityの同期情報</param>
        /// <param name="shainInfoList">人事の社員</param>
        /// <param name="shainReserveList">人事の社員の予約情報</param>
        /// <param name="masterInfo">人給の会社情報</param>
        /// <returns>同期情報を検査して「何を更新するか」</returns>
        public StaffSyncInfoCreator CreateSyncInfoCreatorStaff(List<BusinessEntity.Master.JPIntegrationMasterType> masterTypeList, List<BusinessEntity.Master.BEJPMasterSync> payMasterSyncList, List<BusinessEntity.Master.BEJPMasterSync> jkMasterSyncList, List<BusinessEntity.Shain.BEShainInformation> shainInfoList, List<BusinessEntity.Shain.BEShainReserve> shainReserveList, BusinessEntity.Master.BEMasterInformation masterInfo)
        {
            // Same as the overload below, with the cached staff list passed as the pay-side staff.
            return CreateSyncInfoCreatorStaff(masterTypeList, payMasterSyncList, jkMasterSyncList, shainInfoList, shainReserveList, masterInfo, DataCache.Staff.TargetList);
        }

        /// <summary>
        /// 人事の社員の同期状態を確認して、「何を更新するか」を返す
        /// </summary>
        /// <param name="masterTypeList">人事の各種類の入力</param>
        /// <param name="payMasterSyncList">人給Entityの同期情報</param>
        /// <param name="jkMasterSyncList">人事Entityの同期情報</param>
        /// <param name="shainInfoList">人事の社員</param>
        /// <param name="shainReserveList">人事の社員の予約情報</param>
        /// <param name="masterInfo">人給の会社情報</param>
        /// <param name="jpStaffList">人給の社員</param>
        /// <returns>同期情報を検査して「何を更新するか」</returns>
        public StaffSyncInfoCreator CreateSyncInfoCreatorStaff(List<BusinessEntity.Master.JPIntegrationMasterType> masterTypeList, List<BusinessEntity.Master.BEJPMasterSync> payMasterSyncList, List<BusinessEntity.Master.BEJPMasterSync> jkMasterSyncList, List<BusinessEntity.Shain.BEShainInformation> shainInfoList, List<BusinessEntity.Shain.BEShainReserve> shainReserveList, BusinessEntity.Master.BEMasterInformation masterInfo, List<BEJPStaff> jpStaffList)
        {
            // A null list falls back to the cached sync rows; the creator also receives DataCache
            // itself.
            var masterSyncList = (jkMasterSyncList == null) ? DataCache.JPMasterSync.TargetList : jkMasterSyncList;
            return new StaffSyncInfoCreator(masterTypeList, payMasterSyncList, masterSyncList, shainInfoList, shainReserveList, masterInfo, jpStaffList, DataCache);
        }

        /// <summary>
        /// ローカルマスタ同期を人給から読み取って挿入する（予定）
        /// </summary>
        /// <param name="staffList">人給の社員</param>
        private void InsertLocalJPMasterSync(List<BEJPStaff> staffList)
        {
            // Rows are appended under the sync-cache lock; no check is made for existing rows.
            DataCache.JPMasterSync.LockScope(() =>
            {
                foreach (var staffEntity in staffList)
                {
                    // Entities with an Id below 1 get no sync rows.
                    if (staffEntity.Id >= 1)
                    {
                        foreach (var masterType in BusinessEntity.Shain.BEShainInformation.StaffJPIntegrationMasterTypes)
                        {
                            // Adds one row for each staff master type, keyed by the staff Id, with
                            // the sync id string of that type converted by ConvertToGuid.
                            DataCache.JPMasterSync.TargetList.Add(new BusinessEntity.Master.BEJPMasterSync()
                            {
                                MasterType = masterType,
                                MasterId = staffEntity.Id,
                                SyncId = ConvertToGuid(staffEntity.JPMasterSyncId.GetSyncId(masterType)),
                            });
                        }
                    }
                }
            });
        }

        /// <summary>
        /// ローカルマスタ同期を人給から読み取って更新する
        /// </summary>
        /// <param name="masterTypes">人事の各種類</param>
        /// <param name="staffList">人給の社員</param>
        private void UpdateLocalJPMasterSync(BusinessEntity.Master.JPIntegrationMasterType[] masterTypes, List<BEJPStaff> staffList)
        {
            // Rows are updated in place; nothing is added or removed.
            DataCache.JPMasterSync.LockScope(() =>
            {
                staffList.ForEach(staff =>
                {
                    // Collects every sync row of this staff Id first; each requested type is then
                    // searched only within those rows.
                    var masterSyncList = DataCache.JPMasterSync.TargetList.FindAll(masterSync => masterSync.MasterId == staff.Id);
                    foreach (var masterType in masterTypes)
                    {
                        var jkMasterSync = masterSyncList.Find(masterSync => masterSync.MasterType == masterType);
                        if (jkMasterSync == null)
                        {
                            // A requested type with no row stops the update with an exception; the
                            // server change and the cache update made before this call are not
                            // undone here.
                            throw new TORMETO.BaseFramework.TormetoException(string.Format("必要な人給マスター同期が{0}で存在しません。", JkAutoIntegrationDefine.JkAppName));
                        }
                        
                        // The new SyncId is the staff entity's sync id string for that type,
                        // converted by ConvertToGuid.
                        jkMasterSync.SyncId = ConvertToGuid(staff.JPMasterSyncId.GetSyncId(masterType));
                    }
                });
            });
        }

        /// <summary>
        /// ローカルマスタ同期の人給社員を抹消する
        /// </summary>
        /// <param name="staffIdList">ローカルマスタ同期の人給社員リスト</param>
        private void DeleteLocalJPMasterSync(List<int> staffIdList)
        {
            DataCache.JPMasterSync.LockScope(() =>
            {
                // Removes only staff-type rows for the given Ids; rows of other master types with
                // the same MasterId stay.
                DataCache.JPMasterSync.TargetList.RemoveAll(masterSync => staffIdList.Contains(masterSync.MasterId) && BusinessEntity.Shain.BEShainInformation.StaffJPIntegrationMasterTypes.Contains(masterSync.MasterType));
            });
        }

        /// <summary>
        /// 入社者1人の一括入社に必要な値を持っているかを検査する
        /// </summary>
        /// <param name="shainInfo">人事の社員</param>
        /// <param name="copyInfo">変更用人給マスタ作成情報</param>
        /// <returns>追加直前検証の結果</returns>
        public BaseFramework.BusinessResult ValidateReferenceToStaffForCreate(BusinessEntity.Shain.BEShainInformation shainInfo, BECopyToStaffInformation copyInfo)
        {
            // The check covers ActiveMasterTypeList, not a list chosen by the caller.
            var masterTypeList = ActiveMasterTypeList;
            var shainInfoList = new List<BusinessEntity.Shain.BEShainInformation>() { shainInfo };
            // The single employee is wrapped in a list; the call runs in Wareki calendar mode with
            // syncData false, and the other optional inputs are null.
            return ValidateReferenceToStaff(masterTypeList, null, shainInfoList, null, copyInfo, null, null, BaseFramework.KoyomiMode.Wareki, false);
        }

        /// <summary>
        /// 入社者1人の一括入社を作成する
        /// </summary>
        /// <param name="shainInfoList">人事の社員</param>
        /// <param name="copyInfo">変更用人給マスタ作成情報</param>
        /// <returns>一括入社結果</returns>
        public BaseFramework.BusinessResult CreateReferenceToStaffForCreate(List<BusinessEntity.Shain.BEShainInformation> shainInfoList, BECopyToStaffInformation copyInfo)
        {
            var masterTypeList = ActiveMasterTypeList;
            var prepareResult = PrepareCreateReferenceToStaffForCreate(masterTypeList, shainInfoList);
            // Only DataError stops the create; any other status from the preparation step lets it
            // continue.
            if (prepareResult.Status == BaseFramework.BusinessStatus.DataError)
            {
                return prepareResult;
            }

            // There is no validation step here; CheckConstraintsStaffForCreate below validates
            // first.
            return CreateReferenceToStaff(masterTypeList, shainInfoList, copyInfo);
        }

        /// <summary>
        /// 一括入社を作成する準備
        /// </summary>
        /// <param name="shainInfo">人事の社員</param>
        /// <param name="copyInfo">変更用人給マスタ作成情報</param>
        /// <returns>一括入社結果</returns>
        public BaseFramework.BusinessResult CheckConstraintsStaffForCreate(BusinessEntity.Shain.BEShainInformation shainInfo, BECopyToStaffInformation copyInfo)
        {
            var masterTypeList = ActiveMasterTypeList;
            var shainInfoList = new List<BusinessEntity.Shain.BEShainInformation>() { shainInfo };

            // Same validation as ValidateReferenceToStaffForCreate: Wareki calendar mode, syncData
            // false.
            var result = ValidateReferenceToStaff(masterTypeList, null, shainInfoList, null, copyInfo, null, null, BaseFramework.KoyomiMode.Wareki, false);
            // As in the later stages, only DataError stops the flow; other statuses fall through
            // to the next step.
            if (result.Status == BaseFramework.BusinessStatus.DataError)
            {
                return result;
            }

            // Preparation runs only after validation has passed.
            var prepareResult = PrepareCreateReferenceToStaffForCreate(masterTypeList, shainInfoList);
            if (prepareResult.Status == BaseFramework.BusinessStatus.DataError)
            {
                return prepareResult;
            }

            // Validation, then preparation, then create; each stage stops the flow only on
            // DataError.
            return CreateReferenceToStaff(masterTypeList, shainInfoList, copyInfo);
        }

        /// <summary>
        /// 一括入社を作成する準備（編集ウィンドウの構築を早める用）
        /// </summary>
        /// <param name="shainInfoList">人事の社員</param>
        /// <param name="payMasterSyncList">人給Entityの同期情報</param>
        /// <param name="masterInfo">人給マスタ（会社系）</param>
        /// <param name="validateSynbolFunctionCode">追加に使うFunction Code値（任意）</param>
        /// <returns>一括入社結果</returns>
        public BaseFramework.BusinessResult CheckConstraintsStaffForCreate(List<BusinessEntity.Shain.BEShainInformation> shainInfoList, List<BusinessEntity.Master.BEJPMasterSync> payMasterSyncList, BusinessEntity.Master.BEMasterInformation masterInfo, string validateSynbolFunctionCode=null)
        {
            // Always runs the core with syncData false, so the preparation step is included.
            return CheckConstraintsStaffForCreateCore(shainInfoList, payMasterSyncList, masterInfo, false, validateSynbolFunctionCode);
        }

        private BaseFramework.BusinessResult CheckConstraintsStaffForCreateCore(List<BusinessEntity.Shain.BEShainInformation> shainInfoList, List<BusinessEntity.Master.BEJPMasterSync> payMasterSyncList, BusinessEntity.Master.BEMasterInformation masterInfo, bool syncData, string validateSynbolFunctionCode = null)
        {
            var masterTypeList = ActiveMasterTypeList;
            // Built with the last flag true, while BatchModifyStaff builds the same object with
            // false.
            var copyInfo = CreateCopyToSaffInformation(masterTypeList, payMasterSyncList, masterInfo, true);

            // Uses the default KoyomiMode, unlike the single-employee overloads, which pass
            // Wareki; syncData and the function code are passed through.
            var result = ValidateReferenceToStaff(masterTypeList, null, shainInfoList, null, copyInfo, null, null, default(TORMETO.BaseFramework.KoyomiMode), syncData, validateSynbolFunctionCode);
            if (result.Status == BaseFramework.BusinessStatus.DataError)
            {
                return result;
            }

            // With syncData true the preparation step is skipped, and the flow goes straight from
            // validation to create.
            if (syncData == false)
            {
                var prepareResult = PrepareCreateReferenceToStaffForCreate(masterTypeList, shainInfoList);
                if (prepareResult.Status == BaseFramework.BusinessStatus.DataError)
                {
                    return prepareResult;
                }
            }

            // The copyInfo built above is reused for the create, so validation and create see the
            // same settings.
            return CreateReferenceToStaff(masterTypeList, shainInfoList, copyInfo);
        }
    }
}
