using System;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 期間の表示に含める支給回を表します。
    /// </summary>
    [Flags]
    public enum KikanDisplayType
    {
        /// <summary>
        /// 追加の支給回なし（給与1～12回目、賞与1～6回目のみ）。
        /// </summary>
        None = 0,
        /// <summary>
        /// 当年 給与13回目。
        /// </summary>
        Kyuyo13 = 1 << 0,
        /// <summary>
        /// 当年 一時払い1回目。
        /// </summary>
        KyuyoIchiji1 = 1 << 1,
        /// <summary>
        /// 当年 一時払い2回目。
        /// </summary>
        KyuyoIchiji2 = 1 << 2,
        /// <summary>
        /// 当年 一時払い3回目。
        /// </summary>
        KyuyoIchiji3 = 1 << 3,
        /// <summary>
        /// 当年 一時払い4回目。
        /// </summary>
        KyuyoIchiji4 = 1 << 4,
        /// <summary>
        /// 当年 一時払い5回目。
        /// </summary>
        KyuyoIchiji5 = 1 << 5,
        /// <summary>
        /// 前年 給与13回目。
        /// </summary>
        Kyuyo13Zennen = 1 << 6,
        /// <summary>
        /// 前年 一時払い1回目。
        /// </summary>
        KyuyoIchiji1Zennen = 1 << 7,
        /// <summary>
        /// 前年 一時払い2回目。
        /// </summary>
        KyuyoIchiji2Zennen = 1 << 8,
        /// <summary>
        /// 前年 一時払い3回目。
        /// </summary>
        KyuyoIchiji3Zennen = 1 << 9,
        /// <summary>
        /// 前年 一時払い4回目。
        /// </summary>
        KyuyoIchiji4Zennen = 1 << 10,
        /// <summary>
        /// 前年 一時払い5回目。
        /// </summary>
        KyuyoIchiji5Zennen = 1 << 11
    }
}
