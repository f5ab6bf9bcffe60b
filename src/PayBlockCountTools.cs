/*
 * Works out how many records to fetch in each block when data is read in parts, from the total
 * record count and a transfer type. GetBlockCount takes one tenth of the total after truncating it
 * to whole hundreds, then clamps it into the range given by GetMinValue and GetMaxValue. Those two
 * methods map each of the 15 TransferType members to a lower and an upper bound. Both lookups
 * throw TormetoArgumentException for a value outside the enum, so a new member needs a case in
 * both switches.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 給与カーソル版採用時、社員単位で取得する際に部分取得するのに分割する件数を算出するToolクラスです。
    /// </summary>
    public static class PayBlockCountTools
    {
        /// <summary>
        /// 分割する件数算出用の取込区分
        /// </summary>
        public enum TransferType
        {
            /// <summary>
            /// 社員自由P930
            /// </summary>
            P930_Shain,
            /// <summary>
            /// 月次P930
            /// </summary>
            P930_Getsuji,
            /// <summary>
            /// 年調P930
            /// </summary>
            P930_Nencho,
            /// <summary>
            /// P950
            /// </summary>
            P950_Shain,
            /// <summary>
            /// P950(扶養親族)
            /// </summary>
            P950_ShainFuyou,
            /// <summary>
            /// P950(社員区分)
            /// </summary>
            P950_ShainKubun,
            /// <summary>
            /// 給与計算
            /// </summary>
            P950_Kyuyo,
            /// <summary>
            /// 賞与計算
            /// </summary>
            P950_Shoyo,
            /// <summary>
            /// 年末調整
            /// </summary>
            P950_Nencho,
            /// <summary>
            /// 給与勤怠
            /// </summary>
            P950_KyuyoKintai,
            /// <summary>
            /// 給与勤怠(金額)
            /// </summary>
            P950_KyuyoKintaiKingaku,
            /// <summary>
            /// P950(賞与勤怠所得税額)
            /// </summary>
            P950_ShoyoKingaku,
            /// <summary>
            /// 年末調整
            /// </summary>
            P9E0,
            /// <summary>
            /// 年末調整源泉徴収票集計表
            /// </summary>
            P9L0,
            /// <summary>
            /// 年末調整 年調計算
            /// </summary>
            P3D0
        }

        /// <summary>
        /// 全件数の1割(100件単位で切り捨て)を、取込区分ごとの下限・上限の範囲に収めたブロック件数を算出する。
        /// </summary>
        /// <param name="transferType"></param>
        /// <param name="allDataCount"></param>
        /// <returns></returns>
        public static int GetBlockCount(TransferType transferType, int allDataCount)
        {
            // Integer arithmetic runs left to right: for 2,345 records, 2345 / 100 = 23, 23 * 100
            // = 2300 and 2300 / 10 = 230. The result is therefore always a multiple of 10, and any
            // total below 100 gives 0.
            int blockCount = (allDataCount / 100 * 100/ 10);
            // The lower bound is tested first and the two branches are exclusive. In the shown
            // tables every minimum is at or below its maximum, so the result always lands inside
            // that range; a computed 230 for P930_Getsuji is raised to 300.
            if (blockCount < GetMinValue(transferType))
            {
                blockCount = GetMinValue(transferType);
            }
            else if (blockCount > GetMaxValue(transferType))
            {
                // For 50,000 records of P950_Kyuyo, the computed 5000 is cut to 1000. For P9E0 and
                // P9L0 the minimum and maximum are both 100, so they always get 100 whatever the
                // total.
                blockCount = GetMaxValue(transferType);
            }
            return blockCount;
        }

        /// <summary>
        /// 取得件数の下限
        /// </summary>
        /// <param name="transferType"></param>
        /// <returns></returns>
        static int GetMinValue(TransferType transferType)
        {
            // Every type has a lower bound of 100 except P930_Getsuji, which needs at least 300.
            switch (transferType)
            {
                case TransferType.P930_Shain:
                case TransferType.P930_Nencho:
                case TransferType.P950_Shain:
                case TransferType.P950_ShainFuyou:
                case TransferType.P950_ShainKubun:
                case TransferType.P950_Kyuyo:
                case TransferType.P950_Shoyo:
                case TransferType.P950_Nencho:
                case TransferType.P950_KyuyoKintai:
                case TransferType.P950_KyuyoKintaiKingaku:
                case TransferType.P950_ShoyoKingaku:
                case TransferType.P9E0:
                case TransferType.P9L0:
                case TransferType.P3D0:
                    return 100;
                case TransferType.P930_Getsuji:
                    return 300;
                default:
                    throw new TormetoArgumentException("想定外のTransferTypeが指定されました。");
            }
        }

        /// <summary>
        /// 取得件数の上限
        /// </summary>
        /// <param name="transferType"></param>
        /// <returns></returns>
        static int GetMaxValue(TransferType transferType)
        {
            // Upper bounds fall into three tiers of 100, 300 and 1000, grouped by transfer type.
            switch (transferType)
            {
                case TransferType.P9E0:
                case TransferType.P9L0:
                    return 100;
                case TransferType.P930_Shain:
                case TransferType.P930_Nencho:
                case TransferType.P950_Shain:
                case TransferType.P950_ShainFuyou:
                case TransferType.P950_ShainKubun:
                case TransferType.P950_Nencho:
                case TransferType.P3D0:
                    return 300;
                case TransferType.P930_Getsuji:
                case TransferType.P950_Kyuyo:
                case TransferType.P950_Shoyo:
                case TransferType.P950_KyuyoKintai:
                case TransferType.P950_KyuyoKintaiKingaku:
                case TransferType.P950_ShoyoKingaku:
                    return 1000;
                default:
                    throw new TormetoArgumentException("想定外のTransferTypeが指定されました。");
            }
        }
    }
}
