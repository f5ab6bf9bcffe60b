namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 帳票の文字が収まるかを判定するフォントの条件です。
    /// </summary>
    public class FontCheckCondition
    {
        /// <summary>
        /// 判定に使う文字列を取得または設定します。
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 1つ目の判定のフォントサイズ（0は判定しない）を取得または設定します。
        /// </summary>
        public float FontSize1 { get; set; }

        /// <summary>
        /// 1つ目の判定の最小幅を取得または設定します。
        /// </summary>
        public float MinWidth1 { get; set; }

        /// <summary>
        /// 1つ目の判定の最大幅を取得または設定します。
        /// </summary>
        public float MaxWidth1 { get; set; }

        /// <summary>
        /// 2つ目の判定のフォントサイズ（0は判定しない）を取得または設定します。
        /// </summary>
        public float FontSize2 { get; set; }

        /// <summary>
        /// 2つ目の判定の最小幅を取得または設定します。
        /// </summary>
        public float MinWidth2 { get; set; }

        /// <summary>
        /// 2つ目の判定の最大幅を取得または設定します。
        /// </summary>
        public float MaxWidth2 { get; set; }
    }
}
