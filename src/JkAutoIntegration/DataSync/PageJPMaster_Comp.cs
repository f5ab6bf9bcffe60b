/*
 * Fills the company page of the sync dialog. The generic base page gets company columns and the
 * Comp master type. Each side's entity (BEKaisha on the pay side, BEJPComp on the other) is
 * matched by its Code and shown as code and name joined by one space.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 連動データの同期ダイアログのページ：会社
    /// </summary>
    internal class PageJPMaster_Comp : PageJPMasterSyncInfoBase<BEKaisha, BEJPComp>
    {
        public PageJPMaster_Comp()
        {
            this.InitializeTable(JPDataSyncTableTool.ColumnCreators_Comp);
        }

        protected override JPIntegrationMasterType MasterType
        {
            get { return JPIntegrationMasterType.Comp; }
        }

        protected override string GetCode(BEKaisha entity)
        {
            return entity.Code;
        }

        protected override string GetCode(BEJPComp entity)
        {
            return entity.Code;
        }

        protected override string GetDisplayText(BEKaisha entity)
        {
            // For example, Code "001" and Name "Head" give "001 Head". Both sides build the text
            // the same way, so the two columns line up.
            return entity.Code + " " + entity.Name;
        }

        protected override string GetDisplayText(BEJPComp entity)
        {
            return entity.Code + " " + entity.Name;
        }
    }
}
