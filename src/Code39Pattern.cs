/*
 * Holds the Code39 character-to-pattern table read by Code39.DrawCode, and BarcodeContext, a
 * record of one barcode to be drawn on a report page. Code39Pattern.Get is the only access to the
 * table and raises errCode39BadChar for any character it lacks. BarcodeContext copies position,
 * row, column, item name and value text out of an OutputTools.DocumentContext when constructed.
 * PayBarcodeOutputDocument keeps these records in BarcodeDrawCache and draws them before a page
 * ends.
 */
using System.Collections.Generic;
using System.Drawing;
using TORMETO.Pay.ClTools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// Code39の文字ごとのバーパターン
    /// </summary>
    public static class Code39Pattern
    {
        /// <summary>先頭のバーを表すビット</summary>
        public const int CheckValue = 256;

        /// <summary>
        /// 文字とパターンの対応 9本のバーのうち太いバーのビットが立つ
        /// </summary>
        static Dictionary<char, int> PatternDict = new Dictionary<char, int>() {
            { '1', 289 }, { '2', 97 }, { '3', 352 }, { '4', 49 }, { '5', 304 },
            { '6', 112 }, { '7', 37 }, { '8', 292 }, { '9', 100 }, { '0', 52 },
            { 'A', 265 }, { 'B', 73 }, { 'C', 328 }, { 'D', 25 }, { 'E', 280 },
            { 'F', 88 }, { 'G', 13 }, { 'H', 268 }, { 'I', 76 }, { 'J', 28 },
            { 'K', 259 }, { 'L', 67 }, { 'M', 322 }, { 'N', 19 }, { 'O', 274 },
            { 'P', 82 }, { 'Q', 7 }, { 'R', 262 }, { 'S', 70 }, { 'T', 22 },
            { 'U', 385 }, { 'V', 193 }, { 'W', 448 }, { 'X', 145 }, { 'Y', 400 },
            { 'Z', 208 }, { '-', 133 }, { '.', 388 }, { ' ', 196 }, { '*', 148 },
            { '$', 168 }, { '/', 162 }, { '+', 138 }, { '%', 42 }
        };

        /// <summary>
        /// 文字のパターンを取得します
        /// </summary>
        /// <exception cref="errCode39BadChar">使用できない文字の場合</exception>
        public static int Get(char value)
        {
            // The lookup is exact and case-sensitive; lower-case letters only work because
            // Code39.AdjustCodeText upper-cases the text first.
            if (!PatternDict.ContainsKey(value)) {
                throw new errCode39BadChar(value);
            }
            return PatternDict[value];
        }
    }

    /// <summary>
    /// 印刷時の情報を保持するクラス
    /// </summary>
    public class BarcodeContext
    {
        /// <summary>バーコードタイプ</summary>
        public BarcodeType BarcodeType { get; set; }

        /// <summary>テキスト出力するかどうか</summary>
        public bool TextWrite { get; set; } 

        /// <summary>チェックデジットを無視するかどうか</summary>
        public bool IgnoreCheckDigit { get; set; }

        /// <summary>印刷位置</summary>
        public RectangleF Rect { get; set; }

        /// <summary>出力する行</summary>
        public string RowType { get; set; }

        /// <summary>
        /// 描画対象列の属性 null 以外は描画位置の参照に使用する
        /// </summary>
        public OutputTools.OutputClass OutputClass { get; set; }

        /// <summary>
        /// 描画対象列の属性 null または空文字以外は描画位置の参照に使用する
        /// </summary>
        public string ColumnType { get; set; }

        /// <summary>アイテム名</summary>
        public string ItemName { get; set; }

        /// <summary>コード文字列</summary>
        public string CodeText { get; set; }

        #region コンストラクタ

        /// <summary>
        /// 指定された印刷情報で初期化
        /// </summary>
        public BarcodeContext(OutputTools.DocumentContext context, BarcodeType barcodeType)
            : this(context, barcodeType, 0)
        {
        }

        /// <summary>
        /// 指定された印刷情報で初期化
        /// </summary>
        public BarcodeContext(OutputTools.DocumentContext context, BarcodeType barcodeType, float width)
        {
            // A non-zero width replaces only the rectangle's width, keeping the item's X, Y and
            // height; 0 keeps the item rectangle unchanged. Neither constructor sets TextWrite or
            // IgnoreCheckDigit, so both stay false until assigned.
            this.BarcodeType = barcodeType;
            if (width != 0) {
                this.Rect = new RectangleF(context.Item.Rect.X, context.Item.Rect.Y, width, context.Item.Rect.Height);
            }
            else {
                this.Rect = context.Item.Rect;
            }
            this.OutputClass = context.Item.OutputClass;
            this.RowType = context.RowType;
            this.ColumnType = context.Item.ColumnName;
            this.ItemName = context.Item.Name;
            // The value is turned into text once, here, so later changes to the item do not reach
            // the barcode; a null Value makes this line throw.
            this.CodeText = context.Item.Value.ToString();
        }

        #endregion

        /// <summary>文字列表現</summary>
        public override string ToString()
        {
            // Only ItemName and ColumnType are included; rectangle, row and code text are left
            // out.
            return "ItemName:" + this.ItemName + " ColumnType:" + this.ColumnType;
        }
    }
}
