using System;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    // NOTE: 区域G（電子申請CSVレコード）が同じ型を定義したら、このファイルは区域Gの定義に置き換える。

    /// <summary>
    /// 電子申請で送信する手続の種類です。フィールドのテキストはプロパティ保存用の手続名です。
    /// </summary>
    public enum SendItemType
    {
        /// <summary>指定なし</summary>
        [EnumFieldText("")]
        None = 0,
        /// <summary>算定基礎届</summary>
        [EnumFieldText("算定基礎届")]
        SanteiKisoTodoke,
        /// <summary>月額変更届</summary>
        [EnumFieldText("月額変更届")]
        GetsugakuHenkouTodoke,
        /// <summary>賞与支払届</summary>
        [EnumFieldText("賞与支払届")]
        ShoyoShiharaiTodoke,
        /// <summary>雇用保険資格取得届</summary>
        [EnumFieldText("雇用保険資格取得届")]
        KoyoShutokuTodoke,
        /// <summary>雇用保険資格喪失届</summary>
        [EnumFieldText("雇用保険資格喪失届")]
        KoyoSoushitsuTodoke,
        /// <summary>社会保険資格取得届</summary>
        [EnumFieldText("社会保険資格取得届")]
        ShahoShutokuTodoke,
        /// <summary>社会保険資格喪失届</summary>
        [EnumFieldText("社会保険資格喪失届")]
        ShahoSoushitsuTodoke,
        /// <summary>70歳到達届</summary>
        [EnumFieldText("70歳到達届")]
        Shaho70TotatsuTodoke,
        /// <summary>労働保険年度更新申告</summary>
        [EnumFieldText("労働保険年度更新申告")]
        RodoGaisanKakutei,
        /// <summary>労働保険増加概算保険料申告</summary>
        [EnumFieldText("労働保険増加概算保険料申告")]
        RodoZokaGaisan,
    }

    /// <summary>
    /// 届書の提出先です。
    /// </summary>
    public enum TeishutsuModes
    {
        /// <summary>年金事務所</summary>
        [EnumFieldText("年金事務所")]
        Shaho = 0,
        /// <summary>健康保険組合</summary>
        [EnumFieldText("健康保険組合")]
        Kenpo,
        /// <summary>厚生年金基金</summary>
        [EnumFieldText("厚生年金基金")]
        Kikin,
    }

    /// <summary>
    /// 送信する届書の集合です。フィールドのテキストはタブの表題です。
    /// </summary>
    [Flags]
    public enum TodokeFlag
    {
        /// <summary>なし</summary>
        [EnumFieldText("")]
        None = 0,
        /// <summary>算定基礎届</summary>
        [EnumFieldText("算定基礎届")]
        Santei = 1 << 0,
        /// <summary>月額変更届</summary>
        [EnumFieldText("月額変更届")]
        Getsugaku = 1 << 1,
        /// <summary>賞与支払届</summary>
        [EnumFieldText("賞与支払届")]
        Shoyo = 1 << 2,
        /// <summary>雇用 資格取得届</summary>
        [EnumFieldText("雇用 資格取得届")]
        KoyoShutoku = 1 << 3,
        /// <summary>雇用 資格喪失届</summary>
        [EnumFieldText("雇用 資格喪失届")]
        KoyoSoshitsu = 1 << 4,
        /// <summary>社保 資格取得届</summary>
        [EnumFieldText("社保 資格取得届")]
        ShahoShutoku = 1 << 5,
        /// <summary>社保 資格喪失届</summary>
        [EnumFieldText("社保 資格喪失届")]
        ShahoSoshitsu = 1 << 6,
        /// <summary>70歳到達届</summary>
        [EnumFieldText("70歳到達届")]
        Shaho70Totatsu = 1 << 7,
        /// <summary>労働保険 年度更新</summary>
        [EnumFieldText("労働保険 年度更新")]
        RodoGaisanKakutei = 1 << 8,
        /// <summary>労働保険 増加概算</summary>
        [EnumFieldText("労働保険 増加概算")]
        RodoZokaGaisan = 1 << 9,
    }
}
