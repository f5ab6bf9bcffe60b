/*
 * Outputs the insured person's card number cut to 7 characters by
 * RecordTool.ConvertForUnicodeLength. ErrorCheck requires a non-empty number only for
 * SendItemType.ShahoSoushitsuTodoke. For every send type it then checks the cut value against a
 * 10-character limit, allowing full-width characters and digits.
 */
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 被保険者喪失届申請書レコード
    ///　「健康保険被保険者証番号」
    /// </summary>
    internal static class ShakaiHoken_Record_KenkoHokenHihokenshashoBango
    {
        /// <summary>
        /// 健康保険証番号の長さ
        /// </summary>
        private const int KenkoHokenshoNoLength = 7;

        /// <summary>
        /// データを取得する
        /// </summary>
        /// <param name="shainShaho">社員社保情報</param>
        /// <returns>データ</returns>
        public static string GetData(BEShainShaho shainShaho)
        {
            // 被保険者証番号
            return GetKenkoHokenshoNo(shainShaho);
        }

        /// <summary>
        /// エラーチェック
        /// </summary>
        /// <param name="sendItemType">送信データタイプ</param>
        /// <param name="shainShaho">社員社保情報</param>
        /// <returns>エラーメッセージ</returns>
        public static string ErrorCheck(SendItemType sendItemType, BEShainShaho shainShaho)
        {
            // The format check uses this cut value, the same text the record emits, while the
            // empty test below reads the raw stored number.
            string kenkoHokenshoNo = GetKenkoHokenshoNo(shainShaho);
            string errorMessage = string.Empty;
            // 被保険者資格喪失届のみ必須入力
            if (sendItemType == SendItemType.ShahoSoushitsuTodoke && false == RecordTool.ErrorCheckEmpty(shainShaho.KenkoHokenshoNo, "「被保険者整理番号」", ref errorMessage))
            {
                // Other send types accept an empty number, and the format check then runs on the
                // empty value.
                return errorMessage;
            }

            // 被保険者証番号
            if (false == FdDataConverter.CheckFdData(kenkoHokenshoNo, "「被保険者整理番号」", 10, true, false, FdDataAllowTextFlags.Zenkaku | FdDataAllowTextFlags.Number, ref errorMessage))
            {
                // On failure the message CheckFdData built is returned.
                return errorMessage;
            }

            // An empty string means the number passed.
            return string.Empty;
        }

        /// <summary>
        /// 被保険者証番号を取得する
        /// </summary>
        /// <param name="shainShaho">社員社保情報</param>
        /// <returns>健康保険証番号</returns>
        private static string GetKenkoHokenshoNo(BEShainShaho shainShaho)
        {
            // 健康保険証番号
            return RecordTool.ConvertForUnicodeLength(shainShaho.KenkoHokenshoNo, KenkoHokenshoNoLength);
        }
    }
}
