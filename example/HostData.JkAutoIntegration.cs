using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace PayHost
{
    /// <summary>The data file's sections for the Jk auto-integration controllers.</summary>
    public partial class HostData
    {
        /// <summary>The Pay database's system area (compared with Jk's).</summary>
        public BECommonSystem CommonSystem { get; set; } = new BECommonSystem();

        /// <summary>The installed Pay version (VersionSettings.xml of the Pay program).</summary>
        public VersionSettings PayVersion { get; set; }

        /// <summary>Pay's sync ids of the masters kept in sync with Jk.</summary>
        public List<BEJPMasterSync> JPMasterSync { get; set; } = new List<BEJPMasterSync>();

        /// <summary>The Pay masters that Jk's sync ids are paired with (MasterType, MasterId = the Jk id, PairMasterId).</summary>
        public List<BEJPMasterSync> JkMasterSyncPairs { get; set; } = new List<BEJPMasterSync>();

        /// <summary>Department security: the departments a caller may not see.</summary>
        public List<BEBumonSecurity> BumonSecurity { get; set; } = new List<BEBumonSecurity>();

        /// <summary>What the link setting screen changes in Pay's link setting before writing it to Jk (jk-setting).</summary>
        public Newtonsoft.Json.Linq.JObject JkSettingChange { get; set; }

        /// <summary>The Pay-side edits that jk-edit writes through to Jk.</summary>
        public JkEditData JkEdit { get; set; } = new JkEditData();
    }

    /// <summary>The edits of jk-edit: what a Pay master screen saves.</summary>
    public class JkEditData
    {
        /// <summary>A new position, then its new name and new code.</summary>
        public BEYakushoku NewPost { get; set; }
        /// <summary>
        /// PostNewName and PostNewCode go with NewPost and stay null when the file omits them.
        /// </summary>
        public string PostNewName { get; set; }
        public string PostNewCode { get; set; }
        /// <summary>A new pay system, then its new name and new code.</summary>
        public BEKyuyoTaikei NewPayItemName { get; set; }
        /// <summary>
        /// These go with NewPayItemName in the same way the post fields go with NewPost.
        /// </summary>
        public string PayItemNameNewName { get; set; }
        public string PayItemNameNewCode { get; set; }
        /// <summary>A new department (under Bumon ParentId), then its new name.</summary>
        public BEBumon NewOrg { get; set; }
        /// <summary>
        /// A department gets only a new name here. Unlike the other three masters, it has no
        /// new-code field.
        /// </summary>
        public string OrgNewName { get; set; }
        /// <summary>A new staff member, then its new name and new code.</summary>
        public TORMETO.Pay.BusinessEntity.Shain.BEShainInformation NewStaff { get; set; }
        /// <summary>
        /// StaffNewName and StaffNewCode go with NewStaff and stay null when omitted.
        /// </summary>
        public string StaffNewName { get; set; }
        public string StaffNewCode { get; set; }
    }
}
