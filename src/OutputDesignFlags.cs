namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 出力デザインの様式の区分（デザインカタログのFlag1）です。負の値は絞り込みなしを表します。
    /// </summary>
    public enum OutputFormFlags
    {
        /// <summary>
        /// 絞り込みなし
        /// </summary>
        NotSpecified = -1,
        /// <summary>
        /// 標準の様式
        /// </summary>
        Standard = 0,
    }

    /// <summary>
    /// 出力デザインの情報の区分（デザインカタログのFlag2）です。負の値は絞り込みなしを表します。
    /// </summary>
    public enum OutputInfoFlags
    {
        /// <summary>
        /// 絞り込みなし
        /// </summary>
        NotSpecified = -1,
        /// <summary>
        /// 標準の情報
        /// </summary>
        Standard = 0,
    }
}
