/*
 * Splits the employment insurance insured-person number into three columns of 4, 6 and 1
 * characters, and checks it. GetDataList and ErrorCheck both take isNeccessary from the caller.
 * When it is false, the record holds three empty strings and no errors are reported. Both methods
 * use SplitKoyoHihokenshaNo, so the columns written are the same parts that were checked.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken {
    /// <summary>
    /// 雇用保険被保険者番号ブロックのレコードが作れます。
    /// </summary>
    internal static class DataRecord_KoyoHihokenshaNoBlock {
        #region フィールド

        private const int Number1Count = 4;
        private const int Number2Count = 6;
        private const int Number3Count = 1;

        #endregion フィールド

        #region プロパティ

        /// <summary>
        /// 雇用保険被保険者番号ブロックの項目名の一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList {
            get {
                return new List<string> {
                    "被保険者番号4桁",
                    "被保険者番号6桁",
                    "被保険者番号CD"
                };
            }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// 雇用保険被保険者番号ブロックのレコードを取得します。
        /// </summary>
        /// <param name="shainKoyo">社員雇用</param>
        /// <returns>雇用保険被保険者番号ブロックのレコード</returns>
        public static List<string> GetDataList(bool isNeccessary, BEShainKoyo shainKoyo) {
            List<string> dataList = new List<string>();
            if (isNeccessary) {
                // Only the first three parts are written. A fourth part from the split is dropped
                // from the record.
                List<string> koyoHiho = SplitKoyoHihokenshaNo(shainKoyo.KoyoHihokenshaNo);
                dataList.Add(koyoHiho[0]);
                dataList.Add(koyoHiho[1]);
                dataList.Add(koyoHiho[2]);
            } else {
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
            }

            return dataList;
        }

        /// <summary>
        /// 入力チェックを行い、エラーメッセージの一覧を取得します。
        /// </summary>
        /// <param name="shainKoyo">社員雇用</param>
        /// <returns>エラーメッセージの一覧</returns>
        public static List<string> ErrorCheck(bool isNeccessary, BEShainKoyo shainKoyo) {
            string errorMessage = string.Empty;
            List<string> errorMessages = new List<string>();

            if (!isNeccessary) {
                return errorMessages;
            }
            
            // An empty number gives only the emptiness message and returns before any splitting.
            if (!RecordTool.ErrorCheckEmpty(shainKoyo.KoyoHihokenshaNo, "「社員情報の登録」で雇用保険の「被保険者番号」", ref errorMessage)) {
                errorMessages.Add(errorMessage);
                return errorMessages;
            }

            // Each part is checked with its own size, 4, 6 or 1. The || stops at the first failing
            // part, and its message is replaced by the single format message below.
            List<string> koyoHiho = SplitKoyoHihokenshaNo(shainKoyo.KoyoHihokenshaNo);
            // 被保険者番号4桁チェック
            if ((FdDataConverter.CheckFdData(koyoHiho[0], "「社員情報の登録」で雇用保険の「被保険者番号」", 4, false, true, FdDataAllowTextFlags.Hankaku, ref errorMessage) == false) 
                || (FdDataConverter.CheckFdData(koyoHiho[1], "「社員情報の登録」で雇用保険の「被保険者番号」", 6, false, true, FdDataAllowTextFlags.Hankaku, ref errorMessage) == false)
                || (FdDataConverter.CheckFdData(koyoHiho[2], "「社員情報の登録」で雇用保険の「被保険者番号」", 1, false, true, FdDataAllowTextFlags.Hankaku, ref errorMessage) == false)) {                
                errorMessage = "「社員情報の登録」で雇用保険の「被保険者番号」の文字数に誤りがあります。4桁-6桁-1桁の形式で入力してください。";
                errorMessages.Add(errorMessage);
                return errorMessages;
            }
            return errorMessages;
        }

        /// <summary>
        /// 被保険者番号を4-6-1で分割します。
        /// </summary>
        /// <param name="koyoHihokenshaNo">被保険者番号</param>
        /// <returns>分割した被保険者番号</returns>
        private static List<string> SplitKoyoHihokenshaNo(string koyoHihokenshaNo) {
            List<string> splitedKoyoHiho = new List<string>();

            // With hyphens present the number is split exactly at them, so "12-345678-9" gives
            // "12", "345678", "9". Without hyphens it is cut at offsets 0, 4, 10 and 11. Anything
            // past the eleventh character becomes a fourth part through Substring.
            if (koyoHihokenshaNo.Contains('-')) {
                splitedKoyoHiho = koyoHihokenshaNo.Split('-').ToList();

            } else {
                int countSplitedBrank = 0;       
                if (0 < koyoHihokenshaNo.Length) {
                    splitedKoyoHiho.Add(koyoHihokenshaNo.GetSubString(0, 4));
                    countSplitedBrank += 4;
                }
                if (koyoHihokenshaNo.Length > countSplitedBrank) {
                    splitedKoyoHiho.Add(koyoHihokenshaNo.GetSubString(countSplitedBrank, 6));
                    countSplitedBrank += 6;
                }
                if (koyoHihokenshaNo.Length > countSplitedBrank) {
                    splitedKoyoHiho.Add(koyoHihokenshaNo.GetSubString(countSplitedBrank, 1));
                    countSplitedBrank += 1;
                }
                if (koyoHihokenshaNo.Length > countSplitedBrank) {
                    splitedKoyoHiho.Add(koyoHihokenshaNo.Substring(countSplitedBrank));
                }
            }

            // The list is padded to at least three entries, so callers can always read indexes 0
            // to 2, even for short or empty input.
            while (splitedKoyoHiho.Count < 3) {
                splitedKoyoHiho.Add(string.Empty);
            }

            // Only the first part is left-padded with '0' to four characters, so "12-345678-9"
            // becomes "0012", "345678", "9". The other parts are left as they are.
            if (!string.IsNullOrEmpty(splitedKoyoHiho[0])) {
                splitedKoyoHiho[0] = StringTool.PadLeft(splitedKoyoHiho[0], 4, '0');
            }
            return splitedKoyoHiho;
        }

        #endregion メソッド
    }
}
