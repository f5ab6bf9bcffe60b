/*
 * Builds and checks the single column of the employment insurance record that names the
 * destination office. GetDataList and ErrorCheckAnteisho pick the source field in the same way:
 * EGov reads KoyoHokenJoho.Anteisho, Myna reads KoyoHokenJoho.MynaAnteisho, and any other
 * character-code type throws TormetoArgumentException. KoumokuList has one name, and GetDataList
 * returns one value to match it. ErrorCheck always runs the generic FdDataConverter.CheckFdData
 * test. It runs the stricter character-set test only when additionalChecksDenshiShinsei is true.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Tool;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken {
    /// <summary>
    /// あて先のレコードが作れます。
    /// </summary>
    internal static class DataRecord_Atesaki {
        #region プロパティ

        /// <summary>
        /// あて先の項目名の一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList {
            // A new list is built on every get, so a caller that changes the returned list does
            // not affect later callers.
            get { return new List<string> { "あて先" }; }
        }

        #endregion プロパティ

        #region メソッド

        /// <summary>
        /// あて先のレコードを取得します。
        /// </summary>
        /// <param name="koyoHoken">雇用保険</param>
        /// <returns>あて先のレコード</returns>
        public static List<string> GetDataList(BEKoyoHoken koyoHoken, FdUsableCharactorCodeType usableCharactorCodeType) {
            List<string> dataList = new List<string>();

            // This branch has to choose the same field as ErrorCheckAnteisho, so that the value
            // written is the value that was checked.
            if (usableCharactorCodeType == FdUsableCharactorCodeType.EGov) {
                dataList.Add(koyoHoken.KoyoHokenJoho.Anteisho);
            } else if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna) {
                dataList.Add(koyoHoken.KoyoHokenJoho.MynaAnteisho);
            } else {
                throw new TormetoArgumentException("想定外のusableCharactorCodeTypeが指定されました。");
            }
            return dataList;
        }

        /// <summary>
        /// 入力チェックを行い、エラーメッセージの一覧を取得します。
        /// </summary>
        /// <param name="koyoHoken">雇用保険</param>
        /// <returns>エラーメッセージの一覧</returns>
        public static List<string> ErrorCheck(BEKoyoHoken koyoHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType) {
            List<string> errorMessages = new List<string>();
            // The message starts empty and is added only when the check fails, so a passing value
            // gives an empty list.
            string errorMessage = string.Empty;

            if (!ErrorCheckAnteisho(koyoHoken, additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage)) {
                errorMessages.Add(errorMessage);
            }
            return errorMessages;
        }

        /// <summary>
        /// 「公共職業安定所名」項目のエラーチェックを行い、戻り値に入力チェック結果。
        /// 引数の「errorMessage」にエラー内容を設定します。
        /// </summary>
        /// <param name="koyoHoken">雇用保険</param>
        /// <param name="errorMessage">エラー内容</param>
        /// <returns>
        ///  true = 正常
        ///  false = 入力エラー
        /// </returns>
        private static bool ErrorCheckAnteisho(BEKoyoHoken koyoHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage) {
            string value;

            if (usableCharactorCodeType == FdUsableCharactorCodeType.EGov) {
                value = koyoHoken.KoyoHokenJoho.Anteisho;
            } else if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna) {
                value = koyoHoken.KoyoHokenJoho.MynaAnteisho;
            } else {
                throw new TormetoArgumentException("想定外のusableCharactorCodeTypeが指定されました。");
            }

            // The field is checked with 20 and the Zenkaku flag. If this fails, the method returns
            // at once and keeps the message CheckFdData wrote into errorMessage. The later checks
            // see only values that passed here.
            if (FdDataConverter.CheckFdData(value, "「雇用保険の登録」で「雇用保険情報」タブの「公共職業安定所名」", 20, false, false, FdDataAllowTextFlags.Zenkaku, ref errorMessage, null) == false) {
                return false;
            }

            // When the extra electronic-filing checks are off, the generic check above is the only
            // one.
            if (!additionalChecksDenshiShinsei) {
                return true;
            }
            bool validDataForDenshiShinsei; 
            // EGov values go through DenshiShinseiDataChecker.CheckData with both flags true, and
            // Myna values go through CheckDataUtf8. Only the boolean result decides.
            if (usableCharactorCodeType == FdUsableCharactorCodeType.EGov) {
                validDataForDenshiShinsei = DenshiShinseiDataChecker.CheckData(value, true, true);
            } else if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna) {
                List<string> errorKmokus = new List<string>();
                validDataForDenshiShinsei = DenshiShinseiDataChecker.CheckDataUtf8(value, ref errorKmokus);
            } else {
                throw new TormetoArgumentException("想定外のusableCharactorCodeTypeが指定されました。");
            }
            if (!validDataForDenshiShinsei) {
                // This replaces any text CheckFdData left in errorMessage, so the caller sees only
                // the invalid-character message.
                errorMessage = "「雇用保険の登録」で「雇用保険情報」タブの「公共職業安定所名」に使用できない文字が含まれています。";
                return false;
            }
            return true;
        }

        #endregion メソッド
    }
}
