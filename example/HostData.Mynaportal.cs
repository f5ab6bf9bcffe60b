using System.Collections.Generic;
using TORMETO.Pay.ClTools.DenshiShinsei;

namespace PayHost
{
    public partial class HostData
    {
        /// <summary>マイナポータルの電子申請：ソフトウェア提供者、gBizID の法人、送信する届書。</summary>
        public MynaHostData Myna { get; set; } = new MynaHostData();
    }

    /// <summary>What the Mynaportal jobs add to the e-Gov data (the same company, party data, certificates and attachment).</summary>
    public class MynaHostData
    {
        /// <summary>ソフトウェアID：設定ファイルの Myna セクションに書き、マイナポータルのスタンドインに提供者として登録します。</summary>
        public string SoftwareId { get; set; }
        /// <summary>ソフトウェアのパスワード。</summary>
        public string Password { get; set; }
        /// <summary>gBizID のアカウントがある法人番号。</summary>
        public List<string> GBizIdCorporateNumbers { get; set; } = new List<string>();
        /// <summary>マイナポータルへ送信する届書。</summary>
        public TodokeFlag TodokeFlag { get; set; }
        /// <summary>マイナポータルで送る雇用保険の届書の提出先（公共職業安定所）。</summary>
        public string AnteishoId { get; set; }
    }
}
