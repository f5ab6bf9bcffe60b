using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using TORMETO.Pay.ClTools.JkAutoIntegration.API;

namespace PayHost
{
    /// <summary>
    /// The sessionless (API) link with Jk, run the way a web-API caller runs it: a process info instead of a client
    /// process, a Jk session per request carrying its user, then the controller's checks and writes.
    /// </summary>
    public static class JkApiJobs
    {
        /// <summary>The error-code prefix the web-API caller gives the controller.</summary>
        public const string ErrorCodePrefix = "API";

        /// <summary>
        /// jk-api: the caller's own Jk session (IsAppInstalled, Intialize, LogOn, SelectDataArea), then the controller:
        /// Initialize, StartUp, the sync checks, the Org writes, the staff insurance batch updates and the staff face
        /// image, each followed by what Jk holds; StartUpWithoutCodeLengthAndComp beside it; Shutdown.
        /// </summary>
        public static int JkApi(HostContext host, string[] args)
        {
            var output = host.Output;
            // Pay's data is loaded before the caller's session and the controller run against it.
            JkAutoIntegrationJobs.LoadPay(host.Data);
            var info = CreateProcessInfo(host.Data);
            // The job returns 2 only when Jk is installed but fails to initialize. An uninstalled
            // Jk carries on, so the controller can report it.
            if (!CallerSession(host, info))
            {
                return 2;
            }
            // The error code carries the API prefix, as a web-API caller sets it. Shutdown is
            // called on each path out of this block, besides the dispose.
            using (var controller = new JkAutoIntegrationControllerForAPI(info, host.Data.JkApi.Masters, true) { ErrorCode = ErrorCodePrefix })
            {
                if (!Start(host, controller))
                {
                    // Shutdown on failure too, so whatever StartUp took is released before the job
                    // returns.
                    controller.Shutdown();
                    return 2;
                }
                // When Jk is absent or the link is manual, nothing is written and the job ends
                // with 0, not as a failure.
                if (!controller.JkInstalled || !controller.IsJkAutoIntegration())
                {
                    output.WriteLine("manual link: nothing is written to Jk");
                    controller.Shutdown();
                    return 0;
                }
                CheckSync(host, controller);
                EditOrg(host, controller);
                EditStaff(host, controller);
                controller.Shutdown();
                output.WriteLine("Shutdown");
                // The program locks are printed after Shutdown to show what it released.
                PrintProgramLocks(host);
            }
            return 0;
        }

        /// <summary>The process info a web-API caller hands in: the Pay program, its caller id and caption, the Pay data area.</summary>
        public static JkAutoIntegrationPayAPIProcessInfo CreateProcessInfo(HostData data)
        {
            // Only the program, caller id, caption and Pay data area are handed in; the Jk user
            // comes from the caller's own session.
            return new JkAutoIntegrationPayAPIProcessInfo
            {
                ProgramId = data.JkClient.ProgramId,
                CallerId = data.JkClient.CallerId,
                Caption = data.JkClient.Caption,
                LogOnDataArea = data.JkClient.LogOnDataArea,
            };
        }

        /// <summary>
        /// The caller's own session with Jk: is Jk installed, prepare the calls, log on with a user id and password
        /// (a wrong one first), select the data area; each request carries them, Jk checks them on the first call.
        /// </summary>
        private static bool CallerSession(HostContext host, JkAutoIntegrationPayAPIProcessInfo info)
        {
            var output = host.Output;
            var api = host.Data.JkApi;
            using (var jkHost = new JkAutoIntegrationHostForAPI(info))
            {
                bool installed = jkHost.IsAppInstalled();
                output.WriteLine("IsAppInstalled: {0}", installed ? "yes" : "no");
                if (!installed)
                {
                    // A missing Jk is not a failure here; returning true lets the controller find
                    // and report it.
                    return true;
                }
                var initialized = jkHost.Intialize();
                output.WriteLine("Intialize: {0}", Outcome(initialized));
                if (initialized.Status != BusinessStatus.Success)
                {
                    return false;
                }
                // The wrong password runs first, so the refused log-on prints before the accepted
                // one. If both passwords are equal, both runs print "right".
                foreach (var password in new[] { api.WrongPassword, api.Password })
                {
                    output.WriteLine("LogOn {0} ({1} password): {2}", api.UserId, password == api.Password ? "right" : "wrong", Outcome(jkHost.LogOn(api.UserId, password)));
                    // Both log-on attempts select the data area and check the sessionless
                    // constraint, whatever the log-on result was.
                    output.WriteLine("  SelectDataArea {0}: {1}", host.Data.JinjiRendo.DatabaseName, Outcome(jkHost.SelectDataArea(host.Data.JinjiRendo.DatabaseName)));
                    output.WriteLine("  CheckSessionlessConstraint: {0}", Outcome(jkHost.CheckSessionlessConstraint()));
                }
            }
            return true;
        }

