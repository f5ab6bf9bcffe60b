/*
 * Holds the settings for one output column: item code, name, output data type and format mask,
 * decimal handling, use flag, and the rounding kind of a formula result.
 * PayShikyuKojoIchiranhyoTool.CreateOutputKoumokuList creates one of these for each cell of an
 * item pattern and fills it from the matching item.
 */
using TORMETO.BaseFramework;
using TORMETO.OutputTools;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools
{
    #region 出力帳票用 その他共通メソッド
    /// <summary>
    /// 出力項目設定クラス
    /// </summary>
    public class OutputKoumoku
    {
        #region Property
        /// <summary>
        /// 項目コード
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 項目名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// データ型
        /// </summary>
        public TORMETO.OutputTools.DataType DataType { get; set; }

        /// <summary>
        /// 書式
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// 処理特性
        /// </summary>
        public TORMETO.Pay.BusinessEntity.Master.ShosuType ShosuType { get; set; }

        /// <summary>
        /// 使用区分
        /// </summary>
        public TORMETO.Pay.BusinessEntity.Master.ShiyoMishiyoType ShiyoMishiyoType { get; set; }

        /// <summary>
        /// 端数処理の種類(計算式の結果の場合のみ設定する)
        /// </summary>
        public TORMETO.BaseFramework.FractionRoundType? KeisanshikiHasuShori { get; set; }
        #endregion

        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public OutputKoumoku()
        {
            // These defaults describe an entry with no code, Varchar type, integer decimal
            // handling and the unused flag, with KeisanshikiHasuShori left null. Cells that match
            // no item keep exactly these values.
            this.Code = string.Empty;
            this.Name = string.Empty;
            this.DataType = TORMETO.OutputTools.DataType.Varchar;
            this.Format = string.Empty;
            this.ShosuType = TORMETO.Pay.BusinessEntity.Master.ShosuType.MaruInt;
            this.ShiyoMishiyoType = BusinessEntity.Master.ShiyoMishiyoType.Mishiyo;
        }
    }
    #endregion
}
