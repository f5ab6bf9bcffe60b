/*
 * Supplies the block sizes for Jk Web API paging and for data retrieval during batch integration.
 * Both come from one JkIntegrationBlockCount entry in the PayCommon section of the common profile
 * for the client's application ID, read on first access. A value of zero or less falls back to a
 * size chosen from available physical memory.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 人給次世代連携の共通設定
    /// </summary>
    public static class JkIntegrationSettings
    {
        /// <summary>
        /// Null until the first load; after it, both fields hold the same value, so the profile is
        /// read at most once per process.
        /// </summary>
        private static int? s_ApiPagingBlockCount;
        private static int? s_BatchExecutingBlockCount;

        /// <summary>
        /// 人給WebAPIのページングの単位数
        /// </summary>
        public static int ApiPagingBlockCount
        {
            get
            {
                if (!s_ApiPagingBlockCount.HasValue)
                    LoadJkIntegrationBlockCount();

                // A loaded value of 0 or less is kept, so the profile is not read again, but each
                // call then recomputes the memory-based size.
                if (s_ApiPagingBlockCount.HasValue && s_ApiPagingBlockCount > 0)
                {
                    return s_ApiPagingBlockCount.Value;
                }

                return CalcJkIntegrationBlockCount();
            }

            private set => s_ApiPagingBlockCount = value;
        }

        /// <summary>
        /// 一括統合ときのデータ取得の単位数
        /// </summary>
        public static int BatchExecutingBlockCount
        {
            get
            {
                if (!s_BatchExecutingBlockCount.HasValue)
                    LoadJkIntegrationBlockCount();

                if (s_BatchExecutingBlockCount.HasValue && s_BatchExecutingBlockCount > 0)
                {
                    return s_BatchExecutingBlockCount.Value;
                }

                return CalcJkIntegrationBlockCount();

            }

            private set => s_BatchExecutingBlockCount = value;
        }

        private static string GetAppId()
        {
            using (var reader = ApplicationConfigReader.FromClient())
            {
                return reader.AppId;
            }
        }

        private static void LoadJkIntegrationBlockCount()
        {
            var appId = GetAppId();

            // Without an application ID both counts become 0, which the getters treat as unset and
            // answer with the memory-based size.
            if (string.IsNullOrEmpty(appId))
            {
                ApiPagingBlockCount = 0;
                BatchExecutingBlockCount = 0;
                return;
            }

            using (var setting = ProfileSettings.CreateCommonProfile(appId))
            {
                var blockCount = setting.Sections["PayCommon"].Entries["JkIntegrationBlockCount"].GetInt(0);
                ApiPagingBlockCount = blockCount;
                BatchExecutingBlockCount = blockCount;
            }
        }

        private static int CalcJkIntegrationBlockCount()
        {
            // The threshold is 2 GiB (2,147,483,648 bytes): 1.5 GiB available gives 200, and 3 GiB
            // available gives 500. A new reading is taken on every call, so the result can change
            // between calls.
            if (new Microsoft.VisualBasic.Devices.ComputerInfo().AvailablePhysicalMemory < 1024UL * 1024U * 1024U * 2UL)
            {
                return 200;
            }
            else
            {
                return 500;
            }
        }

        /// <summary>
        /// A plain setting with no loading logic; it returns whatever value was last assigned.
        /// </summary>
        public static DatabaseCollationType JkCollation { get; set; }
    }
}
