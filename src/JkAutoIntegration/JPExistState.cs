namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 給与と人事のどちらにデータが存在するかを表します。
    /// </summary>
    public enum JPExistState
    {
        /// <summary>
        /// どちらにも存在しない
        /// </summary>
        None,

        /// <summary>
        /// 給与だけに存在する
        /// </summary>
        PayOnlyExist,

        /// <summary>
        /// 人事だけに存在する
        /// </summary>
        JkOnlyExist,

        /// <summary>
        /// 両方に存在する
        /// </summary>
        Both,
    }
}
