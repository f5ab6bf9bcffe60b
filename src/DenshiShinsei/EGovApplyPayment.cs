using Newtonsoft.Json;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Govの納付書情報一括照会結果クラス
    /// </summary>
    internal class EGovPaymentResults
    {
        /// <summary>
        /// 納付書リスト
        /// </summary>
        [JsonProperty( "apply_pay_list" )]
        public List<EGovApplyPay> ApplyPayList { get; set; }
    }

    /// <summary>
    /// e-Govの納付書情報クラス
    /// </summary>
    internal class EGovApplyPay
    {
        /// <summary>
        /// 納付区分番号
        /// </summary>
        [JsonProperty( "pay_number" )]
        public string PayNumber { get; set; }

        /// <summary>
        /// 確認番号
        /// </summary>
        [JsonProperty( "confirm_number" )]
        public string ConfirmNumber { get; set; }

        /// <summary>
        /// 施設・行事コード等
        /// </summary>
        [JsonProperty( "facility_number" )]
        public string FacilityNumber { get; set; }

        /// <summary>
        /// 納付者名（カナ）
        /// </summary>
        [JsonProperty( "pay_name_kana" )]
        public string PayNameKana { get; set; }

        /// <summary>
        /// 支払い期限
        /// </summary>
        [JsonProperty( "pay_expired" )]
        public string PayExpired { get; set; }

        /// <summary>
        /// 合計金額
        /// </summary>
        [JsonProperty( "total_fee" )]
        public int TotalFee { get; set; }

        /// <summary>
        /// 納付状況
        /// </summary>
        [JsonProperty( "pay_status" )]
        public string PayStatus { get; set; }

        /// <summary>
        /// 支払い日時
        /// </summary>
        [JsonProperty( "pay_date" )]
        public string PayDate { get; set; }

        /// <summary>
        /// 備考
        /// </summary>
        [JsonProperty( "pay_memo" )]
        public string PayMemo { get; set; }
    }
}
