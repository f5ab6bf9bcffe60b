/*
 * Builds the five columns that close every data record: a remarks column, then the era, year,
 * month and day of the confirmation notice. All five values are written empty, and ErrorCheck has
 * no rules.
 */
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// データの終わり側に共通する部分レコードを生成します。
    /// </summary>
    internal static class DataRecord_SuffixBlock
    {
        /// <summary>
        /// 項目名一覧を取得します。
        /// </summary>
        public static List<string> GetKoumokuList(bool isShikakushutoku)
        {
            // Only the first column name changes with isShikakushutoku. With true it is the
            // general remarks label; with false it is the examiner label. The remaining four names
            // are fixed.
            return new List<string>
            {
                (isShikakushutoku ? "備考欄（備考）" : "備考欄（審査者）"),
                "確認通知年月日（元号）",
                "確認通知年月日（年）",
                "確認通知年月日（月）",
                "確認通知年月日（日）",
            };
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList()
        {
            // All five values are empty strings. This matches the five names, so the column count
            // stays equal whatever isShikakushutoku is.
            return new List<string>
            {
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,

            };
        }

        /// <summary>
        /// レコードデータのエラーチェックを行います。
        /// </summary>
        public static List<string> ErrorCheck()
        {
            // Always returns an empty list.
            List<string> errorMessages = new List<string>();

            return errorMessages;
        }
    }
}
