using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.UITools;

namespace PayHost
{
    /// <summary>Jobs of the tools a Pay screen calls: permissions, operation logs, the result of a master copy, the social-insurance check.</summary>
    public static class ScreenToolJobs
    {
        /// <summary>permission: the rules a staff-information screen (P210) sets up, checked for the commands given.</summary>
        public static int Permission(HostContext host, string[] args)
        {
            // The permission rules are keyed by this program id, and P210 supplies the caption
            // that is shown with the messages.
            var clientInfo = new ClientProcessInfo { ProgramId = "P210", Caption = "社員情報入力" };
            // Copies every permission in the data file onto the client before the manager reads
            // them. A permission that is missing from the file is left as the client sets it by
            // default.
            foreach (var permission in host.Data.Permissions)
            {
                clientInfo.SetPermissions(permission.Key, permission.Value);
            }
            var manager = new PayPermissionManager(clientInfo);
            manager.AddPermission(PayPermissionType.Entry, "社員情報を登録する権限がありません。")("Save", "Import");
            manager.AddPermission(PayPermissionType.Delete, "社員情報を削除する権限がありません。")("Delete");
            // Print is checked against program P510's permission, not P210's.
            manager.AddPermission(PayPermissionType.Output, "P510", "社員台帳を出力する権限がありません。")("Print");

            // With no arguments, every command is checked. "Close" has no rule added, so it shows
            // how a command without a rule is treated.
            var commands = args.Length > 0 ? args : new[] { "Save", "Import", "Delete", "Print", "Close" };
            using (PrintMessages(host))
            {
                foreach (var command in commands)
                {
                    // The quiet check comes first, so that "allowed"/"denied" is printed before
                    // any message box that the second check may show. That box is printed by the
                    // PrintMessages scope.
                    bool quiet = manager.HasPermissionWithoutMessageBox(command);
                    host.Output.WriteLine("{0}: {1}", command, quiet ? "allowed" : "denied");
                    manager.HasPermission(command, null);
                }
            }
            return 0;
        }

        /// <summary>oplog: operation logs of the outputs in the data file, written to the Pay server; prints what it holds.</summary>
        public static int OperationLog(HostContext host, string[] args)
        {
            var data = host.Data.OperationLog;
            var logs = new List<BEOperationLog>();
            logs.AddRange(data.Outputs.Select(PayOperationLog.CreateOutputLog));
            logs.AddRange(data.Hanyo.Select(PayOperationLog.CreateHanyoLog));
            logs.AddRange(data.Lists.Select(l => PayOperationLog.CreateListLog(l.OutputMethodType, l.MasterName, l.OutputDestination)));
            // 画面プレビューのログは作られない
            logs.RemoveAll(log => log == null);
            // The Count check is what keeps logs[0] valid. The first log goes through Write and
            // the rest through BatchWrite, which gets an empty list when there is only one log.
            if (logs.Count > 0)
            {
                PayOperationLog.Write(data.CallerId, logs[0]);
                PayOperationLog.BatchWrite(data.CallerId, logs.Skip(1).ToList());
            }
            // This prints every entry the server holds for the caller id, including any that were
            // there before this run.
            foreach (var entry in PayServer.Table<OperationLogEntry>().Find(e => e.CallerId == data.CallerId))
            {
                host.Output.WriteLine("#{0} {1} {2} {3}", entry.Id, entry.CallerId, entry.Log.Type, entry.Log.Summary);
                foreach (var detail in entry.Log.Details)
                {
                    host.Output.WriteLine("    {0}: {1}", detail.ItemName, detail.NewValue);
                }
            }
            return 0;
        }

