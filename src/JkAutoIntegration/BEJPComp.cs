/*
 * Carries one company's master record for the integration: identity (Id, Code), names and kana,
 * address and contact fields, president details, several Int16 settings, and the sync fields
 * DataVersion, UpdateTime and JPMasterSyncId. The class meets the integration entity interfaces
 * directly through its own Id and Code properties, and the constructor fixes BEVersion at 2.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEJPComp : BusinessEntityBase, IAutoIntegrationEntity, IMasterIntId, IEntityId, IMasterCode
    {
        /// <summary>
        /// The setter discards its value, so BEVersion stays at the 2 written by the constructor
        /// even if something assigns it.
        /// </summary>
        private Int16 m_BEVersion; public Int16 BEVersion { set { } get { return this.m_BEVersion; } }
        public Int32 Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Kana { get; set; }
        public string ZipCode { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address1Kana { get; set; }
        public string Address2Kana { get; set; }
        public string Tel { get; set; }
        public string Fax { get; set; }
        public string PresidentPostName { get; set; }
        public string PresidentLastName { get; set; }
        public string PresidentFirstName { get; set; }
        public string PresidentLastKana { get; set; }
        public string PresidentFirstKana { get; set; }
        public Int16 Koyomi { get; set; }
        public Int16 OrgCodeLength { get; set; }
        public Int16 StaffCodeLength { get; set; }
        public Int16 StaffCodeFillZero { get; set; }
        public Int16 AgingDayType { get; set; }
        public Int16 ContinueServiceItem { get; set; }
        public Int16 RegistInfoExceptReflection { get; set; }
        public string MyNumberDBName { get; set; }
        public string DataVersion { get; set; }
        public DateTime UpdateTime { get; set; }
        public string JPMasterSyncId { get; set; }

        public BEJPComp()
        {
            this.m_BEVersion = 2;
        }
    }
}
