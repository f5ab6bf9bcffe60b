namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;

    /// <summary>
    /// 給与保険人事連動支給マスタ名称を表します。
    /// </summary>
    public class BEPayItemNameShikyu : BusinessEntityBase
    {
        /// <summary>
        /// 支給項目ユーザーコードを取得または設定します。
        /// </summary>
        public short No { get; set; }

        /// <summary>
        /// 支給項目名称を取得または設定します。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 雇用通知書項目給与区分を取得または設定します。
        /// 初期値：0。
        /// </summary>
        public int EmploymentNoticePayMoneyMemberFlag { get; set; }

        /// <summary>
        /// <see cref="BEPayItemNameShikyu"/>クラスのインスタンスを初期化します。
        /// </summary>
        public BEPayItemNameShikyu()
        {
            // The flag is set to 0, the same as the int default. Entries created by
            // InitializeShikyuKojoList therefore start with it at 0.
            EmploymentNoticePayMoneyMemberFlag = 0;
        }
    }
}
