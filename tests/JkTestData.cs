using System;
using System.IO;
using Newtonsoft.Json.Linq;
using PayHost;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using Xunit;

namespace PayTests
{
    /// <summary>The tests of the Jk link share the static stand-ins (the registered Jk): they never run beside other tests.</summary>
    [CollectionDefinition("Jk stand-in", DisableParallelization = true)]
    public class JkStandInCollection
    {
    }

    /// <summary>Data files for the Jk link tests: the sample data with changes, and a host started on them.</summary>
    internal static class JkTestData
    {
        /// <summary>Writes the sample data, changed by <paramref name="change"/>, to a file of its own and returns its path.</summary>
        public static string Write(string name, Action<JObject> change)
        {
            // Every call starts again from the unchanged sample data, so changes made for one test
            // never carry into another.
            var data = JObject.Parse(File.ReadAllText(HostRun.SampleData));
            change(data);
            // Each name gets its own file in the temp folder, so tests with different changes
            // never overwrite one another; the same name is rewritten on each call.
            var path = Path.Combine(Path.GetTempPath(), "payhost-jk-" + name + ".json");
            File.WriteAllText(path, data.ToString());
            return path;
        }

        /// <summary>Loads a data file into the stand-ins (as the host does) and returns its data.</summary>
        public static HostData Load(string path)
        {
            return HostData.Load(path);
        }

        /// <summary>A host of the data's Pay program, logged on to Jk as the built-in user, in the data's Jk data area.</summary>
        public static JkAutoIntegrationHost StartHost(HostData data, string caption = null)
        {
            var client = data.JkClient.ToClientProcessInfo();
            // A null caption keeps the caption from the data.
            client.Caption = caption ?? client.Caption;
            var host = new JkAutoIntegrationHost(client);
            // Each step is asserted on its own, so a host that is not installed, cannot log on or
            // cannot switch to the data area fails here rather than in the test using it.
            Assert.True(host.ValidateIntegratedApplication().JkInstalled);
            Assert.Equal(BusinessStatus.Success, host.LogOnSystemBuiltinUser().Status);
            Assert.Equal(BusinessStatus.Success, host.SelectDataArea(data.JinjiRendo.DatabaseName).Status);
            return host;
        }
    }
}
