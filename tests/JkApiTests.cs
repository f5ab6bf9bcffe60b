using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PayHost;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration.API;
using Xunit;

namespace PayTests
{
    [Collection("Jk stand-in")]
    public class JkApiTests
    {
        [Fact]
        public void JkApiVerbRunsTheWebApiCallerOnTheSample()
        {
            var text = HostRun.Verb("jk-api", HostRun.SampleData);
            // The verb writes Environment.NewLine, so the expected text is built with it too. The
            // wrong password only fails at CheckSessionlessConstraint, not at LogOn.
            Assert.Contains("LogOn sato (wrong password): ok" + Environment.NewLine + "  SelectDataArea J_TORMETO01: ok" + Environment.NewLine
                + "  CheckSessionlessConstraint: Error [ASI-LGN-001] ユーザーIDまたはパスワードが正しくありません。", text);
            Assert.Contains("LogOn sato (right password): ok" + Environment.NewLine + "  SelectDataArea J_TORMETO01: ok" + Environment.NewLine
                + "  CheckSessionlessConstraint: ok", text);
            Assert.Contains("StartUp Comp,Org,Staff,StaffShaho,FaceImage: ok; started: yes", text);
            Assert.Contains("PA_STF: 社員 - 社員（TORMETO給与で実行中） (@JkPayIntegration)", text);
            Assert.Contains("CheckSyncCodeLength (Pay 3/4): ok", text);
            Assert.Contains("CheckSyncMatch Org Pay 4 (sync 00000390) / Jk 1 (sync 00000301): Error [API950] データが人事と同期していないため、自動連動できません。", text);
            Assert.Contains("  second caller StartUp: Error [API970] 人事で次のプログラムが実行中のため、自動連動できません。", text);
            Assert.Contains("  third caller StartUpWithoutCodeLengthAndComp: ok", text);
            Assert.Contains("  third caller CreateAPIResultFromLockJk: Error [API965] 人事のデータを他のユーザーが使用中のため、自動連動できません。", text);
            Assert.Contains("  Jk orgs: 1 100 総務部 (sync 00000301), 2 200 営業部 (sync 00000302), 3 310 経営企画部", text);
            // Exactly one match line for Pay org 5 is printed.
            var match = Lines(text, "CheckSyncMatch Org Pay 5").Single();
            Assert.EndsWith(": ok", match);
            Assert.Contains("CheckReferred 100 本社: Error [API633] 部門は社員で使用されているため、削除できません。", text);
            Assert.Contains("EraseOrg 310: ok", text);
            Assert.Equal("  Jk orgs: 1 100 総務部 (sync 00000301), 2 200 営業部 (sync 00000302)", Lines(text, "  Jk orgs").Last());
            var staff = Lines(text, "  Jk staff 1 0001").ToList();
            Assert.StartsWith("  Jk staff 1 0001: 健保等級 20, 厚年等級 17, 健保喪失 , 厚年喪失 ; face images []", staff[0]);
            Assert.StartsWith("  Jk staff 1 0001: 健保等級 22, 厚年等級 18, 健保喪失 , 厚年喪失 ;", staff[1]);
            Assert.StartsWith("  Jk staff 1 0001: 健保等級 22, 厚年等級 18, 健保喪失 20260401, 厚年喪失 20260401; face images []", staff[2]);
            Assert.Contains("face images [1 face-2025]", staff[3]);
            Assert.Contains("face images [1 face-2026]", staff[4]);
            Assert.Contains("face images []", staff[5]);
            // 画像の同期IDは書くたびに人事の社員の顔写真の同期IDになる
            Assert.Equal(4, staff.Skip(2).Select(line => line.Split(new[] { "FaceImage (sync " }, StringSplitOptions.None)[1].Substring(0, 8)).Distinct().Count());
            Assert.Equal("  Jk program locks: []", Lines(text, "  Jk program locks").Last());
        }

        [Fact]
        public void WithoutJkTheCallerKeepsToTheManualLink()
        {
            // With Jk removed, Initialize still succeeds and the caller falls back to the manual
            // link.
            var data = JkTestData.Write("nojk", d => d["Jk"] = null);
            var text = HostRun.Verb("jk-api", data);
            Assert.Contains("IsAppInstalled: no", text);
            Assert.Contains("Initialize: ok; Jk installed: no; data area given: yes", text);
            Assert.Contains("manual link: nothing is written to Jk", text);
        }

