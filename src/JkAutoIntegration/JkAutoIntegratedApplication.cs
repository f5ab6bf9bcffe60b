/*
 * Wraps an integrated application object and passes each Web API call straight through to it. It
 * adds a flag recording whether the wrapped object came from a validated application. The wrapper
 * owns the wrapped object: Dispose disposes it and drops the reference.
 */
using TORMETO.ApplicationIntegration;
using System;
using System.Runtime.CompilerServices;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 連携適用済みの統合型を自動連携用に扱いやすくした連携クラス
    /// </summary>
    public class JkAutoIntegratedApplication : IJkAutoIntegratedApplication, IDisposable
    {
        private IIntegratedApplication m_IntegratedApplication;

        /// <summary>
        /// Set once from the constructor argument; none of the delegating methods read it.
        /// </summary>
        public bool CreatedByValidatedApplication { get; }

        public JkAutoIntegratedApplication(IIntegratedApplication integratedApplication, bool isValidatedApplication)
        {
            m_IntegratedApplication = integratedApplication;
            CreatedByValidatedApplication = isValidatedApplication;
        }

        #region WebAPI規約メソッド

        /// <summary>
        /// Each delegating method calls the wrapped object without a null check, so these methods
        /// are usable only before Dispose.
        /// </summary>
        public IIntegratedResult Create(string uri, string entity)
        {
            return m_IntegratedApplication.Create(uri, entity);
        }

        public IIntegratedResult Modify(string uri, string entity)
        {
            return m_IntegratedApplication.Modify(uri, entity);
        }

        public IIntegratedResult Erase(string uri, string entity)
        {
            return m_IntegratedApplication.Erase(uri, entity);
        }

        public IIntegratedResult Find(string uri)
        {
            return m_IntegratedApplication.Find(uri);
        }

        public IIntegratedResult FindByCondition(string uri, string condition)
        {
            return m_IntegratedApplication.FindByCondition(uri, condition);
        }

        public IIntegratedResult InvokeVerb(string verb, string uri, string condition)
        {
            return m_IntegratedApplication.InvokeVerb(verb, uri, condition);
        }

        public string GetVersion(string type)
        {
            return m_IntegratedApplication.GetVersion(type);
        }

        #endregion

        public void Dispose()
        {
            // The null check makes repeated Dispose calls harmless, because a second call finds
            // the field already cleared.
            if (m_IntegratedApplication != null)
            {
                m_IntegratedApplication.Dispose();
                m_IntegratedApplication = null;
            }
            System.GC.SuppressFinalize(this);
        }
    }
}
