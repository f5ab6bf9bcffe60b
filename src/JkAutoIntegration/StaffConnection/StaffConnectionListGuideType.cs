namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection
{
    /// <summary>
    /// 社員の関連付け画面の案内の種類
    /// </summary>
    public enum StaffConnectionListGuideType
    {
        /// <summary>
        /// 連動していない社員がいます。
        /// </summary>
        General,
        /// <summary>
        /// 氏名、生年月日が一致しない社員がいます。
        /// </summary>
        OnlyPairIsMismatch,
        /// <summary>
        /// 連動対象外の社員と社員コードが一致する社員がいます。
        /// </summary>
        OnlyPairIsOutOfIntegration,
        /// <summary>
        /// 連動対象外の社員と社員コードが一致し、氏名、生年月日が一致しない社員がいます。
        /// </summary>
        ComplexPair
    }
}
