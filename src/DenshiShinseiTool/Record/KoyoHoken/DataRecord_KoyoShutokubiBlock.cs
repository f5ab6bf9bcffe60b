/*
 * Builds the four columns for the date the insured person acquired their status. The date is split
 * into era, year, month and day with IntDate.ToWarekiString, in the same order as KoumokuList.
 * ErrorCheck reports a single message when the formatted date comes out empty.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// 被保険者資格取得年月日の部分レコードを生成します。
    /// </summary>
    internal static class DataRecord_KoyoShutokubiBlock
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
                    "資格取得年月日（元号）",
                    "資格取得年月日（年）",
                    "資格取得年月日（月）",
                    "資格取得年月日（日）",
                };
            }
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList(IntDate koyoShutokubi)
        {
            // Each column uses one format part of the same date: "gg" for the era, "yy" for the
            // year, "MM" for the month and "dd" for the day. The list order must stay aligned with
            // the four names in KoumokuList.
            return new List<string>
            {
                koyoShutokubi.ToWarekiString("gg"),
                koyoShutokubi.ToWarekiString("yy"),
                koyoShutokubi.ToWarekiString("MM"),
                koyoShutokubi.ToWarekiString("dd"),
            };
        }

        /// <summary>
        /// レコードデータのエラーチェックを行います。
        /// </summary>
        public static List<string> ErrorCheck(IntDate koyoShutokubi)
        {
            List<string> errorMessages = new List<string>();

            string errorMessage = string.Empty;
            // The check runs on the whole "ggyyMMdd" string rather than on each part. One
            // emptiness test therefore covers all four columns and yields at most one message.
            if (!RecordTool.ErrorCheckEmpty(koyoShutokubi.ToWarekiString("ggyyMMdd"), "「資格取得年月日」", ref errorMessage))
            {
                errorMessages.Add(errorMessage);
                return errorMessages;
            }

            return errorMessages;
        }
    }
}
