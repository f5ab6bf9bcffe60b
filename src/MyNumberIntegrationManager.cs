/*
 * Wraps a linked My Number management application behind calls that mostly report integration
 * errors in a business result object rather than throwing. LogOnSystem finds the linked product
 * through IntegrationFactory, checks its certification type against the caller's, sets the
 * caller's account and program info, logs on, and only then stores the application in
 * m_Application. Most other calls use that stored instance directly, so LogOnSystem must succeed
 * first. A typical call serializes a condition to XML and invokes a named verb with a resource URI
 * such as StaffMyNumber plus query parameters. On failure it copies the error code and message
 * into the result; otherwise it deserializes the XML business value into Target or BusinessValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.ClientTemplates.MyNumberLinkage;

namespace TORMETO.Pay.ClTools
{
    /// <summary>
    /// State is per instance: m_Application and m_AppName are filled by LogOnSystem and read by the
    /// other members, while m_ClientInfo is fixed at construction.
    /// </summary>
    public class MyNumberIntegrationManager
    {
        #region private member
        /// <summary>
        /// Caller's context. It supplies AppAlias, AppId, ProgramId, Caption and EmergencySetup,
        /// plus the CallReceiver whose host process id, certify type and integration account
        /// LogOnSystem uses.
        /// </summary>
        private readonly ClientProcessInfo m_ClientInfo;		// クライアント情報
        /// <summary>
        /// Null until LogOnSystem passes every check. Most public methods dereference it without a
        /// null test, so calling them before a successful logon raises NullReferenceException.
        /// </summary>
        private IIntegratedApplication m_Application;		// アプリケーションインスタンス

        #region 定数
        /// <summary>
        /// エラーコードからステップを取り除いた後のビジネスロジック種別を表す文字数
        /// </summary>
        private const int ExpErrCodeLength = 3;
        /// <summary>
        /// ビジネスロジック種別(同期詳細)
        /// </summary>
        private const string SyncDetailErrorCode = "800";
        #endregion

        #region 連動APIアプリ情報
        /// <summary>
        /// Builds the identity query parameter as key and value joined by "=". It is sent by
        /// AuthenticateMyNumber, GetMyNumber, ModifyMyNumber and EntryMyNumberOpLog, and is
        /// recomputed on each read, so the decode runs on every call.
        /// </summary>
        private string AppIdentity
        {
            get
            {
                // The payroll alias agcls.AGPAYALIAS_KYUYO selects its own module value; any other
                // alias falls back to the general one.
                string moduleDiv = m_ClientInfo.AppAlias == agcls.AGPAYALIAS_KYUYO ? agcls.AGPAYALIAS_MYNBRKYU : agcls.AGPAYALIAS_MYNBR;

                const string p = "{0}={1}";
                // The module value is decoded with Tool.DecodeByTripleDES before it is placed in
                // the parameter.
                string decoded = Tool.DecodeByTripleDES(moduleDiv);

                return String.Format(p, agclsMynbr.AGLACOOPPARAM_APPIDENTITY, decoded);
            }
        }
        #endregion

        #region 連動APIリクエストURI取得
        /// <summary>
        /// Appends query parameters to the StaffMyNumber resource. For example, ("A=1", "B=2")
        /// gives "StaffMyNumber?A=1&amp;B=2", while null or no arguments give plain
        /// "StaffMyNumber".
        /// </summary>
        private string GetStaffMyNumberUri(params string[] parameters)
        {
            const string ramCate = "StaffMyNumber";

            string ret = ramCate;
            if (parameters != null && parameters.Length > 0)
            {
                ret = ret + "?" + String.Join("&", parameters);
            }

            return ret;
        }

        /// <summary>
        /// Static, so it needs no logon. bool.ToString yields "True" or "False", so Lock's call
        /// with (true, false) produces "StaffMyNumber?CheckExist=True&amp;LatestOnly=False".
        /// </summary>
        public static string GetLockStaffMyNumberUri(bool checkExists, bool latestOnly)
        {
            string formatUri = "StaffMyNumber?CheckExist={0}&LatestOnly={1}";

            string uri = string.Format(formatUri, checkExists.ToString(), latestOnly.ToString());
            return uri;
        }
        #endregion
        #endregion
        #region public property
        /// <summary>
        /// マイナンバー管理ツール名
        /// </summary>
        public string AppName
        {
            get
            {
                // Returns the fixed tool name when there has been no logon, or when LogOnSystem
                // found no registration whose Edition matched the created application. The object
                // cast makes the null test a plain reference comparison.
                if ((object)m_Application == null || string.IsNullOrEmpty(m_AppName))
                {
                    return "マイナンバー管理ツール";
                }
                return m_AppName;
            }
        }
        /// <summary>
        /// Set only in LogOnSystem, from the registration entry matching the application's edition.
        /// </summary>
        private string m_AppName;
        /// <summary>
        /// エディション
        /// </summary>
        public string Edition
        {
            get
            {
                // Unlike most members, Edition checks for a missing logon itself and throws
                // TormetoArgumentException instead of returning an error result.
                if ((object)m_Application == null)
                {
                    throw new TormetoArgumentException("システム領域へのログオンが行われていません。");
                }

                return m_Application.Edition;
            }
        }

        #endregion
        #region public method
        /// <summary>
        /// インスタンスの生成
        /// </summary>
        /// <param name="clientInfo">クライアント情報</param>
        public MyNumberIntegrationManager(ClientProcessInfo clientInfo)
        {
            // Only stores the client info; nothing is contacted until LogOnSystem.
            m_ClientInfo = clientInfo;
        }

        /// <summary>
        /// システム領域をログオンする
        /// </summary>
        /// <returns>業務処理結果実績</returns>
        public BusinessEntityResult<List<BECommonDataArea>> LogOnSystem()
        {
            // Every failure path below fills ErrorMessage or the error info and returns early,
            // leaving Target unset and m_Application as it was.
            var result = new BusinessEntityResult<List<BECommonDataArea>>();
            IIntegratedApplication application;

            //連動製品の列挙
            using (var factory = new IntegrationFactory())
            {
                // Gives the factory the product family and the host process id before the search
                // with the fixed key below.
                factory.AppId = "Mn";
                factory.IntegratedProcessId = this.m_ClientInfo.CallReceiver.HostProcessId;
                var found = factory.FindIntegratedApplications("<XARC>Mn");
                //異常終了
                if (found.Status == IntegratedStatus.Error)
                {
                    result.SetErrorInfo(found.ErrorCode, found.ErrorMessage);
                    return result;
                }

                //連動製品がインストールされているかを確認
                var regAppList = IntegrationHelper.DeserializeFromXml<List<IntegrationFactory.RegApp>>(found.BusinessValue);
                // A null or empty registration list means no linked product is installed, so no
                // application is created.
                if (regAppList == null || regAppList.Count <= 0)
                {
                    result.ErrorMessage = "連動製品がインストールされていません。";
                    return result;
                }

                try
                {
                    // A TormetoException from CreateApplication becomes the result's error message
                    // instead of escaping.
                    application = factory.CreateApplication();
                }
                catch (TormetoException ex)
                {
                    result.ErrorMessage = ex.Message;
                    return result;
                }

                // Finds the registration whose Edition equals the created application's and uses
                // its name for AppName; with no match, m_AppName is left unchanged.
                var appInfo = regAppList.Find(regApp => regApp.Edition == application.Edition);
                if (appInfo != null)
                {
                    this.m_AppName = appInfo.AppName;
                }
            }

            // The factory has been disposed by this point, but the application it created is used
            // from here on.
            try
            {
                // Parses the product's AppCertify system value by enum name. A name not defined in
                // ApplicationCertifyType makes Enum.Parse throw ArgumentException, which the
                // TormetoException handler below does not catch.
                var appCertify = (ApplicationCertifyType)Enum.Parse(typeof(ApplicationCertifyType), application.GetSystemValue("AppCertify"));

                // If the certify type differs from the caller's, the logon stops with
                // NotMatchAppCertify before any account is set.
                if (appCertify != this.m_ClientInfo.CallReceiver.CertifyType)
                {
                    result.ErrorMessage = MnIntegrationDef.ExclamationMessage.NotMatchAppCertify;
                    return result;
                }
            }
            catch (TormetoException ex)
            {
                result.ErrorMessage = ex.Message;
                return result;
            }

            // The account and calling-program info are set through the concrete
            // IntegratedApplication type. Any other implementation is reported with the
            // not-installed message.
            var intApp = application as IntegratedApplication;
            if (intApp == null)
            {
                result.ErrorMessage = "連動製品がインストールされていません。";
                return result;
            }

            // Set before application.LogOnSystem below, so the account and program id and name are
            // in place when the logon runs.
            intApp.SetIntegratedAccount(this.m_ClientInfo.CallReceiver.GetIntegrationAccount());

            //呼出しプログラム情報を通知する
            intApp.ProgramId = this.m_ClientInfo.ProgramId;
            intApp.ProgramName = this.m_ClientInfo.Caption;

            try
            {
                // Both an Error status and a TormetoException end the logon without storing the
                // application.
                var verb = application.LogOnSystem();
                //異常終了
                if (verb.Status == IntegratedStatus.Error)
                {
                    result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                    return result;
                }

                // On success, Target holds the common data areas deserialized from the logon's XML
                // business value.
                result.Target = IntegrationHelper.DeserializeFromXml<List<BECommonDataArea>>(verb.BusinessValue);
            }
            catch (TormetoException ex)
            {
                result.ErrorMessage = ex.Message;
                return result;
            }

            // Assigned last, so m_Application becomes non-null only after every check and the
            // logon itself have succeeded.
            this.m_Application = application;

            return result;
        }

        /// <summary>
        /// 製品サービスライセンスの状態を取得
        /// </summary>
        /// <returns>
        /// <para>[true] ライセンスが有効な場合</para>
        /// <para>[false] ライセンスが無効な場合</para>
        /// </returns>
        public BusinessBoolResult GetProductServiceLicense()
        {
            var result = new BusinessBoolResult();
            var appId = this.m_ClientInfo.AppId;
            var appAlias = this.m_ClientInfo.AppAlias;
            // The "Dream21" alias replaces both AppId and AppAlias with "Dream21" in the status
            // query.
            if (this.m_ClientInfo.AppAlias == "Dream21")
            {
                appId = "Dream21";
                appAlias = "Dream21";
            }
            var condition = "ProductServiceLicenseStatus?AppId={0}&AppAlias={1}";
            // EmergencySetup=1 is appended only for an emergency setup. For example, AppId X and
            // alias Y otherwise give "ProductServiceLicenseStatus?AppId=X&AppAlias=Y".
            if (this.m_ClientInfo.EmergencySetup)
            {
                condition += "&EmergencySetup=1";
            }
            // The GetStatus verb is sent with no XML body; everything is in the URI.
            var verb = this.m_Application.InvokeVerb("GetStatus", string.Format(condition, appId, appAlias), null);

            if (verb.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            // Convert.ToInt32(true) is 1, so a business value of "1" gives true and any other
            // text, including empty, gives false.
            result.BusinessValue = verb.BusinessValue == Convert.ToInt32(true).ToString();
            return result;
        }

        /// <summary>
        /// システム設定でデータ領域を選択する
        /// </summary>
        /// <param name="dataAreaName">データ領域名</param>
        /// <returns>業務処理結果実績</returns>
        public BusinessResult SelectDataArea(string dataAreaName)
        {
            // Both an Error status and a TormetoException become error info on the result; any
            // other status counts as success.
            var result = new BusinessResult();
            try
            {
                var verb = this.m_Application.SelectDataArea(dataAreaName);
                //異常終了
                if (verb.Status == IntegratedStatus.Error)
                {
                    result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                    return result;
                }

            }
            catch (TormetoException ex)
            {
                result.ErrorMessage = ex.Message;
                return result;
            }

            return result;
        }

        /// <summary>
        /// 法人基本の保護方法
        /// </summary>
        /// <returns>
        /// <para>Target = 0 保護方法未設定。以降の処理は無効</para>
        /// <para>Target = 1 公的個人認証サービスによる保護を行う</para>
        /// <para>Target = 2 代表者暗証番号による保護を行う</para>
        /// </returns>
        public BusinessIntResult GetCompProtectionMethod()
        {
            var result = new BusinessIntResult();
            // Reads the company record ("Comp") and returns its ProtectionMethod in BusinessValue.
            var verb = this.m_Application.Find("Comp");

            if (verb.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            var xml = verb.BusinessValue;
            result.BusinessValue = IntegrationHelper.DeserializeFromXml<MnIntegrationDef.BEComp>(xml).ProtectionMethod;

            // A 0 value is still returned in BusinessValue but comes with an error message, so
            // callers must treat 0 as unset and stop.
            if (result.BusinessValue == 0)
            {
                result.ErrorMessage = "個人番号保護方法が未設定です。";
                return result;
            }

            return result;
        }


        /// <summary>
        /// マイナンバー管理ツールで認証を行う
        /// </summary>
        /// <param name="password">パスワード</param>
        /// <returns>業務処理結果実績</returns>
        public BusinessResult AuthenticateMyNumber(string password)
        {
            var result = new BusinessResult();
            
            // The URI carries only the identity parameter. The password and BEVersion 1 travel in
            // the XML body.
            var uri = GetStaffMyNumberUri(AppIdentity);
            var condition = new MnIntegrationDef.BEMyNumberAuthenticateCondition
            {
                BEVersion = 1,
                Password = password,
            };

            // Only an Error status counts as failure; no data comes back on success.
            var verb = this.m_Application.InvokeVerb("AuthenticateMyNumber", uri, IntegrationHelper.SerializeToXml(condition));

            //異常終了
            if (verb.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            return result;
        }

        /// <summary>
        /// マイナンバー情報一覧を取得する
        /// </summary>
        /// <param name="getCondition">検索条件</param>
        /// <param name="logType">ログ操作種別</param>
        /// <param name="logSummary">ログ概要</param>
        /// <returns>マイナンバー情報一覧</returns>
        public BusinessEntityResult<List<MnIntegrationDef.BEMyNumberValueStaff>> GetMyNumber(
            MnIntegrationDef.BEMyNumberGetCondition getCondition, MnIntegrationDef.LogOperationType logType, String logSummary)
        {
            var result = new BusinessEntityResult<List<MnIntegrationDef.BEMyNumberValueStaff>>();

            // Query order is identity, then LogOperationType as the enum's integer value, then
            // LogSummary only if non-empty. A logType of 2 with no summary gives the identity
            // parameter followed by "&LogOperationType=2".
            var appIdentifys = new List<string>()
            {
                AppIdentity,
                string.Format("LogOperationType={0}", ((int)(logType)).ToString())
            };
            if (!String.IsNullOrEmpty(logSummary))
            {
                appIdentifys.Add(string.Format("LogSummary={0}", logSummary));
            }

            var uri = GetStaffMyNumberUri(appIdentifys.ToArray());

            // The search condition is serialized as the XML body, separate from the URI
            // parameters.
            var verb = this.m_Application.InvokeVerb("GetMyNumber", uri, IntegrationHelper.SerializeToXml(getCondition));

            //異常終了
            if (verb.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            // On success, Target is the staff list deserialized from the XML business value.
            result.Target = IntegrationHelper.DeserializeFromXml<List<MnIntegrationDef.BEMyNumberValueStaff>>(verb.BusinessValue);

            return result;
        }

        /// <summary>
        /// 同期情報を取得
        /// </summary>
        /// <param name="beApiStaffSyncInfoCondition">同期情報取得条件</param>
        /// <returns>同期情報取得結果とその結果</returns>
        public BusinessEntityResult<BEApiStaffSyncInfo> GetStaffSyncInfo(BEApiStaffSyncInfoCondition beApiStaffSyncInfoCondition)
        {
            if (beApiStaffSyncInfoCondition == null)
            {
                throw new ArgumentNullException("beApiStaffSyncInfoCondition");
            }

            var result = new BusinessEntityResult<BEApiStaffSyncInfo>();

            var condition = IntegrationHelper.SerializeToXml(beApiStaffSyncInfoCondition);

            // Fixed URI with ProcessType=SyncStaff; the condition object is the body.
            var verb = this.m_Application.InvokeVerb("GetStaffSyncInfo", "StaffSyncInfo?ProcessType=SyncStaff", condition);

            // Any status other than Normal counts as failure here, a stricter test than the "==
            // Error" checks in other methods.
            if (verb.Status != IntegratedStatus.Normal)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            result.Target = IntegrationHelper.DeserializeFromXml<BEApiStaffSyncInfo>(verb.BusinessValue);

            return result;
        }

        /// <summary>
        /// 給与明細システムで対象従業員情報を同期する
        /// </summary>
        /// <param name="beApiStaffSyncInfo">トグル同期対象情報</param>
        /// <returns>従業員情報同期処理の結果</returns>
        public BusinessEntityResult<BIApiStaffSyncResult> SynchronizeStaff(BEApiStaffSyncInfo beApiStaffSyncInfo)
        {
            if (beApiStaffSyncInfo == null)
            {
                throw new ArgumentNullException("beApiStaffSyncInfo");
            }

            var result = new BusinessEntityResult<BIApiStaffSyncResult>();

            var requestParameter = IntegrationHelper.SerializeToXml(beApiStaffSyncInfo);
            var verb = this.m_Application.InvokeVerb("SynchronizeStaff", "StaffSyncInfo", requestParameter);

            if (verb.Status == IntegratedStatus.Error)
            {
                // Takes the last ExpErrCodeLength (3) characters of the error code, so a code
                // ending in "800" yields the sync-detail type.
                var businessLogic = StringTool.GetSubString(verb.ErrorCode, verb.ErrorCode.Length - ExpErrCodeLength, ExpErrCodeLength);

                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);

                // Only a sync-detail error falls through. The result then carries both the error
                // info and the deserialized per-staff result in Target; other errors return
                // without Target.
                if (businessLogic != SyncDetailErrorCode)
                {
                    return result;
                }
            }

            result.Target = IntegrationHelper.DeserializeFromXml<BIApiStaffSyncResult>(verb.BusinessValue);

            return result;
        }

        /// <summary>
        /// 給与明細システムで対象従業員情報を１行長で同期する
        /// </summary>
        /// <param name="beApiStaffSyncInfo">トグル同期対象情報</param>
        /// <returns>従業員情報同期処理の結果</returns>
        // ＡＰＩの重複呼び出し対策として別メソッドを作成
        public BusinessEntityResult<BIApiStaffSyncResult> SynchronizeStaffSingle(BEApiStaffSyncInfo beApiStaffSyncInfo)
        {
            if (beApiStaffSyncInfo == null)
            {
                throw new ArgumentNullException("beApiStaffSyncInfo");
            }

            var result = new BusinessEntityResult<BIApiStaffSyncResult>();

            var requestParameter = IntegrationHelper.SerializeToXml(beApiStaffSyncInfo);
            // Same request as SynchronizeStaff, but sent under the separate SynchronizeStaffSingle
            // verb.
            var verb = this.m_Application.InvokeVerb("SynchronizeStaffSingle", "StaffSyncInfo", requestParameter);

            if (verb.Status == IntegratedStatus.Error)
            {
                var businessLogic = StringTool.GetSubString(verb.ErrorCode, verb.ErrorCode.Length - ExpErrCodeLength, ExpErrCodeLength);

                // Differs from SynchronizeStaff: a sync-detail error is not recorded on the
                // result, so the caller sees only Target. Other errors set error info and return.
                if (businessLogic != SyncDetailErrorCode)
                {
                    result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                    return result;
                }
            }

            result.Target = IntegrationHelper.DeserializeFromXml<BIApiStaffSyncResult>(verb.BusinessValue);

            return result;
        }

        /// <summary>
        /// マイナンバー情報を更新する
        /// </summary>
        /// <param name="myNumberMofifyCondition">マイナンバー情報更新条件</param>
        /// <returns>マイナンバー情報更新結果とその結果</returns>
        public BusinessEntityResult<List<MnIntegrationDef.BEMyNumberModifyStaffResult>> ModifyMyNumber(MnIntegrationDef.BEMyNumberModifyCondition myNumberMofifyCondition)
        {
            if (myNumberMofifyCondition == null)
            {
                throw new ArgumentNullException("myNumberMofifyCondition");
            }

            var result = new BusinessEntityResult<List<MnIntegrationDef.BEMyNumberModifyStaffResult>>();

            // Produces the same string GetStaffMyNumberUri(AppIdentity) would.
            var uri = string.Format("StaffMyNumber?{0}", AppIdentity);
            var requestParameter = IntegrationHelper.SerializeToXml(myNumberMofifyCondition);

            var verb = this.m_Application.InvokeVerb("ModifyMyNumber", uri, requestParameter);

            //異常終了
            if (verb.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            result.Target = IntegrationHelper.DeserializeFromXml<List<MnIntegrationDef.BEMyNumberModifyStaffResult>>(verb.BusinessValue);

            return result;
        }

        /// <summary>
        /// マイナンバー操作ログを登録する
        /// </summary>
        /// <param name="targetStaffList">対象従業員情報</param>
        /// <param name="logType">ログ操作種別情報</param>
        /// <returns>業務処理結果実績</returns>
        public BusinessResult EntryMyNumberOpLog(List<MnIntegrationDef.BEMyNumberTargetStaff> targetStaffList, MnIntegrationDef.LogOperationType logType)
        {
            var result = new BusinessResult();

            // The URI carries two parameters, identity and the log operation type as its integer
            // value; the staff list is the XML body.
            var uri = GetStaffMyNumberUri(AppIdentity, string.Format("LogOperationType={0}", ((int)(logType)).ToString()));

            var verb = this.m_Application.InvokeVerb("EntryMyNumberOpLog",
                uri, IntegrationHelper.SerializeToXml(targetStaffList));

            //異常終了
            if (verb.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            return result;
        }

        /// <summary>
        ///  マイナンバーロック情報を追加する
        /// </summary>
        /// <param name="beStaffMyNmber">ロック情報</param>
        /// <returns>ロック処理の結果</returns>
        public BusinessEntityResult<BIApiLockStaffMyNumberResult> Lock(BEApiStaffMyNumber beStaffMyNmber)
        {
            if (beStaffMyNmber == null)
            {
                throw new ArgumentNullException("beStaffMyNmber");
            }

            var result = new BusinessEntityResult<BIApiLockStaffMyNumberResult>();

            // Asks for existence checking without limiting the lock to the latest entry.
            var uri = GetLockStaffMyNumberUri(true, false);
            var requestParameter = IntegrationHelper.SerializeToXml(beStaffMyNmber);

            var verb = this.m_Application.InvokeVerb("Lock", uri, requestParameter);

            if (verb.Status != IntegratedStatus.Normal)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            result.Target = IntegrationHelper.DeserializeFromXml<BIApiLockStaffMyNumberResult>(verb.BusinessValue);

            return result;
        }

        /// <summary>
        /// マイナンバーロック情報を削除する
        /// </summary>
        /// <param name="beApiLock">解除情報</param>
        /// <returns>ロック解除処理の結果</returns>
        public BusinessResult Unlock(BEApiLock beApiLock)
        {
            if (beApiLock == null)
            {
                throw new ArgumentNullException("beApiLock");
            }

            var result = new BusinessResult();

            // Wraps the single lock in a one-element list before serializing, the body shape sent
            // to the Unlock verb.
            var requestParameter = IntegrationHelper.SerializeToXml(new List<BEApiLock>() { beApiLock });

            var verb = this.m_Application.InvokeVerb("Unlock", "StaffMyNumber", requestParameter);

            if (verb.Status != IntegratedStatus.Normal)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            return result;
        }

        /// <summary>
        /// マイナンバー情報を取得する
        /// </summary>
        /// <returns>マイナンバー連動ＡＰＩのマイナンバー情報リスト</returns>
        public BusinessEntityResult<List<BEApiStaffMyNumber>> FindStaffMyNumber()
        {
            var result = new BusinessEntityResult<List<BEApiStaffMyNumber>>();

            // Unconditional Find on StaffMyNumber; FindStaffMyNumberByCondition below narrows it
            // with an XML condition.
            var verb = m_Application.Find("StaffMyNumber");

            if (verb.Status != IntegratedStatus.Normal)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            result.Target = IntegrationHelper.DeserializeFromXml<List<BEApiStaffMyNumber>>(verb.BusinessValue);

            return result;

        }

        /// <summary>
        /// 従業員取得情報条件を指定してマイナンバー情報を取得する
        /// </summary>
        /// <param name="beApiStaffMyNumberCondition">マイナンバー情報取得条件</param>
        /// <returns>マイナンバー連動ＡＰＩのマイナンバー情報リスト</returns>
        public BusinessEntityResult<List<BEApiStaffMyNumber>> FindStaffMyNumberByCondition(BEApiStaffMyNumberCondition beApiStaffMyNumberCondition)
        {
            if (beApiStaffMyNumberCondition == null)
            {
                throw new ArgumentNullException("beApiStaffMyNumberCondition");
            }

            var result = new BusinessEntityResult<List<BEApiStaffMyNumber>>();

            var condition = IntegrationHelper.SerializeToXml(beApiStaffMyNumberCondition);
            // Uses FindByCondition with the serialized condition instead of Find; any non-Normal
            // status becomes error info.
            var verb = this.m_Application.FindByCondition("StaffMyNumber", condition);

            if (verb.Status != IntegratedStatus.Normal)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            result.Target = IntegrationHelper.DeserializeFromXml<List<BEApiStaffMyNumber>>(verb.BusinessValue);

            return result;

        }

        /// <summary>
        /// マイナンバー管理ツールでアクセスコントロールのユーザ権限一覧を取得する
        /// </summary>
        /// <returns>アクセスコントロールのユーザ権限一覧</returns>
        public BusinessEntityResult<List<MnIntegrationDef.BEAreaUser>> FindAreaUser()
        {
            var result = new BusinessEntityResult<List<MnIntegrationDef.BEAreaUser>>();
            // Find on AreaUser; on success, the XML list of access-control users becomes Target.
            var verb = m_Application.Find("AreaUser");

            if (verb.Status != IntegratedStatus.Normal)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
                return result;
            }

            result.Target = IntegrationHelper.DeserializeFromXml<List<MnIntegrationDef.BEAreaUser>>(verb.BusinessValue);

            return result;
        }

        /// <summary>
        /// 業務処理ごとにデータを破棄し、ログオン情報をクリアする
        /// </summary>
        /// <returns>業務処理結果実績</returns>
        public BusinessResult LogOffSystem()
        {
            var result = new BusinessResult();
            // Without a successful logon there is no session to end, so an empty success result is
            // returned.
            if (this.m_Application == null)
            {
                return result;
            }

            // Any non-Normal status is recorded as error info, but the result is returned either
            // way.
            var verb = this.m_Application.LogOffSystem();
            //異常終了
            if (verb.Status != IntegratedStatus.Normal)
            {
                result.SetErrorInfo(verb.ErrorCode, verb.ErrorMessage);
            }

            return result;
        }

        /// <summary>
        /// 連動API仕様バージョン取得
        /// </summary>
        /// <returns>連動API仕様バージョン</returns>
        public string GetVersion()
        {
            // Passes the fixed key "PublicVersion" to the application's GetVersion and returns the
            // string unchanged; it needs a prior logon.
            return this.m_Application.GetVersion("PublicVersion");
        }
        
        /// <summary>
        /// 連動API仕様リビジョン番号取得
        /// </summary>
        /// <returns>連動API仕様リビジョン番号</returns>
        public string GetRevision()
        {
            // Same call as GetVersion, but with the "PublicRevision" key.
            return this.m_Application.GetVersion("PublicRevision");
        }
        #endregion
    }
}
