/*
 * Decides, per payroll client, whether master data is linked to the HR application automatically
 * or falls back to manual mode, and runs the checks automatic mode needs. Initialize must run
 * first: it loads the integration settings into m_JinjiRendo, sets m_HaveToManual and JkInstalled,
 * compares system areas, selects the HR data area and stores its collation. StartUp and
 * StartUpWithLockProgram both go through StartUpCore, which rebuilds AutoFlagDict and the Org
 * direction through InitializeIntegrationMode, filters the requested master types and checks
 * versions and code lengths. StartUpWithLockProgram also takes a process lock for the filtered
 * types, and both entry points finish with a company-info sync check. Most failures come back as
 * result objects, many at Warning level; exceptions are thrown only when StartUpCore or the
 * digit-change check run without a usable Initialize.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.ClientProxy;
using TORMETO.Pay.ClCommon;
using System.Windows.Forms;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller {
    public class JkAutoIntegrationController : JkIntegrationControllerBase {
        /// <summary>
        /// True before Initialize has loaded settings, because the null-conditional yields null,
        /// and also when the loaded settings name no target database.
        /// </summary>
        public bool IsDBNameNullOrEmpty {
            get {
                return string.IsNullOrEmpty(m_JinjiRendo?.DatabaseName);
            }
        }

        /// <summary>
        /// Integration settings loaded by Initialize and read by StartUpCore, the mode string, the
        /// status dialog and the digit-change check; null until a successful load.
        /// </summary>
        private BEJinjiRendo m_JinjiRendo = null;

        /// <summary>
        /// Set by Initialize when automatic linking cannot be used; while true, StartUp,
        /// StartUpCore and StartUpWithLockProgram return an empty, error-free result without
        /// checking anything.
        /// </summary>
        private bool m_HaveToManual = false;


        /// <summary>
        /// Assigned only in Initialize, after the settings load and database-name checks; if
        /// Initialize returns earlier it stays false, and StartUpCore then takes its not-installed
        /// branch.
        /// </summary>
        public bool JkInstalled { get; private set; }

        /// <summary>
        /// Replaced as a whole by InitializeIntegrationMode. StartUp, StartUpWithLockProgram and
        /// FindAllIsRendo index it directly, so the Comp key and every master type passed in must
        /// be present or a KeyNotFoundException is thrown.
        /// </summary>
        public ReadOnlyDictionary<JPIntegrationMasterType, AutoIntegrationFlag> AutoFlagDict { get; private set; }



        /// <summary>
        /// True whenever the Org direction is anything other than ToPay, as derived in
        /// InitializeIntegrationMode.
        /// </summary>
        public bool EditModeOrg { get; private set; }

        private AutoIntegrationDirectionType m_OrgDirection;


        /// <summary>
        /// Built anew on each read from the current AutoFlagDict, keeping only the keys whose flag
        /// is Valid.
        /// </summary>
        public override List<JPIntegrationMasterType> ActiveMasterTypeList {
            get {
                return AutoFlagDict.Where((pair) => pair.Value == AutoIntegrationFlag.Valid).Select((pair) => pair.Key).ToList();
            }
        }


        private JkAutoIntegrationHost IntegrationHost {
            // A plain cast of the base host: null stays null, which is what StartUpCore tests,
            // while a host of another type would throw InvalidCastException.
            get { return (JkAutoIntegrationHost)base.IntegrationHost; }
        }


        public JkAutoIntegrationController(ClientProcessInfo clientInfo) : base(clientInfo) {
            // 初期値
            InitializeIntegrationMode(new CheckAutoFlagsResult());

            // Sets the Org direction to ToPay after the default flags were applied; EditModeOrg
            // keeps the value InitializeIntegrationMode computed just before.
            m_OrgDirection = AutoIntegrationDirectionType.ToPay;

        }



        /// <summary>
        /// 人事連動を開始するためのチェックを行います。<br/>
        /// もし、スタートアップに渡すMasterTpeにOrgが1つでも含まれているならば：「X_B001.SectionCheckIfNeed = true;」として呼び出してください。
        /// </summary>
        /// <returns></returns>
        public static BusinessBoolResult CheckJkInstalled() {

            // Static, so callers can test for the HR installation without creating a controller or
            // calling Initialize.
            return JkAutoIntegrationHost.ValidateJkInstalled();
        }


        public BusinessResult Initialize() {
            // 未接続だから何もしないのでtrueを返します。
            BusinessResult result = new BusinessResult();

            // Reset first so that calling Initialize again decides manual mode afresh.
            m_HaveToManual = false;
            // 連動先になるデータベースの連動設定情報を取得
            BusinessEntityWithLockResult<BEJinjiRendo> lockResult = CPJinjiRendoFactory.Create().Get(this.PayProcessInfo.CallerId, false);
            // On a load error, m_JinjiRendo keeps its previous value, which is null on the first
            // call.
            if (lockResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(lockResult.ErrorCode, lockResult.ErrorMessage);
                return result;
            }
            m_JinjiRendo = lockResult.Target;

            // 連動先が空だったら未設定という意味である
            if (string.IsNullOrEmpty(m_JinjiRendo.DatabaseName) || m_JinjiRendo.AutoFlag == AutoIntegrationFlag.CanNotDownload) {
                // No target database, or a flag of CanNotDownload, switches to manual mode and
                // returns success; the version, system-area and data-area checks below are skipped
                // and JkInstalled is left unchanged.
                m_HaveToManual = true;
                return result;
            }

            // Requireされているバージョンと古いバージョンじゃないかを判定するため、バージョンを拾う
            IntegratedApplicationValidateResult applicationValidateResult = IntegrationHost.ValidateIntegratedApplication();
            if (applicationValidateResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(applicationValidateResult.ErrorCode, applicationValidateResult.ErrorMessage);
                return result;
            }

            JkInstalled = applicationValidateResult.JkInstalled;

            // 自動連動時   :人事がインストールされていないかバージョンが新しくない場合はマニュアル連動に切り替える
            if (m_JinjiRendo.AutoFlag == AutoIntegrationFlag.Valid) {
                if (!applicationValidateResult.JkInstalled || !applicationValidateResult.IsRequiredVersionLater) {
                    m_HaveToManual = true;
                    return result;
                }

            } 
            // 随時～  :人事がインストールされていないとき以外
            else {
                if (!applicationValidateResult.JkInstalled) {
                    return result;
                }

                if (!applicationValidateResult.IsRequiredVersionLater) {
                    result.SetErrorInfo(
                        string.Empty,
                        string.Format(
                            PayExclamationMessage.AutoIntegrationAppUnderVersion,
                            "人事",
                            JkAutoIntegrationDefine.JkAppName,
                            BEJinjiRendo.AutoTargetMinVersion,
                            BEJinjiRendo.AutoTargetMinRevision
                            )
                        );

                    result.ErrorLevel = BusinessErrorLevel.Warning;
                    return result;

                }
            }

            // スタートアップ時に、人事と給与のシステム領域を比較して、異なっていたらエラーとする。
            BusinessBoolResult compareSystemAreaResult = CheckSystemArea();
            if (compareSystemAreaResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(compareSystemAreaResult.ErrorCode, compareSystemAreaResult.ErrorMessage);
                return result;
            }

            if (!compareSystemAreaResult.BusinessValue) {
                result.SetErrorInfo(string.Empty, "人事自動連動が有効ですが、" + JkAutoIntegrationDefine.JkAppName + "とシステム領域が異なっています。");

                result.ErrorLevel = BusinessErrorLevel.Warning;
                return result;
            }


            // 比較先のデータ領域存在判定
            BusinessEntityResult<List<BECommonDataArea>> getDataAreaResult = IntegrationHost.LogOnSystemBuiltinUser();

            if (getDataAreaResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(getDataAreaResult.ErrorCode, getDataAreaResult.ErrorMessage);
                return result;
            }

            var selectedDataArea = getDataAreaResult.Target.Find((BECommonDataArea dataArea) => dataArea.Name == m_JinjiRendo.DatabaseName);

            // 名前の一致する人事データ領域は存在しない
            if (getDataAreaResult.Target.Count < 1 || selectedDataArea == null) {
                // 無ければ、エラーとする。
                string message = string.Format(PayExclamationMessage.JkIntegrationSelectDataAreaFailure401,
                    m_JinjiRendo.DatabaseName,
                    "「随時」-「人事連動」-「人事連動設定」"
                    );

                result.SetErrorInfo(string.Empty, message);
                result.ErrorLevel = BusinessErrorLevel.Warning;

                return result;
            }

            BusinessResult selectDataAreaResult = IntegrationHost.SelectDataArea(m_JinjiRendo.DatabaseName);

            if (selectDataAreaResult.Status == BusinessStatus.Error) {
                // A failed selection is turned into a message that includes the database name,
                // through the base class helper, before it is copied into the result.
                var retResult = ConvertSelectDataAreaResult(m_JinjiRendo.DatabaseName, selectDataAreaResult);

                result.SetErrorInfo(retResult.ErrorCode, retResult.ErrorMessage);
                return result;
            }


            // Only reached when every check has passed, so the collation is stored only for a data
            // area that was actually selected.
            JkIntegrationSettings.JkCollation = selectedDataArea.Collation;

            return result;
        }

        /// <summary>
        /// スタートアップを行います。
        /// </summary>
        /// <param name="integrationMasterTypeList"></param>
        /// <returns></returns>
        public StartUpResult StartUp(List<JPIntegrationMasterType> integrationMasterTypeList) {

            // StartUpCore does the flag setup and version checks; StartUp itself takes no process
            // lock.
            StartUpResult returnResult = StartUpCore(integrationMasterTypeList);

            if (returnResult.Status == BusinessStatus.Error) {
                return returnResult;
            }

            // Manual mode and a missing HR install skip the company-info check, so the result here
            // carries no sync information.
            if (m_HaveToManual || !JkInstalled) {
                return returnResult;
            }

            // 比較元の会社基本情報と比較先の会社基本情報を比較する。
            if (AutoFlagDict[JPIntegrationMasterType.Comp] == AutoIntegrationFlag.Valid) {

                // Runs only when the company master type is in Valid mode.
                BusinessBoolResult comapreResult = CheckCompSync();

                if (comapreResult.Status == BusinessStatus.Error) {
                    returnResult.SetErrorInfo(comapreResult.ErrorCode, comapreResult.ErrorMessage);
                    return returnResult;
                }


                // 会社基本情報の同期が出来ていない場合はスタートアップ不可とする
                if (!comapreResult.BusinessValue) {
                    // The message tells the caller which message box to show; IsCompSynced is set
                    // to false alongside the error so callers can tell this case apart from other
                    // errors.
                    returnResult.SetErrorInfo(string.Empty, "会社基本情報が同期できていません。JkAutoIntegrationTool.ShowStartUpCheckSyncErrorShutDownMessageBoxを呼んでください。");

                    returnResult.IsCompSynced = false;
                }
            }
            return returnResult;
        }

        private StartUpResult StartUpCore(List<JPIntegrationMasterType> integrationMasterTypeList) {
            StartUpResult startUpResult = new StartUpResult();

            if (m_HaveToManual) {
                return startUpResult;
            }

            // Thrown when the base host is null, which the error text ties to an Initialize that
            // was never run or did not succeed.
            if (IntegrationHost == null) {
                throw new InvalidOperationException("初期化を行っていない、または、初期化に失敗した状態でスタートアップを実行することはできません。");
            }


            // 連動先になるデータベースの連動設定情報を取得
            BusinessEntityResult<BEPayIntegrationSetting> settingResult;
            BEPayIntegrationSetting setting;
            CheckAutoFlagsResult checkAutoFlagsResult;

            // 人事がインストールされていない場合
            if (!JkInstalled) {
                CheckAutoFlagsResult temp = new CheckAutoFlagsResult();
                // Without HR installed, the flags come straight from the stored settings, one per
                // enum value. Only Org gets a direction, which is the only key
                // InitializeIntegrationMode reads from DirectionDict.
                foreach (JPIntegrationMasterType autoType in Enum.GetValues(typeof(JPIntegrationMasterType))) {

                    temp.AutoFlagDict[autoType] = GetAutoMode(m_JinjiRendo, autoType);

                    if (autoType == JPIntegrationMasterType.Org) {
                        temp.DirectionDict[autoType] = GetDirectionType(m_JinjiRendo, autoType);
                    }
                }

                InitializeIntegrationMode(temp);

                // Returns with HasIntegrationTarget left at its default, so no version check or
                // lock follows.
                return startUpResult;
            }

            settingResult = GetSetting();
            if (settingResult.Status == BusinessStatus.Error) {
                startUpResult.SetErrorInfo(settingResult.ErrorCode, settingResult.ErrorMessage);
                return startUpResult;
            }
            setting = settingResult.Target;

            // The flags from the stored settings are reconciled with the settings returned by
            // GetSetting; an error here leaves AutoFlagDict as it was before.
            checkAutoFlagsResult = CheckIntegrationSettings(m_JinjiRendo, setting, true);

            if (checkAutoFlagsResult.Status == BusinessStatus.Error) {
                startUpResult.SetErrorInfo(
                    checkAutoFlagsResult.ErrorCode,
                    checkAutoFlagsResult.ErrorMessage
                    );
                return startUpResult;
            }

            InitializeIntegrationMode(checkAutoFlagsResult);


            // Filtering uses the flags installed just above. For example, a request for {Comp,
            // Org} where both are Valid but the Org direction is ToPay yields only {Comp}, so
            // HasIntegrationTarget is true.
            List<JPIntegrationMasterType> isRendoList = FindAllIsRendo(integrationMasterTypeList);

            startUpResult.HasIntegrationTarget = 0 < isRendoList.Count;

            if (!startUpResult.HasIntegrationTarget) {
                return startUpResult;
            }

            // Version checks run only when at least one requested type is linked. The HR version
            // is tested before the payroll version, and only the first failure is reported.
            if (!IntegrationHost.ValidateJkVersion()) {
                startUpResult.SetErrorInfo(
                    string.Empty,
                    string.Format(
                        PayExclamationMessage.AutoIntegrationAppUnderVersion,
                        "人事",
                        JkAutoIntegrationDefine.JkAppName,
                        BEJinjiRendo.AutoTargetMinVersion,
                        BEJinjiRendo.AutoTargetMinRevision
                        )
                    );
                startUpResult.ErrorLevel = BusinessErrorLevel.Warning;
                return startUpResult;
            }


            // 古い給与バージョンでスタートアップしていないか見る
            if (!IntegrationHost.ValidatePayVersion(setting)) {
                startUpResult.SetErrorInfo(
                    string.Empty,
                    string.Format(
                        PayExclamationMessage.AutoIntegrationAppUnderVersion,
                        "人事",
                        JkAutoIntegrationDefine.PayAppName,
                        setting.AutoTargetMinVersion,
                        setting.AutoTargetMinRevision
                        )
                    );

                startUpResult.ErrorLevel = BusinessErrorLevel.Warning;
                return startUpResult;
            }

            // データ領域でコードの桁数がバラバラだったらスタートアップエラー
            string retErrorMessage = CheckSyncCodeLength(m_JinjiRendo, setting);
            if (!string.IsNullOrEmpty(retErrorMessage)) {
                startUpResult.SetErrorInfo(
                    string.Empty,
                    string.Format(PayExclamationMessage.AutoIntegrationNotSyncCodeLength,
                        "人事",
                        JkAutoIntegrationDefine.JkAppName,
                        retErrorMessage,
                        "「随時」-「人事連動」-「人事連動設定」"
                        )
                    );

                startUpResult.ErrorLevel = BusinessErrorLevel.Warning;
                startUpResult.IsHelpLinkMessageBox = true;
                return startUpResult;
            }

            return startUpResult;
        }


        /// <summary>
        /// スタートアップとプロセスのロックを同時に行います。
        /// </summary>
        /// <param name="integrationMasterTypeList"></param>
        /// <returns></returns>
        public StartUpWithLockProgramResult StartUpWithLockProgram(List<JPIntegrationMasterType> integrationMasterTypeList) {

            StartUpWithLockProgramResult result = new StartUpWithLockProgramResult();

            if (m_HaveToManual) {
                return result;
            }

            StartUpResult startUpResult = StartUpCore(integrationMasterTypeList);

            if (startUpResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(startUpResult.ErrorCode, startUpResult.ErrorMessage);
                // Copies the help-link flag so callers of either entry point can show the same
                // kind of message box.
                result.IsHelpLinkMessageBox = startUpResult.IsHelpLinkMessageBox;
                return result;
            }

            result.HasIntegrationTarget = startUpResult.HasIntegrationTarget;

            if (!result.HasIntegrationTarget) {
                return result;
            }

            // プロセスのロック状態を見て、ロックされていたらスタートアップを行わないようにする（ロック失敗時はスタートアップ停止させるか、確認する）
            List<JPIntegrationMasterType> isRendoList = FindAllIsRendo(integrationMasterTypeList);


            if (isRendoList.Count == 0) {
                return result;
            }

            // Only the filtered master types are locked, not every type the caller requested.
            var lockResult = LockProgram(isRendoList);

            if (lockResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(lockResult.ErrorCode, lockResult.ErrorMessage);
                // On a lock conflict, the clients holding the conflicting programs are passed back
                // for display.
                result.ConflictedClients = lockResult.ConflictedClients;
                result.IsHelpLinkMessageBox = lockResult.IsHelpLinkMessageBox;
                return result;
            }

            // スタートアップ時には同期しているか見て、不一致ならば停止させる。
            if (AutoFlagDict[JPIntegrationMasterType.Comp] == AutoIntegrationFlag.Valid) {

                BusinessBoolResult comapreResult = CheckCompSync();

                if (comapreResult.Status == BusinessStatus.Error) {
                    result.SetErrorInfo(comapreResult.ErrorCode, comapreResult.ErrorMessage);
                    return result;
                }


                // 会社基本情報の同期が出来ていない場合はスタートアップ不可とする
                if (!comapreResult.BusinessValue) {
                    result.SetErrorInfo(string.Empty, "会社基本情報が同期できていません。JkAutoIntegrationTool.ShowStartUpCheckSyncErrorShutDownMessageBoxを呼んでください。");

                    result.IsCompSynced = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 会社基本情報が同期しているかを返します。
        /// </summary>
        /// <returns></returns>
        private BusinessBoolResult CheckCompSync() {
            // Starts as true, so a comparison with no error and no unsynced rows reports the
            // company info as synced.
            BusinessBoolResult compareResult = new BusinessBoolResult() { BusinessValue = true };

            // Only the company master type is compared; any unsynced row turns the result false.
            BusinessEntityResult<CompareSyncResult> entityResult = base.CompareMasterSync(new List<JPIntegrationMasterType> { JPIntegrationMasterType.Comp });

            if (entityResult.Status == BusinessStatus.Error) {
                compareResult.SetErrorInfo(entityResult.ErrorCode, entityResult.ErrorMessage);
                return compareResult;
            }

            if (entityResult.Target.ExistsNotSyncData()) {
                compareResult.BusinessValue = false;
                return compareResult;
            }

            return compareResult;
        }


        /// <summary>
        /// 部門コードと社員コードの桁数構成変更を行うときに実行し、変更可能か返します。<br/>
        /// 変更するデータ領域のDBNameをm_JinjiRendo.DatabaseNameにいれること。<br/>
        /// </summary>
        /// <returns></returns>
        public BusinessResult CheckApplitationVersionForKetaChange() {

            if (m_JinjiRendo == null) {
                // Called before Initialize there are no settings to read, so the method throws
                // rather than returning a result.
                throw new TormetoException("Initializeを行ってください。");
            }

            BusinessResult result = new BusinessResult();

            // DBが選択されていなかったら何もしない
            if (string.IsNullOrEmpty(m_JinjiRendo.DatabaseName)) {
                // With no database selected, or with HR not installed, no version rule applies and
                // an empty success is returned.
                return result;
            }

            // 人事がインストールされていなかったら何もしない
            if (!JkInstalled) {
                return result;
            }

            BusinessEntityResult<BEPayIntegrationSetting> settingResult = GetSetting();

            if (settingResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(settingResult.ErrorCode, settingResult.ErrorMessage);
                return result;
            }
            BEPayIntegrationSetting setting = settingResult.Target;

            // 古いバージョン検知した場合はエラー
            // 自動切替判定ではバージョンが古いなら起動できないので、そうなった場合を見ている。
            string errorMessage = "{0}自動連動が有効ですが、{1}のバージョンが" +
                                  "必要な要件を満たしていないため、部門コード桁数または社員コード桁数を変更できません。" + Environment.NewLine +
                                  "{0}自動連動を有効にしたまま運用を継続するには、{1}のバージョンを " +
                                  "{2}-{3} 以上にアップグレードする必要があります。" + Environment.NewLine +
                                  "{1}の管理者に問い合わせてください。";

            // HR is checked before payroll; the first failing check returns a Warning and the
            // second one is not run.
            if (!IntegrationHost.ValidateJkVersion()) {

                result.SetErrorInfo(
                    string.Empty,
                    string.Format(errorMessage, "人事", JkAutoIntegrationDefine.JkAppName, BEJinjiRendo.AutoTargetMinVersion, BEJinjiRendo.AutoTargetMinRevision)
                    );

                result.ErrorLevel = BusinessErrorLevel.Warning;

                return result;
            }

            if (!IntegrationHost.ValidatePayVersion(setting)) {
                result.SetErrorInfo(
                    string.Empty,
                    string.Format(errorMessage, "給与",JkAutoIntegrationDefine.PayAppName, setting.AutoTargetMinVersion, setting.AutoTargetMinRevision)
                    );

                result.ErrorLevel = BusinessErrorLevel.Warning;
                return result;
            }

            return result;
        }


        private void InitializeIntegrationMode(CheckAutoFlagsResult checkAutoFlagsResult) {

            // ReadOnlyDictionary wraps the given dictionary rather than copying it, so
            // AutoFlagDict reflects that result's dictionary.
            AutoFlagDict = new ReadOnlyDictionary<JPIntegrationMasterType, AutoIntegrationFlag>(checkAutoFlagsResult.AutoFlagDict);

            // DirectionDict must contain the Org key, otherwise the indexer throws; both callers
            // in StartUpCore supply it.
            m_OrgDirection = checkAutoFlagsResult.DirectionDict[JPIntegrationMasterType.Org];

            EditModeOrg = m_OrgDirection != AutoIntegrationDirectionType.ToPay;
        }




        /// <summary>
        /// プロセスロック取得を行います。
        /// </summary>
        /// <param name="integrationMasterTypeList"></param>
        /// <returns></returns>
        public StartUpWithLockProgramResult LockProgram(List<JPIntegrationMasterType> integrationMasterTypeList) {
            StartUpWithLockProgramResult result = new StartUpWithLockProgramResult();

            // The host call is a pass-through, with its ConflictedPrograms exposed as
            // ConflictedClients. The help-link flag is never set here, so StartUpWithLockProgram
            // copies its default value.
            BIExclusiveProcessResult lockResult = IntegrationHost.LockProgram(integrationMasterTypeList);

            if (lockResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(lockResult.ErrorCode, lockResult.ErrorMessage);
                result.ConflictedClients = lockResult.ConflictedPrograms;
            }

            return result;
        }




        /// <summary>
        /// 連動モードを表す文字列を返す
        /// </summary>
        /// <returns></returns>
        public string GetIntegrationModeString() {
            // Uses whatever settings and install flag are current, so the text can differ before
            // and after Initialize.
            return JkAutoIntegrationTool.GetIntegrationModeString(this.m_JinjiRendo, this.JkInstalled);
        }



        public JkIntegrationStatusDialog CreateJkIntegrationStatusDialog() {
            // The dialog receives the current settings object, which is null if Initialize has not
            // loaded it.
            return new JkIntegrationStatusDialog(m_JinjiRendo);
        }


        private List<JPIntegrationMasterType> FindAllIsRendo(List<JPIntegrationMasterType> masterTypeList) {
            // Keeps the types whose flag is Valid; Org also needs EditModeOrg. For example, Org
            // Valid with a ToPay direction is dropped, while Comp Valid is kept.
            return masterTypeList.FindAll((masterType) => (AutoFlagDict[masterType] == AutoIntegrationFlag.Valid && (masterType != JPIntegrationMasterType.Org || EditModeOrg)));
        }

        public override AutoIntegrationDirectionType GetDirectionType(JPIntegrationMasterType masterType) {
            // Only Org has a stored direction; every other master type reports ToPay.
            if (masterType == JPIntegrationMasterType.Org) {
                return this.m_OrgDirection;
            } 
            return AutoIntegrationDirectionType.ToPay;
        }
    }
}
