/*
 * Builds the two send fields for the reasons an insurance card cannot be returned, read from a
 * BEShikakuSoshitsu record. The HokenshoKaishuTenpu value always comes first and
 * HokenshoKaishuHenfuno second.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 電子申請用の「被保険者証回収不能の理由 天付等」
    /// 「被保険者証回収不能の理由 変封・返納無」情報の出力、
    /// エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_HokenshoKaishu
    {
        /// <summary>
        /// list形式で返します
        /// </summary>
        /// <param name="teishutsuMode"></param>
        /// <param name="shikakuSoshitsu"></param>
        /// <returns></returns>
        public static List<string> GetDataList(TeishutsuModes teishutsuMode, BEShikakuSoshitsu shikakuSoshitsu)
        {
            List<string> sendingDataList = new List<string>();

            // In Kikin mode both fields are sent empty whatever the record holds, so the list has
            // two entries in either mode.
            if (teishutsuMode == TeishutsuModes.Kikin)
            {
                sendingDataList.Add(string.Empty);
                sendingDataList.Add(string.Empty);
            }
            else
            {
                // Zero means the value is unset and becomes an empty string; any other number is
                // written with ToString, so 1 becomes "1".
                sendingDataList.Add(shikakuSoshitsu.HokenshoKaishuTenpu == 0 ? string.Empty : shikakuSoshitsu.HokenshoKaishuTenpu.ToString());
                sendingDataList.Add(shikakuSoshitsu.HokenshoKaishuHenfuno == 0 ? string.Empty : shikakuSoshitsu.HokenshoKaishuHenfuno.ToString());                
            }

            return sendingDataList;
        }
    }
}
