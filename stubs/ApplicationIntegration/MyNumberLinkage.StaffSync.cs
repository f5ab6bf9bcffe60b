// Stand-in for the My Number link entities of TORMETO.ClientTemplates.MyNumberLinkage that travel between Pay, Jk and
// the My Number application: which staff are to be linked (asked of Jk), and the outcome of the link (told to Jk).
using System;
using System.Collections.Generic;

namespace TORMETO.ClientTemplates.MyNumberLinkage
{
    /// <summary>連携対象の社員の取得条件（社員IDの指定がなければ全員）。</summary>
    [Serializable]
    public partial class BEApiStaffSyncInfoCondition
    {
        public List<int> StaffIdList { get; set; } = new List<int>();
    }

    /// <summary>マイナンバーと連携する社員の一覧。</summary>
    [Serializable]
    public partial class BEApiStaffSyncInfo
    {
        public List<BEApiStaffSyncItem> StaffList { get; set; } = new List<BEApiStaffSyncItem>();
    }

    /// <summary>マイナンバーと連携する社員 1 人分。</summary>
    [Serializable]
    public partial class BEApiStaffSyncItem
    {
        public int StaffId { get; set; }
        public string StaffCode { get; set; }
        public string StaffName { get; set; }
        /// <summary>前回の連携が成功したか。</summary>
        public bool Synced { get; set; }
        /// <summary>前回の連携のメッセージ。</summary>
        public string SyncMessage { get; set; }
    }

    /// <summary>社員の連携結果。</summary>
    [Serializable]
    public partial class BIApiStaffSyncResult
    {
        public List<BIApiStaffSyncResultItem> ResultList { get; set; } = new List<BIApiStaffSyncResultItem>();
    }

    /// <summary>社員 1 人分の連携結果。</summary>
    [Serializable]
    public partial class BIApiStaffSyncResultItem
    {
        public int StaffId { get; set; }
        public bool Succeeded { get; set; }
        public string Message { get; set; }
    }
}
