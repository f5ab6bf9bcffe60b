using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection;
using TORMETO.UITools;

namespace PayHost
{
    /// <summary>
    /// Job of the staff connection: the Pay staff that have no partner in Jk are listed, and the person at the
    /// screen corrects each of them in the individual dialog (connect to the existing Jk staff, create a new Jk staff,
    /// delete the Pay staff, or change the code and create a new Jk staff).
    /// </summary>
    public static class StaffConnectionJobs
    {
        /// <summary>
        /// staffconn [data] [shots-folder]: ExecuteStaffConnect for the unpaired Pay staff, each row handled as the data file's
        /// Choices say; prints the state, the changes on both sides, the operation log and the messages shown. With a
        /// folder, a picture of each dialog is saved there.
        /// </summary>
        public static int StaffConn(HostContext host, string[] args)
        {
            var output = host.Output;
            var data = host.Data;
            // args[0] is the picture folder; without it no pictures are saved.
            var shots = args.Length > 0 ? args[0] : null;
            LoadStaffConnection(data);
            var clientInfo = data.JkClient.ToClientProcessInfo();
            using (var controller = new JkAutoIntegrationController(clientInfo))
            {
                var initialized = controller.Initialize();
                // StartUpWithLockProgram runs only after a successful Initialize; otherwise the
                // failed Initialize result is printed and the job returns 2.
                var started = initialized.Status == BusinessStatus.Success ? controller.StartUpWithLockProgram(data.JkClient.LockMasters) : initialized;
                output.WriteLine("start: {0}", JkAutoIntegrationJobs.Outcome(started));
                if (started.Status != BusinessStatus.Success)
                {
                    return 2;
                }
                // A staff counts as paired only when a staff sync row has PairMasterId above zero,
                // so the rows FillStaffSyncIds adds without a pair leave it unpaired.
                var pairedIds = new HashSet<int>(PayServer.Table<BEJPMasterSync>().Find(sync => sync.MasterType == JPIntegrationMasterType.Staff && sync.PairMasterId > 0).Select(sync => sync.MasterId));
                // One list step and one individual step are queued per staff, in this code order.
                var targets = PayServer.Table<BEShainInformation>().Find().Where(shain => !pairedIds.Contains(shain.Id)).OrderBy(shain => shain.Shain.Code).ToList();
                output.WriteLine("unpaired Pay staff: {0}", string.Join(", ", targets.Select(shain => shain.Shain.Code + " " + shain.Shain.Name)));

                // Counted before the run so that Skip(logBefore) later prints only the entries
                // written during it.
                var logBefore = PayServer.Table<OperationLogEntry>().Find().Count;
                var connection = new JPStaffConnectionController(clientInfo, controller);
                var state = StaffConnectionState.NotShown;
                var script = new UiScript(text => true);
                bool first = true;
                foreach (var target in targets)
                {
                    var code = target.Shain.Code;
                    // A code missing from Choices leaves choice null, and Choose then closes the
                    // dialog without choosing.
                    data.StaffConnection.Choices.TryGetValue(code, out var choice);
                    // Copied per staff because the steps run later, when first is already false.
                    bool isFirst = first;
                    // Pictures are taken only for the first staff, so each file name is written
                    // once.
                    bool shoot = first && shots != null;
                    script.Then("StaffConnectionListDialog", form =>
                    {
                        if (isFirst)
                        {
                            output.WriteLine("guide: {0}", UiScript.Field<Control>(form, "GuideLabel").Text.Replace(Environment.NewLine, " "));
                        }
                        if (shoot)
                        {
                            UiScript.Screenshot(form, Path.Combine(shots, "StaffConnectionListDialog.png"));
                        }
                        // Throws when the code is not in the list.
                        SelectRow(form, code);
                        output.WriteLine("correct {0}: {1}", code, choice);
                        UiScript.ClickOk(form);
                    });
                    script.Then("StaffConnectionIndividualDialog", form =>
                    {
                        if (shoot)
                        {
                            UiScript.Screenshot(form, Path.Combine(shots, "StaffConnectionIndividualDialog.png"));
                        }
                        Choose(host, form, choice);
                    });
                    first = false;
                }
                script.Run(() =>
                {
                    // Called inside Run so that the queued steps answer the dialogs it opens.
                    state = connection.ExecuteStaffConnect(null, targets.Select(shain => shain.Id).ToList(), false);
                    // what the Pay program (JPDataSyncController) shows once every staff is connected
                    if (state == StaffConnectionState.Shown)
                    {
                        TormetoMessageBox.ShowInformation(null, "社員の関連付けが完了しました。", clientInfo.Caption);
                    }
                });
                script.Log.ToList().ForEach(line => output.WriteLine("  " + line));
                if (script.Failure != null)
                {
                    output.WriteLine("failure: " + script.Failure);
                }
                output.WriteLine("state: {0}", state);
                output.WriteLine("CodeChangedShainList: {0}", string.Join(", ", connection.CodeChangedShainList.Select(shain => shain.Id + "=" + shain.Shain.Code)));
                output.WriteLine("ErasedShainIdList: {0}", string.Join(", ", connection.ErasedShainIdList));
                output.WriteLine("CreatedStaffList: {0}", string.Join(", ", connection.CreatedStaffList.Select(staff => staff.Id + "=" + staff.Code)));
                output.WriteLine("UpdatedMasterSyncPay: {0}", string.Join(", ", connection.UpdatedMasterSyncPay.Select(sync => sync.MasterType + " " + sync.MasterId + "->" + sync.PairMasterId)));
                output.WriteLine("UpdatedMasterSyncJk: {0}", string.Join(", ", connection.UpdatedMasterSyncJk.Select(sync => sync.MasterType + " " + sync.MasterId + "->" + sync.PairMasterId)));
                output.WriteLine("Pay staff now: {0}", string.Join(", ", PayServer.Table<BEShainInformation>().Find().OrderBy(shain => shain.Id).Select(shain => shain.Id + "=" + shain.Shain.Code)));
                foreach (var entry in PayServer.Table<OperationLogEntry>().Find().Skip(logBefore))
                {
                    output.WriteLine("operation log: {0} {1} {2}", entry.Log.ProgramName, entry.Log.Type, entry.Log.Summary);
                }
                controller.Shutdown();
                // 0 when the script ran through and 1 on a script failure; 2 is returned earlier
                // when start-up fails.
                return script.Failure == null ? 0 : 1;
            }
        }

