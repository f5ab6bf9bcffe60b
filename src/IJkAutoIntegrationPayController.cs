/*
 * Sets out a controller that exposes a JkAutoIntegrationController and the master types to compare
 * when checking sync loading, and starts the integration.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;

namespace TORMETO.Pay.ClTools
{
    public interface IJkAutoIntegrationPayController
    {
        JkAutoIntegrationController JkAutoIntegrationController { get; }

        List<JPIntegrationMasterType> CompareMasterListToCheckSyncLoading { get; }

        /// <summary>
        /// Reports the outcome of starting integration as a BusinessResult rather than by throwing.
        /// </summary>
        BusinessResult StartupIntegraion();
    }
}
