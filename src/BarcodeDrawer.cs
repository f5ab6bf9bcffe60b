/*
 * Draws a barcode either onto a caller's Graphics or into a new white bitmap. It turns a
 * BarcodeType into an IBarcode renderer through TormetoBarcodeFactory and copies a DrawCondition
 * onto that renderer. Both DrawBarcode overloads end in CreateRenderer followed by DrawDirect.
 * GetBarcodeImage measures the requested size on a temporary screen Graphics, builds a bitmap, and
 * then goes through the same path using the bitmap's Graphics. When no DrawCondition is given, a
 * default one is used, so text is off and start/stop characters are hidden.
 */
using System.Drawing;
using System.Windows.Forms;
using TORMETO.Pay.ClTools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// バーコード描画処理
    /// </summary>
    internal static class BarcodeDrawer
    {
        #region public

        #region 描画

        /// <summary>
        /// Graphics に バーコード 描画を行う
        /// </summary>
        /// <remarks>対象が PDF Clip とかの場合は画像ファイルに保存して印刷するといいかも</remarks>
        /// <param name="code">コード</param>
        /// <param name="rect">描画対象 Rectangle</param>
        /// <param name="type">コードタイプ</param>
        /// <param name="g">描画先 Graphics</param>
        public static void DrawBarcode(string code, RectangleF rect, BarcodeType type, Graphics g)
        {
            // Passing null makes CreateRenderer fall back to a freshly constructed default
            // DrawCondition.
            DrawBarcode(code, rect, type, g, null);
        }

        /// <summary>
        /// Graphics に バーコード 描画を行う
        /// </summary>
        /// <remarks>対象が PDF Clip とかの場合は画像ファイルに保存して印刷するといいかも</remarks>
        /// <param name="code">バーコードにしたい文字列</param>
        /// <param name="rect">描画対象 Rectangle</param>
        /// <param name="type">コードタイプ</param>
        /// <param name="g">描画先 Graphics</param>
        /// <param name="condition">描画条件</param>
        public static void DrawBarcode(string code, RectangleF rect, BarcodeType type, Graphics g, DrawCondition condition)
        {
            // A new renderer is built on every call, so no settings carry over from one drawing to
            // the next.
            IBarcode renderer = BarcodeDrawer.CreateRenderer(type, g, condition);

            // The rectangle is in g's current page unit; the renderer converts it to pixels itself
            // from g's PageUnit and DpiY.
            renderer.DrawDirect(code, rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// 指定条件でのバーコードイメージを取得
        /// </summary>
        /// <param name="code">バーコードにしたい文字列</param>
        /// <param name="width">イメージの幅</param>
        /// <param name="height">イメージの高さ</param>
        /// <param name="type">コードタイプ</param>
        public static Image GetBarcodeImage(string code, float width, float height, BarcodeType type)
        {
            // With no condition and a zero left margin, the barcode uses the whole bitmap width.
            return GetBarcodeImage(code, width, height, type, null, 0);
        }

        /// <summary>
        /// 指定条件でのバーコードイメージを取得
        /// </summary>
        /// <param name="code">バーコードにしたい文字列</param>
        /// <param name="width">イメージの幅</param>
        /// <param name="height">イメージの高さ</param>
        /// <param name="type">コードタイプ</param>
        /// <param name="condition">描画条件</param>
        /// <param name="preMargin">左側の余白幅</param>
        public static Image GetBarcodeImage(string code, float width, float height, BarcodeType type, DrawCondition condition, float preMargin)
        {
            float pxw;
            float pxh;
            Image img;

            //コントロールのハンドルからグラフィックスオブジェクトを作成します
            using (Control ctl = new Control())
            using (Graphics graphics = Graphics.FromHwnd(ctl.Handle)) {
                //文字などのサイズを変更しないでイメージに出力できる単位に変更
                graphics.PageUnit = GraphicsUnit.Document;

                //イメージサイズを取得
                pxw = Common.ToPixel(graphics, width);
                // width, height and preMargin are read as Document units (1/300 inch) and scaled
                // by DpiY / 300; for example, width 900 on a 96 dpi screen gives 900 × 96 / 300 =
                // 288 pixels.
                pxh = Common.ToPixel(graphics, height);
                preMargin = Common.ToPixel(graphics, preMargin);
                
                //作成したグラフィックに合わせてビットマップも作成
                img = new Bitmap((int)pxw, (int)pxh, graphics);
            }

            // The bitmap's Graphics is set to Pixel so the renderer's ToPixel leaves the rectangle
            // unchanged, and it is cleared so the barcode sits on an opaque white background.
            using (Graphics graph = Graphics.FromImage(img)) {
                graph.PageUnit = GraphicsUnit.Pixel;
                graph.Clear(Color.White);
                // The drawing area starts preMargin pixels from the left and is narrowed by the
                // same amount, so it stays inside the bitmap.
                DrawBarcode(
                    code,
                    new RectangleF(preMargin, 0, img.Width - preMargin, img.Height), 
                    type,
                    graph, 
                    condition
                );
            }
            // The caller owns the returned Image and is responsible for disposing it.
            return img;
        }

        #endregion 描画

        #endregion

        #region internal

        /// <summary>描画条件</summary>
        public class DrawCondition
        {
            /// <summary>テキストを印字するかどうか</summary>
            public bool TextWrite { get; set; }

            /// <summary>テキストのフォント</summary>
            public Font TextFont { get; set; }

            /// <summary>スタートストップコードを印刷するかどうか</summary>
            public bool DisplayStartStop { get; set; }

            ///<summary>黒いバーの幅補正 黒いバーを細く見せることもできます</summary>
            public int KuroBarChosei { get; set; }

            /// <summary>チェックデジットを無視するかどうか</summary>
            public bool IgnoreCheckDigit { get; set; }

            /// <summary>コンストラクタ</summary>
            public DrawCondition()
            {
                // These are the settings used when DrawBarcode or GetBarcodeImage is called
                // without a condition.
                this.DisplayStartStop = false;
                this.KuroBarChosei = 0;
                this.TextWrite = false;
                // A new Font is created for each DrawCondition and is handed on to the renderer by
                // CreateRenderer.
                this.TextFont = new Font("ＭＳ ゴシック", 11, FontStyle.Bold);
                this.IgnoreCheckDigit = false;
            }
        }

        #endregion

        #region private

        //コードタイプと描画条件を指定して IBarcode の実装を生成
        static IBarcode CreateRenderer(BarcodeType type, Graphics g, BarcodeDrawer.DrawCondition condition)
        {
            // The factory throws ArgumentException for any type other than Code39, before the
            // condition is even looked at.
            IBarcode renderer = TormetoBarcodeFactory.Create(type, g);
            if (condition == null) {
                condition = new BarcodeDrawer.DrawCondition();
            }
            renderer.DispStartStopCode = condition.DisplayStartStop;
            renderer.KuroBarChousei = condition.KuroBarChosei;
            renderer.TextFont = condition.TextFont;
            renderer.TextWrite = condition.TextWrite;
            // TextInner follows TextWrite, so turning text on also shortens the bars to leave room
            // for the text beneath them.
            renderer.TextInner = condition.TextWrite;
            renderer.IgnoreCheckDigit = condition.IgnoreCheckDigit;
            // For JAN8 and JAN13, TextKintou is the inverse of TextWrite; for every other type it
            // equals TextWrite. So with Code39 and TextWrite true, TextKintou is also true, and
            // Code39 spreads the characters evenly across the bar width instead of printing one
            // under each symbol.
            renderer.TextKintou = type == BarcodeType.JAN8 || type == BarcodeType.JAN13 ? !condition.TextWrite : condition.TextWrite;
            return renderer;
        }

        #endregion
    }
}
