// Stand-in for CachedList<T> / ICachedList / CachedListEventArgs<T> of the maker's framework
// (TORMETO.BaseFramework.ClientProxy): a client-side cache of one master. Sync raises Retrieve with the newest update
// time the cache holds (all items on the first sync); the handler fetches from the server and hands back the items it got, which
// the list merges into its cache by Id and keeps in the order of ItemComparison.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace TORMETO.BaseFramework.ClientProxy
{
    public class CachedListEventArgs<T> : EventArgs
    {
        internal CachedListEventArgs(DateTime lastCachedTime, bool isAllItemsRequired)
        {
            LastCachedTime = lastCachedTime;
            IsAllItemsRequired = isAllItemsRequired;
        }

        /// <summary>前回同期した時刻。</summary>
        public DateTime LastCachedTime { get; }
        /// <summary>全件の取得が必要かどうか（初回）。</summary>
        public bool IsAllItemsRequired { get; }
        /// <summary>取得の結果。</summary>
        public BusinessResult Result { get; set; }
        /// <summary>取得した項目（キャッシュにマージされます）。</summary>
        public List<T> Items { get; set; }
    }

    public interface ICachedList
    {
        BusinessResult Sync();
        IAsyncResult BeginSync(AsyncCallback callback, object state);
        BusinessResult EndSync(IAsyncResult asyncResult);
    }

    public partial class CachedList<T> : ICachedList
    {
        private static readonly PropertyInfo s_Id = typeof(T).GetProperty("Id");
        private static readonly PropertyInfo s_UpdateTime = typeof(T).GetProperty("UpdateTime");
        private readonly List<T> m_Items = new List<T>();
        private DateTime? m_LastCachedTime;

        public event Action<object, CachedListEventArgs<T>> Retrieve;

        /// <summary>項目の並び順。</summary>
        public Comparison<T> ItemComparison { get; set; }

        public T this[int index]
        {
            get
            {
                lock (m_Items)
                {
                    return m_Items[index];
                }
            }
        }

        public List<T> ToList()
        {
            lock (m_Items)
            {
                return new List<T>(m_Items);
            }
        }

        public BusinessResult Sync()
        {
            var startTime = DateTime.Now;
            var e = new CachedListEventArgs<T>(m_LastCachedTime ?? DateTime.MinValue, m_LastCachedTime == null);
            Retrieve?.Invoke(this, e);
            var result = e.Result ?? new BusinessResult();
            if (result.Status != BusinessStatus.Success)
            {
                return result;
            }
            lock (m_Items)
            {
                foreach (var item in e.Items ?? new List<T>())
                {
                    int index = s_Id == null ? -1 : m_Items.FindIndex(i => Equals(s_Id.GetValue(i), s_Id.GetValue(item)));
                    if (index >= 0)
                    {
                        m_Items[index] = item;
                    }
                    else
                    {
                        m_Items.Add(item);
                    }
                }
                if (ItemComparison != null)
                {
                    m_Items.Sort(ItemComparison);
                }
            }
            // 次回は、受け取った行の最新の更新時刻（更新時刻を持たない項目は同期を始めた時刻）より後を取得します
            var times = (e.Items ?? new List<T>()).Where(_ => s_UpdateTime != null).Select(i => (DateTime)s_UpdateTime.GetValue(i)).ToList();
            m_LastCachedTime = times.Count > 0 ? new[] { times.Max(), m_LastCachedTime ?? DateTime.MinValue }.Max() : (m_LastCachedTime ?? startTime);
            return result;
        }

        public IAsyncResult BeginSync(AsyncCallback callback, object state)
        {
            var task = Task.Factory.StartNew(_ => Sync(), state);
            if (callback != null)
            {
                task.ContinueWith(t => callback(t));
            }
            return task;
        }

        public BusinessResult EndSync(IAsyncResult asyncResult)
        {
            return ((Task<BusinessResult>)asyncResult).Result;
        }
    }
}
