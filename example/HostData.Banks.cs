using System.Collections.Generic;
using TORMETO.Pay.BusinessEntity.Master;

namespace PayHost
{
    public partial class HostData
    {
        /// <summary>銀行マスター。</summary>
        public List<BEBank> Bank { get; set; } = new List<BEBank>();
        /// <summary>銀行支店マスター。</summary>
        public List<BEBankBranch> BankBranch { get; set; } = new List<BEBankBranch>();
        /// <summary>会社の振込口座。</summary>
        public List<BEBankAccount> BankAccount { get; set; } = new List<BEBankAccount>();
    }
}
