/*
 * Maps in both directions between HR pay item name ids and payroll pay-system (KyuyoTaikei) ids
 * when comparing staff pay data. The constructor exposes the masters as read-only dictionaries. It
 * builds a sync-based map with a fixed -1→0 entry, plus its inverse. It also builds one code-match
 * fallback for each direction. FindCrossKyuyoTaikeiId returns -1 when it finds no match, and
 * FindCrossPayItemNameId returns 0.
 */
using TORMETO.Pay.BusinessEntity.Master;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    public class BECompareStaffPayInformation
    {
        public ReadOnlyDictionary<int, BEBumon> BumonDict { get; }

        public ReadOnlyDictionary<int, BEKyuyoTaikei> KyuyoTaikeiDict { get; }

        public ReadOnlyDictionary<int, BEPayItemName> PayItemNameDict { get; }

        /// <summary>
        /// Unlike the other dictionaries this one has a public setter. The inverse
        /// CrossPayItemNamePayIdDict is built from it only in the constructor, so replacing it
        /// later does not change the inverse.
        /// </summary>
        public ReadOnlyDictionary<int, int> CrossPayItemNameJkIdDict { get; set; }

        public ReadOnlyDictionary<int, int> CrossPayItemNamePayIdDict { get; }

        private Dictionary<int, BEKyuyoTaikei> CrossCodePayItemNameJkIdDict { get; }

        private Dictionary<int, BEPayItemName> CrossCodePayItemNamePayIdDict { get; }

        public BECompareStaffPayInformation(List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo, JkIntegrationDataCache dataCache)
        {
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

            this.BumonDict = new ReadOnlyDictionary<int, BEBumon>(masterInfo.BumonList.ToDictionary(entity => entity.Id));
            this.KyuyoTaikeiDict = new ReadOnlyDictionary<int, BEKyuyoTaikei>(masterInfo.KyuyoTaikeiList.ToDictionary(taikei => taikei.TaikeiKihon.Id));
            this.PayItemNameDict = new ReadOnlyDictionary<int, BEPayItemName>(dataCache.PayItemName.TargetList.ToDictionary(payItem => payItem.Id));
            var jkPayItemNameSyncs = dataCache.JPMasterSync.TargetList.FindAll(mastersync => mastersync.MasterType == JPIntegrationMasterType.PayItemName);
            var paySyncs = payMasterSyncList.FindAll(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName);
            var dict = JkAutoIntegrationTool.ToDictionaryCrossId(jkPayItemNameSyncs, paySyncs);
            // Pay item name -1 maps to pay system 0, and after inversion pay system 0 maps back to
            // -1. Add throws if key -1 already exists.
            dict.Add(-1, 0);
            this.CrossPayItemNameJkIdDict = new ReadOnlyDictionary<int, int>(dict);
            // Swaps keys and values. For example, {5→3, -1→0} becomes {3→5, 0→-1}. ToDictionary
            // throws if two pay item names map to the same pay-system id.
            this.CrossPayItemNamePayIdDict = new ReadOnlyDictionary<int, int>(this.CrossPayItemNameJkIdDict.ToDictionary(pair => pair.Value, pair => pair.Key));
            var codeKyuyoTaikeiDict = masterInfo.KyuyoTaikeiList.ToDictionary(taikei => taikei.TaikeiKihon.Code);
            var crossPayItemNameCodes = dataCache.PayItemName.TargetList.Select(payItemName => payItemName.Code).Intersect(codeKyuyoTaikeiDict.Keys);
            // Fallback keyed by pay item name Id, pointing to the pay system whose
            // TaikeiKihon.Code equals the pay item name's Code.
            this.CrossCodePayItemNameJkIdDict = dataCache.PayItemName.TargetList.Where(payItemName => crossPayItemNameCodes.Contains(payItemName.Code))
                .ToDictionary(payItemName => payItemName.Id, payItemName => codeKyuyoTaikeiDict[payItemName.Code]);

            var codePayItemNameDict = dataCache.PayItemName.TargetList.ToDictionary(payItemName => payItemName.Code);
            var crossKyuyoTaikeiCodes = masterInfo.KyuyoTaikeiList.Select(taikei => taikei.TaikeiKihon.Code).Intersect(codePayItemNameDict.Keys);
            // Reverse fallback keyed by pay-system Id, pointing to the pay item name with the same
            // code.
            this.CrossCodePayItemNamePayIdDict = masterInfo.KyuyoTaikeiList.Where(taikei => crossKyuyoTaikeiCodes.Contains(taikei.TaikeiKihon.Code))
                .ToDictionary(taikei => taikei.TaikeiKihon.Id, taikei => codePayItemNameDict[taikei.TaikeiKihon.Code]);
        }

        /// <summary>
        /// Checks the sync map first, then the code match. For example, id -1 hits the fixed entry
        /// and returns 0.
        /// </summary>
        public int FindCrossKyuyoTaikeiId(int payItemNameId)
        {
            int id;
            if (CrossPayItemNameJkIdDict.TryGetValue(payItemNameId, out id))
            {
                return id;
            }
            // 体系コードが一致すればその値を設定
            BEKyuyoTaikei taikei = null;
            if (CrossCodePayItemNameJkIdDict.TryGetValue(payItemNameId, out taikei))
            {
                return taikei.TaikeiKihon.Id;
            }
            return -1;
        }

        /// <summary>
        /// The -1 initial value is overwritten by TryGetValue either way. An unresolved taikeiId
        /// returns 0, while taikeiId 0 returns -1 through the inverse fixed entry.
        /// </summary>
        public int FindCrossPayItemNameId(int taikeiId)
        {
            int id = -1;
            if (CrossPayItemNamePayIdDict.TryGetValue(taikeiId, out id))
            {
                return id;
            }
            BEPayItemName payItem = null;
            if (CrossCodePayItemNamePayIdDict.TryGetValue(taikeiId, out payItem))
            {
                return payItem.Id;
            }
            return 0;
        }
    }
}
