using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;

namespace PayHost
{
    public static partial class JkAutoIntegrationJobs
    {
        /// <summary>
        /// jk-compare: compares Pay's and Jk's sync ids (CompareMasterSync) and data (the sync-info creators and the
        /// compare tool), then copies the values of the first differing pairs in each direction.
        /// </summary>
        public static int JkCompare(HostContext host, string[] args)
        {
            // A failed Start still shuts the controller down before returning 2; 0 is returned
            // only after every step below has run.
            var output = host.Output;
            LoadPay(host.Data);
            var masters = host.Data.JkClient.LockMasters;
            using (var messages = new MessageLog(output))
            using (var controller = new JkAutoIntegrationController(host.Data.JkClient.ToClientProcessInfo()))
            {
                if (!Start(host, controller, masters))
                {
                    controller.Shutdown();
                    return 2;
                }
                var compared = controller.CompareMasterSync(masters);
                output.WriteLine("CompareMasterSync {0}: {1}; not in sync: {2}", string.Join(",", masters), Outcome(compared),
                    compared.Target.ExistsNotSyncData() ? "yes" : "no");
                PrintSyncData(host, "Pay", compared.Target.PayData);
                PrintSyncData(host, "Jk", compared.Target.JkData);

                // Staff master types are the active ones that IsStaffMasterType accepts. The same
                // list goes to FindStaff, the staff sync-info creator and CopyStaff.
                var staffTypes = controller.ActiveMasterTypeList.Where(JkAutoIntegrationTool.IsStaffMasterType).ToList();
                // These calls run ahead of the CreateSyncInfoCreator calls and their results are
                // dropped. GetComp and FindPost are called again further down, where a result is
                // used.
                controller.GetComp(false);
                controller.FindPost();
                controller.FindPayItemName();
                controller.FindAllOrg();
                controller.FindStaff(staffTypes);
                controller.FindJPMasterSync(masters);
                var paySyncs = PayServer.Table<BEJPMasterSync>().Find();
                // First throws when Pay has no company row.
                var kaisha = PayServer.Table<BEKaisha>().Find().First();
                var masterInfo = new BEMasterInformation
                {
                    Kaisha = kaisha,
                    BumonList = PayServer.Table<BEBumon>().Find(),
                    YakushokuList = PayServer.Table<BEYakushoku>().Find(),
                    KyuyoTaikeiList = PayServer.Table<BEKyuyoTaikei>().Find(),
                };
                var shainList = PayServer.Table<BEShainInformation>().Find();

                // First throws when Pay has no Comp sync row.
                var comp = controller.CreateSyncInfoCreatorComp(paySyncs.First(s => s.MasterType == JPIntegrationMasterType.Comp), kaisha).CreateUnsyncList();
                PrintUnsync(host, "Comp", comp, k => k.Code + " " + k.Name, j => j.Code + " " + j.Name);
                var posts = controller.CreateSyncInfoCreatorPost(paySyncs, null, masterInfo.YakushokuList).CreateUnsyncList();
                PrintUnsync(host, "Post", posts, y => y.Code + " " + y.Name, p => p.Code + " " + p.Name1);
                var payItemNames = controller.CreateSyncInfoCreatorPayItemName(paySyncs, null, masterInfo.KyuyoTaikeiList).CreateUnsyncList();
                PrintUnsync(host, "PayItemName", payItemNames, t => t.TaikeiKihon.Code + " " + t.TaikeiKihon.Name, p => p.Code + " " + p.Name);
                var orgs = controller.CreateSyncInfoCreatorOrg(paySyncs, masterInfo).CreateUnsyncList();
                PrintUnsync(host, "Org", orgs, b => b.Code + " " + b.Name, o => o.Code + " " + o.Name);
                var staff = controller.CreateSyncInfoCreatorStaff(staffTypes, paySyncs, null, shainList, new List<BEShainReserve>(), masterInfo).CreateUnsyncList();
                PrintUnsync(host, "Staff", staff, s => s.Shain.Code + " " + s.Shain.Name, s => s.Code + " " + s.Personal.LastName + " " + s.Personal.FirstName);

                // If the result is not a BusinessEntityResult<BEJPComp>, jkComp is null and
                // CopyComp returns without printing.
                var jkComp = controller.GetComp(false) as BusinessEntityResult<BEJPComp>;
                CopyComp(host, kaisha, jkComp?.Target);
                // Only a Post sync row with a positive PairMasterId counts as paired. With none,
                // postPair is null, both lookups below find nothing, and CopyPost returns.
                var postPair = paySyncs.FirstOrDefault(sync => sync.MasterType == JPIntegrationMasterType.Post && sync.PairMasterId > 0);
                var jkPosts = controller.FindPost() as BusinessEntitiesResult<BEMasterKind, List<BEMasterData>>;
                CopyPost(host, masterInfo.YakushokuList.FirstOrDefault(y => y.Id == postPair?.MasterId), jkPosts?.Target2.FirstOrDefault(p => p.Id == postPair?.PairMasterId));
                // Only a staff member present on both sides is copied, because CopyStaff reads
                // both PayEntity and JkEntity.
                CopyStaff(host, staffTypes, staff.FirstOrDefault(info => info.JPExistState == JPExistState.Both));
                controller.Shutdown();
                return 0;
            }
        }

        internal static void PrintSyncData(HostContext host, string side, CompareSyncData data)
        {
            // The four lists print in this fixed order for each side; an empty list prints nothing
            // after its colon.
            var lists = new[]
            {
                ("out of integration", data.OutOfIntegrationList), ("no pair", data.PairIsEmptyList),
                ("pair broken", data.ConnectErrorList), ("sync id differs", data.DifferenceSyncList),
            };
            foreach (var (label, list) in lists)
            {
                host.Output.WriteLine("  {0} {1}: {2}", side, label, string.Join(", ", list.Select(s => s.MasterType + " " + s.MasterId)));
            }
        }

