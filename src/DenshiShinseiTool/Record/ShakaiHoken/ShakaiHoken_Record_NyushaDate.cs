using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>入社予定日</summary>
    /// <note>
    /// ① 新規取得の場合：「入社日」
    ///　※5 年金(基金) が「加入一括(一旦加入のみ)」の場合は、「取得（該当）年月日」
    ///　(空白可能)
    /// ② 転勤予定の場合：「転勤予定日」
    ///　(空白可能)
    /// ③ 契約更新予定の場合：「契約開始日」
    ///　(契約期間終了日に「終了日なし」を選択した場合は、項目のみ出力し、値の出力は不要)(空白可能)
    /// </note>
    internal static class ShakaiHoken_Record_NyushaDate
    {
        /// <summary>
        /// PCAの上限日付を設定
        /// </summary>
        private const PayIntDateTool.TORMETOEra LimitEra = PayIntDateTool.TORMETOEra.Reiwa;

        /// <summary>
        /// 入社予定日を返却します。
        /// </summary>
        /// <param name="nyushaDate">入社日</param>
        /// <returns>入社予定日</returns>
        public static List<string> GetDataList(IntDate nyushaDate)
        {
            var retList = new List<string>();
            // Returns two entries in a fixed order: the era type as its integer value, then the
            // wareki string. Both are bounded by LimitEra.
            var era = PayIntDateTool.GetShahoEraType(nyushaDate, LimitEra);
            retList.Add(((int)era).ToString());
            retList.Add(PayIntDateTool.GetEraLimitWarekiString(nyushaDate, LimitEra));
            return retList;
        }

        /// <summary>
        /// 入社予定日の妥当性チェックを行います。
        /// </summary>
        /// <param name="nyushaDate">入社日</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(IntDate nyushaDate)
        {
            // 空白チェック
            if (nyushaDate.IsEmpty())
            {
                // A blank entry date is the only failure here; any set date passes.
                return "「社員情報の登録」で「入社日」が設定されていません。";
            }

            // 上限値の検査はここではしない
            return string.Empty;
        }
    }
}
