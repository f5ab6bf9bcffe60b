using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.ClientTemplates.OutputClients;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools;
using TORMETO.UITools;
using Xunit;

// The stand-ins (the Pay server, the profile, the message box record) are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PayTests
{
    public class ReportTests
    {
        private static string TempFile(string name)
        {
            // One shared folder; CreateDirectory does nothing when the folder already exists.
            var dir = Path.Combine(Path.GetTempPath(), "payhost-report-test");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        /// <summary>Black bars crossed by one row of pixels of the page.</summary>
        private static int CountBars(string png, int y)
        {
            // The bitmap is disposed so the png file is not left locked.
            using (var bitmap = new Bitmap(png))
            {
                int bars = 0;
                bool black = false;
                for (int x = 0; x < bitmap.Width; x++)
                {
                    // A pixel is black when its brightness is under 0.5. A bar is counted at each
                    // change from light to black, so a wide bar counts once: light, black, black,
                    // light, black gives 2.
                    bool now = bitmap.GetPixel(x, y).GetBrightness() < 0.5f;
                    if (now && !black)
                    {
                        bars++;
                    }
                    black = now;
                }
                return bars;
            }
        }

        [Fact]
        public void ReportVerbWritesPdfAndPrintsBarcodePagesWithOperationLogs()
        {
            var pdf = TempFile("report.pdf");
            var text = HostRun.Verb("report", HostRun.SampleData, pdf);
            Assert.Contains("loaded: トルメト商事 (2026), 3 departments, 3 staff", text);
            Assert.Contains("reloaded: Bumon 1, Sikyubi 0, Yakushoku 0", text);
            Assert.Contains("以下の場所にPDF出力してよろしいですか？", text);
            Assert.StartsWith("%PDF", File.ReadAllText(pdf).Substring(0, 4));
            // Substring(9) strips "printed: ", which is 9 characters.
            var printed = text.Split('\n').Where(l => l.StartsWith("printed: ")).Select(l => l.Substring(9).Trim()).ToList();
            Assert.Equal(3, printed.Count);
            // *0001* : 6 Code39 characters of 5 bars each, in the barcode item (top 200pt, height 70pt at 150 dpi)
            Assert.Equal(30, CountBars(printed[0], (int)(235 / 72f * 150)));
            Assert.Contains("log [P540] OutputFile: [社員バーコード一覧表]を[" + pdf + "]に出力", text);
            Assert.Contains("log [P540] OutputPrint: [社員バーコード一覧表]を[PayPrinter]に出力", text);
        }

        [Fact]
        public void ReportRefusesStaffCodeThatCode39CannotEncode()
        {
            var data = TempFile("bad-code.json");
            // The replacement changes every quoted "0002" in the file to "00_2".
            File.WriteAllText(data, File.ReadAllText(HostRun.SampleData).Replace("\"0002\"", "\"00_2\""));
            var text = HostRun.Verb(out int code, "report", data, TempFile("bad-code.pdf"));
            Assert.Equal(2, code);
            Assert.Contains("error: Barcode.Code39 : 利用できない文字 = '_'", text);
            // A lowercase letter is refused as well.
            Assert.Throws<errCode39BadChar>(() => Code39Pattern.Get('a'));
        }

        [Fact]
        public void ReportDesignVerbPrintsNamesAndAdjustedSizes()
        {
            var text = HostRun.Verb("report-design", HostRun.SampleData, "20");
            Assert.Contains("P540 designs: 社員バーコード一覧表", text);
            Assert.Contains("P530 designs: 支給控除一覧表", text);
            Assert.Contains("small title: header 112pt; Title top 0 350x48 10pt, CodeLabel top 32 80x20", text);
            Assert.Contains("rows on a page: 34", text);
            Assert.Contains("rows 20: font 16pt, Title 24pt, Detail 31pt, fixed rows 1", text);
        }

        [Fact]
        public void CodeChecksEndInTheCodesOwnMessageAndExit2()
        {
            var cases = new[]
            {
                ("report-design", JkTestData.Write("two-designs", d => d["OutputDesigns"][0]["ProgramId"] = "P540_2026"), "指定された条件のデザインカタログが複数見つかりました。"),
                ("report-design", JkTestData.Write("no-design", d => d["Kaisha"]["Nendo"] = 2027), "指定された条件のデザインカタログが見つかりませんでした。"),
                ("oplog", JkTestData.Write("no-destination", d => ((JObject)d["OperationLog"]["Outputs"][0]).Remove("OutputDestination")), new TormetoException().Message),
            };
            // Every case must exit with code 2 and show its message after "[Error] ".
            foreach (var (verb, data, message) in cases)
            {
                var text = HostRun.Verb(out int code, verb, data);
                Assert.Equal(2, code);
                Assert.Contains("[Error] " + message, text);
            }
        }

        [Fact]
        public void PrintedDatesAreInTheCalendarTheDocumentWasGiven()
        {
            // Only the server filled by NewController is needed, so the controller is disposed at
            // once.
            NewController().Dispose();
            var manager = new PayOutputDesignManager();
            Assert.True(manager.Initialize(new ClientProcessInfo { ProgramId = "P540", CallerId = "P540" }));
            var layout = manager.GetOutputDesignLayout(OutputDesignType.Print, "社員バーコード一覧表", OutputFormFlags.NotSpecified, OutputInfoFlags.NotSpecified);
            Func<object, byte[]> print = birthday => File.ReadAllBytes(new TORMETO.OutputTools.OutputEngine()
                .Preview(new PayHost.StaffBarcodeDocument(KoyomiMode.Wareki) { DesignLayout = layout, DataSource = new[] { new { Code = "0001", Birthday = birthday } } }).Pages[0]);
            // A Japanese-era string and an IntDate for the same day must produce identical page
            // bytes.
            Assert.Equal(print("昭和63年7月13日"), print(new IntDate(19880713)));
        }

        [Fact]
        public void ReportItemsVerbPrintsFormattedValues()
        {
            var text = HostRun.Verb("report-items", HostRun.SampleData);
            Assert.Contains("AA010 1234.5678: Number \"ZZZZZ9.99\" 1234.56 | 1234.57", text);
            Assert.Contains("AC001 754: Time \"{0}:{1,2:D2}\" 12:34 | 12:34", text);
            Assert.Contains("EA002 3.25: Number \"ZZZZZ9.999\" 3.25 | 3.250", text);
            Assert.Contains("query: system AA001 AB001 DC014; user AU001; other False", text);
            Assert.Contains("names: 基　本　給, 出 勤 日 数, 支 給 額 合 計, 自 由 勤 怠, 支払内訳", text);
            Assert.Contains("department 111 at level 1: 100", text);
            Assert.Contains("0001 birthday: 19550402 / 昭和30年04月02日 / csv 昭和300402", text);
        }

        private static TestReportController NewController()
        {
            var data = PayHost.HostData.Load(HostRun.SampleData);
            PayHost.ReportJobs.FillServer(data);
            var info = new ClientProcessInfo { AppId = "PayTest", ProgramId = "P540", CallerId = "P540", Caption = "テスト帳票" };
            return new TestReportController(new PayHost.ReportMainForm(info));
        }

        [Fact]
        public void ConfirmOutputRefusesWithoutSettingsPrinterOrYes()
        {
            using (var controller = NewController())
            {
                var settings = new List<BEPayReportPrinterSettings> { new BEPayReportPrinterSettings { ReportName = "帳票A" } };
                // An empty settings list is refused, and so is PDF output with no path.
                Assert.False(controller.ConfirmOutput(OutputMethodType.PDF, new List<BEPayReportPrinterSettings>(), "a.pdf", false, out _));
                Assert.False(controller.ConfirmOutput(OutputMethodType.PDF, settings, null, false, out _));

                var shown = new List<ShownMessageEventArgs>();
                EventHandler<ShownMessageEventArgs> record = (s, e) => shown.Add(e);
                MessageBoxRecord.Shown += record;
                try
                {
                    // プリンタ：プロファイルに出力先がない
                    Assert.False(controller.ConfirmOutput(OutputMethodType.Printer, settings, null, false, out _));
                    Assert.Equal("プリンタが接続されていません。", shown.Last().Text);

                    // 帳票ごとのプリンタ、利用者は「いいえ」で以後の確認をやめる
                    using (var profile = ProfileSettings.CreateCommonProfile("PayTest"))
                    {
                        // The printer is set for 帳票A before the next ConfirmOutput reads the
                        // profile.
                        profile.Sections["P540"].Entries["PrinterName_帳票A"].SetValue("PrinterA");
                    }
                    // This is the recorded answer for the question box that the next call shows.
                    MessageBoxRecord.Answer(false, true);
                    Assert.False(controller.ConfirmOutput(OutputMethodType.Printer, settings, null, false, out bool continueToConfirm));
                    Assert.False(continueToConfirm);
                    Assert.Contains("PrinterA", shown.Last().Text);
                    Assert.Equal(ShownMessageKind.Question, shown.Last().Kind);
                }
                finally
                {
                    MessageBoxRecord.Shown -= record;
                }
            }
        }

        [Fact]
        public void KaisuSettingOfPayBonusAndOneOffRounds()
        {
            using (var controller = NewController())
            {
                var sikyubi = PayServer.Table<BESikyubi>().Find();
                var kaisha = new BEKaisha { Nendo = 2026, Koyomi = KoyomiMode.Wareki };
                // Tsuki3 gives round 3, month 3, and the year in the company's calendar.
                var kyuyo = controller.Refrect(ShikyukaiIndex.Tsuki3, sikyubi.Take(1).ToList(), kaisha);
                Assert.Equal(("給与", "3", "3", "令和8"), (kyuyo.SuffixString, kyuyo.Kaisu, kyuyo.Gatsubun, kyuyo.Year));
                var ichiji = controller.Refrect(ShikyukaiIndex.Ichiji1, sikyubi.Take(1).ToList(), kaisha);
                Assert.Equal((KyuShoTempType.Ippan, "1", "12"), (ichiji.KyuShoTempType, ichiji.Kaisu, ichiji.Gatsubun));
                var shoyo = controller.Refrect(ShikyukaiIndex.Shoyo2, sikyubi, kaisha);
                // The bonus round carries no year.
                Assert.Equal(("賞与", "2", null), (shoyo.SuffixString, shoyo.Kaisu, shoyo.Year));
            }
        }

        [Fact]
        public void CsvOutputFormatsDatesAndLogsFileOutput()
        {
            using (var controller = NewController())
            {
                Assert.True(controller.Load());
                var csv = TempFile("report.csv");
                controller.OutputTo(OutputMethodType.Text, csv);
                var lines = File.ReadAllLines(csv);
                Assert.Equal("\"Code\",\"Name\",\"Bumon\",\"Birthday\",\"Barcode\"", lines[0]);
                // The birthday is formatted as a date in the CSV, and the barcode column stays
                // empty.
                Assert.Equal("\"0001\",\"山田 太郎\",\"営業一課\",\"1955年04月02日\",\"\"", lines[1]);
                // The last log entry belongs to the file output just made.
                var log = PayServer.Table<OperationLogEntry>().Find().Last().Log;
                Assert.Equal(OperationLogType.OutputFile, log.Type);
            }
        }

        [Fact]
        public void DesignManagerRefusesUnknownDesignAndBlockCountsStayInRange()
        {
            NewController().Dispose();
            var manager = new PayOutputDesignManager();
            Assert.True(manager.Initialize(new ClientProcessInfo { ProgramId = "P540", CallerId = "P540" }));
            Assert.Throws<TormetoArgumentException>(() => manager.GetOutputDesignReader(OutputDesignType.Print, "ない帳票", OutputFormFlags.NotSpecified, OutputInfoFlags.NotSpecified));
            // The block count depends on the transfer type: 100 records give 300 for P930_Getsuji,
            // while 50000 give 1000 for P950_Kyuyo.
            Assert.Equal(300, PayBlockCountTools.GetBlockCount(PayBlockCountTools.TransferType.P930_Getsuji, 100));
            Assert.Equal(250, PayBlockCountTools.GetBlockCount(PayBlockCountTools.TransferType.P930_Shain, 2599));
            Assert.Equal(1000, PayBlockCountTools.GetBlockCount(PayBlockCountTools.TransferType.P950_Kyuyo, 50000));
            Assert.Equal(100, PayBlockCountTools.GetBlockCount(PayBlockCountTools.TransferType.P9E0, 5000));
        }

        /// <summary>The example's report controller with the round-label helper opened for the test.</summary>
        private class TestReportController : PayHost.StaffBarcodeReportController
        {
            public TestReportController(PayHost.ReportMainForm form) : base(form, TextWriter.Null) { }

            public OutputKaisuSetting Refrect(ShikyukaiIndex index, List<BESikyubi> sikyubi, BEKaisha kaisha)
            {
                // This reaches the protected helper with a fresh setting that carries the
                // company's calendar.
                return RefrectOutputKaisuSetting(new OutputKaisuSetting { KoyomiMode = kaisha.Koyomi }, index, sikyubi, kaisha);
            }
        }
    }
}
