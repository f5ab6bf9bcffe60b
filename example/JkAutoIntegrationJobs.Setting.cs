using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;

namespace PayHost
{
    public static partial class JkAutoIntegrationJobs
    {
        /// <summary>
        /// jk-setting: the backend of the Jk link setting screen: log on as the current user, list and select the Jk data
        /// area, read, lock, change and write the link setting, check it against Pay's, then log on as the built-in user.
        /// </summary>
        public static int JkSetting(HostContext host, string[] args)
        {
            var output = host.Output;
            // LoadPay resets the Pay server and reloads it from the host data before the
            // controller is built, so every run starts from the same Pay state.
            LoadPay(host.Data);
            var rendo = host.Data.JinjiRendo;
            using (var messages = new MessageLog(output))
            using (var controller = new JkIntegrationSettingController(host.Data.JkClient.ToClientProcessInfo()))
            {
                var logOn = controller.LogOnSystemCurrentUser();
                output.WriteLine("LogOnSystemCurrentUser ({0}): {1}; data areas: {2}", host.Data.JkClient.LogOnUserId, Outcome(logOn), AreaNames(controller));
                // No session was opened, so this returns 2 without LogOffSystem. A failed area
                // selection below logs off first.
                if (logOn.Status != BusinessStatus.Success)
                {
                    return 2;
                }
                var selected = controller.SelectDataArea(rendo.DatabaseName);
                output.WriteLine("SelectDataArea {0}: {1}", rendo.DatabaseName, Outcome(selected));
                if (selected.Status != BusinessStatus.Success)
                {
                    controller.LogOffSystem();
                    return 2;
                }
                // The same area is selected a second time. The outcome is only printed, and the
                // job goes on whatever it is.
                output.WriteLine("SelectDataArea {0} again: {1}", rendo.DatabaseName, Outcome(controller.SelectDataArea(rendo.DatabaseName)));
                var programLock = controller.LockProgramSetting();
                output.WriteLine("LockProgramSetting: {0}", Outcome(programLock));
                // ConflictedClients can be null, and then no conflicts are printed.
                foreach (var client in programLock.ConflictedClients ?? new List<BEExclusiveProcess>())
                {
                    output.WriteLine("  conflicted: {0} {1} by {2}", client.ProgramId, client.ProgramName, client.UserId);
                }

                var before = controller.GetSetting();
                output.WriteLine("GetSetting: {0}", Outcome(before));
                PrintSetting(host, "setting before", before.Target);
                output.WriteLine("CheckAutoIntegrationId: {0}", controller.CheckAutoIntegrationId(rendo) ? "same" : "differs");
                PrintCheck(host, "CheckIntegrationSettings (Pay's setting)", controller.CheckIntegrationSettings(rendo, true));
                output.WriteLine("ValidateStartAutoIntegration: {0}", Outcome(controller.ValidateStartAutoIntegration()));

                // The changes apply to a clone, so rendo stays Pay's own setting. The checks after
                // ModifySetting can then compare Pay's setting and the changed one.
                var changed = (BEJinjiRendo)rendo.Clone();
                if (host.Data.JkSettingChange != null)
                {
                    // PopulateObject overwrites only the properties named in the JSON. Every other
                    // property keeps Pay's value.
                    JsonConvert.PopulateObject(host.Data.JkSettingChange.ToString(), changed);
                }
                output.WriteLine("IsRequierdIntegrationSetUp (changed): {0}", controller.IsRequierdIntegrationSetUp(changed) ? "yes" : "no");
                var locked = controller.LockSetting();
                output.WriteLine("LockSetting: {0}", Outcome(locked));
                // ModifySetting and UnlockSetting run only while the lock is held. The setting is
                // read again either way.
                if (locked.Status == BusinessStatus.Success)
                {
                    var modified = controller.ModifySetting(controller.CopyToPayIntegrationSetting(changed), true);
                    output.WriteLine("ModifySetting: {0}", Outcome(modified));
                    output.WriteLine("UnlockSetting: {0}", Outcome(controller.UnlockSetting()));
                }
                var after = controller.GetSetting();
                PrintSetting(host, "setting after", after.Target);
                PrintCheck(host, "CheckIntegrationSettings (Pay's setting)", controller.CheckIntegrationSettings(rendo, true));
                PrintCheck(host, "CheckIntegrationSettings (changed setting)", controller.CheckIntegrationSettings(changed, true));
                var keta = controller.CheckSyncCodeLength(changed);
                // An empty result means the sync code lengths passed. Anything else is the
                // message, printed trimmed.
                output.WriteLine("CheckSyncCodeLength: {0}", string.IsNullOrEmpty(keta) ? "ok" : keta.Trim());
                controller.LogOffSystem();
                output.WriteLine("LogOffSystem");

                // The built-in log-on comes after LogOffSystem, and the data area list is printed
                // again for that user.
                var builtin = controller.LogOnSystemBuiltinUser();
                output.WriteLine("LogOnSystemBuiltinUser: {0}; data areas: {1}", Outcome(builtin), AreaNames(controller));
                controller.LogOffSystem();
                output.WriteLine("LogOffSystem");
                // Returns 0 even when the lock or the modify failed. Those outcomes appear only in
                // the output.
                return 0;
            }
        }

