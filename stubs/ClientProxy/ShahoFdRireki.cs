// Stand-in for the TORMETO.Pay.ClientProxy proxy that the e-Gov electronic application calls to register the
// social-insurance FD history (社保FD履歴) on the Pay server: it stores the entity in the in-memory Pay server's table.
using TORMETO.BaseFramework;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClientProxy
{
    /// <summary>社保FD履歴のプロキシ。</summary>
    public partial class CPShahoFdRireki
    {
        /// <summary>社保FD履歴を登録します（Id と更新日時はサーバーが付けます）。</summary>
        public BusinessEntityResult<BEShahoFdRireki> Create(BEShahoFdRireki entity)
        {
            return new BusinessEntityResult<BEShahoFdRireki> { Target = PayServer.Table<BEShahoFdRireki>().Create(entity) };
        }
    }

    /// <summary>社保FD履歴のプロキシを作成します。</summary>
    public static partial class CPShahoFdRirekiFactory
    {
        public static CPShahoFdRireki Create()
        {
            return new CPShahoFdRireki();
        }
    }
}
