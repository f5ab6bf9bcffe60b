/*
 * Prepares data-load helpers and parallel lock, unlock and load operations that keep payroll-side
 * (給与奉行) data in step with the JkIntegration side. Each caller passes an ID dictionary keyed by
 * JPIntegrationMasterType, and which keys are present decides which helpers or functions are
 * built. SupplementMasters gathers helpers for missing masters, syncs their caches in parallel,
 * runs and applies the loads, and then updates master info. The lock, unlock, load and cache-sync
 * paths share one pattern: collect Func<BusinessResult> delegates, run them with Parallel.Invoke,
 * gather results under a lock, and return the first failure recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.Pay.ClientProxy;
using static TORMETO.Pay.ClTools.PayClTool;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 自動連携における給与奉行のデータ同期をつかさどるクラスです。
    /// </summary>
    public partial class JPDataSyncController
    {
        /// <summary>
        /// 給与奉行の予約情報を読み込む動作を構築して返します。
        /// </summary>
        /// <param name="payIdListDict">給与奉行の同期対象データのdictionaryです。
        /// キーはJkIntegration側で定義した<see cref="JPIntegrationMasterType"/>、値は同期対象データのIDリストです。</param>
        /// <param name="shainReserveHolder">給与奉行の予約情報を<see cref="BEShainReserve"/>のリストで受け取るリスト。</param>
        /// <returns>給与奉行の予約情報の読み込みを実行する<see cref="IDataLoadHelper"/>を実装したインスタンス。</returns>
        private ShainReserveLoadHelper GetLoadHelper_ShainReserve(
            Dictionary<JPIntegrationMasterType, List<int>> payIdListDict, List<BEShainReserve> shainReserveHolder)
        {
            // Merges and de-duplicates the IDs of the three staff-related types. For example,
            // StaffWork [1,2] and StaffBelong [2,3] give [1,2,3].
            List<int> jpIdList = payIdListDict
                .Where(target => target.Key == JPIntegrationMasterType.StaffWork ||
                                 target.Key == JPIntegrationMasterType.StaffBelong ||
                                 target.Key == JPIntegrationMasterType.StaffPayTaikei)
                .SelectMany(target => target.Value)
                .Distinct()
                .ToList();
            // Returns null when none of the three keys is present or all their lists are empty, so
            // callers must allow for a missing helper.
            if (jpIdList.Count < 1)
            {
                return null;
            }
            // Filters on employee ID IN the merged list. The item-type filter starts empty and
            // gains entries only for the keys that are present.
            BEShainReserveCondition condition = new BEShainReserveCondition
            {
                ShainIdCollection = jpIdList,
                ShainIdOperator = WhereQueryOperator.In,
                ItemTypeCollection = new List<ItemType>()
            };
            // The check is on the key alone, so a key holding an empty list still adds its item
            // types as long as another key supplied IDs.
            if (payIdListDict.ContainsKey(JPIntegrationMasterType.StaffWork))
            {
                // Reserve_ItemUnitを判定条件に含める為、1回のfindで取得する
                condition.ItemTypeCollection.Add(ItemType.Shurojokyo); // 5(就労状況)
                condition.ItemTypeCollection.Add(ItemType.KyushokuJiyu); // 6(休職事由)
                condition.ItemTypeCollection.Add(ItemType.TaishokuDate); // 7(退職日)
            }
            if (payIdListDict.ContainsKey(JPIntegrationMasterType.StaffBelong))
            {
                // 画像、署名も1回のfindで取得する
                condition.ItemTypeCollection.Add(ItemType.Bumon);
                condition.ItemTypeCollection.Add(ItemType.Yakushoku);
            }

            if (payIdListDict.ContainsKey(JPIntegrationMasterType.StaffPayTaikei))
            {
                // 奉行金融機関も1回のfindで取得する
                condition.ItemTypeCollection.Add(ItemType.KyuyoTaikei); // 4(給与体系)
            }
            if (condition.ItemTypeCollection.Count > 0)
            {
                // 読み込む事前準備データがいずれかひとつでも存在する場合は指定する
                condition.ItemTypeOperator = WhereQueryOperator.In;
            }
            // The condition is stored on the helper and nothing is queried here. Rows are placed
            // into shainReserveHolder only when the helper is later run.
            return new ShainReserveLoadHelper(shainReserveHolder, m_ClientInfo.CallerId)
            {
                BaseCondition = condition
            };
        }

        /// <summary>
        /// Builds a helper that loads image hashes for employees listed under FaceImage or
        /// MapImage. It returns null when both lists are absent or empty.
        /// </summary>
        private ShainImageLoadHelper GetLoadHelper_ShainImage(
            Dictionary<JPIntegrationMasterType, List<int>> payIdListDict, List<BEShainImage> shainImageHolder)
        {
            List<int> jpIdList = new List<int>();
            if (payIdListDict.TryGetValue(JPIntegrationMasterType.FaceImage, out List<int> imageHashIdList)) jpIdList.AddRange(imageHashIdList);
            if (payIdListDict.TryGetValue(JPIntegrationMasterType.MapImage, out List<int> signatureHashIdList)) jpIdList.AddRange(signatureHashIdList);
            // Removes duplicate IDs so that an employee appearing under both image types is
            // queried once.
            jpIdList = jpIdList.Distinct().ToList();
            if (jpIdList.Count < 1)
            {
                return null;
            }

            // Only hashes are requested (GetImage false). The image bytes themselves are fetched
            // per employee by FindShainImage.
            var condition = new BEShainImageCondition
            {
                ShainIdCollection = jpIdList,
                ShainIdOperator = WhereQueryOperator.In,
                GetImage = false,
                GetImageHash = true
            };

            return new ShainImageLoadHelper(shainImageHolder, m_ClientInfo.CallerId)
            {
                BaseCondition = condition
            };
        }

        /// <summary>
        /// Fetches the full image bytes for one employee, restricted to the image types mapped from
        /// masterTypeList. On success it copies them into the cached employee information in
        /// m_ShainInfoList and returns the service result unchanged.
        /// </summary>
        private BusinessEntityResult<List<BEShainImage>> FindShainImage(List<JPIntegrationMasterType> masterTypeList, int shainId)
        {
            List<ShainImageType> imageTypeList = ConvertToShainImageTypeList(masterTypeList);
            // The conversion is one-to-one, so this count is zero only when masterTypeList itself
            // is empty. That case throws rather than issuing a query with no type filter.
            if (imageTypeList.Count < 1)
            {
                throw new TormetoArgumentException("読み込む画像データに応じたマスター種類を指定する必要があります。");
            }
            var condition = new BEShainImageCondition
            {
                ShainId = shainId,
                GetImage = true,
                TypeCollection = imageTypeList,
                TypeOperator = WhereQueryOperator.In
            };
            BusinessEntityResult<List<BEShainImage>> imageResult = CPShainImageFactory.Create().Find(m_ClientInfo.CallerId, condition);
            // On failure the result is returned as is and the cached employee information is left
            // untouched.
            if (imageResult.Status != BusinessStatus.Success)
            {
                return imageResult;
            }
            // Precondition: shainId must exist in m_ShainInfoList. Otherwise Find yields null and
            // the next call dereferences it.
            BEShainInformation targetShainInfo = m_ShainInfoList.Find(target => target.Shain.Id == shainId);
            SetShainImageByteData(targetShainInfo, imageResult.Target);
            return imageResult;
        }

        /// <summary>
        /// Copies fetched image bytes onto the matching entries in the employee's existing
        /// ShainImage list, matched by image type.
        /// </summary>
        private void SetShainImageByteData(BEShainInformation shainInfo, List<BEShainImage> shainImageList)
        {
            // Preconditions: existing images must have distinct Types, or ToDictionary throws.
            // Every fetched Type must already exist in the list, or the indexer throws
            // KeyNotFoundException.
            var dict = shainInfo.ShainImage.ToDictionary(target => target.Type);
            shainImageList.ForEach(image =>
            {
                BEShainImage shainImage = dict[image.Type];
                shainImage.Image = image.Image;
                // A null or zero-length fetched hash makes this condition false (null compared
                // with 0 is false), so the existing hash is kept. Only a non-empty hash replaces
                // it.
                if (image.ImageHash?.Length > 0)
                {
                    shainImage.ImageHash = image.ImageHash;
                }
            });
        }

        private static List<ShainImageType> ConvertToShainImageTypeList(List<JPIntegrationMasterType> masterTypeList)
        {
            // Maps each master type through JPDataSyncTool.ConvertToPayImageType, so the output
            // has exactly as many entries as the input.
            return masterTypeList.ConvertAll(target => JPDataSyncTool.ConvertToPayImageType(target));
        }

        /// <summary>
        /// Loads the masters needed to supplement staff sync, in this order: build helpers, sync
        /// caches, run the loads, apply each helper's data, update master info, and, when staff are
        /// being created, fetch the default kanpu choshu setting. It stops and returns the first
        /// failing result.
        /// </summary>
        private BusinessResult SupplementMasters(List<JPIntegrationMasterType> masterTypeList, List<BESyncInfo<BEShainInformation, BEJPStaff>> staffSyncInfoList, BEMasterInformation masterInfo)
        {
            // 補足情報再作成用のload helperは、一つでも社員作成用の同期情報があれば作成する。
            bool recreateFlg = staffSyncInfoList.Exists(target => target.JPExistState != 0);

            // 次回以降のマスタ作成で不足扱いしないように、restoreしたマスタ情報を準備
            // ※補足情報再作成用のload helperを含んでいる次回以降のマスタと、含んでいない次回以降のマスタが存在するため
            BEMasterInformation restoreMasterInfo = new BEMasterInformation();
            // With a null masterInfo the copy stays empty, so every list-is-empty check in
            // GetSupplementLoadHelperList_ForCreateStaff is true and all helpers are added.
            if (masterInfo != null)
            {
                restoreMasterInfo.RefreshAllMaster(masterInfo);
            }
            List<IDataLoadHelper> loadHelperList = new List<IDataLoadHelper>();
            if (recreateFlg)
            {
                loadHelperList.AddRange(GetSupplementLoadHelperList_ForCreateStaff(masterTypeList, restoreMasterInfo));
            }
            // The company-level social insurance helper is added only when the creation path did
            // not already add one, and only if some staff sync info has unsynced StaffShaho
            // content. This prevents two ShakaiHoken helpers.
            if (!loadHelperList.Exists(target => target is ShakaiHokenLoadHelper))
            {
                // 会社情報用の社会保険のload helperを補う
                if (staffSyncInfoList.Exists(target => target.UnsyncContentDict.ContainsKey(JPIntegrationMasterType.StaffShaho)))
                {
                    loadHelperList.Add(GetLoadHelper_ShakaiHoken(restoreMasterInfo));
                }
            }
            // Caches are synced before any load runs. A cache failure returns before RunDataLoad.
            BusinessResult syncResult = SyncCacheMastersPay(loadHelperList);
            if (syncResult.Status != BusinessStatus.Success)
            {
                return syncResult;
            }
            loadHelperList.RunDataLoad(null, false); // 不足分のマスタの読み込み
            // Find stops at the first failed helper. Every helper before it in list order has
            // already had SetData applied, so a failure can leave earlier data applied to
            // restoreMasterInfo.
            IDataLoadHelper abNormalHelper = loadHelperList.Find(helper =>
            {
                if (((BusinessResult)helper.Result).Status != BusinessStatus.Success) return true;
                helper.SetData();
                return false;
            });
            if (abNormalHelper != null)
            {
                return (BusinessResult)abNormalHelper.Result;
            }
            // Reached only when every helper succeeded, so master info is replaced only with fully
            // loaded data.
            UpdateMasterInfo(restoreMasterInfo);
            // The default setting is fetched only when staff are being created, and it is stored
            // in m_DefaultKanpuChoshuSettei only on success.
            if (recreateFlg)
            {
                BusinessEntityResult<BEKanpuChoshuSettei> result = GetDefaultKanpuChoshuSettei();
                if (result.Status != BusinessStatus.Success)
                {
                    return result;
                }
                m_DefaultKanpuChoshuSettei = result.Target;
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Always adds the KyuyoTaikei and Yakushoku helpers. The other six are added only when the
        /// matching list in masterInfo is null or empty, so the result holds between 2 and 8
        /// helpers.
        /// </summary>
        private List<IDataLoadHelper> GetSupplementLoadHelperList_ForCreateStaff(List<JPIntegrationMasterType> masterTypeList, BEMasterInformation masterInfo)
        {
            List<IDataLoadHelper> loadHelperList = new List<IDataLoadHelper>();
            loadHelperList.Add(GetLoadHelper_KyuyoTaikei(masterTypeList, masterInfo));
            if (masterInfo.BumonList == null || masterInfo.BumonList.Count < 1)
            {
                loadHelperList.Add(GetLoadHelper_Bumon(masterInfo));
            }
            if (masterInfo.NoufuList == null || masterInfo.NoufuList.Count < 1)
            {
                loadHelperList.Add(GetLoadHelper_Noufu(masterInfo));
            }
            if (masterInfo.KubunMokutekiList == null || masterInfo.KubunMokutekiList.Count < 1)
            {
                loadHelperList.Add(GetLoadHelper_KubunMokuteki(masterInfo));
            }
            loadHelperList.Add(GetLoadHelper_Yakushoku(masterInfo));
            if (masterInfo.ShakaiHokenList == null || masterInfo.ShakaiHokenList.Count < 1)
            {
                loadHelperList.Add(GetLoadHelper_ShakaiHoken(masterInfo));
            }
            if (masterInfo.KoyoHokenList == null || masterInfo.KoyoHokenList.Count < 1)
            {
                loadHelperList.Add(GetLoadHelper_KoyoHoken(masterInfo));
            }
            if (masterInfo.SikyubiList == null || masterInfo.SikyubiList.Count < 1)
            {
                loadHelperList.Add(GetLoadHelper_Sikyubi(masterInfo));
            }

            return loadHelperList;
        }

        /// <summary>
        /// Turns the helpers into LoadMasterFlags, builds one cache-sync function per flag set, and
        /// runs them concurrently.
        /// </summary>
        private BusinessResult SyncCacheMastersPay(List<IDataLoadHelper> loadHelperList)
        {
            List<BusinessResult> resultList = new List<BusinessResult>();
            // ロードヘルパーに定義されているマスタのフラグからキャッシュ読み込み関数を取得し並列処理で実行する。
            List<Func<BusinessResult>> syncCacheFuncList = CreateSyncCacheFunctions(ConvertToLoadMasterFlags(loadHelperList), m_ClientInfo.CallerId);
            object lockObject = new object();
            // Parallel.Invoke blocks until every action finishes. The lock is needed because
            // List<T>.Add is not thread-safe.
            Parallel.Invoke(syncCacheFuncList.ConvertAll(func =>
                new Action(() =>
                {
                    BusinessResult result = func.Invoke();
                    lock (lockObject)
                    {
                        resultList.Add(result);
                    }
                })).ToArray());

            // Results are added in completion order, so the returned failure is the first to
            // finish, not the first submitted. Any other failures are discarded.
            BusinessResult abnormalResult = resultList.Find(target => target.Status != BusinessStatus.Success);
            if (abnormalResult != null)
            {
                return abnormalResult;
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Maps helpers to flags by the simple name of their runtime type, OR-ing the matches. For
        /// example, [KyuyoTaikeiLoadHelper, BumonLoadHelper] gives KyuyoTaikei | Bumon. Any helper
        /// whose type name is not a key in the table contributes no flag.
        /// </summary>
        private LoadMasterFlags ConvertToLoadMasterFlags(List<IDataLoadHelper> loadHelperList)
        {
            var resultFlags = LoadMasterFlags.None;
            var loadHelperToFlags = new Dictionary<string, LoadMasterFlags>
            {
                { "ShainInfoLoadHelper", LoadMasterFlags.ShainKyotsuMasters },
                { "KyuyoTaikeiLoadHelper", LoadMasterFlags.KyuyoTaikei },
                { "BumonLoadHelper", LoadMasterFlags.Bumon },
                { "NoufuLoadHelper", LoadMasterFlags.Noufu },
                { "KubunMokutekiLoadHelper", LoadMasterFlags.KubunMokuteki },
                { "YakushokuLoadHelper", LoadMasterFlags.Yakushoku },
                { "ShakaiHokenLoadHelper", LoadMasterFlags.ShakaiHoken },
                { "KoyoHokenLoadHelper", LoadMasterFlags.KoyoHoken },
                { "KaishaLoadHelper", LoadMasterFlags.Kaisha },
            };
            loadHelperList.ForEach(target =>
            {
                if (loadHelperToFlags.TryGetValue(target.GetType().Name, out LoadMasterFlags flags))
                {
                    resultFlags |= flags;
                }
            });
            return resultFlags;
        }
        private BusinessEntityResult<BEKanpuChoshuSettei> GetDefaultKanpuChoshuSettei()
        {
            return CPKanpuChoshuFactory.Create().GetDefaultKanpuChoshuSettei(m_ClientInfo.CallerId);
        }

        /// <summary>
        /// An empty dictionary returns success without attempting any lock.
        /// </summary>
        private BusinessResult LockMastersJkCore(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            if (idListDict.Count < 1)
            {
                return new BusinessResult();
            }
            List<BusinessResult> resultList = new List<BusinessResult>();
            // マスタ種類ごとのロック動作を収集し、Parallel.Invoke()で並列処理を行う
            List<Func<BusinessResult>> funcList = GetBatchLockFunctionsJk(idListDict);
            object lockObject = new object();
            Parallel.Invoke(funcList.ConvertAll(func =>
                new Action(() =>
                {
                    BusinessResult result = func.Invoke();
                    lock (lockObject)
                    {
                        resultList.Add(result);
                    }
                })).ToArray());

            BusinessResult abnormalResult = resultList.Find(target => target.Status != BusinessStatus.Success);
            if (abnormalResult != null)
            {
                return abnormalResult;
            }
            return new BusinessResult();
        }

        /// <summary>
        /// Each builder returns null when its master type needs no lock, and those nulls are
        /// skipped. The list order does not matter because the functions run concurrently.
        /// </summary>
        private List<Func<BusinessResult>> GetBatchLockFunctionsJk(Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)
        {
            List<Func<BusinessResult>> funcList = new List<Func<BusinessResult>>();

            Func<BusinessResult> batchLockStaffFunc = GetBatchLockFunction_Staff(jkIdListDict);
            if (batchLockStaffFunc != null)
            {
                funcList.Add(batchLockStaffFunc);
            }
            Func<BusinessResult> batchLockPayItemNameFunc = GetBatchLockFunction_PayItemName(jkIdListDict);
            if (batchLockPayItemNameFunc != null)
            {
                funcList.Add(batchLockPayItemNameFunc);
            }
            Func<BusinessResult> batchLockOrgFunc = GetBatchLockFunction_Org(jkIdListDict);
            if (batchLockOrgFunc != null)
            {
                funcList.Add(batchLockOrgFunc);
            }
            Func<BusinessResult> batchLockPostFunc = GetBatchLockFunction_Post(jkIdListDict);
            if (batchLockPostFunc != null)
            {
                funcList.Add(batchLockPostFunc);
            }
            Func<BusinessResult> lockCompFunc = GetLockFunction_Comp(jkIdListDict);
            if (lockCompFunc != null)
            {
                funcList.Add(lockCompFunc);
            }
            return funcList;
        }

        /// <summary>
        /// Only the presence of the Comp key matters. Its ID list is ignored because the company is
        /// locked as a whole.
        /// </summary>
        private Func<BusinessResult> GetLockFunction_Comp(Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)
        {
            if (!jkIdListDict.ContainsKey(JPIntegrationMasterType.Comp))
            {
                return null;
            }
            return () => m_JkIntegrationController.LockCompWithoutEntity(); // 会社は1つのため、ロック者の判定を何度も行わないよう、WithoutEntityで実行する
        }

        /// <summary>
        /// As with Comp, the Post ID list is ignored and only the key's presence triggers the lock.
        /// </summary>
        private Func<BusinessResult> GetBatchLockFunction_Post(Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)
        {
            if (!jkIdListDict.ContainsKey(JPIntegrationMasterType.Post))
            {
                return null;
            }
            return () => m_JkIntegrationController.LockPostWithoutEntity();
        }

        /// <summary>
        /// Unlike the other types, PayItemName needs a non-empty ID list. An empty list means no
        /// lock function is built.
        /// </summary>
        private Func<BusinessResult> GetBatchLockFunction_PayItemName(Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)
        {
            if (!jkIdListDict.TryGetValue(JPIntegrationMasterType.PayItemName, out List<int> payItemNameIdList))
            {
                return null;
            }
            if (payItemNameIdList.Count < 1)
            {
                return null;
            }
            return () => m_JkIntegrationController.BatchLockPayItemNameWithoutEntity(payItemNameIdList);
        }

        /// <summary>
        /// Locks all organizations whenever the Org key exists, whatever IDs it holds.
        /// </summary>
        private Func<BusinessResult> GetBatchLockFunction_Org(Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)
        {
            if (!jkIdListDict.ContainsKey(JPIntegrationMasterType.Org))
            {
                return null;
            }
            return () => m_JkIntegrationController.LockAllOrgWithoutEntity();
        }

        /// <summary>
        /// Collects the IDs under every key that IsStaffMasterType accepts, drops duplicates and
        /// staff already locked, and returns null if none remain. For example, StaffWork [1,2] and
        /// StaffBelong [2,3] with employee 2 already locked give {1,3}.
        /// </summary>
        private Func<BusinessResult> GetBatchLockFunction_Staff(Dictionary<JPIntegrationMasterType, List<int>> jkIdListDict)
        {
            List<JPIntegrationMasterType> staffMasterTypeList = jkIdListDict.Keys.Where(masterType => JkAutoIntegrationTool.IsStaffMasterType(masterType)).ToList();
            if (staffMasterTypeList.Count < 1)
            {
                return null;
            }
            HashSet<int> staffIdList = new HashSet<int>(staffMasterTypeList
                .SelectMany(masterType => jkIdListDict[masterType])
                .Where(id => !m_JkIntegrationController.IsLockedStaff(id))); // 対象社員数が多い場合、処理速度向上の為にHashSetにする
            if (staffIdList.Count < 1)
            {
                return null;
            }
            // The set is copied into a new list when the delegate runs. The staff master types
            // passed to it are those whose keys appeared in the dictionary.
            return () => m_JkIntegrationController.BatchLockStaffWithoutEntity(new List<int>(staffIdList), staffMasterTypeList);
        }

        /// <summary>
        /// Releases all five lock kinds concurrently and unconditionally, whatever was actually
        /// locked. The first failure to finish is returned.
        /// </summary>
        private BusinessResult BatchUnlockJk()
        {
            List<BusinessResult> resultList = new List<BusinessResult>();
            List<Func<BusinessResult>> unlockFuncList = new List<Func<BusinessResult>>
            {
                () => m_JkIntegrationController.UnlockComp(),
                () => m_JkIntegrationController.UnlockPost(),
                () => m_JkIntegrationController.UnlockPayItemName(),
                () => m_JkIntegrationController.UnlockOrg(),
                () => m_JkIntegrationController.UnlockStaff(),
            };
            object lockObject = new object();
            Parallel.Invoke(unlockFuncList.ConvertAll(func =>
                new Action(() =>
                {
                    BusinessResult result = func.Invoke();
                    lock (lockObject)
                    {
                        resultList.Add(result);
                    }
                })).ToArray());

            BusinessResult abnormalResult = resultList.Find(target => target.Status != BusinessStatus.Success);
            if (abnormalResult != null)
            {
                return abnormalResult;
            }
            return new BusinessResult();
        }
        private BusinessResult LoadMastersJk(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            // An empty dictionary returns success immediately. In that case SetImageHashToStaff is
            // not called either.
            if (idListDict.Count < 1)
            {
                return new BusinessResult();
            }
            List<BusinessResult> resultList = new List<BusinessResult>();
            // マスタ種類ごとの読み込み動作を収集し、Parallel.Invoke()で並列処理を行う
            List<Func<BusinessResult>> funcList = GetLoadMasterFunctionsJk(idListDict);
            object lockObject = new object();
            Parallel.Invoke(funcList.ConvertAll(func =>
                new Action(() =>
                {
                    BusinessResult result = func.Invoke();
                    lock (lockObject)
                    {
                        resultList.Add(result);
                    }
                })).ToArray());

            // Any failure returns before image hashes are attached to staff, which leaves staff
            // data without the merged hashes.
            BusinessResult abnormalResult = resultList.Find(target => target.Status != BusinessStatus.Success);
            if (abnormalResult != null)
            {
                return abnormalResult;
            }
            // This step runs after Parallel.Invoke has returned, because it needs both the staff
            // load and the image-hash load to be complete.
            m_JkIntegrationController.SetImageHashToStaff();
            return new BusinessResult();
        }

        /// <summary>
        /// The JkJPMasterSync, RelatedMasters and Comp functions are always included. The other
        /// five are included only when their builder returns non-null, so between 3 and 8 functions
        /// run.
        /// </summary>
        private List<Func<BusinessResult>> GetLoadMasterFunctionsJk(Dictionary<JPIntegrationMasterType, List<int>> idListDict)
        {
            List<Func<BusinessResult>> funcList = new List<Func<BusinessResult>>();
            Func<BusinessResult> loadStaffFunc = GetJkMasterFunction_Staff(idListDict);
            if (loadStaffFunc != null)
            {
                funcList.Add(loadStaffFunc);
            }
            Func<BusinessResult> loadStaffImageHashFunc = GetJkMasterFunction_StaffImageHash(idListDict);
            if (loadStaffImageHashFunc != null)
            {
                funcList.Add(loadStaffImageHashFunc);
            }
            funcList.Add(GetJkMasterFunction_JkJPMasterSync(idListDict));
            funcList.Add(GetJkMasterFunction_RelatedMasters(idListDict));
            Func<BusinessResult> loadMasterDatasFunc = GetJkMasterFunction_MasterDatas(idListDict);
            if (loadMasterDatasFunc != null)
            {
                funcList.Add(loadMasterDatasFunc);
            }
            Func<BusinessResult> loadOrgFunc = GetJkMasterFunction_Org(idListDict);
            if (loadOrgFunc != null)
            {
                funcList.Add(loadOrgFunc);
            }
            Func<BusinessResult> loadPayItemNameFunc = GetJkMasterFunction_PayItemName(idListDict);
            if (loadPayItemNameFunc != null)
            {
                funcList.Add(loadPayItemNameFunc);
            }
            Func<BusinessResult> loadPostFunc = GetJkMasterFunction_Post(idListDict);
            if (loadPostFunc != null)
            {
                funcList.Add(loadPostFunc);
            }
            funcList.Add(GetJkMasterFunction_Comp());

            return funcList;
        }
    }
}
