// Stand-in for parts of TORMETO.Pay.BusinessEntity.Master that the data sync uses: the post and pay-system
// search conditions narrowed to a list of ids (the proxies' Find in stubs/ClientProxy/MasterProxies.cs keeps only those ids),
// and the refresh of a master holder with every master another holder holds.
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Pay.BusinessEntity.Master
{
    public partial class BEYakushokuCondition
    {
        /// <summary>対象の役職 Id（IdOperator が In のとき）。</summary>
        public List<int> IdCollection { get; set; }
        public WhereQueryOperator? IdOperator { get; set; }
    }

    public partial class BEKyuyoTaikeiCondition
    {
        /// <summary>対象の給与体系 Id（IdOperator が In のとき）。</summary>
        public List<int> IdCollection { get; set; }
        public WhereQueryOperator? IdOperator { get; set; }
    }

    public partial class BEMasterInformation
    {
        /// <summary>source の保持するすべてのマスターで、このマスター情報を置き換えます。</summary>
        public void RefreshAllMaster(BEMasterInformation source)
        {
            foreach (var property in typeof(BEMasterInformation).GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(this, property.GetValue(source));
                }
            }
        }
    }
}
