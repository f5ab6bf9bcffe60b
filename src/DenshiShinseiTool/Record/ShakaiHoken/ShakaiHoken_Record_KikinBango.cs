/*
 * Emits the fund number from KikinNum2 as stored and validates it for the fund submission.
 * ErrorCheck rejects an empty value first, then requires digits only at width 4. It returns a
 * message prefixed with the 「社会保険の登録」 screen name, or an empty string.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>基金番号</summary>
    /// <note>
    /// 全角英数字　4桁
    /// </note>
    internal static class ShakaiHoken_Record_KikinBango
    {
        /// <summary>
        /// 基金番号を返却します。
        /// </summary>
        /// <param name="shakaiHoken">社保情報</param>
        /// <remarks>
        /// 全角のまま
        /// </remarks>
        /// <returns>基金番号</returns>
        public static string GetData(BEShakaiHoken shakaiHoken)
        {
            // Returned without any width conversion, so the 4-wide check in ErrorCheck is the only
            // length control on this value.
            return shakaiHoken.ShakaiHokenJoho.KikinNum2;
        }

        /// <summary>
        /// 基金番号の妥当性チェックを行います。
        /// </summary>
        /// <param name="shakaiHoken">社保情報</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(BEShakaiHoken shakaiHoken)
        {
            var message = string.Empty;
            var name = "厚生年金基金の「基金番号２」";

            // 空白チェック
            if (false == RecordTool.ErrorCheckEmpty(shakaiHoken.ShakaiHokenJoho.KikinNum2, name, ref message))
            {
                return string.Format("「社会保険の登録」で{0}", message);
            }

            // 形式チェック
            if (false == FdDataConverter.CheckFdData(shakaiHoken.ShakaiHokenJoho.KikinNum2,
                name, 4, false, false, FdDataAllowTextFlags.NumberOnly, ref message))
            {
                return string.Format("「社会保険の登録」で{0}", message);
            }

            return string.Empty;
        }
    }
}
