using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration {
    /// <summary>
    /// 給与自動連携 - ワードのマスタ連携クラス
    /// </summary>
    public sealed class MasterDataAccessor : IntegrationAccessor {
        /// <summary>
        /// ベースURIを取得
        /// </summary>
        protected override string Uri {
            get { return "MasterData"; }
        }

        /// <summary>
        /// 指定された値に応じたワードとの連携処理用のURIを取得します。
        /// </summary>
        /// <param name="isExclusiveProcess">排他処理フラグ</param>
        /// <returns>指定された値に応じたワードとの連携処理用のURI</returns>
        private string GetWriteActionUri(bool isExclusiveProcess) {
            // Only write actions add PayIntegrationChain=True. With true this gives
            // "MasterData?PayIntegrationChain=True&ExclusiveProcess=True".
            return this.Uri + "?PayIntegrationChain=True&ExclusiveProcess=" + isExclusiveProcess.ToString();
        }

        /// <summary>
        /// インスタンスを初期化
        /// </summary>
        /// <param name="integratedApplication">連携アプリケーション情報</param>
        public MasterDataAccessor(IJkAutoIntegratedApplication integratedApplication)
            : base(integratedApplication){ }

        /// <summary>
        /// ワードのマスタを検索する
        /// </summary>
        /// <param name="condition">給与マスタ 検索条件 BEクラス</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<List<BEMasterData>> FindByCondition(BEMasterDataCondition condition) {
            // Searches use the bare base URI and carry no exclusive-process or chain flag.
            return this.FindByConditionCore<List<BEMasterData>, BEMasterDataCondition>(this.Uri, condition);
        }

        /// <summary>
        /// 給与マスタを作成する
        /// </summary>
        /// <param name="entity">ワードのマスタ BEクラス</param>
        /// <param name="isExclusiveProcess">排他制御を行うかどうか</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEMasterData> Create(BEMasterData entity, bool isExclusiveProcess) {
            var uri = this.GetWriteActionUri(isExclusiveProcess);
            return this.CreateCore<BEMasterData>(uri, entity);
        }

        /// <summary>
        /// 給与マスタを変更する
        /// </summary>
        /// <param name="entity">ワードのマスタ BEクラス</param>
        /// <param name="isExclusiveProcess">排他制御を行うかどうか</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEMasterData> Modify(BEMasterData entity, bool isExclusiveProcess) {
            var uri = this.GetWriteActionUri(isExclusiveProcess);
            return this.ModifyCore<BEMasterData>(uri, entity);
        }

        /// <summary>
        /// 給与マスタを削除する
        /// </summary>
        /// <param name="entity">ワードのマスタ BEクラス</param>
        /// <param name="isExclusiveProcess">排他制御を行うかどうか</param>
        /// <returns>業務処理結果</returns>
        public BusinessResult Erase(BEMasterData entity, bool isExclusiveProcess) {
            var uri = this.GetWriteActionUri(isExclusiveProcess);
            // Deletion returns only a BusinessResult, so no entity comes back to replace the
            // caller's copy.
            return this.EraseCore<BEMasterData>(uri, entity);
        }

        /// <summary>
        /// コード置き換えを行う。
        /// </summary>
        /// <param name="entity">ワードのマスタ BEクラス</param>
        /// <param name="isExclusiveProcess">排他制御を行うかどうか</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEMasterData> ChangeCode(BEMasterData entity, bool isExclusiveProcess) {
            var uri = this.GetWriteActionUri(isExclusiveProcess);
            // Changing a code uses the same write URI as Create, Modify and Erase.
            return this.ChangeCodeCore<BEMasterData>(uri, entity);
        }

        /// <summary>
        /// 削除または、コード変更による置き換え対象のマスタの参照情報をワード側にて確認し、
        /// 参照先が存在する場合はメッセージを返します。
        /// </summary>
        /// <param name="masterDataId">ワードのマスタID</param>
        /// <returns>業務処理結果</returns>
        public BusinessEntityResult<BEReferredInfo> CheckReferred(int masterDataId) {
            var uri = this.GetUriCheckReferred(masterDataId);
            // This is a read-only check with no exclusive flag. By its summary it is meant to run
            // before Erase or ChangeCode so that referenced masters can be reported.
            return this.CheckReferredCore(uri);
        }

        /// <summary>
        /// 指定した値に応じたURIを取得
        /// </summary>
        /// <param name="masterDataId">ワードのマスタID</param>
        /// <returns>指定した値に応じたURI</returns>
        private string GetUriCheckReferred(int masterDataId) {
            // For masterDataId 42 this gives "MasterData?Id=42".
            return string.Format("{0}?Id={1}", this.Uri, masterDataId);
        }
    }
}
