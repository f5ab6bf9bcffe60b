/*
 * Personal details of one staff member: names and kana, maiden and office names, birth and
 * marriage data, nationality, hometown ids, householder flag and MyNumberManageNo.
 */
using TORMETO.BaseFramework;
using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEJPStaffPersonal : BusinessEntityBase
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string LastKana { get; set; }
        public string FirstKana { get; set; }
        public IntDate BirthDate { get; set; }
        public Int32 Age { get; set; }
        public Int16 Gender { get; set; }
        public Int16 BloodType { get; set; }
        public Int32 MarriageClassId { get; set; }
        public IntDate MarriageDate { get; set; }
        public string MaidenName { get; set; }
        public string MaidenKana { get; set; }
        public string OfficeLastName { get; set; }
        public string OfficeFirstName { get; set; }
        public string OfficeLastKana { get; set; }
        public string OfficeFirstKana { get; set; }
        public Int32 NationalityClassId { get; set; }
        public Int16 Householder { get; set; }
        public Int32 Hometown1Id { get; set; }
        public Int32 Hometown2Id { get; set; }
        public Int32 Hometown3Id { get; set; }
        public Int32 Birthday { get; set; }
        public string MyNumberManageNo { get; set; }

        /// <summary>
        /// Ids and dates use -1 and JkNoValue.Date for "no value", but Gender starts at 1 and
        /// Birthday at 0, so those two begin with a concrete value rather than the -1 marker; the
        /// string fields are not assigned and start null.
        /// </summary>
        public BEJPStaffPersonal()
        {
            this.BirthDate = JkNoValue.Date;
            this.Age = -1;
            this.Gender = (Int16)1;
            this.BloodType = -1;
            this.MarriageClassId = -1;
            this.MarriageDate = JkNoValue.Date;
            this.NationalityClassId = -1;
            this.Householder = -1;
            this.Hometown1Id = -1;
            this.Hometown2Id = -1;
            this.Hometown3Id = -1;
            this.Birthday = 0;
        }
    }
}
