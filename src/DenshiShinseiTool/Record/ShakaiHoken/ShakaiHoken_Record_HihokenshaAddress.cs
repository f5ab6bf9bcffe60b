/*
 * Builds four address fields for the acquisition record: the two postal code parts, the address
 * kana and the address. In Kenpo mode with a MyNumber, all four are empty. When the ShahoRiyuFlag
 * includes Kokunai, the postal code becomes "999"/"9999", the kana field carries the country kana
 * and the address is empty. Otherwise the values come from the employee's name record: the kana is
 * cut to 75 characters, and the address is converted to full-width kana and dropped entirely when
 * it is too long or fails CheckFdData. ErrorCheck covers only the postal code and the kana, so an
 * unusable address leaves the field blank with no error message.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools.DenshiShinsei;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 被保険者資格取得届申請書レコード
    ///　「被保険者住所」
    /// </summary>
    internal static class ShakaiHoken_Record_HihokenshaAddress
    {
        /// <summary>
        /// 住所フリガナの長さ
        /// </summary>
        private const int AddressKanaLength = 75;

        /// <summary>
        /// 住所の長さ
        /// </summary>
        private const int AddressLength = 72;

        /// <summary>
        /// データのリストを取得する
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuShutokuShain">資格取得社員</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <returns>データのリスト</returns>
        public static List<string> GetDataList(TeishutsuModes teishutsuMode, BEShikakuShutokuShain shikakuShutokuShain, string myNumber)
        {
            // The list order is postal code part 1, part 2, kana, address.
            List<string> result = new List<string>();

            // 郵便番号
            // 郵便番号を001-1111の形式に
            string[] yubinNo = GetYubinNo(teishutsuMode, shikakuShutokuShain.ShikakuShutoku, shikakuShutokuShain.ShainName, myNumber);
            // GetYubinNo is expected to return at least two parts; both are always added to keep
            // four fields.
            result.Add(yubinNo[0]);
            result.Add(yubinNo[1]);

            // 住所フリガナ
            string data = GetAddressKana(teishutsuMode, shikakuShutokuShain.ShikakuShutoku, shikakuShutokuShain.ShainName, myNumber);
            result.Add(data);

            // 住所
            data = GetAddress(teishutsuMode, shikakuShutokuShain.ShikakuShutoku, shikakuShutokuShain.ShainName, myNumber);
            result.Add(data);

            return result;
        }

        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuShutokuShain">資格取得社員</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <returns>エラーメッセージリスト</returns>
        public static List<string> ErrorCheck(TeishutsuModes teishutsuMode, BEShikakuShutokuShain shikakuShutokuShain, string myNumber)
        {
            // Only the postal code and kana are validated; the address has no error check here.
            List<string> result = new List<string>();

            // One message variable is shared by both checks; it is added only when a check returns
            // false, which sets it.
            string errorMessage = string.Empty;

            // 郵便番号
            if (false == ErrorCheckYubinNo(teishutsuMode, shikakuShutokuShain.ShikakuShutoku, shikakuShutokuShain.ShainName, myNumber, ref errorMessage))
            {
                result.Add(errorMessage);
            }

            // 住所フリガナ
            if (false == ErrorCheckAddressKana(teishutsuMode, shikakuShutokuShain.ShikakuShutoku, shikakuShutokuShain.ShainName, myNumber, ref errorMessage))
            {
                result.Add(errorMessage);
            }

            return result;
        }

        /// <summary>
        /// 郵便番号を取得する
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <param name="shainName">社員名</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <returns>郵便番号</returns>
        private static string[] GetYubinNo(TeishutsuModes teishutsuMode, BEShikakuShutoku shikakuShutoku, BEShainName shainName, string myNumber)
        {
            string[] result = new string[2];

            // A MyNumber in Kenpo mode blanks the postal code.
            if (teishutsuMode == TeishutsuModes.Kenpo && false == string.IsNullOrEmpty(myNumber))
            {
                result[0] = string.Empty;
                result[1] = string.Empty;
                return result;
            }

            // This is a bit test, so Kokunai is detected even when other reason flags are set with
            // it.
            if ((shikakuShutoku.ShahoRiyuFlag & ShahoRiyuFlags.Kokunai) == ShahoRiyuFlags.Kokunai)
            {
                // The fixed "999" and "9999" take the place of the postal code in this case.
                result[0] = "999";
                result[1] = "9999";
                return result;
            }

            // Otherwise the employee's own postal code, already split in two, is used.
            return shainName.GetSeparatedYubinNo();
        }

        /// <summary>
        /// 住所フリガナを取得する
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <param name="shainName">社員名</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <returns>住所フリガナ</returns>
        private static string GetAddressKana(TeishutsuModes teishutsuMode, BEShikakuShutoku shikakuShutoku, BEShainName shainName, string myNumber)
        {
            if (teishutsuMode == TeishutsuModes.Kenpo && false == string.IsNullOrEmpty(myNumber))
            {
                return string.Empty;
            }

            if ((shikakuShutoku.ShahoRiyuFlag & ShahoRiyuFlags.Kokunai) == ShahoRiyuFlags.Kokunai)
            {
                // The country kana is returned as stored, with no truncation.
                return shikakuShutoku.ShahoKokumeiKana;
            }

            // The two kana lines are joined first and then cut to 75 characters as a whole.
            return RecordTool.ConvertForUnicodeLength(shainName.Address1Kana + shainName.Address2Kana, AddressKanaLength);
        }

        /// <summary>
        /// 住所を取得する
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <param name="shainName">社員名</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <returns>住所</returns>
        private static string GetAddress(TeishutsuModes teishutsuMode, BEShikakuShutoku shikakuShutoku, BEShainName shainName, string myNumber)
        {
            // 住所を全角カナへ変換
            string convertAddress = StringTool.ToZenkakuKana(shainName.Address1 + shainName.Address2);

            // 住所を省略か
            if (IsOmissionAddress(teishutsuMode, shikakuShutoku, convertAddress, myNumber))
            {
                // The conversion runs before the omission test, so the length and character checks
                // measure the full-width form that would be written.
                return string.Empty;
            }

            return convertAddress;
        }

        /// <summary>
        /// 住所を省略してよいか
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <param name="address">住所</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <returns>省略するならtrue</returns>
        private static bool IsOmissionAddress(TeishutsuModes teishutsuMode, BEShikakuShutoku shikakuShutoku, string address, string myNumber)
        {
            // 省略該当
            if (teishutsuMode == TeishutsuModes.Kenpo && false == string.IsNullOrEmpty(myNumber))
            {
                // Kenpo mode with a MyNumber omits the address.
                return true;
            }

            // 省略該当
            if ((shikakuShutoku.ShahoRiyuFlag & ShahoRiyuFlags.Kokunai) == ShahoRiyuFlags.Kokunai)
            {
                // A country entry replaces the address, so the address is omitted.
                return true;
            }

            // 一定文字列ORバイト数以上だったら省略
            if (AddressLength < StringTool.GetStringLength(address))
            {
                // An address whose StringTool.GetStringLength exceeds 72 is dropped rather than
                // cut short.
                return true;
            }

            string errorMessage = string.Empty;
            // Any failure of the 72-character CheckFdData check also omits the address; the
            // message it builds is discarded.
            if (false == FdDataConverter.CheckFdData(address, "「住所」", AddressLength,
                                false, false, FdDataAllowTextFlags.Number, ref errorMessage))
            {
                return true;
            }

            // Only an address that passes every test is written.
            return false;
        }

        /// <summary>
        /// 郵便番号は妥当な値か
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <param name="shainName">社員名</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>妥当な値ならtrue、ダメならfalse</returns>
        private static bool ErrorCheckYubinNo(TeishutsuModes teishutsuMode, BEShikakuShutoku shikakuShutoku, BEShainName shainName, string myNumber, ref string errorMessage)
        {
            // 対象の場合スキップ
            if ((teishutsuMode == TeishutsuModes.Kenpo && false == string.IsNullOrEmpty(myNumber)) ||
                ((shikakuShutoku.ShahoRiyuFlag & ShahoRiyuFlags.Kokunai) == ShahoRiyuFlags.Kokunai))
            {
                // These are the same two cases in which GetYubinNo does not use the employee's
                // postal code.
                return true;
            }

            // 郵便番号
            if (false == string.IsNullOrEmpty(shainName.YubinNo) && PayFdCheckErrorMessage.IsYubinNoFormatError(shainName.YubinNo))
            {
                // An empty postal code passes; only a non-empty value in the wrong format is
                // reported.
                errorMessage = "「郵便番号」が○○○-△△△△の形式で入力されていません。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 住所フリガナは妥当な値か
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuShutoku">資格取得情報</param>
        /// <param name="shainName">社員名</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>妥当な値ならtrue、ダメならfalse</returns>
        private static bool ErrorCheckAddressKana(TeishutsuModes teishutsuMode, BEShikakuShutoku shikakuShutoku, BEShainName shainName, string myNumber, ref string errorMessage)
        {
            // 対象の場合スキップ
            if (teishutsuMode == TeishutsuModes.Kenpo && false == string.IsNullOrEmpty(myNumber))
            {
                return true;
            }

            // 住所フリガナ
            string column = string.Empty;
            string getData = string.Empty;
            // For a country entry the country kana is required, so empty text fails at once.
            if ((shikakuShutoku.ShahoRiyuFlag & ShahoRiyuFlags.Kokunai) == ShahoRiyuFlags.Kokunai)
            {
                column = "「国名（カナ）」";
                getData = shikakuShutoku.ShahoKokumeiKana;
                if (false == RecordTool.ErrorCheckEmpty(getData, column, ref errorMessage))
                {
                    return false;
                }
            }
            else
            {
                // For an ordinary address, empty kana is allowed and skips the content check
                // below.
                column = "「住所フリガナ」";
                getData = shainName.Address1Kana + shainName.Address2Kana;
            }

            if (false == string.IsNullOrEmpty(getData))
            {
                // The check allows up to 80 characters, a limit separate from the 75-character cut
                // in GetAddressKana.
                int maxLength = 80;
                if (false == FdDataConverter.CheckFdData(getData, column, maxLength,
                            true, false, FdDataAllowTextFlags.Hiragana | FdDataAllowTextFlags.Kana | FdDataAllowTextFlags.Number, ref errorMessage))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
