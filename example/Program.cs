using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PayHost
{
    /// <summary>
    /// Plays the Pay program: reads the data file into the stand-ins and starts one job of TORMETO.Pay.ClTools by a verb.
    /// </summary>
    public static class Program
    {
        /// <summary>A job: the host's context and the verb's own arguments; returns the exit code.</summary>
        public delegate int Job(HostContext host, string[] args);

        /// <summary>
        /// Keys are the first argument, matched exactly and case-sensitively. The usage text prints
        /// each entry's Usage while enumerating Values, so a new verb needs its arguments spelled
        /// out here.
        /// </summary>
        private static readonly Dictionary<string, (string Usage, Job Job)> s_Verbs = new Dictionary<string, (string, Job)>
        {
            ["kikan"] = ("kikan [data] <K|S>-<Z|T><round>...   period string of the rounds (K-T1 = 当年 給与1回目)", ToolJobs.Kikan),
            ["sikyukai"] = ("sikyukai [data]                     one label per payment round", ToolJobs.Sikyukai),
            ["image"] = ("image <file> [saas]                 shrink an image to JPEG <file>.resized.jpg", ToolJobs.Image),
            ["shain-age"] = ("shain-age [data] <yyyymmdd>          age and 70-over check of each staff", ToolJobs.ShainAge),
            ["crypt"] = ("crypt <text> <password> [decrypt-password]   encrypt the text to a file, decrypt it back", TzCryptJobs.Crypt),
            ["permission"] = ("permission [data] [command...]       permission rules of a screen checked per command", ScreenToolJobs.Permission),
            ["oplog"] = ("oplog [data]                        operation logs of the outputs, as the Pay server holds them", ScreenToolJobs.OperationLog),
            ["egov-userid"] = ("egov-userid [data]                  register the e-Gov user id with a certificate (refused ids first)", EGovJobs.UserId),
            ["egov-send"] = ("egov-send [data] [trial]            send the procedures through the e-Gov send form (attachment, 2 signatures)", EGovJobs.Send),
            ["egov-inquiry"] = ("egov-inquiry [data] [trial]         send, then list status, official documents and comments", EGovJobs.Inquiry),
            ["egov-cert"] = ("egov-cert [data]                    append, update and delete e-Gov certificates", EGovJobs.Certificate),
            ["myna-send"] = ("myna-send [data] [gbiz|trial]       send the procedures through the send form to the Mynaportal (certificate or gBizID login)", MynaportalJobs.Send),
            ["myna-inquiry"] = ("myna-inquiry [data] [trial]         send, then list applications, procedures, messages; fetch an official document", MynaportalJobs.Inquiry),
            ["myna-cert"] = ("myna-cert [data]                    update the Mynaportal user's certificate (A to C)", MynaportalJobs.Certificate),
            ["copy-result"] = ("copy-result [data]                  result of a payment-date master copy, then again once unlocked", ScreenToolJobs.CopyResult),
            ["shaho-check"] = ("shaho-check [data] [round] [kick] [sakanobori] [form]   social-insurance check before input, P340, next grade reflected", ScreenToolJobs.ShahoCheck),
            ["shaho-csv"] = ("shaho-csv [data] [Shaho|Kenpo|Kikin]...  social-insurance CSV: 資格取得届・資格喪失届, 70歳到達届 checks", InsuranceCsvJobs.ShahoCsv),
            ["koyo-csv"] = ("koyo-csv [data]                     employment-insurance CSV: 資格取得届・資格喪失届", InsuranceCsvJobs.KoyoCsv),
            ["report"] = ("report [data] [pdf-path]            staff report with Code39 barcodes: PDF, then printed from the preview", ReportJobs.Report),
            ["report-design"] = ("report-design [data] [rows]         report designs of P520/P530, small title, row heights", ReportJobs.ReportDesign),
            ["report-items"] = ("report-items [data]                 payroll item values formatted for reports", ReportJobs.ReportItems),
            ["jk-link"] = ("jk-link [data]                      start and end the link with Jk step by step", JkLinkJobs.JkLink),
            ["jk-masters"] = ("jk-masters [data]                   create, find, modify, erase the Jk masters", JkLinkJobs.JkMasters),
            ["mynumber"] = ("mynumber [data]                     log on to Mn, licence query (stops at not licensed)", MyNumberJobs.MyNumber),
            ["jk-start"] = ("jk-start [data]                     start the auto-integration of a Pay program, its mode, shut down", JkAutoIntegrationJobs.JkStart),
            ["jk-setting"] = ("jk-setting [data]                   the Jk link setting: data areas, read, lock, change, write, check", JkAutoIntegrationJobs.JkSetting),
            ["jk-status"] = ("jk-status [data]                    the Jk integration status dialog of a Pay program", JkAutoIntegrationJobs.JkStatus),
            ["jk-edit"] = ("jk-edit [data]                      Pay master edits written through to Jk with their sync ids", JkAutoIntegrationJobs.JkEdit),
            ["staffconn"] = ("staffconn [data] [shots-folder]     connect the Pay staff that have no Jk partner, one choice per staff", StaffConnectionJobs.StaffConn),
            ["jk-compare"] = ("jk-compare [data]                   compare Pay and Jk: sync ids, unsynced data, value copy both ways", JkAutoIntegrationJobs.JkCompare),
            ["jk-api"] = ("jk-api [data]                       a web-API caller: Jk session, controller checks, Org, staff insurance and image writes", JkApiJobs.JkApi),
            ["load-helpers"] = ("load-helpers [data]                 masters and staff loaded by load helpers into a holder; a missing master's error box", MasterLoadJobs.LoadHelpers),
            ["screen-load"] = ("screen-load [data]                  an input screen's controller loads (Jk start-up, masters, staff), with and without background loading", MasterLoadJobs.ScreenLoad),
            ["datasync"] = ("datasync [data] [shots-folder]      the sync dialog opened by RepairMasterSync: execute each tab out of sync", DataSyncJobs.DataSync),
            ["datasync-menu"] = ("datasync-menu [data] [shots-folder] the Jk link setting's 連動データの同期: every linked master, the Comp tab, the update information", DataSyncJobs.DataSyncMenu),
            ["datasync-check"] = ("datasync-check [data] [shots-folder] the sync dialog's check-in-advance preview of the checked staff, copied", DataSyncJobs.DataSyncCheck),
            ["datasync-detail"] = ("datasync-detail [data] [shots-folder] the sync dialog's staff detail: next, previous, execute one staff", DataSyncJobs.DataSyncDetail),
            ["screen-preload"] = ("screen-preload [data]               the same screen with its masters preloaded before the main form", MasterLoadJobs.ScreenPreload),
        };

        /// <summary>
        /// WinForms forms and message boxes need a single-threaded apartment, and the jobs build
        /// forms on this thread.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // メッセージボックスは記録され、PAYHOST_DIALOGS=1 のときだけ実際のダイアログとしても表示されます
            TORMETO.UITools.MessageBoxRecord.ShowDialogs = Environment.GetEnvironmentVariable("PAYHOST_DIALOGS") == "1";
            // Run takes the writer as a parameter, so a caller can capture a job's text instead of
            // sending it to the console.
            return Run(args, Console.Out);
        }

        /// <summary>Runs one verb, writing what the job computed to <paramref name="output"/>.</summary>
        public static int Run(string[] args, TextWriter output)
        {
            // No verb or an unknown verb prints the usage and exits with 1. Exit 2 is left for a
            // job that failed.
            if (args.Length == 0 || !s_Verbs.TryGetValue(args[0], out var verb))
            {
                output.WriteLine("usage: PayHost.exe <verb> [data-file] [args...]");
                foreach (var v in s_Verbs.Values)
                {
                    output.WriteLine("  " + v.Usage);
                }
                return 1;
            }
            // Only the first argument after the verb can be the data file, and only when it ends
            // in ".json" in any case. So "report out.pdf" passes "out.pdf" to the job, and "report
            // d.JSON out.pdf" loads d.JSON.
            var rest = args.Skip(1).ToList();
            string dataFile = null;
            if (rest.Count > 0 && rest[0].EndsWith(".json", StringComparison.OrdinalIgnoreCase))
            {
                dataFile = rest[0];
                rest.RemoveAt(0);
            }
            // When no .json argument is given, HostData.Load receives null.
            var host = new HostContext(HostData.Load(dataFile), output);
            try
            {
                // The job's own return value becomes the process exit code.
                return verb.Job(host, rest.ToArray());
            }
            catch (Exception ex) when (ex is TORMETO.BaseFramework.TormetoException || ex is TORMETO.BaseFramework.TormetoArgumentException)
            {
                // Pay のプログラムと同じく、コードの検査が投げた例外はエラーボックスに表示します
                TORMETO.UITools.TormetoBusinessErrorBox.Show(null, new TORMETO.BaseFramework.BusinessResult { ErrorMessage = ex.Message });
                // The message is also written to the output, so captured text shows why the run
                // ended.
                output.WriteLine("[Error] " + ex.Message);
                // Only the two Tormeto exceptions end up here. Any other exception leaves Run
                // uncaught.
                return 2;
            }
        }
    }

    /// <summary>What a job gets from the host.</summary>
    public class HostContext
    {
        /// <summary>
        /// Every job gets the same two things: the loaded data and the writer that all its text
        /// goes to.
        /// </summary>
        public HostContext(HostData data, TextWriter output)
        {
            Data = data;
            Output = output;
        }

        public HostData Data { get; }
        public TextWriter Output { get; }
    }
}
