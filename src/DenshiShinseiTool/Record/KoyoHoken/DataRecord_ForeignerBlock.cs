/*
 * Builds and checks the foreigner block of an employment insurance record from a BEShainKoyo.
 * GetKoumokuList and GetDataList must give lists of the same length and order. That is ten columns
 * normally, or eleven when isShikakushutoku adds the extra-activity permission column in ninth
 * place. IsNeccessary decides whether the block applies. When it is false, the data columns are
 * all empty strings and ErrorCheck returns no messages. Otherwise the text fields are written as
 * stored, the residence date is split into year, month and day, and two enum fields become
 * "001"/"002" codes.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken {
    /// <summary>
    /// 外国人ブロックのレコードが作れます。
    /// </summary>
    internal static class DataRecord_ForeignerBlock {
        #region メソッド

        /// <summary>
        /// 外国人ブロックの項目名の一覧を取得します。
        /// <para>　資格取得と資格喪失では一部の項目が異なります。</para>
        /// </summary>
        /// <param name="isShikakushutoku">取得情報かどうか</param>
        /// <returns>外国人ブロックの項目名の一覧</returns>
        public static List<string> GetKoumokuList(bool isShikakushutoku) {
            // The order here is the column order of the record. GetDataList adds values in the
            // same order, so a new column must go at the same position in both methods.
            List<string> koumokuList = new List<string>();

            koumokuList.Add("被保険者氏名（ローマ字）");
            koumokuList.Add("国籍・地域");
            koumokuList.Add("国籍地域コード");
            koumokuList.Add("在留資格");
            koumokuList.Add("在留資格コード");
            koumokuList.Add("在留期間（年）");
            koumokuList.Add("在留期間（月）");
            koumokuList.Add("在留期間（日）");
            // This column exists only for acquisition records. Without it the card number moves up
            // to ninth place.
            if (isShikakushutoku) {
                koumokuList.Add("資格外活動許可の有無");
            }
            koumokuList.Add("在留カード番号");
            koumokuList.Add("派遣・請負就労区分");

            return koumokuList;
        }

        /// <summary>
        /// 外国人ブロックのレコードを取得します。
        /// </summary>
        /// <param name="shainKoyo">社員雇用</param>
        /// <param name="isShikakushutoku">取得情報かどうか</param>
        /// <returns>外国人ブロックのレコード</returns>
        public static List<string> GetDataList(BEShainKoyo shainKoyo, bool isShikakushutoku) {
            List<string> dataList = new List<string>();
            // When the block is not needed it is still sent as empty strings, so the record keeps
            // the same column count as the header list.
            if (IsNeccessary(shainKoyo)) {
                dataList.Add(shainKoyo.ShainNameRomaji);
                dataList.Add(shainKoyo.Kokuseki);
                dataList.Add(shainKoyo.KokusekiCode);
                dataList.Add(shainKoyo.ZanryuShikaku);
                dataList.Add(shainKoyo.ZanryuShikakuCode);
                // All three date columns come from ZanryuKigenYear, formatted in the Western
                // calendar with the "yyyy", "MM" and "dd" patterns.
                dataList.Add(shainKoyo.ZanryuKigenYear.ToSeirekiString("yyyy"));
                dataList.Add(shainKoyo.ZanryuKigenYear.ToSeirekiString("MM"));
                dataList.Add(shainKoyo.ZanryuKigenYear.ToSeirekiString("dd"));
                if (isShikakushutoku) {
                    // The UmuMode overload of ConvertToNumber turns the permission value into
                    // "001", "002" or an empty string.
                    dataList.Add(ConvertToNumber(shainKoyo.ShikakugaiKatsudo));
                }
                dataList.Add(shainKoyo.ZairyuCardNo);
                // The HakenUkeoiType overload turns the dispatch or contract value into "001",
                // "002" or an empty string.
                dataList.Add(ConvertToNumber(shainKoyo.HakenUkeoi));
            } else {
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                if (isShikakushutoku) {
                    dataList.Add(string.Empty);
                }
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
        public static List<string> ErrorCheck(BEShainKoyo shainKoyo) {
            // A worker with none of the five foreigner fields filled gets no foreigner errors at
            // all.
            if (!IsNeccessary(shainKoyo)) {
                return new List<string>(); 
            }

            // Every check runs even after an earlier one fails, so all field errors are collected.
            // The one errorMessage variable is reused and added only when its check returns false.
            // This method does not check the card number, the residence date, the permission or
            // the dispatch fields.
            List<string> errorMessages = new List<string>();
            string errorMessage = string.Empty;

            if (!ErrorCheckShainNameRomaji(shainKoyo, ref errorMessage)) {
                errorMessages.Add(errorMessage);
            }
            if (!ErrorCheckKokuseki(shainKoyo, ref errorMessage)) {
                errorMessages.Add(errorMessage);
            }
            if (!ErrorCheckKokusekiCode(shainKoyo, ref errorMessage)) {
                errorMessages.Add(errorMessage);
            }
            if (!ErrorCheckZanryuShikaku(shainKoyo, ref errorMessage)) {
                errorMessages.Add(errorMessage);
            }
            if (!ErrorCheckZanryuShikakuCode(shainKoyo, ref errorMessage)) {
                errorMessages.Add(errorMessage);
            }
            return errorMessages;
        }

        /// <summary>
        /// 外国人ブロックの入力が必要かどうかを返します。
        /// </summary>
        /// <param name="shainKoyo">社員雇用</param>
        /// <returns>外国人ブロックの入力が必要かどうか</returns>
        private static bool IsNeccessary(BEShainKoyo shainKoyo) {
            // The block counts as needed when any one of these five text fields has a value. The
            // residence date, card number and the two enum fields cannot make it needed on their
            // own.
            return !string.IsNullOrEmpty(shainKoyo.ShainNameRomaji)
                || !string.IsNullOrEmpty(shainKoyo.Kokuseki)
                || !string.IsNullOrEmpty(shainKoyo.KokusekiCode)
                || !string.IsNullOrEmpty(shainKoyo.ZanryuShikaku)
                || !string.IsNullOrEmpty(shainKoyo.ZanryuShikakuCode);
        }

        /// <summary>
        /// 「被保険者氏名（ローマ字）」項目のエラーチェックを行い、戻り値に入力チェック結果。
        /// 引数の「errorMessage」にエラー内容を設定します。
        /// </summary>
        /// <param name="shainKoyo">社員雇用</param>
        /// <param name="errorMessage">エラー内容</param>
        /// <returns>
        ///  true = 正常
        ///  false = 入力エラー
        /// </returns>
        private static bool ErrorCheckShainNameRomaji(BEShainKoyo shainKoyo, ref string errorMessage) {
            // The single half-width space is both the extra character CheckFdData allows and the
            // separator expected between family and given name.
            char delimiter = ' ';
            if (FdDataConverter.CheckFdData(
                    shainKoyo.ShainNameRomaji,
                    "「被保険者氏名（ローマ字）」",
                    40, false, false, FdDataAllowTextFlags.Hankaku | FdDataAllowTextFlags.Alphabet, ref errorMessage, delimiter.ToString()) == false) {
                return false;
            }

            // Some examples of the split on one space. "ABC DEF" gives two parts and passes. "ABC"
            // gives one part and fails. "ABC  DEF" (two spaces) gives an empty middle part and
            // fails, and so does a leading or trailing space. "AB CD EF" passes, because only
            // fewer than two parts or an empty part fails.
            string[] names = shainKoyo.ShainNameRomaji.Split(delimiter);
            if ((names.Count() < 2) || names.Any(str => { return string.IsNullOrEmpty(str); })) {
                errorMessage = "「被保険者氏名（ローマ字）」は、姓と名の間に半角スペースを１文字設定してください。";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 「国籍・地域」項目のエラーチェックを行い、戻り値に入力チェック結果。
        /// 引数の「errorMessage」にエラー内容を設定します。
        /// </summary>
        /// <param name="shainKoyo">社員雇用</param>
        /// <param name="errorMessage">エラー内容</param>
        /// <returns>
        ///  true = 正常
        ///  false = 入力エラー
        /// </returns>
        private static bool ErrorCheckKokuseki(BEShainKoyo shainKoyo, ref string errorMessage) {
            // "/" is passed as the one extra symbol allowed for nationality, besides half-width,
            // full-width, alphabet and kana characters.
            string allowSymbol = "/";
            if (FdDataConverter.CheckFdData(
                    shainKoyo.Kokuseki,
                    "「国籍・地域」",
                    40, false, false, FdDataAllowTextFlags.Hankaku | FdDataAllowTextFlags.Zenkaku | FdDataAllowTextFlags.Alphabet | FdDataAllowTextFlags.Kana, ref errorMessage, allowSymbol) == false) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 「国籍地域コード」項目のエラーチェックを行い、戻り値に入力チェック結果。
        /// 引数の「errorMessage」にエラー内容を設定します。
        /// </summary>
        /// <param name="shainKoyo">社員雇用</param>
        /// <param name="errorMessage">エラー内容</param>
        /// <returns>
        ///  true = 正常
        ///  false = 入力エラー
        /// </returns>
        private static bool ErrorCheckKokusekiCode(BEShainKoyo shainKoyo, ref string errorMessage) {
            // The code fields pass 3 (here) or 2 (residence status) with true as the fifth
            // argument, where the free-text fields pass false. Half-width is the only character
            // class allowed.
            if (FdDataConverter.CheckFdData(
                    shainKoyo.KokusekiCode,
                    "「国籍地域コード」",
                    3, false, true, FdDataAllowTextFlags.Hankaku, ref errorMessage) == false) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 「在留資格」項目のエラーチェックを行い、戻り値に入力チェック結果。
        /// 引数の「errorMessage」にエラー内容を設定します。
        /// </summary>
        /// <param name="shainKoyo">社員雇用</param>
        /// <param name="errorMessage">エラー内容</param>
        /// <returns>
        ///  true = 正常
        ///  false = 入力エラー
        /// </returns>
        private static bool ErrorCheckZanryuShikaku(BEShainKoyo shainKoyo, ref string errorMessage) {
            if (FdDataConverter.CheckFdData(
                    shainKoyo.ZanryuShikaku,
                    "「在留資格」",
                    40, false, false, FdDataAllowTextFlags.Hankaku | FdDataAllowTextFlags.Zenkaku | FdDataAllowTextFlags.Alphabet | FdDataAllowTextFlags.Kana, ref errorMessage) == false) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 「在留資格コード」項目のエラーチェックを行い、戻り値に入力チェック結果。
        /// 引数の「errorMessage」にエラー内容を設定します。
        /// </summary>
        /// <param name="shainKoyo">社員雇用</param>
        /// <param name="errorMessage">エラー内容</param>
        /// <returns>
        ///  true = 正常
        ///  false = 入力エラー
        /// </returns>
        private static bool ErrorCheckZanryuShikakuCode(BEShainKoyo shainKoyo, ref string errorMessage) {
            if (FdDataConverter.CheckFdData(
                    shainKoyo.ZanryuShikakuCode,
                    "「在留資格コード」",
                    2, false, true, FdDataAllowTextFlags.Hankaku, ref errorMessage) == false) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 資格外活動活動の有無の番号を取得します。
        /// <para>　ない　＝　001</para>
        /// <para>　ある　＝　002</para>
        /// </summary>
        /// <param name="shikakugaiKatsudo">資格外活動の有無</param>
        /// <returns>資格外活動活動の有無の番号</returns>
        private static string ConvertToNumber(UmuMode shikakugaiKatsudo) {
            // Mu maps to "001", Umu to "002" and None to an empty string. Any other value throws,
            // with the enum name as the message.
            if (shikakugaiKatsudo == UmuMode.Mu) {
                return "001";
            } else if (shikakugaiKatsudo == UmuMode.Umu) {
                return "002";
            } else if (shikakugaiKatsudo == UmuMode.None) {
                return string.Empty;
            } else {
                throw new TormetoArgumentException(shikakugaiKatsudo.ToString());
            }
        }

        /// <summary>
        /// 派遣・請負就労区分の番号を取得します。
        /// <para>　派遣　＝　001</para>
        /// <para>　請負　＝　002</para>
        /// </summary>
        /// <param name="hakenUkeoi">派遣・請負</param>
        /// <returns>派遣・請負就労区分の番号</returns>
        private static string ConvertToNumber(HakenUkeoiType hakenUkeoi) {
            // Haken maps to "001", Ukeoi to "002" and Empty to an empty string. Any other value
            // throws, with the enum name as the message.
            if (hakenUkeoi == HakenUkeoiType.Haken) {
                return "001";
            } else if (hakenUkeoi == HakenUkeoiType.Ukeoi) {
                return "002";
            } else if (hakenUkeoi == HakenUkeoiType.Empty) {
                return string.Empty;
            } else {
                throw new TormetoArgumentException(hakenUkeoi.ToString());
            }
        }

        #endregion メソッド
    }
}
