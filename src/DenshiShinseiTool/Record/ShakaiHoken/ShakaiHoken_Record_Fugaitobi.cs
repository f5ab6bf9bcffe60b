/*
 * Produces two fields: an era code and a Japanese-calendar date string for the date a dependent
 * was cancelled. Both are empty in Kenpo mode or when GetFugaitobi finds no date. GetFugaitobi
 * uses the retirement date for loss cause taishoku, or the death date for sibo, only when
 * PayShainTool.IsAge70Fugaito applies. It blanks dates that GetLimitEraIndex places at index 2 or
 * lower relative to Heisei. The list always holds exactly two entries, so field positions stay
 * fixed.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools.DenshiShinsei;
using TORMETO.Pay.Tools;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 被保険者資格取得届申請書レコード
    ///　「受給資格」・「扶養取消日」
    /// </summary>
    internal static class ShakaiHoken_Record_Fugaitobi
    {
        /// <summary>
        /// 和暦の基準とする元号
        /// </summary>
        private const PayIntDateTool.TORMETOEra LimitEra = PayIntDateTool.TORMETOEra.Heisei;

        /// <summary>
        /// データのリストを取得する
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuSoshitsuShain">資格喪失社員</param>
        /// <returns>データのリスト</returns>
        public static List<string> GetDataList(TeishutsuModes teishutsuMode, BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            var result = new List<string>();
            // Kenpo mode adds two empty strings to keep the field count at two.
            if (teishutsuMode == TeishutsuModes.Kenpo)
            {
                // 申請書提出モードのみ空文字
                result.Add(string.Empty);
                result.Add(string.Empty);
            }
            else
            {
                // 扶養取消日を取得
                var fugaito = GetFugaitobi(shikakuSoshitsuShain);

                // 扶養取消日がなければ空文字
                if (fugaito.IsEmpty())
                {
                    // Both fields are emptied together, so an era code never appears without its
                    // date.
                    result.Add(string.Empty);
                    result.Add(string.Empty);
                }
                else
                {
                    // 受給資格
                    var jukyuShikaku = (int)PayIntDateTool.GetShahoEraType(fugaito, LimitEra);
                    result.Add(jukyuShikaku.ToString());

                    // 平成開始日からの和暦文字列
                    result.Add(PayIntDateTool.GetEraLimitWarekiString(fugaito, LimitEra));
                }
            }

            return result;
        }

        /// <summary>
        /// 扶養取消日を取得
        /// 70歳以上か
        ///　Yes : 【退職日】 or 【死亡日】
        ///　No  : 空文字
        /// </summary>
        /// <returns>扶養取消日を印刷する日付</returns>
        private static IntDate GetFugaitobi(BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            // 年齢70歳以上扶養該当日を計算
            var age70FugaitoSiteteBi = PayShainTool.IsAge70Fugaito(
                shikakuSoshitsuShain.Shain,
                shikakuSoshitsuShain.ShikakuSoshitsu.ShahoSoshitsuGenin,
                shikakuSoshitsuShain.Shain.Birthday,
                shikakuSoshitsuShain.Shain.TaishokuDate,
                shikakuSoshitsuShain.ShikakuSoshitsu.Deathday);

            // 事由によって出力する日を判断
            IntDate fugaito;
            // Both the age-70 condition and the matching loss cause are needed; a cause other than
            // taishoku or sibo gives no date.
            if (age70FugaitoSiteteBi
                && shikakuSoshitsuShain.ShikakuSoshitsu.ShahoSoshitsuGenin == ShahoSoshitsuGeninType.taishoku)
            {
                fugaito = shikakuSoshitsuShain.Shain.TaishokuDate;
            }
            else if (age70FugaitoSiteteBi
                    && shikakuSoshitsuShain.ShikakuSoshitsu.ShahoSoshitsuGenin == ShahoSoshitsuGeninType.sibo)
            {
                fugaito = shikakuSoshitsuShain.ShikakuSoshitsu.Deathday;
            }
            else
            {
                // Falling through to Empty makes GetDataList write two empty fields.
                fugaito = IntDate.Empty;
            }

            // 平成以前の日付だったら、空白
            if ((false == fugaito.IsEmpty())
                    && PayIntDateTool.GetLimitEraIndex(fugaito, LimitEra) <= 2)
            {
                // An index of 2 or less from GetLimitEraIndex blanks the date instead of
                // outputting it.
                return IntDate.Empty;
            }

            return fugaito;
        }
    }
}
