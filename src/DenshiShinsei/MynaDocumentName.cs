/*
 * Maps a send type to the Japanese document name used as a value in the upload CSV. Each name is
 * also exposed as a public constant so other code can compare against the same text.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイナポータルの書類の名前を表します。
    /// </summary>
    public static class MynaDocumentName
    {
        #region パブリックメソッド

        /// <summary>
        /// 処理種別に対して、送信用CSVファイルに登録できる値の形式に合わせて設定した文字列を取得します。
        /// </summary>
        /// <param name="sendItemType">処理種別。</param>
        /// <returns>送信用CSVファイルに登録できる値の形式に合わせて設定した文字列。</returns>
        public static string GetForCsv(SendItemType sendItemType)
        {
            // Only five types have a CSV name. KoyoShutokuTodoke, KoyoSoushitsuTodoke and
            // Shaho70TotatsuTodoke reach the default branch and throw.
            switch (sendItemType)
            {
                case SendItemType.ShoyoShiharaiTodoke:
                    return ShoyoShiharaiTodoke;
                case SendItemType.GetsugakuHenkouTodoke:
                    return GetsugakuHenkouTodoke;
                case SendItemType.SanteiKisoTodoke:
                    return SanteiKisoTodoke;
                case SendItemType.ShahoShutokuTodoke:
                    return ShahoShutokuTodoke;
                case SendItemType.ShahoSoushitsuTodoke:
                    return ShahoSoushitsuTodoke;
                default:
                    // Throwing here means an unsupported type stops CSV output rather than writing
                    // an empty or wrong document name.
                    throw new TormetoArgumentException("想定外のsendItemTypeが指定されました。");
            }
        }
        #endregion

        #region パブリック定数

        /// <summary>
        /// 健康保険被保険者賞与支払届を表します。
        /// </summary>
        public const string ShoyoShiharaiTodoke = "健康保険被保険者賞与支払届";

        /// <summary>
        /// 健康保険被保険者標準報酬月額変更届を表します。
        /// </summary>
        public const string GetsugakuHenkouTodoke = "健康保険被保険者標準報酬月額変更届";

        /// <summary>
        /// 健康保険被保険者標準報酬月額算定基礎届を表します。
        /// </summary>
        public const string SanteiKisoTodoke = "健康保険被保険者標準報酬月額算定基礎届";

        /// <summary>
        /// 健康保険被保険者資格取得届を表します。
        /// </summary>
        public const string ShahoShutokuTodoke = "健康保険被保険者資格取得届";

        /// <summary>
        /// 健康保険被保険者資格喪失届を表します。
        /// </summary>
        public const string ShahoSoushitsuTodoke = "健康保険被保険者資格喪失届";
        #endregion
    }
}
