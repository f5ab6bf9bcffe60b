using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.ClientTemplates.MyNumberLinkage;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClTools.JkAutoIntegration;

namespace PayHost
{
    /// <summary>Jobs of the link with the HR application Jk: starting the link, reading and writing the Jk masters.</summary>
    public static class JkLinkJobs
    {
        /// <summary>jk-link: the start and end of the link, step by step, as a Pay program runs them.</summary>
        public static int JkLink(HostContext host, string[] args)
        {
            var output = host.Output;
            // The installed check is only printed. Start below makes its own check.
            var installed = JkAutoIntegrationHost.ValidateJkInstalled();
            output.WriteLine("ValidateJkInstalled: {0}", installed.BusinessValue ? "installed" : "not installed");
            using (var link = new JkAutoIntegrationHost(host.Data.JkClient.ToClientProcessInfo()))
            {
                // Returns 2 without LogOffSystem when Start fails.
                if (!Start(host, link))
                {
                    return 2;
                }

                var masters = host.Data.JkClient.LockMasters;
                var locked = link.LockProgram(masters);
                output.WriteLine("LockProgram {0}: {1}", string.Join(",", masters), Outcome(locked));
                // ConflictedPrograms can be null, and then nothing is printed.
                foreach (var conflicted in locked.ConflictedPrograms ?? new List<BEExclusiveProcess>())
                {
                    output.WriteLine("  conflicted: {0} {1} by {2} ({3}) on {4}", conflicted.ProgramId, conflicted.ProgramName,
                        conflicted.UserId, conflicted.UserName, conflicted.ComputerName);
                }
                // Jk's program locks are printed after the lock and again after the unlock, so the
                // output shows both states.
                PrintProgramLocks(host);
                if (locked.Status == BusinessStatus.Success)
                {
                    // UnlockProgram is called only when LockProgram succeeded.
                    output.WriteLine("UnlockProgram: {0}", Outcome(link.UnlockProgram()));
                    PrintProgramLocks(host);
                }
                output.WriteLine("LogOffSystem: {0}", Outcome(link.LogOffSystem()));
                // A failed lock still logs off and then returns 3, which is kept apart from the
                // start failure's 2.
                return locked.Status == BusinessStatus.Success ? 0 : 3;
            }
        }

        /// <summary>jk-masters: create, find, modify and erase the Jk masters through the host's proxies.</summary>
        public static int JkMasters(HostContext host, string[] args)
        {
            var output = host.Output;
            using (var link = new JkAutoIntegrationHost(host.Data.JkClient.ToClientProcessInfo()))
            {
                if (!Start(host, link))
                {
                    return 2;
                }

                // Target can be null when Get fails, so every field is read with ?. and prints
                // empty.
                var comp = link.CreateCompProxy().Get();
                output.WriteLine("Comp: {0} {1} org code length {2}, staff code length {3} [{4}]", comp.Target?.Code, comp.Target?.Name,
                    comp.Target?.OrgCodeLength, comp.Target?.StaffCodeLength, Outcome(comp));

                Post(host, link.CreatePostProxy());
                Org(host, link.CreateOrgProxy());
                PayItemName(host, link.CreatePayItemNameProxy());
                Staff(host, link.CreateStaffProxy());
                MasterSync(host, link.CreateJPMasterSyncProxy());

                var setting = link.CreatePayIntegrationSettingProxy().Get();
                output.WriteLine("PayIntegrationSetting: comp {0} {1}, data area {2}, auto {3}, min version {4} {5} [{6}]",
                    setting.Target?.CompCode, setting.Target?.CompName, setting.Target?.DataAreaName, setting.Target?.AutoFlag,
                    setting.Target?.AutoTargetMinVersion, setting.Target?.AutoTargetMinRevision, Outcome(setting));

                StaffSyncInfo(host, link.CreateStaffSyncInfoProxy());
                output.WriteLine("LogOffSystem: {0}", Outcome(link.LogOffSystem()));
                return 0;
            }
        }

