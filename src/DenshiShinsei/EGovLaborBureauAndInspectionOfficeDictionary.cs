namespace TORMETO.Pay.ClTools.DenshiShinsei {
	/// <summary>
	/// e-Govオフィシャルサイトから提供されている
	/// 	無料ソフトのソース「労働局及び労働基準監督署ごとのWINDSプログラム受信用ディレクトリ情報」に、
	/// 	いくつかの加工を施したものです
	/// 【加工箇所】
	/// ・UTF-8からシフトJISに文字コードを変更
	/// ・届出書を提出する労働局又は労働基準監督署が作成するレジストリ・ディレクトリ関連情報から
	/// _論理名ではない、先頭行を削除
	/// </summary>
	public class EGovLaborBureauAndInspectionOfficeDictionary : EGovSubmissionDestDictionaryBase {
		/// <summary>
		/// UsesPref is not overridden, so the base value applies, unlike the labor bureau
		/// dictionary.
		/// </summary>
		protected override string DictionaryFileName {
			get { return "RodokyokuJ.org"; }
		}
	}
}
