namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 支給回の指定方法を表します。
    /// </summary>
    public enum ShikyukaiShiteiType
    {
        /// <summary>
        /// 支給回を1つ、番号で指定します。
        /// </summary>
        Number,

        /// <summary>
        /// 支給回を一覧（文字列）で指定します。
        /// </summary>
        List,
    }
}
