namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 付加情報
    /// </summary>
    public class BEStaffImageAnnex : TORMETO.BaseFramework.BusinessEntityBase
    {
        /// <summary>
        /// 顔写真備考
        /// </summary>
        public string FacePhotoNote { set; get; }

        /// <summary>
        /// 顔写真URL
        /// </summary>
        public string FacePhotoUrl { set; get; }

        /// <summary>
        /// 住所マップ備考
        /// </summary>
        public string AddressMapNote { set; get; }

        /// <summary>
        /// 住所マップURL
        /// </summary>
        public string AddressMapUrl { set; get; }
    }
}
