using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// 電子申請の値を給与の社保FD履歴の値に変換します。
    /// </summary>
    public static class PayDenshiShinseiTool
    {
        /// <summary>
        /// 提出先を社保FD履歴の提出先に変換します。
        /// </summary>
        /// <param name="teishutsusaki">提出先</param>
        /// <returns>社保FD履歴の提出先</returns>
        public static TeishutsuMode ConvertToTeishutsuMode(TeishutsuModes teishutsusaki)
        {
            // Only the three named members map across; any other value, such as an unnamed integer
            // cast to the enum, throws instead of falling back to a default destination.
            switch (teishutsusaki)
            {
                case TeishutsuModes.Shaho:
                    return TeishutsuMode.Shaho;
                case TeishutsuModes.Kenpo:
                    return TeishutsuMode.Kenpo;
                case TeishutsuModes.Kikin:
                    return TeishutsuMode.Kikin;
                default:
                    throw new TormetoArgumentException("想定外の提出先が指定されました。");
            }
        }
    }
}
