/*
 * Defines the staff image record used in auto integration and a condition for looking up image
 * hashes. The record holds the image data as a string, its hash, its kind and its update time,
 * plus an operation type that XML serialization leaves out. The condition selects images by one
 * staff ID or a list of IDs, and by a flag set of image kinds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TORMETO.BaseFramework;
using TORMETO.Pay.ClTools.JkAutoIntegration.Interface;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 社員の画像用エンティティクラス
    /// </summary>
    [XmlType("BEJPStaffImage")]
    public class BEJPStaffImage : BusinessEntityBase, IAutoIntegrationEntity, IMasterIntId, IEntityId
    {
        /// <summary>
        /// 画像ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 画像種別
        /// </summary>
        public Int16 BuiltinType { get; set; } = 1;

        /// <summary>
        /// 更新日時
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 社員マスタID
        /// </summary>
        public int StaffId { get; set; }

        /// <summary>
        /// 画像データ
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// 画像のハッシュ値
        /// </summary>
        public string ImageHash { get; set; }

        /// <summary>
        /// JP連動操作区分
        /// </summary>
        [XmlIgnore]
        public OperationType OperationType { get; set; } = OperationType.None;

        /// <summary>
        /// JP連動マスタ同期ID
        /// </summary>
        public string JPMasterSyncId { get; set; }
    }

    /// <summary>
    /// 社員の画像情報を取得するためのEntityです。
    /// </summary>
    public class BEJPStaffImageHashCondition
    {
        /// <summary>
        /// 社員ID
        /// </summary>
        public int StaffId { get; set; }

        /// <summary>
        /// Staff IDs to look up; the constructor starts it as an empty list.
        /// </summary>
        public List<int> StaffIdList { get; set; }

        /// <summary>
        /// 表示対象の社員写真の種類
        /// </summary>
        [XmlIgnore]
        public BuiltinTypeFlags BuiltinTypeFlags { get; set; }

        public BEJPStaffImageHashCondition()
        {
            // StaffId starts at -1, and StaffIdList starts empty rather than null.
            StaffId = -1;
            StaffIdList = new List<int>();
            // Both the Face and Map kinds are selected by default, so an unchanged condition asks
            // for both kinds of image.
            BuiltinTypeFlags = BuiltinTypeFlags.Face | BuiltinTypeFlags.Map;
        }
    }

}
