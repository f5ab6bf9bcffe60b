/*
 * Reads the e-Gov API connection settings from an XML config file in the application base
 * directory and exposes them as read-only properties. Load is the only way to get an instance. It
 * starts from built-in defaults and returns them unchanged when the file is absent; otherwise it
 * overrides each setting with the value the file supplies. The private constructor runs a check on
 * the executing assembly before any setting is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    internal class EGovApiConfig
    {
        public enum SaveZipLocalMode
        {
            Enabled,
            Disabled,
        }

        public string ApiVersion => "1";

        /// <summary>
        /// Default endpoint, used when the file is missing or its Url value is empty.
        /// </summary>
        public Uri Url { get; private set; } = new Uri("https://api.e-gov.go.jp");

        public string BasicAuthenticationId { get; private set; }

        public string BasicAuthenticationPassword { get; private set; }

        private static string DefaultSoftwareId => "mizar-payroll";

        public string SoftwareId { get; private set; } = DefaultSoftwareId;

        public SaveZipLocalMode SaveZipLocal { get; private set; } = SaveZipLocalMode.Disabled;

        /// <summary>
        /// Test mode is inferred from the Basic authentication settings: a non-empty id or a
        /// non-empty password on its own is enough to make this true.
        /// </summary>
        public bool IsTestMode => !string.IsNullOrEmpty(BasicAuthenticationId) || !string.IsNullOrEmpty(BasicAuthenticationPassword);

        public List<string> OfficialDocumentFilePathList { get; private set; } = new List<string>();

        public List<string> CommentFilePathList { get; private set; } = new List<string>();

        private EGovApiConfig()
        {
            CheckFuscated();
        }

        private static void CheckFuscated()
        {
            Tool.ValidateFuscated(Assembly.GetExecutingAssembly(), true);
        }

        public static EGovApiConfig Load()
        {
            // The file name is fixed and is resolved against the application base directory, not
            // the current working directory.
            var configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TORMETO.Pay.EGovApi.config");
            var config = new EGovApiConfig();
            if (!File.Exists(configPath))
            {
                return config;
            }

            var reader = XmlConfigReader.FromFilePath(configPath);

            // Only a non-empty Url replaces the default. Text that Uri cannot parse is rethrown as
            // InvalidOperationException, with the parse error kept as its inner exception.
            try
            {
                var urlText = reader.GetString("Url", "");
                if (!string.IsNullOrEmpty(urlText))
                {
                    config.Url = new Uri(urlText);
                }
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("e-Gov用接続先URLが不正です。", e);
            }

            var saveZipLocalText = reader.GetString("SaveZipLocal", "");
            if (!string.IsNullOrEmpty(saveZipLocalText))
            {
                // Enum.Parse is case-sensitive here, so the text must be exactly Enabled or
                // Disabled. Any other value throws instead of falling back to Disabled.
                config.SaveZipLocal = (SaveZipLocalMode)Enum.Parse(typeof(SaveZipLocalMode), saveZipLocalText);
            }

            // The current default is passed as the fallback value for SoftwareId.
            config.SoftwareId = reader.GetString("SoftwareId", config.SoftwareId);

            config.BasicAuthenticationId = reader.GetString("BasicAuthenticationId", "");
            config.BasicAuthenticationPassword = reader.GetString("BasicAuthenticationPassword", "");

            // Paths are separated by semicolons and empty pieces are dropped, so "a;;b;" yields
            // two entries and an empty value yields an empty list.
            config.OfficialDocumentFilePathList = reader.GetString("OfficialDocumentFilePath", "").Split(
                new char[] { ';' },
                StringSplitOptions.RemoveEmptyEntries
            ).ToList();

            config.CommentFilePathList = reader.GetString("CommentFilePath", "").Split(
                new char[] { ';' },
                StringSplitOptions.RemoveEmptyEntries
            ).ToList();

            return config;
        }
    }
}
