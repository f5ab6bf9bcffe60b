using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using Xunit;

namespace PayTests
{
    /// <summary>
    /// Both test classes share this xUnit collection, so their tests never run in parallel with
    /// each other.
    /// </summary>
    [Collection("Jk stand-in")]
    public class JkAutoIntegrationTests
    {
        [Fact]
        public void JkStartVerbStartsTheIntegrationInAutoModeAndShutsDown()
        {
            // HostRun.Verb returns everything the run printed; each assertion looks for one line
            // of that log.
            var text = HostRun.Verb("jk-start", HostRun.SampleData);
            Assert.Contains("Initialize: ok", text);
            Assert.Contains("StartUpWithLockProgram Comp,Org,Post,PayItemName,Staff: ok", text);
            Assert.Contains("mode: 人事連動：自動", text);
            Assert.Contains("  Staff: auto", text);
            // The first "program locks" line is printed while the integration runs, so the staff
            // program must be held by the pay integration then.
            Assert.Contains("PA_STF: 社員 - 社員（TORMETO給与で実行中） (@JkPayIntegration)", Lines(text, "program locks").First());
            // The last "program locks" line comes after shutdown, and it must show no locks left
            // on either side.
            Assert.Equal("program locks: Jk [], Pay []", Lines(text, "program locks").Last());
        }

        [Fact]
        public void JkSettingVerbWritesTheChangedSettingToJk()
        {
            var text = HostRun.Verb("jk-setting", HostRun.SampleData);
            Assert.Contains("LogOnSystemCurrentUser (sato): ok; data areas: J_TORMETO01", text);
            Assert.Contains("SelectDataArea J_TORMETO01 again: ok", text);
            // The sample Jk setting has StaffWork off and staff application time 1; the verb
            // switches StaffWork on and sets time 3, cutoff 20, day 10.
            Assert.Contains("setting before: Pay data area P_TORMETO01, auto 1, auto masters [Comp Post PayItemName Org StaffBasic], Org direction 3, "
                + "application time staff/retired/org-post/pay-system 1/1/1/1, cutoff day 20, day 25", text);
            Assert.Contains("IsRequierdIntegrationSetUp (changed): yes", text);
            Assert.Contains("setting after: Pay data area P_TORMETO01, auto 1, auto masters [Comp Post PayItemName Org StaffBasic StaffWork], Org direction 3, "
                + "application time staff/retired/org-post/pay-system 3/1/1/1, cutoff day 20, day 10", text);
            // Pay still holds the old setting, so checking it against the changed Jk setting must
            // report a mismatch.
            Assert.Contains("CheckIntegrationSettings (Pay's setting): Error 人事自動連動の設定が、TORMETO人事の設定と一致していません。", text);
            // The check passes once the changed setting is used on both sides.
            Assert.Contains("CheckIntegrationSettings (changed setting): ok; auto [Comp Post PayItemName Org Staff StaffWork]", text);
            Assert.Contains("LogOnSystemBuiltinUser: ok; data areas: J_TORMETO01", text);
        }

        [Fact]
        public void JkStatusVerbShowsTheModeOfEachMaster()
        {
            var text = HostRun.Verb("jk-status", HostRun.SampleData);
            Assert.Contains("dialog: 人事連動状況", text);
            Assert.Contains("  連動製品: TORMETO人事", text);
            Assert.Contains("  データベース: J_TORMETO01", text);
            Assert.Contains("  連動方法: 自動", text);
            Assert.Contains("  給与体系・支給控除名: 自動（PCA給与→PCA人事管理）", text);
            Assert.Contains("  社員-家族: 手動", text);
        }

        [Fact]
        public void JkStatusVerbHidesTheMastersWhenTheLinkIsManual()
        {
            // Setting AutoFlag to CanNotDownload turns the link manual.
            var data = JkTestData.Write("manual", d => d["JinjiRendo"]["AutoFlag"] = "CanNotDownload");
            var text = HostRun.Verb("jk-status", data);
            Assert.Contains("  連動方法: 手動", text);
            // In manual mode no per-master rows are shown, so the company row must be absent.
            Assert.DoesNotContain("会社基本情報:", text);
        }

