/*
 * Checks the input for the social insurance notice of employees who have turned 70.
 * ErrorCheckJigyosho checks the establishment settings. ErrorCheck checks one employee's loss
 * record together with the date they turned 70. Each private check returns an empty string on
 * success or one message on failure. Each result is handed to RecordTool.SetErrorMessage with the
 * shared list, in a fixed order. The era checks use PayIntDateTool.GetShahoEraType with Reiwa
 * passed as the era argument.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.Pay.Tools;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken {
    /// <summary>
    /// 電子申請機能 社会保険-70の歳以上被用者の各項目に対する固定のレコード値を返す機能を提供するクラスです。
    /// <para>　例：・入力チェック等の機能</para>
    /// </summary>
    internal class ShakaiHoken_Turn70DataRecord {
        #region フィールド

        private const PayIntDateTool.TORMETOEra LimitEra = PayIntDateTool.TORMETOEra.Reiwa;

        #endregion フィールド

        #region メソッド

        /// <summary>
        /// 事業所関連の入力チェックを行い、エラーメッセージの一覧を返す機能を提供します。
        /// </summary>
        /// <param name="shakaiHoken">社会保険</param>
        /// <param name="usableCharactorCodeType">利用可能な文字コード種別</param>
        /// <returns>事業所の入力チェックのエラーメッセージの一覧</returns>
        public static List<string> ErrorCheckJigyosho(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType) {
            List<string> errorMessage = new List<string>();

            // 住所チェック
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckTodofukenCode(shakaiHoken.ShakaiHokenJoho.Address1));

            // 事業所整理記号１
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckGunshikuFugo(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1));

            // 事業所整理記号２
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckJigyoshoKigo(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2));

            // 事業所番号
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckJigyoshoBango(shakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum));

            // 事業所情報
            RecordTool.SetErrorMessage(errorMessage, ShakaiHoken_Record_JigyoshoInformation.ErrorCheckTurn70(shakaiHoken, usableCharactorCodeType));

            return errorMessage;
        }

        /// <summary>
        /// 都道府県コードのエラーチェックを行う機能です。
        /// </summary>
        /// <param name="address1">住所１</param>
        /// <returns>エラーメッセージ</returns>
        private static string ErrorCheckTodofukenCode(string address1) {
            // An empty address passes. A non-empty address fails only when
            // MDShahoFdTodofuken.GetTodofukenCode finds no prefecture code for it.
            if ((!string.IsNullOrEmpty(address1)) && string.IsNullOrEmpty(MDShahoFdTodofuken.GetTodofukenCode(address1))) {
                return "「社会保険の登録」で届出事業所の「住所１」に都道府県名が設定されていません。";
            }

            return string.Empty;
        }

        /// <summary>
        /// 事業所整理記号1のエラーチェックを行う機能です。
        /// </summary>
        /// <param name="fdJigyoshoKigo1">123-4</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckGunshikuFugo(string fdJigyoshoKigo1) {
            string errorMessage = string.Empty;
            if (!RecordTool.ErrorCheckEmpty(fdJigyoshoKigo1, "「電子用事業所整理記号１」", ref errorMessage)) {
                // The screen name is put in front so the message says where the item is set.
                return "「社会保険の登録」で" + errorMessage;
            }
            return string.Empty;
        }

        /// <summary>
        /// 事業所整理記号2のエラーチェックを行う機能です。
        /// </summary>
        /// <param name="fdJigyoshoKigo2">ク</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckJigyoshoKigo(string fdJigyoshoKigo2) {
            string errorMessage = string.Empty;
            if (!RecordTool.ErrorCheckEmpty(fdJigyoshoKigo2, "「電子用事業所整理記号２」", ref errorMessage)) {
                return "「社会保険の登録」で" + errorMessage;
            }
            return string.Empty;
        }

        /// <summary>
        /// 事業所番号のエラーチェックを行う機能です。
        /// </summary>
        /// <param name="nenkinJigyoshoNum">123456</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckJigyoshoBango(int nenkinJigyoshoNum) {
            const string koumokuName = "厚生年金保険の「事業所番号」";
            string errorMessage = string.Empty;
            // Zero counts as unset. ErrorCheckEmpty is called on an empty string only to build the
            // standard empty-item message for koumokuName, and its return value is ignored.
            if (nenkinJigyoshoNum == 0) {
                RecordTool.ErrorCheckEmpty(string.Empty, koumokuName, ref errorMessage);
                return "「社会保険の登録」で" + errorMessage;
            }

            return string.Empty;
        }

        /// <summary>
        /// 入力チェックを行い、エラーメッセージのリストを返します。
        /// </summary>
        /// <param name="shikakuSoshitsuShain">資格喪失社員</param>
        /// <param name="myNumber">個社カスタマイズで上書きされる個人番号</param>
        /// <returns>エラーメッセージの一覧</returns>
        public static List<string> ErrorCheck(BEShikakuSoshitsuShain shikakuSoshitsuShain, string myNumber, IntDate turn70Date) {
            // The checks run in a fixed order. Each one adds at most one message.
            List<string> errorMessage = new List<string>();

            // 被保険者整理番号のエラーチェック        
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckHihokenshaSeiriNo(shikakuSoshitsuShain.ShainShaho.KoseiNenkinSeiriNo));

            // フリガナのエラーチェック
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckShainNameKana(shikakuSoshitsuShain.Shain));

            // 氏名のエラーチェック
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckShainName(shikakuSoshitsuShain.Shain));

            // 生年月日のエラーチェック
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckBirthDay(shikakuSoshitsuShain.Shain.Birthday));

            // 基礎年金番号のエラーチェック
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckKisoNenkinBango(shikakuSoshitsuShain.ShainShaho.KisoNenkinNo, myNumber));

            // 備考のエラーチェック
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckBiko(shikakuSoshitsuShain.ShikakuSoshitsu));

            // 喪失日のエラーチェック
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckSoshitsubi(shikakuSoshitsuShain.ShainShaho.KoseiNenkinSoshitsubi));

            // 該当日のエラーチェック
            RecordTool.SetErrorMessage(errorMessage, ErrorCheckGaitobi(turn70Date));

            // エラーメッセージの編集
            if (0 < errorMessage.Count) {
                // ConvertAll builds a new list with each message indented by a full-width space.
                // Insert then puts "code name" first, so each employee's errors appear grouped
                // under one header line. An employee with no errors gets no header.
                errorMessage = errorMessage.ConvertAll(errorLog => { return "　" + errorLog; });
                errorMessage.Insert(0, shikakuSoshitsuShain.Shain.Code + " " + shikakuSoshitsuShain.Shain.Name);
            }

            return errorMessage;
        }

        /// <summary>
        /// 被保険者整理番号のエラーチェックを行います。
        /// </summary>
        /// <param name="koseiNenkinSeiriNo">被保険者整理番号</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckHihokenshaSeiriNo(string koseiNenkinSeiriNo) {
            // Only the exact string "0" is rejected here. Other values pass.
            if (koseiNenkinSeiriNo == "0") {
                return "「被保険者整理番号」に 0 が設定されています。1～999999 で設定してください。";
            }
            return string.Empty;
        }

        /// <summary>
        /// 姓名の全角スペースをつけた文字列を取得します。
        /// </summary>
        /// <param name="sei">姓</param>
        /// <param name="mei">名</param>
        /// <returns>姓と名の間に全角スペースがついた文字列</returns>
        private static string GetNameAddSpace(string sei, string mei) {
            return (sei + "　" + mei).TrimEnd();
        }

        /// <summary>
        /// フリガナのエラーチェックを行います。
        /// </summary>
        /// <param name="shain">社員</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckShainNameKana(BEShain shain) {
            string errorMessage = null;
            // The || stops at the first empty part, so the message comes from that part. The hint
            // asking for both parts is then added to it.
            if ((!RecordTool.ErrorCheckEmpty(shain.SeiKana, "「フリガナ」", ref errorMessage))
                || (!RecordTool.ErrorCheckEmpty(shain.MeiKana, "「フリガナ」", ref errorMessage))) {
                return errorMessage += "姓と名を両方入力してください。";
            }

            // The joined name is converted to full width before the character check, so half-width
            // input is judged in its converted form.
            if (!DenshiShinseiDataChecker.CheckShinseisho(
                    DenshiShinseiDataConverter.ToZenkaku(
                        GetNameAddSpace(shain.SeiKana, shain.MeiKana), null),
                    false)) {
                return "「フリガナ」に使用できない文字が含まれています。";
            }
            return string.Empty;
        }

        /// <summary>
        /// 氏名のエラーチェックを行います。
        /// </summary>
        /// <param name="shain">社員</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckShainName(BEShain shain) {
            string errorMessage = null;
            if ((!RecordTool.ErrorCheckEmpty(shain.Sei, "「氏名」", ref errorMessage))
                || (!RecordTool.ErrorCheckEmpty(shain.Mei, "「氏名」", ref errorMessage))) {
                return errorMessage += "姓と名を両方入力してください。";
            }

            if (!DenshiShinseiDataChecker.CheckShinseisho(
                    DenshiShinseiDataConverter.ToZenkaku(
                        GetNameAddSpace(shain.Sei, shain.Mei), null),
                    false)) {
                return "「氏名」に使用できない文字が含まれています。";
            }
            return string.Empty;
        }

        /// <summary>
        /// 生年月日のエラーチェックを行います。
        /// </summary>
        /// <param name="date">日付</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckBirthDay(IntDate date) {
            // The general birth-date check from ShakaiHoken_Record_Birthday runs first. The era
            // check runs only on dates that pass it.
            string errorMessage = ShakaiHoken_Record_Birthday.ErrorCheck(date);
            if (!string.IsNullOrEmpty(errorMessage)) {
                return errorMessage;
            }

            PayIntDateTool.ShahoEraType era = PayIntDateTool.GetShahoEraType(date, PayIntDateTool.TORMETOEra.Reiwa);
            // Taisho and Meiji birth dates are rejected; Showa and later pass.
            if ((era == PayIntDateTool.ShahoEraType.Taisho) || (era == PayIntDateTool.ShahoEraType.Meiji)) {
                return "「生年月日」が大正以前で入力されています。";
            }

            return string.Empty;
        }

        /// <summary>
        /// 基礎年金番号のエラーチェックを行います。
        /// </summary>
        /// <param name="kisoNenkinNo">基礎年金番号</param>
        /// <param name="myNumber">個社カスタマイズで上書きされる個人番号</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckKisoNenkinBango(string kisoNenkinNo, string myNumber) {
            // When an individual number is given, the basic pension number is not required.
            if (!string.IsNullOrEmpty(myNumber)) {
                return string.Empty;
            }

            string errorMessage = null;
            if (!RecordTool.ErrorCheckEmpty(kisoNenkinNo, "「基礎年金番号」", ref errorMessage)) {
                return errorMessage;
            }

            return string.Empty;
        }

        /// <summary>
        /// 備考のエラーチェックを行います。
        /// </summary>
        /// <param name="shikakuSoshitsu">資格喪失</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckBiko(BEShikakuSoshitsu shikakuSoshitsu) {
            // The empty check applies only when the "other" remarks flag is set. The length and
            // character checks below run whether or not it is set.
            if (shikakuSoshitsu.ShahoBikoFlag.HasFlag(ShahoShikakuSoshitsuBikoFlags.SonotaKibikou)) {
                string errorMessage = null;
                if (!RecordTool.ErrorCheckEmpty(shikakuSoshitsu.ShahoBiko, "「備考」の「その他」", ref errorMessage)) {
                    return errorMessage;
                }
            }
            // The length is counted in .NET characters, so an 11-character remark fails even if
            // every character is half width.
            if (shikakuSoshitsu.ShahoBiko.Length > 10) {
                return string.Format(
                    "{0}の文字数に誤りがあります。全角半角{1}文字以下に設定してください。",
                    "「備考」の「その他」",
                    10);
            }

            if (!DenshiShinseiDataChecker.CheckData(shikakuSoshitsu.ShahoBiko, true, true)) {
                return "「備考」の「その他」に使用できない文字が含まれています。";
            }

            return string.Empty;
        }

        /// <summary>
        /// 喪失日のエラーチェックを行います。
        /// </summary>
        /// <param name="date">日付</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckSoshitsubi(IntDate date) {
            // 空は喪失時情報項目で判定するため処理しない
            if (date.IsEmpty()) {
                return string.Empty;
            }

            // Unlike the birth date, a loss date in Showa is also rejected. Only Heisei or later
            // passes.
            PayIntDateTool.ShahoEraType era = PayIntDateTool.GetShahoEraType(date, PayIntDateTool.TORMETOEra.Reiwa);
            if ((era == PayIntDateTool.ShahoEraType.Showa) || (era == PayIntDateTool.ShahoEraType.Taisho) || (era == PayIntDateTool.ShahoEraType.Meiji)) {
                return "「喪失年月日」が昭和以前で入力されています。";
            }

            return string.Empty;
        }

        /// <summary>
        /// 該当日のエラーチェックを行います。
        /// </summary>
        /// <param name="date">日付</param>
        /// <returns>空文字 - エラーなし、以外はエラーメッセージ</returns>
        private static string ErrorCheckGaitobi(IntDate date) {
            // Unlike the loss date, an empty turned-70 date is an error here.
            if (date.IsEmpty()) {
                return "「70歳該当年月日」が設定されていません。";
            }

            PayIntDateTool.ShahoEraType era = PayIntDateTool.GetShahoEraType(date, PayIntDateTool.TORMETOEra.Reiwa);
            // Showa, Taisho and Meiji dates are rejected, as for the loss date.
            if ((era == PayIntDateTool.ShahoEraType.Showa) || (era == PayIntDateTool.ShahoEraType.Taisho) || (era == PayIntDateTool.ShahoEraType.Meiji)) {
                return "「70歳該当年月日」が昭和以前で入力されています。";
            }

            return string.Empty;
        }

        #endregion メソッド
    }
}