        /// <summary>
        /// copy-result: copies a payment-date master onto others on the Pay server while another user holds some of them,
        /// and has PayEntityCopyResultAnalyzer report it; then the other user lets go and the copy is made again.
        /// </summary>
        public static int CopyResult(HostContext host, string[] args)
        {
            var data = host.Data.SikyubiCopy;
            var table = PayServer.Table<BESikyubi>();
            // The rows are created before they are locked, so the lock names rows that exist.
            host.Data.Sikyubi.ForEach(s => table.Create(s));
            if (data.LockedBy != null)
            {
                // The lock is keyed by the entity type's name, so the copy below meets these rows
                // as held by another user.
                PayServer.LockRecords(data.LockedBy, typeof(BESikyubi).Name, data.LockedIds);
            }

            var analyzer = new PayEntityCopyResultAnalyzer<BESikyubi>("支給日");
            // The analyzer gets a row's id, code and name only through these handlers.
            analyzer.DemandEntityId += (sender, e) => e.Id = e.Target.Id;
            analyzer.DemandEntityCodeAndName += (sender, e) =>
            {
                e.Code = e.Target.Code;
                e.Name = e.Target.Name;
            };
            analyzer.CompletedCopies += (sender, e) => host.Output.WriteLine("copied: {0}", e.Target.Count == 0 ? "none" : string.Join(", ", e.Target.Select(s => s.Code + " " + s.Name)));

            using (PrintMessages(host))
            {
                // The same analyzer reports both copies. The second copy runs only after the lock
                // is gone, so rows the first copy left out can now be written.
                Copy(host, analyzer, data);
                if (data.LockedBy != null)
                {
                    host.Output.WriteLine("{0} lets go of the rows", data.LockedBy);
                    PayServer.UnlockRecords(data.LockedBy);
                    Copy(host, analyzer, data);
                }
            }
            return 0;
        }

        private static void Copy(HostContext host, PayEntityCopyResultAnalyzer<BESikyubi> analyzer, SikyubiCopyData data)
        {
            var table = PayServer.Table<BESikyubi>();
            // The destination rows are read before copying, so the analyzer can compare them with
            // the result.
            var before = table.Find(s => data.DestIds.Contains(s.Id));
            // Only Kyuyo is copied from the source onto each destination.
            var result = PayMasterCopy.Copy<BESikyubi>(data.CallerId, data.SourceId, data.DestIds, (source, dest) => dest.Kyuyo = source.Kyuyo);
            analyzer.Analize(null, result, "支給日のコピー", before);
        }

