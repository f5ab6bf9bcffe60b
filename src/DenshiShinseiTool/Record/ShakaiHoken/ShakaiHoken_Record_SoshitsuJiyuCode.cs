/*
 * Reads the loss reason code from the electronic-media item record and validates it as a required
 * value of up to two digits. A missing record gives an empty field and a required-value error.
 */
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    ///「健康保険（船員保険）喪失事由コード」情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_SoshitsuJiyuCode
    {
        /// <summary>
        /// 「健康保険（船員保険）喪失事由コード」情報を返します。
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

            return koyuKoumoku.SoshitsuJiyuCode;
        }

        /// <summary>
        /// 「健康保険（船員保険）喪失事由コード」情報のエラーチェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku"></param>
        /// <returns></returns>
        public static string ErrorCheck(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // A null record is treated as an empty code, so it fails the required check below
            // instead of throwing.
            string soshitsuJiyuCode = string.Empty;
            if (koyuKoumoku != null)
            {
                soshitsuJiyuCode = koyuKoumoku.SoshitsuJiyuCode;
            }

            // 「喪失事由コード」
            string errorMessage = string.Empty;
            // The required check runs first; when it fails, CheckFdData is not called and only the
            // empty-value message is returned.
            if (RecordTool.ErrorCheckEmpty(soshitsuJiyuCode, "「喪失事由コード」", ref errorMessage) == false)
            {
                return "電子媒体固有項目の設定ダイアログで" + errorMessage;
            }
            // The code is then limited to 2 characters with digits only. Both messages carry the
            // same dialog prefix.
            if (FdDataConverter.CheckFdData(soshitsuJiyuCode, "「喪失事由コード」", 2, false, false,
                FdDataAllowTextFlags.Number, ref errorMessage) == false)
            {
                return "電子媒体固有項目の設定ダイアログで" + errorMessage;
            }

            return string.Empty;
        }
    }

}
