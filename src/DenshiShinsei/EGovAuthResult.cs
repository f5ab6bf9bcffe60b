using Newtonsoft.Json;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// e-Govのトークン取得処理結果の基底クラス
    /// </summary>
    internal class EGovAuthResultBase
    {
        /// <summary>
        /// トークン取得処理結果エラー種別
        /// </summary>
        [JsonProperty( "error" )]
        public string Error { get; set; }

        /// <summary>
        /// トークン取得処理結果エラー詳細
        /// </summary>
        [JsonProperty( "error_description" )]
        public string ErrorDescription { get; set; }
    }

    /// <summary>
    /// e-Govのトークン取得処理結果クラス
    /// </summary>
    internal class EGovTokenResult : EGovAuthResultBase
    {
        /// <summary>
        /// アクセストークン
        /// </summary>
        [JsonProperty( "access_token" )]
        public string AccessToken { get; set; }

        /// <summary>
        /// リフレッシュトークン
        /// </summary>
        [JsonProperty( "refresh_token" )]
        public string RefreshToken { get; set; }
    }
}
