/*
 * Updates the Jk side's basic information from a BEJPComp through the shared IntegrationAccessor
 * machinery, under the base path "BasicInfo". Modify builds a query string carrying the chain
 * flag, the exclusive-process flag and the organization code length taken from the entity, then
 * passes it and the entity to ModifyCore.
 */
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// 給与自動連携 - ワードの基本情報連携クラス
    /// </summary>
    public sealed class BasicInfoAccessor : IntegrationAccessor {
        /// <summary>
        /// ベースURIを取得
        /// </summary>
        protected override string Uri {
            get { return "BasicInfo"; }
        }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="integratedApplication">連携アプリケーション情報</param>
        internal BasicInfoAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication) { }

        /// <summary>
        /// BE給与Compのデータをワード側の現在の値で更新します。
        /// </summary>
        /// <param name="jpComp">BE給与Comp</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEJPComp> Modify(BEJPComp jpComp, bool isExclusiveProcess) {
            // The code length is read from the entity itself, so it must be set on jpComp before
            // this call.
            var uri = this.GetUri(jpComp.OrgCodeLength, isExclusiveProcess);
            return this.ModifyCore<BEJPComp>(uri, jpComp);
        }

        /// <summary>
        /// 組織変更廃止DBに取り込みをした後のワード自動連携実行時に付与するURIを取得
        /// </summary>
        /// <param name="orgCodeLength">新組織コード長</param>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>指定した値に応じたURI</returns>
        private string GetUri(short orgCodeLength, bool isExclusiveProcess) {
            // Example: length 5 with exclusive processing gives
            // "BasicInfo?PayIntegrationChain=True&ExclusiveProcess=True&NewOrgCodeKeta=5";
            // bool.ToString yields "True" or "False".
            return string.Format("{0}?PayIntegrationChain=True&ExclusiveProcess={1}&NewOrgCodeKeta={2}", this.Uri, isExclusiveProcess.ToString(), orgCodeLength);
        }
    }
}
