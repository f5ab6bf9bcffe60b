using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;

namespace PayHost
{
    /// <summary>Jobs of area E1: the data sync dialog ("連動データの同期") that RepairMasterSync opens.</summary>
    public static class AreaE1Jobs
    {
        /// <summary>The tabs of the sync dialog in order: the master, the tab page field, the page field.</summary>
        private static readonly (string Master, string Tab, string Page)[] s_Tabs =
        {
            ("Comp", "TabPageComp", "PageComp"),
            ("Post", "TabPagePost", "PagePost"),
            ("PayItemName", "TabPagePayItemName", "PagePayItemName"),
            ("Org", "TabPageOrg", "PageOrg"),
            ("Staff", "TabPageStaff", "PageStaff"),
            ("StaffReserve", "TabPageStaffReserve", "PageStaffReserve"),
        };

        /// <summary>
        /// datasync [data]: the staff input screen's controller loads with Pay and Jk differing on the masters; the start-up
        /// question is answered yes and RepairMasterSync first connects the unpaired Pay staff (the staff connection dialog,
        /// the data file's StaffConnection choices), then opens the sync dialog: on each tab out of sync the rows are printed,
        /// the data file's choices picked and Execute pressed; both sides are printed after each execute. Then, with the
        /// screen still open, the masters are compared again.
        /// </summary>
        public static int DataSync(HostContext host, string[] args)
        {
            var data = host.Data;
            LoadDataSync(data);
            int exitCode = 0;
            var clientInfo = AreaDJobs.ScreenClientInfo(data);
            ShainInputController controller = null;
            var script = new UiScript(text => true);
            AddStaffConnectionSteps(host, script);
            script.Then("JPDataSyncDialog", dialog =>
            {
                ExecuteTabs(host, dialog, controller.JkAutoIntegrationController);
                dialog.Close();
            });
            script.Run(() =>
            {
                using (AreaDJobs.PrintMessages(host))
                using (var form = new InputMainForm(host.Output))
                using (controller = new ShainInputController(form, clientInfo, AreaDJobs.ScreenKijunbi(data), host.Output))
                {
                    if (!controller.Load())
                    {
                        host.Output.WriteLine("load failed");
                        exitCode = 2;
                        return;
                    }
                    host.Output.WriteLine("master sync repaired: {0}", controller.IsMasterSyncRepaired ? "yes" : "no");
                    var jk = controller.JkAutoIntegrationController;
                    var compared = jk.CompareMasterSync(data.JkClient.LockMasters, form);
                    host.Output.WriteLine("compared again: {0}; not in sync: {1}", AreaCJobs.Outcome(compared), compared.Target.ExistsNotSyncData() ? "yes" : "no");
                    AreaCJobs.PrintSyncData(host, "Pay", compared.Target.PayData);
                    AreaCJobs.PrintSyncData(host, "Jk", compared.Target.JkData);
                }
            });
            if (script.Failure != null)
            {
                host.Output.WriteLine("failed: {0}", script.Failure);
                exitCode = 2;
            }
            return exitCode;
        }

        /// <summary>The Pay program's database of the screen (with a sync id for every staff master) and the log-on Pay user.</summary>
        private static void LoadDataSync(HostData data)
        {
            AreaDJobs.FillScreenServer(data);
            AreaE2Jobs.FillStaffSyncIds(data);
            PayServer.Table<BEPayAreaUser>().Create(data.StaffConnection.PayAreaUser);
        }

        /// <summary>The staff connection dialogs RepairMasterSync shows first: one list and one individual dialog per unpaired Pay staff.</summary>
        private static void AddStaffConnectionSteps(HostContext host, UiScript script)
        {
            var pairedIds = new HashSet<int>(PayServer.Table<BEJPMasterSync>().Find(sync => sync.MasterType == JPIntegrationMasterType.Staff && sync.PairMasterId > 0).Select(sync => sync.MasterId));
            foreach (var shain in PayServer.Table<BEShainInformation>().Find().Where(shain => !pairedIds.Contains(shain.Id)).OrderBy(shain => shain.Shain.Code))
            {
                var code = shain.Shain.Code;
                host.Data.StaffConnection.Choices.TryGetValue(code, out var choice);
                script.Then("StaffConnectionListDialog", form =>
                {
                    AreaE2Jobs.SelectRow(form, code);
                    host.Output.WriteLine("connect {0}: {1}", code, choice);
                    UiScript.ClickOk(form);
                });
                script.Then("StaffConnectionIndividualDialog", form => AreaE2Jobs.Choose(host, form, choice));
            }
        }

