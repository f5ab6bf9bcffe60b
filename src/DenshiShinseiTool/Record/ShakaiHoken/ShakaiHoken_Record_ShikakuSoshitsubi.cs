/*
 * Produces the qualification-loss date as two send fields, an era code followed by the wareki date
 * string, and checks that a loss date exists. GetShikakuSoshitsubi prefers the health insurance
 * loss date and falls back to the pension loss date. Each date is used only if its era index
 * against the Reiwa limit is 3 or more. Both the data and the check skip the 70-plus employee
 * notice in Shaho mode. The check only tests that at least one date is set; it does not apply the
 * era test.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;

using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 電子申請用の「資格喪失（不該当)年月日」「元号区分」情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_ShikakuSoshitsubi
    {
        /// <summary>
        /// 元号の上限
        /// </summary>
        private const PayIntDateTool.TORMETOEra LimitEra = PayIntDateTool.TORMETOEra.Reiwa;

        /// <summary>
        /// 対象となる DataList
        /// </summary>
        /// <param name="teishutsuMode"></param>
        /// <param name="shainShaho"></param>
        /// <param name="isAge70Hiyosha"></param>
        /// <returns></returns>
        public static List<string> GetDataList(TeishutsuModes teishutsuMode, BEShainShaho shainShaho, bool isAge70Hiyosha)
        {
            // The list always ends up with two entries.
            List<string> dataList = new List<string>(); //返却用DataList

            IntDate sosshitsuDate = GetShikakuSoshitsubi(teishutsuMode, shainShaho, isAge70Hiyosha);                                //喪失年月日

            // Empty covers both the exempt case and the case where no date passes the era test;
            // either gives two blank fields.
            if (sosshitsuDate.IsEmpty())
            {
                dataList.Add(string.Empty);   // 喪失年月日
                dataList.Add(string.Empty); // 元号区分
            }
            else
            {
                // The era code is added before the date string, and both are computed with
                // LimitEra as the cap. In the empty branch both fields are blank, so the order
                // there cannot be seen.
                PayIntDateTool.ShahoEraType gengoKbn = PayIntDateTool.GetShahoEraType(sosshitsuDate, LimitEra);
                dataList.Add(((int)gengoKbn).ToString());   // 資格喪失の年月日 元号 
                dataList.Add(PayIntDateTool.GetEraLimitWarekiString(sosshitsuDate, LimitEra));  // 資格喪失の年月日 和暦
            }

            return dataList;
        }

        /// <summary>
        /// 資格喪失年月日の取得
        /// </summary>
        private static IntDate GetShikakuSoshitsubi(TeishutsuModes teishutsuMode, BEShainShaho shainShaho, bool isAge70Hiyosha)
        {
            // 被用者届70歳以上は対象外
            if (teishutsuMode == TeishutsuModes.Shaho && isAge70Hiyosha)
            {
                // Shaho mode with the 70-plus flag sends no loss date at all.
                return IntDate.Empty;
            }

            // 健康保険喪失年月日
            if (shainShaho.KenkoHokenSoshitsubi.IsEmpty() == false)
            {
                int eraIndex = PayIntDateTool.GetLimitEraIndex(shainShaho.KenkoHokenSoshitsubi, LimitEra);
                // A set health insurance date with an era index below 3 is ignored rather than
                // returned, and the pension date is tried next.
                if (3 <= eraIndex)
                {
                    return shainShaho.KenkoHokenSoshitsubi;
                }
            }
            // 厚生年金喪失年月日
            if (shainShaho.KoseiNenkinSoshitsubi.IsEmpty() == false)
            {
                int eraIndex = PayIntDateTool.GetLimitEraIndex(shainShaho.KoseiNenkinSoshitsubi, LimitEra);
                if (3 <= eraIndex)
                {
                    // Used only when the health insurance date is empty or failed the era test.
                    return shainShaho.KoseiNenkinSoshitsubi;
                }
            }

            // Neither date set or qualifying; GetDataList turns this into two blank fields.
            return IntDate.Empty;
        }

        /// <summary>
        /// 電子申請用の「資格喪失年月日」情報のエラーチェックを行います。
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shainShaho">社員社保</param>
        /// <param name="isAge70Hiyosha">７０歳以上被用者届の判定</param>
        /// <returns>エラーメッセージ</returns>
        public static string ErrorCheck(TeishutsuModes teishutsuMode, BEShainShaho shainShaho, bool isAge70Hiyosha)
        {
            string errorMessage = string.Empty;                         //エラーメッセージ

            // Returns the message set by the helper, or an empty string when the helper reports
            // success.
            if (ErrorCheckShikakuSoshitsubi(teishutsuMode, shainShaho, isAge70Hiyosha, ref errorMessage) == false)
            {
                return errorMessage;
            }

            return string.Empty;
        }

        /// <summary>
        /// 省略不可
        /// </summary>
        private static bool ErrorCheckShikakuSoshitsubi(TeishutsuModes teishutsuModes, BEShainShaho shainShaho, bool isAge70Hiyosha, ref string errorMessage)
        {
            // 被用者届の７０歳以上
            if (teishutsuModes == TeishutsuModes.Shaho && isAge70Hiyosha)
            {
                // The exempt case passes without any date, matching the blank fields GetDataList
                // sends.
                return true;
            }

            // 共に空欄なら
            if (shainShaho.KenkoHokenSoshitsubi.IsEmpty() && shainShaho.KoseiNenkinSoshitsubi.IsEmpty())
            {
                // Fails only when both dates are empty. A date that fails the era test in
                // GetShikakuSoshitsubi still passes here, and GetDataList then sends blanks for
                // it.
                errorMessage = "「喪失年月日」が設定されていません。";
                return false;
            }

            return true;

        }
    }
}
