/*
 * A light image index row with only the image ID, its kind (default 1, as in BEJPStaffImage) and
 * its update time, without the image data.
 */
using System;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
	/// <summary>
	/// 社員写真grid連動用Entityです。
	/// </summary>
	public class BEJPStaffImageIndex : BusinessEntityBase
	{

		public int Id { get; set; }
		public Int16 BuiltinType { get; set; } = 1;
		public DateTime UpdateTime { get; set; }
	}
}