        [Fact]
        public void JkStatusDialogHoldsItsLastRowAndItsCloseButton()
        {
            using (var dialog = new JkIntegrationStatusDialog(new BEJinjiRendo { AutoFlag = AutoIntegrationFlag.Valid }))
            {
                // DoEvents lets the shown dialog finish its layout before the bounds are measured.
                dialog.Show();
                System.Windows.Forms.Application.DoEvents();
                foreach (var name in new[] { "TextStaffFamily", "ButtonCancel" })
                {
                    var control = PayHost.UiScript.Field<System.Windows.Forms.Control>(dialog, name);
                    // Each control's bounds go through screen coordinates into dialog client
                    // coordinates, so a control pushed past the bottom edge fails here.
                    Assert.True(dialog.ClientRectangle.Contains(dialog.RectangleToClient(control.RectangleToScreen(control.ClientRectangle))), name);
                }
            }
        }

        [Fact]
        public void JkEditVerbWritesEachEditThroughWithOneSyncIdOnBothSides()
        {
            var text = HostRun.Verb("jk-edit", HostRun.SampleData);
            foreach (var step in new[] { "CreatePost 30 係長", "ModifyPost 主任", "ChangeCodePost 35", "CreatePayItemName 02 パート体系",
                "ModifyPayItemName アルバイト体系", "ChangeCodePayItemName 03", "CreateStaff 0004 高橋 健", "ModifyStaff 髙橋 健", "ChangeCodeStaff 0005" })
            {
                Assert.Contains(step + ": ok", text);
            }
            // Pay and Jk give the edited post different ids (3 and 4), so the two rows are matched
            // by code and name and must share one sync id.
            Assert.Equal(Sync(text, "Pay posts", "3 35 主任"), Sync(text, "Jk posts", "4 35 主任"));
            Assert.Equal(Sync(text, "Pay pay systems", "2 03 アルバイト体系"), Sync(text, "Jk pay item names", "2 03 アルバイト体系"));
            // The department 120 was not edited directly, but both sides must still hold one sync
            // id for it.
            Assert.Equal(Sync(text, "Pay departments", "5 120 技術開発部"), Sync(text, "Jk orgs", "4 120 技術開発部"));
            Assert.Equal(Sync(text, "Pay staff", "4 0005 髙橋 健"), Sync(text, "Jk staff", "3 0005 髙橋 健"));
            // Masters still referred to by other data must refuse deletion.
            Assert.Contains("CheckReferredPost 10 部長: refused", text);
            Assert.Contains("CheckReferredPayItemName 01 一般体系: refused", text);
            Assert.Contains("CheckReferredOrg 100 本社: refused", text);
            Assert.Contains("以下のデータで使用されているため削除できません。", text);
            // The last Jk listings hold only the seeded rows with their seeded sync ids, so none
            // of the edited rows remain.
            Assert.Equal("  Jk posts: 1 100 部長 (sync 00000101, pair 1), 2 200 課長 (sync 00000102, pair 0)", Lines(text, "  Jk posts").Last());
            Assert.Equal("  Jk staff: 1 0001 山田 太郎 (sync 00000401, pair 1), 2 0002 佐藤 花子 (sync 00000402, pair 2)", Lines(text, "  Jk staff").Last());
        }

        [Fact]
        public void JkEditRefusesADepartmentWhosePaySystemIsNotInJk()
        {
            // Pay system id 9 exists only on the Pay side, so the new department must be refused.
            var data = JkTestData.Write("c-org-taikei", d => d["JkEdit"]["NewOrg"]["TaikeiId"] = 9);
            var text = HostRun.Verb("jk-edit", data);
            Assert.Contains("BatchUpdateOrg (new 120 開発部): refused Error 人事自動連動が有効ですが、参照している給与体系がTORMETO人事に存在しないため、登録できません。", text);
            // The refused department must not appear in Jk.
            Assert.DoesNotContain("120 開発部", Lines(text, "  Jk orgs").Last());
        }

