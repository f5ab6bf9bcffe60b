using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.UITools;

namespace PayHost
{
    /// <summary>
    /// Jobs of the Jk auto-integration controllers, run the way a Pay screen runs them: start the integration, the link
    /// setting, the status dialog, the write-through of master edits, the compare and copy of Pay and Jk data.
    /// </summary>
    public static partial class JkAutoIntegrationJobs
    {
        /// <summary>jk-start: Initialize, StartUpWithLockProgram for the program's masters, the mode, then Shutdown.</summary>
        public static int JkStart(HostContext host, string[] args)
        {
            var output = host.Output;
            LoadPay(host.Data);
            // CheckJkInstalled is static and runs before any controller exists. Its result is only
            // printed.
            output.WriteLine("CheckJkInstalled: {0}", JkAutoIntegrationController.CheckJkInstalled().BusinessValue ? "installed" : "not installed");
            using (var messages = new MessageLog(output))
            using (var controller = new JkAutoIntegrationController(host.Data.JkClient.ToClientProcessInfo()))
            {
                // A failed start still calls Shutdown and returns 2.
                if (!Start(host, controller, host.Data.JkClient.LockMasters))
                {
                    controller.Shutdown();
                    return 2;
                }
                // Locks are printed before and after Shutdown, so the output shows what Shutdown
                // releases.
                PrintProgramLocks(host, "program locks");
                controller.Shutdown();
                output.WriteLine("Shutdown");
                PrintProgramLocks(host, "program locks");
                return 0;
            }
        }

        /// <summary>
        /// Starts the integration as a Pay screen does when it loads: Initialize, then StartUpWithLockProgram. A warning is
        /// shown the way the screen shows it. Returns whether the screen may go on.
        /// </summary>
        private static bool Start(HostContext host, JkAutoIntegrationController controller, List<JPIntegrationMasterType> masters)
        {
            var output = host.Output;
            var caption = host.Data.JkClient.Caption;
            var initialized = controller.Initialize();
            output.WriteLine("Initialize: {0}", Outcome(initialized));
            // When Initialize fails, StartUpWithLockProgram is never called.
            if (initialized.Status != BusinessStatus.Success)
            {
                JkAutoIntegrationTool.ShowExclamation(null, initialized, caption);
                return false;
            }
            var started = controller.StartUpWithLockProgram(masters);
            output.WriteLine("StartUpWithLockProgram {0}: {1}", string.Join(",", masters), Outcome(started));
            if (started.Status != BusinessStatus.Success)
            {
                // Only one warning is shown. Conflicting clients take precedence, then a failed
                // company sync, then the generic exclamation.
                if (started.ConflictedClients != null && started.ConflictedClients.Count > 0)
                {
                    foreach (var client in started.ConflictedClients)
                    {
                        output.WriteLine("  conflicted: {0} {1} by {2} ({3}) on {4}", client.ProgramId, client.ProgramName, client.UserId,
                            client.UserName, client.ComputerName);
                    }
                    JkAutoIntegrationTool.ShowConflictedClientsDialog(null, started.ConflictedClients);
                }
                else if (!started.IsCompSynced)
                {
                    JkAutoIntegrationTool.ShowCompSyncErrorMessageBox_ByStartUpError(null, caption);
                }
                else
                {
                    JkAutoIntegrationTool.ShowExclamation(null, started, caption);
                }
                return false;
            }
            output.WriteLine("mode: {0}", controller.GetIntegrationModeString().Trim());
            foreach (var master in masters)
            {
                // Each requested master is looked up in AutoFlagDict. Any flag other than Valid
                // prints as manual.
                output.WriteLine("  {0}: {1}", master, controller.AutoFlagDict[master] == AutoIntegrationFlag.Valid ? "auto" : "manual");
            }
            output.WriteLine("  Org editable in Pay: {0}", controller.EditModeOrg ? "yes" : "no");
            return true;
        }

