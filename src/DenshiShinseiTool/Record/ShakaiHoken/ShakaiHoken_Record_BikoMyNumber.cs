/*
 * Supplies the remarks text that gives the reason for leaving out the address, only when the mode
 * is not Kikin, no MyNumber is given and no address is entered. ErrorCheck requires that text when
 * the Mynumber reason flag is set, with at most 75 full-width, digit, hiragana or katakana
 * characters.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 被保険者資格取得届申請書レコード
    ///　「備考」：マイナンバー
    /// </summary>
    internal static class ShakaiHoken_Record_BikoMyNumber
    {
        /// <summary>
        /// データを取得する
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <returns>データ</returns>
        public static string GetData(TeishutsuModes teishutsuMode, BEShikakuShutokuShain shikakuShutokuShain, string myNumber)
        {
            // 該当しない場合なら
            if ((teishutsuMode == TeishutsuModes.Kikin) || (false == string.IsNullOrEmpty(myNumber)) || RecordTool.IsInputAddress(shikakuShutokuShain.ShainName))
            {
                // Outside these conditions the remarks field is left empty.
                return string.Empty;
            }

            // This compares the whole flag value, so the text is emitted only when Mynumber is the
            // flag's sole value.
            if (shikakuShutokuShain.ShikakuShutoku.ShahoRiyuFlag == ShahoRiyuFlags.Mynumber)
            {
                // The reason text is passed through as stored, with no truncation.
                return shikakuShutokuShain.ShikakuShutoku.ShahoRiyu;
            }

            return string.Empty;
        }

        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuShutokuShain">資格取得社員</param>
        /// <param name="myNumber">マイナンバー</param>
        /// <returns>エラーメッセージ</returns>
        public static string ErrorCheck(TeishutsuModes teishutsuMode, BEShikakuShutokuShain shikakuShutokuShain, string myNumber)
        {
            // 該当しない場合なら
            if ((teishutsuMode == TeishutsuModes.Kikin) || (false == string.IsNullOrEmpty(myNumber)) || RecordTool.IsInputAddress(shikakuShutokuShain.ShainName))
            {
                return string.Empty;
            }

            // This tests the Mynumber bit, so the check also runs when other flags are set
            // alongside it.
            if ((shikakuShutokuShain.ShikakuShutoku.ShahoRiyuFlag & ShahoRiyuFlags.Mynumber) == ShahoRiyuFlags.Mynumber)
            {
                string column = "「住所を記載しない理由」";
                string errorMessage = string.Empty;
                if (false == RecordTool.ErrorCheckEmpty(shikakuShutokuShain.ShikakuShutoku.ShahoRiyu, column, ref errorMessage))
                {
                    // An empty reason returns this message, not the one ErrorCheckEmpty built.
                    return column + "を記載してください。";
                }

                // The text may be at most 75 characters, limited to full-width, digit, hiragana
                // and katakana characters; on failure the message CheckFdData built is returned.
                if (false == FdDataConverter.CheckFdData(shikakuShutokuShain.ShikakuShutoku.ShahoRiyu, column, 75, false, false, FdDataAllowTextFlags.Zenkaku | FdDataAllowTextFlags.Number | FdDataAllowTextFlags.Hiragana | FdDataAllowTextFlags.Kana, ref errorMessage))
                {
                    return errorMessage;
                }
            }

            return string.Empty;
        }
    }
}
