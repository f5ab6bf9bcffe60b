using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using Xunit;

namespace PayTests
{
    [Collection("Jk stand-in")]
    public class JkLinkTests
    {
        [Fact]
        public void JkLinkVerbLogsOnLocksUnlocksAndLogsOff()
        {
            var text = HostRun.Verb("jk-link", HostRun.SampleData);
            Assert.Contains("ValidateJkInstalled: installed", text);
            Assert.Contains("ValidateIntegratedApplication: installed yes, version ok [ok]", text);
            Assert.Contains("LogOnSystemBuiltinUser: ok; data areas: J_TORMETO01", text);
            Assert.Contains("SelectDataArea J_TORMETO01: ok", text);
            Assert.Contains("LockProgram Comp,Org,Post,PayItemName,Staff: ok", text);
            Assert.Contains("PA_CMP: 社員 - 会社基本情報（TORMETO給与で実行中） (@JkPayIntegration)", text);
            Assert.Contains("PA_SEC: 社員 - 給与体系（TORMETO給与で実行中）", text);
            Assert.Contains("PA_STF: 社員 - 社員（TORMETO給与で実行中）", text);
            // The empty program-locks line between unlock and logoff shows that every lock taken
            // was released. \r?\n accepts either line ending.
            Assert.Matches(new Regex(@"UnlockProgram: ok\r?\n  Jk program locks: \r?\nLogOffSystem: ok"), text);
        }

        [Fact]
        public void JkMastersVerbShowsTheStoredMastersChanging()
        {
            var text = HostRun.Verb("jk-masters", HostRun.SampleData);
            Assert.Contains("Comp: 001 トルメト商事 org code length 3, staff code length 4 [ok]", text);
            Assert.Contains("Post find: 1 100 部長, 2 200 課長, 4 900 係長", text);
            Assert.Contains("Post modify: 4 900 主任 [ok]", text);
            Assert.Contains("Post modify with the old update time: 他のユーザーによって更新されています。", text);
            // The last find no longer lists post 900, so it was removed after the modify.
            Assert.EndsWith("Post find: 1 100 部長, 2 200 課長", Lines(text, "Post find").Last());
            Assert.Contains("Org find: 1 100 総務部, 2 200 営業部, 3 900 新規事業部", text);
            Assert.Contains("Org modify: 3 900 事業開発部 [ok]", text);
            Assert.Contains("PayItemName modify: 2 900 アルバイト体系 (基本時給) [ok]", text);
            Assert.Contains("Staff create: 3 0900 高橋 健, born 19850301, entered 20260401, address 100-0001 東京都千代田区千代田1-1, "
                + "pay 20260401:300000, kenko tokyu 22, family 高橋 花, images Face [ok]", text);
            var staffFinds = Lines(text, "Staff find 3");
            // Index 1 is the find after the rename and index 2 the find after the removal.
            Assert.StartsWith("Staff find 3: 3 0900 髙橋 健, born 19850301, entered 20260401, address 100-0001", staffFinds[1]);
            Assert.Equal("Staff find 3: none", staffFinds[2]);
            // This slices the log between the first sync find and the modify, and then from the
            // last find up to the setting line.
            var syncBefore = text.Substring(text.IndexOf("JPMasterSync find"), text.IndexOf("JPMasterSync modify") - text.IndexOf("JPMasterSync find"));
            var syncAfter = text.Substring(text.LastIndexOf("JPMasterSync find"), text.IndexOf("PayIntegrationSetting") - text.LastIndexOf("JPMasterSync find"));
            Assert.Contains("Comp 1 pair 0: 2b8d6a40-5c1e-4f7a-9e3b-000000000001", syncBefore);
            // The modify replaces the company's sync id, and the old one must be gone afterwards.
            Assert.DoesNotContain("2b8d6a40-5c1e-4f7a-9e3b-000000000001", syncAfter);
            Assert.Contains("Comp 1 pair 0: ", syncAfter);
            Assert.Contains("PayIntegrationSetting: comp 001 トルメト商事, data area P_TORMETO01, auto 1, min version 1.0 2.00 [ok]", text);
            Assert.Contains("1 0001 山田 太郎: synced 連携しました", text);
        }

        [Fact]
        public void JkLinkSaysWhenJkIsNotInstalled()
        {
            // Removing the Jk section makes Jk count as not installed.
            var path = JkTestData.Write("not-installed", data => data.Remove("Jk"));
            var text = HostRun.Verb(out int code, "jk-link", path);
            Assert.Equal(2, code);
            Assert.Contains("ValidateJkInstalled: not installed", text);
            Assert.Contains("ValidateIntegratedApplication: installed no", text);
            Assert.Contains("LogOnSystemBuiltinUser: TORMETO人事がインストールされていません。", text);
        }

