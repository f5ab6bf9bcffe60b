/*
 * Builds a FontCheckCondition that tests a sample of twelve W characters at 10.5pt against widths
 * 0 to 271 and at 9pt against widths 0 to 244.
 */
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    public class PayFormalOutputManager
    {
        /// <summary>
        /// フォント判定条件を取得します
        /// </summary>
        /// <param name="checkFont1">10.5Pチェックフラグ</param>
        /// <param name="checkFont2">9Pチェックフラグ</param>
        /// <returns>フォント判定条件</returns>
        public static FontCheckCondition GetFontCheckCondition(bool checkFont1, bool checkFont2)
        {
            // A cleared flag sets that font size to 0f but keeps its width bounds.
            return new FontCheckCondition()
            {
                Text = "WWWWWWWWWWWW",
                FontSize1 = checkFont1 ? 10.5f : 0f,
                MinWidth1 = 0,
                MaxWidth1 = 271,
                FontSize2 = checkFont2 ? 9.0f : 0f,
                MinWidth2 = 0,
                MaxWidth2 = 244,
            };
        }
    }
}
