using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Shain;

namespace PayHost
{
    /// <summary>The electronic-application part of the data file: the insurance registrations and the staff to report.</summary>
    public partial class HostData
    {
        /// <summary>社会保険の登録。</summary>
        public BEShakaiHoken ShakaiHoken { get; set; } = new BEShakaiHoken();
        /// <summary>雇用保険の登録。</summary>
        public BEKoyoHoken KoyoHoken { get; set; } = new BEKoyoHoken();
        /// <summary>電子申請で届け出る社員と、届出の作成条件。</summary>
        public HostDenshiShinsei DenshiShinsei { get; set; } = new HostDenshiShinsei();

        /// <summary>The qualification acquisitions of the data file, joined with the staff they name.</summary>
        public List<BEShikakuShutokuShain> GetShikakuShutokuShainList()
        {
            // One result per entry, in the order of ShikakuShutoku, so a staff member listed twice
            // appears twice.
            return DenshiShinsei.ShikakuShutoku.Select(item =>
            {
                // Throws InvalidOperationException when no staff member has this id.
                var info = FindShain(item.ShainId);
                // Missing Shaho, name or Koyo records become empty entities so the result never
                // holds null for them. Shain itself is taken as found.
                return new BEShikakuShutokuShain
                {
                    Shain = info.Shain,
                    ShainShaho = info.ShainShaho ?? new BEShainShaho(),
                    ShainName = info.ShainName ?? new BEShainName(),
                    ShainKoyo = info.ShainKoyo ?? new BEShainKoyo(),
                    ShikakuShutoku = item.ShikakuShutoku,
                };
            }).ToList();
        }

        /// <summary>The qualification losses of the data file (or the staff turning 70), joined with the staff they name.</summary>
        public List<BEShikakuSoshitsuShain> GetShikakuSoshitsuShainList(IEnumerable<HostShikakuSoshitsu> items)
        {
            // Takes either ShikakuSoshitsu or Turn70, which share the HostShikakuSoshitsu shape.
            return items.Select(item =>
            {
                var info = FindShain(item.ShainId);
                return new BEShikakuSoshitsuShain
                {
                    Shain = info.Shain,
                    ShainShaho = info.ShainShaho ?? new BEShainShaho(),
                    ShainName = info.ShainName ?? new BEShainName(),
                    ShainKoyo = info.ShainKoyo ?? new BEShainKoyo(),
                    ShikakuSoshitsu = item.ShikakuSoshitsu,
                };
            }).ToList();
        }

        /// <summary>
        /// DenshiShinsei.Shain is searched before the file's Shain list, so a staff member in both
        /// resolves to the DenshiShinsei entry. When neither list has the id, First throws.
        /// </summary>
        private BEShainInformation FindShain(int shainId) => DenshiShinsei.Shain.Concat(Shain).First(info => info.Shain.Id == shainId);
    }

    /// <summary>電子申請の届出の作成条件と届け出る社員。</summary>
    public class HostDenshiShinsei
    {
        /// <summary>
        /// Defaults to 1 when the file omits it.
        /// </summary>
        public short FdNum { get; set; } = 1;
        public IntDate CreateDate { get; set; }
        public ShahoDenshiShinseiCheckDataMode CheckDataMode { get; set; } = ShahoDenshiShinseiCheckDataMode.EGov;
        /// <summary>雇用保険の連記式項目バージョン。</summary>
        public string RenkishikiKoumokuVersion { get; set; } = string.Empty;
        /// <summary>届け出る社員（社員情報）。</summary>
        public List<BEShainInformation> Shain { get; set; } = new List<BEShainInformation>();
        /// <summary>個人ID → マイナンバー（My Number の連携で得たもの）。</summary>
        public Dictionary<int, string> MyNumbers { get; set; } = new Dictionary<int, string>();
        public List<BEShahoFdKoyukoumoku> KoyuKoumoku { get; set; } = new List<BEShahoFdKoyukoumoku>();
        public List<HostShikakuShutoku> ShikakuShutoku { get; set; } = new List<HostShikakuShutoku>();
        public List<HostShikakuSoshitsu> ShikakuSoshitsu { get; set; } = new List<HostShikakuSoshitsu>();
        /// <summary>70歳に到達する社員。</summary>
        public List<HostShikakuSoshitsu> Turn70 { get; set; } = new List<HostShikakuSoshitsu>();
    }

    public class HostShikakuShutoku
    {
        public int ShainId { get; set; }
        public BEShikakuShutoku ShikakuShutoku { get; set; } = new BEShikakuShutoku();
    }

    public class HostShikakuSoshitsu
    {
        public int ShainId { get; set; }
        public BEShikakuSoshitsu ShikakuSoshitsu { get; set; } = new BEShikakuSoshitsu();
    }
}
