/*
 * Fills the pay-structure page of the sync dialog. The generic base page gets pay-item-name
 * columns and the PayItemName master type. The pay side (BEKyuyoTaikei) is keyed and labelled
 * through its TaikeiKihon, and the other side (BEPayItemName) through its own Code and Name.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 連動データの同期ダイアログのページ：給与体系
    /// </summary>
    internal class PageJPMaster_PayItemName : PageJPMasterSyncInfoBase<BEKyuyoTaikei, BEPayItemName>
    {
        public PageJPMaster_PayItemName()
        {
            this.InitializeTable(JPDataSyncTableTool.ColumnCreators_PayItemName);
        }

        protected override JPIntegrationMasterType MasterType
        {
            get { return JPIntegrationMasterType.PayItemName; }
        }

        protected override string GetCode(BEKyuyoTaikei entity)
        {
            // The code comes from the nested TaikeiKihon, so an entity whose TaikeiKihon is null
            // throws here.
            return entity.TaikeiKihon.Code;
        }

        protected override string GetCode(BEPayItemName entity)
        {
            return entity.Code;
        }

        protected override string GetDisplayText(BEKyuyoTaikei entity)
        {
            // Shown as code, a space and name, for example "10 Monthly".
            return entity.TaikeiKihon.Code + " " + entity.TaikeiKihon.Name;
        }

        protected override string GetDisplayText(BEPayItemName entity)
        {
            return entity.Code + " " + entity.Name;
        }
    }
}
