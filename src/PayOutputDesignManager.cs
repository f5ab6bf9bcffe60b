/*
 * Loads output design catalog entries from a remote service and answers lookups against that
 * in-memory list. The entries cover the client's program ID plus any extra program IDs, each
 * optionally suffixed with "_" and the nendo value. An Initialize overload must run first to fill
 * the catalog list; the display-name and reader queries only filter that list. A reader lookup
 * needs exactly one matching entry, then fetches that entry's layout text by catalog name and
 * caches it per name, so repeat requests skip the service call. Layout objects are built from a
 * reader over that text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.OutputTools;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    public class PayOutputDesignManager
    {
        /// <summary>
        /// Empty means no suffix is used. The int Initialize overload sets it before delegating, so
        /// the suffix applies to the catalog load as well as to every later lookup.
        /// </summary>
        private string m_Nendo = string.Empty;
        private ClientProcessInfo m_ClientInfo;
        /// <summary>
        /// Extra program IDs loaded alongside the client's own; null means only the client's ID is
        /// loaded.
        /// </summary>
        private string[] m_ProgramIds;
        private readonly List<BECommonOutputDesignCatalog> m_OutputDesignCatalogs = new List<BECommonOutputDesignCatalog>();
        /// <summary>
        /// Layout text keyed by catalog Name, filled by GetOutputDesignReaderCore and never
        /// cleared.
        /// </summary>
        private readonly Dictionary<string, string> m_OutputDesignLayouts = new Dictionary<string, string>();
        private Object m_OutputDesignLayoutLock = new object();

        // サンプルデータが年度付のプログラムIｄを使用するので年度を指定できるように変更
        public bool Initialize(ClientProcessInfo clientProcessInfo)
        {
            // Stored before loading because GetOutputDesignCatalogCore reads its ProgramId and
            // CallerId.
            m_ClientInfo = clientProcessInfo;

            if (!GetOutputDesignCatalogCore())
            {
                return false;
            }

            return true;
        }

        public bool Initialize(ClientProcessInfo clientProcessInfo, params string[] programIds)
        {
            // Stored before delegating so the catalog load includes these IDs; they stay set for
            // any later Initialize call on the same instance.
            m_ProgramIds = programIds;
            return Initialize(clientProcessInfo);
        }

        public bool Initialize(ClientProcessInfo clientProcessInfo, int nendo)
        {
            // With nendo 5, a program ID "P" is loaded and matched as "P_5".
            m_Nendo = nendo.ToString();
            return Initialize(clientProcessInfo);
        }

        /// <summary>
        /// データ登録したすべての名称を取得する。
        /// </summary>
        /// <returns>データ登録したすべての名称。</returns>
        public virtual List<string> GetCatalogDisplayNames(OutputDesignType outputDesignType, OutputFormFlags outputFormFlags, OutputInfoFlags outputInfoFlags)
        {
            return GetCatalogDisplayNames(m_ClientInfo.ProgramId, outputDesignType, outputFormFlags, outputInfoFlags);
        }

        /// <summary>
        /// データ登録したプログラムＩＤ、デザイン種類した名称を取得する。
        /// </summary>
        /// <returns>データ登録したプログラムＩＤ、デザイン種類した名称。</returns>
        public virtual List<string> GetCatalogDisplayNames(string programId, OutputDesignType outputDesignType, OutputFormFlags outputFormFlags, OutputInfoFlags outputInfoFlags)
        {
            // Each criterion is optional: a null program ID turns its filter off, and so does a
            // negative enum value, so (OutputDesignType)(-1) matches every design type.
            bool useProgramId = (programId != null);
            bool useOutputDesignType = (0 <= (int)outputDesignType);
            bool useOutputFormFlags = (0 <= (int)outputFormFlags);
            bool useOutputInfoFlags = (0 <= (int)outputInfoFlags);

            return m_OutputDesignCatalogs
                .Where(b =>
                {
                    bool bo = true;

                    // With a nendo set, catalog IDs carry the suffix, so programId "P" is compared
                    // against "P_5".
                    if (useProgramId && (b.ProgramId != (string.IsNullOrEmpty(m_Nendo) ? programId : (programId + "_" + m_Nendo))))
                    {
                        bo = false;
                    }

                    if (useOutputDesignType && (b.DesignType != outputDesignType))
                    {
                        bo = false;
                    }

                    // Flag1 and Flag2 are compared as whole integers, so a combined flag value
                    // must match exactly, not merely share a bit.
                    if (useOutputFormFlags && (b.Flag1 != (int)outputFormFlags))
                    {
                        bo = false;
                    }

                    if (useOutputInfoFlags && (b.Flag2 != (int)outputInfoFlags))
                    {
                        bo = false;
                    }

                    return bo;
                })
                .Select(b => b.DisplayName)
                .ToList();
        }

        public virtual OutputDesignLayout GetOutputDesignLayout(OutputDesignType outputDesignType, string displayName, OutputFormFlags outputFormFlags, OutputInfoFlags outputInfoFlags)
        {
            // Uses the program ID from the client info passed to Initialize.
            return GetOutputDesignLayout(m_ClientInfo.ProgramId, outputDesignType, displayName, outputFormFlags, outputInfoFlags);
        }

        public virtual OutputDesignLayout GetOutputDesignLayout(string programId, OutputDesignType outputDesignType, string displayName, OutputFormFlags outputFormFlags, OutputInfoFlags outputInfoFlags)
        {
            // Wraps the reader for the single matching catalog; GetOutputDesignReader throws when
            // zero or several catalogs match.
            return new OutputDesignLayout(GetOutputDesignReader(programId, outputDesignType, displayName, outputFormFlags, outputInfoFlags));
        }

        /// <summary>
        /// デザインレイアウトテキストを取得する。
        /// </summary>
        /// <param name="displayName">印刷デザイン名称</param>
        /// <returns>ワイヤーレイアウトテキスト</returns>
        public virtual StringReader GetOutputDesignReader(OutputDesignType outputDesignType, string displayName, OutputFormFlags outputFormFlags, OutputInfoFlags outputInfoFlags)
        {
            return GetOutputDesignReader(m_ClientInfo.ProgramId, outputDesignType, displayName, outputFormFlags, outputInfoFlags);
        }

        public virtual StringReader GetOutputDesignReader(string programId, OutputDesignType outputDesignType, string displayName, OutputFormFlags outputFormFlags, OutputInfoFlags outputInfoFlags)
        {
            // Strips a trailing "_" plus nendo, so "P_5" is treated as "P" and the suffix is added
            // back once in the comparison below.
            if (programId != null && !string.IsNullOrEmpty(m_Nendo) && programId.EndsWith("_" + m_Nendo))
                programId = programId.Substring(0, programId.Length - ("_" + m_Nendo).Length);

            bool useProgramId = (programId != null);
            bool useOutputDesignType = (0 <= (int)outputDesignType);
            // Display name is also a filter here, unlike in the display-name query; null disables
            // it.
            bool useDisplayName = (displayName != null);
            bool useOutputFormFlags = (0 <= (int)outputFormFlags);
            bool useOutputInfoFlags = (0 <= (int)outputInfoFlags);

            List<BECommonOutputDesignCatalog> designCatalogs = m_OutputDesignCatalogs.FindAll(be =>
            {
                bool bo = true;

                if (useProgramId)
                {
                    if (be.ProgramId != (string.IsNullOrEmpty(m_Nendo) ? programId : (programId + "_" + m_Nendo)))
                        bo = false;
                }

                if (useOutputDesignType && (be.DesignType != outputDesignType))
                {
                    bo = false;
                }

                if (useDisplayName && (be.DisplayName != displayName))
                {
                    bo = false;
                }

                if (useOutputFormFlags && (be.Flag1 != (int)outputFormFlags))
                {
                    bo = false;
                }

                if (useOutputInfoFlags && (be.Flag2 != (int)outputInfoFlags))
                {
                    bo = false;
                }

                return bo;
            });

            // The filters must narrow the list to exactly one catalog. Loose criteria that match
            // several entries raise an exception rather than picking one.
            if (designCatalogs.Count == 0)
            {
                throw new TormetoArgumentException("指定された条件のデザインカタログが見つかりませんでした。条件が間違っている可能性があります。");
            }
            else if (1 < designCatalogs.Count)
            {
                throw new TormetoArgumentException("指定された条件のデザインカタログが複数見つかりました。条件が間違っている可能性があります。");
            }

            // The catalog Name, not its DisplayName, keys both the layout fetch and the cache.
            return GetOutputDesignReaderCore(designCatalogs[0].Name);
        }

        //----------------------------------------------------------------------------
        #region Private Methods
        //----------------------------------------------------------------------------

        private bool GetOutputDesignCatalogCore()
        {
            List<string> programIds = new List<string>();
            // The client's own ID goes first; extra IDs follow with the same suffix rule, and
            // duplicates are skipped.
            programIds.Add(string.IsNullOrEmpty(m_Nendo) ? m_ClientInfo.ProgramId : (m_ClientInfo.ProgramId + "_" + m_Nendo));

            if (m_ProgramIds != null)
            {
                foreach (string programId in m_ProgramIds)
                {
                    string programIdAppendNendo = string.IsNullOrEmpty(m_Nendo) ? programId : (programId + "_" + m_Nendo);
                    if (!programIds.Contains(programIdAppendNendo))
                        programIds.Add(programIdAppendNendo);
                }
            }

            List<BusinessEntityResult<List<BECommonOutputDesignCatalog>>> results = new List<BusinessEntityResult<List<BECommonOutputDesignCatalog>>>();
            // Makes one Find call per program ID. The first error shows an error box and returns
            // false, and any earlier catalog list is left intact because it is only cleared after
            // every call succeeds.
            foreach (string programId in programIds)
            {
                BusinessEntityResult<List<BECommonOutputDesignCatalog>> result = CPCommonOutputDesignFactory.Create().Find(m_ClientInfo.CallerId, new BECommonOutputDesignCondition { ProgramId = programId });
                if (result.Status == BusinessStatus.Error)
                {
                    TormetoBusinessErrorBox.Show(null, result);
                    return false;
                }
                results.Add(result);
            }

            // Clearing replaces the list from an earlier Initialize, so repeated initialization
            // does not duplicate entries.
            m_OutputDesignCatalogs.Clear();
            m_OutputDesignCatalogs.AddRange(results.SelectMany(result => result.Target));
            return true;
        }

        /// <summary>
        /// Returns a new reader on each call because a StringReader is consumed as it is read. On a
        /// service error it shows the error box and returns null, which GetOutputDesignLayout
        /// passes straight on.
        /// </summary>
        protected virtual StringReader GetOutputDesignReaderCore(string name)
        {
            if (m_OutputDesignLayouts.ContainsKey(name))
            {
                return new StringReader(m_OutputDesignLayouts[name]);
            }

            BusinessEntityResult<BECommonOutputDesign> result = CPCommonOutputDesignFactory.Create().GetDesign(m_ClientInfo.CallerId, name);
            if (result.Status == BusinessStatus.Error)
            {
                TormetoBusinessErrorBox.Show(null, result);
                return null;
            }

            lock (m_OutputDesignLayoutLock)
            {
                // Rechecked inside the lock so two callers fetching the same name cannot both Add
                // it and throw on a duplicate key.
                if (!m_OutputDesignLayouts.ContainsKey(name))
                    m_OutputDesignLayouts.Add(name, result.Target.DesignLayout);
            }

            return new StringReader(result.Target.DesignLayout);
        }
        #endregion
    }
}
