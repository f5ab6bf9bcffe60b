using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace PayHost
{
    /// <summary>The data file's section for the sessionless (API) link with Jk.</summary>
    public partial class HostData
    {
        /// <summary>What the web-API caller of jk-api sends.</summary>
        public JkApiData JkApi { get; set; } = new JkApiData();
    }

    /// <summary>The calls of a web-API caller: its Jk user, the masters it links, a department, a staff's insurance grades and face image.</summary>
    public class JkApiData
    {
        /// <summary>The Jk user the caller logs on with, and a wrong password it tries first.</summary>
        public string UserId { get; set; }
        /// <summary>
        /// Password and WrongPassword have no default and stay null when the file omits them.
        /// </summary>
        public string Password { get; set; }
        public string WrongPassword { get; set; }
        /// <summary>The masters the caller links (the controller's integration master types).</summary>
        public List<JPIntegrationMasterType> Masters { get; set; } = new List<JPIntegrationMasterType>();
        /// <summary>A new department, then its new name and new code.</summary>
        public BEBumon NewOrg { get; set; }
        /// <summary>
        /// These go with NewOrg and stay null when the file omits them.
        /// </summary>
        public string OrgNewName { get; set; }
        public string OrgNewCode { get; set; }
        /// <summary>The social insurance masters with their grade tables.</summary>
        public List<BEShakaiHoken> ShakaiHoken { get; set; } = new List<BEShakaiHoken>();
        /// <summary>The staff whose insurance and image change: new standard monthly pay, then the loss dates.</summary>
        public int ShainId { get; set; }
        public int ShahoId { get; set; }
        /// <summary>
        /// Both standard monthly pay values default to 0 when the file omits them.
        /// </summary>
        public decimal KenkoHokenHyojunHoshu { get; set; }
        public decimal KoseiNenkinHyojunHoshu { get; set; }
        /// <summary>
        /// The loss dates keep IntDate's default when omitted.
        /// </summary>
        public IntDate KenkoHokenSoshitsubi { get; set; }
        public IntDate KoseiNenkinSoshitsubi { get; set; }
        /// <summary>The staff's face image, then the new one (text taken as UTF-8 bytes).</summary>
        public string Image { get; set; }
        /// <summary>
        /// Like Image, this is taken as UTF-8 text, so the bytes sent are those of the string
        /// itself.
        /// </summary>
        public string NewImage { get; set; }
    }
}
