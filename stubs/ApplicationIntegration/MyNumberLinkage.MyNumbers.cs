// Stand-in for the entities of TORMETO.ClientTemplates.MyNumberLinkage that Pay exchanges with the My Number
// application ("Mn"): the staff it holds my numbers for (found, or locked), the find condition, a lock and the
// lock result.
using System;
using System.Collections.Generic;

namespace TORMETO.ClientTemplates.MyNumberLinkage
{
    /// <summary>マイナンバー管理ツールの社員（個人番号の値は含みません）。</summary>
    [Serializable]
    public partial class BEApiStaffMyNumber
    {
        /// <summary>管理番号。</summary>
        public string ManagementNo { get; set; }
        public string Code { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
    }

    /// <summary>マイナンバー管理ツールの社員の取得条件（社員コードの指定がなければ全員）。</summary>
    [Serializable]
    public partial class BEApiStaffMyNumberCondition
    {
        public List<string> CodeList { get; set; } = new List<string>();
    }

    /// <summary>マイナンバー管理ツールのロック。</summary>
    [Serializable]
    public partial class BEApiLock
    {
        public int Id { get; set; }
        /// <summary>ロックした社員の管理番号。</summary>
        public string ManagementNo { get; set; }
    }

    /// <summary>社員のマイナンバーのロック結果。</summary>
    [Serializable]
    public partial class BIApiLockStaffMyNumberResult
    {
        public BEApiLock Lock { get; set; }
        /// <summary>ロックした社員（最新の内容）。</summary>
        public BEApiStaffMyNumber StaffMyNumber { get; set; }
    }
}
