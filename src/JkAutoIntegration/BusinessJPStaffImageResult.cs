/*
 * A server result that carries a list of staff image entities, serialized under the
 * ArrayOfBEJPStaffImage element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// サーバからのResult値格納用
    /// </summary>
    public class BusinessJPStaffImageResult : TORMETO.BaseFramework.BusinessResult
    {
        /// <summary>
        /// JP社員写真エンティティを格納するList
        /// </summary>
        [XmlArray("ArrayOfBEJPStaffImage")]
        public List<BEJPStaffImage> JPStaffImageList { get; set; }

        /// <summary>
        /// サーバで詳細の処理を行うので、継承禁止。
        /// </summary>
        protected BusinessJPStaffImageResult()
        {
            // A new result starts with an empty list rather than null, so callers can add to it or
            // enumerate it at once.
            this.JPStaffImageList = new List<BEJPStaffImage>();
        }
    }
}
