/*
 * Builds block 9 of an employment-insurance acquisition record, covering contract-period columns,
 * and validates it. The first column always carries whether a contract period is defined. The
 * start date, end date and renewal clause follow only when that value is UmuMode.Umu, and nine
 * empty strings are written otherwise. GetDataList and ErrorCheck share IsNeccessary, so only
 * emitted columns are validated.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// ブロック 9 資格取得時の項目（契約期間）
    /// </summary>
    static class ShikakuShutokuDataRecord_KeiyakuKikanBlock
    {
        /// <summary>
        /// Ten headers aligned with GetDataList's output: one flag, four parts for each of the two
        /// dates, then the renewal flag.
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>()
                { 
                    "契約期間の定め",
                    "契約期間開始（元号）",
                    "契約期間開始（年）",
                    "契約期間開始（月）",
                    "契約期間開始（日）",
                    "契約期間終了（元号）",
                    "契約期間終了（年）",
                    "契約期間終了（月）",
                    "契約期間終了（日）",
                    "契約更新条項の有無"
                };
            }
        }
        public static List<string> GetDataList(BEShikakuShutokuShain shikakuShutokuShain)
        {
            var dataList = new List<string>();

            // "有" for Umu, "無" for Mu, and "" for None. ErrorCheck reports the empty case.
            dataList.Add(ConvertToChar(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikan));
            // Both branches add nine values after the first column, so the row always has ten
            // columns.
            if (IsNeccessary(shikakuShutokuShain))
            {
                // Each date is split into four columns using separate ToWarekiString format
                // strings for era, year, month and day.
                dataList.Add(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanFrom.ToWarekiString("gg"));
                dataList.Add(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanFrom.ToWarekiString("yy"));
                dataList.Add(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanFrom.ToWarekiString("MM"));
                dataList.Add(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanFrom.ToWarekiString("dd"));
                dataList.Add(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanTo.ToWarekiString("gg"));
                dataList.Add(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanTo.ToWarekiString("yy"));
                dataList.Add(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanTo.ToWarekiString("MM"));
                dataList.Add(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanTo.ToWarekiString("dd"));
                dataList.Add(ConvertToChar(shikakuShutokuShain.ShikakuShutoku.KeiyakuKoshin));
            }
            else
            {
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
                dataList.Add(string.Empty);
            }

            return dataList;
        }

        /// <summary>
        /// ブロック 9 資格取得時の項目のエラーチェックを行います
        /// </summary>
        /// <param name="shikakuShutokuShain"></param>
        /// <returns></returns>
        public static List<string> ErrorCheck(BEShikakuShutokuShain shikakuShutokuShain)
        {
            var errorList = new List<string>();

            var errorMessage = string.Empty;

            if (!RecordTool.ErrorCheckEmpty(ConvertToChar(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikan), "「契約期間の定め」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            if (IsNeccessary(shikakuShutokuShain))
            {
                // Validates each date as one combined "ggyyMMdd" string, so a single message
                // covers all four columns of that date.
                if (!RecordTool.ErrorCheckEmpty(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanFrom.ToWarekiString("ggyyMMdd"), "「契約期間開始日」", ref errorMessage))
                {
                    errorList.Add(errorMessage);
                }

                if (!RecordTool.ErrorCheckEmpty(shikakuShutokuShain.ShikakuShutoku.KeiyakuKikanTo.ToWarekiString("ggyyMMdd"), "「契約期間終了日」", ref errorMessage))
                {
                    errorList.Add(errorMessage);
                }

                // Checked only when a contract period is defined, matching when the renewal column
                // is filled.
                if (!RecordTool.ErrorCheckEmpty(ConvertToChar(shikakuShutokuShain.ShikakuShutoku.KeiyakuKoshin), "「契約更新条項の有無」", ref errorMessage))
                {
                    errorList.Add(errorMessage);
                }
            }

            return errorList;
        }
        #region プライベート関数

        /// <summary>
        /// 契約開始～終了日の出力が必要な場合、trueを返します
        /// </summary>
        /// <returns></returns>
        private static bool IsNeccessary(BEShikakuShutokuShain shikakuShutokuShain)
        {
            // Mu and None both give false, so their date and renewal columns are empty and
            // unchecked.
            return shikakuShutokuShain.ShikakuShutoku.KeiyakuKikan == UmuMode.Umu;
        }

        #region 有無を文字に

        /// <summary>
        /// UmuModeを、EDIの仕様文字へ変換します
        /// </summary>
        /// <param name="umuMode"></param>
        /// <returns></returns>
        private static string ConvertToChar(UmuMode umuMode)
        {
            // Unlisted UmuMode values throw TormetoArgumentException, in both GetDataList and
            // ErrorCheck.
            switch (umuMode)
            {
                case UmuMode.None:
                    return string.Empty;

                case UmuMode.Umu:
                    return "有";

                case UmuMode.Mu:
                    return "無";

                default:
                    throw new TormetoArgumentException(umuMode.ToString());
            }
        }

        #endregion

        #endregion
    }
}
