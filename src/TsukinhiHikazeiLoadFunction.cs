/*
 * Loads the commuting-cost tax exemption master through the proxy's cache call instead of a
 * search, so no condition is built and callerId is the only input used. EndLoad copies the
 * result's Target into LoadedEntity and returns the result.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 通勤費非課税マスタを取得する処理クラス
    /// </summary>
    public class TsukinhiHikazeiLoadFunction : IMasterLoad
    {
        public TsukinhiHikazeiLoadFunction()
        {
            CpTsukinhiHikazei = CPTsukinhiHikazeiFactory.Create();
        }

        /// <summary>
        /// マスタ種類の取得
        /// </summary>
        public virtual LoadMasterType LoadMasterType
        {
            get { return LoadMasterType.TsukinhiHikazei; }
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
        protected CPTsukinhiHikazei CpTsukinhiHikazei { get; set; }

        public virtual System.IAsyncResult BeginLoad(string callerId, LoadMasterState state)
        {
            // state is ignored because BeginGetCache takes no condition.
            return CpTsukinhiHikazei.BeginGetCache(callerId, null, null);
        }

        public virtual BusinessResult EndLoad(IAsyncResult asysncResult)
        {
            var r1 = CpTsukinhiHikazei.EndGetCache(asysncResult);
            LoadedEntity = r1.Target;
            return r1;
        }

        public object GetCondition(LoadMasterState state)
        {
            // There is no DemandCondition event in this class, so a request for a condition gets
            // null and cannot adjust the load.
            return null;
        }
    }
}
