using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 社員の記事写真の種類（ブルトイン区分）をフラグで表します。値は人事側のブルトイン区分です。
    /// </summary>
    [Flags]
    public enum BuiltinTypeFlags : short
    {
        /// <summary>
        /// 顔写真
        /// </summary>
        Face = 1,

        /// <summary>
        /// 住所地図
        /// </summary>
        Map = 2,

        /// <summary>
        /// すべて
        /// </summary>
        All = Face | Map,
    }
}
