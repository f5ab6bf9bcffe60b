/*
 * Extends the start-up result with the clients that collided with this program's exclusive lock,
 * and keeps StartUpResult's defaults through its base constructor.
 */
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 自動連動用ロック付起動時処理結果情報格納クラスです。
    /// </summary>
    public class StartUpWithLockProgramResult : StartUpResult
    {
        /// <summary>
        /// 排他制御でぶつかったクライアント情報
        /// </summary>
        public List<BEExclusiveProcess> ConflictedClients { get; set; }

        /// <summary>
        /// コンストラクタで戻り値初期値を設定
        /// </summary>
        public StartUpWithLockProgramResult()
            : base()
        {
            // The list starts empty rather than null, so callers can iterate it or add to it
            // without a null check.
            this.ConflictedClients = new List<BEExclusiveProcess>();
        }
    }
}
