/*
 * Builds the establishment information record and validates the same source fields. GetDataList
 * emits nine ordered fields: the postal code in two parts, then address, establishment name and
 * employer name, then the telephone number in three parts. Address, name and employer pass through
 * one pattern in the private getters: truncate, check, and on failure convert and re-check,
 * blanking the value if it still fails. ErrorCheck reuses those getters for their messages and can
 * also require the prepared e-Gov or Myna variants. ErrorCheckTurn70 uses only the variant checks,
 * with the 70-and-over name.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools.DenshiShinsei;
using TORMETO.Pay.Tools;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 社会保険_レコード属性情報_事業所情報を扱うクラス
    /// </summary>
    internal static class ShakaiHoken_Record_JigyoshoInformation
    {
        #region フィールド

        /// <summary>
        /// 届出事業所の「事業所名称」
        /// </summary>
        private static readonly string JigyoshoNameCaption = "「事業所名称」";

        /// <summary>
        /// 届出事業所の「住所」
        /// </summary>
        private const string JigyoshoAddressCaption = "届出事業所の「住所」";

        /// <summary>
        /// 「事業主」
        /// </summary>
        private const string JigyoshoEmployerNameCaption = "「事業主」";

        #endregion フィールド

        #region パブリックメソッド

        /// <summary>
        /// 社会保険_事業所管理ファイル_事業所情報のデータリストを取得する
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <returns>データリスト</returns>
        public static List<string> GetDataList(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            List<string> dataList = new List<string>();

            // Indexes 0 and 1 are read unconditionally, so an array with fewer than two parts
            // would throw IndexOutOfRangeException here.
            string[] separatedZipCode = shakaiHoken.ShakaiHokenJoho.GetSeparatedZipCode();
            dataList.Add(separatedZipCode[0]);//〒【上3桁】
            dataList.Add(separatedZipCode[1]);//－ 【下4桁】

            // One errorMessage is passed by ref to all three getters, and each getter resets it
            // first, so afterwards it holds only the employer's message. GetDataList adds no
            // message anywhere; a field that failed conversion is simply written as empty, and the
            // messages surface only through ErrorCheck.
            string errorMessage = string.Empty;

            dataList.Add(GetDenshiBaitaiJigyoshoAddress(shakaiHoken, usableCharactorCodeType, ref errorMessage));//届出事業所の「住所」
            dataList.Add(GetDenshiBaitaiJigyoshoName(shakaiHoken, usableCharactorCodeType, ref errorMessage));//届出事業所の「事業所名称」
            dataList.Add(GetDenshiBaitaiJigyoshoEmployerName(shakaiHoken, usableCharactorCodeType, ref errorMessage));//届出事業所の「事業主」

            // Indexes 0 to 2 are read unconditionally; ErrorCheckTel validates these same three
            // parts.
            string[] separatedTel = shakaiHoken.ShakaiHokenJoho.GetSeparatedTel();
            dataList.Add(separatedTel[0]);//ＴＥＬ【上5桁】
            dataList.Add(separatedTel[1]);//－ 【中4桁】
            dataList.Add(separatedTel[2]);//－ 【下5桁】

            return dataList;
        }

        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="additionalChecksDenshiShinsei">追加の電子申請チェック(e-Gov用/周辺業務用)</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <returns>エラーメッセージ</returns>
        public static List<string> ErrorCheck(BEShakaiHoken shakaiHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            List<string> messageList = new List<string>();

            // errorMessage is shared by ref across the five checks. Each check that returns false
            // leaves its own message there, and that message is appended before the next check can
            // overwrite it. The checks do not stop each other, so one call can report up to five
            // messages in the order postal code, address, name, employer, TEL.
            string errorMessage = string.Empty;

            if (ErrorCheckZipCode(shakaiHoken, ref errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            // additionalChecksDenshiShinsei decides whether the e-Gov/Myna variant checks run
            // after the FD conversion checks for address, name and employer. Postal code and TEL
            // are checked the same way either way.
            if (ErrorCheckJigyoshoAddress(shakaiHoken, additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            if (ErrorCheckJigyoshoName(shakaiHoken, additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            if (ErrorCheckJigyoshoEmployerName(shakaiHoken, additionalChecksDenshiShinsei, usableCharactorCodeType, ref errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            if (ErrorCheckTel(shakaiHoken, ref errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            return messageList;
        }

        /// <summary>
        /// エラーチェック(70歳以上被用者)
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <returns>エラーメッセージ</returns>
        public static List<string> ErrorCheckTurn70(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType)
        {
            List<string> messageList = new List<string>();

            // Unlike ErrorCheck, this method never runs the FD conversion getters. Address, name
            // and employer are checked only for a non-empty source value and a non-empty
            // e-Gov/Myna variant, and the name check selects the 70-and-over variant by passing
            // true.
            string errorMessage = string.Empty;

            if (ErrorCheckZipCode(shakaiHoken, ref errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            if (ErrorCheckXmlJigyoshoAddress(shakaiHoken, usableCharactorCodeType, ref errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            if (ErrorCheckXmlJigyoshoName(shakaiHoken, usableCharactorCodeType, ref errorMessage, true) == false)
            {
                messageList.Add(errorMessage);
            }

            if (ErrorCheckXmlJigyoshoEmployerName(shakaiHoken, usableCharactorCodeType, ref errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            if (ErrorCheckTel(shakaiHoken, ref errorMessage) == false)
            {
                messageList.Add(errorMessage);
            }

            return messageList;
        }

        #endregion パブリックメソッド

        #region プライベートメソッド

        /// <summary>
        /// 届出事業所の「住所」を取得する
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>届出事業所の「住所」</returns>
        private static string GetDenshiBaitaiJigyoshoAddress(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            // Address1 and Address2 are concatenated with no separator and cut by ConvertLength to
            // 75, the same limit passed to every check and conversion below.
            string denshiBaitaiJigyoshoAaddress = FdDataConverter.ConvertLength(shakaiHoken.ShakaiHokenJoho.Address1 + shakaiHoken.ShakaiHokenJoho.Address2, 75);

            // Cleared first so that callers can treat an empty message as success, whatever an
            // earlier check left in the shared variable.
            errorMessage = string.Empty;

            // First pass: text that already passes with kanji, alphanumerics and slash allowed is
            // returned as truncated, and no conversion runs.
            if (!FdDataConverter.CheckFdData(denshiBaitaiJigyoshoAaddress, JigyoshoAddressCaption, 75, false, false, FdDataAllowTextFlags.AlphaNumericKanji | FdDataAllowTextFlags.Slash, ref errorMessage))
            {// チェック結果がエラーの場合
                // From here the text is converted step by step: full-width kana, then the
                // Myna-specific replacement for the Myna code type only, then ConvertKanji, which
                // writes into errorMessage.
                denshiBaitaiJigyoshoAaddress = TORMETO.BaseFramework.StringTool.ToZenkakuKana(denshiBaitaiJigyoshoAaddress);

                if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna)
                {//周辺業務用の場合

                    denshiBaitaiJigyoshoAaddress = FdDataConverter.ConvertValueForMyna(denshiBaitaiJigyoshoAaddress);
                }

                denshiBaitaiJigyoshoAaddress = FdDataConverter.ConvertKanji(denshiBaitaiJigyoshoAaddress, JigyoshoAddressCaption, 75, false, ref errorMessage);

                // エラーが出力されていない場合
                if (string.IsNullOrEmpty(errorMessage))
                {
                    // The second pass runs only when ConvertKanji left errorMessage empty, and
                    // allows only the Slash flag. A value that still fails is blanked, so
                    // GetDataList writes an empty field while the message says why.
                    if (!FdDataConverter.CheckFdData(denshiBaitaiJigyoshoAaddress, JigyoshoAddressCaption, 75, false, false, FdDataAllowTextFlags.Slash, ref errorMessage))
                    {
                        denshiBaitaiJigyoshoAaddress = string.Empty;
                    }
                }
            }

            // エラーメッセージがある場合、エラーメッセージ変更
            if (!string.IsNullOrEmpty(errorMessage))
            {
                // Every message leaving this getter carries the 「社会保険の登録」で prefix, so
                // ErrorCheckJigyoshoAddress passes it on without adding one.
                errorMessage = "「社会保険の登録」で" + errorMessage;
            }

            return denshiBaitaiJigyoshoAaddress;
        }
        /// <summary>
        /// 届出事業所の「事業所名称」を取得する
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>届出事業所の「事業所名称」</returns>
        private static string GetDenshiBaitaiJigyoshoName(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            // Same pattern as the address getter, with a limit of 50 and AlphaNumericKanji only
            // (no Slash) on the first pass.
            string denshiBaitaiJigyoshoName = FdDataConverter.ConvertLength(shakaiHoken.ShakaiHokenJoho.JigyoshoMei, 50);

            errorMessage = string.Empty;

            if (!FdDataConverter.CheckFdData(denshiBaitaiJigyoshoName, JigyoshoNameCaption, 50, false, false, FdDataAllowTextFlags.AlphaNumericKanji, ref errorMessage))
            {// チェック結果がエラーの場合
                denshiBaitaiJigyoshoName = TORMETO.BaseFramework.StringTool.ToZenkakuKana(denshiBaitaiJigyoshoName);

                if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna)
                {//周辺業務用の場合

                    denshiBaitaiJigyoshoName = FdDataConverter.ConvertValueForMyna(denshiBaitaiJigyoshoName);
                }

                denshiBaitaiJigyoshoName = FdDataConverter.ConvertKanji(denshiBaitaiJigyoshoName, JigyoshoNameCaption, 50, false, ref errorMessage);

                // エラーが出力されていない場合
                if (string.IsNullOrEmpty(errorMessage))
                {
                    // The re-check uses FdDataAllowTextFlags.Default, as the employer getter does,
                    // whereas the address re-check uses Slash.
                    if (!FdDataConverter.CheckFdData(denshiBaitaiJigyoshoName, JigyoshoNameCaption, 50, false, false, FdDataAllowTextFlags.Default, ref errorMessage))
                    {
                        denshiBaitaiJigyoshoName = string.Empty;
                    }
                }
            }

            // エラーメッセージがある場合、エラーメッセージ変更
            if (!string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = "「社会保険の登録」で" + errorMessage;
            }
            return denshiBaitaiJigyoshoName;
        }

        /// <summary>
        /// 届出事業所の「事業主」を取得する
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>届出事業所の「事業主」</returns>
        private static string GetDenshiBaitaiJigyoshoEmployerName(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            // Surname and given name are joined with one space before the cut to 25: a 2-character
            // surname and a 2-character given name give a 5-character value. A null part becomes
            // empty and leaves the space in place.
            string denshiBaitaiJigyoshoEmployerName = FdDataConverter.ConvertLength(string.Join(" ",
                shakaiHoken.ShakaiHokenJoho.EmployerSei,
                shakaiHoken.ShakaiHokenJoho.EmployerMei
                ), 25);

            errorMessage = string.Empty;

            if (!FdDataConverter.CheckFdData(denshiBaitaiJigyoshoEmployerName, JigyoshoEmployerNameCaption, 25, false, false, FdDataAllowTextFlags.AlphaNumericKanji, ref errorMessage))
            {// チェック結果がエラーの場合
                // This path rebuilds the value from the raw fields, not from the truncated one.
                // The 25 passed to ConvertKanji and to the re-check are therefore the only length
                // limits applied here.
                denshiBaitaiJigyoshoEmployerName = TORMETO.BaseFramework.StringTool.ToZenkakuKana(string.Join(" ",
                    shakaiHoken.ShakaiHokenJoho.EmployerSei,
                    shakaiHoken.ShakaiHokenJoho.EmployerMei));

                if (usableCharactorCodeType == FdUsableCharactorCodeType.Myna)
                {//周辺業務用の場合

                    denshiBaitaiJigyoshoEmployerName = FdDataConverter.ConvertValueForMyna(denshiBaitaiJigyoshoEmployerName);
                }

                denshiBaitaiJigyoshoEmployerName = FdDataConverter.ConvertKanji(denshiBaitaiJigyoshoEmployerName, JigyoshoEmployerNameCaption, 25, false, ref errorMessage);

                // エラーが出力されていない場合
                if (string.IsNullOrEmpty(errorMessage))
                {
                    if (!FdDataConverter.CheckFdData(denshiBaitaiJigyoshoEmployerName, JigyoshoEmployerNameCaption, 25, false, false, FdDataAllowTextFlags.Default, ref errorMessage))
                    {
                        denshiBaitaiJigyoshoEmployerName = string.Empty;
                    }
                }
            }

            // エラーメッセージがある場合、エラーメッセージ変更
            if (!string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = "「社会保険の登録」で" + errorMessage;
            }

            return denshiBaitaiJigyoshoEmployerName;
        }

        /// <summary>
        /// 「社会保険の登録」で届出事業所の「郵便番号」未入力のエラーチェック
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>エラー未発生ならtrue</returns>
        private static bool ErrorCheckZipCode(BEShakaiHoken shakaiHoken, ref string errorMessage)
        {
            // Two checks run in order, empty and then format, and the method returns at the first
            // failure, so an empty code gets only the empty message. This method does not clear
            // errorMessage on success; callers read it only after false.
            string denshiBaitaiJigyoshoZipCode = shakaiHoken.ShakaiHokenJoho.ZipCode;

            // 「社会保険の登録」で「郵便番号」入力なしの場合は、エラー
            if (!RecordTool.ErrorCheckEmpty(denshiBaitaiJigyoshoZipCode, "届出事業所の「郵便番号」", ref errorMessage))
            {
                errorMessage = "「社会保険の登録」で" + errorMessage;
                return false;
            }
            else if (PayFdCheckErrorMessage.IsYubinNoFormatError(denshiBaitaiJigyoshoZipCode))
            {
                // The format failure gets a fixed message naming the expected ○○○-△△△△ shape
                // rather than a message from a helper.
                errorMessage = "「社会保険の登録」で届出事業所の「郵便番号」が○○○-△△△△の形式で入力されていません。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 「社会保険の登録」エラーチェック(届出事業所の「住所」)
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="additionalChecksDenshiShinsei">追加の電子申請チェック(e-Gov用/周辺業務用)</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>エラー未発生ならtrue</returns>
        private static bool ErrorCheckJigyoshoAddress(BEShakaiHoken shakaiHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            // 電子媒体の「届出事業所の「住所」」のチェックを実行
            GetDenshiBaitaiJigyoshoAddress(shakaiHoken, usableCharactorCodeType, ref errorMessage);

            // The getter's return value is discarded and only the message it leaves matters.
            // Because the getter clears errorMessage first, stale text from an earlier check
            // cannot cause a false failure.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return false;
            }

            // With the additional checks off, passing the FD conversion is enough; with them on,
            // the e-Gov/Myna variant must also be present.
            if (!additionalChecksDenshiShinsei)
            {//追加の電子申請チェックがfalse
                return true;
            }

            // e-Gov用/周辺業務用の「届出事業所の「住所」」のチェック
            if (!ErrorCheckXmlJigyoshoAddress(shakaiHoken, usableCharactorCodeType, ref errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 「社会保険の登録」エラーチェック(e-Gov用/周辺業務用の「届出事業所の「住所」」)
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>エラー未発生ならtrue</returns>
        private static bool ErrorCheckXmlJigyoshoAddress(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            // ■e-Gov用/周辺業務用 禁則チェック
            if (!RecordTool.ErrorCheckEmpty(shakaiHoken.ShakaiHokenJoho.Address1 + shakaiHoken.ShakaiHokenJoho.Address2, JigyoshoAddressCaption, ref errorMessage))
            {
                // The raw Address1+Address2 must be non-empty first, so an empty source is
                // reported as missing rather than as containing unusable characters.
                errorMessage = "「社会保険の登録」で" + errorMessage;
                return false;
            }

            // The channel's address is read from an already prepared property. Given a non-empty
            // source, an empty prepared value is reported as unusable characters.
            string denshiBaitaiJigyoshoAddress;

            switch (usableCharactorCodeType)
            {
                case FdUsableCharactorCodeType.EGov:

                    denshiBaitaiJigyoshoAddress = shakaiHoken.ShakaiHokenJoho.EGovAddress;
                    break;

                case FdUsableCharactorCodeType.Myna:

                    denshiBaitaiJigyoshoAddress = shakaiHoken.ShakaiHokenJoho.MynaAddress;
                    break;

                default:
                    // The getters treat every non-Myna type alike, but this check, like the other
                    // two variant checks, throws for any code type other than EGov or Myna.
                    throw new TormetoArgumentException("想定外のFdUsableCharactorCodeTypeが指定されました。");
            }

            if (string.IsNullOrEmpty(denshiBaitaiJigyoshoAddress))
            {
                errorMessage = "「社会保険の登録」で届出事業所の「住所」に使用できない文字が含まれています。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 「社会保険の登録」エラーチェック(届出事業所の「事業所名称」)
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="additionalChecksDenshiShinsei">追加の電子申請チェック(e-Gov用/周辺業務用)</param>
        /// <param name="fdUsableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>エラー未発生ならtrue</returns>
        private static bool ErrorCheckJigyoshoName(BEShakaiHoken shakaiHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType fdUsableCharactorCodeType, ref string errorMessage)
        {
            // 電子媒体の「届出事業所の事業所名称」のチェックを実行
            GetDenshiBaitaiJigyoshoName(shakaiHoken, fdUsableCharactorCodeType, ref errorMessage);

            // As for the address, the getter runs only for its message. The variant check below
            // receives false, so the ordinary name variant is required, not the 70-and-over one.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return false;
            }

            if (!additionalChecksDenshiShinsei)
            {//追加の電子申請チェックがfalse
                return true;
            }

            // e-Gov用/周辺業務用の「届出事業所の「事業所名称」」のチェック
            if (!ErrorCheckXmlJigyoshoName(shakaiHoken, fdUsableCharactorCodeType, ref errorMessage, false))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 「社会保険の登録」エラーチェック(e-Gov用/周辺業務用の「届出事業所の「事業所名称」」)
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <param name="isKoneneAge70">70歳以上被用者ならtrue</param>
        /// <returns>エラー未発生ならtrue</returns>
        private static bool ErrorCheckXmlJigyoshoName(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage, bool isKoneneAge70)
        {
            // An empty JigyoshoMei fails here with the prefixed empty message, before any variant
            // is read.
            if (!RecordTool.ErrorCheckEmpty(shakaiHoken.ShakaiHokenJoho.JigyoshoMei, JigyoshoNameCaption, ref errorMessage))
            {
                errorMessage = "「社会保険の登録」で" + errorMessage;
                return false;
            }

            string denshiBaitaiJigyoshoName;

            switch (usableCharactorCodeType)
            {
                case FdUsableCharactorCodeType.EGov:

                    // isKoneneAge70 picks one of two prepared values per channel: EGov with true
                    // reads EGovJigyoshoMeiKonenAge70, and Myna with false reads MynaJigyoshoMei.
                    denshiBaitaiJigyoshoName = isKoneneAge70 ? shakaiHoken.ShakaiHokenJoho.EGovJigyoshoMeiKonenAge70 : shakaiHoken.ShakaiHokenJoho.EGovJigyoshoMei;
                    break;

                case FdUsableCharactorCodeType.Myna:

                    denshiBaitaiJigyoshoName = isKoneneAge70 ? shakaiHoken.ShakaiHokenJoho.MynaJigyoshoMeiKonenAge70 : shakaiHoken.ShakaiHokenJoho.MynaJigyoshoMei;
                    break;

                default:
                    throw new TormetoArgumentException("想定外のFdUsableCharactorCodeTypeが指定されました。");
            }

            if (string.IsNullOrEmpty(denshiBaitaiJigyoshoName))
            {
                errorMessage = "「社会保険の登録」で" + JigyoshoNameCaption + "に使用できない文字が含まれています。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// ■「社会保険の登録」で「事業主」のエラーチェック(届出事業所の「事業主」)
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="additionalChecksDenshiShinsei">追加の電子申請チェック(e-Gov用/周辺業務用)</param>
        /// <param name="usableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>エラー未発生ならtrue</returns>
        private static bool ErrorCheckJigyoshoEmployerName(BEShakaiHoken shakaiHoken, bool additionalChecksDenshiShinsei, FdUsableCharactorCodeType usableCharactorCodeType, ref string errorMessage)
        {
            // 電子媒体の「届出事業所の「事業主」」のチェックを実行
            GetDenshiBaitaiJigyoshoEmployerName(shakaiHoken, usableCharactorCodeType, ref errorMessage);

            // The getter runs only for its message, and the variant check follows only when
            // additional checks are requested.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return false;
            }

            if (!additionalChecksDenshiShinsei)
            {//追加の電子申請チェックがfalse
                return true;
            }

            // e-Gov用/周辺業務用の「届出事業所の「事業主」」のチェック
            if (!ErrorCheckXmlJigyoshoEmployerName(shakaiHoken, usableCharactorCodeType, ref errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 「社会保険の登録」エラーチェック(e-Gov用/周辺業務用の「届出事業所の「事業主」」)
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="fdUsableCharactorCodeType">FD使用可能文字コード区分</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>エラー未発生ならtrue</returns>
        private static bool ErrorCheckXmlJigyoshoEmployerName(BEShakaiHoken shakaiHoken, FdUsableCharactorCodeType fdUsableCharactorCodeType, ref string errorMessage)
        {
            // The empty check sees EmployerSei and EmployerMei concatenated without the space that
            // the getter inserts.
            if (!RecordTool.ErrorCheckEmpty(shakaiHoken.ShakaiHokenJoho.EmployerSei + shakaiHoken.ShakaiHokenJoho.EmployerMei, JigyoshoEmployerNameCaption, ref errorMessage))
            {
                errorMessage = "「社会保険の登録」で" + errorMessage;
                return false;
            }

            string denshiBaitaiJigyoshoEmployerName;

            switch (fdUsableCharactorCodeType)
            {
                case FdUsableCharactorCodeType.EGov:

                    denshiBaitaiJigyoshoEmployerName = shakaiHoken.ShakaiHokenJoho.EGovEmployerName;
                    break;

                case FdUsableCharactorCodeType.Myna:

                    denshiBaitaiJigyoshoEmployerName = shakaiHoken.ShakaiHokenJoho.MynaEmployerName;
                    break;

                default:
                    throw new TormetoArgumentException("想定外のFdUsableCharactorCodeTypeが指定されました。");
            }

            // An empty prepared employer name is reported as unusable characters in 「事業主」, without
            // the 届出事業所の prefix.
            if (string.IsNullOrEmpty(denshiBaitaiJigyoshoEmployerName))
            {
                errorMessage = "「社会保険の登録」で「事業主」に使用できない文字が含まれています。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 「社会保険の登録」エラーチェック(届出事業所の「TEL」)
        /// </summary>
        /// <param name="shakaiHoken">社会保険選択_詳細</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>エラー未発生ならtrue</returns>
        private static bool ErrorCheckTel(BEShakaiHoken shakaiHoken, ref string errorMessage)
        {
            // Reset at the start, because CheckFdData below writes into errorMessage before its
            // message is replaced.
            errorMessage = string.Empty;

            if (!RecordTool.ErrorCheckEmpty(shakaiHoken.ShakaiHokenJoho.Tel, "届出事業所の「TEL」", ref errorMessage))
            {
                errorMessage = "「社会保険の登録」で" + errorMessage;
                return false;
            }

            // Each of the three parts is checked with only the Number flag, using the bound pairs
            // 2 and 5, 1 and 4, and 4 and 5 in order. The first failing part ends the check.
            string[] separatedTel = shakaiHoken.ShakaiHokenJoho.GetSeparatedTel();

            if (!FdDataConverter.CheckFdData(separatedTel[0], "届出事業所の「TEL」", 2, 5, false, FdDataAllowTextFlags.Number, ref errorMessage))
            {
                // The detailed CheckFdData message is replaced by one generic message, so the user
                // is not told which part of the number failed.
                errorMessage = "「社会保険の登録」で届出事業所の「TEL」が正しく入力されていません。";
                return false;
            }

            if (!FdDataConverter.CheckFdData(separatedTel[1], "届出事業所の「TEL」", 1, 4, false, FdDataAllowTextFlags.Number, ref errorMessage))
            {
                errorMessage = "「社会保険の登録」で届出事業所の「TEL」が正しく入力されていません。";
                return false;
            }

            if (!FdDataConverter.CheckFdData(separatedTel[2], "届出事業所の「TEL」", 4, 5, false, FdDataAllowTextFlags.Number, ref errorMessage))
            {
                errorMessage = "「社会保険の登録」で届出事業所の「TEL」が正しく入力されていません。";
                return false;
            }

            return true;
        }
        #endregion プライベートメソッド
    }
}