        /// <summary>Puts the Pay program's data, the unpaired staff of the data file and their Jk staff into the stand-ins.</summary>
        internal static void LoadStaffConnection(HostData data)
        {
            JkAutoIntegrationJobs.LoadPay(data);
            // Created before FillStaffSyncIds so that these staff also get their sync rows.
            data.StaffConnection.Shain.ForEach(shain => PayServer.Table<BEShainInformation>().Create(shain));
            FillStaffSyncIds(data);
            PayServer.Table<BEPayAreaUser>().Create(data.StaffConnection.PayAreaUser);
            // Null ids are looked up as empty strings; when no JkApplication is found, area is
            // null and no Jk staff is loaded.
            var area = (IntegrationRegistry.Find(data.JkClient.IntegrationAppId ?? string.Empty) as JkApplication)?.GetDataArea(data.JinjiRendo.DatabaseName ?? string.Empty);
            data.StaffConnection.JkStaff.ForEach(staff => area?.Load("JPStaff", IntegrationHelper.SerializeToXml(staff)));
        }

        /// <summary>Pay keeps a sync id for every staff master of every staff: the rows the data file leaves out are added, with no pair.</summary>
        internal static void FillStaffSyncIds(HostData data)
        {
            // Pay keeps a sync id for every staff master of every staff: the rows the data file leaves out have no pair
            var syncs = PayServer.Table<BEJPMasterSync>().Find();
            var added = new List<BEJPMasterSync>();
            foreach (var shain in PayServer.Table<BEShainInformation>().Find())
            {
                // Checked against the rows read once before the loop; only the types with no row
                // for this staff are added.
                foreach (var masterType in BEShainInformation.StaffJPIntegrationMasterTypes.Where(type => !syncs.Any(sync => sync.MasterType == type && sync.MasterId == shain.Id)))
                {
                    added.Add(new BEJPMasterSync { MasterType = masterType, MasterId = shain.Id, SyncId = Guid.NewGuid(), UpdateTime = shain.UpdateTime });
                    // The staff keeps the same SyncId as its new row; Modify saves every staff,
                    // even when nothing was added.
                    shain.ShainSyncIdDictionary[masterType] = added.Last().SyncId;
                }
                PayServer.Table<BEShainInformation>().Modify(shain, out _);
            }
            // All new rows go in one batch after the loop; the list is empty when every staff
            // already had its rows.
            new CPJPMasterSync().BatchModifyNotAutoSetUpdateTime(data.JkClient.CallerId, added);
        }

