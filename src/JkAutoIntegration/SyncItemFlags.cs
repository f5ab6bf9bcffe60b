using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 差異のある項目の同期処理の制御情報を表します。
    /// </summary>
    [Flags]
    public enum SyncItemFlags
    {
        /// <summary>
        /// なし
        /// </summary>
        None = 0,

        /// <summary>
        /// コード
        /// </summary>
        Code = 1,

        /// <summary>
        /// 上位部門
        /// </summary>
        ParentBumon = 2,

        /// <summary>
        /// 支給控除項目
        /// </summary>
        ShikyuKojoKoumoku = 4,

        /// <summary>
        /// 健康保険等級
        /// </summary>
        KenkoHokenTokyu = 8,

        /// <summary>
        /// 厚生年金等級
        /// </summary>
        KoseiNenkinTokyu = 16,

        /// <summary>
        /// 介護保険対象
        /// </summary>
        KaigoHokenTaisho = 32,

        /// <summary>
        /// 障害者区分
        /// </summary>
        ShogaiType = 64,

        /// <summary>
        /// その他
        /// </summary>
        Other = 128,
    }
}
