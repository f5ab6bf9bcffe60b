/*
 * Labor bureau destination dictionary read from RodokyokuK.org. It turns off the prefecture
 * column, so each row is read as ID and name only.
 */
namespace TORMETO.Pay.ClTools.DenshiShinsei {
	/// <summary>
	/// e-Govオフィシャルサイトから提供されている
	/// 	無料ソフトのソース「労働局ごとのWINDSプログラム受信用ディレクトリ情報」に、
	/// 	いくつかの加工を施したものです
	/// 【加工箇所】
	/// ・UTF-8からシフトJISに文字コードを変更
	/// ・届出書を提出する労働局が作成するレジストリ・ディレクトリ関連情報から
	/// _先頭行(項目名行)を削除
	/// </summary>
	public class EGovLaborBureauDictionary : EGovSubmissionDestDictionaryBase {
		protected override string DictionaryFileName {
			get { return "RodokyokuK.org"; }
		}

		public override bool UsesPref {
			get { return false; }
		}
	}
}
