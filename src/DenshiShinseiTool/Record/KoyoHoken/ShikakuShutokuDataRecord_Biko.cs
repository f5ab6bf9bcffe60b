/*
 * Builds the single remarks column of the acquisition data record from the employee's KoyoBiko
 * text. The text is passed through RecordTool.ConvertForUnicodeLength with a limit of 80. The
 * check validates that converted value, so it tests exactly the string that GetDataList writes.
 */
using System.Collections.Generic;

using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// Has no documentation of its own; see the overview above.
    /// </summary>
    internal static class ShikakuShutokuDataRecord_Biko
    {
        /// <summary>
        /// The length passed to ConvertForUnicodeLength for the remarks text, both when writing and
        /// when checking.
        /// </summary>
        private const int UnicodeLengthKoyoBiko = 80;

        /// <summary>
        /// 項目名一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>
                {
                    "備考",
                };
            }
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList(BEShikakuShutokuShain shikakuShutokuShain)
        {
            // The converted text is the only value, matching the one name in KoumokuList.
            return new List<string>
            {
                RecordTool.ConvertForUnicodeLength(shikakuShutokuShain.ShikakuShutoku.KoyoBiko, UnicodeLengthKoyoBiko),
            };
        }

        /// <summary>
        /// レコードデータのエラーチェックを行います。
        /// </summary>
        public static List<string> ErrorCheck(BEShikakuShutokuShain shikakuShutokuShain)
        {
            List<string> errorMessages = new List<string>();

            string errorMessage = string.Empty;
            // Only one rule exists, so at most one message is returned.
            if (!ErrorCheckKoyoBiko(shikakuShutokuShain, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
                return errorMessages;
            }

            return errorMessages;
        }

        /// <summary>
        /// 「備考」のFDチェックを行います
        /// </summary>
        private static bool ErrorCheckKoyoBiko(BEShikakuShutokuShain shikakuShutokuShain, ref string errorMessage)
        {
            // The check uses a length argument of 160, with full-width characters, kana and
            // symbols allowed.
            if (!FdDataConverter.CheckFdData(RecordTool.ConvertForUnicodeLength(shikakuShutokuShain.ShikakuShutoku.KoyoBiko, UnicodeLengthKoyoBiko), "「備考」", 160, true, false, FdDataAllowTextFlags.Zenkaku | FdDataAllowTextFlags.Kana | FdDataAllowTextFlags.Kigou, ref errorMessage))
            {
                return false;
            }

            return true;
        }
    }
}
