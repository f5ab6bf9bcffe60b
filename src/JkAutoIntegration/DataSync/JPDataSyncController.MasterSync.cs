/*
 * Builds and registers the paired master-sync records that link a Pay-side master to its Jk-side
 * counterpart, and releases Jk program locks held for the masters being synced. The two records of
 * a pair mirror each other's MasterId and PairMasterId and get the same UpdateTime, because every
 * record for one sync ID takes its time from m_MasterSyncTimeDict. UpdateJPMasterSync hands the
 * Pay list and the Jk list to JkAutoIntegrationTool.ExecuteAsync, and a successful Pay write also
 * overwrites the cached entries in m_PayJPMasterSyncDict. UnlockProgramJk turns sync target kinds
 * into master types, unlocks the Jk process IDs recorded for them and then forgets those entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 受入マスタ同期処理のコントローラです（同期情報の作成・登録、同期対象の種類の変換、人給のプログラムロック解除）。
    /// </summary>
    public partial class JPDataSyncController
    {
        /// <summary>同期IDごとの同期日時（対になる給与・人給の同期情報に同じ更新日時を付けます）</summary>
        private readonly Dictionary<Guid, DateTime> m_MasterSyncTimeDict = new Dictionary<Guid, DateTime>();

        /// <summary>
        /// 同期対象の種類を人給自動連動マスターの種類に変換します。
        /// </summary>
        /// <param name="dataSyncMasterType">同期対象の種類</param>
        /// <returns>人給自動連動マスターの種類</returns>
        private static JPIntegrationMasterType ConvertMasterType(DataSyncMasterType dataSyncMasterType)
        {
            // Each kind maps to the master type of the same name, except StaffReserve, which folds
            // into Staff; callers that collect the results can therefore get Staff twice.
            switch (dataSyncMasterType)
            {
                case DataSyncMasterType.Comp:
                    return JPIntegrationMasterType.Comp;
                case DataSyncMasterType.Post:
                    return JPIntegrationMasterType.Post;
                case DataSyncMasterType.PayItemName:
                    return JPIntegrationMasterType.PayItemName;
                case DataSyncMasterType.Org:
                    return JPIntegrationMasterType.Org;
                case DataSyncMasterType.Staff:
                    return JPIntegrationMasterType.Staff;
                case DataSyncMasterType.StaffReserve:
                    // 社員の予約は社員のプログラムをロックします
                    return JPIntegrationMasterType.Staff;
                // Any other value, including a number cast to the enum that matches no member,
                // throws instead of being skipped, so UnlockProgramJk stops before it unlocks
                // anything.
                default:
                    throw new TormetoArgumentException("同期対象の種類が指定されていません。");
            }
        }

        /// <summary>
        /// 給与側の人給マスター同期情報を作成します。
        /// </summary>
        /// <param name="masterType">マスターの種類</param>
        /// <param name="payId">給与のマスターId</param>
        /// <param name="jkId">人給のマスターId</param>
        /// <param name="syncId">同期ID</param>
        /// <returns>給与側の同期情報</returns>
        private BEJPMasterSync CreateJPMasterSyncPay(JPIntegrationMasterType masterType, int payId, int jkId, Guid syncId)
        {
            // The Pay-side record is keyed by the Pay ID: with payId 10 and jkId 20 it gets
            // MasterId 10 and PairMasterId 20, while the Jk-side record below gets 20 and 10.
            return new BEJPMasterSync { MasterType = masterType, MasterId = payId, PairMasterId = jkId, SyncId = syncId, UpdateTime = this.GetMasterSyncTime(syncId) };
        }

        /// <summary>
        /// 人給側の人給マスター同期情報を作成します。
        /// </summary>
        /// <param name="masterType">マスターの種類</param>
        /// <param name="payId">給与のマスターId</param>
        /// <param name="jkId">人給のマスターId</param>
        /// <param name="syncId">同期ID</param>
        /// <returns>人給側の同期情報</returns>
        private BEJPMasterSync CreateJPMasterSyncJk(JPIntegrationMasterType masterType, int payId, int jkId, Guid syncId)
        {
            // Because this uses the same syncId as the Pay-side call, GetMasterSyncTime returns
            // the time it already stored, and both records carry one UpdateTime.
            return new BEJPMasterSync { MasterType = masterType, MasterId = jkId, PairMasterId = payId, SyncId = syncId, UpdateTime = this.GetMasterSyncTime(syncId) };
        }

        /// <summary>
        /// 同期IDの同期日時を返します（初めての同期IDは現在日時）。
        /// </summary>
        private DateTime GetMasterSyncTime(Guid syncId)
        {
            // The lookup and the insert happen under one lock, so two calls for a new sync ID
            // cannot store two different times.
            lock (m_MasterSyncTimeDict)
            {
                if (!m_MasterSyncTimeDict.TryGetValue(syncId, out var time))
                {
                    // Only the first call for a sync ID reads the clock; a Jk record created a few
                    // milliseconds after its Pay record still gets the Pay record's time.
                    time = DateTime.Now;
                    m_MasterSyncTimeDict[syncId] = time;
                }
                return time;
            }
        }

        /// <summary>
        /// 1件のマスターの同期情報を給与・人給の両方に登録します。
        /// </summary>
        /// <param name="masterType">マスターの種類</param>
        /// <param name="payId">給与のマスターId</param>
        /// <param name="jkId">人給のマスターId</param>
        /// <param name="syncId">同期ID</param>
        /// <returns>給与・人給の登録結果</returns>
        private BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> UpdateJPMasterSync(JPIntegrationMasterType masterType, int payId, int jkId, Guid syncId)
        {
            // The single pair is wrapped in one-element lists so that it goes through the same
            // batch path as the many-record case.
            return this.UpdateJPMasterSync(
                new List<BEJPMasterSync> { this.CreateJPMasterSyncPay(masterType, payId, jkId, syncId) },
                new List<BEJPMasterSync> { this.CreateJPMasterSyncJk(masterType, payId, jkId, syncId) });
        }

        /// <summary>
        /// 同期情報を給与・人給の両方に並行して登録します。
        /// </summary>
        /// <param name="payMasterSyncList">給与側の同期情報</param>
        /// <param name="jkMasterSyncList">人給側の同期情報</param>
        /// <returns>給与・人給の登録結果</returns>
        private BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> UpdateJPMasterSync(List<BEJPMasterSync> payMasterSyncList, List<BEJPMasterSync> jkMasterSyncList)
        {
            // An empty Jk list returns a new BusinessResult without calling the controller, just
            // as UpdateJPMasterSyncPay does for an empty Pay list; the NotAutoSetUpdateTime call
            // receives the UpdateTime already set on each record.
            return JkAutoIntegrationTool.ExecuteAsync(
                () => this.UpdateJPMasterSyncPay(payMasterSyncList),
                () => jkMasterSyncList.Count < 1 ? new BusinessResult() : m_JkIntegrationController.BatchModifyMasterSyncNotAutoSetUpdateTime(jkMasterSyncList));
        }

        /// <summary>
        /// 給与側の同期情報を登録します。
        /// </summary>
        /// <param name="payMasterSyncList">給与側の同期情報</param>
        /// <returns>登録結果</returns>
        private BusinessResult UpdateJPMasterSyncPay(List<BEJPMasterSync> payMasterSyncList)
        {
            // With nothing to write there is no server call, and the caller gets a fresh
            // BusinessResult.
            if (payMasterSyncList.Count < 1)
            {
                return new BusinessResult();
            }
            var result = CPJPMasterSyncFactory.Create().BatchModifyNotAutoSetUpdateTime(m_ClientInfo.CallerId, payMasterSyncList);
            // The cache changes only when the write succeeds, so after a failure
            // m_PayJPMasterSyncDict still holds what was read; it is keyed by (MasterType, Pay
            // MasterId), and the indexer adds a missing key or replaces an existing one.
            if (result.Status == BusinessStatus.Success)
            {
                // 読み込んだ給与側の同期情報も登録した内容にします（実行後の未同期状態はこれから作り直します）
                payMasterSyncList.ForEach(sync => m_PayJPMasterSyncDict[Tuple.Create(sync.MasterType, sync.MasterId)] = sync);
            }
            return result;
        }

        /// <summary>
        /// 同期するデータがあるかを返します。
        /// </summary>
        /// <param name="container">同期情報</param>
        /// <returns>どれかのマスターに同期するデータがあれば true</returns>
        private static bool ExistsEntities(SyncInfoContainer container)
        {
            // Only the list counts are checked, so an entity whose UnsyncContentDict is empty
            // still makes this return true.
            return container.KaishaEntityList.Count > 0
                || container.YakushokuEntityList.Count > 0
                || container.KyuyoTaikeiEntityList.Count > 0
                || container.BumonEntityList.Count > 0
                || container.ShainInfoEntityList.Count > 0;
        }

        /// <summary>
        /// 人給側の操作が終わっていないプログラムロックを解除します。
        /// </summary>
        /// <param name="dataSyncMasterTypeList">ロック解除する対象</param>
        /// <returns>解除結果</returns>
        private BusinessResult UnlockProgramJk(List<DataSyncMasterType> dataSyncMasterTypeList)
        {
            // An empty request returns at once and leaves m_LockedJkProcessDict untouched.
            if (dataSyncMasterTypeList.Count < 1) { return new BusinessResult(); }

            // Distinct collapses Staff and StaffReserve into one Staff entry; an unknown kind
            // throws here, before any unlock.
            var masterTypeList = dataSyncMasterTypeList.Select(target => ConvertMasterType(target)).Distinct().ToList();
            // Only master types that have a recorded process with an Id above 0 take part, and the
            // HashSet keeps a process shared by several types to a single ID.
            var processIdHash = new HashSet<int>(masterTypeList.Where(target => m_LockedJkProcessDict.ContainsKey(target)).Select(target => m_LockedJkProcessDict[target].Id).Where(processId => processId > 0));

            // With no process IDs, no unlock call is made.
            var result = processIdHash.Count < 1 ? new BusinessResult() : m_JkIntegrationController.UnlockProgram(processIdHash, false);
            // The entries for all requested types are removed whatever the unlock result was, and
            // so are entries whose Id was 0 or less.
            masterTypeList.ForEach(target => m_LockedJkProcessDict.Remove(target));
            return result;
        }
    }
}
