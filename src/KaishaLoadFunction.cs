/*
 * Loads the single Kaisha record from the proxy's cache calls, choosing the Zennen or the current
 * call by IsZennen. There is no condition and no DemandCondition event: GetCondition returns null.
 * BeginLoad and EndLoad branch on the same flag so that each End call pairs with its Begin.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 会社マスタ読込を行います
    /// </summary>
    public class KaishaLoadFunction : IMasterLoad
    {
        /// <summary>
        /// ローダクラス インスタンスの初期化
        /// </summary>
        public KaishaLoadFunction(bool isZennen)
        {
            IsZennen = isZennen;
            CpKaisha = CPKaishaFactory.Create();
        }

        /// <summary>
        /// 前年読込み専用クラスかどうか
        /// </summary>
        public bool IsZennen { get; protected set; }

        /// <summary>
        /// 読み込むマスタの種類
        /// </summary>
        public virtual LoadMasterType LoadMasterType { get { return LoadMasterType.Kaisha; } }

        /// <summary>
        /// 読み込み結果実体の取得
        /// </summary>
        public Object LoadedEntity { get; protected set; }

        /// <summary>
        /// ClientProxy
        /// </summary>
        protected CPKaisha CpKaisha { get; set; }

        /// <summary>
        /// 取込読込みの非同期コール開始
        /// </summary>
        public virtual IAsyncResult BeginLoad(string callerId, LoadMasterState state)
        {
            // IsZennen has only a protected setter and is set in the constructor, so both methods
            // see the same value unless a subclass changes it between BeginLoad and EndLoad.
            if (IsZennen)
            {
                return CpKaisha.BeginGetCacheZennen(callerId, null, null);
            }

            return CpKaisha.BeginGetCache(callerId, null, null);
        }

        /// <summary>
        /// 取込読込みの非同期コール終了
        /// </summary>
        public virtual BusinessResult EndLoad(IAsyncResult asysncResult)
        {
            BusinessEntityResult<BEKaisha> result = null;

            if (IsZennen)
            {
                result = CpKaisha.EndGetCacheZennen(asysncResult);
            }
            else
            {
                result = CpKaisha.EndGetCache(asysncResult);
            }

            // Target here is one BEKaisha, not a list as in the other loaders; Status is left for
            // the caller to check.
            this.LoadedEntity = result.Target;

            return result;
        }

        /// <summary>
        /// 検索時の条件作成
        /// </summary>
        public Object GetCondition(LoadMasterState state)
        {
            return null;
        }
    }
}
