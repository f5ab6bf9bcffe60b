// Stand-in for the output engine of TORMETO.OutputTools (the maker's report renderer): a plain renderer. A document
// gives one record per page; the engine fills the layout's items from the record, lets the document see each item
// and draw on the page, and draws the page with System.Drawing. Printing writes PNG files into the printer's folder,
// PDF output writes a PDF of the page images, Excel/Text output writes CSV, and a preview writes its pages as PNG
// into a preview folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TORMETO.BaseFramework;

namespace TORMETO.OutputTools
{
    /// <summary>出力中の項目の状態。</summary>
    public partial class DocumentContext
    {
        public OutputType OutputType { get; internal set; }
        /// <summary>出力中の項目（値は設定済み）。</summary>
        public OutputItem Item { get; internal set; }
        public string RowType => Item?.RowType;
        /// <summary>ページのデータ。</summary>
        public object Record { get; internal set; }
    }

    /// <summary>描画の状態。</summary>
    public partial class PageRenderer
    {
        /// <summary>描画を止めているかどうか（測定だけのとき）。</summary>
        public bool SuspendDraw { get; internal set; }
    }

    /// <summary>ページ描画の状態。</summary>
    public partial class DrawContext
    {
        private readonly OutputDesignLayout m_Layout;

        internal DrawContext(Graphics graphics, OutputDesignLayout layout, PageRenderer renderer)
        {
            Graphics = graphics;
            m_Layout = layout;
            Renderer = renderer;
        }

        public Graphics Graphics { get; }
        public PageRenderer Renderer { get; }
        /// <summary>現在の項目。</summary>
        public OutputItem CurrentItem { get; private set; }

        /// <summary>現在の項目を部位・行・列・名前で指定します。</summary>
        public void SetCurrentItem(OutputClass outputClass, string rowType, string columnType, string itemName)
        {
            CurrentItem = m_Layout.AllItems.FirstOrDefault(i => i.OutputClass == outputClass
                && (string.IsNullOrEmpty(rowType) || i.RowType == rowType)
                && (string.IsNullOrEmpty(columnType) || i.ColumnName == columnType)
                && i.Name == itemName);
        }
    }

    /// <summary>帳票ドキュメント。DataSource の1件が1ページです。</summary>
    public partial class OutputDocument
    {
        public OutputDocument() { }

        public OutputDesignLayout DesignLayout { get; set; }
        public IList DataSource { get; set; }
        /// <summary>印刷する日付の暦（帳票の暦）。</summary>
        public KoyomiMode KoyomiMode { get; set; }

        protected virtual void OnBeginPage(DocumentContext context) { }
        protected virtual void OnPrintItem(DocumentContext context) { }
        protected virtual void OnBeforeEndPage(DrawContext drawContext) { }
        protected virtual void OnPrintFromPreview(object sender) { }

        internal void RaiseBeginPage(DocumentContext context) => OnBeginPage(context);
        internal void RaisePrintItem(DocumentContext context) => OnPrintItem(context);
        internal void RaiseBeforeEndPage(DrawContext context) => OnBeforeEndPage(context);
        internal void RaisePrintFromPreview(object sender) => OnPrintFromPreview(sender);
    }

    /// <summary>出力先の情報。</summary>
    public partial class DocumentHeader
    {
        public string FilePath { get; set; }
    }

    /// <summary>印刷の設定。</summary>
    public partial class PrintSettings
    {
        public string PrinterName { get; set; }
    }

    public interface IOutputEngine
    {
        DocumentHeader DocumentHeader { get; }
    }

    /// <summary>出力エンジン。</summary>
    public partial class OutputEngine : IOutputEngine
    {
        private const float Dpi = 150f;

        public DocumentHeader DocumentHeader { get; } = new DocumentHeader();
        public PrintSettings PrintSettings { get; } = new PrintSettings();

        /// <summary>プリンタの出力先フォルダー（このスタンドインのプリンタは PNG をここに書きます）。</summary>
        public static string GetPrinterFolder(string printerName)
        {
            return Path.Combine(Path.GetTempPath(), "TORMETO.Printers", printerName);
        }

        /// <summary>1ページに入る既定の明細行の数。</summary>
        public int CalculateRowCount(OutputDesignLayout layout)
        {
            var row = layout.RowTypes.FindDefaultRow();
            if (row == null || row.Height <= 0)
            {
                return 0;
            }
            float fixedHeight = layout.RowTypes.Where(r => r.Kind == RowKind.Fixed).Sum(r => r.Height);
            float body = layout.Page.Height - layout.Page.HeaderHeight - layout.Page.FooterHeight - fixedHeight;
            return Math.Max(0, (int)(body / row.Height));
        }

