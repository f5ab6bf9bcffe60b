using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools;
using TORMETO.UITools;

namespace PayHost
{
    /// <summary>Jobs of the master loading through load helpers and load functions, and of the screen controller bases.</summary>
    public static partial class MasterLoadJobs
    {
        private const string AppId = "Pay";

        /// <summary>
        /// load-helpers [data]: load helpers fill a master holder and a staff list through RunDataLoad (begin all, end all,
        /// check each), then a helper of a master the Pay server doesn't hold: its error result shows the error box.
        /// </summary>
        public static int LoadHelpers(HostContext host, string[] args)
        {
            // The server must be filled before any helper runs.
            FillServer(host.Data);
            const string callerId = "P100";
            // One holder is shared by all the master helpers, each filling its own list. Staff and
            // item patterns go into separate lists.
            var holder = new BEMasterInformation();
            var shainList = new List<BEShainInformation>();
            var koumokuPtnList = new List<BEKoumokuPtn>();
            var helpers = new List<IDataLoadHelper>
            {
                new KaishaLoadHelper(holder, callerId),
                new BumonLoadHelper(holder, callerId),
                new YakushokuLoadHelper(holder, callerId),
                new KyuyoTaikeiLoadHelper(holder, callerId),
                new ShakaiHokenLoadHelper(holder, callerId),
                new KoyoHokenLoadHelper(holder, callerId),
                new SikyubiLoadHelper(holder, callerId),
                new ShuyakuLoadHelper(holder, callerId),
                new ShainInfoLoadHelper(shainList, callerId),
                new KoumokuPtnLoadHelper(koumokuPtnList, callerId),
                new BankAccountInfoLoadHelper(holder, callerId),
            };
            using (PrintMessages(host))
            {
                // False when any helper fails, and then nothing is printed. The null argument is
                // passed through as given.
                if (!helpers.RunDataLoad(null))
                {
                    host.Output.WriteLine("load failed");
                    return 2;
                }
                // Reached only after every helper succeeded, so the holder's lists are filled.
                host.Output.WriteLine("Kaisha: {0} ({1})", holder.Kaisha.Name, holder.Kaisha.Nendo);
                PrintList(host, "Bumon", holder.BumonList.Select(b => b.Name));
                PrintList(host, "Yakushoku", holder.YakushokuList.Select(y => y.Name));
                PrintList(host, "KyuyoTaikei", holder.KyuyoTaikeiList.Select(t => t.TaikeiKihon.Code));
                // A missing ShakaiHokenJoho or KoyoHokenJoho prints as an empty item in the list.
                PrintList(host, "ShakaiHoken", holder.ShakaiHokenList.Select(s => s.ShakaiHokenJoho?.JigyoshoMei));
                PrintList(host, "KoyoHoken", holder.KoyoHokenList.Select(k => k.KoyoHokenJoho?.Anteisho));
                PrintList(host, "Sikyubi", holder.SikyubiList.Select(s => s.Name));
                PrintList(host, "Shuyaku", holder.ShuyakuList.Select(s => s.Name));
                PrintList(host, "Shain", shainList.Select(s => s.Shain.Name));
                PrintList(host, "KoumokuPtn", koumokuPtnList.Select(p => p.Name));
                PrintList(host, "BankAccountInformation", holder.BankAccountInformationList.Select(a =>
                    string.Format("{0} {1} {2}", a.BankInformation.Bank?.Name, a.BankInformation.BankBranch?.Name, a.BankAccount.AccountNo)));

                // 郵便番号マスターはサーバーにない：エラーの結果はエラーボックスに出て、読込は失敗します
                var yubinHelpers = new List<IDataLoadHelper> { new YubinLoadHelper(holder, callerId) };
                // Runs in its own list after the main load, so its failure doesn't touch the data
                // printed above. It is only printed and never changes the exit code.
                host.Output.WriteLine("Yubin: " + (yubinHelpers.RunDataLoad(null) ? "loaded" : "not loaded"));
            }
            return 0;
        }

        /// <summary>Puts the data file's masters and staff into the Pay server stand-in.</summary>
        public static void FillServer(HostData data)
        {
            // The tables below are added on top of what ReportJobs.FillServer creates.
            ReportJobs.FillServer(data);
            PayServer.Table<BEShakaiHoken>().Create(data.ShakaiHoken);
            PayServer.Table<BEKoyoHoken>().Create(data.KoyoHoken);
            data.Shuyaku.ForEach(s => PayServer.Table<BEShuyaku>().Create(s));
            data.KoumokuPtn.ForEach(p => PayServer.Table<BEKoumokuPtn>().Create(p));
            data.Bank.ForEach(b => PayServer.Table<BEBank>().Create(b));
            data.BankBranch.ForEach(b => PayServer.Table<BEBankBranch>().Create(b));
            data.BankAccount.ForEach(a => PayServer.Table<BEBankAccount>().Create(a));
        }

        /// <summary>
        /// Materialised once, so the count and the join come from the same enumeration. For
        /// example, items A and B print "Bumon 2: A, B"; an empty list prints "Bumon 0: ".
        /// </summary>
        private static void PrintList(HostContext host, string name, IEnumerable<string> items)
        {
            var list = items.ToList();
            host.Output.WriteLine("{0} {1}: {2}", name, list.Count, string.Join(", ", list));
        }

        /// <summary>
        /// Attaches to the static MessageBoxRecord.Shown. The caller must dispose the result, or
        /// the handler keeps writing to this host's output.
        /// </summary>
        internal static IDisposable PrintMessages(HostContext host)
        {
            // "\r\n" is replaced before "\n". Otherwise "a\r\nb" would become "a\r / b" instead of
            // "a / b".
            EventHandler<ShownMessageEventArgs> handler = (s, e) => host.Output.WriteLine("[{0}] {1}: {2}", e.Kind, e.Caption, e.Text.Replace("\r\n", " / ").Replace("\n", " / "));
            MessageBoxRecord.Shown += handler;
            // Removes the same delegate instance that was added above.
            return new Disposer(() => MessageBoxRecord.Shown -= handler);
        }

        private sealed class Disposer : IDisposable
        {
            private readonly Action m_Action;

            public Disposer(Action action)
            {
                m_Action = action;
            }

            /// <summary>
            /// Runs the action on each call, with no guard against a second call.
            /// </summary>
            public void Dispose() => m_Action();
        }
    }
}
