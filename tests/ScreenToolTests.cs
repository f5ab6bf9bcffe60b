using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools;
using TORMETO.UITools;
using Xunit;

namespace PayTests
{
    public class ScreenToolTests
    {
        [Fact]
        public void PermissionVerbDeniesWithTheRulesMessage()
        {
            var text = HostRun.Verb("permission", HostRun.SampleData);
            Assert.Contains("Save: allowed", text);
            Assert.Contains("Delete: denied", text);
            Assert.Contains("Print: allowed", text);
            Assert.Contains("[Exclamation] 社員情報入力: 社員情報を削除する権限がありません。", text);
            // Only the denied command shows a message. Allowed commands stay silent, so exactly
            // one exclamation line appears.
            Assert.Single(text.Split('\n'), l => l.Contains("[Exclamation]"));
        }

        [Fact]
        public void PermissionAnswersForEveryRuleOfACommandAndIsAskedOnce()
        {
            var info = new ClientProcessInfo { ProgramId = "P210", Caption = "社員情報入力" };
            // The screen's program gets 登録 and 削除 rights, and P510 has none yet.
            info.SetPermissions("P210", new[] { "登録", "削除" });
            var manager = new PayPermissionManager(info);
            // AddPermission returns a function that attaches the rule to the named commands. Save
            // carries both rules, and Print only the P510 output rule.
            manager.AddPermission(PayPermissionType.Entry, "登録不可")("Save");
            manager.AddPermission(PayPermissionType.Output, "P510", "出力不可")("Save", "Print");

            var messages = Record(() =>
            {
                // Save は両方の規則を満たす必要がある（P510 の出力権限がない）
                Assert.False(manager.HasPermission("Save", null));
                // A command with no rules is allowed.
                Assert.True(manager.HasPermission("Close", null));
                Assert.True(manager.HasPermission(PayPermissionType.Entry, null));
                // The WithoutMessageBox form answers without showing anything, so it adds nothing
                // to the recorded messages.
                Assert.False(manager.HasPermissionWithoutMessageBox(PayPermissionType.Output, "P510"));
            });
            // Save's Entry rule passes, so only the failing Output rule's message is shown.
            Assert.Equal(new[] { "出力不可" }, messages.Select(m => m.Text));

            // 一度得た答えは記憶される
            info.SetPermissions("P510", new[] { "出力" });
            // This manager already answered for P510, so granting the right afterwards has no
            // effect on it. A new manager sees the grant.
            Assert.False(manager.HasPermissionWithoutMessageBox("Print"));
            Assert.True(new PayPermissionManager(info).HasPermissionWithoutMessageBox("Print"));

            // Asking about a kind that was never added throws, and so does asking after the kind
            // is removed.
            Assert.Throws<TormetoArgumentException>(() => manager.HasPermission(PayPermissionType.Delete, null));
            manager.RemovePermission(PayPermissionType.Entry);
            Assert.Throws<TormetoArgumentException>(() => manager.HasPermissionWithoutMessageBox(PayPermissionType.Entry));
        }

        [Fact]
        public void OplogVerbPrintsTheEntriesTheServerHolds()
        {
            var text = HostRun.Verb("oplog", HostRun.SampleData);
            Assert.Contains("P520 OutputPrint [給与明細書]を[経理部プリンタ]に出力", text);
            Assert.Contains("支給回: 給与 一時払い 2回目", text);
            Assert.Contains("P520 OutputFile [給与一覧表]を[C:\\給与\\一覧表.pdf]に出力", text);
            Assert.Contains("P520 OutputHanyo [給与データ]を[C:\\給与\\給与データ.csv]に作成", text);
            Assert.Contains("支給日: 給与 2026/01/01 ～ 2026/03/31", text);
            Assert.Contains("P520 OutputFile [社員マスタ]を[C:\\給与\\社員.xlsx]に出力", text);
            Assert.Equal(4, text.Split('\n').Count(l => l.StartsWith("#")));
        }