        [Fact]
        public void JkCompareVerbShowsTheUnsyncedDataAndCopiesBothWays()
        {
            var text = HostRun.Verb("jk-compare", HostRun.SampleData);
            // In the sample data, post 2, org 3 and staff 3 have no Jk pair, and several rows
            // carry sync ids that differ from Jk's.
            Assert.Contains("CompareMasterSync Comp,Org,Post,PayItemName,Staff: ok; not in sync: yes", text);
            Assert.Contains("  Pay no pair: Post 2, Org 3, Staff 3", text);
            Assert.Contains("  Jk no pair: Post 2", text);
            Assert.Contains("  Pay sync id differs: PayItemName 1, Org 4, Staff 1, Staff 2", text);
            // Each differing pair lists the differing items, Pay's value left of the bar and Jk's
            // right of it.
            Assert.Contains("  Pay [100 本社] / Jk [100 総務部] (Both)" + Environment.NewLine + "    部門名: 本社 | 総務部", text);
            Assert.Contains("  Pay [0002 佐藤 花子] / Jk [0002 佐藤 花子] (Both)" + Environment.NewLine + "    ﾌﾘｶﾞﾅ（姓）: サトウ | ", text);
            Assert.Contains("  Pay [0003 鈴木 一郎] / Jk [-] (PayOnlyExist)", text);
            Assert.Contains("Comp differences: 使用する暦 西暦 | 和暦; 郵便番号  | 160-0023; 住所１  | 東京都新宿区西新宿2-8-1", text);
            // After the copy, no differences may be left.
            Assert.Contains("Comp copied to Pay: 001 トルメト商事 トルメトショウジ 160-0023; differences left: 0", text);
            Assert.Contains("Post differences: コード 10 | 100", text);
            Assert.Contains("Post copied to Jk: 10 部長; differences left: 0", text);
            Assert.Contains("Staff copied to Jk: 0001 山田 太郎 19550402; differences left: 0", text);
        }

        [Fact]
        public void JkStartWarnsWhenTheSystemAreasDiffer()
        {
            // The system area identity is changed so that it no longer matches Jk's.
            var data = JkTestData.Write("systemarea", d => d["CommonSystem"]["SystemAreaIdentity"] = "00000000-0000-0000-0000-000000000000");
            var text = HostRun.Verb(out int code, "jk-start", data);
            // Warning runs end with exit code 2.
            Assert.Equal(2, code);
            Assert.Contains("message box (Exclamation, 社員): 人事自動連動が有効ですが、TORMETO人事とシステム領域が異なっています。", text);
        }

        [Fact]
        public void JkStartWarnsWhenTheDataAreaIsMissing()
        {
            var data = JkTestData.Write("c-dataarea", d => d["JinjiRendo"]["DatabaseName"] = "J_NONE");
            var text = HostRun.Verb(out int code, "jk-start", data);
            Assert.Equal(2, code);
            Assert.Contains("連動先のデータ領域「J_NONE」を使用する権限がありません。「随時」-「人事連動」-「人事連動設定」で確認してください。", text);
        }

        [Fact]
        public void JkStartShowsTheClientsThatHoldAProgram()
        {
            // Another user on another computer holds PA_STF, which the start needs.
            var data = JkTestData.Write("c-conflict", d => d["Jk"]["DataAreas"][0]["ProgramLocks"] = JArray.Parse(
                "[{ 'ProgramId': 'PA_STF', 'ProgramName': '社員', 'UserId': 'tanaka', 'UserName': '田中 次郎', 'ComputerName': 'HR-PC01' }]"));
            var text = HostRun.Verb(out int code, "jk-start", data);
            Assert.Equal(2, code);
            Assert.Contains("  conflicted: PA_STF 社員 by tanaka (田中 次郎) on HR-PC01", text);
            Assert.Contains("TORMETO人事の「運用状況の確認」で確認することができます。", text);
        }

        [Fact]
        public void JkStartStopsWhenTheCompanyIsNotInSync()
        {
            // A fresh sync id on the company row breaks its pairing with Jk.
            var data = JkTestData.Write("c-comp", d => d["JPMasterSync"][0]["SyncId"] = Guid.NewGuid().ToString());
            var text = HostRun.Verb(out int code, "jk-start", data);
            Assert.Equal(2, code);
            Assert.Contains("人事自動連動が有効ですが、TORMETO人事と会社基本情報が同期できていません。", text);
            // No mode line is printed, so the run stops before the integration starts.
            Assert.DoesNotContain("mode:", text);
        }

