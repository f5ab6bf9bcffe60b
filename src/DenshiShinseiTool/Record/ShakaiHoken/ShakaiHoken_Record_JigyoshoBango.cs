/*
 * Builds the office-number field for the electronic social insurance submission and validates it.
 * The submission target decides where the value comes from. Shaho uses the numeric
 * NenkinJigyoshoNum, run through RecordTool.ConvertForUnicodeLength with length 5. Kenpo uses
 * KenkoJigyoshoNum, converted to half-width kana and run through the same helper with length 10.
 * Kikin passes KikinJigyoshoNum on unchanged. ErrorCheck splits on the same targets and, for Shaho
 * and Kenpo, checks the output of the same private helpers, so it judges exactly what GetData
 * emits. Any other target makes GetData throw, while ErrorCheck returns an empty string for it.
 */
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>事業所番号</summary>
    /// <note>
    /// 数字で構成された文字　５桁半角（必須）
    /// </note>
    internal static class ShakaiHoken_Record_JigyoshoBango
    {
        /// <summary>
        /// 事業所番号を返却します。
        /// </summary>
        /// <param name="shakaiHoken">社会保険</param>
        /// <param name="teishutsuMode">電子証明書送信機能の提出先</param>
        /// <remarks>
        /// 厚生年金保険である場合は、「厚生年金保険の事業所整理記号」、
        /// 健康保険組合である場合は、「健康保険組合の事業所整理記号」、
        /// 厚生年金基金である場合は、「厚生年金基金の事業所整理記号」より取得。
        /// </remarks>
        /// <returns>事業所番号</returns>
        public static string GetData(BEShakaiHoken shakaiHoken, DenshiShinsei.TeishutsuModes teishutsuMode)
        {
            // The target mode picks both the source field and its formatting. A mode outside the
            // three throws instead of emitting an empty field.
            switch (teishutsuMode)
            {
                case DenshiShinsei.TeishutsuModes.Shaho: return ShakaiHoken_Record_JigyoshoBango.GetNenkinJigyoshoBango(shakaiHoken.ShakaiHokenJoho);
                case DenshiShinsei.TeishutsuModes.Kenpo: return ShakaiHoken_Record_JigyoshoBango.GetKenkoHokenJigyoshoBango(shakaiHoken.ShakaiHokenJoho);
                // The fund number is returned exactly as stored, with no width conversion, unlike
                // the other two branches.
                case DenshiShinsei.TeishutsuModes.Kikin: return shakaiHoken.ShakaiHokenJoho.KikinJigyoshoNum;
                default: throw new TormetoArgumentException("想定外の電子媒体申請の提出先が指定されました。");
            }
        }

        /// <summary>
        /// 事業所番号の妥当性チェックを行います。
        /// </summary>
        /// <param name="shakaiHoken">社会保険</param>
        /// <param name="teishutsuMode">電子証明書送信機能の提出先</param>
        /// <returns>
        /// 入力値。空白なら妥当性の問題なし。
        /// </returns>
        public static string ErrorCheck(BEShakaiHoken shakaiHoken, DenshiShinsei.TeishutsuModes teishutsuMode)
        {
            // Receives the detail text from the RecordTool and FdDataConverter checks through ref.
            // It is only used when a check fails.
            var message = string.Empty;

            switch (teishutsuMode)
            {
                case DenshiShinsei.TeishutsuModes.Shaho:
                    {
                        // The pension number is numeric, so zero is treated as unset and reported
                        // before any formatting. Without this check, 0 would be converted and
                        // format-checked as if it were a real number.
                        var name = "厚生年金保険の「事業所番号」";

                        // 空白チェック
                        if (shakaiHoken.ShakaiHokenJoho.NenkinJigyoshoNum == 0)
                        {
                            return string.Format("「社会保険の登録」で{0}が設定されていません。", name);
                        }

                        // 形式チェック
                        var length = 5;
                        // The zero case was already rejected above, so the format check is not
                        // asked to repeat the empty check. The length of 5 matches the width
                        // GetNenkinJigyoshoBango converts to.
                        var isCheckEmpty = false;

                        // Checks the converted string that GetData would emit, not the raw number,
                        // and allows digits only.
                        if (false == FdDataConverter.CheckFdData(ShakaiHoken_Record_JigyoshoBango.GetNenkinJigyoshoBango(shakaiHoken.ShakaiHokenJoho),
                            name, length, false, isCheckEmpty, FdDataAllowTextFlags.NumberOnly, ref message))
                        {
                            return string.Format("「社会保険の登録」で{0}", message);
                        }
                        break;
                    }
                // The whole Kenpo check is skipped when FailureDataList already holds any
                // NenkinErrorType entry. The outcome therefore depends on what was added to that
                // list before this call.
                case DenshiShinsei.TeishutsuModes.Kenpo:
                    {
                        // 提出先が健保で年金申請の場合は未入力を許可します
                        if (false == shakaiHoken.ShakaiHokenDenshiShinsei.FailureDataList.Any(data => data.CheckDataType == BEShakaiHokenDenshiShinsei.CheckDataType.NenkinErrorType))
                        {
                            // 空白チェック
                            var name = "健康保険の「事業所番号」";

                            // An empty health insurance number stops here with RecordTool's
                            // message, so the format check below only sees non-empty input.
                            if (false == RecordTool.ErrorCheckEmpty(shakaiHoken.ShakaiHokenJoho.KenkoJigyoshoNum, name, ref message))
                            {
                                return string.Format("「社会保険の登録」で{0}", message);
                            }

                            // 形式チェック
                            if (false == FdDataConverter.CheckFdData(GetKenkoHokenJigyoshoBango(shakaiHoken.ShakaiHokenJoho),
                                name, 10, false, false, FdDataAllowTextFlags.NumberHankakuKanaOnly, ref message))
                            {
                                // Reached when the half-width-kana-converted, 10-wide value from
                                // GetKenkoHokenJigyoshoBango fails the check that allows digits
                                // and half-width kana.
                                return string.Format("「社会保険の登録」で{0}", message);
                            }
                        }
                        break;
                    }
                // The fund number is checked raw with width 7, because GetData emits it without
                // conversion.
                case DenshiShinsei.TeishutsuModes.Kikin:
                    {
                        // 空白チェック
                        var name = "厚生年金基金の「事業所番号」";

                        if (false == RecordTool.ErrorCheckEmpty(shakaiHoken.ShakaiHokenJoho.KikinJigyoshoNum, name, ref message))
                        {
                            return string.Format("「社会保険の登録」で{0}", message);
                        }

                        // 形式チェック
                        if (false == FdDataConverter.CheckFdData(shakaiHoken.ShakaiHokenJoho.KikinJigyoshoNum,
                            name, 7, false, false, FdDataAllowTextFlags.NumberHankakuKanaOnly, ref message))
                        {
                            return string.Format("「社会保険の登録」で{0}", message);
                        }
                        break;
                    }
            }

            // Reached when all checks for the target pass, when Kenpo is skipped because of a
            // pension error, and for any mode outside the three.
            return string.Empty;
        }

        /// <summary>
        /// 厚生年金保険の「事業所整理記号」より
        /// 事業所番号（数字）を返却します。
        /// </summary>
        /// <param name="shakaiHokenJoho">社会保険情報</param>
        /// <returns>
        /// 事業所整理記号より取得した事業所番号
        /// </returns>
        private static string GetNenkinJigyoshoBango(BEShakaiHokenJoho shakaiHokenJoho)
        {
            // ToString of the stored number gives plain digits; for example, a stored 123 becomes
            // "123" before the width conversion.
            var bangoValue32 = shakaiHokenJoho.NenkinJigyoshoNum.ToString();

            // 5桁に変換
            bangoValue32 = RecordTool.ConvertForUnicodeLength(bangoValue32, 5);

            return bangoValue32;
        }

        /// <summary>
        /// 健康保険組合　事業所番号
        /// </summary>
        /// <param name="shakaiHokenJoho">社会保険情報</param>
        /// <returns>
        /// 事業所番号
        /// </returns>
        private static string GetKenkoHokenJigyoshoBango(BEShakaiHokenJoho shakaiHokenJoho)
        {
            // Full-width kana are converted to half-width first. This way both the fixed-length
            // step and the NumberHankakuKanaOnly check in ErrorCheck see the same half-width form.
            var bangoValue = shakaiHokenJoho.KenkoJigyoshoNum;
            bangoValue = StringTool.ToHankakuKana(bangoValue);  //健保の事業所番号チェック用半角変換

            // 固定長に変換
            bangoValue = RecordTool.ConvertForUnicodeLength(bangoValue, 10);

            return bangoValue;
        }

    }
}
