/*
 * Mutable holder for a send's success flag and its FdNumCount value.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// IDenshiShinseiControllerによる送信結果のクラスです。
    /// </summary>
    public class DenshiShinseiResult
    {

        public bool Succeeded { get; set; }
        public int FdNumCount { get; set; }

    }
}
