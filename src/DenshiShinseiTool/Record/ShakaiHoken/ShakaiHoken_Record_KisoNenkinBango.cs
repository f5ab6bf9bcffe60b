/*
 * Produces the two basic pension number entries of a row and checks that the number is present
 * when it is required. The number is split into a 4-character part and a 6-character part, each
 * written only for the Shaho and Kikin modes, with empty entries written for Kenpo.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 社会保険－基礎年金番号情報を取得するクラスです。
    /// </summary>
    static class ShakaiHoken_Record_KisoNenkinBango
    {
        /// <summary>
        /// 基礎年金番号情報取得
        /// </summary>
        /// <param name="shainShaho"></param>
        /// <returns></returns>
        public static List<string> GetDataList(TeishutsuModes teishutsuMode, BEShainShaho shainShaho)
        {
            List<string> tempDataList = new List<string>();
            // A missing number still produces two empty entries, so the later positions in the row
            // stay in place.
            if (string.IsNullOrEmpty(shainShaho.KisoNenkinNo))
            {
                tempDataList.Add(string.Empty);
                tempDataList.Add(string.Empty);
                return tempDataList;
            }

            // 前半4，後半6で分割する。
            var splittedNumbersKisonenkin = new List<string>
                {
                    shainShaho.KisoNenkinNo.Substring(0, 4),
                    shainShaho.KisoNenkinNo.Substring(4, 6)
                };
            // The number was split above into characters 0–3 and 4–9; for example, "1234567890"
            // gives "1234" and "567890". This needs at least 10 characters, or Substring throws. A
            // mode outside the three handled here adds no entries.
            foreach (var number in splittedNumbersKisonenkin)
            {
                // 年金事務所と基金へ提出する場合は出力、健保組合へ提出する場合は空がセットされる
                if (teishutsuMode == TeishutsuModes.Shaho || teishutsuMode == TeishutsuModes.Kikin)
                {
                    tempDataList.Add(number);
                }
                else if (teishutsuMode == TeishutsuModes.Kenpo)
                {
                    tempDataList.Add(string.Empty);
                }
            }
            return tempDataList;
        }

        /// <summary>
        /// 基礎年金番号チェック
        /// </summary>
        /// <param name="shainShaho"></param>
        /// <returns></returns>
        public static string ErrorCheck(TeishutsuModes teishutsuMode, BEShainShaho shainShaho, string myNumber)
        {
            // 健保組合向けの場合：出力しないためチェック不要
            // 基金向けの場合　：チェック不要
            // 共済組合＋年金機構向けの場合
            // ・マイナンバーが設定されている場合：出力しないためチェック不要
            // ・マイナンバーが設定されていない場合：必須チェック
            if (teishutsuMode == TeishutsuModes.Kenpo || teishutsuMode == TeishutsuModes.Kikin)
            {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(myNumber))
            {
                return string.Empty;
            }

            // Reached only for modes other than Kenpo and Kikin when no personal number is given;
            // only presence is checked.
            string errorMessage = string.Empty;
            if (!RecordTool.ErrorCheckEmpty(shainShaho.KisoNenkinNo, "「基礎年金番号」", ref errorMessage))
            {
                return errorMessage;
            }
            return string.Empty;
        }
    }
}
