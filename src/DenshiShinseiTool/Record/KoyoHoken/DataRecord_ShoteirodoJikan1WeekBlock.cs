/*
 * Builds the two columns for weekly scheduled working hours. The employee's ShoteirodoJikan1Week
 * string is split into hours and minutes, and each part is written as a two-digit number.
 * GetDataList and the range check both parse through GetShoteirodoJikan1Week. A missing or
 * malformed string therefore becomes 0 hours 0 minutes, which the check then rejects.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// １週間の所定労働時間の部分レコードを生成します。
    /// </summary>
    internal static class DataRecord_ShoteirodoJikan1WeekBlock
    {
        /// <summary>
        /// 項目名一覧を取得します。
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>
                {
                    "１週間の所定労働時間（時間）",
                    "１週間の所定労働時間（分）",
                };
            }
        }

        /// <summary>
        /// レコードデータを取得します。
        /// </summary>
        public static List<string> GetDataList(BEShainKoyo shainKoyo)
        {
            // "D2" pads to at least two digits: 40 hours and 5 minutes become "40" and "05". A
            // failed parse gives "00" and "00".
            return new List<string>
            {
                GetShoteirodoJikan1Week(shainKoyo)[0].ToString("D2"),
                GetShoteirodoJikan1Week(shainKoyo)[1].ToString("D2"),
            };
        }

        /// <summary>
        /// レコードデータのエラーチェックを行います。
        /// </summary>
        public static List<string> ErrorCheck(BEShainKoyo shainKoyo)
        {
            List<string> errorMessages = new List<string>();

            string errorMessage = string.Empty;
            // Only one rule exists, so the list holds at most one message.
            if (!ErrorCheckShoteirodoJikan1Week(shainKoyo, ref errorMessage))
            {
                errorMessages.Add(errorMessage);
                return errorMessages;
            }

            return errorMessages;
        }

        /// <summary>
        /// 「１週間の所定労働時間」のエラーチェックを行います。
        /// </summary>
        private static bool ErrorCheckShoteirodoJikan1Week(BEShainKoyo shainKoyo, ref string errorMessage)
        {
            List<short> shoteirodoJikan1Week = GetShoteirodoJikan1Week(shainKoyo);

            // Hours must be 20 to 99 and minutes 0 to 59. For example, "04030" gives 40 hours and
            // 30 minutes and passes. A stored "01500" gives 15 hours and fails. A missing or
            // unparsable value comes back as 0 hours and fails with the same message.
            if (shoteirodoJikan1Week[0] < 20 || 99 < shoteirodoJikan1Week[0] || shoteirodoJikan1Week[1] < 0 || 59 < shoteirodoJikan1Week[1])
            {
                errorMessage = "「１週間の所定労働時間」は 20時間以上、100時間未満 の範囲で入力してください。";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 「所定労働時間　週」からShoteirodoJikan1Weekを返します。
        /// </summary>
        private static List<short> GetShoteirodoJikan1Week(BEShainKoyo shainKoyo)
        {
            // The string must be exactly five characters: three for the hours, then two for the
            // minutes. Any other length, including null or empty, gives {0, 0}.
            if (string.IsNullOrEmpty(shainKoyo.ShoteirodoJikan1Week) || shainKoyo.ShoteirodoJikan1Week.Length != 5)
            {
                return new List<short>() { 0, 0 };
            }

            // The hours part is taken from offset 0 with length 3 and the minutes part from offset
            // 3 with length 2. For example, "04030" splits into "040" and "30".
            string jikan = StringTool.GetSubString(shainKoyo.ShoteirodoJikan1Week, 0, 3);
            string fun = StringTool.GetSubString(shainKoyo.ShoteirodoJikan1Week, 3, 2);

            short jikanNum = 0;
            short funNum = 0;

            // If either part fails short.TryParse, both values fall back to zero. A result
            // therefore never holds one parsed value next to one default.
            if (!short.TryParse(jikan, out jikanNum) || !short.TryParse(fun, out funNum))
            {
                return new List<short>() { 0, 0 };
            }

            return new List<short>() { jikanNum, funNum };
        }
    }
}
