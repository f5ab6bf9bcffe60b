using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.ClientTemplates.OutputClients;
using TORMETO.OutputTools;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools;
using TORMETO.UITools;

namespace PayHost
{
    /// <summary>Jobs of the reports: a report with Code39 barcodes, report designs, item formatting.</summary>
    public static class ReportJobs
    {
        private const string AppId = "Pay";
        /// <summary>
        /// This one id is the profile section for the printer, the ClientInfo program id and the
        /// CallerId printed with each operation log.
        /// </summary>
        private const string ReportProgramId = "P540";
        private const string ReportName = "社員バーコード一覧表";

        /// <summary>
        /// report [data] [pdf-path]: the report screen loads its masters (twice: the second fetches what changed), confirms
        /// the output, writes the PDF with a Code39 barcode of each staff code, then prints from the preview.
        /// </summary>
        public static int Report(HostContext host, string[] args)
        {
            // The servers are emptied and refilled, so the job sees only the rows of this data
            // file.
            FillServer(host.Data);
            var clientInfo = NewClientInfo(ReportProgramId, "社員バーコード一覧表");
            using (var profile = ProfileSettings.CreateCommonProfile(AppId))
            {
                // The printer is stored in the P540 section of the common profile before the form
                // and controller are built.
                profile.Sections[ReportProgramId].Entries["PrinterName"].SetValue(host.Data.ReportPrinter);
            }
            using (var form = new ReportMainForm(clientInfo))
            using (var controller = new StaffBarcodeReportController(form, host.Output))
            using (PrintMessages(host))
            {
                if (!controller.Load())
                {
                    host.Output.WriteLine("load failed");
                    return 2;
                }
                host.Output.WriteLine("loaded: {0} ({1}), {2} departments, {3} staff", controller.Kaisha.Name, controller.Kaisha.Nendo,
                    controller.Departments.Count, controller.Staff.Count);

                // 他の利用者が部門を1件変えたあと、もう一度読み込む
                var bumon = PayServer.Table<BEBumon>().Find().First();
                bumon.Name += "（変更）";
                PayServer.Table<BEBumon>().Modify(bumon, out _);
                // Reload clears the per-master counts first. FetchedCounts then lists only the
                // masters retrieved by this second load.
                var reload = controller.Reload();
                if (reload.Status != BusinessStatus.Success)
                {
                    host.Output.WriteLine("reload failed: " + reload.ErrorMessage);
                    return 2;
                }
                host.Output.WriteLine("reloaded: " + controller.FetchedCounts());

                string path = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "payhost-staff-barcode.pdf");
                var settings = new List<BEPayReportPrinterSettings> { new BEPayReportPrinterSettings { ReportName = ReportName } };
                // A yes answer is set before ConfirmOutput, for any message box it raises.
                MessageBoxRecord.Answer(true);
                // A refused confirmation exits with 1, the same code as a usage error, not 2.
                if (!controller.ConfirmOutput(OutputMethodType.PDF, settings, path, false, out bool continueToConfirm))
                {
                    host.Output.WriteLine("output cancelled");
                    return 1;
                }
                try
                {
                    // Both the file output and the printing sit inside the try. A staff code
                    // Code39 cannot encode stops either one with exit 2.
                    foreach (var file in controller.OutputTo(OutputMethodType.PDF, path))
                    {
                        host.Output.WriteLine("written: " + file);
                    }
                    foreach (var file in controller.PrintFromPreview())
                    {
                        host.Output.WriteLine("printed: " + file);
                    }
                }
                catch (errCode39BadChar ex)
                {
                    host.Output.WriteLine("error: " + ex.Message);
                    return 2;
                }
                // These entries come from OutputTo and from the print in the preview.
                foreach (var entry in PayServer.Table<OperationLogEntry>().Find())
                {
                    host.Output.WriteLine("log [{0}] {1}: {2}", entry.CallerId, entry.Log.Type, entry.Log.Summary);
                }
            }
            return 0;
        }

