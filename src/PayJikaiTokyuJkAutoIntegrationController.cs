using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 次回等級の反映を人事の社員社保に連動する人事自動連動コントローラー
    /// </summary>
    public class PayJikaiTokyuJkAutoIntegrationController : JkAutoIntegrationController
    {
        /// <summary>
        /// 連動するマスタ（社員社保）
        /// </summary>
        private static readonly List<JPIntegrationMasterType> s_MasterTypeList = new List<JPIntegrationMasterType>() { JPIntegrationMasterType.StaffShaho };

        private readonly Form m_Owner;
        private readonly ClientProcessInfo m_ClientInfo;

        /// <summary>
        /// 社員社保が人事と自動連動しているかどうか
        /// </summary>
        public bool HasIntegrationTarget { get; private set; }

        /// <summary>
        /// PayJikaiTokyuJkAutoIntegrationControllerのインスタンスを初期化します
        /// </summary>
        /// <param name="owner">親画面のフォーム</param>
        /// <param name="clientInfo">親画面のクライアント情報</param>
        public PayJikaiTokyuJkAutoIntegrationController(Form owner, ClientProcessInfo clientInfo)
            : base(clientInfo)
        {
            this.m_Owner = owner;
            this.m_ClientInfo = clientInfo;
        }

        /// <summary>
        /// 人事自動連動を開始して、次回等級を反映する社員の人事社員をロックします（ロックは破棄時のログオフで解除されます）。
        /// </summary>
        /// <param name="shainIdList">次回等級を反映する社員のID</param>
        /// <param name="isShowWaitDialog">待機ダイアログを表示するかどうか</param>
        /// <returns>true: 開始できた（連動しない場合を含む）</returns>
        public bool StartJkAutoIntegration(List<int> shainIdList, bool isShowWaitDialog)
        {
            // The wait dialog only wraps the work. The result check and the error display are the
            // same either way.
            BusinessResult result = isShowWaitDialog
                ? PayDelayWaitDialogScope.Execute(() => StartJkAutoIntegrationCore(shainIdList), this.m_Owner, PayDelayWaitDialogScope.WaitMessageDefine.Prepare)
                : StartJkAutoIntegrationCore(shainIdList);

            if (result.Status != BusinessStatus.Success)
            {
                // Start errors are shown directly, never marshalled to the owner's thread.
                ShowError(result, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 次回等級を反映した社員の等級を人事社員に一括修正します。
        /// </summary>
        /// <param name="shainInfoList">次回等級を反映した社員（社員と社員社保）</param>
        /// <param name="masterInfo">給与マスター情報（社会保険）</param>
        /// <param name="isShowWaitDialog">待機ダイアログを表示するかどうか</param>
        /// <param name="isAsync">非同期で呼ばれているかどうか（エラーは親画面のスレッドで表示します）</param>
        /// <returns>true: 修正できた（連動しない場合を含む）</returns>
        public bool BatchModifyStaff(List<BEShainInformation> shainInfoList, BEMasterInformation masterInfo, bool isShowWaitDialog, bool isAsync)
        {
            // Only a successful start that found a link sets this. Without one, nothing is
            // modified and the call still reports success.
            if (!this.HasIntegrationTarget)
            {
                return true;
            }

            BusinessResult result = isShowWaitDialog
                ? PayDelayWaitDialogScope.Execute(() => BatchModifyStaffShahoTokyu(shainInfoList, masterInfo), this.m_Owner, PayDelayWaitDialogScope.WaitMessageDefine.Sync)
                : BatchModifyStaffShahoTokyu(shainInfoList, masterInfo);

            if (result.Status != BusinessStatus.Success)
            {
                ShowError(result, isAsync);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 人事自動連動を開始して、連動するときは社員に対応する人事社員をロックして取得します。
        /// </summary>
        private BusinessResult StartJkAutoIntegrationCore(List<int> shainIdList)
        {
            BusinessResult initializeResult = this.Initialize();
            if (initializeResult.Status != BusinessStatus.Success)
            {
                return initializeResult;
            }

            StartUpResult startUpResult = this.StartUp(s_MasterTypeList);
            if (startUpResult.Status != BusinessStatus.Success)
            {
                return startUpResult;
            }

            // A failed initialize or start returns before this line, so the flag keeps its
            // previous value. On a new instance that value is false.
            this.HasIntegrationTarget = startUpResult.HasIntegrationTarget;
            if (!this.HasIntegrationTarget)
            {
                return startUpResult;
            }

            // The lock list uses the paired staff ids, not the shain ids. Shain without a sync
            // record are simply not locked.
            return this.BatchLockStaff(FindPayMasterSync(shainIdList).ConvertAll(masterSync => masterSync.PairMasterId), s_MasterTypeList);
        }

        /// <summary>
        /// 社員社保の等級を人事社員にコピーして一括修正します。
        /// </summary>
        private BusinessResult BatchModifyStaffShahoTokyu(List<BEShainInformation> shainInfoList, BEMasterInformation masterInfo)
        {
            List<BEJPMasterSync> payMasterSyncList = FindPayMasterSync(shainInfoList.ConvertAll(shainInfo => shainInfo.Shain.Id));
            BECopyToStaffInformation copyInfo = this.CreateCopyToSaffInformation(s_MasterTypeList, payMasterSyncList, masterInfo, false);

            // ToDictionary throws on a duplicate key. Each cached staff id and each synced shain
            // id must appear only once.
            Dictionary<int, BEJPStaff> cachedJkStaffs = this.DataCache.Staff.TargetList.ToDictionary(staff => staff.Id);
            Dictionary<int, BEJPMasterSync> payMasterSyncDict = payMasterSyncList.ToDictionary(masterSync => masterSync.MasterId);

            List<BEJPStaff> jkStaffList = new List<BEJPStaff>();
            foreach (BEShainInformation shainInfo in shainInfoList)
            {
                BEJPMasterSync payMasterSync;
                BEJPStaff jkStaff;
                // A shain with no sync record, or whose paired staff is not in the cache, aborts
                // the whole batch before anything is sent.
                if (!payMasterSyncDict.TryGetValue(shainInfo.Shain.Id, out payMasterSync)
                    || !cachedJkStaffs.TryGetValue(payMasterSync.PairMasterId, out jkStaff))
                {
                    return CreateNotExistResult();
                }

                // This writes the sync id into the caller's shain info. Entries handled before a
                // later failure keep the id that was written.
                shainInfo.ShainSyncIdDictionary[JPIntegrationMasterType.StaffShaho] = payMasterSync.SyncId;

                // The copy is written into a clone, so the cached staff entry is not altered.
                BEJPStaff newJkStaff = (BEJPStaff)jkStaff.Clone();
                JkIntegrationValueCopier_ToJk.CopyToStaffShahoTokyu(shainInfo, newJkStaff, copyInfo);
                jkStaffList.Add(newJkStaff);
            }

            return this.BatchModifyStaff(s_MasterTypeList, jkStaffList);
        }

        /// <summary>
        /// 社員の社員社保の同期情報（給与側）を取得します。
        /// </summary>
        private List<BEJPMasterSync> FindPayMasterSync(List<int> shainIdList)
        {
            BEJPMasterSyncCondition condition = new BEJPMasterSyncCondition()
            {
                MasterTypeCollection = s_MasterTypeList,
                MasterTypeOperator = WhereQueryOperator.Equal,
            };

            // All staff-shaho sync records are fetched and then filtered in memory. An empty id
            // list yields an empty list.
            HashSet<int> shainIdHash = new HashSet<int>(shainIdList);
            return CPJPMasterSyncFactory.Create().Find(this.m_ClientInfo.CallerId, condition).Target
                .FindAll(masterSync => shainIdHash.Contains(masterSync.MasterId));
        }

        /// <summary>
        /// エラーを親画面に表示します。
        /// </summary>
        private void ShowError(BusinessResult result, bool isAsync)
        {
            // Invoke is used only when not already on the owner's thread. An async caller that is
            // on the UI thread shows the dialog directly.
            if (isAsync && this.m_Owner.InvokeRequired)
            {
                this.m_Owner.Invoke(new Action(() => JkAutoIntegrationTool.ShowExclamation(this.m_Owner, result, this.m_ClientInfo.Caption)));
                return;
            }

            JkAutoIntegrationTool.ShowExclamation(this.m_Owner, result, this.m_ClientInfo.Caption);
        }
    }
}
