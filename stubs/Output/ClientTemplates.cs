// Stand-in for TORMETO.ClientTemplates.OutputClients of the maker's client templates: the base of a report screen's
// controller (its main form, the process info, the print settings read from the profile) and the main form contract.
using System;
using TORMETO.BaseFramework;

namespace TORMETO.ClientTemplates.OutputClients
{
    /// <summary>帳票画面のメインフォーム。</summary>
    public interface IOutputMainForm : System.Windows.Forms.IWin32Window
    {
        ClientProcessInfo ClientInfo { get; }
        void Close();
    }

    /// <summary>印刷設定の条件。</summary>
    public partial class OutputPrintCondition
    {
        public string PrinterName { get; set; }
    }

    /// <summary>印刷設定ダイアログ。</summary>
    public partial class PrintSettingsDialog
    {
        public OutputPrintCondition PrintCondition { get; } = new OutputPrintCondition();
    }

    /// <summary>帳票画面のコントローラーの基底。</summary>
    public abstract partial class OutputController : IDisposable
    {
        protected OutputController(IOutputMainForm mainForm)
        {
            MainForm = mainForm;
        }

        public IOutputMainForm MainForm { get; }
        public ClientProcessInfo ClientInfo => MainForm.ClientInfo;
        public string CallerId => ClientInfo.CallerId;
        public PrintSettingsDialog PrintSettingsDialog { get; } = new PrintSettingsDialog();

        /// <summary>印刷設定（プロファイルのプログラムの節の PrinterName）を読み込みます。</summary>
        public virtual bool Load()
        {
            using (var profile = ProfileSettings.CreateCommonProfile(ClientInfo.AppId))
            {
                PrintSettingsDialog.PrintCondition.PrinterName = profile.Sections[ClientInfo.ProgramId].Entries["PrinterName"].GetString(string.Empty);
            }
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