        /// <summary>Validates Jk, logs on as the built-in user and selects the data area of Pay's link setting.</summary>
        private static bool Start(HostContext host, JkAutoIntegrationHost link)
        {
            var output = host.Output;
            var validated = link.ValidateIntegratedApplication();
            output.WriteLine("ValidateIntegratedApplication: installed {0}, version {1} [{2}]", validated.JkInstalled ? "yes" : "no",
                validated.IsRequiredVersionLater ? "ok" : "too old", Outcome(validated));
            // When Jk is missing or too old, it still logs on as the built-in user and prints the
            // outcome, but always returns false.
            if (!validated.JkInstalled || !validated.IsRequiredVersionLater)
            {
                var logOn = link.LogOnSystemBuiltinUser();
                output.WriteLine("LogOnSystemBuiltinUser: {0}", Outcome(logOn));
                return false;
            }
            // The built-in log-on returns the data areas in Target. A null Target prints as no
            // areas.
            var areas = link.LogOnSystemBuiltinUser();
            output.WriteLine("LogOnSystemBuiltinUser: {0}; data areas: {1}", Outcome(areas), string.Join(", ", (areas.Target ?? new List<BECommonDataArea>()).Select(a => a.Name)));
            if (areas.Status != BusinessStatus.Success)
            {
                return false;
            }
            var selected = link.SelectDataArea(host.Data.JinjiRendo.DatabaseName);
            output.WriteLine("SelectDataArea {0}: {1}", host.Data.JinjiRendo.DatabaseName, Outcome(selected));
            // The job may go on only when the data area of Pay's link setting was selected.
            return selected.Status == BusinessStatus.Success;
        }

        private static void Post(HostContext host, PostProxy proxy)
        {
            var output = host.Output;
            var kind = proxy.FindMasterKind();
            output.WriteLine("Post kind: {0} {1} ({2} posts) [{3}]", kind.Target?.Id, kind.Target?.Name, kind.Target?.MasterDataCount, Outcome(kind));
            // Each run uses a new sync id, so no created post reuses an earlier one.
            var created = proxy.Create(new BEMasterData
            {
                MasterKindId = kind.Target.Id, Code = "900", ShortName = "係長", Name1 = "係長", JPMasterSyncId = Guid.NewGuid().ToString(),
            });
            output.WriteLine("Post create: {0} [{1}]", Show(created.Target), Outcome(created));
            PrintPosts(host, proxy);
            var post = created.Target;
            post.ShortName = "主任";
            var modified = proxy.Modify(post);
            output.WriteLine("Post modify: {0} [{1}]", Show(modified.Target), Outcome(modified));
            // The object sent to the first Modify is sent again, not modified.Target. The erase
            // below uses modified.Target.
            var stale = proxy.Modify(post);
            output.WriteLine("Post modify with the old update time: {0}", Outcome(stale));
            output.WriteLine("Post erase: {0}", Outcome(proxy.Erase(modified.Target)));
            PrintPosts(host, proxy);
        }

        private static void PrintPosts(HostContext host, PostProxy proxy)
        {
            var posts = proxy.Find();
            // Find returns its list in Target2. A null list prints as empty.
            host.Output.WriteLine("Post find: {0}", string.Join(", ", (posts.Target2 ?? new List<BEMasterData>()).Select(Show)));
        }

        private static string Show(BEMasterData post) => post == null ? "-" : post.Id + " " + post.Code + " " + post.ShortName;

        private static void Org(HostContext host, OrgProxy proxy)
        {
            var output = host.Output;
            var found = proxy.Find();
            output.WriteLine("Org history: {0} from {1} [{2}]", found.Target?.Id, found.Target?.StartDate, Outcome(found));
            // The new org is placed at level 1, under the root of the history returned by Find.
            var created = proxy.Create(new BEJPOrg
            {
                Code = "900", Name = "新規事業部", Kana = "シンキジギョウブ", OrgHistoryId = found.Target.Id, Level = 1,
                ParentOldId = BEJPOrg.RootOldId, JPMasterSyncId = Guid.NewGuid().ToString(),
            });
            output.WriteLine("Org create: {0} [{1}]", Show(created.Target), Outcome(created));
            PrintOrgs(host, proxy);
            var org = created.Target;
            org.Name = "事業開発部";
            var modified = proxy.Modify(org);
            output.WriteLine("Org modify: {0} [{1}]", Show(modified.Target), Outcome(modified));
            output.WriteLine("Org erase: {0}", Outcome(proxy.Erase(modified.Target)));
            PrintOrgs(host, proxy);
        }

        private static void PrintOrgs(HostContext host, OrgProxy proxy)
        {
            var orgs = proxy.Find();
            host.Output.WriteLine("Org find: {0}", string.Join(", ", (orgs.Target2 ?? new List<BEJPOrg>()).Select(Show)));
        }

        private static string Show(BEJPOrg org) => org == null ? "-" : org.Id + " " + org.Code + " " + org.Name;

        private static void PayItemName(HostContext host, PayItemNameProxy proxy)
        {
            var output = host.Output;
            var item = new BEPayItemName { Code = "900", Name = "パート体系", JPMasterSyncId = Guid.NewGuid().ToString() };
            // ShikyuList[0] is written only after InitializeShikyuKojoList.
            item.InitializeShikyuKojoList();
            item.ShikyuList[0].Name = "時給";
            var created = proxy.Create(item);
            output.WriteLine("PayItemName create: {0} [{1}]", Show(created.Target), Outcome(created));
            PrintPayItemNames(host, proxy);
            var changed = created.Target;
            changed.Name = "アルバイト体系";
            changed.ShikyuList[0].Name = "基本時給";
            var modified = proxy.Modify(changed);
            output.WriteLine("PayItemName modify: {0} [{1}]", Show(modified.Target), Outcome(modified));
            output.WriteLine("PayItemName erase: {0}", Outcome(proxy.Erase(modified.Target)));
            PrintPayItemNames(host, proxy);
        }

