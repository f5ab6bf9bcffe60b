// Stand-in for the Pay server that the TORMETO.Pay.ClientProxy proxies (CPxxxFactory.Create()) call: one in-memory
// store shared by every proxy. Tables of entities keyed by Id (create assigns the Id and the update time, modify
// checks the update time, erase removes) and record locks that conflict between callers.
// Everything it returns was stored earlier by a proxy call or by the host's data file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClientProxy
{
    /// <summary>The in-memory Pay server.</summary>
    public static partial class PayServer
    {
        private static readonly object s_Sync = new object();
        private static readonly Dictionary<Type, object> s_Tables = new Dictionary<Type, object>();
        private static readonly Dictionary<string, string> s_RecordLocks = new Dictionary<string, string>();
        private static long s_Clock;

        /// <summary>Empties every table and releases every lock.</summary>
        public static void Reset()
        {
            lock (s_Sync)
            {
                s_Tables.Clear();
                s_RecordLocks.Clear();
            }
        }

        /// <summary>The table of one entity type.</summary>
        public static PayTable<T> Table<T>() where T : class
        {
            lock (s_Sync)
            {
                if (!s_Tables.TryGetValue(typeof(T), out var table))
                {
                    table = new PayTable<T>();
                    s_Tables.Add(typeof(T), table);
                }
                return (PayTable<T>)table;
            }
        }

        /// <summary>A strictly increasing update time.</summary>
        internal static DateTime NextTime()
        {
            lock (s_Sync)
            {
                var now = DateTime.Now.Ticks;
                s_Clock = Math.Max(s_Clock + TimeSpan.TicksPerMillisecond, now);
                return new DateTime(s_Clock);
            }
        }

        /// <summary>
        /// Locks the records of a table for a caller. A record another caller holds is a conflict: nothing is locked
        /// and the ids held elsewhere are returned.
        /// </summary>
        public static List<int> LockRecords(string callerId, string tableName, IEnumerable<int> ids)
        {
            lock (s_Sync)
            {
                var keys = ids.Select(id => tableName + "#" + id).ToList();
                var conflicts = keys.Where(k => s_RecordLocks.TryGetValue(k, out var holder) && holder != callerId)
                    .Select(k => int.Parse(k.Substring(k.IndexOf('#') + 1))).ToList();
                if (conflicts.Count == 0)
                {
                    keys.ForEach(k => s_RecordLocks[k] = callerId);
                }
                return conflicts;
            }
        }

        /// <summary>Releases every record lock of a caller.</summary>
        public static void UnlockRecords(string callerId)
        {
            lock (s_Sync)
            {
                foreach (var key in s_RecordLocks.Where(p => p.Value == callerId).Select(p => p.Key).ToList())
                {
                    s_RecordLocks.Remove(key);
                }
            }
        }

        /// <summary>A deep copy, so that callers never share the stored objects.</summary>
        public static T Copy<T>(T entity)
        {
            if (entity == null)
            {
                return entity;
            }
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, entity);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }

    /// <summary>One table of the Pay server: entities of one type keyed by their Id property.</summary>
    public partial class PayTable<T> where T : class
    {
        private static readonly PropertyInfo s_Id = typeof(T).GetProperty("Id");
        private static readonly PropertyInfo s_UpdateTime = typeof(T).GetProperty("UpdateTime");
        private readonly List<T> m_Rows = new List<T>();

        /// <summary>Copies of the rows that match (all rows when no predicate is given), in Id order.</summary>
        public List<T> Find(Func<T, bool> predicate = null)
        {
            lock (m_Rows)
            {
                return m_Rows.Where(predicate ?? (_ => true)).OrderBy(GetId).Select(PayServer.Copy).ToList();
            }
        }

        /// <summary>A copy of the row with the Id, or null.</summary>
        public T Get(int id)
        {
            return Find(row => GetId(row) == id).FirstOrDefault();
        }

        /// <summary>Stores a new row: assigns the next Id (unless it has one) and the update time. Returns the stored copy.</summary>
        public T Create(T entity)
        {
            lock (m_Rows)
            {
                var row = PayServer.Copy(entity);
                if (GetId(row) == 0)
                {
                    s_Id.SetValue(row, m_Rows.Count == 0 ? 1 : m_Rows.Max(GetId) + 1);
                }
                s_UpdateTime?.SetValue(row, PayServer.NextTime());
                m_Rows.RemoveAll(r => GetId(r) == GetId(row));
                m_Rows.Add(row);
                return PayServer.Copy(row);
            }
        }

        /// <summary>
        /// Replaces the row with the same Id. When the entity carries an update time that differs from the stored one,
        /// the row was changed by someone else: UpdateConflict. A missing row: Error.
        /// </summary>
        public BusinessStatus Modify(T entity, out T stored)
        {
            lock (m_Rows)
            {
                stored = null;
                int index = m_Rows.FindIndex(r => GetId(r) == GetId(entity));
                if (index < 0)
                {
                    return BusinessStatus.Error;
                }
                if (s_UpdateTime != null)
                {
                    var given = (DateTime)s_UpdateTime.GetValue(entity);
                    if (given != default(DateTime) && given != (DateTime)s_UpdateTime.GetValue(m_Rows[index]))
                    {
                        return BusinessStatus.UpdateConflict;
                    }
                }
                var row = PayServer.Copy(entity);
                s_UpdateTime?.SetValue(row, PayServer.NextTime());
                m_Rows[index] = row;
                stored = PayServer.Copy(row);
                return BusinessStatus.Success;
            }
        }

        /// <summary>Removes the row with the Id; false when there is none.</summary>
        public bool Erase(int id)
        {
            lock (m_Rows)
            {
                return m_Rows.RemoveAll(r => GetId(r) == id) > 0;
            }
        }

        private static int GetId(T row) => (int)s_Id.GetValue(row);
    }
}
