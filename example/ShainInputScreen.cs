using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.ClTools;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;

namespace PayHost
{
    /// <summary>
    /// The shortest main form of a Pay input screen: it shows the wait state of the master loading and, once the
    /// screen has started, hands its masters to the host and closes.
    /// </summary>
    public class InputMainForm : Form, IAsyncMasterLoadMainForm
    {
        private readonly TextWriter m_Output;

        public InputMainForm(TextWriter output)
        {
            m_Output = output;
            Text = "社員";
            ShowInTaskbar = false;
        }

        /// <summary>Runs when the screen has started (the host prints what was loaded).</summary>
        public Action Started { get; set; }

        public void ChangeAsyncWaitState(bool isWaiting)
        {
            // Called with true before the background load and with false after it.
            m_Output.WriteLine("wait state: " + (isWaiting ? "loading" : "ready"));
            if (isWaiting)
            {
                // The background load (a BackgroundWorker started next) ends through this thread's synchronization context. Mono's
                // WinForms one posts to the thread that made the process's first control, which may pump no messages (a test
                // process has many): the end would never come and the form never close. It comes to this form's thread instead.
                SynchronizationContext.SetSynchronizationContext(new FormContext(this));
            }
        }

        /// <summary>Posts to the thread of a form, through its message loop once the form is shown.</summary>
        private sealed class FormContext : SynchronizationContext
        {
            private readonly Form m_Form;

            public FormContext(Form form)
            {
                m_Form = form;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                // the form's handle, and so the queue BeginInvoke posts to, is made on its own thread when it is shown
                SpinWait.SpinUntil(() => m_Form.IsHandleCreated || m_Form.IsDisposed);
                // Once the form is disposed, the callback is dropped and never runs.
                if (!m_Form.IsDisposed)
                {
                    m_Form.BeginInvoke(d, state);
                }
            }
        }

        public void DoAfterStartupProcess()
        {
            // Started runs before Close, so the host reads the masters while the form is still
            // alive.
            Started?.Invoke();
            Close();
        }
    }

    /// <summary>What the staff input screen loads and how it starts the Jk auto-integration.</summary>
    internal static class ShainScreen
    {
        /// <summary>The masters the screen loads besides the company.</summary>
        public const LoadMasterFlags Masters = LoadMasterFlags.Bumon | LoadMasterFlags.Yakushoku | LoadMasterFlags.Sikyubi
            | LoadMasterFlags.ShainInformation | LoadMasterFlags.Shuyaku | LoadMasterFlags.KoumokuPtn | LoadMasterFlags.BankAccount;

        /// <summary>The Jk masters the screen locks and checks when it starts.</summary>
        public static List<JPIntegrationMasterType> JkMasters => new List<JPIntegrationMasterType>
        {
            JPIntegrationMasterType.Comp, JPIntegrationMasterType.Org, JPIntegrationMasterType.Post, JPIntegrationMasterType.PayItemName, JPIntegrationMasterType.Staff, JPIntegrationMasterType.StaffWork,
            JPIntegrationMasterType.FaceImage, JPIntegrationMasterType.StaffAddress, JPIntegrationMasterType.StaffShaho, JPIntegrationMasterType.StaffFamily, JPIntegrationMasterType.StaffPay,
        };

        /// <summary>Starts the Jk auto-integration: Initialize, then the start-up that locks the screen's Jk programs.</summary>
        public static BusinessResult Startup(JkAutoIntegrationController controller)
        {
            // StartUpWithLockProgram runs only after a successful Initialize. A failed Initialize
            // result is returned unchanged.
            var result = controller.Initialize();
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }
            return controller.StartUpWithLockProgram(JkMasters);
        }