        /// <summary>
        /// shaho-check [data] [round] [kick] [sakanobori] [form]: a pay input screen checks the staff's social insurance before
        /// input of a payment round (the data file's, or the round given): PayShahoCheckManager.CheckForInput (kick:
        /// KickShahoTaishoCheck alone; sakanobori: back-dated rounds too; form: with P340's condition form). Prints the
        /// messages of P340, the boxes shown, the result of EndChecked, and then the staff on the Pay server and in Jk.
        /// </summary>
        public static int ShahoCheck(HostContext host, string[] args)
        {
            var data = host.Data.ShahoCheck;
            // The round is the first all-digit argument, e.g. {"3", "kick"} gives 3, and {"kick"}
            // falls back to data.TsukiCode. A number above 32767 makes short.Parse throw.
            short round = args.Where(a => a.All(char.IsDigit)).Select(short.Parse).DefaultIfEmpty(data.TsukiCode).First();
            // This must run before the tables below are read, because it puts the masters and
            // staff into them.
            LoadShahoCheck(host);

            var clientInfo = host.Data.JkClient.ToClientProcessInfo();
            clientInfo.ProgramId = data.ProgramId;
            clientInfo.Caption = data.Caption;
            var masterInfo = new BEMasterInformation
            {
                Kaisha = PayServer.Table<BEKaisha>().Find().FirstOrDefault(),
                SikyubiList = PayServer.Table<BESikyubi>().Find(),
                ShakaiHokenList = PayServer.Table<BEShakaiHoken>().Find(),
            };
            var condition = new PayShahoCheckCondition
            {
                IsCheckShahoTaisho = true,
                ContainsSakanobori = data.ContainsSakanobori || args.Contains("sakanobori"),
                IsShowConditionForm = data.IsShowConditionForm || args.Contains("form"),
                TsukiCode = round,
                Kaisha = masterInfo.Kaisha,
            };
            foreach (var shain in PayServer.Table<BEShainInformation>().Find())
            {
                condition.ShahoCheckConditionByShains.Add(new PayShahoCheckByShainCondition
                {
                    KyuSho = data.KyuSho,
                    ShainInformation = shain,
                    ShainShahoCheckRireki = PayServer.Table<BEShainShahoCheckRireki>()
                        .Find(r => r.ShainId == shain.Id && r.KyuSho == data.KyuSho && r.TsukiCode == round).FirstOrDefault(),
                });
            }
            host.Output.WriteLine("{0}: {1} {2} {3}回目, {4} staff", args.Contains("kick") ? "KickShahoTaishoCheck" : "CheckForInput",
                data.Caption, data.KyuSho == KyuSho.Kyuyo ? "給与" : "賞与", round, condition.ShahoCheckConditionByShains.Count);

            PayShahoCheckResult result = null;
            var answers = new Queue<bool>(data.Answers);
            var previousAnswer = MessageBoxRecord.ThreadAnswer;
            // An answerer that is already set is kept. Otherwise each message box takes the next
            // answer from the data file, and gets false once the answers run out.
            MessageBoxRecord.ThreadAnswer = previousAnswer ?? (text => answers.Count > 0 && answers.Dequeue());
            try
            {
                // The form is the owner of the dialogs the check shows, and it is disposed when
                // the check returns.
                using (var owner = new Form())
                using (PrintMessages(host))
                {
                    var manager = new PayShahoCheckManager(clientInfo, owner, true, masterInfo);
                    manager.BeginShahoTaishoCheckKicked += (sender, e) => host.Output.WriteLine("P340 started");
                    manager.EndShahoTaishoCheckKicked += (sender, e) => host.Output.WriteLine("P340 ended");
                    // result stays null unless EndChecked is raised, and that case is reported
                    // below.
                    manager.EndChecked += (sender, e) => result = e.ShahoCheckResult;
                    // The handler stays on clientInfo, which is local, so it ends with the job.
                    clientInfo.NotifyUpdate += (sender, e) => host.Output.WriteLine("  {0} says: {1}", e.SourceProgramId, DescribeNotification(e.NotificationState));
                    if (args.Contains("kick"))
                    {
                        manager.KickShahoTaishoCheck(condition, null);
                    }
                    else
                    {
                        manager.CheckForInput(condition, null);
                    }
                }
            }
            finally
            {
                // Always restores the earlier answerer, even if the check throws, so later jobs on
                // this thread are not answered from this queue.
                MessageBoxRecord.ThreadAnswer = previousAnswer;
            }

            if (result == null)
            {
                host.Output.WriteLine("EndChecked: not raised");
            }
            else
            {
                host.Output.WriteLine("EndChecked: continue input {0}, condition form next time {1}", YesNo(result.IsContinuationInput), YesNo(result.IsShowConditionForm));
                foreach (var reflect in result.ShainShahoCheckReflects)
                {
                    host.Output.WriteLine("  checked {0} {1}: {2}; history {3}", reflect.Shain.Code, reflect.Shain.Name, DescribeShaho(reflect.ShainShaho),
                        reflect.ShainShahoCheckRireki == null ? "deleted" : reflect.ShainShahoCheckRireki.CheckNaiyo);
                }
                foreach (var key in result.DeletedShainShahoCheckRirekiKeys)
                {
                    host.Output.WriteLine("  deleted history: staff {0} {1} {2}回目", key.ShainId, key.KyuSho, key.TsukiCode);
                }
            }
            foreach (var shain in PayServer.Table<BEShainInformation>().Find())
            {
                host.Output.WriteLine("Pay staff {0} {1}: {2}", shain.Shain.Code, shain.Shain.Name, DescribeShaho(shain.ShainShaho));
            }
            PrintJkStaffShaho(host, clientInfo);
            return 0;
        }

