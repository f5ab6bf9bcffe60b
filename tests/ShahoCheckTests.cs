using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools;
using TORMETO.UITools;
using Xunit;

namespace PayTests
{
    /// <summary>The social-insurance check before input (PayShahoCheckManager, P340 and the next grade), through shaho-check.</summary>
    [Collection("Jk stand-in")]
    public class ShahoCheckTests
    {
        [Fact]
        public void ShahoCheckVerbKicksP340AndReflectsTheNextGrade()
        {
            var text = HostRun.Verb("shaho-check", HostRun.SampleData);
            Assert.Contains("CheckForInput: 給与処理 給与 4回目, 3 staff", text);
            Assert.Contains("P340 started", text);
            Assert.Contains("P340 says: deleted the histories of staff 3", text);
            Assert.Contains("P340 says: checked 0001, 0002", text);
            Assert.Contains("P340 says: end, cancel by error no", text);
            Assert.Contains("[Question] 給与処理: 次回等級を反映する社員が存在します。", text);
            Assert.Contains("EndChecked: continue input yes", text);
            Assert.Contains("checked 0001 山田 太郎: 健保 410,000 厚年 410,000, 介護 対象外; history 70歳に到達しています。", text);
            Assert.Contains("checked 0002 佐藤 花子: 健保 300,000 厚年 300,000, 介護 対象外; history 次回の標準報酬月額", text);
            Assert.Contains("deleted history: staff 3 Kyuyo 4回目", text);
            Assert.Contains("Pay staff 0002 佐藤 花子: 健保 300,000 厚年 300,000, 介護 対象外", text);
            Assert.Contains("Jk staff social insurance: not linked", text);
            // The reflect question must come after P340 ends. Ordinal comparison keeps the
            // positions culture-independent, and the full text is the failure message.
            Assert.True(text.IndexOf("P340 ended", StringComparison.Ordinal) < text.IndexOf("[Question]", StringComparison.Ordinal), text);
        }

        [Fact]
        public void NextGradeIsWrittenThroughToJkWhenStaffSocialInsuranceIsLinked()
        {
            var text = HostRun.Verb("shaho-check", WriteData(data =>
            {
                // Staff social-insurance linking is switched on both in the Pay setting and in the
                // Jk data area.
                data["JinjiRendo"]["AutoFlag_StaffShaho"] = "Valid";
                var area = data["Jk"]["DataAreas"][0];
                area["PayIntegrationSetting"]["AutoFlag_StaffShaho"] = 1;
                // Staff without a social-insurance sync id get one, plus a pair entry that maps
                // the staff to itself.
                foreach (var staff in area["JPStaff"].Where(staff => staff["JPMasterSyncId"]["JPMasterSyncId_Shaho"] == null))
                {
                    staff["JPMasterSyncId"]["JPMasterSyncId_Shaho"] = ShahoSyncId((int)staff["Id"]);
                    ((JArray)data["JkMasterSyncPairs"]).Add(JObject.FromObject(new { MasterType = "StaffShaho", MasterId = (int)staff["Id"], PairMasterId = (int)staff["Id"] }));
                }
                // Sync rows for staff 2 (paired with 2) and staff 3 (paired with 0), with the ids
                // built by ShahoSyncId.
                foreach (var (shain, pair) in new[] { (2, 2), (3, 0) })
                {
                    ((JArray)data["JPMasterSync"]).Add(JObject.FromObject(new
                    {
                        MasterType = "StaffShaho", MasterId = shain, PairMasterId = pair, SyncId = ShahoSyncId(shain), UpdateTime = "2025-04-01T09:00:00",
                    }));
                }
            }));
            Assert.Contains("Pay staff 0002 佐藤 花子: 健保 300,000 厚年 300,000", text);
            // 300,000 円は健保 20 等級、厚年 17 等級。山田の等級は反映していないので Jk のまま（20・17 等級）
            Assert.Contains("Jk staff 0002: 健保 20等級, 厚年 17等級, sync id same as Pay", text);
            // Staff 0001's grade is not reflected, so Jk keeps its grades 20 and 17.
            Assert.Contains("Jk staff 0001: 健保 20等級, 厚年 17等級", text);
        }

        [Fact]
        public void KickAloneStartsP340AndItsErrorCancelsTheInputWithoutReflecting()
        {
            // Started with "kick", P340 ends cancelled by error. Input does not continue, and
            // staff 0002 keeps 280,000 with the next grade still pending from 202604.
            var text = HostRun.Verb("shaho-check", HostRun.SampleData, "kick");
            Assert.Contains("P340 started", text);
            Assert.Contains("P340 says: end, cancel by error yes", text);
            Assert.Contains("EndChecked: continue input no", text);
            Assert.DoesNotContain("[Question]", text);
            Assert.Contains("Pay staff 0002 佐藤 花子: 健保 280,000 厚年 280,000 (次回 300,000 / 300,000 from 202604)", text);
        }

        [Fact]
        public void BackDatedRoundIsCheckedOnlyWhenTheConditionContainsSakanobori()
        {
            // Round 2 without "sakanobori" starts no P340 and lets input continue. Adding it
            // brings the round into the check.
            var text = HostRun.Verb("shaho-check", HostRun.SampleData, "2");
            Assert.DoesNotContain("P340", text);
            Assert.Contains("EndChecked: continue input yes", text);

            text = HostRun.Verb("shaho-check", HostRun.SampleData, "2", "sakanobori");
            Assert.Contains("P340 says: checked 0001", text);
        }

