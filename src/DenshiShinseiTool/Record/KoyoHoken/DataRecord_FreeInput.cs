/*
 * Fills the applicant's free-input column with the employee code. The block has no checks of its
 * own.
 */
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken {
    /// <summary>
    /// 申請用自由入力のレコードが作れます。
    /// </summary>
    internal static class DataRecord_FreeInput {
        #region プロパティ

        /// <summary>
        /// 申請用自由入力の項目名の一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList {
            get {
                return new List<string> {
                    "申請者用自由入力欄"
                };
            }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 申請用自由入力のレコードを取得します。
        /// </summary>
        /// <param name="code">社員コード</param>
        /// <returns>申請用自由入力のレコード</returns>
        public static List<string> GetDataList(string code) {
            // The code is kept only if it consists solely of ASCII letters and digits. "A123" is
            // written as is, "A-123" becomes an empty string, and an empty code matches and stays
            // empty.
            return new List<string> {
                Regex.IsMatch(code, "^[a-zA-Z0-9]*$") ? code : string.Empty
            };
        }

        /// <summary>
        /// 入力チェックを行い、エラーメッセージの一覧を取得します。
        /// </summary>
        /// <returns>エラーメッセージの一覧</returns>
        public static List<string> ErrorCheck() {
            // Returns a new empty list, so this block never adds input errors.
            return new List<string>();
        }

        #endregion メソッド
    }
}
