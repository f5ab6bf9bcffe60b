using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Shain;

namespace PayHost
{
    public partial class HostData
    {
        /// <summary>連動データの同期（datasync）。</summary>
        public DataSyncData DataSync { get; set; } = new DataSyncData();
    }

    /// <summary>
    /// What the person at the sync dialog picks: for a tab (Comp, Post, PayItemName, Org, Staff, StaffReserve), the
    /// operation text to choose on the rows whose Pay or Jk side starts with the given text ("row text=operation text").
    /// </summary>
    public class DataSyncData
    {
        /// <summary>
        /// Keyed by tab name. Each entry is "row text=operation text", and the row text is matched
        /// against the start of the row's Pay or Jk side.
        /// </summary>
        public Dictionary<string, List<string>> Choices { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>Pay's staff reserves (changes announced for a day to come).</summary>
        public List<BEShainReserve> ShainReserve { get; set; } = new List<BEShainReserve>();
    }
}
