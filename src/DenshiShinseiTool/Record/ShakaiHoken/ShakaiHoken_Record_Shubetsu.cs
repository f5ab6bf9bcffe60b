/*
 * Sends the ShahoShubetsu enum as its integer text and checks that a type is set. Both steps
 * return empty for the 70-plus employee notice in Shaho mode.
 */
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 電子申請用の「種別」情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_Shubetsu
    {
        /// <summary>
        /// 電子申請用の「種別」情報を返します。
        /// </summary>
        /// <param name="shainShaho"></param>
        /// <returns></returns>
        public static string GetData(TeishutsuModes teishutsuMode, BEShainShaho shainShaho, bool isAge70Hiyousha)
        {
            // 被用者届
            if (teishutsuMode == TeishutsuModes.Shaho && isAge70Hiyousha)
            {
                // The exempt notice sends an empty field instead of the type code.
                return string.Empty;
            }

            // The enum's numeric value is written as text, so a member whose value is 1 gives "1".
            // Empty is not filtered here; ErrorCheck is what rejects it.
            return ((int)shainShaho.ShahoShubetsu).ToString();
        }

        /// <summary>
        /// 電子申請用の「種別」エラーチェックを行います。
        /// </summary>
        /// <param name="shainShaho"></param>
        /// <returns></returns>
        public static string ErrorCheck(TeishutsuModes teishutsuMode, BEShainShaho shainShaho, bool isAge70Hiyousha)
        {
            // 被用者届
            if (teishutsuMode == TeishutsuModes.Shaho && isAge70Hiyousha)
            {
                return string.Empty;
            }

            // ShubetsuType.Empty is the only value rejected.
            if (shainShaho.ShahoShubetsu == ShubetsuType.Empty)
            {
                return "「種別」が設定されていません。";
            }

            return string.Empty;
        }
    }
}
