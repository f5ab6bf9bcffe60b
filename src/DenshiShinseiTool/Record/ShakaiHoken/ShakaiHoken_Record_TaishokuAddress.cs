/*
 * Builds the four after-retirement address fields: two postal code halves, kana reading and
 * address, plus their checks. Values come from BEShahoFdKoyukoumoku when it is given and otherwise
 * from the employee's BEShainName. The overseas flag forces postal code 999/9999 and blanks the
 * address through IsOmissionAddress. Employee-record kana or address that is too long becomes
 * empty, while dialog kana is passed through ConvertForUnicodeLength. The getters and the checks
 * share the Core methods, so the checks see the values that are sent.
 */
using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 電子申請用の「退職後の住所 郵便番号1, 2」,「退職後の住所 住所ﾌﾘｶﾞﾅ」,「退職後の住所 住所」情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_TaishokuAddress
    {
        /// <summary>
        /// 住所の最大バイト長
        /// </summary>
        private const int TaishokuAddressLength = 37;

        /// <summary>
        /// フリガナの最大バイト長
        /// </summary>
        private const int TaishokuAddressKanaLength = 75;

        /// <summary>
        /// Listのデータを返す
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        public static List<string> GetDataList(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName)
        {
            // The order is fixed as postal 1, postal 2, kana, address, so the list always has four
            // entries.
            List<string> sendingDataList = new List<string>();

            sendingDataList.AddRange(GetTaishokuYubinNo(koyuKoumoku, shainName));   // 電子申請用の「退職後の住所 郵便番号1」「退職後の住所 郵便番号2」情報の出力
            sendingDataList.Add(GetTaishokuAddressKana(koyuKoumoku, shainName)); // 電子申請用の「退職後の住所 住所ﾌﾘｶﾞﾅ」情報の出力
            sendingDataList.Add(GetTaishokuAddress(koyuKoumoku, shainName)); // 電子申請用の「退職後の住所 住所」情報の出力

            // 返却
            return sendingDataList;
        }

        /// <summary>
        /// 電子申請用の「退職後の住所 郵便番号1」「退職後の住所 郵便番号2,
        /// 「退職後の住所 住所ﾌﾘｶﾞﾅ」, 「退職後の住所 住所」情報のエラー
        /// チェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        public static List<string> ErrorCheck(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName)
        {
            // Collects error messages, not send data: one per failing check, at most three.
            List<string> sendingDataList = new List<string>();
            // Shared by ref across the three checks, so whatever text it holds passes from one
            // check to the next.
            string errorMessage = string.Empty;

            // 郵便番号１，２
            if (ErrorCheckYubinNo(koyuKoumoku, shainName, ref errorMessage) == false)
            {
                sendingDataList.Add(errorMessage);
            }

            // 住所ﾌﾘｶﾞﾅ
            if (ErrorCheckTaishokuAddressKana(koyuKoumoku, shainName, ref errorMessage) == false)
            {
                sendingDataList.Add(errorMessage);
            }

            // 住所
            if (ErrorCheckTaishokuAddress(koyuKoumoku, shainName, ref errorMessage) == false)
            {
                sendingDataList.Add(errorMessage);
            }

            return sendingDataList;
        }

        /// <summary>
        /// 退職後の住所 郵便番号1, 2情報の取得
        /// </summary>
        /// <returns></returns>
        private static string[] GetTaishokuYubinNo(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName)
        {
            // Without a dialog record the employee postal code is used, and the overseas flag
            // cannot apply.
            if (koyuKoumoku == null)
            {
                // 電子媒体用の情報が無い場合
                if (string.IsNullOrEmpty(shainName.YubinNo))
                {
                    return new string[] { string.Empty, string.Empty };
                }

                // Splits "123-4567" into "123" (characters 0 to 2) and "4567" (characters 4 to 7),
                // skipping index 3. A string shorter than 8 characters makes Substring throw
                // ArgumentOutOfRangeException.
                return new string[]
                        {
                            shainName.YubinNo.Substring(0, 3),
                            shainName.YubinNo.Substring(4, 4)
                        };
            }

            // 海外在住
            if (koyuKoumoku.TaishokuKaigaiZaiju == true)
            {
                // Overseas residence sends fixed codes before TaishokuYubinNo is read, so that
                // field may hold anything.
                return new string[] { "999", "9999" };
            }

            if (string.IsNullOrEmpty(koyuKoumoku.TaishokuYubinNo))
            {
                return new string[] { string.Empty, string.Empty };
            }

            // Same 3 plus 4 split of the dialog postal code, with the same 8-character
            // requirement.
            return
                new string[]
                {
                    koyuKoumoku.TaishokuYubinNo.Substring(0, 3),
                    koyuKoumoku.TaishokuYubinNo.Substring(4, 4)
                };
        }

        /// <summary>
        /// 退職後の住所 住所ﾌﾘｶﾞﾅ情報の取得
        /// </summary>
        /// <returns></returns>
        private static string GetTaishokuAddressKana(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName)
        {
            // Kana has no omission rule, so it is sent even when the address is blanked for
            // overseas residence.
            return GetTaishokuAddressKanaCore(koyuKoumoku, shainName);
        }

        /// <summary>
        /// 退職後の住所 住所情報の取得
        /// </summary>
        /// <returns></returns>
        private static string GetTaishokuAddress(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName)
        {
            // The address is blanked when the resident is overseas, when it is longer than 37
            // characters, or when it fails the character check.
            if (IsOmissionAddress(koyuKoumoku, shainName))
            {
                return string.Empty;
            }
            return GetTaishokuAddressCore(koyuKoumoku, shainName);
        }

        /// <summary>
        /// 退職後の住所 住所ﾌﾘｶﾞﾅ情報の取得
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        private static string GetTaishokuAddressKanaCore(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName)
        {
            // 電子申請固有項目有り
            if (koyuKoumoku != null)
            {
                // Dialog kana is fitted to 75 by ConvertForUnicodeLength rather than blanked.
                return RecordTool.ConvertForUnicodeLength(koyuKoumoku.TaishokuAddressKana, TaishokuAddressKanaLength);
            }
            // 社員台帳の情報
            else
            {
                // フリガナ
                string addressKana = shainName.Address1Kana + shainName.Address2Kana;
                // Employee kana is the concatenation of both parts. For example, 50 plus 30
                // characters gives 80, which is over 75, so an empty string is returned rather
                // than a truncated one.
                if (TaishokuAddressKanaLength < addressKana.Length)
                {
                    return string.Empty;
                }
                return addressKana;
            }

        }

        /// <summary>
        /// 退職後の住所 住所情報の取得
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        private static string GetTaishokuAddressCore(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName)
        {
            // 電子申請固有項目有り
            if (koyuKoumoku != null)
            {
                // Dialog address is returned unchanged; its limits are applied in
                // IsOmissionAddress.
                return koyuKoumoku.TaishokuAddress;
            }
            // 社員台帳の情報
            else
            {
                string address = shainName.Address1 + shainName.Address2;
                // For example, Address1 of 20 characters plus Address2 of 20 gives 40, which is
                // over 37, so the employee address becomes empty.
                if (TaishokuAddressLength < address.Length)
                {
                    return string.Empty;
                }
                return address;
            }
        }

        /// <summary>
        /// 省略処理を行うかを返す。
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <param name="shainName"></param>
        /// <returns>省略対象なら「true」</returns>
        private static bool IsOmissionAddress(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName)
        {
            // When koyuKoumoku is null, an over-long employee address is already empty, so the
            // length test below can only be triggered by a dialog address.
            string address = GetTaishokuAddressCore(koyuKoumoku, shainName);

            // 海外在住
            if (koyuKoumoku != null && koyuKoumoku.TaishokuKaigaiZaiju)
            {
                // Overseas residence always omits the address, whatever its content.
                return true;
            }

            // バイト長は足りているか
            if (TaishokuAddressLength < address.Length)
            {
                // Only a dialog address longer than 37 characters reaches this; it is omitted, not
                // reported.
                return true;
            }

            // 仕様上ダメな文字を使用していないか
            string errorMessage = string.Empty;
            // Any character-rule failure omits the address and discards the reason. The limit
            // passed here is 74, not 37.
            if (FdDataConverter.CheckFdData(address, "退職後の住所 住所",
                74,
                true, false,
                FdDataAllowTextFlags.Number
                | FdDataAllowTextFlags.Kigou
                | FdDataAllowTextFlags.HankakuZenkakuKanjiKana, ref errorMessage) == false)
            {
                return true;
            }

            // The address is sent, and ErrorCheckTaishokuAddress still requires it to be
            // non-empty.
            return false;

        }

        /// <summary>
        /// 退職後の住所 郵便番号1,2情報のエラーチェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <param name="shainName"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private static bool ErrorCheckYubinNo(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName, ref string errorMessage)
        {
            // 電子申請固有項目有り
            string yubinNo = (koyuKoumoku != null) ? koyuKoumoku.TaishokuYubinNo : shainName.YubinNo;

            // 海外在住
            if (koyuKoumoku != null && koyuKoumoku.TaishokuKaigaiZaiju)
            {
                // An overseas resident's postal code is not checked, matching the fixed 999/9999
                // output.
                return true;
            }

            if (string.IsNullOrEmpty(yubinNo))
            {
                // An empty postal code is allowed and is sent as two blanks.
                return true;
            }

            // 形式は正しいか
            // 社員台帳の情報で謎な書式のものがあれば弾く
            if (TORMETO.Pay.ClCommon.PayFdCheckErrorMessage.IsYubinNoFormatError(yubinNo))
            {
                // メッセージ説明用の文字を作成
                string caption = "「退職後の住所 郵便番号」";
                // The message names the dialog even when the postal code came from the employee
                // record.
                errorMessage = "電子媒体固有項目の設定ダイアログで" + caption + "が○○○-△△△△の形式で入力されていません。";

                return false;
            }

            return true;
        }

        /// <summary>
        /// 退職後の住所 住所ﾌﾘｶﾞﾅのエラーチェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <param name="shainName"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private static bool ErrorCheckTaishokuAddressKana(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName, ref string errorMessage)
        {
            // バイト長もデータもACCEPTTYPEもチェックして返す
            var taishokuAddressKana = GetTaishokuAddressKanaCore(koyuKoumoku, shainName);

            // The same value GetDataList sends is checked, so for dialog kana the converted text
            // is validated, not the raw input.
            string caption = "「退職後の住所 住所ﾌﾘｶﾞﾅ」";
            // チェック個所が多かったためメソッドで呼び出す
            if (FdDataConverter.CheckFdData(taishokuAddressKana, caption, TaishokuAddressKanaLength, false, false, FdDataAllowTextFlags.Kana | FdDataAllowTextFlags.HankakuZenkakuKanjiKana, ref errorMessage) == false)
            {
                // Adds the dialog prefix to the reason CheckFdData wrote into errorMessage.
                errorMessage = "電子媒体固有項目の設定ダイアログで" + errorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 退職後の住所 住所のエラーチェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <param name="shainName"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private static bool ErrorCheckTaishokuAddress(BEShahoFdKoyukoumoku koyuKoumoku, BEShainName shainName, ref string errorMessage)
        {
            // 空欄にする場合を含めてチェック不要
            if (koyuKoumoku != null && IsOmissionAddress(koyuKoumoku, shainName))
            {
                // Only with a dialog record does an omitted address skip the check. Without one,
                // an over-long employee address is already empty and fails the required check
                // below.
                return true;
            }

            // 必須入力のチェック
            string taishokuAddress = GetTaishokuAddressCore(koyuKoumoku, shainName);
            string caption = "「退職後の住所 住所」";
            // Any empty address fails here, including one blanked for length in
            // GetTaishokuAddressCore.
            if (RecordTool.ErrorCheckEmpty(taishokuAddress, caption, ref errorMessage) == false)
            {
                errorMessage = "電子媒体固有項目の設定ダイアログで" + errorMessage;
                return false;
            }
            return true;
        }
    }
}
