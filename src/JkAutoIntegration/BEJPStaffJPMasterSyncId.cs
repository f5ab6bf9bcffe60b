/*
 * Keeps one sync id string per staff section so each section of a BEJPStaff can be tracked on its
 * own. GetSyncId and SetSyncId map a JPIntegrationMasterType to the matching property through
 * parallel switches that accept the same nine types and throw TormetoArgumentException for any
 * other. SetSyncId stores a Guid as text, while the properties are plain strings that may hold
 * whatever a caller or serializer put there.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// BEJPStaffのJPMasterSyncIdを格納するEntityクラス
    /// 自動連携管理用プロパティを配置するためだけに存在する
    /// </summary>
    public class BEJPStaffJPMasterSyncId : BusinessEntityBase
    {
        /// <summary>
        /// Staff maps to the _Basic property, StaffWork to _Work and StaffBelong to _Belong; the
        /// other names follow the master type directly.
        /// </summary>
        public string JPMasterSyncId_Basic { get; set; }
        public string JPMasterSyncId_Belong { get; set; }
        public string JPMasterSyncId_FaceImage { get; set; }
        public string JPMasterSyncId_Work { get; set; }
        public string JPMasterSyncId_Address { get; set; }
        public string JPMasterSyncId_MapImage { get; set; }
        public string JPMasterSyncId_Pay { get; set; }
        public string JPMasterSyncId_Shaho { get; set; }
        public string JPMasterSyncId_Family { get; set; }


        /// <summary>
        /// Returns null for a section whose id was never set, since the string properties have no
        /// initial value.
        /// </summary>
        public string GetSyncId(JPIntegrationMasterType masterType)
        {
            switch (masterType)
            {
                case JPIntegrationMasterType.Staff:
                {
                    return this.JPMasterSyncId_Basic;
                }
                case JPIntegrationMasterType.StaffWork:
                {
                    return this.JPMasterSyncId_Work;
                }
                case JPIntegrationMasterType.FaceImage:
                {
                    return this.JPMasterSyncId_FaceImage;
                }
                case JPIntegrationMasterType.StaffBelong:
                {
                    return this.JPMasterSyncId_Belong;
                }
                case JPIntegrationMasterType.StaffAddress:
                {
                    return this.JPMasterSyncId_Address;
                }
                case JPIntegrationMasterType.MapImage:
                {
                    return this.JPMasterSyncId_MapImage;
                }
                case JPIntegrationMasterType.StaffPay:
                {
                    return this.JPMasterSyncId_Pay;
                }
                case JPIntegrationMasterType.StaffShaho:
                {
                    return this.JPMasterSyncId_Shaho;
                }
                case JPIntegrationMasterType.StaffFamily:
                {
                    return this.JPMasterSyncId_Family;
                }
                default:
                {
                    // A master type added for staff must get a case here, in SetSyncId and in
                    // BEJPStaff.CopyTo, or it throws here and is ignored by CopyTo.
                    throw new TormetoArgumentException("社員として想定していないJPIntegrationMasterTypeが指定されました。");
                }
            }


        }

        /// <summary>
        /// Ids written through this method are always Guid text; the parameterless ToString gives
        /// the 36-character hyphenated form of 8-4-4-4-12 hex digits.
        /// </summary>
        public void SetSyncId(JPIntegrationMasterType masterType, System.Guid syncId)
        {
            switch (masterType)
            {
                case JPIntegrationMasterType.Staff:
                {
                    this.JPMasterSyncId_Basic = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.StaffWork:
                {
                    this.JPMasterSyncId_Work = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.FaceImage:
                {
                    this.JPMasterSyncId_FaceImage = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.StaffBelong:
                {
                    this.JPMasterSyncId_Belong = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.StaffAddress:
                {
                    this.JPMasterSyncId_Address = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.MapImage:
                {
                    this.JPMasterSyncId_MapImage = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.StaffPay:
                {
                    this.JPMasterSyncId_Pay = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.StaffShaho:
                {
                    this.JPMasterSyncId_Shaho = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.StaffFamily:
                {
                    this.JPMasterSyncId_Family = syncId.ToString();
                    break;
                }
                default:
                {
                    // An unknown type throws before any property changes, so the entity is left as
                    // it was.
                    throw new TormetoArgumentException("社員として想定していないJPIntegrationMasterTypeが指定されました。");
                }
            }


        }


    }
}
