/*
 * Returns "1" for the remarks flag when the mode is not Kenpo and PayShainTool.IsAge70Fugaito
 * accepts the employee's loss cause and dates, and returns an empty string otherwise.
 */
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 被保険者資格取得届（他社）申請書レコード
    ///　「備考」：年齢70歳以上の扶養認定の記載
    /// </summary>
    internal static class ShakaiHoken_Record_Age70Fugaito
    {
        /// <summary>
        /// データを取得する
        /// </summary>
        /// <param name="teishutsuMode">提出モード</param>
        /// <param name="shikakuSoshitsuShain">資格喪失届社員</param>
        /// <returns>データ</returns>
        public static string GetData(TeishutsuModes teishutsuMode, BEShikakuSoshitsuShain shikakuSoshitsuShain)
        {
            // Kenpo mode never carries this flag.
            if (teishutsuMode == TeishutsuModes.Kenpo)
            {
                return string.Empty;
            }

            // 年齢70歳以上扶養該当日を計算
            var age70FugaitoSiteteBi = PayShainTool.IsAge70Fugaito(shikakuSoshitsuShain.Shain, shikakuSoshitsuShain.ShikakuSoshitsu.ShahoSoshitsuGenin, shikakuSoshitsuShain.Shain.Birthday, shikakuSoshitsuShain.Shain.TaishokuDate, shikakuSoshitsuShain.ShikakuSoshitsu.Deathday);
            // An empty field, not "0", means the flag does not apply.
            if (false == age70FugaitoSiteteBi)
            {
                return string.Empty;
            }

            return "1";
        }
    }
}
