using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Sys;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace PayHost
{
    public partial class HostData
    {
        /// <summary>e-Gov の電子申請：会社の社会保険・雇用保険の登録、送信する届書と利用者。</summary>
        public EGovHostData EGov { get; set; } = new EGovHostData();
    }

    /// <summary>What the Pay program hands the e-Gov electronic application.</summary>
    public class EGovHostData
    {
        /// <summary>e-Gov に登録する利用者ID。</summary>
        public string UserId { get; set; }
        /// <summary>電子証明書（実行時に作る PFX）のパスワード。</summary>
        public string CertificatePassword { get; set; } = "pass1234";
        public TeishutsuModes TeishutsuModes { get; set; }
        public string FdLayoutVersion { get; set; }
        public BEShakaiHoken ShakaiHoken { get; set; } = new BEShakaiHoken();
        public BEKoyoHoken KoyoHoken { get; set; } = new BEKoyoHoken();
        /// <summary>社保FD履歴に記録するデータ領域。</summary>
        public List<BECommonDataArea> DataAreas { get; set; } = new List<BECommonDataArea>();
        /// <summary>送信する手続とそのデータ。</summary>
        public List<EGovProcedureData> Procedures { get; set; } = new List<EGovProcedureData>();
        /// <summary>添付書類（書類名とファイル名）。</summary>
        public EGovAttachData Attach { get; set; } = new EGovAttachData();
    }

    /// <summary>One procedure to send.</summary>
    public class EGovProcedureData
    {
        public TodokeFlag TodokeFlag { get; set; }
        public int SerialNumber { get; set; }
        public int DataCount { get; set; }
        /// <summary>CSV の行。</summary>
        public List<string> Csv { get; set; } = new List<string>();
    }

    /// <summary>The attachment the person adds to the first tab (written at run time).</summary>
    public class EGovAttachData
    {
        public string DocumentName { get; set; }
        public string FileName { get; set; }
    }
}
