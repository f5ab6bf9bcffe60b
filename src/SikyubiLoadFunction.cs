/*
 * Fetches the payment-date master through a CPSikyubi proxy, for the current year or the previous
 * one as fixed by the constructor argument. GetCondition copies IsZennen into a code-ordered,
 * cache-backed condition and raises DemandCondition so it can be adjusted. BeginLoad hands the
 * condition to BeginFind, and EndLoad stores the Target in LoadedEntity.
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
    /// 支給日マスタを取得する処理クラス
    /// </summary>
    public class SikyubiLoadFunction : IMasterLoad
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="isZennen">前年度か</param>
        public SikyubiLoadFunction(bool isZennen)
        {
            // Unlike the loaders whose IsZennen always returns false, this value comes from the
            // caller, and only this class or a subclass can change it.
            IsZennen = isZennen;

            CpSikyubi = CPSikyubiFactory.Create();
        }

        /// <summary>
        /// 前年度か取得
        /// </summary>
        public bool IsZennen { get; protected set; }

        /// <summary>
        /// マスタ種類の取得
        /// </summary>
        public virtual LoadMasterType LoadMasterType
        {
            get { return LoadMasterType.Sikyubi; }
        }

        /// <summary>
        /// 取得したエンティティ
        /// </summary>
        public object LoadedEntity { get; protected set; }

        /// <summary>
        /// ビジネスクラスクライアント
        /// </summary>
        protected CPSikyubi CpSikyubi { get; set; }

        /// <summary>
        /// 検索条件要求
        /// </summary>
        public event EventHandler<DemandConditionEventArgs> DemandCondition;

        /// <summary>
        /// 検索条件の取得
        /// </summary>
        public object GetCondition(LoadMasterState state)
        {
            // IsZennen is read at each call, so a subclass that changes it before BeginLoad
            // changes which year is searched.
            var condition = new BESikyubiCondition()
            {
                OrderBy = BESikyubiCondition.OrderByType.Code,
                ByCache = true,
                IsZennen = this.IsZennen
            };

            if (DemandCondition != null)
            {
                var e = new DemandConditionEventArgs(this.LoadMasterType, state) { Condition = condition };
                // Handlers may change fields, including IsZennen on the condition; the local
                // object is returned, so replacing e.Condition has no effect.
                DemandCondition(this, e);
            }

            return condition;
        }

        public virtual System.IAsyncResult BeginLoad(string callerId, LoadMasterState state)
        {
            var condition = (BESikyubiCondition)GetCondition(state);
            
            return CpSikyubi.BeginFind(callerId, condition, null, null);
        }

        public virtual BusinessResult EndLoad(IAsyncResult asysncResult)
        {
            var r1 = CpSikyubi.EndFind(asysncResult);
            LoadedEntity = r1.Target;
            return r1;
        }
    }
}
