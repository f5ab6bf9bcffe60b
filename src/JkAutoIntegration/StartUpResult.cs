namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 自動連動用起動時処理結果情報格納クラスです。
    /// </summary>
    public class StartUpResult : JKAutIntegrationResultBase
    {
        /// <summary>
        /// 起動時画面制御を行っているマスターがあるかどうか
        /// </summary>
        public bool HasIntegrationTarget { get; set; }

        /// <summary>
        /// パフォーマンス向上のため、起動時の取込をPCADB上からチェックし
        /// 自動取込が不要な場合、既存のやりとりをスキップさせるかどうか
        /// </summary>
        public bool IsCompSynced { get; set; }

        /// <summary>
        ///コンストラクタで戻り値初期値を設定
        /// </summary>
        public StartUpResult()
        {
            this.HasIntegrationTarget = false;
            // The defaults describe the nothing-to-do case: no master is under startup control and
            // data counts as already synced. The exchange is skipped unless this flag is cleared.
            this.IsCompSynced = true;
        }
    }
}
