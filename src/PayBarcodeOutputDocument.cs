/*
 * Report document base that queues barcodes during a page and paints them just before the page
 * ends. BarcodeDrawCache is cleared in OnBeginPage and drawn in OnBeforeEndPage, but only for
 * Normal and Close output types and only when the renderer is not suspended. DrawBarcode turns
 * each BarcodeContext into a DrawCondition and passes it to BarcodeDrawer.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using TORMETO.OutputTools;

namespace TORMETO.Pay.ClTools
{
	public abstract class PayBarcodeOutputDocument : PayOutputDocument
	{
		private TORMETO.BaseFramework.OutputType _OutputType;

		#region プロパティ

		/// <summary>
		/// テキスト描画対象のバーコード情報を保持する
		/// </summary>
		protected List<BarcodeContext> BarcodeDrawCache { get; set; }

		#endregion

		public PayBarcodeOutputDocument() : base()
		{
			this.BarcodeDrawCache = new List<BarcodeContext>();
		}

		#region OutputDocument

		protected override void OnBeginPage(TORMETO.OutputTools.DocumentContext context)
		{
            base.OnBeginPage(context);
            // The output type is kept here because OnBeforeEndPage receives only a DrawContext.
            _OutputType = context.OutputType;
            if (this.BarcodeDrawCache != null) {
                this.BarcodeDrawCache.Clear();
            }
		}

		protected override void OnBeforeEndPage(DrawContext drawContext)
		{
            base.OnBeforeEndPage(drawContext);
            // For other output types nothing is drawn, and the cached entries are discarded at the
            // next OnBeginPage.
            if (_OutputType == TORMETO.BaseFramework.OutputType.Normal ||
                _OutputType == TORMETO.BaseFramework.OutputType.Close) {
                //テキスト描画
                if (this.BarcodeDrawCache != null) {
                    if (!drawContext.Renderer.SuspendDraw) {
                        this.BarcodeDrawCache.ForEach((barcode) => {
                            DrawBarcode(drawContext, barcode);
                        });
                    }
                }
            }
		}

		#endregion

        protected virtual void DrawBarcode(DrawContext drawContext, BarcodeContext barcode)
        {
            BarcodeType barcodeType = barcode.BarcodeType;
            RectangleF rect = barcode.Rect;
            string codeText = barcode.CodeText;

            // GS1128 and EAN128 text gets the "{FNC1}" prefix only once: "{FNC1}0123" is left as
            // it is.
            if (barcodeType == BarcodeType.GS1128 || barcodeType == ClTools.BarcodeType.EAN128) {
                string fnc1 = "{FNC1}";
                if (!codeText.StartsWith(fnc1)) {
                    codeText = fnc1 + codeText;
                }
            }
            drawContext.SetCurrentItem(barcode.OutputClass, barcode.RowType, barcode.ColumnType, barcode.ItemName);

            // Start/stop characters are shown only for NW7 and Code39; KuroBarChosei keeps its
            // constructor default of 0.
            BarcodeDrawer.DrawCondition condition = new BarcodeDrawer.DrawCondition() {
                TextWrite = barcode.TextWrite,
                DisplayStartStop = barcodeType == BarcodeType.NW7 || barcodeType == BarcodeType.Code39,
                TextFont = new Font("ＭＳ ゴシック", 11, FontStyle.Bold),
                IgnoreCheckDigit = barcode.IgnoreCheckDigit
            };

            // With no Graphics, the barcode is skipped without an error.
            if (drawContext.Graphics != null) {
                BarcodeDrawer.DrawBarcode(
                    codeText,
                    rect,
                    barcodeType,
                    drawContext.Graphics,
                    condition
                );
            }
        }
	}
}
