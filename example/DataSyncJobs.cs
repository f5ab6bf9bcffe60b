using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.Pay.ClTools.JkAutoIntegration.DataSync;
using TORMETO.UITools;

namespace PayHost
{
    /// <summary>Jobs of the data sync dialog ("連動データの同期") that RepairMasterSync opens.</summary>
    public static class DataSyncJobs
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
        /// datasync [data] [shots-folder]: the staff input screen's controller loads with Pay and Jk differing on the masters; the start-up
        /// question is answered yes and RepairMasterSync first connects the unpaired Pay staff (the staff connection dialog,
        /// the data file's StaffConnection choices), then opens the sync dialog: on each tab out of sync the rows are printed,
        /// the data file's choices picked and Execute pressed; both sides and the program locks are printed after each execute.
        /// When every difference is a sync id alone, RepairMasterSync updates them and shows no dialog. Then, with the
        /// screen still open, the masters are compared again and the operation log printed.
        /// </summary>
        public static int DataSync(HostContext host, string[] args)
        {
            return RunScreen(host, (script, jk) => AddSyncDialogStep(host, args, script, jk));
        }

        /// <summary>
        /// datasync-menu [data] [shots-folder]: the Jk link setting program's 「ファイル」-「連動データの同期」, where the start-up sends the
        /// person when Comp is out of sync: the link starts (a Comp out of sync doesn't stop it here), every linked master is
        /// compared, and RepairMasterSync runs as in datasync (the Comp tab too); the update information it returns is printed.
        /// </summary>
        public static int DataSyncMenu(HostContext host, string[] args)
        {
            var data = host.Data;
            LoadDataSync(data);
            var clientInfo = MasterLoadJobs.ScreenClientInfo(data);
            // The controller runs under the link setting program's id and caption, since this verb
            // plays that program's menu.
            clientInfo.ProgramId = "P110";
            clientInfo.Caption = "人事連動設定";
            int exitCode = 0;
            // Every question shown during the run is answered yes, the start-up question included.
            var script = new UiScript(text => true);
            // PrintAfterSync skips this many entries, so only the operation log written during the
            // run is printed.
            var logBefore = PayServer.Table<OperationLogEntry>().Find().Count;
            using (var controller = new JkAutoIntegrationController(clientInfo))
            {
                // The staff connection steps are queued before the sync dialog's, in the order
                // RepairMasterSync shows its dialogs.
                AddStaffConnectionSteps(host, script);
                AddSyncDialogStep(host, args, script, () => controller);
                script.Run(() =>
                {
                    using (MasterLoadJobs.PrintMessages(host))
                    using (var form = new Form { Text = clientInfo.Caption })
                    {
                        form.Show();
                        host.Output.WriteLine("Initialize: {0}", JkAutoIntegrationJobs.Outcome(controller.Initialize()));
                        // StartUp gets every master type. Which masters end up linked is read
                        // afterwards from AutoFlagDict.
                        var started = controller.StartUp(Enum.GetValues(typeof(JPIntegrationMasterType)).Cast<JPIntegrationMasterType>().ToList());
                        host.Output.WriteLine("StartUp: Comp in sync: {0}", started.IsCompSynced ? "yes" : "no");
                        // Only masters flagged Valid are compared, and PrintAfterSync compares the
                        // same list again.
                        var masters = controller.AutoFlagDict.Where(flag => flag.Value == AutoIntegrationFlag.Valid).Select(flag => flag.Key).ToList();
                        var compared = controller.CompareMasterSync(masters, form);
                        host.Output.WriteLine("compared {0}: {1}; not in sync: {2}", string.Join(",", masters), JkAutoIntegrationJobs.Outcome(compared), compared.Target.ExistsNotSyncData() ? "yes" : "no");
                        var updates = new JPDataSyncController(controller, clientInfo).RepairMasterSync(form, compared.Target, true);
                        // The first flag that is set names the kind. An update with none of the
                        // four set is printed as Shain.
                        updates.ForEach(update => host.Output.WriteLine("update information: {0} {1}: {2}", update.IsKaisha ? "Kaisha" : update.IsYakushoku ? "Yakushoku"
                            : update.IsKyuyoTaikei ? "KyuyoTaikei" : update.IsBumon ? "Bumon" : "Shain", update.Id, update.GetRequestUpdateState()));
                        PrintAfterSync(host, controller, masters, form, logBefore);
                    }
                });
                // Shutdown runs after the script and before the controller is disposed.
                controller.Shutdown();
            }
            // A script failure makes the exit code 2, whatever the run printed.
            if (script.Failure != null)
            {
                host.Output.WriteLine("failed: {0}", script.Failure);
                exitCode = 2;
            }
            return exitCode;
        }