        /// <summary>Initialize and StartUp: Pay's link setting, then Jk checked and its programs locked.</summary>
        private static bool Start(HostContext host, JkAutoIntegrationControllerForAPI controller)
        {
            var output = host.Output;
            var initialized = controller.Initialize();
            output.WriteLine("Initialize: {0}; Jk installed: {1}; data area given: {2}", Outcome(initialized), controller.JkInstalled ? "yes" : "no",
                controller.IsDBNameNullOrEmpty ? "no" : "yes");
            // StartUp runs only after a successful Initialize.
            if (initialized.Status != BusinessStatus.Success)
            {
                return false;
            }
            var started = controller.StartUp();
            output.WriteLine("StartUp {0}: {1}; started: {2}", string.Join(",", controller.IntegrationMasterTypeList), Outcome(started), controller.IsStartedUp ? "yes" : "no");
            // The locks are printed before the status check, so a failed StartUp still shows what
            // Jk holds.
            PrintProgramLocks(host);
            if (started.Status != BusinessStatus.Success)
            {
                return false;
            }
            output.WriteLine("  auto: [{0}]; IsJkAutoIntegration: {1}", string.Join(" ", controller.ActiveMasterTypeList),
                controller.IsJkAutoIntegration() ? "yes" : "no");
            return true;
        }

        /// <summary>The code lengths and the sync ids of Pay and Jk compared.</summary>
        private static void CheckSync(HostContext host, JkAutoIntegrationControllerForAPI controller)
        {
            var output = host.Output;
            output.WriteLine("GetComp: {0}", Outcome(controller.GetComp(false)));
            // This is the first company row; with no row, First throws.
            var kaisha = PayServer.Table<BEKaisha>().Find().First();
            output.WriteLine("CheckSyncCodeLength (Pay {0}/{1}): {2}", kaisha.BumonCodeKeta, kaisha.ShainCodeKeta, Outcome(controller.CheckSyncCodeLength(kaisha)));
            var jkSyncs = controller.FindJPMasterSync(host.Data.JkApi.Masters).Target;
            foreach (var type in new[] { JPIntegrationMasterType.Comp, JPIntegrationMasterType.Org })
            {
                // The Pay sync row paired with Jk master 1, so paySync.PairMasterId is 1 and the
                // Jk row is looked up by it.
                var paySync = PayServer.Table<BEJPMasterSync>().Find(s => s.MasterType == type && s.PairMasterId == 1).First();
                // A missing Jk row gives null, which CheckSyncMatch receives and Sync prints as
                // "(no sync id)".
                var jkSync = jkSyncs.FirstOrDefault(s => s.MasterType == type && s.MasterId == paySync.PairMasterId);
                output.WriteLine("CheckSyncMatch {0} Pay {1}{2} / Jk {3}{4}: {5}", type, paySync.MasterId, Sync(paySync), jkSync?.MasterId, Sync(jkSync),
                    Outcome(controller.CheckSyncMatch(paySync, jkSync)));
            }
        }

