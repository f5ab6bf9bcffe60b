/*
 * Enumerates the supported barcode symbologies, from GS1-128 and JAN through postal customer codes
 * to QR Code.
 */
using TORMETO.Pay.ClTools;
using System.Windows.Forms;

namespace TORMETO.Pay.ClTools
{
	#region 列挙型
    public enum BarcodeType
    {
        GS1128,
        JAN8,
        JAN13,
        ITF,
        Matrix2of5,
        NEC2of5,
        NW7,
        Code39,
        Code128,
        EAN128,
        YubinCustomer,
        QRCode,
    }

	#endregion
}
