/*
 * Passes the application-type code from the electronic-media item record through and validates it
 * as up to two digits. A missing record gives an empty field with no error.
 */
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 電子申請用の「適用形態（取得事由）コード」
    /// 情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_TekiyoKeitai
    {
        /// <summary>
        /// 電子申請用の「適用形態（取得事由）コード」情報を返します。
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        public static string GetData(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            if (koyuKoumoku == null)
            {
                // Without a record the field is sent empty.
                return string.Empty;
            }

            return koyuKoumoku.TekiyoKeitaiCode;
        }

        /// <summary>
        /// 電子申請用の「適用形態（取得事由）コード」のエラーチェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        public static string ErrorCheck(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            if (koyuKoumoku == null)
            {
                // A null record passes without error, unlike the loss reason code, which reports
                // an empty required value.
                return string.Empty;
            }

            // 「適用形態（取得事由）コード」
            string errorMessage = string.Empty;
            string caption = "「適用形態（取得事由）コード」";
            // The limit is 2 digits. The fourth argument is true, the setting the fund-name check
            // marks as allowing NULL, and no separate required check is made.
            if (FdDataConverter.CheckFdData(koyuKoumoku.TekiyoKeitaiCode,
                caption, 2, true, false, FdDataAllowTextFlags.Number, ref errorMessage) == false)
            {
                return "電子媒体固有項目の設定ダイアログで" + errorMessage;
            }

            return string.Empty;
        }
    }
}
