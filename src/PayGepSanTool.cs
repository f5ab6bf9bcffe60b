/*
 * Returns the first list entry whose KeisanKaishiNenGetsu equals the list maximum, scanning the
 * list twice.
 */
using System.Linq;

using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools
{
    public static class PayGepSanTool
    {
        /// <summary>
        /// An empty list throws, either from Max or from First, and a null list throws as well.
        /// </summary>
        public static BELatestKeisanKaishiTsuki GetLatestKeisanKaishiTsuki(System.Collections.Generic.List<BELatestKeisanKaishiTsuki> latestKeisanKaishiTsukiList)
        {
            // 開始年月が以降（開始年月が大きい）ものを取得する。
            var maxNengetsu = latestKeisanKaishiTsukiList.Max(keisanKaishiTsuki => keisanKaishiTsuki.KeisanKaishiNenGetsu);

            // 配置は開始年月の以降順だが（GetDataAndKeisanKaishiTsukiで取得している部分の制御）、
            // 保険で、開始年月が一致していたら、年度が古い（配置が上にある、つまり、配列のIndexが小さい）ものを取得する。
            return latestKeisanKaishiTsukiList.Where(keisanKaishiTsuki => keisanKaishiTsuki.KeisanKaishiNenGetsu == maxNengetsu).First();
        }
    }
}
