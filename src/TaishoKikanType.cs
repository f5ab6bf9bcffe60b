namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 対象期間の指定方法を表します。
    /// </summary>
    public enum TaishoKikanType
    {
        /// <summary>
        /// 支給回で指定します。
        /// </summary>
        Shikyukai,

        /// <summary>
        /// 支給日の範囲で指定します。
        /// </summary>
        Shikyubi,
    }
}
