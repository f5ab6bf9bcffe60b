/*
 * Renders a Code39 barcode as GDI+ rectangles, and also provides the Common unit-conversion
 * helpers the drawing relies on. DrawDirect normalises the text (upper case, wrapped in '*'),
 * converts the target rectangle to pixels using the Graphics' current PageUnit, and sizes narrow
 * and wide bars to fit. DrawDelicate then paints each character through DrawCode and DrawBar.
 * Position, size, bar widths and the adjusted code live in instance fields between these steps, so
 * overlapping calls on one instance would overwrite each other's state. DrawDelicate temporarily
 * replaces the Graphics' Transform and PageUnit and restores both in a finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TORMETO.Pay.ClTools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// Code39コードの印刷を行います。
    /// </summary>
    public class Code39 
    {
        /// <summary>バーの幅が変わらないように補正したコード</summary>
        string m_Code = string.Empty;
        
        /// <summary>黒梁の幅と白梁の幅の比率</summary>
        const int CharacterGapRate = 2;

        /// <summary>バーとテキストの間隔</summary>
        const float BarTextMargin = 0.01f;

        /// <summary>スタートストップコード</summary>
        const char StartStopCode = '*';

        /// <summary>描画用アイテム</summary>
        Graphics m_Graphics;

        /// <summary>太いバーの幅(ピクセル)</summary>
        float m_WideBarWidth;

        /// <summary>細いバーの幅(ピクセル)</summary>
        float m_NarrowBarWidth = 2;

        /// <summary>左上X座標</summary>
        float m_X;

        /// <summary>左上Y座標</summary>
        float m_Y ;

        /// <summary>描画幅(ピクセル)</summary>
        float m_Width;

        /// <summary>描画高さ(ピクセル)</summary>
        float m_Height;

        /// <summary>回転角</summary>
        /// <remarks>
        /// 回転表示する時の回転角
        /// Graphicsの座標変換行列を使って回転させるので
        /// 任意の値を指定可能。
        /// </remarks>
        public float RotateAngle { get; set; }

        /// <summary>黒梁の幅補正</summary>
        public int KuroBarChousei { get; set; }

        #region プロパティ
		/// <summary>
        /// テキスト出力するかどうか
        /// </summary>
        public bool TextWrite { get; set; }

        /// <summary>
        /// テキストフォント
        /// </summary>
        public Font TextFont { get; set; }

        /// <summary>
        /// バーの印刷幅に合わせて文字列を字間集等するかどうか
        /// </summary>
        public bool TextKintou { get; set; }

        /// <summary>
        /// テキストをバー内部に印刷するかどうか
        /// </summary>
        public bool TextInner { get; set; }

        /// <summary>
        /// スタート/ストップコードを表示するかどうか
        /// </summary>
        public bool DispStartStopCode { get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="g">描画Graphics</param>
        public Code39(Graphics g)
        {
            // Every later step converts units and draws through this Graphics, so null is rejected
            // up front.
            if (g == null){
                throw new ArgumentNullException("g");
            }
            m_Graphics = g;
            // This 9-point default is overwritten by BarcodeDrawer.CreateRenderer with the
            // condition's font.
            TextFont = new Font("ＭＳ ゴシック", 9);
        }

        /// <summary>
        /// コード文字列を直接描画します。
        /// </summary>
        /// <param name="code">コード文字列</param>
        /// <param name="x">左上隅のX座標</param>
        /// <param name="y">左上隅のY座標</param>
        /// <param name="width">描画幅</param>
        /// <param name="height">描画高さ</param>
        /// <exception cref="errCode39BadChar">使用用途に合わない文字が使われた場合</exception>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // コード文字列を調整  
            m_Code = AdjustCodeText(code);

            // Conversion uses the PageUnit the Graphics has on entry; DrawDelicate later switches
            // to Pixel so these values can be used directly. For example, a Millimeter width of 50
            // at 96 dpi becomes 50 × 96 / 25.4 ≈ 189 pixels.
            m_X = Common.ToPixel(m_Graphics, x);
            m_Y = Common.ToPixel(m_Graphics, y);
            m_Width = Common.ToPixel(m_Graphics, width);
            m_Height = Common.ToPixel(m_Graphics, height);

            // Empty text, or a non-positive size, draws nothing; this includes any PageUnit that
            // ToPixel maps to 0, such as World.
            if (string.IsNullOrEmpty(m_Code) || m_Height <= 0 || m_Width <= 0) {
                return;
            }

            // 線の数をカウント
            int[] elementCounts = GetElementCounts(m_Code);
            // Index 0 counts narrow elements including the inter-character gaps, and index 1
            // counts wide elements.
            int narrowBarCount = elementCounts[0];
            int wideBarCount = elementCounts[1];

            //全体の印刷幅は基本幅（細いバーの幅）です
            //コードキャラクタの幅は、細いバー6本と太いバー3本の幅です。

            //印刷幅が奇数にならないように
            //幅を調整します。
            float kentynro = 2.5f;
            // Widths are truncated to whole pixels, and the wide bar starts at 2.5 times the
            // narrow bar. For "*AB*" (30 narrow, 12 wide) in 300 pixels: 300 / (30 + 12 × 2.5) =
            // 5.
            m_NarrowBarWidth = (int)(m_Width / (narrowBarCount + wideBarCount * kentynro));
            m_WideBarWidth = m_NarrowBarWidth * kentynro;
            
            // An odd narrow width raises the ratio to 3 and recomputes; the second result is used
            // as it is. In the example, 300 / (30 + 36) = 4.54 → 4, so wide = 12. A width smaller
            // than the element count gives 0, which is even, so the bars come out as zero width
            // plus KuroBarChousei.
            if (m_NarrowBarWidth % 2 != 0){
                //幅が奇数なら
                kentynro = 3f;
                m_NarrowBarWidth = (int)(m_Width / (narrowBarCount + wideBarCount * kentynro));
                m_WideBarWidth = m_NarrowBarWidth * kentynro;
            }
            // m_Width shrinks to the width actually used, 4 × (30 + 36) = 264 in the example. The
            // barcode is therefore left-aligned at m_X and can end short of the requested width.
            m_Width = m_NarrowBarWidth * (narrowBarCount + wideBarCount * kentynro);

            DrawDelicate();
        }

        //コード文字列を修飾する
        static string AdjustCodeText(string code)
        {
            // Null and empty both become empty, which DrawDirect treats as nothing to draw.
            if (string.IsNullOrEmpty(code)) {
                return string.Empty;
            }
            //大文字にする
            string upper = code.ToUpper();

            // The text is left unwrapped only when both its first and last characters are '*'. So
            // "abc" becomes "*ABC*" and "*abc*" stays "*ABC*", but "*A" becomes "**A*".
            char s = upper[0];
            char e = upper[upper.Length - 1];
            if (IsSafeStartStopChar(s) && IsSafeStartStopChar(e)) {
                //先頭文字、末尾文字が*なら何もしない
                return upper;
            }
            return StartStopCode + upper + StartStopCode;
        }

        //先頭文字、スタートストップコードが*かどうか
        static bool IsSafeStartStopChar(char ch)
        {
            return ch == StartStopCode;
        }

        //太いバー、細いバーの本数
        static int[] GetElementCounts(string code)
        {
            //code.Lengthで1文字のバー9本なので
            //バーは合計で code.Length * 9
            //そのうち3本のバーのみ太い
            int wide = code.Length * 3;
            // Each character has 9 elements (bars and spaces), 3 of them wide. Each of the length
            // − 1 gaps between characters counts as 2 narrow widths, matching CharacterGapRate in
            // DrawDelicate. For 4 characters this gives 12 wide and 24 + 6 = 30 narrow.
            int narrow = (code.Length * 6);

            //文字の間は細いバー
            narrow += ((code.Length - 1) * 2);

            return new int[] { narrow, wide };
        }
		
		/// <summary>
        /// バーを描画します。
        /// </summary>
        void DrawDelicate()
        {
            // The caller's Transform is saved and replaced, not combined, with a rotation about
            // the barcode's bottom-left corner; an angle of 0 gives an identity matrix.
            var preMatrix = m_Graphics.Transform;
            m_Graphics.Transform = Common.Rotate(RotateAngle, m_X, m_Y, m_Height);

            var prePageUnit = m_Graphics.PageUnit;
            // Pixel is needed because positions, sizes and bar widths are already in pixels; it
            // also makes CmTo, PointTo and TextFont.GetHeight below return pixels.
            m_Graphics.PageUnit = GraphicsUnit.Pixel;
            try {

            // With start/stop display off, the text skips the first and last characters (the '*'
            // wrappers), but their bars are still drawn.
            int firstIndex = 0;
            int lastIndex = m_Code.Length;
            if (!DispStartStopCode) {
                firstIndex = 1;
                lastIndex = m_Code.Length - 1;
            }

            float xPos = m_X;
            // Text sits below the bars plus a 0.01 cm gap, which at 96 dpi is about 0.38 pixel.
            float textY = m_Y + GetBarHeight() + Common.CmTo(m_Graphics, BarTextMargin);
            for (int i = 0; i < m_Code.Length; i++) {
                // Per-character text is printed only when TextKintou is off; each character starts
                // at the left edge of its own symbol.
                if (TextWrite && !TextKintou && firstIndex <= i && i < lastIndex) {
                    //テキストを印刷する
                    m_Graphics.DrawString(m_Code.Substring(i, 1),
                                          TextFont,
                                          Brushes.Black,
                                          xPos,
                                          textY
                                          );
                }
                // DrawCode returns the x position after the character's 9 elements. A gap of 2
                // narrow widths is then added after every character, including the last.
                xPos = DrawCode(m_Code[i], xPos, m_Graphics, true);
                xPos += (m_NarrowBarWidth * CharacterGapRate);
            }

            if (TextWrite && TextKintou) {
                // Removing the trailing gap makes xPos − m_X the full barcode width: 264 pixels in
                // the earlier example (4 × 60 for the characters plus 3 × 8 for the gaps).
                xPos -= (m_NarrowBarWidth * CharacterGapRate); //最後のギャップ分を戻す
                string printCodeText = DispStartStopCode ? m_Code : m_Code.Substring(1, m_Code.Length - 2);
                // The span used is the full width less one font size and 0.1 cm. With 264 pixels,
                // an 11-point font at 96 dpi (about 14.7 pixels) and 0.1 cm (about 3.8 pixels),
                // the two characters "AB" get sep ≈ 245.6.
                float sep = (xPos - m_X - Common.PointTo(m_Graphics, TextFont.SizeInPoints) - Common.CmTo(m_Graphics, 0.1f)) / (printCodeText.Length - 1);
                //最初の文字がm_Xから0.05被る位置に
                //最終文字がxPos - 0.05から0.05被る位置にくるため
                for (int i = 0; i < printCodeText.Length; i++) {
                    m_Graphics.DrawString(printCodeText.Substring(i, 1),
                                          TextFont,
                                          Brushes.Black,
                                          m_X + i * sep + Common.CmTo(m_Graphics, 0.05f),
                                          textY
                                          );
                }
            }

            }
            finally {
                // Restoring here keeps the caller's Transform and PageUnit intact even when
                // Code39Pattern.Get throws errCode39BadChar for an unsupported character.
                m_Graphics.Transform = preMatrix;
                m_Graphics.PageUnit = prePageUnit;
            }
        }

        /// <summary>
        /// バーコードイメージを印刷する
        /// </summary>
        private float DrawCode(char value, float xPos, Graphics g, Boolean startBar)
        {
            // With startBar true, the elements alternate bar, space, bar, and so on, so 5 bars are
            // painted and the 4 spaces only advance xPos.
            Boolean bBar = startBar;
            int patten = Code39Pattern.Get(value);

            for (int i = 0; i < 9; i++) {
                // Bit 8 (0x100) of the pattern describes element 0 and bit 0 describes element 8;
                // a set bit makes that element wide.
                float barWidth = (patten & (0x100 >> i)) == 0 ? m_NarrowBarWidth : m_WideBarWidth;
                if (bBar) {
                    // KuroBarChousei widens the painted bar, or narrows it when negative. xPos
                    // still advances by the unadjusted width, so later bars do not shift.
                    DrawBar(xPos, barWidth + KuroBarChousei, g);
                }
                xPos += barWidth;
                bBar = !bBar;
            }
            return xPos;
        }

        /// <summary>
        /// 1本のバーを描画する
        /// </summary>
        private void DrawBar(float xPos, float width, Graphics g)
        {
            float barHeight = GetBarHeight();
            g.FillRectangle(Brushes.Black, xPos, m_Y,
                            width, barHeight);
        }

        //テキストOnのときのバーの高さ
        float GetBarHeight()
        {
            if (TextInner) {
                // With TextInner on, the bars lose the font's line height as measured on
                // m_Graphics, which is in pixels while DrawDelicate has PageUnit set to Pixel.
                float textHeight = TextFont.GetHeight(m_Graphics);
                return m_Height - textHeight - BarTextMargin;
            }
            return m_Height;
        }
    }

    /// <summary>単位変換などの共通処理</summary>
    internal static class Common
    {
        /// <summary>回転のための行列を作る</summary>
        internal static Matrix Rotate(float angle,  float x, float y,
                                      float pHeight)
        {
            Matrix m = new Matrix();
            // The pivot (x, y + pHeight) is the bottom-left corner of the drawing area, so the
            // barcode turns about that corner.
            PointF pt = new PointF(x, y + pHeight);
            m.RotateAt(angle, pt);
            return m;
        }

        /// <summary>CMからコントロールの単位への変換</summary>
        internal static float CmTo(Graphics g, float cm)
        {
            // Converts through inches using 100 per inch for Display, 300 for Document, 72 for
            // Point and DpiY for Pixel; any other unit, such as World, returns 0. For example, 1
            // cm in Pixel at 96 dpi is 96 / 2.54 ≈ 37.8.
            float inch = cm / 2.54F;
            if (g.PageUnit == GraphicsUnit.Display) return inch * 100;
            else if (g.PageUnit == GraphicsUnit.Document) return inch * 300;
            else if (g.PageUnit == GraphicsUnit.Inch) return inch;
            else if (g.PageUnit == GraphicsUnit.Millimeter) return cm * 10;
            else if (g.PageUnit == GraphicsUnit.Point) return inch * 72;
            else if (g.PageUnit == GraphicsUnit.Pixel) return inch * g.DpiY;
            return 0;
        }

        /// <summary>mmからコントロールの単位への変換</summary>
        public static float MmTo(Graphics g, float value)
        {
            return CmTo(g, value / 10);
        }

        /// <summary>コントロールの単位からmmへの変換</summary>
        public static float ToMm(Graphics g, float value)
        {
            return ToCm(g, value) * 10;
        }

        /// <summary>コントロールの単位からcmへの変換</summary>
        internal static float ToCm(Graphics g, float value)
        {
            // Each divisor is units per centimetre (100/2.54, 300/2.54, 1/2.54, 10, 72/2.54 and
            // DpiY/2.54), so ToCm inverts CmTo for the same unit.
            if (g.PageUnit == GraphicsUnit.Display) return value / 39.37008F;
            else if (g.PageUnit == GraphicsUnit.Document) return value / 118.11024F;
            else if (g.PageUnit == GraphicsUnit.Inch) return value / 0.39370078F;
            else if (g.PageUnit == GraphicsUnit.Millimeter) return value / 10;
            else if (g.PageUnit == GraphicsUnit.Point) return value / 28.346457F;
            else if (g.PageUnit == GraphicsUnit.Pixel) return value / (g.DpiY / 2.54F);
            return 0;
        }

        /// <summary>pointからコントロール単位にに変換</summary>
        internal static float PointTo(Graphics g, float point)
        {
            // For example, 11 points in Pixel at 96 dpi is 11 / 72 × 96 ≈ 14.7; unlisted units
            // return 0.
            float inch = point / 72;
            if (g.PageUnit == GraphicsUnit.Display) return inch * 100;
            else if (g.PageUnit == GraphicsUnit.Document) return inch * 300;
            else if (g.PageUnit == GraphicsUnit.Inch) return inch;
            else if (g.PageUnit == GraphicsUnit.Millimeter) return inch * 25.4F;
            else if (g.PageUnit == GraphicsUnit.Point) return point;
            else if (g.PageUnit == GraphicsUnit.Pixel) return inch * g.DpiY;
            return 0;
        }

        /// <summary>コントロールの単位からピクセルへの変換</summary>
        internal static float ToPixel(Graphics g, float value)
        {
            // Every unit is scaled by DpiY, horizontal values included. For example, Document 300
            // at 96 dpi gives 96 pixels, and World returns 0.
            if (g.PageUnit == GraphicsUnit.Display) {
                return value * (g.DpiY / 100);
            }
            else if (g.PageUnit == GraphicsUnit.Document) {
                return value * (g.DpiY / 300);
            }
            else if (g.PageUnit == GraphicsUnit.Inch) {
                return value * g.DpiY;
            }
            else if (g.PageUnit == GraphicsUnit.Millimeter) {
                return value * (g.DpiY / 25.4F);
            }
            else if (g.PageUnit == GraphicsUnit.Point) {
                return value * (g.DpiY / 72);
            }
            else if (g.PageUnit == GraphicsUnit.Pixel) {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// 指定した幅に収まるフォントを探す Fontのサイズが0になってエラーにならないため
        /// </summary>
        internal static Font GetFitFont(Font font, float maxWidth, Graphics g)
        {
            // One "0" is measured with typographic formatting, and the font is accepted when that
            // width lies between maxWidth − 0.1 and maxWidth, in the Graphics' current unit.
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            //幅は基本的には大きくてOK。小さい方に2.5mm幅に近ければよい。
            //ｈ「0」はサイズ計測したい文言に合わせる。負数はエラーなので。
            float checkWidth = g.MeasureString("0", font, (int)maxWidth, sf).Width;
            //Cm値後に調整
            float diffCm = 0.1f;
            float diff = diffCm;
            if (maxWidth - diff <= checkWidth && checkWidth <= maxWidth) {
                return font;
            }
            else {
                //大きくするにせよ、小さくするにせよ幅の計算は行う
                float rate = maxWidth / checkWidth;
                float size = font.SizeInPoints * rate;
                return GetFitFont(new Font(font.FontFamily, size, font.Unit), maxWidth, g);
            }
        }
    }
}
