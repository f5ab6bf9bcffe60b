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
using TORMETO.Pay.ClTools;
using TORMETO.Pay.ClTools.DenshiShinsei;
using TORMETO.Stubs.EGov;

namespace PayHost
{
    /// <summary>
    /// Jobs of the e-Gov electronic application: the user id, the send form, the inquiry of what was sent, the
    /// certificate change. Each run starts its own e-Gov API stand-in (the config file's Url points at it), makes its own
    /// self-signed certificates (A: the user's, B: a second signer, C: a renewed one) and plays the person at the screen.
    /// The argument "trial" runs with the app option Trial (the demo proxy, no server).
    /// </summary>
    public static class EGovJobs
    {
        /// <summary>egov-userid: registers the user id with certificate A; ids the dialog refuses first.</summary>
        public static int UserId(HostContext host, string[] args)
        {
            using (var run = new EGovRun(host, false))
            {
                var script = new UiScript(text => true)
                    .Then("UserIdRegisterDialog", form =>
                    {
                        // The first two ids are ones the dialog refuses, so OK leaves it open. The
                        // third, the data file's id, registers.
                        foreach (var userId in new[] { "abc1234", "aaaaaaaa", run.Data.UserId })
                        {
                            UiScript.SetText(form, "TextUserId", userId);
                            UiScript.SetPath(form, "PathSetFile", run.CertA);
                            UiScript.SetText(form, "TextPassword", run.Data.CertificatePassword);
                            UiScript.ClickOk(form);
                        }
                    })
                    .Then("DenshiShinseiSendForm", form =>
                    {
                        host.Output.WriteLine("header: " + UiScript.Field<Control>(form, "HeaderLabel").Text);
                        form.Close();
                    });
                var result = run.Send(script);
                run.Print(script);
                host.Output.WriteLine("registered: {0} {1}", run.Data.UserId, run.Certificates(run.Data.UserId));
                // The exit code is 2 when any step failed.
                return script.Failure == null ? 0 : 2;
            }
        }

        /// <summary>egov-send [trial]: the send form for the procedures of the data file, with an attachment and a second signature.</summary>
        public static int Send(HostContext host, string[] args)
        {
            using (var run = new EGovRun(host, args.Contains("trial")))
            {
                var script = run.SendScript();
                var result = run.Send(script);
                run.Print(script);
                run.PrintSent(result);
                return script.Failure == null ? 0 : 2;
            }
        }

