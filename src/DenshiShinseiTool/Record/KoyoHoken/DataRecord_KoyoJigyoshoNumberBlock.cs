/*
 * Builds the three employment-insurance office number columns of a data record. KoumokuList gives
 * the column names, and GetDataList gives the values in the same order. The values are the three
 * parts returned by JigyoshoKanriRecord_JigyoshoInformation.GetKoyoJigyoshoNums. ErrorCheck adds
 * no messages of its own.
 */
using System.Collections.Generic;

using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// 事業所番号の部分レコードを生成します。
    /// </summary>
    internal static class DataRecord_KoyoJigyoshoNumberBlock
    {
        /// <summary>
        /// 項目名一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>
                {
                    "事業所番号（安定所番号）",
                    "事業所番号（一連番号）",
                    "事業所番号（CD）",
                };
            }
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList(BEKoyoHoken koyoHoken)
        {
            // Each element comes from a fresh call to GetKoyoJigyoshoNums and is then indexed. The
            // first value is zero-padded to four characters when it is non-empty (for example "13"
            // becomes "0013"). The other two values pass through as stored.
            return new List<string>
            {
                JigyoshoKanriRecord_JigyoshoInformation.GetKoyoJigyoshoNums(koyoHoken)[0],
                JigyoshoKanriRecord_JigyoshoInformation.GetKoyoJigyoshoNums(koyoHoken)[1],
                JigyoshoKanriRecord_JigyoshoInformation.GetKoyoJigyoshoNums(koyoHoken)[2],
            };
        }

        /// <summary>
        /// レコードデータのエラーチェックを行います。
        /// </summary>
        public static List<string> ErrorCheck(BEKoyoHoken koyoHoken)
        {
            // No rule is checked here, so the caller always gets an empty list.
            List<string> errorMessages = new List<string>();

            return errorMessages;
        }
    }
}
