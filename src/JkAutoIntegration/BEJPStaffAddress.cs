/*
 * One line of a staff member's address records, with a line number, move date, householder and
 * relation, postal address with kana, and phone, fax and mail contacts.
 */
using TORMETO.BaseFramework;
using System;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEJPStaffAddress : BusinessEntityBase
    {
        public Int16 LineDistinctionNumber { get; set; }
        public IntDate MoveDate { get; set; }
        public Int32 HouseTypeId { get; set; }
        public string HouseholderName { get; set; }
        public Int32 RelationId { get; set; }
        public string ZipCode { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address1Kana { get; set; }
        public string Address2Kana { get; set; }
        public string Tel1 { get; set; }
        public string Tel2 { get; set; }
        public string Fax { get; set; }
        public string Mail1 { get; set; }
        public string Mail2 { get; set; }
        public string Mail3 { get; set; }
        public Int16 LineOperationType { get; set; }

        /// <summary>
        /// Ids and LineOperationType start at -1 and MoveDate at JkNoValue.Date to mean "no value";
        /// the address, phone, fax and first mail strings start empty, while HouseholderName, Mail2
        /// and Mail3 are not assigned and start null.
        /// </summary>
        public BEJPStaffAddress()
        {
            this.LineDistinctionNumber = -1;
            this.MoveDate = JkNoValue.Date;
            this.HouseTypeId = -1;
            this.RelationId = -1;
            this.LineOperationType = -1;

            this.ZipCode = string.Empty;
            this.Address1 = string.Empty;
            this.Address1Kana = string.Empty;
            this.Address2 = string.Empty;
            this.Address2Kana = string.Empty;
            this.Tel1 = string.Empty;
            this.Tel2 = string.Empty;
            this.Fax = string.Empty;
            this.Mail1 = string.Empty;
        }
    }
}
