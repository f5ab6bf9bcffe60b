// Stand-in for the My Number application "Mn" as TORMETO.ApplicationIntegration reaches it (MyNumberIntegrationManager):
// one in-memory application with its edition and versions, the identities of the applications allowed to link, and
// data areas that hold the company's protection method and representative password, the area users (authority and
// lock type of my-number reading), the staff with their my numbers and families, the staff sync state, the locks and
// the operation log. It reads the entity XML the manager sends and answers with entity XML; everything it returns was
// stored by earlier calls or by the host. The product-service licence status is always "not licensed" (no licence
// can be registered with this stand-in), and it is answered before a data area is selected.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TORMETO.ApplicationIntegration
{
    /// <summary>The in-memory Mn application.</summary>
    public partial class MnApplication : DataAreaApplication<MnDataArea>
    {
        private const string LicenseResource = "ProductServiceLicenseStatus";

        /// <summary>The verbs that only a linked application (one of AppIdentities) may send.</summary>
        private static readonly string[] s_IdentifiedVerbs = { "AuthenticateMyNumber", "GetMyNumber", "ModifyMyNumber", "EntryMyNumberOpLog" };

        /// <summary>The identities (AppIdentity) of the applications allowed to read and write my numbers.</summary>
        public List<string> AppIdentities { get; } = new List<string>();

        protected override MnDataArea NewDataArea(string name) => new MnDataArea(name);

        protected override void ReleaseSession(MnDataArea area, int sessionId) => area.ReleaseSession(sessionId);

        /// <summary>The licence status is the product's, not a data area's.</summary>
        public override bool NeedsDataArea(string uri)
        {
            return new JkRequest(uri).Resource != LicenseResource;
        }

        public override IIntegratedResult Execute(IntegrationSession session, string verb, string uri, string body)
        {
            var request = new JkRequest(uri);
            if (request.Resource == LicenseResource)
            {
                if (verb != "GetStatus")
                {
                    return IntegratedResult.Error("MN-" + LicenseResource + "-001", "'" + LicenseResource + "' に対する '" + verb + "' は使用できません。");
                }
                // 製品サービスライセンスは登録されていません（このアプリケーションでは登録できません）
                return IntegratedResult.Normal(Convert.ToInt32(false).ToString());
            }
            if (s_IdentifiedVerbs.Contains(verb) && !AppIdentities.Contains(request.Get("AppIdentity") ?? string.Empty))
            {
                return IntegratedResult.Error("MN-" + request.Resource + "-010", "マイナンバー管理ツールと連動できないアプリケーションです。");
            }
            var area = GetDataArea(session.DataArea);
            lock (area)
            {
                return area.Execute(session, verb, request, body);
            }
        }
    }

    /// <summary>A user of an Mn data area and what it may do with my numbers.</summary>
    public partial class MnAreaUser
    {
        public int Id { get; set; }
        public string UserId { get; set; }
        public string NameCache { get; set; }
        /// <summary>解除(0)、都度入力(1)、固定ロック(2).</summary>
        public int NumberLockType { get; set; }
        /// <summary>取得できない(0)、データエリアのみ(1)、兄弟のデータエリアも(2).</summary>
        public int NumberAuthority { get; set; }
    }

    /// <summary>A staff of an Mn data area (dates are yyyymmdd, 0 when not entered).</summary>
    public partial class MnStaff
    {
        public string ManagementNo { get; set; }
        /// <summary>The id of the staff in the application it was synced from.</summary>
        public int StaffId { get; set; }
        public string Code { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public int BirthDate { get; set; }
        public string MyNumber { get; set; }
        public int IdentificationDate { get; set; }
        public string Identification { get; set; }
        public int ConfirmNumberDate { get; set; }
        public string Note { get; set; }
        public List<MnFamily> Families { get; set; } = new List<MnFamily>();
        /// <summary>Whether the last sync of the staff succeeded, and its message.</summary>
        public bool Synced { get; set; }
        public string SyncMessage { get; set; }
    }

    /// <summary>A family member of a staff of an Mn data area.</summary>
    public partial class MnFamily
    {
        public string ManagementNo { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public int BirthDate { get; set; }
        public string MyNumber { get; set; }
    }

    /// <summary>One data area of the Mn application (one company's data).</summary>
    public sealed partial class MnDataArea
    {
        // 番号状態（MyNumberState）
        private const int StateNotFound = 0, StateSuccess = 1, StateMultiple = 2, StateUnconfirmed = 3, StateNoNumber = 4, StateNoFamily = 5, StateLocked = 6;
        // 転記結果（MyNumberModifyErrorType）
        private const int ModifySuccess = 0, ModifyNoExist = 1, ModifyMultiple = 2, ModifyNoUse = 3, ModifyFailed = 4, ModifyExist = 5;

        private readonly List<LockEntry> m_Locks = new List<LockEntry>();
        private readonly HashSet<int> m_Authenticated = new HashSet<int>();
        private int m_LastLockId;

        internal MnDataArea(string name)
        {
            Name = name;
        }

        public string Name { get; }
        /// <summary>保護方法: 未選択(0)、パスワード(1)、ファイル(2).</summary>
        public int ProtectionMethod { get; set; }
        /// <summary>代表者暗証番号.</summary>
        public string Password { get; set; }
        public List<MnAreaUser> AreaUsers { get; } = new List<MnAreaUser>();
        public List<MnStaff> Staff { get; } = new List<MnStaff>();
        /// <summary>The operation log: "user type managementNo summary" per my number read or output.</summary>
        public List<string> OperationLog { get; } = new List<string>();

        /// <summary>Records a lock that another user holds on a staff (e.g. one editing it in the Mn application).</summary>
        public void AddLock(string managementNo, string userName)
        {
            m_Locks.Add(new LockEntry { Id = ++m_LastLockId, SessionId = 0, ManagementNo = managementNo, UserName = userName });
        }

        internal void ReleaseSession(int sessionId)
        {
            m_Locks.RemoveAll(l => l.SessionId == sessionId);
            m_Authenticated.Remove(sessionId);
        }

        internal IIntegratedResult Execute(IntegrationSession session, string verb, JkRequest request, string body)
        {
            try
            {
                return IntegratedResult.Normal(Dispatch(session, verb, request, Parse(body)));
            }
            catch (JkError error)
            {
                return IntegratedResult.Error("MN-" + request.Resource + "-" + error.Code, error.Message, error.Value);
            }
        }

        private string Dispatch(IntegrationSession session, string verb, JkRequest request, XElement body)
        {
            switch (request.Resource + "/" + verb)
            {
                case "Comp/Find":
                    return Serialize(new XElement("BEComp", new XElement("ProtectionMethod", ProtectionMethod)));
                case "AreaUser/Find":
                    return Serialize(new XElement("ArrayOfBEAreaUser", AreaUsers.OrderBy(u => u.Id).Select(AreaUserElement)));
                case "StaffMyNumber/AuthenticateMyNumber":
                    Authenticate(session, body);
                    return string.Empty;
                case "StaffMyNumber/GetMyNumber":
                    return GetMyNumber(session, request, body);
                case "StaffMyNumber/ModifyMyNumber":
                    return ModifyMyNumber(session, body);
                case "StaffMyNumber/EntryMyNumberOpLog":
                    foreach (var target in Items(body))
                    {
                        Log(session, request, JkXml.Str(target, "ManagementNo"));
                    }
                    return string.Empty;
                case "StaffMyNumber/Find":
                case "StaffMyNumber/FindByCondition":
                    var codes = JkXml.Strings(body, "CodeList");
                    return Serialize(new XElement("ArrayOfBEApiStaffMyNumber", Staff.Where(s => codes.Count == 0 || codes.Contains(s.Code))
                        .OrderBy(s => s.ManagementNo, StringComparer.Ordinal).Select(s => StaffElement("BEApiStaffMyNumber", s))));
                case "StaffMyNumber/Lock":
                    return Lock(session, request, body);
                case "StaffMyNumber/Unlock":
                    var ids = Items(body).Select(l => JkXml.Int(l, "Id")).ToList();
                    m_Locks.RemoveAll(l => l.SessionId == session.Id && ids.Contains(l.Id));
                    return string.Empty;
                case "StaffSyncInfo/GetStaffSyncInfo":
                    return GetStaffSyncInfo(body);
                case "StaffSyncInfo/SynchronizeStaff":
                case "StaffSyncInfo/SynchronizeStaffSingle":
                    return SynchronizeStaff(session, body);
                default:
                    throw new JkError("001", "'" + request.Resource + "' に対する '" + verb + "' は使用できません。");
            }
        }

        #region Authentication

        private void Authenticate(IntegrationSession session, XElement condition)
        {
            if (ProtectionMethod == 0)
            {
                throw new JkError("105", "個人番号保護方法が未設定です。");
            }
            if (JkXml.Str(condition, "Password") != Password)
            {
                throw new JkError("101", "パスワードが正しくありません。");
            }
            m_Authenticated.Add(session.Id);
        }

        /// <summary>The user may read and write my numbers: has the authority, is not locked out, and has authenticated where the lock type asks for it.</summary>
        private void CheckNumberAccess(IntegrationSession session)
        {
            var user = AreaUsers.FirstOrDefault(u => u.UserId == session.User.UserId);
            if (user == null || user.NumberAuthority == 0)
            {
                throw new JkError("102", "個人番号の参照権限がありません。");
            }
            if (user.NumberLockType == 2)
            {
                throw new JkError("103", "個人番号の取得がロックされています。");
            }
            if (user.NumberLockType == 1 && !m_Authenticated.Contains(session.Id))
            {
                throw new JkError("104", "個人番号の認証が行われていません。");
            }
        }

        #endregion

        #region My numbers

        private string GetMyNumber(IntegrationSession session, JkRequest request, XElement condition)
        {
            CheckNumberAccess(session);
            var values = new List<XElement>();
            foreach (var target in Items(condition?.Element("TargetList")))
            {
                string managementNo = JkXml.Str(target, "ManagementNo");
                var found = string.IsNullOrEmpty(managementNo) ? FindPerson(target, JkXml.Str(target, "Code")) : Staff.Where(s => s.ManagementNo == managementNo).ToList();
                var value = new XElement("BEMyNumberValueStaff", new XElement("ManagementNo", managementNo));
                var staff = found.Count == 1 ? found[0] : null;
                var families = Items(target.Element("FamilyList")).ToList();
                int state = found.Count == 0 ? StateNotFound : found.Count > 1 ? StateMultiple
                    : HeldByOther(session, staff.ManagementNo) != null ? StateLocked
                    : staff.IdentificationDate == 0 || staff.ConfirmNumberDate == 0 ? StateUnconfirmed
                    : string.IsNullOrEmpty(staff.MyNumber) ? StateNoNumber
                    : families.Count > 0 && staff.Families.Count == 0 ? StateNoFamily
                    : StateSuccess;
                value.Add(new XElement("NumberState", state));
                if (state == StateSuccess)
                {
                    JkXml.Set(value, "ManagementNo", staff.ManagementNo);
                    value.Add(new XElement("MyNumber", staff.MyNumber), new XElement("IdentificationDate", staff.IdentificationDate),
                        new XElement("Identification", staff.Identification ?? string.Empty), new XElement("ConfirmNumberDate", staff.ConfirmNumberDate),
                        new XElement("Note", staff.Note ?? string.Empty));
                    if (families.Count > 0)
                    {
                        value.Add(new XElement("FamilyList", families.Select(f => FamilyValue(staff, f))));
                    }
                    Log(session, request, staff.ManagementNo);
                }
                else
                {
                    value.Add(new XElement("MyNumber", string.Empty), new XElement("IdentificationDate", 0), new XElement("Identification", string.Empty),
                        new XElement("ConfirmNumberDate", 0), new XElement("Note", string.Empty));
                }
                values.Add(value);
            }
            return Serialize(new XElement("ArrayOfBEMyNumberValueStaff", values));
        }

        private static XElement FamilyValue(MnStaff staff, XElement target)
        {
            string managementNo = JkXml.Str(target, "ManagementNo");
            var family = staff.Families.FirstOrDefault(f => string.IsNullOrEmpty(managementNo) ? SamePerson(target, f.LastName, f.FirstName, f.BirthDate) : f.ManagementNo == managementNo);
            return new XElement("BEMyNumberValueFamily", new XElement("ManagementNo", family?.ManagementNo ?? managementNo),
                new XElement("MyNumber", family?.MyNumber ?? string.Empty));
        }

        private string ModifyMyNumber(IntegrationSession session, XElement condition)
        {
            CheckNumberAccess(session);
            var results = new List<XElement>();
            foreach (var target in Items(condition?.Element("TargetList")))
            {
                var found = FindPerson(target, JkXml.Str(target, "Code"));
                var result = new XElement("BEMyNumberModifyStaffResult", new XElement("Code", JkXml.Str(target, "Code")),
                    new XElement("LastName", JkXml.Str(target, "LastName")), new XElement("FirstName", JkXml.Str(target, "FirstName")),
                    new XElement("BirthDate", JkXml.Int(target, "BirthDate")), new XElement("PersonType", JkXml.Int(target, "PersonType")));
                var familyResults = new XElement("FamilyList");
                int errorType = found.Count == 0 ? ModifyNoExist : found.Count > 1 ? ModifyMultiple : ModifySuccess;
                if (errorType == ModifySuccess)
                {
                    var staff = found[0];
                    bool locked = HeldByOther(session, staff.ManagementNo) != null;
                    errorType = Transcribe(JkXml.Str(target, "MyNumber"), staff.MyNumber, locked, number => staff.MyNumber = number);
                    foreach (var familyTarget in Items(target.Element("FamilyList")))
                    {
                        var families = staff.Families.Where(f => SamePerson(familyTarget, f.LastName, f.FirstName, f.BirthDate)).ToList();
                        int familyError = families.Count == 0 ? ModifyNoExist : families.Count > 1 ? ModifyMultiple
                            : Transcribe(JkXml.Str(familyTarget, "MyNumber"), families[0].MyNumber, locked, number => families[0].MyNumber = number);
                        familyResults.Add(new XElement("BEMyNumberModifyFamilyResult", new XElement("LastName", JkXml.Str(familyTarget, "LastName")),
                            new XElement("FirstName", JkXml.Str(familyTarget, "FirstName")), new XElement("BirthDate", JkXml.Int(familyTarget, "BirthDate")),
                            new XElement("ErrorType", familyError)));
                    }
                }
                result.Add(new XElement("ErrorType", errorType), familyResults);
                results.Add(result);
            }
            return Serialize(new XElement("ArrayOfBEMyNumberModifyStaffResult", results));
        }

        /// <summary>Writes a my number where none is set yet; returns the MyNumberModifyErrorType.</summary>
        private static int Transcribe(string number, string stored, bool locked, Action<string> store)
        {
            if (string.IsNullOrEmpty(number))
            {
                return ModifyNoUse;
            }
            if (!string.IsNullOrEmpty(stored))
            {
                return ModifyExist;
            }
            if (locked || !IsValidMyNumber(number))
            {
                return ModifyFailed;
            }
            store(number);
            return ModifySuccess;
        }

        /// <summary>12 digits whose last is the check digit of the first 11 (the rule of the My Number act's ordinance).</summary>
        private static bool IsValidMyNumber(string number)
        {
            if (number.Length != 12 || !number.All(c => c >= '0' && c <= '9'))
            {
                return false;
            }
            int sum = 0;
            for (int n = 1; n <= 11; n++)
            {
                int digit = number[11 - n] - '0';
                sum += digit * (n <= 6 ? n + 1 : n - 5);
            }
            int remainder = sum % 11;
            int check = remainder <= 1 ? 0 : 11 - remainder;
            return number[11] - '0' == check;
        }

        /// <summary>The staff of the same person: the same name, the same birth date where both are entered, the same code where one is given.</summary>
        private List<MnStaff> FindPerson(XElement target, string code)
        {
            return Staff.Where(s => SamePerson(target, s.LastName, s.FirstName, s.BirthDate) && (string.IsNullOrEmpty(code) || s.Code == code)).ToList();
        }

        private static bool SamePerson(XElement target, string lastName, string firstName, int birthDate)
        {
            int targetBirth = JkXml.Int(target, "BirthDate");
            return JkXml.Str(target, "LastName") == lastName && JkXml.Str(target, "FirstName") == firstName
                && (targetBirth == 0 || birthDate == 0 || targetBirth == birthDate);
        }

        private void Log(IntegrationSession session, JkRequest request, string managementNo)
        {
            OperationLog.Add(string.Join(" ", session.User.UserId, request.Get("LogOperationType") ?? "0", managementNo, request.Get("LogSummary") ?? string.Empty).TrimEnd());
        }

        #endregion

        #region Locks

        private string Lock(IntegrationSession session, JkRequest request, XElement body)
        {
            string managementNo = JkXml.Str(body, "ManagementNo");
            var staff = Staff.FirstOrDefault(s => s.ManagementNo == managementNo);
            if (staff == null && request.GetBool("CheckExist"))
            {
                throw new JkError("003", "指定された社員（" + managementNo + "）は存在しません。");
            }
            var other = HeldByOther(session, managementNo);
            if (other != null)
            {
                throw new JkError("601", "他のユーザー（" + other.UserName + "）が使用中です。");
            }
            var entry = new LockEntry { Id = ++m_LastLockId, SessionId = session.Id, ManagementNo = managementNo, UserName = session.User.UserName };
            m_Locks.Add(entry);
            var result = new XElement("BIApiLockStaffMyNumberResult", new XElement("Lock", new XElement("Id", entry.Id), new XElement("ManagementNo", managementNo)));
            if (staff != null)
            {
                result.Add(StaffElement("StaffMyNumber", staff));
            }
            return Serialize(result);
        }

        private LockEntry HeldByOther(IntegrationSession session, string managementNo)
        {
            return m_Locks.FirstOrDefault(l => l.SessionId != session.Id && l.ManagementNo == managementNo);
        }

        #endregion

        #region Staff sync

        private string GetStaffSyncInfo(XElement condition)
        {
            var ids = JkXml.Ints(condition, "StaffIdList");
            var items = Staff.Where(s => ids.Count == 0 || ids.Contains(s.StaffId)).OrderBy(s => s.StaffId).Select(s =>
                new XElement("BEApiStaffSyncItem", new XElement("StaffId", s.StaffId), new XElement("StaffCode", s.Code),
                    new XElement("StaffName", (s.LastName + " " + s.FirstName).Trim()), new XElement("Synced", s.Synced ? "true" : "false"),
                    new XElement("SyncMessage", s.SyncMessage ?? string.Empty)));
            return Serialize(new XElement("BEApiStaffSyncInfo", new XElement("StaffList", items)));
        }

        /// <summary>Creates or updates the staff of the sync info; when some fail, the error (…800) carries the result of each.</summary>
        private string SynchronizeStaff(IntegrationSession session, XElement info)
        {
            var results = new List<XElement>();
            foreach (var item in Items(info?.Element("StaffList")))
            {
                int staffId = JkXml.Int(item, "StaffId");
                string code = JkXml.Str(item, "StaffCode");
                var staff = Staff.FirstOrDefault(s => staffId > 0 ? s.StaffId == staffId : s.Code == code);
                bool succeeded = false;
                string message;
                LockEntry other;
                if (string.IsNullOrEmpty(code))
                {
                    message = "社員コードがありません。";
                }
                else if (staff != null && (other = HeldByOther(session, staff.ManagementNo)) != null)
                {
                    message = "他のユーザー（" + other.UserName + "）が使用中です。";
                }
                else
                {
                    if (staff == null)
                    {
                        staff = new MnStaff { ManagementNo = NextManagementNo(), StaffId = staffId };
                        Staff.Add(staff);
                        message = "管理番号 " + staff.ManagementNo + " で登録しました。";
                    }
                    else
                    {
                        message = "管理番号 " + staff.ManagementNo + " を更新しました。";
                    }
                    string name = (JkXml.Str(item, "StaffName") ?? string.Empty).Trim();
                    int space = name.IndexOfAny(new[] { ' ', '　' });
                    staff.Code = code;
                    staff.LastName = space < 0 ? name : name.Substring(0, space);
                    staff.FirstName = space < 0 ? string.Empty : name.Substring(space + 1).Trim();
                    succeeded = true;
                }
                if (staff != null)
                {
                    staff.Synced = succeeded;
                    staff.SyncMessage = message;
                }
                results.Add(new XElement("BIApiStaffSyncResultItem", new XElement("StaffId", staffId), new XElement("Succeeded", succeeded ? "true" : "false"),
                    new XElement("Message", message)));
            }
            var result = Serialize(new XElement("BIApiStaffSyncResult", new XElement("ResultList", results)));
            if (results.Any(r => JkXml.Str(r, "Succeeded") == "false"))
            {
                throw new JkError("800", "同期できなかった社員がいます。", result);
            }
            return result;
        }

        private string NextManagementNo()
        {
            int last = Staff.Select(s => int.TryParse(s.ManagementNo?.Substring(s.ManagementNo.LastIndexOf('-') + 1), out var n) ? n : 0).DefaultIfEmpty(0).Max();
            return "MN-" + (last + 1).ToString("D4");
        }

        #endregion

        private static XElement StaffElement(string elementName, MnStaff staff)
        {
            return new XElement(elementName, new XElement("ManagementNo", staff.ManagementNo), new XElement("Code", staff.Code ?? string.Empty),
                new XElement("LastName", staff.LastName ?? string.Empty), new XElement("FirstName", staff.FirstName ?? string.Empty));
        }

        private static XElement AreaUserElement(MnAreaUser user)
        {
            return new XElement("BEAreaUser", new XElement("BEVersion", 1), new XElement("Id", user.Id), new XElement("UserId", user.UserId),
                new XElement("NameCache", user.NameCache ?? string.Empty), new XElement("NumberLockType", user.NumberLockType),
                new XElement("NumberAuthority", user.NumberAuthority));
        }

        private static XElement Parse(string body)
        {
            if (string.IsNullOrEmpty(body))
            {
                return null;
            }
            var element = XElement.Parse(body);
            element.Attributes().Where(a => a.IsNamespaceDeclaration).Remove();
            return element;
        }

        /// <summary>The items of a list element (ArrayOf… or a list property), or the one entity.</summary>
        private static IEnumerable<XElement> Items(XElement body)
        {
            if (body == null)
            {
                return Enumerable.Empty<XElement>();
            }
            return body.Name.LocalName.StartsWith("ArrayOf") || body.Name.LocalName.EndsWith("List") ? body.Elements().ToList() : new List<XElement> { body };
        }

        private static string Serialize(XElement element) => element.ToString(SaveOptions.DisableFormatting);

        private sealed class LockEntry
        {
            public int Id;
            public int SessionId;
            public string ManagementNo;
            public string UserName;
        }
    }
}
