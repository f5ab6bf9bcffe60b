/*
 * Loads the postal code master through the proxy's cache call. It builds no search condition and
 * ignores state. EndLoad completes the call started by BeginLoad and stores the result's Target in
 * LoadedEntity.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClCommon;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 郵便番号１マスタを取得する処理クラス
    /// </summary>
    public class YubinLoadFunction : IMasterLoad
    {
        public YubinLoadFunction()
        {
            CpYubin = CPYubinFactory.Create();
        }

        /// <summary>
        /// マスタ種類の取得
        /// </summary>
        public virtual LoadMasterType LoadMasterType
        {
            get { return LoadMasterType.Yubin; }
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
        
        protected CPYubin CpYubin { get; set; }

        public virtual System.IAsyncResult BeginLoad(string callerId, LoadMasterState state)
        {
            // Only callerId is sent; the async callback and state are left null, so the result is
            // collected by whoever calls EndLoad.
            return CpYubin.BeginGetCache(callerId, null, null);
        }

        public virtual BusinessResult EndLoad(IAsyncResult asysncResult)
        {
            var r1 = CpYubin.EndGetCache(asysncResult);
            LoadedEntity = r1.Target;
            return r1;
        }

        public object GetCondition(LoadMasterState state)
        {
            // No condition is built and no DemandCondition event exists in this class.
            return null;
        }
    }
}