        /// <summary>The staff query asks for the staff on the roll at the screen's base date.</summary>
        public static void DemandCondition(TextWriter output, IntDate kijunbi, DemandConditionEventArgs e)
        {
            // Conditions of other types pass through unchanged.
            if (e.Condition is BEShainInformationCondition condition)
            {
                condition.Kijunbi = kijunbi;
                output.WriteLine("DemandCondition {0} ({1}): staff on the roll at {2}", e.LoadMasterType, e.State, kijunbi.Value);
            }
        }
    }

    /// <summary>The staff input screen's controller as the Pay program hands it in.</summary>
    public class ShainInputController : PayControllerBase, IJkAutoIntegrationPayController
    {
        private readonly TextWriter m_Output;

        private readonly IntDate m_Kijunbi;

        public ShainInputController(Form mainForm, ClientProcessInfo clientInfo, IntDate kijunbi, TextWriter output) : base(mainForm)
        {
            m_Output = output;
            m_Kijunbi = kijunbi;
            ClientInfo = clientInfo;
            // Makes the base load the masters in the background, through
            // GetAsyncLoadMasterFunctions.
            IsAsyncMasterLoad = true;
            ShainAcquireTypeFlags = ShainAcquireType.Shain;
            // The controller takes the same client info that the screen's permissions and caption
            // come from.
            JkAutoIntegrationController = new JkAutoIntegrationController(clientInfo);
        }

        public JkAutoIntegrationController JkAutoIntegrationController { get; }

        public List<JPIntegrationMasterType> CompareMasterListToCheckSyncLoading => ShainScreen.JkMasters;

        public BEMasterInformation Masters => MasterInfo;

        public List<BEShainInformation> Staff => ShainInfoList;

        public List<BEKoumokuPtn> KoumokuPatterns => KoumokuPtnList;

        public BusinessResult StartupIntegraion() => ShainScreen.Startup(JkAutoIntegrationController);

        /// <summary>
        /// The background load and the sync cache use the same flags, so the screen checks every
        /// master it loads.
        /// </summary>
        protected override List<IMasterLoad> GetAsyncLoadMasterFunctions(LoadMasterState state) => GetLoadMasterFunctions(ShainScreen.Masters, LoadMasterFlags.None);

        protected override LoadMasterFlags GetSyncCacheMasterFlags(LoadMasterState state) => ShainScreen.Masters;

        protected override void Func_DemandCondition(object sender, DemandConditionEventArgs e) => ShainScreen.DemandCondition(m_Output, m_Kijunbi, e);
    }

    /// <summary>The same screen's controller when the Pay program preloads the masters before it shows the main form.</summary>
    public class ShainInputPreLoadController : PayControllerPreLoadAsyncBase, IJkAutoIntegrationPayController
    {
        private readonly TextWriter m_Output;

        private readonly IntDate m_Kijunbi;

        public ShainInputPreLoadController(ClientProcessInfo clientInfo, IntDate kijunbi, TextWriter output) : base(clientInfo)
        {
            m_Output = output;
            m_Kijunbi = kijunbi;
            // This is set here, as in ShainInputController, so both controllers ask for the same
            // kind of staff.
            ShainAcquireTypeFlags = ShainAcquireType.Shain;
            JkAutoIntegrationController = new JkAutoIntegrationController(clientInfo);
        }

        public JkAutoIntegrationController JkAutoIntegrationController { get; }

        public List<JPIntegrationMasterType> CompareMasterListToCheckSyncLoading => ShainScreen.JkMasters;

        public BEMasterInformation Masters => MasterInfo;

        public List<BEShainInformation> Staff => ShainInfoList;

        public List<BEKoumokuPtn> KoumokuPatterns => KoumokuPtnList;

        public BusinessResult StartupIntegraion() => ShainScreen.Startup(JkAutoIntegrationController);

        protected override List<IMasterLoad> GetAsyncLoadMasterFunctions(LoadMasterState state) => GetLoadMasterFunctions(ShainScreen.Masters, LoadMasterFlags.None);

        protected override LoadMasterFlags GetSyncCacheMasterFlags(LoadMasterState state) => ShainScreen.Masters;

        protected override void Func_DemandCondition(object sender, DemandConditionEventArgs e) => ShainScreen.DemandCondition(m_Output, m_Kijunbi, e);
    }
}
