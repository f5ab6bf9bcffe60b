/*
 * Turns HR-system organization and post ids into payroll department (Bumon) and position
 * (Yakushoku) ids when comparing staff membership data. The constructor builds, once, the
 * sync-based maps, code-match fallback maps and id lookups. The sync-based maps each get a fixed
 * entry for key -1. FindCrossBumonId and FindCrossYakushokuId check the sync map first, then the
 * code match, and return -1 when neither matches. OrgKeta comes from the cached integration
 * setting rather than from a parameter.
 */
using TORMETO.Pay.BusinessEntity.Master;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BECompareStaffBelongInformation
    {
        /// <summary>
        /// 給与側組織長さ
        /// </summary>
        public short BumonKeta { get; }

        /// <summary>
        /// 人事ｼｽﾃﾑ組織長さ
        /// </summary>
        public short OrgKeta { get; }

        /// <summary>
        /// Id of the position whose code is "999". It is -1 when no such position exists and is
        /// also the target for post id -1.
        /// </summary>
        public int YakusyokuNoEditId { get; }

        public Dictionary<int, BEYakushoku> YakushokuDict { get; }

        public Dictionary<int, BEBumon> BumonDict { get; }

        /// <summary>
        /// Keyed by the HR organization's OldId. This is a public field, not a get-only property,
        /// so callers can replace it.
        /// </summary>
        public Dictionary<int, BEJPOrg> OrgDict;

        public Dictionary<int, BEMasterData> PostDict;

        private Dictionary<int, int> CrossOrgDict { get; }

        private Dictionary<int, int> CrossPostDict { get; }

        private Dictionary<int, BEBumon> CrossCodeOrgDict { get; }

        private Dictionary<int, BEYakushoku> CrossCodePostDict { get; }

        public BECompareStaffBelongInformation(List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo, JkIntegrationDataCache dataCache, short bumonKeta)
        {
            if (masterInfo == null)
            {
                masterInfo = new BEMasterInformation();
            }
            if (masterInfo.YakushokuList == null)
            {
                masterInfo.YakushokuList = new List<BEYakushoku>();
            }
            if (masterInfo.BumonList == null)
            {
                masterInfo.BumonList = new List<BEBumon>();
            }
            this.BumonKeta = bumonKeta;
            this.OrgKeta = dataCache.PayIntegrationSetting.Target.LatestOrgHistoryCodeLength;
            // Find returns null when no "999" exists, so the null-conditional access yields null
            // and ?? turns it into -1.
            this.YakusyokuNoEditId = masterInfo.YakushokuList.Find(yakushoku => yakushoku.Code == "999")?.Id ?? -1;
            this.BumonDict = masterInfo.BumonList.ToDictionary(entity => entity.Id);
            this.YakushokuDict = masterInfo.YakushokuList.ToDictionary(yakusyoku => yakusyoku.Id);

            var jkOrgSyncs = dataCache.JPMasterSync.TargetList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Org);
            var paySyncs = payMasterSyncList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Org);
            var dictOrg = JkAutoIntegrationTool.ToDictionaryCrossId(jkOrgSyncs, paySyncs);
            // Dictionary.Add throws if the sync map already has key -1.
            dictOrg.Add(-1, 1); // 未所属の同期は1固定
            this.CrossOrgDict = dictOrg;
            var jkPostSyncs = dataCache.JPMasterSync.TargetList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Post);
            var payPostSyncs = payMasterSyncList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.Post);
            var dictYakushoku = JkAutoIntegrationTool.ToDictionaryCrossId(jkPostSyncs, payPostSyncs);
            // When YakusyokuNoEditId is -1, post -1 maps to -1, the same value
            // FindCrossYakushokuId returns for an unresolved post.
            dictYakushoku.Add(-1, YakusyokuNoEditId);   //対応職種が無い場合、'999を設定
            this.CrossPostDict = dictYakushoku;
            // 人事ｼｽﾃﾑの組織ＣＤを給与商品の部門に一致したら同期テーブルの組織番号をみて見つかったら同期をとる
            this.CrossCodeOrgDict = JkAutoIntegrationTool.ToDictionaryOrgIdBumon(masterInfo.BumonList, dataCache.Org.TargetList);
            // 人事システムの職種ＣＤを給与商品の職種に一致したら同期テーブルの職種番号をみて見つかったら同期をとる
            var codeYakushokuDict = masterInfo.YakushokuList.ToDictionary(yakusyoku => yakusyoku.Code);
            // Only post codes that also exist as position codes survive. For example, post codes
            // {"10","20"} and position codes {"20","999"} give {"20"}.
            var crossCodes = dataCache.Post.MasterDataList.Select(masterData => masterData.Code).Intersect(codeYakushokuDict.Keys);
            // Maps each matching post's Id to the position with the same code. ToDictionary throws
            // if two posts share an Id.
            this.CrossCodePostDict = dataCache.Post.MasterDataList.Where(masterData =>
            {
                return crossCodes.Contains(masterData.Code);
            }).ToDictionary(masterData => masterData.Id, masterData => codeYakushokuDict[masterData.Code]);

            this.OrgDict = dataCache.Org.TargetList.ToDictionary(org => org.OldId);
            this.PostDict = dataCache.Post.MasterDataList.ToDictionary(masterData => masterData.Id);
        }

        /// <summary>
        /// Order: -1 returns 0 before any lookup, then the sync map, then the code match, else -1.
        /// For example, oldId 25 missing from CrossOrgDict but code-matched to a Bumon with Id 7
        /// returns 7.
        /// </summary>
        public int FindCrossBumonId(int oldId)
        {
            // 未所属は0
            if (oldId == -1)
            {
                return 0;
            }
            int id = 0;
            if (CrossOrgDict.TryGetValue(oldId, out id))
            {
                return id;
            }
            // コードが一致すればその組織に同期を取る
            BEBumon bumon = null;
            if (CrossCodeOrgDict.TryGetValue(oldId, out bumon))
            {
                return bumon.Id;
            }
            return -1;
        }

        /// <summary>
        /// There is no special case here: postId -1 resolves through the fixed CrossPostDict entry
        /// to YakusyokuNoEditId. Sync mappings win over code matches.
        /// </summary>
        public int FindCrossYakushokuId(int postId)
        {
            int id = 0;
            if (CrossPostDict.TryGetValue(postId, out id))
            {
                return id;
            }
            BEYakushoku yakushoku = null;
            if (CrossCodePostDict.TryGetValue(postId, out yakushoku))
            {
                return yakushoku.Id;
            }
            return -1; 
        }
    }
}
