using System.Collections.Generic;
using System.Linq;
using PayHost;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.ClientTemplates.MyNumberLinkage;
using TORMETO.Pay.ClTools;
using Xunit;

namespace PayTests
{
    /// <summary>The link with the My Number application (the registered Mn stand-in is shared: never beside the other link tests).</summary>
    [Collection("Jk stand-in")]
    public class MyNumberTests
    {
        [Fact]
        public void MyNumberVerbStopsAtTheLicenceQuery()
        {
            // The verb stops at the unlicensed answer, unlike BehindLicence, which goes on.
            var text = HostRun.Verb("mynumber", HostRun.SampleData);
            Assert.Contains("LogOnSystem: ok; data areas: M_TORMETO01", text);
            Assert.Contains("TORMETOマイナンバー管理 (Standard)", text);
            Assert.Contains("GetProductServiceLicense: not licensed", text);
            Assert.Contains(MnIntegrationDef.ExclamationMessage.NeedServiceLicense, text);
            // Neither the data area nor any number was touched after the licence message.
            Assert.DoesNotContain("SelectDataArea", text);
            Assert.DoesNotContain("GetMyNumber", text);
        }

        [Fact]
        public void MyNumbersAreSyncedWrittenReadAndLoggedBehindTheLicenceCheck()
        {
            var data = JkTestData.Load(HostRun.SampleData);
            var manager = BehindLicence(data);
            // Reading numbers needs this authentication first (see the test on the lock type).
            Assert.Equal(BusinessStatus.Success, manager.AuthenticateMyNumber(data.MnClient.Password).Status);
            var shains = data.Shain.Select(s => s.Shain).ToList();
            var synced = manager.SynchronizeStaff(new BEApiStaffSyncInfo
            {
                StaffList = shains.Select(s => new BEApiStaffSyncItem { StaffId = s.Id, StaffCode = s.Code, StaffName = s.Name }).ToList(),
            });
            // The batch sync returns this code when any item fails, yet staff 3 is still
            // registered.
            Assert.Equal("MN-StaffSyncInfo-800", synced.ErrorCode);
            Assert.Contains(synced.Target.ResultList, r => r.StaffId == 3 && r.Succeeded && r.Message == "管理番号 MN-0003 で登録しました。");
            // Management numbers follow the order of the synced staff: MN-0001 for 0001, and so
            // on.
            Assert.Equal(new[] { "MN-0001 0001", "MN-0002 0002", "MN-0003 0003" }, manager.FindStaffMyNumberByCondition(
                new BEApiStaffMyNumberCondition { CodeList = shains.Select(s => s.Code).ToList() }).Target.Select(s => s.ManagementNo + " " + s.Code));

            var modified = manager.ModifyMyNumber(new MnIntegrationDef.BEMyNumberModifyCondition
            {
                BEVersion = 1,
                TargetList = shains.Select(s => new MnIntegrationDef.BEMyNumberModifyStaff
                {
                    Code = s.Code,
                    LastName = s.Name.Split(' ')[0],
                    FirstName = s.Name.Split(' ')[1],
                    BirthDate = s.Birthday,
                    PersonType = 1,
                    MyNumber = data.MnClient.MyNumbers[s.Code],
                }).ToList(),
            });
            // There is one result per target, in the order of the targets.
            Assert.Equal(new[] { "Success", "MyNumberExist", "MyNumberFailed" }, modified.Target.Select(r => ((MnIntegrationDef.MyNumberModifyErrorType)r.ErrorType).ToString()));

            var targets = new[] { "MN-0001", "MN-0003" }.Select(no => new MnIntegrationDef.BEMyNumberTargetStaff { ManagementNo = no }).ToList();
            var values = manager.GetMyNumber(new MnIntegrationDef.BEMyNumberGetCondition { BEVersion = MnIntegrationDef.Version.GetCondition, TargetList = targets },
                MnIntegrationDef.LogOperationType.Display, data.MnClient.Caption);
            // The write for MN-0003 failed above, so it comes back with an empty number.
            Assert.Equal(new[] { "1 123456789018", "3 " }, values.Target.Select(v => v.NumberState + " " + v.MyNumber));
            Assert.Equal(BusinessStatus.Success, manager.EntryMyNumberOpLog(targets, MnIntegrationDef.LogOperationType.Print).Status);
            // The Display read left one entry for MN-0001 only; the Print log left one entry per
            // target.
            Assert.Equal(new[] { "sato 1 MN-0001 個人番号連動", "sato 3 MN-0001", "sato 3 MN-0003" },
                (IntegrationRegistry.Find("Mn") as MnApplication).GetDataArea(data.MnClient.DataArea).OperationLog);
            Assert.Equal("2.0 2.05", manager.GetVersion() + " " + manager.GetRevision());
            manager.LogOffSystem();
        }

