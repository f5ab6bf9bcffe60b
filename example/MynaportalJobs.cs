using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.DenshiShinsei;
using TORMETO.Stubs.Myna;

namespace PayHost
{
    /// <summary>
    /// Jobs of the Mynaportal electronic application: the send form with the Mynaportal as destination (login by
    /// certificate or by gBizID), the inquiry of what was sent, the update of the user's certificate. Each run starts its
    /// own Mynaportal API stand-in (the config file's Myna section points at it), uses the e-Gov run's data, certificates
    /// (A: the user's, C: a renewed one) and attachment, and plays the person at the screen.
    /// The argument "trial" runs with the app option Trial (the demo proxy, no server).
    /// </summary>
    public static class MynaportalJobs
    {
        /// <summary>myna-send [gbiz|trial]: the send form for the procedures of the data file, logging in by certificate A (or by gBizID).</summary>
        public static int Send(HostContext host, string[] args)
        {
            // "trial" may appear anywhere in the arguments. Disposing the run stops the server and
            // disposes the inner run.
            using (var run = new MynaRun(host, args.Contains("trial")))
            {
                var script = run.SendScript(args.Contains("gbiz"));
                // The job's exit code follows the script's Failure, not result.Succeeded.
                var result = run.Inner.Send(script);
                run.Inner.Print(script);
                run.PrintSent(result);
                return script.Failure == null ? 0 : 2;
            }
        }

        /// <summary>myna-inquiry [trial]: sends, then lists the application sets, their procedures and messages, and fetches an official document.</summary>
        public static int Inquiry(HostContext host, string[] args)
        {
            using (var run = new MynaRun(host, args.Contains("trial")))
            {
                var script = run.SendScript(false);
                var downloadFolder = Path.Combine(run.Inner.WorkDirectory, "download");
                // Does nothing if the folder already exists.
                Directory.CreateDirectory(downloadFolder);
                var report = new StringBuilder();
                script.Run(() =>
                {
                    // Sends first, so there are applications to list below.
                    run.Inner.SendCore();
                    using (var controller = (MynaController)DenshiShinseiControllerFactory.Create(DenshiShinseiSendType.Myna, run.Inner.ClientInfo, host.Data.Kaisha))
                    {
                        controller.DenshiShinsei = host.Data.ShakaiHoken.ShakaiHokenDenshiShinsei;
                        // Added just before FindApplyList, the first controller call that can open
                        // this dialog, so the login there uses certificate A.
                        script.Then("EGovCertificateSelectDialog", form => run.SelectCertificate(form, run.Inner.CertA), "電子証明書の選択");
                        // Covers the seven days up to and including today.
                        var condition = new BEMynaApplyCondition { SendDateFrom = IntDate.Today.AddDays(-7), SendDateTo = IntDate.Today };
                        var applyList = controller.FindApplyList(null, condition).Target ?? new List<BEMynaApply>();
                        foreach (var apply in applyList)
                        {
                            report.AppendLine(string.Format("apply {0} {1:yyyy/MM/dd} {2} [{3}] messages={4}", apply.ReferenceNumber, apply.TransmitDatetime,
                                apply.Remarks, string.Join(",", apply.StatusList), apply.MessageCount));
                        }
                        // The remarks of the last application, or null when the list is empty.
                        condition.Remarks = applyList.Select(apply => apply.Remarks).LastOrDefault();
                        // The count prints as empty when Target is null.
                        report.AppendLine(string.Format("remarks {0}: {1}", condition.Remarks, controller.FindApplyList(null, condition).Target?.Count));
                        var first = applyList.FirstOrDefault();
                        // With no application, the report keeps only the lines above. The exit
                        // code still comes from the script.
                        if (first == null)
                        {
                            return;
                        }
                        var procedures = controller.FindProcedureList(null, first.ReferenceNumber).Target ?? new List<BEMynaProcedure>();
                        PrintProcedures(report, procedures);
                        // Needs at least one message among the procedures; First throws otherwise.
                        var message = procedures.SelectMany(procedure => procedure.MessageList).First();
                        var detail = controller.GetMessage(null, message.MessageId).Target;
                        report.AppendLine("message: " + detail.Content.Replace("\r\n", " / "));
                        // In trial no download dialog step is added, so the documents below report
                        // "(not saved)".
                        if (!run.Trial)
                        {
                            script.Then("ArchiveDownloadDialog", form =>
                            {
                                UiScript.SetPath(form, "PathSetFolder", downloadFolder);
                                UiScript.ClickOk(form);
                            });
                        }
                        // A TormetoException from the download goes into the report instead of
                        // ending the run.
                        try
                        {
                            foreach (var document in controller.DownloadOfficialDocuments(null, detail.DocumentId).Target ?? new List<BEMynaOfficialDocument>())
                            {
                                var path = Path.Combine(downloadFolder, document.FileName);
                                report.AppendLine(string.Format("公文書 {0}: {1}", document.FileName,
                                    File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8).Replace("\r\n", " / ") : "(not saved)"));
                            }
                        }
                        catch (TormetoException ex)
                        {
                            report.AppendLine("公文書 error: " + ex.Message);
                        }
                        // Listed again after the download, so the states before and after can be
                        // compared.
                        PrintProcedures(report, controller.FindProcedureList(null, first.ReferenceNumber).Target ?? new List<BEMynaProcedure>());
                    }
                });
                run.Inner.Print(script);
                host.Output.Write(report.ToString());
                return script.Failure == null ? 0 : 2;
            }
        }

