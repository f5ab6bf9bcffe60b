/*
 * Holds the connection settings for the Myna portal API and reads them from
 * TORMETO.Pay.EGovApi.config in the application base directory. Load starts from built-in defaults
 * and overrides only the values present as child elements of the root's Myna element. A missing
 * file or a missing Myna element therefore gives the defaults unchanged. Instances come only from
 * Load, because the constructor is private.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    using TORMETO.BaseFramework;
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Xml.Linq;

    /// <summary>
    /// 設定情報クラスです。
    /// </summary>
    internal class MynaApiConfig
    {
        #region プロパティ

        /// <summary>
        /// バージョンを取得します。
        /// </summary>
        public string ApiVersion
        {
            get { return "v1"; }
        }

        /// <summary>
        /// デフォルトのソフトウェアIDです。
        /// </summary>
        private static string DefaultSoftwareId
        {
            get { return "YOUR_SOFTWARE_ID"; }
        }

        /// <summary>
        /// デフォルトのパスワードです。
        /// </summary>
        private static string DefaultPassword
        {
            get { return "YOUR_PASSWORD"; }
        }

        /// <summary>
        /// テストモードか否か。
        /// </summary>
        public bool IsTestMode
        {
            get
            {
                // True as soon as either SoftwareId or Password differs from its built-in default,
                // for instance when the config file sets only Password.
                return this.SoftwareId != DefaultSoftwareId || this.Password != DefaultPassword;
            }
        }

        /// <summary>
        /// ソフトウェアIDを取得します。
        /// </summary>
        public string SoftwareId { get; private set; } = DefaultSoftwareId;

        /// <summary>
        /// パスワードを取得します。
        /// </summary>
        public string Password { get; private set; } = DefaultPassword;

        /// <summary>
        /// マイナポータル連携APIのURLを取得します。
        /// 末尾に"/"を付けません。
        /// </summary>
        public Uri Url { get; private set; } = new Uri("https://app.e-oss.myna.go.jp");

        /// <summary>
        /// 取得したZipファイルをディスクに保存する
        /// </summary>
        public EGovApiConfig.SaveZipLocalMode SaveZipLocal { get; private set; } = EGovApiConfig.SaveZipLocalMode.Disabled;

        #endregion

        #region ★Client側から呼ばれないもの
        private MynaApiConfig()
        {
            // Runs CheckFuscated on every construction, so each Load call repeats that check
            // before any setting is read.
            CheckFuscated();
        }

        private static void CheckFuscated()
        {
            Tool.ValidateFuscated(System.Reflection.Assembly.GetExecutingAssembly(), true);
        }

        /// <summary>
        /// 読み込み
        /// </summary>
        /// <returns>設定情報</returns>
        public static MynaApiConfig Load()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TORMETO.Pay.EGovApi.config");
            var config = new MynaApiConfig();
            if (!File.Exists(path))
            {
                return config;
            }

            // Only the direct Myna child of the root element is read; other sections of the file
            // are ignored.
            var mynaElement = XDocument.Load(path).Root.Element("Myna");
            if (mynaElement == null)
            {
                return config;
            }

            var element = mynaElement.Elements();
            // Each child element's name becomes a key and its text the value. Two children with
            // the same name make ToDictionary throw ArgumentException.
            var elementDictionary = element.ToDictionary(element2 => element2.Name.ToString(), element2 => element2.Value);
            var configReader = new XmlConfigReader(elementDictionary);

            try
            {
                var url = configReader.GetString("Url", "");
                // An empty or absent Url keeps the default. A malformed one is rethrown as
                // InvalidOperationException with the original exception as inner exception.
                if (!string.IsNullOrEmpty(url))
                {
                    config.Url = new Uri(url);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("マイナポータル用接続先URLが不正です。", ex);
            }

            var saveZipLocal = configReader.GetString("SaveZipLocal", "");
            if (!string.IsNullOrEmpty(saveZipLocal))
            {
                // Enum.Parse matches member names case-sensitively and also accepts numeric text.
                // An unknown name throws ArgumentException, which is not wrapped.
                config.SaveZipLocal = (EGovApiConfig.SaveZipLocalMode)Enum.Parse(typeof(EGovApiConfig.SaveZipLocalMode), saveZipLocal);
            }

            // Read after Url and SaveZipLocal, so a bad Url or SaveZipLocal throws before these
            // two are set.
            config.SoftwareId = configReader.GetString("SoftwareId", config.SoftwareId);
            config.Password = configReader.GetString("Password", config.Password);

            return config;
        }
        #endregion
    }
}
