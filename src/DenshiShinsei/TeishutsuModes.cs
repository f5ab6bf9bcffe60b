using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請の提出先
    /// </summary>
    public enum TeishutsuModes
    {
        /// <summary>
        /// 年金事務所
        /// </summary>
        [EnumFieldText("年金事務所")]
        Shaho = 0,

        /// <summary>
        /// 健康保険組合
        /// </summary>
        [EnumFieldText("健康保険組合")]
        Kenpo,

        /// <summary>
        /// 厚生年金基金
        /// </summary>
        [EnumFieldText("厚生年金基金")]
        Kikin,
    }
}