        /// <summary>myna-cert: sends with certificate A, then updates the user's certificate from A to C; lists the applications logging in with C.</summary>
        public static int Certificate(HostContext host, string[] args)
        {
            // Always runs with the server, because Accounts reads the server's accounts.
            using (var run = new MynaRun(host, false))
            {
                var script = run.SendScript(false);
                var report = new StringBuilder();
                // Steps are queued in the order the dialogs appear: send form, certificate
                // toolbar, C as the new certificate, A as the old one, the check dialog, then the
                // send form again, which is closed.
                script.Then("DenshiShinseiSendForm", form =>
                    {
                        report.AppendLine("before: " + run.Accounts());
                        UiScript.Field<ToolStripItem>(form, "ToolItemCertificate").PerformClick();
                    })
                    .Then("EGovCertificateSelectDialog", form => run.SelectCertificate(form, run.Inner.CertC), "更新後の電子証明書")
                    .Then("EGovCertificateSelectDialog", form => run.SelectCertificate(form, run.Inner.CertA), "更新前の電子証明書")
                    .Then("CertificateChangeCheckDialog", form =>
                    {
                        // Reads the second column of the first row of both lists, so each list
                        // must have at least one row.
                        report.AppendLine(string.Format("check: {0} {1} / {2} {3}",
                            UiScript.Field<Control>(form, "GuideTarget").Text, UiScript.Field<ListView>(form, "CertificateDetailListViewTarget").Items[0].SubItems[1].Text,
                            UiScript.Field<Control>(form, "GuideLogin").Text, UiScript.Field<ListView>(form, "CertificateDetailListViewLogin").Items[0].SubItems[1].Text));
                        UiScript.ClickOk(form);
                    })
                    .Then("DenshiShinseiSendForm", form =>
                    {
                        report.AppendLine("after: " + run.Accounts());
                        form.Close();
                    });
                script.Run(() =>
                {
                    // The first send uses the send steps from SendScript.
                    run.Inner.SendCore();
                    // The second send opens the send form again for the certificate update steps
                    // queued above.
                    run.Inner.SendCore();
                    using (var controller = (MynaController)DenshiShinseiControllerFactory.Create(DenshiShinseiSendType.Myna, run.Inner.ClientInfo, host.Data.Kaisha))
                    {
                        controller.DenshiShinsei = host.Data.ShakaiHoken.ShakaiHokenDenshiShinsei;
                        // After the update the login uses certificate C, so the listing shows
                        // which certificate the server now accepts.
                        script.Then("EGovCertificateSelectDialog", form => run.SelectCertificate(form, run.Inner.CertC), "電子証明書の選択");
                        var applyList = controller.FindApplyList(null, new BEMynaApplyCondition()).Target ?? new List<BEMynaApply>();
                        report.AppendLine("with C: " + run.Accounts() + " applications=" + applyList.Count);
                    }
                });
                run.Inner.Print(script);
                host.Output.Write(report.ToString());
                return script.Failure == null ? 0 : 2;
            }
        }

        private static void PrintProcedures(StringBuilder report, List<BEMynaProcedure> procedures)
        {
            foreach (var procedure in procedures)
            {
                report.AppendLine(string.Format("procedure {0} | {1} | {2} | {3}", procedure.ProcedureName, procedure.SubmissionName, procedure.AgencyNumber, procedure.StatusName));
                foreach (var message in procedure.MessageList)
                {
                    report.AppendLine(string.Format("  message {0} new={1} {2}", message.Title, message.NewArrival, message.DocumentId));
                }
            }
        }

