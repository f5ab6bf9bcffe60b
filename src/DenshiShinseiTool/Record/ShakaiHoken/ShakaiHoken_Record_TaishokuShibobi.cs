/*
 * Produces the retirement-or-death date as two send fields, an era code followed by the wareki
 * date string. The date is chosen by loss reason: sibo takes ShikakuSoshitsu.Deathday, taishoku
 * takes Shain.TaishokuDate, and other reasons give empty. A chosen date whose era index against
 * the Reiwa limit is 2 or less is also dropped.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;
using TORMETO.BaseFramework;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 電子申請用の「退職年月日又は死亡年月日」
    /// 「免除該当者の警察官若しくは消防吏員区分 元号区分」情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_TaishokuShibobi
    {
        /// <summary>
        /// 元号の上限
        /// </summary>
        private const PayIntDateTool.TORMETOEra LimitEra = PayIntDateTool.TORMETOEra.Reiwa;

        /// <summary>
        /// 電子申請用の「退職年月日又は死亡年月日」
        /// 「免除該当者の警察官若しくは消防吏員区分 元号区分」情報を
        /// Listの形式で返します。
        /// </summary>
        /// <param name="shikakuSoshitsuShain"></param>
        /// <returns></returns>
        public static List<string> GetDataList(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            // The list always gets two entries.
            List<string> dataList = new List<string>(); //返却用DataList

            IntDate sosshitsuDate = GetTaishokuShibobi(shikakuSoshitsuShain);                 //退職年月日又は死亡年月日

            if (sosshitsuDate.IsEmpty())
            {
                dataList.Add(string.Empty);   // 退職年月日又は死亡年月日
                dataList.Add(string.Empty);   // 元号区分
            }
            else
            {
                // The era code goes before the date string, both capped at LimitEra, in the same
                // way as the loss-date record.
                PayIntDateTool.ShahoEraType gengoKbn = PayIntDateTool.GetShahoEraType(sosshitsuDate, LimitEra);
                dataList.Add(((int)gengoKbn).ToString());   // 退職年月日又は死亡年月日 元号 
                dataList.Add(PayIntDateTool.GetEraLimitWarekiString(sosshitsuDate, LimitEra));  // 退職年月日又は死亡年月日 和暦
            }

            return dataList;
        }

        /// <summary>
        /// 喪失事由が「退職時（不該当の場合）」「死亡時（不該当の場合）」以外なら空指定
        /// </summary>
        private static IntDate GetTaishokuShibobi(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            IntDate intDate = IntDate.Empty;
            // Reads the loss reason through shikakuSoshitsuShain.ShikakuSoshitsu, so both that
            // object and Shain must be non-null for the date lookups.
            switch (shikakuSoshitsuShain.ShikakuSoshitsu.ShahoSoshitsuGenin)
            {
                case ShahoSoshitsuGeninType.sibo:

                    // 死亡時（不該当の場合）の場合は「死亡年月日」
                    intDate = shikakuSoshitsuShain.ShikakuSoshitsu.Deathday;
                    break;
                case ShahoSoshitsuGeninType.taishoku:

                    // 退職時（不該当の場合）の場合は「退職年月日」
                    intDate = shikakuSoshitsuShain.Shain.TaishokuDate;

                    break;
                // 上記以外の場合なら対象外
                default:
                    // Other reasons, including taishoku75, return immediately without the era
                    // test.
                    return IntDate.Empty;
            }

            // An empty date skips the index lookup. A set date with era index 2 or less is
            // dropped, the same cut as the 3 or more rule in the loss-date record.
            if (intDate.IsEmpty() == false && PayIntDateTool.GetLimitEraIndex(intDate, LimitEra) <= 2)
            {
                return IntDate.Empty;
            }

            return intDate;

        }
    }
}
