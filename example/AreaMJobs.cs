using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.ClientTemplates.MyNumberLinkage;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools;

namespace PayHost
{
    /// <summary>Jobs of the link with the My Number application Mn.</summary>
    public static class AreaMJobs
    {
        /// <summary>The argument of the second form: go on past the licence query as a caller that does not stop would.</summary>
        public const string ContinueArgument = "continue";

        /// <summary>
        /// mynumber: LogOnSystem and the product-service licence query; "not licensed" stops the job as the code does.
        /// mynumber continue: the same, then, behind the check, the calls that lie behind it (data area, authentication,
        /// staff sync, find, modify, lock, get, unlock, operation log, version, log off).
        /// </summary>
        public static int MyNumber(HostContext host, string[] args)
        {
            var output = host.Output;
            var client = host.Data.MnClient;
            var manager = new MyNumberIntegrationManager(client.ToClientProcessInfo());

            var logOn = manager.LogOnSystem();
            output.WriteLine("LogOnSystem: {0}; data areas: {1}", Outcome(logOn), string.Join(", ", (logOn.Target ?? new List<BECommonDataArea>()).Select(a => a.Name)));
            if (logOn.Status != BusinessStatus.Success)
            {
                return 2;
            }
            output.WriteLine("  {0} ({1})", manager.AppName, manager.Edition);

            var license = manager.GetProductServiceLicense();
            output.WriteLine("GetProductServiceLicense: {0}", license.Status != BusinessStatus.Success ? Outcome(license) : license.BusinessValue ? "licensed" : "not licensed");
            if (!(license.Status == BusinessStatus.Success && license.BusinessValue))
            {
                output.WriteLine("  {0}", MnIntegrationDef.ExclamationMessage.NeedServiceLicense);
                if (!args.Contains(ContinueArgument))
                {
                    output.WriteLine("LogOffSystem: {0}", Outcome(manager.LogOffSystem()));
                    return 0;
                }
                output.WriteLine("-- behind the licence check (a caller that does not stop) --");
            }
            return Behind(host, manager);
        }

