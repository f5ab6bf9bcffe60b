/*
 * Drives the payroll side's settings screen for automatic HR integration: it logs on to the HR
 * application through the integration host, either as the current user or as a built-in user,
 * keeps the list of selectable data areas and the chosen area, and checks both applications'
 * versions, settings and data before integration may be switched on. The logon flags,
 * CommonDataAreaList and the selected area name are shared by the logon, logoff and selection
 * methods. LogOffSystem clears all of them except IsBuiltinUserLogOn, and that is why every
 * relogon repeats the previous mode. The check methods read HR-side settings and masters from the
 * base class's DataCache, which LogOffSystem also clears.
 * CheckConstraintsStartAutoIntegrationMasters gathers every rule violation for the categories
 * switched to Valid into one message, and returns an empty string when none applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Rendo;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;
using TORMETO.Pay.ClCommon;
using TORMETO.Pay.Tools;


namespace TORMETO.Pay.ClTools.JkAutoIntegration.Controller
{
    /// <summary>
    /// 人事連動設定のコントローラです。
    /// </summary>
    public class JkIntegrationSettingController : JkIntegrationControllerBase
    {
        /// <summary>
        /// 選択状態のデータ領域を保持するメンバ変数です。
        /// </summary>
        private String m_SelectedDataAreaName;

        /// <summary>
        /// 人事製品へログオン済みであることを取得します。
        /// </summary>
        public Boolean HasLogOn { get; private set; }

        /// <summary>
        /// 人事製品へビルドインユーザでログオン済みであることを取得します。
        /// </summary>
        public Boolean IsBuiltinUserLogOn { get; private set; }

        /// <summary>
        /// 人事連動ホストプロセスを取得します。
        /// </summary>
        protected JkAutoIntegrationHost IntegrationHost
        {
            // The cast assumes the base class holds a JkAutoIntegrationHost; any other host type
            // makes this getter throw InvalidCastException, while a null host passes through as
            // null, which LogOffSystem tests for.
            get { return (JkAutoIntegrationHost)base.IntegrationHost; }
        }

        /// <summary>
        /// 人事の自動連動が有効な区分の一覧を取得します。この情報は、給与側の連動設定で「人事で変更」が選択されている区分を元に作成されます。
        /// </summary>
        public override List<JPIntegrationMasterType> ActiveMasterTypeList
        {
            get
            {
                // Without a cached HR-side setting no category can be judged active, so an empty
                // list is returned rather than null, and callers can iterate without a null check.
                if (DataCache.PayIntegrationSetting.Target == null)
                {
                    return new List<JPIntegrationMasterType>();
                }

                List<JPIntegrationMasterType> typeList = new List<JPIntegrationMasterType>();
                // Every value of the enum is tested in declaration order, so the list keeps that
                // order; a type is included only when GetAutoMode, from the base class, reports
                // Valid for it in the cached setting.
                foreach (JPIntegrationMasterType type in Enum.GetValues(typeof(JPIntegrationMasterType)))
                {
                    if (GetAutoMode(DataCache.PayIntegrationSetting.Target, type) == AutoIntegrationFlag.Valid)
                    {
                        typeList.Add(type);
                    }
                }

                return typeList;
            }
        }

        /// <summary>
        /// 人事連動可能な共通データ領域の一覧を取得します。
        /// </summary>
        public List<BECommonDataArea> CommonDataAreaList { get; private set; }

        /// <summary>
        /// JkIntegrationSettingController クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="clientInfo">当製品のクライアント処理情報です。</param>
        public JkIntegrationSettingController(ClientProcessInfo clientInfo)
            : base(clientInfo)
        {
            // The list is created once here and afterwards only cleared and refilled, so a
            // reference taken from the property stays valid across logons and logoffs.
            this.CommonDataAreaList = new List<BECommonDataArea>();
            this.HasLogOn = false;
            this.IsBuiltinUserLogOn = false;
        }

        /// <summary>
        /// 現在のユーザで人事製品へログオンし、共通データ領域の一覧を取得します。
        /// </summary>
        /// <returns>ログオン結果と共通データ領域の一覧を表すビジネスエンティティリザルト オブジェクトです。</returns>
        public BusinessResult LogOnSystemCurrentUser()
        {
            // Three cases: a current-user session only needs its area list refreshed; a built-in
            // session is logged off first so the current-user logon below starts from a clean
            // state; with no session the logon runs directly.
            if (this.HasLogOn == true && this.IsBuiltinUserLogOn == false)
            {
                // ビルドインユーザでログオンせず、すでにログオン済みの場合は、
                // ビルドインユーザでログオンする場合に必要なバージョンチェック等の処理を行わなくて良いので、
                // データ領域を再取得して終了する。
                return this.RefreshCommonDataArea();
            }
            else if (this.HasLogOn == true && this.IsBuiltinUserLogOn == true)
            {
                // ビルドインユーザでログオンしており、すでにログオン済みの場合は、
                // ビルドインユーザでログオンしていた状態を解除する。
                this.LogOffSystem();
            }

            // 人事製品へログオン
            BusinessEntityResult<List<BECommonDataArea>> entityResult = this.IntegrationHost.LogOnSystemCurrentUser();
            // On failure the host's result is returned as it is, and HasLogOn stays false, because
            // every path that reaches this point either had no session or has just logged off.
            if (entityResult.Status == BusinessStatus.Success)
            {
                // 人事製品へログオン済み状態とする。
                this.HasLogOn = true;
                // Clearing the built-in flag makes a later relogon in ResetDataArea or
                // SelectDataArea use the current user again.
                this.IsBuiltinUserLogOn = false;

                // 共通データ領域の一覧を保持・返却する
                this.CommonDataAreaList.Clear();

                // An empty area list still leaves the controller logged on; the result gets this
                // message as error information, and CommonDataAreaList stays empty because it was
                // cleared above.
                if (entityResult.Target.Count < 1)
                {
                    String msg = "連動製品に選択可能なデータ領域が存在しません。";
                    entityResult.SetErrorInfo(String.Empty, msg);

                    return entityResult;
                }

                // Only a non-empty list is copied in, so CommonDataAreaList is either empty or
                // holds exactly the areas returned by this logon.
                this.CommonDataAreaList.AddRange(entityResult.Target);
            }

            return entityResult;
        }

        /// <summary>
        /// ビルドインユーザで人事製品へログオンし、共通データ領域の一覧を取得します。
        /// </summary>
        /// <returns>ログオン結果と共通データ領域の一覧を表すビジネスエンティティリザルト オブジェクトです。</returns>
        public BusinessBoolResult LogOnSystemBuiltinUser()
        {
            // BusinessValue starts as true and no path in this method changes it; failures are
            // reported through the error information and level set below, except where
            // CheckSystemArea's own result is returned.
            BusinessBoolResult logonResult = new BusinessBoolResult() { BusinessValue = true };

            // A repeated built-in logon skips the application, version and system-area checks,
            // because the flags are only set after those checks have passed for the current
            // session.
            if (this.HasLogOn == true && this.IsBuiltinUserLogOn == true)
            {
                // ビルドインユーザですでにログオン済みの場合は、
                // バージョンチェック等の処理を行わなくて良いので、
                // データ領域を再取得して終了する。
                BusinessResult refreshResult = this.RefreshCommonDataArea();
                // The refresh outcome is copied into the Boolean result type this method has to
                // return.
                logonResult.SetErrorInfo(refreshResult.ErrorCode, refreshResult.ErrorMessage);

                return logonResult;
            }
            else
            {
                // ビルドインユーザでログオンしていない、もしくは、ビルドインユーザでログオンしている状態を解除する。
                this.LogOffSystem();
            }

            // 連動対象のソフトの存在やインストールされているバージョンのチェック
            IntegratedApplicationValidateResult validateResult = this.IntegrationHost.ValidateIntegratedApplication();
            // Each check below returns at its first failure, so the order matters: application
            // validation, then HR installation, then versions, then the system area, and the logon
            // happens only after all of them pass.
            if (validateResult.Status == BusinessStatus.Error)
            {
                logonResult.SetErrorInfo(validateResult.ErrorCode, validateResult.ErrorMessage);
                logonResult.ErrorLevel = validateResult.ErrorLevel;

                return logonResult;
            }

            // 人事がインストールされていないは自動連動不可
            if (!validateResult.JkInstalled)
            {
                // A missing HR installation is reported at warning level, with the HR application
                // name filled into the message.
                logonResult.SetErrorInfo(String.Empty, String.Format("{0}がインストールされていません。", JkAutoIntegrationDefine.JkAppName));
                logonResult.ErrorLevel = BusinessErrorLevel.Warning;

                return logonResult;
            }

            // 対象ソフトのバージョンチェック
            BusinessResult versionValidateResult = this.CheckVersion();
            // CheckVersion tests the HR version and, when a setting is cached, the payroll
            // version; its warning level is passed on with the message.
            if (versionValidateResult.Status == BusinessStatus.Error)
            {
                logonResult.SetErrorInfo(versionValidateResult.ErrorCode, versionValidateResult.ErrorMessage);
                logonResult.ErrorLevel = versionValidateResult.ErrorLevel;

                return logonResult;
            }

            // ビルドイン組織コードチェック
            BusinessBoolResult systemAreaValidateResult = this.CheckSystemArea();
            // The result is returned unchanged, so a false BusinessValue without an error status
            // also stops the logon; this is the only path where the returned BusinessValue can be
            // false.
            if (systemAreaValidateResult.Status == BusinessStatus.Error || systemAreaValidateResult.BusinessValue == false)
            {
                return systemAreaValidateResult;
            }

            // 人事製品へログオン
            BusinessEntityResult<List<BECommonDataArea>> entityResult = this.IntegrationHost.LogOnSystemBuiltinUser();
            // A failed logon leaves HasLogOn false, as the LogOffSystem call above set it, so no
            // half-logged-on state remains.
            if (entityResult.Status == BusinessStatus.Error)
            {
                logonResult.SetErrorInfo(entityResult.ErrorCode, entityResult.ErrorMessage);
                logonResult.ErrorLevel = entityResult.ErrorLevel;

                return logonResult;
            }

            // 人事製品へログオン済み状態とする。
            this.HasLogOn = true;
            // Marking the built-in mode lets a later ResetDataArea or SelectDataArea log on the
            // same way again, since LogOffSystem does not reset this flag.
            this.IsBuiltinUserLogOn = true;

            // 共通データ領域の一覧をクリアする
            this.CommonDataAreaList.Clear();

            // As in the current-user path, an empty area list keeps the session logged on,
            // attaches the message and leaves CommonDataAreaList empty.
            if (entityResult.Target.Count < 1)
            {
                String msg = "連動製品に選択可能なデータ領域が存在しません。";
                logonResult.SetErrorInfo(String.Empty, msg);
                return logonResult;
            }

            this.CommonDataAreaList.AddRange(entityResult.Target);
            return logonResult;
        }

        /// <summary>
        /// 人事製品からログオフします。
        /// </summary>
        public void LogOffSystem()
        {
            // With no host there is nothing to unlock or log off, and the cached state is also
            // left as it is.
            if (this.IntegrationHost == null)
            {
                return;
            }

            // 排他処理の解除
            this.IntegrationHost.UnlockProgram();

            // 人事製品からログオフ
            this.IntegrationHost.LogOffSystem();

            // 保持していた値をクリア
            this.CommonDataAreaList.Clear();
            // HasLogOn is reset but IsBuiltinUserLogOn is kept, so the methods that log off and
            // log on again can read which logon mode to repeat.
            this.HasLogOn = false;
            // Dropping the cache means data read under the previous session or data area is not
            // used by checks made after the next logon.
            this.DataCache.Clear();
            // Resetting the selection to empty makes the next SelectDataArea skip its logoff and
            // relogon branch and ask the host directly.
            this.m_SelectedDataAreaName = String.Empty;
        }

        /// <summary>
        /// 選択状態のデータ領域と異なるデータ領域が指定された場合に、
        /// 人事製品からいったんログオフして再ログオンし、その結果を返却します。
        /// </summary>
        /// <param name="selectDataAreaName">選択しようとしたデータ領域の名称です。</param>
        /// <returns>ログオン結果と共通データ領域の一覧を表すビジネスエンティティリザルト オブジェクトです。</returns>
        public BusinessResult ResetDataArea(String selectDataAreaName)
        {
            // 選択状態のデータ領域がなければ何もしない
            if (String.IsNullOrEmpty(this.m_SelectedDataAreaName))
            {
                // With nothing selected there is no area-bound session to discard, so a new
                // default result is returned and no logoff happens.
                return new BusinessResult();
            }

            // 同じ名前のデータ領域が選択された場合は処理を行わない。
            if (Object.Equals(this.m_SelectedDataAreaName, selectDataAreaName))
            {
                // Object.Equals compares the strings by value, and a null argument is unequal to
                // the stored non-empty name, so null also leads to a relogon.
                return new BusinessResult();
            }

            // 人事製品からログオフする。
            this.LogOffSystem();

            BusinessResult logonResult = null;
            // IsBuiltinUserLogOn survives LogOffSystem, so this repeats the mode the session used
            // before; both logon methods now see HasLogOn as false and take their full path,
            // including the checks of the built-in logon.
            if (this.IsBuiltinUserLogOn == true)
            {
                logonResult = this.LogOnSystemBuiltinUser();
            }
            else
            {
                logonResult = this.LogOnSystemCurrentUser();
            }

            // The new area is not selected here; a following SelectDataArea, with the selection
            // now empty, selects it without another logoff.
            return logonResult;
        }

        /// <summary>
        /// 人事製品でデータ領域を選択します。
        /// </summary>
        /// <param name="dataAreaName">使用するデータ領域の名称です。</param>
        /// <returns>データ領域の選択結果を表すビジネスエンティティリザルト オブジェクトです。</returns>
        public BusinessResult SelectDataArea(String dataAreaName)
        {
            // Unlike ResetDataArea, an empty or null name is a caller error and throws instead of
            // returning a result.
            if (String.IsNullOrEmpty(dataAreaName))
            {
                throw new ArgumentException("dataAreaNameを空にすることはできません。", "dataAreaName");
            }

            // Switching to a different area needs a fresh HR session: the current one is logged
            // off and a new logon is made in the same mode before the area is selected; with no
            // prior selection the host is asked directly.
            if (String.IsNullOrEmpty(this.m_SelectedDataAreaName) == false)
            {
                // 同じ名前のデータ領域が選択された場合はログオフしないで返却する。
                if (Object.Equals(this.m_SelectedDataAreaName, dataAreaName))
                {
                    return new BusinessResult();
                }

                // 人事製品からログオフ
                this.LogOffSystem();

                // 人事製品へ再ログオン
                BusinessResult logonResult = null;
                // Same mode choice as in ResetDataArea, relying on LogOffSystem leaving
                // IsBuiltinUserLogOn untouched.
                if (this.IsBuiltinUserLogOn == true)
                {
                    logonResult = this.LogOnSystemBuiltinUser();
                }
                else
                {
                    logonResult = this.LogOnSystemCurrentUser();
                }

                // A failed relogon returns before the host is asked to select, and the stored
                // selection stays empty because LogOffSystem cleared it.
                if (logonResult.Status == BusinessStatus.Error)
                {
                    return logonResult;
                }
            }

            BusinessResult selectResult = this.IntegrationHost.SelectDataArea(dataAreaName);
            // The name is remembered only on success, so a failed selection leaves the previous
            // name, or the empty one after a relogon, and the next call takes the matching path
            // again.
            if (selectResult.Status == BusinessStatus.Success)
            {
                this.m_SelectedDataAreaName = dataAreaName;
            }
            return selectResult;
        }

        /// <summary>
        /// 人事連動IDが一致しているか判定します。
        /// </summary>
        /// <param name="beJinjiRendo">本体との連動設定情報</param>
        /// <returns>人事連動IDが一致していない場合はfalse、一致している場合はtrue</returns>
        public Boolean CheckAutoIntegrationId(BEJinjiRendo beJinjiRendo)
        {
            // Reads the HR-side copy of the integration setting from the cache; without it the ids
            // cannot be compared and the answer is false.
            BEPayIntegrationSetting payIntegration = this.DataCache.PayIntegrationSetting.Target;

            if (payIntegration == null)
            {
                return false;
            }

            // The cached id is stored as text and parsed with Guid.Parse, which throws
            // FormatException for text that is not a GUID and ArgumentNullException for null;
            // beJinjiRendo must not be null either.
            return beJinjiRendo.AutoIntegrationId == Guid.Parse(payIntegration.AutoIntegrationId);
        }

        /// <summary>
        /// 連動設定を確認し対象外の連動設定があったときに有無が返却されます。
        /// </summary>
        /// <param name="beJinjiRendo">本体との連動設定情報</param>
        /// <param name="checkAutoIntegrationId">人事連動IDをチェックするかどうか</param>
        /// <returns>対象外の連動設定の有無</returns>
        public CheckAutoFlagsResult CheckIntegrationSettings(BEJinjiRendo beJinjiRendo, Boolean checkAutoIntegrationId)
        {
            // Delegates to the base class overload with the cached HR-side setting, which is null
            // until that setting has been loaded.
            return this.CheckIntegrationSettings(beJinjiRendo, this.DataCache.PayIntegrationSetting.Target, checkAutoIntegrationId);
        }

        /// <summary>
        /// 人事製品の連動設定値がコードの自動採番方法として有効であるかどうか検査します。
        /// </summary>
        /// <param name="beJinjiRendo">人事製品側の連動設定。</param>
        /// <returns>検証結果を表す文字列です。例外原因がない場合は空文字列を返します。</returns>
        public String CheckSyncCodeLength(BEJinjiRendo beJinjiRendo)
        {
            // Delegates to the base class overload with the same cached HR-side setting, which may
            // be null.
            return this.CheckSyncCodeLength(beJinjiRendo, this.DataCache.PayIntegrationSetting.Target);
        }

        /// <summary>
        /// 人事の連動設定を更新する必要があるかをチェックします。
        /// </summary>
        /// <param name="modifiedEntity">変更後の情報が格納された、本体との連動設定情報です。</param>
        /// <returns>
        /// <c>true</c> 人事の連動設定の更新が必要。
        /// <c>false</c> 人事の連動設定の更新は必要ない、もしくは判定できない。
        /// </returns>
        public Boolean IsRequierdIntegrationSetUp(BEJinjiRendo modifiedEntity)
        {
            var entity = this.DataCache.PayIntegrationSetting.Target;

            // 人事の連動設定がない場合はfalse
            if (entity == null)
            {
                // No cached setting means there is nothing to compare the modified flags with.
                return false;
            }

            // 連動先が違う場合、または手動から有効に変更された区分がある場合はtrue
            if (entity.DataAreaName != PayProcessInfo.LogOnDataArea ||
                entity.AutoFlag == 2 &&
                modifiedEntity.AutoFlag == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_Comp == 2 &&
                modifiedEntity.AutoFlag_Comp == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_Post == 2 &&
                modifiedEntity.AutoFlag_Post == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_PayItemName == 2 &&
                modifiedEntity.AutoFlag_PayItemName == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_Org == 2 &&
                modifiedEntity.AutoFlag_Org == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_StaffBasic == 2 &&
                modifiedEntity.AutoFlag_StaffBasic == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_StaffFaceImage == 2 && 
                modifiedEntity.AutoFlag_StaffFaceImage == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_StaffWork == 2 &&
                modifiedEntity.AutoFlag_StaffWork == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_StaffBelong == 2 &&
                modifiedEntity.AutoFlag_StaffBelong == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_StaffAddress == 2 &&
                modifiedEntity.AutoFlag_StaffAddress == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_StaffMapImage == 2 &&
                modifiedEntity.AutoFlag_StaffMapImage == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_StaffPay == 2 &&
                modifiedEntity.AutoFlag_StaffPay == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_StaffShaho == 2 &&
                modifiedEntity.AutoFlag_StaffShaho == AutoIntegrationFlag.Valid ||
                entity.AutoFlag_StaffFamily == 2 &&
                modifiedEntity.AutoFlag_StaffFamily == AutoIntegrationFlag.Valid)
            {
                // Because && binds tighter than ||, each flag pair is tested on its own: a cached
                // AutoFlag_Org of 2 together with a modified AutoFlag_Org of Valid is enough for
                // true, as is a cached data area name that differs from
                // PayProcessInfo.LogOnDataArea, whatever the other flags hold.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 排他開始指示を行います。
        /// </summary>
        /// <returns>
        /// 他クライアントが排他しているプログラム一覧を含んだ拡張属性付き結果情報です。
        /// </returns>
        public StartUpWithLockProgramResult LockProgramSetting()
        {
            // The result keeps its default state unless the lock fails, so ConflictedClients is
            // set only on that error path.
            StartUpWithLockProgramResult result = new StartUpWithLockProgramResult();

            BIExclusiveProcessResult lockResult = this.IntegrationHost.LockProgramSetting();
            if (lockResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(lockResult.ErrorCode, lockResult.ErrorMessage);
                // The programs locked by other clients are handed on as ConflictedClients together
                // with the error code and message.
                result.ConflictedClients = lockResult.ConflictedPrograms;
            }

            return result;
        }

        /// <summary>
        /// 共通データ領域の一覧を取得します。
        /// </summary>
        /// <returns>共通データ領域の一覧を取得結果を表すビジネスエンティティリザルト オブジェクトです。</returns>
        public BusinessResult RefreshCommonDataArea()
        {
            // The host is asked again within the existing session; on failure CommonDataAreaList
            // keeps its previous contents, because it is cleared only after a successful call.
            BusinessEntityResult<List<BECommonDataArea>> result = this.IntegrationHost.FindDataAreaList();
            if (result.Status == BusinessStatus.Success)
            {
                this.CommonDataAreaList.Clear();

                // An empty answer still clears the list and attaches the message, the same
                // handling as in the two logon methods.
                if (result.Target.Count < 1)
                {
                    String msg = "連動製品に選択可能なデータ領域が存在しません。";
                    result.SetErrorInfo(String.Empty, msg);
                    return result;
                }

                this.CommonDataAreaList.AddRange(result.Target);
            }

            return result;
        }

        /// <summary>
        /// 人事との自動連動可否を判定します。
        /// </summary>
        /// <returns>自動連動可否を表すビジネスエンティティリザルト オブジェクトです。</returns>
        public BusinessResult ValidateStartAutoIntegration()
        {
            BusinessResult valildateResult = new BusinessResult();

            // Only the version check decides; its error code and message are copied, while the
            // error level is left at the new result's default.
            BusinessResult versionValidateResult = this.CheckVersion();
            if (versionValidateResult.Status == BusinessStatus.Error)
            {
                valildateResult.SetErrorInfo(versionValidateResult.ErrorCode, versionValidateResult.ErrorMessage);

                return valildateResult;
            }

            return valildateResult;
        }

        /// <summary>
        /// 給与の部門マスタから、人事の役員情報に紐づく部門（部門コードが9のみで構成される部門）を取得します。
        /// </summary>
        /// <param name="masterInfo">給与のマスタ情報です。</param>
        /// <returns>給与の部門マスタから、人事の役員情報に紐づく部門（部門コードが9のみで構成される部門）</returns>
        public BEBumon GetPayYakuinBumon(BEMasterInformation masterInfo)
        {
            // PadLeft on an empty string yields a run of nines as long as the company's department
            // code length, so a BumonCodeKeta of 4 gives 9999.
            String yakuinCode = String.Empty.PadLeft(masterInfo.Kaisha.BumonCodeKeta, '9');

            // Only a top-level department (Level 1) with that code qualifies; List.Find returns
            // null when there is none.
            return masterInfo.BumonList.Find(bumon => (bumon.Code == yakuinCode && bumon.Level == 1));
        }

        /// <summary>
        /// 人事の組織マスタから、人事の役員情報の組織（部門コードが9のみで構成される組織）を取得します。
        /// </summary>
        /// <returns>人事の組織マスタから、人事の役員情報の組織（部門コードが9のみで構成される組織）</returns>
        public BEJPOrg GetJkYakuinOrg()
        {
            // Built the same way from the HR company's organisation code length, so a length of 3
            // gives 999; DataCache.Comp must be loaded.
            String yakuinOrgCode = String.Empty.PadLeft(this.DataCache.Comp.Target.OrgCodeLength, '9');

            // Any organisation level matches here, unlike the payroll lookup; Find returns the
            // first match or null.
            return this.DataCache.Org.TargetList.Find(org => (org.Code == yakuinOrgCode));
        }

        /// <summary>
        /// 人事の給与体系情報リストから、引数で指定したベースIDと一致する給与体系情報を取得します。
        /// </summary>
        /// <param name="id">給与のベースID</param>
        /// <returns>人事の給与体系情報リストから、引数で指定したベースIDと一致する給与体系情報</returns>
        public BEPayItemName GetJkPayItemName(Int32 id)
        {
            return this.DataCache.PayItemName.FindEntity(id);
        }

        /// <summary>
        /// 人事の社員リストの中に介護保険料が手計算でない社員がいるか判定します。
        /// </summary>
        /// <returns>人事の社員リストの中に介護保険料が手計算でない社員がいない場合はtrue、いる場合はfalse</returns>
        public Boolean IsAllStaffKaigoHokenManual()
        {
            // An empty staff list contains no exception, so the answer is true; a single staff
            // member whose KaigoHokenSettei is anything other than 2 makes it false.
            return !(from staff in this.DataCache.Staff.TargetList
                     where staff.Shaho.KaigoHokenSettei != 2
                     select staff).Any();
        }

        /// <summary>
        /// 自動連動開始時の給与・人事の設定値例外メッセージを返します。
        /// </summary>
        /// <param name="beJinjiRendo">変更後の情報が格納された、本体との連動設定情報です。</param>
        /// <param name="shainInfoList">給与製品の社員情報一覧</param>
        /// <param name="masterInfo">給与のマスタ情報です。</param>        
        /// <returns>例外メッセージ</returns>
        public String CheckConstraintsStartAutoIntegrationMasters(BEJinjiRendo beJinjiRendo, List<BEShainInformation> shainInfoList, BEMasterInformation masterInfo)
        {
            // すべて手動の場合は例外なし
            if (beJinjiRendo.AutoFlag == AutoIntegrationFlag.CanNotDownload)
            {
                // None of the per-category checks below run in this case, even when some category
                // flags are Valid.
                return String.Empty;
            }

            // Every violation is appended to this one builder as a tab-indented bullet followed by
            // a blank line; the lambdas below capture it, so their lines land in the same message
            // in the order the checks run.
            StringBuilder messageBuilder = new StringBuilder();

            // 連動対象が会社基本情報の場合
            if (beJinjiRendo.AutoFlag_Comp == AutoIntegrationFlag.Valid)
            {
                // 会社基本情報の部門コード桁数
                if (masterInfo.Kaisha.BumonCodeKeta != this.DataCache.Comp.Target.OrgCodeLength)
                {
                    messageBuilder.AppendLine("\t・会社基本情報の部門コード桁数が一致していません。");
                    messageBuilder.AppendLine();
                }

                // 会社基本情報の社員コード桁数
                if (masterInfo.Kaisha.ShainCodeKeta != this.DataCache.Comp.Target.StaffCodeLength)
                {
                    messageBuilder.AppendLine("\t・会社基本情報の社員コード桁数が一致していません。");
                    messageBuilder.AppendLine();
                }
            }

            // 連動対象が部門の場合
            if (beJinjiRendo.AutoFlag_Org == AutoIntegrationFlag.Valid)
            {
                // 連動対象に会社基本情報が含まれていない場合
                if (beJinjiRendo.AutoFlag_Comp != AutoIntegrationFlag.Valid)
                {
                    // 会社基本情報の部門コード桁数
                    if (masterInfo.Kaisha.BumonCodeKeta != this.DataCache.Comp.Target.OrgCodeLength)
                    {
                        // The digit check is repeated here only when the company category is not
                        // Valid, because otherwise the company block above has already reported
                        // it, and this keeps the same bullet from appearing twice.
                        messageBuilder.AppendLine("\t・会社基本情報の部門コード桁数が一致していません。");
                        messageBuilder.AppendLine();
                    }
                }

                // 部門の役員に子部門が存在する
                BEBumon yakuinBumon = this.GetPayYakuinBumon(masterInfo);
                // GetPayYakuinBumon returns null when payroll has no top-level all-nines
                // department, and then no child check is made.
                if (yakuinBumon != null)
                {
                    // Children are looked for in two ways, the Children collection and any
                    // department whose ParentId equals this department's Id, so a child is found
                    // even if only one of the two links is filled.
                    if ((yakuinBumon.Children != null && yakuinBumon.Children.Any()) ||
                        masterInfo.BumonList.Any(bumon => bumon.ParentId == yakuinBumon.Id))
                    {
                        messageBuilder.AppendLine(String.Format("\t・{0}で部門「{1} {2}」に子部門が登録されています。",
                                                                JkAutoIntegrationDefine.PayAppName,
                                                                yakuinBumon.Code,
                                                                yakuinBumon.Name));
                        messageBuilder.AppendLine();
                    }
                }
            }

            // 連動対象に役職がある場合
            if (beJinjiRendo.AutoFlag_Post == AutoIntegrationFlag.Valid)
            {
                // 役職コード999が存在する
                if (this.DataCache.Post.MasterDataList.Any(masterData => masterData.Code == "999"))
                {
                    // Triggered when any HR post has exactly the code string 999; a code such as
                    // 0999 does not count.
                    messageBuilder.AppendLine(String.Format("\t・{0}にコード999の役職が存在します。",
                                                            JkAutoIntegrationDefine.JkAppName));
                    messageBuilder.AppendLine();
                }
            }

            // 人事社員リスト表示用メッセージ作成処理
            Action<String, IEnumerable<BEJPStaff>> jkErrorStaffListMessageBuild =
                (message, staffs) =>
                {
                    // Writes the caption, then one line per HR staff member with code, last name
                    // and first name, then a blank line; the staffs sequence is enumerated here,
                    // so a deferred query is evaluated again at this point.
                    messageBuilder.AppendLine(message);
                    foreach (BEJPStaff staff in staffs)
                    {
                        messageBuilder.AppendLine(String.Format("\t\t{0} {1} {2}", staff.Code, staff.Personal.LastName, staff.Personal.FirstName));
                    }
                    messageBuilder.AppendLine();
                };

            // 給与社員リスト表示用メッセージ作成処理
            Action<String, IEnumerable<BEShainInformation>> payErrorStaffListMessageBuild =
                (message, shains) =>
                {
                    // Payroll counterpart of the builder above, printing each employee's code and
                    // name from the payroll entities.
                    messageBuilder.AppendLine(message);
                    foreach (BEShainInformation shain in shains)
                    {
                        messageBuilder.AppendLine(String.Format("\t\t{0} {1}", shain.Shain.Code, shain.Shain.Name));
                    }
                    messageBuilder.AppendLine();
                };

            // 連動対象に給与体系がある場合
            if (beJinjiRendo.AutoFlag_PayItemName == AutoIntegrationFlag.Valid)
            {
                // 給与製品の給与体系
                var payCodes = from kyuyoTaikei in masterInfo.KyuyoTaikeiList
                               select kyuyoTaikei.TaikeiKihon.Code;

                // 人事のベースに存在しない給与体系のコード
                var notExistCodes = from payItemName in this.DataCache.PayItemName.TargetList
                                    select payItemName.Code;
                // Except yields the distinct HR codes that payroll lacks: HR codes 01, 02 and 05
                // against payroll codes 01 and 02 leave only 05, listed once even if HR holds it
                // twice; the query is deferred and evaluated again by Any and by the loop below.
                notExistCodes = notExistCodes.Except(payCodes);

                // 人事のベースに存在しない給与体系のコードが存在する
                if (notExistCodes.Any())
                {
                    messageBuilder.AppendLine(String.Format("\t・{0}に存在しない給与体系が、{1}に登録されています。", 
                                                            JkAutoIntegrationDefine.PayAppName,
                                                            JkAutoIntegrationDefine.JkAppName));

                    // Maps each HR code to its entry so the name can be printed; ToDictionary
                    // needs the HR codes to be unique, and every code in notExistCodes comes from
                    // this same list, so each lookup finds its key.
                    var codeTopays = this.DataCache.PayItemName.TargetList.ToDictionary(payItemName => payItemName.Code);
                    foreach (var notExistCode in notExistCodes)
                    {
                        messageBuilder.AppendLine(String.Format("\t\t{0} {1}", notExistCode, codeTopays[notExistCode].Name));
                    }
                    messageBuilder.AppendLine();
                }
            }

            // 連動対象に社員基本がある場合
            if (beJinjiRendo.AutoFlag_StaffBasic == AutoIntegrationFlag.Valid)
            {
                // 連動対象に会社基本情報が含まれていない場合
                if (beJinjiRendo.AutoFlag_Comp != AutoIntegrationFlag.Valid)
                {
                    // 会社基本情報の社員コード桁数
                    if (masterInfo.Kaisha.ShainCodeKeta != this.DataCache.Comp.Target.StaffCodeLength)
                    {
                        // Same de-duplication as in the department block: the staff code digit
                        // check runs here only when the company block did not run it.
                        messageBuilder.AppendLine("\t・会社基本情報の社員コード桁数が一致していません。");
                        messageBuilder.AppendLine();
                    }
                }

                // 人事の社員の中に全桁0の社員コードが存在する
                String allZeroCode = String.Empty.PadLeft(this.DataCache.Comp.Target.StaffCodeLength, '0');
                // The all-zero code is as long as the HR staff code length, so a length of 5 looks
                // for 00000.
                if (this.DataCache.Staff.TargetList.Any(staff => staff.Code == allZeroCode))
                {
                    messageBuilder.AppendLine(String.Format("\t・{0}にコード {1} の社員が存在します。",
                                                            JkAutoIntegrationDefine.JkAppName,
                                                            allZeroCode));
                    messageBuilder.AppendLine();
                }
            }

            // 連動対象に社員就労がある場合
            if (beJinjiRendo.AutoFlag_StaffWork == AutoIntegrationFlag.Valid)
            {
                // 人事の社員の中に休職復職で入力不備な社員が存在する
                var invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                    where staff.LayoffList.Any(staffLayoff => staffLayoff.StartDate == IntDate.Empty &&
                                                                     staffLayoff.ReturnDate != IntDate.Empty)
                                    select staff;
                // Flags staff with any layoff whose return date is filled while its start date is
                // IntDate.Empty.
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に休職データの復職日が入力されていて開始日が入力されていない社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        invalidStaffs);
                }

                // 人事の社員の中に休職復職で入力不備な社員が存在する
                invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                where staff.LayoffList.Any(staffLayoff => staffLayoff.StartDate != IntDate.Empty &&
                                                                          staffLayoff.ReturnDate != IntDate.Empty &&
                                                                          staffLayoff.ReturnDate <= staffLayoff.StartDate)
                                select staff;
                // A return date equal to the start date also counts because the test is <=;
                // entries missing either date are left to the other checks.
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に休職データの復職日が開始日以前になっている社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        invalidStaffs);
                }

                // 人事の社員の中に休職期間が重複する社員の存在
                invalidStaffs = this.DataCache.Staff.TargetList.Where(staff =>
                                {
                                    // Overlap is judged only between neighbours in the list's
                                    // stored order, with no sorting, after skipping entries whose
                                    // start and return dates are both empty; a layoff from 10 to
                                    // 20 followed by one starting at 15 overlaps since 15 < 20,
                                    // while one starting at 20 does not.
                                    BEStaffLayoff previousLayoff = null;
                                    foreach (BEStaffLayoff staffLayoff in from layoff in staff.LayoffList
                                                                          where !(layoff.StartDate == IntDate.Empty &&
                                                                                  layoff.ReturnDate == IntDate.Empty)
                                                                          select layoff)
                                    {
                                        // 前の休職が復職していない、または前の復職日より前に開始している場合は重複
                                        if (previousLayoff != null)
                                        {
                                            // A previous layoff without a return date is still
                                            // open, so any later entry overlaps it regardless of
                                            // its start date.
                                            if (previousLayoff.ReturnDate == IntDate.Empty || staffLayoff.StartDate < previousLayoff.ReturnDate)
                                            {
                                                return true;
                                            }
                                        }

                                        previousLayoff = staffLayoff;
                                    }

                                    return false;
                                });
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に休職データの休職期間が重複している社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        invalidStaffs);
                }
            }

            // 連動対象に社員所属がある場合
            if (beJinjiRendo.AutoFlag_StaffBelong == AutoIntegrationFlag.Valid)
            {
                // 人事の社員の中に変更データの発令日、所属部門で入力不備な社員が存在する
                var invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                    where staff.ChangeList.Any(staffChange => staffChange.AnnounceDate == IntDate.Empty ||
                                                                              staffChange.OrgOldId == -1)
                                    select staff;
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に異動・配属データの発令日、所属部門が入力されていない社員が存在します。"
                                        , JkAutoIntegrationDefine.JkAppName),
                        invalidStaffs);
                }

                // 人事の社員の中に発令日が重複する社員の存在
                invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                let changeList = from member in staff.ChangeList
                                                 where member.MainType == 1
                                                 select member
                                where changeList.Count() != changeList.Select(staffChange => staffChange.AnnounceDate).Distinct().Count()
                                select staff;
                // Only changes with MainType 1 take part; their count is compared with the count
                // of their distinct announce dates, so three entries dated A, B and B give 3
                // against 2 and the staff member is listed.
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に異動・配属データの発令日が重複している社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        invalidStaffs);
                }
            }

            // 連動対象に社員住所がある場合
            if (beJinjiRendo.AutoFlag_StaffAddress == AutoIntegrationFlag.Valid)
            {
                // 給与の社員の中にメールアドレスで半角カナが存在する
                var invalidStaffs = from shainInfo in shainInfoList
                                    where shainInfo.ShainName.Mail.ConstainsHarfKana()
                                    select shainInfo;
                // This check reads the payroll employees passed in as shainInfoList, not the HR
                // cache, and reports through the payroll list builder.
                if (invalidStaffs.Any())
                {
                    payErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}にメールアドレスで半角カナが使用されている社員が存在します。",
                                      JkAutoIntegrationDefine.PayAppName),
                        invalidStaffs);
                }
            }

            // 連動対象に社員給与がある場合
            if (beJinjiRendo.AutoFlag_StaffPay == AutoIntegrationFlag.Valid)
            {
                // 人事の社員の中に給与の開始日が重複する社員の存在
                var invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                    where staff.PayList.Count() != staff.PayList.Select(staffPay => staffPay.StartDate).Distinct().Count()
                                    select staff;
                // Compares the number of pay records with the number of distinct start dates, so
                // any two records with the same start date get the staff member listed.
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に給与データの開始日が重複している社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        invalidStaffs);
                }

                // 人事の社員の中に残業の割増単価が規定の範囲外である社員の存在
                invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                where staff.PayList.Any((staffPay) =>
                                    {
                                        // Every code in PayZangyoTankaCodeList is read from the
                                        // pay record, and the first value out of range ends the
                                        // scan for that record.
                                        foreach (String zangyoTankaCode in JkShikyuKojoDefine.PayZangyoTankaCodeList)
                                        {
                                            Decimal zangyoTanka = staffPay.GetZangyoTankaValue(zangyoTankaCode);
                                            // Int32.MinValue as a Decimal, -2147483648, is the
                                            // unentered marker, which is skipped rather than
                                            // counted as out of range.
                                            if (zangyoTanka == new Decimal(Int32.MinValue))
                                            {
                                                // 未入力の場合は範囲外に該当しないと判定
                                                continue;
                                            }

                                            // -999999.99～999999.99
                                            if (zangyoTanka < new Decimal(-999999.99) ||
                                                new Decimal(999999.99) < zangyoTanka)
                                            {
                                                // The bounds are inclusive: 999999.99 passes and
                                                // 1000000 fails.
                                                return true;
                                            }
                                        }

                                        return false;
                                    })
                                select staff;
                if (invalidStaffs.Any())
                {
                    // The bounds are rounded to two places and formatted with thousands
                    // separators, so the message shows -999,999.99 and 999,999.99.
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に給与データの残業単価が {1} ～ {2} の範囲外になっている社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName,
                                      Decimal.Round(new Decimal(-999999.99), 2).ToString("#,0.#0"),
                                      Decimal.Round(new Decimal(999999.99), 2).ToString("#,0.#0")),
                        invalidStaffs);
                }

                // 人事の社員の中に欠勤控除単価が規定の範囲外である社員の存在
                invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                let payResult = staff.PayList.Where((staffPay) =>
                                    {
                                        // 0～99999.99                                        
                                        Decimal jojiKesshinKojoTanka = staffPay.JikoByokiKekkin == new Decimal(Int32.MinValue) ? Decimal.Zero : staffPay.JikoByokiKekkin;
                                        // The unentered marker is mapped to zero first, so it
                                        // passes; any value below zero or above 99999.99 gets the
                                        // staff member listed.
                                        return jojiKesshinKojoTanka < Decimal.Zero || new Decimal(99999.99) < jojiKesshinKojoTanka; 
                                    })
                                where payResult.Any()
                                select staff;
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に給与データの欠勤控除単価が {1} ～ {2} の範囲外になっている社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName,
                                      Decimal.Round(Decimal.Zero, 2).ToString("#,0.#0"),
                                      Decimal.Round(new Decimal(99999.99), 2).ToString("#,0.#0")),
                        invalidStaffs);
                }

                // 人事の社員の中に遅刻早退控除単価が規定の範囲外である社員の存在
                invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                let payResult = staff.PayList.Where((staffPay) =>
                                    {
                                        // 0～99999.99                                        
                                        Decimal cyokuSotaiKojoTanka = staffPay.ChikokuSotai == new Decimal(Int32.MinValue) ? Decimal.Zero : staffPay.ChikokuSotai;
                                        // Same rule and bounds as the absence deduction, applied
                                        // to ChikokuSotai.
                                        return cyokuSotaiKojoTanka < Decimal.Zero || new Decimal(99999.99) < cyokuSotaiKojoTanka;
                                    })
                                where payResult.Any()
                                select staff;
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に給与データの遅早控除単価が {1} ～ {2} の範囲外になっている社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName,
                                      Decimal.Round(Decimal.Zero, 2).ToString("#,0.#0"),
                                      Decimal.Round(new Decimal(99999.99), 2).ToString("#,0.#0")),
                        invalidStaffs);
                }
            }

            // 連動対象に社員社保がある場合
            if (beJinjiRendo.AutoFlag_StaffShaho == AutoIntegrationFlag.Valid)
            {
                // 人事の社員の中に厚生年金の基礎年金番号に通常の形式と異なるコードが存在
                Regex r = new Regex(@"\d{4}-\d{6}$");
                // The pattern is anchored only at the end, so a number passes when it ends in four
                // digits, a hyphen and six digits, even with text in front; null or empty numbers
                // are not tested.
                var invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                    where !String.IsNullOrEmpty(staff.Shaho.KisoNenkinNo) && !r.IsMatch(staff.Shaho.KisoNenkinNo)
                                    select staff;
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に厚生年金の基礎年金番号が通常の形式（{1}）とは異なる社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName,
                                      "XXXX-XXXXXX"),
                        invalidStaffs);
                }
            }

            // 連動対象に社員家族がある場合
            if (beJinjiRendo.AutoFlag_StaffFamily == AutoIntegrationFlag.Valid)
            {
                // 人事の社員の中に氏名なしの家族が存在する
                var invalidStaffs = from staff in this.DataCache.Staff.TargetList
                                    where staff.FamilyList.Any(family => String.IsNullOrEmpty(family.NameLast) && String.IsNullOrEmpty(family.NameFirst))
                                    select staff;
                // Only family members with both last and first name empty are flagged; either name
                // alone is enough to pass.
                if (invalidStaffs.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に家族データの氏名が入力されていない社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        invalidStaffs);
                }

                // 給与の社員の中に扶養家族の氏名と生年月日が重複
                List<BEShainInformation> sameShainInfoList = new List<BEShainInformation>();
                // Payroll dependants are compared employee by employee; an employee whose
                // ShainFuyou is null is skipped.
                foreach (var payShainInfo in shainInfoList)
                {
                    if (payShainInfo.ShainFuyou != null)
                    {
                        // 氏名 + フリガナ + 生年月日
                        List<Tuple<String, String, IntDate>> dataList
                             = payShainInfo.ShainFuyou.ConvertAll(fuyou =>
                                                     new Tuple<String, String, IntDate>
                                                     (
                                                         // 扶養家族氏名、20文字以上は20文字まで、改行コードは末尾に存在しない
                                                         fuyou.Name.GetStartSubString(20).TrimEnd(),
                                                         // 扶養家族フリガナ、20文字以上は20文字まで、改行コードは末尾に存在しない
                                                         fuyou.Name.GetSubString(20, 20).TrimEnd(),
                                                         fuyou.Birthday
                                                     )
                                                 );


                        // Tuple equality compares all three parts by value, so Distinct shrinks
                        // the list only for dependants with the same trimmed name, trimmed reading
                        // and birthday; entries that differ only in trailing spaces count as the
                        // same.
                        if (dataList.Count() !=  dataList.Distinct().Count())
                        {
                            sameShainInfoList.Add(payShainInfo);
                        }
                    }
                }
                if (sameShainInfoList.Any())
                {
                    payErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に家族データの氏名と生年月日が重複している社員が存在します。",
                                      JkAutoIntegrationDefine.PayAppName),
                        sameShainInfoList);
                }

                // 人事の社員の中に家族の氏名と生年月日が重複する社員の存在
                List<BEJPStaff> jkSameStaffList = new List<BEJPStaff>();
                foreach (var staff in this.DataCache.Staff.TargetList)
                {
                    // HR family members are compared by last name, first name and birth date
                    // exactly as stored, without trimming, unlike the payroll comparison above.
                    if (staff.FamilyList != null)
                    {
                        // 姓 + 名 + 生年月日
                        List<Tuple<String, String, IntDate>> dataList
                            = staff.FamilyList.ConvertAll(family =>
                                                    new Tuple<String, String, IntDate>
                                                    (
                                                        family.NameLast,
                                                        family.NameFirst,
                                                        family.BirthDate
                                                    )
                                                );

                        if (dataList.Count() != dataList.Distinct().Count())
                        {
                            jkSameStaffList.Add(staff);
                        }
                    }
                }

                if (jkSameStaffList.Any())
                {
                    jkErrorStaffListMessageBuild.Invoke(
                        String.Format("\t・{0}に家族データの氏名と生年月日が重複している社員が存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        jkSameStaffList);
                }

                // 人事用エラー続柄リスト表示用メッセージ作成処理
                Action<String, IEnumerable<BEMasterData>> jkErrorRelationListMessageBuild =
                    (message, ErrorRelationList) =>
                    {
                        // Lists each relation with code, Name1 and ShortName; used by both the
                        // missing and the duplicate short name checks.
                        messageBuilder.AppendLine(message);
                        foreach (BEMasterData manMasterData in ErrorRelationList)
                        {
                            messageBuilder.AppendLine(String.Format("\t\t{0} {1} {2}", manMasterData.Code, manMasterData.Name1, manMasterData.ShortName));
                        }
                        messageBuilder.AppendLine();
                    };

                // 人事の続柄の中に略称なしの続柄が存在する
                var errorRelationList = from masterData in this.DataCache.Relation.MasterDataList
                                        where String.IsNullOrEmpty(masterData.ShortName)
                                        select masterData;
                if (errorRelationList.Any())
                {
                    jkErrorRelationListMessageBuild.Invoke(
                        String.Format("\t・{0}に略称が入力されていない続柄が存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        errorRelationList);
                }

                // 人事の続柄の中に略称が重複する続柄が存在する
                List<BEMasterData> jkDuplicateRelationDataList
                     = new List<BEMasterData>();
                // HashSet.Add returns false for a value already seen, so the first relation with a
                // given short name is not listed and only later ones are: three relations sharing
                // a short name add two entries. Several relations with the same empty value are
                // grouped the same way and also show up here.
                HashSet<String> relationHash = new HashSet<String>();
                this.DataCache.Relation.MasterDataList.ForEach(
                    masterData =>
                    {
                        if (!relationHash.Add(masterData.ShortName))
                        {
                            jkDuplicateRelationDataList.Add(masterData);
                        }
                    });
                if (jkDuplicateRelationDataList.Any())
                {
                    jkErrorRelationListMessageBuild.Invoke(
                        String.Format("\t・{0}に略称が同一の続柄が複数存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        jkDuplicateRelationDataList);
                }

                // 人事用エラー職業リスト表示用メッセージ作成処理
                Action<String, IEnumerable<BEMasterData>> jkErrorJobListMessageBuild =
                    (message, ErrorJobList) =>
                    {
                        // Same layout for jobs, without a short name column.
                        messageBuilder.AppendLine(message);
                        foreach (BEMasterData manMasterData in ErrorJobList)
                        {
                            messageBuilder.AppendLine(String.Format("\t\t{0} {1}", manMasterData.Code, manMasterData.Name1));
                        }
                        messageBuilder.AppendLine();
                    };

                // 人事の職業の中に名称なしの職業が存在する
                var errorJobList = from masterData in this.DataCache.Job.MasterDataList
                                   where String.IsNullOrEmpty(masterData.Name1)
                                   select masterData;
                if (errorJobList.Any())
                {
                    jkErrorJobListMessageBuild.Invoke(
                        String.Format("\t・{0}に名称が入力されていない職業が存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        errorJobList);
                }

                // 人事の職業の中に名称が重複する職業が存在する
                List<BEMasterData> jkDuplicateJobDataList
                     = new List<BEMasterData>();
                // Same first-seen rule as for relations, keyed on Name1, so jobs with the same
                // empty name are also reported here besides the missing-name check.
                HashSet<String> jobHash = new HashSet<String>();
                this.DataCache.Job.MasterDataList.ForEach(
                    masterData =>
                    {
                        if (!jobHash.Add(masterData.Name1))
                        {
                            jkDuplicateJobDataList.Add(masterData);
                        }
                    });
                if (jkDuplicateJobDataList.Any())
                {
                    jkErrorJobListMessageBuild.Invoke(
                        String.Format("\t・{0}に名称が同一の職業が複数存在します。",
                                      JkAutoIntegrationDefine.JkAppName),
                        jkDuplicateJobDataList);
                }
            }

            // With no violation the builder stays empty, and the empty string tells the caller
            // nothing blocks automatic integration.
            if (messageBuilder.Length == 0)
            {
                return String.Empty;
            }

            // The header and a blank line come before the collected bullets, and each bullet
            // already ends with its own blank line.
            return "以下の条件に該当するため、自動連動を有効にできません。" + Environment.NewLine + Environment.NewLine + messageBuilder.ToString();
        }

        /// <summary>
        /// 人事連動設定エンティティのコピーを作成します
        /// </summary>
        /// <param name="beJinjiRendo">本体との連動設定情報</param>
        /// <returns>コピーした人事連動設定エンティティ</returns>
        public BEPayIntegrationSetting CopyToPayIntegrationSetting(BEJinjiRendo beJinjiRendo)
        {
            // The cached setting is cloned so the copy can be filled without changing DataCache;
            // Target is dereferenced, so a setting must be cached.
            BEPayIntegrationSetting payIntegrationSetting = (BEPayIntegrationSetting) this.DataCache.PayIntegrationSetting.Target.Clone();

            // JkIntegrationValueCopier_ToJk writes the values of beJinjiRendo onto the clone,
            // which is then returned.
            JkIntegrationValueCopier_ToJk.CopyToPayIntegrationSetting(beJinjiRendo, payIntegrationSetting);

            return payIntegrationSetting;
        }

        /// <summary>
        /// 連動対象のソフトのバージョンをチェックします。
        /// </summary>
        /// <returns>チェック結果</returns>
        private BusinessResult CheckVersion()
        {
            BusinessResult validateResult = new BusinessResult();            

            // The HR version is checked first and needs no cached data; a failure is a warning
            // whose message carries the minimum version and revision from BEJinjiRendo.
            if (!this.IntegrationHost.ValidateJkVersion())
            {
                // 対象製品のバージョンが対応外のため、自動連動不可
                validateResult.SetErrorInfo(
                    String.Empty,
                    string.Format(PayExclamationMessage.AutoIntegrationAppUnderVersionOnSetting
                                    , JkAutoIntegrationDefine.JkAppName
                                    , "人事"
                                    , BEJinjiRendo.AutoTargetMinVersion
                                    , BEJinjiRendo.AutoTargetMinRevision));
                validateResult.ErrorLevel = BusinessErrorLevel.Warning;

                return validateResult;
            }

            // 相手方から情報がまだ取っていない場合はチェック終了
            if (this.DataCache.PayIntegrationSetting.Target == null)
            {
                // Before the HR-side setting has been read, the payroll minimum it carries is
                // unknown, so only the HR version has been checked and the result stays without
                // error.
                return validateResult;
            }

            BEPayIntegrationSetting payIntegration = this.DataCache.PayIntegrationSetting.Target;

            // The payroll version is judged against the minimum stated in the cached HR-side
            // setting, and the warning cites that setting's version and revision.
            if (!this.IntegrationHost.ValidatePayVersion(payIntegration))
            {
                // 対象製品のバージョンが対応外のため、自動連動不可
                validateResult.SetErrorInfo(
                    String.Empty,
                    string.Format(PayExclamationMessage.AutoIntegrationAppUnderVersionOnSetting
                                    , JkAutoIntegrationDefine.PayAppName
                                    , "人事"
                                    , payIntegration.AutoTargetMinVersion
                                    , payIntegration.AutoTargetMinRevision));
                validateResult.ErrorLevel = BusinessErrorLevel.Warning;

                return validateResult;
            }

            return validateResult;
        }

        /// <summary>
        /// 人事連動での各区分の連動方向のタイプを返します。
        /// </summary>
        /// <param name="masterType">連動の区分と情報</param>
        /// <returns>連動の各区分の連動方向のタイプ</returns>
        public override AutoIntegrationDirectionType GetDirectionType(JPIntegrationMasterType masterType)
        {
            // Every category other than Staff always goes toward payroll, as does Staff while no
            // setting is cached; only Staff with a cached setting asks the base class overload.
            if (this.DataCache.PayIntegrationSetting.Target == null || masterType != JPIntegrationMasterType.Staff)
            {
                return AutoIntegrationDirectionType.ToPay;
            }

            return this.GetDirectionType(this.DataCache.PayIntegrationSetting.Target, JPIntegrationMasterType.Staff);
        }
    }
}
