using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClTools;

namespace PayHost
{
    public partial class HostData
    {
        /// <summary>利用者に与えられた権限名（プログラムID ごと）。</summary>
        public Dictionary<string, List<string>> Permissions { get; set; } = new Dictionary<string, List<string>>();

        /// <summary>帳票出力の操作ログを書く出力。</summary>
        public OperationLogData OperationLog { get; set; } = new OperationLogData();

        /// <summary>支給日マスタのコピー。</summary>
        public SikyubiCopyData SikyubiCopy { get; set; } = new SikyubiCopyData();
    }

    /// <summary>The outputs of a report screen whose operation logs are written.</summary>
    public class OperationLogData
    {
        /// <summary>
        /// "P520" is the caller id used when the data file gives none.
        /// </summary>
        public string CallerId { get; set; } = "P520";
        /// <summary>帳票出力（CreateOutputLog）。</summary>
        public List<LogCondition> Outputs { get; set; } = new List<LogCondition>();
        /// <summary>汎用データ作成（CreateHanyoLog）。</summary>
        public List<LogCondition> Hanyo { get; set; } = new List<LogCondition>();
        /// <summary>マスターリスト（CreateListLog）。</summary>
        public List<ListLogData> Lists { get; set; } = new List<ListLogData>();
    }

    /// <summary>
    /// One master-list output: how it was output, which master, and where to.
    /// </summary>
    public class ListLogData
    {
        public OutputMethodType OutputMethodType { get; set; }
        public string MasterName { get; set; }
        public string OutputDestination { get; set; }
    }

    /// <summary>A copy of one payment-date master onto others, while another user holds some of them.</summary>
    public class SikyubiCopyData
    {
        /// <summary>
        /// "P110" is the caller id used when the data file gives none.
        /// </summary>
        public string CallerId { get; set; } = "P110";
        public int SourceId { get; set; }
        /// <summary>
        /// DestIds are the copy destinations; LockedIds are those the other user, LockedBy, is
        /// using.
        /// </summary>
        public List<int> DestIds { get; set; } = new List<int>();
        /// <summary>コピー先を使用中の他のユーザー（プログラム）。</summary>
        public string LockedBy { get; set; }
        public List<int> LockedIds { get; set; } = new List<int>();
    }
}
