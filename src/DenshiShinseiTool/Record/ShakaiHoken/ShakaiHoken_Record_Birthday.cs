/*
 * Formats a birthday as two row entries, the era as its integer code and then the date within that
 * era, both computed by PayIntDateTool with Heisei as the era limit. It also checks that a
 * birthday is set, and checks nothing more.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 社会保険－生年月日を示すクラスです。
    /// </summary>
    static class ShakaiHoken_Record_Birthday
    {
        /// <summary>
        /// ※もし表形式にするなら、ここの定数をTOPで定義して、表作成時に説明用のものを作り、
        /// 表作成時にエラーになる判定をするとよい
        /// </summary>
        private const Tools.PayIntDateTool.TORMETOEra LimitEra = Tools.PayIntDateTool.TORMETOEra.Heisei;

        #region データ取得
        /// <summary>
        /// 生年月日情報取得
        /// </summary>
        /// <param name="birthday"></param>
        /// <returns></returns>
        public static List<string> GetDataList(IntDate birthday)
        {
            List<string> tempDataList = new List<string>();
            var eraType = TORMETO.Pay.Tools.PayIntDateTool.GetShahoEraType(birthday, LimitEra);
            // The era is written as the numeric value of the enum, not as its name.
            tempDataList.Add(((int)eraType).ToString());

            // 年月日.
            var outputYMDInThisEra = TORMETO.Pay.Tools.PayIntDateTool.GetEraLimitWarekiString(birthday, LimitEra);
            tempDataList.Add(outputYMDInThisEra);

            return tempDataList;
        }
        #endregion

        #region チェック
        /// <summary>
        /// 生年月日チェック処理
        /// </summary>
        /// <param name="birthday"></param>
        /// <returns></returns>
        public static string ErrorCheck(IntDate birthday)
        {
            // Only emptiness is checked here; era and range handling are left to PayIntDateTool in
            // GetDataList.
            if (birthday.IsEmpty())
            {
                return "「生年月日」が設定されていません。";
            }

            return string.Empty;
        }
        #endregion
    }
}
