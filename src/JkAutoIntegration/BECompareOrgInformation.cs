/*
 * Builds the lookup tables used to compare organization data between the payroll department and
 * pay-system masters and the HR system's organization and pay item name records. The constructor
 * does all the work, and the properties are read-only. It first replaces a null master entity or
 * null lists with empty ones. It then keys each master by its id and builds a sync-based map from
 * pay item name ids to pay-system ids. Finally it builds a code-based map from pay-system ids to
 * the pay item name that has the same code.
 */
using TORMETO.Pay.BusinessEntity.Master;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BECompareOrgInformation
    {
        /// <summary>
        /// 給与側桁数設定
        /// </summary>
        public short BumonKeta { get; }

        /// <summary>
        /// 人事ｼｽﾃﾑ組織長さ
        /// </summary>
        public short OrgKeta { get; }

        public Dictionary<int, BEBumon> BumonDict { get; }

        public Dictionary<int, BEJPOrg> PayOrgDict { get; }

        public Dictionary<int, BEJPOrg> OrgDict { get; }

        public Dictionary<int, BEKyuyoTaikei> KyuyoTaikeiDict { get; }

        public Dictionary<int, BEPayItemName> PayItemNameDict { get; }

        public Dictionary<int, int> CrossTaikeiDict { get; }

        public Dictionary<int, BEPayItemName> CrossCodeTaikeiDict { get; }

        public BECompareOrgInformation(List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo, JkIntegrationDataCache dataCache, short bumonKeta, short orgCodeLength)
        {
            // Replacing null lists below also sets them on the caller's masterInfo object, so the
            // caller sees empty lists afterwards instead of null.
            if (masterInfo == null)
            {
                masterInfo = new BEMasterInformation();
            }
            if (masterInfo.BumonList == null)
            {
                masterInfo.BumonList = new List<BEBumon>();
            }
            if (masterInfo.KyuyoTaikeiList == null)
            {
                masterInfo.KyuyoTaikeiList = new List<BEKyuyoTaikei>();
            }
            this.BumonKeta = bumonKeta;
            this.OrgKeta = orgCodeLength;
            // ToDictionary throws ArgumentException if two departments share an Id, and the same
            // holds for every dictionary built here.
            this.BumonDict = masterInfo.BumonList.ToDictionary(entity => entity.Id);
            this.PayOrgDict = JkAutoIntegrationTool.ToDictionaryBumonIdJPOrg(masterInfo.BumonList, dataCache.Org.TargetList);
            // Keyed by the HR organization's OldId, not its Id.
            this.OrgDict = dataCache.Org.TargetList.ToDictionary(entity => entity.OldId);
            this.KyuyoTaikeiDict = masterInfo.KyuyoTaikeiList.ToDictionary(taikei => taikei.TaikeiKihon.Id);
            this.PayItemNameDict = dataCache.PayItemName.TargetList.ToDictionary(payItem => payItem.Id);
            // The jk-side syncs come from the caller's list and the pay-side syncs from the data
            // cache, both filtered to pay item name records.
            var jkTaikeiSyncs = payMasterSyncList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName);
            var payTaikeiSyncs = dataCache.JPMasterSync.TargetList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName);
            this.CrossTaikeiDict = JkAutoIntegrationTool.ToDictionaryCrossId(jkTaikeiSyncs, payTaikeiSyncs);
            // 給与体系なしは0と-1しかnullは来ない
            this.CrossTaikeiDict.Add(0, -1);
            // 給与項目名のコードと体系ＣＤをもとに体系ＣＤを見つける
            var codePayItemNameDict = dataCache.PayItemName.TargetList.ToDictionary(payItemName => payItemName.Code);
            // For example, pay-system codes {"01","02"} and pay item name codes {"02","03"} give
            // {"02"}, so only the pay system coded "02" gets an entry, mapped from its
            // TaikeiKihon.Id to the pay item name coded "02".
            var crossCodes = masterInfo.KyuyoTaikeiList.Select(taikei => taikei.TaikeiKihon.Code).Intersect(codePayItemNameDict.Keys);
            this.CrossCodeTaikeiDict = masterInfo.KyuyoTaikeiList.Where(taikei => crossCodes.Contains(taikei.TaikeiKihon.Code))
                    .ToDictionary(taikei => taikei.TaikeiKihon.Id, taikei => codePayItemNameDict[taikei.TaikeiKihon.Code]);
        }
    }
}