        [Fact]
        public void ApprovedRoundIsSkippedQuietlyForInputAndWithAMessageForTheKick()
        {
            // For input, an approved round is skipped without a message. For the kick, an
            // exclamation explains why P340 cannot start.
            var text = HostRun.Verb("shaho-check", HostRun.SampleData, "1", "sakanobori");
            Assert.DoesNotContain("P340", text);
            Assert.DoesNotContain("[Exclamation]", text);
            Assert.Contains("EndChecked: continue input yes", text);

            text = HostRun.Verb("shaho-check", HostRun.SampleData, "1", "sakanobori", "kick");
            Assert.DoesNotContain("P340", text);
            Assert.Contains("[Exclamation] 給与処理: チェック対象者がすべて承認済みのため「社会保険対象者チェック」を起動できません。", text);
        }

        [Fact]
        public void RoundWithoutPaymentDateStopsInputBeforeP340()
        {
            // Round 13 has no payment date, so input stops before P340 with a message that points
            // to the help page.
            var text = HostRun.Verb("shaho-check", HostRun.SampleData, "13", "form");
            Assert.Contains("[Exclamation] 給与処理: 支給日が設定されていない支給回があるため、社会保険対象者チェックを行えません。", text);
            Assert.Contains("(z_FunctionalImprovement/Shaho.htm)", text);
            Assert.DoesNotContain("P340", text);
            Assert.Contains("EndChecked: continue input no", text);
        }

        [Fact]
        public void DeclinedReflectStopsInputAndLeavesTheNextGrade()
        {
            // Answering no to the reflect question stops input and leaves the next grade pending.
            // The answer is reset in finally so later tests get the default.
            MessageBoxRecord.ThreadAnswer = question => false;
            try
            {
                var text = HostRun.Verb("shaho-check", HostRun.SampleData);
                Assert.Contains("[Question] 給与処理: 次回等級を反映する社員が存在します。", text);
                Assert.Contains("EndChecked: continue input no", text);
                Assert.Contains("Pay staff 0002 佐藤 花子: 健保 280,000 厚年 280,000 (次回 300,000 / 300,000 from 202604)", text);
            }
            finally
            {
                MessageBoxRecord.ThreadAnswer = null;
            }
        }

        [Fact]
        public void CheckWhileP340IsOpenIsRefused()
        {
            // P340 is opened from a menu caller first, so the check finds it already running.
            var menu = new ClientProcessInfo { ProgramId = "P000", CallerId = "menu" };
            Assert.Equal(ClientLaunchResult.Success,
                menu.LaunchClient("P340", new P340KickCondition("メニュー", true, false, KyuSho.Kyuyo, 4, new List<int>()), false));
            try
            {
                var text = HostRun.Verb("shaho-check", HostRun.SampleData);
                Assert.Contains("[Information] 給与処理: 社会保険対象者チェックが既に起動しています。", text);
                Assert.DoesNotContain("P340 says", text);
                Assert.Contains("EndChecked: continue input no", text);
            }
            finally
            {
                // This runs in finally, so it happens even when an assertion fails.
                menu.UpdateMultipleClients(new[] { "P340" }, null);
            }
        }

        [Fact]
        public void ImportWithBothKindsOrTwoRoundsOfOneStaffIsRefused()
        {
            var info = new ClientProcessInfo { ProgramId = "P240", Caption = "受入" };
            var shain = new BEShainInformation();
            shain.Shain.Id = 1;
            var results = new List<PayShahoCheckResult>();
            var shown = new List<string>();
            EventHandler<ShownMessageEventArgs> record = (sender, e) => shown.Add(e.Text);
            MessageBoxRecord.Shown += record;
            try
            {
                using (var owner = new Form())
                {
                    // The same staff appears once as Kyuyo and once as Shoyo, which is refused as
                    // mixed kinds. After the change, two Kyuyo entries for that staff are refused
                    // as several rounds.
                    var manager = new PayShahoCheckManager(info, owner, false);
                    manager.EndChecked += (sender, e) => results.Add(e.ShahoCheckResult);
                    var condition = new PayShahoCheckCondition { IsCheckShahoTaisho = true, TsukiCode = 4 };
                    condition.ShahoCheckConditionByShains.Add(new PayShahoCheckByShainCondition { KyuSho = KyuSho.Kyuyo, ShainInformation = shain });
                    condition.ShahoCheckConditionByShains.Add(new PayShahoCheckByShainCondition { KyuSho = KyuSho.Shoyo, ShainInformation = shain });
                    manager.CheckForInput(condition, null);
                    condition.ShahoCheckConditionByShains[1].KyuSho = KyuSho.Kyuyo;
                    manager.CheckForInput(condition, null);
                }
            }
            finally
            {
                MessageBoxRecord.Shown -= record;
            }
            Assert.Equal(new[]
            {
                "受入ファイルに給与と賞与のデータが含まれているため「社会保険対象者チェック」を起動できません。",
                "受入ファイルに1人につき複数支給回のデータが含まれているため「社会保険対象者チェック」を起動できません。",
            }, shown);
            // Each refused call still raises EndChecked with input not continued, giving exactly
            // two results.
            Assert.All(results, result => Assert.False(result.IsContinuationInput));
            Assert.Equal(2, results.Count);
        }

        /// <summary>
        /// The id is appended to a fixed prefix, so ShahoSyncId(2) ends "...000000000502".
        /// Single-digit ids keep the 12-digit last group of a GUID.
        /// </summary>
        private static string ShahoSyncId(int id) => "2b8d6a40-5c1e-4f7a-9e3b-00000000050" + id;

        /// <summary>A copy of the sample data with changes, written to a file of its own.</summary>
        private static string WriteData(Action<JObject> change)
        {
            var data = JObject.Parse(File.ReadAllText(HostRun.SampleData));
            change(data);
            // A new GUID per call gives each test its own file, so parallel tests do not overwrite
            // each other's data.
            var path = Path.Combine(Path.GetTempPath(), "shaho-check-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, data.ToString());
            return path;
        }
    }
}
