/*
 * Edits report designs in place. The two SetSmallTitle overloads make the same change, one through
 * an OutputDesignBuilder and one through the header collection of an OutputDesignLayout: they
 * shrink the header item named Title and move the rest of the header up by 48.
 * SetVerticalRowHeight enlarges rows and the base font when the engine counts more rows than
 * requested, then sets the fixed row count.
 */
using System;
using System.Drawing;
using TORMETO.BaseFramework;
using TORMETO.OutputTools;

namespace TORMETO.Pay.ClTools
{
	/// <summary>
	/// TORMETO.OutputTools.OutputDesiginBuilder に関する操作を行います。
	/// </summary>
	/// <remarks>
	/// TORMETO.OutputTools.OutputDesiginBuilder に関する操作を行います。
	/// 書式設定が必要な場合は、適宜メソッドを定義してください。
	/// </remarks>
	public class PayDesiginLayoutTool
    {
        /// <summary>
        /// 帳票２段表示設定
        /// </summary>
        /// <param name="designBuilder">OutputDesiginBuilder</param>
        /// <param name="smallTitle">帳票２段表示</param>
		public static void SetSmallTitle(OutputDesignBuilder designBuilder, bool smallTitle)
        {
            // Nothing changes when smallTitle is false or when no header item is named Title.
            if(smallTitle)
            {
                OutputItem find = designBuilder.HeaderItems.Find(delegate(OutputItem item) { return item.Name == "Title"; });
                if (find != null)
                {
                    find.FontSize = 10;
                    find.Height = "48";
                    // Width is scaled to 7/8, so 400 becomes 350. Width and Top are read with
                    // float.Parse under the current culture, so a non-numeric string throws
                    // FormatException.
                    find.Width = (float.Parse(find.Width) * 7 / 8).ToString();
                    float adjustHeight = 48;
                    //ヘッダータイトルオフセットを設定
                    designBuilder.Page.HeaderHeight -= adjustHeight;

                    //上から48ポイントはtitle部分として確保する。
                    designBuilder.HeaderItems.ForEach(delegate(OutputItem item)
                    {
                        // Items whose Top is exactly the string 0, and items with a RowType, stay
                        // where they are. Every other item moves up 48, including the Title when
                        // its Top is not 0, so a Top of 120 becomes 72.
                        if (item.Top != "0" && string.IsNullOrEmpty(item.RowType))//ヘッダーの明細は除く。
                        {
                            item.Top = (float.Parse(item.Top) - adjustHeight).ToString();
                        }
                    });
                }
            }
        }

		/// <summary>
        /// 帳票２段表示設定
        /// </summary>
        /// <param name="designLayout">OutputDesiginLayout</param>
        /// <param name="smallTitle">帳票２段表示</param>
        public static void SetSmallTitle(OutputDesignLayout designLayout, bool smallTitle)
        {
            if (smallTitle)
            {
                OutputItemCollection headerItems = designLayout.GetItemCollection(OutputClass.Header);

                // Repeats the builder overload step for step, working on the collection returned
                // for OutputClass.Header.
                OutputItem find = headerItems.Find(delegate(OutputItem item) { return item.Name == "Title"; });
                if (find != null)
                {
                    find.FontSize = 10;
                    find.Height = "48";
                    find.Width = (float.Parse(find.Width) * 7 / 8).ToString();
                    float adjustHeight = 48;
                    //ヘッダータイトルオフセットを設定
                    designLayout.Page.HeaderHeight -= adjustHeight;

                    //上から48ポイントはtitle部分として確保する。
                    headerItems.ForEach(delegate(OutputItem item)
                    {
                        if (item.Top != "0" && string.IsNullOrEmpty(item.RowType))//ヘッダーの明細は除く。
                        {
                            item.Top = (float.Parse(item.Top) - adjustHeight).ToString();
                        }
                    });
                }
            }
		}

		/// <summary>
		/// 帳票出力時に1頁に出力する行数を合わせる為、行の高さとフォントサイズを調整します
		/// </summary>
		/// <param name="engine">OutputEngine</param>
		/// <param name="designBuilder">OutputDesiginBuilder</param>
		/// <param name="rowCount">出力行数</param>
		/// <param name="fixCount">固定表示行数</param>
		public static void SetVerticalRowHeight(OutputEngine engine, OutputDesignBuilder designBuilder, int rowCount, int fixCount)
        {
			// 現在定義されている明細(行縦・行横)
            RowType basicRow = designBuilder.RowTypes.FindDefaultRow();

			// 現在の単票全体の行数
			int nowRowCount = engine.CalculateRowCount(designBuilder.ToDesignLayout());

			// 指定された行数より、大きい場合は行・文字のサイズを調整する
			if (rowCount < nowRowCount)
			{
				// 明細行縦の高さ
                float nowHight = basicRow.Height;

				// 伸ばすべき高さを算出する
				float newHight = nowHight * nowRowCount / rowCount;
				// Rows are stretched by nowRowCount / rowCount, so a 20-high row with 40 rows
				// counted and 30 wanted becomes 20 * 40 / 30, about 26.67. A rowCount of 0 makes
				// the division infinite, and the decimal conversion then throws OverflowException.
				newHight = (float)Tool.RoundDown((decimal)newHight, 4);

				// 文字サイズを伸ばした分調整する
				float newFontSize = newHight / nowHight * designBuilder.Page.BaseFont.Size;
				// 文字サイズが指定基準を満たしているかどうか
				newFontSize = Math.Max(newFontSize, designBuilder.Page.BaseFont.Size);	// 現在の文字サイズより小さい場合は維持
				// The font grows by the same ratio as the row, never dropping below the current
				// base size and never going past 16. With a base of 9 and the ratio above, it
				// comes to about 12.
				newFontSize = Math.Min(newFontSize, 16);								// 16を有効最大値とする
				newFontSize = (float)Tool.RoundDown((decimal)newFontSize, 2);
				// 行の高さを文字サイズに合わせて調整する
                newHight = (float)Math.Min((newFontSize / designBuilder.Page.BaseFont.Size) * nowHight * 1.2, newHight);
				// Height may not exceed 1.2 times the original height scaled by the font ratio,
				// which limits row growth once the font reaches its cap.
				newHight = (float)Tool.RoundUp((decimal)newHight, 0);

				#region サイズ変更
				// Font(string, float) gives a regular-style font in points, so style settings of
				// the old base font are not carried over.
				Font changeFont = new Font(
					designBuilder.Page.BaseFont.OriginalFontName,
					newFontSize
				);
                // 文字サイズを更新する
                designBuilder.Page.BaseFont = changeFont;
				// 以下、行の高さを更新する。
                foreach (RowType item in designBuilder.RowTypes)
				{
					// 固定明細の場合は高さを弄らない
					if (item.Kind != RowKind.Fixed)
					{
                        // Each non-fixed row type is scaled by newHight / nowHight, so the default
                        // row ends at newHight and other rows keep their proportions to it.
                        item.Height = (item.Height / nowHight) * newHight;
					}
				}
				#endregion
			}

			// 先頭行として固定表示させる明細行を指定する
			designBuilder.Page.FixRowCount = fixCount;
        }
	}
}