        [Fact]
        public void OutputLogKindsAndRefusals()
        {
            var condition = new LogCondition { OutputMethodType = OutputMethodType.Preview };
            // Preview output produces no log at all.
            Assert.Null(PayOperationLog.CreateOutputLog(condition));
            Assert.Null(PayOperationLog.CreateListLog(OutputMethodType.Preview, "社員マスタ", null));

            condition.OutputMethodType = OutputMethodType.Printer;
            // A printer log with nothing else set is refused for both output and generic-data
            // logs.
            Assert.Throws<TormetoException>(() => PayOperationLog.CreateOutputLog(condition));
            Assert.Throws<TormetoException>(() => PayOperationLog.CreateHanyoLog(condition));

            // プレビューからの印刷（PayOutputControllerBase.GetPrintFromPreview）は Printer を渡す
            condition.OutputDestination = "PRN1";
            condition.ShikyukaiShiteiType = ShikyukaiShiteiType.Number;
            condition.ShoyoShikyuChecked = true;
            condition.ShoyoShikyukai = 2;
            var log = PayOperationLog.CreateOutputLog(condition);
            Assert.Equal(OperationLogType.OutputPrint, log.Type);
            Assert.Equal("[PRN1]に出力", log.Summary);
            // A bonus round picked by number reads "賞与 2回目".
            Assert.Equal("賞与 2回目", log.Details.Single().NewValue);

            Assert.Equal(OperationLogType.OutputFile, PayOperationLog.CreateListLog(OutputMethodType.Text, "部門", "a.txt").Type);
            Assert.Equal(OperationLogType.OutputSendMail, PayOperationLog.CreateListLog(OutputMethodType.SendMail, "部門", "x@y").Type);
            // Round 13 is still a numbered pay round, while round 14 is shown as lump-sum round 1.
            Assert.Equal("給与 13回目", PayOperationLog.CreateLogDetailShikyukai(KyuSho.Kyuyo, 13).NewValue);
            Assert.Equal("給与 一時払い 1回目", PayOperationLog.CreateLogDetailShikyukai(KyuSho.Kyuyo, 14).NewValue);
        }

        [Fact]
        public void OperationLogWritesNothingWithoutCallerOrLogs()
        {
            var log = PayOperationLog.CreateListLog(OutputMethodType.Excel, "部門", "b.xlsx");
            // Taking the count before and after shows that a null caller, a null log and an empty
            // batch write nothing.
            int before = PayServer.Table<OperationLogEntry>().Find().Count;
            PayOperationLog.Write(null, log);
            PayOperationLog.Write("TEST", null);
            PayOperationLog.BatchWrite("TEST", new List<BEOperationLog>());
            Assert.Equal(before, PayServer.Table<OperationLogEntry>().Find().Count);
        }

        [Fact]
        public void CopyResultVerbShowsTheErrorThenTheFinishMessage()
        {
            // Trailing \r is trimmed so the comparisons hold for CRLF output. Index 2 is not
            // checked.
            var lines = HostRun.Verb("copy-result", HostRun.SampleData).Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            Assert.Equal("copied: none", lines[0]);
            Assert.StartsWith("  [Error] 支給日のコピー: '2 日給' でエラーが発生したため、'2 日給' 以降のコピーを中止しました。 / 他のユーザーが使用中です。", lines[1]);
            Assert.Equal("copied: 2 日給", lines[3]);
            Assert.Equal("  [Information] 支給日のコピー: 支給日のコピーが終了しました。", lines[4]);
        }

