/*
 * Produces the insured-person entries of a social insurance row (a reference number, the name in
 * kana and the name) and validates the employee data behind them. GetDataList writes three
 * entries: the reference number for the loss form or an empty entry for the acquisition form, then
 * the kana and the name, each passed through RecordTool.ConvertForUnicodeLength with its own
 * character count constant. The reference number is chosen by submission mode, and ErrorCheck
 * follows the same choice, so it validates only the field that GetHihokenshaSeiriNo would output.
 * A form or mode outside the handled cases throws TormetoArgumentException in both paths.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    static class ShakaiHoken_Record_Hihokensha
    {
        /// <summary>
        /// 被保険者整理番号の文字数
        /// </summary>
        private const int UnicodeLengthHihokenshaSeiriNo = 6;
        /// <summary>
        /// Character counts passed to RecordTool.ConvertForUnicodeLength for the name entry (12)
        /// and the kana entry (25).
        /// </summary>
        private const int UnicodeLengthShainName = 12;
        private const int UnicodeLengthShainKana = 25;

        #region データ取得
        public static List<string> GetDataList(SendItemType sendItemType, TeishutsuModes teishutsuMode, BEShain shain, BEShainShaho shainShaho, bool isAge70Hiyosha)
        {
            List<string> tempDataList = new List<string>();
            // Only the loss form carries a reference number. The acquisition form keeps the
            // position with an empty entry so that the kana and name stay at the same positions.
            switch (sendItemType)
            {
                case SendItemType.ShahoShutokuTodoke:
                    {
                        tempDataList.Add(string.Empty);
                        break;
                    }
                case SendItemType.ShahoSoushitsuTodoke:
                    {
                        tempDataList.Add(GetHihokenshaSeiriNo(teishutsuMode, shainShaho, isAge70Hiyosha));
                        break;
                    }
                default:
                    throw new TORMETO.BaseFramework.TormetoArgumentException("想定外の送信案件届出が指定されました。");
            }
            tempDataList.Add(RecordTool.ConvertForUnicodeLength(shain.Kana, UnicodeLengthShainKana));
            // The message that GetShainName may write is not used here. Name problems are reported
            // by ErrorCheck, and GetDataList only falls back to an empty name.
            var errorMessage = string.Empty;
            tempDataList.Add(RecordTool.ConvertForUnicodeLength(GetShainName(shain, ref errorMessage), UnicodeLengthShainName));
            return tempDataList;
        }
        #endregion

        #region 取得　ここから
        /// <summary>
        /// 被保険者整理番号取得
        /// </summary>
        /// <param name="teishutsuMode">提出先</param>
        /// <param name="shainShaho">社員社保情報</param>
        /// <returns></returns>
        private static string GetHihokenshaSeiriNo(TeishutsuModes teishutsuMode, BEShainShaho shainShaho, bool isAge70Hiyosha)
        {
            string seiriNo;
            // For example, in Shaho mode with KoseiNenkinSeiriNo empty and KenkoHokenshoNo set,
            // the health insurance number is output; when both are set, the pension number is
            // output.
            switch (teishutsuMode)
            {
                case TeishutsuModes.Shaho:
                    // 社会保険の場合
                    // 年齢70以上で被保険者に該当する場合、整理番号を非表示として扱うため
                    // 整理番号を出力しない
                    if (isAge70Hiyosha)
                    {
                        return string.Empty;
                    }
                    // 年金事務所提出時は年金整理番号を優先する。設定されていない場合は健康保険証番号を出力
                    if (string.IsNullOrEmpty(shainShaho.KoseiNenkinSeiriNo))
                    {
                        seiriNo = shainShaho.KenkoHokenshoNo;
                    }
                    else
                    {
                        seiriNo = shainShaho.KoseiNenkinSeiriNo;
                    }
                    break;
                case TeishutsuModes.Kenpo:
                    // 健康保険の場合、健康保険証番号を出力
                    seiriNo = shainShaho.KenkoHokenshoNo;
                    break;
                case TeishutsuModes.Kikin:
                    // 基金の場合、年金整理番号を出力
                    seiriNo = shainShaho.KoseiNenkinSeiriNo;
                    break;
                default:
                    throw new TORMETO.BaseFramework.TormetoArgumentException("想定外の提出先が指定されました。");
            }
            //デフォルトの初期値が空白→値がないのでUnicode桁調整
            return RecordTool.ConvertForUnicodeLength(seiriNo, UnicodeLengthHihokenshaSeiriNo);
        }

        /// <summary>
        /// 氏名取得
        /// </summary>
        /// <param name="shain">社員情報</param>
        /// <returns></returns>
        private static string GetShainName(BEShain shain, ref string errorMessage)
        {
            // The name is converted to full-width kana first, so the length test and CheckFdData
            // below both see the converted text.
            string shainName = TORMETO.BaseFramework.StringTool.ToZenkakuKana(shain.Name);
            // システム入力で発生する可能性は低いがチェックしておく（適切な値が設定されていない場合は空欄にするため）
            if (24 < StringTool.GetStringLength(shainName))
            {
                return string.Empty;
            }
            // Either failure yields an empty name entry instead of stopping row generation.
            if (!FdDataConverter.CheckFdData(shainName, "「氏名」", 24, false, false, FdDataAllowTextFlags.ZenkakuOnly, ref errorMessage))
            {
                return string.Empty;
            }
            return shainName;
        }
        #endregion

        #region チェック　ここから
        /// <summary>
        /// 被保険者情報チェック
        /// </summary>
        /// <param name="sendItemType"></param>
        /// <param name="teishutsuMode"></param>
        /// <param name="shain">社員情報</param>
        /// <param name="shainShaho">社員社保情報</param>
        /// <param name="isAge70Hiyosha"></param>
        /// <returns></returns>
        public static List<string> ErrorCheck(SendItemType sendItemType, TeishutsuModes teishutsuMode, BEShain shain, BEShainShaho shainShaho, bool isAge70Hiyosha)
        {
            List<string> errorMessageList = new List<string>();
            // One errorMessage variable is passed by reference to all three checks, and its
            // current value is added to the list whenever a check returns false.
            var errorMessage = string.Empty;
            // The reference number is checked only for the loss form, matching GetDataList, which
            // writes an empty entry for the acquisition form.
            if (sendItemType == SendItemType.ShahoSoushitsuTodoke && !ErrorCheckHihokenshaSeiriNo(teishutsuMode, shainShaho, isAge70Hiyosha, ref errorMessage))
            {
                errorMessageList.Add(errorMessage);
            }
            // Every check runs even after an earlier one fails, so the caller receives all
            // problems at once.
            if (!ErrorCheckShainNameKana(sendItemType, shain, ref errorMessage))
            {
                errorMessageList.Add(errorMessage);
            }
            if (!ErrorCheckShainName(shain, ref errorMessage))
            {
                errorMessageList.Add(errorMessage);
            }
            return errorMessageList;
        }

        /// <summary>
        /// 被保険者整理番号チェック
        /// </summary>
        /// <param name="teishutsuMode"></param>
        /// <param name="shainShaho">社員社保情報</param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private static bool ErrorCheckHihokenshaSeiriNo(TeishutsuModes teishutsuMode, BEShainShaho shainShaho, bool isAge70Hiyosha, ref string errorMessage)
        {
            var tempMessage = string.Empty;
            // The health insurance number check is shared by Shaho and Kenpo. It writes into the
            // captured tempMessage, prefixed with the registration screen name, and the caller
            // copies that into errorMessage only on failure.
            Func<bool> kenpoErrorCheck = () =>
            {
                if (!FdDataConverter.CheckFdData(shainShaho.KenkoHokenshoNo, "「健康保険証番号」", 10, true, false, FdDataAllowTextFlags.NumberOnly, ref tempMessage))
                {
                    tempMessage = string.Format("「社員情報の登録」の{0}", tempMessage);
                    return false;
                }
                return true;
            };

            switch (teishutsuMode)
            {
                // The two early returns below follow GetHihokenshaSeiriNo: an age-70 insured
                // person gets an empty entry, and a set pension number is output in place of the
                // card number. The health insurance number is therefore checked only when it is
                // the value actually written.
                case TeishutsuModes.Shaho:
                    // 年齢70以上で被保険者に該当する場合はエラーとしない。
                    if (isAge70Hiyosha)
                    {
                        return true;
                    }
                    // 被保険者整理番号が年金整理番号の場合はエラーチェックをしない
                    if (!string.IsNullOrEmpty(shainShaho.KoseiNenkinSeiriNo))
                    {
                        return true;
                    }
                    // 年金整理番号が設定されていない場合、健康保険証番号が被保険者整理番号として設定される
                    // 「社員情報の登録」＞「健康保険情報」＞「健康保険証番号」から取得
                    if (!kenpoErrorCheck())
                    {
                        errorMessage = tempMessage;
                        return false;
                    }
                    break;
                case TeishutsuModes.Kenpo:
                    // 「社員情報の登録」＞「健康保険情報」＞「健康保険証番号」から取得
                    if (!kenpoErrorCheck())
                    {
                        errorMessage = tempMessage;
                        return false;
                    }
                    break;
                // No check is made in Kikin mode, although GetHihokenshaSeiriNo writes
                // KoseiNenkinSeiriNo in that mode.
                case TeishutsuModes.Kikin:
                    // 被保険者整理番号が登録されていないのはエラーとしない
                    break;
                default:
                    throw new TORMETO.BaseFramework.TormetoArgumentException("想定外の提出先が指定されました。");
            }
            return true;
        }

        /// <summary>
        /// 氏名カナチェック
        /// </summary>
        /// <param name="shain">社員情報</param>
        /// <returns></returns>
        private static bool ErrorCheckShainNameKana(SendItemType sendItemType, BEShain shain, ref string errorMessage)
        {
            // The caption depends on the form, so the same check reports the field under the label
            // used on that form.
            string errorItemName = GetShainNameKanaCaption(sendItemType);
            string seimeiDelimiter = " "; // 姓+区切り半角(スペース)+名の形式
            // The limit is 20 for the family name, plus the delimiter's length as measured by
            // StringTool.GetStringLength, plus 20 for the given name. For example, if the space
            // counts as 1, the limit is 41.
            var maxLength = 20 + StringTool.GetStringLength(seimeiDelimiter) + 20;
            // 姓　名とも必須
            if (!RecordTool.ErrorCheckEmpty(shain.SeiKana, errorItemName, ref errorMessage)
                    || !RecordTool.ErrorCheckEmpty(shain.MeiKana, errorItemName, ref errorMessage))
            {
                // The || stops at the first empty part, so errorMessage holds the message for that
                // part, and the instruction to enter both parts is appended to it.
                errorMessage = errorMessage + "姓と名を両方入力してください。";
                return false;
            }

            // 全角カナチェックを行う。
            if (!FdDataConverter.CheckFdData(shain.Kana, errorItemName, maxLength, false, false, FdDataAllowTextFlags.ZenkakuKanaSpace, ref errorMessage))
            {
                // Reached only when CheckFdData rejects the combined Kana, the same field
                // GetDataList outputs; emptiness above was tested on SeiKana and MeiKana
                // separately.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 帳票上項目名称取得(被保険者氏名カナ)
        /// </summary>
        /// <param name="sendItemType"></param>
        /// <returns></returns>
        private static string GetShainNameKanaCaption(SendItemType sendItemType)
        {
            // Any form other than acquisition or loss throws, and the exception also ends
            // ErrorCheck for that employee.
            switch (sendItemType)
            {
                case (SendItemType.ShahoShutokuTodoke):
                    return "「氏名フリガナ」";
                case (SendItemType.ShahoSoushitsuTodoke):
                    return "「フリガナ」";
                default:
                    throw new TORMETO.BaseFramework.TormetoArgumentException("想定外の送信案件届出が指定されました。");
            }
        }

        /// <summary>
        /// 氏名チェック
        /// </summary>
        /// <param name="shain">社員情報</param>
        /// <returns></returns>
        private static bool ErrorCheckShainName(BEShain shain, ref string errorMessage)
        {
            // 姓　名とも必須
            if (!RecordTool.ErrorCheckEmpty(shain.Sei, "「氏名」", ref errorMessage)
                    || !RecordTool.ErrorCheckEmpty(shain.Mei, "「氏名」", ref errorMessage))
            {
                // Same pattern as the kana check: the message for the first empty part plus the
                // instruction to enter both. The characters of the name are not checked here;
                // GetShainName tests them when the row is built and writes an empty entry on
                // failure.
                errorMessage = errorMessage + "姓と名を両方入力してください。";
                return false;
            }
            return true;
        }
        #endregion
    }
}