        /// <summary>One run of a Mynaportal job: the e-Gov run's data, certificates and host information, and the Mynaportal stand-in.</summary>
        public sealed class MynaRun : IDisposable
        {
            private readonly MynaApiServer m_Server;

            public MynaRun(HostContext host, bool trial)
            {
                Data = host.Data.Myna;
                host.Data.EGov.TodokeFlag = Data.TodokeFlag;
                host.Data.EGov.KoyoHokenDenshiShinsei.AnteishoId = Data.AnteishoId;
                Inner = new EGovJobs.EGovRun(host, trial) { SendType = DenshiShinseiSendType.Myna };
                // In trial there is no server, no config rewrite and no install. m_Server stays
                // null, which is what Trial reports.
                if (!trial)
                {
                    m_Server = MynaApiServer.Start();
                    m_Server.RegistProvider(Data.SoftwareId, Data.Password);
                    Data.GBizIdCorporateNumbers.ForEach(m_Server.RegistGBizId);
                    // The config file beside the host is rewritten so the Myna Url, SoftwareId and
                    // Password match this run's server. It is saved before any send.
                    var configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TORMETO.Pay.EGovApi.config");
                    var config = XDocument.Load(configPath);
                    var myna = config.Root.Element("Myna");
                    myna.SetElementValue("Url", m_Server.BaseUri.ToString());
                    myna.SetElementValue("SoftwareId", Data.SoftwareId);
                    myna.SetElementValue("Password", Data.Password);
                    config.Save(configPath);
                    InstallInputForm(host);
                }
            }

