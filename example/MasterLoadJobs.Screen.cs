using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.UITools;

namespace PayHost
{
    /// <summary>Jobs of the master loading that start an input screen: its controller deriving from PayControllerBase or PayControllerPreLoadAsyncBase.</summary>
    public static partial class MasterLoadJobs
    {
        /// <summary>
        /// screen-load [data]: the staff input screen's controller loads as the Pay program starts the screen, once with the
        /// profile's asynchronous loading off and once on: the Jk start-up and sync check, the company, the masters through
        /// the load functions (the staff query changed by DemandCondition), the staff joined to the masters; the main form
        /// then starts and the host prints what was loaded.
        /// </summary>
        public static int ScreenLoad(HostContext host, string[] args)
        {
            // Starts at 0 and is only ever raised to 2, so a failure in either pass fails the
            // whole job even when the other pass succeeds.
            int exitCode = 0;
            foreach (bool asyncLoad in new[] { false, true })
            {
                // Fills the server again at the start of each pass, before the profile and
                // controller of that pass are made.
                FillScreenServer(host.Data);
                var clientInfo = ScreenClientInfo(host.Data);
                // The profile is set and disposed in its own block before the controller is built,
                // so the controller is created after this pass's AsyncLoadMaster value is written.
                using (var profile = ProfileSettings.CreateCommonProfile(clientInfo.AppId))
                {
                    profile.Sections["PayCommon"].Entries["AsyncLoadMaster"].SetValue(asyncLoad);
                }
                host.Output.WriteLine("-- AsyncLoadMaster: {0}", asyncLoad);
                // The message subscription is disposed last, so it is still attached while the
                // controller and form are disposed.
                using (PrintMessages(host))
                using (var form = new InputMainForm(host.Output))
                using (var controller = new ShainInputController(form, clientInfo, ScreenKijunbi(host.Data), host.Output))
                {
                    // Only the form's Started callback sets this flag. If Application.Run returns
                    // while it is still false, the form closed before it started.
                    bool started = false;
                    // Assigned before Load. It prints whatever the controller holds at the moment
                    // the form starts.
                    form.Started = () =>
                    {
                        started = true;
                        PrintScreen(host, controller.Masters, controller.Staff, controller.KoumokuPatterns);
                    };
                    if (!controller.Load())
                    {
                        host.Output.WriteLine("load failed");
                        exitCode = 2;
                        // Moving on to the other pass still disposes the controller, the form and
                        // the subscription through the using blocks.
                        continue;
                    }
                    host.Output.WriteLine("master sync repaired: {0}", controller.IsMasterSyncRepaired ? "yes" : "no");
                    host.Output.WriteLine("masters load {0}", controller.IsAsyncMasterLoad ? "in the background" : "before the form is shown");
                    // Blocks until the form closes.
                    Application.Run(form);
                    if (!started)
                    {
                        host.Output.WriteLine("screen closed without starting");
                        exitCode = 2;
                    }
                }
            }
            // 0 only when both passes loaded and their forms started.
            return exitCode;
        }

        /// <summary>
        /// screen-preload [data]: the same screen when the Pay program preloads its masters before it shows the main form:
        /// BeginPreLoadAsync, SetForm, Load (the Jk start-up result and the sync check), EndPreLoadAsync, AfterLoadProcess.
        /// </summary>
        public static int ScreenPreload(HostContext host, string[] args)
        {
            FillScreenServer(host.Data);
            var clientInfo = ScreenClientInfo(host.Data);
            using (PrintMessages(host))
            using (var controller = new ShainInputPreLoadController(clientInfo, ScreenKijunbi(host.Data), host.Output))
            {
                // Started before the form is built, so the preload runs while the form is being
                // created. The order is BeginPreLoadAsync, SetForm, Load, EndPreLoadAsync,
                // AfterLoadProcess.
                controller.BeginPreLoadAsync();
                host.Output.WriteLine("preloading");
                using (var form = new InputMainForm(host.Output))
                {
                    // Set before SetForm hands the form to the controller.
                    form.Started = () => PrintScreen(host, controller.Masters, controller.Staff, controller.KoumokuPatterns);
                    controller.SetForm(form);
                    if (!controller.Load())
                    {
                        host.Output.WriteLine("load failed");
                        return 2;
                    }
                    host.Output.WriteLine("master sync repaired: {0}", controller.IsMasterSyncRepaired ? "yes" : "no");
                    // Blocks this thread until the preload ends. GetResult rethrows a fault as it
                    // is rather than wrapped.
                    var result = controller.EndPreLoadAsync().GetAwaiter().GetResult();
                    // Only the Error status stops the job. Any other status goes on to
                    // AfterLoadProcess.
                    if (result.Status == BusinessStatus.Error)
                    {
                        TormetoBusinessErrorBox.Show(form, result, controller.Caption);
                        host.Output.WriteLine("preload failed");
                        return 2;
                    }
                    // Runs only after Load and a preload without Error.
                    controller.AfterLoadProcess();
                }
            }
            return 0;
        }

