using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TORMETO.BaseFramework.ClientProxy;
using TORMETO.Pay.BusinessEntity.Master;

namespace PayHost
{
    public partial class HostData
    {
        /// <summary>部門マスター。</summary>
        public List<BEBumon> Bumon { get; set; } = new List<BEBumon>();
        /// <summary>役職マスター。</summary>
        public List<BEYakushoku> Yakushoku { get; set; } = new List<BEYakushoku>();
        /// <summary>社員の所属（社員コード → 部門・役職の Id）。</summary>
        public List<ShainShozokuData> ShainShozoku { get; set; } = new List<ShainShozokuData>();
        /// <summary>帳票を出力するプリンタ。</summary>
        public string ReportPrinter { get; set; } = "PayPrinter";
        /// <summary>出力デザイン（カタログとレイアウト）。</summary>
        public List<OutputDesignData> OutputDesigns { get; set; } = new List<OutputDesignData>();
        /// <summary>項目の定義（MD* の項目表）。</summary>
        public List<MDKoumokuDefinition> Koumoku { get; set; } = new List<MDKoumokuDefinition>();
        /// <summary>給与体系マスター。</summary>
        public List<BEKyuyoTaikei> KyuyoTaikei { get; set; } = new List<BEKyuyoTaikei>();
        /// <summary>項目パターンマスター。</summary>
        public List<BEKoumokuPtn> KoumokuPtn { get; set; } = new List<BEKoumokuPtn>();
        /// <summary>集約マスター。</summary>
        public List<BEShuyaku> Shuyaku { get; set; } = new List<BEShuyaku>();
        /// <summary>帳票に出力する項目の値。</summary>
        public List<KoumokuValueData> KoumokuValues { get; set; } = new List<KoumokuValueData>();
    }

    /// <summary>
    /// One staff's assignment, keyed by staff code; the ids refer to the department, position and
    /// payment-date masters.
    /// </summary>
    public class ShainShozokuData
    {
        public string ShainCode { get; set; }
        public int BumonId { get; set; }
        public int YakushokuId { get; set; }
        public int SikyubiId { get; set; }
    }

    /// <summary>One report design: its catalog row and its layout (the design text, as JSON).</summary>
    public class OutputDesignData
    {
        public string Name { get; set; }
        public string ProgramId { get; set; }
        public OutputDesignType DesignType { get; set; }
        public int Flag1 { get; set; }
        public int Flag2 { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// The layout is held as a JSON object in the data file; ToEntity turns it into text.
        /// </summary>
        public JObject Layout { get; set; }

        public BECommonOutputDesign ToEntity()
        {
            // The catalog fields are copied one to one. JObject.ToString writes indented JSON, and
            // a missing layout gives a null DesignLayout instead of failing.
            return new BECommonOutputDesign
            {
                Name = Name,
                ProgramId = ProgramId,
                DesignType = DesignType,
                Flag1 = Flag1,
                Flag2 = Flag2,
                DisplayName = DisplayName,
                DesignLayout = Layout?.ToString(),
            };
        }
    }

    /// <summary>
    /// One item's value for the reports, looked up by item code; decimal keeps amounts exact.
    /// </summary>
    public class KoumokuValueData
    {
        public string Code { get; set; }
        public decimal Value { get; set; }
    }
}
