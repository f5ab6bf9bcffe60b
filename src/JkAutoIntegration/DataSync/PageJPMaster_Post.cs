/*
 * Fills the position page of the sync dialog. The generic base page gets post columns and the Post
 * master type. Pay-side positions (BEYakushoku) and the other side's BEMasterData rows are matched
 * by Code and shown as code and name.
 */
using TORMETO.Pay.BusinessEntity.Master;
using TORMETO.Pay.BusinessEntity.Rendo;

namespace TORMETO.Pay.ClTools.JkAutoIntegration.DataSync
{
    /// <summary>
    /// 連動データの同期ダイアログのページ：役職
    /// </summary>
    internal class PageJPMaster_Post : PageJPMasterSyncInfoBase<BEYakushoku, BEMasterData>
    {
        public PageJPMaster_Post()
        {
            this.InitializeTable(JPDataSyncTableTool.ColumnCreators_Post);
        }

        protected override JPIntegrationMasterType MasterType
        {
            get { return JPIntegrationMasterType.Post; }
        }

        protected override string GetCode(BEYakushoku entity)
        {
            return entity.Code;
        }

        protected override string GetCode(BEMasterData entity)
        {
            return entity.Code;
        }

        protected override string GetDisplayText(BEYakushoku entity)
        {
            return entity.Code + " " + entity.Name;
        }

        protected override string GetDisplayText(BEMasterData entity)
        {
            // The other side's name comes from Name1, for example Code "05" and Name1 "Chief" give
            // "05 Chief".
            return entity.Code + " " + entity.Name1;
        }
    }
}
