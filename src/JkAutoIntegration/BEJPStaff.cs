/*
 * Aggregates one staff member's record from separately synchronised sections: personal data, work,
 * assignment history, addresses, images and their index, pay, social insurance and family, plus
 * lists for layoffs and access limits. The constructor allocates every section object and list.
 * The CopyTo overload taking JPIntegrationMasterType values copies only the sections named in that
 * list onto a target staff, and BEJPStaffJPMasterSyncId keeps a sync id per section for the same
 * master types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using System.Xml.Serialization;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BEJPStaff : BusinessEntityBase, IMasterIntId, IEntityId, IMasterCode
    {
        /// <summary>
        /// 勤務状態の定数
        /// </summary>
        public enum WorkingTypeConstant
        {
            /// <summary>
            /// 入社前
            /// </summary>
            EmployedBeforeWork = 10,

            /// <summary>
            /// 在職
            /// </summary>
            Employed = 20,

            /// <summary>
            /// 退職
            /// </summary>
            Retired = 30,
        }

        //
        // ▼このエンティティにプロパティを追加した場合はCopyTo()をきちんと更新すること！▼
        //

        private Int16 m_BEVersion; public Int16 BEVersion { set { } get { return this.m_BEVersion; } }
        public Int32 Id { get; set; }
        public string Code { get; set; }
        public DateTime UpdateTime { get; set; }

        public BEJPStaffPersonal Personal { get; set; }
        public BEJPStaffWork Work { get; set; }
        public List<BEStaffChange> ChangeList { get; set; }
        public List<BEJPStaffAddress> AddressList { get; set; }
        public List<BEJPStaffImageIndex> ImageIndexList { get; set; }
        public BEStaffImageAnnex ImageAnnex { get; set; }
        public List<BEJPStaffPay> PayList { get; set; }
        public BEJPStaffShaho Shaho { get; set; }
        public List<BEJPStaffFamily> FamilyList { get; set; }
        public List<BEStaffLayoff> LayoffList { get; set; }
        public List<BEStaffAccessLimit> AccessLimitList { get; set; }

        //自動連携
        [XmlIgnore]
        public List<BEJPStaffImage> ImageList { get; set; }
        public BEJPStaffJPMasterSyncId JPMasterSyncId { get; set; }
        /// <summary>
        /// BEVersion is fixed at 4. The lists must exist because the partial CopyTo calls RemoveAll
        /// and AddRange on the target's ImageList and ImageIndexList, which would throw
        /// NullReferenceException on null.
        /// </summary>
        public BEJPStaff()
        {
            this.m_BEVersion = 4;
            this.Personal = new BEJPStaffPersonal();
            this.Work = new BEJPStaffWork();
            this.ChangeList = new List<BEStaffChange>();
            this.AddressList = new List<BEJPStaffAddress>();
            this.ImageIndexList = new List<BEJPStaffImageIndex>();
            this.ImageAnnex = new BEStaffImageAnnex();
            this.PayList = new List<BEJPStaffPay>();
            this.Shaho = new BEJPStaffShaho();
            this.FamilyList = new List<BEJPStaffFamily>();
            this.LayoffList = new List<BEStaffLayoff>();
            this.AccessLimitList = new List<BEStaffAccessLimit>();
            
            //自動連携
            this.JPMasterSyncId = new BEJPStaffJPMasterSyncId();
            this.ImageList = new List<BEJPStaffImage>();
        }

        /// <summary>
        /// Delegates entirely to BusinessEntityBase.CopyTo; no property is copied explicitly here.
        /// </summary>
        public void CopyTo(BEJPStaff obj)
        {
            base.CopyTo(obj);
        }

        //自動連携
        public void CopyTo(List<JPIntegrationMasterType> masterTypeList, BEJPStaff targetEntity)
        {
            // UpdateTime is copied even when masterTypeList is empty; master types without a case
            // below are skipped silently.
            targetEntity.UpdateTime = this.UpdateTime;

            foreach (JPIntegrationMasterType loMasterType in masterTypeList)
            {
                switch (loMasterType)
                {
                    case JPIntegrationMasterType.Staff:
                        targetEntity.Code = this.Code;
                        // Assigns references, so source and target then share the same Personal
                        // object and later edits to one show in the other; the list and object
                        // assignments in the other cases behave the same way.
                        targetEntity.Personal = this.Personal;
                        break;
                    case JPIntegrationMasterType.StaffWork:
                        // Only the entry and retirement dates are taken from Work; the target
                        // keeps its own values for every other work field.
                        targetEntity.Work.EnterDate = this.Work.EnterDate;
                        targetEntity.Work.RetireDate = this.Work.RetireDate;
                        break;
                    case JPIntegrationMasterType.FaceImage:

                        // Replaces only the face images (BuiltinType 1) and their index entries,
                        // leaving the target's other image types in place.
                        targetEntity.ImageList.RemoveAll(image => image.BuiltinType == 1);
                        targetEntity.ImageList.AddRange(this.ImageList.Where(image => image.BuiltinType == 1));


                        targetEntity.ImageIndexList.RemoveAll(imageIndex => imageIndex.BuiltinType == 1);
                        targetEntity.ImageIndexList.AddRange(this.ImageIndexList.Where(imageIndex => imageIndex.BuiltinType == 1));
                        break;
                    case JPIntegrationMasterType.StaffBelong:
                        targetEntity.ChangeList = this.ChangeList;
                        break;
                    case JPIntegrationMasterType.StaffAddress:
                        targetEntity.AddressList = this.AddressList;
                        break;

                    case JPIntegrationMasterType.MapImage:

                        // Same replacement as for face images, but for BuiltinType 2, the map
                        // images.
                        targetEntity.ImageList.RemoveAll(image => image.BuiltinType == 2);
                        targetEntity.ImageList.AddRange(this.ImageList.Where(image => image.BuiltinType == 2));


                        targetEntity.ImageIndexList.RemoveAll(imageIndex => imageIndex.BuiltinType == 2);
                        targetEntity.ImageIndexList.AddRange(this.ImageIndexList.Where(imageIndex => imageIndex.BuiltinType == 2));

                        break;
                    case JPIntegrationMasterType.StaffPay:
                        targetEntity.PayList = this.PayList;
                        break;
                    case JPIntegrationMasterType.StaffShaho:
                        targetEntity.Shaho = this.Shaho;
                        break;
                    case JPIntegrationMasterType.StaffFamily:
                        targetEntity.FamilyList = this.FamilyList;
                        break;

                }
            }
        }
    }
}
