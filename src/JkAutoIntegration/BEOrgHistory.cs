namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;
    using System;

    /// <summary>
    /// 人事連動所属部門履歴を表します。
    /// </summary>
    public class BEOrgHistory : BusinessEntityBase
    {
        /// <summary>
        /// 内部Idを取得または設定します。
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 所属部門コード桁数を取得または設定します。
        /// </summary>
        public short CodeKeta { get; set; }

        /// <summary>
        /// 開始日を取得または設定します。
        /// </summary>
        public IntDate StartDate { get; set; }

        /// <summary>
        /// 終了日を取得または設定します。
        /// </summary>
        public IntDate EndDate { get; set; }

        /// <summary>
        /// 更新日時を取得または設定します。
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// <see cref="BEOrgHistory"/>クラスのインスタンスを初期化します。
        /// </summary>
        public BEOrgHistory()
        {
        }
    }
}
