using System.Collections.Generic;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;

namespace PayHost
{
    /// <summary>The data file's sections for the link with the My Number application Mn.</summary>
    public partial class HostData
    {
        /// <summary>The installed Mn application (none: Mn is not installed).</summary>
        public MnData Mn { get; set; }

        /// <summary>The Pay program that links with Mn.</summary>
        public MnClientData MnClient { get; set; } = new MnClientData();

        /// <summary>Puts the Mn section into the stand-ins when the file is loaded (called by LoadJk, after the registry is reset).</summary>
        private void LoadMn()
        {
            // Without an Mn section nothing is registered, so the registry holds no Mn
            // application; that is how the file says Mn is not installed.
            if (Mn == null)
            {
                return;
            }
            // Only the identity fields go in the initializer; the versions and the certification
            // type go into the keyed tables below.
            var app = new MnApplication { AppId = Mn.AppId, AppName = Mn.AppName, Edition = Mn.Edition };
            // The keys "PublicVersion" and "PublicRevision" are the names the values are stored
            // under; a different key stores them under another name.
            app.Versions["PublicVersion"] = Mn.PublicVersion;
            app.Versions["PublicRevision"] = Mn.PublicRevision;
            app.SystemValues["AppCertify"] = Mn.AppCertify;
            // app is built fresh on every call, so AddRange never appends onto lists from an
            // earlier load.
            app.AppIdentities.AddRange(Mn.AppIdentities);
            app.Users.AddRange(Mn.Users);
            foreach (var data in Mn.DataAreas)
            {
                // Each area is created by name first, and its settings are then set on the area
                // returned.
                var area = app.AddDataArea(data.Name);
                area.ProtectionMethod = data.ProtectionMethod;
                area.Password = data.Password;
                area.AreaUsers.AddRange(data.AreaUsers);
                area.Staff.AddRange(data.Staff);
                // Locks are added one AddLock call at a time, keyed by management number and user
                // name, rather than copied as a list.
                data.Locks.ForEach(l => area.AddLock(l.ManagementNo, l.UserName));
            }
            // Register comes last, so the application is complete, with all its areas and locks,
            // when it is registered.
            IntegrationRegistry.Register(app);
        }
    }

    /// <summary>The Mn application as installed on the machine.</summary>
    public class MnData
    {
        public string AppId { get; set; }
        public string AppName { get; set; }
        public string Edition { get; set; }
        public string PublicVersion { get; set; }
        public string PublicRevision { get; set; }
        /// <summary>The certification type of Mn's system area (ApplicationCertifyType).</summary>
        public string AppCertify { get; set; }
        /// <summary>The identities of the applications allowed to read and write my numbers.</summary>
        public List<string> AppIdentities { get; set; } = new List<string>();
        public List<IntegrationUser> Users { get; set; } = new List<IntegrationUser>();
        public List<MnDataAreaData> DataAreas { get; set; } = new List<MnDataAreaData>();
    }

    /// <summary>One Mn data area.</summary>
    public class MnDataAreaData
    {
        public string Name { get; set; }
        public int ProtectionMethod { get; set; }
        public string Password { get; set; }
        public List<MnAreaUser> AreaUsers { get; set; } = new List<MnAreaUser>();
        public List<MnStaff> Staff { get; set; } = new List<MnStaff>();
        /// <summary>Staff that other Mn users are editing.</summary>
        public List<MnLockData> Locks { get; set; } = new List<MnLockData>();
    }

    /// <summary>A lock another user holds on a staff.</summary>
    public class MnLockData
    {
        public string ManagementNo { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>The Pay program that links with Mn.</summary>
    public class MnClientData
    {
        public string AppId { get; set; }
        public string AppAlias { get; set; }
        public string ProgramId { get; set; }
        public string Caption { get; set; }
        public string LogOnUserId { get; set; }
        public int HostProcessId { get; set; }
        public ApplicationCertifyType CertifyType { get; set; }
        public bool EmergencySetup { get; set; }
        /// <summary>The Mn data area of the company.</summary>
        public string DataArea { get; set; }
        /// <summary>The password the user enters to read my numbers.</summary>
        public string Password { get; set; }
        /// <summary>The my numbers the user enters per staff code, to be written to Mn.</summary>
        public Dictionary<string, string> MyNumbers { get; set; } = new Dictionary<string, string>();

        /// <summary>The ClientProcessInfo the Pay program hands to the client tools.</summary>
        public ClientProcessInfo ToClientProcessInfo()
        {
            // The log-on user, the host process id and the certification type go to CallReceiver,
            // not to the info itself.
            var info = new ClientProcessInfo { AppId = AppId, AppAlias = AppAlias, ProgramId = ProgramId, Caption = Caption, EmergencySetup = EmergencySetup };
            info.CallReceiver.LogOnUserId = LogOnUserId;
            info.CallReceiver.HostProcessId = HostProcessId;
            info.CallReceiver.CertifyType = CertifyType;
            return info;
        }
    }
}
