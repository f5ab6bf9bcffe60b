/*
 * Reads the subscription-form (acquisition reason) code from the per-employee electronic-media
 * item and validates it. When the item is null, GetData yields an empty field. ErrorCheck passes a
 * null item on as a null value, so the empty check reports it as unset instead of throwing. Errors
 * are prefixed with the electronic-media item dialog name.
 */
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>加入形態（取得事由）</summary>
    /// <note>
    /// 数字1桁　半角（必須）
    /// </note>
    internal static class ShakaiHoken_Record_KanyuKeitai
    {
        /// <summary>
        /// 加入形態（取得事由）を返却します。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>加入形態（取得事由）</returns>
        public static string GetData(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            if (null == koyuKoumoku)
            {
                return string.Empty;
            }

            return koyuKoumoku.KanyuKeitaiCode;
        }

        /// <summary>
        /// 加入形態（取得事由）コードの妥当性チェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // The null-conditional operator keeps a missing item from throwing; value becomes null
            // and is caught by the empty check below.
            var value = koyuKoumoku?.KanyuKeitaiCode;
            var title = "「加入形態（取得事由）コード」";
            var message = string.Empty;

            // 空白チェック
            if (false == RecordTool.ErrorCheckEmpty(value, title, ref message))
            {
                return string.Format("電子媒体固有項目の設定ダイアログで{0}", message);
            }

            // 形式チェック
            if (false == FdDataConverter.CheckFdData(value, title, 1, 2, false, FdDataAllowTextFlags.NumberOnly, ref message))
            {
                return string.Format("電子媒体固有項目の設定ダイアログで{0}", message);
            }

            return string.Empty;
        }

    }
}
