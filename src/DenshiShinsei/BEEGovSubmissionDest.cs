/*
 * Holds one submission destination entry: an Id, a display Name, an optional prefecture key and a
 * start/end date range. Id, Pref and Name are set once through the constructor, while the dates
 * stay publicly settable.
 */
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
	/// <summary>
	/// 届書提出先一覧・レジストリ一覧・ディレクトリ一覧
	/// </summary>
	public class BEEGovSubmissionDest : IStartDateEndDate {
		/// <summary>
		/// 論理名
		/// or
		/// 医療保険者等向け総合窓口の受信用レジストリ以外の場合：レジストリID（16桁コード）
		/// 　　医療保険者等向け総合窓口の受信用レジストリの場合：ディレクトリID（16桁コード）
		/// </summary>
		public string Id { get; private set; }

		/// <summary>
		/// Holds null when the entry comes from a dictionary read without a prefecture column.
		/// </summary>
		internal string Pref { get; private set; }

		/// <summary>
		/// 名称
		/// </summary>
		public string Name { get; private set; }

		public IntDate StartDate { get; set; }
		public IntDate EndDate { get; set; }

		public BEEGovSubmissionDest(string id, string pref, string name, IntDate startDate, IntDate endDate) {
			this.Id = id;
			this.Pref = pref;
			this.Name = name;
			this.StartDate = startDate;
			this.EndDate = endDate;
		}
	}
}
