/*
 * Emits the fund member number exactly as stored, keeping full-width characters. It is validated
 * by a single format check at length 11 that allows digits and half-width kana.
 */
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>加入員番号</summary>
    /// <note>
    /// 全角文字　11桁半角（必須）
    /// </note>
    internal static class ShakaiHoken_Record_KanyuinBango
    {
        /// <summary>
        /// 加入員番号を返却します。
        /// </summary>
        /// <param name="shainShaho">社員社保情報</param>
        /// <remarks>
        /// 全角のまま
        /// </remarks>
        /// <returns>加入員番号</returns>
        public static string GetData(BEShainShaho shainShaho)
        {
            // There is no null guard, so shainShaho must be non-null or the property read throws.
            return shainShaho.KoseiNenkinKikinKanyuinNo;
        }

        /// <summary>
        /// 加入員番号の妥当性チェックを行います。
        /// </summary>
        /// <param name="shainShaho">社員社保情報</param>
        /// <param name="isCheckEmpty">空白チェックを行うならTrue。</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(BEShainShaho shainShaho, bool isCheckEmpty)
        {
            // There is no separate empty check. The caller's isCheckEmpty is passed inverted as
            // the fourth CheckFdData argument, while the optional fields elsewhere pass true there
            // and the required ones pass false.
            var message = string.Empty;
            var name = "厚生年金基金の「加入員番号」";

            // 形式チェック
            if (false == FdDataConverter.CheckFdData(shainShaho.KoseiNenkinKikinKanyuinNo,
                name, 11, !isCheckEmpty, false, FdDataAllowTextFlags.NumberHankakuKanaOnly, ref message))
            {
                return string.Format("「社員情報の登録」で{0}", message);
            }

            return string.Empty;
        }
    }
}