        [Fact]
        public void PaysManualSettingKeepsTheCallerFromJk()
        {
            // Pay's manual setting still lets StartUp succeed, but nothing is created in Jk and no
            // program lock is left behind.
            var data = JkTestData.Write("f-manual", d => d["JinjiRendo"]["AutoFlag"] = "CanNotDownload");
            var text = HostRun.Verb("jk-api", data);
            Assert.Contains("StartUp Comp,Org,Staff,StaffShaho,FaceImage: ok; started: yes", text);
            Assert.Contains("manual link: nothing is written to Jk", text);
            Assert.Equal("  Jk program locks: []", Lines(text, "  Jk program locks").Single());
            Assert.DoesNotContain("CreateOrg", text);
        }

        [Fact]
        public void AJkOlderThanTheApiNeedsIsRefused()
        {
            var data = JkTestData.Write("f-old", d => d["Jk"]["PublicRevision"] = "1.90");
            // The exit-code overload is used because Verb(params) would assert exit code 0.
            var text = HostRun.Verb(out int code, "jk-api", data);
            Assert.Equal(2, code);
            Assert.Contains("Intialize: Error [945] 人事自動連動の機能が、必要なバージョンでインストールされていません。", text);
        }

        [Fact]
        public void AProgramHeldByAnotherJkClientStopsTheStartUp()
        {
            // A lock held by another Jk user stops StartUp with API970, naming the program and the
            // user. That lock is still there after the run.
            var data = JkTestData.Write("f-held", d => d["Jk"]["DataAreas"][0]["ProgramLocks"] = JArray.Parse(
                "[{ 'ProgramId': 'PA_MST', 'ProgramName': '組織', 'UserId': 'tanaka', 'UserName': '田中 次郎', 'ComputerName': 'HR-PC01' }]"));
            var text = HostRun.Verb(out int code, "jk-api", data);
            Assert.Equal(2, code);
            Assert.Contains("Error [API970] 人事で次のプログラムが実行中のため、自動連動できません。 組織（田中 次郎）", text);
            Assert.Equal("  Jk program locks: [PA_MST: 組織 (tanaka)]", Lines(text, "  Jk program locks").Single());
        }

        [Fact]
        public void ATrialJkRefusesSessionlessCalls()
        {
            var data = JkTestData.Write("f-trial", d => d["Jk"]["Trial"] = true);
            var text = HostRun.Verb(out int code, "jk-api", data);
            Assert.Equal(2, code);
            Assert.Contains("  CheckSessionlessConstraint: Error [JK-Session-701] 本登録されていないため、セッションなしの連携は使用できません。", text);
            Assert.Contains("StartUp Comp,Org,Staff,StaffShaho,FaceImage: Error [JK-Session-701]", text);
        }

        [Fact]
        public void ACompanyOutOfSyncStopsStartUpButNotStartUpWithoutCodeLengthAndComp()
        {
            // A new sync ID for the company no longer matches Jk. StartUp fails with API960, while
            // StartUpWithoutCodeLengthAndComp skips that check. Each call gets its own controller,
            // shut down afterwards.
            var data = Load("f-comp", d => d["JPMasterSync"][0]["SyncId"] = Guid.NewGuid().ToString());
            using (var controller = Controller(data))
            {
                var result = controller.StartUp();
                Assert.Equal("API960", result.ErrorCode);
                Assert.Equal("会社基本情報が人事と同期していないため、自動連動できません。", result.ErrorMessage);
                controller.Shutdown();
            }
            using (var controller = Controller(data))
            {
                Assert.Equal(BusinessStatus.Success, controller.StartUpWithoutCodeLengthAndComp(data.JkApi.Masters).Status);
                Assert.True(controller.IsStartedUp);
                controller.Shutdown();
            }
        }

