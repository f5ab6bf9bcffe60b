/*
 * Base equality comparer that treats two sync pairs as equal when both their pay-side ids and
 * their Jk-side ids match; subclasses choose how each id is read.
 */
using TORMETO.BaseFramework;
using System.Collections.Generic;


namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    internal abstract class SyncInfoEqualityComparer<Pay, Jk> : IEqualityComparer<BESyncInfo<Pay, Jk>>
        where Pay : class, IMasterIntId
        where Jk : class, IMasterIntId
    {
        protected abstract int? GetPayEntityId(BESyncInfo<Pay, Jk> obj);
        protected abstract int? GetJkEntityId(BESyncInfo<Pay, Jk> obj);
        public bool Equals(BESyncInfo<Pay, Jk> x, BESyncInfo<Pay, Jk> y)
        {
            // Ids are nullable, so two pairs that both lack an id on the same side compare equal
            // on that side, since null == null is true.
            return GetPayEntityId(x) == GetPayEntityId(y) && GetJkEntityId(x) == GetJkEntityId(y);
        }

        public int GetHashCode(BESyncInfo<Pay, Jk> obj)
        {
            // A null id hashes to 0, so a pair with only one id hashes to that id's hash; equal
            // pairs always get equal hashes.
            return GetPayEntityId(obj).GetHashCode() ^ GetJkEntityId(obj).GetHashCode();
        }
    }
}
