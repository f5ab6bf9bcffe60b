using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClTools.JkAutoIntegration;

namespace PayHost
{
    public partial class HostData
    {
        /// <summary>社員の関連付け（staffconn）。</summary>
        public StaffConnectionData StaffConnection { get; set; } = new StaffConnectionData();
    }

    /// <summary>
    /// Pay staff that have no partner in Jk (added to the data file's Shain), the Jk staff they may be connected to, the
    /// log-on Pay user, and what the person at the screen does for each staff code in the individual dialog:
    /// "connect" (to the existing Jk staff), "new" (create a Jk staff), "delete" (erase the Pay staff),
    /// "code" (enter the new codes of NewCodes in turn; the dialog refuses the bad ones and stays open).
    /// </summary>
    public class StaffConnectionData
    {
        /// <summary>
        /// Pay staff with no Jk partner; they are added to the data file's Shain.
        /// </summary>
        public List<BEShainInformation> Shain { get; set; } = new List<BEShainInformation>();
        public List<BEJPStaff> JkStaff { get; set; } = new List<BEJPStaff>();
        public BEPayAreaUser PayAreaUser { get; set; } = new BEPayAreaUser();
        /// <summary>
        /// Keyed by staff code. The value is "connect", "new", "delete" or "code". NewCodes is used
        /// only by "code", one entry per attempt, taken in order.
        /// </summary>
        public Dictionary<string, string> Choices { get; set; } = new Dictionary<string, string>();
        public List<string> NewCodes { get; set; } = new List<string>();
    }
}