        [Fact]
        public void LogOnSaysWhenMnIsNotInstalled()
        {
            // Without the Mn section, the Mn application counts as not installed.
            var data = JkTestData.Load(JkTestData.Write("mn-not-installed", d => d.Remove("Mn")));
            var manager = new MyNumberIntegrationManager(data.MnClient.ToClientProcessInfo());
            var logOn = manager.LogOnSystem();
            Assert.Equal(MnIntegrationDef.ExclamationMessage.NotInstallProduct, logOn.ErrorMessage);
            // The application name is answered even though the log-on failed, while Edition
            // throws.
            Assert.Equal("マイナンバー管理ツール", manager.AppName);
            Assert.Throws<TormetoArgumentException>(() => manager.Edition);
            // Logging off still succeeds after a failed log-on.
            Assert.Equal(BusinessStatus.Success, manager.LogOffSystem().Status);
        }

        [Fact]
        public void LogOnRefusesAnotherCertifyType()
        {
            var data = JkTestData.Load(JkTestData.Write("mn-certify", d => d["Mn"]["AppCertify"] = "Application"));
            var manager = new MyNumberIntegrationManager(data.MnClient.ToClientProcessInfo());
            Assert.Equal(MnIntegrationDef.ExclamationMessage.NotMatchAppCertify, manager.LogOnSystem().ErrorMessage);
        }

        [Fact]
        public void ReadingMyNumbersNeedsTheAuthenticationTheLockTypeAsksFor()
        {
            var data = JkTestData.Load(HostRun.SampleData);
            var manager = BehindLicence(data);
            var get = new MnIntegrationDef.BEMyNumberGetCondition
            {
                BEVersion = 1,
                TargetList = new List<MnIntegrationDef.BEMyNumberTargetStaff> { new MnIntegrationDef.BEMyNumberTargetStaff { ManagementNo = "MN-0002" } },
            };
            // Without authentication, the read is refused with code 104.
            var before = manager.GetMyNumber(get, MnIntegrationDef.LogOperationType.Display, null);
            Assert.Equal("MN-StaffMyNumber-104", before.ErrorCode);

            var wrong = manager.AuthenticateMyNumber("0000");
            Assert.Equal("パスワードが正しくありません。", wrong.ErrorMessage);
            // A wrong password leaves the manager unauthenticated, so the read is still refused.
            Assert.Equal("MN-StaffMyNumber-104", manager.GetMyNumber(get, MnIntegrationDef.LogOperationType.Display, null).ErrorCode);

            Assert.Equal(BusinessStatus.Success, manager.AuthenticateMyNumber(data.MnClient.Password).Status);
            var after = manager.GetMyNumber(get, MnIntegrationDef.LogOperationType.Display, null);
            Assert.Equal(BusinessStatus.Success, after.Status);
            Assert.Equal(6, after.Target.Single().NumberState);
            manager.LogOffSystem();
        }

        [Fact]
        public void AUserWithoutAuthorityReadsNoMyNumbers()
        {
            // This user logs on and gets past the licence check, but has no authority to read
            // numbers.
            var data = JkTestData.Load(JkTestData.Write("mn-suzuki", d => d["MnClient"]["LogOnUserId"] = "suzuki"));
            var manager = BehindLicence(data);
            var get = new MnIntegrationDef.BEMyNumberGetCondition { BEVersion = 1, TargetList = new List<MnIntegrationDef.BEMyNumberTargetStaff>() };
            Assert.Equal("個人番号の参照権限がありません。", manager.GetMyNumber(get, MnIntegrationDef.LogOperationType.Display, null).ErrorMessage);
            manager.LogOffSystem();
        }

        [Fact]
        public void TheAppAliasChoosesTheIdentityMnChecks()
        {
            var data = JkTestData.Load(JkTestData.Write("mn-alias", d => d["MnClient"]["AppAlias"] = "Kyuyo2"));
            var manager = BehindLicence(data);
            // Under the Kyuyo2 alias, authentication fails with code 010 until Mn lists this
            // identity in AppIdentities.
            Assert.Equal("MN-StaffMyNumber-010", manager.AuthenticateMyNumber(data.MnClient.Password).ErrorCode);
            manager.LogOffSystem();

            var allowed = JkTestData.Load(JkTestData.Write("mn-alias-allowed", d =>
            {
                d["MnClient"]["AppAlias"] = "Kyuyo2";
                d["Mn"]["AppIdentities"] = new Newtonsoft.Json.Linq.JArray("TORMETO.Pay.MyNumber");
            }));
            manager = BehindLicence(allowed);
            Assert.Equal(BusinessStatus.Success, manager.AuthenticateMyNumber(allowed.MnClient.Password).Status);
            manager.LogOffSystem();
        }