        private static int Behind(HostContext host, MyNumberIntegrationManager manager)
        {
            var output = host.Output;
            var client = host.Data.MnClient;
            var shains = host.Data.Shain.Select(s => s.Shain).ToList();

            var selected = manager.SelectDataArea(client.DataArea);
            output.WriteLine("SelectDataArea {0}: {1}", client.DataArea, Outcome(selected));
            if (selected.Status != BusinessStatus.Success)
            {
                return 2;
            }

            var protection = manager.GetCompProtectionMethod();
            output.WriteLine("GetCompProtectionMethod: {0} [{1}]", (MnIntegrationDef.ProtectionMethodType)protection.BusinessValue, Outcome(protection));
            var areaUsers = manager.FindAreaUser();
            output.WriteLine("FindAreaUser: {0} [{1}]", string.Join(", ", (areaUsers.Target ?? new List<MnIntegrationDef.BEAreaUser>())
                .Select(u => string.Format("{0} {1} authority {2} lock {3}", u.UserId, u.NameCache, u.NumberAuthority, u.NumberLockType))), Outcome(areaUsers));
            output.WriteLine("AuthenticateMyNumber: {0}", Outcome(manager.AuthenticateMyNumber(client.Password)));

            var syncCondition = new BEApiStaffSyncInfoCondition { StaffIdList = shains.Select(s => s.Id).ToList() };
            PrintSyncInfo(output, manager.GetStaffSyncInfo(syncCondition));
            var syncInfo = new BEApiStaffSyncInfo
            {
                StaffList = shains.Select(s => new BEApiStaffSyncItem { StaffId = s.Id, StaffCode = s.Code, StaffName = s.Name }).ToList(),
            };
            var synced = manager.SynchronizeStaff(syncInfo);
            output.WriteLine("SynchronizeStaff: {0}", Outcome(synced));
            foreach (var item in synced.Target?.ResultList ?? new List<BIApiStaffSyncResultItem>())
            {
                output.WriteLine("  {0}: {1} {2}", item.StaffId, item.Succeeded ? "ok" : "failed", item.Message);
            }
            PrintSyncInfo(output, manager.GetStaffSyncInfo(syncCondition));

            var all = manager.FindStaffMyNumber();
            output.WriteLine("FindStaffMyNumber: {0} [{1}]", string.Join(", ", (all.Target ?? new List<BEApiStaffMyNumber>())
                .Select(s => string.Format("{0} {1} {2} {3}", s.ManagementNo, s.Code, s.LastName, s.FirstName))), Outcome(all));
            var found = manager.FindStaffMyNumberByCondition(new BEApiStaffMyNumberCondition { CodeList = shains.Select(s => s.Code).ToList() });
            output.WriteLine("FindStaffMyNumberByCondition {0}: {1} [{2}]", string.Join(",", shains.Select(s => s.Code)),
                string.Join(", ", (found.Target ?? new List<BEApiStaffMyNumber>()).Select(s => s.ManagementNo + " " + s.Code)), Outcome(found));
            var managementNos = (found.Target ?? new List<BEApiStaffMyNumber>()).ToDictionary(s => s.Code, s => s.ManagementNo);

            var modify = new MnIntegrationDef.BEMyNumberModifyCondition
            {
                BEVersion = 1,
                TargetList = shains.Where(s => client.MyNumbers.ContainsKey(s.Code)).Select(s => new MnIntegrationDef.BEMyNumberModifyStaff
                {
                    Code = s.Code,
                    LastName = LastName(s),
                    FirstName = FirstName(s),
                    BirthDate = s.Birthday,
                    PersonType = 1,
                    MyNumber = client.MyNumbers[s.Code],
                }).ToList(),
            };
            var modified = manager.ModifyMyNumber(modify);
            output.WriteLine("ModifyMyNumber: {0}", Outcome(modified));
            foreach (var result in modified.Target ?? new List<MnIntegrationDef.BEMyNumberModifyStaffResult>())
            {
                output.WriteLine("  {0} {1} {2}: {3}", result.Code, result.LastName, result.FirstName, (MnIntegrationDef.MyNumberModifyErrorType)result.ErrorType);
            }

            var locks = new List<BEApiLock>();
            foreach (var managementNo in managementNos.Values)
            {
                var locked = manager.Lock(new BEApiStaffMyNumber { ManagementNo = managementNo });
                output.WriteLine("Lock {0}: {1}", managementNo, locked.Status == BusinessStatus.Success
                    ? string.Format("lock {0} on {1} {2}", locked.Target.Lock.Id, locked.Target.StaffMyNumber?.Code, locked.Target.StaffMyNumber?.LastName) : Outcome(locked));
                if (locked.Status == BusinessStatus.Success)
                {
                    locks.Add(locked.Target.Lock);
                }
            }

            var targets = shains.Select(s => new MnIntegrationDef.BEMyNumberTargetStaff
            {
                ManagementNo = managementNos.TryGetValue(s.Code, out var no) ? no : null,
                Code = s.Code,
                LastName = LastName(s),
                FirstName = FirstName(s),
                BirthDate = s.Birthday,
            }).ToList();
            var values = manager.GetMyNumber(new MnIntegrationDef.BEMyNumberGetCondition { BEVersion = MnIntegrationDef.Version.GetCondition, TargetList = targets },
                MnIntegrationDef.LogOperationType.Display, host.Data.MnClient.Caption);
            output.WriteLine("GetMyNumber: {0}", Outcome(values));
            foreach (var value in values.Target ?? new List<MnIntegrationDef.BEMyNumberValueStaff>())
            {
                output.WriteLine("  {0}: state {1} {2} identified {3} {4}, confirmed {5}", value.ManagementNo, value.NumberState, value.MyNumber,
                    value.IdentificationDate.Value, value.Identification, value.ConfirmNumberDate.Value);
            }

            foreach (var held in locks)
            {
                output.WriteLine("Unlock {0}: {1}", held.ManagementNo, Outcome(manager.Unlock(held)));
            }
            output.WriteLine("EntryMyNumberOpLog: {0}", Outcome(manager.EntryMyNumberOpLog(targets.Where(t => t.ManagementNo != null).ToList(), MnIntegrationDef.LogOperationType.Print)));
            var area = (IntegrationRegistry.Find("Mn") as MnApplication)?.GetDataArea(client.DataArea);
            output.WriteLine("  Mn operation log: {0}", string.Join("; ", area?.OperationLog ?? new List<string>()));

            output.WriteLine("GetVersion: {0} revision {1}", manager.GetVersion(), manager.GetRevision());
            output.WriteLine("LogOffSystem: {0}", Outcome(manager.LogOffSystem()));
            return 0;
        }

        private static void PrintSyncInfo(System.IO.TextWriter output, BusinessEntityResult<BEApiStaffSyncInfo> info)
        {
            output.WriteLine("GetStaffSyncInfo: {0}", Outcome(info));
            foreach (var item in info.Target?.StaffList ?? new List<BEApiStaffSyncItem>())
            {
                output.WriteLine("  {0} {1} {2}: {3} {4}", item.StaffId, item.StaffCode, item.StaffName, item.Synced ? "synced" : "not synced", item.SyncMessage);
            }
        }

        /// <summary>The family name: the staff name up to the space.</summary>
        private static string LastName(BEShain shain) => shain.Name.Split(' ', '　')[0];

        private static string FirstName(BEShain shain) => string.Join(" ", shain.Name.Split(' ', '　').Skip(1));

        private static string Outcome(BusinessResult result)
        {
            if (result.Status == BusinessStatus.Success)
            {
                return "ok";
            }
            return string.IsNullOrEmpty(result.ErrorCode) ? result.ErrorMessage : result.ErrorMessage + " (" + result.ErrorCode + ")";
        }
    }
}
