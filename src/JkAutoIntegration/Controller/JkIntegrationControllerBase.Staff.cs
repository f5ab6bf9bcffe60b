/*
 * Carries the staff side of the integration: each method gets a staff proxy from IntegrationHost
 * and calls it. On a non-Success status it returns the proxy's result unchanged and leaves the
 * cache alone; otherwise it folds the returned data into the shared DataCache.Staff store, mostly
 * inside its LockScope. The store keeps cached staff (TargetList), image hashes (ImageHashList)
 * and lock records (LockEntityList), and most writes replace staff by Id. Hashes fetched by
 * FindStaffImageHash stay apart from staff until SetImageHashToStaff copies them onto each staff's
 * ImageList. Locks recorded by the lock methods are what UnlockStaff releases, and create and
 * modify also write local master-sync records after the remote call succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
    public abstract partial class JkIntegrationControllerBase : IDisposable
    {
        // FindStaff - s
        /// <summary>
        /// コードから社員情報を取得。
        /// </summary>
        /// <param name="codeList">社員コードのリスト。</param>
        /// <param name="masterTypeList">使用するマスタのリスト。</param>
        /// <returns></returns>
        public BusinessEntityResult<List<BEJPStaff>> FindStaff(List<string> codeList, List<JPIntegrationMasterType> masterTypeList)
        {
            //条件作成
            var condition = new BEJPStaffCondition();
            // CreateCondition turns the master types into the data condition, and the code list
            // narrows the query to those staff codes.
            condition.JPStaffDataCondition = CreateCondition(masterTypeList);
            condition.CodeList = codeList;

            //データ取得
            var proxy = IntegrationHost.CreateStaffProxy();
            var result = proxy.Find(condition);
            // On failure the proxy's own result is returned and the cache is not touched.
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            //受け取った社員情報で上書きしつつ保持用に格納
            var idList = result.Target.Select(target => target.Id);
            // Remove-then-add keeps one cached entry per Id: with Ids 1 and 2 cached and 2 and 3
            // returned, the cache ends as 1, the new 2 and 3, instead of holding two entries for
            // Id 2.
            DataCache.Staff.LockScope(()
                =>
                {
                    DataCache.Staff.TargetList.RemoveAll(staff => idList.Contains(staff.Id));
                    DataCache.Staff.TargetList.AddRange(result.Target);
                });

            return result;
        }
        // FindStaff - e

        // FindStaffImage - s
        /// <summary>
        /// 保持している社員情報のID（JkStaffId）を元に社員画像情報を取得。
        /// 取得したデータは保持している社員情報に格納。
        /// </summary>
        /// <param name="imageTargetDict"></param>
        /// <remarks>
        /// JKの内蔵機能ID情報と取得先社員IDリストのDictinary。
        /// List内に指定した社員IDの社員画像情報を取得する。
        /// </remarks>
        /// <returns></returns>
        public BusinessEntityResult<List<BEJPStaffImage>> FindStaffImage(Dictionary<JPIntegrationMasterType, List<int>> imageTargetDict)
        {
            // 取得するビルトインタイプをキーにし、取得先のJPStaffIdをValueに設定する
            var findImageBuiltinTypeFlagAndStaffIdDict = new Dictionary<BuiltinTypeFlags, List<int>>();
            // Both keys are seeded with empty lists so the proxy always receives a Face and a Map
            // entry, even when the caller asked for only one type.
            findImageBuiltinTypeFlagAndStaffIdDict.Add(BuiltinTypeFlags.Face, new List<int>());
            findImageBuiltinTypeFlagAndStaffIdDict.Add(BuiltinTypeFlags.Map, new List<int>());

            // 取得先staffIdを取得する
            if (imageTargetDict.ContainsKey(JPIntegrationMasterType.FaceImage))
            {
                // The caller's list object itself is stored in the dictionary.
                findImageBuiltinTypeFlagAndStaffIdDict[BuiltinTypeFlags.Face] = imageTargetDict[JPIntegrationMasterType.FaceImage];
            }
            if (imageTargetDict.ContainsKey(JPIntegrationMasterType.MapImage))
            {
                findImageBuiltinTypeFlagAndStaffIdDict[BuiltinTypeFlags.Map] = imageTargetDict[JPIntegrationMasterType.MapImage];
            }

            // Union of the requested Ids over both types without duplicates; Face [1, 2] and Map
            // [2, 3] give 1, 2, 3.
            var jpStaffIdList = findImageBuiltinTypeFlagAndStaffIdDict.Values.SelectMany(value => value).Distinct();

            // Only staff already present in TargetList are passed on, so a requested Id whose
            // staff was never cached by FindStaff or a lock method gets no image.
            var fetchedStaffList = DataCache.Staff.TargetList.Where(staff => jpStaffIdList.Contains(staff.Id));

            // Staffデータから社員画像を取得
            var imageProxy = IntegrationHost.CreateStaffProxy();
            // The proxy gets both the per-type Id lists and the cached staff entities to read the
            // images from.
            var result = imageProxy.FindImage(findImageBuiltinTypeFlagAndStaffIdDict, fetchedStaffList);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 取得した社員IDと画像情報データを保持領域に格納
            DataCache.Staff.LockScope(() =>
                {
                    // Keyed by Id; ToDictionary throws on a repeated key, so this relies on the
                    // cache holding each Id once, which the replace-by-Id writes elsewhere
                    // maintain.
                    var jkStaffDic = DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);
                    foreach (var image in result.Target)
                    {
                        BEJPStaff jkStaff;
                        // Images whose StaffId has no cached staff are skipped silently.
                        if (jkStaffDic.TryGetValue(image.StaffId, out jkStaff))
                        {
                            // A staff with no image list yet gets an empty one, so the
                            // remove-and-add below works on staff that had no images before.
                            if (jkStaff.ImageList == null)
                            {
                                jkStaff.ImageList = new List<BEJPStaffImage>();
                            }

                            // see. FindStaffImageHash
                            jkStaff.ImageList.RemoveAll(item => item.BuiltinType == image.BuiltinType);
                            jkStaff.ImageList.Add(image);
                        }
                    }
                });

            return result;
        }
        // FindStaffImage - e

        // FindStaffImageHash - s
        /// <summary>
        /// 社員画像ハッシュ情報を取得し、保持クラスの社員画像ハッシュ一覧に格納する。
        /// </summary>
        /// <remarks>
        /// 取得後、SetImageHashToStaffを呼び出すことで社員保持クラスに紐づけることが可能。
        /// </remarks>
        /// <param name="masterTypeList"></param>
        /// <returns></returns>
        public BusinessResult FindStaffImageHash(List<JPIntegrationMasterType> masterTypeList)
        {
            // Only the FaceImage and MapImage master types matter here; other entries in the list
            // are ignored.
            var containsFace = masterTypeList.Contains(JPIntegrationMasterType.FaceImage);
            var containsMap = masterTypeList.Contains(JPIntegrationMasterType.MapImage);
            // ビルトインタイプ情報がない場合は処理しない
            if (!containsFace && !containsMap)
            {
                // With neither type requested, a fresh BusinessResult is returned with no proxy
                // call and no cache change.
                return new BusinessResult();
            }
            // Both types give All, only FaceImage gives Face, and only MapImage gives Map.
            var builtinTypeFlags = (containsFace && containsMap) ? BuiltinTypeFlags.All : containsFace ? BuiltinTypeFlags.Face : BuiltinTypeFlags.Map;

            // データ取得
            var proxy = IntegrationHost.CreateStaffProxy();
            // This overload has no staff filter, so hashes for the chosen types come back for all
            // staff the proxy returns.
            var result = proxy.FindImageHash(builtinTypeFlags);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 受け取った社員画像情報を保存領域に格納
            DataCache.Staff.LockScope(()
                =>
                {
                    // Cached hashes of the requested types are dropped before the new ones are
                    // added, so the list holds only the latest set for those types. The cast
                    // treats each item's BuiltinType as a BuiltinTypeFlags value; with Face only,
                    // cached Map hashes survive.
                    DataCache.Staff.ImageHashList.RemoveAll(item => builtinTypeFlags.HasFlag((BuiltinTypeFlags)item.BuiltinType));
                    DataCache.Staff.ImageHashList.AddRange(result.Target);
                });

            return result;
        }

        /// <summary>
        /// 連携対象の社員IDを指定し、ハッシュ値を含む社員画像情報を取得。
        /// </summary>
        /// <param name="masterTypeList">使用するマスタのリスト。</param>
        /// <param name="staffId">配置連携での社員ID。</param>
        /// <returns></returns>
        public BusinessResult FindStaffImageHash(List<JPIntegrationMasterType> masterTypeList, int staffId)
            => FindStaffImageHash(masterTypeList, new List<int>() { staffId });

        /// <summary>
        /// 連携対象の社員IDをリストで指定し、ハッシュ値を含む社員画像情報を取得。
        /// </summary>
        /// <param name="masterTypeList">詳しくは<see cref="FindStaffImageHash(List{JPIntegrationMasterType})"/>。</param>
        /// <param name="staffIdList">配置連携での社員IDのリスト。</param>
        /// <returns></returns>
        public BusinessResult FindStaffImageHash(List<JPIntegrationMasterType> masterTypeList, List<int> staffIdList)
        {
            // Same type selection as the overload without staff Ids.
            var containsFace = masterTypeList.Contains(JPIntegrationMasterType.FaceImage);
            var containsMap = masterTypeList.Contains(JPIntegrationMasterType.MapImage);
            // ビルトインタイプ情報がない場合は処理しない
            if (!containsFace && !containsMap)
            {
                return new BusinessResult();
            }
            // Same mapping: both types give All, otherwise Face or Map.
            var builtinTypeFlags = (containsFace && containsMap) ? BuiltinTypeFlags.All : containsFace ? BuiltinTypeFlags.Face : BuiltinTypeFlags.Map;

            // データ取得
            var condition = new BEJPStaffImageHashCondition();
            condition.BuiltinTypeFlags = builtinTypeFlags;
            // The condition carries both the type flags and the staff Ids, so only those staff are
            // queried.
            condition.StaffIdList = staffIdList;

            var proxy = IntegrationHost.CreateStaffProxy();
            var result = proxy.FindImageHash(condition);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // 受け取った社員画像情報を保存領域に格納
            DataCache.Staff.LockScope(() =>
            {
                // Unlike the unfiltered overload, only hashes that match both a requested type and
                // a requested staff are removed: with Face and staff [5], staff 5's Face hash
                // goes, and other staff's hashes and staff 5's Map hash stay.
                DataCache.Staff.ImageHashList.RemoveAll(item => builtinTypeFlags.HasFlag((BuiltinTypeFlags)item.BuiltinType) && staffIdList.Contains(item.StaffId));
                DataCache.Staff.ImageHashList.AddRange(result.Target);
            });

            return result;
        }
        /// <summary>
        /// 社員保持クラスに保持している社員情報に対し、社員ハッシュ情報（社員画像情報）を上書き。
        /// </summary>
        public void SetImageHashToStaff()
        {
            // Copies every cached hash onto the cached staff with the same Id. A hash for a staff
            // that is not cached is skipped, and ToDictionary needs unique Ids in TargetList.
            var jkStaffDic = DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);
            // One variable declared outside the lambda serves as the out target for each hash in
            // turn.
            BEJPStaff targetStaff = null;
            DataCache.Staff.ImageHashList.ForEach(image =>
            {
                if (jkStaffDic.TryGetValue(image.StaffId, out targetStaff))
                {
                    // Staff without an image list get an empty one before the same-type
                    // replacement.
                    if (targetStaff.ImageList == null)
                    {
                        targetStaff.ImageList = new List<BEJPStaffImage>();
                    }
                    // Same one-image-per-BuiltinType rule as in FindStaffImage.
                    targetStaff.ImageList.RemoveAll(target => target.BuiltinType == image.BuiltinType);
                    targetStaff.ImageList.Add(image);
                }
            });
        }
        /// <summary>
        /// Applies the cached hashes to one given staff object, which need not be in the cache; it
        /// matches by Id and does not create ImageList, so the caller must pass a staff whose
        /// ImageList is non-null.
        /// </summary>
        public void SetImageHashToStaff(BEJPStaff staff)
        {
            DataCache.Staff.ImageHashList.ForEach(image =>
            {
                if (staff.Id == image.StaffId)
                {
                    staff.ImageList.RemoveAll(target => target.BuiltinType == image.BuiltinType);
                    staff.ImageList.Add(image);
                }
            });
        }
        // FindStaffImageHash - e

        // FindStaffCodeList - s
        /// <summary>
        /// 社員情報の社員コードを全件取得。
        /// </summary>
        /// <returns></returns>
        public BusinessResult<List<string>> FindStaffCodeList()
        {
            // A separate result is built because the proxy returns staff entities while callers
            // receive only their codes.
            var result = new BusinessResult<List<string>>();

            // すべての社員コードを取得
            var proxy = IntegrationHost.CreateStaffProxy();
            // A null condition is passed, unlike FindStaff, and the staff fetched here are not
            // written to the cache.
            var staffListResult = proxy.Find(null);
            if (staffListResult.Status != BusinessStatus.Success)
            {
                // The proxy's error code and message are carried over into the code-list result.
                result.SetErrorInfo(staffListResult.ErrorCode, staffListResult.ErrorMessage);
                return result;
            }

            // コードリストを作成
            result.BusinessValue = staffListResult.Target.Select(target => target.Code).ToList();

            return result;
        }
        // FindStaffCodeList - e

        // LockStaff - s
        /// <summary>
        /// 指定した社員のロック処理を行う。
        /// </summary>
        /// <param name="pairMasterId">ロックを取る社員のPairMasterID。</param>
        /// <param name="masterTypeList">連携を行うマスタのリスト。</param>
        /// <returns></returns>
        public BusinessResult LockStaff(int pairMasterId, List<JPIntegrationMasterType> masterTypeList)
            => BatchLockStaff(new List<int>() { pairMasterId }, masterTypeList);

        /// <summary>
        /// 指定した複数社員のロック処理を行う。
        /// </summary>
        /// <param name="pairMasterIdList">ロックを取る社員のPairMasterIDのリスト。</param>
        /// <param name="masterTypeList">連携を行うマスタのリスト。</param>
        /// <returns></returns>
        public BusinessResult BatchLockStaff(List<int> pairMasterIdList, List<JPIntegrationMasterType> masterTypeList)
        {
            // ロック対象PairMasterIDのリストを元にJPStaffBEのリストを作成
            var paramList = pairMasterIdList.ConvertAll(pairMasterId => new BEJPStaff() { Id = pairMasterId });

            // The request entities carry only Id, and the condition from the master types decides
            // what data comes back with the lock.
            var condition = CreateCondition(masterTypeList);

            var proxy = IntegrationHost.CreateStaffProxy();
            var result = proxy.Lock(paramList, condition);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // A HashSet of returned Ids gives constant-time lookups in the RemoveAll below.
            var lockIdHash = new HashSet<int>(result.Target.JPStaffList.Select(staff => staff.Id));

            // Lock records are stored for later UnlockStaff calls, and cached staff with the
            // locked Ids are replaced by the versions returned with the lock.
            DataCache.Staff.LockScope(() =>
            {
                // ロック情報を追加
                DataCache.Staff.LockEntityList.AddRange(result.Target.BELockList);

                // 保持している社員リストから、ロックを取った社員を削除
                DataCache.Staff.TargetList.RemoveAll(target => lockIdHash.Contains(target.Id));

                // 保持している社員リストに、ロックを取った社員情報を追加
                DataCache.Staff.TargetList.AddRange(result.Target.JPStaffList);
            });

            // The refresh uses the staff master types from BEShainInformation, not masterTypeList,
            // limited to the Ids that were locked.
            var refreshResult = RefreshJPMasterSync(BEShainInformation.StaffJPIntegrationMasterTypes.ToList(), pairMasterIdList);
            if (refreshResult.Status != BusinessStatus.Success)
            {
                // On refresh failure every recorded lock is released, including locks from earlier
                // calls, not only this batch. The unlock result is discarded, the refresh error is
                // returned, and the staff added above stay cached.
                UnlockStaff();
                return refreshResult;
            }

            return result;
        }

        /// <summary>
        /// 指定した複数社員のロック処理を行う。
        /// 取得したロック情報は保持クラスへの登録のみ行い、社員情報は保持しない。
        /// </summary>
        /// <param name="pairMasterIdList">ロックを取る社員のPairMasterIDのリスト。</param>
        /// <param name="masterTypeList">連携を行うマスタのリスト。</param>
        /// <returns></returns>
        public BusinessResult BatchLockStaffWithoutEntity(List<int> pairMasterIdList, List<JPIntegrationMasterType> masterTypeList)
        {
            // ロック対象PairMasterIDのリストを元にJPStaffBEのリストを作成
            var paramList = pairMasterIdList.ConvertAll(pairMasterId => new BEJPStaff() { Id = pairMasterId });

            // ロック用のデータ取得条件を作成
            // 存在チェックは行わない
            var condition = CreateCondition(masterTypeList);
            // Existence checking is turned off for this lock.
            condition.IsCheckExist = false;

            // 社員ロック処理を行う
            var proxy = IntegrationHost.CreateStaffProxy();
            var result = proxy.Lock(paramList, condition);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            // Only lock records are stored and TargetList is not changed, so IsLockedStaff still
            // returns false for a staff locked here that was never cached.
            DataCache.Staff.LockScope(() =>
            {
                // ロック情報を追加
                DataCache.Staff.LockEntityList.AddRange(result.Target.BELockList);
            });

            return result;
        }

        /// <summary>
        /// 全社員のロック処理を行う。
        /// </summary>
        /// <returns></returns>
        public BusinessResult LockAllStaff()
        {
            var proxy = IntegrationHost.CreateStaffProxy();
            // No condition is sent and the first argument is false; only the returned lock record
            // is used.
            var result = proxy.LockAll(false, null);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            DataCache.Staff.LockScope(()
                =>
                {
                    // A single lock record covers the whole lock-all, so one later UnlockStaff
                    // releases it.
                    DataCache.Staff.LockEntityList.Add(result.Target.BELock);
                });

            return result;
        }

        /// <summary>
        /// 連携で使用するマスタを指定し、全社員のロック処理を行う。
        /// </summary>
        /// <param name="masterTypeList">連携を行うマスタのリスト。</param>
        /// <returns></returns>
        public BusinessResult LockAllStaff(List<JPIntegrationMasterType> masterTypeList)
        {
            var condition = CreateCondition(masterTypeList);

            var proxy = IntegrationHost.CreateStaffProxy();
            // This overload sends true and a condition, and the result carries the staff list as
            // well as the lock.
            var result = proxy.LockAll(true, condition);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            DataCache.Staff.LockScope(()
                    =>
                    {
                        DataCache.Staff.LockEntityList.Add(result.Target.BELock);

                        // The cache is cleared and refilled, so it ends holding exactly the staff
                        // returned by the lock, and any previously cached staff not returned are
                        // gone.
                        DataCache.Staff.TargetList.Clear();
                        DataCache.Staff.TargetList.AddRange(result.Target.JPStaffList);
                    });

            // 社員配置連携マスタを同期済みにして更新
            var refreshResult = RefreshJPMasterSync(BEShainInformation.StaffJPIntegrationMasterTypes.ToList(), null);
            // Here the refresh gets null instead of an Id list; on failure every recorded lock is
            // released and the refresh error is returned.
            if (refreshResult.Status != BusinessStatus.Success)
            {
                UnlockStaff();
                return refreshResult;
            }

            return result;
        }
        // LockStaff - e

        // UnlockStaff - s
        /// <summary>
        /// 取得済みロック情報を元に、社員をロック解除する。
        /// </summary>
        /// <returns></returns>
        public BusinessResult UnlockStaff()
        {
            // With nothing recorded, a fresh BusinessResult is returned with no proxy call.
            if (DataCache.Staff.LockEntityList.Count == 0)
            {
                return new BusinessResult();
            }

            var proxy = IntegrationHost.CreateStaffProxy();
            // The whole record list is sent, and it is cleared only after success, so a failed
            // unlock leaves the records for a later call.
            var result = proxy.Unlock(DataCache.Staff.LockEntityList);
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }

            DataCache.Staff.LockScope(()
                =>
                {
                    DataCache.Staff.LockEntityList.Clear();
                });

            return result;
        }

        /// <summary>
        /// ロック情報がJkIdの社員に対して、社員ロック解除する。
        /// </summary>
        /// <param name="jkIdList">健保クラウドのJkIDリスト。</param>
        /// <returns></returns>
        public BusinessResult UnlockStaff(List<int> jkIdList)
        {
            // A null or empty list does not mean release nothing; it falls back to releasing every
            // recorded lock.
            if (jkIdList == null || jkIdList.Count == 0)
            {
                return UnlockStaff();
            }

            var hsJkId = new HashSet<int>(jkIdList);
            // Records are matched by TargetId against the given JkIds. For example, with locks on
            // 3, 4 and 7 and input [4, 9], only the record for 4 is sent.
            var unlockList = DataCache.Staff.LockEntityList.Where(lockEntity => hsJkId.Contains(lockEntity.TargetId)).ToList();

            // No matching record means nothing to release, so a fresh result is returned without a
            // proxy call.
            if (unlockList.Count == 0)
            {
                return new BusinessResult();
            }

            // 抽出したロック情報の社員をロック解除する
            var staffProxy = IntegrationHost.CreateStaffProxy();
            var myResult = staffProxy.Unlock(unlockList);
            if (myResult.Status != BusinessStatus.Success)
            {
                return myResult;
            }

            DataCache.Staff.LockScope(() =>
                {
                    // The records removed are the same set that was sent, and they are removed
                    // only after the unlock succeeded.
                    DataCache.Staff.LockEntityList.RemoveAll(lockEntity => hsJkId.Contains(lockEntity.TargetId));
                });

            return myResult;
        }

        /// <summary>
        /// 対象社員がロックされているか判定する。
        /// 対象社員が保持クラスに存在しない場合はfalseを返却。
        /// </summary>
        /// <param name="pairMasterId">対象社員のpairMasterId。</param>
        /// <returns></returns>
        public bool IsLockedStaff(int pairMasterId)
        {
            // The staff must be in the cache first; a staff not cached counts as not locked even
            // if a lock record for it exists.
            var targetStaff = DataCache.Staff.FindEntity(pairMasterId);
            if (targetStaff == null)
            {
                return false; // 保持クラスにない＝ロックしていない
            }

            // A lock record looked up by the cached staff's Id decides the answer.
            return DataCache.Staff.FindLockInfo(targetStaff.Id) != null;
        }
        // UnlockStaff - e

        // CreateStaff - s
        /// <summary>
        /// 社員情報の新規登録。
        /// システム情報をJPStaffの各プロパティに変換し、健保クラウドで登録を行う。
        /// </summary>
        /// <param name="shainInfo">登録するシステム情報。</param>
        /// <param name="payMasterSyncList">既存の連携同期情報。</param>
        /// <param name="masterInfo">会社情報。</param>
        /// <returns></returns>
        public BusinessEntityResult<BEJPStaff> CreateStaff(BEShainInformation shainInfo,
            List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo)
            => CreateStaff(shainInfo, null, payMasterSyncList, masterInfo);

        /// <summary>
        /// 社員情報の新規登録。
        /// </summary>
        /// <param name="shainInfo">社員情報。</param>
        /// <param name="reserveList">積立金情報。</param>
        /// <param name="payMasterSyncList"></param>
        /// <param name="masterInfo"></param>
        /// <returns></returns>
        public BusinessEntityResult<BEJPStaff> CreateStaff(BEShainInformation shainInfo, List<BEShainReserve> reserveList,
            List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo)
        {
            // 各種データの作成
            var masterTypeList = ActiveMasterTypeList;
            // The true flag is passed here, while ModifyStaff passes false for the same helper.
            var copyInfo = CreateCopyToSaffInformation(masterTypeList, payMasterSyncList, masterInfo, true);

            var targetStaff = new BEJPStaff();
            // Builds a new staff from the system data; the null in the source position means there
            // is no earlier state to compare against.
            JkIntegrationValueCopier_ToJk.CopyToStaff(masterTypeList, null, shainInfo, reserveList, targetStaff, copyInfo, true, null);

            // 連携同期IDを生成して割り当てる
            targetStaff.JPMasterSyncId.JPMasterSyncId_Address = Guid.NewGuid().ToString();
            // Each master-sync Id gets its own new GUID before the Create call, so the values are
            // sent with the staff and are present on targetStaff when the local sync records are
            // inserted below.
            targetStaff.JPMasterSyncId.JPMasterSyncId_Basic = Guid.NewGuid().ToString();
            targetStaff.JPMasterSyncId.JPMasterSyncId_FaceImage = Guid.NewGuid().ToString();
            targetStaff.JPMasterSyncId.JPMasterSyncId_Family = Guid.NewGuid().ToString();
            targetStaff.JPMasterSyncId.JPMasterSyncId_MapImage = Guid.NewGuid().ToString();
            targetStaff.JPMasterSyncId.JPMasterSyncId_Pay = Guid.NewGuid().ToString();
            targetStaff.JPMasterSyncId.JPMasterSyncId_Shaho = Guid.NewGuid().ToString();
            targetStaff.JPMasterSyncId.JPMasterSyncId_Work = Guid.NewGuid().ToString();
            targetStaff.JPMasterSyncId.JPMasterSyncId_Belong = Guid.NewGuid().ToString();

            // 健保クラウドで社員情報の登録処理。
            var condition = CreateCondition(masterTypeList);
            // Shaho is always added to the target groups on creation, even when the active master
            // types do not include it; the check avoids adding it twice.
            if (!condition.TargetItemGroupList.Contains(StaffTargetItemGroupType.Shaho))
            {
                condition.TargetItemGroupList.Add(StaffTargetItemGroupType.Shaho);
            }
            var proxy = IntegrationHost.CreateStaffProxy();
            var bizResult = proxy.Create(targetStaff, condition);
            if (bizResult.Status != BusinessStatus.Success)
            {
                return bizResult;
            }

            // 取得した社員リストを保持領域に保存
            DataCache.Staff.LockScope(() =>
            {
                // The created staff is appended without an Id check, since it did not exist
                // before.
                DataCache.Staff.TargetList.Add(bizResult.Target);

                // 社員画像ハッシュ情報を保存
                if (bizResult.Target.ImageList != null)
                {
                    bizResult.Target.ImageList.ForEach(image =>
                    {
                        // Only images that carry a non-empty hash go into ImageHashList.
                        if (!string.IsNullOrEmpty(image.ImageHash))
                        {
                            DataCache.Staff.ImageHashList.Add(image);
                        }
                    });
                }
            });

            // The server-assigned Id is copied onto the local entity, because the local sync
            // records are written from targetStaff, which holds the generated sync Ids, not from
            // the returned entity.
            targetStaff.Id = bizResult.Target.Id;

            // The local sync insert runs only after the remote create succeeded and the Id is
            // known.
            InsertLocalJPMasterSync(new List<BEJPStaff>() { targetStaff });

            return bizResult;
        }

        /// <summary>
        /// 複数社員の新規登録。
        /// システム情報をJPStaffの各プロパティに変換し、健保クラウドで登録を行う。
        /// </summary>
        /// <param name="shainInfoList"></param>
        /// <param name="payMasterSyncList"></param>
        /// <param name="masterInfo"></param>
        /// <returns></returns>
        public BusinessEntityResult<List<BEJPStaff>> BatchCreateStaff(List<BEShainInformation> shainInfoList,
            List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo)
        {
            // The same active master types and copy information serve every staff in the batch.
            var masterTypeList = ActiveMasterTypeList;
            var copyInfo = CreateCopyToSaffInformation(masterTypeList, payMasterSyncList, masterInfo, true);

            // JPStaffBEのリストに各システム情報を格納
            var jpStaffList = new List<BEJPStaff>();
            shainInfoList.ForEach(shainInfo =>
            {
                var jpStaff = new BEJPStaff();
                // No reserve data is passed for batch creation, unlike the single CreateStaff
                // overload.
                JkIntegrationValueCopier_ToJk.CopyToStaff(masterTypeList, null, shainInfo, null, jpStaff, copyInfo, true, null);
                jpStaffList.Add(jpStaff);
            });

            // 一人ずつ連携同期IDを生成して割り当てる
            jpStaffList.ForEach(jpStaff =>
            {
                // GUIDs are generated per staff, so no two staff in the batch share a sync Id.
                jpStaff.JPMasterSyncId.JPMasterSyncId_Address = Guid.NewGuid().ToString();
                jpStaff.JPMasterSyncId.JPMasterSyncId_Basic = Guid.NewGuid().ToString();
                jpStaff.JPMasterSyncId.JPMasterSyncId_FaceImage = Guid.NewGuid().ToString();
                jpStaff.JPMasterSyncId.JPMasterSyncId_Family = Guid.NewGuid().ToString();
                jpStaff.JPMasterSyncId.JPMasterSyncId_MapImage = Guid.NewGuid().ToString();
                jpStaff.JPMasterSyncId.JPMasterSyncId_Pay = Guid.NewGuid().ToString();
                jpStaff.JPMasterSyncId.JPMasterSyncId_Shaho = Guid.NewGuid().ToString();
                jpStaff.JPMasterSyncId.JPMasterSyncId_Work = Guid.NewGuid().ToString();
                jpStaff.JPMasterSyncId.JPMasterSyncId_Belong = Guid.NewGuid().ToString();
            });

            // 健保クラウドに社員情報一括登録処理のリクエスト。
            var condition = CreateCondition(masterTypeList);
            // As in CreateStaff, Shaho is always requested on creation.
            if (!condition.TargetItemGroupList.Contains(StaffTargetItemGroupType.Shaho))
            {
                condition.TargetItemGroupList.Add(StaffTargetItemGroupType.Shaho);
            }

            var proxy = IntegrationHost.CreateStaffProxy();
            var bizResult = proxy.BatchCreate(jpStaffList, condition);
            if (bizResult.Status != BusinessStatus.Success)
            {
                return bizResult;
            }

            // 取得した社員リストを保持領域に保存
            DataCache.Staff.LockScope(()
                =>
                {
                    // All created staff are appended to the cache as returned.
                    DataCache.Staff.TargetList.AddRange(bizResult.Target);

                    {
                        // Flattens the images of all created staff and keeps only those with a
                        // non-empty hash; staff with a null ImageList add nothing.
                        var images = bizResult.Target.Where(staff => staff.ImageList != null)
                            .SelectMany(staff => staff.ImageList)
                            .Where(image => !string.IsNullOrEmpty(image.ImageHash));
                        DataCache.Staff.ImageHashList.AddRange(images);
                    }
                });

            // 作成済みの社員データにPairMasterIDを割り与える
            // ※本来であればProxy経由でDictionaryを受け取りたいが、JPStaffのコードがユニークである前提の元、dictionaryに変換
            var createdDict = bizResult.Target.ToDictionary(staff => staff.Code);

            // Server Ids are mapped back by Code. ToDictionary throws if two created staff share a
            // Code, and the indexer throws if a sent Code is missing from the result. For example,
            // sending codes A and B and getting A→10, B→11 sets those Ids on the local entities.
            jpStaffList.ForEach(jpStaff 
                => jpStaff.Id = createdDict[jpStaff.Code].Id);

            // Local sync records are written from the local entities, which hold the generated
            // sync Ids and now also the server Ids.
            InsertLocalJPMasterSync(jpStaffList);

            return bizResult;
        }
        // CreateStaff - e

        // ModifyStaff - s
        /// <summary>
        /// 社員情報の変更処理。
        /// 保持している社員情報を元に、システム情報を反映して変更処理を行う。
        /// </summary>
        /// <param name="masterTypeList">連携を行うマスタのリスト。</param>
        /// <param name="sourceShainInfo">変更前社員情報。</param>
        /// <param name="shainInfo">登録するシステム情報。</param>
        /// <param name="pairMasterId">健保クラウドでの社員ID。</param>
        /// <param name="payMasterSyncList">変更対象のPAYマスタ連携同期情報。</param>
        /// <param name="masterInfo">会社情報。</param>
        /// <param name="outOfIntegrationFamilyUniqueIdList">連携対象外の世帯員のユニークIDリスト。</param>
        /// <returns></returns>
        public BusinessEntityResult<BEJPStaff> ModifyStaff(List<JPIntegrationMasterType> masterTypeList, BEShainInformation sourceShainInfo, BEShainInformation shainInfo,
            int pairMasterId, List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo, List<Guid> outOfIntegrationFamilyUniqueIdList = null)
        {
            // The false flag is passed here, the counterpart of the true used in creation.
            var copyInfo = CreateCopyToSaffInformation(masterTypeList, payMasterSyncList, masterInfo, false);

            // 保持している社員情報を取得、保持していない場合はエラー
            // 元となるJPStaffのクローンを作成
            var originStaffBase = DataCache.Staff.FindEntity(pairMasterId);
            // A staff not in the cache cannot be modified; the error details come from
            // CreateNotExistResult and no proxy call is made.
            if (originStaffBase == null)
            {
                var notExist = CreateNotExistResult();
                return new BusinessEntityResult<BEJPStaff>() { ErrorCode = notExist.ErrorCode, ErrorMessage = notExist.ErrorMessage };
            }
            // The copier writes into a clone rather than the cached instance, and the cache is
            // updated only from the server's reply.
            var originStaff = (BEJPStaff)originStaffBase.Clone();

            // Unlike creation, the previous system data is passed as well, together with the
            // household members left out of the integration.
            JkIntegrationValueCopier_ToJk.CopyToStaff(masterTypeList,
                                                      sourceShainInfo,
                                                      shainInfo,
                                                      null,
                                                      originStaff,
                                                      copyInfo,
                                                      false,
                                                      outOfIntegrationFamilyUniqueIdList);

            // Hands the edited clone to the overload that sends it and updates the cache and sync
            // records.
            return ModifyStaff(masterTypeList, originStaff);
        }

        /// <summary>
        /// 社員情報の変更処理。
        /// 指定した社員BEを元に変更処理を行う。
        /// </summary>
        /// <param name="masterTypeList">連携を行うマスタのリスト。</param>
        /// <param name="jpStaff">健保クラウドに渡す社員BE。</param>
        /// <returns></returns>
        public BusinessEntityResult<BEJPStaff> ModifyStaff(List<JPIntegrationMasterType> masterTypeList,
                                                           BEJPStaff jpStaff)
        {
            var proxy = IntegrationHost.CreateStaffProxy();
            // The condition for the modify is built from the same master types that are then used
            // for the cache and sync updates.
            var result = proxy.Modify(jpStaff, CreateCondition(masterTypeList));
            if (result.Status != BusinessStatus.Success)
            {
                // On failure neither the cache nor the local sync records are touched.
                return result;
            }

            // 返ってきた更新済みの社員情報で保持データを更新。
            UpdateDataCashStaffForModify(masterTypeList, new List<BEJPStaff>() { result.Target });

            // 連携マスタ同期情報ローカルDB情報を更新
            UpdateLocalJPMasterSync(masterTypeList.ToArray(), new List<BEJPStaff>() { jpStaff });
            
            // The cache was updated from the server's returned staff, but the local sync records
            // from jpStaff as it was sent, not from result.Target.
            return result;
        }
        // ModifyStaff - e
    }
}
