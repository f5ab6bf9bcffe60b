// Stand-in for TORMETO.Pay.ClCommon.ShikyukaiIndex of the Pay client framework: the payment-round index
// (前年 給与1-13 = 1-13, 前年 一時払い1-5 = 14-18, 前年 賞与1-6 = 19-24, 当年 給与 = 25-37, 当年 一時払い = 38-42, 当年 賞与 = 43-48).
namespace TORMETO.Pay.ClCommon
{
    public enum ShikyukaiIndex
    {
        None = 0,
        Zennen_Tsuki1 = 1, Zennen_Tsuki2, Zennen_Tsuki3, Zennen_Tsuki4, Zennen_Tsuki5, Zennen_Tsuki6, Zennen_Tsuki7,
        Zennen_Tsuki8, Zennen_Tsuki9, Zennen_Tsuki10, Zennen_Tsuki11, Zennen_Tsuki12, Zennen_Tsuki13,
        Zennen_Ichiji1 = 14, Zennen_Ichiji2, Zennen_Ichiji3, Zennen_Ichiji4, Zennen_Ichiji5,
        Zennen_Shoyo1 = 19, Zennen_Shoyo2, Zennen_Shoyo3, Zennen_Shoyo4, Zennen_Shoyo5, Zennen_Shoyo6,
        Tsuki1 = 25, Tsuki2, Tsuki3, Tsuki4, Tsuki5, Tsuki6, Tsuki7, Tsuki8, Tsuki9, Tsuki10, Tsuki11, Tsuki12, Tsuki13,
        Ichiji1 = 38, Ichiji2, Ichiji3, Ichiji4, Ichiji5,
        Shoyo1 = 43, Shoyo2, Shoyo3, Shoyo4, Shoyo5, Shoyo6,
    }
}