        /// <summary>Puts the Pay program's data into the Pay server, with the calculated and approved rounds, and the staff's social insurance.</summary>
        private static void LoadShahoCheck(HostContext host)
        {
            var data = host.Data.ShahoCheck;
            JkAutoIntegrationJobs.LoadPay(host.Data);
            var sikyubiTable = PayServer.Table<BESikyubi>();
            foreach (var sikyubi in host.Data.Sikyubi)
            {
                // The same approved-round flags are set on every payment date before it is stored,
                // so the stored rows carry them.
                host.Data.Shoninzumi.ForEach(index => SetRound(index, sikyubi.KyuyoShonin, sikyubi.ShoyoShonin));
                sikyubiTable.Create(sikyubi);
            }
            data.ShakaiHoken.ForEach(s => PayServer.Table<BEShakaiHoken>().Create(s));
            data.ShahoCheckRireki.ForEach(r => PayServer.Table<BEShainShahoCheckRireki>().Create(r));
            var shainTable = PayServer.Table<BEShainInformation>();
            foreach (var shain in shainTable.Find())
            {
                // Every staff member is pointed at the single payment date named in the data file.
                shain.Shain.SikyubiId = data.SikyubiId;
                shain.Shain.Sikyubi = sikyubiTable.Get(data.SikyubiId);
                shain.ShainKeisanzumi = new BEShainKeisanzumi();
                host.Data.Keisanzumi.ForEach(index => SetRound(index, shain.ShainKeisanzumi.KyuyoInputed, shain.ShainKeisanzumi.ShoyoInputed));
                // A staff member without an entry in the data file keeps the social insurance
                // already loaded.
                shain.ShainShaho = data.ShainShaho.FirstOrDefault(s => s.ShainId == shain.Id) ?? shain.ShainShaho;
                shainTable.Modify(shain, out _);
            }
        }

        /// <summary>Marks the round a ShikyukaiIndex name names (Tsuki1-13, Ichiji1-5: rounds 14-18, Shoyo1-6) in the flags of the year.</summary>
        private static void SetRound(string index, bool[] kyuyo, bool[] shoyo)
        {
            // A name that does not match is ignored. The switch's default can only be Shoyo,
            // because the pattern allows nothing else.
            var match = Regex.Match(index, "^(Tsuki|Ichiji|Shoyo)([0-9]+)$");
            if (!match.Success)
            {
                return;
            }
            // n counts from 1. Zero, or a number past the flag array, throws
            // IndexOutOfRangeException.
            int n = int.Parse(match.Groups[2].Value);
            switch (match.Groups[1].Value)
            {
                case "Tsuki":
                    kyuyo[n - 1] = true;
                    break;
                case "Ichiji":
                    // Ichiji rounds follow the 13 monthly ones, e.g. Ichiji1 sets index 13, which
                    // is round 14.
                    kyuyo[13 + n - 1] = true;
                    break;
                default:
                    shoyo[n - 1] = true;
                    break;
            }
        }

