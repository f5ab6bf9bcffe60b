using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools;
using TORMETO.UITools;

namespace PayHost
{
    /// <summary>Jobs of area K: permissions, operation logs, the result of a master copy.</summary>
    public static class AreaKJobs
    {
        /// <summary>permission: the rules a staff-information screen (P210) sets up, checked for the commands given.</summary>
        public static int Permission(HostContext host, string[] args)
        {
            var clientInfo = new ClientProcessInfo { ProgramId = "P210", Caption = "社員情報入力" };
            foreach (var permission in host.Data.Permissions)
            {
                clientInfo.SetPermissions(permission.Key, permission.Value);
            }
            var manager = new PayPermissionManager(clientInfo);
            manager.AddPermission(PayPermissionType.Entry, "社員情報を登録する権限がありません。")("Save", "Import");
            manager.AddPermission(PayPermissionType.Delete, "社員情報を削除する権限がありません。")("Delete");
            manager.AddPermission(PayPermissionType.Output, "P510", "社員台帳を出力する権限がありません。")("Print");

            var commands = args.Length > 0 ? args : new[] { "Save", "Import", "Delete", "Print", "Close" };
            using (PrintMessages(host))
            {
                foreach (var command in commands)
                {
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
            if (logs.Count > 0)
            {
                PayOperationLog.Write(data.CallerId, logs[0]);
                PayOperationLog.BatchWrite(data.CallerId, logs.Skip(1).ToList());
            }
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
            host.Data.Sikyubi.ForEach(s => table.Create(s));
            if (data.LockedBy != null)
            {
                PayServer.LockRecords(data.LockedBy, typeof(BESikyubi).Name, data.LockedIds);
            }

            var analyzer = new PayEntityCopyResultAnalyzer<BESikyubi>("支給日");
            analyzer.DemandEntityId += (sender, e) => e.Id = e.Target.Id;
            analyzer.DemandEntityCodeAndName += (sender, e) =>
            {
                e.Code = e.Target.Code;
                e.Name = e.Target.Name;
            };
            analyzer.CompletedCopies += (sender, e) => host.Output.WriteLine("copied: {0}", e.Target.Count == 0 ? "none" : string.Join(", ", e.Target.Select(s => s.Code + " " + s.Name)));

            using (PrintMessages(host))
            {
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
            var before = table.Find(s => data.DestIds.Contains(s.Id));
            var result = PayMasterCopy.Copy<BESikyubi>(data.CallerId, data.SourceId, data.DestIds, (source, dest) => dest.Kyuyo = source.Kyuyo);
            analyzer.Analize(null, result, "支給日のコピー", before);
        }

        /// <summary>Prints each message box the job shows, while the returned scope lasts.</summary>
        private static IDisposable PrintMessages(HostContext host)
        {
            EventHandler<ShownMessageEventArgs> handler = (sender, e) =>
                host.Output.WriteLine("  [{0}] {1}: {2}", e.Kind, e.Caption, e.Text.Replace(Environment.NewLine, " / "));
            MessageBoxRecord.Shown += handler;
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