        private static string AreaNames(JkIntegrationSettingController controller)
        {
            return string.Join(", ", controller.CommonDataAreaList.Select(area => area.Name));
        }

        private static void PrintSetting(HostContext host, string label, BEPayIntegrationSetting setting)
        {
            if (setting == null)
            {
                host.Output.WriteLine("{0}: none", label);
                return;
            }
            // Only flags equal to 1 are listed by name. For example, Comp 1, Post 0 and Org 1
            // print "Comp Org".
            var flags = new[]
            {
                ("Comp", setting.AutoFlag_Comp), ("Post", setting.AutoFlag_Post), ("PayItemName", setting.AutoFlag_PayItemName),
                ("Org", setting.AutoFlag_Org), ("StaffBasic", setting.AutoFlag_StaffBasic), ("StaffFaceImage", setting.AutoFlag_StaffFaceImage),
                ("StaffWork", setting.AutoFlag_StaffWork), ("StaffBelong", setting.AutoFlag_StaffBelong), ("StaffAddress", setting.AutoFlag_StaffAddress),
                ("StaffMapImage", setting.AutoFlag_StaffMapImage), ("StaffPay", setting.AutoFlag_StaffPay), ("StaffShaho", setting.AutoFlag_StaffShaho),
                ("StaffFamily", setting.AutoFlag_StaffFamily),
            };
            host.Output.WriteLine("{0}: Pay data area {1}, auto {2}, auto masters [{3}], Org direction {4}, application time staff/retired/org-post/pay-system {5}/{6}/{7}/{8}, cutoff day {9}, day {10}, next month {11}",
                label, setting.DataAreaName, setting.AutoFlag, string.Join(" ", flags.Where(f => f.Item2 == 1).Select(f => f.Item1)),
                setting.AutoDirectionType_Org, setting.AutoApplicationTime_StaffWork, setting.AutoApplicationTime_Retired,
                setting.AutoApplicationTime_OrgPost, setting.AutoApplicationTime_PayItemName, setting.AutoApplicationTime_CutoffDay,
                setting.AutoApplicationTime_Day, setting.AutoApplicationTime_NextMonth ? "yes" : "no");
        }

        private static void PrintCheck(HostContext host, string label, CheckAutoFlagsResult check)
        {
            // When the check failed, AutoFlagDict is not read and only the outcome is printed.
            if (check.Status != BusinessStatus.Success)
            {
                host.Output.WriteLine("{0}: {1}", label, Outcome(check));
                return;
            }
            // Lists only the masters whose flag is Valid.
            host.Output.WriteLine("{0}: ok; auto [{1}]", label,
                string.Join(" ", check.AutoFlagDict.Where(pair => pair.Value == AutoIntegrationFlag.Valid).Select(pair => pair.Key)));
        }
    }
}
