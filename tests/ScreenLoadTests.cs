using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace PayTests
{
    public class ScreenLoadTests
    {
        private const string Loaded = "Kaisha: トルメト商事 (2026)";
        private const string JoinedStaff = "Shain 3: 0001 山田 太郎 [営業一課/部長/月給], 0002 佐藤 花子 [営業部/一般/月給], 0003 鈴木 一郎 [本社/一般/日給]";
        private const string SyncQuestion = "TORMETO人事と同期できていないデータが存在します。 / 今すぐデータを同期しますか？";
        private const string ReAggregate = "[Error] 社員: 集計中にマスターデータまたは社員データが更新された可能性があります。 / 再集計をしてください。";

        /// <summary>
        /// Each run of the verb prints a marker line "-- AsyncLoadMaster: &lt;word&gt;". Multiline
        /// lets ^ and $ match at every line, and \r? accepts CRLF endings. Skip(1) drops the text
        /// before the first marker, so each element holds the output of one run.
        /// </summary>
        private static string[] Sections(string text) => Regex.Split(text, @"^-- AsyncLoadMaster: \w+\r?$", RegexOptions.Multiline).Skip(1).ToArray();

        [Fact]
        public void ScreenLoadVerbStartsTheScreenWithItsMastersLoadedBeforeAndInTheBackground()
        {
            var sections = Sections(HostRun.Verb("screen-load", HostRun.SampleData));
            // The first section is the synchronous load and the second the background load, as the
            // assertions below tell them apart.
            Assert.Equal(2, sections.Length);
            foreach (var section in sections)
            {
                Assert.Contains(SyncQuestion, section);
                Assert.Contains("master sync repaired: no", section);
                Assert.Contains("DemandCondition Shain (Sync): staff on the roll at 20260101", section);
                Assert.Contains(Loaded, section);
                Assert.Contains("Bumon 3: 本社, 営業部, 営業一課", section);
                Assert.Contains("BankAccountInformation 2: みずほ銀行 1234567, 三菱ＵＦＪ銀行 7654321", section);
                Assert.Contains(JoinedStaff, section);
            }
            // 同期読込では、フォームの表示前にマスターを読み終えます
            Assert.True(sections[0].IndexOf("DemandCondition") < sections[0].IndexOf("masters load before the form is shown"));
            Assert.DoesNotContain("wait state", sections[0]);
            // 非同期読込では、待機状態で起動し、バックグラウンドの読込のあとで準備完了になります
            Assert.Contains("masters load in the background", sections[1]);
            // These three comparisons fix the order loading, masters read, ready, screen shown, by
            // position in the section text.
            Assert.True(sections[1].IndexOf("wait state: loading") < sections[1].IndexOf("DemandCondition"));
            Assert.True(sections[1].IndexOf("DemandCondition") < sections[1].IndexOf("wait state: ready"));
            Assert.True(sections[1].IndexOf("wait state: ready") < sections[1].IndexOf(Loaded));
        }

        [Fact]
        public void ScreenPreloadVerbLoadsTheMastersBeforeTheFormAndStartsAfterTheJkCheck()
        {
            var text = HostRun.Verb("screen-preload", HostRun.SampleData);
            Assert.Contains("DemandCondition Shain (MainFormLoad): staff on the roll at 20260101", text);
            Assert.True(text.IndexOf("wait state: loading") < text.IndexOf(SyncQuestion));
            Assert.True(text.IndexOf(SyncQuestion) < text.IndexOf("wait state: ready"));
            Assert.True(text.IndexOf("wait state: ready") < text.IndexOf(Loaded));
            Assert.Contains(JoinedStaff, text);
        }

        [Fact]
        public void StaffOfAMissingDepartmentStopsTheScreenWithTheReAggregateError()
        {
            var data = Path.Combine(Path.GetTempPath(), "payhost-screen-nobumon.json");
            // This moves staff 0003 from BumonId 4 to 9, a department the test relies on being
            // absent from the sample. Replace needs the sample's exact spacing, or nothing
            // changes.
            File.WriteAllText(data, File.ReadAllText(HostRun.SampleData).Replace("{\"ShainCode\": \"0003\", \"BumonId\": 4,", "{\"ShainCode\": \"0003\", \"BumonId\": 9,"));

            var sections = Sections(HostRun.Verb(out int code, "screen-load", data));
            // A screen stopped by the error ends the verb with exit code 2.
            Assert.Equal(2, code);
            Assert.Contains(ReAggregate, sections[0]);
            Assert.Contains("load failed", sections[0]);
            Assert.Contains(ReAggregate, sections[1]);
            Assert.Contains("screen closed without starting", sections[1]);
            Assert.All(sections, s => Assert.DoesNotContain(Loaded, s));

            var preload = HostRun.Verb(out code, "screen-preload", data);
            Assert.Equal(2, code);
            Assert.Contains(ReAggregate, preload);
            Assert.DoesNotContain(Loaded, preload);
        }
    }
}
