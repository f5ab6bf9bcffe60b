using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.KoyoHoken
{
    /// <summary>
    /// ブロック 9 資格喪失時の項目
    /// </summary>
    static class ShikakuSoshitsuDataRecord_Block1
    {
        #region private const

        /// <summary>
        /// Caps for the converted name and kana strings. The separating space counts toward each
        /// cap.
        /// </summary>
        private const int UnicodeLengthShainName = 12;
        private const int UnicodeLengthShainKana = 20;

        #endregion

        #region プロパティ

        /// <summary>
        /// Six headers in the order GetDataList emits its values. Keep both lists in step.
        /// </summary>
        public static List<string> KoumokuList
        {
            get
            {
                return new List<string>()
                {
                    "喪失原因",
                    "離職票交付希望",
                    "補充採用予定の有無",
                    "被保険者氏名",
                    "被保険者氏名フリガナ（カタカナ）",
                    "性別"
                };
            }
        }

        #endregion

        #region パブリック関数

        /// <summary>
        /// ブロック 9 資格喪失時の項目情報を作成します
        /// </summary>
        /// <param name="shikakuSoshitsuShain">資格喪失する社員</param>
        /// <returns>データリスト</returns>
        public static List<string> GetDataList(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            var shain = shikakuSoshitsuShain.Shain;

            // Value order must match KoumokuList.
            return new List<string>
            {
                ConvertToNumber(shikakuSoshitsuShain.ShikakuSoshitsu.KoyoSoshitsuGenin),
                ConvertToNumber(shikakuSoshitsuShain.ShikakuSoshitsu.RishokuhyoKofu),
                (shikakuSoshitsuShain.ShikakuSoshitsu.HojuSaiyo == UmuMode.Umu) ? "1" : string.Empty,
                GetShainName(shain),
                GetShainKana(shain),
                RecordTool.ConvertToNumber(shain.Seibetsu)
            };
        }

        /// <summary>
        /// ブロック 9 資格喪失時の項目のエラーチェックを行います
        /// </summary>
        /// <param name="shikakuSoshitsuShain">資格喪失する社員</param>
        /// <returns>エラーメッセージリスト</returns>
        public static List<string> ErrorCheck(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            var errorList = new List<string>();
            var errorMessage = string.Empty;
            var shain = shikakuSoshitsuShain.Shain;

            if (!RecordTool.ErrorCheckEmpty(ConvertToNumber(shikakuSoshitsuShain.ShikakuSoshitsu.KoyoSoshitsuGenin), "「喪失原因」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            if (!RecordTool.ErrorCheckEmpty(ConvertToNumber(shikakuSoshitsuShain.ShikakuSoshitsu.RishokuhyoKofu), "「離職票交付希望」", ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            // If either part is empty, the combined format check is skipped. The message from the
            // failing empty check gets the both-names note appended. With a short-circuit, Sei is
            // reported before Mei is looked at.
            if ((!RecordTool.ErrorCheckEmpty(shain.Sei, "「被保険者氏名」", ref errorMessage))
                || (!RecordTool.ErrorCheckEmpty(shain.Mei, "「被保険者氏名」", ref errorMessage)))
            {
                errorList.Add(errorMessage + "姓と名を両方入力してください。");
            }
            else if (!FdDataConverter.CheckFdData(GetShainName(shain), "「被保険者氏名」", 24, false, false, FdDataAllowTextFlags.Kana, ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            if ((!RecordTool.ErrorCheckEmpty(shain.SeiKana, "「被保険者氏名フリガナ（カタカナ）」", ref errorMessage))
                || (!RecordTool.ErrorCheckEmpty(shain.MeiKana, "「被保険者氏名フリガナ（カタカナ）」", ref errorMessage)))
            {
                errorList.Add(errorMessage + "姓と名を両方入力してください。");
            }
            else if (!FdDataConverter.CheckFdData(GetShainKana(shain), "「被保険者氏名フリガナ（カタカナ）」", 40, false, false, FdDataAllowTextFlags.KatakanaKigou, ref errorMessage))
            {
                errorList.Add(errorMessage);
            }

            return errorList;
        }

        #endregion

        #region プライベート関数

        /// <summary>
        /// 被保険者氏名（全角、姓と名の間は全角スペース）を取得します
        /// </summary>
        private static string GetShainName(BEShain shain)
        {
            return RecordTool.ConvertForUnicodeLength(StringTool.ToZenkakuKana(shain.Sei + "　" + shain.Mei), UnicodeLengthShainName);
        }

        /// <summary>
        /// 被保険者氏名フリガナ（姓と名の間は半角スペース）を取得します
        /// </summary>
        private static string GetShainKana(BEShain shain)
        {
            // The kana is joined with a half-width space and is not width-converted. For example,
            // ヤマダ + タロウ gives "ヤマダ タロウ", seven characters against the cap of 20.
            return RecordTool.ConvertForUnicodeLength(shain.SeiKana + " " + shain.MeiKana, UnicodeLengthShainKana);
        }

        #region 資格喪失時の項目を数値へ変換

        /// <summary>
        /// 喪失原因（1:離職以外の理由 2:3以外の離職 3:事業主の都合による離職）
        /// </summary>
        private static string ConvertToNumber(KoyoSoshitsuGeninType soshitsuGenin)
        {
            // The enum member's numeric value is written as the code. Renumbering RishokuIgai,
            // Rishoku or JigyonushiTsugo changes the output.
            switch (soshitsuGenin)
            {
                case KoyoSoshitsuGeninType.None:
                    return string.Empty;
                case KoyoSoshitsuGeninType.RishokuIgai:
                case KoyoSoshitsuGeninType.Rishoku:
                case KoyoSoshitsuGeninType.JigyonushiTsugo:
                    return ((int)soshitsuGenin).ToString();
                default:
                    throw new TormetoArgumentException(soshitsuGenin.ToString());
            }
        }

        /// <summary>
        /// 離職票交付希望（1:有 2:無）
        /// </summary>
        private static string ConvertToNumber(UmuMode rishokuhyoKofu)
        {
            // None gives an empty string so ErrorCheckEmpty reports it. Undefined values throw.
            switch (rishokuhyoKofu)
            {
                case UmuMode.None:
                    return string.Empty;
                case UmuMode.Umu:
                    return "1";
                case UmuMode.Mu:
                    return "2";
                default:
                    throw new TormetoArgumentException(rishokuhyoKofu.ToString());
            }
        }

        #endregion

        #endregion
    }
}
