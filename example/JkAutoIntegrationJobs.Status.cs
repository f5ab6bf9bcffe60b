using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.UITools;

namespace PayHost
{
    public static partial class JkAutoIntegrationJobs
    {
        /// <summary>jk-status: the integration status dialog of a Pay program, opened after Initialize.</summary>
        public static int JkStatus(HostContext host, string[] args)
        {
            var output = host.Output;
            LoadPay(host.Data);
            using (var messages = new MessageLog(output))
            using (var controller = new JkAutoIntegrationController(host.Data.JkClient.ToClientProcessInfo()))
            {
                // The Initialize outcome is only printed. The dialog is created even when
                // Initialize failed.
                var initialized = controller.Initialize();
                output.WriteLine("Initialize: {0}", Outcome(initialized));
                using (var dialog = controller.CreateJkIntegrationStatusDialog())
                {
                    // With ShowDialogs the dialog is modal and blocks until it is closed.
                    // Otherwise Show and DoEvents let it load and fill its controls, so the text
                    // boxes can be read without blocking.
                    if (MessageBoxRecord.ShowDialogs)
                    {
                        dialog.ShowDialog();
                    }
                    else
                    {
                        dialog.Show();
                        Application.DoEvents();
                    }
                    output.WriteLine("dialog: {0}", dialog.Text);
                    // The whole control tree is walked because text boxes can sit inside
                    // containers. Only visible boxes are printed.
                    foreach (var box in Descendants(dialog).OfType<TormetoLabeledTextBox>().Where(box => box.Visible))
                    {
                        output.WriteLine("  {0}: {1}", box.LabelText, box.Text);
                    }
                    dialog.Close();
                }
                controller.Shutdown();
                return 0;
            }
        }

        /// <summary>
        /// Depth first, each control before its children.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
