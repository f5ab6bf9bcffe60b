// Stand-in for the in-memory Jk application (stubs/ApplicationIntegration/JkApplication.cs): the host's data file can
// pair Jk's sync ids with Pay's masters (as an earlier sync of both sides left them).
using System.Linq;
using System.Xml.Linq;

namespace TORMETO.ApplicationIntegration
{
    public sealed partial class JkDataArea
    {
        /// <summary>Sets the Pay master that a Jk master's sync id is paired with (-1: out of the integration).</summary>
        public void PairMasterSync(int masterType, int masterId, int pairMasterId)
        {
            lock (this)
            {
                var sync = m_Sync.FirstOrDefault(s => JkXml.Int(s, "MasterType") == masterType && JkXml.Int(s, "MasterId") == masterId);
                if (sync != null)
                {
                    JkXml.Set(sync, "PairMasterId", pairMasterId);
                }
            }
        }
    }
}
