namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 自動連携を行う給与側のプログラムの情報を表します。
    /// </summary>
    public interface IJkAutoIntegrationPayProcessInfo
    {
        /// <summary>
        /// プログラムID
        /// </summary>
        string ProgramId { get; }

        /// <summary>
        /// 呼出元ID
        /// </summary>
        string CallerId { get; }

        /// <summary>
        /// プログラム名称
        /// </summary>
        string Caption { get; }

        /// <summary>
        /// データエリア
        /// </summary>
        string LogOnDataArea { get; }
    }
}
