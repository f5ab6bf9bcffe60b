/*
 * Reads and writes HR master sync records. It converts between the pay-side enum and entity types
 * and the integer-keyed integration types that JPMasterSyncAccessor works with. Get looks up one
 * record by master type and ID, the FindByCondition overloads search by lists of types and IDs,
 * and BatchUpdate and BatchModify write lists of records. Every write path sends each
 * BEJPMasterSync through ConvertToIntegrationEntity before handing it on, so any change to the
 * field mapping belongs there. A new accessor is built on each call over the shared
 * IntegratedApplication.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 連携用人事マスタ更新情報プロキシクラスです。
    /// </summary>
    public sealed class JPMasterSyncProxy : ProxyBase
    {
        #region コンストラクタ

        /// <summary>
        /// 連携用人事マスタ更新情報プロキシクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="payProcessInfo">給与計算情報。</param>
        /// <param name="integratedApplication">総合アプリケーション。</param>
        internal JPMasterSyncProxy(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication)
            : base(payProcessInfo, integratedApplication)
        {
            // スーパークラスのコンストラクタで初期化済
        }

        #endregion コンストラクタ

        #region パブリック メソッド

        #region 取得

        /// <summary>
        /// 条件に一致する人事マスタ更新情報を取得します。
        /// </summary>
        /// <param name="masterType">人事マスタ種別。</param>
        /// <param name="masterId">人事マスタID。</param>
        /// <returns>人事マスタ更新情報。</returns>
        public BusinessEntityResult<BEIntegrationMasterSync> Get(JPIntegrationMasterType masterType, int masterId)
        {
            // IDs start at 1. For example, a masterId of 0 or -5 throws before any lookup, while 1
            // passes.
            if (masterId < 1)
            {
                throw new ArgumentOutOfRangeException("masterId", "'masterId'に0以下の値を設定することはできません。");
            }

            BusinessEntityResult<BEIntegrationMasterSync> result = new BusinessEntityResult<BEIntegrationMasterSync>();

            // Unlike the list overloads, this condition filters on one type, cast from the enum to
            // its int value, and one ID.
            BEIntegrationMasterSyncCondition condition = new BEIntegrationMasterSyncCondition
            {
                MasterType = (int)masterType,
                MasterId = masterId
            };
            BusinessEntityResult<List<BEIntegrationMasterSync>> findBvResult = new JPMasterSyncAccessor(IntegratedApplication).FindByCondition(condition);
            // On error the result carries only the error code and message, and Target is left
            // unset.
            if (findBvResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(findBvResult.ErrorCode, findBvResult.ErrorMessage);
                return result;
            }

            // The first match becomes the single result, and any further matches are ignored.
            result.Target = findBvResult.Target[0];
            return result;
        }

        /// <summary>
        /// 条件に一致する人事マスタ更新情報を取得します。
        /// </summary>
        /// <param name="masterTypeList">人事マスタ種別リスト。</param>
        /// <returns>人事マスタ更新情報リスト。</returns>
        public BusinessEntityResult<List<BEIntegrationMasterSync>> FindByCondition(List<JPIntegrationMasterType> masterTypeList)
        {
            // masterTypeList must not be null, because ConvertAll is called on it directly. Each
            // enum value becomes its underlying int.
            var condition = new BEIntegrationMasterSyncCondition
            {
                MasterId = -1, // [必須検索条件]
                MasterType = -1, // [必須検索条件]
                MasterTypeList = masterTypeList.ConvertAll(masterType => (int)masterType), // [任意検索条件]
            };
            return new JPMasterSyncAccessor(IntegratedApplication).FindByCondition(condition);
        }

        /// <summary>
        /// 条件に一致する人事マスタ更新情報を取得します。
        /// </summary>
        /// <param name="masterTypeList">人事マスタ種別リスト。</param>
        /// <param name="masterIdList">人事マスタIDリスト。</param>
        /// <returns>人事マスタ更新情報リスト。</returns>
        public BusinessEntityResult<List<BEIntegrationMasterSync>> FindByCondition(List<JPIntegrationMasterType> masterTypeList, List<int> masterIdList)
        {
            // masterIdList is passed through as given, while masterTypeList is converted element
            // by element as in the one-argument overload.
            var condition = new BEIntegrationMasterSyncCondition
            {
                MasterId = -1, // [必須検索条件]
                MasterIdList = masterIdList, // [任意検索条件]
                MasterType = -1, // [必須検索条件]
                MasterTypeList = masterTypeList.ConvertAll(masterType => (int)masterType), // [任意検索条件]
            };
            return new JPMasterSyncAccessor(IntegratedApplication).FindByCondition(condition);
        }

        #endregion 取得

        #region 修正

        /// <summary>
        /// 人事マスタ更新情報を一括更新します。
        /// </summary>
        /// <param name="condition">人事マスタ更新情報一括更新条件。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<List<BEIntegrationMasterSync>> BatchUpdate(BEJPMasterSyncBatchUpdateCondition condition)
        {
            // condition and both of its lists must be non-null. The type list is cast to ints and
            // each sync entry is converted, so the accessor receives only integration types.
            // AutoSetUpdateTime is copied unchanged.
            var integrationCondition = new BEIntegrationMasterSyncBatchUpdateCondition();
            integrationCondition.MasterTypeList = condition.MasterTypeList.ConvertAll(masterType => (int)masterType);
            integrationCondition.JPMasterSyncList = condition.JPMasterSyncList.ConvertAll(masterSync => ConvertToIntegrationEntity(masterSync));
            integrationCondition.AutoSetUpdateTime = condition.AutoSetUpdateTime;
            return new JPMasterSyncAccessor(IntegratedApplication).BatchUpdate(integrationCondition, false);
        }

        /// <summary>
        /// 人事マスタ更新情報を一括生成又は更新します。
        /// </summary>
        /// <param name="targetList">対象更新情報リスト。</param>
        /// <param name="autoSetUpdateTime">更新日時自動設定フラグ。</param>
        /// <returns>ビジネスエンティティ。</returns>
        public BusinessEntityResult<List<BEIntegrationMasterSync>> BatchModify(List<BEJPMasterSync> targetList, bool autoSetUpdateTime)
        {
            // Each target is converted in list order, so the resulting list has the same length
            // and order as targetList. autoSetUpdateTime is forwarded as given.
            List<BEIntegrationMasterSync> integrationTargetList = targetList.ConvertAll(masterSync => ConvertToIntegrationEntity(masterSync));
            return new JPMasterSyncAccessor(IntegratedApplication).Modify(integrationTargetList, false, autoSetUpdateTime);
        }

        #endregion 修正

        #endregion パブリック メソッド

        #region プライベート メソッド

        /// <summary>
        /// 命名がバラバラになってしまっているエンティティクラスを変換します。
        /// </summary>
        /// <param name="payEntity">変換元エンティティ。</param>
        /// <returns>変換後エンティティ。</returns>
        private static BEIntegrationMasterSync ConvertToIntegrationEntity(BEJPMasterSync payEntity)
        {
            BEIntegrationMasterSync integrationEntity = new BEIntegrationMasterSync();
            // BEVersion is fixed at 100 for every converted entity, whatever the source holds.
            integrationEntity.BEVersion = 100;
            integrationEntity.MasterType = (int)payEntity.MasterType;
            integrationEntity.MasterId = payEntity.MasterId;
            integrationEntity.PairMasterId = payEntity.PairMasterId;
            // An empty Guid leaves SyncId at the value a new BEIntegrationMasterSync starts with.
            // Any other Guid is stored in its default hyphenated 36-character string form.
            if (payEntity.SyncId != Guid.Empty)
            {
                integrationEntity.SyncId = payEntity.SyncId.ToString();
            }
            integrationEntity.UpdateTime = payEntity.UpdateTime;
            return integrationEntity;
        }

        #endregion プライベート メソッド
    }
}
