/*
 * Result types for comment retrieval. EGovResultBase extends BusinessResult with the arrival
 * number and document title shared by comment and official-document results, and
 * EGovCommentEntityResult adds the merged BEEGovComment.
 */
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    public class EGovCommentResult : EGovResultBase
    {
        public EGovCommentResult()
        {

        }
    }

    /// <summary>
    /// Target starts null and holds the comment once header and body have been combined.
    /// </summary>
    public class EGovCommentEntityResult : EGovCommentResult
    {
        /// <summary>
        /// コメント
        /// </summary>
        public BEEGovComment Target { get; set; }
    }

    /// <summary>
    /// e-GovとやりとりするServiceが返すデータの最上位クラス
    /// </summary>
    public class EGovResultBase : BusinessResult
    {

        /// <summary>
        /// 到達番号
        /// </summary>
        public string ArriveID { get; set; }

        /// <summary>
        /// 文書名
        /// </summary>
        public string DocTitle { get; set; }
    }
}
