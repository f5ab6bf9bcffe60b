namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 帳票の出力先を表す列挙子です。
    /// </summary>
    public enum PayOutputType
    {
        /// <summary>プリンタ。</summary>
        Printer,
        /// <summary>プレビュー。</summary>
        Preview,
        /// <summary>PDF。</summary>
        Pdf,
        /// <summary>Excel。</summary>
        Excel,
        /// <summary>CSV。</summary>
        Csv,
        /// <summary>電子帳票。</summary>
        EDocument,
        /// <summary>テキスト。</summary>
        Text,
    }
}
