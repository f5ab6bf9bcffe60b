/*
 * Sets out a barcode drawer: properties set the caption text, font, start/stop code display,
 * rotation and check-digit handling, then DrawDirect renders.
 */
using System.Drawing;

namespace TORMETO.Pay.ClTools
{
    public interface IBarcode
    {
        bool TextWrite { get; set; }

        Font TextFont { get; set; }

        bool TextKintou { get; set; }

        bool TextInner { get; set; }

        bool DispStartStopCode { get; set; }

        float RotateAngle { get; set; }

        int KuroBarChousei { get; set; }

        bool IgnoreCheckDigit { get; set; }

        /// <summary>
        /// Takes the code string plus an x/y position and a width/height box.
        /// </summary>
        void DrawDirect(string code, float x, float y, float width, float height);
    }
}
