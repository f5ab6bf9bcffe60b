using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// 帳票の印刷条件（利用者のプロファイルに保存された印刷条件のコピー）を扱います。
    /// </summary>
    public partial class PrintCondition
    {
        private readonly IClientProcess m_ClientProcess;

        /// <summary>
        /// クライアント処理を指定して初期化します。
        /// </summary>
        /// <param name="clientProcess">クライアントプロセスインターフェース。</param>
        public PrintCondition(IClientProcess clientProcess)
        {
            m_ClientProcess = clientProcess;
        }

        /// <summary>
        /// 利用者のプロファイルのセクションの印刷条件を、ほかのセクションにコピーします。
        /// </summary>
        /// <param name="sectionSrc">コピー元のセクション名。</param>
        /// <param name="sectionsDes">コピー先のセクション名のリスト。</param>
        public void CopyProfileSettings(string sectionSrc, List<string> sectionsDes)
        {
            using (var settings = ProfileSettings.CreateLocalUserProfile(m_ClientProcess))
            {
                var source = settings.Sections[sectionSrc];
                foreach (var sectionDes in sectionsDes)
                {
                    var destination = settings.Sections[sectionDes];
                    // Only names present in the source are copied; entries a destination has
                    // beyond them keep their values.
                    foreach (var name in source.EntryNames)
                    {
                        destination.Entries[name].Value = source.Entries[name].Value;
                    }
                }
                // Written once, after every destination is filled. An empty destination list still
                // saves the profile, unchanged.
                settings.Save();
            }
        }
    }
}
