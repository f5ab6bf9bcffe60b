// Stand-in for the social-insurance check entities of TORMETO.Pay.BusinessEntity.Shain (the staff's check history
// and the values a check reflects), named by PayShahoCheckResult and PayShahoCheckByShainCondition.
using System;

namespace TORMETO.Pay.BusinessEntity.Shain
{
    /// <summary>社員社保チェック履歴。</summary>
    [Serializable]
    public partial class BEShainShahoCheckRireki
    {
        /// <summary>社員社保チェック履歴のキー。</summary>
        [Serializable]
        public partial class Key
        {
        }
    }

    /// <summary>社員社保チェックの反映内容。</summary>
    [Serializable]
    public partial class BEShainShahoCheckReflect
    {
    }
}
