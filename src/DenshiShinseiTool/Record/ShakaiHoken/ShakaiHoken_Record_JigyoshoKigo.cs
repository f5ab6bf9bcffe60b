/*
 * Supplies the office symbol field from FdJigyoshoKigo2, and the same value is used for the
 * pension, health insurance and fund targets. ErrorCheck first rejects an empty value, then checks
 * the value at length 4 against the DenshiKigoJigyoshoOnly character set. It returns a message
 * prefixed with the 「社会保険の登録」 screen name, or an empty string when both checks pass.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>記号番号</summary>
    /// <note>
    /// 全角文字　4桁
    /// </note>
    internal static class ShakaiHoken_Record_JigyoshoKigo
    {
        /// <summary>
        /// 記号番号を返却します。
        /// </summary>
        /// <param name="shakaiHoken">社会保険</param>
        /// <returns>記号番号</returns>
        public static string GetData(BEShakaiHoken shakaiHoken)
        {
            // 事業所記号（年金、健保、基金の共通項目）
            return shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2;
        }

        /// <summary>
        /// 記号番号の妥当性チェックを行います。
        /// </summary>
        /// <param name="shakaiHoken">社会保険</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(BEShakaiHoken shakaiHoken)
        {
            var message = string.Empty;
            // The caption is embedded in the RecordTool and FdDataConverter messages, so it
            // appears in whichever error is returned.
            var name = "「電子用事業所整理記号２」";

            // 空白チェック
            if (false == RecordTool.ErrorCheckEmpty(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2, name, ref message))
            {
                return string.Format("「社会保険の登録」で{0}", message);
            }

            // 形式チェック
            var length = 4;
            // False because the empty case was already rejected by the check above.
            var isCheckEmpty = false;

            if (false == FdDataConverter.CheckFdData(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo2,
                name, length, false, isCheckEmpty, FdDataAllowTextFlags.DenshiKigoJigyoshoOnly, ref message))
            {
                return string.Format("「社会保険の登録」で{0}", message);
            }

            return string.Empty;
        }
    }
}