        [Fact]
        public void ACodeLengthOtherThanJksIsRefused()
        {
            var data = Load("f-keta", d => { });
            using (var controller = Controller(data))
            {
                Assert.Equal(BusinessStatus.Success, controller.StartUp().Status);
                Assert.Equal(BusinessStatus.Success, controller.GetComp(false).Status);
                var kaisha = PayServer.Table<BEKaisha>().Find().First();
                // A staff code length of 5 does not match Jk's, which gives API955.
                kaisha.ShainCodeKeta = 5;
                var result = controller.CheckSyncCodeLength(kaisha);
                Assert.Equal("API955", result.ErrorCode);
                Assert.Equal("コードの桁数が人事と一致していないため、自動連動できません。", result.ErrorMessage);
                controller.Shutdown();
            }
        }

        [Fact]
        public void ASyncIdThatJkDoesNotHoldIsNotInSync()
        {
            var data = Load("f-nopair", d => { });
            using (var controller = Controller(data))
            {
                Assert.Equal(BusinessStatus.Success, controller.StartUp().Status);
                var paySync = PayServer.Table<BEJPMasterSync>().Find(s => s.MasterType == JPIntegrationMasterType.Staff && s.MasterId == 1).Single();
                // With no Jk-side sync to compare with, the Pay sync counts as not in sync, which
                // gives API950.
                Assert.Equal("API950", controller.CheckSyncMatch(paySync, null).ErrorCode);
                controller.Shutdown();
            }
        }

        [Fact]
        public void AnOrgThatJkStaffBelongToCannotBeErased()
        {
            var data = Load("f-referred", d => { });
            using (var controller = Controller(data))
            {
                Assert.Equal(BusinessStatus.Success, controller.StartUp().Status);
                Assert.Equal(BusinessStatus.Success, controller.LockAllOrg().Status);
                var jkReferred = controller.CheckReferredOrg(new List<int> { 1 });
                var payReferred = new BEReferredInfo { ReferredEntityType = BusinessEntityType.Bumon };
                // When the reference comes from Jk's staff, the error is API634 ("人事の社員"). In the
                // verb, the Pay-side reference gave API633.
                var result = controller.CheckReferred(payReferred, jkReferred.Target);
                Assert.Equal("API634", result.ErrorCode);
                Assert.Equal("部門は人事の社員で使用されているため、削除できません。", result.ErrorMessage);
                controller.Shutdown();
            }
        }

        [Fact]
        public void AStaffThatJkDoesNotHoldIsNotBatchModified()
        {
            var data = Load("f-nostaff", d => { });
            using (var controller = Controller(data))
            {
                Assert.Equal(BusinessStatus.Success, controller.StartUp().Status);
                var types = new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff, JPIntegrationMasterType.StaffShaho };
                Assert.Equal(BusinessStatus.Success, controller.FindStaff(types).Status);
                // Staff 3 is not held by Jk, so the batch change fails with "対象が見つかりません。".
                var shain = PayServer.Table<BEShainInformation>().Get(3);
                var syncs = PayServer.Table<BEJPMasterSync>().Find(s => s.MasterType == JPIntegrationMasterType.Staff);
                var result = controller.BatchModifyStaffShahoShikakuSoshitsu(new List<BEShainInformation> { shain }, syncs);
                Assert.NotEqual(BusinessStatus.Success, result.Status);
                Assert.Equal("対象が見つかりません。", result.ErrorMessage);
                controller.Shutdown();
            }
        }

        /// <summary>The sample data with a change, loaded into the stand-ins and the Pay server.</summary>
        private static HostData Load(string name, Action<JObject> change)
        {
            var data = JkTestData.Load(JkTestData.Write(name, change));
            JkAutoIntegrationJobs.LoadPay(data);
            return data;
        }

        /// <summary>A web-API caller's controller, initialized.</summary>
        private static JkAutoIntegrationControllerForAPI Controller(HostData data)
        {
            var controller = new JkAutoIntegrationControllerForAPI(JkApiJobs.CreateProcessInfo(data), data.JkApi.Masters, true) { ErrorCode = JkApiJobs.ErrorCodePrefix };
            // Every call in these tests needs Initialize to have succeeded first.
            Assert.Equal(BusinessStatus.Success, controller.Initialize().Status);
            return controller;
        }

        private static IEnumerable<string> Lines(string text, string start)
        {
            return text.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Where(line => line.StartsWith(start));
        }
    }
}
