using System;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請で送信する届出（複数指定可）
    /// </summary>
    [Flags]
    public enum TodokeFlag
    {
        /// <summary>
        /// 指定なし
        /// </summary>
        None = 0,

        /// <summary>
        /// 算定基礎届
        /// </summary>
        Santei = 1 << 0,

        /// <summary>
        /// 月額変更届
        /// </summary>
        Getsugaku = 1 << 1,

        /// <summary>
        /// 賞与支払届
        /// </summary>
        Shoyo = 1 << 2,

        /// <summary>
        /// 雇用保険資格取得届
        /// </summary>
        KoyoShutoku = 1 << 3,

        /// <summary>
        /// 雇用保険資格喪失届
        /// </summary>
        KoyoSoshitsu = 1 << 4,

        /// <summary>
        /// 社会保険資格取得届
        /// </summary>
        ShahoShutoku = 1 << 5,

        /// <summary>
        /// 社会保険資格喪失届
        /// </summary>
        ShahoSoshitsu = 1 << 6,

        /// <summary>
        /// 厚生年金保険70歳以上被用者該当届（70歳到達時）
        /// </summary>
        Shaho70Totatsu = 1 << 7,

        /// <summary>
        /// 労働保険年度更新申告
        /// </summary>
        RodoGaisanKakutei = 1 << 8,

        /// <summary>
        /// 労働保険増加概算保険料申告
        /// </summary>
        RodoZokaGaisan = 1 << 9,
    }
}
