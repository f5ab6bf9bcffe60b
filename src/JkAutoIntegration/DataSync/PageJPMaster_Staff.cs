/*
 * Fills the staff page of the sync dialog, with its own StaffListTableManager in place of the
 * generic one. SetValues expands each staff member's sync info into one key row followed by one
 * row for each staff master type other than the reservation ones, and keeps check marks across
 * reloads. The static ValidateValues collects flags for staff that cannot be synced, keyed by pay
 * staff Id and the other side's Id. RemoveInvalidData then drops those staff from an ExecuteInfo,
 * so the flags must be stored in executeInfo.InvalidData first. Button clicks and row reference
 * buttons come back out as page events for the dialog to handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 連動データの同期ダイアログのページ：社員（外国人在留資格情報を除く社員系のマスター）
    /// </summary>
    internal class PageJPMaster_Staff : PageJPMasterBase
    {
        #region インスタンス変数

        /// <summary>事前確認ボタン</summary>
        private readonly TormetoButton ButtonCheckInAdvance;

        #endregion
        #region コンストラクタ

        public PageJPMaster_Staff()
        {
            // The manager must exist before InitializeTable and the event subscription. The setter
            // stores it in the base property, so base-class code and this page share one instance.
            this.TableManager = new StaffListTableManager(this.TableMain);
            this.TableManager.InitializeTable(JPDataSyncTableTool.ColumnCreators_Staff);
            // Re-raises the table's button-cell click with the page as sender and the original
            // RowEventArgs.
            this.TableManager.ClickButtonCell += (sender, e) => this.ClickStaffRefButton?.Invoke(this, e);
            this.ButtonCheckInAdvance = this.AddButton("ButtonCheckInAdvance", "事前確認", (sender, e) => this.ClickCheckInAdvance?.Invoke(this, e));
        }

        #endregion
        #region プロパティ

        /// <summary>表の制御</summary>
        private new StaffListTableManager TableManager
        {
            // The cast holds only while the base property holds a StaffListTableManager, which the
            // constructor guarantees.
            get { return (StaffListTableManager)base.TableManager; }
            set { base.TableManager = value; }
        }

        /// <summary>事前確認ボタンの左下の位置（画面座標）</summary>
        public Point ButtonCheckInAdvanceUnder
        {
            get { return GetScreenPointUnder(this.ButtonCheckInAdvance); }
        }

        #endregion
        #region メソッド

        /// <summary>
        /// 同期情報を表に設定します。
        /// </summary>
        /// <param name="list">同期情報リスト</param>
        /// <param name="calledOnLoad">初回の呼び出しか</param>
        public void SetValues(List<BESyncInfo<BEShainInformation, BEJPStaff>> list, bool calledOnLoad)
        {
            var rowList = new List<IRowData>();
            // Each staff member adds several rows, so rowList is longer than list. For example,
            // two staff with three master types each give eight rows.
            list.ForEach(entity => rowList.AddRange(this.ConvertToRowData(entity)));

            // 初回呼出時以外は表示内容にかかわらずチェック状態を保持する
            if (!calledOnLoad)
            {
                // Runs before the new collection replaces the table contents, while the current
                // rows and their check marks are still loaded.
                this.TableManager.SetCurrentChecked(rowList);
            }

            // The collection pairs the sync infos with their rows so the manager can map checked
            // rows back to staff.
            this.TableManager.SetValues(new RowSyncInfoCollection<BEShainInformation, BEJPStaff>(list, rowList));
        }

        /// <summary>
        /// 1人の社員をキー行と社員系マスターごとの行に変換します。
        /// </summary>
        /// <param name="entity">社員の同期情報</param>
        /// <returns>表示用の行</returns>
        private List<IRowData> ConvertToRowData(BESyncInfo<BEShainInformation, BEJPStaff> entity)
        {
            // These stay null for a side the staff member is missing from. Every row of one staff
            // member carries the same pair, which ties the detail rows to their key row.
            var payId = entity.PayEntity?.Id;
            var jkId = entity.JkEntity?.Id;
            var list = new List<IRowData>();

            // 一致キー行
            list.Add(new StaffKeyRow(payId, jkId)
            {
                PaySortKey = entity.PayEntity?.Shain.Code,
                JkSortKey = entity.JkEntity?.Code,
                ItemName = entity.PayEntity != null ? JPDataSyncTool.GetShainDisplayName(entity.PayEntity) : JPDataSyncTool.GetStaffName(entity.JkEntity),
                DisplayTextPay = entity.PayEntity == null ? "-" : JPDataSyncTool.GetShainDisplayName(entity.PayEntity),
                DisplayTextJk = entity.JkEntity == null ? "-" : JPDataSyncTool.GetStaffName(entity.JkEntity),
            });

            // 社員系マスターごとの行
            foreach (var content in JPDataSyncTool.GetStaffNotReserveContentList(entity).OrderBy(target => JPDataSyncTool.GetStaffMasterTypeOrder(target.MasterType)))
            {
                var state = JPDataSyncTool.GetStaffState(content.MasterType, entity);
                StaffRow row;
                switch (content.MasterType)
                {
                    case JPIntegrationMasterType.StaffPay:
                        // Staff pay rows also get the content itself and the state twice. Family
                        // rows get the state twice. Every other master type gets the plain
                        // StaffRow.
                        row = new StaffRow_StaffPay(payId, jkId, state, state, content);
                        break;
                    case JPIntegrationMasterType.StaffFamily:
                        row = new StaffRow_StaffFamily(payId, jkId, state, state);
                        break;
                    default:
                        row = new StaffRow(content.MasterType, payId, jkId, state);
                        break;
                }
                // The initial operation is set after construction, so it applies to every row type
                // alike.
                row.ReflectOperation = JPDataSyncTool.GetStaffInitialReflectOperation(content.MasterType, entity);
                list.Add(row);
            }

            return list;
        }

        /// <summary>チェック有りの同期情報を返します。</summary>
        public List<BESyncInfo<BEShainInformation, BEJPStaff>> RetrieveSelectedValues()
        {
            return this.TableManager.RetrieveSelectedValues();
        }

        /// <summary>すべての同期情報を返します。</summary>
        public List<BESyncInfo<BEShainInformation, BEJPStaff>> RetrieveAllValues()
        {
            return this.TableManager.RetrieveAllValues();
        }

        /// <summary>指定の行の社員の詳細表示の条件を返します。</summary>
        public StaffDetailCondition GetStaffDetailCondition(int rowIndex)
        {
            return this.TableManager.GetStaffDetailCondition(rowIndex);
        }

        /// <summary>指定の行の前の社員の詳細表示の条件を返します。</summary>
        public StaffDetailCondition GetPreviousDetailCondition(int rowIndex)
        {
            return this.TableManager.GetPreviousDetailCondition(rowIndex);
        }

        /// <summary>指定の行の次の社員の詳細表示の条件を返します。</summary>
        public StaffDetailCondition GetNextDetailCondition(int rowIndex)
        {
            return this.TableManager.GetNextDetailCondition(rowIndex);
        }

        #endregion
        #region 不正データ

        /// <summary>
        /// 同期できない社員（給与の適用期間の不一致、連動する配偶者の重複）を社員ごとの種類で返します。
        /// </summary>
        /// <param name="entityList">実行対象の社員の同期情報</param>
        /// <returns>同期できない社員の情報</returns>
        public static InvalidData ValidateValues(List<BESyncInfo<BEShainInformation, BEJPStaff>> entityList)
        {
            // A null list gives an empty result rather than an exception.
            var invalidData = new InvalidData();
            (entityList ?? new List<BESyncInfo<BEShainInformation, BEJPStaff>>()).ForEach(entity =>
            {
                var flags = StaffInvalidDataFlags.None;
                // Each check runs only when that master type has unsynced content. A staff member
                // failing both checks gets both flags, StaffPayTerm | DuplicateIntegrationSpouse.
                if (entity.UnsyncContentDict.ContainsKey(JPIntegrationMasterType.StaffPay)
                    && JPDataSyncTool.CheckOperationStaffPay(entity) != StaffPayErrorType.None)
                {
                    flags |= StaffInvalidDataFlags.StaffPayTerm;
                }
                if (entity.UnsyncContentDict.ContainsKey(JPIntegrationMasterType.StaffFamily)
                    && !JPDataSyncTool.CheckOperationSpouse(entity))
                {
                    flags |= StaffInvalidDataFlags.DuplicateIntegrationSpouse;
                }
                if (flags != StaffInvalidDataFlags.None)
                {
                    // The key uses PayEntity.Shain.Id, not the PayEntity.Id used for rows. Two
                    // staff members with equal keys leave only the later one's flags.
                    invalidData.StaffInvalidDataFlagsDict[new JPKeys(entity.PayEntity?.Shain.Id, entity.JkEntity?.Id)] = flags;
                }
            });
            return invalidData;
        }

        /// <summary>
        /// 同期できない社員を実行対象から除きます。
        /// </summary>
        /// <param name="executeInfo">実行情報（InvalidData に同期できない社員が設定済み）</param>
        public static void RemoveInvalidData(ExecuteInfo executeInfo)
        {
            // Builds the key the same way as ValidateValues, so staff with no flags, including
            // those lacking the checked content, stay in the list.
            executeInfo.TargetContainer.ShainInfoEntityList.RemoveAll(entity =>
                executeInfo.InvalidData.StaffInvalidDataFlagsDict.ContainsKey(new JPKeys(entity.PayEntity?.Shain.Id, entity.JkEntity?.Id)));
        }

        #endregion
        #region イベント

        /// <summary>社員の参照ボタンがクリックされたときに発生します。</summary>
        public event EventHandler<RowEventArgs> ClickStaffRefButton;

        /// <summary>事前確認ボタンがクリックされたときに発生します。</summary>
        public event EventHandler ClickCheckInAdvance;

        #endregion
    }
}