        /// <summary>Executes each tab of the sync dialog that holds rows, with the data file's choices, and prints both sides after it.</summary>
        private static void ExecuteTabs(HostContext host, Form dialog, JkAutoIntegrationController controller)
        {
            var tabs = UiScript.Field<TabControl>(dialog, "TabMain");
            host.Output.WriteLine("sync dialog tabs: {0}", string.Join(", ", tabs.TabPages.Cast<TabPage>().Select(t => t.Text)));
            foreach (var (master, tabName, pageName) in s_Tabs)
            {
                var tab = UiScript.Field<TabPage>(dialog, tabName);
                if (!tabs.TabPages.Contains(tab))
                {
                    continue;
                }
                tabs.SelectedTab = tab;
                Application.DoEvents();
                var page = UiScript.Field<UserControl>(dialog, pageName);
                var table = UiScript.Field<TormetoTable>(page, "TableMain");
                host.Output.WriteLine("tab {0}:", tab.Text);
                PrintRows(host, table);
                host.Data.DataSync.Choices.TryGetValue(master, out var choices);
                (choices ?? new List<string>()).ForEach(choice => Choose(host, table, choice));
                UiScript.Click((Button)page.Controls.Find(UiScript.Field<string>(page, "OkButtonName"), true).Single());
                PrintSides(host, master, controller);
            }
        }

        /// <summary>Prints the rows of a page's table: each row's cells in the column order.</summary>
        private static void PrintRows(HostContext host, TormetoTable table)
        {
            var cellNames = table.BodyColumns.SelectMany(column => column.Cells).Select(cell => cell.Name).ToList();
            for (int row = 0; row < table.DataRowCount; row++)
            {
                host.Output.WriteLine("  | {0}", string.Join(" | ", cellNames.Select(name => table.GetCellValue(row, name)?.ToString() ?? string.Empty)));
            }
        }

        /// <summary>Picks an operation in the reflect cell of the rows whose text starts with the choice's row text ("row text=operation text").</summary>
        private static void Choose(HostContext host, TormetoTable table, string choice)
        {
            var parts = choice.Split('=');
            var cells = table.BodyColumns.SelectMany(column => column.Cells).ToList();
            var comboCell = cells.First(cell => cell.CellType == CellType.ComboBox);
            var grid = UiScript.Field<DataGridView>(table, "m_Grid");
            for (int row = 0; row < table.DataRowCount; row++)
            {
                if (cells.Any(cell => (table.GetCellValue(row, cell.Name)?.ToString() ?? string.Empty).StartsWith(parts[0], StringComparison.Ordinal)))
                {
                    // the person moves to the row's reflect cell (its choices are set for the row) and picks one
                    table.SetCellFocus(row, comboCell.Name);
                    var item = ((object[])comboCell.SelectItems).First(option => option.ToString() == parts[1]);
                    // what the grid does when the person picks an item of the cell's list
                    var picked = new DataGridViewCellValueEventArgs(grid.Columns[comboCell.Name].Index, row) { Value = item };
                    typeof(TormetoView).GetMethod("Grid_CellValuePushed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(table, new object[] { grid, picked });
                    host.Output.WriteLine("  chose {0}: {1}", parts[0], table.GetCellValue(row, comboCell.Name));
                }
            }
        }

        /// <summary>Prints Pay's and Jk's rows of the master with their sync ids.</summary>
        private static void PrintSides(HostContext host, string master, JkAutoIntegrationController controller)
        {
            switch (master)
            {
                case "Post":
                    AreaCJobs.PrintPosts(host, controller);
                    break;
                case "PayItemName":
                    AreaCJobs.PrintPayItemNames(host, controller);
                    break;
                case "Org":
                    AreaCJobs.PrintOrgs(host, controller);
                    break;
                default:
                    AreaCJobs.PrintStaff(host, controller);
                    break;
            }
        }
    }
}