        /// <summary>The staff's social-insurance grades as Jk holds them, when staff social insurance is linked with Jk.</summary>
        private static void PrintJkStaffShaho(HostContext host, ClientProcessInfo clientInfo)
        {
            var types = new List<JPIntegrationMasterType> { JPIntegrationMasterType.StaffShaho };
            using (var controller = new JkAutoIntegrationController(clientInfo))
            {
                // StartUp runs only when Initialize succeeds. Otherwise started stays null and the
                // staff are reported as not linked.
                var started = controller.Initialize().Status == BusinessStatus.Success ? controller.StartUp(types) : null;
                if (started == null || started.Status != BusinessStatus.Success || !started.HasIntegrationTarget)
                {
                    host.Output.WriteLine("Jk staff social insurance: not linked");
                }
                else
                {
                    // Only Pay sync rows that are paired with a Jk staff member are used, and
                    // their pair ids are what Jk is asked for.
                    var paySyncs = PayServer.Table<BEJPMasterSync>().Find(s => s.MasterType == JPIntegrationMasterType.StaffShaho && s.PairMasterId > 0);
                    var found = controller.FindStaff(paySyncs.ConvertAll(s => s.PairMasterId), types) as BusinessEntityResult<List<BEJPStaff>>;
                    foreach (var staff in found?.Target ?? new List<BEJPStaff>())
                    {
                        // First throws if Jk returns a staff member whose id is not among the pair
                        // ids asked for.
                        var paySync = paySyncs.First(s => s.PairMasterId == staff.Id);
                        // The Jk sync id is a string, so Pay's SyncId is compared through
                        // ToString.
                        host.Output.WriteLine("Jk staff {0}: 健保 {1}等級, 厚年 {2}等級, sync id {3}", staff.Code, staff.Shaho.KenkoHokenTokyu, staff.Shaho.KoseiNenkinTokyu,
                            staff.JPMasterSyncId.JPMasterSyncId_Shaho == paySync.SyncId.ToString() ? "same as Pay" : "differs from Pay");
                    }
                }
                // Shutdown runs whether or not the start-up succeeded.
                controller.Shutdown();
            }
        }

        private static string DescribeNotification(object state)
        {
            if (state is List<BEShainShahoCheckReflect> reflects)
            {
                return "checked " + string.Join(", ", reflects.Select(r => r.Shain.Code));
            }
            if (state is P340KickDeleteShainShahoCheckRirekiResult deleted)
            {
                return "deleted the histories of staff " + string.Join(", ", deleted.DeletedShainShahoCheckRirekiKeys.Select(k => k.ShainId));
            }
            if (state is P340KickEndResult end)
            {
                return "end, cancel by error " + YesNo(end.IsCancelByError);
            }
            // A state of any other type is printed through ToString, and a null state as
            // "(nothing)".
            return state?.ToString() ?? "(nothing)";
        }

        private static string DescribeShaho(BEShainShaho shaho)
        {
            // JikaiTekiyoNengetsu 0 means no next grade, so that part is left out. The #,0 format
            // prints 300000 as "300,000".
            return string.Format("健保 {0:#,0} 厚年 {1:#,0}{2}, 介護 {3}", shaho.KenkoHokenHyojunHoshu, shaho.KoseiNenkinHyojunHoshu,
                shaho.JikaiTekiyoNengetsu == 0 ? string.Empty : string.Format(" (次回 {0:#,0} / {1:#,0} from {2})", shaho.JikaiKenkoHokenHyojunHoshu, shaho.JikaiKoseiNenkinHyojunHoshu, shaho.JikaiTekiyoNengetsu),
                shaho.KaigoHokenTaisho == KaigoTaisho.Taisho ? "対象" : "対象外");
        }

        private static string YesNo(bool value) => value ? "yes" : "no";

        /// <summary>Prints each message box the job shows, while the returned scope lasts.</summary>
        private static IDisposable PrintMessages(HostContext host)
        {
            EventHandler<ShownMessageEventArgs> handler = (sender, e) =>
                host.Output.WriteLine("  [{0}] {1}: {2}", e.Kind, e.Caption, e.Text.Replace(Environment.NewLine, " / "));
            MessageBoxRecord.Shown += handler;
            // Disposing the scope removes the handler. Without that, later jobs' boxes would print
            // through this host too.
            return new Scope(() => MessageBoxRecord.Shown -= handler);
        }

        private sealed class Scope : IDisposable
        {
            private readonly Action m_End;

            public Scope(Action end)
            {
                m_End = end;
            }

            public void Dispose()
            {
                m_End();
            }
        }
    }
}