        /// <summary>ドキュメントを出力し、書いたファイルを返します。</summary>
        public List<string> Output(OutputDocument document, OutputMethodType method)
        {
            switch (method)
            {
                case OutputMethodType.Printer:
                    if (string.IsNullOrEmpty(PrintSettings.PrinterName))
                    {
                        throw new TormetoException("プリンタが指定されていません。");
                    }
                    var folder = GetPrinterFolder(PrintSettings.PrinterName);
                    Directory.CreateDirectory(folder);
                    var files = new List<string>();
                    var stamp = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    int index = 0;
                    foreach (var page in RenderPages(document))
                    {
                        using (page)
                        {
                            var file = Path.Combine(folder, string.Format("{0}_{1:000}.png", stamp, ++index));
                            page.Save(file, ImageFormat.Png);
                            files.Add(file);
                        }
                    }
                    return files;
                case OutputMethodType.PDF:
                    var pages = RenderPages(document).ToList();
                    try
                    {
                        PdfWriter.Write(DocumentHeader.FilePath, pages, document.DesignLayout.Page);
                    }
                    finally
                    {
                        pages.ForEach(p => p.Dispose());
                    }
                    return new List<string> { DocumentHeader.FilePath };
                case OutputMethodType.Excel:
                case OutputMethodType.Text:
                    WriteCsv(document, DocumentHeader.FilePath);
                    return new List<string> { DocumentHeader.FilePath };
                default:
                    throw new TormetoArgumentException("出力方法が正しくありません。" + method);
            }
        }

        /// <summary>
        /// プレビューを作ります（ページはプレビューのフォルダーに PNG で書きます）。利用者の印刷の操作は
        /// PreviewWindow.Print です。
        /// </summary>
        public PreviewWindow Preview(OutputDocument document)
        {
            var folder = Path.Combine(Path.GetTempPath(), "TORMETO.Preview", DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            Directory.CreateDirectory(folder);
            var files = new List<string>();
            foreach (var page in RenderPages(document))
            {
                using (page)
                {
                    var file = Path.Combine(folder, string.Format("page_{0:000}.png", files.Count + 1));
                    page.Save(file, ImageFormat.Png);
                    files.Add(file);
                }
            }
            return new PreviewWindow(this, document, files);
        }

        private IEnumerable<Bitmap> RenderPages(OutputDocument document)
        {
            var layout = document.DesignLayout;
            var renderer = new PageRenderer();
            foreach (var record in document.DataSource ?? new object[0])
            {
                int width = (int)(layout.Page.Width / 72f * Dpi);
                int height = (int)(layout.Page.Height / 72f * Dpi);
                var bitmap = new Bitmap(width, height);
                bitmap.SetResolution(Dpi, Dpi);
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.PageUnit = GraphicsUnit.Point;
                    var context = new DocumentContext { OutputType = OutputType.Normal, Record = record };
                    document.RaiseBeginPage(context);
                    foreach (var item in FillItems(document, context))
                    {
                        if (item.Value == null)
                        {
                            continue;
                        }
                        using (var font = new Font(layout.Page.BaseFontName, item.FontSize > 0 ? item.FontSize : layout.Page.BaseFontSize, GraphicsUnit.Point))
                        {
                            g.DrawString(ToText(item.Value, document.KoyomiMode), font, Brushes.Black, item.Rect.Location);
                        }
                    }
                    document.RaiseBeforeEndPage(new DrawContext(g, layout, renderer));
                }
                yield return bitmap;
            }
        }

        private static List<OutputItem> FillItems(OutputDocument document, DocumentContext context)
        {
            var items = new List<OutputItem>();
            foreach (var source in document.DesignLayout.AllItems)
            {
                var item = source.Clone();
                item.Value = string.IsNullOrEmpty(item.ColumnName) ? item.Text : ReadColumn(context.Record, item.ColumnName);
                context.Item = item;
                document.RaisePrintItem(context);
                items.Add(item);
            }
            return items;
        }

        private static object ReadColumn(object record, string column)
        {
            if (record is IDictionary dictionary)
            {
                return dictionary.Contains(column) ? dictionary[column] : null;
            }
            return record?.GetType().GetProperty(column)?.GetValue(record);
        }

        private static string ToText(object value, KoyomiMode koyomi)
        {
            if (value is IntDate date)
            {
                return date.ToDisplayString(koyomi, IntDateDisplayStyle.Full);
            }
            return Convert.ToString(value);
        }

        private static void WriteCsv(OutputDocument document, string path)
        {
            var lines = new List<string>();
            var columns = document.DesignLayout.AllItems.Where(i => !string.IsNullOrEmpty(i.ColumnName)).Select(i => i.Name).ToList();
            lines.Add(string.Join(",", columns.Select(Quote)));
            foreach (var record in document.DataSource ?? new object[0])
            {
                var context = new DocumentContext { OutputType = OutputType.Csv, Record = record };
                document.RaiseBeginPage(context);
                var items = FillItems(document, context).Where(i => !string.IsNullOrEmpty(i.ColumnName));
                lines.Add(string.Join(",", items.Select(i => Quote(ToText(i.Value, document.KoyomiMode)))));
            }
            File.WriteAllLines(path, lines, new UTF8Encoding(true));
        }

        private static string Quote(string text) => "\"" + (text ?? string.Empty).Replace("\"", "\"\"") + "\"";
    }

    /// <summary>プレビュー。</summary>
    public partial class PreviewWindow
    {
        private readonly OutputEngine m_Engine;
        private readonly OutputDocument m_Document;

        internal PreviewWindow(OutputEngine engine, OutputDocument document, List<string> pages)
        {
            m_Engine = engine;
            m_Document = document;
            Pages = pages;
        }

        /// <summary>プレビューのページ画像。</summary>
        public List<string> Pages { get; }

        /// <summary>プレビューの印刷ボタン：PrintFromPreview を起こしてからプリンタに出力し、書いたファイルを返します。</summary>
        public List<string> Print()
        {
            m_Document.RaisePrintFromPreview(this);
            return m_Engine.Output(m_Document, OutputMethodType.Printer);
        }
    }
}
