/*
 * Wraps an ApiInvoker bound to the integration application ID and turns each call into an
 * IntegrationRequest. Initialize must run before any request method, because all of them
 * dereference m_Invoker. Dispose releases the invoker and sets it to null.
 * CreateIntegrationRequest copies the account, program and data-area properties into every
 * request, so changes to those properties take effect on the next call. Each public method then
 * adds its MethodName and only the fields that method uses: Uri, Entity, Condition or Verb.
 */
using System;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;
using TORMETO.IntegrationClient;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Tool;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.API
{
    /// <summary>
    /// 自動連動機能の連携設定を持つクラスです。
    /// 連携先アプリからこの機能と連携を行う場合に使用します。
    /// </summary>
    public class JkAutoIntegratedApplicationForAPI : IJkAutoIntegratedApplication, IDisposable
    {

        /// <summary>
        /// Read once at type initialisation and shared by IsAppInstalled, Initialize and the
        /// loading of the built-in account.
        /// </summary>
        private static readonly String IntegratedAppId = TORMETO.Pay.BusinessEntity.Tool.ApplicationInfo.GetIntegrationAppId();

        /// <summary>
        /// Null until Initialize runs, and null again after Dispose.
        /// </summary>
        private ApiInvoker m_Invoker = null;

        /// <summary>組み込みユーザのIDを取得/設定します。</summary>
        public String BuiltinUserId { get; set; }

        /// <summary>プログラムのIDを取得/設定します。</summary>
        public String ProgramId { get; set; }

        /// <summary>プログラム名を取得/設定します。</summary>
        public String ProgramName { get; set; }

        /// <summary>データエリア名を取得/設定します。</summary>
        public String DataAreaName { get; set; }

        /// <summary>ユーザIDを使用するかを取得/設定します。</summary>
        public Boolean UsesUserId { get; set; }

        /// <summary>ユーザIDを取得/設定します。</summary>
        public String UserId { get; set; }

        /// <summary>パスワードを取得/設定します。</summary>
        public String Password { get; set; }

        /// <summary>
        /// 自動連動機能がインストールされているかを判別します。
        /// </summary>
        /// <returns>インストールされているときはtrue。</returns>
        public static Boolean IsAppInstalled()
        {
            // Static, so it can be called without Initialize or an instance.
            return ApiInvoker.IsAppInstalled(IntegratedAppId, null);
        }

        /// <summary>
        /// 自動連動機能の呼び出しの準備を行います。
        /// </summary>
        public void Initialize()
        {
            // Creates the invoker used by Create, Modify, Erase, Find, FindByCondition,
            // InvokeVerb, GetVersion and GetSystemAreaIdentity.
            m_Invoker = ApiInvoker.Create(IntegratedAppId, 0, false);
        }

        #region IJkAutoIntegratedApplication メンバ

        /// <summary>
        /// Create用のAPIを呼び出します。
        /// </summary>
        /// <param name="entity">登録対象のエンティティのJSON形式文字列。</param>
        /// <returns>API呼び出し結果。</returns>
        public IIntegratedResult Create(String uri, String entity)
        {
            // The common part comes first, then the method-specific fields. Create, Modify and
            // Erase differ only in MethodName and the meaning of the entity.
            IntegrationRequest request = this.CreateIntegrationRequest();
            request.MethodName = "Create";

            request.Uri = uri;
            request.Entity = entity;

            return m_Invoker.Call(request);
        }

        /// <summary>
        /// Modify用のAPIを呼び出します。
        /// </summary>
        /// <param name="entity">更新対象のエンティティのJSON形式文字列。</param>
        /// <returns>API呼び出し結果。</returns>
        public IIntegratedResult Modify(String uri, String entity)
        {
            IntegrationRequest request = this.CreateIntegrationRequest();
            request.MethodName = "Modify";

            request.Uri = uri;
            request.Entity = entity;

            return m_Invoker.Call(request);
        }

        /// <summary>
        /// Erase用のAPIを呼び出します。
        /// </summary>
        /// <param name="entity">削除対象のエンティティのJSON形式文字列。</param>
        /// <returns>API呼び出し結果。</returns>
        public IIntegratedResult Erase(String uri, String entity)
        {
            IntegrationRequest request = this.CreateIntegrationRequest();
            request.MethodName = "Erase";

            request.Uri = uri;
            request.Entity = entity;

            return m_Invoker.Call(request);
        }

        /// <summary>
        /// Find用のAPIを呼び出します。
        /// </summary>
        public IIntegratedResult Find(String uri)
        {
            // Find sends only the Uri; Entity and Condition are left unset.
            IntegrationRequest request = this.CreateIntegrationRequest();
            request.MethodName = "Find";

            request.Uri = uri;

            return m_Invoker.Call(request);
        }

        /// <summary>
        /// FindByCondition用のAPIを呼び出します。
        /// </summary>
        /// <param name="condition">検索条件のJSON形式文字列。</param>
        public IIntegratedResult FindByCondition(String uri, String condition)
        {
            // The search condition goes into Condition, not Entity.
            IntegrationRequest request = this.CreateIntegrationRequest();
            request.MethodName = "FindByCondition";

            request.Uri = uri;
            request.Condition = condition;

            return m_Invoker.Call(request);
        }

        /// <summary>
        /// InvokeVerb用のAPIを呼び出します。
        /// </summary>
        /// <param name="verb">InvokeVerbの動詞を指定します。</param>
        public IIntegratedResult InvokeVerb (String verb, String uri, String condition)
        {
            IntegrationRequest request = this.CreateIntegrationRequest();

            // The host calls this with the verbs "InitializeForTest" and
            // "CheckSessionlessConstraint". The uri and condition are passed through as given.
            request.MethodName = "InvokeVerb";
            request.Verb = verb;
            request.Uri = uri;
            request.Condition = condition;

            return m_Invoker.Call(request);
        }

        /// <summary>
        /// APIバージョンを取得する
        /// </summary>
        /// <param name="type">バージョンを取得する対象</param>
        /// <returns>バージョン文字列</returns>
        public string GetVersion(string type)
        {
            // Looks the type up in the invoker's Version indexer and returns that entry as the
            // version string.
            return m_Invoker.Version[type];
        }

        /// <summary>
        /// 給与システムからシステム区分取得のためのAPIを呼び出します。
        /// </summary>
        public BusinessStringResult GetSystemAreaIdentity()
        {
            BusinessStringResult result = new BusinessStringResult();

            // Only a TormetoIntegratedException becomes an error result, with an empty error code
            // and the exception's message. Other exceptions propagate to the caller.
            try
            {
                result.BusinessValue = m_Invoker.GetSystemValue(ApiSystemValueTypes.PCASYS_SYSTEM_IDENTIFY);
            }
            catch (TormetoIntegratedException ex)
            {
                result.SetErrorInfo(String.Empty, ex.Message);
            }

            return result;
        }

        #endregion

        /// <summary>IIntegrationRequestの共通設定部分の生成</summary>
        /// <returns>IIntegrationRequest</returns>
        private IntegrationRequest CreateIntegrationRequest()
        {
            IntegrationRequest request = new IntegrationRequest();

            // UsesUserId false, the default, loads the built-in account named by BuiltinUserId.
            // True builds an explicit account with IntegratedSecurity off, using UserId and
            // Password.
            if (!this.UsesUserId)
            {
                // 組込ユーザで連動を行う場合
                request.LoadBuiltinAccount(IntegratedAppId, this.BuiltinUserId);
            }
            else
            {
                // ユーザIDで連動を行う場合
                IntegrationAccount account = new IntegrationAccount();
                account.IntegratedSecurity = false;
                account.UserId = this.UserId;
                account.Password = this.Password;
                request.Account = account;
            }
            // These are copied in both account modes. They are null if never set.
            request.ProgramId = this.ProgramId;
            request.ProgramName = this.ProgramName;
            request.DataArea = this.DataAreaName;

            return request;
        }

         #region Dispose処理

        /// <summary>
        /// インスタンスが利用するリソースを解放します。
        /// </summary>
        public void Dispose()
        {
            // The null check makes a second Dispose call do nothing.
            if (m_Invoker != null)
            {
                m_Invoker.Dispose();
                m_Invoker = null;
            }
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
