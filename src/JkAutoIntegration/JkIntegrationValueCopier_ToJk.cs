/*
 * Copies values from the pay-side business entities into the Jk/JP entities: the company, position
 * and pay-item-name masters, the department tree, an employee's basic, image, address, pay,
 * social-insurance and family data, and the integration settings. The public entry points change
 * the passed Jk entity in place, except the organization routines, which return a new list. Child
 * rows are marked Create, Modify or Erase through OperationType values. CopyToStaff dispatches by
 * JPIntegrationMasterType to private copy routines and records each section's sync id from
 * ShainSyncIdDictionary. Pay rows are matched by StartDate, and most pay routines sort PayList
 * first because later lookups use FindLast and LastOrDefault on that order.
 * BECopyToStaffInformation supplies the lookup dictionaries shared by the staff routines, and two
 * static read-only dictionaries translate slot numbers into pay item codes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using TORMETO.Pay.BusinessEntity.Master;

namespace TORMETO.Pay.ClTools.JkAutoIntegration
{
    /// <summary>
    /// 人事のエンティティの値をコピーするためのクラスです。
    /// </summary>
    public static class JkIntegrationValueCopier_ToJk
    {
        #region 企業マスタ

        /// <summary>
        /// 企業の値を人事にコピーします。
        /// </summary>
        /// <param name="payEntity">企業</param>
        /// <param name="jkEntity">JPComp</param>
        public static void CopyToJPComp(TORMETO.Pay.BusinessEntity.Master.BEKaisha payEntity, BEJPComp jkEntity)
        {
            // Straight field copy from BEKaisha to BEJPComp. The employer name and kana parts go
            // to the President fields, and the code digit settings go to OrgCodeLength and
            // StaffCodeLength. As in every copy routine here, the sync id is stored as its
            // ToString text.
            jkEntity.Code = payEntity.Code;
            jkEntity.Name = payEntity.Name;
            jkEntity.Kana = payEntity.Kana;
            // Koyomi becomes 0 for KoyomiMode.Seireki and 1 for every other KoyomiMode value.
            jkEntity.Koyomi
                = payEntity.Koyomi == BaseFramework.KoyomiMode.Seireki
                ? (short)0 : (short)1;
            jkEntity.ZipCode = payEntity.ZipCode;
            jkEntity.Address1 = payEntity.Address1;
            jkEntity.Address2 = payEntity.Address2;
            jkEntity.Address1Kana = payEntity.Address1Kana;
            jkEntity.Address2Kana = payEntity.Address2Kana;
            jkEntity.Tel = payEntity.Tel;
            jkEntity.Fax = payEntity.Fax;
            jkEntity.PresidentLastName = payEntity.EmployerSei;
            jkEntity.PresidentFirstName = payEntity.EmployerMei;
            jkEntity.PresidentLastKana = payEntity.EmployerSeiKana;
            jkEntity.PresidentFirstKana = payEntity.EmployerMeiKana;
            jkEntity.OrgCodeLength = payEntity.BumonCodeKeta;
            jkEntity.StaffCodeLength = payEntity.ShainCodeKeta;
            jkEntity.JPMasterSyncId = payEntity.JPMasterSyncId.ToString();
        }

        #endregion

        #region 役職・勤続マスタ

        /// <summary>
        /// 役職マスタの値を人事マスタにコピーします。
        /// </summary>
        /// <param name="payEntity">給与(役職マスタ)</param>
        /// <param name="jkEntity">人事(マスタ情報)</param>
        /// <param name="masterKindId">XMLの項目にあるマスタ種別ID</param>
        public static void CopyToMasterData(TORMETO.Pay.BusinessEntity.Master.BEYakushoku payEntity, BEMasterData jkEntity, int masterKindId)
        {
            // The master kind id comes from the caller, not from the position entity, so the same
            // routine can fill BEMasterData rows of whatever kind the caller names. Code, Name1
            // and the sync id are always overwritten.
            jkEntity.MasterKindId = masterKindId;
            jkEntity.Code = payEntity.Code;
            jkEntity.Name1 = payEntity.Name;
            jkEntity.JPMasterSyncId = payEntity.JPMasterSyncId.ToString();

            // ShortName is filled from StringTool.GetStartSubString(Name, 10) only while it is
            // null or empty. A short name the target already holds is kept even when Name changes.
            if (String.IsNullOrEmpty(jkEntity.ShortName))
            {
                jkEntity.ShortName = TORMETO.BaseFramework.StringTool.GetStartSubString(payEntity.Name, 10);
            }
        }

        #endregion

        #region 給与項目名称マスタ

        /// <summary>
        /// 体系基本・体系項目の値を給与項目名称にコピーします。
        /// </summary>
        /// <param name="taikeiKihon">給与(体系基本)</param>
        /// <param name="taikeiKomoku">給与(体系項目)</param>
        /// <param name="jkEntity">人事(給与項目名称)</param>
        public static void CopyToPayItemName(TORMETO.Pay.BusinessEntity.Master.BETaikeiKihon taikeiKihon, TORMETO.Pay.BusinessEntity.Master.BETaikeiKoumoku taikeiKomoku, BEPayItemName jkEntity)
        {
            // The structure-base fields are always copied. When taikeiKomoku is null, the Shikyu
            // and Kojo lists and the overtime names keep their current values.
            CopyToPayItemNameTaikeiKihon(jkEntity, taikeiKihon);
            if (taikeiKomoku != null)
            {
                CopyToPayItemNameTaikeiKoumoku(jkEntity, taikeiKomoku);
            }
        }

        /// <summary>
        /// 体系基本の値を給与項目名称にコピーします。
        /// </summary>
        /// <param name="target">BEPayItemName</param>
        /// <param name="taikeiKihon">給与(体系基本)</param>
        private static void CopyToPayItemNameTaikeiKihon(BEPayItemName target, TORMETO.Pay.BusinessEntity.Master.BETaikeiKihon taikeiKihon)
        {
            // Copies only Code, Name and the sync id text; the item names are filled separately
            // from BETaikeiKoumoku.
            target.Code = taikeiKihon.Code;
            target.Name = taikeiKihon.Name;
            target.JPMasterSyncId = taikeiKihon.JPMasterSyncId.ToString();
        }

        /// <summary>
        /// 体系項目の値を給与項目名称にコピーします。
        /// </summary>
        /// <param name="target">BEPayItemName</param>
        /// <param name="taikeiKoumoku">給与(体系項目)</param>
        private static void CopyToPayItemNameTaikeiKoumoku(BEPayItemName target, TORMETO.Pay.BusinessEntity.Master.BETaikeiKoumoku taikeiKoumoku)
        {
            // Indexes the structure's items by Code. ToDictionary throws ArgumentException on a
            // duplicate Code. Every lookup below uses the indexer, so a code absent from Koumokus
            // throws KeyNotFoundException partway through the copy.
            System.Collections.Generic.Dictionary<string, TORMETO.Pay.BusinessEntity.Master.BEKoumoku> sourceKoumokuDict =
                taikeiKoumoku.Koumokus.ToDictionary(koumoku => koumoku.Code);

            // 支給
            target.ShikyuList = target.ShikyuList.ConvertAll(
                shikyu =>
                {
                    // Each list is rebuilt by ConvertAll from Clone results, and only the Name of
                    // each clone is set. The list object on target is replaced, not edited in
                    // place.
                    BEPayItemNameShikyu newShikyu = (BEPayItemNameShikyu)shikyu.Clone();
                    // Each slot takes two lookups. The slot No goes through
                    // s_ShikyuJkNoPayCodeDict to a pay item code, and that code picks the
                    // BEKoumoku whose PrintName becomes the slot name. A No with no entry in the
                    // static dictionary throws before the second lookup runs.
                    newShikyu.Name = sourceKoumokuDict[s_ShikyuJkNoPayCodeDict[shikyu.No]].PrintName;
                    return newShikyu;
                }
            );

            // 控除
            target.KojoList = target.KojoList.ConvertAll(
                kojo =>
                {
                    BEPayItemNameKojo newKojo = (BEPayItemNameKojo)kojo.Clone();
                    // Uses the same two-step lookup as the Shikyu slots, through
                    // s_KojoJkNoPayCodeDict instead.
                    newKojo.Name = sourceKoumokuDict[s_KojoJkNoPayCodeDict[kojo.No]].PrintName;
                    return newKojo;
                }
            );

            // 残業等
            target.ZangyoHeijitsuFutsu = sourceKoumokuDict["BA014"].PrintName;
            // The overtime, lateness and absence names come from fixed item codes. The assignments
            // run in order, so a missing code throws after the earlier fields have already been
            // overwritten.
            target.ZangyoHeijitsuShinya = sourceKoumokuDict["BA018"].PrintName;
            target.ZangyoKyujitsuFutsu = sourceKoumokuDict["BA022"].PrintName;
            target.ZangyoKyujitsuShinya = sourceKoumokuDict["BA026"].PrintName;
            target.ZangyoHoteiKyujitsu = sourceKoumokuDict["BA006"].PrintName;
            target.ZangyoHoteiShinya = sourceKoumokuDict["BA007"].PrintName;
            target.ZangyoHeijitsuFutsu45 = sourceKoumokuDict["BA015"].PrintName;
            target.ZangyoHeijitsuFutsu60 = sourceKoumokuDict["BA016"].PrintName;
            target.ZangyoHeijitsuFutsuDaikyu = sourceKoumokuDict["BA017"].PrintName;
            target.ZangyoHeijitsuShinya45 = sourceKoumokuDict["BA019"].PrintName;
            target.ZangyoHeijitsuShinya60 = sourceKoumokuDict["BA020"].PrintName;
            target.ZangyoHeijitsuShinyaDaikyu = sourceKoumokuDict["BA021"].PrintName;
            target.ZangyoKyujitsuFutsu45 = sourceKoumokuDict["BA023"].PrintName;
            target.ZangyoKyujitsuFutsu60 = sourceKoumokuDict["BA024"].PrintName;
            target.ZangyoKyujitsuFutsuDaikyu = sourceKoumokuDict["BA025"].PrintName;
            target.ZangyoKyujitsuShinya45 = sourceKoumokuDict["BA027"].PrintName;
            target.ZangyoKyujitsuShinya60 = sourceKoumokuDict["BA028"].PrintName;
            target.ZangyoKyujitsuShinyaDaikyu = sourceKoumokuDict["BA029"].PrintName;
            target.ChikokuSotai = sourceKoumokuDict["BA010"].PrintName;
            target.JikoByokiKekkin = sourceKoumokuDict["BA011"].PrintName;
        }

        #endregion

        #region 組織テーブル

        /// <summary>
        /// 部門の値を人事組織にコピーします。
        /// </summary>
        /// <param name="bumonList">部門リスト</param>
        /// <param name="orgList">人事組織リスト</param>
        /// <param name="payMasterSyncList">給与JPマスター同期テーブルリスト</param>
        /// <param name="oldHistoryId">履歴ID</param>
        /// <returns>人事組織</returns>
        public static List<BEJPOrg> CopyToJPOrg(List<TORMETO.Pay.BusinessEntity.Master.BEBumon> bumonList, List<BEJPOrg> orgList, List<TORMETO.Pay.BusinessEntity.Master.BEJPMasterSync> payMasterSyncList, int oldHistoryId)
        {
            // 体系基本マスタJPマスター同期情報(給与)Dict
            System.Collections.Generic.Dictionary<int, int> payBumonSyncDict = payMasterSyncList.Where(
                masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName)
                .ToDictionary(masterSync => masterSync.MasterId, masterSync => masterSync.PairMasterId);

            // 組織Dict
            System.Collections.Generic.Dictionary<int, BEJPOrg> sourceOrgDict
                = orgList.ToDictionary(org => org.OldId);

            // 部門マスタPairMasterId
            System.Collections.Generic.Dictionary<int, BEJPOrg> temp
                = payMasterSyncList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.Org && masterSync.JPPairMasterIdState == JPPairMasterIdState.Pair)
                .ToDictionary(masterSync => masterSync.MasterId, masterSync => sourceOrgDict[masterSync.PairMasterId]);

            // 部門マスタ対象外のマスターのMasterKindIdのリスト
            System.Collections.Generic.IEnumerable<int> outOfIntegrationIds
                = payMasterSyncList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.Org && masterSync.JPPairMasterIdState == JPPairMasterIdState.OutOfIntegration)
                .Select(masterType => masterType.MasterId);

            // The sync rows above are split three ways. PayItemName rows become a
            // MasterId-to-PairMasterId map, used to translate each department's TaikeiId. Org rows
            // in Pair state map a department id to the org whose OldId equals PairMasterId; the
            // indexer throws if orgList has no such OldId. Org rows in OutOfIntegration state give
            // the department ids to skip.
            int tempId = 1;
            // tempId starts at 1 and is passed by ref through the whole recursion. Every newly
            // created org in the tree therefore gets a distinct TempId, in the order the tree is
            // walked.
            List<BEJPOrg> output = CopyToJPOrgCore(bumonList, outOfIntegrationIds, null, temp, payBumonSyncDict, ref tempId);
            // Every returned org, reused or new, is stamped with the caller's history id after the
            // walk, because CopyToJPOrgCore never sets OrgHistoryId.
            output.ForEach(target => target.OrgHistoryId = oldHistoryId);
            return output;
        }

        /// <summary>
        /// 部門の値を人事組織にコピーします。
        /// </summary>
        /// <param name="bumonList">部門リスト</param>
        /// <param name="orgList">人事組織リスト</param>
        /// <param name="payMasterSyncList">給与JPマスター同期テーブルリスト</param>
        /// <param name="oldHistoryId">履歴ID</param>
        /// <returns>人事組織</returns>
        public static List<BEJPOrg> CopyToJPOrgByCode(List<TORMETO.Pay.BusinessEntity.Master.BEBumon> bumonList, List<BEJPOrg> orgList, List<TORMETO.Pay.BusinessEntity.Master.BEJPMasterSync> payMasterSyncList, int oldHistoryId)
        {
            // 体系基本マスタJPマスター同期情報(給与)Dict
            System.Collections.Generic.Dictionary<int, int> payBumonSyncDict = payMasterSyncList.Where(
                masterSync => masterSync.MasterType == JPIntegrationMasterType.PayItemName)
                .ToDictionary(masterSync => masterSync.MasterId, masterSync => masterSync.PairMasterId);

            // 部門コードで組織Dict
            System.Collections.Generic.Dictionary<int, BEJPOrg> sourceOrgDict
                = JkAutoIntegrationTool.ToDictionaryBumonIdJPOrg(bumonList, orgList);

            // 部門マスタ対象外のマスターのMasterKindIdのリスト
            System.Collections.Generic.IEnumerable<int> outOfIntegrationIds
                = payMasterSyncList.Where(masterSync => masterSync.MasterType == JPIntegrationMasterType.Org && masterSync.JPPairMasterIdState == JPPairMasterIdState.OutOfIntegration)
                .Select(masterType => masterType.MasterId);

            // Differs from CopyToJPOrg only in how existing orgs are found. The
            // department-id-to-org map comes from JkAutoIntegrationTool.ToDictionaryBumonIdJPOrg
            // over both lists, not from Pair-state sync rows.
            int tempId = 1;
            List<BEJPOrg> output = CopyToJPOrgCore(bumonList, outOfIntegrationIds, null, sourceOrgDict, payBumonSyncDict, ref tempId);
            output.ForEach(target => target.OrgHistoryId = oldHistoryId);
            return output;
        }

        /// <summary>
        /// 部門の値を人事組織にコピーします。
        /// </summary>
        /// <param name="bumonList">部門リスト</param>
        /// <param name="outOfIntegrationIds">統合対象外部門ID</param>
        /// <param name="parent">親組織</param>
        /// <param name="orgDict">人事組織Dict</param>
        /// <param name="payItemNameDict">人事給与項目名称Dict</param>
        /// <param name="tempId">配置ID</param>
        /// <returns>人事組織</returns>
        private static List<BEJPOrg> CopyToJPOrgCore(
            List<TORMETO.Pay.BusinessEntity.Master.BEBumon> bumonList,
            System.Collections.Generic.IEnumerable<int> outOfIntegrationIds,
            BEJPOrg parent,
            System.Collections.Generic.Dictionary<int, BEJPOrg> orgDict,
            System.Collections.Generic.Dictionary<int, int> payItemNameDict,
            ref int tempId)
        {
            // A null or empty child list ends the recursion with an empty result; this is how leaf
            // departments stop the descent.
            List<BEJPOrg> output = new List<BEJPOrg>();
            if (bumonList == null || bumonList.Count <= 0)
            {
                // nop
                return output;
            }

            // Departments are emitted in pre-order: each one is added before the output of its own
            // Children, so a parent always precedes its descendants. For roots A and B, where A
            // has child A1, the order is A, A1, B.
            foreach (TORMETO.Pay.BusinessEntity.Master.BEBumon sourceBumon in bumonList)
            {
                // 部門マスタJPマスター同期情報
                if (outOfIntegrationIds.Contains(sourceBumon.Id))
                {
                    // Skipping here also skips the recursive call. Every descendant of an
                    // out-of-integration department is therefore left out too, whatever its own
                    // sync state.
                    continue;
                }

                BEJPOrg target;
                // An existing org is reused only for a saved department (Id above 0) that the map
                // knows. It is cloned, and the clone is what gets edited and returned.
                if ((0 < sourceBumon.Id) && orgDict.TryGetValue(sourceBumon.Id, out target))
                {
                    target = (BEJPOrg)target.Clone();
                }
                else
                {
                    // Any other department gets a fresh org identified only by TempId. For
                    // example, two new departments get TempId 1 and 2, and tempId ends at 3.
                    target = new BEJPOrg();
                    target.TempId = tempId;
                    ++tempId;
                }

                // These fields are always taken from the department, so values on a reused org are
                // overwritten. NameForReport gets the same Name.
                target.Code = sourceBumon.Code;
                target.Name = sourceBumon.Name;
                target.Kana = sourceBumon.Kana;
                target.NameForReport = sourceBumon.Name;
                target.Level = sourceBumon.Level;
                target.JPMasterSyncId = sourceBumon.JPMasterSyncId.ToString();
                // The indexer throws KeyNotFoundException when the department's TaikeiId has no
                // PayItemName sync row.
                target.PayItemNameId = payItemNameDict[sourceBumon.TaikeiId];
                if (parent == null)
                {
                    // The parent link takes one of three forms. A root gets -1 in ParentOldId. A
                    // parent with a positive Id gives its OldId. A parent that is itself new gives
                    // its TempId. This is why the parent target org, not the source department, is
                    // passed down.
                    target.ParentOldId = -1; // ルートの親ID
                }
                else if (0 < parent.Id)
                {
                    // 新規ではない
                    target.ParentOldId = parent.OldId;
                }
                else
                {
                    // 新規
                    target.ParentTempId = parent.TempId;
                }

                output.Add(target);
                // The child call receives the target org as parent so children can link to its
                // OldId or TempId. Because tempId is shared by ref, numbering continues across
                // branches.
                output.AddRange(CopyToJPOrgCore(sourceBumon.Children, outOfIntegrationIds, target, orgDict, payItemNameDict, ref tempId));
            }

            return output;
        }

        #endregion

        #region 人事基本

        /// <summary>
        /// 予約以外の値を人事マスタにコピーします。
        /// </summary>
        /// <param name="masterTypeList">処理対象MasterTypeのリスト</param>
        /// <param name="sourcePayEntity">更新前の給与社員</param>
        /// <param name="payEntity">給与社員</param>
        /// <param name="reserveList">予約の給与社員</param>
        /// <param name="jkEntity">人事マスタ</param>
        /// <param name="copyInfo">コピー情報</param>
        /// <param name="forCreate">新規作成用かどうか</param>
        /// <param name="outOfIntegrationFamilyUniqueIdList">統合対象外家族UniqueIdリスト</param>
        public static void CopyToStaff(List<TORMETO.Pay.BusinessEntity.Master.JPIntegrationMasterType> masterTypeList, TORMETO.Pay.BusinessEntity.Shain.BEShainInformation sourcePayEntity, TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> reserveList, BEJPStaff jkEntity, BECopyToStaffInformation copyInfo, bool forCreate, List<Guid> outOfIntegrationFamilyUniqueIdList)
        {
            // Distinct makes each section run at most once, even if the caller lists a master type
            // twice.
            List<TORMETO.Pay.BusinessEntity.Master.JPIntegrationMasterType> masterTypeDistinctList = masterTypeList.Distinct().ToList();

            // Null lists are replaced by empty ones so the family and pay routines can call
            // Contains and Where without null checks.
            if (outOfIntegrationFamilyUniqueIdList == null)
            {
                outOfIntegrationFamilyUniqueIdList = new List<Guid>();
            }

            if (reserveList == null)
            {
                reserveList = new List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve>();
            }

            masterTypeDistinctList.ForEach(
                masterType =>
                {
                    switch (masterType)
                    {
                        case JPIntegrationMasterType.Staff:
                            // 社員基本＆社員基本（管理番号＆社員名称）
                            CopyToStaffBasic(payEntity, jkEntity);
                            // Each handled case copies its section and then records that section's
                            // sync id. ShainSyncIdDictionary is read with the indexer, so a
                            // missing master type throws KeyNotFoundException after the copy has
                            // already been applied.
                            jkEntity.JPMasterSyncId.JPMasterSyncId_Basic = payEntity.ShainSyncIdDictionary[masterType].ToString();
                            break;
                        case JPIntegrationMasterType.FaceImage:
                            // 社員写真
                            CopyToStaffImage(payEntity, jkEntity, TORMETO.Pay.BusinessEntity.Shain.ShainImageType.Face);
                            jkEntity.JPMasterSyncId.JPMasterSyncId_FaceImage = payEntity.ShainSyncIdDictionary[masterType].ToString();
                            break;
                        // Enter and retire dates are copied only when the staff record is being
                        // created. On an update, StaffWork leaves the work data and its sync id
                        // untouched.
                        case JPIntegrationMasterType.StaffWork:
                            // 社員雇用
                            if (forCreate)
                            {
                                CopyToStaffWork(payEntity, jkEntity);
                                jkEntity.JPMasterSyncId.JPMasterSyncId_Work = payEntity.ShainSyncIdDictionary[masterType].ToString();
                            }
                            break;
                        // For StaffBelong nothing is copied; on creation only the sync id is
                        // recorded.
                        case JPIntegrationMasterType.StaffBelong:
                            // 社員組織
                            if (forCreate)
                            {
                                jkEntity.JPMasterSyncId.JPMasterSyncId_Belong = payEntity.ShainSyncIdDictionary[masterType].ToString();
                            }
                            break;
                        case JPIntegrationMasterType.StaffAddress:
                            // 社員住所＆社員名称
                            CopyToStaffAddress(payEntity, jkEntity);
                            jkEntity.JPMasterSyncId.JPMasterSyncId_Address = payEntity.ShainSyncIdDictionary[masterType].ToString();
                            break;
                        case JPIntegrationMasterType.MapImage:
                            // 社員地図写真
                            CopyToStaffImage(payEntity, jkEntity, TORMETO.Pay.BusinessEntity.Shain.ShainImageType.Map);
                            jkEntity.JPMasterSyncId.JPMasterSyncId_MapImage = payEntity.ShainSyncIdDictionary[masterType].ToString();
                            break;
                        // Pay is the only section that needs the pre-change employee and the
                        // reserve list. Its rows are added, modified or erased by comparing old
                        // and new amount records by UniqueId.
                        case JPIntegrationMasterType.StaffPay:
                            // 社員給与
                            CopyToStaffPay(sourcePayEntity, payEntity, reserveList, jkEntity, copyInfo);
                            jkEntity.JPMasterSyncId.JPMasterSyncId_Pay = payEntity.ShainSyncIdDictionary[masterType].ToString();
                            break;
                        case JPIntegrationMasterType.StaffShaho:
                            // 社員社保
                            CopyToStaffShaho(payEntity, jkEntity, copyInfo);
                            jkEntity.JPMasterSyncId.JPMasterSyncId_Shaho = payEntity.ShainSyncIdDictionary[masterType].ToString();
                            break;
                        // The out-of-integration family ids let the family routine flag families
                        // as excluded instead of erasing them.
                        case JPIntegrationMasterType.StaffFamily:
                            // 社員扶養家族
                            CopyToStaffFamily(sourcePayEntity, payEntity, jkEntity, copyInfo, outOfIntegrationFamilyUniqueIdList);
                            jkEntity.JPMasterSyncId.JPMasterSyncId_Family = payEntity.ShainSyncIdDictionary[masterType].ToString();
                            break;
                        // Master types without a case here, such as Org or PayItemName, are
                        // ignored.
                        default:
                            // nop
                            break;
                    }
                }
            );
        }

        #endregion

        #region 人事基本予約

        /// <summary>
        /// 予約情報を人事マスタにコピーします。
        /// </summary>
        /// <param name="shainInfo">社員情報</param>
        /// <param name="createList">新規予約リスト</param>
        /// <param name="modifyList">修正予約リスト</param>
        /// <param name="eraseList">削除予約リスト</param>
        /// <param name="jkEntity">人事マスタ</param>
        /// <param name="copyInfo">コピー情報</param>
        public static void CopyToStaffReserve(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation shainInfo, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> createList, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> modifyList, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> eraseList, BEJPStaff jkEntity, BECopyToStaffInformation copyInfo)
        {
            // Only pay-structure reserves can be pushed. A reserve of any other ItemType in any of
            // the three lists throws before the Jk entity is changed; null lists are allowed.
            if ((createList != null && createList.Any(reserve => reserve.ItemType != TORMETO.Pay.BusinessEntity.Shain.ItemType.KyuyoTaikei)) ||
                (modifyList != null && modifyList.Any(reserve => reserve.ItemType != TORMETO.Pay.BusinessEntity.Shain.ItemType.KyuyoTaikei)) ||
                (eraseList != null && eraseList.Any(reserve => reserve.ItemType != TORMETO.Pay.BusinessEntity.Shain.ItemType.KyuyoTaikei)))
            {
                throw new TORMETO.BaseFramework.TormetoException("給与体系以外の予約情報を人事に反映することはできません。");
            }

            // basePayItemNameId stays -1 when there is no employee or no positive structure id.
            // When a lookup runs and misses, TryGetValue writes 0 into it, so a miss yields 0
            // rather than -1.
            int basePayItemNameId = -1;
            if ((shainInfo != null) && (shainInfo.Shain.KyuyoTaikeiId > 0))
            {
                copyInfo.CrossPayItemNameDict.TryGetValue(shainInfo.Shain.KyuyoTaikeiId, out basePayItemNameId);
            }

            // PayList must be in ascending StartDate order before the reserve pass.
            // CopyToStaffPayKyuyoTaikeiReserveCore takes the latest earlier row with FindLast on a
            // StartDate condition.
            jkEntity.PayList.Sort((x, y) => TORMETO.BaseFramework.IntDate.Compare(x.StartDate, y.StartDate));
            CopyToStaffPayKyuyoTaikeiReserve(basePayItemNameId, createList, modifyList, eraseList, jkEntity, copyInfo);
        }

        #endregion

        #region 人事基本新規

        /// <summary>
        /// 社員の値を人事基本にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事基本</param>
        private static void CopyToStaffBasic(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity)
        {
            // Copies code, name parts, kana and birth date from Shain, and the maiden name and its
            // kana from ShainName.
            jkEntity.Code = payEntity.Shain.Code;
            jkEntity.Personal.LastName = payEntity.Shain.Sei;
            jkEntity.Personal.FirstName = payEntity.Shain.Mei;
            jkEntity.Personal.LastKana = payEntity.Shain.SeiKana;
            jkEntity.Personal.FirstKana = payEntity.Shain.MeiKana;
            jkEntity.Personal.BirthDate = payEntity.Shain.Birthday;
            // Gender is 2 for Seibetsu.Woman and 1 for every other value.
            jkEntity.Personal.Gender = payEntity.Shain.Seibetsu == TORMETO.Pay.BusinessEntity.Shain.Seibetsu.Woman ? (short)2 : (short)1;
            jkEntity.Personal.MaidenName = payEntity.ShainName.Kyusei;
            jkEntity.Personal.MaidenKana = payEntity.ShainName.KyuseiKana;
        }

        /// <summary>
        /// 社員雇用の値を人事基本にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事基本</param>
        private static void CopyToStaffWork(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity)
        {
            jkEntity.Work.EnterDate = payEntity.Shain.NyushaDate;
            jkEntity.Work.RetireDate = payEntity.Shain.TaishokuDate;
        }

        /// <summary>
        /// 社員写真の値を人事基本にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事基本</param>
        /// <param name="shainImageType">社員写真の値</param>
        private static void CopyToStaffImage(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity, TORMETO.Pay.BusinessEntity.Shain.ShainImageType shainImageType)
        {
            // With no image list at all nothing changes, not even an erase of an existing Jk
            // image. An empty list, by contrast, reaches the erase path below.
            if (payEntity.ShainImage == null)
            {
                // nop
                return;
            }
            // Face maps to built-in type 1 and every other image type to 2. That number selects
            // the pay image, the Jk index entry and the loaded Jk image.
            short builtinType = shainImageType == TORMETO.Pay.BusinessEntity.Shain.ShainImageType.Face ? (short)1 : (short)2;
            TORMETO.Pay.BusinessEntity.Shain.BEShainImage target = payEntity.ShainImage.Find(image => image.Type == shainImageType);
            BEJPStaffImageIndex targetImageIndex = jkEntity.ImageIndexList.Find(imageIndex => imageIndex.BuiltinType == builtinType);
            BEJPStaffImage sourceImage = jkEntity.ImageList.Find(image => image.BuiltinType == builtinType);
            // An index entry without a loaded image row gets a stub image carrying the index's Id,
            // type, staff id and UpdateTime. The stub is added to ImageList so the erase and
            // compare steps below have an object to mark; this initializer does not set its Image.
            if (targetImageIndex != null && sourceImage == null)
            {
                sourceImage = new BEJPStaffImage { Id = targetImageIndex.Id, BuiltinType = targetImageIndex.BuiltinType, StaffId = jkEntity.Id, UpdateTime = jkEntity.UpdateTime };
                jkEntity.ImageList.Add(sourceImage);
            }

            // A missing pay image is erased only when the Jk side has an index entry for it; with
            // no index there is nothing to remove.
            if (target == null)
            {
                // 消えた場合
                if (targetImageIndex != null)
                {
                    sourceImage.OperationType = OperationType.Erase;
                }
            }
            else
            {
                // 増えた場合
                string convertedImage = TORMETO.BaseFramework.StringTool.ByteArrayToString(target.Image);
                // The image and its hash are converted to text with StringTool.ByteArrayToString;
                // a null hash stays null.
                string convertedImageHash = target.ImageHash == null ? null : TORMETO.BaseFramework.StringTool.ByteArrayToString(target.ImageHash);
                // Creation depends only on the absence of an index entry. The new row carries the
                // staff id, type, image text and hash, and is appended to ImageList.
                if (targetImageIndex == null)
                {
                    sourceImage = new BEJPStaffImage
                    {
                        StaffId = jkEntity.Id,
                        Image = convertedImage,
                        ImageHash = convertedImageHash,
                        BuiltinType = builtinType,
                        OperationType = OperationType.Create
                    };
                    jkEntity.ImageList.Add(sourceImage);
                }
                else
                {
                    // 変わっているかチェック
                    if (string.Equals(convertedImage, sourceImage.Image) == false)
                    {
                        // Reached only when the converted image text differs from the stored text.
                        // The hash is not compared, and when the texts match the row keeps its
                        // operation type.
                        sourceImage.Image = convertedImage;
                        sourceImage.ImageHash = convertedImageHash;
                        sourceImage.OperationType = OperationType.Modify;
                    }
                }
            }
        }

        /// <summary>
        /// 社員名称の値を人事基本にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事基本</param>
        private static void CopyToStaffAddress(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity)
        {
            // Only the last address row is synced; earlier rows in AddressList are never touched.
            // An existing row is marked Modify and overwritten even when the pay values are
            // unchanged.
            BEJPStaffAddress jkAddress = jkEntity.AddressList.LastOrDefault();
            if (jkAddress != null)
            {
                // 修正
                jkAddress.LineOperationType = (short)OperationType.Modify;
            }
            else if (jkAddress == null)
            {
                // A new address row is created only when at least one of the nine pay address
                // fields is non-empty. An employee with no address data adds nothing.
                if (!HasAddressData(payEntity))
                {
                    // 何もしない
                    return;
                }
                // 作成
                jkAddress = new BEJPStaffAddress
                {
                    LineOperationType = (short)OperationType.Create
                };
                jkEntity.AddressList.Add(jkAddress);
            }

            // All nine fields are overwritten, even with null or empty values, so clearing a field
            // on the pay side clears it on the Jk row.
            jkAddress.ZipCode = payEntity.ShainName.YubinNo;
            jkAddress.Address1 = payEntity.ShainName.Address1;
            jkAddress.Address1Kana = payEntity.ShainName.Address1Kana;
            jkAddress.Address2 = payEntity.ShainName.Address2;
            jkAddress.Address2Kana = payEntity.ShainName.Address2Kana;
            jkAddress.Tel1 = payEntity.ShainName.Tel1;
            jkAddress.Tel2 = payEntity.ShainName.Tel2;
            jkAddress.Fax = payEntity.ShainName.Fax;
            jkAddress.Mail1 = payEntity.ShainName.Mail;
        }

        #endregion

        #region 人事給与新規

        /// <summary>
        /// 社員給与、金額等を人事給与にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事給与</param>
        private static void CopyToStaffPay(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation sourcePayEntity, TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> reserveList, BEJPStaff jkEntity, BECopyToStaffInformation copyInfo)
        {
            // sourcePay_PayItemNameId is the pay item name in force before the change. Without a
            // previous version it comes from the current employee; otherwise from the previous
            // employee's structure, if that id is positive. It stays -1 only when no lookup runs,
            // and a lookup miss leaves 0.
            int sourcePay_PayItemNameId = -1;
            if (sourcePayEntity == null)
            {
                copyInfo.CrossPayItemNameDict.TryGetValue(payEntity.Shain.KyuyoTaikeiId, out sourcePay_PayItemNameId);
            }
            else if (sourcePayEntity.Shain.KyuyoTaikeiId > 0)
            {
                copyInfo.CrossPayItemNameDict.TryGetValue(sourcePayEntity.Shain.KyuyoTaikeiId, out sourcePay_PayItemNameId);
            }

            // 人事給与ソート
            jkEntity.PayList.Sort((x, y) => TORMETO.BaseFramework.IntDate.Compare(x.StartDate, y.StartDate));

            // 社員金額K
            CopyToStaffPayKingakuK(sourcePayEntity, payEntity, jkEntity, reserveList, sourcePay_PayItemNameId, copyInfo);

            // The structure change is applied after the amount rows are synced, so it lands on the
            // latest non-erased row, including one just created. Nothing happens when there is no
            // previous version or the structure id is unchanged.
            if ((sourcePayEntity != null) && (sourcePayEntity.Shain.KyuyoTaikeiId != payEntity.Shain.KyuyoTaikeiId))
            {
                int payItemNameId = -1;
                // A structure id of 0 keeps -1; a non-zero id the dictionary lacks yields 0
                // through TryGetValue.
                if (payEntity.Shain.KyuyoTaikeiId != 0)
                {
                    copyInfo.CrossPayItemNameDict.TryGetValue(payEntity.Shain.KyuyoTaikeiId, out payItemNameId);
                }
                CopyToStaffPayKyuyoTaikei(jkEntity, payItemNameId);
            }
        }

        #endregion

        #region 人事給与新規・給与体系変更

        /// <summary>
        /// 社員給与の給与体系IDを人事給与にコピーします。
        /// </summary>
        /// <param name="jkEntity">人事給与</param>
        /// <param name="payItemNameId">給与項目名称ID</param>
        private static void CopyToStaffPayKyuyoTaikei(BEJPStaff jkEntity, int payItemNameId)
        {
            // Sorting makes the last non-erased row the one with the latest StartDate.
            jkEntity.PayList.Sort((a, b) => TORMETO.BaseFramework.IntDate.Compare(a.StartDate, b.StartDate));
            // Only that single row receives the new id; earlier rows keep their old pay item name.
            BEJPStaffPay jkStaffPay = jkEntity.PayList.LastOrDefault(target => target.LineOperationType != (short)OperationType.Erase);
            // A row already marked Create or Modify keeps that marking; only an untouched row
            // becomes Modify.
            if (jkStaffPay != null && jkStaffPay.LineOperationType == (short)OperationType.None)
            {
                jkStaffPay.LineOperationType = (short)OperationType.Modify;
            }
            // With an empty PayList, or with every row erased, nothing changes.
            if (jkStaffPay != null)
            {
                jkStaffPay.PayItemNameId = payItemNameId;
            }
        }

        #endregion

        #region 人事給与新規・社員金額K

        /// <summary>
        /// 社員金額Kの値を人事給与にコピーします。
        /// </summary>
        /// <param name="sourcePayEntity">変更前の給与社員</param>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事給与</param>
        /// <param name="reserveList">給与社員予約リスト</param>
        /// <param name="sourcePay_PayItemNameId">変更前の給与項目名称ID</param>
        /// <param name="copyInfo">コピー情報</param>
        private static void CopyToStaffPayKingakuK(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation sourcePayEntity, TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> reserveList, int sourcePay_PayItemNameId, BECopyToStaffInformation copyInfo)
        {
            // 社員金額KDict
            System.Collections.Generic.Dictionary<Guid, TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK> sourceKingakuDict =
                payEntity.ShainKingakuK.ToDictionary(shainKingakuK => shainKingakuK.UniqueId);

            // 開始日別の人事給与Dict
            System.Collections.Generic.Dictionary<TORMETO.BaseFramework.IntDate, BEJPStaffPay>
                jkStaffPayDict = jkEntity.PayList.ToDictionary(staffPay => staffPay.StartDate);

            // 新規適用開始日別の人事予約Dict
            System.Collections.Generic.Dictionary<TORMETO.BaseFramework.IntDate, TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> announceDayReserveDict;

            // The dictionaries above index new amount records by UniqueId and Jk pay rows by
            // StartDate; ToDictionary throws on a duplicate key in either. By the end, the
            // UniqueId dictionary holds only the records still to be created. Matching against old
            // records runs only with a previous version and at least one Jk row; otherwise every
            // new record goes straight to the creation pass.
            if ((sourcePayEntity != null) && (jkEntity.PayList.Count > 0))
            {
                // 対象データ(社員金額K)の削除チェック用のリスト
                List<TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK> eraseList = new List<TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK>();

                // 修正の組合せのリスト(1つ目はsourceデータ、2つ目はtargetデータ)
                List<Tuple<TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK, TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK>> modifyPairList = new List<Tuple<TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK, TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK>>();

                #region sourceとtargetのUniqueIdで、sourceにだけあるものは削除対象にする

                // sourceにあるものをtargetにあるか検索する
                sourcePayEntity.ShainKingakuK.ForEach(
                    sourceKingakuK =>
                    {
                        TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK targetKingakuK;
                        // Old and new records are paired by UniqueId. A paired record is removed
                        // from the creation dictionary, so afterwards it holds only records with
                        // no old counterpart. Old records with no new counterpart go to eraseList.
                        if (sourceKingakuDict.TryGetValue(sourceKingakuK.UniqueId, out targetKingakuK))
                        {
                            // 組みにする
                            modifyPairList.Add(Tuple.Create(sourceKingakuK, targetKingakuK));
                            sourceKingakuDict.Remove(targetKingakuK.UniqueId);
                        }
                        else
                        {
                            // 一致しなかった場合、削除対象Listに追加
                            eraseList.Add(sourceKingakuK);
                        }
                    }
                );

                #endregion

                #region 削除処理

                // 削除
                System.Collections.Generic.List<TORMETO.BaseFramework.IntDate> eraseKojinStartDateList
                    = sourcePayEntity.ShainKingakuK
                    .Select(kingakuK => kingakuK.StartDate).ToList();

                // 当日含む開始日確定
                TORMETO.BaseFramework.IntDate eraseKojinTodayStartDate
                    = JkAutoIntegrationTool.FindContainsDate(eraseKojinStartDateList, TORMETO.BaseFramework.IntDate.Today);
                // Before this loop, all old start dates are collected and
                // JkAutoIntegrationTool.FindContainsDate picks the one it treats as containing
                // today. A removed record's row is erased unless it lies before that date and is
                // the earliest remaining old date. Example: old dates d1 < d2 < d3, with d2
                // picked. A removed d1 record keeps its row and d1 leaves the list; a removed d3
                // record's row is marked Erase.
                foreach (TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK eraseTarget in eraseList)
                {
                    BEJPStaffPay jkStaffPay;
                    if (jkStaffPayDict.TryGetValue(eraseTarget.StartDate, out jkStaffPay))
                    {
                        // Only rows strictly before the picked date can be spared; at or after it,
                        // the row is always erased.
                        if (jkStaffPay.StartDate < eraseKojinTodayStartDate)
                        {
                            // その日付が開始日付のデータ群の中で一番小さい値かチェック
                            TORMETO.BaseFramework.IntDate todayFutureMinDate = eraseKojinStartDateList.Min();
                            if (todayFutureMinDate == jkStaffPay.StartDate)
                            {
                                // Removing the date makes the next earliest old date the new
                                // minimum. Consecutive removed records at the start of the history
                                // are therefore each kept in turn.
                                eraseKojinStartDateList.Remove(todayFutureMinDate);
                                continue;
                            }
                        }
                        // A removed record whose start date has no Jk row is ignored.
                        jkStaffPay.LineOperationType = (short)OperationType.Erase;
                    }
                }

                #endregion

                #region 変更処理

                foreach (Tuple<TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK, TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK> tuple in modifyPairList)
                {
                    TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK jkEntityKingakuK = tuple.Item1;
                    TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK payEntityKingakuK = tuple.Item2;
                    BEJPStaffPay jkEntityKojin = null;

                    // A pair whose old start date has no Jk row goes back into the creation
                    // dictionary and is built in the creation pass. Its key was removed during
                    // pairing, so Add cannot collide.
                    if (!jkStaffPayDict.TryGetValue(jkEntityKingakuK.StartDate, out jkEntityKojin))
                    {
                        // 変更前で存在しないものは給与データ未作成のものだから予約チェック以降で作成する
                        sourceKingakuDict.Add(payEntityKingakuK.UniqueId, payEntityKingakuK);
                        continue;
                    }

                    // 編集可能にする
                    jkEntityKojin.LineOperationType = (short)OperationType.Modify;
                    // The row found by the old start date is marked Modify and overwritten with
                    // the new record. CopyToStaffPayKingakuKCore also sets StartDate, so a changed
                    // start date moves the row to the new date, while jkStaffPayDict still lists
                    // it under the old one.
                    CopyToStaffPayKingakuKCore(payEntityKingakuK, jkEntityKojin);
                }

                #endregion
            }

            #region 給与体系変更予約のDictionary化

            // Pay-structure reserves with an announce day are indexed by that day, so a row
            // created on the same date can take the reserved structure. ToDictionary throws if two
            // such reserves share a day.
            announceDayReserveDict = reserveList
                .Where(reserve =>
                    (reserve.ItemType == TORMETO.Pay.BusinessEntity.Shain.ItemType.KyuyoTaikei)
                    && (reserve.AnnounceDay != TORMETO.BaseFramework.IntDate.Empty)
                )
                .ToDictionary(reserve => reserve.AnnounceDay);

            #endregion

            #region 追加処理

            // Every record left in the dictionary, whether new or moved back from the modify step,
            // gets a row. An existing row at its start date is reused where possible; otherwise a
            // new row is appended.
            foreach (TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK createTarget in sourceKingakuDict.Values)
            {
                BEJPStaffPay jkEntityKojin = null;
                if (jkStaffPayDict.TryGetValue(createTarget.StartDate, out jkEntityKojin))
                {
                    // 新規じゃないKingakuKの開始日付と人事基本の開始日付が同じ場合それが予約か
                    switch ((OperationType)jkEntityKojin.LineOperationType)
                    {
                        // A row loaded but not yet touched in this run is reused and marked
                        // Modify.
                        case OperationType.None:
                            // エンティティ読込時に元データとJkの開始日付作成したが更新していない場合はこっち
                            jkEntityKojin.LineOperationType = (short)OperationType.Modify;
                            break;
                        // A row already marked Erase is left as it is and a separate Create row is
                        // made. The list may then hold an erased row and a created row with the
                        // same StartDate.
                        case OperationType.Erase:
                            // 予約で削除にした場合は新しく追加したことにする
                            jkEntityKojin = null;
                            break;
                        // Reuse is skipped, and a new row made, only when the modify step has
                        // re-dated this row, so its StartDate no longer equals this date.
                        // Otherwise ArgumentOutOfRangeException is thrown, including when there is
                        // no previous version. First throws InvalidOperationException if no old
                        // record has this date.
                        case OperationType.Modify:
                            // sourceKingakuKの開始日付とjkEntityKojinの開始日付が一致するものがあればおかしい。
                            if ((sourcePayEntity != null) && (sourcePayEntity.ShainKingakuK.First(kingakuK => kingakuK.StartDate == createTarget.StartDate).StartDate != jkEntityKojin.StartDate))
                            {
                                jkEntityKojin = null;
                                break;
                            }
                            throw new ArgumentOutOfRangeException("payEntity", "既に存在する開始日が新規作成される状態は想定外です。");
                        // A row already marked Create at this date throws
                        // ArgumentOutOfRangeException.
                        case OperationType.Create:
                            // 上記Dictionaryのキーが社員金額KのStartDateなので発生しないはず
                            throw new ArgumentOutOfRangeException("payEntity", "同じ開始日で複数件新規作成する状態は想定外です。");
                    }
                }

                // A new row's pay item name is chosen in this order: a structure reserve announced
                // on the same date, then the latest earlier non-erased row, then the pre-change id
                // passed in.
                if (jkEntityKojin == null)
                {
                    // 前日人事基本の給与項目名称ID(給与体系変更の予約がなかったJkStaffPay.StartDateがStaffPayでMaxなデータ)
                    int yesterdayPayItemNameId = -1;

                    TORMETO.Pay.BusinessEntity.Shain.BEShainReserve reserve;
                    if (announceDayReserveDict.TryGetValue(createTarget.StartDate, out reserve))
                    {
                        // A reserve with Content 0 or below leaves -1; a positive Content missing
                        // from CrossPayItemNameDict gives 0.
                        if (reserve.Content > 0)
                        {
                            copyInfo.CrossPayItemNameDict.TryGetValue(reserve.Content, out yesterdayPayItemNameId);
                        }
                    }
                    else
                    {
                        // 対象開始日より以前のデータ(削除を除く)を日付の大きい方から検索
                        // 対象がなければsourcePay_PayItemNameIdを使用する
                        BEJPStaffPay previouslyStaffPay
                            = jkEntity.PayList.Where(target => (target.LineOperationType != (short)OperationType.Erase) && (target.StartDate < createTarget.StartDate))
                            .OrderByDescending(target => target.StartDate).FirstOrDefault();
                        // Example: rows at d1 (id 5, Modify) and d3 (id 7, Erase), with a new
                        // record at d4. The erased d3 row is skipped, so the new row takes 5. With
                        // no earlier row it would take sourcePay_PayItemNameId.
                        yesterdayPayItemNameId = (previouslyStaffPay != null) ? previouslyStaffPay.PayItemNameId : sourcePay_PayItemNameId;
                    }

                    // New rows start as Create with the chosen pay item name.
                    jkEntityKojin = new BEJPStaffPay
                    {
                        // 編集可能にする
                        StartDate = createTarget.StartDate,
                        PayItemNameId = yesterdayPayItemNameId,
                        LineOperationType = (short)OperationType.Create,
                    };
                    // InitializeShikyuKojoList must run before CopyToStaffPayKingakuKCore, which
                    // iterates ShikyuList and KojoList to fill the amounts.
                    jkEntityKojin.InitializeShikyuKojoList();
                    // The row is appended at the end, so after this pass PayList is no longer
                    // sorted by StartDate.
                    jkEntity.PayList.Add(jkEntityKojin);
                }
                // Amounts are copied into both reused and new rows.
                CopyToStaffPayKingakuKCore(createTarget, jkEntityKojin);
            }

            #endregion
        }

        /// <summary>
        /// 給与人事連動用のデコード前の金額から変換を行います。
        /// </summary>
        /// <param name="payMoney">給与人事連動用のデコード前の金額</param>
        /// <returns>人事用金額</returns>
        private static decimal ConvertJkMoney(decimal payMoney)
        {
            // Zero becomes int.MinValue as a decimal, and any other amount passes through
            // unchanged. For example, 0 gives -2147483648 and 15000 gives 15000.
            return (payMoney == 0) ? int.MinValue : payMoney;
        }

        /// <summary>
        /// 社員金額Kの値を人事給与にコピーします。
        /// </summary>
        /// <param name="target">社員金額K</param>
        /// <param name="staffPay">人事給与</param>
        private static void CopyToStaffPayKingakuKCore(TORMETO.Pay.BusinessEntity.Shain.BEShainKingakuK target, BEJPStaffPay staffPay)
        {
            // StartDate is overwritten too; this is what moves a modified row to a new date.
            staffPay.StartDate = target.StartDate;
            // Each payment slot No is translated to a pay item code through
            // s_ShikyuJkNoPayCodeDict. The amount is read with GetValue and passed through
            // ConvertJkMoney.
            staffPay.ShikyuList.ForEach(
                shikyu =>
                    shikyu.Money = ConvertJkMoney(target.GetValue(s_ShikyuJkNoPayCodeDict[shikyu.No]))
                );

            // 支給項目1の金額が0の場合は0を設定する
            if (target.GetValue(s_ShikyuJkNoPayCodeDict[1]) == decimal.Zero)
            {
                // Payment slot 1 is the one exception to the zero conversion: a zero amount there
                // ends as 0. A zero in any other payment slot stays int.MinValue.
                staffPay.ShikyuList.Find(shikyu => shikyu.No == 1).Money = 0;
            }

            // Deduction slots use the same conversion through s_KojoJkNoPayCodeDict, with no slot
            // exempted.
            staffPay.KojoList.ForEach(
                    kojo =>
                        kojo.Money = ConvertJkMoney(target.GetValue(s_KojoJkNoPayCodeDict[kojo.No]))
                    );
            // Overtime unit prices are set per code from JkShikyuKojoDefine.PayZangyoTankaCodeList
            // through SetZangyoTanka, converted the same way.
            foreach (string code in JkShikyuKojoDefine.PayZangyoTankaCodeList)
            {
                staffPay.SetZangyoTanka(code, ConvertJkMoney(target.GetValue(code)));
            }

            // Lateness and absence amounts come from fixed codes and are converted like the
            // others.
            staffPay.ChikokuSotai = ConvertJkMoney(target.GetValue("BC010"));
            staffPay.JikoByokiKekkin = ConvertJkMoney(target.GetValue("BC011"));
        }

        #endregion

        #region 人事給与予約

        /// <summary>
        /// 給与体系の予約を人事給与にコピーします。
        /// </summary>
        /// <param name="sourcePayItemNameId">現在人事給与の給与項目名称ID</param>
        /// <param name="createList">新規予約リスト</param>
        /// <param name="modifyList">修正予約リスト</param>
        /// <param name="eraseList">削除予約リスト</param>
        /// <param name="jkEntity">人事給与</param>
        /// <param name="copyInfo">コピー情報</param>
        private static void CopyToStaffPayKyuyoTaikeiReserve(int sourcePayItemNameId, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> createList, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> modifyList, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> eraseList, BEJPStaff jkEntity, BECopyToStaffInformation copyInfo)
        {
            // 本日時点を含んだ開始日の候補リスト
            System.Collections.Generic.List<TORMETO.BaseFramework.IntDate> staffPayTodayFutureStartDates
                = jkEntity.PayList.Select(target => target.StartDate).ToList();

            // 当日含む開始日確定
            TORMETO.BaseFramework.IntDate staffPayStartDateContainsToday
                = JkAutoIntegrationTool.FindContainsDate(staffPayTodayFutureStartDates, TORMETO.BaseFramework.IntDate.Today);

            // Above, the start dates of all rows, erased ones included, go to
            // JkAutoIntegrationTool.FindContainsDate to pick the date treated as containing today;
            // every call below receives it. Erase reserves run first, then modifications, then
            // creations, so a row reset by an erase is seen by a later modification or creation on
            // the same date.
            if (eraseList != null)
            {
                eraseList.ForEach(
                eraseTarget =>
                    {
                        // An erase passes its announce day with a null reserve, which the core
                        // method treats as a request to reset that row.
                        CopyToStaffPayKyuyoTaikeiReserveCore(sourcePayItemNameId, eraseTarget.AnnounceDay, null, jkEntity, copyInfo, staffPayStartDateContainsToday);
                    }
            );
            }
            if (modifyList != null)
            {
                modifyList.ForEach(
                    modifyTarget =>
                    {
                        // A modification finds its row by its own announce day and then sets the
                        // reserved structure on it.
                        CopyToStaffPayKyuyoTaikeiReserveCore(sourcePayItemNameId, modifyTarget.AnnounceDay, modifyTarget, jkEntity, copyInfo, staffPayStartDateContainsToday);
                    }
                );
            }
            if (createList != null)
            {
                createList.ForEach(
                    createTarget =>
                    {
                        // A creation passes Empty, so the core method looks the row up by the
                        // reserve's announce day, reusing a row on that date or creating one.
                        CopyToStaffPayKyuyoTaikeiReserveCore(sourcePayItemNameId, TORMETO.BaseFramework.IntDate.Empty, createTarget, jkEntity, copyInfo, staffPayStartDateContainsToday);
                    }
                );
            }
        }

        /// <summary>
        /// 給与体系の予約を人事給与にコピーします。
        /// </summary>
        /// <param name="sourcePayItemNameId">現在人事給与の給与項目名称ID</param>
        /// <param name="sourceAnnounceDay">変更前適用開始日</param>
        /// <param name="shainReserve">社員予約の給与社員</param>
        /// <param name="jkEntity">人事給与</param>
        /// <param name="copyInfo">コピー情報</param>
        /// <param name="staffPayTodayStartDate">当日含む人事給与の開始日</param>
        private static void CopyToStaffPayKyuyoTaikeiReserveCore(int sourcePayItemNameId, TORMETO.BaseFramework.IntDate sourceAnnounceDay, TORMETO.Pay.BusinessEntity.Shain.BEShainReserve shainReserve, BEJPStaff jkEntity, BECopyToStaffInformation copyInfo, TORMETO.BaseFramework.IntDate staffPayTodayStartDate)
        {
            BEJPStaffPay copyTarget = null;

            // The row is found by the explicit announce day when one is given, otherwise by the
            // reserve's own announce day. With neither, copyTarget stays null and the null-reserve
            // check below returns without change.
            if (sourceAnnounceDay != TORMETO.BaseFramework.IntDate.Empty)
            {
                copyTarget = jkEntity.PayList.Find(target => target.StartDate == sourceAnnounceDay);
            }
            else if (shainReserve != null)
            {
                copyTarget = jkEntity.PayList.Find(target => target.StartDate == shainReserve.AnnounceDay);
            }

            // For an erase on an existing row, the row takes back the pay item name in effect just
            // before it, but only when its date is at or after the picked today date. Past rows
            // are left alone, and the method returns either way.
            if (copyTarget != null)
            {
                // 変更前適用開始日と一致するデータがある場合
                if (shainReserve == null)
                {
                    // 削除予約で"その給与データが本日時点未来の場合"
                    if (staffPayTodayStartDate <= sourceAnnounceDay)
                    {
                        // 本日時点未来ではないデータの最大"開始日(その日時点の給与体系)"を取得
                        BEJPStaffPay previouslyStaffPay
                            = jkEntity.PayList.FindLast(target => target.StartDate < sourceAnnounceDay);
                        // FindLast relies on the caller's ascending sort and may return an erased
                        // row; with no earlier row, the id passed in is used. Example: rows d1 (id
                        // 3) and d2 (id 8), an erase at d2, and today date d1. Row d2 gets 3 and
                        // becomes Modify.
                        copyTarget.PayItemNameId
                            = (previouslyStaffPay == null)
                            ? sourcePayItemNameId
                            : previouslyStaffPay.PayItemNameId;

                        // 給与体系項目名称IDを置き換えた場合、修正にしておく
                        copyTarget.LineOperationType = (short)OperationType.Modify;
                    }
                    return;
                }
                else
                {
                    // 修正
                    copyTarget.LineOperationType = (short)OperationType.Modify;
                }
            }
            else if (copyTarget == null)
            {
                // An erase reserve with no matching row has nothing to undo.
                if (shainReserve == null)
                {
                    return;
                }

                // だめだったら新規
                // 未来様な日付のものもあるから過去から近い順に取る
                BEJPStaffPay pastLatestTarget
                    = jkEntity.PayList.FindLast(target => (target.StartDate < shainReserve.AnnounceDay));
                if (pastLatestTarget != null)
                {
                    // A new row copies the latest earlier row, so its amounts carry forward. The
                    // distinction number, revision reason and pay item name are reset to -1 and
                    // TotalPay to int.MinValue before it takes the reserve's date.
                    copyTarget = (BEJPStaffPay)pastLatestTarget.Clone();
                    copyTarget.LineDistinctionNumber = -1;
                    copyTarget.PayRevisionReasonId = -1;
                    copyTarget.PayItemNameId = -1;
                    copyTarget.TotalPay = int.MinValue;
                    copyTarget.StartDate = shainReserve.AnnounceDay;
                }
                else
                {
                    // With no earlier row, a blank row is built and its slot lists initialized.
                    copyTarget = new BEJPStaffPay
                    {
                        StartDate = shainReserve.AnnounceDay,
                        PayItemNameId = sourcePayItemNameId,
                    };
                    copyTarget.InitializeShikyuKojoList();
                }

                // Both kinds of new row are marked Create and appended, unsorted, at the end of
                // PayList.
                copyTarget.LineOperationType = (short)OperationType.Create;
                jkEntity.PayList.Add(copyTarget);
            }
            // Reached only with a non-null reserve. Every path overwrites PayItemNameId here with
            // the reserve's mapped structure, including the values set just above. The indexer
            // throws KeyNotFoundException when Content has no entry.
            copyTarget.PayItemNameId = copyInfo.CrossPayItemNameDict[shainReserve.Content];
        }

        #endregion

        #region 人事給与新規・給与体系変更

        /// <summary>
        /// 給与体系を人事給与にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事給与</param>
        /// <param name="copyInfo">コピー情報</param>
        public static void CopyToStaffPayKyuyoTaikeiForSync(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity, BECopyToStaffInformation copyInfo)
        {
            // payItemNameId is -1 for structure id 0, and 0 for a non-zero id missing from the
            // dictionary.
            int payItemNameId = -1;
            if (payEntity.Shain.KyuyoTaikeiId != 0)
            {
                copyInfo.CrossPayItemNameDict.TryGetValue(payEntity.Shain.KyuyoTaikeiId, out payItemNameId);
            }

            // ソート
            jkEntity.PayList.Sort((a, b) => TORMETO.BaseFramework.IntDate.Compare(a.StartDate, b.StartDate));

            // 開始日が空のデータを取得
            BEJPStaffPay beJPStaffPay
                = jkEntity.PayList.LastOrDefault(target => (target.LineOperationType != (short)OperationType.Erase) && (target.StartDate == TORMETO.BaseFramework.IntDate.Empty));
            // The anchor is the last non-erased row whose StartDate is Empty. Without one, the
            // method returns early and the pay sync id is not recorded.
            if (beJPStaffPay != null)
            {
                if (beJPStaffPay.LineOperationType == (short)OperationType.None)
                {
                    beJPStaffPay.LineOperationType = (short)OperationType.Modify;
                }
            }
            else
            {
                // そもそも人事給与連動に社員情報を連携するのが間違っている
                return;
            }

            // The anchor's id is captured before the loop, because the loop rewrites PayItemNameId
            // on the rows it visits, possibly including the anchor itself.
            int currentPayItemNameId = beJPStaffPay.PayItemNameId;
            // Walking in StartDate order, non-erased rows are updated while they still carry the
            // anchor's id, and the walk stops at the first that does not. Example: ids 4, 4, 9, 4,
            // anchor id 4 and new id 6 give 6, 6, 9, 4.
            foreach (BEJPStaffPay jkStaffPay in jkEntity.PayList)
            {
                if (jkStaffPay.LineOperationType != (short)OperationType.Erase)
                {
                    if (jkStaffPay.PayItemNameId != currentPayItemNameId)
                    {
                        break;
                    }
                    if (jkStaffPay.LineOperationType == (short)OperationType.None)
                    {
                        jkStaffPay.LineOperationType = (short)OperationType.Modify;
                    }
                    jkStaffPay.PayItemNameId = payItemNameId;
                }
            }
            // The sync id is recorded only after the rows have been updated.
            jkEntity.JPMasterSyncId.JPMasterSyncId_Pay = payEntity.ShainSyncIdDictionary[JPIntegrationMasterType.StaffPay].ToString();
        }

        #endregion

        #region 人事給与

        /// <summary>
        /// 社員金額Kを人事給与にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事給与</param>
        /// <param name="reserveList">予約の社員</param>
        /// <param name="copyInfo">コピー情報</param>
        public static void CopyToStaffPayKingakuForSync(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity, List<TORMETO.Pay.BusinessEntity.Shain.BEShainReserve> reserveList, BECopyToStaffInformation copyInfo)
        {
            // payItemNameId stays -1 for a structure id of 0 or below, and a dictionary miss gives
            // 0. It is passed on as the fallback pay item name for rows created below.
            int payItemNameId = -1;
            if (payEntity.Shain.KyuyoTaikeiId > 0)
            {
                copyInfo.CrossPayItemNameDict.TryGetValue(payEntity.Shain.KyuyoTaikeiId, out payItemNameId);
            }

            // 作成するデータの最小値を取得
            TORMETO.BaseFramework.IntDate staffPayMinDate = payEntity.ShainKingakuK.Min(kingakuK => kingakuK.StartDate);

            // 本日現在のデータが無ければ、本日現在のデータを作成するように設定しておく
            if (TORMETO.BaseFramework.IntDate.Today < staffPayMinDate)
            {
                // Above, the earliest amount start date is taken with Min over ShainKingakuK. If
                // today is earlier still, today becomes the lower bound, so the bound is never
                // after today.
                staffPayMinDate = TORMETO.BaseFramework.IntDate.Today;
            }

            // 社員金額Kにある開始日の候補リスト
            System.Collections.Generic.HashSet<TORMETO.BaseFramework.IntDate> payEntityStartDates
                = new System.Collections.Generic.HashSet<TORMETO.BaseFramework.IntDate>(payEntity.ShainKingakuK.Select(shainKingakuK => shainKingakuK.StartDate));

            // 最小値を含む開始日以降で、社員金額Kにない開始日の人事給与は削除
            TORMETO.BaseFramework.IntDate staffPayStartDateContainsMinDate
                = JkAutoIntegrationTool.FindContainsDate(jkEntity.PayList.Select(staffPay => staffPay.StartDate).ToList(), staffPayMinDate);
            // Above, FindContainsDate picks, among the Jk start dates, the one for the lower
            // bound. Rows from that date onward whose date has no amount record are marked Erase;
            // earlier rows are kept as history.
            foreach (BEJPStaffPay jkStaffPay in jkEntity.PayList)
            {
                if ((staffPayStartDateContainsMinDate <= jkStaffPay.StartDate) && !payEntityStartDates.Contains(jkStaffPay.StartDate))
                {
                    jkStaffPay.LineOperationType = (short)OperationType.Erase;
                }
            }

            jkEntity.PayList.Sort((x, y) => TORMETO.BaseFramework.IntDate.Compare(x.StartDate, y.StartDate));
            // The employee is passed as both the old and the new version, so every record pairs
            // with itself by UniqueId. Records with a Jk row at their date modify it in place, the
            // rest are created, and that routine erases nothing.
            CopyToStaffPayKingakuK(payEntity, payEntity, jkEntity, reserveList, payItemNameId, copyInfo);

            // 最小値を含む開始日以降で、更新されなかった人事給与は削除
            staffPayStartDateContainsMinDate
                = JkAutoIntegrationTool.FindContainsDate(jkEntity.PayList.Select(staffPay => staffPay.StartDate).ToList(), staffPayMinDate);
            // The bound is recomputed because rows may have been added. Any row from it onward
            // still marked None matched no record and is erased.
            foreach (BEJPStaffPay jkStaffPay in jkEntity.PayList)
            {
                if ((jkStaffPay.LineOperationType == (short)OperationType.None) && (staffPayStartDateContainsMinDate <= jkStaffPay.StartDate))
                {
                    jkStaffPay.LineOperationType = (short)OperationType.Erase;
                }
            }

            // The pay sync id is recorded after both erase sweeps.
            jkEntity.JPMasterSyncId.JPMasterSyncId_Pay = payEntity.ShainSyncIdDictionary[JPIntegrationMasterType.StaffPay].ToString();
        }

        #endregion

        #region 人事社保

        /// <summary>
        /// 社員社保の等級を人事社保にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事社保</param>
        /// <param name="copyInfo">コピー情報</param>
        public static void CopyToStaffShahoTokyu(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity, BECopyToStaffInformation copyInfo)
        {
            // The social insurance master is looked up by ShahoId. On a miss, TryGetValue leaves
            // null, and that null is passed on to ShahoTool.
            TORMETO.Pay.BusinessEntity.Master.BEShakaiHoken tempShakaiHoken;
            copyInfo.ShakaiHokenDict.TryGetValue(payEntity.ShainShaho.ShahoId, out tempShakaiHoken);

            // 健保等級
            if (payEntity.ShainShaho.KenkoHokenHyojunHoshu == decimal.Zero)
            {
                // A standard remuneration of zero forces grade 0 without a table lookup.
                jkEntity.Shaho.KenkoHokenTokyu = 0;
            }
            else
            {
                TORMETO.Pay.BusinessEntity.Master.BEShahoTbl shahoTbl
                    = ShahoTool.GetKenkoShahoTbl(
                        tempShakaiHoken, TORMETO.BaseFramework.IntDate.Today, payEntity.ShainShaho.KenkoHokenHyojunHoshu);

                // The grade comes from the table row ShahoTool finds for today; when none is
                // found, the existing grade is kept. The pension grade below follows the same
                // rule.
                if (shahoTbl != null)
                {
                    jkEntity.Shaho.KenkoHokenTokyu = shahoTbl.Tokyu;
                }
            }

            // 厚年等級
            if (payEntity.ShainShaho.KoseiNenkinHyojunHoshu == decimal.Zero)
            {
                jkEntity.Shaho.KoseiNenkinTokyu = 0;
            }
            else
            {
                TORMETO.Pay.BusinessEntity.Master.BEShahoTbl shahoTbl
                    = ShahoTool.GetKonenShahoTbl(
                        tempShakaiHoken, TORMETO.BaseFramework.IntDate.Today, payEntity.ShainShaho.KoseiNenkinHyojunHoshu);

                if (shahoTbl != null)
                {
                    jkEntity.Shaho.KoseiNenkinTokyu = shahoTbl.Tokyu;
                }
            }

            // Records the social insurance sync id; the other shaho fields are left as they were.
            jkEntity.JPMasterSyncId.JPMasterSyncId_Shaho = payEntity.ShainSyncIdDictionary[JPIntegrationMasterType.StaffShaho].ToString();
        }

        /// <summary>
        /// 社員社保の資格と喪失を人事社保にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事社保</param>
        public static void CopyToStaffShahoShikakuSoshitsu(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity)
        {
            // 健保喪失
            jkEntity.Shaho.KenkoHokenSoshitsubi = payEntity.ShainShaho.KenkoHokenSoshitsubi;

            // 厚年喪失
            jkEntity.Shaho.KoseiNenkinSoshitsubi = payEntity.ShainShaho.KoseiNenkinSoshitsubi;

            // Only the two loss dates and the sync id are written here.
            jkEntity.JPMasterSyncId.JPMasterSyncId_Shaho = payEntity.ShainSyncIdDictionary[JPIntegrationMasterType.StaffShaho].ToString();
        }

        /// <summary>
        /// 社員社保の値を人事社保にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事社保</param>
        /// <param name="copyInfo">コピー情報</param>
        private static void CopyToStaffShaho(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity, BECopyToStaffInformation copyInfo)
        {
            // Full shaho copy used by CopyToStaff. Enrolment flags become 1 for Kanyu or Taisho
            // and 0 otherwise. Grades follow the same zero and table rules as
            // CopyToStaffShahoTokyu, and KaigoHokenSettei is always 2.
            TORMETO.Pay.BusinessEntity.Master.BEShakaiHoken tempShakaiHoken;
            copyInfo.ShakaiHokenDict.TryGetValue(payEntity.ShainShaho.ShahoId, out tempShakaiHoken);

            // 健保加入
            jkEntity.Shaho.KenkoHokenKanyu
                = payEntity.ShainShaho.KenkoHokenKanyu == TORMETO.Pay.BusinessEntity.Shain.ShahoKanyu.Kanyu ? (short)1 : (short)0;

            // 健保記号番号
            jkEntity.Shaho.KenkoHokenshoNo = payEntity.ShainShaho.KenkoHokenshoNo;

            // 健保等級
            if (payEntity.ShainShaho.KenkoHokenHyojunHoshu == decimal.Zero)
            {
                jkEntity.Shaho.KenkoHokenTokyu = 0;
            }
            else
            {
                TORMETO.Pay.BusinessEntity.Master.BEShahoTbl shahoTbl
                    = ShahoTool.GetKenkoShahoTbl(
                        tempShakaiHoken, TORMETO.BaseFramework.IntDate.Today, payEntity.ShainShaho.KenkoHokenHyojunHoshu);

                if (shahoTbl != null)
                {
                    jkEntity.Shaho.KenkoHokenTokyu = shahoTbl.Tokyu;
                }
            }

            // 介護区分
            jkEntity.Shaho.KaigoHokenTaisho
                = payEntity.ShainShaho.KaigoHokenTaisho == TORMETO.Pay.BusinessEntity.Shain.KaigoTaisho.Taisho ? (short)1 : (short)0;

            // 介護設定
            jkEntity.Shaho.KaigoHokenSettei = 2;

            // 健保資格
            jkEntity.Shaho.KenkoHokenShutokubi = payEntity.ShainShaho.KenkoHokenShutokubi;

            // 健保喪失
            jkEntity.Shaho.KenkoHokenSoshitsubi = payEntity.ShainShaho.KenkoHokenSoshitsubi;

            // 厚年加入
            jkEntity.Shaho.KoseiNenkinKanyu
                = payEntity.ShainShaho.KoseiNenkinKanyu == TORMETO.Pay.BusinessEntity.Shain.ShahoKanyu.Kanyu ? (short)1 : (short)0;

            // 厚年整理番号
            jkEntity.Shaho.KoseiNenkinSeiriNo = payEntity.ShainShaho.KoseiNenkinSeiriNo;

            // 厚年等級
            if (payEntity.ShainShaho.KoseiNenkinHyojunHoshu == decimal.Zero)
            {
                jkEntity.Shaho.KoseiNenkinTokyu = 0;
            }
            else
            {
                TORMETO.Pay.BusinessEntity.Master.BEShahoTbl shahoTbl
                    = ShahoTool.GetKonenShahoTbl(
                        tempShakaiHoken, TORMETO.BaseFramework.IntDate.Today, payEntity.ShainShaho.KoseiNenkinHyojunHoshu);

                if (shahoTbl != null)
                {
                    jkEntity.Shaho.KoseiNenkinTokyu = shahoTbl.Tokyu;
                }
            }

            // 基礎年金番号
            jkEntity.Shaho.KisoNenkinNo = payEntity.ShainShaho.GetOutputKisoNenkinNo();

            // 厚年資格
            jkEntity.Shaho.KoseiNenkinShutokubi = payEntity.ShainShaho.KoseiNenkinShutokubi;

            // 厚年喪失
            jkEntity.Shaho.KoseiNenkinSoshitsubi = payEntity.ShainShaho.KoseiNenkinSoshitsubi;

            // 厚年基金加入
            jkEntity.Shaho.KoseiNenkinKikinKanyu
                = payEntity.ShainShaho.KoseiNenkinKikinKanyu == TORMETO.Pay.BusinessEntity.Shain.ShahoKanyu.Kanyu ? (short)1 : (short)0;

            // 厚年基金加入員
            jkEntity.Shaho.KoseiNenkinKikinKanyuinNo = payEntity.ShainShaho.KoseiNenkinKikinKanyuinNo;

            // 厚年基金資格
            jkEntity.Shaho.KoseiNenkinKikinShutokubi = payEntity.ShainShaho.KoseiNenkinKikinShutokubi;

            // 雇用保険被保険者番号
            jkEntity.Shaho.KoyoHihokenshaNo = payEntity.ShainKoyo.KoyoHihokenshaNo;

            // 雇用保険資格
            jkEntity.Shaho.KoyoShutokubi = payEntity.ShainKoyo.KoyoShutokubi;
        }

        #endregion

        #region 人事家族

        /// <summary>
        /// 社員扶養の値を人事家族にコピーします。
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <param name="jkEntity">人事家族</param>
        /// <param name="copyInfo">コピー情報</param>
        private static void CopyToStaffFamily(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation sourcePayEntity, TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity, BEJPStaff jkEntity, BECopyToStaffInformation copyInfo, List<Guid> outOfIntegrationFamilyUniqueIdList)
        {
            // 変更または削除対象の社員扶養(sourcePayEntity == null)は、
            // 人事扶養と名称から検索して、連携状態を更新、
            // 新規対象の社員扶養(payEntity == null)は、
            // 新規人事家族の連携状態を更新する。

            // 社員扶養の照合に使うソートを行う。
            if (sourcePayEntity != null)
            {
                // Both lists are sorted by FuyouNo in place on the caller's entities, so pairs and
                // new family rows follow dependent-number order.
                sourcePayEntity.ShainFuyou.Sort((a, b) => a.FuyouNo - b.FuyouNo);
            }
            payEntity.ShainFuyou.Sort((a, b) => a.FuyouNo - b.FuyouNo);

            // 変更前の家族をSourceにして、Targetは初期値Null
            // 変更の際は後のロジックでTargetにペアの変更後を設定する。
            List<BEPair<TORMETO.Pay.BusinessEntity.Shain.BEShainFuyou>> matchingPairList
                = sourcePayEntity == null
                ? new List<BEPair<TORMETO.Pay.BusinessEntity.Shain.BEShainFuyou>>()
                : sourcePayEntity.ShainFuyou.ConvertAll(shainFuyou => new BEPair<TORMETO.Pay.BusinessEntity.Shain.BEShainFuyou> { Source = shainFuyou });

            // UniqueIdをキーにする辞書を作成
            System.Collections.Generic.Dictionary<Guid, TORMETO.Pay.BusinessEntity.Shain.BEShainFuyou> targetDict
                = payEntity.ShainFuyou.ToDictionary(shainFuyou => shainFuyou.UniqueId);

            // 組み合わせリストを作る
            TORMETO.Pay.BusinessEntity.Shain.BEShainFuyou temp = null;
            // Each old dependent is paired with the new one having the same UniqueId, and matched
            // new ones are removed from targetDict. An old dependent left without a Target is a
            // deletion.
            matchingPairList.ForEach(
                pair =>
                    {
                        if (targetDict.TryGetValue(pair.Source.UniqueId, out temp))
                        {
                            pair.Target = temp;
                            targetDict.Remove(pair.Source.UniqueId);
                        }
                    }
            );

            // 残りを組み合わせリストに追加
            foreach (Guid uniqueId in targetDict.Keys)
            {
                // New dependents with no old counterpart become pairs with only a Target, so every
                // pair has at least one side set.
                matchingPairList.Add(new BEPair<TORMETO.Pay.BusinessEntity.Shain.BEShainFuyou> { Target = targetDict[uniqueId] });
            }

            // 人事の家族Dict
            Dictionary<Tuple<string, string, TORMETO.BaseFramework.IntDate>, BEJPStaffFamily> jkFamilyDict =
                jkEntity.FamilyList.ToDictionary(
                    family => Tuple.Create(family.NameLast, family.NameFirst, family.BirthDate)
                );

            // 値をコピーする
            foreach (BEPair<TORMETO.Pay.BusinessEntity.Shain.BEShainFuyou> pair in matchingPairList)
            {
                // Above, the Jk families are indexed by last name, first name and birth date;
                // ToDictionary throws if two families share all three.
                BEJPStaffFamily jkFamily = null;
                if (pair.Source != null)
                {
                    // The old dependent's name is split the same way as the names written below:
                    // GetStartSubString at 20 and GetSubString from 20 for 20, with trailing
                    // spaces trimmed. This lets the key match a row written by an earlier sync.
                    string nameLast = TORMETO.BaseFramework.StringTool.GetStartSubString(pair.Source.Name, 20).TrimEnd();
                    string nameFirst = TORMETO.BaseFramework.StringTool.GetSubString(pair.Source.Name, 20, 20).TrimEnd();

                    jkFamilyDict.TryGetValue(Tuple.Create(nameLast, nameFirst, pair.Source.Birthday), out jkFamily);
                }

                // If the old name finds no row, the new name is tried, so a row written under the
                // new name is still found.
                if (jkFamily == null && pair.Target != null)
                {
                    string nameLast = TORMETO.BaseFramework.StringTool.GetStartSubString(pair.Target.Name, 20).TrimEnd();
                    string nameFirst = TORMETO.BaseFramework.StringTool.GetSubString(pair.Target.Name, 20, 20).TrimEnd();

                    jkFamilyDict.TryGetValue(Tuple.Create(nameLast, nameFirst, pair.Target.Birthday), out jkFamily);
                }

                if (jkFamily != null)
                {
                    // A row flagged as excluded (PayNotIntegrationFlag 1) is skipped when the pair
                    // has an old side. When only a new dependent matches it, it returns to
                    // integration as Modify.
                    if (jkFamily.PayNotIntegrationFlag == 1)
                    {
                        if (pair.Source != null)
                        {
                            continue;
                        }
                        else if (pair.Target != null)
                        {
                            jkFamily.LineOperationType = (short)OperationType.Modify;
                            jkFamily.PayNotIntegrationFlag = 0;
                        }
                    }
                    else if (pair.Source == null)
                    {
                        // 新規作成
                        jkFamily = new BEJPStaffFamily
                        {
                            LineOperationType = (short)OperationType.Create,
                        };
                        // A non-excluded row matched only through a new dependent's name is not
                        // reused; a separate Create row is added and filled below.
                        jkEntity.FamilyList.Add(jkFamily);
                    }
                    else
                    {
                        // An old dependent on the exclusion list flags its row as excluded, and
                        // that row is neither updated nor erased.
                        if(outOfIntegrationFamilyUniqueIdList.Contains(pair.Source.UniqueId))
                        {
                            //家族を統合から除外する
                            jkFamily.LineOperationType = (short)OperationType.Modify;
                            jkFamily.PayNotIntegrationFlag = 1;
                            continue;
                        }
                        // A deleted dependent marks its row Erase and skips the value copy, which
                        // needs a Target.
                        if (pair.Target == null)
                        {
                            // 削除
                            jkFamily.LineOperationType = (short)OperationType.Erase;
                            continue;
                        }

                        // 修正
                        jkFamily.LineOperationType = (short)OperationType.Modify;
                    }
                } //新規人事家族の連携状態を更新
                else if (jkFamily == null)
                {
                    // A deleted dependent with no Jk row needs nothing.
                    if (pair.Target == null)
                    {
                        continue;
                    }

                    // 新規作成
                    jkFamily = new BEJPStaffFamily
                    {
                        LineOperationType = (short)OperationType.Create,
                    };
                    jkEntity.FamilyList.Add(jkFamily);
                }

                // 配偶者
                jkFamily.Spouse = pair.Target.FuyouNo == 0 ? (short)1 : (short)0;

                // 氏名
                string lastName = TORMETO.BaseFramework.StringTool.GetStartSubString(pair.Target.Name, 20).TrimEnd();
                string firstName = TORMETO.BaseFramework.StringTool.GetSubString(pair.Target.Name, 20, 20).TrimEnd();
                // Spouse is set to 1 for FuyouNo 0. The name is split into last and first parts
                // exactly as for the lookup keys, so the next sync can find this row again.
                jkFamily.NameLast = lastName;
                jkFamily.NameFirst = firstName;

                // フリガナ
                jkFamily.KanaLast = pair.Target.SeiKana;
                jkFamily.KanaFirst = pair.Target.MeiKana;

                // 続柄の値を変更
                if (string.IsNullOrEmpty(pair.Target.Tsuzukigara))
                {
                    // An empty relationship sets RelationId to -1. Relationship text not found in
                    // RelationDict leaves the current RelationId unchanged.
                    jkFamily.RelationId = -1;
                }
                else
                {
                    BEMasterData biRelation;
                    if (copyInfo.RelationDict.TryGetValue(pair.Target.Tsuzukigara, out biRelation))
                    {
                        jkFamily.RelationId = biRelation.Id;
                    }
                }

                // 性別
                jkFamily.Gender = SeibetsuToGender(pair.Target.Seibetsu);

                // 生年月日
                jkFamily.BirthDate = pair.Target.Birthday;

                // 死亡年月日
                jkFamily.DeathDate = pair.Target.Deathday;

                // 配偶者控除
                jkFamily.ConsortDeduction = HaigushaFlgToConsortDeduction(pair.Target.HaigushaFlg);

                // 扶養控除
                jkFamily.SupportDeduction = FuyouTypeToSupportDeduction(pair.Target.FuyouFlg);

                // 障害者控除
                // 配偶者控除または扶養控除の対象の場合にのみセット
                // ただし、新規の場合は制限をかけない
                bool downgradeDeduction
                    = (pair.Target.FuyouNo == 0)
                    ? (pair.Target.HaigushaFlg == BusinessEntity.Shain.HaigushaType.Taishogai)
                    : (pair.Target.FuyouFlg == BusinessEntity.Shain.FuyouType.nashi);
                // Above, downgradeDeduction is true when the dependent gets no deduction: for the
                // spouse (FuyouNo 0) when HaigushaFlg is Taishogai, for others when FuyouFlg is
                // nashi. The handicap value is written only for new rows or rows still getting a
                // deduction. For example, an existing non-spouse with FuyouFlg nashi keeps its old
                // HandicapDeduction.
                if ((jkFamily.LineOperationType == (short)OperationType.Create) || !downgradeDeduction)
                {
                    jkFamily.HandicapDeduction = ShogaiTypeToHandicapDeduction(pair.Target.ShogaiFlg);
                }

                // 職種
                if (string.IsNullOrEmpty(pair.Target.Shokugyo))
                {
                    // Job follows the same rule: empty text gives -1, and unknown text leaves
                    // JobId as it was.
                    jkFamily.JobId = -1;
                }
                else
                {
                    BEMasterData biJob;
                    if (copyInfo.JobDict.TryGetValue(pair.Target.Shokugyo, out biJob))
                    {
                        jkFamily.JobId = biJob.Id;
                    }
                }

                // 備考
                jkFamily.Note = pair.Target.Bikou;

                // 同居フラグ
                bool livingTogetherType
                    = (pair.Target.FuyouFlg == BusinessEntity.Shain.FuyouType.dokyo)
                    || (pair.Target.ShogaiFlg == BusinessEntity.Shain.ShogaiType.dokyo);
                // LivingTogetherType is set to 1 when either flag is dokyo, but it is never reset
                // here, so otherwise a row keeps its earlier value.
                if (livingTogetherType == true)
                {
                    jkFamily.LivingTogetherType = 1;
                }
            }

            // 対象外は削除状態に変更
            jkEntity.FamilyList.ForEach(
                staffFamily =>
                {
                    // Final sweep: any family row that is neither excluded nor marked Create or
                    // Modify in this run is marked Erase. This includes a loaded row that no
                    // dependent matched.
                    if ((staffFamily.PayNotIntegrationFlag != 1) &&
                        (staffFamily.LineOperationType != (short)OperationType.Create) &&
                        (staffFamily.LineOperationType != (short)OperationType.Modify))
                    {
                        staffFamily.LineOperationType = (short)OperationType.Erase;
                    }
                }
            );
        }

        #endregion

        #region ヘルパーメソッド

        /// <summary>
        /// 社員の住所情報データがあるかチェックする
        /// </summary>
        /// <param name="payEntity">給与社員</param>
        /// <returns>True: データあり</returns>
        private static bool HasAddressData(TORMETO.Pay.BusinessEntity.Shain.BEShainInformation payEntity)
        {
            // Returns true as soon as any of the nine fields written by CopyToStaffAddress is
            // non-empty.
            bool hasData = false;

            hasData = hasData || !string.IsNullOrEmpty(payEntity.ShainName.YubinNo);
            hasData = hasData || !string.IsNullOrEmpty(payEntity.ShainName.Address1);
            hasData = hasData || !string.IsNullOrEmpty(payEntity.ShainName.Address1Kana);
            hasData = hasData || !string.IsNullOrEmpty(payEntity.ShainName.Address2);
            hasData = hasData || !string.IsNullOrEmpty(payEntity.ShainName.Address2Kana);
            hasData = hasData || !string.IsNullOrEmpty(payEntity.ShainName.Tel1);
            hasData = hasData || !string.IsNullOrEmpty(payEntity.ShainName.Tel2);
            hasData = hasData || !string.IsNullOrEmpty(payEntity.ShainName.Fax);
            hasData = hasData || !string.IsNullOrEmpty(payEntity.ShainName.Mail);

            return hasData;
        }

        /// <summary>
        /// 扶養の性別を人事の性別に変換する
        /// </summary>
        /// <param name="seibetsu">性別</param>
        /// <returns>性別</returns>
        private static short SeibetsuToGender(BusinessEntity.Shain.FuyouSeibetsuType seibetsu)
        {
            // Male gives 1 and Female 2. Any other value gives -1 without throwing, unlike the
            // deduction converters below.
            switch (seibetsu)
            {
                case BusinessEntity.Shain.FuyouSeibetsuType.Male:
                    return 1;

                case BusinessEntity.Shain.FuyouSeibetsuType.Female:
                    return 2;
            }

            return -1;
        }

        /// <summary>
        /// 障害者フラグを障害者控除に変換する
        /// </summary>
        /// <param name="shogaiFlg">障害者フラグ</param>
        /// <returns>障害者控除</returns>
        private static short ShogaiTypeToHandicapDeduction(BusinessEntity.Shain.ShogaiType shogaiFlg)
        {
            // The four known ShogaiType values map to 0 through 3; any other value throws
            // TormetoArgumentException.
            switch (shogaiFlg)
            {
                case BusinessEntity.Shain.ShogaiType.nashi:
                    return 0;

                case BusinessEntity.Shain.ShogaiType.futsu:
                    return 1;

                case BusinessEntity.Shain.ShogaiType.tokubetsu:
                    return 2;

                case BusinessEntity.Shain.ShogaiType.dokyo:
                    return 3;
            }

            // 想定外
            throw new BaseFramework.TormetoArgumentException("想定していないShogaiTypeが指定されました。");
        }

        /// <summary>
        /// 扶養フラグを扶養控除に変換する
        /// </summary>
        /// <param name="fuyouFlg">扶養フラグ</param>
        /// <returns>扶養控除</returns>
        private static short FuyouTypeToSupportDeduction(BusinessEntity.Shain.FuyouType fuyouFlg)
        {
            // The eight known FuyouType values map to 0 through 7 in the order of the cases; any
            // other value throws TormetoArgumentException.
            switch (fuyouFlg)
            {
                case BusinessEntity.Shain.FuyouType.nashi:
                    return 0;

                case BusinessEntity.Shain.FuyouType.ippan:
                    return 1;

                case BusinessEntity.Shain.FuyouType.tokutei:
                    return 2;

                case BusinessEntity.Shain.FuyouType.dokyo:
                    return 3;

                case BusinessEntity.Shain.FuyouType.sonota:
                    return 4;

                case BusinessEntity.Shain.FuyouType.nensho:
                    return 5;

                case BusinessEntity.Shain.FuyouType.dokusha:
                    return 6;

                case BusinessEntity.Shain.FuyouType.dokushotsu:
                    return 7;
            }

            // 想定外
            throw new BaseFramework.TormetoArgumentException("想定していないFuyouTypeが指定されました。");
        }

        /// <summary>
        /// 配偶者フラグを配偶者控除に変換する
        /// </summary>
        /// <param name="haigushaFlg">配偶者フラグ</param>
        /// <returns>配偶者控除</returns>
        private static short HaigushaFlgToConsortDeduction(BusinessEntity.Shain.HaigushaType haigushaFlg)
        {
            // Taishogai gives 0, Shitsugyo 1 and Futan 2; any other value throws
            // TormetoArgumentException.
            switch (haigushaFlg)
            {
                case BusinessEntity.Shain.HaigushaType.Taishogai:
                    return 0;

                case BusinessEntity.Shain.HaigushaType.Shitsugyo:
                    return 1;

                case BusinessEntity.Shain.HaigushaType.Futan:
                    return 2;
            }

            // 想定外
            throw new BaseFramework.TormetoArgumentException("想定していないHaigushaTypeが指定されました。");
        }

        #endregion

        #region 給与人事連動設定

        /// <summary>
        ///  給与人事連動設定の値を人事給与連動設定にコピーします。
        /// </summary>
        /// <param name="payEntity">給与設定</param>
        /// <param name="jkEntity">人事給与連動設定</param>
        public static void CopyToPayIntegrationSetting(TORMETO.Pay.BusinessEntity.Rendo.BEJinjiRendo payEntity, BEPayIntegrationSetting jkEntity)
        {
            // Each flag goes through AutoFlagToJkFlag, and the direction and timing enums go
            // through their own converters.
            jkEntity.AutoFlag = AutoFlagToJkFlag(payEntity.AutoFlag);
            jkEntity.AutoFlag_Comp = AutoFlagToJkFlag(payEntity.AutoFlag_Comp);
            jkEntity.AutoFlag_Post = AutoFlagToJkFlag(payEntity.AutoFlag_Post);
            jkEntity.AutoFlag_PayItemName = AutoFlagToJkFlag(payEntity.AutoFlag_PayItemName);
            jkEntity.AutoFlag_Org = AutoFlagToJkFlag(payEntity.AutoFlag_Org);
            jkEntity.AutoDirectionType_Org = AutoIntegrationDirectionTypeToJkType(payEntity.AutoDirectionType_Org);
            jkEntity.AutoFlag_StaffBasic = AutoFlagToJkFlag(payEntity.AutoFlag_StaffBasic);
            jkEntity.AutoFlag_StaffFaceImage = AutoFlagToJkFlag(payEntity.AutoFlag_StaffFaceImage);
            jkEntity.AutoFlag_StaffWork = AutoFlagToJkFlag(payEntity.AutoFlag_StaffWork);
            jkEntity.AutoFlag_StaffBelong = AutoFlagToJkFlag(payEntity.AutoFlag_StaffBelong);
            jkEntity.AutoFlag_StaffAddress = AutoFlagToJkFlag(payEntity.AutoFlag_StaffAddress);
            jkEntity.AutoFlag_StaffMapImage = AutoFlagToJkFlag(payEntity.AutoFlag_StaffMapImage);
            jkEntity.AutoFlag_StaffPay = AutoFlagToJkFlag(payEntity.AutoFlag_StaffPay);
            jkEntity.AutoFlag_StaffShaho = AutoFlagToJkFlag(payEntity.AutoFlag_StaffShaho);
            jkEntity.AutoFlag_StaffFamily = AutoFlagToJkFlag(payEntity.AutoFlag_StaffFamily);

            jkEntity.AutoApplicationTime_StaffWork = AutoApplicationTimeTypeToJkType(payEntity.AutoApplicationTime_StaffWork);
            jkEntity.AutoApplicationTime_Retired = AutoApplicationTimeTypeToJkType(payEntity.AutoApplicationTime_Retired);
            jkEntity.AutoApplicationTime_OrgPost = AutoApplicationTimeTypeToJkType(payEntity.AutoApplicationTime_OrgPost);
            jkEntity.AutoApplicationTime_PayItemName = AutoApplicationTimeTypeToJkType(payEntity.AutoApplicationTime_PayItemName);

            // The cutoff day, day and next-month values are copied unchanged.
            jkEntity.AutoApplicationTime_CutoffDay = payEntity.AutoApplicationTime_CutoffDay;
            jkEntity.AutoApplicationTime_Day = payEntity.AutoApplicationTime_Day;
            jkEntity.AutoApplicationTime_NextMonth = payEntity.AutoApplicationTime_NextMonth;
        }

        /// <summary>
        /// 自動変更の有無(給与連携)を人事給与連動設定の値に変換する
        /// </summary>
        /// <param name="autoFlag">自動変更の有無(給与連携)</param>
        /// <returns>自動変更の有無(人事給与連動設定)</returns>
        private static short AutoFlagToJkFlag(TORMETO.Pay.BusinessEntity.Rendo.AutoIntegrationFlag autoFlag)
        {
            // Only CanNotDownload maps to 2; every other flag value maps to 1.
            return (autoFlag == Pay.BusinessEntity.Rendo.AutoIntegrationFlag.CanNotDownload) ? (short)2 : (short)1;
        }

        /// <summary>
        /// 自動変更方向(給与人事)を人事給与連動設定の値を変換する
        /// </summary>
        /// <param name="autoDirectionType">自動変更方向(給与人事)</param>
        /// <returns>自動変更方向(人事給与連動)</returns>
        private static short AutoIntegrationDirectionTypeToJkType(TORMETO.Pay.BusinessEntity.Rendo.AutoIntegrationDirectionType autoDirectionType)
        {
            // ToPay gives 1, ToJinkyu 2 and ToIntegration 3; anything else gives -1.
            switch (autoDirectionType)
            {
                case TORMETO.Pay.BusinessEntity.Rendo.AutoIntegrationDirectionType.ToPay:
                    return 1;
                case TORMETO.Pay.BusinessEntity.Rendo.AutoIntegrationDirectionType.ToJinkyu:
                    return 2;
                case TORMETO.Pay.BusinessEntity.Rendo.AutoIntegrationDirectionType.ToIntegration:
                    return 3;
                default:
                    return -1; // ないはず
            }
        }

        /// <summary>
        /// 適用期日の処理方法を人事給与連動設定の値を変換する
        /// </summary>
        /// <param name="autoApplicationTimeType">適用期日の処理方法</param>
        /// <returns>適用期日の処理方法</returns>
        private static short AutoApplicationTimeTypeToJkType(TORMETO.Pay.BusinessEntity.Rendo.AutoApplicationTimeType autoApplicationTimeType)
        {
            // The four known timing types map to 1 through 4; anything else gives -1.
            switch (autoApplicationTimeType)
            {
                case TORMETO.Pay.BusinessEntity.Rendo.AutoApplicationTimeType.AnnounceDay:
                    return 1;

                case TORMETO.Pay.BusinessEntity.Rendo.AutoApplicationTimeType.AnnounceDayPlus1:
                    return 2;

                case TORMETO.Pay.BusinessEntity.Rendo.AutoApplicationTimeType.SpecifiedDate:
                    return 3;

                case TORMETO.Pay.BusinessEntity.Rendo.AutoApplicationTimeType.PayPeriodStartDay:
                    return 4;

                default:
                    return -1;
            }
        }

        #endregion

        #region メンバ

        /// <summary>
        /// 支払項目コードに対応した人事の支払項目領域番号を返す辞書
        /// </summary>
        private static readonly System.Collections.ObjectModel.ReadOnlyDictionary<System.Int16, string> s_ShikyuJkNoPayCodeDict
            = new ReadOnlyDictionary<System.Int16, string>(JkAutoIntegrationTool.CreateShikyuCodeJkNoDict());

        /// <summary>
        /// 控除項目コードに対応した人事の控除項目領域番号を返す辞書
        /// </summary>
        private static readonly System.Collections.ObjectModel.ReadOnlyDictionary<System.Int16, string> s_KojoJkNoPayCodeDict
            = new ReadOnlyDictionary<System.Int16, string>(JkAutoIntegrationTool.CreateKojoCodeJkNoDict());

        #endregion

        #region サブクラス

        /// <summary>
        /// コピー先を持つ対象BusinessEntityを管理する。
        /// </summary>
        /// <typeparam name="BEPay">給与のBEタイプ</typeparam>
        private class BEPair<BEPay> where BEPay : BaseFramework.BusinessEntityBase
        {
            /// <summary>
            /// コピー元
            /// </summary>
            public BEPay Source { get; set; }

            /// <summary>
            /// コピー先
            /// </summary>
            public BEPay Target { get; set; }
        }

        #endregion
    }
}
