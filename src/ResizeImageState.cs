namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 画像の縮小結果の状態を表します。
    /// </summary>
    public enum ResizeImageState
    {
        /// <summary>
        /// 縮小しました。
        /// </summary>
        Success,
        /// <summary>
        /// 変換できませんでした。
        /// </summary>
        Failure,
        /// <summary>
        /// 画像ファイルではありません。
        /// </summary>
        NoImage,
        /// <summary>
        /// 制限容量以下のため、そのままです。
        /// </summary>
        NoChange
    }
}
