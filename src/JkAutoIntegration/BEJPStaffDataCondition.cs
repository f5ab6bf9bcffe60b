/*
 * Says which staff item groups to fetch and whether to check that the data exists; the existence
 * check is on by default.
 */
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEJPStaffDataCondition : BusinessEntityBase
    {
        /// <summary>
        /// 対象の項目グループ
        /// </summary>
        public List<StaffTargetItemGroupType> TargetItemGroupList { get; }

        /// <summary>
        /// データの存在チェックを行うか
        /// </summary>
        public bool IsCheckExist { get; set; }

        public BEJPStaffDataCondition()
        {
            // The list is get-only, so it is assigned only here, and callers fill it with Add.
            TargetItemGroupList = new List<StaffTargetItemGroupType>();
            IsCheckExist = true;
        }
    }

}
