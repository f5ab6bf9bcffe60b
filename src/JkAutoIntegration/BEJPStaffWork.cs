/*
 * Employment details of one staff member: entry, formal adoption and retirement dates, employment
 * classifications, telephone numbers and mail addresses, and organisation, place, post, grade,
 * duty and occupation ids. For the StaffWork master type BEJPStaff.CopyTo takes only EnterDate and
 * RetireDate from this object, so the other fields here are not carried across by that path.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEJPStaffWork : BusinessEntityBase
    {
        public IntDate EnterDate { get; set; }
        public IntDate FormalAdoptionDate { get; set; }
        public IntDate RetireDate { get; set; }
        public int RetireReasonId { get; set; }
        public int AdoptionTypeId { get; set; }
        public int ManageTypeId { get; set; }
        public int LaborUnionTypeId { get; set; }
        public short TransferProprietyType { get; set; }
        public int EntranceChannelId { get; set; }
        public short WorkingState { get; set; }
        public int ServiceLength { get; set; }
        public int ExceptionTerm { get; set; }
        public string ExtensionTelephoneNumber { get; set; }
        public string ExternalTelephoneNumber { get; set; }
        public string PortableTelephoneNumber { get; set; }
        public string MailAddress1 { get; set; }
        public string MailAddress2 { get; set; }
        public string MailAddress3 { get; set; }
        public int EmployeeTypeId { get; set; }
        public int OrgOldId { get; set; }
        public int OrgId { get; set; }
        public int ServicePlaceId { get; set; }
        public int PostId { get; set; }
        public short Executive { get; set; }
        public int FunctionQualificationId { get; set; }
        public int JobGradeId { get; set; }
        public decimal StepRate { get; set; }
        public int DutyId { get; set; }
        public int OccupationCategoryId { get; set; }

        /// <summary>
        /// Every numeric field, the short types and the decimal StepRate included, starts at -1 and
        /// every date at JkNoValue.Date to mean "no value", so a -1 in WorkingState or
        /// ServiceLength marks an unknown value rather than a real one; the telephone and mail
        /// strings are not assigned and start null.
        /// </summary>
        public BEJPStaffWork()
        {
            this.EnterDate = JkNoValue.Date;
            this.FormalAdoptionDate = JkNoValue.Date;
            this.RetireDate = JkNoValue.Date;
            this.RetireReasonId = -1;
            this.AdoptionTypeId = -1;
            this.ManageTypeId = -1;
            this.LaborUnionTypeId = -1;
            this.TransferProprietyType = -1;
            this.EntranceChannelId = -1;
            this.WorkingState = -1;
            this.ServiceLength = -1;
            this.ExceptionTerm = -1;
            this.EmployeeTypeId = -1;
            this.OrgOldId = -1;
            this.OrgId = -1;
            this.ServicePlaceId = -1;
            this.PostId = -1;
            this.Executive = -1;
            this.FunctionQualificationId = -1;
            this.JobGradeId = -1;
            this.StepRate = -1;
            this.DutyId = -1;
            this.OccupationCategoryId = -1;
        }
    }
}
