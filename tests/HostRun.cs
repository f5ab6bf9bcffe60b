using System.IO;

namespace PayTests
{
    /// <summary>Runs a verb of the example host the way the Pay program starts a job, and returns what it printed.</summary>
    internal static class HostRun
    {
        public static string SampleData => Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "data", "sample.json");

        /// <summary>
        /// Leaves the exit code to the caller, for tests that expect a verb to fail, such as exit
        /// code 2.
        /// </summary>
        public static string Verb(out int exitCode, params string[] args)
        {
            var output = new StringWriter();
            exitCode = PayHost.Program.Run(args, output);
            return output.ToString();
        }

        public static string Verb(params string[] args)
        {
            var text = Verb(out int exitCode, args);
            // The printed text is the assertion message, so a failing verb shows everything it
            // printed.
            Xunit.Assert.True(exitCode == 0, text);
            return text;
        }
    }
}
