/*
 * Pairs pay-side shain records with JK staff records through two nested modal dialogs.
 * ExecuteStaffConnect starts the loads held in the nested PreparedMasterInformation, waits for the
 * shain and master parts, picks a guide type and shows a list dialog. The list dialog's Correct
 * event locks the program on both sides, then locks one shain and its staff, and opens an
 * individual dialog. That dialog's Connect event either erases the shain or creates or picks a
 * staff and rewrites the pair sync records. Changed codes, erased IDs, created staff and touched
 * sync records are appended to the public lists, which are cleared when a run with targets starts.
 * Program locks taken during corrections are cached in fields and released once, when the list
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClTools.JkAutoIntegration.Controller;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.StaffConnection {
    /// <summary>
    /// 社員を関連付けします。
    /// </summary>
    public class JPStaffConnectionController {
        /// <summary>
        /// 処理の名前です。
        /// </summary>
        private const string Caption = "社員の関連付け";

        /// <summary>
        /// 関連付け済みの社員を選択した場合のメッセージです。
        /// </summary>
        private static readonly string s_MessageHasConnected = string.Concat("選択された社員は他のユーザーによって修正されています。", Environment.NewLine, "この社員について関連付けを実行する必要はありません。");

        /// <summary>
        /// クライアントの情報です。
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo = null;

        /// <summary>
        /// JKのマスタ管理処理です。
        /// </summary>
        private readonly JkIntegrationControllerBase m_JkIntegrationController = null;

        /// <summary>
        /// 事前に抽出した情報です。
        /// </summary>
        private PreparedMasterInformation m_PreparedMasterInfo = null;

        /// <summary>
        /// 自身が取得した給与計算APのプログラムのロック情報です。
        /// </summary>
        private BEExclusiveProcess m_LockedPayProcess = null;

        /// <summary>
        /// 自身が取得したJKのプログラムのロック情報です。
        /// </summary>
        private BEExclusiveProcess m_LockedJkProcess = null;

        /// <summary>
        /// 社員コードを変更した社員情報のリストです。
        /// </summary>
        public List<BEShainInformation> CodeChangedShainList { get; } = new List<BEShainInformation>();

        /// <summary>
        /// プログラムの中で社員情報を削除した社員IDのリストです。
        /// </summary>
        public List<int> ErasedShainIdList { get; } = new List<int>();

        /// <summary>
        /// プログラムの中で作成したJKの職員情報のリストです。
        /// </summary>
        public List<BEJPStaff> CreatedStaffList { get; } = new List<BEJPStaff>();

        /// <summary>
        /// プログラムの中で更新した給与計算APのJKマスタ紐付情報のリストです。
        /// </summary>
        public List<BEJPMasterSync> UpdatedMasterSyncPay { get; } = new List<BEJPMasterSync>();
        /// <summary>
        /// プログラムの中で更新したJK側のJKマスタ紐付情報のリストです。
        /// </summary>
        public List<BEJPMasterSync> UpdatedMasterSyncJk { get; } = new List<BEJPMasterSync>();

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="clientInfo">クライアント情報です。</param>
        /// <param name="jkIntegrationController">JKディレクトリの制御用のインスタンスです。</param>
        public JPStaffConnectionController(ClientProcessInfo clientInfo, JkIntegrationControllerBase jkIntegrationController) {
            // Both dependencies are required up front, because every later step calls into one or
            // the other from inside dialog events.
            if (clientInfo == null) { throw new ArgumentNullException("clientInfo"); }
            if (jkIntegrationController == null) { throw new ArgumentNullException("jkIntegrationController"); }

            // Both fields are readonly, so one controller instance stays bound to this client and
            // JK controller for all of its runs.
            m_ClientInfo = clientInfo;
            m_JkIntegrationController = jkIntegrationController;
        }

        /// <summary>
        /// 各一覧の新規登録や補正を行った結果を消去します。
        /// </summary>
        private void ClearUpdatedInfo() {
            // A new PreparedMasterInformation is created for each run, so tasks and results from
            // an earlier ExecuteStaffConnect call are dropped rather than reused.
            m_PreparedMasterInfo = new PreparedMasterInformation(m_ClientInfo);
            // The public lists are cleared rather than replaced, so a caller that kept a reference
            // to one of them sees the new run's contents.
            CodeChangedShainList.Clear();
            ErasedShainIdList.Clear();
            CreatedStaffList.Clear();
            UpdatedMasterSyncPay.Clear();
            UpdatedMasterSyncJk.Clear();
        }

        /// <summary>
        /// 社員の関連付けを行います。
        /// </summary>
        /// <param name="owner">ダイアログの親になるオブジェクトです。</param>
        /// <param name="targetShainIdList">JKと関連付ける給与計算AP側の社員IDのリストです。</param>
        /// <param name="showsGeneralGuide">常に全体の案内を表示するかどうかです。</param>
        /// <returns>(関連付けを実施したかどうかの状態)</returns>
        public StaffConnectionState ExecuteStaffConnect(IWin32Window owner, List<int> targetShainIdList, bool showsGeneralGuide) {
            // A null list is treated as a caller error and throws. An empty list only means there
            // is nothing to connect, and it returns NotShown before any load starts or any list is
            // cleared.
            if (targetShainIdList == null) {
                throw new TormetoException("マスター情報を事前に設定してください。");
            } else if (targetShainIdList.Count <= 0) {
                return StaffConnectionState.NotShown;
            }

            // Must run before BeginLoadPreparedMaster, since it creates the object whose tasks are
            // started next.
            ClearUpdatedInfo();

            // 社員の関連付けに必要なマスター情報を非同期で取得
            m_PreparedMasterInfo.BeginLoadPreparedMaster(targetShainIdList, m_JkIntegrationController);

            // 社員の関連付けに必要な情報の取得完了を待機
            var preparedShainInfoResult = m_PreparedMasterInfo.EndFindShain();
            // EndFindShain blocks until only the shain task has finished. On error, the pay slot
            // of the pair result carries it and no dialog opens. The remaining loads are not
            // awaited on this path.
            if (preparedShainInfoResult.Status == BusinessStatus.Error) {
                JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(preparedShainInfoResult, new BusinessResult()), m_ClientInfo.Caption);
                return StaffConnectionState.NotShown;
            }
            // IDs that were asked for but not returned by the shain lookup are taken as erased.
            // Example: targets [1, 2, 3] with returned shain IDs [1, 3] give [2]. They are
            // recorded even if the run stops right after.
            var erasedShainIdList = targetShainIdList.Except(m_PreparedMasterInfo.ShainList.Select(shain => shain.Id)).ToList();
            if (erasedShainIdList.Count > 0) {
                ErasedShainIdList.AddRange(erasedShainIdList);
            }

            // If none of the requested shain exist any more, there is nothing to show, although
            // ErasedShainIdList still reports them.
            if (m_PreparedMasterInfo.ShainList.Count <= 0) { return StaffConnectionState.NotShown; }

            // 社員の関連付けに必要なその他のマスター情報の取得完了を待機
            var prepareMasterResult = m_PreparedMasterInfo.EndFindMasterInfo();
            // EndFindMasterInfo waits for the Kaisha, Bumon, Yakushoku, KyuyoTaikei and
            // ShakaiHoken loads and reports the first error among them.
            if (prepareMasterResult.Status == BusinessStatus.Error) {
                JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(prepareMasterResult, new BusinessResult()), m_ClientInfo.Caption);
                return StaffConnectionState.NotShown;
            }

            // 表示対象とする社員のリストを作成
            var targetShainList = m_PreparedMasterInfo.ShainList;
            // JoinMaster is applied to the same list object that is then handed to GetGuideType
            // and to the dialog.
            targetShainList.JoinMaster(m_PreparedMasterInfo.MasterInfo, false);
            var guideTypeResult = GetGuideType(targetShainList, showsGeneralGuide);
            // A guide-type failure also stops before the dialog, and before the start log is
            // written.
            if (guideTypeResult.Status == BusinessStatus.Error) {
                JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(guideTypeResult, new BusinessResult()), m_ClientInfo.Caption);
                return StaffConnectionState.NotShown;
            }

            // Start and end logs bracket only the dialog. The finally block writes the end log and
            // releases the program locks however the dialog ends, including when an exception
            // leaves an event handler.
            WriteStartOpLog();
            try {
                // 表示対象とする社員について、社員の関連付けダイアログを表示
                return this.ShowStaffConnectionListDialog(owner, targetShainList, guideTypeResult.BusinessValue)
                    ? StaffConnectionState.Shown
                    : StaffConnectionState.Canceled;
            } finally {
                WriteEndOpLog();
                // Releases the pay and JK program locks that corrections took and cached. A side
                // whose lock was never taken gets an empty success. The pair result is not
                // inspected.
                UnlockProgramAsync();
            }
        }

        /// <summary>
        /// 社員の関連付け一覧で表示する案内の種類を取得します。
        /// </summary>
        /// <param name="targetShainList">表示対象の社員情報の一覧です。</param>
        /// <param name="showsGeneralGuide">常に全体の案内の種類を取得するかどうかです。</param>
        /// <returns>(案内の種類を取得した結果)</returns>
        private BusinessResult<StaffConnectionListGuideType> GetGuideType(List<BEShainInformation> targetShainList, bool showsGeneralGuide) {
            // With showsGeneralGuide set, both JK lookups are skipped and the answer is always
            // General.
            if (showsGeneralGuide) {
                return new BusinessResult<StaffConnectionListGuideType> {
                    BusinessValue = StaffConnectionListGuideType.General
                };
            }
            // Only active master types that JkAutoIntegrationTool counts as staff types are
            // queried.
            var staffMasterTypeList = m_JkIntegrationController.ActiveMasterTypeList.Where(masterType => JkAutoIntegrationTool.IsStaffMasterType(masterType)).ToList();
            // Staff are looked up by the pay-side shain codes, and all matching below between the
            // two sides is by code.
            var staffFindResult = m_JkIntegrationController.FindStaff(targetShainList.ConvertAll(shain => shain.Shain.Code), staffMasterTypeList);
            // A lookup failure is returned as an error result whose BusinessValue is still
            // General.
            if (staffFindResult.Status == BusinessStatus.Error) {
                var staffErrorResult = new BusinessResult<StaffConnectionListGuideType> {
                    BusinessValue = StaffConnectionListGuideType.General
                };
                staffErrorResult.SetErrorInfo(staffFindResult.ErrorCode, staffFindResult.ErrorMessage);
                return staffErrorResult;
            }
            // Sync states are read for the first of the filtered staff master types only.
            var staffSyncFindResult = m_JkIntegrationController.FindJPMasterSync(new List<JPIntegrationMasterType> { staffMasterTypeList.First() });
            if (staffSyncFindResult.Status == BusinessStatus.Error) {
                var syncErrorResult = new BusinessResult<StaffConnectionListGuideType> {
                    BusinessValue = StaffConnectionListGuideType.General
                };
                syncErrorResult.SetErrorInfo(staffSyncFindResult.ErrorCode, staffSyncFindResult.ErrorMessage);
                return syncErrorResult;
            }
            // Staff are keyed by Code, and pair states by sync MasterId, which is looked up with
            // the JK staff Id. ToDictionary throws on a repeated key, so each code and each
            // MasterId is expected to appear once.
            var staffDict = staffFindResult.Target.ToDictionary(staff => staff.Code);
            var staffStateDict = staffSyncFindResult.Target.ToDictionary(sync => sync.MasterId, sync => sync.JPPairMasterIdState);
            // isMismatch is true when some shain has a staff with the same code whose last name,
            // first name or birth date differs. A shain with no staff of its code counts for
            // neither flag.
            bool isMismatch = targetShainList.Exists(shain => staffDict.ContainsKey(shain.Shain.Code) && !EqualsByMultipleKey(shain, staffDict[shain.Shain.Code]));
            // isOutOfIntegration is true when some shain's same-code staff has a sync record in
            // the OutOfIntegration state. A staff with no sync record does not count.
            bool isOutOfIntegration = targetShainList.Exists(shain => staffDict.ContainsKey(shain.Shain.Code)
                && staffStateDict.ContainsKey(staffDict[shain.Shain.Code].Id)
                && staffStateDict[staffDict[shain.Shain.Code].Id] == JPPairMasterIdState.OutOfIntegration);
            StaffConnectionListGuideType guideType;
            // The two flags map onto four guide types. Example: shain A matches a staff by code
            // but its Sei differs, and shain B's staff is OutOfIntegration, so both flags are true
            // and the guide is ComplexPair. With neither flag set, the guide stays General.
            if (isMismatch && isOutOfIntegration) {
                guideType = StaffConnectionListGuideType.ComplexPair;
            } else if (isMismatch && !isOutOfIntegration) {
                guideType = StaffConnectionListGuideType.OnlyPairIsMismatch;
            } else if (!isMismatch && isOutOfIntegration) {
                guideType = StaffConnectionListGuideType.OnlyPairIsOutOfIntegration;
            } else {
                guideType = StaffConnectionListGuideType.General;
            }
            return new BusinessResult<StaffConnectionListGuideType> {
                BusinessValue = guideType
            };
        }

        /// <summary>
        /// 社員の関連付け一覧ダイアログを表示します。
        /// </summary>
        /// <param name="owner">ダイアログの親になるオブジェクトです。</param>
        /// <param name="targetShainList">表示対象の社員情報の一覧です。</param>
        /// <param name="guideType">案内の種類です。</param>
        /// <returns>(社員の関連付けダイアログの終了時の結果)</returns>
        private bool ShowStaffConnectionListDialog(IWin32Window owner, List<BEShainInformation> targetShainList, StaffConnectionListGuideType guideType) {
            // ShowDialog is modal, so it returns only after every Correct event raised from the
            // dialog has been handled, and using disposes the dialog afterwards. Only
            // DialogResult.OK counts as Shown.
            bool result = false;
            using (var dialog = new StaffConnectionListDialog(m_ClientInfo, targetShainList, guideType)) {
                // Correct is wired before ShowDialog, so corrections made in the list reach
                // StaffConnectionListDialog_Correct.
                dialog.Correct += StaffConnectionListDialog_Correct;
                result = dialog.ShowDialog(owner) == DialogResult.OK;
            }
            return result;
        }

        /// <summary>
        /// 社員の関連付け一覧にて補正操作が行われたときに発生する処理です。
        /// </summary>
        /// <param name="sender">イベントの発生元のオブジェクトです。</param>
        /// <param name="e">イベント発生時に渡す引数です。</param>
        private void StaffConnectionListDialog_Correct(object sender, CorrectEventArgs e) {
            // The sender is expected to be the list dialog. It serves as the owner of error boxes,
            // supplies their caption, and has rows removed through it.
            var owner = sender as StaffConnectionListDialog;

            // PrepareCorrect waits for the log-on pay area user, which LockShainJk needs in order
            // to tell area admins from other users.
            var connectPreparingResult = this.PrepareCorrect();
            if (connectPreparingResult.Status == BusinessStatus.Error) {
                JkAutoIntegrationTool.ShowBusinessErrorBox(owner, connectPreparingResult, owner.Text);
                return;
            }

            // Both program locks are taken on the first correction and cached, so later
            // corrections in the same list reuse them. A conflict with other clients is shown in
            // its own dialog, and no shain is locked.
            var lockProgramResult = this.LockProgramAsync();
            if (lockProgramResult.HasConflicted()) {
                ProgramLockTool.ShowConflictedClientsDialog(owner, lockProgramResult);
                return;
            } else if (lockProgramResult.Status == BusinessStatus.Error) {
                JkAutoIntegrationTool.ShowBusinessErrorBox(owner, lockProgramResult, Caption);
                return;
            }

            // Stays null until the pay lock succeeds, which tells the finally block whether there
            // is a pay-side record to unlock.
            BEExclusiveRecord shainPayLockRecord = null;
            try {
                // Loads the whole shain record while holding an update lock on it.
                var payLockResult = this.LockShainPay(e.ShainId);
                if (payLockResult.Status == BusinessStatus.Error) {
                    JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(payLockResult, new BusinessResult()), owner.Text);
                    // If the shain was deleted in the meantime, its row is dropped from the list
                    // and its ID is reported as erased. Other lock failures leave the row in
                    // place.
                    if (payLockResult.PayExGetFailureType() == ResultFailureType.AlreadyDeleted) {
                        owner.DeleteRow(e.ShainId);
                        ErasedShainIdList.Add(e.ShainId);
                    }
                    return;
                }
                shainPayLockRecord = payLockResult.ExclusiveRecord;

                // HasConnected reads current sync records, so a pair made by another user since
                // the list loaded is caught here, and the row is removed without opening the
                // individual dialog. A lookup error inside it counts as not connected, and the
                // correction goes on.
                if (this.HasConnected(owner, owner.Text, e.ShainId)) {
                    TormetoMessageBox.ShowInformation(owner, s_MessageHasConnected, owner.Text);
                    owner.DeleteRow(e.ShainId);
                    return;
                }

                #region JK用に新たに抽出が必要な情報を取得
                // 画像ハッシュは最新の情報を取得
                var shainImageFindResult = this.FindShainImageHash(e.ShainId);
                // Image hashes are read again now rather than taken from the locked record. A
                // failure ends the correction, and the finally block unlocks.
                if (shainImageFindResult.Status == BusinessStatus.Error) {
                    JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(shainImageFindResult, new BusinessResult()), owner.Text);
                    return;
                }

                // マスター情報と画像ハッシュを給与計算APの社員情報に設定
                var shainPay = payLockResult.Target;
                // JoinMaster works on lists, so the single locked shain is wrapped in a
                // one-element list to attach the prepared MasterInfo.
                var shainAsList = new List<BEShainInformation> { shainPay };
                shainAsList.JoinMaster(m_PreparedMasterInfo.MasterInfo, false);
                // Each fetched hash is copied onto the shain image of the same Type. Fetched
                // hashes with no matching image, and images with no fetched hash, are left as they
                // are.
                shainImageFindResult.Target.ForEach(findData => {
                    var changeShainImage = shainPay.ShainImage.Find(image => image.Type == findData.Type);
                    if (changeShainImage != null) {
                        changeShainImage.ImageHash = findData.ImageHash;
                    }
                });

                var shainJk = default(BEJPStaff);
                // LockShainJk can succeed while leaving shainJk null when no staff matches. The
                // individual dialog then opens with no staff.
                var jkLockResult = LockShainJk(shainPay, out shainJk);
                if (jkLockResult.Status == BusinessStatus.Error) {
                    JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), jkLockResult), owner.Text);
                    return;
                }
                #endregion 

                // True means the individual dialog closed with OK, so this shain is done and its
                // row leaves the list. Otherwise the row stays for another try.
                if (this.ShowStaffConnectionIndividualDialog(owner, shainPay, shainJk)) {
                    owner.DeleteRow(e.ShainId);
                }
            } finally {
                // Runs on every exit from the try block, early returns included. The pay-side
                // unlock runs only when a record was locked, and the JK staff unlock always runs.
                // Program locks are not released here.
                var unlockResult = UnlockShainAsync(shainPayLockRecord);
                if (unlockResult.Status == BusinessStatus.Error) {
                    JkAutoIntegrationTool.ShowBusinessErrorBox(owner, unlockResult, owner.Text);
                }
            }
        }

        /// <summary>
        /// 社員の関連付けダイアログにおける補正操作の実施に必要な情報を取得します。
        /// </summary>
        /// <returns>(補正操作の実施に必要な情報を取得した結果)</returns>
        private BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> PrepareCorrect() {
            // 補正のために必要な情報を取得
            var paymentAreaUserResult = m_PreparedMasterInfo.EndFindLogOnPayAreaUser();
            // Pay-side errors go in the first slot of the pair result and JK-side errors in the
            // second, the convention used throughout this class.
            if (paymentAreaUserResult.Status == BusinessStatus.Error) {
                return new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(paymentAreaUserResult, new BusinessResult());
            }
            return new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), new BusinessResult());
        }

        /// <summary>
        /// 指定した社員について、既に社員の関連付けが行われているかどうかを判定します。
        /// </summary>
        /// <param name="owner">エラーを表示するダイアログの親になるオブジェクトです。</param>
        /// <param name="caption">エラーを表示するダイアログの見出しです。</param>
        /// <param name="shainId">社員IDです。</param>
        /// <returns>(関連付けが行われている場合はtrue)</returns>
        private bool HasConnected(IWin32Window owner, string caption, int shainId) {
            // The types here come from BEShainInformation.StaffJPIntegrationMasterTypes, not from
            // the JK controller's active list.
            var staffMasterTypeList = BEShainInformation.StaffJPIntegrationMasterTypes.ToList();
            #region 給与計算APがJKマスタ紐付情報を持っている場合、社員の関連付けが行われたか確認
            // Selects the pay-side sync records of this shain ID within those types.
            var paySyncCondition = new BEJPMasterSyncCondition {
                MasterTypeCollection = staffMasterTypeList,
                MasterTypeOperator = WhereQueryOperator.In,
                MasterId = shainId,
                MasterIdOperator = WhereQueryOperator.Equal
            };
            var paySyncFindResult = CPJPMasterSyncFactory.Create().Find(m_ClientInfo.CallerId, paySyncCondition);
            // An error is shown and answered with false. False is also returned when there is no
            // record or the first record is not in the Pair state. Only that first record is
            // examined.
            if (paySyncFindResult.Status == BusinessStatus.Error) {
                JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(paySyncFindResult, new BusinessResult()), caption);
                return false;
            } else if (paySyncFindResult.Target == null || paySyncFindResult.Target.Count <= 0 || paySyncFindResult.Target[0].JPPairMasterIdState != JPPairMasterIdState.Pair) {
                // 給与計算APがペアのJKマスタ紐付情報を持っていない場合は社員の関連付けが行われていない
                return false;
            }

            // All JK-side sync records of the staff types are read, then narrowed to those whose
            // MasterId equals the pay record's PairMasterId.
            var syncFindResult = m_JkIntegrationController.FindJPMasterSync(staffMasterTypeList);
            if (syncFindResult.Status == BusinessStatus.Error) {
                JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), syncFindResult), caption);
                return false;
            }
            var relatedStaffSyncList = syncFindResult.Target?.FindAll(sync => sync.MasterId == paySyncFindResult.Target[0].PairMasterId); // PairMasterIdはJK側のマスターID

            // The link must point both ways. Example: shain 10 has PairMasterId 500, and the JK
            // record with MasterId 500 has PairMasterId 10, so the two are connected. Were it 11,
            // the result is false.
            if (relatedStaffSyncList == null || relatedStaffSyncList.Count <= 0 || relatedStaffSyncList[0].PairMasterId != paySyncFindResult.Target[0].MasterId) {
                return false;
            }

            // On a confirmed pair, the records found are added to the updated lists, so callers
            // treat them like records this run changed.
            this.UpdatedMasterSyncPay.AddRange(paySyncFindResult.Target);
            this.UpdatedMasterSyncJk.AddRange(relatedStaffSyncList);
            #endregion
            return true;
        }

        /// <summary>
        /// 使用者を参照した社員のイメージ画像ハッシュを取得します。
        /// </summary>
        /// <param name="shainId">社員IDです。</param>
        /// <returns>検索した社員のイメージ画像ハッシュです。</returns>
        private BusinessEntityResult<List<BEShainImage>> FindShainImageHash(int shainId) {
            // GetImage false with GetImageHash true requests the hashes without the image data.
            var shainImageCondition = new BEShainImageCondition {
                ShainId = shainId,
                ShainIdOperator = WhereQueryOperator.Equal,
                GetImage = false,
                GetImageHash = true
            };
            var findResult = CPShainImageFactory.Create().Find(m_ClientInfo.CallerId, shainImageCondition);
            return findResult;
        }

        /// <summary>
        /// 使用者を参照した給与計算APの社員を更新可能な状態でロックし、排他情報として保持し、社員を取得します。
        /// </summary>
        /// <param name="shainId">ロックしようとする社員IDです。</param>
        /// <returns>取得した給与計算AP側の社員情報です。</returns>
        private BusinessEntityWithLockResult<BEShainInformation> LockShainPay(int shainId) {
            // ShainAcquireType.All requests the whole shain record, unlike the cached list read,
            // which uses None.
            var shainInformationGetCondition = new BEShainInformationGetCondition {
                ShainAcquireType = ShainAcquireType.All
            };
            // The final true makes Get lock the record. The returned ExclusiveRecord is what
            // UnlockPay later releases.
            var lockResult = CPShainInformationFactory.Create().Get(m_ClientInfo.CallerId, shainId, shainInformationGetCondition, true);
            return lockResult;
        }

        /// <summary>
        /// 給与計算APの社員に紐付くJKの職員を更新可能な状態でロックし、取得します。
        /// </summary>
        /// <param name="shainPay">給与計算APの社員情報です。</param>
        /// <param name="staff">取得したJK側の職員情報です。</param>
        /// <returns>(JK側の社員情報を更新可能な状態でロックした結果)</returns>
        private BusinessResult LockShainJk(BEShainInformation shainPay, out BEJPStaff staff) {
            // staff must be assigned before any return because it is an out parameter, and it
            // stays null when no staff is found.
            staff = null;
            // 社員を紐付けるマスターのマスター詳細区分が社員系であるマスター詳細区分だけを抽出
            var staffMasterTypeList = this.m_JkIntegrationController.ActiveMasterTypeList.Where(masterType => JkAutoIntegrationTool.IsStaffMasterType(masterType)).ToList();
            var staffFindResult = this.m_JkIntegrationController.FindStaff(new List<string> { shainPay.Shain.Code }, staffMasterTypeList);
            // A lookup error, or no staff with this code, returns the lookup result itself: an
            // error in the first case, and a success with a null staff otherwise.
            if (staffFindResult.Status == BusinessStatus.Error || staffFindResult.Target == null || staffFindResult.Target.Count <= 0) { return staffFindResult; }

            // An area admin is matched by code alone. Other users need code, last name, first name
            // and birth date to agree, so a staff whose personal data differs is not picked up for
            // them.
            staff = m_PreparedMasterInfo.LogOnPayAreaUser.IsAreaAdmin
                ? staffFindResult.Target.Find(entity => entity.Code == shainPay.Shain.Code) // 管理者なら社員コードのみで特定する
                : staffFindResult.Target.Find(entity => EqualsByMultipleKey(shainPay, entity)); // 一般ユーザであれば、複数の項目が一致する職員のみを特定する

            // When there is no match, or the controller already reports the staff as locked,
            // success is returned without a new lock. In the locked case, staff is still handed
            // back.
            if (staff == null || m_JkIntegrationController.IsLockedStaff(staff.Id)) { return new BusinessResult(); }
            // The lock covers the staff master types filtered above.
            var staffLockResult = this.m_JkIntegrationController.LockStaff(staff.Id, staffMasterTypeList);
            if (staffLockResult.Status == BusinessStatus.Error) {
                return staffLockResult;
            }
            // After locking, the method returns the image-hash lookup's result, so a hash failure
            // is reported even though the lock is held. UnlockShainAsync, in the Correct handler's
            // finally, calls UnlockStaff afterwards.
            return this.m_JkIntegrationController.FindStaffImageHash(staffMasterTypeList, staff.Id);
        }

        /// <summary>
        /// JKの社員をロックした情報、及び給与計算APで使用者を参照した社員をロックした情報をそれぞれ更新可能な状態に
        /// 非同期で戻します。
        /// </summary>
        /// <param name="shainLockRecord">給与計算APで使用者を参照した社員を更新可能な状態にロックした情報です。</param>
        /// <returns>給与計算AP、及びJK側の社員情報を更新可能な状態に戻した結果です。</returns>
        private BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> UnlockShainAsync(BEExclusiveRecord shainLockRecord) {
            // The pay and JK unlocks both run through JkAutoIntegrationTool.ExecuteAsync, and
            // their two results come back as one pair result. A null record means no pay lock was
            // taken, so that side yields an empty success.
            return JkAutoIntegrationTool.ExecuteAsync(
                () => { 
                    return shainLockRecord == null ? new BusinessResult() : this.UnlockPay(shainLockRecord);
                },
                () => this.UnlockJk()
            );
        }

        /// <summary>
        /// 給与計算APで使用者を参照した社員を更新可能な状態でロックした情報をクリアします。
        /// </summary>
        /// <param name="lockRecord">給与計算APで使用者を参照した社員を更新可能な状態にロックした情報</param>
        /// <returns>給与計算APで使用者を参照した社員の排他情報のクリア結果です。</returns>
        private BusinessResult UnlockPay(BEExclusiveRecord lockRecord) {
            var payUnlockResult = CPExclusiveRecordFactory.Create().Unlock(m_ClientInfo.CallerId, lockRecord);
            return payUnlockResult;
        }

        /// <summary>
        /// JKの社員を更新可能な状態でロックした情報をクリアします。
        /// </summary>
        /// <returns>JKの社員の排他情報のクリア結果です。</returns>
        private BusinessResult UnlockJk() {
            // No staff ID is passed, so which staff lock is released is decided inside the JK
            // controller.
            var jkUnlockResult = m_JkIntegrationController.UnlockStaff();
            return jkUnlockResult;
        }

        /// <summary>
        /// 社員の関連付け(選択中の社員個別の業務)ダイアログを表示します。
        /// </summary>
        /// <param name="owner">ダイアログの親となるオブジェクトです。</param>
        /// <param name="shainPay">関連付けに使用する給与計算APで使用者を参照した社員情報です。</param>
        /// <param name="shainJk">関連付けに使用するJK側の職員情報です。</param>
        /// <returns>(一覧から社員の行を削除する場合はtrue)</returns>
        private bool ShowStaffConnectionIndividualDialog(StaffConnectionListDialog owner, BEShainInformation shainPay, BEJPStaff shainJk) {
            var result = false;
            // ShainCodeKeta and ShainCodeFillZero come from the Kaisha loaded earlier. This relies
            // on EndFindMasterInfo having succeeded, which ExecuteStaffConnect checks before
            // opening the list.
            using (var dialog = new StaffConnectionIndividualDialog(m_ClientInfo, m_PreparedMasterInfo.MasterInfo.Kaisha.ShainCodeKeta, m_PreparedMasterInfo.MasterInfo.Kaisha.ShainCodeFillZero)) {
                // Connect performs the actual pairing, while UpdatedPayEntity keeps the list row
                // in step whenever the dialog changes the pay-side record.
                dialog.Connect += StaffConnectionIndividualDialog_Connect;
                dialog.UpdatedPayEntity += (sender, e) => owner.UpdateRow(e.Shain);
                // Entities are set before ShowDialog, since the modal call does not return until
                // the dialog closes.
                dialog.UpdateEntity(shainPay, shainJk);
                // OK tells the caller to remove the shain's row from the list.
                result = dialog.ShowDialog(owner) == DialogResult.OK;
            }
            return result;
        }

        /// <summary>
        /// 社員の関連付け(選択中の社員個別の業務)ダイアログにて関連付け操作が行われたときに発生する処理です。
        /// </summary>
        /// <param name="sender">イベントの発生元のオブジェクトです。</param>
        /// <param name="e">イベント発生時に渡す引数です。</param>
        private void StaffConnectionIndividualDialog_Connect(object sender, ConnectEventArgs e) {
            var owner = sender as StaffConnectionIndividualDialog;
            // ConnectResult starts as None and is set to OK only when the chosen operation fully
            // succeeds. It is the only success signal this handler gives back.
            e.ConnectResult = DialogResult.None;

            // PrepareConnect waits for the sync, JK related-master and JK master-data loads that
            // creation and pairing depend on.
            var connectPreparingResult = this.PrepareConnect();
            if (connectPreparingResult.Status == BusinessStatus.Error) {
                JkAutoIntegrationTool.ShowBusinessErrorBox(owner, connectPreparingResult, owner.Text);
                return;
            }
            
            // These are local copies, because a code change can replace the pay entity and make
            // the passed staff stale.
            var payEntity = e.PayEntity;
            var jkEntity = e.JkEntity;
            // Records that the entities the dialog holds are out of date, so the finally block can
            // refresh them when the operation fails.
            var jkEntityChanged = false;

            try {
                // DeletePayShain only erases the pay-side shain. No reserve lookup or sync update
                // follows it.
                if (e.ConnectType == ConnectType.DeletePayShain) {
                    var eraseResult = this.ErasePay(e.PayEntity);
                    if (eraseResult.Status == BusinessStatus.Error) {
                        JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(eraseResult, new BusinessResult()), owner.Text);
                        return;
                    }
                    e.ConnectResult = DialogResult.OK;
                    return;
                }

                // Reserve records for the shain are needed both to create a staff and to rewrite
                // the pair sync records.
                var reserveFindResult = CPShainReserveFactory.Create().Find(
                    m_ClientInfo.CallerId,
                    new BEShainReserveCondition { ShainId = payEntity.Id, ShainIdOperator = WhereQueryOperator.Equal }
                );
                if (reserveFindResult.Status == BusinessStatus.Error) {
                    JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(reserveFindResult, new BusinessResult()), owner.Text);
                    return;
                }

                // 新規で関連付けする場合はJK側の職員を作成する
                if (e.ConnectType == ConnectType.ToNewStaff) {
                    // コードを変更する場合は、コードを変更した社員情報でJK側の職員を作成する
                    if (e.PayEntity.Shain.Code != e.NewCode) {
                        // When the dialog supplied a different code, the pay shain's code is
                        // changed first, so the new staff is created with it.
                        var codeChangeResult = this.ChangeCodePay(e.NewCode, e.PayEntity);
                        if (codeChangeResult.Status == BusinessStatus.Error) {
                            JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(codeChangeResult, new BusinessResult()), owner.Text);
                            return;
                        }

                        // タイムスタンプが変わっていれば、変更後の社員情報を使用する
                        if (codeChangeResult.Target.Shain.UpdateTime != e.PayEntity.Shain.UpdateTime) {
                            // The staff found under the old code is dropped here. The finally
                            // block looks one up again by the new code if creation then fails.
                            payEntity = codeChangeResult.Target;
                            jkEntity = null;
                            jkEntityChanged = true;
                        }
                    }

                    // Creates the staff from the possibly re-coded entity and the reserves. Its
                    // errors go in the JK slot of the error box.
                    var createResult = this.CreateStaffJk(payEntity, reserveFindResult.Target);
                    if (createResult.Status == BusinessStatus.Error) {
                        JkAutoIntegrationTool.ShowBusinessErrorBox(owner, new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), createResult), owner.Text);
                        return;
                    }

                    // The new staff becomes the pairing target, and it must reach the dialog if a
                    // later step fails.
                    jkEntity = createResult.Target;
                    jkEntityChanged = true;
                }

                // Runs for every connect type except DeletePayShain. For a new staff it pairs with
                // the staff just created, otherwise with the staff the dialog passed in.
                var batchModifyPairMasterIdResult = this.BatchModifyPairMasterId(payEntity, reserveFindResult.Target, jkEntity);
                if (batchModifyPairMasterIdResult.Status == BusinessStatus.Error) {
                    JkAutoIntegrationTool.ShowBusinessErrorBox(owner, batchModifyPairMasterIdResult, owner.Text);
                    return;
                }

                // Reached only when every step before it succeeded.
                e.ConnectResult = DialogResult.OK;
            } finally {
                // 関連付けが完了しなかった場合でも、変更された社員情報をダイアログに反映する
                if (e.ConnectResult == DialogResult.None && jkEntityChanged) {
                    // A code change followed by a failed creation leaves jkEntity null. The staff
                    // is then looked up and locked again by the new code, with the result ignored,
                    // so the dialog shows the updated shain. Example: if the code changes and
                    // CreateStaffJk fails, LockShainJk runs. If instead only the batch update
                    // fails, the created staff is shown.
                    if (jkEntity == null) {
                        this.LockShainJk(payEntity, out jkEntity);
                    }
                    owner.UpdateEntity(payEntity, jkEntity);
                }
            }
        }

        /// <summary>
        /// 社員の関連付けダイアログにおける更新系の操作の実施に必要な情報を取得します。
        /// </summary>
        /// <returns>(更新系の操作の実施に必要な情報を取得した結果)</returns>
        private BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> PrepareConnect() {
            // JKマスタ紐付情報が必要なため
            var syncMasterResult = m_PreparedMasterInfo.EndFindMasterSync();
            // Besides checking, this fills MasterSyncList, which CreateStaffJk and
            // BatchModifyPairMasterId read afterwards. Its error goes in the pay slot.
            if (syncMasterResult.Status == BusinessStatus.Error) {
                return new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(syncMasterResult, new BusinessResult());
            }

            // The two JK-side loads return only a status, and their errors go in the JK slot.
            var jkRelatedMasterDataResult = m_PreparedMasterInfo.EndFindJkRelatedStaffMasters();
            if (jkRelatedMasterDataResult.Status == BusinessStatus.Error) {
                return new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), jkRelatedMasterDataResult);
            }

            var masterDataResult = m_PreparedMasterInfo.EndFindJkMasterDatas();
            if (masterDataResult.Status == BusinessStatus.Error) {
                return new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), masterDataResult);
            }

            return new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(new BusinessResult(), new BusinessResult());
        }

        /// <summary>
        /// 給与計算APの社員を削除します。
        /// </summary>
        /// <param name="shain">削除する社員情報です。</param>
        private BusinessResult ErasePay(BEShainInformation shain) {
            // Only a successful erase is reported in ErasedShainIdList.
            var eraseResult = CPShainInformationFactory.Create().Erase(m_ClientInfo.CallerId, shain);
            if (eraseResult.Status == BusinessStatus.Success) {
                ErasedShainIdList.Add(shain.Id);
            }
            return eraseResult;
        }

        /// <summary>
        /// 給与計算APの社員コードを変更します。
        /// </summary>
        /// <param name="newCode">変更する社員コードです。</param>
        /// <param name="shain">変更する対象となる社員情報です。</param>
        private BusinessEntityResult<BEShainInformation> ChangeCodePay(string newCode, BEShainInformation shain) {
            // The clone, not the caller's entity, receives the new code, so a failed change leaves
            // e.PayEntity untouched.
            var changedShain = shain.CloneWithoutMasterEntity(false);
            changedShain.Shain.Code = newCode;
            // When IsChangedIntegrationValue_StaffBasic reports a difference from the original, a
            // new sync ID is assigned for the Staff type before saving.
            if (changedShain.IsChangedIntegrationValue_StaffBasic(shain)) {
                changedShain.SetNewSyncId(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff });
            }
            var changeResult = CPShainInformationFactory.Create().ChangeCode(m_ClientInfo.CallerId, changedShain);
            // The record returned by the service, not the clone, is what CodeChangedShainList
            // keeps.
            if (changeResult.Status == BusinessStatus.Success) {
                CodeChangedShainList.Add(changeResult.Target);
            }
            return changeResult;
        }

        /// <summary>
        /// JK側の職員を作成します。
        /// </summary>
        /// <param name="shain">作成する職員に対応する給与計算APの社員情報です。</param>
        /// <param name="reserveList">予約情報(所属・役職)の一覧です。</param>
        /// <returns>(JK側の職員を作成した結果)</returns>
        private BusinessEntityResult<BEJPStaff> CreateStaffJk(BEShainInformation shain, List<BEShainReserve> reserveList) {
            // Constraint errors are copied into a new typed result, so the return type stays
            // BusinessEntityResult<BEJPStaff>.
            var result = new BusinessEntityResult<BEJPStaff>();
            // Constraints are checked on a one-element list against the prepared sync list and
            // MasterInfo, with null as the last argument.
            var constraintResult = m_JkIntegrationController.CheckConstraintsStaffForCreate(new List<BEShainInformation>{ shain}, m_PreparedMasterInfo.MasterSyncList, m_PreparedMasterInfo.MasterInfo, null);
            if (constraintResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(constraintResult.ErrorCode, constraintResult.ErrorMessage);
                return result;
            }
            var createResult = m_JkIntegrationController.CreateStaff(shain, reserveList, m_PreparedMasterInfo.MasterSyncList, m_PreparedMasterInfo.MasterInfo);
            if (createResult.Status == BusinessStatus.Error) {
                return createResult;
            }
            // The staff is recorded as soon as it exists, before the refresh below. A refresh
            // failure still returns an error, but the staff stays created and listed.
            CreatedStaffList.Add(createResult.Target);

            var staffMasterTypeList = BEShainInformation.StaffJPIntegrationMasterTypes.ToList();
            // Sync records are refreshed for the ID of the new staff only.
            var refreshResult = m_JkIntegrationController.RefreshJPMasterSync(staffMasterTypeList, new List<int> { createResult.Target.Id });
            if (refreshResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(refreshResult.ErrorCode, refreshResult.ErrorMessage);
                return result;
            }
            return createResult;
        }

        /// <summary>
        /// 社員に紐付くマスターまでの一連のパスに含まれるマスターに対して、JKマスタ紐付情報のペアのマスターIDを一括設定します。
        /// </summary>
        /// <param name="shainPay">JKマスタ紐付情報を一括設定する給与計算APの社員情報です。</param>
        /// <param name="reserveList">社員の予約情報(所属情報・役職情報)です。</param>
        /// <param name="shainJk">JKの職員情報です。</param>
        /// <returns>(給与計算AP、及びJK側のJKマスタ紐付情報を更新した結果)</returns>
        private BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult> BatchModifyPairMasterId(BEShainInformation shainPay, List<BEShainReserve> reserveList, BEJPStaff shainJk) { 
            #region 給与計算AP側のJKマスタ紐付情報抽出
            // Pay-side sync types come from BEShainInformation, while the creator below receives
            // the JK controller's active staff types.
            var staffMasterTypeList = BEShainInformation.StaffJPIntegrationMasterTypes.ToList();
            var jkActiveStaffMasterTypeList = this.m_JkIntegrationController.ActiveMasterTypeList.Where(masterType => JkAutoIntegrationTool.IsStaffMasterType(masterType)).ToList();
            var payMasterSyncCondition = new BEJPMasterSyncCondition {
                MasterTypeCollection = staffMasterTypeList,
                MasterTypeOperator = WhereQueryOperator.In,
                MasterId = shainPay.Id,
                MasterIdOperator = WhereQueryOperator.Equal
            };
            // Pay sync records for this shain are read again here, and below they take the place
            // of this shain's entries in the prepared list.
            var payMasterSyncFindResult = CPJPMasterSyncFactory.Create().Find(m_ClientInfo.CallerId, payMasterSyncCondition);
            if (payMasterSyncFindResult.Status == BusinessStatus.Error) {
                return new BIPayJkAutoIntegrationResult<BusinessResult, BusinessResult>(payMasterSyncFindResult, new BusinessResult());
            }
            #endregion

            #region JK側のJKマスタ紐付情報抽出
            // JK sync records for the staff come from the controller's cache.
            var jkMasterSyncFindResult = this.m_JkIntegrationController.FindJPMasterSyncCache(staffMasterTypeList, new List<int> { shainJk.Id });
            // Fresh records are merged with the prepared list minus its entries for this shain in
            // staff types, so no record appears twice. Example: prepared entries with MasterId
            // equal to the shain ID in a staff type are dropped, while entries with another
            // MasterId, or of a type outside StaffJPIntegrationMasterTypes, are kept.
            var masterSyncList = payMasterSyncFindResult.Target.Concat(m_PreparedMasterInfo.MasterSyncList.Where(sync => sync.MasterId != shainPay.Id || !staffMasterTypeList.Contains(sync.MasterType))).ToList();
            #endregion

            // The staff's image hashes are set before the creator is built from it.
            this.m_JkIntegrationController.SetImageHashToStaff(shainJk);
            var staffSynInfoCreator = this.m_JkIntegrationController.CreateSyncInfoCreatorStaff(jkActiveStaffMasterTypeList, masterSyncList, jkMasterSyncFindResult, new List<BEShainInformation> { shainPay }, reserveList, m_PreparedMasterInfo.MasterInfo, new List<BEJPStaff> { shainJk });
            // Multiple-key comparison is switched off first. The two initialize steps then run in
            // this order to fill the creator's PayMasterSyncList and JkMasterSyncList.
            staffSynInfoCreator.IsCompareMultipleKey = false;
            staffSynInfoCreator.PrepareInitializeJPMasterSync();
            staffSynInfoCreator.InitializeJPMasterSync();

            // Both sides are written through ExecuteAsync. One side can succeed while the other
            // fails, and each success is added to its own updated list.
            return JkAutoIntegrationTool.ExecuteAsync(
                () => this.BatchModifyPairMasterIdNotAutoSetUpdateTimePay(staffSynInfoCreator.PayMasterSyncList),
                () => this.BatchModifyPairMasterIdNotAutoSetUpdateTimeJk(staffSynInfoCreator.JkMasterSyncList)
            );
        }

        /// <summary>
        /// 給与計算APのJKマスタ紐付情報のマスターIDを更新時間を変更せずに更新します。
        /// </summary>
        /// <param name="masterSyncList">更新する給与計算APのJKマスタ紐付情報の一覧です。</param>
        /// <returns>(給与計算APのJKマスタ紐付情報のマスターIDを更新した結果)</returns>
        private BusinessResult BatchModifyPairMasterIdNotAutoSetUpdateTimePay(List<BEJPMasterSync> masterSyncList) { 
            // Update times are left unchanged, and the records returned by the service are what
            // UpdatedMasterSyncPay receives.
            var modifyResult = CPJPMasterSyncFactory.Create().BatchModifyNotAutoSetUpdateTime(m_ClientInfo.CallerId, masterSyncList);
            if (modifyResult.Status == BusinessStatus.Success) {
                UpdatedMasterSyncPay.AddRange(modifyResult.Target);
            }
            return modifyResult;
        }

        /// <summary>
        /// JK側のJKマスタ紐付情報のマスターIDを更新時間を変更せずに更新します。
        /// </summary>
        /// <param name="masterSyncList">更新するJK側のJKマスタ紐付情報の一覧です。</param>
        /// <returns>(JK側のJKマスタ紐付情報のマスターIDを更新した結果)</returns>
        private BusinessResult BatchModifyPairMasterIdNotAutoSetUpdateTimeJk(List<BEJPMasterSync> masterSyncList) { 
            // Unlike the pay side, the input list itself is recorded here on success.
            var modifyResult = this.m_JkIntegrationController.BatchModifyMasterSyncNotAutoSetUpdateTime(masterSyncList);
            if (modifyResult.Status == BusinessStatus.Success) {
                UpdatedMasterSyncJk.AddRange(masterSyncList);
            }
            return modifyResult;
        }
        
        /// <summary>
        /// 職員の紐付項目(社員基本項目のみ)が社員と一致するかどうかを判定します。
        /// </summary>
        /// <param name="payShain">給与計算APの社員です。</param>
        /// <param name="jkStaff">JKの職員です。</param>
        /// <returns>(一致する場合はtrue)</returns>
        private static bool EqualsByMultipleKey(BEShainInformation payShain, BEJPStaff jkStaff) {
            // The code must match, and last name, first name and birth date must equal Sei, Mei
            // and Birthday by ==. Example: same code and names but a different birth date gives
            // false.
            return jkStaff.Code == payShain.Shain.Code
                && jkStaff.Personal.LastName == payShain.Shain.Sei
                && jkStaff.Personal.FirstName == payShain.Shain.Mei
                && jkStaff.Personal.BirthDate == payShain.Shain.Birthday;
        }

        /// <summary>
        /// 「処理を開始」の操作ログを記録します。
        /// </summary>
        private void WriteStartOpLog() {
            WriteOpLogCore(OperationLogType.Start, "処理を開始");
        }

        /// <summary>
        /// 「処理を終了」の操作ログを記録します。
        /// </summary>
        private void WriteEndOpLog() {
            WriteOpLogCore(OperationLogType.End, "処理を終了");
        }

        /// <summary>
        /// 操作ログを記録します。
        /// </summary>
        /// <param name="type">操作ログの種類</param>
        /// <param name="summary">操作ログの概要</param>
        private void WriteOpLogCore(OperationLogType type, string summary) {
            // Both logs carry Caption as their program name, so the start and end entries of one
            // run share it.
            var opLog = new BEOperationLog {
                ProgramName = Caption,
                Type = type,
                Summary = summary
            };
            // A single entry is written through BatchWrite with the caller ID, and its result is
            // not checked.
            PayOperationLog.BatchWrite(m_ClientInfo.CallerId, new List<BEOperationLog> { opLog });
        }

        /// <summary>
        /// 給与計算AP側、及びJK側の処理のロックを行います。
        /// </summary>
        /// <returns>(給与計算AP側、及びJK側のロック情報)</returns>
        private BIPayJkAutoIntegrationResult<BIExclusiveProcessResult, BIExclusiveProcessResult> LockProgramAsync() {
            // The pay and JK locks are requested through ExecuteAsync. HasConflicted on the pair
            // result tells the Correct handler whether other clients hold them.
            return JkAutoIntegrationTool.ExecuteAsync<BIExclusiveProcessResult, BIExclusiveProcessResult>(
                () => this.LockProgramPay(), () => this.LockProgramJk());
        }

        /// <summary>
        /// 給与計算AP側の処理のロックを行います。
        /// </summary>
        /// <returns>(給与計算AP側のロック情報)</returns>
        private BIExclusiveProcessResult LockProgramPay() {
            // 既にロックしている場合はそのロック情報を返す
            if (m_LockedPayProcess != null) {
                return new BIExclusiveProcessResult { StartedProcess = m_LockedPayProcess };
            }
            // Repeated locking is allowed. StartedProcess is stored whatever the status, so when
            // it is null the next correction tries again.
            var lockResult = ProgramLockTool.LockPayProgramWithAllowingRepeated(m_ClientInfo, JPIntegrationMasterType.Staff, Caption, false);
            m_LockedPayProcess = lockResult.StartedProcess;
            return lockResult;
        }

        /// <summary>
        /// JK側の処理のロックを行います。
        /// </summary>
        /// <returns>(JK側のロック情報)</returns>
        private BIExclusiveProcessResult LockProgramJk() {
            // 既にロックしている場合はそのロック情報を返す
            if (m_LockedJkProcess != null) {
                return new BIExclusiveProcessResult { StartedProcess = m_LockedJkProcess };
            }
            // The JK side is handed a pay-client wrapper built from m_ClientInfo.
            var payAsClientInfo = new JkAutoIntegrationPayClientProcessInfo(m_ClientInfo);
            var lockResult = m_JkIntegrationController.LockProgramWithAllowingRepeated(JPIntegrationMasterType.Staff, payAsClientInfo, Caption, false);
            m_LockedJkProcess = lockResult.StartedProcess;
            return lockResult;
        }

        /// <summary>
        /// 給与計算AP側、及びJK側の処理のロック情報をクリアします。
        /// </summary>
        private void UnlockProgramAsync() {
            JkAutoIntegrationTool.ExecuteAsync(
                () => this.UnlockProgramPay(), () => this.UnlockProgramJk());
        }

        /// <summary>
        /// 給与計算AP側の処理のロック情報をクリアします。
        /// </summary>
        /// <returns>(給与計算AP側のロック情報のクリア結果)</returns>
        private BusinessResult UnlockProgramPay() {
            // There is nothing to release when no process was stored or its Id is below 1, so an
            // empty success is returned.
            if (m_LockedPayProcess == null || m_LockedPayProcess.Id < 1) {
                return new BusinessResult();
            }
            var resultUnlockPay = ProgramLockTool.UnlockPayPrograms(m_ClientInfo, new List<int> { m_LockedPayProcess.Id }, false);
            // The field is cleared so that a later run takes a new lock instead of reusing one
            // already released.
            m_LockedPayProcess = null;
            return resultUnlockPay;
        }
        /// <summary>
        /// JK側の処理のロック情報をクリアします。
        /// </summary>
        /// <returns>(JK側のロック情報のクリア結果)</returns>
        private BusinessResult UnlockProgramJk() {
            // Same rule as the pay side: no stored process, or an Id below 1, means nothing to
            // release.
            if (m_LockedJkProcess == null || m_LockedJkProcess.Id < 1) {
                return new BusinessResult();
            }
            var resultUnlockJk = this.m_JkIntegrationController.UnlockProgram(new HashSet<int> { m_LockedJkProcess.Id }, false);
            // Cleared for the same reason as the pay field, so a later run locks again.
            m_LockedJkProcess = null;
            return resultUnlockJk;
        }

        /// <summary>
        /// 社員の関連付け時に事前に抽出したマスター情報を保持する型です。
        /// </summary>
        private class PreparedMasterInformation {
            /// <summary>
            /// クライアント情報です。
            /// </summary>
            private readonly ClientProcessInfo m_ClientInfo;

            #region 取得するためのタスク
            /// <summary>
            /// 使用者を参照した給与計算AP側の要員情報を取得するタスクです。
            /// </summary>
            private Task<BusinessEntityResult<BEPayAreaUser>> m_FindLogOnPayAreaUserTask = null;
            /// <summary>
            /// 会社情報を取得するタスクです。
            /// </summary>
            private Task<BusinessEntityResult<BEKaisha>> m_FindKaishaTask = null;
            /// <summary>
            /// 部門情報を取得するタスクです。
            /// </summary>
            private Task<BusinessEntityResult<List<BEBumon>>> m_FindBumonTask = null;
            /// <summary>
            /// 役職情報を取得するタスクです。
            /// </summary>
            private Task<BusinessEntityResult<List<BEYakushoku>>> m_FindYakushokuTask = null;
            /// <summary>
            /// 給与体系情報を取得するタスクです。
            /// </summary>
            private Task<BusinessEntityResult<List<BEKyuyoTaikei>>> m_FindKyuyoTaikeiTask = null;
            /// <summary>
            /// 社会保険情報を取得するタスクです。
            /// </summary>
            private Task<BusinessEntityResult<List<BEShakaiHoken>>> m_FindShakaiHokenTask = null;
            /// <summary>
            /// JKマスタ紐付情報を取得するタスクです。
            /// </summary>
            private Task<BusinessEntityResult<List<BEJPMasterSync>>> m_FindMasterSyncTask = null;
            /// <summary>
            /// 社員情報を取得するタスクです。
            /// </summary>
            private Task<BusinessEntityResult<List<BEShainInformation>>> m_FindShainTask = null;
            /// <summary>
            /// 社員の関連付けに使用するJKマスタのマスターを取得するタスクです。
            /// </summary>
            private Task<BusinessResult> m_FindJkRelatedStaffMasters = null;
            /// <summary>
            /// 社員の関連付けに使用するJKマスタを取得するタスクです。
            /// </summary>
            private Task<BusinessResult> m_FindJkMasterDatas = null;
            #endregion

            /// <summary>
            /// 使用者が使用できる給与計算AP側の使用者です。
            /// </summary>
            public BEPayAreaUser LogOnPayAreaUser { get; private set; }
            /// <summary>
            /// JKマスタ紐付情報です。
            /// </summary>
            public List<BEJPMasterSync> MasterSyncList { get; private set; }
            /// <summary>
            /// 社員情報です。
            /// </summary>
            public List<BEShainInformation> ShainList { get; private set; }
            /// <summary>
            /// マスター情報です。
            /// </summary>
            public BEMasterInformation MasterInfo { get; private set; } = new BEMasterInformation();

            /// <summary>
            /// 初期化を行います。
            /// </summary>
            /// <param name="clientInfo">クライアント情報です。</param>
            public PreparedMasterInformation(ClientProcessInfo clientInfo) {
                // Nothing loads here. Loads start only in BeginLoadPreparedMaster, and each End
                // method needs that call first, since its task field is null until then.
                m_ClientInfo = clientInfo;
            }

            /// <summary>
            /// 社員の関連付けに必要なマスター情報の取得を非同期で行います。
            /// </summary>
            /// <param name="targetShainIdList">取得する社員の社員IDのリストです。</param>
            /// <param name="jkIntegrationController">JK側の管理クラスです。</param>
            public void BeginLoadPreparedMaster(List<int> targetShainIdList, JkIntegrationControllerBase jkIntegrationController) {
                // Starts ten independent tasks: the log-on user, Kaisha, Bumon, Yakushoku,
                // KyuyoTaikei, ShakaiHoken, sync records, shain, and the two JK loads. None waits
                // on another, and the End methods decide when each one is awaited.
                BeginFindLogOnPayAreaUser();
                BeginFindMasterInfo();
                BeginFindMasterSync();
                BeginFindShain(targetShainIdList);
                BeginFindJkRelatedStaffMasters(jkIntegrationController);
                BeginFindJkMasterDatas(jkIntegrationController);
            }

            /// <summary>
            /// 使用者が参照できる給与計算AP側の要員情報の取得を非同期で行います。
            /// </summary>
            private void BeginFindLogOnPayAreaUser() {
                this.m_FindLogOnPayAreaUserTask = Task.Run(() => CPPayAreaUserFactory.Create().GetLogOnPayUser(m_ClientInfo.CallerId));
            }

            /// <summary>
            /// 使用者が参照できる給与計算AP側の要員情報の取得完了まで待機し、使用者が参照できる
            /// 給与計算AP側の要員情報の取得結果を返却します。
            /// </summary>
            public BusinessResult EndFindLogOnPayAreaUser() {
                // Result blocks until the task ends. A finished task returns the same result each
                // time, so calling an End method again repeats no query. An exception inside the
                // task surfaces here wrapped in an AggregateException. Properties are set only on
                // success.
                if (m_FindLogOnPayAreaUserTask.Result.Status == BusinessStatus.Success) {
                    LogOnPayAreaUser = m_FindLogOnPayAreaUserTask.Result.Target;
                }
                return m_FindLogOnPayAreaUserTask.Result;
            }

            /// <summary>
            /// 社員の関連付けに必要なマスター情報の取得を非同期で行います。
            /// </summary>
            private void BeginFindMasterInfo() {
                BeginFindKaisha();
                BeginFindBumon();
                BeginFindYakushoku();
                BeginFindKyuyoTaikei();
                BeginFindShakaiHoken();
            }

            /// <summary>
            /// 社員の関連付けに必要なマスター情報の取得完了まで待機し、
            /// 社員の関連付けに必要なマスター情報の取得結果を返却します。
            /// </summary>
            public BusinessResult EndFindMasterInfo() {
                // All five results are awaited even after an error. The first error, in the order
                // Kaisha, Bumon, Yakushoku, KyuyoTaikei, ShakaiHoken, is returned, otherwise an
                // empty success.
                var results = new List<BusinessResult>();
                results.Add(EndFindKaisha());
                results.Add(EndFindBumon());
                results.Add(EndFindYakushoku());
                results.Add(EndFindKyuyoTaikei());
                results.Add(EndFindShakaiHoken());
                return results.Find(result => result.Status == BusinessStatus.Error) ?? new BusinessResult();
            }

            /// <summary>
            /// 会社情報の取得を非同期で行います。
            /// </summary>
            private void BeginFindKaisha() {
                // Kaisha is read with a plain Get, while the list masters below sync their caches
                // first.
                this.m_FindKaishaTask = Task.Run(() => CPKaishaFactory.Create().Get(m_ClientInfo.CallerId, false));
            }

            /// <summary>
            /// 会社情報の取得完了まで待機し、会社情報の取得結果を返却します。
            /// </summary>
            private BusinessResult EndFindKaisha() {
                if (m_FindKaishaTask.Result.Status == BusinessStatus.Success) {
                    MasterInfo.Kaisha = m_FindKaishaTask.Result.Target;
                }
                return m_FindKaishaTask.Result;
            }

            /// <summary>
            /// 部門情報の取得を非同期で行います。
            /// </summary>
            private void BeginFindBumon() {
                this.m_FindBumonTask = Task.Run(() => {
                    var payBumonFactory = CPBumonFactory.Create();
                    // SyncCache runs before a Find with ByCache set, so the find reads the
                    // refreshed cache. A sync failure becomes an error result of the list type,
                    // which keeps the task's result type uniform.
                    var syncCacheResult = payBumonFactory.SyncCache(m_ClientInfo.CallerId);
                    if (syncCacheResult.Status == BusinessStatus.Error) {
                        var retValue = new BusinessEntityResult<List<BEBumon>>();
                        retValue.SetErrorInfo(syncCacheResult.ErrorCode, syncCacheResult.ErrorMessage);
                        return retValue;
                    }
                    return payBumonFactory.Find(m_ClientInfo.CallerId, new BEBumonCondition { ByCache = true });
                });
            }

            /// <summary>
            /// 部門情報の取得完了まで待機し、部門情報の取得結果を返却します。
            /// </summary>
            private BusinessResult EndFindBumon() {
                if (m_FindBumonTask.Result.Status == BusinessStatus.Success) {
                    MasterInfo.BumonList = m_FindBumonTask.Result.Target;
                }
                return m_FindBumonTask.Result;
            }

            /// <summary>
            /// 役職情報の取得を非同期で行います。
            /// </summary>
            private void BeginFindYakushoku() {
                this.m_FindYakushokuTask = Task.Run(() => {
                    var payYakushokuFactory = CPYakushokuFactory.Create();
                    // Same cache sync followed by a cached find as for Bumon.
                    var syncCacheResult = payYakushokuFactory.SyncCache(m_ClientInfo.CallerId);
                    if (syncCacheResult.Status == BusinessStatus.Error) {
                        var retValue = new BusinessEntityResult<List<BEYakushoku>>();
                        retValue.SetErrorInfo(syncCacheResult.ErrorCode, syncCacheResult.ErrorMessage);
                        return retValue;
                    }
                    return payYakushokuFactory.Find(m_ClientInfo.CallerId, new BEYakushokuCondition { ByCache = true });
                });
            }

            /// <summary>
            /// 役職情報の取得完了まで待機し、役職情報の取得結果を返却します。
            /// </summary>
            private BusinessResult EndFindYakushoku() {
                if (m_FindYakushokuTask.Result.Status == BusinessStatus.Success) {
                    MasterInfo.YakushokuList = m_FindYakushokuTask.Result.Target;
                }
                return m_FindYakushokuTask.Result;
            }

            /// <summary>
            /// 給与体系情報の取得を非同期で行います。
            /// </summary>
            private void BeginFindKyuyoTaikei() {
                this.m_FindKyuyoTaikeiTask = Task.Run(() => {
                    var payKyuyoTaikeiFactory = CPKyuyoTaikeiFactory.Create();
                    var syncCacheResult = payKyuyoTaikeiFactory.SyncCache(m_ClientInfo.CallerId);
                    if (syncCacheResult.Status == BusinessStatus.Error) {
                        var retValue = new BusinessEntityResult<List<BEKyuyoTaikei>>();
                        retValue.SetErrorInfo(syncCacheResult.ErrorCode, syncCacheResult.ErrorMessage);
                        return retValue;
                    }
                    // Both acquire flags are combined, so each KyuyoTaikei comes with its
                    // ShoyoPayCodeList and its KyokaiTekiyoIchiranList.
                    var kyuyoTaikeiAcquireFlags = KyuyoTaikeiAcquireFlags.ShoyoPayCodeList | KyuyoTaikeiAcquireFlags.KyokaiTekiyoIchiranList;
                    return payKyuyoTaikeiFactory.Find(m_ClientInfo.CallerId, new BEKyuyoTaikeiCondition { KyuyoTaikeiAcquireFlags = kyuyoTaikeiAcquireFlags, ByCache = true });
                });
            }

            /// <summary>
            /// 給与体系情報の取得完了まで待機し、給与体系情報の取得結果を返却します。
            /// </summary>
            private BusinessResult EndFindKyuyoTaikei() {
                if (m_FindKyuyoTaikeiTask.Result.Status == BusinessStatus.Success) {
                    MasterInfo.KyuyoTaikeiList = m_FindKyuyoTaikeiTask.Result.Target;
                }
                return m_FindKyuyoTaikeiTask.Result;
            }

            /// <summary>
            /// 社会保険情報の取得を非同期で行います。
            /// </summary>
            private void BeginFindShakaiHoken() {
                this.m_FindShakaiHokenTask = Task.Run(() => {
                    var payShakaiHokenFactory = CPShakaiHokenFactory.Create();
                    // Same cache sync followed by a cached find as for Bumon.
                    var syncCacheResult = payShakaiHokenFactory.SyncCache(m_ClientInfo.CallerId);
                    if (syncCacheResult.Status == BusinessStatus.Error) {
                        var retValue = new BusinessEntityResult<List<BEShakaiHoken>>();
                        retValue.SetErrorInfo(syncCacheResult.ErrorCode, syncCacheResult.ErrorMessage);
                        return retValue;
                    }
                    return payShakaiHokenFactory.Find(m_ClientInfo.CallerId, new BEShakaiHokenCondition { ByCache = true });
                });
            }

            /// <summary>
            /// 社会保険情報の取得完了まで待機し、社会保険情報の取得結果を返却します。
            /// </summary>
            private BusinessResult EndFindShakaiHoken() {
                if (m_FindShakaiHokenTask.Result.Status == BusinessStatus.Success) {
                    MasterInfo.ShakaiHokenList = m_FindShakaiHokenTask.Result.Target;
                }
                return m_FindShakaiHokenTask.Result;
            }

            /// <summary>
            /// JKマスタ紐付情報の取得を非同期で行います。
            /// </summary>
            private void BeginFindMasterSync() {
                // Requests all sync records of the Staff, Org and Post types with no MasterId
                // filter. The condition is built on the calling thread, and only the query runs in
                // the task.
                var shainMasterTypeList = new List<JPIntegrationMasterType> { JPIntegrationMasterType.Staff, JPIntegrationMasterType.Org, JPIntegrationMasterType.Post };
                var payCondition = new BEJPMasterSyncCondition {
                    MasterTypeCollection = shainMasterTypeList,
                    MasterTypeOperator = WhereQueryOperator.In
                };
                m_FindMasterSyncTask = Task.Run(() => CPJPMasterSyncFactory.Create().Find(m_ClientInfo.CallerId, payCondition));
            }

            /// <summary>
            /// JKマスタ紐付情報の取得完了まで待機し、JKマスタ紐付情報の取得結果を呼び出し側に返却します。
            /// </summary>
            public BusinessResult EndFindMasterSync() {
                if (m_FindMasterSyncTask.Result.Status == BusinessStatus.Success) {
                    // MasterSyncList stays null until this succeeds. CreateStaffJk and
                    // BatchModifyPairMasterId read it after PrepareConnect.
                    MasterSyncList = m_FindMasterSyncTask.Result.Target;
                }
                return m_FindMasterSyncTask.Result;
            }

            /// <summary>
            /// 社員情報の取得を非同期で行います。
            /// </summary>
            /// <param name="targetShainIdList">取得する対象となる社員IDの一覧です。</param>
            private void BeginFindShain(List<int> targetShainIdList) {
                // The list is read from cache with ShainAcquireType.None. IDs that no longer exist
                // are simply absent from the result, and ExecuteStaffConnect reports them as
                // erased.
                var findCondition = new BEShainInformationCondition() {
                    IdCollection = targetShainIdList,
                    IdOperator = WhereQueryOperator.In,
                    ShainAcquireType = ShainAcquireType.None,
                    ByCache = true
                };
                m_FindShainTask = Task.Run(() => {
                    var clShainInfo = CPShainInformationFactory.Create();
                    // The shain cache is synced first, and a sync failure becomes an error result
                    // of the list type.
                    var result = clShainInfo.SyncCache(m_ClientInfo.CallerId);
                    if (result.Status == BusinessStatus.Error) {
                        var retValue = new BusinessEntityResult<List<BEShainInformation>>();
                        retValue.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                        return retValue;
                    }
                    return clShainInfo.Find(m_ClientInfo.CallerId, findCondition);
                });
            }

            /// <summary>
            /// 社員情報の取得完了まで待機し、社員情報の取得結果を返却します。
            /// </summary>
            public BusinessResult EndFindShain() {
                if (m_FindShainTask.Result.Status == BusinessStatus.Success) {
                    ShainList = m_FindShainTask.Result.Target;
                }
                return m_FindShainTask.Result;
            }

            /// <summary>
            /// 社員の関連付けに使用するJKマスタのマスターを取得を非同期で行います。
            /// </summary>
            /// <param name="jkIntegrationController">JK側の管理クラスです。</param>
            private void BeginFindJkRelatedStaffMasters(JkIntegrationControllerBase jkIntegrationController) {
                // ToList evaluates the staff-type filter now, on the calling thread, so the task
                // works with a fixed list.
                var staffActiveMasterTypes = jkIntegrationController.ActiveMasterTypeList.Where(masterType => JkAutoIntegrationTool.IsStaffMasterType(masterType)).ToList();
                m_FindJkRelatedStaffMasters = Task.Run(() => jkIntegrationController.FindRelatedMasters(staffActiveMasterTypes));
            }

            /// <summary>
            /// 社員の関連付けに使用するJKマスタのマスターの取得完了まで待機し、
            /// 社員の関連付けに使用するJKマスタのマスター取得結果を返却します。
            /// </summary>
            public BusinessResult EndFindJkRelatedStaffMasters() {
                // Only a status comes back, and nothing FindRelatedMasters loads is kept in this
                // class.
                return this.m_FindJkRelatedStaffMasters.Result;
            }

            /// <summary>
            /// 社員の関連付けに使用するJKマスタを取得を非同期で行います。
            /// </summary>
            /// <param name="jkIntegrationController">JK側の管理クラスです。</param>
            private void BeginFindJkMasterDatas(JkIntegrationControllerBase jkIntegrationController) {
                // Only the Job and Relation master kinds are requested.
                var masterDataTypeList = new List<MasterKindDefinitionNumber> { MasterKindDefinitionNumber.Job, MasterKindDefinitionNumber.Relation };
                m_FindJkMasterDatas = Task.Run(() => jkIntegrationController.FindMasterData(masterDataTypeList));
            }

            /// <summary>
            /// 社員の関連付けに使用するJKマスタの取得完了まで待機し、
            /// 社員の関連付けに使用するJKマスタ取得結果を返却します。
            /// </summary>
            public BusinessResult EndFindJkMasterDatas() {
                // As with the related-master load, only a status is returned here.
                return this.m_FindJkMasterDatas.Result;
            }
        }
    }
}
