/*
 * Serves division master kinds and their master data to the integration side. FindByCondition
 * first reads the kinds for a set of definition numbers, then reads the master data for the same
 * numbers, optionally narrowed by data ID, and returns both together. Find is the same call with
 * no ID filter. The protected FindMasterKind and FindMasterData helpers let subclasses such as
 * PostProxy fix the definition number. Create, Modify, Erase, ChangeCode and CheckReferred each
 * pass straight through to a new MasterDataAccessor.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 連携用マスタプロキシクラスです。
    /// </summary>
    public class MasterProxy : ProxyBase
    {
        #region コンストラクタ

        /// <summary>
        /// 連携用マスタプロキシクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="payProcessInfo">給与計算情報。</param>
        /// <param name="integratedApplication">総合アプリケーション。</param>
        internal MasterProxy(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication)
            : base(payProcessInfo, integratedApplication)
        {
            // スーパークラスのコンストラクタで初期化済
        }

        #endregion コンストラクタ

        #region パブリック メソッド

        #region 取得

        /// <summary>
        /// 区分マスタ種別とマスタデータを取得します。
        /// </summary>
        /// <param name="masterKindDefinitionNumberList">区分マスタ定義番号リスト。</param>
        /// <returns>区分マスタ種別リストとマスタデータリストを格納したタプル。</returns>
        public BusinessEntitiesResult<List<BEMasterKind>, List<BEMasterData>> Find(List<int> masterKindDefinitionNumberList)
        {
            // With an empty ID list, FindByCondition sets no IdList, so all data rows for the
            // given definition numbers are returned.
            return FindByCondition(masterKindDefinitionNumberList, new List<int>());
        }

        /// <summary>
        /// 区分マスタ種別とマスタデータを取得します。
        /// </summary>
        /// <param name="masterKindDefinitionNumberList">区分マスタ定義番号リスト。</param>
        /// <param name="masterDataIdList">区分マスタデータIDリスト。</param>
        /// <returns>区分マスタ種別リストとマスタデータリストを格納したタプル。</returns>
        public BusinessEntitiesResult<List<BEMasterKind>, List<BEMasterData>> FindByCondition(List<int> masterKindDefinitionNumberList, List<int> masterDataIdList)
        {
            // Target receives the kind list and Target2 receives the data list.
            BusinessEntitiesResult<List<BEMasterKind>, List<BEMasterData>> returnResult = new BusinessEntitiesResult<List<BEMasterKind>, List<BEMasterData>>();

            // 区分マスタ種別の取得
            BusinessEntityResult<List<BEMasterKind>> findMKResult = FindMasterKind(masterKindDefinitionNumberList);
            // If the kind lookup fails, the data lookup never runs.
            if (findMKResult.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(findMKResult.ErrorCode, findMKResult.ErrorMessage);
                return returnResult;
            }
            returnResult.Target = findMKResult.Target;

            // 区分マスタデータの取得
            var condition = new BEMasterDataCondition();
            // The same definition number list also filters the data, so kinds and data stay
            // aligned. For example, with numbers {3, 5} both lookups are limited to those two
            // definition numbers.
            condition.MasterKindDefinitionNumberList = masterKindDefinitionNumberList;
            // IdList is set only for a non-empty list. Null and empty both mean no ID filter,
            // rather than matching nothing.
            if (masterDataIdList != null && masterDataIdList.Count > 0)
            {
                condition.IdList = masterDataIdList; 
            }

            BusinessEntityResult<List<BEMasterData>> findMDResult = FindMasterData(condition);
            // A data lookup error returns with Target already holding the kinds. Nothing is locked
            // here, so no cleanup is needed.
            if (findMDResult.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(findMDResult.ErrorCode, findMDResult.ErrorMessage);
                return returnResult;
            }
            returnResult.Target2 = findMDResult.Target;

            return returnResult;
        }

        /// <summary>
        /// 区分マスタ種別を取得します。
        /// </summary>
        /// <param name="masterKindDefinitionNumberList">区分マスタ定義番号リスト。</param>
        protected BusinessEntityResult<List<BEMasterKind>> FindMasterKind(List<int> masterKindDefinitionNumberList)
        {
            // The definition numbers are matched against each kind's system definition number.
            var condition = new BEMasterKindCondition();
            condition.SystemDefinitionNumberList = masterKindDefinitionNumberList;
            return new MasterKindAccessor(IntegratedApplication).FindByCondition(condition);
        }

        /// <summary>
        /// 区分マスタデータを取得します。
        /// </summary>
        /// <param name="masterKindDefinitionNumberList">区分マスタ定義番号リスト。</param>
        protected BusinessEntityResult<List<BEMasterData>> FindMasterData(List<int> masterKindDefinitionNumberList)
        {
            // Builds a condition with no IdList, so every data row under the given definition
            // numbers is read. It then goes through the condition overload below.
            var condition = new BEMasterDataCondition();
            condition.MasterKindDefinitionNumberList = masterKindDefinitionNumberList;
            return this.FindMasterData(condition);
        }

        /// <summary>
        /// 区分マスタデータを取得します。
        /// </summary>
        /// <param name="condition">区分マスタデータ条件。</param>
        protected BusinessEntityResult<List<BEMasterData>> FindMasterData(BEMasterDataCondition condition)
        {
            // Both FindMasterData overloads end in this accessor call.
            return new MasterDataAccessor(IntegratedApplication).FindByCondition(condition);
        }

        #endregion 取得

        #region 生成

        /// <summary>
        /// マスタデータを生成します。
        /// </summary>
        /// <param name="masterData">マスタデータBE。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<BEMasterData> Create(BEMasterData masterData)
        {
            // Create, Modify, Erase and ChangeCode all pass the fixed false as the accessor's
            // second argument and return its result unchanged.
            return new MasterDataAccessor(IntegratedApplication).Create(masterData, false);
        }

        #endregion 生成

        #region 修正

        /// <summary>
        /// マスタデータを修正します。
        /// </summary>
        /// <param name="masterData">マスタデータBE。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<BEMasterData> Modify(BEMasterData masterData)
        {
            return new MasterDataAccessor(IntegratedApplication).Modify(masterData, false);
        }

        #endregion 修正

        #region 削除

        /// <summary>
        /// マスタデータを削除します。
        /// </summary>
        /// <param name="masterData">マスタデータBE。</param>
        /// <returns>ビジネスリザルト。</returns>
        public BusinessResult Erase(BEMasterData masterData)
        {
            return new MasterDataAccessor(IntegratedApplication).Erase(masterData, false);
        }

        #endregion 削除

        #region コード修正

        /// <summary>
        /// マスタデータのコードを変更します。
        /// </summary>
        /// <param name="afterMasterData">更新する区分マスタデータBE。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<BEMasterData> ChangeCode(BEMasterData afterMasterData)
        {
            return new MasterDataAccessor(IntegratedApplication).ChangeCode(afterMasterData, false);
        }

        #endregion コード修正

        #region 参照確認

        /// <summary>
        /// 指定したマスタデータが、他テーブルで参照されているかチェックします。
        /// </summary>
        /// <param name="masterDataId">マスタデータID。</param>
        /// <returns>参照先存在フラグを格納したビジネスエンティティ。</returns>
        public BusinessEntityResult<BEReferredInfo> CheckReferred(int masterDataId)
        {
            // masterDataId is not range-checked here, and the accessor's reference result is
            // returned as is.
            return new MasterDataAccessor(IntegratedApplication).CheckReferred(masterDataId);
        }

        #endregion 参照確認

        #endregion パブリック メソッド
    }
}
