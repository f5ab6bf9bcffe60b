/*
 * Turns the cash and in-kind amounts of a qualification acquisition into three text fields: cash,
 * in-kind and their sum, in that order. Each field is capped at 9999999 instead of being rejected,
 * which is why ErrorCheck always returns an empty string.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.Tools;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>料金項目</summary>
    /// <note>
    /// 料金計算用の金額
    /// </note>
    internal static class ShakaiHoken_Record_Kingaku
    {
        /// <summary>
        /// 通貨、現物、計を返却します。
        /// </summary>
        /// <param name="shikakuShutoku">資格取得</param>
        /// <returns>
        /// 通貨、現物、計を格納したList
        /// </returns>
        public static List<string> GetDataList(BEShikakuShutoku shikakuShutoku)
        {
            // The total is summed before capping. For example, cash 6000000 and in-kind 5000000
            // give "6000000", "5000000" and "9999999".
            var tsuka = shikakuShutoku.Tsuka;
            var genbutsu = shikakuShutoku.Genbutsu;

            return new List<string>
            {
                GetKingaku(tsuka),
                GetKingaku(genbutsu),
                GetKingaku(tsuka + genbutsu),
            };
        }

        /// <summary>
        /// 入力値の妥当性チェックを行います。
        /// </summary>
        /// <returns>
        /// エラーがあっても抛出しないため常に空。
        /// </returns>
        public static string ErrorCheck()
        {
            // 想定外のエラーでなければ、値が大きすぎても抛出処理は行わない
            return string.Empty;
        }

        /// <summary>
        /// 通貨、現物、計から、帳票に出力する値を返却します。
        /// </summary>
        /// <param name="kingaku">金額</param>
        /// <returns>
        /// 帳票に載せる文言
        /// </returns>
        private static string GetKingaku(decimal kingaku)
        {
            // 最大値は9999999
            if (kingaku > new decimal(9999999))
            {
                return "9999999";
            }

            // F0 rounds to whole units and adds no digit separators; for example, 250000.6 gives
            // "250001".
            return kingaku.ToString("F0");
        }
    }
}
