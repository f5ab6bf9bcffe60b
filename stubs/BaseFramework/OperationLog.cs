// Stand-in for the operation log of the maker's framework: the entities (BEOperationLog and its details) and the
// proxy TORMETO.BaseFramework.ClientProxy.CPOperationLog that sends them to the server. The server side is the
// in-memory Pay server (PayServer): each entry is stored as an OperationLogEntry row with the caller and the time.
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClientProxy;

namespace TORMETO.BaseFramework
{
    /// <summary>操作ログの種類。</summary>
    public enum OperationLogType
    {
        /// <summary>印刷。</summary>
        OutputPrint,
        /// <summary>ファイル出力。</summary>
        OutputFile,
        /// <summary>文書に埋め込み。</summary>
        OutputEmbedDocument,
        /// <summary>メール送信。</summary>
        OutputSendMail,
        /// <summary>汎用データ作成。</summary>
        OutputHanyo,
        /// <summary>処理の開始。</summary>
        Start,
        /// <summary>処理の終了。</summary>
        End,
    }

    /// <summary>操作ログ。</summary>
    [Serializable]
    public partial class BEOperationLog : BusinessEntityBase
    {
        public OperationLogType Type { get; set; }
        public string Summary { get; set; }
        public List<BEOperationLogDetail> Details { get; set; } = new List<BEOperationLogDetail>();
    }

    /// <summary>操作ログの詳細（項目と値）。</summary>
    [Serializable]
    public partial class BEOperationLogDetail : BusinessEntityBase
    {
        public string ItemName { get; set; }
        public string NewValue { get; set; }
    }
}

namespace TORMETO.BaseFramework.ClientProxy
{
    public static partial class CPOperationLogFactory
    {
        public static CPOperationLog Create()
        {
            return new CPOperationLog();
        }
    }

    /// <summary>操作ログのプロキシ。</summary>
    public partial class CPOperationLog
    {
        /// <summary>操作ログを1件登録します。</summary>
        public void Entry(string callerId, BEOperationLog log)
        {
            PayServer.Table<OperationLogEntry>().Create(new OperationLogEntry { CallerId = callerId, Log = log });
        }

        /// <summary>操作ログを一括登録します。</summary>
        public void BatchEntry(string callerId, List<BEOperationLog> logs)
        {
            logs.ForEach(log => Entry(callerId, log));
        }
    }
}

namespace TORMETO.Pay.ClientProxy
{
    /// <summary>The Pay server's row of one operation log entry: who sent it, when, and the log.</summary>
    [Serializable]
    public partial class OperationLogEntry
    {
        public int Id { get; set; }
        public string CallerId { get; set; }
        public DateTime UpdateTime { get; set; }
        public BEOperationLog Log { get; set; }
    }
}
