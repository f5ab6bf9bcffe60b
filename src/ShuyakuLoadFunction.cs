/*
 * Fetches the Shuyaku master through a CPShuyaku proxy created in the constructor. GetCondition
 * builds a code-ordered, cache-backed condition and raises DemandCondition so subscribers can
 * alter it. BeginLoad passes the condition to BeginFind, and EndLoad copies the result's Target
 * into LoadedEntity.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 種類マスタを取得する処理クラス
    /// </summary>
    public class ShuyakuLoadFunction : IMasterLoad
    {
        public ShuyakuLoadFunction()
        {
            CpShuyaku = CPShuyakuFactory.Create();
        }

        /// <summary>
        /// マスタ種類の取得
        /// </summary>
        public virtual LoadMasterType LoadMasterType
        {
            get { return LoadMasterType.Shuyaku; }
        }

        /// <summary>
        /// 取得したエンティティ
        /// </summary>
        public object LoadedEntity { get; protected set; }

        /// <summary>
        /// 前年度か取得
        /// </summary>
        public bool IsZennen
        {
            get { return false; }
        }

        /// <summary>
        /// ビジネスクラスクライアント
        /// </summary>
        protected CPShuyaku CpShuyaku { get; set; }

        /// <summary>
        /// 検索条件要求
        /// </summary>
        public event EventHandler<DemandConditionEventArgs> DemandCondition;

        /// <summary>
        /// 検索条件の取得
        /// </summary>
        public object GetCondition(LoadMasterState state)
        {
            // Unlike the loaders that take acquire flags, no AcquireType is set here; only the
            // sort order and cache use are fixed before handlers run.
            var condition = new BEShuyakuCondition()
            {
                OrderBy = BEShuyakuCondition.OrderByType.Code,
                ByCache = true
            };

            if (DemandCondition != null)
            {
                var e = new DemandConditionEventArgs(this.LoadMasterType, state) { Condition = condition };
                // The local condition is what gets returned, so a handler must edit the fields of
                // e.Condition rather than assign a new object.
                DemandCondition(this, e);
            }

            return condition;
        }

        public virtual System.IAsyncResult BeginLoad(string callerId, LoadMasterState state)
        {
            var condition = (BEShuyakuCondition)GetCondition(state);

            return CpShuyaku.BeginFind(callerId, condition, null, null);
        }

        public virtual BusinessResult EndLoad(IAsyncResult asysncResult)
        {
            var r1 = CpShuyaku.EndFind(asysncResult);
            // LoadedEntity is overwritten on every EndLoad, including failed ones; the status is
            // in the returned result.
            LoadedEntity = r1.Target;
            return r1;
        }
    }
}
