using System;
using System.Xml.Serialization;
using TORMETO.ApplicationIntegration;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.API
{
    /// <summary>プロセス情報。</summary>
    public class JkAutoIntegrationPayAPIProcessInfo : IJkAutoIntegrationPayProcessInfo
    {
        #region ----- Property -------------------------------------------------

        /// <summary>プログラムID。</summary>
        public String ProgramId { get; set; }

        /// <summary>呼び出し元遷移プログラムID。</summary>
        public String CallerId { get; set; }

        /// <summary>キャプション。</summary>
        public String Caption { get; set; }

        /// <summary>ログオンデータエリア。</summary>
        public String LogOnDataArea { get; set; }
        #endregion

        /// <summary>コンストラクタ。</summary>
        public JkAutoIntegrationPayAPIProcessInfo()
        {
        }
    }
}
