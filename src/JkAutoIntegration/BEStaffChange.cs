/*
 * One line of a staff member's assignment history: announcement type and date, reason, employment
 * type, organisation by OldId, place, post, grade, duty and appointment letter data for that
 * change. BEJPStaff keeps these in ChangeList, which the StaffBelong master type copies as a
 * whole.
 */
using TORMETO.BaseFramework;
using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEStaffChange : BusinessEntityBase
    {
        /// <summary>
        /// 主務・兼務の定数
        /// </summary>
        public enum MainTypeConstant
        {
            /// <summary>
            /// 主務
            /// </summary>
            Shumu = 1,
        }

        public Int16 LineDistinctionNumber { get; set; }
        public Int32 AnnounceTypeId { get; set; }
        public IntDate AnnounceDate { get; set; }
        public Int32 ChangeReasonId { get; set; }
        public Int32 EmployeeTypeId { get; set; }
        public Int32 OrgOldId { get; set; }
        public Int16 OrgChiefType { get; set; }
        public Int16 MainType { get; set; }
        public IntDate AdditionalPostEndDate { get; set; }
        public Int32 ServicePlaceId { get; set; }
        public Int32 PostId { get; set; }
        public Int16 Executive { get; set; }
        public Int32 JobGradeId { get; set; }
        public decimal StepRate { get; set; }
        public Int32 FunctionQualificationId { get; set; }
        public Int32 DutyId { get; set; }
        public Int32 OccupationCategoryId { get; set; }
        public Int16 AppointLetterState { get; set; }
        public decimal AppointLetterNumber { get; set; }
        public string Note { get; set; }
        public Int16 LineOperationType { get; set; }

        /// <summary>
        /// Ids, StepRate and AppointLetterNumber start at -1 and dates at JkNoValue.Date to mean
        /// "no value", but MainType and AppointLetterState start at 1; Note is not assigned and
        /// starts null.
        /// </summary>
        public BEStaffChange()
        {
            this.LineDistinctionNumber = -1;
            this.AnnounceTypeId = -1;
            this.AnnounceDate = JkNoValue.Date;
            this.ChangeReasonId = -1;
            this.EmployeeTypeId = -1;
            this.OrgOldId = -1;
            this.OrgChiefType = -1;
            // 1 equals MainTypeConstant.Shumu, the only constant defined, so a new line counts as
            // that kind until it is changed.
            this.MainType = (Int16)1;
            this.AdditionalPostEndDate = JkNoValue.Date;
            this.ServicePlaceId = -1;
            this.PostId = -1;
            this.Executive = -1;
            this.JobGradeId = -1;
            this.StepRate = -1;
            this.FunctionQualificationId = -1;
            this.DutyId = -1;
            this.OccupationCategoryId = -1;
            this.AppointLetterState = (Int16)1;
            this.AppointLetterNumber = -1M;
            this.LineOperationType = -1;
        }
    }
}
