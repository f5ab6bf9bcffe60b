/*
 * Builds the columns that open every data record: the form type, the public employment security
 * office number and the personal number. GetDataList places the values in the order of
 * KoumokuList. ErrorCheck has nothing to validate.
 */
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// データの始め側に共通する部分レコードを生成します。
    /// </summary>
    internal static class DataRecord_PrefixBlock
    {
        /// <summary>
        /// 項目名一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>()
                {
                    "帳票種別",
                    "安定所番号",
                    "個人番号",
                };
            }
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList(string shubetsu, string myNumber)
        {
            // The middle column, the office number, is always written as an empty string. Only the
            // form type and the personal number come from the caller.
            return new List<string>()
            {
                shubetsu,
                string.Empty,
                myNumber,
            };
        }

        /// <summary>
        /// レコードデータのエラーチェックを行います。
        /// </summary>
        public static List<string> ErrorCheck()
        {
            // Always returns an empty list; this block has no checks.
            List<string> errorMessages = new List<string>();

            return errorMessages;
        }
    }
}