        /// <summary>
        /// Puts the Pay program's database into the Pay server: the company, masters, staff, the Jk link setting, the
        /// system area, Pay's sync ids and department security; Jk's sync ids paired with them; Pay's installed version.
        /// </summary>
        public static void LoadPay(HostData data)
        {
            // Reset comes first, so the server holds only this host data.
            PayServer.Reset();
            PayServer.Table<BEKaisha>().Create(data.Kaisha);
            data.Bumon.ForEach(b => PayServer.Table<BEBumon>().Create(b));
            data.Yakushoku.ForEach(y => PayServer.Table<BEYakushoku>().Create(y));
            data.KyuyoTaikei.ForEach(t => PayServer.Table<BEKyuyoTaikei>().Create(t));
            foreach (var shain in data.Shain)
            {
                // The first ShainShozoku row with the staff code supplies the department and post.
                // Without one, the staff keeps its own BumonId and YakushokuId.
                var shozoku = data.ShainShozoku.FirstOrDefault(s => s.ShainCode == shain.Shain.Code);
                if (shozoku != null)
                {
                    shain.Shain.BumonId = shozoku.BumonId;
                    shain.Shain.YakushokuId = shozoku.YakushokuId;
                }
                // Only sync rows for this staff id and a staff master type go into the dictionary.
                // They are set before Create, so the staff is stored with them.
                foreach (var sync in data.JPMasterSync.Where(s => s.MasterId == shain.Id && BEShainInformation.StaffJPIntegrationMasterTypes.Contains(s.MasterType)))
                {
                    shain.ShainSyncIdDictionary[sync.MasterType] = sync.SyncId;
                }
                PayServer.Table<BEShainInformation>().Create(shain);
            }
            PayServer.Table<BEJinjiRendo>().Create(data.JinjiRendo);
            PayServer.Table<BECommonSystem>().Create(data.CommonSystem);
            // Pay's sync ids go in as one batch through CPJPMasterSync, after the staff exist.
            new CPJPMasterSync().BatchModifyNotAutoSetUpdateTime(data.JkClient.CallerId, data.JPMasterSync);
            data.BumonSecurity.ForEach(s => PayServer.Table<BEBumonSecurity>().Create(s));

            // Null ids become empty strings. If the app is not a registered JkApplication or has
            // no such area, the Jk pairs are skipped.
            var area = (IntegrationRegistry.Find(data.JkClient.IntegrationAppId ?? string.Empty) as JkApplication)?.GetDataArea(data.JinjiRendo.DatabaseName ?? string.Empty);
            if (area != null)
            {
                data.JkMasterSyncPairs.ForEach(pair => area.PairMasterSync((int)pair.MasterType, pair.MasterId, pair.PairMasterId));
            }

            // With no PayVersion the version file is deleted, so a file from an earlier run cannot
            // stay in effect.
            if (data.PayVersion == null)
            {
                File.Delete(VersionSettings.FilePath);
            }
            else
            {
                using (var stream = File.Create(VersionSettings.FilePath))
                {
                    new XmlSerializer(typeof(VersionSettings)).Serialize(stream, data.PayVersion);
                }
            }
        }

        internal static void PrintProgramLocks(HostContext host, string label)
        {
            var area = (IntegrationRegistry.Find(host.Data.JkClient.IntegrationAppId ?? string.Empty) as JkApplication)?.GetDataArea(host.Data.JinjiRendo.DatabaseName ?? string.Empty);
            // Without a Jk data area, the Jk side prints as an empty list.
            var jkLocks = area == null ? new List<string>() : area.ProgramLocks();
            var payLocks = PayServer.Table<BEExclusiveProcess>().Find().Select(p => p.ProgramId + ": " + p.ProgramName + " (" + p.UserId + ")");
            host.Output.WriteLine("{0}: Jk [{1}], Pay [{2}]", label, string.Join("; ", jkLocks), string.Join("; ", payLocks));
        }

        internal static string Outcome(BusinessResult result)
        {
            if (result.Status == BusinessStatus.Success)
            {
                return "ok";
            }
            // Status, then the error code in brackets if there is one, then the message on one
            // line. For example: "Error [E01] text".
            return string.Format("{0} {1}{2}", result.Status, string.IsNullOrEmpty(result.ErrorCode) ? string.Empty : "[" + result.ErrorCode + "] ",
                (result.ErrorMessage ?? string.Empty).Replace(Environment.NewLine, " "));
        }

        /// <summary>Prints each message box the code shows while it is alive.</summary>
        private sealed class MessageLog : IDisposable
        {
            private readonly TextWriter m_Output;

            public MessageLog(TextWriter output)
            {
                m_Output = output;
                MessageBoxRecord.Shown += OnShown;
            }

            private void OnShown(object sender, ShownMessageEventArgs e)
            {
                m_Output.WriteLine("message box ({0}, {1}): {2}", e.Kind, e.Caption, (e.Text ?? string.Empty).Replace(Environment.NewLine, " "));
            }

            public void Dispose()
            {
                MessageBoxRecord.Shown -= OnShown;
            }
        }
    }
}