        private static void PrintPayItemNames(HostContext host, PayItemNameProxy proxy)
        {
            var items = proxy.Find();
            host.Output.WriteLine("PayItemName find: {0}", string.Join(", ", (items.Target ?? new List<BEPayItemName>()).Select(Show)));
        }

        /// <summary>
        /// The first Shikyu name is shown only when the list has entries.
        /// </summary>
        private static string Show(BEPayItemName item) => item == null ? "-" : item.Id + " " + item.Code + " " + item.Name
            + (item.ShikyuList.Count > 0 ? " (" + item.ShikyuList[0].Name + ")" : string.Empty);

        private static void Staff(HostContext host, StaffProxy proxy)
        {
            var output = host.Output;
            // Every item group is named, so the create and the finds carry every group.
            var all = new BEJPStaffDataCondition();
            all.TargetItemGroupList.AddRange(new[]
            {
                StaffTargetItemGroupType.Personal, StaffTargetItemGroupType.Work, StaffTargetItemGroupType.Address,
                StaffTargetItemGroupType.Pay, StaffTargetItemGroupType.Shaho, StaffTargetItemGroupType.Family, StaffTargetItemGroupType.ImageIndex,
            });
            var staff = new BEJPStaff { Code = "0900" };
            staff.Personal.LastName = "高橋";
            staff.Personal.FirstName = "健";
            // Dates are passed as eight-digit integers, year first, for example 20260401.
            staff.Personal.BirthDate = new IntDate(19850301);
            staff.Work.EnterDate = new IntDate(20260401);
            staff.AddressList.Add(new BEJPStaffAddress { LineDistinctionNumber = 1, ZipCode = "100-0001", Address1 = "東京都千代田区千代田1-1" });
            staff.PayList.Add(new BEJPStaffPay { LineDistinctionNumber = 1, StartDate = new IntDate(20260401), TotalPay = 300000 });
            staff.Shaho.KenkoHokenTokyu = 22;
            staff.FamilyList.Add(new BEJPStaffFamily { LineDistinctionNumber = 1, NameLast = "高橋", NameFirst = "花", Spouse = 1 });
            staff.ImageList.Add(new BEJPStaffImage { BuiltinType = (short)BuiltinTypeFlags.Face, Image = Convert.ToBase64String(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }), OperationType = OperationType.Create });
            staff.JPMasterSyncId.JPMasterSyncId_Basic = Guid.NewGuid().ToString();
            var created = proxy.Create(staff, all);
            output.WriteLine("Staff create: {0} [{1}]", Show(created.Target), Outcome(created));
            // A failed create gives id 0, and the find then prints for that id.
            PrintStaff(host, proxy, created.Target?.Id ?? 0, all);

            // Only the Personal group is sent, while the address list is cleared on the object.
            // The find after it with every group shows what the modify kept.
            var personalOnly = new BEJPStaffDataCondition();
            personalOnly.TargetItemGroupList.Add(StaffTargetItemGroupType.Personal);
            var changed = created.Target;
            changed.Personal.LastName = "髙橋";
            changed.AddressList.Clear();
            var modified = proxy.Modify(changed, personalOnly);
            output.WriteLine("Staff modify (personal only): {0} [{1}]", Show(modified.Target), Outcome(modified));
            PrintStaff(host, proxy, changed.Id, all);
            output.WriteLine("Staff erase: {0}", Outcome(proxy.Erase(modified.Target)));
            PrintStaff(host, proxy, changed.Id, all);
        }

        private static void PrintStaff(HostContext host, StaffProxy proxy, int id, BEJPStaffDataCondition groups)
        {
            // Finds the one id with the caller's item groups.
            var condition = new BEJPStaffCondition { IdList = new List<int> { id } };
            condition.JPStaffDataCondition.TargetItemGroupList.AddRange(groups.TargetItemGroupList);
            var found = proxy.Find(condition);
            // A null or empty result prints as none, for example after the erase.
            host.Output.WriteLine("Staff find {0}: {1}", id, found.Target == null || found.Target.Count == 0 ? "none" : string.Join(", ", found.Target.Select(Show)));
        }

