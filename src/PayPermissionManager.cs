/*
 * Keeps permission rules, each keyed by permission type and program ID, and answers whether a
 * command or permission type is allowed. AddPermission registers or updates a rule and returns a
 * delegate that sets which command names the rule guards. A check asks the client's HasPermission
 * function once per program ID and type, then caches the answer in a nested dictionary for the
 * manager's lifetime. When a check fails, the rule's failure message is shown, except in the
 * WithoutMessageBox variants. A command that no rule lists is allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TORMETO.BaseFramework;
using TORMETO.UITools;

namespace TORMETO.Pay.ClTools
{
    public class PayPermissionManager
    {
        /// <summary>
        /// Returned by AddPermission; invoking it replaces that rule's command list.
        /// </summary>
        public delegate void AddCommandNames(params string[] commandNames);

        //Caption情報はClientProcessInfoから取得している。
        private readonly string m_Caption;
        private readonly string m_ProgramId;
        /// <summary>
        /// Taken from the client info and called with the permission type's enum field text and a
        /// program ID.
        /// </summary>
        private readonly Func<string, string, bool> m_HasPermissionFunc;
        private readonly List<PayPermissionInfo> m_PermissionInfos;
        // PayPermissionInfoでSelectを柔軟にしようかと思ったが、性能の問題が生じそうなので、辞書で管理する。
        private readonly Dictionary<string, Dictionary<PayPermissionType, bool>> m_PermissionDic;

        public PayPermissionManager(ClientProcessInfo clientProcessInfo)
        {
            m_Caption = clientProcessInfo.Caption;
            m_ProgramId = clientProcessInfo.ProgramId;
            m_HasPermissionFunc = clientProcessInfo.HasPermission;
            m_PermissionInfos = new List<PayPermissionInfo>();
            m_PermissionDic = new Dictionary<string, Dictionary<PayPermissionType, bool>>();
        }

        public AddCommandNames AddPermission(PayPermissionType permissionType, string failureMessage)
        {
            return AddPermission(permissionType, m_ProgramId, failureMessage);
        }

        public AddCommandNames AddPermission(PayPermissionType permissionType, string programId, string failureMessage)
        {
            // An existing rule with the same type and program ID is reused, so a second call only
            // updates the message and adds no duplicate.
            PayPermissionInfo permissionInfo = m_PermissionInfos.FirstOrDefault(info => info.PermissionType == permissionType && info.ProgramId == programId);
            if (permissionInfo == null)
            {
                permissionInfo = new PayPermissionInfo { PermissionType = permissionType, ProgramId = programId };
                m_PermissionInfos.Add(permissionInfo);
            }

            permissionInfo.FailureMessage = failureMessage;

            // The closure captures this rule object. If it is invoked after RemovePermission, it
            // sets names on a rule that is no longer in the list, so checks are unaffected.
            return (string[] commandNames) => permissionInfo.CommandNames = commandNames;
        }

        public void RemovePermission(PayPermissionType permissionType)
        {
            RemovePermission(permissionType, m_ProgramId);
        }

        public void RemovePermission(PayPermissionType permissionType, string programId)
        {
            // Cached results in m_PermissionDic are kept; only the rule is removed.
            m_PermissionInfos.RemoveAll(info => info.PermissionType == permissionType && info.ProgramId == programId);
        }

        public virtual bool HasPermission(string commandName, IWin32Window owner)
        {
            // A command may be listed by several rules, and every one of them must pass.
            IEnumerable<PayPermissionInfo> permissionInfos = m_PermissionInfos.Where(info => info.CommandNames != null && info.CommandNames.Contains(commandName));

            if (permissionInfos == null || !permissionInfos.Any())
            {
                return true;
            }

            // All stops at the first denied rule, so at most one message box is shown.
            return permissionInfos.All(permInfo => this.HasPermissionCore(permInfo, owner, true));
        }

        /// <summary>
        /// 各権限に対して権限チェックを行う。
        /// </summary>
        /// <param name="permissionType">権限制御の動作を表したENUM</param>
        /// <param name="owner">親となるウィンドウ。</param>
        /// <returns></returns>
        public bool HasPermission(PayPermissionType permissionType, IWin32Window owner)
        {
            return this.HasPermission(permissionType, m_ProgramId, owner);
        }

        /// <summary>
        /// 各権限に対して権限チェックを行う。
        /// </summary>
        /// <param name="permissionType">権限制御の動作を表したENUM</param>
        /// <param name="programId">制御するプログラムID</param>
        /// <param name="owner">親となるウィンドウ。</param>
        /// <returns></returns>
        public bool HasPermission(PayPermissionType permissionType, string programId, IWin32Window owner)
        {
            PayPermissionInfo permissionInfo = m_PermissionInfos.FirstOrDefault(info => info.PermissionType == permissionType && info.ProgramId == programId);

            if (permissionInfo == null)
            {
                // Checking by type requires the rule to have been added first, even if it has no
                // command names.
                throw new TormetoArgumentException("指定された条件の権限制御の動作が定義されていません。");
            }

            return this.HasPermissionCore(permissionInfo, owner, true);
        }

        /// <summary>
        /// 各権限に対して権限チェックを行う。
        /// メッセージボックスの制御を呼び出し元で制御したい時に利用する。
        /// 通常はHasPermissionメソッドを使用する。
        /// </summary>
        /// <param name="commandName">コマンド名</param>
        /// <returns></returns>
        public virtual bool HasPermissionWithoutMessageBox(string commandName)
        {
            IEnumerable<PayPermissionInfo> permissionInfos = m_PermissionInfos.Where(info => info.CommandNames != null && info.CommandNames.Contains(commandName));

            if (permissionInfos == null || !permissionInfos.Any())
            {
                return true;
            }

            return permissionInfos.All(permInfo => this.HasPermissionCore(permInfo, null, false));
        }

        /// <summary>
        /// 各権限に対して権限チェックを行う。
        /// メッセージボックスの制御を呼び出し元で制御したい時に利用する。
        /// 通常はHasPermissionメソッドを使用する。
        /// </summary>
        /// <param name="permissionType">権限制御の動作を表したENUM</param>
        /// <returns></returns>
        public bool HasPermissionWithoutMessageBox(PayPermissionType permissionType)
        {
            return this.HasPermissionWithoutMessageBox(permissionType, m_ProgramId);
        }

        /// <summary>
        /// 各権限に対して権限チェックを行う。
        /// </summary>
        /// <param name="permissionType">権限制御の動作を表したENUM</param>
        /// <param name="programId">制御するプログラムID</param>
        /// <returns></returns>
        public bool HasPermissionWithoutMessageBox(PayPermissionType permissionType, string programId)
        {
            PayPermissionInfo permissionInfo = m_PermissionInfos.FirstOrDefault(info => info.PermissionType == permissionType && info.ProgramId == programId);

            if (permissionInfo == null)
            {
                throw new TormetoArgumentException("指定された条件の権限制御の動作が定義されていません。");
            }

            return this.HasPermissionCore(permissionInfo, null, false);
        }

        private bool HasPermissionCore(PayPermissionInfo permissionInfo, IWin32Window owner, bool showMessageBox)
        {
            Dictionary<PayPermissionType, bool> permisionTypeDic = null;
            // Results are computed once per program ID and type and never refreshed, so permission
            // changes after the first check are not seen by this instance.
            if (!m_PermissionDic.TryGetValue(permissionInfo.ProgramId, out permisionTypeDic))
            {
                permisionTypeDic = new Dictionary<PayPermissionType, bool>();
                m_PermissionDic.Add(permissionInfo.ProgramId, permisionTypeDic);
            }

            bool value = false;
            if (!permisionTypeDic.TryGetValue(permissionInfo.PermissionType, out value))
            {
                // The function is called with the text Tool.GetEnumFieldText returns for the type.
                // Denied results are cached as well as granted ones.
                value = m_HasPermissionFunc(Tool.GetEnumFieldText(typeof(PayPermissionType), permissionInfo.PermissionType), permissionInfo.ProgramId);
                permisionTypeDic.Add(permissionInfo.PermissionType, value);
            }

            if (!value)
            {
                // The message is the one from the most recent AddPermission for this rule, shown
                // under the caption taken from the client info.
                if (showMessageBox)
                {
                    TormetoMessageBox.ShowExclamation(owner, permissionInfo.FailureMessage, m_Caption);
                }
            }

            return value;
        }

        /// <summary>
        /// One rule. CommandNames stays null until the delegate from AddPermission is invoked, and
        /// until then the rule matches no command.
        /// </summary>
        private class PayPermissionInfo
        {
            public PayPermissionType PermissionType { get; set; }
            public string ProgramId { get; set; }
            public string FailureMessage { get; set; }
            public string[] CommandNames { get; set; }
        }
    }
}