        [Fact]
        public void JkVersionIsCheckedOnlyForPayAlone()
        {
            var old = JkTestData.Write("old-version", data => data["Jk"]["PublicRevision"] = "1.50");
            var text = HostRun.Verb(out int code, "jk-link", old);
            Assert.Equal(2, code);
            Assert.Contains("ValidateIntegratedApplication: installed yes, version too old", text);
            // A failed version check stops the run before any data area is selected.
            Assert.DoesNotContain("SelectDataArea", text);

            var suite = JkTestData.Write("old-version-suite", data =>
            {
                data["Jk"]["PublicRevision"] = "1.50";
                // With this AppId the same old Jk passes the version check.
                data["JkClient"]["AppId"] = "PayJk20";
            });
            Assert.Contains("ValidateIntegratedApplication: installed yes, version ok", HostRun.Verb("jk-link", suite));
        }

        [Fact]
        public void LockProgramListsTheConflictingProgramsAndReleasesTheLocksItTook()
        {
            var path = JkTestData.Write("locked", data =>
            {
                // Comp is taken first, and Org meets the lock held on PA_MST.
                data["JkClient"]["LockMasters"] = new JArray("Comp", "Org", "Staff");
                data["Jk"]["DataAreas"][0]["ProgramLocks"] = JArray.Parse(
                    "[{ 'ProgramId': 'PA_MST', 'ProgramName': '組織変更', 'UserId': 'tanaka', 'UserName': '田中 次郎', 'ComputerName': 'HR-PC01' }]");
            });
            var text = HostRun.Verb(out int code, "jk-link", path);
            // A lock conflict ends this run with exit code 3, not the 2 of the warning runs.
            Assert.Equal(3, code);
            Assert.Contains("LockProgram Comp,Org,Staff: 他のプログラムが実行中のため、処理を開始できません。 (JK-JkProgramLock-614)", text);
            Assert.Contains("  conflicted: PA_MST 組織変更 by tanaka (田中 次郎) on HR-PC01", text);
            // PA_CMP was taken before PA_MST failed: it is released again, PA_STF is never taken.
            Assert.Contains("  Jk program locks: PA_MST: 組織変更 (tanaka)" + Environment.NewLine, text);
            Assert.Contains("LogOffSystem: ok", text);
        }

        [Fact]
        public void RepeatedLockIgnoresTheSameProgramOfTheBuiltinUserOnThisComputer()
        {
            var data = JkTestData.Load(HostRun.SampleData);
            // first and second start from the same data, so they share user and computer; other
            // runs under another caption.
            using (var first = JkTestData.StartHost(data))
            using (var second = JkTestData.StartHost(data))
            using (var other = JkTestData.StartHost(data, "賞与計算"))
            {
                Assert.Equal(BusinessStatus.Success, first.LockProgram(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Org }).Status);
                var info = new JkAutoIntegrationPayClientProcessInfo(data.JkClient.ToClientProcessInfo());

                // The same program held by the same builtin user on this computer counts as
                // repeated and yields no conflict.
                var repeated = second.LockProgramWithAllowingRepeated(JPIntegrationMasterType.Org, info, "社員", false);
                Assert.Equal(BusinessStatus.Success, repeated.Status);
                Assert.Empty(repeated.ConflictedPrograms);

                var otherInfo = new JkAutoIntegrationPayClientProcessInfo(new ClientProcessInfo { Caption = "賞与計算", CallReceiver = { LogOnDataArea = "P_TORMETO01" } });
                var conflicted = other.LockProgramWithAllowingRepeated(JPIntegrationMasterType.Org, otherInfo, "賞与計算", false);
                Assert.Equal(BusinessStatus.Error, conflicted.Status);
                Assert.Equal("PA_MST", conflicted.ConflictedPrograms.Single().ProgramId);
                Assert.Equal(JkResultFailureType.ExclusiveProcess, JkAutoIntegrationTool.GetJkFailureType(conflicted));

                first.UnlockProgram();
                // Once first releases, the other caption can take the lock.
                Assert.Equal(BusinessStatus.Success, other.LockProgramWithAllowingRepeated(JPIntegrationMasterType.Org, otherInfo, "賞与計算", false).Status);
            }
        }