        /// <summary>
        /// datasync-check [data] [shots-folder]: as datasync up to the sync dialog; on its staff tab the check-in-advance button opens
        /// CheckInAdvanceDialog for the checked staff: each tab's before/after rows are printed, all rows copied and the
        /// clipboard printed; then both dialogs are closed with nothing executed.
        /// </summary>
        public static int DataSyncCheck(HostContext host, string[] args)
        {
            return RunScreen(host, (script, jk) =>
            {
                script.Then("JPDataSyncDialog", dialog =>
                {
                    var page = SelectTab(dialog, "TabPageStaff", "PageStaff");
                    // Single throws when the button is missing or found more than once.
                    UiScript.Click((Button)page.Controls.Find("ButtonCheckInAdvance", true).Single());
                    // The sync dialog is closed after the click returns, with nothing on it
                    // executed.
                    dialog.Close();
                });
                script.Then("CheckInAdvanceDialog", dialog =>
                {
                    Shoot(args, dialog);
                    var tabs = UiScript.Field<TabControl>(dialog, "TabControl");
                    var view = UiScript.Field<TormetoView>(dialog, "ViewMain");
                    foreach (var tab in tabs.TabPages.Cast<TabPage>().ToList())
                    {
                        tabs.SelectedTab = tab;
                        host.Output.WriteLine("check tab {0}:", tab.Text);
                        PrintRows(host, view);
                    }
                    // the person selects all rows of the tab in front and picks "copy" in the context menu
                    view.SelectedMultiArea = new[] { new System.Drawing.Rectangle(0, 0, 1, view.DataRowCount) };
                    // The copy goes through the menu item's own handler, as the person's pick
                    // would.
                    UiScript.Field<ToolStripMenuItem>(dialog, "ContextMenuItemCopy").PerformClick();
                    host.Output.WriteLine("clipboard:");
                    // TrimEnd drops trailing line breaks, so the output ends at the last copied
                    // row.
                    host.Output.WriteLine(Clipboard.GetText().TrimEnd());
                    dialog.Close();
                });
            });
        }

