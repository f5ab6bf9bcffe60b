/*
 * Builds the lookup tables needed to copy staff information, filling only the tables that match
 * the requested master types. The constructor walks the master type list once. Each staff-related
 * type builds one or two dictionaries from the pay-side sync list, the cached JK-side sync
 * targets, the pay master information, or the cached relation and job master data. Any table whose
 * type is not requested stays null, so callers should read only the dictionaries that match the
 * types they passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Pay.BusinessEntity.Master;
using System.Collections.ObjectModel;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 職員情報のコピーに必要なデータクラス
    /// </summary>
    public class BECopyToStaffInformation
    {
        /// <summary>
        /// 他組織対応組織辞書
        /// </summary>
        public ReadOnlyDictionary<int, int> CrossOrgDict { get; set; }

        /// <summary>
        /// 他組織対応職位辞書
        /// </summary>
        public ReadOnlyDictionary<int, int> CrossPostDict { get; set; }

        /// <summary>
        /// 他組織対応支給控除項目名辞書
        /// </summary>
        public ReadOnlyDictionary<int, int> CrossPayItemNameDict { get; set; }

        /// <summary>
        /// 社会保険辞書(key:社会保険ID、value:社会保険)
        /// </summary>
        public ReadOnlyDictionary<int, BEShakaiHoken> ShakaiHokenDict { get; set; }

        /// <summary>
        /// 続柄辞書
        /// </summary>
        public Dictionary<string, BEMasterData> RelationDict { get; set; }

        /// <summary>
        /// 職業辞書
        /// </summary>
        public Dictionary<string, BEMasterData> JobDict { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BECopyToStaffInformation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="masterTypeList">マスタ種別リスト</param>
        /// <param name="payMasterSyncList">給与側マスタ同期リスト</param>
        /// <param name="masterInfo">マスタ情報Bean（給与）</param>
        /// <param name="dataCache">JKシステム連携用データキャッシュ</param>
        /// <param name="useCreate">転送データ新規作成フラグ</param>
        public BECopyToStaffInformation(List<JPIntegrationMasterType> masterTypeList, List<BEJPMasterSync> payMasterSyncList, BEMasterInformation masterInfo, JkIntegrationDataCache dataCache, bool useCreate)
        {
            // If a master type appears more than once in the list, its dictionaries are rebuilt
            // and the last build replaces the earlier one.
            foreach (JPIntegrationMasterType masterType in masterTypeList)
            {
                switch (masterType)
                {
                    // Both CrossOrgDict and CrossPostDict stay null when useCreate is false, even
                    // if StaffBelong is requested.
                    case JPIntegrationMasterType.StaffBelong:
                        // 他組織対応作成をする場合のみ
                        if (useCreate)
                        {
                            // 組織は、JK側の組織連携IDを取得
                            var orgList = JkAutoIntegrationTool.ToDictionaryCrossId(
                                payMasterSyncList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.Org),
                                dataCache.JPMasterSync.TargetList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.Org));

                            CrossOrgDict = new ReadOnlyDictionary<int, int>(orgList);

                            // 職位は、(非)役職から、一時出向で利用することは無いものとし、JK側の組織連携IDを文字列として'-'で初期化して取得
                            var yakushokuId = masterInfo.YakushokuList.Find(yakushoku => yakushoku.Code == "999").Id;
                            // Pairs the pay-side Post sync entries with the JK-side Post sync
                            // targets, in the same way as the organisation table above.
                            var postList = JkAutoIntegrationTool.ToDictionaryCrossId(
                                payMasterSyncList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.Post),
                                dataCache.JPMasterSync.TargetList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.Post));
                            // The indexer adds or overwrites, so the position with code 999 always
                            // maps to -1, whether or not a sync pair already produced an entry for
                            // it.
                            postList[yakushokuId] = -1;

                            CrossPostDict = new ReadOnlyDictionary<int, int>(postList);
                        }
                        break;

                    // The pay item table is built whenever StaffPay is requested, independent of
                    // useCreate.
                    case JPIntegrationMasterType.StaffPay:
                        // 支給控除項目名は、028参照ロジックより、基本給を'0'固定で取得し、それ以外もJK側の組織連携IDを文字列として'-'で初期化して取得
                        var payItemList = JkAutoIntegrationTool.ToDictionaryCrossId(
                            payMasterSyncList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName),
                            dataCache.JPMasterSync.TargetList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName));
                        // Key 0 is forced to -1 through the indexer, adding it or replacing any
                        // mapping that came from the sync lists.
                        payItemList[0] = -1;

                        CrossPayItemNameDict = new ReadOnlyDictionary<int, int>(payItemList);
                        break;

                    // Enumerable.ToDictionary throws ArgumentException if two social insurance
                    // entries share the same Id, so Ids in ShakaiHokenList must be unique.
                    case JPIntegrationMasterType.StaffShaho:
                        // 社会保険辞書
                        ShakaiHokenDict = new ReadOnlyDictionary<int, BEShakaiHoken>(masterInfo.ShakaiHokenList.ToDictionary(shakaiHoken => shakaiHoken.Id));
                        break;

                    // The relation and job tables are keyed by different name fields: ShortName
                    // for relations, Name1 for jobs.
                    case JPIntegrationMasterType.StaffFamily:
                        // 続柄辞書
                        RelationDict = ToDictionaryRelation(dataCache.Relation.MasterDataList);
                        // 職業辞書
                        JobDict = ToDictionaryJob(dataCache.Job.MasterDataList);
                        break;

                    // Other master types, such as Org, Post and PayItemName themselves, build no
                    // table here.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 続柄辞書取得メソッド
        /// </summary>
        /// <param name="masterDataList">続柄一覧</param>
        /// <returns>続柄辞書</returns>
        private static Dictionary<string, BEMasterData> ToDictionaryRelation(List<BEMasterData> masterDataList)
        {
            // 戻り値用辞書クラス
            Dictionary<string, BEMasterData> relationDict = new Dictionary<string, BEMasterData>();

            // コードで昇順にソート
            masterDataList.Sort((a, b) => a.Code.CompareTo(b.Code));

            // 辞書に追加
            masterDataList.ForEach(masterData =>
            {
                // 辞書に追加できるのは名称が重複していない場合のみ
                if (!relationDict.ContainsKey(masterData.ShortName))
                {
                    // Because the list was sorted by code first, the entry with the smallest code
                    // wins when names repeat. For example, codes 02 and 01 both named X leave the
                    // entry with code 01. A null ShortName makes ContainsKey throw, because the
                    // keys are strings.
                    relationDict.Add(masterData.ShortName, masterData);
                }
            });

            // List.Sort reorders the caller's list in place, so the cached relation list stays
            // sorted by code afterwards. An empty list yields an empty dictionary.
            return relationDict;
        }

        /// <summary>
        /// 職業辞書取得メソッド
        /// </summary>
        /// <param name="masterDataList">職業一覧</param>
        /// <returns>職業辞書</returns>
        private static Dictionary<string, BEMasterData> ToDictionaryJob(List<BEMasterData> masterDataList)
        {
            // 戻り値用辞書クラス
            Dictionary<string, BEMasterData> jobDict = new Dictionary<string, BEMasterData>();

            // コードで昇順にソート
            masterDataList.Sort((a, b) => a.Code.CompareTo(b.Code));

            // 辞書に追加
            masterDataList.ForEach(masterData =>
            {
                // 辞書に追加できるのは名称が重複していない場合のみ
                if (!jobDict.ContainsKey(masterData.Name1))
                {
                    // As with relations, the smallest code is kept for a repeated Name1, and a
                    // null Name1 throws.
                    jobDict.Add(masterData.Name1, masterData);
                }
            });

            // The cached job list is also left sorted by code, and an empty list gives an empty
            // dictionary.
            return jobDict;
        }
    }
}
