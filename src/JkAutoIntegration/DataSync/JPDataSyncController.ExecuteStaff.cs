/*
 * Synchronizes department masters and employee data between the payroll side (Pay) and the
 * counterpart product (Jk), and drives the employee detail dialog. Department sync checks
 * constraints, converts the payroll tree, batch-updates the counterpart departments, and then
 * records sync rows that tie each payroll/counterpart pair together with a shared GUID. Employee
 * sync runs inside a wait dialog. It prepares the targets, stamps sync IDs onto each entity, and
 * then runs erase, modify and create in that order, stopping on cancel or at the first failure.
 * Reference images are fetched on demand before details are shown or an employee is created on the
 * other side.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.Controls;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClientProxy;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync {
	/// <summary>
	/// 給与PCA給振連動用の連動データの同期を制御するコントローラクラスです。
	/// </summary>
    public partial class JPDataSyncController {
		#region 部課強制

        /// <summary>
        /// 指定の情報を元に相手製品の部課マスターに対して一括更新を行います。
        /// </summary>
        /// <param name="allTreeBumonList">給与の部課ツリー全体のリスト</param>
        /// <param name="payMasterSyncList">給与部課同期情報リスト</param>
        /// <returns>一括更新結果</returns>
        private BusinessEntityBatchModifyResult<List<BEBumon>> BatchModifyOrgCore(List<BEBumon> allTreeBumonList, List<BEJPMasterSync> payMasterSyncList) {
          // The result carries either error info or, on success, the same payroll tree list that
          // was passed in.
          var target = new BusinessEntityBatchModifyResult<List<BEBumon>>();

			// 給与の部課ツリー全体のリスト、給与部課同期情報リストの一括更新制約チェックを行います。
            var checkResult = m_JkIntegrationController.CheckConstraintsOrg(allTreeBumonList, payMasterSyncList);
            // Nothing is converted or sent to the counterpart product unless the constraint check
            // passes first.
            if (checkResult.Status != BusinessStatus.Success) {
                target.SetErrorInfo(checkResult.ErrorCode, checkResult.ErrorMessage);
                return target;
            }

            // 給与の部課ツリー全体のリスト、給与部課同期情報リストのコピー変換処理を行い、相手製品の部課一覧を取得します。
            var orgJkList = m_JkIntegrationController.CopyToOrg(allTreeBumonList, payMasterSyncList);

            // 相手製品の部課一覧の一括更新を行います。
            var bulkLinkMasterResult = m_JkIntegrationController.BatchUpdateOrg(orgJkList);
            if (bulkLinkMasterResult.Status != BusinessStatus.Success) {
                target.SetErrorInfo(bulkLinkMasterResult.ErrorCode, bulkLinkMasterResult.ErrorMessage);
                return target;
            }

            // On success the caller gets back the input payroll tree itself, not the converted
            // counterpart list.
            target.Target = allTreeBumonList;

            return target;
        }

        /// <summary>
        /// 指定の情報を元に給与部課同期情報を登録します。
        /// </summary>
        /// <param name="state">作業者状態情報</param>
        /// <param name="bumonList">給与の部課ツリー全体のリスト</param>
        /// <param name="operationDict">連動操作ディクショナリ</param>
        /// <returns>更新に成功したかどうかを返します。</returns>
        private bool UpdateOrgMasterSync(CurrentWorkerState state, List<BEBumon> bumonList, Dictionary<int, SyncOperationType> operationDict) {
            // Payroll-side and counterpart-side sync rows are collected separately and written
            // together in one batch at the end.
            var allPaySyncList = new List<BEJPMasterSync>();
            var allJkSyncList = new List<BEJPMasterSync>();

            // 給与の部課のIdと相手製品の部課のIdの組み合わせごとに処理を行います。
            foreach (var keyValue in this.m_JkIntegrationController.GetMasterIdDictionaryOrg(BEBumon.GetParallel(bumonList).ToList())) {
                var payId = keyValue.Key;
                var jkId = keyValue.Value;

				// 相手製品の部課が登録済みの時、共通のグローバルユニークID (GUID) を生成し、
				// 給与と相手製品の部課同期情報を作成します。
                if (BEJPMasterSync.GetJPPairMasterIdState(jkId) == JPPairMasterIdState.Pair) {
                    // A single GUID is shared by the payroll row and the counterpart row, which is
                    // what links the two records of a pair.
                    var sharedGuid = Guid.NewGuid();
                    allPaySyncList.Add(CreateJPMasterSyncPay(JPIntegrationMasterType.Org, payId, jkId, sharedGuid));
                    allJkSyncList.Add(CreateJPMasterSyncJk(JPIntegrationMasterType.Org, payId, jkId, sharedGuid));
                }

                // 相手製品の部課が未登録で、連動対象外にする操作が指定されていない場合に、例外発生処理を行います。
                else {
                    // A payroll department whose counterpart is not registered throws only when
                    // operationDict holds an entry for it that is not WithoutIntegration. A
                    // department with no entry at all is skipped silently.
                    var operationType = SyncOperationType.None;
                    if (operationDict.TryGetValue(payId, out operationType) && operationType != SyncOperationType.WithoutIntegration) {
                        throw new InvalidOperationException("連動対象外にする給与の部門以外の部門ですが、相手製品マスターが設定されていません。");
                    }
                }
            }

            // 連動操作ディクショナリにおいて、連動対象外が設定されている場合に、給与部課同期情報の作成処理を行います。
            foreach (var operateSyncState in operationDict) {
                // Every department marked WithoutIntegration gets a payroll-only sync row with
                // counterpart id -1 and a fresh GUID, so no counterpart row is created for it.
                if (operateSyncState.Value == SyncOperationType.WithoutIntegration) {
                    allPaySyncList.Add(CreateJPMasterSyncPay(JPIntegrationMasterType.Org, operateSyncState.Key, -1, Guid.NewGuid()));
                }
            }
            // 指定の給与部課同期情報リスト、相手部課同期情報リストを使って、給与部課同期情報一括更新処理を行います。
            var updateResult = UpdateJPMasterSync(allPaySyncList, allJkSyncList);
            // On failure the error is stored on state for the caller to show, and nothing is
            // returned except false.
            if (updateResult.Status != BusinessStatus.Success) {
                state.Result = updateResult;
                return false;
            }

            return true;
        }

		#endregion
	
		#region 社員表示/社員登録ボタンクリックイベント
	
		/// <summary>
		/// 社員登録ボタンをクリックした時に呼び出されます。
		/// </summary>
		/// <param name="sender">イベントの発生元のオブジェクト。</param>
		/// <param name="e">行イベントのイベントデータを格納している <see cref="RowEventArgs"/> オブジェクト。</param>
		private void JPDataSyncDialog_ClickStaffRefButton(object sender, RowEventArgs e) {
			var listDialog = (JPDataSyncDialog)sender;

			// The condition holds both the row index and the entity. Images are loaded before the
			// dialog opens, so a failed load shows an error and no dialog appears.
			var condition = listDialog.GetStaffDetailCondition(e.RowIndex);
			if (!this.PrepareToShowDetail(condition.Entity, listDialog)) {
				return;
			}

			this.ShowDetailDialog(condition, listDialog);
		}

		/// <summary>
		/// 社員の詳細取得処理の準備を行います。
		/// </summary>
		/// <param name="targetEntity">個別に表示する社員情報</param>
		/// <param name="owner">オーナーのWindowオブジェクト。</param>
		/// <returns>
		/// 社員の詳細取得処理の準備に成功した場合は true 、それ以外は false を返します。
		/// </returns>
		private bool PrepareToShowDetail(BESyncInfo<BEShainInformation, BEJPStaff> targetEntity, IWin32Window owner) {
			// 対象が無い場合は、表示に必要な画像情報を取得する必要がないため処理を終了します。
			if (targetEntity == null) {
				// A null entity counts as success, so callers still go on to show the dialog or
				// change its target with an empty condition.
				return true;
			}

			// 社員の詳細表示に必要な画像マスターを取得し、給与・給振それぞれの情報から参照イメージのデータを取得します。
			var imageMasterTypeList = targetEntity.UnsyncContentDict.Keys
				.Where(target => JPDataSyncTool.IsStaffImageMasterType(target))
				.ToList();
			// Only unsynced master types that are image types are considered. If there are none,
			// no image is fetched for either side.
			if (imageMasterTypeList.Count > 0) {
				// 給与情報がある場合は社員画像情報を取得します。
				if (targetEntity.PayEntity != null) {
					var retrieveResult = this.RetrieveShainImage(imageMasterTypeList, targetEntity.PayEntity);
					if (retrieveResult.Status != BusinessStatus.Success) {
						// The payroll-side failure goes in the first slot of the two-part result
						// and an empty result goes in the second, so the error box can tell which
						// side failed.
						JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(retrieveResult, new BusinessResult()), Caption);
						return false;
					}
				}

				// 給振情報がある場合は社員画像情報を取得します。
				if (targetEntity.JkEntity != null) {
					var retrieveResult = this.RetrieveStaffImage(imageMasterTypeList, targetEntity.JkEntity);
					if (retrieveResult.Status != BusinessStatus.Success) {
						// Here the slots are reversed: the counterpart-side failure goes in the
						// second slot.
						JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), retrieveResult), Caption);
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// 社員の詳細表示画面を表示します。
		/// </summary>
		/// <param name="condition">社員の詳細表示条件</param>
		/// <param name="owner">オーナーのWindowオブジェクト。</param>
		private void ShowDetailDialog(StaffDetailCondition condition, JPDataSyncDialog owner) {
			// The detail dialog is modal and disposed on close. Its previous, next and execute
			// events are routed back to this controller while it is shown.
			using (var dialog = new JPDataSyncIndividualDialog(condition, m_ClientInfo, m_MasterInfo.Kaisha.Koyomi)) {
				dialog.ClickMovePrevious += this.JPDataSyncIndividualDialog_ClickMovePrevious;
				dialog.ClickMoveNext += this.JPDataSyncIndividualDialog_ClickMoveNext;
				dialog.ClickExecute += this.JPDataSyncIndividualDialog_ClickExecute;

				dialog.ShowDialog(owner);
			}
		}

		#endregion

		#region 社員の詳細ダイアログから発生するイベント

		/// <summary>
		/// 詳細画面の前へボタンをクリックした時に呼び出されます。
		/// </summary>
		/// <param name="sender">イベントの発生元のオブジェクト。</param>
		/// <param name="e">行イベントのイベントデータを格納している <see cref="RowEventArgs"/> オブジェクト。</param>
		private void JPDataSyncIndividualDialog_ClickMovePrevious(object sender, RowEventArgs e) {
			var detailDialog = (JPDataSyncIndividualDialog)sender;
			// The detail dialog's Owner is assumed to be the list dialog, as set by ShowDialog in
			// ShowDetailDialog.
			var listDialog = (JPDataSyncDialog)detailDialog.Owner;

			detailDialog.WaitCursorScope(() => {
				// The list dialog resolves the previous row relative to the current index. If
				// image loading fails, the focus and the shown entity stay unchanged.
				var condition = listDialog.GetPreviousDetailCondition(e.RowIndex);
				if (!this.PrepareToShowDetail(condition.Entity, detailDialog)) {
					return;
				}

				// The list row is focused only after the images load, so the list and the detail
				// dialog stay on the same employee.
				listDialog.FocusRow(DataSyncMasterType.Staff, condition.RowIndex);
				detailDialog.ChangeTargetEntity(condition);
			});
		}

		/// <summary>
		/// 詳細画面の次へボタンをクリックした時に呼び出されます。
		/// </summary>
		/// <param name="sender">イベントの発生元のオブジェクト。</param>
		/// <param name="e">行イベントのイベントデータを格納している <see cref="RowEventArgs"/> オブジェクト。</param>
		private void JPDataSyncIndividualDialog_ClickMoveNext(object sender, RowEventArgs e) {
			var detailDialog = (JPDataSyncIndividualDialog)sender;
			var listDialog = (JPDataSyncDialog)detailDialog.Owner;

			detailDialog.WaitCursorScope(() => {
				// Same flow as the previous handler, using the next row instead.
				var condition = listDialog.GetNextDetailCondition(e.RowIndex);
				if (!this.PrepareToShowDetail(condition.Entity, detailDialog)) {
					return;
				}

				listDialog.FocusRow(DataSyncMasterType.Staff, condition.RowIndex);
				detailDialog.ChangeTargetEntity(condition);
			});
		}

		/// <summary>
		/// 詳細画面の実行ボタンをクリックした時に呼び出されます。
		/// </summary>
		/// <param name="sender">イベントの発生元のオブジェクト。</param>
		/// <param name="e">イベントデータを格納しているオブジェクト。</param>
		private void JPDataSyncIndividualDialog_ClickExecute(object sender, StaffDetailEventArgs e) {
			// The run works on the object returned by Clone rather than on the entity held by the
			// dialog's condition. The container holds just this one employee.
			var targetContainer = new SyncInfoContainer {
				ShainInfoEntityList = new List<BESyncInfo<BEShainInformation, BEJPStaff>> {
					(BESyncInfo<BEShainInformation, BEJPStaff>)e.Condition.Entity.Clone()
				}
			};

			var detailDialog = (JPDataSyncIndividualDialog)sender;
			var listDialog = (JPDataSyncDialog)detailDialog.Owner;

			var executeInfo = new ExecuteInfo(DataSyncMasterType.Staff) {
				TargetContainer = targetContainer,
			};

			// The program lock is taken before the confirmation prompt. A false return from either
			// step ends the handler with no execution.
			if (!this.LockProgramAsync(detailDialog, executeInfo.DataSyncMasterType)) {
				return;
			}

			if (!this.ConfirmExecuteForStaffDetail(detailDialog, executeInfo)) {
				return;
			}

			var executedResult = this.Execute(listDialog, executeInfo);

			// If any target failed, the condition for the same row is reloaded and shown again,
			// and the continuous-input handling is skipped.
			if (!executedResult.IsTargetAllSucceeded) {
				var condition = listDialog.GetStaffDetailCondition(e.RowIndex);
				detailDialog.ChangeTargetEntity(condition);
				return;
			}

			// The lock is released only for the master types that actually synced, and only on the
			// all-succeeded path.
			var syncedDataSyncMasterTypeList = executedResult.FindSyncedDataSyncMasterTypes().ToList();
			if (syncedDataSyncMasterTypeList.Count > 0) {
				this.UnlockProgramAsync(syncedDataSyncMasterTypeList);
			}

			// 連続入力オプションの場合は、処理対象者を変えた画面を表示し直す
			if (detailDialog.IsContinuousInput) {
				detailDialog.WaitCursorScope(() => {
					// The same row index is read again after execution. If that row now yields no
					// entity, the handler falls back to row 0 and focuses it.
					var condition = listDialog.GetStaffDetailCondition(e.RowIndex);
					if (condition.Entity == null) {
						condition = listDialog.GetStaffDetailCondition(0);
						listDialog.FocusRow(DataSyncMasterType.Staff, condition.RowIndex);
					}

					if (!this.PrepareToShowDetail(condition.Entity, detailDialog)) {
						return;
					}
					detailDialog.ChangeTargetEntity(condition);
				});
			} else {
				// When continuous input is off, the dialog is cleared instead of moving to another
				// employee.
				detailDialog.ChangeTargetEntity(null);
			}
		}

		#endregion

		#region 社員データの実行

		/// <summary>
		/// 社員データを情報を同期させます。
		/// </summary>
		/// <param name="context">待機ダイアログのコンテキスト情報。</param>
		/// <param name="executeState">実行情報の状態。</param>
		private void ExecuteStaff(WaitContext context, object executeState) {
			var state = (StaffWorkerState)executeState;

			// TargetEntities is filled here, and each entity then gets its sync IDs and family
			// operations before the preparation check runs.
			state.PrepareTargetEntities();
			state.TargetEntities.ForEach(entity => this.RetrieveToStaffEntity(entity));
			if (!this.PrepareExecuteStaff(state)) {
				return;
			}

			// The order is fixed: erase first, then modify, then create. Cancellation is checked
			// between steps, and the first step that returns false stops the rest.
			var actionList = new List<Func<bool>> {
				() => this.ExecuteEraseStaff(context, state),
				() => this.ExecuteModifyStaff(context, state),
				() => this.ExecuteCreateStaff(context, state),
			};
			foreach (var action in actionList) {
				if (context.Cancel || state.IsCancel) {
					return;
				}
				if (!action()) {
					return;
				}
			}
		}

		/// <summary>
		/// 社員の表示名を取得します。
		/// </summary>
		/// <param name="entity">取得元のエンティティ。</param>
		/// <returns>社員の表示名。</returns>
		private static string GetStaffName(BESyncInfo<BEShainInformation, BEJPStaff> entity) {
			// The payroll-side display name is preferred. The counterpart name is used only when
			// there is no payroll entity.
			if (entity.PayEntity != null) {
				return JPDataSyncTool.GetShainDisplayName(entity.PayEntity);
			}

			return JPDataSyncTool.GetStaffName(entity.JkEntity);
		}

		/// <summary>
		/// 社員の実行中メッセージを生成します。
		/// </summary>
		/// <param name="entity">取得元のエンティティ。</param>
		/// <returns>社員の実行中メッセージ。</returns>
		private static string GetStaffExecuteContextMessage(BESyncInfo<BEShainInformation, BEJPStaff> entity) {
			// Example: a name of X gives "X の実行中です...", which is shown as the wait dialog message.
			return GetStaffName(entity) + " の実行中です...";
		}

		/// <summary>
		/// 社員情報の削除処理が必要かどうかを返します。
		/// </summary>
		/// <param name="entity">未同期の情報を含む連動対象の情報。</param>
		/// <returns>削除処理が必要な場合は true 、それ以外は false を返します。</returns>
		private bool IsRequiredErase(BESyncInfo<BEShainInformation, BEJPStaff> entity) {
			// Returns true if any unsynced entry is an erase of the staff master itself, or if any
			// of its payroll or family sub-contents is an erase. An empty dictionary gives false.
			return entity.UnsyncContentDict.Any(keyValue => {
				var content = keyValue.Value;

				// 社員情報自体が削除対象の場合は削除処理が必要です。
				if (content.MasterType == JPIntegrationMasterType.Staff && content.OperationType == SyncOperationType.Erase) {
					return true;
				}

				var payOperationTypeList = content.StaffPayContentList
					.Select(target => target.OperationType);
				var jkOperationTypeList = content.StaffFamilyContentList
					.Select(target => target.OperationType);

				// 給与情報または家族情報に削除対象があるかどうかを返します。
				return payOperationTypeList.Concat(jkOperationTypeList).Any(operationType => operationType == SyncOperationType.Erase);
			});
		}

		/// <summary>
		/// 社員情報に同期IDを設定し、家族の連動操作を取得します。
		/// </summary>
		/// <param name="entity">未同期の情報を含む連動対象の情報。</param>
		private void RetrieveToStaffEntity(BESyncInfo<BEShainInformation, BEJPStaff> entity) {
			// For every unsynced master type, each side that exists gets the sync ID for that
			// type. The payroll ID comes from m_PayJPMasterSyncDict, keyed by master type and
			// payroll id, and the counterpart ID comes from the integration controller.
			foreach (var masterType in entity.UnsyncContentDict.Keys) {
				if (entity.PayEntity != null) {
					entity.PayEntity.ShainSyncIdDictionary[masterType] = m_PayJPMasterSyncDict[Tuple.Create(masterType, entity.PayEntity.Id)].SyncId;
				}

				if (entity.JkEntity != null) {
					var syncEntity = m_JkIntegrationController.GetJPMasterSyncStaff(entity.JkEntity.Id, masterType);
					entity.JkEntity.JPMasterSyncId.SetSyncId(masterType, syncEntity.SyncId);
				}
			}

			// 相手製品の社員情報がある場合は、家族の連動操作を取得します。
			if (entity.JkEntity == null) {
				// Family operations exist only for the counterpart side, so an entity with no
				// counterpart employee stops here.
				return;
			}

			BESyncContent unsyncContent;
			// Family operations are filled in only when a StaffFamily entry is among the unsynced
			// contents.
			if (entity.UnsyncContentDict.TryGetValue(JPIntegrationMasterType.StaffFamily, out unsyncContent)) {
				JPDataSyncTool.RetrieveStaffFamilyOperation(entity.JkEntity, unsyncContent.StaffFamilyContentList);
			}
		}

		/// <summary>
		/// 作成対象の社員情報を同期させます。
		/// </summary>
		/// <param name="context">待機ダイアログのコンテキスト情報。</param>
		/// <param name="state">作業者状態情報。</param>
		/// <returns>全て成功した場合は true 、それ以外は false を返します。</returns>
		private bool ExecuteCreateStaff(WaitContext context, StaffWorkerState state) {
			// Each created employee's staff content is added to SuccessEntityList as soon as it
			// succeeds. A failure copies cancel and result up to state and stops the remaining
			// creates.
			foreach (var entity in state.CreateTargetList) {
				if (context.Cancel || state.IsCancel) {
					return false;
				}

				context.Message = GetStaffExecuteContextMessage(entity);
				// Each employee gets a fresh CurrentWorkerState, so one entity's result never
				// leaks into the next one.
				var currentState = new CurrentWorkerState { Owner = context.Owner };
				var content = entity.UnsyncContentDict[JPIntegrationMasterType.Staff];
				if (!this.CreateStaff(currentState, content.DirectionType, entity)) {
					state.IsCancel = currentState.IsCancel;
					state.Result = currentState.Result;
					return false;
				}

				state.SuccessEntityList.Add(content);
			}

			return true;
		}

		/// <summary>
		/// 修正対象の社員情報を同期させます。
		/// </summary>
		/// <param name="context">待機ダイアログのコンテキスト情報。</param>
		/// <param name="state">作業者状態情報。</param>
		/// <returns>全て成功した場合は true 、それ以外は false を返します。</returns>
		private bool ExecuteModifyStaff(WaitContext context, StaffWorkerState state) {
			// コード変更の対象がある場合は、一括でコード変更を行います。
			if (state.ChangeCodeTargetList.Count > 0) {
				// All code changes are done in one batch before any individual modify. A failed
				// batch, or a cancel raised during it, stops the whole modify step.
				if (context.Cancel || state.IsCancel) {
					return false;
				}

				context.Message = ChangeCodeContextMessage;
				var changeCodeState = new CurrentWorkerState { Owner = context.Owner };
				var changeCodeResult = BatchChangeCodeStaffs(changeCodeState, state.ChangeCodeTargetList);
				if (changeCodeResult.Status != BusinessStatus.Success || changeCodeState.IsCancel) {
					state.IsCancel = changeCodeState.IsCancel;
					state.Result = changeCodeState.Result;
					return false;
				}

				// The batch result is merged back into state for the Staff master type only, so
				// that later modifies see the new codes.
				state.UpdateMaster(changeCodeResult.Target, new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff });
				state.ChangeCodeTargetList.ForEach(source => {
					var content = source.UnsyncContentDict[JPIntegrationMasterType.Staff];
					// An entity whose only difference was the code is finished after the batch, so
					// it is counted as a success here.
					if (GetModifyDifferenceFlags(new List<BESyncContent> { content }) == DifferenceFlags.Code) {
						state.SuccessEntityList.Add(content);
					}
				});
			}

			foreach (var entity in state.ModifyTargetList) {
				if (context.Cancel) {
					return false;
				}

				context.Message = GetStaffExecuteContextMessage(entity);
				var currentState = new CurrentWorkerState { Owner = context.Owner };
				// Whatever ModifyStaff reports as succeeded is recorded even when the call fails
				// overall, so partial progress stays in SuccessEntityList.
				var successList = ModifyStaff(currentState, entity);
				state.SuccessEntityList.AddRange(successList);
				if (currentState.Result.Status != BusinessStatus.Success || currentState.IsCancel) {
					state.IsCancel = currentState.IsCancel;
					state.Result = currentState.Result;
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 削除対象の社員情報を同期させます。
		/// </summary>
		/// <param name="context">待機ダイアログのコンテキスト情報。</param>
		/// <param name="state">作業者状態情報。</param>
		/// <returns>全て成功した場合は true 、それ以外は false を返します。</returns>
		private bool ExecuteEraseStaff(WaitContext context, StaffWorkerState state) {
			// Same pattern as create. Each success adds the staff content, and the first failure
			// copies cancel and result to state and stops.
			foreach (var entity in state.EraseTargetList) {
				if (context.Cancel || state.IsCancel) {
					return false;
				}

				context.Message = GetStaffExecuteContextMessage(entity);
				var currentState = new CurrentWorkerState { Owner = context.Owner };
				var content = entity.UnsyncContentDict[JPIntegrationMasterType.Staff];
				if (!EraseStaff(currentState, content.DirectionType, entity.PayEntity, entity.JkEntity)) {
					state.IsCancel = currentState.IsCancel;
					state.Result = currentState.Result;
					return false;
				}

				state.SuccessEntityList.Add(content);
			}

			return true;
		}

		/// <summary>
		/// 社員情報同期実行の準備処理を行います。
		/// </summary>
		/// <param name="state">作業者状態情報。</param>
		/// <returns>社員情報同期実行に成功した場合は true 、それ以外は false を返します。</returns>
		private bool PrepareExecuteStaff(StaffWorkerState state) {
			// Job and Relation master data are fetched only if there is something to create, or a
			// modify that touches family data. Otherwise the method returns true with no call.
			if (state.CreateTargetList.Any()
				|| state.ModifyTargetList.Any(entity => entity.UnsyncContentDict.ContainsKey(JPIntegrationMasterType.StaffFamily))) {
				var findResult = m_JkIntegrationController.FindMasterData(new List<MasterKindDefinitionNumber> {
					MasterKindDefinitionNumber.Job,
					MasterKindDefinitionNumber.Relation
				});
				if (findResult.Status != BusinessStatus.Success) {
					// The lookup failure goes in the second, counterpart-side slot of the result.
					state.Result = new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), findResult);
					return false;
				}
			}

			return true;
		}

		#region 作成

		/// <summary>
		/// 社員情報の作成を行います。
		/// </summary>
		/// <param name="state">作業者状態情報。</param>
		/// <param name="direction">作成先の統合連動状態を表す定義データ値。</param>
		/// <param name="entity">未同期の情報を含む連動対象の情報。</param>
		/// <returns>社員情報の作成に成功した場合は true 、それ以外は false を返します。</returns>
		private bool CreateStaff(CurrentWorkerState state, AutoIntegrationDirectionType direction, BESyncInfo<BEShainInformation, BEJPStaff> entity) {
			var payEntity = entity.PayEntity;
			var jkEntity = entity.JkEntity;
			// Every active master type is passed on to creation, but only its image types decide
			// whether images are fetched first.
			var masterTypeList = m_JkIntegrationController.ActiveMasterTypeList;
			var imageMasterTypeList = masterTypeList.FindAll(target => JPDataSyncTool.IsStaffImageMasterType(target));

			// ToPay creates the payroll employee from the counterpart one, so images are loaded
			// onto the counterpart entity first. ToJinkyu does the opposite.
			if (direction == AutoIntegrationDirectionType.ToPay) {
				// 社員登録で参照イメージを使用する場合は、事前に給振情報に画像を取得して付加します。
				if (imageMasterTypeList.Count > 0) {
					var retrieveResult = this.RetrieveStaffImage(imageMasterTypeList, jkEntity);
					if (retrieveResult.Status != BusinessStatus.Success) {
						state.SetResult(new BusinessResult(), retrieveResult);
						return false;
					}
				}

				// 社員情報の新規登録処理を行います。
				var createResult = this.CreateShainCore(jkEntity, masterTypeList, entity);
				if (createResult.Status != BusinessStatus.Success) {
					state.SetResult(createResult, new BusinessResult());
					return false;
				}

				// The new payroll entity replaces the possibly null original, so the sync info
				// below links the two real records.
				payEntity = createResult.Target;
			} else if (direction == AutoIntegrationDirectionType.ToJinkyu) {
				// 社員登録で参照イメージを使用する場合は、事前に給与情報に画像を取得して付加します。
				if (imageMasterTypeList.Count > 0) {
					var retrieveResult = this.RetrieveShainImage(imageMasterTypeList, payEntity);
					if (retrieveResult.Status != BusinessStatus.Success) {
						state.SetResult(retrieveResult, new BusinessResult());
						return false;
					}
				}

				// 給振の社員情報の作成処理を行います。
				var createResult = this.CreateStaffCore(payEntity);
				if (createResult.Status != BusinessStatus.Success) {
					state.SetResult(new BusinessResult(), createResult);
					return false;
				}

				// Likewise, the newly created counterpart entity becomes jkEntity for the sync
				// step.
				jkEntity = createResult.Target;

			} else {
				throw new TormetoArgumentException(string.Format("想定されていない{0} {1} が指定されました。", "AutoIntegrationDirectionType", state.DirectionType));
			}

			#region 同期情報

			// Sync rows are written only after creation succeeds. If writing them fails, the
			// method returns false even though the employee now exists.
			if (!this.UpdateCreatedStaffJPMasterSync(state, payEntity, jkEntity)) {
				return false;
			}

			#endregion

			return true;
		}

		#endregion
			
		#region 参照イメージ

		/// <summary>
		/// 指定の情報を使って社員の参照イメージ情報を取得し、指定の情報に使用パターンに応じたイメージデータを設定します。
		/// </summary>
		/// <param name="imageMasterTypeList">連動するマスターの種類を表す定義です。</param>
		/// <param name="payEntity">参照イメージを取得し、設定する情報。</param>
		/// <returns>画像情報の取得結果を返します。</returns>
		private BusinessResult RetrieveShainImage(List<JPIntegrationMasterType> imageMasterTypeList, BEShainInformation payEntity) {
			// A null image list becomes an empty list, so the lookups below can run. In that case
			// nothing is missing, and the method returns an empty success result.
			if (payEntity.ShainImage == null) {
				payEntity.ShainImage = new List<BEShainImage>();
			}

			// 不足しているイメージタイプを指定し、画像情報検索処理を行います。
			var notFoundTypeList = imageMasterTypeList
				.FindAll(masterType => {
					// A type counts as missing only when an entry with that type exists but has no
					// data. Example: with types [A, B], an A entry whose Image is null, and no B
					// entry, only A is fetched.
					var shainImage = payEntity.ShainImage.Find(target => target.Type == JPDataSyncTool.ConvertToPayImageType(masterType));
					if (shainImage == null) {
						return false;
					}
					return shainImage.Image == null;
				});
			// If nothing is missing, no search runs and a default BusinessResult is returned.
			if (notFoundTypeList.Count < 1) {
				return new BusinessResult();
			}

			// 画像情報検索処理を行った結果、給与情報の画像情報データに設定します。
			var findResult = this.FindShainImage(notFoundTypeList, payEntity.Shain.Id);
			if (findResult.Status != BusinessStatus.Success) {
				return findResult;
			}
			this.SetShainImageByteData(payEntity, findResult.Target);

			return findResult;
		}

		/// <summary>
		/// 指定の情報を使って社員の参照イメージ情報を取得し、指定の情報に使用パターンに応じたイメージデータを設定します。
		/// </summary>
		/// <param name="imageMasterTypeList">連動するマスターの種類を表す定義です。</param>
		/// <param name="jkEntity">参照イメージを取得し、設定する情報。</param>
		/// <returns>画像情報の取得結果を返します。</returns>
		private BusinessResult RetrieveStaffImage(List<JPIntegrationMasterType> imageMasterTypeList, BEJPStaff jkEntity) {
			// A null image list becomes an empty list, so that Find and ToDictionary below can
			// run.
			if (jkEntity.ImageList == null) {
				jkEntity.ImageList = new List<BEJPStaffImage>();
			}

			// 不足しているイメージタイプがあるかどうかを確認します。
			var notFoundTypeList = imageMasterTypeList
				.FindAll(masterType => {
					// A type is missing when its index entry exists but the matching image, found
					// by id, is absent or has empty data. Types with no index entry are skipped.
					var staffImageIndex = jkEntity.ImageIndexList.Find(target => target.BuiltinType == (short)JPDataSyncTool.ConvertToJkImageType(masterType));
					if (staffImageIndex == null) {
						return false;
					}

					var staffImage = jkEntity.ImageList.Find(target => target.Id == staffImageIndex.Id);

					return staffImage == null || String.IsNullOrEmpty(staffImage.Image);
				});

			if (notFoundTypeList.Count < 1) {
				return new BusinessResult();
			}

			// 参照イメージ情報のハッシュを取得し、画像情報検索処理を行います。
			var imageHashDict = jkEntity.ImageList.ToDictionary(target => target.BuiltinType, target => target.ImageHash);
			var findResult = this.FindStaffImage(notFoundTypeList, jkEntity.Id);
			if (findResult.Status != BusinessStatus.Success) {
				return findResult;
			}

			// ハッシュ、参照イメージ情報をそれぞれ給振情報に設定します。
			findResult.Target.ForEach(target => target.ImageHash = imageHashDict.ContainsKey(target.BuiltinType) ? imageHashDict[target.BuiltinType] : target.ImageHash);
			SetStaffImageByteData(jkEntity, findResult.Target);

			return findResult;
		}

		#endregion
		#endregion
    }
}
