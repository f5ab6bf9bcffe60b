/*
 * Holds the data type, format and value that one report cell is written with;
 * PayKoumokuDesignManager creates and fills it.
 */
using System;
using TORMETO.OutputTools;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 帳票出力用の項目情報を提供します。
    /// </summary>
    public class OutputKoumokuInfo
    {
        /// <summary>
        /// データタイプを取得または設定します。
        /// </summary>
        public DataType DataType
        {
            get;
            set;
        }

        /// <summary>
        /// データ書式を取得または設定します。
        /// </summary>
        public string Format
        {
            get;
            set;
        }

        /// <summary>
        /// 値を取得または設定します。
        /// </summary>
        public object Value
        {
            get;
            set;
        }

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        public OutputKoumokuInfo()
        {
            // These defaults describe a text cell with no format and no value, which is what
            // callers get wherever no branch overrides them.
            DataType = DataType.Varchar;
            Format = String.Empty;
            Value = null;
        }
    }
}
