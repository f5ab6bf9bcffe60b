/*
 * Starts and ends a business-program lock on the Jk side under the base path "JkProgramLock".
 * Start returns the created lock on success and, for a constraint-code "614" failure, the locks
 * held by the conflicting programs. End releases a lock by its Id through the plain InvokeVerb.
 */
using System.Collections.Generic;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// 給与自動連携 - JkProgramLockクラス
    /// </summary>
    public sealed class JkProgramLockAccessor : IntegrationAccessor {
        /// <summary>
        /// ベースURIを取得
        /// </summary>
        protected override string Uri {
            get { return "JkProgramLock"; }
        }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="integratedApplication">連携アプリケーション情報</param>
        public JkProgramLockAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication)
        {}

        /// <summary>
        /// 業務プログラムの排他開始を行います。
        /// </summary>
        /// <param name="programId">プログラムID</param>
        /// <param name="programName">プログラム名称</param>
        /// <param name="outputOpLog">操作ログ出力フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEJkProgramLock>> Start(string programId, string programName, bool outputOpLog) {
            // Start sends no body; the program id, name and log flag all travel in the query
            // string as given.
            var uri = this.Uri + "?ProgramId=" + programId + "&ProgramName=" + programName + "&OutputOpLog=" + outputOpLog.ToString();

            var integratedResult = this.IntegratedApplication.InvokeVerb("Start", uri, string.Empty);
            var result = new BusinessEntityResult<List<BEJkProgramLock>>() { ErrorCode = integratedResult.ErrorCode, ErrorMessage = integratedResult.ErrorMessage };
            // Target is always a list and never null, so callers can count it in every case: one
            // item on success, the conflicting locks on a "614" failure, and empty otherwise.
            result.Target = new List<BEJkProgramLock>();
            if (integratedResult.Status == IntegratedStatus.Normal) {
                result.Target.Add(IntegrationHelper.DeserializeFromXml<BEJkProgramLock>(integratedResult.BusinessValue));
            }
            else {
                var errorInfo = new BusinessErrorCodeInfo(integratedResult.ErrorCode);
                // Only constraint code "614" is read as a BEConflictedPrograms body; any other
                // error leaves Target empty and the business value unparsed.
                if (errorInfo.ConstraintCode == "614") {
                    var conflicted = IntegrationHelper.DeserializeFromXml<BEConflictedPrograms>(integratedResult.BusinessValue);
                    result.Target.AddRange(conflicted.JkProgramLockList);
                }
            }
            return result;
        }

        /// <summary>
        /// 業務プログラムの排他終了を行います。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="outputOpLog">操作ログ出力フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessResult End(int id, bool outputOpLog) {
            var uri = string.Format("{0}?Id={1}&OutputOpLog={2}", this.Uri, id, outputOpLog.ToString());
            // Returns a plain BusinessResult with no entity; only success or the error comes back.
            return this.InvokeVerb("End", uri, string.Empty);
        }
    }
}
