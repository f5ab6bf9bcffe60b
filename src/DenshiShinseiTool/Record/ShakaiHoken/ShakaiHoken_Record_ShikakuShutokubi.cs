/*
 * Produces the acquisition date field as an era number plus a wareki date string, with Reiwa as
 * the era limit, and validates that a usable date exists. GetShikakuShutokubi prefers the health
 * insurance acquisition date and falls back to the pension date. It takes a date only when that
 * date's era index under the limit is 3 or more, and otherwise returns IntDate.Empty, which is
 * then formatted as the field. ErrorCheck rejects the case where both dates are empty, or where
 * both era indexes are 2 or less.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>資格取得日</summary>
    /// <note>
    ///  取得（該当）年月日
    ///　対象：被保険者資格取得届
    /// </note>
    internal static class ShakaiHoken_Record_ShikakuShutokubi
    {
        /// <summary>
        /// PCAの上限日付を設定
        /// </summary>
        private static PayIntDateTool.TORMETOEra s_LimitEra = PayIntDateTool.TORMETOEra.Reiwa;

        /// <summary>
        /// 資格取得日を返却します。
        /// </summary>
        /// <param name="shainShaho">社員社保情報</param>
        /// <returns>
        /// 「取得（該当）年月日」
        /// </returns>
        public static List<string> GetDataList(BEShainShaho shainShaho)
        {
            var retList = new List<string>();

            // 資格取得日の取得
            var shikakuShutokubi = GetShikakuShutokubi(shainShaho);

            var era = PayIntDateTool.GetShahoEraType(shikakuShutokubi, s_LimitEra);
            retList.Add(((int)era).ToString());
            retList.Add(PayIntDateTool.GetEraLimitWarekiString(shikakuShutokubi, s_LimitEra));
            return retList;
        }

        /// <summary>
        /// 資格取得日を取得します。
        /// </summary>
        /// <param name="shainShaho">社員社保情報</param>
        /// <remarks>
        /// 健保「取得（該当）年月日」が設定してあり、
        /// かつ平成以降（21以上）ならば、その値を返します
        /// 
        /// 健保「取得（該当）年月日」が未設定であり、
        /// かつ厚年「取得（該当）年月日」が設定してあり、
        /// かつ平成以降（21以上）ならば、その値を返します
        /// </remarks>
        /// <returns>取得（該当）年月日</returns>
        private static IntDate GetShikakuShutokubi(BEShainShaho shainShaho)
        {
            // A health insurance date below the era threshold does not end the search; the pension
            // date is still tried.
            if (!shainShaho.KenkoHokenShutokubi.IsEmpty())
            {
                var eraIndex = PayIntDateTool.GetLimitEraIndex(shainShaho.KenkoHokenShutokubi, s_LimitEra);

                if (eraIndex >= 3)      // >= 平成
                {
                    return shainShaho.KenkoHokenShutokubi;
                }
            }

            if (!shainShaho.KoseiNenkinShutokubi.IsEmpty())
            {
                var eraIndex = PayIntDateTool.GetLimitEraIndex(shainShaho.KoseiNenkinShutokubi, s_LimitEra);

                if (eraIndex >= 3)      // >= 平成
                {
                    return shainShaho.KoseiNenkinShutokubi;
                }
            }

            return IntDate.Empty; // 条件を満たすものがないので昭和以前の日付として空白を返す
        }

        /// <summary>
        /// 資格取得日の妥当性チェックを行います。
        /// </summary>
        /// <param name="shainShaho">社員社保情報</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(BEShainShaho shainShaho)
        {
            // 空白チェック
            if (shainShaho.KenkoHokenShutokubi.IsEmpty())
            {
                // Only both dates being empty is an error here; one set date is enough to go on to
                // the era check.
                if (shainShaho.KoseiNenkinShutokubi.IsEmpty())
                {
                    return "「取得（該当）年月日」が設定されていません。";
                }
            }

            // Both indexes are computed even when one date is empty, so the era rule passes when
            // either index is above 2, and GetLimitEraIndex's result for an empty date affects
            // this check.
            var kenkoEraIndex = PayIntDateTool.GetLimitEraIndex(shainShaho.KenkoHokenShutokubi, s_LimitEra);
            var kouseiEraIndex = PayIntDateTool.GetLimitEraIndex(shainShaho.KoseiNenkinShutokubi, s_LimitEra);

            // 形式チェック
            if (kenkoEraIndex <= 2 && kouseiEraIndex <= 2)
            {
                return "「取得（該当）年月日」が昭和以前で入力されています。";
            }

            return string.Empty;
        }

    }
}
