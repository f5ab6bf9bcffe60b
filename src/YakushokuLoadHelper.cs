/*
 * Loads BEYakushoku records through their client proxy into DataHolder.YakushokuList, supplying
 * the request, result and copy steps DataLoadHelperBase drives.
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
    public class YakushokuLoadHelper
        : DataLoadHelperBase<BEMasterInformation, BEYakushokuCondition, BusinessEntityResult<List<BEYakushoku>>>
    {
        private CPYakushoku CPYakushoku { get; set; }

        public YakushokuLoadHelper(BEMasterInformation dataHolder, string callerId)
            : base(dataHolder, callerId)
        {
            CPYakushoku = CPYakushokuFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEYakushokuCondition beCondition)
        {
            // The condition is sent as given, with no cloning or ByCache stamping.
            return CPYakushoku.BeginFind(CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEYakushoku>> EndFindCore(IAsyncResult asyncResult)
        {
            return CPYakushoku.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEYakushoku>> result)
        {
            // A null list is replaced by the result's own list object. An existing list is emptied
            // and refilled in place, so other holders of that list see the new entries.
            if (DataHolder.YakushokuList == null)
            {
                DataHolder.YakushokuList = result.Target;
            }
            else
            {
                DataHolder.YakushokuList.Clear();
                DataHolder.YakushokuList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BEYakushoku>> FindCore(BEYakushokuCondition beCondition)
        {
            // Used by Find; returns the result that CheckResult then inspects.
            return CPYakushoku.Find(CallerId, beCondition);
        }
    }
}
