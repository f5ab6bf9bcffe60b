using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// ブロック 8 離職等年月日の項目
    /// </summary>
    static class ShikakuSoshitsuDataRecord_RishokuBlock
    {
        #region プロパティ

        /// <summary>
        /// Four headers for the era, year, month and day of one date.
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>
                {
                    "離職等年月日（元号）",
                    "離職等年月日（年）",
                    "離職等年月日（月）",
                    "離職等年月日（日）"
                };
            }
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// ブロック 8 離職等年月日の項目情報を作成します
        /// </summary>
        /// <param name="shikakuSoshitsuShain">資格喪失する社員</param>
        /// <returns>データリスト</returns>
        public static List<string> GetDataList(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            // The employee's retirement date is the date written as 離職等年月日.
            IntDate rishokubi = shikakuSoshitsuShain.Shain.TaishokuDate;

            // Order must match KoumokuList: era, year, month, day.
            return new List<string>
            {
                rishokubi.ToWarekiString("gg"),
                rishokubi.ToWarekiString("yy"),
                rishokubi.ToWarekiString("MM"),
                rishokubi.ToWarekiString("dd")
            };
        }

        /// <summary>
        /// ブロック 8 離職等年月日の項目のエラーチェックを行います
        /// </summary>
        /// <param name="shikakuSoshitsuShain">資格喪失する社員</param>
        /// <returns>エラーメッセージリスト</returns>
        public static List<string> ErrorCheck(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            var errorList = new List<string>();
            var errorMessage = string.Empty;

            // The date is checked as one string, so one message covers all four columns.
            if (!RecordTool.ErrorCheckEmpty(shikakuSoshitsuShain.Shain.TaishokuDate.ToWarekiString("ggyyMMdd"), "「離職等年月日」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            return errorList;
        }

        #endregion
    }
}