        [Fact]
        public void ASyncDetailErrorIsAnErrorOnlyForTheBatchSync()
        {
            var data = JkTestData.Load(HostRun.SampleData);
            var manager = BehindLicence(data);
            var info = new BEApiStaffSyncInfo
            {
                StaffList = new List<BEApiStaffSyncItem>
                {
                    new BEApiStaffSyncItem { StaffId = 1, StaffCode = "0001", StaffName = "山田 太郎" },
                    new BEApiStaffSyncItem { StaffId = 9, StaffCode = "", StaffName = "名無し" },
                },
            };
            // The same input gives Error for the batch sync and Success for the single sync; both
            // report the failing item in its result.
            var batch = manager.SynchronizeStaff(info);
            Assert.Equal(BusinessStatus.Error, batch.Status);
            Assert.Equal("MN-StaffSyncInfo-800", batch.ErrorCode);
            Assert.Equal(new[] { true, false }, batch.Target.ResultList.Select(r => r.Succeeded));

            var single = manager.SynchronizeStaffSingle(info);
            Assert.Equal(BusinessStatus.Success, single.Status);
            Assert.Equal("社員コードがありません。", single.Target.ResultList[1].Message);
            manager.LogOffSystem();
        }

        [Fact]
        public void ALockConflictsUntilItsHolderUnlocks()
        {
            var data = JkTestData.Load(HostRun.SampleData);
            var first = BehindLicence(data);
            var other = data.MnClient.ToClientProcessInfo();
            // A second user on the same data area, so the lock taken by the first user conflicts
            // with it.
            other.CallReceiver.LogOnUserId = "suzuki";
            var second = new MyNumberIntegrationManager(other);
            Assert.Equal(BusinessStatus.Success, second.LogOnSystem().Status);
            Assert.Equal(BusinessStatus.Success, second.SelectDataArea(data.MnClient.DataArea).Status);

            var held = first.Lock(new BEApiStaffMyNumber { ManagementNo = "MN-0001" });
            Assert.Equal("0001", held.Target.StaffMyNumber.Code);
            // The refusal names the user who holds the lock.
            Assert.Equal("他のユーザー（佐藤 一郎）が使用中です。", second.Lock(new BEApiStaffMyNumber { ManagementNo = "MN-0001" }).ErrorMessage);
            // An unknown management number gives code 003, not a conflict.
            Assert.Equal("MN-StaffMyNumber-003", second.Lock(new BEApiStaffMyNumber { ManagementNo = "MN-0099" }).ErrorCode);

            // Unlocking takes the lock object that Lock returned.
            Assert.Equal(BusinessStatus.Success, first.Unlock(held.Target.Lock).Status);
            Assert.Equal(BusinessStatus.Success, second.Lock(new BEApiStaffMyNumber { ManagementNo = "MN-0001" }).Status);
            first.LogOffSystem();
            second.LogOffSystem();
        }

        [Fact]
        public void NoProtectionMethodIsReported()
        {
            // ProtectionMethod 0 on the first data area means no method is set.
            var data = JkTestData.Load(JkTestData.Write("mn-no-protection", d => d["Mn"]["DataAreas"][0]["ProtectionMethod"] = 0));
            var manager = BehindLicence(data);
            var protection = manager.GetCompProtectionMethod();
            Assert.Equal(0, protection.BusinessValue);
            Assert.Equal(MnIntegrationDef.ExclamationMessage.NotSetProtectionMethod, protection.ErrorMessage);
            manager.LogOffSystem();
        }

        /// <summary>A manager logged on to Mn whose licence query answered "not licensed", going on as a caller that does not stop, in the data area.</summary>
        private static MyNumberIntegrationManager BehindLicence(HostData data)
        {
            var manager = new MyNumberIntegrationManager(data.MnClient.ToClientProcessInfo());
            Assert.Equal(BusinessStatus.Success, manager.LogOnSystem().Status);
            // Not licensed is still a successful answer: the query succeeds with a false value,
            // and these tests go on past it.
            var license = manager.GetProductServiceLicense();
            Assert.Equal(BusinessStatus.Success, license.Status);
            Assert.False(license.BusinessValue);
            Assert.Equal(BusinessStatus.Success, manager.SelectDataArea(data.MnClient.DataArea).Status);
            return manager;
        }
    }
}