        /// <summary>A department created, renamed, recoded and erased in Pay, each written to Jk by the controller.</summary>
        private static void EditOrg(HostContext host, JkAutoIntegrationControllerForAPI controller)
        {
            var output = host.Output;
            var api = host.Data.JkApi;
            var table = PayServer.Table<BEBumon>();
            // The orgs are locked before the second and third callers start, so those callers meet
            // a held lock.
            output.WriteLine("LockAllOrg: {0}", Outcome(controller.LockAllOrg()));
            PrintOrgs(host, controller);
            StartBeside(host);

            var bumon = PayServer.Copy(api.NewOrg);
            // Every Pay write gets a new sync id. The same id is written to Pay's row and to Jk's
            // row, so that CheckSyncMatch finds them equal.
            bumon.JPMasterSyncId = Guid.NewGuid();
            bumon = table.Create(bumon);
            // The Jk PayItemName id paired with the department's pay structure, or 0 when none is
            // paired.
            int jkPayItemNameId = PaySync(JPIntegrationMasterType.PayItemName, bumon.TaikeiId)?.PairMasterId ?? 0;
            var created = controller.CreateOrg(bumon, jkPayItemNameId, -1);
            output.WriteLine("CreateOrg {0} {1}: {2}", bumon.Code, bumon.Name, Outcome(created));
            if (created.Status != BusinessStatus.Success)
            {
                return;
            }
            // The new Jk org's OldId is its Jk id, the pair used by every later call.
            int jkOrgId = created.Target.OldId;
            PutPaySync(host, JPIntegrationMasterType.Org, bumon.Id, jkOrgId, bumon.JPMasterSyncId);
            // Jk's row mirrors Pay's: MasterId is the Jk id and PairMasterId the Pay id, with the
            // same sync id.
            var paired = controller.BatchModifyMasterSync(new List<BEJPMasterSync>
            {
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Org, MasterId = jkOrgId, PairMasterId = bumon.Id, SyncId = bumon.JPMasterSyncId },
            });
            output.WriteLine("  sync ids Org Pay {0} <-> Jk {1}: {2}", bumon.Id, jkOrgId, Outcome(paired));
            PrintOrgs(host, controller);

            bumon.Name = api.OrgNewName;
            bumon.JPMasterSyncId = Guid.NewGuid();
            // Modify hands back the stored row, and bumon is replaced so later steps use it.
            table.Modify(bumon, out bumon);
            output.WriteLine("ModifyOrg {0}: {1}", bumon.Name, Outcome(controller.ModifyOrg(bumon, jkOrgId, jkPayItemNameId, -1)));
            // Pay's sync row is rewritten after each controller call with the sync id just sent,
            // so the two sides keep matching.
            PutPaySync(host, JPIntegrationMasterType.Org, bumon.Id, jkOrgId, bumon.JPMasterSyncId);
            PrintOrgs(host, controller);

            bumon.Code = api.OrgNewCode;
            bumon.JPMasterSyncId = Guid.NewGuid();
            table.Modify(bumon, out bumon);
            output.WriteLine("ChangeCodeOrg {0}: {1}", bumon.Code, Outcome(controller.ChangeCodeOrg(bumon, jkOrgId)));
            PutPaySync(host, JPIntegrationMasterType.Org, bumon.Id, jkOrgId, bumon.JPMasterSyncId);
            PrintOrgs(host, controller);

            var jkSync = controller.FindJPMasterSync(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Org }).Target.FirstOrDefault(s => s.MasterId == jkOrgId);
            output.WriteLine("CheckSyncMatch Org Pay {0}{1} / Jk {2}{3}: {4}", bumon.Id, Sync(PaySync(JPIntegrationMasterType.Org, bumon.Id)), jkOrgId, Sync(jkSync),
                Outcome(controller.CheckSyncMatch(PaySync(JPIntegrationMasterType.Org, bumon.Id), jkSync)));

