namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請の送信項目（届出の種類）
    /// </summary>
    public enum SendItemType
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        None = 0,

        /// <summary>
        /// 算定基礎届
        /// </summary>
        SanteiKisoTodoke,

        /// <summary>
        /// 月額変更届
        /// </summary>
        GetsugakuHenkouTodoke,

        /// <summary>
        /// 賞与支払届
        /// </summary>
        ShoyoShiharaiTodoke,

        /// <summary>
        /// 雇用保険資格取得届
        /// </summary>
        KoyoShutokuTodoke,

        /// <summary>
        /// 雇用保険資格喪失届
        /// </summary>
        KoyoSoushitsuTodoke,

        /// <summary>
        /// 社会保険資格取得届
        /// </summary>
        ShahoShutokuTodoke,

        /// <summary>
        /// 社会保険資格喪失届
        /// </summary>
        ShahoSoushitsuTodoke,

        /// <summary>
        /// 厚生年金保険70歳以上被用者該当届（70歳到達時）
        /// </summary>
        Shaho70TotatsuTodoke,

        /// <summary>
        /// 労働保険年度更新申告
        /// </summary>
        RodoGaisanKakutei,

        /// <summary>
        /// 労働保険増加概算保険料申告
        /// </summary>
        RodoZokaGaisan,
    }
}
