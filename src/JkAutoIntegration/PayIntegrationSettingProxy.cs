/*
 * Wraps the parameter-integration option setting used for daily online runs: reading it, modifying
 * it, and taking and releasing its lock. Each method builds a new PayIntegrationSettingAccessor
 * over the shared IntegratedApplication and returns its result unchanged. The result of Lock holds
 * the BELock that Unlock takes back. Unlike the other proxies here, its constructor is public.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 日次オンライン実行時のパラメータ連携オプション設定プロキシクラスです。
    /// </summary>
    public sealed class PayIntegrationSettingProxy : ProxyBase
    {
        #region コンストラクタ

        /// <summary>
        /// 日次オンライン実行時のパラメータ連携オプション設定プロキシクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="payProcessInfo">給与計算情報。</param>
        /// <param name="integratedApplication">総合アプリケーション。</param>
        public PayIntegrationSettingProxy(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication)
            : base(payProcessInfo, integratedApplication)
        {
            // スーパークラスのコンストラクタで初期化済
        }

        #endregion コンストラクタ

        #region パブリック メソッド

        #region 取得

        /// <summary>
        /// 日次オンライン実行時のパラメータ連携オプション設定を取得する。
        /// </summary>
        /// <returns>１件の日次オンライン実行時のパラメータ連携オプション設定情報を含むビジネスエンティティ。</returns>
        public BusinessEntityResult<BEPayIntegrationSetting> Get()
        {
            return new PayIntegrationSettingAccessor(IntegratedApplication).Find();
        }

        #endregion 取得

        #region 修正
        /// <summary>
        /// 日次オンライン実行時のパラメータ連携オプション設定を修正する。
        /// </summary>
        /// <param name="bePayIntegrationSetting">修正日次オンライン実行時のパラメータ連携オプション設定情報。</param>
        /// <param name="outputOpLog">操作ログを出力するかどうか。
        ///                           true: 変更したエンティティの情報のみ操作ログを出力、
        ///                           false: 出力しない。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<BEPayIntegrationSetting> Modify(BEPayIntegrationSetting bePayIntegrationSetting, bool outputOpLog)
        {
            // outputOpLog is forwarded as the third argument, after the same fixed false that the
            // other write calls in these proxies pass second.
            return new PayIntegrationSettingAccessor(IntegratedApplication).Modify(bePayIntegrationSetting, false, outputOpLog);
        }
        #endregion 修正

        #region ロック

        /// <summary>
        /// 日次オンライン実行時のパラメータ連携オプション設定をロックする。
        /// </summary>
        /// <returns>ロック対象の日次オンライン実行時のパラメータ連携オプション設定情報とロック情報を含んだロックの結果情報が格納されているビジネスエンティティ。</returns>
        public BusinessEntityResult<BILockPayIntegrationSettingResult> Lock()
        {
            // No target is passed in. The returned result holds the setting together with the
            // BELock that Unlock needs.
            return new PayIntegrationSettingAccessor(IntegratedApplication).Lock(false);
        }

        #endregion ロック

        #region ロック解除

        /// <summary>
        /// 日次オンライン実行時のパラメータ連携オプション設定のロックを解除する。
        /// </summary>
        /// <param name="beLock">ロック情報</param> 
        /// <returns>ビジネスリザルト</returns>
        public BusinessResult Unlock(BELock beLock)
        {
            // beLock goes to the accessor as given. There is no null shortcut here like the one in
            // PostProxy.Unlock.
            return new PayIntegrationSettingAccessor(IntegratedApplication).Unlock(beLock, false);
        }

        #endregion ロック解除

        #endregion パブリック メソッド
    }
}
