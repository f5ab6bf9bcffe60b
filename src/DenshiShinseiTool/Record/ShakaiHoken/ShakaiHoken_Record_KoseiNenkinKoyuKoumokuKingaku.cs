/*
 * Formats four fund specific amounts, in this order: the addition salary, the standard salary in
 * thousands of yen, then the second addition and second standard amounts. Addition amounts are
 * written in yen and capped at 9999999. Standard amounts are divided by 1000 and capped at 9999.
 * ErrorCheck runs the same formatters, so it checks exactly the strings GetDataList emits, and it
 * collects one message per failing amount. A null item gives four empty strings and no errors.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    internal class ShakaiHoken_Record_KoseiNenkinKikinKoyuKoumokuKingaku
    {
        /// <summary>
        /// 加入員（資格取得者）記録
        /// 家族就学者記録固有項目である
        /// 加算給与月額と標準給与月額（千円）
        /// と、
        /// 第２加算給与月額と第２標準給与月額（千円）
        /// の４つの項目を入力内容から取得して返却します。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>
        /// 加入員（資格取得者）記録・
        /// 家族就学者記録固有項目４項目分のリスト
        /// </returns>
        public static List<string> GetDataList(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            var retList = new List<string>();

            // The record needs four fields in every case, so a missing item still yields four
            // empty entries.
            if (null == koyuKoumoku)
            {
                retList.Add(string.Empty);
                retList.Add(string.Empty);
                retList.Add(string.Empty);
                retList.Add(string.Empty);
                return retList;
            }

            // 固有項目の入力値
            retList.Add(GetKasanKyuyoGetsugaku(koyuKoumoku.KasanKyuyoGetsugaku));
            retList.Add(GetHyojunKyuyoGetsugaku(koyuKoumoku.HyojunKyuyoGetsugaku));
            retList.Add(GetKasanKyuyoGetsugaku(koyuKoumoku.KasanKyuyoGetsugaku2));
            retList.Add(GetHyojunKyuyoGetsugaku(koyuKoumoku.HyojunKyuyoGetsugaku2));

            return retList;
        }

        /// <summary>
        /// 入力値の妥当性チェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>
        /// チェック結果リスト
        /// </returns>
        public static List<string> ErrorCheck(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            var ret = new List<string>();

            var message = string.Empty;
            if (null == koyuKoumoku)
            {
                return ret;
            }

            // Widths 7 and 4 match the caps applied by the two formatters, so a capped
            // non-negative value never exceeds its width.
            var kasanKyuyoGetsugakuValue = GetKasanKyuyoGetsugaku(koyuKoumoku.KasanKyuyoGetsugaku);
            var kasanKyuyoGetsugakuCaption = "「加算給与月額」";
            var kasanKyuyoGetsugakuLength = 7;
            if (false == ErrorCheckKingaku(kasanKyuyoGetsugakuValue, kasanKyuyoGetsugakuCaption, kasanKyuyoGetsugakuLength, ref message))
            {
                ret.Add(message);
            }

            var hyojunKyuyoGetsugakuValue = GetHyojunKyuyoGetsugaku(koyuKoumoku.HyojunKyuyoGetsugaku);
            var hyojunKyuyoGetsugakuCaption = "「標準給与月額（千円）」";
            var hyojunKyuyoGetsugakuLength = 4;
            if (false == ErrorCheckKingaku(hyojunKyuyoGetsugakuValue, hyojunKyuyoGetsugakuCaption, hyojunKyuyoGetsugakuLength, ref message))
            {
                ret.Add(message);
            }

            var kasanKyuyoGetsugaku2Value = GetKasanKyuyoGetsugaku(koyuKoumoku.KasanKyuyoGetsugaku2);
            var kasanKyuyoGetsugaku2Caption = "「第２加算給与月額」";
            var kasanKyuyoGetsugaku2Length = 7;
            if (false == ErrorCheckKingaku(kasanKyuyoGetsugaku2Value, kasanKyuyoGetsugaku2Caption, kasanKyuyoGetsugaku2Length, ref message))
            {
                ret.Add(message);
            }

            var hyojunKyuyoGetsugaku2Value = GetHyojunKyuyoGetsugaku(koyuKoumoku.HyojunKyuyoGetsugaku2);
            var hyojunKyuyoGetsugaku2Caption = "「第２標準給与月額（千円）」";
            var hyojunKyuyoGetsugaku2Length = 4;
            if (false == ErrorCheckKingaku(hyojunKyuyoGetsugaku2Value, hyojunKyuyoGetsugaku2Caption, hyojunKyuyoGetsugaku2Length, ref message))
            {
                ret.Add(message);
            }

            return ret;
        }

        /// <summary>
        /// 項目加算給与月額の値を返却します。
        /// </summary>
        /// <param name="kingaku">項目加算給与月額</param>
        /// <returns>項目加算給与月額の値</returns>
        private static string GetKasanKyuyoGetsugaku(decimal kingaku)
        {
            // 文字数は最大７桁
            if (kingaku > new decimal(9999999))
            {
                return "9999999";
            }

            // For example, 350000 gives "350000", and 12000000 is capped to "9999999".
            return kingaku.ToString("F0");
        }

        /// <summary>
        /// 標準給与月額（千円）の値を返却します。
        /// </summary>
        /// <param name="kingaku">項目標準給与月額</param>
        /// <returns>項目標準給与月額（千円）の値</returns>
        /// <remarks>
        /// 厚生年金基金固有項目の標準給与月額は千円単位のため
        /// 本フィールドに出力を行う際に千円単位へ変換する必要がある
        /// </remarks>
        private static string GetHyojunKyuyoGetsugaku(decimal kingaku)
        {
            // Division happens before capping and formatting. For example, 280000 gives "280",
            // 280400 gives 280.4, which F0 turns into "280", and 10500000 gives 10500, which is
            // capped to "9999".
            kingaku = kingaku / new decimal(1000);
            // 文字数は最大４桁
            if (kingaku > new decimal(9999))
            {
                return "9999";
            }

            return kingaku.ToString("F0");
        }

        /// <summary>
        /// 金額の値をチェックします
        /// </summary>
        /// <param name="kingakuValue">金額</param>
        /// <param name="caption">項目名</param>
        /// <param name="length">文字数</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>チェック結果</returns>
        private static bool ErrorCheckKingaku(string kingakuValue, string caption, int length, ref string errorMessage)
        {
            if (false == FdDataConverter.CheckFdData(kingakuValue,
                caption, length, false, false, FdDataAllowTextFlags.NumberOnly, ref errorMessage))
            {
                // The dialog-name prefix is added here, so every message that ErrorCheck collects
                // is already complete.
                errorMessage = "電子媒体固有項目の設定ダイアログで" + errorMessage;
                return false;
            }
            return true;
        }
    }
}
