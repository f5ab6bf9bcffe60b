using System.Xml.Serialization;
using System.Collections.Generic;
using TORMETO.Pay.ClCommon;
using TORMETO.BaseFramework;


namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 排他情報のEntity
    /// </summary>
    public class BELock
    {
        /// <summary>
        /// レコードID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 排他を行うテーブル名
        /// </summary>
        public string TargetName { get; set; }

        /// <summary>
        /// 排他を行うレコードのID
        /// </summary>
        public int TargetId { get; set; }
    }

	/// <summary>
	/// 排他情報のResult(配列版)
	/// </summary>
	public abstract class BILockResultArray : TORMETO.BaseFramework.BusinessResult
	{

		/// <summary>
		/// 取得したIDのタイムスタンプリスト
		/// </summary>
		[XmlArray("ArrayOfBELock")]
		public List<BELock> BELockList { get; set; }

		/// <summary>
		/// サーバで詳細の処理を行うので、継承禁止。
		/// </summary>
		protected BILockResultArray()
		{
            // Start with an empty list so a newly built result, including one made by XML
            // deserialization, has an empty list rather than null when no locks were returned.
            BELockList = new List<BELock>();
        }
	}

	/// <summary>
	/// 排他情報のResult(単品版)
	/// </summary>
	public abstract class BILockResultSingle : TORMETO.BaseFramework.BusinessResult
	{
		/// <summary>
		/// 取得したIDのタイムスタンプリスト
		/// </summary>
		public BELock BELock { get; set; }

		/// <summary>
		/// サーバで詳細の処理を行うので、継承禁止。
		/// </summary>
		protected BILockResultSingle()
		{
		}
	}

    /// <summary>
    /// JP会社情報のResult
    /// </summary>
    [XmlType("BILockResult")]
    public class BILockJPCompResult : BILockResultSingle
    {

        /// <summary>
        /// JP会社情報
        /// </summary>
        public BEJPComp BEJPComp { get; set; }

        /// <summary>
        /// サーバで詳細の処理を行うので、継承禁止。
        /// </summary>
        public BILockJPCompResult()
        {
        }
    }

    /// <summary>
    /// 職種履歴情報のResult
    /// </summary>
    [XmlType("BILockResult")]
    public class BILockOrgHistoryResult : BILockResultSingle
    {

        /// <summary>
        /// 取得した職種履歴のList（DBに反映する実体）
        /// </summary>
        [XmlArray("ArrayOfBEOrgHistory")]
        public List<BEOrgHistory> OrgHistoryList { get; set; }

        /// <summary>
        /// 同期されるかもしれない部門-所属一覧（部門や所属の参照のために必要）
        /// </summary>
        [XmlArray("ArrayOfBEJPOrg")]
        public List<BEJPOrg> JPOrgList { get; set; }

        /// <summary>
        /// サーバで詳細の処理を行うので、継承禁止。
        /// </summary>
        public BILockOrgHistoryResult()
        {
            // Both lists start empty so callers can iterate them without a null check when the
            // server returned no history or organisations.
            OrgHistoryList = new List<BEOrgHistory>();
            JPOrgList = new List<BEJPOrg>();
        }
    }

	/// <summary>
	/// 分類名情報配列のResult
	/// </summary>
	[XmlType("BILockResult")]
	public class BILockMasterKindResult : BILockResultArray
	{

		/// <summary>
		/// 分類名情報のList
		/// </summary>
		[XmlArray("ArrayOfBEMasterKind")]
		public List<BEMasterKind> MasterKindList { get; set; }

		/// <summary>
		/// サーバで詳細の処理を行うので、継承禁止。
		/// </summary>
		public BILockMasterKindResult()
		{
            // Starts empty, never null, on construction, in the same way as the BELockList set by
            // the base constructor.
            MasterKindList = new List<BEMasterKind>();
        }
	}

    /// <summary>
    /// 社員情報配列のResult
    /// </summary>
    [XmlType("BILockResult")]
    public class BILockStaffResult : BILockResultArray
    {

        /// <summary>
        /// 社員情報のList
        /// </summary>
        [XmlArray("ArrayOfBEJPStaff")]
        public List<BEJPStaff> JPStaffList { get; set; }

        /// <summary>
        /// サーバで詳細の処理を行うので、継承禁止。
        /// </summary>
        public BILockStaffResult()
        {
            // Starts empty so an empty result reads as zero staff rather than a missing list.
            JPStaffList = new List<BEJPStaff>();
        }
    }

    /// <summary>
    /// 社員情報配列のResult
    /// </summary>
    [XmlType("BILockResult")]
    public class BILockAllStaffResult : BILockResultSingle
    {

        /// <summary>
        /// 取得した社員のList
        /// </summary>
        [XmlArray("ArrayOfBEJPStaff")]
        public List<BEJPStaff> JPStaffList { get; set; }

        /// <summary>
        /// サーバで詳細の処理を行うので、継承禁止。
        /// </summary>
        public BILockAllStaffResult()
        {
            // This result derives from the single-lock base, so it carries one BELock alongside
            // the staff list; the list starts empty.
            JPStaffList = new List<BEJPStaff>();
        }
    }

    /// <summary>
    /// 給与項目名情報配列のResult
    /// </summary>
    [XmlType("BILockResult")]
    public class BILockPayItemNameResult : BILockResultArray
    {

        /// <summary>
        /// 給与項目名情報のList
        /// </summary>
        [XmlArray("ArrayOfBEPayItemName")]
        public List<BEPayItemName> PayItemNameList { get; set; }

        /// <summary>
        /// サーバで詳細の処理を行うので、継承禁止。
        /// </summary>
        public BILockPayItemNameResult()
        {
            // Starts empty on construction, in the same way as the other lock results in this
            // file.
            PayItemNameList = new List<BEPayItemName>();
        }
    }
}
