using System;
using TORMETO.BaseFramework;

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
        [EnumFieldText("")]
        None = 0,

        /// <summary>
        /// 算定基礎届
        /// </summary>
        [EnumFieldText("算定基礎届")]
        Santei = 1 << 0,

        /// <summary>
        /// 月額変更届
        /// </summary>
        [EnumFieldText("月額変更届")]
        Getsugaku = 1 << 1,

        /// <summary>
        /// 賞与支払届
        /// </summary>
        [EnumFieldText("賞与支払届")]
        Shoyo = 1 << 2,

        /// <summary>
        /// 雇用保険資格取得届
        /// </summary>
        [EnumFieldText("雇用 資格取得届")]
        KoyoShutoku = 1 << 3,

        /// <summary>
        /// 雇用保険資格喪失届
        /// </summary>
        [EnumFieldText("雇用 資格喪失届")]
        KoyoSoshitsu = 1 << 4,

        /// <summary>
        /// 社会保険資格取得届
        /// </summary>
        [EnumFieldText("社保 資格取得届")]
        ShahoShutoku = 1 << 5,

        /// <summary>
        /// 社会保険資格喪失届
        /// </summary>
        [EnumFieldText("社保 資格喪失届")]
        ShahoSoshitsu = 1 << 6,

        /// <summary>
        /// 厚生年金保険70歳以上被用者該当届（70歳到達時）
        /// </summary>
        [EnumFieldText("70歳到達届")]
        Shaho70Totatsu = 1 << 7,

        /// <summary>
        /// 労働保険年度更新申告
        /// </summary>
        [EnumFieldText("労働保険 年度更新")]
        RodoGaisanKakutei = 1 << 8,

        /// <summary>
        /// 労働保険増加概算保険料申告
        /// </summary>
        [EnumFieldText("労働保険 増加概算")]
        RodoZokaGaisan = 1 << 9,
    }
}
