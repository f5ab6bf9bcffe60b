/*
 * Builds and checks the one-column establishment name. The header reads differently for
 * acquisition and loss records. GetDataList sends Myna names through
 * FdDataConverter.ConvertValueForMyna first, and then, for both types, through
 * RecordTool.ConvertForUnicodeLength with UnicodeLengthJigyoshoMei. ErrorCheckJigyoshoMei applies
 * the same conversions before calling CheckFdData, so it checks the value that will be written,
 * not the stored name.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken {
    /// <summary>
    /// 事業所名のレコードが作れます。
    /// </summary>
    internal static class DataRecord_JigyoshoMei {
        #region フィールド

        /// <summary>
        /// This length is passed to RecordTool.ConvertForUnicodeLength for both output and
        /// checking, so the two stay in step when it changes.
        /// </summary>
        private const int UnicodeLengthJigyoshoMei = 34;
        #endregion フィールド
        #region メソッド

        /// <summary>
        /// 事業所名の項目名の一覧を取得します。
        /// </summary>
        /// <param name="isShikakushutoku">取得情報かどうか</param>        
        /// <returns>事業所名の項目名の一覧</returns>
        public static List<string> GetKoumokuList(bool isShikakushutoku) {
            // Acquisition records use the header "事業所名"; all others use "事業所名称".
            if (isShikakushutoku) {
                return new List<string> { "事業所名" };
            }
            return new List<string> { "事業所名称" };
        }

        /// <summary>
        /// 事業所名のレコードを取得します。
        /// </summary>
        /// <param name="koyoHoken">雇用保険</param>      
        /// <returns>事業所名のレコード</returns>
        public static List<string> GetDataList(BEKoyoHoken koyoHoken, FdUsableCharactorCodeType usableCharactorCodeType) {
            List<string> dataList = new List<string>();

            if (usableCharactorCodeType == FdUsableCharactorCodeType.EGov) {
                dataList.Add(RecordTool.ConvertForUnicodeLength(koyoHoken.KoyoHokenJoho.JigyoshoMei, UnicodeLengthJigyoshoMei));

            } else if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna) {
                // For Myna the Myna conversion runs before the length conversion.
                // ErrorCheckJigyoshoMei uses the same order.
                dataList.Add(RecordTool.ConvertForUnicodeLength(FdDataConverter.ConvertValueForMyna(koyoHoken.KoyoHokenJoho.JigyoshoMei), UnicodeLengthJigyoshoMei));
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
        public static List<string> ErrorCheck(BEKoyoHoken koyoHoken, FdUsableCharactorCodeType usableCharactorCodeType) {
            List<string> errorMessages = new List<string>();
            string errorMessage = string.Empty;

            if (!ErrorCheckJigyoshoMei(koyoHoken, usableCharactorCodeType, ref errorMessage)) {
                errorMessages.Add(errorMessage);
            }
            return errorMessages;
        }

        /// <summary>
        /// 事業所名項目のエラーチェックを行い、戻り値に入力チェック結果。
        /// 引数の「errorMessage」にエラー内容を設定します。
        /// </summary>
        /// <param name="koyoHoken">雇用保険</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>
        ///  true = 正常
        ///  false = 不正
        /// </returns>
        private static bool ErrorCheckJigyoshoMei(BEKoyoHoken koyoHoken, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage) {
            // Any type other than Myna is checked unconverted, as for EGov, and does not throw
            // here the way GetDataList does.
            string value = koyoHoken.KoyoHokenJoho.JigyoshoMei;
            if (usableCharactorCodeType== FdUsableCharactorCodeType.Myna) {
                value = FdDataConverter.ConvertValueForMyna(value);
            }
            value = RecordTool.ConvertForUnicodeLength(value, UnicodeLengthJigyoshoMei);
	        // The converted value is checked with 68 and the half-width, full-width, alphabet and
	        // kana flags. Only the single message from CheckFdData is returned.
	        if (FdDataConverter.CheckFdData(value , "「雇用保険の登録」で「事業所名称」", 68, false, false, FdDataAllowTextFlags.Hankaku | FdDataAllowTextFlags.Zenkaku| FdDataAllowTextFlags.Alphabet | FdDataAllowTextFlags.Kana, ref errorMessage) == false) {
		        return false;
	        }


            return true;
        }

        #endregion メソッド
    }
}