        /// <summary>egov-inquiry [trial]: sends, then lists what was sent, its status, its official documents and comments.</summary>
        public static int Inquiry(HostContext host, string[] args)
        {
            using (var run = new EGovRun(host, args.Contains("trial")))
            {
                var script = run.SendScript();
                var downloadFolder = Path.Combine(run.WorkDirectory, "download");
                Directory.CreateDirectory(downloadFolder);
                // This step is queued after the send steps, so it meets the authentication dialog
                // that comes after the send.
                script.Then("UserAuthenticateDialog", form =>
                {
                    UiScript.SetPath(form, "PathSetFile", run.CertA);
                    UiScript.SetText(form, "TextPassword", run.Data.CertificatePassword);
                    UiScript.ClickOk(form);
                });
                var report = new StringBuilder();
                script.Run(() =>
                {
                    // The send runs first so there is something to inquire about.
                    run.SendCore();
                    using (var controller = (EGovController)DenshiShinseiControllerFactory.Create(DenshiShinseiSendType.EGov, run.ClientInfo, run.Host.Data.Kaisha))
                    {
                        // Sent items from seven days before today through today are listed.
                        var condition = new BEEGovSendItemCondition { SendItemType = SendItemType.None, SendDateFrom = IntDate.Today.AddDays(-7), SendDateTo = IntDate.Today };
                        var sent = controller.FindSendItemList(null, condition);
                        // A null Target lists nothing, and the run goes on.
                        foreach (var item in sent.Target ?? new List<BEEGovSendItem>())
                        {
                            report.AppendLine(string.Format("sent {0} {1:yyyy/MM/dd} {2} 公文書{3}/{4} コメント{5}/{6}", item.SendNumber, item.SendDate,
                                item.ProcShortName, item.DocCountNotDownload, item.DocCount, item.CommentCountNotRead, item.CommentCount));
                        }
                        var first = sent.Target?.FirstOrDefault();
                        // With nothing sent, the report holds only the list, with no status,
                        // document or comment lines.
                        if (first == null)
                        {
                            return;
                        }
                        var applied = controller.FindApplyItemList(null, first.SendNumber, SendItemType.None);
                        foreach (var apply in applied.Target ?? new List<BEEGovApplyItem>())
                        {
                            report.AppendLine(string.Format("status {0} {1} {2}", apply.ArriveID, apply.ProcName, apply.Status));
                        }
                        // Only applications with official documents are downloaded. A
                        // download-folder step is queued before each download shows its dialog.
                        foreach (var apply in (applied.Target ?? new List<BEEGovApplyItem>()).Where(a => a.DocCount > 0))
                        {
                            script.Then("ArchiveDownloadDialog", form =>
                            {
                                UiScript.SetPath(form, "PathSetFolder", downloadFolder);
                                UiScript.ClickOk(form);
                            });
                            var documents = controller.DownloadOfficialDocuments(null, apply);
                            foreach (var document in documents.Target2)
                            {
                                // The file is looked for under the document's folder name, and a
                                // missing file prints "(not saved)".
                                var path = Path.Combine(downloadFolder, document.Target.FolderName, document.Target.FileName);
                                report.AppendLine(string.Format("公文書 {0} {1} downloaded={2} {3}", document.ArriveID, document.DocTitle, document.IsDownloaded,
                                    File.Exists(path) ? Path.GetFileName(path) + " " + ZipText(path) : "(not saved)"));
                            }
                            foreach (var comment in controller.GetComments(null, apply))
                            {
                                report.AppendLine(string.Format("コメント {0} {1}: {2}", comment.ArriveID, comment.DocTitle, CommentText(comment.Target?.FileData)));
                            }
                        }
                        // The list is read again to show the counts after the downloads and
                        // comments.
                        foreach (var item in controller.FindSendItemList(null, condition).Target.Where(i => i.SendNumber == first.SendNumber))
                        {
                            report.AppendLine(string.Format("after {0} 公文書{1}/{2} コメント{3}/{4}", item.SendNumber, item.DocCountNotDownload, item.DocCount, item.CommentCountNotRead, item.CommentCount));
                        }
                    }
                });
                run.Print(script);
                // the person reads the error reports the form saved, before the run's work folder goes
                foreach (var file in Directory.GetFiles(run.WorkDirectory, "*.htm", SearchOption.AllDirectories))
                {
                    // Tags are replaced by spaces so the report prints as plain text.
                    report.AppendLine("error report: " + System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(file), "<[^>]+>", " ").Trim());
                }
                host.Output.Write(report.ToString());
                return script.Failure == null ? 0 : 2;
            }
        }

        /// <summary>egov-cert: appends certificate B, updates A to C, deletes B; prints the user's certificates after each.</summary>
        public static int Certificate(HostContext host, string[] args)
        {
            using (var run = new EGovRun(host, false))
            {
                var script = new UiScript(text => true).Then("UserIdRegisterDialog", run.Register);
                // Each work is (radio, target certificate, log-in certificate). B is added with A
                // as the log-in, A is updated to C with A as the log-in, and B is then deleted
                // with C as the log-in, since A is no longer held after the update.
                var works = new[]
                {
                    ("RadioAdd", run.CertB, run.CertA),
                    ("RadioUpdate", run.CertC, run.CertA),
                    ("RadioDelete", run.CertB, run.CertC),
                };
                foreach (var work in works)
                {
                    // Each work queues three steps in order. Each lambda sees its own work,
                    // because a foreach variable is new on every iteration.
                    script.Then("DenshiShinseiSendForm", form =>
                    {
                        host.Output.WriteLine("before {0}: {1}", work.Item1, run.Certificates(run.Data.UserId));
                        UiScript.Field<ToolStripItem>(form, "ToolItemCertificate").PerformClick();
                    })
                    .Then("EGovCertificateChangeDialog", form =>
                    {
                        UiScript.Field<RadioButton>(form, work.Item1).Checked = true;
                        UiScript.SetPath(form, "PathSetTargetFile", work.Item2);
                        UiScript.SetText(form, "TextTargetPassword", run.Data.CertificatePassword);
                        UiScript.SetPath(form, "PathSetLoginFile", work.Item3);
                        UiScript.SetText(form, "TextLoginPassword", run.Data.CertificatePassword);
                        UiScript.ClickOk(form);
                    })
                    .Then("CertificateChangeCheckDialog", form =>
                    {
                        // The second column of each list view's first row is printed, joined.
                        host.Output.WriteLine("check: {0}", string.Join(" / ", form.Controls.OfType<ListView>().Select(v => v.Items[0].SubItems[1].Text)));
                        UiScript.ClickOk(form);
                    });
                }
                script.Then("DenshiShinseiSendForm", form =>
                {
                    host.Output.WriteLine("after: {0}", run.Certificates(run.Data.UserId));
                    form.Close();
                });
                run.Send(script);
                run.Print(script);
                return script.Failure == null ? 0 : 2;
            }
        }