        /// <summary>
        /// An entity missing on one side prints as "-". Every unsynced item of every content is
        /// listed under its pair.
        /// </summary>
        private static void PrintUnsync<Pay, Jk>(HostContext host, string master, List<BESyncInfo<Pay, Jk>> unsync, Func<Pay, string> payText, Func<Jk, string> jkText)
            where Pay : class, IMasterIntId where Jk : class, IMasterIntId
        {
            host.Output.WriteLine("{0}: {1} not in sync", master, unsync.Count);
            foreach (var info in unsync)
            {
                host.Output.WriteLine("  Pay [{0}] / Jk [{1}] ({2})", info.PayEntity == null ? "-" : payText(info.PayEntity),
                    info.JkEntity == null ? "-" : jkText(info.JkEntity), info.JPExistState);
                foreach (var content in info.UnsyncContentDict.Values)
                {
                    foreach (var item in content.ItemList)
                    {
                        host.Output.WriteLine("    {0}: {1} | {2}", item.Name, item.PayDisplayText, item.JkDisplayText);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the values each way, but only onto copies, and nothing is saved. "differences
        /// left" is what CompareComp still reports after the copy, so 0 means the copier covered
        /// every compared item.
        /// </summary>
        private static void CopyComp(HostContext host, BEKaisha kaisha, BEJPComp jkComp)
        {
            if (kaisha == null || jkComp == null)
            {
                return;
            }
            PrintItems(host, "Comp differences", JkIntegrationCompareTool.CompareComp(kaisha, jkComp));
            // Copying onto kaisha itself would change the source that the Jk-side copy below reads
            // and compares against.
            var pay = PayServer.Copy(kaisha);
            JkIntegrationValueCopier_ToPay.CopyToKaisha(pay, jkComp);
            host.Output.WriteLine("Comp copied to Pay: {0} {1} {2} {3}; differences left: {4}", pay.Code, pay.Name, pay.Kana, pay.ZipCode,
                JkIntegrationCompareTool.CompareComp(pay, jkComp).Count());
            var jk = (BEJPComp)jkComp.Clone();
            JkIntegrationValueCopier_ToJk.CopyToJPComp(kaisha, jk);
            host.Output.WriteLine("Comp copied to Jk: {0} {1} {2} {3}; differences left: {4}", jk.Code, jk.Name, jk.Kana, jk.ZipCode,
                JkIntegrationCompareTool.CompareComp(kaisha, jk).Count());
        }

        /// <summary>
        /// Same scheme as CopyComp for one post pair; the Jk-side copy keeps the clone's own
        /// MasterKindId.
        /// </summary>
        private static void CopyPost(HostContext host, BEYakushoku yakushoku, BEMasterData post)
        {
            if (yakushoku == null || post == null)
            {
                return;
            }
            PrintItems(host, "Post differences", JkIntegrationCompareTool.ComparePost(yakushoku, post));
            var pay = PayServer.Copy(yakushoku);
            JkIntegrationValueCopier_ToPay.CopyToYakushoku(pay, post);
            host.Output.WriteLine("Post copied to Pay: {0} {1}; differences left: {2}", pay.Code, pay.Name, JkIntegrationCompareTool.ComparePost(pay, post).Count());
            var jk = (BEMasterData)post.Clone();
            JkIntegrationValueCopier_ToJk.CopyToMasterData(yakushoku, jk, jk.MasterKindId);
            host.Output.WriteLine("Post copied to Jk: {0} {1}; differences left: {2}", jk.Code, jk.Name1, JkIntegrationCompareTool.ComparePost(yakushoku, jk).Count());
        }

        private static void PrintItems(HostContext host, string label, IEnumerable<BESyncItem> items)
        {
            host.Output.WriteLine("{0}: {1}", label, string.Join("; ", items.Select(item => item.Name + " " + item.PayDisplayText + " | " + item.JkDisplayText)));
        }

        /// <summary>
        /// Expects a pair with both entities set, as JkCompare picks by JPExistState.Both; a null
        /// info does nothing. Both copies are compared in KoyomiMode.Seireki and neither is saved.
        /// </summary>
        private static void CopyStaff(HostContext host, List<JPIntegrationMasterType> staffTypes, BESyncInfo<BEShainInformation, BEJPStaff> info)
        {
            if (info == null)
            {
                return;
            }
            var pay = (BEShainInformation)info.PayEntity.Clone();
            JkIntegrationValueCopier_ToPay.CopyToStaff(staffTypes, pay, info.JkEntity, null);
            host.Output.WriteLine("Staff copied to Pay: {0} {1} {2} {3}; differences left: {4}", pay.Shain.Code, pay.Shain.Sei, pay.Shain.Mei,
                pay.Shain.Birthday, JkIntegrationCompareTool.CompareStaffBasic(pay, info.JkEntity, KoyomiMode.Seireki).Count());
            var jk = (BEJPStaff)info.JkEntity.Clone();
            JkIntegrationValueCopier_ToJk.CopyToStaff(staffTypes, info.PayEntity, info.PayEntity, null, jk, null, false, null);
            host.Output.WriteLine("Staff copied to Jk: {0} {1} {2} {3}; differences left: {4}", jk.Code, jk.Personal.LastName, jk.Personal.FirstName,
                jk.Personal.BirthDate, JkIntegrationCompareTool.CompareStaffBasic(info.PayEntity, jk, KoyomiMode.Seireki).Count());
        }
    }
}
