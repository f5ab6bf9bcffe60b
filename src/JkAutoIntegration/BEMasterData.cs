namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    using TORMETO.BaseFramework;
    using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;
    using System;

    /// <summary>
    /// 人事連動マスタデータを表します。
    /// </summary>
    public class BEMasterData : BusinessEntityBase, IAutoIntegrationEntity, IMasterIntId
    {
        /// <summary>
        /// マスタデータの内部ID(自動採番)を取得または設定します。 
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 所属部門マスタID値を取得または設定します。
        /// マスタ区分「所属部門」の場合のみ値を特殊判定します。
        /// </summary>
        public int MasterKindId { get; set; }

        /// <summary>
        /// マスタ区分毎ユニークコードを取得または設定します。
        /// マスタ区分定義．マスタコード桁数= 0の場合は空文字。
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// マスタデータの略称を取得または設定します。
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// マスタデータの略称(ふりがな)を取得または設定します。
        /// </summary>
        public string ShortKana { get; set; }

        /// <summary>
        /// マスタデータの開始日を取得または設定します。
        /// </summary>
        public IntDate StartDate { get; set; }

        /// <summary>
        /// マスタデータの終了日を取得または設定します。
        /// </summary>
        public IntDate EndDate { get; set; }

        /// <summary>
        /// マスタデータの正式名称1を取得または設定します。
        /// </summary>
        public string Name1 { get; set; }

        /// <summary>
        /// マスタデータの正式名称2を取得または設定します。
        /// </summary>
        public string Name2 { get; set; }

        /// <summary>
        /// マスタデータの正式名称(ふりがな)1を取得または設定します。
        /// </summary>
        public string Kana1 { get; set; }

        /// <summary>
        /// マスタデータの正式名称(ふりがな)2を取得または設定します。
        /// </summary>
        public string Kana2 { get; set; }

        /// <summary>
        /// マスタデータの基本給を取得または設定します。
        /// </summary>
        public decimal Money { get; set; }

        /// <summary>
        /// 郵便番号を取得または設定します。
        /// 数字とハイフンのみ設定可能です。
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// 市区町以下を取得または設定します。
        /// </summary>
        public string Address1 { get; set; }

        /// <summary>
        /// 番地以下を取得または設定します。
        /// </summary>
        public string Address2 { get; set; }

        /// <summary>
        /// 市区町以下(ふりがな)を取得または設定します。
        /// </summary>
        public string AddressKana1 { get; set; }

        /// <summary>
        /// 番地以下(ふりがな)を取得または設定します。
        /// </summary>
        public string AddressKana2 { get; set; }

        /// <summary>
        /// 電話番号を取得または設定します。
        /// 数字とハイフンのみ設定可能です。
        /// </summary>
        public string Telephone { get; set; }

        /// <summary>
        /// FAX番号を取得または設定します。
        /// 数字とハイフンのみ設定可能です。
        /// </summary>
        public string Fax { get; set; }

        /// <summary>
        /// 更新日時を取得または設定します。
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 連動ID（所属部門コード）を取得または設定します。
        /// </summary>
        public string JPMasterSyncId { get; set; }
        /// <summary>
        /// <see cref="BEMasterData"/>クラスのインスタンスを初期化します。
        /// </summary>
        public BEMasterData()
        {
            // StartDate starts at the JkNoValue.Date marker, not IntDate's default, so a never-set
            // start date can be told apart by comparing against JkNoValue.
            StartDate = JkNoValue.Date;
            // The end date has its own marker, JkNoValue.EndDate, which differs from the start's.
            // Code that tests for an unset end must compare against JkNoValue.EndDate, not
            // JkNoValue.Date.
            EndDate = JkNoValue.EndDate;
            // Base pay starts at zero, the same as the decimal default, so an unset amount reads
            // as 0 rather than as a marker value. The string fields (Code, names, address, phone)
            // are left null, not empty.
            Money = 0;
        }
    }
}
