using TORMETO.BaseFramework;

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
        [EnumFieldText("")]
        None = 0,

        /// <summary>
        /// 算定基礎届
        /// </summary>
        [EnumFieldText("算定基礎届")]
        SanteiKisoTodoke,

        /// <summary>
        /// 月額変更届
        /// </summary>
        [EnumFieldText("月額変更届")]
        GetsugakuHenkouTodoke,

        /// <summary>
        /// 賞与支払届
        /// </summary>
        [EnumFieldText("賞与支払届")]
        ShoyoShiharaiTodoke,

        /// <summary>
        /// 雇用保険資格取得届
        /// </summary>
        [EnumFieldText("雇用保険資格取得届")]
        KoyoShutokuTodoke,

        /// <summary>
        /// 雇用保険資格喪失届
        /// </summary>
        [EnumFieldText("雇用保険資格喪失届")]
        KoyoSoushitsuTodoke,

        /// <summary>
        /// 社会保険資格取得届
        /// </summary>
        [EnumFieldText("社会保険資格取得届")]
        ShahoShutokuTodoke,

        /// <summary>
        /// 社会保険資格喪失届
        /// </summary>
        [EnumFieldText("社会保険資格喪失届")]
        ShahoSoushitsuTodoke,

        /// <summary>
        /// 厚生年金保険70歳以上被用者該当届（70歳到達時）
        /// </summary>
        [EnumFieldText("70歳到達届")]
        Shaho70TotatsuTodoke,

        /// <summary>
        /// 労働保険年度更新申告
        /// </summary>
        [EnumFieldText("労働保険年度更新申告")]
        RodoGaisanKakutei,

        /// <summary>
        /// 労働保険増加概算保険料申告
        /// </summary>
        [EnumFieldText("労働保険増加概算保険料申告")]
        RodoZokaGaisan,
    }
}
