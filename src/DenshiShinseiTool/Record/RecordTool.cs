/*
 * Static helpers shared by the social insurance record builders: fixed markers, conversion of sex
 * to a digit, truncation, name joining, and validation. Each check helper returns true when valid;
 * on failure it writes a message into the caller's ref string and returns false. The two
 * SetErrorMessage overloads then gather messages into a list that the record classes return.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record
{
    /// <summary>
    /// レコード作成Tool
    /// </summary>
    internal static class RecordTool
    {
        /// <summary>
        /// 事業所識別・番号のデリミタ
        /// </summary>
        public const string JigyoshoShikibetsuHugo = "[kanri]";

        /// <summary>
        /// データ識別符号
        /// </summary>
        public const string DataShikibetsuHugo = "[data]";

        /// <summary>
        /// エラーログのインデント
        /// </summary>
        public const string ErrorLogIndent = "　";

        /// <summary>
        /// 性別を数字に変換する
        /// </summary>
        /// <param name="seibetsu">性別</param>
        /// <returns>数字</returns>
        public static string ConvertToNumber(Seibetsu seibetsu)
        {
            // Man maps to "1" and Woman to "2"; any other value throws rather than writing an
            // invalid code.
            switch (seibetsu)
            {
                case Seibetsu.Man:
                    return "1";
                case Seibetsu.Woman:
                    return "2";
                default:
                    throw new TormetoArgumentException(seibetsu.ToString());
            }
        }

        /// <summary>
        /// バイト数オーバー時、引数値を指定長まで切り捨てる
        /// </summary>
        /// <param name="target">処理対象値</param>
        /// <param name="maxUnicodeLength">指定長</param>
        /// <returns>変換値</returns>
        public static string ConvertForUnicodeLength(string target, int maxUnicodeLength)
        {
            // When EntityValidator rejects the length, the text is cut to its first
            // maxUnicodeLength UTF-16 characters with Substring.
            if (!EntityValidator.IsSafeUnicodeLength(target, 0, maxUnicodeLength))
            {
                target = target.Substring(0, maxUnicodeLength);
            }

            return target;
        }

        /// <summary>
        /// 氏名をスペースで区切る
        /// </summary>
        /// <param name="sei">姓</param>
        /// <param name="mei">名</param>
        /// <returns>区切られた氏名</returns>
        public static string GetNameAddSpace(string sei, string mei)
        {
            // The parts are joined with a full-width space, and TrimEnd drops it when mei is
            // empty, so ("A", "") gives "A"; an empty sei still leaves a leading space.
            string name = sei + "　" + mei;
            return name.TrimEnd();
        }

        /// <summary>
        /// エラーのチェック
        /// 空文字の場合、エラーメッセージ作成
        /// </summary>
        /// <param name="value">チェック対象値</param>
        /// <param name="captionText">エラー時の項目名（エクセル）</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>Trueならエラー無</returns>
        public static bool ErrorCheckEmpty(string value, string captionText, ref string errorMessage)
        {
            // Null and empty both fail; a string made only of spaces passes.
            if (string.IsNullOrEmpty(value))
            {
                errorMessage = captionText + "が設定されていません。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 電話番号のエラーチェック
        /// </summary>
        /// <param name="value">チェック対象値</param>
        /// <param name="caption">エラー時の項目名（エクセル）</param>
        /// <param name="allowEmpty">trueなら空文字許可</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>Trueならエラー無</returns>
        public static bool ErrorCheckTel(string value, string caption, bool allowEmpty, ref string errorMessage)
        {
            // When the number is required, an empty value fails through ErrorCheckEmpty; when it
            // is optional, an empty value is accepted and the format check is skipped.
            if (allowEmpty == false)
            {
                if (false == ErrorCheckEmpty(value, caption, ref errorMessage))
                {
                    return false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(value))
                {
                    return true;
                }
            }

            // The number is split into three parts, checked against length ranges 2–5, 1–4 and
            // 4–5. For example, parts of lengths 2, 4 and 4 pass.
            var telNoList = BEShakaiHokenJoho.SeparateTel(value);
            if (false == (EntityValidator.IsSafeLength(telNoList[0], 2, 5) &&
                    EntityValidator.IsSafeLength(telNoList[1], 1, 4) &&
                    EntityValidator.IsSafeLength(telNoList[2], 4, 5)))
            {
                errorMessage = caption + "が正しく入力されていません。";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 住所の入力チェック
        /// </summary>
        /// <param name="shainName">社員名</param>
        /// <returns>入力されていればTrue</returns>
        public static bool IsInputAddress(BEShainName shainName)
        {
            // An address counts as entered only when a postal code is present and at least one of
            // the two address lines is non-empty.
            if (string.IsNullOrEmpty(shainName.YubinNo))
            {
                return false;
            }

            return !string.IsNullOrEmpty(shainName.Address1) || !string.IsNullOrEmpty(shainName.Address2);
        }

        /// <summary>
        /// 戻り値リストへエラーメッセージ追加
        /// エラーメッセージが空文字列なら追加しない
        /// </summary>
        /// <param name="result">戻り値リスト</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        public static void SetErrorMessage(List<string> result, string errorMessage)
        {
            // Empty messages are skipped, so callers can pass a check's message without testing it
            // first.
            if (false == string.IsNullOrEmpty(errorMessage))
            {
                result.Add(errorMessage);
            }
        }

        /// <summary>
        /// 戻り値リストへエラーメッセージ追加
        /// 戻り値リストまたはエラーメッセージリストがから配列なら追加しない
        /// </summary>
        /// <param name="result">戻り値リスト</param>
        /// <param name="errorMessageList">エラーメッセージリスト</param>
        public static void SetErrorMessage(List<string> result, List<string> errorMessageList)
        {
            // All messages are appended in their original order.
            if (0 < errorMessageList.Count)
            {
                result.AddRange(errorMessageList);
            }
        }
    }
}
