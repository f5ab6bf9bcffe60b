/*
 * Reads the addition-end reason code from the electronic-media item and validates it as an
 * optional field. A null item gives an empty field and no error. Otherwise the code is
 * format-checked at width 2, digits only, with the fourth CheckFdData argument set to true, and
 * any message is prefixed with the dialog name.
 */
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>加算適用終了事由</summary>
    /// <note>
    /// 数字２桁　半角（任意）
    /// </note>
    internal static class ShakaiHoken_Record_KasanTekiyoShuryoJiyu
    {
        /// <summary>
        /// 加算終了事由を返却します。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>加算適用終了事由</returns>
        public static string GetData(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            if (null == koyuKoumoku)
            {
                return string.Empty;
            }

            return koyuKoumoku.KasanTekiyoShuryoJiyu;
        }

        /// <summary>
        /// 加算終了事由の妥当性チェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // A missing item yields no error, matching the empty string that GetData emits in that
            // case.
            if (null == koyuKoumoku) { return string.Empty; }

            var message = string.Empty;
            var name = "「加算適用終了事由」";

            if (false == FdDataConverter.CheckFdData(koyuKoumoku.KasanTekiyoShuryoJiyu,
                name, 2, true, false, FdDataAllowTextFlags.NumberOnly, ref message))
            {
                return string.Format("電子媒体固有項目の設定ダイアログで{0}", message);
            }

            return string.Empty;
        }
    }
}
