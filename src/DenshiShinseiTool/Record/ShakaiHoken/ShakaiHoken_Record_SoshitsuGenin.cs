/*
 * Maps the ShahoSoshitsuGeninType of a BEShikakuSoshitsu to the loss-reason code sent
 * electronically, and checks that a mappable reason is chosen. Only five members have codes; any
 * other value makes GetData throw.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 電子申請用の「資格喪失（不該当）原因」情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_SoshitsuGenin
    {
        /// <summary>
        /// 電子申請用の「資格喪失（不該当）原因」情報を返します。
        /// </summary>
        /// <param name="shikakuSoshitsu"></param>
        /// <returns></returns>
        public static string GetData(BEShikakuSoshitsu shikakuSoshitsu)
        {
            // Throws TormetoArgumentException for Empty, other or any unmapped member, so callers
            // must run ErrorCheck first.
            return GetSoshitsuGenin(shikakuSoshitsu.ShahoSoshitsuGenin);
        }

        /// <summary>
        /// 電子申請用の「資格喪失（不該当）原因」情報のエラーチェックを行います。
        /// </summary>
        /// <param name="shikakuSoshitsu"></param>
        /// <returns></returns>
        public static string ErrorCheck(BEShikakuSoshitsu shikakuSoshitsu)
        {
            // Rejects only Empty and other. Any member outside the five mapped cases would pass
            // this check but still throw in GetData.
            if (shikakuSoshitsu.ShahoSoshitsuGenin == ShahoSoshitsuGeninType.Empty
                || shikakuSoshitsu.ShahoSoshitsuGenin == ShahoSoshitsuGeninType.other)
            {
                return "「喪失（不該当）原因」は「設定しない」または「その他」以外を選択してください。";
            }

            return string.Empty;
        }

        /// <summary>
        /// 資格喪失原因を返します。
        /// </summary>
        /// <param name="geninType"></param>
        /// <returns></returns>
        private static string GetSoshitsuGenin(ShahoSoshitsuGeninType geninType)
        {
            // Codes are taishoku 4, sibo 5, taishoku75 7, shogai 9 and sedai 11. The numbers are
            // not consecutive.
            switch (geninType)
            {
                case ShahoSoshitsuGeninType.taishoku:
                    return "4";
                case ShahoSoshitsuGeninType.sibo:
                    return "5";
                case ShahoSoshitsuGeninType.taishoku75:
                    return "7";
                case ShahoSoshitsuGeninType.shogai:
                    return "9";
                case ShahoSoshitsuGeninType.sedai:
                    return "11";
                default:
                    throw new TormetoArgumentException("想定外の資格喪失の原因が指定されました。");
            }
        }
    }
}
