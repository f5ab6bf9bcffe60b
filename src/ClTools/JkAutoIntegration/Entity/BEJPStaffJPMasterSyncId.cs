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
        public string JPMasterSyncId_Basic { get; set; }
        public string JPMasterSyncId_Belong { get; set; }
        public string JPMasterSyncId_FaceImage { get; set; }
        public string JPMasterSyncId_Work { get; set; }
        public string JPMasterSyncId_Address { get; set; }
        public string JPMasterSyncId_MapImage { get; set; }
        public string JPMasterSyncId_Pay { get; set; }
        public string JPMasterSyncId_Shaho { get; set; }
        public string JPMasterSyncId_Family { get; set; }


        public string GetSyncId(JPIntegrationMasterType masterType)
        {
            switch (masterType)
            {
                case JPIntegrationMasterType.Personal:
                {
                    return this.JPMasterSyncId_Basic;
                }
                case JPIntegrationMasterType.Work:
                {
                    return this.JPMasterSyncId_Work;
                }
                case JPIntegrationMasterType.FaceImage:
                {
                    return this.JPMasterSyncId_FaceImage;
                }
                case JPIntegrationMasterType.JPStaffChange:
                {
                    return this.JPMasterSyncId_Belong;
                }
                case JPIntegrationMasterType.Address:
                {
                    return this.JPMasterSyncId_Address;
                }
                case JPIntegrationMasterType.MapImage:
                {
                    return this.JPMasterSyncId_MapImage;
                }
                case JPIntegrationMasterType.Pay:
                {
                    return this.JPMasterSyncId_Pay;
                }
                case JPIntegrationMasterType.Shaho:
                {
                    return this.JPMasterSyncId_Shaho;
                }
                case JPIntegrationMasterType.Family:
                {
                    return this.JPMasterSyncId_Family;
                }
                default:
                {
                    throw new TormetoArgumentException("社員として想定していないJPIntegrationMasterTypeが指定されました。");
                }
            }


        }

        public void SetSyncId(JPIntegrationMasterType masterType, System.Guid syncId)
        {
            switch (masterType)
            {
                case JPIntegrationMasterType.Personal:
                {
                    this.JPMasterSyncId_Basic = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.Work:
                {
                    this.JPMasterSyncId_Work = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.FaceImage:
                {
                    this.JPMasterSyncId_FaceImage = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.JPStaffChange:
                {
                    this.JPMasterSyncId_Belong = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.Address:
                {
                    this.JPMasterSyncId_Address = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.MapImage:
                {
                    this.JPMasterSyncId_MapImage = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.Pay:
                {
                    this.JPMasterSyncId_Pay = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.Shaho:
                {
                    this.JPMasterSyncId_Shaho = syncId.ToString();
                    break;
                }
                case JPIntegrationMasterType.Family:
                {
                    this.JPMasterSyncId_Family = syncId.ToString();
                    break;
                }
                default:
                {
                    throw new TormetoArgumentException("社員として想定していないJPIntegrationMasterTypeが指定されました。");
                }
            }


        }


    }
}