        /// <summary>Selects the row of the staff code in the list.</summary>
        internal static void SelectRow(Form form, string code)
        {
            var list = UiScript.Field<ListView>(form, "ListViewTargetShain");
            // The list is virtual, so VirtualListSize is the row count and rows are fetched by
            // index; the code is matched exactly against the second column.
            for (int i = 0; i < list.VirtualListSize; i++)
            {
                if (list.Items[i].SubItems[1].Text == code)
                {
                    // Cleared first so that only this row ends up selected.
                    list.SelectedIndices.Clear();
                    list.SelectedIndices.Add(i);
                    return;
                }
            }
            throw new InvalidOperationException("no row for " + code);
        }

        /// <summary>Does in the individual dialog what the choice says.</summary>
        internal static void Choose(HostContext host, Form form, string choice)
        {
            // The Jk label text is printed only while it is visible, and "-" otherwise.
            host.Output.WriteLine("  dialog: Pay [{0}] Jk [{1}] guide [{2}]", UiScript.Field<Control>(form, "LabelPayShain").Text,
                UiScript.Field<Control>(form, "LabelJkShain").Visible ? UiScript.Field<Control>(form, "LabelJkShain").Text : "-",
                UiScript.Field<Control>(form, "GuideLabelConnection").Text.Replace(Environment.NewLine, " "));
            switch (choice)
            {
                case "connect":
                    UiScript.Field<RadioButton>(form, "RadioButtonConnection").Checked = true;
                    UiScript.ClickOk(form);
                    break;
                case "new":
                    UiScript.Field<RadioButton>(form, "RadioButtonNew").Checked = true;
                    UiScript.ClickOk(form);
                    break;
                case "delete":
                    // Delete acts through its own button, with no OK click.
                    UiScript.Field<Button>(form, "ButtonDelete").PerformClick();
                    break;
                case "code":
                    UiScript.Field<RadioButton>(form, "RadioButtonNewCode").Checked = true;
                    // Each new code is tried in order until OK is accepted; a rejected code leaves
                    // the dialog open for the next one, and when all are rejected the dialog stays
                    // open.
                    foreach (var newCode in host.Data.StaffConnection.NewCodes)
                    {
                        // Stops once the dialog has closed, for example after an accepted code.
                        if (form.IsDisposed || !form.Visible)
                        {
                            break;
                        }
                        host.Output.WriteLine("  new code: '{0}'", newCode);
                        UiScript.SetText(form, "TextBoxNewCode", newCode);
                        UiScript.ClickOk(form);
                        if (form.DialogResult == DialogResult.OK)
                        {
                            break;
                        }
                    }
                    break;
                default:
                    // An unknown or missing choice closes the dialog without a correction.
                    form.Close();
                    break;
            }
        }
    }
}
