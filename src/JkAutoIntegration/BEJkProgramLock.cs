/*
 * Describes a program lock held by a user on a computer for a data area, plus
 * BEConflictedPrograms, an XML wrapper listing such locks.
 */
using System;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEJkProgramLock : BusinessEntityBase
    {
        private Int16 m_BEVersion; public Int16 BEVersion { set { } get { return this.m_BEVersion; } }
        public Int32 Id { get; set; }
        public string ProgramId { get; set; }
        public string ProgramName { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string ComputerName { get; set; }
        public string DataArea { get; set; }
        public DateTime UpdateTime { get; set; }

        public BEJkProgramLock()
        {
            // BEVersion is fixed at 100; its setter ignores assignments.
            this.m_BEVersion = 100;
        }
    }

    /// <summary>
    /// The XmlType and XmlArray names set the element names XmlSerializer reads and writes;
    /// JkProgramLockList is not initialised and is null until assigned.
    /// </summary>
    [System.Xml.Serialization.XmlType("ConflictedPrograms")]
    public class BEConflictedPrograms
    {
        [System.Xml.Serialization.XmlArray("ArrayOfBEJkProgramLock")]
        public System.Collections.Generic.List<BEJkProgramLock> JkProgramLockList { get; set; }
    }
}
