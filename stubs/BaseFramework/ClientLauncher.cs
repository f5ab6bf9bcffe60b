// Stand-in for the program launcher of the maker's framework TORMETO.BaseFramework: ClientProcessInfo.LaunchClient
// starts another client program of the host with a kick parameter, the started program talks back to the program that
// kicked it through NotifyUpdate, and UpdateMultipleClients tells running programs that their caller has taken the
// data in. The host knows the programs it can start (here: P340, the social-insurance check screen of the Pay
// program, a plain stand-in in stubs/ClCommon/ShahoTaishoCheckProgram.cs). Also TormetoMessageBox.ShowLaunchResult of TORMETO.UITools.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TORMETO.BaseFramework
{
    /// <summary>クライアントプログラムの起動結果。</summary>
    public enum ClientLaunchResult
    {
        Success,
        /// <summary>既に起動しています。</summary>
        Failure_Launched,
        /// <summary>起動できるプログラムがありません。</summary>
        Failure_NotFound,
    }

    /// <summary>起動したクライアントプログラムからの通知。</summary>
    public partial class ClientNotifyEventArgs : EventArgs
    {
        public ClientNotifyEventArgs(string sourceProgramId, object notificationState)
        {
            SourceProgramId = sourceProgramId;
            NotificationState = notificationState;
        }

        /// <summary>通知したプログラムのID。</summary>
        public string SourceProgramId { get; }

        /// <summary>通知の内容。</summary>
        public object NotificationState { get; }
    }

    /// <summary>ホストが起動したクライアントプログラム（実行中のもの）。</summary>
    internal abstract class LaunchedClient
    {
        private static readonly List<LaunchedClient> s_Running = new List<LaunchedClient>();

        /// <summary>ホストが起動できるプログラム。</summary>
        private static readonly Dictionary<string, Func<ClientProcessInfo, object, LaunchedClient>> s_Programs =
            new Dictionary<string, Func<ClientProcessInfo, object, LaunchedClient>>
            {
                ["P340"] = (caller, kick) => new TORMETO.Pay.ClCommon.ShahoTaishoCheckProgram(caller, kick),
            };

        protected LaunchedClient(string programId, ClientProcessInfo caller)
        {
            ProgramId = programId;
            Caller = caller;
        }

        public string ProgramId { get; }

        /// <summary>起動したプログラム（通知先）。</summary>
        protected ClientProcessInfo Caller { get; }

        /// <summary>プログラムの処理（起動から、起動元への通知まで）。</summary>
        protected abstract void Run();

        /// <summary>起動元がデータを受け取ったときの処理。</summary>
        protected abstract void OnUpdated(object state);

        /// <summary>起動元に通知します。</summary>
        protected void Notify(object state)
        {
            Caller.RaiseNotifyUpdate(new ClientNotifyEventArgs(ProgramId, state));
        }

        /// <summary>プログラムを終了します。</summary>
        protected void Exit()
        {
            lock (s_Running)
            {
                s_Running.Remove(this);
            }
        }

        internal static ClientLaunchResult Launch(ClientProcessInfo caller, string programId, object kickParameter, bool allowMultiLaunch)
        {
            LaunchedClient client;
            lock (s_Running)
            {
                if (!allowMultiLaunch && s_Running.Any(running => running.ProgramId == programId))
                {
                    return ClientLaunchResult.Failure_Launched;
                }
                if (!s_Programs.TryGetValue(programId ?? string.Empty, out var create))
                {
                    return ClientLaunchResult.Failure_NotFound;
                }
                client = create(caller, kickParameter);
                s_Running.Add(client);
            }
            client.Run();
            return ClientLaunchResult.Success;
        }

        internal static void Update(string[] programIds, object state)
        {
            List<LaunchedClient> targets;
            lock (s_Running)
            {
                targets = s_Running.Where(running => programIds.Contains(running.ProgramId)).ToList();
            }
            targets.ForEach(target => target.OnUpdated(state));
        }
    }

    public partial class ClientProcessInfo
    {
        /// <summary>このプログラムが起動したプログラムから通知があったときに発生します。</summary>
        public event EventHandler<ClientNotifyEventArgs> NotifyUpdate;

        /// <summary>
        /// クライアントプログラムを起動します。
        /// </summary>
        /// <param name="programId">起動するプログラムID</param>
        /// <param name="kickParameter">起動するプログラムに渡すパラメーター</param>
        /// <param name="allowMultiLaunch">既に起動していても、もう一つ起動するかどうか</param>
        public ClientLaunchResult LaunchClient(string programId, object kickParameter, bool allowMultiLaunch)
        {
            return LaunchedClient.Launch(this, programId, kickParameter, allowMultiLaunch);
        }

        /// <summary>実行中のプログラムに、データを更新したことを伝えます。</summary>
        /// <param name="programIds">伝える先のプログラムID</param>
        /// <param name="state">伝える内容</param>
        public void UpdateMultipleClients(string[] programIds, object state)
        {
            LaunchedClient.Update(programIds, state);
        }

        internal void RaiseNotifyUpdate(ClientNotifyEventArgs e)
        {
            NotifyUpdate?.Invoke(this, e);
        }
    }
}

namespace TORMETO.UITools
{
    using TORMETO.BaseFramework;

    public partial class TormetoMessageBox
    {
        /// <summary>クライアントプログラムを起動できなかった理由を表示します。</summary>
        public static DialogResult ShowLaunchResult(IWin32Window owner, ClientLaunchResult launchResult, string caption)
        {
            return MessageBoxRecord.Show(owner, "プログラムを起動できませんでした。(" + launchResult + ")", caption, ShownMessageKind.Exclamation);
        }
    }
}