        /// <summary>report-design [data]: the report designs of P540 and P530 for the year, a layout, the small title and the row heights.</summary>
        public static int ReportDesign(HostContext host, string[] args)
        {
            FillServer(host.Data);
            var clientInfo = NewClientInfo(ReportProgramId, "社員バーコード一覧表");
            var manager = new PayOutputDesignManager();
            // The second Initialize runs only when the first succeeds. Either failure exits with 2
            // and prints nothing.
            if (!manager.Initialize(clientInfo, "P530") || !manager.Initialize(clientInfo, (int)host.Data.Kaisha.Nendo))
            {
                return 2;
            }
            var names = manager.GetCatalogDisplayNames(OutputDesignType.Print, OutputFormFlags.NotSpecified, OutputInfoFlags.NotSpecified);
            host.Output.WriteLine("P540 designs: " + string.Join(", ", names));
            host.Output.WriteLine("P530 designs: " + string.Join(", ", manager.GetCatalogDisplayNames("P530", OutputDesignType.Print, OutputFormFlags.NotSpecified, OutputInfoFlags.NotSpecified)));
            // デザインがない年度では、名前を指定せずに探して、マネージャー自身の「見つかりませんでした」を表示します
            var layout = manager.GetOutputDesignLayout(OutputDesignType.Print, names.FirstOrDefault(), OutputFormFlags.Standard, OutputInfoFlags.NotSpecified);
            // The header is printed before and after SetSmallTitle, so the two lines show what the
            // small title changes.
            PrintLayout(host, "layout", layout.Page, layout.GetItemCollection(OutputClass.Header));
            PayDesiginLayoutTool.SetSmallTitle(layout, true);
            PrintLayout(host, "small title", layout.Page, layout.GetItemCollection(OutputClass.Header));

            // This layout is fetched with NotSpecified form flags, unlike the Standard layout
            // above.
            var builder = new OutputDesignBuilder(manager.GetOutputDesignLayout(OutputDesignType.Print, names.FirstOrDefault(), OutputFormFlags.NotSpecified, OutputInfoFlags.NotSpecified));
            var engine = new OutputEngine();
            // A non-numeric rows argument throws FormatException. Run does not catch it.
            int rows = args.Length > 0 ? int.Parse(args[0]) : 20;
            host.Output.WriteLine("rows on a page: {0}", engine.CalculateRowCount(builder.ToDesignLayout()));
            PayDesiginLayoutTool.SetVerticalRowHeight(engine, builder, rows, 1);
            host.Output.WriteLine("rows {0}: font {1}pt, {2}, fixed rows {3}", rows, builder.Page.BaseFont.Size,
                string.Join(", ", builder.RowTypes.Select(r => r.Name + " " + r.Height + "pt")), builder.Page.FixRowCount);
            return 0;
        }

