/*
 * Turns one birth date into four Japanese-era columns: era, year, month and day. They come from
 * IntDate.ToWarekiString and follow the order of KoumokuList. The check reports at most one
 * message for the whole date.
 */
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken {
    /// <summary>
    /// 生年月日ブロックのレコードが作れます。
    /// </summary>
    internal static class DataRecord_BirthdayBlock {
        #region プロパティ

        /// <summary>
        /// 生年月日ブロックの項目名の一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList {
            get {
                return new List<string> {
                    "生年月日（元号）",
                    "生年月日（年）",
                    "生年月日（月）",
                    "生年月日（日）"
                };
            }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 生年月日ブロックのレコードを取得します。
        /// </summary>
        /// <param name="birthday">生年月日</param>
        /// <returns>生年月日ブロックのレコード</returns>
        public static List<string> GetDataList(IntDate birthday) {
            // All four columns format the same IntDate with different patterns, so they always
            // describe one date.
            return new List<string> {
                birthday.ToWarekiString("gg"),
                birthday.ToWarekiString("yy"),
                birthday.ToWarekiString("MM"),
                birthday.ToWarekiString("dd")
            };
        }

        /// <summary>
        /// 入力チェックを行い、エラーメッセージの一覧を取得します。
        /// </summary>
        /// <param name="birthday">生年月日</param>
        /// <returns>エラーメッセージの一覧</returns>
        public static List<string> ErrorCheck(IntDate birthday) {
            List<string> errorMessages = new List<string>();
            string errorMessage = string.Empty;

            // The full "ggyyMMdd" era string goes to RecordTool.ErrorCheckEmpty as one value. An
            // empty date gives one message, not four.
            if (!RecordTool.ErrorCheckEmpty(birthday.ToWarekiString("ggyyMMdd"), "「生年月日」", ref errorMessage)) {
                errorMessages.Add(errorMessage);
            }
            return errorMessages;
        }

        #endregion メソッド
    }
}
