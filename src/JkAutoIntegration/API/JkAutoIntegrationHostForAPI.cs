/*
 * Hosts the integration feature for API callers by keeping a JkAutoIntegratedApplicationForAPI in
 * the base class's JkAutoApplication and configuring it. Intialize creates and initialises an
 * application and stores it only if the version check passes. LogOnSystemBuiltinUser and LogOn
 * initialise lazily, then set the account and program details, and SelectDataArea sets the data
 * area used by later requests. GetSystemAreaIdentity and SelectDataArea throw when no application
 * exists. InitializeJkTestDataArea, CheckSessionlessConstraint and CreateStaffImageProxy use the
 * stored application directly, so a logon is expected to run first.
 */
using System;
using System.Xml.Serialization;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Tool;
using TORMETO.Pay.BusinessEntity.Master;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.API
{
    /// <summary>
    /// 自動連動機能の連携機能を持つクラスです。
    /// </summary>
    public sealed class JkAutoIntegrationHostForAPI : JkAutoIntegrationHostBase
    {

        #region プライベート プロパティ

        /// <summary>
        /// 連携対象給与システムのアプリケーションクラスを取得/設定します。
        /// </summary>
        private JkAutoIntegratedApplicationForAPI JkAutoApplication
        {
            // The cast assumes the base property holds this API type. The setter here only accepts
            // that type.
            get { return (JkAutoIntegratedApplicationForAPI)base.JkAutoApplication; }
            set { base.JkAutoApplication = value; }
        }

        #endregion

        #region コンストラクタ

        public JkAutoIntegrationHostForAPI(JkAutoIntegrationPayAPIProcessInfo apiInfo)
        {
            // PayProcessInfo supplies the ProgramId and Caption copied onto the application at
            // logon.
            PayProcessInfo = apiInfo;
        }
        #endregion

        /// <summary>
        /// 自動連動機能がインストールされているかを判別します。
        /// </summary>
        /// <returns>インストールされているときはtrue。</returns>
        public Boolean IsAppInstalled()
        {
            return JkAutoIntegratedApplicationForAPI.IsAppInstalled();
        }

        /// <summary>
        /// 自動連動機能の呼び出し初期化を行います。
        /// </summary>
        /// <returns>自動連動機能によるエラー理由。</returns>
        public BusinessResult Intialize()
        {
            BusinessResult businessResult = new BusinessResult();

            JkAutoIntegratedApplicationForAPI target = new JkAutoIntegratedApplicationForAPI();
            // The application is initialised before the version check. It is assigned to
            // JkAutoApplication only if the check passes; otherwise error 945 is returned and
            // JkAutoApplication keeps its earlier value.
            target.Initialize();

            if (!ValidateRequiredVersionLater(target))
            {
                businessResult.SetErrorInfo("945", ErrorMessageConstraint.GetJkAutoIntegrationIncompleteMessage());
                return businessResult;
            }

            JkAutoApplication = target;

            return businessResult;
        }

        /// <summary>
        /// 給与システム組み込みユーザのログオン処理を行います。
        /// </summary>
        /// <returns>ログオンの処理の成否。</returns>
        public override BusinessEntityResult<List<BECommonDataArea>> LogOnSystemBuiltinUser()
        {
            BusinessEntityResult<List<BECommonDataArea>> list = new BusinessEntityResult<List<BECommonDataArea>>();

            // Initialisation happens only when no application exists. On failure, the error code
            // and message are copied into the list result and no Target is set.
            if (JkAutoApplication == null)
            {
                BusinessResult result = this.Intialize();
                if (result.Status == BusinessStatus.Error)
                {
                    list.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                    return list;
                }
            }

            // UsesUserId is not touched here, so it stays false on a fresh application but remains
            // true if LogOn ran earlier. ProgramName is formed as Caption + "（" + PayAppName +
            // "）".
            JkAutoApplication.BuiltinUserId = BuiltinUserId;
            JkAutoApplication.ProgramId = PayProcessInfo.ProgramId;
            JkAutoApplication.ProgramName = PayProcessInfo.Caption + "（"
                + JkAutoIntegrationDefine.PayAppName + "）";

            return list;
        }

        /// <summary>
        /// 給与システムのログオン処理を行います。
        /// </summary>
        /// <param name="userId">
        ///     ログインユーザーID。
        /// </param>
        /// <param name="password">
        ///     ログインパスワード。
        /// </param>
        public BusinessResult LogOn(string userId, string password)
        {
            BusinessResult businessResult = new BusinessResult();

            if (JkAutoApplication == null)
            {
                BusinessResult result = this.Intialize();
                if (result.Status == BusinessStatus.Error)
                {
                    businessResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                    return businessResult;
                }
            }

            // Switches to explicit account mode. The user ID and password are held on the
            // application and go into every later request.
            JkAutoApplication.UsesUserId  = true;
            JkAutoApplication.UserId      = userId;
            JkAutoApplication.Password    = password;

            JkAutoApplication.ProgramId = PayProcessInfo.ProgramId;
            JkAutoApplication.ProgramName = PayProcessInfo.Caption + "（"
                + JkAutoIntegrationDefine.PayAppName + "）";

            return businessResult;
        }

        /// <summary>
        /// 給与システムのログオフ処理を行います。
        /// </summary>
        public override BusinessResult LogOffSystem()
        {
            // Returns a new success result without touching the application.
            BusinessResult businessResult = new BusinessResult();
            return businessResult;
        }

        /// <summary>
        ///　給与システム用システム区分を取得する。
        /// </summary>
        public override BusinessStringResult GetSystemAreaIdentity()
        {
            if (JkAutoApplication == null)
            {
                // Requires an earlier logon or Intialize to have stored the application.
                throw new TormetoException("ValidateIntegratedApplicationまたはLogOnSystemを実行してから呼んでください。");
            }

            return JkAutoApplication.GetSystemAreaIdentity();
        }

        public override BusinessResult SelectDataArea(string dataAreaName)
        {
            if (JkAutoApplication == null)
            {
                throw new TormetoException("ValidateIntegratedApplicationまたはLogOnSystemを実行してから読んでください。");
            }
            BusinessResult result = new BusinessResult();
            // Only stores the name, which becomes the DataArea of the next request; nothing is
            // checked here.
            this.JkAutoApplication.DataAreaName = dataAreaName;
            return result;
        }

        /// <summary>
        ///　テスト用データを作成する。
        /// </summary>
        public BusinessResult InitializeJkTestDataArea(string condition)
        {
            BusinessResult result = new BusinessResult();

            // Requires JkAutoApplication to be set by an earlier logon or Intialize. Sends verb
            // "InitializeForTest" on uri "Debug" with the caller's condition. An Error status is
            // copied into the result; anything else returns success.
            IIntegratedResult answer = JkAutoApplication.InvokeVerb(
                "InitializeForTest", "Debug", condition);

            if (answer.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(answer.ErrorCode, answer.ErrorMessage);
                return result;
            }

            return result;
        }

        public override void Dispose()
        {
            base.Dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// セッションに対する制約条件チェック
        /// </summary>
        public BusinessResult CheckSessionlessConstraint()
        {
            BusinessResult result = new BusinessResult();

            // Same precondition as the test-data call. Sends verb "CheckSessionlessConstraint" on
            // uri "Session" with a null condition.
            IIntegratedResult answer = JkAutoApplication.InvokeVerb(
                "CheckSessionlessConstraint", "Session", null);

            if (answer.Status == IntegratedStatus.Error)
            {
                result.SetErrorInfo(answer.ErrorCode, answer.ErrorMessage);
                return result;
            }

            return result;
        }

        /// <summary>社員写真プロキシを作成する</summary>
        public StaffImageProxyForAPI CreateStaffImageProxy()
        {
            // The proxy shares this host's process info and application, so its requests use
            // whatever account and data area are set at the time of each call.
            return new StaffImageProxyForAPI(PayProcessInfo, JkAutoApplication);
        }
    }
}
