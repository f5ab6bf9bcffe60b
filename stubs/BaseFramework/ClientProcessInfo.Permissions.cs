// Stand-in for the permission part of TORMETO.BaseFramework.ClientProcessInfo (the maker's framework: the running
// program's identity and the signed-in user's rights). The permissions are the ones the host gave for each program.
// Only the members PayPermissionManager and the example use; the rest of the class is in the main ClientProcessInfo file.
using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    public partial class ClientProcessInfo
    {
        private readonly Dictionary<string, HashSet<string>> m_Permissions = new Dictionary<string, HashSet<string>>();

        /// <summary>プログラムについて利用者に与えられた権限名を設定します（ホストが設定します）。</summary>
        public void SetPermissions(string programId, IEnumerable<string> permissionNames)
        {
            m_Permissions[programId] = new HashSet<string>(permissionNames);
        }

        /// <summary>利用者がプログラムについて権限を持つかどうかを返します。</summary>
        /// <param name="permissionName">権限名</param>
        /// <param name="programId">プログラムID</param>
        public bool HasPermission(string permissionName, string programId)
        {
            return m_Permissions.TryGetValue(programId ?? string.Empty, out var names) && names.Contains(permissionName);
        }
    }
}