        private static string Show(BEJPStaff staff)
        {
            if (staff == null)
            {
                return "-";
            }
            return string.Format("{0} {1} {2} {3}, born {4}, entered {5}, address {6}, pay {7}, kenko tokyu {8}, family {9}, images {10}",
                staff.Id, staff.Code, staff.Personal.LastName, staff.Personal.FirstName, staff.Personal.BirthDate, staff.Work.EnterDate,
                string.Join("/", staff.AddressList.Select(a => a.ZipCode + " " + a.Address1)),
                string.Join("/", staff.PayList.Select(p => p.StartDate + ":" + p.TotalPay)), staff.Shaho.KenkoHokenTokyu,
                string.Join("/", staff.FamilyList.Select(f => f.NameLast + " " + f.NameFirst)),
                string.Join("/", staff.ImageIndexList.Select(i => ((BuiltinTypeFlags)i.BuiltinType).ToString())));
        }

        private static void MasterSync(HostContext host, JPMasterSyncProxy proxy)
        {
            var output = host.Output;
            var types = new List<JPIntegrationMasterType> { JPIntegrationMasterType.Comp, JPIntegrationMasterType.Org, JPIntegrationMasterType.Staff };
            var found = proxy.FindByCondition(types);
            PrintSync(host, "JPMasterSync find", found);
            // Every found row keeps its type, id and pair and gets a new Guid. The master type is
            // cast from int.
            var renewed = (found.Target ?? new List<TORMETO.Pay.BusinessEntity.Rendo.BEIntegrationMasterSync>()).Select(sync => new BEJPMasterSync
            {
                MasterType = (JPIntegrationMasterType)sync.MasterType, MasterId = sync.MasterId, PairMasterId = sync.PairMasterId, SyncId = Guid.NewGuid(),
            }).ToList();
            PrintSync(host, "JPMasterSync modify", proxy.BatchModify(renewed, true));
            PrintSync(host, "JPMasterSync find", proxy.FindByCondition(types));
        }

        private static void PrintSync(HostContext host, string title, BusinessEntityResult<List<TORMETO.Pay.BusinessEntity.Rendo.BEIntegrationMasterSync>> result)
        {
            host.Output.WriteLine("{0}: [{1}]", title, Outcome(result));
            // A null Target prints only the outcome line.
            foreach (var sync in result.Target ?? new List<TORMETO.Pay.BusinessEntity.Rendo.BEIntegrationMasterSync>())
            {
                host.Output.WriteLine("  {0} {1} pair {2}: {3}", (JPIntegrationMasterType)sync.MasterType, sync.MasterId, sync.PairMasterId, sync.SyncId);
            }
        }

        private static void StaffSyncInfo(HostContext host, StaffSyncInfoProxy proxy)
        {
            var info = proxy.GetStaffSyncInfo(new BEApiStaffSyncInfoCondition());
            PrintStaffSyncInfo(host, info);
            // When no staff is returned, no sync result is sent.
            var first = info.Target?.StaffList.FirstOrDefault();
            if (first == null)
            {
                return;
            }
            var synced = new BIApiStaffSyncResult();
            // Reports the first staff as synced, then reads the list again to show the change.
            synced.ResultList.Add(new BIApiStaffSyncResultItem { StaffId = first.StaffId, Succeeded = true, Message = "連携しました" });
            host.Output.WriteLine("StaffSyncInfo sync {0}: {1}", first.StaffCode, Outcome(proxy.Sync(synced)));
            PrintStaffSyncInfo(host, proxy.GetStaffSyncInfo(new BEApiStaffSyncInfoCondition()));
        }

        private static void PrintStaffSyncInfo(HostContext host, BusinessEntityResult<BEApiStaffSyncInfo> info)
        {
            host.Output.WriteLine("StaffSyncInfo: [{0}]", Outcome(info));
            foreach (var staff in info.Target?.StaffList ?? new List<BEApiStaffSyncItem>())
            {
                host.Output.WriteLine("  {0} {1} {2}: {3} {4}", staff.StaffId, staff.StaffCode, staff.StaffName, staff.Synced ? "synced" : "not synced", staff.SyncMessage);
            }
        }

        private static void PrintProgramLocks(HostContext host)
        {
            var jk = IntegrationRegistry.Find(host.Data.JkClient.IntegrationAppId) as JkApplication;
            var area = jk?.GetDataArea(host.Data.JinjiRendo.DatabaseName);
            host.Output.WriteLine("  Jk program locks: {0}", area == null ? "-" : string.Join("; ", area.ProgramLocks()));
        }

        private static string Outcome(BusinessResult result)
        {
            if (result.Status == BusinessStatus.Success)
            {
                return "ok";
            }
            // The message comes first, then the code in parentheses if there is one. For example:
            // "text (E01)". There is no status, unlike the Outcome in JkAutoIntegrationJobs.
            return string.IsNullOrEmpty(result.ErrorCode) ? result.ErrorMessage : result.ErrorMessage + " (" + result.ErrorCode + ")";
        }
    }
}
