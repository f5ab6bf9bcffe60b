// Stand-in for TORMETO.BaseFramework.ClientProcessInfo of the maker's framework: what the host program hands to a
// client tool about itself (program id, caller id, caption) and its call receiver (the host process, the logged-on
// Pay user and data area, the account to use toward an integrated application, the menu). The host fills it in.
// Other stand-in files add the members they use through partial declarations.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.ApplicationIntegration;

namespace TORMETO.BaseFramework
{
    /// <summary>クライアントプログラムの実行情報。</summary>
    public partial class ClientProcessInfo
    {
        public string ProgramId { get; set; }
        public string CallerId { get; set; }
        public string Caption { get; set; }
        /// <summary>起動元のプログラムID（別のクライアントから起動されたとき）。</summary>
        public string SourceProgramId { get; set; }
        /// <summary>別のクライアントから起動されたか。</summary>
        public bool IsLaunchedByClient { get; set; }
        public CallReceiver CallReceiver { get; set; } = new CallReceiver();
    }

    /// <summary>ホストプログラム側の受け口。</summary>
    public partial class CallReceiver
    {
        public int HostProcessId { get; set; }
        public string LogOnDataArea { get; set; }
        public string LogOnUserId { get; set; }
        /// <summary>連携先アプリケーションへ引き継ぐアカウント（ホストが設定します）。</summary>
        public IntegrationAccount IntegrationAccount { get; set; }
        public MenuConfig MenuConfig { get; set; } = new MenuConfig();

        /// <summary>ログオン中のユーザーで連携先へログオンするためのアカウントを返します。</summary>
        public IntegrationAccount GetIntegrationAccount()
        {
            return IntegrationAccount ?? new IntegrationAccount { UserId = LogOnUserId, IntegratedSecurity = true };
        }
    }

    /// <summary>メニュー構成。</summary>
    public partial class MenuConfig
    {
        public List<MenuNode> Nodes { get; set; } = new List<MenuNode>();

        public MenuNode FindMenuNode(Func<MenuNode, bool> predicate)
        {
            return Nodes.FirstOrDefault(predicate);
        }
    }

    /// <summary>メニューの1項目。</summary>
    public partial class MenuNode
    {
        public string ProgramId { get; set; }
        public string Caption { get; set; }
    }
}
