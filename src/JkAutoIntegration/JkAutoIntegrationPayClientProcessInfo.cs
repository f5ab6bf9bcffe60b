/*
 * Exposes the program ID, caller ID, caption and logon data area of a client process through the
 * process info interface by reading them from the wrapped ClientProcessInfo.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// プログラムのマニフェスト記載の内容を保持するクラス
    /// </summary>
    public class JkAutoIntegrationPayClientProcessInfo :
        IJkAutoIntegrationPayProcessInfo
    {
        private readonly ClientProcessInfo m_ClientInfo;

        /// <summary>
        /// プログラムID
        /// </summary>
        public string ProgramId { get => m_ClientInfo.ProgramId; }
        /// <summary>
        /// 呼出元ID
        /// </summary>
        public string CallerId { get => m_ClientInfo.CallerId; }
        /// <summary>
        /// プログラム名称
        /// </summary>
        public string Caption { get => m_ClientInfo.Caption; }
        /// <summary>
        /// データエリア
        /// </summary>
        public string LogOnDataArea { get => m_ClientInfo.CallReceiver.LogOnDataArea; }

        /// <summary>
        /// Each property reads the wrapped object on every access, so its values follow changes to
        /// that object; LogOnDataArea also goes through its CallReceiver.
        /// </summary>
        public JkAutoIntegrationPayClientProcessInfo(ClientProcessInfo clientInfo)
        {
            m_ClientInfo = clientInfo;
        }
    }
}
