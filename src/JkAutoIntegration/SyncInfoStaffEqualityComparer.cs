/*
 * Staff-specific comparer that reads one id from the pay-side staff's Shain and the other from the
 * Jk-side staff.
 */
using TORMETO.Pay.BusinessEntity.Shain;
namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    internal class SyncInfoStaffEqualityComparer : SyncInfoEqualityComparer<BEShainInformation, BEJPStaff>
    {
        protected override int? GetJkEntityId(BESyncInfo<BEShainInformation, BEJPStaff> obj)
        {
            // The null-conditional gives null when the pay entity is missing, and the base
            // comparer treats that as an absent id.
            return obj.PayEntity?.Shain.Id;
        }

        protected override int? GetPayEntityId(BESyncInfo<BEShainInformation, BEJPStaff> obj)
        {
            return obj.JkEntity?.Id;
        }
    }
}
