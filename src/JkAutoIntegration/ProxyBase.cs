/*
 * Base class for the integration proxies. It holds the pay process info and the integrated
 * application that each proxy works through, and checks both for null once at construction so
 * derived classes can use them without further checks.
 */
using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// プロキシクラスの基底クラスです。
    /// </summary>
    public class ProxyBase
    {

        /// <summary>
        /// 給与計算情報を保持するフィールドです。
        /// </summary>
        private IJkAutoIntegrationPayProcessInfo m_PayProcessInfo;

        /// <summary>
        /// 給与計算情報を取得するプロパティです。
        /// </summary>
        protected IJkAutoIntegrationPayProcessInfo PayProcessInfo
        {
            get
            {
                return this.m_PayProcessInfo;
            }
        }


        /// <summary>
        /// 総合アプリケーションを保持するフィールドです。
        /// </summary>
        private readonly IJkAutoIntegratedApplication m_IntegratedApplication;

        /// <summary>
        /// 総合アプリケーションを取得するプロパティです。
        /// </summary>
        protected IJkAutoIntegratedApplication IntegratedApplication
        {
            get
            {
                return this.m_IntegratedApplication;
            }
        }


        /// <summary>
        /// プロキシクラスの基底クラスを初期化します。
        /// </summary>
        /// <param name="payProcessInfo">給与計算情報。</param>
        /// <param name="integratedApplication">総合アプリケーション。</param>
        protected ProxyBase(IJkAutoIntegrationPayProcessInfo payProcessInfo, IJkAutoIntegratedApplication integratedApplication)
        {
            // payProcessInfo is checked first, so when both arguments are null the exception names
            // payProcessInfo.
            if (payProcessInfo == null)
            {
                throw new System.ArgumentNullException("payProcessInfo", "'payProcessInfo'をnullにすることはできません。");
            }

            if (integratedApplication == null)
            {
                throw new System.ArgumentNullException("integratedApplication", "'integratedApplication'をnullにすることはできません。");
            }

            // These are the only assignments to the private fields, so both keep the values set
            // here for the proxy's lifetime.
            this.m_PayProcessInfo = payProcessInfo;
            this.m_IntegratedApplication = integratedApplication;
        }

    }
}
