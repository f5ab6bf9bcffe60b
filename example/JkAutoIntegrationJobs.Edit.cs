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
        /// Masters jk-edit starts the controller with; Comp is not among them.
        /// </summary>
        private static readonly List<JPIntegrationMasterType> s_EditMasters = new List<JPIntegrationMasterType>
        {
            JPIntegrationMasterType.Post, JPIntegrationMasterType.PayItemName, JPIntegrationMasterType.Org, JPIntegrationMasterType.Staff,
        };

        /// <summary>
        /// jk-edit: the Pay master screens save a Post, a PayItemName, an Org and a Staff: each edit is written through to Jk
        /// by the controller and the sync ids of both sides are written; an erase Jk refuses is shown as the screen shows it.
        /// </summary>
        public static int JkEdit(HostContext host, string[] args)
        {
            var output = host.Output;
            LoadPay(host.Data);
            using (var messages = new MessageLog(output))
            using (var controller = new JkAutoIntegrationController(host.Data.JkClient.ToClientProcessInfo()))
            {
                // A failed Start shuts the controller down and returns 2, as jk-compare does.
                if (!Start(host, controller, s_EditMasters))
                {
                    controller.Shutdown();
                    return 2;
                }
                // The order matters for EditStaff. It reads Pay's departments, posts and pay
                // systems when it starts, so it sees the rows the earlier steps left.
                EditPost(host, controller);
                EditPayItemName(host, controller);
                EditOrg(host, controller);
                EditStaff(host, controller);
                controller.Shutdown();
                output.WriteLine("Shutdown");
                return 0;
            }
        }

        /// <summary>
        /// Runs the post screen: lock, create and pair, rename, change code, erase check, unlock.
        /// Jk is addressed by pairId throughout, Pay by yakushoku.Id.
        /// </summary>
        private static void EditPost(HostContext host, JkAutoIntegrationController controller)
        {
            var output = host.Output;
            var edit = host.Data.JkEdit;
            var caption = host.Data.JkClient.Caption;
            var table = PayServer.Table<BEYakushoku>();
            output.WriteLine("LockPost: {0}", Outcome(controller.LockPost()));
            PrintPosts(host, controller);

            var yakushoku = table.Create(PayServer.Copy(edit.NewPost));
            var created = controller.CreatePost(yakushoku);
            output.WriteLine("CreatePost {0} {1}: {2}", yakushoku.Code, yakushoku.Name, Outcome(created));
            int pairId = created.Target.Id;
            PairSync(host, controller, JPIntegrationMasterType.Post, yakushoku.Id, pairId, created.Target.JPMasterSyncId);
            PrintPosts(host, controller);

            yakushoku.Name = edit.PostNewName;
            // Each Pay change gets a new sync id before it is saved. PutPaySync then writes that
            // same id into Pay's sync row, so the row and its sync row agree. Only Pay's sync row
            // is written here.
            yakushoku.JPMasterSyncId = Guid.NewGuid();
            // Modify hands back the row as stored, and the later steps work on that.
            table.Modify(yakushoku, out yakushoku);
            output.WriteLine("ModifyPost {0}: {1}", yakushoku.Name, Outcome(controller.ModifyPost(yakushoku, pairId)));
            PutPaySync(host, JPIntegrationMasterType.Post, yakushoku.Id, pairId, yakushoku.JPMasterSyncId);
            PrintPosts(host, controller);

            yakushoku.Code = edit.PostNewCode;
            yakushoku.JPMasterSyncId = Guid.NewGuid();
            table.Modify(yakushoku, out yakushoku);
            output.WriteLine("ChangeCodePost {0}: {1}", yakushoku.Code, Outcome(controller.ChangeCodePost(pairId, yakushoku)));
            PutPaySync(host, JPIntegrationMasterType.Post, yakushoku.Id, pairId, yakushoku.JPMasterSyncId);
            PrintPosts(host, controller);

            // Every paired post is checked and its answer printed, but only the post created above
            // is erased. Posts with no sync row, or with a PairMasterId of 0 or less, are skipped.
            foreach (var payPost in table.Find())
            {
                var sync = PaySync(JPIntegrationMasterType.Post, payPost.Id);
                if (sync == null || sync.PairMasterId <= 0)
                {
                    continue;
                }
                var referred = controller.CheckReferredPost(sync.PairMasterId);
                // The dialog is shown only when the check succeeded; erase is true only when the
                // dialog also agrees.
                bool erase = referred.Status == BusinessStatus.Success && JkAutoIntegrationTool.ShowCheckReferredMessageDialog(null, referred.Target, caption);
                output.WriteLine("CheckReferredPost {0} {1}: {2}", payPost.Code, payPost.Name, Referred(erase, referred));
                if (!erase || payPost.Id != yakushoku.Id)
                {
                    continue;
                }
                // Jk is erased first, then Pay's row, then its sync row.
                output.WriteLine("ErasePost {0}: {1}", payPost.Code, Outcome(controller.ErasePost(sync.PairMasterId)));
                table.Erase(payPost.Id);
                EraseSync(JPIntegrationMasterType.Post, payPost.Id);
            }
            PrintPosts(host, controller);
            output.WriteLine("UnlockPost: {0}", Outcome(controller.UnlockPost()));
        }

        private static void EditPayItemName(HostContext host, JkAutoIntegrationController controller)
        {
            var output = host.Output;
            var edit = host.Data.JkEdit;
            var caption = host.Data.JkClient.Caption;
            var table = PayServer.Table<BEKyuyoTaikei>();
            output.WriteLine("FindPayItemName: {0}", Outcome(controller.FindPayItemName()));
            PrintPayItemNames(host, controller);

            var taikei = table.Create(PayServer.Copy(edit.NewPayItemName));
            // Create assigns taikei.Id. TaikeiKihon.Id is set to it and saved before pairing,
            // because the sync rows and the Jk calls key on TaikeiKihon.Id.
            taikei.TaikeiKihon.Id = taikei.Id;
            table.Modify(taikei, out taikei);
            var created = controller.CreatePayItemName(taikei.TaikeiKihon);
            output.WriteLine("CreatePayItemName {0} {1}: {2}", taikei.TaikeiKihon.Code, taikei.TaikeiKihon.Name, Outcome(created));
            int pairId = created.Target.Id;
            PairSync(host, controller, JPIntegrationMasterType.PayItemName, taikei.TaikeiKihon.Id, pairId, created.Target.JPMasterSyncId);
            PrintPayItemNames(host, controller);

            // Unlike posts, pay item names are locked one at a time by Jk's id, so the lock can
            // only come after the create.
            output.WriteLine("LockPayItemName {0}: {1}", pairId, Outcome(controller.LockPayItemName(pairId)));
            taikei.TaikeiKihon.Name = edit.PayItemNameNewName;
            taikei.TaikeiKihon.JPMasterSyncId = Guid.NewGuid();
            table.Modify(taikei, out taikei);
            output.WriteLine("ModifyPayItemName {0}: {1}", taikei.TaikeiKihon.Name, Outcome(controller.ModifyPayItemName(taikei.TaikeiKihon, pairId)));
            PutPaySync(host, JPIntegrationMasterType.PayItemName, taikei.TaikeiKihon.Id, pairId, taikei.TaikeiKihon.JPMasterSyncId);
            PrintPayItemNames(host, controller);

            taikei.TaikeiKihon.Code = edit.PayItemNameNewCode;
            taikei.TaikeiKihon.JPMasterSyncId = Guid.NewGuid();
            table.Modify(taikei, out taikei);
            output.WriteLine("ChangeCodePayItemName {0}: {1}", taikei.TaikeiKihon.Code, Outcome(controller.ChangeCodePayItemName(pairId, taikei.TaikeiKihon)));
            PutPaySync(host, JPIntegrationMasterType.PayItemName, taikei.TaikeiKihon.Id, pairId, taikei.TaikeiKihon.JPMasterSyncId);
            PrintPayItemNames(host, controller);

            foreach (var payTaikei in table.Find())
            {
                var sync = PaySync(JPIntegrationMasterType.PayItemName, payTaikei.TaikeiKihon.Id);
                if (sync == null || sync.PairMasterId <= 0)
                {
                    continue;
                }
                var referred = controller.CheckReferredPayItemName(sync.PairMasterId);
                bool erase = referred.Status == BusinessStatus.Success && JkAutoIntegrationTool.ShowCheckReferredMessageDialog(null, referred.Target, caption);
                output.WriteLine("CheckReferredPayItemName {0} {1}: {2}", payTaikei.TaikeiKihon.Code, payTaikei.TaikeiKihon.Name, Referred(erase, referred));
                // The erase test compares taikei.Id while the sync row goes by TaikeiKihon.Id; the
                // step after Create keeps the two equal for the new row.
                if (!erase || payTaikei.Id != taikei.Id)
                {
                    continue;
                }
                output.WriteLine("ErasePayItemName {0}: {1}", payTaikei.TaikeiKihon.Code, Outcome(controller.ErasePayItemName(sync.PairMasterId)));
                table.Erase(payTaikei.Id);
                EraseSync(JPIntegrationMasterType.PayItemName, payTaikei.TaikeiKihon.Id);
            }
            PrintPayItemNames(host, controller);
            output.WriteLine("UnlockPayItemName: {0}", Outcome(controller.UnlockPayItemName()));
        }

        internal static void PrintPayItemNames(HostContext host, JkAutoIntegrationController controller)
        {
            var pay = PayServer.Table<BEKyuyoTaikei>().Find().Select(t => t.TaikeiKihon.Id + " " + t.TaikeiKihon.Code + " " + t.TaikeiKihon.Name
                + Sync(PaySync(JPIntegrationMasterType.PayItemName, t.TaikeiKihon.Id)));
            // Runs before GetJPMasterSyncPayItemName below; its own result is not used.
            controller.FindJPMasterSync(new List<JPIntegrationMasterType> { JPIntegrationMasterType.PayItemName });
            var jk = controller.FindPayItemName() is BusinessEntityResult<List<BEPayItemName>> names
                ? names.Target.Select(p => p.Id + " " + p.Code + " " + p.Name + Sync(controller.GetJPMasterSyncPayItemName(p.Id))
                    + " [" + string.Join("/", p.ShikyuList.Select(shikyu => shikyu.Name).Where(name => !string.IsNullOrEmpty(name))) + "]") : Enumerable.Empty<string>();
            host.Output.WriteLine("  Pay pay systems: {0}", string.Join(", ", pay));
            host.Output.WriteLine("  Jk pay item names: {0}", string.Join(", ", jk));
        }

        /// <summary>
        /// Departments are saved as a whole tree through SaveBumon, so the create, the rename and
        /// the erase each send every department to Jk.
        /// </summary>
        private static void EditOrg(HostContext host, JkAutoIntegrationController controller)
        {
            var output = host.Output;
            var edit = host.Data.JkEdit;
            var caption = host.Data.JkClient.Caption;
            var table = PayServer.Table<BEBumon>();
            output.WriteLine("LockAllOrg: {0}", Outcome(controller.LockAllOrg()));
            PrintOrgs(host, controller);

            var bumon = PayServer.Copy(edit.NewOrg);
            bumon.JPMasterSyncId = Guid.NewGuid();
            bumon = table.Create(bumon);
            var saved = SaveBumon(host, controller);
            output.WriteLine("BatchUpdateOrg (new {0} {1}): {2}", bumon.Code, bumon.Name, saved);
            PrintOrgs(host, controller);

            bumon.Name = edit.OrgNewName;
            bumon.JPMasterSyncId = Guid.NewGuid();
            table.Modify(bumon, out bumon);
            saved = SaveBumon(host, controller);
            output.WriteLine("BatchUpdateOrg (renamed {0} {1}): {2}", bumon.Code, bumon.Name, saved);
            PrintOrgs(host, controller);

            foreach (var payBumon in table.Find())
            {
                var sync = PaySync(JPIntegrationMasterType.Org, payBumon.Id);
                // && binds tighter than ||. A department is skipped when it has no sync row, is
                // unpaired, or is neither the new department nor its parent. The parent is only
                // checked, never erased.
                if (sync == null || sync.PairMasterId <= 0 || payBumon.Id != bumon.Id && payBumon.Id != bumon.ParentId)
                {
                    continue;
                }
                var referred = controller.CheckReferredOrg(new List<int> { sync.PairMasterId });
                bool erase = referred.Status == BusinessStatus.Success && JkAutoIntegrationTool.ShowCheckReferredMessageDialog(null, referred.Target, caption);
                output.WriteLine("CheckReferredOrg {0} {1}: {2}", payBumon.Code, payBumon.Name, Referred(erase, referred));
                // There is no separate Jk erase here. The Pay row and its sync row are removed,
                // and SaveBumon sends the tree without that department.
                if (erase && payBumon.Id == bumon.Id)
                {
                    table.Erase(payBumon.Id);
                    EraseSync(JPIntegrationMasterType.Org, payBumon.Id);
                    saved = SaveBumon(host, controller);
                    output.WriteLine("BatchUpdateOrg (erased {0}): {1}", payBumon.Code, saved);
                }
            }
            PrintOrgs(host, controller);
            output.WriteLine("UnlockOrg: {0}", Outcome(controller.UnlockOrg()));
        }

        /// <summary>
        /// The department screen saves its whole tree: the departments carry Pay's sync ids, the constraints are checked,
        /// the tree is written to Jk, and the sync ids of the departments Jk created are paired.
        /// </summary>
        private static string SaveBumon(HostContext host, JkAutoIntegrationController controller)
        {
            var bumonList = PayServer.Table<BEBumon>().Find();
            foreach (var bumon in bumonList)
            {
                var sync = PaySync(JPIntegrationMasterType.Org, bumon.Id);
                // A department keeps its own sync id. If it has none, its sync row's id is used,
                // and failing that Guid.Empty.
                bumon.JPMasterSyncId = bumon.JPMasterSyncId != Guid.Empty ? bumon.JPMasterSyncId : sync?.SyncId ?? Guid.Empty;
                // Children are built from the same flat list, so each department object appears
                // once, under its parent.
                bumon.Children = bumonList.Where(child => child.ParentId == bumon.Id).ToList();
            }
            // Only departments with ParentId 1 are roots. A department whose chain of parents
            // never reaches one of them is not sent.
            var tree = bumonList.Where(bumon => bumon.ParentId == 1).ToList();
            var paySyncs = PayServer.Table<BEJPMasterSync>().Find();
            // When the constraints are refused, nothing is written to Jk and no sync row changes.
            var checkedResult = controller.CheckConstraintsOrg(tree, paySyncs);
            if (checkedResult.Status != BusinessStatus.Success)
            {
                return "refused " + Outcome(checkedResult);
            }
            var saved = controller.BatchUpdateOrg(tree, paySyncs);
            if (saved.Status != BusinessStatus.Success)
            {
                return Outcome(saved);
            }
            foreach (var bumon in bumonList)
            {
                // Jk's orgs are matched to Pay's departments by Code, and the first match wins. A
                // department Jk did not return is left as it is. org.OldId is taken as Jk's id.
                var org = saved.Target.FirstOrDefault(o => o.Code == bumon.Code);
                var sync = PaySync(JPIntegrationMasterType.Org, bumon.Id);
                if (org == null)
                {
                    continue;
                }
                // An unpaired department is paired on both sides. A paired one has only Pay's sync
                // row rewritten with Jk's id and sync id. Guid.Parse throws if Jk's sync id is not
                // a GUID.
                if (sync == null || sync.PairMasterId <= 0)
                {
                    PairSync(host, controller, JPIntegrationMasterType.Org, bumon.Id, org.OldId, org.JPMasterSyncId);
                }
                else
                {
                    PutPaySync(host, JPIntegrationMasterType.Org, bumon.Id, org.OldId, Guid.Parse(org.JPMasterSyncId));
                }
            }
            return "ok";
        }

        internal static void PrintOrgs(HostContext host, JkAutoIntegrationController controller)
        {
            var pay = PayServer.Table<BEBumon>().Find().Select(b => b.Id + " " + b.Code + " " + b.Name + Sync(PaySync(JPIntegrationMasterType.Org, b.Id)));
            // Called ahead of FindAllOrgByCashe; its own result is not used.
            controller.FindAllOrg();
            // A null Target prints as no Jk sync ids rather than failing.
            var jkSyncs = controller.FindJPMasterSync(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Org }).Target ?? new List<BEJPMasterSync>();
            var jk = controller.FindAllOrgByCashe().Select(o => o.OldId + " " + o.Code + " " + o.Name + Sync(jkSyncs.FirstOrDefault(s => s.MasterId == o.OldId)));
            host.Output.WriteLine("  Pay departments: {0}", string.Join(", ", pay));
            host.Output.WriteLine("  Jk orgs: {0}", string.Join(", ", jk));
        }

        private static void EditStaff(HostContext host, JkAutoIntegrationController controller)
        {
            var output = host.Output;
            var edit = host.Data.JkEdit;
            var caption = host.Data.JkClient.Caption;
            var table = PayServer.Table<BEShainInformation>();
            var masterInfo = new BEMasterInformation
            {
                Kaisha = PayServer.Table<BEKaisha>().Find().FirstOrDefault(),
                BumonList = PayServer.Table<BEBumon>().Find(),
                YakushokuList = PayServer.Table<BEYakushoku>().Find(),
                KyuyoTaikeiList = PayServer.Table<BEKyuyoTaikei>().Find(),
            };
            var staffTypes = controller.ActiveMasterTypeList.Where(JkAutoIntegrationTool.IsStaffMasterType).ToList();
            output.WriteLine("FindStaff: {0}", Outcome(controller.FindStaff(staffTypes)));
            PrintStaff(host, controller);

            var shain = PayServer.Copy(edit.NewStaff);
            // Every staff master type gets its own new sync id before the row is created.
            BEShainInformation.StaffJPIntegrationMasterTypes.ToList().ForEach(type => shain.ShainSyncIdDictionary[type] = Guid.NewGuid());
            shain = table.Create(shain);
            // The check's outcome is only printed; CreateStaff runs whatever it says.
            var check = controller.CheckConstraintsStaffForCreate(new List<BEShainInformation> { shain }, PayServer.Table<BEJPMasterSync>().Find(), masterInfo);
            output.WriteLine("CheckConstraintsStaffForCreate {0} {1}: {2}", shain.Shain.Code, shain.Shain.Name, Outcome(check));
            var created = controller.CreateStaff(shain, PayServer.Table<BEJPMasterSync>().Find(), masterInfo);
            output.WriteLine("CreateStaff {0} {1}: {2}", shain.Shain.Code, shain.Shain.Name, Outcome(created));
            int pairId = created.Target.Id;
            foreach (var type in BEShainInformation.StaffJPIntegrationMasterTypes)
            {
                // Jk returns one sync id per staff master type. Pay takes each one over and writes
                // one sync row per type, all pointing at pairId.
                shain.ShainSyncIdDictionary[type] = Guid.Parse(created.Target.JPMasterSyncId.GetSyncId(type));
                PutPaySync(host, type, shain.Id, pairId, shain.ShainSyncIdDictionary[type]);
            }
            table.Modify(shain, out shain);
            // Jk's rows mirror Pay's: MasterId is Jk's id and PairMasterId is Pay's, with one row
            // per staff master type carrying the same sync id.
            var paired = controller.BatchModifyMasterSync(BEShainInformation.StaffJPIntegrationMasterTypes.Select(type => new BEJPMasterSync
            {
                MasterType = type, MasterId = pairId, PairMasterId = shain.Id, SyncId = shain.ShainSyncIdDictionary[type],
            }).ToList());
            output.WriteLine("  sync ids of the staff's {0} masters Pay {1} <-> Jk {2}: {3}", BEShainInformation.StaffJPIntegrationMasterTypes.Count, shain.Id, pairId, Outcome(paired));
            PrintStaff(host, controller);

            output.WriteLine("LockStaff {0}: {1}", pairId, Outcome(controller.LockStaff(pairId, staffTypes)));
            // source is read before the rename is saved, so ModifyStaff gets the row as stored
            // before the change as well as the edited row.
            var source = table.Get(shain.Id);
            shain.Shain.Name = edit.StaffNewName;
            // Sei takes the first space-separated word of the new name, so "A B" gives "A". A name
            // without a space gives the whole name.
            shain.Shain.Sei = edit.StaffNewName.Split(' ')[0];
            // Only the Staff type's sync id is renewed for a rename or a code change; the other
            // staff master types keep theirs.
            shain.ShainSyncIdDictionary[JPIntegrationMasterType.Staff] = Guid.NewGuid();
            table.Modify(shain, out shain);
            var modified = controller.ModifyStaff(staffTypes, source, shain, pairId, PayServer.Table<BEJPMasterSync>().Find(), masterInfo);
            output.WriteLine("ModifyStaff {0}: {1}", shain.Shain.Name, Outcome(modified));
            PutPaySync(host, JPIntegrationMasterType.Staff, shain.Id, pairId, shain.ShainSyncIdDictionary[JPIntegrationMasterType.Staff]);
            PrintStaff(host, controller);

            shain.Shain.Code = edit.StaffNewCode;
            shain.ShainSyncIdDictionary[JPIntegrationMasterType.Staff] = Guid.NewGuid();
            table.Modify(shain, out shain);
            output.WriteLine("ChangeCodeStaff {0}: {1}", shain.Shain.Code, Outcome(controller.ChangeCodeStaff(pairId, shain)));
            PutPaySync(host, JPIntegrationMasterType.Staff, shain.Id, pairId, shain.ShainSyncIdDictionary[JPIntegrationMasterType.Staff]);
            PrintStaff(host, controller);

            var referred = controller.CheckReferredStaff(pairId);
            bool erase = referred.Status == BusinessStatus.Success && JkAutoIntegrationTool.ShowCheckReferredMessageDialog(null, referred.Target, caption);
            output.WriteLine("CheckReferredStaff {0}: {1}", shain.Shain.Code, Referred(erase, referred));
            if (erase)
            {
                output.WriteLine("EraseStaff {0}: {1}", shain.Shain.Code, Outcome(controller.EraseStaff(pairId)));
                table.Erase(shain.Id);
                // One sync row was written per staff master type, so one per type is erased.
                BEShainInformation.StaffJPIntegrationMasterTypes.ToList().ForEach(type => EraseSync(type, shain.Id));
            }
            PrintStaff(host, controller);
            output.WriteLine("UnlockStaff: {0}", Outcome(controller.UnlockStaff()));
        }

        internal static void PrintStaff(HostContext host, JkAutoIntegrationController controller)
        {
            var pay = PayServer.Table<BEShainInformation>().Find().Select(s => s.Id + " " + s.Shain.Code + " " + s.Shain.Name + Sync(PaySync(JPIntegrationMasterType.Staff, s.Id)));
            var staffTypes = controller.ActiveMasterTypeList.Where(JkAutoIntegrationTool.IsStaffMasterType).ToList();
            var jkSyncs = controller.FindJPMasterSync(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff }).Target ?? new List<BEJPMasterSync>();
            // A null code list or a null Target is read as empty, so nothing is printed for Jk
            // instead of throwing.
            var staff = controller.FindStaff(controller.FindStaffCodeList().BusinessValue ?? new List<string>(), staffTypes).Target ?? new List<BEJPStaff>();
            var jk = staff.Select(s => s.Id + " " + s.Code + " " + s.Personal.LastName + " " + s.Personal.FirstName + Sync(jkSyncs.FirstOrDefault(sync => sync.MasterId == s.Id)));
            host.Output.WriteLine("  Pay staff: {0}", string.Join(", ", pay));
            host.Output.WriteLine("  Jk staff: {0}", string.Join(", ", jk));
        }

        /// <summary>
        /// "may be erased" when the dialog agreed, "refused" when the check succeeded but the
        /// dialog did not, and otherwise the check's own outcome.
        /// </summary>
        private static string Referred(bool erase, BusinessResult referred)
        {
            return erase ? "may be erased" : referred.Status == BusinessStatus.Success ? "refused" : Outcome(referred);
        }

        internal static void PrintComp(HostContext host, JkAutoIntegrationController controller)
        {
            // First throws when Pay has no company row.
            var kaisha = PayServer.Table<BEKaisha>().Find().First();
            var jk = controller.GetComp(false) as BusinessEntityResult<BEJPComp>;
            var jkSync = controller.FindJPMasterSync(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Comp }).Target?.FirstOrDefault();
            host.Output.WriteLine("  Pay company: {0} {1}{2}", kaisha.Code, kaisha.Name, Sync(PaySync(JPIntegrationMasterType.Comp, kaisha.Id)));
            host.Output.WriteLine("  Jk company: {0} {1}{2}", jk?.Target.Code, jk?.Target.Name, Sync(jkSync));
        }

        internal static void PrintPosts(HostContext host, JkAutoIntegrationController controller)
        {
            var pay = PayServer.Table<BEYakushoku>().Find().Select(y => y.Id + " " + y.Code + " " + y.Name + Sync(PaySync(JPIntegrationMasterType.Post, y.Id)));
            controller.FindPost();
            controller.FindJPMasterSync(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Post });
            // FindPost runs twice; the first result is dropped and only the second is printed.
            var jk = controller.FindPost() is BusinessEntitiesResult<BEMasterKind, List<BEMasterData>> posts
                ? posts.Target2.Select(p => p.Id + " " + p.Code + " " + p.Name1 + Sync(controller.GetJPMasterSyncPost(p.Id))) : Enumerable.Empty<string>();
            host.Output.WriteLine("  Pay posts: {0}", string.Join(", ", pay));
            host.Output.WriteLine("  Jk posts: {0}", string.Join(", ", jk));
        }

        /// <summary>Writes the sync ids of a new pair on both sides: Pay's row and Jk's row point at each other with one sync id.</summary>
        private static void PairSync(HostContext host, JkAutoIntegrationController controller, JPIntegrationMasterType type, int payId, int jkId, string syncId)
        {
            // Guid.Parse throws FormatException when Jk's sync id is not a GUID string, and
            // nothing is written then.
            var id = Guid.Parse(syncId);
            PutPaySync(host, type, payId, jkId, id);
            var jk = controller.BatchModifyMasterSync(new List<BEJPMasterSync>
            {
                new BEJPMasterSync { MasterType = type, MasterId = jkId, PairMasterId = payId, SyncId = id },
            });
            host.Output.WriteLine("  sync ids {0} Pay {1} <-> Jk {2}: {3}", type, payId, jkId, Outcome(jk));
        }

        private static void PutPaySync(HostContext host, JPIntegrationMasterType type, int payId, int jkId, Guid syncId)
        {
            // UpdateTime is filled in here with local time for this NotAutoSetUpdateTime call.
            new CPJPMasterSync().BatchModifyNotAutoSetUpdateTime(host.Data.JkClient.CallerId, new List<BEJPMasterSync>
            {
                new BEJPMasterSync { MasterType = type, MasterId = payId, PairMasterId = jkId, SyncId = syncId, UpdateTime = DateTime.Now },
            });
        }

        private static BEJPMasterSync PaySync(JPIntegrationMasterType type, int payId)
        {
            // With several rows for one type and id, the first is used; null when there is none.
            return PayServer.Table<BEJPMasterSync>().Find(s => s.MasterType == type && s.MasterId == payId).FirstOrDefault();
        }

        private static void EraseSync(JPIntegrationMasterType type, int payId)
        {
            // Does nothing when the master has no sync row.
            var sync = PaySync(type, payId);
            if (sync != null)
            {
                PayServer.Table<BEJPMasterSync>().Erase(sync.Id);
            }
        }

        private static string Sync(BEJPMasterSync sync)
        {
            // Shows only the last 8 hex digits. The default GUID text is 36 characters, so
            // a1b2c3d4-e5f6-4789-abcd-ef0123456789 prints as 23456789.
            return sync == null ? " (no sync id)" : string.Format(" (sync {0}, pair {1})", sync.SyncId.ToString().Substring(28), sync.PairMasterId);
        }
    }
}
