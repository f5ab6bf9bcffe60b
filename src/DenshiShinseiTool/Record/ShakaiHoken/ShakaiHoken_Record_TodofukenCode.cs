/*
 * Derives the prefecture code from Address1 of the insured office through
 * MDShahoFdTodofuken.GetTodofukenCode. GetData sends an empty field when the flag is set and
 * SharoshiNo is non-empty. ErrorCheck ignores that condition and always requires a code to be
 * found.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 電子申請用の「都道府県コード」情報の出力、エラーチェックを行います。
    /// </summary>
    internal static class ShakaiHoken_Record_TodofukenCode
    {
        /// <summary>
        /// 都道府県コードを出力する
        /// </summary>
        /// <param name="shakaiHoken"></param>
        /// <param name="isInputSharoshiNoEmpty">電子申請固有項目に社労士関与先の入力があるか</param>
        /// <returns></returns>
        public static string GetData(BEShakaiHoken shakaiHoken, bool isInputSharoshiNoEmpty)
        {
            // 電子申請固有項目の社労士関与先を入力した場合
            if (isInputSharoshiNoEmpty
                && !string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo))
            {
                // The field is blanked only when both conditions hold. The flag alone or a
                // SharoshiNo alone still sends the code.
                return string.Empty;
            }

            // 都道府県コード
            return MDShahoFdTodofuken.GetTodofukenCode(shakaiHoken.ShakaiHokenJoho.Address1);
        }

        /// <summary>
        /// 都道府県コードのエラーチェック
        /// </summary>
        /// <param name="shakaiHoken"></param>
        /// <returns></returns>
        public static string ErrorCheck(BEShakaiHoken shakaiHoken)
        {
            // An empty lookup result is reported even in the case where GetData would send a blank
            // field.
            if (string.IsNullOrEmpty(MDShahoFdTodofuken.GetTodofukenCode(shakaiHoken.ShakaiHokenJoho.Address1)))
            {
                return "「社会保険の登録」で届出事業所の「住所１」に都道府県名が設定されていません。";
            }

            return string.Empty;
        }
    }
}
