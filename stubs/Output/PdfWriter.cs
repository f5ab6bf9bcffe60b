// Part of the output engine stand-in (TORMETO.OutputTools): writes the rendered page images into a PDF file,
// one page per image (JPEG streams), so that PDF output leaves a real PDF in place of the engine's own.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace TORMETO.OutputTools
{
    internal static class PdfWriter
    {
        public static void Write(string path, List<Bitmap> pages, PageSetting page)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                var offsets = new List<long>();
                Action<string> text = s =>
                {
                    var bytes = Encoding.ASCII.GetBytes(s);
                    stream.Write(bytes, 0, bytes.Length);
                };
                text("%PDF-1.4\n");
                int pageCount = pages.Count;
                // 1: catalog, 2: pages, then 3 objects a page (page, image, content)
                offsets.Add(stream.Position);
                text("1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj\n");
                offsets.Add(stream.Position);
                var kids = new StringBuilder();
                for (int i = 0; i < pageCount; i++)
                {
                    kids.AppendFormat("{0} 0 R ", 3 + i * 3);
                }
                text(string.Format("2 0 obj << /Type /Pages /Kids [{0}] /Count {1} >> endobj\n", kids, pageCount));
                string w = page.Width.ToString(System.Globalization.CultureInfo.InvariantCulture);
                string h = page.Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
                for (int i = 0; i < pageCount; i++)
                {
                    int pageObj = 3 + i * 3;
                    byte[] jpeg;
                    using (var ms = new MemoryStream())
                    {
                        pages[i].Save(ms, ImageFormat.Jpeg);
                        jpeg = ms.ToArray();
                    }
                    offsets.Add(stream.Position);
                    text(string.Format("{0} 0 obj << /Type /Page /Parent 2 0 R /MediaBox [0 0 {1} {2}] /Resources << /XObject << /Im0 {3} 0 R >> >> /Contents {4} 0 R >> endobj\n",
                        pageObj, w, h, pageObj + 1, pageObj + 2));
                    offsets.Add(stream.Position);
                    text(string.Format("{0} 0 obj << /Type /XObject /Subtype /Image /Width {1} /Height {2} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length {3} >>\nstream\n",
                        pageObj + 1, pages[i].Width, pages[i].Height, jpeg.Length));
                    stream.Write(jpeg, 0, jpeg.Length);
                    text("\nendstream endobj\n");
                    var content = string.Format("q {0} 0 0 {1} 0 0 cm /Im0 Do Q", w, h);
                    offsets.Add(stream.Position);
                    text(string.Format("{0} 0 obj << /Length {1} >>\nstream\n{2}\nendstream endobj\n", pageObj + 2, content.Length, content));
                }
                long xref = stream.Position;
                text(string.Format("xref\n0 {0}\n0000000000 65535 f \n", offsets.Count + 1));
                foreach (var offset in offsets)
                {
                    text(string.Format("{0:0000000000} 00000 n \n", offset));
                }
                text(string.Format("trailer << /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", offsets.Count + 1, xref));
            }
        }
    }
}