            // Two departments are checked: the first one under parent 1, and the new one. Only the
            // new one is erased, and only when CheckReferred succeeds.
            foreach (var payBumon in new[] { table.Find(b => b.ParentId == 1).First(), bumon })
            {
                var sync = PaySync(JPIntegrationMasterType.Org, payBumon.Id);
                var payReferred = PayReferred(payBumon);
                var jkReferred = controller.CheckReferredOrg(new List<int> { sync.PairMasterId });
                var referred = controller.CheckReferred(payReferred, jkReferred.Target);
                output.WriteLine("CheckReferred {0} {1}: {2}", payBumon.Code, payBumon.Name, Outcome(referred));
                if (referred.Status == BusinessStatus.Success && payBumon.Id == bumon.Id)
                {
                    output.WriteLine("EraseOrg {0}: {1}", payBumon.Code, Outcome(controller.EraseOrg(sync.PairMasterId)));
                    // The department is erased in Jk, then in Pay, then Pay's sync row, so no sync
                    // row outlives its department.
                    table.Erase(payBumon.Id);
                    PayServer.Table<BEJPMasterSync>().Erase(sync.Id);
                    PrintOrgs(host, controller);
                }
            }
            // This releases the lock taken by LockAllOrg, after every edit.
            output.WriteLine("UnlockOrg: {0}", Outcome(controller.UnlockOrg()));
        }

        /// <summary>What refers to a department in Pay, as the Pay program finds it: the staff who belong to it.</summary>
        private static TORMETO.Pay.BusinessEntity.Master.BEReferredInfo PayReferred(BEBumon bumon)
        {
            // Only staff membership is checked; one member is enough to mark the department
            // undeletable by Shain.
            var referred = new TORMETO.Pay.BusinessEntity.Master.BEReferredInfo { ReferredEntityType = BusinessEntityType.Bumon };
            if (PayServer.Table<BEShainInformation>().Find(s => s.Shain.BumonId == bumon.Id).Count > 0)
            {
                referred.UndeletableReferEntityType.Add(BusinessEntityType.Shain);
            }
            return referred;
        }

        private static void PrintOrgs(HostContext host, JkAutoIntegrationControllerForAPI controller)
        {
            // FindAllOrg runs first; its result is not used here, and the listing is read through
            // FindAllOrgByCashe.
            controller.FindAllOrg();
            // A null sync result becomes an empty list, so every org then prints "(no sync id)".
            var jkSyncs = controller.FindJPMasterSync(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Org }).Target ?? new List<BEJPMasterSync>();
            var jk = controller.FindAllOrgByCashe().Select(o => o.OldId + " " + o.Code + " " + o.Name + Sync(jkSyncs.FirstOrDefault(s => s.MasterId == o.OldId)));
            host.Output.WriteLine("  Jk orgs: {0}", string.Join(", ", jk));
        }

        /// <summary>A staff's insurance grades and loss dates batch-updated, then its face image created, replaced and erased.</summary>
        private static void EditStaff(HostContext host, JkAutoIntegrationControllerForAPI controller)
        {
            var output = host.Output;
            var api = host.Data.JkApi;
            var table = PayServer.Table<BEShainInformation>();
            var types = new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff, JPIntegrationMasterType.StaffShaho, JPIntegrationMasterType.FaceImage };
            output.WriteLine("FindStaff: {0}", Outcome(controller.FindStaff(types)));
            controller.FindJPMasterSync(types);
            var shain = table.Get(api.ShainId);
            // The staff must already be paired with a Jk staff; without a sync row, PaySync
            // returns null and this line throws.
            int jkStaffId = PaySync(JPIntegrationMasterType.Staff, shain.Id).PairMasterId;
            PrintStaff(host, controller, shain.Shain.Code);

            var masterInfo = new BEMasterInformation { Kaisha = PayServer.Table<BEKaisha>().Find().First(), ShakaiHokenList = api.ShakaiHoken };
            shain.ShainShaho.ShahoId = api.ShahoId;
            shain.ShainShaho.KenkoHokenHyojunHoshu = api.KenkoHokenHyojunHoshu;
            shain.ShainShaho.KoseiNenkinHyojunHoshu = api.KoseiNenkinHyojunHoshu;
            // A new StaffShaho sync id is set before the Pay write and written to Pay's sync row
            // after the Jk update.
            shain.ShainSyncIdDictionary[JPIntegrationMasterType.StaffShaho] = Guid.NewGuid();
            table.Modify(shain, out shain);
            var shahoSyncs = PayServer.Table<BEJPMasterSync>().Find(s => s.MasterType == JPIntegrationMasterType.StaffShaho);
            // {1:0} prints the standard monthly amounts without decimals; for example, 280000.00
            // prints as 280000.
            output.WriteLine("BatchModifyStaffShahoTokyu {0} ({1:0}/{2:0}): {3}", shain.Shain.Code, api.KenkoHokenHyojunHoshu, api.KoseiNenkinHyojunHoshu,
                Outcome(controller.BatchModifyStaffShahoTokyu(new List<BEShainInformation> { shain }, shahoSyncs, masterInfo)));
            PutPaySync(host, JPIntegrationMasterType.StaffShaho, shain.Id, jkStaffId, shain.ShainSyncIdDictionary[JPIntegrationMasterType.StaffShaho]);
            PrintStaff(host, controller, shain.Shain.Code);

            shain.ShainShaho.KenkoHokenSoshitsubi = api.KenkoHokenSoshitsubi;
            shain.ShainShaho.KoseiNenkinSoshitsubi = api.KoseiNenkinSoshitsubi;
            shain.ShainSyncIdDictionary[JPIntegrationMasterType.StaffShaho] = Guid.NewGuid();
            table.Modify(shain, out shain);
            output.WriteLine("BatchModifyStaffShahoShikakuSoshitsu {0} ({1}/{2}): {3}", shain.Shain.Code, api.KenkoHokenSoshitsubi, api.KoseiNenkinSoshitsubi,
                Outcome(controller.BatchModifyStaffShahoShikakuSoshitsu(new List<BEShainInformation> { shain }, shahoSyncs)));
            PutPaySync(host, JPIntegrationMasterType.StaffShaho, shain.Id, jkStaffId, shain.ShainSyncIdDictionary[JPIntegrationMasterType.StaffShaho]);
            PrintStaff(host, controller, shain.Shain.Code);

            // The image text is stored as its UTF-8 bytes; PrintStaff decodes Jk's image string
            // back into the same text.
            var image = new BEShainImage { ShainId = shain.Id, Type = ShainImageType.Face, Image = Encoding.UTF8.GetBytes(api.Image), JPMasterSyncId = Guid.NewGuid() };
            output.WriteLine("CreateStaffImage {0} {1}: {2}", shain.Shain.Code, image.Type, Outcome(controller.CreateStaffImage(image, jkStaffId)));
            PutPaySync(host, JPIntegrationMasterType.FaceImage, shain.Id, jkStaffId, image.JPMasterSyncId);
            PrintStaff(host, controller, shain.Shain.Code);

            image.Image = Encoding.UTF8.GetBytes(api.NewImage);
            image.JPMasterSyncId = Guid.NewGuid();
            output.WriteLine("ModifyStaffImage {0} {1}: {2}", shain.Shain.Code, image.Type, Outcome(controller.ModifyStaffImage(image, jkStaffId)));
            PutPaySync(host, JPIntegrationMasterType.FaceImage, shain.Id, jkStaffId, image.JPMasterSyncId);
            PrintStaff(host, controller, shain.Shain.Code);

            // The erase also gets a new sync id, written to Pay, so Pay's row records the erase as
            // well.
            image.JPMasterSyncId = Guid.NewGuid();
            output.WriteLine("EraseStaffImage {0} {1}: {2}", shain.Shain.Code, image.Type, Outcome(controller.EraseStaffImage(image, jkStaffId)));
            PutPaySync(host, JPIntegrationMasterType.FaceImage, shain.Id, jkStaffId, image.JPMasterSyncId);
            PrintStaff(host, controller, shain.Shain.Code);
        }

        /// <summary>What Jk holds of a staff: insurance grades and loss dates, face images, sync ids.</summary>
        private static void PrintStaff(HostContext host, JkAutoIntegrationControllerForAPI controller, string code)
        {
            var types = new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff, JPIntegrationMasterType.StaffShaho, JPIntegrationMasterType.FaceImage };
            // Single requires exactly one Jk staff with the code; none or several throw.
            var staff = controller.FindStaff(new List<string> { code }, types).Target.Single();
            var images = controller.FindStaffImage(new Dictionary<JPIntegrationMasterType, List<int>> { [JPIntegrationMasterType.FaceImage] = new List<int> { staff.Id } });
            var syncs = controller.FindJPMasterSync(types).Target.Where(s => s.MasterId == staff.Id).ToList();
            host.Output.WriteLine("  Jk staff {0} {1}: 健保等級 {2}, 厚年等級 {3}, 健保喪失 {4}, 厚年喪失 {5}; face images [{6}]; sync ids {7}", staff.Id, staff.Code,
                staff.Shaho.KenkoHokenTokyu, staff.Shaho.KoseiNenkinTokyu, staff.Shaho.KenkoHokenSoshitsubi, staff.Shaho.KoseiNenkinSoshitsubi,
                string.Join(", ", (images.Target ?? new List<BEJPStaffImage>()).Select(i => i.Id + " " + Encoding.UTF8.GetString(StringTool.StringToByteArray(i.Image)))),
                string.Join(", ", syncs.Select(s => s.MasterType + Sync(s))));
        }

        /// <summary>
        /// Two more callers while the first holds Jk's programs and orgs: one that locks Jk's programs too (StartUp), one
        /// that does not (StartUpWithoutCodeLengthAndComp) and then asks for the orgs.
        /// </summary>
        private static void StartBeside(HostContext host)
        {
            var masters = host.Data.JkApi.Masters;
            // The second caller calls StartUp, as the first did, while the first still holds Jk's
            // programs and orgs.
            using (var controller = new JkAutoIntegrationControllerForAPI(CreateProcessInfo(host.Data), masters, true) { ErrorCode = ErrorCodePrefix })
            {
                controller.Initialize();
                host.Output.WriteLine("  second caller StartUp: {0}", Outcome(controller.StartUp()));
                controller.Shutdown();
            }
            // The third caller passes false and skips the code-length and company checks; its
            // LockAllOrg meets the first caller's org lock, and CreateAPIResultFromLockJk turns
            // that lock result into an API result.
            using (var controller = new JkAutoIntegrationControllerForAPI(CreateProcessInfo(host.Data), masters, false) { ErrorCode = ErrorCodePrefix })
            {
                controller.Initialize();
                host.Output.WriteLine("  third caller StartUpWithoutCodeLengthAndComp: {0}", Outcome(controller.StartUpWithoutCodeLengthAndComp(masters)));
                var locked = controller.LockAllOrg();
                host.Output.WriteLine("  third caller LockAllOrg: {0}", Outcome(locked));
                host.Output.WriteLine("  third caller CreateAPIResultFromLockJk: {0}", Outcome(controller.CreateAPIResultFromLockJk(locked)));
                controller.Shutdown();
            }
        }

        private static void PrintProgramLocks(HostContext host)
        {
            // A missing app id or data area name becomes an empty string. A missing application or
            // area prints an empty list.
            var area = (IntegrationRegistry.Find(host.Data.JkClient.IntegrationAppId ?? string.Empty) as JkApplication)?.GetDataArea(host.Data.JinjiRendo.DatabaseName ?? string.Empty);
            host.Output.WriteLine("  Jk program locks: [{0}]", string.Join("; ", area == null ? new List<string>() : area.ProgramLocks()));
        }

        private static void PutPaySync(HostContext host, JPIntegrationMasterType type, int payId, int jkId, Guid syncId)
        {
            // UpdateTime is given here as DateTime.Now, since this batch does not set it itself.
            new CPJPMasterSync().BatchModifyNotAutoSetUpdateTime(host.Data.JkClient.CallerId, new List<BEJPMasterSync>
            {
                new BEJPMasterSync { MasterType = type, MasterId = payId, PairMasterId = jkId, SyncId = syncId, UpdateTime = DateTime.Now },
            });
        }

        private static BEJPMasterSync PaySync(JPIntegrationMasterType type, int payId)
        {
            // Returns null when there is no row, which Sync prints as "(no sync id)".
            return PayServer.Table<BEJPMasterSync>().Find(s => s.MasterType == type && s.MasterId == payId).FirstOrDefault();
        }

        private static string Sync(BEJPMasterSync sync)
        {
            // Substring(28) keeps the last 8 of the Guid's 36 characters; for example, one ending
            // "-0123456789ab" shows as "456789ab".
            return sync == null ? " (no sync id)" : string.Format(" (sync {0})", sync.SyncId.ToString().Substring(28));
        }

        /// <summary>
        /// The outcome text is the same as JkAutoIntegrationJobs prints.
        /// </summary>
        private static string Outcome(BusinessResult result) => JkAutoIntegrationJobs.Outcome(result);
    }
}
