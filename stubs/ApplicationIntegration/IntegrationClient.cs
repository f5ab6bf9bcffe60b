// Stand-in for TORMETO.IntegrationClient, the maker's sessionless client of an integrated application (ApiInvoker):
// each request carries its account, program and data area; the invoker logs the account on to the application
// registered in TORMETO.ApplicationIntegration's registry (the in-memory Jk), keeps that session while the account
// and data area stay the same, and passes the request on. Nothing is answered here that the application did not.
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.ApplicationIntegration;
using TORMETO.BaseFramework;

namespace TORMETO.IntegrationClient
{
    /// <summary>システム値の種類。</summary>
    public static partial class ApiSystemValueTypes
    {
        /// <summary>システム領域の識別子。</summary>
        public const string PCASYS_SYSTEM_IDENTIFY = "SystemAreaIdentity.Internal";
    }

    /// <summary>連携先アプリケーションへの1件の要求。</summary>
    public partial class IntegrationRequest
    {
        public string MethodName { get; set; }
        public string Verb { get; set; }
        public string Uri { get; set; }
        public string Entity { get; set; }
        public string Condition { get; set; }
        public string ProgramId { get; set; }
        public string ProgramName { get; set; }
        public string DataArea { get; set; }
        public IntegrationAccount Account { get; set; }

        /// <summary>連携先アプリケーションの組み込みユーザーを要求のアカウントにします。</summary>
        public void LoadBuiltinAccount(string appId, string userId)
        {
            var user = BECommonSystemUser.LoadBuiltin(appId, userId);
            if (user == null)
            {
                throw new TormetoIntegratedException("組み込みユーザー '" + userId + "' は存在しません。");
            }
            Account = new IntegrationAccount { UserId = user.UserId, Password = user.Password, IntegratedSecurity = false };
        }
    }

    /// <summary>連携先アプリケーションの呼び出し。</summary>
    public partial class ApiInvoker : IDisposable
    {
        private readonly RegisteredApplication m_Application;
        private IntegrationSession m_Session;
        private string m_SessionPassword;

        private ApiInvoker(RegisteredApplication application)
        {
            m_Application = application;
        }

        /// <summary>アプリケーションがインストールされているか。</summary>
        public static bool IsAppInstalled(string appId, string machineName)
        {
            return IntegrationRegistry.Find(appId) != null;
        }

        public static ApiInvoker Create(string appId, int processId, bool useTrace)
        {
            var application = IntegrationRegistry.Find(appId);
            if (application == null)
            {
                throw new TormetoIntegratedException("連携先アプリケーション '" + appId + "' はインストールされていません。");
            }
            return new ApiInvoker(application);
        }

        /// <summary>バージョン（"PublicVersion"、"PublicRevision"）。</summary>
        public IReadOnlyDictionary<string, string> Version => m_Application.Versions;

        public string GetSystemValue(string key)
        {
            if (!m_Application.SystemValues.TryGetValue(key, out var value))
            {
                throw new TormetoIntegratedException("システム値 '" + key + "' は存在しません。");
            }
            return value;
        }

        /// <summary>要求のアカウントでログオンし、データ領域を選んで要求を処理させます。</summary>
        public IIntegratedResult Call(IntegrationRequest request)
        {
            var account = request.Account ?? new IntegrationAccount();
            if (m_Session == null || m_Session.User.UserId != account.UserId || m_SessionPassword != account.Password || m_Session.DataArea != request.DataArea)
            {
                EndSession();
                var user = m_Application.Users.FirstOrDefault(u => u.UserId == account.UserId);
                if (user == null || !account.IntegratedSecurity && user.Password != account.Password)
                {
                    return IntegratedResult.Error("ASI-LGN-001", "ユーザーIDまたはパスワードが正しくありません。");
                }
                if (!m_Application.GetDataAreas(user).Exists(area => area.Name == request.DataArea))
                {
                    return IntegratedResult.Error("ASI-DTA-003", "データ領域 '" + request.DataArea + "' は存在しないか、使用できません。");
                }
                m_Session = new IntegrationSession(user) { DataArea = request.DataArea };
                m_SessionPassword = account.Password;
            }
            var verb = request.MethodName == "InvokeVerb" ? request.Verb : request.MethodName;
            return m_Application.Execute(m_Session, verb, request.Uri, request.Entity ?? request.Condition);
        }

        private void EndSession()
        {
            if (m_Session != null)
            {
                m_Application.EndSession(m_Session);
                m_Session = null;
            }
        }

        public void Dispose()
        {
            EndSession();
        }
    }
}
