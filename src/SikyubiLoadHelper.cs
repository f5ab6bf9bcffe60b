/*
 * Loads BESikyubi records through their client proxy into DataHolder.SikyubiList, supplying the
 * steps DataLoadHelperBase drives. Unlike the list helpers, its DataHolder is the whole master
 * information object.
 */
using System;
using System.Collections.Generic;
using TORMETO.UITools;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using TORMETO.ApplicationIntegration;
using TORMETO.IntegrationClient;
using TORMETO.ClientTemplates;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools
{
    public class SikyubiLoadHelper
        : DataLoadHelperBase<BEMasterInformation, BESikyubiCondition, BusinessEntityResult<List<BESikyubi>>>
    {
        private CPSikyubi CPSikyubi { get; set; }

        public SikyubiLoadHelper(BEMasterInformation dataHolder, string callerId)
            : base(dataHolder, callerId)
        {
            CPSikyubi = CPSikyubiFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BESikyubiCondition beCondition)
        {
            // The condition is passed on as given, with no cloning or ByCache stamping.
            return CPSikyubi.BeginFind(CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BESikyubi>> EndFindCore(IAsyncResult asyncResult)
        {
            return CPSikyubi.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BESikyubi>> result)
        {
            // With no list yet, the holder takes the result's own list object. Once a list exists,
            // it is cleared and refilled in place, so references to it stay valid.
            if (DataHolder.SikyubiList == null)
            {
                DataHolder.SikyubiList = result.Target;
            }
            else
            {
                DataHolder.SikyubiList.Clear();
                DataHolder.SikyubiList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BESikyubi>> FindCore(BESikyubiCondition beCondition)
        {
            return CPSikyubi.Find(CallerId, beCondition);
        }
    }
}