        [Fact]
        public void JkStartWarnsWhenTheSettingsOfBothSidesDiffer()
        {
            // The Jk setting for Org differs from Pay's, so the settings check fails.
            var data = JkTestData.Write("c-setting", d => d["Jk"]["DataAreas"][0]["PayIntegrationSetting"]["AutoFlag_Org"] = 2);
            var text = HostRun.Verb(out int code, "jk-start", data);
            Assert.Equal(2, code);
            Assert.Contains("StartUpWithLockProgram Comp,Org,Post,PayItemName,Staff: Error 人事自動連動の設定が、TORMETO人事の設定と一致していません。", text);
        }

        [Fact]
        public void JkStartWarnsWhenJkIsOlderThanTheIntegrationNeeds()
        {
            // With this AppId, a Jk revision of 1.50 is below the one the integration asks for.
            var data = JkTestData.Write("c-old-jk", d =>
            {
                d["JkClient"]["AppId"] = "Pay30";
                d["Jk"]["PublicRevision"] = "1.50";
            });
            var text = HostRun.Verb(out int code, "jk-start", data);
            Assert.Equal(2, code);
            Assert.Contains("人事自動連動が有効ですが、TORMETO人事のバージョンが古いため連動できません。TORMETO人事を1.0 2.00以降にしてください。", text);
        }

        [Fact]
        public void JkStartWarnsWhenPayIsOlderThanJkAsks()
        {
            // Pay revision 1.90 is below the revision Jk asks for.
            var data = JkTestData.Write("c-old-pay", d => d["PayVersion"]["PublicRevision"] = "1.90");
            var text = HostRun.Verb(out int code, "jk-start", data);
            Assert.Equal(2, code);
            Assert.Contains("のバージョンが古いため連動できません。", text);
            Assert.Contains("を1.0 2.00以降にしてください。", text);
        }

        [Theory]
        [InlineData(AutoApplicationTimeType.AnnounceDay, 20260510)]
        [InlineData(AutoApplicationTimeType.AnnounceDayPlus1, 20260511)]
        [InlineData(AutoApplicationTimeType.SpecifiedDate, 20260525)]
        [InlineData(AutoApplicationTimeType.PayPeriodStartDay, 0)]
        public void ApplicationTimeFollowsTheSettingOfTheReservationKind(AutoApplicationTimeType type, int expected)
        {
            // The announce day is 2026-05-10, the cutoff is 20 and the day is 25: AnnounceDay
            // gives 20260510, AnnounceDayPlus1 gives 20260511, SpecifiedDate gives 20260525, and
            // PayPeriodStartDay gives no date (0).
            var setting = new BEPayIntegrationSetting
            {
                AutoApplicationTime_OrgPost = (short)type, AutoApplicationTime_CutoffDay = 20, AutoApplicationTime_Day = 25,
            };
            var reserve = new BEShainReserve { ItemType = ItemType.Bumon, AnnounceDay = new IntDate(20260510) };
            Assert.Equal(expected, JkAutoIntegrationCalcTool.CalcApplicationTime(reserve, setting).Value);
        }

        [Fact]
        public void SpecifiedApplicationTimeTakesTheDayNearestTheCutoffOfTheNextTermWhenAsked()
        {
            // Working state uses StaffWork (3, specified date); retired uses Retired (1, announce
            // day). Cutoff is 31, day 5, and the next-month flag is set.
            var setting = new BEPayIntegrationSetting
            {
                AutoApplicationTime_StaffWork = 3, AutoApplicationTime_Retired = 1, AutoApplicationTime_CutoffDay = 31, AutoApplicationTime_Day = 5,
                AutoApplicationTime_NextMonth = true,
            };
            var working = new BEShainReserve { ItemType = ItemType.Shurojokyo, Content = 1, AnnounceDay = new IntDate(20260210) };
            var retired = new BEShainReserve { ItemType = ItemType.Shurojokyo, Content = 3, AnnounceDay = new IntDate(20260210) };
            // Announced 2026-02-10, the specified date lands on 2026-04-05.
            Assert.Equal(20260405, JkAutoIntegrationCalcTool.CalcApplicationTime(working, setting).Value);
            // Announce day applies unchanged to a retirement.
            Assert.Equal(20260210, JkAutoIntegrationCalcTool.CalcApplicationTime(retired, setting).Value);
        }