        [Fact]
        public void CopyResultCountsDeletedDestinationsAndFindsFailuresByEntityId()
        {
            var table = PayServer.Table<CopyRow>();
            // Row 1 is the copy source, and rows 2 and 3 are destinations. Id 9 is in no row, so
            // it stands for a destination already deleted.
            table.Create(new CopyRow { Id = 1, Code = "01", Name = "元" });
            table.Create(new CopyRow { Id = 2, Code = "02", Name = "先A" });
            table.Create(new CopyRow { Id = 3, Code = "03", Name = "先B" });
            // The snapshot taken before copying is passed to Analize.
            var before = table.Find();
            var analyzer = new PayEntityCopyResultAnalyzer<CopyRow>("行");
            var copied = new List<int>();
            // SuccessedCopy fires once for each destination copied, so the list holds their ids in
            // order.
            analyzer.SuccessedCopy += (s, e) => copied.Add(e.Target.Id);
            Action<CopyRow, CopyRow> copy = (src, dest) => dest.Name = src.Name;

            // 削除済みのコピー先は数えられ、ほかはコピーされる
            var messages = Record(() => analyzer.Analize(null, PayMasterCopy.Copy("TEST", 1, new[] { 2, 9, 3 }, copy), "コピー", before));
            Assert.Equal(new[] { 2, 3 }, copied);
            // Worked count for this call: 1 destination deleted (9) and 2 copied (2 and 3).
            Assert.Equal("1件の行は、他のユーザーによって削除されていました。" + Environment.NewLine + "2件の行をコピーしました。", messages.Single().Text);

            // DemandEntityId がなければ IEntityId で失敗したコピー先を探す
            analyzer.DemandEntityCodeAndName += (s, e) => { e.Code = e.Target.Code; e.Name = e.Target.Name; };
            // A lock held by another caller makes the copy to row 3 fail. The handler above
            // supplies "03 先B" for the message.
            PayServer.LockRecords("OTHER", typeof(CopyRow).Name, new[] { 3 });
            messages = Record(() => analyzer.Analize(null, PayMasterCopy.Copy("TEST", 1, new[] { 2, 3 }, copy), "コピー", before));
            PayServer.UnlockRecords("OTHER");
            Assert.StartsWith("'03 先B' でエラーが発生したため、", messages.Single().Text);
            Assert.Equal(ShownMessageKind.Error, messages.Single().Kind);

            // コピー元がなければ全体のエラー
            messages = Record(() => analyzer.Analize(null, PayMasterCopy.Copy("TEST", 7, new[] { 2 }, copy), "コピー", before));
            Assert.Equal("コピー元は、他のユーザーによって削除されていました。" + Environment.NewLine + "エラーコード: AlreadyDeleted", messages.Single().Text);

            // 終了メッセージを呼び出し元が表示するときは、ここでは表示しない
            analyzer.ShowFinishEntityCopyMessage += (s, e) => { };
            Assert.Empty(Record(() => analyzer.Analize(null, PayMasterCopy.Copy("TEST", 1, new[] { 2 }, copy), "コピー", before)));
        }

        [Fact]
        public void ResourcesHoldEveryBitmapTheClassNames()
        {
            var resources = typeof(PayOperationLog).Assembly.GetType("TORMETO.Pay.ClTools.Properties.Resources");
            // The generated resource properties are internal, hence NonPublic. The test expects 17
            // bitmaps, each 16 pixels wide.
            var bitmaps = resources.GetProperties(BindingFlags.Static | BindingFlags.NonPublic).Where(p => p.PropertyType == typeof(Bitmap)).ToList();
            Assert.Equal(17, bitmaps.Count);
            foreach (var property in bitmaps)
            {
                var bitmap = (Bitmap)property.GetValue(null);
                Assert.True(bitmap != null, property.Name);
                Assert.Equal(16, bitmap.Width);
            }
        }

        /// <summary>
        /// This collects every message shown while the action runs. The handler is removed in
        /// finally, so messages from other tests are never recorded, even when the action throws.
        /// </summary>
        private static List<ShownMessageEventArgs> Record(Action action)
        {
            var shown = new List<ShownMessageEventArgs>();
            EventHandler<ShownMessageEventArgs> handler = (s, e) => shown.Add(e);
            MessageBoxRecord.Shown += handler;
            try
            {
                action();
            }
            finally
            {
                MessageBoxRecord.Shown -= handler;
            }
            return shown;
        }
    }

    [Serializable]
    public class CopyRow : IEntityId
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
