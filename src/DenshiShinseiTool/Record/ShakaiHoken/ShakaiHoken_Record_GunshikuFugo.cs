/*
 * Supplies office code 1 for the record: it is blank when the caller's flag is true and SharoshiNo
 * is set, and otherwise is FdJigyoshoKigo1. ErrorCheck requires FdJigyoshoKigo1 to be non-empty
 * digits of at most 2 characters, and prefixes each message with the ShakaiHoken register text.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 被保険者資格取得届申請書レコード
    /// 　「事業所整理記号１」
    /// </summary>
    internal static class ShakaiHoken_Record_GunshikuFugo
    {
        /// <summary>
        /// データを取得する
        /// </summary>
        /// <param name="shakaiHoken">社会保険登録情報</param>
        /// <param name="isInputSharoshiNoEmpty">署番号が入力されているかを判断する</param>
        /// <returns>データ</returns>
        public static string GetData(BEShakaiHoken shakaiHoken, bool isInputSharoshiNoEmpty)
        {
            // 提出モード署番号が設定されていたら
            if (isInputSharoshiNoEmpty && false == string.IsNullOrEmpty(shakaiHoken.ShakaiHokenDenshiShinsei.SharoshiNo))
            {
                // The field is blanked only when both conditions hold; a false flag always outputs
                // the stored code.
                return string.Empty;
            }

            return shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1;
        }

        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="shakaiHoken">社会保険登録情報</param>
        /// <returns>エラーメッセージ</returns>
        public static string ErrorCheck(BEShakaiHoken shakaiHoken)
        {
            // 電子用事業所整理記号１
            string column = "「電子用事業所整理記号１」";
            string errorMessage = string.Empty;
            // ErrorCheck ignores SharoshiNo, so the code is required even in cases where GetData
            // blanks it.
            if (false == RecordTool.ErrorCheckEmpty(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1, column, ref errorMessage))
            {
                return TextConstant.RegisterDealing.ShakaiHoken + errorMessage;
            }

            // The code may be at most 2 characters, digits only.
            if (false == FdDataConverter.CheckFdData(shakaiHoken.ShakaiHokenJoho.FdJigyoshoKigo1, column, 2, false, false, FdDataAllowTextFlags.Number, ref errorMessage))
            {
                return TextConstant.RegisterDealing.ShakaiHoken + errorMessage;
            }

            return string.Empty;
        }
    }
}
