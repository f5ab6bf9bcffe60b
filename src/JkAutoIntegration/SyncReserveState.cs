using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 予約の差異の状態を表します。表示文字列の{0}には予約の内容が入ります。
    /// </summary>
    public enum SyncReserveState
    {
        /// <summary>
        /// 内容が異なる
        /// </summary>
        [EnumFieldText("人事の予約（{0}）と内容が異なります。")]
        NotSync,

        /// <summary>
        /// 給与に予約がない
        /// </summary>
        [EnumFieldText("人事の予約（{0}）が給与にありません。")]
        UnknownPay,

        /// <summary>
        /// 人事に予約がない
        /// </summary>
        [EnumFieldText("給与の予約が人事にありません。")]
        UnknownJk,

        /// <summary>
        /// 給与の予約が不要
        /// </summary>
        [EnumFieldText("給与の予約（{0}）は不要です。")]
        UselessPay,

        /// <summary>
        /// 発令日が未設定
        /// </summary>
        [EnumFieldText("給与の予約の発令日が設定されていません。")]
        EmptyDate,
    }
}
