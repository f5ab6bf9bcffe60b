/*
 * Loads the paid-leave grant name master through the proxy's Get call rather than a search, so no
 * condition is built and state is not used. BeginLoad starts the call, and EndLoad stores the
 * result's Target in LoadedEntity before returning the result.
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
    /// 有給付与名マスタを取得する処理クラス
    /// </summary>
    public class YukyuFuyoNameLoadFunction : IMasterLoad
    {
        public YukyuFuyoNameLoadFunction()
        {
            CPYukyuFuyoName = CPYukyuFuyoNameFactory.Create();
        }

        /// <summary>
        /// マスタ種類の取得
        /// </summary>
        public virtual LoadMasterType LoadMasterType
        {
            get { return LoadMasterType.YukyuFuyoName; }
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
        /// ビジネスクラスクライアント有給付与名情報
        /// </summary>
        protected CPYukyuFuyoName CPYukyuFuyoName { get; set; }

        public virtual System.IAsyncResult BeginLoad(string callerId, LoadMasterState state)
        {
            // The boolean argument is fixed at false for every load; it is not tied to IsZennen,
            // which also stays false.
            return CPYukyuFuyoName.BeginGet(callerId, false, null, null);
        }

        public virtual BusinessResult EndLoad(IAsyncResult asysncResult)
        {
            var r1 = CPYukyuFuyoName.EndGet(asysncResult);
            LoadedEntity = r1.Target;
            return r1;
        }

        public object GetCondition(LoadMasterState state)
        {
            // Always returns null; no DemandCondition event exists in this class.
            return null;
        }
    }
}
