/*
 * Reports a conflict for a combined pay and JK result when either exclusive-process result holds
 * at least one conflicting program.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public static class BIPayJkAutoIntegrationExclusiveProcessResultExtensions
    {
        public static bool HasConflicted(
            this BIPayJkAutoIntegrationResult<BIExclusiveProcessResult, BIExclusiveProcessResult> jpResult)
        {
            return ProgramLockTool.HasConflicted(jpResult.PayResult) ||
                   ProgramLockTool.HasConflicted(jpResult.JkResult);
        }
    }
}
