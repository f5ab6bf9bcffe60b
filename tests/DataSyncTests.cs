using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PayTests
{
    /// <summary>The data sync dialog (JPDataSyncController and its pages), through datasync.</summary>
    [Collection("Jk stand-in")]
    public class DataSyncTests
    {
        /// <summary>
        /// Every assert matches the host's printed text exactly, including the full-width spaces
        /// and the "  |" prefix of table rows. Tests in one xUnit collection run one after another,
        /// so these tests never overlap.
        /// </summary>
        [Fact]
        public void DataSyncVerbExecutesEachTabOutOfSyncAndLeavesBothSidesInSync()
        {
            var text = HostRun.Verb("datasync", HostRun.SampleData);
            Assert.Contains("connect 0003: new", text);
            // The tabs are compared as one string, so their order is part of the expectation.
            Assert.Contains("sync dialog tabs: 役職, 給与体系, 部門, 社員", text);
            // Post: a Pay-only post is created in Jk, a Jk-only post in Pay, and both get one sync id
            Assert.Contains("[Information] 連動データの同期: 役職の同期が正常に終了しました。", text);
            // the tab's programs are locked on both sides while it executes, and released after
            Assert.Matches(@"program locks while executing: Jk \[[^\]]*PA_PAN: 連動データの同期 - 役職[^\]]*\], Pay \[P210: 連動データの同期 - 役職 \(C-0001\)\]", text);
            // The negative lookahead rejects any Jk lock naming 連動データの同期 and allows other Jk
            // locks. Pay's list must be empty.
            Assert.Matches(@"program locks after the sync: Jk \[(?![^\]]*連動データの同期)[^\]]*\], Pay \[\]", text);
            // Start and End must be adjacent lines. Any log line between them fails the test.
            Assert.Contains("operation log: 連動データの同期 Start 処理を開始" + Environment.NewLine + "operation log: 連動データの同期 End 処理を終了", text);
            Assert.Contains("Pay posts: 1 10 部長 (sync 00000101, pair 1), 2 20 一般", text);
            // \1 ties Pay post 2's sync id to Jk post 4's, whatever id is generated, and the pair
            // numbers point at each other (2→4, 4→2). \r?\n accepts either line ending.
            Assert.Matches(@"Pay posts: .*2 20 一般 \(sync (\w+), pair 4\).*\r?\n  Jk posts: .*4 20 一般 \(sync \1, pair 2\)", text);
            // PayItemName: Pay's code and item print names go to Jk
            Assert.Contains("  | False | 　役付手当 | 　役職手当 |  | ", text);
            Assert.Contains("[Information] 連動データの同期: 給与体系の同期が正常に終了しました。", text);
            Assert.Contains("  Jk pay item names: 1 01 一般体系 (sync 00000291, pair 1) [基本給/役付手当]", text);
            // Org: the whole tree goes one way; the row made out of integration stays out
            Assert.Contains("chose 100110111 営業一課: 連動対象外に変更", text);
            Assert.Contains("[Information] 連動データの同期: 部門の同期が正常に終了しました。", text);
            // The same cross-check for departments: Pay 4 pairs with Jk 1 and both carry one sync
            // id.
            Assert.Matches(@"Pay departments: 4 100 総務部 \(sync (\w+), pair 1\).*\r?\n  Jk orgs: 1 100 総務部 \(sync \1, pair 4\)", text);
            // Staff: Jk's newer basic information is copied to Pay with Jk's sync id
            Assert.Contains("[Information] 連動データの同期: 社員の同期が正常に終了しました。", text);
            // The search starts at "Pay staff:" so a matching Jk line cannot satisfy it. If that
            // heading is missing, IndexOf gives -1 and Substring throws instead of failing the
            // assert.
            Assert.Contains("2 0002 佐藤 花子 (sync 00000402, pair 2)", text.Substring(text.IndexOf("Pay staff:")));
            Assert.Contains("master sync repaired: yes", text);
            Assert.Contains("compared again: ok; not in sync: no", text);
            Assert.Contains("Pay out of integration: Org 3", text);
        }

        [Fact]
        public void TheSettingMenuSyncsACompOutOfSyncEitherWayAndReturnsTheUpdateInformation()
        {
            // Pay's company has another name and sync id: the start-up of a screen refuses, the setting's menu syncs it
            Action<JObject> compOutOfSync = data =>
            {
                // The chained assignment gives Pay's sync record and its company the same new id,
                // so Pay stays self-consistent but differs from Jk.
                data["JPMasterSync"][0]["SyncId"] = data["Kaisha"]["JPMasterSyncId"] = "2b8d6a40-5c1e-4f7a-9e3b-000000000002";
                data["Kaisha"]["Name"] = "トルメト商事株式会社";
            };

            var text = HostRun.Verb("datasync-menu", JkTestData.Write("datasync-comp", compOutOfSync));
            Assert.Contains("StartUp: Comp in sync: no", text);
            Assert.Contains("sync dialog tabs: 会社基本情報, 役職, 給与体系, 部門, 社員", text);
            Assert.Contains("  | False | 会社名 | 　トルメト商事株式会社 | 　トルメト商事 |  | ", text);
            // Jk's company is newer: its name and sync id reach Pay
            Assert.Contains("[Information] 連動データの同期: 会社基本情報の同期が正常に終了しました。", text);
            Assert.Contains("  Pay company: 001 トルメト商事 (sync 00000001, pair 1)" + Environment.NewLine + "  Jk company: 001 トルメト商事 (sync 00000001, pair 1)", text);
            Assert.Contains("update information: Kaisha 1: LoadEntity", text);
            Assert.Contains("update information: Shain 1: LoadEntity", text);
            Assert.Contains("compared again: ok; not in sync: no", text);

            // This run reuses the same change but chooses Pay→Jk for the company row. Pay's name
            // and id 00000002 then end on both sides.
            text = HostRun.Verb("datasync-menu", JkTestData.Write("datasync-comp-tojk", data =>
            {
                compOutOfSync(data);
                data["DataSync"]["Choices"]["Comp"] = new JArray("001 トルメト商事株式会社=PCA給与→PCA人事管理");
            }));
            Assert.Contains("  Pay company: 001 トルメト商事株式会社 (sync 00000002, pair 1)" + Environment.NewLine + "  Jk company: 001 トルメト商事株式会社 (sync 00000002, pair 1)", text);
            // Expected None when Pay is the source, against LoadEntity in the first run.
            Assert.Contains("update information: Kaisha 1: None", text);
        }

        [Fact]
        public void DataSyncDetailMovesBetweenStaffAndExecutesTheStaffInFront()
        {
            // with the face image, work, address, insurance, pay and family information linked, 0001 differs on each (Jk has a face image of 0001)
            var text = HostRun.Verb("datasync-detail", JkTestData.Write("datasync-detail", data =>
            {
                // Each link is turned on in both places the data holds it: the string flag and the
                // data area's numeric setting.
                foreach (var flag in new[] { "AutoFlag_StaffFaceImage", "AutoFlag_StaffWork", "AutoFlag_StaffAddress", "AutoFlag_StaffShaho", "AutoFlag_StaffPay", "AutoFlag_StaffFamily" })
                {
                    data["JinjiRendo"][flag] = "Valid";
                    data["Jk"]["DataAreas"][0]["PayIntegrationSetting"][flag] = 1;
                }
                // Jk's face image for staff 1, so the 顔写真 tab shows 未設定 for Pay and 設定あり for Jk.
                var png = "89504E470D0A1A0A0000000D4948445200000002000000020802000000FDD49A730000001049444154789C636868F80F440C100A0035F607FD49"
                    + "2843CC0000000049454E44AE426082";
                data["Jk"]["DataAreas"][0]["JPStaffImage"] = new JArray(new JObject { ["StaffId"] = 1, ["BuiltinType"] = 1, ["Image"] = png });
                data["Jk"]["DataAreas"][0]["JPStaff"][0]["JPMasterSyncId"]["JPMasterSyncId_FaceImage"] = "2b8d6a40-5c1e-4f7a-9e3b-000000000429";
            }));
            Assert.Contains("detail: 0001 山田 太郎" + Environment.NewLine + "detail tab 基本情報: PCA人事管理→PCA給与" + Environment.NewLine + "  | ﾌﾘｶﾞﾅ（姓） | 　 | 　ヤマダ", text);
            Assert.Contains("detail tab 顔写真: PCA人事管理→PCA給与" + Environment.NewLine + "  | 顔写真 | 　未設定 | 　設定あり", text);
            Assert.Contains("detail tab 就労情報: PCA人事管理→PCA給与", text);
            Assert.Contains("detail tab 住所: PCA人事管理→PCA給与" + Environment.NewLine + "  | 郵便番号 | 　 | 　160-0023", text);
            Assert.Contains("detail tab 社会保険・雇用保険: PCA人事管理→PCA給与" + Environment.NewLine + "  | 健康保険加入 | 　未加入 | 　加入", text);
            Assert.Contains("detail tab 給与データ: PCA人事管理→PCA給与" + Environment.NewLine + "  |  | 2025/ 4/ 1 | 2025/ 4/ 1 | 給与体系が一致していません。 | PCA人事管理→PCA給与"
                + Environment.NewLine + "  | 基本給 | 　0 | 　300,000 |  | ", text);
            Assert.Contains("detail tab 家族: PCA人事管理→PCA給与" + Environment.NewLine + "  |  | - | 山田 花子 1958/ 3/10 | 氏名、生年月日が一致していません。 | PCA給与に追加", text);
            Assert.Contains("ButtonNext: 0002 佐藤 花子" + Environment.NewLine + "ButtonPrevious: 0001 山田 太郎", text);
            Assert.Contains("[Information] 連動データの同期: 社員の同期が正常に終了しました。", text);
            // only the staff in front is synced: Jk's kana, address and family reach Pay, the other staff stays out of sync;
            // 0001's work and pay stay out of sync with their reserves
            Assert.Contains("  Pay 0001 kana: ヤマダ タロウ, address: 160-0023 東京都新宿区西新宿1-1, family: 山田" + new string(' ', 18) + "花子, images: Face 73 bytes", text);
            Assert.Contains("1 0001 山田 太郎 (sync 00000401, pair 1)", text.Substring(text.IndexOf("Pay staff:")));
            // If the "Pay sync id differs" line is absent, the group is empty and Split yields one
            // empty string, so the Contains asserts below fail.
            var differs = System.Text.RegularExpressions.Regex.Match(text, "  Pay sync id differs: (.*)").Groups[1].Value.Trim().Split(new[] { ", " }, StringSplitOptions.None);
            Assert.Contains("StaffWork 1", differs);
            Assert.Contains("StaffPay 1", differs);
            Assert.Contains("Staff 2", differs);
            // None of 0001's synced masters may still differ. Work and pay are the only ones left
            // out.
            Assert.Empty(differs.Where(master => new[] { "Staff 1", "FaceImage 1", "StaffAddress 1", "StaffShaho 1", "StaffFamily 1" }.Contains(master)));
        }

        [Fact]
        public void DataSyncCheckShowsBeforeAndAfterOfTheCheckedStaffAndCopiesThem()
        {
            var text = HostRun.Verb("datasync-check", HostRun.SampleData);
            Assert.Contains("check tab 基本情報:" + Environment.NewLine + "  |  | 0001 山田 太郎 | ﾌﾘｶﾞﾅ（姓） | 給与 修正 |  | ヤマダ", text);
            Assert.Contains("  |  | 0002 佐藤 花子 | ﾌﾘｶﾞﾅ（姓） | 給与 修正 | サトウ | ", text);
            // Clipboard rows are tab-separated. "\t\t" is an empty before-value cell.
            Assert.Contains("clipboard:" + Environment.NewLine + "0001 山田 太郎\tﾌﾘｶﾞﾅ（姓）\t給与 修正\t\tヤマダ", text);
            Assert.Contains("0002 佐藤 花子\t旧姓\t給与 修正\t鈴木", text);
            // nothing executed
            Assert.Contains("  Pay sync id differs: PayItemName 1, Org 4, Staff 1, Staff 2", text);
        }

        [Fact]
        public void AReservePayHasAndJkLacksIsErasedFromTheStaffReserveTab()
        {
            // with the work information linked, the screen checks it too: 0001's work differs, and Pay holds a leave reserve Jk lacks
            var file = JkTestData.Write("datasync-reserve", data =>
            {
                data["JinjiRendo"]["AutoFlag_StaffWork"] = "Valid";
                data["Jk"]["DataAreas"][0]["PayIntegrationSetting"]["AutoFlag_StaffWork"] = 1;
            });

            var text = HostRun.Verb("datasync", file);
            Assert.Contains("sync dialog tabs: 役職, 給与体系, 部門, 社員, 社員予約", text);
            Assert.Contains("  | False | 　 | 　 | 就労情報 | 入社日が一致していません。 | PCA人事管理→PCA給与 |  | ", text);
            // The staff row and its reserve row must be consecutive lines.
            Assert.Contains("tab 社員予約:" + Environment.NewLine + "  | True | 0001 山田 太郎 |  |  | " + Environment.NewLine
                + "  | False | 　就労状況 |  | 給与の予約が人事にありません。 | 予約を削除", text);
            Assert.Contains("[Information] 連動データの同期: 社員予約の同期が正常に終了しました。", text);
            // Pay's reserve is erased; 0001 stays locked after the staff tab until its reserve is synced too
            Assert.Matches(@"社員の同期が正常に終了しました。(.|\n)*program locks after: Jk \[[^\]]*\], Pay \[P110: 連動データの同期 - 社員 \(C-0001\)\]", text);
            // An empty reserve list followed directly by the locks line shows that the reserve is
            // gone and Pay holds no lock.
            Assert.Matches(@"  Pay reserves: \r?\n  program locks after: Jk \[[^\]]*\], Pay \[\]", text);
            Assert.Contains("compared again: ok; not in sync: no", text);
        }

        [Fact]
        public void ASyncIdAloneDifferingIsUpdatedWithNoDialog()
        {
            // the screen compares only the pay item names, and Pay's match Jk's but for the sync id
            var file = JkTestData.Write("datasync-syncid", data =>
            {
                // These settings keep posts, orgs and staff basics out of the comparison, leaving
                // only pay item names.
                foreach (var flag in new[] { "AutoFlag_Post", "AutoFlag_Org", "AutoFlag_StaffBasic" })
                {
                    data["JinjiRendo"][flag] = "CanNotDownload";
                    data["Jk"]["DataAreas"][0]["PayIntegrationSetting"][flag] = 2;
                }
                // Code, name and print name are made equal on both sides so that only the sync id
                // differs.
                data["Jk"]["DataAreas"][0]["PayItemName"][0]["Code"] = "01";
                var item = data["KyuyoTaikei"][0]["TaikeiKoumoku"]["Koumokus"].First(k => (string)k["Code"] == "S101");
                item["Name"] = item["PrintName"] = "役職手当";
            });

            var text = HostRun.Verb("datasync", file);
            Assert.Contains("[Information] 連動データの同期: 同期が正常に終了しました。 / 各項目の内容は一致しています。", text);
            // With contents equal, no dialog is opened at all.
            Assert.DoesNotContain("sync dialog tabs", text);
            Assert.Contains("master sync repaired: yes", text);
            Assert.Contains("compared again: ok; not in sync: no", text);
        }

        [Fact]
        public void PayDepartmentsReflectedToJkKeepTheirTreeAndJksStaffNameIsShownInPay()
        {
            // Pay's tree goes to Jk with 営業一課 out of the link; Jk's newer given name of 0002 goes to Pay
            var text = HostRun.Verb("datasync", JkTestData.Write("datasync-org-tojk", data =>
            {
                data["Jk"]["DataAreas"][0]["JPStaff"][1]["Personal"]["FirstName"] = "華子";
                // Each choice reads "code name=action". 200 営業部 is removed from Jk.
                data["DataSync"]["Choices"]["Org"] = new JArray("100 本社=PCA給与→PCA人事管理", "100110111 営業一課=連動対象外に変更", "200 営業部=PCA人事管理から削除");
            }));
            Assert.Contains("[Information] 連動データの同期: 部門の同期が正常に終了しました。", text);
            // The groups are captured out of order: Jk's 本社 carries Pay's 本社 id (\2) and Jk's 営業部
            // carries Pay's 営業部 id (\1). The row made 連動対象外 is expected with pair -1.
            Assert.Matches(@"Pay departments: 2 110 営業部 \(sync (\w+), pair 2\), 3 111 営業一課 \(sync \w+, pair -1\), 4 100 本社 \(sync (\w+), pair 1\)\r?\n"
                + @"  Jk orgs: 1 100 本社 \(sync \2, pair 4\), 2 110 営業部 \(sync \1, pair 2\)\r?\n", text);
            Assert.Matches(@"Pay staff: [^\n]*2 0002 佐藤 華子 \(sync 00000402, pair 2\)", text);
            Assert.Contains("compared again: ok; not in sync: no", text);
        }

        [Fact]
        public void OrgRowsReflectedBothWaysAreRefused()
        {
            var data = JObject.Parse(File.ReadAllText(HostRun.SampleData));
            // Clearing the Org choices is the only change from the sample data.
            data["DataSync"]["Choices"]["Org"] = new JArray();
            var file = Path.Combine(Path.GetTempPath(), "datasync-org.json");
            File.WriteAllText(file, data.ToString());

            var text = HostRun.Verb("datasync", file);
            Assert.Contains("[Exclamation] 社員: 部門は、すべての行を同じ方向に反映してください。", text);
            // The refusal executes nothing, so the Org 4 difference remains.
            Assert.Contains("Pay sync id differs: Org 4", text);
        }
    }
}
