/*
 * Chooses the portal implementation for a client: when the Trial or VisitorUse application option
 * is present it returns the in-memory demo proxy, otherwise the regular MynaProxy.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    /// <summary>
    /// マイポータルインターフェースのファクトリクラス
    /// </summary>
    class MynaProxyFactory
    {
        /// <summary>マイポータルインターフェースのインスタンス作成</summary>
        /// <param name="clientInfo">実行クライアント情報</param>
        /// <returns>マイポータルインターフェース</returns>
        public static MynaProxy Create(ClientProcessInfo clientInfo)
        {
            if (clientInfo.ContainsAppOption("Trial") || clientInfo.ContainsAppOption("VisitorUse"))
                return new MynaDemoProxy();

            return new MynaProxy();
        }
    }
}
