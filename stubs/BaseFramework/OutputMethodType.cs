// Stand-in for the output method enum of the maker's framework (TORMETO.BaseFramework.OutputMethodType): how a report
// is put out. One spelling per meaning (PROJECT.md rule 3): Printer (also spelled Print), the file kinds PDF, Excel
// and Text (also spelled FileOutput). The printer kinds lie from Printer up to PDF (PayOutputControllerBase tests the range).
namespace TORMETO.BaseFramework
{
    /// <summary>出力方法。</summary>
    public enum OutputMethodType
    {
        /// <summary>画面プレビュー。</summary>
        Preview,
        /// <summary>プリンタ。</summary>
        Printer,
        /// <summary>プレビューから印刷。</summary>
        PrintPreview,
        /// <summary>PDFファイル。</summary>
        PDF,
        /// <summary>Excelファイル。</summary>
        Excel,
        /// <summary>テキストファイル。</summary>
        Text,
        /// <summary>文書に埋め込み。</summary>
        EmbedDocument,
        /// <summary>メール送信。</summary>
        SendMail,
    }
}
