// Stand-in for the HR application "Jk" as TORMETO.ApplicationIntegration reaches it: one in-memory application with
// data areas, each holding the masters that the Pay client tools address by URI (JPComp / BasicInfo, OrgHistory,
// JPOrg, MasterKind, MasterData, PayItemName, JPStaff, JPStaffImage, JPMasterSync, PayIntegrationSetting,
// StaffSyncInfo) and the program and record locks (JkProgramLock, Lock / Unlock / LockAll verbs). It reads the entity
// XML the accessors send and answers with entity XML: create assigns the id and the update time, find and
// find-by-condition filter what is stored, modify and erase change it, sync ids are kept per master, locks held by
// another session conflict. Nothing is canned: everything it returns was stored by earlier calls or by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.ApplicationIntegration
{
    /// <summary>The in-memory Jk application.</summary>
    public partial class JkApplication : DataAreaApplication<JkDataArea>
    {
        protected override JkDataArea NewDataArea(string name) => new JkDataArea(name) { Application = this };

        protected override void ReleaseSession(JkDataArea area, int sessionId) => area.ReleaseSession(sessionId);

        public override IIntegratedResult Execute(IntegrationSession session, string verb, string uri, string body)
        {
            var area = GetDataArea(session.DataArea);
            lock (area)
            {
                return area.Execute(session, verb, new JkRequest(uri), body);
            }
        }
    }

    /// <summary>A URI of the Jk API: the resource and its query parameters.</summary>
    internal sealed class JkRequest
    {
        private readonly Dictionary<string, string> m_Query = new Dictionary<string, string>();

        public JkRequest(string uri)
        {
            int question = uri.IndexOf('?');
            Resource = question < 0 ? uri : uri.Substring(0, question);
            if (question >= 0)
            {
                foreach (var pair in uri.Substring(question + 1).Split('&'))
                {
                    int equal = pair.IndexOf('=');
                    if (equal > 0)
                    {
                        m_Query[pair.Substring(0, equal)] = pair.Substring(equal + 1);
                    }
                }
            }
        }

        public string Resource { get; }

        public string Get(string name) => m_Query.TryGetValue(name, out var value) ? value : null;

        public bool GetBool(string name) => string.Equals(Get(name), "True", StringComparison.OrdinalIgnoreCase);

        public int GetInt(string name, int defaultValue) => int.TryParse(Get(name), out var value) ? value : defaultValue;
    }

    /// <summary>The answer to a request that cannot be carried out.</summary>
    internal sealed class JkError : Exception
    {
        public JkError(string code, string message, string value = null) : base(message)
        {
            Code = code;
            Value = value;
        }

        public string Code { get; }
        public string Value { get; }
    }

    /// <summary>One table of a data area: entity elements of one kind keyed by Id.</summary>
    internal sealed class JkTable
    {
        internal JkTable(string resource, string elementName)
        {
            Resource = resource;
            ElementName = elementName;
        }

        public string Resource { get; }
        public string ElementName { get; }
        public List<XElement> Rows { get; } = new List<XElement>();

        /// <summary>Copies of the stored rows.</summary>
        public List<XElement> All() => Rows.Select(row => new XElement(row)).ToList();

        internal XElement Get(int id) => Rows.FirstOrDefault(row => JkXml.Int(row, "Id") == id);

        internal int NextId() => Rows.Count == 0 ? 1 : Rows.Max(row => JkXml.Int(row, "Id")) + 1;
    }

    /// <summary>One data area of the Jk application (one company's data).</summary>
    public sealed partial class JkDataArea
    {
        private const int PostMasterKindNumber = 27;

        private static readonly (string Element, JPIntegrationMasterType Type)[] s_StaffSyncIds =
        {
            ("JPMasterSyncId_Basic", JPIntegrationMasterType.Staff), ("JPMasterSyncId_Work", JPIntegrationMasterType.StaffWork),
            ("JPMasterSyncId_FaceImage", JPIntegrationMasterType.FaceImage), ("JPMasterSyncId_Belong", JPIntegrationMasterType.StaffBelong),
            ("JPMasterSyncId_Address", JPIntegrationMasterType.StaffAddress), ("JPMasterSyncId_MapImage", JPIntegrationMasterType.MapImage),
            ("JPMasterSyncId_Pay", JPIntegrationMasterType.StaffPay), ("JPMasterSyncId_Shaho", JPIntegrationMasterType.StaffShaho),
            ("JPMasterSyncId_Family", JPIntegrationMasterType.StaffFamily),
        };

        /// <summary>The elements of BEJPStaff that each target item group (StaffTargetItemGroupType) covers.</summary>
        private static readonly Dictionary<string, string[]> s_StaffGroups = new Dictionary<string, string[]>
        {
            ["Personal"] = new[] { "Code", "Personal" },
            ["Work"] = new[] { "Work" },
            ["Change"] = new[] { "ChangeList" },
            ["Address"] = new[] { "AddressList" },
            ["ImageIndex"] = new[] { "ImageIndexList", "ImageAnnex" },
            ["Pay"] = new[] { "PayList" },
            ["Shaho"] = new[] { "Shaho" },
            ["Family"] = new[] { "FamilyList" },
            ["Layoff"] = new[] { "LayoffList" },
            ["AccessLimit"] = new[] { "AccessLimitList" },
        };

        private readonly Dictionary<string, JkTable> m_Tables = new Dictionary<string, JkTable>();
        private readonly List<XElement> m_Sync = new List<XElement>();
        private readonly List<LockEntry> m_Locks = new List<LockEntry>();
        private readonly List<ProgramLockEntry> m_ProgramLocks = new List<ProgramLockEntry>();
        private readonly Dictionary<string, List<XElement>> m_Snapshots = new Dictionary<string, List<XElement>>();
        private readonly Dictionary<int, XElement> m_StaffSyncResults = new Dictionary<int, XElement>();
        private int m_LastLockId;
        private long m_Clock;

        internal JkDataArea(string name)
        {
            Name = name;
            foreach (var (resource, element) in new[]
            {
                ("JPComp", "BEJPComp"), ("OrgHistory", "BEOrgHistory"), ("JPOrg", "BEJPOrg"), ("MasterKind", "BEMasterKind"),
                ("MasterData", "BEMasterData"), ("PayItemName", "BEPayItemName"), ("JPStaff", "BEJPStaff"),
                ("JPStaffImage", "BEJPStaffImage"), ("PayIntegrationSetting", "BEPayIntegrationSetting"),
            })
            {
                m_Tables.Add(resource, new JkTable(resource, element));
            }
        }

        public string Name { get; }

        /// <summary>The table of a resource (JPOrg, JPStaff, ...).</summary>
        private JkTable Table(string resource) => m_Tables[resource];

        /// <summary>
        /// Puts entities into a table as the host's data file gives them (one entity or an ArrayOf list): entities
        /// without an id get the next one, every entity gets an update time, their sync ids are recorded.
        /// </summary>
        public void Load(string resource, string entityXml)
        {
            var root = XElement.Parse(entityXml);
            foreach (var entity in root.Name.LocalName.StartsWith("ArrayOf") ? root.Elements().ToList() : new List<XElement> { root })
            {
                Store(Table(resource), Strip(entity), create: true);
            }
        }

        /// <summary>Records a program lock that another client holds (e.g. a Jk user working in a program).</summary>
        public void AddProgramLock(string programId, string programName, string userId, string userName, string computerName)
        {
            m_ProgramLocks.Add(new ProgramLockEntry
            {
                Id = ++m_LastLockId, SessionId = 0, ProgramId = programId, ProgramName = programName, UserId = userId,
                UserName = userName, ComputerName = computerName, UpdateTime = NextTime(),
            });
        }

        /// <summary>The program locks held now, as "ProgramId: ProgramName (UserId)".</summary>
        public List<string> ProgramLocks() => m_ProgramLocks.Select(l => l.ProgramId + ": " + l.ProgramName + " (" + l.UserId + ")").ToList();

        internal void ReleaseSession(int sessionId)
        {
            m_Locks.RemoveAll(l => l.SessionId == sessionId);
            m_ProgramLocks.RemoveAll(l => l.SessionId == sessionId);
        }

        internal IIntegratedResult Execute(IntegrationSession session, string verb, JkRequest request, string body)
        {
            try
            {
                return IntegratedResult.Normal(Dispatch(session, verb, request, Parse(body)));
            }
            catch (JkError error)
            {
                return IntegratedResult.Error("JK-" + request.Resource + "-" + error.Code, error.Message, error.Value);
            }
        }

        private string Dispatch(IntegrationSession session, string verb, JkRequest request, XElement body)
        {
            string resource = request.Resource;
            switch (resource + "/" + verb)
            {
                case "JPComp/Find":
                case "PayIntegrationSetting/Find":
                    return Serialize(Single(resource));
                case "JPComp/Lock":
                case "PayIntegrationSetting/Lock":
                    return LockSingle(session, request, resource);
                case "BasicInfo/Modify":
                    return Serialize(ModifyEntity(session, Table("JPComp"), body));
                case "PayIntegrationSetting/Modify":
                    return Serialize(ModifyEntity(session, Table(resource), body));
                case "OrgHistory/Find":
                    return SerializeList("BEOrgHistory", Table(resource).All().OrderBy(h => JkXml.Int(h, "StartDate")));
                case "OrgHistory/Lock":
                    return LockTable(session, request, resource, request.GetInt("ModificationTargetHistoryId", 0));
                case "JPComp/Unlock":
                case "OrgHistory/Unlock":
                case "MasterKind/Unlock":
                case "PayItemName/Unlock":
                case "JPStaff/Unlock":
                case "PayIntegrationSetting/Unlock":
                    return Unlock(session, body);
                case "MasterKind/Find":
                case "MasterKind/FindByCondition":
                    return SerializeList("BEMasterKind", FindMasterKind(body));
                case "MasterKind/Lock":
                case "PayItemName/Lock":
                case "JPStaff/Lock":
                    return LockRows(session, request, Table(resource), body);
                case "JPStaff/LockAll":
                    return LockAllStaff(session, request);
                case "MasterData/FindByCondition":
                case "PayItemName/Find":
                case "PayItemName/FindByCondition":
                case "JPOrg/FindByCondition":
                case "JPStaff/Find":
                case "JPStaff/FindByCondition":
                    return FindRows(request, Table(resource), body);
                case "MasterData/Create":
                case "PayItemName/Create":
                case "JPOrg/Create":
                case "JPStaff/Create":
                case "JPStaffImage/Create":
                    return Write(session, request, Table(resource), body, CreateEntity);
                case "MasterData/Modify":
                case "PayItemName/Modify":
                case "JPOrg/Modify":
                case "JPStaff/Modify":
                case "JPStaffImage/Modify":
                    return Write(session, request, Table(resource), body, ModifyEntity);
                case "MasterData/ChangeCode":
                case "PayItemName/ChangeCode":
                case "JPOrg/ChangeCode":
                case "JPStaff/ChangeCode":
                    return Write(session, request, Table(resource), body, ChangeCode);
                case "MasterData/Erase":
                case "PayItemName/Erase":
                case "JPOrg/Erase":
                case "JPStaff/Erase":
                    foreach (var entity in Items(body))
                    {
                        EraseEntity(session, Table(resource), entity);
                    }
                    return string.Empty;
                case "JPStaffImage/Erase":
                    return JkXml.Time(EraseImage(session, body));
                case "MasterData/CheckReferred":
                case "PayItemName/CheckReferred":
                case "JPOrg/CheckReferred":
                case "JPStaff/CheckReferred":
                    return CheckReferred(request);
                case "JPOrg/BatchUpdate":
                    return BatchUpdateOrg(session, request.GetInt("OrgHistoryId", 0), body);
                case "JPStaff/BatchUpdate_KaigoHokenSettei":
                    return UpdateKaigoHokenSettei(session);
                case "JPStaffImage/Find":
                    return SerializeList("BEJPStaffImage", FindImages(request));
                case "JPStaffImage/GetImageHash":
                    return SerializeList("BEJPStaffImage", FindImageHashes(request, body));
                case "JPMasterSync/FindByCondition":
                    return SerializeList("BEIntegrationMasterSync", FindSync(body));
                case "JPMasterSync/Modify":
                    return SerializeList("BEIntegrationMasterSync", Items(body).Select(row => PutSync(row, request.GetBool("AutoSetUpdateTime"))).ToList());
                case "JPMasterSync/BatchUpdate":
                    return BatchUpdateSync(body);
                case "JkProgramLock/Start":
                    return StartProgram(session, request);
                case "JkProgramLock/End":
                    m_ProgramLocks.RemoveAll(l => l.Id == request.GetInt("Id", 0));
                    return string.Empty;
                case "StaffSyncInfo/GetStaffSyncInfo":
                    return GetStaffSyncInfo(body);
                case "StaffSyncInfo/Sync":
                    return SyncStaff(body);
                case "Session/CheckSessionlessConstraint":
                    return CheckSessionlessConstraint();
                default:
                    throw new JkError("001", "'" + resource + "' に対する '" + verb + "' は使用できません。");
            }
        }

        #region Entities

        private XElement Single(string resource)
        {
            var row = Table(resource).Rows.FirstOrDefault();
            if (row == null)
            {
                throw NotFound(resource);
            }
            return Read(Table(resource), row, null);
        }

        private string FindRows(JkRequest request, JkTable table, XElement condition)
        {
            string snapshotId = request.Get("SnapshotId");
            if (snapshotId != null)
            {
                if (!m_Snapshots.TryGetValue(snapshotId, out var snapshot))
                {
                    throw new JkError("003", "スナップショットが存在しません。");
                }
                int offset = request.GetInt("Offset", 0);
                int limit = request.GetInt("Limit", snapshot.Count);
                return SerializeList(table.ElementName, snapshot.Skip(offset).Take(limit));
            }
            var groups = StaffGroups(request);
            var rows = table.Rows.Where(row => Matches(table, row, condition)).OrderBy(row => JkXml.Int(row, "Id"))
                .Select(row => Read(table, row, groups)).ToList();
            if (request.GetBool("Pagination"))
            {
                snapshotId = Guid.NewGuid().ToString();
                m_Snapshots[snapshotId] = rows;
                return Serialize(new XElement("BEArrayPagination", new XElement("TotalListCount", rows.Count), new XElement("SnapshotId", snapshotId)));
            }
            return SerializeList(table.ElementName, rows);
        }

        /// <summary>Whether a stored row meets a find condition (BEXxxCondition; none = all rows).</summary>
        private bool Matches(JkTable table, XElement row, XElement condition)
        {
            if (condition == null)
            {
                return true;
            }
            var ids = JkXml.Ints(condition, "IdList");
            if (ids.Count > 0 && !ids.Contains(JkXml.Int(row, "Id")))
            {
                return false;
            }
            var codes = JkXml.Strings(condition, "CodeList");
            if (codes.Count > 0 && !codes.Contains(JkXml.Str(row, "Code")))
            {
                return false;
            }
            if (condition.Element("UpdateTimeFrom") != null)
            {
                var time = JkXml.ParseTime(JkXml.Str(row, "UpdateTime"));
                if (time < JkXml.ParseTime(JkXml.Str(condition, "UpdateTimeFrom")) || time > JkXml.ParseTime(JkXml.Str(condition, "UpdateTimeTo")))
                {
                    return false;
                }
            }
            switch (table.Resource)
            {
                case "MasterData":
                    var kind = Table("MasterKind").Get(JkXml.Int(row, "MasterKindId"));
                    var kindNumbers = JkXml.Ints(condition, "MasterKindDefinitionNumberList");
                    int kindId = JkXml.Int(condition, "MasterKindId", -1);
                    return (kindId < 0 || kindId == JkXml.Int(row, "MasterKindId"))
                        && (kindNumbers.Count == 0 || kind != null && kindNumbers.Contains(JkXml.Int(kind, "SystemDefinitionNumber")));
                case "JPOrg":
                    int id = JkXml.Int(condition, "Id", -1);
                    int oldId = JkXml.Int(condition, "OldId", -1);
                    int useDate = JkXml.Int(condition, "UseDate", 0);
                    if (id >= 0 && JkXml.Int(row, "Id") != id || oldId >= 0 && JkXml.Int(row, "OldId") != oldId)
                    {
                        return false;
                    }
                    var history = Table("OrgHistory").Get(JkXml.Int(row, "OrgHistoryId"));
                    return useDate == 0 || history != null && JkXml.Int(history, "StartDate") <= useDate
                        && (JkXml.Int(history, "EndDate") == 0 || useDate <= JkXml.Int(history, "EndDate"));
                default:
                    return true;
            }
        }

        private List<XElement> FindMasterKind(XElement condition)
        {
            var numbers = condition == null ? new List<int>() : JkXml.Ints(condition, "SystemDefinitionNumberList");
            return Table("MasterKind").Rows.Where(kind => numbers.Count == 0 || numbers.Contains(JkXml.Int(kind, "SystemDefinitionNumber")))
                .OrderBy(kind => JkXml.Int(kind, "Id")).Select(kind => Read(Table("MasterKind"), kind, null)).ToList();
        }

        /// <summary>Runs a create / modify / change-code of one entity or of an ArrayOf list (a batch).</summary>
        private string Write(IntegrationSession session, JkRequest request, JkTable table, XElement body,
            Func<IntegrationSession, JkTable, XElement, XElement> write)
        {
            var groups = StaffGroups(request);
            if (!body.Name.LocalName.StartsWith("ArrayOf"))
            {
                return Serialize(Trim(write(session, table, Merge(table, body, groups)), groups));
            }
            var results = Items(body).Select(entity => Trim(write(session, table, Merge(table, entity, groups)), groups)).ToList();
            var array = new XElement("ArrayOfBusinessEntityResultOf" + table.ElementName);
            foreach (var result in results)
            {
                array.Add(new XElement("BusinessEntityResultOf" + table.ElementName, new XElement("Target", result.Elements())));
            }
            return Serialize(array);
        }

        /// <summary>For a staff written with target item groups, the other groups keep their stored values.</summary>
        private XElement Merge(JkTable table, XElement entity, List<string> groups)
        {
            var stored = table.Get(JkXml.Int(entity, "Id"));
            if (groups == null || stored == null)
            {
                return entity;
            }
            var merged = new XElement(stored);
            foreach (var name in groups.SelectMany(group => s_StaffGroups[group]).Concat(new[] { "UpdateTime", "JPMasterSyncId" }))
            {
                merged.Element(name)?.Remove();
                if (entity.Element(name) != null)
                {
                    merged.Add(new XElement(entity.Element(name)));
                }
            }
            return merged;
        }

        private XElement CreateEntity(IntegrationSession session, JkTable table, XElement entity)
        {
            if (table.Resource == "JPStaffImage")
            {
                return WriteImage(session, entity, create: true);
            }
            return Store(table, entity, create: true);
        }

        private XElement ModifyEntity(IntegrationSession session, JkTable table, XElement entity)
        {
            if (table.Resource == "JPStaffImage")
            {
                return WriteImage(session, entity, create: false);
            }
            var stored = table.Resource == "JPComp" || table.Resource == "PayIntegrationSetting" ? table.Rows.FirstOrDefault() : table.Get(JkXml.Int(entity, "Id"));
            if (stored == null)
            {
                throw NotFound(table.Resource);
            }
            CheckNotLocked(session, table.Resource, JkXml.Int(stored, "Id"));
            CheckUpdateTime(table.Resource, stored, entity);
            JkXml.Set(entity, "Id", JkXml.Int(stored, "Id"));
            return Store(table, entity, create: false);
        }

        private XElement ChangeCode(IntegrationSession session, JkTable table, XElement entity)
        {
            var stored = table.Get(JkXml.Int(entity, "Id"));
            if (stored == null)
            {
                throw NotFound(table.Resource);
            }
            CheckNotLocked(session, table.Resource, JkXml.Int(stored, "Id"));
            var changed = new XElement(stored);
            JkXml.Set(changed, "Code", JkXml.Str(entity, "Code"));
            if (entity.Element("JPMasterSyncId") != null)
            {
                changed.Add(new XElement(entity.Element("JPMasterSyncId")));
            }
            return Store(table, changed, create: false);
        }

        private void EraseEntity(IntegrationSession session, JkTable table, XElement entity)
        {
            int id = JkXml.Int(entity, "Id");
            var stored = table.Get(id);
            if (stored == null)
            {
                throw NotFound(table.Resource);
            }
            CheckNotLocked(session, table.Resource, id);
            table.Rows.Remove(stored);
            foreach (var type in SyncTypes(table, stored).Select(t => t.Type))
            {
                m_Sync.RemoveAll(row => JkXml.Int(row, "MasterType") == (int)type && JkXml.Int(row, "MasterId") == id);
            }
            if (table.Resource == "JPStaff")
            {
                Table("JPStaffImage").Rows.RemoveAll(image => JkXml.Int(image, "StaffId") == id);
            }
        }

        /// <summary>Stores an entity: a new one gets the next id, every write gets a new update time; its sync ids are recorded.</summary>
        private XElement Store(JkTable table, XElement entity, bool create)
        {
            var row = new XElement(entity);
            if (create && JkXml.Int(row, "Id") <= 0 || create && table.Get(JkXml.Int(row, "Id")) != null)
            {
                JkXml.Set(row, "Id", table.NextId());
            }
            if (table.Resource == "JPOrg" && JkXml.Int(row, "OldId") <= 0)
            {
                JkXml.Set(row, "OldId", JkXml.Int(row, "Id"));
            }
            if (table.Resource == "JPComp" || table.Resource == "PayIntegrationSetting")
            {
                table.Rows.Clear();
            }
            var time = NextTime();
            JkXml.Set(row, "UpdateTime", JkXml.Time(time));
            foreach (var (element, type) in SyncTypes(table, row))
            {
                string syncId = element == null ? JkXml.Str(row, "JPMasterSyncId") : JkXml.Str(row.Element("JPMasterSyncId"), element);
                if (!string.IsNullOrEmpty(syncId))
                {
                    var pair = m_Sync.FirstOrDefault(s => JkXml.Int(s, "MasterType") == (int)type && JkXml.Int(s, "MasterId") == JkXml.Int(row, "Id"));
                    PutSync(new XElement("BEIntegrationMasterSync", new XElement("MasterType", (int)type), new XElement("MasterId", JkXml.Int(row, "Id")),
                        new XElement("PairMasterId", JkXml.Int(pair, "PairMasterId")), new XElement("SyncId", syncId), new XElement("UpdateTime", JkXml.Time(time))), false);
                }
            }
            row.Element("JPMasterSyncId")?.Remove();
            row.Element("ImageIndexList")?.Remove();
            table.Rows.RemoveAll(r => JkXml.Int(r, "Id") == JkXml.Int(row, "Id"));
            table.Rows.Add(row);
            return Read(table, row, null);
        }

        /// <summary>A copy of a stored row as Jk answers it: sync ids and the staff's image index filled in, only the asked groups.</summary>
        private XElement Read(JkTable table, XElement row, List<string> groups)
        {
            var entity = new XElement(row);
            int id = JkXml.Int(entity, "Id");
            foreach (var (element, type) in SyncTypes(table, entity))
            {
                var sync = m_Sync.FirstOrDefault(s => JkXml.Int(s, "MasterType") == (int)type && JkXml.Int(s, "MasterId") == id);
                if (element == null)
                {
                    JkXml.Set(entity, "JPMasterSyncId", JkXml.Str(sync, "SyncId"));
                }
                else
                {
                    var ids = entity.Element("JPMasterSyncId") ?? new XElement("JPMasterSyncId");
                    if (ids.Parent == null)
                    {
                        entity.Add(ids);
                    }
                    JkXml.Set(ids, element, JkXml.Str(sync, "SyncId"));
                }
            }
            if (table.Resource == "MasterKind")
            {
                JkXml.Set(entity, "MasterDataCount", Table("MasterData").Rows.Count(data => JkXml.Int(data, "MasterKindId") == id));
            }
            if (table.Resource == "JPStaff")
            {
                entity.Add(new XElement("ImageIndexList", Table("JPStaffImage").Rows.Where(image => JkXml.Int(image, "StaffId") == id)
                    .Select(image => new XElement("BEJPStaffImageIndex", new XElement("Id", JkXml.Int(image, "Id")),
                        new XElement("BuiltinType", JkXml.Int(image, "BuiltinType")), new XElement("UpdateTime", JkXml.Str(image, "UpdateTime"))))));
            }
            return Trim(entity, groups);
        }

        /// <summary>Leaves out the staff groups that were not asked for.</summary>
        private static XElement Trim(XElement entity, List<string> groups)
        {
            if (groups != null)
            {
                var keep = new HashSet<string>(groups.SelectMany(group => s_StaffGroups[group]));
                foreach (var name in s_StaffGroups.Values.SelectMany(names => names).Where(name => !keep.Contains(name) && name != "Code"))
                {
                    entity.Element(name)?.Remove();
                }
            }
            return entity;
        }

        /// <summary>The sync-id kinds an entity of the table carries: (null, type) for its JPMasterSyncId, (element, type) for a staff's parts.</summary>
        private IEnumerable<(string Element, JPIntegrationMasterType Type)> SyncTypes(JkTable table, XElement row)
        {
            switch (table.Resource)
            {
                case "JPComp":
                    return new[] { ((string)null, JPIntegrationMasterType.Comp) };
                case "PayItemName":
                    return new[] { ((string)null, JPIntegrationMasterType.PayItemName) };
                case "JPOrg":
                    return new[] { ((string)null, JPIntegrationMasterType.Org) };
                case "MasterData":
                    var kind = Table("MasterKind").Get(JkXml.Int(row, "MasterKindId"));
                    return kind != null && JkXml.Int(kind, "SystemDefinitionNumber") == PostMasterKindNumber
                        ? new[] { ((string)null, JPIntegrationMasterType.Post) }
                        : new (string, JPIntegrationMasterType)[0];
                case "JPStaff":
                    return s_StaffSyncIds;
                default:
                    return new (string, JPIntegrationMasterType)[0];
            }
        }

        private static List<string> StaffGroups(JkRequest request)
        {
            string groups = request.Resource == "JPStaff" ? request.Get("TargetItemGroup") : null;
            if (string.IsNullOrEmpty(groups))
            {
                return null;
            }
            var list = groups.Split(' ').Where(group => group.Length > 0).ToList();
            if (list.Contains("All"))
            {
                return null;
            }
            var unknown = list.FirstOrDefault(group => !s_StaffGroups.ContainsKey(group));
            if (unknown != null)
            {
                throw new JkError("001", "取得項目グループ '" + unknown + "' はありません。");
            }
            return list;
        }

        private void CheckUpdateTime(string resource, XElement stored, XElement entity)
        {
            var given = JkXml.ParseTime(JkXml.Str(entity, "UpdateTime"));
            if (given != DateTime.MinValue && given != JkXml.ParseTime(JkXml.Str(stored, "UpdateTime")))
            {
                throw new JkError("005", "他のユーザーによって更新されています。最新のデータを取得してやり直してください。");
            }
        }

        private string BatchUpdateOrg(IntegrationSession session, int orgHistoryId, XElement body)
        {
            var table = Table("JPOrg");
            if (Table("OrgHistory").Get(orgHistoryId) == null)
            {
                throw NotFound("OrgHistory");
            }
            CheckNotLocked(session, "JPOrg", 0);
            var kept = new HashSet<int>(Items(body).Select(org => JkXml.Int(org, "Id")).Where(id => id > 0));
            foreach (var old in table.Rows.Where(org => JkXml.Int(org, "OrgHistoryId") == orgHistoryId).ToList())
            {
                table.Rows.Remove(old);
                if (!kept.Contains(JkXml.Int(old, "Id")))
                {
                    m_Sync.RemoveAll(s => JkXml.Int(s, "MasterType") == (int)JPIntegrationMasterType.Org && JkXml.Int(s, "MasterId") == JkXml.Int(old, "Id"));
                }
            }
            var oldIdsByTempId = new Dictionary<int, int>();
            var stored = Items(body).Select(org =>
            {
                JkXml.Set(org, "OrgHistoryId", orgHistoryId);
                int tempId = JkXml.Int(org, "TempId");
                if (oldIdsByTempId.TryGetValue(JkXml.Int(org, "ParentTempId"), out var parentOldId))
                {
                    JkXml.Set(org, "ParentOldId", parentOldId);
                }
                org.Element("TempId")?.Remove();
                org.Element("ParentTempId")?.Remove();
                var row = Store(table, org, create: true);
                if (tempId > 0)
                {
                    oldIdsByTempId[tempId] = JkXml.Int(row, "OldId");
                }
                return row;
            }).ToList();
            return SerializeList("BEJPOrg", stored);
        }

        private string CheckReferred(JkRequest request)
        {
            var staff = Table("JPStaff").Rows;
            var referrers = new List<string>();
            int id = request.GetInt("Id", -1);
            switch (request.Resource)
            {
                case "MasterData":
                    if (staff.Any(s => JkXml.Int(s.Element("Work"), "PostId") == id))
                    {
                        referrers.Add("JPStaff");
                    }
                    break;
                case "PayItemName":
                    if (Table("JPOrg").Rows.Any(org => JkXml.Int(org, "PayItemNameId") == id))
                    {
                        referrers.Add("JPOrg");
                    }
                    if (staff.Any(s => s.Element("PayList")?.Elements().Any(pay => JkXml.Int(pay, "PayItemNameId") == id) == true))
                    {
                        referrers.Add("JPStaff");
                    }
                    break;
                case "JPOrg":
                    id = request.GetInt("OldId", -1);
                    if (staff.Any(s => JkXml.Int(s.Element("Work"), "OrgOldId") == id))
                    {
                        referrers.Add("JPStaff");
                    }
                    break;
            }
            return Serialize(new XElement("BEReferredInfo", new XElement("ReferredEntityType", request.Resource), new XElement("ReferredEntityId", id),
                new XElement("UndeletableReferEntityTypeList", referrers.Select(r => new XElement("string", r))),
                new XElement("NotUndeletableReferEntityTypeList")));
        }

        /// <summary>介護保険の対象（40歳以上65歳未満）を、今日の年齢から社員ごとに設定し直します。</summary>
        private string UpdateKaigoHokenSettei(IntegrationSession session)
        {
            CheckNotLocked(session, "JPStaff", 0);
            int today = int.Parse(DateTime.Today.ToString("yyyyMMdd"));
            foreach (var staff in Table("JPStaff").Rows)
            {
                int birth = JkXml.Int(staff.Element("Personal"), "BirthDate");
                var shaho = staff.Element("Shaho");
                if (birth > 0 && shaho != null)
                {
                    int age = (today - birth) / 10000;
                    JkXml.Set(shaho, "KaigoHokenTaisho", age >= 40 && age < 65 ? 1 : 0);
                    JkXml.Set(staff, "UpdateTime", JkXml.Time(NextTime()));
                }
            }
            return string.Empty;
        }

        #endregion

        #region Staff images

        private List<XElement> FindImages(JkRequest request)
        {
            int id = request.GetInt("Id", -1);
            int staffId = request.GetInt("StaffId", -1);
            int builtinType = request.GetInt("BuiltinType", -1);
            return Table("JPStaffImage").Rows.Where(image => (id <= 0 || JkXml.Int(image, "Id") == id)
                    && (staffId <= 0 || JkXml.Int(image, "StaffId") == staffId) && (builtinType <= 0 || JkXml.Int(image, "BuiltinType") == builtinType))
                .Select(image => new XElement(image)).ToList();
        }

        private List<XElement> FindImageHashes(JkRequest request, XElement condition)
        {
            int flags = request.GetInt("BuiltinTypeFlags", 3);
            int staffId = JkXml.Int(condition, "StaffId", -1);
            var staffIds = JkXml.Ints(condition, "StaffIdList");
            return Table("JPStaffImage").Rows.Where(image => (flags & JkXml.Int(image, "BuiltinType")) != 0
                    && (staffId <= 0 || JkXml.Int(image, "StaffId") == staffId) && (staffIds.Count == 0 || staffIds.Contains(JkXml.Int(image, "StaffId"))))
                .Select(image =>
                {
                    var hash = new XElement(image);
                    hash.Element("Image")?.Remove();
                    return hash;
                }).ToList();
        }

        /// <summary>Writes a staff image. The staff's update time is the token: it must match and it moves on with the image.</summary>
        private XElement WriteImage(IntegrationSession session, XElement image, bool create)
        {
            var table = Table("JPStaffImage");
            var stored = create ? null : table.Get(JkXml.Int(image, "Id"));
            if (!create && stored == null)
            {
                throw NotFound("JPStaffImage");
            }
            var staff = Table("JPStaff").Get(JkXml.Int(image, "StaffId"));
            if (staff == null)
            {
                throw NotFound("JPStaff");
            }
            CheckNotLocked(session, "JPStaff", JkXml.Int(staff, "Id"));
            CheckUpdateTime("JPStaff", staff, image);
            string picture = JkXml.Str(image, "Image");
            if (!string.IsNullOrEmpty(picture) && string.IsNullOrEmpty(JkXml.Str(image, "ImageHash")))
            {
                using (var sha = SHA1.Create())
                {
                    JkXml.Set(image, "ImageHash", string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(picture)).Select(b => b.ToString("x2"))));
                }
            }
            var row = Store(table, image, create);
            JkXml.Set(staff, "UpdateTime", JkXml.Str(row, "UpdateTime"));
            PutImageSync(staff, row, image, JkXml.ParseTime(JkXml.Str(row, "UpdateTime")));
            row.Element("Image")?.Remove();
            return row;
        }

        private DateTime EraseImage(IntegrationSession session, XElement image)
        {
            var table = Table("JPStaffImage");
            var stored = table.Get(JkXml.Int(image, "Id"));
            var staff = stored == null ? null : Table("JPStaff").Get(JkXml.Int(stored, "StaffId"));
            if (staff == null)
            {
                throw NotFound("JPStaffImage");
            }
            CheckNotLocked(session, "JPStaff", JkXml.Int(staff, "Id"));
            CheckUpdateTime("JPStaff", staff, image);
            table.Rows.Remove(stored);
            var time = NextTime();
            JkXml.Set(staff, "UpdateTime", JkXml.Time(time));
            PutImageSync(staff, stored, image, time);
            return time;
        }

        #endregion

        #region Sync ids

        private List<XElement> FindSync(XElement condition)
        {
            int type = JkXml.Int(condition, "MasterType", -1);
            int id = JkXml.Int(condition, "MasterId", -1);
            var types = JkXml.Ints(condition, "MasterTypeList");
            var ids = JkXml.Ints(condition, "MasterIdList");
            return m_Sync.Where(row => (type < 0 || JkXml.Int(row, "MasterType") == type) && (id < 0 || JkXml.Int(row, "MasterId") == id)
                    && (types.Count == 0 || types.Contains(JkXml.Int(row, "MasterType"))) && (ids.Count == 0 || ids.Contains(JkXml.Int(row, "MasterId"))))
                .OrderBy(row => JkXml.Int(row, "MasterType")).ThenBy(row => JkXml.Int(row, "MasterId"))
                .Select(row => new XElement(row)).ToList();
        }

        /// <summary>Stores the sync id of one master (replacing the one of the same kind and id).</summary>
        private XElement PutSync(XElement sync, bool autoSetUpdateTime)
        {
            var row = new XElement("BEIntegrationMasterSync", new XElement("BEVersion", JkXml.Int(sync, "BEVersion", 100)),
                new XElement("MasterType", JkXml.Int(sync, "MasterType")), new XElement("MasterId", JkXml.Int(sync, "MasterId")),
                new XElement("PairMasterId", JkXml.Int(sync, "PairMasterId")), new XElement("SyncId", JkXml.Str(sync, "SyncId")),
                new XElement("UpdateTime", autoSetUpdateTime || sync.Element("UpdateTime") == null ? JkXml.Time(NextTime()) : JkXml.Str(sync, "UpdateTime")));
            m_Sync.RemoveAll(s => JkXml.Int(s, "MasterType") == JkXml.Int(row, "MasterType") && JkXml.Int(s, "MasterId") == JkXml.Int(row, "MasterId"));
            m_Sync.Add(row);
            return new XElement(row);
        }

        /// <summary>Replaces every sync id of the listed kinds with the given ones.</summary>
        private string BatchUpdateSync(XElement condition)
        {
            var types = JkXml.Ints(condition, "MasterTypeList");
            m_Sync.RemoveAll(s => types.Contains(JkXml.Int(s, "MasterType")));
            bool autoSetUpdateTime = JkXml.Str(condition, "AutoSetUpdateTime") == "true";
            var stored = (condition.Element("JPMasterSyncList")?.Elements() ?? Enumerable.Empty<XElement>())
                .Select(sync => PutSync(sync, autoSetUpdateTime)).ToList();
            return SerializeList("BEIntegrationMasterSync", stored);
        }

        #endregion

        #region Locks

        private string LockSingle(IntegrationSession session, JkRequest request, string resource)
        {
            var row = Table(resource).Rows.FirstOrDefault();
            if (row == null && request.GetBool("CheckExist"))
            {
                throw NotFound(resource);
            }
            var entry = TakeLock(session, resource, row == null ? 0 : JkXml.Int(row, "Id"));
            var result = new XElement("BILockResult", LockElement(entry));
            if (row != null)
            {
                result.Add(Read(Table(resource), row, null));
            }
            return Serialize(result);
        }

        private string LockTable(IntegrationSession session, JkRequest request, string resource, int targetId)
        {
            return Serialize(new XElement("BILockResult", LockElement(TakeLock(session, resource, targetId))));
        }

        private string LockRows(IntegrationSession session, JkRequest request, JkTable table, XElement body)
        {
            var groups = StaffGroups(request);
            var ids = Items(body).Select(entity => JkXml.Int(entity, "Id")).Distinct().ToList();
            var rows = ids.Select(id => table.Get(id)).ToList();
            if (request.GetBool("CheckExist") && rows.Contains(null))
            {
                throw NotFound(table.Resource);
            }
            if (ids.Any(id => HeldByOther(session, table.Resource, id)))
            {
                throw Locked(table.Resource);
            }
            var locks = ids.Select(id => TakeLock(session, table.Resource, id)).ToList();
            return Serialize(new XElement("BILockResult", new XElement("ArrayOfBELock", locks.Select(LockElement)),
                new XElement("ArrayOf" + table.ElementName, rows.Where(row => row != null).Select(row => Read(table, row, groups)))));
        }

        private string LockAllStaff(IntegrationSession session, JkRequest request)
        {
            var table = Table("JPStaff");
            var groups = StaffGroups(request);
            var entry = TakeLock(session, "JPStaff", 0);
            var result = new XElement("BILockResult", LockElement(entry), new XElement("ArrayOfBEJPStaff",
                request.GetBool("GetTarget") ? table.Rows.OrderBy(row => JkXml.Int(row, "Id")).Select(row => Read(table, row, groups)) : Enumerable.Empty<XElement>()));
            return Serialize(result);
        }

        private string Unlock(IntegrationSession session, XElement body)
        {
            var ids = Items(body).Select(l => JkXml.Int(l, "Id")).ToList();
            m_Locks.RemoveAll(l => l.SessionId == session.Id && ids.Contains(l.Id));
            return string.Empty;
        }

        private LockEntry TakeLock(IntegrationSession session, string target, int targetId)
        {
            if (HeldByOther(session, target, targetId))
            {
                throw Locked(target);
            }
            var entry = new LockEntry { Id = ++m_LastLockId, SessionId = session.Id, TargetName = target, TargetId = targetId };
            m_Locks.Add(entry);
            return entry;
        }

        /// <summary>A lock of another session on the record, or on the whole table (target id 0), or any record when the whole table is asked.</summary>
        private bool HeldByOther(IntegrationSession session, string target, int targetId)
        {
            return m_Locks.Any(l => l.SessionId != session.Id && l.TargetName == target && (l.TargetId == targetId || l.TargetId == 0 || targetId == 0));
        }

        private void CheckNotLocked(IntegrationSession session, string target, int targetId)
        {
            if (HeldByOther(session, target, targetId))
            {
                throw Locked(target);
            }
        }

        private static XElement LockElement(LockEntry entry)
        {
            return new XElement("BELock", new XElement("Id", entry.Id), new XElement("TargetName", entry.TargetName), new XElement("TargetId", entry.TargetId));
        }

        private string StartProgram(IntegrationSession session, JkRequest request)
        {
            string programId = request.Get("ProgramId");
            var conflicted = m_ProgramLocks.Where(l => l.ProgramId == programId && l.SessionId != session.Id).ToList();
            if (conflicted.Count > 0)
            {
                var programs = new XElement("ConflictedPrograms", new XElement("ArrayOfBEJkProgramLock", conflicted.Select(ProgramLockElement)));
                throw new JkError("614", "他のプログラムが実行中のため、処理を開始できません。", Serialize(programs));
            }
            var entry = new ProgramLockEntry
            {
                Id = ++m_LastLockId, SessionId = session.Id, ProgramId = programId, ProgramName = request.Get("ProgramName"),
                UserId = session.User.UserId, UserName = session.User.UserName, ComputerName = Environment.MachineName, UpdateTime = NextTime(),
            };
            m_ProgramLocks.Add(entry);
            return Serialize(ProgramLockElement(entry));
        }

        private XElement ProgramLockElement(ProgramLockEntry entry)
        {
            return new XElement("BEJkProgramLock", new XElement("Id", entry.Id), new XElement("ProgramId", entry.ProgramId),
                new XElement("ProgramName", entry.ProgramName), new XElement("UserId", entry.UserId), new XElement("UserName", entry.UserName),
                new XElement("ComputerName", entry.ComputerName), new XElement("DataArea", Name), new XElement("UpdateTime", JkXml.Time(entry.UpdateTime)));
        }

        #endregion

        #region My Number link

        /// <summary>The staff to be linked with My Number (all, or those of StaffIdList) and the outcome of their last sync.</summary>
        private string GetStaffSyncInfo(XElement condition)
        {
            var ids = JkXml.Ints(condition, "StaffIdList");
            var items = Table("JPStaff").Rows.Where(staff => ids.Count == 0 || ids.Contains(JkXml.Int(staff, "Id")))
                .OrderBy(staff => JkXml.Int(staff, "Id")).Select(staff =>
                {
                    int id = JkXml.Int(staff, "Id");
                    var personal = staff.Element("Personal");
                    m_StaffSyncResults.TryGetValue(id, out var last);
                    return new XElement("BEApiStaffSyncItem", new XElement("StaffId", id), new XElement("StaffCode", JkXml.Str(staff, "Code")),
                        new XElement("StaffName", (JkXml.Str(personal, "LastName") + " " + JkXml.Str(personal, "FirstName")).Trim()),
                        new XElement("Synced", last == null ? "false" : JkXml.Str(last, "Succeeded")),
                        new XElement("SyncMessage", JkXml.Str(last, "Message")));
                });
            return Serialize(new XElement("BEApiStaffSyncInfo", new XElement("StaffList", items)));
        }

        /// <summary>Records the outcome of the My Number sync of each staff.</summary>
        private string SyncStaff(XElement result)
        {
            foreach (var item in result.Element("ResultList")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                int id = JkXml.Int(item, "StaffId");
                if (Table("JPStaff").Get(id) == null)
                {
                    throw NotFound("JPStaff");
                }
                m_StaffSyncResults[id] = new XElement(item);
            }
            return string.Empty;
        }

        #endregion

        private DateTime NextTime()
        {
            m_Clock = Math.Max(m_Clock + TimeSpan.TicksPerMillisecond, DateTime.Now.Ticks);
            return new DateTime(m_Clock, DateTimeKind.Local);
        }

        private static JkError NotFound(string resource) => new JkError("003", "指定された" + resource + "は存在しません。");

        private static JkError Locked(string resource) => new JkError("601", "他のユーザーが " + resource + " を使用中です。");

        private static XElement Parse(string body) => string.IsNullOrEmpty(body) ? null : Strip(XElement.Parse(body));

        /// <summary>The entity without the XML namespace declarations of the serializer.</summary>
        private static XElement Strip(XElement element)
        {
            element.Attributes().Where(a => a.IsNamespaceDeclaration).Remove();
            return element;
        }

        private static IEnumerable<XElement> Items(XElement body)
        {
            if (body == null)
            {
                return Enumerable.Empty<XElement>();
            }
            return body.Name.LocalName.StartsWith("ArrayOf") ? body.Elements().ToList() : new List<XElement> { body };
        }

        private static string Serialize(XElement element) => element.ToString(SaveOptions.DisableFormatting);

        private static string SerializeList(string elementName, IEnumerable<XElement> rows) => Serialize(new XElement("ArrayOf" + elementName, rows));

        private sealed class LockEntry
        {
            public int Id;
            public int SessionId;
            public string TargetName;
            public int TargetId;
        }

        private sealed class ProgramLockEntry
        {
            public int Id;
            public int SessionId;
            public string ProgramId;
            public string ProgramName;
            public string UserId;
            public string UserName;
            public string ComputerName;
            public DateTime UpdateTime;
        }
    }

    /// <summary>Reading and writing the elements of entity XML.</summary>
    internal static class JkXml
    {
        public static string Str(XElement element, string name) => element?.Element(name)?.Value;

        public static int Int(XElement element, string name, int defaultValue = 0)
        {
            return int.TryParse(Str(element, name), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        }

        public static List<int> Ints(XElement element, string name)
        {
            return (element?.Element(name)?.Elements() ?? Enumerable.Empty<XElement>()).Select(e => int.Parse(e.Value, CultureInfo.InvariantCulture)).ToList();
        }

        public static List<string> Strings(XElement element, string name)
        {
            return (element?.Element(name)?.Elements() ?? Enumerable.Empty<XElement>()).Select(e => e.Value).ToList();
        }

        public static void Set(XElement element, string name, object value)
        {
            var child = element.Element(name);
            if (value == null)
            {
                child?.Remove();
            }
            else if (child == null)
            {
                element.Add(new XElement(name, value));
            }
            else
            {
                child.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public static string Time(DateTime time) => XmlConvert.ToString(time, XmlDateTimeSerializationMode.RoundtripKind);

        /// <summary>The time of an element; missing or the empty value (0001-01-01) is DateTime.MinValue.</summary>
        public static DateTime ParseTime(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return DateTime.MinValue;
            }
            var time = XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            if (time == DateTime.MinValue || time == DateTime.MaxValue)
            {
                return time;
            }
            return time.Kind == DateTimeKind.Unspecified ? time : time.ToUniversalTime();
        }
    }
}
