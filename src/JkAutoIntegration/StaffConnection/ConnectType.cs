namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    /// <summary>
    /// 社員の関連付けの種類を表します。
    /// </summary>
    internal enum ConnectType
    {
        /// <summary>
        /// 既存の人事の社員と関連付けます。
        /// </summary>
        ToExistingStaff,

        /// <summary>
        /// 人事に社員を新規登録して関連付けます。
        /// </summary>
        ToNewStaff,

        /// <summary>
        /// 給与の社員を削除します。
        /// </summary>
        DeletePayShain,
    }
}
