/*
 * Starts and ends pay-side exclusive program locks and reports the conflicts found when starting
 * them. LockPayProgramWithAllowingRepeated maps a master type to a pay lock program ID and starts
 * the lock, with or without an operation log. It then drops conflicts that belong to the caller's
 * own session, so only other sessions count. HasConflicted and ShowConflictedClientsDialog read
 * the resulting conflict lists, and the pay list is shown in preference to the JK list.
 * UnlockPayPrograms later ends each positive process ID and returns the last failure, if any.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// プログラムロック操作を行うための機能を提供します。
    /// </summary>
    public static class ProgramLockTool
    {
        /// <summary>
        /// プログラムIDに対応するマスタの起動が重複していた場合はロックに取得せずに取得できるプログラムのロックを開始します。
        /// </summary>
        /// <param name="clientInfo">呼出元のクライアント情報。</param>
        /// <param name="masterType">マスタの種類。</param>
        /// <param name="caption">キャプション。</param>
        /// <param name="outputOpLog">操作ログを出力する場合はtrue。</param>
        /// <returns>BaseFramework.BIExclusiveProcessResult。処理結果。</returns>
        /// <exception cref="TormetoArgumentException">想定していない <see cref="JPIntegrationMasterType"/> が指定されたとき。</exception>
        public static BIExclusiveProcessResult LockPayProgramWithAllowingRepeated(
            ClientProcessInfo clientInfo, JPIntegrationMasterType masterType, string caption, bool outputOpLog)
        {
            string programId = GetPayLockProgramId(masterType);
            BIExclusiveProcessResult result = outputOpLog
                ? CPPayExclusiveProcessFactory.Create().Start(clientInfo.CallerId, programId, caption)
                : CPPayExclusiveProcessFactory.Create().StartWithoutOpLog(clientInfo.CallerId, programId, caption);

            // When the client was launched by another client, locks held by that launching program
            // are also treated as the caller's own.
            bool isKicked = clientInfo.IsLaunchedByClient;

            // An entry is removed only when all three checks match: program ID, logged-on user and
            // this computer's name. For example, the same user running the same program on another
            // computer still counts as a conflict; a null list is skipped.
            result.ConflictedPrograms?.RemoveAll(
                target => 
                    (target.ProgramId == clientInfo.ProgramId
                        || isKicked && target.ProgramId == clientInfo.SourceProgramId)
                    && target.UserId == clientInfo.CallReceiver.LogOnUserId
                    && target.ComputerName == Tool.GetComputerName());

            return result;
        }

        private static string GetPayLockProgramId(JPIntegrationMasterType masterType)
        {
            switch (masterType)
            {
                // 給与では会社・部門の同期は社員の登録と同時に操作できないようにします
                case JPIntegrationMasterType.Comp:
                case JPIntegrationMasterType.Org:
                case JPIntegrationMasterType.Staff:
                    return "P110";
                case JPIntegrationMasterType.StaffPayTaikei:
                    return "P180";
                case JPIntegrationMasterType.StaffPay:
                    return "P130";
                case JPIntegrationMasterType.Post:
                    return "P210";
                case JPIntegrationMasterType.PayItemName:
                    return "P310";
                default:
                    // A master type without a pay lock mapping fails here, before any lock is
                    // started.
                    throw new TormetoArgumentException("想定されていないJPIntegrationMasterTypeが指定されました。");
            }
        }

        /// <summary>
        /// 給与の指定されたプログラムのロックを解除します。
        /// </summary>
        /// <param name="clientInfo">呼出元のクライアント情報。</param>
        /// <param name="processIds">給与排他処理IDの一覧。</param>
        /// <param name="outputOpLog">操作ログを出力する場合はtrue。</param>
        public static BusinessResult UnlockPayPrograms(ClientProcessInfo clientInfo, IEnumerable<int> processIds, bool outputOpLog)
        {
            // Chooses once between the logging and non-logging end calls; the factory is called
            // again for each ID.
            Func<int, BusinessResult> unlockPayProgram = processId => outputOpLog
                    ? CPPayExclusiveProcessFactory.Create().End(clientInfo.CallerId, processId)
                    : CPPayExclusiveProcessFactory.Create().EndWithoutOpLog(clientInfo.CallerId, processId);

            BusinessResult failedResult = null;
            // IDs of zero or less are skipped without any call, and every remaining ID is ended
            // even after an earlier failure.
            foreach (int processId in processIds.Where(id => id > 0))
            {
                BusinessResult result = unlockPayProgram(processId);
                if (result.Status != BusinessStatus.Success)
                {
                    // Only the last failing result is kept; if IDs 3 and 5 both fail, the result
                    // for 5 is returned.
                    failedResult = result;
                }
            }

            // With no failures, or no positive IDs at all, a new default BusinessResult is
            // returned.
            return failedResult ?? new BusinessResult();
        }

        /// <summary>
        /// ダイアログのタイトルにマスタ名を付与したテキストを返します。
        /// </summary>
        public static string ConcatMasterName(string text, JPIntegrationMasterType masterType)
        {
            // For example, text "X" gives "X - " followed by the master name.
            return text + " - " + JkAutoIntegrationTool.GetMasterName(masterType);
        }

        private static void ShowPayConflictedClientsDialog(IWin32Window owner, List<BEExclusiveProcess> conflictedClients)
        {
            // The dialog is disposed once the modal call returns.
            using (ConflictedClientsDialog dialog = new ConflictedClientsDialog(conflictedClients))
            {
                dialog.ShowDialog(owner);
            }
        }

        public static bool HasConflicted(BIExclusiveProcessResult result)
        {
            // A null list makes the lifted comparison false, so null and empty both mean no
            // conflict.
            return 0 < result.ConflictedPrograms?.Count;
        }

        /// <summary>
        /// 自整給連携処理の発生している競合しているクライアントを表示します。
        /// </summary>
        /// <param name="owner">オーナー。</param>
        /// <param name="jpResult">給与の実行結果の<see cref="BaseFramework.BIExclusiveProcessResult"/>と会計の実行結果の<see cref="BaseFramework.BIExclusiveProcessResult"/>。</param>
        public static void ShowConflictedClientsDialog(IWin32Window owner, BIPayJkAutoIntegrationResult<BIExclusiveProcessResult, BIExclusiveProcessResult> jpResult)
        {
            // Pay conflicts take precedence; once they are shown, JK conflicts are not displayed,
            // even if present.
            if (HasConflicted(jpResult.PayResult))
            {
                ShowPayConflictedClientsDialog(owner, jpResult.PayResult.ConflictedPrograms);
                return;
            }

            if (HasConflicted(jpResult.JkResult))
            {
                // Displaying JK conflicts is left to JkAutoIntegrationTool, which receives the JK
                // conflict list as is.
                JkAutoIntegrationTool.ShowConflictedClientsDialog(owner, jpResult.JkResult.ConflictedPrograms);
            }
        }
    }
}
