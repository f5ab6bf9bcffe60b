/*
 * Reads the pay-side data that a master sync needs, starting from a dictionary that maps master
 * types to lists of pay ids. LoadMastersPay decides which masters and employee records are needed
 * and builds a load helper for each one. It then syncs the caches, runs the loads, copies each
 * result into holders the caller passed in, and finally attaches employee images. The lock
 * builders return deferred delegates that give one shared BusinessRecordLocksResult shape, or null
 * when there is nothing to lock. BatchUnlockPay releases records in parallel, with one call per
 * lock name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 受入マスタ同期処理のコントローラです。
    /// </summary>
    public partial class JPDataSyncController
    {
        #region 同期データをDBから事前読み込みする場合のみの利用

        /// <summary>
        /// Returns null when the PayItemName key is missing or its list is empty. Otherwise the
        /// keys are built now, and the BatchLock call waits until the caller invokes the delegate.
        /// For example, ids [3, 7] give two MultipleKey values and one BatchLock call on the
        /// "KyuyoTaikei" record.
        /// </summary>
        private Func<BusinessRecordLocksResult> GetBatchLockFunction_KyuyoTaikei(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict)
        {
            List<int> midasiIds;
            if (!payIdListDict.TryGetValue(JPIntegrationMasterType.PayItemName, out midasiIds))
            {
                return null;
            }

            if (midasiIds.Count < 1)
            {
                return null;
            }

            var masterLock = new BEExclusiveRecord() { Name = "KyuyoTaikei" };
            // ToList builds the key list once, so the delegate reuses that same list each time it
            // is invoked.
            var keyList = midasiIds.Select(id => new MultipleKey(id)).ToList();

            return () => CPPayExclusiveRecordFactory.Create().BatchLock(m_ClientInfo.CallerId, masterLock, keyList, "給与体系");
        }

        /// <summary>
        /// Only the presence of the Org key matters here, so an empty Org list still yields a lock
        /// function. The whole master is locked through MultipleKey.Empty with a single Lock call,
        /// and the result is converted so it matches the batch lock functions.
        /// </summary>
        private Func<BusinessRecordLocksResult> GetBatchLockFunction_Bumon(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict)
        {
            if (!payIdListDict.ContainsKey(JPIntegrationMasterType.Org))
            {
                return null;
            }
            var masterLock = new BEExclusiveRecord() { Name = "Bumon", TargetMultipleKey = MultipleKey.Empty };

            return () => ConvertToRecordLocksResult(CPPayExclusiveRecordFactory.Create().Lock(m_ClientInfo.CallerId, masterLock, "部門"));
        }

        private Func<BusinessRecordLocksResult> GetBatchLockFunction_ShainInfo(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict)
        {
            // Ids are merged across every key for which IsStaffMasterType returns true, and
            // Distinct locks each employee once. For example, Staff [1, 2] and StaffFamily [2, 5]
            // give [1, 2, 5].
            var shainIds = payIdListDict.Where(pair => JkAutoIntegrationTool.IsStaffMasterType(pair.Key)).SelectMany(pair => pair.Value).Distinct().ToList();

            if (shainIds.Count < 1)
            {
                return null;
            }

            var masterLock = new BEExclusiveRecord() { Name = "ShainInformation" };
            var keyList = shainIds.Select(id => new MultipleKey(id)).ToList();

            return () => CPPayExclusiveRecordFactory.Create().BatchLock(m_ClientInfo.CallerId, masterLock, keyList, "社員情報");
        }

        /// <summary>
        /// Wraps a single-record lock result in the batch result type. This lets the Bumon lock be
        /// handled the same way as the batch locks. A null IsRepeatedLock counts as false, and each
        /// list gets exactly one entry.
        /// </summary>
        private static BusinessRecordLocksResult ConvertToRecordLocksResult(BusinessLockResult lockResult)
        {
            var recordLocksResult = new BusinessRecordLocksResult();
            recordLocksResult.ErrorCode = lockResult.ErrorCode;
            recordLocksResult.ErrorMessage = lockResult.ErrorMessage;
            recordLocksResult.ErrorLevel = lockResult.ErrorLevel;
            recordLocksResult.InnerResult = lockResult.InnerResult;

            recordLocksResult.ExclusiveRecords.Add(lockResult.ExclusiveRecord);
            recordLocksResult.IsRepeatedLock = lockResult.IsRepeatedLock.HasValue && lockResult.IsRepeatedLock.Value;
            recordLocksResult.IsRepeatedLocks.Add(recordLocksResult.IsRepeatedLock);

            return recordLocksResult;
        }

        /// <summary>
        /// An empty list returns success without any service call. Records are grouped by Name, and
        /// each group gets one BatchUnlock call. For example, two KyuyoTaikei records and one Bumon
        /// record lead to two calls, which run at the same time.
        /// </summary>
        private static BusinessResult BatchUnlockPay(string callerId, List<BEExclusiveRecord> recordList)
        {
            if (recordList.Count < 1)
            {
                return new BusinessResult();
            }

            var resultList = new List<BusinessResult>();

            var unlockTaskList = recordList
                    .ToLookup(target => target.Name)
                    .Select(target => new Func<BusinessResult>(
                        () => CPExclusiveRecordFactory.Create().BatchUnlock(callerId, target.ToList())
                    ));

            var lockObject = new object();

            // Parallel.Invoke blocks until every unlock finishes. List<T> is not thread-safe, so
            // each result is added under lockObject.
            Parallel.Invoke(unlockTaskList.Select(func => new Action(() =>
            {
                var result = func.Invoke();
                lock (lockObject)
                {
                    resultList.Add(result);
                }
            })).ToArray());

            // resultList is filled in completion order, so when several groups fail, the one
            // returned can differ from run to run.
            var fResult = resultList.Find(result => result.Status != BusinessStatus.Success);

            if (fResult != null)
            {
                return fResult;
            }

            return new BusinessResult();
        }

        #endregion

        /// <summary>
        /// An empty dictionary returns success without loading anything. The holders are filled in
        /// place. The steps run in this order: build the helpers, sync the cache, run the loads,
        /// apply the data, then set the images.
        /// </summary>
        private BusinessResult LoadMastersPay(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict,
                                            List<BEShainInformation> shainInfoHolder, BEMasterInformation masterHolder, List<BEShainReserve> shainReserveHolder, List<BEJPMasterSync> masterSyncHolder)
        {
            if (payIdListDict.Count < 1)
            {
                return new BusinessResult();
            }

            var loadHelpers = new List<IDataLoadHelper>();

            /* 社員情報 */
            var shainInfoLoadHelper = GetLoadHelper_ShainInfo(payIdListDict, shainInfoHolder);
            if (shainInfoLoadHelper != null)
            {
                loadHelpers.Add(shainInfoLoadHelper);
            }

            /* 社員情報-画像 */
            var shainImageListHolder = new List<BEShainImage>();
            // Images go into a local holder and are merged into shainInfoHolder only after every
            // load has succeeded.
            var payShainImageLoadHelper = GetLoadHelper_ShainImage(payIdListDict, shainImageListHolder);
            if (payShainImageLoadHelper != null)
            {
                loadHelpers.Add(payShainImageLoadHelper);
            }            

            /* 受入マスタ同期情報 */
            loadHelpers.Add(GetLoadHelper_PayJPMasterSync(payIdListDict, masterSyncHolder));

            /* 社員給与情報 */
            var shainReserveLoadHelper = GetLoadHelper_ShainReserve(payIdListDict, shainReserveHolder);
            if (shainReserveLoadHelper != null)
            {
                loadHelpers.Add(shainReserveLoadHelper);
            }

            /* 給与体系マスタ */
            var kyuyoTaikeiLoadHelper = GetLoadHelper_KyuyoTaikei(payIdListDict, masterHolder);
            if (kyuyoTaikeiLoadHelper != null)
            {
                loadHelpers.Add(kyuyoTaikeiLoadHelper);
            }

            /* 部門マスタ */
            var bumonLoadHelper = GetLoadHelper_Bumon(payIdListDict, masterHolder);
            if (bumonLoadHelper != null)
            {
                loadHelpers.Add(bumonLoadHelper);
            }

            /* 役職マスタ */
            var yakushokuLoadHelper = GetLoadHelper_Yakushoku(payIdListDict, masterHolder);
            if (yakushokuLoadHelper != null)
            {
                loadHelpers.Add(yakushokuLoadHelper);
            }

            /* 社会保険マスタ */
            var shakaiHokenLoadHelper = GetLoadHelper_ShakaiHoken(payIdListDict, masterHolder);
            if (shakaiHokenLoadHelper != null)
            {
                loadHelpers.Add(shakaiHokenLoadHelper);
            }

            /* 雇用保険区分マスタ */
            var koyoHokenLoadHelper = GetLoadHelper_KoyoHoken(payIdListDict, masterHolder);
            if (koyoHokenLoadHelper != null)
            {
                loadHelpers.Add(koyoHokenLoadHelper);
            }

            /* 会社情報 */
            loadHelpers.Add(GetLoadHelper_Kaisha(masterHolder));

            /* キャッシュの同期 */
            var cacheResult = SyncCacheMastersPay(loadHelpers);

            // A failed cache sync returns before any helper loads data.
            if (cacheResult.Status != BusinessStatus.Success)
            {
                return cacheResult;
            }          

            // Each helper's Result is read below, after this call returns.
            loadHelpers.RunDataLoad(null, false);

            // Find has a side effect here: SetData runs for each successful helper, in list order,
            // until the first failing one. Helpers after a failure never apply their data, so the
            // holders can be partly filled when an error is returned.
            var errorHelper = loadHelpers.Find(helper =>
            {
                if (((BusinessResult)helper.Result).Status != BusinessStatus.Success)
                {
                    return true;
                }

                helper.SetData();
                return false;
            });

            // On error, images are not attached, and the first failing helper's result is
            // returned.
            if(errorHelper != null)
            {
                return (BusinessResult)errorHelper.Result;
            }

            /* 社員画像の設定 */
            SetShainImage(shainInfoHolder, shainImageListHolder);

            return new BusinessResult();
        }

        /// <summary>
        /// Uses a lookup keyed by ShainId. A missing key gives an empty sequence, so an employee
        /// with no images gets an empty list rather than null. For example, images for ids 1, 1 and
        /// 3 give employee 1 two images, employee 3 one image, and employee 2 none.
        /// </summary>
        private void SetShainImage(List<BEShainInformation> shainInfoList, List<BEShainImage> shainImageList)
        {
            var imageLookup = shainImageList.ToLookup(target => target.ShainId);

            shainInfoList.ForEach(shainInfo =>
            {
                shainInfo.ShainImage = imageLookup[shainInfo.Shain.Id].ToList();
            });
        }

        #region ロードヘルパー

        /// <summary>
        /// Always returns a helper. It asks for the requested types plus the types they depend on:
        /// Org or StaffPayTaikei adds PayItemName, and Staff or StaffBelong adds Post and Org. The
        /// HashSet drops duplicates. For example, {Staff} becomes {Staff, Post, Org}.
        /// </summary>
        private PayJPMasterSyncLoadHelper GetLoadHelper_PayJPMasterSync(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict , List<BEJPMasterSync> masterSyncHolder)
        {
            var masterTypeAll = new HashSet<JPIntegrationMasterType>(payIdListDict.Keys);
            var condition = new BEJPMasterSyncCondition() { MasterTypeOperator = WhereQueryOperator.In };

            if (payIdListDict.ContainsKey(JPIntegrationMasterType.Org) || payIdListDict.ContainsKey(JPIntegrationMasterType.StaffPayTaikei))
            {
                masterTypeAll.Add(JPIntegrationMasterType.PayItemName);
            }//給与体系系

            if (payIdListDict.ContainsKey(JPIntegrationMasterType.Staff) || payIdListDict.ContainsKey(JPIntegrationMasterType.StaffBelong))
            {
                masterTypeAll.Add(JPIntegrationMasterType.Post);
                masterTypeAll.Add(JPIntegrationMasterType.Org);
            }

            condition.MasterTypeCollection = masterTypeAll.ToList();

            return new PayJPMasterSyncLoadHelper(masterSyncHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Company data is loaded for every run, with no condition.
        /// </summary>
        private KaishaLoadHelper GetLoadHelper_Kaisha(BEMasterInformation masterHolder)
        {
            return new KaishaLoadHelper(masterHolder, m_ClientInfo.CallerId);
        }

        /// <summary>
        /// When StaffBelong is present, the whole position master is loaded so that any employee's
        /// position can be resolved. When only Post is present, loading is limited to its ids,
        /// unless that list is empty, in which case everything is loaded.
        /// </summary>
        private YakushokuLoadHelper GetLoadHelper_Yakushoku(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict, BEMasterInformation masterHolder)
        {
            var isYakushokuShain = payIdListDict.ContainsKey(JPIntegrationMasterType.StaffBelong);
            if (!isYakushokuShain && !payIdListDict.ContainsKey(JPIntegrationMasterType.Post))
            {
                return null;
            }

            var condition = new BEYakushokuCondition() { ByCache = true };

            List<int> midasiIds;
            if (!isYakushokuShain && payIdListDict.TryGetValue(JPIntegrationMasterType.Post, out midasiIds) && midasiIds.Count > 0)
            {
                condition.IdCollection = midasiIds;
                condition.IdOperator = WhereQueryOperator.In;
            }

            return new YakushokuLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Loads the whole position master from the cache, with no id filter.
        /// </summary>
        private YakushokuLoadHelper GetLoadHelper_Yakushoku(BEMasterInformation masterHolder)
        {
            var condition = new BEYakushokuCondition() { ByCache = true };
            return new YakushokuLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Both the social insurance master and the employment insurance master are needed only
        /// when StaffShaho is present. Neither is filtered by id.
        /// </summary>
        private ShakaiHokenLoadHelper GetLoadHelper_ShakaiHoken(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict, BEMasterInformation masterHolder)
        {
            if (!payIdListDict.ContainsKey(JPIntegrationMasterType.StaffShaho))
            {
                return null;
            }

            var condition = new BEShakaiHokenCondition() { ByCache = true };
            return new ShakaiHokenLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Unconditional variant: loads the whole master from the cache.
        /// </summary>
        private ShakaiHokenLoadHelper GetLoadHelper_ShakaiHoken(BEMasterInformation masterHolder)
        {
            var condition = new BEShakaiHokenCondition() { ByCache = true };
            return new ShakaiHokenLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        private KoyoHokenLoadHelper GetLoadHelper_KoyoHoken(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict, BEMasterInformation masterHolder)
        {
            if (!payIdListDict.ContainsKey(JPIntegrationMasterType.StaffShaho))
            {
                return null;
            }

            var condition = new BEKoyoHokenCondition() { ByCache = true };
            return new KoyoHokenLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Unconditional variant: loads the whole master from the cache.
        /// </summary>
        private KoyoHokenLoadHelper GetLoadHelper_KoyoHoken(BEMasterInformation masterHolder)
        {
            var condition = new BEKoyoHokenCondition() { ByCache = true };
            return new KoyoHokenLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Loads the whole master from the cache, with no id filter.
        /// </summary>
        private NoufuLoadHelper GetLoadHelper_Noufu(BEMasterInformation masterHolder)
        {
            var condition = new BENoufuCondition() { ByCache = true };
            return new NoufuLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Loads the whole master from the cache, with no id filter.
        /// </summary>
        private KubunMokutekiLoadHelper GetLoadHelper_KubunMokuteki(BEMasterInformation masterHolder)
        {
            var condition = new BEKubunMokutekiCondition() { ByCache = true };
            return new KubunMokutekiLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Org or StaffPayTaikei needs the full pay structure master, so no id filter is applied.
        /// PayItemName alone limits loading to its ids, unless the list is empty. For example,
        /// {Org} loads everything with no item flag, while {PayItemName: [4]} loads id 4 with the
        /// Koumoku flag.
        /// </summary>
        private KyuyoTaikeiLoadHelper GetLoadHelper_KyuyoTaikei(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict, BEMasterInformation masterHoler)
        {
            var isNenpouShatu = payIdListDict.ContainsKey(JPIntegrationMasterType.Org) || payIdListDict.ContainsKey(JPIntegrationMasterType.StaffPayTaikei);
            if (!isNenpouShatu && !payIdListDict.ContainsKey(JPIntegrationMasterType.PayItemName))
            {
                return null;
            }

            var condition = new BEKyuyoTaikeiCondition() { KyuyoTaikeiAcquireFlags = GetKyuyoTaikeiAcquireFlags(payIdListDict.Keys), ByCache = true };

            List<int> midasiIds;
            if (!isNenpouShatu && payIdListDict.TryGetValue(JPIntegrationMasterType.PayItemName, out midasiIds) && midasiIds.Count > 0)
            {
                condition.IdCollection = midasiIds;
                condition.IdOperator = WhereQueryOperator.In;
            }

            return new KyuyoTaikeiLoadHelper(masterHoler, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Adds Koumoku only when PayItemName or StaffPayTaikei is among the types; any other set
        /// gives None.
        /// </summary>
        private KyuyoTaikeiAcquireFlags GetKyuyoTaikeiAcquireFlags(IEnumerable<JPIntegrationMasterType> masterTypeList)
        {
            var flag = KyuyoTaikeiAcquireFlags.None;
            if (masterTypeList.Contains(JPIntegrationMasterType.PayItemName) || masterTypeList.Contains(JPIntegrationMasterType.StaffPayTaikei))
            {
                flag |= KyuyoTaikeiAcquireFlags.Koumoku;
            }
            return flag;
        }

        /// <summary>
        /// Variant without the dictionary: the flags come from the given list, and the whole master
        /// is loaded.
        /// </summary>
        private KyuyoTaikeiLoadHelper GetLoadHelper_KyuyoTaikei(List<JPIntegrationMasterType> masterTypeList, BEMasterInformation masterHoler)
        {
            var condition = new BEKyuyoTaikeiCondition() { KyuyoTaikeiAcquireFlags = GetKyuyoTaikeiAcquireFlags(masterTypeList), ByCache = true };
            return new KyuyoTaikeiLoadHelper(masterHoler, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// Loads the whole master from the cache, with no id filter.
        /// </summary>
        private SikyubiLoadHelper GetLoadHelper_Sikyubi(BEMasterInformation masterHolder)
        {
            var condition = new BESikyubiCondition() { ByCache = true };
            return new SikyubiLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// The department master is loaded whole, with Children set to false, when Org, StaffBelong
        /// or StaffPayTaikei is present; otherwise the method returns null.
        /// </summary>
        private BumonLoadHelper GetLoadHelper_Bumon(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict, BEMasterInformation masterHolder)
        {
            var isShainInfo = payIdListDict.ContainsKey(JPIntegrationMasterType.Org) || payIdListDict.ContainsKey(JPIntegrationMasterType.StaffBelong)
                || payIdListDict.ContainsKey(JPIntegrationMasterType.StaffPayTaikei);
            if (!isShainInfo)
            {
                return null;
            }

            var condition = new BEBumonCondition()
            {
                Children = false,
                ByCache = true
            };

            return new BumonLoadHelper(masterHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        private BumonLoadHelper GetLoadHelper_Bumon(BEMasterInformation masterHoler)
        {
            var condition = new BEBumonCondition()
            {
                Children = false,
                ByCache = true
            };

            return new BumonLoadHelper(masterHoler, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// The ids are gathered the same way as in GetBatchLockFunction_ShainInfo, so the loaded
        /// employees match the locked ones. The acquire type comes from
        /// m_JkIntegrationController.ActiveMasterTypeList rather than from the dictionary keys, so
        /// the sub-data fetched reflects every active type.
        /// </summary>
        private ShainInfoLoadHelper GetLoadHelper_ShainInfo(Dictionary<JPIntegrationMasterType, List<int>> payIdListDict, List<BEShainInformation> shainInfoHolder)
        {
            var shainIds = payIdListDict.Where(pair => JkAutoIntegrationTool.IsStaffMasterType(pair.Key)).SelectMany(pair => pair.Value).Distinct().ToList();

            if (shainIds.Count < 1)
            {
                return null;
            }

            var condition = new BEShainInformationCondition()
            {
                ShainAcquireType = GetLoadShainAcquireType(m_JkIntegrationController.ActiveMasterTypeList),
                IdCollection = shainIds,
                IdOperator = WhereQueryOperator.In,
                ByCache = true
            };

            return new ShainInfoLoadHelper(shainInfoHolder, m_ClientInfo.CallerId) { BaseCondition = condition };
        }

        /// <summary>
        /// ORs together the sub-data flags for each type, so repeated types do no harm and types
        /// without a case add nothing. An empty input gives None. For example, {StaffFamily,
        /// StaffShaho} gives ShainFuyou | ShainNencho | ShainShaho | ShainKoyo.
        /// </summary>
        private static ShainAcquireType GetLoadShainAcquireType(IEnumerable<JPIntegrationMasterType> masterTypes)
        {
            ShainAcquireType loadShainAcquireType = ShainAcquireType.None;

            foreach (var masterType in masterTypes)
            {
                switch (masterType)
                {
                    case JPIntegrationMasterType.Staff:
                        loadShainAcquireType |= ShainAcquireType.Shain | ShainAcquireType.ShainKingakuS | ShainAcquireType.ShainTekiyo;
                        break;
                    case JPIntegrationMasterType.StaffWork:
                        loadShainAcquireType |= ShainAcquireType.ShainTekiyo;
                        break;
                    // StaffAddress and StaffBelong share this case and need only ShainTekiyo, the
                    // same as StaffWork.
                    case JPIntegrationMasterType.StaffAddress:
                    case JPIntegrationMasterType.StaffBelong:
                        loadShainAcquireType |= ShainAcquireType.ShainTekiyo;
                        break;
                    case JPIntegrationMasterType.StaffFamily:
                        loadShainAcquireType |= ShainAcquireType.ShainFuyou | ShainAcquireType.ShainNencho;
                        break;
                    case JPIntegrationMasterType.StaffShaho:
                        loadShainAcquireType |= ShainAcquireType.ShainShaho | ShainAcquireType.ShainKoyo;
                        break;
                    case JPIntegrationMasterType.StaffPay:
                        loadShainAcquireType |= ShainAcquireType.Shain | ShainAcquireType.ShainKingakuS;
                        break;
                }
            }

            return loadShainAcquireType;
        }


        #endregion

    }
}
