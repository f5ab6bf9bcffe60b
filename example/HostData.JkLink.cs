using System.Collections.Generic;
using System.Runtime.Serialization;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.Pay.ClTools.JkAutoIntegration;

namespace PayHost
{
    /// <summary>The data file's sections for the link with the HR application Jk.</summary>
    public partial class HostData
    {
        /// <summary>The installed Jk application (none: Jk is not installed).</summary>
        public JkData Jk { get; set; }

        /// <summary>The Pay program that starts the link.</summary>
        public JkClientData JkClient { get; set; } = new JkClientData();

        /// <summary>Pay's Jk link setting (the Jk data area to use).</summary>
        public BEJinjiRendo JinjiRendo { get; set; } = new BEJinjiRendo();

        /// <summary>Puts the Jk sections into the stand-ins when the file is loaded.</summary>
        [OnDeserialized]
        internal void LoadJk(StreamingContext context)
        {
            // These values are static and are set on every load, even when AppId is empty, so the
            // last file loaded wins.
            ApplicationInfo.AppId = JkClient.AppId;
            ApplicationInfo.IntegrationAppId = JkClient.IntegrationAppId;
            ApplicationConfigReader.ClientAppId = JkClient.AppId;
            // The common profile is created from AppId, so the block count is written only when
            // there is an id. It is 200 unless the file sets it.
            if (!string.IsNullOrEmpty(JkClient.AppId))
            {
                ProfileSettings.CreateCommonProfile(JkClient.AppId).Sections["PayCommon"].Entries["JkIntegrationBlockCount"].Value = JkClient.BlockCount.ToString();
            }
            // The reset comes before any registering so that a Jk from an earlier loaded file does
            // not remain. When Jk is null, the registry is left empty.
            IntegrationRegistry.Reset();
            LoadMn();
            // With no Jk section, Jk counts as not installed.
            if (Jk == null)
            {
                return;
            }
            var app = new JkApplication { AppId = Jk.AppId };
            app.Versions["PublicVersion"] = Jk.PublicVersion;
            app.Versions["PublicRevision"] = Jk.PublicRevision;
            app.SystemValues["SystemAreaIdentity.Internal"] = Jk.SystemAreaIdentity;
            app.Trial = Jk.Trial;
            // Jk.Users defaults to an empty list. A file that sets it to null throws here.
            app.Users.AddRange(Jk.Users);
            // Data areas are added in file order. A null master is not loaded at all, so its
            // resource is absent rather than empty.
            foreach (var data in Jk.DataAreas)
            {
                var area = app.AddDataArea(data.Name);
                Put(area, "JPComp", data.Comp);
                Put(area, "PayIntegrationSetting", data.PayIntegrationSetting);
                Put(area, "OrgHistory", data.OrgHistory);
                Put(area, "MasterKind", data.MasterKind);
                Put(area, "MasterData", data.MasterData);
                Put(area, "PayItemName", data.PayItemName);
                Put(area, "JPOrg", data.JPOrg);
                Put(area, "JPStaff", data.JPStaff);
                Put(area, "JPStaffImage", data.JPStaffImage);
                // ProgramLocks defaults to an empty list. A null value from the file throws here.
                data.ProgramLocks.ForEach(l => area.AddProgramLock(l.ProgramId, l.ProgramName, l.UserId, l.UserName, l.ComputerName));
            }
            IntegrationRegistry.Register(app);
        }

        /// <summary>
        /// Skips null so an omitted master is never serialized and loaded as XML.
        /// </summary>
        private static void Put<T>(JkDataArea area, string resource, T entity) where T : class
        {
            if (entity != null)
            {
                area.Load(resource, IntegrationHelper.SerializeToXml(entity));
            }
        }
    }

    /// <summary>The Jk application as installed on the machine.</summary>
    public class JkData
    {
        public string AppId { get; set; }
        public string PublicVersion { get; set; }
        public string PublicRevision { get; set; }
        public string SystemAreaIdentity { get; set; }
        /// <summary>Installed as a trial (not registered): sessionless calls are refused.</summary>
        public bool Trial { get; set; }
        public List<IntegrationUser> Users { get; set; } = new List<IntegrationUser>();
        public List<JkDataAreaData> DataAreas { get; set; } = new List<JkDataAreaData>();
    }

    /// <summary>One Jk data area and its masters.</summary>
    public class JkDataAreaData
    {
        public string Name { get; set; }
        public BEJPComp Comp { get; set; }
        public BEPayIntegrationSetting PayIntegrationSetting { get; set; }
        public List<BEOrgHistory> OrgHistory { get; set; }
        public List<BEMasterKind> MasterKind { get; set; }
        public List<BEMasterData> MasterData { get; set; }
        public List<BEPayItemName> PayItemName { get; set; }
        public List<BEJPOrg> JPOrg { get; set; }
        public List<BEJPStaff> JPStaff { get; set; }
        /// <summary>The staff's images (StaffId, BuiltinType 1 = face, Image in base64).</summary>
        public List<BEJPStaffImage> JPStaffImage { get; set; }
        /// <summary>Programs that other Jk clients are running.</summary>
        public List<BEJkProgramLock> ProgramLocks { get; set; } = new List<BEJkProgramLock>();
    }

    /// <summary>The Pay program that links with Jk.</summary>
    public class JkClientData
    {
        /// <summary>Pay's application id ("Pay20": Pay alone, which checks the Jk version).</summary>
        public string AppId { get; set; }
        /// <summary>The application id of Jk.</summary>
        public string IntegrationAppId { get; set; }
        public string ProgramId { get; set; }
        public string Caption { get; set; }
        public string CallerId { get; set; }
        public string LogOnUserId { get; set; }
        public string LogOnDataArea { get; set; }
        public int HostProcessId { get; set; }
        /// <summary>[PayCommon] JkIntegrationBlockCount of the common profile.</summary>
        public int BlockCount { get; set; } = 200;
        /// <summary>The masters whose programs the link locks.</summary>
        public List<JPIntegrationMasterType> LockMasters { get; set; } = new List<JPIntegrationMasterType>();

        /// <summary>The ClientProcessInfo the Pay program hands to the client tools.</summary>
        public ClientProcessInfo ToClientProcessInfo()
        {
            // Builds a new object on each call. BlockCount and LockMasters are not carried over.
            var info = new ClientProcessInfo { ProgramId = ProgramId, Caption = Caption, CallerId = CallerId };
            info.CallReceiver.LogOnUserId = LogOnUserId;
            info.CallReceiver.LogOnDataArea = LogOnDataArea;
            info.CallReceiver.HostProcessId = HostProcessId;
            return info;
        }
    }
}
