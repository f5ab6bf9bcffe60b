using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClTools;

namespace PayHost
{
    /// <summary>Jobs of the link with the My Number application Mn.</summary>
    public static class MyNumberJobs
    {
        /// <summary>mynumber: LogOnSystem and the product-service licence query; "not licensed" stops the job as the code does.</summary>
        public static int MyNumber(HostContext host, string[] args)
        {
            var output = host.Output;
            var client = host.Data.MnClient;
            var manager = new MyNumberIntegrationManager(client.ToClientProcessInfo());

            // AppName and Edition are printed only after a successful LogOnSystem.
            var logOn = manager.LogOnSystem();
            // A null Target prints an empty list of data areas.
            output.WriteLine("LogOnSystem: {0}; data areas: {1}", Outcome(logOn), string.Join(", ", (logOn.Target ?? new List<BECommonDataArea>()).Select(a => a.Name)));
            // A failed log-on returns 2 without LogOffSystem.
            if (logOn.Status != BusinessStatus.Success)
            {
                return 2;
            }
            output.WriteLine("  {0} ({1})", manager.AppName, manager.Edition);

            var license = manager.GetProductServiceLicense();
            // There are three outcomes: the error from Outcome, "licensed" or "not licensed".
            output.WriteLine("GetProductServiceLicense: {0}", license.Status != BusinessStatus.Success ? Outcome(license) : license.BusinessValue ? "licensed" : "not licensed");
            // With no licence the notice is printed, but LogOffSystem still runs and the job
            // returns 0.
            if (!(license.Status == BusinessStatus.Success && license.BusinessValue))
            {
                output.WriteLine("  {0}", MnIntegrationDef.ExclamationMessage.NeedServiceLicense);
            }
            output.WriteLine("LogOffSystem: {0}", Outcome(manager.LogOffSystem()));
            return 0;
        }

        private static string Outcome(BusinessResult result)
        {
            if (result.Status == BusinessStatus.Success)
            {
                return "ok";
            }
            // For example, message "X" with code "E1" gives "X (E1)". With no code only "X" is
            // shown.
            return string.IsNullOrEmpty(result.ErrorCode) ? result.ErrorMessage : result.ErrorMessage + " (" + result.ErrorCode + ")";
        }
    }
}