        /// <summary>
        /// datasync-detail [data] [shots-folder]: as datasync up to the sync dialog; on its staff tab the first staff's reference button opens
        /// JPDataSyncIndividualDialog: its tabs and rows are printed, next and previous move between the staff, and Execute
        /// syncs the staff in front; both sides are printed after it.
        /// </summary>
        public static int DataSyncDetail(HostContext host, string[] args)
        {
            return RunScreen(host, (script, jk) =>
            {
                script.Then("JPDataSyncDialog", dialog =>
                {
                    var table = UiScript.Field<TormetoTable>(SelectTab(dialog, "TabPageStaff", "PageStaff"), "TableMain");
                    var grid = UiScript.Field<DataGridView>(table, "m_Grid");
                    // The first button cell in column order is taken as the reference button.
                    // First throws when the table has none.
                    var button = table.BodyColumns.SelectMany(column => column.Cells).First(cell => cell.CellType == CellType.Button);
                    // what the grid does when the person clicks the button of the first row
                    var clicked = new DataGridViewCellEventArgs(grid.Columns[button.Name].Index, 0);
                    // Grid_CellContentClick is reached through reflection by name. If it were
                    // renamed, GetMethod would return null and the step would fail.
                    typeof(TormetoView).GetMethod("Grid_CellContentClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(table, new object[] { grid, clicked });
                    // These prints follow the click, so they show both sides after the individual
                    // dialog's Execute.
                    PrintSides(host, "Staff", jk());
                    PayServer.Table<BEShainInformation>().Find().ForEach(shain => host.Output.WriteLine("  Pay {0} kana: {1} {2}, address: {3} {4}, family: {5}, images: {6}", shain.Shain.Code,
                        shain.Shain.SeiKana, shain.Shain.MeiKana, shain.ShainName.YubinNo, shain.ShainName.Address1, string.Join("/", shain.ShainFuyou.Select(fuyou => fuyou.Name)),
                        string.Join("/", PayServer.Table<BEShainImage>().Find(image => image.ShainId == shain.Id).Select(image => image.Type + " " + image.Image?.Length + " bytes"))));
                    dialog.Close();
                });
                script.Then("JPDataSyncIndividualDialog", dialog =>
                {
                    Shoot(args, dialog);
                    PrintDetail(host, dialog);
                    // Next is tried before Previous, and a disabled button is skipped.
                    foreach (var name in new[] { "ButtonNext", "ButtonPrevious" })
                    {
                        var move = UiScript.Field<Button>(dialog, name);
                        if (move.Enabled)
                        {
                            UiScript.Click(move);
                            host.Output.WriteLine("{0}: {1}", name, UiScript.Field<Control>(dialog, "LabelDisplayName").Text);
                        }
                    }
                    // OK executes the sync for the staff in front after the moves.
                    UiScript.ClickOk(dialog);
                });
            });
        }

        /// <summary>Prints the staff of the detail dialog, its tabs, and each tab's reflect operation and rows.</summary>
        private static void PrintDetail(HostContext host, Form dialog)
        {
            host.Output.WriteLine("detail: {0}", UiScript.Field<Control>(dialog, "LabelDisplayName").Text);
            var tabs = UiScript.Field<TabControl>(dialog, "TabMain");
            foreach (var tab in tabs.TabPages.Cast<TabPage>().ToList())
            {
                tabs.SelectedTab = tab;
                // Each tab page must hold exactly one UserControl, or Single throws.
                var page = tab.Controls.OfType<UserControl>().Single();
                var operation = page.Controls.Find("LabeledComboBoxOperation", true).OfType<TormetoLabeledComboBox>().FirstOrDefault();
                // A tab without an operation combo box prints null. FirstOrDefault gives null
                // there, and the lifted comparison with null is false.
                host.Output.WriteLine("detail tab {0}: {1}", tab.Text, operation?.SelectedIndex >= 0 ? operation.Items[operation.SelectedIndex] : null);
                PrintRows(host, UiScript.Field<TormetoTable>(page, "TableMain"));
            }
        }

        /// <summary>
        /// Loads the staff input screen with the sync dialog's steps that <paramref name="addSteps"/> adds (it gets the script
        /// and the screen's Jk controller) after the staff connection's, then compares the screen's masters (those linked) again.
        /// </summary>
        private static int RunScreen(HostContext host, Action<UiScript, Func<JkAutoIntegrationController>> addSteps)
        {
            var data = host.Data;
            LoadDataSync(data);
            int exitCode = 0;
            var clientInfo = MasterLoadJobs.ScreenClientInfo(data);
            ShainInputController controller = null;
            var script = new UiScript(text => true);
            var logBefore = PayServer.Table<OperationLogEntry>().Find().Count;
            AddStaffConnectionSteps(host, script);
            // The controller is still null here. It is created inside script.Run, so the steps get
            // a delegate that reads it only when their dialog comes.
            addSteps(script, () => controller.JkAutoIntegrationController);
            script.Run(() =>
            {
                using (MasterLoadJobs.PrintMessages(host))
                using (var form = new InputMainForm(host.Output))
                using (controller = new ShainInputController(form, clientInfo, MasterLoadJobs.ScreenKijunbi(data), host.Output))
                {
                    // A failed load returns from the run action, so nothing is compared again and
                    // the exit code is 2.
                    if (!controller.Load())
                    {
                        host.Output.WriteLine("load failed");
                        exitCode = 2;
                        return;
                    }
                    host.Output.WriteLine("master sync repaired: {0}", controller.IsMasterSyncRepaired ? "yes" : "no");
                    var jk = controller.JkAutoIntegrationController;
                    // Only the screen's masters flagged Valid are compared. The indexer throws
                    // KeyNotFoundException for a type missing from AutoFlagDict.
                    PrintAfterSync(host, jk, ShainScreen.JkMasters.Where(type => jk.AutoFlagDict[type] == AutoIntegrationFlag.Valid).ToList(), form, logBefore);
                }
            });
            if (script.Failure != null)
            {
                host.Output.WriteLine("failed: {0}", script.Failure);
                exitCode = 2;
            }
            return exitCode;
        }

        /// <summary>The step for the sync dialog (when it comes): a picture, then each tab out of sync executed.</summary>
        private static void AddSyncDialogStep(HostContext host, string[] args, UiScript script, Func<JkAutoIntegrationController> jk)
        {
            // The step is optional because RepairMasterSync shows no dialog when every difference
            // is a sync id alone, and the run goes on without it.
            script.Then("JPDataSyncDialog", dialog =>
            {
                Shoot(args, dialog);
                ExecuteTabs(host, dialog, jk());
                dialog.Close();
            }, optional: true);
        }

        /// <summary>After the sync: the program locks, the masters compared again, and the operation log written since <paramref name="logBefore"/>.</summary>
        private static void PrintAfterSync(HostContext host, JkAutoIntegrationController jk, List<JPIntegrationMasterType> masters, Form owner, int logBefore)
        {
            JkAutoIntegrationJobs.PrintProgramLocks(host, "program locks after the sync");
            var compared = jk.CompareMasterSync(masters, owner);
            host.Output.WriteLine("compared again: {0}; not in sync: {1}", JkAutoIntegrationJobs.Outcome(compared), compared.Target.ExistsNotSyncData() ? "yes" : "no");
            JkAutoIntegrationJobs.PrintSyncData(host, "Pay", compared.Target.PayData);
            JkAutoIntegrationJobs.PrintSyncData(host, "Jk", compared.Target.JkData);
            PayServer.Table<OperationLogEntry>().Find().Skip(logBefore).ToList().ForEach(entry => host.Output.WriteLine("operation log: {0} {1} {2}", entry.Log.ProgramName, entry.Log.Type, entry.Log.Summary));
        }

        /// <summary>The Pay program's database of the screen (with a sync id for every staff master) and the log-on Pay user.</summary>
        private static void LoadDataSync(HostData data)
        {
            // The screen's data goes in first, and the sync ids are then written for the staff it
            // holds.
            MasterLoadJobs.FillScreenServer(data);
            StaffConnectionJobs.FillStaffSyncIds(data);
            data.DataSync.ShainReserve.ForEach(reserve => PayServer.Table<BEShainReserve>().Create(reserve));
            PayServer.Table<BEPayAreaUser>().Create(data.StaffConnection.PayAreaUser);
        }

        /// <summary>The staff connection dialogs RepairMasterSync shows first: one list and one individual dialog per unpaired Pay staff.</summary>
        private static void AddStaffConnectionSteps(HostContext host, UiScript script)
        {
            if (host.Data.JinjiRendo.AutoFlag_StaffBasic != AutoIntegrationFlag.Valid)
            {
                // the screen doesn't compare the staff: no staff to connect
                return;
            }
            var pairedIds = new HashSet<int>(PayServer.Table<BEJPMasterSync>().Find(sync => sync.MasterType == JPIntegrationMasterType.Staff && sync.PairMasterId > 0).Select(sync => sync.MasterId));
            // Each unpaired Pay staff gets its own steps, queued in code order. A staff counts as
            // paired only when a Staff sync row with a PairMasterId above zero exists for it.
            foreach (var shain in PayServer.Table<BEShainInformation>().Find().Where(shain => !pairedIds.Contains(shain.Id)).OrderBy(shain => shain.Shain.Code))
            {
                var code = shain.Shain.Code;
                // Without an entry for the code, choice stays null. The list dialog is then
                // confirmed with OK, and the individual dialog step gets the null choice.
                host.Data.StaffConnection.Choices.TryGetValue(code, out var choice);
                script.Then("StaffConnectionListDialog", form =>
                {
                    StaffConnectionJobs.SelectRow(form, code);
                    host.Output.WriteLine("connect {0}: {1}", code, choice);
                    if (choice == "cancel")
                    {
                        form.Close();
                        return;
                    }
                    UiScript.ClickOk(form);
                });
                // A cancelled list dialog opens no individual dialog, so no step is queued for
                // one.
                if (choice != "cancel")
                {
                    script.Then("StaffConnectionIndividualDialog", form => StaffConnectionJobs.Choose(host, form, choice));
                }
            }
        }

        /// <summary>Executes each tab of the sync dialog that holds rows, with the data file's choices, and prints both sides after it.</summary>
        private static void ExecuteTabs(HostContext host, Form dialog, JkAutoIntegrationController controller)
        {
            var tabs = UiScript.Field<TabControl>(dialog, "TabMain");
            host.Output.WriteLine("sync dialog tabs: {0}", string.Join(", ", tabs.TabPages.Cast<TabPage>().Select(t => t.Text)));
            // the message of a finished execute comes while the tab's programs are locked
            EventHandler<ShownMessageEventArgs> whileLocked = (s, e) =>
            {
                // Only the finished-execute message is acted on, matched by its ending with an
                // ordinal comparison. Every other message passes through.
                if (e.Text.EndsWith("の同期が正常に終了しました。", StringComparison.Ordinal))
                {
                    JkAutoIntegrationJobs.PrintProgramLocks(host, "  program locks while executing");
                }
            };
            // The handler is attached for this dialog only and detached after the last tab.
            MessageBoxRecord.Shown += whileLocked;
            // Tabs are handled in s_Tabs order, not in the dialog's order.
            foreach (var (master, tabName, pageName) in s_Tabs)
            {
                var tab = UiScript.Field<TabPage>(dialog, tabName);
                // A tab that is in sync is absent from TabPages, though its field still exists. It
                // is skipped: no rows are printed and nothing is executed.
                if (!tabs.TabPages.Contains(tab))
                {
                    continue;
                }
                var page = SelectTab(dialog, tabName, pageName);
                var table = UiScript.Field<TormetoTable>(page, "TableMain");
                host.Output.WriteLine("tab {0}:", tab.Text);
                PrintRows(host, table);
                // A master with no choices in the data file is executed with the operations the
                // dialog set on its rows.
                host.Data.DataSync.Choices.TryGetValue(master, out var choices);
                (choices ?? new List<string>()).ForEach(choice => Choose(host, table, choice));
                // The OK button is found by the name each page keeps in its OkButtonName field.
                UiScript.Click((Button)page.Controls.Find(UiScript.Field<string>(page, "OkButtonName"), true).Single());
                PrintSides(host, master, controller);
                JkAutoIntegrationJobs.PrintProgramLocks(host, "  program locks after");
            }
            MessageBoxRecord.Shown -= whileLocked;
        }

        /// <summary>With a shots folder as the verb's argument, saves a picture of the dialog there under its type name.</summary>
        private static void Shoot(string[] args, Form dialog)
        {
            // Without an argument no picture is taken. When given, args[0] is the folder.
            if (args.Length > 0)
            {
                // the dialogs open under the button or where the profile says: a picture is taken of the screen
                dialog.Location = System.Drawing.Point.Empty;
                // The picture is named after the dialog type, so a second dialog of the same type
                // overwrites it.
                UiScript.Screenshot(dialog, System.IO.Path.Combine(args[0], dialog.GetType().Name + ".png"));
            }
        }

        /// <summary>Brings a tab of the sync dialog to the front and returns its page.</summary>
        private static UserControl SelectTab(Form dialog, string tabName, string pageName)
        {
            UiScript.Field<TabControl>(dialog, "TabMain").SelectedTab = UiScript.Field<TabPage>(dialog, tabName);
            // DoEvents lets the tab change be processed before the page is read.
            Application.DoEvents();
            return UiScript.Field<UserControl>(dialog, pageName);
        }

        /// <summary>Prints the rows of a table or view: each row's cells in the column order.</summary>
        private static void PrintRows(HostContext host, TormetoView table)
        {
            var cellNames = table.BodyColumns.SelectMany(column => column.Cells).Select(cell => cell.Name).ToList();
            for (int row = 0; row < table.DataRowCount; row++)
            {
                // A null cell prints as empty, so every line keeps the same column count.
                host.Output.WriteLine("  | {0}", string.Join(" | ", cellNames.Select(name => table.GetCellValue(row, name)?.ToString() ?? string.Empty)));
            }
        }

        /// <summary>Picks an operation in the reflect cell of the rows whose text starts with the choice's row text ("row text=operation text").</summary>
        private static void Choose(HostContext host, TormetoTable table, string choice)
        {
            // A choice has the form "row text=operation text", so "0001=X" gives ["0001", "X"]. A
            // choice without '=' has no parts[1] and throws once a row matches. Text after a
            // second '=' is ignored.
            var parts = choice.Split('=');
            var cells = table.BodyColumns.SelectMany(column => column.Cells).ToList();
            // The first combo box cell of the table is taken as the reflect cell.
            var comboCell = cells.First(cell => cell.CellType == CellType.ComboBox);
            var grid = UiScript.Field<DataGridView>(table, "m_Grid");
            for (int row = 0; row < table.DataRowCount; row++)
            {
                // Every row that has any cell starting with the row text gets the operation, not
                // only the first such row.
                if (cells.Any(cell => (table.GetCellValue(row, cell.Name)?.ToString() ?? string.Empty).StartsWith(parts[0], StringComparison.Ordinal)))
                {
                    // the person moves to the row's reflect cell (its choices are set for the row) and picks one
                    table.SetCellFocus(row, comboCell.Name);
                    var options = (object[])comboCell.SelectItems;
                    // Items are matched by their ToString text. A missing item stops the run, and
                    // the message lists what was offered.
                    var item = options.FirstOrDefault(option => option.ToString() == parts[1])
                        ?? throw new InvalidOperationException(string.Format("{0} is not offered for {1} (offered: {2})", parts[1], parts[0], string.Join(", ", options)));
                    // what the grid does when the person picks an item of the cell's list
                    var picked = new DataGridViewCellValueEventArgs(grid.Columns[comboCell.Name].Index, row) { Value = item };
                    // Grid_CellValuePushed is private and found by name. If it were renamed,
                    // GetMethod would return null and Invoke would throw NullReferenceException.
                    typeof(TormetoView).GetMethod("Grid_CellValuePushed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(table, new object[] { grid, picked });
                    host.Output.WriteLine("  chose {0}: {1}", parts[0], table.GetCellValue(row, comboCell.Name));
                }
            }
        }

        /// <summary>Prints Pay's and Jk's rows of the master with their sync ids.</summary>
        private static void PrintSides(HostContext host, string master, JkAutoIntegrationController controller)
        {
            // "Staff" and any master not listed fall to the default. StaffReserve prints the staff
            // and then Pay's reserves.
            switch (master)
            {
                case "Comp":
                    JkAutoIntegrationJobs.PrintComp(host, controller);
                    break;
                case "Post":
                    JkAutoIntegrationJobs.PrintPosts(host, controller);
                    break;
                case "PayItemName":
                    JkAutoIntegrationJobs.PrintPayItemNames(host, controller);
                    break;
                case "Org":
                    JkAutoIntegrationJobs.PrintOrgs(host, controller);
                    break;
                case "StaffReserve":
                    JkAutoIntegrationJobs.PrintStaff(host, controller);
                    host.Output.WriteLine("  Pay reserves: {0}", string.Join(", ", PayServer.Table<BEShainReserve>().Find().Select(r => $"{r.ShainId} {r.ItemType} {r.Content} {r.AnnounceDay}")));
                    break;
                default:
                    JkAutoIntegrationJobs.PrintStaff(host, controller);
                    break;
            }
        }
    }
}
