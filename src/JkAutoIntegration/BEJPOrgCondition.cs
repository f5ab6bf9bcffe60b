/*
 * Holds search criteria for organisation records: an Id or a list of ids, an OldId, a use date and
 * an update-time range.
 */
using TORMETO.BaseFramework;
using System;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEJPOrgCondition : BusinessEntityBase
    {
        public Int32 Id { get; set; }

        public List<int> IdList { get; set; }

        public Int32 OldId { get; set; }

        /// <summary> 指定しない場合は JkNoValue.Date を設定して下さい </summary> 
        public IntDate UseDate { get; set; }
        /// <summary> 指定しない場合は JkNoValue.DateTimeFrom を設定して下さい </summary> 
        public DateTime UpdateTimeFrom { get; set; }
        /// <summary> 指定しない場合は JkNoValue.DateTimeTo を設定して下さい </summary> 
        public DateTime UpdateTimeTo { get; set; }

        /// <summary>
        /// The -1 ids and the JkNoValue values stand for "not specified", as the property comments
        /// require; IdList is not assigned and starts null.
        /// </summary>
        public BEJPOrgCondition()
        {
            this.Id = -1;
            this.OldId = -1;
            this.UseDate = JkNoValue.Date;
            this.UpdateTimeFrom = JkNoValue.DateTimeFrom;
            this.UpdateTimeTo = JkNoValue.DateTimeTo;
        }
    }
}
