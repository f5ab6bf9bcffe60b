/*
 * Fetches BEHokyu records through a CPHokyu proxy, synchronously or as a Begin/End pair, and
 * places them in the HokyuList of a BEMasterInformation. Several helpers in this namespace write
 * different lists of that same holder type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// DataHolder is the BEMasterInformation passed to the constructor, and CallerId goes with
    /// every proxy call.
    /// </summary>
    public class HokyuLoadHelper : DataLoadHelperBase<BEMasterInformation, BEHokyuCondition, BusinessEntityResult<List<BEHokyu>>>
    {
        private CPHokyu CPHokyu { get; set; }

        public HokyuLoadHelper(BEMasterInformation dataHolder, string callerId) : base(dataHolder, callerId)
        {
            CPHokyu = CPHokyuFactory.Create();
        }

        protected override IAsyncResult BeginFindCore(BEHokyuCondition beCondition)
        {
            return CPHokyu.BeginFind(this.CallerId, beCondition, null, null);
        }

        protected override BusinessEntityResult<List<BEHokyu>> EndFindCore(IAsyncResult asyncResult)
        {
            // Accepts only an IAsyncResult returned by BeginFindCore on this proxy, per the
            // Begin/End pattern.
            return CPHokyu.EndFind(asyncResult);
        }

        protected override void SetDataForResultCore(BusinessEntityResult<List<BEHokyu>> result)
        {
            // The first load adopts the result list; later loads clear and refill the existing
            // one.
            if (DataHolder.HokyuList == null)
            {
                DataHolder.HokyuList = result.Target;
            }
            else
            {
                DataHolder.HokyuList.Clear();
                DataHolder.HokyuList.AddRange(result.Target);
            }
        }

        protected override BusinessEntityResult<List<BEHokyu>> FindCore(BEHokyuCondition beCondition)
        {
            return CPHokyu.Find(this.CallerId, beCondition);
        }
    }
}
