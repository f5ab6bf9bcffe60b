// Stand-in for TORMETO.ApplicationIntegration, the maker's library through which one product reaches another that is
// installed on the same machine (here the HR application "Jk"): IntegrationFactory finds the registered applications
// and creates an IntegratedApplication, which logs on with an account, selects a data area and sends URIs with entity
// XML. The applications themselves are in-memory stand-ins registered in IntegrationRegistry (see JkApplication.cs);
// everything they answer was stored by earlier calls or put in by the host's data file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TORMETO.BaseFramework;

namespace TORMETO.ApplicationIntegration
{
    /// <summary>連携処理の結果の状態。</summary>
    public enum IntegratedStatus
    {
        Normal,
        Error,
    }

    /// <summary>連携処理の結果。</summary>
    public interface IIntegratedResult
    {
        IntegratedStatus Status { get; }
        string ErrorCode { get; }
        string ErrorMessage { get; }
        /// <summary>結果の値（エンティティの XML など）。</summary>
        string BusinessValue { get; }
    }

    /// <summary>連携処理の結果。</summary>
    public partial class IntegratedResult : IIntegratedResult
    {
        public IntegratedStatus Status { get; private set; }
        public string ErrorCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public string BusinessValue { get; private set; }

        public static IntegratedResult Normal(string businessValue)
        {
            return new IntegratedResult { Status = IntegratedStatus.Normal, BusinessValue = businessValue };
        }

        public static IntegratedResult Error(string errorCode, string errorMessage, string businessValue = null)
        {
            return new IntegratedResult { Status = IntegratedStatus.Error, ErrorCode = errorCode, ErrorMessage = errorMessage, BusinessValue = businessValue };
        }
    }

    /// <summary>連携先アプリケーション。</summary>
    public partial interface IIntegratedApplication : IDisposable
    {
        string ProgramId { get; set; }
        string ProgramName { get; set; }
        IIntegratedResult LogOnSystem();
        IIntegratedResult LogOffSystem();
        IIntegratedResult FindDataArea();
        IIntegratedResult SelectDataArea(string dataAreaName);
        string GetSystemValue(string key);
        string GetVersion(string type);
        IIntegratedResult Create(string uri, string entity);
        IIntegratedResult Modify(string uri, string entity);
        IIntegratedResult Erase(string uri, string entity);
        IIntegratedResult Find(string uri);
        IIntegratedResult FindByCondition(string uri, string condition);
        IIntegratedResult InvokeVerb(string verb, string uri, string condition);
    }

    /// <summary>連携先へログオンするアカウント。</summary>
    [Serializable]
    public partial class IntegrationAccount
    {
        public string UserId { get; set; }
        public string Password { get; set; }
        /// <summary>Windows 認証（パスワードを照合しない）か。</summary>
        public bool IntegratedSecurity { get; set; }
    }

    /// <summary>連携先アプリケーションが返す例外。</summary>
    public partial class TormetoIntegratedException : TormetoException
    {
        public TormetoIntegratedException(string message) : base(message) { }
    }

    /// <summary>データのページ分割取得の情報。</summary>
    public partial class BEArrayPagination
    {
        public int TotalListCount { get; set; }
        public string SnapshotId { get; set; }
    }

    /// <summary>連携の開始と終了を行うファクトリ。</summary>
    public partial class IntegrationFactory : IDisposable
    {
        /// <summary>連携先アプリケーションの識別タグ。</summary>
        private const string IdentifierTag = "<XARC>";

        /// <summary>連携先のアプリケーションID。</summary>
        public string AppId { get; set; }

        /// <summary>連携元のプロセスID。</summary>
        public int IntegratedProcessId { get; set; }

        /// <summary>登録されているアプリケーション。</summary>
        public partial class RegApp
        {
            public string AppId { get; set; }
        }

        /// <summary>アプリケーションIDに一致する登録済みアプリケーションの一覧を返します（ID の前の識別タグは読み飛ばします）。</summary>
        public IIntegratedResult FindIntegratedApplications(string appId)
        {
            string id = appId != null && appId.StartsWith(IdentifierTag) ? appId.Substring(IdentifierTag.Length) : appId;
            var apps = IntegrationRegistry.Applications.Where(app => app.AppId == id)
                .Select(app => new RegApp { AppId = app.AppId, AppName = app.AppName, Edition = app.Edition }).ToList();
            return IntegratedResult.Normal(IntegrationHelper.SerializeToXml(apps));
        }