        /// <summary>report-items [data]: the payroll item values of the data file formatted for reports.</summary>
        public static int ReportItems(HostContext host, string[] args)
        {
            // The item table and the year are set before any formatting, and the calls below read
            // them.
            MDKoumokuTable.Register(host.Data.Koumoku);
            MDKoumoku.Nendo = host.Data.Kaisha.Nendo;
            foreach (var item in host.Data.KoumokuValues)
            {
                var info = PayKoumokuDesignManager.GetOutputKoumokuInfo(item.Value, item.Code, KoumokuMode.KyotsuGyoji, ShosuType.ShosuHyakuth,
                    YukyuMode.ShosuDai2, JikanShinsuMode.Unit60, JikanShinsuMode.Unit60);
                var text = PayOutputGetsujiTool.GetOutputString(item.Code, item.Value, true, ShosuType.ShosuHyakuth, JikanShinsuMode.Unit60, YukyuMode.ShosuDai2);
                host.Output.WriteLine("{0} {1}: {2} \"{3}\" {4} | {5}", item.Code, item.Value, info.DataType, info.Format, info.Value, text);
            }

            // Only the first pay system is used. First() throws when the data file has none.
            var taikei = host.Data.KyuyoTaikei.First();
            foreach (var ptn in host.Data.KoumokuPtn)
            {
                var list = PayShikyuKojoIchiranhyoTool.CreateOutputKoumokuList(taikei, ptn, YukyuMode.ShosuDai2, JikanShinsuMode.Unit60, true);
                host.Output.WriteLine("{0} ({1}): {2}", ptn.Name, ptn.KoseiKoumoku,
                    string.Join(", ", list.Select(k => string.Format("{0} {1} {2} \"{3}\"", k.Code, k.Name, k.DataType, k.Format))));
                host.Output.WriteLine("  names: " + string.Join(", ", PayShikyuKojoIchiranhyoTool.CreateShuyakuNames(ptn.KoumokuPtnCellList, host.Data.Shuyaku, true)));
                var condition = PayKoumokuTools.CreateGetsujiReportCondition(ptn, host.Data.KyuyoTaikei, true);
                host.Output.WriteLine("  query: system {0}; user {1}; other {2}", string.Join(" ", condition.SystemItemCollection),
                    string.Join(" ", condition.UserItemCollection), condition.UseOtherItem);
            }

            // ToDictionary throws when two departments share an Id.
            var bumonDic = host.Data.Bumon.ToDictionary(b => b.Id);
            foreach (var bumon in host.Data.Bumon)
            {
                // A department with no ancestor at level 1 gives null and is printed as "-".
                var top = PayShikyuKojoIchiranhyoTool.GetKaisoShiteiBumon(bumonDic, 1, bumon.Id);
                host.Output.WriteLine("department {0} at level 1: {1}", bumon.Code, top == null ? "-" : top.Code);
            }

            // Japanese era dates are used here whatever the company's calendar is. The report
            // document takes Kaisha.Koyomi instead.
            var document = new StaffBarcodeDocument(KoyomiMode.Wareki);
            foreach (var shain in host.Data.Shain)
            {
                host.Output.WriteLine("{0} birthday: {1} / {2} / csv {3}", shain.Shain.Code,
                    document.FormatDate(OutputType.Normal, shain.Shain.Birthday, DateFormatType.SlashSeparate),
                    document.FormatDate(OutputType.Csv, shain.Shain.Birthday, DateFormatType.JapaneseSaparate),
                    document.FormatDate(OutputType.Csv, shain.Shain.Birthday, DateFormatType.NoneSeparate));
            }
            return 0;
        }

        /// <summary>Puts the data file's company, masters, staff and report designs on the Pay server.</summary>
        public static void FillServer(HostData data)
        {
            // Both servers are reset, so rows from an earlier job in the same process never
            // remain.
            PayServer.Reset();
            PayZennenServer.Reset();
            PayServer.Table<BEKaisha>().Create(data.Kaisha);
            // The previous-year company is optional and goes only to the previous-year server.
            if (data.ZennenKaisha != null)
            {
                PayZennenServer.ZennenTable<BEKaisha>().Create(data.ZennenKaisha);
            }
            data.Sikyubi.ForEach(s => PayServer.Table<BESikyubi>().Create(s));
            data.Bumon.ForEach(b => PayServer.Table<BEBumon>().Create(b));
            data.Yakushoku.ForEach(y => PayServer.Table<BEYakushoku>().Create(y));
            data.KyuyoTaikei.ForEach(t => PayServer.Table<BEKyuyoTaikei>().Create(t));
            foreach (var shain in data.Shain)
            {
                // A staff member's first assignment by staff code sets its three ids, and later
                // duplicates are ignored. With no match, the ids stay as read. The data file's
                // objects are changed in place.
                var shozoku = data.ShainShozoku.FirstOrDefault(s => s.ShainCode == shain.Shain.Code);
                if (shozoku != null)
                {
                    shain.Shain.BumonId = shozoku.BumonId;
                    shain.Shain.YakushokuId = shozoku.YakushokuId;
                    shain.Shain.SikyubiId = shozoku.SikyubiId;
                }
                PayServer.Table<BEShainInformation>().Create(shain);
            }
            data.OutputDesigns.ForEach(d => PayServer.Table<BECommonOutputDesign>().Create(d.ToEntity()));
        }

        private static ClientProcessInfo NewClientInfo(string programId, string caption)
        {
            return new ClientProcessInfo
            {
                AppId = AppId,
                ProgramId = programId,
                CallerId = programId,
                Caption = caption,
                Collation = DatabaseCollationType.BI_JapaneseCiAs,
            };
        }