        [Fact]
        public void LinkSettingIsWrittenToJkAsJkReadsIt()
        {
            var rendo = new BEJinjiRendo
            {
                AutoFlag = AutoIntegrationFlag.Valid, AutoFlag_Comp = AutoIntegrationFlag.Valid, AutoFlag_StaffPay = AutoIntegrationFlag.CanNotDownload,
                AutoDirectionType_Org = AutoIntegrationDirectionType.ToJinkyu, AutoApplicationTime_StaffWork = AutoApplicationTimeType.PayPeriodStartDay,
                AutoApplicationTime_Retired = AutoApplicationTimeType.AnnounceDay, AutoApplicationTime_OrgPost = AutoApplicationTimeType.AnnounceDayPlus1,
                AutoApplicationTime_PayItemName = AutoApplicationTimeType.SpecifiedDate, AutoApplicationTime_CutoffDay = 15,
            };
            var setting = new BEPayIntegrationSetting();
            JkIntegrationValueCopier_ToJk.CopyToPayIntegrationSetting(rendo, setting);
            // Valid maps to 1, CanNotDownload to 2, and ToJinkyu to 2.
            Assert.Equal(new short[] { 1, 1, 2, 2 }, new[] { setting.AutoFlag, setting.AutoFlag_Comp, setting.AutoFlag_StaffPay, setting.AutoDirectionType_Org });
            // PayPeriodStartDay maps to 4, AnnounceDay to 1, AnnounceDayPlus1 to 2 and
            // SpecifiedDate to 3; the cutoff day of 15 passes through unchanged.
            Assert.Equal(new short[] { 4, 1, 2, 3, 15 }, new[] { setting.AutoApplicationTime_StaffWork, setting.AutoApplicationTime_Retired,
                setting.AutoApplicationTime_OrgPost, setting.AutoApplicationTime_PayItemName, setting.AutoApplicationTime_CutoffDay });
            Assert.Equal(AutoApplicationTimeType.PayPeriodStartDay, JkIntegrationValueCopier_ToPay.ConvertToAutoApplicationTimeType(setting.AutoApplicationTime_StaffWork));
            // 0 is no application time type, so converting it back must throw.
            Assert.Throws<TormetoArgumentException>(() => JkIntegrationValueCopier_ToPay.ConvertToAutoApplicationTimeType(0));
        }