        /// <summary>連携先アプリケーションのインスタンスを作ります。登録されていなければ例外です。</summary>
        public IIntegratedApplication CreateApplication()
        {
            var app = IntegrationRegistry.Find(AppId);
            if (app == null)
            {
                throw new TormetoException("アプリケーション '" + AppId + "' は登録されていません。");
            }
            return new IntegratedApplication(app);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>連携先アプリケーションのインスタンス（1 つのログオンセッション）。</summary>
    public partial class IntegratedApplication : IIntegratedApplication
    {
        private readonly RegisteredApplication m_Application;
        private IntegrationSession m_Session;

        internal IntegratedApplication(RegisteredApplication application)
        {
            m_Application = application;
        }

        public string UserId { get; set; }
        public string Password { get; set; }
        public bool IntegratedSecurity { get; set; }
        public string ProgramId { get; set; }
        public string ProgramName { get; set; }

        public void SetIntegratedAccount(IntegrationAccount account)
        {
            UserId = account.UserId;
            Password = account.Password;
            IntegratedSecurity = account.IntegratedSecurity;
        }

        public IIntegratedResult LogOnSystem()
        {
            var user = m_Application.Users.FirstOrDefault(u => u.UserId == UserId);
            if (user == null || !IntegratedSecurity && user.Password != Password)
            {
                return IntegratedResult.Error("ASI-LGN-001", "ユーザーIDまたはパスワードが正しくありません。");
            }
            m_Session = new IntegrationSession(user);
            return FindDataArea();
        }

        public IIntegratedResult LogOffSystem()
        {
            if (m_Session != null)
            {
                m_Application.EndSession(m_Session);
                m_Session = null;
            }
            return IntegratedResult.Normal(string.Empty);
        }

        public IIntegratedResult FindDataArea()
        {
            if (m_Session == null)
            {
                return NotLoggedOn();
            }
            return IntegratedResult.Normal(IntegrationHelper.SerializeToXml(m_Application.GetDataAreas(m_Session.User)));
        }

        public IIntegratedResult SelectDataArea(string dataAreaName)
        {
            if (m_Session == null)
            {
                return NotLoggedOn();
            }
            if (!m_Application.GetDataAreas(m_Session.User).Exists(area => area.Name == dataAreaName))
            {
                return IntegratedResult.Error("ASI-DTA-003", "データ領域 '" + dataAreaName + "' は存在しないか、使用できません。");
            }
            m_Session.DataArea = dataAreaName;
            return IntegratedResult.Normal(string.Empty);
        }

        public string GetSystemValue(string key)
        {
            if (!m_Application.SystemValues.TryGetValue(key, out var value))
            {
                throw new TormetoIntegratedException("システム値 '" + key + "' は存在しません。");
            }
            return value;
        }

        public string GetVersion(string type)
        {
            return m_Application.Versions.TryGetValue(type, out var version) ? version : string.Empty;
        }

        public IIntegratedResult Create(string uri, string entity) => Execute("Create", uri, entity);

        public IIntegratedResult Modify(string uri, string entity) => Execute("Modify", uri, entity);

        public IIntegratedResult Erase(string uri, string entity) => Execute("Erase", uri, entity);

        public IIntegratedResult Find(string uri) => Execute("Find", uri, null);

        public IIntegratedResult FindByCondition(string uri, string condition) => Execute("FindByCondition", uri, condition);

        public IIntegratedResult InvokeVerb(string verb, string uri, string condition) => Execute(verb, uri, condition);

        private IIntegratedResult Execute(string verb, string uri, string body)
        {
            if (m_Session == null)
            {
                return NotLoggedOn();
            }
            if (string.IsNullOrEmpty(m_Session.DataArea) && m_Application.NeedsDataArea(uri))
            {
                return IntegratedResult.Error("ASI-DTA-001", "データ領域が選択されていません。");
            }
            return m_Application.Execute(m_Session, verb, uri, body);
        }

        private static IIntegratedResult NotLoggedOn()
        {
            return IntegratedResult.Error("ASI-LGN-002", "ログオンしていません。");
        }

        public void Dispose()
        {
            LogOffSystem();
        }
    }

    /// <summary>連携先アプリケーションのユーザー。</summary>
    public partial class IntegrationUser
    {
        public string UserId { get; set; }
        public string Password { get; set; }
        public string UserName { get; set; }
        /// <summary>組み込みユーザー（連携用に作成されたユーザー）か。</summary>
        public bool IsBuiltin { get; set; }
        /// <summary>使用できるデータ領域（空ならすべて）。</summary>
        public List<string> DataAreas { get; set; } = new List<string>();
    }

    /// <summary>ログオン中のセッション。</summary>
    public partial class IntegrationSession
    {
        private static int s_LastId;

        internal IntegrationSession(IntegrationUser user)
        {
            Id = Interlocked.Increment(ref s_LastId);
            User = user;
        }

        public int Id { get; }
        public IntegrationUser User { get; }
        public string DataArea { get; internal set; }
    }

    /// <summary>連携先として登録されるアプリケーション（インストールされている製品の代わり）。</summary>
    public abstract partial class RegisteredApplication
    {
        public string AppId { get; set; }
        /// <summary>バージョン（"PublicVersion"、"PublicRevision"）。</summary>
        public Dictionary<string, string> Versions { get; } = new Dictionary<string, string>();
        /// <summary>システム値（"SystemAreaIdentity.Internal" など）。</summary>
        public Dictionary<string, string> SystemValues { get; } = new Dictionary<string, string>();
        public List<IntegrationUser> Users { get; } = new List<IntegrationUser>();

        /// <summary>ユーザーが使用できるデータ領域。</summary>
        public abstract List<BECommonDataArea> GetDataAreas(IntegrationUser user);

        /// <summary>データ領域を選択したセッションからの要求を処理します。</summary>
        public abstract IIntegratedResult Execute(IntegrationSession session, string verb, string uri, string body);

        /// <summary>ログオフしたセッションが持っていたものを解放します。</summary>
        public virtual void EndSession(IntegrationSession session)
        {
        }
    }

    /// <summary>An in-memory application (Jk, Mn) made of named data areas: adds, finds and lists them, and releases what an
    /// ended session held in each.</summary>
    public abstract class DataAreaApplication<TArea> : RegisteredApplication where TArea : class
    {
        private readonly Dictionary<string, TArea> m_DataAreas = new Dictionary<string, TArea>();

        /// <summary>Adds an empty data area (or returns the one with the name).</summary>
        public TArea AddDataArea(string name)
        {
            lock (m_DataAreas)
            {
                if (!m_DataAreas.TryGetValue(name, out var area))
                {
                    area = NewDataArea(name);
                    m_DataAreas.Add(name, area);
                }
                return area;
            }
        }

        public TArea GetDataArea(string name)
        {
            lock (m_DataAreas)
            {
                return m_DataAreas.TryGetValue(name, out var area) ? area : null;
            }
        }

        public override List<BECommonDataArea> GetDataAreas(IntegrationUser user)
        {
            lock (m_DataAreas)
            {
                return m_DataAreas.Keys.Where(name => user.DataAreas.Count == 0 || user.DataAreas.Contains(name))
                    .Select(name => new BECommonDataArea { Name = name }).ToList();
            }
        }

        public override void EndSession(IntegrationSession session)
        {
            lock (m_DataAreas)
            {
                foreach (var area in m_DataAreas.Values)
                {
                    lock (area)
                    {
                        ReleaseSession(area, session.Id);
                    }
                }
            }
        }

        protected abstract TArea NewDataArea(string name);

        /// <summary>Releases the locks the session held in the data area.</summary>
        protected abstract void ReleaseSession(TArea area, int sessionId);
    }

    /// <summary>インストールされている（連携先として登録された）アプリケーション。</summary>
    public static partial class IntegrationRegistry
    {
        private static readonly List<RegisteredApplication> s_Applications = new List<RegisteredApplication>();

        public static IReadOnlyList<RegisteredApplication> Applications
        {
            get
            {
                lock (s_Applications)
                {
                    return s_Applications.ToList();
                }
            }
        }

        /// <summary>アプリケーションを登録します（同じIDのものは置き換えます）。</summary>
        public static void Register(RegisteredApplication application)
        {
            lock (s_Applications)
            {
                s_Applications.RemoveAll(app => app.AppId == application.AppId);
                s_Applications.Add(application);
            }
        }

        public static RegisteredApplication Find(string appId)
        {
            lock (s_Applications)
            {
                return s_Applications.FirstOrDefault(app => app.AppId == appId);
            }
        }

        /// <summary>すべての登録を消します。</summary>
        public static void Reset()
        {
            lock (s_Applications)
            {
                s_Applications.Clear();
            }
        }
    }
}