        private static void PrintLayout(HostContext host, string label, PageSetting page, OutputItemCollection items)
        {
            host.Output.WriteLine("{0}: header {1}pt; {2}", label, page.HeaderHeight,
                string.Join(", ", items.Select(i => string.Format("{0} top {1} {2}x{3}{4}", i.Name, i.Top, i.Width, i.Height, i.FontSize > 0 ? " " + i.FontSize + "pt" : string.Empty))));
        }

        private static IDisposable PrintMessages(HostContext host)
        {
            // "\r\n" is replaced before "\n". In the other order a stray "\r" would remain. Each
            // message then stays on one output line.
            EventHandler<ShownMessageEventArgs> handler = (s, e) => host.Output.WriteLine("[{0}] {1}: {2}", e.Kind, e.Caption, e.Text.Replace("\r\n", " / ").Replace("\n", " / "));
            MessageBoxRecord.Shown += handler;
            return new Disposer(() => MessageBoxRecord.Shown -= handler);
        }

        private sealed class Disposer : IDisposable
        {
            private readonly Action m_Action;

            public Disposer(Action action)
            {
                m_Action = action;
            }

            public void Dispose() => m_Action();
        }
    }

    /// <summary>The report screen's main form, as the Pay program hands it in.</summary>
    public class ReportMainForm : Form, IOutputMainForm, IAsyncMasterLoadMainForm
    {
        public ReportMainForm(ClientProcessInfo clientInfo)
        {
            ClientInfo = clientInfo;
            Text = clientInfo.Caption;
        }

        public ClientProcessInfo ClientInfo { get; }

        public void ChangeAsyncWaitState(bool isWaiting)
        {
            // The wait cursor stays on while masters load in the background.
            UseWaitCursor = isWaiting;
        }

        public void DoAfterStartupProcess()
        {
        }
    }

    /// <summary>The shortest report controller: the company, departments, posts and staff; one page per staff.</summary>
    public class StaffBarcodeReportController : PayOutputControllerBase
    {
        private readonly TextWriter m_Output;
        /// <summary>
        /// Every read and write locks this dictionary itself.
        /// </summary>
        private readonly Dictionary<string, int> m_Fetched = new Dictionary<string, int>();

        public StaffBarcodeReportController(ReportMainForm mainForm, TextWriter output)
            : base(mainForm, null)
        {
            m_Output = output;
        }

        public BEKaisha Kaisha => MasterInfo.Kaisha;
        public List<BEBumon> Departments => MasterInfo.BumonList;
        public List<BEShainInformation> Staff => ShainInfoList;

        /// <summary>マスターを読み直します（前回より後に更新された行だけを取得します）。</summary>
        public BusinessResult Reload()
        {
            lock (m_Fetched)
            {
                // After clearing, a master not retrieved by this load is absent from the counts,
                // not shown as 0.
                m_Fetched.Clear();
            }
            return LoadMasters(LoadMasterState.Standard);
        }

        /// <summary>直前の読込でマスターごとに取得した行数。</summary>
        public string FetchedCounts()
        {
            lock (m_Fetched)
            {
                return string.Join(", ", m_Fetched.OrderBy(p => p.Key).Select(p => p.Key + " " + p.Value));
            }
        }

        /// <summary>帳票をファイルに出力し、操作ログを書きます。</summary>
        public List<string> OutputTo(OutputMethodType method, string path)
        {
            var engine = new OutputEngine();
            engine.DocumentHeader.FilePath = path;
            var files = engine.Output(CreateDocument(), method);
            // The log is written after the files, with the destination the engine used. When
            // Output throws, no log is written.
            WriteOperationLog(CreateLogCondition(method, GetOutputDestination(method, engine)));
            return files;
        }

        /// <summary>プレビューを作り、利用者がプレビューの印刷ボタンを押したときのように印刷します。</summary>
        public List<string> PrintFromPreview()
        {
            var engine = new OutputEngine();
            engine.PrintSettings.PrinterName = PrintSettingsDialog.PrintCondition.PrinterName;
            var document = CreateDocument();
            // The log handler is attached to the preview's print event, so the log is written only
            // when the preview prints.
            document.PrintFromPreview += GetPrintFromPreview(CreateLogCondition(OutputMethodType.Preview, null));
            return engine.Preview(document).Print();
        }

        private StaffBarcodeDocument CreateDocument()
        {
            var manager = new PayOutputDesignManager();
            manager.Initialize(ClientInfo);
            // First() throws when the catalog holds no print design.
            var name = manager.GetCatalogDisplayNames(OutputDesignType.Print, OutputFormFlags.NotSpecified, OutputInfoFlags.NotSpecified).First();
            return new StaffBarcodeDocument(Kaisha.Koyomi)
            {
                DesignLayout = manager.GetOutputDesignLayout(OutputDesignType.Print, name, OutputFormFlags.NotSpecified, OutputInfoFlags.NotSpecified),
                DataSource = Staff.Select(s => new
                {
                    Code = s.Shain.Code,
                    Name = s.Shain.Name,
                    Bumon = s.Shain.Bumon?.Name,
                    Yakushoku = s.Shain.Yakushoku?.Name,
                    Birthday = s.Shain.Birthday,
                }).ToList(),
            };
        }

        private LogCondition CreateLogCondition(OutputMethodType method, string destination)
        {
            return new LogCondition
            {
                OutputMethodType = method,
                OutputDestination = destination,
                OutputChohyoName = "社員バーコード一覧表",
                TaishoKikanType = TaishoKikanType.Shikyubi,
            };
        }

        protected override LoadMasterFlags GetLoadMasterFlags(LoadMasterState state)
        {
            return LoadMasterFlags.Kaisha | LoadMasterFlags.Bumon | LoadMasterFlags.Yakushoku | LoadMasterFlags.Sikyubi | LoadMasterFlags.ShainInformation;
        }

        protected override LoadMasterFlags GetSyncCacheMasterFlags(LoadMasterState state)
        {
            // The cache is kept in sync for exactly the masters that are loaded.
            return GetLoadMasterFlags(state);
        }

        protected override void Bumon_Retrieve(object sender, CachedListEventArgs<BEBumon> e)
        {
            base.Bumon_Retrieve(sender, e);
            Count("Bumon", e.Items);
        }

        protected override void Yakushoku_Retrieve(object sender, CachedListEventArgs<BEYakushoku> e)
        {
            base.Yakushoku_Retrieve(sender, e);
            Count("Yakushoku", e.Items);
        }

        protected override void Sikyubi_Retrieve(object sender, CachedListEventArgs<BESikyubi> e)
        {
            base.Sikyubi_Retrieve(sender, e);
            Count("Sikyubi", e.Items);
        }

        private void Count<T>(string name, List<T> items)
        {
            lock (m_Fetched)
            {
                // A null list counts as 0. A later retrieve of the same master overwrites the
                // count.
                m_Fetched[name] = items?.Count ?? 0;
            }
        }
    }

    /// <summary>The shortest barcode document: the staff code is drawn as a Code39 barcode on each page.</summary>
    public class StaffBarcodeDocument : PayBarcodeOutputDocument
    {
        /// <summary>The document is given the company's calendar: the engine prints its dates in it.</summary>
        public StaffBarcodeDocument(KoyomiMode koyomi)
        {
            KoyomiMode = koyomi;
        }

        /// <summary>日付の出力値（CSV は書式化した文字列、印刷は日付）。</summary>
        public object FormatDate(OutputType outputType, IntDate date, DateFormatType dateFormatType)
        {
            return GetOutputDateValue(outputType, date, KoyomiMode, dateFormatType);
        }

        protected override void OnPrintItem(DocumentContext context)
        {
            if (context.Item.Name == "Barcode")
            {
                // The barcode is queued to be drawn, and the value is cleared so the code is not
                // also printed as text.
                BarcodeDrawCache.Add(new BarcodeContext(context, BarcodeType.Code39));
                context.Item.Value = null;
            }
            else if (context.Item.Value is IntDate date)
            {
                // Every date item is printed in the document's calendar with Japanese separators.
                // Other items keep their values.
                context.Item.Value = GetOutputDateValue(context.OutputType, date, KoyomiMode, DateFormatType.JapaneseSaparate);
            }
        }
    }
}
