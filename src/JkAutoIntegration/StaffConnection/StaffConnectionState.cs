namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection {
    /// <summary>
    /// 社員の関連付けを実施したかどうかの状態です。
    /// </summary>
    public enum StaffConnectionState {
        /// <summary>
        /// 社員の関連付けダイアログを表示していません。
        /// </summary>
        NotShown,
        /// <summary>
        /// 社員の関連付けダイアログを表示し、すべての社員の関連付けが完了しました。
        /// </summary>
        Shown,
        /// <summary>
        /// 社員の関連付けダイアログを表示し、関連付けが完了する前に閉じられました。
        /// </summary>
        Canceled
    }
}
