/*
 * Looks up one standard-remuneration table row, for either health-and-care insurance or employees'
 * pension. Both methods take the insurance rate valid at the reference date. They return the row
 * whose Hyojun equals the given amount exactly.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 標準報酬テーブル獲得ツール
    /// </summary>
    public static class ShahoTool
    {
        /// <summary>
        /// 介護社保表を取得します。
        /// </summary>
        /// <param name="hyojunHoshu">この値と一致する相保表を取得</param>
        public static BEShahoTbl GetKenkoShahoTbl(BEShakaiHoken shakaiHoken, IntDate kijunbi, decimal hyojunHoshu)
        {
            // Returns null rather than throwing when there is no insurance record or no rate for
            // the date, so callers must check the result.
            if (shakaiHoken == null) return null;

            BEShakaiHokenRitsu ritsu = shakaiHoken.FindShakaiHokenRitsu(kijunbi);
            if (ritsu == null) return null;

            return ritsu.KyuyoKenpoKaigoTable.Find(tbl => tbl.Hyojun == hyojunHoshu);
        }

        /// <summary>
        /// 厚生年金社保表を取得します。
        /// </summary>
        /// <param name="hyojunHoshu">この値と一致する相保表を取得</param>
        public static BEShahoTbl GetKonenShahoTbl(BEShakaiHoken shakaiHoken, IntDate kijunbi, decimal hyojunHoshu)
        {
            if (shakaiHoken == null) return null;

            BEShakaiHokenRitsu ritsu = shakaiHoken.FindShakaiHokenRitsu(kijunbi);
            if (ritsu == null) return null;

            return ritsu.KyuyoKoseiNenkinTable.Find(tbl => tbl.Hyojun == hyojunHoshu);
        }
    }
}
