using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PayTests
{
    /// <summary>The staff connection (JPStaffConnectionController and its dialogs), through staffconn.</summary>
    [Collection("Jk stand-in")]
    public class StaffConnectionTests
    {
        [Fact]
        public void StaffConnVerbRunsTheFourChoicesAndWritesBothSides()
        {
            var text = HostRun.Verb("staffconn", HostRun.SampleData);
            Assert.Contains("unpaired Pay staff: 0003 鈴木 一郎, 0011 高橋 健, 0012 伊藤 美咲, 0013 渡辺 誠, 0014 中村 優", text);
            Assert.Contains("guide: 連動していない社員がいます。 関連付けをおこなってください。", text);
            Assert.Contains("dialog: Pay [0011　高橋 健] Jk [0011　高橋 健] guide []", text);
            // a duplicate and an empty new code are refused, the dialog stays open
            Assert.Contains("[Error] 社員コード '0001' は既に登録されています。", text);
            Assert.Contains("[Exclamation] コードを入力してください。", text);
            Assert.Contains("[Information] 社員の関連付けが完了しました。", text);
            Assert.Contains("state: Shown", text);
            Assert.Contains("CodeChangedShainList: 14=0015", text);
            Assert.Contains("ErasedShainIdList: 13", text);
            Assert.Contains("CreatedStaffList: 4=0003, 5=0012, 6=0015", text);
            // Substring from the section header confines the check to that section; if the header
            // is missing, IndexOf gives -1 and Substring throws instead of the assert failing.
            Assert.Contains("Staff 11->3", text.Substring(text.IndexOf("UpdatedMasterSyncPay:")));
            // The same pair must show in the opposite direction in the Jk section.
            Assert.Contains("Staff 3->11", text.Substring(text.IndexOf("UpdatedMasterSyncJk:")));
            // Id 13 is gone and id 14 now carries 0015, matching the erased and code-changed lists
            // above.
            Assert.Contains("Pay staff now: 1=0001, 2=0002, 3=0003, 11=0011, 12=0012, 14=0015", text);
            Assert.Contains("operation log: 社員の関連付け Start 処理を開始", text);
            Assert.Contains("operation log: 社員の関連付け End 処理を終了", text);
        }

        [Theory]
        [InlineData(true, "Jk [0011　高橋 健一] guide [氏名が一致していません。]")]
        [InlineData(false, "Jk [-] guide [PCA人事管理に、コード、氏名、生年月日が一致するデータが見つかりません。")]
        public void AJkStaffWithTheCodeButAnotherNameIsOfferedToTheAdminOnly(bool isAdmin, string dialog)
        {
            var data = JObject.Parse(File.ReadAllText(HostRun.SampleData));
            var connection = (JObject)data["StaffConnection"];
            connection["JkStaff"][0]["Personal"]["FirstName"] = "健一";
            connection["PayAreaUser"]["IsAreaAdmin"] = isAdmin;
            // Choices are keyed by Pay staff code. The admin connects to the mismatched Jk staff,
            // and the non-admin case can only create a new one.
            connection["Choices"]["0011"] = isAdmin ? "connect" : "new";
            // The flag is in the file name, so each theory case writes its own file.
            var file = Path.Combine(Path.GetTempPath(), "staffconn-" + isAdmin + ".json");
            File.WriteAllText(file, data.ToString());

            var text = HostRun.Verb("staffconn", file);
            Assert.Contains("guide: 氏名、生年月日が一致しない社員がいます。 関連付けをおこなってください。", text);
            Assert.Contains("dialog: Pay [0011　高橋 健] " + dialog, text);
            Assert.Contains("state: Shown", text);
        }

        [Fact]
        public void AConnectionCanceledFromDataSyncLeavesTheStaffUnpairedAndTheSyncGoesOn()
        {
            var data = JObject.Parse(File.ReadAllText(HostRun.SampleData));
            data["StaffConnection"]["Choices"]["0003"] = "cancel";
            var file = Path.Combine(Path.GetTempPath(), "datasync-cancel.json");
            File.WriteAllText(file, data.ToString());

            var text = HostRun.Verb("datasync", file);
            Assert.Contains("connect 0003: cancel", text);
            Assert.DoesNotContain("社員の関連付けが完了しました。", text);
            Assert.Contains("[Information] 連動データの同期: 社員の同期が正常に終了しました。", text);
            // A pair of 0 means the staff stays unpaired after the sync.
            Assert.Contains("3 0003 鈴木 一郎 (sync 00000493, pair 0)", text);
            Assert.Contains("  Pay no pair: Staff 3", text);
        }

        [Fact]
        public void AStaffErasedAtTheConnectionLeavesNoSyncRowsBehind()
        {
            var text = HostRun.Verb("datasync", JkTestData.Write("datasync-erase", data => data["StaffConnection"]["Choices"]["0003"] = "delete"));
            Assert.Contains("connect 0003: delete", text);
            Assert.Contains("compared again: ok; not in sync: no", text);
            // The list is empty, so the newline follows the label directly.
            Assert.Contains("  Pay no pair: " + System.Environment.NewLine, text);
        }
    }
}
