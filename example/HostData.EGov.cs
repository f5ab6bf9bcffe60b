using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.BaseFramework;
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
        /// <summary>
        /// Unlike the entity properties below, UserId and FdLayoutVersion have no default and stay
        /// null when the file omits them.
        /// </summary>
        public string FdLayoutVersion { get; set; }
        /// <summary>送信する届書。データは電子申請の CSV の組み立て（DenshiShinseiData）で DenshiShinsei の社員から作ります。</summary>
        public TodokeFlag TodokeFlag { get; set; }
        /// <summary>社会保険の登録の電子申請の項目（申請者・連絡先・提出先）。</summary>
        public BEShakaiHokenDenshiShinsei ShakaiHokenDenshiShinsei { get; set; } = new BEShakaiHokenDenshiShinsei();
        /// <summary>雇用保険の登録の電子申請の項目（申請者・連絡先・提出先）。</summary>
        public BEKoyoHokenDenshiShinsei KoyoHokenDenshiShinsei { get; set; } = new BEKoyoHokenDenshiShinsei();
        /// <summary>社保FD履歴に記録するデータ領域。</summary>
        public List<BECommonDataArea> DataAreas { get; set; } = new List<BECommonDataArea>();
        /// <summary>添付書類（書類名とファイル名）。</summary>
        public EGovAttachData Attach { get; set; } = new EGovAttachData();
    }

    /// <summary>The attachment the person adds to the first tab (written at run time).</summary>
    public class EGovAttachData
    {
        /// <summary>
        /// Both stay null until set, so a file with no attachment still has an Attach object, only
        /// an empty one.
        /// </summary>
        public string DocumentName { get; set; }
        public string FileName { get; set; }
    }
}
