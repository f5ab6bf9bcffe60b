/*
 * Maps the ShahoShutokuType of a BEShikakuShutoku to the acquisition category code sent
 * electronically, and checks that a sendable category is chosen. GetData and ErrorCheck share the
 * Shaho 70-plus exemption, which yields an empty field and no error.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 電子申請用の「健康保険（船員保険）取得区分」
    /// 情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_ShutokuKubun
    {
        /// <summary>
        /// 電子申請用の「健康保険（船員保険）取得区分」情報を返します。
        /// </summary>
        /// <param name="shikakuShutoku"></param>
        /// <returns></returns>
        public static string GetData(TeishutsuModes teishutsuMode, BEShikakuShutoku shikakuShutoku, bool isAge70Hiyousha)
        {
            // 被用者届かつ70歳以上被用者届の場合
            if (teishutsuMode == TeishutsuModes.Shaho && isAge70Hiyousha)
            {
                // The exempt notice sends an empty field without looking at ShahoShutoku.
                return string.Empty;
            }

            return GetShutokuKubun(shikakuShutoku.ShahoShutoku);
        }

        /// <summary>
        /// 取得区分コード
        /// </summary>
        /// <param name="shutokuType">取得区分</param>
        /// <returns>取得区分コード</returns>
        private static string GetShutokuKubun(ShahoShutokuType shutokuType)
        {
            // TenkanKu and NaiTenkanKu both give "1", hiyou35 gives "3" and hiyou54 gives "4". No
            // case yields "2".
            switch (shutokuType)
            {
                case ShahoShutokuType.TenkanKu:
                case ShahoShutokuType.NaiTenkanKu:
                    // 編入
                    return "1";
                case ShahoShutokuType.hiyou35:
                    // 三五日未満
                    return "3";
                case ShahoShutokuType.hiyou54:
                    // 五四日未満
                    return "4";
                // Empty and seni70 give a blank field instead of throwing. ErrorCheck reports
                // these two values as errors.
                case ShahoShutokuType.Empty:
                case ShahoShutokuType.seni70:
                    return string.Empty;
                default:
                    // Any member not listed above throws, so a new ShahoShutokuType member needs
                    // its own case here.
                    throw new TormetoArgumentException("想定外の社会保険取得区分が指定されました。");
            }
        }

        /// <summary>
        /// 電子申請用の「健康保険（船員保険）取得区分」エラーチェックを行います。
        /// </summary>
        /// <param name="shikakuShutoku"></param>
        /// <returns></returns>
        public static string ErrorCheck(TeishutsuModes teishutsuMode, BEShikakuShutoku shikakuShutoku, bool isAge70Hiyousha)
        {
            // 被用者届かつ70歳以上被用者届の場合
            if (teishutsuMode == TeishutsuModes.Shaho && isAge70Hiyousha)
            {
                return string.Empty;
            }

            var shutokuType = shikakuShutoku.ShahoShutoku;

            // Rejects exactly the two values that GetShutokuKubun maps to a blank field.
            if (shutokuType == ShahoShutokuType.Empty
                || shutokuType == ShahoShutokuType.seni70)
            {
                return "「取得区分」は「設定しない」または「70歳以上」以外を選択してください。";
            }

            return string.Empty;
        }
    }
}