        [Fact]
        public void CompLockReleasesTheCompWhenTheOrgHistoryIsLockedElsewhere()
        {
            var data = JkTestData.Load(HostRun.SampleData);
            using (var holder = JkTestData.StartHost(data))
            using (var host = JkTestData.StartHost(data))
            {
                var orgLock = holder.CreateOrgProxy().LockAll();
                Assert.Equal(BusinessStatus.Success, orgLock.Status);
                Assert.Equal("総務部", orgLock.Target.JPOrgList.First().Name);

                var failed = host.CreateCompProxy().Lock();
                Assert.Equal(BusinessStatus.Error, failed.Status);
                // A failed comp lock returns no second target.
                Assert.Null(failed.Target2);

                // The comp lock taken before the failure was released: the holder can lock the comp and the history.
                var held = holder.CreateCompProxy().Lock();
                Assert.Equal(BusinessStatus.Success, held.Status);
                Assert.Equal("001", held.Target.BEJPComp.Code);
            }
        }

        [Fact]
        public void ManyStaffAreCreatedInBlocksAndFoundPageByPage()
        {
            var data = JkTestData.Load(HostRun.SampleData);
            using (var host = JkTestData.StartHost(data))
            {
                var proxy = host.CreateStaffProxy();
                var personal = new BEJPStaffDataCondition();
                personal.TargetItemGroupList.Add(StaffTargetItemGroupType.Personal);
                // 450 staff with codes 5001 to 5450 go through one batch call.
                var staff = Enumerable.Range(1, 450).Select(i => new BEJPStaff { Code = (5000 + i).ToString(), Personal = { LastName = "社員" + i } }).ToList();

                var created = proxy.BatchCreate(staff, personal);
                Assert.Equal(BusinessStatus.Success, created.Status);
                // Created staff come back in the order they were sent.
                Assert.Equal(staff.Select(s => s.Code), created.Target.Select(s => s.Code));

                var condition = new BEJPStaffCondition { IdList = created.Target.Select(s => s.Id).ToList() };
                condition.JPStaffDataCondition.TargetItemGroupList.Add(StaffTargetItemGroupType.Personal);
                var found = proxy.Find(condition);
                Assert.Equal(BusinessStatus.Success, found.Status);
                // The find by id list returns them in that order too, through the last one.
                Assert.Equal(created.Target.Select(s => s.Id), found.Target.Select(s => s.Id));
                Assert.Equal("社員450", found.Target.Last().Personal.LastName);
            }
        }

        [Fact]
        public void StaffImagesCarryTheStaffUpdateTimeAlong()
        {
            var data = JkTestData.Load(HostRun.SampleData);
            using (var host = JkTestData.StartHost(data))
            {
                var proxy = host.CreateStaffProxy();
                var groups = new BEJPStaffDataCondition();
                groups.TargetItemGroupList.AddRange(new[] { StaffTargetItemGroupType.Personal, StaffTargetItemGroupType.ImageIndex });
                var staff = new BEJPStaff { Code = "0901", Personal = { LastName = "伊藤" } };
                staff.ImageList.Add(new BEJPStaffImage { BuiltinType = (short)BuiltinTypeFlags.Face, Image = "AAEC" });
                var created = proxy.Create(staff, groups);
                Assert.Equal(BusinessStatus.Success, created.Status);
                // The face image id is needed to address it in the erase below.
                int faceId = created.Target.ImageIndexList.Single().Id;

                var changed = created.Target;
                changed.ImageList = new List<BEJPStaffImage>
                {
                    new BEJPStaffImage { Id = faceId, StaffId = changed.Id, BuiltinType = (short)BuiltinTypeFlags.Face, OperationType = OperationType.Erase },
                    new BEJPStaffImage { BuiltinType = (short)BuiltinTypeFlags.Map, Image = "AwQF", OperationType = OperationType.Create },
                };
                var modified = proxy.Modify(changed, groups);
                Assert.Equal(BusinessStatus.Success, modified.Status);
                // After erasing the face and creating the map, only the map index remains.
                Assert.Equal((short)BuiltinTypeFlags.Map, modified.Target.ImageIndexList.Single().BuiltinType);

                var hashes = proxy.FindImageHash(BuiltinTypeFlags.All).Target.Where(image => image.StaffId == changed.Id).ToList();
                Assert.Equal((short)BuiltinTypeFlags.Map, hashes.Single().BuiltinType);
                Assert.False(string.IsNullOrEmpty(hashes.Single().ImageHash));

                // The returned staff carries the update time of the last image write; the one sent in is out of date.
                Assert.Equal(BusinessStatus.Error, proxy.Modify(changed, groups).Status);
                // With the image list cleared, the retry sends no image writes, only the newer
                // update time.
                modified.Target.ImageList.Clear();
                Assert.Equal(BusinessStatus.Success, proxy.Modify(modified.Target, groups).Status);
            }
        }

        private static List<string> Lines(string text, string prefix)
        {
            // Trimming '\r' after splitting on '\n' accepts either line ending. A list is returned
            // so callers can index into it.
            return text.Split('\n').Select(line => line.TrimEnd('\r')).Where(line => line.StartsWith(prefix)).ToList();
        }
    }
}
