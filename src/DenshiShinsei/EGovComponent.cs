/*
 * Result types for official-document operations. EGovOfficialDocumentResult adds a download flag
 * to EGovResultBase, the entity result adds the merged document, and the list result pairs a
 * BEEGovApplyItem with the per-document results.
 */
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Pay.ClTools.DenshiShinsei
{
    public class EGovOfficialDocumentEntityResult : EGovOfficialDocumentResult
    {
        /// <summary>
        /// 公文書
        /// </summary>
        public BEEGovOfficialDocument Target { get; set; }
    }

    public class EGovOfficialDocumentResult : EGovResultBase
    {
        /// <summary>
        /// ダウンロード済みかどうか
        /// </summary>
        public bool IsDownloaded { get; set; }

        public EGovOfficialDocumentResult()
        {

        }
    }

    public class EGovOfficialDocumentEntitiesResult : BusinessEntitiesResult<BEEGovApplyItem, List<EGovOfficialDocumentEntityResult>>
    {
        /// <summary>
        /// A plain settable flag; nothing in this class sets or reads it.
        /// </summary>
        public bool IsDialogResultOK { get; set; }
    }

}
