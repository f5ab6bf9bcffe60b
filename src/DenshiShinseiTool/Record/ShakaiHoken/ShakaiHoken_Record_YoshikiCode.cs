/*
 * Maps the form type to the fixed form code string written as the first entry of a row. Only the
 * acquisition and loss forms are mapped; any other type throws TormetoArgumentException.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace TORMETO.Pay.ClTools.DenshiShinseiTool.Record.ShakaiHoken
{
    /// <summary>
    /// 社会保険－資格取得 様式コードを示すクラスです。
    /// </summary>
    static class ShakaiHoken_Record_YoshikiCode
    {
        /// <summary>
        /// 様式コード
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public static string GetData(SendItemType itemType)
        {
            // Public entry point that delegates to GetYoshikiCode.
            return GetYoshikiCode(itemType);
        }
        private static string GetYoshikiCode(SendItemType itemType)
        {
            // 基金は処理されない
            if (itemType == SendItemType.ShahoShutokuTodoke)
            {
                return "2200700";
            }
            if (itemType == SendItemType.ShahoSoushitsuTodoke)
            {
                return "2201700";
            }
            throw new TORMETO.BaseFramework.TormetoArgumentException("想定外の届出が指定されました。");
        }
    }
}
