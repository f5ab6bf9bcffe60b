using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PayTests
{
    /// <summary>The data sync dialog (JPDataSyncController and its pages), through datasync.</summary>
    [Collection("Jk stand-in")]
    public class AreaE1Tests
    {
        [Fact]
        public void DataSyncVerbExecutesEachTabOutOfSyncAndLeavesBothSidesInSync()
        {
            var text = HostRun.Verb("datasync", HostRun.SampleData);
            Assert.Contains("connect 0003: new", text);
            Assert.Contains("sync dialog tabs: 役職, 部門, 社員", text);
            // Post: a Pay-only post is created in Jk, a Jk-only post in Pay, and both get one sync id
            Assert.Contains("[Information] 連動データの同期: 役職の同期が正常に終了しました。", text);
            Assert.Contains("Pay posts: 1 10 部長 (sync 00000101, pair 1), 2 20 一般", text);
            Assert.Matches(@"Pay posts: .*2 20 一般 \(sync (\w+), pair 4\).*\r?\n  Jk posts: .*4 20 一般 \(sync \1, pair 2\)", text);
            // Org: the whole tree goes one way; the row made out of integration stays out
            Assert.Contains("chose 100110111 営業一課: 連動対象外に変更", text);
            Assert.Contains("[Information] 連動データの同期: 部門の同期が正常に終了しました。", text);
            Assert.Matches(@"Pay departments: 1 100 総務部 \(sync (\w+), pair 1\).*\r?\n  Jk orgs: 1 100 総務部 \(sync \1, pair 1\)", text);
            // Staff: Jk's newer basic information is copied to Pay with Jk's sync id
            Assert.Contains("[Information] 連動データの同期: 社員の同期が正常に終了しました。", text);
            Assert.Contains("2 0002 佐藤 花子 (sync 00000402, pair 2)", text.Substring(text.IndexOf("Pay staff:")));
            Assert.Contains("master sync repaired: yes", text);
            Assert.Contains("compared again: ok; not in sync: no", text);
            Assert.Contains("Pay out of integration: Org 3", text);
        }

        [Fact]
        public void OrgRowsReflectedBothWaysAreRefused()
        {
            var data = JObject.Parse(File.ReadAllText(HostRun.SampleData));
            data["DataSync"]["Choices"]["Org"] = new JArray();
            var file = Path.Combine(Path.GetTempPath(), "datasync-org.json");
            File.WriteAllText(file, data.ToString());

            var text = HostRun.Verb("datasync", file);
            Assert.Contains("[Exclamation] 社員: 部門は、すべての行を同じ方向に反映してください。", text);
            Assert.Contains("Pay sync id differs: Org 1", text);
        }
    }
}