        private static string ZipText(string path)
        {
            using (var zip = System.IO.Compression.ZipFile.OpenRead(path))
            using (var reader = new StreamReader(zip.Entries[0].Open(), Encoding.UTF8))
            {
                // Only the first entry is read, and its line breaks become spaces so it prints on
                // one line.
                return "[" + zip.Entries[0].FullName + "] " + reader.ReadToEnd().Replace("\r", string.Empty).Replace("\n", " ").Trim();
            }
        }

        private static string CommentText(byte[] data)
        {
            if (data == null)
            {
                return "(none)";
            }
            // Data starting with "PK", the zip signature, is printed as a size. Any other data is
            // decoded as UTF-8 text.
            return data.Length > 1 && data[0] == 'P' && data[1] == 'K' ? "(zip " + data.Length + " bytes)" : Encoding.UTF8.GetString(data);
        }

        /// <summary>One run of an e-Gov job: the stand-in server, the certificates, the host's process information and data.</summary>
        public sealed class EGovRun : IDisposable
        {
            private readonly EGovApiServer m_Server;
            private readonly Dictionary<string, string> m_CertNames = new Dictionary<string, string>();

            public EGovRun(HostContext host, bool trial)
            {
                Host = host;
                Data = host.Data.EGov;
                // A new GUID per run keeps runs from sharing a work folder.
                WorkDirectory = Path.Combine(Path.GetTempPath(), "payhost-egov-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(WorkDirectory);
                // ApplicationDataRoot is set to the work folder, which Dispose deletes with
                // everything in it.
                Tool.ApplicationDataRoot = WorkDirectory;
                CertA = MakeCertificate("A", "TORMETO 利用者");
                CertB = MakeCertificate("B", "TORMETO 社労士");
                CertC = MakeCertificate("C", "TORMETO 利用者 更新");
                // In trial no server is started and the config file is left unchanged. m_Server
                // stays null, so Certificates prints "(demo)" and PrintSent stops after the FD
                // history.
                if (!trial)
                {
                    m_Server = EGovApiServer.Start();
                    var configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TORMETO.Pay.EGovApi.config");
                    var config = XDocument.Load(configPath);
                    // The config file beside the program is saved with this run's server address,
                    // and it keeps that address after the run.
                    config.Root.Element("Url").Value = m_Server.BaseUri.ToString();
                    config.Save(configPath);
                }
                ClientInfo = new ClientProcessInfo
                {
                    ClientGuid = Guid.NewGuid(),
                    ProgramId = "P810",
                    CallerId = "P800",
                    Caption = "電子申請",
                    CallReceiver = new CallReceiver { LogOnUserId = "host-" + Guid.NewGuid().ToString("N").Substring(0, 8) },
                };
                if (trial)
                {
                    ClientInfo.AddAppOption("Trial");
                }
            }

            public HostContext Host { get; }
            public EGovHostData Data { get; }
            public string WorkDirectory { get; }
            public string CertA { get; }
            public string CertB { get; }
            public string CertC { get; }
            public ClientProcessInfo ClientInfo { get; }
            /// <summary>The send form's destination (the Mynaportal jobs send the same data to the Mynaportal).</summary>
            public DenshiShinseiSendType SendType { get; set; } = DenshiShinseiSendType.EGov;
            private DenshiShinseiResult m_Result;

            private string MakeCertificate(string name, string subject)
            {
                var path = EGovCertificates.MakePfx(WorkDirectory, name, subject, Data.CertificatePassword);
                // The thumbprint maps back to A, B or C when Certificates prints the server's
                // list.
                m_CertNames[new System.Security.Cryptography.X509Certificates.X509Certificate2(path, Data.CertificatePassword).Thumbprint] = name;
                return path;
            }

            /// <summary>The certificates the stand-in holds for the user, by their names A / B / C.</summary>
            public string Certificates(string userId)
            {
                // A thumbprint not made in this run prints as itself.
                return m_Server == null ? "(demo)" : "[" + string.Join(",", m_Server.GetCertificateThumbprints(userId).Select(t => m_CertNames.TryGetValue(t, out var n) ? n : t)) + "]";
            }

            /// <summary>The user id dialog step: registers the data file's user id with certificate A.</summary>
            public void Register(Form form)
            {
                UiScript.SetText(form, "TextUserId", Data.UserId);
                UiScript.SetPath(form, "PathSetFile", CertA);
                UiScript.SetText(form, "TextPassword", Data.CertificatePassword);
                UiScript.ClickOk(form);
            }

            /// <summary>The steps of a send: register, add an attachment (a refused file type first), execute, log in with A, sign with B.</summary>
            public UiScript SendScript()
            {
                // Only the first add-signature question is answered yes, so exactly one extra
                // signature, certificate B's, is added. Later questions are declined.
                bool signatureAdded = false;
                var script = new UiScript(text =>
                {
                    if (text.Contains("署名を追加しますか"))
                    {
                        var answer = !signatureAdded;
                        signatureAdded = true;
                        return answer;
                    }
                    return true;
                });
                if (!ClientInfo.ContainsAppOption("Trial"))
                {
                    script.Then("UserIdRegisterDialog", Register);
                }
                // This file has the attachment's name with a .txt extension, the file type the
                // dialog refuses first.
                var wrongFile = Path.Combine(WorkDirectory, Path.ChangeExtension(Data.Attach.FileName, ".txt"));
                var attachFile = Path.Combine(WorkDirectory, Data.Attach.FileName);
                File.WriteAllText(wrongFile, "添付書類");
                File.WriteAllBytes(attachFile, Encoding.ASCII.GetBytes("%PDF-1.4\n% 添付書類\n%%EOF\n"));
                return script
                    .Then("DenshiShinseiSendForm", form =>
                    {
                        // When PAYHOST_SHOT is set, a picture of the send form is saved to that
                        // path.
                        var shot = Environment.GetEnvironmentVariable("PAYHOST_SHOT");
                        if (!string.IsNullOrEmpty(shot))
                        {
                            UiScript.Screenshot(form, shot);
                        }
                        var tabs = UiScript.Field<TabControl>(form, "TabControl");
                        Host.Output.WriteLine("form: {0} | {1} | tabs: {2}", form.Text, UiScript.Field<Control>(form, "HeaderLabel").Text,
                            string.Join(", ", tabs.TabPages.Cast<TabPage>().Select(p => p.Text)));
                        // The attachment is added on the first procedure's tab only.
                        var tabItem = tabs.TabPages[0].Controls.OfType<DenshiShinseiSendTabItem>().Single();
                        UiScript.Field<Button>(tabItem, "ButtonAddDocument").PerformClick();
                    })
                    .Then("AttachDocumentAddDialog", form =>
                    {
                        UiScript.SetText(form, "TextName", Data.Attach.DocumentName);
                        // The refused file is tried first, then the right file on the same dialog.
                        UiScript.SetPath(form, "PathSetFile", wrongFile);
                        UiScript.ClickOk(form);
                        UiScript.SetPath(form, "PathSetFile", attachFile);
                        UiScript.ClickOk(form);
                    })
                    .Then("DenshiShinseiSendForm", form => UiScript.Field<ToolStripItem>(form, "ToolItemExecute").PerformClick())
                    .Then("EGovCertificateSelectDialog", form => SelectCertificate(form, CertA), "電子証明書の選択")
                    .Then("EGovCertificateSelectDialog", form => SelectCertificate(form, CertB), "署名の追加");
            }

            private void SelectCertificate(Form form, string path)
            {
                // In trial no file or password is entered; OK is pressed alone.
                if (!ClientInfo.ContainsAppOption("Trial"))
                {
                    UiScript.SetPath(form, "PathSetFile", path);
                    UiScript.SetText(form, "TextPassword", Data.CertificatePassword);
                }
                UiScript.ClickOk(form);
            }

            /// <summary>Runs the script with the send form shown the way the Pay program starts it.</summary>
            public DenshiShinseiResult Send(UiScript script)
            {
                // SendCore sets m_Result inside the run, and it stays null if the send never
                // returned.
                script.Run(SendCore);
                return m_Result;
            }

            /// <summary>Shows the send form through the e-Gov controller (on the script's UI thread).</summary>
            public void SendCore()
            {
                var data = Host.Data;
                // The e-Gov data's settings overwrite the host data's, so the info built below
                // uses them.
                data.ShakaiHoken.ShakaiHokenDenshiShinsei = Data.ShakaiHokenDenshiShinsei;
                data.KoyoHoken.KoyoHokenDenshiShinsei = Data.KoyoHokenDenshiShinsei;
                var info = new DenshiShinseiInfo
                {
                    Kaisha = data.Kaisha,
                    ShakaiHoken = data.ShakaiHoken,
                    KoyoHoken = data.KoyoHoken,
                };
                var setting = data.DenshiShinsei;
                var todokeFlag = Data.TodokeFlag;
                // 手続きごとに FD通番を振ります（設定の FdNum から順に）
                var fdNum = setting.FdNum;
                // Each procedure takes the next FD number in this order; with FdNum 5 and all four
                // flags they get 5, 6, 7 and 8. fdNum++ passes the value from before the
                // increment.
                if (todokeFlag.HasFlag(TodokeFlag.ShahoShutoku))
                {
                    var shutoku = data.GetShikakuShutokuShainList();
                    var condition = new DenshiShinseiShikakuShutokuCondition { ShikakuShutokuShainList = shutoku };
                    Fill(condition, shutoku.Select(item => (item.Shain, item.ShainShaho)), fdNum++);
                    info.SetData(DenshiShinseiData.CreateShahoShutoku(condition, setting.CreateDate));
                }
                if (todokeFlag.HasFlag(TodokeFlag.ShahoSoshitsu))
                {
                    var soshitsu = data.GetShikakuSoshitsuShainList(setting.ShikakuSoshitsu);
                    var condition = new DenshiShinseiShikakuSoshitsuCondition { ShikakuSoshitsuShain = soshitsu };
                    Fill(condition, soshitsu.Select(item => (item.Shain, item.ShainShaho)), fdNum++);
                    info.SetData(DenshiShinseiData.CreateShahoSoshitsu(condition, setting.CreateDate));
                }
                if (todokeFlag.HasFlag(TodokeFlag.KoyoShutoku))
                {
                    info.SetData(DenshiShinseiData.CreateKoyoShutoku(fdNum++, setting.CreateDate, data.ShakaiHoken, data.KoyoHoken,
                        data.GetShikakuShutokuShainList(), setting.MyNumbers, setting.RenkishikiKoumokuVersion, setting.CheckDataMode));
                }
                if (todokeFlag.HasFlag(TodokeFlag.KoyoSoshitsu))
                {
                    info.SetData(DenshiShinseiData.CreateKoyoSoshitsu(fdNum++, setting.CreateDate, data.ShakaiHoken, data.KoyoHoken,
                        data.GetShikakuSoshitsuShainList(setting.ShikakuSoshitsu), setting.MyNumbers, setting.RenkishikiKoumokuVersion, setting.CheckDataMode));
                }
                // Procedures are printed in the enum's order, with None left out.
                foreach (var sendItemType in Enum.GetValues(typeof(TodokeFlag)).Cast<TodokeFlag>().Where(f => f != TodokeFlag.None && todokeFlag.HasFlag(f)).Select(DenshiShinseiSendTool.ConvertToSendItemType))
                {
                    var built = info.GetData(sendItemType);
                    Host.Output.WriteLine("data: {0} FD{1} {2}件{3}", Tool.GetEnumFieldText(sendItemType), built.SerialNumber, built.DataCount,
                        built.ErrorList.Count > 0 ? " (" + string.Join(" ", built.ErrorList).Trim() + ")" : string.Empty);
                }
                var sendCondition = new DenshiShinseiSendCondition { TodokeFlag = todokeFlag, TeishutsuModes = Data.TeishutsuModes, FdLayoutVersion = Data.FdLayoutVersion };
                using (var controller = DenshiShinseiControllerFactory.Create(SendType, ClientInfo, Host.Data.Kaisha))
                {
                    // An empty DataAreas list is passed as null.
                    m_Result = controller.Send(null, sendCondition, info, Data.DataAreas.Count > 0 ? Data.DataAreas : null);
                }
            }

            /// <summary>The Pay program's part of a social-insurance condition (as shaho-csv fills it).</summary>
            private void Fill(DenshiShinseiConditionBase condition, IEnumerable<(TORMETO.Pay.BusinessEntity.Shain.BEShain Shain, TORMETO.Pay.BusinessEntity.Shain.BEShainShaho Shaho)> shainList, short fdNum)
            {
                var setting = Host.Data.DenshiShinsei;
                condition.FdNum = fdNum;
                condition.TeishutuMode = Data.TeishutsuModes;
                condition.Kaisha = Host.Data.Kaisha;
                condition.ShakaiHoken = Host.Data.ShakaiHoken;
                condition.MyNumberDict = setting.MyNumbers;
                condition.ShahoFdKoyuKoumokuList = setting.KoyuKoumoku;
                condition.DenshiShinseiCheckDataMode = setting.CheckDataMode;
                // A staff goes into the list by Id when IsShahoAge70 holds for the two acquisition
                // dates and the birthday.
                condition.Age70HiyoShaShainIdList = shainList
                    .Where(item => TORMETO.Pay.ClTools.PayShainTool.IsShahoAge70(item.Shaho.KenkoHokenShutokubi, item.Shaho.KoseiNenkinShutokubi, item.Shain.Birthday))
                    .Select(item => item.Shain.Id).ToList();
            }

            /// <summary>Prints the messages shown and the script's failure.</summary>
            public void Print(UiScript script)
            {
                foreach (var line in script.Log)
                {
                    Host.Output.WriteLine(line);
                }
                if (script.Failure != null)
                {
                    Host.Output.WriteLine("FAILED: " + script.Failure);
                }
            }

            /// <summary>Prints the send result, the FD history on the Pay server and what the stand-in received.</summary>
            public void PrintSent(DenshiShinseiResult result)
            {
                // Without a result nothing is printed, the FD history included.
                if (result == null)
                {
                    return;
                }
                Host.Output.WriteLine("result: succeeded={0} FdNumCount={1}", result.Succeeded, result.FdNumCount);
                foreach (var rireki in PayServer.Table<BEShahoFdRireki>().Find(r => r.UserId == ClientInfo.CallReceiver.LogOnUserId))
                {
                    Host.Output.WriteLine("FD履歴 #{0} {1} FD{2} {3}件 {4} {5} {6}", rireki.Id, rireki.TodokeKubun, rireki.FdNum, rireki.DataKensu,
                        rireki.Teishutsusaki, rireki.KaishaName, rireki.KaishaJyoho1);
                }
                if (m_Server == null)
                {
                    return;
                }
                // The latest send number the server holds is used. An empty list gives null.
                foreach (var file in m_Server.GetPackageFiles(m_Server.GetSendNumbers().LastOrDefault()))
                {
                    Host.Output.WriteLine("received {0} ({1} bytes{2})", file.Key, file.Value.Length, Signatures(file.Key, file.Value));
                    if (file.Key.EndsWith("/kousei.xml"))
                    {
                        // A leading byte order mark is trimmed before parsing.
                        var kousei = XDocument.Parse(Encoding.UTF8.GetString(file.Value).TrimStart('\uFEFF')).Root.Element("構成情報");
                        Host.Output.WriteLine("  手続ID={0} 提出先={1} 添付=[{2}]", (string)kousei.Element("管理情報").Element("手続番号").Element("手続ID"),
                            (string)kousei.Element("提出先情報").Element("提出先名称"),
                            string.Join(",", kousei.Elements("添付書類属性情報").Select(e => (string)e.Element("添付書類ファイル名称"))));
                    }
                }
            }

            private static string Signatures(string name, byte[] data)
            {
                // Only files under kousei other than kousei.xml get a signature count; all others
                // get no suffix.
                if (!name.Contains("/kousei") || name.EndsWith("/kousei.xml"))
                {
                    return string.Empty;
                }
                // n occurrences of "<Signature " split the text into n + 1 parts. Two signatures
                // give 3 parts, so the count is 2.
                var count = Encoding.UTF8.GetString(data).Split(new[] { "<Signature " }, StringSplitOptions.None).Length - 1;
                return ", " + count + " signatures";
            }

            public void Dispose()
            {
                // In trial m_Server is null and nothing is stopped.
                m_Server?.Dispose();
                // 作業フォルダー（証明書の秘密鍵、zip）は実行の終わりに消します
                Directory.Delete(WorkDirectory, true);
            }
        }
    }
}
