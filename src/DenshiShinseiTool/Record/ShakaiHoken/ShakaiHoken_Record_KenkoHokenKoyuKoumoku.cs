/*
 * Provides the health insurance specific item from the electronic-media item and validates it as
 * optional free text. A null item gives an empty field and no error. Otherwise the value is
 * checked at width 80 against three combined character flags: mixed-width alphanumerics,
 * full-width hiragana and katakana, and full-width characters. Any failure is prefixed with the
 * dialog name.
 */
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>健康保険固有項目</summary>
    /// <note>
    /// 任意　全角40桁　半角80桁
    /// </note>
    internal static class ShakaiHoken_Record_KenkoHokenKoyuKoumoku
    {
        /// <summary>
        /// 加入員（資格取得者）記録・記録（家族就学者）に記載する
        /// 健康保険記類固有項目を返却します。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>健康保険記類固有項目</returns>
        public static string GetData(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            if (null == koyuKoumoku)
            {
                return string.Empty;
            }

            return koyuKoumoku.KenpoKoyukoumoku;
        }

        /// <summary>
        /// 健康保険組合固有項目の妥当性チェックを行います。
        /// </summary>
        /// <param name="koyuKoumoku">社保固有項目</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(BEShahoFdKoyukoumoku koyuKoumoku)
        {
            // A missing item means there is no health insurance item to check, so it is not
            // reported as an error.
            if (null == koyuKoumoku) { return string.Empty; }

            var message = string.Empty;
            var name = "「健保固有項目」";

            if (false == FdDataConverter.CheckFdData(koyuKoumoku.KenpoKoyukoumoku,
                name, 80, true, false,
                (FdDataAllowTextFlags.AlphanumericZenkakuHankakuMixture | FdDataAllowTextFlags.HiraganaAndKatakanaZenkaku | FdDataAllowTextFlags.Zenkaku), ref message))
            {
                return string.Format("電子媒体固有項目の設定ダイアログで{0}", message);
            }

            return string.Empty;
        }

    }
}