        /// <summary>The Pay program's database for the staff input screen: what the Jk auto-integration jobs load, and the screen's other masters.</summary>
        internal static void FillScreenServer(HostData data)
        {
            // Each staff member takes the SikyubiId of the first ShainShozoku row with the same
            // code. Staff without a row keep their own value.
            foreach (var shain in data.Shain)
            {
                var shozoku = data.ShainShozoku.FirstOrDefault(s => s.ShainCode == shain.Shain.Code);
                if (shozoku != null)
                {
                    shain.Shain.SikyubiId = shozoku.SikyubiId;
                }
            }
            // Runs after the copy, so whatever LoadPay takes from data.Shain already carries the
            // copied SikyubiId.
            JkAutoIntegrationJobs.LoadPay(data);
            data.Sikyubi.ForEach(s => PayServer.Table<BESikyubi>().Create(s));
            // ShakaiHoken is created as one object; the other tables are created item by item.
            PayServer.Table<BEShakaiHoken>().Create(data.ShakaiHoken);
            data.Shuyaku.ForEach(s => PayServer.Table<BEShuyaku>().Create(s));
            data.KoumokuPtn.ForEach(p => PayServer.Table<BEKoumokuPtn>().Create(p));
            data.Bank.ForEach(b => PayServer.Table<BEBank>().Create(b));
            data.BankBranch.ForEach(b => PayServer.Table<BEBankBranch>().Create(b));
            data.BankAccount.ForEach(a => PayServer.Table<BEBankAccount>().Create(a));
        }

        /// <summary>
        /// AppId is set explicitly from JkClient. ScreenLoad opens the profile with this same
        /// AppId.
        /// </summary>
        internal static ClientProcessInfo ScreenClientInfo(HostData data)
        {
            var clientInfo = data.JkClient.ToClientProcessInfo();
            clientInfo.AppId = data.JkClient.AppId;
            return clientInfo;
        }

        /// <summary>The screen's base date: the start of the company's year.</summary>
        internal static IntDate ScreenKijunbi(HostData data) => new IntDate(data.Kaisha.Nendo, 1, 1);

        /// <summary>
        /// Kaisha and each account's Bank are read without a null check. Staff Bumon, Yakushoku and
        /// Sikyubi may be null and print as empty.
        /// </summary>
        private static void PrintScreen(HostContext host, BEMasterInformation masters, List<BEShainInformation> staff, List<BEKoumokuPtn> koumokuPatterns)
        {
            host.Output.WriteLine("Kaisha: {0} ({1})", masters.Kaisha.Name, masters.Kaisha.Nendo);
            PrintList(host, "Bumon", masters.BumonList.Select(b => b.Name));
            PrintList(host, "Yakushoku", masters.YakushokuList.Select(y => y.Name));
            PrintList(host, "Sikyubi", masters.SikyubiList.Select(s => s.Name));
            PrintList(host, "Shuyaku", masters.ShuyakuList.Select(s => s.Name));
            PrintList(host, "KoumokuPtn", koumokuPatterns.Select(p => p.Name));
            PrintList(host, "BankAccountInformation", masters.BankAccountInformationList.Select(a => a.BankInformation.Bank.Name + " " + a.BankAccount.AccountNo));
            PrintList(host, "Shain", staff.Select(s => string.Format("{0} {1} [{2}/{3}/{4}]", s.Shain.Code, s.Shain.Name,
                s.Shain.Bumon?.Name, s.Shain.Yakushoku?.Name, s.Shain.Sikyubi?.Name)));
        }
    }
}