            /// <summary>
            /// Installs the unified input form's resource assembly (the stand-in built beside the host) where the Pay program's
            /// setup puts it and MynaXmlDocumentBase.Load reads it: CommonApplicationData/TORMETO/Shared (/usr/share under Mono).
            /// </summary>
            private static void InstallInputForm(HostContext host)
            {
                const string fileName = "TORMETO.MynaInputForm.dll";
                var source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TORMETO", "Shared");
                var target = Path.Combine(folder, fileName);
                try
                {
                    // Copies only when the target is missing or its bytes differ from the source.
                    if (!File.Exists(target) || !File.ReadAllBytes(target).SequenceEqual(File.ReadAllBytes(source)))
                    {
                        Directory.CreateDirectory(folder);
                        File.Copy(source, target, true);
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    host.Output.WriteLine("{0} not installed in {1}: {2}", fileName, folder, ex.Message);
                }
            }

            /// <summary>The e-Gov run whose data, certificates, process information and send form the Mynaportal jobs use.</summary>
            public EGovJobs.EGovRun Inner { get; }
            public MynaHostData Data { get; }
            /// <summary>Whether the run plays the trial version (the demo proxy, no server).</summary>
            public bool Trial => m_Server == null;

            /// <summary>The stand-in's users by certificate: account id = certificate name (A / C).</summary>
            public string Accounts()
            {
                // If A and C had the same thumbprint, the later entry would win and both would
                // show as C.
                var names = new Dictionary<string, string>
                {
                    [Thumbprint(Inner.CertA)] = "A",
                    [Thumbprint(Inner.CertC)] = "C",
                };
                // Thumbprints of unknown accounts print as they are. Needs the server, so never
                // call this in trial.
                return "[" + string.Join(",", m_Server.GetAccounts().Select(a => a.Key + "=" + (names.TryGetValue(a.Value, out var n) ? n : a.Value))) + "]";
            }

            private string Thumbprint(string path)
            {
                // Loads the certificate file with the run's password on every call.
                return new System.Security.Cryptography.X509Certificates.X509Certificate2(path, Inner.Data.CertificatePassword).Thumbprint;
            }

            /// <summary>The steps of a send: add the attachment to the first tab, execute, answer the login question, select certificate A.</summary>
            public UiScript SendScript(bool gBizId)
            {
                // Questions that mention gBizID are answered with the gbiz choice; every other
                // question is answered true.
                var script = new UiScript(text => text.Contains("gBizID") ? gBizId : true);
                var attachFile = Path.Combine(Inner.WorkDirectory, Inner.Data.Attach.FileName);
                // The attachment is rewritten on every call, before the dialog step below reads
                // it.
                File.WriteAllBytes(attachFile, Encoding.ASCII.GetBytes("%PDF-1.4\n% attachment\n%%EOF\n"));
                script
                    .Then("DenshiShinseiSendForm", form =>
                    {
                        var tabs = UiScript.Field<TabControl>(form, "TabControl");
                        Inner.Host.Output.WriteLine("form: {0} | {1} | tabs: {2} | 検証環境接続中={3}", form.Text, UiScript.Field<Control>(form, "HeaderLabel").Text,
                            string.Join(", ", tabs.TabPages.Cast<TabPage>().Select(p => p.Text)), UiScript.Field<Control>(form, "LabelTestMode").Visible);
                        // Single throws unless the first tab holds exactly one tab item.
                        var tabItem = tabs.TabPages[0].Controls.OfType<DenshiShinseiSendTabItem>().Single();
                        UiScript.Field<Button>(tabItem, "ButtonAddDocument").PerformClick();
                    })
                    .Then("AttachDocumentAddDialog", form =>
                    {
                        UiScript.SetText(form, "TextName", Inner.Data.Attach.DocumentName);
                        UiScript.SetPath(form, "PathSetFile", attachFile);
                        UiScript.ClickOk(form);
                    })
                    .Then("DenshiShinseiSendForm", form => UiScript.Field<ToolStripItem>(form, "ToolItemExecute").PerformClick());
                // A gBizID login needs no certificate dialog step.
                if (!gBizId)
                {
                    script.Then("EGovCertificateSelectDialog", form => SelectCertificate(form, Inner.CertA), "電子証明書の選択");
                }
                return script;
            }

            /// <summary>Fills a certificate dialog with a certificate and its password (in the demo the inputs are disabled) and clicks OK.</summary>
            public void SelectCertificate(Form form, string path)
            {
                // In trial only OK is clicked.
                if (!Trial)
                {
                    UiScript.SetPath(form, "PathSetFile", path);
                    UiScript.SetText(form, "TextPassword", Inner.Data.CertificatePassword);
                }
                UiScript.ClickOk(form);
            }

            /// <summary>Prints the send result, the FD history on the Pay server and what the stand-in received.</summary>
            public void PrintSent(DenshiShinseiResult result)
            {
                var output = Inner.Host.Output;
                // A null result skips the result line but still lists the FD history.
                if (result != null)
                {
                    output.WriteLine("result: succeeded={0} FdNumCount={1}", result.Succeeded, result.FdNumCount);
                }
                // Only the history rows of this run's logged-on user are listed.
                foreach (var rireki in PayServer.Table<BEShahoFdRireki>().Find(r => r.UserId == Inner.ClientInfo.CallReceiver.LogOnUserId))
                {
                    output.WriteLine("FD履歴 #{0} {1} FD{2} {3}件 {4} {5}", rireki.Id, rireki.TodokeKubun, rireki.FdNum, rireki.DataKensu, rireki.Teishutsusaki, rireki.KaishaName);
                }
                // Everything below reads the server, which trial lacks.
                if (Trial)
                {
                    return;
                }
                output.WriteLine("accounts: " + Accounts());
                foreach (var set in m_Server.GetApplicationSets())
                {
                    output.WriteLine("received {0} {1} login={2} remarks={3} procedures=[{4}]", set.ReferenceNumber, set.Format, set.Login, set.Remarks, string.Join(", ", set.Procedures));
                    set.Values.ForEach(value => output.WriteLine("  form: " + value));
                    set.Records.ForEach(record => output.WriteLine("  staff: " + record));
                    foreach (var file in set.Files)
                    {
                        // Counts "<Signature " in kousei files other than kousei.xml. Split gives
                        // one more piece than there are matches, so 3 pieces means 2 signatures.
                        var signatures = file.Key.Contains("/kousei") && !file.Key.EndsWith("/kousei.xml")
                            ? ", " + (Encoding.UTF8.GetString(file.Value).Split(new[] { "<Signature " }, StringSplitOptions.None).Length - 1) + " signatures"
                            : string.Empty;
                        output.WriteLine("  {0} ({1} bytes{2})", file.Key, file.Value.Length, signatures);
                    }
                }
            }

            public void Dispose()
            {
                // The server is null in trial. It is disposed before the inner run.
                m_Server?.Dispose();
                Inner.Dispose();
            }
        }
    }
}