        [Fact]
        public void CompareSyncResultSortsTheSyncIdsAndSetsAsideTheStaffDepartmentSecurityHides()
        {
            Guid same = Guid.NewGuid();
            // Post 1 and 11 share a sync id. Post 2 and 12 differ in sync id. Post 3 points to 13,
            // but 13 points back to 99. Post 4 has pair -1, and the staff have pair 0.
            var pay = new List<BEJPMasterSync>
            {
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Post, MasterId = 1, PairMasterId = 11, SyncId = same },
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Post, MasterId = 2, PairMasterId = 12, SyncId = Guid.NewGuid() },
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Post, MasterId = 3, PairMasterId = 13, SyncId = Guid.NewGuid() },
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Post, MasterId = 4, PairMasterId = -1 },
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Staff, MasterId = 5, PairMasterId = 0 },
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Staff, MasterId = 6, PairMasterId = 0 },
            };
            var jk = new List<BEJPMasterSync>
            {
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Post, MasterId = 11, PairMasterId = 1, SyncId = same },
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Post, MasterId = 12, PairMasterId = 2, SyncId = Guid.NewGuid() },
                new BEJPMasterSync { MasterType = JPIntegrationMasterType.Post, MasterId = 13, PairMasterId = 99, SyncId = Guid.NewGuid() },
            };
            // Staff 6 is in the third list, so its missing pair is set aside under department
            // security instead of counting as empty.
            var result = new CompareSyncResult(pay, jk, new List<int> { 6 });
            Assert.Equal(new[] { 4 }, result.PayData.OutOfIntegrationList.Select(s => s.MasterId));
            Assert.Equal(new[] { 5 }, result.PayData.PairIsEmptyList.Select(s => s.MasterId));
            Assert.Equal(new[] { 6 }, result.PayData.PairIsEmptyByBumonSecurityList.Select(s => s.MasterId));
            Assert.Equal(new[] { 2 }, result.PayData.DifferenceSyncList.Select(s => s.MasterId));
            Assert.Equal(new[] { 3 }, result.PayData.ConnectErrorList.Select(s => s.MasterId));
            // A sync id mismatch counts as not-synced data, while a matching pair does not.
            Assert.True(result.ExistsNotSyncData(JPIntegrationMasterType.Post, 2));
            Assert.False(result.ExistsNotSyncData(JPIntegrationMasterType.Post, 1));
        }

        [Fact]
        public void CompareToolNamesTheDifferingItemsOfAStaffAndTheCopiesLeaveNone()
        {
            var pay = new BEShainInformation { ShainName = new BEShainName { Kyusei = "鈴木" } };
            pay.Shain.Code = "0007";
            pay.Shain.Sei = "佐藤";
            pay.Shain.Mei = "花子";
            pay.Shain.Seibetsu = Seibetsu.Woman;
            pay.Shain.Birthday = new IntDate(19900815);
            pay.ShainSyncIdDictionary[JPIntegrationMasterType.Staff] = Guid.NewGuid();
            var jk = new BEJPStaff { Code = "0007" };
            jk.Personal.LastName = "佐藤";
            // The kana come from the Pay side, so only first name, gender and maiden name can
            // differ.
            jk.Personal.LastKana = pay.Shain.SeiKana;
            jk.Personal.FirstKana = pay.Shain.MeiKana;
            jk.Personal.MaidenKana = pay.ShainName.KyuseiKana;
            jk.Personal.FirstName = "花";
            jk.Personal.Gender = 1;
            jk.Personal.BirthDate = new IntDate(19900815);
            var items = JkIntegrationCompareTool.CompareStaffBasic(pay, jk, KoyomiMode.Seireki).Select(item => item.Name + " " + item.PayDisplayText + "|" + item.JkDisplayText);
            // Jk gender 1 shows as 男 against Pay's woman, and the empty Jk maiden name shows
            // blank.
            Assert.Equal(new[] { "氏名（名） 花子|花", "性別 女|男", "旧姓 鈴木|" }, items);

            var types = new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff };
            var toJk = (BEJPStaff)jk.Clone();
            JkIntegrationValueCopier_ToJk.CopyToStaff(types, pay, pay, null, toJk, null, false, null);
            Assert.Empty(JkIntegrationCompareTool.CompareStaffBasic(pay, toJk, KoyomiMode.Seireki));
            // Copying to Jk also carries Pay's staff sync id into the basic sync id.
            Assert.Equal(pay.ShainSyncIdDictionary[JPIntegrationMasterType.Staff].ToString(), toJk.JPMasterSyncId.JPMasterSyncId_Basic);
            Assert.Equal("花", jk.Personal.FirstName);

            jk.Personal.MaidenName = "高橋";
            // A new maiden name and a new sync id on Jk must both come back into Pay.
            jk.JPMasterSyncId.JPMasterSyncId_Basic = Guid.NewGuid().ToString();
            var toPay = (BEShainInformation)pay.Clone();
            JkIntegrationValueCopier_ToPay.CopyToStaff(types, toPay, jk, null);
            Assert.Empty(JkIntegrationCompareTool.CompareStaffBasic(toPay, jk, KoyomiMode.Seireki));
            Assert.Equal(jk.JPMasterSyncId.JPMasterSyncId_Basic, toPay.ShainSyncIdDictionary[JPIntegrationMasterType.Staff].ToString());
            // The Pay copy was written into a clone, so the original Pay staff must keep its name.
            Assert.Equal("花子", pay.Shain.Mei);
        }

        private static IEnumerable<string> Lines(string text, string start)
        {
            // Splitting on Environment.NewLine assumes the host prints that line ending.
            return text.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Where(line => line.StartsWith(start));
        }

        /// <summary>The sync id printed for an entity on the last line of a listing.</summary>
        private static string Sync(string text, string listing, string entity)
        {
            // The last line of the listing that contains the entity is used, so the state after
            // all edits is compared. The id is captured up to the comma.
            var match = Regex.Match(Lines(text, "  " + listing).Where(line => line.Contains(entity)).Last(), Regex.Escape(entity) + @" \(sync (\w+),");
            Assert.True(match.Success, listing + ": " + entity);
            return match.Groups[1].Value;
        }
    }
}
