using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace PayHost
{
    public partial class HostData
    {
        /// <summary>社会保険対象者チェック（shaho-check）。</summary>
        public ShahoCheckData ShahoCheck { get; set; } = new ShahoCheckData();
    }

    /// <summary>
    /// The payment round a pay input screen checks before input starts, and the social-insurance data of its staff.
    /// The rounds calculated and approved are the data file's Keisanzumi and Shoninzumi.
    /// </summary>
    public class ShahoCheckData
    {
        /// <summary>
        /// The program id, caption and KyuSho have defaults, so a file that omits them checks the
        /// Kyuyo rounds of this program.
        /// </summary>
        public string ProgramId { get; set; } = "P230";
        public string Caption { get; set; } = "給与処理";
        /// <summary>
        /// Kyuyo is the default kind of payment; together with TsukiCode it selects the round that
        /// is checked.
        /// </summary>
        public KyuSho KyuSho { get; set; } = KyuSho.Kyuyo;
        /// <summary>支給回（給与 1～13回目、一時払い 14～18）。</summary>
        public short TsukiCode { get; set; }
        /// <summary>社員の支給日マスター。</summary>
        public int SikyubiId { get; set; }
        /// <summary>遡りの支給回もチェックするか。</summary>
        public bool ContainsSakanobori { get; set; }
        /// <summary>社会保険対象者チェックの条件画面を表示するか。</summary>
        public bool IsShowConditionForm { get; set; }
        /// <summary>問い合わせへの利用者の答え（順に）。</summary>
        public List<bool> Answers { get; set; } = new List<bool>();
        /// <summary>社会保険のマスター（標準報酬月額表）。</summary>
        public List<BEShakaiHoken> ShakaiHoken { get; set; } = new List<BEShakaiHoken>();
        /// <summary>社員の社会保険（ShainId ごと、次回の標準報酬月額を含む）。</summary>
        public List<BEShainShaho> ShainShaho { get; set; } = new List<BEShainShaho>();
        /// <summary>前回までのチェックの履歴。</summary>
        public List<BEShainShahoCheckRireki> ShahoCheckRireki { get; set; } = new List<BEShainShahoCheckRireki>();
    }
}
