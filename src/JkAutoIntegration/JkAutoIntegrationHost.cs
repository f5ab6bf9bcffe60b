/*
 * Connects the Pay client to the integrated application through an IntegrationFactory. The flow is
 * an install check, then an optional validation that creates a diagnostic instance, then a logon
 * with either the built-in integration account or the current user, then data-area work and logoff
 * on the logged-on instance. Two fields hold the state: m_ValidatedApplication after validation
 * and m_Application after logon, and the inherited JkAutoApplication wraps whichever one is
 * current. Logon uses up the diagnostic instance, so validation may come first or be skipped.
 * GetSystemAreaIdentity needs one of the two instances, and SelectDataArea and FindDataAreaList
 * need a successful logon.
 */
using System;
using System.Collections.Generic;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Tool;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 自動連携ツール（任意バージョンのPayに対応）
    /// 人給ホストクラス
    /// </summary>
    public sealed class JkAutoIntegrationHost : JkAutoIntegrationHostBase
    {
        /// <summary>
        /// 連携の開始、および終了の処理を行うファクトリ
        /// </summary>
        private IntegrationFactory m_IntegrationFactory;

        /// <summary>
        /// 連携を開始する際の事前診断で使用するインスタンス
        /// </summary>
        private IIntegratedApplication m_ValidatedApplication;

        /// <summary>
        /// 連携を開始、および終了する際に使用するインスタンス
        /// </summary>
        private IIntegratedApplication m_Application;
        /// <summary>
        /// Client environment given to the constructor. It supplies the host process id for the
        /// factory, the account and menu lookup used at logon, and the program id and caption put
        /// into the logged-on program name.
        /// </summary>
        private ClientProcessInfo m_ClientInfo;

        /// <summary>
        /// JkAutoApplicationが事前診断時に作成されたものか否か
        /// </summary>
        private bool IsApplicationCreatedByValidated
        {
            // This is a hard cast, so JkAutoApplication must be a JkAutoIntegratedApplication or
            // null here, and null yields false. It is true only for wrappers built during
            // validation, which validation and logon throw away so they are not reused.
            get { return ((JkAutoIntegratedApplication)JkAutoApplication)?.CreatedByValidatedApplication ?? false; }
        }

        /// <summary>
        /// 組み込みユーザーが入力された際のロックオブジェクト
        /// </summary>
        private static readonly object BuiltinUserLock = new object();

        /// <summary>
        /// クライアント環境情報を引数にコンストラクタ
        /// 給与側で使用される際のコンストラクタ
        /// </summary>
        /// <param name="clientInfo">クライアント環境情報</param>
        public JkAutoIntegrationHost(ClientProcessInfo clientInfo)
        {
            if (clientInfo == null)
            {
                throw new TormetoArgumentException("クライアント環境情報をnullにすることはできません。");
            }

            m_ClientInfo = clientInfo;
            // PayProcessInfo is the base-class property that every proxy factory and lock name
            // reads, so it is set before any other call can happen.
            PayProcessInfo = new JkAutoIntegrationPayClientProcessInfo(clientInfo);
            // The factory starts without an AppId. ValidateIntegratedApplicationCore fills in
            // AppId and the process id on first use.
            m_IntegrationFactory = new IntegrationFactory();
        }

        /// <summary>
        /// 連携対象インスタンスの有効性をチェックする。
        /// </summary>
        /// <returns>連携対象インスタンスの有効性結果</returns>
        public IntegratedApplicationValidateResult ValidateIntegratedApplication()
        {
            // Public validation always checks the version. Only LogOnSystemCore can pass false,
            // which it does for current-user logon.
            return ValidateIntegratedApplicationCore(checkVersion: true);
        }

        /// <summary>
        /// 人事給与がインストールされているか確認する。
        /// </summary>
        /// <returns>人事給与のインストール状態</returns>
        public static BusinessBoolResult ValidateJkInstalled()
        {
            // A short-lived factory lets this static check run without a host instance, and the
            // factory is released when the check returns.
            using (var integrationFactory = new IntegrationFactory())
            {
                return ValidateJkInstalledCore(integrationFactory);
            }
        }

        /// <summary>
        /// 人事給与がインストールされているか確認する。
        /// </summary>
        /// <param name="factory">疎通用対象の人事給与API</param>
        /// <returns>人事給与のインストール状態</returns>
        private static BusinessBoolResult ValidateJkInstalledCore(IntegrationFactory factory)
        {
            var result = new BusinessBoolResult();

            const string IdentifierTag = "<XARC>";
            // The query id is the tag put in front of the app id, while the match below compares
            // against the bare app id.
            var appId = IdentifierTag + ApplicationInfo.GetIntegrationAppId();

            var ret = factory.FindIntegratedApplications(appId);
            if (ret.Status == IntegratedStatus.Error)
            {
                // A failed query is returned as an error with BusinessValue false, so callers look
                // at Status before BusinessValue.
                result.SetErrorInfo(ret.ErrorCode, ret.ErrorMessage);
                result.BusinessValue = false;

                return result;
            }

            var regApps = IntegrationHelper.DeserializeFromXml<List<IntegrationFactory.RegApp>>(ret.BusinessValue);

            // True only when the XML deserializes to a non-empty list that holds an entry whose
            // AppId equals the bare app id. A null list gives false.
            result.BusinessValue = regApps != null &&
                              regApps.Count > 0 &&
                              regApps.Exists(regApp => regApp.AppId == ApplicationInfo.GetIntegrationAppId());

            return result;
        }

        /// <summary>
        /// 連携対象インスタンスの有効性をチェックする。
        /// </summary>
        /// <param name="checkVersion">バージョンのチェックを行うか否か</param>
        /// <returns>連携対象インスタンスの有効性結果</returns>
        private IntegratedApplicationValidateResult ValidateIntegratedApplicationCore(bool checkVersion)
        {
            var result = new IntegratedApplicationValidateResult();

            // 連携診断用インスタンスのクリア
            m_ValidatedApplication = null;
            // A wrapper made by an earlier validation is dropped so it cannot outlive this run. A
            // wrapper made by logon (flag false) is kept.
            if (IsApplicationCreatedByValidated)
            {
                JkAutoApplication = null;
            }

            // 連携対象がインストールされているか確認する。
            var ret = ValidateJkInstalledCore(m_IntegrationFactory);
            // A query error and a missing registration both end with JkInstalled false, and only
            // the first also carries error info.
            if (ret.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(ret.ErrorCode, ret.ErrorMessage);
                result.JkInstalled = false;
                return result;
            }

            if (ret.BusinessValue == false)
            {
                result.JkInstalled = false;
                return result;
            }

            // 初期化が行われてない場合は初期化を行う。
            if (string.IsNullOrEmpty(m_IntegrationFactory.AppId))
            {
                // This runs once per factory, because later calls see a non-empty AppId and skip
                // it.
                m_IntegrationFactory.AppId = ApplicationInfo.GetIntegrationAppId();
                m_IntegrationFactory.IntegratedProcessId = m_ClientInfo.CallReceiver.HostProcessId;
            }

            // 連携対象インスタンスの生成を試みる。
            IIntegratedApplication validatedApplication;
            try
            {
                // Only TormetoException is turned into "not installed". Any other exception from
                // CreateApplication reaches the caller.
                validatedApplication = m_IntegrationFactory.CreateApplication();
            }
            catch (TormetoException)
            {
                result.JkInstalled = false;
                return result;
            }

            result.JkInstalled = true;

            // バージョンチェックを行う場合
            var jkApplication = new JkAutoIntegratedApplication(validatedApplication, true);
            // When the version is too old, the new instance is neither stored nor wrapped.
            // m_ValidatedApplication then stays null, so a later logon runs validation again.
            if (checkVersion && !ValidateRequiredVersionLater(jkApplication))
            {
                result.IsRequiredVersionLater = false;
                return result;
            }

            // 事前診断で作成したインスタンスを保持する
            m_ValidatedApplication = validatedApplication;
            // An existing wrapper, such as the one made by logon, is left in place. Only an empty
            // slot takes the diagnostic wrapper.
            if (JkAutoApplication == null)
            {
                JkAutoApplication = jkApplication;
            }

            return result;
        }

        /// <summary>
        /// 連携対象インスタンスを、ログオンする（組み込みユーザー指定）
        /// </summary>
        /// <returns>ログオンを行った後のインスタンスで使用可能なデータ保存領域一覧</returns>
        public override BusinessEntityResult<List<BECommonDataArea>> LogOnSystemBuiltinUser()
        {
            return LogOnSystemCore(isBuiltinUser: true);
        }

        /// <summary>
        /// 連携対象インスタンスを、ログオンする（ログオン中の人事側ユーザー指定）
        /// </summary>
        /// <returns>ログオンを行った後のインスタンスで使用可能なデータ保存領域一覧</returns>
        public BusinessEntityResult<List<BECommonDataArea>> LogOnSystemCurrentUser()
        {
            return LogOnSystemCore(isBuiltinUser: false);
        }

        /// <summary>
        /// 連携対象インスタンスを、ログオンする(共通処理)
        /// </summary>
        /// <param name="isBuiltinUser">組み込みユーザで起動か否か</param>
        /// <returns>ログオンを行った後のインスタンスで使用可能なデータ保存領域一覧</returns>
        private BusinessEntityResult<List<BECommonDataArea>> LogOnSystemCore(bool isBuiltinUser)
        {
            var result = new BusinessEntityResult<List<BECommonDataArea>>();
            
            // ValidateIntegratedApplication / LogOnSystem / LogOnSystemCurrentUserが未実行の場合は実行する
            if (m_ValidatedApplication == null && m_Application == null)
            {
                // Current-user logon passes checkVersion false and so skips the version check,
                // while built-in logon checks it.
                var ret = ValidateIntegratedApplicationCore(checkVersion: isBuiltinUser);
                if (ret.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(ret.ErrorCode, ret.ErrorMessage);
                    return result;
                }

                if (ret.JkInstalled == false)
                {
                    result.SetErrorInfo(string.Empty, $"{JkAutoIntegrationDefine.JkAppName}がインストールされていません。");
                    result.ErrorLevel = BusinessErrorLevel.Information;
                    return result;
                }

                if (ret.IsRequiredVersionLater == false)
                {
                    result.SetErrorInfo(string.Empty, $"{JkAutoIntegrationDefine.JkAppName}のバージョンが連携に必要なバージョンより古いため、連携できません。");
                    result.ErrorLevel = BusinessErrorLevel.Information;
                    return result;
                }
            }

            // ログオン処理で実行中のアプリケーション存在判定用変数
            var app = m_Application ?? m_ValidatedApplication;

            // 事前診断用のインスタンスはクリアする
            m_ValidatedApplication = null;

            // 事前診断時に作成した連携インスタンスはクリアする
            if (IsApplicationCreatedByValidated)
            {
                JkAutoApplication = null;
            }

            // IntegratedApplicationにキャストしてアカウント情報を設定する。
            var integratedApp = app as IntegratedApplication;
            // The logged-on instance is preferred over the diagnostic one. In both cases the
            // diagnostic field and any validation-made wrapper have just been cleared, so the next
            // diagnostic use needs a new validation. A null instance, or one that is not an
            // IntegratedApplication, is reported as not installed.
            if (integratedApp == null)
            {
                result.SetErrorInfo(string.Empty, $"{JkAutoIntegrationDefine.JkAppName}がインストールされていません。");
                result.ErrorLevel = BusinessErrorLevel.Information;
                return result;
            }

            // ログオン情報の更新
            if (isBuiltinUser)
            {
                // 組み込みユーザー
                SetBuiltinAccount(integratedApp);
            }
            else
            {
                // ログオン中のユーザー
                var account = m_ClientInfo.CallReceiver.GetIntegrationAccount();
                // Current-user logon takes its account from the call receiver. On the built-in
                // path, SetBuiltinAccount can throw TormetoException, and nothing here catches it.
                integratedApp.SetIntegratedAccount(account);
            }

            app.ProgramId = m_ClientInfo.ProgramId;
            // Example: Caption "Import" gives "Import（" + PayAppName + "）". With an empty caption,
            // the name is rebuilt from the menu node whose ProgramId matches, and if no node
            // matches, the name keeps the empty caption.
            app.ProgramName = m_ClientInfo.Caption + "（" + JkAutoIntegrationDefine.PayAppName + "）";
            if (string.IsNullOrEmpty(m_ClientInfo.Caption))
            {
                var menuNode = m_ClientInfo.CallReceiver.MenuConfig.FindMenuNode(node => node.ProgramId == m_ClientInfo.ProgramId);
                if (menuNode != null)
                {
                    app.ProgramName = menuNode.Caption + "（" + JkAutoIntegrationDefine.PayAppName + "）";
                }
            }

            IIntegratedResult integratedResult;
            // Any exception from LogOnSystem becomes a generic failure result, and m_Application
            // is left as it was.
            try
            {
                // 人事側のログオン
                integratedResult = app.LogOnSystem();
            }
            catch
            {
                result.SetErrorInfo(string.Empty, "ログオンに失敗しました。");
                return result;
            }

            // ログオン処理失敗時
            if (integratedResult.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(integratedResult.ErrorCode, integratedResult.ErrorMessage);
                return result;
            }

            // On success the data areas come back as XML in BusinessValue and are deserialized
            // into the returned list.
            result.Target = IntegrationHelper.DeserializeFromXml<List<BECommonDataArea>>(integratedResult.BusinessValue);
            // From here on this instance serves logoff, the data-area calls and
            // GetSystemAreaIdentity, and later logons skip validation because m_Application is
            // set.
            m_Application = app;

            // The wrapper is built with flag false, so IsApplicationCreatedByValidated reads false
            // and later validations keep this wrapper.
            JkAutoApplication = new JkAutoIntegratedApplication(app, false);

            return result;
        }

        /// <summary>
        /// 組み込みユーザーの情報をインスタンスに入力する。
        /// </summary>
        /// <param name="integratedApp">情報入力対象</param>
        private void SetBuiltinAccount(IntegratedApplication integratedApp)
        {
            BECommonSystemUser builtinUser;
            // The lock object is static, so lookups of the built-in user are serialized across all
            // host instances in the process.
            lock (BuiltinUserLock)
            {
                // 組み込みユーザー作成済みかを確認
                if (!BECommonSystemUser.FindBuiltinUserIds().Contains(BuiltinUserId))
                {
                    // The built-in id must appear among the built-in user ids before it is loaded.
                    // Otherwise logon fails with this exception.
                    throw new TormetoException("人事・給与連携用の組み込みユーザーが存在しません。");
                }

                // 組み込みユーザー情報の取得
                builtinUser = BECommonSystemUser.LoadBuiltin(ApplicationInfo.GetIntegrationAppId(), BuiltinUserId);
                if (builtinUser == null)
                {
                    throw new TormetoException("人事・給与連携用の組み込みユーザーの取得に失敗しました。");
                }
            }

            // Credentials are copied onto the instance before ClearPassword below wipes the
            // password from the loaded user.
            integratedApp.UserId = builtinUser.UserId;
            integratedApp.Password = builtinUser.Password;
            // Built-in logon uses these explicit credentials instead of integrated security.
            integratedApp.IntegratedSecurity = false;

            // 取得したパスワードを切り捨て
            builtinUser.ClearPassword();
            builtinUser = null;
        }

        /// <summary>
        /// 連携対象インスタンスを、ログオフする
        /// </summary>
        /// <returns>ログオフ処理の結果</returns>
        public override BusinessResult LogOffSystem()
        {
            var result = new BusinessResult();

            // With no logged-on instance there is nothing to log off, and an empty success result
            // is returned.
            if (m_Application == null)
            {
                return result;
            }

            IIntegratedResult integratedResult;
            try
            {
                // m_Application is not cleared after logoff. It stays set until Dispose.
                integratedResult = m_Application.LogOffSystem();
            }
            catch
            {
                result.SetErrorInfo(string.Empty, "ログオフに失敗しました。");
                return result;
            }

            if (integratedResult.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(integratedResult.ErrorCode, integratedResult.ErrorMessage);
                return result;
            }

            return result;
        }

        /// <summary>
        /// 人事側データ保存領域(データベース)に人給設定へ書き込みを行ったユーザーの内部ID取得
        /// </summary>
        /// <returns>システム連携データ保存領域（人事側データエリア内）の作成者ID</returns>
        public override BusinessStringResult GetSystemAreaIdentity()
        {
            // A call before validation or logon is a call-order error, so this throws instead of
            // returning an error result.
            if (m_ValidatedApplication == null && m_Application == null)
            {
                // 呼び出し順序誤りの為、システムエラー扱い
                throw new TormetoException("ValidateIntegratedApplicationまたはLogOnSystemを実行してから呼んでください。");
            }

            var result = new BusinessStringResult();
            try
            {
                if (m_Application != null)
                {
                    // ログオン済の場合は、ログオン後のインスタンスから取得
                    result.BusinessValue = m_Application.GetSystemValue(SystemAreaIdentityKey);
                }
                else  if (m_ValidatedApplication != null)
                {
                    // 人事側からの連携制御を行う場合にValidateIntegratedApplication → GetSystemValue したらこっち
                    result.BusinessValue = m_ValidatedApplication.GetSystemValue(SystemAreaIdentityKey);
                }
            }
            catch (TormetoIntegratedException ex)
            {
                // Only TormetoIntegratedException becomes an error result. Other exceptions go to
                // the caller.
                result.SetErrorInfo(string.Empty, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// 人事側のデータ保存領域を選択する。
        /// </summary>
        /// <param name="dataAreaName">人事側のデータ保存領域名</param>
        /// <returns>指定したデータエリアの選択結果</returns>
        public override BusinessResult SelectDataArea(string dataAreaName)
        {
            var result = new BusinessResult();

            // Requires a successful logon, because m_Application is used without a null check.
            var ret = m_Application.SelectDataArea(dataAreaName);
            if (ret.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(ret.ErrorCode, ret.ErrorMessage);
                return result;
            }

            return result;
        }

        /// <summary>
        /// 人給の使用可能なデータ保存領域一覧を取得する。
        /// </summary>
        /// <returns>人給の使用可能なデータ保存領域一覧を取得する</returns>
        public BusinessEntityResult<List<BECommonDataArea>> FindDataAreaList()
        {
            var result = new BusinessEntityResult<List<BECommonDataArea>>();

            // Like SelectDataArea, this needs a prior logon. The list arrives as XML and is
            // deserialized only on success.
            var ret = m_Application.FindDataArea();
            if (ret.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(ret.ErrorCode, ret.ErrorMessage);
                return result;
            }

            result.Target = IntegrationHelper.DeserializeFromXml<List<BECommonDataArea>>(ret.BusinessValue);

            return result;
        }

        /// <summary>
        /// インスタンスを破棄する。
        /// </summary>
        public override void Dispose()
        {
            // The instances are released before the factory that created them, and then the base
            // class disposes the JkAutoApplication wrapper. Both instances are cast to
            // IDisposable, so they must implement it.
            if (m_Application != null)
            {
                ((IDisposable)m_Application).Dispose();
                m_Application = null;
            }

            if (m_ValidatedApplication != null)
            {
                ((IDisposable)m_ValidatedApplication).Dispose();
                m_ValidatedApplication = null;
            }

            if (m_IntegrationFactory != null)
            {
                m_IntegrationFactory.Dispose();
                m_IntegrationFactory = null;
            }

            base.Dispose();

            GC.SuppressFinalize(this);
        }
    }
}
