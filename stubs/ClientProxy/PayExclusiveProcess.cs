// Stand-in for the Pay server's program locks behind TORMETO.Pay.ClientProxy (CPPayExclusiveProcessFactory): a
// program started by one caller conflicts with the same program started by another; the locks are rows of the
// in-memory Pay server (PayServer.Table<BEExclusiveProcess>), the caller id standing for the user.
using System;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClientProxy
{
    public static partial class CPPayExclusiveProcessFactory
    {
        public static CPPayExclusiveProcess Create() => new CPPayExclusiveProcess();
    }

    /// <summary>給与のプログラムの排他制御。</summary>
    public partial class CPPayExclusiveProcess
    {
        /// <summary>排他を開始し、操作ログを書きます。</summary>
        public BIExclusiveProcessResult Start(string callerId, string programId, string programName)
        {
            return StartWithoutOpLog(callerId, programId, programName);
        }

        /// <summary>排他を開始します。同じプログラムをほかの呼出元が実行中なら、それらを返して開始しません。</summary>
        public BIExclusiveProcessResult StartWithoutOpLog(string callerId, string programId, string programName)
        {
            var table = PayServer.Table<BEExclusiveProcess>();
            var result = new BIExclusiveProcessResult();
            result.ConflictedPrograms = table.Find(p => p.ProgramId == programId && p.UserId != callerId);
            if (result.ConflictedPrograms.Count > 0)
            {
                result.SetErrorInfo("PAY-EXP-614", "他のプログラムが実行中のため、処理を開始できません。");
                return result;
            }
            result.StartedProcess = table.Create(new BEExclusiveProcess
            {
                ProgramId = programId, ProgramName = programName, UserId = callerId, ComputerName = Environment.MachineName,
            });
            return result;
        }

        /// <summary>排他を終了し、操作ログを書きます。</summary>
        public BusinessResult End(string callerId, int processId)
        {
            return EndWithoutOpLog(callerId, processId);
        }

        /// <summary>呼出元が開始した排他を終了します。</summary>
        public BusinessResult EndWithoutOpLog(string callerId, int processId)
        {
            var result = new BusinessResult();
            var table = PayServer.Table<BEExclusiveProcess>();
            if (table.Find(p => p.Id == processId && p.UserId == callerId).Count == 0 || !table.Erase(processId))
            {
                result.SetErrorInfo("PAY-EXP-003", "指定された排他情報は存在しません。");
            }
            return result;
        }
    }
}
