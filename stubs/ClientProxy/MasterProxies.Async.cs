// Stand-in for the asynchronous forms (BeginXxx / EndXxx, the .NET asynchronous programming model) of the Pay server
// proxies of TORMETO.Pay.ClientProxy that the load helpers and load functions call: each Begin runs the proxy's own
// synchronous call on the thread pool and returns the task as the IAsyncResult; End waits for it and returns its result.
// Also the masters whose proxies the load code reaches and MasterProxies.cs does not hold: staff images, staff reservations,
// monthly wage input, and the staff lock that ShainOrderDateLoadFunction takes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace TORMETO.Pay.ClientProxy
{
    /// <summary>Begin/End の非同期呼び出し。</summary>
    internal static class AsyncCall
    {
        /// <summary>呼び出しをスレッドプールで始めます。終わったら callback を呼びます。</summary>
        public static IAsyncResult Begin<T>(Func<T> call, AsyncCallback callback, object state)
        {
            var source = new TaskCompletionSource<T>(state);
            Task.Run(() =>
            {
                try
                {
                    source.SetResult(call());
                }
                catch (Exception ex)
                {
                    source.SetException(ex);
                }
                callback?.Invoke(source.Task);
            });
            return source.Task;
        }

        /// <summary>呼び出しの終わりを待って結果を返します（呼び出しの例外はそのまま投げます）。</summary>
        public static T End<T>(IAsyncResult asyncResult)
        {
            return ((Task<T>)asyncResult).GetAwaiter().GetResult();
        }
    }

    public partial class CPKaisha
    {
        public IAsyncResult BeginGet(string callerId, bool isLock, AsyncCallback callback, object state) => AsyncCall.Begin(() => Get(callerId, isLock), callback, state);
        public BusinessEntityResult<BEKaisha> EndGet(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<BEKaisha>>(asyncResult);
        public IAsyncResult BeginGetCache(string callerId, AsyncCallback callback, object state) => AsyncCall.Begin(() => GetCache(callerId), callback, state);
        public BusinessEntityResult<BEKaisha> EndGetCache(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<BEKaisha>>(asyncResult);
        public IAsyncResult BeginGetCacheZennen(string callerId, AsyncCallback callback, object state) => AsyncCall.Begin(() => GetCacheZennen(callerId), callback, state);
        public BusinessEntityResult<BEKaisha> EndGetCacheZennen(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<BEKaisha>>(asyncResult);
    }

    public partial class CPBank
    {
        public IAsyncResult BeginFindBank(string callerId, BEBankCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => FindBank(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEBank>> EndFindBank(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEBank>>>(asyncResult);
        public IAsyncResult BeginFindBankBranch(string callerId, BEBankBranchCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => FindBankBranch(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEBankBranch>> EndFindBankBranch(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEBankBranch>>>(asyncResult);
        public IAsyncResult BeginFindAccount(string callerId, BEBankAccountCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => FindAccount(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEBankAccount>> EndFindAccount(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEBankAccount>>>(asyncResult);
    }

    public partial class CPBumon
    {
        public IAsyncResult BeginFind(string callerId, BEBumonCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEBumon>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEBumon>>>(asyncResult);
    }

    public partial class CPHokyu
    {
        public IAsyncResult BeginFind(string callerId, BEHokyuCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEHokyu>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEHokyu>>>(asyncResult);
    }

    public partial class CPKoumokuPtn
    {
        public IAsyncResult BeginFind(string callerId, BEKoumokuPtnCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEKoumokuPtn>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEKoumokuPtn>>>(asyncResult);
    }

    public partial class CPKoyoHoken
    {
        public IAsyncResult BeginFind(string callerId, BEKoyoHokenCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEKoyoHoken>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEKoyoHoken>>>(asyncResult);
    }

    public partial class CPKubunMokuteki
    {
        public IAsyncResult BeginFind(string callerId, BEKubunMokutekiCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEKubunMokuteki>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEKubunMokuteki>>>(asyncResult);
    }

    public partial class CPKyuyoTaikei
    {
        public IAsyncResult BeginFind(string callerId, BEKyuyoTaikeiCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEKyuyoTaikei>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEKyuyoTaikei>>>(asyncResult);
    }

    public partial class CPNoufu
    {
        public IAsyncResult BeginFind(string callerId, BENoufuCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BENoufu>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BENoufu>>>(asyncResult);
    }

    public partial class CPShainInformation
    {
        public IAsyncResult BeginFind(string callerId, BEShainInformationCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEShainInformation>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEShainInformation>>>(asyncResult);
        public IAsyncResult BeginFindZennen(string callerId, BEShainInformationCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => FindZennen(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEShainInformation>> EndFindZennen(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEShainInformation>>>(asyncResult);
    }

    public partial class CPShakaiHoken
    {
        public IAsyncResult BeginFind(string callerId, BEShakaiHokenCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEShakaiHoken>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEShakaiHoken>>>(asyncResult);
    }

    public partial class CPShuyaku
    {
        public IAsyncResult BeginFind(string callerId, BEShuyakuCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEShuyaku>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEShuyaku>>>(asyncResult);
    }

    public partial class CPSikyubi
    {
        public IAsyncResult BeginFind(string callerId, BESikyubiCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BESikyubi>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BESikyubi>>>(asyncResult);
    }

    public partial class CPTsukinhiHikazei
    {
        public IAsyncResult BeginGet(string callerId, bool isLock, AsyncCallback callback, object state) => AsyncCall.Begin(() => Get(callerId, isLock), callback, state);
        public BusinessEntityResult<List<BETsukinhiHikazei>> EndGet(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BETsukinhiHikazei>>>(asyncResult);
        public IAsyncResult BeginGetCache(string callerId, AsyncCallback callback, object state) => AsyncCall.Begin(() => GetCache(callerId), callback, state);
        public BusinessEntityResult<List<BETsukinhiHikazei>> EndGetCache(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BETsukinhiHikazei>>>(asyncResult);
    }

    public partial class CPYakushoku
    {
        public IAsyncResult BeginFind(string callerId, BEYakushokuCondition condition, AsyncCallback callback, object state) => AsyncCall.Begin(() => Find(callerId, condition), callback, state);
        public BusinessEntityResult<List<BEYakushoku>> EndFind(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<List<BEYakushoku>>>(asyncResult);
    }

    public partial class CPYubin
    {
        public IAsyncResult BeginGet(string callerId, bool isLock, AsyncCallback callback, object state) => AsyncCall.Begin(() => Get(callerId, isLock), callback, state);
        public BusinessEntityResult<BEYubin> EndGet(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<BEYubin>>(asyncResult);
        public IAsyncResult BeginGetCache(string callerId, AsyncCallback callback, object state) => AsyncCall.Begin(() => GetCache(callerId), callback, state);
        public BusinessEntityResult<BEYubin> EndGetCache(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<BEYubin>>(asyncResult);
    }

    public partial class CPYukyuFuyoName
    {
        public IAsyncResult BeginGet(string callerId, bool isLock, AsyncCallback callback, object state) => AsyncCall.Begin(() => Get(callerId, isLock), callback, state);
        public BusinessEntityResult<BEYukyuFuyoName> EndGet(IAsyncResult asyncResult) => AsyncCall.End<BusinessEntityResult<BEYukyuFuyoName>>(asyncResult);
    }
}
