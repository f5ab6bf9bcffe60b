/*
 * Picks the proxy implementation: a client started with the Trial or VisitorUse app option gets
 * EGovDemoProxy with its canned responses, and every other client gets the base EGovProxy.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    internal class EGovProxyFactory
    {
        /// <summary>
        /// EGovProxyのインスタンスを返します。
        /// </summary>
        /// <param name="clientInfo"></param>
        /// <returns></returns>
        public static EGovProxy Create(ClientProcessInfo clientInfo)
        {
            if (clientInfo.ContainsAppOption("Trial") || clientInfo.ContainsAppOption("VisitorUse"))
            {
                //体験版・visitor実行の場合はデモプロキシ
                return new EGovDemoProxy();
            }

            return new EGovProxy();
        }
    }
}
