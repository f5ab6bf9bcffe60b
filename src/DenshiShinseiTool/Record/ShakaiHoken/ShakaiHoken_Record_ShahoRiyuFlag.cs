/*
 * Produces the code for why no resident-register address is written, and validates the selected
 * reason flags. GetData and ErrorCheck apply the same skip rules in the same order. A fund
 * submission, a non-empty myNumber, or a ShainName that RecordTool.IsInputAddress accepts means no
 * code is written and nothing is checked. Otherwise ErrorCheck rejects an unset flag and more than
 * one set reason, and GetData maps a single reason to "1", "2" or "3".
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>住民票住所を記載しない理由コード</summary>
    /// <note>
    /// 数字１桁　半角
    /// </note>
    internal static class ShakaiHoken_Record_ShahoRiyuFlag
    {
        /// <summary>
        /// 住民票住所を記載しない理由コードを返却します。
        /// </summary>
        /// <param name="shikakuShutokuShain">資格取得社員</param>
        /// <returns>住民票住所を記載しない理由コード</returns>
        public static string GetData(DenshiShinsei.TeishutsuModes teishutsuMode, BEShikakuShutokuShain shikakuShutokuShain, string myNumber)
        {
            // 基金の場合、空白を設定
            if (DenshiShinsei.TeishutsuModes.Kikin == teishutsuMode)
            {
                return string.Empty;
            }

            // マイナンバーを設定している、もしくはマイナンバーのように十二桁の数値で社員名が設定されている場合は、空白を設定する
            if (!string.IsNullOrEmpty(myNumber) || RecordTool.IsInputAddress(shikakuShutokuShain.ShainName))
            {
                return string.Empty;
            }

            // A combined flag value matches no case in GetRiyuFlag and throws, so ErrorCheck's
            // single-reason rule must hold before this is reached.
            return GetRiyuFlag(shikakuShutokuShain.ShikakuShutoku.ShahoRiyuFlag);
        }

        /// <summary>
        /// 住民票住所を記載しない理由コードの妥当性チェックを行います。
        /// </summary>
        /// <param name="shikakuShutokuShain">資格取得社員</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(DenshiShinsei.TeishutsuModes teishutsuMode, BEShikakuShutokuShain shikakuShutokuShain, string myNumber)
        {
            // 基金の場合、チェックを行わない
            if (DenshiShinsei.TeishutsuModes.Kikin == teishutsuMode)
            {
                return string.Empty;
            }

            // マイナンバーを設定している、もしくはマイナンバーのように十二桁の数値で社員名が設定されている場合は、チェックを行わない
            if (!string.IsNullOrEmpty(myNumber) || RecordTool.IsInputAddress(shikakuShutokuShain.ShainName))
            {
                return string.Empty;
            }

            if (shikakuShutokuShain.ShikakuShutoku.ShahoRiyuFlag == ShahoRiyuFlags.None)
            {
                return "「住所を記載しない理由」が設定されていません。";
            }

            // Counts each defined non-None flag whose bits are all set in the stored value; for
            // example, two distinct single-bit reasons set together count 2 and are rejected
            // below.
            var count = 0;
            foreach (ShahoRiyuFlags flag in Enum.GetValues(typeof(ShahoRiyuFlags)))
            {
                // 0b0000 は「住所を記載しない事由」がないため、判定から除外する
                if (ShahoRiyuFlags.None == flag)
                {
                    continue;
                }

                // フラグが立っていた場合
                if ((shikakuShutokuShain.ShikakuShutoku.ShahoRiyuFlag & flag) == flag)
                {
                    ++count;
                }
            }

            if (count > 1)
            {
                return "「住所を記載しない理由」は一つだけを選択してください。";
            }

            return string.Empty;
        }

        /// <summary>
        /// 住民票住所を記載しない理由の数値を返却します。
        /// </summary>
        /// <param name="riyuFlag">住民票住所を記載しない理由</param>
        /// <returns>住民票住所を記載しない理由の数値</returns>
        private static string GetRiyuFlag(ShahoRiyuFlags riyuFlag)
        {
            // Only the three single reasons map to codes; None or any combination falls through to
            // the default and throws.
            switch (riyuFlag)
            {
                case ShahoRiyuFlags.Kokunai:        return "1";
                case ShahoRiyuFlags.Gaikokujojusha:  return "2";
                case ShahoRiyuFlags.Mynumber: return "3";
                default: throw new TormetoArgumentException("想定外の住民票住所を記載できない理由フラグが指定されました。");
            }
        }

    }
}
